using BXPPSMobilePDCBLL;
using BXPPSMobilePDCData;          // for shared DTO type defs; so that malformed request deserialization errors occur in this layer
using BxServiceBrokerWebAPIBase;
using BxServiceLib.Configuration;
using Unity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Policy;
using System.Web.Http;
using System.Web.Http.Controllers;

namespace ZalraDor
{
    /// <summary>
    /// Exposed to Unity as a singleton, so the same instance and the same page lists serve every
    /// controller and request.
    /// </summary>
    public class ZalraDor : IWebAPIModuleBase, IWebAPIModuleAccessChecker
    {
        // PDC, PTM and QC are licensed separately
        public const string LICENSEMODULE_PTM = "PTM";
        public const string LICENSEMODULE_PDC = "PDC";
        public const string LICENSEMODULE_QC  = "QC" ;

        /// <summary>
        /// Filled from the serialized entries in Initialize and handed to the business logic there.
        /// </summary>
        private List<DatabaseEntry> Databases { get; set; }

        private BXPPSMobilePDCBLL.BXPPSMobilePDCBLL BLL
        { get; set; }

        /// <summary>
        ///  Provides runtime information about HTTP calls into this module
        /// </summary>
        public IWebAPIConnectionManager ConnectionManager
        {
            get { return myConnectionManager; }
        }

        /// <summary>
        ///  Registers this module, its controllers and its business logic in the Unity container
        /// </summary>
        /// <param name="unity">Unity container to register dependencies in</param>
        /// <param name="serializedDatabaseEntries">serialized definition what database company names map to what connection strings</param>
        public void Initialize(IUnityContainer unity, string serializedDatabaseEntries)
        {
            // Must run before the business logic is built, because SetDatabases below hands this
            // same list on.
            Databases = DatabaseEntry.ToList(serializedDatabaseEntries);
           
            // Controllers take this instance as a constructor argument, so it has to be registered
            // before any controller is resolved.
            unity.RegisterInstance<ZalraDor>(this); // singleton
            unity.RegisterType<BXPPSMobilePDCCommonController>();
            unity.RegisterType<BXPPSMobilePDCEmployeeController>();
            unity.RegisterType<BXPPSMobilePDCItemController>();
            unity.RegisterType<BXPPSMobilePDCPDCController>();
            unity.RegisterType<BXPPSMobilePDCProductionOrderController>();
            unity.RegisterType<BXPPSMobilePDCProductionOrderOperationController>();
            unity.RegisterType<BXPPSMobilePDCWorkCenterController>();
            unity.RegisterType<BXPPSMobilePDCReasonController>();
            unity.RegisterType<BXPPSMobilePDCBusinessPartnerController>();
            unity.RegisterType<BXPPSMobilePDCDeliveryController>();
            unity.RegisterType<BXPPSMobilePDCCustomizationController>();
            unity.RegisterType<BXPPSMobilePDCUserQueryController>();
            unity.RegisterType<BXPPSMobilePDCUserPrintingController>();
            unity.RegisterType<BXPPSMobilePDCWCJController>();
            unity.RegisterType<BXPPSMobilePDCWCTController>();
            unity.RegisterType<BXPPSMobilePDCBinLocationController>();
            unity.RegisterType<BXPPSMobilePDCSerialShippingContainerController>();

            // The module's assembly version is passed to the business logic.
            var bll = new BXPPSMobilePDCBLL.BXPPSMobilePDCBLL(Assembly.GetAssembly(this.GetType()).GetName().Version);
            bll.SetDatabases(Databases);
            BLL = bll;
            // Registered as an instance, so every controller gets this one business logic object
            // rather than a new one.
            unity.RegisterInstance<BXPPSMobilePDCBLL.BXPPSMobilePDCBLL>(bll);
        }

        public void SetPorts(int port, int sslPort)
        {
            // BLL is set only in Initialize, so SetPorts must not be called before Initialize.
            BLL.SetPorts(port, sslPort);
        }

        public void SetConnectionManager(IWebAPIConnectionManager connectionManager)
        {
            // Until this is called, ConnectionManager returns null.
            myConnectionManager = connectionManager;
        }

        private IWebAPIConnectionManager myConnectionManager = null;

        public bool CheckCompany(IActionTaskInfoAccess pageTask)
        {
            return BLL.CheckCompany(pageTask.Company);
        }

        /// <summary>
        ///  checks the license that applies to the called page for the given company, user and client device
        /// </summary>
        public bool CheckAccess(IActionTaskInfoAccess pageTask)
        {
            // web API services are always reached for some other reasons than actually executing web API commands,
            // therefore, there is something like unlicensed web API calls that we have to filter out here
            if (TheUnlicensedPages.Contains(pageTask.Page)) return true;

            // The order of checks matters: a page in the unlicensed list is allowed before any
            // license is checked. A page in both the PTM and the QC list is checked against PTM
            // only. Any page in none of the lists falls through to the PDC license.
            if (ThePTMLicensedPages.Contains(pageTask.Page))
                return BLL.CheckPTMLicense(pageTask.Company, pageTask.Username, pageTask.ClientAddress, pageTask.ClientDeviceID).Value;

            if (TheQCLicensedPages.Contains(pageTask.Page))
                return BLL.CheckQCLicense(pageTask.Company, pageTask.Username, pageTask.ClientAddress, pageTask.ClientDeviceID).Value;

            return BLL.CheckPDCLicense(pageTask.Company, pageTask.Username, pageTask.ClientAddress, pageTask.ClientDeviceID).Value;
        }

        /// <summary>
        ///  indicates the maximum allowed number of concurrent connections per license module
        /// </summary>
        public Dictionary<string, int> GetMaxConcurrentConnections(string company)
        {
            // Modules with no recognized license code get no key at all, so a caller must treat a
            // missing key apart from a stored value.
            Dictionary<string, int> moduleAndMaxConnections = new Dictionary<string, int>();

            // the first licensing entry of a module sets its value; later entries of the same module may replace it

            var licenses = BLL.GetLicenses(company);
            if (licenses != null)
            {
                foreach (var l in licenses)
                {
                    var code = l.Item1;
                    var maxConnections = l.Item2;
                    var maxConnectionsConcurrent = l.Item3;

                    string internalLicensing = null;

                    switch (code)
                    {
                        case ("BXTC-PDC-BASIC"):
                        case ("BXTC-PDC-SERVER"):
                            internalLicensing = LICENSEMODULE_PDC;
                            break;
                        case ("BXTC-TM-BASIC"):
                        case ("BXTC-TM-SERVER"):
                            internalLicensing = LICENSEMODULE_PTM;
                            break;
                        case ("BXTC-QC-BASIC"):
                        case ("BXTC-QC-SERVER"):
                            internalLicensing = LICENSEMODULE_QC;
                            break;
                        // also do nothing for other products - they shouldn't affect licensing of the mobile apps
                    }

                    // Codes other than the six listed leave internalLicensing null and are
                    // skipped.
                    if (internalLicensing != null)
                    {
                        bool containsLicense = moduleAndMaxConnections.ContainsKey(internalLicensing);

                        var currentValue = containsLicense ? moduleAndMaxConnections[internalLicensing] : 0;

                        if (!containsLicense)
                        {
                            // A first entry with zero or a negative count is stored as -999, so a
                            // later basic entry can still replace it. Example: PDC-BASIC with 0
                            // stores -999, then PDC-BASIC with 5 stores 5.
                            moduleAndMaxConnections.Add(internalLicensing, maxConnections > 0 ? maxConnections : -999);
                        }
                        else
                        {
                            // a basic license only replaces a -999 value; a server license always replaces the value

                            bool updateValue = false;
                            bool serverConcurrentConnections = false;

                            switch (code)
                            {
                                case ("BXTC-PDC-BASIC"):
                                case ("BXTC-TM-BASIC"):
                                case ("BXTC-QC-BASIC"):
                                    // A basic entry replaces only -999. A real count from an
                                    // earlier basic entry stays, and so does a -888 set by a
                                    // server entry. Example: PDC-BASIC 5 then PDC-BASIC 8 keeps 5.
                                    if (currentValue == -999)
                                        updateValue = true;
                                    break;
                                case ("BXTC-PDC-SERVER"):
                                case ("BXTC-TM-SERVER"):
                                case ("BXTC-QC-SERVER"):
                                    // A server entry stores -888 whatever its own count, and no
                                    // later basic entry can undo it, since -888 is not -999.
                                    updateValue = true;
                                    serverConcurrentConnections = true;
                                    break;
                            }

                            if (updateValue)
                            {
                                // If the first entry for a module is a server code, this branch
                                // never runs: the first entry stores its count, or -999, not -888.
                                // Only a later server entry sets -888.
                                moduleAndMaxConnections[internalLicensing] =
                                    serverConcurrentConnections ? -888 : maxConnections; 
                            }

                        }
                    }
                }
            }

            return moduleAndMaxConnections;
        }

        /// <summary>
        ///  indicates the main license module of the page - PDC, PTM or QC - or null for unlicensed pages
        /// </summary>
        public string GetModule(IActionTaskInfoAccess pageTask)
        {
            // Checks run in the same order as CheckAccess, so the module reported here matches the
            // license that CheckAccess enforces.
            if (TheUnlicensedPages.Contains(pageTask.Page))
                return null;

            if (ThePTMLicensedPages.Contains(pageTask.Page))// PTM
                return LICENSEMODULE_PTM;

            if (TheQCLicensedPages.Contains(pageTask.Page))// QC
                return LICENSEMODULE_QC;

            // Any page that is not listed counts as PDC, so a new endpoint gets PDC licensing
            // unless it is added to one of the lists.
            return LICENSEMODULE_PDC; // default
        }

        // web API services are always reached for some other reasons than actually executing web API commands,
        // therefore, there is something like unlicensed web API calls that we have to filter out
        private List<string> TheUnlicensedPages = new List<string>() { 
            "BXPPSMobilePDCCommon.GetConfiguration",
            "BXPPSMobilePDCCommon.GetStartUpConfiguration",
            "BXPPSMobilePDCCommon.GetServerTime",
            "BXPPSMobilePDCEmployee.GetEmployeeDetails",
            "BXPPSMobilePDCEmployee.GetEmployeeLastPTMRecord",
            "BXPPSMobilePDCProductionOrderOperation.GetActivePendingOperations",
            "BXPPSMobilePDCCustomization.Get",
            "BXPPSMobilePDCCustomization.GetFieldDefinitions",
            "BXPPSMobilePDCProductionOrderOperation.GetPendingOperations",
            "BXPPSMobilePDCReason.QueryAllReasons",
            "BXPPSMobilePDCReason.GetReason",
            "BXPPSMobilePDCUserQuery.Customization_ExecuteUserQuery",
            "BXPPSMobilePDCProductionOrderOperation.QueryOperationsForProductionMonitor",
            "BXPPSMobilePDCCommon.GetExtendedTerminalConfiguration"
        };
        
        // PTM page uses license module PTM
        private List<string> ThePTMLicensedPages = new List<string>() { 
            "BXPPSMobilePDCEmployee.PerfomLoginOrLogout",
            "BXPPSMobilePDCProductionOrderOperation.BreakActiveOperations",
            "BXPPSMobilePDCPDC.CheckPTMLicense",
            "BXPPSMobilePDCEmployee.QueryPTMLog"
        };


        // QC page uses license module QC
        private List<string> TheQCLicensedPages = new List<string>() { 
            "BXPPSMobilePDCPDC.CheckQCLicense",
            "BXPPSMobilePDCEmployee.QueryAllEmployeesForOperation",
            "BXPPSMobilePDCProductionOrderOperation.QueryOperationsToQC",
            "BXPPSMobilePDCProductionOrderOperation.QueryOperationParameters",
            "BXPPSMobilePDCProductionOrderOperation.GetCheckedQuantityOfOperation",
            "BXPPSMobilePDCProductionOrderOperation.PostQCParameterJournals",
            "BXPPSMobilePDCBusinessPartner.QueryAllSuppliersForOperation",
            "BXPPSMobilePDCBusinessPartner.GetSupplierBySupplierCodeAndOperationID",
            "BXPPSMobilePDCDelivery.QueryAllDeliveriesForOperationAndSupplier",
            "BXPPSMobilePDCDelivery.GetDeliveryByNumberSupplierCodeAndOperationID",
            "BXPPSMobilePDCProductionOrderOperation.GetOperationByIDQC",
            "BXPPSMobilePDCWorkCenter.GetAvailableWorkCentersForOperationQC",
            "BXPPSMobilePDCWorkCenter.GetWorkCenterByWorkCenterCodeAndFeature",
            "BXPPSMobilePDCEmployee.GetEmployeeDetailsForOperation",
            "BXPPSMobilePDCUserQuery.RunQueryQC"
        };

    }

}
