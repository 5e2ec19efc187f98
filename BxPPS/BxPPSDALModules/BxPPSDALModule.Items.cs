// The data-access module, items: the item master (OITM), item groups (OITB), stock per warehouse (OITW), item prices
// (ITM1), the items of manufacturing operations, and the sales documents (ORDR, OQUT).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BxDALforADONET;
using BxDALInterfaces;
using BxLibCore;
using BxPPSDataSets;
using BxPPSLocalization;

namespace BxPPSDALModules
{
	public partial class BxPPSDALModule
	{
		#region Items: shared helpers
		/// <summary>Runs a statement in a transaction of either kind (through a record set, as the DI API's Recordset does).</summary>
		private static void ItemsExecute(BxIDALTransaction tx, string sql)
		{
			using (tx.GetRecordset(sql))
			{
			}
		}

		/// <summary>The field "V" of the query's first row; null without rows.</summary>
		private static object ItemsScalar(BxIDALTransaction tx, string sql)
		{
			using (TxISQLRecordset rs = tx.GetRecordset(sql))
				return rs.EoF ? null : rs.GetFieldValue("V");
		}

		private static string ItemsWhereItemCode(string itemCode)
		{
			return BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.Items.ItemCodeSBOColumn, itemCode);
		}

		private static bool ItemsExists(BxIDALTransaction tx, string itemCode)
		{
			return ItemsScalar(tx, "SELECT 1 AS \"V\" FROM \"OITM\" WHERE " + ItemsWhereItemCode(itemCode)) != null;
		}

		/// <summary>INSERT INTO OITM or UPDATE the item, the values given as SQL literals by column.</summary>
		private static void ItemsWrite(BxIDALTransaction tx, string updateItemCode, Dictionary<string, object> values)
		{
			if (updateItemCode == null)
				ItemsExecute(tx, "INSERT INTO \"OITM\" (" + string.Join(", ", values.Keys.Select(k => "\"" + k + "\""))
					+ ") VALUES (" + string.Join(", ", values.Values.Select(v => BxCoreUtility.ToSQLString(v))) + ")");
			else
				ItemsExecute(tx, "UPDATE \"OITM\" SET " + string.Join(", ", values.Select(p => "\"" + p.Key + "\" = " + BxCoreUtility.ToSQLString(p.Value)))
					+ " WHERE " + ItemsWhereItemCode(updateItemCode));
		}

		/// <summary>
		/// The item fields an operation gives its item (its code is the operation's Name): name, group and numbering
		/// series when set, the operation role, and purchasable when the operation can be outsourced.
		/// </summary>
		private static Dictionary<string, object> ItemsValuesOfOperation(BxPPSDataSet.ManufacturingOperationRow operationRow, Dictionary<string, object> values)
		{
			BxPPSDataSet.ItemsDataTable items = BxPPSDataSet.Me.Items;
			values[items.ItemCodeSBOColumn.ColumnName] = operationRow.Name;
			if (!BxCoreUtility.IsEmpty(operationRow.DescriptionTrans))
				values[items.ItemNameSBOColumn.ColumnName] = operationRow.DescriptionTrans;
			if (operationRow.ItemGroupCodeTrans > 0)
				values[items.ItemsGroupCodeSBOColumn.ColumnName] = operationRow.ItemGroupCodeTrans;
			if (operationRow.ItemSeriesTrans > 0)
				values["Series"] = operationRow.ItemSeriesTrans;
			values[items.ItemRoleColumn.ColumnName] = (int)BxPPSDataSet.VVItemRoleEnum.Operation;
			values["PrchseItem"] = operationRow.IsOutsourcableTrans;
			return values;
		}

		/// <summary>The stored fields of the template item, without its stock figures, then the operation's fields.</summary>
		private static Dictionary<string, object> ItemsValuesOfTemplate(BxPPSDataSet.ItemsRow itemToDuplicate, BxPPSDataSet.ManufacturingOperationRow operationRow)
		{
			BxPPSDataSet.ItemsDataTable items = BxPPSDataSet.Me.Items;
			string[] stock = { items.QuantityOnStockSBOColumn.ColumnName, items.QuantityOrderedByCustomersSBOColumn.ColumnName, items.QuantityOrderedFromVendorsSBOColumn.ColumnName };
			Dictionary<string, object> values = new Dictionary<string, object>();
			foreach (DataColumn column in itemToDuplicate.Table.Columns)
				if (!BxCoreUtility.IsTransientColumn(column) && !stock.Contains(column.ColumnName))
					values[column.ColumnName] = itemToDuplicate[column];
			return ItemsValuesOfOperation(operationRow, values);
		}
		#endregion

		#region Items and item groups
		public void ItemCreateOrUpdateForManufacturingOperation(BxISBODITransaction tx, BxIADONETTransaction readOnlyTx, BxPPSDataSet.ManufacturingOperationRow operationRow)
		{
			// the DI transaction sees the items written before in it, the read-only one does not
			if (ItemsExists(tx, operationRow.Name))
				ItemUpdateForManufacturingOperation(tx, operationRow);
			else
				ItemsWrite(tx, null, ItemsValuesOfOperation(operationRow, new Dictionary<string, object>()));
		}

		public void ItemUpdateForManufacturingOperation(BxISBODITransaction tx, BxPPSDataSet.ManufacturingOperationRow operationRow)
		{
			if (!ItemsExists(tx, operationRow.Name))
				throw new Exception(L.ItemNotFoundForCodeFormat(operationRow.Name));
			ItemsWrite(tx, operationRow.Name, ItemsValuesOfOperation(operationRow, new Dictionary<string, object>()));
		}

		/// <summary>A new item for the operation, a copy of the template item and of its prices.</summary>
		public void ItemDuplicateNotExisting(BxIADONETTransaction readOnlyTx, BxISBODITransaction tx, BxPPSDataSet.ItemsRow itemToDuplicate, BxPPSDataSet.ManufacturingOperationRow operationRow)
		{
			ItemsWrite(tx, null, ItemsValuesOfTemplate(itemToDuplicate, operationRow));
			ItemsExecute(tx, "INSERT INTO \"ITM1\" (\"ItemCode\", \"PriceList\", \"Price\", \"Currency\", \"Ovrwritten\") SELECT "
				+ BxCoreUtility.ToSQLString(operationRow.Name) + ", \"PriceList\", \"Price\", \"Currency\", \"Ovrwritten\" FROM \"ITM1\" WHERE \"ItemCode\" = "
				+ BxCoreUtility.ToSQLString(itemToDuplicate.ItemCodeSBO));
		}

		/// <summary>The operation's existing item takes the fields of the template item.</summary>
		public void ItemDuplicateAlreadyExisting(BxIADONETTransaction readOnlyTx, BxISBODITransaction tx, BxPPSDataSet.ItemsRow itemToDuplicate, BxPPSDataSet.ManufacturingOperationRow operationRow)
		{
			ItemsWrite(tx, operationRow.Name, ItemsValuesOfTemplate(itemToDuplicate, operationRow));
		}

		/// <summary>
		/// Finds the price of the item on the price list: false when the list has no row for the item. A row without
		/// price gives 0 and an empty currency; a price without currency is in localCurrency (null: the company's).
		/// isManual tells whether the price was entered by hand (not derived from the base list).
		/// </summary>
		public bool ItemGetPriceAndCurrencyForPriceList(BxIDALTransaction tx, string itemCode, int listNum, out decimal price, out string currency, out bool isManual, string localCurrency)
		{
			price = 0;
			currency = null;
			isManual = false;
			using (TxISQLRecordset rs = tx.GetRecordset("SELECT \"Price\", \"Currency\", \"Ovrwritten\" FROM \"ITM1\" WHERE \"ItemCode\" = "
				+ BxCoreUtility.ToSQLString(itemCode) + " AND \"PriceList\" = " + BxCoreUtility.ToSQLString(listNum)))
			{
				if (rs.EoF)
					return false;
				isManual = rs.GetFieldString("Ovrwritten") == "Y";
				if (rs.GetFieldValue("Price") is DBNull)
				{
					currency = "";
					return true;
				}
				price = rs.GetFieldDecimal("Price");
				currency = rs.GetFieldString("Currency");
			}
			if (BxCoreUtility.IsEmpty(currency))
				currency = localCurrency ?? GetLocalCurrencyFromCompanyDetails(tx);
			return true;
		}

		/// <summary>
		/// The WIP inventory account of the item in the warehouse, by the item's G/L method: "C" the item group's,
		/// "L" the item's in that warehouse, otherwise the warehouse's; null when none is set.
		/// </summary>
		public string ItemGetWIPInventoryAccount(BxIDALTransaction tx, string itemCode, string warehouseCode)
		{
			return ItemsGetAccount(tx, itemCode, warehouseCode, "WipAcct");
		}

		public string ItemGetWIPInventoryVarianceAccount(BxIDALTransaction tx, string itemCode, string warehouseCode)
		{
			return ItemsGetAccount(tx, itemCode, warehouseCode, "WipVarAcct");
		}

		private static string ItemsGetAccount(BxIDALTransaction tx, string itemCode, string warehouseCode, string field)
		{
			BxPPSDataSet.ItemsDataTable items = BxPPSDataSet.Me.Items;
			string glMethod = Convert.ToString(ItemsScalar(tx, "SELECT \"GLMethod\" AS \"V\" FROM \"OITM\" WHERE " + ItemsWhereItemCode(itemCode)));
			string sql;
			if (glMethod == "C")
				sql = "SELECT \"OITB\".\"" + field + "\" AS \"V\" FROM \"OITM\" INNER JOIN \"OITB\" ON " + BxPPSDataSet.Me.ItemGroup.NumberSBOColumn.QDBColumnName()
					+ " = " + items.ItemsGroupCodeSBOColumn.QDBColumnName() + " WHERE " + ItemsWhereItemCode(itemCode);
			else if (glMethod == "L")
				sql = "SELECT \"" + field + "\" AS \"V\" FROM \"OITW\" WHERE " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ItemWarehouseInfo.ItemCodeSBOColumn, itemCode)
					+ " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ItemWarehouseInfo.WhsCodeColumn, warehouseCode);
			else
				sql = "SELECT \"" + field + "\" AS \"V\" FROM \"OWHS\" WHERE " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.Warehouses.WarehouseCodeSBOColumn, warehouseCode);
			object account = ItemsScalar(tx, sql);
			return account == null || account is DBNull ? null : Convert.ToString(account);
		}

		/// <summary>The number of the item group with that name; 0 when there is none.</summary>
		public int ItemGroupGetCodeByGroupName(BxIDALTransaction tx, string itemGroupName)
		{
			BxPPSDataSet.ItemGroupDataTable groups = tx.QueryDataTable<BxPPSDataSet.ItemGroupDataTable>(
				BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ItemGroup.GroupNameSBOColumn, itemGroupName), BxPPSDataSet.Me.ItemGroup.NumberSBOColumn.QDBColumnName());
			return groups.Count > 0 ? groups[0].NumberSBO : 0;
		}

		/// <summary>The name of the item group; null when there is none.</summary>
		public string ItemGroupGetNameByGroupCode(BxIDALTransaction tx, int itemGroupCode)
		{
			BxPPSDataSet.ItemGroupDataTable groups = tx.QueryDataTable<BxPPSDataSet.ItemGroupDataTable>(
				BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ItemGroup.NumberSBOColumn, itemGroupCode), null);
			return groups.Count > 0 ? groups[0].GroupNameSBO : null;
		}

		/// <summary>
		/// Removes the item with its prices and warehouse rows. Like the DI API, it refuses (false, with the reason in
		/// errorMessage) an unknown item and one that has stock or is used in a bill of materials, a production order or
		/// a purchase order.
		/// </summary>
		public bool ItemRemove(BxISBODITransaction tx, string itemCode, out string errorMessage)
		{
			errorMessage = null;
			if (!ItemsExists(tx, itemCode))
			{
				errorMessage = L.ItemNotFoundForCodeFormat(itemCode);
				return false;
			}
			string item = BxCoreUtility.ToSQLString(itemCode);
			string[,] uses =
			{
				{ "SELECT 1 AS \"V\" FROM \"OITW\" WHERE \"ItemCode\" = " + item + " AND \"InStock\" <> 0", "it has stock" },
				{ "SELECT 1 AS \"V\" FROM \"OITT\" WHERE \"Code\" = " + item, "it has a bill of materials" },
				{ "SELECT 1 AS \"V\" FROM \"ITT1\" WHERE \"Code\" = " + item, "it is a component of a bill of materials" },
				{ "SELECT 1 AS \"V\" FROM \"OWOR\" WHERE \"ItemCode\" = " + item, "it is the product of a production order" },
				{ "SELECT 1 AS \"V\" FROM \"WOR1\" WHERE \"ItemCode\" = " + item, "it is used in a production order" },
				{ "SELECT 1 AS \"V\" FROM \"POR1\" WHERE \"ItemCode\" = " + item, "it is used in a purchase order" }
			};
			for (int i = 0; i < uses.GetLength(0); i++)
				if (ItemsScalar(tx, uses[i, 0]) != null)
				{
					errorMessage = "The item " + itemCode + " cannot be removed: " + uses[i, 1] + ".";
					return false;
				}
			ItemsExecute(tx, "DELETE FROM \"ITM1\" WHERE \"ItemCode\" = " + item);
			ItemsExecute(tx, "DELETE FROM \"OITW\" WHERE \"ItemCode\" = " + item);
			ItemsExecute(tx, "DELETE FROM \"OITM\" WHERE " + ItemsWhereItemCode(itemCode));
			return true;
		}

		/// <summary>Marks the item as purchasable or not; an unknown item fails.</summary>
		public void ItemSetPurchased(BxISBODITransaction tx, string itemCode, bool purchased)
		{
			if (!ItemsExists(tx, itemCode))
				throw new Exception(L.ItemNotFoundForCodeFormat(itemCode));
			ItemsWrite(tx, itemCode, new Dictionary<string, object> { { "PrchseItem", purchased } });
		}

		/// <summary>Puts the operation's item into the item group; an unknown group or item fails.</summary>
		public void ItemUpdateOperationGroupName(BxISBODITransaction tx, string operationCode, int itemGroupCode)
		{
			if (tx.QueryDataTable<BxPPSDataSet.ItemGroupDataTable>(BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ItemGroup.NumberSBOColumn, itemGroupCode), null).Count == 0)
				throw new Exception("There is no item group " + itemGroupCode + ".");
			if (!ItemsExists(tx, operationCode))
				throw new Exception(L.ItemNotFoundForCodeFormat(operationCode));
			ItemsWrite(tx, operationCode, new Dictionary<string, object> { { BxPPSDataSet.Me.Items.ItemsGroupCodeSBOColumn.ColumnName, itemGroupCode } });
		}

		/// <summary>Sets the item's price on the price list (adding the list's row of the item when missing).</summary>
		public void ItemUpdatePriceList(BxIADONETTransaction tx, string itemCode, int priceList, decimal newPrice, string currency, bool overwritten)
		{
			using (BxSqlCommand cmd = new BxSqlCommand("UPDATE \"ITM1\" SET \"Price\" = @price, \"Currency\" = @currency, \"Ovrwritten\" = @manual WHERE \"ItemCode\" = @item AND \"PriceList\" = @list", tx))
			{
				cmd.Parameters.Add("@price", newPrice, ParameterDirection.Input);
				cmd.Parameters.Add("@currency", currency, ParameterDirection.Input);
				cmd.Parameters.Add("@manual", overwritten ? "Y" : "N", ParameterDirection.Input);
				cmd.Parameters.Add("@item", itemCode, ParameterDirection.Input);
				cmd.Parameters.Add("@list", priceList, ParameterDirection.Input);
				if (cmd.ExecuteNonQuery() > 0)
					return;
				cmd.CommandText = "INSERT INTO \"ITM1\" (\"ItemCode\", \"PriceList\", \"Price\", \"Currency\", \"Ovrwritten\") VALUES (@item, @list, @price, @currency, @manual)";
				cmd.ExecuteNonQuery();
			}
		}
		#endregion

		#region Items in stock per warehouse
		private static string ItemsInStockSql(string itemCode, string warehouseCode)
		{
			BxPPSDataSet.ItemWarehouseInfoDataTable oitw = BxPPSDataSet.Me.ItemWarehouseInfo;
			return "SELECT " + oitw.WhsCodeColumn.QDBColumnName() + " AS \"W\", " + oitw.InStockSBOColumn.QDBColumnName() + " AS \"V\" FROM \"OITW\" WHERE "
				+ BxCoreUtility.ClauseEQ(oitw.ItemCodeSBOColumn, itemCode) + (warehouseCode == null ? "" : " AND " + BxCoreUtility.ClauseEQ(oitw.WhsCodeColumn, warehouseCode));
		}

		/// <summary>The in-stock quantity of the item per warehouse.</summary>
		public Dictionary<string, decimal> ItemWarehouseInfoGetInStockQuantitiesByItemCode(BxIDALTransaction tx, string itemCode)
		{
			Dictionary<string, decimal> result = new Dictionary<string, decimal>(BxCoreUtility.DictionaryEqualityComparer);
			using (TxISQLRecordset rs = tx.GetRecordset(ItemsInStockSql(itemCode, null)))
				for (; !rs.EoF; rs.MoveNext())
					result[rs.GetFieldString("W")] = rs.GetFieldValue("V") is DBNull ? 0 : rs.GetFieldDecimal("V");
			return result;
		}

		/// <summary>The in-stock quantity of the item in all warehouses.</summary>
		public decimal ItemWarehouseInfoGetInStockQuantityByItemCode(BxIDALTransaction tx, string itemCode)
		{
			return ItemWarehouseInfoGetInStockQuantitiesByItemCode(tx, itemCode).Values.Sum();
		}

		/// <summary>The in-stock quantity of the item in the warehouse (0 without a row).</summary>
		public decimal ItemWarehouseInfoGetInStockQuantityByItemCodeAndWarehouseCode(BxIDALTransaction tx, string itemCode, string warehouseCode)
		{
			object quantity = ItemsScalar(tx, ItemsInStockSql(itemCode, warehouseCode ?? ""));
			return quantity == null || quantity is DBNull ? 0 : Convert.ToDecimal(quantity);
		}
		#endregion

		#region Sales documents
		private static TRow ItemsFirstRow<TRow>(DataTable table) where TRow : DataRow
		{
			return table.Rows.Count > 0 ? (TRow)table.Rows[0] : null;
		}

		public BxPPSDataSet.SalesOrdersRow SalesOrdersGetByDocEntry(BxIDALTransaction tx, int docEntry)
		{
			return ItemsFirstRow<BxPPSDataSet.SalesOrdersRow>(tx.QueryDataTable<BxPPSDataSet.SalesOrdersDataTable>(
				BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.SalesOrders.DocEntrySBOColumn, docEntry), null));
		}

		public BxPPSDataSet.SalesOrdersRow SalesOrdersGetByDocNum(BxIDALTransaction tx, int docNum)
		{
			return ItemsFirstRow<BxPPSDataSet.SalesOrdersRow>(tx.QueryDataTable<BxPPSDataSet.SalesOrdersDataTable>(
				BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.SalesOrders.DocNumSBOColumn, docNum), null));
		}

		/// <summary>The DocNum of the sales order; 0 when there is none.</summary>
		public int SalesOrdersGetDocNumForDocEntry(BxIDALTransaction tx, int docEntry)
		{
			object docNum = ItemsScalar(tx, "SELECT " + BxPPSDataSet.Me.SalesOrders.DocNumSBOColumn.QDBColumnName() + " AS \"V\" FROM \"ORDR\" WHERE "
				+ BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.SalesOrders.DocEntrySBOColumn, docEntry));
			return docNum == null || docNum is DBNull ? 0 : Convert.ToInt32(docNum);
		}

		public BxPPSDataSet.SalesQuotationsRow SalesQuotationsGetByDocEntry(BxIDALTransaction tx, int docEntry)
		{
			return ItemsFirstRow<BxPPSDataSet.SalesQuotationsRow>(tx.QueryDataTable<BxPPSDataSet.SalesQuotationsDataTable>("\"DocEntry\" = " + BxCoreUtility.ToSQLString(docEntry), null));
		}

		public BxPPSDataSet.SalesQuotationsRow SalesQuotationsGetByDocNum(BxIDALTransaction tx, int docNum)
		{
			return ItemsFirstRow<BxPPSDataSet.SalesQuotationsRow>(tx.QueryDataTable<BxPPSDataSet.SalesQuotationsDataTable>("\"DocNum\" = " + BxCoreUtility.ToSQLString(docNum), null));
		}
		#endregion
	}
}
