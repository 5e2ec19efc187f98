// The VV...Enum value lists of BxPPSDataSet and the VV... helpers that turn them into the database value and back.
using System;
using System.Collections.Generic;

namespace BxPPSDataSets
{
    public partial class BxPPSDataSet
    {
        /// <summary>
        /// No helper below converts VVAllocationStrategyEnum, so its numbers 0 to 2 are only what a
        /// cast gives. FIFO is 0, which makes it the value of default(VVAllocationStrategyEnum).
        /// </summary>
        public enum VVAllocationStrategyEnum { FIFO = 0, None = 1, progressive = 2 }
        /// <summary>
        /// Each member has an explicit number, and VVAllocationType.ToInt returns it unchanged:
        /// WorkOrder gives 18 and Unknown gives 15. Reordering the members changes nothing. Editing
        /// a number changes the integer that every caller of ToInt receives.
        /// </summary>
        public enum VVAllocationTypeEnum { Allocation = 0, AllocationTypeUnavability = 1, Dispatched = 2, DoubleAllocation = 3, Fixed = 4, Interrupted = 5, Planned = 6, Released = 7, Reserved = 8, RestTime = 9, Scheduled = 10, Started = 11, Temporary = 12, UnavailabilityTimeframe = 13, Unavailable = 14, Unknown = 15, Unlimited = 16, WCTypeFixed = 17, WorkOrder = 18 }
        // the SAP item type of a tree or order line (ITT1.Type, WOR1.ItemType: 4 item, 290 resource), spelt several ways
        public enum VVBOMItemTypeEnum { Item = 4, PROD = Item, Prodotto = Item, VVBOMItemType_Item = Item, bomit_Item = Item, Operation = 290, Operacao = Operation, betrieb = Operation }
        // the milestoned operation / non-consumable resource lines are the product rows of work in progress / resource by work center;
        // an operation line is one type under five names (the importers' subtypes 1-8 take it as Activity, 2)
        public enum VVBOMRowTypeEnum { Material = 0, Manual_Material = 1, Activity = 2, AutomaticResources = 3, Board = 4, ByProduct = 5, Co_Product = 6, ConstraintMutex = 7, Cost = 8, CostAccount = 9, Dimension = 10, Final = 11, FromRouting = 12, HalfProduct = 13, ITEM = 14, IncreaseBaseQScrapForDerived = 15, IndirectCost = 16, InformationLine = 17, Initial = 18, Item = 19, LaborCost = 20, MAIN = 21, MILESTONE = 22, MatlToMake = 23, Normal = 24, NotIssued = 25, Operario = 26, Operation = Activity, OperationComplete = 28, OperationRessource = 29, Others = 30, Phantom = 31, PhantomBill = 32, PhantomBuyMake = 33, ProdOrderMilestonedNonConsumableResource = ResourceByWorkCenter, ProdOrderMilestonedOperation = WorkInProgress, Product = 36, Production = 37, ProductionOrderByProduct = 38, ProductionOrderCost = 39, ProductionOrderMaterial = 40, ProductionOrderOperation = Activity, ProductionOrderPhantom = 42, ProductionOrderProduct = 43, ProductionOrderSupplierMaterial = 44, ProductionOrderUnfinishedMaterial = 45, ProductionOrderUnfinishedProduct = 46, Purchase = 47, PurchaseMaterial = 48, Regular = 49, Resource = 50, ResourceByWorkCenter = 51, ResourceItem = 52, Routing = 53, SELECTABLE = 54, Scrap = 55, Service = 56, Setup = 57, Source = 58, StandardMaterial = 59, StockItem = 60, Sum = 61, SupplyOperation = 62, Teardown = 63, TextComment = 64, UnfinishedMaterial = 65, UnfinishedProduct = 66, UnfinishedProductMaterial = 67, UnfinishedSemifinishedProduct = 68, Unset = 69, Waste_Product = 70, WorkInProgress = 71, vvOperationRow = Activity, vvb_Operation = Activity, Operacao = 74 }
        /// <summary>
        /// The numbers run from 0 to 20 with no gaps and no aliases, so each delay type compares
        /// equal only to itself. No helper below converts this enum.
        /// </summary>
        public enum VVDelayTypeEnum { InHouseProductionNoPDCBookingsForFewTime = 0, InHouseProductionNoPDCBookingsYet = 1, InHouseProductionTimeDelta = 2, MTOOrderDueDateLaterThanDocument = 3, MTOOrderDueDatePassed = 4, OperationDue = 5, Operation_ExcessiveMachineSetupTime_MachineSetup = 6, Operation_ExcessiveMachineSetupTime_Paused = 7, Operation_ExcessiveMachineSetupTime_WorkInProcess = 8, Operation_ExcessiveProductionTime_Paused = 9, Operation_ExcessiveProductionTime_Production = 10, Operation_ExcessiveProductionTime_WorkInProcess = 11, Operation_ExcessiveWIPTime_Paused = 12, Operation_ExcessiveWIPTime_WorkInProcess = 13, Operation_LastPDCViolatesEndDate_FinishedPDC = 14, Operation_LatePDCPosted = 15, Operation_NoPDCPosted = 16, OutsourcingOrderDueDateLaterThanDocument = 17, OutsourcingOrderDueDatePassed = 18, OutsourcingOrderNotCompletelyOrderedYet = 19, OutsourcingOrderNotOrderedYet = 20 }
        /// <summary>
        /// The three backflush spellings (0, 1, 2) and the three manual spellings (3, 4, 5) are
        /// separate values, not aliases, so BackFlush == Backflush is false. VVIssueMethod folds
        /// each group into one letter, and Pull (7) gets none.
        /// </summary>
        public enum VVIssueMethodEnum { BackFlush = 0, Backflush = 1, Backward = 2, M = 3, Manual = 4, Manuel = 5, none = 6, Pull = 7 }
        // an order's repair gives a "TextRow" (cost or milestone row) its operation, as the fix-up of an SAP-created order does for an Operation: one role
        public enum VVItemRoleEnum { ITEM = 0, OPERATION = 1, Operation = OPERATION, TextRow = OPERATION, Optional = 3 }
        /// <summary>
        /// Material is the only member and has the value 0, so default(VVMRPErrorEntryTypeEnum) is
        /// Material.
        /// </summary>
        public enum VVMRPErrorEntryTypeEnum { Material = 0 }
        /// <summary>
        /// There are eleven members, numbered 0 to 10 with no gaps. ProdOrderAllocation (5) and
        /// ProductionOrder (6) are separate values, so a test for one does not match the other.
        /// </summary>
        public enum VVMRPResourceTypeEnum { ExpectedPayment = 0, ExpectedPurchaseReceipt = 1, FreeStock = 2, MaterialSupplyCheckMissingMaterial = 3, Procurement = 4, ProdOrderAllocation = 5, ProductionOrder = 6, ReservationExternal = 7, ReservationInternal = 8, SalesOrder = 9, SalesQuotation = 10 }
        /// <summary>
        /// There are 51 members, numbered 0 to 50. Each k-prefixed name is its own value, apart
        /// from its unprefixed twin: SetupCost is 11 and kSetupCost is 45, so the two never compare
        /// equal.
        /// </summary>
        public enum VVMaCCSourceFieldEnum { ByProductCost = 0, CycleCost = 1, FixCost = 2, InHouseCost = 3, JobCost = 4, JobTime = 5, MaterialCost = 6, OperationCost = 7, OutsourcingCost = 8, PurchasingCost = 9, QuantityCost = 10, SetupCost = 11, SetupTime = 12, TeardownCost = 13, TeardownTime = 14, TotalCost = 15, kByProductCost = 16, kByProductPrice = 17, kByProductQuantity = 18, kCalculationBaseQuantity = 19, kCostTypePrice = 20, kCycleAmount = 21, kCycleCost = 22, kCycleCount = 23, kFixAmount = 24, kFixCost = 25, kInHouseCost = 26, kInHousePrice = 27, kInHouseQuantity = 28, kJobAmount = 29, kJobCost = 30, kJobTime = 31, kMaterialCost = 32, kNull = 33, kOperationCost = 34, kOutsourcedQuantity = 35, kOutsourcingCost = 36, kOutsourcingPrice = 37, kPurchasedQuantity = 38, kPurchasingCost = 39, kPurchasingPrice = 40, kQuantityAmount = 41, kQuantityCost = 42, kQuantityProduced = 43, kSetupAmount = 44, kSetupCost = 45, kSetupTime = 46, kTeardownAmount = 47, kTeardownCost = 48, kTeardownTime = 49, kTotalCost = 50 }
        /// <summary>
        /// VVMilestoneType converts these numbers in both directions. Operacao (24) and CodProduto
        /// (25) come after vvmt_none (23). ToEnum casts any int, so 26 gives a value with no name
        /// rather than an error.
        /// </summary>
        public enum VVMilestoneTypeEnum { Auto = 0, Component = 1, END = 2, Item = 3, LABOR = 4, Manufacturing_Region = 5, MasterMilestoneType = 6, Materials = 7, Milestone = 8, None = 9, NotAMilestone = 10, NothingMilestoneType = 11, PDC = 12, ProdStep = 13, Products = 14, START = 15, STEP = 16, Scrap = 17, Setup = 18, SmallStop = 19, Subproducts = 20, WorkCenterOperation = 21, vvmt_mandatory = 22, vvmt_none = 23, Operacao = 24, CodProduto = 25 }
        /// <summary>
        /// VVOperationBreakType converts these seven numbers, 0 to 6, in both directions. NONE (2)
        /// and Empty (1) are different values, so a check for one does not catch the other.
        /// </summary>
        public enum VVOperationBreakTypeEnum { BreakLine = 0, Empty = 1, NONE = 2, NONSTOP = 3, NotSplittable = 4, SEMISTOP = 5, SIGMA = 6 }
        public enum VVOperationLineStateEnum { Finished = 0, InProcess = 1, InProgress = 2, NotStarted = 3, SCHEDULED = 4, Todo = 5, Undefined = 6 }
        /// <summary>
        /// There are seven value kinds, numbered 0 to 6. True_or_False (4) and Yes_or_No (6) are
        /// separate values.
        /// </summary>
        public enum VVOperationParameterValueTypesEnum { Alphanumeric = 0, Date = 1, Numeric = 2, Time = 3, True_or_False = 4, ValidValues = 5, Yes_or_No = 6 }
        /// <summary>
        /// There are seventeen states, 0 to 16, with no aliases. Pause (8) and Paused (9) compare
        /// unequal, as do Finish (2) and Completed (1), and InProgress (3) and WorkInProgress (16).
        /// A check must therefore name every spelling it accepts.
        /// </summary>
        public enum VVOperationResourceStateEnum { Abort = 0, Completed = 1, Finish = 2, InProgress = 3, Interrupted = 4, Jammed = 5, JobInterrupted = 6, NotStarted = 7, Pause = 8, Paused = 9, Pending = 10, Preplanned = 11, Setup = 12, Start = 13, Suspend = 14, Unknown = 15, WorkInProgress = 16 }
        // one value per kind of resource, the code spells each kind several ways (each switch of the code uses one spelling per kind)
        public enum VVOperationResourceTypeEnum { All = 0, AllocationOnAll = 1, Constraint = 4, Employee = 9, None = 16, ONLY_NECESSARY = 17, OperationResourceTypeUndefined = 21, TimeChange = 28, Tool = 29, WorkCenter = 33, WorkCenterOperation = 34,
            /// <summary>
            /// Every name on this line equals Constraint (4), so VVOperationResourceType.ToInt
            /// returns 4 for any of them. A switch can carry only one of these labels, because two
            /// case labels with the same constant do not compile.
            /// </summary>
            CONST = Constraint, CONSTRAINT = Constraint, Constraints = Constraint, MtrlConstraint = Constraint, OperationResourceTypeConstraint = Constraint, RT_WorkArea = Constraint,
            /// <summary>
            /// All eight names equal Employee (9). ToInt(RT_Man) and ToInt(HumanResources) both
            /// give 9, and the two names compare equal.
            /// </summary>
            EMP = Employee, EMPLOYEE = Employee, EmpResource = Employee, EmployeeRes = Employee, EmployeeResource = Employee, HumanResources = Employee, OperationResourceTypeEmployee = Employee, RT_Man = Employee,
            /// <summary>
            /// These four names equal Tool (29), so ToInt gives 29 for each of them.
            /// </summary>
            TOOL = Tool, Tools = Tool, OperationResourceTypeTool = Tool, RT_Tool = Tool,
            /// <summary>
            /// These nine names equal WorkCenter (33), so Feature, MACHINE and RT_WireTool compare
            /// equal to it. WorkCenterOperation (34) stays distinct. The base members leave 2, 3
            /// and 5 to 8 without a name, and casting such a number gives a value that matches no
            /// member.
            /// </summary>
            Feature = WorkCenter, WC = WorkCenter, WORK_CENTER = WorkCenter, WorkCenters = WorkCenter, Workcenter = WorkCenter, MACHINE = WorkCenter, OperationResourceTypeWorkCenter = WorkCenter, RT_WireTool = WorkCenter, vvWorkCenterGroup = WorkCenter }
        /// <summary>
        /// PurchaseOrder (0) is the only member, and VVOrderType stores it as "P".
        /// </summary>
        public enum VVOrderTypeEnum { PurchaseOrder = 0 }
        /// <summary>
        /// The numbers are explicit and do not follow the name order: the low codes 2 to 20 go to
        /// steps such as AppStart (2), BreakStart (8) and Break (20). None is 0, with NONE as its
        /// alias. Numbers such as 1 and 27 carry no name.
        /// </summary>
        public enum VVPDCPostingCodeEnum { AppStart = 2, Break = 20, BreakEnd = 9, BreakStart = 8, ByProductReception = 21, CalculateIssuedProducts_ByCompletedQuantity = 22, CalculateIssuedProducts_ByStartAndCompletedQuantity = 23, Changeover = 24, Cleanup = 25, ClockIn = 26, ClockOn = 28, ClockOut = 29, ClockingDoubledJob = 30, ClockingJob = 31, ClockingSetupWork = 32, Close = 33, ClosingOrder = 34, ClosingSetupWork = 35, Completo_y_Fabricado_por_Oficio = 37, Completo_y_Fabricado_por_Paletizador = 38, Completo_y_Fabricado_por_Producción = 39, Consumption = 40, Disruption = 42, DoubledClockingJob = 43, EndAttendanceBooking = 18, EndMachineSetup = 19, EndMaterialStockReceipt = 17, EndMaterialStockRequest = 15, EndOfBatch = 44, EndOfOrder = 45, EndQtyBooking = 5, EndingBreak = 16, EnterEmployee = 46, FINISHED = 47, Failure = 48, Finished = 49, FinishedTimeStamp = 50, GoGetNew = 51, GoToJob = 52, GoToJobBreak = 53, GoToSetup = 54, GoToSetupBreak = 55, GoToTeardown = 56, GoToTeardownBreak = 57, GoodsRejection = 58, HorsNomenclature = 59, IDD = 60, INBOUND_M = 61, IndirectBreakEnd = 11, IndirectBreakStart = 10, Issue = 62, JobDuration = 64, JobInterruption = 65, JobStart = 66, JobWork = 67, LeaveEmployee = 68, MachineDown = 69, ManualClockingJob = 70, ManualJobDuration = 71, ManualJobDurationCompleted = 72, ManualSetup = 73, ManualSetupCompleted = 74, ManualSetupDuration = 75, Material = 76, MaterialBatchManager = 13, MaterialChangeProcess = 77, MaterialReceptionReturn = 78, MaterialStockReceipt = 7, MaterialStockRequest = 3, Milestone_Production = 80, NextMachine = 82, NextSetup = 83, NextWorkTime = 84, None = 0, NONE = None, OUTBOUND_M = 86, OperationFinished = 87, OperationReported = 88, OutsourcingJobFinished = 90, OutsourcingJobStarted = 91, OutsourcingTeardownFinished = 92, OutsourcingTeardownStarted = 93, Pause = 95, PauseJob = 96, PauseMachine = 97, PauseMachineAccordingtoYield = 98, PauseSetup = 99, PauseSetupAccordingtoYield = 100, PauseTeardown = 101, PauseWorkTime = 102, PauseWorkTimeAccordingtoYield = 103, PostedDataColl = 104, PostingProcessFinalFeedback = 105, PostingProcessIntermediateFeedback = 106, PostingProcessInterruptFeedback = 107, PostingProcessRefundFeedback = 108, PostingSecondarySetupFeedback = 109, PostingSecondaryTearDownFeedback = 110, PreviousProcessFinished = 111, ProdDone = 112, ProdSR = 113, QtyBooking = 6, QualityQualifiedInspection = 12, Reject = 115, ReportCorrection = 116, Resume = 117, ResumeJob = 118, ResumeSetup = 119, ResumeTeardown = 120, SchedulingError = 121, SchedulingPhaseAbort = 122, SchedulingPhaseFinish = 123, SchedulingPhaseStart = 124, SchedulingPhaseStop = 125, SchedulingPhaseSuspend = 126, ScrapRealized = 127, SettingInternal = 128, SettingWork = 129, Setup = 130, SetupEmployee = 131, SetupWithChange = 132, ShiftHandover = 133, SpecificUserPauses = 134, Start = 135, StartAndCompleteOperation = 136, StartEndQtyBooking = 4, StartMachine = 137, StartMachineSetup = 138, StartOfOrder = 139, StartProductionJob = 140, StartSetup = 141, StartTeardown = 142, Startup = 143, StopMachine = 144, StopSetup = 145, TearDown = 146, TearDownEmployee = 147, TearDownEmployeeAutom = 148, TearDownWithChange = 149, Time_and_Material = 150, Undone = 151, WasteBooking = 14, WorkCenterJobFinished = 152, WorkCenterJobStarted = 153, WorkCenterSetupFinished = 154, WorkCenterSetupStarted = 155, WorkCenterTeardownFinished = 156, WorkCenterTeardownStarted = 157, WorkInProgress = 158,
            // the terminal's names of the same codes (PDCPostingCodes joins them so); a join (JobCompletion) is a clock-on without quantities
            Adjust = ManualJobDuration, AppEnd = FinishedTimeStamp, ClockOff = ManualJobDurationCompleted, OperationStart = JobStart, JobCompletion = ClockOn, Partial = 63, Receipt = ByProductReception,
            // the planning's names of the terminal's closing and material usage, which take the milestoned materials and products
            CompleteOperation = Close, Consumption_and_Production = Close, Milestone_Consumption = Consumption }
        /// <summary>
        /// VVPDCProcessState converts these numbers, 0 to 14, in both directions. bppdcpsProcessing
        /// (13) and InProcess (2) are distinct, and so are bppdcpsQueued (14) and Enqueued (0). A
        /// test for one spelling misses the other.
        /// </summary>
        public enum VVPDCProcessStateEnum { Enqueued = 0, Error = 1, InProcess = 2, NeedProcessing = 3, NeedProcessingErrorRetryCount = 4, None = 5, NotExecuted = 6, OK = 7, PreparationError = 8, Processed = 9, SBOOrERPError = 10, Transferred = 11, Waiting_To_Process = 12, bppdcpsProcessing = 13, bppdcpsQueued = 14 }
        /// <summary>
        /// IssueForProductionUndo is 0 and StockTransfer is 1. No helper below converts this enum.
        /// </summary>
        public enum VVPDCTransactionTypeEnum { IssueForProductionUndo = 0, StockTransfer = 1 }
        /// <summary>
        /// MRP (0) is the only member, and VVPlanningSystem stores it as "M".
        /// </summary>
        public enum VVPlanningSystemEnum { MRP = 0 }
        // names of one database code are one value (the code reads "M" as Make and compares it with InHouseProduction)
        public enum VVProcurementMethodEnum { Buy = 0, BuyOrMake = 1, Make = 3, InHouseProduction = Make, Productive = Make, Purchase = Buy }
        /// <summary>
        /// VVProductType converts these numbers, 0 to 19, in both directions. ResourceByWorkCenter
        /// here is 14 and belongs to this enum, not VVBOMRowTypeEnum, where the same name is 51.
        /// The two cannot be compared without casting.
        /// </summary>
        public enum VVProductTypeEnum { Box = 0, ByProduct = 1, Container = 2, Coproduct = 3, FinishedProduct = 4, Main = 5, MainProduct = 6, Native = 7, Outbound = 8, Pallet = 9, PlannedOutsourced = 10, PurchaseOrderLine = 11, ReceiptOfGoods = 12, Residue = 13, ResourceByWorkCenter = 14, ThirdProduct = 15, Unfinished = 16, UnfinishedProduct = 17, UsedResource = 18, WorkInProcess = 19 }
        /// <summary>
        /// There are two members, NonAllocato (0) and OrderError (1).
        /// VVProductionOrderAllocationState only turns them into integers.
        /// </summary>
        public enum VVProductionOrderAllocationStateEnum { NonAllocato = 0, OrderError = 1 }
        /// <summary>
        /// There are four calculation types, 0 to 3, and no helper below converts them.
        /// </summary>
        public enum VVProductionOrderCalculationTypeEnum { Actual = 0, GeneralCalculation = 1, Planned = 2, Projected = 3 }
        /// <summary>
        /// The aliases collapse to four numbers, and 1 and 2 carry no name. VVProductionOrderStatus
        /// maps the four numbers to P, R, L and C. For example, Cerrado equals Closed (3) and is
        /// written as "L".
        /// </summary>
        public enum VVProductionOrderStatusEnum { Cancelled = 0, Cancelado = Cancelled, Closed = 3, Cerrado = Closed, Planned = 4, Released = 5, boposReleased = Released, bpposReleased = Released, vvReleased = Released }
        /// <summary>
        /// The letters VVProductionOrderType assigns do not follow the names:
        /// ProductionOrderFromProductTree (0) becomes "S" and Special (1) becomes "P". "P" also
        /// stands for Planned in VVProductionOrderStatus, so a letter only has meaning together
        /// with its own helper.
        /// </summary>
        public enum VVProductionOrderTypeEnum { ProductionOrderFromProductTree = 0, Special = 1, Disassembly = 2 }
        /// <summary>
        /// OPEN (0) is the only member, and VVPurchaseOrderStatus stores it as "O".
        /// </summary>
        public enum VVPurchaseOrderStatusEnum { OPEN = 0 }
        public enum VVQAJournalRowTypeEnum { DataEntry = 0 }
        /// <summary>
        /// The numbers do not follow the letters that VVQualityCode assigns: Future is 0, NotOk is
        /// 1 and Ok is 2.
        /// </summary>
        public enum VVQualityCodeEnum { Future = 0, NotOk = 1, Ok = 2 }
        public enum VVReceiptFromProductionTransactionTypeEnum { ReceiptFromProduction = 0 }
        /// <summary>
        /// There are five rounding methods, 0 to 4, and no helper below converts them.
        /// </summary>
        public enum VVRoundingMethodEnum { Decimals = 0, Digits = 1, Gauge = 2, Specified = 3, UnitaryDigit = 4 }
        /// <summary>
        /// Down (0) and Up (1) are written by VVRoundingRule as "D" and "U".
        /// </summary>
        public enum VVRoundingRuleEnum { Down = 0, Up = 1 }
        /// <summary>
        /// Available (0) and Inactive (1) belong to the enum under its name as spelt.
        /// </summary>
        public enum VVSerialNumberSatusEnum { Available = 0, Inactive = 1 }
        /// <summary>
        /// ProductionBoM (0) is the only member, and VVTreeTypes writes it as "P".
        /// </summary>
        public enum VVTreeTypesEnum { ProductionBoM = 0 }
        /// <summary>
        /// There are six conversion types, 0 to 5. Inventory (2) is a member of its own, separate
        /// from InventoryUnitWithPurchaseUoM (0) and InventoryUnitWithSalesUoM (1).
        /// </summary>
        public enum VVUnitConversionTypeEnum { InventoryUnitWithPurchaseUoM = 0, InventoryUnitWithSalesUoM = 1, Inventory = 2, Production = 3, Purchase = 4, Sales = 5 }
        /// <summary>
        /// Closed is 0 and Open is 1. VVWCJournalEntryState writes them as "C" and "O".
        /// </summary>
        public enum VVWCJournalEntryStateEnum { Closed = 0, Open = 1 }
        /// <summary>
        /// ClockedIn is 0, Idle is 1 and Internal is 2. VVWCJournalEntryType gives them the letters
        /// E, N and I, which do not follow this order.
        /// </summary>
        public enum VVWCJournalEntryTypeEnum { ClockedIn = 0, Idle = 1, Internal = 2 }
        /// <summary>
        /// There are two members, No (0) and Yes (1), and no helper below converts them.
        /// </summary>
        public enum VVYesNoBoth { No = 0, Yes = 1 }

        /// <summary>
        /// Converts only toward the integer. There is no ToEnum, so reading a stored number back
        /// means casting to VVAllocationTypeEnum directly.
        /// </summary>
        public static class VVAllocationType
        {
            /// <summary>
            /// The cast returns the member's explicit number, so Released gives 7. A value cast in
            /// from an unnamed number comes out unchanged.
            /// </summary>
            public static int ToInt(VVAllocationTypeEnum value) { return (int)value; }
        }
        public static class VVBOMItemType
        {
            /// <summary>
            /// Only two results are possible for a named member. Item, PROD, Prodotto,
            /// VVBOMItemType_Item and bomit_Item give 4, and Operation, Operacao and betrieb give
            /// 290.
            /// </summary>
            public static int ToInt(VVBOMItemTypeEnum value) { return (int)value; }
        }
        /// <summary>
        /// Converts in both directions by plain casts, so ToEnum(ToInt(x)) equals x for any x.
        /// </summary>
        public static class VVBOMRowType
        {
            /// <summary>
            /// Aliases give the same integer: ToInt(vvOperationRow) is 2, as is ToInt(Activity).
            /// </summary>
            public static int ToInt(VVBOMRowTypeEnum value) { return (int)value; }
            /// <summary>
            /// There is no range check, so any int passes. ToEnum(27) gives a value with no name.
            /// ToEnum(2) gives a value that equals Activity, Operation, ProductionOrderOperation,
            /// vvOperationRow and vvb_Operation all at once.
            /// </summary>
            public static VVBOMRowTypeEnum ToEnum(int value) { return (VVBOMRowTypeEnum)value; }
        }
        /// <summary>
        /// Pairs a dictionary for the enum-to-letter direction with a switch for the reverse.
        /// Nothing links the two, so a letter added to one must be added to the other by hand.
        /// </summary>
        public static class VVIssueMethod
        {
            /// <summary>
            /// The collection initializer calls Add for each pair, so a repeated key would throw
            /// while the static field is being set up. That would surface as a
            /// TypeInitializationException on first use of the class. The seven keys here are the
            /// distinct numbers 0 to 6.
            /// </summary>
            private static readonly Dictionary<VVIssueMethodEnum, string> myCodes = new Dictionary<VVIssueMethodEnum, string>
            {
                { VVIssueMethodEnum.Backflush, "B" }, { VVIssueMethodEnum.BackFlush, "B" }, { VVIssueMethodEnum.Backward, "B" }, { VVIssueMethodEnum.Manual, "M" }, { VVIssueMethodEnum.Manuel, "M" }, { VVIssueMethodEnum.M, "M" }, { VVIssueMethodEnum.none, "N" }
            };
            /// <summary>
            /// The indexer throws KeyNotFoundException for a value with no entry. Here that means
            /// Pull (7), or any number cast in from outside 0 to 6.
            /// </summary>
            public static string ToString(VVIssueMethodEnum value) { return myCodes[value]; }
            /// <summary>
            /// Turns a stored letter back into one chosen member per letter, so the round trip
            /// loses the spelling. BackFlush (0) goes out as "B" and comes back as Backflush (1).
            /// </summary>
            public static VVIssueMethodEnum ToEnum(string code)
            {
                // The switch compares strings exactly and case-sensitively, so "b", " B" or
                // "Backflush" all reach the default. A null code matches no case, and the message
                // then ends with the empty text that concatenating null produces.
                switch (code)
                {
                    case "B": return VVIssueMethodEnum.Backflush;
                    // Manual (4) is the member chosen for "M", so M (3) and Manuel (5) both come
                    // back as Manual.
                    case "M": return VVIssueMethodEnum.Manual;
                    case "N": return VVIssueMethodEnum.none;
                    // Any other code throws ArgumentException with the code in the message,
                    // instead of returning a default member.
                    default: throw new ArgumentException("Unknown VVIssueMethod code: " + code);
                }
            }
        }
        public static class VVItemRole
        {
            /// <summary>
            /// TextRow, Operation and OPERATION all return 1, and Optional returns 3. No member has
            /// the value 2, so a named value never produces 2.
            /// </summary>
            public static int ToInt(VVItemRoleEnum value) { return (int)value; }
        }
        public static class VVMilestoneType
        {
            public static int ToInt(VVMilestoneTypeEnum value) { return (int)value; }
            /// <summary>
            /// The cast is unchecked: ToEnum(26) returns a value with no name instead of throwing.
            /// </summary>
            public static VVMilestoneTypeEnum ToEnum(int value) { return (VVMilestoneTypeEnum)value; }
        }
        public static class VVOperationBreakType
        {
            public static int ToInt(VVOperationBreakTypeEnum value) { return (int)value; }
            /// <summary>
            /// The cast is unchecked: ToEnum(7) returns a value outside the seven named break
            /// types.
            /// </summary>
            public static VVOperationBreakTypeEnum ToEnum(int value) { return (VVOperationBreakTypeEnum)value; }
        }
        public static class VVOperationResourceType
        {
            /// <summary>
            /// There is no ToEnum. Because aliases share a number, a stored 33 cast back to the
            /// enum is WorkCenter and also equals MACHINE, WC and the other aliases.
            /// </summary>
            public static int ToInt(VVOperationResourceTypeEnum value) { return (int)value; }
        }
        /// <summary>
        /// Uses the same dictionary-plus-switch shape as VVIssueMethod, with a single code.
        /// </summary>
        public static class VVOrderType
        {
            private static readonly Dictionary<VVOrderTypeEnum, string> myCodes = new Dictionary<VVOrderTypeEnum, string>
            {
                { VVOrderTypeEnum.PurchaseOrder, "P" }
            };
            /// <summary>
            /// Any value other than PurchaseOrder (0) makes the indexer throw KeyNotFoundException.
            /// </summary>
            public static string ToString(VVOrderTypeEnum value) { return myCodes[value]; }
            public static VVOrderTypeEnum ToEnum(string code)
            {
                switch (code)
                {
                    case "P": return VVOrderTypeEnum.PurchaseOrder;
                    // Every code except "P", including "p" and null, throws ArgumentException.
                    default: throw new ArgumentException("Unknown VVOrderType code: " + code);
                }
            }
        }
        public static class VVPDCPostingCode
        {
            /// <summary>
            /// Plain casts make the aliases collapse: ToInt(Adjust) is 71, the number of
            /// ManualJobDuration, and ToInt(JobCompletion) is 28, the same as ClockOn.
            /// </summary>
            public static int ToInt(VVPDCPostingCodeEnum value) { return (int)value; }
            /// <summary>
            /// There is no range check, so ToEnum(27) gives a value with no name. ToEnum(33) gives
            /// a value equal to Close, CompleteOperation and Consumption_and_Production alike, so
            /// the caller cannot tell which name was stored.
            /// </summary>
            public static VVPDCPostingCodeEnum ToEnum(int value) { return (VVPDCPostingCodeEnum)value; }
        }
        public static class VVPDCProcessState
        {
            public static int ToInt(VVPDCProcessStateEnum value) { return (int)value; }
            /// <summary>
            /// ToEnum(13) gives a value equal to bppdcpsProcessing, and a number above 14 gives an
            /// unnamed value.
            /// </summary>
            public static VVPDCProcessStateEnum ToEnum(int value) { return (VVPDCProcessStateEnum)value; }
        }
        public static class VVPlanningSystem
        {
            private static readonly Dictionary<VVPlanningSystemEnum, string> myCodes = new Dictionary<VVPlanningSystemEnum, string>
            {
                { VVPlanningSystemEnum.MRP, "M" }
            };
            /// <summary>
            /// Only MRP (0) has an entry, so any other cast number throws KeyNotFoundException.
            /// </summary>
            public static string ToString(VVPlanningSystemEnum value) { return myCodes[value]; }
            public static VVPlanningSystemEnum ToEnum(string code)
            {
                switch (code)
                {
                    // "M" is the only accepted code. Any other code throws ArgumentException.
                    case "M": return VVPlanningSystemEnum.MRP;
                    default: throw new ArgumentException("Unknown VVPlanningSystem code: " + code);
                }
            }
        }
        public static class VVProcurementMethod
        {
            /// <summary>
            /// The keys are the three distinct numbers Buy (0), BuyOrMake (1) and Make (3). The
            /// aliases need no entries of their own because they are those same numbers.
            /// </summary>
            private static readonly Dictionary<VVProcurementMethodEnum, string> myCodes = new Dictionary<VVProcurementMethodEnum, string>
            {
                { VVProcurementMethodEnum.Buy, "B" }, { VVProcurementMethodEnum.Make, "M" }, { VVProcurementMethodEnum.BuyOrMake, "A" }
            };
            /// <summary>
            /// ToString(InHouseProduction) finds the Make entry and returns "M", and
            /// ToString(Purchase) returns "B". A cast 2 has no entry and throws
            /// KeyNotFoundException.
            /// </summary>
            public static string ToString(VVProcurementMethodEnum value) { return myCodes[value]; }
            /// <summary>
            /// Returns Make for "M". Since InHouseProduction and Productive equal Make, comparisons
            /// against them still hold after the round trip.
            /// </summary>
            public static VVProcurementMethodEnum ToEnum(string code)
            {
                switch (code)
                {
                    case "B": return VVProcurementMethodEnum.Buy;
                    case "M": return VVProcurementMethodEnum.Make;
                    // "A" stands for BuyOrMake (1), the one method that is neither Buy nor Make.
                    case "A": return VVProcurementMethodEnum.BuyOrMake;
                    default: throw new ArgumentException("Unknown VVProcurementMethod code: " + code);
                }
            }
        }
        public static class VVProductType
        {
            public static int ToInt(VVProductTypeEnum value) { return (int)value; }
            /// <summary>
            /// The cast is unchecked: ToEnum(20) gives a value past WorkInProcess (19) with no
            /// name.
            /// </summary>
            public static VVProductTypeEnum ToEnum(int value) { return (VVProductTypeEnum)value; }
        }
        public static class VVProductionOrderAllocationState
        {
            /// <summary>
            /// Gives 0 for NonAllocato and 1 for OrderError. There is no reverse direction.
            /// </summary>
            public static int ToInt(VVProductionOrderAllocationStateEnum value) { return (int)value; }
        }
        public static class VVProductionOrderStatus
        {
            /// <summary>
            /// Only one name per number may appear here. Adding Cerrado beside Closed would repeat
            /// key 3 and make Add throw during static initialization.
            /// </summary>
            private static readonly Dictionary<VVProductionOrderStatusEnum, string> myCodes = new Dictionary<VVProductionOrderStatusEnum, string>
            {
                { VVProductionOrderStatusEnum.Planned, "P" }, { VVProductionOrderStatusEnum.Released, "R" }, { VVProductionOrderStatusEnum.Closed, "L" }, { VVProductionOrderStatusEnum.Cancelled, "C" }
            };
            /// <summary>
            /// ToString(Cerrado) and ToString(Closed) both return "L". The numbers 1 and 2 have no
            /// entry and throw KeyNotFoundException.
            /// </summary>
            public static string ToString(VVProductionOrderStatusEnum value) { return myCodes[value]; }
            public static VVProductionOrderStatusEnum ToEnum(string code)
            {
                switch (code)
                {
                    case "P": return VVProductionOrderStatusEnum.Planned;
                    case "R": return VVProductionOrderStatusEnum.Released;
                    // "L" gives Closed (3). "C" belongs to Cancelled, so the two letters must not
                    // be swapped.
                    case "L": return VVProductionOrderStatusEnum.Closed;
                    case "C": return VVProductionOrderStatusEnum.Cancelled;
                    default: throw new ArgumentException("Unknown VVProductionOrderStatus code: " + code);
                }
            }
        }
        public static class VVProductionOrderType
        {
            /// <summary>
            /// Three keys cover the three members. Each letter differs from the other two, so
            /// ToEnum can map each letter back to exactly one member.
            /// </summary>
            private static readonly Dictionary<VVProductionOrderTypeEnum, string> myCodes = new Dictionary<VVProductionOrderTypeEnum, string>
            {
                { VVProductionOrderTypeEnum.ProductionOrderFromProductTree, "S" }, { VVProductionOrderTypeEnum.Special, "P" }, { VVProductionOrderTypeEnum.Disassembly, "D" }
            };
            /// <summary>
            /// Every named member has an entry. A cast 3 or higher throws KeyNotFoundException.
            /// </summary>
            public static string ToString(VVProductionOrderTypeEnum value) { return myCodes[value]; }
            public static VVProductionOrderTypeEnum ToEnum(string code)
            {
                switch (code)
                {
                    case "S": return VVProductionOrderTypeEnum.ProductionOrderFromProductTree;
                    case "P": return VVProductionOrderTypeEnum.Special;
                    case "D": return VVProductionOrderTypeEnum.Disassembly;
                    default: throw new ArgumentException("Unknown VVProductionOrderType code: " + code);
                }
            }
        }
        public static class VVPurchaseOrderStatus
        {
            /// <summary>
            /// OPEN (0) is the only key, so any other cast number throws on lookup.
            /// </summary>
            private static readonly Dictionary<VVPurchaseOrderStatusEnum, string> myCodes = new Dictionary<VVPurchaseOrderStatusEnum, string>
            {
                { VVPurchaseOrderStatusEnum.OPEN, "O" }
            };
            public static string ToString(VVPurchaseOrderStatusEnum value) { return myCodes[value]; }
            public static VVPurchaseOrderStatusEnum ToEnum(string code)
            {
                switch (code)
                {
                    // Only the upper-case "O" is accepted. "o" or "OPEN" throws ArgumentException.
                    case "O": return VVPurchaseOrderStatusEnum.OPEN;
                    default: throw new ArgumentException("Unknown VVPurchaseOrderStatus code: " + code);
                }
            }
        }
        // the letters of the QC results that the checked-quantity query of the Mobile PDC filters on (O okay, R rejected); F is Future's own
        public static class VVQualityCode
        {
            /// <summary>
            /// Three keys cover all three members, so every named value has a letter.
            /// </summary>
            private static readonly Dictionary<VVQualityCodeEnum, string> myCodes = new Dictionary<VVQualityCodeEnum, string>
            {
                { VVQualityCodeEnum.Ok, "O" }, { VVQualityCodeEnum.NotOk, "R" }, { VVQualityCodeEnum.Future, "F" }
            };
            public static string ToString(VVQualityCodeEnum value) { return myCodes[value]; }
            /// <summary>
            /// Each letter maps back to the member it came from, so all three named values
            /// round-trip unchanged. A lower-case letter or null throws.
            /// </summary>
            public static VVQualityCodeEnum ToEnum(string code)
            {
                switch (code)
                {
                    case "O": return VVQualityCodeEnum.Ok;
                    case "R": return VVQualityCodeEnum.NotOk;
                    case "F": return VVQualityCodeEnum.Future;
                    default: throw new ArgumentException("Unknown VVQualityCode code: " + code);
                }
            }
        }
        public static class VVRoundingRule
        {
            /// <summary>
            /// Up and Down each have a letter, so every named rule can be written.
            /// </summary>
            private static readonly Dictionary<VVRoundingRuleEnum, string> myCodes = new Dictionary<VVRoundingRuleEnum, string>
            {
                { VVRoundingRuleEnum.Up, "U" }, { VVRoundingRuleEnum.Down, "D" }
            };
            public static string ToString(VVRoundingRuleEnum value) { return myCodes[value]; }
            /// <summary>
            /// "U" gives Up (1) and "D" gives Down (0). Any other text throws ArgumentException.
            /// </summary>
            public static VVRoundingRuleEnum ToEnum(string code)
            {
                switch (code)
                {
                    case "U": return VVRoundingRuleEnum.Up;
                    case "D": return VVRoundingRuleEnum.Down;
                    default: throw new ArgumentException("Unknown VVRoundingRule code: " + code);
                }
            }
        }
        public static class VVTreeTypes
        {
            /// <summary>
            /// ProductionBoM (0) is the only key.
            /// </summary>
            private static readonly Dictionary<VVTreeTypesEnum, string> myCodes = new Dictionary<VVTreeTypesEnum, string>
            {
                { VVTreeTypesEnum.ProductionBoM, "P" }
            };
            public static string ToString(VVTreeTypesEnum value) { return myCodes[value]; }
            public static VVTreeTypesEnum ToEnum(string code)
            {
                switch (code)
                {
                    // "P" is the only tree-type code accepted. Anything else throws.
                    case "P": return VVTreeTypesEnum.ProductionBoM;
                    default: throw new ArgumentException("Unknown VVTreeTypes code: " + code);
                }
            }
        }
        public static class VVWCJournalEntryState
        {
            /// <summary>
            /// Open (1) and Closed (0) each have a letter.
            /// </summary>
            private static readonly Dictionary<VVWCJournalEntryStateEnum, string> myCodes = new Dictionary<VVWCJournalEntryStateEnum, string>
            {
                { VVWCJournalEntryStateEnum.Open, "O" }, { VVWCJournalEntryStateEnum.Closed, "C" }
            };
            public static string ToString(VVWCJournalEntryStateEnum value) { return myCodes[value]; }
            /// <summary>
            /// "O" and "C" round-trip to the members they came from. Any other code throws
            /// ArgumentException.
            /// </summary>
            public static VVWCJournalEntryStateEnum ToEnum(string code)
            {
                switch (code)
                {
                    case "O": return VVWCJournalEntryStateEnum.Open;
                    case "C": return VVWCJournalEntryStateEnum.Closed;
                    default: throw new ArgumentException("Unknown VVWCJournalEntryState code: " + code);
                }
            }
        }
        // the codes as the descriptions name them (VVWCJournalEntryType_E/_I/_N of the localization)
        public static class VVWCJournalEntryType
        {
            /// <summary>
            /// The keys follow the enum order ClockedIn, Internal, Idle only loosely: the numbers
            /// are 0, 2, 1 and the letters are E, I, N.
            /// </summary>
            private static readonly Dictionary<VVWCJournalEntryTypeEnum, string> myCodes = new Dictionary<VVWCJournalEntryTypeEnum, string>
            {
                { VVWCJournalEntryTypeEnum.ClockedIn, "E" }, { VVWCJournalEntryTypeEnum.Internal, "I" }, { VVWCJournalEntryTypeEnum.Idle, "N" }
            };
            public static string ToString(VVWCJournalEntryTypeEnum value) { return myCodes[value]; }
            /// <summary>
            /// Each of the three letters returns the member it was written from, so the round trip
            /// keeps the value. Lower-case letters and null throw.
            /// </summary>
            public static VVWCJournalEntryTypeEnum ToEnum(string code)
            {
                switch (code)
                {
                    case "E": return VVWCJournalEntryTypeEnum.ClockedIn;
                    case "I": return VVWCJournalEntryTypeEnum.Internal;
                    case "N": return VVWCJournalEntryTypeEnum.Idle;
                    default: throw new ArgumentException("Unknown VVWCJournalEntryType code: " + code);
                }
            }
        }
    }
}
