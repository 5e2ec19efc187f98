/*
 * Business-layer methods that read and write purchase order and purchase quotation line
 * extensions, the materials and products attached to purchase order lines, and a few operation and
 * product-tree tables. Most public methods follow one pattern: get a DAL module, open a
 * transaction, build a SQL filter string from typed dataset column names and formatted values,
 * query or update through the transaction, commit, and on an exception roll back and rethrow.
 * Methods ending in InTX do no transaction handling of their own and run inside the caller's
 * transaction, so the caller composes them and owns the commit. The two Create methods look up the
 * matching document line, fill one new extension row from the document, the production order
 * operation and that line, then save it in a write transaction.
 */
using System;
using System.Collections.Generic;

using BxDALInterfaces;
using BxDALforADONET;
using BxLibCore;

using TxDataSets;

using BxPPSDALModules;
using BxPPSDataSets;
using BxPPSLocalization;

using BxPPS_DAL;
using BxPPS_BLL;

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {
        #region Purchase Orders

        /// <summary>
        /// Looks up the purchase order line extension whose purchase order DocEntry equals
        /// docEntry. The row comes from the DAL module's single-row query, so what happens when no
        /// row or several rows match is decided there.
        /// </summary>
        public virtual BxPPSDataSet.PurchaseOrderLineExtensionRow PurchaseOrderLineExtensionGetByPurchaseOrderDocEntry(BxDBConnectionParams session, int docEntry)
        {
            // The DAL module is obtained per session and disposed when the method ends, together
            // with the transaction opened on it.
            using (BxPPSDALModule dl = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                // A read-only transaction is still committed on success, and rolled back in the
                // catch, so every path ends it explicitly before disposal.
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dl, session))
                {
                    try
                    {
                        // The filter is plain SQL text: the column name, " = ", and docEntry
                        // formatted by ToSQLString, for example "PurchaseOrderDocEntry = 42" when
                        // docEntry is 42.
                        string filter = BxPPSDataSet.Me.PurchaseOrderLineExtension.PurchaseOrderDocEntryColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(docEntry);
                        BxPPSDataSet.PurchaseOrderLineExtensionRow row = dl.PurchaseOrderLineExtensionQuery(tx, filter);
                        tx.Commit();
                        return row;
                    }
                    catch (Exception ex)
                    {
                        // Rollback runs before the rethrow so the transaction is closed before the
                        // using blocks dispose it.
                        tx.Rollback();
                        // The new exception keeps the original message and carries the original as
                        // InnerException, so callers see the same text and can still reach the
                        // first stack trace.
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Same lookup as the purchase order version, but against the quotation line extension
        /// table and its PurchaseQuotationDocEntry column.
        /// </summary>
        public virtual BxPPSDataSet.PurchaseQuotationLineExtensionRow PurchaseQuotationLineExtensionGetByPurchaseQuotationDocEntry(BxDBConnectionParams session, int docEntry)
        {
            using (BxPPSDALModule dl = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dl, session))
                {
                    try
                    {
                        // The docEntry value is formatted with ToSQLString before it is joined
                        // into the filter text.
                        string filter = BxPPSDataSet.Me.PurchaseQuotationLineExtension.PurchaseQuotationDocEntryColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(docEntry);
                        BxPPSDataSet.PurchaseQuotationLineExtensionRow row = dl.PurchaseQuotationLineExtensionQuery(tx, filter);
                        tx.Commit();
                        return row;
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
        /// Looks the extension up by the purchase order's BxID, compared against the
        /// PurchaseOrderID column rather than the DocEntry column.
        /// </summary>
        public virtual BxPPSDataSet.PurchaseOrderLineExtensionRow PurchaseOrderLineExtensionGetByPurchaseOrderBxId(BxDBConnectionParams session, string bxId)
        {
            using (BxPPSDALModule dl = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dl, session))
                {
                    try
                    {
                        // The string id goes through ToSQLString so it is written into the filter
                        // as a SQL literal.
                        string filter = BxPPSDataSet.Me.PurchaseOrderLineExtension.PurchaseOrderIDColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(bxId);
                        BxPPSDataSet.PurchaseOrderLineExtensionRow row = dl.PurchaseOrderLineExtensionQuery(tx, filter);
                        tx.Commit();
                        return row;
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
        /// Returns all purchase order line extensions tied to one production order; unlike the
        /// single-row lookups above, this one queries a whole typed table through the transaction.
        /// </summary>
        public virtual BxPPSDataSet.PurchaseOrderLineExtensionDataTable PurchaseOrderLineExtensionsGetByProductionOrderDocEntry(BxDBConnectionParams session, int docEntry)
        {
            using (BxPPSDALModule dl = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dl, session))
                {
                    try
                    {
                        // ClauseEQ builds the equality clause directly from the column object,
                        // instead of concatenating the column name by hand.
                        string filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PurchaseOrderLineExtension.ProductionOrderDocEntryColumn, docEntry);
                        BxPPSDataSet.PurchaseOrderLineExtensionDataTable tab = tx.QueryDataTable<BxPPSDataSet.PurchaseOrderLineExtensionDataTable>(filter);
                        tx.Commit();
                        return tab;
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
        /// Batch version of the production order lookup: returns extensions for any of the given
        /// production order DocEntries.
        /// </summary>
        public virtual BxPPSDataSet.PurchaseOrderLineExtensionDataTable PurchaseOrderLineExtensionsGetByProductionOrderDocEntries(BxDBConnectionParams session, List<int> docEntries)
        {
            using (BxPPSDALModule dl = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dl, session))
                {
                    try
                    {
                        // An empty list is not handed to ClauseIN; the literal "0" is used as the
                        // filter instead, so the query still runs and no IN clause with an empty
                        // list is built. A null list throws here and is rethrown through the
                        // catch.
                        string filter = docEntries.Count > 0 ? BxCoreUtility.ClauseIN<int>(BxPPSDataSet.Me.PurchaseOrderLineExtension.ProductionOrderDocEntryColumn, docEntries) : "0";
                        BxPPSDataSet.PurchaseOrderLineExtensionDataTable tab = tx.QueryDataTable<BxPPSDataSet.PurchaseOrderLineExtensionDataTable>(filter);
                        tx.Commit();
                        return tab;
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
        /// Session-level wrapper that opens a read-only transaction and delegates to the InTX
        /// variant, passing along the DAL module it created.
        /// </summary>
        public virtual BxPPSDataSet.PurchaseOrderLineMaterialsDataTable PurchaseOrderLineMaterialsQueryByPurchaseOrderLineExtensionCode(BxDBConnectionParams session, string puOrderLineExtCode, bool includeSupplierMaterials)
        {
            using (BxPPSDALModule dl = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dl, session))
                {
                    try
                    {
                        // The same module and transaction are handed down, so the query runs
                        // inside this method's commit or rollback.
                        BxPPSDataSet.PurchaseOrderLineMaterialsDataTable ret = PurchaseOrderLineMaterialsQueryByPurchaseOrderLineExtensionCodeInTX(puOrderLineExtCode,
                            includeSupplierMaterials, dl, tx);
                        tx.Commit();
                        return ret;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        #endregion  // Purchase Orders

        #region Purchase Order Line Materials

        /// <summary>
        /// Materials for every purchase order line extension of one production order, using the
        /// transaction overload that takes neither a session nor a DAL module.
        /// </summary>
        public BxPPSDataSet.PurchaseOrderLineMaterialsDataTable PurchaseOrderLineMaterialsGetByProdOrderDocEntry(int docEntry)
        {
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction())
            {
                try
                {
                    // All the querying is in the InTX variant; this method only supplies and ends
                    // the transaction.
                    BxPPSDataSet.PurchaseOrderLineMaterialsDataTable ret = PurchaseOrderLineMaterialsGetByProdOrderDocEntryInTX(docEntry, tx);
                    tx.Commit();
                    return ret;
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Deletes the given material rows through a write transaction; a failure rolls back so
        /// none of the deletions are kept.
        /// </summary>
        public void PurchaseOrderLineMaterialsDelete(BxPPSDataSet.PurchaseOrderLineMaterialsDataTable table)
        {
            using (BxIADONETTransaction tx = StartADONETTransaction())
            {
                try
                {
                    // The table is passed whole, so every row in it is deleted in the same
                    // transaction.
                    tx.DeleteUserTable<BxPPSDataSet.PurchaseOrderLineMaterialsDataTable>(table);
                    tx.Commit();
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Deletes one set of material rows and saves another in a single transaction, so either
        /// both steps are committed or neither is.
        /// </summary>
        public void PurchaseOrderLineMaterialsDeleteAndUpdate(BxPPSDataSet.PurchaseOrderLineMaterialsDataTable tableToDelete, List<BxPPSDataSet.PurchaseOrderLineMaterialsRow> rowsToUpdate)
        {
            using (BxIADONETTransaction tx = StartADONETTransaction())
            {
                try
                {
                    // The delete runs first, while tableToDelete still holds the rows that must be
                    // removed.
                    tx.DeleteUserTable<BxPPSDataSet.PurchaseOrderLineMaterialsDataTable>(tableToDelete);

                    // After the delete the table is emptied in memory so it can be reused as the
                    // container for the rows to save. Removing from the last index down keeps the
                    // remaining indices valid while rows are removed.
                    for (int i = tableToDelete.Count - 1; i >= 0; --i)
                        tableToDelete.Rows.RemoveAt(i);

                    // Each row is added through the typed Add method, which adds it to this
                    // table's row collection; a row that already belongs to another table is
                    // rejected by DataRowCollection.Add, so the rows in rowsToUpdate must come
                    // from this table or be detached.
                    foreach (BxPPSDataSet.PurchaseOrderLineMaterialsRow row in rowsToUpdate)
                        tableToDelete.AddPurchaseOrderLineMaterialsRow(row);

                    // The same table object, now holding only the rows from rowsToUpdate, is
                    // saved; an empty rowsToUpdate list leaves nothing to save here.
                    tx.UpdateUserTable<BxPPSDataSet.PurchaseOrderLineMaterialsDataTable>(tableToDelete);
                    tx.Commit();
                }
                catch (Exception ex)
                {
                    // Rolling back here undoes the earlier delete as well, since both steps share
                    // this transaction.
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Two-step lookup inside the caller's transaction: first the line extensions of the
        /// production order, then the materials whose extension code is one of theirs.
        /// </summary>
        public BxPPSDataSet.PurchaseOrderLineMaterialsDataTable PurchaseOrderLineMaterialsGetByProdOrderDocEntryInTX(int docEntry, BxIADONETTransaction tx)
        {
            BxPPSDataSet.PurchaseOrderLineExtensionDataTable peTab = PurchaseOrderLineExtensionsGetByProdOrderDocEntryInTX(docEntry, tx);

            // The Code of each extension row is the key that material rows point to through
            // PurchaseOrderLineExtensionCode.
            List<string> codes = new List<string>();
            foreach (BxPPSDataSet.PurchaseOrderLineExtensionRow puOLEx in peTab)
                codes.Add(puOLEx.Code);

            // With no extensions the code list is empty and the next method returns an empty table
            // without querying.
            BxPPSDataSet.PurchaseOrderLineMaterialsDataTable tableToRet = PurchaseOrderLineMaterialsQueryByPurchaseOrderLineExtensionsCodesInTX(tx, codes);
            return tableToRet;
        }

        /// <summary>
        /// Returns materials whose extension code is in codes, using the caller's transaction.
        /// </summary>
        public BxPPSDataSet.PurchaseOrderLineMaterialsDataTable PurchaseOrderLineMaterialsQueryByPurchaseOrderLineExtensionsCodesInTX(BxIADONETTransaction tx, List<string> codes)
        {
            // ClauseIN is only called with at least one code; with none the method skips the
            // query.
            if (codes.Count > 0)
            {
                string filter = BxCoreUtility.ClauseIN<string>(BxPPSDataSet.Me.PurchaseOrderLineMaterials.PurchaseOrderLineExtensionCodeColumn, codes);
                BxPPSDataSet.PurchaseOrderLineMaterialsDataTable mtrTab = tx.QueryDataTable<BxPPSDataSet.PurchaseOrderLineMaterialsDataTable>(filter);
                return mtrTab;
            }
            // An empty typed table is returned rather than null, so callers can iterate the result
            // without a null check.
            return new BxPPSDataSet.PurchaseOrderLineMaterialsDataTable();
        }
        #endregion

        #region Purchase Order Line Extensions

        /// <summary>
        /// Wrapper that opens a read-only transaction for the InTX lookup of extensions by
        /// production order.
        /// </summary>
        public BxPPSDataSet.PurchaseOrderLineExtensionDataTable PurchaseOrderLineExtensionsGetByProdOrderDocEntry(int docEntry)
        {
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction())
            {
                try
                {
                    BxPPSDataSet.PurchaseOrderLineExtensionDataTable ret = PurchaseOrderLineExtensionsGetByProdOrderDocEntryInTX(docEntry, tx);
                    tx.Commit();
                    return ret;
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Runs inside the caller's transaction and neither commits nor rolls back; the caller owns
        /// both.
        /// </summary>
        public BxPPSDataSet.PurchaseOrderLineExtensionDataTable PurchaseOrderLineExtensionsGetByProdOrderDocEntryInTX(int docEntry, BxIADONETTransaction tx)
        {
            // Same ClauseEQ filter as PurchaseOrderLineExtensionsGetByProductionOrderDocEntry, so
            // both return the same rows for the same docEntry.
            string fltr = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PurchaseOrderLineExtension.ProductionOrderDocEntryColumn, docEntry);
            BxPPSDataSet.PurchaseOrderLineExtensionDataTable tableToRet = tx.QueryDataTable<BxPPSDataSet.PurchaseOrderLineExtensionDataTable>(fltr);
            return tableToRet;
        }

        #endregion

        /// <summary>
        /// Queries the materials of one purchase order line extension through the given DAL module
        /// and transaction, neither of which it opens or closes.
        /// </summary>
        public BxPPSDataSet.PurchaseOrderLineMaterialsDataTable PurchaseOrderLineMaterialsQueryByPurchaseOrderLineExtensionCodeInTX(string puOrderLineExtCode, 
            bool includeSupplierMaterials, BxPPSDALModule dal, BxIADONETTransaction tx) 
        {
            // Base filter: the extension code column equals the given code as a SQL literal.
            string filter = BxPPSDataSet.Me.PurchaseOrderLineMaterials.PurchaseOrderLineExtensionCodeColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(puOrderLineExtCode);
            // Without supplier materials, rows whose RowType equals the integer value of the
            // Purchase row type are excluded by appending an AND clause with <>.
            if (!includeSupplierMaterials)
                filter += " AND " + BxPPSDataSet.Me.PurchaseOrderLineMaterials.RowTypeColumn.ColumnName + " <> " + BxCoreUtility.ToSQLString(BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSet.VVBOMRowTypeEnum.Purchase));

            BxPPSDataSet.PurchaseOrderLineMaterialsDataTable tab = dal.PurchaseOrderLineMaterialsQuery(tx, filter);
            return tab;
        }

        /// <summary>
        /// Materials whose MaterialCode is one of itemCodes, read in a read-only transaction.
        /// </summary>
        public virtual BxPPSDataSet.PurchaseOrderLineMaterialsDataTable PurchaseOrderLineMaterialsQueryByItemCodes(BxDBConnectionParams session, List<string> itemCodes)
        {
            using (BxPPSDALModule dl = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dl, session))
                {
                    try
                    {
                        BxPPSDataSet.PurchaseOrderLineMaterialsDataTable tbRet;
                        // An empty list skips the query and returns a new empty table, so ClauseIN
                        // is never built from an empty list.
                        if (itemCodes.Count > 0)
                        {
                            string filter = BxCoreUtility.ClauseIN<string>(BxPPSDataSet.Me.PurchaseOrderLineMaterials.MaterialCodeColumn, itemCodes);
                            tbRet = dl.PurchaseOrderLineMaterialsQuery(tx, filter);
                        }
                        else
                        {
                            // The empty result is created through the dataset rather than by the
                            // table constructor used in the InTX method above; both give an empty
                            // table.
                            tbRet = BxPPSDataSet.Me.NewPurchaseOrderLineMaterialsDataTable();
                        }
                        tx.Commit();
                        return tbRet;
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
        /// Returns the single material row for one extension code and one production order material
        /// line id, or null when none matches.
        /// </summary>
        public virtual BxPPSDataSet.PurchaseOrderLineMaterialsRow PurchaseOrderLineMaterialsGetByPurchaseOrderLineExtensionCodeAndMaterialBxID(BxDBConnectionParams session, string puOrderLineExtCode, string materialBxID, bool includeSupplierMaterials)
        {
            using (BxPPSDALModule dl = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dl, session))
                {
                    try
                    {
                        BxPPSDataSet.PurchaseOrderLineMaterialsRow recRet = null;
                        // Both keys are joined with AND, so a row must match the extension code
                        // and the material line id.
                        string filter = BxPPSDataSet.Me.PurchaseOrderLineMaterials.PurchaseOrderLineExtensionCodeColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(puOrderLineExtCode)
                            + " AND " + BxPPSDataSet.Me.PurchaseOrderLineMaterials.ProductionOrderMaterialLineIDColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(materialBxID);
                        // The same supplier-material exclusion as in the InTX query is added when
                        // includeSupplierMaterials is false.
                        if (!includeSupplierMaterials)
                            filter += " AND " + BxPPSDataSet.Me.PurchaseOrderLineMaterials.RowTypeColumn.ColumnName + " <> " + BxCoreUtility.ToSQLString(BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSet.VVBOMRowTypeEnum.Purchase));
                        BxPPSDataSet.PurchaseOrderLineMaterialsDataTable tb = dl.PurchaseOrderLineMaterialsQuery(tx, filter);
                        // More than one match throws, and the filter text goes into the message
                        // through the localized formatter.
                        if (tb.Count > 1)
                            throw new Exception(L.NoPurchaseOrderLineMaterialFoundForFilterFormat(filter));
                        // With zero matches recRet stays null and the method still commits and
                        // returns null.
                        if (tb.Count == 1)
                            recRet = tb[0];
                        tx.Commit();
                        return recRet;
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
        /// Returns the single product row for one extension code and one production order product
        /// line id; here zero matches is an error, not a null result.
        /// </summary>
        public virtual BxPPSDataSet.PurchaseOrderLineProductsRow PurchaseOrderLineProductsGetByPurchaseOrderLineExtensionCodeAndProductBxID(BxDBConnectionParams session, string puOrderLineExtCode, string productBxID)
        {
            using (BxPPSDALModule dl = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dl, session))
                {
                    try
                    {
                        BxPPSDataSet.PurchaseOrderLineProductsRow recRet = null;
                        // Extension code and product line id are both required to match.
                        string filter = BxPPSDataSet.Me.PurchaseOrderLineProducts.PurchaseOrderLineExtensionCodeColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(puOrderLineExtCode)
                            + " AND " + BxPPSDataSet.Me.PurchaseOrderLineProducts.ProductionOrderProductLineIDColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(productBxID);
                        BxPPSDataSet.PurchaseOrderLineProductsDataTable tb = dl.PurchaseOrderLineProductsQuery(tx, filter);
                        // A null table or an empty one throws, so this method never returns null
                        // for a missing row.
                        if (tb == null || tb.Count == 0)
                            throw new Exception(L.NoPurchaseOrderLineProductFoundForFilterFormat(filter));
                        // Several matches throw with a separate message, so exactly one row is
                        // left after the two checks.
                        if (tb.Count > 1)
                            throw new Exception(L.MoreThanOnePurchaseOrderLineProductFoundForFilterFormat(filter));
                        if (tb.Count == 1)
                            recRet = tb[0];
                        tx.Commit();
                        return recRet;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        #region Purchase Order Line Products

        /// <summary>
        /// All product rows of one purchase order line extension, read in a read-only transaction.
        /// </summary>
        public virtual BxPPSDataSet.PurchaseOrderLineProductsDataTable PurchaseOrderLineProductsQueryByPurchaseOrderLineExtensionCode(BxDBConnectionParams session, string puOrderLineExtCode)
        {
            using (BxPPSDALModule dl = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dl, session))
                {
                    try
                    {
                        // Filter on the extension code only, with the code written as a SQL
                        // literal.
                        string filter = BxPPSDataSet.Me.PurchaseOrderLineProducts.PurchaseOrderLineExtensionCodeColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(puOrderLineExtCode);
                        BxPPSDataSet.PurchaseOrderLineProductsDataTable tab = dl.PurchaseOrderLineProductsQuery(tx, filter);
                        tx.Commit();
                        return tab;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        #endregion  // Purchase Order Line Products

        #region Operation Resource Requirements


        /// <summary>
        /// Saves the given operation resource requirement rows; unlike the methods above it uses
        /// GetDALModule directly and a DI API transaction type started with false as its last
        /// argument.
        /// </summary>
        public virtual void OperationResourceRequirementsUpdate(BxDBConnectionParams session, BxPPSDataSet.OperationResourceRequirementsDataTable dt)
        {
            using (BxPPSDALModule dl = GetDALModule())
            {
                using (BxISBODITransaction tx = StartSBODITransaction(dl, session, false))
                {
                    try
                    {
                        // The whole table goes to UpdateUserTable in one call inside this
                        // transaction.
                        tx.UpdateUserTable<BxPPSDataSet.OperationResourceRequirementsDataTable>(dt);
                        tx.Commit();
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        // Failures roll back and are rethrown with the original message and the
                        // original exception as inner.
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        #endregion  // Operation Resource Requirements

        #region Product Tree Operation

        /// <summary>
        /// Saves product tree operation rows in the same way, through a DI API transaction.
        /// </summary>
        public virtual void ProductTreeOperationUpdate(BxDBConnectionParams session, BxPPSDataSet.ProductTreeOperationDataTable dt)
        {
            using (BxPPSDALModule dl = GetDALModule())
            {
                using (BxISBODITransaction tx = StartSBODITransaction(dl, session, false))
                {
                    try
                    {
                        tx.UpdateUserTable<BxPPSDataSet.ProductTreeOperationDataTable>(dt);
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

        /// <summary>
        /// Saves product tree operation resource requirement rows in the same way.
        /// </summary>
        public virtual void ProductTreeOperationResourceRequirementsUpdate(BxDBConnectionParams session, BxPPSDataSet.ProductTreeOperationResourceRequirementsDataTable dt)
        {
            using (BxPPSDALModule dl = GetDALModule())
            {
                using (BxISBODITransaction tx = StartSBODITransaction(dl, session, false))
                {
                    try
                    {
                        tx.UpdateUserTable<BxPPSDataSet.ProductTreeOperationResourceRequirementsDataTable>(dt);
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

        #endregion  // Product Tree Operation

        #region Purchase Order Line Extension

        public virtual void PurchaseOrderLineExtensionCreate(BxDBConnectionParams session, BxPPSDataSet.PurchaseOrdersRow puOrder, BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrderOperationObjectRow operation,
            string supplierCode, decimal inventoryQuantity)
        {
            // A PO Line Extension is created for:
            // a) a certain PO, 
            // b) the operation supplied in the PO
            // c) the production order the subcontracting of the operation is producting the main product for
            // d) the production order operation, which is included in the PO.

            // This function finds the PO line corresponding to the production order operation and adds the PO Line Extension for it.

            using (BxPPSDALModule dl = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                // A write transaction, because a new extension row is inserted.
                using (BxIADONETTransaction tx = StartADONETTransaction(dl, session))
                {
                    try
                    {
                        // The PO line is found by the order's SBO DocEntry and the operation code
                        // used as item code. This call takes the session, not tx, so it does not
                        // use this method's transaction.
                        BxPPSDataSet.PurchaseOrders_LinesRow pLiRow = PurchaseOrderLineGetByDocEntryAndItemCode(session, puOrder.DocEntrySBO, operation.OperationCode);
                        // A new empty typed table holds just the one new row to insert.
                        BxPPSDataSet.PurchaseOrderLineExtensionDataTable puOrderLIExTab = BxPPSDataSet.Me.NewPurchaseOrderLineExtensionDataTable();
                        BxPPSDataSet.PurchaseOrderLineExtensionRow pLiExRow = puOrderLIExTab.NewPurchaseOrderLineExtensionRow();
                        pLiExRow.MainProductCode = operation.MainProductCode;
                        pLiExRow.OperationCode = operation.OperationCode;
                        pLiExRow.ProductionOrderDocEntry = operation.ProductionOrderDocEntry;
                        pLiExRow.ProductionOrderDocNum = operation.ProductionOrderDocNum;
                        // The order is recorded three ways: its BxID, its SBO DocEntry and its SBO
                        // DocNum.
                        pLiExRow.PurchaseOrderID = puOrder.BxID;
                        pLiExRow.PurchaseOrderDocEntry = puOrder.DocEntrySBO;
                        pLiExRow.PurchaseOrderDocNum = puOrder.DocNumSBO;
                        pLiExRow.Supplier = supplierCode;
                        pLiExRow.ProductionOrderOperationLineID = operation.Code;
                        // The line number comes from the found PO line, tying the extension to
                        // that exact line.
                        pLiExRow.PurchaseOrderLineNum = pLiRow.LineNumSBO;
                        // The inventory quantity from the caller is stored as the ordered
                        // quantity, and nothing is received yet.
                        pLiExRow.QuantityOnOrder = inventoryQuantity;
                        pLiExRow.QuantityReceived = 0.0M;
                        // An empty OutsourcingUoM on the operation falls back to the purchase unit
                        // of the item whose code is the operation code, read through the same DAL
                        // module and transaction.
                        pLiExRow.OutsourcingUoM = !BxCoreUtility.IsEmpty(operation.OutsourcingUoM) ? operation.OutsourcingUoM : 
                            ItemsGetByItemCodeInner(operation.OperationCode, dl, tx).PurchaseUnitSBO;
                        // A zero items-per-unit ratio is stored as one, so 0 becomes 1 and 12
                        // stays 12; the stored ratio is never zero.
                        pLiExRow.ItemsPerOutsourcingUoM = (operation.ItemsPerOutsourcingUnit == decimal.Zero ? decimal.One : operation.ItemsPerOutsourcingUnit);
                        // The outsourcing quantity is the PO line's own quantity, unlike
                        // QuantityOnOrder, which comes from inventoryQuantity.
                        pLiExRow.OutsourcingQuantityOnOrder = pLiRow.QuantitySBO;
                        pLiExRow.OutsourcingQuantityReceived = 0;
                        // Code and Name both get the same next sequence number from the session's
                        // sequence service, and Code is the key that material and product rows
                        // refer to.
                        pLiExRow.Code = pLiExRow.Name = BxPPS_BLLModulesManager.Get(session).GetSequenceService().GetNextNumber();
                        puOrderLIExTab.AddPurchaseOrderLineExtensionRow(pLiExRow);
                        // The one-row table is saved in this transaction and then committed.
                        tx.UpdateUserTable<BxPPSDataSet.PurchaseOrderLineExtensionDataTable>(puOrderLIExTab);
                        tx.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Rollback is only called while the transaction is still active, which
                        // covers failures during or after the commit.
                        if (tx.InTransaction) tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Quotation counterpart of PurchaseOrderLineExtensionCreate: same lookups and defaults,
        /// writing to the quotation line extension table.
        /// </summary>
        public virtual void PurchaseQuotationLineExtensionCreate(BxDBConnectionParams session, BxPPSDataSet.PurchaseQuotationsRow puQuotation, BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrderOperationObjectRow operation,
            string supplierCode, decimal inventoryQuantity)
        {
            // A Purchase Quotation Line Extension is created for:
            // a) a certain Purchase Quotation, 
            // b) the operation supplied in the Purchase Quotation
            // c) the production order the subcontracting of the operation is producting the main product for
            // d) the production order operation, which is included in the Purchase Quotation.

            // This function finds the Purchase Quotation line corresponding to the production order operation and adds the Line Extension for it.

            using (BxPPSDALModule dl = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETTransaction(dl, session))
                {
                    try
                    {
                        // The quotation line is found by SBO DocEntry and the operation code as
                        // item code, through a session-level call outside this transaction.
                        BxPPSDataSet.PurchaseQuotations_LinesRow quoteLiRow = PurchaseQuotationLineGetByDocEntryAndItemCode(session, puQuotation.DocEntrySBO, operation.OperationCode);
                        BxPPSDataSet.PurchaseQuotationLineExtensionDataTable quoteLIExTab = BxPPSDataSet.Me.NewPurchaseQuotationLineExtensionDataTable();
                        BxPPSDataSet.PurchaseQuotationLineExtensionRow quoteLiExRow = quoteLIExTab.NewPurchaseQuotationLineExtensionRow();
                        quoteLiExRow.MainProductCode = operation.MainProductCode;
                        quoteLiExRow.OperationCode = operation.OperationCode;
                        quoteLiExRow.ProductionOrderDocEntry = operation.ProductionOrderDocEntry;
                        quoteLiExRow.ProductionOrderDocNum = operation.ProductionOrderDocNum;
                        quoteLiExRow.PurchaseQuotationID = puQuotation.BxID;
                        quoteLiExRow.PurchaseQuotationDocEntry = puQuotation.DocEntrySBO;
                        quoteLiExRow.PurchaseQuotationDocNum = puQuotation.DocNumSBO;
                        quoteLiExRow.Supplier = supplierCode;
                        quoteLiExRow.ProductionOrderOperationLineID = operation.Code;
                        quoteLiExRow.PurchaseQuotationLineNum = quoteLiRow.LineNumSBO;
                        // The inventory quantity is stored as the quoted quantity; there is no
                        // received quantity on a quotation extension.
                        quoteLiExRow.QuantityQuoted = inventoryQuantity;
                        // The same fallback to the operation item's purchase unit applies when
                        // OutsourcingUoM is empty.
                        quoteLiExRow.OutsourcingUoM = !BxCoreUtility.IsEmpty(operation.OutsourcingUoM) ? operation.OutsourcingUoM :
                            ItemsGetByItemCodeInner(operation.OperationCode, dl, tx).PurchaseUnitSBO;
                        // A zero ratio is stored as one here too.
                        quoteLiExRow.ItemsPerOutsourcingUoM = (operation.ItemsPerOutsourcingUnit == decimal.Zero ? decimal.One : operation.ItemsPerOutsourcingUnit);
                        // The outsourcing quoted quantity is taken from the quotation line's
                        // quantity.
                        quoteLiExRow.OutsourcingQuantityQuoted = quoteLiRow.QuantitySBO;
                        // Code and Name share one new sequence number, as for purchase order
                        // extensions.
                        quoteLiExRow.Code = quoteLiExRow.Name = BxPPS_BLLModulesManager.Get(session).GetSequenceService().GetNextNumber();
                        quoteLIExTab.AddPurchaseQuotationLineExtensionRow(quoteLiExRow);
                        tx.UpdateUserTable<BxPPSDataSet.PurchaseQuotationLineExtensionDataTable>(quoteLIExTab);
                        tx.Commit();
                    }
                    catch (Exception ex)
                    {
                        // As in the purchase order version, rollback runs only while the
                        // transaction is still active, and the error is then rethrown.
                        if (tx.InTransaction) tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }
        #endregion  // Purchase Order Line Extension
    }
}
