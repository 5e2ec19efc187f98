// BxPPSDataSet: the table instances of the set (Me.<Table>) and the New<Table>DataTable() factories.
namespace BxPPSDataSets
{
    public partial class BxPPSDataSet
    {
        /// <summary>
        /// Each property is get-only with an initializer, so every BxPPSDataSet builds all of these
        /// tables during its construction, before its constructor body runs. Each property then
        /// returns that same instance for the object's lifetime: the rows can change, but the table
        /// reference cannot be replaced. AbsenceReasons has no New...DataTable factory below, so
        /// this property is the only place these members give one.
        /// </summary>
        public AbsenceReasonsDataTable AbsenceReasons { get; } = new AbsenceReasonsDataTable();
        /// <summary>
        /// NewAttendanceLogDataTable below builds a different AttendanceLogDataTable. Rows placed
        /// in that one are not seen through this property, and the reverse holds too.
        /// </summary>
        public AttendanceLogDataTable AttendanceLog { get; } = new AttendanceLogDataTable();
        /// <summary>
        /// BatchNumbers, BinLocations and BusinessPartners have no factory below, so each exists
        /// here only as the one instance its property holds.
        /// </summary>
        public BatchNumbersDataTable BatchNumbers { get; } = new BatchNumbersDataTable();
        public BinLocationsDataTable BinLocations { get; } = new BinLocationsDataTable();
        public BusinessPartnersDataTable BusinessPartners { get; } = new BusinessPartnersDataTable();
        /// <summary>
        /// The five CalcRes tables each also have a matching factory below. Two BxPPSDataSet
        /// objects never share these instances, because each object runs its own initializers.
        /// </summary>
        public CalcResLinesDataTable CalcResLines { get; } = new CalcResLinesDataTable();
        public CalcResStructCostSchemaDataTable CalcResStructCostSchema { get; } = new CalcResStructCostSchemaDataTable();
        public CalcResStructCostTypeDataTable CalcResStructCostType { get; } = new CalcResStructCostTypeDataTable();
        public CalcResStructureDataTable CalcResStructure { get; } = new CalcResStructureDataTable();
        public CalcResultsDataTable CalcResults { get; } = new CalcResultsDataTable();
        /// <summary>
        /// Constraint has a factory (NewConstraintDataTable), but ConstraintFeatures on the next
        /// line does not.
        /// </summary>
        public ConstraintDataTable Constraint { get; } = new ConstraintDataTable();
        public ConstraintFeaturesDataTable ConstraintFeatures { get; } = new ConstraintFeaturesDataTable();
        /// <summary>
        /// Departments, EmployeeAbsenceInformation, EmployeeFeatures and Employees have no factory
        /// below. EmpResource is the only employee-side table that has one.
        /// </summary>
        public DepartmentsDataTable Departments { get; } = new DepartmentsDataTable();
        public EmpResourceDataTable EmpResource { get; } = new EmpResourceDataTable();
        public EmployeeAbsenceInformationDataTable EmployeeAbsenceInformation { get; } = new EmployeeAbsenceInformationDataTable();
        public EmployeeFeaturesDataTable EmployeeFeatures { get; } = new EmployeeFeaturesDataTable();
        public EmployeesDataTable Employees { get; } = new EmployeesDataTable();
        /// <summary>
        /// FPDailyPlans has both a property and a factory. The change-log table with the same
        /// prefix has only a factory below and no property.
        /// </summary>
        public FPDailyPlansDataTable FPDailyPlans { get; } = new FPDailyPlansDataTable();
        /// <summary>
        /// Of the three goods-issue tables, only GoodsIssueRows has a factory. GoodsIssue and
        /// GoodsIssueLines exist only as these instances.
        /// </summary>
        public GoodsIssueDataTable GoodsIssue { get; } = new GoodsIssueDataTable();
        public GoodsIssueLinesDataTable GoodsIssueLines { get; } = new GoodsIssueLinesDataTable();
        public GoodsIssueRowsDataTable GoodsIssueRows { get; } = new GoodsIssueRowsDataTable();
        /// <summary>
        /// GoodsReceipt has a factory below, while GoodsReceiptLines and GoodsReturnLines do not.
        /// </summary>
        public GoodsReceiptDataTable GoodsReceipt { get; } = new GoodsReceiptDataTable();
        public GoodsReceiptLinesDataTable GoodsReceiptLines { get; } = new GoodsReceiptLinesDataTable();
        public GoodsReturnLinesDataTable GoodsReturnLines { get; } = new GoodsReturnLinesDataTable();
        /// <summary>
        /// HolidayYears and Holidays are separate instances, and neither has a factory below.
        /// </summary>
        public HolidayYearsDataTable HolidayYears { get; } = new HolidayYearsDataTable();
        public HolidaysDataTable Holidays { get; } = new HolidaysDataTable();
        /// <summary>
        /// InventoryTransfer has no factory, while InventoryTransferRows has
        /// NewInventoryTransferRowsDataTable.
        /// </summary>
        public InventoryTransferDataTable InventoryTransfer { get; } = new InventoryTransferDataTable();
        public InventoryTransferRowsDataTable InventoryTransferRows { get; } = new InventoryTransferRowsDataTable();
        /// <summary>
        /// ItemGroup has no factory. ItemWarehouseInfo and Items each have one below.
        /// </summary>
        public ItemGroupDataTable ItemGroup { get; } = new ItemGroupDataTable();
        public ItemWarehouseInfoDataTable ItemWarehouseInfo { get; } = new ItemWarehouseInfoDataTable();
        public ItemsDataTable Items { get; } = new ItemsDataTable();
        /// <summary>
        /// JournalEntry has no factory, and JournalEntryLines has one.
        /// </summary>
        public JournalEntryDataTable JournalEntry { get; } = new JournalEntryDataTable();
        public JournalEntryLinesDataTable JournalEntryLines { get; } = new JournalEntryLinesDataTable();
        /// <summary>
        /// JournalEntryLines_PartialForIDX1 has its own type, separate from
        /// JournalEntryLinesDataTable. It holds its own instance and has no factory below.
        /// </summary>
        public JournalEntryLines_PartialForIDX1DataTable JournalEntryLines_PartialForIDX1 { get; } = new JournalEntryLines_PartialForIDX1DataTable();
        /// <summary>
        /// MRPScenario is created here only, and no factory below builds another.
        /// </summary>
        public MRPScenarioDataTable MRPScenario { get; } = new MRPScenarioDataTable();
        /// <summary>
        /// Among the MaCC tables, CostAmount, CostSchema, CostSchemaLine, PriceSchema and
        /// PriceSchemaLine have factories. CalculatedObjectLine, CostType and IntermediateCost are
        /// reached only through these properties.
        /// </summary>
        public MaCCCalculatedObjectLineDataTable MaCCCalculatedObjectLine { get; } = new MaCCCalculatedObjectLineDataTable();
        public MaCCCostAmountDataTable MaCCCostAmount { get; } = new MaCCCostAmountDataTable();
        public MaCCCostSchemaDataTable MaCCCostSchema { get; } = new MaCCCostSchemaDataTable();
        public MaCCCostSchemaLineDataTable MaCCCostSchemaLine { get; } = new MaCCCostSchemaLineDataTable();
        public MaCCCostTypeDataTable MaCCCostType { get; } = new MaCCCostTypeDataTable();
        public MaCCIntermediateCostDataTable MaCCIntermediateCost { get; } = new MaCCIntermediateCostDataTable();
        public MaCCPriceSchemaDataTable MaCCPriceSchema { get; } = new MaCCPriceSchemaDataTable();
        public MaCCPriceSchemaLineDataTable MaCCPriceSchemaLine { get; } = new MaCCPriceSchemaLineDataTable();
        /// <summary>
        /// ManufacturingOperation has a factory, while ManufacturingOperationParameters does not.
        /// </summary>
        public ManufacturingOperationDataTable ManufacturingOperation { get; } = new ManufacturingOperationDataTable();
        public ManufacturingOperationParametersDataTable ManufacturingOperationParameters { get; } = new ManufacturingOperationParametersDataTable();
        /// <summary>
        /// MissingCapacityReport has a factory, while MissingCapacityInfo does not.
        /// </summary>
        public MissingCapacityInfoDataTable MissingCapacityInfo { get; } = new MissingCapacityInfoDataTable();
        public MissingCapacityReportDataTable MissingCapacityReport { get; } = new MissingCapacityReportDataTable();
        /// <summary>
        /// OperationParameterTypes has no factory, while OperationResourceRequirements has one.
        /// </summary>
        public OperationParameterTypesDataTable OperationParameterTypes { get; } = new OperationParameterTypesDataTable();
        public OperationResourceRequirementsDataTable OperationResourceRequirements { get; } = new OperationResourceRequirementsDataTable();
        /// <summary>
        /// OrderRecomTopOrderLinesReference and OrderRecommendation have no factories below.
        /// </summary>
        public OrderRecomTopOrderLinesReferenceDataTable OrderRecomTopOrderLinesReference { get; } = new OrderRecomTopOrderLinesReferenceDataTable();
        public OrderRecommendationDataTable OrderRecommendation { get; } = new OrderRecommendationDataTable();
        /// <summary>
        /// Each PDC table from PDCBinLocation to PDCSerialBatch also has a factory below. A table
        /// made there is independent of the one held here.
        /// </summary>
        public PDCBinLocationDataTable PDCBinLocation { get; } = new PDCBinLocationDataTable();
        public PDCBookingDataTable PDCBooking { get; } = new PDCBookingDataTable();
        public PDCMaterialQuantitiesDataTable PDCMaterialQuantities { get; } = new PDCMaterialQuantitiesDataTable();
        public PDCOperationParametersDataTable PDCOperationParameters { get; } = new PDCOperationParametersDataTable();
        public PDCProductQuantitiesDataTable PDCProductQuantities { get; } = new PDCProductQuantitiesDataTable();
        public PDCSerialBatchDataTable PDCSerialBatch { get; } = new PDCSerialBatchDataTable();
        /// <summary>
        /// PMXProductionComponentsLine has a factory, and PriceList on the next line has none.
        /// </summary>
        public PMXProductionComponentsLineDataTable PMXProductionComponentsLine { get; } = new PMXProductionComponentsLineDataTable();
        public PriceListDataTable PriceList { get; } = new PriceListDataTable();
        /// <summary>
        /// All six product-tree tables, from ProductTreeOperation to ProductTrees_Lines, have
        /// factories below.
        /// </summary>
        public ProductTreeOperationDataTable ProductTreeOperation { get; } = new ProductTreeOperationDataTable();
        public ProductTreeOperationParametersDataTable ProductTreeOperationParameters { get; } = new ProductTreeOperationParametersDataTable();
        public ProductTreeOperationResourceRequirementsDataTable ProductTreeOperationResourceRequirements { get; } = new ProductTreeOperationResourceRequirementsDataTable();
        public ProductTreeOperationSuppliersDataTable ProductTreeOperationSuppliers { get; } = new ProductTreeOperationSuppliersDataTable();
        public ProductTreesDataTable ProductTrees { get; } = new ProductTreesDataTable();
        public ProductTrees_LinesDataTable ProductTrees_Lines { get; } = new ProductTrees_LinesDataTable();
        /// <summary>
        /// All seven production-order tables, from ProductionOrderChainLines to
        /// ProductionOrders_Lines, have factories below.
        /// </summary>
        public ProductionOrderChainLinesDataTable ProductionOrderChainLines { get; } = new ProductionOrderChainLinesDataTable();
        public ProductionOrderOperationDataTable ProductionOrderOperation { get; } = new ProductionOrderOperationDataTable();
        public ProductionOrderOperationParametersDataTable ProductionOrderOperationParameters { get; } = new ProductionOrderOperationParametersDataTable();
        public ProductionOrderOperationResourceRequirementsDataTable ProductionOrderOperationResourceRequirements { get; } = new ProductionOrderOperationResourceRequirementsDataTable();
        public ProductionOrderOperationSuppliersDataTable ProductionOrderOperationSuppliers { get; } = new ProductionOrderOperationSuppliersDataTable();
        public ProductionOrdersDataTable ProductionOrders { get; } = new ProductionOrdersDataTable();
        public ProductionOrders_LinesDataTable ProductionOrders_Lines { get; } = new ProductionOrders_LinesDataTable();
        /// <summary>
        /// ProfitCenter, PurchaseDeliveryNotes and PurchaseDeliveryNotesLines have no factories
        /// below.
        /// </summary>
        public ProfitCenterDataTable ProfitCenter { get; } = new ProfitCenterDataTable();
        public PurchaseDeliveryNotesDataTable PurchaseDeliveryNotes { get; } = new PurchaseDeliveryNotesDataTable();
        public PurchaseDeliveryNotesLinesDataTable PurchaseDeliveryNotesLines { get; } = new PurchaseDeliveryNotesLinesDataTable();
        /// <summary>
        /// The three PurchaseOrderLine tables each have a factory.
        /// </summary>
        public PurchaseOrderLineExtensionDataTable PurchaseOrderLineExtension { get; } = new PurchaseOrderLineExtensionDataTable();
        public PurchaseOrderLineMaterialsDataTable PurchaseOrderLineMaterials { get; } = new PurchaseOrderLineMaterialsDataTable();
        public PurchaseOrderLineProductsDataTable PurchaseOrderLineProducts { get; } = new PurchaseOrderLineProductsDataTable();
        /// <summary>
        /// PurchaseOrders and PurchaseOrders_TextLines have factories, and PurchaseOrders_Lines
        /// between them does not.
        /// </summary>
        public PurchaseOrdersDataTable PurchaseOrders { get; } = new PurchaseOrdersDataTable();
        public PurchaseOrders_LinesDataTable PurchaseOrders_Lines { get; } = new PurchaseOrders_LinesDataTable();
        public PurchaseOrders_TextLinesDataTable PurchaseOrders_TextLines { get; } = new PurchaseOrders_TextLinesDataTable();
        /// <summary>
        /// PurchaseQuotationLineExtension has a factory. PurchaseQuotations,
        /// PurchaseQuotations_Lines and PurchaseRequests have none.
        /// </summary>
        public PurchaseQuotationLineExtensionDataTable PurchaseQuotationLineExtension { get; } = new PurchaseQuotationLineExtensionDataTable();
        public PurchaseQuotationsDataTable PurchaseQuotations { get; } = new PurchaseQuotationsDataTable();
        public PurchaseQuotations_LinesDataTable PurchaseQuotations_Lines { get; } = new PurchaseQuotations_LinesDataTable();
        public PurchaseRequestsDataTable PurchaseRequests { get; } = new PurchaseRequestsDataTable();
        /// <summary>
        /// ReasonCodes and Recipe have no factory, while RecipeLines has one.
        /// </summary>
        public ReasonCodesDataTable ReasonCodes { get; } = new ReasonCodesDataTable();
        public RecipeDataTable Recipe { get; } = new RecipeDataTable();
        public RecipeLinesDataTable RecipeLines { get; } = new RecipeLinesDataTable();
        /// <summary>
        /// ResourceAllocation, ResourceCapacitySegment and ResourceFeature have factories.
        /// ResourceCapacity does not.
        /// </summary>
        public ResourceAllocationDataTable ResourceAllocation { get; } = new ResourceAllocationDataTable();
        public ResourceCapacityDataTable ResourceCapacity { get; } = new ResourceCapacityDataTable();
        public ResourceCapacitySegmentDataTable ResourceCapacitySegment { get; } = new ResourceCapacitySegmentDataTable();
        public ResourceFeatureDataTable ResourceFeature { get; } = new ResourceFeatureDataTable();
        /// <summary>
        /// SalesOrders has a factory. SalesOrders_Lines, SalesQuotations_Lines and SerialNumbers do
        /// not.
        /// </summary>
        public SalesOrdersDataTable SalesOrders { get; } = new SalesOrdersDataTable();
        public SalesOrders_LinesDataTable SalesOrders_Lines { get; } = new SalesOrders_LinesDataTable();
        public SalesQuotations_LinesDataTable SalesQuotations_Lines { get; } = new SalesQuotations_LinesDataTable();
        public SerialNumbersDataTable SerialNumbers { get; } = new SerialNumbersDataTable();
        /// <summary>
        /// Shift, ShiftDayType and ShiftPlanDay have factories, and ShiftPlan does not.
        /// </summary>
        public ShiftDataTable Shift { get; } = new ShiftDataTable();
        public ShiftDayTypeDataTable ShiftDayType { get; } = new ShiftDayTypeDataTable();
        public ShiftPlanDataTable ShiftPlan { get; } = new ShiftPlanDataTable();
        public ShiftPlanDayDataTable ShiftPlanDay { get; } = new ShiftPlanDayDataTable();
        /// <summary>
        /// TimeUnits and Tool have factories, and ToolFeatures does not.
        /// </summary>
        public TimeUnitsDataTable TimeUnits { get; } = new TimeUnitsDataTable();
        public ToolDataTable Tool { get; } = new ToolDataTable();
        public ToolFeaturesDataTable ToolFeatures { get; } = new ToolFeaturesDataTable();
        /// <summary>
        /// WarehouseJournal, WarehouseJournal_PartialForIDX3 and Warehouses have no factories
        /// below. WarehouseJournal_PartialForIDX3 is a type of its own, apart from
        /// WarehouseJournalDataTable.
        /// </summary>
        public WarehouseJournalDataTable WarehouseJournal { get; } = new WarehouseJournalDataTable();
        public WarehouseJournal_PartialForIDX3DataTable WarehouseJournal_PartialForIDX3 { get; } = new WarehouseJournal_PartialForIDX3DataTable();
        public WarehousesDataTable Warehouses { get; } = new WarehousesDataTable();
        /// <summary>
        /// WorkCenter, WorkCenterJournal and WorkCenterTickets have factories. WorkCenterFeatures
        /// and WorkCenterTicketTypes do not.
        /// </summary>
        public WorkCenterDataTable WorkCenter { get; } = new WorkCenterDataTable();
        public WorkCenterFeaturesDataTable WorkCenterFeatures { get; } = new WorkCenterFeaturesDataTable();
        public WorkCenterJournalDataTable WorkCenterJournal { get; } = new WorkCenterJournalDataTable();
        public WorkCenterTicketTypesDataTable WorkCenterTicketTypes { get; } = new WorkCenterTicketTypesDataTable();
        public WorkCenterTicketsDataTable WorkCenterTickets { get; } = new WorkCenterTicketsDataTable();
        /// <summary>
        /// Each factory call constructs a new table and returns it without storing it in any
        /// property. Two calls give two distinct instances, and neither is the instance behind the
        /// matching property, so NewAttendanceLogDataTable() and AttendanceLog are never the same
        /// reference.
        /// </summary>
        public AttendanceLogDataTable NewAttendanceLogDataTable() { return new AttendanceLogDataTable(); }
        public CalcResLinesDataTable NewCalcResLinesDataTable() { return new CalcResLinesDataTable(); }
        public CalcResStructCostSchemaDataTable NewCalcResStructCostSchemaDataTable() { return new CalcResStructCostSchemaDataTable(); }
        public CalcResStructCostTypeDataTable NewCalcResStructCostTypeDataTable() { return new CalcResStructCostTypeDataTable(); }
        public CalcResStructureDataTable NewCalcResStructureDataTable() { return new CalcResStructureDataTable(); }
        public CalcResultsDataTable NewCalcResultsDataTable() { return new CalcResultsDataTable(); }
        public ConstraintDataTable NewConstraintDataTable() { return new ConstraintDataTable(); }
        public EmpResourceDataTable NewEmpResourceDataTable() { return new EmpResourceDataTable(); }
        /// <summary>
        /// None of the properties above holds an FPDailyPlanChangeLogDataTable. Each call returns a
        /// new instance that the data set keeps no reference to.
        /// </summary>
        public FPDailyPlanChangeLogDataTable NewFPDailyPlanChangeLogDataTable() { return new FPDailyPlanChangeLogDataTable(); }
        public FPDailyPlansDataTable NewFPDailyPlansDataTable() { return new FPDailyPlansDataTable(); }
        /// <summary>
        /// GoodsIssueLineRequestDataTable has no property above, so every instance of it comes from
        /// a call like this one.
        /// </summary>
        public GoodsIssueLineRequestDataTable NewGoodsIssueLineRequestDataTable() { return new GoodsIssueLineRequestDataTable(); }
        public GoodsIssueRowsDataTable NewGoodsIssueRowsDataTable() { return new GoodsIssueRowsDataTable(); }
        public GoodsReceiptDataTable NewGoodsReceiptDataTable() { return new GoodsReceiptDataTable(); }
        public InventoryTransferRowsDataTable NewInventoryTransferRowsDataTable() { return new InventoryTransferRowsDataTable(); }
        /// <summary>
        /// The three request tables built here and on the next two lines have no property above.
        /// The caller owns each instance returned.
        /// </summary>
        public IssueForProductionLineRequestDataTable NewIssueForProductionLineRequestDataTable() { return new IssueForProductionLineRequestDataTable(); }
        public IssueReceiptLineBinLocationRequestDataTable NewIssueReceiptLineBinLocationRequestDataTable() { return new IssueReceiptLineBinLocationRequestDataTable(); }
        public IssueReceiptLineSerialBatchRequestDataTable NewIssueReceiptLineSerialBatchRequestDataTable() { return new IssueReceiptLineSerialBatchRequestDataTable(); }
        public ItemWarehouseInfoDataTable NewItemWarehouseInfoDataTable() { return new ItemWarehouseInfoDataTable(); }
        public ItemsDataTable NewItemsDataTable() { return new ItemsDataTable(); }
        public JournalEntryLinesDataTable NewJournalEntryLinesDataTable() { return new JournalEntryLinesDataTable(); }
        public MaCCCostAmountDataTable NewMaCCCostAmountDataTable() { return new MaCCCostAmountDataTable(); }
        public MaCCCostSchemaDataTable NewMaCCCostSchemaDataTable() { return new MaCCCostSchemaDataTable(); }
        public MaCCCostSchemaLineDataTable NewMaCCCostSchemaLineDataTable() { return new MaCCCostSchemaLineDataTable(); }
        public MaCCPriceSchemaDataTable NewMaCCPriceSchemaDataTable() { return new MaCCPriceSchemaDataTable(); }
        public MaCCPriceSchemaLineDataTable NewMaCCPriceSchemaLineDataTable() { return new MaCCPriceSchemaLineDataTable(); }
        public ManufacturingOperationDataTable NewManufacturingOperationDataTable() { return new ManufacturingOperationDataTable(); }
        public MissingCapacityReportDataTable NewMissingCapacityReportDataTable() { return new MissingCapacityReportDataTable(); }
        /// <summary>
        /// No property above holds an OperationDelayPrognosisReportDataTable, so each report table
        /// starts as a separate instance from this call.
        /// </summary>
        public OperationDelayPrognosisReportDataTable NewOperationDelayPrognosisReportDataTable() { return new OperationDelayPrognosisReportDataTable(); }
        public OperationResourceRequirementsDataTable NewOperationResourceRequirementsDataTable() { return new OperationResourceRequirementsDataTable(); }
        public PDCBinLocationDataTable NewPDCBinLocationDataTable() { return new PDCBinLocationDataTable(); }
        public PDCBookingDataTable NewPDCBookingDataTable() { return new PDCBookingDataTable(); }
        /// <summary>
        /// PDCManagingRejectedBatchPDCTransactionsDataTable has no property above. Unlike the other
        /// PDC tables, it exists only through this factory.
        /// </summary>
        public PDCManagingRejectedBatchPDCTransactionsDataTable NewPDCManagingRejectedBatchPDCTransactionsDataTable() { return new PDCManagingRejectedBatchPDCTransactionsDataTable(); }
        public PDCMaterialQuantitiesDataTable NewPDCMaterialQuantitiesDataTable() { return new PDCMaterialQuantitiesDataTable(); }
        public PDCOperationParametersDataTable NewPDCOperationParametersDataTable() { return new PDCOperationParametersDataTable(); }
        public PDCProductQuantitiesDataTable NewPDCProductQuantitiesDataTable() { return new PDCProductQuantitiesDataTable(); }
        public PDCSerialBatchDataTable NewPDCSerialBatchDataTable() { return new PDCSerialBatchDataTable(); }
        public PMXProductionComponentsLineDataTable NewPMXProductionComponentsLineDataTable() { return new PMXProductionComponentsLineDataTable(); }
        /// <summary>
        /// PMXProductionOrderExtensionDataTable has no property above, while
        /// PMXProductionComponentsLine does.
        /// </summary>
        public PMXProductionOrderExtensionDataTable NewPMXProductionOrderExtensionDataTable() { return new PMXProductionOrderExtensionDataTable(); }
        public ProductTreeOperationDataTable NewProductTreeOperationDataTable() { return new ProductTreeOperationDataTable(); }
        public ProductTreeOperationParametersDataTable NewProductTreeOperationParametersDataTable() { return new ProductTreeOperationParametersDataTable(); }
        public ProductTreeOperationResourceRequirementsDataTable NewProductTreeOperationResourceRequirementsDataTable() { return new ProductTreeOperationResourceRequirementsDataTable(); }
        public ProductTreeOperationSuppliersDataTable NewProductTreeOperationSuppliersDataTable() { return new ProductTreeOperationSuppliersDataTable(); }
        public ProductTreesDataTable NewProductTreesDataTable() { return new ProductTreesDataTable(); }
        public ProductTrees_LinesDataTable NewProductTrees_LinesDataTable() { return new ProductTrees_LinesDataTable(); }
        public ProductionOrderChainLinesDataTable NewProductionOrderChainLinesDataTable() { return new ProductionOrderChainLinesDataTable(); }
        public ProductionOrderOperationDataTable NewProductionOrderOperationDataTable() { return new ProductionOrderOperationDataTable(); }
        public ProductionOrderOperationParametersDataTable NewProductionOrderOperationParametersDataTable() { return new ProductionOrderOperationParametersDataTable(); }
        public ProductionOrderOperationResourceRequirementsDataTable NewProductionOrderOperationResourceRequirementsDataTable() { return new ProductionOrderOperationResourceRequirementsDataTable(); }
        public ProductionOrderOperationSuppliersDataTable NewProductionOrderOperationSuppliersDataTable() { return new ProductionOrderOperationSuppliersDataTable(); }
        public ProductionOrdersDataTable NewProductionOrdersDataTable() { return new ProductionOrdersDataTable(); }
        public ProductionOrders_LinesDataTable NewProductionOrders_LinesDataTable() { return new ProductionOrders_LinesDataTable(); }
        public PurchaseOrderLineExtensionDataTable NewPurchaseOrderLineExtensionDataTable() { return new PurchaseOrderLineExtensionDataTable(); }
        public PurchaseOrderLineMaterialsDataTable NewPurchaseOrderLineMaterialsDataTable() { return new PurchaseOrderLineMaterialsDataTable(); }
        public PurchaseOrderLineProductsDataTable NewPurchaseOrderLineProductsDataTable() { return new PurchaseOrderLineProductsDataTable(); }
        public PurchaseOrdersDataTable NewPurchaseOrdersDataTable() { return new PurchaseOrdersDataTable(); }
        public PurchaseOrders_TextLinesDataTable NewPurchaseOrders_TextLinesDataTable() { return new PurchaseOrders_TextLinesDataTable(); }
        public PurchaseQuotationLineExtensionDataTable NewPurchaseQuotationLineExtensionDataTable() { return new PurchaseQuotationLineExtensionDataTable(); }
        /// <summary>
        /// PurchaseQuotationLineMaterials, PurchaseQuotationLineProducts and
        /// PurchaseQuotations_TextLines have no properties above, unlike their PurchaseOrder
        /// counterparts.
        /// </summary>
        public PurchaseQuotationLineMaterialsDataTable NewPurchaseQuotationLineMaterialsDataTable() { return new PurchaseQuotationLineMaterialsDataTable(); }
        public PurchaseQuotationLineProductsDataTable NewPurchaseQuotationLineProductsDataTable() { return new PurchaseQuotationLineProductsDataTable(); }
        public PurchaseQuotations_TextLinesDataTable NewPurchaseQuotations_TextLinesDataTable() { return new PurchaseQuotations_TextLinesDataTable(); }
        /// <summary>
        /// QualityAssuranceJournal and QualityAssuranceJournalHead both come only from these
        /// factories. No property above holds either type.
        /// </summary>
        public QualityAssuranceJournalDataTable NewQualityAssuranceJournalDataTable() { return new QualityAssuranceJournalDataTable(); }
        public QualityAssuranceJournalHeadDataTable NewQualityAssuranceJournalHeadDataTable() { return new QualityAssuranceJournalHeadDataTable(); }
        /// <summary>
        /// ReceiptFromProductionLineRequestDataTable has no property above. Each call gives a
        /// separate instance.
        /// </summary>
        public ReceiptFromProductionLineRequestDataTable NewReceiptFromProductionLineRequestDataTable() { return new ReceiptFromProductionLineRequestDataTable(); }
        public RecipeLinesDataTable NewRecipeLinesDataTable() { return new RecipeLinesDataTable(); }
        public ResourceAllocationDataTable NewResourceAllocationDataTable() { return new ResourceAllocationDataTable(); }
        public ResourceCapacitySegmentDataTable NewResourceCapacitySegmentDataTable() { return new ResourceCapacitySegmentDataTable(); }
        public ResourceFeatureDataTable NewResourceFeatureDataTable() { return new ResourceFeatureDataTable(); }
        public SalesOrdersDataTable NewSalesOrdersDataTable() { return new SalesOrdersDataTable(); }
        public ShiftDataTable NewShiftDataTable() { return new ShiftDataTable(); }
        public ShiftDayTypeDataTable NewShiftDayTypeDataTable() { return new ShiftDayTypeDataTable(); }
        public ShiftPlanDayDataTable NewShiftPlanDayDataTable() { return new ShiftPlanDayDataTable(); }
        public TimeUnitsDataTable NewTimeUnitsDataTable() { return new TimeUnitsDataTable(); }
        public ToolDataTable NewToolDataTable() { return new ToolDataTable(); }
        public WorkCenterDataTable NewWorkCenterDataTable() { return new WorkCenterDataTable(); }
        public WorkCenterJournalDataTable NewWorkCenterJournalDataTable() { return new WorkCenterJournalDataTable(); }
        /// <summary>
        /// The table returned is independent of WorkCenterTickets above: rows added to it do not
        /// appear there.
        /// </summary>
        public WorkCenterTicketsDataTable NewWorkCenterTicketsDataTable() { return new WorkCenterTicketsDataTable(); }
    }
}
