/*
 * Receipts from production for a main product are posted here, either in-house or through
 * outsourcing, and bin location quantities are generated from a user query. The two generator
 * methods fill a placeholder map from a PDC booking or, when there is no booking, from a purchase
 * order line extension. They run the user query, add one PDCBinLocation row per returned key when
 * a booking exists, and check that the returned total matches the expected quantity. The in-house
 * and outsourced receipts both hand off to ReceiptFromProductionMainProduct. The compensation
 * method and the outsourced receipt both gather the production order's coproduct and third-product
 * lines from PDC quantities and outsourcing purchase order products, then post a goods issue for
 * each such line at the main quantity times the negated base quantity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BxDALInterfaces;
using BxLibCore;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using BxPPSDALModules;
using BxPPS_DAL;
using BxPPSLocalization;

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxDALInterfaces.BxBLLModule
    {
        #region User query execute methods

        /// <summary>
        /// With a booking, the query inputs come from the booking and matQty and bin rows are
        /// created. With a null booking the outsourcing branch runs: outsourcingMaterialRow is
        /// dereferenced there, and the quantity is only validated, with no rows added.
        /// </summary>
        protected virtual void GenerateBinLocationQuantitiesForMaterialFromUserQuery(BxIDALTransaction tx,
            BxPPSDataSet.PDCBookingRow booking, BxPPSDataSet.PDCMaterialQuantitiesRow matQty,
            BxPPSDataSet.ItemsRow item, BxPPSDataSet.PDCBinLocationDataTable pdcBinLocations,
            BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable outsourcingSerialBatches,
            BxPPSDataSet.PurchaseOrderLineMaterialsRow outsourcingMaterialRow, decimal outsourcingMaterialQuantity,
            string issueForProductionLineReqCode, string stockTransferLineReqCode, BxISequenceService seq, string fromWarehouse)
        {
            // UserQuery execute
            decimal qty = booking != null ? matQty.UsedQuantity : outsourcingMaterialQuantity;
            // With no outsourcing row the extension code is an empty string; it still reaches the
            // query as [%7] in both branches.
            string extCode = outsourcingMaterialRow != null ? outsourcingMaterialRow.PurchaseOrderLineExtensionCode : "";
            
            // Maps placeholder tokens to the text substituted into the user query. Dictionary.Add
            // throws on a duplicate key, so each token must be added exactly once along any path
            // through the method.
            Dictionary<string, string> reps = new Dictionary<string, string>();

            if (booking != null)
            {
                reps.Add("[%1]", BxCoreUtility.IntToString(booking.EmployeeID));
                reps.Add("[%2]", booking.ProductionOrderOperationID);
                // The posting code enum is turned into its integer form and then into text, so the
                // query receives a number rather than an enum name.
                reps.Add("[%3]", BxCoreUtility.IntToString(BxPPSDataSet.VVPDCPostingCode.ToInt(booking.PostingCode)));
                reps.Add("[%4]", matQty.MaterialCode);
                reps.Add("[%9]", booking.Code);
                reps.Add("[%11]", matQty.ProductionOrderMaterialLineID);
            }
            else
            {
                // Without a booking there is no operation ID, so it is read from the purchase
                // order line extension whose code matches extCode.
                string filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PurchaseOrderLineExtension.CodeColumn, extCode);
                BxPPSDataSet.PurchaseOrderLineExtensionDataTable ext =
                    tx.QueryDataTable<BxPPSDataSet.PurchaseOrderLineExtensionDataTable>(filter, null);

                // A missing extension aborts the whole call; when several rows match, only the
                // first is used.
                if (ext == null || ext.Count == 0)
                    throw new Exception("No purchase order line extension found for filter: " + filter);

                // The outsourcing branch supplies "0" for employee and posting code and empty text
                // for booking code and line ID, so the same tokens are defined as on the booking
                // path.
                reps.Add("[%1]", "0");
                reps.Add("[%2]", ext[0].ProductionOrderOperationLineID);
                reps.Add("[%3]", "0");
                reps.Add("[%4]", outsourcingMaterialRow.MaterialCode);
                reps.Add("[%9]", "");
                reps.Add("[%11]", "");
            }

            // These tokens are shared by both branches and so are added after the if/else; a null
            // fromWarehouse becomes empty text.
            reps.Add("[%5]", BxCoreUtility.DecimalToString(qty));
            reps.Add("[%7]", extCode);
            reps.Add("[%10]", !string.IsNullOrEmpty(fromWarehouse) ? fromWarehouse : "");

            // execute
            Dictionary<string, decimal> binLocQty = UserQueryExecute_PDCBinLocationQuantities(tx, "bxtc_pdc_binlocation_materials", "BxTCPDC", reps);

            // Collects every returned quantity, including in the outsourcing branch where no rows
            // are written, so the total can be compared with qty.
            decimal sum = 0.0m;

            // Each key holds a bin location, optionally followed by BINLOCSERBATSEP and a serial
            // or batch number; the value is the quantity for that combination.
            foreach (string key in binLocQty.Keys)
            {
                decimal q = binLocQty[key];

                if (booking != null)
                {
                    // Rows are written only on the booking path and tied to the booking by
                    // BookingCode.
                    BxPPSDataSet.PDCBinLocationRow newRow = pdcBinLocations.NewPDCBinLocationRow();
                    // Every new row takes the next number from seq as its code and name, so each
                    // returned key uses up one sequence number.
                    BxCoreUtility.SetCodeAndName(newRow, seq.GetNextNumber(), false);

                    // RemoveEmptyEntries drops empty parts. A key holding only a bin number yields
                    // one element, so SerialBatchNo stays null; a key with the separator and a
                    // batch number yields two.
                    string[] keys = key.Split(new string[] { BINLOCSERBATSEP }, StringSplitOptions.RemoveEmptyEntries);

                    newRow.BookingCode = booking.Code;
                    newRow.IsForMaterial = true;
                    newRow.IsRejected = false;
                    newRow.IsSerialNumber = item.ManageSerialNumbersSBO;
                    newRow.IsBatchNumber = item.ManageBatchNumbersSBO;
                    newRow.ItemCode = matQty.MaterialCode;
                    newRow.Quantity = q;
                    // The first part of the key must parse as an integer bin location.
                    newRow.BinLocation = BxCoreUtility.IntParse(keys[0]);
                    // A serial or batch number is stored only when the key carried a non-empty
                    // second part.
                    newRow.SerialBatchNo = keys.Length > 1 && !string.IsNullOrEmpty(keys[1]) ? keys[1] : null;
                    newRow.ProductionOrderOperationID = booking.ProductionOrderOperationID;
                    newRow.WorkCenter = booking.WorkCenter;
                    pdcBinLocations.AddPDCBinLocationRow(newRow);
                }

                sum += q;
            }

            // The check runs after all rows have been added. A total of zero, such as an empty
            // query result, is accepted; otherwise the total must equal qty exactly. For example,
            // qty 10 with returned 4 and 5 gives a sum of 9 and throws.
            if (sum > 0 && sum != qty)
                throw new Exception(L.BinLocationQuantityFromUserQueryDoesntMatchMaterialQuantityFormat(
                    item.ItemCodeSBO, sum, qty));
        }

        /// <summary>
        /// Works like the material version but for products. The quantity is RejectedQuantity or
        /// CompletedQuantity depending on isRejected, and two more tokens carry the rejected flag
        /// and a product type number.
        /// </summary>
        protected virtual void GenerateBinLocationQuantitiesForProductFromUserQuery(BxIDALTransaction tx,
            BxPPSDataSet.PDCBookingRow booking, BxPPSDataSet.PDCProductQuantitiesRow prodQty,
            BxPPSDataSet.ItemsRow item, bool isRejected, BxPPSDataSet.PDCBinLocationDataTable pdcBinLocations,
            BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable outsourcingSerialBatches,
            BxPPSDataSet.PurchaseOrderLineProductsRow outsourcingProductRow, decimal outsourcingQuantity,
            string receiptFromProductionLineReqCode, string goodsReceiptLineReqCode, BxISequenceService seq)
        {
            // UserQuery execute
            decimal qty = booking != null ? (isRejected ? prodQty.RejectedQuantity : prodQty.CompletedQuantity) : outsourcingQuantity;
            // Empty when there is no outsourcing product row; it is passed to the query as [%7].
            string extCode = outsourcingProductRow != null ? outsourcingProductRow.PurchaseOrderLineExtensionCode : "";

            // The token map follows the same uniqueness rule as the material version: each token
            // is added once on each path.
            Dictionary<string, string> reps = new Dictionary<string, string>();
            if (booking != null)
            {
                reps.Add("[%1]", BxCoreUtility.IntToString(booking.EmployeeID));
                reps.Add("[%2]", booking.ProductionOrderOperationID);
                reps.Add("[%3]", BxCoreUtility.IntToString(BxPPSDataSet.VVPDCPostingCode.ToInt(booking.PostingCode)));
                reps.Add("[%4]", prodQty.ProductCode);
                reps.Add("[%9]", booking.Code);
                reps.Add("[%11]", prodQty.ProductionOrderProductLineID);
            }
            else
            {
                // In the outsourcing branch the operation line ID comes from the extension row
                // matched by extCode, because there is no booking.
                string filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PurchaseOrderLineExtension.CodeColumn, extCode);
                BxPPSDataSet.PurchaseOrderLineExtensionDataTable ext =
                    tx.QueryDataTable<BxPPSDataSet.PurchaseOrderLineExtensionDataTable>(filter, null);

                if (ext == null || ext.Count == 0)
                    throw new Exception("No purchase order line extension found for filter: " + filter);

                reps.Add("[%1]", "0");
                reps.Add("[%2]", ext[0].ProductionOrderOperationLineID);
                reps.Add("[%3]", "0");
                reps.Add("[%4]", outsourcingProductRow.ProductCode);
                reps.Add("[%9]", "");
                reps.Add("[%11]", "");
            }

            reps.Add("[%5]", BxCoreUtility.DecimalToString(qty));
            // Rejected receipts send "1" and completed ones send "0".
            reps.Add("[%6]", isRejected ? "1" : "0");
            reps.Add("[%7]", extCode);
            reps.Add("[%10]", "");

            // The product type number defaults to 0, which stays in effect on the booking path. On
            // the outsourcing path Main maps to 1, Coproduct to 2, ThirdProduct to 3, and any
            // other type to 0.
            int prodType = 0;
            if (outsourcingProductRow != null)
            {
                switch (outsourcingProductRow.ProductType)
                {
                    case BxPPSDataSet.VVProductTypeEnum.Main:        prodType = 1; break;
                    case BxPPSDataSet.VVProductTypeEnum.Coproduct:   prodType = 2; break;
                    case BxPPSDataSet.VVProductTypeEnum.ThirdProduct: prodType = 3; break;
                    default:                                         prodType = 0; break;
                }
            }
            reps.Add("[%8]", BxCoreUtility.IntToString(prodType));

            // execute
            Dictionary<string, decimal> binLocQty = UserQueryExecute_PDCBinLocationQuantities(tx, "bxtc_pdc_binlocation_products", "BxTCPDC", reps);

            decimal sum = 0.0m;

            foreach (string key in binLocQty.Keys)
            {
                decimal q = binLocQty[key];

                // As with materials, only the booking path writes rows; IsRejected copies the
                // caller's flag.
                if (booking != null)
                {
                    BxPPSDataSet.PDCBinLocationRow newRow = pdcBinLocations.NewPDCBinLocationRow();
                    BxCoreUtility.SetCodeAndName(newRow, seq.GetNextNumber(), false);

                    // The key is split as in the material version: the bin number comes first and
                    // the serial or batch number second, when present.
                    string[] keys = key.Split(new string[] { BINLOCSERBATSEP }, StringSplitOptions.RemoveEmptyEntries);

                    newRow.BookingCode = booking.Code;
                    newRow.IsForMaterial = false;
                    newRow.IsRejected = isRejected;
                    newRow.IsSerialNumber = item.ManageSerialNumbersSBO;
                    newRow.IsBatchNumber = item.ManageBatchNumbersSBO;
                    newRow.ItemCode = prodQty.ProductCode;
                    newRow.Quantity = q;
                    newRow.BinLocation = BxCoreUtility.IntParse(keys[0]);
                    newRow.SerialBatchNo = keys.Length > 1 && !string.IsNullOrEmpty(keys[1]) ? keys[1] : null;
                    newRow.ProductionOrderOperationID = booking.ProductionOrderOperationID;
                    newRow.WorkCenter = booking.WorkCenter;
                    pdcBinLocations.AddPDCBinLocationRow(newRow);
                }

                sum += q;
            }

            // A zero total passes; any other total that differs from qty throws with the product
            // code, the total and the expected quantity.
            if (sum > 0 && sum != qty)
                throw new Exception(L.BinLocationQuantityFromUserQueryDoesntMatchProductQuantityFormat(
                    prodQty.ProductCode, sum, qty));
        }

        #endregion
        
        /// <summary>
        /// Marks every line as not coming from outsourcing and passes a null purchase order line
        /// extension code to the shared receipt method.
        /// </summary>
        public virtual void ReceiptFromProductionMainProductInHouse(BxDBConnectionParams session, BxPPSDataSet.ReceiptFromProductionLineRequestDataTable lines, BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable serialsBatches, BxPPSDataSet.IssueReceiptLineBinLocationRequestDataTable binLocations, DateTime docDate, string ref2, string comments, string journalMemo, bool throwExceptionOnError, out string errorMessage)
        {
            foreach (BxPPSDataSet.ReceiptFromProductionLineRequestRow row in lines)
            {
                row.IsFromOutsourcingTrans = false;
            }
            ReceiptFromProductionMainProduct(session, lines, serialsBatches, binLocations, null, docDate, ref2, comments, journalMemo, throwExceptionOnError, out errorMessage);
        }

        /// <summary>
        /// Issues coproduct and third-product lines of production order docEntry from stock, each
        /// at mainQuantity times the negated base quantity of its production order line.
        /// </summary>
        public virtual void CompensateStocksForPDCAndOutsourcedLines(BxDBConnectionParams session, int docEntry, decimal mainQuantity, out string errorMessage)
        {
            // Stays null unless GoodsIssue sets it.
            errorMessage = null;
            BxPPSDataSet.GoodsIssueLineRequestDataTable goodsIssueProducts = BxPPSDataSet.Me.NewGoodsIssueLineRequestDataTable();
            // Tx protection
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(DAL, session))
            using (BxISBODITransaction sboTx = StartSBODITransaction(DAL, session, false))
            {
                // Queries run on a read-only ADO.NET transaction and the goods issue posts on the
                // SBO DI transaction. Both are committed at the end, or both are rolled back on
                // failure.
                try
                {
                    // Gathers the distinct operation codes of this production order, which bound
                    // the outsourcing product query below.
                    BxPPSDataObjectSet.ProductionOrderOperationObjectList prodOperations = DAL.ProdOrderOperationsQuery(tx,
                        BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ProductionOrderOperation.ProductionOrderDocEntryColumn, docEntry), null);
                    List<string> prodOperationCodes = new List<string>();
                    foreach (BxPPSDataObjectSet.ProductionOrderOperationObjectRow prodOp in prodOperations)
                    {
                        if (!prodOperationCodes.Contains(prodOp.Code))
                            prodOperationCodes.Add(prodOp.Code);
                    }
                    // Selects coproduct or third-product rows of these operations. When there are
                    // no operations, "1 = 0" is appended so the query returns nothing instead of
                    // an empty IN list.
                    string filter =
                        "(" + BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PurchaseOrderLineProducts.ProductTypeColumn, BxPPSDataSet.VVProductType.ToInt(BxPPSDataSet.VVProductTypeEnum.Coproduct)) + " OR " +
                              BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PurchaseOrderLineProducts.ProductTypeColumn, BxPPSDataSet.VVProductType.ToInt(BxPPSDataSet.VVProductTypeEnum.ThirdProduct)) + ")";
                    if (prodOperationCodes.Count > 0)
                        filter += " AND " + BxCoreUtility.ClauseIN(BxPPSDataSet.Me.PurchaseOrderLineProducts.ProductionOrderOperationIDColumn, prodOperationCodes);
                    else
                        filter += " AND 1 = 0";
                    BxPPSDataSet.PurchaseOrderLineProductsDataTable outsourcingProducts = DAL.PurchaseOrderLineProductsQuery(tx, filter, null);
                    BxPPSDataSet.PDCProductQuantitiesDataTable pdcProductQty = DAL.PDCProductQuantitiesQueryForProdOrderDocEntry(tx, docEntry);
                    // Keyed by production order product line ID, so a line found both in PDC
                    // quantities and in outsourcing products produces only one goods issue line.
                    BxDictionary<string, BxPPSDataObjectSet.ProductionOrders_LinesObjectRow> productionOrdersCoproductLinesDict =
                        new BxDictionary<string, BxPPSDataObjectSet.ProductionOrders_LinesObjectRow>();
                    foreach (BxPPSDataSet.PDCProductQuantitiesRow row in pdcProductQty.Rows)
                    {
                        // The production order line is queried only the first time its line ID is
                        // seen.
                        if ((row.ProductType == BxPPSDataSet.VVProductTypeEnum.Coproduct ||
                            row.ProductType == BxPPSDataSet.VVProductTypeEnum.ThirdProduct) &&
                            !productionOrdersCoproductLinesDict.ContainsKey(row.ProductionOrderProductLineID))
                        {
                            BxPPSDataObjectSet.ProductionOrders_LinesObjectRow prodLine = DAL.ProdOrderLineQuery(tx,
                                BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn, row.ProductionOrderProductLineID), null);
                            productionOrdersCoproductLinesDict.Add(row.ProductionOrderProductLineID, prodLine);
                        }
                    }
                    // Outsourcing products are added after the PDC rows; any line ID already taken
                    // from PDC is skipped.
                    foreach (BxPPSDataSet.PurchaseOrderLineProductsRow row in outsourcingProducts.Rows)
                    {
                        if ((row.ProductType == BxPPSDataSet.VVProductTypeEnum.Coproduct ||
                            row.ProductType == BxPPSDataSet.VVProductTypeEnum.ThirdProduct) &&
                            !productionOrdersCoproductLinesDict.ContainsKey(row.ProductionOrderProductLineID))
                        {
                            BxPPSDataObjectSet.ProductionOrders_LinesObjectRow prodLine = DAL.ProdOrderLineQuery(tx,
                                BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn, row.ProductionOrderProductLineID), null);
                            productionOrdersCoproductLinesDict.Add(row.ProductionOrderProductLineID, prodLine);
                        }
                    }
                    // Goods issue line codes and names run "0", "1", "2" in dictionary key order.
                    int lineNum = 0;
                    foreach (string key in productionOrdersCoproductLinesDict.Keys)
                    {
                        BxPPSDataObjectSet.ProductionOrders_LinesObjectRow prodLine = productionOrdersCoproductLinesDict[key];
                        // For example, mainQuantity 10 and base quantity -0.5 give 5 issued; a
                        // positive base quantity of 0.5 would give -5.
                        decimal qty = mainQuantity * -prodLine.BaseQuantitySBO;

                        BxPPSDataSet.GoodsIssueLineRequestRow row = goodsIssueProducts.NewGoodsIssueLineRequestRow();
                        row.ItemCodeTrans = prodLine.ItemNoSBO;
                        row.QuantityTrans = qty;
                        row.WarehouseTrans = prodLine.WarehouseSBO;
                        row.Code = row.Name = lineNum.ToString();
                        lineNum++;
                        goodsIssueProducts.AddGoodsIssueLineRequestRow(row);
                    }
                    string remark = L.ReceiptFromProductionStockAdjustmentForProductionOrderOperationFormat(docEntry);
                    // GoodsIssue is called only when at least one line was built. It uses docEntry
                    // as the reference, the prefixed localized remark as the memo, and no serial,
                    // batch or bin data.
                    if (goodsIssueProducts.Count > 0)
                    {
                        DAL.GoodsIssue(sboTx, goodsIssueProducts, null, null, sboTx.DBConnectionParams.GetDateTimeNow(), docEntry.ToString(), BXPREFIX_ReceiptFromProductionGoodsIssueAdjust + remark, null,
                            false, out errorMessage, GetDocumentNumberingSeries_GoodsIssue(sboTx));
                    }
                    // The read-only transaction is committed before the SBO DI transaction.
                    tx.Commit();
                    sboTx.Commit();
                }
                catch (Exception exc)
                {
                    // Each transaction is rolled back only if it is still open. The error is
                    // rethrown with the same message and the original as inner exception.
                    if (tx.InTransaction) tx.Rollback();
                    if (sboTx.InTransaction) sboTx.Rollback();
                    throw new Exception(exc.Message, exc);
                }
            }
        }

        /// <param name="lines">Only one main product is expected.</param>
        public virtual void ReceiptFromProductionMainProductOutsourced(BxDBConnectionParams session, BxPPSDataSet.ReceiptFromProductionLineRequestDataTable lines,
            BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable serialsBatches, BxPPSDataSet.IssueReceiptLineBinLocationRequestDataTable binLocations, string purchaseOrderLineExtCode,
            DateTime docDate, string ref2, string comments, string journalMemo, bool throwExceptionOnError, out string errorMessage)
        {
            // More than one line is refused before anything is queried or posted.
            if (lines.Count > 1) throw new Exception("Only one main product can be processed at once.");
            // Goods issue lines are built before the receipt, but they are posted only after
            // ReceiptFromProductionMainProduct returns.
            BxPPSDataSet.GoodsIssueLineRequestDataTable goodsIssueProducts = BxPPSDataSet.Me.NewGoodsIssueLineRequestDataTable();
            foreach (BxPPSDataSet.ReceiptFromProductionLineRequestRow row in lines)
            {
                // Marks the line as an outsourcing receipt for the shared receipt method.
                row.IsFromOutsourcingTrans = true;
                // A DAL module is obtained for the session and disposed after the queries; it is
                // separate from the DAL property used for posting.
                using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        // This block mirrors CompensateStocksForPDCAndOutsourcedLines, but keys
                        // everything on the line's ProductionOrderDocEntryTrans.
                        BxPPSDataObjectSet.ProductionOrderOperationObjectList prodOperations = dal.ProdOrderOperationsQuery(tx,
                            BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ProductionOrderOperation.ProductionOrderDocEntryColumn, row.ProductionOrderDocEntryTrans), null);
                        List<string> prodOperationCodes = new List<string>();
                        foreach (BxPPSDataObjectSet.ProductionOrderOperationObjectRow prodOp in prodOperations)
                        {
                            if (!prodOperationCodes.Contains(prodOp.Code))
                                prodOperationCodes.Add(prodOp.Code);
                        }
                        // Restricts to coproduct and third-product rows of the order's operations;
                        // "1 = 0" keeps the query empty when there are no operations.
                        string filter =
                            "(" + BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PurchaseOrderLineProducts.ProductTypeColumn, BxPPSDataSet.VVProductType.ToInt(BxPPSDataSet.VVProductTypeEnum.Coproduct)) + " OR " +
                                  BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PurchaseOrderLineProducts.ProductTypeColumn, BxPPSDataSet.VVProductType.ToInt(BxPPSDataSet.VVProductTypeEnum.ThirdProduct)) + ")";
                        if (prodOperationCodes.Count > 0)
                            filter += " AND " + BxCoreUtility.ClauseIN(BxPPSDataSet.Me.PurchaseOrderLineProducts.ProductionOrderOperationIDColumn, prodOperationCodes);
                        else
                            filter += " AND 1 = 0";
                        BxPPSDataSet.PurchaseOrderLineProductsDataTable outsourcingProducts = dal.PurchaseOrderLineProductsQuery(tx, filter, null);
                        BxPPSDataSet.PDCProductQuantitiesDataTable pdcProductQty = dal.PDCProductQuantitiesQueryForProdOrderDocEntry(tx, row.ProductionOrderDocEntryTrans);
                        // One goods issue line per production order product line ID, whether that
                        // line was found through PDC or through outsourcing.
                        BxDictionary<string, BxPPSDataObjectSet.ProductionOrders_LinesObjectRow> productionOrdersCoproductLinesDict =
                            new BxDictionary<string, BxPPSDataObjectSet.ProductionOrders_LinesObjectRow>();
                        // coproducts and third products from PDC
                        foreach (BxPPSDataSet.PDCProductQuantitiesRow pdcPRow in pdcProductQty.Rows)
                        {
                            if ((pdcPRow.ProductType == BxPPSDataSet.VVProductTypeEnum.Coproduct ||
                                pdcPRow.ProductType == BxPPSDataSet.VVProductTypeEnum.ThirdProduct) &&
                                !productionOrdersCoproductLinesDict.ContainsKey(pdcPRow.ProductionOrderProductLineID))
                            {
                                BxPPSDataObjectSet.ProductionOrders_LinesObjectRow prodLine = dal.ProdOrderLineQuery(tx,
                                    BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn, pdcPRow.ProductionOrderProductLineID), null);
                                productionOrdersCoproductLinesDict.Add(pdcPRow.ProductionOrderProductLineID, prodLine);
                            }
                        }
                        // coproducts and third products from outsourcingProducts
                        foreach (BxPPSDataSet.PurchaseOrderLineProductsRow orow in outsourcingProducts.Rows)
                        {
                            if ((orow.ProductType == BxPPSDataSet.VVProductTypeEnum.Coproduct ||
                                orow.ProductType == BxPPSDataSet.VVProductTypeEnum.ThirdProduct) &&
                                !productionOrdersCoproductLinesDict.ContainsKey(orow.ProductionOrderProductLineID))
                            {
                                BxPPSDataObjectSet.ProductionOrders_LinesObjectRow prodLine = dal.ProdOrderLineQuery(tx,
                                    BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn, orow.ProductionOrderProductLineID), null);
                                productionOrdersCoproductLinesDict.Add(orow.ProductionOrderProductLineID, prodLine);
                            }
                        }
                        int lineNum = 0;
                        foreach (string key in productionOrdersCoproductLinesDict.Keys)
                        {
                            BxPPSDataObjectSet.ProductionOrders_LinesObjectRow prodLine = productionOrdersCoproductLinesDict[key];
                            // The receipt line's own quantity drives the amount: QuantityTrans 4
                            // with base quantity -2 gives 8 issued.
                            decimal qty = row.QuantityTrans * -prodLine.BaseQuantitySBO;

                            BxPPSDataSet.GoodsIssueLineRequestRow gRow = goodsIssueProducts.NewGoodsIssueLineRequestRow();
                            gRow.ItemCodeTrans = prodLine.ItemNoSBO;
                            gRow.QuantityTrans = qty;
                            gRow.WarehouseTrans = prodLine.WarehouseSBO;
                            gRow.Code = gRow.Name = lineNum.ToString();
                            lineNum++;
                            goodsIssueProducts.AddGoodsIssueLineRequestRow(gRow);
                        }

                        // Only reads happen in this transaction; committing it ends the query
                        // phase before the receipt is posted.
                        tx.Commit();
                    }
                    catch (Exception exc)
                    {
                        if (tx.InTransaction) tx.Rollback();
                        throw new Exception(exc.Message, exc);
                    }
                }
            }
            // The receipt is posted with the purchase order line extension code and sets
            // errorMessage; any goods issue message is merged into it below.
            ReceiptFromProductionMainProduct(session, lines, serialsBatches, binLocations, purchaseOrderLineExtCode, docDate, ref2, comments, journalMemo, throwExceptionOnError, out errorMessage);

            // The goods issue is posted in its own SBO DI transaction, opened after the receipt
            // call has returned.
            using (BxISBODITransaction sboTx = StartSBODITransaction(DAL, session, false))
            {
                try
                {
                    // The remark and the reference both come from the first, and only allowed,
                    // receipt line.
                    string remark = L.OutsourcingStockAdjustmentForProductionOrderOperationFormat(lines[0].ProductionOrderDocEntryTrans);
                    if (goodsIssueProducts.Count > 0)
                    {
                        string goodsIssueErrorMessage;
                        // Unlike the compensation method, this passes the caller's serial, batch
                        // and bin location tables, and collects its own error text separately so
                        // it can be merged.
                        DAL.GoodsIssue(sboTx, goodsIssueProducts, serialsBatches, binLocations, sboTx.DBConnectionParams.GetDateTimeNow(), lines[0].ProductionOrderDocEntryTrans.ToString(), BXPREFIX_OutsourcingGoodsIssueAdjust + remark, null,
                            true, out goodsIssueErrorMessage, GetDocumentNumberingSeries_GoodsIssue(sboTx));
                        // When both messages are non-empty they are joined with a line break. When
                        // the receipt gave none, the goods issue message replaces it, even if that
                        // message is itself empty or null.
                        if (!BxCoreUtility.IsEmpty(errorMessage))
                        {
                            if (!BxCoreUtility.IsEmpty(goodsIssueErrorMessage))
                                errorMessage += "\r\n" + goodsIssueErrorMessage;
                        }
                        else
                        {
                            errorMessage = goodsIssueErrorMessage;
                        }
                    }
                    // Committed only after the goods issue call has returned without throwing.
                    sboTx.Commit();
                }
                catch (Exception exc)
                {
                    // Rolls back only the goods issue transaction, then rethrows with the original
                    // exception as inner.
                    if (sboTx.InTransaction) sboTx.Rollback();
                    throw new Exception(exc.Message, exc);
                }
            }
        }
    }
}
