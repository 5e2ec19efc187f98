/*
 * Reads production-planning data such as items, item categories, manufacturing operations, bills
 * of materials, holidays and shifts, and adds item categories through the DI API. Most public
 * methods follow one pattern: get the DAL module for the session, open a read-only ADO.NET
 * transaction, run the query, commit, and return the result. On any failure they roll back and
 * rethrow a new Exception with the same message, keeping the original as the inner exception. The
 * `_InTX` and `Inner` helpers run inside a transaction the caller already owns, and `BoMQuery`
 * builds an in-memory bill-of-materials graph from several full-table reads.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using BxDALInterfaces;
using BxPPSDALModules;
using BxPPS_DAL;
using BxLibCore;
using BxDALforADONET;
using BxPPSDataSets;
using BxDALforSBODIAPI;
using System.Data;
using BxPPSDataSets.DataObjects;
using SAPbobsCOM;

namespace TorveRex
{

    public partial class BxPPSBLLModule : BxBLLModule
    {
        /// <summary>
        /// Accepts a single identifier that starts with a letter or underscore and has optional
        /// square brackets around it. For example "U_Color" and "[ItemName]" match, while
        /// "ItemName, Price" or "1Col" do not. The value is concatenated into SQL, so only names
        /// that pass this check reach the SELECT list.
        /// </summary>
        private static readonly Regex PlainColumnNameRegex = new Regex(@"^\[?[A-Za-z_][A-Za-z0-9_]*\]?$");

        /// <summary>
        /// Returns false for null, so a null column name is rejected the same way a malformed one
        /// is.
        /// </summary>
        private static bool IsPlainColumnName(string columnName)
        {
            return columnName != null && PlainColumnNameRegex.IsMatch(columnName);
        }

        /// <summary>
        /// Runs inside the caller's ADO.NET transaction and returns the CategoryId of the row whose
        /// CatName equals name. It returns -1 when there is no row, or when the scalar is not an
        /// int, so callers must treat -1 as "not found" and not as an ID. The name is embedded in
        /// the SQL text through ToSQLString rather than passed as a parameter.
        /// </summary>
        protected int QueryCategoriesExists(BxIADONETTransaction adoTx, string name)
        {
            string q = "select CategoryId from OQCN where CatName = " + name.ToSQLString();
            
            BxSqlCommand cmd = new BxSqlCommand(q, adoTx);
            object o = cmd.ExecuteScalar();
            cmd.Dispose();

            if (o != null && o is int) {
                return (int)o;
            }
            else return -1;
        }

        /// <summary>
        /// Returns the ID of the category with this name and creates the category first when it
        /// does not exist. The ADO.NET transaction checks for the name and the DI API transaction
        /// adds it. The SBO commit has to happen before the second lookup, because that lookup
        /// re-reads the ID of the newly added row. If the name already exists, nothing is added and
        /// the existing ID is returned. If the row is still not found after the add, -1 is
        /// returned.
        /// </summary>
        public virtual int QueryCategoriesAdd(BxDBConnectionParams session, string name)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction adoTx = StartADONETReadOnlyTransaction(dal, session))
                {
                    using (BxISBODITransaction sboTx = StartSBODITransaction(dal, session, false))
                    {
                        try
                        {
                            int res = QueryCategoriesExists(adoTx, name);

                            if (res == -1) {
                                dal.QueryCategoriesAdd(sboTx, name);
                            }

                            sboTx.Commit();

                            if (res == -1) {
                                res = QueryCategoriesExists(adoTx, name);
                            }

                            adoTx.Commit();

                            return res;

                        }
                        catch (Exception ex)
                        {
                            // Both transactions are rolled back, ADO.NET first and then SBO. The
                            // error is rethrown as a plain Exception that carries the original one
                            // as its inner exception.
                            adoTx.Rollback();
                            sboTx.Rollback();
                            throw new Exception(ex.Message, ex);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Convenience overload that does not throw when the item has no operation and loads both
        /// requirements and parameters.
        /// </summary>
        public virtual BxPPSDataSet.ManufacturingOperationRow ManufacturingOperationGetByItemCode(BxDBConnectionParams session, string itemCode)
        {
            return ManufacturingOperationGetByItemCode(session, itemCode, false);
        }

        /// <summary>
        /// Forwards to the next overload with loadRequirements set to true.
        /// </summary>
        public virtual BxPPSDataSet.ManufacturingOperationRow ManufacturingOperationGetByItemCode(BxDBConnectionParams session, string itemCode, bool throwExceptionIfNotFound)
        {
            return ManufacturingOperationGetByItemCode(session, itemCode, throwExceptionIfNotFound, true);
        }

        /// <summary>
        /// Forwards to the full overload with loadParameters set to true.
        /// </summary>
        public virtual BxPPSDataSet.ManufacturingOperationRow ManufacturingOperationGetByItemCode(BxDBConnectionParams session, string itemCode, bool throwExceptionIfNotFound, bool loadRequirements)
        {
            return ManufacturingOperationGetByItemCode(session, itemCode, throwExceptionIfNotFound, loadRequirements, true);
        }


        /// <summary>
        /// Reads the manufacturing operation linked to the item code and can optionally attach its
        /// resource requirements and its parameters, all inside one read-only transaction. If the
        /// DAL returns null, both loaders skip, so the caller gets null without any further error.
        /// </summary>
        public virtual BxPPSDataSet.ManufacturingOperationRow ManufacturingOperationGetByItemCode(BxDBConnectionParams session, string itemCode, bool throwExceptionIfNotFound, bool loadRequirements, bool loadParameters)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        BxPPSDataSet.ManufacturingOperationRow res = dal.ManufacturingOperationGetByItemCode(tx, itemCode, throwExceptionIfNotFound);

                        if (loadRequirements) ManufacturingOperationLoadRequirements(dal, tx, res);

                        if (loadParameters) ManufacturingOperationLoadParameters(dal, tx, res);

                        tx.Commit();

                        return res;

                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Fills op.ResourceRequirements with every requirement row whose OperationCode matches the
        /// operation. A null operation is ignored.
        /// </summary>
        protected virtual void ManufacturingOperationLoadRequirements(BxPPSDALModule dal, BxIADONETTransaction tx, BxPPSDataSet.ManufacturingOperationRow op)
        {
            if (op != null)
            {
                // The equality clause is built from the dataset column definition, so the filter
                // follows whatever database column that definition maps to.
                string w = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.OperationResourceRequirements.OperationCodeColumn, op.OperationCode);                
                op.ResourceRequirements = dal.OperationResourceRequirementsQuery(tx, w, null);
                
            }
        }

        /// <summary>
        /// Fills op.Parameters with the operation's parameter rows, which are queried directly
        /// through the transaction rather than the DAL.
        /// </summary>
        protected virtual void ManufacturingOperationLoadParameters(BxPPSDALModule dal, BxIADONETTransaction tx, BxPPSDataSet.ManufacturingOperationRow op)
        {
            if (op != null)
            {
                string w = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ManufacturingOperationParameters.OperationCodeColumn, op.OperationCode);
                // Adds an IsDeleted = false condition, so soft-deleted parameters are left out of
                // the result.
                w += " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ManufacturingOperationParameters.IsDeletedColumn, false);
                op.Parameters = tx.QueryDataTable<BxPPSDataSet.ManufacturingOperationParametersDataTable>(w, null);
            }
        }

        /// <summary>
        /// Looks up one item in its own read-only transaction. It returns null when the code is not
        /// found and throws when more than one row matches.
        /// </summary>
        public BxPPSDataSet.ItemsRow ItemsGetByItemCode(BxDBConnectionParams session, string itemCode)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        BxPPSDataSet.ItemsRow item = ItemsGetByItemCode_InTX(tx, itemCode, false);                        
                        tx.Commit();
                        return item;

                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the value of one OITM column for one item, converted to a string by
        /// BxCoreUtility.ToString. When no item matches, the value passed to that conversion is
        /// null.
        /// </summary>
        public virtual string ItemsFieldValueGetByColumnNameAndItemCode(BxDBConnectionParams session, string columnName, string itemCode)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        // The check runs inside the try block, so an invalid name reaches the
                        // caller as a generic Exception that wraps this ArgumentException.
                        if (!IsPlainColumnName(columnName)) throw new ArgumentException("Invalid column name.", "columnName");

                        object value = null;
                        // The column name goes into the SQL text without quoting, which is why the
                        // regex check above must run first. The item code is embedded through
                        // ToSQLString.
                        string query = "SELECT " + columnName + " FROM OITM WHERE ItemCode = " + itemCode.ToSQLString();
                        using (TxISQLRecordset rs = tx.GetRecordset(query))
                        {
                            if (!rs.EoF)
                            {
                                // The field is read by the same name that was used in the SELECT,
                                // including any brackets the caller supplied.
                                value = rs.GetFieldValue(columnName);
                            }
                        }

                        tx.Commit();
                        return BxCoreUtility.ToString(value);

                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the chosen column's value for every OITM row, one string per row. Without an
        /// ORDER BY the database decides the order, and an empty table yields an empty array.
        /// </summary>
        public virtual string[] ItemsFieldsValuesGetByColumnNameAndItemCode(BxDBConnectionParams session, string columnName)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        if (!IsPlainColumnName(columnName)) throw new ArgumentException("Invalid column name.", "columnName");

                        List<string> values = new List<string>();
                        string query = "SELECT " + columnName + " FROM OITM";
                        using (TxISQLRecordset rs = tx.GetRecordset(query))
                        {
                            while (!rs.EoF)
                            {
                                values.Add(rs.GetFieldString(columnName));
                                rs.MoveNext();
                            }
                        }

                        tx.Commit();
                        return values.ToArray();

                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }




        /// <summary>
        /// Resolves a display caption for an item column. For a column the Items dataset knows, a
        /// "QryGroupN" name reads the group name from OITG, and any other column uses the dataset
        /// column caption. For an unknown column starting with "U_", it reads the user-field
        /// description from CUFD for table OITM. If no caption is found, the column name is used
        /// instead.
        /// </summary>
        public virtual string ItemsGetColumnDescription(BxDBConnectionParams session, string column)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        string caption = null;
                        if (BxPPSDataSet.Me.Items.Columns.Contains(column))
                        {
                            // Example: "QryGroup5" becomes "5" after the Replace, so the query
                            // uses ItmsTypCod = 5. A suffix that is not numeric makes int.Parse
                            // throw, and the catch below wraps that exception.
                            if (column.StartsWith("QryGroup"))
                            {
                                string sql = "SELECT ItmsGrpNam FROM OITG WHERE ItmsTypCod = " + int.Parse(column.Replace("QryGroup", "")).ToSQLString();
                                using (TxISQLRecordset rs = tx.GetRecordset(sql))
                                {
                                    if (!rs.EoF)
                                    {
                                        caption = rs.GetFieldString("ItmsGrpNam");
                                    }
                                }
                            }
                            else caption = BxPPSDataSet.Me.Items.Columns[column].Caption;
                        }
                        else
                        {
                            if (column.StartsWith("U_"))
                            {
                                // The "U_" prefix is removed because CUFD stores the alias without
                                // it. Example: "U_Color" is looked up as AliasID 'Color'.
                                column = column.Substring("U_".Length);
                                string sql = "SELECT Descr FROM CUFD WHERE TableID = 'OITM' AND AliasID = " + column.ToSQLString();
                                using (TxISQLRecordset rs = tx.GetRecordset(sql))
                                {
                                    if (!rs.EoF)
                                    {
                                        caption = rs.GetFieldString("Descr");
                                    }
                                }
                            }
                        }

                        // The fallback uses the current value of column. For a user field with no
                        // description, "U_Color" therefore comes back as "Color" and not with its
                        // prefix. Unknown columns without the prefix come back unchanged.
                        if (caption.IsEmpty()) caption = column;
                        tx.Commit();
                        return caption;

                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Runs inside the caller's open transaction and returns null when the item is not found.
        /// </summary>
        public BxPPSDataSet.ItemsRow ItemsGetByItemCodeInner(string itemCode, BxPPSDALModule dal, BxIADONETTransaction tx)
        {
            BxPPSDataSet.ItemsRow item = ItemsGetByItemCode_InTX(tx, itemCode, false);
            return item;
        }

        /// <summary>
        /// Works with any DAL transaction the caller owns and neither commits nor rolls it back. No
        /// match returns null or throws a localized "not found" error, depending on the flag. More
        /// than one match always throws, and exactly one match returns that row.
        /// </summary>
        public BxPPSDataSet.ItemsRow ItemsGetByItemCode_InTX(BxIDALTransaction tx, string itemCode, bool throwExceptionIfNotFound)
        {
            BxPPSDataSet.ItemsDataTable res = tx.QueryDataTable<BxPPSDataSet.ItemsDataTable>(ClauseEQ(BxPPSDataSet.Me.Items.ItemCodeSBOColumn, itemCode), null);
            if (res.Count == 0)
            {
                if (throwExceptionIfNotFound) throw new Exception(BxPPSLocalization.L.ItemNotFoundForCodeFormat(itemCode));
                else return null;
            }
            else
            {
                if (res.Count > 1) throw new Exception(BxPPSLocalization.L.MoreThanOneItemsFoundForFormat(itemCode));
                else return res[0];
            }
        }

        /// <summary>
        /// Opens a read-only transaction from the session alone and delegates the filtering of the
        /// code list to ItemsQueryByItemCodes_InTX.
        /// </summary>
        public BxPPSDataSet.ItemsDataTable ItemsQueryByItemCodes(BxDBConnectionParams session, List<string> itemCodes)
        {
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(session))
            {
                try
                {
                    BxPPSDataSet.ItemsDataTable items = ItemsQueryByItemCodes_InTX(tx, itemCodes);

                    tx.Commit();
                    return items;
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Same transaction wrapper as ItemsQueryByItemCodes, but it returns warehouse information
        /// rows for the listed item codes.
        /// </summary>
        public BxPPSDataSet.ItemWarehouseInfoDataTable ItemsWarehouseInfoQueryByItemCodes(BxDBConnectionParams session, List<string> itemCodes)
        {
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(session))
            {
                try
                {
                    BxPPSDataSet.ItemWarehouseInfoDataTable items = ItemsWarehouseInfoQueryByItemCodesInTX(tx, itemCodes);

                    tx.Commit();
                    return items;
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Collects the DocEntry of every goods-receipt PO line whose U_BXPPrODE field equals the
        /// production order's docEntry. The query reads line rows and has no DISTINCT, so a receipt
        /// with several matching lines adds its DocEntry more than once.
        /// </summary>
        public virtual List<int> GoodsReceiptPODocEntriesByProductionOrderDocEntry(BxDBConnectionParams session, int docEntry)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        List<int> res = new List<int>();

                        string query = "SELECT DocEntry FROM PDN1 WHERE U_BXPPrODE = " + docEntry.ToSQLString();
                        using (TxISQLRecordset rs = tx.GetRecordset(query))
                        {
                            while (!rs.EoF)
                            {
                                res.Add(rs.GetFieldInt("DocEntry"));
                                rs.MoveNext();
                            }
                        }

                        tx.Commit();
                        return res;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }

            }
        }

        /// <summary>
        /// Builds the choose-from-list filter for sales orders and sorts the result by the DocNum
        /// column.
        /// </summary>
        public virtual BxPPSDataSet.SalesOrdersDataTable SalesOrdersQueryForCFL(BxDBConnectionParams session, string where, int series)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        // Normalizes an empty filter to null, so that a later " AND " is added
                        // only when a real condition already exists.
                        if (where.IsEmpty()) where = null;

                        if (!series.IsEmpty())
                        {
                            // Example: where "CardCode = 'C1'" and a non-empty series give
                            // "CardCode = 'C1' AND " followed by the series clause. With a null
                            // where, += on null yields only the series clause.
                            if (where != null) where += " AND ";
                            where += ClauseEQ(BxPPSDataSet.Me.SalesOrders.SeriesSBOColumn, series);
                        }

                        string orderBy = BxPPSDataSet.Me.SalesOrders.DocNumSBOColumn.ColumnName;
                        BxPPSDataSet.SalesOrdersDataTable res = tx.QueryDataTable<BxPPSDataSet.SalesOrdersDataTable>(where, orderBy);

                        tx.Commit();
                        return res;

                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Same pattern as SalesOrdersQueryForCFL without a series filter. An empty filter becomes
        /// null and rows come back ordered by DocNum.
        /// </summary>
        public virtual BxPPSDataSet.PurchaseOrdersDataTable PurchaseOrdersQueryForCFL(BxDBConnectionParams session, string where)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        if (where.IsEmpty()) where = null;
                        string orderBy = BxPPSDataSet.Me.PurchaseOrders.DocNumSBOColumn.ColumnName;
                        BxPPSDataSet.PurchaseOrdersDataTable res = tx.QueryDataTable<BxPPSDataSet.PurchaseOrdersDataTable>(where, orderBy);
                        tx.Commit();
                        return res;

                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }

            }
        }

        /// <summary>
        /// Loads the complete bill-of-materials data with unfiltered queries inside one read-only
        /// transaction. That data covers product trees with their lines attached, operation
        /// resource requirements, operations keyed by Code, and operation suppliers. Each data
        /// table is turned into an object list and then released with ClearDisposeNullDataTable, so
        /// only the object lists stay in the returned set.
        /// </summary>
        public virtual BxMRPDataSet BoMQuery(BxDBConnectionParams session)
        {

            BxMRPDataSet data = new BxPPSDataSets.BxMRPDataSet();

            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {

                    try
                    {
                        { // Carico i ProductTrees lasciando i riferimenti ad oggetti non caricati a NULL

                            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreesObjectList trees = new BxPPSDataObjectSet.ProductTreesObjectList();

                            BxPPSDataSet.ProductTreesDataTable ptd = tx.QueryDataTable<BxPPSDataSets.BxPPSDataSet.ProductTreesDataTable>(null, null);
                            trees.LoadFromDataTableWithAllProperties(ptd);
                            BxPPSDataSet.ClearDisposeNullDataTable(ptd);

                            foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreesObjectRow o in trees)
                            {
                                // Each tree is keyed by TreeCodeSBO. Every tree starts with an
                                // empty line list, so trees with no lines still expose a non-null
                                // list.
                                data.ProductTreesDictionary.Add(o.TreeCodeSBO, o);
                                data.ProductTreesDictionary[o.TreeCodeSBO].ProductTrees_Lines = new List<BxPPSDataObjectSet.ProductTrees_LinesObjectRow>();
                            }

                            // Prepariao un dizionario per organizzare le distinte
                            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTrees_LinesObjectList lines = dal.ProductTreesLinesQuery(tx, null, null);
                            // Groups all lines by ParentItemSBO in a single pass, using
                            // BxCoreUtility.DictionaryEqualityComparer for key matching. This
                            // avoids a separate query for each tree.
                            Dictionary<string, List<BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTrees_LinesObjectRow>> dictLines = new BxDictionary<string, List<BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTrees_LinesObjectRow>>(BxCoreUtility.DictionaryEqualityComparer);
                            foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTrees_LinesObjectRow o in lines)
                            {

                                List<BxPPSDataObjectSet.ProductTrees_LinesObjectRow> linesArray = null;

                                // The first line seen for a parent creates that parent's list, and
                                // every later line for the same parent is appended to it in the
                                // order the DAL returned them.
                                if (!dictLines.TryGetValue(o.ParentItemSBO, out linesArray))
                                {
                                    linesArray = new List<BxPPSDataObjectSet.ProductTrees_LinesObjectRow>();
                                    dictLines.Add(o.ParentItemSBO, linesArray);
                                }

                                linesArray.Add(o);
                            }

                            // Aggiungo le righe alle distinte
                            foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreesObjectRow o in data.ProductTreesDictionary.Values)
                            {
                                List<BxPPSDataObjectSet.ProductTrees_LinesObjectRow> array = null;
                                // A tree whose code has a group receives the whole grouped list in
                                // place of its empty one. Lines whose parent has no tree are left
                                // out of the result.
                                if (dictLines.TryGetValue(o.TreeCodeSBO, out array))
                                {
                                    o.ProductTrees_Lines = array;
                                }
                            }
                        }

                        {
                            //Carico le ProductTreeOperationResourceRequirements
                            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectList ptorr = new BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectList();
                            BxPPSDataSets.BxPPSDataSet.ProductTreeOperationResourceRequirementsDataTable requirementsTable = tx.QueryDataTable<BxPPSDataSets.BxPPSDataSet.ProductTreeOperationResourceRequirementsDataTable>(null, null);
                            ptorr.LoadFromDataTableWithAllProperties(requirementsTable);
                            BxPPSDataSet.ClearDisposeNullDataTable(requirementsTable);
                            // The requirement rows are stored as a flat list and are not linked to
                            // trees or operations here.
                            data.ProductTreeOperationResurceRequirementDataTable = ptorr;
                        }
                        {
                            //Carico le ProductTreeOperation
                            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationObjectList o = new BxPPSDataObjectSet.ProductTreeOperationObjectList();
                            BxPPSDataSets.BxPPSDataSet.ProductTreeOperationDataTable dt = tx.QueryDataTable<BxPPSDataSets.BxPPSDataSet.ProductTreeOperationDataTable>(null, null);
                            o.LoadFromDataTableWithAllProperties(dt);
                            BxPPSDataSet.ClearDisposeNullDataTable(dt);
                            foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationObjectRow q in o)
                            {
                                // Operations are keyed by Code, so look-ups by operation code work
                                // without scanning the list.
                                data.ProductTreeOperationDictionary.Add(q.Code, q);
                            }
                        }

                        {
                            //Carico le ProductTreeOperationSuppliersDataTable
                            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectList o = new BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectList();
                            BxPPSDataSets.BxPPSDataSet.ProductTreeOperationSuppliersDataTable dt = tx.QueryDataTable<BxPPSDataSets.BxPPSDataSet.ProductTreeOperationSuppliersDataTable>(null, null);
                            o.LoadFromDataTableWithAllProperties(dt);
                            BxPPSDataSet.ClearDisposeNullDataTable(dt);
                            // Supplier rows are kept as a flat object list as well.
                            data.ProductTreeOperationSupplierDataTable = o;
                        }

                        tx.Commit();
                        return data;
                    }

                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }

                }
            }
        }

        public virtual BxPPSDataSet.HolidaysDataTable HolidayDatesQueryByHolidayCode(BxDBConnectionParams session, string holidayCode)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        // Returns every holiday date row for the given holiday code, in the order
                        // the query produces them.
                        BxPPSDataSet.HolidaysDataTable res = tx.QueryDataTable<BxPPSDataSet.HolidaysDataTable>(ClauseEQ(BxPPSDataSet.Me.Holidays.HldCodeSBOColumn, holidayCode), null);
                        tx.Commit();
                        return res;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        public virtual BxPPSDataSet.HolidayYearsDataTable HolidayGetByHolidayCode(BxDBConnectionParams session, string holidayCode)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        // Returns the holiday-year rows that share the given holiday code.
                        BxPPSDataSet.HolidayYearsDataTable res = tx.QueryDataTable<BxPPSDataSet.HolidayYearsDataTable>(ClauseEQ( BxPPSDataSet.Me.HolidayYears.HldCodeSBOColumn, holidayCode), null);
                        tx.Commit();
                        return res;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        public virtual BxPPSDataSet.ShiftDayTypeDataTable ShiftDayTypeQuery(BxDBConnectionParams session, string filter)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        // The filter is passed straight through as the WHERE text, so it must
                        // already be valid for the shift day-type table.
                        BxPPSDataSet.ShiftDayTypeDataTable res = tx.QueryDataTable<BxPPSDataSet.ShiftDayTypeDataTable>(filter, null);
                        tx.Commit();
                        return res;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the shift day type with this code, or null when none matches.
        /// </summary>
        public virtual BxPPSDataSet.ShiftDayTypeRow ShiftDayTypeGetByCode(BxDBConnectionParams session, string code)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        string filter = ClauseEQ(BxPPSDataSet.Me.ShiftDayType.CodeColumn, code);
                        BxPPSDataSet.ShiftDayTypeDataTable res = tx.QueryDataTable<BxPPSDataSet.ShiftDayTypeDataTable>(filter, null);

                        // More than one match throws before the commit, and the catch then rolls
                        // back and wraps the error.
                        if (res.Count > 1) throw new Exception(BxPPSLocalization.L.MoreThanOneShiftDayTypeFoundByFilterFormat(filter));

                        tx.Commit();

                        return res.Count == 0 ? null : res[0];
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        public virtual BxPPSDataSet.ShiftDataTable ShiftQueryAll(BxDBConnectionParams session)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        // Shifts are sorted by their start time. This uses DBColumnName, not the
                        // ColumnName used by the CFL queries.
                        string orderBy = BxPPSDataSet.Me.Shift.FromTimeColumn.DBColumnName();
                        BxPPSDataSet.ShiftDataTable res = tx.QueryDataTable<BxPPSDataSet.ShiftDataTable>(null, orderBy);
                        tx.Commit();
                        return res;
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
