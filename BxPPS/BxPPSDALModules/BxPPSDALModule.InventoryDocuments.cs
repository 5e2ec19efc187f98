// The data-access module, inventory documents posted in the SAP DI transaction: goods issue and goods receipt, receipt
// from production, goods receipt PO of outsourced operations, journal entries, and the lock that serialises postings.
using System;
using System.Data;
using System.Linq;
using BxDALInterfaces;
using BxLibCore;
using BxPPSDataSets;
using BxPPSLocalization;

namespace BxPPSDALModules
{
	public partial class BxPPSDALModule
	{
		#region Inventory documents

		/// <summary>
		/// Takes the write lock of the single BX_DILOCK row, so that postings of concurrent transactions run one after
		/// the other (the lock is held until the caller's transaction ends). Needs a writable transaction.
		/// </summary>
		public void DoDummyUpdateToAvoidConcurrencyProblemsForDI(BxIDALTransaction tx)
		{
			CustomizingExecute(tx, "UPDATE \"BX_DILOCK\" SET \"Counter\" = \"Counter\" + 1, \"LastUpdate\" = NOW() WHERE \"Id\" = 1");
		}

		#region Goods issue and goods receipt

		/// <summary>A goods issue (OIGE) of the lines; the stock of their warehouses goes down.</summary>
		/// <param name="isToProductionOrder">the callers pass whether a failed posting throws (else errorMessage tells it)</param>
		/// <returns>the DocEntry of the goods issue, "" when it was not added</returns>
		public string GoodsIssue(BxISBODITransaction tx, BxPPSDataSet.GoodsIssueLineRequestDataTable lines, BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable serialsBatches,
			BxPPSDataSet.IssueReceiptLineBinLocationRequestDataTable binLocations, DateTime docDate, string sboOrdr, string remarks, string internalComments,
			bool isToProductionOrder, out string errorMessage, int sboDocNum)
		{
			using (SBODIBOInventoryGenExit doc = new SBODIBOInventoryGenExit(tx.Company))
			{
				bool first = true;
				foreach (BxPPSDataSet.GoodsIssueLineRequestRow line in lines)
				{
					if (line.QuantityTrans <= 0)
						return InventoryDocumentFailed(L.QuantityMustBeGreaterThanZero, isToProductionOrder, out errorMessage);
					if (!first)
						doc.Document_Lines_Add();
					first = false;
					doc.Document_Lines_ItemCode = line.ItemCodeTrans;
					doc.Document_Lines_Quantity = BxCoreUtility.DecimalToDouble(line.QuantityTrans);
					if (!BxCoreUtility.IsEmpty(line.WarehouseTrans)) doc.Document_Lines_WarehouseCode = line.WarehouseTrans;
					if (!BxCoreUtility.IsEmpty(line.AccountCodeTrans)) doc.Document_Lines_AccountCode = line.AccountCodeTrans;
					if (!BxCoreUtility.IsEmpty(line.UnitPriceTrans)) doc.Document_Lines_UnitPrice = BxCoreUtility.DecimalToDouble(line.UnitPriceTrans);
				}
				string docEntry = InventoryDocumentAdd(tx, doc, BxCoreUtility.NULL_Int, docDate, sboOrdr, remarks, internalComments, isToProductionOrder, out errorMessage, sboDocNum, null);
				return docEntry;
			}
		}

		/// <summary>The goods issue of a PDC booking; postingDate is the booking's date (the document is dated docDate).</summary>
		public string GoodsIssue(BxISBODITransaction tx, BxPPSDataSet.GoodsIssueLineRequestDataTable lines, BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable serialsBatches,
			BxPPSDataSet.IssueReceiptLineBinLocationRequestDataTable binLocations, DateTime docDate, string ref2, string comments, string journalMemo,
			bool throwExceptionOnError, out string errorMessage, DateTime postingDate, int documentNumberingSeries)
		{
			return GoodsIssue(tx, lines, serialsBatches, binLocations, docDate, ref2, comments, journalMemo, throwExceptionOnError, out errorMessage, documentNumberingSeries);
		}

		/// <param name="isFromProductionOrder">the callers pass whether a failed posting throws (else errorMessage tells it)</param>
		/// <returns>the DocEntry of the goods receipt, "" when it was not added</returns>
		public string GoodsReceipt(BxISBODITransaction tx, BxPPSDataSet.ReceiptFromProductionLineRequestDataTable lines, BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable serialsBatches,
			BxPPSDataSet.IssueReceiptLineBinLocationRequestDataTable binLocations, int puODocNum, DateTime docDate, string refDocTC, string remarks, string internalComments,
			bool isFromProductionOrder, out string errorMessage, int sboDocNum)
		{
			return InventoryReceipt(tx, lines, serialsBatches, false, false, puODocNum, docDate, refDocTC, remarks, internalComments, isFromProductionOrder, out errorMessage, sboDocNum, null);
		}

		/// <summary>A goods receipt tagged with the PDC transaction that posts it (U_BXPPDCTransactionType).</summary>
		public string GoodsReceipt(BxISBODITransaction tx, BxPPSDataSet.ReceiptFromProductionLineRequestDataTable lines, BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable serialsBatches,
			BxPPSDataSet.IssueReceiptLineBinLocationRequestDataTable binLocations, int puODocNum, DateTime docDate, string ref2, string comments, string journalMemo,
			bool throwExceptionOnError, ref string errorMessage, int documentNumberingSeries, BxPPSDataSet.VVPDCTransactionTypeEnum pdcTransactionType)
		{
			return InventoryReceipt(tx, lines, serialsBatches, false, false, puODocNum, docDate, ref2, comments, journalMemo, throwExceptionOnError, out errorMessage, documentNumberingSeries, pdcTransactionType);
		}

		#endregion

		#region Receipt from production

		/// <summary>Receipt of the main products of production orders (lines based on the order, no order line).</summary>
		/// <param name="ignoreProductionOrderPlannedQuantities">the callers pass whether a failed posting throws (else errorMessage tells it)</param>
		public void ReceiptFromProductionMainProduct(BxISBODITransaction tx, BxPPSDataSet.ReceiptFromProductionLineRequestDataTable lines, BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable serialsBatches,
			BxPPSDataSet.IssueReceiptLineBinLocationRequestDataTable binLocations, int puODocNum, DateTime docDate, string ref2, string comments, string journalMemo,
			bool ignoreProductionOrderPlannedQuantities, out string errorMessage, int dnSeries)
		{
			InventoryReceipt(tx, lines, serialsBatches, true, false, puODocNum, docDate, ref2, comments, journalMemo, ignoreProductionOrderPlannedQuantities, out errorMessage, dnSeries, null);
		}

		/// <summary>The receipt of a PDC booking; postingDate is the booking's date (the document is dated docDate).</summary>
		public void ReceiptFromProductionMainProduct(BxISBODITransaction tx, BxPPSDataSet.ReceiptFromProductionLineRequestDataTable lines, BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable serialsBatches,
			BxPPSDataSet.IssueReceiptLineBinLocationRequestDataTable binLocations, int puODocNum, DateTime docDate, string ref2, string comments, string journalMemo,
			bool throwExceptionOnError, out string errorMessage, DateTime postingDate, int documentNumberingSeries)
		{
			InventoryReceipt(tx, lines, serialsBatches, true, false, puODocNum, docDate, ref2, comments, journalMemo, throwExceptionOnError, out errorMessage, documentNumberingSeries, null);
		}

		/// <summary>The receipt tagged with the PDC transaction that posts it (the undo of an issue for production).</summary>
		/// <param name="bTransferToCancel">the callers pass whether a failed posting throws (else resultMessage tells it)</param>
		public void ReceiptFromProductionMainProduct(BxISBODITransaction sboTx, BxPPSDataSet.ReceiptFromProductionLineRequestDataTable rfplrdt, BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable serialsAndBatches,
			BxPPSDataSet.IssueReceiptLineBinLocationRequestDataTable binLocations, int nTransactionReasonExcelID, DateTime now, string docCur, string comment, string ref2,
			bool bTransferToCancel, out string resultMessage, int numberingSeries, BxPPSDataSet.VVPDCTransactionTypeEnum type)
		{
			InventoryReceipt(sboTx, rfplrdt, serialsAndBatches, true, false, nTransactionReasonExcelID, now, docCur, comment, ref2, bTransferToCancel, out resultMessage, numberingSeries, type);
		}

		/// <summary>Receipt of by-products and unfinished products: each line based on its production order line.</summary>
		public void ReceiptFromProductionByOrUfProduct(BxISBODITransaction tx, BxPPSDataSet.ReceiptFromProductionLineRequestDataTable lines, BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable serialsBatches,
			BxPPSDataSet.IssueReceiptLineBinLocationRequestDataTable binLocations, int puODocNum, DateTime docDate, string ref2, string comments, string journalMemo,
			bool throwExceptionOnError, ref string errorMessage, int documentNumberingSeries)
		{
			InventoryReceipt(tx, lines, serialsBatches, true, true, puODocNum, docDate, ref2, comments, journalMemo, throwExceptionOnError, out errorMessage, documentNumberingSeries, null);
		}

		/// <summary>The receipt of a PDC booking; postingDate is the booking's date (the document is dated docDate).</summary>
		public void ReceiptFromProductionByOrUfProduct(BxISBODITransaction tx, BxPPSDataSet.ReceiptFromProductionLineRequestDataTable lines, BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable serialsBatches,
			BxPPSDataSet.IssueReceiptLineBinLocationRequestDataTable binLocations, int puODocNum, DateTime docDate, string ref2, string comments, string journalMemo,
			bool throwExceptionOnError, out string errorMessage, DateTime postingDate, int documentNumberingSeries)
		{
			InventoryReceipt(tx, lines, serialsBatches, true, true, puODocNum, docDate, ref2, comments, journalMemo, throwExceptionOnError, out errorMessage, documentNumberingSeries, null);
		}

		/// <summary>
		/// A goods receipt (OIGN) of the lines: based on their production orders (baseOnOrder; with the order line
		/// when baseOnOrderLine or when a line without product names one: the return of a component) or free, PMX
		/// fields on the lines of PMX transactions. The stock of the warehouses, of the lines' bin locations and their
		/// batches and serial numbers (rows linked by the line's Code) goes up.
		/// </summary>
		private string InventoryReceipt(BxISBODITransaction tx, BxPPSDataSet.ReceiptFromProductionLineRequestDataTable lines, BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable serialsBatches, bool baseOnOrder, bool baseOnOrderLine,
			int puODocNum, DateTime docDate, string ref2, string comments, string journalMemo, bool throwExceptionOnError, out string errorMessage, int series,
			BxPPSDataSet.VVPDCTransactionTypeEnum? pdcTransactionType)
		{
			using (SBODIBOInventoryGenEntry doc = new SBODIBOInventoryGenEntry(tx.Company))
			{
				bool first = true;
				foreach (BxPPSDataSet.ReceiptFromProductionLineRequestRow line in lines)
				{
					if (line.QuantityTrans <= 0)
						return InventoryDocumentFailed(L.QuantityMustBeGreaterThanZero, throwExceptionOnError, out errorMessage);
					if (!first)
						doc.Document_Lines_Add();
					first = false;
					if (baseOnOrder)
					{
						doc.Document_Lines_BaseType = SBODIBODocuments.Document_Lines_BaseTypeEnum.bot_ProductionOrder;
						doc.Document_Lines_BaseEntry = line.ProductionOrderDocEntryTrans;
						if (baseOnOrderLine || (BxCoreUtility.IsEmpty(line.ProductCodeTrans) && !line.IsNull("ProductionOrderDocLineTrans")))
							doc.Document_Lines_BaseLine = line.ProductionOrderDocLineTrans;
					}
					if (!BxCoreUtility.IsEmpty(line.ProductCodeTrans)) doc.Document_Lines_ItemCode = line.ProductCodeTrans;
					doc.Document_Lines_Quantity = BxCoreUtility.DecimalToDouble(line.QuantityTrans);
					if (!BxCoreUtility.IsEmpty(line.WarehouseCodeTrans)) doc.Document_Lines_WarehouseCode = line.WarehouseCodeTrans;
					if (!BxCoreUtility.IsEmpty(line.AccountCodeTrans)) doc.Document_Lines_AccountCode = line.AccountCodeTrans;
					if (!BxCoreUtility.IsEmpty(line.CostingCodeTrans)) doc.Document_Lines_DistibutionRule = line.CostingCodeTrans;
					if (!BxCoreUtility.IsEmpty(line.UnitPriceTrans)) doc.Document_Lines_UnitPrice = BxCoreUtility.DecimalToDouble(line.UnitPriceTrans);
					if (line.IsPmxTransactionTrans)
					{
						if (!BxCoreUtility.IsEmpty(line.PmxStorageLocationCodeTrans)) doc.Document_Lines_SetUserFieldValue("U_PMX_LOCO", line.PmxStorageLocationCodeTrans);
						if (!BxCoreUtility.IsEmpty(line.PmxQualityStatusCodeTrans)) doc.Document_Lines_SetUserFieldValue("U_PMX_QYSC", line.PmxQualityStatusCodeTrans);
						if (!BxCoreUtility.IsEmpty(line.PmxQuantityTrans)) doc.Document_Lines_SetUserFieldValue("U_PMX_QUAN", line.PmxQuantityTrans);
						if (!BxCoreUtility.IsEmpty(line.PmxBatchTrans)) doc.Document_Lines_SetUserFieldValue("U_PMX_BATC", line.PmxBatchTrans);
						if (!BxCoreUtility.IsEmpty(line.PmxBatch2Trans)) doc.Document_Lines_SetUserFieldValue("U_PMX_BAT2", line.PmxBatch2Trans);
						if (!BxCoreUtility.IsEmpty(line.PmxBestBeforeDateTrans)) doc.Document_Lines_SetUserFieldValue("U_PMX_BBDT", line.PmxBestBeforeDateTrans);
						if (!BxCoreUtility.IsEmpty(line.PmxLUIDTrans)) doc.Document_Lines_SetUserFieldValue("U_PMX_LUID", line.PmxLUIDTrans);
						if (!BxCoreUtility.IsEmpty(line.PmxSSCCTrans)) doc.Document_Lines_SetUserFieldValue("U_PMX_SSCC", line.PmxSSCCTrans);
					}
				}
				string docEntry = InventoryDocumentAdd(tx, doc, puODocNum, docDate, ref2, comments, journalMemo, throwExceptionOnError, out errorMessage, series, pdcTransactionType);
				if (errorMessage != null)
					return docEntry;
				foreach (BxPPSDataSet.ReceiptFromProductionLineRequestRow line in lines)
				{
					string item = line.ProductCodeTrans.ToSQLString(), warehouse = line.WarehouseCodeTrans.ToSQLString();
					if (!BxCoreUtility.IsEmpty(line.BinLocationTrans) && !BxCoreUtility.IsEmpty(line.ProductCodeTrans) && !BxCoreUtility.IsEmpty(line.WarehouseCodeTrans))
						InventoryStockAdd(tx, "OIBQ", "\"ItemCode\" = " + item + " AND \"BinAbs\" = " + line.BinLocationTrans.ToSQLString(),
							"\"ItemCode\", \"WhsCode\", \"BinAbs\"", item + ", " + warehouse + ", " + line.BinLocationTrans.ToSQLString(), "\"OnHandQty\"", line.QuantityTrans);
					if (serialsBatches == null || BxCoreUtility.IsEmpty(line.ProductCodeTrans) || BxCoreUtility.IsEmpty(line.WarehouseCodeTrans))
						continue;
					foreach (BxPPSDataSet.IssueReceiptLineSerialBatchRequestRow serialBatch in serialsBatches.Where(r => r.ReceiveFromProductionLineReqCodeTrans == line.Code || r.GoodsReceiptLineReqCodeTrans == line.Code))
					{
						string number = serialBatch.SerialBatchNoTrans.ToSQLString();
						if (serialBatch.IsSerialNumberTrans)
							CustomizingExecute(tx, "INSERT INTO \"OSRI\" (\"ItemCode\", \"InternalSerialNumber\", \"WarehouseCode\", \"Status\") VALUES (" + item + ", " + number + ", " + warehouse + ", 0)");
						else
							InventoryStockAdd(tx, "OIBT", "\"ItemCode\" = " + item + " AND \"BatchNumber\" = " + number + " AND \"Warehouse\" = " + warehouse,
								"\"ItemCode\", \"BatchNumber\", \"Warehouse\"", item + ", " + number + ", " + warehouse, "\"Quantity\"", serialBatch.QuantityTrans);
					}
				}
				return docEntry;
			}
		}

		/// <summary>Adds quantity to the quantity field of the row of a stock table found by where, made first (fields = values) when missing.</summary>
		private static void InventoryStockAdd(BxISBODITransaction tx, string table, string where, string fields, string values, string quantityField, decimal quantity)
		{
			CustomizingExecute(tx, "INSERT INTO \"" + table + "\" (" + fields + ", " + quantityField + ") SELECT " + values + ", 0 FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM \"" + table + "\" WHERE " + where + ")");
			CustomizingExecute(tx, "UPDATE \"" + table + "\" SET " + quantityField + " = COALESCE(" + quantityField + ", 0) + " + quantity.ToSQLString() + " WHERE " + where);
		}

		/// <summary>Sets the header and adds the document: its DocEntry, or "" with errorMessage set (thrown when throwExceptionOnError).</summary>
		private static string InventoryDocumentAdd(BxISBODITransaction tx, SBODIBODocuments doc, int puODocNum, DateTime docDate, string ref2, string comments, string journalMemo,
			bool throwExceptionOnError, out string errorMessage, int series, BxPPSDataSet.VVPDCTransactionTypeEnum? pdcTransactionType)
		{
			if (series > 0) doc.Series = series;
			doc.DocDate = docDate;
			if (ref2 != null) doc.Reference2 = ref2;
			if (comments != null) doc.Comments = comments;
			if (journalMemo != null) doc.JournalMemo = journalMemo;
			if (!BxCoreUtility.IsEmpty(puODocNum)) doc.Document_SetUserFieldValue("U_BXPOutsourcingPuODocNumber", puODocNum);
			if (pdcTransactionType.HasValue) doc.Document_SetUserFieldValue("U_BXPPDCTransactionType", pdcTransactionType.Value);
			errorMessage = doc.Add(throwExceptionOnError);
			return errorMessage == null ? tx.Company.GetNewObjectKey() : "";
		}

		private static string InventoryDocumentFailed(string error, bool throwExceptionOnError, out string errorMessage)
		{
			if (throwExceptionOnError)
				throw new Exception(error);
			errorMessage = error;
			return "";
		}

		#endregion

		#region Goods receipt PO of outsourced operations (OPDN/PDN1, PDN10)

		/// <summary>
		/// Receives quantity of the purchase order line into a goods receipt PO of the supplier tagged with bxID
		/// (U_BXPBxID), and lowers the line's open quantity. Written in the DI transaction's database transaction; an
		/// error (unknown item or order line) goes to errorMessage, or is thrown when throwExceptionOnError.
		/// </summary>
		public void GoodsReceiptPOCreate(BxISBODITransaction tx, string supplierCode, int puOrderDocEntry, int puOrderLineNum, string itemCode, double quantity, string bxID,
			DateTime docDate, string ref2, string comments, string journalMemo, string vendorRefNo, bool throwExceptionOnError, ref string errorMessage)
		{
			string lineWhere = " WHERE \"DocEntry\" = " + puOrderDocEntry.ToSQLString() + " AND \"LineNum\" = " + puOrderLineNum.ToSQLString();
			string error = null;
			if (CustomizingScalar(tx, "SELECT 1 FROM \"OITM\" WHERE \"ItemCode\" = " + itemCode.ToSQLString()) == null)
				error = "PDN1 line 0: item " + itemCode + " does not exist";
			else if (CustomizingScalar(tx, "SELECT 1 FROM \"POR1\"" + lineWhere) == null)
				error = "No purchase order line " + puOrderLineNum + " in purchase order " + puOrderDocEntry;
			if (error != null)
			{
				InventoryDocumentFailed(error, throwExceptionOnError, out errorMessage);
				return;
			}
			int docEntry = BxCoreUtility.ToInt(CustomizingScalar(tx, "SELECT COALESCE(MAX(\"DocEntry\"), 0) + 1 FROM \"OPDN\" FOR UPDATE"));
			int docNum = BxCoreUtility.ToInt(CustomizingScalar(tx, "SELECT COALESCE(MAX(\"DocNum\"), 0) + 1 FROM \"OPDN\""));
			CustomizingExecute(tx, "INSERT INTO \"OPDN\" (\"DocEntry\", \"DocNum\", \"CardCode\", \"DocDate\", \"DocDueDate\", \"Ref2\", \"NumAtCard\", \"Comments\", \"JrnlMemo\", \"U_BXPBxID\") VALUES ("
				+ docEntry.ToSQLString() + ", " + docNum.ToSQLString() + ", " + supplierCode.ToSQLString() + ", " + docDate.ToSQLString() + ", " + docDate.ToSQLString() + ", "
				+ ref2.ToSQLString() + ", " + vendorRefNo.ToSQLString() + ", " + comments.ToSQLString() + ", " + journalMemo.ToSQLString() + ", " + bxID.ToSQLString() + ")");
			CustomizingExecute(tx, "INSERT INTO \"PDN1\" (\"DocEntry\", \"LineNum\", \"BaseDocumentType\", \"BaseEntry\", \"BaseLine\", \"ItemCode\", \"Quantity\", \"Price\")"
				+ " SELECT " + docEntry.ToSQLString() + ", 0, 22, \"DocEntry\", \"LineNum\", \"ItemCode\", " + quantity.ToSQLString() + ", \"UnitPrice\" FROM \"POR1\"" + lineWhere);
			CustomizingExecute(tx, "UPDATE \"POR1\" SET \"OpenQuantity\" = GREATEST(COALESCE(\"OpenQuantity\", \"Quantity\") - " + quantity.ToSQLString() + ", 0)"
				+ lineWhere);
		}

		/// <summary>The DocEntry of the goods receipt PO tagged with bxID, -1 when there is none.</summary>
		public int GoodsReceiptPOGetDocEntryForBxID(BxISBODITransaction tx, string bxID)
		{
			object docEntry = CustomizingScalar(tx, "SELECT MAX(\"DocEntry\") FROM \"OPDN\" WHERE \"U_BXPBxID\" = " + bxID.ToSQLString());
			return docEntry == null ? -1 : BxCoreUtility.ToInt(docEntry);
		}

		/// <summary>Adds the text line lineSeq after the last line of the goods receipt PO.</summary>
		public void GoodsReceiptPOTextLineCreate(BxISBODITransaction tx, int goodsReceiptDocEntry, int lineSeq, string lineText)
		{
			CustomizingExecute(tx, "INSERT INTO \"PDN10\" (\"DocEntry\", \"LineSeq\", \"AftLineNum\", \"OrderNum\", \"LineType\", \"LineText\", \"ObjType\", \"LogInstanc\")"
				+ " SELECT " + goodsReceiptDocEntry.ToSQLString() + ", " + lineSeq.ToSQLString() + ", COALESCE(MAX(\"LineNum\"), 0), " + (lineSeq + 1).ToSQLString() + ", 'T', "
				+ lineText.ToSQLString() + ", 20, 0 FROM \"PDN1\" WHERE \"DocEntry\" = " + goodsReceiptDocEntry.ToSQLString());
		}

		#endregion

		#region Journal entries (OJDT/JDT1)

		/// <summary>
		/// A manual journal entry of the lines (account, debit, credit, reference 2 of the line or ref2), dated
		/// refDate; debits and credits must balance. The lines carry no cost centres, so useSegregationByCostCenter
		/// changes nothing. errorMessage is null when it was added.
		/// </summary>
		public void JournalEntryCreate(BxISBODITransaction tx, BxPPSDataSet.JournalEntryLinesDataTable journalEntryLinesDT, DateTime transactionDateTime, DateTime dueDate, DateTime refDate,
			string docCur, string ref2, string remarks, bool useSegregationByCostCenter, out string errorMessage)
		{
			errorMessage = null;
			BxPPSDataSet.JournalEntryLinesRow[] lines = journalEntryLinesDT.Rows.Cast<BxPPSDataSet.JournalEntryLinesRow>().Where(r => r.RowState != DataRowState.Deleted).ToArray();
			decimal balance = lines.Sum(l => l.DebitAmountSBO - l.CreditAmountSBO);
			if (lines.Length == 0 || balance != 0m)
			{
				errorMessage = lines.Length == 0 ? "The journal entry has no lines" : "The journal entry is not balanced (debit - credit = " + balance + ")";
				return;
			}
			int transId = BxCoreUtility.ToInt(CustomizingScalar(tx, "SELECT COALESCE(MAX(CAST(\"TransactionNumber\" AS SIGNED)), 0) + 1 FROM \"OJDT\" FOR UPDATE"));
			CustomizingExecute(tx, "INSERT INTO \"OJDT\" (\"TransactionNumber\", \"TransactionType\", \"RefDate\", \"DueDate\", \"TaxDate\", \"Ref2\", \"Memo\", \"TransCurr\") VALUES ("
				+ transId.ToString().ToSQLString() + ", 30, " + refDate.ToSQLString() + ", " + dueDate.ToSQLString() + ", " + transactionDateTime.ToSQLString() + ", "
				+ ref2.ToSQLString() + ", " + remarks.ToSQLString() + ", " + docCur.ToSQLString() + ")");
			for (int i = 0; i < lines.Length; i++)
			{
				string lineRef2 = BxCoreUtility.IsEmpty(lines[i].Reference2SBO) ? ref2 : lines[i].Reference2SBO;
				CustomizingExecute(tx, "INSERT INTO \"JDT1\" (\"TransactionKey\", \"RowNumber\", \"TransType\", \"AccountCode\", \"DebitAmount\", \"CreditAmount\", \"Reference2\", \"Ref2\", \"RefDate\") VALUES ("
					+ transId.ToString().ToSQLString() + ", " + i.ToString().ToSQLString() + ", '30', " + lines[i].AccountCodeSBO.ToSQLString() + ", " + lines[i].DebitAmountSBO.ToSQLString() + ", "
					+ lines[i].CreditAmountSBO.ToSQLString() + ", " + lineRef2.ToSQLString() + ", " + lineRef2.ToSQLString() + ", " + refDate.ToSQLString() + ")");
			}
		}

		/// <summary>
		/// The journal entry lines that a receipt from production, a goods receipt (transaction type 59) and a goods
		/// issue (60) posted, found by the document's DocEntry (CreatedBy); an empty DocEntry is left out.
		/// </summary>
		public BxPPSDataSet.JournalEntryLinesDataTable JournalEntryLinesQuery(BxIDALTransaction tx, int receiptFromProductionDocEntry, int goodsReceiptDocEntry, int goodsIssueDocEntry)
		{
			int[] receipts = new[] { receiptFromProductionDocEntry, goodsReceiptDocEntry }.Where(d => !BxCoreUtility.IsEmpty(d)).ToArray();
			string where = "(\"TransType\" = '59' AND \"CreatedBy\" IN (" + (receipts.Length == 0 ? "NULL" : string.Join(", ", receipts.Select(d => d.ToSQLString()))) + "))"
				+ " OR (\"TransType\" = '60' AND \"CreatedBy\" = " + (BxCoreUtility.IsEmpty(goodsIssueDocEntry) ? "NULL" : goodsIssueDocEntry.ToSQLString()) + ")";
			return tx.QueryDataTable<BxPPSDataSet.JournalEntryLinesDataTable>(where, "\"TransactionKey\", \"RowNumber\"");
		}

		#endregion

		#endregion
	}
}
