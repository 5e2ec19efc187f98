/*
 * Posts production issues and purchase-order goods receipts, pairing a read-only ADO.NET
 * transaction for lookups with an SBO DI transaction for writes. Both are committed SBO first and
 * rolled back on failure. The session-based IssueForProduction resolves the production order and
 * can add each line's quantity to the matching outsourcing purchase order line material. When a
 * line has no serial/batch rows, it generates them from a user query, saves the updated materials
 * and delegates to the transaction-based overload. GoodsReceiptPOCreate receives one purchase
 * order line and copies the order's text lines. The serial/batch generators fill booking or
 * outsourcing rows from a user query and check that the quantities sum to the expected total.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq;

using BxLibCore;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using BxDALInterfaces;
using BxDALforADONET;
using SAPbobsCOM;
using BxDALforSBODIAPI;


using BxPPSDALModules;

using BxPPS_DAL;
using BxPPSLocalization;
using BxPPS_BLL;

#endregion

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {
        /// <summary>
        /// Appends one inventory row's values to each of the line's separator-joined Pmx strings,
        /// so repeated calls build parallel lists where the nth segment of every string comes from
        /// the nth call. Every string receives a segment on every call, even an empty one, so
        /// positions stay aligned across the strings. Because the separator goes before the value,
        /// a string that starts empty begins with the separator, e.g. "" then ";B1" then ";B1;B2".
        /// </summary>
        private void SetLineValuesOfSiloTankConsummationAlgorithmIssueForProduction(BxPPSDataSet.IssueForProductionLineRequestRow line, BxPPSDataSet.PMXProductionComponentsLineRow invRow, BxPPSDataSet.ItemsRow itemInfo, double quantity, string separator)
        {
            #region Anadir informacion adicional para lote, serial ó certificado de analisis
			// Items without batch or serial management still get an empty segment to keep their
			// position.
			if (itemInfo.ManageBatchNumbersSBO || itemInfo.ManageSerialNumbersSBO)
			{
				line.PmxBatchTrans = line.PmxBatchTrans + separator + invRow.BatchTrans;
				line.PmxBatch2Trans = line.PmxBatch2Trans + separator + invRow.Batch2Trans;
			}
			else
			{
				line.PmxBatchTrans = line.PmxBatchTrans + separator + string.Empty;
				line.PmxBatch2Trans = line.PmxBatch2Trans + separator + string.Empty;
			}

			// Dates not after BxCoreUtility.NULL_Date are written as an empty segment instead of a
			// formatted date.
			if (invRow.BestBeforeDateTrans > BxCoreUtility.NULL_Date)
				line.PmxBestBeforeDateTrans = line.PmxBestBeforeDateTrans + separator + BxCoreUtility.DateToString(invRow.BestBeforeDateTrans);
			else
				line.PmxBestBeforeDateTrans = line.PmxBestBeforeDateTrans + separator;

			line.PmxStorageLocationCodeTrans = line.PmxStorageLocationCodeTrans + separator + invRow.StorageLocationCodeTrans;

			// A LUID of zero or less is treated as absent and leaves an empty segment.
			if (invRow.LUIDTrans > 0)
				line.PmxLUIDTrans = line.PmxLUIDTrans + separator + invRow.LUIDTrans;
			else
				line.PmxLUIDTrans = line.PmxLUIDTrans + separator;

			line.PmxSSCCTrans = line.PmxSSCCTrans + separator + invRow.SSCCTrans;
			line.PmxQualityStatusCodeTrans = line.PmxQualityStatusCodeTrans + separator + invRow.QualityStatusCodeTrans;
			line.PmxQuantityTrans = line.PmxQuantityTrans + separator + BxCoreUtility.DoubleToString(quantity);

			// For catch-weight items the second-unit quantity is pieces times the default piece
			// weight, rounded to the item's Uom2 decimals; e.g. quantity 3, weight 2.5, 2 decimals
			// gives 7.5.
			if (itemInfo.IsCatchWeightItemTrans)
				line.PmxQuantityUom2Trans = line.PmxQuantityUom2Trans + separator + BxCoreUtility.DoubleToString(Math.Round(quantity * Convert.ToDouble(itemInfo.DefaultWeightForPieceTrans), itemInfo.Uom2DecimalsTrans));
			else
				line.PmxQuantityUom2Trans = line.PmxQuantityUom2Trans + separator;
			#endregion
        }

        /// <summary>
        /// Forwards to the overload that also takes a timestamp, supplying the value of
        /// tx.DBConnectionParams.GetDateTimeNow(); the caller owns both transactions and must
        /// commit them.
        /// </summary>
        public virtual int IssueForProduction(BxIADONETTransaction atx, BxISBODITransaction tx, BxPPSDataSet.IssueForProductionLineRequestDataTable lines, BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable serialsBatches, BxPPSDataSet.IssueReceiptLineBinLocationRequestDataTable binLocations, int prodOrderDocEntry, int puODocNum, DateTime docDate, string ref2, string comments, string journalMemo, bool throwExceptionOnError, out string errorMessage, int documentNumberingSeries)
        {
            return IssueForProduction(atx, tx, lines, serialsBatches, binLocations, prodOrderDocEntry, puODocNum, docDate, ref2, comments, journalMemo, throwExceptionOnError, out errorMessage, tx.DBConnectionParams.GetDateTimeNow(), documentNumberingSeries);
        }

        /// <summary>
        /// Passes null as the purchase order line extension code, so the outsourcing handling in
        /// the called overload does nothing for any line.
        /// </summary>
        public virtual int IssueForProduction(BxDBConnectionParams session, BxPPSDataSet.IssueForProductionLineRequestDataTable lines, BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable serialsBatches,
											  BxPPSDataSet.IssueReceiptLineBinLocationRequestDataTable binLocations, int prodOrderDocEntry, DateTime docDate, string ref2, string comments, 
											  string journalMemo, bool throwExceptionOnError, out string errorMessage, string fromWarehouse, bool isPmxTransaction)
        {
            return IssueForProduction(session, lines, serialsBatches, binLocations, prodOrderDocEntry, docDate, null, ref2, comments, journalMemo, throwExceptionOnError, out errorMessage, fromWarehouse);
        }

        /// <summary>
        /// Opens its own DAL module and both transactions, so callers must not already hold them
        /// for the same work.
        /// </summary>
        public virtual int IssueForProduction(BxDBConnectionParams session, BxPPSDataSet.IssueForProductionLineRequestDataTable lines, BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable serialsBatches, 
											  BxPPSDataSet.IssueReceiptLineBinLocationRequestDataTable binLocations, int prodOrderDocEntry, DateTime docDate, string purchaseOrderLineExtCode, string ref2, string comments, 
											  string journalMemo, bool throwExceptionOnError, out string errorMessage, string fromWarehouse)
        {
            errorMessage = null;

            // The outsourcing branch may add generated rows to this table, so a null argument is
            // replaced by an empty table.
            if (serialsBatches == null)
                serialsBatches = BxPPSDataSet.Me.NewIssueReceiptLineSerialBatchRequestDataTable();

			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				// Iniciamos una transaccion de ADO.NET solo para lectura de BD virtual
				using (BxIADONETTransaction atx = this.StartADONETReadOnlyTransaction(dal, session))
				{
					// Iniciamos una transaccion en el SBO
					using (BxISBODITransaction tx = this.StartSBODITransaction(dal, session, false))
					{
						try
						{
							#region Gestionar datos del API de Outsourcing
							// Stays 0 unless an extension code is supplied; it is then taken from
							// the purchase order line extension.
							int puODocNum = 0;
							// Only AbsoluteEntrySBO of this row is used, when delegating below.
							BxPPSDataObjectSet.ProductionOrdersObjectRow prodOrderRow = dal.ProdOrderQuery(atx, ClauseEQ(BxPPSDataSet.Me.ProductionOrders.AbsoluteEntrySBOColumn, prodOrderDocEntry), null);
							// Material tables are collected here and written only after every line
							// has been processed, so a failure on any line leaves no material
							// update saved.
							List<BxPPSDataSet.PurchaseOrderLineMaterialsDataTable> poLineMatsToBeUpdated = new List<BxPPSDataSet.PurchaseOrderLineMaterialsDataTable>();   //Array para guardar los materiales de las LinOC subcontratadas

							foreach (BxPPSDataSet.IssueForProductionLineRequestRow line in lines)
							{   // Buscar en las consumiciones si hay la subcontratacion de API de Outsourcing
								// The extension code is the same for every line, so either all
								// lines go through the outsourcing handling or none do.
								if (!BxCoreUtility.IsEmpty(purchaseOrderLineExtCode))
								{   // Actualizar el valor de la cantidad entregada en PurchaseOrderLineMaterials
									string filter = string.Concat(BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PurchaseOrderLineMaterials.PurchaseOrderLineExtensionCodeColumn, purchaseOrderLineExtCode), " AND ",
																  BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PurchaseOrderLineMaterials.ProductionOrderMaterialLineIDColumn, line.ProductionOrderMaterialLineIDTrans));

									BxPPSDataSet.PurchaseOrderLineMaterialsDataTable poLineMatsUpdate = dal.PurchaseOrderLineMaterialsQuery(atx, filter, null);

									// Exactly one material may match the extension code and
									// material line ID; zero or several matches abort the whole
									// issue.
									if (poLineMatsUpdate.Count > 1) throw new Exception(L.MoreThanOnePurchaseOrderLineMaterialFoundForFilterFormat(filter));
									if (poLineMatsUpdate.Count == 0) throw new Exception(L.NoPurchaseOrderLineMaterialFoundForFilterFormat(filter));
									// Adds to the delivered quantity in memory only; the write
									// happens in the loop after this one.
									poLineMatsUpdate[0].QuantityDelivered = poLineMatsUpdate[0].QuantityDelivered + line.QuantityTrans;
									poLineMatsToBeUpdated.Add(poLineMatsUpdate);

									// Get the extension that registers the API
									filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PurchaseOrderLineExtension.CodeColumn, purchaseOrderLineExtCode);
									BxPPSDataSet.PurchaseOrderLineExtensionRow exten = dal.PurchaseOrderLineExtensionQuery(atx, filter, null);
									// Overwritten for every line; all lines read the same
									// extension, so the last value equals the first.
									puODocNum = exten.PurchaseOrderDocNum;
									#region Generar Lotes - Implementacion SerialNumbers y BatchNumbers en extensiones
									BxPPSDataSet.ItemsRow itemInfo = this.ItemsGetByItemCode_InTX(atx, poLineMatsUpdate[0].MaterialCode, true);
									if (itemInfo.ManageBatchNumbersSBO || itemInfo.ManageSerialNumbersSBO)
									{
										// Serial/batch rows are generated only when the caller
										// supplied none for this line's Code, so caller-supplied
										// rows are never duplicated.
										bool find = false;
										foreach (BxPPSDataSet.IssueReceiptLineSerialBatchRequestRow row in serialsBatches)
										{
											if (row.IssueForProductionLineReqCodeTrans == line.Code)
											{
												find = true;
												break;
											}
										}
										if (!find)
										{
											this.GenerateSerialBatchQuantitiesForMaterialFromUserQuery_Outsourcing(atx, itemInfo, serialsBatches, poLineMatsUpdate[0], line.QuantityTrans, line.Code, null, BxPPS_BLL.BxPPS_BLLModulesManager.Get(session).GetSequenceService(), fromWarehouse, line.IsPmxTransactionTrans);
										}
									}
									#endregion
								}

							}
							foreach (BxPPSDataSet.PurchaseOrderLineMaterialsDataTable dt in poLineMatsToBeUpdated)
							{   // Grabar LinOC modificada
								tx.UpdateUserTable(dt);
							}
							#endregion
							// Delegates the document posting inside the same two transactions,
							// using the numbering series resolved through the SBO transaction.
							int rdoc = this.IssueForProduction(atx, tx, lines, serialsBatches, binLocations, prodOrderRow.AbsoluteEntrySBO, puODocNum, docDate, ref2, comments, journalMemo, throwExceptionOnError, out errorMessage, this.GetDocumentNumberingSeries_IssueForProduction(tx));

							// SBO is committed before the ADO.NET transaction; the read-only
							// transaction holds no writes of its own.
							tx.Commit();
							atx.Commit();

							return rdoc;
						}
						catch (Exception ex)
						{
                            // The InTransaction checks avoid rolling back a transaction that has
                            // already committed, e.g. when atx.Commit fails after tx.Commit
                            // succeeded.
                            if (tx.InTransaction)
    							tx.Rollback();
                            if (atx.InTransaction)
    							atx.Rollback();
							// Every failure is rewrapped with a fixed message; the original
							// exception is kept as InnerException.
							throw new Exception("Error in IssueForProduction", ex);
						}
					}
				}
			}
        }

        /// <summary>
        /// Creates the receipt through the DAL, then locates it by a generated identifier to attach
        /// the purchase order's text lines, all in one SBO transaction.
        /// </summary>
        public virtual void GoodsReceiptPOCreate(BxDBConnectionParams session, string supplierCode, int puOrderDocEntry, string itemCode, double quantity, DateTime docDate, string ref2, string comments, string journalMemo, string vendorRefNo, bool throwExceptionOnError, out string errorMessage)
        {
            errorMessage = null;

			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				// Iniciamos una transaccion de ADO.NET solo para lectura de BD virtual
				using (BxIADONETTransaction atx = this.StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{
						// Iniciamos una transaccion en el SBO
						using (BxISBODITransaction sboTx = this.StartSBODITransaction(dal, session, false))
						{
							try
							{
								// Text lines are read before any write so they can be copied once
								// the receipt's DocEntry is known.
								string filter = ClauseEQ(BxPPSDataSet.Me.PurchaseOrders_TextLines.DocEntryColumn, puOrderDocEntry);
								BxPPSDataSet.PurchaseOrders_TextLinesDataTable puOrderTextLines = atx.QueryDataTable<BxPPSDataSet.PurchaseOrders_TextLinesDataTable>(filter, null);

								// Filters by document and item, sorted by line number with a limit
								// of 1, so the receipt uses the lowest-numbered line carrying that
								// item.
								filter = ClauseEQ(BxPPSDataSet.Me.PurchaseOrders_Lines.DocEntrySBOColumn, puOrderDocEntry) + " AND " + ClauseEQ(BxPPSDataSet.Me.PurchaseOrders_Lines.ItemCodeSBOColumn, itemCode);
								string order = BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PurchaseOrders_Lines.LineNumSBOColumn);
								BxPPSDataSet.PurchaseOrders_LinesDataTable lines = atx.QueryDataTable<BxPPSDataSet.PurchaseOrders_LinesDataTable>(filter, order, 1);
								if (lines == null || lines.Count == 0)
								{
									throw new Exception("No purchase order line found for doc entry " + puOrderDocEntry + " and item " + itemCode);
								}

								// A fresh sequence number tags the new document so it can be found
								// afterwards.
								string bxID = base.GetNextSequenceNumber(session).ToString();

								dal.GoodsReceiptPOCreate(sboTx, supplierCode, puOrderDocEntry, lines[0].LineNumSBO, itemCode, quantity, bxID, docDate, ref2, comments, journalMemo, vendorRefNo, throwExceptionOnError, ref errorMessage);

								// The create call returns no DocEntry, so it is looked up by the
								// tag; -1 means no document was found and aborts the transaction.
								int docEntry = dal.GoodsReceiptPOGetDocEntryForBxID(sboTx, bxID);
								if (docEntry == -1) throw new Exception("Cannot get DocEntry for GoodsReceiptPO, BXID=" + bxID);

								this.GoodsReceiptPOTextLinesCreate(sboTx, docEntry, puOrderDocEntry, puOrderTextLines);

								sboTx.Commit();
							}
							catch (Exception ex)
							{
								// The inner handler rolls back SBO and rethrows; the outer handler
								// then rolls back the ADO.NET transaction and wraps again, keeping
								// the original message at each level.
								sboTx.Rollback();
								throw new Exception(ex.Message, ex);
							}
						}

						atx.Commit();
					}
					catch (Exception ex)
					{
						atx.Rollback();
						throw new Exception(ex.Message, ex);
					}
				}
			}
        }

        /// <summary>
        /// Unlike the other methods this opens a read-write ADO.NET transaction, because the update
        /// is written to the virtual database.
        /// </summary>
        public virtual void ProdOrderLineUpdateCompletedAndRejectedQuantities(BxDBConnectionParams session, BxPPSDataSet.ProductionOrders_LinesRow poLine)
        {
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				// Iniciamos una transaccion ADO.NET para escritura/lectura de BD virtual
				using (BxIADONETTransaction atx = this.StartADONETTransaction(dal, session))
				{
					try
					{
						dal.ProdOrderLineRowUpdateCompletedAndRejectedQuantities(atx, poLine);
						atx.Commit();
					}
					catch (Exception ex)
					{
						atx.Rollback();
						throw new Exception(ex.Message, ex);
					}
				}
			}
        }

		/// <summary>
		/// Copies each purchase order text line to the receipt in table order, numbering them from
		/// 0 with the counter i.
		/// </summary>
		protected virtual void GoodsReceiptPOTextLinesCreate(BxISBODITransaction sboTx, int goodsReceiptDocEntry, int puOrderDocEntry, BxPPSDataSet.PurchaseOrders_TextLinesDataTable puOrderTextLines)
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(sboTx.DBConnectionParams).GetDALModule())
			{
				int i = 0;
				foreach (BxPPSDataSet.PurchaseOrders_TextLinesRow itRow in puOrderTextLines)
				{
					dal.GoodsReceiptPOTextLineCreate(sboTx, goodsReceiptDocEntry, i, itRow.LineTextSBO);
					i++;
				}
			}
		}

		/// <summary>
		/// Works in two modes chosen by booking: with a booking it fills PDC serial/batch rows and
		/// needs matQty, pdcSerialBatches and booking. Without one it fills outsourcing request
		/// rows and needs outsourcingMaterialRow and outsourcingSerialBatches.
		/// </summary>
		protected virtual void GenerateSerialBatchQuantitiesForMaterialFromUserQuery(BxIDALTransaction tx, BxPPSDataSet.PDCBookingRow booking, BxPPSDataSet.PDCMaterialQuantitiesRow matQty, BxPPSDataSet.ItemsRow item,
																					 BxPPSDataSet.PDCSerialBatchDataTable pdcSerialBatches, BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable outsourcingSerialBatches, 
																					 BxPPSDataSet.PurchaseOrderLineMaterialsRow outsourcingMaterialRow, decimal outsourcingMaterialQuantity, string issueForProductionLineReqCode, string stockTransferLineReqCode, BxISequenceService seq, string fromWarehouse, bool isPmxTransaction)
        {
			decimal materialQuantity = booking != null ? matQty.UsedQuantity : outsourcingMaterialQuantity;
			string outsourcingMaterialRowExtensionCode = outsourcingMaterialRow != null ? outsourcingMaterialRow.PurchaseOrderLineExtensionCode : "";

			#region Generar diccionario de parametros para la consulta
			Dictionary<string, string> userQueryDict = new Dictionary<string, string>();
			// Booking mode passes employee, operation, posting code, material, booking code and
			// material line ID as query parameters.
			if (booking != null) 
			{
                userQueryDict.Add("[%1]", BxCoreUtility.IntToString(booking.EmployeeID));
                userQueryDict.Add("[%2]", booking.ProductionOrderOperationID);
				userQueryDict.Add("[%3]", BxCoreUtility.IntToString(BxPPSDataSet.VVPDCPostingCode.ToInt(booking.PostingCode)));
				userQueryDict.Add("[%4]", matQty.MaterialCode);
				userQueryDict.Add("[%9]", booking.Code);
				userQueryDict.Add("[%11]", matQty.ProductionOrderMaterialLineID);
			}
			else
			{
				// Outsourcing mode needs the purchase order line extension to supply the operation
				// line ID; employee and posting code are sent as 0, booking code and line ID as
				// empty.
				string filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PurchaseOrderLineExtension.CodeColumn, outsourcingMaterialRowExtensionCode);
				BxPPSDataSet.PurchaseOrderLineExtensionDataTable expur = tx.QueryDataTable<BxPPSDataSet.PurchaseOrderLineExtensionDataTable>(filter, null);
                if (expur == null || expur.Count == 0)
					throw new Exception("No purchase order line extension found for filter: " + filter);

				userQueryDict.Add("[%1]", "0");
				userQueryDict.Add("[%2]", expur[0].ProductionOrderOperationLineID);
				userQueryDict.Add("[%3]", "0");
				userQueryDict.Add("[%4]", outsourcingMaterialRow.MaterialCode);
				userQueryDict.Add("[%9]", "");
				userQueryDict.Add("[%11]", "");
			}
			// These parameters are shared by both modes; [%7] is empty in booking mode because no
			// outsourcing row exists.
			userQueryDict.Add("[%5]", BxCoreUtility.DecimalToString(materialQuantity));
			userQueryDict.Add("[%7]", outsourcingMaterialRowExtensionCode);
			userQueryDict.Add("[%10]", !string.IsNullOrEmpty(fromWarehouse) ? fromWarehouse : "");
			#endregion

            // The query result maps each serial or batch number to its quantity, and one row is
            // created per entry.
            Dictionary<string, decimal> quantities = UserQueryExecute_PDCSerialBatchQuantities(tx, "bxtc_pdc_serial_batch_materials", "BxTCPDC", userQueryDict);

            decimal accumQuantity = 0.0m;

			#region Crear los lotes para el material
			foreach (string key in quantities.Keys)
			{
				decimal quantity = quantities[key];

				if (booking != null)
				{
					BxPPSDataSet.PDCSerialBatchRow newRow = pdcSerialBatches.NewPDCSerialBatchRow();
					// Each new row takes its code from the sequence service, so every generated
					// row consumes one sequence number.
					BxCoreUtility.SetCodeAndName(newRow, seq.GetNextNumber(), false);

					newRow.BookingCode = booking.Code;
					newRow.IsForMaterial = true;
					newRow.IsRejected = false;
					newRow.IsSerialNumber = item.ManageSerialNumbersSBO;
					newRow.ItemCode = matQty.MaterialCode;
					newRow.Quantity = quantity;
					newRow.SerialBatchNo = key;
					newRow.ProductionOrderOperationID = booking.ProductionOrderOperationID;
					newRow.WorkCenter = booking.WorkCenter;

					pdcSerialBatches.AddPDCSerialBatchRow(newRow);
				}
				else
				{
					BxPPSDataSet.IssueReceiptLineSerialBatchRequestRow newRow = outsourcingSerialBatches.NewIssueReceiptLineSerialBatchRequestRow();
					BxCoreUtility.SetCodeAndName(newRow, seq.GetNextNumber(), false);

					newRow.IsSerialNumberTrans = item.ManageSerialNumbersSBO;
					newRow.ItemCodeTrans = outsourcingMaterialRow.MaterialCode;
					newRow.QuantityTrans = quantity;
					newRow.SerialBatchNoTrans = key;
					newRow.IssueForProductionLineReqCodeTrans = issueForProductionLineReqCode;
					newRow.StockTransferLineReqCodeTrans = stockTransferLineReqCode;

					outsourcingSerialBatches.AddIssueReceiptLineSerialBatchRequestRow(newRow);
				}

				accumQuantity += quantity;
			}
			#endregion

			// The sum must equal the requested quantity exactly as a decimal; e.g. B1 4 plus B2 6
			// passes for 10, while a total of 9.5 throws unless isPmxTransaction is set.
			if (accumQuantity != materialQuantity && !isPmxTransaction)
                throw new Exception(L.SerialBatchQuantityFromUserQueryDoesntMatchMaterialQuantityFormat(item.ItemCodeSBO, accumQuantity, materialQuantity));
        }

		/// <summary>
		/// Mirrors the material generator for produced items, with a rejected flag that selects
		/// RejectedQuantity or CompletedQuantity in booking mode.
		/// </summary>
		protected virtual void GenerateSerialBatchQuantitiesForProductFromUserQuery(BxIDALTransaction tx, BxPPSDataSet.PDCBookingRow booking, BxPPSDataSet.PDCProductQuantitiesRow prodQty, BxPPSDataSet.ItemsRow item, bool isRejected,
																					BxPPSDataSet.PDCSerialBatchDataTable pdcSerialBatches, BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable outsourcingSerialBatches, BxPPSDataSet.PurchaseOrderLineProductsRow outsourcingProductRow, decimal outsourcingQuantity, string receiptFromProductionLineReqCode, string goodsReceiptLineReqCode, BxISequenceService seq)
        {
			decimal productQuantity = booking != null ? (isRejected ? prodQty.RejectedQuantity : prodQty.CompletedQuantity) : outsourcingQuantity;
			string outsourcingProductRowExtensionCode = outsourcingProductRow != null ? outsourcingProductRow.PurchaseOrderLineExtensionCode : "";

			#region Generar diccionario de parametros para la consulta
			Dictionary<string, string> userQueryDict = new Dictionary<string, string>();
			if (booking != null)
			{
                userQueryDict.Add("[%1]", BxCoreUtility.IntToString(booking.EmployeeID));
                userQueryDict.Add("[%2]", booking.ProductionOrderOperationID);
				userQueryDict.Add("[%3]", BxCoreUtility.IntToString(BxPPSDataSet.VVPDCPostingCode.ToInt(booking.PostingCode)));
				userQueryDict.Add("[%4]", prodQty.ProductCode);
				userQueryDict.Add("[%9]", booking.Code);
				userQueryDict.Add("[%11]", prodQty.ProductionOrderProductLineID);
			}
			else
			{
				string filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PurchaseOrderLineExtension.CodeColumn, outsourcingProductRowExtensionCode);
				BxPPSDataSet.PurchaseOrderLineExtensionDataTable expur = tx.QueryDataTable<BxPPSDataSet.PurchaseOrderLineExtensionDataTable>(filter, null);
				if (expur == null || expur.Count == 0)
                    throw new Exception("No purchase order line extension found for filter: " + filter);

				userQueryDict.Add("[%1]", "0");
				userQueryDict.Add("[%2]", expur[0].ProductionOrderOperationLineID);
				userQueryDict.Add("[%3]", "0");
				userQueryDict.Add("[%4]", outsourcingProductRow.ProductCode);
				userQueryDict.Add("[%9]", "");
				userQueryDict.Add("[%11]", "");
			}
			userQueryDict.Add("[%5]", BxCoreUtility.DecimalToString(productQuantity));
			// Unlike the material query, products also get [%6], 1 for rejected and 0 otherwise,
			// and [%8] for the product type.
			userQueryDict.Add("[%6]", isRejected ? "1" : "0");
			userQueryDict.Add("[%7]", outsourcingProductRowExtensionCode);
			userQueryDict.Add("[%10]", "");

			// Box, Pallet and Container map to 1, 2 and 3; any other type, or booking mode without
			// an outsourcing row, gives 0.
			int productType = 0;
			if (outsourcingProductRow != null)
			{
				switch (outsourcingProductRow.ProductType)
				{
					case BxPPSDataSet.VVProductTypeEnum.Box: productType = 1; break;
					case BxPPSDataSet.VVProductTypeEnum.Pallet: productType = 2; break;
					case BxPPSDataSet.VVProductTypeEnum.Container: productType = 3; break;
					default: productType = 0; break;
				}
			}
			userQueryDict.Add("[%8]", BxCoreUtility.IntToString(productType));
			#endregion

			Dictionary<string, decimal> quantities = this.UserQueryExecute_PDCSerialBatchQuantities(tx, "bxtc_pdc_serial_batch_products", "BxTCPDC", userQueryDict);

            decimal accumQuantity = 0.0m;

			#region Crear los lotes para el producto
			foreach (string key in quantities.Keys)
			{
				decimal quantity = quantities[key];

				if (booking != null)
				{
					BxPPSDataSet.PDCSerialBatchRow newRow = pdcSerialBatches.NewPDCSerialBatchRow();
					BxCoreUtility.SetCodeAndName(newRow, seq.GetNextNumber(), false);

					newRow.BookingCode = booking.Code;
					newRow.IsForMaterial = false;
					newRow.IsRejected = isRejected;
					newRow.IsSerialNumber = item.ManageSerialNumbersSBO;
					newRow.ItemCode = prodQty.ProductCode;
					newRow.Quantity = quantity;
					newRow.SerialBatchNo = key;
					newRow.ProductionOrderOperationID = booking.ProductionOrderOperationID;
					newRow.WorkCenter = booking.WorkCenter;

					pdcSerialBatches.AddPDCSerialBatchRow(newRow);
				}
				else
				{
					BxPPSDataSet.IssueReceiptLineSerialBatchRequestRow newRow = outsourcingSerialBatches.NewIssueReceiptLineSerialBatchRequestRow();
					BxCoreUtility.SetCodeAndName(newRow, seq.GetNextNumber(), false);

					newRow.IsSerialNumberTrans = item.ManageSerialNumbersSBO;
					newRow.ItemCodeTrans = outsourcingProductRow.ProductCode;
					newRow.QuantityTrans = quantity;
					newRow.SerialBatchNoTrans = key;
					newRow.ReceiveFromProductionLineReqCodeTrans = receiptFromProductionLineReqCode;
					newRow.GoodsReceiptLineReqCodeTrans = goodsReceiptLineReqCode;

					outsourcingSerialBatches.AddIssueReceiptLineSerialBatchRequestRow(newRow);
				}

				accumQuantity += quantity;
			}
			#endregion

			// No exemption applies here: any difference between the query total and the product
			// quantity throws.
			if (accumQuantity != productQuantity) 
                throw new Exception(L.SerialBatchQuantityFromUserQueryDoesntMatchProductQuantityFormat(prodQty.ProductCode, accumQuantity, productQuantity));
		}

		/// <summary>
		/// Runs the material generator in outsourcing mode by passing null for booking, material
		/// quantities and PDC rows.
		/// </summary>
		protected virtual void GenerateSerialBatchQuantitiesForMaterialFromUserQuery_Outsourcing(BxIDALTransaction tx, BxPPSDataSet.ItemsRow item, BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable outsourcingSerialBatches, 
																								 BxPPSDataSet.PurchaseOrderLineMaterialsRow outsourcingMaterialRow, decimal outsourcingMaterialQuantity, string issueForProductionLineReqCode, string stockTransferLineReqCode,
																								 BxISequenceService seq, string fromWarehouse, bool isPmxTransaction)
		{
			this.GenerateSerialBatchQuantitiesForMaterialFromUserQuery(tx, null, null, item, null, outsourcingSerialBatches, outsourcingMaterialRow, outsourcingMaterialQuantity, issueForProductionLineReqCode, stockTransferLineReqCode, seq, fromWarehouse, isPmxTransaction);
		}

		/// <summary>
		/// Runs the product generator in outsourcing mode by passing null for booking, product
		/// quantities and PDC rows.
		/// </summary>
		protected virtual void GenerateSerialBatchQuantitiesForProductFromUserQuery_Outsourcing(BxIDALTransaction tx, BxPPSDataSet.ItemsRow item, bool isRejected, BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable outsourcingSerialBatches, 
																								 BxPPSDataSet.PurchaseOrderLineProductsRow outsourcingProductRow, decimal productQuantity, string receiptFromProductionLineReqCode, string goodsReceiptLineReqCode, BxISequenceService seq)
		{
			this.GenerateSerialBatchQuantitiesForProductFromUserQuery(tx, null, null, item, isRejected, null, outsourcingSerialBatches, outsourcingProductRow, productQuantity, receiptFromProductionLineReqCode, goodsReceiptLineReqCode, seq);
		}
   }
}
