/*
 * Serves the mobile PDC, PTM and QC clients by routing each request to a per-company connection
 * session and BxPPSBLLModule, calling that business layer and turning its data-set rows into
 * client data objects through a BXPPSMobilePDCDataConverter that is created on first use.
 * SetDatabases must run before any request: it fills the Sessions, PPSBusinessLayers and
 * LicenseCheckers dictionaries, all keyed by the session's CompanyDB, and the request methods
 * later look their entries up with request.AuthenticationContext. License checks share one private
 * CheckLicense routine, which can register a new terminal on the fly. CreatePDCBookings writes
 * bookings and updated line quantities, then starts a background HTTP call to the PDC processor on
 * the port passed to SetPorts. Many read and customization methods run named user queries and read
 * the result columns by name.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Globalization;
using System.Threading;

using BXPPSMobilePDCServices;
using BXPPSMobilePDCData;
using BxServiceLib.Configuration;
using BxDALInterfaces;
using BxLibCore;
using BxPPS_DAL;
using TorveRex;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using TxExtensionModulesBoImpl;
using TxDataSets;
using TxBOImplementations;
using BLServicesBaseInterfaces;
using BxServiceCommon.Data;
using BxDALforADONET;

using System.Threading.Tasks;
using System.Reflection;

namespace BXPPSMobilePDCBLL
{
    public class BXPPSMobilePDCBLL : IPDCServices
    {
        ///////////////////////////////////////////////////////////////////////////////////////////////////
        #region Constants
        public const string ThePDCModuleToken = "BXTC-PDC-BASIC";
        /// <summary>
        /// Each module has a basic token and a server token; the Check*License methods pass the
        /// matching pair together into CheckLicense, which hands both to the license checker.
        /// </summary>
        public const string ThePDCModuleTokenServer = "BXTC-PDC-SERVER";
        public const string ThePTMModuleToken = "BXTC-TM-BASIC";
        public const string ThePTMModuleTokenServer = "BXTC-TM-SERVER";
        public const string TheQCModuleToken = "BXTC-QC-BASIC";
        public const string TheQCModuleTokenServer = "BXTC-QC-SERVER";
        #endregion

        ///////////////////////////////////////////////////////////////////////////////////////////////////
        #region Properties
        private BXPPSMobilePDCDataConverter myDataConverter;
        #endregion
        ///////////////////////////////////////////////////////////////////////////////////////////////////
        #region Private Properties
        /// <summary>
        /// Configured/configurable Databases
        /// </summary>
        private List<DatabaseEntry> Databases { get; set; }
        /// <summary>
        /// TCP Port (for the callback to this same service for the PDC Processor)
        /// </summary>
        private int Port { get; set; }
        /// <summary>
        /// SSL Port (for the callback to this same service for the PDC Processor)
        ///currently de-configurable, as we're always triggering it via HTTP
        /// </summary>
        private int SslPort { get; set; }
        /// <summary>
        /// Each Company/Database might have its own set of user/password and other credentials
        /// </summary>
        private Dictionary<string, BxDBConnectionParams> Sessions { get; set; }
        /// <summary>
        /// Dictionary with open licensechecker instances (companydb, licensechecker)
        /// </summary>
        private Dictionary<string, TxLicenseCheckerUtil> LicenseCheckers { get; set; }
        /// <summary>
        /// Dictionary with open BLL instances (one per Company/Database
        /// </summary>
        private Dictionary<string, BxPPSBLLModule> PPSBusinessLayers { get; set; }
        /// <summary>
        /// Holds the Web Services' Assembly version
        /// </summary>
        private Version ServerVersion { get; set; }
        #endregion
        ///////////////////////////////////////////////////////////////////////////////////////////////////

        public BXPPSMobilePDCBLL(Version serverVersion)
        {
            // The version is kept only to be echoed to clients by GetStartUpConfiguration as its
            // four parts; a Version built from two or three parts reports the missing Build or
            // Revision as -1, and that is the value the client receives.
            this.ServerVersion = serverVersion;
        }

        /// <summary>
        /// Sets the configured available databases list
        /// Saves Session objects, Business Layers, LicenseChecker objects
        /// </summary>
        /// <param name="dblist">List of configured databases</param>
        public void SetDatabases(List<DatabaseEntry> dblist)
        {
            // Each call replaces all three dictionaries with new ones, so a second call drops the
            // sessions, business layers and license checkers built by an earlier call instead of
            // merging with them.
            this.Databases = dblist;
            LicenseCheckers = new Dictionary<string, TxLicenseCheckerUtil>();
            Sessions = new Dictionary<string, BxDBConnectionParams>();
            PPSBusinessLayers = new Dictionary<string, BxPPSBLLModule>();
            foreach (var db in Databases)
            {
                // HANA needs the port in the server string, so a server "dbhost" with Port 1234
                // becomes "dbhost:1234"; for SQL Server entries the server name is used unchanged
                // and db.Port is not read.
                string dbServer = db.Server;
                if (db.SQLVersion == "HANADB")
                    dbServer += ":" + BxCoreUtility.IntToString(db.Port);

                // The session is built from the entry's credentials first; the switch below then
                // sets its server type, and any SQLVersion string not listed leaves DbServerType
                // as the constructor set it.
                BxDBConnectionParams sess = new BxDBConnectionParams(dbServer, db.DatabaseName, db.SAPUsername, db.SAPPassword, db.Language, db.SQLUser, db.SQLPassword, false);
                // The server type is set before the session is handed to the sequence services,
                // the BLL module and the license checker below, so those all see the final type.
                switch (db.SQLVersion)
                {
                    case "MSSQL 2005":
                        sess.DbServerType = BxDBConnectionParams.DbServerTypeEnum.MSSQL2005;
                        break;
                    case "MSSQL 2008":
                        sess.DbServerType = BxDBConnectionParams.DbServerTypeEnum.MSSQL2008;
                        break;
                    case "MSSQL 2012":
                        sess.DbServerType = BxDBConnectionParams.DbServerTypeEnum.MSSQL2012;
                        break;
                    case "MSSQL 2014":
                        sess.DbServerType = BxDBConnectionParams.DbServerTypeEnum.MSSQL2014;
                        break;
                    case "MSSQL 2016":
                        sess.DbServerType = BxDBConnectionParams.DbServerTypeEnum.MSSQL2016;
                        break;
                    case "HANADB":
                        sess.DbServerType = BxDBConnectionParams.DbServerTypeEnum.HANAODBC;
                        break;
                    default:
                        break;
                }

                // Both sequence services are initialized for this session before the BLL module is
                // created on it, so every business layer stored below starts with its sequences
                // ready.
                BxADONETTransaction.AuditSequenceServiceInitialize(sess);
                BxPPS_DALModulesManager.Get(sess).InitializeSequenceService();

                // Dictionary.Add throws ArgumentException when two entries resolve to the same
                // CompanyDB; the loop then stops there, entries for earlier databases stay
                // registered and the ones after it are never processed.
                PPSBusinessLayers.Add(sess.CompanyDB, new BxPPSBLLModule(sess));
                Sessions.Add(sess.CompanyDB, sess);
                // A license checker is kept per company so CheckLicense and GetLicenses can query
                // license state without re-creating it on each request.
                TxLicenseCheckerUtil licChecker = new TxLicenseCheckerUtil(sess, true);
                // Retrieves license data from database - needed for UnitCount based licenses
                licChecker.LicensingInitializeAndLoadDataForMachineHardware();
                // Setting this to true for every checker is what lets CheckLicense fall through to
                // automatic terminal registration when a module check fails.
                licChecker.AutoAddTerminalsEnabled = true;
                LicenseCheckers.Add(sess.CompanyDB, licChecker);
            }
        }
		
        /// <summary>
        /// Initializes the service for a given company
        /// </summary>
        /// <param name="company">database database name</param>
        /// <returns>Success</returns>
        public bool CheckCompany(string company)
        {
            BxDBConnectionParams sess;
            // Only answers whether the company was configured by SetDatabases: an unknown name
            // throws, so the method never returns false.
            if (!this.Sessions.TryGetValue(company, out sess))
            {
                throw new Exception("Unknown/unconfigured company: " + company);
            }

            return true;
        }

        /// <summary>
        /// Receives from the command launcher the configured TCP and SSL ports from Web Services
        /// </summary>
        /// <param name="port">TCP port</param>
        /// <param name="sslPort">SSL port</param>
        public void SetPorts(int port, int sslPort)
        {
            // Only Port is read in this class, by TriggerPDCProcessor; if SetPorts was never
            // called the trigger targets port 0 and its failure is swallowed there.
            this.Port = port;
            this.SslPort = sslPort;
        }
        
        /// <summary>
        /// Checks whether the given PDC username is allowed to use the Mobile PDC features
        /// </summary>
        /// <param name="company">Company/database name</param>
        /// <param name="employeeStr">Username</param>
        /// <param name="clientAddress">CLient IP Address</param>
        /// <param name="clientDeviceID">Client Device ID (1.9+)</param>
        /// <returns>True if fine</returns>
        public Variant<bool> CheckPDCLicense(string company, string employeeStr, string clientAddress, string clientDeviceID)
        {
            // The client-facing result is wrapped in a Variant; the actual checks, including the
            // exception thrown after a terminal is auto-added, come from CheckLicense.
            return new Variant<bool>( CheckLicense(company, employeeStr, clientAddress, ThePDCModuleToken, ThePDCModuleTokenServer, clientDeviceID) );
        }

        /// <summary>
        /// Checks whether the given PTM username is allowed to use the Mobile PTM features
        /// </summary>
        /// <param name="company">Company/database name</param>
        /// <param name="employeeStr">Username</param>
        /// <param name="clientAddress">CLient IP Address</param>
        /// <param name="clientDeviceID">Client Device ID (1.9+)</param>
        /// <returns>True if fine</returns>
        public Variant<bool> CheckPTMLicense(string company, string employeeStr, string clientAddress, string clientDeviceID)
        {
            // Same flow as CheckPDCLicense, but checked against the PTM basic and server tokens.
            return new Variant<bool>(CheckLicense(company, employeeStr, clientAddress, ThePTMModuleToken, ThePTMModuleTokenServer, clientDeviceID));
        }

        /// <summary>
        /// Checks whether the given QC username is allowed to use the Mobile QC features
        /// </summary>
        /// <param name="company">Company/database name</param>
        /// <param name="employeeStr">Username</param>
        /// <param name="clientAddress">CLient IP Address</param>
        /// <param name="clientDeviceID">Client Device ID (1.9+)</param>
        /// <returns>True if fine</returns>
        public Variant<bool> CheckQCLicense(string company, string employeeStr, string clientAddress, string clientDeviceID)
        {
            // Same flow as CheckPDCLicense, but checked against the QC basic and server tokens.
            return new Variant<bool>(CheckLicense(company, employeeStr, clientAddress, TheQCModuleToken, TheQCModuleTokenServer, clientDeviceID));
        }

        /// <summary>
        /// Shared license check: validates company and employee, asks the company's license checker
        /// whether the employee and client address may use the module, and if not, tries to
        /// register the client as a new terminal. The outcome is true, false, or an exception that
        /// tells the client to retry.
        /// </summary>
        private bool CheckLicense(string company, string employeeStr, string clientAddress, string moduleToken, string moduleTokenServer, string clientDeviceID)
        {
            BxDBConnectionParams sess;
            // Company must be a key added by SetDatabases; otherwise the request fails with a
            // message naming the company.
            if (!this.Sessions.TryGetValue(company, out sess))
            {
                throw new Exception("Unknown/unconfigured company: " + company);
            }

            // An employee string that parses to 0 is rejected before any license lookup, so the
            // checker is only ever asked about a non-zero employee number.
            if (BxCoreUtility.IntParse(employeeStr) == 0)
            {
                throw new Exception("User is required for this request");
            }

            // The license checker receives both tokens plus the parsed employee number and the
            // client address; a true answer ends the check at once.
            if (this.LicenseCheckers[company].LicensingCheckModuleTagForEmployeeTerminalServer(moduleToken, moduleTokenServer, BxCoreUtility.IntParse(employeeStr), clientAddress) == true)
            {
                return true;
            }
            else
            {
                // Auto-registration is only tried when a client address is known and the checker
                // allows it, which SetDatabases enables for every company.
                if (clientAddress != null && this.LicenseCheckers[company].AutoAddTerminalsEnabled == true)
                {
                    // The terminal description records the raw employee string, the client address
                    // and the basic module token, for example "Employee: 17 IP: " followed by the
                    // address and " Token: BXTC-PDC-BASIC".
                    string description = string.Format ("Employee: {0} IP: {1} Token: {2}", employeeStr, clientAddress, moduleToken);
                    if (this.LicenseCheckers[company].LicensingAutoAddTerminal(moduleToken, moduleTokenServer, BxCoreUtility.IntParse(employeeStr), clientAddress, description) == true)
                    {
                        // A successful registration is reported as an exception rather than true,
                        // so the current action fails and the client must repeat it; on the repeat
                        // the terminal is known and the check at the top passes.
                        throw new Exception ("New terminal successfully added, please repeat action to continue.");
                    }
                }

                // Reached when the module check failed and no terminal was added, either because
                // no address was given, auto-add was off, or the registration returned false.
                return false;
            }
        }

        public List<Tuple<string, int, int>> GetLicenses(string company)
        {
            // Indexes the dictionary directly, so an unknown company raises KeyNotFoundException
            // rather than the descriptive message that CheckCompany gives.
            return this.LicenseCheckers[company].LicensingGetModuleLicenseCounts();
        }

        private BXPPSMobilePDCDataConverter DataConverter
        {
            get
            {
                // The converter is created on first access and the same instance serves all later
                // requests and companies.
                if (myDataConverter == null)
                    myDataConverter = new BXPPSMobilePDCDataConverter();
                return myDataConverter;
            }
        }

        public Employee GetEmployeeDetails(BLRequestContext request, string idString)
        {
            // Like every request method below, this resolves the session and BLL module by
            // request.AuthenticationContext; a context that SetDatabases did not register makes
            // the dictionary indexer throw KeyNotFoundException.
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            String employeeId = null;
            // EmployeeGetByPinCode fills employeeId through the out argument, and the
            // converter uses it.
            BxPPSDataSet.EmployeesRow employee = pps_bll.EmployeeGetByPinCode(session, idString, out employeeId);
            // The employee row and the identifier returned through the out argument are both
            // passed to the converter together with the session and business layer.
            return DataConverter.GetEmployeeData(session, pps_bll, employee, employeeId);
        }

        /// <summary>
        /// Queries the global variables of the hand-held terminal
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public AdminInfo GetStartUpConfiguration(BLRequestContext request)
        {
            // Builds the client's start-up settings: a few fixed values, the company's regional
            // formats from the administration row, the display language from a configuration value
            // and the server version.
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            // Reading general admin info
            AdminInfo admin_info = new AdminInfo();
            // These values are fixed here and do not depend on the company; DatabaseName is the
            // session's CompanyDB, and Language is filled further down.
            admin_info.ApplicationName = "BX Thin Client PDC for BX Core";
            admin_info.HostAddOnID = "PPS";
            admin_info.DatabaseName = session.CompanyDB;
            admin_info.Language = "";
            admin_info.OnLine = true;
            admin_info.TimeSeparator = ":";

            // Company name, separators, number accuracies and currency settings all come from this
            // single administration row.
            BxPPSDataSet.SBOAdministrationRow sbo_admin_info_row = pps_bll.SBOAdministrationGet(session);
            admin_info.CompanyName = sbo_admin_info_row.CompanyNameSBO;
            admin_info.DateSeparator = sbo_admin_info_row.DateSeparatorSBO;

            // Each template code picks a pattern in which '!' stands for the date separator; an
            // unknown code falls back to the same year-first pattern as code "4".
            switch (sbo_admin_info_row.DateTemplateSBO)
            {
                case "0":
                    admin_info.DateFormatString = "dd!MM!yy";
                    break;
                case "1":
                    admin_info.DateFormatString = "dd!MM!yyyy";
                    break;
                case "2":
                    admin_info.DateFormatString = "MM!dd!yy";
                    break;
                case "3":
                    admin_info.DateFormatString = "MM!dd!yyyy";
                    break;
                case "4":
                    admin_info.DateFormatString = "yyyy!MM!dd";
                    break;
                case "5":
                    admin_info.DateFormatString = "dd!MMMM!yyyy";
                    break;
                default:
                    admin_info.DateFormatString = "yyyy!MM!dd";
                    break;
            }

            // Each '!' becomes the separator wrapped in single quotes so it is taken literally by
            // .NET formatting; for template "1" with separator "." the result is "dd'.'MM'.'yyyy".
            admin_info.DateFormatString = admin_info.DateFormatString.Replace("!", "'" + admin_info.DateSeparator + "'"); ;

            // Code "1" selects a 12-hour clock with AM/PM designator; "0" and any other value give
            // the 24-hour "HH:mm".
            switch (sbo_admin_info_row.TimeTemplateSBO)
            {
                case "0":
                    admin_info.TimeFromatString = "HH:mm";
                    break;
                case "1":
                    admin_info.TimeFromatString = "hh:mm tt";
                    break;
                default:
                    admin_info.TimeFromatString = "HH:mm";
                    break;
            }

            // (5) unit_price
            admin_info.DecimalSeparator = sbo_admin_info_row.DecimalSeparatorSBO;
            // Separators and the number of digits for amounts, prices, rates, quantities,
            // percentages and units are copied one to one from the administration row.
            admin_info.ThousandSeparator = sbo_admin_info_row.ThousandthsSeparatorSBO;
            admin_info.ValueDigits = sbo_admin_info_row.AmountsAccuracySBO;
            admin_info.PriceDigits = sbo_admin_info_row.PricesAccuracySBO;
            admin_info.RateDigits = sbo_admin_info_row.RatesAccuracySBO;
            admin_info.QuantityDigits = sbo_admin_info_row.QuantitiesAccuracySBO;
            admin_info.PercentDigits = sbo_admin_info_row.PercentAccuracySBO;
            admin_info.MeasurementDigits = sbo_admin_info_row.UnitsAccuracySBO;

            // (6) currency
            admin_info.SystemCurrency = sbo_admin_info_row.SystemCurrencySBO;
            // "N" maps to position 1; "Y" and any other value map to 4, so a missing setting
            // behaves like "Y".
            switch (sbo_admin_info_row.DisplayCurrencyOnTheRightSBO)
            {
                case "N":
                    admin_info.SystemCurrencyPosition = 1;
                    break;
                case "Y":
                    admin_info.SystemCurrencyPosition = 4;
                    break;
                default:
                    admin_info.SystemCurrencyPosition = 4;
                    break;
            }

            // The two-letter configuration value selects a full culture name; anything not listed,
            // including no value, gives "en-US".
            switch (pps_bll.GetBXConfigValue(session, "BXTCDL"))
            {
                case "hu":
                    admin_info.Language = "hu-HU";
                    break;
                case "de":
                    admin_info.Language = "de-DE";
                    break;
                case "en":
                    admin_info.Language = "en-US";
                    break;
                case "fr":
                    admin_info.Language = "fr-FR";
                    break;
                case "it":
                    admin_info.Language = "it-IT";
                    break;
                default:
                    admin_info.Language = "en-US";
                    break;
            }

            // Major, minor, build and revision are reported separately from the version given to
            // the constructor.
            admin_info.ServerVersionMajor = this.ServerVersion.Major;
            admin_info.ServerVersionMinor = this.ServerVersion.Minor;
            admin_info.ServerVersionBuild = this.ServerVersion.Build;
            admin_info.ServerVersionRevision = this.ServerVersion.Revision;

            return admin_info;
        }

        /// <summary>
        /// This method is not used from 1.8 on - always returns true
        /// <see cref="CheckPDCLicense"/>
        /// </summary>
        /// <param name="dummyPDCLic"></param>
        /// <returns></returns>
        public Variant<bool> CheckPDCLicense(BLRequestContext request, string dummyPDCLic)
        {
            // This overload ignores its arguments and answers true; the real license check is the
            // overload taking company, employee, address and device ID.
            return new Variant<bool>(true);
        }

        /// <summary>
        /// This method is not used from 1.8 on - always returns true
        /// <see cref="CheckPTMLicense"/>
        /// </summary>
        /// <param name="dummyPTMLic"></param>
        /// <returns></returns>
        public Variant<bool> CheckPTMLicense(BLRequestContext request, string dummyPTMLic)
        {
            // Ignores its arguments and answers true, like the other request-context license
            // overloads.
            return new Variant<bool>(true);
        }

        /// <summary>
        /// This method is not used from 1.8 on - always returns true
        /// <see cref="CheckQCLicense"/>
        /// </summary>
        /// <param name="dummyQCLic"></param>
        /// <returns></returns>
        public Variant<bool> CheckQCLicense(BLRequestContext request, string dummyQCLic)
        {
            // Ignores its arguments and answers true, like the other request-context license
            // overloads.
            return new Variant<bool>(true);
        }

        /// <summary>
        /// No WC license check exists in this class; this method ignores its arguments and answers
        /// true.
        /// </summary>
        public Variant<bool> CheckWCLicense(BLRequestContext request, string dummyWCLic)
        {
            return new Variant<bool>(true);
        }

        public Operation GetOperationByIDQC(BLRequestContext request, string operationID)
        {
            // The QC client gets exactly the same lookup as GetOperationByID.
            return GetOperationByID(request, operationID );
        }

        public Operation GetOperationByID(BLRequestContext request, string operationID)
        {
            // Looks the operation up by its scanned code and converts it, passing the scanned ID,
            // no booking row and true to the converter.
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            // Retrive the scanned the operation
            BxPPSDataObjectSet.ProductionOrderOperationObjectRow row = pps_bll.ProdOrderOperationGetByScannedCode(session, operationID);
            // Now convert from BLL to BusinessLogicLayer.Data.Operation
            return DataConverter.GetOperation(session, pps_bll, row, operationID, null, true);
        }

        public List<WorkCenter> GetAvailableWorkCentersForOperationQC(BLRequestContext request, string operationFeature)
        {
            // The QC client gets exactly the same work center list as
            // GetAvailableWorkCentersForOperation.
            return GetAvailableWorkCentersForOperation(request, operationFeature);
        }

        public List<WorkCenter> GetAvailableWorkCentersForOperation(BLRequestContext request, string operationFeature)
        {
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            List<WorkCenter> result = new List<WorkCenter>();
            // The business layer returns the work centers matching the feature (called with true
            // as its last argument), and each row is converted in query order.
            BxPPSDataSet.WorkCenterDataTable workCenters = pps_bll.WorkCentersQueryForFeature(session, operationFeature, true);
            foreach (BxPPSDataSet.WorkCenterRow row in workCenters.Rows)
            {
                result.Add(DataConverter.GetWorkCenterData(session, pps_bll, row));
            }
            return result;
        }

        /// <summary>
        /// Builds client operations from the open PDC bookings of one employee: one business-layer
        /// query returns the bookings, each booking's operation is loaded, and the booking is
        /// passed to the converter so the client sees its last booking state.
        /// </summary>
        protected List<BXPPSMobilePDCData.Operation> GetPendingOperations(BLRequestContext request, int employeeID)
        {
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
			List<BXPPSMobilePDCData.Operation> result = new List<BXPPSMobilePDCData.Operation>();
            // employeeID == 0 (admin) will use data from the manual PTM corrections, too
            BxPPSDataSet.PDCBookingDataTable pdc_bookingsByEmployee = pps_bll.PDCBookingsQueryOpenJobsByEmployeeIDForMobile(session, employeeID);
            // One operation is produced per qualifying booking row, so several open bookings on
            // the same operation yield several entries.
            foreach (BxPPSDataSet.PDCBookingRow row in pdc_bookingsByEmployee.Rows)
            {
                // Immediate closes are filtered from query (8)
				if (row.PostingCode == BxPPSDataSet.VVPDCPostingCodeEnum.Finished)
                    continue;
                //
                BxPPSDataObjectSet.ProductionOrderOperationObjectRow operation = pps_bll.ProdOrderOperationGetByCode(session, row.ProductionOrderOperationID);
                // Bookings whose operation code no longer resolves to an operation are skipped
                // silently rather than failing the whole list.
                if (operation != null)
                {
                    // Resource requirements and suppliers are loaded onto the operation row before
                    // conversion, because the converter reads from the row it is given.
                    operation = pps_bll.ProdOrderOperationLoadResReqAndSuppliersIfMissing(session, operation);
                    result.Add( DataConverter.GetOperation(session, pps_bll, operation, row.ProductionOrderDocEntry.ToString () + "-" + row.ProductionOrderDocLine.ToString (), row, true) );
                }
            }
            return result;
        }



        /// <summary>
        /// Builds the client configuration from company configuration values; each call passes a
        /// configuration key and a third argument to the business layer, such as true, false, 30
        /// for the idle timeout or 750 and 480 for the automatic correction settings.
        /// </summary>
        public Configuration GetConfiguration(BLRequestContext request)
        {
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            Configuration result = new Configuration();
            // Load the settings from the database
            result.SetupBookingsEnabled = pps_bll.GetBXConfigValueBool(session, "BXPTCSBE", true);
            result.EnforcePlannedSetups = pps_bll.GetBXConfigValueBool(session, "BXPTCEPS", false);
            result.GlobalIdleTimeout = pps_bll.GetBXConfigValueInt(session, "BXPTCITM", 30);
            result.GlobalScreenTimeout = pps_bll.GetBXConfigValueInt(session, "BXPTCSTM", 0);
            result.WorkerCanModifyBookings = pps_bll.GetBXConfigValueBool(session, "BXPTCWMB", false);
            result.ApproverCanModifyBookings = pps_bll.GetBXConfigValueBool(session, "BXPTCAMB", false);
            result.PTMEnabled = pps_bll.GetBXConfigValueBool (session, "BXPTCEPT", true);
            result.PDCEnabled = pps_bll.GetBXConfigValueBool (session, "BXPTCEPD", true);
            result.QCEnabled = pps_bll.GetBXConfigValueBool(session, "BXPTCEQC", true);
            result.WMEnabled = pps_bll.GetBXConfigValueBool (session, "BXPTCEWM", true);
            result.WCJEnabled = pps_bll.GetBXConfigValueBool (session, "BXPTCWCJ", true);
            result.WCTEnabled = pps_bll.GetBXConfigValueBool (session, "BXPTCWCT", true);
            result.PTMAutomaticEntryCorrectionDuration = pps_bll.GetBXConfigValueInt(session, "BXPTMACD", 750);
            result.PTMAutomaticEntryCorrectionInterval = pps_bll.GetBXConfigValueInt(session, "BXPTMACI", 480);
            result.PTMEnableAutomaticEntryCorrection = pps_bll.GetBXConfigValueBool(session, "BXPTMEAC", false);
            result.PTMDisableLeaveOnPendingOperations = pps_bll.GetBXConfigValueBool(session, "BXPTMDLP", false);
            result.PTMEnforceInOutBookings = pps_bll.GetBXConfigValueBool(session, "BXPTCMIO", true);
            result.PTMReasonMandatoryOnLogout = pps_bll.GetBXConfigValueBool(session, "BXPRFLOM", false);
            result.PDCSkipMaterialQuantitiesScreen = pps_bll.GetBXConfigValueBool(session, "BXPTCSMQ", false);
            result.PDCSkipByProductQuantitiesScreen = pps_bll.GetBXConfigValueBool(session, "BXPTCSPQ", false);
            result.PDCSkipMaterialSerialBatchQuantitiesScreen = pps_bll.GetBXConfigValueBool(session, "BXPTCSMS", false);
            result.PDCSkipProductSerialBatchQuantitiesScreen = pps_bll.GetBXConfigValueBool(session, "BXPTCSPS", false);
            result.PDCPreFillPlannedMaterialQuantities = pps_bll.GetBXConfigValueBool(session, "BXPTCPFM", true);
            result.PDCPreFillPlannedByProductQuantities = pps_bll.GetBXConfigValueBool(session, "BXPTCPFP", true);
            result.PDCPreFillBinLocationAvailableQuantities = pps_bll.GetBXConfigValueBool(session, "BXPTCPFB", false);
            result.PDCLogoutAfterBooking = pps_bll.GetBXConfigValueBool(session, "BXPTCLOU", true);
            result.PDCCanInsertNewMaterialsIntoPOs = pps_bll.GetBXConfigValueBool(session, "BXPTCCIM", false);
            result.LoginTextIsPasswordProtected = pps_bll.GetBXConfigValueBool(session, "TCPDCLPP", false);
            result.IsPartialBookAndStayEnabled = pps_bll.GetBXConfigValueBool(session, "BXPTCEPB", false);
            result.LegacyModeEnabled = pps_bll.GetBXConfigValueBool(session, "PDCELM", false);
            result.PDCOverbookingPermission = pps_bll.GetBXConfigValueInt(session, "PDCOBP", 0);
            result.PDCForceEnterProductSerialBatchQuantities = pps_bll.GetBXConfigValueBool(session, "BXPTCFEB", false);
            result.PDCForceEnterMaterialSerialBatchQuantities = pps_bll.GetBXConfigValueBool(session, "BXPTCFMB", true);
            // PMXInterfaceEnabled comes from a business-layer property rather than a configuration
            // key, and EmployeeCodeField is read as a raw string with no third argument.
            result.PMXInterfaceEnabled = pps_bll.PMXInterfaceEnabled;
            result.EmployeeCodeField = pps_bll.GetBXConfigValue(session, "ECCFL");

            return result;
        }

        /// <summary>
        /// Combines two sources: the terminal's own configuration supplies the work center and job
        /// completion flags, then the extended configuration for that employee and work center
        /// supplies the rest; when either row is missing, fixed defaults are used instead.
        /// </summary>
        public ExtendedTerminalConfiguration GetExtendedTerminalConfiguration(BLRequestContext request, int employeeID, string terminalID)
        {
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            ExtendedTerminalConfiguration result = new ExtendedTerminalConfiguration();

            BxPPSDataSet.PDCTerminalConfigurationRow pdc_terminal_config = pps_bll.PDCTerminalConfigurationGetByTerminalID(session, terminalID);
            // Without a terminal configuration row, WorkCenter stays unset and is passed unset to
            // the extended-configuration lookup below.
            if (pdc_terminal_config != null)
            {
                result.WorkCenter = pdc_terminal_config.WorkCenter;

                result.SimpleJobCompletion = pdc_terminal_config.SimpleJobCompletion;
                result.SimpleJobCompletionOnly = pdc_terminal_config.SimpleJobCompletionOnly;
            }
            else
            {
                result.SimpleJobCompletion = false;
                result.SimpleJobCompletionOnly = false;
            }

            // The lookup uses the work center taken from the terminal configuration, so this call
            // must follow the block above.
            BxPPSDataSet.PDCExtendedConfigurationRow pdc_ext_config = pps_bll.PDCExternalConfigurationGetByEmployeeIDWorkCenter(session, employeeID, result.WorkCenter);
            if (pdc_ext_config != null)
            {
                result.BinLocation = pdc_ext_config.BinLocation;
                result.BinLocationName = pdc_ext_config.BinLocationNameTrans;
                result.FullyAutomatedBatchHandling = pdc_ext_config.FullyAutomatedBatchHandling;
                result.FullyAutomatedMaterialIssuing = pdc_ext_config.FullyAutomatedMaterialIssuing;
                result.FullyAutomatedProductReception = pdc_ext_config.FullyAutomatedProductReception;
                result.ManualJobDuration = pdc_ext_config.ManualJobDuration;
                result.RejectedQuantity = pdc_ext_config.RejectedQuantity;
                result.OutsourcedOperations = pdc_ext_config.OutsourcedOperations;
                // <1.12>
                result.BinLocationModification = pdc_ext_config.BinLocationModification;
                result.WorkCenterModification = pdc_ext_config.WorkCenterModification;
                // WorkCenterIgnore clears the work center only after it has already been used to
                // find this row, so the lookup still depends on it.
                if (pdc_ext_config.WorkCenterIgnore == true)
                    result.WorkCenter = null; // Overriding the info from the TerminalConfig table
                // </1.12>
                // 1.16
                result.OperationSelectFromList = pdc_ext_config.OperationSelectFromList;
                result.BinLocationSelectFromList = pdc_ext_config.BinLocationSelectFromList;
                result.ZeroByProductQuantity = pdc_ext_config.ZeroByProductQuantity;
                result.CommentVisible = pdc_ext_config.CommentVisible;
            }
            else
            {
                // Defaults when no extended row exists: rejected quantity, bin location
                // modification and work center modification are allowed; all other flags are off
                // and BinLocation stays unset.
                result.FullyAutomatedBatchHandling = false;
                result.FullyAutomatedMaterialIssuing = false;
                result.FullyAutomatedProductReception = false;
                result.ManualJobDuration = false;
                result.RejectedQuantity = true;
                result.OutsourcedOperations = false;
                // <1.12>
                result.BinLocationModification = true;
                result.WorkCenterModification = true;
                // </1.12>
                // 1.16
                result.OperationSelectFromList = false;
                result.BinLocationSelectFromList = false;
                result.ZeroByProductQuantity = false;
                result.CommentVisible = false;
            }
            return result;
        }


        /// <summary>
        /// Runs the start-operation user query through the business layer and turns its result
        /// string into a Response.
        /// </summary>
        public Response StartNewOperationUserQuery(BLRequestContext request, int actionCode, int employeeID, string operationID, bool isSetup, string terminalID)
        {
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            // The user query takes ten positional arguments: action code, employee, operation ID,
            // setup as 1 or 0, five unused slots passed as null, and the terminal ID last; the
            // order must match what the query expects.
            string result = pps_bll.UserQueryExecute_MobilePDC("BxTCPDC", "bxtc_pdc_start_operation",
                new object[]
                {
                    actionCode,
                    employeeID,
                    operationID,
                    isSetup ? 1 : 0,
                    null,
                    null,
                    null,
                    null,
                    null,
                    terminalID
                });
            return DataConverter.CreateResponseFromResultSet(result);
        }


        /// <summary>
        /// Returns the employee's pending operations minus those the client should not show as
        /// active; the filter rules are applied to the list built by GetPendingOperations.
        /// </summary>
        public List<BXPPSMobilePDCData.Operation> GetActivePendingOperations(BLRequestContext request, int employeeID)
        {
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            // Get pending operations
            List<BXPPSMobilePDCData.Operation> pending_operations = GetPendingOperations(request, employeeID);
            List<BXPPSMobilePDCData.Operation> filteredOperations = new List<BXPPSMobilePDCData.Operation>();
            // 
            bool onlyMostRecentJob = pps_bll.GetBXConfigValue(session, "TCPDCOJR") == "Y";

            // Filtrate from the pending () ones
            foreach (BXPPSMobilePDCData.Operation op in pending_operations)
            {
                // 1,11
                if (op.LastPDCBookingCode == BXPPSMobilePDCData.PDCPostingCodes.ManualJobDurationCompleted)
                    continue;
				// Manual job duration bookings, finished or not, never count as active.
				if (op.LastPDCBookingCode == BXPPSMobilePDCData.PDCPostingCodes.ManualJobDuration)
					continue;
                // <1.17> Filter by the most recent operation among the active ones
                if (onlyMostRecentJob && op.LastPDCBookingCode == BXPPSMobilePDCData.PDCPostingCodes.JobStart)
                    continue;
                // </1.17>
                if (op.IsCompleted && op.LastPDCBookingCode != BXPPSMobilePDCData.PDCPostingCodes.FinishedTimeStamp)
                    continue;
                // An operation reaches this point only if it is not completed, or it is completed
                // and its last booking is FinishedTimeStamp.
                filteredOperations.Add(op);
            }
            //
			return filteredOperations;
        }

        /// <summary>
        /// This method is basically finding all available materials on the Production Order's Lines.
        /// </summary>
        /// <param name="operationCode"></param>
        /// <returns></returns>
        public List<PDCMaterial> GetMaterialsForOperation(BLRequestContext request, string operationCode, string workCenterCode, BXPPSMobilePDCData.PDCPostingCodes postingCode, decimal completedQuantity, decimal rejectedQuantity)
        {
            // Simulates a booking on the operation with the given posting code and quantities,
            // lets the business layer generate the material quantities for it, and returns each
            // generated material with its item details. Nothing is stored: the booking row is
            // built but never added to a table here.
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
			List<PDCMaterial> result = new List<PDCMaterial>();
            BxPPSDataObjectSet.ProductionOrderOperationObjectRow prodOrderOperation = pps_bll.ProdOrderOperationGetByCode(session, operationCode);
            // If we received one that is not found, then exception
			// Prepare a fake PDC Booking for which the materials will be retrieved
			// The Booking Date/Time is not important here
			BxPPSDataSet.PDCBookingRow row = BxPPSDataSet.Me.PDCBooking.NewPDCBookingRow();
			BxCoreUtility.SetCodeAndName(row, 1, true);
			// The simulated booking gets the operation's production order entry, operation code,
			// the posting code converted to the PPS enumeration, both quantities and the work
			// center, which are the inputs PDCBookingGenerateQuantities reads.
			row.ProductionOrderDocEntry = prodOrderOperation.ProductionOrderDocEntry;
			row.ProductionOrderOperationID = prodOrderOperation.Code;
			row.PostingCode = DataConverter.GetPDCPostingCodePPS(postingCode);
			row.CompletedQuantity = completedQuantity;
			row.RejectedQuantity = rejectedQuantity;
			row.WorkCenter = workCenterCode;
			BxPPSDataSet.PDCSerialBatchDataTable PDCSerialBatch;
			BxPPSDataSet.PDCMaterialQuantitiesDataTable PDCMaterialQuantities;
			BxPPSDataSet.PDCProductQuantitiesDataTable PDCProductQuantities;
			// The three out tables are all produced from the simulated booking; this method reads
			// only the material quantities.
			pps_bll.PDCBookingGenerateQuantities(session, row, out PDCSerialBatch, out PDCMaterialQuantities, out PDCProductQuantities);
			// Now transform a list of materials from the above quantities determination and return
			if (PDCMaterialQuantities != null)
			{
				// Each generated material row is combined with its item master row so the
				// converter can add batch and serial handling details, and every result is marked
				// as new.
				foreach (BxPPSDataSet.PDCMaterialQuantitiesRow materialQuantity in PDCMaterialQuantities.Rows)
				{
					// Now read all extra information about the material (needed for some interface functionality) Managed/UnManaged batch/serial number
					BxPPSDataSet.ItemsRow material = pps_bll.ItemsGetByItemCode(session, materialQuantity.MaterialCode);
					PDCMaterial newMaterial = DataConverter.GetPDCMaterial(session, pps_bll, materialQuantity, material);
					// Needed from version 1.5
					newMaterial.IsNew = true;
					result.Add(newMaterial);
				}
			}
			// 
			return result;
        }
        /// <summary>
        /// This method is basically finding all available products on the Production Order's Lines.
        /// </summary>
        /// <param name="operationCode"></param>
        /// <returns></returns>
        public List<PDCProduct> GetProductsForOperation(BLRequestContext request, string operationCode, string workCenterCode, BXPPSMobilePDCData.PDCPostingCodes postingCode, decimal completedQuantity, decimal rejectedQuantity)
        {
            // Mirrors GetMaterialsForOperation but returns the generated product quantities,
            // looking products up through PMX_ItemsGetByItemCode instead of ItemsGetByItemCode.
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
			List<PDCProduct> result = new List<PDCProduct>();
            BxPPSDataObjectSet.ProductionOrderOperationObjectRow prodOrderOperation = pps_bll.ProdOrderOperationGetByCode(session, operationCode);
            // If we received one that is not found, then exception
			// Prepare a fake PDC Booking for which the materials will be retrieved
			// The Booking Date/Time is not important here
			BxPPSDataSet.PDCBookingRow row = BxPPSDataSet.Me.PDCBooking.NewPDCBookingRow();
			BxCoreUtility.SetCodeAndName(row, 1, true);
			// The simulated booking is filled exactly as in GetMaterialsForOperation, so both
			// methods see the same quantities for the same inputs.
			row.ProductionOrderDocEntry = prodOrderOperation.ProductionOrderDocEntry;
			row.ProductionOrderOperationID = prodOrderOperation.Code;
			row.PostingCode = DataConverter.GetPDCPostingCodePPS(postingCode);
			row.CompletedQuantity = completedQuantity;
			row.RejectedQuantity = rejectedQuantity;
			row.WorkCenter = workCenterCode;
			BxPPSDataSet.PDCSerialBatchDataTable PDCSerialBatch;
			BxPPSDataSet.PDCMaterialQuantitiesDataTable PDCMaterialQuantities;
			BxPPSDataSet.PDCProductQuantitiesDataTable PDCProductQuantities;
			// Only the product quantities table out of the three results is used here.
			pps_bll.PDCBookingGenerateQuantities(session, row, out PDCSerialBatch, out PDCMaterialQuantities, out PDCProductQuantities);
			// Now transform a list of materials from the above quantities determination and return
			if (PDCProductQuantities != null)
			{
				foreach (BxPPSDataSet.PDCProductQuantitiesRow productQuantity in PDCProductQuantities.Rows)
				{
					// Now read all extra information about the material (needed for some interface functionality) Managed/UnManaged batch/serial number
					BxPPSDataSet.ItemsRow product = pps_bll.PMX_ItemsGetByItemCode(session, productQuantity.ProductCode);
					// Each generated product is merged with its item row by the converter and
					// marked as new before being returned.
					PDCProduct newProduct = DataConverter.GetPDCProduct(session, pps_bll, productQuantity, product);
					// Needed from version 1.5
					newProduct.IsNew = true;
					result.Add(newProduct);
				}
			}
			// 
			return result;
		}

        /// <summary>
        /// Writes the PDC bookings in the database
        /// </summary>
        /// <param name="createdPDCBookings"></param>
        /// <returns></returns>
        public Variant<string> CreatePDCBookings(BLRequestContext request, List<PDCBooking> createdPDCBookings)
        {
            // Writes a batch of client bookings in three phases: resolve each booking's production
            // order line and add its quantities to that line in memory; create all bookings in one
            // business-layer call; then, only if that call returned a non-empty result, update
            // operation completion flags and persist the line quantities. A background trigger to
            // the PDC processor follows in every case that reaches the end.
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            List<BxPPSDataSet.ProductionOrders_LinesRow> updatedProdOrderLines = new List<BxPPSDataSet.ProductionOrders_LinesRow>();

            foreach (PDCBooking bookingToCreate in createdPDCBookings)
            {
                // Job completion, finished time stamp and by-product reception bookings carry no
                // quantities, so they never add to line totals and are skipped by the
                // completion-flag update below.
                if (bookingToCreate.PDCBookingCode == PDCPostingCodes.JobCompletion || bookingToCreate.PDCBookingCode == PDCPostingCodes.FinishedTimeStamp || bookingToCreate.PDCBookingCode == PDCPostingCodes.ByProductReceptionIn)
                {
                    bookingToCreate.CompletedQuantity = bookingToCreate.RejectedQuantity = 0.0M;
                }
                // Operation ID format: DocEntry-DocLine

                int docEntryComputed, docLineComputed;
                string workCenterFromOperationID;
                // The scanned ID must parse into document entry and line, and may also yield a
                // work center; an unparsable ID aborts the whole batch before anything is written.
                if (!DataConverter.ParseOperationID(bookingToCreate.ScannedOperationID, out docEntryComputed, out docLineComputed, out workCenterFromOperationID))
                {
                    throw new Exception("Invalid operation ID: " + bookingToCreate.ScannedOperationID);
                }
                // The booking is rewritten with the parsed document entry, and a work center
                // contained in the scanned ID replaces the one sent by the client.
                bookingToCreate.ProductionOrderDocEntry = docEntryComputed.ToString();
                if (!BxCoreUtility.IsEmpty(workCenterFromOperationID))
                    bookingToCreate.WorkCenterCode = workCenterFromOperationID;
                
                // 1.3 Retrieve the Operation based on Doc Entry and Line Number, as we need the Operation ID
                BxPPSDataSet.ProductionOrders_LinesRow prodOrderLine = pps_bll.ProdOrderLineGetByDocEntryAndDocLine(session, docEntryComputed, docLineComputed);
                // A missing line also aborts the whole batch, since no booking is written until
                // after this loop finishes.
                if (prodOrderLine == null)
                {
                    throw new Exception("Production Order Line not found for DocEntry " + docEntryComputed + " and Line " + docLineComputed );
                }
                // The line's BxID becomes the booking's operation ID; the completion-flag update
                // after the write looks operations up by this value.
                bookingToCreate.ProductionOrderOperationID = prodOrderLine.BxID;
                // Now also increment the quantities for the line
                if (bookingToCreate.CompletedQuantity > 0M || bookingToCreate.RejectedQuantity > 0M)
                {
                    // Quantities are added to the in-memory line row; for example a line at 10
                    // completed receiving a booking of 5 completed and 1 rejected goes to 15 and
                    // +1 rejected. These rows are only written back if the booking write succeeds.
                    prodOrderLine.CompletedQuantity += bookingToCreate.CompletedQuantity;
                    prodOrderLine.RejectedQuantity += bookingToCreate.RejectedQuantity;
                    updatedProdOrderLines.Add(prodOrderLine);
                }
            }

            // Conversion happens after the loop so the data set reflects the zeroed quantities,
            // parsed document entries, work centers and operation IDs set above.
            BxPPSDataSet itemsToCreate = DataConverter.GetPDCBookingDataToPPS(createdPDCBookings, false, session.GetDateTimeNow() );

            string eachPDCBookingWithError = null;
            // The booking tables are written in one call; eachPDCBookingWithError is passed by
            // out so the layer below can report failed bookings.
            string result = pps_bll.PDCBookingCreateMany(
                session, itemsToCreate.PDCBooking, itemsToCreate.PDCSerialBatch, itemsToCreate.PDCMaterialQuantities, itemsToCreate.PDCProductQuantities, itemsToCreate.PDCOperationParameters, itemsToCreate.PDCBinLocation, false,
                false, out eachPDCBookingWithError);
            // Updates the IsCompleted flag for each operation, if needed
            if (!BxCoreUtility.IsEmpty(result))
            {
                // Only bookings with quantities mark their operation; the operation's IsCompleted
                // is set to the booking's IsJobCompleted, so a later booking in the batch on the
                // same operation overrides an earlier one.
                foreach (PDCBooking createdPDCBooking in createdPDCBookings)
                {
                    if (createdPDCBooking.CompletedQuantity > 0M || createdPDCBooking.RejectedQuantity > 0M)
                    {
                        BxPPSDataObjectSet.ProductionOrderOperationObjectRow prodOrderOperation = pps_bll.ProdOrderOperationGetByCode(session, createdPDCBooking.ProductionOrderOperationID);
                        prodOrderOperation.IsCompleted = createdPDCBooking.IsJobCompleted;
                        pps_bll.ProductionOrderOperationUpdateOnlyOper(session, prodOrderOperation);
                    }
                }
                // Update the completed and rejected quantities on the Production Order Line(s)
                foreach (BxPPSDataSet.ProductionOrders_LinesRow updatedOperation in updatedProdOrderLines)
                {
                    // Each line collected in the first loop is written back with its accumulated
                    // completed and rejected quantities.
                    pps_bll.ProdOrderLineUpdateCompletedAndRejectedQuantities(session, updatedOperation);
                }
            }

			// Trigger the PDC Processor service for a new SAP PDC posting if enabled to do so in the BX Client (Background Job configured)
			// The task will be done asynchronously, and will not hold the client waiting
			Task.Factory.StartNew(() => TriggerPDCProcessor(session.CompanyDB), CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);

            // The processor trigger was queued on the default task scheduler and is not awaited,
            // so the client gets the booking result without waiting for it and any failure there
            // does not reach the client.
            return new Variant<string> (result);
        }

        /// <summary>
        /// Asks the PDC processor of this same service to run for the given database by calling its
        /// trigger endpoint over HTTP on localhost; every exception, including connection failures,
        /// is discarded.
        /// </summary>
        private void TriggerPDCProcessor(string databaseName)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    // Basic authentication is sent with the database name, a backslash and then
                    // empty user and password parts, Base64-encoded by BxCoreUtility.EncodeTo64.
                    client.Headers.Add("Authorization", "Basic " + BxCoreUtility.EncodeTo64(string.Format("{0}{1}{2}:{3}", databaseName, "\\", string.Empty, string.Empty)));
                    // Plain HTTP on the port from SetPorts is always used; the SSL port is never
                    // involved in this call.
                    client.DownloadString(new Uri(string.Format("http://localhost:{0}/api/bxppspdcprocessor/?trigger=1", this.Port)));
                }
            }
            catch 
            {
                // Ignore everything
            }
        }

        /// <summary>
        /// Retrieve WC by code only (used in the portal) - splitted from the other method to provide the Portal
        /// with the ability to request a WC without feature.
        /// </summary>
        /// <param name="workCenterCode"></param>
        /// <returns></returns>
        public WorkCenter GetWorkCenterByWorkCenterCode(BLRequestContext request, string workCenterCode)
        {
            // Looks the work center up by code alone, without the feature check that
            // GetWorkCenterByWorkCenterCodeAndFeature applies.
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            BxPPSDataSet.WorkCenterRow row = pps_bll.WorkCenterGetByCode(session, workCenterCode);
            return DataConverter.GetWorkCenterData(session, pps_bll, row);
		}

        /// <summary>
        /// Used in the portal to manage the active/inactive state of the employee's PDC bookings
        /// </summary>
        /// <param name="pdcBooking"></param>
        public void ApproveOrRejectPDCbooking(BLRequestContext request, BXPPSMobilePDCData.PDCBooking pdcBooking)
        {
            // Reuses the batch converter on a one-element list with its second argument true, and
            // updates only the first converted booking together with its detail tables; if
            // conversion yields no booking row, nothing is written.
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            List<PDCBooking> list = new List<PDCBooking>();
            list.Add(pdcBooking);
            BxPPSDataSet itemsToUpdate = DataConverter.GetPDCBookingDataToPPS(list, true, session.GetDateTimeNow() );
            if ( itemsToUpdate.PDCBooking.Count > 0 )
                pps_bll.PDCBookingUpdate(session, itemsToUpdate.PDCBooking[0], itemsToUpdate.PDCSerialBatch, itemsToUpdate.PDCMaterialQuantities, itemsToUpdate.PDCProductQuantities, itemsToUpdate.PDCOperationParameters, itemsToUpdate.PDCBinLocation, null);
        }


        /// <summary>
        /// Answers whether the employee's last booking on this operation and work center leaves the
        /// operation in progress: the operation is resolved from the scanned ID, then the last
        /// matching booking's posting code decides.
        /// </summary>
        public Variant<bool> CheckOperationIsAlreadyStartedByEmployeeOnWorkCenter(BLRequestContext request, string operationID, int employeeID, string workCenterCode)
        {
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            BxPPSDataObjectSet.ProductionOrderOperationObjectRow operation = pps_bll.ProdOrderOperationGetByScannedCode(session, operationID);
            // Scanned/Retrieved from the PDC Booking table the last PDC Booking context
            BxPPSDataSet.PDCBookingRow pdcRow = pps_bll.PDCBookingGetLast(session, workCenterCode, operation.Code, false, employeeID);
            // With no booking at all, the operation has not been started by this employee there.
            if ( pdcRow == null )
                return new Variant<bool>(false);
            // Entry, start, leave, finished and manual duration codes answer false; job
            // completion, job duration, by-product and material reception return, and any code not
            // listed answer true.
            switch (pdcRow.PostingCode)
            {
                case BxPPSDataSet.VVPDCPostingCodeEnum.EnterEmployee:
                case BxPPSDataSet.VVPDCPostingCodeEnum.JobStart:
                case BxPPSDataSet.VVPDCPostingCodeEnum.Finished:
                case BxPPSDataSet.VVPDCPostingCodeEnum.LeaveEmployee:
                case BxPPSDataSet.VVPDCPostingCodeEnum.ManualJobDurationCompleted:
                case BxPPSDataSet.VVPDCPostingCodeEnum.ManualJobDuration:
                case BxPPSDataSet.VVPDCPostingCodeEnum.FinishedTimeStamp:
                    // False for these booking types
                    return new Variant<bool>(false);
                case BxPPSDataSet.VVPDCPostingCodeEnum.JobCompletion:
                case BxPPSDataSet.VVPDCPostingCodeEnum.JobDuration:
                case BxPPSDataSet.VVPDCPostingCodeEnum.ByProductReception:
                case BxPPSDataSet.VVPDCPostingCodeEnum.MaterialReceptionReturn:
                default:
                    // True otherwise
                    return new Variant<bool>(true);
            }
        }


        /// <summary>
        /// Retrieves a list of bookings in Portal's "Approve bookings"
        /// </summary>
        /// <param name="operationCode"></param>
        /// <param name="workCenterCode"></param>
        /// <param name="employeeID"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="unapproved"></param>
        /// <param name="approved"></param>
        /// <param name="rejected"></param>
        /// <param name="processed"></param>
        /// <param name="errors"></param>
        /// <param name="productionOrder"></param>
        /// <returns></returns>
        public List<PDCBooking> QueryPDCBookingsByManyParameters(BLRequestContext request, string operationCode, string workCenterCode, int employeeID, DateTime dateFrom, DateTime dateTo, bool unapproved, bool approved, bool rejected, bool processed, bool errors, int productionOrder)
        {
            // Feeds the portal's approval filters to the business layer and converts the bookings
            // together with their material, product, serial/batch, bin location and parameter
            // detail tables.
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            BxPPSDataSet.PDCMaterialQuantitiesDataTable PDCMaterialQuantities;
            BxPPSDataSet.PDCProductQuantitiesDataTable PDCProductQuantities;
            BxPPSDataSet.PDCSerialBatchDataTable PDCSerialBatch;
            BxPPSDataSet.PDCBinLocationDataTable PDCBinLocation;
            BxPPSDataSet.PDCOperationParametersDataTable PDCOperationParameters;
            // Both date bounds are paired with BxTime(0) as their time, and false and 0 are passed
            // in fixed positions before the production order number.
            BxPPSDataSet.PDCBookingDataTable Results = pps_bll.PDCBookingsQueryForThinClient(session, employeeID, operationCode, workCenterCode,
                dateFrom, new BxTime(0), dateTo, new BxTime(0), unapproved, approved, rejected, processed, errors, false,
                0, productionOrder,
                out PDCMaterialQuantities, out PDCProductQuantities, out PDCSerialBatch, out PDCBinLocation, out PDCOperationParameters);

            // The converter receives the booking table and all five detail tables so each returned
            // booking carries its own detail lines.
            List<PDCBooking> pdcBookings = DataConverter.GetPDCBookingDataToData(session, pps_bll, Results, PDCMaterialQuantities, PDCProductQuantities, PDCSerialBatch, PDCBinLocation, PDCOperationParameters);
            return pdcBookings;
        }

        // START [1.2]
        /// <summary>
        /// Breaks all active operations for a certain employee, so the PTM can start an auto correction.
        /// </summary>
        /// <param name="employeeID"></param>
        /// <returns></returns>
        public Response BreakActiveOperations(BLRequestContext request, int employeeID)
        {
            // Delegates to the business layer with the employee, an empty string list and true,
            // and returns whatever it reports as broken operations inside a new Response.
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            Response response = new Response();
            response.BrokenOperations = pps_bll.PDCBookingsBreakActiveForEmployeeID(session, employeeID, new List<string>(), true );
            return response;
        }
        /// <summary>
        /// Used before the normal SAPJobCompletionConfirm is executed to prevent closed production order Operations confirmation
        /// </summary>
        /// <param name="request"></param>
        /// <param name="operationID"></param>
        /// <returns></returns>
        public Variant<bool> CheckOperationWasClosedAndFinished(BLRequestContext request, string operationID)
        {
            // True only when the scanned operation exists, its production order exists and is
            // Closed, and the operation itself is completed; any missing piece gives false.
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            // Closed: the operation's production order is closed; finished: the operation is completed.
            BxPPSDataObjectSet.ProductionOrderOperationObjectRow operation = pps_bll.ProdOrderOperationGetByScannedCode(session, operationID);
            // When the operation is not found, the order lookup is skipped and order stays null,
            // which makes the result false without touching operation.
            BxPPSDataObjectSet.ProductionOrdersObjectRow order = operation == null ? null : pps_bll.ProdOrderGetByDocEntry(session, operation.ProductionOrderDocEntry);
            return new Variant<bool>(order != null && order.ProductionOrderStatusSBO == BxPPSDataSet.VVProductionOrderStatusEnum.Closed && operation.IsCompleted);
        }
        // END [1.2]

        public SerialBatchItem GetSerialNumberForItem(BLRequestContext request, string itemCode, string serialNumber, string warehouse)
        {
            // Returns the serial number only if it exists for the item, is neither inactive nor
            // allocated, and lies in the requested warehouse; every failed condition returns null.
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            // Not found
            BxPPSDataSet.SerialNumbersRow serialRow = pps_bll.SerialNumberGet(session, serialNumber, itemCode);
            // A serial number not found for this item returns null.
            if (serialRow == null)
                return null;
			// Not found/inactive
			if (serialRow.StatusSBO == BxPPSDataSet.VVSerialNumberSatusEnum.Inactive || serialRow.IsAllocatedTrans)
				return null;
			// Different warehouse
			if ((warehouse != null) && (!warehouse.Equals(serialRow.WarehouseCodeSBO, StringComparison.InvariantCultureIgnoreCase ) ) )
				return null;
			// The bin location is looked up only after all checks pass, and is passed to the
			// converter with the serial row.
			string binLocation = pps_bll.SerialNumberGetBinLocation(session, serialNumber);
            return DataConverter.GetSerialBatchItemForSerialNumber(serialRow, binLocation);
        }

		public List<SerialBatchItem> GetBatchNumbersForItem(BLRequestContext request, string itemCode, string warehouse)
        {
            // Lists the item's batches that still have free quantity, optionally limited to one
            // warehouse, each with its bin location quantities.
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            BxPPSDataSet.BatchNumbersDataTable batchNumbers = pps_bll.BatchNumbersQueryByItemCode(session, itemCode);
            List<SerialBatchItem> serialBatchItems = new List<SerialBatchItem>();

            foreach (BxPPSDataSet.BatchNumbersRow batchNumber in batchNumbers.Rows)
            {
                // A null warehouse accepts every warehouse, otherwise names are compared ignoring
                // case; free quantity is QuantitySBO minus AllocatedQuantityTrans, so 10 minus 10
                // is excluded while 10 minus 4 is kept.
                if ((warehouse == null || warehouse.Equals(batchNumber.WarehouseSBO, StringComparison.InvariantCultureIgnoreCase)) && ((batchNumber.QuantitySBO - batchNumber.AllocatedQuantityTrans) > 0M))
                {
                    List<KeyValuePair<string, decimal>> binLocationsQuantities = pps_bll.BatchNumberGetBinLocation(session, batchNumber.BatchNumberSBO, batchNumber.ItemCodeSBO, batchNumber.WarehouseSBO);
                    serialBatchItems.Add(DataConverter.GetSerialBatchItemForBatchNumber(batchNumber, binLocationsQuantities));
                }
            }
            return serialBatchItems;
        }
		
		/// <summary>
		/// True when at least one ManualSetup booking exists for this operation on this work
		/// center, regardless of later bookings.
		/// </summary>
		public Variant<bool> PDCBookingHasSetup(BLRequestContext request, string operationCodeToCheckHasSetup, string workCenterCode)
        {
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];

            // The filter joins three equality clauses with AND: operation, work center and the
            // ManualSetup posting code converted to its integer form; the null last argument
            // leaves ordering to the query.
            BxPPSDataSet.PDCBookingDataTable bookings = pps_bll.PDCBookingsQuery(session,
                BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.ProductionOrderOperationIDColumn, operationCodeToCheckHasSetup) + " AND " +
                BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.WorkCenterColumn, workCenterCode) + " AND " +
                BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.PostingCodeColumn, BxPPSDataSet.VVPDCPostingCode.ToInt(BxPPSDataSet.VVPDCPostingCodeEnum.ManualSetup)),
                null);

            return new Variant<bool>(bookings.Count != 0);
        }

        /// <summary>
        /// Decides from the booking history of this operation and work center whether a manual
        /// setup is still open, i.e. whether the most recent setup-type booking came after the most
        /// recent job start.
        /// </summary>
        public Variant<bool> PDCBookingHasSetupOpen(BLRequestContext request, string operationCodeToCheckHasSetupOpen, string workCenterCode)
        {
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];

            // Bookings are ordered by posting date then posting time, which the loop below relies
            // on to let the latest relevant booking win.
            BxPPSDataSet.PDCBookingDataTable bookings = pps_bll.PDCBookingsQuery(session,
                BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.ProductionOrderOperationIDColumn, operationCodeToCheckHasSetupOpen) + " AND " +
                BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.WorkCenterColumn, workCenterCode),
                BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.PostingDateColumn) + @", " + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.PostingTimeColumn));

            // loop will end with latest job start or completion...
            bool jobOpen = false;
            // Setup, setup completed and setup duration set the flag, a job start clears it, and
            // any other posting code leaves it unchanged; ManualSetup then JobStart gives false,
            // while JobStart then ManualSetupCompleted gives true.
            foreach (BxPPSDataSet.PDCBookingRow booking in bookings.Rows)
            {
                if (booking.PostingCode == BxPPSDataSet.VVPDCPostingCodeEnum.ManualSetup || booking.PostingCode == BxPPSDataSet.VVPDCPostingCodeEnum.ManualSetupCompleted || booking.PostingCode == BxPPSDataSet.VVPDCPostingCodeEnum.ManualSetupDuration)
                    jobOpen = true;
                else if (booking.PostingCode == BxPPSDataSet.VVPDCPostingCodeEnum.JobStart)
                    jobOpen = false;
            }
            return new Variant<bool>(jobOpen);
        }

		/// <summary>
		/// Queries work centers with a null filter ordered by name, and returns them converted in
		/// that order.
		/// </summary>
		public List<WorkCenter> GetAllWorkCenters(BLRequestContext request)
        {
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            List<WorkCenter> allWorkCenters = new List<WorkCenter>();
			BxPPSDataSet.WorkCenterDataTable table = pps_bll.WorkCentersQuery(session, null, BxCoreUtility.DBColumnName(BxPPSDataSet.Me.WorkCenter.NameColumn));
            foreach ( BxPPSDataSet.WorkCenterRow row in table.Rows )
            {
                allWorkCenters.Add(DataConverter.GetWorkCenterData(session, pps_bll, row));
            }
            return allWorkCenters;
        }

        /// <summary>
        /// Queries employees with a null filter and converts each row, passing null in place of the
        /// identifier that GetEmployeeDetails gets from the pin lookup.
        /// </summary>
        public List<Employee> GetAllPDCemployees(BLRequestContext request)
        {
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            List<Employee> allEmployees = new List<Employee>();
            BxPPSDataSet.EmployeesDataTable table = pps_bll.EmployeesQuery(session, null);
            foreach (BxPPSDataSet.EmployeesRow row in table.Rows)
			{
                allEmployees.Add(DataConverter.GetEmployeeData(session, pps_bll, row, null));
			}
			return allEmployees;
        }

		/// <summary>
		/// Finds the employee's latest attendance entry up to the database's current time; returns
		/// null when none exists.
		/// </summary>
		public PTMRecord GetEmployeeLastPTMRecord(BLRequestContext request, int ptmEmployeeID)
        {
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
			// The current time comes from the session, not from the web server's clock.
			BxPPSDataSet.AttendanceLogRow row = pps_bll.AttendanceLogGetByBefore(session, ptmEmployeeID, session.GetDateTimeNow());
            if (row == null)
                return null;
            DateTime timestamp = pps_bll.AttendanceLogTimeStampToDateTime(row.TimeStamp);
            // The reason row is looked up only when the log row has a reason code; otherwise the
            // converter receives null.
            BxPPSDataSet.ReasonCodesRow reason = row.IsReasonCodeEmpty () ? null : pps_bll.ReasonCodeGetByCode(session, row.ReasonCode );
            return DataConverter.ConvertAttendanceLogRowtoPTMRecord(row, timestamp, reason);
        }

		/// <summary>
		/// Returns null for an unknown absence reason code instead of throwing.
		/// </summary>
		public Reason GetReason(BLRequestContext request, string reasonCode)
        {
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            BxPPSDataSet.AbsenceReasonsRow row = pps_bll.AbsenceReasonsGetByCode(session, reasonCode);
            if (row == null)
                return null;
            return DataConverter.ConvertReasonRowtoPTMReason(row);
        }

		/// <summary>
		/// Converts every absence reason row in the order the business layer returns them.
		/// </summary>
		public List<Reason> QueryAllReasons(BLRequestContext request)
        {
            List<BXPPSMobilePDCData.Reason> result = new List<BXPPSMobilePDCData.Reason>();
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
			BxPPSDataSet.AbsenceReasonsDataTable table = pps_bll.AbsenceReasonsQueryAll(session);
            foreach (BxPPSDataSet.AbsenceReasonsRow row in table.Rows)
            {
                result.Add( DataConverter.ConvertReasonRowtoPTMReason(row) );
            }
            return result;
        }

		/// <summary>
		/// Writes one attendance log entry from the client record, marking it as not added by an
		/// administrator and not canceled, with empty card code and error fields.
		/// </summary>
		public void PerfomLoginOrLogout(BLRequestContext request, PTMRecord ptmRecord)
        {
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
			// Log new shift
			var attendance = BxPPSDataSet.Me.NewAttendanceLogDataTable();
			var row = attendance.NewAttendanceLogRow();
            row.Action = ptmRecord.Action;
			row.AddedByAdministrator = false;
			row.Canceled = false;
			row.EmployeeID = ptmRecord.EmployeeID;
			row.EmployeeCardCode = "";
			row.ErrorCode = "";
			row.ErrorText = "";
			row.ReasonCode = ptmRecord.ReasonCode;
			// Date plus Time forms the stamp; a Date at midnight plus a Time of 07:30 yields 07:30
			// on that day, which is then converted to the log's time stamp format.
			DateTime timeStamp = ptmRecord.Date + ptmRecord.Time;
			row.TimeStamp = pps_bll.AttendanceLogDateTimeToTimeStamp(timeStamp);
			// The original time stamp is set equal to the new stamp when the entry is created.
			row.TimeStampOriginal = row.TimeStamp;
			// The signature is generated only after every field, including both time stamps, has
			// been set, so it is computed over the values that are then inserted.
			row.IntegritySignature = pps_bll.AttendanceLogGenerateSignature(row);
			pps_bll.AttendanceLogInsert(session, row);
			// 
		}

		/// <summary>
		/// Returns the employee only if the badge ID resolves and that employee has at least one
		/// booking on the operation; otherwise null.
		/// </summary>
		public Employee GetEmployeeDetailsForOperation(BLRequestContext request, string employeeID, string operationID)
        {
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            // The employee string is parsed as a badge ID, so it must be numeric text for the
            // lookup to match.
            BxPPSDataSet.EmployeesRow employee = pps_bll.EmployeeGetByBadgeID(session, BxCoreUtility.IntParse(employeeID));
            if (employee != null)
            {
                // The operation ID is passed as both lower and upper bound, restricting the query
                // to that single operation, with the null date markers and
                // BxTime.LastOrFirstMinuteInDay in the date and time slots.
                BxPPSDataSet.PDCBookingDataTable filteredBookings = pps_bll.PDCBookingsQueryByManyFilters(session, employee.EmployeeIDSBO, null, null, 0, 0, operationID, operationID, BxCoreUtility.NULL_Date, BxTime.LastOrFirstMinuteInDay, BxCoreUtility.NULL_Date, BxTime.LastOrFirstMinuteInDay, false, true);;
                if (filteredBookings.Count > 0)
                {
                    return DataConverter.GetEmployeeData(session, pps_bll, employee, null);
                }
            }
            return null;
        }
        /// <summary>
        /// See <see cref="QueryPDCBookingsByManyParameters" />
        /// </summary>
        /// <param name="operationID"></param>
        /// <returns></returns>
        public List<Employee> QueryAllEmployeesForOperation(BLRequestContext request, string operationID)
        {
            // Collects the distinct employees who have bookings on the operation.
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            BxPPSDataSet.PDCBookingDataTable bookings = pps_bll.PDCBookingsQueryByProdOrderOperationCode(session, operationID, true);
            // The sorted list keeps one entry per EmployeeID, converting each employee only once,
            // and yields them in ascending ID order.
            SortedList<int, Employee> employees = new SortedList<int, Employee>();
            foreach (BxPPSDataSet.PDCBookingRow row in bookings)
            {
                if (!employees.ContainsKey(row.EmployeeID))
                {
                    employees.Add(row.EmployeeID, DataConverter.GetEmployeeData(session, pps_bll, pps_bll.EmployeeGetByBadgeID(session, row.EmployeeID), null));
                }
            }
            return new List<Employee>(employees.Values);
        }

        /// <summary>
        /// Returns the work center only when the business layer confirms it supports the feature;
        /// otherwise null.
        /// </summary>
        public WorkCenter GetWorkCenterByWorkCenterCodeAndFeature(BLRequestContext request, string workCenterCode, string featureCode)
        {
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
			if (pps_bll.WorkCenterIsValidForFeature(session, workCenterCode, featureCode))
			{
				return DataConverter.GetWorkCenterData(session, pps_bll, pps_bll.WorkCenterGetByCode(session, workCenterCode));
			}
            return null;
        }

		/// <summary>
		/// Loads the operation's parameter rows, fills their transient fields and converts each
		/// row.
		/// </summary>
		public List<OperationParameter> QueryOperationParameters(BLRequestContext request, string operationIDForParameters)
        {
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
			BxPPSDataSet.ProductionOrderOperationParametersDataTable operationParameters = pps_bll.ProdOrderOperationParametersQueryByObjEntry(session, operationIDForParameters);
            // Transient fields must be loaded before conversion, because the converter reads them
            // from these rows.
            pps_bll.ProdOrderOperationParametersLoadTransientFields(session, operationParameters);
            List<OperationParameter> parameters = new List<OperationParameter>();
            foreach (BxPPSDataSet.ProductionOrderOperationParametersRow row in operationParameters)
			{
                parameters.Add( DataConverter.GetParameterData(row) );
			}
			return parameters;
        }

        /// <summary>
        /// Builds a quality assurance journal head and its lines from the client data and saves
        /// them in one business-layer call.
        /// </summary>
        public void PostQCParameterJournals(BLRequestContext request, QCJournalHead journalHead)
        {
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            // The head table is created first, stamped with the database's current time, because
            // the line table is built from it.
            BxPPSDataSet.QualityAssuranceJournalHeadDataTable head = DataConverter.CreateQAJournalHeadTable(journalHead, session.GetDateTimeNow());
            BxPPSDataSet.QualityAssuranceJournalDataTable lines = DataConverter.CreateQAJournalTable(journalHead, head);
			pps_bll.QualityAssuranceJournalAdd(session, head, lines);
        }

        /// <summary>
        /// Fetches all deliveries for the operation and supplier, then returns the first whose
        /// DocNumber equals docNum, or null if none matches.
        /// </summary>
        public Delivery GetDeliveryByNumberSupplierCodeAndOperationID(BLRequestContext request, int docNum, string operationID, string supplierCode)
        {
            List<Delivery> deliveries = QueryAllDeliveriesForOperationAndSupplier(request, operationID, supplierCode);
            foreach (Delivery delivery in deliveries)
            {
                if (delivery.DocNumber == docNum)
                    return delivery;
            }
            return null;
        }

        /// <summary>
        /// The supplier is returned only if it is linked to the operation; the business partner
        /// data is then read by the supplier code stored on that link.
        /// </summary>
        public BusinessPartner GetSupplierBySupplierCodeAndOperationID(BLRequestContext request, string supplierCode, string operationID)
        {
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            // This is checking that this supplier is really related to the operation
            BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectRow supplier = pps_bll.ProdOrderOperationSupplierGetByObjEntryAndSupplierCode(session, operationID, supplierCode);
            // A supplier not linked to this operation returns null.
            if ( supplier == null )
                return null;
            return DataConverter.GetBusinessPartnerData(pps_bll.BusinessPartnerGet(session, supplier.SupplierCode));
        }

		/// <summary>
		/// The business layer returns each delivery as a column-name-to-value dictionary, and the
		/// converter turns each one into a Delivery in the order received.
		/// </summary>
		public List<Delivery> QueryAllDeliveriesForOperationAndSupplier(BLRequestContext request, string operationID, string supplierCode)
        {
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            List<Dictionary<string, object>> result = pps_bll.MobilePDC_QueryAllDeliveriesForOperationAndSupplier(session, operationID, supplierCode);
            List<Delivery> deliveries = new List<Delivery>();
            foreach (Dictionary<string, object> deliveryRow in result)
            {
                deliveries.Add(DataConverter.GetDeliveryData(deliveryRow));
            }
            return deliveries;
        }

        /// <summary>
        /// Converts every business partner linked to the operation as a supplier.
        /// </summary>
        public List<BusinessPartner> QueryAllSuppliersForOperation(BLRequestContext request, string operationID)
        {
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectList result =  pps_bll.ProdOrderOperationSuppliersQueryByObjEntry(session, operationID);
            List<BusinessPartner> businessPartners = new List<BusinessPartner>();
            foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectRow row in result)
            {
                BusinessPartner supplier = DataConverter.GetBusinessPartnerData(pps_bll.BusinessPartnerGet(session, row.SupplierCode));
                // Entries the converter returns as null are left out, so the list may be shorter
                // than the number of linked suppliers.
                if (supplier != null)
                    businessPartners.Add(supplier);
            }
            return businessPartners;
        }


		/// <summary>
		/// Translates the QC result into a one-letter code and asks the business layer for the
		/// quantity already checked with that result.
		/// </summary>
		public Variant<decimal> GetCheckedQuantityOfOperation(BLRequestContext request, string operationIDtoCheck, QCResult result)
        {
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            string resultCode = "";
            // Okay, Rejected and Error map to "O", "R" and "E"; any other value leaves the code as
            // an empty string.
            switch (result)
            {
                case QCResult.Okay:
                    resultCode = "O";
                    break;
                case QCResult.Rejected:
                    resultCode = "R";
                    break;
                case QCResult.Error:
                    resultCode = "E";
                    break;
            }
            return new Variant<decimal>(pps_bll.MobilePDC_GetCheckedQuantityOfOperation(session, operationIDtoCheck, resultCode));
        }

        /// <summary>
        /// Same lookup the request methods do inline, for use by the customization and user query
        /// methods.
        /// </summary>
        protected BxDBConnectionParams GetSession(BLRequestContext request)
        {
            return this.Sessions[request.AuthenticationContext];
        }

        /// <summary>
        /// Same lookup as GetSession, for the business layer.
        /// </summary>
        protected BxPPSBLLModule GetBLL(BLRequestContext request)
        {
            return this.PPSBusinessLayers[request.AuthenticationContext];
        }

        ///////////////////////////////////////////////////////////////////////////////////////////////////
        #region Customization 1.17.4.7
        public List<CustomFieldDefintion> Customization_GetFieldDefinition(BLRequestContext context, string tableAndFieldnames)
		{
			// Takes a comma-separated list of "Table.Field" names and returns, for each valid
			// pair, the field's description, edit size and valid values as read from the business
			// layer.
			List<CustomFieldDefintion> retVal = new List<CustomFieldDefintion>();
            // For input "T1.F1,bad,T2.F2" the split yields three names, of which two produce
            // definitions.
            string[] names_split = tableAndFieldnames.Split(',');

			// Retrieve the valid values, descriptions and edit size for the fields received
			foreach (string tableAndField in names_split)
			{
                // An entry without exactly one dot (such as "bad" or "A.B.C") is skipped, so no
                // definition is produced for it.
                string[] parts = tableAndField.Split(new char[] { '.' });
				// Validating they come in pairs
				if (parts.Length != 2)
					continue;

				string table = parts[0];
				string column = parts[1];
				
				// The metadata is fetched for each pair separately through GetBLL and GetSession.
				BxPPSBLLModule.SAPFieldMetaData sapFieldMetadata =
                    this.GetBLL(context).GetSAPFieldDefinition(this.GetSession(context),
					table,
					column
					);

				// Store in the final object the received results
				CustomFieldDefintion fieldDef = new CustomFieldDefintion
				{
					Table = table,
					Field = column,
					Description = sapFieldMetadata.Description,
					EditSize = sapFieldMetadata.EditSize
				};
				// Valid values are copied only when present; every key/value pair becomes a
				// CustomValidValue in the dictionary's enumeration order.
				if (sapFieldMetadata.ValidValues != null && sapFieldMetadata.ValidValues.Count > 0)
				{
					foreach (string k in sapFieldMetadata.ValidValues.Keys)
					{
						string v = sapFieldMetadata.ValidValues[k];
						fieldDef.ValidValues.Add(new CustomValidValue { Key = k, Value = v});
					}
				}
				retVal.Add(fieldDef);
			}
			return retVal;
		}

        /// <summary>
        /// C4 Generic query execution for customization
        /// </summary>
        /// <param name="request"></param>
        /// <param name="userQueryName"></param>
        /// <param name="parameters">Variant objects passed in raw format {type: value} - if decimal, it will go in PointNotation</param>
        /// <param name="resultFieldNames">-- returns the names of the fields per row in the result of the query</param>
        /// <param name="resultFieldTypes">-- returns the types of the fields per row in the result of the query</param>
        /// <returns></returns>
        public List<List<object>> ExecuteUserQuery(BLRequestContext request, string userQueryName, List<UserQueryNamedParameter> parameters, out List<string> resultFieldNames, out List<string> resultFieldTypes)
        {
            // Convert the parameters to the format expected for the extension calls
            Dictionary<string, object> convertedParameters = new Dictionary<string, object>();
            // Each named parameter is deserialized from its raw form; two parameters with the same
            // name make Dictionary.Add throw ArgumentException before the query runs.
            foreach (UserQueryNamedParameter namedParam in parameters)
                convertedParameters.Add(namedParam.Name, UserQueryNamedParameterUtil.DeserializeValue(namedParam));
            // Since we are using UserQueries, then we instantiate the BOTransactions TX Module
            TxBOTransactions bo = new TxBOTransactions();
            // A new TxBOTransactions instance runs the query on each call, with the request's
            // session and the converted parameters.
            BoUserQueries.ExecuteResultTable result = bo.UserQueries_ExecuteGeneral(
                GetSession(request),
                userQueryName,
                convertedParameters);
            //
            resultFieldNames = result.FieldNames;
            // Field names and types are returned through the out parameters, and the rows as lists
            // of raw values; callers find a column's position by searching the field names.
            resultFieldTypes = result.FieldTypes;

            return result.Rows;
        }
        #endregion
        ///////////////////////////////////////////////////////////////////////////////////////////////////

        public Response ExecuteUserIdentificationUserQuery(BLRequestContext request, int actionCode, int employeeID, string terminalID)
        {
            // Runs the user identification query and turns its result string into a Response.
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            // Only action code, employee and terminal ID are filled; the terminal ID must stay in
            // the tenth slot and the seven slots between are passed as null.
            string result = pps_bll.UserQueryExecute_MobilePDC("BxTCPDC", "bxtc_pdc_user_identification", 
                new object[]
                {
                    actionCode,
                    employeeID,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    terminalID
                });
            return DataConverter.CreateResponseFromResultSet(result);
        }

        public Response ExecuteProductionOrderOperationSelectionUserQuery(BLRequestContext request, int actionCode, int employeeID, string operationIDs, string jobSetups, string terminalID)
        {
            // Runs the operation selection query with the operation IDs and job setups strings
            // passed as received from the client.
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            // Slot order: action code, employee, operation IDs, job setups, five nulls, terminal
            // ID last.
            string result = pps_bll.UserQueryExecute_MobilePDC("BxTCPDC", "bxtc_pdc_production_operation_selection", 
                new object[]
                {
                    actionCode,
                    employeeID,
                    operationIDs,
                    jobSetups,
                    null,
                    null,
                    null,
                    null,
                    null,
                    terminalID
                });
            return DataConverter.CreateResponseFromResultSet(result);
        }

        public Response JobQuantitiesUserQuery(BLRequestContext request, int actionCode, int employeeID, string operationID, decimal completedQuantity, decimal rejectedQuantity,  BXPPSMobilePDCData.PDCPostingCodes postingCode, decimal duration, string workCenterCode, string terminalID)
        {
            // Runs the job quantities query and turns its result string into a Response.
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            // Slot order: action code, employee, operation, completed and rejected quantities,
            // posting code cast to int, duration, work center, one null, terminal ID last.
            string result = pps_bll.UserQueryExecute_MobilePDC("BxTCPDC", "bxtc_pdc_job_quantities",
                new object[]
                {
                    actionCode,
                    employeeID,
                    operationID,
                    completedQuantity,
                    rejectedQuantity,
                    (int)postingCode,
                    duration,
                    workCenterCode,
                    null,
                    terminalID
                });
            return DataConverter.CreateResponseFromResultSet(result);
        }

        public Response ExecuteJobCompletionDefaultValueUserQuery(BLRequestContext request, int employeeID, string terminalID)
        {
            // Runs the job completion default value query and turns its result string into a
            // Response.
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            // Unlike the other mobile PDC queries, the terminal ID goes first here and the
            // employee second, with the remaining eight slots null.
            string result = pps_bll.UserQueryExecute_MobilePDC("BxTCPDC", "bxtc_pdc_job_completion_default_value",
                new object[]
                {
                    terminalID,
                    employeeID,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null
                });
            return DataConverter.CreateResponseFromResultSet(result);
        }

        /// <summary>
        /// Queries the personal duration factors through the user query engine
        /// </summary>
        /// <param name="request"></param>
        /// <param name="actionCode"></param>
        /// <param name="employeeID"></param>
        /// <param name="operationIDs"></param>
        /// <param name="workCenterCodes"></param>
        /// <param name="completedQuantities"></param>
        /// <param name="rejectedQuantities"></param>
        /// <param name="terminalID"></param>
        /// <returns></returns>
        public List<KeyValuePair<string, decimal>> QueryPersonalDurationFactors(BLRequestContext request, int actionCode, int employeeID, string operationIDs, string workCenterCodes, string completedQuantities, string rejectedQuantities, string terminalID)
        {
            // The business layer runs the duration factor query and returns its pairs directly;
            // the list strings are passed through unchanged.
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            
            //Pointer to the user query engine method, using the special parameters, return value and query
			List<KeyValuePair<string, decimal>> result = pps_bll.UserQueryExecute_MobilePDCForDurationFactors("BxTCPDC", "bxtc_pdc_multiple_pdc_person_duration_factor",
                new object[]
                {
                    actionCode,
                    employeeID,
                    operationIDs,
                    workCenterCodes,
                    completedQuantities,
                    rejectedQuantities,
                    null,
                    null,
                    null,
                    terminalID
                });
            return result;
        }

        ///////////////////////////////////////////////////////////////////////////////////////////////////
        #region Customization (1.17.4.9)
        public CustomizationData GetCustomizationData(BLRequestContext request)
        {
            // Collects everything the client needs for customization under the fixed program ID
            // "BXPPSMobilePDC": screen fields, named user queries and custom sorting methods.
            CustomizationData data = new CustomizationData();
            data.MobileProgramID = "BXPPSMobilePDC";

            // Get the field list
            data.ScreenFields = new List<CustomScreenField>();
            // One TxBOTransactions instance serves all three customization lookups in this method.
            TxBOTransactions bo = new TxBOTransactions();
            TxDataSet.CustomizationFieldsDataTable field_data = bo.MobileCustomization_GetFieldsForModule(GetSession(request), data.MobileProgramID);
            // When no field data is returned, ScreenFields stays an empty list.
            if (field_data != null)
            {
                foreach (TxDataSet.CustomizationFieldsRow row in field_data)
                {
                    // Field and display types are sent as the enum's string form, and EditSize is
                    // always 100 regardless of the field.
                    data.ScreenFields.Add(new CustomScreenField
                    {
                        Screen = row.Screen,
                        Label = row.Label,
                        FieldName = row.FieldName,
                        FieldType = row.FieldType.ToString(),
                        FieldDisplayType = row.FieldDisplayType.ToString(),
                        FolderName = row.FolderName,
                        IsOnExternalForm = row.OnExternalForm,
                        Visible = row.Visible,
                        ReadOnly = row.ReadOnly,
                        DataRepeater = row.DataRepeater,
                        EditSize = 100,
                        IsProtected = row.Protected
                    });
                }
            }

            //----------------------------------------------------------------
            // Get the named queries
            data.UserQueries = bo.MobileCustomization_QueryWithPrefix(GetSession(request), data.MobileProgramID + "_");

			//----------------------------------------------------------------
			// Get the custom sorting methods
			TxDataSet.CustSortingMethodDefinitionsDataTable sortingMethods_data = bo.MobileCustomization_GetSortingMethodsForModule(GetSession(request), data.MobileProgramID);
			// Sorting methods are read for the same program ID; each row's sort mode is reduced to
			// a flag that is true only for Ascending.
			data.CustomSortingMethods = new List<CustomSortingMethod>();
			foreach (TxDataSet.CustSortingMethodDefinitionsRow row in sortingMethods_data)
			{
				data.CustomSortingMethods.Add(new CustomSortingMethod
				{
					DataRepeater = row.DataRepeater,
					Description = row.Description,
					Field1 = row.Field1,
					Field2 = row.Field2,
					Field3 = row.Field3,
					Field4 = row.Field4,
					Index = row.Index,
					IsAscending = row.Mode == TxDataSet.VVCustomSortingModesEnum.Ascending,
					Module = row.Module,
					Screen = row.Screen
				});
			}

			return data;
        }

        public BxServiceCommon.Data.UserQueryResults Customization_ExecuteUserQuery(BLRequestContext request, BxServiceCommon.Data.UserQueryRequest uqparams)
        {
            // Runs a user query by its ID through ExecuteUserQuery and returns the header plus
            // every value as a string.
            List<string> fieldNames; // 
            List<string> fieldTypes;
			// Column names and types come back through the out arguments and are copied into the
			// result header.
			List<List<object>> queryResults = ExecuteUserQuery(request, uqparams.UserQueryID, uqparams.NamedParameters, out fieldNames, out fieldTypes);
            //
            BxServiceCommon.Data.UserQueryResults result = new BxServiceCommon.Data.UserQueryResults
            {
				Header = new UQResultRowHeader
				{
					ColumnNames = fieldNames,
					ColumnTypes = fieldTypes
				},
                Rows = new List<UQResultRow>()
            };
            // Each query row becomes one result row with one string per value, keeping the column
            // order of the header.
            foreach (List<object> row in queryResults)
			{
				UQResultRow valuesRow = new UQResultRow { Values = new List<string>() };
				foreach (object val in row)
				{
					string s = null;
					if (val != null)
					{
						// Values that support IFormattable are formatted with the invariant
						// culture, so a decimal 1234.5 becomes "1234.5" whatever the server
						// culture; nulls stay null and other values use ToString().
						if (val is IFormattable)
							s = ((IFormattable)val).ToString(null, CultureInfo.InvariantCulture);
						else
							s = val.ToString();
					}
					valuesRow.Values.Add(s);
				}
				result.Rows.Add(valuesRow);
			}
			return result;
		}
		

        public List<Operation> QueryOperationsForProductionMonitor(BLRequestContext request)
        {
            // Runs the workshop monitor user query and maps each result row onto an Operation.
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];

            List<Operation> result = new List<Operation>();
            List<string> fieldTypes = new List<string>();
            List<string> fieldNames = new List<string>();
            // No parameters are passed; the query must return every column named below, because a
            // missing name gives IndexOf -1 and the row lookup then throws
            // ArgumentOutOfRangeException.
            List<List<object>> queryResults = ExecuteUserQuery(request, "bxtc_pdc_workshop_monitor_query", new List<UserQueryNamedParameter>(), out fieldNames, out fieldTypes);
            foreach (List<object> row in queryResults)
            {
                Operation op = new Operation();
                // Each value is found by column name rather than position, so the query can order
                // its columns freely.
                op.Code = Convert.ToString(row[fieldNames.IndexOf("Code")]);
                op.Name = Convert.ToString(row[fieldNames.IndexOf("Name")]);
                op.MainProductCode = Convert.ToString(row[fieldNames.IndexOf("ProductCode")]);
                op.MainProductName = Convert.ToString(row[fieldNames.IndexOf("ProductName")]);
                op.OperationCode = Convert.ToString(row[fieldNames.IndexOf("OperationCode")]);
                op.OperationName = Convert.ToString(row[fieldNames.IndexOf("OperationName")]);
                op.PreferredWorkCenter = Convert.ToString(row[fieldNames.IndexOf("PreferredWorkCenter")]);
                op.Feature = Convert.ToString(row[fieldNames.IndexOf("PreferredFeature")]);
                // The posting code column is read as an integer and cast to the client
                // enumeration.
                op.LastPDCBookingCode = (BXPPSMobilePDCData.PDCPostingCodes)Convert.ToInt32(row[fieldNames.IndexOf("PDCPostingCode")]);
                op.LastPDCBookingDate = Convert.ToDateTime(row[fieldNames.IndexOf("PDCPostingDate")]);
                // The time column holds hours and minutes as one number: 1430 gives 14:30 (1430 /
                // 100 = 14 hours, 1430 % 100 = 30 minutes).
                op.LastPDCBookingTime = new TimeSpan(Convert.ToInt32(row[fieldNames.IndexOf("PDCPostingTime")]) / 100, Convert.ToInt32(row[fieldNames.IndexOf("PDCPostingTime")]) % 100, 0);
                op.LastPDCBookingID = Convert.ToString(row[fieldNames.IndexOf("PDCBookingID")]);
                op.LastPDCBookingWorkCenter = Convert.ToString(row[fieldNames.IndexOf("PDCWorkCenter")]);

				op.ProductionOrderDocEntry = Convert.ToString(row[fieldNames.IndexOf("DocEntry")]);
				op.ProductionOrderDocNum = Convert.ToString(row[fieldNames.IndexOf("DocNum")]);
				// The scanned ID is rebuilt as "DocEntry-LineNum", the same format
				// CreatePDCBookings parses.
				op.ScannedOperationID = op.ProductionOrderDocEntry + "-" + Convert.ToString(row[fieldNames.IndexOf("LineNum")]);

                op.SetupTimeInSeconds = Convert.ToDecimal(row[fieldNames.IndexOf("SetupTime")]);
                op.PlannedQuantity = Convert.ToDecimal(row[fieldNames.IndexOf("PlannedQuantity")]);
                op.CompletedQuantity = Convert.ToDecimal(row[fieldNames.IndexOf("CompletedQuantity")]);
                op.RejectedQuantity = Convert.ToDecimal(row[fieldNames.IndexOf("RejectedQuantity")]);
                // Open quantity is planned minus issued; planned 100 with 40 issued gives 60.
                op.OpenQuantity = Convert.ToDecimal(row[fieldNames.IndexOf("PlannedQuantity")]) - Convert.ToDecimal(row[fieldNames.IndexOf("IssuedQuantity")]);
                op.DueDate = Convert.ToDateTime(row[fieldNames.IndexOf("DueDate")]);

                op.EmployeeFirstName = Convert.ToString(row[fieldNames.IndexOf("EmployeeFirstName")]);
				op.EmployeeLastName = Convert.ToString(row[fieldNames.IndexOf("EmployeeLastName")]);
				op.EmployeeID = Convert.ToInt32(row[fieldNames.IndexOf("EmployeeID")]);

                result.Add(op);
            }
            return result;
        }

        public List<PTMLog> QueryPTMLog(BLRequestContext request, int ptmLogEmployeeID)
        {
            // Runs the PTM log user query for one employee and maps each result row onto a PTMLog.
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            List<BXPPSMobilePDCData.PTMLog> result = new List<BXPPSMobilePDCData.PTMLog>();

            List<string> fieldTypes = new List<string>();
            List<string> fieldNames = new List<string>();
            List<UserQueryNamedParameter> listqueryParams = new List<UserQueryNamedParameter>();
            // The employee ID is passed as a named "int" parameter holding its decimal text, which
            // ExecuteUserQuery deserializes.
            listqueryParams.Add(new UserQueryNamedParameter { 
				Name = "EmployeeID",
				Type = "int",
				Value = ptmLogEmployeeID.ToString ()

            });
            // Columns are again looked up by name, so the query must return every column read
            // below.
            List<List<object>> queryResults = ExecuteUserQuery(request, "bxtc_pdc_ptm_log_query", listqueryParams , out fieldNames, out fieldTypes);
			foreach (List<object> row in queryResults)
			{
				var log_entry = new PTMLog ();
				log_entry.Date = Convert.ToDateTime(row[fieldNames.IndexOf("Date")]);
				log_entry.StartDate = Convert.ToDateTime(row[fieldNames.IndexOf("StartDate")]);
				// Start and end times use the same hours-times-100-plus-minutes encoding, so 745
				// becomes 07:45.
				log_entry.StartTime = new TimeSpan (Convert.ToInt32(row[fieldNames.IndexOf("StartTime")]) / 100, Convert.ToInt32(row[fieldNames.IndexOf("StartTime")]) % 100, 0);
				log_entry.EndDate = Convert.ToDateTime(row[fieldNames.IndexOf("EndDate")]);
				log_entry.EndTime = new TimeSpan (Convert.ToInt32(row[fieldNames.IndexOf("EndTime")]) / 100, Convert.ToInt32(row[fieldNames.IndexOf("EndTime")]) % 100, 0);						
				log_entry.BreakTime = Convert.ToDecimal(row[fieldNames.IndexOf("BreakTime")]);
				log_entry.JobTime = Convert.ToDecimal(row[fieldNames.IndexOf("JobTime")]);
				log_entry.WorkingTime = Convert.ToDecimal(row[fieldNames.IndexOf("WorkTime")]);
				// The working-day flag is true only for an exact "Y".
				log_entry.IsWorkingDay = Convert.ToString(row[fieldNames.IndexOf("IsWorkingDay")]) == "Y";
				log_entry.InfoText1 = Convert.ToString(row[fieldNames.IndexOf("InfoText1")]);
				log_entry.InfoText2 = Convert.ToString(row[fieldNames.IndexOf("InfoText2")]);
                //
                result.Add(log_entry);
			}

			return result;
		}
		
		public Variant<DateTime> GetServerTime(BLRequestContext request)
        {
            // The time comes from the company session rather than from the web server's clock.
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            return new Variant<DateTime>(session.GetDateTimeNow());
        }

        /// <summary>
        /// Maps to the Items table
        /// </summary>
        /// <param name="itemCode"></param>
        /// <returns></returns>
        public Item GetItemByItemCode(BLRequestContext request, string itemCode)
        {
            // Returns the item converted together with the company's default warehouse, or null
            // when the item code is unknown.
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            BxPPSDataSet.ItemsRow item = pps_bll.ItemsGetByItemCode(session, itemCode);
            // The default warehouse is read before the null check, so it is fetched even when no
            // item is found.
            string defaultWarehouse = pps_bll.CompanyGetDefaultWarehouse(session);
            if (item != null)
            {
                return DataConverter.ConvertItemRowToItem(item, defaultWarehouse);
            }
            return null;
        }

        public List<OperationToQC> QueryOperationsToQC(BLRequestContext request)
        {
            // Runs the QC waiting-for-check user query and maps each row onto an OperationToQC.
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
			// Perform here the SAP query in the BLL to query the pending operations to QC and return to this same method
            List<OperationToQC> result = null;
            result = new List<OperationToQC>();

            List<string> fieldTypes = new List<string>();
            List<string> fieldNames = new List<string>();
            // No parameters are passed, and every column read below must be present in the result.
            List<List<object>> queryResults = ExecuteUserQuery(request, "bxtc_pdc_qc_waiting_for_check", new List<UserQueryNamedParameter>(), out fieldNames, out fieldTypes);
            foreach (List<object> row in queryResults)
            {
                OperationToQC op = new OperationToQC();
                op.DeliveryDocEntry = Convert.ToInt32(row[fieldNames.IndexOf("DeDocEntry")]);
                op.DeliveryDocNum = Convert.ToInt32(row[fieldNames.IndexOf("DeDocNum")]);
                op.DocDate = Convert.ToDateTime(row[fieldNames.IndexOf("DocDate")]);
				// DocTime uses the same hours-times-100-plus-minutes encoding as the other query
				// times.
				op.DocTime = new TimeSpan (Convert.ToInt32(row[fieldNames.IndexOf("DocTime")]) / 100, Convert.ToInt32(row[fieldNames.IndexOf("DocTime")]) % 100, 0);
                op.EmployeeId = Convert.ToInt32(row[fieldNames.IndexOf("EmployeeID")]);
                op.FirstName = Convert.ToString(row[fieldNames.IndexOf("FirstName")]);
                // Only a POType of exactly "I" marks the operation as in-house.
                op.IsInhouse = Convert.ToString(row[fieldNames.IndexOf("POType")]) == "I";
                op.LastName = Convert.ToString(row[fieldNames.IndexOf("LastName")]);
                // Open quantity is planned minus issued; planned 50 with 20 issued gives 30.
                op.OpenQuantity = Convert.ToDecimal(row[fieldNames.IndexOf("PlannedQty")]) - Convert.ToDecimal(row[fieldNames.IndexOf("IssuedQty")]);
                op.PlannedQuantity = Convert.ToDecimal(row[fieldNames.IndexOf("PlannedQty")]);
                op.OperationCode = Convert.ToString(row[fieldNames.IndexOf("OperationCode")]);
                op.OperationName = Convert.ToString(row[fieldNames.IndexOf("OperationName")]);
				op.PostingCode = (BXPPSMobilePDCData.PDCPostingCodes)Convert.ToInt32(row[fieldNames.IndexOf("PDCPostingCode")]);
                op.ProductCode = Convert.ToString(row[fieldNames.IndexOf("ProductCode")]);
                op.ProductionOrderDocEntry = Convert.ToInt32(row[fieldNames.IndexOf("PODocEntry")]);
                op.ProductionOrderDocNum = Convert.ToInt32(row[fieldNames.IndexOf("PODocNum")]);
                op.ProductionOrderOperationLineNum = Convert.ToInt32(row[fieldNames.IndexOf("LineNum")]);
                op.ProductName = Convert.ToString(row[fieldNames.IndexOf("ProductName")]);
                op.SupplierCode = Convert.ToString(row[fieldNames.IndexOf("CardCode")]);
                op.SupplierName = Convert.ToString(row[fieldNames.IndexOf("CardName")]);
                op.WorkCenterCode = Convert.ToString(row[fieldNames.IndexOf("WorkCenterCode")]);
                op.WorkCenterName = Convert.ToString(row[fieldNames.IndexOf("WorkCenterName")]);
                op.ProductionOrderOperationLineNum = Convert.ToInt32(row[fieldNames.IndexOf("LineNum")]);
				//
                result.Add(op);
            }
            return result;
        }


		#region Printing
        /// <summary>
        /// Make the call to the BLL's Method passing context parameters and to resolve the layout and the printer.
        /// This method always returns null.
        /// </summary>
        /// <param name="request"></param>
        /// <param name="printData"></param>
        /// <returns></returns>
        public UserPrintingResults UserPrinting(BLRequestContext request, UserPrintingRequest printData)
        {
            // Deserializes the print parameters, then asks the business objects module to print
            // with the requested layout, printer and copies.
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            Dictionary<string, object> convertedParameters = new Dictionary<string, object>();
            foreach (UserQueryNamedParameter namedParam in printData.PrintParameters)
                convertedParameters.Add(namedParam.Name, UserQueryNamedParameterUtil.DeserializeValue(namedParam));
            // Since we are using UserPrintings, then we instantiate the BOTransactions TX Module
            var bo = new TxBOTransactions();
            // The last argument is the company configuration value BXMPRAO read as an integer with
            // 0 passed as the third argument.
            bo.MobileCustomization_Print(
                session,
                printData.LayoutName,
                printData.PrinterName,
                printData.Copies,
                convertedParameters,
                pps_bll.GetBXConfigValueInt(session, "BXMPRAO", 0));
            return null;
        }
		#endregion

        public List<WCJItem> QueryWCJItems(BLRequestContext request)
        {
            // Reads the work center journal entries and their reason values, then converts each
            // entry with that reason map.
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            // The journal and reason queries take no session argument.
            BxPPSDataSet.WorkCenterJournalDataTable wcjItems = pps_bll.WorkCenterJournal_QueryForPDC();
            SortedDictionary<string, string> reasonVVs = pps_bll.WorkCenterJournal_QueryReasonVVs();
            List<WCJItem> retVal = new List<WCJItem>();

            foreach (BxPPSDataSet.WorkCenterJournalRow row in wcjItems.Rows)
            {
                // The same reason map is passed to every conversion.
                retVal.Add(DataConverter.ToWCJItem(pps_bll, row, reasonVVs));
            }

            return retVal;
        }

        public List<WCTItem> QueryWCTItems(BLRequestContext request)
        {
            // Reads the work center tickets, builds a code-to-name map of ticket entry types and
            // converts each ticket with it.
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
			// Only ones with status ready or in progress
            BxPPSDataSet.WorkCenterTicketsDataTable wctItems = pps_bll.WorkCenterTickets_QueryForPDC();
            //
            BxPPSDataSet.WorkCenterTicketTypesDataTable wctVVs = pps_bll.WorkCenterTickets_QueryEntryTypes();
            // Instead of making the DataConverter depend on the BLModule, we are making here the complete
            //   conversion of all tickets, and for this we need to prepare a VV map already,
            //   so the step to convert the entry type is already done here.
            Dictionary<string, string> wctEntryTypes = new Dictionary<string, string>();
            // A duplicate type code would make Dictionary.Add throw ArgumentException.
            foreach (BxPPSDataSet.WorkCenterTicketTypesRow row in wctVVs.Rows)
            {
                wctEntryTypes.Add(row.Code, row.Name);
            }
            //
            List<WCTItem> retVal = new List<WCTItem>();
            //
            foreach (BxPPSDataSet.WorkCenterTicketsRow row in wctItems.Rows)
            {
                // Every ticket is converted with the same entry-type map.
                retVal.Add(DataConverter.ToWCTItem(pps_bll, row, wctEntryTypes ));
            }

            return retVal;
        }

        public void CreateOrUpdateWCJItem(BLRequestContext request, WCJItem item)
        {
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];

            // The client item is converted to a journal row and passed to the business layer's
            // add-or-update call without the session.
            BxPPSDataSet.WorkCenterJournalRow row = DataConverter.ToWCJournalRow(item);
            pps_bll.WorkCenterJournal_AddOrUpdate(row);
        }

        public void CreateOrUpdateWCTItem(BLRequestContext request, WCTItem item)
         {
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];

            // The client item is converted to a ticket row and passed to the business layer's
            // add-or-update call without the session.
            BxPPSDataSet.WorkCenterTicketsRow row = DataConverter.ToWCTicketRow(item);
            pps_bll.WorkCenterTickets_AddOrUpdate(row);
        }

        public List<WCJReason> QueryWCJReasons(BLRequestContext request, string wcjReason)
        {
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            // The sorted dictionary yields reasons in ascending code order, and that order is kept
            // in the result.
            SortedDictionary<string, string> reasonVVs = pps_bll.WorkCenterJournal_QueryReasonVVs();
            List<WCJReason> retVal = new List<WCJReason>();

            foreach (KeyValuePair<string, string> kp in reasonVVs)
            {
                retVal.Add(new WCJReason { Code = kp.Key, Name = kp.Value });
            }

            return retVal;
        }

        public List<WCTTicketType> QueryWCTTickets(BLRequestContext request, string wctTicketTypes)
        {
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            // Each ticket type row is returned as its code and name, in the order the business
            // layer returns them.
            BxPPSDataSet.WorkCenterTicketTypesDataTable wctTickets = pps_bll.WorkCenterTickets_QueryEntryTypes();
            List<WCTTicketType> retVal = new List<WCTTicketType>();

            foreach (BxPPSDataSet.WorkCenterTicketTypesRow row in wctTickets.Rows)
            {
                retVal.Add(new WCTTicketType { Code = row.Code, Name = row.Name });
            }

           
            return retVal;
        }

        public List<BinLocation> GetBinLocationsByWareHouseCode(BLRequestContext request, string warehouseCode)
        {
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            // An empty warehouse code passes a null filter to the business layer; otherwise the
            // query is limited to bin locations in that warehouse.
            BxPPSDataSet.BinLocationsDataTable binLocations = pps_bll.BinLocationsQuery(session, 
                !BxCoreUtility.IsEmpty(warehouseCode) ? BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.BinLocations.WarehouseCodeSBOColumn, warehouseCode) : null
                );
            List<BinLocation> retVal = new List<BinLocation>();

            foreach (BxPPSDataSet.BinLocationsRow row in binLocations)
                retVal.Add( DataConverter.GetBinLocation(row) );
            return retVal;
        }

        public BinLocation GetBinLocationByInternalNumber(BLRequestContext request, int internalNumber)
        {
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            // Looks the bin location up by internal number, passing false as the last argument,
            // and converts the row.
            return DataConverter.GetBinLocation (
                pps_bll.BinLocationGetByID(session, internalNumber, false)
                );
        }

        public BinLocation GetBinLocationByBarCodeOrBinLocationCode(BLRequestContext request, string code)
        {
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];
            // Looks the bin location up by the given code, passing false as the last argument, and
            // converts the row.
            return DataConverter.GetBinLocation(
                pps_bll.BinLocationGetByCode(session, code, false)
                );
        }

        public Variant<decimal> GetBinLocationAvailableQuantityByCode(BLRequestContext request, string itemCode, string warehouseCode, string binLocationCode)
        {
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];

            // The available quantity for item, warehouse and bin location is taken from the
            // business layer and wrapped in a Variant.
            return new Variant<decimal> ( pps_bll.BinLocationGetAvailableQuantityByCode(session, itemCode, warehouseCode, binLocationCode) );
        }

        public SerialShippingContainer GenerateSSCC(BLRequestContext request)
        {
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];

            // A new SSCC is generated by the business layer and converted for the client.
            return DataConverter.GetSerialShippingContainer(pps_bll.PMX_GenerateSSCC(session));
        }

        public SerialShippingContainer ValidateExistingSSCC(BLRequestContext request, string sscc)
        {
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];

            // The given SSCC is checked by the business layer and its result converted.
            return DataConverter.GetSerialShippingContainer(pps_bll.PMX_ValidateExistingSSCC(session, sscc));
        }

        public List<SerialShippingContainer> GetSSCCByStorageLocationCode(BLRequestContext request, string storeLocationCode)
        {
            BxDBConnectionParams session = this.Sessions[request.AuthenticationContext];
            BxPPSBLLModule pps_bll = this.PPSBusinessLayers[request.AuthenticationContext];

            // Each SSCC comes back as a number/string pair, and each pair is converted separately.
            List<KeyValuePair<int, string>> sscc_data_list = pps_bll.PMX_GetSSCCByStorageLocationCode(session, storeLocationCode);

            List<SerialShippingContainer> sscc_list = new List<SerialShippingContainer>();
            foreach (KeyValuePair<int, string> ssccLine in sscc_data_list)
            {
                sscc_list.Add(DataConverter.GetSerialShippingContainer(ssccLine));
            }

            return sscc_list;
        }

        public bool Quit(BLRequestContext request)
        {
            // Always answers false without touching the session or business layer.
            return false;
        }
        #endregion

    }

}
