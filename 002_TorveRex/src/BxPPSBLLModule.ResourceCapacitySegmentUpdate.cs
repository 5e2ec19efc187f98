/*
 * Business logic for resource allocations, resource capacity and resource capacity segments, each
 * public method running on the DAL module that belongs to the caller's session. Nearly every
 * public method gets that module, opens a transaction, does its queries or writes, commits, and on
 * failure rolls back and rethrows a wrapped exception. Segment changes go from
 * ResourceCapacitySegmentUpdateAndDelete through the Inner method, which writes the rows and then
 * runs ResourceCapacitySegmentsValidateInner in the same transaction, so an error reported by the
 * validation script undoes every segment change. The proposed-allocation conflict check writes the
 * proposed row, queries for conflicts and then always rolls back. Methods that take a transaction
 * argument leave commit and rollback to their caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.SqlClient;

using SAPbobsCOM;

using BxLibCore;

using BxPPSDataSets;
using static BxPPSDataSets.BxPPSDataSet;
using BxPPSLocalization;
using BxPPSDataSets.DataObjects;

using BxPPS_DAL;

using BxPPSDALModules;

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxDALInterfaces.BxBLLModule
    {
        #region BxPPSBLLModule Methods

        #region ResourceAllocationAll
        /// <summary>
        /// Queries the resource allocation overlaps
        /// If doesn't find any conflicting allocation for any of given resource allocations then 
        /// returns an emplty table.
        /// First gets the overlapping timespans
        /// </summary>
        /// <param name="session"></param>
        /// <returns>ResourceAllocationDataTable</returns>
        public virtual ResourceAllocationDataTable ResourceAllocationQueryAllocationConflict(BxDALInterfaces.BxDBConnectionParams session)
        {
            // Both the DAL module and the transaction sit in using blocks, so they are disposed
            // even when an exception leaves the method. The same shape of module, transaction,
            // work, then commit or rollback repeats in most public methods below.
            using (BxPPSDALModule ppsModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                // A read-only transaction is enough because this method only queries. The commit
                // at the end closes it normally.
                using (BxDALInterfaces.BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(ppsModule, session))
                {
                    try
                    {
                        //create an empty table to store all conflicting rows
                        ResourceAllocationDataTable conflictingAllocations = new ResourceAllocationDataTable();

                        //search within table for workcenter
                        ResourceAllocationDataTable workcentersDataTable = this.ResourceAllocationQueryAllocationConflictForWorkCenters(tx);

                        //search within table for other types
                        ResourceAllocationDataTable nonWorkcenterDataTable = this.ResourceAllocationQueryAllocationConflictForNonWorkCenters(tx);

                        //make the conflict table have no constraints
                        BxLibCore.BxCoreUtility.DisablePKConstraint(conflictingAllocations);

                        //insert all found conflicting allocations into this new empty table 
                        foreach (ResourceAllocationRow overlapRow_Workcenter in workcentersDataTable)
                        {
                            // ImportRow copies each row into conflictingAllocations and leaves the
                            // source table unchanged. Workcenter conflicts are imported first, so
                            // they come before the other resource types in the returned table.
                            conflictingAllocations.ImportRow(overlapRow_Workcenter);
                        }

                        foreach (ResourceAllocationRow overlapRow_NonWorkcenter in nonWorkcenterDataTable)
                        {
                            conflictingAllocations.ImportRow(overlapRow_NonWorkcenter);
                        }

                        tx.Commit();

                        //return the new table
                        return conflictingAllocations;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        // The original exception is kept as InnerException, and its message is
                        // repeated at the top level. Callers always receive a plain Exception, so
                        // code that needs the specific type must look at InnerException.
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }


        /// <summary>
        /// Queries the resource allocation overlaps
        /// If doesn't find any conflicting allocation for any of given resource allocations then 
        /// returns an emplty table.
        /// First gets the overlapping timespans
        /// </summary>
        /// <param name="session"></param>
        /// <param name="proposedUnavailabilityAllocation"></param>
        /// <param name="isForUpdate"></param>
        /// <returns>ResourceAllocationDataTable</returns>
        public virtual ResourceAllocationDataTable ResourceAllocationQueryAllocationConflictForProposedAllocation(BxDALInterfaces.BxDBConnectionParams session, ResourceAllocationRow proposedUnavailabilityAllocation, bool isForUpdate)
        {
            using (BxPPSDALModule ppsModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                // A writable transaction is needed because the proposed row is written before the
                // conflict queries run. The transaction is rolled back on success as well as on
                // failure, so nothing from this call is persisted.
                using (BxDALInterfaces.BxIADONETTransaction tx = StartADONETTransaction(ppsModule, session))
                {
                    try
                    {
                        //If it is an update operation then first update the record in DB. No validation at this phase, record will be validated as a whole by the following query
                        if (isForUpdate)
                        {
                            // The proposed row is written inside the transaction, so the conflict
                            // queries see it beside the stored allocations, exactly as if it had
                            // been saved.
                            this.ResourceAllocationUpdateInner(tx, proposedUnavailabilityAllocation);
                        }
                        //If it is an insert operation then exactly do the same but this time insert the record.
                        else
                        {
                            // For a new allocation the row is created instead, with the same
                            // effect: the queries below treat it as a stored row.
                            this.ResourceAllocationCreateInner(tx, proposedUnavailabilityAllocation);
                        }

                        ResourceAllocationDataTable conflictingAllocations = new ResourceAllocationDataTable();

                        // Only one of these two tables is filled from the database, chosen by the
                        // proposed row's resource type. For example, a WorkCenter row fills
                        // workcentersDataTable and gets a fresh empty table for the other, so both
                        // merge loops below run the same way in every case.
                        ResourceAllocationDataTable workcentersDataTable;
                        ResourceAllocationDataTable nonWorkcentersDataTable;

                        //If the proposed allocation is given then
                        if (proposedUnavailabilityAllocation != null)
                        {
                            //If the proposed resource is workcenter then
                            if (proposedUnavailabilityAllocation.ResourceType == VVOperationResourceTypeEnum.WorkCenter)
                            {
                                //bring only the overlaps which are related with workcenters
                                workcentersDataTable = ResourceAllocationQueryAllocationConflictForWorkCenters(tx, proposedUnavailabilityAllocation);
                                //leave the other set empty.
                                nonWorkcentersDataTable = BxPPSDataSet.Me.NewResourceAllocationDataTable();
                            }
                            else
                            {
                                //leave workcentersdatatable empty
                                workcentersDataTable = BxPPSDataSet.Me.NewResourceAllocationDataTable();
                                //bring resource allocations regarding resources other than workcenter.
                                nonWorkcentersDataTable = ResourceAllocationQueryAllocationConflictForNonWorkCenters(tx, proposedUnavailabilityAllocation);
                            }
                        }
                        //If no proposed allocation is given then both sets stay empty.
                        else
                        {
                            // With no proposed row, both tables stay empty and the method returns
                            // an empty conflict table.
                            workcentersDataTable = BxPPSDataSet.Me.NewResourceAllocationDataTable();
                            nonWorkcentersDataTable = BxPPSDataSet.Me.NewResourceAllocationDataTable();
                        }

                        //make the conflicting allocation table have no constraints
                        BxLibCore.BxCoreUtility.DisablePKConstraint(conflictingAllocations);

                        //copy all workcenters' allocations to combined conflictingAllocations table.
                        foreach (ResourceAllocationRow overlapRow_Workcenter in workcentersDataTable)
                        {
                            // As in ResourceAllocationQueryAllocationConflict, workcenter rows are
                            // imported ahead of the other resource types.
                            conflictingAllocations.ImportRow(overlapRow_Workcenter);
                        }

                        //copy all non workcenters' allocations to combined conflictingAllocations table.
                        foreach (ResourceAllocationRow overlapRow_NonWorkcenter in nonWorkcentersDataTable)
                        {
                            conflictingAllocations.ImportRow(overlapRow_NonWorkcenter);
                        }

                        // Rolling back here discards the inserted or updated proposed row, so the
                        // method only reports the conflicts that would arise and leaves the stored
                        // allocations as they were. The conflict rows were already copied into
                        // conflictingAllocations, so the returned table still holds them after the
                        // rollback.
                        tx.Rollback();

                        //return the new table
                        return conflictingAllocations;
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
        /// Returns the allocations whose Code is in allocationCodesToLoad, keyed by Code, each
        /// filled in with details from its production order operation for display.
        /// </summary>
        public virtual BxDictionary<String, ResourceAllocationRow> ResourceAllocationQueryForCharting(BxDALInterfaces.BxDBConnectionParams session, List<String> allocationCodesToLoad)
        {
            using (BxPPSDALModule ppsModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxDALInterfaces.BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(ppsModule, session))
                {
                    try
                    {
                        BxDictionary<String, ResourceAllocationRow> rtnResourceAllocations = new BxDictionary<String, ResourceAllocationRow>();

                        // With an empty code list no query runs, and an empty dictionary is
                        // committed and returned.
                        if (allocationCodesToLoad.Count > 0)
                        {
                            // A single IN query fetches all requested allocations. Codes with no
                            // matching allocation are simply missing from the result.
                            ResourceAllocationDataTable allAllocations = ppsModule.ResourceAllocationQuery(tx, BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ResourceAllocation.CodeColumn, allocationCodesToLoad), null);

                            // Operation IDs are gathered first, so all the operations are loaded
                            // in one batch call instead of one query per allocation.
                            List<String> prodOrderOperationIDs = new List<String>();
                            foreach (ResourceAllocationRow allocationRow in allAllocations.Rows)
                            {
                                prodOrderOperationIDs.Add(allocationRow.ProductionOrderOperationID);
                            }

                            BxPPSDataObjectSet.ProductionOrderOperationObjectList prodOrderOperationsData = ProdOrderOperationsQueryByCodesInsideTransaction(ppsModule, tx, prodOrderOperationIDs, false, false);

                            foreach (ResourceAllocationRow allocationRow in allAllocations.Rows)
                            {
                                BxPPSDataObjectSet.ProductionOrderOperationObjectRow prodOrderOperationRow = prodOrderOperationsData.FindByCode(allocationRow.ProductionOrderOperationID);
                                // An allocation whose operation is not found is still returned,
                                // with its Trans fields and PlannedQuantity left as loaded.
                                if (prodOrderOperationRow != null)
                                {
                                    allocationRow.OperationCodeTrans = prodOrderOperationRow.OperationCode;
                                    allocationRow.OperationNameTrans = prodOrderOperationRow.OperationName;
                                    allocationRow.MainProductCodeTrans = prodOrderOperationRow.MainProductCode;
                                    // These assignments only change the in-memory rows. Nothing in
                                    // this method saves them back to the database.
                                    allocationRow.PlannedQuantity = prodOrderOperationRow.PlannedQuantity;
                                }
                                rtnResourceAllocations.Add(allocationRow.Code, allocationRow);
                            }
                        }

                        tx.Commit();

                        return rtnResourceAllocations;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        #endregion



        /// <summary>
        /// Returns the capacity rows of one work center that overlap the window from
        /// dateFrom/timeFrom to dateTo/timeTo. Dates are compared first, and times only when the
        /// dates are equal.
        /// </summary>
        public virtual ResourceCapacityDataTable ResourceCapacityQuery(BxDALInterfaces.BxDBConnectionParams session, String workCenter, DateTime dateFrom, BxTime timeFrom, DateTime dateTo, BxTime timeTo)
        {
            using (BxPPSDALModule ppsModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxDALInterfaces.BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(ppsModule, session))
                {
                    try
                    {
                        string clause = BxDALInterfaces.BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ResourceCapacity.WorkCenterCodeColumn, workCenter);
                        // Keeps rows that end strictly after the window start. Example: with a
                        // window starting on day 5 at 08:00, a row ending on day 6 passes on its
                        // date and a row ending on day 5 at 09:00 passes on its time. A row ending
                        // on day 5 at 08:00 is dropped, because it only touches the start.
                        clause += " AND (" + BxDALInterfaces.BxModuleBase.ClauseGT(BxPPSDataSet.Me.ResourceCapacity.DateToColumn, dateFrom) + " OR (" + BxDALInterfaces.BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ResourceCapacity.DateToColumn, dateFrom) + " AND " + BxDALInterfaces.BxModuleBase.ClauseGT(BxPPSDataSet.Me.ResourceCapacity.TimeToColumn, timeFrom) + "))";
                        // The mirror test keeps rows that start strictly before the window end. A
                        // row starting exactly at dateTo/timeTo only touches the window and is
                        // excluded.
                        clause += " AND (" + BxDALInterfaces.BxModuleBase.ClauseLT(BxPPSDataSet.Me.ResourceCapacity.DateFromColumn, dateTo) + " OR (" + BxDALInterfaces.BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ResourceCapacity.DateFromColumn, dateTo) + " AND " + BxDALInterfaces.BxModuleBase.ClauseLT(BxPPSDataSet.Me.ResourceCapacity.TimeFromColumn, timeTo) + "))";

                        ResourceCapacityDataTable dt = ppsModule.ResourceCapacityQuery(tx, clause, null);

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
        /// Queries the reason table for the name of the given reason code.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="reasonCode"></param>
        /// <returns>resson name</returns>
        public virtual String ReasonNameGetByCode(BxDALInterfaces.BxDBConnectionParams session, String reasonCode)
        {
            using (BxPPSDALModule ppsModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxDALInterfaces.BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(ppsModule, session))
                {
                    try
                    {
                        // The lookup is done by the DAL module, and whatever it returns for the
                        // code is passed back unchanged.
                        String rtnReasonName = ppsModule.ReasonGetNameFromCode(tx, reasonCode);

                        tx.Commit();

                        return rtnReasonName;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        #region Resource Capacity Segment

        /// <summary>
        /// Updates and deletes resource capacity segments and validity them.
        /// </summary>
        /// <param name="tx"></param>
        /// <param name="dtableToUpdate"></param>
        /// <param name="dtableToDelete"></param>
        public void ResourceCapacitySegmentUpdateAndDeleteInner(BxDALInterfaces.BxIADONETTransaction tx, ResourceCapacitySegmentDataTable dtableToUpdate, ResourceCapacitySegmentDataTable dtableToDelete)
        {
            //Check whether there is anything to do. If both are empty than no need to run validator at the end.
            bool thereIsSomethingToDo = ((dtableToUpdate != null && dtableToUpdate.Count > 0) || (dtableToDelete != null && dtableToDelete.Count > 0));

            // Every row to update is checked before anything is written, so a ratio of zero or
            // below aborts the call before this method changes the database. Rows to delete are
            // not checked.
            if (dtableToUpdate != null)
            {
                foreach (ResourceCapacitySegmentRow rescapsegRow in dtableToUpdate)
                {
                    if (rescapsegRow.ProductiveRatio <= 0)
                    {
                        throw new Exception(L.ProductiveRatioCouldNotBeNegativeFormat(rescapsegRow.ShiftCode));
                    }
                }
            }

            bool hasBeenModified = false;
            // Starting from the extreme values means the first row always replaces both. After the
            // loops, dateFrom holds the earliest DateFrom and dateTo the latest DateFrom among all
            // updated and deleted rows. Example: rows with DateFrom on day 5 and day 2 give
            // dateFrom = day 2 and dateTo = day 5.
            DateTime dateFrom = DateTime.MaxValue;
            DateTime dateTo = DateTime.MinValue;

            if (dtableToUpdate != null && dtableToUpdate.Count > 0)
            {
                hasBeenModified = true;
                foreach (ResourceCapacitySegmentRow rescapsegRow in dtableToUpdate)
                {
                    if (dateFrom > rescapsegRow.DateFrom) dateFrom = rescapsegRow.DateFrom;
                    if (dateTo < rescapsegRow.DateFrom) dateTo = rescapsegRow.DateFrom;
                }
                // Updates are written before deletes, and both before validation, so the
                // validation script sees the final state of the segments.
                tx.UpdateUserTable(dtableToUpdate);
            }
            if (dtableToDelete != null && dtableToDelete.Count > 0)
            {
                hasBeenModified = true;
                foreach (ResourceCapacitySegmentRow rescapsegRow in dtableToDelete)
                {
                    if (dateFrom > rescapsegRow.DateFrom) dateFrom = rescapsegRow.DateFrom;
                    if (dateTo < rescapsegRow.DateFrom) dateTo = rescapsegRow.DateFrom;
                }
                tx.DeleteUserTable(dtableToDelete);
            }

            // hasBeenModified is true exactly when thereIsSomethingToDo is. Validation is
            // therefore skipped when both tables are null or empty, and when it does run, the
            // delete-empty mode is always chosen.
            if (hasBeenModified)
            {
                // Validation runs inside the caller's transaction. If it throws, the caller's
                // rollback also undoes the updates and deletes above.
                ResourceCapacitySegmentsValidateInner(tx,
                    thereIsSomethingToDo,
                    dateFrom, dateTo);
            }
        }

        /// <summary>
        /// Opens a writable transaction, disables auditing on it, and runs update, delete and
        /// validation as one unit, so a validation error rolls back every segment change.
        /// </summary>
        public void ResourceCapacitySegmentUpdateAndDelete(BxDALInterfaces.BxDBConnectionParams session, ResourceCapacitySegmentDataTable dtableToUpdate, ResourceCapacitySegmentDataTable dtableToDelete)
        {
            using (BxPPSDALModule ppsModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxDALInterfaces.BxIADONETTransaction tx = this.StartADONETTransaction(ppsModule, session))
                {
                    try
                    {
                        // AuditDisable is called before the inner writes, so it applies to all of
                        // them and to the validation script run in this transaction.
                        tx.AuditDisable();

                        ResourceCapacitySegmentUpdateAndDeleteInner(tx, dtableToUpdate, dtableToDelete);

                        tx.Commit();
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        // Unlike the other methods, this wrapper replaces the message with fixed
                        // text. The validation script's own error text is only available through
                        // InnerException.
                        throw new Exception("Could not update or delete Resource Capacity Segments ", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Compares each segment row with the next one, in the order the query returns them, and
        /// collects coded error strings instead of throwing.
        /// </summary>
        private List<String> ResourceCapacitySegmentsValidator(BxDALInterfaces.BxIADONETTransaction tx)
        {
            List<String> errorMessageList = new List<String>();
            String code;
            DateTime dateFrom, dateTo, nextSegmentDate, prevSegmentDate;
            BxTime timeFrom, timeTo;
            String nextCode, prevCode, workCenterCode, employeeResCode, toolCode, constraintCode;
            decimal productiveRatio;
            String codeF;
            DateTime dateFromF, dateToF, nextSegmentDateF, prevSegmentDateF;
            BxTime timeFromF, timeToF;
            String nextCodeF, prevCodeF, workCenterCodeF, employeeResCodeF, toolCodeF, constraintCodeF;
            decimal productiveRatioF;

            String query = BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceCapacitySegment.WorkCenterCodeColumn) + ", " +
                BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceCapacitySegment.EmployeeResCodeColumn) + ", " +
                BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceCapacitySegment.ToolCodeColumn) + ", " +
                BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceCapacitySegment.ConstraintCodeColumn) + ", " +
                BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceCapacitySegment.DateFromColumn) + ", " +
                BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceCapacitySegment.TimeFromColumn) + ", " +
                BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceCapacitySegment.TimeToColumn);
            ResourceCapacitySegmentDataTable rescapsegTable = tx.QueryDataTable<ResourceCapacitySegmentDataTable>(null, query);

            // With zero or one row there is no pair to compare, so no checks run, the ratio check
            // included, and an empty list is returned.
            if (rescapsegTable.Count >= 2)
            {
                // The plain variables hold the earlier row of a pair and the F variables hold the
                // later row. At the end of each pass the later row's values move into the plain
                // variables, so each adjacent pair is checked exactly once.
                ResourceCapacitySegmentRow rescapsegRow = rescapsegTable[0];

                #region first row
                code = rescapsegRow.Code;
                dateFrom = rescapsegRow.DateFrom;
                dateTo = rescapsegRow.DateTo;
                nextSegmentDate = rescapsegRow.NextSegmentDate;
                prevSegmentDate = rescapsegRow.PrevSegmentDate;
                timeFrom = rescapsegRow.TimeFrom;
                timeTo = rescapsegRow.TimeTo;
                nextCode = rescapsegRow.NextCode;
                prevCode = rescapsegRow.PrevCode;
                workCenterCode = rescapsegRow.WorkCenterCode;
                employeeResCode = rescapsegRow.EmployeeResCode;
                toolCode = rescapsegRow.ToolCode;
                constraintCode = rescapsegRow.ConstraintCode;
                productiveRatio = rescapsegRow.ProductiveRatio;
                #endregion

                #region invoking row
                for (int ictr = 1; ictr < rescapsegTable.Count; ictr++)
                {
                    ResourceCapacitySegmentRow rescapsegRowF = rescapsegTable[ictr];

                    #region invoking rows data-filling
                    codeF = rescapsegRowF.Code;
                    dateFromF = rescapsegRowF.DateFrom;
                    dateToF = rescapsegRowF.DateTo;
                    nextSegmentDateF = rescapsegRowF.NextSegmentDate;
                    prevSegmentDateF = rescapsegRowF.PrevSegmentDate;
                    timeFromF = rescapsegRowF.TimeFrom;
                    timeToF = rescapsegRowF.TimeTo;
                    nextCodeF = rescapsegRowF.NextCode;
                    prevCodeF = rescapsegRowF.PrevCode;
                    workCenterCodeF = rescapsegRowF.WorkCenterCode;
                    employeeResCodeF = rescapsegRowF.EmployeeResCode;
                    toolCodeF = rescapsegRowF.ToolCode;
                    constraintCodeF = rescapsegRowF.ConstraintCode;
                    productiveRatioF = rescapsegRowF.ProductiveRatio;
                    #endregion

                    #region productive-ratio validation
                    // The ratio test applies to the earlier row of each pair.
                    if (productiveRatio <= 0)
                    {
                        String errorMsg = "E:704:Productive Ratio is not positive (value=" + productiveRatio.ToString() + ") for Resource Capacity Segment: Code=" + code + " in BXPRESCAPSEG";
                        errorMessageList.Add(errorMsg);
                    }
                    #endregion
                    #region equality checked by primitive data-types
                    // A null NextCode ends a chain. The following row must then belong to a
                    // different resource, differing in at least one of work center, employee, tool
                    // or constraint code; otherwise E:701 is recorded.
                    if (nextCode == null)
                    {
                        if (workCenterCode == workCenterCodeF && employeeResCode == employeeResCodeF && toolCode == toolCodeF && constraintCode == constraintCodeF)
                        {
                            String errorMsg = "E:701: Resource Capacity Segment Chain Error. (Codes: " + code + ", " + codeF + ")";
                            errorMessageList.Add(errorMsg);
                        }
                    }
                    else
                    {
                        // Otherwise the links must agree in both directions. Example: if
                        // A.NextCode is B but B.PrevCode is C, the pair A, B gets E:701.
                        if (nextCode != codeF || code != prevCodeF)
                        {
                            String errorMsg = "E:701: Resource Capacity Segment Chain Error. (Codes: " + code + ", " + codeF + ")";
                            errorMessageList.Add(errorMsg);
                        }
                        #region test overlapping
                        // The segment must end and start no later than the start of the following segment.
                        if (dateTo > dateFromF || (dateTo == dateFromF && timeTo.CompareTo(timeFromF) == 1) || dateFrom > dateFromF || (dateFrom == dateFromF && timeFrom.CompareTo(timeFromF) == 1))
                        {
                            // Example: the earlier segment ends on day 3 at 10:00 and the
                            // following one starts on day 3 at 09:00. The dates are equal and
                            // timeTo.CompareTo(timeFromF) returns 1, so E:702 is recorded.
                            String errorMsg = "E:702: Resource Capacity Segment Overlap Error. (Codes: " + code + ", " + codeF + ")";
                            errorMessageList.Add(errorMsg);
                        }
                        #endregion
                        // The stored date links must match the real dates: the earlier row's
                        // NextSegmentDate must equal the following row's DateFrom, and the
                        // following row's PrevSegmentDate must equal the earlier row's DateFrom.
                        // Any mismatch adds E:703.
                        if (nextSegmentDate != dateFromF || dateFrom != prevSegmentDateF)
                        {
                            String errorMsg = "E:703: Resource Capacity Segment Date-Chain Error. (Codes: " + code + ", " + codeF + ")";
                            errorMessageList.Add(errorMsg);
                        }
                    }
                    #endregion

                    // The following row becomes the earlier row for the next pass.
                    code = rescapsegRowF.Code;
                    dateFrom = rescapsegRowF.DateFrom;
                    dateTo = rescapsegRowF.DateTo;
                    nextSegmentDate = rescapsegRowF.NextSegmentDate;
                    prevSegmentDate = rescapsegRowF.PrevSegmentDate;
                    timeFrom = rescapsegRowF.TimeFrom;
                    timeTo = rescapsegRowF.TimeTo;
                    nextCode = rescapsegRowF.NextCode;
                    prevCode = rescapsegRowF.PrevCode;
                    workCenterCode = rescapsegRowF.WorkCenterCode;
                    employeeResCode = rescapsegRowF.EmployeeResCode;
                    toolCode = rescapsegRowF.ToolCode;
                    constraintCode = rescapsegRowF.ConstraintCode;
                    productiveRatio = rescapsegRowF.ProductiveRatio;
                }
                #endregion
            }

            return errorMessageList;
        }

        /// <summary>
        /// Runs a server-side SQL script over the segments from dateFrom onward, gathers the
        /// messages the script reports, and throws if any of them carries an error code.
        /// </summary>
        protected virtual void ResourceCapacitySegmentsValidateInner(BxDALInterfaces.BxIADONETTransaction tx,
                   bool mustDeleteEmptyRescapseg, DateTime dateFrom, DateTime dateTo)
        {
            IList<SqlError> errorMessages;
            String errorMessage = null;

            if (BxCoreUtility.DBTYPE_HANA) //For HANA
            {
            }
            else
            {
                String sqlParam1 = " WHERE " + "U_BXPDtFr" + " >= " + BxCoreUtility.ToSQLString(dateFrom);

                if (mustDeleteEmptyRescapseg)
                {
                    // The same date filter goes into both placeholders, written with AND for one
                    // and WHERE for the other to suit where each placeholder sits in the script.
                    String operatorAnd = " AND " + "U_BXPDtFr" + " >= " + BxCoreUtility.ToSQLString(dateFrom);
                    // Placeholder names and their replacement texts are passed as alternating
                    // array entries. The returned SqlError list holds the messages the script
                    // raised while it ran.
                    errorMessages = tx.ExecuteSQLFileInThisTransaction("bxrescapsegDeleteEmpty.sql", new String[] { "%SQLBXPRESCAPSEGDateFromTo_0", operatorAnd, "%SQLBXPRESCAPSEGDateFromTo_1", sqlParam1 });

                    foreach (SqlError errorMsg in errorMessages)
                    {
                        BxCoreUtility.DebugWriteLine(errorMsg.Message);
                        // errorMessage starts as null, and C# concatenation treats null as an
                        // empty string, so the first message yields just that text plus a newline.
                        // It stays null only if the script reported nothing.
                        errorMessage += errorMsg.Message + "\n";
                    }

                    if (errorMessage != null)
                    {
                        // Colons become '|' before the test. A message such as 'E:702: overlap'
                        // turns into 'E|702| overlap' and triggers the throw, while text
                        // containing no 'E:' is only written to debug output. The thrown message
                        // keeps the '|' form with CRLF line breaks.
                        errorMessage = errorMessage.Replace(':', '|');
                        if (errorMessage.Contains("E|")) throw new Exception(errorMessage.Replace("\n", "\r\n"));
                    }
                }
                else
                {
                    // Without delete-empty mode, the plain validation script runs with a single
                    // placeholder for the date filter. Messages are handled the same way.
                    errorMessages = tx.ExecuteSQLFileInThisTransaction("bxrescapseg.sql", new String[] { "%SQLBXPRESCAPSEGDateFromTo", sqlParam1 });
                    errorMessage = null;
                    foreach (SqlError errorMsg in errorMessages)
                    {
                        BxCoreUtility.DebugWriteLine(errorMsg.Message);
                        errorMessage += errorMsg.Message + "\n";
                    }

                    if (errorMessage != null)
                    {
                        errorMessage = errorMessage.Replace(':', '|');
                        if (errorMessage.Contains("E|")) throw new Exception(errorMessage.Replace("\n", "\r\n"));
                    }
                }
            }
        }

        #region SetPastToClosedForProdOrder()
        /// <summary>
        /// Sets cappacity segments that are attached to the given production order as past(closed for scheduling/replanning) if any.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="docEntry"></param>
        public void ResourceCapacitySegmentSetPastToClosedForProdOrder(BxDALInterfaces.BxDBConnectionParams session, int docEntry)
        {
            using (BxDALInterfaces.BxIADONETTransaction tx = this.StartADONETTransaction(this.GetDALModule(), session))
            {
                // docEntry is an int, so its text is placed straight into the statement. The
                // subquery selects the allocations of that production order, and every segment
                // pointing to one of them gets IsClosed set to 'Y'.
                string strSQL = "UPDATE " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ResourceCapacitySegment) + " SET " +
                    BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ResourceCapacitySegment.IsClosedColumn) + "='Y'" +
                    " WHERE " + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ResourceCapacitySegment.ResourceAllocationCodeColumn) +
                    " IN (SELECT " + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ResourceAllocation.CodeColumn) + " FROM " +
                    BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ResourceAllocation) + " WHERE " +
                    BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ResourceAllocation.ProductionOrderDocEntryColumn) + "=" +
                    docEntry + " )";

                try
                {
                    // GetRecordset only executes the statement here. The returned recordset is
                    // disposed at once because nothing is read from it.
                    using (tx.GetRecordset(strSQL))
                    {
                    }

                    tx.Commit();
                }
                catch (Exception)
                {
                    // After the rollback the exception is not rethrown, so the method returns
                    // normally whether or not the update succeeded.
                    tx.Rollback();
                }
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Updates and deletes resource allocations.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="allocationsToUpdate"></param>
        /// <param name="allocationsToDelete"></param>
        public void ResourceAllocationUpdateAndDelete(BxDALInterfaces.BxDBConnectionParams session, ResourceAllocationDataTable allocationsToUpdate, ResourceAllocationDataTable allocationsToDelete)
        {
            using (BxPPSDALModule ppsModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxDALInterfaces.BxIADONETTransaction tx = this.StartADONETTransaction(ppsModule, session))
                {
                    try
                    {
                        // The writes happen in ResourceAllocationUpdateAndDeleteInTX within this
                        // transaction. This wrapper adds only commit, rollback and exception
                        // wrapping.
                        ResourceAllocationUpdateAndDeleteInTX(allocationsToUpdate, allocationsToDelete, tx);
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
        /// Updates and deletes resource allocations.
        /// </summary>
        /// <param name="tx"></param>
        /// <param name="allocationsToUpdate"></param>
        /// <param name="allocationsToDelete"></param>
        public void ResourceAllocationUpdateAndDeleteInTX(ResourceAllocationDataTable allocationsToUpdate, ResourceAllocationDataTable allocationsToDelete, BxDALInterfaces.BxIADONETTransaction tx)
        {
            // Either table may be null and is then skipped. Updates are sent before deletes, and
            // no validation of the allocations runs here.
            if (allocationsToUpdate != null)
                tx.UpdateUserTable(allocationsToUpdate);
            if (allocationsToDelete != null)
                tx.DeleteUserTable(allocationsToDelete);
        }

        /// <summary>
        /// Queries the resource features related to this work center
        /// </summary>
        /// <param name="session"></param>
        /// <param name="workCenterCode"></param>
        /// <returns></returns>

        public virtual ResourceFeatureDataTable ResourceFeaturesQueryForWorkCenter(BxDALInterfaces.BxDBConnectionParams session, string workCenterCode)
        {
            // An empty work center code returns before any DAL module or transaction is opened
            // here.
            if (BxCoreUtility.IsEmpty(workCenterCode))
                return ResourceFeaturesQuery(session, null, null, 0); //If no work center is given, load all unassigned resource features
            using (BxPPSDALModule ppsModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxDALInterfaces.BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(ppsModule, session))
                {
                    try
                    {
                        // The filter uses the plain column name, with the code quoted by
                        // ToSQLString.
                        string sqlWhere = BxPPSDataSet.Me.WorkCenterFeatures.WorkCenterColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(workCenterCode);

                        WorkCenterFeaturesDataTable workCenterFeaturesTable = ppsModule.WorkCenterFeaturesQuery(tx, sqlWhere, null);

                        ResourceFeatureDataTable retDT = BxPPSDataSet.Me.NewResourceFeatureDataTable();

                        foreach (WorkCenterFeaturesRow wcFeatureRow in workCenterFeaturesTable)
                        {
                            ResourceFeatureRow resourceFeatRow = retDT.NewResourceFeatureRow();
                            // Each linked feature is fetched with its own query, so the number of
                            // queries grows with the number of features on the work center.
                            ResourceFeatureRow queriedFeatureForResourceWC = ppsModule.ResourceFeatureGetByCode(tx, wcFeatureRow.Feature);
                            // The fetched row is copied into a new row of retDT because an ADO.NET
                            // DataRow belongs to one table and cannot be added to another as it
                            // is.
                            BxCoreUtility.CloneRowTyped(queriedFeatureForResourceWC, resourceFeatRow);
                            retDT.AddResourceFeatureRow(resourceFeatRow);
                        }

                        tx.Commit();
                        return retDT;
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
        /// Queries the resource capacity segments for a given work center
        /// </summary>
        /// <param name="session"></param>
        /// <param name="workCenterCode"></param>
        /// <returns></returns>
        public virtual ResourceCapacitySegmentDataTable ResourceCapacitySegmentQueryForWorkCenter(BxDALInterfaces.BxDBConnectionParams session, string workCenterCode)
        {
            // The shared dataset's segment table is used here only to name its WorkCenterCode
            // column in the filter.
            ResourceCapacitySegmentDataTable resourceCapSegmentDT = BxPPSDataSet.Me.ResourceCapacitySegment;
            string predicate = BxDALInterfaces.BxModuleBase.ClauseEQ(resourceCapSegmentDT.WorkCenterCodeColumn, workCenterCode);

            // This method takes its DAL module from GetDALModule rather than from the session's
            // module manager that the other methods here use.
            using (BxPPSDALModule ppsModule = this.GetDALModule())
            {
                using (BxDALInterfaces.BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(ppsModule, session))
                {
                    try
                    {
                        ResourceCapacitySegmentDataTable resourceCapSegQuery = tx.QueryDataTable<ResourceCapacitySegmentDataTable>(predicate, null);
                        tx.Commit();
                        return resourceCapSegQuery;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }
        #endregion
    }
}
