// The data-access module, purchasing and outsourcing: purchase orders, quotations and requests, the add-on's
// outsourcing extensions of their lines, goods receipts PO for outsourced operations and the delivery note data.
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
		#region Purchasing and outsourcing

		/// <summary>The first row of the query, or null.</summary>
		private static TRow PurchasingFirstRow<TRow>(DataTable table) where TRow : DataRow
		{
			return table.Rows.Count > 0 ? (TRow)table.Rows[0] : null;
		}

		public BxPPSDataSet.PurchaseOrdersRow PurchaseOrderQuery(BxIDALTransaction tx, string where, string orderBy)
		{
			return PurchasingFirstRow<BxPPSDataSet.PurchaseOrdersRow>(tx.QueryDataTable<BxPPSDataSet.PurchaseOrdersDataTable>(where, orderBy));
		}

		public BxPPSDataSet.PurchaseOrders_LinesRow PurchaseOrderLineQuery(BxIDALTransaction tx, string where, string orderBy)
		{
			return PurchasingFirstRow<BxPPSDataSet.PurchaseOrders_LinesRow>(tx.QueryDataTable<BxPPSDataSet.PurchaseOrders_LinesDataTable>(where, orderBy));
		}

		public BxPPSDataSet.PurchaseQuotationsRow PurchaseQuotationQuery(BxIDALTransaction tx, string where, string orderBy)
		{
			return PurchasingFirstRow<BxPPSDataSet.PurchaseQuotationsRow>(tx.QueryDataTable<BxPPSDataSet.PurchaseQuotationsDataTable>(where, orderBy));
		}

		public BxPPSDataSet.PurchaseQuotations_LinesRow PurchaseQuotationLineQuery(BxIDALTransaction tx, string where, string orderBy)
		{
			return PurchasingFirstRow<BxPPSDataSet.PurchaseQuotations_LinesRow>(tx.QueryDataTable<BxPPSDataSet.PurchaseQuotations_LinesDataTable>(where, orderBy));
		}

		public BxPPSDataSet.PurchaseRequestsRow PurchaseRequestQuery(BxIDALTransaction tx, string where, string orderBy)
		{
			return PurchasingFirstRow<BxPPSDataSet.PurchaseRequestsRow>(tx.QueryDataTable<BxPPSDataSet.PurchaseRequestsDataTable>(where, orderBy));
		}

		public BxPPSDataSet.PurchaseOrderLineExtensionRow PurchaseOrderLineExtensionQuery(BxIDALTransaction tx, string where, string orderBy = null)
		{
			return PurchasingFirstRow<BxPPSDataSet.PurchaseOrderLineExtensionRow>(PurchaseOrderLineExtensionsQuery(tx, where, orderBy));
		}

		public BxPPSDataSet.PurchaseOrderLineExtensionDataTable PurchaseOrderLineExtensionsQuery(BxIDALTransaction tx, string where, string orderBy = null)
		{
			return tx.QueryDataTable<BxPPSDataSet.PurchaseOrderLineExtensionDataTable>(where, orderBy);
		}

		/// <summary>
		/// The outsourcing lines of the open purchase orders that still wait for goods, with the order's due date and
		/// the supplier's name, earliest due date first.
		/// </summary>
		public BxPPSDataSet.PurchaseOrderLineExtensionDataTable PurchaseOrderLineExtensionQueryOutsorcedManufacturingOverview(BxIDALTransaction tx)
		{
			BxPPSDataSet.PurchaseOrderLineExtensionDataTable ext = BxPPSDataSet.Me.PurchaseOrderLineExtension;
			BxPPSDataSet.PurchaseOrdersDataTable po = BxPPSDataSet.Me.PurchaseOrders;
			string sql = "SELECT e.*, o.\"DocDueDate\" AS \"PurchaseOrderDueDateTrans\", c.\"CardName\" AS \"SupplierNameTrans\""
				+ " FROM " + ext.QDBTableName() + " e"
				+ " INNER JOIN " + po.QDBTableName() + " o ON o." + po.DocEntryColumn.DBColumnName() + " = e." + ext.PurchaseOrderDocEntryColumn.DBColumnName()
				+ " LEFT JOIN \"OCRD\" c ON c.\"CardCode\" = e." + ext.SupplierColumn.DBColumnName()
				+ " WHERE o." + po.DocStatusSBOColumn.DBColumnName() + " = 'O' AND COALESCE(o." + po.CancelledSBOColumn.DBColumnName() + ", 'N') <> 'Y'"
				+ " AND COALESCE(e.\"U_BXPQuantityReceived\", 0) < COALESCE(e.\"U_BXPQuantityOnOrder\", 0)";
			return tx.QueryDataTable<BxPPSDataSet.PurchaseOrderLineExtensionDataTable>(sql, "o.\"DocDueDate\", e.\"Code\"");
		}

		public BxPPSDataSet.PurchaseOrderLineMaterialsDataTable PurchaseOrderLineMaterialsQuery(BxIDALTransaction tx, string where, string orderBy = null)
		{
			return tx.QueryDataTable<BxPPSDataSet.PurchaseOrderLineMaterialsDataTable>(where, orderBy);
		}

		public BxPPSDataSet.PurchaseOrderLineProductsDataTable PurchaseOrderLineProductsQuery(BxIDALTransaction tx, string where, string orderBy = null)
		{
			return tx.QueryDataTable<BxPPSDataSet.PurchaseOrderLineProductsDataTable>(where, orderBy);
		}

		public BxPPSDataSet.PurchaseQuotationLineExtensionRow PurchaseQuotationLineExtensionQuery(BxIDALTransaction tx, string where)
		{
			return PurchasingFirstRow<BxPPSDataSet.PurchaseQuotationLineExtensionRow>(PurchaseQuotationLineExtensionsQuery(tx, where, null));
		}

		public BxPPSDataSet.PurchaseQuotationLineExtensionDataTable PurchaseQuotationLineExtensionsQuery(BxIDALTransaction tx, string where, string orderBy)
		{
			return tx.QueryDataTable<BxPPSDataSet.PurchaseQuotationLineExtensionDataTable>(where, orderBy);
		}

		/// <summary>Writes the new text lines of purchase orders (POR10).</summary>
		public void PurchaseOrderTextLinesCreate(BxIDALTransaction tx, BxPPSDataSet.PurchaseOrders_TextLinesDataTable textLines)
		{
			tx.UpdateUserTable(textLines);
		}

		/// <summary>Writes the new text lines of purchase quotations (PQT10).</summary>
		public void PurchaseQuotationTextLinesCreate(BxIDALTransaction tx, BxPPSDataSet.PurchaseQuotations_TextLinesDataTable textLines)
		{
			tx.UpdateUserTable(textLines);
		}

		/// <summary>The customer connected to the vendor (OCRD.ConnBP), or null when it has none.</summary>
		public string SupplierGetLinkedCustomerForVendor(BxIDALTransaction tx, string vendorCode)
		{
			using (TxISQLRecordset rs = tx.GetRecordset("SELECT \"ConnBP\" FROM \"OCRD\" WHERE \"CardCode\" = " + vendorCode.ToSQLString()))
			{
				if (rs.EoF || rs.GetFieldValue("ConnBP") is DBNull)
					return null;
				return rs.GetFieldString("ConnBP");
			}
		}

		/// <summary>
		/// The delivery note of outsourcing material sent to a supplier: the header (supplier, its address, the
		/// purchase order number) and one line per item of the given documents, a stock transfer (OWTR) where the
		/// pair's flag is true, a goods issue (OIGE) otherwise, by document number.
		/// </summary>
		public void OutsourcingMaterialTransactionsQueryForDeliveryNote(BxIDALTransaction tx, List<KeyValuePair<int, bool>> docNumbersAndIsTransfer, string cardCode, int puoDocNumber,
			out BxPPSDataSet.OutsourcingDeliveryNoteHeaderDataTable headerTable, out BxPPSDataSet.OutsourcingDeliveryNoteLineDataTable linesTable)
		{
			headerTable = tx.QueryDataTable<BxPPSDataSet.OutsourcingDeliveryNoteHeaderDataTable>(
				"SELECT c.\"CardCode\", c.\"CardName\", c.\"Address\", " + puoDocNumber.ToSQLString() + " AS \"PurchaseOrderDocNum\""
				+ " FROM \"OCRD\" c WHERE c.\"CardCode\" = " + cardCode.ToSQLString(), null);
			List<string> parts = new List<string>();
			foreach (bool isTransfer in new[] { true, false })
			{
				List<string> docNums = docNumbersAndIsTransfer.Where(p => p.Value == isTransfer).Select(p => p.Key.ToSQLString()).Distinct().ToList();
				if (docNums.Count == 0)
					continue;
				// the goods issue tables name the document number and warehouse as their typed tables do
				string header = isTransfer ? "OWTR" : "OIGE", lines = isTransfer ? "WTR1" : "IGE1";
				string docNum = isTransfer ? "h.\"DocNum\"" : "h.\"DocumentNumber\"", warehouse = isTransfer ? "l.\"WhsCode\"" : "l.\"WarehouseCode\"";
				parts.Add("SELECT " + docNum + " AS \"DocNum\", " + (isTransfer ? "'Y'" : "'N'") + " AS \"IsTransfer\", h.\"DocDate\", l.\"LineNum\", l.\"ItemCode\", i.\"ItemName\","
					+ " i.\"InvntryUom\", l.\"Quantity\", " + warehouse + " AS \"WhsCode\""
					+ " FROM \"" + header + "\" h INNER JOIN \"" + lines + "\" l ON l.\"DocEntry\" = h.\"DocEntry\""
					+ " LEFT JOIN \"OITM\" i ON i.\"ItemCode\" = l.\"ItemCode\""
					+ " WHERE " + docNum + " IN (" + string.Join(", ", docNums) + ")");
			}
			linesTable = parts.Count == 0 ? new BxPPSDataSet.OutsourcingDeliveryNoteLineDataTable()
				: tx.QueryDataTable<BxPPSDataSet.OutsourcingDeliveryNoteLineDataTable>("SELECT * FROM (" + string.Join(" UNION ALL ", parts) + ") d", "\"DocNum\", \"LineNum\"");
		}

		#endregion
	}
}
