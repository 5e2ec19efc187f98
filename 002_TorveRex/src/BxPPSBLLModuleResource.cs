/*
 * Business-layer reads and writes for resource allocations and reason codes, added to the partial
 * BxPPSBLLModule class. Most public methods take a session, get a DAL module from the session's
 * modules manager and open a transaction: read-only ADO.NET for queries, ADO.NET for allocation
 * inserts and updates, and SBODI for deletes and reason-code writes. They then build a SQL filter
 * or call an Inner method, commit, and on any exception roll back and rethrow a new Exception with
 * the same message and the original as InnerException. Inner methods take an open transaction so
 * several steps can share it. Filters are SQL text joined from the Clause helpers, with literal
 * values passed through ToSQLString.
 */
using System;
using System.Collections.Generic;
using System.Data;

using BxDALforADONET;
using BxDALInterfaces;
using BxLib;
using BxLibCore;

using BxPPSDALModules;
using BxPPSDataSets;
using BxPPSLocalization;

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {
        /// <summary>
        /// Same as the overload below with onlyUnavs false, so allocations are returned whether or
        /// not they carry a reason code.
        /// </summary>
        public BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationQueryByDateAndResourceIdentifiers(BxDBConnectionParams session, List<string> workCenters, System.DateTime fromDay, System.DateTime toDay, bool orderByResourceCodes)
        {
            return ResourceAllocationQueryByDateAndResourceIdentifiers(session, workCenters, fromDay, toDay, orderByResourceCodes, false);
        }

        /// <summary>
        /// Returns allocations of the listed work centers whose date span overlaps fromDay..toDay,
        /// ordered by date and time and optionally grouped by work center first. A null or empty
        /// list returns a new empty table without touching the database. The query runs through
        /// ResourceAllocationQuery, which opens its own transaction.
        /// </summary>
        public BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationQueryByDateAndResourceIdentifiers(BxDBConnectionParams session, List<string> workCenters, System.DateTime fromDay, System.DateTime toDay, bool orderByResourceCodes, bool onlyUnavs)
        {
            if (workCenters == null || workCenters.Count == 0)
                return BxPPSDataSet.Me.NewResourceAllocationDataTable();
            // Overlap test: a row matches when it ends on or after fromDay and starts on or before
            // toDay. For fromDay 10 and toDay 12, an allocation from 8 to 10 matches because 10 >=
            // 10, while one from 13 to 15 fails the DateFrom <= 12 test.
            string filter = "(" + ClauseGE(BxPPSDataSet.Me.ResourceAllocation.DateToColumn, fromDay);
            filter += " AND " + ClauseLE(BxPPSDataSet.Me.ResourceAllocation.DateFromColumn, toDay) + ")";
            // With onlyUnavs, only rows whose reason code is not null are kept.
            if (onlyUnavs)
                filter += " AND NOT " + ClauseIsNull(BxPPSDataSet.Me.ResourceAllocation.ReasonCodeColumn);
            // The IN list is written by hand: the first code goes in bare, and every later code is
            // preceded by a comma, so two codes give "IN (a, b)" with each value formatted by
            // ToSQLString.
            filter += " AND " + DBColumnName(BxPPSDataSet.Me.ResourceAllocation.WorkCenterCodeColumn) + " IN (";
            if (workCenters.Count > 0)
            {
                filter += workCenters[0].ToSQLString();
                for (int i = 1; i < workCenters.Count; i++)
                {
                    {
                        filter += ", ";
                        filter += workCenters[i].ToSQLString();
                    }
                }
            }
            filter += ")";
            // Sort order is work center code (only when orderByResourceCodes), then DateFrom, then
            // TimeFrom, so allocations on the same day come out in start-time order.
            string orderBy = (orderByResourceCodes ? BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ResourceAllocation.WorkCenterCodeColumn) + ", " : "");
            orderBy += BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ResourceAllocation.DateFromColumn);
            orderBy += ", " + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ResourceAllocation.TimeFromColumn);
            return ResourceAllocationQuery(session, filter, orderBy);
        }

        /// <summary>
        /// Deletes allocations by code inside the caller's transaction. Matching rows are first
        /// loaded into a table, and that table is handed to DeleteUserTable. Nothing is committed
        /// here; the caller decides.
        /// </summary>
        public void ResourceAllocationDeleteByCodesInner(BxIDALTransaction tx, string[] allocationCodes)
        {
            string strCodes = "";
            foreach (string code in allocationCodes)
            {
                // The separator is added only before the second and later codes, so ["X","Y"]
                // yields "X, Y" after ToSQLString formatting.
                if (strCodes != "")
                strCodes += ", ";
                strCodes += code.ToSQLString();
            }
            string filter = QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.CodeColumn) + " IN (" + strCodes + ")";
            // No sort order is needed because the rows are only collected for deletion.
            BxPPSDataSet.ResourceAllocationDataTable dt = ResourceAllocationQueryInner(tx, filter, null);
            tx.DeleteUserTable(dt);
        }

        /// <summary>
        /// Runs the delete in its own SBODI transaction, so either all listed codes are removed or,
        /// on failure, the rollback undoes the whole batch.
        /// </summary>
        public void ResourceAllocationDeleteByCodes(BxDBConnectionParams session, string[] allocationCodes)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxISBODITransaction tx = StartSBODITransaction(dalModule, session))
                {
                    try
                    {
                        ResourceAllocationDeleteByCodesInner(tx, allocationCodes);
                        tx.Commit();
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        // Rethrowing with the original as InnerException keeps its stack trace and
                        // type reachable for callers.
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the code of the record next to pkValue in code order, and reports through
        /// resultType whether the search wrapped around the ends.
        /// </summary>
        public virtual string ResourceAllocationNavigate(BxDBConnectionParams session, BxNavigationType type, object pkValue, out BxNavigationResultType resultType)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        string filter = null;
                        string orderBy = QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.CodeColumn);
                        // Next picks the smallest code above pkValue (ascending), Previous the
                        // largest below it (descending), and Last the largest overall. Any other
                        // type, such as First, keeps a null filter and ascending order, giving the
                        // smallest code.
                        switch (type)
                        {
                            case BxNavigationType.Next:
                                filter = ClauseGT(BxPPSDataSet.Me.ResourceAllocation.CodeColumn, pkValue);
                                break;

                            case BxNavigationType.Previous:
                                filter = ClauseLT(BxPPSDataSet.Me.ResourceAllocation.CodeColumn, pkValue);
                                orderBy += " DESC";
                                break;

                            case BxNavigationType.Last:
                                orderBy += " DESC";
                                break;
                        }

                        BxPPSDataSet.ResourceAllocationDataTable dt = tx.QueryDataTable<BxPPSDataSet.ResourceAllocationDataTable>(filter, orderBy);
                        // When nothing lies beyond pkValue, the query is repeated without a filter
                        // in the same order, which wraps around. With codes 1, 2 and 3, Next from
                        // 3 finds nothing, reruns ascending and returns 1 with AtFirst; Previous
                        // from 1 reruns descending and returns 3 with AtLast.
                        if (dt == null || dt.Count == 0)
                        {
                            filter = null;

                            dt = tx.QueryDataTable<BxPPSDataSet.ResourceAllocationDataTable>(filter, orderBy);

                            // Every type except Next reports AtLast on this path, including First
                            // and Last when the table has no rows at all.
                            if (type == BxNavigationType.Next)
                                resultType = BxNavigationResultType.AtFirst;
                            else
                                resultType = BxNavigationResultType.AtLast;
                        }
                        else
                        {
                            resultType = BxNavigationResultType.None;
                        }

                        tx.Commit();

                        // An empty table, even after the retry, makes the method return null.
                        if (dt.Count > 0)
                            return dt[0].Code;
                        else
                            return null;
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
        /// Loads one allocation by code and fills the transient name field that matches its
        /// resource type from the resource record. Returns null when no row matches. Throws a
        /// localized error when more than one row shares the code.
        /// </summary>
        public virtual BxPPSDataSet.ResourceAllocationRow ResourceAllocationGetByCodeInner(BxIADONETTransaction tx, string code)
        {
            BxPPSDataSet.ResourceAllocationRow row = null;
            BxPPSDataSet.ResourceAllocationDataTable dt = BxPPSDataSet.Me.NewResourceAllocationDataTable();

            // The filter uses the DataTable's own column name rather than the quoted DB name that
            // QDBColumnName produces elsewhere in this file.
            BxDataTableAdapter adapter = new BxDataTableAdapter(tx, dt, dt.CodeColumn.ColumnName + " = " + code.ToSQLString());
            int fillResult = adapter.Fill();
            if (fillResult > 1) throw new Exception(L.MoreThanOneResourceAllocationFoundForFormat(code));
            if (fillResult == 1)            
            {
                // The resource is looked up by the row's ResourceCodeTrans and ResourceType in the
                // same transaction. Its Name is copied into exactly one of the four name fields. A
                // resource type outside WC, EMP, TOOL and CONST leaves all four unset.
                BxPPSDataSet.IResourceRow resource = ResourceGetByCodeInner(tx, dt[0].ResourceCodeTrans, dt[0].ResourceType);
                switch (dt[0].ResourceType)
                {
                    case BxPPSDataSet.VVOperationResourceTypeEnum.WC:
                        dt[0].WorkCenterNameTrans = resource.Name;
                        break;

                    case BxPPSDataSet.VVOperationResourceTypeEnum.EMP:
                        dt[0].EmpResourceNameTrans = resource.Name;
                        break;

                    case BxPPSDataSet.VVOperationResourceTypeEnum.TOOL:
                        dt[0].ToolNameTrans = resource.Name;
                        break;

                    case BxPPSDataSet.VVOperationResourceTypeEnum.CONST:
                        dt[0].ConstraintNameTrans = resource.Name;
                        break;
                }

                row = dt[0];
            }

            return row;
        }

        /// <summary>
        /// Read-only wrapper around ResourceAllocationGetByCodeInner. It returns the same row or
        /// null, committing before returning.
        /// </summary>
        public virtual BxPPSDataSet.ResourceAllocationRow ResourceAllocationGetByCode(BxDBConnectionParams session, string code)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        BxPPSDataSet.ResourceAllocationRow row = ResourceAllocationGetByCodeInner(tx, code);
                        tx.Commit();
                        return row;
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
        /// Exact-match lookup of a reason code by its code. Returns the first row found or null
        /// when none exist.
        /// </summary>
        public virtual BxPPSDataSet.ReasonCodesRow ReasonCodeGetByCode(BxDBConnectionParams session, string reasonCode)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        string filter = ClauseEQ(BxPPSDataSet.Me.ReasonCodes.CodeColumn, reasonCode);
                        BxPPSDataSet.ReasonCodesDataTable dt = tx.QueryDataTable<BxPPSDataSet.ReasonCodesDataTable>(filter);
                        tx.Commit();
                        if (dt.Count > 0)
                            return dt[0];
                        else
                            return null;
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
        /// Lookup by exact name. No sort order is passed, so when several reason codes share a
        /// name, which one comes first depends on the query.
        /// </summary>
        public virtual BxPPSDataSet.ReasonCodesRow ReasonCodeGetByName(BxDBConnectionParams session, string reasonName)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        string filter = ClauseEQ(BxPPSDataSet.Me.ReasonCodes.NameColumn, reasonName);
                        BxPPSDataSet.ReasonCodesDataTable dt = tx.QueryDataTable<BxPPSDataSet.ReasonCodesDataTable>(filter);
                        tx.Commit();
                        if (dt.Count > 0)
                            return dt[0];
                        else
                            return null;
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
        /// Passes the caller's filter and orderBy text straight to the query, so both must already
        /// be valid SQL fragments for the table.
        /// </summary>
        public virtual BxPPSDataSet.ReasonCodesDataTable ReasonCodesQuery(BxDBConnectionParams session, string filter, string orderBy)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        BxPPSDataSet.ReasonCodesDataTable dt = tx.QueryDataTable<BxPPSDataSet.ReasonCodesDataTable>(filter, orderBy);
                        tx.Commit();
                        return dt;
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
        /// Inserts an allocation row within the caller's transaction. The row's Code is overwritten
        /// with the next number from the sequence service and copied into Name, so after the call
        /// the caller's row carries the stored code.
        /// </summary>
        public virtual void ResourceAllocationCreateInner(BxIADONETTransaction tx, BxPPSDataSet.ResourceAllocationRow allocationRow)
        {
            allocationRow.Code = BxPPS_BLL.BxPPS_BLLModulesManager.Get(tx.DBConnectionParams).GetSequenceService().GetNextNumber();
            allocationRow.Name = allocationRow.Code;

            string sql = "INSERT INTO " + QDBTableName(BxPPSDataSet.Me.ResourceAllocation);
            string colNamesStr = "";
            string colValuesStr = "";
            foreach (DataColumn col in BxPPSDataSet.Me.ResourceAllocation.Columns)
            {
                // Transient columns and the U_BXPROWVR column are left out of the INSERT. The name
                // check ignores case under the invariant culture.
                if (!BxCoreUtility.IsTransientColumn(col) && String.Compare(col.ColumnName, "U_BXPROWVR", true, System.Globalization.CultureInfo.InvariantCulture) != 0)
                {
                    if (colNamesStr != "")
                    {
                        colNamesStr += ", ";
                        colValuesStr += ", ";
                    }

                    // On HANA the column name is wrapped in double quotes directly. Other
                    // databases use QDBColumnName.
                    colNamesStr += BxCoreUtility.DBTYPE_HANA ? ("\"" + DBColumnName(col) + "\"") : (QDBColumnName(col));

                    // Names and values are appended in the same loop pass, so the nth value always
                    // lines up with the nth column.
                    colValuesStr += allocationRow[col.ColumnName].ToSQLString();
                }
            }
            sql += " (" + colNamesStr + ") VALUES (" + colValuesStr + ")";

            // The command is disposed in the finally block, so it is released even when the insert
            // throws.
            BxSqlCommand cmd = new BxSqlCommand(sql, tx);
            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                cmd.Dispose();
            }
        }

        public virtual void ResourceAllocationCreate(BxDBConnectionParams session, BxPPSDataSet.ResourceAllocationRow allocationRow)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETTransaction(dalModule, session))
                {
                    try
                    {
                        ResourceAllocationCreateInner(tx, allocationRow);
                        tx.Commit();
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
        /// Rewrites every stored column of the allocation whose Code matches the row's Code, within
        /// the caller's transaction. The affected-row count is not checked, so an unknown code
        /// changes nothing and raises no error here.
        /// </summary>
        public virtual void ResourceAllocationUpdateInner(BxIADONETTransaction tx, BxPPSDataSet.ResourceAllocationRow allocationRow)
        {
            string sql = "UPDATE " + QDBTableName(BxPPSDataSet.Me.ResourceAllocation) + " SET ";

            string strSetStatement = "";
            foreach (DataColumn col in BxPPSDataSet.Me.ResourceAllocation.Columns)
            {
                // CODE is excluded from the SET list because it identifies the row in the WHERE
                // clause. Transient columns and U_BXPROWVR are skipped as in the insert.
                if (!BxCoreUtility.IsTransientColumn(col) && String.Compare(col.ColumnName, "CODE", true, System.Globalization.CultureInfo.InvariantCulture) != 0 && String.Compare(col.ColumnName, "U_BXPROWVR", true, System.Globalization.CultureInfo.InvariantCulture) != 0)
                {
                    if (strSetStatement != "")
                        strSetStatement += ", ";
                    
                    strSetStatement += QDBColumnName(col) + " = " + allocationRow[col.ColumnName].ToSQLString();
                }
            }

            sql += strSetStatement;
            sql += " WHERE " + ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.CodeColumn, allocationRow.Code);

            BxSqlCommand cmd = new BxSqlCommand(sql, tx);
            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                cmd.Dispose();
            }
        }

        /// <summary>
        /// Runs the update in its own ADO.NET transaction, rolled back if the statement fails.
        /// </summary>
        public virtual void ResourceAllocationUpdate(BxDBConnectionParams session, BxPPSDataSet.ResourceAllocationRow allocationRow)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETTransaction(dalModule, session))
                {
                    try
                    {
                        ResourceAllocationUpdateInner(tx, allocationRow);
                        tx.Commit();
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
        /// Creates the reason code when its code is new, or renames it when it already exists. Only
        /// Code and Name are copied from the given row into a fresh table.
        /// </summary>
        public virtual void ReasonCodeCreateorUpdate(BxDBConnectionParams session, BxPPSDataSet.ReasonCodesRow reasonRow)
        {
            // The existence check runs in its own read-only transaction, which is committed before
            // the write transaction below is opened.
            BxPPSDataSet.ReasonCodesRow oldReasonRow = ReasonCodeGetByCode(session, reasonRow.Code);
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxISBODITransaction tx = StartSBODITransaction(dalModule, session))
                {
                    try
                    {
                        BxPPSDataSet.ReasonCodesDataTable newReasonDT = new BxPPSDataSet.ReasonCodesDataTable();
                        BxPPSDataSet.ReasonCodesRow newReasonRow = newReasonDT.NewReasonCodesRow();
                        newReasonRow.Code = reasonRow.Code;
                        newReasonRow.Name = reasonRow.Name;
                        newReasonDT.Rows.Add(newReasonRow);
                        // The row state decides what UpdateUserTable does: Modified when a row
                        // with this code was found, otherwise Added.
                        BxCoreUtility.SetRowStateAddedOrModified(newReasonRow, oldReasonRow != null);
                        tx.UpdateUserTable(newReasonDT);
                        tx.Commit();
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
        /// Returns allocations overlapping fromDate..toDate whose allocation type is WorkOrder or
        /// RestTime, plus Unavailable when includeUnavailable is true.
        /// </summary>
        public virtual BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationsQueryReleasedBetweenDates(BxDBConnectionParams session, System.DateTime fromDate, System.DateTime toDate, bool includeUnavailable)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        // The type tests are ORed inside their own parentheses, so they combine
                        // with the two date conditions by AND. For fromDate 5 and toDate 9, a
                        // WorkOrder allocation from 3 to 6 matches, while an Unavailable one over
                        // the same days matches only when includeUnavailable is set.
                        string filter = ClauseLE(BxPPSDataSet.Me.ResourceAllocation.DateFromColumn, toDate) + " AND " + ClauseGE(BxPPSDataSet.Me.ResourceAllocation.DateToColumn, fromDate) + " AND ( " + ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.AllocationTypeColumn, BxPPSDataSet.VVAllocationType.ToInt(BxPPSDataSet.VVAllocationTypeEnum.WorkOrder)) + " OR " + ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.AllocationTypeColumn, BxPPSDataSet.VVAllocationType.ToInt(BxPPSDataSet.VVAllocationTypeEnum.RestTime)) + " " + (includeUnavailable ? " OR " + ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.AllocationTypeColumn, BxPPSDataSet.VVAllocationType.ToInt(BxPPSDataSet.VVAllocationTypeEnum.Unavailable)) : "") + " ) ";
                        BxPPSDataSet.ResourceAllocationDataTable dt = tx.QueryDataTable<BxPPSDataSet.ResourceAllocationDataTable>(filter);
                        return dt;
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
        /// Same wrap-around navigation as ResourceAllocationNavigate, applied to reason codes
        /// ordered by code.
        /// </summary>
        public virtual string ReasonCodeNavigate(BxDBConnectionParams session, BxNavigationType type, object pkValue, out BxNavigationResultType resultType)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        string filter = null;
                        string orderBy = QDBColumnName(BxPPSDataSet.Me.ReasonCodes.CodeColumn);
                        switch (type)
                        {
                            case BxNavigationType.Next:
                                filter = ClauseGT(BxPPSDataSet.Me.ReasonCodes.CodeColumn, pkValue);
                                break;

                            case BxNavigationType.Previous:
                                filter = ClauseLT(BxPPSDataSet.Me.ReasonCodes.CodeColumn, pkValue);
                                orderBy += " DESC";
                                break;

                            case BxNavigationType.Last:
                                orderBy += " DESC";
                                break;
                        }

                        BxPPSDataSet.ReasonCodesDataTable dt = tx.QueryDataTable<BxPPSDataSet.ReasonCodesDataTable>(filter, orderBy);
                        if (dt == null || dt.Count == 0)
                        {
                            filter = null;

                            dt = tx.QueryDataTable<BxPPSDataSet.ReasonCodesDataTable>(filter, orderBy);

                            if (type == BxNavigationType.Next)
                                resultType = BxNavigationResultType.AtFirst;
                            else
                                resultType = BxNavigationResultType.AtLast;
                        }
                        else
                        {
                            resultType = BxNavigationResultType.None;
                        }

                        tx.Commit();

                        if (dt.Count > 0)
                            return dt[0].Code;
                        else
                            return null;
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
        /// Searches reason codes by exact code and/or exact name. Each non-empty argument adds an
        /// equality test, joined by AND. With both empty the filter stays null and every reason
        /// code is returned, ordered by code.
        /// </summary>
        public virtual BxPPSDataSet.ReasonCodesDataTable ReasonCodesSearch(BxDBConnectionParams session, string code, string name)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        string filter = null;
                        string orderBy = BxPPSDataSet.Me.ReasonCodes.CodeColumn.ColumnName;
                        if (!BxCoreUtility.IsEmpty(code))
                            filter = ClauseEQ(BxPPSDataSet.Me.ReasonCodes.CodeColumn, code);

                        if (!BxCoreUtility.IsEmpty(name))
                        {
                            // When only a name is given, the filter is started as an empty string
                            // before the name clause is appended.
                            if (!BxCoreUtility.IsEmpty(filter))
                                filter += " AND ";
                            else
                                filter = "";

                            filter += ClauseEQ(BxPPSDataSet.Me.ReasonCodes.NameColumn, name);
                        }

                        BxPPSDataSet.ReasonCodesDataTable dt = tx.QueryDataTable<BxPPSDataSet.ReasonCodesDataTable>(filter, orderBy);

                        tx.Commit();

                        return dt;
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
        /// Returns the allocations referenced by the given capacity segments, fetched in a single
        /// IN query on their codes. No type filter is applied to the rows returned. With no
        /// segments, a new empty table is returned without querying.
        /// </summary>
        public virtual BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationsQueryForSegments_WorkCenterOrUnavailable(BxDBConnectionParams session, BxPPSDataSet.ResourceCapacitySegmentDataTable segments)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        BxPPSDataSet.ResourceAllocationDataTable allocations = BxPPSDataSet.Me.NewResourceAllocationDataTable();
                        List<string> allocationCodes = new List<string>();
                        foreach (BxPPSDataSet.ResourceCapacitySegmentRow segment in segments)
                        {
                            // Codes are deduplicated so each allocation appears once in the IN
                            // list, even when many segments point to it.
                            if (!allocationCodes.Contains(segment.ResourceAllocationCode))
                                allocationCodes.Add(segment.ResourceAllocationCode);
                        }
                        if (allocationCodes.Count > 0)
                        {
                            string filter = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ResourceAllocation.CodeColumn, allocationCodes);

                            allocations = tx.QueryDataTable<BxPPSDataSet.ResourceAllocationDataTable>(filter);
                        }

                        tx.Commit();

                        return allocations;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }
    }
}
