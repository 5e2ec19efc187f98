/*
 * Business-layer queries and updates for shift plans, resources by shift, shift day types, item
 * groups, price lists, bill-of-material lines and order recommendations. Almost every public
 * method follows the same cycle: fetch the DAL module for the session, open a transaction
 * (read-only unless it writes), run one or more queries, commit and return the result. On failure,
 * the transaction is rolled back and a new exception with the same message wraps the original. The
 * static *Inner and *_InTX helpers take the caller's open transaction and neither commit nor roll
 * back, so they can be reused inside other transactions. Batch insertion of order recommendations
 * drains the passed table in chunks through a helper.
 */
#region using directives

using System;
using System.Data;
using System.Collections.Generic;

using BxLibCore;
using BxDALInterfaces;
using BxDALforADONET;

using BxLib;
using BxPPSDataSets;
using BxPPS_DAL;
using BxPPSDALModules;

using BxPPSLocalization;

using BxPPS_BLL;

#endregion

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {
        /// <summary>
        /// Finds the single shift plan whose name equals the argument, or returns null when none
        /// matches.
        /// </summary>
        public virtual BxPPSDataSet.ShiftPlanRow ShiftPlanGetByName(BxDBConnectionParams session, string name)
        {
            using (BxPPSDALModule pdalmodule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(pdalmodule, session))
                {
                    try
                    {
                        // The same filter string is reused in the error text, so a duplicate
                        // report shows exactly what was searched for.
                        string filter = ClauseEQ(BxPPSDataSet.Me.ShiftPlan.NameColumn, name);
                        BxPPSDataSet.ShiftPlanDataTable dt = tx.QueryDataTable<BxPPSDataSet.ShiftPlanDataTable>(filter, null);
                        // This exception is raised inside the try, so it is caught below, rolled
                        // back and rewrapped like any database failure.
                        if (dt.Count > 1)
                            throw new Exception(L.MoreThanOneShiftPlanFoundByFilterFormat(filter));
                        tx.Commit();
                        return dt.Count == 0 ? null : dt[0];
                    }
                    catch (Exception E)
                    {
                        // Rolling back here also covers errors raised by the method's own checks;
                        // the rethrow keeps the message and keeps the original as the inner
                        // exception.
                        tx.Rollback();
                        throw new Exception(E.Message, E);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a one-column table listing each distinct calendar year in which the given shift
        /// plan has days, in ascending order.
        /// </summary>
        public virtual DataTable ShiftPlanYearQuery(BxDBConnectionParams session, string planCode)
        {
            using (BxPPSDALModule pdalmodule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(pdalmodule, session))
                {
                    try
                    {
                        DataTable res = new DataTable();
                        // The result column is declared as string, so the adapter stores the
                        // numeric YEAR() output as text; callers compare against strings such as
                        // the year's four digits.
                        res.Columns.Add("Year", typeof(string));

                        // Table and column names are quoted by QDBTableName/QDBColumnName, and the
                        // plan code goes through ToSQLString before being placed into the
                        // statement.
                        string sql = @"SELECT DISTINCT YEAR({0}) Year FROM {1} WHERE {2} = {3} order by Year";
                        sql = string.Format(sql,
                            QDBColumnName(BxPPSDataSet.Me.ShiftPlanDay.DateColumn),
                            QDBTableName(BxPPSDataSet.Me.ShiftPlanDay),
                            QDBColumnName(BxPPSDataSet.Me.ShiftPlanDay.ShiftPlanColumn),
                            ToSQLString(planCode));
                        // The adapter runs the SQL on the open transaction and fills the prepared
                        // table in place, so res holds the rows once Fill returns.
                        BxDataTableAdapter adapter = new BxDataTableAdapter((BxADONETTransaction)tx, res, sql, null, null, 0);
                        adapter.Fill();

                        tx.Commit();
                        return res;
                    }
                    catch (Exception E)
                    {
                        tx.Rollback();
                        throw new Exception(E.Message, E);
                    }
                }
            }
        }

        /// <summary>
        /// Passes the caller's filter unchanged to the typed query, so its syntax must match what
        /// QueryDataTable expects for the ShiftPlan table.
        /// </summary>
        public virtual BxPPSDataSet.ShiftPlanDataTable ShiftPlanQuery(BxDBConnectionParams session
            , string filter)
        {
            using (BxPPSDALModule pdalmodule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(pdalmodule, session))
                {
                    try
                    {
                        BxPPSDataSet.ShiftPlanDataTable dt = tx.QueryDataTable<BxPPSDataSet.ShiftPlanDataTable>(filter, null);
                        tx.Commit();
                        return dt;
                    }
                    catch (Exception E)
                    {
                        tx.Rollback();
                        throw new Exception(E.Message, E);
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as ShiftPlanQuery, but it reads bin locations using the caller's filter.
        /// </summary>
        public virtual BxPPSDataSet.BinLocationsDataTable BinLocationsQuery(BxDBConnectionParams session
            , string filter)
        {
            using (BxPPSDALModule pdalmodule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(pdalmodule, session))
                {
                    try
                    {
                        BxPPSDataSet.BinLocationsDataTable dt = tx.QueryDataTable<BxPPSDataSet.BinLocationsDataTable>(filter, null);
                        tx.Commit();
                        return dt;
                    }
                    catch (Exception E)
                    {
                        tx.Rollback();
                        throw new Exception(E.Message, E);
                    }
                }
            }
        }

        /// <summary>
        /// Queries the resources of the specified type that at dateFrom have the specified shift day type. It considers the resource's shift plan in dateFrom.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="shiftDayTypeCode"></param>
        /// <param name="dateFrom"></param>
        /// <param name="resourceType"></param>
        /// <returns></returns>
        public virtual List<string> ResourcesQueryByShiftDayTypeAndDateFrom(BxDBConnectionParams session
            , string shiftDayTypeCode, DateTime dateFrom, BxPPSDataSet.VVOperationResourceTypeEnum resourceType)
        {
            // A read-only transaction is enough because this method only selects.
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        List<string> resCodes = new List<string>();

                        BxPPSDataSet.IResourceDataTable resTable;
                        // Picks the resource table whose code and shift model columns build the
                        // query; only the four listed resource types are supported, and any other
                        // value throws before SQL is run.
                        switch (resourceType)
                        {
                            case BxPPSDataSet.VVOperationResourceTypeEnum.WORK_CENTER:
                                resTable = BxPPSDataSet.Me.NewWorkCenterDataTable();
                                break;
                            case BxPPSDataSet.VVOperationResourceTypeEnum.EMPLOYEE:
                                resTable = BxPPSDataSet.Me.NewEmpResourceDataTable();
                                break;
                            case BxPPSDataSet.VVOperationResourceTypeEnum.TOOL:
                                resTable = BxPPSDataSet.Me.NewToolDataTable();
                                break;
                            case BxPPSDataSet.VVOperationResourceTypeEnum.CONSTRAINT:
                                resTable = BxPPSDataSet.Me.NewConstraintDataTable();
                                break;
                            default:
                                throw new Exception(C.ExceptionUnhandledResourceType(resourceType.ToString()));
                        }
                        // Joins the resource table to ShiftPlanDay on the resource's shift model
                        // equal to the day's shift plan, then keeps only days of the given type
                        // whose date equals dateFrom exactly. Example: a work center on plan P is
                        // returned if P has a day on dateFrom with that day type.
                        string filter = 
                            "SELECT DISTINCT " + QDBColumnName(resTable.CodeColumn) + " as ResCode "
                            + "FROM " + QDBTableName((DataTable)resTable) + ", " + QDBTableName(BxPPSDataSet.Me.ShiftPlanDay) + " "
                            + "WHERE " + ClauseEQ(resTable.ShiftModelColumn, BxPPSDataSet.Me.ShiftPlanDay.ShiftPlanColumn) + " "
                            + "AND " + ClauseEQ(BxPPSDataSet.Me.ShiftPlanDay.ShiftDayTypeColumn, shiftDayTypeCode) + " "
                            + "AND " + ClauseEQ(BxPPSDataSet.Me.ShiftPlanDay.DateColumn, dateFrom);
                        using (TxISQLRecordset rs = tx.GetRecordset(filter))
                        {
                            // Codes are added in the order the recordset returns them; the
                            // Contains check drops repeats even though the SELECT is already
                            // DISTINCT.
                            while (!rs.EoF)
                            {
                                string resourceCode = rs.GetFieldString("ResCode");
                                //iterate the recordset to populate the list
                                if (!resCodes.Contains(resourceCode))
                                    resCodes.Add(resourceCode);
                                rs.MoveNext();
                            }
                        }
                        tx.Commit();
                        return resCodes;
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
        /// Lists the codes of resources of the given type whose shift model column equals
        /// shiftPlanCode; unsupported types throw as in the date-based variant.
        /// </summary>
        public virtual List<string> ResourcesQueryByShiftModel(BxDBConnectionParams session
            , string shiftPlanCode, BxPPSDataSet.VVOperationResourceTypeEnum resourceType)
        {
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        List<string> resCodes = new List<string>();

                        BxPPSDataSet.IResourceDataTable resTable;
                        switch (resourceType)
                        {
                            case BxPPSDataSet.VVOperationResourceTypeEnum.WORK_CENTER:
                                resTable = BxPPSDataSet.Me.NewWorkCenterDataTable();
                                break;
                            case BxPPSDataSet.VVOperationResourceTypeEnum.EMPLOYEE:
                                resTable = BxPPSDataSet.Me.NewEmpResourceDataTable();
                                break;
                            case BxPPSDataSet.VVOperationResourceTypeEnum.TOOL:
                                resTable = BxPPSDataSet.Me.NewToolDataTable();
                                break;
                            case BxPPSDataSet.VVOperationResourceTypeEnum.CONSTRAINT:
                                resTable = BxPPSDataSet.Me.NewConstraintDataTable();
                                break;
                            default:
                                throw new Exception(C.ExceptionUnhandledResourceType(resourceType.ToString()));
                        }
                        // No join is needed here because the plan code is compared directly with
                        // the resource's own shift model column.
                        string filter =
                            "SELECT DISTINCT " + QDBColumnName(resTable.CodeColumn) + " as ResCode "
                            + "FROM " + QDBTableName((DataTable)resTable) + " "
                            + "WHERE " + ClauseEQ(resTable.ShiftModelColumn, shiftPlanCode);
                        using (TxISQLRecordset rs = tx.GetRecordset(filter))
                        {
                            while (!rs.EoF)
                            {
                                string resourceCode = rs.GetFieldString("ResCode");
                                //iterate the recordset to populate the list
                                if (!resCodes.Contains(resourceCode))
                                    resCodes.Add(resourceCode);
                                rs.MoveNext();
                            }
                        }
                        tx.Commit();
                        return resCodes;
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
        /// Deletes a shift day type and its shifts in one writable transaction, so either both
        /// deletes persist or neither does.
        /// </summary>
        public virtual void ShiftDayTypeRemove(BxDBConnectionParams session, string shiftDayTypeCode)
        {
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETTransaction(dalModule, session))
                {
                    try
                    {
                        // Shift rows that reference the day type are removed first, so no Shift
                        // row is left pointing at a day type that no longer exists.
                        string sql = string.Format("DELETE FROM {0} WHERE {1}", QDBTableName(BxPPSDataSet.Me.Shift),
                            ClauseEQ(BxPPSDataSet.Me.Shift.ShiftDayTypeColumn, shiftDayTypeCode));
                        new BxSqlCommand(sql, tx).ExecuteNonQuery();
                        // The day type itself is deleted by its code; if no row matches,
                        // ExecuteNonQuery just affects nothing and the commit still happens.
                        sql = string.Format("DELETE FROM {0} WHERE {1}", QDBTableName(BxPPSDataSet.Me.ShiftDayType),
                            ClauseEQ(BxPPSDataSet.Me.ShiftDayType.CodeColumn, shiftDayTypeCode));
                        new BxSqlCommand(sql, tx).ExecuteNonQuery();
                        tx.Commit();
                    }
                    catch (Exception E)
                    {
                        tx.Rollback();
                        throw new Exception(E.Message, E);
                    }
                }
            }
        }

        /// <summary>
        /// Delegates the whole list building to the DAL module; withEmpty is passed through
        /// unchanged.
        /// </summary>
        public virtual BxValidValues PriceListsQueryAsValidValues(BxDBConnectionParams session, bool withEmpty)
        {
            using (BxPPSDALModule pdalmodule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(pdalmodule, session))
                {
                    try
                    {
                        BxValidValues vv = pdalmodule.PriceListsQueryAsValidValues(tx, withEmpty);
                        tx.Commit();
                        return vv;
                    }
                    catch (Exception E)
                    {
                        tx.Rollback();
                        throw new Exception(E.Message, E);
                    }
                }
            }
        }

        /// <summary>
        /// Queries the ItemGroup Row for the number provided
        /// </summary>
        /// <param name="session"></param>
        /// <param name="number"></param>
        /// <returns></returns>
        public virtual BxPPSDataSet.ItemGroupRow ItemGroupGetByNumber(BxDBConnectionParams session
            , int number)
        {
            using (BxPPSDALModule pdalmodule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(pdalmodule, session))
                {
                    try
                    {
                        // Uses the static helper so the same lookup can run inside other
                        // transactions; here it is wrapped in its own read-only one.
                        BxPPSDataSet.ItemGroupRow igr = ItemGroupGetByNumberInner(number, tx);
                        tx.Commit();
                        return igr;
                    }
                    catch (Exception E)
                    {
                        tx.Rollback();
                        throw new Exception(E.Message, E);
                    }
                }
            }
        }

        /// <summary>
        /// Runs inside the caller's transaction and does not commit; it returns the first row whose
        /// NumberSBO equals number, or null when the query yields nothing.
        /// </summary>
        public static BxPPSDataSet.ItemGroupRow ItemGroupGetByNumberInner(int number, BxIDALTransaction tx)
        {
            BxPPSDataSet.ItemGroupDataTable igt
                = tx.QueryDataTable<BxPPSDataSet.ItemGroupDataTable>
                (ClauseEQ(BxPPSDataSet.Me.ItemGroup.NumberSBOColumn, number), null);
            if (igt != null && igt.Count > 0)
            {
                return igt[0];
            }
            return null;
        }

        /// <summary>
        /// Returns true only when OITB holds a row whose group name equals name and the fetched
        /// group name is not empty.
        /// </summary>
        public virtual bool ItemGroupOperationExists(BxDBConnectionParams session
            , string name)
        {
            using (BxPPSDALModule pdalmodule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(pdalmodule, session))
                {
                    try
                    {
                        bool returnValue = true;
                        string GroupName = DBColumnName(BxPPSDataSet.Me.ItemGroup.GroupNameSBOColumn);
                        // The table name OITB is written literally and the column name comes from
                        // DBColumnName, while the compared value goes through ToSQLString.
                        string filter = "SELECT " + GroupName + " FROM OITB WHERE " + GroupName + " = " + ToSQLString(name);
                        using (TxISQLRecordset rs = tx.GetRecordset(filter))
                        {
                            // An empty recordset and an empty group name both count as not
                            // existing.
                            if (rs.EoF || IsEmpty(rs.GetFieldString(GroupName)))
                            {
                                returnValue = false;
                            }
                        }
                        tx.Commit();
                        return returnValue;
                    }
                    catch (Exception E)
                    {
                        tx.Rollback();
                        throw new Exception(E.Message, E);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the item group number for the name, or -1 when there is no match or more than
        /// one, because the helper is called with throwExceptionOnError false.
        /// </summary>
        public virtual int ItemGroupCodeGetByName(BxDBConnectionParams session, string name)
        {
            using (BxPPSDALModule pdalmodule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(pdalmodule, session))
                {
                    try
                    {
                        // Runs the lookup in this method's own read-only transaction.
                        int res = ItemGroupCodeGetByName_InTX(name, tx, false);
                        tx.Commit();
                        return res;
                    }
                    catch (Exception E)
                    {
                        tx.Rollback();
                        throw new Exception(E.Message, E);
                    }
                }
            }
        }

        /// <summary>
        /// Works in the caller's transaction without committing; -1 is the result for any count
        /// other than one unless throwExceptionOnError is set.
        /// </summary>
        public static int ItemGroupCodeGetByName_InTX(string name, BxIADONETTransaction tx, bool throwExceptionOnError)
        {
            int returnValue = -1;
            BxPPSDataSet.ItemGroupDataTable TI = tx.QueryDataTable<BxPPSDataSet.ItemGroupDataTable>
                (ClauseEQ(BxPPSDataSet.Me.ItemGroup.GroupNameSBOColumn, name), null);
            // Only an exact single match yields a number. Example: two groups sharing the name
            // give -1, or throw when throwExceptionOnError is true.
            if (TI.Count == 1)
                returnValue = TI[0].NumberSBO;
            else if (throwExceptionOnError)
            {
                if (TI.Count > 1)
                    throw new Exception("There are more ItemGroups for the GroupName: "
                        + name);
                if (TI.Count == 0)
                    throw new Exception("There is no ItemGroup for the GroupName: "
                        + name);
            }
            return returnValue;
        }

        /// <summary>
        /// Writes go through an SBO DI transaction rather than ADO.NET.
        /// </summary>
        public virtual void ItemGroupUpdateForOperation(BxDBConnectionParams session, string operationCode, string operationGroupName)
        {
            using (BxPPSDALModule pdalmodule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxISBODITransaction tx = StartSBODITransaction(pdalmodule, session, false))
                {
                    try
                    {
                        // The group number is looked up by ItemGroupCodeGetByName in a separate
                        // read-only transaction opened on the same session; a missing or ambiguous
                        // group name passes -1 on to ItemUpdateOperationGroupName.
                        pdalmodule.ItemUpdateOperationGroupName(tx, operationCode
                            , ItemGroupCodeGetByName(session, operationGroupName));
                        tx.Commit();
                    }
                    catch (Exception E)
                    {
                        tx.Rollback();
                        throw new Exception(E.Message, E);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a number-to-name list of every item group, sorted by group name in the query.
        /// </summary>
        public virtual BxValidValues ItemGroupQueryAsValidValues(BxDBConnectionParams session, bool withEmpty)
        {
            using (BxPPSDALModule pdalmodule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(pdalmodule, session))
                {
                    try
                    {
                        // A null filter selects all item groups; the second argument orders them
                        // by the group name column.
                        BxPPSDataSet.ItemGroupDataTable igt = tx.QueryDataTable<BxPPSDataSet.ItemGroupDataTable>
                            (null, DBColumnName(BxPPSDataSet.Me.ItemGroup.GroupNameSBOColumn));
                        tx.Commit();

                        // The numeric comparer makes the list compare keys as numbers rather than
                        // text.
                        BxValidValues vv = new BxValidValues(new BxValidValues.NumericComparer());
                        // The optional blank entry uses key 0 and is added before the real groups.
                        if (withEmpty)
                            vv.Add(0, "");
                        foreach (BxPPSDataSet.ItemGroupRow Row in igt)
                        {
                            vv.Add(Row.NumberSBO, Row.GroupNameSBO);
                        }

                        return vv;
                    }
                    catch (Exception E)
                    {
                        tx.Rollback();
                        throw new Exception(E.Message, E);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the price list row by number. From SBO version 7 on, it also fills rounding rule,
        /// round format and primary currency from OPLN.
        /// </summary>
        public virtual BxPPSDataSet.PriceListRow PriceListGetByNumber(BxDBConnectionParams session, int priceListNumber)
        {
            using (BxPPSDALModule pdalmodule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(pdalmodule, session))
                {
                    try
                    {
                        BxPPSDataSet.PriceListRow priceListRow = null;
                        BxPPSDataSet.PriceListDataTable priceListTable = tx.QueryDataTable<BxPPSDataSet.PriceListDataTable>(ClauseEQ(BxPPSDataSet.Me.PriceList.PriceListNoSBOColumn, priceListNumber), null);
                        // When no row matches, priceListRow stays null and the OPLN read is
                        // skipped, so null is returned.
                        if (priceListTable != null && priceListTable.Count > 0)
                        {
                            priceListRow = priceListTable[0];
                            // Older SBO versions return the row without the extra rounding fields.
                            if (session.SBOVersion >= BxSBOVersion.VERSION_7)
                            {
                                using (TxISQLRecordset tmpRs = tx.GetRecordset("select RoundRule, RndFrmtInt, RndFrmtDec, PrimCurr from OPLN where ListNum = " + ToSQLString(priceListNumber)))
                                {
                                    if (!tmpRs.EoF)
                                    {
                                        // The rounding rule text from OPLN is turned into the
                                        // dataset's enum by VVRoundingRule.ToEnum.
                                        priceListRow.RoundingRule = BxPPSDataSet.VVRoundingRule.ToEnum(tmpRs.GetFieldString("RoundRule"));
                                        String tmpFieldValue = tmpRs.GetFieldString("RndFrmtInt");
                                        if (!IsEmpty(tmpFieldValue))
                                        {
                                            decimal frmtInt = decimal.Parse(tmpFieldValue);
                                            // The integer part is added to the RoundFormat the row
                                            // already holds, not assigned.
                                            priceListRow.RoundFormat += frmtInt;
                                        }
                                        tmpFieldValue = tmpRs.GetFieldString("RndFrmtDec");
                                        if (!IsEmpty(tmpFieldValue))
                                        {
                                            decimal frmtDec = decimal.Parse(tmpFieldValue);
                                            // RndFrmtDec holds the decimal digits as an integer;
                                            // divide by 10 to the power of its digit count to make
                                            // it a fraction. Example: 25 has 2 digits, so 25 / 100
                                            // = 0.25. A value of 0 makes Log10 return negative
                                            // infinity, so zero is given a digit count of 0.
                                            int decCount = frmtDec == 0 ? 0 : (int)Math.Floor(Math.Log10((double)frmtDec)) + 1;
                                            frmtDec /= (decimal)Math.Pow(10, decCount);
                                            // Together with the integer part, RoundFormat grows by
                                            // int + fraction. Example: RndFrmtInt 3 and RndFrmtDec
                                            // 25 add 3.25.
                                            priceListRow.RoundFormat += frmtDec;
                                        }

                                        // Set only when OPLN returned a row; otherwise the row
                                        // keeps its primary currency as loaded.
                                        priceListRow.PrimaryCurrency = tmpRs.GetFieldString("PrimCurr");
                                    }
                                }
                            }
                        }
                        tx.Commit();
                        return priceListRow;
                    }
                    catch (Exception E)
                    {
                        tx.Rollback();
                        throw new Exception(E.Message, E);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first price list whose name matches, or null; the commit comes before the
        /// result check because nothing after it touches the database.
        /// </summary>
        public virtual BxPPSDataSet.PriceListRow PriceListGetByName(BxDBConnectionParams session, string priceListName)
        {
            using (BxPPSDALModule pdalmodule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(pdalmodule, session))
                {
                    try
                    {
                        BxPPSDataSet.PriceListDataTable priceListTable = tx.QueryDataTable<BxPPSDataSet.PriceListDataTable>
                            (ClauseEQ(BxPPSDataSet.Me.PriceList.PriceListNameSBOColumn, priceListName), null);
                        tx.Commit();

                        if (priceListTable != null && priceListTable.Count > 0)
                            return priceListTable[0];

                        return null;
                    }
                    catch (Exception E)
                    {
                        tx.Rollback();
                        throw new Exception(E.Message, E);
                    }
                }
            }
        }

        /// <summary>
        /// Returns every price list whose base list is basePriceListNumber, leaving out the list
        /// numbered basePriceListNumber itself, ordered by price list number.
        /// </summary>
        public virtual BxPPSDataSet.PriceListDataTable PriceListQueryByBasePriceList(BxDBConnectionParams session, int basePriceListNumber)
        {
            using (BxPPSDALModule pdalmodule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(pdalmodule, session))
                {
                    try
                    {
                        // The NE clause keeps a list whose base is its own number from appearing
                        // among its dependants.
                        BxPPSDataSet.PriceListDataTable priceListTable = tx.QueryDataTable<BxPPSDataSet.PriceListDataTable>
                            (ClauseEQ(BxPPSDataSet.Me.PriceList.BasePriceListSBOColumn, basePriceListNumber) +
                                " AND " + ClauseNE(BxPPSDataSet.Me.PriceList.PriceListNoSBOColumn, basePriceListNumber),
                                DBColumnName(BxPPSDataSet.Me.PriceList.PriceListNoSBOColumn));
                        tx.Commit();

                        return priceListTable;
                    }
                    catch (Exception E)
                    {
                        tx.Rollback();
                        throw new Exception(E.Message, E);
                    }
                }
            }
        }

        #region BoM OrderItems

        /// <summary>
        /// Loads in the bomLines' Operations
        /// </summary>
        /// <param name="session"></param>
        /// <param name="bomLines"></param>
        /// <param name="prodOrderMainItemCode"></param>
        public void BoMLinesLoadOperationsConsiderPhantom(BxDBConnectionParams session,
            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTrees_LinesObjectList bomLines
            , string prodOrderMainItemCode)
        {
            // The unit conversion module is fetched once and reused for every line's job time.
            BxUnitConversionModule bxUnitConvmodule = BxPPS_BLL.BxPPS_BLLModulesManager
                .Get(session).GetUnitConversionModule();

            using (BxPPSDALModule pdalmodule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(pdalmodule, session))
                {
                    foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTrees_LinesObjectRow Row in bomLines)
                    {
                        // Loads each line's operation in the shared read-only transaction; this
                        // method has no try/catch, so errors propagate unwrapped and the
                        // transaction is disposed without a commit.
                        Row.Operation = ProductTreeOperationGetByCodeInner(Row.BxID, true, true, pdalmodule, tx);
                        if (Row.Operation != null)
                        {
                            // An operation whose main product differs from the production order's
                            // main item is reassigned to that item, and its job time is
                            // recalculated.
                            if (Row.Operation.MainProductCode != prodOrderMainItemCode)
                            {
                                BxPPSDataSet.ItemsRow ir = ItemsGetByItemCode(session, Row.ItemCodeSBO);
                                Row.Operation.MainProductCode = prodOrderMainItemCode;
                                // The item row is fetched by ItemsGetByItemCode through the
                                // session, outside this transaction. Job time is the line quantity
                                // converted to base time in the item's inventory unit, multiplied
                                // by TimeBase. Example: a converted value of 7200 with TimeBase
                                // 0.5 gives 3600.
                                Row.Operation.JobTimeInSeconds = bxUnitConvmodule.ConvertToBaseTime(Row.QuantitySBO, ir.InventoryUOMSBO) * Row.Operation.TimeBase;
                            }
                        }
                        // Every line ends up with the production order's main item as its parent,
                        // whether or not it has an operation.
                        if (Row.ParentItemSBO != prodOrderMainItemCode)
                        {
                            Row.ParentItemSBO = prodOrderMainItemCode;
                        }
                    }
                }
            }
        }
        #endregion

        #region OrderRecommendation
        /// <summary>
        /// Saves all pending changes of the table through UpdateUserTable in one writable
        /// transaction; a failure rolls back every change.
        /// </summary>
        public void OrderRecommendationTableUpdate(BxDBConnectionParams session, BxPPSDataSet.OrderRecommendationDataTable orderRecommendationTable)
        {
            using (BxPPSDALModule pdalmodule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETTransaction(pdalmodule, session))
                {
                    try
                    {
                        tx.UpdateUserTable(orderRecommendationTable);
                        tx.Commit();
                    }
                    catch (Exception E)
                    {
                        tx.Rollback();
                        throw new Exception(E.Message, E);
                    }
                }
            }
        }

        /// <summary>
        /// For each group of n orderRecommendationTable's Rows 
        /// - it performs Insert on the SAPBusinesssOneDataBase and 
        /// - removes the Row afterwards from the external Table
        /// until the Table is empty
        /// </summary>
        /// <param name="session"></param>
        /// <param name="orderRecommendationTable">to be processed</param>
        /// <param name="n">interval</param>
        public void OrderRecommendationTableInsertByIntervalN(BxDBConnectionParams session, BxPPSDataSet.OrderRecommendationDataTable orderRecommendationTable, int n)
        {
            // One buffer of size n is reused for all full batches and passed to the helper for
            // each one.
            BxPPSDataSet.OrderRecommendationRow[] rows = new BxPPSDataSet.OrderRecommendationRow[n];
            // The loop ends only because the helper removes processed rows from the table.
            // Example: 25 rows with n = 10 go 25, 15, then 5 is left for the final batch.
            while (orderRecommendationTable.Count > n)
            {
                //intervalo "Principal"
                InsertRecommendationsAndDeleteTempTableRowsByIntervalN(session, orderRecommendationTable, n, rows);
            }
            //Resto final
            int resto = orderRecommendationTable.Count;
            // A table with exactly n rows skips the loop and is handled here as a single final
            // batch. The buffer is reallocated to the remainder size so the helper receives an
            // array matching the rows left.
            if (resto > 0)
            {
                //intervalo Final
                rows = new BxPPSDataSet.OrderRecommendationRow[resto];
                InsertRecommendationsAndDeleteTempTableRowsByIntervalN(session, orderRecommendationTable, resto, rows);
            }
        }
        #endregion

    }
}
