/*
 * Queries, generates quantities for, creates and processes production bookings as part of the
 * partial BxPPSBLLModule class. Most public methods get a DAL module from the session, open an
 * ADO.NET transaction and call an Inner counterpart that takes that dal and tx. They then commit,
 * or roll back and rethrow the error wrapped with the same message. Quantity generation turns
 * bookings into material and product quantity rows, using their production order, operation and
 * milestone data. The start-job path builds a Start booking for a completing booking, generates
 * its quantities and creates it in one transaction, and can process it after commit. Processing
 * retries on COM exceptions, stores any error text on the booking and can free operation
 * allocations. Quality assurance journal rows are numbered and inserted on a transaction the
 * caller supplies.
 */
namespace TorveRex
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.InteropServices;
    using System.Threading;
    using BxDALforADONET;
    using BxDALforSBODIAPI;
    using BxDALInterfaces;
    using BxLibCore;
    using BxPPS_BLL;
    using BxPPS_DAL;
    using BxPPSDALModules;
    using BxPPSDataSets;
    using BxPPSDataSets.DataObjects;

    public partial class BxPPSBLLModule : BxBLLModule
    {
        /// <summary>
        /// Returns bookings that are not undone and whose background date and time is missing or
        /// not later than maximumDateTime. They can also be filtered by inventory process state,
        /// approval and a lowest posting date. The where clause is built as text from the column
        /// clause helpers and sent to the DAL query with a posting date and time order, inside a
        /// read-only transaction. Any failure rolls back and is rethrown wrapped.
        /// </summary>
        public virtual BxPPSDataSet.PDCBookingDataTable PDCBookingTableQueryNotUndoneByProcessState(BxDBConnectionParams session,
            int state,
            bool includeNeedingApproval,
            DateTime maximumDateTime,
            DateTime minPostingDate,
            bool allInventoryProcessState)
        {
            // The DAL module is disposed when the using block ends, after the transaction's own
            // using block has closed.
            using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tx = this.StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        // Bookings due by maximumDateTime match: a missing background date or
                        // time, an earlier date, or the same date with time up to the given
                        // minute.
                        var date = maximumDateTime.Date;
                        // BxTime takes only the hour and minute, so seconds are dropped. A maximum
                        // of 14:37:50 becomes 14:37, so a booking stamped 14:37 on that day still
                        // matches and one at 14:38 does not.
                        BxTime time = new BxTime(maximumDateTime.Hour, maximumDateTime.Minute);
                        // The clause starts empty and parts are appended in order. The optional
                        // state part ends with a trailing AND that the fixed undone part
                        // completes.
                        string whereClause = "";
                        // With allInventoryProcessState set, the state parameter is ignored.
                        if (!allInventoryProcessState)
                        {
                            whereClause = whereClause + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.InventoryProcessStateColumn, state) + " AND ";
                        }
                        // The undone test and the due time test are always present. With a maximum
                        // at 14:37, a booking with no background date matches, one from the day
                        // before at 23:00 matches, and one on the same day at 14:40 does not.
                        whereClause = whereClause + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.IsUndoneColumn, false) + " AND (("
                            + BxCoreUtility.ClauseIsNull(BxPPSDataSet.Me.PDCBooking.BackgroundProcessDateColumn)
                            + " OR "
                            + BxCoreUtility.ClauseIsNull(BxPPSDataSet.Me.PDCBooking.BackgroundProcessTimeColumn)
                            + ") OR ("
                            + BxCoreUtility.ClauseLT(BxPPSDataSet.Me.PDCBooking.BackgroundProcessDateColumn, date)
                            + " OR ("
                            + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.BackgroundProcessDateColumn, date)
                            + " AND "
                            + BxCoreUtility.ClauseLE(BxPPSDataSet.Me.PDCBooking.BackgroundProcessTimeColumn, time) + ")))";
                        // When approvals are excluded, a booking passes if it needs no approval or
                        // is already approved.
                        if (!includeNeedingApproval)
                        {
                            // The parentheses keep the OR inside the approval pair, so it cannot
                            // widen the conditions appended before it.
                            whereClause = string.Concat(whereClause, " AND (", BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.NeedsApprovalColumn, false), " OR ", BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.IsApprovedColumn, true), ")");
                        }
                        // An empty minPostingDate leaves the lower posting date bound off.
                        if (!BxCoreUtility.IsEmpty(minPostingDate))
                            whereClause = whereClause + " AND " + BxCoreUtility.ClauseGE(BxPPSDataSet.Me.PDCBooking.PostingDateColumn, minPostingDate);

                        // Oldest postings come first, so bookings are handled in posting order.
                        String orderBy = BxModuleBase.QDBColumnName(BxPPSDataSet.Me.PDCBooking.PostingDateColumn) + ", " +
                                         BxModuleBase.QDBColumnName(BxPPSDataSet.Me.PDCBooking.PostingTimeColumn);

                        // The query runs on the same read-only transaction and returns its own
                        // data table. The transaction is committed only after the query has
                        // returned without error.
                        BxPPSDataSet.PDCBookingDataTable result = dal.PDCBookingsQuery(tx, whereClause, orderBy);
                        tx.Commit();
                        return result;
                    }
                    catch (Exception e)
                    {
                        tx.Rollback();
                        // The wrapper keeps the original exception as inner exception after
                        // rolling back.
                        throw new Exception(e.Message, e);
                    }
                }
            }
        }

        /// <summary>
        /// Generates quantity rows for one booking inside its own read-only transaction. On failure
        /// the transaction is rolled back and the error is rethrown wrapped, so the caller gets an
        /// exception and not partly filled out tables.
        /// </summary>
        [InterfaceForPDCImporter]
        public virtual void PDCBookingGenerateQuantities(BxDBConnectionParams session,
            BxPPSDataSet.PDCBookingRow pdcBookingRow,
            out BxPPSDataSet.PDCSerialBatchDataTable serialBatchNumbers,
            out BxPPSDataSet.PDCMaterialQuantitiesDataTable issuedMaterials,
            out BxPPSDataSet.PDCProductQuantitiesDataTable receivedProducts)
        {
            using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tx = this.StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        PDCBookingGenerateQuantitiesInner(dal, tx, pdcBookingRow, out serialBatchNumbers, out issuedMaterials, out receivedProducts);
                        tx.Commit();
                    }
                    catch (Exception e)
                    {
                        tx.Rollback();
                        throw new Exception(e.Message, e);
                    }
                }
            }
        }

        /// <summary>
        /// Generates quantity rows for a list of bookings in one read-only transaction. Orders and
        /// operations are loaded once for the whole list, and material and product codes are
        /// numbered in one sequence across all rows.
        /// </summary>
        [InterfaceForPDCImporter]
        public virtual void PDCBookingGenerateQuantities(BxDBConnectionParams session,
            List<BxPPSDataSet.PDCBookingRow> pdcBookingRows,
            out BxPPSDataSet.PDCSerialBatchDataTable serialBatchNumbers,
            out BxPPSDataSet.PDCMaterialQuantitiesDataTable issuedMaterials,
            out BxPPSDataSet.PDCProductQuantitiesDataTable receivedProducts)
        {
            using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tx = this.StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        PDCBookingGenerateQuantitiesInner(dal, tx, pdcBookingRows, out serialBatchNumbers, out issuedMaterials, out receivedProducts);
                        tx.Commit();
                    }
                    catch (Exception e)
                    {
                        tx.Rollback();
                        throw new Exception(e.Message, e);
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the single row in a list so single and list callers share one implementation.
        /// Codes for this booking's rows then start at 1.
        /// </summary>
        public virtual void PDCBookingGenerateQuantitiesInner(BxPPSDALModule dal,
            BxIADONETTransaction tx,
            BxPPSDataSet.PDCBookingRow pdcBookingRow,
            out BxPPSDataSet.PDCSerialBatchDataTable serialBatchNumbers,
            out BxPPSDataSet.PDCMaterialQuantitiesDataTable issuedMaterials,
            out BxPPSDataSet.PDCProductQuantitiesDataTable receivedProducts)
        {
            List<BxPPSDataSet.PDCBookingRow> pdcBookingRows = new List<BxPPSDataSet.PDCBookingRow>();
            pdcBookingRows.Add(pdcBookingRow);
            PDCBookingGenerateQuantitiesInner(dal, tx, pdcBookingRows, out serialBatchNumbers, out issuedMaterials, out receivedProducts);
        }

        /// <summary>
        /// Builds material and product quantity tables for the given bookings. It first collects
        /// each distinct order and operation and loads them in two queries. Then, per booking with
        /// a known operation line, it adds material rows for milestoned materials of the
        /// operation's milestone group, product rows for each milestoned product line, and possibly
        /// one used resource row for the order header item. Quantities depend on the posting code,
        /// the milestone type and the operation's planned or in-house quantity.
        /// </summary>
        public virtual void PDCBookingGenerateQuantitiesInner(BxPPSDALModule dal,
            BxIADONETTransaction tx,
            List<BxPPSDataSet.PDCBookingRow> pdcBookingRows,
            out BxPPSDataSet.PDCSerialBatchDataTable serialBatchNumbers,
            out BxPPSDataSet.PDCMaterialQuantitiesDataTable issuedMaterials,
            out BxPPSDataSet.PDCProductQuantitiesDataTable receivedProducts)
        {
            // A single counter numbers every material and product row across all bookings, so
            // codes stay unique within one call.
            int num = 1;
            // Serial and batch numbers are never generated here; callers always receive null.
            serialBatchNumbers = null;
            // Both tables are created even when no booking yields rows, so callers get empty
            // tables rather than null for materials and products.
            issuedMaterials = BxPPSDataSet.Me.NewPDCMaterialQuantitiesDataTable();
            receivedProducts = BxPPSDataSet.Me.NewPDCProductQuantitiesDataTable();
            // Example: three bookings on order 7 with operations A, A and B give docEntries [7]
            // and operationIDs [A, B].
            List<int> docEntries = new List<int>();
            List<string> operationIDs = new List<string>();
            // Orders and operations are collected without duplicates so each is fetched once for
            // all bookings.
            foreach (BxPPSDataSet.PDCBookingRow pdcBooking in pdcBookingRows)
            {
                if (!docEntries.Contains(pdcBooking.ProductionOrderDocEntry))
                    docEntries.Add(pdcBooking.ProductionOrderDocEntry);
                if (!operationIDs.Contains(pdcBooking.ProductionOrderOperationID))
                    operationIDs.Add(pdcBooking.ProductionOrderOperationID);
            }
            // Orders for all collected doc entries are loaded in one query on the caller's
            // transaction.
            BxPPSDataObjectSet.ProductionOrdersObjectList lstProductionOrders = this.ProdOrdersQueryByDocEntriesInTransaction(docEntries, dal, tx);
            // Operation lines are loaded by BxID in one query on the same transaction.
            BxPPSDataObjectSet.ProductionOrders_LinesObjectList lstProductionOrderOperations = this.ProdOrderLinesQueryByBxIDsInner(dal, tx, operationIDs);
            foreach (BxPPSDataSet.PDCBookingRow pdcBookingRow in pdcBookingRows)
            {
                // Looks the booking's operation up in the loaded list by BxID. A booking whose
                // operation ID was not returned gets null here and is skipped below.
                BxPPSDataObjectSet.ProductionOrders_LinesObjectRow operationLine = lstProductionOrderOperations.FindRowByBxID(pdcBookingRow.ProductionOrderOperationID);
                BxPPSDataObjectSet.ProductionOrdersObjectRow poRow = lstProductionOrders.FindByDocEntry(pdcBookingRow.ProductionOrderDocEntry);
                // Bookings whose operation line is not found produce no quantity rows; poRow is
                // read later without a null check, so the order must exist when the operation
                // does.
                if (operationLine != null)
                {
                    // Loads the operation record for the line's BxID. Its PlannedQuantity,
                    // InHouseQuantity and IsOutsourced values drive the quantity formulas below.
                    BxPPSDataObjectSet.ProductionOrderOperationObjectRow operation = ProdOrderOperationGetByCodeInner(operationLine.BxID, false, false, dal, tx);
                    // Material lines are fetched per booking, since the call takes the booking row
                    // itself.
                    BxPPSDataObjectSet.ProductionOrders_LinesObjectList listMaterials = MaterialsGetAllMilestonedForProdOrderOperationAndPDCBookingInner(dal, tx, pdcBookingRow);
                    foreach (BxPPSDataObjectSet.ProductionOrders_LinesObjectRow productionOrderMaterials in listMaterials)
                    {
                        // Only materials in the operation's milestone group with a nonzero
                        // milestone type are issued.
                        if (productionOrderMaterials.MilestoneGroup == operationLine.MilestoneGroup
                            && productionOrderMaterials.MilestoneType != 0)
                        {
                            // The new row is filled completely before it is added to the table.
                            BxPPSDataSet.PDCMaterialQuantitiesRow issuedMaterialsRow = issuedMaterials.NewPDCMaterialQuantitiesRow();
                            // BookingCode is copied only when the booking has a code; otherwise
                            // the column keeps its default.
                            if (!BxCoreUtility.IsEmpty(pdcBookingRow.Code))
                                issuedMaterialsRow.BookingCode = pdcBookingRow.Code;
                            issuedMaterialsRow.MaterialCode = productionOrderMaterials.ItemNoSBO;
                            // Completing postings consume material for completed plus rejected
                            // pieces; all others use the planned quantity. Example: 8 completed, 2
                            // rejected, base 0.5 gives 5.
                            if (pdcBookingRow.PostingCode == BxPPSDataSet.VVPDCPostingCodeEnum.StartAndCompleteOperation 
                                || pdcBookingRow.PostingCode == BxPPSDataSet.VVPDCPostingCodeEnum.CompleteOperation
                                || pdcBookingRow.PostingCode == BxPPSDataSet.VVPDCPostingCodeEnum.CalculateIssuedProducts_ByCompletedQuantity
                                || pdcBookingRow.PostingCode == BxPPSDataSet.VVPDCPostingCodeEnum.CalculateIssuedProducts_ByStartAndCompletedQuantity)
                                issuedMaterialsRow.UsedQuantity = (pdcBookingRow.CompletedQuantity + pdcBookingRow.RejectedQuantity) * productionOrderMaterials.BaseQuantitySBO;
                            else
                                issuedMaterialsRow.UsedQuantity = operation.PlannedQuantity * productionOrderMaterials.BaseQuantitySBO;
                            // For a small-stop material on a completing booking, the completed
                            // quantity already booked for this work center and operation is added
                            // to the used quantity.
                            if (pdcBookingRow.PostingCode == BxPPSDataSet.VVPDCPostingCodeEnum.CompleteOperation &&
                                productionOrderMaterials.MilestoneType == BxPPSDataSet.VVMilestoneTypeEnum.SmallStop)
                                issuedMaterialsRow.UsedQuantity = issuedMaterialsRow.UsedQuantity + (TotalCompletedOrRejectedQuantityBookedForWorkCenterAndOperationIDInner(dal, tx, pdcBookingRow.WorkCenter, pdcBookingRow.ProductionOrderOperationID, false, true, false));

                            // Row type, material line ID, operation ID and visual order tie the
                            // row to the production order material line it came from.
                            issuedMaterialsRow.MaterialType = productionOrderMaterials.RowType;
                            issuedMaterialsRow.ProductionOrderMaterialLineID = productionOrderMaterials.BxID;
                            issuedMaterialsRow.ProductionOrderOperationID = operationLine.BxID;
                            issuedMaterialsRow.VisOrderTrans = productionOrderMaterials.VisualOrderSBO;
                            // num++ passes the current counter and then advances it. With two
                            // materials and one product, the materials get 1 and 2 and the product
                            // gets 3, and the next booking continues at 4.
                            BxLibCore.BxCoreUtility.SetCodeAndName(issuedMaterialsRow, num++, true);
                            issuedMaterials.AddPDCMaterialQuantitiesRow(issuedMaterialsRow);
                        }
                    }

                    // Product lines are handled for every booking with a known operation line,
                    // without the milestone group test applied to materials.
                    BxPPSDataObjectSet.ProductionOrders_LinesObjectList listProducts = ProductsGetAllMilestonedForProdOrderOperationAndPDCBookingInner(dal, tx, pdcBookingRow);
                    foreach (BxPPSDataObjectSet.ProductionOrders_LinesObjectRow prodLinesRow in listProducts)
                    {
                        BxPPSDataSet.PDCProductQuantitiesRow receivedProductsRow = receivedProducts.NewPDCProductQuantitiesRow();
                        if (!BxCoreUtility.IsEmpty(pdcBookingRow.Code))
                            receivedProductsRow.BookingCode = pdcBookingRow.Code;
                        receivedProductsRow.ProductCode = prodLinesRow.ItemNoSBO;
                        // Only a Start posting uses the planned quantity. Every other posting code
                        // scales from the booking's own completed and rejected quantities.
                        if (pdcBookingRow.PostingCode == BxPPSDataSet.VVPDCPostingCodeEnum.Start)
                        {
                            // Product lines hold negative base quantities, so negating gives a
                            // positive received quantity. Example: planned 20, base -2 gives 40.
                            receivedProductsRow.CompletedQuantity = operation.PlannedQuantity * -prodLinesRow.BaseQuantitySBO;
                            // A start posting books nothing as rejected.
                            receivedProductsRow.RejectedQuantity = (decimal)0.0;
                        }
                        else
                        {
                            // Outsourced operations scale by the in-house quantity, others by the
                            // planned quantity; a divisor of zero throws a DivideByZeroException.
                            // Example: planned in-house product quantity 50, completed 10, planned
                            // 100 gives 5.
                            receivedProductsRow.CompletedQuantity = prodLinesRow.PlannedInhouseQuantityTrans * pdcBookingRow.CompletedQuantity / (operation.IsOutsourced ? operation.InHouseQuantity : operation.PlannedQuantity);
                            // Rejected uses the same ratio as completed. In the existing example,
                            // 4 rejected gives 50 * 4 / 100 = 2.
                            receivedProductsRow.RejectedQuantity = prodLinesRow.PlannedInhouseQuantityTrans * pdcBookingRow.RejectedQuantity / (operation.IsOutsourced ? operation.InHouseQuantity : operation.PlannedQuantity);
                            if (prodLinesRow.MilestoneType == BxPPSDataSet.VVMilestoneTypeEnum.SmallStop)
                            {
                                // A small stop also adds the quantities already booked for this
                                // work center and operation, scaled by the negated base quantity.
                                receivedProductsRow.CompletedQuantity = receivedProductsRow.CompletedQuantity + (-prodLinesRow.BaseQuantitySBO * TotalCompletedOrRejectedQuantityBookedForWorkCenterAndOperationIDInner(dal, tx, pdcBookingRow.WorkCenter, pdcBookingRow.ProductionOrderOperationID, false, true, false));
                                // The fourth argument is false for the total added to
                                // CompletedQuantity and true for the total added to
                                // RejectedQuantity. Example: base -2 with 3 pieces already
                                // rejected adds 6 to the rejected quantity.
                                receivedProductsRow.RejectedQuantity = receivedProductsRow.RejectedQuantity + (-prodLinesRow.BaseQuantitySBO*TotalCompletedOrRejectedQuantityBookedForWorkCenterAndOperationIDInner(dal, tx, pdcBookingRow.WorkCenter, pdcBookingRow.ProductionOrderOperationID, true, true, false));
                            }
                        }
                        // The product line's BxID links the row back to the production order line
                        // it came from.
                        receivedProductsRow.ProductionOrderProductLineID = prodLinesRow.BxID;
                        // The product type comes from the line's BOM row type and is never taken
                        // from the booking.
                        switch (prodLinesRow.RowType)
                        {
                            case BxPPSDataSet.VVBOMRowTypeEnum.WorkInProgress:
                                receivedProductsRow.ProductType = BxPPSDataSet.VVProductTypeEnum.WorkInProcess;
                                break;
                            case BxPPSDataSet.VVBOMRowTypeEnum.ResourceByWorkCenter:
                                receivedProductsRow.ProductType = BxPPSDataSet.VVProductTypeEnum.ResourceByWorkCenter;
                                break;
                            // Any product row type other than work in progress or resource by work
                            // center aborts the whole generation.
                            default:
                                // The message carries item, doc entry and BxID to locate the
                                // offending line. In the public wrappers this error rolls back the
                                // transaction and is rethrown wrapped.
                                throw new System.Exception("Invalid row type "
                                  + prodLinesRow.RowType + " for product "
                                  + prodLinesRow.ItemNoSBO + " DocEntry: "
                                  + prodLinesRow.DocumentAbsoluteEntrySBO + " BxID: "
                                  + prodLinesRow.BxID);
                        }
                        // Product rows carry the operation line's BxID, the same ID the material
                        // rows use.
                        receivedProductsRow.ProductionOrderOperationID = operationLine.BxID;
                        // The shared counter continues from the material rows, so product codes
                        // follow them without overlap.
                        BxLibCore.BxCoreUtility.SetCodeAndName(receivedProductsRow, num++, true);
                        receivedProducts.AddPDCProductQuantitiesRow(receivedProductsRow);
                    }

                    // The order header's own item is booked as a used resource only when its
                    // milestone group matches the operation and its milestone type fits the
                    // posting code.
                    if (poRow.MilestoneGroup == operationLine.MilestoneGroup)
                    {
                        // Examples: a Setup header with a Start posting matches, a SmallStop
                        // header with StartAndCompleteOperation does not, and a
                        // WorkCenterOperation header with Start does not.
                        if ((poRow.MilestoneType == BxPPSDataSet.VVMilestoneTypeEnum.Setup
                             && pdcBookingRow.PostingCode == BxPPSDataSet.VVPDCPostingCodeEnum.Start)
                            || (poRow.MilestoneType == BxPPSDataSet.VVMilestoneTypeEnum.SmallStop
                                && (pdcBookingRow.PostingCode == BxPPSDataSet.VVPDCPostingCodeEnum.CompleteOperation
                                    || pdcBookingRow.PostingCode == BxPPSDataSet.VVPDCPostingCodeEnum.CalculateIssuedProducts_ByStartAndCompletedQuantity))
                            || (poRow.MilestoneType == BxPPSDataSet.VVMilestoneTypeEnum.WorkCenterOperation 
                            && (pdcBookingRow.PostingCode == BxPPSDataSet.VVPDCPostingCodeEnum.StartAndCompleteOperation
                                || pdcBookingRow.PostingCode == BxPPSDataSet.VVPDCPostingCodeEnum.CompleteOperation
                                || pdcBookingRow.PostingCode == BxPPSDataSet.VVPDCPostingCodeEnum.CalculateIssuedProducts_ByCompletedQuantity
                                || pdcBookingRow.PostingCode == BxPPSDataSet.VVPDCPostingCodeEnum.CalculateIssuedProducts_ByStartAndCompletedQuantity)))
                        {
                            // Vložení zabookování polotovaru,který reprezentuje pracovní stanici, na které je navázána operace.
                            BxPPSDataSet.PDCProductQuantitiesRow receivedProductsRow = receivedProducts.NewPDCProductQuantitiesRow();
                            if (!BxCoreUtility.IsEmpty(pdcBookingRow.Code))
                                receivedProductsRow.BookingCode = pdcBookingRow.Code;
                            // The product code is the order header's own item, not an item from a
                            // line.
                            receivedProductsRow.ProductCode = poRow.ItemNoSBO;
                            if (pdcBookingRow.PostingCode == BxPPSDataSet.VVPDCPostingCodeEnum.Start)
                            {
                                // A start posting books the planned quantity times the header's
                                // base quantity, with nothing rejected.
                                receivedProductsRow.CompletedQuantity = operation.PlannedQuantity * poRow.BaseQuantity;
                                receivedProductsRow.RejectedQuantity = (decimal)0.0;
                            }
                            else
                            {
                                // Both branches currently assign the booking's own quantities
                                // unchanged.
                                if (operation.IsOutsourced)
                                {
                                    receivedProductsRow.CompletedQuantity = pdcBookingRow.CompletedQuantity;
                                    receivedProductsRow.RejectedQuantity = pdcBookingRow.RejectedQuantity;
                                }
                                else
                                {
                                    receivedProductsRow.CompletedQuantity = pdcBookingRow.CompletedQuantity;
                                    receivedProductsRow.RejectedQuantity = pdcBookingRow.RejectedQuantity;
                                }
                                // Unlike the product line branch, the already booked totals are
                                // added here without scaling. Example: 10 completed on the booking
                                // plus 15 already booked gives 25.
                                if (poRow.MilestoneType == BxPPSDataSet.VVMilestoneTypeEnum.SmallStop)
                                {
                                    receivedProductsRow.CompletedQuantity = receivedProductsRow.CompletedQuantity + (TotalCompletedOrRejectedQuantityBookedForWorkCenterAndOperationIDInner(dal, tx, pdcBookingRow.WorkCenter, pdcBookingRow.ProductionOrderOperationID, false, true, false));
                                    // The rejected total uses true as the fourth argument,
                                    // matching the product line branch.
                                    receivedProductsRow.RejectedQuantity = receivedProductsRow.RejectedQuantity + (TotalCompletedOrRejectedQuantityBookedForWorkCenterAndOperationIDInner(dal, tx, pdcBookingRow.WorkCenter, pdcBookingRow.ProductionOrderOperationID, true, true, false));
                                }
                            }
                            // The header's BxID stands in the product line ID column for this row.
                            receivedProductsRow.ProductionOrderProductLineID = poRow.BxID;
                            // Header rows are always typed as used resource, whatever the header's
                            // row type.
                            receivedProductsRow.ProductType = BxPPSDataSet.VVProductTypeEnum.UsedResource;
                            receivedProductsRow.ProductionOrderOperationID = operationLine.BxID;
                            // This row also takes the next number from the shared counter.
                            BxLibCore.BxCoreUtility.SetCodeAndName(receivedProductsRow, num++, true);
                            receivedProducts.AddPDCProductQuantitiesRow(receivedProductsRow);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Overload without an allocation delegate, so processing started from here never frees
        /// allocations.
        /// </summary>
        public virtual void PDCBookingAddStartJobIfNeeded(BxDBConnectionParams session, BxPPSDataSet.PDCBookingRow booking, bool processNow)
        {
            PDCBookingAddStartJobIfNeeded(session, booking, processNow, null);
        }

        /// <summary>
        /// Adds a start booking if needed, in a writable transaction, commits it and, if processNow
        /// is set, processes the stored row afterwards. A failure while adding rolls back
        /// everything and is rethrown wrapped, so no processing happens.
        /// </summary>
        public virtual void PDCBookingAddStartJobIfNeeded(BxDBConnectionParams session, BxPPSDataSet.PDCBookingRow booking, bool processNow, FreeAllocationForOperationDelegate freeAllocationForOperation)
        {
            // Stays null when no start booking is needed, which skips the processing step below.
            BxPPSDataSet.PDCBookingRow newBooking = null;
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETTransaction(dal, session))
                {
                    try
                    {
                        // The inner call returns the new start booking, or null when none was
                        // added.
                        newBooking = PDCBookingAddStartJobIfNeededInner(dal, tx, booking);
                        if (newBooking != null)
                        {
                            // The booking is reread inside the transaction so processing works on
                            // the stored row.
                            newBooking = PDCBookingGetByCodeInner(dal, tx, newBooking.Code);
                        }
                        // The commit stores the start booking and its quantity rows together. A
                        // failure in any earlier step rolls all of them back.
                        tx.Commit();
                    }
                    catch (Exception e)
                    {
                        tx.Rollback();
                        throw new Exception(e.Message, e);
                    }
                }
            }
            // Processing runs after the commit and outside the transaction, so a processing
            // failure never removes the added start booking.
            if (processNow && newBooking != null)
            {
                string strError;
                // The bool result and the message are not used here. PDCBookingProcess itself
                // stores any non-empty message on the booking.
                PDCBookingProcess(session, newBooking, out strError, freeAllocationForOperation);
            }
        }

        /// <summary>
        /// For a completing booking with no start booking yet on its work center and operation,
        /// builds a Start booking that copies its order, operation and employee fields. The start
        /// time is set MachineDuration earlier. The method then generates quantities for it and
        /// creates it on the caller's transaction. It returns the new row, or null for other
        /// posting codes or when a start booking already exists.
        /// </summary>
        public virtual BxPPSDataSet.PDCBookingRow PDCBookingAddStartJobIfNeededInner(BxPPSDALModule dal,
            BxIADONETTransaction tx,
            BxPPSDataSet.PDCBookingRow booking)
        {
            BxPPSDataSet.PDCBookingRow result = null;
            // Any posting code other than these two returns null at once, with nothing added.
            if (booking.PostingCode == BxPPSDataSet.VVPDCPostingCodeEnum.CompleteOperation
                || booking.PostingCode == BxPPSDataSet.VVPDCPostingCodeEnum.StartAndCompleteOperation)
            {
                // A start booking is added only for completing postings, and only when the work
                // center and operation have none yet.
                if (!PDCBookingHasStartJobByWorkCenterAndOperationIDInner(dal, tx, booking.WorkCenter, booking.ProductionOrderOperationID, false))
                {
                    // A fresh table holds the new row, so the caller's booking table is left
                    // unchanged.
                    BxPPSDataSet.PDCBookingDataTable tableToAdd = BxPPSDataSet.Me.NewPDCBookingDataTable();
                    result = tableToAdd.NewPDCBookingRow();
                    // The new start booking always gets code number 1 from SetCodeAndName.
                    BxLibCore.BxCoreUtility.SetCodeAndName(result, 1, true);
                    // Employee, allocation, work center, order and operation fields are copied so
                    // the start booking refers to the same operation as the completing booking.
                    result.EmployeeID = booking.EmployeeID;
                    result.EmployeeNameTrans = booking.EmployeeNameTrans;
                    result.AllocationCode = booking.AllocationCode;
                    result.WorkCenter = booking.WorkCenter;
                    result.WorkCenterNameTrans = booking.WorkCenterNameTrans;
                    result.ProductionOrderDocEntry = booking.ProductionOrderDocEntry;
                    result.ProductionOrderDocLine = booking.ProductionOrderDocLine;
                    result.ProductionOrderDocNum = booking.ProductionOrderDocNum;
                    result.ProductionOrderID = booking.ProductionOrderID;
                    result.ProductionOrderOperationID = booking.ProductionOrderOperationID;
                    result.OperationCode = booking.OperationCode;
                    result.OperationNameTrans = booking.OperationNameTrans;
                    result.TimeUoMTrans = booking.TimeUoMTrans;
                    // The start booking has a Start posting code and zero quantities and
                    // durations, so it books no pieces or time of its own.
                    result.PostingCode = BxPPSDataSet.VVPDCPostingCodeEnum.Start;
                    result.CompletedQuantity = (decimal)0.0;
                    result.RejectedQuantity = (decimal)0.0;
                    result.MachineDuration = (decimal)0.0;
                    result.PersonDuration = (decimal)0.0;
                    result.ConvertedMachineDurationTrans = (decimal)0.0;
                    result.ConvertedPersonDurationTrans = (decimal)0.0;
                    // Časové razítko se dopočte tak, že se od data a času operace odečte čas trvání operace.
                    DateTime tempDateTime = BxCoreUtility.JoinDateTimeComposite(booking.PostingDate, booking.PostingTime);
                    // The start is placed MachineDuration seconds before the completion. Example:
                    // completion 10:30 with 900 seconds gives a start at 10:15; seconds are
                    // dropped because BxTime keeps hours and minutes only.
                    int numOfSeconds = (int)booking.MachineDuration;
                    // The int cast truncates fractions: 900.7 becomes 900 seconds. Across
                    // midnight, a completion at 00:10 with 1200 seconds gives 23:50, and the
                    // posting date then takes the previous day.
                    DateTime newTime = tempDateTime.Subtract(new TimeSpan(0, 0, numOfSeconds));
                    result.PostingDate = new DateTime(newTime.Year, newTime.Month, newTime.Day);
                    result.PostingTime = new BxTime(newTime.Hour, newTime.Minute);
                    // The state is copied, so a state filter such as the one in
                    // PDCBookingTableQueryNotUndoneByProcessState selects both bookings alike.
                    result.InventoryProcessState = booking.InventoryProcessState;
                    tableToAdd.AddPDCBookingRow(result);
                    BxPPSDataSet.PDCSerialBatchDataTable serialBatchNumbers;
                    BxPPSDataSet.PDCMaterialQuantitiesDataTable issuedMaterials;
                    BxPPSDataSet.PDCProductQuantitiesDataTable receivedProducts;
                    // Quantities are generated from the new start booking itself, so its Start
                    // posting code drives the planned-quantity branches.
                    PDCBookingGenerateQuantitiesInner(dal, tx, result, out serialBatchNumbers, out issuedMaterials, out receivedProducts);
                    // Creates the booking with its generated tables on the same transaction.
                    // serialBatchNumbers is null here because generation never fills it.
                    PDCBookingCreateInner(dal, tx, result, serialBatchNumbers, issuedMaterials, receivedProducts, null, null, null);
                }
            }
            // The returned row is the in-memory one; the outer method rereads the stored row by
            // its code.
            return result;
        }

        /// <summary>
        /// Overload without an allocation delegate. By default it makes one try with 1000 ms
        /// between tries.
        /// </summary>
        public virtual bool PDCBookingProcess(BxDBConnectionParams session, BxPPSDataSet.PDCBookingRow pdcBooking, out string message, int numberOfTries = 1, int waitBetweenTriesInMSec = 1000)
        {
            return this.PDCBookingProcess(session, pdcBooking, out message, null, numberOfTries, waitBetweenTriesInMSec);
        }

        /// <summary>
        /// Runs the inventory transactions for a booking, retrying only on COM exceptions. A
        /// non-empty result or error text is stored on the booking as its inventory error.
        /// Allocations are freed only after success, when a delegate is given and the user query
        /// allows it. Returns true when no message remains.
        /// </summary>
        public virtual bool PDCBookingProcess(BxDBConnectionParams session, BxPPSDataSet.PDCBookingRow pdcBooking, out string message, FreeAllocationForOperationDelegate freeAllocationForOperation, int numberOfTries = 1, int waitBetweenTriesInMSec = 1000)
        {
            message = null;
            // i counts only tries that failed with a COM exception. Success or any other exception
            // ends the loop through processWasFinished instead.
            int i = 0;
            bool processWasFinished = false;

            // Only COM exceptions count as tries and are retried; any other exception ends the
            // loop at once with its text as the message.
            while (i < numberOfTries && processWasFinished == false)
            {
                try
                {
                    // The returned string becomes the message. A non-empty result counts as a
                    // failure in the checks after the loop, but it does not cause a retry.
                    message = PDCBookingPerformInventoryTransactionsAndUpdateStatistics(session, pdcBooking);
                    processWasFinished = true;
                }
                catch (Exception exc)
                {
                    // ToString includes the exception type and stack trace, so the stored error is
                    // the full text. A later successful try overwrites it.
                    message = exc.ToString();

                    if (exc is COMException)
                    {
                        // Example: with numberOfTries 3 and three COM failures, i goes 1, 2, 3
                        // with a sleep after the first and second tries. The loop then ends and
                        // keeps the last error text.
                        i++;

                        try
                        {
                            // The shared company connection is dropped so the next try opens a
                            // fresh one.
                            BxSBODITransactionCache.Me.RemoveFromSharedCompanies(session.CompanyDB);
                            // One debug line is written per failed COM try, with the booking code
                            // and the try count so far.
                            BxCoreUtility.DebugWriteLine(string.Format("PDC Processor failed to process a booking with a code {0}. Tries: {1}", pdcBooking.Code, i));
                            // No sleep follows the last try.
                            if (i < numberOfTries)
                            {
                                Thread.Sleep(waitBetweenTriesInMSec);
                            }
                        }
                        catch
                        {
                            // Jedná-li se o úplně prvotní instanci, pak se jednoduše protrasne chyba, jakoby se vůbec nic nestalo.
                            processWasFinished = true;
                        }
                    }
                    else
                        processWasFinished = true;
                }
            }
            // A non-empty message is stored as the booking's inventory error; allocations are
            // freed only on success, with a delegate given, and when the user query allows it.
            if (!BxCoreUtility.IsEmpty(message))
                this.PDCBookingSetInventoryProcessError(session, pdcBooking, message);
            else
            {
                // Without a delegate nothing is freed, even after a successful run.
                if (freeAllocationForOperation != null)
                {
                    // The user query decides for each booking whether its operation allocations
                    // are released.
                    if (UserQueryExecute_PDCAutoReleaseOperationAllocations(session, pdcBooking))
                    {
                        // The operation is loaded through the session overload by the booking's
                        // operation ID, outside any transaction of this method.
                        BxPPSDataObjectSet.ProductionOrderOperationObjectRow prodOrderOperRow = ProdOrderOperationGetByCode(session, pdcBooking.ProductionOrderOperationID);
                        freeAllocationForOperation(prodOrderOperRow);
                    }
                }
            }
            // Success means no message was produced, including when the retry loop was never
            // entered.
            return BxCoreUtility.IsEmpty(message);
        }

        /// <summary>
        /// Overload taking user field values. It passes null for the two arguments between
        /// issuedProducts and udfValues, and no allocation delegate.
        /// </summary>
        public virtual bool PDCBookingCreateAndProcess(BxDBConnectionParams session,
            BxPPSDataSet.PDCBookingRow pdcBooking,
            BxPPSDataSet.PDCSerialBatchDataTable serialBatchNumbers,
            BxPPSDataSet.PDCMaterialQuantitiesDataTable usedMaterials,
            BxPPSDataSet.PDCProductQuantitiesDataTable issuedProducts,
            BxDictionary<string, object> udfValues,
            out string message,
            out string pdcBookingCode)
        {
            return PDCBookingCreateAndProcess(session, pdcBooking, serialBatchNumbers, usedMaterials, issuedProducts, null, null, udfValues, out message, out pdcBookingCode);
        }

        /// <summary>
        /// Importer entry point that forwards with a null allocation delegate.
        /// </summary>
        [InterfaceForPDCImporter]
        public virtual bool PDCBookingCreateAndProcess(BxDBConnectionParams session,
            BxPPSDataSet.PDCBookingRow pdcBooking,
            BxPPSDataSet.PDCSerialBatchDataTable serialBatchNumbers,
            BxPPSDataSet.PDCMaterialQuantitiesDataTable usedMaterials,
            BxPPSDataSet.PDCProductQuantitiesDataTable issuedProducts,
            out string message,
            out string pdcBookingCode)
        {
            return PDCBookingCreateAndProcess(session, pdcBooking, serialBatchNumbers, usedMaterials, issuedProducts, out message, out pdcBookingCode, null);
        }

        /// <summary>
        /// Forwards to the full overload, passing null for the three arguments between
        /// issuedProducts and message, together with the given delegate.
        /// </summary>
        public virtual bool PDCBookingCreateAndProcess(BxDBConnectionParams session,
            BxPPSDataSet.PDCBookingRow pdcBooking,
            BxPPSDataSet.PDCSerialBatchDataTable serialBatchNumbers,
            BxPPSDataSet.PDCMaterialQuantitiesDataTable usedMaterials,
            BxPPSDataSet.PDCProductQuantitiesDataTable issuedProducts,
            out string message,
            out string pdcBookingCode,
            FreeAllocationForOperationDelegate freeAllocationForOperation)
        {
            return PDCBookingCreateAndProcess(session, pdcBooking, serialBatchNumbers, usedMaterials, issuedProducts, null, null, null, out message, out pdcBookingCode, freeAllocationForOperation);
        }

        /// <summary>
        /// Numbers every row of the given journal table and writes them on the caller's
        /// transaction. Commit and rollback are left to the caller.
        /// </summary>
        public void QualityAssuranceJournalAdd(BxIDALTransaction tx,
            BxPPSDataSet.QualityAssuranceJournalDataTable qaJournalTable)
        {
            // The sequence service is taken from the transaction's connection params, so numbers
            // come from the same database the rows go to.
            BxISequenceService sequenceService = BxPPS_BLLModulesManager.Get(tx.DBConnectionParams).GetSequenceService();
            // Every row gets a fresh sequence number and is marked added, so rows are always
            // inserted, never updated.
            foreach (BxPPSDataSet.QualityAssuranceJournalRow row in qaJournalTable.Rows)
            {
                // Each row takes one number from the service, in table order, so the rows get
                // distinct codes before the write.
                BxCoreUtility.SetCodeAndName(row, sequenceService.GetNextNumber(), false);
                BxCoreUtility.SetRowStateAddedOrModified(row, false);
            }
            // All rows are written in one call on the caller's transaction.
            tx.UpdateUserTable(qaJournalTable);
        }

        /// <summary>
        /// Session overload that forwards to the three-argument form with null as its middle
        /// argument.
        /// </summary>
        public void QualityAssuranceJournalAdd(BxDBConnectionParams session,
            BxPPSDataSet.QualityAssuranceJournalDataTable qaJournalTable)
        {
            // This overload passes no head table, so only the journal rows are written.
            QualityAssuranceJournalAdd(session, null, qaJournalTable);
        }
    }
}
