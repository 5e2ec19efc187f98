/*
 * Runs read-only queries for production order operations, their suppliers and production orders.
 * Most public methods that take a session follow one pattern: get a DAL module for the session,
 * open a read-only ADO.NET transaction, run the query, commit and return. On an exception they
 * roll back and throw a new Exception with the same message, keeping the original as the inner
 * exception. The InsideTransaction and Inner methods do the actual work against a DAL and
 * transaction the caller passes in, so several lookups can share one transaction. An operation's
 * code is the BxID of the production order line it belongs to, as the scanned-code and
 * by-production-orders lookups show.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BxLibCore;
using BxPPSDALModules;
using BxDALInterfaces;
using BxDALforADONET;
using BxPPSDataSets;
using static BxPPSDataSets.DataObjects.BxPPSDataObjectSet;

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {
        #region ProductionOrderOperationSuppliers

        /// <summary>
        /// Returns the supplier rows matching filterText, each with its business partner name
        /// filled in where one exists. It uses one extra query for all partners rather than one
        /// query per row.
        /// </summary>
        public virtual ProductionOrderOperationSuppliersObjectList ProdOrderOperationSuppliersQuery(BxDBConnectionParams session, string filterText)
        {
            // The DAL module and the transaction are both disposed when the using blocks end,
            // after the commit or after the rollback.
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
            {
                try
                {
                    // filterText is passed straight to the DAL as its filter; the null second
                    // argument is passed as given.
                    var list = dalModule.ProdOrderOperationSuppliersQuery(tx, filterText, null);

                    // Builds a distinct list of non-empty supplier codes, so the IN clause below
                    // names each partner once. For example, codes "A", "A" and an empty code give
                    // the list ["A"].
                    List<string> supplierCodes = new List<string>();

                    foreach(ProductionOrderOperationSuppliersObjectRow supplierRow in list)
                    {
                        if(!BxCoreUtility.IsEmpty(supplierRow.SupplierCode) && supplierCodes.Contains(supplierRow.SupplierCode) == false)
                            supplierCodes.Add(supplierRow.SupplierCode);
                    }

                    // When every row has an empty supplier code, the partner query is skipped and
                    // the rows are returned without names.
                    if(supplierCodes.Count > 0)
                    {
                        // Loads all business partners whose CardCode is one of the collected
                        // codes, in a single query inside the same transaction.
                        var suppliersRows = dalModule.BusinessPartnersQuery(tx, BxCoreUtility.ClauseIN(BxPPSDataSet.Me.BusinessPartners.CardCodeColumn, supplierCodes), null);

                        // The partner rows are indexed by CardCodeSBO using the library's shared
                        // dictionary comparer, so that each supplier row is matched by lookup
                        // rather than by scanning the partner list.
                        BxDictionary<string, BxPPSDataSet.BusinessPartnersRow> suppliersDictionary = new BxDictionary<string,BxPPSDataSet.BusinessPartnersRow>(BxCoreUtility.DictionaryEqualityComparer);

                        foreach(BxPPSDataSet.BusinessPartnersRow supplierRow in suppliersRows)
                        {
                            // If two partner rows share a CardCodeSBO, the first one is kept and
                            // the later one is ignored.
                            if(!suppliersDictionary.ContainsKey(supplierRow.CardCodeSBO))
                                suppliersDictionary.Add(supplierRow.CardCodeSBO, supplierRow);
                        }

                        // Supplier rows whose code has no matching partner keep whatever
                        // SupplierNameTrans they already had.
                        foreach(ProductionOrderOperationSuppliersObjectRow supplierRow in list)
                        {
                            BxPPSDataSet.BusinessPartnersRow suppliersRow;
                            if(suppliersDictionary.TryGetValue(supplierRow.SupplierCode, out suppliersRow)) supplierRow.SupplierNameTrans = suppliersRow.CardNameSBO;
                        }
                    }

                    // The transaction is only read from, but it is still committed before the
                    // result is returned.
                    tx.Commit();

                    return list;
                }
                catch(Exception ex)
                {
                    tx.Rollback();
                    // The original exception is kept as the inner exception, so callers still have
                    // its stack trace.
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Looks up the single supplier row for one operation (objEntry) and one supplier code. It
        /// returns whatever ProdOrderOperationSupplierQuery returns for that filter.
        /// </summary>
        public virtual ProductionOrderOperationSuppliersObjectRow ProdOrderOperationSupplierGetByObjEntryAndSupplierCode(BxDBConnectionParams session, string objEntry, string supplierCode)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
            {
                try
                {
                    // Both values go through ToSQLString before they are joined into the WHERE
                    // text. objEntry is matched against the ProductionOrderOperationID column.
                    string where = BxPPSDataSet.Me.ProductionOrderOperationSuppliers.ProductionOrderOperationIDColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(objEntry) + " AND " + BxPPSDataSet.Me.ProductionOrderOperationSuppliers.SupplierCodeColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(supplierCode);
                    ProductionOrderOperationSuppliersObjectRow result = dalModule.ProdOrderOperationSupplierQuery(tx, where, null);

                    tx.Commit();
                    return result;
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        #endregion ProductionOrderOperationSuppliers

        #region ProductionOrderOperation

        /// <summary>
        /// Shortcut overload: loads neither requirements, suppliers nor cost amounts.
        /// </summary>
        public virtual ProductionOrderOperationObjectList ProdOrderOperationsQueryByCodes(BxDBConnectionParams session, List<string> codes)
        {
            return ProdOrderOperationsQueryByCodes(session, codes, false);
        }

        /// <summary>
        /// Shortcut overload: never loads cost amounts.
        /// </summary>
        public virtual ProductionOrderOperationObjectList ProdOrderOperationsQueryByCodes(BxDBConnectionParams session, List<string> codes, bool loadRequirementsAndSuppliers)
        {
            return ProdOrderOperationsQueryByCodes(session, codes, loadRequirementsAndSuppliers, false);
        }

        /// <summary>
        /// Wraps ProdOrderOperationsQueryByCodesInsideTransaction in its own read-only transaction.
        /// All the child lookups for every operation run inside that one transaction.
        /// </summary>
        public virtual ProductionOrderOperationObjectList ProdOrderOperationsQueryByCodes(BxDBConnectionParams session, List<string> codes, bool loadRequirementsAndSuppliers, bool loadCostAmounts)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
            {
                try
                {
                    ProductionOrderOperationObjectList result = ProdOrderOperationsQueryByCodesInsideTransaction(dalModule, tx, codes, loadRequirementsAndSuppliers, loadCostAmounts);
                    tx.Commit();
                    return result;
                }
                catch (Exception e)
                {
                    tx.Rollback();
                    throw new Exception(e.Message, e);
                }
            }
        }

        /// <summary>
        /// Función que obtiene OperacionesProducciónOrden por los códigos suministrados junto con las entidades relacionadas, desde dentro de una transacción SQL existente
        /// </summary>
        /// <param name="dal">Dal para operaciones que requiere diferentes queries</param>
        /// <param name="tx">Transacción actual</param>
        /// <param name="codes">Códigos de operaciones a obtener</param>        
        /// <param name="loadRequirementsAndSuppliers">Indica si se deben cargar los ResourceRequirements y Suppliers de las operaciones</param>
        /// <param name="loadCostAmounts">Indica si se deben cargar los CostAmounts de las operaciones</param>
        /// <returns>Operaciones</returns>
        public ProductionOrderOperationObjectList ProdOrderOperationsQueryByCodesInsideTransaction(BxPPSDALModule dal, BxIDALTransaction tx, List<string> codes, bool loadRequirementsAndSuppliers, bool loadCostAmounts)
        {
            // A null or empty code list returns an empty list without touching the database, so
            // the IN clause is never built from zero values.
            if(codes == null || codes.Count == 0)
                return new ProductionOrderOperationObjectList();

            string where = ClauseIN(BxPPSDataSet.Me.ProductionOrderOperation.CodeColumn, codes);

            // Queries the operation table directly through the transaction rather than through a
            // DAL method, then converts the data table into object rows with all their properties.
            BxPPSDataSet.ProductionOrderOperationDataTable inlineDataTable = tx.QueryDataTable<BxPPSDataSet.ProductionOrderOperationDataTable>(where, null);

            var list = new ProductionOrderOperationObjectList();
            list.LoadFromDataTableWithAllProperties(inlineDataTable);

            // Each requested child set costs one query per operation. For example, 10 codes with
            // both flags set run 1 + 10×2 + 10 = 31 queries. Unlike the single-code lookup, this
            // does not fill MainProductNameTrans or Parameters, and does not copy production order
            // numbers onto the children.
            foreach (ProductionOrderOperationObjectRow objectRow in list)
            {
                if (loadRequirementsAndSuppliers)
                {
                    objectRow.ResourceRequirements = ProdOrderOperationResourceRequirementsQueryByObjEntryInsideTransaction(dal, tx, objectRow.Code);
                    objectRow.Suppliers = ProdOrderOperationSuppliersQueryByObjEntryInsideTransaction(dal, tx, objectRow.Code);
                }
                if (loadCostAmounts)
                {
                    // Cost amounts are fetched by parent type ProdOrderOperation and the
                    // operation's code.
                    objectRow.CostAmounts = MaCCCostAmountQueryInsideTransaction(dal, tx, BxPPSDataSet.MaCCCostAmountRow.ParentEnum.ProdOrderOperation, objectRow.Code);                    
                }
            }

            return list;
        }

        /// <summary>
        /// Resolves a scanned "docEntry-lineNumber" code to the operation on that production order
        /// line, loading its requirements, suppliers and parameters. It returns null when the code
        /// does not split into exactly two parts or when no such line exists.
        /// </summary>
        public virtual ProductionOrderOperationObjectRow ProdOrderOperationGetByScannedCode(BxDBConnectionParams session, string scannedCode)
        {
            ProductionOrderOperationObjectRow result = null;
            // scannedCode must not be null, or Split throws before any checks. For example,
            // "150-3" gives ["150", "3"], while "150" or "150-3-1" give another length, so null is
            // returned without opening a transaction.
            string[] sCode = scannedCode.Split('-');
            if (sCode.Length == 2) {
                using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
                using(BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        // Both parts are parsed with BxCoreUtility.IntParse, and the results are
                        // used as the line's DocEntry and LineNumberSBO.
                        var docEntry = BxCoreUtility.IntParse(sCode[0]);
                        var lineNumber = BxCoreUtility.IntParse(sCode[1]);

                        string prodOrderLineWhere = ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.DocEntryColumn, docEntry) + " AND "
                            + ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.LineNumberSBOColumn, lineNumber);
                        // At most one production order line is expected for a DocEntry and line
                        // number pair.
                        var prodOrderLine = dalModule.ProdOrderLineQuery(tx, prodOrderLineWhere, null);
                        if (prodOrderLine != null) {
                            // The line's BxID is used as the operation code. This is where the
                            // one-to-one link between an operation and its production order line
                            // is relied on.
                            result = ProdOrderOperationGetByCodeInsideTransaction(dalModule, tx, prodOrderLine.BxID, true);
                        }

                        tx.Commit();
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Shortcut overload: loads neither requirements, suppliers nor cost amounts.
        /// </summary>
        public virtual ProductionOrderOperationObjectRow ProdOrderOperationGetByCode(BxDBConnectionParams session, string code)
        {
            return ProdOrderOperationGetByCode(session, code, false);
        }

        /// <summary>
        /// Loads one operation by code inside the caller's transaction. It always fills the main
        /// product's name. Only when asked does it also load requirements, suppliers and
        /// parameters, stamping each child with the operation's production order identifiers.
        /// </summary>
        private ProductionOrderOperationObjectRow ProdOrderOperationGetByCodeInsideTransaction(BxPPSDALModule dal, BxIADONETTransaction tx, string code, bool loadRequirementsAndSuppliers)
        {
            string where = ClauseEQ(BxPPSDataSet.Me.ProductionOrderOperation.CodeColumn, code);
            ProductionOrderOperationObjectRow result = dal.ProdOrderOperationQuery(tx, where, null);

            if (result != null)
            {
                // MainProductNameTrans is filled from the item master using MainProductCode,
                // within the same transaction.
                result.MainProductNameTrans = ItemGetNameByItemCode_InTX(tx, result.MainProductCode, true);

                if (loadRequirementsAndSuppliers)
                {
                    result.ResourceRequirements = ProdOrderOperationResourceRequirementsQueryByObjEntryInsideTransaction(dal, tx, result.Code);
                    // Each resource requirement gets the parent operation's production order
                    // DocEntry, line and DocNum, so it can be shown or used without going back to
                    // its operation.
                    foreach (ProductionOrderOperationResourceRequirementsObjectRow resReq in result.ResourceRequirements)
                    {
                        resReq.ProductionOrderDocEntry = result.ProductionOrderDocEntry;
                        resReq.ProductionOrderDocLine = result.ProductionOrderDocLineTrans;
                        resReq.ProductionOrderDocNum = result.ProductionOrderDocNum;
                    }
                    // Suppliers are stamped with DocEntry and DocNum only; they receive no line
                    // number, unlike the requirements above.
                    result.Suppliers = ProdOrderOperationSuppliersQueryByObjEntryInsideTransaction(dal, tx, result.Code);
                    foreach (ProductionOrderOperationSuppliersObjectRow supplier in result.Suppliers)
                    {
                        supplier.ProductionOrderDocEntry = result.ProductionOrderDocEntry;
                        supplier.ProductionOrderDocNum = result.ProductionOrderDocNum;
                    }
                    // Parameters are loaded only on this single-operation path, and only when
                    // loadRequirementsAndSuppliers is true.
                    result.Parameters = ProdOrderOperationParametersQueryByObjEntryInsideTransaction(dal, tx, result.Code);
                }
            }

            return result;
        }

    /// <summary>
    /// Returns the operations belonging to the given production orders, using one transaction.
    /// </summary>
    public virtual ProductionOrderOperationObjectList ProdOrderOperationsGetByProductionOrders(BxDBConnectionParams session, ProductionOrdersObjectList prodOrders)
    {
        using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
        using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
        {
            try
            {
                ProductionOrderOperationObjectList result = ProdOrderOperationsGetByProductionOrdersInsideTransaction(dalModule, tx, prodOrders);
                tx.Commit();
                return result;
            }
            catch (Exception e)
            {
                tx.Rollback();
                throw new Exception(e.Message, e);
            }
        }
    }

        /// <summary>
        /// Función que obtiene las operaciones de un listado de órdenes de producción desde dentro de una transacción
        /// </summary>
        /// <param name="dal">Dal para operaciones que requiere diferentes queries</param>
        /// <param name="tx">Transacción actual</param>
        /// <param name="prodOrders">lista de órdenes de producción a consultar</param>
        /// <returns>Operaciones de las órdenes de producción indicadas</returns>
        private ProductionOrderOperationObjectList ProdOrderOperationsGetByProductionOrdersInsideTransaction(BxPPSDALModule dal, BxIADONETTransaction tx, ProductionOrdersObjectList prodOrders)
        {
            // Each production order in prodOrders needs its ProductionOrders_Lines list filled,
            // because operation codes are taken from those lines.
            List<string> codes = new List<string>();
            foreach (ProductionOrdersObjectRow prodOrder in prodOrders)
            {
                foreach (ProductionOrders_LinesObjectRow prodOrderLine in prodOrder.ProductionOrders_Lines)
                {
                    // Only lines of row type Operario have an operation. Their BxID is the
                    // operation code.
                    if (prodOrderLine.RowType == BxPPSDataSet.VVBOMRowTypeEnum.Operario)
                    {
                        codes.Add(prodOrderLine.BxID);
                    }
                }
            }
            // When no Operario lines exist, an empty list is returned without a query. If the same
            // line appears twice, its code is added twice to the IN clause.
            if (codes.Count > 0)
            {
                // The operations are loaded through the DAL query, so no child collections are
                // filled here.
                string where = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ProductionOrderOperation.CodeColumn, codes);
                ProductionOrderOperationObjectList list = dal.ProdOrderOperationsQuery(tx, where, null);
                return list;
            }
            return new ProductionOrderOperationObjectList();
        }

        /// <summary>
        /// Shortcut overload: never loads cost amounts.
        /// </summary>
        public virtual ProductionOrderOperationObjectRow ProdOrderOperationGetByCode(BxDBConnectionParams session, string code, bool loadRequirementsAndSuppliers)
        {
            return ProdOrderOperationGetByCode(session, code, loadRequirementsAndSuppliers, false);
        }

        /// <summary>
        /// Wraps ProdOrderOperationGetByCodeInner in its own read-only transaction. It returns null
        /// when no operation has that code.
        /// </summary>
        public virtual ProductionOrderOperationObjectRow ProdOrderOperationGetByCode(BxDBConnectionParams session, string code, bool loadRequirementsAndSuppliers, bool loadCostAmounts)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
            {
                try
                {
                    ProductionOrderOperationObjectRow result = ProdOrderOperationGetByCodeInner(code, loadRequirementsAndSuppliers, loadCostAmounts, dalModule, tx);
                    tx.Commit();
                    return result;
                }
                catch (Exception e)
                {
                    tx.Rollback();
                    throw new Exception(e.Message, e);
                }
            }
        }

        /// <summary>
        /// Función inner de ProdOrderOperationGetByCode
        /// </summary>
        /// <param name="code">Código de la operación a obtener</param>
        /// <param name="loadRequirementsAndSuppliers">Indica si se deben cargar los ResourceRequirements y Suppliers de la operación</param>
        /// <param name="loadCostAmounts">Indica si se deben cargar los CostAmounts de la operación</param>
        /// <param name="dal">Dal para operaciones que requiere diferentes queries</param>
        /// <param name="tx">Transacción actual</param>
        /// <returns>Operación</returns>
        public ProductionOrderOperationObjectRow ProdOrderOperationGetByCodeInner(string code, bool loadRequirementsAndSuppliers, bool loadCostAmounts, BxPPSDALModule dal, BxIADONETTransaction tx)
        {
            // Cost amounts are loaded after the main lookup and only when an operation was found,
            // so a missing code returns null instead of failing.
            ProductionOrderOperationObjectRow result = ProdOrderOperationGetByCodeInsideTransaction(dal, tx, code, loadRequirementsAndSuppliers);
            if (result != null && loadCostAmounts)
            {
                result.CostAmounts = MaCCCostAmountQueryInsideTransaction(dal, tx, BxPPSDataSet.MaCCCostAmountRow.ParentEnum.ProdOrderOperation, result.Code);
            }
            return result;
        }

        /// <summary>
        /// Fills ResourceRequirements and Suppliers on the given row only when they are still null.
        /// Collections that are already loaded, even empty ones, are left as they are. The same row
        /// instance is returned.
        /// </summary>
        public virtual ProductionOrderOperationObjectRow ProdOrderOperationLoadResReqAndSuppliersIfMissing(BxDBConnectionParams session, ProductionOrderOperationObjectRow prodOrderOp)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
            {
                try
                {
                    // These lookups are made through the session-based methods, and the
                    // transaction opened here is not passed to them.
                    if (prodOrderOp.ResourceRequirements == null)
                    {
                        prodOrderOp.ResourceRequirements = ProdOrderOperationResourceRequirementsQueryByObjEntry(session, prodOrderOp.Code);
                    }
                    if (prodOrderOp.Suppliers == null)
                    {
                        prodOrderOp.Suppliers = ProdOrderOperationSuppliersQueryByObjEntry(session, prodOrderOp.Code);
                    }

                    tx.Commit();
                    return prodOrderOp;
                }
                catch (Exception e)
                {
                    tx.Rollback();
                    throw new Exception(e.Message, e);
                }
            }
        }

        #endregion

        #region ProductionOrders

        /// <summary>
        /// Returns the project code that the DAL reports for the production order with this
        /// DocEntry.
        /// </summary>
        public virtual string ProdOrderProjectCode(BxDBConnectionParams session, int docEntry)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
            {
                try
                {
                    string result = dalModule.ProdOrderProjectCode(tx, docEntry);

                    tx.Commit();
                    return result;
                }
                catch (Exception e)
                {
                    tx.Rollback();
                    throw new Exception(e.Message, e);
                }
            }
        }

        /// <summary>
        /// Looks up one production order by DocEntry in its own read-only transaction. Lines are
        /// not loaded.
        /// </summary>
        public virtual ProductionOrdersObjectRow ProdOrderGetByDocEntry(BxDBConnectionParams session, int docEntry)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
            {
                try
                {
                    ProductionOrdersObjectRow result = ProdOrderGetByDocEntryInner(dalModule, tx, docEntry);
                    tx.Commit();
                    return result;
                }
                catch (Exception e)
                {
                    tx.Rollback();
                    throw new Exception(e.Message, e);
                }
            }
        }

        /// <summary>
        /// Función inner para ProdOrderGetByDocEntry
        /// Obtiene la orden de producción indicada
        /// </summary>
        /// <param name="dal">Dal para operaciones que requiere diferentes queries</param>
        /// <param name="tx">Transacción actual</param>
        /// <param name="docEntry">DocEntry de la orden a obtener</param>
        /// <returns>Orden de producción</returns>
        public virtual ProductionOrdersObjectRow ProdOrderGetByDocEntryInner(BxPPSDALModule dal, BxIDALTransaction tx, int docEntry) {

            // The WHERE text compares the DocEntry column with the value formatted by ToSQLString.
            // For example, docEntry 42 gives "DocEntry = " followed by the formatted 42.
            string where = BxPPSDataSet.Me.ProductionOrders.DocEntryColumn.ColumnName + " = "
                  + BxCoreUtility.ToSQLString(docEntry);

            ProductionOrdersObjectRow result = dal.ProdOrderQuery(tx, where, null);
            return result;
        }

        /// <summary>
        /// Same as the DocEntry lookup, but it matches the DocNum column.
        /// </summary>
        public virtual ProductionOrdersObjectRow ProdOrderGetByDocNum(BxDBConnectionParams session, int docNum)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
            {
                try
                {
                    string where = BxPPSDataSet.Me.ProductionOrders.DocNumColumn.ColumnName + " = "
                        + BxCoreUtility.ToSQLString(docNum);
                    ProductionOrdersObjectRow result = dalModule.ProdOrderQuery(tx, where, null);
                    tx.Commit();
                    return result;
                }
                catch (Exception e)
                {
                    tx.Rollback();
                    throw new Exception(e.Message, e);
                }
            }
        }

        /// <summary>
        /// Función que obtiene un listado de OrdenesProducción entre dos series y números de documento
        /// </summary>
        /// <param name="docNumFrom">Número de documento desde</param>
        /// <param name="seriesFrom">Serie desde</param>
        /// <param name="docNumTo">Número de documento hasta</param>
        /// <param name="seriesTo">Serie hasta</param>
        /// <param name="session">Session para transacción a la base de datos</param>
        /// <returns>ProductionOrdersObjectList</returns>
        public virtual ProductionOrdersObjectList ProdOrdersGetByDocNumAndSeries(BxDBConnectionParams session, int docNumFrom, int seriesFrom, int docNumTo, int seriesTo)
        {
            // The transaction is committed by ProdOrdersGetByDocNumAndSeriesInner, not here. This
            // method only rolls back when an exception is thrown.
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
            {
                try
                {
                    ProductionOrdersObjectList result = ProdOrdersGetByDocNumAndSeriesInner(docNumFrom, seriesFrom, docNumTo, seriesTo, dalModule, tx);
                    return result;
                }
                catch (Exception e)
                {
                    tx.Rollback();
                    throw new Exception(e.Message, e);
                }
            }
        }

        /// <summary>
        /// Función inner de ProdOrderGetByDocNumAndSeries
        /// Obtiene OrdenesProducción entre dos números de documento y series
        /// </summary>
        /// <param name="docNumFrom">Número de documento desde</param>
        /// <param name="seriesFrom">Serie desde</param>
        /// <param name="docNumTo">Número de documento hasta</param>
        /// <param name="seriesTo">Serie hasta</param>
        /// <param name="dal">Dal para operaciones de base de datos</param>
        /// <param name="tx">Transacción</param>
        /// <returns>Listado de ordenes de producción</returns>
        public virtual ProductionOrdersObjectList ProdOrdersGetByDocNumAndSeriesInner(int docNumFrom, int seriesFrom, int docNumTo, int seriesTo, BxPPSDALModule dal, BxIADONETTransaction tx)
        {
            // Builds an AND-joined filter from up to four bounds. The separator is added only when
            // earlier text exists, so the filter never starts with AND.
            string where = "";

            // A bound that BxCoreUtility.IsEmpty treats as empty is left out of the filter
            // entirely.
            if (!BxCoreUtility.IsEmpty(docNumFrom))
            {
                if (where != "") where += " AND ";
                where += BxCoreUtility.ClauseGE(BxPPSDataSet.Me.ProductionOrders.DocumentNumberSBOColumn, docNumFrom);
            }
            // The document number and the series are bounded separately, not as one combined
            // (series, number) position. For example, numbers 100 to 200 with series 5 to 6 match
            // any order in series 5 or 6 numbered 100 to 200.
            if (!BxCoreUtility.IsEmpty(docNumTo))
            {
                if (where != "") where += " AND ";
                where += BxCoreUtility.ClauseLE(BxPPSDataSet.Me.ProductionOrders.DocumentNumberSBOColumn, docNumTo);
            }
            if (!BxCoreUtility.IsEmpty(seriesFrom))
            {
                if (where != "") where += " AND ";
                where += BxCoreUtility.ClauseGE(BxPPSDataSet.Me.ProductionOrders.SeriesSBOColumn, seriesFrom);
            }
            if (!BxCoreUtility.IsEmpty(seriesTo))
            {
                if (where != "") where += " AND ";
                where += BxCoreUtility.ClauseLE(BxPPSDataSet.Me.ProductionOrders.SeriesSBOColumn, seriesTo);
            }

            // When every bound is empty, null is passed as the filter instead of an empty string.
            if (where == "") where = null;
            ProductionOrdersObjectList list = dal.ProdOrderQueryTable(tx, where, null);

            // This method commits the transaction it was given, so the caller must not use that
            // transaction for further work.
            tx.Commit();
            return list;
        }

        /// <summary>
        /// Finds one production order by document number. The series is added to the filter only
        /// when it is not empty by BxCoreUtility.IsEmpty, so that case matches on number alone.
        /// </summary>
        public virtual ProductionOrdersObjectRow ProdOrderGetByDocNumAndSeries(BxDBConnectionParams session, int docNum, int series)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
            {
                try
                {
                    string where = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders.DocumentNumberSBOColumn, docNum);
                    if (!BxCoreUtility.IsEmpty(series)) where += " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders.SeriesSBOColumn, series);

                    ProductionOrdersObjectRow result = dalModule.ProdOrderQuery(tx, where, null);
                    tx.Commit();
                    return result;
                }
                catch (Exception e)
                {
                    tx.Rollback();
                    throw new Exception(e.Message, e);
                }
            }
        }

        /// <summary>
        /// Shortcut overload: resources are not loaded for the lines.
        /// </summary>
        public virtual ProductionOrdersObjectRow ProdOrderGetByDocEntryWithProdOrderLine(BxDBConnectionParams session, int docEntry)
        {
            return ProdOrderGetByDocEntryWithProdOrderLine(session, docEntry, false);
        }

        public virtual ProductionOrdersObjectRow ProdOrderGetByDocEntryWithProdOrderLine(BxDBConnectionParams session, int docEntry, bool withResources)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
            {
                try
                {
                    ProductionOrdersObjectRow result = ProdOrderGetByDocEntryWithProdOrderLineInner(dalModule, tx, docEntry, withResources);
                    tx.Commit();
                    return result;
                }
                catch (Exception e)
                {
                    tx.Rollback();
                    throw new Exception(e.Message, e);
                }
            }
        }

        /// <summary>
        /// Función inner para ProdOrderGetByDocEntryWithProdOrderLine
        /// Obtiene la orden de producción indicada con sus ProductionOrders_Lines rellenadas
        /// </summary>
        /// <param name="dal">Dal para operaciones que requiere diferentes queries</param>
        /// <param name="tx">Transacción actual</param>
        /// <param name="docEntry">DocEntry de la orden a obtener</param>
        /// <param name="withResources">Indica si se deben obtener los recursos requeridos</param>
        /// <returns>Orden de producción</returns>
        public virtual ProductionOrdersObjectRow ProdOrderGetByDocEntryWithProdOrderLineInner(BxPPSDALModule dal, BxIDALTransaction tx, int docEntry, bool withResources)
        {
            // Reuses the plain DocEntry lookup. The lines are then fetched by the order's
            // AbsoluteEntrySBO, not by the docEntry argument.
            ProductionOrdersObjectRow result = ProdOrderGetByDocEntryInner(dal, tx, docEntry);

            if (result != null)
            {
                // withResources is passed through so that the line query decides whether required
                // resources are loaded.
                var prodOrderLines = ProdOrderLinesQueryByDocEntryInner(dal, tx, result.AbsoluteEntrySBO, null, true, withResources);
                // Any existing ProductionOrders_Lines list is replaced by a new list holding the
                // queried lines in the order they were returned.
                result.ProductionOrders_Lines = new List<ProductionOrders_LinesObjectRow>();
                foreach (ProductionOrders_LinesObjectRow prodOrderLine in prodOrderLines)
                {
                    result.ProductionOrders_Lines.Add(prodOrderLine);
                }
            }
            return result;
        }

        /// <summary>
        /// Same as the DocEntry variant, but it finds the order by document number through
        /// ProdOrderGetByDocNumWithProdOrderLineInner.
        /// </summary>
        public virtual ProductionOrdersObjectRow ProdOrderGetByDocNumWithProdOrderLine(BxDBConnectionParams session, int docNum)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
            {
                try
                {
                    ProductionOrdersObjectRow result = ProdOrderGetByDocNumWithProdOrderLineInner(dalModule, tx, docNum);
                    tx.Commit();
                    return result;
                }
                catch (Exception e)
                {
                    tx.Rollback();
                    throw new Exception(e.Message, e);
                }
            }
        }

        #endregion ProductionOrders
    }
}
