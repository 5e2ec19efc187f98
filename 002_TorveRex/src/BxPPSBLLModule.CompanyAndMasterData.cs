using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxPPSDataSets;
using BxLibCore;
using BxPPS_DAL;
using BxPPSDALModules;
using BxPPSDataSets.DataObjects;

namespace TorveRex
{
    /// <summary>
    /// Provides methods to validate and access data from/to the data layer.
    /// </summary>
    public partial class BxPPSBLLModule : BxBLLModule
    {
        #region BxPPSBLLModule Company

        /// <summary>
        /// Gets the inventory planning settings for the current company.
        /// </summary>
        /// <param name="session">Session params for DAL access (e.g. DB server connection params).</param>
        /// <returns></returns>
        public virtual BxPPSDataSet.CompanyInventoryPlanningSettingsRow CompanyGetInventoryPlanningSettings(BxDBConnectionParams session)
        {
            //Acquire module instance
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                //Start a transaction
                using (BxIADONETTransaction dalTrans = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    // Every method in this class follows the same pattern: read inside a read-only
                    // transaction, commit on success, and roll back on any exception.
                    try
                    {
                        //Call DAL functionality
                        BxPPSDataSet.CompanyInventoryPlanningSettingsRow res = dalModule.CompanyGetInventoryPlanningSettings(dalTrans);

                        // The commit ends the read-only transaction before the result is returned;
                        // the using blocks then dispose the transaction and module.
                        dalTrans.Commit();

                        return res;
                    }
                    catch (Exception ex)
                    {
                        dalTrans.Rollback();

                        // The rethrow wraps the original exception. Its message is kept, and its
                        // type survives only as InnerException.
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the UsePerpetualInventory setting for the current company.
        /// </summary>
        /// <param name="session">Session params for DAL access (e.g. DB server connection params).</param>
        /// <returns>True if UsePerpetualInventory setting is enabled</returns>
        public virtual bool CompanyGetUsePerpetualInventory(BxDBConnectionParams session)
        {
            //Acquire module instance
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                //Start a transaction
                using (BxIADONETTransaction dalTrans = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        //Call DAL functionality
                        bool res = dalModule.CompanyGetUsePerpetualInventory(dalTrans);

                        dalTrans.Commit();

                        return res;
                    }
                    catch (Exception ex)
                    {
                        dalTrans.Rollback();

                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the default warehouse for the current company.
        /// </summary>
        /// <param name="session">Session params for DAL access (e.g. DB server connection params).</param>
        /// <returns>Default warehouse</returns>
        public virtual string CompanyGetDefaultWarehouse(BxDBConnectionParams session)
        {
            //Acquire module instance
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                //Start a transaction
                using (BxIADONETTransaction dalTrans = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        //Call DAL functionality
                        string warehouse = dalModule.CompanyGetDefaultWarehouse(dalTrans);

                        dalTrans.Commit();

                        return warehouse;
                    }
                    catch (Exception ex)
                    {
                        dalTrans.Rollback();

                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the alternative default warehouse for the given user.
        /// </summary>
        /// <param name="session">Session params for DAL access (e.g. DB server connection params).</param>
        /// <param name="userSign">User signature.</param>
        /// <returns>Default warehouse</returns>
        public virtual string UserGetDefaultWarehouse(BxDBConnectionParams session, int userSign)
        {
            //Acquire module instance
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                //Start a transaction
                using (BxIADONETTransaction dalTrans = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        //Call DAL functionality
                        string warehouse = dalModule.UserGetDefaultWarehouse(dalTrans, userSign);

                        dalTrans.Commit();

                        return warehouse;
                    }
                    catch (Exception ex)
                    {
                        dalTrans.Rollback();

                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the current company's holiday calendar.
        /// </summary>
        /// <param name="session">Session params for DAL access (e.g. DB server connection params).</param>
        /// <returns>Holiday calendar as string.</returns>
        public virtual string CompanyGetHolidayCode(BxDBConnectionParams session)
        {
            // Acquire module instance
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                // Start a transaction
                using (BxIADONETTransaction dalTrans = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        // Call DAL functionality
                        string code = dalModule.CompanyGetHolidayCode(dalTrans);

                        dalTrans.Commit();

                        return code;
                    }
                    catch (Exception ex)
                    {
                        dalTrans.Rollback();

                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        #endregion

        #region BxPPSBLLModule BusinessPartner

        /// <summary>
        /// Gets a specified Business Partner
        /// </summary>
        /// <param name="session">Session params for DAL access (e.g. DB server connection params).</param>
        /// <param name="cardCode">Card Code of the Business Partner</param>
        /// <returns>BusinessPartners row or null if no match was found</returns>
        public virtual BxPPSDataSet.BusinessPartnersRow BusinessPartnerGet(BxDBConnectionParams session, string cardCode)
        {
            //Acquire module instance
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                //Start a transaction
                using (BxIADONETTransaction dalTrans = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    // cardCode is turned into a SQL literal with ToSQLString. A row is returned
                    // only for an exact match, and null otherwise.
                    try
                    {
                        //Prepare filter clause
                        string where = BxPPSDataSet.Me.BusinessPartners.CardCodeColumn.ColumnName + " = " + cardCode.ToSQLString();

                        //Call DAL functionality
                        BxPPSDataSet.BusinessPartnersRow row = dalModule.BusinessPartnerGet(dalTrans, where, null);

                        dalTrans.Commit();

                        return row;
                    }
                    catch (Exception ex)
                    {
                        dalTrans.Rollback();

                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        #endregion

        #region BxPPSBLLModule BatchNumber

        /// <summary>
        /// Query for Batch Numbers by itemCode.
        /// </summary>
        /// <param name="session">Session params for DAL access (e.g. DB server connection params).</param>
        /// <param name="itemCode">Item Code.</param>
        /// <returns>List of batch numbers</returns>
        public virtual BxPPSDataSet.BatchNumbersDataTable BatchNumbersQueryByItemCode(BxDBConnectionParams session, string itemCode)
        {
            //Acquire module instance
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                //Start a transaction
                using (BxIADONETTransaction dalTrans = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        //Prepare filter clause (filter batch numbers by item code)
                        string where = BxPPSDataSet.Me.BatchNumbers.ItemCodeColumn.ColumnName + " = " + itemCode.ToSQLString()
                            + " AND " + BxPPSDataSet.Me.BatchNumbers.QuantityColumn + " > 0";

                        //Call DAL functionality
                        BxPPSDataSet.BatchNumbersDataTable dt = dalModule.BatchNumbersQuery(dalTrans, where, null);

                        //get allocated amounts and set 'unused' amounts
                        BxDictionary<string, decimal> allocatedAmounts = dalModule.BatchNumberGetAllocatedQuantities(dalTrans, itemCode);
                        // Only rows whose batch number has an entry in the allocation map are
                        // changed. Rows without an entry keep whatever AllocatedQuantityTrans they
                        // were loaded with. The map is keyed by batch number alone, not by
                        // warehouse.
                        foreach (BxPPSDataSet.BatchNumbersRow row in dt)
                        {
                            decimal alloc = 0.0m;
                            // TryGetValue overwrites alloc with default(decimal) when the key is
                            // missing, so the 0.0m start value is never what gets assigned.
                            if (allocatedAmounts.TryGetValue(row.BatchNumberSBO, out alloc))
                                row.AllocatedQuantityTrans = alloc;
                        }

                        dalTrans.Commit();

                        return dt;
                    }
                    catch (Exception ex)
                    {
                        dalTrans.Rollback();

                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Query for Batch Numbers by itemCode, batch number, warehouse
        /// </summary>
        /// <param name="session">Session params for DAL access (e.g. DB server connection params).</param>
        /// <param name="itemCode">item code</param>
        /// <param name="batchNumber">batch number</param>
        /// <param name="warehouse">warehouse</param>
        /// <param name="withZeroOrLessQuantity">if true, rows with quantity not greater than 0 will also be returned</param>
        /// <returns>List of batch numbers</returns>
        public virtual BxPPSDataSet.BatchNumbersDataTable BatchNumbersQueryByItemCodeAndBatchNumberAndWarehouse(BxDBConnectionParams session, string itemCode, string batchNumber, string warehouse, bool withZeroOrLessQuantity, bool countAllocatedQuantity)
        {
            //Acquire module instance
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                //Start a transaction
                using (BxIADONETTransaction dalTrans = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    // Only the filters whose argument is present are combined, so any mix of item,
                    // batch, warehouse and quantity can be queried.
                    try
                    {
                        //Prepare filter clause (filter batch numbers by item code)
                        string where = "";
                        // Each optional clause adds " AND " only when something is already in
                        // where. If every filter is skipped, where stays "" and the query has no
                        // filter.
                        if (!itemCode.IsEmpty())
                        {
                            if (where != "") where += " AND ";
                            where += BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.BatchNumbers.ItemCodeColumn, itemCode);
                        }
                        if (!batchNumber.IsEmpty())
                        {
                            if (where != "") where += " AND ";
                            where += BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.BatchNumbers.BatchNumberSBOColumn, batchNumber);
                        }
                        if (!warehouse.IsEmpty())
                        {
                            if (where != "") where += " AND ";
                            where += BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.BatchNumbers.WarehouseSBOColumn, warehouse);
                        }
                        // When this flag is false, rows with QuantitySBO <= 0 are dropped. When it
                        // is true, no quantity clause is added at all.
                        if (!withZeroOrLessQuantity)
                        {
                            if (where != "") where += " AND ";
                            where += BxCoreUtility.ClauseGT(BxPPSDataSet.Me.BatchNumbers.QuantitySBOColumn, decimal.Zero);
                        }

                        //Call DAL functionality
                        BxPPSDataSet.BatchNumbersDataTable dt = dalModule.BatchNumbersQuery(dalTrans, where, null);

                        // Allocations are fetched for the itemCode exactly as passed, even when
                        // itemCode is empty and the filter above left it out. The map is then
                        // matched to rows by batch number only.
                        if (countAllocatedQuantity)
                        {
                            //get allocated amounts and set 'unused' amounts
                            BxDictionary<string, decimal> allocatedAmounts
                             = dalModule.BatchNumberGetAllocatedQuantities(dalTrans, itemCode);
                            foreach (BxPPSDataSet.BatchNumbersRow row in dt)
                            {
                                decimal alloc = 0.0m;
                                // The row is set only on a hit. For example, with a map of { "B1":
                                // 5 }, the row for B1 gets 5 and the row for B2 is left untouched.
                                if (allocatedAmounts.TryGetValue(row.BatchNumberSBO, out alloc))
                                    row.AllocatedQuantityTrans = alloc;
                            }
                        }

                        dalTrans.Commit();

                        return dt;
                    }
                    catch (Exception ex)
                    {
                        dalTrans.Rollback();

                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Query for Batch Numbers by itemCode, batch numbers and warehouse
        /// </summary>
        /// <param name="session">Session params for DAL access (e.g. DB server connection params).</param>
        /// <param name="itemCode">item code</param>
        /// <param name="batchNumbers">batch numbers</param>
        /// <param name="warehouse">warehouse</param>
        /// <param name="withZeroOrLessQuantity">if true, rows with quantity not greater than 0 will also be returned</param>
        /// <returns>List of batch numbers</returns>
        public virtual BxPPSDataSet.BatchNumbersDataTable BatchNumbersQueryByItemCodeAndBatchNumbersAndWarehouse(BxDBConnectionParams session, string itemCode, List<string> batchNumbers, string warehouse, bool withZeroOrLessQuantity)
        {
            //Acquire module instance
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                //Start a transaction
                using (BxIADONETTransaction dalTrans = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        //Prepare filter clause (filter batch numbers by item code)
                        string where = "";
                        if (!itemCode.IsEmpty())
                        {
                            if (where != "") where += " AND ";
                            where += BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.BatchNumbers.ItemCodeColumn, itemCode);
                        }
                        // A null or empty list adds no IN clause, so every batch number matches
                        // instead of none.
                        if (batchNumbers != null && batchNumbers.Count > 0)
                        {
                            if (where != "") where += " AND ";
                            where += BxCoreUtility.ClauseIN(BxPPSDataSet.Me.BatchNumbers.BatchNumberSBOColumn, batchNumbers);
                        }
                        if (!warehouse.IsEmpty())
                        {
                            if (where != "") where += " AND ";
                            where += BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.BatchNumbers.WarehouseSBOColumn, warehouse);
                        }
                        // This filter works on QuantitySBO. BatchNumbersQueryByItemCode filters on
                        // QuantityColumn instead.
                        if (!withZeroOrLessQuantity)
                        {
                            if (where != "") where += " AND ";
                            where += BxCoreUtility.ClauseGT(BxPPSDataSet.Me.BatchNumbers.QuantitySBOColumn, decimal.Zero);
                        }

                        //Call DAL functionality
                        BxPPSDataSet.BatchNumbersDataTable dt = dalModule.BatchNumbersQuery(dalTrans, where, null);

                        dalTrans.Commit();

                        return dt;
                    }
                    catch (Exception ex)
                    {
                        dalTrans.Rollback();

                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Query for Batch Numbers allocations that belong to a Document. 
        /// </summary>
        /// <param name="session">Session params for DAL access (e.g. DB server connection params).</param>
        /// <param name="docEntry">Document Entry.</param>
        /// <param name="docLine">Document Line.</param>
        /// <param name="docType">Document type.</param>
        /// <returns>Dictionary with the BatchNumbers (wrapped in KeyValuePairs)
        /// for each Document Line</returns>
        public virtual BxDictionary<int, List<KeyValuePair<string, decimal>>> BatchNumberQueryAllocatedForDocument(BxDBConnectionParams session, int docEntry, int docLine, int docType)
        {
            //Acquire module instance
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                //Start a transaction
                using (BxIADONETTransaction dalTrans = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        // Lookup and grouping by document line are done entirely in the DAL call;
                        // this layer passes the result through unchanged.
                        BxDictionary<int, List<KeyValuePair<string, decimal>>> allocList = dalModule.BatchNumberGetAllocatedQuantitiesForDocument(dalTrans, docEntry, docLine, docType);

                        dalTrans.Commit();

                        return allocList;
                    }
                    catch (Exception ex)
                    {
                        dalTrans.Rollback();

                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        #endregion

        #region BxPPSBLLModule SerialNumber

        /// <summary>
        /// Query for Serial Numbers allocations that belong to a Document. 
        /// </summary>
        /// <param name="session">Session params for DAL access (e.g. DB server connection params).</param>
        /// <param name="docEntry">Document Entry.</param>
        /// <param name="docLine">Document Line.</param>
        /// <param name="docType">Document type.</param>
        /// <returns>Dictionary with the SerialNumbers (wrapped in KeyValuePairs)
        /// for each Document Line</returns>
        public virtual BxDictionary<int, List<KeyValuePair<string, decimal>>> SerialNumberQueryAllocatedForDocument(BxDBConnectionParams session, int docEntry, int docLine, int docType)
        {
            //Acquire module instance
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                //Start a transaction
                using (BxIADONETTransaction dalTrans = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        // As with batch numbers, the per-line grouping comes from the DAL call and
                        // is returned unchanged.
                        BxDictionary<int, List<KeyValuePair<string, decimal>>> allocList = dalModule.SerialNumberGetAllocatedQuantitiesForDocument(dalTrans, docEntry, docLine, docType);

                        dalTrans.Commit();

                        return allocList;
                    }
                    catch (Exception ex)
                    {
                        dalTrans.Rollback();

                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Query for serial numbers by item code
        /// </summary>
        /// <param name="session">Session params for DAL access (e.g. DB server connection params).</param>
        /// <param name="itemCode">Item Code.</param>
        /// <param name="showUnavailable">true - Show only free or reserved serial numbers; false - Show all.</param>
        /// <returns>List of serial numbers</returns>
        public virtual BxPPSDataSet.SerialNumbersDataTable SerialNumbersQueryByItemCode(BxDBConnectionParams session, string itemCode, bool showUnavailable)
        {
            //Acquire module instance
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                //Start a transaction
                using (BxIADONETTransaction dalTrans = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        //Prepare filter clause
                        string where = BxPPSDataSet.Me.SerialNumbers.ItemCodeColumn.ColumnName + " = " + itemCode.ToSQLString();

                        //Call DAL functionality
                        BxPPSDataSet.SerialNumbersDataTable dt = dalModule.SerialNumbersQuery(dalTrans, where, null, showUnavailable);

                        dalTrans.Commit();

                        return dt;
                    }
                    catch (Exception ex)
                    {
                        dalTrans.Rollback();

                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Query for serial numbers by item code and warehouse
        /// </summary>
        /// <param name="session">Session params for DAL access (e.g. DB server connection params).</param>
        /// <param name="itemCode">Item Code.</param>
        /// <param name="warehouse">Warehouse.</param>
        /// <param name="showUnavailable">true - Show only free or reserved serial numbers; false - Show all.</param>
        /// <returns>List of serial numbers</returns>
        public virtual BxPPSDataSet.SerialNumbersDataTable SerialNumbersQueryByItemCodeAndWarehouse(BxDBConnectionParams session, string itemCode, string warehouse, bool showUnavailable)
        {
            //Acquire module instance
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                //Start a transaction
                using (BxIADONETTransaction dalTrans = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        //Prepare filter clause
                        string where = BxPPSDataSet.Me.SerialNumbers.ItemCodeColumn.ColumnName + " = " + itemCode.ToSQLString();
                        // where already holds the item code clause here, so the " AND " is always
                        // added.
                        if (!warehouse.IsEmpty())
                        {
                            if (where != "") where += " AND ";
                            where += BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.SerialNumbers.WarehouseCodeSBOColumn, warehouse);
                        }

                        //Call DAL functionality
                        BxPPSDataSet.SerialNumbersDataTable dt = dalModule.SerialNumbersQuery(dalTrans, where, null, showUnavailable);

                        dalTrans.Commit();

                        return dt;
                    }
                    catch (Exception ex)
                    {
                        dalTrans.Rollback();

                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        #endregion

        #region BxPPSBLLModule Resource

        #region WorkCenter

        /// <summary>
        /// Check if a WorkCenter has a feature
        /// </summary>
        /// <param name="session">Session params for DAL access (e.g. DB server connection params).</param>
        /// <param name="wcCode">WorkCenter code.</param>
        /// <param name="feature">Feature.</param>
        /// <returns>True if WorkCenter has the given feature, otherwise False.</returns>
        public virtual bool WorkCenterIsValidForFeature(BxDBConnectionParams session, string wcCode, string feature)
        {
            //Acquire module instance
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                //Start a transaction
                using (BxIADONETTransaction dalTrans = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        //Prepare filter clause
                        string where = BxPPSDataSet.Me.WorkCenterFeatures.WorkCenterColumn.ColumnName + " = " + wcCode.ToSQLString()
                            + " AND " + BxPPSDataSet.Me.WorkCenterFeatures.FeatureColumn.ColumnName + " = " + feature.ToSQLString();

                        //Call DAL functionality
                        BxPPSDataSet.WorkCenterFeaturesDataTable dt = dalModule.WorkCenterFeaturesQuery(dalTrans, where, null);

                        //If rows are returned, it means the WorkCenter has at least this feature
                        bool ret = (dt.Count > 0);

                        // The result is decided before commit. Any row returned means the work
                        // center has the feature; duplicates make no difference.
                        dalTrans.Commit();

                        return ret;
                    }
                    catch (Exception ex)
                    {
                        dalTrans.Rollback();

                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        #endregion

        #region Resource Updating

        /// <summary>
        /// If any resource is newly added, sets its FirstCapacityDate and LastCapacityDate
        /// to null (they are not used anymore and will not be shown in UI; they have no relevance after PPS CY17)
        /// </summary>
        protected void Resource_ClearFirstLastDatesForNewlyAdded(BxPPSDataSet.IResourceDataTable resTable)
        {
            // Only rows in the Added state are touched. Modified or unchanged rows keep their
            // stored capacity dates.
            foreach (BxPPSDataSet.IResourceRow row in resTable.Rows)
            {
                if (((System.Data.DataRow)row).RowState == System.Data.DataRowState.Added)
                {
                    // NULL_Date is assigned to both dates so a new resource is never saved with
                    // first or last capacity dates.
                    row.FirstCapacityDate = BxCoreUtility.NULL_Date;
                    row.LastCapacityDate = BxCoreUtility.NULL_Date;
                }
            }
        }

        /// <summary>
        /// Update one or more Resources (the method assumes a valid WorkCenter/EmpResource/Tool code and type(child table) has already been set in the datarow/resource)
        /// </summary>
        /// <param name="resourceType">type of the involved Resources</param>
        /// <param name="resTable">a table of one or more needed properties for the Resources &
        /// for editing cost rows: resTable should have a single row, valid for future cost rows editing
        /// or can have no rows if operation does not call for editing cost rows</param>
        /// <param name="resFeaturesToAddOrUpdate">Table containing the features to update or add to the Resource (can be null)</param>
        /// <param name="resFeaturesToDelete">Table containing the features to delete from the Resource (can be null)</param>
        /// <param name="costAmountRowsToAddOrUpdate">a data object containing the cost amounts (regardless of resource type)</param>
        public virtual void ResourceUpdate(
             BxDBConnectionParams session
            , BxPPSDataSet.VVOperationResourceTypeEnum resourceType
            , BxPPSDataSet.IResourceDataTable resTable
            , BxPPSDataSet.IResourceFeatureDataTable resFeaturesToAddOrUpdate
            , BxPPSDataSet.IResourceFeatureDataTable resFeaturesToDelete
            , BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCostAmountObjectList costAmountRowsToAddOrUpdate)
        {
            //Acquire module instance
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                //Start a transaction
                using (BxIADONETTransaction dalTrans = StartADONETTransaction(dalModule, session))
                {
                    try
                    {
                        //Inside transaction: Call update for Resources and their related tables to have the same status

                        //if there are newly added rows/resources, set their FirstCapacityDate and LastCapacityDate to null
                        Resource_ClearFirstLastDatesForNewlyAdded(resTable);

                        //update resources
                        ResourcesUpdateInner(dalTrans, resourceType, resTable);

                        //update features
                        if (resFeaturesToAddOrUpdate != null)
                            ResourceFeaturesUpdateInner(dalTrans, resourceType, resFeaturesToAddOrUpdate);

                        // Order matters: resources are written first, then features are added or
                        // updated, then features are deleted. All of it runs in one transaction,
                        // so a failure in any step undoes the earlier ones.
                        if (resFeaturesToDelete != null)
                            ResourceFeaturesDeleteInner(dalTrans, resourceType, resFeaturesToDelete);

                        // update cost amount rows
                        if (costAmountRowsToAddOrUpdate != null && resourceType == BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter)
                            MaCCCostAmountUpdateInsideTransaction(dalModule, dalTrans, BxPPSDataSet.MaCCCostAmountRow.ParentEnum.WorkCenter, ((BxPPSDataSet.IResourceRow)resTable.Rows[0]).Code,
                                costAmountRowsToAddOrUpdate);

                        // Cost amounts are written only for work centers. The owning code comes
                        // from the first row of resTable, so resTable must hold at least one row
                        // whenever costAmountRowsToAddOrUpdate is given for a work center.
                        dalTrans.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Rolling back here discards the resource, feature and cost writes
                        // together.
                        dalTrans.Rollback();

                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        #endregion

        #region WorkCenter

        /// <summary>
        /// Query for work centers that have the given feature.
        /// WorkCentersQueryForFeature(BxDBConnectionParams, string, string, bool) is overloaded
        /// with an additional where parameter. 
        /// </summary>
        /// <param name="session">Session params for DAL access (e.g. DB server connection params).</param>
        /// <param name="feature">Feature.</param>
        /// <param name="onlyActive">If true, return only active work centers.</param>
        /// <returns>List of work centers</returns>
        public virtual BxPPSDataSet.WorkCenterDataTable WorkCentersQueryForFeature(BxDBConnectionParams session, string feature, bool onlyActive)
        {
            // A null where is passed on; the overload treats it as empty and builds the filter
            // from scratch.
            string where = null;
            return WorkCentersQueryForFeature(session, feature, where, onlyActive);
        }

        /// <summary>
        /// Query for work centers that have the given feature or all work centers (if feature is null)
        /// </summary>
        /// <param name="session">Session params for DAL access (e.g. DB server connection params).</param>
        /// <param name="feature">Feature (null for all work centers).</param>
        /// <param name="where">Filter string</param>
        /// <param name="onlyActive">If true, return only active work centers.</param>
        /// <returns>List of work centers</returns>
        public virtual BxPPSDataSet.WorkCenterDataTable WorkCentersQueryForFeature(
              BxDBConnectionParams session
            , string feature
            , string where
            , bool onlyActive)
        {
            // With no feature, the call is delegated to WorkCentersQuery, which opens its own
            // module and transaction. That result gets no explicit order here, unlike the feature
            // branch, which orders by code.
            if (feature.IsEmpty())
            {
                if (onlyActive)
                {
                    // A null or empty where gets the active clause without a leading " AND ".
                    if (!where.IsEmpty()) where += " AND ";
                    where += ClauseEQ(BxPPSDataSet.Me.WorkCenter.IsActiveColumn, "Y");
                }
                return WorkCentersQuery(session, where);
            }
            else
            {
                //Acquire module instance
                using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
                {
                    //Start a transaction
                    using (BxIADONETTransaction dalTrans = StartADONETReadOnlyTransaction(dalModule, session))
                    {
                        try
                        {
                            //Prepare filter clause
                            if (!where.IsEmpty()) where += " AND ";
                            else where = "";

                            where += BxPPSDataSet.Me.WorkCenter.CodeColumn.ColumnName + " IN ( " +
                                "SELECT " + BxPPSDataSet.Me.WorkCenterFeatures.WorkCenterColumn.ColumnName +
                                " FROM " + QDBTableName(BxPPSDataSet.Me.WorkCenterFeatures) +
                                " WHERE " + ClauseEQ(BxPPSDataSet.Me.WorkCenterFeatures.FeatureColumn, feature) +
                                ")";

                            // The active filter is appended after the IN subquery, so it restricts
                            // work centers, not feature rows.
                            if (onlyActive)
                                where += " AND " + ClauseEQ(BxPPSDataSet.Me.WorkCenter.IsActiveColumn, "Y");

                            // Results are sorted by work center code so callers get a stable
                            // order.
                            string orderBy = BxPPSDataSet.Me.WorkCenter.CodeColumn.ColumnName;

                            //Call DAL functionality
                            BxPPSDataSet.WorkCenterDataTable dt = dalTrans.QueryDataTable<BxPPSDataSet.WorkCenterDataTable>(where, orderBy);

                            dalTrans.Commit();

                            return dt;
                        }
                        catch (Exception ex)
                        {
                            dalTrans.Rollback();

                            throw new Exception(ex.Message, ex);
                        }
                    }
                }
            }
        }

        #endregion

        #region MTO Scenarios

        /// <summary>
        /// Get the List Of MTO Scenario Names
        /// </summary>
        /// <param name="session">Session params for DAL access (e.g. DB server connection params).</param>
        /// <param name="codeStrCondition">string empty or for lookup edit auto filtering</param>
        /// <param name="conditions">CreateProductionOrdersCommand.GetFinalCondition</param>
        /// <returns>List of MTO Scenario names</returns>
        public virtual System.Data.DataTable MTOScenariosQueryForCode(BxDBConnectionParams session, string codeStrCondition, string conditions)
        {
            //Acquire module instance
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                //Start a transaction
                using (BxIADONETTransaction dalTrans = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        // Both parts are joined with " AND " only when both are non-empty. If only
                        // codeStrCondition is set, it is used alone. If it is empty, conditions is
                        // used as it is, and may also be empty, which means no filter.
                        if (!codeStrCondition.IsEmpty())
                        {
                            if (!conditions.IsEmpty())
                            {
                                codeStrCondition = codeStrCondition + " AND " + conditions;
                            }
                        }
                        else
                            codeStrCondition = conditions;

                        string orderBy = BxPPSDataSet.Me.OrderRecomTopOrderLinesReference.MTOScenarioColumn.ColumnName;
                        // Rows are sorted by MTO scenario before the distinct step, so the
                        // distinct list follows that sort order.
                        BxPPSDataSet.OrderRecomTopOrderLinesReferenceDataTable MTODT = dalTrans.QueryDataTable<BxPPSDataSet.OrderRecomTopOrderLinesReferenceDataTable>(codeStrCondition, orderBy);

                        // ToTable works on the DataTable's own column names, so ColumnName is used
                        // here rather than the DB column name.
                        string[] distinctMTO = new string[] { BxPPSDataSet.Me.OrderRecomTopOrderLinesReference.MTOScenarioColumn.ColumnName };
                        // ToTable(true, ...) keeps one row per distinct scenario value. The
                        // returned table has only that single column.
                        System.Data.DataTable MTODTDistinct = MTODT.DefaultView.ToTable(true, distinctMTO);//Make distinct

                        dalTrans.Commit();

                        return MTODTDistinct;
                    }
                    catch (Exception ex)
                    {
                        dalTrans.Rollback();

                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        #endregion

        #region EmpResource

        /// <summary>
        /// Query for employee resources that have the given feature.
        /// EmpResourcesQueryForFeature(BxDBConnectionParams, string, string, bool) is overloaded
        /// with an additional where parameter. 
        /// </summary>
        /// <param name="session">Session params for DAL access (e.g. DB server connection params).</param>
        /// <param name="feature">Feature.</param>
        /// <param name="onlyActive">If true, return only active employee resources.</param>
        /// <returns>List of employee resources</returns>
        public virtual BxPPSDataSet.EmpResourceDataTable EmpResourcesQueryForFeature(BxDBConnectionParams session, string feature, bool onlyActive)
        {
            string where = null;
            return EmpResourcesQueryForFeature(session, feature, where, onlyActive);
        }

        /// <summary>
        /// Query for employee resources that have the given feature
        /// </summary>
        /// <param name="session">Session params for DAL access (e.g. DB server connection params).</param>
        /// <param name="feature">Feature (null for all employee res.).</param>
        /// <param name="where">Filter string</param>
        /// <param name="onlyActive">If true, return only active employee resources.</param>
        /// <returns>List of employee resources</returns>
        public virtual BxPPSDataSet.EmpResourceDataTable EmpResourcesQueryForFeature(
              BxDBConnectionParams session
            , string feature
            , string where
            , bool onlyActive)
        {
            //Acquire module instance
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                //Start a transaction
                using (BxIADONETTransaction dalTrans = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        BxPPSDataSet.EmpResourceDataTable dt;

                        // Without a feature, no ORDER BY is passed, so row order depends on the
                        // database. With a feature, rows are ordered by code.
                        if (feature.IsEmpty())
                        {
                            if (onlyActive)
                            {
                                // A null or empty where gets the active clause without a leading "
                                // AND ".
                                if (!where.IsEmpty()) where += " AND ";
                                where += ClauseEQ(BxPPSDataSet.Me.EmpResource.IsActiveColumn, "Y");
                            }
                            dt = dalTrans.QueryDataTable<BxPPSDataSet.EmpResourceDataTable>(where, null);
                        }
                        else
                        {
                            //Prepare filter clause
                            if (!where.IsEmpty()) where += " AND ";
                            else where = "";
                            where += BxPPSDataSet.Me.EmpResource.CodeColumn.ColumnName + " IN ( " +
                                "SELECT " + BxPPSDataSet.Me.EmployeeFeatures.EmployeeResCodeColumn.ColumnName +
                                " FROM " + QDBTableName(BxPPSDataSet.Me.EmployeeFeatures) +
                                " WHERE " + ClauseEQ(BxPPSDataSet.Me.EmployeeFeatures.FeatureColumn, feature) +
                                ")";

                            // The active filter applies to the employee resource, after the IN
                            // subquery on EmployeeFeatures.
                            if (onlyActive)
                                where += " AND " + ClauseEQ(BxPPSDataSet.Me.EmpResource.IsActiveColumn, "Y");

                            string orderBy = BxPPSDataSet.Me.EmpResource.CodeColumn.ColumnName;

                            //Call DAL functionality
                            dt = dalTrans.QueryDataTable<BxPPSDataSet.EmpResourceDataTable>(where, orderBy);
                        }

                        dalTrans.Commit();

                        return dt;
                    }
                    catch (Exception ex)
                    {
                        dalTrans.Rollback();

                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        #endregion

        #region Tool

        /// <summary>
        /// Query for tools that have the given feature.
        /// ToolsQueryForFeature(BxDBConnectionParams, string, string, bool) is overloaded
        /// with an additional where parameter. 
        /// </summary>
        /// <param name="session">Session params for DAL access (e.g. DB server connection params).</param>
        /// <param name="feature">Feature.</param>
        /// <param name="onlyActive">If true, return only active tools.</param>
        /// <returns>List of tools</returns>
        public virtual BxPPSDataSet.ToolDataTable ToolsQueryForFeature(BxDBConnectionParams session, string feature, bool onlyActive)
        {
            string where = null;
            return ToolsQueryForFeature(session, feature, where, onlyActive);
        }

        /// <summary>
        /// Query for tools that have the given feature
        /// </summary>
        /// <param name="session">Session params for DAL access (e.g. DB server connection params).</param>
        /// <param name="feature">Feature (null for all tools).</param>
        /// <param name="where">Filter string</param>
        /// <param name="onlyActive">If true, return only active tools.</param>
        /// <returns>List of tools</returns>
        public virtual BxPPSDataSet.ToolDataTable ToolsQueryForFeature(
              BxDBConnectionParams session
            , string feature
            , string where
            , bool onlyActive)
        {
            //Acquire module instance
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                //Start a transaction
                using (BxIADONETTransaction dalTrans = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        //Call DAL functionality

                        BxPPSDataSet.ToolDataTable dt;

                        // The same split as for employees applies: an empty feature means all
                        // tools, unordered, and otherwise tools that have the feature, ordered by
                        // code.
                        if (feature.IsEmpty())
                        {
                            if (onlyActive)
                            {
                                // A null or empty where gets the active clause without a leading "
                                // AND ".
                                if (!where.IsEmpty()) where += " AND ";
                                where += ClauseEQ(BxPPSDataSet.Me.Tool.IsActiveColumn, "Y");
                            }
                            dt = dalTrans.QueryDataTable<BxPPSDataSet.ToolDataTable>(where, null);
                        }
                        else
                        {
                            //Prepare filter clause
                            if (!where.IsEmpty()) where += " AND ";
                            else where = "";
                            where += BxPPSDataSet.Me.Tool.CodeColumn.ColumnName + " IN ( " +
                                "SELECT " + BxPPSDataSet.Me.ToolFeatures.ToolColumn.ColumnName +
                                " FROM " + QDBTableName(BxPPSDataSet.Me.ToolFeatures) +
                                " WHERE " + ClauseEQ(BxPPSDataSet.Me.ToolFeatures.FeatureColumn, feature) +
                                ")";

                            // The active filter is added after the subquery and applies to the
                            // tool rows.
                            if (onlyActive)
                                where += " AND " + ClauseEQ(BxPPSDataSet.Me.Tool.IsActiveColumn, "Y");

                            string orderBy = BxPPSDataSet.Me.Tool.CodeColumn.ColumnName;

                            dt = dalTrans.QueryDataTable<BxPPSDataSet.ToolDataTable>(where, orderBy);
                        }

                        dalTrans.Commit();

                        return dt;
                    }
                    catch (Exception ex)
                    {
                        dalTrans.Rollback();

                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        #endregion

        #region Constraint

        /// <summary>
        /// Query for constraints that have the given feature.
        /// ConstraintsQueryForFeature(BxDBConnectionParams, string, string, bool) is overloaded
        /// with an additional where parameter. 
        /// </summary>
        /// <param name="session">Session params for DAL access (e.g. DB server connection params).</param>
        /// <param name="feature">Feature.</param>
        /// <param name="onlyActive">If true, return only active constraints.</param>
        /// <returns>List of constraints</returns>
        public virtual BxPPSDataSet.ConstraintDataTable ConstraintsQueryForFeature(BxDBConnectionParams session, string feature, bool onlyActive)
        {
            // A null where is passed on so the overload builds the filter only from feature and
            // onlyActive.
            string where = null;
            return ConstraintsQueryForFeature(session, feature, where, onlyActive);
        }

        #endregion

        #endregion
    }
}
