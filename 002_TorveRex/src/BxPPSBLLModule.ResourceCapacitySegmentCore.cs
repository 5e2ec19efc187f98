/*
 * Queries and builds capacity segments and resource allocations for the planning module, running
 * each query inside a read-only ADO.NET transaction obtained through the session's DAL module. The
 * two query methods assemble a SQL WHERE clause from optional filters, pass it with a sort order
 * to the DAL, commit, and return the filled table. On any error they roll back and rethrow.
 * Segment generation has two steps: the core method turns a resource's shift plan days and shifts
 * into a chain of new segment rows with codes from a sequence service, and the create method
 * writes those rows and re-links neighbouring segments through the same transaction.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Data;
using BxDALInterfaces;
using BxDALforADONET;
using BxPPSDALModules;
using BxLibCore;
using BxLib;
using BxPPS_DAL;
using BxPPSDataSets;
using static BxPPSDataSets.BxPPSDataSet;
using static BxPPSDataSets.DataObjects.BxPPSDataObjectSet;
using BxPPSLocalization;

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxDALInterfaces.BxBLLModule
    {
        #region Capacity segments

        /// <summary>
        /// Returns capacity segments matching the given filters, with the resource name joined in
        /// by the DAL. An empty resourceCode, featureCode, dateFrom or dateTo adds no condition,
        /// and Both for productive or overtime adds none either. With no filters at all, the DAL
        /// receives an empty WHERE string.
        /// </summary>
        public virtual ResourceCapacitySegmentDataTable ResourceCapacitySegmentQueryForWCUsage(BxDBConnectionParams session,
            string resourceCode, DateTime dateFrom, DateTime dateTo,
            string featureCode, VVYesNoBoth productive, VVYesNoBoth overtime)
        {
            // The DAL module and the transaction are both disposed when the using blocks exit,
            // after either the commit or the rollback.
            using (var dal_ = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tx = StartADONETReadOnlyTransaction(dal_, session))
                {
                    try
                    {
                        // Each condition is joined with " AND " only when wc already holds text,
                        // so the clause never starts with a connector.
                        string wc = "";

                        ResourceCapacitySegmentDataTable rs = BxPPSDataSet.Me.ResourceCapacitySegment;
                        if (!BxCoreUtility.IsEmpty(resourceCode)) wc = ClauseEQ(rs.WorkCenterCodeColumn, resourceCode);
                        // Keeps segments that end after dateFrom, or that end on dateFrom itself
                        // with TimeTo later than BxTime.LastOrFirstMinuteInDay. A segment with
                        // DateTo equal to dateFrom and TimeTo equal to that constant is therefore
                        // left out.
                        if (!BxCoreUtility.IsEmpty(dateFrom))
                        {
                            if (!BxCoreUtility.IsEmpty(wc)) wc += " AND ";
                            wc += "(" + ClauseGT(rs.DateToColumn, dateFrom)
                                    + " OR (" + ClauseEQ(rs.DateToColumn, dateFrom)
                                    + " AND " + ClauseGT(rs.TimeToColumn, BxTime.LastOrFirstMinuteInDay) + "))";
                        }
                        // Together with the dateFrom test, this keeps every segment whose span
                        // overlaps [dateFrom, dateTo], because the segment's start must not be
                        // after dateTo.
                        if (!BxCoreUtility.IsEmpty(dateTo))
                        {
                            if (!BxCoreUtility.IsEmpty(wc)) wc += " AND ";
                            wc += ClauseLE(rs.DateFromColumn, dateTo);
                        }

                        // Only Yes and No add a condition, and any other value of VVYesNoBoth
                        // leaves the productive flag unfiltered; overtime is treated the same way
                        // below.
                        switch (productive)
                        {
                            case VVYesNoBoth.Yes:
                                if (!BxCoreUtility.IsEmpty(wc)) wc += " AND ";
                                wc += ClauseEQ(rs.IsProductiveColumn, true);
                                break;

                            case VVYesNoBoth.No:
                                if (!BxCoreUtility.IsEmpty(wc)) wc += " AND ";
                                wc += ClauseEQ(rs.IsProductiveColumn, false);
                                break;
                        }

                        switch (overtime)
                        {
                            case VVYesNoBoth.Yes:
                                if (!BxCoreUtility.IsEmpty(wc)) wc += " AND ";
                                wc += ClauseEQ(rs.IsOvertimeColumn, true);
                                break;

                            case VVYesNoBoth.No:
                                if (!BxCoreUtility.IsEmpty(wc)) wc += " AND ";
                                wc += ClauseEQ(rs.IsOvertimeColumn, false);
                                break;
                        }

                        if (!BxCoreUtility.IsEmpty(featureCode))
                        {
                            if (!BxCoreUtility.IsEmpty(wc)) wc += " AND ";

                            // A correlated EXISTS subquery keeps a segment only when its work
                            // center has a WorkCenterFeatures row with the requested feature.
                            // Several matching feature rows still return the segment just once.
                            wc += "EXISTS (SELECT " + QDBColumnName(BxPPSDataSet.Me.WorkCenterFeatures.CodeColumn)
                                    + " FROM " + QDBTableName(BxPPSDataSet.Me.WorkCenterFeatures)
                                    + " WHERE " + QDBColumnName(rs.WorkCenterCodeColumn)
                                    + "=" + QDBColumnName(BxPPSDataSet.Me.WorkCenterFeatures.WorkCenterColumn)
                                    + " AND " + ClauseEQ(BxPPSDataSet.Me.WorkCenterFeatures.FeatureColumn, featureCode)
                                    + ")";
                        }

                        // Rows are ordered by work center, then start date, then start time, so
                        // each resource's segments come back in time order.
                        string sort = QDBColumnName(rs.WorkCenterCodeColumn)
                            + ", " + QDBColumnName(rs.DateFromColumn)
                            + ", " + QDBColumnName(rs.TimeFromColumn);

                        var result = dal_.ResourceCapacitySegmentQueryWithResourceName(tx, wc, sort);

                        // The commit ends the read-only transaction before the table is handed
                        // back.
                        tx.Commit();

                        return result;
                    }
                    catch (Exception exc)
                    {
                        // Rolls back and then rethrows a new Exception with the same message,
                        // keeping the original error as the inner exception.
                        tx.Rollback();
                        throw new Exception(exc.Message, exc);
                    }
                }
            }
        }

        #endregion

        #region Allocations

        /// <summary>
        /// Returns resource allocations for a view and fills each row's ProductionOrderOperationID
        /// from the matching production order line. Every filter is prefixed with " AND ", and the
        /// leading connector is stripped once at the end. A docLine below zero means no line
        /// filter.
        /// </summary>
        public virtual ResourceAllocationDataTable ResourceAllocationQueryForView(BxDBConnectionParams session,
            string resourceCode, VVOperationResourceTypeEnum resourceType,
            DateTime dateFrom, DateTime dateTo, string featureCode, string productCode, int docEntry, int docLine, string operationCode)
        {
            // Set when a filter uses a column from the production order operation, resource
            // requirements or resource feature tables. The DAL receives it so it knows whether
            // those tables must be joined.
            bool joinOperation = false;
            using (var dal_ = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tx = StartADONETReadOnlyTransaction(dal_, session))
                {
                    try
                    {
                        ResourceAllocationDataTable ra = BxPPSDataSet.Me.ResourceAllocation;
                        ProductionOrderOperationResourceRequirementsDataTable rr = BxPPSDataSet.Me.ProductionOrderOperationResourceRequirements;
                        ProductionOrderOperationDataTable po = BxPPSDataSet.Me.ProductionOrderOperation;
                        ResourceFeatureDataTable rs = BxPPSDataSet.Me.ResourceFeature;

                        string wc = "";
                        if (!BxCoreUtility.IsEmpty(resourceCode))
                        {
                            // A resource code is matched against the code column for its resource
                            // type. A non-empty resourceCode combined with
                            // VVOperationResourceTypeEnum.All reaches the default case and throws
                            // the unhandled resource type exception.
                            switch (resourceType)
                            {
                                case VVOperationResourceTypeEnum.WorkCenter:
                                    wc += " AND " + ClauseEQ(ra.WorkCenterCodeColumn, resourceCode);
                                    break;

                                case VVOperationResourceTypeEnum.Employee:
                                    wc += " AND " + ClauseEQ(ra.EmployeeResCodeColumn, resourceCode);
                                    break;

                                case VVOperationResourceTypeEnum.Tool:
                                    wc += " AND " + ClauseEQ(ra.ToolCodeColumn, resourceCode);
                                    break;

                                case VVOperationResourceTypeEnum.Constraint:
                                    wc += " AND " + ClauseEQ(ra.ConstraintCodeColumn, resourceCode);
                                    break;

                                default:
                                    throw new Exception(BxPPSLocalization.C.ExceptionUnhandledResourceType(resourceType.ToString()));
                            }
                        }
                        
                        // For any type other than All, the filter also restricts the rows by the
                        // numeric resource type, which VVOperationResourceType.ToInt converts from
                        // the enum.
                        if (resourceType != VVOperationResourceTypeEnum.All)
                        {
                            wc += " AND " + ClauseEQ(ra.ResourceTypeColumn, VVOperationResourceType.ToInt(resourceType));
                        }

                        // Uses the same overlap test as the capacity segment query: an allocation
                        // ending after dateFrom, or ending on dateFrom after
                        // BxTime.LastOrFirstMinuteInDay.
                        if (!BxCoreUtility.IsEmpty(dateFrom))
                        {
                            wc += " AND (" + ClauseGT(ra.DateToColumn, dateFrom)
                                    + " OR (" + ClauseEQ(ra.DateToColumn, dateFrom)
                                    + " AND " + ClauseGT(ra.TimeToColumn, BxTime.LastOrFirstMinuteInDay) + "))";
                        }
                        if (!BxCoreUtility.IsEmpty(dateTo))
                        {
                            wc += " AND " + ClauseLE(ra.DateFromColumn, dateTo);
                        }
                        // The docEntry filter is applied only when BxCoreUtility.IsEmpty reports
                        // the integer as non-empty.
                        if (!BxCoreUtility.IsEmpty(docEntry))
                        {
                            wc += " AND " + ClauseEQ(ra.ProductionOrderDocEntryColumn, docEntry);
                        }
                        if (docLine >= 0)
                        {
                            wc += " AND " + ClauseEQ(ra.ProductionOrderDocLineIDColumn, docLine);
                        }

                        // The product, feature and operation filters name columns from other
                        // tables, so each one also sets joinOperation.
                        if (!BxCoreUtility.IsEmpty(productCode))
                        {
                            joinOperation = true;
                            wc += " AND " + ClauseEQ(po.MainProductCodeColumn, productCode);
                        }

                        if (!BxCoreUtility.IsEmpty(featureCode))
                        {
                            joinOperation = true;
                            wc += " AND " + ClauseEQ(rs.CodeColumn, featureCode);
                        }

                        if (!BxCoreUtility.IsEmpty(operationCode))
                        {
                            joinOperation = true;
                            wc += " AND " + ClauseEQ(rr.OperationCodeColumn, operationCode);
                        }

                        // Removes the leading five-character connector. For example, with only
                        // dateTo given, " AND <cond>" becomes "<cond>"; an empty wc stays empty.
                        if (wc.StartsWith(" AND ")) wc = wc.Substring(5);

                        string sort = QDBColumnName(ra.DateFromColumn) + ", " + QDBColumnName(ra.TimeFromColumn);
                        // Allocations come back sorted by start date and then start time.
                        var result = dal_.ResourceAllocationQueryForView(tx, wc, sort, joinOperation);

                        var dict = new BxDictionary<int, List<int>>();
                        var lst = new List<KeyValuePair<int, int>>();
                        foreach (ResourceAllocationRow item in result)
                        {
                            List<int> list;
                            if (!dict.TryGetValue(item.ProductionOrderDocEntry, out list))
                            {
                                list = new List<int>();
                                list.Add(item.ProductionOrderDocLineID);
                                dict.Add(item.ProductionOrderDocEntry, list);
                            }
                            else
                            {
                                if (!list.Contains(item.ProductionOrderDocLineID)) list.Add(item.ProductionOrderDocLineID);
                            }
                        }
                        // Flattens the dictionary into a list of pairs for the production order
                        // lines query.
                        foreach (var keyval in dict)
                        {
                            foreach (int lin in keyval.Value)
                            {
                                lst.Add(new KeyValuePair<int, int>(keyval.Key, lin));
                            }
                        }
                        // When no allocations were found, the lines query and the ID update are
                        // skipped entirely.
                        if (lst.Count > 0)
                        {
                            dict = new BxDictionary<int, List<int>>();

                            // The lines table is loaded into an object list and then cleared and
                            // disposed. Only the object list is used for the lookups that follow.
                            ProductionOrders_LinesDataTable ppl = dal_.ProdOrderLinesQuery(tx, lst);

                            var ppol = new ProductionOrders_LinesObjectList();
                            ppol.LoadFromDataTableWithAllProperties(ppl);
                            BxPPSDataSet.ClearDisposeNullDataTable(ppl);

                            // set operations IDs
                            foreach (ResourceAllocationRow allocation in result)
                            {
                                // An allocation whose entry and line have no matching line keeps
                                // its existing ProductionOrderOperationID.
                                var row = ppol.FindRowByDocEntryAndLineNum(allocation.ProductionOrderDocEntry, allocation.ProductionOrderDocLineID);
                                if (row != null) allocation.ProductionOrderOperationID = row.BxID;
                            }

                            ppol = new ProductionOrders_LinesObjectList();
                        }

                        // The in-memory changes to ProductionOrderOperationID are made on the
                        // returned table only, and this read-only transaction writes nothing back
                        // for them.
                        tx.Commit();
                        return result;
                    }
                    catch (Exception exc)
                    {
                        // Same error handling as the segment query: roll back, then wrap and
                        // rethrow.
                        tx.Rollback();
                        throw new Exception(exc.Message, exc);
                    }
                }
            }
        }

        #endregion

        #region Capacity segments generation

        /// <summary>
        /// Generates and stores capacity segments for one resource inside the caller's transaction.
        /// The new segments are linked after prevRow and before nextRow, and fromDate and toDate
        /// are passed by ref so the DAL call can change them. The command used for the link updates
        /// is disposed in finally, even when a write fails.
        /// </summary>
        public void ResourceCapacitySegmentCreate(BxIADONETTransaction tx, IResourceRow resourceRow,
            ref DateTime fromDate, ref DateTime toDate, ResourceCapacitySegmentRow prevRow, ResourceCapacitySegmentRow nextRow,
            BxISequenceService sequenceService, BxPPSDALModule dal)
        {
            ResourceCapacitySegmentDataTable rs;
            ResourceCapacitySegmentRow prevCSR;
            string lastCode;

            // The DAL call fills rs with the new segment rows, sets prevCSR to the segment the
            // chain now ends on, and returns in lastCode the last code of the sequence block that
            // was reserved.
            dal.ResourceCapacitySegmentCreateCoreToDataTable(tx, resourceRow, ref fromDate, ref toDate, prevRow, sequenceService, out rs, out prevCSR, out lastCode, null);

            // The rows are written and linked only when this DAL check on the sequence, the last
            // code, the final segment and the resource returns false.
            if (dal.ResourceCapacitySegmentCoreIsDeleteSequenceWhenUnlimited(sequenceService, lastCode, prevCSR, resourceRow))
            {
                // nenutrukdanciai sekai trinam
            }
            else
            {
                // normalus kelias

                if (nextRow != null)
                {
                    // The last generated segment (or prevRow, when nothing was generated) is
                    // pointed at nextRow, and nextRow's previous date is set to match. These
                    // in-memory values feed the saved rows and the nextRow update below.
                    prevCSR.NextCode = nextRow.Code;
                    prevCSR.NextSegmentDate = nextRow.DateFrom.Date;
                    nextRow.PrevSegmentDate = prevCSR.DateFrom.Date;
                }

                var cmd = new BxSqlCommand("", tx);
                try
                {
                    // The NextCode values are saved aside and cleared before the first write. As a
                    // result, each new row is inserted first, and its link to a later segment code
                    // is written only afterwards, in a second pass.
                    var nextCodes = new List<string>();
                    foreach (ResourceCapacitySegmentRow csr in rs.Rows)
                    {
                        nextCodes.Add(csr.NextCode);
                        csr.NextCode = null;

                        // Segments for employee, tool and constraint resources get a fixed
                        // ProductiveRatio of 0.1 before saving, replacing the ratio taken from the
                        // shift.
                        if (csr.ResourceType == VVOperationResourceTypeEnum.Employee
                            || csr.ResourceType == VVOperationResourceTypeEnum.Tool
                            || csr.ResourceType == VVOperationResourceTypeEnum.Constraint)
                        {
                            csr.ProductiveRatio = 0.1M;
                        }
                    }
                    // This first write inserts the new rows with NextCode empty.
                    tx.UpdateUserTable<ResourceCapacitySegmentDataTable>(rs);

                    // AcceptChanges marks the inserted rows as unchanged. Restoring NextCode then
                    // flags only the rows whose value changed, and the next write sends those as
                    // updates rather than as new inserts.
                    rs.AcceptChanges();
                    int ix = 0;
                    foreach (ResourceCapacitySegmentRow csr in rs.Rows)
                    {
                        csr.NextCode = nextCodes[ix++];
                    }
                    // This second write stores the restored NextCode links between segments that
                    // now all exist in the table.
                    tx.UpdateUserTable<ResourceCapacitySegmentDataTable>(rs);

                    // nextRow lives outside rs, so its back link to prevCSR is written with a
                    // direct UPDATE keyed by its code.
                    if (nextRow != null)
                    {
                        string sql = "UPDATE " + QDBTableName(rs) + " SET "
                            + ClauseEQ(rs.PrevCodeColumn, prevCSR.Code) + ", "
                            + ClauseEQ(rs.PrevSegmentDateColumn, nextRow.PrevSegmentDate) + " WHERE "
                            + ClauseEQ(rs.CodeColumn, nextRow.Code);
                        cmd.CommandText = sql;
                        cmd.ExecuteNonQuery();
                    }
                    // prevRow also lives outside rs, so its NextCode and NextSegmentDate, as held
                    // in memory after generation, are written with a direct UPDATE.
                    if (prevRow != null)
                    {
                        string sql = "UPDATE " + QDBTableName(rs) + " SET "
                            + ClauseEQ(rs.NextCodeColumn, prevRow.NextCode) + ", "
                            + ClauseEQ(rs.NextSegmentDateColumn, prevRow.NextSegmentDate) + " WHERE "
                            + ClauseEQ(rs.CodeColumn, prevRow.Code);
                        cmd.CommandText = sql;
                        cmd.ExecuteNonQuery();
                    }
                }
                finally
                {
                    cmd.Dispose();
                }
            }
        }

        /// <summary>
        /// Builds new capacity segment rows for a resource from its shift model without saving
        /// them. Every shift of a plan day's day type becomes one segment, chained after prevRow.
        /// On return, fromDate and toDate hold the first and last plan dates that produced a
        /// segment, or NULL_Date when none did. prevSegment ends as the last new row, or prevRow
        /// when no rows were made.
        /// </summary>
        public virtual void ResourceCapacitySegmentCreateCoreToDataTable(BxIADONETTransaction tx, IResourceRow resourceRow,
            ref DateTime fromDate, ref DateTime toDate, ResourceCapacitySegmentRow prevRow, BxISequenceService sequenceService,
            out ResourceCapacitySegmentDataTable resourceCapacitySegmentTable, out ResourceCapacitySegmentRow prevSegment, out string lastCode,
            BxPPSDataSet shiftDataSet, BxPPSDALModule dal)
        {
            ShiftDataTable shiftTable;
            ShiftPlanDayDataTable rgs;
            var shifts = new BxDictionary<string, List<ShiftRow>>();

            // With a preloaded dataset, its plan days are filtered to this resource's shift model
            // and date range and sorted by date. Days between the last preloaded date and toDate
            // are then read from the database and merged in.
            if (shiftDataSet != null)
            {
                shiftTable = shiftDataSet.Shift;
                rgs = BxPPSDataSet.Me.NewShiftPlanDayDataTable();

                // flitruojam grafiko darbus pagal nustatytą laikotarpį
                var srgs = BxPPSDataSet.Me.NewShiftPlanDayDataTable();
                foreach (ShiftPlanDayRow item in shiftDataSet.ShiftPlanDay)
                {
                    // Dates are compared without their time part, so a plan day on toDate's
                    // calendar date is included whatever time toDate carries.
                    if (item.ShiftPlan == resourceRow.ShiftModel && item.Date.Date >= fromDate.Date && item.Date.Date <= toDate.Date)
                        srgs.ImportRow(item);
                }

                // surikiuojam grafiko darbus pagal datą
                foreach (ShiftPlanDayRow item in srgs.Select(null, DBColumnName(rgs.DateColumn)))
                    rgs.ImportRow(item);

                // When no preloaded day matches, nothing is fetched from the database, and this
                // branch produces no segments.
                if (rgs.Count > 0)
                {
                    // issireikalaujam pabaigos datos
                    var last = (ShiftPlanDayRow)rgs.Select(null, DBColumnName(rgs.DateColumn) + " DESC")[0];

                    // For example, if the preloaded plan days end on the 10th and toDate is the
                    // 15th, days from the 11th through the 15th are loaded. All shifts are loaded
                    // as well and merged into the dataset's shift table.
                    if (last.Date < toDate)
                    {
                        var tmpShiftTable = BxPPSDataSet.Me.NewShiftDataTable();
                        var tmpRgsTable = BxPPSDataSet.Me.NewShiftPlanDayDataTable();

                        // DataAdapter like object uţpildo pamainu ir jos pozymiu lenteles
                        new BxDataTableAdapter((tx), tmpShiftTable, "", QDBColumnName(tmpShiftTable.FromTimeColumn)).Fill();
                        new BxDataTableAdapter(tx, tmpRgsTable,
                            ClauseGE(tmpRgsTable.DateColumn, last.Date.AddDays(1)) + " AND "
                            + ClauseLE(tmpRgsTable.DateColumn, toDate) + " AND "
                            + ClauseEQ(tmpRgsTable.ShiftPlanColumn, resourceRow.ShiftModel), QDBColumnName(tmpRgsTable.DateColumn)).Fill();

                        // prijungiam prie esancios duomenu lenteles
                        shiftTable.Merge(tmpShiftTable);
                        rgs.Merge(tmpRgsTable);
                    }
                }
            }
            else
            {
                // Without a preloaded dataset, all shifts are read ordered by start time, and the
                // plan days for the shift model within [fromDate, toDate] are read ordered by
                // date.
                shiftTable = BxPPSDataSet.Me.NewShiftDataTable();
                rgs = BxPPSDataSet.Me.NewShiftPlanDayDataTable();

                // DataAdapter like object uţpildo pamainu ir jos pozymiu lenteles, taigi issireikalaujam 
                // kad butu uzpildyta tiek, kiek reikia turimus datos intervalus
                new BxDataTableAdapter((tx), shiftTable, "", QDBColumnName(shiftTable.FromTimeColumn)).Fill();
                new BxDataTableAdapter(tx, rgs,
                    ClauseGE(rgs.DateColumn, fromDate) + " AND "
                    + ClauseLE(rgs.DateColumn, toDate) + " AND "
                    + ClauseEQ(rgs.ShiftPlanColumn, resourceRow.ShiftModel), QDBColumnName(rgs.DateColumn)).Fill();
            }

            // Groups shifts by day type, keeping their load order, so each plan day can find the
            // shifts that apply to it.
            foreach (ShiftRow item in shiftTable)
            {
                if (!shifts.ContainsKey(item.ShiftDayType)) shifts.Add(item.ShiftDayType, new List<ShiftRow>());
                shifts[item.ShiftDayType].Add(item);
            }

            // sudarom kalendoriaus blokus pagal manoma pamaina
            resourceCapacitySegmentTable = new ResourceCapacitySegmentDataTable();
            prevSegment = prevRow;

            // Marks the first generated segment, which sets fromDate and an initial
            // PrevSegmentDate.
            bool isFirstRow = true;
            // Both ref dates are reset here and from now on only reflect dates that produced a
            // segment.
            fromDate = BxCoreUtility.NULL_Date;
            toDate = BxCoreUtility.NULL_Date;
            
            string frstCode = null;
            lastCode = null;
            foreach (ShiftPlanDayRow rg in rgs)
            {
                // Plan days with an empty day type, or with a day type that has no shifts, produce
                // no segments.
                if (!BxCoreUtility.IsEmpty(rg.ShiftDayType) && shifts.ContainsKey(rg.ShiftDayType))
                {
                    foreach (var shift in shifts[rg.ShiftDayType])
                    {
                        // Sequence codes come in blocks of 50 reserved at once. When the next code
                        // reaches the last code of the block, a new block is taken. On the first
                        // pass both codes are null, compare equal and so fetch the first block; a
                        // shift never gets a code outside a reserved block.
                        if (sequenceService.SequenceToLong(frstCode) >= sequenceService.SequenceToLong(lastCode)) sequenceService.GetBlock(50, out frstCode, out lastCode);
                        // suformuojam operacijos resurso bloko reikšmes
                        ResourceCapacitySegmentRow newRow = resourceCapacitySegmentTable.NewResourceCapacitySegmentRow();

                        // pirmo bloko pradzios data ir resurso kodas
                        if (isFirstRow)
                        {
                            isFirstRow = false;
                            // fromDate becomes the date of the first plan day that yields a
                            // segment.
                            fromDate = rg.Date;
                            if (prevSegment != null) newRow.PrevSegmentDate = prevSegment.DateFrom.Date;
                            else newRow.PrevSegmentDate = BxCoreUtility.NULL_Date;
                        }

                        newRow.Code = frstCode;
                        newRow.Name = frstCode;

                        newRow.ShiftCode = shift.Code;
                        newRow.Shift = shift.Shift;
                        newRow.ShiftDay = shift.ShiftDayType;
                        newRow.ShiftDescriptionTrans = shift.Description;

                        newRow.TimeFrom = shift.FromTime;
                        newRow.TimeTo = shift.ToTime;
                        newRow.DateFrom = rg.Date;
                        // When the shift's ToTime equals BxTime.LastOrFirstMinuteInDay, the
                        // segment ends on the next calendar date; otherwise it ends on the plan
                        // day itself.
                        newRow.DateTo = rg.Date.AddDays(shift.ToTime == BxTime.LastOrFirstMinuteInDay ? 1 : 0);
                        // Duration is stored in seconds between the joined start and end. For
                        // example, a shift from 08:00 to 16:00 on one date gives 8 × 3600 = 28800.
                        newRow.Duration = (decimal)(BxCoreUtility.JoinDateTimeComposite(newRow.DateTo, newRow.TimeTo)
                            - BxCoreUtility.JoinDateTimeComposite(newRow.DateFrom, newRow.TimeFrom)).TotalSeconds;

                        newRow.IsFree = true;
                        newRow.IsOvertime = shift.IsOvertime;
                        newRow.IsProductive = shift.IsProductive;

                        newRow.IsUnlimited = resourceRow.IsUnlimited;
                        newRow.MaxAmount = newRow.Amount = resourceRow.Quantity;

                        // Links the new row back to the previous segment and points that segment
                        // forward to the new row. This builds a doubly linked chain that starts at
                        // prevRow when one is given.
                        if (prevSegment != null)
                        {
                            newRow.PrevCode = prevSegment.Code;
                            newRow.PrevSegmentDate = prevSegment.DateFrom.Date;
                            prevSegment.NextCode = newRow.Code;
                            prevSegment.NextSegmentDate = newRow.DateFrom.Date;
                        }
                        newRow.NextSegmentDate = BxCoreUtility.NULL_Date;

                        newRow.ProductiveRatio = shift.ProductiveRatio;
                        // A shift ratio of zero or below is replaced by 1.
                        if (newRow.ProductiveRatio <= 0) newRow.ProductiveRatio = 1;

                        newRow.ResourceType = resourceRow.ResourceType;
                        // The resource code goes into the code column for its type. Any other
                        // type, All included, throws the unhandled resource type exception.
                        switch (resourceRow.ResourceType)
                        {
                            case VVOperationResourceTypeEnum.WorkCenter:
                                newRow.WorkCenterCode = resourceRow.Code;
                                break;

                            case VVOperationResourceTypeEnum.Employee:
                                newRow.EmployeeResCode = resourceRow.Code;
                                break;

                            case VVOperationResourceTypeEnum.Tool:
                                newRow.ToolCode = resourceRow.Code;
                                break;

                            case VVOperationResourceTypeEnum.Constraint:
                                newRow.ConstraintCode = resourceRow.Code;
                                break;

                            default:
                                throw new Exception(BxPPSLocalization.C.ExceptionUnhandledResourceType(resourceRow.ResourceType.ToString()));
                        }

                        newRow.MaxAmount = newRow.Amount = resourceRow.Quantity;
                        newRow.ResourceAllocationCode = "";
                        // The new row becomes the previous segment for the next shift or plan day,
                        // which makes the chain follow the order of plan days and of shifts within
                        // each day.
                        prevSegment = newRow;

                        // isskiriu laikotarpa
                        toDate = rg.Date;

                        // atnaujinu sekos numeri
                        sequenceService.IncrementSequence(ref frstCode);

                        // The code is advanced after it is assigned, so each segment in the block
                        // gets the next code in turn.
                        resourceCapacitySegmentTable.Rows.Add(newRow);
                    }
                }
            }
        }

        #endregion

        #region GetByCode implementation methods

        /// <summary>
        /// Looks up a single capacity segment through the transaction by its code as key, using the
        /// shared data set's table definition.
        /// </summary>
        protected virtual ResourceCapacitySegmentRow ResourceCapacitySegmentGetByCodeInner(BxIADONETTransaction tx, string code)
        {
            return tx.GetByKey<ResourceCapacitySegmentRow>(BxPPSDataSet.Me, code);
        }

        #endregion
    }
}
