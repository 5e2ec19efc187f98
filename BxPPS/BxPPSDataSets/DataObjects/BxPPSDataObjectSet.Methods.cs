// The data objects' own rules: the MaCC schema interfaces, the finders of the object lists, the list indexes.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;

namespace BxPPSDataSets.DataObjects
{
    public partial class BxPPSDataObjectSet
    {
        /// <summary>A cost or price schema as the schema calculator reads it: numbered lines.</summary>
        public interface IMaCCSchemaRow
        {
            /// <summary>
            /// Both implementations return 0 when their Lines list is null. A caller can therefore
            /// loop from 0 to LineCount - 1 without checking for a missing list; with 3 lines the
            /// valid indexes are 0, 1 and 2.
            /// </summary>
            int LineCount { get; }
            /// <summary>
            /// Reads the Lines list directly by position, so an index outside 0..LineCount - 1
            /// throws from List indexing.
            /// </summary>
            IMaCCSchemaLineRow Line(int index);
        }

        /// <summary>A schema line as the schema calculator reads it.</summary>
        public interface IMaCCSchemaLineRow
        {
            /// <summary>
            /// MaCCCostSchemaLineObjectRow and MaCCPriceSchemaLineObjectRow each supply LineID,
            /// Formula and Value through their own properties of these names, so the calculator
            /// reads both kinds of schema the same way.
            /// </summary>
            string LineID { get; }
            string Formula { get; }
            decimal Value { get; }
        }

        /// <summary>Code and Name of a new object: a temporary code ('#' first, replaced on saving) or a real one.</summary>
        public static void SetCodeAndName<TRow>(BxDataObjectRow<TRow> row, int number, bool isTemporary) where TRow : DataRow
        {
            // A temporary code gets a leading '#': number 7 gives "#7", or "7" when not temporary.
            // The invariant culture keeps the text free of culture-specific formatting.
            string code = (isTemporary ? "#" : "") + number.ToString(CultureInfo.InvariantCulture);
            // Code and Name are looked up by name on the object's runtime type, so the object
            // needs public settable string properties with exactly these names. Both get the same
            // text.
            row.GetType().GetProperty("Code").SetValue(row, code);
            row.GetType().GetProperty("Name").SetValue(row, code);
        }

        public partial class MaCCCostSchemaObjectRow
        {
            /// <summary>
            /// Lines is filled from the schema's child table by LoadFromDataRowWithAllProperties
            /// when the row exposes one; until then it is null and counts as no lines.
            /// </summary>
            public int LineCount { get { return Lines == null ? 0 : Lines.Count; } }

            public IMaCCSchemaLineRow Line(int index) { return Lines[index]; }
        }

        public partial class MaCCPriceSchemaObjectRow
        {
            public int LineCount { get { return Lines == null ? 0 : Lines.Count; } }

            public IMaCCSchemaLineRow Line(int index) { return Lines[index]; }
        }

        public partial class MaCCCalculatedObjectObjectList
        {
            /// <summary>Position in the list by item code (kept by the calculator).</summary>
            public Dictionary<string, int> Dictionary { get; } = new Dictionary<string, int>();
        }

        public partial class MaCCCalculatedCostTypeOfObjectLineObjectList
        {
            /// <summary>Position in the list by cost type (kept by the calculator).</summary>
            public Dictionary<string, int> Dictionary { get; } = new Dictionary<string, int>();
        }

        public partial class MaCCCostTypeObjectList
        {
            /// <summary>
            /// Appends to what the list already holds, so loading twice without clearing lists each
            /// cost type twice. Rows in the Deleted state are skipped.
            /// </summary>
            public void LoadFromDataTable(DataTable table) { LoadFromDataTableWithAllProperties(table); }
        }

        public partial class ProductTreeOperationObjectRow
        {
            /// <summary>The operation as the BoM checks read it: in-house quantity, outsourcing, operation quantity.</summary>
            public static explicit operator BxPPSDataSet.BoMOrProdOrderOperationRow(ProductTreeOperationObjectRow operation)
            {
                // NewRow on a throwaway table only builds a typed row with that table's columns.
                // The row is never added, so it stays Detached and carries just the three values
                // set below.
                var row = (BxPPSDataSet.BoMOrProdOrderOperationRow)new BxPPSDataSet.BoMOrProdOrderOperationDataTable().NewRow();
                row.InHouseQuantity = operation.InHouseQuantity;
                row.IsOutsourced = operation.IsOutsourced;
                row.OperationQuantity = operation.OperationQuantity;
                return row;
            }
        }

        public partial class ProductTreeOperationObjectList
        {
            /// <summary>
            /// List.Find returns the first object whose Code equals the text exactly (ordinal,
            /// case-sensitive), or null when none does.
            /// </summary>
            public ProductTreeOperationObjectRow FindByCode(string code) { return Find(o => o.Code == code); }
        }

        public partial class ProductTreeOperationResourceRequirementsObjectList
        {
            public ProductTreeOperationResourceRequirementsObjectRow FindByCode(string code) { return Find(o => o.Code == code); }

            /// <summary>
            /// The new list holds the same objects, not copies, so changing one through the result
            /// changes it here too. No match gives an empty list, not null.
            /// </summary>
            public ProductTreeOperationResourceRequirementsObjectList FindRowsByResourceType(BxPPSDataSet.VVOperationResourceTypeEnum resourceType)
            {
                var result = new ProductTreeOperationResourceRequirementsObjectList();
                result.AddRange(FindAll(o => o.ResourceType == resourceType));
                return result;
            }
        }

        public partial class ProductTreesObjectList
        {
            /// <summary>The tree of an item (a tree's code is its item code).</summary>
            public ProductTreesObjectRow FindByCode(string treeCode) { return Find(o => SameItem(o.TreeCodeSBO, treeCode)); }
        }

        public partial class ProductTrees_LinesObjectList
        {
            public ProductTrees_LinesObjectRow FindRowByBxID(string bxID) { return Find(o => o.BxID == bxID); }

            public ProductTrees_LinesObjectRow FindRowByProductCodeAndLineNumber(string productCode, int lineNumber)
            {
                return Find(o => SameItem(o.ParentItemSBO, productCode) && o.LineNumberSBO == lineNumber);
            }

            public ProductTrees_LinesObjectRow FindRowByProductCodeAndItemCodeAndLineNumber(string productCode, string itemCode, int lineNumber)
            {
                // Both item codes ignore case; the first line in list order that matches all three
                // values is returned.
                return Find(o => SameItem(o.ParentItemSBO, productCode) && SameItem(o.ItemCodeSBO, itemCode) && o.LineNumberSBO == lineNumber);
            }
        }

        public partial class ProductionOrderOperationObjectList
        {
            public ProductionOrderOperationObjectRow FindByCode(string code) { return Find(o => o.Code == code); }
        }

        public partial class ProductionOrderOperationResourceRequirementsObjectList
        {
            public ProductionOrderOperationResourceRequirementsObjectRow FindFirstRowByOperationIDAndResourceType(string operationID, BxPPSDataSet.VVOperationResourceTypeEnum resourceType)
            {
                // Only the first match in list order is returned; further requirements of the same
                // operation and type are reached through FindRowsByResourceType.
                return Find(o => o.ProductionOrderOperationID == operationID && o.ResourceType == resourceType);
            }

            public ProductionOrderOperationResourceRequirementsObjectList FindRowsByResourceType(BxPPSDataSet.VVOperationResourceTypeEnum resourceType)
            {
                var result = new ProductionOrderOperationResourceRequirementsObjectList();
                result.AddRange(FindAll(o => o.ResourceType == resourceType));
                return result;
            }
        }

        public partial class ProductionOrdersObjectList
        {
            public ProductionOrdersObjectRow FindByDocEntry(int docEntry) { return Find(o => o.AbsoluteEntrySBO == docEntry); }
        }

        public partial class ProductionOrders_LinesObjectList
        {
            public ProductionOrders_LinesObjectRow FindRowByBxID(string bxID) { return Find(o => o.BxID == bxID); }

            public ProductionOrders_LinesObjectRow FindRowByDocEntryAndLineNum(int docEntry, int lineNumber)
            {
                return Find(o => o.DocumentAbsoluteEntrySBO == docEntry && o.LineNumberSBO == lineNumber);
            }
        }

        /// <summary>Item codes compare as the database does: without regard to case.</summary>
        private static bool SameItem(string a, string b)
        {
            // Ordinal comparison ignoring case: "A100" and "a100" are equal, two nulls are equal,
            // and null never equals a non-null code.
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }
    }
}
