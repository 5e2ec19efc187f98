/*
 * Reads the customer linked to a vendor, warehouse stock for items, whether an item can be
 * removed, and product trees. Most session methods use the same pattern: get the DAL module for
 * the session, open a read-only ADO.NET transaction, call the DAL, commit, and on failure roll
 * back and rethrow with the same message. The removability check instead runs in an SBO DI
 * transaction that is always rolled back, so nothing it does is kept. The product tree lookups are
 * a chain of overloads. They end in one method that defaults the DAL to null and cost loading to
 * true.
 */
using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxPPSDataSets;
using BxPPSDALModules;
using BxPPS_DAL;
using BxLibCore;
using static BxPPSDataSets.DataObjects.BxPPSDataObjectSet;

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {


        #region Vendors


        public virtual string SupplierGetLinkedCustomerForVendor(BxDBConnectionParams session, string vendorCode)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                try
                {
                    // The DAL does the lookup. This layer only adds the transaction and the error
                    // wrapping.
                    string customerCode = dal.SupplierGetLinkedCustomerForVendor(tx, vendorCode);
                    tx.Commit();
                    return customerCode;
                }
                catch (Exception e)
                {
                    tx.Rollback();
                    throw new Exception(e.Message, e);
                }
        }


        #endregion



        #region  ItemWarehouseInfos

        public virtual List<string> ItemWarehouseInfosGetWithStockByWarehouseCodeAndItemCodes(BxDBConnectionParams session, 
                                                                                            string warehouseCode, List<string> itemCodes)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                try
                {
                    List<string> res = new List<string>();
                    // An empty list skips the query, so the result is an empty list and no IN
                    // clause is built from zero codes.
                    if (itemCodes == null || itemCodes.Count > 0)
                    {
                        // Selects item codes from OITW, named literally, that are in the given
                        // warehouse, are in the code list, and have InStock greater than zero.
                        // Only codes with positive stock come back.
                        string sqlCmd = "SELECT " + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ItemWarehouseInfo.ItemCodeSBOColumn) + " FROM OITW WHERE "
                            + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ItemWarehouseInfo.WhsCodeColumn, warehouseCode)
                            + " AND " + BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ItemWarehouseInfo.ItemCodeSBOColumn, itemCodes)
                            + " AND " + BxCoreUtility.ClauseGT(BxPPSDataSet.Me.ItemWarehouseInfo.InStockSBOColumn, 0m);

                        using (TxISQLRecordset rs = tx.GetRecordset(sqlCmd))
                        {
                            // Reads one item code per row until the end of the recordset. Order
                            // follows the database, since no ORDER BY is given.
                            while (!rs.EoF)
                            {
                                string itemCode = rs.GetFieldString(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ItemWarehouseInfo.ItemCodeSBOColumn));

                                res.Add(itemCode);
                                rs.MoveNext();
                            }
                        }
                    }
                    tx.Commit();
                    return res;
                }
                catch (Exception e)
                {
                    tx.Rollback();
                    throw new Exception(e.Message, e);
                }
        }

        /// <summary>
        /// Stock of one item in one warehouse, as the DAL computes it.
        /// </summary>
        public virtual decimal ItemWarehouseInfoGetInStockQuantityByItemCodeAndWarehouseCode(BxDBConnectionParams session, string itemCode, string warehouseCode)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                try
                {
                    decimal ret = dal.ItemWarehouseInfoGetInStockQuantityByItemCodeAndWarehouseCode(tx, itemCode, warehouseCode);
                    tx.Commit();
                    return ret;
                }
                catch (Exception e)
                {
                    tx.Rollback();
                    throw new Exception(e.Message, e);
                }
        }

        /// <summary>
        /// Stock of one item without a warehouse, so how warehouses are combined is decided by the
        /// DAL.
        /// </summary>
        public virtual decimal ItemWarehouseInfoGetInStockQuantityByItemCode(BxDBConnectionParams session, string itemCode)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                try
                {
                    decimal ret = dal.ItemWarehouseInfoGetInStockQuantityByItemCode(tx, itemCode);
                    tx.Commit();
                    return ret;
                }
                catch (Exception e)
                {
                    tx.Rollback();
                    throw new Exception(e.Message, e);
                }
        }

        /// <summary>
        /// The DAL returns a dictionary of decimals for one item. The dictionary is passed through
        /// unchanged.
        /// </summary>
        public virtual Dictionary<string, decimal> ItemWarehouseInfoGetInStockQuantitiesByItemCode(BxDBConnectionParams session, string itemCode)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                try
                {
                    Dictionary<string, decimal> ret = dal.ItemWarehouseInfoGetInStockQuantitiesByItemCode(tx, itemCode);
                    tx.Commit();
                    return ret;
                }
                catch (Exception e)
                {
                    tx.Rollback();
                    throw new Exception(e.Message, e);
                }
        }
        #endregion

        #region Items


        public virtual bool ItemIsRemovable(BxDBConnectionParams session, string itemCode, out string errorMessage)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxISBODITransaction tx = StartSBODITransaction(dal, session, false))
                try
                {
                    // Removes the manufacturing operations first and then tries to remove the
                    // item, both in the same transaction, so ItemRemove runs after those removals.
                    // The result of ItemRemove and its error message become the answer.
                    dal.ManufacturingOperationRemoveSBO(tx, itemCode);
                    bool ret = dal.ItemRemove(tx, itemCode, out errorMessage);
                    // Rolls back on success too, undoing both removals, so the method only tests
                    // whether removal would work. InTransaction is checked first, because the DAL
                    // calls may already have ended the transaction.
                    if(tx.InTransaction) tx.Rollback();
                    return ret;
                }
                catch (Exception e)
                {
                    if (tx.InTransaction) tx.Rollback();
                    throw new Exception(e.Message, e);
                }
        }


        #endregion

        #region ProductTree


        public virtual ProductTreesObjectRow ProductTreeGetByProductCodeInsideTransaction(BxIDALTransaction tx,
            string productCode)
        {

            // Uses a null DAL module, and the next overload adds withCostAmounts = true.
            return ProductTreeGetByProductCodeInsideTransaction(null, tx, productCode);
        }


        public virtual ProductTreesObjectRow ProductTreeGetByProductCodeInsideTransaction(BxPPSDALModule dal, BxIDALTransaction tx,
            string productCode)
        {
            return ProductTreeGetByProductCodeInsideTransaction(dal, tx, productCode, true);
        }


        public virtual ProductTreesObjectRow ProductTreeGetByProductCodeInsideTransaction(BxIDALTransaction tx,
            string productCode, bool withCostAmounts)
        {

            // Uses a null DAL module but keeps the caller's choice about cost amounts.
            return ProductTreeGetByProductCodeInsideTransaction(null, tx, productCode, withCostAmounts);
        }


        public virtual ProductTreesObjectRow ProductTreeGetByProductCodeInsideTransaction(BxPPSDALModule dal, BxIDALTransaction tx,
            string productCode, bool withCostAmounts)
        {
            // Compares TreeCode to the product code, converted to a SQL literal by ToSQLString. It
            // uses the DataColumn name rather than DBColumnName.
            string filter = BxPPSDataSet.Me.ProductTrees.TreeCodeSBOColumn.ColumnName + " = " + BxCoreUtility.ToSQLString((object)productCode);
            BxPPSDataSet.ProductTreesDataTable table = tx.QueryDataTable<BxPPSDataSet.ProductTreesDataTable>(filter);
            ProductTreesObjectList piList = new ProductTreesObjectList();
            // The rows are copied into an object list, and the DataTable is then cleared and
            // disposed. From here on only piList is used.
            piList.LoadFromDataTableWithAllProperties(table);
            BxPPSDataSet.ClearDisposeNullDataTable(table);

            // Uses the non-short-circuit &, so both operands are evaluated. With bool operands the
            // result matches &&. Only the first tree gets cost amounts and the warehouse fallback.
            if (piList.Count > 0 & withCostAmounts)
            {
                // Cost amounts are read from the same transaction and keyed by the tree's
                // TreeCodeSBO, with ProductTree as the parent kind.
                piList[0].CostAmounts = MaCCCostAmountQueryInsideTransaction(tx, BxPPSDataSet.MaCCCostAmountRow.ParentEnum.ProductTree, piList[0].TreeCodeSBO);

                // When the tree has no target warehouse, the item's default warehouse is used
                // instead. If the item row is missing, the value stays empty.
                if (BxCoreUtility.IsEmpty(piList[0].ToWarehouseSBO))
                {
                    string sqlCommand2 = "SELECT " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.Items.DefaultWarehouseSBOColumn) + " FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.Items) 
                        + " WHERE " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.Items.ItemCodeSBOColumn, productCode);
                    using (TxISQLRecordset qry2 = tx.GetRecordset(sqlCommand2))
                    {
                        if (!qry2.EoF)
                        {
                            piList[0].ToWarehouseSBO = qry2.GetFieldString(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.Items.DefaultWarehouseSBOColumn));
                        }
                    }
                }
            }

            // Returns the first matching tree, or null when the code has no tree, so callers must
            // handle null.
            return (piList.Count > 0) ? piList[0] : null;
        }


        public virtual ProductTreesObjectList ProductTreesGetByProductCodes(BxDBConnectionParams session, List<string> productCodes)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                try
                {
                    // The inner query runs in this read-only transaction, and the list is returned
                    // after commit.
                    ProductTreesObjectList list = ProductTreesGetByProductCodesInner(productCodes, dal, tx);
                    tx.Commit();
                    return list;
                }
                catch (Exception e)
                {
                    tx.Rollback();
                    throw new Exception(e.Message, e);
                }
        }



        #endregion



    }
}
