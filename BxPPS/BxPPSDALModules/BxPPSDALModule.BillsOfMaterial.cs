// The data-access module, bills of material: the product trees (OITT) and their lines (ITT1), the add-on's operations
// of the trees with their resource requirements and suppliers, and the manufacturing operations (routing master data).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BxDALforADONET;
using BxDALInterfaces;
using BxLibCore;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using SAPbobsCOM;

namespace BxPPSDALModules
{
	public partial class BxPPSDALModule
	{
		#region Bills of material / product trees and their operations

		public BxPPSDataObjectSet.ProductTreesObjectList ProductTreesQuery(BxIDALTransaction tx, string filter, string orderBy = null)
		{
			return ProductionObjects<BxPPSDataObjectSet.ProductTreesObjectList>(tx.QueryDataTable<BxPPSDataSet.ProductTreesDataTable>(filter, orderBy));
		}

		/// <summary>The tree of the item, or null.</summary>
		public BxPPSDataObjectSet.ProductTreesObjectRow ProductTreesGetByKey(BxIDALTransaction tx, string treeCode)
		{
			return ProductionFirst(ProductTreesQuery(tx, BxPPSDataSet.Me.ProductTrees.TreeCodeSBOColumn.ClauseEQ(treeCode)));
		}

		/// <summary>
		/// The trees with a code from..to (an empty bound is open), of items of the item group (none for a number
		/// &lt;= 0) and among the item codes (all for null), by code.
		/// </summary>
		public BxPPSDataObjectSet.ProductTreesObjectList ProductTreeQueryByProductCodeFromToAndItemGroupAndItems(BxIDALTransaction tx, string productCodeFrom, string productCodeTo, int itemGroupNumber, List<string> itemCodes)
		{
			BxPPSDataSet.ProductTreesDataTable pt = BxPPSDataSet.Me.ProductTrees;
			BxPPSDataSet.ItemsDataTable items = BxPPSDataSet.Me.Items;
			List<string> parts = new List<string>();
			string range = pt.TreeCodeSBOColumn.ClauseRange(productCodeFrom, productCodeTo);
			if (range.Length > 0)
				parts.Add(range);
			if (!BxCoreUtility.IsEmpty(itemGroupNumber))
				parts.Add(pt.TreeCodeSBOColumn.QDBColumnName() + " IN (SELECT " + items.ItemCodeSBOColumn.QDBColumnName() + " FROM " + items.QDBTableName()
					+ " WHERE " + items.ItemsGroupCodeSBOColumn.ClauseEQ(itemGroupNumber) + ")");
			if (itemCodes != null)
				parts.Add(pt.TreeCodeSBOColumn.ClauseIN(itemCodes));
			return ProductTreesQuery(tx, parts.Count == 0 ? null : string.Join(" AND ", parts), pt.TreeCodeSBOColumn.QDBColumnName());
		}

		/// <summary>Tree lines; withResources gives each line whose BxID is the code of a tree operation that operation, with its requirements and suppliers.</summary>
		public BxPPSDataObjectSet.ProductTrees_LinesObjectList ProductTreesLinesQuery(BxIDALTransaction tx, string filter, string orderBy, bool withResources)
		{
			BxPPSDataObjectSet.ProductTrees_LinesObjectList lines = ProductionObjects<BxPPSDataObjectSet.ProductTrees_LinesObjectList>(
				tx.QueryDataTable<BxPPSDataSet.ProductTrees_LinesDataTable>(filter, orderBy));
			List<string> codes = lines.Where(l => !BxCoreUtility.IsEmpty(l.BxID)).Select(l => l.BxID).Distinct().ToList();
			if (!withResources || codes.Count == 0)
				return lines;
			BxPPSDataObjectSet.ProductTreeOperationObjectList ops = ProductTreeOperationsQuery(tx, BxPPSDataSet.Me.ProductTreeOperation.CodeColumn.ClauseIN(codes));
			BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectList reqs = ProductTreeOperationRequirementsQuery(tx,
				BxPPSDataSet.Me.ProductTreeOperationResourceRequirements.ProductTreeOperationIDColumn.ClauseIN(codes));
			BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectList sups = ProductTreeOperationSuppliersQuery(tx,
				BxPPSDataSet.Me.ProductTreeOperationSuppliers.ProductTreeOperationIDColumn.ClauseIN(codes));
			foreach (BxPPSDataObjectSet.ProductTreeOperationObjectRow op in ops)
			{
				op.ResourceRequirements = new BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectList();
				op.ResourceRequirements.AddRange(reqs.Where(r => r.ProductTreeOperationID == op.Code));
				op.Suppliers = new BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectList();
				op.Suppliers.AddRange(sups.Where(s => s.ProductTreeOperationID == op.Code));
			}
			foreach (BxPPSDataObjectSet.ProductTrees_LinesObjectRow line in lines)
				line.Operation = ops.FindByCode(line.BxID);
			return lines;
		}

		public BxPPSDataObjectSet.ProductTrees_LinesObjectList ProductTreesLinesQuery(BxIDALTransaction tx, string filter = null, string orderBy = null)
		{
			return ProductTreesLinesQuery(tx, filter, orderBy, false);
		}

		/// <summary>The first tree line of the filter, or null.</summary>
		public BxPPSDataObjectSet.ProductTrees_LinesObjectRow ProductTreesLineGet(BxIDALTransaction tx, string filter)
		{
			return ProductionFirst(ProductTreesLinesQuery(tx, filter, BxPPSDataSet.Me.ProductTrees_Lines.LineNumberSBOColumn.QDBColumnName()));
		}

		/// <summary>The tree operation of the code, or null.</summary>
		public BxPPSDataObjectSet.ProductTreeOperationObjectRow ProductTreeOperationGetByCode(BxIDALTransaction tx, string code)
		{
			return ProductionFirst(ProductTreeOperationsQuery(tx, BxPPSDataSet.Me.ProductTreeOperation.CodeColumn.ClauseEQ(code)));
		}

		public BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectList ProductTreeOperationRequirementsQuery(BxIDALTransaction tx, string filter, string orderBy = null)
		{
			return ProductionObjects<BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectList>(
				tx.QueryDataTable<BxPPSDataSet.ProductTreeOperationResourceRequirementsDataTable>(filter, orderBy));
		}

		public BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectList ProductTreeOperationSuppliersQuery(BxIDALTransaction tx, string filter, string orderBy = null)
		{
			return ProductionObjects<BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectList>(
				tx.QueryDataTable<BxPPSDataSet.ProductTreeOperationSuppliersDataTable>(filter, orderBy));
		}

		/// <summary>Deletes the tree operation with its resource requirements, suppliers and parameters.</summary>
		public void ProductTreeOperationDeleteByCode(BxIADONETTransaction tx, string code)
		{
			BxPPSDataSet.ProductTreeOperationResourceRequirementsDataTable reqs = BxPPSDataSet.Me.ProductTreeOperationResourceRequirements;
			BxPPSDataSet.ProductTreeOperationSuppliersDataTable sups = BxPPSDataSet.Me.ProductTreeOperationSuppliers;
			BxPPSDataSet.ProductTreeOperationParametersDataTable pars = BxPPSDataSet.Me.ProductTreeOperationParameters;
			BxPPSDataSet.ProductTreeOperationDataTable ops = BxPPSDataSet.Me.ProductTreeOperation;
			foreach (DataColumn byOperation in new[] { reqs.ProductTreeOperationIDColumn, sups.ProductTreeOperationIDColumn, pars.ProductTreeOperationIDColumn, ops.CodeColumn })
				using (BxSqlCommand cmd = new BxSqlCommand("DELETE FROM " + byOperation.Table.QDBTableName() + " WHERE " + byOperation.QDBColumnName() + " = @code", tx))
				{
					cmd.Parameters.Add("@code", code, ParameterDirection.Input);
					cmd.ExecuteNonQuery();
				}
		}

		/// <summary>Sets the issue method of the given lines of the tree to backflush.</summary>
		public void ProductTreesUpdateIssueToBackflushForLines(BxIDALTransaction tx, string treeCode, List<int> lineNumbers)
		{
			if (lineNumbers == null || lineNumbers.Count == 0)
				return;
			BxPPSDataSet.ProductTrees_LinesDataTable ptl = BxPPSDataSet.Me.ProductTrees_Lines;
			ProductionExecute(tx, "UPDATE " + ptl.QDBTableName() + " SET " + ptl.Columns["IssueMethod"].ClauseEQForUpdate(BxPPSDataSet.VVIssueMethod.ToString(BxPPSDataSet.VVIssueMethodEnum.Backflush))
				+ " WHERE " + ptl.FatherColumn.ClauseEQ(treeCode) + " AND " + ptl.LineNumberSBOColumn.ClauseIN(lineNumbers));
		}

		/// <summary>Sets the tree image of the material lines of the item in all trees.</summary>
		public void ProductTreesUpdateRowImages(BxIADONETTransaction tx, string itemCode, string imagePath)
		{
			BxPPSDataSet.ProductTrees_LinesDataTable ptl = BxPPSDataSet.Me.ProductTrees_Lines;
			string sql = "UPDATE " + ptl.QDBTableName() + " SET " + ptl.RowImageColumn.QDBColumnName() + " = @image WHERE " + ptl.ItemCodeSBOColumn.QDBColumnName()
				+ " = @item AND " + ptl.RowTypeColumn.ClauseEQ(BxPPSDataSet.VVBOMRowTypeEnum.Material);
			using (BxSqlCommand cmd = new BxSqlCommand(sql, tx))
			{
				cmd.Parameters.Add("@image", imagePath, ParameterDirection.Input);
				cmd.Parameters.Add("@item", itemCode, ParameterDirection.Input);
				cmd.ExecuteNonQuery();
			}
		}

		/// <summary>
		/// Adds the tree of bomRow with the lines of bomRows through the DI API, or appends the lines to the stored
		/// tree of that code (read in the DI transaction, which sees its own postings); the add-on fields (U_...) of
		/// header and lines are set from the rows.
		/// </summary>
		public void ProductTreesCreateOrAppend(BxISBODITransaction tx, BxIADONETTransaction adoTx, BxPPSDataSet.ProductTreesRow bomRow, BxPPSDataSet.ProductTrees_LinesDataTable bomRows)
		{
			ProductTrees tree = (ProductTrees)tx.Company.GetBusinessObject(BoObjectTypes.oProductTrees);
			bool exists = tree.GetByKey(bomRow.TreeCodeSBO);
			if (!exists)
			{
				tree.TreeCode = bomRow.TreeCodeSBO;
				tree.TreeType = BoItemTreeTypes.iProductionTree;
				tree.Quantity = bomRow.IsNull(bomRow.Table.Columns["Quantity"]) ? 1 : BxCoreUtility.DecimalToDouble(bomRow.QuantitySBO);
				ProductTreesSetUserFields(tree.UserFields, bomRow);
			}
			bool first = !exists;
			foreach (BxPPSDataSet.ProductTrees_LinesRow line in bomRows)
			{
				ProductTreesAddLine(tree, line, !first);
				first = false;
			}
			SBODIBODocuments.Result(tx.Company, exists ? tree.Update() : tree.Add(), true);
		}

		/// <summary>
		/// Adds the tree of destinationItemCode as a copy of the stored tree of sourceItemCode through the DI API (header,
		/// lines in their order, the add-on fields; each line gets a new BxID) with the operations of its operation lines
		/// and their resource requirements, unless the destination has a tree already or the source has none.
		/// </summary>
		public void ProductTreesDuplicateNotExisting(BxISBODITransaction tx, string sourceItemCode, string destinationItemCode, BxISequenceService sequenceService)
		{
			ProductTrees source = (ProductTrees)tx.Company.GetBusinessObject(BoObjectTypes.oProductTrees);
			ProductTrees destination = (ProductTrees)tx.Company.GetBusinessObject(BoObjectTypes.oProductTrees);
			if (destination.GetByKey(destinationItemCode) || !source.GetByKey(sourceItemCode))
				return;
			destination.TreeCode = destinationItemCode;
			destination.TreeType = source.TreeType;
			destination.Quantity = source.Quantity;
			destination.PlanAvgProdSize = source.PlanAvgProdSize;
			destination.Warehouse = source.Warehouse;
			destination.PriceList = source.PriceList;
			destination.DistributionRule = source.DistributionRule;
			destination.Project = source.Project;
			foreach (Field field in source.UserFields.Fields)
				destination.UserFields.Fields.Item(field.Name).Value = field.Value;
			BxPPSDataSet.ProductTrees_LinesDataTable lines = ProductTreesLinesOf(tx, sourceItemCode);
			Dictionary<string, string> operationCodes = new Dictionary<string, string>();
			foreach (BxPPSDataSet.ProductTrees_LinesRow line in lines)
			{
				string sourceID = line.BxID;
				line.BxID = sequenceService.GetNextNumber();
				if (line.RowType == BxPPSDataSet.VVBOMRowTypeEnum.Operation && !BxCoreUtility.IsEmpty(sourceID))
					operationCodes[sourceID] = line.BxID;
				ProductTreesAddLine(destination, line, line != lines[0]);
			}
			SBODIBODocuments.Result(tx.Company, destination.Add(), true);
			ProductTreeOperationsCopy(tx, operationCodes, destinationItemCode, sequenceService);
		}

		/// <summary>Copies the operations of the tree's operation lines (old line ID -> new) with their resource requirements to the new lines.</summary>
		private static void ProductTreeOperationsCopy(BxISBODITransaction tx, Dictionary<string, string> operationCodes, string mainProductCode, BxISequenceService sequenceService)
		{
			if (operationCodes.Count == 0)
				return;
			BxPPSDataSet.ProductTreeOperationDataTable ops = new BxPPSDataSet.ProductTreeOperationDataTable();
			foreach (BxPPSDataSet.ProductTreeOperationRow source in tx.QueryDataTable<BxPPSDataSet.ProductTreeOperationDataTable>(BxCoreUtility.ClauseIN(ops.CodeColumn, operationCodes.Keys.ToList()), null))
			{
				BxPPSDataSet.ProductTreeOperationRow op = (BxPPSDataSet.ProductTreeOperationRow)ops.Rows.Add(source.ItemArray);
				op.Code = op.Name = operationCodes[source.Code];
				op.MainProductCode = mainProductCode;
			}
			BxPPSDataSet.ProductTreeOperationResourceRequirementsDataTable reqs = new BxPPSDataSet.ProductTreeOperationResourceRequirementsDataTable();
			foreach (BxPPSDataSet.ProductTreeOperationResourceRequirementsRow source in tx.QueryDataTable<BxPPSDataSet.ProductTreeOperationResourceRequirementsDataTable>(BxCoreUtility.ClauseIN(reqs.ProductTreeOperationIDColumn, operationCodes.Keys.ToList()), null))
			{
				BxPPSDataSet.ProductTreeOperationResourceRequirementsRow req = (BxPPSDataSet.ProductTreeOperationResourceRequirementsRow)reqs.Rows.Add(source.ItemArray);
				req.Code = req.Name = sequenceService.GetNextNumber();
				req.ProductTreeOperationID = operationCodes[source.ProductTreeOperationID];
			}
			tx.UpdateUserTable(ops);
			tx.UpdateUserTable(reqs);
		}

		/// <summary>The tree operations of the filter.</summary>
		private BxPPSDataObjectSet.ProductTreeOperationObjectList ProductTreeOperationsQuery(BxIDALTransaction tx, string filter)
		{
			return ProductionObjects<BxPPSDataObjectSet.ProductTreeOperationObjectList>(tx.QueryDataTable<BxPPSDataSet.ProductTreeOperationDataTable>(filter, null));
		}

		/// <summary>Sets the add-on fields (U_...) that the row has values for.</summary>
		private static void ProductTreesSetUserFields(UserFields fields, DataRow row)
		{
			foreach (DataColumn column in row.Table.Columns)
				if (column.ColumnName.StartsWith("U_", StringComparison.OrdinalIgnoreCase) && !row.IsNull(column))
					SBODIBODocuments.SetUserField(fields, column.ColumnName, row[column]);
		}

		/// <summary>Fills the current DI line (a new one when next) from a tree line: item, quantity, issue method, price, add-on fields.</summary>
		private static void ProductTreesAddLine(ProductTrees tree, BxPPSDataSet.ProductTrees_LinesRow line, bool next)
		{
			if (next)
				tree.Items.Add();
			tree.Items.ItemCode = line.ItemCodeSBO;
			tree.Items.Quantity = BxCoreUtility.DecimalToDouble(line.QuantitySBO);
			tree.Items.ItemType = ProductionItemType.pit_Item;
			if (!line.IsNull(line.Table.Columns["IssueMethod"]))
				tree.Items.IssueMethod = line.IssueMethodSBO == BxPPSDataSet.VVIssueMethodEnum.Manual ? BoIssueMethod.im_Manual : BoIssueMethod.im_Backflush;
			if (line.PriceSBO != 0)
				tree.Items.Price = BxCoreUtility.DecimalToDouble(line.PriceSBO);
			ProductTreesSetUserFields(tree.Items.UserFields, line);
		}

		private static BxPPSDataSet.ProductTrees_LinesDataTable ProductTreesLinesOf(BxIDALTransaction tx, string treeCode)
		{
			BxPPSDataSet.ProductTrees_LinesDataTable ptl = BxPPSDataSet.Me.ProductTrees_Lines;
			return tx.QueryDataTable<BxPPSDataSet.ProductTrees_LinesDataTable>(ptl.FatherColumn.ClauseEQ(treeCode), ptl.LineNumberSBOColumn.QDBColumnName());
		}

		#endregion

		#region Manufacturing operations (routing master data)

		/// <summary>
		/// The manufacturing operations (Name is the item code of the operation) with the item's description and group
		/// and the feature, mandatory flag and preferred work center of the operation's work center requirement.
		/// </summary>
		public BxPPSDataSet.ManufacturingOperationDataTable ManufacturingOperationsQuery(BxIDALTransaction tx, string where = null, string orderBy = null)
		{
			BxPPSDataSet.ManufacturingOperationDataTable mo = BxPPSDataSet.Me.ManufacturingOperation;
			BxPPSDataSet.ItemsDataTable items = BxPPSDataSet.Me.Items;
			BxPPSDataSet.ItemGroupDataTable groups = BxPPSDataSet.Me.ItemGroup;
			BxPPSDataSet.OperationResourceRequirementsDataTable req = BxPPSDataSet.Me.OperationResourceRequirements;
			string wcReq = " FROM " + req.QDBTableName() + " R WHERE R." + req.OperationCodeColumn.DBColumnName() + " = " + mo.NameColumn.QDBColumnName()
				+ " AND R." + req.ResourceTypeColumn.DBColumnName() + " = " + BxCoreUtility.ToSQLString(BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter)
				+ " AND COALESCE(R.U_BXPHasBeenDeleted, 'N') <> 'Y' ORDER BY R." + req.CodeColumn.DBColumnName() + " LIMIT 1) AS ";
			string lookups = ProductionLookup(items.ItemNameSBOColumn, items.ItemCodeSBOColumn, mo.NameColumn, mo.Columns["DescriptionTrans"])
				+ ProductionLookup(items.ItemsGroupCodeSBOColumn, items.ItemCodeSBOColumn, mo.NameColumn, mo.Columns["ItemGroupCodeTrans"])
				+ ", (SELECT G." + groups.GroupNameSBOColumn.DBColumnName() + " FROM " + groups.QDBTableName() + " G INNER JOIN " + items.QDBTableName() + " I ON I."
				+ items.ItemsGroupCodeSBOColumn.DBColumnName() + " = G." + groups.NumberSBOColumn.DBColumnName() + " WHERE I." + items.ItemCodeSBOColumn.DBColumnName()
				+ " = " + mo.NameColumn.QDBColumnName() + ") AS \"ItemGroupNameTrans\""
				+ ", (SELECT I.\"PrchseItem\" FROM " + items.QDBTableName() + " I WHERE I." + items.ItemCodeSBOColumn.DBColumnName() + " = " + mo.NameColumn.QDBColumnName() + ") AS \"IsOutsourcableTrans\""
				+ ", (SELECT R." + req.FeatureColumn.DBColumnName() + wcReq + "\"WorkCenterFeatureTrans\""
				+ ", (SELECT R.U_BXPIsMandatoryResource" + wcReq + "\"IsMandatoryWorkCenterTrans\""
				+ ", (SELECT R.U_BXPPreferredWorkCenter" + wcReq + "\"PreferredWorkCenterTrans\"";
			return tx.QueryDataTable<BxPPSDataSet.ManufacturingOperationDataTable>(ProductionSelect(mo, lookups, where), orderBy);
		}

		/// <summary>The operation of the item; null, or an exception with throwIfNotFound, when the item has none.</summary>
		public BxPPSDataSet.ManufacturingOperationRow ManufacturingOperationGetByItemCode(BxIDALTransaction tx, string itemCode, bool throwIfNotFound)
		{
			BxPPSDataSet.ManufacturingOperationDataTable result = ManufacturingOperationsQuery(tx, BxPPSDataSet.Me.ManufacturingOperation.NameColumn.ClauseEQ(itemCode));
			if (result.Count == 0 && throwIfNotFound)
				throw new Exception("No manufacturing operation found for item code " + itemCode);
			return result.Count == 0 ? null : result[0];
		}

		public BxPPSDataSet.ManufacturingOperationDataTable ManufacturingOperationsQueryByItemCodes(BxIDALTransaction tx, List<string> itemCodes)
		{
			BxPPSDataSet.ManufacturingOperationDataTable mo = BxPPSDataSet.Me.ManufacturingOperation;
			return ManufacturingOperationsQuery(tx, mo.NameColumn.ClauseIN(itemCodes ?? new List<string>()), mo.NameColumn.QDBColumnName());
		}

		/// <summary>Deletes the manufacturing operation of the item with its resource requirements and parameters, in the DI transaction.</summary>
		public void ManufacturingOperationRemoveSBO(BxISBODITransaction tx, string itemCode)
		{
			BxPPSDataSet.ManufacturingOperationDataTable mo = BxPPSDataSet.Me.ManufacturingOperation;
			foreach (BxPPSDataSet.ManufacturingOperationRow op in tx.QueryDataTable<BxPPSDataSet.ManufacturingOperationDataTable>(mo.NameColumn.ClauseEQ(itemCode)))
			{
				List<string> codes = new List<string> { op.Name, op.OperationCode }.Where(c => !BxCoreUtility.IsEmpty(c)).Distinct().ToList();
				tx.DeleteUserTable(tx.QueryDataTable<BxPPSDataSet.OperationResourceRequirementsDataTable>(BxPPSDataSet.Me.OperationResourceRequirements.OperationCodeColumn.ClauseIN(codes)));
				tx.DeleteUserTable(tx.QueryDataTable<BxPPSDataSet.ManufacturingOperationParametersDataTable>(BxPPSDataSet.Me.ManufacturingOperationParameters.OperationCodeColumn.ClauseIN(codes)));
			}
			tx.DeleteUserTable(tx.QueryDataTable<BxPPSDataSet.ManufacturingOperationDataTable>(mo.NameColumn.ClauseEQ(itemCode)));
		}

		/// <summary>Gives the operation's item the default warehouse and the valuation method where it has none or another one.</summary>
		public void OperationItemSetParametersIfNeeded(BxISBODITransaction tx, string itemCode, string warehouseCode, string valuationMethod)
		{
			BxPPSDataSet.ItemsDataTable items = BxPPSDataSet.Me.Items;
			List<string> sets = new List<string>();
			if (!BxCoreUtility.IsEmpty(warehouseCode))
				sets.Add(items.DefaultWarehouseSBOColumn.ClauseEQForUpdate(warehouseCode));
			if (!BxCoreUtility.IsEmpty(valuationMethod))
				sets.Add("\"EvalSystem\" = " + valuationMethod.ToSQLString());
			if (sets.Count == 0)
				return;
			string needed = (BxCoreUtility.IsEmpty(warehouseCode) ? "" : "COALESCE(" + items.DefaultWarehouseSBOColumn.QDBColumnName() + ", '') <> " + warehouseCode.ToSQLString())
				+ (BxCoreUtility.IsEmpty(warehouseCode) || BxCoreUtility.IsEmpty(valuationMethod) ? "" : " OR ")
				+ (BxCoreUtility.IsEmpty(valuationMethod) ? "" : "COALESCE(\"EvalSystem\", '') <> " + valuationMethod.ToSQLString());
			ProductionExecute(tx, "UPDATE " + items.QDBTableName() + " SET " + string.Join(", ", sets) + " WHERE " + items.ItemCodeSBOColumn.ClauseEQ(itemCode) + " AND (" + needed + ")");
		}

		public BxPPSDataSet.OperationResourceRequirementsDataTable OperationResourceRequirementsQuery(BxIDALTransaction tx, string where, string orderBy = null)
		{
			return tx.QueryDataTable<BxPPSDataSet.OperationResourceRequirementsDataTable>(where, orderBy);
		}

		#endregion
	}
}
