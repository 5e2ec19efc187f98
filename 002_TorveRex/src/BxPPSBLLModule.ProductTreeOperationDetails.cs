/*
 * Reads and writes production bill-of-material (product tree) data for the PPS business layer:
 * operation resource requirements, operation parameters, operation suppliers, cost amounts and BoM
 * lines, plus the creation or extension of production BoMs. Most public entry points take a
 * connection session and get a DAL module from the session's manager. They open a read-only
 * ADO.NET transaction for queries or an SBO DI transaction for writes, delegate to an Inner or
 * InsideTransaction helper that works on the open transaction, then commit. On failure they roll
 * back and rethrow a new Exception with the original as inner exception. BoM writes all end in
 * ProductTreesCreateOrAppendProductionBoM_Pr, which classifies and numbers each line before
 * handing the header and lines to the DAL.
 */
using System;
using System.Collections.Generic;

using BxPPS_DAL;
using BxPPS_BLL;
using TorveRex;
using BxPPSDALModules;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using static BxPPSDataSets.BxPPSDataSet;
using static BxPPSDataSets.DataObjects.BxPPSDataObjectSet;

using BxLibCore;

using BxDALforSBODIAPI;
using BxDALforADONET;
using BxDALInterfaces;
using BxPPSLocalization;

namespace TorveRex
{
	//summary:Business Layer Functions (Domain Logic for PPS, BxPPS)
	public partial class BxPPSBLLModule : BxBLLModule
	{
        #region ProductTreeOperationResourceRequirements

        /// <summary>
        /// Looks up one resource requirement by its Code column and loads it into an object list
        /// with all properties. It then fills the transient fields and returns the row only when
        /// exactly one match exists, so zero or several matches give null. Even though the
        /// transaction is read-only, it is committed before returning.
        /// </summary>
        public virtual ProductTreeOperationResourceRequirementsObjectRow ProductTreeOperationResourceRequirementsGetByKey(BxDBConnectionParams session, string opResReqCode)
        {
            using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        var clause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductTreeOperationResourceRequirements.CodeColumn, opResReqCode);
                        ProductTreeOperationResourceRequirementsObjectList opResReqs = new ProductTreeOperationResourceRequirementsObjectList();
                        var selectResult = tx.QueryDataTable<BxPPSDataSet.ProductTreeOperationResourceRequirementsDataTable>(clause);
                        opResReqs.LoadFromDataTableWithAllProperties(selectResult);
                        // The intermediate data table is cleared and disposed as soon as its rows
                        // are copied into the object list, so from here on only the object list
                        // carries the data.
                        BxPPSDataSet.ClearDisposeNullDataTable(selectResult);
                        // Transient fields are filled with the same dal and transaction as the
                        // query, before the commit.
                        this.ProductTreeOperationResourceRequirementsSetTransientFields(dal, tx, opResReqs);
                        tx.Commit();
                        if (opResReqs.Count == 1)
                            return opResReqs[0];
                        return null;
                    }
                    catch (Exception x) { tx.Rollback(); throw new Exception(x.Message, x); }
                }
            }
        }

        #endregion ProductTreeOperationResourceRequirements

        #region ProductTreeOperationParameters

        /// <summary>
        /// Returns the parameter row with the given Code, ignoring rows flagged IsDeleted. As with
        /// the requirement lookup, it yields null unless exactly one row matches. Unlike that
        /// lookup, it returns the raw data table row and sets no transient fields.
        /// </summary>
        public virtual ProductTreeOperationParametersRow ProductTreeOperationParametersGetByKey(BxDBConnectionParams session, string opParamCode)
        {
            using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        var clause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductTreeOperationParameters.CodeColumn, opParamCode);
                        // The IsDeleted = false condition is appended with AND, so a code whose
                        // only rows are flagged deleted returns null.
                        clause += " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductTreeOperationParameters.IsDeletedColumn, false);
                        ProductTreeOperationParametersDataTable operationParameters = tx.QueryDataTable<ProductTreeOperationParametersDataTable>(clause);
                        tx.Commit();
                        if (operationParameters.Count == 1)
                            return operationParameters[0];
                        return null;
                    }
                    catch (Exception x) { tx.Rollback(); throw new Exception(x.Message, x); }
                }
            }
        }

        /// <summary>
        /// Uses the caller-supplied filter string as the query clause for resource requirements. It
        /// returns the data table as queried, without transient fields, and does not dispose it.
        /// </summary>
        public virtual ProductTreeOperationResourceRequirementsDataTable ProductTreeOperationRequirementsQuery(BxDBConnectionParams session, string filter)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        var selectResult = tx.QueryDataTable<ProductTreeOperationResourceRequirementsDataTable>(filter);
                        tx.Commit();
                        return selectResult;
                    }
                    catch (Exception x) { tx.Rollback(); throw new Exception("An exception has occured in " + nameof(ProductTreeOperationRequirementsQueryByObjEntry), x); }
                }
            }
        }

        /// <summary>
        /// Opens a read-only transaction, delegates to the Inner helper, commits and returns the
        /// filled list. Errors roll back and are rethrown with this method's name in the message.
        /// </summary>
        public virtual ProductTreeOperationResourceRequirementsObjectList ProductTreeOperationRequirementsQueryByObjEntry(BxDBConnectionParams session, string objEntry)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        var selectResult = ProductTreeOperationRequirementsQueryByObjEntryInner(dal, tx, objEntry);
                        tx.Commit();
                        return selectResult;
                    }
                    catch (Exception x) { tx.Rollback(); throw new Exception("An exception has occured in " + nameof(ProductTreeOperationRequirementsQueryByObjEntry), x); }
                }
            }
        }

        /// <summary>
        /// Selects every requirement whose ProductTreeOperationID equals objEntry, building the
        /// clause as the column name, " = ", and the value rendered by ToSQLString. It loads the
        /// rows into an object list, disposes the intermediate table and fills the transient
        /// fields. It relies on the caller's open transaction and does not commit.
        /// </summary>
        private ProductTreeOperationResourceRequirementsObjectList ProductTreeOperationRequirementsQueryByObjEntryInner(BxPPSDALModule dal, BxIDALTransaction tx, string objEntry)
        {
            var clause = BxPPSDataSet.Me.ProductTreeOperationResourceRequirements.ProductTreeOperationIDColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(objEntry);
            var selectResult = tx.QueryDataTable<ProductTreeOperationResourceRequirementsDataTable>(clause);
            ProductTreeOperationResourceRequirementsObjectList productTreeOperationResourceRequirementsCollection = new ProductTreeOperationResourceRequirementsObjectList();
            productTreeOperationResourceRequirementsCollection.LoadFromDataTableWithAllProperties(selectResult);
            BxPPSDataSet.ClearDisposeNullDataTable(selectResult);
            ProductTreeOperationResourceRequirementsSetTransientFields(dal, tx, productTreeOperationResourceRequirementsCollection);
            return productTreeOperationResourceRequirementsCollection;
        }

        #endregion ProductTreeOperationParameters

        #region ProductTreeOperationSuppliers

        /// <summary>
        /// Read-only transaction wrapper around the supplier Inner helper, so the returned rows
        /// already carry supplier names.
        /// </summary>
        public virtual ProductTreeOperationSuppliersObjectList ProductTreeOperationSuppliersQueryByObjEntry(BxDBConnectionParams session, string objEntry)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        var selectResult = ProductTreeOperationSuppliersQueryByObjEntryInner(dal, tx, objEntry);
                        tx.Commit();
                        return selectResult;
                    }
                    catch (Exception x) { tx.Rollback(); throw new Exception("An exception has occured in " + nameof(ProductTreeOperationSuppliersQueryByObjEntry), x); }
                }
            }
        }


        /// <summary>
        /// Runs the InsideTransaction parameter query in its own read-only transaction and commits
        /// before returning the table.
        /// </summary>
        public virtual ProductTreeOperationParametersDataTable ProductTreeOperationParametersQueryByObjEntry(BxDBConnectionParams session, string objEntry)
        {
            using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        var selectResult = ProductTreeOperationParametersQueryByObjEntryInsideTransaction(dal, tx, objEntry);
                        tx.Commit();
                        return selectResult;
                    }
                    catch (Exception x) { tx.Rollback(); throw new Exception("An exception has occured in " + nameof(ProductTreeOperationParametersQueryByObjEntry), x); }
                }
            }
        }

        /// <summary>
        /// Public so that code already holding a transaction can reuse it. It returns the
        /// parameters of one BoM operation line, excluding rows flagged IsDeleted, and neither
        /// commits nor rolls back.
        /// </summary>
        public virtual ProductTreeOperationParametersDataTable ProductTreeOperationParametersQueryByObjEntryInsideTransaction(BxPPSDALModule dal, BxIDALTransaction tx, string objEntry)
        {
            var clause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductTreeOperationParameters.ProductTreeOperationIDColumn, objEntry);
            clause += " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductTreeOperationParameters.IsDeletedColumn, false);
            var selectResult = tx.QueryDataTable<ProductTreeOperationParametersDataTable>(clause);
            return selectResult;
        }

        /// <summary>
        /// Loads the operation's supplier rows, then fills SupplierNameTrans from the business
        /// partners' CardNameSBO using one batched IN query instead of one lookup per row. Example:
        /// rows with supplier codes S1, S1, empty and S2 build the list [S1, S2], run a single
        /// partner query, and name every row whose code is found among the returned partners.
        /// </summary>
        private ProductTreeOperationSuppliersObjectList ProductTreeOperationSuppliersQueryByObjEntryInner(BxPPSDALModule dal, BxIDALTransaction tx, string objEntry)
        {
            var clause = BxPPSDataSet.Me.ProductTreeOperationSuppliers.ProductTreeOperationIDColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(objEntry);
            var selectResult = dal.ProductTreeOperationSuppliersQuery(tx, clause);
            var supplierCodeList = new List<string>();
            foreach (ProductTreeOperationSuppliersObjectRow supplierRow in selectResult)
            {
                // Empty codes are skipped and repeated codes are added once, so each card code
                // appears in the IN list only one time.
                if (!BxCoreUtility.IsEmpty(supplierRow.SupplierCode) && !supplierCodeList.Contains(supplierRow.SupplierCode))
                    supplierCodeList.Add(supplierRow.SupplierCode);
            }
            // When no row has a supplier code, the partner query is skipped, so ClauseIN is never
            // called with an empty list.
            if (supplierCodeList.Count > 0)
            {
                var partnerQueryResult = dal.BusinessPartnersQuery(tx, BxCoreUtility.ClauseIN<string>(BxPPSDataSet.Me.BusinessPartners.CardCodeColumn, supplierCodeList));
                // A second pass over the same rows; a row whose code matches no partner keeps its
                // current SupplierNameTrans.
                foreach (ProductTreeOperationSuppliersObjectRow supplierRow in selectResult)
                {
                    var partnerRow = partnerQueryResult.FindRowByCardCode(supplierRow.SupplierCode);
                    if (partnerRow != null)
                        supplierRow.SupplierNameTrans = partnerRow.CardNameSBO;
                }
            }
            return selectResult;
        }

        #endregion ProductTreeOperationSuppliers

        #region ProductTreeOperationCostAmounts

        /// <summary>
        /// Read-only transaction wrapper that returns the cost amounts attached to one BoM
        /// operation line.
        /// </summary>
        public virtual MaCCCostAmountObjectList ProductTreeOperationCostAmountsQueryByObjEntry(BxDBConnectionParams session, string objEntry)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        var selectResult = ProductTreeOperationCostAmountsQueryByObjEntryInner(dal, tx, objEntry);
                        tx.Commit();
                        return selectResult;
                    }
                    catch (Exception x) { tx.Rollback(); throw new Exception("An exception has occured in " + nameof(ProductTreeOperationCostAmountsQueryByObjEntry), x); }
                }
            }
        }

        /// <summary>
        /// Cost amounts are queried by parent kind plus key. Passing
        /// ParentEnum.ProductTreeOperationRow together with objEntry selects the amounts whose
        /// parent is this operation line.
        /// </summary>
        private MaCCCostAmountObjectList ProductTreeOperationCostAmountsQueryByObjEntryInner(BxPPSDALModule dal, BxIDALTransaction tx, string objEntry)
        {
            var ccCostAmounts = MaCCCostAmountQueryInsideTransaction(dal, tx, MaCCCostAmountRow.ParentEnum.ProductTreeOperationRow, objEntry);
            return ccCostAmounts;
        }

        #endregion ProductTreeOperationCostAmounts

        #region ProductTrees

        /// <summary>
        /// In-transaction variant of the simple create. It builds a one-line table with Backward
        /// issue and Item milestone and appends it to the product's production BoM with header
        /// quantity 1. It uses the caller's ADO.NET and SBO DI transactions and leaves committing
        /// to the caller.
        /// </summary>
        protected virtual void ProductTreesCreateOrAppendProductionBoMSimple_Pr(BxPPSDALModule dal, BxIADONETTransaction adoTx, BxISBODITransaction tx, string productCode, string bomItem, decimal bomQty, BxUnitConversionModule unitConverter)
        {
            var bomRows = BxPPSDataSet.Me.NewProductTrees_LinesDataTable();
            var bomRow = bomRows.NewProductTrees_LinesRow();
            bomRow.IssueMethodSBO = VVIssueMethodEnum.Backward;
            bomRow.ItemCodeSBO = bomItem;
            bomRow.QuantitySBO = bomQty;
            bomRow.MilestoneType = VVMilestoneTypeEnum.Item;
            bomRows.AddProductTrees_LinesRow(bomRow);
            this.ProductTreesCreateOrAppendProductionBoM_Pr(dal, adoTx, tx, productCode, 1, bomRows, unitConverter);
        }

        /// <summary>
        /// Builds the same one-line table but gets the unit converter from the session's BLL module
        /// manager. It goes through the public overload, which opens and commits its own
        /// transactions.
        /// </summary>
        public virtual void ProductTreesCreateOrAppendProductionBoMSimple(BxDBConnectionParams session, string productCode, string bomItem, decimal bomQty)
        {
            var bomRows = BxPPSDataSet.Me.NewProductTrees_LinesDataTable();
            var bomRow = bomRows.NewProductTrees_LinesRow();
            bomRow.IssueMethodSBO = VVIssueMethodEnum.Backward;
            bomRow.ItemCodeSBO = bomItem;
            bomRow.QuantitySBO = bomQty;
            bomRow.MilestoneType = VVMilestoneTypeEnum.Item;
            bomRows.AddProductTrees_LinesRow(bomRow);
            BxUnitConversionModule unitConverter = BxPPS_BLL.BxPPS_BLLModulesManager.Get(session).GetUnitConversionModule();
            this.ProductTreesCreateOrAppendProductionBoM(session, productCode, 1, bomRows, unitConverter);
        }

        /// <summary>
        /// Non-outsourced shortcut: forwards with isOutsourced false and an in-house quantity of 0.
        /// </summary>
        protected virtual void ProductTreesCreateOrAppendProductionBoM_Pr(BxPPSDALModule dal, BxIADONETTransaction adoTx, BxISBODITransaction tx, string itemCode, decimal qty, ProductTrees_LinesDataTable bomRows, BxUnitConversionModule unitConverter)
        {
            ProductTreesCreateOrAppendProductionBoM_Pr(dal, adoTx, tx, itemCode, qty, bomRows, false, 0.0m, unitConverter);
        }

        /// <summary>
        /// Core BoM writer. It builds a ProductionBoM header for itemCode with quantity qty and
        /// gives each line a row type, an icon, a new BxID and the parent item code. It then writes
        /// header and lines through the DAL and creates default operations and resource
        /// requirements for the lines. Lines are changed in place, so the caller's table shows the
        /// assigned values afterwards.
        /// </summary>
        protected virtual void ProductTreesCreateOrAppendProductionBoM_Pr(BxPPSDALModule dal, BxIADONETTransaction adoTx, BxISBODITransaction tx, string itemCode, decimal qty, ProductTrees_LinesDataTable bomRows, bool isOutsourced, decimal inHouseQuantity, BxUnitConversionModule unitConverter)
        {
            var bomRow = BxPPSDataSet.Me.NewProductTreesDataTable().NewProductTreesRow();
            bomRow.TreeCodeSBO = itemCode;
            bomRow.TreeTypeSBO = VVTreeTypesEnum.ProductionBoM;
            bomRow.QuantitySBO = qty;

            foreach (ProductTrees_LinesRow tmpBomRow in bomRows)
            {
                // Each line's item, and any manufacturing operation defined for the same item
                // code, are read through the ADO.NET transaction. A manufacturing operation takes
                // priority over the unfinished-product check below.
                ItemsRow itemRow = ItemsGetByItemCode_InTX(adoTx, tmpBomRow.ItemCodeSBO, true);
                ManufacturingOperationRow mo = dal.ManufacturingOperationGetByItemCode(adoTx, tmpBomRow.ItemCodeSBO, false);
                //Ha operacio, akkor kijeloljuk es default mennyiseget adunk neki
                if (mo != null)
                {
                    tmpBomRow.RowType = VVBOMRowTypeEnum.Operation;
                    tmpBomRow.RowImage = PICPATH_OperationIcon;
                    if (tmpBomRow.IsQuantityNull())
                    {
                        // An operation line with no quantity gets the operation's job time,
                        // converted from the base time unit into the item's inventory UoM. For
                        // example, if the converter maps 3600 base seconds to a one-hour unit, the
                        // quantity becomes 1.
                        tmpBomRow.QuantitySBO = unitConverter.ConvertFromBaseTime(mo.JobTimeInSeconds, itemRow.InventoryUOMSBO);
                    }
                }
                else if (itemRow.IsUnfinishedProduct)
                {
                    // Unfinished products split on quantity. Example: a quantity of 2.5 makes the
                    // line UnfinishedProductMaterial, while 0 or a negative value makes it
                    // UnfinishedProduct.
                    if (tmpBomRow.QuantitySBO > 0.0m)
                    {
                        tmpBomRow.RowType = VVBOMRowTypeEnum.UnfinishedProductMaterial;
                        tmpBomRow.RowImage = PICPATH_UnfinishedMaterialIcon;
                    }
                    else
                    {
                        tmpBomRow.RowType = VVBOMRowTypeEnum.UnfinishedProduct;
                        tmpBomRow.RowImage = PICPATH_UnfinishedProductIcon;
                    }
                }
                else
                {
                    // For a plain item, a line already typed UnfinishedMaterial keeps that type
                    // and only gets its icon. Any other type, including one passed in by a Simple
                    // overload, is replaced with Material.
                    if (tmpBomRow.RowType == VVBOMRowTypeEnum.UnfinishedMaterial)
                    {
                        tmpBomRow.RowImage = PICPATH_UnfinishedMaterialIcon;
                    }
                    else
                    {
                        tmpBomRow.RowType = VVBOMRowTypeEnum.Material;
                        tmpBomRow.RowImage = PICPATH_MaterialIcon;
                    }
                }
                // Each line gets a fresh sequence number as BxID, the key that
                // ProductTreesLineGetByObjEntry searches on, and is tied to the BoM item as its
                // parent.
                tmpBomRow.BxID = this.GetNextSequenceNumber(adoTx.DBConnectionParams).ToString();
                tmpBomRow.ParentItemSBO = itemCode;
            }

            // The BoM is written first. Default operations and resource requirements are created
            // afterwards from the same lines, which by then carry their BxIDs and row types.
            dal.ProductTreesCreateOrAppend(tx, adoTx, bomRow, bomRows);
            _CreateDefaultOpAndResReqForBomLines(dal, tx, bomRows, adoTx, isOutsourced, inHouseQuantity);
        }

        /// <summary>
        /// Forwards with isOutsourced false and an in-house quantity of 0.
        /// </summary>
        public virtual void ProductTreesCreateOrAppendProductionBoMSimple(BxDBConnectionParams session, string productCode, string bomItem, decimal bomQty, VVBOMRowTypeEnum rowType, VVMilestoneTypeEnum milestoneType)
        {
            ProductTreesCreateOrAppendProductionBoMSimple(session, productCode, bomItem, bomQty, rowType, milestoneType, false, 0.0m);
        }

        public virtual void ProductTreesCreateOrAppendProductionBoMSimple(BxDBConnectionParams session, string productCode, string bomItem, decimal bomQty, VVBOMRowTypeEnum rowType, VVMilestoneTypeEnum milestoneType, bool isOutsourced, decimal inHouseQuantity)
        {
            var bomRows = BxPPSDataSet.Me.NewProductTrees_LinesDataTable();
            var bomRow = bomRows.NewProductTrees_LinesRow();
            // The issue method follows the milestone type: Milestone or Item gives Backward, and
            // any other milestone type gives Manuel.
            bomRow.IssueMethodSBO = milestoneType == VVMilestoneTypeEnum.Milestone || milestoneType == VVMilestoneTypeEnum.Item ? VVIssueMethodEnum.Backward : VVIssueMethodEnum.Manuel;
            bomRow.ItemCodeSBO = bomItem;
            bomRow.QuantitySBO = bomQty;
            bomRow.RowType = rowType;
            bomRow.MilestoneType = milestoneType;
            bomRows.AddProductTrees_LinesRow(bomRow);
            BxUnitConversionModule unitConverter = BxPPS_BLL.BxPPS_BLLModulesManager.Get(session).GetUnitConversionModule();
            // Header quantity is fixed at 1, so bomQty is the amount needed per single unit of
            // productCode.
            this.ProductTreesCreateOrAppendProductionBoM(session, productCode, 1, bomRows, isOutsourced, inHouseQuantity, unitConverter);
        }

        #endregion ProductTrees
        #region ProductTreesOperation

        /// <summary>
        /// Writes BoM operation rows to their user table in one SBO DI transaction. Before the
        /// write, each row's Code and Name are both set to the same newly drawn sequence number,
        /// replacing whatever codes the rows arrived with.
        /// </summary>
        public virtual void ProductTreesOperationCreateOrUpdate(BxDBConnectionParams session, ProductTreeOperationDataTable bomOps)
        {
            using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tx = StartSBODITransaction(dal, session, false))
                {
                    try
                    {

                        foreach (ProductTreeOperationRow bomOp in bomOps.Rows)
                        {
                            //Hack for asp webpages
                            bomOp.Code = bomOp.Name = BxPPS_BLLModulesManager.Get(session).GetSequenceService().GetNextNumber();
                        }
                        tx.UpdateUserTable(bomOps);
                        tx.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Rollback is attempted only while tx still reports InTransaction, then
                        // the error is rethrown wrapped with its message.
                        if (tx.InTransaction) tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }


        /// <summary>
        /// Finds the BoM line whose item is operationCode under mainProductCode and throws a
        /// localized error when there is none. It builds one supplier row linked to that line
        /// through its BxID and stores it through ProductTreesOperationSuppliersCreateOrUpdate.
        /// </summary>
        public virtual void ProductTreesOperationSupplierCreateSimple(BxDBConnectionParams session, string operationCode, string mainProductCode, string supplierCode, decimal quantity)
        {
            var bomLine = ProductTreesLineGetByProductCodeAndItemCode(session, mainProductCode, operationCode);
            if (bomLine == null)
                throw new Exception(L.NoBoMLineFoundForOperationCodeProductCodeFormat(operationCode, mainProductCode));
            var opSuppliers = new ProductTreeOperationSuppliersObjectList();
            var opSupplier = new ProductTreeOperationSuppliersObjectRow();
            // The code and name set here are provisional:
            // ProductTreesOperationSuppliersCreateOrUpdate overwrites both with a new sequence
            // number before saving.
            BxPPSDataObjectSet.SetCodeAndName(opSupplier, 1, true);
            opSupplier.SupplierCode = supplierCode;
            opSupplier.PlannedQuantity = quantity;
            opSupplier.OperationCode = operationCode;
            opSupplier.ProductTreeOperationID = bomLine.BxID;
            opSuppliers.Add(opSupplier);
            this.ProductTreesOperationSuppliersCreateOrUpdate(session, opSuppliers);
        }


        /// <summary>
        /// Gives each supplier object a new sequence number as Code and Name and copies the list
        /// into a fresh data table for the SBO DI user table update. It disposes that table and
        /// commits, all inside one transaction.
        /// </summary>
        public virtual void ProductTreesOperationSuppliersCreateOrUpdate(BxDBConnectionParams session, ProductTreeOperationSuppliersObjectList suppliers)
        {
            using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tx = StartSBODITransaction(dal, session, false))
                {
                    try
                    {

                        foreach (ProductTreeOperationSuppliersObjectRow opSupplier in suppliers)
                        {
                            //Hack for asp webpages
                            opSupplier.Code = opSupplier.Name = BxPPS_BLLModulesManager.Get(session).GetSequenceService().GetNextNumber();
                        }

                        var opSuppliersDT = BxPPSDataSet.Me.NewProductTreeOperationSuppliersDataTable();
                        // The update takes a data table, so the object list is copied into one
                        // with all its properties before the write.
                        suppliers.SaveToDataTableWithAllProperties(opSuppliersDT);
                        tx.UpdateUserTable(opSuppliersDT);
                        BxPPSDataSet.ClearDisposeNullDataTable(opSuppliersDT);
                        tx.Commit();
                    }
                    catch (Exception ex)
                    {
                        if (tx.InTransaction) tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Non-outsourced shortcut: forwards with isOutsourced false and an in-house quantity of 0.
        /// </summary>
        public virtual void ProductTreesCreateOrAppendProductionBoM(BxDBConnectionParams session, string itemCode, decimal qty, ProductTrees_LinesDataTable bomRows, BxUnitConversionModule unitConverter)
        {
            ProductTreesCreateOrAppendProductionBoM(session, itemCode, qty, bomRows, false, 0.0m, unitConverter);
        }

        /// <summary>
        /// Opens a read-only ADO.NET transaction for the item and operation lookups and an SBO DI
        /// transaction for the BoM writes, nested in that order. Only the SBO DI transaction is
        /// committed or rolled back here; the ADO.NET one is just disposed by its using block.
        /// </summary>
        public virtual void ProductTreesCreateOrAppendProductionBoM(BxDBConnectionParams session, string itemCode, decimal qty, ProductTrees_LinesDataTable bomRows, bool isOutsourced, decimal inHouseQuantity, BxUnitConversionModule unitConverter)
        {
            using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var adoTx = StartADONETReadOnlyTransaction(dal, session))
                {
                    using (var tx = StartSBODITransaction(dal, session, false))
                    {
                        try
                        {
                            this.ProductTreesCreateOrAppendProductionBoM_Pr(dal, adoTx, tx, itemCode, qty, bomRows, isOutsourced, inHouseQuantity, unitConverter);
                            tx.Commit();
                        }
                        catch (Exception x) { tx.Rollback(); throw new Exception(x.Message, x); }
                    }
                }
            }
        }

        #endregion ProductTreesOperation

        #region ProductTreesLines

        /// <summary>
        /// Read-only transaction wrapper that returns the single BoM line whose BxID equals
        /// objEntry.
        /// </summary>
        public virtual ProductTrees_LinesObjectRow ProductTreesLineGetByObjEntry(BxDBConnectionParams session, string objEntry)
        {
            using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        var selectResult = ProductTreesLineGetByObjEntryInner(objEntry, dal, tx);
                        tx.Commit();
                        return selectResult;
                    }
                    catch (Exception x) { tx.Rollback(); throw new Exception(x.Message, x); }
                }
            }
        }

        /// <summary>
        /// Matches on BxID, the value assigned from the sequence service when the line was created.
        /// The clause is the column name, " = ", and the ToSQLString rendering of objEntry.
        /// </summary>
        private ProductTrees_LinesObjectRow ProductTreesLineGetByObjEntryInner(string objEntry, BxPPSDALModule dal, BxIADONETTransaction tx)
        {
            var clause = BxPPSDataSet.Me.ProductTrees_Lines.BxIDColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(objEntry);
            var selectResult = dal.ProductTreesLineGet(tx, clause);
            return selectResult;
        }

        /// <summary>
        /// Fetches many BoM lines by BxID in a single query, using one IN clause built from
        /// objEntries.
        /// </summary>
        private ProductTrees_LinesObjectList ProductTreesLineGetByObjEntriesInner(List<string> objEntries, BxPPSDALModule dal, BxIDALTransaction tx)
        {
            var clause = BxCoreUtility.ClauseIN<string>(BxPPSDataSet.Me.ProductTrees_Lines.BxIDColumn, objEntries);
            var selectResult = dal.ProductTreesLinesQuery(tx, clause);
            return selectResult;
        }
        #endregion ProductTreesLines
    }
}
