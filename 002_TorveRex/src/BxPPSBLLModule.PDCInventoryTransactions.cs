/*
 * Turns one PDC booking into inventory request rows and posts them as documents. The product and
 * material rows are first stamped with the booking's production order entry, and each looked-up
 * order line is checked against it. Posting codes decide which quantity and duration counters grow
 * on operation and allocation rows. InventoryTransactions_HeaderByProducts and
 * InventoryTransactions_Materials fill request tables for receipts, goods issues, issues for
 * production and adjustments, numbering each new row from a shared int counter that they return
 * advanced. InventoryTransactions_ExecutingInventoryTransactions then posts the filled tables in a
 * fixed order without auto-commit, stops at the first error and gathers error messages in result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BxDALInterfaces;
using BxLibCore;
using BxPPSDALModules;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using BxPPSLocalization;
using BxDALforSBODIAPI;


namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {


        /// <summary>
        /// Stamps production order data onto product rows and records each product code in
        /// itemCodes once. Only main products are looked up and stamped; by/co product rows are
        /// counted in itemCodes but keep their order fields unchanged.
        /// </summary>
        private static void SetProdOrderPropertiesForPDCProductLines(BxPPSDataSet.PDCBookingRow booking
            , BxPPSDALModule dal, BxIADONETTransaction atx, List<string> itemCodes, BxPPSDataSet.PDCProductQuantitiesDataTable pdcProductsThisBooking)
        {
            // A throw partway through leaves the rows handled before it already stamped.
            foreach (BxPPSDataSet.PDCProductQuantitiesRow pdcProductRow in pdcProductsThisBooking.Rows)
            {
                // The Contains check keeps itemCodes free of duplicates; the list comes from the
                // caller, so codes added by the material method go into the same list.
                if (!itemCodes.Contains(pdcProductRow.ProductCode)) //mixed products, co/by products, rework
                    itemCodes.Add(pdcProductRow.ProductCode); //always 1 per order line,
                if (pdcProductRow.ProductType == BxPPSDataSet.VVProductTypeEnum.MainProduct)
                {
                    // The main product's order line is found by matching the row's
                    // ProductionOrderOperationID against the BxID column of the production order
                    // lines.
                    var prodOrderLine = dal.ProdOrderLineQuery(atx,
                                        BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn, pdcProductRow.ProductionOrderOperationID)
                                        );
                    // The looked-up line must belong to the booking's production order document,
                    // or the booking is rejected before this row is changed.
                    if (prodOrderLine.DocumentAbsoluteEntrySBO != booking.ProductionOrderDocEntry)
                        throw new Exception(L.DocEntriesDifferentFormat(prodOrderLine.DocumentAbsoluteEntrySBO.ToString(), booking.ProductionOrderDocEntry));
                    pdcProductRow.ProdOrderDocNum = booking.ProductionOrderDocNum;
                    pdcProductRow.ProdOrderDocEntry = booking.ProductionOrderDocEntry;
                }
            }
        }


        /// <summary>
        /// Same pattern as the product method, but every material row is looked up by its
        /// ProductionOrderMaterialLineID and checked, whatever its type or quantity.
        /// </summary>
        private static void SetProdOrderPropertiesForPDCMaterialLines(BxPPSDataSet.PDCBookingRow booking, 
            BxPPSDALModule dal, BxIADONETTransaction atx, List<string> itemCodes, BxPPSDataSet.PDCMaterialQuantitiesDataTable pdcMaterialsThisBooking)
        {
            foreach (BxPPSDataSet.PDCMaterialQuantitiesRow pdcMaterialRow in pdcMaterialsThisBooking.Rows)
            {
                if (!itemCodes.Contains(pdcMaterialRow.MaterialCode)) 
                    itemCodes.Add(pdcMaterialRow.MaterialCode);
                //update docNum, DocLine from our current PPS Production Order entry
                var prodOrderLine = dal.ProdOrderLineQuery(atx,
                                    BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn,
                                    pdcMaterialRow.ProductionOrderMaterialLineID)
                                    );
                if (prodOrderLine.DocumentAbsoluteEntrySBO != booking.ProductionOrderDocEntry)
                    throw new Exception(L.DocEntriesDifferentFormat(prodOrderLine.DocumentAbsoluteEntrySBO.ToString(), booking.ProductionOrderDocEntry));          
                //Set properties
                pdcMaterialRow.ProdOrderDocEntry = booking.ProductionOrderDocEntry;
                pdcMaterialRow.ProdOrderDocNum = booking.ProductionOrderDocNum;
                // The document line comes from the looked-up order line, not the booking, because
                // each material has its own line on the order.
                pdcMaterialRow.ProdOrderDocLine = prodOrderLine.LineNumberSBO;
            }
        }


        /// <summary>
        /// Adds this booking's quantities and machine duration onto the running totals of an
        /// operation row; nothing is reset. Quantities go to both the plain and the Booked
        /// counters. Example: Changeover with completed 5, rejected 1, duration 30 adds 5 to
        /// CompletedQuantity and BookedCompletedQuantity, 1 to both rejected counters and 30 to
        /// BookedSetup.
        /// </summary>
        private static void SetOperationRowPropertiesByPostingCode(BxPPSDataSet.PDCBookingRow booking,
            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrderOperationObjectRow operationRow)
        {
            //Get operation Update variables by PostingCode
            switch (booking.PostingCode)
            {
                // Cleanup books time only, as job time, with no quantities.
                case BxPPSDataSet.VVPDCPostingCodeEnum.Cleanup:
                    operationRow.BookedJob += booking.MachineDuration;
                    break;
                // End codes book quantities and count the duration as job time.
                case BxPPSDataSet.VVPDCPostingCodeEnum.EndOfOrder:
                case BxPPSDataSet.VVPDCPostingCodeEnum.GoGetNew:
                    operationRow.CompletedQuantity += booking.CompletedQuantity;
                    operationRow.RejectedQuantity += booking.RejectedQuantity;
                    operationRow.BookedCompletedQuantity += booking.CompletedQuantity;
                    operationRow.BookedRejectedQuantity += booking.RejectedQuantity;
                    operationRow.BookedJob += booking.MachineDuration;
                    break;
                // Start and changeover codes book quantities too, but count the duration as setup
                // time.
                case BxPPSDataSet.VVPDCPostingCodeEnum.StartOfOrder:
                case BxPPSDataSet.VVPDCPostingCodeEnum.Startup:
                case BxPPSDataSet.VVPDCPostingCodeEnum.Changeover:
                    operationRow.CompletedQuantity += booking.CompletedQuantity;
                    operationRow.RejectedQuantity += booking.RejectedQuantity;
                    operationRow.BookedCompletedQuantity += booking.CompletedQuantity;
                    operationRow.BookedRejectedQuantity += booking.RejectedQuantity;
                    operationRow.BookedSetup += booking.MachineDuration;
                    break;
                // Batch end, shift handover and break book time only, as teardown. Posting codes
                // not listed, such as the scheduling phase codes, leave the operation row
                // unchanged.
                case BxPPSDataSet.VVPDCPostingCodeEnum.EndOfBatch:
                case BxPPSDataSet.VVPDCPostingCodeEnum.ShiftHandover:
                case BxPPSDataSet.VVPDCPostingCodeEnum.Break:
                    operationRow.BookedTeardown += booking.MachineDuration;
                    break;
            }
        }


        /// <summary>
        /// Updates a resource allocation row for the booking. Its quantity rules differ from the
        /// operation row's: start and changeover codes add only setup time with no quantities, and
        /// only the Booked quantity counters exist here. The scheduling phase codes set
        /// OperationState and leave all counters alone; any other posting code changes nothing.
        /// </summary>
        private static void SetAllocationRowPropertiesByPostingCode(BxPPSDataSet.PDCBookingRow booking, BxPPSDataSet.ResourceAllocationRow allocRow)
        {
            switch (booking.PostingCode)
            {
                case BxPPSDataSet.VVPDCPostingCodeEnum.StartOfOrder:
                case BxPPSDataSet.VVPDCPostingCodeEnum.Startup:
                case BxPPSDataSet.VVPDCPostingCodeEnum.Changeover:
                    allocRow.BookedSetup += booking.MachineDuration;
                    break;
                case BxPPSDataSet.VVPDCPostingCodeEnum.EndOfOrder:
                case BxPPSDataSet.VVPDCPostingCodeEnum.GoGetNew:
                    // Example: EndOfOrder with completed 8, rejected 2, duration 45 adds 8 and 2
                    // to the booked quantities and 45 to BookedJob.
                    allocRow.BookedCompletedQuantity += booking.CompletedQuantity;
                    allocRow.BookedRejectedQuantity += booking.RejectedQuantity;
                    allocRow.BookedJob += booking.MachineDuration;
                    break;
                case BxPPSDataSet.VVPDCPostingCodeEnum.Cleanup: 
                    allocRow.BookedJob += booking.MachineDuration;
                    break;
                case BxPPSDataSet.VVPDCPostingCodeEnum.EndOfBatch:
                case BxPPSDataSet.VVPDCPostingCodeEnum.ShiftHandover:
                case BxPPSDataSet.VVPDCPostingCodeEnum.Break:
                    allocRow.BookedTeardown += booking.MachineDuration;
                    break;
                // Each scheduling phase code maps one to one onto a resource state.
                case BxPPSDataSet.VVPDCPostingCodeEnum.SchedulingPhaseStart:
                    allocRow.OperationState = BxPPSDataSet.VVOperationResourceStateEnum.Start;
                    break;
                case BxPPSDataSet.VVPDCPostingCodeEnum.SchedulingPhaseStop:
                    allocRow.OperationState = BxPPSDataSet.VVOperationResourceStateEnum.Pause;
                    break;
                case BxPPSDataSet.VVPDCPostingCodeEnum.SchedulingPhaseSuspend:
                    allocRow.OperationState = BxPPSDataSet.VVOperationResourceStateEnum.Suspend;
                    break;
                case BxPPSDataSet.VVPDCPostingCodeEnum.SchedulingPhaseAbort:
                    allocRow.OperationState = BxPPSDataSet.VVOperationResourceStateEnum.Abort;
                    break;
                case BxPPSDataSet.VVPDCPostingCodeEnum.SchedulingPhaseFinish:
                    allocRow.OperationState = BxPPSDataSet.VVOperationResourceStateEnum.Finish;
                    break;
            }
        }


        #region sub-functions called from DoPDCBooking()

        /// <summary>
        /// Builds up a single error string. A null message leaves result unchanged, an empty result
        /// is replaced, and otherwise messages are joined with "; ", so result "A" and message "B"
        /// give "A; B".
        /// </summary>
        private void AppendResult(ref string result, string errorMessage)
        {
            if (errorMessage != null)
            {
                if (BxCoreUtility.IsEmpty(result))
                {
                    result = errorMessage;
                }
                else
                {
                    result = result + "; " + errorMessage;
                }
            }
        }


        /// <summary>
        /// Posts the prepared tables in this order: main product receipts, by/co product receipts,
        /// issue for production, goods issue, goods issue adjustments. Empty tables are skipped.
        /// Errors come back through errTransaction and are added to result instead of being thrown,
        /// and autoCommit false leaves commit or rollback of stx to the caller.
        /// </summary>
        private void InventoryTransactions_ExecutingInventoryTransactions(BxPPSDataSet.PDCBookingRow booking, 
            BxPPSDALModule dal,
            BxIADONETTransaction atx,
            ref string result,
            BxISBODITransaction stx,
            BxPPSDataSet.IssueForProductionLineRequestDataTable issueForProdLines,
            BxPPSDataSet.GoodsIssueLineRequestDataTable goodsIssueLines,
            BxPPSDataSet.ReceiptFromProductionLineRequestDataTable receiptFromProdMainProducts,
            BxPPSDataSet.ReceiptFromProductionLineRequestDataTable receiptFromProdByUfProducts,
            BxPPSDataSet.GoodsIssueLineRequestDataTable goodsIssueAdjustmentLines,
            BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable issueReceiptLineSerialBatches,
            BxPPSDataSet.IssueReceiptLineBinLocationRequestDataTable issueReceiptLineBinLocations,
            BxPPSDataSet.PMXProductionComponentsLineDataTable productionComponents,
            BxPPSDataSet.PMXProductionOrderExtensionDataTable pmxData
            )
        {
            // One timestamp from the document connection is used for every document in this
            // booking; booking.PostingDate is passed alongside it.
            DateTime postingDateTime = stx.DBConnectionParams.GetDateTimeNow();
            string errTransaction = null;
            // Regular postings use this memo; the adjustment goods issue uses the separate
            // adjustment memo below.
            string memoWithPrefix = L.PDCBookingForProductionOrderOperationFormat(booking.ProductionOrderDocNum, booking.ProductionOrderOperationID);

            String memoWithPrefixAdjust = L.PDCStockAdjustmentForProductionOrderOperationFormat(booking.ProductionOrderDocNum, booking.ProductionOrderOperationID);

            #region receipt from prod
            // Each block tests errTransaction, so once a posting reports an error through its out
            // parameter, every later posting is skipped.
            if (errTransaction == null)
            {
                if (receiptFromProdMainProducts.Count > 0)
                {
                    // All postings receive the same serial/batch and bin tables, which hold the
                    // detail rows for every request table of this booking. The reference is built
                    // from the booking code with a prefix.
                    dal.ReceiptFromProductionMainProduct(stx, receiptFromProdMainProducts, issueReceiptLineSerialBatches, issueReceiptLineBinLocations, BxCoreUtility.NULL_Int, postingDateTime,
                        BXPREFIX_BXP + booking.Code, BXPREFIX_PDCMainProductReceipt + memoWithPrefix, null, /*autoCommit*/ false, out errTransaction
                        , booking.PostingDate, GetDocumentNumberingSeries_ReceiptFromProduction(stx)
                        );
                    // Called after each posting; a null errTransaction adds nothing.
                    AppendResult(ref result, errTransaction);

                }
            }
            // By/co product receipts also carry the material returns added by
            // InventoryTransactions_Materials, since both fill this table.
            if (errTransaction == null)
            {
                if (receiptFromProdByUfProducts.Count > 0)
                {
                    dal.ReceiptFromProductionByOrUfProduct(stx, receiptFromProdByUfProducts, issueReceiptLineSerialBatches, issueReceiptLineBinLocations, 
                        BxCoreUtility.NULL_Int, postingDateTime,
                        BXPREFIX_BXP + booking.Code, BXPREFIX_PDCByUfProductReceipt + memoWithPrefix, null, /*autoCommit*/ false, out errTransaction
                        , booking.PostingDate, GetDocumentNumberingSeries_ReceiptFromProduction(stx)
                        );
                    AppendResult(ref result, errTransaction);
                }
            }
            #endregion

            if (errTransaction == null)
            {
                if (issueForProdLines.Count > 0)
                {
                    // Two configuration values read by key in the ADO.NET transaction are passed
                    // unchanged to IssueForProduction, which needs both transactions.
                    string autoIssueForProduction_FullyBatchSerialManaged = GetBXConfigValue(atx, "PLFNPIFB");
                    string autoIssueForProduction_MixManaged = GetBXConfigValue(atx, "PLFNPIFM");

                    // The booking's production order entry and the PMX component and order tables
                    // are passed here as well.
                    IssueForProduction(atx, stx, issueForProdLines, issueReceiptLineSerialBatches, issueReceiptLineBinLocations, booking.ProductionOrderDocEntry, 0, postingDateTime,
                        BXPREFIX_BXP + booking.Code, BXPREFIX_PDCMaterialsIssue + memoWithPrefix, null, /*autoCommit*/ false, out errTransaction,
                        booking.PostingDate, GetDocumentNumberingSeries_IssueForProduction(stx),
                        autoIssueForProduction_FullyBatchSerialManaged, autoIssueForProduction_MixManaged,
                        productionComponents, pmxData
                        );
                    AppendResult(ref result, errTransaction);
                }
            }

            #region goods issue
            if (errTransaction == null)
            {
                if (goodsIssueLines.Count > 0)
                {
                    // Product returns from negative completed quantities are posted here as goods
                    // issues.
                    dal.GoodsIssue(stx, goodsIssueLines, issueReceiptLineSerialBatches, issueReceiptLineBinLocations, postingDateTime,
                        BXPREFIX_BXP + booking.Code, BXPREFIX_PDCGoodsIssue + memoWithPrefix, null, /*autoCommit*/ false, out errTransaction
                        , booking.PostingDate, GetDocumentNumberingSeries_GoodsIssue(stx)
                        );
                    AppendResult(ref result, errTransaction);
                }
            }

            if (errTransaction == null)
            {
                // Adjustment lines are posted last, after the receipts, as a separate goods issue
                // with the adjustment memo.
                if (goodsIssueAdjustmentLines.Count > 0)
                {
                    dal.GoodsIssue(stx, goodsIssueAdjustmentLines, issueReceiptLineSerialBatches, issueReceiptLineBinLocations, postingDateTime,
                        BXPREFIX_BXP + booking.Code, BXPREFIX_PDCGoodsIssueAdjust + memoWithPrefixAdjust, null, /*autoCommit*/ false, out errTransaction
                        , booking.PostingDate, GetDocumentNumberingSeries_GoodsIssue(stx)
                        );
                    AppendResult(ref result, errTransaction);

                }
            }
            #endregion

        }





        /// <summary>
        /// Builds request rows from the booking's product quantities. By sign, positive completed
        /// gives a receipt, negative completed gives a goods issue of the magnitude, and positive
        /// rejected gives a rejected receipt into the reject warehouse; zero gives nothing. If any
        /// main product receipt exists afterwards, adjustment issues are added for previous by/co
        /// lines. Returns the next unused code.
        /// </summary>
        private int InventoryTransactions_HeaderByProducts(
            BxPPSDataSet.PDCBookingRow booking,
            BxDBConnectionParams session,
            BxPPSDALModule dal,
            BxIADONETTransaction atx,
            BxDictionary<string, BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrders_LinesObjectRow> previousByUfProductsLines,
            BxPPSDataSet.PDCProductQuantitiesDataTable pdcProductsThisBooking,
            BxPPSDataSet.PDCSerialBatchDataTable pdcSerialBatchesThisBooking,
            BxPPSDataSet.PDCBinLocationDataTable pdcBinLocationsThisBooking,
            int code,
            BxPPSDataSet.GoodsIssueLineRequestDataTable goodsIssueLines,
            BxPPSDataSet.ReceiptFromProductionLineRequestDataTable receiptFromProdMainProducts,
            BxPPSDataSet.ReceiptFromProductionLineRequestDataTable receiptFromProdByUfProducts,
            BxPPSDataSet.GoodsIssueLineRequestDataTable goodsIssueAdjustmentLines,
            BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable issueReceiptLineSerialBatches,
            BxPPSDataSet.IssueReceiptLineBinLocationRequestDataTable issueReceiptLineBinLocations)
        {
            #region prepare transactions - header model in ERP always assumes 1 main Product, the rest are By or Co-Products + line model also allows giving stock back to ERP inventory which is "Rework" + we must prepare scrap
           
            // Both warehouses are filled again by the out call for every product row.
            string warehouse;
            string warehouseRej;
            foreach (BxPPSDataSet.PDCProductQuantitiesRow pdcProductRow in pdcProductsThisBooking.Rows)
            {
                // The warehouse lookup uses the product line BxID and runs for every row,
                // including rows with no quantities.
                ProdOrderProductGetWarehousesForBxID(session, pdcProductRow.ProductionOrderProductLineID, out warehouse, out warehouseRej);
                if (pdcProductRow.ProductType == BxPPSDataSet.VVProductTypeEnum.MainProduct)
                {
                    // Completed and rejected are tested separately, so completed 10 and rejected 2
                    // give two receipt rows, one in each warehouse.
                    if (pdcProductRow.CompletedQuantity > 0)
                    {
                        var newRow = receiptFromProdMainProducts.NewReceiptFromProductionLineRequestRow();
                        newRow.ProductionOrderDocEntryTrans = pdcProductRow.ProdOrderDocEntry;
                        newRow.WarehouseCodeTrans = warehouse;
                        newRow.QuantityTrans = pdcProductRow.CompletedQuantity;
                        newRow.RejectedTrans = false;
                        // Code and Name hold the counter value, which is then advanced. The
                        // helpers take code by ref because they may use more codes for their own
                        // detail rows, which keeps codes unique within the booking.
                        newRow.Name = newRow.Code = code.ToString();
                        code++;
                        receiptFromProdMainProducts.AddReceiptFromProductionLineRequestRow(newRow);
                        // The serial/batch and bin helpers link their detail rows to this line
                        // through newRow.Code and the rejected flag.
                        AddSerialBatchForReceiptFromProd(pdcProductRow, pdcSerialBatchesThisBooking, issueReceiptLineSerialBatches, newRow.Code, ref code, newRow.RejectedTrans);
                        int binLocation = 0;
                        AddBinLocationForReceiptFromProd(booking, pdcProductRow, pdcBinLocationsThisBooking, issueReceiptLineSerialBatches, issueReceiptLineBinLocations, newRow.Code, out binLocation, ref code, newRow.RejectedTrans);
                        // The bin helper returns the bin through its out parameter, and it is
                        // written back onto the request line.
                        newRow.BinLocationTrans = binLocation;

                        AddPmxDataForReceiptFromProdMainProduct(atx, booking, pdcProductRow, newRow, pdcSerialBatchesThisBooking, newRow.RejectedTrans);
                    }
                    else if (pdcProductRow.CompletedQuantity < 0) //we give stock back to ERP? goods issue
                    {
                        var newRow = goodsIssueLines.NewGoodsIssueLineRequestRow();
                        newRow.ItemCodeTrans = pdcProductRow.ProductCode;
                        // Negation turns the return into a positive issue: completed -4 becomes a
                        // goods issue of 4 from the good warehouse. No line code or bin is passed
                        // for goods issue lines.
                        newRow.QuantityTrans = -pdcProductRow.CompletedQuantity;
                        newRow.WarehouseTrans = warehouse;
                        newRow.Name = newRow.Code = code.ToString();
                        code++;
                        goodsIssueLines.AddGoodsIssueLineRequestRow(newRow);
                        AddSerialBatchForGoodsIssue(pdcProductRow, pdcSerialBatchesThisBooking, issueReceiptLineSerialBatches, ref code);
                    }
                    if (pdcProductRow.RejectedQuantity > 0)
                    {//we record from PDC as a Receipt from prod with WarehouseRej and Rejected flag
                        // Rejected main product goes to the reject warehouse as a receipt flagged
                        // rejected, rather than as a goods issue.
                        var newRow = receiptFromProdMainProducts.NewReceiptFromProductionLineRequestRow();
                        newRow.ProductionOrderDocEntryTrans = pdcProductRow.ProdOrderDocEntry;
                        newRow.WarehouseCodeTrans = warehouseRej;
                        newRow.QuantityTrans = pdcProductRow.RejectedQuantity;
                        newRow.RejectedTrans = true;
                        newRow.Name = newRow.Code = code.ToString();
                        code++;
                        receiptFromProdMainProducts.AddReceiptFromProductionLineRequestRow(newRow);
                        
                        AddSerialBatchForReceiptFromProd(pdcProductRow, pdcSerialBatchesThisBooking, issueReceiptLineSerialBatches, newRow.Code, ref code, newRow.RejectedTrans);
                        int binLocation = 0;
                        AddBinLocationForReceiptFromProd(booking, pdcProductRow, pdcBinLocationsThisBooking, issueReceiptLineSerialBatches, issueReceiptLineBinLocations, newRow.Code, out binLocation, ref code, newRow.RejectedTrans);
                        newRow.BinLocationTrans = binLocation;

                        AddPmxDataForReceiptFromProdMainProduct(atx, booking, pdcProductRow, newRow, pdcSerialBatchesThisBooking, newRow.RejectedTrans);
                    }
                }
                else 
                {//by or co-products
                    // By/co receipts name the item directly and carry a WIP account for item and
                    // warehouse, plus the item's average/standard price when that is not empty.
                    if (pdcProductRow.CompletedQuantity > 0)
                    {
                        var newRow = receiptFromProdByUfProducts.NewReceiptFromProductionLineRequestRow();
                        newRow.ProductCodeTrans = pdcProductRow.ProductCode;
                        newRow.WarehouseCodeTrans = warehouse;
                        newRow.QuantityTrans = pdcProductRow.CompletedQuantity;
                        newRow.RejectedTrans = false;
                        newRow.AccountCodeTrans = dal.ItemGetWIPInventoryAccount(atx, pdcProductRow.ProductCode, warehouse);
                        BxPPSDataSet.ItemsRow item = ItemsGetByItemCode_InTX(atx, pdcProductRow.ProductCode, true);
                        if (!BxCoreUtility.IsEmpty(item.AvgStdPriceSBO))
                            newRow.UnitPriceTrans = item.AvgStdPriceSBO;
                        // Order entry, line and issue method come from the product's own order
                        // line, found by ProductionOrderProductLineID.
                        var prodOrderLine = dal.ProdOrderLineQuery(atx,
                                            BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn, pdcProductRow.ProductionOrderProductLineID));
                        newRow.ProductionOrderDocEntryTrans = prodOrderLine.DocumentAbsoluteEntrySBO;
                        newRow.ProductionOrderDocLineTrans = prodOrderLine.LineNumberSBO;
                        newRow.IssueMethodTrans = prodOrderLine.ProductionOrderIssueTypeSBO;
                        newRow.Name = newRow.Code = code.ToString();
                        code++;
                        receiptFromProdByUfProducts.AddReceiptFromProductionLineRequestRow(newRow);
                        
                        AddSerialBatchForReceiptFromProd(pdcProductRow, pdcSerialBatchesThisBooking, issueReceiptLineSerialBatches, newRow.Code, ref code, newRow.RejectedTrans);
                        int binLocation = 0;
                        AddBinLocationForReceiptFromProd(booking, pdcProductRow, pdcBinLocationsThisBooking, issueReceiptLineSerialBatches, issueReceiptLineBinLocations, newRow.Code, out binLocation, ref code, newRow.RejectedTrans);
                        newRow.BinLocationTrans = binLocation;
   
                        AddPmxDataForReceiptFromProdByUfProduct(atx, booking, pdcProductRow, newRow, pdcSerialBatchesThisBooking, newRow.RejectedTrans);
                    }
                    else if (pdcProductRow.CompletedQuantity < 0) //we give stock back to ERP? goods issue
                    {
                        var newRow = goodsIssueLines.NewGoodsIssueLineRequestRow();
                        newRow.ItemCodeTrans = pdcProductRow.ProductCode;
                        newRow.QuantityTrans = -pdcProductRow.CompletedQuantity;
                        newRow.WarehouseTrans = warehouse;
                        newRow.Name = newRow.Code = code.ToString();
                        code++;
                        goodsIssueLines.AddGoodsIssueLineRequestRow(newRow);
                        AddSerialBatchForGoodsIssue(pdcProductRow, pdcSerialBatchesThisBooking, issueReceiptLineSerialBatches, ref code);
                    }
                    
                    if (pdcProductRow.RejectedQuantity > 0)
                    {
                        // This rejected branch sets account and price from the reject warehouse
                        // but does not look up the order line, so the order entry, line and issue
                        // method stay unset.
                        var newRow = receiptFromProdByUfProducts.NewReceiptFromProductionLineRequestRow();
                        newRow.ProductCodeTrans = pdcProductRow.ProductCode;
                        newRow.WarehouseCodeTrans = warehouseRej;
                        newRow.QuantityTrans = pdcProductRow.RejectedQuantity;
                        newRow.RejectedTrans = true;
                        newRow.AccountCodeTrans = dal.ItemGetWIPInventoryAccount(atx, pdcProductRow.ProductCode, warehouseRej);
                        BxPPSDataSet.ItemsRow item = ItemsGetByItemCode_InTX(atx, pdcProductRow.ProductCode, true);
                        if (!BxCoreUtility.IsEmpty(item.AvgStdPriceSBO))
                            newRow.UnitPriceTrans = item.AvgStdPriceSBO;
                        newRow.Name = newRow.Code = code.ToString();
                        code++;
                        receiptFromProdByUfProducts.AddReceiptFromProductionLineRequestRow(newRow);
                        AddSerialBatchForReceiptFromProd(pdcProductRow, pdcSerialBatchesThisBooking, issueReceiptLineSerialBatches, newRow.Code, ref code, newRow.RejectedTrans);
                        int binLocation = 0;
                        AddBinLocationForReceiptFromProd(booking, pdcProductRow, pdcBinLocationsThisBooking, issueReceiptLineSerialBatches, issueReceiptLineBinLocations, newRow.Code, out binLocation, ref code, newRow.RejectedTrans);
                        newRow.BinLocationTrans = binLocation;

                        AddPmxDataForReceiptFromProdByUfProduct(atx, booking, pdcProductRow, newRow, pdcSerialBatchesThisBooking, newRow.RejectedTrans);
                    }
                }
            }
            //goodsIssueAdjustment
            #region goods issue Adjust

            if (receiptFromProdMainProducts.Count > 0)
            {
                // The first main product row found supplies the quantity for all adjustment lines;
                // any later main product rows are ignored here.
                BxPPSDataSet.PDCProductQuantitiesRow mainProduct = null;
                foreach (BxPPSDataSet.PDCProductQuantitiesRow product in pdcProductsThisBooking.Rows)
                {
                    if (product.ProductType == BxPPSDataSet.VVProductTypeEnum.MainProduct)
                    {
                        mainProduct = product;
                        break;
                    }
                }
                if (mainProduct == null)
                    throw new Exception("No Main Product PDC Quantity found!");
                ////PDC Main product update --> previous resource warehouse By ufProd ItemStock update
                foreach (var prevUfProduct in previousByUfProductsLines.Keys)
                {
                    BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrders_LinesObjectRow prevOrderLine = previousByUfProductsLines[prevUfProduct];
                    BxPPSDataSet.GoodsIssueLineRequestRow issueForAdjustLine = goodsIssueAdjustmentLines.NewGoodsIssueLineRequestRow();
                    issueForAdjustLine.ItemCodeTrans = prevOrderLine.ItemNoSBO;
                    // Quantity is the main product's completed plus rejected times the negated
                    // base quantity: completed 10, rejected 2 and base quantity -0.5 give 12 × 0.5
                    // = 6.
                    issueForAdjustLine.QuantityTrans = (mainProduct.CompletedQuantity + mainProduct.RejectedQuantity) * -prevOrderLine.BaseQuantitySBO;
                    issueForAdjustLine.WarehouseTrans = prevOrderLine.WarehouseSBO;
                    issueForAdjustLine.AccountCodeTrans = dal.ItemGetWIPInventoryAccount(atx, prevOrderLine.ItemNoSBO, prevOrderLine.WarehouseSBO);
                    issueForAdjustLine.Name = issueForAdjustLine.Code = code.ToString();
                    code++;
                    goodsIssueAdjustmentLines.AddGoodsIssueLineRequestRow(issueForAdjustLine);
                    // Serial/batch rows for the adjustment are built from this booking's
                    // serial/batch data and linked through the adjustment line code.
                    AddSerialBatchForGoodsIssueReverseSBO(pdcSerialBatchesThisBooking, issueReceiptLineSerialBatches, issueForAdjustLine.Code, ref code);
                }
            }
            #endregion

        #endregion

            // The caller continues numbering from this value.
            return code;

        }


        /// <summary>
        /// Builds request rows from material quantities. Positive used quantity becomes an
        /// issue-for-production line, negative becomes a receipt in the by/co table, and zero adds
        /// nothing. Returns the next unused code.
        /// </summary>
        private int InventoryTransactions_Materials(
            BxPPSDataSet.PDCBookingRow booking,
            BxPPSDALModule dal,
            BxIADONETTransaction atx,
            BxPPSDataSet.PDCMaterialQuantitiesDataTable pdcMaterialsThisBooking,
            BxPPSDataSet.PDCSerialBatchDataTable pdcSerialBatchesThisBooking,
            BxPPSDataSet.PDCBinLocationDataTable pdcBinLocationsThisBooking,
            int code,
            BxPPSDataSet.IssueForProductionLineRequestDataTable issueForProdLines,
            
            //NOTE: DISASM !!! Some Receipt from production data (with much stuff in common with "receiptFromProdByUfProducts") is used here, for Disassembly positive consumption
            BxPPSDataSet.ReceiptFromProductionLineRequestDataTable receiptFromProdByUfProducts,
            BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable issueReceiptLineSerialBatches,
            BxPPSDataSet.IssueReceiptLineBinLocationRequestDataTable issueReceiptLineBinLocations
            )
        {
            #region prepare transactions
            foreach (BxPPSDataSet.PDCMaterialQuantitiesRow pdcMaterialRow in pdcMaterialsThisBooking.Rows)
            {
                if (pdcMaterialRow.UsedQuantity > 0)
                {
                    BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrders_LinesObjectRow prodOrderLine;
                    // The material's order line gives the document entry and line number the issue
                    // must reference.
                    prodOrderLine = dal.ProdOrderLineQuery(atx,
                                        BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn, pdcMaterialRow.ProductionOrderMaterialLineID));
                    var newRow = issueForProdLines.NewIssueForProductionLineRequestRow();
                    newRow.ProductionOrderDocEntryTrans = prodOrderLine.DocumentAbsoluteEntrySBO;
                    newRow.ProductionOrderDocLineTrans = prodOrderLine.LineNumberSBO;
                    newRow.ProductionOrderMaterialLineIDTrans = pdcMaterialRow.ProductionOrderMaterialLineID;
                    newRow.QuantityTrans = pdcMaterialRow.UsedQuantity;
                    newRow.ItemCodeTrans = pdcMaterialRow.MaterialCode;
                    newRow.WarehouseCodeTrans = null; //retrieved from ProductionOrder/Production Line
                    newRow.Name = newRow.Code = code.ToString();
                    code++;
                    issueForProdLines.AddIssueForProductionLineRequestRow(newRow);
                    // Detail rows are linked to the issue line through newRow.Code; the bin helper
                    // also gets the serial/batch table.
                    AddSerialBatchForIssueForProd(pdcMaterialRow, pdcSerialBatchesThisBooking, issueReceiptLineSerialBatches, newRow.Code, ref code);
                    
                    int binLocation = 0;
                    AddBinLocationForIssueForProd(booking, pdcMaterialRow, pdcBinLocationsThisBooking, issueReceiptLineSerialBatches, issueReceiptLineBinLocations, newRow.Code, out binLocation, ref code);
                    newRow.BinLocationTrans = binLocation;
                    // The PMX flag is copied from the booking onto every issue line.
                    newRow.IsPmxTransactionTrans = booking.IsPmxManagedWarehouse;
                }
                else if (pdcMaterialRow.UsedQuantity < 0) //we give materials back to ERP? receipt from prod?
                {
                    #region prep for receipt from by/co

                    // Example: used quantity -3 gives a receipt of 3. Unlike the by/co product
                    // receipts, no account, price or order line is set here; the same posting as
                    // those receipts will process this row.
                    var newRow = receiptFromProdByUfProducts.NewReceiptFromProductionLineRequestRow();
                    newRow.ProductCodeTrans = pdcMaterialRow.MaterialCode;
                    newRow.WarehouseCodeTrans = null;
                    newRow.QuantityTrans = -pdcMaterialRow.UsedQuantity;
                    newRow.RejectedTrans = false;
                    newRow.Name = newRow.Code = code.ToString();
                    code++;
                    receiptFromProdByUfProducts.AddReceiptFromProductionLineRequestRow(newRow);
                    // The disassembly variants of the serial/batch and bin helpers are used here
                    // because the source is a material row, not a product row.
                    AddSerialBatchForReceiptFromProdDisasm(pdcMaterialRow, pdcSerialBatchesThisBooking, issueReceiptLineSerialBatches, newRow.Code, ref code);
                    int binLocation = 0;
                    AddBinLocationForReceiptFromProdDisasm(booking, pdcMaterialRow, pdcBinLocationsThisBooking, issueReceiptLineSerialBatches, issueReceiptLineBinLocations, newRow.Code, out binLocation, ref code);
                    newRow.BinLocationTrans = binLocation;

                    #endregion

                }
            }

            #endregion

            // Returns the advanced counter so later row building keeps codes unique.
            return code;

        }

        #endregion

    }




}
