/*
 * Extends the stored capacity segments of work centers, employee resources, tools and constraints
 * over a requested date range. It also reads resource allocation records, chiefly unavailability
 * periods with resource and reason names filled in. The two public ResourceCapacitySegmentsCreate
 * entry points open a transaction and resolve resource rows, either with one IN query per type or
 * one code at a time. They pass those rows through the ResourceCapacitySegmentsCreateInner
 * overloads to the per-row overload, which fills the stretch before FirstCapacityDate and after
 * LastCapacityDate and writes both dates back to the resource table.
 * ResourceCapacitySegmentGetSibling supplies the existing segment bordering each new stretch. The
 * from and to dates travel by ref through every layer, so an adjustment made for one resource
 * carries into later resources and into the final ResourceCapacitySegmentsValidateInner call,
 * which runs only when something changed.
 */
using System;
using BxLibCore;
using BxPPSDataSets;
using BxDALInterfaces;
using BxPPSDALModules;
using System.Collections.Generic;
using BxDALforADONET;
using System.Data;
using BxLib;
using BxPPS_BLL;
using BxPPS_DAL;


namespace TorveRex {
  public partial class BxPPSBLLModule : BxBLLModule {

    //***********************************************************************************
    //                      RESOURCE CAPACITY SEGMENTS ROUTINES
    //***********************************************************************************
    public BxPPSDataSet.ResourceCapacitySegmentRow ResourceCapacitySegmentGetSibling(
                     BxIADONETTransaction tx,
                     BxPPSDataSet.IResourceRow resourceRow,
                     DateTime date,
                     bool next) {

      // Finds the one capacity segment of this resource that starts nearest to the given moment on
      // the chosen side. With next true it is the earliest segment starting strictly after it, and
      // with next false the latest segment starting strictly before it. The moment is compared as
      // DateFrom plus TimeFrom, with the time built from hour and minute only, so seconds in date
      // play no part. Returns null when nothing qualifies. Example: next true at day 5, 00:00
      // matches segments on day 5 with TimeFrom after 00:00, or on any later day.
      var capSegTable = new BxPPSDataSet.ResourceCapacitySegmentDataTable();

      // Each resource type keeps its code in its own column of the segment table, so the type
      // picks the column the code is matched against. The trailing AND joins that condition to the
      // date condition built below. Any other resource type throws.
      string filter = null;
      switch (resourceRow.ResourceType) {
        case BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter:
          filter = BxModuleBase.ClauseEQ(capSegTable.WorkCenterCodeColumn, resourceRow.Code) + " AND ";
          break;
        case BxPPSDataSet.VVOperationResourceTypeEnum.EmpResource:
          filter = BxModuleBase.ClauseEQ(capSegTable.EmployeeResCodeColumn, resourceRow.Code) + " AND ";
          break;
        case BxPPSDataSet.VVOperationResourceTypeEnum.Tool:
          filter = BxModuleBase.ClauseEQ(capSegTable.ToolCodeColumn, resourceRow.Code) + " AND ";
          break;
        case BxPPSDataSet.VVOperationResourceTypeEnum.Constraint:
          filter = BxModuleBase.ClauseEQ(capSegTable.ConstraintCodeColumn, resourceRow.Code) + " AND ";
          break;
        default:
          throw new Exception(BxPPSLocalization.C.ExceptionUnhandledResourceType(resourceRow.ResourceType.ToString()));
      }

      string orderByColumnsName;
      // Both directions use strict comparisons, so a segment starting exactly at the given day and
      // time is never returned as its own sibling.
      if (next) {
        filter += "((" + BxModuleBase.ClauseEQ(capSegTable.DateFromColumn, date) + " AND "
             + BxModuleBase.ClauseGT(capSegTable.TimeFromColumn, new BxTime(date.Hour, date.Minute)) + ") OR "
             + BxModuleBase.ClauseGT(capSegTable.DateFromColumn, date) + ")";
        // The sort direction follows the search direction, so the first row read is the closest
        // one: ascending for the next segment, descending for the previous one.
        orderByColumnsName = BxModuleBase.QDBColumnName(capSegTable.DateFromColumn) + ", "
                          + BxModuleBase.QDBColumnName(capSegTable.TimeFromColumn);

      } else {
        filter += "((" + BxModuleBase.ClauseEQ(capSegTable.DateFromColumn, date) + " AND "
             + BxModuleBase.ClauseLT(capSegTable.TimeFromColumn, new BxTime(date.Hour, date.Minute)) + ") OR "
             + BxModuleBase.ClauseLT(capSegTable.DateFromColumn, date) + ")";
        orderByColumnsName = BxModuleBase.QDBColumnName(capSegTable.DateFromColumn) + " DESC, "
                          + BxModuleBase.QDBColumnName(capSegTable.TimeFromColumn) + " DESC";
      }

      // The adapter gets the filter, the sort order and a count of 1. Fill's return value is taken
      // as the number of rows read, and only exactly one counts as a hit.
      var adapter = new BxDataTableAdapter(tx, capSegTable, filter, orderByColumnsName, 1);
      int res = adapter.Fill();
      if (res == 1) return capSegTable.Rows[0] as BxPPSDataSet.ResourceCapacitySegmentRow;
      else return null;
    }

    /// <summary>
    /// Looks up a single resource by type and code, then delegates to the per-row overload,
    /// reporting through hasDatabaseChanged whether any capacity date was set. Work centers come
    /// through the DAL's WorkCenterGetByCode, and the other three types through a key lookup on the
    /// transaction. fromDate and toDate are passed on by ref, so the caller sees them cut to
    /// midnight and possibly moved to the dates segment creation returned.
    /// </summary>
    protected void ResourceCapacitySegmentsCreateInner(BxPPSDALModule dal,
                                                        BxIADONETTransaction tx,
                                                        BxPPSDataSet.VVOperationResourceTypeEnum resourceType,
                                                        string resourceCode,
                                                        ref DateTime fromDate,
                                                        ref DateTime toDate,
                                                        out bool hasDatabaseChanged) {
      BxPPSDataSet.IResourceRow resourceRow = null;

      switch (resourceType) {
        case BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter:
          resourceRow = dal.WorkCenterGetByCode(tx, resourceCode);
          break;

        case BxPPSDataSet.VVOperationResourceTypeEnum.EmpResource:
          resourceRow = tx.GetByKey<BxPPSDataSet.EmpResourceRow>(BxPPSDataSet.Me, resourceCode);
          break;

        case BxPPSDataSet.VVOperationResourceTypeEnum.Tool:
          resourceRow = tx.GetByKey<BxPPSDataSet.ToolRow>(BxPPSDataSet.Me, resourceCode);
          break;

        case BxPPSDataSet.VVOperationResourceTypeEnum.Constraint:
          resourceRow = tx.GetByKey<BxPPSDataSet.ConstraintRow>(BxPPSDataSet.Me, resourceCode);
          break;

        default:
          throw new Exception(BxPPSLocalization.C.ExceptionUnhandledResourceType(resourceType.ToString()));
      }

      hasDatabaseChanged = ResourceCapacitySegmentsCreateInner(tx,
                                                                resourceType,
                                                                ref fromDate,
                                                                ref toDate,
                                                                resourceRow,
                                                                dal);
    }

    /// <summary>
    /// Runs the per-row overload on every row of an already loaded resource table and ORs the
    /// results, so one changed resource is enough to return true. The table is cast to the concrete
    /// table class of resourceType, so the table and the type must match or the cast throws.
    /// Because the dates are shared by ref, each row starts from the dates the previous row left.
    /// An empty table returns false without touching anything.
    /// </summary>
    private bool ResourceCapacitySegmentsCreateInner(BxIADONETTransaction tx,
                                                      BxPPSDataSet.VVOperationResourceTypeEnum resourceType,
                                                      ref DateTime fromDate,
                                                      ref DateTime toDate,
                                                      BxPPSDataSet.IResourceDataTable resourceTable,
                                                      BxPPSDALModule dal) {
      bool hasDatabaseChanged = false;
      switch (resourceType) {
        case BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter:
          foreach (BxPPSDataSet.WorkCenterRow workcenterRow in (BxPPSDataSet.WorkCenterDataTable)resourceTable) {
            hasDatabaseChanged |= ResourceCapacitySegmentsCreateInner(tx,
                                                                        resourceType,
                                                                        ref fromDate,
                                                                        ref toDate,
                                                                        workcenterRow,
                                                                        dal);
          }
          break;

        case BxPPSDataSet.VVOperationResourceTypeEnum.EmpResource:
          foreach (BxPPSDataSet.EmpResourceRow empResourceRow in (BxPPSDataSet.EmpResourceDataTable)resourceTable) {
            hasDatabaseChanged |= ResourceCapacitySegmentsCreateInner(tx,
                                                                        resourceType,
                                                                        ref fromDate,
                                                                        ref toDate,
                                                                        empResourceRow,
                                                                        dal);
          }
          break;

        case BxPPSDataSet.VVOperationResourceTypeEnum.Tool:
          foreach (BxPPSDataSet.ToolRow toolRow in (BxPPSDataSet.ToolDataTable)resourceTable) {
            hasDatabaseChanged |= ResourceCapacitySegmentsCreateInner(tx,
                                                                        resourceType,
                                                                        ref fromDate,
                                                                        ref toDate,
                                                                        toolRow,
                                                                        dal);
          }
          break;

        case BxPPSDataSet.VVOperationResourceTypeEnum.Constraint:
          foreach (BxPPSDataSet.ConstraintRow constraintRow in (BxPPSDataSet.ConstraintDataTable)resourceTable) {
            hasDatabaseChanged |= ResourceCapacitySegmentsCreateInner(tx,
                                                                        resourceType,
                                                                        ref fromDate,
                                                                        ref toDate,
                                                                        constraintRow,
                                                                        dal);
          }
          break;

        default:
          throw new Exception(BxPPSLocalization.C.ExceptionUnhandledResourceType(resourceType.ToString()));
      }

      return hasDatabaseChanged;
    }

    /// <summary>
    /// Requests capacity segments for one resource only for the parts of fromDate..toDate that lie
    /// outside its current FirstCapacityDate..LastCapacityDate span. It then stores the new bounds
    /// on the row and in the resource's database table. Returns true when either bound was set.
    /// </summary>
    private bool ResourceCapacitySegmentsCreateInner(BxIADONETTransaction tx,
                                                      BxPPSDataSet.VVOperationResourceTypeEnum resourceType,
                                                      ref DateTime fromDate,
                                                      ref DateTime toDate,
                                                      BxPPSDataSet.IResourceRow resourceRow,
                                                      BxPPSDALModules.BxPPSDALModule dal) {

      // Both bounds are cut to midnight, so every comparison with the stored capacity dates below
      // is a whole-day comparison; the caller's variables change too.
      fromDate = fromDate.Date;
      toDate = toDate.Date;

      bool executeUpdateResource;
      bool hasDatabaseChanged = false;

      // The sequence service is fetched once here and handed to each ResourceCapacitySegmentCreate
      // call below.
      var seqService = BxPPS_BLLModulesManager.Get(tx.DBConnectionParams).GetSequenceService();

      // Auditing stays off for the segment creation and the date update. The finally block
      // switches it back on even when creation or the update throws, so the transaction is not
      // left with auditing disabled.
      try {
        // Disable auditing
        tx.AuditDisable();

        // No capacity recorded yet, so the whole requested range is requested with no neighbouring
        // segment on either side. The code treats a null date coming back through a ref local as
        // nothing created for that end. A non-null date becomes the new bound and the resource's
        // first or last capacity date.
        if (BxCoreUtility.IsNullDate(resourceRow.FirstCapacityDate)) {
          DateTime currentFromDate = fromDate;
          DateTime currentToDate = toDate;
          ResourceCapacitySegmentCreate(tx,
                                        resourceRow,
                                        ref currentFromDate,
                                        ref currentToDate,
                                        null,
                                        null,
                                        seqService,
                                        dal);

          if (!BxCoreUtility.IsNullDate(currentFromDate)) {
            fromDate = currentFromDate;
            resourceRow.FirstCapacityDate = fromDate;
            hasDatabaseChanged = true;
          }

          // The two ends are checked separately, so a single non-null end is enough to mark the
          // resource as changed.
          if (!BxCoreUtility.IsNullDate(currentToDate)) {
            toDate = currentToDate;
            resourceRow.LastCapacityDate = toDate;
            hasDatabaseChanged = true;
          }


        } else {
          // The request starts before existing coverage, so the fill runs from fromDate up to the
          // day before FirstCapacityDate. Example: FirstCapacityDate on day 10 and fromDate on day
          // 1 request days 1 to 9. The earliest segment starting after midnight of day 9 is passed
          // as the following neighbour.
          if (fromDate < resourceRow.FirstCapacityDate.Date) {
            DateTime currentFromDate = fromDate;
            DateTime currentToDate = resourceRow.FirstCapacityDate.Date.AddDays(-1);

            BxPPSDataSet.ResourceCapacitySegmentRow afterRow = ResourceCapacitySegmentGetSibling(tx,
                                                                                                  resourceRow,
                                                                                                  currentToDate,
                                                                                                  true);

            ResourceCapacitySegmentCreate(tx,
                                          resourceRow,
                                          ref currentFromDate,
                                          ref currentToDate,
                                          null,
                                          afterRow,
                                          seqService,
                                          dal);

            // Only FirstCapacityDate moves here. The returned currentToDate is not read, so
            // LastCapacityDate is left to the branch below.
            if (!BxCoreUtility.IsNullDate(currentFromDate)) {
              fromDate = currentFromDate;
              resourceRow.FirstCapacityDate = fromDate;
              hasDatabaseChanged = true;
            }
          }

          // The request ends after existing coverage, so the fill runs from the day after
          // LastCapacityDate to toDate. The latest segment starting before midnight of that first
          // new day is passed as the preceding neighbour. Example: LastCapacityDate on day 20 and
          // toDate on day 25 request days 21 to 25. Both branches can run in one call when the
          // request overhangs both ends.
          if (toDate > resourceRow.LastCapacityDate.Date) {

            DateTime currentFromDate = resourceRow.LastCapacityDate.Date.AddDays(1);
            DateTime currentToDate = toDate;

            BxPPSDataSet.ResourceCapacitySegmentRow beforeRow = ResourceCapacitySegmentGetSibling(tx,
                                                                                                  resourceRow,
                                                                                                  currentFromDate,
                                                                                                  false);

            ResourceCapacitySegmentCreate(tx,
                                          resourceRow,
                                          ref currentFromDate,
                                          ref currentToDate,
                                          beforeRow,
                                          null,
                                          seqService,
                                          dal);

            // This mirrors the earlier branch: only LastCapacityDate moves, and only when a
            // non-null end date comes back.
            if (!BxCoreUtility.IsNullDate(currentToDate)) {
              toDate = currentToDate;
              resourceRow.LastCapacityDate = toDate;
              hasDatabaseChanged = true;
            }
          }
        }

        executeUpdateResource = hasDatabaseChanged;

        // The new bounds go out as a direct UPDATE on the resource type's own table, keyed by its
        // code. Both columns are set even when only one of them changed.
        if (hasDatabaseChanged) {
          string updateSql = null;
          switch (resourceType) {
            case BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter:
              updateSql = "UPDATE " + BxModuleBase.QDBTableName(BxPPSDataSet.Me.WorkCenter)
                         + " SET " + BxModuleBase.ClauseEQ(BxPPSDataSet.Me.WorkCenter.FirstCapacityDateColumn, resourceRow.FirstCapacityDate) + ", "
                                   + BxModuleBase.ClauseEQ(BxPPSDataSet.Me.WorkCenter.LastCapacityDateColumn, resourceRow.LastCapacityDate)
                         + " WHERE " + BxModuleBase.ClauseEQ(BxPPSDataSet.Me.WorkCenter.CodeColumn, resourceRow.Code);
              break;

            case BxPPSDataSet.VVOperationResourceTypeEnum.EmpResource:
              updateSql = "UPDATE " + BxModuleBase.QDBTableName(BxPPSDataSet.Me.EmpResource)
                         + " SET " + BxModuleBase.ClauseEQ(BxPPSDataSet.Me.EmpResource.FirstCapacityDateColumn, resourceRow.FirstCapacityDate) + ", "
                                   + BxModuleBase.ClauseEQ(BxPPSDataSet.Me.EmpResource.LastCapacityDateColumn, resourceRow.LastCapacityDate)
                         + " WHERE " + BxModuleBase.ClauseEQ(BxPPSDataSet.Me.EmpResource.CodeColumn, resourceRow.Code);
              break;

            case BxPPSDataSet.VVOperationResourceTypeEnum.Tool:
              updateSql = "UPDATE " + BxModuleBase.QDBTableName(BxPPSDataSet.Me.Tool)
                         + " SET " + BxModuleBase.ClauseEQ(BxPPSDataSet.Me.Tool.FirstCapacityDateColumn, resourceRow.FirstCapacityDate) + ", "
                                   + BxModuleBase.ClauseEQ(BxPPSDataSet.Me.Tool.LastCapacityDateColumn, resourceRow.LastCapacityDate)
                         + " WHERE " + BxModuleBase.ClauseEQ(BxPPSDataSet.Me.Tool.CodeColumn, resourceRow.Code);
              break;

            case BxPPSDataSet.VVOperationResourceTypeEnum.Constraint:
              updateSql = "UPDATE " + BxModuleBase.QDBTableName(BxPPSDataSet.Me.Constraint)
                         + " SET " + BxModuleBase.ClauseEQ(BxPPSDataSet.Me.Constraint.FirstCapacityDateColumn, resourceRow.FirstCapacityDate) + ", "
                                   + BxModuleBase.ClauseEQ(BxPPSDataSet.Me.Constraint.LastCapacityDateColumn, resourceRow.LastCapacityDate)
                         + " WHERE " + BxModuleBase.ClauseEQ(BxPPSDataSet.Me.Constraint.CodeColumn, resourceRow.Code);
              break;

            default:
              throw new Exception(BxPPSLocalization.C.ExceptionUnhandledResourceType(resourceType.ToString()));
          }

          // The command is disposed in a finally so it is released even if the UPDATE fails. The
          // failure still propagates, and the outer finally re-enables auditing.
          var updateCmd = new BxSqlCommand(updateSql, tx);
          try {
            updateCmd.ExecuteNonQuery();
          } finally {
            updateCmd.Dispose();
          }
        }
      } finally {
        // Reenable auditing
        tx.AuditEnable(tx.DBConnectionParams, null);
      }

      return executeUpdateResource;
    }

    /// <summary>
    /// Requests missing capacity segments for several groups of resources in one transaction, each
    /// group being a resource type with its list of codes. Each group's codes are loaded with one
    /// IN query, and the loaded table goes to the table overload. After all groups, validation runs
    /// once over the final date range, and only if some resource changed. Any failure rolls back
    /// the whole batch and is rethrown as a new Exception with the original as the inner exception.
    /// </summary>
    public void ResourceCapacitySegmentsCreate(BxDBConnectionParams session,
        List<KeyValuePair<BxPPSDataSet.VVOperationResourceTypeEnum, List<string>>> resourceTypeResourceListPairs,
        DateTime fromDate, DateTime toDate) {

      // The using blocks dispose the DAL module and the transaction after either the commit or the
      // rollback.
      using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
        using (var tx = StartADONETTransaction(dal, session)) {
          try {
            bool hasDatabaseChanged = false;

            foreach (KeyValuePair<BxPPSDataSet.VVOperationResourceTypeEnum, List<string>> pair in resourceTypeResourceListPairs) {
              // The codes are copied into a new list before querying. A group with no codes is
              // skipped, so no IN clause is ever built from an empty list.
              List<string> resourceList = new List<string>();
              foreach (string resourceCode in pair.Value) resourceList.Add(resourceCode);

              if (resourceList.Count > 0) {
                BxPPSDataSet.IResourceDataTable resourceTable;
                switch (pair.Key) {
                  case BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter:
                    resourceTable = tx.QueryDataTable<BxPPSDataSet.WorkCenterDataTable>(BxCoreUtility.ClauseIN(BxPPSDataSet.Me.WorkCenter.CodeColumn, resourceList));
                    break;

                  case BxPPSDataSet.VVOperationResourceTypeEnum.EmpResource:
                    resourceTable = tx.QueryDataTable<BxPPSDataSet.EmpResourceDataTable>(BxCoreUtility.ClauseIN(BxPPSDataSet.Me.EmpResource.CodeColumn, resourceList));
                    break;

                  case BxPPSDataSet.VVOperationResourceTypeEnum.Tool:
                    resourceTable = tx.QueryDataTable<BxPPSDataSet.ToolDataTable>(BxCoreUtility.ClauseIN(BxPPSDataSet.Me.Tool.CodeColumn, resourceList));
                    break;

                  case BxPPSDataSet.VVOperationResourceTypeEnum.Constraint:
                    resourceTable = tx.QueryDataTable<BxPPSDataSet.ConstraintDataTable>(BxCoreUtility.ClauseIN(BxPPSDataSet.Me.Constraint.CodeColumn, resourceList));
                    break;

                  default:
                    throw new Exception(BxPPSLocalization.C.ExceptionUnhandledResourceType(pair.Key.ToString()));
                }

                // A null table is skipped. Codes that match no resource simply yield no rows and
                // therefore no work.
                if (null != resourceTable) {
                  hasDatabaseChanged |= ResourceCapacitySegmentsCreateInner(tx,
                                                                             pair.Key,
                                                                             ref fromDate,
                                                                             ref toDate,
                                                                             resourceTable,
                                                                             dal);
                }
              }
            }

            // fromDate and toDate hold the values left after every resource was processed, since
            // each layer below updates them by ref.
            if (hasDatabaseChanged) {
              ResourceCapacitySegmentsValidateInner(tx,
                                                    false,
                                                    fromDate,
                                                    toDate);
            }

            tx.Commit();

          } catch (Exception e) {
            tx.Rollback();
            throw new Exception(e.Message, e);
          }
        }
      }
    }

    /// <summary>
    /// Does the same job for one resource type, looking each code up on its own instead of with one
    /// IN query. Each code's change flag is kept separately. Validation over the final date range
    /// runs once before the commit if any code changed something.
    /// </summary>
    public void ResourceCapacitySegmentsCreate(BxDBConnectionParams session,
        BxPPSDataSet.VVOperationResourceTypeEnum resourceType,
        List<string> resourceList,
        DateTime fromDate, DateTime toDate) {

      using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
        using (var tx = StartADONETTransaction(dal, session)) {
          try {
            bool needsToValidate = false;

            foreach (string resourceCode in resourceList) {
              bool hasDatabaseChanged;
              ResourceCapacitySegmentsCreateInner(dal, tx, resourceType, resourceCode, ref fromDate, ref toDate, out hasDatabaseChanged);
              if (hasDatabaseChanged) needsToValidate = true;
            }

            // Thread.Sleep(0) gives up the rest of the current thread's time slice to other ready
            // threads. It changes no data and does not touch the transaction.
            System.Threading.Thread.Sleep(0);

            if (needsToValidate) ResourceCapacitySegmentsValidateInner(tx, false, fromDate, toDate);


            tx.Commit();

          } catch (Exception e) {
            tx.Rollback();
            throw new Exception(e.Message, e);
          }
        }
      }
    }


    //***********************************************************************************
    //                         RESOURCE ALLOCATION ROUTINES
    //***********************************************************************************
    public BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationQueryForUnavability(BxDBConnectionParams session,
                string resourceCode,
                BxPPSDataSet.VVOperationResourceTypeEnum resourceType,
                DateTime fromDate,
                DateTime toDate) {

      // Reads allocation records of the Unavailable type, optionally narrowed by resource type,
      // resource code and dates, and fills in display names for the resource and the reason. It
      // runs in a read-only transaction and returns the rows ordered by the four resource code
      // columns and then DateFrom.
      using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
        using (var tx = StartADONETReadOnlyTransaction(dal, session)) {
          try {
            // Build filter
            BxPPSDataSet.ResourceAllocationDataTable fetchTable = BxPPSDataSet.Me.ResourceAllocation;

            // The shared BxPPSDataSet.Me.ResourceAllocation table only supplies the column objects
            // for building the filter; the variable is replaced by the query result below. A
            // resource type of None drops the type condition.
            string filter = BxModuleBase.ClauseEQ(fetchTable.AllocationTypeColumn, BxPPSDataSet.VVAllocationType.ToInt(BxPPSDataSet.VVAllocationTypeEnum.Unavailable));
            if (BxPPSDataSet.VVOperationResourceTypeEnum.None != resourceType) filter = filter + " AND " + BxModuleBase.ClauseEQ(fetchTable.ResourceTypeColumn, BxPPSDataSet.VVOperationResourceType.ToInt(resourceType));

            // The code column depends on the resource type, so a non-empty code given with a type
            // of None reaches the default branch and throws.
            if (!BxCoreUtility.IsEmpty(resourceCode)) {
              switch (resourceType) {
                case BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter:
                  filter += " AND " + BxModuleBase.ClauseEQ(fetchTable.WorkCenterCodeColumn, resourceCode);
                  break;

                case BxPPSDataSet.VVOperationResourceTypeEnum.EmpResource:
                  filter += " AND " + BxModuleBase.ClauseEQ(fetchTable.EmployeeResCodeColumn, resourceCode);
                  break;

                case BxPPSDataSet.VVOperationResourceTypeEnum.Tool:
                  filter += " AND " + BxModuleBase.ClauseEQ(fetchTable.ToolCodeColumn, resourceCode);
                  break;

                case BxPPSDataSet.VVOperationResourceTypeEnum.Constraint:
                  filter += " AND " + BxModuleBase.ClauseEQ(fetchTable.ConstraintCodeColumn, resourceCode);
                  break;

                default:
                  throw new Exception(BxPPSLocalization.C.ExceptionUnhandledResourceType(resourceType.ToString()));
              }
            }

            // The two bounds apply to different columns: DateFrom must be on or after fromDate and
            // DateTo on or before toDate. An allocation therefore has to start no earlier than
            // fromDate and end no later than toDate to match. A null date leaves that side open.
            if (!BxCoreUtility.IsNullDate(fromDate)) filter += " AND " + BxModuleBase.ClauseGE(fetchTable.DateFromColumn, fromDate);
            if (!BxCoreUtility.IsNullDate(toDate)) filter += " AND " + BxModuleBase.ClauseLE(fetchTable.DateToColumn, toDate);



            // Build orderby string
            string orderBy = BxCoreUtility.QDBColumnName(fetchTable.WorkCenterCodeColumn) + ", "
                             + BxCoreUtility.QDBColumnName(fetchTable.EmployeeResCodeColumn) + ", "
                             + BxCoreUtility.QDBColumnName(fetchTable.ToolCodeColumn) + ", "
                             + BxCoreUtility.QDBColumnName(fetchTable.ConstraintCodeColumn) + ", "
                             + BxCoreUtility.QDBColumnName(fetchTable.DateFromColumn);


            // Ordering by the four code columns keeps each resource's rows together, whichever
            // code column a row uses, and sorts them by start date.
            fetchTable = dal.ResourceAllocationQuery(tx, filter, orderBy);

            // Names are looked up only when rows came back. Every work center, employee resource,
            // tool, constraint and reason code is loaded in full into a code-to-name dictionary,
            // so each result row is translated with dictionary lookups instead of a query per row.
            if (fetchTable.Rows.Count > 0) {
              // Translate resource names
              var workCenterTable = tx.QueryDataTable<BxPPSDataSet.WorkCenterDataTable>(null);
              var workCenterDict = new BxDictionary<string, string>();
              foreach (BxPPSDataSet.WorkCenterRow wcRow in workCenterTable.Rows) workCenterDict.Add(wcRow.Code, wcRow.Name);

              var empResTable = tx.QueryDataTable<BxPPSDataSet.EmpResourceDataTable>(null);
              var empResDict = new BxDictionary<string, string>();
              foreach (BxPPSDataSet.EmpResourceRow er in empResTable.Rows) empResDict.Add(er.Code, er.Name);

              var toolTable = tx.QueryDataTable<BxPPSDataSet.ToolDataTable>(null);
              var toolDict = new BxDictionary<string, string>();
              foreach (BxPPSDataSet.ToolRow toolRow in toolTable.Rows) toolDict.Add(toolRow.Code, toolRow.Name);

              var constraintTable = tx.QueryDataTable<BxPPSDataSet.ConstraintDataTable>(null);
              var constraintDict = new BxDictionary<string, string>();
              foreach (BxPPSDataSet.ConstraintRow constRow in constraintTable.Rows) constraintDict.Add(constRow.Code, constRow.Name);


              var reasonCodesTable = tx.QueryDataTable<BxPPSDataSet.ReasonCodesDataTable>(null);
              var reasonCodesDict = new BxDictionary<string, string>();
              foreach (BxPPSDataSet.ReasonCodesRow reasonRow in reasonCodesTable) reasonCodesDict.Add(reasonRow.Code, reasonRow.Name);

              // Each row gets the name for the code column of its own resource type. A code
              // missing from the dictionary leaves that name column untouched. The reason name is
              // set independently of the resource type.
              foreach (BxPPSDataSet.ResourceAllocationRow row in fetchTable.Rows) {
                switch (row.ResourceType) {
                  case BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter:
                    if (workCenterDict.ContainsKey(row.WorkCenterCode)) row.WorkCenterNameTrans = workCenterDict[row.WorkCenterCode];
                    break;

                  case BxPPSDataSet.VVOperationResourceTypeEnum.EmpResource:
                    if (empResDict.ContainsKey(row.EmployeeResCode)) row.EmpResourceNameTrans = empResDict[row.EmployeeResCode];
                    break;

                  case BxPPSDataSet.VVOperationResourceTypeEnum.Tool:
                    if (toolDict.ContainsKey(row.ToolCode)) row.ToolNameTrans = toolDict[row.ToolCode];
                    break;

                  case BxPPSDataSet.VVOperationResourceTypeEnum.Constraint:
                    if (constraintDict.ContainsKey(row.ConstraintCode)) row.ConstraintNameTrans = constraintDict[row.ConstraintCode];
                    break;

                  default:
                    throw new Exception(BxPPSLocalization.C.ExceptionUnhandledResourceType(resourceType.ToString()));
                }

                if (reasonCodesDict.ContainsKey(row.ReasonCode)) row.ReasonNameTrans = reasonCodesDict[row.ReasonCode];
              }
            }

            // The read-only transaction is still committed before the filled table is returned. On
            // any failure it is rolled back and the exception is wrapped.
            tx.Commit();
            return fetchTable;

          } catch (Exception e) {
            tx.Rollback();
            throw new Exception(e.Message, e);
          }
        }
      }
    }

    /// <summary>
    /// Fetches the allocation records whose ReasonCode equals code, ordered by that column, in a
    /// read-only transaction. When code is empty no query runs, and the shared
    /// BxPPSDataSet.Me.ResourceAllocation table itself is returned.
    /// </summary>
    public BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationQueryFKCheckDeleteReason(BxDBConnectionParams session, string code) {

      using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
        using (var tx = StartADONETReadOnlyTransaction(dal, session)) {
          try {
            // Build filter
            BxPPSDataSet.ResourceAllocationDataTable fetchTable = BxPPSDataSet.Me.ResourceAllocation;
            if (!BxCoreUtility.IsEmpty(code)) {
              string filter = BxModuleBase.ClauseEQ(fetchTable.ReasonCodeColumn, code);
              string orderBy = BxCoreUtility.QDBColumnName(fetchTable.ReasonCodeColumn);
              fetchTable = dal.ResourceAllocationQuery(tx, filter, orderBy);
            }




            tx.Commit();
            return fetchTable;
          } catch (Exception e) {
            tx.Rollback();
            throw new Exception(e.Message, e);
          }
        }
      }
    }

    /// <summary>
    /// Runs the query on a transaction the caller already owns and neither commits nor rolls back,
    /// so it can be part of a larger unit of work. The session-taking overload below wraps it in
    /// its own transaction.
    /// </summary>
    public BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationQueryInner(BxIDALTransaction tx, string filter, string orderBy) {
      BxPPSDataSet.ResourceAllocationDataTable fetchTable = tx.QueryDataTable<BxPPSDataSet.ResourceAllocationDataTable>(filter, orderBy);
      return fetchTable;
    }
    /// <summary>
    /// Runs a SQL query with the specified filter and order expression.
    /// Returns an empty data table if no records are found.
    /// </summary>
    /// <param name="session">Connection parameters</param>
    /// <param name="filter">Filter condition expression</param>
    /// <param name="orderBy">Ordering expression.</param>
    /// <returns></returns>
    public BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationQuery(BxDBConnectionParams session, string filter, string orderBy) {

      // Unlike the other read methods here, this opens a regular rather than a read-only
      // transaction and commits it before returning the table.
      using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
        using (var tx = StartADONETTransaction(dal, session)) {
          try {
            var fetchTable = ResourceAllocationQueryInner(tx, filter, orderBy);
            tx.Commit();
            return fetchTable;
          } catch (Exception e) {
            tx.Rollback();
            throw new Exception(e.Message, e);
          }
        }
      }
    }

    /// <summary>
    /// Retrieves 'unavailability' records from a set of work center codes within the desired date range
    /// </summary>
    /// <param name="session">Connection parameters wrapper object</param>
    /// <param name="workCenters">Work center identification codes to obtain unavailability periods from</param>
    /// <param name="fromDay">Start of time interval/span for which unavailability records are desired</param>
    /// <param name="toDay">End of time interval/span for which unavailability records are desired</param>
    /// <returns>Data table holding the records that have been found</returns>
    public BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationQueryByDateAndResourceIdentifiers(BxDBConnectionParams session,
                                                                                                        List<string> workCenters,
                                                                                                        DateTime fromDay,
                                                                                                        DateTime toDay) {
      // Forwards to the five-argument overload with true as the last argument; this method does no
      // filtering of its own.
      return ResourceAllocationQueryByDateAndResourceIdentifiers(session, workCenters, fromDay, toDay, true);
    }




  }
} //TorveRex
