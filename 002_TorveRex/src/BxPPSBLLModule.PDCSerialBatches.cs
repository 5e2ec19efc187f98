/*
 * Keeps PDC serial/batch rows in step with bookings and undoes PDC bookings for one item and a set
 * of batch numbers. The write methods each open their own DAL module and transaction, commit on
 * success and roll back on failure. The undo reads bookings, material quantities, serial/batch
 * rows and goods issues through a read-only transaction, then builds new split-off bookings and
 * moves quantities into them. It then reverses the production goods issues and saves all changed
 * tables through one SBO transaction, committing only when no undo reported an error. A last pair
 * of methods reports whether a booking touches any batch- or serial-managed item.
 */
namespace TorveRex
{
    using BxDALInterfaces;
    using BxLibCore;
    using BxPPS_DAL;
    using BxPPSDALModules;
    using BxPPSDataSets;
    using System;
    using System.Collections.Generic;

    public partial class BxPPSBLLModule : BxBLLModule
    {
        /// <summary>
        /// Builds a WHERE clause of booking code IN the list and adds the batch number and item
        /// code filters only when each is non-empty, then runs it in the caller's transaction.
        /// Example: codes {A, B}, item X, batch null gives IN(A, B) AND item = X. The undo relies
        /// on this to fetch every batch of the item.
        /// </summary>
        private static global::BxPPSDataSets.BxPPSDataSet.PDCSerialBatchDataTable PDCSerialBatchQueryForPDCBookingCodesAndItemCodeAndBatchNumberInner(List<string> pdcBookingCodes, string itemCode, string batchNumber, BxIADONETTransaction tx)
        {
            string whereClause = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.PDCSerialBatch.BookingCodeColumn, pdcBookingCodes);
            if (!BxCoreUtility.IsEmpty(batchNumber))
            {
                whereClause = whereClause + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCSerialBatch.SerialBatchNoColumn, batchNumber);
            }
            if (!BxCoreUtility.IsEmpty(itemCode))
            {
                whereClause = whereClause + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCSerialBatch.ItemCodeColumn, itemCode);
            }
            return tx.QueryDataTable<BxPPSDataSet.PDCSerialBatchDataTable>(whereClause, null);
        }

        /// <summary>
        /// Deletes the given rows in a transaction of its own; on any failure it rolls back and
        /// rethrows a new exception with the same message and the original as inner exception.
        /// </summary>
        public virtual void PDCSerialBatches_Delete(BxDBConnectionParams session, BxPPSDataSet.PDCSerialBatchDataTable toDelete)
        {
            // The DAL module is created per session and disposed when the method ends; the
            // transaction is nested inside it, so it is disposed first.
            using (BxPPSDALModule dAL = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction transaction = this.StartADONETTransaction(dAL, session))
                {
                    try
                    {
                        transaction.DeleteUserTable<BxPPSDataSet.PDCSerialBatchDataTable>(toDelete);
                        transaction.Commit();
                    }
                    catch (Exception exception)
                    {
                        // Rolling back before rethrowing keeps a half-done delete from being
                        // stored.
                        transaction.Rollback();
                        throw new Exception(exception.Message, exception);
                    }
                }
            }
        }

        /// <summary>
        /// Writes toAdd through UpdateUserTable in a transaction of its own, with the same
        /// rollback-and-rethrow handling as the delete.
        /// </summary>
        public virtual void PDCSerialBatches_Add(BxDBConnectionParams session, BxPPSDataSet.PDCSerialBatchDataTable toAdd)
        {
            using (BxPPSDALModule dAL = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction transaction = this.StartADONETTransaction(dAL, session))
                {
                    try
                    {
                        transaction.UpdateUserTable<BxPPSDataSet.PDCSerialBatchDataTable>(toAdd);
                        transaction.Commit();
                    }
                    catch (Exception exception)
                    {
                        transaction.Rollback();
                        throw new Exception(exception.Message, exception);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the delete and then the write in one transaction, so both are committed together or
        /// both are rolled back.
        /// </summary>
        public virtual void PDCSerialBatches_DeleteAndAdd(BxDBConnectionParams session, BxPPSDataSet.PDCSerialBatchDataTable toDelete, BxPPSDataSet.PDCSerialBatchDataTable toAdd)
        {
            using (BxPPSDALModule dAL = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction transaction = this.StartADONETTransaction(dAL, session))
                {
                    try
                    {
                        transaction.DeleteUserTable<BxPPSDataSet.PDCSerialBatchDataTable>(toDelete);
                        transaction.UpdateUserTable<BxPPSDataSet.PDCSerialBatchDataTable>(toAdd);
                        transaction.Commit();
                    }
                    catch (Exception exception)
                    {
                        transaction.Rollback();
                        throw new Exception(exception.Message, exception);
                    }
                }
            }
        }

        /// <summary>
        /// Like the delete-and-add, but also writes the batch replace history rows in the same
        /// transaction, so the batch change and its log are committed or rolled back as a unit.
        /// </summary>
        public virtual void PDCBatchNumberChange(BxDBConnectionParams session, BxPPSDataSet.PDCSerialBatchDataTable toDelete, BxPPSDataSet.PDCSerialBatchDataTable toAdd, BxPPSDataSet.BatchReplaceHistoryDataTable toAddLog)
        {
            using (BxPPSDALModule dAL = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction transaction = this.StartADONETTransaction(dAL, session))
                {
                    try
                    {
                        transaction.DeleteUserTable<BxPPSDataSet.PDCSerialBatchDataTable>(toDelete);
                        transaction.UpdateUserTable<BxPPSDataSet.PDCSerialBatchDataTable>(toAdd);
                        transaction.UpdateUserTable<BxPPSDataSet.BatchReplaceHistoryDataTable>(toAddLog);
                        transaction.Commit();
                    }
                    catch (Exception exception)
                    {
                        transaction.Rollback();
                        throw new Exception(exception.Message, exception);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true on success, false with errorMessage set when undoing a goods issue reports
        /// an error, and throws a localized exception on any other failure. batchNumberQuantities
        /// needs an entry for every batch number found on these bookings for the item.
        /// </summary>
        public virtual bool PDCUndoForItemAndBatchNumbers(BxDBConnectionParams session, BxDictionary<string, decimal> batchNumberQuantities, List<string> bookingCodes, string itmCode, out string errorMessage, string comment)
        {
            // All reads go through readOnlyTx, and all writes, including the SBO document changes,
            // go through sboTx. Both are committed or rolled back together at the end.
            using (BxIADONETTransaction readOnlyTx = this.StartADONETReadOnlyTransaction(this.DAL, session))
            {
                using (BxISBODITransaction sboTx = this.StartSBODITransaction(this.DAL, session, false))
                {
                    try
                    {
                        // Set first so the out parameter has a value on every return path, and so
                        // the final check sees null when no undo ran.
                        errorMessage = null;
                        // load bookings
                        string whereClause = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.PDCBooking.CodeColumn, bookingCodes);
                        BxPPSDataSet.PDCBookingDataTable bookings = this.DAL.PDCBookingsQuery(readOnlyTx, whereClause, null);
                        // create lookuptable for bookings
                        BxDictionary<string, BxPPSDataSet.PDCBookingRow> bookingLookupTable = new BxDictionary<string, BxPPSDataSet.PDCBookingRow>();
                        // Keyed by booking code; used below to clone the original booking and to
                        // find its goods issues.
                        foreach (BxPPSDataSet.PDCBookingRow booking in bookings) { bookingLookupTable.Add(booking.Code, booking); }
                        // load material quantities
                        BxPPSDataSet.PDCMaterialQuantitiesDataTable materialQuantitiesOld = PDCMaterialQuantitiesQueryByBookingCodesAndItemCodeInner(bookingCodes, itmCode, this.DAL, readOnlyTx);
                        // create lookuptable for material quantities
                            BxDictionary<string, List<BxPPSDataSet.PDCMaterialQuantitiesRow>> materialQuantitiesLookupTable = new BxDictionary<string, List<BxPPSDataSet.PDCMaterialQuantitiesRow>>();
                        // Groups material quantity rows by booking; each list is later searched by
                        // operation ID.
                        foreach (BxPPSDataSet.PDCMaterialQuantitiesRow materialQuantity in materialQuantitiesOld)
                        {
                            if (!materialQuantitiesLookupTable.ContainsKey(materialQuantity.BookingCode)) materialQuantitiesLookupTable.Add(materialQuantity.BookingCode, new List<BxPPSDataSet.PDCMaterialQuantitiesRow>());
                            materialQuantitiesLookupTable[materialQuantity.BookingCode].Add(materialQuantity);
                        }
                        // load serial/batch-informations
                        BxPPSDataSet.PDCSerialBatchDataTable serialBatchInformationsOld = PDCSerialBatchQueryForPDCBookingCodesAndItemCodeAndBatchNumberInner(bookingCodes, itmCode, null, readOnlyTx);
                        // Without serial/batch rows nothing is built or written; errorMessage
                        // stays null, so the method commits and returns true.
                        if (serialBatchInformationsOld.Count > 0)
                        {
                            // Each entry holds, per booking, what the second phase needs: goods
                            // issues, serial/batch requests, bin location requests, production
                            // order DocEntry and the production-order flags. The casts below
                            // depend on that index order.
                            List<object[]> bookingSplit = new List<object[]>();

                            // create lookuptable for serial/batch-informations
                            BxDictionary<string, List<BxPPSDataSet.PDCSerialBatchRow>> serialBatchInformationsLookupTable = new BxDictionary<string, List<BxPPSDataSet.PDCSerialBatchRow>>();
                            foreach (BxPPSDataSet.PDCSerialBatchRow serialBatchInformation in serialBatchInformationsOld)
                            {
                                if (!serialBatchInformationsLookupTable.ContainsKey(serialBatchInformation.BookingCode)) serialBatchInformationsLookupTable.Add(serialBatchInformation.BookingCode, new List<BxPPSDataSet.PDCSerialBatchRow>());
                                serialBatchInformationsLookupTable[serialBatchInformation.BookingCode].Add(serialBatchInformation);
                            }

                            // These tables collect the new rows for all bookings and are saved
                            // together at the end.
                            BxPPSDataSet.PDCSerialBatchDataTable newSerialBatchInformations = BxPPSDataSet.Me.NewPDCSerialBatchDataTable();
                            BxPPSDataSet.PDCBookingDataTable newUnderDeliveryBookings = BxPPSDataSet.Me.NewPDCBookingDataTable();
                            BxPPSDataSet.PDCMaterialQuantitiesDataTable newMaterialQuantities = BxPPSDataSet.Me.NewPDCMaterialQuantitiesDataTable();
                            foreach (KeyValuePair<string, List<BxPPSDataSet.PDCSerialBatchRow>> bookingSerialBatches in serialBatchInformationsLookupTable)
                            {
                                string bookingCode = bookingSerialBatches.Key;

                                BxPPSDataSet.PDCBookingRow originalBooking = bookingLookupTable[bookingCode];
                                // The new booking copies the original and gets a fresh sequence
                                // number as both Code and Name. It has zero durations, points back
                                // through OriginalBooking and carries state InProcess and the undo
                                // comment.
                                BxPPSDataSet.PDCBookingRow newUnderDeliveryBooking = newUnderDeliveryBookings.NewPDCBookingRow();
                                BxCoreUtility.CloneRowTyped<BxPPSDataSet.PDCBookingRow>(bookingLookupTable[bookingCode], newUnderDeliveryBooking);
                                newUnderDeliveryBooking.Name = newUnderDeliveryBooking.Code = this.GetNextSequenceNumber(session).ToString();

                                newUnderDeliveryBooking.MachineDuration = decimal.Zero;
                                newUnderDeliveryBooking.PersonDuration = decimal.Zero;
                                newUnderDeliveryBooking.OriginalBooking = bookingCode;
                                newUnderDeliveryBooking.InventoryProcessState = global::BxPPSDataSets.BxPPSDataSet.VVPDCProcessStateEnum.InProcess;
                                newUnderDeliveryBooking.UndoComment = comment;

                                // bookingMaterialQuantities is keyed by material line ID, so
                                // several serial batches on one material line share a single new
                                // row. The second map groups the new serial/batch rows by
                                // operation ID so goods issue lines can find them.
                                BxDictionary<string, BxPPSDataSet.PDCMaterialQuantitiesRow> bookingMaterialQuantities = new BxDictionary<string, BxPPSDataSet.PDCMaterialQuantitiesRow>();
                                BxDictionary<string, List<BxPPSDataSet.PDCSerialBatchRow>> bookingNewSerialBatchInformations = new BxDictionary<string, List<BxPPSDataSet.PDCSerialBatchRow>>();
                                foreach (BxPPSDataSet.PDCSerialBatchRow serialBatch in bookingSerialBatches.Value)
                                {
                                    // restQuantity is a local copy read anew for each row; the
                                    // subtraction further down does not write back to
                                    // batchNumberQuantities.
                                    decimal restQuantity = batchNumberQuantities[serialBatch.SerialBatchNo];

                                    // get material quantity
                                    BxPPSDataSet.PDCMaterialQuantitiesRow materialQuantityOld = null;
                                    // Takes the first material quantity row of this booking with
                                    // the same operation ID. If there is none, materialQuantityOld
                                    // stays null and the dereference below throws; the outer catch
                                    // turns that into the localized exception.
                                    foreach (BxPPSDataSet.PDCMaterialQuantitiesRow materialQuantity in materialQuantitiesLookupTable[bookingCode])
                                    {
                                        if (materialQuantity.ProductionOrderOperationID != serialBatch.ProductionOrderOperationID) continue; 

                                        materialQuantityOld = materialQuantity;
                                        break;
                                    }

                                    BxPPSDataSet.PDCMaterialQuantitiesRow materialQuantityNew = null;
                                    // Gets or creates the new material quantity row for this
                                    // material line of the new booking.
                                    if (!bookingMaterialQuantities.TryGetValue(materialQuantityOld.ProductionOrderMaterialLineID, out materialQuantityNew))
                                    {
                                        materialQuantityNew = newMaterialQuantities.NewPDCMaterialQuantitiesRow();
                                        BxCoreUtility.CloneRowTyped<BxPPSDataSet.PDCMaterialQuantitiesRow>(materialQuantityOld, materialQuantityNew);
                                        // Every new row draws its own sequence number for Code and
                                        // Name.
                                        materialQuantityNew.Name = materialQuantityNew.Code = this.GetNextSequenceNumber(session).ToString();
                                        materialQuantityNew.BookingCode = newUnderDeliveryBooking.Code;
                                        // Starts at zero so the new row holds only the quantities
                                        // moved below.
                                        materialQuantityNew.UsedQuantity = decimal.Zero;
                                        bookingMaterialQuantities.Add(materialQuantityNew.ProductionOrderMaterialLineID, materialQuantityNew);
                                    }

                                    BxPPSDataSet.PDCSerialBatchRow undrSerialBatch = newSerialBatchInformations.NewPDCSerialBatchRow();
                                    BxCoreUtility.CloneRowTyped<BxPPSDataSet.PDCSerialBatchRow>(serialBatch, undrSerialBatch);
                                    undrSerialBatch.Name = undrSerialBatch.Code = this.GetNextSequenceNumber(session).ToString();
                                    undrSerialBatch.BookingCode = newUnderDeliveryBooking.Code;
                                    // Moves the smaller of the row's quantity and the requested
                                    // quantity. Example: row 10, requested 4 moves 4, leaving 6 on
                                    // the old row; requested 15 moves 10, leaving 0.
                                    decimal qWithDoneDelivery = serialBatch.Quantity <= restQuantity ? serialBatch.Quantity : restQuantity;
                                    undrSerialBatch.Quantity = qWithDoneDelivery;
                                    // The old material row's UsedQuantity drops by the moved
                                    // amount and the new row's rises by it, so their total is
                                    // unchanged.
                                    materialQuantityOld.UsedQuantity -= qWithDoneDelivery;
                                    materialQuantityNew.UsedQuantity += qWithDoneDelivery;
                                    restQuantity -= qWithDoneDelivery;
                                    serialBatch.Quantity -= qWithDoneDelivery;
                                    // Groups the new row under its operation ID for the goods
                                    // issue matching below.
                                    if (!bookingNewSerialBatchInformations.ContainsKey(undrSerialBatch.ProductionOrderOperationID)) bookingNewSerialBatchInformations.Add(undrSerialBatch.ProductionOrderOperationID, new List<BxPPSDataSet.PDCSerialBatchRow>());
                                    bookingNewSerialBatchInformations[undrSerialBatch.ProductionOrderOperationID].Add(undrSerialBatch);
                                }

                                // Added after the loop so each material line yields one row,
                                // however many batches it had.
                                foreach (BxPPSDataSet.PDCMaterialQuantitiesRow bookingMaterialQuantity in bookingMaterialQuantities.Values)
                                {
                                    newMaterialQuantities.AddPDCMaterialQuantitiesRow(bookingMaterialQuantity);
                                }

                                BxDictionary<int, bool> goodsIssueIsFromOrder = new BxDictionary<int, bool>();
                                // load goods-issues
                                whereClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.GoodsIssue.Ref2Column, this.BXPREFIX_BXP + originalBooking.Code);
                                BxPPSDataSet.GoodsIssueDataTable goodsIssues = readOnlyTx.QueryDataTable<BxPPSDataSet.GoodsIssueDataTable>(whereClause, null);
                                BxDictionary<int, BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable> goodIssueSerialBatchRequests = new BxDictionary<int, BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable>();
                                BxDictionary<int, BxPPSDataSet.IssueReceiptLineBinLocationRequestDataTable> goodIssueBinLocationRequests = new BxDictionary<int, BxPPSDataSet.IssueReceiptLineBinLocationRequestDataTable>();
                                foreach (BxPPSDataSet.GoodsIssueRow goodIssue in goodsIssues)
                                {
                                    whereClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.GoodsIssueLines.DocEntrySBOColumn, goodIssue.DocEntrySBO)
                                        + " AND "
                                        + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.GoodsIssueLines.ItemCodeSBOColumn, itmCode);
                                    // Only lines of the undone item are loaded. They are kept on
                                    // goodIssue.Lines so the warehouse loop below reuses them.
                                    goodIssue.Lines = readOnlyTx.QueryDataTable<BxPPSDataSet.GoodsIssueLinesDataTable>(whereClause, null);

                                    bool isProductionOrder = false;

                                    // The flag becomes true if any line is based on a production
                                    // order.
                                    foreach (BxPPSDataSet.GoodsIssueLinesRow goodIssueLine in goodIssue.Lines)
                                    {
                                        // goodsIssueLine.BaseDocumenTypeSBO == 202: ProductionOrder
                                        isProductionOrder |= goodIssueLine.BaseDocumentTypeSBO == (int)SAPbobsCOM.BoObjectTypes.oProductionOrders;
                                    }

                                    // For other issues only the false flag is recorded; no
                                    // requests are built and the second phase skips them.
                                    if(isProductionOrder)
                                    {
                                        // Counts lines from zero in goodIssue.Lines order and is
                                        // stored as the request's production line code, tying each
                                        // request to its issue line.
                                        int newLineNum = 0;
                                        foreach (BxPPSDataSet.GoodsIssueLinesRow goodIssueLine in goodIssue.Lines)
                                        {
											whereClause = BxCoreUtility.ClauseEQ(global::BxPPSDataSets.BxPPSDataSet.Me.ProductionOrders_Lines.DocEntryColumn, goodIssueLine.BaseDocumentKeySBO)
																						+ " AND " +
																						BxCoreUtility.ClauseEQ(global::BxPPSDataSets.BxPPSDataSet.Me.ProductionOrders_Lines.LineNumberSBOColumn, goodIssueLine.BaseRowSBO);
                                            // Only the item-type line of the production order
                                            // is looked up, and its first row is used.
                                            whereClause = whereClause 
                                                        + " AND "
                                                        + BxCoreUtility.ClauseEQ(global::BxPPSDataSets.BxPPSDataSet.Me.ProductionOrders_Lines.ItemTypeSBOColumn, BxPPSDataSet.VVBOMItemType.ToInt(BxPPSDataSet.VVBOMItemTypeEnum.Item)); // item
                                        // Takes the first matching production order line of item
                                        // type; if none matches, Rows[0] throws and the outer
                                        // catch handles it.
                                        BxPPSDataSets.BxPPSDataSet.ProductionOrders_LinesRow proOrLine = (BxPPSDataSets.BxPPSDataSet.ProductionOrders_LinesRow)readOnlyTx.QueryDataTable<BxPPSDataSets.BxPPSDataSet.ProductionOrders_LinesDataTable>(whereClause, null).Rows[0];
                                        // The production order line's BxID is used as the material
                                        // line key to reach the operation ID, and from it the new
                                        // serial/batch rows. Both keys are expected to be present.
                                        List<BxPPSDataSet.PDCSerialBatchRow> correspondingPDCSerialBatchRows = bookingNewSerialBatchInformations[bookingMaterialQuantities[proOrLine.BxID].ProductionOrderOperationID];

                                        BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable serialBatchRequests = BxPPSDataSet.Me.NewIssueReceiptLineSerialBatchRequestDataTable();
                                        BxPPSDataSet.IssueReceiptLineBinLocationRequestDataTable binLocationRequests = BxPPSDataSet.Me.NewIssueReceiptLineBinLocationRequestDataTable();

                                        // The line quantity is reset and rebuilt as the sum of the
                                        // moved quantities. Example: new rows of 4 and 3 set it to
                                        // 7.
                                        goodIssueLine.QuantitySBO = decimal.Zero;
                                        // Request codes restart at 0 for each issue line.
                                        int requestCode = 0;
                                        foreach (BxPPSDataSet.PDCSerialBatchRow serialBatch in correspondingPDCSerialBatchRows)
                                        {
                                            BxPPSDataSet.IssueReceiptLineSerialBatchRequestRow serialBatchRequestRow = serialBatchRequests.NewIssueReceiptLineSerialBatchRequestRow();
                                            serialBatchRequestRow.Name = serialBatchRequestRow.Code = requestCode.ToString();
                                            serialBatchRequestRow.ItemCodeTrans = itmCode;
                                            serialBatchRequestRow.QuantityTrans = serialBatch.Quantity;
                                            goodIssueLine.QuantitySBO += serialBatch.Quantity;
                                            serialBatchRequestRow.ReceiveFromProductionLineReqCodeTrans = newLineNum.ToString();
                                            serialBatchRequestRow.SerialBatchNoTrans = serialBatch.SerialBatchNo;
                                            // The batch number has been copied into the request;
                                            // the new row is then saved with an empty batch number
                                            // through newSerialBatchInformations.
                                            serialBatch.SerialBatchNo = "";
                                            newSerialBatchInformations.AddPDCSerialBatchRow(serialBatch);
                                            serialBatchRequests.AddIssueReceiptLineSerialBatchRequestRow(serialBatchRequestRow);
                                            ++requestCode;
                                        }
                                        ++newLineNum;
                                        // Stored per issue DocEntry for the second phase. The bin
                                        // location table is passed along empty.
                                        goodIssueSerialBatchRequests.Add(goodIssue.DocEntrySBO, serialBatchRequests);
                                        goodIssueBinLocationRequests.Add(goodIssue.DocEntrySBO, binLocationRequests);
                                    }
                                    }

                                    // Recorded for every issue, so the second phase can look up
                                    // the flag of each one.
                                    goodsIssueIsFromOrder.Add(goodIssue.DocEntrySBO, isProductionOrder);
                                }

                                // Collects the warehouses per item over all lines of all issues; a
                                // warehouse can appear more than once.
                                BxDictionary<string, List<string>> itemCodeWithWarehouse = new BxDictionary<string, List<string>>();
                                foreach (BxPPSDataSet.GoodsIssueRow goodIssue in goodsIssues)
                                {
                                    foreach (BxPPSDataSet.GoodsIssueLinesRow goodIssueLine in goodIssue.Lines)
                                    {
                                        if (!itemCodeWithWarehouse.ContainsKey(goodIssueLine.ItemCodeSBO)) itemCodeWithWarehouse.Add(goodIssueLine.ItemCodeSBO, new List<String>());
                                        itemCodeWithWarehouse[goodIssueLine.ItemCodeSBO].Add(goodIssueLine.WarehouseCodeSBO);
                                    }
                                }
                                foreach (String itemCode in itemCodeWithWarehouse.Keys)
                                {
                                    // Sets a column to its own value, so no data changes; the row
                                    // is only updated inside sboTx, which in common databases
                                    // keeps it write-locked until commit or rollback.
                                    string commandText = "UPDATE " + BxCoreUtility.QDBTableName(global::BxPPSDataSets.BxPPSDataSet.Me.Items)
                                                       + " SET " + BxCoreUtility.DBColumnName(global::BxPPSDataSets.BxPPSDataSet.Me.Items.ItemNameSBOColumn) + " = " + BxCoreUtility.DBColumnName(global::BxPPSDataSets.BxPPSDataSet.Me.Items.ItemNameSBOColumn)
                                                       + " WHERE " + BxCoreUtility.ClauseEQ(global::BxPPSDataSets.BxPPSDataSet.Me.Items.ItemCodeSBOColumn, itemCode);
                                    // The recordset is disposed at once because no result is read.
                                    using (sboTx.GetRecordset(commandText)) { }
                                    foreach (string warehouse in itemCodeWithWarehouse[itemCode])
                                    {
                                        commandText = "UPDATE " + BxCoreUtility.QDBTableName(global::BxPPSDataSets.BxPPSDataSet.Me.ItemWarehouseInfo)
                                                    + " SET " + BxCoreUtility.DBColumnName(global::BxPPSDataSets.BxPPSDataSet.Me.ItemWarehouseInfo.InStockSBOColumn) + " = " + BxCoreUtility.DBColumnName(global::BxPPSDataSets.BxPPSDataSet.Me.ItemWarehouseInfo.InStockSBOColumn)
                                                    + " WHERE " + BxCoreUtility.ClauseEQ(global::BxPPSDataSets.BxPPSDataSet.Me.ItemWarehouseInfo.ItemCodeSBOColumn, itemCode)
                                                    + " AND " + BxCoreUtility.ClauseEQ(global::BxPPSDataSets.BxPPSDataSet.Me.ItemWarehouseInfo.WarehouseCodeSBOColumn, warehouse);
                                        using (sboTx.GetRecordset(commandText)) { }
                                    }
                                }

                                // Entries must stay in this order, as the second phase reads them
                                // by index.
                                bookingSplit.Add(new object[]{
                                                 goodsIssues,
                                                 goodIssueSerialBatchRequests,
                                                 goodIssueBinLocationRequests,
                                                 originalBooking.ProductionOrderDocEntry,
                                                 goodsIssueIsFromOrder
                                                 });
                                // The new booking is added only after its goods issues have been
                                // handled.
                                newUnderDeliveryBookings.AddPDCBookingRow(newUnderDeliveryBooking);
                            }
                            // The issues are undone only after every booking has been loaded and
                            // split, so a failed load or lookup stops the method before any SBO
                            // document is changed.
                            foreach (object[] parameter in bookingSplit)
                            {
                                BxPPSDataSet.GoodsIssueDataTable goodsIssues = (BxPPSDataSet.GoodsIssueDataTable)parameter[0];
                                foreach (BxPPSDataSet.GoodsIssueRow goodIssue in goodsIssues)
                                {
                                    if (((BxDictionary<int, bool>)parameter[4])[goodIssue.DocEntrySBO])
                                    {
                                        // Passes this issue's requests, the original production
                                        // order DocEntry and the current database time.
                                        PDCUndoForItemAndBatchNumbers_UndoIssueForProductionInTransaction(this.DAL, sboTx, goodIssue,
                                                                                                                                ((BxDictionary<int, BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable>)parameter[1])[goodIssue.DocEntrySBO],
                                                                                                                                ((BxDictionary<int, BxPPSDataSet.IssueReceiptLineBinLocationRequestDataTable>)parameter[2])[goodIssue.DocEntrySBO],
                                                                                                                                (int)parameter[3],
                                                                                                                                sboTx.DBConnectionParams.GetDateTimeNow(),
                                                                                                                                out errorMessage,
                                                                                                                                comment);
                                        // The first reported error rolls back both transactions
                                        // and returns false, before any of the tables below are
                                        // written.
                                        if (!BxCoreUtility.IsEmpty(errorMessage))
                                        {
                                            readOnlyTx.Rollback();
                                            sboTx.Rollback();
                                            return false;
                                        }
                                    }
                                }
                            }
                            // Written only after every undo succeeded, and in sboTx. The old
                            // tables are saved too because their UsedQuantity and Quantity were
                            // lowered above.
                            sboTx.UpdateUserTable<BxPPSDataSet.PDCBookingDataTable>(newUnderDeliveryBookings);
                            sboTx.UpdateUserTable<BxPPSDataSet.PDCBookingDataTable>(bookings);
                            sboTx.UpdateUserTable<BxPPSDataSet.PDCMaterialQuantitiesDataTable>(newMaterialQuantities);
                            sboTx.UpdateUserTable<BxPPSDataSet.PDCMaterialQuantitiesDataTable>(materialQuantitiesOld);
                            sboTx.UpdateUserTable<BxPPSDataSet.PDCSerialBatchDataTable>(newSerialBatchInformations);
                            sboTx.UpdateUserTable<BxPPSDataSet.PDCSerialBatchDataTable>(serialBatchInformationsOld);
                        }

                        // errorMessage holds the result of the last undo call, or null if none
                        // ran.
                        if (BxCoreUtility.IsEmpty(errorMessage))
                        {
                            readOnlyTx.Commit();
                            sboTx.Commit();
                            return true;
                        }
                        if (readOnlyTx.InTransaction) readOnlyTx.Rollback();
                        if (sboTx.InTransaction) sboTx.Rollback();
                        return false;
                    }
                    catch (Exception exception)
                    {
                        // InTransaction guards against rolling back a transaction that is no
                        // longer open. The new exception carries a localized message and keeps the
                        // original as inner exception.
                        if (readOnlyTx.InTransaction) readOnlyTx.Rollback();
                        if (sboTx.InTransaction) sboTx.Rollback();
                        throw new Exception(global::BxPPSLocalization.L.CouldntUndoPDCBooking, exception);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the booking's material and product quantities in a read-only transaction and
        /// commits it before delegating, so the item lookup runs after that transaction has ended.
        /// </summary>
        public virtual bool PDCBookingContainsSerBatItem(BxDBConnectionParams session, string pdcBookingCode)
        {
            BxPPSDataSet.PDCMaterialQuantitiesDataTable materialQuantities;
            BxPPSDataSet.PDCProductQuantitiesDataTable productQuantities;
            using (BxPPSDALModule dAL = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction transaction = this.StartADONETReadOnlyTransaction(dAL, session))
                {
                    try
                    {
                        string whereClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCMaterialQuantities.BookingCodeColumn, pdcBookingCode);
                        materialQuantities = dAL.PDCMaterialQuantitiesQueryWithTransient(transaction, whereClause, null);
                        whereClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCProductQuantities.BookingCodeColumn, pdcBookingCode);
                        productQuantities = dAL.PDCProductQuantitiesQueryWithTransient(transaction, whereClause, null);
                        transaction.Commit();
                    }
                    catch (Exception exception)
                    {
                        transaction.Rollback();
                        throw new Exception(exception.Message, exception);
                    }
                }
            }
            return this.PDCBookingContainsSerBatItem(session, materialQuantities, productQuantities);
        }

        /// <summary>
        /// Collects the distinct material and product codes, loads those items and returns true if
        /// any of them manages batch or serial numbers. With no quantities and no items found the
        /// result is false.
        /// </summary>
        public virtual bool PDCBookingContainsSerBatItem(BxDBConnectionParams session, BxPPSDataSet.PDCMaterialQuantitiesDataTable matQuantities, BxPPSDataSet.PDCProductQuantitiesDataTable prodQuantities)
        {
            List<string> itemCodes = new List<string>();
            foreach (BxPPSDataSet.PDCMaterialQuantitiesRow matQuantity in matQuantities) if (!itemCodes.Contains(matQuantity.MaterialCode)) itemCodes.Add(matQuantity.MaterialCode);
            foreach (BxPPSDataSet.PDCProductQuantitiesRow productQuantity in prodQuantities) if (!itemCodes.Contains(productQuantity.ProductCode)) itemCodes.Add(productQuantity.ProductCode);

            BxPPSDataSet.ItemsDataTable items = this.ItemsQueryByItemCodes(session, itemCodes);

            bool result = false;
            foreach (BxPPSDataSet.ItemsRow item in items)
            {
                // The loop does not stop early; once set, result stays true.
                if (item.ManageBatchNumbersSBO || item.ManageSerialNumbersSBO) result = true;
            }

            return result;
        }
    }
}
