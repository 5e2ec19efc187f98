/*
 * Reads resource allocation rows for production scheduling through the data access module of a
 * session. Each method that takes a session opens that module, starts a read-only ADO.NET
 * transaction, runs a query and commits before returning. On any error it rolls back and rethrows
 * a new exception that keeps the message and carries the original as its inner exception. Where
 * clauses are built from the dataset's column metadata. A moment is split into a date column and
 * an hour-and-minute time column, and the private DateTimeCheck helpers combine the two. The chain
 * lookup fetches rows in SQL and then checks the time span in memory.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BxLibCore;
using BxDALInterfaces;
using BxPPSDataSets;
using BxPPS_DAL;
using BxPPSDALModules;

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {

        /// <summary>
        /// Wraps the inside-transaction variant in its own read-only transaction, so a caller that
        /// has no transaction can run the same query; the table it returns is passed back
        /// unchanged.
        /// </summary>
        public BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationGetByProdOrderDocEntryAfterOperation(BxDBConnectionParams session, int prodOrderDocEntry,
                                                                                                BxPPSDataSet.VVOperationResourceTypeEnum resourceType, string lastClosedOperationID)
        {
            using (BxPPSDALModule aDALModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
              using (BxIADONETTransaction aTX = StartADONETReadOnlyTransaction(aDALModule, session)) {
                try                        
                {
                    BxPPSDataSet.ResourceAllocationDataTable aTab = ResourceAllocationGetByProdOrderDocEntryAfterOperationInsideTransaction(prodOrderDocEntry, resourceType, lastClosedOperationID, aTX);

                    // Committing ends the read-only transaction on the success path; the catch
                    // block rolls it back, so either way it is closed before the using block
                    // disposes it.
                    aTX.Commit();
                    return aTab;
                }
                catch (Exception ex)
                {
                    aTX.Rollback();
                    throw new Exception(ex.Message, ex);
                }
             }
          }
        }


        /// <summary>
        /// Joins allocations to production order lines and keeps those of one production order; the
        /// caller owns tx, so nothing is committed or rolled back here.
        /// </summary>
        public BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationGetByProdOrderDocEntryAfterOperationInsideTransaction(int prodOrderDocEntry, BxPPSDataSet.VVOperationResourceTypeEnum resourceType, string lastClosedOperationID, BxIADONETTransaction tx)
        {
            // The first ClauseEQ compares two columns, tying each allocation to its operation
            // line. The resource type filter is added only when the type is not AllocationOnAll,
            // so AllocationOnAll returns allocations of every type.
            string aQuery = "SELECT " + BxCoreUtility.QDBTableName(BxPPSDataSets.BxPPSDataSet.Me.ResourceAllocation) + ".* " +
                            " FROM " + BxCoreUtility.QDBTableName(BxPPSDataSets.BxPPSDataSet.Me.ResourceAllocation) + ", " +
                            BxCoreUtility.QDBTableName(BxPPSDataSets.BxPPSDataSet.Me.ProductionOrders_Lines) + " WHERE " +
                            BxCoreUtility.ClauseEQ(BxPPSDataSets.BxPPSDataSet.Me.ResourceAllocation.ProductionOrderOperationIDColumn, BxPPSDataSets.BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn) +
                              " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSets.BxPPSDataSet.Me.ResourceAllocation.ProductionOrderDocEntryColumn, prodOrderDocEntry) +
                              ((resourceType != BxPPSDataSets.BxPPSDataSet.VVOperationResourceTypeEnum.AllocationOnAll) ? " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSets.BxPPSDataSet.Me.ResourceAllocation.ResourceTypeColumn, BxPPSDataSets.BxPPSDataSet.VVOperationResourceType.ToInt(resourceType)) : "");       
            
            // With a last closed operation given, only operations whose VisualOrderSBO is strictly
            // greater than that operation's are kept. For example, if the closed operation has
            // order 3, rows for orders 4 and 5 stay and the row for order 3 drops out; with an
            // empty ID, every operation of the order is returned.
            if (!BxCoreUtility.IsEmpty(lastClosedOperationID))
                aQuery = aQuery + " AND " + BxCoreUtility.QDBColumnName(BxPPSDataSets.BxPPSDataSet.Me.ProductionOrders_Lines.VisualOrderSBOColumn) + " >  (SELECT " + BxCoreUtility.QDBColumnName(BxPPSDataSets.BxPPSDataSet.Me.ProductionOrders_Lines.VisualOrderSBOColumn) + " FROM " + BxCoreUtility.QDBTableName(BxPPSDataSets.BxPPSDataSet.Me.ProductionOrders_Lines) +
                                            " WHERE " + BxCoreUtility.ClauseEQ(BxPPSDataSets.BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn, lastClosedOperationID) + ")";

            BxPPSDataSet.ResourceAllocationDataTable aTab = tx.QueryDataTable<BxPPSDataSet.ResourceAllocationDataTable>(aQuery);

            return aTab;
        }



        /// <summary>
        /// Returns the allocations of one resource type whose code is in resourceCodes and whose
        /// span overlaps the window, sorted by start date and then start time.
        /// </summary>
        public virtual  BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationsQueryByResourcesAndWithinDays(BxDBConnectionParams session, BxPPSDataSet.VVOperationResourceTypeEnum resourceType, List<string> resourceCodes, DateTime dateTimeFrom, DateTime dateTimeTo)
        {
            using (BxPPSDALModule aDALModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction aTX = StartADONETReadOnlyTransaction(aDALModule, session))
                {
                    try
                    {
                        // The shared table serves only as a source of column metadata for the
                        // clauses; the rows come back in the separate table that the query
                        // returns.
                        BxPPSDataSet.ResourceAllocationDataTable aTab = BxPPSDataSet.Me.ResourceAllocation;                        
                        string aWhereClause = "";
                        // The resource type decides which code column the list is matched against:
                        // constraint, employee, tool or work center.
                        switch (resourceType)
                        {
                            case BxPPSDataSets.BxPPSDataSet.VVOperationResourceTypeEnum.Constraint: aWhereClause = BxCoreUtility.ClauseIN<string>(aTab.ConstraintCodeColumn, resourceCodes);
                                break;
                            case BxPPSDataSets.BxPPSDataSet.VVOperationResourceTypeEnum.Employee: aWhereClause = BxCoreUtility.ClauseIN<string>(aTab.EmployeeResCodeColumn, resourceCodes);
                                break;
                            case BxPPSDataSets.BxPPSDataSet.VVOperationResourceTypeEnum.Tool: aWhereClause = BxCoreUtility.ClauseIN<string>(aTab.ToolCodeColumn, resourceCodes);
                                break;
                            case BxPPSDataSets.BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter: aWhereClause = BxCoreUtility.ClauseIN<string>(aTab.WorkCenterCodeColumn, resourceCodes);
                                break;
                        }
                        
                        aWhereClause += " AND ";
                        // Overlap test: the allocation starts at or before dateTimeTo and ends at
                        // or after dateTimeFrom. For a window from 08:00 to 12:00 on one day, an
                        // allocation from 11:30 to 14:00 that day passes (11:30 ≤ 12:00 and 14:00
                        // ≥ 08:00), and one ending exactly at 08:00 also passes, since both bounds
                        // are inclusive.
                        aWhereClause += "(" + DateTimeCheckLE(aTab.DateFromColumn, aTab.TimeFromColumn, dateTimeTo) + 
                                        " AND " + DateTimeCheckGE(aTab.DateToColumn, aTab.TimeToColumn, dateTimeFrom) + ") ";

                        // Rows come back sorted by start date and then start time, so allocations
                        // on the same day appear in time order.
                        string anOrderBy = BxCoreUtility.DBColumnName(BxPPSDataSets.BxPPSDataSet.Me.ResourceAllocation.DateFromColumn) + ", " + BxCoreUtility.DBColumnName(BxPPSDataSets.BxPPSDataSet.Me.ResourceAllocation.TimeFromColumn);
                        BxPPSDataSet.ResourceAllocationDataTable aResult = aDALModule.ResourceAllocationQuery(aTX, aWhereClause, anOrderBy);
                        aTX.Commit();
                        return aResult;                       
                    }
                    catch (Exception ex)
                    {
                        aTX.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }


        /// <summary>
        /// Single-code counterpart of the list query above: the code column is matched with
        /// equality, and the overlap test and sort order are the same.
        /// </summary>
        public virtual BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationQueryByResourceAndWithinDays(BxDBConnectionParams session, BxPPSDataSet.VVOperationResourceTypeEnum resourceType, string resourceCode, DateTime dateTimeFrom, DateTime dateTimeTo)
        {
            using (BxPPSDALModule aDALModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction aTX = StartADONETReadOnlyTransaction(aDALModule, session))
                {
                    try
                    {
                        BxPPSDataSet.ResourceAllocationDataTable aTab = BxPPSDataSet.Me.ResourceAllocation;
                        string aWhereClause = "";
                        switch (resourceType)
                        {
                            case BxPPSDataSets.BxPPSDataSet.VVOperationResourceTypeEnum.Constraint: aWhereClause = BxCoreUtility.ClauseEQ(aTab.ConstraintCodeColumn, resourceCode);
                                break;
                            case BxPPSDataSets.BxPPSDataSet.VVOperationResourceTypeEnum.Employee: aWhereClause = BxCoreUtility.ClauseEQ(aTab.EmployeeResCodeColumn, resourceCode);
                                break;
                            case BxPPSDataSets.BxPPSDataSet.VVOperationResourceTypeEnum.Tool: aWhereClause = BxCoreUtility.ClauseEQ(aTab.ToolCodeColumn, resourceCode);
                                break;
                            case BxPPSDataSets.BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter: aWhereClause = BxCoreUtility.ClauseEQ(aTab.WorkCenterCodeColumn, resourceCode);
                                break;
                        }

                        aWhereClause += " AND ";
                        aWhereClause += "(" + DateTimeCheckLE(aTab.DateFromColumn, aTab.TimeFromColumn, dateTimeTo) +
                                        " AND " + DateTimeCheckGE(aTab.DateToColumn, aTab.TimeToColumn, dateTimeFrom) + ") ";
                                         

                        string anOrderBy = BxCoreUtility.DBColumnName(BxPPSDataSets.BxPPSDataSet.Me.ResourceAllocation.DateFromColumn) + ", " + BxCoreUtility.DBColumnName(BxPPSDataSets.BxPPSDataSet.Me.ResourceAllocation.TimeFromColumn);
                        BxPPSDataSet.ResourceAllocationDataTable aResult = aDALModule.ResourceAllocationQuery(aTX, aWhereClause, anOrderBy);
                        aTX.Commit();
                        return aResult;
                        
                    }
                    catch (Exception ex)
                    {
                        aTX.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Builds "(date &gt; d OR (date = d AND time &gt;= t))", which is true when the stored
        /// date and time are at or after the moment. The time is only compared on the same day.
        /// Seconds are dropped, so 10:15:59 is compared as 10:15.
        /// </summary>
        private string DateTimeCheckGE(DataColumn dateColumn, DataColumn timeColumn, DateTime dateTime)
        {
            DateTime aDate = dateTime.Date;
            BxTime aTime = new BxTime(dateTime.Hour, dateTime.Minute);
            
            string aResult = String.Format("({0} OR ({1} AND {2}))", BxCoreUtility.ClauseGT(dateColumn, aDate),  BxCoreUtility.ClauseEQ(dateColumn, aDate), BxCoreUtility.ClauseGE(timeColumn, aTime));

            return aResult;
        }

        /// <summary>
        /// Mirror of DateTimeCheckGE: true when the stored date and time are at or before the
        /// moment. An earlier day passes whatever its time; on the same day, the time must be ≤ the
        /// hour and minute.
        /// </summary>
        private string DateTimeCheckLE(DataColumn dateColumn, DataColumn timeColumn, DateTime dateTime)
        {
            DateTime aDate = dateTime.Date;
            BxTime aTime = new BxTime(dateTime.Hour, dateTime.Minute);

            string aResult = String.Format("({0} OR ({1} AND {2}))", BxCoreUtility.ClauseLT(dateColumn, aDate), BxCoreUtility.ClauseEQ(dateColumn, aDate), BxCoreUtility.ClauseLE(timeColumn, aTime));

            return aResult;
        }

        /// <summary>
        /// Strict form: on the same day the time must be later than the moment's hour and minute,
        /// while a later day passes at any time.
        /// </summary>
        private string DateTimeCheckGT(DataColumn dateColumn, DataColumn timeColumn, DateTime dateTime)
        {
            DateTime aDate = dateTime.Date;
            BxTime aTime = new BxTime(dateTime.Hour, dateTime.Minute);
            
            string aResult = String.Format("({0} OR ({1} AND {2}))", BxCoreUtility.ClauseGT(dateColumn, aDate), BxCoreUtility.ClauseEQ(dateColumn, aDate), BxCoreUtility.ClauseGT(timeColumn, aTime));

            return aResult;
        }

        /// <summary>
        /// Strict form of the earlier-than test: an earlier day passes at any time, and on the same
        /// day the time must be before the moment's hour and minute.
        /// </summary>
        private string DateTimeCheckLT(DataColumn dateColumn, DataColumn timeColumn, DateTime dateTime)
        {
            DateTime aDate = dateTime.Date;
            BxTime aTime = new BxTime(dateTime.Hour, dateTime.Minute);
            
            string aResult = String.Format("({0} OR ({1} AND {2}))", BxCoreUtility.ClauseLT(dateColumn, aDate), BxCoreUtility.ClauseEQ(dateColumn, aDate), BxCoreUtility.ClauseLT(timeColumn, aTime));

            return aResult;
        }


        /// <summary>
        /// Returns the allocation of the chain whose span from start date and time to end date and
        /// time contains the moment, or null if none does.
        /// </summary>
        public virtual BxPPSDataSet.ResourceAllocationRow ResourceAllocationGetByChainCodeAndDateTime(BxDBConnectionParams session, string chainCode, DateTime dateTime)
        {
            using (BxPPSDALModule aDALModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction aTX = StartADONETReadOnlyTransaction(aDALModule, session))
                {
                    try
                    {
                        // Every allocation with this chain code is fetched without a date filter;
                        // the containment test is done in memory by the loop below.
                        string aWhereClause = BxPPSDataSet.Me.ResourceAllocation.CodeColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(chainCode);
                        BxPPSDataSet.ResourceAllocationDataTable aTab = aDALModule.ResourceAllocationQuery(aTX, aWhereClause, null);
                        BxPPSDataSet.ResourceAllocationRow aResult = null;
                        // The moment is reduced to its date and its hour and minute, matching the
                        // columns' granularity, so seconds cannot push a moment outside a span
                        // that ends on the same minute.
                        DateTime aDate = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day);
                        BxTime aTime = new BxTime(dateTime.Hour, dateTime.Minute);
                        // The loop does not stop at the first match. If several rows contain the
                        // moment, the last one in the order the query returned is kept; no order
                        // is requested, so that order is not fixed here.
                        foreach (BxPPSDataSet.ResourceAllocationRow aRow in aTab)
                        {
                            // Date and time are checked together: the time is only compared on the
                            // start day and on the end day.
                            if ((aRow.DateFrom.Date.CompareTo(aDate) < 0 || (aRow.DateFrom.Date.CompareTo(aDate) == 0 && aRow.TimeFrom.CompareTo(aTime) <= 0)) &&
                                (aRow.DateTo.Date.CompareTo(aDate) > 0 || (aRow.DateTo.Date.CompareTo(aDate) == 0 && aRow.TimeTo.CompareTo(aTime) >= 0)))
                            {
                                aResult = aRow;
                            }
                        }
                        aTX.Commit();
                        return aResult;
                    }
                    catch (Exception ex)
                    {
                        aTX.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Delegates to the two-argument overload, passing null as its second argument.
        /// </summary>
        protected virtual BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationQueryAllocationConflictForWorkCenters(BxIADONETTransaction tx)
        {
            return ResourceAllocationQueryAllocationConflictForWorkCenters(tx, null);
        }
    }
}
