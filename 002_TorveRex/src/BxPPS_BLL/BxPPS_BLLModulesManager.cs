/*
 * Keeps one business-layer manager per company database and hands out modules bound to that
 * database's connection parameters. Get looks up the manager by CompanyDB, creating it on the
 * first request, so the parameters of that first request are the ones the manager keeps. A single
 * BLL module is created lazily per manager and is shared by every Get...BLLModule accessor, the
 * unit conversion module and each FlexProd. Sequence calls are forwarded to the data-layer manager
 * for the same connection parameters.
 */
using System;
using BxDALInterfaces;
using BxPPS_DAL;
using TorveRex;
using BxLibCore;

namespace BxPPS_BLL
{
    public class BxPPS_BLLModulesManager
    {

        /// <summary>
        /// Static registry keyed by company database name and shared by all callers in the process.
        /// </summary>
        protected static BxDictionary<string, BxPPS_BLLModulesManager> theBLLModulesManagers = new BxDictionary<string,BxPPS_BLLModulesManager>();

        protected BxDBConnectionParams myDBConnectionParams;
        private BxPPSBLLModule myBxPPSBLLModule = null; // all BLL
        private BxUnitConversionModule myUnitConversionModule = null;

        /// <summary>
        /// Keyed by CompanyDB only: a later call with different parameters but the same CompanyDB
        /// returns the manager built from the first parameters. The registry always holds the base
        /// class, not BxPPS_BLLModulesManagerImpl.
        /// </summary>
        public static BxPPS_BLLModulesManager Get(BxDBConnectionParams dbConnectionParams)
        {
            if (!theBLLModulesManagers.ContainsKey(dbConnectionParams.CompanyDB))
            {
                BxPPS_BLLModulesManager newFBMM = new BxPPS_BLLModulesManager(dbConnectionParams);
                theBLLModulesManagers.Add(dbConnectionParams.CompanyDB, newFBMM);
            }
            return theBLLModulesManagers[dbConnectionParams.CompanyDB];
        }

        public BxPPS_BLLModulesManager(BxDBConnectionParams dbConnectionParams)
        {
            this.myDBConnectionParams = dbConnectionParams;
        }


        /// <summary>
        /// Creates the BLL module on the first call and returns that same instance afterwards; the
        /// four accessors below are aliases for it.
        /// </summary>
        public virtual BxPPSBLLModule GetBLLModule()
        {
            if (this.myBxPPSBLLModule == null)
            {
                this.myBxPPSBLLModule = new BxPPSBLLModule(this.myDBConnectionParams);
            }
            return this.myBxPPSBLLModule;
        }

        public BxPPSBLLModule GetPDCBLLModule() { return this.GetBLLModule(); }

        public BxPPSBLLModule GetProdOrderBLLModule() { return this.GetBLLModule(); }

        public BxPPSBLLModule GetMasterDataBLLModule() { return this.GetBLLModule(); }

        public BxPPSBLLModule GetManufacturingResourceManagementBLLModule() { return this.GetBLLModule(); }

        /// <summary>
        /// Delegates to the data-layer manager registered for these connection parameters.
        /// </summary>
        public BxISequenceService InitializeSequenceService()
        {
            return BxPPS_DALModulesManager.Get(this.myDBConnectionParams).InitializeSequenceService();
        }

        public BxISequenceService GetSequenceService()
        {
            return BxPPS_DALModulesManager.Get(this.myDBConnectionParams).GetSequenceService();
        }

        /// <summary>
        /// Goes back through Get by CompanyDB, so even a directly constructed instance forwards to
        /// the registered manager's sequence service.
        /// </summary>
        public virtual string IncrementSequence(ref string sequence)
        {
            return Get(this.myDBConnectionParams).GetSequenceService().IncrementSequence(ref sequence);
        }

        public virtual string IncrementSequence(ref string sequence, Int64 n)
        {
            return Get(this.myDBConnectionParams).GetSequenceService().IncrementSequence(ref sequence, n);
        }

        public virtual string LongToSequence(Int64 sequence)
        {
            return Get(this.myDBConnectionParams).GetSequenceService().LongToSequence(sequence);
        }

        public virtual Int64 SequenceToLong(string sequence)
        {
            return Get(this.myDBConnectionParams).GetSequenceService().SequenceToLong(sequence);
        }

        /// <summary>
        /// Created once and built on the shared BLL module, so both use the same instance.
        /// </summary>
        public BxUnitConversionModule GetUnitConversionModule()
        {
            if (this.myUnitConversionModule == null)
            {
                this.myUnitConversionModule = new BxUnitConversionModule(this.GetBLLModule(), this.myDBConnectionParams); ;
            }
            return this.myUnitConversionModule;
        }

        /// <summary>
        /// Unlike the other accessors, this returns a new FlexProd on every call, each wrapping the
        /// shared BLL module.
        /// </summary>
        public FlexProd GetFlexProdModule()
        {
            return new FlexProd(this.GetBLLModule());
        }

    }

    /// <summary>
    /// Adds nothing to the base class; constructing it directly does not register it in the Get
    /// registry.
    /// </summary>
    public class BxPPS_BLLModulesManagerImpl : BxPPS_BLLModulesManager
    {
        public BxPPS_BLLModulesManagerImpl(BxDBConnectionParams dbConnectionParams)
            : base(dbConnectionParams)
        {
            // Do nothing
        }
    }
}
