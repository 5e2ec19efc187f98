// The data-access module, stock: warehouses (OWHS), bin locations (OBIN) and the quantities in them (OIBQ, OBBQ,
// OSBQ), batches (OIBT) and serial numbers (OSRI) with their document allocations (IBT1, SRI1), inventory cycles,
// the production orders waiting for an item, and the stock transfer to a subcontractor (OWTR/WTR1).
using System;
using System.Collections.Generic;
using System.Linq;
using BxDALInterfaces;
using BxLibCore;
using BxPPSDataSets;
using BxPPSLocalization;

namespace BxPPSDALModules
{
	public partial class BxPPSDALModule
	{
		#region Stock: shared helpers
		/// <summary>Direction of the rows of IBT1/SRI1 that allocate a batch or serial number to a document line.</summary>
		private const int StockDirectionAllocation = 2;

		/// <summary>Allocated quantities of batches (IBT1) or serial numbers (SRI1, one each) per line of a document.</summary>
		private static BxDictionary<int, List<KeyValuePair<string, decimal>>> StockAllocatedForDocument(BxIDALTransaction tx, string sql, int docEntry, int docLine, int docType)
		{
			sql += " WHERE \"Direction\" = " + StockDirectionAllocation + " AND \"BaseType\" = " + BxCoreUtility.ToSQLString(docType)
				+ " AND \"BaseEntry\" = " + BxCoreUtility.ToSQLString(docEntry) + (docLine < 0 ? "" : " AND \"BaseLinNum\" = " + BxCoreUtility.ToSQLString(docLine))
				+ " ORDER BY \"BaseLinNum\", \"N\"";
			BxDictionary<int, List<KeyValuePair<string, decimal>>> result = new BxDictionary<int, List<KeyValuePair<string, decimal>>>();
			using (TxISQLRecordset rs = tx.GetRecordset(sql))
				for (; !rs.EoF; rs.MoveNext())
				{
					List<KeyValuePair<string, decimal>> line;
					if (!result.TryGetValue(rs.GetFieldInt("BaseLinNum"), out line))
						result.Add(rs.GetFieldInt("BaseLinNum"), line = new List<KeyValuePair<string, decimal>>());
					line.Add(new KeyValuePair<string, decimal>(rs.GetFieldString("N"), rs.GetFieldDecimal("Q")));
				}
			return result;
		}

		/// <summary>Bin codes with the quantity on hand of a bin quantity table (sql selects "C" and "Q"), largest first.</summary>
		private static List<KeyValuePair<string, decimal>> StockBinQuantities(BxIDALTransaction tx, string sql)
		{
			List<KeyValuePair<string, decimal>> result = new List<KeyValuePair<string, decimal>>();
			using (TxISQLRecordset rs = tx.GetRecordset(sql + " ORDER BY \"Q\" DESC, \"C\""))
				for (; !rs.EoF; rs.MoveNext())
					result.Add(new KeyValuePair<string, decimal>(rs.GetFieldString("C"), rs.GetFieldDecimal("Q")));
			return result;
		}

		private static string StockBinJoin(string quantityTable)
		{
			return "SELECT T1.\"BinLocationCode\" AS \"C\", T0.\"OnHandQty\" AS \"Q\" FROM \"" + quantityTable + "\" T0 INNER JOIN \"OBIN\" T1 ON T1.\"AbsEntry\" = T0.\"BinAbs\" WHERE T0.\"OnHandQty\" > 0";
		}

		/// <summary>Fills IsAllocatedTrans: a serial number is allocated while a document line holds it (SRI1).</summary>
		private static void StockSetSerialsAllocated(BxIDALTransaction tx, BxPPSDataSet.SerialNumbersDataTable serials)
		{
			if (serials.Count == 0)
				return;
			HashSet<string> allocated = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			List<string> itemCodes = serials.Select(r => Convert.ToString(r[serials.ItemCodeColumn])).Distinct().ToList();
			using (TxISQLRecordset rs = tx.GetRecordset("SELECT \"ItemCode\", \"IntrSerial\" FROM \"SRI1\" WHERE \"Direction\" = " + StockDirectionAllocation
				+ " AND \"ItemCode\" IN (" + string.Join(", ", itemCodes.Select(c => BxCoreUtility.ToSQLString(c))) + ")"))
				for (; !rs.EoF; rs.MoveNext())
					allocated.Add(rs.GetFieldString("ItemCode") + "\n" + rs.GetFieldString("IntrSerial"));
			foreach (BxPPSDataSet.SerialNumbersRow row in serials)
				row.IsAllocatedTrans = allocated.Contains(row[serials.ItemCodeColumn] + "\n" + row.InternalSerialNumberSBO);
			serials.AcceptChanges();
		}
		#endregion

		#region Warehouses, bins, batches, serials, stock
		public BxPPSDataSet.WarehousesDataTable WarehousesQuery(BxIDALTransaction tx, string where = null, string orderBy = null)
		{
			return tx.QueryDataTable<BxPPSDataSet.WarehousesDataTable>(where, orderBy);
		}

		public BxPPSDataSet.BatchNumbersDataTable BatchNumbersQuery(BxIDALTransaction tx, string where, string orderBy)
		{
			return tx.QueryDataTable<BxPPSDataSet.BatchNumbersDataTable>(where, orderBy);
		}

		/// <summary>The quantities of the item's batches allocated to documents, by batch number.</summary>
		public BxDictionary<string, decimal> BatchNumberGetAllocatedQuantities(BxIDALTransaction tx, string itemCode)
		{
			BxDictionary<string, decimal> result = new BxDictionary<string, decimal>(BxCoreUtility.DictionaryEqualityComparer);
			using (TxISQLRecordset rs = tx.GetRecordset("SELECT \"BatchNum\", SUM(\"Quantity\") AS \"Q\" FROM \"IBT1\" WHERE \"Direction\" = " + StockDirectionAllocation
				+ " AND \"ItemCode\" = " + BxCoreUtility.ToSQLString(itemCode) + " GROUP BY \"BatchNum\""))
				for (; !rs.EoF; rs.MoveNext())
					result[rs.GetFieldString("BatchNum")] = rs.GetFieldDecimal("Q");
			return result;
		}

		/// <summary>The batches allocated to the document's line (docLine &lt; 0: every line) with their quantities, by line.</summary>
		public BxDictionary<int, List<KeyValuePair<string, decimal>>> BatchNumberGetAllocatedQuantitiesForDocument(BxIDALTransaction tx, int docEntry, int docLine, int docType)
		{
			return StockAllocatedForDocument(tx, "SELECT \"BaseLinNum\", \"BatchNum\" AS \"N\", \"Quantity\" AS \"Q\" FROM \"IBT1\"", docEntry, docLine, docType);
		}

		/// <summary>The serial numbers allocated to the document's line (docLine &lt; 0: every line), quantity 1 each, by line.</summary>
		public BxDictionary<int, List<KeyValuePair<string, decimal>>> SerialNumberGetAllocatedQuantitiesForDocument(BxIDALTransaction tx, int docEntry, int docLine, int docType)
		{
			return StockAllocatedForDocument(tx, "SELECT \"BaseLinNum\", \"IntrSerial\" AS \"N\", 1 AS \"Q\" FROM \"SRI1\"", docEntry, docLine, docType);
		}

		/// <summary>The bins of the warehouse that hold the batch of the item, with the quantity in each.</summary>
		public List<KeyValuePair<string, decimal>> BatchNumberGetBinLocationByNumberAndItemCode(BxIDALTransaction tx, string batchNumber, string itemCode, string warehouseCode)
		{
			return StockBinQuantities(tx, StockBinJoin("OBBQ") + " AND T0.\"ItemCode\" = " + BxCoreUtility.ToSQLString(itemCode) + " AND T0.\"DistNumber\" = "
				+ BxCoreUtility.ToSQLString(batchNumber) + (BxCoreUtility.IsEmpty(warehouseCode) ? "" : " AND T0.\"WhsCode\" = " + BxCoreUtility.ToSQLString(warehouseCode)));
		}

		/// <summary>
		/// The batch of the item (in the warehouse, when given), null when there is none; with testMultiple a batch
		/// found in several warehouses is an error.
		/// </summary>
		public BxPPSDataSet.BatchNumbersRow BatchNumberGetByNumberAndItemCode(BxIDALTransaction tx, string batchNumber, string itemCode, bool testMultiple, string whCode)
		{
			BxPPSDataSet.BatchNumbersDataTable oibt = BxPPSDataSet.Me.BatchNumbers;
			string where = BxCoreUtility.ClauseEQ(oibt.BatchNumberSBOColumn, batchNumber) + " AND " + BxCoreUtility.ClauseEQ(oibt.ItemCodeSBOColumn, itemCode);
			if (!BxCoreUtility.IsEmpty(whCode))
				where += " AND " + BxCoreUtility.ClauseEQ(oibt.WarehouseSBOColumn, whCode);
			BxPPSDataSet.BatchNumbersDataTable batches = BatchNumbersQuery(tx, where, oibt.WarehouseSBOColumn.QDBColumnName());
			if (testMultiple && batches.Count > 1)
				throw new Exception(L.MoreThanOneItemsFoundForFormat(batchNumber));
			return batches.Count > 0 ? batches[0] : null;
		}

		private static BxPPSDataSet.BinLocationsRow StockBinLocation(BxIDALTransaction tx, string where, object key, bool throwExceptionIfNotFound)
		{
			BxPPSDataSet.BinLocationsDataTable bins = tx.QueryDataTable<BxPPSDataSet.BinLocationsDataTable>(where, null);
			if (bins.Count == 0 && throwExceptionIfNotFound)
				throw new Exception("There is no bin location " + key + ".");
			return bins.Count > 0 ? bins[0] : null;
		}

		/// <summary>The bin location whose code or bar code is binCode.</summary>
		public BxPPSDataSet.BinLocationsRow BinLocationGetByCode(BxIDALTransaction tx, string binCode, bool throwExceptionIfNotFound)
		{
			return StockBinLocation(tx, "\"BinLocationCode\" = " + BxCoreUtility.ToSQLString(binCode) + " OR \"BarCode\" = " + BxCoreUtility.ToSQLString(binCode), binCode, throwExceptionIfNotFound);
		}

		/// <summary>The bin location with the internal number (AbsEntry) id.</summary>
		public BxPPSDataSet.BinLocationsRow BinLocationGetByID(BxIDALTransaction tx, int id, bool throwExceptionIfNotFound)
		{
			return StockBinLocation(tx, BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.BinLocations.AbsEntryColumn, id), id, throwExceptionIfNotFound);
		}

		public BxPPSDataSet.BinLocationsDataTable BinLocationsQueryByIDs(BxIDALTransaction tx, List<int> binLocationsIDs)
		{
			return tx.QueryDataTable<BxPPSDataSet.BinLocationsDataTable>(BxCoreUtility.ClauseIN(BxPPSDataSet.Me.BinLocations.AbsEntryColumn, binLocationsIDs), null);
		}

		/// <summary>The quantity of the item on hand in the bin (by code) of the warehouse.</summary>
		public decimal GetBinLocationAvailableQuantityByCode(BxIDALTransaction tx, string itemCode, string warehouseCode, string binLocationCode)
		{
			return StockBinQuantities(tx, StockBinJoin("OIBQ") + " AND T0.\"ItemCode\" = " + BxCoreUtility.ToSQLString(itemCode) + " AND T0.\"WhsCode\" = "
				+ BxCoreUtility.ToSQLString(warehouseCode) + " AND T1.\"BinLocationCode\" = " + BxCoreUtility.ToSQLString(binLocationCode)).Sum(q => q.Value);
		}

		public BxPPSDataSet.InventoryCyclesRow InventoryCyclesGetByKey(BxIDALTransaction tx, int code)
		{
			BxPPSDataSet.InventoryCyclesDataTable cycles = tx.QueryDataTable<BxPPSDataSet.InventoryCyclesDataTable>("\"Code\" = " + BxCoreUtility.ToSQLString(code), null);
			return cycles.Count > 0 ? cycles[0] : null;
		}

		/// <summary>The open lines of planned and released production orders that still wait for the item, earliest due first.</summary>
		public BxPPSDataSet.MaterialWaitersReportDataTable MaterialWaitersQueryByItemCode(BxIDALTransaction tx, string itemCode)
		{
			return tx.QueryDataTable<BxPPSDataSet.MaterialWaitersReportDataTable>(
				"SELECT T0.\"DocEntry\", T0.\"DocNum\", T0.\"ItemCode\" AS \"ProductCode\", T0.\"Status\", T0.\"DueDate\", T1.\"LineNum\", T1.\"ItemCode\", T1.\"Warehouse\","
				+ " T1.\"PlannedQty\", COALESCE(T1.\"IssuedQty\", 0) AS \"IssuedQty\", T1.\"PlannedQty\" - COALESCE(T1.\"IssuedQty\", 0) AS \"OpenQty\""
				+ " FROM \"OWOR\" T0 INNER JOIN \"WOR1\" T1 ON T1.\"DocEntry\" = T0.\"DocEntry\" WHERE T1.\"ItemCode\" = " + BxCoreUtility.ToSQLString(itemCode)
				+ " AND T0.\"Status\" IN ('P', 'R') AND T1.\"PlannedQty\" > COALESCE(T1.\"IssuedQty\", 0)", "T0.\"DueDate\", T0.\"DocNum\", T1.\"LineNum\"");
		}

		/// <summary>The bin that holds the serial number; null when it is in none.</summary>
		public string SerialNumberGetBinLocationByNumber(BxIDALTransaction tx, string serialNumber)
		{
			return StockBinQuantities(tx, StockBinJoin("OSBQ") + " AND T0.\"DistNumber\" = " + BxCoreUtility.ToSQLString(serialNumber)).Select(b => b.Key).FirstOrDefault();
		}

		/// <summary>The serial number of the item, with IsAllocatedTrans; null when there is none.</summary>
		public BxPPSDataSet.SerialNumbersRow SerialNumberGetByNumberAndItemCode(BxIDALTransaction tx, string serialNumber, string itemCode)
		{
			BxPPSDataSet.SerialNumbersDataTable serials = SerialNumbersQuery(tx, "\"InternalSerialNumber\" = " + BxCoreUtility.ToSQLString(serialNumber) + " AND "
				+ BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.SerialNumbers.ItemCodeColumn, itemCode), null, true);
			return serials.Count > 0 ? serials[0] : null;
		}

		/// <summary>Serial numbers with IsAllocatedTrans; unless showUnavailable, only the available ones.</summary>
		public BxPPSDataSet.SerialNumbersDataTable SerialNumbersQuery(BxIDALTransaction tx, string where, string orderBy, bool showUnavailable)
		{
			if (!showUnavailable)
				where = (BxCoreUtility.IsEmpty(where) ? "" : "(" + where + ") AND ") + "\"Status\" = " + (int)BxPPSDataSet.VVSerialNumberSatusEnum.Available;
			BxPPSDataSet.SerialNumbersDataTable serials = tx.QueryDataTable<BxPPSDataSet.SerialNumbersDataTable>(where, orderBy);
			StockSetSerialsAllocated(tx, serials);
			return serials;
		}
		/// <summary>
		/// Posts a stock transfer (OWTR/WTR1) of the lines from fromWarehouse to the warehouse of the subcontractor
		/// supplier, with the purchase order number and the transaction type, and moves the stock (OITW), the batches
		/// (OIBT) and serial numbers (OSRI) of the lines. Returns the DocEntry; on an error (missing subcontractor
		/// warehouse, quantity not above zero, too little stock) 0 with the reason in errorMessage, or the exception
		/// when throwExceptionOnError.
		/// </summary>
		public int StockTransfer(BxIADONETTransaction txRO, BxISBODITransaction txS, BxPPSDataSet.StockTransferLineRequestDataTable lines, BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable serialsBatches, string fromWarehouse, string supplier, int puODocNum, DateTime docDate, string ref2, string comments, string journalMemo, bool throwExceptionOnError, out string errorMessage, BxPPSDataSet.VVPDCTransactionTypeEnum transactionType)
		{
			errorMessage = null;
			BxPPSDataSet.WarehousesDataTable toWarehouses = WarehousesQuery(txRO, BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.Warehouses.OutsourcingPartnerCodeColumn, supplier), null);
			if (toWarehouses.Count == 0)
				errorMessage = "There is no warehouse of the subcontractor " + supplier + ".";
			string toWarehouse = toWarehouses.Count > 0 ? (string)toWarehouses[0][BxPPSDataSet.Me.Warehouses.WarehouseCodeSBOColumn.ColumnName] : null;
			foreach (BxPPSDataSet.StockTransferLineRequestRow line in lines)
			{
				if (errorMessage != null)
					break;
				if (line.QuantityTrans <= 0)
					errorMessage = L.QuantityMustBeGreaterThanZero;
				else if (ItemWarehouseInfoGetInStockQuantityByItemCodeAndWarehouseCode(txS, line.ItemCodeTrans, fromWarehouse) < line.QuantityTrans)
					errorMessage = "The quantity of item " + line.ItemCodeTrans + " in warehouse " + fromWarehouse + " falls into negative inventory.";
			}
			if (errorMessage != null)
			{
				if (throwExceptionOnError)
					throw new Exception(errorMessage);
				return 0;
			}
			string from = BxCoreUtility.ToSQLString(fromWarehouse), to = BxCoreUtility.ToSQLString(toWarehouse);
			int docEntry = Convert.ToInt32(ItemsScalar(txS, "SELECT COALESCE(MAX(\"DocEntry\"), 0) + 1 AS \"V\" FROM \"OWTR\""));
			int docNum = Convert.ToInt32(ItemsScalar(txS, "SELECT COALESCE(MAX(\"DocNum\"), 0) + 1 AS \"V\" FROM \"OWTR\""));
			ItemsExecute(txS, "INSERT INTO \"OWTR\" (\"DocEntry\", \"DocNum\", \"DocumentNumber\", \"DocDate\", \"Filler\", \"ToWhsCode\", \"CardCode\", \"Ref2\", \"Comments\", \"JrnlMemo\", "
				+ BxPPSDataSet.Me.InventoryTransfer.OutsourcingPuODocNumberColumn.QDBColumnName() + ", \"U_BXPPDCTransactionType\") VALUES ("
				+ string.Join(", ", new object[] { docEntry, docNum, BxCoreUtility.IntToString(docNum), docDate, fromWarehouse, toWarehouse, supplier, ref2, comments, journalMemo, puODocNum, (int)transactionType }
					.Select(v => BxCoreUtility.ToSQLString(v))) + ")");
			int lineNum = 0;
			foreach (BxPPSDataSet.StockTransferLineRequestRow line in lines)
			{
				string item = BxCoreUtility.ToSQLString(line.ItemCodeTrans), quantity = BxCoreUtility.ToSQLString(line.QuantityTrans);
				ItemsExecute(txS, "INSERT INTO \"WTR1\" (\"DocEntry\", \"LineNum\", \"ItemCode\", \"Quantity\", \"FromWhsCod\", \"WhsCode\") VALUES ("
					+ docEntry + ", " + lineNum++ + ", " + item + ", " + quantity + ", " + from + ", " + to + ")");
				StockMove(txS, "OITW", new[] { "\"ItemCode\"" }, new[] { item }, "\"WhsCode\"", "\"InStock\"", quantity, from, to);
				foreach (BxPPSDataSet.IssueReceiptLineSerialBatchRequestRow serialBatch in serialsBatches.Where(r => r.StockTransferLineReqCodeTrans == line.Code))
				{
					string number = BxCoreUtility.ToSQLString(serialBatch.SerialBatchNoTrans);
					if (serialBatch.IsSerialNumberTrans)
						ItemsExecute(txS, "UPDATE \"OSRI\" SET \"WarehouseCode\" = " + to + " WHERE \"ItemCode\" = " + item + " AND \"InternalSerialNumber\" = " + number);
					else
						StockMove(txS, "OIBT", new[] { "\"ItemCode\"", "\"BatchNumber\"" }, new[] { item, number }, "\"Warehouse\"", "\"Quantity\"",
							BxCoreUtility.ToSQLString(serialBatch.QuantityTrans), from, to);
				}
			}
			return docEntry;
		}

		/// <summary>
		/// Moves a quantity between the warehouses of the rows of a stock table whose key fields (quoted names) have
		/// the values (SQL literals), adding the target warehouse's row when it is missing.
		/// </summary>
		private static void StockMove(BxIDALTransaction tx, string table, string[] keyFields, string[] keyValues, string warehouseField, string quantityField, string quantity, string from, string to)
		{
			string key = string.Join(" AND ", keyFields.Select((f, i) => f + " = " + keyValues[i]));
			ItemsExecute(tx, "INSERT INTO \"" + table + "\" (" + string.Join(", ", keyFields) + ", " + warehouseField + ", " + quantityField + ") SELECT "
				+ string.Join(", ", keyValues) + ", " + to + ", 0 FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM \"" + table + "\" WHERE " + key + " AND " + warehouseField + " = " + to + ")");
			ItemsExecute(tx, "UPDATE \"" + table + "\" SET " + quantityField + " = COALESCE(" + quantityField + ", 0) - " + quantity + " WHERE " + key + " AND " + warehouseField + " = " + from);
			ItemsExecute(tx, "UPDATE \"" + table + "\" SET " + quantityField + " = COALESCE(" + quantityField + ", 0) + " + quantity + " WHERE " + key + " AND " + warehouseField + " = " + to);
		}
		#endregion
	}
}
