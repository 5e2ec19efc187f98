/*
 * Finds conflicts where a planned allocation overlaps an unavailability timeframe of the same
 * resource, and returns each one as a projection row in a new ResourceAllocation table. For work
 * centers, the overlap test runs entirely in a SQL self-join built from dataset column metadata,
 * and each joined row becomes one projection. For tools, employees and constraints, both kinds of
 * rows are loaded into memory and tallied per resource in an AmountDictionary. Each period that
 * dictionary reports as negative is then turned into pairings of unavailabilities and allocations.
 * Both methods fill a projection's own columns from the allocation and its Conflicting…Trans
 * columns from the unavailability, and look up reason names in the reason-code table. Both also
 * accept an optional proposed unavailability that narrows the result to conflicts touching it, but
 * only when the proposal's resource type matches the method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using BxDALInterfaces;
using BxLibCore;
using BxLib;

using BxPPSDataSets;

namespace TorveRex {
  public partial class BxPPSBLLModule : BxBLLModule {

    #region Resource allocation

    /// <summary>
    /// Returns one projection row per pair of a work-center allocation and an unavailability on the
    /// same work center whose periods overlap. An allocation that overlaps two unavailabilities
    /// therefore appears twice, once per pairing. A null proposal, or a proposal for a
    /// non-work-center type, returns every such pair.
    /// </summary>
    protected virtual BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationQueryAllocationConflictForWorkCenters(BxIADONETTransaction tx,
      BxPPSDataSet.ResourceAllocationRow proposedUnavailabilityAllocation) {

      // The dataset tables taken from BxPPSDataSet.Me are used only for their table and column
      // metadata when the SQL is built. Their rows are never read.
      BxPPSDataSet.ResourceAllocationDataTable td_ra = BxPPSDataSet.Me.ResourceAllocation;
      // Loaded once, then turned into a code-to-name lookup below. Each reason code on a result
      // row is then resolved by that lookup instead of by a join.
      BxPPSDataSet.ReasonCodesDataTable td_rc = tx.QueryDataTable<BxPPSDataSet.ReasonCodesDataTable>(null, null);
      BxPPSDataSet.WorkCenterDataTable td_wc = BxPPSDataSet.Me.WorkCenter;

      //Get conflicting allocations for work centers
      string select_part_1 = "SELECT " + BxModuleBase.TableAliasQDBColumnName("ra", td_ra.WorkCenterCodeColumn, td_ra.WorkCenterCodeColumn);
      // The work-center name comes from the joined wc table and is aliased to WorkCenterNameTrans.
      // This lets the reader loop fetch it by that dataset column's name.
      select_part_1 += ", " + BxModuleBase.TableAliasQDBColumnName("wc", td_wc.NameColumn, td_ra.WorkCenterNameTransColumn);
      select_part_1 += ", " + BxModuleBase.TableAliasQDBColumnName("ra", td_ra.CodeColumn, td_ra.CodeColumn);
      select_part_1 += ", " + BxModuleBase.TableAliasQDBColumnName("ra", td_ra.ProductionOrderDocEntryColumn, td_ra.ProductionOrderDocEntryColumn);
      select_part_1 += ", " + BxModuleBase.TableAliasQDBColumnName("ra", td_ra.ProductionOrderDocNumColumn, td_ra.ProductionOrderDocNumColumn);
      select_part_1 += ", " + BxModuleBase.TableAliasQDBColumnName("ra", td_ra.ProductionOrderOperationIDColumn, td_ra.ProductionOrderOperationIDColumn);
      select_part_1 += ", " + BxModuleBase.TableAliasQDBColumnName("ra", td_ra.DateFromColumn, td_ra.DateFromColumn);
      select_part_1 += ", " + BxModuleBase.TableAliasQDBColumnName("ra", td_ra.TimeFromColumn, td_ra.TimeFromColumn);
      select_part_1 += ", " + BxModuleBase.TableAliasQDBColumnName("ra", td_ra.DateToColumn, td_ra.DateToColumn);
      select_part_1 += ", " + BxModuleBase.TableAliasQDBColumnName("ra", td_ra.TimeToColumn, td_ra.TimeToColumn);
      select_part_1 += ", " + BxModuleBase.TableAliasQDBColumnName("ra", td_ra.IsManualColumn, td_ra.IsManualColumn);
      select_part_1 += ", " + BxModuleBase.TableAliasQDBColumnName("ra", td_ra.ReasonCodeColumn, td_ra.ReasonCodeColumn);
      // The same ResourceAllocation columns, read through the cra alias, are aliased to the
      // Conflicting…Trans columns. One result row therefore carries both sides of a conflict
      // without name clashes.
      select_part_1 += ", " + BxModuleBase.TableAliasQDBColumnName("cra", td_ra.CodeColumn, td_ra.ConflictingAllocIDTransColumn);
      select_part_1 += ", " + BxModuleBase.TableAliasQDBColumnName("cra", td_ra.ProductionOrderDocEntryColumn, td_ra.ConflictingDocEntryTransColumn);
      select_part_1 += ", " + BxModuleBase.TableAliasQDBColumnName("cra", td_ra.ProductionOrderDocNumColumn, td_ra.ConflictingDocNumberTransColumn);
      select_part_1 += ", " + BxModuleBase.TableAliasQDBColumnName("cra", td_ra.ProductionOrderOperationIDColumn, td_ra.ConflictingProdOpIDTransColumn);
      select_part_1 += ", " + BxModuleBase.TableAliasQDBColumnName("cra", td_ra.DateFromColumn, td_ra.ConflictingDateFromTransColumn);
      select_part_1 += ", " + BxModuleBase.TableAliasQDBColumnName("cra", td_ra.TimeFromColumn, td_ra.ConflictingTimeFromTransColumn);
      select_part_1 += ", " + BxModuleBase.TableAliasQDBColumnName("cra", td_ra.DateToColumn, td_ra.ConflictingDateToTransColumn);
      select_part_1 += ", " + BxModuleBase.TableAliasQDBColumnName("cra", td_ra.TimeToColumn, td_ra.ConflictingTimeToTransColumn);
      select_part_1 += ", " + BxModuleBase.TableAliasQDBColumnName("cra", td_ra.IsManualColumn, td_ra.ConflictingIsManualTransColumn);
      select_part_1 += ", " + BxModuleBase.TableAliasQDBColumnName("cra", td_ra.ReasonCodeColumn, td_ra.ConflictingReasonCodeTransColumn);

      // ResourceAllocation is listed twice, as ra and cra, to self-join allocations against
      // unavailabilities. The join conditions are in the WHERE part, because the tables are
      // comma-separated.
      string select_part_2 = " FROM " + BxModuleBase.AliasQDBTableName("ra", td_ra);
      select_part_2 += ", " + BxModuleBase.AliasQDBTableName("wc", td_wc);
      select_part_2 += ", " + BxModuleBase.AliasQDBTableName("cra", td_ra);

      // Links ra to its work center for the name and requires cra to be on the same work-center
      // code as ra. Only conflicts within one work center are paired.
      string select_part_3 = " WHERE " + BxModuleBase.AliasClause("ra", td_ra.WorkCenterCodeColumn, "=", "wc", td_wc.CodeColumn);
      select_part_3 += " AND " + BxModuleBase.AliasClause("cra", td_ra.WorkCenterCodeColumn, "=", "ra", td_ra.WorkCenterCodeColumn);
      // The allocation-type values are written into the SQL as integer literals produced by
      // VVAllocationType.ToInt. Here cra must be an unavailability timeframe.
      select_part_3 += " AND cra." + BxCoreUtility.DBColumnName(td_ra.AllocationTypeColumn) + " = " +
        BxPPSDataSet.VVAllocationType.ToInt(BxPPSDataSet.VVAllocationTypeEnum.UnavailabilityTimeframe).ToString();
      // ra must be a regular allocation, so each pair is always an allocation on the ra side and
      // an unavailability on the cra side.
      select_part_3 += " AND ra." + BxCoreUtility.DBColumnName(td_ra.AllocationTypeColumn) + " = " +
        BxPPSDataSet.VVAllocationType.ToInt(BxPPSDataSet.VVAllocationTypeEnum.Allocation).ToString();
      // Keeps a row from ever being paired with itself.
      select_part_3 += " AND " + BxModuleBase.AliasClause("ra", td_ra.CodeColumn, "<>", "cra", td_ra.CodeColumn);
      // Each bound is compared as a (date, time) pair: a date is less, or the dates are equal and
      // the times compare. The pair matches in three cases: cra starts inside ra, cra ends inside
      // ra, or ra lies wholly inside cra. Example: ra runs day D 08:00–12:00 and cra runs day D
      // 10:00 to day D+1 06:00; cra starts inside ra, so they match. If cra starts exactly at ra's
      // end, the strict "<" rejects it, so periods that merely touch are not conflicts here.
      select_part_3 += " AND (((" + BxModuleBase.AliasClause("cra", td_ra.DateFromColumn, ">", "ra", td_ra.DateFromColumn) + " OR (" +
        BxModuleBase.AliasClause("cra", td_ra.DateFromColumn, "=", "ra", td_ra.DateFromColumn) + " AND " + BxModuleBase.AliasClause("cra", td_ra.TimeFromColumn, ">=", "ra", td_ra.TimeFromColumn) + ")) AND (" +
        BxModuleBase.AliasClause("cra", td_ra.DateFromColumn, "<", "ra", td_ra.DateToColumn) + " OR (" +
        BxModuleBase.AliasClause("cra", td_ra.DateFromColumn, "=", "ra", td_ra.DateToColumn) + " AND " + BxModuleBase.AliasClause("cra", td_ra.TimeFromColumn, "<", "ra", td_ra.TimeToColumn) + ")) ) OR ((" +
        BxModuleBase.AliasClause("cra", td_ra.DateToColumn, "<", "ra", td_ra.DateToColumn) + " OR (" +
        BxModuleBase.AliasClause("cra", td_ra.DateToColumn, "=", "ra", td_ra.DateToColumn) + " AND " + BxModuleBase.AliasClause("cra", td_ra.TimeToColumn, "<=", "ra", td_ra.TimeToColumn) + ")) AND (" +
        BxModuleBase.AliasClause("cra", td_ra.DateToColumn, ">", "ra", td_ra.DateFromColumn) + " OR (" +
        BxModuleBase.AliasClause("cra", td_ra.DateToColumn, "=", "ra", td_ra.DateFromColumn) + " AND " + BxModuleBase.AliasClause("cra", td_ra.TimeToColumn, ">", "ra", td_ra.TimeFromColumn) + ")) ) OR ((" +
        BxModuleBase.AliasClause("ra", td_ra.DateFromColumn, ">", "cra", td_ra.DateFromColumn) + " OR (" +
        BxModuleBase.AliasClause("ra", td_ra.DateFromColumn, "=", "cra", td_ra.DateFromColumn) + " AND " + BxModuleBase.AliasClause("ra", td_ra.TimeFromColumn, ">=", "cra", td_ra.TimeFromColumn) + ")) AND (" +
        BxModuleBase.AliasClause("ra", td_ra.DateToColumn, "<", "cra", td_ra.DateToColumn) + " OR (" +
        BxModuleBase.AliasClause("ra", td_ra.DateToColumn, "=", "cra", td_ra.DateToColumn) + " AND " + BxModuleBase.AliasClause("ra", td_ra.TimeToColumn, "<=", "cra", td_ra.TimeToColumn) + "))))";
      // The proposal filter applies only to work-centre proposals. A proposal for another resource
      // type, or a null proposal, leaves every work-centre conflict in the result. The filter also
      // compares the work-centre code, so only allocations on the proposal's work centre whose
      // period touches the proposed period qualify.
      if (proposedUnavailabilityAllocation != null
        && proposedUnavailabilityAllocation.ResourceType == BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter) {
        // The proposal's values are inlined as SQL literals through ToSQLString rather than passed
        // as parameters.
        select_part_3 += " AND ra." + BxCoreUtility.DBColumnName(td_ra.WorkCenterCodeColumn) + "=" + BxCoreUtility.ToSQLString(proposedUnavailabilityAllocation.WorkCenterCode);
        // This filter uses inclusive "<=" and ">=" bounds, unlike the strict overlap test above.
        // It keeps ra when its start or its end falls inside the proposed period, when it covers
        // the whole period, or when it lies within it. Example: proposal 10:00–12:00 on day D; an
        // allocation 12:00–14:00 on day D has its start equal to the proposal's end, so it is
        // kept.
        select_part_3 += " AND (((ra." + BxCoreUtility.DBColumnName(td_ra.DateFromColumn) + ">" + BxCoreUtility.ToSQLString(proposedUnavailabilityAllocation.DateFrom) +
          " OR (ra." + BxCoreUtility.DBColumnName(td_ra.DateFromColumn) + "=" + BxCoreUtility.ToSQLString(proposedUnavailabilityAllocation.DateFrom) +
          " AND ra." + BxCoreUtility.DBColumnName(td_ra.TimeFromColumn) + ">=" + BxCoreUtility.ToSQLString(proposedUnavailabilityAllocation.TimeFrom) + ")) AND (ra." +
          BxCoreUtility.DBColumnName(td_ra.DateFromColumn) + "<" + BxCoreUtility.ToSQLString(proposedUnavailabilityAllocation.DateTo) +
          " OR (ra." + BxCoreUtility.DBColumnName(td_ra.DateFromColumn) + "=" + BxCoreUtility.ToSQLString(proposedUnavailabilityAllocation.DateTo) +
          " AND ra." + BxCoreUtility.DBColumnName(td_ra.TimeFromColumn) + "<=" + BxCoreUtility.ToSQLString(proposedUnavailabilityAllocation.TimeTo) + "))) OR ((ra." +
          BxCoreUtility.DBColumnName(td_ra.DateToColumn) + ">" + BxCoreUtility.ToSQLString(proposedUnavailabilityAllocation.DateFrom) +
          " OR (ra." + BxCoreUtility.DBColumnName(td_ra.DateToColumn) + "=" + BxCoreUtility.ToSQLString(proposedUnavailabilityAllocation.DateFrom) +
          " AND ra." + BxCoreUtility.DBColumnName(td_ra.TimeToColumn) + ">=" + BxCoreUtility.ToSQLString(proposedUnavailabilityAllocation.TimeFrom) + ")) AND (ra." +
          BxCoreUtility.DBColumnName(td_ra.DateToColumn) + "<" + BxCoreUtility.ToSQLString(proposedUnavailabilityAllocation.DateTo) +
          " OR (ra." + BxCoreUtility.DBColumnName(td_ra.DateToColumn) + "=" + BxCoreUtility.ToSQLString(proposedUnavailabilityAllocation.DateTo) +
          " AND ra." + BxCoreUtility.DBColumnName(td_ra.TimeToColumn) + "<=" + BxCoreUtility.ToSQLString(proposedUnavailabilityAllocation.TimeTo) + "))) OR ((ra." +
          BxCoreUtility.DBColumnName(td_ra.DateFromColumn) + "<" + BxCoreUtility.ToSQLString(proposedUnavailabilityAllocation.DateFrom) +
          " OR (ra." + BxCoreUtility.DBColumnName(td_ra.DateFromColumn) + "=" + BxCoreUtility.ToSQLString(proposedUnavailabilityAllocation.DateFrom) +
          " AND ra." + BxCoreUtility.DBColumnName(td_ra.TimeFromColumn) + "<=" + BxCoreUtility.ToSQLString(proposedUnavailabilityAllocation.TimeFrom) + ")) AND (ra." +
          BxCoreUtility.DBColumnName(td_ra.DateToColumn) + ">" + BxCoreUtility.ToSQLString(proposedUnavailabilityAllocation.DateTo) +
          " OR (ra." + BxCoreUtility.DBColumnName(td_ra.DateToColumn) + "=" + BxCoreUtility.ToSQLString(proposedUnavailabilityAllocation.DateTo) +
          " AND ra." + BxCoreUtility.DBColumnName(td_ra.TimeToColumn) + ">=" + BxCoreUtility.ToSQLString(proposedUnavailabilityAllocation.TimeTo) + "))) OR ((ra." +
          BxCoreUtility.DBColumnName(td_ra.DateFromColumn) + ">" + BxCoreUtility.ToSQLString(proposedUnavailabilityAllocation.DateFrom) +
          " OR (ra." + BxCoreUtility.DBColumnName(td_ra.DateFromColumn) + "=" + BxCoreUtility.ToSQLString(proposedUnavailabilityAllocation.DateFrom) +
          " AND ra." + BxCoreUtility.DBColumnName(td_ra.TimeFromColumn) + ">=" + BxCoreUtility.ToSQLString(proposedUnavailabilityAllocation.TimeFrom) + ")) AND (ra." +
          BxCoreUtility.DBColumnName(td_ra.DateToColumn) + "<" + BxCoreUtility.ToSQLString(proposedUnavailabilityAllocation.DateTo) +
          " OR (ra." + BxCoreUtility.DBColumnName(td_ra.DateToColumn) + "=" + BxCoreUtility.ToSQLString(proposedUnavailabilityAllocation.DateTo) +
          " AND ra." + BxCoreUtility.DBColumnName(td_ra.TimeToColumn) + "<=" + BxCoreUtility.ToSQLString(proposedUnavailabilityAllocation.TimeTo) + "))))";
      }

      // The proposal filter, when present, is already appended to the WHERE part, so the query is
      // complete at this point.
      string sql = select_part_1 + select_part_2 + select_part_3;

      // A fresh, standalone table holds the projections, so the caller can work with the result
      // without touching the shared dataset tables.
      BxPPSDataSet.ResourceAllocationDataTable projections_h = new BxPPSDataSet.ResourceAllocationDataTable();
      // The same allocation Code can repeat when it pairs with several unavailabilities. The
      // primary-key constraint is switched off before any row is added so those rows can all be
      // stored.
      BxCoreUtility.DisablePKConstraint(projections_h);

      // A running counter that gives each projection a distinct Name (0, 1, 2, …), since Code
      // alone may repeat.
      int lastWorkCenterAllocationNameSuffix = 0;

      // Maps reason code to reason name. Codes missing from this map leave the reason name unset
      // instead of failing.
      BxDictionary<string, string> reasonCodes = new BxDictionary<string, string>();
      foreach (BxPPSDataSet.ReasonCodesRow reasonCodeRow in td_rc.Rows) {
        reasonCodes.Add(reasonCodeRow.Code, reasonCodeRow.Name);
      }

      // The recordset is disposed when the using block ends, whether the loop finishes or throws.
      using (TxISQLRecordset rs = tx.GetRecordset(sql)) {
        // Reads rows until end of file. The MoveNext at the bottom of the loop is what advances
        // the recordset; without it the loop would never end.
        while (!rs.EoF) {
          //Projection
          BxPPSDataSet.ResourceAllocationRow projection = projections_h.NewResourceAllocationRow();

          // Fields are read by the dataset column names that the SELECT used as aliases. Renaming
          // an alias above without changing it here would break the read.
          projection.WorkCenterCode = rs.GetFieldString(td_ra.WorkCenterCodeColumn.ColumnName);
          projection.WorkCenterNameTrans = rs.GetFieldString(td_ra.WorkCenterNameTransColumn.ColumnName);
          projection.Code = rs.GetFieldString(td_ra.CodeColumn.ColumnName);
          // The production-order fields are copied only when the document entry is not empty.
          // Allocations without a production order keep those columns at their defaults.
          if (!BxCoreUtility.IsEmpty(rs.GetFieldInt(td_ra.ProductionOrderDocEntryColumn.ColumnName))) {
            projection.ProductionOrderDocEntry = rs.GetFieldInt(td_ra.ProductionOrderDocEntryColumn.ColumnName);
            projection.ProductionOrderDocNum = rs.GetFieldInt(td_ra.ProductionOrderDocNumColumn.ColumnName);
            projection.ProductionOrderOperationID = rs.GetFieldString(td_ra.ProductionOrderOperationIDColumn.ColumnName);
          }
          projection.DateFrom = rs.GetFieldDate(td_ra.DateFromColumn.ColumnName);
          projection.TimeFrom = rs.GetFieldTime(td_ra.TimeFromColumn.ColumnName);
          projection.DateTo = rs.GetFieldDate(td_ra.DateToColumn.ColumnName);
          projection.TimeTo = rs.GetFieldTime(td_ra.TimeToColumn.ColumnName);
          projection.IsManual = rs.GetFieldBool(td_ra.IsManualColumn.ColumnName);
          // The reason name is resolved only for a non-empty code that exists in the lookup.
          if (!BxCoreUtility.IsEmpty(rs.GetFieldString(td_ra.ReasonCodeColumn.ColumnName))) {
            projection.ReasonCode = rs.GetFieldString(td_ra.ReasonCodeColumn.ColumnName);
            if (reasonCodes.ContainsKey(projection.ReasonCode))
              projection.ReasonNameTrans = reasonCodes[projection.ReasonCode];
          }
          // From here on, the fields describe the unavailability (cra) side of the pair.
          projection.ConflictingAllocIDTrans = rs.GetFieldString(td_ra.ConflictingAllocIDTransColumn.ColumnName);
          // The same empty-document-entry rule as the allocation side applies to the conflicting
          // production-order fields.
          if (!BxCoreUtility.IsEmpty(rs.GetFieldInt(td_ra.ConflictingDocEntryTransColumn.ColumnName))) {
            projection.ConflictingDocEntryTrans = rs.GetFieldInt(td_ra.ConflictingDocEntryTransColumn.ColumnName);
            projection.ConflictingDocNumberTrans = rs.GetFieldInt(td_ra.ConflictingDocNumberTransColumn.ColumnName);
            projection.ConflictingProdOpIDTrans = rs.GetFieldString(td_ra.ConflictingProdOpIDTransColumn.ColumnName);
          }
          projection.ConflictingDateFromTrans = rs.GetFieldDate(td_ra.ConflictingDateFromTransColumn.ColumnName);
          projection.ConflictingTimeFromTrans = rs.GetFieldTime(td_ra.ConflictingTimeFromTransColumn.ColumnName);
          projection.ConflictingDateToTrans = rs.GetFieldDate(td_ra.ConflictingDateToTransColumn.ColumnName);
          projection.ConflictingTimeToTrans = rs.GetFieldTime(td_ra.ConflictingTimeToTransColumn.ColumnName);
          projection.ConflictingIsManualTrans = rs.GetFieldBool(td_ra.ConflictingIsManualTransColumn.ColumnName);
          // The conflicting reason name uses the same lookup and skips codes that are empty or
          // unknown.
          if (!BxCoreUtility.IsEmpty(rs.GetFieldString(td_ra.ConflictingReasonCodeTransColumn.ColumnName))) {
            projection.ConflictingReasonCodeTrans = rs.GetFieldString(td_ra.ConflictingReasonCodeTransColumn.ColumnName);
            if (reasonCodes.ContainsKey(projection.ConflictingReasonCodeTrans))
              projection.ConflictingReasonNameTrans = reasonCodes[projection.ConflictingReasonCodeTrans];
          }

          // Type and state are set to Unknown rather than copied from the allocation. ResourceType
          // is fixed to WorkCenter, because every row of this query is a work-center pairing.
          projection.AllocationType = BxPPSDataSet.VVAllocationTypeEnum.Unknown;
          projection.OperationState = BxPPSDataSet.VVOperationResourceStateEnum.Unknown;
          projection.ResourceType = BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter;
          // Example: the first row read gets Name "0", the third gets "2". The counter is
          // increased only after it has been assigned.
          projection.Name = lastWorkCenterAllocationNameSuffix.ToString();
          projection.IsHeader = false;

          lastWorkCenterAllocationNameSuffix++;

          // Adding the row through the typed table leaves it in the Added row state.
          projections_h.AddResourceAllocationRow(projection);

          rs.MoveNext();
        }
      }

      // Empty when the query returns no rows.
      return projections_h;
    }


    /// <summary>
    /// Gets conflicts in the unavailability periods between resources with active unavailability periods (people, tools, etc.).
    /// </summary>
    protected virtual BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationQueryAllocationConflictForNonWorkCenters(BxIADONETTransaction tx) {
      // Delegates with no proposal, so every detected conflict for tools, employees and
      // constraints is returned.
      return ResourceAllocationQueryAllocationConflictForNonWorkCenters(tx, null);
    }
    /// <summary>
    /// Gets conflicts in the unavailability periods between resources with active unavailability periods (people, tools, etc.).
    /// </summary>
    protected virtual BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationQueryAllocationConflictForNonWorkCenters(BxIADONETTransaction tx,
      BxPPSDataSet.ResourceAllocationRow proposedUnavailabilityAllocation) {

      // Unlike the work-center method, this table keeps its primary-key constraint. Each
      // allocation Code is added at most once, guarded by the detected-ID list below.
      BxPPSDataSet.ResourceAllocationDataTable projections_h = new BxPPSDataSet.ResourceAllocationDataTable();

      // The resource types handled here. The enum list is used for the proposal check, and its
      // integer form is used for the SQL IN clause.
      List<BxPPSDataSet.VVOperationResourceTypeEnum> nonWorkCenterResourceTypes = new List<BxPPSDataSet.VVOperationResourceTypeEnum>();
      nonWorkCenterResourceTypes.Add(BxPPSDataSet.VVOperationResourceTypeEnum.Tool);
      nonWorkCenterResourceTypes.Add(BxPPSDataSet.VVOperationResourceTypeEnum.Employee);
      nonWorkCenterResourceTypes.Add(BxPPSDataSet.VVOperationResourceTypeEnum.Constraint);
      List<int> nonWorkCenterResourceTypesInt = new List<int>();
      foreach (BxPPSDataSet.VVOperationResourceTypeEnum resourceType in nonWorkCenterResourceTypes) {
        nonWorkCenterResourceTypesInt.Add(BxPPSDataSet.VVOperationResourceType.ToInt(resourceType));
      }

      //Query allocations and unavailabilities between persons, tools, constraints
      string clause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.AllocationTypeColumn,
        BxPPSDataSet.VVAllocationType.ToInt(BxPPSDataSet.VVAllocationTypeEnum.UnavailabilityTimeframe)) + " AND "
        + BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ResourceAllocation.ResourceTypeColumn, nonWorkCenterResourceTypesInt);
      // Both queries below sort by start date and time, then by end date and time.
      string order = BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.DateFromColumn) + ", " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.TimeFromColumn) + ", "
        + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.DateToColumn) + ", " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.TimeToColumn);
      // Unavailability timeframes for the three non-work-center types, across all resources.
      BxPPSDataSet.ResourceAllocationDataTable unavailabilityAllocations = tx.QueryDataTable<BxPPSDataSet.ResourceAllocationDataTable>(clause, order);

      //Load allocations (not only planificated allocations, but non validated and non practised).
      clause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.AllocationTypeColumn, BxPPSDataSet.VVAllocationType.ToInt(
        BxPPSDataSet.VVAllocationTypeEnum.Allocation)) + " AND " + BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ResourceAllocation.ResourceTypeColumn, nonWorkCenterResourceTypesInt);
      // Regular allocations for the same resource types, using the same sort order.
      BxPPSDataSet.ResourceAllocationDataTable planificatedAllocations = tx.QueryDataTable<BxPPSDataSet.ResourceAllocationDataTable>(clause, order);

      //Iteration logic
      BxDictionary<BxPPSDataSet.VVOperationResourceTypeEnum, List<string>> resourceTypesAndCodes = new BxDictionary<BxPPSDataSet.VVOperationResourceTypeEnum, List<string>>();

      // Collects the distinct resource codes per type, taken only from unavailabilities. A
      // resource that has allocations but no unavailability is never examined.
      foreach (BxPPSDataSet.ResourceAllocationRow endlessResourceUnavailability in unavailabilityAllocations) {
        if (!resourceTypesAndCodes.ContainsKey(endlessResourceUnavailability.ResourceType))
          resourceTypesAndCodes.Add(endlessResourceUnavailability.ResourceType, new List<string>());
        if (!resourceTypesAndCodes[endlessResourceUnavailability.ResourceType].Contains(endlessResourceUnavailability.ResourceCodeTrans))
          resourceTypesAndCodes[endlessResourceUnavailability.ResourceType].Add(endlessResourceUnavailability.ResourceCodeTrans);
      }

      // The same reason-code lookup as the work-center method. It is built after the data queries
      // and used for both sides of a projection.
      BxDictionary<string, string> reasonCodes = new BxDictionary<string, string>();
      BxPPSDataSet.ReasonCodesDataTable td_rc = tx.QueryDataTable<BxPPSDataSet.ReasonCodesDataTable>(null, null);
      foreach (BxPPSDataSet.ReasonCodesRow reasonCodeRow in td_rc.Rows) {
        reasonCodes.Add(reasonCodeRow.Code, reasonCodeRow.Name);
      }

      // Shared across every resource and every negative period. An allocation Code already
      // projected is skipped everywhere later, so each allocation yields at most one row.
      List<string> alreadyDetectedConflictingAllocIDs = new List<string>();

      //Sequence of conflictive existing allocation/unavailabilities
      foreach (BxPPSDataSet.VVOperationResourceTypeEnum resourceType in resourceTypesAndCodes.Keys) {
        // Each resource is processed independently: it gets its own row lookup, its own amount
        // tally and its own negative periods.
        foreach (string resourceCode in resourceTypesAndCodes[resourceType]) {

          // The resource row supplies the Quantity passed to the AmountDictionary below.
          BxPPSDataSet.IResourceRow resourceRow = this.ResourceGetByCodeInner(tx, resourceCode, resourceType);
          //In ascending order. An allocation overlapping with none will remain the first.
          List<BxPPSDataSet.ResourceAllocationRow> unavailabilitiesForResource =
            unavailabilityAllocations.FindRowsByResource(resourceType, resourceCode);
          //In ascending order, has priority when deallocating. The oldest allocation will remain.
          List<BxPPSDataSet.ResourceAllocationRow> planificatedAllocationsForResource =
            planificatedAllocations.FindRowsByResource(resourceType, resourceCode);

          //Build amount dictionary with planificated allocations and unavailabilities.
          AmountDictionary amounts = new AmountDictionary(true, resourceRow.Quantity);
          // Allocations are added first and unavailabilities second, both in the ascending order
          // returned by the queries.
          foreach (BxPPSDataSet.ResourceAllocationRow planificatedAlloc in planificatedAllocationsForResource)
            amounts.AddAllocation(planificatedAlloc);
          foreach (BxPPSDataSet.ResourceAllocationRow unavailability in unavailabilitiesForResource)
            amounts.AddAllocation(unavailability);

          //Determine the dates with conflicts
          BxDictionary<DateTime, DateTime> negativeAmountsDates = amounts.GetNegativeAmountDates();

          //Iterate the conflicting dates and generate conflicts per dates
          foreach (DateTime negativeAmountStartDateTime in negativeAmountsDates.Keys) {
            // Each key of the dictionary is the start of a negative period, and its value is that
            // period's end.
            DateTime negativeAmountEndDateTime = negativeAmountsDates[negativeAmountStartDateTime];

            //Check the conflict is in the proposed allocation/unavailability to be implemented. If not, exclude it.
            if (proposedUnavailabilityAllocation != null && nonWorkCenterResourceTypes.Contains(proposedUnavailabilityAllocation.ResourceType)) {
              // Applies only to a proposal of one of the three handled types; a work-center
              // proposal filters nothing here. A period is kept only when it is on the proposal's
              // own resource and its start or its end falls within the proposal, inclusive, or it
              // spans the whole proposal. Example: proposal 10:00–12:00, period 11:00–13:00: the
              // start is inside, so it is kept. A period of 13:00–14:00 matches none of the tests
              // and is skipped.
              if (!(proposedUnavailabilityAllocation.ResourceType == resourceType && proposedUnavailabilityAllocation.ResourceCodeTrans == resourceCode
                && ((proposedUnavailabilityAllocation.FromDateTimeTrans <= negativeAmountStartDateTime && negativeAmountStartDateTime <= proposedUnavailabilityAllocation.ToDateTimeTrans)
                || (proposedUnavailabilityAllocation.FromDateTimeTrans <= negativeAmountEndDateTime && negativeAmountEndDateTime <= proposedUnavailabilityAllocation.ToDateTimeTrans)
                || (negativeAmountStartDateTime <= proposedUnavailabilityAllocation.FromDateTimeTrans && negativeAmountEndDateTime >= proposedUnavailabilityAllocation.ToDateTimeTrans))
               ))
                continue;
            }

            //Get affected allocation/unavailabilities
            List<BxPPSDataSet.ResourceAllocationRow> unavailabilities =
              unavailabilityAllocations.FindRowsByResourceAndIncludingDates(resourceType, resourceCode, negativeAmountStartDateTime, negativeAmountEndDateTime);
            // The allocations and unavailabilities are both narrowed to this resource and this
            // negative period by the table's own finder helpers.
            List<BxPPSDataSet.ResourceAllocationRow> allocations =
              planificatedAllocations.FindRowsByResourceAndWithinDates(resourceType, resourceCode, negativeAmountStartDateTime, negativeAmountEndDateTime);

            // Builds a list of the affected unavailability codes, such as "Code=A;Code=B;", for
            // debug output only. It does not change the result.
            string debugString = "";
            foreach (BxPPSDataSet.ResourceAllocationRow unavailabilityRow in unavailabilities) {
              debugString += "Code=" + unavailabilityRow.Code + ";";
            }
            BxCoreUtility.DebugWriteLine(debugString);

            //Make cross between affected unavailabilities and planned allocations.
            foreach (BxPPSDataSet.ResourceAllocationRow affectedResourceUnavailability in unavailabilities) {
              // Crosses every affected unavailability with every affected allocation. Because of
              // the detected-ID check, an allocation is paired only with the first unavailability
              // that reaches it.
              foreach (BxPPSDataSet.ResourceAllocationRow affectedAllocation in allocations) {
                // Without this check, an allocation hit by several unavailabilities or several
                // negative periods would be projected repeatedly.
                if (!alreadyDetectedConflictingAllocIDs.Contains(affectedAllocation.Code)) {
                  alreadyDetectedConflictingAllocIDs.Add(affectedAllocation.Code);

                  //Projection
                  BxPPSDataSet.ResourceAllocationRow projection = projections_h.NewResourceAllocationRow();

                  // All four resource code and name fields are copied as they are. Whichever one
                  // the allocation's resource type uses is carried over to the projection.
                  projection.ResourceType = affectedAllocation.ResourceType;
                  projection.WorkCenterCode = affectedAllocation.WorkCenterCode;
                  projection.EmployeeResCode = affectedAllocation.EmployeeResCode;
                  projection.ToolCode = affectedAllocation.ToolCode;
                  projection.ConstraintCode = affectedAllocation.ConstraintCode;

                  projection.WorkCenterNameTrans = affectedAllocation.WorkCenterNameTrans;
                  projection.EmpResourceNameTrans = affectedAllocation.EmpResourceNameTrans;
                  projection.ToolNameTrans = affectedAllocation.ToolNameTrans;
                  projection.ConstraintNameTrans = affectedAllocation.ConstraintNameTrans;

                  // The projection reuses the allocation's Code and also uses it as its Name. This
                  // differs from the counter used for work centers.
                  projection.Code = affectedAllocation.Code;
                  projection.Name = projection.Code;
                  // Production-order fields are copied only when the document entry is non-empty,
                  // the same rule the recordset reader follows.
                  if (!BxCoreUtility.IsEmpty(affectedAllocation.ProductionOrderDocEntry)) {
                    projection.ProductionOrderDocEntry = affectedAllocation.ProductionOrderDocEntry;
                    projection.ProductionOrderDocNum = affectedAllocation.ProductionOrderDocNum;
                    projection.ProductionOrderOperationID = affectedAllocation.ProductionOrderOperationID;
                  }
                  projection.DateFrom = affectedAllocation.DateFrom;
                  projection.TimeFrom = affectedAllocation.TimeFrom;
                  projection.DateTo = affectedAllocation.DateTo;
                  projection.TimeTo = affectedAllocation.TimeTo;
                  projection.IsManual = affectedAllocation.IsManual;
                  if (!BxCoreUtility.IsEmpty(affectedAllocation.ReasonCode)) {
                    projection.ReasonCode = affectedAllocation.ReasonCode;
                    if (reasonCodes.ContainsKey(projection.ReasonCode))
                      projection.ReasonNameTrans = reasonCodes[projection.ReasonCode];
                  }
                  // The Conflicting…Trans fields describe the unavailability side of the pair.
                  projection.ConflictingAllocIDTrans = affectedResourceUnavailability.Code;
                  if (!BxCoreUtility.IsEmpty(affectedResourceUnavailability.ProductionOrderDocEntry)) {
                    projection.ConflictingDocEntryTrans = affectedResourceUnavailability.ProductionOrderDocEntry;
                    projection.ConflictingDocNumberTrans = affectedResourceUnavailability.ProductionOrderDocNum;
                    projection.ConflictingProdOpIDTrans = affectedResourceUnavailability.ProductionOrderOperationID;
                  }
                  projection.ConflictingDateFromTrans = affectedResourceUnavailability.DateFrom;
                  projection.ConflictingTimeFromTrans = affectedResourceUnavailability.TimeFrom;
                  projection.ConflictingDateToTrans = affectedResourceUnavailability.DateTo;
                  projection.ConflictingTimeToTrans = affectedResourceUnavailability.TimeTo;
                  projection.ConflictingIsManualTrans = affectedResourceUnavailability.IsManual;
                  if (!BxCoreUtility.IsEmpty(affectedResourceUnavailability.ReasonCode)) {
                    projection.ConflictingReasonCodeTrans = affectedResourceUnavailability.ReasonCode;
                    if (reasonCodes.ContainsKey(projection.ConflictingReasonCodeTrans))
                      projection.ConflictingReasonNameTrans = reasonCodes[projection.ConflictingReasonCodeTrans];
                  }

                  // Type and state are marked Unknown, while ResourceType keeps the allocation's
                  // own value.
                  projection.AllocationType = BxPPSDataSet.VVAllocationTypeEnum.Unknown;
                  projection.OperationState = BxPPSDataSet.VVOperationResourceStateEnum.Unknown;
                  projection.IsHeader = false;

                  // The row is added only inside the first-detection branch, so it never repeats
                  // an allocation Code.
                  projections_h.AddResourceAllocationRow(projection);
                }
              }
            }
          }
        }
      }

      // Empty when no resource has a negative period, or when the proposal filter skips every
      // period.
      return projections_h;
    }

    #endregion Resource allocation

  }
}
