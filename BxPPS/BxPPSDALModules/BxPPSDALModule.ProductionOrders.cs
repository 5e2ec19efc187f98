// The data-access module, production orders: the orders (OWOR) and their lines (WOR1), the add-on's operations of the
// orders with their resource requirements and suppliers, and the allocation dates of an order.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BxDALforADONET;
using BxDALInterfaces;
using BxLibCore;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;

namespace BxPPSDALModules
{
	public partial class BxPPSDALModule
	{
		#region Production: shared helpers

		/// <summary>The rows of a typed table as data objects.</summary>
		private static TList ProductionObjects<TList>(DataTable table) where TList : IBxDataObjectList, new()
		{
			TList list = new TList();
			list.LoadFromDataTableWithAllProperties(table);
			return list;
		}

		/// <summary>The first object of a query, or null.</summary>
		private static T ProductionFirst<T>(List<T> list) where T : class
		{
			return list.Count > 0 ? list[0] : null;
		}

		/// <summary>
		/// A transient column of a query on column's table: ", (SELECT S.value FROM value's table S WHERE S.key = "table"."column") AS "alias"".
		/// </summary>
		private static string ProductionLookup(DataColumn value, DataColumn key, DataColumn column, DataColumn alias)
		{
			return ", (SELECT S." + value.DBColumnName() + " FROM " + value.Table.QDBTableName() + " S WHERE S." + key.DBColumnName()
				+ " = " + column.QDBColumnName() + ") AS \"" + alias.DBColumnName() + "\"";
		}

		/// <summary>The statement SELECT "table".*, lookups FROM "table" [WHERE filter]; the caller's filter names the table's columns.</summary>
		private static string ProductionSelect(DataTable table, string lookups, string filter)
		{
			return "SELECT " + table.QDBTableName() + ".*" + lookups + " FROM " + table.QDBTableName() + (string.IsNullOrWhiteSpace(filter) ? "" : " WHERE " + filter);
		}

		/// <summary>Runs an UPDATE or DELETE in either kind of transaction.</summary>
		private static void ProductionExecute(BxIDALTransaction tx, string sql)
		{
			using (tx.GetRecordset(sql))
			{
			}
		}

		#endregion

		#region Production orders (header/lines)

		/// <summary>The orders with the name of their product.</summary>
		public BxPPSDataObjectSet.ProductionOrdersObjectList ProdOrderQueryTable(BxIDALTransaction tx, string filter, string orderBy = null)
		{
			BxPPSDataSet.ProductionOrdersDataTable po = BxPPSDataSet.Me.ProductionOrders;
			BxPPSDataSet.ItemsDataTable items = BxPPSDataSet.Me.Items;
			string sql = ProductionSelect(po, ProductionLookup(items.ItemNameSBOColumn, items.ItemCodeSBOColumn, po.ItemNoSBOColumn, po.ItemNameTransColumn), filter);
			return ProductionObjects<BxPPSDataObjectSet.ProductionOrdersObjectList>(tx.QueryDataTable<BxPPSDataSet.ProductionOrdersDataTable>(sql, orderBy));
		}

		/// <summary>The first order of the filter, or null.</summary>
		public BxPPSDataObjectSet.ProductionOrdersObjectRow ProdOrderQuery(BxIDALTransaction tx, string filter, string orderBy = null)
		{
			return ProductionFirst(ProdOrderQueryTable(tx, filter, orderBy));
		}

		/// <summary>
		/// Order lines; fillTransientFields adds the item name, the order's document number and the planned in-house quantity, withResources the
		/// operation of each operation line (its Code is the line's BxID) with its resource requirements and suppliers.
		/// </summary>
		public BxPPSDataObjectSet.ProductionOrders_LinesObjectList ProdOrderLinesQuery(BxIDALTransaction tx, string filter, string orderBy, bool fillTransientFields, bool withResources)
		{
			BxPPSDataSet.ProductionOrders_LinesDataTable table = fillTransientFields
				? tx.QueryDataTable<BxPPSDataSet.ProductionOrders_LinesDataTable>(ProdOrderLinesSelect(filter), orderBy)
				: tx.QueryDataTable<BxPPSDataSet.ProductionOrders_LinesDataTable>(filter, orderBy);
			BxPPSDataObjectSet.ProductionOrders_LinesObjectList lines = ProductionObjects<BxPPSDataObjectSet.ProductionOrders_LinesObjectList>(table);
			if (withResources)
				ProdOrderLinesLoadOperations(tx, lines);
			return lines;
		}

		public BxPPSDataObjectSet.ProductionOrders_LinesObjectList ProdOrderLinesQuery(BxIDALTransaction tx, string filter, string orderBy = null)
		{
			return ProdOrderLinesQuery(tx, filter, orderBy, true, false);
		}

		/// <summary>The lines given as (DocEntry, LineNum) pairs, with their transient fields; none for an empty list.</summary>
		public BxPPSDataSet.ProductionOrders_LinesDataTable ProdOrderLinesQuery(BxIDALTransaction tx, List<KeyValuePair<int, int>> docEntriesAndLines)
		{
			BxPPSDataSet.ProductionOrders_LinesDataTable lines = BxPPSDataSet.Me.ProductionOrders_Lines;
			string filter = docEntriesAndLines.Count == 0 ? "1 = 0" : string.Join(" OR ", docEntriesAndLines.Distinct().Select(p =>
				"(" + lines.DocEntryColumn.ClauseEQ(p.Key) + " AND " + lines.LineNumberSBOColumn.ClauseEQ(p.Value) + ")"));
			return tx.QueryDataTable<BxPPSDataSet.ProductionOrders_LinesDataTable>(ProdOrderLinesSelect(filter), lines.DocEntryColumn.QDBColumnName() + ", " + lines.VisOrderColumn.QDBColumnName());
		}

		public BxPPSDataObjectSet.ProductionOrders_LinesObjectList ProdOrderLinesQueryByBxIDs(BxIDALTransaction tx, List<string> bxIDs, bool withResources = false)
		{
			BxPPSDataSet.ProductionOrders_LinesDataTable lines = BxPPSDataSet.Me.ProductionOrders_Lines;
			return ProdOrderLinesQuery(tx, lines.BxIDColumn.ClauseIN(bxIDs), lines.VisOrderColumn.QDBColumnName(), true, withResources);
		}

		/// <summary>The first line of the filter, or null.</summary>
		public BxPPSDataObjectSet.ProductionOrders_LinesObjectRow ProdOrderLineQuery(BxIDALTransaction tx, string filter, string orderBy = null)
		{
			return ProductionFirst(ProdOrderLinesQuery(tx, filter, orderBy));
		}

		/// <summary>The operation line of the order that comes last (visual order), or null when it has no operations.</summary>
		public BxPPSDataObjectSet.ProductionOrders_LinesObjectRow ProdOrderLineGetLastOperationForDocEntry(BxIDALTransaction tx, int docEntry)
		{
			BxPPSDataSet.ProductionOrders_LinesDataTable lines = BxPPSDataSet.Me.ProductionOrders_Lines;
			BxPPSDataSet.ProductionOrderOperationDataTable ops = BxPPSDataSet.Me.ProductionOrderOperation;
			string filter = lines.DocEntryColumn.ClauseEQ(docEntry) + " AND " + lines.BxIDColumn.QDBColumnName() + " IN (SELECT " + ops.CodeColumn.QDBColumnName()
				+ " FROM " + ops.QDBTableName() + " WHERE " + ops.ProductionOrderDocEntryColumn.ClauseEQ(docEntry) + ")";
			return ProdOrderLineQuery(tx, filter, lines.VisOrderColumn.QDBColumnName() + " DESC, " + lines.LineNumberSBOColumn.QDBColumnName() + " DESC");
		}

		/// <summary>
		/// The material lines still to be issued (planned above issued quantity) of the planned and released orders, by
		/// item and due date; the report takes no further filters.
		/// </summary>
		public BxPPSDataObjectSet.ProductionOrders_LinesObjectList ProdOrderLinesDataQueryForMaterialRequirementsReport(BxIDALTransaction tx, BxPPSDataSet.QueryParameters parameters)
		{
			BxPPSDataSet.ProductionOrders_LinesDataTable lines = BxPPSDataSet.Me.ProductionOrders_Lines;
			BxPPSDataSet.ProductionOrdersDataTable po = BxPPSDataSet.Me.ProductionOrders;
			string filter = lines.RowTypeColumn.ClauseIN(new[] { BxPPSDataSet.VVBOMRowTypeEnum.Material, BxPPSDataSet.VVBOMRowTypeEnum.Manual_Material })
				+ " AND COALESCE(" + lines.PlannedQuantitySBOColumn.QDBColumnName() + ", 0) - COALESCE(" + lines.IssuedQuantitySBOColumn.QDBColumnName() + ", 0) > 0"
				+ " AND " + lines.DocEntryColumn.QDBColumnName() + " IN (SELECT " + po.DocEntryColumn.QDBColumnName() + " FROM " + po.QDBTableName()
				+ " WHERE " + po.StatusColumn.ClauseIN(new[] { "P", "R" }) + ")";
			return ProdOrderLinesQuery(tx, filter, lines.ItemCodeColumn.QDBColumnName() + ", " + lines.DueDateColumn.QDBColumnName() + ", " + lines.DocEntryColumn.QDBColumnName());
		}

		/// <summary>The project of the order, or null.</summary>
		public string ProdOrderProjectCode(BxIDALTransaction tx, int docEntry)
		{
			BxPPSDataSet.ProductionOrdersDataTable po = BxPPSDataSet.Me.ProductionOrders;
			using (TxISQLRecordset rs = tx.GetRecordset("SELECT \"Project\" FROM " + po.QDBTableName() + " WHERE " + po.DocEntryColumn.ClauseEQ(docEntry)))
				return rs.EoF ? null : rs.GetFieldString("Project");
		}

		/// <summary>Start (date and time) of the order's earliest resource allocation; NULL_Date when it has none.</summary>
		public DateTime ProdOrderGetFirstAllocationDate(BxIDALTransaction tx, int docNum)
		{
			BxPPSDataSet.ResourceAllocationDataTable ra = BxPPSDataSet.Me.ResourceAllocation;
			return ProdOrderAllocationDate(tx, docNum, ra.DateFromColumn, ra.TimeFromColumn, "");
		}

		/// <summary>End (date and time) of the order's latest resource allocation; NULL_Date when it has none.</summary>
		public DateTime ProdOrderGetLastAllocationDate(BxIDALTransaction tx, int docNum)
		{
			BxPPSDataSet.ResourceAllocationDataTable ra = BxPPSDataSet.Me.ResourceAllocation;
			return ProdOrderAllocationDate(tx, docNum, ra.DateToColumn, ra.TimeToColumn, " DESC");
		}

		private static DateTime ProdOrderAllocationDate(BxIDALTransaction tx, int docNum, DataColumn date, DataColumn time, string direction)
		{
			BxPPSDataSet.ResourceAllocationDataTable ra = BxPPSDataSet.Me.ResourceAllocation;
			string sql = "SELECT " + date.QDBColumnName() + " AS \"D\", COALESCE(" + time.QDBColumnName() + ", 0) AS \"T\" FROM " + ra.QDBTableName()
				+ " WHERE " + ra.ProductionOrderDocNumColumn.ClauseEQ(docNum) + " AND " + date.QDBColumnName() + " IS NOT NULL"
				+ " ORDER BY " + date.QDBColumnName() + direction + ", 2" + direction + " LIMIT 1";
			using (TxISQLRecordset rs = tx.GetRecordset(sql))
				return rs.EoF ? BxCoreUtility.NULL_Date : BxCoreUtility.JoinDateTimeComposite(rs.GetFieldDate("D"), new BxTime(rs.GetFieldInt("T")));
		}

		/// <summary>Writes the completed, completed outsourced and rejected quantities of one line.</summary>
		public void ProdOrderLineRowUpdateCompletedAndRejectedQuantities(BxIADONETTransaction tx, BxPPSDataSet.ProductionOrders_LinesRow line)
		{
			BxPPSDataSet.ProductionOrders_LinesDataTable lines = BxPPSDataSet.Me.ProductionOrders_Lines;
			string sql = "UPDATE " + lines.QDBTableName() + " SET " + lines.Columns["U_BXPCompletedQuantity"].QDBColumnName() + " = @completed, "
				+ lines.CompletedOutsourcedQuantityColumn.QDBColumnName() + " = @outsourced, " + lines.Columns["U_BXPRejectedQuantity"].QDBColumnName() + " = @rejected"
				+ " WHERE " + lines.DocEntryColumn.QDBColumnName() + " = @docEntry AND " + lines.LineNumberSBOColumn.QDBColumnName() + " = @lineNum";
			using (BxSqlCommand cmd = new BxSqlCommand(sql, tx))
			{
				cmd.Parameters.Add("@completed", line.CompletedQuantity, ParameterDirection.Input);
				cmd.Parameters.Add("@outsourced", line.CompletedOutsourcedQuantity, ParameterDirection.Input);
				cmd.Parameters.Add("@rejected", line.RejectedQuantity, ParameterDirection.Input);
				cmd.Parameters.Add("@docEntry", line.DocumentAbsoluteEntrySBO, ParameterDirection.Input);
				cmd.Parameters.Add("@lineNum", line.LineNumberSBO, ParameterDirection.Input);
				cmd.ExecuteNonQuery();
			}
		}

		/// <summary>Writes the completed and rejected quantities (in-house and outsourced) of the lines, in the DI transaction.</summary>
		public void ProdOrderLineUpdateCompletedAndRejectedQuantities(BxISBODITransaction tx, BxPPSDataObjectSet.ProductionOrders_LinesObjectList lines)
		{
			BxPPSDataSet.ProductionOrders_LinesDataTable t = BxPPSDataSet.Me.ProductionOrders_Lines;
			foreach (BxPPSDataObjectSet.ProductionOrders_LinesObjectRow line in lines)
				ProductionExecute(tx, "UPDATE " + t.QDBTableName() + " SET " + t.Columns["U_BXPCompletedQuantity"].ClauseEQForUpdate(line.CompletedQuantity)
					+ ", " + t.CompletedOutsourcedQuantityColumn.ClauseEQForUpdate(line.CompletedOutsourcedQuantity)
					+ ", " + t.Columns["U_BXPRejectedQuantity"].ClauseEQForUpdate(line.RejectedQuantity)
					+ ", " + t.RejectedOutsourcedQuantityColumn.ClauseEQForUpdate(line.RejectedOutsourcedQuantity)
					+ " WHERE " + t.DocEntryColumn.ClauseEQ(line.DocumentAbsoluteEntrySBO) + " AND " + t.LineNumberSBOColumn.ClauseEQ(line.LineNumberSBO));
		}

		/// <summary>Writes the order's completed and rejected outsourced quantities, in the DI transaction.</summary>
		public void ProdOrderUpdateCompletedAndRejectedOutsourcedQuantity(BxISBODITransaction tx, BxPPSDataObjectSet.ProductionOrdersObjectRow prodOrder)
		{
			BxPPSDataSet.ProductionOrdersDataTable po = BxPPSDataSet.Me.ProductionOrders;
			ProductionExecute(tx, "UPDATE " + po.QDBTableName() + " SET " + po.CompletedOutsourcedQuantityColumn.ClauseEQForUpdate(prodOrder.CompletedOutsourcedQuantity)
				+ ", " + po.RejectedOutsourcedQuantityColumn.ClauseEQForUpdate(prodOrder.RejectedOutsourcedQuantity)
				+ " WHERE " + po.DocEntryColumn.ClauseEQ(prodOrder.AbsoluteEntrySBO));
		}

		/// <summary>
		/// Writes the add-on fields of the order and of its lines (the SAP fields belong to the DI API); values the
		/// objects do not carry stay as stored. A line that is not stored is an error: with errors given it is recorded
		/// there (line number -> (DocEntry, message)) and the other lines are written, else it throws. With
		/// newOperations the operations of the lines are inserted as new, with their resource requirements and suppliers.
		/// </summary>
		public void ProdOrderUpdateProdOrderAndLines(BxIADONETTransaction tx, BxPPSDataObjectSet.ProductionOrdersObjectRow prodOrder, bool newOperations, BxDictionary<int, KeyValuePair<int, string>> errors = null)
		{
			BxPPSDataSet.ProductionOrdersDataTable po = BxPPSDataSet.Me.ProductionOrders;
			BxPPSDataSet.ProductionOrders_LinesDataTable pl = BxPPSDataSet.Me.ProductionOrders_Lines;
			BxPPSDataSet.ProductionOrdersDataTable header = tx.QueryDataTable<BxPPSDataSet.ProductionOrdersDataTable>(po.DocEntryColumn.ClauseEQ(prodOrder.AbsoluteEntrySBO));
			if (header.Count == 0)
				throw new Exception(BxPPSLocalization.L.NoProductionOrderFoundForDocEntryFormat(prodOrder.AbsoluteEntrySBO));
			prodOrder.SaveToDataRowWithAllProperties(header[0]);
			tx.UpdateUserFieldsInSBOTable(header, po.DocEntryColumn);

			BxPPSDataSet.ProductionOrders_LinesDataTable stored = tx.QueryDataTable<BxPPSDataSet.ProductionOrders_LinesDataTable>(pl.DocEntryColumn.ClauseEQ(prodOrder.AbsoluteEntrySBO));
			foreach (BxPPSDataObjectSet.ProductionOrders_LinesObjectRow line in prodOrder.ProductionOrders_Lines ?? new List<BxPPSDataObjectSet.ProductionOrders_LinesObjectRow>())
			{
				BxPPSDataSet.ProductionOrders_LinesRow row = stored.FirstOrDefault(r => r.LineNumberSBO == line.LineNumberSBO);
				if (row == null)
				{
					string message = "No line " + line.LineNumberSBO + " in production order " + prodOrder.DocumentNumberSBO + " (" + prodOrder.AbsoluteEntrySBO + ")";
					if (errors == null)
						throw new Exception(message);
					errors[line.LineNumberSBO] = new KeyValuePair<int, string>(prodOrder.AbsoluteEntrySBO, message);
					continue;
				}
				line.SaveToDataRowWithAllProperties(row);
				row.DocumentAbsoluteEntrySBO = prodOrder.AbsoluteEntrySBO;
				if (newOperations && line.ProductionOrdersOperation != null)
					ProdOrderOperationInsert(tx, prodOrder.AbsoluteEntrySBO, line.ProductionOrdersOperation);
			}
			tx.UpdateUserFieldsInSBOTable(stored, pl.DocEntryColumn, pl.LineNumberSBOColumn);
		}

		/// <summary>Sets the issue method of the given lines of the order to backflush.</summary>
		public void ProductionOrderUpdateIssueToBackflushForLines(BxIDALTransaction tx, int docEntry, List<int> lineNumbers)
		{
			if (lineNumbers == null || lineNumbers.Count == 0)
				return;
			BxPPSDataSet.ProductionOrders_LinesDataTable pl = BxPPSDataSet.Me.ProductionOrders_Lines;
			ProductionExecute(tx, "UPDATE " + pl.QDBTableName() + " SET " + pl.ProductionOrderIssueTypeSBOColumn.ClauseEQForUpdate(BxPPSDataSet.VVIssueMethod.ToString(BxPPSDataSet.VVIssueMethodEnum.Backflush))
				+ " WHERE " + pl.DocEntryColumn.ClauseEQ(docEntry) + " AND " + pl.LineNumberSBOColumn.ClauseIN(lineNumbers));
		}

		/// <summary>Sets the tree image of the material lines of the item in all production orders.</summary>
		public void ProductionOrdersUpdateRowImages(BxIADONETTransaction tx, string itemCode, string path)
		{
			BxPPSDataSet.ProductionOrders_LinesDataTable pl = BxPPSDataSet.Me.ProductionOrders_Lines;
			string sql = "UPDATE " + pl.QDBTableName() + " SET " + pl.RowImageColumn.QDBColumnName() + " = @image WHERE " + pl.ItemCodeColumn.QDBColumnName()
				+ " = @item AND " + pl.RowTypeColumn.ClauseEQ(BxPPSDataSet.VVBOMRowTypeEnum.Material);
			using (BxSqlCommand cmd = new BxSqlCommand(sql, tx))
			{
				cmd.Parameters.Add("@image", path, ParameterDirection.Input);
				cmd.Parameters.Add("@item", itemCode, ParameterDirection.Input);
				cmd.ExecuteNonQuery();
			}
		}

		private static string ProdOrderLinesSelect(string filter)
		{
			BxPPSDataSet.ProductionOrders_LinesDataTable pl = BxPPSDataSet.Me.ProductionOrders_Lines;
			BxPPSDataSet.ProductionOrdersDataTable po = BxPPSDataSet.Me.ProductionOrders;
			BxPPSDataSet.ItemsDataTable items = BxPPSDataSet.Me.Items;
			// the planned in-house quantity: the line's planned quantity less the outsourced part, as received (products plan negative)
			return ProductionSelect(pl, ProductionLookup(items.ItemNameSBOColumn, items.ItemCodeSBOColumn, pl.ItemCodeColumn, pl.Columns["ItemNameTrans"])
				+ ProductionLookup(po.DocNumColumn, po.DocEntryColumn, pl.DocEntryColumn, pl.Columns["DocNumberTrans"])
				+ ", -(" + pl.PlannedQuantitySBOColumn.QDBColumnName() + " - COALESCE(" + pl.PlannedOutsourcedQuantityColumn.QDBColumnName() + ", 0)) AS \""
				+ pl.PlannedInhouseQuantityTransColumn.DBColumnName() + "\"", filter);
		}

		/// <summary>Gives each line whose BxID is the code of an operation that operation, with its requirements and suppliers.</summary>
		private void ProdOrderLinesLoadOperations(BxIDALTransaction tx, BxPPSDataObjectSet.ProductionOrders_LinesObjectList lines)
		{
			List<string> codes = lines.Where(l => !BxCoreUtility.IsEmpty(l.BxID)).Select(l => l.BxID).Distinct().ToList();
			if (codes.Count == 0)
				return;
			BxPPSDataObjectSet.ProductionOrderOperationObjectList ops = ProdOrderOperationsQuery(tx, BxPPSDataSet.Me.ProductionOrderOperation.CodeColumn.ClauseIN(codes));
			BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectList reqs = ProdOrderOperationsRequirementsQuery(tx,
				BxPPSDataSet.Me.ProductionOrderOperationResourceRequirements.ProductionOrderOperationIDColumn.ClauseIN(codes));
			BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectList sups = ProdOrderOperationSuppliersQuery(tx,
				BxPPSDataSet.Me.ProductionOrderOperationSuppliers.ProductionOrderOperationIDColumn.ClauseIN(codes));
			foreach (BxPPSDataObjectSet.ProductionOrderOperationObjectRow op in ops)
			{
				op.ResourceRequirements = new BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectList();
				op.ResourceRequirements.AddRange(reqs.Where(r => r.ProductionOrderOperationID == op.Code));
				op.Suppliers = new BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectList();
				op.Suppliers.AddRange(sups.Where(s => s.ProductionOrderOperationID == op.Code));
			}
			foreach (BxPPSDataObjectSet.ProductionOrders_LinesObjectRow line in lines)
				line.ProductionOrdersOperation = ops.FindByCode(line.BxID);
		}

		/// <summary>Inserts a new operation of the order (Name defaults to Code) and its resource requirements and suppliers.</summary>
		private static void ProdOrderOperationInsert(BxIADONETTransaction tx, int docEntry, BxPPSDataObjectSet.ProductionOrderOperationObjectRow op)
		{
			BxPPSDataSet.ProductionOrderOperationDataTable ops = new BxPPSDataSet.ProductionOrderOperationDataTable();
			BxPPSDataSet.ProductionOrderOperationRow row = ops.NewProductionOrderOperationRow();
			op.SaveToDataRowWithAllProperties(row);
			row.ProductionOrderDocEntry = docEntry;
			if (BxCoreUtility.IsEmpty(row.Name))
				row.Name = row.Code;
			ops.AddProductionOrderOperationRow(row);
			tx.InsertDataRow(row);
			if (op.ResourceRequirements != null)
			{
				BxPPSDataSet.ProductionOrderOperationResourceRequirementsDataTable reqs = new BxPPSDataSet.ProductionOrderOperationResourceRequirementsDataTable();
				op.ResourceRequirements.ForEach(r => r.ProductionOrderOperationID = row.Code);
				op.ResourceRequirements.SaveToDataTableWithAllProperties(reqs);
				tx.UpdateUserTable(reqs);
			}
			if (op.Suppliers != null)
			{
				BxPPSDataSet.ProductionOrderOperationSuppliersDataTable sups = new BxPPSDataSet.ProductionOrderOperationSuppliersDataTable();
				op.Suppliers.ForEach(s => s.ProductionOrderOperationID = row.Code);
				op.Suppliers.SaveToDataTableWithAllProperties(sups);
				tx.UpdateUserTable(sups);
			}
		}

		#endregion

		#region Production-order operations, requirements, suppliers

		/// <summary>The operations with the name of their main product.</summary>
		public BxPPSDataObjectSet.ProductionOrderOperationObjectList ProdOrderOperationsQuery(BxIDALTransaction tx, string filter, string orderBy = null)
		{
			BxPPSDataSet.ProductionOrderOperationDataTable ops = BxPPSDataSet.Me.ProductionOrderOperation;
			BxPPSDataSet.ItemsDataTable items = BxPPSDataSet.Me.Items;
			string sql = ProductionSelect(ops, ProductionLookup(items.ItemNameSBOColumn, items.ItemCodeSBOColumn, ops.MainProductCodeColumn, ops.Columns["MainProductNameTrans"]), filter);
			return ProductionObjects<BxPPSDataObjectSet.ProductionOrderOperationObjectList>(tx.QueryDataTable<BxPPSDataSet.ProductionOrderOperationDataTable>(sql, orderBy));
		}

		/// <summary>The first operation of the filter, or null.</summary>
		public BxPPSDataObjectSet.ProductionOrderOperationObjectRow ProdOrderOperationQuery(BxIDALTransaction tx, string filter, string orderBy = null)
		{
			return ProductionFirst(ProdOrderOperationsQuery(tx, filter, orderBy));
		}

		public BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectList ProdOrderOperationsRequirementsQuery(BxIDALTransaction tx, string filter, string orderBy = null)
		{
			return ProductionObjects<BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectList>(
				tx.QueryDataTable<BxPPSDataSet.ProductionOrderOperationResourceRequirementsDataTable>(filter, orderBy));
		}

		public BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectList ProdOrderOperationSuppliersQuery(BxIDALTransaction tx, string filter, string orderBy = null)
		{
			return ProductionObjects<BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectList>(
				tx.QueryDataTable<BxPPSDataSet.ProductionOrderOperationSuppliersDataTable>(filter, orderBy));
		}

		/// <summary>The first supplier of the filter, or null.</summary>
		public BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectRow ProdOrderOperationSupplierQuery(BxIDALTransaction tx, string filter, string orderBy = null)
		{
			return ProductionFirst(ProdOrderOperationSuppliersQuery(tx, filter, orderBy));
		}

		#endregion
	}
}
