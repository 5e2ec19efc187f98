/*
 * Reverses a posted receipt from production in SAP Business One. UndoReceiptFromProduction reads
 * the receipt, its lines, its warehouse journal rows and its journal entries through a read-only
 * ADO.NET transaction. It refuses a receipt already flagged as undone or one whose lines point at
 * more than one production order, then calls UndoReceiptFromProductionInTransaction inside a DI
 * API transaction. That method posts a counter goods receipt and goods issue, reverses the journal
 * entries, flags the receipt, winds back production order and component quantities and adjusts
 * item and warehouse counters. Both transactions are committed together only when no error message
 * comes back; otherwise both are rolled back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BxLibCore;
using BxDALInterfaces;
using BxPPS_DAL;
using BxPPSDALModules;
using TxDataSets;
using BxLib;
using BxPPSDataSets;
using static BxPPSDataSets.BxPPSDataSet;
using System.Data;
using SAPbobsCOM;
using BxPPSLocalization;

namespace TorveRex
{
    public partial class BxPPSBLLModule
    {
        /// <summary>
        /// Does every write of the undo on the caller's DI transaction and never commits or rolls
        /// back itself. On a posting or journal error it returns early with errorMessage set and
        /// leaves the rollback to the caller. Quantity updates run only after both reversing
        /// documents and the journal reversal have succeeded.
        /// </summary>
        public virtual void UndoReceiptFromProductionInTransaction(BxPPSDALModule dal, BxISBODITransaction sboTx, GoodsReceiptRow oignRow, WarehouseJournalDataTable oinmTable, JournalEntryDataTable ojdtTable, ProductionOrders_LinesDataTable lines, int prodOrderDocEntry, DateTime now, out string errorMessage)
        {
            // Memo detail text made of a fixed prefix and the production order entry. The same
            // value goes to both reversing postings and to the journal reversal.
            string wrightOffRecords_DocInfoMemoDetailContains = BXPREFIX_BXU + prodOrderDocEntry.ToString();
            errorMessage = null;

            string receiptUndoJournalMemo = L.ReceiptFromProductionUndoFormat(BxCoreUtility.IntToString(oignRow.DocNumSBO));
            // One counter feeds both request tables, so Code and Name stay unique across them. For
            // example, the first qualifying journal row gets "0" in whichever table it lands in,
            // and the next gets "1".
            int code_Name = 0;
            var gilrTable = BxPPSDataSet.Me.NewGoodsIssueLineRequestDataTable();
            var rfplrTable = BxPPSDataSet.Me.NewReceiptFromProductionLineRequestDataTable();
            foreach (WarehouseJournalRow oinmRow in oinmTable)
            {
                // A journal row that brought stock in is issued back out. A row that took stock
                // out is received back. A row with neither quantity above zero is skipped.
                if (oinmRow.InQtySBO > 0.0M)
                {
                    var gilrRow = gilrTable.NewGoodsIssueLineRequestRow();
                    gilrRow.ItemCodeTrans = oinmRow.ItemCodeSBO;
                    gilrRow.QuantityTrans = oinmRow.InQtySBO;
                    gilrRow.WarehouseTrans = oinmRow.WarehouseSBO;
                    // Each line uses the WIP inventory account for its item and warehouse and the
                    // journal row's price, so the reversal is valued at the original unit price.
                    gilrRow.AccountCodeTrans = dal.ItemGetWIPInventoryAccount(sboTx, oinmRow.ItemCodeSBO, oinmRow.WarehouseSBO);
                    gilrRow.UnitPriceTrans = oinmRow.PriceSBO;
                    gilrRow.Code = gilrRow.Name = (code_Name++).ToString();
                    gilrTable.AddGoodsIssueLineRequestRow(gilrRow);
                }
                else if (oinmRow.OutQtySBO > 0.0M)
                {
                    var rfplrRow = rfplrTable.NewReceiptFromProductionLineRequestRow();
                    rfplrRow.ProductCodeTrans = oinmRow.ItemCodeSBO;
                    rfplrRow.QuantityTrans = oinmRow.OutQtySBO;
                    rfplrRow.WarehouseCodeTrans = oinmRow.WarehouseSBO;
                    rfplrRow.AccountCodeTrans = dal.ItemGetWIPInventoryAccount(sboTx, oinmRow.ItemCodeSBO, oinmRow.WarehouseSBO);
                    rfplrRow.UnitPriceTrans = oinmRow.PriceSBO;
                    rfplrRow.Code = rfplrRow.Name = (code_Name++).ToString();
                    rfplrTable.AddReceiptFromProductionLineRequestRow(rfplrRow);
                }
            }

            string issueUndoDocEntryText = "";
            string receiptUndoDocEntryText = "";
            // The receipt is posted before the issue, and both are attempted even when the first
            // returns an error. errorMessage keeps only the first non-null error.
            if (rfplrTable.Count > 0)
            {
                string postingError;
                receiptUndoDocEntryText = dal.GoodsReceipt(sboTx, rfplrTable, null, null, BxCoreUtility.NULL_Int, now, wrightOffRecords_DocInfoMemoDetailContains, BXPREFIX_ReceiptFromProductionUndo + receiptUndoJournalMemo, null, false, out postingError, GetDocumentNumberingSeries_GoodsReceipt(sboTx));
                if (errorMessage == null)
                    errorMessage = postingError;
            }
            if (gilrTable.Count > 0)
            {
                string postingError;
                issueUndoDocEntryText = dal.GoodsIssue(sboTx, gilrTable, null, null, now, wrightOffRecords_DocInfoMemoDetailContains, BXPREFIX_ReceiptFromProductionUndo + receiptUndoJournalMemo, null, false, out postingError, GetDocumentNumberingSeries_GoodsIssue(sboTx));
                if (errorMessage == null)
                    errorMessage = postingError;
            }

            // Any posting error stops here, before the journal reversal and before any quantity or
            // flag is changed.
            if (!BxCoreUtility.IsEmpty(errorMessage))
            {
                return;
            }

            int receiptUndoDocEntry = BxCoreUtility.IntParse(receiptUndoDocEntryText);
            int issueUndoDocEntry = BxCoreUtility.IntParse(issueUndoDocEntryText);

            string journalError;
            // Reverses the original receipt's journal entries and links them to the two new
            // document entries. The memo uses the same format as receiptUndoJournalMemo but
            // without the prefix.
            UndoJournalEntriesInTransaction(dal, sboTx, oignRow.DocEntrySBO, receiptUndoDocEntry, issueUndoDocEntry, null, wrightOffRecords_DocInfoMemoDetailContains, L.ReceiptFromProductionUndoFormat(BxCoreUtility.IntToString(oignRow.DocNumSBO)), out journalError);

            if (!BxCoreUtility.IsEmpty(journalError))
            {
                if (errorMessage == null)
                    errorMessage = journalError;
                return;
            }

            // The flag is set only after both postings and the journal reversal succeed. It is
            // written back to the receipt row keyed by DocEntrySBO, and UndoReceiptFromProduction
            // checks it to refuse a second undo.
            oignRow.HasBeenUndone = true;
            sboTx.UpdateUserFieldsInSBOTable((GoodsReceiptDataTable)oignRow.Table, BxPPSDataSet.Me.GoodsReceipt.DocEntrySBOColumn);

            foreach (GoodsReceiptLinesRow oignLinesRow in oignRow.Lines)
            {
                DataColumn prodOrderQuantityColumn;
                // Receipt lines of the receipt-from-production type reduce the completed quantity.
                // Every other transaction type reduces the rejected quantity.
                if (oignLinesRow.TransactionTypeSBO == VVReceiptFromProductionTransactionTypeEnum.ReceiptFromProduction)
                    prodOrderQuantityColumn = BxPPSDataSet.Me.ProductionOrders.CompletedQuantitySBOColumn;
                else
                    prodOrderQuantityColumn = BxPPSDataSet.Me.ProductionOrders.RejectedQuantitySBOColumn;

                #region ProdOrders
                // Subtracts the line quantity in SQL on the production order whose AbsoluteEntry
                // equals the line's base document key. For example, a completed quantity of 50 and
                // a line of 20 leave 30.
                string query = "UPDATE " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ProductionOrders)
                    + " SET " + BxCoreUtility.DBColumnName(prodOrderQuantityColumn) + " = "
                    + BxCoreUtility.DBColumnName(prodOrderQuantityColumn) + " - " + BxCoreUtility.ToSQLString(oignLinesRow.QuantitySBO);
                query += " WHERE " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders.AbsoluteEntrySBOColumn, oignLinesRow.BaseDocumentKeySBO);
                // The recordset runs the statement and is disposed at once, since no result is
                // read.
                using (sboTx.GetRecordset(query))
                { }
                #endregion ProdOrders

                // Statements are collected first so that component lines are changed only if every
                // component journal row finds a matching line.
                var updateQueries = new List<string>();
                var updatedLineNumbersSBO = new List<int>();

                #region ProdOrders_Lines
                // Indexing [0] expects the production order to exist.
                var poRow = sboTx.QueryDataTable<ProductionOrdersDataTable>(BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders.AbsoluteEntrySBOColumn, oignLinesRow.BaseDocumentKeySBO), null)[0];
                // Selects the journal rows of this receipt line, in TransNum order, so they are
                // matched to component lines in posting order.
                string whereClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.WarehouseJournal.TransTypeSBOColumn, (int)BoObjectTypes.oInventoryGenEntry) + " AND "
                    + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.WarehouseJournal.CreatedBySBOColumn, oignRow.DocEntrySBO) + " AND "
                    + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.WarehouseJournal.DocLineNumSBOColumn, oignLinesRow.LineNumSBO);
                string orderByClause = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.WarehouseJournal.TransNumSBOColumn);
                var inmRowsToBeUndoneDT = sboTx.QueryDataTable<WarehouseJournalDataTable>(whereClause, orderByClause);

                // Only item-type component lines are matched, in visual order, which is the order
                // the search below relies on.
                whereClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.DocumentAbsoluteEntrySBOColumn, poRow.AbsoluteEntrySBO);
                whereClause += " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.ItemTypeSBOColumn, VVBOMItemType.ToInt(VVBOMItemTypeEnum.VVBOMItemType_Item));
                orderByClause = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.VisOrderColumn);
                var ibomDT = sboTx.QueryDataTable<ProductionOrders_LinesDataTable>(whereClause, orderByClause);

                // Tracks the last matched line so that repeated items go to successive lines. If
                // item X sits at visual orders 2 and 5, its first journal row matches 2 and its
                // next matches 5. Starting at -1 lets the first search include the first line.
                int maxVisualOrderOfInmRowSoFar = -1;
                bool isThereInmRowsOfAnItemNotLinkedToProdOrderLines = false;
                foreach (WarehouseJournalRow inmRow in inmRowsToBeUndoneDT)
                {
                    // Only journal rows whose applied object type is "C" are matched to component
                    // lines. Other rows are skipped.
                    if (inmRow.AppliedObjectTypeSBO != "C")
                        continue;

                    // this inmRow relates to a component of the production order
                    var opiblRow = ibomDT.FindFirstRowByItemCodeAfterVisualLineNumber(inmRow.ItemCodeSBO, maxVisualOrderOfInmRowSoFar);

                    // One unmatched row stops the loop, and none of the collected updates for this
                    // receipt line are run. The write-off step below still runs.
                    if (opiblRow == null)
                    {
                        isThereInmRowsOfAnItemNotLinkedToProdOrderLines = true;
                        break;
                    }

                    query = "UPDATE " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ProductionOrders_Lines) + " SET "
                        + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.IssuedQuantitySBOColumn);
                    // An outgoing row lowers the issued quantity by its out quantity. An incoming
                    // row raises it by its in quantity.
                    if (inmRow.OutQtySBO > 0)
                    {
                        query += " = " + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.IssuedQuantitySBOColumn)
                            + " - " + BxCoreUtility.ToSQLString(inmRow.OutQtySBO);
                    }
                    else
                    {
                        query += " = " + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.IssuedQuantitySBOColumn)
                            + " + " + BxCoreUtility.ToSQLString(inmRow.InQtySBO);
                    }
                    query += " WHERE " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.DocumentAbsoluteEntrySBOColumn, opiblRow.DocumentAbsoluteEntrySBO)
                        + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.LineNumberSBOColumn, opiblRow.LineNumberSBO);
                    updateQueries.Add(query);
                    updatedLineNumbersSBO.Add(opiblRow.LineNumberSBO);
                    // Moves the search start past this line for the next row of the same item.
                    maxVisualOrderOfInmRowSoFar = opiblRow.VisualOrderSBO;
                }

                if (!isThereInmRowsOfAnItemNotLinkedToProdOrderLines)
                {
                    foreach (var q in updateQueries)
                    {
                        using (sboTx.GetRecordset(q))
                        { }
                    }
                }

                #region WrightOff
                // Write-off covers manual-issue item lines of the same production order. It leaves
                // out any line already collected above.
                whereClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.DocumentAbsoluteEntrySBOColumn, poRow.AbsoluteEntrySBO) + " AND "
                    + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.ProductionOrderIssueTypeSBOColumn, VVIssueMethod.ToString(VVIssueMethodEnum.Manual));
                // NOT IN is added only for a non-empty list. With no collected lines, all manual
                // item lines qualify.
                if (updatedLineNumbersSBO.Count > 0)
                {
                    whereClause += " AND " + BxCoreUtility.ClauseNOTIN(BxPPSDataSet.Me.ProductionOrders_Lines.LineNumberSBOColumn, updatedLineNumbersSBO);
                }
                whereClause += " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.ItemTypeSBOColumn, VVBOMItemType.ToInt(VVBOMItemTypeEnum.VVBOMItemType_Item));
                orderByClause = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.VisualOrderSBOColumn);
                var wrightOffOpiblRows = sboTx.QueryDataTable<ProductionOrders_LinesDataTable>(whereClause, orderByClause);
                foreach (ProductionOrders_LinesRow wrightOffOpiblRow in wrightOffOpiblRows)
                {
                    // The issued quantity falls by the receipt line quantity times the line's base
                    // quantity. For example, 20 received with base quantity 0.5 reduces it by 10.
                    var opiblOrignRowQuantitySBO = oignLinesRow.QuantitySBO * wrightOffOpiblRow.BaseQuantitySBO;
                    query = "UPDATE " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ProductionOrders_Lines) + " SET " + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.IssuedQuantitySBOColumn)
                        + " = " + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.IssuedQuantitySBOColumn) + " - " + BxCoreUtility.ToSQLString(opiblOrignRowQuantitySBO)
                        + " WHERE " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.DocumentAbsoluteEntrySBOColumn, wrightOffOpiblRow.DocumentAbsoluteEntrySBO)
                        + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.LineNumberSBOColumn, wrightOffOpiblRow.LineNumberSBO);
                    using (sboTx.GetRecordset(query))
                    { }
                }
                #endregion WrightOff
                #endregion ProdOrders_Lines
            }

            // For each component received back, adds its quantity to the warehouse committed
            // counter and to the item's customer-ordered counter.
            foreach (ReceiptFromProductionLineRequestRow rfplrRow in rfplrTable)
            {
                string query = "UPDATE " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ItemWarehouseInfo) + " SET "
                    + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ItemWarehouseInfo.CommittedSBOColumn) + " = "
                    + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ItemWarehouseInfo.CommittedSBOColumn) + " + " + BxCoreUtility.ToSQLString(rfplrRow.QuantityTrans)
                    + " WHERE " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ItemWarehouseInfo.ItemCodeSBOColumn, rfplrRow.ProductCodeTrans) + " AND "
                    + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ItemWarehouseInfo.WarehouseCodeSBOColumn, rfplrRow.WarehouseCodeTrans);
                using (sboTx.GetRecordset(query))
                { }

                query = "UPDATE " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.Items) + " SET " + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.Items.QuantityOrderedByCustomersSBOColumn)
                    + " = " + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.Items.QuantityOrderedByCustomersSBOColumn) + " + " + BxCoreUtility.ToSQLString(rfplrRow.QuantityTrans)
                    + " WHERE " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.Items.ItemCodeSBOColumn, rfplrRow.ProductCodeTrans);
                using (sboTx.GetRecordset(query))
                { }
            }

            // For each product issued back out, adds its quantity to the warehouse ordered counter
            // and to the item's vendor-ordered counter.
            foreach (GoodsIssueLineRequestRow gilrRow in gilrTable)
            {
                string query = "UPDATE " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ItemWarehouseInfo) + " SET "
                    + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ItemWarehouseInfo.OrderedSBOColumn) + " = "
                    + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ItemWarehouseInfo.OrderedSBOColumn) + " + " + BxCoreUtility.ToSQLString(gilrRow.QuantityTrans)
                    + " WHERE " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ItemWarehouseInfo.ItemCodeSBOColumn, gilrRow.ItemCodeTrans) + " AND "
                    + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ItemWarehouseInfo.WarehouseCodeSBOColumn, gilrRow.WarehouseTrans);
                using (sboTx.GetRecordset(query))
                { }

                query = "UPDATE " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.Items) + " SET " + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.Items.QuantityOrderedFromVendorsSBOColumn)
                    + " = " + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.Items.QuantityOrderedFromVendorsSBOColumn) + " + " + BxCoreUtility.ToSQLString(gilrRow.QuantityTrans)
                    + " WHERE " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.Items.ItemCodeSBOColumn, gilrRow.ItemCodeTrans);
                using (sboTx.GetRecordset(query))
                { }
            }
        }

        /// <summary>
        /// Entry point for one receipt. It returns the outcome through errorMessage and rethrows
        /// exceptions wrapped with the same message after rolling back. The already-undone case
        /// returns before any write.
        /// </summary>
        public virtual void UndoReceiptFromProduction(BxDBConnectionParams session, int receiptFromProductionDocEntry, out string errorMessage)
        {
            // Reads go through the read-only ADO.NET transaction and writes through the DI
            // transaction. Both are disposed by the using blocks whether or not they were
            // committed.
            using (BxIADONETTransaction sessionTx = StartADONETReadOnlyTransaction(DAL, session))
            using (BxISBODITransaction sboTx = StartSBODITransaction(DAL, session, false))
            {
                try
                {
                    // Posting time comes from the database connection rather than the local clock.
                    DateTime now = sboTx.DBConnectionParams.GetDateTimeNow();
                    string docEntry_whereClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.GoodsReceipt.DocEntrySBOColumn, receiptFromProductionDocEntry);
                    // Indexing [0] expects the receipt to exist.
                    GoodsReceiptRow oignRow = sessionTx.QueryDataTable<GoodsReceiptDataTable>(docEntry_whereClause, null)[0];

                    // Returns before anything is written. Neither transaction is committed, and
                    // both are disposed on leaving the using blocks.
                    if (oignRow.HasBeenUndone)
                    {
                        errorMessage = L.ThisDocumentHasAlreadyBeenUndone;
                        return;
                    }

                    docEntry_whereClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.GoodsReceiptLines.DocEntrySBOColumn, oignRow.DocEntrySBO);
                    oignRow.Lines = sessionTx.QueryDataTable<GoodsReceiptLinesDataTable>(docEntry_whereClause, null);

                    // Selects the warehouse journal rows created by this receipt. The
                    // in-transaction method turns them into reversing lines.
                    string whereClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.WarehouseJournal.CreatedBySBOColumn, receiptFromProductionDocEntry) + " AND "
                        + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.WarehouseJournal.TransTypeSBOColumn, (int)BoObjectTypes.oInventoryGenEntry);
                    var oinmTable = sessionTx.QueryDataTable<WarehouseJournalDataTable>(whereClause, null);

                    whereClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.JournalEntry.OriginalSBOColumn, receiptFromProductionDocEntry) + " AND "
                        + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.JournalEntry.TransactionTypeSBOColumn, (int)BoObjectTypes.oInventoryGenEntry);
                    var ojdtTable = sessionTx.QueryDataTable<JournalEntryDataTable>(whereClause, null);
                    // Each journal entry gets its own lines attached before being passed on.
                    foreach (JournalEntryRow jdtRow in ojdtTable)
                    {
                        docEntry_whereClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.JournalEntryLines.TransactionKeySBOColumn, jdtRow.TransactionNumberSBO);
                        jdtRow.Lines = sessionTx.QueryDataTable<JournalEntryLinesDataTable>(docEntry_whereClause, null);
                    }

                    // Pairs each line's base document key with its base row minus one. For
                    // example, base row 3 becomes 2.
                    var linesWhereClause = new List<KeyValuePair<int, int>>();
                    foreach (GoodsReceiptLinesRow oignLinesRow in oignRow.Lines)
                    {
                        int baseDocKey = oignLinesRow.BaseDocumentKeySBO;
                        linesWhereClause.Add(new KeyValuePair<int, int>(baseDocKey, oignLinesRow.BaseRowSBO - 1));
                    }

                    var lines = DAL.ProdOrderLinesQuery(sessionTx, linesWhereClause);

                    // NULL_Int marks "no order seen yet". The first line sets the order, and any
                    // later line with a different base document key throws.
                    int prodOrderDocEntry = BxCoreUtility.NULL_Int;
                    foreach (GoodsReceiptLinesRow oignLinesRow in oignRow.Lines)
                        if (prodOrderDocEntry == BxCoreUtility.NULL_Int)
                            prodOrderDocEntry = oignLinesRow.BaseDocumentKeySBO;
                        else if (prodOrderDocEntry != oignLinesRow.BaseDocumentKeySBO)
                            throw new Exception(L.CannotUndoReceiptFromProductionBecauseItIsLinkedToMoreThanOneProductionOrderFormat(oignRow.DocNumSBO));

                    // A receipt with no lines leaves the sentinel unchanged and ends here with an
                    // exception.
                    if (prodOrderDocEntry == BxCoreUtility.NULL_Int)
                        throw new Exception("No prodOrderDocNumOrEntry found for receipt from production: " + oignRow.DocNumSBO);

                    UndoReceiptFromProductionInTransaction(DAL, sboTx, oignRow, oinmTable, ojdtTable, lines, prodOrderDocEntry, now, out errorMessage);

                    // The read-only transaction is committed first, then the DI transaction that
                    // holds all writes.
                    if (BxCoreUtility.IsEmpty(errorMessage))
                    {
                        sessionTx.Commit();
                        sboTx.Commit();
                    }
                    else
                    {
                        // Each rollback is guarded by InTransaction, so a transaction that is no
                        // longer open is left alone.
                        if (sessionTx.InTransaction)
                            sessionTx.Rollback();
                        if (sboTx.InTransaction)
                            sboTx.Rollback();
                    }
                }
                catch (Exception exception)
                {
                    // Rolls back whatever is still open, then rethrows with the same message and
                    // the original as inner exception.
                    if (sessionTx.InTransaction)
                        sessionTx.Rollback();
                    if (sboTx.InTransaction)
                        sboTx.Rollback();
                    throw new Exception(exception.Message, exception);
                }
            }
        }

        /// <summary>
        /// Runs the query in a read-only transaction and returns its result only after committing.
        /// Any exception rolls back and is rethrown wrapped.
        /// </summary>
        public virtual BxDictionary<string, VVPDCPostingCodeEnum> ProdOrderQueryLastBookingCodes(BxDBConnectionParams session, int prodOrderDocEntry)
        {
            // Unlike UndoReceiptFromProduction, this gets its own DAL module for the session and
            // disposes it when done.
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())

            using (BxIADONETTransaction sessionTx = StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    var result = ProdOrderQueryLastBookingCodesInTransaction(prodOrderDocEntry, sessionTx);

                    // Commit ends the read-only transaction before the result is returned.
                    sessionTx.Commit();
                    return result;
                }
                catch (Exception exception)
                {
                    // Unlike the undo method, this rollback is not guarded by an InTransaction
                    // check.
                    sessionTx.Rollback();
                    throw new Exception(exception.Message, exception);
                }
            }
        }
    }
}
