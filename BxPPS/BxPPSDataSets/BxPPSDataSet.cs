// The typed DataSet of the production-planning add-on: the set, nested helper types, interface tables.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BxLibCore;

namespace BxPPSDataSets
{
    public partial class BxPPSDataSet : DataSet
    {
        /// <summary>The set whose tables give the column metadata (Me.Table.XColumn) to every query.</summary>
        public static readonly BxPPSDataSet Me = new BxPPSDataSet();

        public static void ClearDisposeNullDataTable(DataTable table)
        {
            if (table == null)
                return;
            table.Clear();
            table.Dispose();
        }

        #region Interface tables

        /// <summary>A resource table: work centers, employee resources, tools, constraints (a DataTable the code copies and casts).</summary>
        public abstract class IResourceDataTable : DataTable
        {
            public abstract DataColumn CodeColumn { get; }
            public abstract DataColumn ShiftModelColumn { get; }
            public int Count { get { return Rows.Count; } }
        }

        /// <summary>The typed base of the four resource tables.</summary>
        public abstract class BxResourceTable<TRow> : IResourceDataTable, IEnumerable<TRow> where TRow : DataRow
        {
            protected BxResourceTable(string tableName)
            {
                TableName = tableName;
            }

            protected void AddColumn(string columnName, Type dataType)
            {
                Columns.Add(columnName, dataType);
            }

            public TRow this[int index] { get { return (TRow)Rows[index]; } }

            protected override Type GetRowType() { return typeof(TRow); }

            public IEnumerator<TRow> GetEnumerator() { return Rows.Cast<TRow>().GetEnumerator(); }

            IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        }

        public interface IResourceRow
        {
            string Code { get; }
            string Name { get; }
            string ShiftModel { get; }
            DateTime FirstCapacityDate { get; set; }
            DateTime LastCapacityDate { get; set; }
            bool IsUnlimited { get; }
            decimal Quantity { get; }
            VVOperationResourceTypeEnum ResourceType { get; }
        }

        /// <summary>The features of a resource table: Resource is the column of the resource code.</summary>
        public interface IResourceFeatureDataTable
        {
            DataColumn FeatureColumn { get; }
            DataColumn ResourceColumn { get; }
        }

        public interface IResourceFeatureRow
        {
        }

        /// <summary>Lines of a sales document (orders, quotations).</summary>
        public interface ISales_LinesDataTable
        {
            DataRowCollection Rows { get; }
        }

        public interface ISales_LinesRow
        {
            int DocEntrySBO { get; }
        }

        #endregion

        #region Nested types

        /// <summary>One line of a BoM or production-order matrix, cached for the milestone and row-type checks.</summary>
        public class BoMOrProdOrderMatrixLineCache
        {
            public int Row { get; set; }
            public string ItemCode { get; set; }
            public decimal BaseQuantity { get; set; }
            public VVBOMRowTypeEnum RowType { get; set; }
            public VVMilestoneTypeEnum MilestoneType { get; set; }
            public string MilestoneGroup { get; set; }
            public string ObjEntry { get; set; }
            public VVIssueMethodEnum IssueMethod { get; set; }

            public BoMOrProdOrderMatrixLineCache(int row, string itemCode, decimal baseQuantity, VVBOMRowTypeEnum rowType, VVMilestoneTypeEnum milestoneType, string objEntry)
                : this(row, itemCode, baseQuantity, rowType, milestoneType, null, objEntry)
            {
            }

            public BoMOrProdOrderMatrixLineCache(int row, string itemCode, decimal baseQuantity, VVBOMRowTypeEnum rowType, VVMilestoneTypeEnum milestoneType, string milestoneGroup, string objEntry)
            {
                Row = row;
                ItemCode = itemCode;
                BaseQuantity = baseQuantity;
                RowType = rowType;
                MilestoneType = milestoneType;
                MilestoneGroup = milestoneGroup;
                ObjEntry = objEntry;
            }
        }

        #endregion
    }
}
