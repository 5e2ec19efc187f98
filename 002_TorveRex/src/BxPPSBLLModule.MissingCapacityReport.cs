/*
 * Business-layer operations for material waiters, production orders and the missing-capacity
 * report. Each public method gets a DAL module for the session and runs its work inside one
 * transaction, which is committed on success or rolled back and rethrown as a wrapping exception.
 * Production order updates run in two steps: a DI API transaction first aligns the ERP order
 * status, and only when the order was found does an ADO.NET transaction write the order and its
 * lines. Missing-capacity reports are stored as report rows with child info rows, linked through
 * MissingCapacityCode. Saving assigns new sequence codes, deletes the stored reports and info rows
 * for the same production orders, then writes the new rows. The delete helpers and the dictionary
 * lookup split code lists into chunks of at most 1000.
 */
using System;
using System.Collections.Generic;

using TxDataSets;

using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using TorveRex;
using BxPPSDALModules;


using BxDALInterfaces;
using BxDALforADONET;
using BxDALforSBODIAPI;

using BxLib;
using BxLibCore;

using SAPbobsCOM;
using BxPPSLocalization;

namespace TorveRex
{
	public partial class BxPPSBLLModule : BxBLLModule
	{		
        /// <summary>
        /// Returns the material waiters rows for one item code, read by the DAL inside a read-only
        /// transaction. Any failure rolls back and is rethrown with the same message, keeping the
        /// original as the inner exception.
        /// </summary>
        public virtual BxPPSDataSet.MaterialWaitersReportDataTable MaterialWaitersQueryByItemCode(BxDBConnectionParams session, string itemCode)
        {
            // The DAL module comes from the manager for this session and is disposed after the
            // transaction's own using block ends.
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        BxPPSDataSet.MaterialWaitersReportDataTable ret = dal.MaterialWaitersQueryByItemCode(tx, itemCode);
                        tx.Commit();
                        return ret;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                } //using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
            } // using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
        }

        /// <summary>
        /// Loads production order lines for the material requirements report using the caller's
        /// query parameters. The DAL runs the query, and this method only wraps it in a read-only
        /// transaction.
        /// </summary>
        public virtual BxPPSDataObjectSet.ProductionOrders_LinesObjectList ProdOrderLinesDataQueryForMaterialRequirementsReport(BxDBConnectionParams session, BxPPSDataSet.QueryParameters parameters)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        var ret = dal.ProdOrderLinesDataQueryForMaterialRequirementsReport(tx, parameters);
                        tx.Commit();
                        return ret;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                } //using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
            } // using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
        }

        /// <summary>
        /// Returns production orders that have at least one resource allocation on the given work
        /// center whose DateFrom passes the ClauseGT test against dateFrom. Results are sorted by
        /// DocEntry.
        /// </summary>
        public virtual BxPPSDataObjectSet.ProductionOrdersObjectList ProdOrdersQueryByWorkCenterAndDateFrom(BxDBConnectionParams session, string wcCode, DateTime dateFrom)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        // The filter is a subquery of the form DocEntry IN (SELECT DISTINCT
                        // ProductionOrderDocEntry FROM the resource allocation table WHERE ...),
                        // so an order with several matching allocations still appears once. Column
                        // names come from the dataset schema, and QDBTableName builds the table
                        // name.
                        string filter = BxPPSDataSet.Me.ProductionOrders.DocEntryColumn.ColumnName 
                                        + " IN (SELECT DISTINCT " + BxPPSDataSet.Me.ResourceAllocation.ProductionOrderDocEntryColumn.ColumnName
                                        + " FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ResourceAllocation)
                                        + " WHERE " + ClauseGT(BxPPSDataSet.Me.ResourceAllocation.DateFromColumn, dateFrom)
                                        + " AND " + ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.WorkCenterCodeColumn, wcCode) + ")";
                        string orderBy = BxPPSDataSet.Me.ProductionOrders.DocEntryColumn.ColumnName;
                        var ret = dal.ProdOrderQueryTable(tx, filter, orderBy);
                        tx.Commit();
                        return ret;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                } //using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
            } // using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
        }

        /// <summary>
        /// Pushes a production order's status to the ERP through the DI API. Then, only if the
        /// order exists there, it saves the order and its lines through the DAL. When a callback is
        /// given, it is told which phase is running: true just before the ERP Update, false before
        /// the database write. The two steps use separate transactions, so a failure in the second
        /// does not undo an ERP change that has already been committed.
        /// </summary>
        public virtual void ProdOrderUpdateWithProdOrderLines(BxDBConnectionParams session, BxPPSDataObjectSet.ProductionOrdersObjectRow prodOrder, bool newOperations, OnProductionOrderUpdate onProductionOrderUpdate, object userData)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                // Declared outside the first transaction so the second phase can see whether
                // GetByKey found the order.
                bool exists = false;
                using (BxISBODITransaction tx = this.StartSBODITransaction(dal, session, false))
                {
                    try
                    {
                        tx.AuditDisable();
                        SAPbobsCOM.ProductionOrders sbo_prdord = (SAPbobsCOM.ProductionOrders)tx.Company.GetBusinessObject(BoObjectTypes.oProductionOrders);
                        // AbsoluteEntrySBO is the key. When no ERP order has it, the status block
                        // is skipped, the transaction commits with no changes, and the method ends
                        // without error and without the database write.
                        exists = sbo_prdord.GetByKey(prodOrder.AbsoluteEntrySBO);
                        bool erpCallFailed = false;
                        bool needUpdate = false;

                        if (exists)
                        {
                            // Each target status is applied only when it differs from the ERP
                            // value, so an order already in the wanted state causes no Update call
                            // and no callback. Statuses other than the four handled here leave the
                            // ERP order unchanged.
                            if (prodOrder.ProductionOrderStatusSBO == BxPPSDataSet.VVProductionOrderStatusEnum.Released)
                            {
                                if (sbo_prdord.ProductionOrderStatus != BoProductionOrderStatusEnum.boposReleased)
                                {
                                    sbo_prdord.ProductionOrderStatus = BoProductionOrderStatusEnum.boposReleased;
                                    needUpdate = true;
                                }
                            }
                            else if (prodOrder.ProductionOrderStatusSBO == BxPPSDataSet.VVProductionOrderStatusEnum.Planned)
                            {
                                if (sbo_prdord.ProductionOrderStatus != BoProductionOrderStatusEnum.boposPlanned)
                                {
                                    sbo_prdord.ProductionOrderStatus = BoProductionOrderStatusEnum.boposPlanned;
                                    needUpdate = true;
                                }
                            }
                            else if (prodOrder.ProductionOrderStatusSBO == BxPPSDataSet.VVProductionOrderStatusEnum.Closed)
                            {
                                if (sbo_prdord.ProductionOrderStatus != BoProductionOrderStatusEnum.boposClosed)
                                {
                                    sbo_prdord.ProductionOrderStatus = BoProductionOrderStatusEnum.boposClosed;
                                    needUpdate = true;
                                }
                            }
                            else if (prodOrder.ProductionOrderStatusSBO == BxPPSDataSet.VVProductionOrderStatusEnum.Cancelled)
                            {
                                // Cancellation goes through Cancel() rather than a status
                                // assignment and leaves needUpdate false, so neither the callback
                                // nor Update runs for it. A non-zero return marks the call as
                                // failed.
                                if (sbo_prdord.ProductionOrderStatus != BoProductionOrderStatusEnum.boposCancelled)
                                {
                                    int ret = sbo_prdord.Cancel();
                                    if (ret != 0)
                                        erpCallFailed = true;
                                }
                            }

                            // Example: local status Released, ERP status Planned. The status is
                            // set and needUpdate becomes true, so the callback runs with true and
                            // then Update is called; a non-zero result flags the failure.
                            if (needUpdate)
                            {
                                if (onProductionOrderUpdate != null)
                                {
                                    onProductionOrderUpdate(prodOrder, true, userData);
                                }

                                if (sbo_prdord.Update() != 0)
                                    erpCallFailed = true;
                            }
                            // The last error from the company connection goes into the message.
                            if (erpCallFailed)
                            {
                                string sserr = tx.Company.GetLastErrorDescription();
                                // This throw is caught by the catch below, which rolls back and
                                // wraps it again with the order details.
                                throw new Exception("Couldn't set Production Order state (DocNum : " + prodOrder.DocumentNumberSBO + ", Error: " + sserr + ")");
                            }
                        }

                        tx.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Any failure, including a flagged ERP error, rolls back the DI API
                        // transaction. It is rethrown with the order's document number, absolute
                        // entry and target status, keeping the original as the inner exception.
                        tx.Rollback();
                        throw new Exception("Error in ProdOrderUpdateWithProdOrderLines: \r\nProduction Order: " 
                            + prodOrder.DocumentNumberSBO + " (" + prodOrder.AbsoluteEntrySBO 
                            + ") \r\nState to set: " + prodOrder.ProductionOrderStatusSBO + "\r\n", ex);
                    }
                } // using (BxISBODITransaction tx = this.StartSBODITransaction(dal, session, false))

                // Runs only after the DI API transaction has been committed and disposed, and only
                // for orders that were found in the ERP.
                if (exists == true)
                {
                    using (BxIADONETTransaction tx = this.StartADONETTransaction(dal, session))
                    {
                        try
                        {
                            tx.AuditDisable();

                            if (onProductionOrderUpdate != null)
                            {
                                onProductionOrderUpdate(prodOrder, false, userData);
                            }

                            // The write goes through the in-transaction helper, so the order and
                            // its lines are saved inside this ADO.NET transaction and share its
                            // commit or rollback.
                            ProdOrderUpdateWithProdOrderLinesInTransaction(prodOrder, newOperations,
                                dal, tx);
                            tx.Commit();
                        }
                        catch (System.Exception ex)
                        {
                            tx.Rollback();
                            throw new System.Exception(ex.Message, ex);
                        }
                    } //using (BxIADONETTransaction tx = this.StartADONETTransaction(dal, session))
                }
            }
        }

        /// <summary>
        /// Writes a production order and its lines with the caller's DAL module and transaction,
        /// passing null as the DAL's last argument. It does not commit, so the caller owns commit
        /// and rollback.
        /// </summary>
        public void ProdOrderUpdateWithProdOrderLinesInTransaction(BxPPSDataObjectSet.ProductionOrdersObjectRow prodOrder, bool newOperations,
            BxPPSDALModule dal, BxIADONETTransaction tx)
        {
            dal.ProdOrderUpdateProdOrderAndLines(tx, prodOrder, newOperations, null);
        }

        /// <summary>
        /// Returns the purchase order line extensions for the operation given by objEntry. It
        /// delegates to PurchaseOrderLineExtensionsQueryByOperationBxId and wraps the call in a
        /// transaction that is committed on success and rolled back on failure.
        /// </summary>
        public virtual BxPPSDataSet.PurchaseOrderLineExtensionDataTable ProdOrderOperationPurchaseOrdersGetByOperationObjEntry(BxDBConnectionParams session, string objEntry)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = this.StartADONETTransaction(dal, session))
                {
                    try
                    {
                        BxPPSDataSet.PurchaseOrderLineExtensionDataTable ret = this.PurchaseOrderLineExtensionsQueryByOperationBxId(session, objEntry);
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
        /// Deletes the given reports and their info lines in one transaction, so a failure leaves
        /// both tables as they were. Rows are matched by their Code values, so the table must carry
        /// the codes of stored rows.
        /// </summary>
        public virtual void MissingCapacityReportDelete(BxDBConnectionParams session, BxPPSDataSet.MissingCapacityReportDataTable missingCapacityReport)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = this.StartADONETTransaction(dal, session))
                {
                    try
                    {
                        MissingCapacityReportDeleteInner(missingCapacityReport, tx);
                        tx.Commit();
                    }
                    catch (Exception e)
                    {
                        tx.Rollback();
                        throw new Exception("Error in MissingCapacityReportDelete", e);
                    }
                } //using (BxIADONETTransaction tx = this.StartADONETTransaction(dal, session))
            } //using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
        }
	
        /// <summary>
        /// Info lines are deleted first, in one batch for each report that has any; then all report
        /// codes are deleted together. A report whose MissingCapacityInfoLines is null or empty
        /// only has its own row deleted. An empty table issues no SQL.
        /// </summary>
        private void MissingCapacityReportDeleteInner(BxPPSDataSet.MissingCapacityReportDataTable missingCapacityReport, BxIADONETTransaction tx)
        {
            foreach (BxPPSDataSet.MissingCapacityReportRow missingCapacity in missingCapacityReport)
            {
                if (missingCapacity.MissingCapacityInfoLines != null && missingCapacity.MissingCapacityInfoLines.Count > 0)
                {
                    List<string> codes = new List<string>();
                    foreach (BxPPSDataSet.MissingCapacityInfoRow missingCapacityInfo in missingCapacity.MissingCapacityInfoLines)
                    {
                        codes.Add(missingCapacityInfo.Code);
                    }
                    MissingCapacityInfoDeleteInner(tx, codes);
                }
            }
            if (missingCapacityReport.Count > 0)
            {
                List<string> codes = new List<string>();
                foreach (BxPPSDataSet.MissingCapacityReportRow missingCapacity in missingCapacityReport)
                {
                    codes.Add(missingCapacity.Code);
                }

                MissingCapacityReportDeleteInner(tx, codes);
            }
        }

        /// <summary>
        /// Deletes report rows by code with DELETE ... WHERE Code IN (...), using at most 1000
        /// codes per statement. The list passed in is consumed and is empty when the method
        /// returns. Example: 2500 codes give three statements, with 1000, 1000 and 500 codes.
        /// </summary>
        private void MissingCapacityReportDeleteInner(BxIADONETTransaction tx, List<string> codes)
        {
            if (codes != null && codes.Count > 0)
            {
                List<string> codesToDelete = new List<string>();

                while (codes.Count > 0)
                {
                    // Handle oracle 1000 InClause limitation
                    if (codes.Count > 1000)
                    {
                        // GetRange copies the first 1000 codes before RemoveRange drops them, so
                        // each pass removes exactly what it deletes, and the loop ends when the
                        // list is empty.
                        codesToDelete = codes.GetRange(0, 1000);
                        codes.RemoveRange(0, 1000);
                    }
                    else
                    {
                        codesToDelete = codes.GetRange(0, codes.Count);
                        codes.Clear();
                    }

                    // ClauseIN builds the IN condition from the current chunk, and the statement
                    // runs directly through ExecuteSQL in the caller's transaction.
                    string filter = "DELETE FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.MissingCapacityReport) +
                        " WHERE" + BxCoreUtility.ClauseIN(BxPPSDataSet.Me.MissingCapacityReport.CodeColumn, codesToDelete);
                    tx.ExecuteSQL(filter);
                }
            }
        }
        
        /// <summary>
        /// Same chunked delete as the report version, but on the info table. It also empties the
        /// list it is given.
        /// </summary>
        private void MissingCapacityInfoDeleteInner(BxIADONETTransaction tx, List<string> codes)
        {
            if (codes != null && codes.Count > 0)
            {
                List<string> codesToDelete = new List<string>();

                while (codes.Count > 0)
                {
                    // Handle oracle 1000 InClause limitation
                    if (codes.Count > 1000)
                    {
                        codesToDelete = codes.GetRange(0, 1000);
                        codes.RemoveRange(0, 1000);
                    }
                    else
                    {
                        codesToDelete = codes.GetRange(0, codes.Count);
                        codes.Clear();
                    }

                    string filter = "DELETE FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.MissingCapacityInfo) +
                        " WHERE" + BxCoreUtility.ClauseIN(BxPPSDataSet.Me.MissingCapacityInfo.CodeColumn, codesToDelete);
                    tx.ExecuteSQL(filter);
                }
            }
        }

		/// <summary>
		/// Saves the reports with auditing left on.
		/// </summary>
		public virtual void MissingCapacityReportUpdate(BxDBConnectionParams session, BxPPSDataSet.MissingCapacityReportDataTable missingCapacityReport)
        {
			MissingCapacityReportUpdate(session, missingCapacityReport, true);
        }
		
		/// <summary>
		/// Saves a full set of reports and info lines in one transaction. With useAudit false,
		/// auditing is disabled on the transaction before any write. A failure rolls back
		/// everything, including the deletes of the older rows.
		/// </summary>
		public virtual void MissingCapacityReportUpdate(BxDBConnectionParams session, BxPPSDataSet.MissingCapacityReportDataTable missingCapacityReport, bool useAudit)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = this.StartADONETTransaction(dal, session))
                {
                    try
                    {
						if (!useAudit)
							tx.AuditDisable();
						MissingCapacityReportUpdateInner(missingCapacityReport, tx, dal);
						tx.Commit();
					}
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception("Error in MissingCapacityReportUpdate", ex);
                    }
                } //using (BxIADONETTransaction tx = this.StartADONETTransaction(dal, session))
            } //using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
        }

        /// <summary>
        /// Replaces the stored missing-capacity data for every production order in the table: it
        /// assigns fresh codes, deletes the stored reports and info lines for those orders, fills
        /// in product names and writes the new rows. The order matters. Codes must exist before
        /// info rows can point to their report, and the delete runs before UpdateUserTable, so it
        /// only sees rows that were already stored.
        /// </summary>
        private void MissingCapacityReportUpdateInner(BxPPSDataSet.MissingCapacityReportDataTable missingCapacityReport, BxIADONETTransaction tx, BxPPSDALModule dal)
        {
            List<string> productCodes = new List<string>();
            List<int> prodOrderDocEntries = new List<int>();
            // One sequence value is needed per report and per info line. Example: two reports with
            // three and zero info lines give seqCount 1 + 3 + 1 + 0 = 5.
            int seqCount = 0;
            foreach (BxPPSDataSet.MissingCapacityReportRow row in missingCapacityReport)
            {
                ++seqCount;
                if (row.MissingCapacityInfoLines != null)
                    seqCount += row.MissingCapacityInfoLines.Count;
            }
            string nextCode;
            string seqBase;
            // Reserves a block of seqCount values. nextCode receives the starting point that
            // IncrementSequence advances in the loop below.
            BxPPS_BLL.BxPPS_BLLModulesManager.Get(tx.DBConnectionParams).GetSequenceService().GetBlock(seqCount, out nextCode, out seqBase);

            foreach (BxPPSDataSet.MissingCapacityReportRow row in missingCapacityReport)
            {
                string seqVal;
                // The report's Name and Code both get the same new sequence value.
                row.Name = seqVal = BxPPS_BLL.BxPPS_BLLModulesManager.Get(tx.DBConnectionParams).IncrementSequence(ref nextCode);
                row.Code = seqVal;
                productCodes.Add(row.ProductCode);
                if (row.MissingCapacityInfoLines != null)
                {
                    foreach (BxPPSDataSet.MissingCapacityInfoRow missingCapacityInfo in row.MissingCapacityInfoLines)
                    {
                        missingCapacityInfo.Name = seqVal = BxPPS_BLL.BxPPS_BLLModulesManager.Get(tx.DBConnectionParams).IncrementSequence(ref nextCode);
                        missingCapacityInfo.Code = seqVal;
                        // Links each info line to its parent report through the report's newly
                        // assigned code.
                        missingCapacityInfo.MissingCapacityCode = row.Code;
                    }
                }

                // Doc entries may repeat when several reports belong to the same production order;
                // they only feed the IN filter of the lookup below.
                prodOrderDocEntries.Add(row.ProductionOrderDocEntry);
            }

            if (prodOrderDocEntries.Count > 0)
            {
                // Passing withInfo as true makes the lookup also collect each stored report's info
                // line codes, so both tables can be cleared for these production orders.
                var missingCapacityReportsDictionary = MissingCapacityReportByProdOrderDocEntriesToDictionaryInner(prodOrderDocEntries, true, tx);
                    
                List<string> MissingCapacityInfoCodes = new List<string>();
                foreach (var reportEntry in missingCapacityReportsDictionary)
                {
                    MissingCapacityInfoCodes.AddRange(reportEntry.Value);
                }
                // Info lines are deleted before their reports, the same order used by the
                // table-based delete.
                MissingCapacityInfoDeleteInner(tx, MissingCapacityInfoCodes);

                MissingCapacityReportDeleteInner(tx, new List<string>(missingCapacityReportsDictionary.Keys));
            }

            // All product codes, possibly repeated, are resolved in one items query. A report
            // whose product is not found keeps its current ProductName.
            BxPPSDataSet.ItemsDataTable itemsTableItemCode = this.ItemsQueryByItemCodes_InTX(tx, productCodes);
            foreach (BxPPSDataSet.MissingCapacityReportRow row in missingCapacityReport)
            {
                BxPPSDataSet.ItemsRow itmrow = itemsTableItemCode.FindByItemCode(row.ProductCode);
                if (itmrow != null)
                    row.ProductName = itmrow.ItemNameSBO;
            }
            // The items table is only needed for the names and is released here.
            BxPPSDataSet.ClearDisposeNullDataTable(itemsTableItemCode);

            // Reports are written before the info lines that reference their codes.
            tx.UpdateUserTable(missingCapacityReport);

            foreach (BxPPSDataSet.MissingCapacityReportRow row in missingCapacityReport)
            {
                if (row.MissingCapacityInfoLines != null)
                    tx.UpdateUserTable(row.MissingCapacityInfoLines);
            }
        }

		/// <summary>
		/// Loads the report with the given code, plus its info lines when withInfo is set, inside a
		/// read-only transaction.
		/// </summary>
		public virtual BxPPSDataSet.MissingCapacityReportDataTable MissingCapacityReportByCode(BxDBConnectionParams session, string code, bool withInfo)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        BxPPSDataSet.MissingCapacityReportDataTable ret = MissingCapacityReportByCodeInner(code, withInfo, tx);
                        tx.Commit();
                        return ret;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception("Error in MissingCapacityReportByCode", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Filters reports by Code equality. With withInfo, each returned report gets its info
        /// lines from a separate query ordered by info Code; without it, MissingCapacityInfoLines
        /// is not assigned here.
        /// </summary>
        private static BxPPSDataSet.MissingCapacityReportDataTable MissingCapacityReportByCodeInner(string code, bool withInfo, BxIADONETTransaction tx)
        {
            BxPPSDataSet.MissingCapacityReportDataTable MissingCapacityReportTable = tx.QueryDataTable<BxPPSDataSet.MissingCapacityReportDataTable>
                (BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.MissingCapacityReport.CodeColumn, code), null);

            if (withInfo)
            {
                foreach (BxPPSDataSet.MissingCapacityReportRow missRow in MissingCapacityReportTable)
                {
                    missRow.MissingCapacityInfoLines = tx.QueryDataTable<BxPPSDataSet.MissingCapacityInfoDataTable>
                        (BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.MissingCapacityInfo.MissingCapacityCodeColumn, missRow.Code),
                         BxCoreUtility.DBColumnName(BxPPSDataSet.Me.MissingCapacityInfo.CodeColumn));
                }
            }
            return MissingCapacityReportTable;
        }

		/// <summary>
		/// Runs a caller-supplied filter and order-by against the report table; the filter text is
		/// passed to QueryDataTable as given.
		/// </summary>
		public virtual BxPPSDataSet.MissingCapacityReportDataTable MissingCapacityReportQuery(BxDBConnectionParams session, string filter, string orderBy, bool withInfo)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        BxPPSDataSet.MissingCapacityReportDataTable ret = MissingCapacityReportQueryInner(filter, orderBy, withInfo, tx);
                        tx.Commit();
                        return ret;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception("Error in MissingCapacityReportQuery", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a dictionary that maps each matching report code to the codes of its info lines,
        /// without keeping the data tables. With withInfo false, every list stays empty.
        /// </summary>
        private BxDictionary<string, List<string>>  MissingCapacityReportQueryToDictionaryInner(string filter, string orderBy, bool withInfo, BxIADONETTransaction tx)
        {
            BxDictionary<string, List<string>> ret = new BxDictionary<string, List<string>>();
            var missingCapacityReportTable = tx.QueryDataTable<BxPPSDataSet.MissingCapacityReportDataTable>(filter, orderBy);

            foreach (BxPPSDataSet.MissingCapacityReportRow mcRow in missingCapacityReportTable)
            {
                ret.Add(mcRow.Code, new List<string>());
            }

            // The report table is released once its codes have been copied into the keys.
            BxPPSDataSet.ClearDisposeNullDataTable(missingCapacityReportTable);

            if (withInfo)
            {
                if (ret.Keys.Count > 0)
                {
                    // IN queries over the report codes, split into chunks of 1000 like the
                    // delete helpers.
                    List<string> reportCodes = new List<string>(ret.Keys);
                    // Info lines are fetched with IN over at most 1000 report codes per query.
                    // Example: 2300 keys give queries over the ranges 0–999, 1000–1999 and
                    // 2000–2299.
                    for (int start = 0; start < reportCodes.Count; start += 1000)
                    {
                        // Handle oracle 1000 InClause limitation
                        List<string> codesChunk = reportCodes.GetRange(start, Math.Min(1000, reportCodes.Count - start));
                        var missingCapacityInfoTable = tx.QueryDataTable<BxPPSDataSet.MissingCapacityInfoDataTable>
                                (BxCoreUtility.ClauseIN(BxPPSDataSet.Me.MissingCapacityInfo.MissingCapacityCodeColumn, codesChunk),
                                 BxCoreUtility.DBColumnName(BxPPSDataSet.Me.MissingCapacityInfo.CodeColumn));

                        foreach (BxPPSDataSet.MissingCapacityInfoRow mcRow in missingCapacityInfoTable)
                        {
                            // Each info row's code is appended to the list of the report it points
                            // to, in the order the rows come back, which is by info Code.
                            ret[mcRow.MissingCapacityCode].Add(mcRow.Code);
                        }

                        BxPPSDataSet.ClearDisposeNullDataTable(missingCapacityInfoTable);
                    }
                }
            }
            return ret;
        }

		/// <summary>
		/// Same query as the dictionary version but keeps the full rows. With withInfo, it runs one
		/// info query per returned report.
		/// </summary>
		private BxPPSDataSet.MissingCapacityReportDataTable MissingCapacityReportQueryInner(string filter, string orderBy, bool withInfo, BxIADONETTransaction tx)
		{
			BxPPSDataSet.MissingCapacityReportDataTable MissingCapacityReportTable = tx.QueryDataTable<BxPPSDataSet.MissingCapacityReportDataTable>(filter, orderBy);

			if (withInfo)
			{
				foreach (BxPPSDataSet.MissingCapacityReportRow missRow in MissingCapacityReportTable)
				{
					missRow.MissingCapacityInfoLines = tx.QueryDataTable<BxPPSDataSet.MissingCapacityInfoDataTable>
                        (BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.MissingCapacityInfo.MissingCapacityCodeColumn, missRow.Code),
                         BxCoreUtility.DBColumnName(BxPPSDataSet.Me.MissingCapacityInfo.CodeColumn));
				}
			}
			return MissingCapacityReportTable;
		}

        /// <summary>
        /// A null or empty list returns a new empty table without querying, so ClauseIN is never
        /// built from an empty list on this path.
        /// </summary>
        public virtual BxPPSDataSet.MissingCapacityReportDataTable MissingCapacityReportByProdOrderDocEntries(BxDBConnectionParams session, List<int> prodOrderDocEntries, bool withInfo)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        BxPPSDataSet.MissingCapacityReportDataTable ret = (prodOrderDocEntries != null && prodOrderDocEntries.Count > 0) ? MissingCapacityReportByProdOrderDocEntriesInner(prodOrderDocEntries, withInfo, tx) : BxPPSDataSet.Me.NewMissingCapacityReportDataTable();
                        tx.Commit();
                        return ret;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception("Error in MissingCapacityReportByProdOrderDocEntries", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Selects reports whose ProductionOrderDocEntry is in the list, ordered by Code, and
        /// returns them as code-to-info-codes entries. The update uses it to find the rows to
        /// delete.
        /// </summary>
        private BxDictionary<string, List<string>> MissingCapacityReportByProdOrderDocEntriesToDictionaryInner(List<int> prodOrderDocEntries, bool withInfo, BxIADONETTransaction tx)
        {
            return this.MissingCapacityReportQueryToDictionaryInner(BxCoreUtility.ClauseIN<int>(BxPPSDataSet.Me.MissingCapacityReport.ProductionOrderDocEntryColumn, prodOrderDocEntries), BxCoreUtility.DBColumnName(BxPPSDataSet.Me.MissingCapacityReport.CodeColumn), withInfo, tx);
        }

		/// <summary>
		/// Same filter and ordering as the dictionary version, but returns the full report rows,
		/// with info lines when withInfo is set.
		/// </summary>
		private BxPPSDataSet.MissingCapacityReportDataTable MissingCapacityReportByProdOrderDocEntriesInner(List<int> prodOrderDocEntries, bool withInfo, BxIADONETTransaction tx)
		{
			return MissingCapacityReportQueryInner(BxCoreUtility.ClauseIN<int>(BxPPSDataSet.Me.MissingCapacityReport.ProductionOrderDocEntryColumn, prodOrderDocEntries), BxCoreUtility.DBColumnName(BxPPSDataSet.Me.MissingCapacityReport.CodeColumn), withInfo, tx);
		}

		/// <summary>
		/// Forwards to the three-argument overload with true as the last argument.
		/// </summary>
		public virtual void MissingCapacityReportDeleteRecommendationRows(BxDBConnectionParams session, string mrpScenario)
		{
			MissingCapacityReportDeleteRecommendationRows(session, mrpScenario, true);
		}
		
	}
}
