// The production-planning data-access module: one partial class, a file per business area. Every method works in the
// transaction its caller passes; the module itself holds only the company database it belongs to.
using System;
using BxDALInterfaces;

namespace BxPPSDALModules
{
	public partial class BxPPSDALModule : IDisposable
	{
		private BxDBConnectionParams myDBConnectionParams;

		public BxPPSDALModule(BxDBConnectionParams dbConnectionParams)
		{
			myDBConnectionParams = dbConnectionParams;
		}

		public BxDBConnectionParams DBConnectionParams
		{
			get { return myDBConnectionParams; }
		}

		/// <summary>
		/// The module keeps no connection of its own (transactions are opened and closed by the callers), so there is
		/// nothing to release; callers use it in a using block.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
