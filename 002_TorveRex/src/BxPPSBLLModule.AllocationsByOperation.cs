/*
 * Business-layer methods for outsourced production and resource allocation data in production
 * orders. Each public method gets a DAL module for the session and opens a read-only ADO.NET
 * transaction; the two create methods also open an SBO DI transaction. Each method then either
 * builds rows or runs filtered queries, and commits on success. On any exception it rolls back and
 * rethrows a new Exception that carries the same message and keeps the original as its inner
 * exception. The create methods scale each production order line to the quantity being received
 * and add a finished-product row for the order's last operation. The lookups by code return a
 * single row or null, and throw when more than one row matches.
 */
using BxDALInterfaces;
using BxLibCore;
using BxPPSDALModules;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using System;
using System.Collections.Generic;
using tDataSets = TxDataSets;
using SAPbobsCOM;

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {
        /// <summary>
        /// Writes one purchase order line product row per production order line, plus a
        /// finished-product row when operationObjEntry is the order's last operation. All rows go
        /// to the user table in a single UpdateUserTable call, so they are saved together or not at
        /// all. prodOrder.PlannedQuantitySBO must be non-zero, because decimal division by zero
        /// throws DivideByZeroException. That exception falls into the catch block like any other
        /// failure.
        /// </summary>
        public virtual void PurchaseOrderLineProductsCreate(BxDBConnectionParams session, BxPPSDataObjectSet.ProductionOrders_LinesObjectList products, string supplierCode, string operationObjEntry, BxPPSDataObjectSet.ProductionOrdersObjectRow prodOrder, string puOrderLineExtCode, decimal quantityReceived, decimal quantityToReceive)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                // The read-only ADO.NET transaction is used here only to look up the order's last
                // operation. It is committed after the SBO transaction.
                using (BxIADONETTransaction dalTx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    using (BxISBODITransaction sapTx = StartSBODITransaction(dalModule, session, false))
                    {
                        try
                        {
                            var plo = BxPPSDataSet.Me.NewPurchaseOrderLineProductsDataTable();

                            // Share of the planned order quantity covered by this receipt. For
                            // example, quantityToReceive 50 against PlannedQuantitySBO 200 gives
                            // 0.25, and every line below is scaled by that factor.
                            decimal prodQtyFactored = quantityToReceive / prodOrder.PlannedQuantitySBO;

                            foreach (BxPPSDataObjectSet.ProductionOrders_LinesObjectRow prod in products)
                            {
                                var newPLProd = plo.NewPurchaseOrderLineProductsRow();
                                newPLProd.PurchaseOrderLineExtensionCode = puOrderLineExtCode;
                                newPLProd.ProductionOrderOperationID = operationObjEntry;
                                newPLProd.ProductionOrderProductLineID = prod.BxID;
                                newPLProd.ProductCode = prod.ItemNoSBO;
                                newPLProd.ProductType = prod.ProductTypeTrans;
                                newPLProd.Supplier = supplierCode;
                                newPLProd.QuantityReceived = quantityReceived;
                                // The sign of the line's planned quantity is flipped before
                                // scaling. With a factor of 0.25, a line planned at 40 gives -10
                                // and a line planned at -40 gives 10.
                                newPLProd.QuantityToReceive = prodQtyFactored * -prod.PlannedQuantitySBO;

                                // Code and Name both get the same fresh number from the sequence
                                // service. The service is fetched again for each row, so every row
                                // gets its own number.
                                newPLProd.Name = newPLProd.Code = BxPPS_BLL.BxPPS_BLLModulesManager.Get(session).GetSequenceService().GetNextNumber();

                                plo.AddPurchaseOrderLineProductsRow(newPLProd);
                            }

                            //add row for main product line in the last operation
                            var lastOp = dalModule.ProdOrderLineGetLastOperationForDocEntry(dalTx, prodOrder.AbsoluteEntrySBO);
                            // The finished-product row is added only when the given operation ID
                            // equals the BxID of the last operation found for the order's
                            // AbsoluteEntrySBO. Any other operation gets component rows only.
                            if (operationObjEntry == lastOp.BxID)
                            {
                                var newPLProd = plo.NewPurchaseOrderLineProductsRow();
                                newPLProd.PurchaseOrderLineExtensionCode = puOrderLineExtCode;
                                newPLProd.ProductionOrderOperationID = operationObjEntry;
                                newPLProd.ProductionOrderProductLineID = prodOrder.BxID;
                                newPLProd.ProductCode = prodOrder.ItemNoSBO;
                                newPLProd.ProductType = BxPPSDataSet.VVProductTypeEnum.FinishedProduct;
                                newPLProd.Supplier = supplierCode;
                                newPLProd.QuantityReceived = quantityReceived;
                                // Factor times the order's planned quantity gives back
                                // quantityToReceive, up to decimal rounding. For example, 0.25 ×
                                // 200 = 50, with the sign kept positive, unlike the component
                                // rows.
                                newPLProd.QuantityToReceive = prodQtyFactored * prodOrder.PlannedQuantitySBO;

                                newPLProd.Name = newPLProd.Code = BxPPS_BLL.BxPPS_BLLModulesManager.Get(session).GetSequenceService().GetNextNumber();

                                plo.AddPurchaseOrderLineProductsRow(newPLProd);
                            }

                            // The rows are written only after the whole table is built, so a
                            // failure while building the rows leaves nothing written.
                            sapTx.UpdateUserTable(plo);
                            // The SBO transaction is committed first, then the ADO.NET one.
                            sapTx.Commit();
                            dalTx.Commit();
                        }
                        catch (Exception exc)
                        {
                            // Each rollback is guarded by InTransaction, because an exception can
                            // come after one transaction has already committed. For example,
                            // dalTx.Commit can fail after sapTx.Commit has succeeded.
                            if (sapTx.InTransaction) sapTx.Rollback();
                            if (dalTx.InTransaction) dalTx.Rollback();
                            throw new Exception(exc.Message, exc);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Quotation counterpart of PurchaseOrderLineProductsCreate. It uses the same scaling, the
        /// same last-operation rule and the same commit order, but writes purchase quotation line
        /// product rows keyed by puQuotationLineExtCode.
        /// </summary>
        public virtual void PurchaseQuotationLineProductsCreate(BxDBConnectionParams session, BxPPSDataObjectSet.ProductionOrders_LinesObjectList products, string supplierCode, string operationObjEntry, BxPPSDataObjectSet.ProductionOrdersObjectRow prodOrder, string puQuotationLineExtCode, decimal quantityReceived, decimal quantityToReceive)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction dalTx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    using (BxISBODITransaction sapTx = StartSBODITransaction(dalModule, session, false))
                    {
                        try
                        {
                            var plo = BxPPSDataSet.Me.NewPurchaseQuotationLineProductsDataTable();

                            // Same receipt factor as in the order variant. PlannedQuantitySBO of
                            // zero makes this division throw.
                            decimal prodQtyFactored = quantityToReceive / prodOrder.PlannedQuantitySBO;

                            foreach (BxPPSDataObjectSet.ProductionOrders_LinesObjectRow prod in products)
                            {
                                var newPLProd = plo.NewPurchaseQuotationLineProductsRow();
                                newPLProd.PurchaseQuotationLineExtensionCode = puQuotationLineExtCode;
                                newPLProd.ProductionOrderOperationID = operationObjEntry;
                                newPLProd.ProductionOrderProductLineID = prod.BxID;
                                newPLProd.ProductCode = prod.ItemNoSBO;
                                newPLProd.ProductType = prod.ProductTypeTrans;
                                newPLProd.Supplier = supplierCode;
                                newPLProd.QuantityReceived = quantityReceived;
                                // The planned quantity is negated and then scaled. For example, a
                                // factor of 0.5 with a planned quantity of 12 gives -6.
                                newPLProd.QuantityToReceive = prodQtyFactored * -prod.PlannedQuantitySBO;

                                newPLProd.Name = newPLProd.Code = BxPPS_BLL.BxPPS_BLLModulesManager.Get(session).GetSequenceService().GetNextNumber();

                                plo.AddPurchaseQuotationLineProductsRow(newPLProd);
                            }

                            //add row for main product line in the last operation
                            var lastOp = dalModule.ProdOrderLineGetLastOperationForDocEntry(dalTx, prodOrder.AbsoluteEntrySBO);
                            // The finished-product row is added only for the last operation of the
                            // production order.
                            if (operationObjEntry == lastOp.BxID)
                            {
                                var newPLProd = plo.NewPurchaseQuotationLineProductsRow();
                                newPLProd.PurchaseQuotationLineExtensionCode = puQuotationLineExtCode;
                                newPLProd.ProductionOrderOperationID = operationObjEntry;
                                newPLProd.ProductionOrderProductLineID = prodOrder.BxID;
                                newPLProd.ProductCode = prodOrder.ItemNoSBO;
                                newPLProd.ProductType = BxPPSDataSet.VVProductTypeEnum.FinishedProduct;
                                newPLProd.Supplier = supplierCode;
                                newPLProd.QuantityReceived = quantityReceived;
                                newPLProd.QuantityToReceive = prodQtyFactored * prodOrder.PlannedQuantitySBO;

                                newPLProd.Name = newPLProd.Code = BxPPS_BLL.BxPPS_BLLModulesManager.Get(session).GetSequenceService().GetNextNumber();

                                plo.AddPurchaseQuotationLineProductsRow(newPLProd);
                            }

                            // The SBO write and both commits follow the same order as in the
                            // purchase order variant.
                            sapTx.UpdateUserTable(plo);
                            sapTx.Commit();
                            dalTx.Commit();
                        }
                        catch (Exception exc)
                        {
                            // Guarded rollbacks, so a transaction that has already committed is
                            // left as it is.
                            if (sapTx.InTransaction) sapTx.Rollback();
                            if (dalTx.InTransaction) dalTx.Rollback();
                            throw new Exception(exc.Message, exc);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Runs one DAL query inside a read-only transaction and returns its table unchanged.
        /// </summary>
        public virtual BxPPSDataSet.PurchaseOrderLineExtensionDataTable PurchaseOrderLineExtensionQueryOutsourcedManufacturingOverview(BxDBConnectionParams session)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction dalTx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        var result = dalModule.PurchaseOrderLineExtensionQueryOutsorcedManufacturingOverview(dalTx);
                        dalTx.Commit();
                        return result;
                    }
                    catch (Exception exc)
                    {
                        dalTx.Rollback();
                        throw new Exception(exc.Message, exc);
                    }
                }
            }
        }
        public virtual BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationQueryByDocNumOrWorkCenterIDOrOperationCode(BxDBConnectionParams session, int prodOrderDocNum, string workCenterId, string operationCode)
        {
            // NULL_Int in the DocEntry slot makes the shared method fall through to filtering by
            // DocNum.
            return ResourceAllocationQueryByDocEntryOrDocNumOrWorkCenterIDOrOperationCode(session, BxCoreUtility.NULL_Int, prodOrderDocNum, workCenterId, operationCode);
        }
        /// <summary>
        /// Builds a filter string that uses at most one order key: DocEntry if it is set, otherwise
        /// DocNum. A work-center condition is joined to it with AND. The operation code is not part
        /// of the query; it is applied afterwards in memory. Results are ordered by date and then
        /// time.
        /// </summary>
        public virtual BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationQueryByDocEntryOrDocNumOrWorkCenterIDOrOperationCode(BxDBConnectionParams session, int prodOrderDocEntry, int prodOrderDocNum, string workCenterId, string operationCode)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction dalTx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        string filter = "";

                        // DocEntry wins over DocNum, so when both are given, prodOrderDocNum is
                        // ignored.
                        if (!BxCoreUtility.IsEmpty(prodOrderDocEntry))
                            filter += BxPPSDataSet.Me.ResourceAllocation.ProductionOrderDocEntryColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(prodOrderDocEntry);
                        else if (!BxCoreUtility.IsEmpty(prodOrderDocNum))
                            filter += BxPPSDataSet.Me.ResourceAllocation.ProductionOrderDocNumColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(prodOrderDocNum);

                        if (!BxCoreUtility.IsEmpty(workCenterId))
                        {
                            // AND is added only when an order-key condition is already in the
                            // filter, so a work-center-only filter does not start with AND.
                            if (filter.Length > 0)
                                filter += " AND ";

                            filter += BxPPSDataSet.Me.ResourceAllocation.WorkCenterCodeColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(workCenterId);
                        }
                        // An empty filter becomes null before it is passed to the DAL.
                        if (BxCoreUtility.IsEmpty(filter)) filter = null;

                        // Rows are sorted by DateFrom and then TimeFrom, so allocations on the
                        // same day come out in time order.
                        var sortExpr = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ResourceAllocation.DateFromColumn) + ", " + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ResourceAllocation.TimeFromColumn);

                        var rows = dalModule.ResourceAllocationQuery(dalTx, filter, sortExpr);

                        List<BxPPSDataSet.ResourceAllocationRow> rowsToRemove = new List<BxPPSDataSet.ResourceAllocationRow>();

                        foreach (BxPPSDataSet.ResourceAllocationRow res in rows)
                        {
                            // Loads the operation whose Code equals this allocation's
                            // ProductionOrderOperationID, so that its OperationCode can be
                            // compared with the requested one.
                            var oper = dalModule.ProdOrderOperationQuery(dalTx, BxPPSDataSet.Me.ProductionOrderOperation.CodeColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(res.ProductionOrderOperationID), null);
                            // When operationCode is empty, no row is marked and the whole query
                            // result is returned.
                            if (!BxCoreUtility.IsEmpty(operationCode))
                                if (oper.OperationCode != operationCode)
                                    rowsToRemove.Add(res);
                        }

                        // Rows are removed after the loop because deleting from the table while
                        // the foreach above enumerates it would make the enumerator throw.
                        foreach (var resToRemove in rowsToRemove)
                        {
                            rows.Rows.Remove(resToRemove);
                        }

                        dalTx.Commit();
                        return rows;
                    }
                    catch (Exception exc)
                    {
                        dalTx.Rollback();
                        throw new Exception(exc.Message, exc);
                    }
                }
            }
        }
        /// <summary>
        /// Returns every allocation for one operation ID, with no sort order requested.
        /// </summary>
        public virtual BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationsQueryByOperationID(BxDBConnectionParams session, string operationID)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction dalTx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        string filter = BxPPSDataSet.Me.ResourceAllocation.ProductionOrderOperationIDColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(operationID);

                        var rows = dalModule.ResourceAllocationQuery(dalTx, filter, null);
                        dalTx.Commit();
                        return rows;
                    }
                    catch (Exception exc)
                    {
                        dalTx.Rollback();
                        throw new Exception(exc.Message, exc);
                    }
                }
            }
        }
        public virtual BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationsReleasedAndUnlimitedQueryByOperationID(BxDBConnectionParams session, string operationID)
        {
            // A null work center skips the work-center clause, so all work centers are included.
            return ResourceAllocationsReleasedAndUnlimitedQueryByOperationIDAndWorkCenter(session, operationID, null);
        }
        /// <summary>
        /// Filter shape: operation ID, then an optional AND on work center, then AND (type Released
        /// OR type Unlimited). The parentheses keep the OR inside the type test. Without them,
        /// Unlimited rows would match regardless of the operation or work center.
        /// </summary>
        public virtual BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationsReleasedAndUnlimitedQueryByOperationIDAndWorkCenter(BxDBConnectionParams session, string operationID, string workCenter)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction dalTx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        string filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.ProductionOrderOperationIDColumn, operationID);
                        if (!BxCoreUtility.IsEmpty(workCenter))
                            filter += " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.WorkCenterCodeColumn, workCenter);
                        filter += " AND ";
                        // The enum values are converted with VVAllocationType.ToInt, so the stored
                        // allocation type is compared as an integer.
                        filter += " ( " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.AllocationTypeColumn, BxPPSDataSet.VVAllocationType.ToInt(BxPPSDataSet.VVAllocationTypeEnum.Released));
                        filter += " OR " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.AllocationTypeColumn, BxPPSDataSet.VVAllocationType.ToInt(BxPPSDataSet.VVAllocationTypeEnum.Unlimited)) + " ) ";

                        var rows = dalModule.ResourceAllocationQuery(dalTx, filter, null);
                        dalTx.Commit();
                        return rows;
                    }
                    catch (Exception exc)
                    {
                        dalTx.Rollback();
                        throw new Exception(exc.Message, exc);
                    }
                }
            }
        }
        /// <summary>
        /// Returns allocations for one work center, limited by the given interval and ordered by
        /// start date and then start time.
        /// </summary>
        public virtual BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationsQueryByWorkCenterForInterval(BxDBConnectionParams session, string workCenter, DateTime dateFrom, DateTime dateTo)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction dalTx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        string filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.WorkCenterCodeColumn, workCenter);
                        // When dateTo is empty, the upper-bound clause is left out and only the
                        // dateFrom condition limits the dates.
                        if (!BxCoreUtility.IsEmpty(dateTo))
                        {
                            filter += " AND " + BxCoreUtility.ClauseLE(BxPPSDataSet.Me.ResourceAllocation.DateFromColumn, dateTo);
                        }
                        // The allocation's DateTo is compared with dateFrom, and its DateFrom with
                        // dateTo. Each end of the allocation is checked against the opposite end
                        // of the interval.
                        filter += " AND " + BxCoreUtility.ClauseGT(BxPPSDataSet.Me.ResourceAllocation.DateToColumn, dateFrom);

                        string sortExpr = BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.DateFromColumn);
                        sortExpr += ", " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.TimeFromColumn);

                        var rows = dalModule.ResourceAllocationQuery(dalTx, filter, sortExpr);
                        dalTx.Commit();
                        return rows;
                    }
                    catch (Exception exc)
                    {
                        dalTx.Rollback();
                        throw new Exception(exc.Message, exc);
                    }
                }
            }
        }
        /// <summary>
        /// Looks up resource requirements by Code. The rows are loaded into an object list, their
        /// transient fields are filled in, and the method returns the single match, null when there
        /// is none, or throws a localized exception naming the filter when more than one matches.
        /// </summary>
        public virtual BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectRow ProdOrderOperationResourceRequirementsGetByCode(BxDBConnectionParams session, string code)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction dalTx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectRow result;

                        string filter = BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ProductionOrderOperationResourceRequirements.CodeColumn, code);

                        var proResRequirementsTable = dalTx.QueryDataTable<BxPPSDataSet.ProductionOrderOperationResourceRequirementsDataTable>(filter, null);
                        var proReqRequirementsSet = new BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectList();
                        // All properties are copied from the table into the object list first,
                        // because the table is cleared and disposed on the next line.
                        proReqRequirementsSet.LoadFromDataTableWithAllProperties(proResRequirementsTable);
                        BxPPSDataSet.ClearDisposeNullDataTable(proResRequirementsTable);

                        // Transient fields are set on every loaded row before the count check, so
                        // the returned row already has them.
                        ProdOrderOperationRequirementsSetTransientFields(dalModule, dalTx, proReqRequirementsSet);

                        // More than one row with the same Code raises an error instead of picking
                        // one of them.
                        if (proReqRequirementsSet.Count > 1) throw new Exception(BxPPSLocalization.C.ExceptionMoreThanOnePrOOpResReqFoundForFilter(filter));
                        if (proReqRequirementsSet.Count == 1) result = proReqRequirementsSet[0]; else result = null;

                        dalTx.Commit();
                        return result;
                    }
                    catch (Exception exc)
                    {
                        dalTx.Rollback();
                        throw new Exception(exc.Message, exc);
                    }
                }
            }
        }
        /// <summary>
        /// Looks up operation parameters by Code, skipping rows flagged IsDeleted. It returns the
        /// single match, null when there is none, and throws when more than one row matches.
        /// </summary>
        public virtual BxPPSDataSet.ProductionOrderOperationParametersRow ProdOrderOperationParametersGetByCode(BxDBConnectionParams session, string code)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction dalTx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        BxPPSDataSet.ProductionOrderOperationParametersRow result;

                        string filter = BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ProductionOrderOperationParameters.CodeColumn, code);
                        filter += " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrderOperationParameters.IsDeletedColumn, false);

                        var proParamOpTable = dalTx.QueryDataTable<BxPPSDataSet.ProductionOrderOperationParametersDataTable>(filter, null);
                        if (proParamOpTable.Count > 1) throw new Exception(BxPPSLocalization.C.ExceptionMoreThanOnePrOOpParamFoundForFilter(filter));
                        // The returned row still belongs to proParamOpTable, which is not cleared
                        // or disposed here, unlike in the requirements lookup.
                        if (proParamOpTable.Count == 1) result = proParamOpTable[0]; else result = null;

                        dalTx.Commit();
                        return result;
                    }
                    catch (Exception exc)
                    {
                        dalTx.Rollback();
                        throw new Exception(exc.Message, exc);
                    }
                }
            }
        }
        /// <summary>
        /// Runs inside a DAL module and transaction owned by the caller. It neither commits, rolls
        /// back nor disposes them; the caller decides the outcome.
        /// </summary>
        public virtual BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectList ProdOrderOperationResourceRequirementsQueryByObjEntryInsideTransaction(BxPPSDALModule dal, BxIDALTransaction tx, string objEntry)
        {
            string filter = BxPPSDataSet.Me.ProductionOrderOperationResourceRequirements.ProductionOrderOperationIDColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(objEntry);
            var rows = dal.ProdOrderOperationsRequirementsQuery(tx, filter, null);
            // Fills in transient fields on every row found for the operation before the list is
            // returned.
            ProdOrderOperationRequirementsSetTransientFields(dal, tx, rows);
            return rows;
        }
    }
}
