// Hand-written members of the BxPPSDataSet tables and rows: finders, derived values, navigation properties, nested enums.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BxLibCore;
using BxPPSDataSets.DataObjects;

namespace BxPPSDataSets
{
    public partial class BxPPSDataSet
    {
        /// <summary>The code column of a resource type (work center, employee, tool, constraint; each spelling is one of these values).</summary>
        internal static string ResourceCodeOf(VVOperationResourceTypeEnum type, string workCenter, string employee, string tool, string constraint)
        {
            // The finders and Trans properties below all get a resource's code through this
            // switch, so a resource is compared the same way everywhere. The code column is chosen
            // by the type passed in, not by the row's own type. A type without a case here yields
            // null for every row.
            switch (type)
            {
                // Both work-center types read the WorkCenterCode column, so a work center and its
                // operation resolve to the same code.
                case VVOperationResourceTypeEnum.WorkCenter: case VVOperationResourceTypeEnum.WorkCenterOperation:
                    return workCenter;
                case VVOperationResourceTypeEnum.Employee:
                    return employee;
                case VVOperationResourceTypeEnum.Tool:
                    return tool;
                case VVOperationResourceTypeEnum.Constraint:
                    return constraint;
                // For any other type every row gives null. A finder comparing against a non-null
                // resourceCode then finds nothing, while a null resourceCode matches every row.
                default:
                    return null;
            }
        }

        /// <summary>Filters of a search by the query methods (only passed through).</summary>
        public class QueryParameters
        {
        }

        #region Resources and their features

        public partial class WorkCenterRow { public VVOperationResourceTypeEnum ResourceType { get { return VVOperationResourceTypeEnum.WorkCenter; } } }
        public partial class EmpResourceRow { public VVOperationResourceTypeEnum ResourceType { get { return VVOperationResourceTypeEnum.Employee; } } }
        public partial class ToolRow { public VVOperationResourceTypeEnum ResourceType { get { return VVOperationResourceTypeEnum.Tool; } } }
        public partial class ConstraintRow { public VVOperationResourceTypeEnum ResourceType { get { return VVOperationResourceTypeEnum.Constraint; } } }

        // a code that is not in the table gives an empty row, not added to the table (its Name reads empty)
        public partial class WorkCenterDataTable { public WorkCenterRow FindRowByCode(string code) { return this.FirstOrDefault(r => r.Code == code) ?? (WorkCenterRow)NewRow(); } }
        public partial class EmpResourceDataTable { public EmpResourceRow FindRowByCode(string code) { return this.FirstOrDefault(r => r.Code == code) ?? (EmpResourceRow)NewRow(); } }
        public partial class ToolDataTable { public ToolRow FindRowByCode(string code) { return this.FirstOrDefault(r => r.Code == code) ?? (ToolRow)NewRow(); } }
        public partial class ConstraintDataTable { public ConstraintRow FindRowByCode(string code) { return this.FirstOrDefault(r => r.Code == code) ?? (ConstraintRow)NewRow(); } }
        public partial class ResourceFeatureDataTable { public ResourceFeatureRow FindRowByCode(string code) { return this.FirstOrDefault(r => r.Code == code) ?? (ResourceFeatureRow)NewRow(); } }

        public partial class WorkCenterFeaturesDataTable { public DataColumn ResourceColumn { get { return WorkCenterColumn; } } }
        public partial class EmployeeFeaturesDataTable { public DataColumn ResourceColumn { get { return EmployeeResCodeColumn; } } }
        public partial class ToolFeaturesDataTable { public DataColumn ResourceColumn { get { return ToolColumn; } } }
        public partial class ConstraintFeaturesDataTable { public DataColumn ResourceColumn { get { return ConstraintColumn; } } }

        #endregion

        #region Finders by key

        public partial class AbsenceReasonsDataTable { public AbsenceReasonsRow FindByCode(string code) { return this.FirstOrDefault(r => r.Code == code); } }
        public partial class BinLocationsDataTable { public BinLocationsRow FindByAbsEntry(int absEntry) { return this.FirstOrDefault(r => r.AbsEntry == absEntry); } }
        public partial class BusinessPartnersDataTable { public BusinessPartnersRow FindRowByCardCode(string cardCode) { return this.FirstOrDefault(r => r.CardCodeSBO == cardCode); } }
        public partial class DepartmentsDataTable { public DepartmentsRow FindByCode(int code) { return this.FirstOrDefault(r => r.Code == code); } }
        public partial class EmployeesDataTable { public EmployeesRow FindByempID(int empID) { return this.FirstOrDefault(r => r.EmployeeIDSBO == empID); } }
        public partial class OperationParameterTypesDataTable { public OperationParameterTypesRow FindByCode(string code) { return this.FirstOrDefault(r => r.Code == code); } }
        public partial class ProductTreeOperationDataTable { public ProductTreeOperationRow FindByCode(string code) { return this.FirstOrDefault(r => r.Code == code); } }
        public partial class ProductTreeOperationParametersDataTable { public ProductTreeOperationParametersRow FindByCode(string code) { return this.FirstOrDefault(r => r.Code == code); } }
        public partial class ProductionOrderChainLinesDataTable { public ProductionOrderChainLinesRow FindByCode(string code) { return this.FirstOrDefault(r => r.Code == code); } }
        public partial class ProductionOrderOperationParametersDataTable { public ProductionOrderOperationParametersRow FindByCode(string code) { return this.FirstOrDefault(r => r.Code == code); } }
        public partial class ProductionOrderOperationResourceRequirementsDataTable { public ProductionOrderOperationResourceRequirementsRow FindByCode(string code) { return this.FirstOrDefault(r => r.Code == code); } }
        public partial class RecipeLinesDataTable { public RecipeLinesRow FindByCode(string code) { return this.FirstOrDefault(r => r.Code == code); } }
        public partial class PurchaseOrdersDataTable { public PurchaseOrdersRow FindByDocEntry(int docEntry) { return this.FirstOrDefault(r => r.DocEntrySBO == docEntry); } }

        public partial class ItemsDataTable
        {
            /// <summary>
            /// This is an exact, case-sensitive match on ItemCodeSBO. With duplicate codes the
            /// first row in table order is returned, and null when there is none.
            /// </summary>
            public ItemsRow FindByItemCode(string itemCode) { return this.FirstOrDefault(r => r.ItemCodeSBO == itemCode); }

            /// <summary>The item row of a code, ignoring case (codes in documents and BoMs may differ in case).</summary>
            public ItemsRow FindItemRow(string itemCode)
            {
                // The exact match is tried first, and the ignore-case scan runs only when it
                // fails. For example, "abc" returns a row coded "abc" if one exists, and otherwise
                // the first row coded "ABC" or "Abc".
                return FindByItemCode(itemCode) ?? this.FirstOrDefault(r => string.Equals(r.ItemCodeSBO, itemCode, StringComparison.OrdinalIgnoreCase));
            }
        }

        public partial class ManufacturingOperationDataTable
        {
            /// <summary>The operation whose item (operations are items of the BoM) has this code.</summary>
            public ManufacturingOperationRow FindRowByItemCode(string itemCode) { return this.FirstOrDefault(r => r.OperationCode == itemCode); }
        }

        public partial class OperationResourceRequirementsDataTable
        {
            /// <summary>
            /// This returns a new list, which is empty when no requirement has that type. Adding or
            /// removing items in it does not change the table.
            /// </summary>
            public List<OperationResourceRequirementsRow> FindRowsByResourceType(VVOperationResourceTypeEnum resourceType) { return this.Where(r => r.ResourceType == resourceType).ToList(); }
        }

        public partial class PDCMaterialQuantitiesDataTable
        {
            /// <summary>
            /// Both the booking code and the material line ID must match, and the first such row in
            /// table order is returned. The result is null when none matches.
            /// </summary>
            public PDCMaterialQuantitiesRow FindRowByPDCBookingCodeAndMaterialBxID(string bookingCode, string materialLineID)
            {
                return this.FirstOrDefault(r => r.BookingCode == bookingCode && r.ProductionOrderMaterialLineID == materialLineID);
            }
        }

        public partial class PDCProductQuantitiesDataTable
        {
            /// <summary>
            /// This works like the material finder above but on the product line ID: both keys must
            /// match, and the result is null when none does.
            /// </summary>
            public PDCProductQuantitiesRow FindRowByPDCBookingCodeAndProductBxID(string bookingCode, string productLineID)
            {
                return this.FirstOrDefault(r => r.BookingCode == bookingCode && r.ProductionOrderProductLineID == productLineID);
            }
        }

        public partial class PurchaseDeliveryNotesLinesDataTable
        {
            /// <summary>
            /// The document entry and line number are compared as stored, so the caller must pass
            /// the same line numbering that LineNumSBO holds.
            /// </summary>
            public PurchaseDeliveryNotesLinesRow FindRowByDocEntryAndLineNumber(int docEntry, int lineNumber)
            {
                return this.FirstOrDefault(r => r.DocEntrySBO == docEntry && r.LineNumSBO == lineNumber);
            }
        }

        public partial class PurchaseOrderLineExtensionDataTable
        {
            /// <summary>
            /// This returns the extension row of one purchase order line, keyed by document entry
            /// plus line number. It is null when the line has no extension.
            /// </summary>
            public PurchaseOrderLineExtensionRow FindRowByPurchaseOrderLine(int docEntry, int lineNum)
            {
                return this.FirstOrDefault(r => r.PurchaseOrderDocEntry == docEntry && r.PurchaseOrderLineNum == lineNum);
            }
        }

        public partial class PurchaseQuotationLineExtensionDataTable
        {
            /// <summary>
            /// This is the same pairing for purchase quotation lines. The first match in table
            /// order is returned, or null.
            /// </summary>
            public PurchaseQuotationLineExtensionRow FindRowByPurchaseQuotationLine(int docEntry, int lineNum)
            {
                return this.FirstOrDefault(r => r.PurchaseQuotationDocEntry == docEntry && r.PurchaseQuotationLineNum == lineNum);
            }
        }

        public partial class PurchaseOrderLineMaterialsDataTable
        {
            /// <summary>
            /// A purchase order line extension can list several materials, so the item code narrows
            /// it to one row. The result is null when that material is not listed.
            /// </summary>
            public PurchaseOrderLineMaterialsRow FindRowByPuOLineExtCodeAndItemCode(string lineExtensionCode, string itemCode)
            {
                return this.FirstOrDefault(r => r.PurchaseOrderLineExtensionCode == lineExtensionCode && r.MaterialCode == itemCode);
            }
        }

        public partial class ProductionOrders_LinesDataTable
        {
            /// <summary>The line of the item that comes first after the visual order (the lines are matched in visual order).</summary>
            public ProductionOrders_LinesRow FindFirstRowByItemCodeAfterVisualLineNumber(string itemCode, int visualOrder)
            {
                // The comparison is strictly greater, so the line at visualOrder itself is
                // skipped. For example, with lines of item X at visual orders 2 and 5, visualOrder
                // 2 gives the line at 5, and -1 gives the line at 2. Sorting makes the result
                // independent of table order, and the result is null when no later line has the
                // item.
                return this.Where(r => r.ItemNoSBO == itemCode && r.VisualOrderSBO > visualOrder).OrderBy(r => r.VisualOrderSBO).FirstOrDefault();
            }
        }

        public partial class TimeUnitsDataTable
        {
            /// <summary>
            /// The unit is found by its length, not its code: TimeInSeconds must be exactly 1. The
            /// first such unit is returned, and null when no unit has that length.
            /// </summary>
            public TimeUnitsRow GetSecondsUnit() { return this.FirstOrDefault(r => r.TimeInSeconds == 1m); }
            /// <summary>
            /// One hour is 3600 seconds, so this is the unit whose length is exactly 3600. It is
            /// null when there is none.
            /// </summary>
            public TimeUnitsRow GetHoursUnit() { return this.FirstOrDefault(r => r.TimeInSeconds == 3600m); }
        }

        public partial class PurchaseOrderLineProductsDataTable
        {
            /// <summary>
            /// This returns a new list of every product row of the extension. It is empty when
            /// there are none.
            /// </summary>
            public List<PurchaseOrderLineProductsRow> FindRowsByExtensionCode(string lineExtensionCode) { return this.Where(r => r.PurchaseOrderLineExtensionCode == lineExtensionCode).ToList(); }
        }

        #endregion

        #region PDC bookings and their lines

        public partial class PDCBookingDataTable
        {
            /// <summary>The first row after row (in table order) that has the posting code, or null.</summary>
            public PDCBookingRow FindNextRowByPostingCode(PDCBookingRow row, VVPDCPostingCodeEnum postingCode)
            {
                // The scan starts just after the row's position in Rows. If row is not in the
                // table, IndexOf gives -1, so the scan starts at 0 and covers the whole table.
                for (int i = Rows.IndexOf(row) + 1; i < Rows.Count; i++)
                    if (this[i].PostingCode == postingCode)
                        return this[i];
                // This is reached when no later row has the code, which includes the case where
                // row is the last one.
                return null;
            }

            /// <summary>The last row before row (in table order) that has the posting code, or null.</summary>
            public PDCBookingRow FindPreviousRowByPostingCode(PDCBookingRow row, VVPDCPostingCodeEnum postingCode)
            {
                // The scan walks backward from just before row. If row is not in the table,
                // IndexOf gives -1, the loop starts at -2 and never runs, and the result is null.
                for (int i = Rows.IndexOf(row) - 1; i >= 0; i--)
                    if (this[i].PostingCode == postingCode)
                        return this[i];
                // This is reached when no earlier row has the code, which includes the case where
                // row is the first one.
                return null;
            }
        }

        public partial class PDCBookingRow { public bool IsBinLocationEmpty() { return BinLocation <= 0; } }
        public partial class PDCSerialBatchRow { public bool IsBinLocationEmpty() { return BinLocation <= 0; } }
        public partial class PDCMaterialQuantitiesRow { public bool IsBinLocationEmpty() { return BinLocation <= 0; } }
        public partial class PDCProductQuantitiesRow { public bool IsBinLocationEmpty() { return BinLocation <= 0; } }

        public partial class PDCBinLocationRow
        {
            /// <summary>
            /// Bin locations are numeric entries: zero or any negative value reports empty.
            /// </summary>
            public bool IsBinLocationEmpty() { return BinLocation <= 0; }
            /// <summary>
            /// A serial or batch number that is null, empty or only whitespace reports empty.
            /// </summary>
            public bool IsSerialBatchNoEmpty() { return string.IsNullOrWhiteSpace(SerialBatchNo); }
        }

        public partial class IssueReceiptLineSerialBatchRequestRow { public bool IsBinLocationTransEmpty() { return BinLocationTrans <= 0; } }

        public partial class AttendanceLogRow { public bool IsReasonCodeEmpty() { return string.IsNullOrWhiteSpace(ReasonCode); } }

        #endregion

        #region Capacity segments and allocations

        public partial class ResourceCapacitySegmentRow
        {
            /// <summary>
            /// The start is kept as a separate date and time. The setter splits the value and keeps
            /// only hours and minutes, so setting 08:15:30 stores the date and 08:15.
            /// </summary>
            public DateTime FromDateTimeTrans
            {
                // The date and time are joined into one value, so interval comparisons and
                // duration arithmetic can use plain DateTime.
                get { return BxCoreUtility.JoinDateTimeComposite(DateFrom, TimeFrom); }
                // Seconds and fractions of value are dropped here. Duration is not recomputed, so
                // call RecalculateSegmentDuration after setting.
                set { DateFrom = value.Date; TimeFrom = new BxTime(value.Hour, value.Minute); }
            }

            /// <summary>The end; 00:00 of the next date ends a segment at midnight.</summary>
            public DateTime ToDateTimeTrans
            {
                get { return BxCoreUtility.JoinDateTimeComposite(DateTo, TimeTo); }
                // Setting 00:00 of the following day stores that day's date with time 00:00.
                // Seconds are dropped, as in the start setter.
                set { DateTo = value.Date; TimeTo = new BxTime(value.Hour, value.Minute); }
            }

            /// <summary>
            /// The code is read from the column that matches this segment's own ResourceType.
            /// </summary>
            public string ResourceCodeTrans { get { return ResourceCodeOf(ResourceType, WorkCenterCode, EmployeeResCode, ToolCode, ConstraintCode); } }

            /// <summary>Duration in seconds from the start to the end, e.g. 08:00 to 10:00 gives 7200.</summary>
            public void RecalculateSegmentDuration()
            {
                // Duration is only updated here, not by the setters of the start or end. For
                // example, 23:00 to 00:00 of the next date gives 3600, and an end before the start
                // gives a negative value.
                Duration = (decimal)(ToDateTimeTrans - FromDateTimeTrans).TotalSeconds;
            }

            /// <summary>
            /// Two segments can be joined into one when they belong to the same resource, are both free (no allocation)
            /// and have the same capacity: productive/overtime/unlimited flags, amounts and productive ratio.
            /// </summary>
            public bool IsMergeable(ResourceCapacitySegmentRow other)
            {
                // All four code columns are compared, not only the one of the type, so both
                // segments must agree on every resource column. Times are not checked here, so the
                // caller must decide whether the two segments are adjacent. Swapping this and
                // other gives the same result.
                return other != null && other.ResourceType == ResourceType
                    && other.WorkCenterCode == WorkCenterCode && other.EmployeeResCode == EmployeeResCode
                    && other.ToolCode == ToolCode && other.ConstraintCode == ConstraintCode
                    && IsFree && other.IsFree && BxCoreUtility.IsEmpty(ResourceAllocationCode) && BxCoreUtility.IsEmpty(other.ResourceAllocationCode)
                    && other.IsProductive == IsProductive && other.IsOvertime == IsOvertime && other.IsUnlimited == IsUnlimited
                    && other.Amount == Amount && other.MaxAmount == MaxAmount && other.ProductiveRatio == ProductiveRatio;
            }
        }

        public partial class ResourceCapacitySegmentDataTable
        {
            /// <summary>
            /// This requires exact equality of both ends, not overlap. A segment 08:00–10:00 is not
            /// found by 08:00–09:00.
            /// </summary>
            public ResourceCapacitySegmentRow FindRowByResourceAndEqualingDates(VVOperationResourceTypeEnum resourceType, string resourceCode, DateTime fromDateTime, DateTime toDateTime)
            {
                // The code is read through the column of the requested type rather than the row's
                // own ResourceType. A row therefore matches whenever that column holds
                // resourceCode.
                return this.FirstOrDefault(r => ResourceCodeOf(resourceType, r.WorkCenterCode, r.EmployeeResCode, r.ToolCode, r.ConstraintCode) == resourceCode
                    && r.FromDateTimeTrans == fromDateTime && r.ToDateTimeTrans == toDateTime);
            }
        }

        public partial class ResourceAllocationRow
        {
            /// <summary>
            /// Unlike the segment, the allocation's start is read-only; it is changed through
            /// DateFrom and TimeFrom.
            /// </summary>
            public DateTime FromDateTimeTrans { get { return BxCoreUtility.JoinDateTimeComposite(DateFrom, TimeFrom); } }

            /// <summary>
            /// The end is read-only and joined the same way as the start.
            /// </summary>
            public DateTime ToDateTimeTrans { get { return BxCoreUtility.JoinDateTimeComposite(DateTo, TimeTo); } }

            /// <summary>
            /// The code comes from the column of this allocation's own ResourceType.
            /// </summary>
            public string ResourceCodeTrans { get { return ResourceCodeOf(ResourceType, WorkCenterCode, EmployeeResCode, ToolCode, ConstraintCode); } }
        }

        public partial class ResourceAllocationDataTable
        {
            /// <summary>
            /// This returns the first allocation with the code, or null.
            /// </summary>
            public ResourceAllocationRow FindByCode(string code) { return this.FirstOrDefault(r => r.Code == code); }

            /// <summary>The allocations of a resource, found by the code column of its type.</summary>
            public List<ResourceAllocationRow> FindRowsByResource(VVOperationResourceTypeEnum resourceType, string resourceCode)
            {
                // The code column is chosen by the requested type, and the row's own type is not
                // compared. The result is a new list, empty when nothing matches.
                return this.Where(r => ResourceCodeOf(resourceType, r.WorkCenterCode, r.EmployeeResCode, r.ToolCode, r.ConstraintCode) == resourceCode).ToList();
            }

            /// <summary>The allocations of a resource that overlap the time from..to (touching ends do not count).</summary>
            public List<ResourceAllocationRow> FindRowsByResourceAndIncludingDates(VVOperationResourceTypeEnum resourceType, string resourceCode, DateTime fromDateTime, DateTime toDateTime)
            {
                // Both comparisons are strict. An allocation 10:00–12:00 is excluded for the
                // window 12:00–14:00, but included for 11:00–13:00.
                return FindRowsByResource(resourceType, resourceCode).Where(r => r.FromDateTimeTrans < toDateTime && r.ToDateTimeTrans > fromDateTime).ToList();
            }

            /// <summary>The allocations of a resource that lie entirely within the time from..to.</summary>
            public List<ResourceAllocationRow> FindRowsByResourceAndWithinDates(VVOperationResourceTypeEnum resourceType, string resourceCode, DateTime fromDateTime, DateTime toDateTime)
            {
                // Both ends are inclusive. An allocation 10:00–12:00 is returned for the window
                // 10:00–12:00 but not for 10:30–12:00. Each such allocation of positive length
                // also appears in the overlap search.
                return FindRowsByResource(resourceType, resourceCode).Where(r => r.FromDateTimeTrans >= fromDateTime && r.ToDateTimeTrans <= toDateTime).ToList();
            }
        }

        #endregion

        #region Navigation properties (filled by the queries that read the children)

        public partial class GoodsIssueRow { public GoodsIssueLinesDataTable Lines { get; set; } }
        public partial class GoodsReceiptRow { public GoodsReceiptLinesDataTable Lines { get; set; } }
        public partial class JournalEntryRow { public JournalEntryLinesDataTable Lines { get; set; } }
        public partial class MaCCCostSchemaRow { public MaCCCostSchemaLineDataTable Lines { get; set; } }
        public partial class PurchaseOrdersRow { public PurchaseOrders_LinesDataTable Lines { get; set; } }
        public partial class SalesOrdersRow { public SalesOrders_LinesDataTable Lines { get; set; } }
        public partial class RecipeRow { public RecipeLinesDataTable RecipeLines { get; set; } }
        public partial class MissingCapacityReportRow { public MissingCapacityInfoDataTable MissingCapacityInfoLines { get; set; } }
        public partial class ProductTrees_LinesRow { public ProductTreeOperationRow Operation { get; set; } }
        public partial class ProductionOrdersRow { public List<BxPPSDataObjectSet.ProductionOrders_LinesObjectRow> ProductionOrders_Lines { get; set; } }

        public partial class ManufacturingOperationRow
        {
            /// <summary>
            /// These are plain properties, not columns of the table. They are null on every row
            /// until a query assigns them.
            /// </summary>
            public ManufacturingOperationParametersDataTable Parameters { get; set; }
            /// <summary>
            /// The requirements are null until assigned, and are separate from any rows of the same
            /// table elsewhere in the set.
            /// </summary>
            public OperationResourceRequirementsDataTable ResourceRequirements { get; set; }
        }

        public partial class ProductTreeOperationRow
        {
            /// <summary>
            /// This holds the operation's requirements once a query has read them, and is null
            /// before that.
            /// </summary>
            public ProductTreeOperationResourceRequirementsDataTable ResourceRequirements { get; set; }
            /// <summary>
            /// The suppliers are null until assigned, in the same way as the requirements.
            /// </summary>
            public ProductTreeOperationSuppliersDataTable Suppliers { get; set; }
        }

        public partial class ProductionOrderOperationRow
        {
            /// <summary>
            /// The operation's cost amounts are null until a query assigns them.
            /// </summary>
            public MaCCCostAmountDataTable CostAmounts { get; set; }
            /// <summary>
            /// The parameters are null until assigned.
            /// </summary>
            public ProductionOrderOperationParametersDataTable Parameters { get; set; }
            /// <summary>
            /// The resource requirements are null until assigned.
            /// </summary>
            public ProductionOrderOperationResourceRequirementsDataTable ResourceRequirements { get; set; }
            /// <summary>
            /// The suppliers are null until assigned.
            /// </summary>
            public ProductionOrderOperationSuppliersDataTable Suppliers { get; set; }
        }

        #endregion

        #region Nested enums and the rest

        public partial class MaCCCostAmountRow
        {
            /// <summary>The kind of object a cost amount belongs to (the code spells each kind several ways: one value).</summary>
            public enum ParentEnum
            {
                /// <summary>
                /// Each alias takes its kind's value, so every spelling parses to the same value.
                /// ToString of a value shared by several names may return any one of them, so
                /// compare values, not names.
                /// </summary>
                ProductTree, ProductTrees = ProductTree, PRODUCT_TREE = ProductTree,
                /// <summary>
                /// ProductTreeOperation has no explicit value and takes the previous member's value
                /// plus one, which is 1. Inserting a member earlier shifts every later implicit
                /// value.
                /// </summary>
                ProductTreeOperation, ProductTreeOperationRow = ProductTreeOperation, PRODUCT_TREE_OPERATION = ProductTreeOperation,
                /// <summary>
                /// ProductionOrder is 2, and PRODUCTION_ORDER is the same value.
                /// </summary>
                ProductionOrder, PRODUCTION_ORDER = ProductionOrder,
                /// <summary>
                /// ProdOrderOperation is 3, and both upper-case spellings share it.
                /// </summary>
                ProdOrderOperation, PRODORD_OPER = ProdOrderOperation, PRODUCTION_ORDER_OPERATION = ProdOrderOperation,
                /// <summary>
                /// ManufacturingOperation is 4, and the misspelled and upper-case names are aliases
                /// of it.
                /// </summary>
                ManufacturingOperation, MaufacturingOperation = ManufacturingOperation, MANUFACTURING_OPERATION = ManufacturingOperation,
                /// <summary>
                /// WorkCenter is 5, ProfitCenter 6 and ResourceFeature 7, each with its upper-case
                /// alias.
                /// </summary>
                WorkCenter, WORK_CENTER = WorkCenter, ProfitCenter, PROFIT_CENTER = ProfitCenter, ResourceFeature, RESOURCE_FEATURE = ResourceFeature
            }
        }

        public partial class ProductionOrdersRow
        {
            /// <summary>Which date of a production order is meant.</summary>
            public enum DateTypeEnum { OrderDate, StartDate, DueDate, BeginDate, AgreedDate, RegisterDate }
        }

        public partial class MaCCCalculatedObjectLineRow
        {
            /// <summary>Gives a new row its Code and Name (the temporary code), which a stored row must have.</summary>
            public void DoInitializationToWorkAroundTheADONETInsanity(string tempCode)
            {
                // Code and Name both receive the same temporary code, so a new row is not left
                // without these values.
                Code = tempCode;
                Name = tempCode;
            }
        }

        #endregion
    }
}
