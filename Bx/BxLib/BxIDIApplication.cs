// The add-on application as the production-planning code sees it: its company database, its DI company and its debug output.
using BxDALInterfaces;
using SAPbobsCOM;

namespace BxLib
{
	public interface BxIDIApplication
	{
		BxDBConnectionParams DBConnectionParams { get; }
		BxDICompany DICompany { get; }
		/// <summary>Writes a line to the application's debug output.</summary>
		void DebugWriteLine(string message);
	}

	/// <summary>The DI company an application is connected with.</summary>
	public class BxDICompany
	{
		public readonly Company _DICompany;

		public BxDICompany(Company company)
		{
			_DICompany = company;
		}
	}
}
