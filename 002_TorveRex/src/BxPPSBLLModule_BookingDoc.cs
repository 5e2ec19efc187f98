/*
 * Reverses a recorded production data-collection booking and exposes plain save and query calls
 * for bookings. PDCBookingUndo reads through an ADO.NET read-only transaction and writes through a
 * separate SBO DI transaction, and commits both only after every step has succeeded. It first
 * checks whether the undo is allowed, then loads every goods issue and goods receipt tied to the
 * booking. It reverses those documents through the Undo*InTransaction helpers and subtracts the
 * booked quantities from the allocation, operation and product-line records. Finally it marks the
 * booking as undone. PDCBookingsUpdate, PDCBookingUpdate and PDCBookingsQuery each open their own
 * DAL module and transaction, and rethrow any failure after a rollback.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BxDALforADONET;
using BxDALInterfaces;
using BxLib;
using BxLibCore;
using BxPPS_DAL;
using BxPPSDALModules;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using BxPPSLocalization;
using SAPbobsCOM;
namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {
        /// <summary>
        /// Returns true after a full undo. Returns false with errorMessage set when the production
        /// order is closed or cancelled, when the booking is already undone, or when a document
        /// reversal reports an error; in each case both transactions are rolled back. Any exception
        /// is rolled back and rethrown wrapped in L.CouldntUndoPDCBooking. The caller supplies the
        /// undo comment and user key, which are stored on the booking row.
        /// </summary>
        public virtual bool PDCBookingUndo(BxDBConnectionParams session, string pdcBookingCode, int userInternalKey, string undoComment, out string errorMessage)
        {
            // Two transactions stay open for the whole method. All lookups use transactionRead,
            // and every UPDATE, document reversal and user-table write uses transactionWrt. The
            // false argument is passed as it stands. The using blocks dispose both transactions
            // even when a return or throw happens part way through.
            using (BxIADONETTransaction transactionRead = StartADONETReadOnlyTransaction(DAL, session))
            using (BxISBODITransaction transactionWrt = StartSBODITransaction(DAL, session, false))
            {
                try
                {
                    // The timestamp is taken once from the write connection and passed to every
                    // reversal, then stored as the booking's UndoDate and UndoTime, so all records
                    // of one undo carry the same moment.
                    DateTime undoDateTime = transactionWrt.DBConnectionParams.GetDateTimeNow();
                    // The out parameter has to be assigned before any early return. Later the
                    // method treats a non-empty errorMessage as the signal that a reversal step
                    // has failed.
                    errorMessage = null;
                    //Step (1) // Verifying eligibility
                    BxPPSDataSet.PDCBookingRow dr = BxDataTableAdapter.GetByKey<BxPPSDataSet.PDCBookingRow>(BxPPSDataSet.Me, transactionRead, pdcBookingCode);
                    // The booking's ProductionOrderDocEntry selects the production order whose SBO
                    // status decides whether the undo may go ahead.
                    BxPPSDataObjectSet.ProductionOrdersObjectRow pod = DAL.ProdOrderQuery(transactionRead, BxPPSDataSet.Me.ProductionOrders.DocEntryColumn.ClauseEQ(dr.ProductionOrderDocEntry), null);
                    // A closed or cancelled order cannot be undone. Both transactions are rolled
                    // back, only if they are still active, before the method returns false.
                    if (pod.ProductionOrderStatusSBO == BxPPSDataSet.VVProductionOrderStatusEnum.Cerrado || pod.ProductionOrderStatusSBO == BxPPSDataSet.VVProductionOrderStatusEnum.Cancelado)
                    {
                        errorMessage = L.ProductionOrderIsClosedOrCancelled;
                        if (transactionRead.InTransaction)
                            transactionRead.Rollback();
                        if (transactionWrt.InTransaction)
                            transactionWrt.Rollback();
                        return false;
                    }
                    // A booking already flagged IsUndone is refused, so a second call cannot
                    // subtract its quantities twice.
                    if (dr.IsUndone == true)
                    {
                        errorMessage = L.ThisDocumentHasAlreadyBeenUndone;
                        if (transactionRead.InTransaction)
                            transactionRead.Rollback();
                        if (transactionWrt.InTransaction)
                            transactionWrt.Rollback();
                        return false;
                    }
                    // Step (2) // Verifying Inventory Posting
                    if (dr.InventoryProcessState != BxPPSDataSet.VVPDCProcessStateEnum.Processed
                        || (dr.PostingCode != BxPPSDataSet.VVPDCPostingCodeEnum.Completo_y_Fabricado_por_Producción
                        && dr.PostingCode != BxPPSDataSet.VVPDCPostingCodeEnum.Completo_y_Fabricado_por_Oficio
                        && dr.PostingCode != BxPPSDataSet.VVPDCPostingCodeEnum.Completo_y_Fabricado_por_Paletizador))
                    {
                        //There is nothing to undo concerning inventory, just set the InventoryProcessState to Waiting_To_Process.
                        dr.InventoryProcessState = BxPPSDataSet.VVPDCProcessStateEnum.Waiting_To_Process;
                    }
                    else
                    {
                        // Step (3) // Loading Necessary Data
                        // Other Relevant variables
                        BxPPSDataObjectSet.ProductionOrderOperationObjectList pdpoolist = DAL.ProdOrderOperationsQuery(transactionRead, BxPPSDataSet.Me.ProductionOrderOperation.CodeColumn.ClauseEQ(dr.ProductionOrderOperationID), null);
                        // Only the first operation matched by the booking's operation code is
                        // changed. The whole list is still written back later, which is how this
                        // row's changes reach the database.
                        BxPPSDataObjectSet.ProductionOrderOperationObjectRow poo = pdpoolist[0];
                        BxPPSDataObjectSet.ProductionOrders_LinesObjectList pdpollist;
                        // The allocation counts as accepted only if the booking has an allocation
                        // code and that code still matches a ResourceAllocation row. Otherwise rar
                        // stays null and every allocation update below is skipped.
                        bool allocationWasAccepted = !dr.AllocationCode.IsEmpty();
                        // indicates that, in theory, machine data should have been recorded
                        BxPPSDataSet.ResourceAllocationDataTable ratable = DAL.WorkCenterAllocationsQuery(transactionRead, BxPPSDataSet.Me.ResourceAllocation.CodeColumn.ClauseEQ(dr.AllocationCode), null);
                        if (!(ratable.Count > 0))
                            allocationWasAccepted = false;
                        BxPPSDataSet.ResourceAllocationRow rar = null;
                        if (allocationWasAccepted)
                            rar = ratable[0];
                        // This loads the product lines of the booking's operation as objects.
                        // Their quantities are reduced in Step 5 and then saved back through
                        // UpdateUserFieldsInSBOTable.
                        pdpollist = this.ProdOrderProductLinesQueryForOperationCode(session, dr.ProductionOrderOperationID);
                        // in theory PDCProductsQuantity was accepted for sure
                        BxPPSDataSet.PDCProductQuantitiesDataTable pqtable = DAL.PDCProductQuantitiesQueryWithTransient(transactionRead, BxPPSDataSet.Me.PDCProductQuantities.BookingCodeColumn.ClauseEQ(dr.Code), null);
                        // Holds one entry per goods issue linked to the booking. The true/false
                        // value chooses which reversal helper handles that issue in Step 4.
                        BxDictionary<int, bool> goodsissuereversal = new BxDictionary<int, bool>();
                        // int key: GoodsIssue docentry,
                        // bool value: true: for reversal of doc_of_issue_for_production, false: for reversal of usual "inventory posting" issue
                        string clause = BxPPSDataSet.Me.GoodsIssue.Ref2Column.ClauseEQ(BXPREFIX_BXP + dr.Code);
                        // Goods issues are linked to the booking only through their Ref2 field,
                        // which equals BXPREFIX_BXP followed by the booking code.
                        BxPPSDataSet.GoodsIssueDataTable giTable = transactionRead.QueryDataTable<BxPPSDataSet.GoodsIssueDataTable>(clause, null);
                        foreach (BxPPSDataSet.GoodsIssueRow gir in giTable)
                        {
                            clause = BxPPSDataSet.Me.GoodsIssueLines.DocEntrySBOColumn.ClauseEQ(gir.DocEntrySBO);
                            gir.Lines = transactionRead.QueryDataTable<BxPPSDataSet.GoodsIssueLinesDataTable>(clause, null);
                            // One line whose base document type is a production order is enough to
                            // treat the whole issue as an issue for production. The |= keeps the
                            // flag true once any line sets it.
                            bool isIssueForProduction = false;
                            foreach (BxPPSDataSet.GoodsIssueLinesRow girl in gir.Lines)
                            {
                                isIssueForProduction |= (girl.BaseDocumentTypeSBO == (int)BoObjectTypes.oProductionOrders); // Production Order Document documents 
                            }
                            goodsissuereversal.Add(gir.DocEntrySBO, isIssueForProduction);
                        }
                        // Specifying WarehouseJournal and JournalEntryLines rows for the GoodsReceipt rows
                        BxDictionary<int, bool> goodsreceiptreversal = new BxDictionary<int, bool>();
                        // int key: GoodsReceipt docentry,
                        // bool value: true: for reversal of doc_of_receipt_from_production, false: for reversal of usual "inventory posting" issue
                        BxDictionary<int, BxPPSDataSet.ProductionOrders_LinesDataTable> orderLinesByReceipt = new BxDictionary<int,BxPPSDataSet.ProductionOrders_LinesDataTable>();// <DocEntry, Pool>
                        // For receipts from production only, this collects the warehouse journal
                        // rows created by that receipt. The table is handed to
                        // UndoReceiptFromProductionInTransaction.
                        BxDictionary<int, BxPPSDataSet.WarehouseJournalDataTable> warehouseJournalByReceipt = new BxDictionary<int, BxPPSDataSet.WarehouseJournalDataTable>(); // <DocEntry, WarehouseJournalDataTable>
                        // This holds the journal entries, each with its lines filled in, that the
                        // receipt produced. It is keyed by the receipt's DocEntry.
                        BxDictionary<int, BxPPSDataSet.JournalEntryDataTable> journalEntriesByReceipt = new BxDictionary<int, BxPPSDataSet.JournalEntryDataTable>(); // <DocEntry, JournalEntryDataTable>
                        // Collects each production order absolute entry referenced by a receipt
                        // line once only. The list drives the production-order UPDATE statements
                        // in Step 4.
                        List<int> productionordersabsentries = new List<int>();
                        // Goods receipts are found the same way as issues, through Ref2 equal to
                        // the prefix plus the booking code.
                        clause = BxPPSDataSet.Me.GoodsReceipt.Ref2Column.ClauseEQ(BXPREFIX_BXP + dr.Code);
                        BxPPSDataSet.GoodsReceiptDataTable grTable = transactionRead.QueryDataTable<BxPPSDataSet.GoodsReceiptDataTable>(clause, null);
                        foreach (BxPPSDataSet.GoodsReceiptRow grr in grTable)
                        {
                            clause = BxPPSDataSet.Me.GoodsReceiptLines.DocEntrySBOColumn.ClauseEQ(grr.DocEntrySBO);
                            grr.Lines = transactionRead.QueryDataTable<BxPPSDataSet.GoodsReceiptLinesDataTable>(clause, null);
                            bool isReceiptFromProduction = false;
                            foreach (BxPPSDataSet.GoodsReceiptLinesRow grrl in grr.Lines)
                            {
                                // As with issues, a single line based on a production order marks
                                // the whole receipt as a receipt from production.
                                isReceiptFromProduction |= (grrl.BaseDocumentTypeSBO == (int)BoObjectTypes.oProductionOrders); // Production Order Document documents
                            }
                            goodsreceiptreversal.Add(grr.DocEntrySBO, isReceiptFromProduction);
                            if (isReceiptFromProduction)
                            {
                                // Selects the warehouse journal rows whose creating document is
                                // this receipt and whose transaction type is the goods-receipt
                                // object type, so rows from other document types that share the
                                // DocEntry are left out.
                                clause = BxPPSDataSet.Me.WarehouseJournal.CreatedBySBOColumn.ClauseEQ(grr.DocEntrySBO) + " AND " + BxPPSDataSet.Me.WarehouseJournal.TransTypeSBOColumn.ClauseEQ((int)BoObjectTypes.oInventoryGenEntry);
                                BxPPSDataSet.WarehouseJournalDataTable wjTable = transactionRead.QueryDataTable<BxPPSDataSet.WarehouseJournalDataTable>(clause, null);
                                // Journal entries are matched on the same receipt DocEntry and
                                // transaction type.
                                clause = BxPPSDataSet.Me.JournalEntry.OriginalSBOColumn.ClauseEQ(grr.DocEntrySBO) + " AND " + BxPPSDataSet.Me.JournalEntry.TransactionTypeSBOColumn.ClauseEQ((int)BoObjectTypes.oInventoryGenEntry);
                                BxPPSDataSet.JournalEntryDataTable jeTable = transactionRead.QueryDataTable<BxPPSDataSet.JournalEntryDataTable>(clause, null);
                                foreach (BxPPSDataSet.JournalEntryRow jer in jeTable)
                                {
                                    // Each journal entry's lines are loaded and attached to the
                                    // row so the reversal helper can work from them.
                                    clause = BxPPSDataSet.Me.JournalEntryLines.TransactionKeySBOColumn.ClauseEQ(jer.TransactionNumberSBO);
                                    jer.Lines = transactionRead.QueryDataTable<BxPPSDataSet.JournalEntryLinesDataTable>(clause, null);
                                }
                                warehouseJournalByReceipt.Add(grr.DocEntrySBO, wjTable);
                                journalEntriesByReceipt.Add(grr.DocEntrySBO, jeTable);
                                List<KeyValuePair<int, int>> docentries = new List<KeyValuePair<int, int>>();
                                // The ProductionOrders Rows From Which to Issue...
                                foreach (BxPPSDataSet.GoodsReceiptLinesRow grrl in grr.Lines)
                                {
                                    // Each receipt line becomes a pair of the production order's
                                    // absolute entry and the line's base row minus one. For
                                    // example, base row 3 gives 2. ProdOrderLinesQuery uses these
                                    // pairs to fetch the matching order lines.
                                    docentries.Add(new KeyValuePair<int, int>(DAL.ProdOrderQuery(transactionRead, BxPPSDataSet.Me.ProductionOrders.AbsoluteEntrySBOColumn.ClauseEQ(grrl.BaseDocumentKeySBO), null).AbsoluteEntrySBO, grrl.BaseRowSBO - 1));
                                    if (!(productionordersabsentries.Contains(DAL.ProdOrderQuery(transactionRead, BxPPSDataSet.Me.ProductionOrders.AbsoluteEntrySBOColumn.ClauseEQ(grrl.BaseDocumentKeySBO), null).AbsoluteEntrySBO)))
                                        productionordersabsentries.Add(DAL.ProdOrderQuery(transactionRead, BxPPSDataSet.Me.ProductionOrders.AbsoluteEntrySBOColumn.ClauseEQ(grrl.BaseDocumentKeySBO), null).AbsoluteEntrySBO);
                                }
                                // The order lines fetched here are stored per receipt and passed
                                // to the receipt-from-production reversal.
                                BxPPSDataSet.ProductionOrders_LinesDataTable pool = DAL.ProdOrderLinesQuery(transactionRead, docentries);
                                orderLinesByReceipt.Add(grr.DocEntrySBO, pool);
                            }
                            else
                            {
                                // A plain receipt stores null, so every receipt DocEntry is still
                                // a key in orderLinesByReceipt. Only the production branch reads
                                // the value.
                                orderLinesByReceipt.Add(grr.DocEntrySBO, null);
                            }
                        }
                        // Maps each item code moved by any linked issue or receipt to the
                        // warehouse codes it was moved in. It is filled from both document sets
                        // before the Step 4 UPDATE statements run.
                        BxDictionary<string, List<string>> warehousesByItemCode = new BxDictionary<string, List<string>>();
                        // Use in Step 4 to perform the updates to consolidate item name in Items Table and acc. date stamp in ProdOrders
                        foreach (BxPPSDataSet.GoodsIssueRow gir in giTable)
                        {
                            foreach (BxPPSDataSet.GoodsIssueLinesRow girl in gir.Lines)
                            {
                                if (!(warehousesByItemCode.ContainsKey(girl.ItemCodeSBO)))
                                    warehousesByItemCode.Add(girl.ItemCodeSBO, new List<string>());
                                warehousesByItemCode[girl.ItemCodeSBO].Add(girl.WarehouseCodeSBO);
                            }
                        }
                        foreach (BxPPSDataSet.GoodsReceiptRow grr in grTable)
                        {
                            foreach (BxPPSDataSet.GoodsReceiptLinesRow grlr in grr.Lines)
                            {
                                if (!(warehousesByItemCode.ContainsKey(grlr.ItemCodeSBO)))
                                    warehousesByItemCode.Add(grlr.ItemCodeSBO, new List<string>());
                                warehousesByItemCode[grlr.ItemCodeSBO].Add(grlr.WarehouseCodeSBO);
                            }
                        }
                        // The Step (3) to perform the updates to consolidate item name in Items Table and acc. date stamp in ProdOrders (end)
                        // Step (4) Begins
                        foreach (string itemCode in warehousesByItemCode.Keys)
                        {
                            // Consolidating ItemName in Items TABLE
                            string sql = "UPDATE " + BxPPSDataSet.Me.Items.QDBTableName() + " SET " + BxPPSDataSet.Me.Items.ItemNameSBOColumn.DBColumnName() + " = " + BxPPSDataSet.Me.Items.ItemNameSBOColumn.DBColumnName() + " WHERE " + BxPPSDataSet.Me.Items.ItemCodeSBOColumn.ClauseEQ(itemCode);
                            // Each column is assigned to itself, so the stored values do not
                            // change, but the UPDATE still runs on those rows inside the write
                            // transaction before any reversal happens. The returned reader is
                            // disposed at once without being read.
                            using (IDataReader reader = transactionWrt.GetRecordset(sql))
                            {
                                // do nothing
                            }
                            // Final Part of Consolidating ItemName in Items TABLE
                            // Consolidating InStock in ItemWarehouseInfo TABLE
                            foreach (string warehouseCode in warehousesByItemCode[itemCode])
                            {
                                // The same self-assignment is applied to the InStock value of each
                                // item and warehouse pair collected above.
                                sql = "UPDATE " + BxPPSDataSet.Me.ItemWarehouseInfo.QDBTableName() + " SET " + BxPPSDataSet.Me.ItemWarehouseInfo.InStockSBOColumn.DBColumnName() + " = " + BxPPSDataSet.Me.ItemWarehouseInfo.InStockSBOColumn.DBColumnName() + " WHERE " + BxPPSDataSet.Me.ItemWarehouseInfo.ItemCodeSBOColumn.ClauseEQ(itemCode) + " AND " + BxPPSDataSet.Me.ItemWarehouseInfo.WarehouseCodeSBOColumn.ClauseEQ(warehouseCode);
                                using (IDataReader reader = transactionWrt.GetRecordset(sql))
                                {
                                    // do nothing
                                }
                            }
                        }
                        // These statements run once per distinct production order referenced by a
                        // receipt from production. Plain goods receipts add no entries.
                        foreach (int absentry in productionordersabsentries)
                        {
                            // Date stamping Production Orders in SBO
                            string sql = "UPDATE " + BxPPSDataSet.Me.ProductionOrders.QDBTableName() + " SET " + BxPPSDataSet.Me.ProductionOrders.DocumentNumberSBOColumn.DBColumnName() + " = " + BxPPSDataSet.Me.ProductionOrders.DocumentNumberSBOColumn.DBColumnName() + " WHERE " + BxPPSDataSet.Me.ProductionOrders.AbsoluteEntrySBOColumn.ClauseEQ(absentry);
                            // DocumentNumber is set to itself on the production order row, so its
                            // number stays the same.
                            using (IDataReader reader = transactionWrt.GetRecordset(sql))
                            {
                                // do nothing
                            }
                            // Consolidating ItemCode in ProductionOrders_Lines TABLE
                            sql = "UPDATE " + BxPPSDataSet.Me.ProductionOrders_Lines.QDBTableName() + " SET " + BxPPSDataSet.Me.ProductionOrders_Lines.ItemCodeColumn.DBColumnName() + " = " + BxPPSDataSet.Me.ProductionOrders.ItemCodeColumn.DBColumnName() + " WHERE " + BxPPSDataSet.Me.ProductionOrders_Lines.DocumentAbsoluteEntrySBOColumn.ClauseEQ(absentry);
                            // Runs the product-line UPDATE built just above for this absolute
                            // entry. As with the other statements, the reader is discarded.
                            using (IDataReader reader = transactionWrt.GetRecordset(sql))
                            {
                                // do nothing
                            }
                        }


                        // Step (4) // Reversing inventory movements
                        // Doing GoodsIssue Reversals
                        foreach (BxPPSDataSet.GoodsIssueRow gir in giTable)
                        {
                            // Issues for production are reversed with the booking's production
                            // order DocEntry, while ordinary issues use the plain goods-issue
                            // reversal. The first helper to set errorMessage stops the loop and
                            // rolls everything back.
                            if (goodsissuereversal[gir.DocEntrySBO])
                            {
                                // Doing ISSUE_REVERSAL; Passing prod order docentry
                                this.UndoIssueForProductionInTransaction(this.DAL, transactionWrt, gir, dr.ProductionOrderDocEntry, undoDateTime, out errorMessage);
                                // Both transactions are rolled back here without checking
                                // InTransaction, unlike the eligibility checks above.
                                if (!errorMessage.IsEmpty())
                                {
                                    transactionRead.Rollback();
                                    transactionWrt.Rollback();
                                    return false;
                                }
                            }
                            else
                            {
                                // This is the ordinary inventory issue case, with no production
                                // order link to reverse.
                                this.UndoGoodsIssueInTransaction(this.DAL, transactionWrt, gir, undoDateTime, out errorMessage);
                                if (!errorMessage.IsEmpty())
                                {
                                    transactionRead.Rollback();
                                    transactionWrt.Rollback();
                                    return false;
                                }
                            }
                        }
                        // End of GoodsIssue Reversals
                        foreach (BxPPSDataSet.GoodsReceiptRow grr in grTable)
                        {
                            // A receipt from production is reversed with the warehouse journal,
                            // journal entries and order lines collected for its DocEntry in Step
                            // 3. Those keys exist for every receipt whose flag is true.
                            if (goodsreceiptreversal[grr.DocEntrySBO])
                            {
                                this.UndoReceiptFromProductionInTransaction(this.DAL, transactionWrt, grr, warehouseJournalByReceipt[grr.DocEntrySBO], journalEntriesByReceipt[grr.DocEntrySBO], orderLinesByReceipt[grr.DocEntrySBO], dr.ProductionOrderDocEntry, undoDateTime, out errorMessage);
                                if (!errorMessage.IsEmpty())
                                {
                                    transactionRead.Rollback();
                                    transactionWrt.Rollback();
                                    return false;
                                }
                            }
                            else
                            {
                                // A plain goods receipt needs only the receipt row and the undo
                                // timestamp.
                                this.UndoGoodsReceiptInTransaction(this.DAL, transactionWrt, grr, undoDateTime, out errorMessage);
                                if (!errorMessage.IsEmpty())
                                {
                                    transactionRead.Rollback();
                                    transactionWrt.Rollback();
                                    return false;
                                }
                            }
                        }
                        // Step (5) //
                        // Updating Production Objects considering Booked Machine...
                        if (allocationWasAccepted)
                        {
                            // Removes this booking's machine time and quantities from the booked
                            // totals of the allocation. For example, BookedJob 5.0 minus a
                            // MachineDuration of 1.5 leaves 3.5.
                            rar.BookedJob -= dr.MachineDuration;
                            rar.BookedCompletedQuantity -= dr.CompletedQuantity;
                            rar.BookedRejectedQuantity -= dr.RejectedQuantity;
                        }
                        // Updating ProductionOrders_Objects
                        poo.CompletedQuantity -= dr.CompletedQuantity;
                        poo.RejectedQuantity -= dr.RejectedQuantity;
                        poo.BookedCompletedQuantity -= dr.CompletedQuantity;
                        poo.BookedRejectedQuantity -= dr.RejectedQuantity;
                        poo.BookedJob -= dr.MachineDuration;
                        // Each product-quantity row of the booking is matched to a loaded product
                        // line by BxID. The first match is used.
                        foreach (BxPPSDataSet.PDCProductQuantitiesRow pqr in pqtable)
                        {
                            BxPPSDataObjectSet.ProductionOrders_LinesObjectRow pol = null;
                            foreach (BxPPSDataObjectSet.ProductionOrders_LinesObjectRow currentpol in pdpollist)
                            {
                                if (currentpol.BxID == pqr.ProductionOrderProductLineID)
                                {
                                    pol = currentpol;
                                    break;
                                }
                            }
                            // pol == null doesn´t mean that we have an error. It indicates that the pool row was removed and it doesn't exist anymore
                            if (pol != null)
                            {
                                // Only positive amounts are subtracted, so zero or negative
                                // completed or rejected quantities leave the line unchanged.
                                if (pqr.CompletedQuantity > 0)
                                {
                                    pol.CompletedQuantity -= pqr.CompletedQuantity;
                                    // For an outsourced operation, the outsourced counters are
                                    // reduced by the same amount as the general counters.
                                    if (poo.IsOutsourced)
                                        pol.CompletedOutsourcedQuantity -= pqr.CompletedQuantity;
                                }
                                if (pqr.RejectedQuantity > 0)
                                {
                                    pol.RejectedQuantity -= pqr.RejectedQuantity;
                                    if (poo.IsOutsourced)
                                        pol.RejectedOutsourcedQuantity -= pqr.RejectedQuantity;
                                }
                            }
                            else
                            {
                            }
                        }
                        // Updating User Tables ...
                        if (allocationWasAccepted)
                            transactionWrt.UpdateUserTable(ratable);
                        // updating ProductionOrderOperation
                        BxPPSDataSet.ProductionOrderOperationDataTable pdpodt = BxPPSDataSet.Me.NewProductionOrderOperationDataTable();
                        pdpoolist.SaveToDataTableWithAllProperties(pdpodt);
                        foreach (BxPPSDataSet.ProductionOrderOperationRow pdpodr in pdpodt)
                        {
                            // Every copied row is given an added or modified state with the flag
                            // true, so UpdateUserTable treats it as a row to write.
                            BxCoreUtility.SetRowStateAddedOrModified(pdpodr, true);
                        }
                        transactionWrt.UpdateUserTable(pdpodt);
                        // The temporary table is cleared and disposed once it has been written.
                        BxPPSDataSet.ClearDisposeNullDataTable(pdpodt);
                        // Updating ProductionOrders_Lines ...
                        BxPPSDataSet.ProductionOrders_LinesDataTable ptdpool = BxPPSDataSet.Me.NewProductionOrders_LinesDataTable();
                        // The product lines go through the same steps: copy to a table, set the
                        // row state, then write.
                        pdpollist.SaveToDataTableWithAllProperties(ptdpool);
                        foreach (BxPPSDataSet.ProductionOrders_LinesRow ptdpoolr in ptdpool)
                        {
                            BxCoreUtility.SetRowStateAddedOrModified(ptdpoolr, true);
                        }
                        // Only user fields of the SBO product-line table are updated. Rows are
                        // identified by document absolute entry and line number.
                        transactionWrt.UpdateUserFieldsInSBOTable(ptdpool, BxPPSDataSet.Me.ProductionOrders_Lines.DocumentAbsoluteEntrySBOColumn, BxPPSDataSet.Me.ProductionOrders_Lines.LineNumberSBOColumn);
                        BxPPSDataSet.ClearDisposeNullDataTable(ptdpool);
                    }
                    // Step (6) //
                    // Completing the undo procedure...
                    if (!errorMessage.IsEmpty())
                    {
                        transactionRead.Rollback();
                        transactionWrt.Rollback();
                        return false;
                    }
                    // The booking is marked undone only after every reversal and quantity update
                    // has succeeded. This flag is what the IsUndone check at the start reads.
                    dr.IsUndone = true;
                    dr.UndoDate = undoDateTime;
                    // Only hour and minute are kept. For example, 14:37:52 becomes 14:37.
                    dr.UndoTime = new BxTime(undoDateTime.Hour, undoDateTime.Minute);
                    dr.UndoComment = undoComment;
                    dr.UndoUser = userInternalKey;
                    // The booking row's own table is written through the write transaction, so it
                    // commits or rolls back with the reversals.
                    transactionWrt.UpdateUserTable((BxPPSDataSet.PDCBookingDataTable)dr.Table);
                    if (!errorMessage.IsEmpty())
                    {
                        if (transactionRead.InTransaction)
                            transactionRead.Rollback();
                        if (transactionWrt.InTransaction)
                            transactionWrt.Rollback();
                        return false;
                    }
                    // The read transaction is committed first and the write transaction last. The
                    // write transaction holds every change made in this method.
                    transactionRead.Commit();
                    transactionWrt.Commit();
                    return true;
                }
                catch (Exception exc)
                {
                    // The InTransaction checks avoid rolling back a transaction that has already
                    // ended before the exception was thrown.
                    if (transactionRead.InTransaction)
                        transactionRead.Rollback();
                    if (transactionWrt.InTransaction)
                        transactionWrt.Rollback();
                    // The original exception is kept as InnerException under the localized
                    // CouldntUndoPDCBooking message.
                    throw new Exception(L.CouldntUndoPDCBooking, exc);
                }
            }
        }
        /// <summary>
        /// Writes every pending change in the given booking table in one ADO.NET transaction. It
        /// uses a DAL module taken from the session's module manager and disposes the module
        /// afterwards.
        /// </summary>
        public virtual void PDCBookingsUpdate(BxDBConnectionParams session, BxPPSDataSet.PDCBookingDataTable pdcBookings)
        {
            using (BxPPSDALModule dalmod = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction transaction = StartADONETTransaction(dalmod, session))
                {
                    try
                    {
                        // If UpdateUserTable throws, none of the table's changes are committed.
                        // The rollback runs and the error is rethrown with the same message and
                        // the original exception as InnerException.
                        transaction.UpdateUserTable(pdcBookings);
                        transaction.Commit();
                    }
                    catch (Exception exc)
                    {
                        transaction.Rollback();
                        throw new Exception(exc.Message, exc);
                    }
                }
            }
        }
        /// <summary>
        /// Saves a single booking row through UpdateDataRow, with the same transaction and error
        /// handling as the table version.
        /// </summary>
        public virtual void PDCBookingUpdate(BxDBConnectionParams session, BxPPSDataSet.PDCBookingRow pdcBookingRow)
        {
            using (BxPPSDALModule dalmod = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction transaction = StartADONETTransaction(dalmod, session))
                {
                    try
                    {
                        transaction.UpdateDataRow(pdcBookingRow);
                        transaction.Commit();
                    }
                    catch (Exception exc)
                    {
                        transaction.Rollback();
                        throw new Exception(exc.Message, exc);
                    }
                }
            }
        }
        /// <summary>
        /// Returns the bookings that match filter, sorted by orderBy. Both strings are passed
        /// unchanged to the DAL module's PDCBookingsQuery.
        /// </summary>
        public BxPPSDataSet.PDCBookingDataTable PDCBookingsQuery(BxDBConnectionParams session, string filter, string orderBy)
        {
            using (BxPPSDALModule dalmod = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction transaction = StartADONETReadOnlyTransaction(dalmod, session))
                {
                    try
                    {
                        BxPPSDataSet.PDCBookingDataTable ptbl = dalmod.PDCBookingsQuery(transaction, filter, orderBy);
                        // The read-only transaction is committed after the query, and the filled
                        // table is returned to the caller after the transaction and module have
                        // been disposed.
                        transaction.Commit();
                        return ptbl;
                    }
                    catch (Exception exc)
                    {
                        // On failure the read-only transaction is rolled back and the exception is
                        // rethrown, wrapped with its own message.
                        transaction.Rollback();
                        throw new Exception(exc.Message, exc);
                    }
                }
            }
        }
    }
}
