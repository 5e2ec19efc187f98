/*
 * Reverses issues for production, checks whether a production order has any issued quantity, and
 * reverses journal entries by netting them per account. UndoIssueForProduction loads a goods issue
 * and its lines through a read-only ADO.NET transaction and writes through an SBO DI transaction.
 * It requires every line to point at one production order, then calls
 * UndoIssueForProductionInTransaction and commits both transactions only when no error message
 * comes back. PDCUndoForItemAndBatchNumbers_UndoIssueForProductionInTransaction turns issue lines
 * into receipt-from-production request lines and marks the issue as undone. The
 * ProdOrderHasIssuedLines wrappers run their Inner query in a read-only transaction that is
 * committed on success and rolled back on failure.
 */
using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxLib;
using BxLibCore;
using BxPPSDALModules;
using BxPPSDataSets.DataObjects;
using BxPPSDataSets;
using Microsoft.VisualBasic;
using BxPPSLocalization;

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {
        /// <summary>
        /// Runs inside the caller's SBO transaction, so nothing here commits or rolls back. The
        /// caller must also have filled oigeRow.Lines, because that collection drives which receipt
        /// lines are built.
        /// </summary>
        public virtual void PDCUndoForItemAndBatchNumbers_UndoIssueForProductionInTransaction(BxPPSDALModule dal, BxISBODITransaction sboTx, BxPPSDataSets.BxPPSDataSet.GoodsIssueRow oigeRow, BxPPSDataSets.BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable serialsBatches, BxPPSDataSets.BxPPSDataSet.IssueReceiptLineBinLocationRequestDataTable binLocations, int prodOrderDocEntry, DateTime now, out string errorMessage, string comment)
        {
            errorMessage = null;
            // The receipt comment is built from the issue's SBO document number, so the posted
            // receipt can be traced back to the issue it reverses.
            String strComment = L.IssueForProductionUndoFormat(oigeRow.DocumentNumberSBO);
            BxPPSDataSets.BxPPSDataSet.ReceiptFromProductionLineRequestDataTable rfplrdt = BxPPSDataSet.Me.NewReceiptFromProductionLineRequestDataTable();
            // Running counter used to give each request row a distinct Code and Name.
            int nLine = 0;

            if (errorMessage == null)
            {
                BxPPSDataSets.BxPPSDataSet.ReceiptFromProductionLineRequestRow resultRFPLRow;
                foreach (BxPPSDataSets.BxPPSDataSet.GoodsIssueLinesRow oigelRow in oigeRow.Lines)
                {
                    // Each issue line becomes one receipt line. Its base document key and base row
                    // are used as the production order entry and line, and its quantity and
                    // warehouse are copied over.
                    resultRFPLRow = rfplrdt.NewReceiptFromProductionLineRequestRow();
                    resultRFPLRow.IsFromOutsourcingTrans = false;
                    resultRFPLRow.ProductionOrderDocEntryTrans = oigelRow.BaseDocumentKeySBO;
                    resultRFPLRow.ProductionOrderDocLineTrans = oigelRow.BaseRowSBO;
                    resultRFPLRow.PurchaseOrderLineProductCodeTrans = null;
                    resultRFPLRow.QuantityTrans = oigelRow.QuantitySBO;
                    resultRFPLRow.RejectedTrans = false;
                    resultRFPLRow.WarehouseCodeTrans = oigelRow.WarehouseCodeSBO;
                    // Distribution rule.
                    if (!BxCoreUtility.IsEmpty(oigelRow.DistributionRuleSBO)) resultRFPLRow.CostingCodeTrans = oigelRow.DistributionRuleSBO;
                    // Post-increment numbers rows from zero. For example, three issue lines get
                    // "0", "1" and "2", with Code and Name set to the same text.
                    resultRFPLRow.Code = resultRFPLRow.Name = (nLine++).ToString();
                    rfplrdt.AddReceiptFromProductionLineRequestRow(resultRFPLRow);
                }
                String resultMessage = null;
                // An issue with no lines posts nothing and leaves HasBeenUndone unchanged.
                if (rfplrdt.Count > 0)
                {
                    // The serial/batch and bin location tables are passed through unchanged. The
                    // comment is the undo prefix, then the formatted issue text, a space and the
                    // caller's comment.
                    dal.ReceiptFromProductionMainProduct(
                        sboTx: sboTx,
                        rfplrdt: rfplrdt,
                        serialsAndBatches: serialsBatches,
                        binLocations: binLocations,
                        nTransactionReasonExcelID: BxCoreUtility.NULL_Int,
                        now: now,
                        docCur: null,
                        comment: BXPREFIX_IssueForProductionUndo + strComment + " " + comment,
                        ref2: null,
                        bTransferToCancel: false,
                        resultMessage: out resultMessage,
                        numberingSeries: GetDocumentNumberingSeries_ReceiptFromProduction(sboTx),
                        type: BxPPSDataSet.VVPDCTransactionTypeEnum.IssueForProductionUndo
                        );

                    if (errorMessage == null) errorMessage = resultMessage;
                    // The flag is set and written back after the posting call returns, whatever
                    // resultMessage holds. It is stored in the SBO user fields, keyed by the goods
                    // issue DocEntry column.
                    oigeRow.HasBeenUndone = true;
                    sboTx.UpdateUserFieldsInSBOTable(oigeRow.Table, BxPPSDataSet.Me.GoodsIssue.DocEntrySBOColumn);
                }

            }
        }


        /// <summary>
        /// Looks the order up by document number. The companion method below does the same by
        /// DocEntry.
        /// </summary>
        public virtual bool ProdOrderHasIssuedLines(BxDBConnectionParams session, Int32 docNum)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    Boolean result = ProdOrderHasIssuedLinesInner(dal, tx, docNum);

                    tx.Commit();
                    return result;
                }
                catch (Exception ex)
                {
                    // Rolls back the read-only transaction, then rethrows with the same message
                    // and keeps the original exception as the inner exception.
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }
        public virtual bool ProdOrderHasIssuedLinesByDocEntry(BxDBConnectionParams session, Int32 docEntry)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    Boolean result = ProdOrderHasIssuedLinesByDocEntryInner(dal, tx, docEntry);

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

        /// <summary>
        /// Returns true as soon as any line has an issued quantity above zero. Lines at zero or
        /// below do not count, and an order with no lines returns false.
        /// </summary>
        public virtual Boolean ProdOrderHasIssuedLinesInner(BxPPSDALModule dal, BxIADONETTransaction tx, Int32 docNum)
        {
            Boolean hasIssuedLines = false;
            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrdersObjectRow poRow = ProdOrderGetByDocNumWithProdOrderLineInner(dal, tx, docNum);
            
            List<BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrders_LinesObjectRow> prodOrderLinesList = poRow.ProductionOrders_Lines;
            foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrders_LinesObjectRow prodOrderLine in prodOrderLinesList)
            {
                if (prodOrderLine.IssuedQuantitySBO > 0)
                {
                    hasIssuedLines = true;
                    break;
                }
            }
            return hasIssuedLines;
        }
        public virtual Boolean ProdOrderHasIssuedLinesByDocEntryInner(BxPPSDALModule dal, BxIADONETTransaction tx, Int32 docEntry)
        {
            Boolean hasIssuedLines = false;
            // Same scan as the document-number variant, but the order is fetched by DocEntry.
            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrdersObjectRow poRow = ProdOrderGetByDocEntryWithProdOrderLineInner(dal, tx, docEntry, false);

            List<BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrders_LinesObjectRow> prodOrderLinesList = poRow.ProductionOrders_Lines;
            foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrders_LinesObjectRow prodOrderLine in prodOrderLinesList)
            {
                if (prodOrderLine.IssuedQuantitySBO > 0)
                {
                    hasIssuedLines = true;
                    break;
                }
            }
            return hasIssuedLines;
        }

        /// <summary>
        /// Opens both transactions, reads the issue and its lines, checks that they belong to a
        /// single production order, and delegates the reversal. Failures come back either through
        /// errorMessage, with both transactions rolled back, or as a thrown exception.
        /// </summary>
        public virtual void UndoIssueForProduction(BxDBConnectionParams session, Int32 issueForProductionDocEntry, out string errorMessage)
        {
            // Queries go through the read-only ADO.NET transaction, and all SBO writes go through
            // tx.
            using (BxIADONETTransaction readOnlyTx = StartADONETReadOnlyTransaction(DAL, session))
            using (BxISBODITransaction tx = StartSBODITransaction(DAL, session, false))
            {
                try
                {
                    //query goodsissue(IssueForProduction)
                    string goodsIssueQueryClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.GoodsIssue.DocEntrySBOColumn, issueForProductionDocEntry);

                    // Takes the first matching row. If nothing matches, indexing the empty table
                    // throws, and the catch below rolls back and rethrows.
                    BxPPSDataSets.BxPPSDataSet.GoodsIssueRow oigeRow = readOnlyTx.QueryDataTable<BxPPSDataSets.BxPPSDataSet.GoodsIssueDataTable>(goodsIssueQueryClause)[0];
                    
                    // An issue that is already undone returns before any write. The using blocks
                    // then dispose both transactions without committing them.
                    if (oigeRow.HasBeenUndone)
                    {
                        errorMessage = L.ThisDocumentHasAlreadyBeenUndone;
                        return;
                    }
                    
                    //querry goodsIssueLines 
                    goodsIssueQueryClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.GoodsIssueLines.DocEntrySBOColumn, oigeRow.DocEntrySBO);
                    // Attaches the lines to the row, which is where the undo routine reads them
                    // from.
                    oigeRow.Lines = readOnlyTx.QueryDataTable<BxPPSDataSets.BxPPSDataSet.GoodsIssueLinesDataTable>(goodsIssueQueryClause);

                    //Get prodOrderDocEntry
                    Int32 prodOrderDocEntry = BxCoreUtility.NULL_Int;
                    // Every line must share one base production order. Keys 15 and 15 give 15;
                    // keys 15 and 16 throw.
                    foreach (BxPPSDataSets.BxPPSDataSet.GoodsIssueLinesRow oigelRow in oigeRow.Lines)
                    {
                        if (prodOrderDocEntry == BxCoreUtility.NULL_Int) prodOrderDocEntry = oigelRow.BaseDocumentKeySBO;
                        else if (prodOrderDocEntry != oigelRow.BaseDocumentKeySBO) throw new Exception(L.CannotUndoIssueForProductionBecauseItIsLinkedToMoreThanOneProductionOrderFormat(oigeRow.DocumentNumberSBO));
                    }

                    // Still NULL_Int here only when the issue has no lines.
                    if (prodOrderDocEntry == BxCoreUtility.NULL_Int) throw new Exception("No prodOrderDocNumOrEntry found for receipt from production: " + oigeRow.DocumentNumberSBO);

                    //Undo issue for production
                    UndoIssueForProductionInTransaction(DAL, tx, oigeRow, prodOrderDocEntry, tx.DBConnectionParams.GetDateTimeNow(), out errorMessage);


                    // Both transactions are committed only when the undo reports no error.
                    // Otherwise each one is rolled back if it is still open.
                    if (BxCoreUtility.IsEmpty(errorMessage))
                    {
                        readOnlyTx.Commit();
                        tx.Commit();
                    }
                    else
                    {
                        if (readOnlyTx.InTransaction) readOnlyTx.Rollback();
                        if (tx.InTransaction) tx.Rollback();
                    }
                }
                catch (Exception ex)
                {
                    // The InTransaction guards avoid rolling back a transaction that has already
                    // ended.
                    if (readOnlyTx.InTransaction) readOnlyTx.Rollback();
                    if (tx.InTransaction) tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Loads the journal lines tied to the three given documents, nets them per account, and
        /// posts a single entry holding one line for each account with a nonzero net. Extra lines
        /// passed in are added to that entry.
        /// </summary>
        public virtual void UndoJournalEntriesInTransaction(BxPPSDALModule dal, BxISBODITransaction sboTx, int receiptFromProductionDocEntry, int goodsReceiptDocEntry, int goodsIssueDocEntry, BxPPSDataSet.JournalEntryLinesDataTable additionalJournalEntries, String ref2, String remarks, out String errorMessage)
        {
            errorMessage = null;

            BxPPSDataSet.JournalEntryLinesDataTable oldLinesDt = dal.JournalEntryLinesQuery(sboTx, receiptFromProductionDocEntry, goodsReceiptDocEntry, goodsIssueDocEntry);
            BxPPSDataSet.JournalEntryLinesDataTable newLinesDt = BxPPSDataSet.Me.NewJournalEntryLinesDataTable();

            // sum up old lines
            BxDictionary<String, Decimal> lineAmounts = new BxDictionary<String, Decimal>(); // key is account code, value it amount
            // The dictionary key is the account code, so several lines on the same account
            // collapse into one running total.
            foreach (BxPPSDataSet.JournalEntryLinesRow oldLine in oldLinesDt)
            {
                if (!lineAmounts.ContainsKey(oldLine.AccountCodeSBO)) lineAmounts.Add(oldLine.AccountCodeSBO, 0.0m);
                // Net is debit minus credit. For example, debit 100 and credit 30 on account A
                // give 70, while debit 50 and credit 50 on account B give 0.
                lineAmounts[oldLine.AccountCodeSBO] += oldLine.DebitAmountSBO - oldLine.CreditAmountSBO;
            }

            // create new lines
            foreach (String accountCode in lineAmounts.Keys)
            {
                Decimal amount = lineAmounts[accountCode];
                // Accounts that net to zero get no line, so account B above is skipped.
                if (amount != 0.0m)
                {
                    BxPPSDataSet.JournalEntryLinesRow newLine = newLinesDt.NewJournalEntryLinesRow();
                    newLine.AccountCodeSBO = accountCode;
                    // A positive net fills the debit field and a negative net fills the credit
                    // field, each with the sign written here.
                    if (amount > 0.0m) newLine.DebitAmountSBO = -amount;
                    else newLine.CreditAmountSBO = amount;

                    // we are using the convention of keeping the receipt doc.entry in the line Reference2 field
                    newLine.Reference2SBO = ref2;

                    newLinesDt.AddJournalEntryLinesRow(newLine);
                }
            }

            //add any additional Journal Entries passed by parameter
            if (additionalJournalEntries != null && additionalJournalEntries.Count > 0)
            {
                foreach (BxPPSDataSet.JournalEntryLinesRow addJELine in additionalJournalEntries)
                {
                    // ImportRow copies each extra row, values included, into the new table. The
                    // caller's table is left as it is.
                    newLinesDt.ImportRow(addJELine);
                }
            }

            // create Journal Entry
            if (newLinesDt.Count > 0)
            {
                // One timestamp is used for the posting, due and reference dates.
                DateTime now = sboTx.DBConnectionParams.GetDateTimeNow();
                // Only called when there are lines to post. With none, errorMessage stays null and
                // no entry is created.
                dal.JournalEntryCreate(sboTx, journalEntryLinesDT: newLinesDt, transactionDateTime: now, dueDate: now, refDate: now, docCur: null, ref2: ref2, remarks: remarks, useSegregationByCostCenter: true, errorMessage: out errorMessage);
            }
        }
    }
}
