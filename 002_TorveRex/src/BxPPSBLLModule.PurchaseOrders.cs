/*
 * Creates SAP Business One purchase orders for outsourced production-order operations through the
 * DI API, and reads purchase orders, quotations, requests, their lines, line extensions and
 * workshop-monitor operations through ADO.NET. Most read methods follow one pattern: get the DAL
 * module for the session, open a transaction on it, build a WHERE clause from the dataset's column
 * names, query, commit and return. On any exception they roll back and throw a new Exception that
 * carries the original message and keeps the original as InnerException. PurchaseOrderCreateInTX
 * and the InTransaction helpers instead work inside transactions owned by the caller and never
 * commit or roll back.
 */
using System;
using System.Data;

using BxDALInterfaces;
using BxLibCore;
using BxDALforADONET;

using SAPbobsCOM;
using System.Data.SqlClient;
using BxPPSDataSets;
using BxDALforSBODIAPI;

using BxPPSLocalization;
using BxPPSDataSets.DataObjects;
using BxPPSDALModules;

namespace TorveRex
{
    /// <summary>
    /// Produktivní logika PPS.
    /// </summary>
    public partial class BxPPSBLLModule
    {
        /// <summary>
        /// Builds and adds one purchase order with a single line for an outsourced operation, using
        /// the caller's ADO.NET transaction for lookups and the caller's DI transaction for the
        /// document. It neither commits nor rolls back, so the caller decides whether the order is
        /// kept. The bxId goes into a header user field named after the BxID column, which is the
        /// value PurchaseOrderGetByBxId later searches on.
        /// </summary>
        public virtual void PurchaseOrderCreateInTX(BxIADONETTransaction adoTx, BxISBODITransaction sboTx, BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrdersObjectRow prodOrder, BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrderOperationObjectRow operation, BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectRow supplier, decimal quantity, string bxId)
        {
            // The production order line is found by matching its BxID column to operation.Code;
            // its DueDate drives both the price lookup and the document due date.
            string prodOrderLineClause = BxModuleBase.ClauseEQ(BxPPSDataSets.BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn, operation.Code);
            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrders_LinesObjectRow prodOrderLine = DAL.ProdOrderLineQuery(adoTx, prodOrderLineClause, null);

            double unitPrice = 0;
            // A zero ItemsPerOutsourcingUnit is treated as 1 so the priced quantity never
            // collapses to zero. Example: quantity 10 with ItemsPerOutsourcingUnit 0 gives
            // itemsPerOp 1 and a price looked up for 10; with ItemsPerOutsourcingUnit 4 the price
            // is looked up for 40.
            decimal itemsPerOp = (operation.ItemsPerOutsourcingUnit == decimal.Zero ? Decimal.One : operation.ItemsPerOutsourcingUnit);
            // The price depends on supplier, operation item, the multiplied quantity and the
            // line's due date. Only the Key of the returned value is kept as the unit price; the
            // rest of the result is not used here.
            unitPrice = GetItemPriceWithCurrencyInTX(supplier.SupplierCode, operation.OperationCode, (quantity * itemsPerOp).ToDouble(), prodOrderLine.DueDate, sboTx).Key;

            // The DI wrapper is built on the Company of the caller's transaction, so the cast
            // requires sboTx to be a BxSBODITransaction. The using block disposes the wrapper once
            // Add has run.
            using (SBODIBOPurchaseOrders doc = new SBODIBOPurchaseOrders(((BxSBODITransaction)sboTx).Company))
            {
                doc.CardCode = supplier.SupplierCode;
                doc.HandWritten = false;
                if (BxCoreUtility.IsEmpty(prodOrderLine.DueDate))
                    throw new BxUserException(L.DueDateIsEmptyForLineFormat(prodOrderLine.VisualOrderSBO + 1));
                doc.DocDueDate = prodOrderLine.DueDate;
                doc.Comments = L.BasedOnProductionOrderFormat(operation.ProductionOrderDocNum);
                // The same project code is written to the header here and to the line below, so
                // both carry the production order's project.
                string projectCode = DAL.ProdOrderProjectCode(adoTx, prodOrder.AbsoluteEntrySBO);
                doc.Project = projectCode;

                doc.Document_SetUserFieldValue(BxPPSDataSet.Me.PurchaseOrders.BxIDColumn.ColumnName, bxId);

                // The operation code is used as the line's item code, so the purchased item is the
                // operation itself.
                doc.Document_Lines_ItemCode = operation.OperationCode;
                doc.Document_Lines_ProjectCode = projectCode;
                doc.Document_Lines_UnitPrice = unitPrice;
                // The two factors carry the same numbers used for pricing. Example: quantity 10
                // and itemsPerOp 4 give Factor1 10 and Factor2 4, while the price above was looked
                // up for 40.
                doc.Document_Lines_Factor1 = quantity.DecimalToDouble(); // nedava smysl...
                doc.Document_Lines_Factor2 = itemsPerOp.DecimalToDouble();

                // vlozime hodnotu do udf pole dané SBO objektu
                BxPPSDataSet.PurchaseOrders_LinesDataTable lineTab = BxPPSDataSet.Me.PurchaseOrders_Lines;
                // The line user fields copy the MTO scenario, the top-order references and the
                // production order's entry and number. Each one is written only when its value is
                // not empty, so a missing reference leaves that field unset instead of writing an
                // empty value.
                SetPuOLineUserFieldIfNotNull(doc, lineTab.MTOScenarioColumn, prodOrder.MTOScenario);
                // TopOrderType is turned into its stored string code through VVOrderType.ToString
                // before it is written.
                SetPuOLineUserFieldIfNotNull(doc, lineTab.TopOrderTypeColumn, BxPPSDataSet.VVOrderType.ToString(prodOrder.TopOrderType));
                SetPuOLineUserFieldIfNotNull(doc, lineTab.TopOrderDocEntryColumn, prodOrder.TopOrderDocEntry);
                SetPuOLineUserFieldIfNotNull(doc, lineTab.TopOrderDocNumberColumn, prodOrder.TopOrderDocNumber);
                SetPuOLineUserFieldIfNotNull(doc, lineTab.TopOrderDocLineColumn, prodOrder.TopOrderDocLine);
                // The production order references take their field names from the
                // SalesOrders_Lines columns, not from the PurchaseOrders_Lines table used above.
                SetPuOLineUserFieldIfNotNull(doc, BxPPSDataSet.Me.SalesOrders_Lines.ProductionOrderDocEntryColumn, prodOrder.AbsoluteEntrySBO);
                SetPuOLineUserFieldIfNotNull(doc, BxPPSDataSet.Me.SalesOrders_Lines.ProductionOrderDocNumberColumn, prodOrder.DocumentNumberSBO);
                // Add runs inside the using block, so the document is posted while the wrapper and
                // its DI object are still alive.
                doc.Add(true);
            }
        }
        
        /// <summary>
        /// Resolves the column's database name through DBColumnName and passes it on, so callers
        /// can name user fields by dataset column instead of by string.
        /// </summary>
        protected void SetPuOLineUserFieldIfNotNull(SBODIBOPurchaseOrders doc, DataColumn col, object val)
        {
            SetPuOLineUserFieldIfNotNullString(doc, col.DBColumnName(), val);
        }

        protected void SetPuOLineUserFieldIfNotNullString(SBODIBOPurchaseOrders doc, string col, object val)
        {
            // The IsEmpty extension decides the skip, so whatever it treats as empty leaves the
            // line user field at its default value.
            if (!val.IsEmpty()) doc.Document_Lines_SetUserFieldValue(col, val);
        }
        
        ///////////////////////////
        // nove api
        
        public virtual BxPPSDataSet.PurchaseOrdersRow PurchaseOrderGetByBxId(BxDBConnectionParams session, string bxId)
        {
            // The DAL module is fetched for this session and disposed when the method ends. The
            // read-only transaction is opened on that same module.
            using (var dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        // Only the value is quoted through ToSQLString; the column name is
                        // inserted as is. The result is whatever PurchaseOrderQuery returns for
                        // the clause.
                        string clause = BxPPSDataSet.Me.PurchaseOrders.BxIDColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(bxId);
                        BxPPSDataSet.PurchaseOrdersRow ret = dal.PurchaseOrderQuery(tx, clause, null);
                        // Committing ends the read transaction before the using block disposes it.
                        tx.Commit();
                        return ret;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        // The rollback runs before the rethrow. The new exception keeps the
                        // message, and the original exception with its stack is kept as
                        // InnerException.
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        public virtual BxPPSDataSet.PurchaseOrdersRow PurchaseOrderGetByDocNum(BxDBConnectionParams session, int docNum)
        {
            using (var dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        // Matches the DocNum column, which is a different column from the
                        // DocNumSBO used in the series lookup below.
                        string clause = BxPPSDataSet.Me.PurchaseOrders.DocNumColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(docNum);
                        BxPPSDataSet.PurchaseOrdersRow ret = dal.PurchaseOrderQuery(tx, clause, null);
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

        public virtual BxPPSDataSet.PurchaseOrdersRow PurchaseOrderGetByDocNumAndSeries(BxDBConnectionParams session, int docNum, int series)
        {
            using (var dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        // ClauseEQ builds each equality, and DocNumSBO is paired with SeriesSBO so
                        // a number is matched only within one numbering series.
                        string clause = BxPPSDataSet.Me.PurchaseOrders.DocNumSBOColumn.ClauseEQ( docNum) + " AND "+ BxPPSDataSet.Me.PurchaseOrders.SeriesSBOColumn.ClauseEQ(series);
                        BxPPSDataSet.PurchaseOrdersRow ret = dal.PurchaseOrderQuery(tx, clause, null);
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

        public virtual BxPPSDataSet.PurchaseOrdersRow PurchaseOrderGetByDocEntry(BxDBConnectionParams session, int docEntry)
        {
            using (var dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        // Looks the order up by its DocEntry column with the same read, commit and
                        // wrap pattern.
                        string clause = BxPPSDataSet.Me.PurchaseOrders.DocEntryColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(docEntry);
                        BxPPSDataSet.PurchaseOrdersRow ret = dal.PurchaseOrderQuery(tx, clause, null);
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
        
        public virtual BxPPSDataSet.PurchaseQuotationsRow PurchaseQuotationGetByDocEntry(BxDBConnectionParams session, int docEntry)
        {
            using (var dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        // Same lookup as for orders, applied to purchase quotations through
                        // PurchaseQuotationQuery.
                        string clause = BxPPSDataSet.Me.PurchaseQuotations.DocEntryColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(docEntry);
                        BxPPSDataSet.PurchaseQuotationsRow ret = dal.PurchaseQuotationQuery(tx, clause, null);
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

        public virtual BxPPSDataSet.PurchaseRequestsRow PurchaseRequestGetByDocEntry(BxDBConnectionParams session, int docEntry)
        {
            using (var dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        // Same lookup applied to purchase requests through PurchaseRequestQuery.
                        string clause = BxPPSDataSet.Me.PurchaseRequests.DocEntryColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(docEntry);
                        BxPPSDataSet.PurchaseRequestsRow ret = dal.PurchaseRequestQuery(tx, clause, null);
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
        
        public virtual BxPPSDataSet.PurchaseOrders_LinesDataTable PurchaseOrderLinesQueryByItemCode(BxDBConnectionParams session, string itemCode)
        {
            using (var dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        // Queries the lines table straight through the transaction instead of a
                        // DAL row query, so every line with the item comes back, sorted by
                        // DocEntrySBO so lines of one document stay together.
                        string clause = BxPPSDataSet.Me.PurchaseOrders_Lines.ItemCodeColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(itemCode);
                        string sort = BxPPSDataSet.Me.PurchaseOrders_Lines.DocEntrySBOColumn.ColumnName;
                        BxPPSDataSet.PurchaseOrders_LinesDataTable ret = tx.QueryDataTable<BxPPSDataSet.PurchaseOrders_LinesDataTable>(clause, sort);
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

        public virtual BxPPSDataSet.PurchaseOrders_LinesDataTable PurchaseOrderLinesQueryByDocEntry(BxDBConnectionParams session, int docEntry)
        {
            // vraci data integrovne
            using (var dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        // Filters on DocEntrySBO with no sort, so the line order is whatever the
                        // database returns.
                        string clause = BxPPSDataSet.Me.PurchaseOrders_Lines.DocEntrySBOColumn.ClauseEQ(docEntry);
                        BxPPSDataSet.PurchaseOrders_LinesDataTable lines = tx.QueryDataTable<BxPPSDataSet.PurchaseOrders_LinesDataTable>(clause, null);
                        tx.Commit();
                        return lines;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        public virtual BxPPSDataSet.PurchaseOrders_LinesDataTable PurchaseOrderLinesQueryMTODependingOnProductionOrder(BxDBConnectionParams session, int prodOrderDocEntry)
        {
            // vraci data integrovne
            using (var dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        // Joins purchase order lines to OrderRecomTopOrderLinesReference rows that
                        // belong to the given parent production order and have the purchase order
                        // type. ClauseEQ with a column argument compares two columns, which links
                        // each reference row to a line by document entry and line number. A line
                        // matched by several reference rows appears once for each row. The result
                        // is ordered by document and then by line.
                        string query = "SELECT " + BxPPSDataSet.Me.PurchaseOrders_Lines.QDBTableName() + ".* FROM " +
                            BxPPSDataSet.Me.PurchaseOrders_Lines.QDBTableName() + ", " +
                            BxPPSDataSet.Me.OrderRecomTopOrderLinesReference.QDBTableName() +
                            " WHERE " + BxPPSDataSet.Me.OrderRecomTopOrderLinesReference.ParentProdOrderDocEntryColumn.ClauseEQ(prodOrderDocEntry) + 
                            " AND " + BxPPSDataSet.Me.OrderRecomTopOrderLinesReference.OrderTypeColumn.ClauseEQ(BxPPSDataSet.VVOrderType.ToString(BxPPSDataSet.VVOrderTypeEnum.PurchaseOrder)) +
                            " AND " + BxPPSDataSet.Me.PurchaseOrders_Lines.DocEntrySBOColumn.ClauseEQ(BxPPSDataSet.Me.OrderRecomTopOrderLinesReference.PurchaseOrderDocEntryColumn) +
                            " AND " + BxPPSDataSet.Me.PurchaseOrders_Lines.LineNumSBOColumn.ClauseEQ(BxPPSDataSet.Me.OrderRecomTopOrderLinesReference.PurchaseOrderDocLineColumn) +
                            " ORDER BY " + BxPPSDataSet.Me.PurchaseOrders_Lines.DocEntrySBOColumn.QDBColumnName() + ", " + 
                            BxPPSDataSet.Me.PurchaseOrders_Lines.LineNumSBOColumn.QDBColumnName();

                        BxPPSDataSet.PurchaseOrders_LinesDataTable lines = tx.QueryDataTable<BxPPSDataSet.PurchaseOrders_LinesDataTable>(query);
                        tx.Commit();
                        return lines;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }
                
        public virtual BxPPSDataSet.ProductionOrderOperationDataTable ProductionOrderOperationsQueryForWorkshopMonitor(BxDBConnectionParams session)
        {
            using (var dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        // Selects in-house operations of production orders whose status is not "L"
                        // and that are started but not finished. Example: planned 10, completed 3,
                        // rejected 1 gives 10 > 4 and 4 > 0, so the row is kept. Completed 0 with
                        // rejected 0 fails the second test, and completed 8 with rejected 2 fails
                        // the first. The newest end date and time come first.
                        string query = "SELECT " + BxPPSDataSet.Me.ProductionOrderOperation.QDBTableName() + ".* FROM " +
                            BxPPSDataSet.Me.ProductionOrderOperation.QDBTableName() + ", " + BxPPSDataSet.Me.ProductionOrders.QDBTableName() +
                            " WHERE " + BxPPSDataSet.Me.ProductionOrderOperation.ProductionOrderDocEntryColumn.ClauseEQ(BxPPSDataSet.Me.ProductionOrders.DocEntryColumn) +
                            " AND " + BxPPSDataSet.Me.ProductionOrders.StatusColumn.ClauseNE("L") + " AND " +
                            BxPPSDataSet.Me.ProductionOrderOperation.PlannedQuantityColumn.QDBColumnName() + " > " +
                            BxPPSDataSet.Me.ProductionOrderOperation.CompletedQuantityColumn.QDBColumnName() + " + " + BxPPSDataSet.Me.ProductionOrderOperation.RejectedQuantityColumn.QDBColumnName() + 
                            " AND " + BxPPSDataSet.Me.ProductionOrderOperation.CompletedQuantityColumn.QDBColumnName() + " + " + BxPPSDataSet.Me.ProductionOrderOperation.RejectedQuantityColumn.QDBColumnName() + " > 0 " + 
                            " AND " +
                            BxPPSDataSet.Me.ProductionOrderOperation.IsOutsourcedColumn.ClauseEQ(false) + " ORDER BY " +
                            BxPPSDataSet.Me.ProductionOrderOperation.EndDateColumn.QDBColumnName() + " DESC, " +
                            BxPPSDataSet.Me.ProductionOrderOperation.EndTimeColumn.QDBColumnName() + " DESC";

                        BxPPSDataSet.ProductionOrderOperationDataTable ret = tx.QueryDataTable<BxPPSDataSet.ProductionOrderOperationDataTable>(query);
                        // pro rychlost: virtualni sloupec nahrazujici nazvy hlavnich produktu v operacich vyrabejicich
                        foreach (BxPPSDataSet.ProductionOrderOperationRow row in ret.Rows)
                            row.MainProductNameTrans = ItemGetNameByItemCode_InTX(tx, row.MainProductCode, false);
                        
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

        public virtual BxPPSDataSet.PurchaseOrders_LinesRow PurchaseOrderLineGetByDocEntryAndItemCode(BxDBConnectionParams session, int docEntry, string itemCode)
        {
            using (var dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        // Matches on both the document entry and the item code. Which row comes
                        // back when a document has several lines with that item is left to
                        // PurchaseOrderLineQuery.
                        string clause =
                            BxPPSDataSet.Me.PurchaseOrders_Lines.DocEntryColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(docEntry) + " AND " +
                            BxPPSDataSet.Me.PurchaseOrders_Lines.ItemCodeColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(itemCode);
                        BxPPSDataSet.PurchaseOrders_LinesRow ret = dal.PurchaseOrderLineQuery(tx, clause, null);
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

        public virtual BxPPSDataSet.PurchaseQuotations_LinesRow PurchaseQuotationLineGetByDocEntryAndItemCode(BxDBConnectionParams session, int docEntry, string itemCode)
        {
            using (var dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        // Same two-column match as for order lines, applied to purchase quotation
                        // lines.
                        string clause =
                            BxPPSDataSet.Me.PurchaseQuotations_Lines.DocEntryColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(docEntry) + " AND " +
                            BxPPSDataSet.Me.PurchaseQuotations_Lines.ItemCodeColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(itemCode);
                        BxPPSDataSet.PurchaseQuotations_LinesRow ret = dal.PurchaseQuotationLineQuery(tx, clause, null);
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

        /// <summary>
        /// Takes no session and opens a parameterless read-only transaction. It returns the single
        /// matching line, null when none match, and throws when more than one matches.
        /// </summary>
        public virtual BxPPSDataSet.PurchaseOrders_LinesRow PurchaseOrderLineGetByDocEntryAndLineNum(int docEntry, int lineNum)
        {
            using (BxIDALTransaction tx = StartADONETReadOnlyTransaction())
            {
                try
                {
                    string clause =
                        BxPPSDataSet.Me.PurchaseOrders_Lines.DocEntryColumn.ClauseEQ(docEntry) + " AND " +
                        BxPPSDataSet.Me.PurchaseOrders_Lines.LineNumSBOColumn.ClauseEQ(lineNum);
                    BxPPSDataSet.PurchaseOrders_LinesDataTable rows = tx.QueryDataTable<BxPPSDataSet.PurchaseOrders_LinesDataTable>(clause, null);
                    tx.Commit();
                    // Example: one matching row is returned as is, three rows raise "Too many
                    // rows.", and zero rows return null. The count is checked after the commit, so
                    // the exception passes through the catch below and is wrapped like any other
                    // failure.
                    if (rows.Count == 1) return rows[0];
                    if (rows.Count > 1) throw new Exception("Too many rows.");
                    return null;
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        public virtual BxPPSDataSet.PurchaseOrderLineExtensionDataTable PurchaseOrderLineExtensionsQueryByOperationBxId(BxDBConnectionParams session, string bxId)
        {
            using (var dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                // This wrapper opens a regular, not read-only, transaction and passes the work to
                // the InTransaction variant together with its own dal and tx.
                using (BxIADONETTransaction tx = StartADONETTransaction(dal, session))
                {
                    try
                    {
                        // The query is delegated so callers that already hold a transaction can
                        // run the same filter through the InTransaction method.
                        BxPPSDataSet.PurchaseOrderLineExtensionDataTable ret = PurchaseOrderLineExtensionsQueryByOperationBxIdInTransaction(bxId, dal, tx);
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

        public virtual BxPPSDataSet.PurchaseQuotationLineExtensionDataTable PurchaseQuotationLineExtensionsQueryByOperationBxId(BxDBConnectionParams session, string bxId)
        {
            using (var dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                // Same wrapper pattern as the order-line extension query, applied to quotation
                // line extensions.
                using (BxIADONETTransaction tx = StartADONETTransaction(dal, session))
                {
                    try
                    {
                        BxPPSDataSet.PurchaseQuotationLineExtensionDataTable ret = PurchaseQuotationLineExtensionsQueryByOperationBxIdInTransaction(bxId, dal, tx);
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

        public BxPPSDataSet.PurchaseOrderLineExtensionDataTable PurchaseOrderLineExtensionsQueryByOperationBxIdInTransaction(string bxId, BxPPSDALModules.BxPPSDALModule dal, BxIADONETTransaction tx)
        {
            // Filters extensions whose ProductionOrderOperationLineID equals bxId. There is no
            // commit or rollback, so the caller's transaction decides the outcome.
            string clause = BxPPSDataSet.Me.PurchaseOrderLineExtension.ProductionOrderOperationLineIDColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(bxId);
            BxPPSDataSet.PurchaseOrderLineExtensionDataTable ret = dal.PurchaseOrderLineExtensionsQuery(tx, clause, null);
            return ret;
        }

        public BxPPSDataSet.PurchaseQuotationLineExtensionDataTable PurchaseQuotationLineExtensionsQueryByOperationBxIdInTransaction(string bxId, BxPPSDALModules.BxPPSDALModule dal, BxIADONETTransaction tx)
        {
            // Same filter as the purchase order variant, applied to quotation line extensions and
            // running in the caller's transaction.
            string clause = BxPPSDataSet.Me.PurchaseQuotationLineExtension.ProductionOrderOperationLineIDColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(bxId);
            BxPPSDataSet.PurchaseQuotationLineExtensionDataTable ret = dal.PurchaseQuotationLineExtensionsQuery(tx, clause, null);
            return ret;
        }

        public virtual BxPPSDataSet.PurchaseOrderLineExtensionDataTable PurchaseOrderLineExtensionsQueryByOperationBxIdAndSupplierCode(BxDBConnectionParams session, string bxId, string cardCode)
        {
            using (var dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        // Narrows the operation match to one supplier by also comparing the
                        // Supplier column with cardCode; both values are quoted through ClauseEQ.
                        string clause = BxPPSDataSet.Me.PurchaseOrderLineExtension.ProductionOrderOperationLineIDColumn.ClauseEQ(bxId) + " AND " +
                            BxPPSDataSet.Me.PurchaseOrderLineExtension.SupplierColumn.ClauseEQ(cardCode);
                        BxPPSDataSet.PurchaseOrderLineExtensionDataTable ret = dal.PurchaseOrderLineExtensionsQuery(tx, clause, null);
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
    }

}
