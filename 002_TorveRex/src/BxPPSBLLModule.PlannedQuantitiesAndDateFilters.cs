/*
 * Reads purchase orders and production-order planning figures from the database, and builds SQL
 * filter text for production-order date ranges. Each public query gets a DAL module for the
 * session, opens a read-only ADO.NET transaction, and reads the data. On success it commits and
 * returns the result; on any exception it rolls back and rethrows. The InTransaction and Inner
 * helpers take the DAL module and transaction from their caller and do not commit, so one
 * transaction can cover many reads. The Append…Filter methods extend a filter string passed by
 * ref. ProdOrdersQueryOpened builds a status clause, passes it through AppendDateIntervalFilter,
 * then adds inclusive range clauses.
 */
using System;
using System.Collections.Generic;
using BxPPSDALModules;
using BxPPSDataSets;
using BxLibCore;
using BxDALInterfaces;
using BxDALforADONET;

namespace TorveRex
{
    public partial class BxPPSBLLModule :
        BxBLLModule
    {
        /// <summary>
        /// Runs a caller-supplied filter and sort order against the purchase orders table and
        /// returns the rows. The filter and orderBy strings are handed to QueryDataTable as they
        /// are, so they must already be valid clause text.
        /// </summary>
        public virtual BxPPSDataSet.PurchaseOrdersDataTable PurchaseOrdersQuery(
            BxDBConnectionParams session,
            string filter,
            string orderBy)
        {
            // The DAL module and the transaction are both in using blocks, so they are disposed
            // after the return or the rethrow. The transaction is disposed first, then the module.
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session)
                .GetDALModule())
            {
                // The read-only transaction is started for this DAL module and session. Every
                // query in this block runs through it.
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        BxPPSDataSet.PurchaseOrdersDataTable table =
                            tx.QueryDataTable<BxPPSDataSet.PurchaseOrdersDataTable>(
                            filter, orderBy);

                        // The commit comes after the table is filled, so the rows are already read
                        // into memory when the transaction ends.
                        tx.Commit();

                        return table;
                    }
                    catch (Exception ex)
                    {
                        // Rolling back before the rethrow ends the transaction before the using
                        // blocks dispose it.
                        tx.Rollback();

                        // The original exception is wrapped with its own message, so callers see
                        // the same text and can reach the full cause through InnerException.
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Convenience overload that loads the purchase order headers only, without their lines.
        /// </summary>
        public virtual BxPPSDataSet.PurchaseOrdersDataTable PurchaseOrdersQueryByDocEntries(
            BxDBConnectionParams session,
            List<int> docEntries)
        {
            return PurchaseOrdersQueryByDocEntries(session, docEntries, false);
        }

        /// <summary>
        /// Loads the purchase orders whose DocEntrySBO is in docEntries, with or without their
        /// lines, inside its own read-only transaction.
        /// </summary>
        public virtual BxPPSDataSet.PurchaseOrdersDataTable PurchaseOrdersQueryByDocEntries(
            BxDBConnectionParams session,
            List<int> docEntries,
            bool withLines)
        {
            // A null or empty list returns a new empty table straight away, before any connection
            // or transaction is opened.
            if (docEntries == null || docEntries.Count == 0)
                return BxPPSDataSet.Me.NewPurchaseOrdersDataTable();

            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session)
                .GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        // The lookup is delegated to the InTransaction variant with this method's
                        // own dal and tx, so lines and headers are read in the same transaction.
                        BxPPSDataSet.PurchaseOrdersDataTable table =
                            PurchaseOrdersQueryByDocEntriesInTransaction(
                            docEntries, withLines, dal, tx);

                        tx.Commit();

                        return table;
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
        /// Headers-only overload for a caller that already owns an open transaction. It neither
        /// commits nor rolls back.
        /// </summary>
        public BxPPSDataSet.PurchaseOrdersDataTable PurchaseOrdersQueryByDocEntriesInTransaction(
            List<int> docEntries,
            BxPPSDALModule dal,
            BxIADONETTransaction tx)
        {
            return PurchaseOrdersQueryByDocEntriesInTransaction(
                docEntries, false, dal, tx);
        }

        /// <summary>
        /// Core purchase-order lookup. It runs in the caller's DAL module and transaction, and
        /// leaves committing and rollback to that caller.
        /// </summary>
        public BxPPSDataSet.PurchaseOrdersDataTable PurchaseOrdersQueryByDocEntriesInTransaction(
            List<int> docEntries,
            bool withLines,
            BxPPSDALModule dal,
            BxIADONETTransaction tx)
        {
            // The guard is repeated here because this public method can be called directly,
            // without the wrapper's empty-list check. Null or empty input falls through to the
            // empty table at the end.
            if (docEntries != null && docEntries.Count > 0)
            {
                // Builds one IN clause over DocEntrySBO from all the requested keys. For example,
                // keys 5, 9 and 12 give a single query for those three documents.
                string filter = BxCoreUtility.ClauseIN(
                    BxPPSDataSet.Me.PurchaseOrders.DocEntrySBOColumn,
                    docEntries);

                // Results are sorted by DocNumSBO, not by the order of docEntries. Keys that have
                // no matching row simply leave no row.
                string orderBy = BxPPSDataSet.Me.PurchaseOrders.DocNumSBOColumn
                    .ColumnName;

                BxPPSDataSet.PurchaseOrdersDataTable table =
                    tx.QueryDataTable<BxPPSDataSet.PurchaseOrdersDataTable>(
                        filter, orderBy);

                // When lines are requested, one extra query per header is run, all in the same
                // transaction.
                if (withLines)
                {
                    foreach (BxPPSDataSet.PurchaseOrdersRow row in table)
                    {
                        // Each row's Lines property is filled with that order's lines, found by
                        // its DocEntrySBO.
                        row.Lines = PurchaseOrderLinesQueryByDocEntryInner(
                            dal, tx, row.DocEntrySBO);
                    }
                }

                return table;
            }

            // The result for null or empty input: a fresh, empty purchase orders table from the
            // dataset, so callers never get null.
            return BxPPSDataSet.Me.NewPurchaseOrdersDataTable();
        }

        /// <summary>
        /// Returns one planned in-house quantity per material ID, in the same order as the input
        /// list. All the lookups share a single read-only transaction.
        /// </summary>
        public virtual List<decimal> ProdOrderMaterialsGetPlannedInHouseQuantities(
            BxDBConnectionParams session,
            List<string> materialIDs)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session)
                .GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal,
                    session))
                {
                    // The list is filled in step with materialIDs, so ret[i] belongs to
                    // materialIDs[i]. An empty input list gives an empty result, and the commit
                    // still runs.
                    List<decimal> ret = new List<decimal>();

                    // The helper leaves the shared transaction open, so all materials are read
                    // within it before it is committed.
                    foreach (string materialID in materialIDs)
                    {
                        ret.Add(ProdOrderMaterialGetPlannedInHouseQuantityInner(session, dal,
                            tx, materialID));
                    }

                    // The commit runs only after every material has been read. An exception raised
                    // in the loop leaves this method without a commit.
                    tx.Commit();

                    return ret;
                }
            }
        }

        /// <summary>
        /// Single-material version of the planned in-house quantity lookup. It opens its own
        /// transaction and commits it after the one read.
        /// </summary>
        public virtual decimal ProdOrderMaterialGetPlannedInHouseQuantity(
            BxDBConnectionParams session,
            string materialID)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session)
                .GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal,
                    session))
                {
                    try
                    {
                        decimal plannedQty = ProdOrderMaterialGetPlannedInHouseQuantityInner(
                            session, dal, tx, materialID);

                        tx.Commit();

                        return plannedQty;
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
        /// Computes a material's planned quantity from three rows read in the caller's transaction.
        /// These are the production order line, its operation and its production order.
        /// </summary>
        private decimal ProdOrderMaterialGetPlannedInHouseQuantityInner(
            BxDBConnectionParams session,
            BxPPSDALModule dal,
            BxIADONETTransaction tx,
            string materialID)
        {
            // The production order line is found by matching its BxID to materialID. The result is
            // then used as a single row.
            var prodOrderLine = dal.ProdOrderLineQuery(tx,
                ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn, materialID), null);

            // The operation is fetched by primary key using the line's OperationReference. Its
            // IsOutsourced flag and InHouseRatio decide the formula below.
            var operation = BxDataTableAdapter.GetByKey<
                BxPPSDataSet.ProductionOrderOperationRow>(BxPPSDataSet.Me, tx,
                prodOrderLine.OperationReference);

            // The parent production order is found by matching its AbsoluteEntrySBO to the line's
            // DocumentAbsoluteEntrySBO. Only its PlannedQuantitySBO is used.
            var prodOrder = dal.ProdOrderQuery(tx,
                ClauseEQ(BxPPSDataSet.Me.ProductionOrders.AbsoluteEntrySBOColumn,
                prodOrderLine.DocumentAbsoluteEntrySBO), null);

            decimal plannedQty;

            if (operation.IsOutsourced)
            {
                // An outsourced operation does only part of the work in-house, so the material
                // need is scaled by the in-house ratio. For example, base quantity 2 × planned
                // quantity 50 × ratio 0.4 gives 40.
                plannedQty = prodOrderLine.BaseQuantitySBO *
                    prodOrder.PlannedQuantitySBO * operation.InHouseRatio;
            }
            else
            {
                // For an operation done fully in-house, the whole need counts. For example, base
                // quantity 2 × planned quantity 50 gives 100.
                plannedQty = prodOrderLine.BaseQuantitySBO *
                    prodOrder.PlannedQuantitySBO;
            }

            // The transaction is not committed here. The caller commits it after reading all the
            // materials it needs.
            return plannedQty;
        }

        /// <summary>
        /// Returns how much of a production order's planned quantity an operation handles in-house.
        /// The operation is looked up by its key, operationID.
        /// </summary>
        public virtual decimal ProdOrderOperationGetPlannedInHouseQuantity(
            BxDBConnectionParams session,
            string operationID)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session)
                .GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal,
                    session))
                {
                    try
                    {
                        // The operation row is read by key. Its ProductionOrderDocEntry links it
                        // to the parent order.
                        var operation = BxDataTableAdapter.GetByKey<
                            BxPPSDataSet.ProductionOrderOperationRow>(BxPPSDataSet.Me, tx,
                            operationID);

                        // The parent production order is matched on AbsoluteEntrySBO against the
                        // operation's ProductionOrderDocEntry.
                        var prodOrder = dal.ProdOrderQuery(tx,
                            ClauseEQ(BxPPSDataSet.Me.ProductionOrders.AbsoluteEntrySBOColumn,
                            operation.ProductionOrderDocEntry), null);

                        decimal plannedQty;

                        // For an outsourced operation, only the in-house share counts. For
                        // example, ratio 0.25 × planned quantity 80 gives 20. For a non-outsourced
                        // operation, the full 80 is returned.
                        if (operation.IsOutsourced)
                        {
                            plannedQty = operation.InHouseRatio * prodOrder.PlannedQuantitySBO;
                        }
                        else
                        {
                            plannedQty = prodOrder.PlannedQuantitySBO;
                        }

                        tx.Commit();

                        return plannedQty;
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
        /// Sums PlannedQuantity over all supplier rows of one production order operation.
        /// </summary>
        public virtual decimal ProdOrderOperationSuppliersGetTotalPlannedQuantity(
            BxDBConnectionParams session,
            string prodOrderOperationCode)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session)
                .GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal,
                    session))
                {
                    try
                    {
                        // The equality filter is built by hand from the column name and the code
                        // as a SQL string literal made by ToSQLString.
                        string filter = BxPPSDataSet.Me.ProductionOrderOperationSuppliers
                            .ProductionOrderOperationIDColumn.ColumnName + " = " +
                            BxCoreUtility.ToSQLString(prodOrderOperationCode);

                        // The sum starts at zero, so an operation with no supplier rows returns 0.
                        decimal totalQty = 0.0m;

                        var suppliers = tx.QueryDataTable<
                            BxPPSDataSet.ProductionOrderOperationSuppliersDataTable>(filter);

                        // Each supplier row adds its PlannedQuantity. For example, suppliers
                        // planned at 30 and 20 give 50.
                        foreach (var supplier in suppliers)
                        {
                            totalQty += supplier.PlannedQuantity;
                        }

                        tx.Commit();

                        return totalQty;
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
        /// Adds a clause that keeps production orders lying inside the interval: BeginDate on or
        /// after fromDate, and EndDate on or before toDate. NULL_Date on either side drops that
        /// bound. With both set to NULL_Date, the filter is left unchanged.
        /// </summary>
        protected virtual void AppendReleasedDateIntervalFilter(ref string filter, DateTime fromDate,
            DateTime toDate)
        {
            // Both bounds set: for example, with the window 1–31 March, an order running 3–20
            // March matches, but one running 25 February–10 March does not.
            if (fromDate != BxCoreUtility.NULL_Date && toDate != BxCoreUtility.NULL_Date)
            {
                // " AND " is added only when the filter already has text, so an empty filter
                // starts directly with the new clause.
                if (!BxCoreUtility.IsEmpty(filter))
                    filter = filter + " AND ";

                filter = filter + "(" +
                    ClauseGE(BxPPSDataSet.Me.ProductionOrders.BeginDateColumn, fromDate) +
                    " AND " +
                    ClauseLE(BxPPSDataSet.Me.ProductionOrders.EndDateColumn, toDate) +
                    ")";
            }
            else if (fromDate != BxCoreUtility.NULL_Date)
            {
                // The same joining rule holds in every branch. Each added clause is wrapped in its
                // own parentheses so it combines safely with earlier text.
                if (!BxCoreUtility.IsEmpty(filter))
                    filter = filter + " AND ";

                filter = filter + "(" +
                    ClauseGE(BxPPSDataSet.Me.ProductionOrders.BeginDateColumn, fromDate) +
                    ")";
            }
            else if (toDate != BxCoreUtility.NULL_Date)
            {
                // Only toDate is set: the only condition is EndDate on or before toDate.
                if (!BxCoreUtility.IsEmpty(filter))
                    filter = filter + " AND ";

                filter = filter + "(" +
                    ClauseLE(BxPPSDataSet.Me.ProductionOrders.EndDateColumn, toDate) +
                    ")";
            }
        }

        /// <summary>
        /// Adds an inclusive interval clause on DueDate. One side is dropped when it equals
        /// NULL_Date, and nothing is added when both do.
        /// </summary>
        protected virtual void AppendDueDateIntervalFilter(ref string filter, DateTime fromDate,
            DateTime toDate)
        {
            // Both bounds set: DueDate must lie between fromDate and toDate, inclusive at both
            // ends.
            if (fromDate != BxCoreUtility.NULL_Date && toDate != BxCoreUtility.NULL_Date)
            {
                if (!BxCoreUtility.IsEmpty(filter))
                    filter = filter + " AND ";

                filter = filter + "(" +
                    ClauseGE(BxPPSDataSet.Me.ProductionOrders.DueDateColumn, fromDate) +
                    " AND " +
                    ClauseLE(BxPPSDataSet.Me.ProductionOrders.DueDateColumn, toDate) +
                    ")";
            }
            else if (fromDate != BxCoreUtility.NULL_Date)
            {
                if (!BxCoreUtility.IsEmpty(filter))
                    filter = filter + " AND ";

                filter = filter + "(" +
                    ClauseGE(BxPPSDataSet.Me.ProductionOrders.DueDateColumn, fromDate) +
                    ")";
            }
            else if (toDate != BxCoreUtility.NULL_Date)
            {
                if (!BxCoreUtility.IsEmpty(filter))
                    filter = filter + " AND ";

                filter = filter + "(" +
                    ClauseLE(BxPPSDataSet.Me.ProductionOrders.DueDateColumn, toDate) +
                    ")";
            }
        }

        /// <summary>
        /// Adds an inclusive interval clause on StartDate, with the same NULL_Date handling as the
        /// other single-column appenders.
        /// </summary>
        protected virtual void AppendStartDateIntervalFilter(ref string filter, DateTime fromDate,
            DateTime toDate)
        {
            if (fromDate != BxCoreUtility.NULL_Date && toDate != BxCoreUtility.NULL_Date)
            {
                if (!BxCoreUtility.IsEmpty(filter))
                    filter = filter + " AND ";

                filter = filter + "(" +
                    ClauseGE(BxPPSDataSet.Me.ProductionOrders.StartDateColumn, fromDate) +
                    " AND " +
                    ClauseLE(BxPPSDataSet.Me.ProductionOrders.StartDateColumn, toDate) +
                    ")";
            }
            else if (fromDate != BxCoreUtility.NULL_Date)
            {
                if (!BxCoreUtility.IsEmpty(filter))
                    filter = filter + " AND ";

                filter = filter + "(" +
                    ClauseGE(BxPPSDataSet.Me.ProductionOrders.StartDateColumn, fromDate) +
                    ")";
            }
            else if (toDate != BxCoreUtility.NULL_Date)
            {
                if (!BxCoreUtility.IsEmpty(filter))
                    filter = filter + " AND ";

                filter = filter + "(" +
                    ClauseLE(BxPPSDataSet.Me.ProductionOrders.StartDateColumn, toDate) +
                    ")";
            }
        }

        /// <summary>
        /// Adds an inclusive interval clause on BeginDate only. Unlike the released-date appender,
        /// it does not test EndDate.
        /// </summary>
        protected virtual void AppendBeginDateIntervalFilter(ref string filter, DateTime fromDate,
            DateTime toDate)
        {
            if (fromDate != BxCoreUtility.NULL_Date && toDate != BxCoreUtility.NULL_Date)
            {
                if (!BxCoreUtility.IsEmpty(filter))
                    filter = filter + " AND ";

                filter = filter + "(" +
                    ClauseGE(BxPPSDataSet.Me.ProductionOrders.BeginDateColumn, fromDate) +
                    " AND " +
                    ClauseLE(BxPPSDataSet.Me.ProductionOrders.BeginDateColumn, toDate) +
                    ")";
            }
            else if (fromDate != BxCoreUtility.NULL_Date)
            {
                if (!BxCoreUtility.IsEmpty(filter))
                    filter = filter + " AND ";

                filter = filter + "(" +
                    ClauseGE(BxPPSDataSet.Me.ProductionOrders.BeginDateColumn, fromDate) +
                    ")";
            }
            else if (toDate != BxCoreUtility.NULL_Date)
            {
                if (!BxCoreUtility.IsEmpty(filter))
                    filter = filter + " AND ";

                filter = filter + "(" +
                    ClauseLE(BxPPSDataSet.Me.ProductionOrders.BeginDateColumn, toDate) +
                    ")";
            }
        }

        /// <summary>
        /// Adds an inclusive interval clause on OrderDateSBO, with the same NULL_Date handling and
        /// AND-joining as the other appenders.
        /// </summary>
        protected virtual void AppendOrderDateIntervalFilter(ref string filter, DateTime fromDate,
            DateTime toDate)
        {
            if (fromDate != BxCoreUtility.NULL_Date && toDate != BxCoreUtility.NULL_Date)
            {
                if (!BxCoreUtility.IsEmpty(filter))
                    filter = filter + " AND ";

                filter = filter + "(" +
                    ClauseGE(BxPPSDataSet.Me.ProductionOrders.OrderDateSBOColumn, fromDate) +
                    " AND " +
                    ClauseLE(BxPPSDataSet.Me.ProductionOrders.OrderDateSBOColumn, toDate) +
                    ")";
            }
            else if (fromDate != BxCoreUtility.NULL_Date)
            {
                if (!BxCoreUtility.IsEmpty(filter))
                    filter = filter + " AND ";

                filter = filter + "(" +
                    ClauseGE(BxPPSDataSet.Me.ProductionOrders.OrderDateSBOColumn, fromDate) +
                    ")";
            }
            else if (toDate != BxCoreUtility.NULL_Date)
            {
                if (!BxCoreUtility.IsEmpty(filter))
                    filter = filter + " AND ";

                filter = filter + "(" +
                    ClauseLE(BxPPSDataSet.Me.ProductionOrders.OrderDateSBOColumn, toDate) +
                    ")";
            }
        }

        /// <summary>
        /// Adds a broad date clause that checks many date columns of a production order at once.
        /// Each branch opens an outer parenthesis that is closed once, at the end of the method.
        /// </summary>
        protected virtual void AppendDateIntervalFilter(ref string filter, DateTime fromDate,
            DateTime toDate)
        {
            // Both bounds set: a begin-side group and an end-side group are ORed. Each group is an
            // OR of column pairs, and each pair must fall inside the window. There are two crossed
            // pairs. One is PreferredBeginDate ≥ fromDate with DueDate ≤ toDate. The other is
            // DueDate ≥ fromDate with PreferredBeginDate ≤ toDate.
            if (fromDate != BxCoreUtility.NULL_Date && toDate != BxCoreUtility.NULL_Date)
            {
                if (!BxCoreUtility.IsEmpty(filter))
                    filter = filter + " AND ";

                // The three opening parentheses are the outer group, the begin-side group and its
                // first pair. The text stops with the end-side group closed and the outer one
                // still open.
                filter = filter + "(" + "(" + "(" +
                    ClauseGE(BxPPSDataSet.Me.ProductionOrders.BeginDateColumn, fromDate) +
                    " AND " +
                    ClauseLE(BxPPSDataSet.Me.ProductionOrders.BeginDateColumn, toDate) +
                    ") OR " +
                    "(" +
                    ClauseGE(BxPPSDataSet.Me.ProductionOrders.EarliestBeginDateColumn, fromDate) +
                    " AND " +
                    ClauseLE(BxPPSDataSet.Me.ProductionOrders.EarliestBeginDateColumn, toDate) +
                    ") OR " +
                    "(" +
                    ClauseGE(BxPPSDataSet.Me.ProductionOrders.LatestBeginDateColumn, fromDate) +
                    " AND " +
                    ClauseLE(BxPPSDataSet.Me.ProductionOrders.LatestBeginDateColumn, toDate) +
                    ") OR " +
                    "(" +
                    ClauseGE(BxPPSDataSet.Me.ProductionOrders.PreferredBeginDateColumn, fromDate) +
                    " AND " +
                    ClauseLE(BxPPSDataSet.Me.ProductionOrders.DueDateColumn, toDate) +
                    ") OR " +
                    "(" +
                    ClauseGE(BxPPSDataSet.Me.ProductionOrders.DueDateColumn, fromDate) +
                    " AND " +
                    ClauseLE(BxPPSDataSet.Me.ProductionOrders.PreferredBeginDateColumn, toDate) +
                    ")" +
                    ") OR " +
                    "(" + "(" +
                    ClauseGE(BxPPSDataSet.Me.ProductionOrders.EndDateColumn, fromDate) +
                    " AND " +
                    ClauseLE(BxPPSDataSet.Me.ProductionOrders.EndDateColumn, toDate) +
                    ") OR " +
                    "(" +
                    ClauseGE(BxPPSDataSet.Me.ProductionOrders.EarliestEndDateColumn, fromDate) +
                    " AND " +
                    ClauseLE(BxPPSDataSet.Me.ProductionOrders.EarliestEndDateColumn, toDate) +
                    ") OR " +
                    "(" +
                    ClauseGE(BxPPSDataSet.Me.ProductionOrders.PreferredEndDateColumn, fromDate) +
                    " AND " +
                    ClauseLE(BxPPSDataSet.Me.ProductionOrders.PreferredEndDateColumn, toDate) +
                    ") OR " +
                    "(" +
                    ClauseGE(BxPPSDataSet.Me.ProductionOrders.DueDateSBOColumn, fromDate) +
                    " AND " +
                    ClauseLE(BxPPSDataSet.Me.ProductionOrders.DueDateSBOColumn, toDate) +
                    ") OR " +
                    "(" +
                    ClauseGE(BxPPSDataSet.Me.ProductionOrders.OrderDateSBOColumn, fromDate) +
                    " AND " +
                    ClauseLE(BxPPSDataSet.Me.ProductionOrders.OrderDateSBOColumn, toDate) +
                    ")" +
                    ")";
            }
            else if (fromDate != BxCoreUtility.NULL_Date)
            {
                // Only fromDate is set: an order matches when any end-type date is on or after
                // fromDate. These are EndDate, EarliestEndDate, PreferredEndDate and DueDateSBO.
                // For example, with fromDate 1 March, an order ending 5 March matches even if it
                // began in February.
                if (!BxCoreUtility.IsEmpty(filter))
                    filter = filter + " AND ";

                // The opening parenthesis here is left open on purpose. The shared closing step at
                // the end of the method closes it.
                filter = filter + "(" +
                    ClauseGE(BxPPSDataSet.Me.ProductionOrders.EndDateColumn, fromDate) +
                    " OR " +
                    ClauseGE(BxPPSDataSet.Me.ProductionOrders.EarliestEndDateColumn, fromDate) +
                    " OR " +
                    ClauseGE(BxPPSDataSet.Me.ProductionOrders.PreferredEndDateColumn, fromDate) +
                    " OR " +
                    ClauseGE(BxPPSDataSet.Me.ProductionOrders.DueDateSBOColumn, fromDate);
            }
            else if (toDate != BxCoreUtility.NULL_Date)
            {
                // Only toDate is set: an order matches when any begin-type date, or DueDateSBO, is
                // on or before toDate. The begin-type dates are BeginDate, EarliestBeginDate,
                // LatestBeginDate and PreferredBeginDate.
                if (!BxCoreUtility.IsEmpty(filter))
                    filter = filter + " AND ";

                // As in the fromDate branch, the parenthesis stays open for the closing step
                // below.
                filter = filter + "(" +
                    ClauseLE(BxPPSDataSet.Me.ProductionOrders.BeginDateColumn, toDate) +
                    " OR " +
                    ClauseLE(BxPPSDataSet.Me.ProductionOrders.EarliestBeginDateColumn, toDate) +
                    " OR " +
                    ClauseLE(BxPPSDataSet.Me.ProductionOrders.LatestBeginDateColumn, toDate) +
                    " OR " +
                    ClauseLE(BxPPSDataSet.Me.ProductionOrders.PreferredBeginDateColumn, toDate) +
                    " OR " +
                    ClauseLE(BxPPSDataSet.Me.ProductionOrders.DueDateSBOColumn, toDate);
            }

            // One closing parenthesis serves all three branches. It is added exactly when one of
            // them ran, so that when both dates are NULL_Date, the filter stays unchanged and
            // balanced.
            if (fromDate != BxCoreUtility.NULL_Date || toDate != BxCoreUtility.NULL_Date)
                filter = filter + ")";
        }

        /// <summary>
        /// Overload with no date limits. Both dates are passed as NULL_Date, so
        /// AppendDateIntervalFilter adds nothing.
        /// </summary>
        public virtual BxPPSDataSet.ProductionOrdersDataTable ProdOrdersQueryOpened(
            BxDBConnectionParams session)
        {
            return ProdOrdersQueryOpened(session, BxCoreUtility.NULL_Date,
                BxCoreUtility.NULL_Date);
        }

        /// <summary>
        /// Overload with a date window only. The other bounds are passed as null strings and
        /// NULL_Int numbers, and each one is tested with BxCoreUtility.IsEmpty before its clause is
        /// added.
        /// </summary>
        public virtual BxPPSDataSet.ProductionOrdersDataTable ProdOrdersQueryOpened(
            BxDBConnectionParams session, DateTime fromDate, DateTime toDate)
        {
            // The argument order follows the full overload: product codes, production order
            // numbers, sales order numbers, then project codes.
            return ProdOrdersQueryOpened(session, fromDate, toDate, null, null,
                BxCoreUtility.NULL_Int, BxCoreUtility.NULL_Int, BxCoreUtility.NULL_Int,
                BxCoreUtility.NULL_Int, null, null);
        }

        /// <summary>
        /// Returns production orders in Released or Planned status. The results are narrowed by the
        /// date window and by optional inclusive ranges on item number, document number, origin
        /// number and project. Each row's ItemNameTrans is then filled in.
        /// </summary>
        public virtual BxPPSDataSet.ProductionOrdersDataTable ProdOrdersQueryOpened(
            BxDBConnectionParams session,
            DateTime fromDate,
            DateTime toDate,
            string productCodeFrom,
            string productCodeTo,
            int productionOrderFrom,
            int productionOrderTo,
            int salesOrderFrom,
            int salesOrderTo,
            string projectCodeFrom,
            string projectCodeTo)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session)
                .GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal,
                    session))
                {
                    try
                    {
                        // The status test is wrapped in parentheses so its OR does not mix with
                        // the ANDs added after it. It compares the status column with the string
                        // forms of Released and Planned.
                        string filter = "(" + ClauseEQ(
                            BxPPSDataSet.Me.ProductionOrders.StatusColumn,
                            BxPPSDataSet.VVProductionOrderStatus.ToString(
                                BxPPSDataSet.VVProductionOrderStatusEnum.Released)) +
                            " OR " +
                            ClauseEQ(BxPPSDataSet.Me.ProductionOrders.StatusColumn,
                            BxPPSDataSet.VVProductionOrderStatus.ToString(
                                BxPPSDataSet.VVProductionOrderStatusEnum.Planned)) +
                            ")";

                        // The date clause is joined with " AND " because the filter is already
                        // non-empty. The call leaves the filter unchanged when both dates are
                        // NULL_Date.
                        AppendDateIntervalFilter(
                            ref filter, fromDate, toDate);

                        // Each range end is its own optional clause, so a From bound without a To
                        // bound gives an open-ended range. Both ends are inclusive. For example,
                        // productCodeFrom "A" and productCodeTo "C" keep item numbers from "A"
                        // through "C".
                        if (!BxCoreUtility.IsEmpty(productCodeFrom))
                            filter = filter + " AND " + BxCoreUtility.ClauseGE(
                                BxPPSDataSet.Me.ProductionOrders.ItemNoSBOColumn,
                        productCodeFrom);

                        if (!BxCoreUtility.IsEmpty(productCodeTo))
                            filter = filter + " AND " + BxCoreUtility.ClauseLE(
                                BxPPSDataSet.Me.ProductionOrders.ItemNoSBOColumn,
                        productCodeTo);

                        // The production order bounds compare with DocNumColumn. The sales order
                        // bounds compare with OriginNumberSBOColumn.
                        if (!BxCoreUtility.IsEmpty(productionOrderFrom))
                            filter = filter + " AND " + BxCoreUtility.ClauseGE(
                                BxPPSDataSet.Me.ProductionOrders.DocNumColumn,
                        productionOrderFrom);

                        if (!BxCoreUtility.IsEmpty(productionOrderTo))
                            filter = filter + " AND " + BxCoreUtility.ClauseLE(
                                BxPPSDataSet.Me.ProductionOrders.DocNumColumn,
                        productionOrderTo);

                        if (!BxCoreUtility.IsEmpty(salesOrderFrom))
                            filter = filter + " AND " + BxCoreUtility.ClauseGE(
                                BxPPSDataSet.Me.ProductionOrders.OriginNumberSBOColumn,
                        salesOrderFrom);

                        if (!BxCoreUtility.IsEmpty(salesOrderTo))
                            filter = filter + " AND " + BxCoreUtility.ClauseLE(
                                BxPPSDataSet.Me.ProductionOrders.OriginNumberSBOColumn,
                        salesOrderTo);

                        // The project bounds use the literal column name Project with ToSQLString
                        // values, not a dataset column object.
                        if (!BxCoreUtility.IsEmpty(projectCodeFrom))
                            filter = filter + " AND Project >= " +
                                BxCoreUtility.ToSQLString(projectCodeFrom);

                        if (!BxCoreUtility.IsEmpty(projectCodeTo))
                            filter = filter + " AND Project <= " +
                                BxCoreUtility.ToSQLString(projectCodeTo);

                        // The rows are sorted by DocumentNumberSBO.
                        string orderBy = BxPPSDataSet.Me.ProductionOrders.DocumentNumberSBOColumn
                            .ColumnName;

                        BxPPSDataSet.ProductionOrdersDataTable table =
                            tx.QueryDataTable<BxPPSDataSet.ProductionOrdersDataTable>(
                            filter, orderBy);

                        // One item lookup is made per production order to copy the item's name
                        // into ItemNameTrans. ItemsGetByItemCode is passed the session, not this
                        // transaction.
                        foreach (BxPPSDataSet.ProductionOrdersRow prodOrder in table)
                        {
                            BxPPSDataSet.ItemsRow row = ItemsGetByItemCode(session,
                            prodOrder.ItemNoSBO);
                            prodOrder.ItemNameTrans = row.ItemNameSBO;
                        }

                        // The commit comes after every row has its item name, so the table
                        // returned is complete.
                        tx.Commit();

                        return table;
                    }
                    catch (Exception ex)
                    {
                        // A failure in any step, including the per-row item lookups, rolls back
                        // the transaction before the wrapped rethrow.
                        tx.Rollback();

                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }
    }
}
