/*
 * Routes updates, deletes and feature queries for four resource kinds (work center, employee,
 * tool, constraint) to the matching typed data table, inside a transaction that the caller
 * supplies. The Inner methods neither open nor commit a transaction, so the caller owns tx and its
 * commit or rollback. ResourceNavigate opens its own DAL module and read-only transaction and
 * picks the resource and feature tables for the kind. It builds a filter and an ordering from the
 * current code, can keep only resources that carry a given feature, and re-queries without the
 * position filter when nothing lies past the current record.
 */
using System;
using BxDALInterfaces;
using BxPPSDataSets;
using System.Data;
using BxLibCore;
using BxPPS_DAL;
using BxPPSDALModules;
using BxPPSDataSets.DataObjects;
using BxPPSLocalization;

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {
        /// <summary>
        /// The cast must match resourceType. For example, a ToolDataTable passed with WorkCenter
        /// fails with InvalidCastException at the cast, before UpdateUserTable is called. An enum
        /// value outside the four handled kinds throws instead of being ignored.
        /// </summary>
        protected virtual void ResourcesUpdateInner(BxIDALTransaction tx, BxPPSDataSet.VVOperationResourceTypeEnum resourceType, BxPPSDataSet.IResourceDataTable resourceTable)
        {
            switch (resourceType)
            {
                case BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter:
                    tx.UpdateUserTable<BxPPSDataSet.WorkCenterDataTable>((BxPPSDataSet.WorkCenterDataTable)resourceTable);
                    break;

                case BxPPSDataSet.VVOperationResourceTypeEnum.Employee:
                    tx.UpdateUserTable<BxPPSDataSet.EmpResourceDataTable>((BxPPSDataSet.EmpResourceDataTable)resourceTable);
                    break;

                case BxPPSDataSet.VVOperationResourceTypeEnum.Tool:
                    tx.UpdateUserTable<BxPPSDataSet.ToolDataTable>((BxPPSDataSet.ToolDataTable)resourceTable);
                    break;

                case BxPPSDataSet.VVOperationResourceTypeEnum.Constraint:
                    tx.UpdateUserTable<BxPPSDataSet.ConstraintDataTable>((BxPPSDataSet.ConstraintDataTable)resourceTable);
                    break;

                default:
                    throw new Exception(C.ExceptionUnhandledResourceType(resourceType.ToString()));
            }
        }

        /// <summary>
        /// Mirrors ResourcesUpdateInner but calls DeleteUserTable. The same pairing of resourceType
        /// and table type applies.
        /// </summary>
        protected virtual void ResourcesDeleteInner(BxIDALTransaction tx, BxPPSDataSet.VVOperationResourceTypeEnum resourceType, BxPPSDataSet.IResourceDataTable resourceTable)
        {
            switch (resourceType)
            {
                case BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter:
                    tx.DeleteUserTable<BxPPSDataSet.WorkCenterDataTable>((BxPPSDataSet.WorkCenterDataTable)resourceTable);
                    break;

                case BxPPSDataSet.VVOperationResourceTypeEnum.Employee:
                    tx.DeleteUserTable<BxPPSDataSet.EmpResourceDataTable>((BxPPSDataSet.EmpResourceDataTable)resourceTable);
                    break;

                case BxPPSDataSet.VVOperationResourceTypeEnum.Tool:
                    tx.DeleteUserTable<BxPPSDataSet.ToolDataTable>((BxPPSDataSet.ToolDataTable)resourceTable);
                    break;

                case BxPPSDataSet.VVOperationResourceTypeEnum.Constraint:
                    tx.DeleteUserTable<BxPPSDataSet.ConstraintDataTable>((BxPPSDataSet.ConstraintDataTable)resourceTable);
                    break;

                default:
                    throw new Exception(C.ExceptionUnhandledResourceType(resourceType.ToString()));
            }
        }

        /// <summary>
        /// Returns the kind-specific features table through the shared interface, so callers get
        /// one return type whatever the kind. filter and orderBy go to QueryDataTable unchanged.
        /// </summary>
        protected virtual BxPPSDataSet.IResourceFeatureDataTable ResourceFeaturesQueryInner(BxIDALTransaction tx, BxPPSDataSet.VVOperationResourceTypeEnum resourceType, string filter, string orderBy)
        {
            switch (resourceType)
            {
                case BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter:
                    return tx.QueryDataTable<BxPPSDataSet.WorkCenterFeaturesDataTable>(filter, orderBy);

                case BxPPSDataSet.VVOperationResourceTypeEnum.Employee:
                    return tx.QueryDataTable<BxPPSDataSet.EmployeeFeaturesDataTable>(filter, orderBy);

                case BxPPSDataSet.VVOperationResourceTypeEnum.Tool:
                    return tx.QueryDataTable<BxPPSDataSet.ToolFeaturesDataTable>(filter, orderBy);

                case BxPPSDataSet.VVOperationResourceTypeEnum.Constraint:
                    return tx.QueryDataTable<BxPPSDataSet.ConstraintFeaturesDataTable>(filter, orderBy);

                default:
                    throw new Exception(C.ExceptionUnhandledResourceType(resourceType.ToString()));
            }
        }

        /// <summary>
        /// Uses the same dispatch as ResourcesUpdateInner, but for the features tables. The table
        /// must be the features table of the given kind, or the cast throws.
        /// </summary>
        protected virtual void ResourceFeaturesUpdateInner(BxIDALTransaction tx, BxPPSDataSet.VVOperationResourceTypeEnum resourceType, BxPPSDataSet.IResourceFeatureDataTable resourceTable)
        {
            switch (resourceType)
            {
                case BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter:
                    tx.UpdateUserTable<BxPPSDataSet.WorkCenterFeaturesDataTable>((BxPPSDataSet.WorkCenterFeaturesDataTable)resourceTable);
                    break;

                case BxPPSDataSet.VVOperationResourceTypeEnum.Employee:
                    tx.UpdateUserTable<BxPPSDataSet.EmployeeFeaturesDataTable>((BxPPSDataSet.EmployeeFeaturesDataTable)resourceTable);
                    break;

                case BxPPSDataSet.VVOperationResourceTypeEnum.Tool:
                    tx.UpdateUserTable<BxPPSDataSet.ToolFeaturesDataTable>((BxPPSDataSet.ToolFeaturesDataTable)resourceTable);
                    break;

                case BxPPSDataSet.VVOperationResourceTypeEnum.Constraint:
                    tx.UpdateUserTable<BxPPSDataSet.ConstraintFeaturesDataTable>((BxPPSDataSet.ConstraintFeaturesDataTable)resourceTable);
                    break;

                default:
                    throw new Exception(C.ExceptionUnhandledResourceType(resourceType.ToString()));
            }
        }

        /// <summary>
        /// The delete counterpart of ResourceFeaturesUpdateInner, with the same rule that the table
        /// type must match resourceType.
        /// </summary>
        protected virtual void ResourceFeaturesDeleteInner(BxIDALTransaction tx, BxPPSDataSet.VVOperationResourceTypeEnum resourceType, BxPPSDataSet.IResourceFeatureDataTable resourceTable)
        {
            switch (resourceType)
            {
                case BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter:
                    tx.DeleteUserTable<BxPPSDataSet.WorkCenterFeaturesDataTable>((BxPPSDataSet.WorkCenterFeaturesDataTable)resourceTable);
                    break;

                case BxPPSDataSet.VVOperationResourceTypeEnum.Employee:
                    tx.DeleteUserTable<BxPPSDataSet.EmployeeFeaturesDataTable>((BxPPSDataSet.EmployeeFeaturesDataTable)resourceTable);
                    break;

                case BxPPSDataSet.VVOperationResourceTypeEnum.Tool:
                    tx.DeleteUserTable<BxPPSDataSet.ToolFeaturesDataTable>((BxPPSDataSet.ToolFeaturesDataTable)resourceTable);
                    break;

                case BxPPSDataSet.VVOperationResourceTypeEnum.Constraint:
                    tx.DeleteUserTable<BxPPSDataSet.ConstraintFeaturesDataTable>((BxPPSDataSet.ConstraintFeaturesDataTable)resourceTable);
                    break;

                default:
                    throw new Exception(C.ExceptionUnhandledResourceType(resourceType.ToString()));
            }
        }

        /// <summary>
        /// Returns the code of the resource to move to from pkValue, or null when the final query
        /// returns no rows. resultType is Ok when the first query found a row. Otherwise it is
        /// HitEOF for Next and HitBOF for every other navigation type.
        /// </summary>
        public virtual string ResourceNavigate(BxDBConnectionParams session,
            BxPPSDataSet.VVOperationResourceTypeEnum resourceType, BxNavigationType type,
            object pkValue, out BxNavigationResultType resultType,
            string featureCode)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    string filter = null;
                    BxPPSDataSet.IResourceDataTable resourceTable;
                    BxPPSDataSet.IResourceFeatureDataTable resourceFeatureTable;

                    // The resource table and the features table are chosen as a pair so that the
                    // feature subquery matches the right kind. Here they only provide column and
                    // table names for the SQL.
                    switch (resourceType)
                    {
                        case BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter:
                            resourceTable = BxPPSDataSet.Me.WorkCenter;
                            resourceFeatureTable = BxPPSDataSet.Me.WorkCenterFeatures;
                            break;

                        case BxPPSDataSet.VVOperationResourceTypeEnum.Employee:
                            resourceTable = BxPPSDataSet.Me.EmpResource;
                            resourceFeatureTable = BxPPSDataSet.Me.EmployeeFeatures;
                            break;

                        case BxPPSDataSet.VVOperationResourceTypeEnum.Tool:
                            resourceTable = BxPPSDataSet.Me.Tool;
                            resourceFeatureTable = BxPPSDataSet.Me.ToolFeatures;
                            break;

                        case BxPPSDataSet.VVOperationResourceTypeEnum.Constraint:
                            resourceTable = BxPPSDataSet.Me.Constraint;
                            resourceFeatureTable = BxPPSDataSet.Me.ConstraintFeatures;
                            break;

                        default:
                            throw new Exception(C.ExceptionUnhandledResourceType(resourceType.ToString()));
                    }
                    // The base order is ascending by code. Next takes the first code above
                    // pkValue, and Previous takes the first code below it in descending order.
                    // LastPosition takes the first code in descending order. Any other type gets
                    // the lowest code, with no position filter.
                    string codeColumnWithOwner = BxModuleBase.QDBColumnName(resourceTable.CodeColumn);
                    switch (type)
                    {
                        case BxNavigationType.Next:
                            filter = BxModuleBase.ClauseGT(resourceTable.CodeColumn, pkValue);
                            break;

                        case BxNavigationType.Previous:
                            filter = BxModuleBase.ClauseLT(resourceTable.CodeColumn, pkValue);
                            codeColumnWithOwner += " DESC";
                            break;

                        case BxNavigationType.LastPosition:
                            codeColumnWithOwner += " DESC";
                            break;
                    }

                    // jetzt muss noch ein Fitler für die Ressouce feature angehängt werden
                    string filterRFeature = null;
                    // The feature condition is a correlated count subquery: it keeps a resource
                    // only if a feature row links this resource's code to featureCode. It is ANDed
                    // onto the position filter, or used alone when there is no position filter.
                    if (!BxCoreUtility.IsEmpty(featureCode))
                    {
                        filterRFeature = "(SELECT Count(*) FROM " + BxModuleBase.QDBTableName((DataTable)resourceFeatureTable)
                                       + " WHERE " + BxModuleBase.ClauseEQ(resourceFeatureTable.ResourceColumn, resourceTable.CodeColumn)
                                       + " AND " + BxModuleBase.ClauseEQ(resourceFeatureTable.FeatureColumn, featureCode) + ") > 0";

                        filter = filter == null ? filterRFeature : filter + " AND " + filterRFeature;

                    }

                    BxPPSDataSet.IResourceDataTable dt = this.ResourcesQueryInner(tx, resourceType, filter, codeColumnWithOwner);

                    // When nothing lies past pkValue, the query runs again with only the feature
                    // condition and the same order, which wraps around. Example with codes A, B
                    // and C: Next from C finds nothing above C, so the ascending retry returns A
                    // with HitEOF. Previous from A retries in descending order and returns C with
                    // HitBOF.
                    if (dt == null || dt.Count == 0)
                    {
                        filter = filterRFeature;
                        dt = this.ResourcesQueryInner(tx, resourceType, filter, codeColumnWithOwner);
                        resultType = type == BxNavigationType.Next ? BxNavigationResultType.HitEOF : BxNavigationResultType.HitBOF;
                    }
                    else
                        resultType = BxNavigationResultType.Ok;

                    // The read-only transaction is committed before the value is returned. The
                    // using blocks then dispose it and the DAL module.
                    tx.Commit();

                    // Only the first row is used, because the ordering above puts the wanted
                    // neighbour there. An empty result returns null.
                    return dt.Count > 0 ? ((BxPPSDataSet.IResourceRow)dt.Rows[0]).Code : null;
                }
                catch (Exception ex)
                {
                    // Rolls back, then throws a new Exception with the same message and the
                    // original as its inner exception, so callers always catch the base Exception
                    // type.
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }
    }
}
