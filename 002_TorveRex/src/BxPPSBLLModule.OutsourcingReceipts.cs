/*
 * Keeps outsourcing quantities in production records in step with purchasing documents. A goods
 * return reverses received quantities by walking its lines to goods receipt PO lines, then to
 * purchase order line extensions and their products, and down to the production order, its lines
 * and its operation. A posted goods receipt PO adds its line quantities to the matching purchase
 * order or quotation line extension and to the production order line of the linked operation.
 * Creating a purchase order builds its line extension, materials and products from a quotation's
 * extension. Each public method opens its own DAL module and transactions, commits at the end, and
 * on failure rolls back and rethrows.
 */
using System;
using System.Collections.Generic;
using BxPPSDataSets;
using System.Linq;
using BxLibCore;
using BxDALInterfaces;
using BxPPS_DAL;
using BxPPS_BLL;
using static BxPPSDataSets.DataObjects.BxPPSDataObjectSet;
using BxPPSDALModules;

namespace TorveRex {
    public partial class BxPPSBLLModule
        : BxDALInterfaces.BxBLLModule {


        /// <summary>
        /// Reverses outsourcing quantities for one goods return, all inside a single ADO.NET
        /// transaction. The chain is: return line, then the base receipt line, then the purchase
        /// order line, then the line extension and its products, then the production order,
        /// production order line and operation. Return lines with no receipt line, or whose
        /// purchase order line has no extension, are skipped and change nothing.
        /// </summary>
        public virtual void OutsourcingDataUpdateForGoodsReturn(BxDBConnectionParams session, int goodsReturnDocEntry) {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
                using (BxIADONETTransaction tx = StartADONETTransaction(dal, session)) {
                    try {
                        // check if Goods Return has corresponding CF lines
                        string filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.GoodsReturnLines.DocEntrySBOColumn, goodsReturnDocEntry) +
                            " AND " + BxCoreUtility.ClauseIsNotNull(BxPPSDataSet.Me.GoodsReturnLines.BaseDocumentKeySBOColumn) +
                            " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.GoodsReturnLines.BaseDocumentTypeSBOColumn, 20);
                        // Loads only the return lines that have a base document key and base
                        // document type 20.
                        BxPPSDataSet.GoodsReturnLinesDataTable grlinesDT = tx.QueryDataTable<BxPPSDataSet.GoodsReturnLinesDataTable>(filter, null);
                        List<int> carryingLineDocEntries = new List<int>();
                        Dictionary<int, List<int>> carryingLines = new Dictionary<int, List<int>>();
                        // Repeats the filter conditions in memory and builds the distinct base
                        // document keys plus, for each key, its distinct base rows. For example,
                        // bases (100,0), (100,1) and (101,0) give keys [100,101] and the map
                        // {100:[0,1], 101:[0]}.
                        foreach (BxPPSDataSet.GoodsReturnLinesRow grlinesRow in grlinesDT) {
                            if (!BxCoreUtility.IsEmpty(grlinesRow.BaseDocumentKeySBO) && grlinesRow.BaseDocumentTypeSBO == 20) {
                                if (!carryingLineDocEntries.Contains(grlinesRow.BaseDocumentKeySBO))
                                    carryingLineDocEntries.Add(grlinesRow.BaseDocumentKeySBO);

                                if (!carryingLines.ContainsKey(grlinesRow.BaseDocumentKeySBO))
                                    carryingLines.Add(grlinesRow.BaseDocumentKeySBO, new List<int>());

                                if (!carryingLines[grlinesRow.BaseDocumentKeySBO].Contains(grlinesRow.BaseRowSBO))
                                    carryingLines[grlinesRow.BaseDocumentKeySBO].Add(grlinesRow.BaseRowSBO);
                            }
                        }

                        // With no based lines, nothing is read or written, but the transaction is
                        // still committed.
                        if(carryingLines.Count > 0) {
                            // Loads the receipt lines of those documents that are themselves based
                            // on purchase orders.
                            filter = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.PurchaseDeliveryNotesLines.DocEntrySBOColumn, carryingLineDocEntries) +
                                " AND " + BxCoreUtility.ClauseIsNotNull(BxPPSDataSet.Me.PurchaseDeliveryNotesLines.BaseDocumentKeySBOColumn) +
                                " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PurchaseDeliveryNotesLines.BaseDocumentTypeSBOColumn, (int)SAPbobsCOM.BoObjectTypes.oPurchaseOrders);
                            BxPPSDataSet.PurchaseDeliveryNotesLinesDataTable goodsReceiptPOlinesDT = tx.QueryDataTable<BxPPSDataSet.PurchaseDeliveryNotesLinesDataTable>(filter, null);
                            List<int> poDocEntries = new List<int>();
                            Dictionary<int, List<int>> poLines = new Dictionary<int, List<int>>();

                            foreach (BxPPSDataSet.PurchaseDeliveryNotesLinesRow goodsReceiptPOlinesRow in goodsReceiptPOlinesDT) {
                                // Keeps only the receipt lines that a return line actually points
                                // to, matched by document entry and line number. Other lines of
                                // the same receipt do not add their purchase orders.
                                if (!BxCoreUtility.IsEmpty(goodsReceiptPOlinesRow.BaseDocumentKeySBO) && goodsReceiptPOlinesRow.BaseDocumentTypeSBO == (int)SAPbobsCOM.BoObjectTypes.oPurchaseOrders &&
                                    carryingLines.ContainsKey(goodsReceiptPOlinesRow.DocEntrySBO) && carryingLines[goodsReceiptPOlinesRow.DocEntrySBO].Contains(goodsReceiptPOlinesRow.LineNumSBO)) {
                                    if (!poDocEntries.Contains(goodsReceiptPOlinesRow.BaseDocumentKeySBO))
                                        poDocEntries.Add(goodsReceiptPOlinesRow.BaseDocumentKeySBO);

                                    if (!poLines.ContainsKey(goodsReceiptPOlinesRow.BaseDocumentKeySBO))
                                        poLines.Add(goodsReceiptPOlinesRow.BaseDocumentKeySBO, new List<int>());

                                    if (!poLines[goodsReceiptPOlinesRow.BaseDocumentKeySBO].Contains(goodsReceiptPOlinesRow.BaseRowSBO))
                                        poLines[goodsReceiptPOlinesRow.BaseDocumentKeySBO].Add(goodsReceiptPOlinesRow.BaseRowSBO);
                                }
                            }

                            // poDocEntries feeds the next filter. poLines is used here only to
                            // test that at least one purchase order was found.
                            if (poLines.Count > 0) {
                                // Fetches every line extension of those purchase orders at once.
                                // The per-line lookup later uses this table in memory.
                                filter = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.PurchaseOrderLineExtension.PurchaseOrderDocEntryColumn, poDocEntries);
                                BxPPSDataSet.PurchaseOrderLineExtensionDataTable purOrdLineExtDT = tx.QueryDataTable<BxPPSDataSet.PurchaseOrderLineExtensionDataTable>(filter, null);
                                List<string> purOrdLineExtCodes = new List<string>();

                                // Collects the distinct extension codes, which are the keys for
                                // the product rows.
                                foreach (BxPPSDataSet.PurchaseOrderLineExtensionRow purOrdLineExtRow in purOrdLineExtDT)
                                    if (!purOrdLineExtCodes.Contains(purOrdLineExtRow.Code))
                                        purOrdLineExtCodes.Add(purOrdLineExtRow.Code);

                                // Starts from an empty products table, so FindRowsByExtensionCode
                                // below still has a table to search when there are no codes and no
                                // query runs.
                                BxPPSDataSet.PurchaseOrderLineProductsDataTable puOrdLinePrDT = BxPPSDataSet.Me.NewPurchaseOrderLineProductsDataTable();
                                if (purOrdLineExtCodes.Count > 0) {
                                    filter = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.PurchaseOrderLineProducts.PurchaseOrderLineExtensionCodeColumn, purOrdLineExtCodes);
                                    puOrdLinePrDT = tx.QueryDataTable<BxPPSDataSet.PurchaseOrderLineProductsDataTable>(filter, null);
                                }

                                // Loops over every return line again. The lookup uses the return
                                // line's base key and base row, so lines with no matching receipt
                                // line get null and are skipped.
                                foreach (BxPPSDataSet.GoodsReturnLinesRow grlinesRow in grlinesDT) {
                                    BxPPSDataSet.PurchaseDeliveryNotesLinesRow poDocLinesRow = goodsReceiptPOlinesDT.FindRowByDocEntryAndLineNumber(grlinesRow.BaseDocumentKeySBO, grlinesRow.BaseRowSBO);

                                    if (poDocLinesRow != null) {
                                        // The receipt line's base key and row identify the
                                        // purchase order line, which selects its extension row.
                                        BxPPSDataSet.PurchaseOrderLineExtensionRow puOrdLineExtRow = purOrdLineExtDT.FindRowByPurchaseOrderLine(poDocLinesRow.BaseDocumentKeySBO, poDocLinesRow.BaseRowSBO);

                                        if (puOrdLineExtRow != null) {
                                            // Loads the extension's production order into a
                                            // detached row. It is used as a value holder for the
                                            // raw UPDATE below, not attached to a table.
                                            filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders.AbsoluteEntrySBOColumn, puOrdLineExtRow.ProductionOrderDocEntry);
                                            BxPPSDataSet.ProductionOrdersRow poRowOut = BxPPSDataSet.Me.NewProductionOrdersDataTable().NewProductionOrdersRow();
                                            dal.ProdOrderQuery(tx, filter).SaveToDataRow(poRowOut);

                                            // Loads the operation the extension points to. Its
                                            // CompletedQuantity is reduced for some product types.
                                            filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrderOperation.CodeColumn, puOrdLineExtRow.ProductionOrderOperationLineID);
                                            BxPPSDataSet.ProductionOrderOperationRow poopRowOut = BxPPSDataSet.Me.NewProductionOrderOperationDataTable().NewProductionOrderOperationRow();
                                            dal.ProdOrderOperationQuery(tx, filter).SaveToDataRow(poopRowOut);

                                            // Subtracts the returned quantity from the extension.
                                            // For example, 10 received and 3 returned leaves 7.
                                            puOrdLineExtRow.QuantityReceived -= grlinesRow.QuantitySBO;
                                            tx.UpdateDataRow(puOrdLineExtRow);

                                            // Each product row of this extension gets the same
                                            // subtraction. Any production record it touches is
                                            // reduced once per product row.
                                            List<BxPPSDataSet.PurchaseOrderLineProductsRow> puOrdLinePrRows = puOrdLinePrDT.FindRowsByExtensionCode(puOrdLineExtRow.Code);
                                            foreach (BxPPSDataSet.PurchaseOrderLineProductsRow puOrdLinePrRow in puOrdLinePrRows) {
                                                puOrdLinePrRow.QuantityReceived -= grlinesRow.QuantitySBO;
                                                tx.UpdateDataRow(puOrdLinePrRow);

                                                string updateQuery;

                                                // For PurchaseOrderLine products, both the
                                                // production order's completed outsourced quantity
                                                // and the operation's completed quantity are
                                                // reduced. If an extension has two such rows and 3
                                                // is returned, each value drops by 6 in total.
                                                if (puOrdLinePrRow.ProductType == BxPPSDataSet.VVProductTypeEnum.PurchaseOrderLine) {
                                                    poRowOut.CompletedOutsourcedQuantity -= grlinesRow.QuantitySBO;
                                                    // The new value is computed in memory from the
                                                    // loaded row and then written as an absolute SET
                                                    // keyed on the order's absolute entry.
                                                    updateQuery = "UPDATE " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ProductionOrders) +
                                                        " SET " + BxCoreUtility.ClauseEQForUpdate(BxPPSDataSet.Me.ProductionOrders.CompletedOutsourcedQuantityColumn, poRowOut.CompletedOutsourcedQuantity) +
                                                        " WHERE " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders.AbsoluteEntrySBOColumn, poRowOut.AbsoluteEntrySBO);
                                                    // The statement is issued through GetRecordset. The
                                                    // recordset is disposed at once and nothing is read
                                                    // from it.
                                                    using (BxIDBRecordset rs = tx.GetRecordset(updateQuery)) { }

                                                    poopRowOut.CompletedQuantity -= grlinesRow.QuantitySBO;
                                                    tx.UpdateDataRow(poopRowOut);
                                                }
                                                else {
                                                    // Other product types point to a production order
                                                    // line by BxID. That line is loaded so its new
                                                    // completed outsourced quantity can be computed.
                                                    filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn, puOrdLinePrRow.ProductionOrderProductLineID);
                                                    BxPPSDataSet.ProductionOrders_LinesRow poLinesRowOut = BxPPSDataSet.Me.NewProductionOrders_LinesDataTable().NewProductionOrders_LinesRow();
                                                    dal.ProdOrderLineQuery(tx, filter).SaveToDataRow(poLinesRowOut);

                                                    poLinesRowOut.CompletedOutsourcedQuantity -= grlinesRow.QuantitySBO;
                                                    // The UPDATE is keyed on the line's document entry
                                                    // and line number, not on BxID.
                                                    updateQuery = "UPDATE " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ProductionOrders_Lines) +
                                                        " SET " + BxCoreUtility.ClauseEQForUpdate(BxPPSDataSet.Me.ProductionOrders_Lines.CompletedOutsourcedQuantityColumn, poLinesRowOut.CompletedOutsourcedQuantity) +
                                                        " WHERE " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.DocumentAbsoluteEntrySBOColumn, poLinesRowOut.DocumentAbsoluteEntrySBO) +
                                                        " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.LineNumberSBOColumn, poLinesRowOut.LineNumberSBO);
                                                    using (BxIDBRecordset rs = tx.GetRecordset(updateQuery)) { }

                                                    // Only PlannedOutsourced products also reduce the
                                                    // operation's completed quantity. Any other
                                                    // non-PurchaseOrderLine type changes only the
                                                    // production order line.
                                                    if (puOrdLinePrRow.ProductType == BxPPSDataSet.VVProductTypeEnum.PlannedOutsourced) {
                                                        poopRowOut.CompletedQuantity -= grlinesRow.QuantitySBO;
                                                        tx.UpdateDataRow(poopRowOut);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // Committed only after every return line is processed, so a failure on any
                        // line undoes all earlier updates.
                        tx.Commit();
                    }
                    catch (Exception ex) {
                        // Here the rollback is unconditional, unlike the other methods, which
                        // first check InTransaction.
                        tx.Rollback();
                        // Wraps the error in a new exception with the same message. The original
                        // stays available as InnerException.
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Adds each goods receipt PO line's quantity to the extension of the purchase order line
        /// it is based on. It also adds the quantity to the production order line linked to that
        /// extension's operation.
        /// </summary>
        public virtual void PurchaseOrderLineExtensionUpdateForGoodsReceiptPO(BxDBConnectionParams session, int goodsReceiptPODocEntry) {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
                using (BxIADONETTransaction tx = StartADONETTransaction(dal, session)) {
                    try {
                        string filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PurchaseDeliveryNotesLines.DocEntrySBOColumn, goodsReceiptPODocEntry);
                        BxPPSDataSet.PurchaseDeliveryNotesLinesDataTable goodsReceiptPOlinesDT = tx.QueryDataTable<BxPPSDataSet.PurchaseDeliveryNotesLinesDataTable>(filter, null);
                        List<int> poDocEntries = new List<int>();

                        // Collects the distinct purchase order entries behind the receipt. A
                        // receipt with no purchase-order-based lines skips to the commit.
                        foreach (BxPPSDataSet.PurchaseDeliveryNotesLinesRow goodsReceiptPOlinesRow in goodsReceiptPOlinesDT) {
                            if (!BxCoreUtility.IsEmpty(goodsReceiptPOlinesRow.BaseDocumentKeySBO) && goodsReceiptPOlinesRow.BaseDocumentTypeSBO == (int)SAPbobsCOM.BoObjectTypes.oPurchaseOrders &&
                                !poDocEntries.Contains(goodsReceiptPOlinesRow.BaseDocumentKeySBO))
                                poDocEntries.Add(goodsReceiptPOlinesRow.BaseDocumentKeySBO);
                        }

                        if (poDocEntries.Count > 0) {
                            filter = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.PurchaseOrderLineExtension.PurchaseOrderDocEntryColumn, poDocEntries);
                            BxPPSDataSet.PurchaseOrderLineExtensionDataTable purOrdLineExtDT = tx.QueryDataTable<BxPPSDataSet.PurchaseOrderLineExtensionDataTable>(filter, null);

                            // Every receipt line is looked up by its base key and row. A line with
                            // no extension in the fetched table is left alone.
                            foreach (BxPPSDataSet.PurchaseDeliveryNotesLinesRow goodsReceiptPOlinesRow in goodsReceiptPOlinesDT) {
                                BxPPSDataSet.PurchaseOrderLineExtensionRow puOrdLineExtRow = purOrdLineExtDT.FindRowByPurchaseOrderLine(goodsReceiptPOlinesRow.BaseDocumentKeySBO, goodsReceiptPOlinesRow.BaseRowSBO);

                                if (puOrdLineExtRow != null) {
                                    // The operation must be loaded before the helper call, because
                                    // the helper reads its Code and IsOutsourced.
                                    filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrderOperation.CodeColumn, puOrdLineExtRow.ProductionOrderOperationLineID);
                                    BxPPSDataSet.ProductionOrderOperationRow poopRowOut = BxPPSDataSet.Me.NewProductionOrderOperationDataTable().NewProductionOrderOperationRow();
                                    dal.ProdOrderOperationQuery(tx, filter).SaveToDataRow(poopRowOut);

                                    // The increment is cumulative, so running this twice for the
                                    // same receipt counts its quantities twice.
                                    puOrdLineExtRow.QuantityReceived += goodsReceiptPOlinesRow.QuantitySBO;
                                    tx.UpdateDataRow(puOrdLineExtRow);

                                    // ProductionOrderOperation update
                                    UpdateProductionOrderOperationLinesQuantity(dal, tx, poopRowOut, goodsReceiptPOlinesRow.QuantitySBO, goodsReceiptPOlinesRow.QuantitySBO, true);
                                }
                            }
                        }

                        tx.Commit();
                    }
                    catch (Exception ex) {
                        // Rolls back only while the transaction is still open, then rethrows with
                        // the original exception as inner.
                        if (tx.InTransaction)
                            tx.Rollback();

                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Same flow as the purchase order variant, but for receipt lines based on purchase
        /// quotations. The quantity goes into the quotation extension's QuantityReceivedNoOrder.
        /// </summary>
        public virtual void PurchaseQuotationLineExtensionUpdateForGoodsReceiptPO(BxDBConnectionParams session, int goodsReceiptPODocEntry) {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
                using (BxIADONETTransaction tx = StartADONETTransaction(dal, session)) {
                    try {
                        string filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PurchaseDeliveryNotesLines.DocEntrySBOColumn, goodsReceiptPODocEntry);
                        BxPPSDataSet.PurchaseDeliveryNotesLinesDataTable goodsReceiptPOlinesDT = tx.QueryDataTable<BxPPSDataSet.PurchaseDeliveryNotesLinesDataTable>(filter, null);
                        List<int> puQuotationDocEntries = new List<int>();

                        foreach (BxPPSDataSet.PurchaseDeliveryNotesLinesRow goodsReceiptPOlinesRow in goodsReceiptPOlinesDT) {
                            // Only lines whose base type is purchase quotation contribute document
                            // entries. Each entry is added once.
                            if (!BxCoreUtility.IsEmpty(goodsReceiptPOlinesRow.BaseDocumentKeySBO) && goodsReceiptPOlinesRow.BaseDocumentTypeSBO == (int)SAPbobsCOM.BoObjectTypes.oPurchaseQuotations &&
                                !puQuotationDocEntries.Contains(goodsReceiptPOlinesRow.BaseDocumentKeySBO))
                                puQuotationDocEntries.Add(goodsReceiptPOlinesRow.BaseDocumentKeySBO);
                        }

                        if (puQuotationDocEntries.Count > 0) {
                            filter = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.PurchaseQuotationLineExtension.PurchaseQuotationDocEntryColumn, puQuotationDocEntries);
                            BxPPSDataSet.PurchaseQuotationLineExtensionDataTable purQuotLineExtDT = tx.QueryDataTable<BxPPSDataSet.PurchaseQuotationLineExtensionDataTable>(filter, null);

                            foreach (BxPPSDataSet.PurchaseDeliveryNotesLinesRow goodsReceiptPOlinesRow in goodsReceiptPOlinesDT) {
                                // Matches by quotation entry and row. Lines based on other
                                // document types normally find no row here.
                                BxPPSDataSet.PurchaseQuotationLineExtensionRow puQuotLineExtRow = purQuotLineExtDT.FindRowByPurchaseQuotationLine(goodsReceiptPOlinesRow.BaseDocumentKeySBO, goodsReceiptPOlinesRow.BaseRowSBO);

                                if (puQuotLineExtRow != null) {
                                    filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrderOperation.CodeColumn, puQuotLineExtRow.ProductionOrderOperationLineID);
                                    BxPPSDataSet.ProductionOrderOperationRow poopRowOut = BxPPSDataSet.Me.NewProductionOrderOperationDataTable().NewProductionOrderOperationRow();
                                    dal.ProdOrderOperationQuery(tx, filter).SaveToDataRow(poopRowOut);

                                    // QuantityReceivedNoOrder is kept apart from the purchase
                                    // order extension's QuantityReceived and is likewise
                                    // cumulative.
                                    puQuotLineExtRow.QuantityReceivedNoOrder += goodsReceiptPOlinesRow.QuantitySBO;
                                    tx.UpdateDataRow(puQuotLineExtRow);

                                    // ProductionOrderOperation update
                                    UpdateProductionOrderOperationLinesQuantity(dal, tx, poopRowOut, goodsReceiptPOlinesRow.QuantitySBO, goodsReceiptPOlinesRow.QuantitySBO, true);
                                }
                            }
                        }

                        tx.Commit();
                    }
                    catch (Exception ex) {
                        if (tx.InTransaction)
                            tx.Rollback();

                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Changes the production order line whose BxID equals the operation's Code, then saves it
        /// through the DAL. When isAddedQty is true, the quantities are added to the current
        /// values. When it is false, they replace the current values. CompletedOutsourcedQuantity
        /// changes only for outsourced operations. For example, a current CompletedQuantity of 5
        /// and a quantity of 3 give 8 when adding, and 3 when replacing.
        /// </summary>
        private void UpdateProductionOrderOperationLinesQuantity(BxPPSDALModule dal, BxIADONETTransaction tx, 
                                BxPPSDataSet.ProductionOrderOperationRow operation, decimal completedQuantity, decimal completedOutsourcedQuantity, bool isAddedQty) {
            string filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn, operation.Code);
            BxPPSDataSet.ProductionOrders_LinesRow POOperationRow = BxPPSDataSet.Me.NewProductionOrders_LinesDataTable().NewProductionOrders_LinesRow();
            // Fills a detached row from the DAL query result, so only that row's values are used
            // for the update.
            dal.ProdOrderLineQuery(tx, filter).SaveToDataRow(POOperationRow);

            if (isAddedQty) {
                if (operation.IsOutsourced)
                    POOperationRow.CompletedOutsourcedQuantity += completedOutsourcedQuantity;
                POOperationRow.CompletedQuantity += completedQuantity;
            }
            else {
                if (operation.IsOutsourced)
                    POOperationRow.CompletedOutsourcedQuantity = completedOutsourcedQuantity;
                POOperationRow.CompletedQuantity = completedQuantity;
            }

            // Saving through the DAL's completed-and-rejected update writes the changed completed
            // quantities back within the same transaction.
            dal.ProdOrderLineRowUpdateCompletedAndRejectedQuantities(tx, POOperationRow);
        }

        #region Purchase Order Line Extension

        /// <summary>
        /// Creates a line extension, with its materials and products, for a new purchase order
        /// based on purchase quotations. The operation is taken from the first quotation extension
        /// found. A purchase order with no quotation base, or whose quotations have no extension,
        /// gets nothing and is just committed.
        /// </summary>
        public virtual void PurchaseOrderLineExtensionCreateForPO(BxDBConnectionParams session, int poDocEntry) {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
                using (BxIADONETTransaction tx = StartADONETTransaction(dal, session)) {
                    try {
                        string filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PurchaseOrders.DocEntrySBOColumn, poDocEntry);
                        BxPPSDataSet.PurchaseOrdersDataTable poDT = tx.QueryDataTable<BxPPSDataSet.PurchaseOrdersDataTable>(filter, null);
                        // Takes the first header row. An empty result throws here and goes through
                        // the rollback path.
                        BxPPSDataSet.PurchaseOrdersRow poRow = poDT[0];

                        filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PurchaseOrders_Lines.DocEntrySBOColumn, poDocEntry);
                        BxPPSDataSet.PurchaseOrders_LinesDataTable poLinesDT = tx.QueryDataTable<BxPPSDataSet.PurchaseOrders_LinesDataTable>(filter, null);

                        List<int> purchQuotDocEntries = new List<int>();
                        decimal quantity = 0.0m;

                        // Adds up the quantities of all lines, whatever their base. For example,
                        // lines of 4 and 6 give 10, which becomes the quantity of the created
                        // records.
                        foreach (BxPPSDataSet.PurchaseOrders_LinesRow poLinesRow in poLinesDT) {
                            quantity += poLinesRow.QuantitySBO;

                            // Records each distinct quotation entry behind a line. Only these
                            // entries select quotation extensions.
                            if (!BxCoreUtility.IsEmpty(poLinesRow.BaseDocumentEntrySBO) && poLinesRow.BaseDocumentTypeSBO == (int)SAPbobsCOM.BoObjectTypes.oPurchaseQuotations && !purchQuotDocEntries.Contains(poLinesRow.BaseDocumentEntrySBO))
                                purchQuotDocEntries.Add(poLinesRow.BaseDocumentEntrySBO);
                        }

                        if (purchQuotDocEntries.Count > 0) {
                            filter = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.PurchaseQuotationLineExtension.PurchaseQuotationDocEntryColumn, purchQuotDocEntries);
                            BxPPSDataSet.PurchaseQuotationLineExtensionDataTable puQuotationLineExts = tx.QueryDataTable<BxPPSDataSet.PurchaseQuotationLineExtensionDataTable>(filter, null);

                            if (puQuotationLineExts.Count > 0) {
                                // When several quotation extensions exist, only the first one's
                                // operation is used.
                                string prodOrderOperationLineID = puQuotationLineExts[0].ProductionOrderOperationLineID;

                                // These lookups and the bll calls below receive the session, not
                                // tx. The DAL query for the production order uses tx.
                                ProductionOrderOperationObjectRow poOperationObj = ProdOrderOperationGetByCode(session, prodOrderOperationLineID);
                                // Finds the operation supplier by the purchase order's card code.
                                // Its SupplierCode is passed to the extension creation.
                                ProductionOrderOperationSuppliersObjectRow poOperationSuppObj = ProdOrderOperationSupplierGetByObjEntryAndSupplierCode(session, prodOrderOperationLineID, poRow.CardCodeSBO);
                                BxPPSBLLModule bll = BxPPS_BLLModulesManager.Get(session).GetProdOrderBLLModule();
                                bll.PurchaseOrderLineExtensionCreate(session, poRow, poOperationObj, poOperationSuppObj.SupplierCode, quantity);
                                // Reads back the extension created just above to get its Code,
                                // which links the materials and products rows to it.
                                BxPPSDataSet.PurchaseOrderLineExtensionRow puOrdLineExt = bll.PurchaseOrderLineExtensionGetByPurchaseOrderDocEntry(session, poDocEntry);
                                // Required materials and product lines are both fetched by
                                // operation code. They are passed unchanged to the create calls
                                // below.
                                ProductionOrders_LinesObjectList materialsRequiredObj = bll.MaterialsGetAllRequiredForProdOrderOperation(session, poOperationObj.Code);
                                ProductionOrders_LinesObjectList productsLinesObj = bll.ProdOrderProductLinesQueryForOperationCode(session, poOperationObj.Code);
                                filter = BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ProductionOrders.AbsoluteEntrySBOColumn, poOperationObj.ProductionOrderDocEntry);
                                ProductionOrdersObjectRow prodOrder = dal.ProdOrderQuery(tx, filter);

                                // Materials and products are created with 0.0m followed by the
                                // summed quantity. Products also receive the loaded production
                                // order.
                                bll.PurchaseOrderLineMaterialsCreate(session, materialsRequiredObj, poRow.CardCodeSBO, poOperationObj.Code, puOrdLineExt.Code, 0.0m, quantity);
                                bll.PurchaseOrderLineProductsCreate(session, productsLinesObj, poRow.CardCodeSBO, poOperationObj.Code, prodOrder, puOrdLineExt.Code, 0.0m, quantity);
                            }
                        }

                        // Commits only after the extension, materials and products have all been
                        // created.
                        tx.Commit();
                    }
                    catch (Exception ex) {
                        if (tx.InTransaction)
                            tx.Rollback();

                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Adds quantityReceived to the one line extension with the given code. It reads through a
        /// read-only ADO.NET transaction and writes through a DI API user-table transaction.
        /// </summary>
        public virtual void PurchaseOrderLineExtensionUpdateQuantityReceived(BxDBConnectionParams session, string puOrderLineExtCode, decimal quantityReceived) {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session)) {
                    using (BxISBODITransaction txSBODI = StartSBODITransaction(dal, session, false)) {
                        try {
                            string filter = BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PurchaseOrderLineExtension.CodeColumn, puOrderLineExtCode);

                            BxPPSDataSet.PurchaseOrderLineExtensionDataTable puOrderLineExtDT = tx.QueryDataTable<BxPPSDataSet.PurchaseOrderLineExtensionDataTable>(filter, null);
                            // Exactly one row must match the code. No row or several rows throw
                            // before anything is changed.
                            if (puOrderLineExtDT == null || puOrderLineExtDT.Count == 0)
                                throw new Exception(BxPPSLocalization.L.NoPurchaseOrderLineExtensionFoundForFilterFormat(filter));

                            if (puOrderLineExtDT.Count > 1)
                                throw new Exception(BxPPSLocalization.L.MoreThanOnePurchaseOrderLineExtensionFoundForFilterFormat(filter));

                            // Increments rather than overwrites, so a negative quantityReceived
                            // lowers the stored value.
                            puOrderLineExtDT[0].QuantityReceived += quantityReceived;

                            // The change is written through the DI API user table, not through the
                            // ADO.NET transaction that read it.
                            txSBODI.UpdateUserTable<BxPPSDataSet.PurchaseOrderLineExtensionDataTable>(puOrderLineExtDT);

                            // The DI API transaction is committed first, and the read-only ADO.NET
                            // transaction after it.
                            txSBODI.Commit();
                            tx.Commit();
                        }
                        catch (Exception ex) {
                            // Each transaction is rolled back only while it is still open, then
                            // the error is rethrown with the original as inner.
                            if (txSBODI.InTransaction)
                                txSBODI.Rollback();
                            if (tx.InTransaction)
                                tx.Rollback();
                            throw new Exception(ex.Message, ex);
                        }
                    }
                }
            }
        }

        #endregion
    }
}
