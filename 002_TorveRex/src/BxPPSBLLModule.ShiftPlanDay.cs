/*
 * Provides public entry points for shift plan days. They query several plans over several years or
 * one plan for a year or date range, update days, add days with codes from a sequence, and check
 * whether a plan has any days in a year. Each opens its own DAL module and transaction, read-only
 * for queries. Each commits on success, and on failure rolls back and rethrows with the original
 * exception as the inner one. The single-plan query hands its filter building to
 * ShiftPlanDayQueryForYearInner, and the year check uses that query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BxDALInterfaces;
using BxPPSDataSets;
using BxPPSLocalization;
using BxLibCore;
using BxPPS_DAL;
using BxPPS_BLL;


namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {
        /// <summary>
        /// An empty shiftPlans list returns a new empty table without querying the database.
        /// Otherwise the result holds each day whose plan is in shiftPlans and whose date falls in
        /// one of the years, in date order.
        /// </summary>
        public BxPPSDataSet.ShiftPlanDayDataTable ShiftPlanDayQueryForYears(List<string> shiftPlans, List<int> years, BxDBConnectionParams session)
        {
            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxDALInterfaces.BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    BxPPSDataSet.ShiftPlanDayDataTable table = null;
                    if (shiftPlans.Count > 0)
                    {
                        // erstmal das Jahr in einem string
                        string strYears = "";
                        // Builds the comma-separated year list for the SQL IN clause. Each year
                        // goes through IntToSQLString, and every entry after the first gets a ", "
                        // before it, so three years give three entries and two separators.
                        foreach (int year in years)
                        {
                            if (strYears != "")
                                strYears += ", ";

                            strYears += BxLibCore.BxCoreUtility.IntToSQLString(year);
                        }
                        

                        // jetzt geht es los
                        string orderBy = BxLibCore.BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ShiftPlanDay.DateColumn);
                        string filter = BxDALInterfaces.BxModuleBase.ClauseIN(BxPPSDataSet.Me.ShiftPlanDay.ShiftPlanColumn, shiftPlans) + " AND year(" + BxDALInterfaces.BxModuleBase.QDBColumnName(BxPPSDataSet.Me.ShiftPlanDay.DateColumn) + ") IN (" + strYears + ") ";
                        table = tx.QueryDataTable<BxPPSDataSet.ShiftPlanDayDataTable>(filter, orderBy);
                    }
                    else
                        table = BxPPSDataSet.Me.NewShiftPlanDayDataTable();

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

        /// <summary>
        /// Runs the helper inside a read-only transaction. Unless both dates are given, the year
        /// alone selects the days.
        /// </summary>
        public BxPPSDataSet.ShiftPlanDayDataTable ShiftPlanDayQueryForYear(BxDBConnectionParams session, string shiftPlan, int year, DateTime? dateFrom = null, DateTime? dateTo = null)
        {
            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxDALInterfaces.BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
            {

                try
                {
                    BxPPSDataSet.ShiftPlanDayDataTable table = ShiftPlanDayQueryForYearInner(dal, tx, shiftPlan, year, dateFrom, dateTo);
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

        public void ShiftPlanDayUpdate(BxPPSDataSet.ShiftPlanDayDataTable shiftPlanDayTable, BxDBConnectionParams session)
        {
            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxDALInterfaces.BxIADONETTransaction tx = this.StartADONETTransaction(dal, session))
            {
                try
                {
                    tx.UpdateUserTable<BxPPSDataSet.ShiftPlanDayDataTable>(shiftPlanDayTable);
                    tx.Commit();
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Assigns codes before saving. GetBlock is asked for as many sequence values as there are
        /// rows and returns the first one in value. Each row then takes the current value as both
        /// Code and Name, and the value is advanced. With three rows, the rows get the block's
        /// first, second and third values in row order.
        /// </summary>
        public void ShiftPlanDayAdd(BxPPSDataSet.ShiftPlanDayDataTable shiftPlanDayTable, BxDBConnectionParams session)
        {
            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxDALInterfaces.BxIADONETTransaction tx = this.StartADONETTransaction(dal, session))
            {
                try
                {
                    string value;
                    string token;

                    BxISequenceService sequenceService = BxPPS_BLLModulesManager.Get(session).GetSequenceService();
                    sequenceService.GetBlock(shiftPlanDayTable.Count, out value, out token);
                    foreach (BxPPSDataSet.ShiftPlanDayRow row in shiftPlanDayTable.Rows)
                    {
                        row.Code = row.Name = value;

                        sequenceService.IncrementSequence(ref value);
                    }

                    tx.UpdateUserTable<BxPPSDataSet.ShiftPlanDayDataTable>(shiftPlanDayTable);

                    tx.Commit();
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Returns true when the plan has at least one day in the year. It runs a full
        /// ShiftPlanDayQueryForYear in its own read-only transaction and only checks the row count.
        /// </summary>
        public bool ShiftPlanDay_IsYearDefined(string shiftPlan, int year, BxDBConnectionParams session)
        {
            BxPPSDataSet.ShiftPlanDayDataTable table = this.ShiftPlanDayQueryForYear(session, shiftPlan, year);
            if (table.Count > 0)
                return true;

            return false;
        }
    }
}
