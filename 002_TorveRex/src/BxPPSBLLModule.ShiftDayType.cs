/*
 * Saves a shift day type together with its shifts in one transaction, and navigates between shift
 * day types by code. The update writes the master table, then the optional deletions, then the
 * shift additions and changes. If any step fails, the rollback undoes the steps already done.
 * Navigation builds a filter from the current code and an ordering. When no neighbour exists, it
 * re-runs the query without a filter.
 */
using System;
using BxPPSDataSets;
using BxDALInterfaces;
using BxLibCore;
using BxPPS_DAL;
using BxPPSDALModules;
using BxPPS_BLL;

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {
        public virtual void ShiftDayTypeUpdate(BxDBConnectionParams session,
            BxPPSDataSet.ShiftDayTypeDataTable masterTable,
            BxPPSDataSet.ShiftDataTable shiftsToAddOrUpdate,
            BxPPSDataSet.ShiftDataTable shiftsToDelete)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = this.StartADONETTransaction(dal, session))
            {
                try
                {
                    tx.UpdateUserTable<BxPPSDataSet.ShiftDayTypeDataTable>(masterTable);
                    // shiftsToDelete may be null when no shifts are removed. shiftsToAddOrUpdate
                    // is passed on without such a check.
                    if (shiftsToDelete != null)
                        tx.DeleteUserTable<BxPPSDataSet.ShiftDataTable>(shiftsToDelete);

                    tx.UpdateUserTable<BxPPSDataSet.ShiftDataTable>(shiftsToAddOrUpdate);

                    tx.Commit();
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }

            }
        }

        public virtual string ShiftDayTypeNavigate(BxDBConnectionParams session,
            BxNavigationType type,
            object pkValue, out BxNavigationResultType resultType)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    string filter = null;
                    string orderBy = BxModuleBase.QDBColumnName(BxPPSDataSet.Me.ShiftDayType.CodeColumn);
                    // Next filters code > pkValue in ascending order, and Previous filters code <
                    // pkValue in descending order. LastPosition uses no filter and descending
                    // order. Any other type gets the lowest code.
                    switch (type)
                    {
                        case BxNavigationType.Next:
                            filter = BxModuleBase.ClauseGT(BxPPSDataSet.Me.ShiftDayType.CodeColumn, pkValue);
                            break;

                        case BxNavigationType.Previous:
                            filter = BxModuleBase.ClauseLT(BxPPSDataSet.Me.ShiftDayType.CodeColumn, pkValue);
                            orderBy += " DESC";
                            break;

                        case BxNavigationType.LastPosition:
                            orderBy += " DESC";
                            break;
                    }

                    BxPPSDataSet.ShiftDayTypeDataTable dt = tx.QueryDataTable<BxPPSDataSet.ShiftDayTypeDataTable>(filter, orderBy);
                    // When nothing lies past pkValue, the query repeats without a filter. It wraps
                    // to the first code for Next, or to the last code for Previous and
                    // LastPosition. resultType reports the wrap, and non-Next types also get
                    // HitBOF.
                    if (dt == null || dt.Count == 0)
                    {
                        filter = null;
                        dt = tx.QueryDataTable<BxPPSDataSet.ShiftDayTypeDataTable>(filter, orderBy);
                        resultType = type == BxNavigationType.Next ? BxNavigationResultType.HitEOF : BxNavigationResultType.HitBOF;
                    }
                    else
                        resultType = BxNavigationResultType.Ok;

                    tx.Commit();

                    // The first row is the neighbour. Null is returned when the final query finds
                    // no shift day types.
                    return dt.Count > 0 ? dt[0].Code : null;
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
