/*
 * Builds SQL filter strings and runs queries and writes for resource capacity segments, resource
 * allocations, resource features and reason codes. Public methods open a DAL module and a
 * transaction, do the work, commit on success, and on failure roll back and rethrow a wrapped
 * exception. Inner helpers take an already open transaction instead. Segment and allocation
 * queries pass a dictionary of resource codes grouped by resource type to
 * FilterGenerateForResources, which turns it into an OR of per-type IN clauses. After segments are
 * loaded, TakeUnavailableAmountsFromSegments subtracts overlapping unavailable allocations from
 * productive segments, and one deletion method also updates production orders through a second, DI
 * transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;

using BxLibCore;
using BxDALforADONET;
using BxPPSDataSets;
using BxPPS_DAL;
using BxLib;
using BxPPSDALModules;
using BxPPSLocalization;
using BxDALforSBODIAPI;

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxDALInterfaces.BxBLLModule
    {
        #region Ресурсы

        #region Загрузка ресурсов

        /// <summary>
        /// Loads allocations whose DateFrom is on or after the earliest segment start and whose
        /// DateTo is on or before the latest segment end, limited to the resource types and codes
        /// found in segments. The span uses dates only, not times. For segments on days 3 to 5 and
        /// days 7 to 9, an allocation from day 4 to day 8 is returned, but one from day 2 to day 4
        /// is not, because it starts before day 3.
        /// </summary>
        protected virtual BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationsQueryForSegments_AmountInner(BxDALInterfaces.BxIADONETTransaction tx, BxPPSDataSet.ResourceCapacitySegmentDataTable segments)
        {
            // Null or empty input returns an empty table without querying. Below this point there
            // is at least one segment, so the resource dictionary and the resource filter are
            // never empty.
            if (segments == null || segments.Count == 0)
                return BxPPSDataSet.Me.NewResourceAllocationDataTable();

            // Groups distinct ResourceCodeTrans values by resource type, the shape
            // FilterGenerateForResources expects.
            var dicResTypeSearchValues = new BxDictionary<BxPPSDataSet.VVOperationResourceTypeEnum, List<string>>();

            // Both bounds start at the opposite extremes, so the first segment replaces both of
            // them.
            var minDT = DateTime.MaxValue;
            var maxDT = DateTime.MinValue;

            foreach (BxPPSDataSet.ResourceCapacitySegmentRow seg in segments)
            {
                if (seg.DateFrom < minDT) minDT = seg.DateFrom;
                if (seg.DateTo > maxDT) maxDT = seg.DateTo;

                if (!dicResTypeSearchValues.ContainsKey(seg.ResourceType)) dicResTypeSearchValues.Add(seg.ResourceType, new List<string>());
                if (!dicResTypeSearchValues[seg.ResourceType].Contains(seg.ResourceCodeTrans))
                    dicResTypeSearchValues[seg.ResourceType].Add(seg.ResourceCodeTrans);
            }

            // The date bounds and the resource filter are joined with AND. Each per-type OR group
            // in the resource filter is wrapped in its own parentheses, which keeps AND/OR
            // precedence intact.
            var filter = BxCoreUtility.ClauseGE(BxPPSDataSet.Me.ResourceAllocation.DateFromColumn, minDT) + " AND " +
                         BxCoreUtility.ClauseLE(BxPPSDataSet.Me.ResourceAllocation.DateToColumn, maxDT) + " AND " +
                         this.FilterGenerateForResources(dicResTypeSearchValues, 
                                                    BxPPSDataSet.Me.ResourceAllocation.ResourceTypeColumn,
                                                    BxPPSDataSet.Me.ResourceAllocation.WorkCenterCodeColumn,
                                                    BxPPSDataSet.Me.ResourceAllocation.EmployeeResCodeColumn,
                                                    BxPPSDataSet.Me.ResourceAllocation.ToolCodeColumn,
                                                    BxPPSDataSet.Me.ResourceAllocation.ConstraintCodeColumn);

            // Sorts by resource type and code columns, then by start date and time, then by end
            // date and time.
            var orderBy = BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.ResourceTypeColumn) + ", " +
                          BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.WorkCenterCodeColumn) + ", " +
                          BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.EmployeeResCodeColumn) + ", " +
                          BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.ToolCodeColumn) + ", " +
                          BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.ConstraintCodeColumn) + ", " +
                          BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.DateFromColumn) + ", " +
                          BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.TimeFromColumn) + ", " + 
                          BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.DateToColumn) + ", " + 
                          BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.TimeToColumn);

            // Runs in the caller's transaction; commit and rollback are left to the caller.
            var res = tx.QueryDataTable<BxPPSDataSet.ResourceAllocationDataTable>(filter, orderBy);

            return res;
        }

        /// <summary>
        /// Returns list of resource segments available for specified resource type (for specified resource if specified), 
        /// in specified date interval (an empty bound is not applied)
        /// </summary>
        /// <param name="session"></param>
        /// <param name="resourceType"></param>        
        /// <param name="resourceIdentifiers">List of resource codes for search.
        /// All resource codes in list should be for same resource type. Instead, call this method for each requested resource type.</param>
        /// <param name="fromDay"></param>
        /// <param name="toDay"></param>  
        /// <returns></returns>
        public virtual BxPPSDataSet.ResourceCapacitySegmentDataTable ResourceCapacitySegmentQueryByDateAndResourceTypeAndIdentifiers(BxDALInterfaces.BxDBConnectionParams session, BxPPSDataSet.VVOperationResourceTypeEnum resourceType, List<string> resourceIdentifiers, DateTime fromDay, DateTime toDay)
        {
            // Defaults to sorting by date and start time only, without the leading resource code
            // columns.
            return this.ResourceCapacitySegmentQueryByDateAndResourceTypeAndIdentifiers(session, resourceType, resourceIdentifiers, fromDay, toDay, false);
        }

        /// <summary>
        /// Returns list of resource segments available for specified resource type (for specified resource if specified), 
        /// in specified date interval (an empty bound is not applied)
        /// </summary>
        /// <param name="session"></param>
        /// <param name="resourceType"></param>        
        /// <param name="resourceIdentifiers">List of resource codes for search.
        /// All resource codes in list should be for same resource type. Instead, call this method for each requested resource type.</param>
        /// <param name="fromDay"></param>
        /// <param name="toDay"></param>  
        /// <returns></returns>
        public virtual BxPPSDataSet.ResourceCapacitySegmentDataTable ResourceCapacitySegmentQueryByDateAndResourceTypeAndIdentifiers(BxDALInterfaces.BxDBConnectionParams session, BxPPSDataSet.VVOperationResourceTypeEnum resourceType, List<string> resourceIdentifiers, DateTime fromDay, DateTime toDay, bool orderByResCodes)
        {
            // Wraps the single type and its codes in the dictionary form used by the general
            // overload. Duplicates are kept here and removed later by FilterGenerateForResources.
            // An empty resourceIdentifiers list still gives one dictionary entry, so the query
            // runs and that type's clause becomes IN (NULL), which matches no row. A null list
            // throws in the foreach.
            var dicResCodesByTypes = new BxDictionary<BxPPSDataSet.VVOperationResourceTypeEnum, List<string>>();
            dicResCodesByTypes.Add(resourceType, new List<string>());
            foreach (var resCode in resourceIdentifiers)
                dicResCodesByTypes[resourceType].Add(resCode);

            return this.ResourceCapacitySegmentQueryByDateAndResourceTypeAndIdentifiers(session, dicResCodesByTypes, fromDay, toDay, orderByResCodes);
        }

        /// <summary>
        /// Builds a WHERE fragment with one group per dictionary key, shaped as ((type column =
        /// type value) AND (code column IN (codes))), and joins the groups with OR. The code column
        /// is picked by resource type from the four passed columns, so the same builder works for
        /// both the segment and the allocation tables. For {Employee: [E1, E1, E2], Tool: []} the
        /// result is an Employee group with two codes OR a Tool group with IN (NULL). An empty
        /// dictionary returns an empty string, which the callers here avoid by returning early.
        /// </summary>
        protected virtual string FilterGenerateForResources(
            BxDictionary<BxPPSDataSet.VVOperationResourceTypeEnum, List<string>> resourceCodesByTypes,
            DataColumn resourceTypeColumn, DataColumn workCenterCodeColumn, DataColumn employeeCodeColumn, DataColumn toolCodeColumn, DataColumn constraintCodeColumn)
        {
            string res = "";
            foreach (var resType in resourceCodesByTypes.Keys)
            {
                // Only the second and later groups get the OR separator.
                if (!BxCoreUtility.IsEmpty(res)) res += " OR ";
                res += "((";
                res += BxCoreUtility.ClauseEQ(resourceTypeColumn, BxPPSDataSet.VVOperationResourceType.ToInt(resType));
                res += ") AND (";

                DataColumn resCodeColumn = null;
                switch (resType)
                {
                    case BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter: resCodeColumn = workCenterCodeColumn; break;
                    case BxPPSDataSet.VVOperationResourceTypeEnum.Employee: resCodeColumn = employeeCodeColumn; break;
                    case BxPPSDataSet.VVOperationResourceTypeEnum.Tool: resCodeColumn = toolCodeColumn; break;
                    case BxPPSDataSet.VVOperationResourceTypeEnum.Constraint: resCodeColumn = constraintCodeColumn; break;
                    // A resource type outside the four handled ones throws a localized exception,
                    // so no partial filter is returned.
                    default: throw (new Exception(BxPPSLocalization.C.ExceptionUnhandledResourceType(resType.ToString())));
                }

                res += BxCoreUtility.DBColumnName(resCodeColumn) + " IN (";

                string resCodesIN = "";

                // Removes duplicates while keeping first-seen order, so repeated codes appear once
                // in the IN list.
                var resCodes = new List<string>();
                foreach (var resCode in resourceCodesByTypes[resType])
                    if (!resCodes.Contains(resCode))
                        resCodes.Add(resCode);
                    
                // An empty code list would give IN (), which is not valid SQL. NULL is used as the
                // only element instead, so the group stays valid but no row matches it, since a
                // comparison with NULL is never true.
                if (resCodes.Count > 0)
                    foreach (var resCode in resCodes)
                    {
                        if (!BxCoreUtility.IsEmpty(resCodesIN)) resCodesIN += ", ";
                        resCodesIN += BxCoreUtility.ToSQLString(resCode);
                    }
                else
                    resCodesIN = "NULL";

                res += resCodesIN + ")";
                res += "))";
            }

            return res;
        }

        /// <summary>
        /// Runs inside the caller's open transaction and never commits or rolls it back. Both date
        /// bounds are applied to the segment's DateFrom, so a segment is selected by its start day
        /// alone. With fromDay on day 10 and toDay on day 12, a segment running from day 12 to day
        /// 14 is included, but one starting on day 9 is not. After loading, the rows' Amount values
        /// are reduced in memory by TakeUnavailableAmountsFromSegments.
        /// </summary>
        public virtual BxPPSDataSet.ResourceCapacitySegmentDataTable ResourceCapacitySegmentQueryByDateAndResourceTypeAndIdentifiersInner
            (BxDALInterfaces.BxIADONETTransaction tx, BxDictionary<BxPPSDataSet.VVOperationResourceTypeEnum, List<string>> resourceCodesByTypes, DateTime fromDay, DateTime toDay, bool orderByResCodes)
        {

            // With no resource types, no resource filter can be built, so an empty table is
            // returned without touching the database. This also means
            // TakeUnavailableAmountsFromSegments never gets an empty dictionary from here.
            if (resourceCodesByTypes.Count == 0)
                return BxPPSDataSet.Me.NewResourceCapacitySegmentDataTable();

            var tc = BxPPSDataSet.Me.ResourceCapacitySegment;

            var filter = "";
            // An empty bound is left out. Each applied bound adds its own trailing AND, so the
            // resource filter can always be appended last.
            if (!BxCoreUtility.IsEmpty(fromDay))
            {
                filter += BxDALInterfaces.BxModuleBase.ClauseGE(tc.DateFromColumn, fromDay);
                if (filter != "") filter += " AND ";
            }
            if (!BxCoreUtility.IsEmpty(toDay))
            {
                filter += BxDALInterfaces.BxModuleBase.ClauseLE(tc.DateFromColumn, toDay);
                if (filter != "") filter += " AND ";
            }

            var resourceCodeFilter = this.FilterGenerateForResources(resourceCodesByTypes, tc.ResourceTypeColumn, tc.WorkCenterCodeColumn, tc.EmployeeResCodeColumn, tc.ToolCodeColumn, tc.ConstraintCodeColumn);
            // The parentheses stop the resource filter's OR groups from binding to the date
            // clauses before it.
            filter += "( " + resourceCodeFilter + " )";

            var orderBy = "";
            // With orderByResCodes, rows are grouped by the four resource code columns before date
            // and start time; otherwise only date and start time decide the order.
            if (orderByResCodes)
                orderBy = BxCoreUtility.DBColumnName(tc.WorkCenterCodeColumn) + ", " + BxCoreUtility.DBColumnName(tc.EmployeeResCodeColumn) + ", " + BxCoreUtility.DBColumnName(tc.ToolCodeColumn) + ", " + BxCoreUtility.DBColumnName(tc.ConstraintCodeColumn) + ", ";
            orderBy += BxCoreUtility.DBColumnName(tc.DateFromColumn) + ", " + BxCoreUtility.DBColumnName(tc.TimeFromColumn);

            var res = tx.QueryDataTable<BxPPSDataSet.ResourceCapacitySegmentDataTable>(filter, orderBy);
            // Adjusts the loaded rows in place within the same transaction, before the table is
            // returned.
            this.TakeUnavailableAmountsFromSegments(tx, res, resourceCodesByTypes);

            return res;

        }



        /// <summary>
        /// Returns list of resource segments available in the specified date interval
        /// </summary>
        public virtual BxPPSDataSet.ResourceCapacitySegmentDataTable ResourceCapacitySegmentQueryByDate(BxDALInterfaces.BxDBConnectionParams session, DateTime fromDay, DateTime toDay)
        {
            // Unlike the resource-filtered query, both bounds are always applied, both compare
            // against DateFrom, and the rows are not adjusted for unavailable allocations. The DAL
            // module comes from this.GetDALModule rather than from the session's module manager.
            var tc = BxPPSDataSet.Me.ResourceCapacitySegment;

            var filter = "(" + BxDALInterfaces.BxModuleBase.ClauseGE(tc.DateFromColumn, fromDay);
            filter += " AND " + BxDALInterfaces.BxModuleBase.ClauseLE(tc.DateFromColumn, toDay) + ")";

            using (var module = this.GetDALModule())
            {
                using (var tx = this.StartADONETReadOnlyTransaction(module, session))
                {
                    try
                    {
                        var res = tx.QueryDataTable<BxPPSDataSet.ResourceCapacitySegmentDataTable>(filter);

                        tx.Commit();

                        return res;
                    }

                    catch (Exception exc)
                    {
                        // Rolls back the read-only transaction, then rethrows with the same
                        // message and keeps the original exception as InnerException.
                        tx.Rollback();
                        throw (new Exception(exc.Message, exc));
                    }

                }
            }
        }

        /// <summary>
        /// Public wrapper that owns the module and the read-only transaction around the inner
        /// query. The inner method's adjustments to the rows happen before the commit.
        /// </summary>
        public virtual BxPPSDataSet.ResourceCapacitySegmentDataTable ResourceCapacitySegmentQueryByDateAndResourceTypeAndIdentifiers
            (BxDALInterfaces.BxDBConnectionParams session, BxDictionary<BxPPSDataSet.VVOperationResourceTypeEnum, List<string>> resourceCodesByTypes, DateTime fromDay, DateTime toDay, bool orderByResCodes)
        {
            // The module comes from BxPPS_DALModulesManager for this session. The using blocks
            // dispose the transaction and the module on every exit, including the rethrow.
            using (var module = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tx = this.StartADONETReadOnlyTransaction(module, session))
                {
                    try
                    {
                        var res = this.ResourceCapacitySegmentQueryByDateAndResourceTypeAndIdentifiersInner(tx, resourceCodesByTypes, fromDay, toDay, orderByResCodes);

                        tx.Commit();

                        return res;
                    }

                    catch (Exception exc)
                    {
                        tx.Rollback();
                        throw (new Exception(exc.Message, exc));
                    }

                }
            }
        }

        /// <summary>
        /// Возвращает список сегментов ресурсов таблицы ResourceCapacitySegment для заданных кодов (BXPCOD - ResourceAllocationCode)
        /// </summary>
        /// <param name="session"></param>
        /// <param name="codes"></param>
        /// <returns></returns>
        public virtual BxPPSDataSet.ResourceCapacitySegmentDataTable ResourceCapacitySegmentsQueryByCodes(BxDALInterfaces.BxDBConnectionParams session, List<string> codes)
        {
            using (var module = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tx = this.StartADONETReadOnlyTransaction(module, session))
                {
                    try
                    {
                        BxPPSDataSet.ResourceCapacitySegmentDataTable res = null;

                        // codes must not be null. An empty list returns an empty table without any
                        // query, so an empty IN list is never sent.
                        if (codes.Count > 0)
                        {
                            // Works on a copy, so removing consumed codes leaves the caller's list
                            // unchanged.
                            var codesLeft = new List<string>(codes);
                            while (codesLeft.Count > 0) 
                            {
                                // Codes are sent in IN lists of at most 1000 entries. For example,
                                // 2500 codes become three queries of 1000, 1000 and 500 codes. The
                                // first partial table becomes the result, and later ones are
                                // merged into it with DataTable.Merge.
                                var count = codesLeft.Count >= 1000 ? 1000 : codesLeft.Count;
                                var sub = tx.QueryDataTable<BxPPSDataSet.ResourceCapacitySegmentDataTable>(BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ResourceCapacitySegment.ResourceAllocationCodeColumn, codesLeft.GetRange(0, count)));
                                if (res == null) res = sub; else res.Merge(sub);
                                codesLeft.RemoveRange(0, count);
                            }                            
                        }
                        else
                            res = BxPPSDataSet.Me.NewResourceCapacitySegmentDataTable();

                        tx.Commit();

                        return res;
                    }

                    catch (Exception exc)
                    {
                        tx.Rollback();
                        throw (new Exception(exc.Message, exc));
                    }
                }
            }
        }

        /// <summary>
        /// Removes every allocation of one resource and frees the capacity segments those
        /// allocations held. An ADO.NET transaction and an SBO DI transaction are opened together.
        /// Production orders linked to the allocations are updated through DI, then segments and
        /// allocations are written, then both transactions are committed, ADO.NET first. Any
        /// exception, including a failed production order update, rolls back both transactions, DI
        /// first, and rethrows wrapped with the method name.
        /// </summary>
        public virtual void ResourceAllocationDeleteAndResourceCapacitySegmentsSetFreeByResourceAllocationCodes(BxDALInterfaces.BxDBConnectionParams session, BxPPSDataSet.VVOperationResourceTypeEnum resType, string resourceCode, BxLib.BxIDIApplication app)
        {
            using (var module = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tx = this.StartADONETTransaction(module, session))
                {
                    // The DI transaction is nested inside the ADO.NET one, so its using block
                    // disposes it first.
                    using (var tx2 = this.StartSBODITransaction(module, session, false))
                    {
                        try
                        {
                            // Loads the resource's allocations between BxCoreUtility.MIN_Date and
                            // MAX_Date. The same table is used to find production orders and later
                            // serves as the delete set.
                            var delResAllocs = ResourceAllocationQueryByResourceAndWithinDays(session, resType, resourceCode, BxCoreUtility.MIN_Date, BxCoreUtility.MAX_Date);

                            var prodOrderDocEntries = new List<int>();
                            var resCodes = new List<string>();
                            foreach (BxPPSDataSet.ResourceAllocationRow resAlloc in delResAllocs)
                            {
                                // Each production order is collected once, and allocations whose
                                // DocEntry equals NULL_Int are skipped. Every allocation code is
                                // kept, because segments are found by allocation code.
                                if (!prodOrderDocEntries.Contains(resAlloc.ProductionOrderDocEntry) && resAlloc.ProductionOrderDocEntry != BxCoreUtility.NULL_Int)
                                    prodOrderDocEntries.Add(resAlloc.ProductionOrderDocEntry);
                                resCodes.Add(resAlloc.Code);
                            }
                            // One ProductionOrders object is reused for all orders, and the using
                            // block disposes it after the loop.
                            using (var instance = new COMObjRef<SAPbobsCOM.ProductionOrders>(tx2, SAPbobsCOM.BoObjectTypes.oProductionOrders))
                            {
                                foreach (int docEntry in prodOrderDocEntries)
                                {
                                    instance.Obj.GetByKey(docEntry);
                                    // Only orders in planned or released status get the user field
                                    // set to 2 and are saved; orders in other statuses are left
                                    // alone. A non-zero return code from Update becomes an
                                    // exception carrying the DI company's last error code and
                                    // description, which triggers the rollback of both
                                    // transactions.
                                    if (instance.Obj.ProductionOrderStatus == SAPbobsCOM.BoProductionOrderStatusEnum.boposPlanned || instance.Obj.ProductionOrderStatus == SAPbobsCOM.BoProductionOrderStatusEnum.boposReleased)
                                    {
                                        instance.Obj.UserFields.Fields.Item("U_BXPAlSta").Value = 2;
                                        int retCode = instance.Obj.Update();
                                        if (retCode != 0)
                                        {
                                            throw (new System.Exception("Updating Resources has been failed! Couldn't update Production Order: ResourceCode: " + resourceCode + ", ProdOrder DocEntry: " + docEntry + ", " + app.DICompany._DICompany.GetLastErrorCode() + " " + app.DICompany._DICompany.GetLastErrorDescription()));
                                        }
                                    }

                                }
                            }                            



                            // Segments holding these allocations are loaded by allocation code and
                            // marked free with their allocation code cleared. They are then saved
                            // as updates with no delete set, before the allocations themselves are
                            // deleted.
                            var delResSegments = ResourceCapacitySegmentsQueryByCodes(session, resCodes);
                            foreach (BxPPSDataSet.ResourceCapacitySegmentRow delSegment in delResSegments)
                            {
                                delSegment.IsFree = true;
                                delSegment.ResourceAllocationCode = null;
                            }
                            ResourceCapacitySegmentUpdateAndDelete(session, delResSegments, null);

                            // The allocations are passed as the delete set, with no update set.
                            ResourceAllocationUpdateAndDelete(session, null, delResAllocs);

                            tx.Commit();
                            tx2.Commit();
                        }

                        catch (Exception exc)
                        {
                            tx2.Rollback();
                            tx.Rollback();
                            throw (new Exception("Error in ResourceAllocationDeleteAndResourceCapacitySegmentsSetFreeByResourceAllocationCodes ", exc));
                        }

                    }
                }
            }
        }

        /// <summary>
        /// In one ADO.NET transaction, deletes all allocations and capacity segments of one work
        /// center and marks the work center row as unlimited. Unlike the method above, segments are
        /// deleted rather than freed, and no production orders are touched.
        /// </summary>
        public virtual void ResourceAllocationAndResourceCapacitySegmentsDeleteForUnlimitedWorkCenter(BxDALInterfaces.BxDBConnectionParams session, string workCenterCode)
        {
            using (var module = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tx = this.StartADONETTransaction(module, session))
                {
                    try
                    {
                        var delResAllocs = ResourceAllocationQueryByDocNumOrWorkCenterIDOrOperationCode(session, 0, workCenterCode, null);

                        var delResSegments = ResourceCapacitySegmentQueryForWorkCenter(session, workCenterCode);

                        // An empty table is passed as the update set and the loaded segments as
                        // the delete set.
                        ResourceCapacitySegmentUpdateAndDelete(session, BxPPSDataSet.Me.NewResourceCapacitySegmentDataTable(), delResSegments);

                        ResourceAllocationUpdateAndDelete(session, null, delResAllocs);

                        // Direct SQL on the work center user table clears U_BXPFCpDt and
                        // U_BXPLstCp and sets U_BXPIsUnl to 'Y'. The code is formatted through
                        // ToSQLString before it goes into the WHERE clause. This runs last and
                        // commits together with the deletions.
                        tx.ExecuteSQL(string.Format("UPDATE [@BXPWORKCENTER] SET U_BXPFCpDt = NULL, U_BXPLstCp = NULL, U_BXPIsUnl = 'Y' WHERE Code = {0}", BxCoreUtility.ToSQLString(workCenterCode)));

                        tx.Commit();
                    }

                    catch (Exception exc)
                    {
                        tx.Rollback();
                        throw (new Exception("Error in ResourceAllocationAndResourceCapacitySegmentsDeleteByWorkCenterCode ", exc));
                    }

                }
            }
        }

        /// <summary>
        /// For each productive employee, tool or constraint segment, reduces Amount by the
        /// unavailable-type allocations that overlap it and records how that reduction was split.
        /// Work center segments and non-productive segments keep their loaded amounts, and their
        /// Trans fields are not set here. Rows change in memory only; nothing is written back.
        /// </summary>
        protected virtual void TakeUnavailableAmountsFromSegments(BxDALInterfaces.BxIADONETTransaction tx, BxPPSDataSet.ResourceCapacitySegmentDataTable segments, BxDictionary<BxPPSDataSet.VVOperationResourceTypeEnum, List<string>> resourceCodesByTypes)
        {
            // Computes the overall date span of the segments. With no segments the bounds stay
            // reversed, the query still runs, and the loop below has nothing to adjust.
            var minDT = DateTime.MaxValue;
            var maxDT = DateTime.MinValue;

            foreach (BxPPSDataSet.ResourceCapacitySegmentRow seg in segments)
            {
                if (seg.DateFrom < minDT) minDT = seg.DateFrom;
                if (seg.DateTo > maxDT) maxDT = seg.DateTo;
            }

            // Unlike the segment-amount query, this uses overlap bounds: allocation DateTo on or
            // after the earliest segment start, and DateFrom on or before the latest segment end.
            // An allocation from day 1 to day 4 is therefore loaded for segments spanning days 3
            // to 9. The exact per-segment match happens later in
            // FindRowsByResourceAndIncludingDates.
            var filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.AllocationTypeColumn, BxPPSDataSet.VVAllocationType.ToInt(BxPPSDataSet.VVAllocationTypeEnum.Unavailable)) + " AND " +
                         BxCoreUtility.ClauseGE(BxPPSDataSet.Me.ResourceAllocation.DateToColumn, minDT) + " AND " +
                         BxCoreUtility.ClauseLE(BxPPSDataSet.Me.ResourceAllocation.DateFromColumn, maxDT) + " AND (";

            var resFilter = this.FilterGenerateForResources(resourceCodesByTypes, 
                                                            BxPPSDataSet.Me.ResourceAllocation.ResourceTypeColumn,
                                                            BxPPSDataSet.Me.ResourceAllocation.WorkCenterCodeColumn,
                                                            BxPPSDataSet.Me.ResourceAllocation.EmployeeResCodeColumn,
                                                            BxPPSDataSet.Me.ResourceAllocation.ToolCodeColumn,
                                                            BxPPSDataSet.Me.ResourceAllocation.ConstraintCodeColumn);

            filter += resFilter + ")";

            var orderBy = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ResourceAllocation.DateFromColumn) + ", " +
                    BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ResourceAllocation.TimeFromColumn);

            var resourceAllocations = tx.QueryDataTable<BxPPSDataSet.ResourceAllocationDataTable>(filter: filter, orderBy: orderBy);

            foreach (BxPPSDataSet.ResourceCapacitySegmentRow segment in segments)
            {
                if (!segment.IsProductive || (segment.ResourceType != BxPPSDataSet.VVOperationResourceTypeEnum.Employee && segment.ResourceType != BxPPSDataSet.VVOperationResourceTypeEnum.Tool && segment.ResourceType != BxPPSDataSet.VVOperationResourceTypeEnum.Constraint)) continue;

                // Combines the date and time columns into full start and end points before looking
                // up matching allocations for this segment's resource type and code.
                var fromDT = BxCoreUtility.JoinDateTimeComposite(segment.DateFrom, segment.TimeFrom);
                var toDT = BxCoreUtility.JoinDateTimeComposite(segment.DateTo, segment.TimeTo);

                var taken = resourceAllocations.FindRowsByResourceAndIncludingDates(segment.ResourceType, segment.ResourceCodeTrans, fromDT, toDT);
                // Resets the total before summing, so any earlier value of the field has no
                // effect.
                segment.TotalUnavailableAmountTrans = 0m;
                foreach (var rowTaken in taken) segment.TotalUnavailableAmountTrans += rowTaken.Amount;
                segment.UnavailableTakenTrans = segment.TotalUnavailableAmountTrans;
                // Amount is reduced by the whole unavailable total and clamped at zero, and the
                // overflow is taken off the taken part. With Amount 8 and unavailable allocations
                // of 3 and 7, the total is 10 and Amount becomes -2. Taken then becomes 8, Amount
                // 0, and UnavailableNotTakenTrans 2. With Amount 8 and a total of 5, taken is 5,
                // Amount is 3 and not-taken is 0.
                segment.Amount -= segment.TotalUnavailableAmountTrans;
                if (segment.Amount < 0)
                {
                    segment.UnavailableTakenTrans += segment.Amount;
                    segment.Amount = 0;
                }
                segment.UnavailableNotTakenTrans = segment.TotalUnavailableAmountTrans - segment.UnavailableTakenTrans;

            }

        }

        /// <summary>
        /// Opens the module and a read-only transaction and hands all filtering to the DAL module's
        /// method of the same name.
        /// </summary>
        public virtual BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationsQueryForParams(BxDALInterfaces.BxDBConnectionParams session, BxPPSDataSet.QueryParameters qparams)
        {
            using (var module = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tx = this.StartADONETReadOnlyTransaction(module, session))
                {
                    try
                    {
                        var res = module.ResourceAllocationsQueryForParams(tx, qparams);
  
                        tx.Commit();

                        return res;
                    }

                    catch (Exception exc)
                    {
                        tx.Rollback();
                        throw (new Exception(exc.Message, exc));
                    }

                }
            }
        }
        #endregion
        #endregion

        #region Особенности ресурсов

        /// <summary>
        /// Обновляет, удаляет и добавляет особенности ресурсов
        /// </summary>
        /// <param name="session"></param>
        /// <param name="rowsToAddOrUpdate"></param>
        public virtual void ResourceFeaturesUpdate(BxDALInterfaces.BxDBConnectionParams session, BxPPSDataSet.ResourceFeatureDataTable rowsToAddOrUpdate, BxPPSDataSet.ResourceFeatureDataTable rowsToDelete)
        {
            using (var module = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tx = this.StartADONETTransaction(module, session))
                {
                    try
                    {
                        // Collects the codes of features being deleted in order to find the
                        // MaCCCostAmount rows that point to them through ResourceFeatureColumn.
                        // rowsToDelete must not be null. With nothing to delete, an empty table is
                        // used and no query runs.
                        var features = new List<string>();

                        foreach (BxPPSDataSet.ResourceFeatureRow feature in rowsToDelete)
                        {
                            features.Add(feature.Code);
                        }

                        BxPPSDataSet.MaCCCostAmountDataTable macCalcCostAmountTable = features.Count > 0 ?
                            tx.QueryDataTable<BxPPSDataSet.MaCCCostAmountDataTable>(BxCoreUtility.ClauseIN(BxPPSDataSet.Me.MaCCCostAmount.ResourceFeatureColumn, features))
                            : new BxPPSDataSet.MaCCCostAmountDataTable();


                        // Feature rows are deleted first, then their cost rows if any exist, then
                        // additions and updates are saved. All three steps commit or roll back
                        // together.
                        tx.DeleteUserTable(rowsToDelete);
                        if (macCalcCostAmountTable.Count > 0)
                            tx.DeleteUserTable(macCalcCostAmountTable);

                        tx.UpdateUserTable(rowsToAddOrUpdate);

                        tx.Commit();
                    }

                    catch (Exception exc)
                    {
                        tx.Rollback();
                        throw (new Exception(exc.Message, exc));
                    }
                }
            }
        }
        #endregion

        #region Коды причин простоя

        /// <summary>
        /// Обновление кодов причин простоя
        /// </summary>
        /// <param name="session"></param>
        /// <param name="rowsToAddOrUpdate"></param>
        public virtual void ReasonCodesUpdate(BxDALInterfaces.BxDBConnectionParams session, BxPPSDataSet.ReasonCodesDataTable rowsToAddOrUpdate, BxPPSDataSet.ReasonCodesDataTable rowsToDelete)
        {
            using (var module = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tx = this.StartADONETTransaction(module, session))
                {
                    try
                    {
                        // Deletions are applied before additions and updates. Both run in one
                        // transaction and are rolled back together on failure.
                        tx.DeleteUserTable(rowsToDelete);
                        tx.UpdateUserTable(rowsToAddOrUpdate);
                        tx.Commit();
                    }

                    catch (Exception exc)
                    {
                        tx.Rollback();
                        throw (new Exception(exc.Message, exc));
                    }
                }
            }
        }
        #endregion

        #region Utility

        // kopiert rows vom fromTable zum toTable
        protected void CopyDataTable(DataTable fromTable, DataTable toTable)
        {
            // ImportRow copies each row's values and row state into toTable, in order, and leaves
            // fromTable unchanged. Columns are matched by name, so toTable needs a compatible
            // schema.
            foreach (DataRow row in fromTable.Rows)
                toTable.ImportRow(row);


        }
        #endregion
    }
}
