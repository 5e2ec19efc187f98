/*
 * Finds resource allocations that have no active booking, assigns milestone groups to
 * production-order lines, and handles cost and accounting work for closing or undoing production
 * orders. Public overloads that take a session open a DAL module and a read-only ADO.NET
 * transaction, call the matching InTransaction method, commit, and on any exception roll back and
 * rethrow. The milestone code copies order lines into a cache list, fills MilestoneGroup in a
 * forward pass and a backward pass, then writes changed values back to the rows. The
 * close-correction method reads undone production receipts and their journal rows, then posts
 * balancing WIP and variance entries through the SBO DI transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;

using BxDALInterfaces;
using BxDALforADONET;
using BxLibCore;

using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using BxPPSLocalization;
using BxPPSDALModules;
using BxPPS_DAL;


namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {
        #region Custom Methods

        /// <summary>
        /// Runs two queries. The first finds the codes of allocations with no active booking, and
        /// the second reloads the full allocation rows for those codes, ordered by Code.
        /// </summary>
        public BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationsQueryNotStartedForWorkCenter(
            BxIADONETTransaction tx
            , DateTime beginDay
            , string workCenter
            , string operationCode)
        { 
            // A booking counts as active when IsUndone is 'N' or null. This condition sits in the
            // JOIN's ON clause rather than in WHERE, so allocations whose only bookings are undone
            // still come back, with a null booking code.
            string bookingJoinCondition = "(" + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.IsUndoneColumn, "N") 
                                                + " OR " + BxCoreUtility.ClauseIsNull(BxPPSDataSet.Me.PDCBooking.IsUndoneColumn) + ")";
            // This is a neutral seed, so each optional filter below can simply be appended with "
            // AND ". With no filters, every allocation is scanned.
            string whereConditionForResources = "1 = 1";
            if (!BxCoreUtility.IsNullDate(beginDay))
                whereConditionForResources += " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.DateFromColumn, beginDay);
            if (!BxCoreUtility.IsEmpty(workCenter))
                whereConditionForResources += " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.WorkCenterCodeColumn, workCenter);
            if (!BxCoreUtility.IsEmpty(operationCode))
                whereConditionForResources += " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.ItemCodeColumn, operationCode);

            // The outer join to PDCBooking leaves AllocationCode empty for allocations with no
            // matching active booking. Those are the rows that count as not started.
            string joinQuery = "SELECT DISTINCT " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.CodeColumn) + ", "
                           + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.DateFromColumn) + ", "
                           + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.WorkCenterCodeColumn) + ", "
                           + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.ItemCodeColumn) + ", "
                           + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.AllocationCodeColumn)
                           + "  FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ResourceAllocation)
                           + " LEFT JOIN " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ProductionOrders_Lines)
                           + " ON " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.ProductionOrderOperationIDColumn, BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn)
                           + " LEFT OUTER JOIN " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.PDCBooking)
                           + " ON " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.CodeColumn, BxPPSDataSet.Me.PDCBooking.AllocationCodeColumn)
                           + " AND " + bookingJoinCondition
                           + " WHERE " + whereConditionForResources;

            // esecuzione della query
             List<string> allocationIds = new List<string>();
            
            using (TxADONETRecordset rs = new TxADONETRecordset(tx, joinQuery))
            {
                while (!rs.EoF)
                {
                    // This reads the booking side of the join. An empty value means no active
                    // booking matched this allocation row.
                    string bookingId = rs.GetFieldString(BxCoreUtility.DBColumnName( BxPPSDataSet.Me.PDCBooking.AllocationCodeColumn));
                
                // Only allocations without a booking are kept. An allocation that has at least one
                // active booking produces only joined rows with a non-empty booking code, so it is
                // never collected.
                if (BxCoreUtility.IsEmpty(bookingId))
                    {
                        string r_allocationId = rs.GetFieldString(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ResourceAllocation.CodeColumn));
                        allocationIds.Add(r_allocationId);
                    }
                    rs.MoveNext();
                }
            }
            // With no candidates, an empty typed table is returned and the second query is not
            // run, which also avoids building an IN clause from an empty list.
            if (allocationIds.Count == 0)
            {
                return BxPPSDataSet.Me.NewResourceAllocationDataTable();
            }
            else
            {
                // The where condition is reused for the reload query, now filtering by Code only.
                // The earlier date, work-center and item filters were already applied when the
                // codes were collected.
                whereConditionForResources = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ResourceAllocation.CodeColumn, allocationIds);
                string orderByConditions = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ResourceAllocation.CodeColumn);
                return tx.QueryDataTable<BxPPSDataSet.ResourceAllocationDataTable>(whereConditionForResources, orderByConditions);
            }
         }
        /// <summary>
        /// This is the session entry point. The read-only transaction is committed after the query.
        /// On failure it is rolled back and the error is rethrown wrapped, keeping the original as
        /// the inner exception.
        /// </summary>
        public BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationsQueryNotStartedForWorkCenter(
            BxDBConnectionParams session
            , DateTime beginDay
            , string workCenter 
            , string operationCode)
        {
            // Both the DAL module and the transaction are disposed when the block exits, on
            // success and on failure alike.
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
            {
                try
                {
                    BxPPSDataSet.ResourceAllocationDataTable data = ResourceAllocationsQueryNotStartedForWorkCenter(tx, beginDay, workCenter, operationCode);
                    tx.Commit();
                    return data;
                }
                catch (Exception e)
                {
                    tx.Rollback();
                    throw new Exception(e.Message, e);
                }
            }
        }

        /// <summary>
        /// Sets MilestoneGroup on the object rows through the cache-based overload and fixes rows
        /// whose group or type disagrees with the result. hasBeenRepaired is only ever set to true
        /// here, so the caller must initialise it.
        /// </summary>
        public void CompleteMilestoneGroupsNew(BxPPSDataObjectSet.ProductionOrders_LinesObjectList prodOrderLines, ref bool hasBeenRepaired)
        {
            BxSortedDictionary<int, BxPPSDataSet.BoMOrProdOrderMatrixLineCache> producionOrderLinesCache = new BxSortedDictionary<int, BxPPSDataSet.BoMOrProdOrderMatrixLineCache>();

            foreach (BxPPSDataObjectSet.ProductionOrders_LinesObjectRow prodOrderLine in prodOrderLines)
            {
                BxPPSDataSet.BoMOrProdOrderMatrixLineCache line = new BxPPSDataSet.BoMOrProdOrderMatrixLineCache(prodOrderLine.VisualOrderSBO
                                                                                                        , prodOrderLine.ItemNoSBO
                                                                                                        , prodOrderLine.BaseQuantitySBO
                                                                                                        , prodOrderLine.RowType
                                                                                                        , prodOrderLine.MilestoneType
                                                                                                        , prodOrderLine.MilestoneGroup
                                                                                                        , prodOrderLine.BxID);
                // The cache constructor does not take the issue method, so it is copied
                // separately.
                line.IssueMethod = prodOrderLine.ProductionOrderIssueTypeSBO;
                producionOrderLinesCache.Add(-prodOrderLine.VisualOrderSBO, line);
            }

            // The values are copied into a List because the overload below indexes the lines
            // backwards by position.
            List<BxPPSDataSet.BoMOrProdOrderMatrixLineCache> prodOrdLines = new List<BxPPSDataSet.BoMOrProdOrderMatrixLineCache>();

            foreach (BxPPSDataSet.BoMOrProdOrderMatrixLineCache boMLineInCache in producionOrderLinesCache.Values)
            {
                prodOrdLines.Add(boMLineInCache);
            }

            // This fills MilestoneGroup on every cached line in place. The object rows are
            // untouched until the loop below.
            CompleteMilestoneGroupsNew(prodOrdLines);

            // Each cached line is matched back to its source row through ObjEntry, and the
            // computed group is applied to that row.
            foreach (BxPPSDataSet.BoMOrProdOrderMatrixLineCache lineCached in prodOrdLines)
            {
                BxPPSDataObjectSet.ProductionOrders_LinesObjectRow line = prodOrderLines.FindRowByBxID(lineCached.ObjEntry);

                // A change is recorded only when the values differ and at least one of them is
                // non-empty. Two values that IsEmpty treats as empty, such as null and "", do not
                // count as a repair.
                if (line.MilestoneGroup != lineCached.MilestoneGroup
                    && (!BxCoreUtility.IsEmpty(line.MilestoneGroup) || !BxCoreUtility.IsEmpty(lineCached.MilestoneGroup)))
                {
                    line.MilestoneGroup = lineCached.MilestoneGroup;
                    hasBeenRepaired = true;
                }
                // A row left without a group cannot keep a milestone type, so its type is reset to
                // NothingMilestoneType. This is also flagged as a repair.
                if (BxCoreUtility.IsEmpty(line.MilestoneGroup) && line.MilestoneType != BxPPSDataSet.VVMilestoneTypeEnum.NothingMilestoneType)
                {
                    line.MilestoneType = BxPPSDataSet.VVMilestoneTypeEnum.NothingMilestoneType;
                    hasBeenRepaired = true;
                }
            }
        }
        /// <summary>
        /// Fills MilestoneGroup in two passes. The forward pass gives component rows (Regular,
        /// Service, IncreaseBaseQScrapForDerived) the group of the nearest earlier master
        /// half-product. The backward pass gives Initial and Final rows the group of the nearest
        /// later master half-product.
        /// </summary>
        public void CompleteMilestoneGroupsNew(List<BxPPSDataSet.BoMOrProdOrderMatrixLineCache> matrixCached)
        {
            //Popolamento milestonegroup - prima passata
            BxPPSDataSet.BoMOrProdOrderMatrixLineCache lastMilestoneMaster = null;
            // In this pass a master half-product starts a new group, and later component rows
            // inherit it until the next master appears.
            foreach (BxPPSDataSet.BoMOrProdOrderMatrixLineCache rowCache in matrixCached)
            {
                if (rowCache.RowType == BxPPSDataSet.VVBOMRowTypeEnum.HalfProduct)
                {
                    if (rowCache.MilestoneType == BxPPSDataSet.VVMilestoneTypeEnum.MasterMilestoneType)
                    {
                        // Example: a master with ItemCode "SEMI" at Row 4 gets the group "SEMI_5",
                        // because the generated number is Row + 1.
                        lastMilestoneMaster = rowCache;
                        //per avere una logica che mi aiuti a capire se un BoM mi sta indicando il prodotto finito sto usando il MasterMilestoneGroup
                        rowCache.MilestoneGroup = GenerateMilestoneGroupForOperation(rowCache.ItemCode
                                                            , rowCache.Row + 1);
                    }
                    else
                    {
                        rowCache.MilestoneGroup = "";
                    }
                }
                else if (rowCache.RowType == BxPPSDataSet.VVBOMRowTypeEnum.Regular
                    || rowCache.RowType == BxPPSDataSet.VVBOMRowTypeEnum.Service
                    || rowCache.RowType == BxPPSDataSet.VVBOMRowTypeEnum.IncreaseBaseQScrapForDerived)
                {
                    if (rowCache.MilestoneType == BxPPSDataSet.VVMilestoneTypeEnum.NothingMilestoneType)
                    {
                        rowCache.MilestoneGroup = "";
                    }
                    else
                    {
                        // Component rows with a milestone type that come before any master get an
                        // empty group.
                        if (lastMilestoneMaster != null)
                        {
                            rowCache.MilestoneGroup = lastMilestoneMaster.MilestoneGroup;
                        }
                        else
                        {
                            rowCache.MilestoneGroup = "";
                        }
                    }
                }
                else
                {
                    // Initial and Final rows are left alone in this pass. The backward pass
                    // assigns their groups.
                    if (rowCache.RowType == BxPPSDataSet.VVBOMRowTypeEnum.Initial
                        || rowCache.RowType == BxPPSDataSet.VVBOMRowTypeEnum.Final)
                        continue;
                    rowCache.MilestoneGroup = "";
                }
            }


            //Popolamento milestonegroup - seconda passata
            //Per i semilavorati, dato che sono i già ordinati il primo passo se li considera fin dall'inizio dell'ordine
            //Qui devo sincronizzare con le operazioni MAster che vengono trovate dopo il loro commponente semilavorato
            lastMilestoneMaster = null;
            // Walking from the end means lastMilestoneMaster is the nearest master that comes
            // after the current row in list order.
            for (int i = matrixCached.Count - 1; i >= 0; i--)
            {
                BxPPSDataSet.BoMOrProdOrderMatrixLineCache rowCache = matrixCached[i];
                if (rowCache.RowType == BxPPSDataSet.VVBOMRowTypeEnum.HalfProduct)
                {
                    if (rowCache.MilestoneType == BxPPSDataSet.VVMilestoneTypeEnum.MasterMilestoneType)
                    {
                        lastMilestoneMaster = rowCache;
                        // This regenerates the same value as the first pass, since ItemCode and
                        // Row have not changed.
                        rowCache.MilestoneGroup = GenerateMilestoneGroupForOperation(rowCache.ItemCode
                                                            , rowCache.Row + 1);
                    }
                    else
                    {
                        rowCache.MilestoneGroup = "";
                    }
                }
                else if (rowCache.RowType == BxPPSDataSet.VVBOMRowTypeEnum.Initial
                        || rowCache.RowType == BxPPSDataSet.VVBOMRowTypeEnum.Final)
                {
                    // Initial or Final rows with no milestone type, or with no later master, end
                    // up with an empty group.
                    if (rowCache.MilestoneType == BxPPSDataSet.VVMilestoneTypeEnum.NothingMilestoneType)
                    {
                        rowCache.MilestoneGroup = "";
                    }
                    else
                    {
                        if (lastMilestoneMaster != null)
                        {
                            rowCache.MilestoneGroup = lastMilestoneMaster.MilestoneGroup;
                        }
                        else
                        {
                            rowCache.MilestoneGroup = "";
                        }
                    }
                }
                else if (rowCache.RowType != BxPPSDataSet.VVBOMRowTypeEnum.Regular
                    && rowCache.RowType != BxPPSDataSet.VVBOMRowTypeEnum.Service
                    && rowCache.RowType != BxPPSDataSet.VVBOMRowTypeEnum.IncreaseBaseQScrapForDerived)
                {
                    // Component rows are skipped in this pass and keep their first-pass group. Any
                    // other row type is cleared again.
                    rowCache.MilestoneGroup = "";
                }
            }
        }
        /// <summary>
        /// Builds "&lt;opCode&gt;_&lt;row&gt;", cutting opCode short so that the code plus the row
        /// digits stay within 19 characters. The result is at most 20 characters long including the
        /// underscore.
        /// </summary>
        public string GenerateMilestoneGroupForOperation(string opCode, int row)
        {
            //12/8/2008 - limito la dimensione massima del MilestoneGroup al massimo possibile (al fine d'evitare di tagliare
            //l'item encode ed andare in confeltto con le varie gestioni di visualizzazione della relativa stringa)
            // Ridotto di 1 il len max al fine di salvare a fianco un'altro documento nel caso
            // di impegni in magazzino da milestonegroup
            string strRow = row.ToString();
            // Example: a 20-character opCode with row 12 gives 20 + 2 > 19, so maxMG = 17, and the
            // result is 17 + 1 + 2 = 20 characters. With opCode "OP10" and row 5 there is no
            // truncation, giving "OP10_5".
            int maxMG = opCode.Length + strRow.Length > 19
                        ? 19 - strRow.Length
                        : opCode.Length;
            return opCode.Substring(0, maxMG) + "_" + strRow;
        }

        /// <summary>
        /// Metodo di correzione sui documenti registrati sul giornale delle registrazioni contabili
        /// nella fase di cancellazione dell'ordine di produzione.
        /// </summary>
        public virtual void ProductionOrderDoJournalEntryCorrectionForClose(
            BxDBConnectionParams session
            , int productionOrderDocEntry)
        {
            // Two transactions are used: a read-only ADO.NET one for queries and an SBO DI one for
            // posting the journal entry. Both come from the DAL property.
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(DAL, session))
            using (BxISBODITransaction txsbodi = StartSBODITransaction(DAL, session, false))
            {
                try
                { 
                    // This stays null unless JournalEntryCreate is called below and fills it
                    // through its out parameter.
                    string journalMemo = null;

                    BxPPSDataObjectSet.ProductionOrdersObjectRow oweRow = DAL.ProdOrderQuery(tx, 
                                        BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ProductionOrders.AbsoluteEntrySBOColumn
                                                                , productionOrderDocEntry), null);

                    BxPPSDataSet.GoodsReceiptDataTable ogpTable;
                    BxPPSDataSet.WarehouseJournal_PartialForIDX3DataTable wtrTable;
                    BxPPSDataSet.JournalEntryLines_PartialForIDX1DataTable
                                            jdtTableUndone;

                    // Loads the goods receipts, warehouse-journal rows and journal-entry lines
                    // whose Ref2 marks them as undone for this order.
                    this.ProductionOrderQueryUndoneReceiptFromProductionsInTransaction(DAL, tx
                                                                                    , productionOrderDocEntry
                                                                                    , out ogpTable
                                                                                    , out wtrTable
                                                                                    , out jdtTableUndone);

                    #region alter registrazioni contabili
                    // Correction entries are built only when at least one undone receipt was
                    // found.
                    if (ogpTable.Count > 0)
                    {
                        decimal registeredCreditAmount = 0;
                        decimal registeredMainProductAmount = 0;
                        // Warehouse rows for the order's own product add price × OutQty to the
                        // main-product amount. Every other item adds price × (InQty − OutQty) to
                        // the credit amount.
                        foreach (BxPPSDataSet.WarehouseJournal_PartialForIDX3Row wtrRow in wtrTable)
                        {
                            if (wtrRow.ItemCodeSBO == oweRow.ItemNoSBO)
                                registeredMainProductAmount += wtrRow.PriceSBO * wtrRow.OutQtySBO;
                            else
                                registeredCreditAmount += (wtrRow.PriceSBO * (wtrRow.InQtySBO - wtrRow.OutQtySBO));
                        }

                        decimal registeredDebitAmountForByProducts = 0;
                        foreach (BxPPSDataSet.JournalEntryLines_PartialForIDX1Row jenRow in jdtTableUndone)
                        {
                            // Only journal lines whose TransTypeSBO equals "30" contribute. Their
                            // debits are summed with a negative sign.
                            if (jenRow.TransTypeSBO == "30")
                                registeredDebitAmountForByProducts -= (jenRow.DebitAmountSBO);
                        }

                        // Example: main product price 10 × out 5 = 50, and a component price 2 ×
                        // (in 3 − out 1) = 4, so diffAmmount = 46.
                        decimal diffAmmount = registeredMainProductAmount - registeredCreditAmount;

                        string docMemo = null;
                        string journalMemoCorrection = BxPPSLocalization.L.ProductionOrderCloseCorrectionFormat(oweRow.DocumentNumberSBO);

                        string wipAccount = this.DAL.ItemGetWIPInventoryAccount(tx, oweRow.ItemNoSBO, oweRow.WarehouseSBO);
                        string varAccount = this.DAL.ItemGetWIPInventoryVarianceAccount(tx, oweRow.ItemNoSBO, oweRow.WarehouseSBO);

                        // Each non-zero amount produces a balanced pair of lines with the same
                        // value on the debit side of one account and the credit side of the other.
                        BxPPSDataSet.JournalEntryLinesDataTable jdtTable = BxPPSDataSet.Me.NewJournalEntryLinesDataTable();
                        BxPPSDataSet.JournalEntryLinesRow jdtRow = jdtTable.NewJournalEntryLinesRow();

                        // With diffAmmount 46, WIP gets a debit of −46 and the variance account
                        // gets a credit of −46.
                        if (diffAmmount != 0)
                        {
                            jdtRow.AccountCodeSBO = wipAccount;
                            jdtRow.DebitAmountSBO = -diffAmmount;
                            jdtRow.Reference2SBO = docMemo;

                            jdtTable.AddJournalEntryLinesRow(jdtRow);
                            // A fresh row is created after each add, so the next assignments do
                            // not overwrite a row already in the table. The last fresh row is
                            // never added.
                            jdtRow = jdtTable.NewJournalEntryLinesRow();
                            
                            jdtRow.AccountCodeSBO = varAccount;
                            jdtRow.CreditAmountSBO = -diffAmmount;
                            jdtRow.Reference2SBO = docMemo;

                            jdtTable.AddJournalEntryLinesRow(jdtRow);
                            jdtRow = jdtTable.NewJournalEntryLinesRow();
                        }

                        // Example: by-product debits of 20 give registeredDebitAmountForByProducts
                        // = −20. The variance account is then debited 20 and WIP credited 20.
                        if (registeredDebitAmountForByProducts != 0)
                        {
                            jdtRow.AccountCodeSBO = varAccount;
                            jdtRow.DebitAmountSBO = -registeredDebitAmountForByProducts;
                            jdtRow.Reference2SBO = docMemo;

                            jdtTable.AddJournalEntryLinesRow(jdtRow);
                            jdtRow = jdtTable.NewJournalEntryLinesRow();

                            jdtRow.AccountCodeSBO = wipAccount;
                            jdtRow.CreditAmountSBO = -registeredDebitAmountForByProducts;
                            jdtRow.Reference2SBO = docMemo;

                            jdtTable.AddJournalEntryLinesRow(jdtRow);
                            jdtRow = jdtTable.NewJournalEntryLinesRow();
                        }

                        //Crea le righe di scritture che funzionino al "rovescio"
                        if (jdtTable.Count > 0)
                        {
                            // Posting, document and due dates all use the connection's current
                            // time.
                            DateTime now = txsbodi.DBConnectionParams.GetDateTimeNow();
                            DAL.JournalEntryCreate(txsbodi, jdtTable, now, now, now,
                                                   null, docMemo, journalMemoCorrection, true, out journalMemo);
                        }
                    }
                    #endregion

                    // journalMemo remains null when no correction entry was posted, and that path
                    // commits both transactions. A non-empty value from JournalEntryCreate leads
                    // to rollback of whichever transaction is still open.
                    if (BxCoreUtility.IsEmpty(journalMemo))
                    {
                        tx.Commit();
                        txsbodi.Commit();
                    }
                    else
                    {
                        if (tx.InTransaction)
                            tx.Rollback();
                        if (txsbodi.InTransaction)
                            txsbodi.Rollback();
                    }
                }
                catch (Exception Ex)
                {
                    // On any exception both transactions are rolled back, and the error is
                    // rethrown wrapped with the original as the inner exception.
                    tx.Rollback();
                    txsbodi.Rollback();
                    throw new Exception(Ex.Message, Ex);
                }
            }
        }

        /// <summary>
        /// Calcola il costo dei componenti delll'ordine di produzione.
        /// </summary>
        protected virtual decimal ProductionOrderQueryComponentCostInTransaction(
            BxPPSDALModule dal 
            , BxIADONETTransaction tx
            , int productionOrderDocEntry
            , bool includeByProducts)
        { 
            // The order row supplies AbsoluteEntrySBO for the warehouse-journal filter below.
            BxPPSDataObjectSet.ProductionOrdersObjectRow oweRow 
                = dal.ProdOrderQuery(tx, BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders.AbsoluteEntrySBOColumn
                                            , productionOrderDocEntry)
                                            , null);

            BxPPSDataObjectSet.ProductionOrders_LinesObjectList
                oweBomTable = dal.ProdOrderLinesQuery(tx
                                                , BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.DocumentAbsoluteEntrySBOColumn
                                                , productionOrderDocEntry)
                                                , null);

            // An order with no lines costs 0, and no warehouse-journal queries are run.
            if (oweBomTable == null || oweBomTable.Count==0)
                return 0;

            decimal ret = 0;
            // The query below is per item code, so an item appearing on several lines is summed
            // only once. Without this, repeated lines would add the same journal rows more than
            // once.
            HashSet<string> countedItems = new HashSet<string>();
            foreach (BxPPSDataObjectSet.ProductionOrders_LinesObjectRow oweBomRow in oweBomTable)
            {
                // Lines with a negative base quantity (by-products) are skipped unless
                // includeByProducts is set.
                if (!includeByProducts && oweBomRow.BaseQuantitySBO<decimal.Zero)
                    continue;
                if (!countedItems.Add(oweBomRow.ItemNoSBO))
                    continue;

                // prima windowsTrans (WOR) - adesso è withoutOrderRows
                string whereClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.WarehouseJournal.AppliedObjectSBOColumn, (int)SAPbobsCOM.BoObjectTypes.oProductionOrders) //ordine di produzione
                       + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.WarehouseJournal.AppliedObjectTypeSBOColumn, "C")//solo componenti
                       + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.WarehouseJournal.ItemCodeSBOColumn, oweBomRow.ItemNoSBO);

                // prima windowsTrans (WOR) - adesso è withoutOrderRows
                whereClause += " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.WarehouseJournal.AppliedObjectAbsEntrySBOColumn
                                                                                                , oweRow.AbsoluteEntrySBO);

                //ATTENZIONE (2/3/2009):
                //ci sono situazioni (annullo di un ordine di produzione!) in cui un filtro sulle righe annullate non va bene:
                //possono esserci delle righe soft-deleted di scarcico componenti della stessa produzione rimasta "appesa"...

                string sortByCols = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.WarehouseJournal.TransNumSBOColumn);

                // Finds the warehouse-journal rows posted against this production order for the
                // item, as component movements ("C"), including any soft-deleted ones, ordered by
                // transaction number.
                BxPPSDataSet.WarehouseJournalDataTable wtrTable
                        = tx.QueryDataTable<BxPPSDataSet.WarehouseJournalDataTable>(whereClause, sortByCols);

                foreach (BxPPSDataSet.WarehouseJournalRow wtrRow in wtrTable)
                {
                    // Issues add to the cost and returns subtract from it. Example: price 3 with
                    // out 10 and in 2 adds 24.
                    ret +=    wtrRow.PriceSBO
                            *(wtrRow.OutQtySBO - wtrRow.InQtySBO);
                }
            }

            return ret;
        }
        /// <summary>
        /// This is the session entry point for the component cost. It follows the same open, commit
        /// and rollback pattern as the other session overloads.
        /// </summary>
        public virtual decimal ProductionOrderQueryComponentCost(
            BxDBConnectionParams session
            , int productionOrderDocEntry
            , bool includeByProducts)
        { 
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
            {
                try
                {
                    decimal componentCost
                        = this.ProductionOrderQueryComponentCostInTransaction(dalModule, tx
                                                                            , productionOrderDocEntry, includeByProducts);
                    tx.Commit();
                    return componentCost;
                }
                catch (Exception e)
                {
                    tx.Rollback();
                    throw new Exception(e.Message, e);
                }
            }
        }
        /// <summary>
        /// Finds the records marked with the undone-reference prefix plus the order's DocEntry in
        /// Ref2, then loads the goods receipts that created those warehouse rows, together with
        /// their lines. All three out tables are assigned on every path.
        /// </summary>
        protected virtual void ProductionOrderQueryUndoneReceiptFromProductionsInTransaction(
            BxPPSDALModule dal
            , BxIADONETTransaction tx
            , int productionOrderDocEntry
            , out BxPPSDataSet.GoodsReceiptDataTable undoneReceiptFromProductions
            , out BxPPSDataSet.WarehouseJournal_PartialForIDX3DataTable undoneWarehouseJournal
            , out BxPPSDataSet.JournalEntryLines_PartialForIDX1DataTable undoneJournalEntries)
        { 
            string whereClause;
            string orderByClause;

            // Example: for DocEntry 125 the Ref2 value searched is BXPREFIX_BXU followed by "125".
            string ref2Memo = this.BXPREFIX_BXU + productionOrderDocEntry.ToString();

            whereClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.WarehouseJournal_PartialForIDX3.Ref2Column, ref2Memo);
            orderByClause = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.WarehouseJournal_PartialForIDX3.TransNumSBOColumn);
            undoneWarehouseJournal = tx.QueryDataTable<BxPPSDataSet.WarehouseJournal_PartialForIDX3DataTable>
                                    (whereClause, orderByClause);

            whereClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.JournalEntryLines_PartialForIDX1.Ref2Column, ref2Memo);
            orderByClause = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.JournalEntryLines_PartialForIDX1.TransactionKeySBOColumn)
                            + ", " + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.JournalEntryLines_PartialForIDX1.RowNumberSBOColumn);
            // Journal lines are ordered by transaction key, then by row number.
            undoneJournalEntries = tx.QueryDataTable<BxPPSDataSet.JournalEntryLines_PartialForIDX1DataTable>
                                    (whereClause, orderByClause);

            // cerco le righe delle entrate merci da produzione legate all'ordine di produzione
            // attraverso la tabella wtr
            List<int> receiptFromProduction = new List<int>();
            // Collects each distinct CreatedBy value. List.Contains keeps only the first
            // occurrence of each.
            foreach (BxPPSDataSet.WarehouseJournal_PartialForIDX3Row wtrRow in undoneWarehouseJournal)
            {
                if (!receiptFromProduction.Contains(wtrRow.CreatedBySBO))
                    receiptFromProduction.Add(wtrRow.CreatedBySBO);
            }

            // With no warehouse rows there are no receipts to load, so an empty typed table is
            // returned.
            if (receiptFromProduction.Count == 0)
            {
                undoneReceiptFromProductions = BxPPSDataSet.Me.NewGoodsReceiptDataTable();
            }
            else
            {

                whereClause = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.GoodsReceipt.DocEntrySBOColumn, receiptFromProduction);
                orderByClause = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.GoodsReceipt.DocEntrySBOColumn);

                undoneReceiptFromProductions
                    = tx.QueryDataTable<BxPPSDataSet.GoodsReceiptDataTable>(whereClause, orderByClause);
                if (undoneReceiptFromProductions.Count > 0)
                {
                    foreach (BxPPSDataSet.GoodsReceiptRow ogeRow in undoneReceiptFromProductions)
                    {
                        whereClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.GoodsReceiptLines.DocEntrySBOColumn, ogeRow.DocEntrySBO);
                        orderByClause = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.GoodsReceiptLines.LineNumSBOColumn);

                        // Each receipt row gets its own lines table, ordered by line number, so
                        // the caller can reach lines through ogeRow.Lines.
                        ogeRow.Lines = tx.QueryDataTable<BxPPSDataSet.GoodsReceiptLinesDataTable>(whereClause, orderByClause);
                    }
                }
            }
        }

        /// <summary>
        /// This is the session entry point. It fills the three out tables inside a read-only
        /// transaction and commits before returning.
        /// </summary>
        public virtual void ProductionOrderQueryUndoneReceiptFromProductions(
            BxDBConnectionParams session
            , int productionOrderDocEntry
            , out BxPPSDataSet.GoodsReceiptDataTable undoneReceiptFromProductions
            , out BxPPSDataSet.WarehouseJournal_PartialForIDX3DataTable undoneWarehouseJournal
            , out BxPPSDataSet.JournalEntryLines_PartialForIDX1DataTable undoneJournalEntries)
        {
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
            {
                try
                {
                    this.ProductionOrderQueryUndoneReceiptFromProductionsInTransaction(dalModule, tx
                                                                                        , productionOrderDocEntry
                                                                                        , out undoneReceiptFromProductions
                                                                                        , out undoneWarehouseJournal
                                                                                        , out undoneJournalEntries);
                    tx.Commit();
                }
                catch (Exception e)
                {
                    tx.Rollback();
                    throw new Exception(e.Message, e);
                }
            }
        }
        /// <summary>
        /// Reverses a production issue by posting a receipt from production with the same
        /// quantities, order line references and warehouses as the issue lines. It then flags the
        /// issue row as undone.
        /// </summary>
        public virtual void UndoIssueForProductionInTransaction(
            BxPPSDALModule dal
            , BxISBODITransaction sboTx
            , BxPPSDataSet.GoodsIssueRow oigeRow
            , int prodOrderDocEntry
            , DateTime now
            , out string errorMessage
            )
        { 
            errorMessage = null;
            // The localized reference text is prefixed with BXPREFIX_IssueForProductionUndo and
            // passed to the receipt as its reference.
            string reference = BxPPSLocalization.L.IssueForProductionUndoFormat(oigeRow.DocumentNumberSBO);

            int nrInserts = 0;

            BxPPSDataSet.ReceiptFromProductionLineRequestDataTable requestTable 
                        = BxPPSDataSet.Me.NewReceiptFromProductionLineRequestDataTable();

            // Each issue line becomes one receipt request that points back to the same production
            // order line through its base document key and row.
            foreach (BxPPSDataSet.GoodsIssueLinesRow oigeLine in oigeRow.Lines)
            {
                BxPPSDataSet.ReceiptFromProductionLineRequestRow requestRow
                            = requestTable.NewReceiptFromProductionLineRequestRow();

                requestRow.IsFromOutsourcingTrans = false;
                requestRow.ProductionOrderDocEntryTrans = oigeLine.BaseDocumentKeySBO;
                requestRow.ProductionOrderDocLineTrans = oigeLine.BaseRowSBO;
                requestRow.PurchaseOrderLineProductCodeTrans = null;
                requestRow.QuantityTrans = oigeLine.QuantitySBO;
                requestRow.RejectedTrans = false;
                requestRow.WarehouseCodeTrans = oigeLine.WarehouseCodeSBO;

                // Code and Name both take a running index starting at "0", so each request row
                // gets a distinct key within the table.
                requestRow.Code = requestRow.Name = (nrInserts++).ToString();
                
                requestTable.AddReceiptFromProductionLineRequestRow(requestRow);
            }

            // An issue without lines posts no receipt.
            if (requestTable.Count > 0)
            {
                string tmp_errorMessage;

                // Planned quantities are not ignored, and the document numbering series for
                // receipts is read through the same SBO transaction.
                dal.ReceiptFromProductionMainProduct(sboTx, requestTable, null, null, BxCoreUtility.NULL_Int
                                                    , now, null
                                                    , BXPREFIX_IssueForProductionUndo + reference
                                                    , null
                                                    , ignoreProductionOrderPlannedQuantities: false
                                                    , errorMessage: out tmp_errorMessage
                                                    ,dnSeries: this.GetDocumentNumberingSeries_ReceiptFromProduction(sboTx));

                // Hands the DAL's error text back to the caller through errorMessage.
                if (errorMessage == null)
                    errorMessage = tmp_errorMessage;
            }

            // The issue is flagged as undone and its user fields are written back by DocEntry
            // whether or not a receipt was posted, and regardless of errorMessage.
            oigeRow.HasBeenUndone = true;
            sboTx.UpdateUserFieldsInSBOTable((BxPPSDataSet.GoodsIssueDataTable)oigeRow.Table
                                            , new DataColumn[] { BxPPSDataSet.Me.GoodsIssue.DocEntrySBOColumn });
        }

        #endregion //Custom Methods
    }
}
