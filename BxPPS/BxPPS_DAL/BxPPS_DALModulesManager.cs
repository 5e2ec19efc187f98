// Hands out the data-access module and the code sequence service of a company database, one manager per CompanyDB.
using System.Collections.Generic;
using BxDALforADONET;
using BxDALforSBODIAPI;
using BxDALInterfaces;
using BxPPSDALModules;

namespace BxPPS_DAL
{
	public class BxPPS_DALModulesManager
	{
		private static readonly Dictionary<string, BxPPS_DALModulesManager> myManagers = new Dictionary<string, BxPPS_DALModulesManager>();

		private BxDBConnectionParams myDBConnectionParams;
		private BxISequenceService mySequenceService;

		protected BxPPS_DALModulesManager(BxDBConnectionParams dbConnectionParams)
		{
			myDBConnectionParams = dbConnectionParams;
		}

		public static BxPPS_DALModulesManager Get(BxDBConnectionParams dbConnectionParams)
		{
			lock (myManagers)
			{
				BxPPS_DALModulesManager manager;
				if (!myManagers.TryGetValue(dbConnectionParams.CompanyDB, out manager))
				{
					manager = new BxPPS_DALModulesManager(dbConnectionParams);
					myManagers.Add(dbConnectionParams.CompanyDB, manager);
					BxSBODITransactionCache.Me.Register(dbConnectionParams);
				}
				return manager;
			}
		}

		public BxPPSDALModule GetDALModule()
		{
			return new BxPPSDALModule(myDBConnectionParams);
		}

		/// <summary>Sets up the code sequence service of the company database (its table row is made on first use).</summary>
		public BxISequenceService InitializeSequenceService()
		{
			mySequenceService = new BxADONETSequenceService(myDBConnectionParams);
			return mySequenceService;
		}

		public BxISequenceService GetSequenceService()
		{
			return mySequenceService ?? InitializeSequenceService();
		}
	}
}
