/*
 * Reads resources (work centers, human resources, tools, constraints) and warehouses and returns
 * typed data tables or single rows. Each method that opens its own transaction follows one
 * pattern: get a DAL module for the session, start a read-only ADO.NET transaction on it, run the
 * query, commit and return. On any error it rolls back and rethrows. Filters are plain SQL text,
 * which some methods extend by string concatenation before passing it to QueryDataTable or to the
 * DAL's query methods. The methods that take a transaction from the caller, ResourceQueryInner,
 * ResourceGetByCodeInner and the transient-field filler, neither commit nor roll back, so they can
 * run inside a larger unit of work. The filler batches its lookups: it gathers distinct codes
 * first, then runs one query for all features and one per resource type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BxDALInterfaces;
using BxLib;
using BxLibCore;
using BxPPSDALModules;
using BxPPSDataSets;
using VVOperationResourceTypeEnum = BxPPSDataSets.BxPPSDataSet.VVOperationResourceTypeEnum;
using BxPPSLocalization;
using static BxPPSDataSets.DataObjects.BxPPSDataObjectSet;

namespace TorveRex
{
	public partial class BxPPSBLLModule : BxBLLModule
	{
        #region Constraint

        /// <summary>
        /// Returns all active Constraints with the feature (optionally).
        /// </summary>
        public virtual BxPPSDataSet.ConstraintDataTable ConstraintsQueryForFeature(BxDBConnectionParams session, string feature, string where, bool onlyActive)
        {
            // Open a DAL module for this session and a read-only transaction on it. The nested
            // using blocks dispose both when the method returns or throws, after the commit or
            // rollback inside the try has run.
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
                using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
                    try
                    {
                        // Both branches below assign result before the commit, so the return after
                        // them always has a value.
                        BxPPSDataSet.ConstraintDataTable result;
                        // With no feature, the caller's filter is used as it stands, optionally
                        // narrowed to active rows, and no sort order is passed.
                        if (BxCoreUtility.IsEmpty(feature))
                        {
                            if (onlyActive)
                            {
                                // Join with AND only when the caller supplied a filter. With a
                                // null or empty where, the active test becomes the whole clause,
                                // because concatenating onto null in C# yields just the appended
                                // text.
                                if (!BxCoreUtility.IsEmpty(where))
                                    where += " AND ";
                                where += BxPPSDataSet.Me.Constraint.IsActiveColumn.ClauseEQ("Y");
                            }

                            // A null orderBy is passed, so this branch requests no ordering,
                            // unlike the feature branch below.
                            result = tx.QueryDataTable<BxPPSDataSet.ConstraintDataTable>(where, null);
                        }
                        else
                        {
                            // A non-empty filter gets a trailing AND. A null or empty one is reset
                            // to an empty string before the subquery text is appended, so the
                            // clause starts cleanly with the Code test.
                            if (!BxCoreUtility.IsEmpty(where))
                                where += " AND ";
                            else
                                where = "";
                            where += BxPPSDataSet.Me.Constraint.CodeColumn.ColumnName + " IN ( SELECT " + BxPPSDataSet.Me.ConstraintFeatures.ConstraintColumn.ColumnName +
                                    " FROM " + BxPPSDataSet.Me.ConstraintFeatures.QDBTableName() + " WHERE " + BxPPSDataSet.Me.ConstraintFeatures.FeatureColumn.ClauseEQ(feature) + ")";
                            // Example: where "A = 1", feature F and onlyActive true give "A = 1
                            // AND <Code> IN ( SELECT <Constraint> FROM <ConstraintFeatures table>
                            // WHERE <Feature test for F>) AND <IsActive test for Y>", with each
                            // equality test written by the column's ClauseEQ.
                            if (onlyActive)
                                where += " AND " + BxPPSDataSet.Me.Constraint.IsActiveColumn.ClauseEQ("Y");
                            // Only the feature branch sorts, by the constraint code column.
                            string orderBy = BxPPSDataSet.Me.Constraint.CodeColumn.ColumnName;
                            result = tx.QueryDataTable<BxPPSDataSet.ConstraintDataTable>(where, orderBy);
                        }
                        // The transaction is committed even though it only reads, so it ends
                        // normally before the result is handed back.
                        tx.Commit();
                        return result;
                    }
                    catch (Exception ex)
                    {
                        // Roll back before leaving, so the transaction is closed before the using
                        // blocks dispose it.
                        tx.Rollback();
                        // The rethrown error is a plain Exception with the same message and the
                        // original as InnerException. A caller that needs the original exception
                        // type must inspect InnerException.
                        throw new Exception(ex.Message, ex);
                    }
        }
        #endregion

        #region Resource

        /// <summary>
        /// Resource table Query. r interface. The returned recordset is should be cast to the appropriate dataset type that implements the IResourceDataTable
        /// qp Fields translations that have to be set when getting a resource best practices:
        /// 1. Constraint table: NameTrans, .
        /// 2. Tool table : NameTrans, GroupTrans.
        /// 3. Workcenter table: NameTrans, WorkCenterMainNameTrans, WorkCenterLineNameTrans.
        /// 4. EmpResource table: NameTrans, LocationCodeTrans, LocationNameTrans, WorkCenterMainNameTrans, WorkCenterLineNameTrans.
        /// </summary>
        public virtual BxPPSDataSet.IResourceDataTable ResourcesQuery(BxDBConnectionParams session, VVOperationResourceTypeEnum resourceType)
        {
            // Shortest overload: no filter. Through the chain it also gets no sort order and top
            // 0.
            return ResourcesQuery(session, resourceType, null);
        }

        /// <summary>
        /// Resource table Query. r interface. The returned recordset is should be cast to the appropriate dataset type that implements the IResourceDataTable
        /// qp Fields translations that have to be set when getting a resource best practices:
        /// 1. Constraint table: NameTrans, .
        /// 2. Tool table : NameTrans, GroupTrans.
        /// 3. Workcenter table: NameTrans, WorkCenterMainNameTrans, WorkCenterLineNameTrans.
        /// 4. EmpResource table: NameTrans, LocationCodeTrans, LocationNameTrans, WorkCenterMainNameTrans, WorkCenterLineNameTrans.
        /// </summary>
        public virtual BxPPSDataSet.IResourceDataTable ResourcesQuery(BxDBConnectionParams session, VVOperationResourceTypeEnum resourceType, string where)
        {
            // Passes no sort order and 0 for top. These are the same defaults the two-argument
            // overload reaches through this one.
            return ResourcesQuery(session, resourceType, where, null, 0);
        }

        /// <summary>
        /// Resource table Query. r interface. The returned recordset is should be cast to the appropriate dataset type that implements the IResourceDataTable
        /// qp Fields translations that have to be set when getting a resource best practices:
        /// 1. Constraint table: NameTrans, .
        /// 2. Tool table : NameTrans, GroupTrans.
        /// 3. Workcenter table: NameTrans, WorkCenterMainNameTrans, WorkCenterLineNameTrans.
        /// 4. EmpResource table: NameTrans, LocationCodeTrans, LocationNameTrans, WorkCenterMainNameTrans, WorkCenterLineNameTrans.
        /// </summary>
        public virtual BxPPSDataSet.IResourceDataTable ResourcesQuery(BxDBConnectionParams session, VVOperationResourceTypeEnum resourceType, string where, string orderBy)
        {
            // Adds only top 0 to what the caller gave.
            return ResourcesQuery(session, resourceType, where, orderBy, 0);
        }

        /// <summary>
        /// Resource table Query. r interface. The returned recordset is should be cast to the appropriate dataset type that implements the IResourceDataTable
        /// qp Fields translations that have to be set when getting a resource best practices:
        /// 1. Constraint table: NameTrans, .
        /// 2. Tool table : NameTrans, GroupTrans.
        /// 3. Workcenter table: NameTrans, WorkCenterMainNameTrans, WorkCenterLineNameTrans.
        /// 4. EmpResource table: NameTrans, LocationCodeTrans, LocationNameTrans, WorkCenterMainNameTrans, WorkCenterLineNameTrans.
        /// </summary>
        public virtual BxPPSDataSet.IResourceDataTable ResourcesQuery(BxDBConnectionParams session, VVOperationResourceTypeEnum resourceType, string where, string orderBy, int top)
        {
            // This is the overload that owns the transaction. The table choice lives in
            // ResourceQueryInner, so the same query can also run inside a caller's transaction.
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
                using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
                    try
                    {
                        // The query runs inside this method's transaction, which is committed only
                        // after the inner call returns without error.
                        BxPPSDataSet.IResourceDataTable result = this.ResourceQueryInner(resourceType, where, orderBy, top, tx);
                        tx.Commit();
                        return result;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
        }

        /// <summary>
        /// Picks the typed table for the resource type and queries it on the given transaction
        /// without committing. The result comes back as IResourceDataTable, so callers cast it to
        /// the concrete table that matches the enum value they passed, for example
        /// WorkCenterDataTable for WorkCenters.
        /// </summary>
        public BxPPSDataSet.IResourceDataTable ResourceQueryInner(VVOperationResourceTypeEnum resourceType,
            string where, string orderBy, int top,
            BxIADONETTransaction tx)
        {
            BxPPSDataSet.IResourceDataTable result;

            // Each handled case queries the table of one resource kind, passing filter, order and
            // top through unchanged.
            switch (resourceType)
            {
                case VVOperationResourceTypeEnum.WorkCenters:
                    result = tx.QueryDataTable<BxPPSDataSet.WorkCenterDataTable>(where, orderBy, top);
                    break;
                case VVOperationResourceTypeEnum.HumanResources:
                    result = tx.QueryDataTable<BxPPSDataSet.EmpResourceDataTable>(where, orderBy, top);
                    break;
                case VVOperationResourceTypeEnum.Tools:
                    result = tx.QueryDataTable<BxPPSDataSet.ToolDataTable>(where, orderBy, top);
                    break;
                case VVOperationResourceTypeEnum.Constraints:
                    result = tx.QueryDataTable<BxPPSDataSet.ConstraintDataTable>(where, orderBy, top);
                    break;
                default:
                    // Any enum value other than the four handled ones throws, with its name passed
                    // to C.ExceptionUnhandledResourceType to build the message.
                    throw new Exception(C.ExceptionUnhandledResourceType(resourceType.ToString()));
            }

            return result;
        }

        #endregion

        #region WorkCenter



        /// <summary>
        /// begin wrapper methods for workcenters
        /// </summary>
        public virtual BxPPSDataSet.WorkCenterDataTable WorkCentersQuery(BxDBConnectionParams session)
        {
            // Every WorkCentersQuery overload ends in ResourcesQuery with WorkCenters. Missing
            // arguments default to a null filter, a null order and top 0.
            return WorkCentersQuery(session, null);
        }

        public virtual BxPPSDataSet.WorkCenterDataTable WorkCentersQuery(BxDBConnectionParams session, string where)
        {
            return WorkCentersQuery(session, where, null, 0);
        }

        public virtual BxPPSDataSet.WorkCenterDataTable WorkCentersQuery(BxDBConnectionParams session, string where, string orderBy)
        {
            return WorkCentersQuery(session, where, orderBy, 0);
        }

        public virtual BxPPSDataSet.WorkCenterDataTable WorkCentersQuery(BxDBConnectionParams session, string where, string orderBy, int top)
        {
            // The cast holds because the WorkCenters branch of ResourceQueryInner queries a
            // WorkCenterDataTable.
            return (BxPPSDataSet.WorkCenterDataTable)ResourcesQuery(session, VVOperationResourceTypeEnum.WorkCenters, where, orderBy, top);
        }

        #endregion

        #region Tool

        public virtual BxPPSDataSet.ToolDataTable ToolsQueryByToolCodes(BxDBConnectionParams session, List<string> toolCodes)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
                using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
                    try
                    {
                        BxPPSDataSet.ToolDataTable result;
                        // A null or empty code list returns a new, empty tool table without
                        // querying. The transaction is still committed below.
                        if (toolCodes == null || toolCodes.Count == 0)
                            result = BxPPSDataSet.Me.NewToolDataTable();
                        else
                        {
                            // Filter to the given codes with an IN clause on the tool Code column.
                            // No sort order is requested.
                            string where = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.Tool.CodeColumn, toolCodes);
                            result = tx.QueryDataTable<BxPPSDataSet.ToolDataTable>(where, null);
                        }
                        tx.Commit();
                        return result;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
        }

        #endregion

        #region EmployeeResource

        public virtual BxPPSDataSet.EmpResourceDataTable EmployeeResourcesQueryByEmployeeResourceCodes(BxDBConnectionParams session, List<string> empResCodes)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
                using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
                    try
                    {
                        BxPPSDataSet.EmpResourceDataTable result;
                        // Same empty-list short cut as the tool lookup: a null or empty list
                        // returns a new empty table without a query.
                        if (empResCodes == null || empResCodes.Count == 0)
                            result = BxPPSDataSet.Me.NewEmpResourceDataTable();
                        else
                        {
                            // IN clause on the employee resource Code column, built from the given
                            // codes.
                            string where = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.EmpResource.CodeColumn, empResCodes);
                            result = tx.QueryDataTable<BxPPSDataSet.EmpResourceDataTable>(where, null);
                        }
                        tx.Commit();
                        return result;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
        }

        #endregion

        #region Constraint

        public virtual BxPPSDataSet.ConstraintDataTable ConstraintsQueryByConstraintCodes(BxDBConnectionParams session, List<string> constraintCodes)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
                using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
                    try
                    {
                        BxPPSDataSet.ConstraintDataTable result;
                        // Same empty-list short cut: a null or empty list returns an empty
                        // constraint table without a query.
                        if (constraintCodes == null || constraintCodes.Count == 0)
                            result = BxPPSDataSet.Me.NewConstraintDataTable();
                        else
                        {
                            // IN clause on the constraint Code column, built from the given codes,
                            // with no ordering.
                            string where = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.Constraint.CodeColumn, constraintCodes);
                            result = tx.QueryDataTable<BxPPSDataSet.ConstraintDataTable>(where, null);
                        }
                        tx.Commit();
                        return result;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
        }

        #endregion

        #region WorkCenter

        public virtual BxPPSDataSet.WorkCenterDataTable WorkCentersQueryByWorkCenterCodes(BxDBConnectionParams session, List<string> workCenterCodes)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
                using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
                    try
                    {
                        // Unlike the tool, employee and constraint lookups, this passes the code
                        // list to the DAL method as given, with no null or empty check at this
                        // level.
                        BxPPSDataSet.WorkCenterDataTable result = dal.WorkCentersQueryByWorkCenterCodes(tx, workCenterCodes);
                        tx.Commit();
                        return result;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
        }

        public virtual BxPPSDataSet.WorkCenterRow WorkCenterGetByCode(BxDBConnectionParams session, string wcCode)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
                using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
                    try
                    {
                        // Single-row fetch: GetByKey gets the dataset object BxPPSDataSet.Me and
                        // wcCode as the key value.
                        BxPPSDataSet.WorkCenterRow result = tx.GetByKey<BxPPSDataSet.WorkCenterRow>(BxPPSDataSet.Me, wcCode);
                        tx.Commit();
                        return result;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
        }

        public virtual BxPPSDataSet.EmpResourceRow EmpResourceGetByCode(BxDBConnectionParams session, string empCode)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
                using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
                    try
                    {
                        // Same single-row fetch as WorkCenterGetByCode, for employee resources
                        // keyed by empCode.
                        BxPPSDataSet.EmpResourceRow result = tx.GetByKey<BxPPSDataSet.EmpResourceRow>(BxPPSDataSet.Me, empCode);
                        tx.Commit();
                        return result;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
        }

        /// <summary>
        /// Row-level counterpart of ResourceQueryInner. It covers the same four resource types,
        /// throws the same exception for any other, and uses the caller's transaction without
        /// committing. The IResourceRow result must be cast to the row type that matches
        /// resourceType.
        /// </summary>
        public virtual BxPPSDataSet.IResourceRow ResourceGetByCodeInner(BxIADONETTransaction tx, string resourceCode, VVOperationResourceTypeEnum resourceType)
        {
            BxPPSDataSet.IResourceRow result;

            switch (resourceType)
            {
                case VVOperationResourceTypeEnum.WorkCenters:
                    result = tx.GetByKey<BxPPSDataSet.WorkCenterRow>(BxPPSDataSet.Me, resourceCode);
                    break;
                case VVOperationResourceTypeEnum.HumanResources:
                    result = tx.GetByKey<BxPPSDataSet.EmpResourceRow>(BxPPSDataSet.Me, resourceCode);
                    break;
                case VVOperationResourceTypeEnum.Tools:
                    result = tx.GetByKey<BxPPSDataSet.ToolRow>(BxPPSDataSet.Me, resourceCode);
                    break;
                case VVOperationResourceTypeEnum.Constraints:
                    result = tx.GetByKey<BxPPSDataSet.ConstraintRow>(BxPPSDataSet.Me, resourceCode);
                    break;
                default:
                    throw new Exception(C.ExceptionUnhandledResourceType(resourceType.ToString()));
            }

            return result;
        }

        public virtual BxPPSDataSet.IResourceRow ResourceGetByCode(BxDBConnectionParams session, string resourceCode, VVOperationResourceTypeEnum resourceType)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
                using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
                    try
                    {
                        // Wraps ResourceGetByCodeInner in its own read-only transaction, in the
                        // same way ResourcesQuery wraps ResourceQueryInner.
                        BxPPSDataSet.IResourceRow result = this.ResourceGetByCodeInner(tx, resourceCode, resourceType);
                        tx.Commit();
                        return result;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
        }
        #endregion

        #region warehouses

        public virtual bool WarehousesExists(BxDBConnectionParams session, string warehouseCode)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
                using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
                    try
                    {
                        // where stays null only on the path that returns early, so the DAL is
                        // never called with a null filter here.
                        string where = null;
                        // A null or empty code answers false at once, before any query. That
                        // return leaves the try without calling Commit, and the using blocks still
                        // dispose the transaction.
                        if (!BxCoreUtility.IsEmpty(warehouseCode))
                            where = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.Warehouses.WarehouseCodeSBOColumn, warehouseCode);
                        else
                            return false;

                        // Matches warehouses whose WarehouseCodeSBO column equals the code. Any
                        // number of matches above zero counts as existing.
                        BxPPSDataSet.WarehousesDataTable result = dal.WarehousesQuery(tx, where, null);
                        tx.Commit();

                        // Commit has already run, so this comparison works only on the fetched
                        // table. Example: two matching rows give Count 2 and true.
                        if (result.Count > 0)
                            return true;
                        else
                            return false;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
        }

        public virtual BxPPSDataSet.WarehousesDataTable WarehousesQueryNettableMRP(BxDBConnectionParams session)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
                using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
                    try
                    {
                        // The filter is literal SQL text, the table's DB name followed by
                        // ".Nettable = 'Y'". It is not built through a column helper like the
                        // other filters here.
                        string where = BxPPSDataSet.Me.Warehouses.DBTableName() + ".Nettable = 'Y'";
                        BxPPSDataSet.WarehousesDataTable result = dal.WarehousesQuery(tx, where, null);
                        tx.Commit();
                        return result;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
        }

        public virtual BxPPSDataSet.WarehousesDataTable WarehousesQuery(BxDBConnectionParams session, string filter, string orderBy)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
                using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
                    try
                    {
                        // The caller's filter and order go to the DAL as given, with no checks or
                        // additions here.
                        BxPPSDataSet.WarehousesDataTable result = dal.WarehousesQuery(tx, filter, orderBy);
                        tx.Commit();
                        return result;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
        }

        public virtual BxPPSDataSet.WarehousesDataTable WarehousesQuery(BxDBConnectionParams session)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
                using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
                    try
                    {
                        // No filter and no order: every warehouse row the DAL query returns.
                        BxPPSDataSet.WarehousesDataTable result = dal.WarehousesQuery(tx, null, null);
                        tx.Commit();
                        return result;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
        }

        public virtual BxPPSDataSet.WarehousesDataTable WarehousesQueryByOutsourcingPartnerCode(BxDBConnectionParams session, string outsourcingPartnerCode)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
                using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
                    try
                    {
                        // The partner code is turned into SQL text by ToSQLString and compared by
                        // equality against the OutsourcingPartnerCode column name.
                        string where = BxPPSDataSet.Me.Warehouses.OutsourcingPartnerCodeColumn.ColumnName + " = " + outsourcingPartnerCode.ToSQLString();
                        BxPPSDataSet.WarehousesDataTable result = dal.WarehousesQuery(tx, where, null);
                        tx.Commit();
                        return result;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
        }
        #endregion


        

        /// <summary>
        /// Fills the display fields FeatureNameTrans and PreferredResourceNameTrans on the
        /// requirement rows, using the caller's DAL module and transaction, and never commits or
        /// rolls back. A first pass collects distinct codes. Then at most one feature query and one
        /// query per resource type run, and names are matched back to rows in memory.
        /// </summary>
        protected virtual void ProductTreeOperationResourceRequirementsSetTransientFields(
            BxPPSDALModule dal, BxIDALTransaction tx, ProductTreeOperationResourceRequirementsObjectList result)
        {
            // Distinct, non-empty feature codes, kept in first-seen order. Contains on a List is a
            // linear scan per row.
            List<String> featureCodes = new List<String>();
            // For each resource type that occurs in result, the distinct non-empty preferred codes
            // of that type.
            BxDictionary<VVOperationResourceTypeEnum, List<String>> resourceCodes = new BxDictionary<VVOperationResourceTypeEnum, List<String>>();


            // Example: rows (WorkCenters, WC1), (WorkCenters, WC1) and (Tools, empty) give
            // {WorkCenters: [WC1], Tools: []}. One work center query runs and Tools is skipped.
            foreach (ProductTreeOperationResourceRequirementsObjectRow requirement in result)
            {
                if (!BxCoreUtility.IsEmpty(requirement.Feature) && !featureCodes.Contains(requirement.Feature))
                    featureCodes.Add(requirement.Feature);
                // A key is added for every row's type, even when its preferred code is empty, so a
                // type can map to an empty list. The Count checks below skip those types.
                if (!resourceCodes.ContainsKey(requirement.ResourceType))
                    resourceCodes.Add(requirement.ResourceType, new List<string>());
                // PreferredWorkCenter holds the preferred code for every resource type, not only
                // work centers. It is looked up in the table that matches the row's ResourceType.
                if (!resourceCodes[requirement.ResourceType].Contains(requirement.PreferredWorkCenter) 
                    && !BxCoreUtility.IsEmpty(requirement.PreferredWorkCenter))
                    resourceCodes[requirement.ResourceType].Add(requirement.PreferredWorkCenter);
            }

            //feature name
            if (featureCodes.Count > 0)
            {
                // A single query fetches every needed feature by code, with no order and top 0.
                BxPPSDataSet.ResourceFeatureDataTable resFtTable =
                    dal.ResourceFeaturesQuery(
                        tx,
                        BxCoreUtility.ClauseIN<String>(BxPPSDataSet.Me.ResourceFeature.CodeColumn, featureCodes),
                        null,
                        0);

                // This loop visits every row, including rows whose Feature is empty. FindRowByCode
                // gives an empty row for a Feature value that is not in the table, whose Name reads
                // empty.
                foreach (ProductTreeOperationResourceRequirementsObjectRow requirement in result)
                {
                    // FeatureNameTrans is overwritten on every row here.
                    // PreferredResourceNameTrans below is set only where it is still empty.
                    requirement.FeatureNameTrans = resFtTable.FindRowByCode(requirement.Feature).Name;
                }
            }

            //preferred resource name
            foreach (VVOperationResourceTypeEnum type in resourceCodes.Keys)
            {
                // Only types that occur in result are visited, so the default branch throws only
                // when a row carries a type outside the four handled ones.
                switch (type)
                {
                    case VVOperationResourceTypeEnum.WorkCenters:
                        // Skip the query when every row of this type had an empty preferred code.
                        if (resourceCodes[type].Count > 0)
                        {
                            string whereWC = BxCoreUtility.ClauseIN<string>(BxPPSDataSet.Me.WorkCenter.CodeColumn, resourceCodes[type]);
                            // One query returns all collected work center codes. Rows are then
                            // matched in memory rather than fetched one by one.
                            BxPPSDataSet.WorkCenterDataTable wcTable = tx.QueryDataTable<BxPPSDataSet.WorkCenterDataTable>(whereWC, null);
                            // Only rows of this type are matched, because their codes were
                            // collected for, and queried from, this type's table.
                            foreach (ProductTreeOperationResourceRequirementsObjectRow requirement in result.FindRowsByResourceType(type))
                            {
                                // A name that is already set is kept. Only empty names are filled.
                                if (BxCoreUtility.IsEmpty(requirement.PreferredResourceNameTrans))
                                {
                                    // Rows without a preferred code are left alone. Their code was
                                    // never collected, so there is nothing to look up.
                                    if (!BxCoreUtility.IsEmpty(requirement.PreferredWorkCenter))
                                    {
                                        // The code was collected in the first pass, so it is
                                        // expected in wcTable. A code with no database row gets
                                        // FindRowByCode's empty row, so an empty name.
                                        requirement.PreferredResourceNameTrans = wcTable.FindRowByCode(requirement.PreferredWorkCenter).Name;
                                    }
                                }
                            }
                        }
                        break;

                    case VVOperationResourceTypeEnum.HumanResources:
                        if (resourceCodes[type].Count > 0)
                        {
                            // Same pattern as work centers, run against the employee resource
                            // table and its Code column.
                            string whereObj = BxCoreUtility.ClauseIN<string>(BxPPSDataSet.Me.EmpResource.CodeColumn, resourceCodes[type]);
                            BxPPSDataSet.EmpResourceDataTable resTable = tx.QueryDataTable<BxPPSDataSet.EmpResourceDataTable>(whereObj, null);
                            foreach (ProductTreeOperationResourceRequirementsObjectRow requirement in result.FindRowsByResourceType(type))
                            {
                                if (BxCoreUtility.IsEmpty(requirement.PreferredResourceNameTrans))
                                {
                                    if (!BxCoreUtility.IsEmpty(requirement.PreferredWorkCenter))
                                    {
                                        // Empty name and non-empty code are required, as for work
                                        // centers. The code is looked up in the employee resource
                                        // table just fetched.
                                        requirement.PreferredResourceNameTrans = resTable.FindRowByCode(requirement.PreferredWorkCenter).Name;
                                    }
                                }
                            }
                        }
                        break;

                    case VVOperationResourceTypeEnum.Tools:
                        if (resourceCodes[type].Count > 0)
                        {
                            // Same pattern, run against the tool table and its Code column.
                            string whereObj = BxCoreUtility.ClauseIN<string>(BxPPSDataSet.Me.Tool.CodeColumn, resourceCodes[type]);
                            BxPPSDataSet.ToolDataTable resTable = tx.QueryDataTable<BxPPSDataSet.ToolDataTable>(whereObj, null);
                            foreach (ProductTreeOperationResourceRequirementsObjectRow requirement in result.FindRowsByResourceType(type))
                            {
                                if (BxCoreUtility.IsEmpty(requirement.PreferredResourceNameTrans))
                                {
                                    if (!BxCoreUtility.IsEmpty(requirement.PreferredWorkCenter))
                                    {
                                        // Fills the tool name only where the name is empty and a
                                        // code is present.
                                        requirement.PreferredResourceNameTrans = resTable.FindRowByCode(requirement.PreferredWorkCenter).Name;
                                    }
                                }
                            }
                        }
                        break;

                    case VVOperationResourceTypeEnum.Constraints:
                        if (resourceCodes[type].Count > 0)
                        {
                            // Same pattern, run against the constraint table and its Code column.
                            string whereObj = BxCoreUtility.ClauseIN<string>(BxPPSDataSet.Me.Constraint.CodeColumn, resourceCodes[type]);
                            BxPPSDataSet.ConstraintDataTable resTable = tx.QueryDataTable<BxPPSDataSet.ConstraintDataTable>(whereObj, null);
                            foreach (ProductTreeOperationResourceRequirementsObjectRow requirement in result.FindRowsByResourceType(type))
                            {
                                if (BxCoreUtility.IsEmpty(requirement.PreferredResourceNameTrans))
                                {
                                    if (!BxCoreUtility.IsEmpty(requirement.PreferredWorkCenter))
                                    {
                                        // Fills the constraint name only where the name is empty
                                        // and a code is present.
                                        requirement.PreferredResourceNameTrans = resTable.FindRowByCode(requirement.PreferredWorkCenter).Name;
                                    }
                                }
                            }
                        }
                        break;

                    default:
                        // Reached only for a resource type present in result that none of the
                        // cases handle. The exception leaves the caller's transaction open, for
                        // the caller to end.
                        throw new Exception(C.ExceptionUnhandledResourceType(type.ToString()));
                }
            }
        }
        
    }
}
