/*
 * Reads production-order progress and outsourcing documents (inventory transfers, goods issues,
 * goods receipts) for a business-logic module, and updates one set of row images. Most public
 * methods share one pattern: they take a DAL module for the session, open a read-only ADO.NET
 * transaction, run a query, commit, and on any exception roll back and rethrow. The main path is
 * MustDoPartialAllocation. It loads a production order's operations and lines, gets the latest
 * posting code of each operation line from ProdOrderQueryLastBookingCodesInTransaction, and then
 * uses GetOpenQuantity to work out how much of each line is still open. The latest-code lookup is
 * a correlated subquery on most databases; when DBTYPE_HANA is set it becomes one extra query per
 * line.
 */
#region using

using System;
using System.Collections.Generic;

using BxLibCore;
using BxDALInterfaces;
using BxDALforADONET;
using BxPPS_DAL;
using BxPPSLocalization;
using static BxPPSDataSets.DataObjects.BxPPSDataObjectSet;
using BxPPSDataSets;
using System.IO;
using BxPPSDALModules;

#endregion

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {

        #region Posting code & IssueOnUse Queries (non-persistent queries)

        /// <summary>
        /// Maps each operation-type line of the production order given by prodOrderDocEntry (keyed
        /// by the line's BxID) to the posting code of its most recent booking that is not marked
        /// undone. It runs inside the caller's transaction and neither commits nor rolls it back.
        /// </summary>
        public BxDictionary<String, BxPPSDataSet.VVPDCPostingCodeEnum> ProdOrderQueryLastBookingCodesInTransaction(int prodOrderDocEntry, BxIADONETTransaction tx)
        {
            BxDictionary<String, BxPPSDataSet.VVPDCPostingCodeEnum> retval = new BxDictionary<String, BxPPSDataSet.VVPDCPostingCodeEnum>();

            // On databases other than HANA, the posting-code column is a correlated TOP 1 subquery
            // over the bookings of each line. It is ordered by posting date, then time, then Code,
            // all descending, so Code decides between bookings with the same date and time. On
            // HANA the column is selected as NULL and filled in by the second pass below.
            string query =
                "SELECT " +
                    (BxCoreUtility.DBTYPE_HANA ? " NULL "
                                                : " (SELECT TOP 1 " +
                                                    BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.PostingCodeColumn) +
                                                    " FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.PDCBooking) + " WHERE " +
                                                    BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn, BxPPSDataSet.Me.PDCBooking.ProductionOrderOperationIDColumn) + " AND " +
                                                    BxCoreUtility.ClauseNE(BxPPSDataSet.Me.PDCBooking.IsUndoneColumn, "Y") + " ORDER BY " +
                                                    BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.PostingDateColumn) + " DESC, " +
                                                    BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.PostingTimeColumn) + " DESC, " +
                                                    BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.CodeColumn) + " DESC " +
                                                    ") ") +
                    " as " + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.PostingCodeColumn) + " , " +
                    BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn) +
                    " FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ProductionOrders_Lines) +
                    " WHERE " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.DocumentAbsoluteEntrySBOColumn, prodOrderDocEntry) +
                    " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.RowTypeColumn, BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSet.VVBOMRowTypeEnum.Operation));

            using (TxADONETRecordset rs = new TxADONETRecordset(tx, query))
            {
                while (!rs.EoF)
                {
                    BxPPSDataSet.VVPDCPostingCodeEnum postingCode;

                    // A line with no matching booking, and every line on HANA, yields an empty
                    // value here, which is stored as None.
                    int bookingCode = rs.GetFieldInt(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.PostingCodeColumn));

                    if (BxCoreUtility.IsEmpty(bookingCode))
                        postingCode = BxPPSDataSet.VVPDCPostingCodeEnum.None; //(i.e. production not started yet)
                    else
                        postingCode = BxPPSDataSet.VVPDCPostingCode.ToEnum(bookingCode);

                    String id = rs.GetFieldString(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn));

                    retval.Add(id, postingCode);

                    rs.MoveNext();
                }
            }

            // HANA pass: the keys are copied into a list first, because the loop assigns into
            // retval while it iterates over them.
            if (BxCoreUtility.DBTYPE_HANA)
            {
                List<string> keys = new List<string>(retval.Keys);

                foreach (string poLineBxID in keys)
                {

                    // Uses the same undone filter and the same date, time and Code ordering as the
                    // subquery, so both database paths pick the same booking. If a line has no
                    // booking, its entry stays None.
                    string query2 = string.Format(
                         "SELECT TOP 1 [@BXPPDCBOOKING].U_BXPPstCd C1 " +
                         "FROM [@BXPPDCBOOKING] " +
                         "WHERE U_BXPIsUnd <> N'Y' " +
                         "AND U_BXPPrOOI = {0} " +
                         "ORDER BY [@BXPPDCBOOKING].U_BXPPstDt DESC, [@BXPPDCBOOKING].U_BXPPstTm DESC, [@BXPPDCBOOKING].Code DESC ", BxCoreUtility.ToSQLString(poLineBxID));

                    using (TxADONETRecordset rs = new TxADONETRecordset(tx, query2))
                    {
                        if (!rs.EoF)
                            retval[poLineBxID] = BxPPSDataSet.VVPDCPostingCode.ToEnum(rs.GetFieldInt("C1"));
                    }

                }

            }

            return retval;
        }

        #endregion

        #region Queries (Persistent queries)

        /// <summary>
        /// Runs MustDoPartialAllocationInTransaction in its own read-only transaction. The return
        /// value and the ref and out values come straight from that call.
        /// </summary>
        public virtual bool MustDoPartialAllocation(BxDBConnectionParams session, ProductionOrdersObjectRow prodOrderRow, ref List<KeyValuePair<String, decimal>> openQuantitiesByBXID, out bool noPDCBookingsAtAll, out string lastClosedOperationID)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        bool retval = MustDoPartialAllocationInTransaction(prodOrderRow, dal, tx, ref openQuantitiesByBXID, out noPDCBookingsAtAll, out lastClosedOperationID);

                        tx.Commit();

                        return retval;
                    }
                    catch (Exception e)
                    {
                        tx.Rollback();
                        // The rethrown exception is always a plain Exception with the same message
                        // and the original as InnerException, so callers must look at
                        // InnerException to find the original type.
                        throw new Exception(e.Message, e);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when at least one operation line of the order has a latest posting code
        /// other than None. It also fills openQuantitiesByBXID with each line's open quantity, if
        /// that quantity is positive, and sets lastClosedOperationID to the BxID of the last line
        /// whose latest code is IDD, or null if none is.
        /// </summary>
        public bool MustDoPartialAllocationInTransaction(ProductionOrdersObjectRow prodOrderRow, BxPPSDALModule dal, BxIADONETTransaction tx, ref List<KeyValuePair<String, decimal>> openQuantitiesByBXID, out bool noPDCBookingsAtAll, out string lastClosedOperationID)
        {
            const decimal N_ZERO = decimal.Zero;

            // The list passed in by ref is replaced, not appended to, so anything the caller put
            // in it is dropped.
            openQuantitiesByBXID = new List<KeyValuePair<string, decimal>>();
            string prOOpFilter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrderOperation.ProductionOrderDocEntryColumn, prodOrderRow.AbsoluteEntrySBO);
            ProductionOrderOperationObjectList prOOpList = dal.ProdOrderOperationsQuery(tx, prOOpFilter, null);
            List<string> prOOpsBXIDs = new List<string>();
            BxDictionary<String, ProductionOrderOperationObjectRow> prOOpsByLineBXID = new BxDictionary<String, ProductionOrderOperationObjectRow>();
            // Operations are keyed by their Code, and lines are looked up below by BxID. An
            // operation's Code must therefore equal its line's BxID, and every line returned later
            // must have an operation here, or the indexer lookup fails.
            foreach (ProductionOrderOperationObjectRow prOO in prOOpList)
                prOOpsByLineBXID.Add(prOO.Code, prOO);
            prOOpsBXIDs = new List<string>(prOOpsByLineBXID.Keys);
            // Query OR lines from DB using the BxIDs
            ProductionOrders_LinesObjectList prOLList = dal.ProdOrderLinesQueryByBxIDs(tx, prOOpsBXIDs);

            //Query the last posting codes of the OR lines
            BxDictionary<String, BxPPSDataSet.VVPDCPostingCodeEnum> postingCodesByLineBXID = ProdOrderQueryLastBookingCodesInTransaction(prodOrderRow.AbsoluteEntrySBO, tx);

            // Starts as true and becomes false at the first line with a non-None code. If the
            // order has no operation lines, it stays true and the method returns false.
            noPDCBookingsAtAll = true;

            foreach (BxPPSDataSet.VVPDCPostingCodeEnum postingCode in postingCodesByLineBXID.Values)
            {
                if (postingCode != BxPPSDataSet.VVPDCPostingCodeEnum.None)
                {
                    noPDCBookingsAtAll = false;
                    break;
                }
            }

            lastClosedOperationID = null;

            // Lines are processed in the order the DAL returns them. The forward search for the
            // next production step and the choice of lastClosedOperationID both depend on that
            // order.
            for (int i = 0; i < prOLList.Count; i++)
            {
                //init 
                decimal openQty = 0;

                ProductionOrders_LinesObjectRow prOL = prOLList[i];
                ProductionOrderOperationObjectRow prOO = prOOpsByLineBXID[prOL.BxID];

                // A production-step line is measured against its own bookings and its operation's
                // planned quantity.
                if (prOL.MilestoneType == BxPPSDataSet.VVMilestoneTypeEnum.ProdStep)
                {
                    openQty = GetOpenQuantity(tx, postingCodesByLineBXID[prOL.BxID], prOL.BxID, prOO.PlannedQuantity);
                }
                else
                {
                    //search for the next production step
                    ProductionOrders_LinesObjectRow nextPrOL = null;

                    // Any other milestone type borrows the progress of the first production-step
                    // line that follows it in the list.
                    for (int j = i + 1; j < prOLList.Count; j++)
                    {
                        ProductionOrders_LinesObjectRow nextRow = prOLList[j];
                        if (nextRow.MilestoneType == BxPPSDataSet.VVMilestoneTypeEnum.ProdStep)
                        {
                            nextPrOL = nextRow;
                            break;
                        }
                    }

                    if (nextPrOL != null)
                    {
                        // The next step's posting code and bookings are used, but with this
                        // operation's own quantity: InHouseQuantity, unless that is zero or less
                        // and the operation is not outsourced, in which case PlannedQuantity is
                        // used. Example: in-house 0, not outsourced, planned 100, and 30 booked on
                        // the next step gives 100 - 30 = 70 open.
                        openQty = GetOpenQuantity(tx, postingCodesByLineBXID[nextPrOL.BxID], nextPrOL.BxID, (prOO.InHouseQuantity <= N_ZERO && !prOO.IsOutsourced) ? prOO.PlannedQuantity : prOO.InHouseQuantity);
                    }
                    else
                    {
                        //observe quantities
                        ProductionOrdersObjectRow currentOR = ProdOrderGetByDocEntryInner(dal, tx, prodOrderRow.AbsoluteEntrySBO);

                        // Example: planned 50 and completed 60 gives -10, which the clamp below
                        // raises to 0.
                        openQty = prOO.PlannedQuantity - currentOR.CompletedQuantitySBO;

                        if (openQty < N_ZERO)
                            openQty = 0;
                    }
                }

                // Only positive quantities are recorded, so the list contains just the lines that
                // are still open.
                if (openQty > N_ZERO)
                    openQuantitiesByBXID.Add(new KeyValuePair<string, decimal>(prOL.BxID, openQty));

                // Later IDD lines overwrite earlier ones, so the result is the IDD line that comes
                // last in list order.
                if (postingCodesByLineBXID[prOL.BxID] == BxPPSDataSet.VVPDCPostingCodeEnum.IDD)
                    lastClosedOperationID = prOL.BxID;
            }

            return (!noPDCBookingsAtAll);
        }

        /// <summary>
        /// Returns 0 when the line's latest posting code is IDD. Otherwise it returns the given
        /// quantity minus the summed completed quantity of the line's bookings, clamped at 0.
        /// Example: 100 given and bookings of 25 and 15 gives 60; bookings totalling 120 give 0.
        /// Callers pass either a planned or an in-house quantity, whatever the parameter name says.
        /// </summary>
        static private decimal GetOpenQuantity(BxIADONETTransaction tx, BxPPSDataSet.VVPDCPostingCodeEnum lastBookingPostingCode, string poLineBXID, decimal prOOpInHouseQuantity)
        {
            decimal openQuantity = 0;

            if (lastBookingPostingCode != BxPPSDataSet.VVPDCPostingCodeEnum.IDD)
            {
                //get already completed qty, for current operation

                decimal completedQty = BxCoreUtility.NULL_Int;
                // Counts only bookings whose undone flag equals 'N', while the latest-code query
                // excludes those equal to 'Y'.
                string query = "SELECT SUM(" + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.CompletedQuantityColumn) + ") AS Qty FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.PDCBooking) +
                               " WHERE " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.ProductionOrderOperationIDColumn, poLineBXID) +
                               " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.IsUndoneColumn, "N");
                using (TxISQLRecordset rs = tx.GetRecordset(query))
                {
                    if (!rs.EoF)
                        completedQty = BxCoreUtility.DoubleToDecimal(rs.GetFieldDouble("Qty"));

                }
                openQuantity = prOOpInHouseQuantity - completedQty;

                if (openQuantity < decimal.Zero)
                    openQuantity = 0;
            }
            return openQuantity;
        }


        /// <summary>
        /// Returns the inventory-transfer headers whose outsourcing purchase-order document number
        /// is puoDocNumber, ordered by document number. Through linesTable it returns the rows of
        /// all those transfers, fetched with one IN query.
        /// </summary>
        public virtual BxPPSDataSet.InventoryTransferDataTable InventoryTransferQueryForPurchaseOrderDocNumber(BxDBConnectionParams session, int puoDocNumber, out BxPPSDataSet.InventoryTransferRowsDataTable linesTable)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        #region
                        String filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.InventoryTransfer.OutsourcingPuODocNumberColumn, puoDocNumber);
                        String orderBy = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.InventoryTransfer.DocumentNumberSBOColumn);
                        BxPPSDataSet.InventoryTransferDataTable retval = tx.QueryDataTable<BxPPSDataSet.InventoryTransferDataTable>(filter, orderBy);
                        List<int> docEntries = new List<int>();
                        // Collects each DocEntry once, even if several header rows share it, so
                        // the IN list holds no duplicates.
                        foreach (BxPPSDataSet.InventoryTransferRow rw in retval)
                            if (!docEntries.Contains(rw.DocEntrySBO))
                                docEntries.Add(rw.DocEntrySBO);
                        // When no header matches, an empty rows table is created instead of
                        // running an IN query with an empty list. linesTable is therefore never
                        // null after a successful call.
                        if (docEntries.Count > 0)
                            linesTable = tx.QueryDataTable<BxPPSDataSet.InventoryTransferRowsDataTable>(BxCoreUtility.ClauseIN(BxPPSDataSet.Me.InventoryTransferRows.DocEntrySBOColumn, docEntries), null);
                        else
                            linesTable = BxPPSDataSet.Me.NewInventoryTransferRowsDataTable();

                        #endregion
                        tx.Commit();
                        return retval;

                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first inventory-transfer header with the given DocEntry, ordered by document
        /// number, or null when none exists.
        /// </summary>
        public virtual BxPPSDataSet.InventoryTransferRow InventoryTransferGetForDocEntry(BxDBConnectionParams session, int docEntry)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        #region
                        String filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.InventoryTransfer.DocEntrySBOColumn, docEntry);
                        String orderBy = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.InventoryTransfer.DocumentNumberSBOColumn);
                        BxPPSDataSet.InventoryTransferDataTable retval = tx.QueryDataTable<BxPPSDataSet.InventoryTransferDataTable>(filter, orderBy);
                        BxPPSDataSet.InventoryTransferRow result = retval.Count > 0 ? retval[0] : null;

                        #endregion
                        tx.Commit();
                        return result;

                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }


        /// <summary>
        /// Same two-step lookup as the inventory-transfer version, applied to goods-issue headers
        /// and their rows. On success linesTable is never null, even when no header matches.
        /// </summary>
        public virtual BxPPSDataSet.GoodsIssueDataTable GoodsIssueQueryForPurchaseOrderDocNumber(BxDBConnectionParams session, int puoDocNumber, out BxPPSDataSet.GoodsIssueRowsDataTable linesTable)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        #region
                        String filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.GoodsIssue.OutsourcingPuODocNumberColumn, puoDocNumber);
                        String orderBy = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.GoodsIssue.DocumentNumberSBOColumn);
                        BxPPSDataSet.GoodsIssueDataTable retval = tx.QueryDataTable<BxPPSDataSet.GoodsIssueDataTable>(filter, orderBy);
                        List<int> docEntries = new List<int>();
                        foreach (BxPPSDataSet.GoodsIssueRow rw in retval)
                            if (!docEntries.Contains(rw.DocEntrySBO))
                                docEntries.Add(rw.DocEntrySBO);
                        if (docEntries.Count > 0)
                            linesTable = tx.QueryDataTable<BxPPSDataSet.GoodsIssueRowsDataTable>(BxCoreUtility.ClauseIN(BxPPSDataSet.Me.GoodsIssueRows.DocEntrySBOColumn, docEntries), null);
                        else
                            linesTable = BxPPSDataSet.Me.NewGoodsIssueRowsDataTable();
                        #endregion
                        tx.Commit();
                        return retval;

                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Passes filter and orderBy unchanged to QueryDataTable, so the caller supplies ready-made
        /// SQL clause text. The result is a goods-issue table read in its own read-only
        /// transaction.
        /// </summary>
        public virtual BxPPSDataSet.GoodsIssueDataTable GoodsIssueQuery(BxDBConnectionParams session, String filter, String orderBy)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        BxPPSDataSet.GoodsIssueDataTable retval = tx.QueryDataTable<BxPPSDataSet.GoodsIssueDataTable>(filter, orderBy);

                        tx.Commit();

                        return retval;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Same pass-through query as GoodsIssueQuery, for the goods-issue lines table.
        /// </summary>
        public virtual BxPPSDataSet.GoodsIssueLinesDataTable GoodsIssueLinesQuery(BxDBConnectionParams session, String filter, String orderBy)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        BxPPSDataSet.GoodsIssueLinesDataTable retval = tx.QueryDataTable<BxPPSDataSet.GoodsIssueLinesDataTable>(filter, orderBy);

                        tx.Commit();

                        return retval;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Same pass-through query, for goods-receipt headers.
        /// </summary>
        public virtual BxPPSDataSet.GoodsReceiptDataTable GoodsReceiptQuery(BxDBConnectionParams session, String filter, String orderBy)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        BxPPSDataSet.GoodsReceiptDataTable retval = tx.QueryDataTable<BxPPSDataSet.GoodsReceiptDataTable>(filter, orderBy);

                        tx.Commit();

                        return retval;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Same pass-through query, for goods-receipt lines.
        /// </summary>
        public virtual BxPPSDataSet.GoodsReceiptLinesDataTable GoodsReceiptLinesQuery(BxDBConnectionParams session, String filter, String orderBy)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        BxPPSDataSet.GoodsReceiptLinesDataTable retval = tx.QueryDataTable<BxPPSDataSet.GoodsReceiptLinesDataTable>(filter, orderBy);

                        tx.Commit();

                        return retval;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Hands the whole query to the DAL inside one read-only transaction. Both out tables are
        /// whatever the DAL call assigns, and any failure in it is rolled back and rethrown
        /// wrapped.
        /// </summary>
        public virtual void OutsourcingMaterialTransactionsQueryForDeliveryNote(BxDBConnectionParams session, List<KeyValuePair<int, bool>> docNumbersAndIsTransfer, String cardCode, int puoDocNumber, out BxPPSDataSet.OutsourcingDeliveryNoteHeaderDataTable headerTable, out BxPPSDataSet.OutsourcingDeliveryNoteLineDataTable linesTable)
        {
            #region
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        dal.OutsourcingMaterialTransactionsQueryForDeliveryNote(tx, docNumbersAndIsTransfer, cardCode, puoDocNumber, out headerTable, out linesTable);

                        tx.Commit();
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
            #endregion
        }

        #endregion

        #region CRUD Operations

        /// <summary>
        /// Unlike the query methods, this one writes, so it uses StartADONETTransaction rather than
        /// the read-only variant. It passes itemCode and an icon path to the DAL's row-image
        /// update, and the change takes effect only when the commit succeeds.
        /// </summary>
        public virtual void ProductionOrderChangeRowImagesForMakeItem(BxDBConnectionParams session, String itemCode, bool isMake)
        {
            #region
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETTransaction(dal, session))
                {
                    try
                    {
                        string path;

                        // The stored path is relative: the make-item icon or the plain material
                        // icon, inside the treeviewimg folder, chosen by isMake.
                        if (isMake)
                            path = Path.Combine("treeviewimg", PICPATH_MaterialMakeIcon);
                        else
                            path = Path.Combine("treeviewimg", PICPATH_MaterialIcon);

                        dal.ProductionOrdersUpdateRowImages(tx, itemCode, path);

                        tx.Commit();
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
            #endregion
        }


        #endregion

        #region Shared queries

        /// <summary>
        /// Always returns "-" here; it is virtual, so a derived module can return a different
        /// marker.
        /// </summary>
        public virtual String OPREF_NoOpRef
        {
            get
            {
                return "-";
            }
        }
        #endregion

    }

}
