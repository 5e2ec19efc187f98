// The data-access module, document lines: the batches, serial numbers and bins that a line of an inventory document
// takes or brings, put on the current line of the DI document before it is added.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BxDALInterfaces;
using BxLibCore;
using BxPPSDataSets;

namespace BxPPSDALModules
{
	public partial class BxPPSDALModule
	{
		#region Document lines: batches, serial numbers, bins

		/// <summary>
		/// Puts the batches or serial numbers of the line (serialsBatches rows with its code) on the current line of doc,
		/// each with its bin: its own, else the line's (BinLocationTrans, else its first row of binLocations). An issue
		/// (isReceipt false) takes from a bin only what the bin holds. postingDate: when the quantities move (the bin
		/// quantities are kept without dates). False when the line has no batches or serial numbers.
		/// </summary>
		public bool AddSerialOrBatchNumbersWithBinLocationsToDocLine(BxPPSDataSet.IssueForProductionLineRequestRow line, BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable serialsBatches,
			BxPPSDataSet.IssueReceiptLineBinLocationRequestDataTable binLocations, SBODIBODocuments doc, BxISBODITransaction tx, bool isReceipt, DateTime postingDate)
		{
			List<BxPPSDataSet.IssueReceiptLineSerialBatchRequestRow> rows = serialsBatches.Where(r => r.RowState != DataRowState.Deleted && r.IssueForProductionLineReqCodeTrans == line.Code).ToList();
			if (rows.Count == 0)
				return false;
			int lineBin = line.BinLocationTrans > 0 ? line.BinLocationTrans : DocLineBins(line, binLocations).Select(b => b.BinLocationTrans).FirstOrDefault();
			foreach (BxPPSDataSet.IssueReceiptLineSerialBatchRequestRow row in rows)
			{
				int position = row.IsSerialNumberTrans ? doc.Document_Lines_AddSerialNumber(row.SerialBatchNoTrans)
					: doc.Document_Lines_AddBatchNumber(row.SerialBatchNoTrans, BxCoreUtility.DecimalToDouble(row.QuantityTrans));
				int bin = row.BinLocationTrans > 0 ? row.BinLocationTrans : lineBin;
				if (bin > 0)
					DocLineAddBin(doc, tx, line.ItemCodeTrans, line.WarehouseCodeTrans, bin, row.QuantityTrans, position, isReceipt ? null : row.IsSerialNumberTrans ? "OSBQ" : "OBBQ", row.SerialBatchNoTrans);
			}
			return true;
		}

		/// <summary>
		/// Puts the bins of the line on the current line of doc: its rows of binLocations, else quantity in binLocation
		/// (none when it is 0). Each bin must be one of the warehouse (when given); an issue (isReceipt false) takes
		/// from a bin only what the bin holds. postingDate: when the quantities move.
		/// </summary>
		public void AddBinLocationsToDocLine(BxPPSDataSet.IssueForProductionLineRequestRow line, BxPPSDataSet.IssueReceiptLineBinLocationRequestDataTable binLocations, string warehouseCode,
			int binLocation, decimal quantity, SBODIBODocuments doc, BxISBODITransaction tx, bool isReceipt, DateTime postingDate)
		{
			List<BxPPSDataSet.IssueReceiptLineBinLocationRequestRow> rows = DocLineBins(line, binLocations).ToList();
			foreach (BxPPSDataSet.IssueReceiptLineBinLocationRequestRow row in rows)
				DocLineAddBin(doc, tx, line.ItemCodeTrans, warehouseCode, row.BinLocationTrans, row.QuantityTrans, -1, isReceipt ? null : "OIBQ", null);
			if (rows.Count == 0 && binLocation > 0)
				DocLineAddBin(doc, tx, line.ItemCodeTrans, warehouseCode, binLocation, quantity, -1, isReceipt ? null : "OIBQ", null);
		}

		/// <summary>The rows of binLocations that give the line a bin.</summary>
		private static IEnumerable<BxPPSDataSet.IssueReceiptLineBinLocationRequestRow> DocLineBins(BxPPSDataSet.IssueForProductionLineRequestRow line, BxPPSDataSet.IssueReceiptLineBinLocationRequestDataTable binLocations)
		{
			return binLocations == null ? Enumerable.Empty<BxPPSDataSet.IssueReceiptLineBinLocationRequestRow>()
				: binLocations.Where(b => b.RowState != DataRowState.Deleted && b.IssueForProductionLineReqCodeTrans == line.Code && b.BinLocationTrans > 0);
		}

		/// <summary>
		/// Allocates quantity of the bin to the current line (baseLine: its batch or serial number, -1: none) after checking
		/// that the bin is in the warehouse and, with a stock table (OIBQ, or OBBQ/OSBQ with the number), that it holds the quantity.
		/// </summary>
		private static void DocLineAddBin(SBODIBODocuments doc, BxISBODITransaction tx, string itemCode, string warehouseCode, int bin, decimal quantity, int baseLine, string stockTable, string number)
		{
			BxPPSDataSet.BinLocationsRow binRow = StockBinLocation(tx, BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.BinLocations.AbsEntryColumn, bin), bin, true);
			if (!BxCoreUtility.IsEmpty(warehouseCode) && !BxCoreUtility.DictionaryEqualityComparer.Equals(binRow.WarehouseCodeSBO, warehouseCode))
				throw new Exception("The bin location " + binRow.BinLocationCodeSBO + " is not in the warehouse " + warehouseCode + ".");
			if (stockTable != null)
			{
				decimal held;
				using (TxISQLRecordset rs = tx.GetRecordset("SELECT SUM(\"OnHandQty\") AS \"Q\" FROM \"" + stockTable + "\" WHERE \"ItemCode\" = " + itemCode.ToSQLString()
					+ " AND \"BinAbs\" = " + bin.ToSQLString() + (number == null ? "" : " AND \"DistNumber\" = " + number.ToSQLString())))
					held = rs.EoF ? 0m : rs.GetFieldDecimal("Q");
				if (held < quantity)
					throw new Exception("The bin location " + binRow.BinLocationCodeSBO + " holds less than " + quantity + " of " + itemCode + (number == null ? "" : " " + number) + ".");
			}
			doc.Document_Lines_AddBinAllocation(bin, BxCoreUtility.DecimalToDouble(quantity), baseLine);
		}

		#endregion
	}
}
