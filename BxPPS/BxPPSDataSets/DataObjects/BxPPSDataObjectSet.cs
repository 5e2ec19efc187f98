// The data objects of the production-planning data set: plain objects with the values of one typed row each (their properties).
using System;
using System.Collections.Generic;
using System.Data;
using BxLibCore;

namespace BxPPSDataSets.DataObjects
{
    public partial class BxPPSDataObjectSet
    {
        public partial class ItemsObjectRow : BxDataObjectRow<BxPPSDataSet.ItemsRow>
        {
            /// <summary>
            /// LoadFromDataRowWithAllProperties fills a property only where ItemsRow or its table
            /// has a member of the same name (a "&lt;Name&gt;Column" for table columns). Every
            /// other property keeps whatever it held before the load.
            /// </summary>
            public string InventoryUOMSBO { get; set; }
            public string ItemCodeSBO { get; set; }
            public string ItemNameSBO { get; set; }
            public decimal ItemsPerProductionUnit { get; set; }
            /// <summary>
            /// When read from a string column, only "Y" gives true and any other text gives false.
            /// When saved into a string column, the bool becomes "Y" or "N".
            /// </summary>
            public bool MTOPlanning { get; set; }
            /// <summary>
            /// A string column goes through BxPPSDataSet.VVProcurementMethod.ToEnum when that
            /// nested helper exists (the enum's name minus "Enum"). Without it, numeric text is
            /// cast and other text is parsed by name, ignoring case.
            /// </summary>
            public BxPPSDataSet.VVProcurementMethodEnum ProcurementMethodSBO { get; set; }
            public decimal PurchaseItemsPerUnitSBO { get; set; }
            /// <summary>
            /// A DBNull value loads as 0, because a null bound for a value type is replaced by the
            /// type's default. Saving writes 0 back, not DBNull: only null and DateTime.MinValue
            /// become DBNull.
            /// </summary>
            public decimal QuantityOnStockSBO { get; set; }
            public decimal QuantityOrderedByCustomersSBO { get; set; }
            public decimal QuantityOrderedFromVendorsSBO { get; set; }
            public decimal SalesItemsPerUnitSBO { get; set; }
        }

        public partial class ItemsObjectList : BxDataObjectList<ItemsObjectRow, BxPPSDataSet.ItemsRow> { }

        public partial class MaCCCalculatedCostSchemaLineObjectRow : BxDataObjectRow<DataRow>
        {
            /// <summary>
            /// With TRow as plain DataRow, the mapped properties are worked out for the runtime
            /// type of each row passed in and cached per pair of object type and row type. The same
            /// class can therefore map onto rows of different tables.
            /// </summary>
            public string Code { get; set; }
            public string DescriptionTrans { get; set; }
            public string ErrorTrans { get; set; }
            /// <summary>
            /// Typed object, so any value from the row fits it as it is.
            /// DoInitializationToWorkAroundTheADONETInsanity leaves it alone, because it is neither
            /// a value type nor an IEnumerable.
            /// </summary>
            public object ExpressionDebugger { get; set; }
            public string IntermediateCostTrans { get; set; }
            public string LineIDTrans { get; set; }
            /// <summary>
            /// A row value of another numeric type, such as a short or a decimal, is converted with
            /// Convert.ChangeType in the invariant culture. A string does not fit an int, so Fit
            /// yields null and the property keeps its earlier value.
            /// </summary>
            public int LineNoTrans { get; set; }
            public string Name { get; set; }
            /// <summary>
            /// Decimal targets accept any IConvertible number except strings: an int 5 from the row
            /// becomes 5m.
            /// </summary>
            public decimal ResultTrans { get; set; }
        }

        public partial class MaCCCalculatedCostSchemaLineObjectList : BxDataObjectList<MaCCCalculatedCostSchemaLineObjectRow, DataRow> { }

        public partial class MaCCCalculatedCostTypeOfObjectLineObjectRow : BxDataObjectRow<DataRow>
        {
            /// <summary>
            /// Code and Name are both set to the temporary code by
            /// DoInitializationToWorkAroundTheADONETInsanity; every other value-type property here
            /// is reset to its default.
            /// </summary>
            public string Code { get; set; }
            public string CostNameTrans { get; set; }
            public string CostTypeTrans { get; set; }
            public decimal CycleAmountTrans { get; set; }
            public decimal CycleCostTrans { get; set; }
            public decimal FixAmountTrans { get; set; }
            public decimal FixCostTrans { get; set; }
            public decimal JobAmountTrans { get; set; }
            public decimal JobCostTrans { get; set; }
            public string ManufacturingOperationTrans { get; set; }
            public string Name { get; set; }
            public decimal OperationCostTrans { get; set; }
            public decimal PriceTrans { get; set; }
            public string ProductTreeOperationTrans { get; set; }
            public string ProductTreeTrans { get; set; }
            public string ProductionOrderOperationTrans { get; set; }
            /// <summary>
            /// An int, so an empty column loads as 0 and a saved 0 is written as 0 rather than
            /// DBNull.
            /// </summary>
            public int ProductionOrderTrans { get; set; }
            public string ProfitCenterTrans { get; set; }
            public decimal QuantityAmountTrans { get; set; }
            public decimal QuantityCostTrans { get; set; }
            public string ResourceFeatureTrans { get; set; }
            public decimal SetupAmountTrans { get; set; }
            public decimal SetupCostTrans { get; set; }
            public decimal TeardownAmountTrans { get; set; }
            public decimal TeardownCostTrans { get; set; }
            public string TimeUnitTrans { get; set; }
            public string UoMTrans { get; set; }
            public string WorkCenterTrans { get; set; }
        }

        public partial class MaCCCalculatedCostTypeOfObjectLineObjectList : BxDataObjectList<MaCCCalculatedCostTypeOfObjectLineObjectRow, DataRow> { }

        public partial class MaCCCalculatedObjectObjectRow : BxDataObjectRow<DataRow>
        {
            /// <summary>
            /// DoInitializationToWorkAroundTheADONETInsanity gives this a new, empty Dictionary,
            /// because it is an IEnumerable with a parameterless constructor. A load replaces it
            /// only if the row has a member of this name holding a Dictionary of this exact type.
            /// </summary>
            public Dictionary<string, decimal> CalculatedIntermediateCosts { get; set; }
            public decimal CalculationBaseQuantityTrans { get; set; }
            public string CostSchemaTrans { get; set; }
            public string ErrorTrans { get; set; }
            public bool IsReadyTrans { get; set; }
            public string ItemCodeTrans { get; set; }
            public string ItemNameTrans { get; set; }
            /// <summary>
            /// When the row's property of this name returns a DataTable, a new
            /// MaCCCalculatedObjectLineObjectList is created and filled with one object per
            /// non-deleted row. SaveToDataRowWithAllProperties creates a fresh table of the row
            /// property's type for it; SaveToDataRow skips it.
            /// </summary>
            public MaCCCalculatedObjectLineObjectList Lines { get; set; }
            /// <summary>
            /// On a save with children, each object becomes a row whose state follows RowState:
            /// Added stays Added, Modified is accepted and then set modified, and Unchanged is
            /// accepted and stays Unchanged.
            /// </summary>
            public MaCCCalculatedPriceSchemaLineObjectList PriceSchemaLines { get; set; }
            public string PriceSchemaTrans { get; set; }
            public int ProductionOrderTrans { get; set; }
            public decimal QuantityProducedTrans { get; set; }
            public string SchemaNameTrans { get; set; }
        }

        public partial class MaCCCalculatedObjectObjectList : BxDataObjectList<MaCCCalculatedObjectObjectRow, DataRow> { }

        public partial class MaCCCalculatedObjectLineObjectRow : BxDataObjectRow<BxPPSDataSet.MaCCCalculatedObjectLineRow>
        {
            /// <summary>
            /// Bound to the typed MaCCCalculatedObjectLineRow, so the mapped properties are taken
            /// from that row type and its table.
            /// </summary>
            public decimal ByProductCostTrans { get; set; }
            public decimal ByProductPriceTrans { get; set; }
            public decimal ByProductQuantityTrans { get; set; }
            /// <summary>
            /// When the row has a property of this name returning a DataRow, the load creates a new
            /// MaCCCalculatedObjectObjectRow from that row. Two lines that refer to the same row
            /// therefore get two separate objects. An object row never fits a DataRow-typed
            /// property, so this value is not written back on saving.
            /// </summary>
            public MaCCCalculatedObjectObjectRow CalculatedObject { get; set; }
            public decimal CalculationBaseQuantityTrans { get; set; }
            /// <summary>
            /// Typed object like ExpressionDebugger: taken from the row without conversion and left
            /// untouched by the initialization.
            /// </summary>
            public object CostDebug { get; set; }
            /// <summary>
            /// Each row of a child table is cast to plain DataRow. Any row passes that cast, so the
            /// list loads from whatever table the row exposes under this name.
            /// </summary>
            public MaCCCalculatedCostSchemaLineObjectList CostSchemaLines { get; set; }
            public string CostSchemaTrans { get; set; }
            /// <summary>
            /// Filled and written back like Lines. MaCCCalculatedCostTypeOfObjectLineObjectList
            /// also keeps a position Dictionary by cost type. Neither load nor save touches that
            /// Dictionary, because the list class only adds and reads objects.
            /// </summary>
            public MaCCCalculatedCostTypeOfObjectLineObjectList CostTypes { get; set; }
            public decimal CycleCostTrans { get; set; }
            public decimal CycleCountTrans { get; set; }
            public string ErrorTrans { get; set; }
            public decimal FixCostTrans { get; set; }
            /// <summary>
            /// The same "Y"/"N" rule as every bool applies, but only for a string column. From a
            /// non-string column, a value that is already a bool is taken as it is.
            /// </summary>
            public bool HasSubTreeTrans { get; set; }
            /// <summary>
            /// When the row gives a short or a long, Convert.ChangeType narrows it to int in the
            /// invariant culture.
            /// </summary>
            public int HierarchyTrans { get; set; }
            public decimal InHouseCostTrans { get; set; }
            public decimal InHousePriceTrans { get; set; }
            public decimal InHouseQuantityTrans { get; set; }
            public decimal InHouseRatioTrans { get; set; }
            public bool IsHeaderTrans { get; set; }
            public string ItemCodeTrans { get; set; }
            public decimal ItemsPerOutsourcingUnitTrans { get; set; }
            public decimal JobCostTrans { get; set; }
            public decimal JobTimeTrans { get; set; }
            public string ManufacturingOperationTrans { get; set; }
            public decimal MaterialCostTrans { get; set; }
            public decimal OperationCostTrans { get; set; }
            public decimal OutsourcedQuantityTrans { get; set; }
            public decimal OutsourcingCostTrans { get; set; }
            public decimal OutsourcingPriceTrans { get; set; }
            public int PriceListTrans { get; set; }
            public decimal PriceTrans { get; set; }
            /// <summary>
            /// Saved into a string column through VVProcurementMethod.ToString when that helper
            /// exists, otherwise as the integer value in invariant text, such as "2". Saved into an
            /// int column, the enum is converted through Convert.ToInt32.
            /// </summary>
            public BxPPSDataSet.VVProcurementMethodEnum ProcurementMethodTrans { get; set; }
            public string ProductTreeOperationTrans { get; set; }
            public string ProductTreeTrans { get; set; }
            public string ProductionOrderOperationTrans { get; set; }
            public int ProductionOrderTrans { get; set; }
            public string ProfitCenterTrans { get; set; }
            public decimal PurchasedQuantityTrans { get; set; }
            public decimal PurchasingCostTrans { get; set; }
            public decimal PurchasingPriceTrans { get; set; }
            public decimal QuantityCostTrans { get; set; }
            public decimal QuantityProducedTrans { get; set; }
            public decimal QuantityTrans { get; set; }
            public string ResourceFeatureTrans { get; set; }
            /// <summary>
            /// Loaded from an int, short or long value through Enum.ToObject, and from a string
            /// value through the VVBOMRowType helper or the parsing fallback.
            /// </summary>
            public BxPPSDataSet.VVBOMRowTypeEnum RowTypeTrans { get; set; }
            public decimal SetupCostTrans { get; set; }
            public decimal SetupTimeTrans { get; set; }
            public decimal TeardownCostTrans { get; set; }
            public decimal TeardownTimeTrans { get; set; }
            public decimal TimeBaseTrans { get; set; }
            public string TimeUnitTrans { get; set; }
            /// <summary>
            /// Never derived from the other cost values here; it holds only what the row or the
            /// calculator puts into it.
            /// </summary>
            public decimal TotalCostTrans { get; set; }
            public string WorkCenterTrans { get; set; }
        }

        public partial class MaCCCalculatedObjectLineObjectList : BxDataObjectList<MaCCCalculatedObjectLineObjectRow, BxPPSDataSet.MaCCCalculatedObjectLineRow> { }

        public partial class MaCCCalculatedPriceObjectRow : BxDataObjectRow<BxPPSDataSet.MaCCCalculatedPriceRow>
        {
            /// <summary>
            /// The class is bound to MaCCCalculatedPriceRow, so Code, Name and the other values map
            /// onto that row's properties or its table's "&lt;Name&gt;Column" columns.
            /// </summary>
            public string Code { get; set; }
            public string CurrencyTrans { get; set; }
            public decimal DifferenceTrans { get; set; }
            /// <summary>
            /// A bool mapped to a string column loads true only for "Y", so a stored "y" or "1"
            /// loads as false.
            /// </summary>
            public bool IsManualTrans { get; set; }
            public string ItemCodeTrans { get; set; }
            public string Name { get; set; }
            public decimal NewPriceTrans { get; set; }
            public decimal OldPriceTrans { get; set; }
            /// <summary>
            /// An int: an empty column loads as 0, and a saved 0 is written back as 0 rather than
            /// DBNull.
            /// </summary>
            public int PriceListTrans { get; set; }
            /// <summary>
            /// After DoInitializationToWorkAroundTheADONETInsanity this is false, like every bool,
            /// until the calculator or a load sets it.
            /// </summary>
            public bool UpdateItTrans { get; set; }
        }

        public partial class MaCCCalculatedPriceObjectList : BxDataObjectList<MaCCCalculatedPriceObjectRow, BxPPSDataSet.MaCCCalculatedPriceRow> { }

        public partial class MaCCCalculatedPriceSchemaLineObjectRow : BxDataObjectRow<DataRow>
        {
            /// <summary>
            /// Bound to plain DataRow, so the columns used come from whichever table the passed row
            /// belongs to.
            /// </summary>
            public string Code { get; set; }
            public string CurrencyTrans { get; set; }
            public string DescriptionTrans { get; set; }
            public decimal DifferenceTrans { get; set; }
            public string ErrorTrans { get; set; }
            public object ExpressionDebugger { get; set; }
            public string IntermediateCostTrans { get; set; }
            public bool IsManualTrans { get; set; }
            public string LineIDTrans { get; set; }
            public int LineNoTrans { get; set; }
            public string LocalCurrencyTrans { get; set; }
            public string Name { get; set; }
            public decimal NewPricePerUnitTrans { get; set; }
            public decimal NewPriceTotalTrans { get; set; }
            public decimal OldPriceTrans { get; set; }
            /// <summary>
            /// An int: an empty column loads as 0, and a saved 0 is written back as 0 rather than
            /// DBNull.
            /// </summary>
            public int PriceListTrans { get; set; }
            // fields: the currency conversion writes them as out arguments
            public decimal ResultPerUnitTrans;
            /// <summary>
            /// BxDataObjectRow reads only properties through reflection, so ResultPerUnitTrans and
            /// this field are never loaded from a row, saved to one or reset by
            /// DoInitializationToWorkAroundTheADONETInsanity. Whatever value they hold stays until
            /// code sets them directly.
            /// </summary>
            public decimal ResultTrans;
        }

        public partial class MaCCCalculatedPriceSchemaLineObjectList : BxDataObjectList<MaCCCalculatedPriceSchemaLineObjectRow, DataRow> { }

        public partial class MaCCCostAmountObjectRow : BxDataObjectRow<BxPPSDataSet.MaCCCostAmountRow>
        {
            /// <summary>
            /// Bound to MaCCCostAmountRow. The cost amount lists on operations and product trees
            /// load their objects through this row type.
            /// </summary>
            public string Code { get; set; }
            public string CostType { get; set; }
            public decimal CycleAmount { get; set; }
            public decimal FixAmount { get; set; }
            public decimal JobAmount { get; set; }
            public string ManufacturingOperation { get; set; }
            public string Name { get; set; }
            public string ProductTree { get; set; }
            public string ProductTreeOperation { get; set; }
            /// <summary>
            /// An int: an empty column loads as 0, and a saved 0 is written as 0, not as DBNull.
            /// </summary>
            public int ProductionOrder { get; set; }
            public string ProductionOrderOperation { get; set; }
            public string ProfitCenter { get; set; }
            public decimal QuantityAmount { get; set; }
            public string ResourceFeature { get; set; }
            public decimal SetupAmount { get; set; }
            public decimal TeardownAmount { get; set; }
            public string WorkCenter { get; set; }
        }

        public partial class MaCCCostAmountObjectList : BxDataObjectList<MaCCCostAmountObjectRow, BxPPSDataSet.MaCCCostAmountRow> { }

        public partial class MaCCCostSchemaObjectRow : BxDataObjectRow<BxPPSDataSet.MaCCCostSchemaRow>, IMaCCSchemaRow
        {
            public string Code { get; set; }
            /// <summary>
            /// LineCount and Line in the methods of this class read this list. A cost schema loaded
            /// from a row without a child table of this name keeps a null list and reports no
            /// lines.
            /// </summary>
            public MaCCCostSchemaLineObjectList Lines { get; set; }
            public string Name { get; set; }
        }

        public partial class MaCCCostSchemaObjectList : BxDataObjectList<MaCCCostSchemaObjectRow, BxPPSDataSet.MaCCCostSchemaRow> { }

        public partial class MaCCCostSchemaLineObjectRow : BxDataObjectRow<BxPPSDataSet.MaCCCostSchemaLineRow>, IMaCCSchemaLineRow
        {
            public string Code { get; set; }
            public string CostSchema { get; set; }
            /// <summary>
            /// Each of CostType0 to CostType9 is mapped on its own by name. A name that neither the
            /// row nor its table has is left out, and that property keeps its value.
            /// </summary>
            public string CostType0 { get; set; }
            public string CostType1 { get; set; }
            public string CostType2 { get; set; }
            public string CostType3 { get; set; }
            public string CostType4 { get; set; }
            public string CostType5 { get; set; }
            public string CostType6 { get; set; }
            public string CostType7 { get; set; }
            public string CostType8 { get; set; }
            public string CostType9 { get; set; }
            public string Description { get; set; }
            public string Formula { get; set; }
            public string IntermediateCost { get; set; }
            public string LineID { get; set; }
            /// <summary>
            /// LineNo is a plain int; the mapping itself applies no ordering to LineNo.
            /// </summary>
            public int LineNo { get; set; }
            public string Name { get; set; }
            /// <summary>
            /// SourceField0 to SourceField9 each go through the VVMaCCSourceField helper when read
            /// from or written to a string column. An int column uses Enum.ToObject when loading
            /// and Convert.ToInt32 when saving.
            /// </summary>
            public BxPPSDataSet.VVMaCCSourceFieldEnum SourceField0 { get; set; }
            public BxPPSDataSet.VVMaCCSourceFieldEnum SourceField1 { get; set; }
            public BxPPSDataSet.VVMaCCSourceFieldEnum SourceField2 { get; set; }
            public BxPPSDataSet.VVMaCCSourceFieldEnum SourceField3 { get; set; }
            public BxPPSDataSet.VVMaCCSourceFieldEnum SourceField4 { get; set; }
            public BxPPSDataSet.VVMaCCSourceFieldEnum SourceField5 { get; set; }
            public BxPPSDataSet.VVMaCCSourceFieldEnum SourceField6 { get; set; }
            public BxPPSDataSet.VVMaCCSourceFieldEnum SourceField7 { get; set; }
            public BxPPSDataSet.VVMaCCSourceFieldEnum SourceField8 { get; set; }
            public BxPPSDataSet.VVMaCCSourceFieldEnum SourceField9 { get; set; }
            /// <summary>
            /// The schema calculator reads this through IMaCCSchemaLineRow.Value. DBNull loads as
            /// 0.
            /// </summary>
            public decimal Value { get; set; }
        }

        public partial class MaCCCostSchemaLineObjectList : BxDataObjectList<MaCCCostSchemaLineObjectRow, BxPPSDataSet.MaCCCostSchemaLineRow> { }

        public partial class MaCCCostTypeObjectRow : BxDataObjectRow<BxPPSDataSet.MaCCCostTypeRow>
        {
            public string Code { get; set; }
            public string Name { get; set; }
            /// <summary>
            /// A decimal column value is taken as it is. A double or int value is converted with
            /// Convert.ChangeType in the invariant culture.
            /// </summary>
            public decimal Price { get; set; }
            public string TimeUnit { get; set; }
        }

        public partial class MaCCCostTypeObjectList : BxDataObjectList<MaCCCostTypeObjectRow, BxPPSDataSet.MaCCCostTypeRow> { }

        public partial class MaCCPriceSchemaObjectRow : BxDataObjectRow<BxPPSDataSet.MaCCPriceSchemaRow>, IMaCCSchemaRow
        {
            public string Code { get; set; }
            /// <summary>
            /// Read by LineCount and Line just like the cost schema's Lines, so a null list counts
            /// as zero lines.
            /// </summary>
            public MaCCPriceSchemaLineObjectList Lines { get; set; }
            public string Name { get; set; }
        }

        public partial class MaCCPriceSchemaObjectList : BxDataObjectList<MaCCPriceSchemaObjectRow, BxPPSDataSet.MaCCPriceSchemaRow> { }

        public partial class MaCCPriceSchemaLineObjectRow : BxDataObjectRow<BxPPSDataSet.MaCCPriceSchemaLineRow>, IMaCCSchemaLineRow
        {
            public string Code { get; set; }
            public string Description { get; set; }
            public string Formula { get; set; }
            public string IntermediateCost { get; set; }
            public string LineID { get; set; }
            public int LineNo { get; set; }
            public string Name { get; set; }
            /// <summary>
            /// An int: an empty column loads as 0, and a saved 0 is written back as 0.
            /// </summary>
            public int PriceList { get; set; }
            public string PriceSchema { get; set; }
            public decimal Value { get; set; }
        }

        public partial class MaCCPriceSchemaLineObjectList : BxDataObjectList<MaCCPriceSchemaLineObjectRow, BxPPSDataSet.MaCCPriceSchemaLineRow> { }

        public partial class ProductTreeOperationObjectRow : BxDataObjectRow<BxPPSDataSet.ProductTreeOperationRow>
        {
            /// <summary>
            /// Bound to ProductTreeOperationRow. The explicit conversion to
            /// BoMOrProdOrderOperationRow copies only InHouseQuantity, IsOutsourced and
            /// OperationQuantity from it.
            /// </summary>
            public decimal AfterTimeInSeconds { get; set; }
            public decimal AllocationWindow { get; set; }
            public string AllocationWindowUoM { get; set; }
            public decimal BeforeTimeInSeconds { get; set; }
            public string Code { get; set; }
            /// <summary>
            /// When the row exposes a child table here, the load builds a new
            /// MaCCCostAmountObjectList from it. Only the save with children writes it back, as a
            /// new table.
            /// </summary>
            public MaCCCostAmountObjectList CostAmounts { get; set; }
            public string FeatureTrans { get; set; }
            public decimal InHouseQuantity { get; set; }
            /// <summary>
            /// One of the three values the explicit conversion copies into a
            /// BoMOrProdOrderOperationRow.
            /// </summary>
            public bool IsOutsourced { get; set; }
            public bool IsOverlappingOperation { get; set; }
            public bool IsParallelOperation { get; set; }
            public decimal ItemsPerOutsourcingUnit { get; set; }
            public decimal JobTimeInSeconds { get; set; }
            public string MainProductCode { get; set; }
            public string MainProductNameTrans { get; set; }
            public int MaxParallelOperations { get; set; }
            public decimal MinJobQuantity { get; set; }
            public string Name { get; set; }
            /// <summary>
            /// Goes through the VVOperationBreakType helper when the column holds text. An int
            /// value is cast with Enum.ToObject.
            /// </summary>
            public BxPPSDataSet.VVOperationBreakTypeEnum OperationBreak { get; set; }
            public string OperationCode { get; set; }
            public string OperationDescription { get; set; }
            public string OperationName { get; set; }
            /// <summary>
            /// Copied by the explicit conversion. Like every decimal here, it loads as 0 from
            /// DBNull.
            /// </summary>
            public decimal OperationQuantity { get; set; }
            public string OperationTimeUoM { get; set; }
            public int OutsourcingLeadTime { get; set; }
            public string OutsourcingUoM { get; set; }
            public decimal OverlappingQuantity { get; set; }
            public int OverlappingTime { get; set; }
            /// <summary>
            /// A plain List, not an object list, so a DataTable from the row is not converted. The
            /// value is taken only if it is already a list of this type; otherwise the property
            /// keeps its earlier value. DoInitializationToWorkAroundTheADONETInsanity sets a new,
            /// empty list.
            /// </summary>
            public List<BxPPSDataSet.ProductTreeOperationParametersRow> Parameters { get; set; }
            public string PictureName { get; set; }
            public string PreferredWorkCenterTrans { get; set; }
            /// <summary>
            /// FindByCode and FindRowsByResourceType on this list type search these requirements,
            /// FindRowsByResourceType returning a new list of the same objects.
            /// </summary>
            public ProductTreeOperationResourceRequirementsObjectList ResourceRequirements { get; set; }
            public decimal SafetyTimeInSeconds { get; set; }
            public decimal SetupTimeInSeconds { get; set; }
            /// <summary>
            /// Loaded and saved as an object list, like ResourceRequirements.
            /// </summary>
            public ProductTreeOperationSuppliersObjectList Suppliers { get; set; }
            public decimal TeardownGap { get; set; }
            public string TeardownGapUoM { get; set; }
            public decimal TeardownTimeInSeconds { get; set; }
            public decimal TimeBase { get; set; }
            public string TimeUoMTrans { get; set; }
        }

        public partial class ProductTreeOperationObjectList : BxDataObjectList<ProductTreeOperationObjectRow, BxPPSDataSet.ProductTreeOperationRow> { }

        public partial class ProductTreeOperationResourceRequirementsObjectRow : BxDataObjectRow<BxPPSDataSet.ProductTreeOperationResourceRequirementsRow>
        {
            /// <summary>
            /// Bound to ProductTreeOperationResourceRequirementsRow. Amount is a decimal that loads
            /// as 0 from DBNull.
            /// </summary>
            public decimal Amount { get; set; }
            public string Code { get; set; }
            public string ConstraintUoMTrans { get; set; }
            public string Feature { get; set; }
            public string FeatureNameTrans { get; set; }
            /// <summary>
            /// A plain flag. LoadFromDataTableWithAllProperties skips rows in the Deleted state
            /// whatever this flag holds, so an object with this flag set is still loaded and saved.
            /// </summary>
            public bool HasBeenDeleted { get; set; }
            public bool IsMandatoryResource { get; set; }
            public bool IsNeededForJob { get; set; }
            public bool IsNeededForSetup { get; set; }
            public bool IsNeededForTeardown { get; set; }
            public decimal JobConstraintValue { get; set; }
            /// <summary>
            /// SetupTimeInheritType, TeardownTimeInheritType and this property are ints, not enums,
            /// so they are stored and loaded without any helper conversion.
            /// </summary>
            public int JobTimeInheritType { get; set; }
            public decimal JobTimeOffset { get; set; }
            public decimal JobTimeSnap { get; set; }
            public decimal JobTimeValue { get; set; }
            public string Name { get; set; }
            public string OperationCode { get; set; }
            public string PreferredResourceNameTrans { get; set; }
            public string PreferredWorkCenter { get; set; }
            public string ProductTreeOperationID { get; set; }
            /// <summary>
            /// FindRowsByResourceType compares this with ==. Objects whose value never came from a
            /// row keep the enum's default value.
            /// </summary>
            public BxPPSDataSet.VVOperationResourceTypeEnum ResourceType { get; set; }
            public decimal SetupConstraintValue { get; set; }
            public int SetupTimeInheritType { get; set; }
            public decimal SetupTimeOffset { get; set; }
            public decimal SetupTimeSnap { get; set; }
            public decimal SetupTimeValue { get; set; }
            public decimal TeardownConstraintValue { get; set; }
            public int TeardownTimeInheritType { get; set; }
            public decimal TeardownTimeOffset { get; set; }
            public decimal TeardownTimeSnap { get; set; }
            public decimal TeardownTimeValue { get; set; }
            public string TimeUoMTrans { get; set; }
        }

        public partial class ProductTreeOperationResourceRequirementsObjectList : BxDataObjectList<ProductTreeOperationResourceRequirementsObjectRow, BxPPSDataSet.ProductTreeOperationResourceRequirementsRow> { }

        public partial class ProductTreeOperationSuppliersObjectRow : BxDataObjectRow<BxPPSDataSet.ProductTreeOperationSuppliersRow>
        {
            /// <summary>
            /// Bound to ProductTreeOperationSuppliersRow. Code and Name take the temporary code
            /// when the object is initialized.
            /// </summary>
            public string Code { get; set; }
            public string Name { get; set; }
            public string OperationCode { get; set; }
            public decimal PlannedQuantity { get; set; }
            public string ProductTreeOperationID { get; set; }
            public string SupplierCode { get; set; }
            public string SupplierNameTrans { get; set; }
        }

        public partial class ProductTreeOperationSuppliersObjectList : BxDataObjectList<ProductTreeOperationSuppliersObjectRow, BxPPSDataSet.ProductTreeOperationSuppliersRow> { }

        public partial class ProductTreesObjectRow : BxDataObjectRow<BxPPSDataSet.ProductTreesRow>
        {
            /// <summary>
            /// Bound to ProductTreesRow. ProductTreesObjectList.FindByCode finds a tree by
            /// TreeCodeSBO, ignoring case.
            /// </summary>
            public decimal CalculationBaseQuantity { get; set; }
            public MaCCCostAmountObjectList CostAmounts { get; set; }
            public string CustomCode { get; set; }
            public bool IsAutoRoll { get; set; }
            public BxPPSDataSet.VVMilestoneTypeEnum MilestoneType { get; set; }
            public decimal OperationGranularity { get; set; }
            public int PriceListSBO { get; set; }
            /// <summary>
            /// A plain List, so a child DataTable from the row is not turned into objects. A list
            /// of this exact type is taken as it is, and on saving it fits no DataTable or DataRow
            /// property, so it is not written.
            /// </summary>
            public List<ProductTrees_LinesObjectRow> ProductTrees_Lines { get; set; }
            public decimal QuantitySBO { get; set; }
            public int RecipeVersion { get; set; }
            public string RejectedWarehouse { get; set; }
            /// <summary>
            /// Timestamp is a string, so its text is copied without any conversion.
            /// </summary>
            public string Timestamp { get; set; }
            public string ToWarehouseSBO { get; set; }
            /// <summary>
            /// FindByCode compares this with an item code, ignoring case: "A100" finds a tree
            /// stored as "a100".
            /// </summary>
            public string TreeCodeSBO { get; set; }
        }

        public partial class ProductTreesObjectList : BxDataObjectList<ProductTreesObjectRow, BxPPSDataSet.ProductTreesRow> { }

        public partial class ProductTrees_LinesObjectRow : BxDataObjectRow<BxPPSDataSet.ProductTrees_LinesRow>
        {
            /// <summary>
            /// FindRowByBxID compares this with ==, so unlike the item codes it is case-sensitive.
            /// </summary>
            public string BxID { get; set; }
            public string CommentSBO { get; set; }
            public decimal ConsignationSize { get; set; }
            public string DrawingPosNumber { get; set; }
            public string InventoryUOMSBO { get; set; }
            /// <summary>
            /// Text in the column goes through the VVIssueMethod helper, or the parsing fallback
            /// when that helper is absent.
            /// </summary>
            public BxPPSDataSet.VVIssueMethodEnum IssueMethodSBO { get; set; }
            public string ItemCodeSBO { get; set; }
            /// <summary>
            /// Must match exactly in FindRowByProductCodeAndLineNumber and
            /// FindRowByProductCodeAndItemCodeAndLineNumber.
            /// </summary>
            public int LineNumberSBO { get; set; }
            public BxPPSDataSet.VVMilestoneTypeEnum MilestoneType { get; set; }
            /// <summary>
            /// A new ProductTreeOperationObjectRow is created from the row's DataRow on each load.
            /// An object row fits no DataRow property, so it is not written back when saving.
            /// </summary>
            public ProductTreeOperationObjectRow Operation { get; set; }
            /// <summary>
            /// The line finders compare this with the product code, ignoring case.
            /// </summary>
            public string ParentItemSBO { get; set; }
            public int PriceListSBO { get; set; }
            public decimal PriceSBO { get; set; }
            public string ProfitCenter { get; set; }
            public decimal QuantitySBO { get; set; }
            public string RejectedWarehouse { get; set; }
            public string RowImage { get; set; }
            public BxPPSDataSet.VVBOMRowTypeEnum RowType { get; set; }
            /// <summary>
            /// A string column goes through the VVBOMItemType helper; an int column is cast.
            /// </summary>
            public BxPPSDataSet.VVBOMItemTypeEnum TypeSBO { get; set; }
            public string WarehouseSBO { get; set; }
        }

        public partial class ProductTrees_LinesObjectList : BxDataObjectList<ProductTrees_LinesObjectRow, BxPPSDataSet.ProductTrees_LinesRow> { }

        public partial class ProductionOrderOperationObjectRow : BxDataObjectRow<BxPPSDataSet.ProductionOrderOperationRow>
        {
            /// <summary>
            /// Bound to ProductionOrderOperationRow; the Trans values convert like any other value.
            /// </summary>
            public decimal AfterTimeConvertedTrans { get; set; }
            public decimal AfterTimeInSeconds { get; set; }
            public decimal AllocationWindow { get; set; }
            public string AllocationWindowUoM { get; set; }
            public decimal BeforeTimeConvertedTrans { get; set; }
            public decimal BeforeTimeInSeconds { get; set; }
            /// <summary>
            /// After initialization this holds DateTime.MinValue, which saving writes as DBNull.
            /// The same holds for EndDate, PinnedStartDate and ReleaseDueDate.
            /// </summary>
            public DateTime BeginDate { get; set; }
            /// <summary>
            /// Built with new BxTime(int) when the column holds an int, and saved as its
            /// SBOInternalFormatInteger. EndTime and ReleaseDueTime follow the same rule.
            /// </summary>
            public BxTime BeginTime { get; set; }
            public decimal BookedCompletedQuantity { get; set; }
            public decimal BookedJob { get; set; }
            public decimal BookedRejectedQuantity { get; set; }
            public decimal BookedSetup { get; set; }
            public decimal BookedTeardown { get; set; }
            /// <summary>
            /// ProductionOrderOperationObjectList.FindByCode matches this with ==, case-sensitive.
            /// </summary>
            public string Code { get; set; }
            public decimal CompletedQuantity { get; set; }
            public MaCCCostAmountObjectList CostAmounts { get; set; }
            public DateTime EndDate { get; set; }
            public BxTime EndTime { get; set; }
            public string FeatureTrans { get; set; }
            public decimal InHouseQuantity { get; set; }
            public decimal InHouseRatio { get; set; }
            /// <summary>
            /// "Y" loads as true and any other text as false; saving writes "Y" or "N" into a
            /// string column.
            /// </summary>
            public bool IsCompleted { get; set; }
            public bool IsOutsourced { get; set; }
            public bool IsOverlappingOperation { get; set; }
            public bool IsParallelOperation { get; set; }
            public bool IsPinned { get; set; }
            public decimal ItemsPerOutsourcingUnit { get; set; }
            public decimal JobTimeConvertedTrans { get; set; }
            public decimal JobTimeInSeconds { get; set; }
            public string MainProductCode { get; set; }
            public string MainProductNameTrans { get; set; }
            public int MaxParallelOperations { get; set; }
            public decimal MinJobQuantity { get; set; }
            public string Name { get; set; }
            public BxPPSDataSet.VVOperationBreakTypeEnum OperationBreak { get; set; }
            public string OperationCode { get; set; }
            public string OperationDescription { get; set; }
            public string OperationName { get; set; }
            public string OperationTimeUoM { get; set; }
            public int OutsourcingLeadTime { get; set; }
            public string OutsourcingUoM { get; set; }
            public decimal OverlappingQuantity { get; set; }
            public int OverlappingTime { get; set; }
            /// <summary>
            /// A typed DataTable, not an object list: a table of this type from the row is taken as
            /// it is. SaveToDataRow skips it, and the save with children hands the row the table
            /// this object holds.
            /// </summary>
            public BxPPSDataSet.ProductionOrderOperationParametersDataTable Parameters { get; set; }
            public string PictureName { get; set; }
            public DateTime PinnedStartDate { get; set; }
            /// <summary>
            /// An int, so unlike BeginTime and EndTime it is stored and loaded without the BxTime
            /// conversion.
            /// </summary>
            public int PinnedStartTime { get; set; }
            public decimal PlannedQuantity { get; set; }
            public string PreferredWorkCenterTrans { get; set; }
            /// <summary>
            /// An int: an empty column loads as 0, and a saved 0 is written back as 0.
            /// </summary>
            public int ProductionOrderDocEntry { get; set; }
            public int ProductionOrderDocLineTrans { get; set; }
            public int ProductionOrderDocNum { get; set; }
            /// <summary>
            /// A plain list of typed rows. It is taken only when the row gives a list of this exact
            /// type, and DoInitializationToWorkAroundTheADONETInsanity replaces it with a new,
            /// empty list.
            /// </summary>
            public List<BxPPSDataSet.PurchaseOrderLineExtensionRow> PurchaseOrders { get; set; }
            public decimal RejectedQuantity { get; set; }
            public DateTime ReleaseDueDate { get; set; }
            public BxTime ReleaseDueTime { get; set; }
            /// <summary>
            /// FindFirstRowByOperationIDAndResourceType and FindRowsByResourceType search this
            /// list.
            /// </summary>
            public ProductionOrderOperationResourceRequirementsObjectList ResourceRequirements { get; set; }
            public decimal SafetyTimeConvertedTrans { get; set; }
            public decimal SafetyTimeInSeconds { get; set; }
            public decimal SetupTimeConvertedTrans { get; set; }
            public decimal SetupTimeInSeconds { get; set; }
            /// <summary>
            /// Goes through the VVOperationLineState helper for text columns and Enum.ToObject for
            /// int columns.
            /// </summary>
            public BxPPSDataSet.VVOperationLineStateEnum State { get; set; }
            public ProductionOrderOperationSuppliersObjectList Suppliers { get; set; }
            public decimal TeardownGap { get; set; }
            public string TeardownGapUoM { get; set; }
            public decimal TeardownTimeConvertedTrans { get; set; }
            public decimal TeardownTimeInSeconds { get; set; }
            public decimal TimeBase { get; set; }
            public string TimeUoMTrans { get; set; }
        }

        public partial class ProductionOrderOperationObjectList : BxDataObjectList<ProductionOrderOperationObjectRow, BxPPSDataSet.ProductionOrderOperationRow> { }

        public partial class ProductionOrderOperationResourceRequirementsObjectRow : BxDataObjectRow<BxPPSDataSet.ProductionOrderOperationResourceRequirementsRow>
        {
            /// <summary>
            /// Bound to ProductionOrderOperationResourceRequirementsRow. Loaded rows carry their
            /// row state in RowState, and new ones start as Added.
            /// </summary>
            public decimal Amount { get; set; }
            public string Code { get; set; }
            public string ConstraintUoMTrans { get; set; }
            public string Feature { get; set; }
            public string FeatureNameTrans { get; set; }
            public bool IsMandatoryResource { get; set; }
            public bool IsNeededForJob { get; set; }
            public bool IsNeededForSetup { get; set; }
            public bool IsNeededForTeardown { get; set; }
            public decimal JobConstraintValue { get; set; }
            public int JobTimeInheritType { get; set; }
            public decimal JobTimeOffset { get; set; }
            public decimal JobTimeSnap { get; set; }
            public decimal JobTimeValue { get; set; }
            public string Name { get; set; }
            public string OperationCode { get; set; }
            public string PreferredResourceNameTrans { get; set; }
            public string PreferredWorkCenter { get; set; }
            public int ProductionOrderDocEntry { get; set; }
            public int ProductionOrderDocLine { get; set; }
            public int ProductionOrderDocNum { get; set; }
            /// <summary>
            /// FindFirstRowByOperationIDAndResourceType compares this with the given operation ID
            /// using ==, so case counts.
            /// </summary>
            public string ProductionOrderOperationID { get; set; }
            /// <summary>
            /// Both finders of the list compare this with ==.
            /// </summary>
            public BxPPSDataSet.VVOperationResourceTypeEnum ResourceType { get; set; }
            public decimal SetupConstraintValue { get; set; }
            public int SetupTimeInheritType { get; set; }
            public decimal SetupTimeOffset { get; set; }
            public decimal SetupTimeSnap { get; set; }
            public decimal SetupTimeValue { get; set; }
            public decimal TeardownConstraintValue { get; set; }
            public int TeardownTimeInheritType { get; set; }
            public decimal TeardownTimeOffset { get; set; }
            public decimal TeardownTimeSnap { get; set; }
            public decimal TeardownTimeValue { get; set; }
            public string TimeUoMTrans { get; set; }
        }

        public partial class ProductionOrderOperationResourceRequirementsObjectList : BxDataObjectList<ProductionOrderOperationResourceRequirementsObjectRow, BxPPSDataSet.ProductionOrderOperationResourceRequirementsRow> { }

        public partial class ProductionOrderOperationSuppliersObjectRow : BxDataObjectRow<BxPPSDataSet.ProductionOrderOperationSuppliersRow>
        {
            /// <summary>
            /// Bound to ProductionOrderOperationSuppliersRow. Code and Name take the temporary code
            /// when the object is initialized.
            /// </summary>
            public string Code { get; set; }
            public string Name { get; set; }
            public string OperationCode { get; set; }
            public decimal PlannedQuantity { get; set; }
            public int ProductionOrderDocEntry { get; set; }
            public int ProductionOrderDocNum { get; set; }
            public string ProductionOrderOperationID { get; set; }
            public string SupplierCode { get; set; }
            public string SupplierNameTrans { get; set; }
            /// <summary>
            /// A decimal that loads as 0 from DBNull and is saved as 0 rather than DBNull.
            /// </summary>
            public decimal SupplierRatio { get; set; }
        }

        public partial class ProductionOrderOperationSuppliersObjectList : BxDataObjectList<ProductionOrderOperationSuppliersObjectRow, BxPPSDataSet.ProductionOrderOperationSuppliersRow> { }

        public partial class ProductionOrdersObjectRow : BxDataObjectRow<BxPPSDataSet.ProductionOrdersRow>
        {
            /// <summary>
            /// ProductionOrdersObjectList.FindByDocEntry matches the DocEntry against this value.
            /// </summary>
            public int AbsoluteEntrySBO { get; set; }
            public BxPPSDataSet.VVProductionOrderAllocationStateEnum AllocationState { get; set; }
            public BxPPSDataSet.VVAllocationStrategyEnum AllocationStrategy { get; set; }
            public decimal BaseQuantity { get; set; }
            public string BxID { get; set; }
            public decimal CompletedOutsourcedQuantity { get; set; }
            public decimal CompletedQuantitySBO { get; set; }
            public int DocumentNumberSBO { get; set; }
            /// <summary>
            /// Loads as true only for "Y" when the column holds text.
            /// </summary>
            public bool IsDueAndBeginDatesInvalidated { get; set; }
            public string ItemNameTrans { get; set; }
            public string ItemNoSBO { get; set; }
            public string MTOScenario { get; set; }
            public string MilestoneGroup { get; set; }
            public BxPPSDataSet.VVMilestoneTypeEnum MilestoneType { get; set; }
            public int OrderingSequence { get; set; }
            public string OrderingTeamID { get; set; }
            public decimal PlannedQuantitySBO { get; set; }
            public string PmxProductionLineTrans { get; set; }
            public string PmxStatusTrans { get; set; }
            public BxPPSDataSet.VVProductionOrderStatusEnum ProductionOrderStatusSBO { get; set; }
            public BxPPSDataSet.VVProductionOrderTypeEnum ProductionOrderTypeSBO { get; set; }
            /// <summary>
            /// A plain List, so it is filled only from a list of this exact type and never written
            /// back to the row.
            /// </summary>
            public List<ProductionOrders_LinesObjectRow> ProductionOrders_Lines { get; set; }
            public decimal RejectedOutsourcedQuantity { get; set; }
            public string RejectedWarehouse { get; set; }
            /// <summary>
            /// An int: an empty column loads as 0, and a saved 0 is written back as 0 rather than
            /// DBNull.
            /// </summary>
            public int TopOrderDocEntry { get; set; }
            public int TopOrderDocLine { get; set; }
            public string TopOrderDocNumber { get; set; }
            /// <summary>
            /// Goes through the VVOrderType helper for text, with the numeric and by-name fallbacks
            /// when the helper is absent.
            /// </summary>
            public BxPPSDataSet.VVOrderTypeEnum TopOrderType { get; set; }
            public string WarehouseSBO { get; set; }
        }

        public partial class ProductionOrdersObjectList : BxDataObjectList<ProductionOrdersObjectRow, BxPPSDataSet.ProductionOrdersRow> { }

        public partial class ProductionOrders_LinesObjectRow : BxDataObjectRow<BxPPSDataSet.ProductionOrders_LinesRow>
        {
            /// <summary>
            /// Bound to ProductionOrders_LinesRow. FindRowByBxID matches BxID with ==,
            /// case-sensitive.
            /// </summary>
            public decimal BaseQuantitySBO { get; set; }
            public string BxID { get; set; }
            public string Comment { get; set; }
            public decimal CompletedOutsourcedQuantity { get; set; }
            public decimal CompletedQuantity { get; set; }
            public int DocNumberTrans { get; set; }
            /// <summary>
            /// FindRowByDocEntryAndLineNum requires both this and LineNumberSBO to equal the given
            /// numbers exactly.
            /// </summary>
            public int DocumentAbsoluteEntrySBO { get; set; }
            public string DrawingPosNumber { get; set; }
            /// <summary>
            /// DateTime.MinValue, the value after initialization, is written as DBNull. DueTime is
            /// converted to and from its integer form like the other BxTime values.
            /// </summary>
            public DateTime DueDate { get; set; }
            public BxTime DueTime { get; set; }
            public bool IsProduct { get; set; }
            public decimal IssuedQuantitySBO { get; set; }
            public string ItemNameTrans { get; set; }
            public string ItemNoSBO { get; set; }
            public BxPPSDataSet.VVBOMItemTypeEnum ItemTypeSBO { get; set; }
            public int LineNumberSBO { get; set; }
            public string MilestoneGroup { get; set; }
            public BxPPSDataSet.VVMilestoneTypeEnum MilestoneType { get; set; }
            public string OperationReference { get; set; }
            public decimal PlannedInhouseQuantityTrans { get; set; }
            public decimal PlannedOutsourcedQuantity { get; set; }
            public decimal PlannedQuantitySBO { get; set; }
            public BxPPSDataSet.VVProductTypeEnum ProductTypeTrans { get; set; }
            public BxPPSDataSet.VVIssueMethodEnum ProductionOrderIssueTypeSBO { get; set; }
            /// <summary>
            /// A new ProductionOrderOperationObjectRow is built from the row's DataRow on each
            /// load. Saving never writes it back, because an object row fits no DataRow property.
            /// </summary>
            public ProductionOrderOperationObjectRow ProductionOrdersOperation { get; set; }
            public string ProfitCenter { get; set; }
            public decimal RejectedOutsourcedQuantity { get; set; }
            public decimal RejectedQuantity { get; set; }
            public string RejectedWarehouse { get; set; }
            public string RowImage { get; set; }
            public BxPPSDataSet.VVBOMRowTypeEnum RowType { get; set; }
            /// <summary>
            /// An int: an empty column loads as 0, and a saved 0 is written back as 0.
            /// </summary>
            public int VisualOrderSBO { get; set; }
            public string WarehouseSBO { get; set; }
        }

        public partial class ProductionOrders_LinesObjectList : BxDataObjectList<ProductionOrders_LinesObjectRow, BxPPSDataSet.ProductionOrders_LinesRow> { }
    }
}
