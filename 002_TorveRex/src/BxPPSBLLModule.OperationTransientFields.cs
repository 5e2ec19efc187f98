/*
 * Reads and fills in planning data for resource allocations, employees, operation resource
 * requirements and operation parameters, through the DAL module and ADO.NET transactions of the
 * session. The public query methods each open a DAL module and a transaction, run their queries,
 * commit, and on any failure roll back and rethrow with the original exception as the inner one.
 * Transient "Trans" fields are filled by collecting the distinct codes from the rows, fetching the
 * matching lookup rows in one query per table, and copying names or types back.
 * ResourceAllocationsQueryUnavailableForAllocationsInTX and
 * OperationResourceRequirementsSetTransientFields run inside a transaction the caller supplies and
 * do not commit it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BxLibCore;
using BxPPS_DAL;
using BxPPSDataSets;
using BxPPSLocalization;
using BxPPSDALModules;
using BxDALInterfaces;
using BxDALforADONET;

namespace TorveRex
{
	public partial class BxPPSBLLModule : BxBLLModule
    {
        /// <summary>
        /// Returns temporary allocations that overlap the overall date span of the given
        /// allocations and use any of their resources, so callers can see which slots are already
        /// taken. The span is a single window from the earliest DateFrom to the latest DateTo, so
        /// rows between two far-apart allocations are returned too. An empty input yields an empty
        /// table without touching the database.
        /// </summary>
        public BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationsQueryUnavailableForAllocationsInTX(BxPPSDataSet.ResourceAllocationDataTable allocations, BxIADONETTransaction tx)
        {
            BxPPSDataSet.ResourceAllocationDataTable result;

            // MaxValue and MinValue are sentinels: the first row always replaces both, so they
            // survive only when the input has no rows.
            DateTime firstAllocDate = DateTime.MaxValue;
            DateTime lastAllocDate = DateTime.MinValue;
            // Distinct resource codes grouped by resource type; each group becomes one OR branch
            // of the query below.
            BxDictionary<BxPPSDataSet.VVOperationResourceTypeEnum, List<string>> resCodes = new BxDictionary<BxPPSDataSet.VVOperationResourceTypeEnum,List<string>>();

            foreach (BxPPSDataSet.ResourceAllocationRow row in allocations)
            {
                if (row.DateFrom < firstAllocDate) firstAllocDate = row.DateFrom;
                if (row.DateTo > lastAllocDate) lastAllocDate = row.DateTo;

                if (!resCodes.ContainsKey(row.ResourceType))
                    resCodes.Add(row.ResourceType, new List<string>());

                // Duplicates are dropped so a code appears once in its IN list, however many input
                // allocations share it.
                if (!resCodes[row.ResourceType].Contains(row.ResourceCodeTrans))
                    resCodes[row.ResourceType].Add(row.ResourceCodeTrans);
            }

            // With at least one row all three conditions hold, so this only separates empty input
            // from non-empty input.
            if (firstAllocDate != DateTime.MaxValue && lastAllocDate != DateTime.MinValue && resCodes.Count > 0)
            {
                // Only temporary allocations are matched, and an allocation must overlap the
                // window: it must start on or before the last date and end on or after the
                // first. The clause is left open with "AND (" so that the per-type groups below can
                // be joined with OR.
                string where = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.AllocationTypeColumn, BxPPSDataSet.VVAllocationType.ToInt(BxPPSDataSet.VVAllocationTypeEnum.Temporary)) + " AND " +
                        BxCoreUtility.ClauseLE(BxPPSDataSet.Me.ResourceAllocation.DateFromColumn, lastAllocDate) + " AND " +
                        BxCoreUtility.ClauseGE(BxPPSDataSet.Me.ResourceAllocation.DateToColumn, firstAllocDate) + " AND (";

                // Counts the groups already written, so that " OR " goes only between groups and
                // never before the first.
                int i = 0;

                // Example: allocations (WorkCenter, W1, d1 to d3) and (Tool, T1, d2 to d5) give a
                // window of d1 to d5 and the tail "((ResourceType = WorkCenter AND WorkCenterCode
                // IN (W1)) OR (ResourceType = Tool AND ToolCode IN (T1)))".
                foreach (BxPPSDataSet.VVOperationResourceTypeEnum resType in resCodes.Keys)
                {
                    if (i > 0) where += " OR ";

                    where = where + "(" + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.ResourceTypeColumn, BxPPSDataSet.VVOperationResourceType.ToInt(resType));

                    // The resource type chooses which code column the IN list is matched against,
                    // because each type keeps its code in its own column.
                    switch (resType)
                    {
                        case BxPPSDataSet.VVOperationResourceTypeEnum.EmployeeResource:
                            where = where + " AND " + BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ResourceAllocation.EmployeeResCodeColumn, resCodes[resType]);
                            break;
                        case BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter:
                            where = where + " AND " + BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ResourceAllocation.WorkCenterCodeColumn, resCodes[resType]);
                            break;
                        case BxPPSDataSet.VVOperationResourceTypeEnum.Constraint:
                            where = where + " AND " + BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ResourceAllocation.ConstraintCodeColumn, resCodes[resType]);
                            break;
                        case BxPPSDataSet.VVOperationResourceTypeEnum.Tool:
                            where = where + " AND " + BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ResourceAllocation.ToolCodeColumn, resCodes[resType]);
                            break;
                        // Any other resource type stops the whole query with an exception instead
                        // of producing a partial clause.
                        default: throw new Exception(C.ExceptionUnhandledResourceType(resType.ToString()));
                    }

                    where += ")";

                    i++;
                }
                where += ")";

                // The query runs on the caller's transaction and leaves it open; committing or
                // rolling back is the caller's task.
                result = tx.QueryDataTable<BxPPSDataSet.ResourceAllocationDataTable>(where);
            }
            else
            {
                // An empty table from the dataset factory, so callers get a usable table and never
                // null.
                result = BxPPSDataSet.Me.NewResourceAllocationDataTable();
            }
            return result;
		}

        /// <summary>
        /// Same query with no extra filter: null is passed as the where clause.
        /// </summary>
        public virtual BxPPSDataSet.EmpResourceDataTable EmployeesQueryForFeature(BxDBConnectionParams session, string feature, bool onlyActive)
        {
            return EmployeesQueryForFeature(session, feature, null, onlyActive);
        }

        public virtual BxPPSDataSet.EmpResourceDataTable EmployeesQueryForFeature(BxDBConnectionParams session, string feature, string where, bool onlyActive)
        {
            // The DAL module and the read-only transaction are both disposed when the using blocks
            // end, whether the query succeeds or throws.
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        BxPPSDataSet.EmpResourceDataTable result;

                        // With no feature the employee table is read directly, filtered only by
                        // the caller's clause and, if asked, the employee's own active flag.
                        if (BxCoreUtility.IsEmpty(feature))
                        {
                            if (onlyActive)
                            {
                                // The caller's clause is kept and ANDed with the active filter;
                                // with an empty clause the filter stands alone.
                                if (!BxCoreUtility.IsEmpty(where)) where = where + " AND ";
                                where = where + ClauseEQ(BxPPSDataSet.Me.EmpResource.IsActiveColumn, "Y");
                            }
                            result = tx.QueryDataTable<BxPPSDataSet.EmpResourceDataTable>(where);
                        }
                        else
                        {
                            // A null clause becomes an empty string here so the concatenation
                            // below starts cleanly.
                            if (!BxCoreUtility.IsEmpty(where)) where = where + " AND ";
                            else where = "";

                            where = where + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.EmpResource.CodeColumn) + 
                                    " IN (" +
                                        " SELECT " + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.EmployeeFeatures.EmployeeResCodeColumn) +
                                        " FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.EmployeeFeatures) +
                                        " WHERE " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.EmployeeFeatures.FeatureColumn, feature);

                            // In this branch onlyActive tests the active flag of the
                            // employee-feature link, not the employee's own active flag as in the
                            // branch above.
                            if (onlyActive) where = where + " AND " + ClauseEQ(BxPPSDataSet.Me.EmployeeFeatures.IsActiveColumn, "Y");

                            where = where + ")";

                            // Only this branch sorts by employee code; the branch without a
                            // feature passes no order.
                            string orderBy = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.EmpResource.CodeColumn);
                            // Example: where "X", feature "F", onlyActive true give "X AND Code IN
                            // ( SELECT EmployeeResCode FROM EmployeeFeatures WHERE Feature = F AND
                            // IsActive = Y)", sorted by Code.
                            result = tx.QueryDataTable<BxPPSDataSet.EmpResourceDataTable>(where, orderBy);
                        }

                        // Committed even though nothing is written, so the read-only transaction
                        // is closed normally before the result is returned.
                        tx.Commit();

                        return result;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        // The new exception copies the message and keeps the original as its inner
                        // exception, so the stack of the failure is not lost.
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        protected virtual void OperationResourceRequirementsSetTransientFields(BxPPSDALModule dal, BxIDALTransaction tx, BxPPSDataSet.OperationResourceRequirementsDataTable result)
        {
            // Distinct non-empty feature codes across all rows, fetched below in a single query.
            List<string> feats = new List<string>();
            BxDictionary<BxPPSDataSet.VVOperationResourceTypeEnum, List<string>> otherCodes = new BxDictionary<BxPPSDataSet.VVOperationResourceTypeEnum, List<string>>();
            foreach (BxPPSDataSet.OperationResourceRequirementsRow row in result)
            {
                if (!feats.Contains(row.Feature) && !BxCoreUtility.IsEmpty(row.Feature)) feats.Add(row.Feature);

                // The type key is added for every row, even one with an empty preferred code, so a
                // row whose type is not handled below reaches the exception at the end.
                if (!otherCodes.ContainsKey(row.ResourceType)) otherCodes.Add(row.ResourceType, new List<string>());

                // PreferredWorkCenter holds the preferred resource code for every resource type,
                // not only work centers; it is grouped by the row's ResourceType.
                if (!otherCodes[row.ResourceType].Contains(row.PreferredWorkCenter) && !BxCoreUtility.IsEmpty(row.PreferredWorkCenter))
                    otherCodes[row.ResourceType].Add(row.PreferredWorkCenter);
            }

            if (feats.Count > 0)
            {
                // One query returns all needed features, so the cost does not grow with the number
                // of rows.
                BxPPSDataSet.ResourceFeatureDataTable featTable = dal.ResourceFeaturesQuery(tx, BxCoreUtility.ClauseIN<string>(BxPPSDataSet.Me.ResourceFeature.CodeColumn, feats));

                foreach (BxPPSDataSet.OperationResourceRequirementsRow row in result)
                {
                    // Every row is looked up, including rows with an empty Feature; FindRowByCode
                    // gives an empty row for a code that is not in the table.
                    row.FeatureNameTrans = featTable.FindRowByCode(row.Feature).Name;
                }
            }

            // Each resource type is looked up in its own table, with one query per type that has
            // at least one preferred code.
            foreach (BxPPSDataSet.VVOperationResourceTypeEnum resTypeEnum in otherCodes.Keys)
            {
                switch (resTypeEnum)
                {
                    case BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter:
                        // A type present only through rows with empty preferred codes has an empty
                        // list and runs no query.
                        if (otherCodes[resTypeEnum].Count > 0)
                        {
                            string workCenterQuery = BxCoreUtility.ClauseIN<string>(BxPPSDataSet.Me.WorkCenter.CodeColumn, otherCodes[resTypeEnum]);
                            BxPPSDataSet.WorkCenterDataTable workCenterData = tx.QueryDataTable<BxPPSDataSet.WorkCenterDataTable>(workCenterQuery);
                            // Only rows of this resource type are filled from this table, so a
                            // code shared by two resource types cannot take the wrong name.
                            foreach (BxPPSDataSet.OperationResourceRequirementsRow row in result.FindRowsByResourceType(resTypeEnum))
                            {
                                // A name already set on the row is kept; only empty names are
                                // filled.
                                if (BxCoreUtility.IsEmpty(row.PreferredResourceNameTrans))
                                {
                                    if (!BxCoreUtility.IsEmpty(row.PreferredWorkCenter))
                                    {
                                        // The work center, employee, tool and constraint branches
                                        // differ only in the table they read. The preferred code
                                        // not in that table reads an empty Name from the lookup's
                                        // empty row.
                                        row.PreferredResourceNameTrans = workCenterData.FindRowByCode(row.PreferredWorkCenter).Name;
                                    }
                                }
                            }
                        }
                        break;
                    // The employee branch matches the preferred code against employee resource
                    // codes.
                    case BxPPSDataSet.VVOperationResourceTypeEnum.EmployeeResource:
                        if (otherCodes[resTypeEnum].Count > 0)
                        {
                            string employeeQuery = BxCoreUtility.ClauseIN<string>(BxPPSDataSet.Me.EmpResource.CodeColumn, otherCodes[resTypeEnum]);
                            BxPPSDataSet.EmpResourceDataTable employeeData = tx.QueryDataTable<BxPPSDataSet.EmpResourceDataTable>(employeeQuery);
                            foreach (BxPPSDataSet.OperationResourceRequirementsRow row in result.FindRowsByResourceType(resTypeEnum))
                            {
                                if (BxCoreUtility.IsEmpty(row.PreferredResourceNameTrans))
                                {
                                    if (!BxCoreUtility.IsEmpty(row.PreferredWorkCenter))
                                    {
                                        row.PreferredResourceNameTrans = employeeData.FindRowByCode(row.PreferredWorkCenter).Name;
                                    }
                                }
                            }
                        }
                        break;
                    // The tool branch matches the preferred code against tool codes.
                    case BxPPSDataSet.VVOperationResourceTypeEnum.Tool:
                        if (otherCodes[resTypeEnum].Count > 0)
                        {
                            string toolQuery = BxCoreUtility.ClauseIN<string>(BxPPSDataSet.Me.Tool.CodeColumn, otherCodes[resTypeEnum]);
                            BxPPSDataSet.ToolDataTable toolData = tx.QueryDataTable<BxPPSDataSet.ToolDataTable>(toolQuery);
                            foreach (BxPPSDataSet.OperationResourceRequirementsRow row in result.FindRowsByResourceType(resTypeEnum))
                            {
                                if (BxCoreUtility.IsEmpty(row.PreferredResourceNameTrans))
                                {
                                    if (!BxCoreUtility.IsEmpty(row.PreferredWorkCenter))
                                    {
                                        row.PreferredResourceNameTrans = toolData.FindRowByCode(row.PreferredWorkCenter).Name;
                                    }
                                }
                            }
                        }
                        break;
                    // The constraint branch matches the preferred code against constraint codes.
                    case BxPPSDataSet.VVOperationResourceTypeEnum.Constraint:
                        if (otherCodes[resTypeEnum].Count > 0)
                        {
                            string constraintQuery = BxCoreUtility.ClauseIN<string>(BxPPSDataSet.Me.Constraint.CodeColumn, otherCodes[resTypeEnum]);
                            BxPPSDataSet.ConstraintDataTable constraintData = tx.QueryDataTable<BxPPSDataSet.ConstraintDataTable>(constraintQuery);
                            foreach (BxPPSDataSet.OperationResourceRequirementsRow row in result.FindRowsByResourceType(resTypeEnum))
                            {
                                if (BxCoreUtility.IsEmpty(row.PreferredResourceNameTrans))
                                {
                                    if (!BxCoreUtility.IsEmpty(row.PreferredWorkCenter))
                                    {
                                        row.PreferredResourceNameTrans = constraintData.FindRowByCode(row.PreferredWorkCenter).Name;
                                    }
                                }
                            }
                        }
                        break;
                    // Any other resource type makes the whole call fail, even after earlier types
                    // have already filled their rows.
                    default: throw new Exception(C.ExceptionUnhandledResourceType(resTypeEnum.ToString()));
                }
            }
        }

        public virtual BxPPSDataSet.OperationResourceRequirementsRow OperationResourceRequirementsGetByKey(BxDBConnectionParams session, string opResReqCode)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        string where = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.OperationResourceRequirements.CodeColumn, opResReqCode);
                        // The transient fields are filled before the commit because their lookups
                        // run on the same transaction.
                        BxPPSDataSet.OperationResourceRequirementsDataTable result = dal.OperationResourceRequirementsQuery(tx, where);
                        OperationResourceRequirementsSetTransientFields(dal, tx, result);

                        tx.Commit();

                        // Zero rows, or more than one, give null instead of a row.
                        if (result.Count == 1) return result[0];
                        else return null;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        #region PDC

        /// <summary>
        /// Returns a new table holding only the rows whose PDCState equals the given posting code;
        /// the input table is not changed.
        /// </summary>
        public BxPPSDataSet.ProductionOrderOperationParametersDataTable ProdOrderOperationParametersFilterByBookingCode(BxPPSDataSet.ProductionOrderOperationParametersDataTable paramsTable, BxPPSDataSet.VVPDCPostingCodeEnum postingCode)
        {
            BxPPSDataSet.ProductionOrderOperationParametersDataTable result = BxPPSDataSet.Me.NewProductionOrderOperationParametersDataTable();
            foreach (BxPPSDataSet.ProductionOrderOperationParametersRow prodOrdOpParRow in paramsTable)
            {
                if (prodOrdOpParRow.PDCState == postingCode)
                {
                    // DataTable.ImportRow copies the row into the new table, so changes to the
                    // result do not reach the input.
                    result.ImportRow(prodOrdOpParRow);
                }
            }
            // With no match, or an empty input, the result is an empty table rather than null.
            return result;
        }

	    public void ManufacturingOperationParametersLoadTransientFields(BxDBConnectionParams session, BxPPSDataSet.ManufacturingOperationParametersDataTable operParams)
	    {
            // A null or empty table returns early, so the parameter types are not queried for
            // nothing.
            if (operParams != null && operParams.Count > 0)
            {
                // All parameter types are loaded once and then matched by code in memory for each
                // row.
                BxPPSDataSet.OperationParameterTypesDataTable opTypes = OperationParameterTypesQueryAll(session);
                foreach (BxPPSDataSet.ManufacturingOperationParametersRow row in operParams)
                {
				    BxPPSDataSet.OperationParameterTypesRow opTypeRow = opTypes.FindByCode(row.Type);
                    // A row whose Type is not found keeps its ValueTypeTrans and UoMTrans
                    // unchanged.
                    if (opTypeRow != null)
                    {
						row.ValueTypeTrans = opTypeRow.ValueType;
						row.UoMTrans = opTypeRow.UoM;
					}
                }
            }
	    }
			
			
        /// <summary>
        /// Does the same as the method above for production order operation parameters: one
        /// parameter-type query, then value type and unit of measure copied by Type code.
        /// </summary>
        public void ProdOrderOperationParametersLoadTransientFields(BxDBConnectionParams session, BxPPSDataSet.ProductionOrderOperationParametersDataTable operParams)
	    {
            if (operParams != null && operParams.Count > 0)
            {
                BxPPSDataSet.OperationParameterTypesDataTable opTypes = OperationParameterTypesQueryAll(session);
                foreach (BxPPSDataSet.ProductionOrderOperationParametersRow row in operParams)
                {
				    BxPPSDataSet.OperationParameterTypesRow opTypeRow = opTypes.FindByCode(row.Type);
                    if (opTypeRow != null)
                    {
						row.ValueTypeTrans = opTypeRow.ValueType;
						row.UoMTrans = opTypeRow.UoM;
					}
				}
            }
		}

        /// <summary>
        /// Gives the same result as ManufacturingOperationParametersLoadTransientFields for the
        /// same table.
        /// </summary>
        public void OperationParametersLoadTransientFields(BxDBConnectionParams session, BxPPSDataSet.ManufacturingOperationParametersDataTable operParams)
        {
            if (operParams != null && operParams.Count > 0)
            {
                BxPPSDataSet.OperationParameterTypesDataTable opTypes = OperationParameterTypesQueryAll(session);
                foreach (BxPPSDataSet.ManufacturingOperationParametersRow row in operParams)
                {
					BxPPSDataSet.OperationParameterTypesRow opTypeRow = opTypes.FindByCode(row.Type);
                    if (opTypeRow != null)
                    {
						row.ValueTypeTrans = opTypeRow.ValueType;
						row.UoMTrans = opTypeRow.UoM;
					}
                }
            }
	    }
        
		/// <summary>
		/// Unlike OperationResourceRequirementsGetByKey, no transient fields are filled here;
		/// callers that need them can call ProdOrderOperationParametersLoadTransientFields.
		/// </summary>
		public virtual BxPPSDataSet.ProductionOrderOperationParametersRow ProdOrderOperationParametersGetByKey(BxDBConnectionParams session, string prodOpParCode)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        // Rows flagged as deleted are excluded, so a code with only a deleted row
                        // gives null.
                        string where = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrderOperationParameters.CodeColumn, prodOpParCode);
                        where = where + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrderOperationParameters.IsDeletedColumn, false);
                        BxPPSDataSet.ProductionOrderOperationParametersDataTable result = tx.QueryDataTable<BxPPSDataSet.ProductionOrderOperationParametersDataTable>(where);

                        tx.Commit();

                        // Zero rows, or more than one, give null.
                        if (result.Count == 1) return result[0];
                        else return null;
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

        public virtual void RemoveUnreferencedProdOrderOperationsAndRelatedResourceRequirementsAndSuppliers(BxDBConnectionParams session)
        {
            // Delegates with docEntry 0 to the overload that takes a document entry.
            this.RemoveUnreferencedProdOrderOperationsAndRelatedResourceRequirementsAndSuppliers(session, 0);
        }

        public void RemoveUnreferencedProdOrderOperationsAndRelatedResourceRequirementsAndSuppliersIfNeeded(BxDBConnectionParams session, int docEntry)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                // A transaction that is not read-only is opened here, unlike the query methods
                // above, and the inner removal call runs on this same transaction, so the count
                // and the removal commit or roll back together.
                using (BxIADONETTransaction tx = StartADONETTransaction(dal, session))
                {
                    try
                    {
                        // Counts the operations of the document whose Code matches no BxID among
                        // that document's lines; the same docEntry fills both {0} placeholders.
                        // Example: operations A, B, C and line BxIDs A, C give a count of 1 (B).
                        string cmdText = string.Format("SELECT COUNT(*)" +
                                " FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ProductionOrderOperation) +
                                " WHERE " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ProductionOrderOperation.ProductionOrderDocEntryColumn) + " = {0}" +
                                    " AND " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ProductionOrderOperation.CodeColumn) + " NOT IN (" +
                                        "SELECT " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn) +
                                        " FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ProductionOrders_Lines) +
                                        " WHERE " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.DocEntryColumn) + " = {0})",
                                        BxCoreUtility.ToSQLString(docEntry));
                        using (BxSqlCommand cmd = new BxSqlCommand(cmdText, tx))
                        {
                            // A count of zero skips the removal, so a document with no unmatched
                            // operations costs only this one query.
                            if (BxCoreUtility.ToInt(cmd.ExecuteScalar()) > 0)
                            {
                                RemoveUnreferencedProdOrderOperationsAndRelatedResourceRequirementsAndSuppliersInner(session, dal, tx, docEntry);
                            }
                        }

                        // The commit also covers a run where nothing was removed.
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
}
