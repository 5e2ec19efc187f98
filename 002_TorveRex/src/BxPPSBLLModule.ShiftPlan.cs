/*
 * Reads a shift plan's days for a year or a date range, navigates between shift plans by code, and
 * saves a shift plan, optionally copying every day of another plan onto it. The private query
 * helper runs inside a transaction that its caller opened. The public methods each open their own
 * DAL module and transaction, commit on success, and roll back and rethrow on failure.
 */
using System;
using BxDALInterfaces;
using BxPPSDataSets;
using BxPPSLocalization;
using BxLibCore;
using BxPPS_DAL;
using BxPPS_BLL;
using BxPPSDALModules;

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {
        /// <summary>
        /// The date range is used only when both dateFrom and dateTo have values, and both bounds
        /// are inclusive. If either one is missing, the year filter applies instead, so a dateFrom
        /// on its own is ignored. Rows come back in ascending date order.
        /// </summary>
        private BxPPSDataSet.ShiftPlanDayDataTable ShiftPlanDayQueryForYearInner(BxPPSDALModule dal, BxIADONETTransaction tx, string shiftPlan, int year, DateTime? dateFrom = null, DateTime? dateTo = null)
        {
            string orderBy = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ShiftPlanDay.DateColumn);
            string filter = BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ShiftPlanDay.ShiftPlanColumn, shiftPlan);
            if (dateFrom.HasValue && dateTo.HasValue)
            {
                filter += " AND " + BxModuleBase.ClauseGE(BxPPSDataSet.Me.ShiftPlanDay.DateColumn, dateFrom);
                filter += " AND " + BxModuleBase.ClauseLE(BxPPSDataSet.Me.ShiftPlanDay.DateColumn, dateTo);
            }
            else
            {
                // year is an int, so it is appended to the SQL year() comparison as a plain
                // number.
                filter += " AND year(" + BxModuleBase.QDBColumnName(BxPPSDataSet.Me.ShiftPlanDay.DateColumn) + ") = " + year;
            }

            // jetzt geht es los
            BxPPSDataSet.ShiftPlanDayDataTable table = tx.QueryDataTable<BxPPSDataSet.ShiftPlanDayDataTable>(filter, orderBy);
            return table;
        }

        /// <summary>
        /// Applies the same navigation rules as ShiftDayTypeNavigate to shift plan codes: find the
        /// neighbour by code, retry without a filter to wrap around, and return null when the final
        /// query finds no plan.
        /// </summary>
        public virtual string ShiftPlanNavigate(BxDBConnectionParams session, BxNavigationType type, object pkValue, out BxNavigationResultType resultType)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    string filter = null;
                    string orderBy = BxModuleBase.QDBColumnName(BxPPSDataSet.Me.ShiftPlan.CodeColumn);
                    switch (type)
                    {
                        case BxNavigationType.Next:
                            filter = BxModuleBase.ClauseGT(BxPPSDataSet.Me.ShiftPlan.CodeColumn, pkValue);
                            break;

                        case BxNavigationType.Previous:
                            filter = BxModuleBase.ClauseLT(BxPPSDataSet.Me.ShiftPlan.CodeColumn, pkValue);
                            orderBy += " DESC";
                            break;

                        case BxNavigationType.LastPosition:
                            orderBy += " DESC";
                            break;
                    }

                    BxPPSDataSet.ShiftPlanDataTable dt = tx.QueryDataTable<BxPPSDataSet.ShiftPlanDataTable>(filter, orderBy);
                    if (dt == null || dt.Count == 0)
                    {
                        filter = null;
                        dt = tx.QueryDataTable<BxPPSDataSet.ShiftPlanDataTable>(filter, orderBy);
                        resultType = type == BxNavigationType.Next ? BxNavigationResultType.HitEOF : BxNavigationResultType.HitBOF;
                    }
                    else
                        resultType = BxNavigationResultType.Ok;


                    tx.Commit();

                    return dt.Count > 0 ? dt[0].Code : null;
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Writes the plan table first. When duplicationCode is not empty, every day of the plan
        /// with that code is loaded and saved again as a day of the first plan in table, all in the
        /// same transaction. So table needs at least one row whenever a duplicationCode is given.
        /// </summary>
        public virtual void ShiftPlanAddOrUpdate(BxDBConnectionParams session, BxPPSDataSet.ShiftPlanDataTable table, string duplicationCode)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = this.StartADONETTransaction(dal, session))
            {
                try
                {
                    tx.UpdateUserTable<BxPPSDataSet.ShiftPlanDataTable>(table);

                    if (!BxCoreUtility.IsEmpty(duplicationCode))
                    {
                        // jetzt duplizieren
                        BxPPSDataSet.ShiftPlanDayDataTable shiftPlanDayTable = tx.QueryDataTable<BxPPSDataSet.ShiftPlanDayDataTable>(BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ShiftPlanDay.ShiftPlanColumn, duplicationCode));
                        // Each loaded day is reassigned in memory. It gets the target plan's code,
                        // a new code from GetNextSequenceNumber drawn within this transaction, and
                        // that code as its name. If the source plan has no days, the loop does
                        // nothing.
                        foreach (BxPPSDataSet.ShiftPlanDayRow row in shiftPlanDayTable.Rows)
                        {
                            row.ShiftPlan = ((BxPPSDataSet.ShiftPlanRow)table.Rows[0]).Code;
                            row.Code = this.GetNextSequenceNumber(tx).ToString();
                            row.Name = row.Code;
                            BxCoreUtility.SetRowStateAddedOrModified(row);
                        }

                        tx.UpdateUserTable<BxPPSDataSet.ShiftPlanDayDataTable>(shiftPlanDayTable);
                    }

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
}
