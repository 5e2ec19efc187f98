/*
 * Reads sales order and sales quotation headers and lines, and clears the MTO scenario on
 * quotation lines. Methods that take a session open a transaction, usually read-only, and run the
 * query. On success they commit and return the result. On any exception they roll back and rethrow
 * a new exception with the same message, keeping the original as InnerException. Methods named
 * Inner or InTransaction take the caller's transaction and never commit, so a caller already
 * inside a transaction can combine several queries. Filters are strings built from BxCoreUtility
 * clause helpers and passed with a sort column to tx.QueryDataTable.
 */
using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxPPSDataSets;
using BxPPSDALModules;
using BxPPS_DAL;
using static BxPPSDataSets.DataObjects.BxPPSDataObjectSet;
using BxLibCore;

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {



        #region SalesOrders

        public virtual BxPPSDataSet.SalesOrdersRow SalesOrdersGetByDocNum(BxDBConnectionParams session, int docNum)
        {
            // The DAL module comes from the session's manager and is passed to the transaction.
            // The try/catch sits inside both using blocks, so Rollback runs before the transaction
            // and module are disposed.
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                try
                {
                    BxPPSDataSet.SalesOrdersRow soRow = dal.SalesOrdersGetByDocNum(tx, docNum);
                    // Commit ends the read-only transaction before the row is returned. The row's
                    // contents are not checked here.
                    tx.Commit();
                    return soRow;
                }
                catch (Exception e)
                {
                    tx.Rollback();
                    // The rethrown exception keeps the message text, and the original exception,
                    // with its stack, stays reachable as InnerException.
                    throw new Exception(e.Message, e);
                }
        }


        public virtual BxPPSDataSet.SalesOrdersRow SalesOrdersGetByDocNumAndSeries(BxDBConnectionParams session, int docNum, int series)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                try
                {
                    // The filter always matches DocNum. A Series equality is appended with AND
                    // only when BxCoreUtility.IsEmpty does not report the series as empty, so an
                    // empty series matches every series with that number.
                    string filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.SalesOrders.DocNumSBOColumn, docNum); 
                    if(!BxCoreUtility.IsEmpty(series))
                            filter += " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.SalesOrders.SeriesSBOColumn, series); 

                    // Indexing [0] on an empty result throws. That exception reaches the catch,
                    // which rolls back and rethrows, so no match becomes an exception rather than
                    // a null.
                    BxPPSDataSet.SalesOrdersRow soRow = tx.QueryDataTable<BxPPSDataSet.SalesOrdersDataTable>(filter)[0];
                    tx.Commit();
                    return soRow;
                }
                catch (Exception e)
                {
                    tx.Rollback();
                    throw new Exception(e.Message, e);
                }
        }


        /// <summary>
        /// Runs in the caller's transaction without committing. It returns every line of one sales
        /// order, sorted by LineNum.
        /// </summary>
        public virtual BxPPSDataSet.SalesOrders_LinesDataTable SalesOrdersLinesQueryForDocEntryInner(BxIADONETTransaction tx, int docEntry)
        {
            string filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.SalesOrders_Lines.DocEntrySBOColumn, docEntry);
            string orderBy = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.SalesOrders_Lines.LineNumSBOColumn);

            BxPPSDataSet.SalesOrders_LinesDataTable linesTable = tx.QueryDataTable<BxPPSDataSet.SalesOrders_LinesDataTable>(filter, orderBy);
            return linesTable;
        }


        public virtual BxPPSDataSet.SalesOrders_LinesDataTable SalesOrdersLinesQueryForDocEntry(BxDBConnectionParams session, int docEntry)
        {
            // This overload opens a read-only transaction from the session alone, without an
            // explicit DAL module.
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(session))
            {
                try
                {
                    BxPPSDataSet.SalesOrders_LinesDataTable linesTable = SalesOrdersLinesQueryForDocEntryInner(tx, docEntry);
                        
                    tx.Commit();
                    return linesTable;
                }
                catch(Exception e)
                {
                    tx.Rollback();
                    throw new Exception(e.Message, e);
                }
            }
        }


        /// <summary>
        /// The quotation counterpart of SalesOrdersLinesQueryForDocEntryInner: all lines of one
        /// quotation, sorted by LineNum, in the caller's transaction.
        /// </summary>
        public virtual BxPPSDataSet.SalesQuotations_LinesDataTable SalesQuotationsLinesQueryForDocEntryInner(BxIADONETTransaction tx, int docEntry)
        {
            string filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.SalesQuotations_Lines.DocEntrySBOColumn, docEntry);
            string orderBy = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.SalesQuotations_Lines.LineNumSBOColumn);

            BxPPSDataSet.SalesQuotations_LinesDataTable linesTable = 
                tx.QueryDataTable<BxPPSDataSet.SalesQuotations_LinesDataTable>(filter, orderBy);
            return linesTable;
        }


        public virtual BxPPSDataSet.SalesQuotations_LinesDataTable SalesQuotationsLinesQueryForDocEntry(BxDBConnectionParams session, int docEntry)
        {
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(session))
            {
                try
                {
                    BxPPSDataSet.SalesQuotations_LinesDataTable linesTable = SalesQuotationsLinesQueryForDocEntryInner(tx, docEntry);

                    tx.Commit();
                    return linesTable;
                }
                catch (Exception e)
                {
                    tx.Rollback();
                    throw new Exception(e.Message, e);
                }
            }
        }


        /// <summary>
        /// Matches both DocEntry and LineNum, so at most one line is expected. It returns the first
        /// row, or null when nothing matches, so callers must check for null.
        /// </summary>
        public virtual BxPPSDataSet.SalesQuotations_LinesRow SalesQuotationsLinesQueryForDocEntryAndLineInner(BxIADONETTransaction tx, int docEntry, int docLine)
        {
            string filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.SalesQuotations_Lines.DocEntrySBOColumn, docEntry) +
                " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.SalesQuotations_Lines.LineNumSBOColumn, docLine);
            string orderBy = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.SalesQuotations_Lines.LineNumSBOColumn);

            BxPPSDataSet.SalesQuotations_LinesDataTable linesTable =
                tx.QueryDataTable<BxPPSDataSet.SalesQuotations_LinesDataTable>(filter, orderBy);
            
            if (linesTable.Count > 0)
                return linesTable[0];
            else
                return null;
        }


        public virtual BxPPSDataSet.SalesQuotations_LinesRow SalesQuotationsLinesQueryForDocEntryAndLine(BxDBConnectionParams session, int docEntry, int docLine)
        {
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(session))
            {
                try
                {
                    BxPPSDataSet.SalesQuotations_LinesRow linesRow = SalesQuotationsLinesQueryForDocEntryAndLineInner(tx, docEntry, docLine);
                    
                    tx.Commit();
                    return linesRow;
                }
                catch (Exception e)
                {
                    tx.Rollback();
                    throw new Exception(e.Message, e);
                }
            }
        }


        /// <summary>
        /// Sets MTOScenario to NULL on every line of the given quotation in a writable transaction.
        /// If anything fails, it rolls back and returns normally, so the caller gets no signal that
        /// nothing changed.
        /// </summary>
        public virtual void SalesQuotationsLinesRemoveScenario(BxDBConnectionParams session, int docEntry)
        {
            // Uses this module's own GetDALModule instead of the session manager used elsewhere in
            // the file.
            using (BxPPSDALModule dal = GetDALModule())
            using (BxIADONETTransaction tx = StartADONETTransaction(dal, session))
                try
                {
                    string sqlCommand = "UPDATE " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.SalesQuotations_Lines) + " SET " +
                        BxCoreUtility.ClauseEQForUpdate(BxPPSDataSet.Me.SalesQuotations_Lines.MTOScenarioColumn, DBNull.Value) +
                        " WHERE " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.SalesQuotations_Lines.DocEntrySBOColumn, docEntry);
                    // The recordset is opened only to execute the UPDATE and is disposed at once.
                    // Nothing is read from it.
                    using (TxISQLRecordset rs = tx.GetRecordset(sqlCommand))
                    {
                    }

                    tx.Commit();
                }
                catch (Exception)
                {
                    tx.Rollback();
                }
        }


        /// <summary>
        /// Passes the caller's filter and sort strings straight to QueryDataTable inside the
        /// caller's transaction. Callers must build the filter safely themselves.
        /// </summary>
        public virtual BxPPSDataSet.SalesOrders_LinesDataTable SalesOrdersLinesQuery(BxIADONETTransaction tx, string filter, string orderby)
        {
                BxPPSDataSet.SalesOrders_LinesDataTable table = tx.QueryDataTable<BxPPSDataSet.SalesOrders_LinesDataTable>(filter, orderby);
                return table;
        }


        /// <summary>
        /// Same lookup as the quotation version: DocEntry and LineNum together, returning the first
        /// row or null.
        /// </summary>
        public virtual BxPPSDataSet.SalesOrders_LinesRow SalesOrdersLinesQueryForDocEntryAndLineInner(BxIADONETTransaction tx, int docEntry, int docLine)
        {
            string filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.SalesOrders_Lines.DocEntrySBOColumn, docEntry) +
                " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.SalesOrders_Lines.LineNumSBOColumn, docLine);
            string orderBy = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.SalesOrders_Lines.LineNumSBOColumn);

            BxPPSDataSet.SalesOrders_LinesDataTable linesTable =
                tx.QueryDataTable<BxPPSDataSet.SalesOrders_LinesDataTable>(filter, orderBy);

            if (linesTable.Count > 0)
                return linesTable[0];
            else
                return null;
        }


        public virtual BxPPSDataSet.SalesOrders_LinesRow SalesOrdersLinesQueryForDocEntryAndLine(BxDBConnectionParams session, int docEntry, int docLine)
        {
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(session))
            {
                try
                {
                    BxPPSDataSet.SalesOrders_LinesRow linesRow = SalesOrdersLinesQueryForDocEntryAndLineInner(tx, docEntry, docLine);

                    tx.Commit();
                    return linesRow;
                }
                catch (Exception e)
                {
                    tx.Rollback();
                    throw new Exception(e.Message, e);
                }
            }
        }


        /// <summary>
        /// Passes null for both filter and sort, so the query is not limited to any document.
        /// </summary>
        public virtual BxPPSDataSet.SalesOrders_LinesDataTable SalesOrdersLinesQuery(BxDBConnectionParams session)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                try
                {
                    BxPPSDataSet.SalesOrders_LinesDataTable table = tx.QueryDataTable<BxPPSDataSet.SalesOrders_LinesDataTable>(null, null);
                    tx.Commit();
                    return table;
                }
                catch (Exception e)
                {
                    tx.Rollback();
                    throw new Exception(e.Message, e);
                }
        }


        public virtual BxPPSDataSet.SalesOrders_LinesDataTable SalesOrdersLinesQueryByItemCode(BxDBConnectionParams session, string itemCode)
        {
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(session))
            {
                try
                {
                    string filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.SalesOrders_Lines.ItemCodeSBOColumn, itemCode);
                    // Sorts by DocEntry, then VisualOrder, so the lines of each order stay
                    // together in the order they are displayed.
                    string orderBy = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.SalesOrders_Lines.DocEntrySBOColumn) + ", " + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.SalesOrders_Lines.VisualOrderSBOColumn);

                    BxPPSDataSet.SalesOrders_LinesDataTable table = SalesOrdersLinesQuery(tx, filter, orderBy);

                    tx.Commit();
                    return table;
                }
                catch (Exception e)
                {
                    tx.Rollback();
                    throw new Exception(e.Message, e);
                }
            }
        }


        public virtual BxPPSDataSet.SalesOrdersDataTable SalesOrdersQueryByDocEntries(BxDBConnectionParams session, List<int> docEntries)
        {
            // Headers only: withLines is false, so the Lines of each row are not filled.
            return SalesOrdersQueryByDocEntries(session, docEntries, false);
        }


        public virtual BxPPSDataSet.SalesOrdersDataTable SalesOrdersQueryByDocEntries(BxDBConnectionParams session, List<int> docEntries, bool withLines)
        {
            // A null or empty list returns a fresh empty table without opening a DAL module or
            // transaction.
            if(docEntries == null ||  docEntries.Count == 0)
                return BxPPSDataSet.Me.NewSalesOrdersDataTable();

            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    BxPPSDataSet.SalesOrdersDataTable table = SalesOrdersQueryByDocEntriesInTransaction(
                                                                    docEntries, withLines, dal, tx);
                    tx.Commit();
                    return table;
                }
                catch (Exception e)
                {
                    tx.Rollback();
                    throw new Exception(e.Message, e);
                }
            }
        }

        /// <summary>
        /// The headers-only form for callers that already hold a transaction.
        /// </summary>
        public BxPPSDataSet.SalesOrdersDataTable SalesOrdersQueryByDocEntriesInTransaction(List<int> docEntries, BxPPSDALModule dal, BxIADONETTransaction tx)
        {
            return SalesOrdersQueryByDocEntriesInTransaction(docEntries, false, dal, tx);
        }

        /// <summary>
        /// Can be called directly, so it checks for a null or empty list again. Each header row
        /// then costs one extra line query when withLines is true. For example, 3 entries give 1
        /// header query plus 3 line queries.
        /// </summary>
        public BxPPSDataSet.SalesOrdersDataTable SalesOrdersQueryByDocEntriesInTransaction(List<int> docEntries, bool withLines, BxPPSDALModule dal, BxIADONETTransaction tx)
        {
            if (docEntries != null && docEntries.Count > 0)
            {
                // ClauseIN builds one membership clause from all entries, so a single query
                // fetches every requested header.
                string filter = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.SalesOrders.DocEntrySBOColumn, docEntries);
                // Sorts by the raw DataColumn ColumnName, whereas the line queries use
                // BxCoreUtility.DBColumnName.
                string orderBy = BxPPSDataSet.Me.SalesOrders.DocNumSBOColumn.ColumnName;
                BxPPSDataSet.SalesOrdersDataTable table = tx.QueryDataTable<BxPPSDataSet.SalesOrdersDataTable>(filter, orderBy);

                if (withLines)
                {
                    foreach (BxPPSDataSet.SalesOrdersRow soRow in table)
                    {
                        // Stores the lines on each header row, keyed by the row's DocEntrySBO. The
                        // lines come from the same transaction as the headers.
                        soRow.Lines = SalesOrderLinesQueryByDocEntryInner(dal, tx, soRow.DocEntrySBO);
                    }
                }

                return table;
            }
            else
            {
                return BxPPSDataSet.Me.NewSalesOrdersDataTable();
            }
        }

        public virtual BxPPSDataSet.SalesOrders_LinesDataTable SalesOrderLinesQueryByDocEntryInner(BxPPSDALModule dal, 
                                                                                BxIADONETTransaction tx, int docEntry)
        {
            // Sorts by VisualOrder, whereas SalesOrdersLinesQueryForDocEntryInner sorts by
            // LineNum. The two can return the same lines in a different order.
            string filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.SalesOrders_Lines.DocEntrySBOColumn, docEntry);
            string orderBy = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.SalesOrders_Lines.VisualOrderSBOColumn);
            BxPPSDataSet.SalesOrders_LinesDataTable lineTable = tx.QueryDataTable<BxPPSDataSet.SalesOrders_LinesDataTable>(filter, orderBy);
            return lineTable;
        }

        #endregion





    }
}
