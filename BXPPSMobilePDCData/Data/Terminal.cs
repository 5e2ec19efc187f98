// The Mobile PDC DTOs of the terminal start-up: company info, settings, terminal configuration, employees.
namespace BXPPSMobilePDCData
{
    /// <summary>
    /// The start-up data GetStartUpConfiguration returns: the application, database and company
    /// names, the language, an online flag, and the separators and format strings a client needs
    /// for dates, times and numbers.
    /// </summary>
    public class AdminInfo
    {
        public string ApplicationName { get; set; }
        public string HostAddOnID { get; set; }
        public string DatabaseName { get; set; }
        public string CompanyName { get; set; }
        public string Language { get; set; }
        public bool OnLine { get; set; }
        public string DateSeparator { get; set; }
        public string TimeSeparator { get; set; }
        public string DateFormatString { get; set; }
        public string TimeFromatString { get; set; }
        public string DecimalSeparator { get; set; }
        public string ThousandSeparator { get; set; }
        /// <summary>
        /// The digit counts are nullable, so null means that no count was given. A reader must tell
        /// that apart from 0, which is a real count of zero digits.
        /// </summary>
        public int? ValueDigits { get; set; }
        public int? PriceDigits { get; set; }
        public int? RateDigits { get; set; }
        public int? QuantityDigits { get; set; }
        public int? PercentDigits { get; set; }
        public int? MeasurementDigits { get; set; }
        public string SystemCurrency { get; set; }
        public int SystemCurrencyPosition { get; set; }
        /// <summary>
        /// The server version comes as four separate integers, in the order major, minor, build,
        /// revision, as System.Version holds them. Each one left unset is 0.
        /// </summary>
        public int ServerVersionMajor { get; set; }
        public int ServerVersionMinor { get; set; }
        public int ServerVersionBuild { get; set; }
        public int ServerVersionRevision { get; set; }
    }

    /// <summary>
    /// The global switches and timeouts that GetConfiguration returns. The PTM, PDC, QC, WM, WCJ
    /// and WCT flags are plain booleans, so each one is false unless it is set.
    /// </summary>
    public class Configuration
    {
        public bool SetupBookingsEnabled { get; set; }
        public bool EnforcePlannedSetups { get; set; }
        public int GlobalIdleTimeout { get; set; }
        public int GlobalScreenTimeout { get; set; }
        public bool WorkerCanModifyBookings { get; set; }
        public bool ApproverCanModifyBookings { get; set; }
        public bool PTMEnabled { get; set; }
        public bool PDCEnabled { get; set; }
        public bool QCEnabled { get; set; }
        public bool WMEnabled { get; set; }
        public bool WCJEnabled { get; set; }
        public bool WCTEnabled { get; set; }
        public int PTMAutomaticEntryCorrectionDuration { get; set; }
        public int PTMAutomaticEntryCorrectionInterval { get; set; }
        public bool PTMEnableAutomaticEntryCorrection { get; set; }
        public bool PTMDisableLeaveOnPendingOperations { get; set; }
        public bool PTMEnforceInOutBookings { get; set; }
        public bool PTMReasonMandatoryOnLogout { get; set; }
        public bool PDCSkipMaterialQuantitiesScreen { get; set; }
        public bool PDCSkipByProductQuantitiesScreen { get; set; }
        public bool PDCSkipMaterialSerialBatchQuantitiesScreen { get; set; }
        public bool PDCSkipProductSerialBatchQuantitiesScreen { get; set; }
        public bool PDCPreFillPlannedMaterialQuantities { get; set; }
        public bool PDCPreFillPlannedByProductQuantities { get; set; }
        public bool PDCPreFillBinLocationAvailableQuantities { get; set; }
        public bool PDCLogoutAfterBooking { get; set; }
        public bool PDCCanInsertNewMaterialsIntoPOs { get; set; }
        public bool LoginTextIsPasswordProtected { get; set; }
        public bool IsPartialBookAndStayEnabled { get; set; }
        public bool LegacyModeEnabled { get; set; }
        /// <summary>
        /// Unlike the flags around it, this is an integer, so it can carry more than an on/off
        /// choice.
        /// </summary>
        public int PDCOverbookingPermission { get; set; }
        public bool PDCForceEnterProductSerialBatchQuantities { get; set; }
        public bool PDCForceEnterMaterialSerialBatchQuantities { get; set; }
        public bool PMXInterfaceEnabled { get; set; }
        public string EmployeeCodeField { get; set; }
    }

    /// <summary>
    /// The per-terminal settings GetExtendedTerminalConfiguration returns for an employee number
    /// and a terminal ID. It holds a work center and bin location, plus flags for which booking
    /// steps are automated or allowed.
    /// </summary>
    public class ExtendedTerminalConfiguration
    {
        public string WorkCenter { get; set; }
        /// <summary>
        /// A nullable internal number paired with its display name, the same pair that WorkCenter
        /// carries. GetBinLocationByInternalNumber takes an int of this kind.
        /// </summary>
        public int? BinLocation { get; set; }
        public string BinLocationName { get; set; }
        public bool SimpleJobCompletion { get; set; }
        public bool SimpleJobCompletionOnly { get; set; }
        public bool FullyAutomatedBatchHandling { get; set; }
        public bool FullyAutomatedMaterialIssuing { get; set; }
        public bool FullyAutomatedProductReception { get; set; }
        public bool ManualJobDuration { get; set; }
        public bool RejectedQuantity { get; set; }
        public bool OutsourcedOperations { get; set; }
        public bool BinLocationModification { get; set; }
        public bool WorkCenterModification { get; set; }
        public bool OperationSelectFromList { get; set; }
        public bool BinLocationSelectFromList { get; set; }
        public bool ZeroByProductQuantity { get; set; }
        public bool CommentVisible { get; set; }
    }

    /// <summary>
    /// An employee as GetEmployeeDetails, GetAllPDCemployees and the per-operation queries return
    /// it. EmpNumber is an int, like the employeeID parameters of the service methods, while
    /// EmpPDCId is a string.
    /// </summary>
    public class Employee
    {
        public int EmpNumber { get; set; }
        public string EmpPDCId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Department { get; set; }
        /// <summary>
        /// There is one permission flag for each terminal kind, matching the PDC, PTM, WM and QC
        /// switches in Configuration.
        /// </summary>
        public bool CanApproveJobs { get; set; }
        public bool CanUsePDCTerminal { get; set; }
        public bool CanUsePTMTerminal { get; set; }
        public bool CanUseWMTerminal { get; set; }
        public bool CanUseQCTerminal { get; set; }
        public bool IsWorkcenterAdmin { get; set; }
        /// <summary>
        /// Nullable, so null means no limit value was given, which differs from 0.
        /// </summary>
        public int? MaximumParallelOperations { get; set; }
    }

    /// <summary>
    /// Code is the kind of string the service's workCenterCode parameters take. The bin-location
    /// pair mirrors the one in ExtendedTerminalConfiguration.
    /// </summary>
    public class WorkCenter
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public int? BinLocation { get; set; }
        public string BinLocationName { get; set; }
    }

    /// <summary>
    /// Result of a terminal user query: Result is true when the query gave no message.
    /// </summary>
    public class Response
    {
        public bool Result { get; set; }
        /// <summary>
        /// Error and Warning hold the message text of the query. BrokenOperations is a count, and
        /// BreakActiveOperations also returns its answer in this type.
        /// </summary>
        public string Error { get; set; }
        public string Warning { get; set; }
        public int BrokenOperations { get; set; }
    }
}
