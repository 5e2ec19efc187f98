/*
 * Loads and prepares planning data for the class: the base data for shift generation, resource
 * capacity segment chains, unavailability allocations, product tree operations with their
 * durations, SAP user field metadata, and in-house quantities of product tree operations.
 * LoadShiftGenerationBaseDataWithResources fills the resource tables, then hands the dataset to
 * LoadShiftGenerationBaseDataIntoDataSet, which reads shift models from those rows to load plan
 * days, day types and shifts. ResourceCapacitySegmentReChain uses its private helper to gather
 * corrected copies of segments into one table and writes them in a single update.
 * ProductTreeGetCumulatedOperationDurations builds on ProductTreeGetOperationDurations, which
 * links each BOM line to its operation row. Most database methods open a transaction, commit on
 * success, and on failure roll back and rethrow the error wrapped with the same message.
 */
using System;
using System.Collections.Generic;
using System.Data;

using BxLibCore;
using BxDALforADONET;
using BxPPSDataSets;
using BxDALforSBODIAPI;
using BxPPSDataSets.DataObjects;
using BxPPS_DAL;
using BxPPSDALModules;

using SAPbobsCOM;
using BxDALInterfaces;
using TxDataSets;

namespace TorveRex {
  public partial class BxPPSBLLModule : BxBLLModule {
    // carico i dati di base per lo shift generation da db e copio in un dataset limitando i risultati alle sole risorse passate come lista
    public virtual BxPPSDataSet LoadShiftGenerationBaseDataWithResources(BxDBConnectionParams session, List<string> workCenterCodes, List<string> employeeCodes, List<string> toolCodes, List<string> constraintCodes, DateTime fromDate, DateTime toDate) {
      List<int> years = new List<int>();
      for (int year = fromDate.Year; year <= toDate.Year; year++) years.Add(year);

      BxPPSDataSet resultDataSet = new BxPPSDataSet();

      // Set when at least one list is non-empty, so shift data is only loaded when some resource
      // rows were requested; with all four lists empty an empty dataset is returned. Each list
      // must be non-null because its Count is read.
      bool resourcesFound = false;
      string clause;

      if (workCenterCodes.Count > 0) {
        // Builds an IN filter on the work center code column, and the matching rows are copied
        // into the result's WorkCenter table; the three blocks below do the same for employees,
        // tools and constraints.
        clause = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.WorkCenter.CodeColumn, workCenterCodes);
        CopyDataTable(WorkCentersQuery(session, clause), resultDataSet.WorkCenter);
        resourcesFound = true;
      }
      if (employeeCodes.Count > 0) {
        clause = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.EmpResource.CodeColumn, employeeCodes);
        CopyDataTable(ResourcesQuery(session, BxPPSDataSet.VVOperationResourceTypeEnum.OperationResourceTypeEmployee, clause), resultDataSet.EmpResource);
        resourcesFound = true;
      }
      if (toolCodes.Count > 0) {
        clause = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.Tool.CodeColumn, toolCodes);
        CopyDataTable(ResourcesQuery(session, BxPPSDataSet.VVOperationResourceTypeEnum.OperationResourceTypeTool, clause), resultDataSet.Tool);
        resourcesFound = true;
      }
      if (constraintCodes.Count > 0) {
        clause = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.Constraint.CodeColumn, constraintCodes);
        CopyDataTable(ResourcesQuery(session, BxPPSDataSet.VVOperationResourceTypeEnum.OperationResourceTypeConstraint, clause), resultDataSet.Constraint);
        resourcesFound = true;
      }

      // The Undefined type makes the loader collect shift models from all four resource tables
      // filled above.
      if (resourcesFound) LoadShiftGenerationBaseDataIntoDataSet(session, BxPPSDataSet.VVOperationResourceTypeEnum.OperationResourceTypeUndefined, fromDate, toDate, resultDataSet);

      return resultDataSet;
    }

    public virtual void LoadShiftGenerationBaseDataIntoDataSet(BxDBConnectionParams session, BxPPSDataSet.VVOperationResourceTypeEnum resourceType, DateTime fromDate, DateTime toDate, BxPPSDataSet dset) {
      // Lists every calendar year the range touches, inclusive. For example, a range from November
      // of one year to February two years later gives three years, and plan days are then loaded
      // for those whole years.
      List<int> years = new List<int>();
      for (int year = fromDate.Year; year <= toDate.Year; year++) years.Add(year);

      // Holds the distinct, non-empty shift model codes of the selected resource tables; the
      // Contains check stops the same model from being added twice.
      List<string> shiftModels = new List<string>();

      // A specific resource type restricts collection to its own table, while Undefined reads
      // every table in turn.
      if (resourceType == BxPPSDataSet.VVOperationResourceTypeEnum.OperationResourceTypeWorkCenter || resourceType == BxPPSDataSet.VVOperationResourceTypeEnum.OperationResourceTypeUndefined)
        foreach (BxPPSDataSet.WorkCenterRow workCenter in dset.WorkCenter) {
          if (!(BxCoreUtility.IsEmpty(workCenter.ShiftModel) || shiftModels.Contains(workCenter.ShiftModel))) shiftModels.Add(workCenter.ShiftModel);
        }
      if (resourceType == BxPPSDataSet.VVOperationResourceTypeEnum.OperationResourceTypeEmployee || resourceType == BxPPSDataSet.VVOperationResourceTypeEnum.OperationResourceTypeUndefined)
        foreach (BxPPSDataSet.EmpResourceRow empResource in dset.EmpResource) {
          if (!(BxCoreUtility.IsEmpty(empResource.ShiftModel) || shiftModels.Contains(empResource.ShiftModel))) shiftModels.Add(empResource.ShiftModel);
        }

      if (resourceType == BxPPSDataSet.VVOperationResourceTypeEnum.OperationResourceTypeTool || resourceType == BxPPSDataSet.VVOperationResourceTypeEnum.OperationResourceTypeUndefined)
        foreach (BxPPSDataSet.ToolRow tool in dset.Tool) {
          if (!(BxCoreUtility.IsEmpty(tool.ShiftModel) || shiftModels.Contains(tool.ShiftModel))) shiftModels.Add(tool.ShiftModel);
        }

      if (resourceType == BxPPSDataSet.VVOperationResourceTypeEnum.OperationResourceTypeConstraint || resourceType == BxPPSDataSet.VVOperationResourceTypeEnum.OperationResourceTypeUndefined)
        foreach (BxPPSDataSet.ConstraintRow constraint in dset.Constraint) {
          if (!(BxCoreUtility.IsEmpty(constraint.ShiftModel) || shiftModels.Contains(constraint.ShiftModel))) shiftModels.Add(constraint.ShiftModel);
        }

      // Plan days must be loaded before the day-type pass below, because the day types are read
      // from these rows.
      CopyDataTable(ShiftPlanDayQueryForYears(shiftModels, years, session), dset.ShiftPlanDay);

      List<string> shiftDayTypes = new List<string>();

      // Collects each distinct, non-empty day type used by the loaded plan days.
      foreach (BxPPSDataSet.ShiftPlanDayRow shiftplanday in dset.ShiftPlanDay)
        if (!(BxCoreUtility.IsEmpty(shiftplanday.ShiftDayType) || shiftDayTypes.Contains(shiftplanday.ShiftDayType))) shiftDayTypes.Add(shiftplanday.ShiftDayType);
      // The day-type query only runs when at least one plan day carries a day type.
      if (shiftDayTypes.Count > 0) {
        string clause = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ShiftDayType.CodeColumn, shiftDayTypes);
        CopyDataTable(ShiftDayTypeQuery(session, clause), dset.ShiftDayType);
      }

      // Every shift is loaded, not only those of the collected models.
      CopyDataTable(ShiftQueryAll(session), dset.Shift);
    }

    /// <summary>
    /// Loads every capacity segment of one resource in start order, rejects overlaps, and rewrites
    /// the Prev and Next links (codes and start dates) so each segment points to its neighbours in
    /// that order. Returns how many segments were rewritten; throws for an unknown resource type or
    /// an overlap, and nothing is written in either case.
    /// </summary>
    public virtual int ResourceCapacitySegmentReChain(BxDBConnectionParams session, BxPPSDataSet.VVOperationResourceTypeEnum resourceType, string resourceCode) {
      int result = 0;
      BxPPSDataSet.ResourceCapacitySegmentDataTable importData = BxPPSDataSet.Me.NewResourceCapacitySegmentDataTable();
      using (BxPPSDALModule mod = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
        using (BxIADONETTransaction transaction = StartADONETTransaction(mod, session)) {
          try {
            // The resource-type condition ends with " AND ", which the switch completes with the
            // code column that matches the type.
            string clause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ResourceCapacitySegment.ResourceTypeColumn, BxPPSDataSet.VVOperationResourceType.ToInt(resourceType)) + " AND ";
            switch (resourceType) {
            case BxPPSDataSet.VVOperationResourceTypeEnum.OperationResourceTypeConstraint:
              clause += BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ResourceCapacitySegment.ConstraintCodeColumn, resourceCode);
              break;
            case BxPPSDataSet.VVOperationResourceTypeEnum.OperationResourceTypeEmployee:
              clause += BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ResourceCapacitySegment.EmployeeResCodeColumn, resourceCode);
              break;
            case BxPPSDataSet.VVOperationResourceTypeEnum.OperationResourceTypeTool:
              clause += BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ResourceCapacitySegment.ToolCodeColumn, resourceCode);
              break;
            case BxPPSDataSet.VVOperationResourceTypeEnum.OperationResourceTypeWorkCenter:
              clause += BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ResourceCapacitySegment.WorkCenterCodeColumn, resourceCode);
              break;
            // The throw happens inside the try, so the catch rolls back and rethrows it wrapped.
            default:
              throw new Exception("No meaningful resource type has been given");
            }
            // Sorting by start date, then start time, sets the chain order that the links are
            // repaired to.
            string orderby = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ResourceCapacitySegment.DateFromColumn)
              + ", " + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ResourceCapacitySegment.TimeFromColumn);
            BxPPSDataSet.ResourceCapacitySegmentDataTable currentSegments = transaction.QueryDataTable<BxPPSDataSet.ResourceCapacitySegmentDataTable>(clause, orderby);
            // Holds the combined end of the previous segment; the initial value is never compared
            // because the check only runs from the second segment on.
            DateTime prv_seg_lastTime = BxCoreUtility.NULL_Date;

            for (int i = 0; i < currentSegments.Count; i++) {
              // Reset for each segment, so the helper creates at most one corrected copy per
              // segment and all of that segment's fixes go into the same copy. A segment needing
              // both a PrevCode and a NextCode fix therefore yields one row and raises the count
              // once.
              BxPPSDataSet.ResourceCapacitySegmentRow importRow = null;
              if (i != 0) {
                DateTime date_From = BxCoreUtility.JoinDateTimeComposite(currentSegments[i].DateFrom, currentSegments[i].TimeFrom);
                // A segment that starts strictly before the previous one ends is an overlap; a
                // start equal to the previous end is accepted. Only the immediately preceding
                // segment is compared.
                if (date_From < prv_seg_lastTime) throw new Exception(string.Format("Capacity segments overlapping: {0}, {1}", currentSegments[i - 1].Code, currentSegments[i].Code));
                // The first segment's Prev fields and the last segment's Next fields are never
                // checked or changed.
                if (currentSegments[i].PrevCode != currentSegments[i - 1].Code) {
                  importRow = ResourceCapacitySegmentReChain_ImportRow(importData, currentSegments[i], importRow, ref result);
                  importRow.PrevCode = currentSegments[i - 1].Code;
                }
                // PrevSegmentDate is set to the previous segment's start date, not its end date.
                if (currentSegments[i].PrevSegmentDate != currentSegments[i - 1].DateFrom) {
                  importRow = ResourceCapacitySegmentReChain_ImportRow(importData, currentSegments[i], importRow, ref result);
                  importRow.PrevSegmentDate = currentSegments[i - 1].DateFrom;
                }
              }

              if (i < currentSegments.Count - 1) {
                if (currentSegments[i].NextCode != currentSegments[i + 1].Code) {
                  importRow = ResourceCapacitySegmentReChain_ImportRow(importData, currentSegments[i], importRow, ref result);
                  importRow.NextCode = currentSegments[i + 1].Code;
                }
                if (currentSegments[i].NextSegmentDate != currentSegments[i + 1].DateFrom) {
                  importRow = ResourceCapacitySegmentReChain_ImportRow(importData, currentSegments[i], importRow, ref result);
                  importRow.NextSegmentDate = currentSegments[i + 1].DateFrom;
                }
              }

              // This segment's end becomes the comparison point for the next segment's start.
              prv_seg_lastTime = BxCoreUtility.JoinDateTimeComposite(currentSegments[i].DateTo, currentSegments[i].TimeTo);
            }

            // Writes the corrected copies only when some link differed; otherwise only the commit
            // runs.
            if (importData.Count > 0)
              transaction.UpdateUserTable(importData);
            transaction.Commit();
            return result;
          } catch (Exception e) {
            transaction.Rollback();
            // The original exception is kept as the inner exception.
            throw new Exception(e.Message, e);
          }
        }
      }

    }

    /// <summary>
    /// Returns newSegment unchanged when a copy already exists for this segment. Otherwise it
    /// clones oldSegment into a new row of segmentsToUpdate, adds and marks the row, and increments
    /// r, so r counts segments rewritten rather than individual fixes.
    /// </summary>
    private BxPPSDataSet.ResourceCapacitySegmentRow ResourceCapacitySegmentReChain_ImportRow(BxPPSDataSet.ResourceCapacitySegmentDataTable segmentsToUpdate, BxPPSDataSet.ResourceCapacitySegmentRow oldSegment, BxPPSDataSet.ResourceCapacitySegmentRow newSegment, ref int r) {
      if (newSegment != null) return newSegment;
      newSegment = segmentsToUpdate.NewResourceCapacitySegmentRow();
      BxCoreUtility.CloneRowTyped(oldSegment, newSegment);
      segmentsToUpdate.AddResourceCapacitySegmentRow(newSegment);
      // Sets the row state of the freshly added clone before UpdateUserTable writes the table.
      BxCoreUtility.SetRowStateAddedOrModified(newSegment, true);
      r++;
      return newSegment;
    }

    /// <summary>
    /// Returns the ResourceAllocations for the date range which are in unavailability mode 
    /// for the given resource
    /// </summary>
    /// <param name="resourceCode">The resource code/ID</param>
    /// <param name="resourceType">The resource type</param>
    /// <param name="dateFrom">Start of the date range to check</param>
    /// <param name="timeFrom">Start of the date range to check</param>
    /// <param name="dateTo">End of the date range to check</param>
    /// <param name="timeTo">End of the date range to check</param>
    /// <param name="exceptAllocationCode">Allocation code to exclude from results (can be NULL or empty) </param>
    /// <returns>A data table with the unavailability allocations overlapping the range for the resource</returns>
    public BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationQueryExistingUnavabilityInTimeRangeandResource(BxDBConnectionParams session, string resourceCode, BxPPSDataSet.VVOperationResourceTypeEnum resourceType,
          DateTime dateFrom, BxTime timeFrom, DateTime dateTo, BxTime timeTo, string exceptAllocationCode) {
      // The query runs inside a transaction that is committed after the read.
      using (BxPPSDALModule mod = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
        using (BxIADONETTransaction transaction = StartADONETTransaction(mod, session)) {
          try {
            string clause = "";
            // Check if the dates are in/overlap the range
            clause += DateTimeCheckLT(BxPPSDataSet.Me.ResourceAllocation.DateFromColumn, BxPPSDataSet.Me.ResourceAllocation.TimeFromColumn, BxCoreUtility.JoinDateTimeComposite(dateTo, timeTo));
            clause += " AND " + DateTimeCheckGT(BxPPSDataSet.Me.ResourceAllocation.DateToColumn, BxPPSDataSet.Me.ResourceAllocation.TimeToColumn, BxCoreUtility.JoinDateTimeComposite(dateFrom, timeFrom)) + " AND ";

            // Check for the resource
            switch (resourceType) {
            case BxPPSDataSet.VVOperationResourceTypeEnum.OperationResourceTypeConstraint:
              clause += BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.ConstraintCodeColumn, resourceCode);
              break;
            case BxPPSDataSet.VVOperationResourceTypeEnum.OperationResourceTypeEmployee:
              clause += BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.EmployeeResCodeColumn, resourceCode);
              break;
            case BxPPSDataSet.VVOperationResourceTypeEnum.OperationResourceTypeTool:
              clause += BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.ToolCodeColumn, resourceCode);
              break;
            case BxPPSDataSet.VVOperationResourceTypeEnum.OperationResourceTypeWorkCenter:
              clause += BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.WorkCenterCodeColumn, resourceCode);
              break;
            default:
              throw new Exception("No meaningful resource type has been given");
            }
            // Only allocations of the unavailability type are returned.
            clause += " AND " + BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.AllocationTypeColumn, BxPPSDataSet.VVAllocationType.ToInt(BxPPSDataSet.VVAllocationTypeEnum.AllocationTypeUnavability));

            // A null or empty code adds no exclusion.
            if (!string.IsNullOrEmpty(exceptAllocationCode))
              clause += " AND " + BxCoreUtility.ClauseNE(BxPPSDataSet.Me.ResourceAllocation.CodeColumn, exceptAllocationCode);

            BxPPSDataSet.ResourceAllocationDataTable result = transaction.QueryDataTable<BxPPSDataSet.ResourceAllocationDataTable>(clause, null);

            transaction.Commit();
            return result;
          } catch (Exception e) {
            transaction.Rollback();
            throw new Exception(e.Message, e);
          }
        }
      }
    }

    #region Methods For BOM (Black BOM)
    /// <summary>
    /// Gets a DataTable with the operations contained in the lines of a certain Product Tree (Black BOM)
    /// </summary>
    /// <param name="session"></param>
    /// <param name="productCode">The code of the product for which to list the operations</param>
    /// <returns>A DataTable with codes and durations for the operations needed for the searched product</returns>
    public virtual BxPPSDataSet.ProductTrees_LinesDataTable ProductTreeGetOperationDurations(BxDBConnectionParams session, string productCode) {
      // The lines and operations are only read, so a read-only transaction is used.
      using (BxIADONETTransaction trans = StartADONETReadOnlyTransaction(session)) {
        try {
          // Prendiamo i dati delle operazioni per la distinta base
          string clause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductTrees_Lines.ParentItemSBOColumn, productCode) + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductTrees_Lines.RowTypeColumn, BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSet.VVBOMRowTypeEnum.InformationLine));
          string orderby = BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ProductTrees_Lines.LineNumberSBOColumn) + " ASC";

          clause += " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductTrees_Lines.TypeSBOColumn, BxPPSDataSet.VVBOMItemType.ToInt(BxPPSDataSet.VVBOMItemTypeEnum.Operation));
          BxPPSDataSet.ProductTrees_LinesDataTable productTreeLines = trans.QueryDataTable<BxPPSDataSet.ProductTrees_LinesDataTable>(clause, orderby);

          // Collects the distinct operation codes that the lines store in BxID.
          List<string> operations = new List<string>();
          foreach (BxPPSDataSet.ProductTrees_LinesRow ProductTreeLineRow in productTreeLines)
            if (!operations.Contains(ProductTreeLineRow.BxID))
              operations.Add(ProductTreeLineRow.BxID);
          // The list is empty only when no lines were found, so the empty table is returned
          // without running the operation query.
          if (operations.Count == 0)
            return productTreeLines;

          // A single IN query loads all referenced operations, and FindByCode then matches each
          // line by its code. A line with no matching operation keeps its Operation unset, and the
          // cumulated-duration method skips such lines.
          clause = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ProductTreeOperation.CodeColumn, operations);
          BxPPSDataSet.ProductTreeOperationDataTable pto = trans.QueryDataTable<BxPPSDataSet.ProductTreeOperationDataTable>(clause, null);
          foreach (BxPPSDataSet.ProductTrees_LinesRow ProductTreeLinesRow in productTreeLines) {
            BxPPSDataSet.ProductTreeOperationRow thePto = pto.FindByCode(ProductTreeLinesRow.BxID);
            if (thePto != null) ProductTreeLinesRow.Operation = thePto;
          }
          trans.Commit();
          return productTreeLines;
        } catch (Exception e) {
          trans.Rollback();
          throw new Exception(e.Message, e);
        }
      }
    }

    /// <summary>
    /// Returns the SAP extension path (if any access privileges and installation has been fine)
    /// </summary>
    /// <param name="session"></param>
    /// <returns></returns>
    public virtual string GetSAPExtensionPath(BxDBConnectionParams session) {
      // The extensions folder path is read through the company service's path administration
      // object on the SBO DI connection.
      using (BxSBODITransaction trans = StartSBODITransaction(true)) {
        ICompany comp = trans.Company;
        IPathAdmin adm = comp.GetCompanyService().GetPathAdmin();
        return adm.ExtensionsFolderPath;
      }
    }

    /// <summary>
    /// For a field whose name starts with "U_", strips the prefix and looks up the user field in
    /// CUFD by table and alias; for example, "U_Color" is searched as alias "Color". A found field
    /// gets its description, edit size and valid values, while an unknown one makes the method
    /// return null. Any other field returns metadata with an edit size of 0 and no description or
    /// values.
    /// </summary>
    public virtual SAPFieldMetaData GetSAPFieldDefinition(BxDBConnectionParams session, string tableName, string fieldName) {
      using (BxPPSDALModule mod = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
        using (BxIADONETTransaction trans = StartADONETReadOnlyTransaction(mod, session)) {
          try {
            SAPFieldMetaData tableDef = new SAPFieldMetaData();
            tableDef.Table = tableName;
            tableDef.Field = fieldName;
            if (fieldName.StartsWith("U_")) {
              string shortFieldName = fieldName.Substring("U_".Length);
              // The table name and alias are inserted into the SQL text as literals built by
              // ToSQLString.
              string clause = "select * from CUFD WHERE TableID = " + BxCoreUtility.ToSQLString(tableName) + " AND AliasID = " + BxCoreUtility.ToSQLString(shortFieldName);
              using (TxISQLRecordset dbRecordset = trans.GetRecordset(clause)) {
                if (!dbRecordset.EoF) {
                  tableDef.Description = dbRecordset.GetFieldString("Descr");
                  tableDef.EditSize = dbRecordset.GetFieldInt("EditSize");
                } else
                  tableDef = null;
              }
              // Valid values are only read for a field that exists in CUFD.
              if (tableDef != null) {
                int linePosition, validValueIndex;
                // The line position and index outputs are not used; the cast requires trans to be
                // a BxADONETTransaction.
                BxValidValues values = BxDALforSBODIAPI.BxUtility.GetValidValuesForColumn(tableName, shortFieldName, (BxADONETTransaction)trans, out linePosition, out validValueIndex);
                tableDef.ValidValues = values;
              }
            } else {
              tableDef.EditSize = 0;
              tableDef.ValidValues = null;
              tableDef.Description = null;
            }
            trans.Commit();
            return tableDef;
          } catch (Exception e) {
            trans.Rollback();
            throw new Exception(e.Message, e);
          }
        }
      }
    }

    #endregion

    /// <summary>
    /// Computes each operation's duration for the product tree's quantity and returns two maps.
    /// bomCumulatedTimes is keyed by the running total in seconds at the end of each operation, in
    /// BOM line order, and maps to the operation code. afterTimes holds the after time of each
    /// operation code.
    /// </summary>
    public virtual void ProductTreeGetCumulatedOperationDurations(BxDBConnectionParams session, string productCode, out BxDictionary<decimal, string> bomCumulatedTimes, out BxDictionary<string, decimal> afterTimes) {

      BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreesObjectRow treeHead = ProductTreeGetByProductCode(session, productCode);
      bomCumulatedTimes = new BxDictionary<decimal, string>();
      afterTimes = new BxDictionary<string, decimal>();
      decimal totalTime = 0.0m;

      BxPPSDataSet.ProductTrees_LinesDataTable bom_lines = ProductTreeGetOperationDurations(session, productCode);

      foreach (BxPPSDataSet.ProductTrees_LinesRow bom_operation in bom_lines) {
        if (bom_operation.Operation != null) {
          // A zero time base is replaced by 1 on the in-memory row, so the division below cannot
          // divide by zero.
          if (bom_operation.Operation.TimeBase == 0.0m) bom_operation.Operation.TimeBase = 1;

          // Adds setup time, the job time scaled by the tree quantity over the time base, and
          // teardown time. For example, with 30 s setup, 20 s job time, quantity 10, time base 4
          // and 15 s teardown, the total is 30 + 50 + 15 = 95 s.
          decimal operationTimeSec = bom_operation.Operation.SetupTimeInSeconds + bom_operation.Operation.JobTimeInSeconds * treeHead.QuantitySBO / bom_operation.Operation.TimeBase + bom_operation.Operation.TeardownTimeInSeconds;
          // Operations of zero duration add no entry, so they cannot repeat the previous cumulated
          // key.
          if (operationTimeSec == 0.0m) { continue; }

          // Rounds up to whole minutes and converts back to seconds: 95 s gives 2 minutes, then
          // 120 s. The literal 060 is the decimal 60 in C#.
          int operationTimeMin = (int)Math.Ceiling(operationTimeSec / 60.0m);
          operationTimeSec = operationTimeMin * 060;

          totalTime += operationTimeSec;
          // Each positive duration adds at least 60 seconds, so the cumulated keys keep growing.
          bomCumulatedTimes.Add(totalTime, bom_operation.Operation.OperationCode);

          // When an operation code appears more than once, only the after time of its first
          // occurrence is kept.
          if (!afterTimes.ContainsKey(bom_operation.Operation.OperationCode)) {
            afterTimes.Add(bom_operation.Operation.OperationCode, bom_operation.Operation.AfterTimeInSeconds);
          }
        }
      }
      // The lines table was only needed to build the two maps, so it is cleared here.
      BxPPSDataSet.ClearDisposeNullDataTable(bom_lines);

      return;
    }

    /// <summary>
    /// For every non-outsourced operation of the product whose in-house quantity is null or differs
    /// from its operation quantity, copies the operation quantity into the in-house quantity and
    /// sets the planned quantity of that operation's supplier rows to 0. Both updates for all rows
    /// commit together or roll back together.
    /// </summary>
    public virtual void ProductTreeFixInHouseQuantity(BxDBConnectionParams session, string productCode) {
      using (BxPPSDALModule mod = GetDALModule()) {
        using (BxIADONETTransaction trans = StartADONETTransaction(mod, session)) {
          try {
            string clause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductTreeOperation.MainProductCodeColumn, productCode) + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductTreeOperation.IsOutsourcedColumn, false) + " AND (" + BxCoreUtility.ClauseIsNull(BxPPSDataSet.Me.ProductTreeOperation.InHouseQuantityColumn) + " OR" + BxCoreUtility.ClauseNE(BxPPSDataSet.Me.ProductTreeOperation.InHouseQuantityColumn, BxPPSDataSet.Me.ProductTreeOperation.OperationQuantityColumn) + ")";
            BxPPSDataSet.ProductTreeOperationDataTable dtable = trans.QueryDataTable<BxPPSDataSet.ProductTreeOperationDataTable>(clause, null);
            foreach (BxPPSDataSet.ProductTreeOperationRow row in dtable) {
              // Each UPDATE is run through GetRecordset, and the empty using block only disposes
              // the recordset once the statement has run.
              string sql = "UPDATE " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ProductTreeOperation) + " SET " + BxCoreUtility.ClauseEQForUpdate(BxPPSDataSet.Me.ProductTreeOperation.InHouseQuantityColumn, BxPPSDataSet.Me.ProductTreeOperation.OperationQuantityColumn) + " WHERE " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductTreeOperation.CodeColumn, row.Code);
              using (trans.GetRecordset(sql)) {
              }

              // Supplier rows are found by their ProductTreeOperationID, which is matched to the
              // operation's code.
              sql = "UPDATE " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ProductTreeOperationSuppliers) + " SET " + BxCoreUtility.ClauseEQForUpdate(BxPPSDataSet.Me.ProductTreeOperationSuppliers.PlannedQuantityColumn, 0.0m) + " WHERE " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductTreeOperationSuppliers.ProductTreeOperationIDColumn, row.Code);
              using (trans.GetRecordset(sql)) {
              }
            }

            BxPPSDataSet.ClearDisposeNullDataTable(dtable);

            trans.Commit();
          } catch (Exception e) {
            trans.Rollback();
            throw new Exception(e.Message, e);
          }
        }
      }
    }
  }
}
