/*
 * Builds in-memory production-order data for the caller by merging orders read from the database
 * with unsaved virtual orders the caller passes in, and provides two maintenance updates on stored
 * orders. ProdOrderQuery does all its reads in one read-only ADO.NET transaction. It loads the
 * filtered orders and generates bill-of-materials lines for virtual orders that have none. It then
 * fetches lines, operations, suppliers and resource requirements level by level, each level keyed
 * by the identifiers of the one before and queried in chunks of at most 1000 keys. At each level
 * the virtual rows are appended after the stored ones, and the result is indexed into dictionaries
 * on the returned BxProdOrderDataSet. ProdOrderInvalidateDueAndBeginDates sets a flag on stored
 * orders, and ProdOrderFixInHouseQuantity resets one order's in-house operation split, each in its
 * own transaction.
 */
using System;
using System.Collections.Generic;
using BxPPSDataSets;
using BxLibCore;
using BxPPSDataSets.DataObjects;
using BxDALInterfaces;

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {
        /// <summary>
        /// Returns a data set whose dictionaries hold the orders matched by filter plus
        /// virtualProductionOrders, with their product-type lines, operations, suppliers and
        /// resource requirements. filter is passed unchanged to QueryDataTable for the
        /// ProductionOrders table. Virtual orders are not written to the database. Their child
        /// objects are taken from the objects themselves, or generated from the product tree when
        /// an order has no lines. Any failure rolls back and is rethrown wrapped, with the original
        /// as inner exception.
        /// </summary>
        private BxProdOrderDataSet ProdOrderQuery(BxDBConnectionParams session, string filter, BxPPSDataObjectSet.ProductionOrdersObjectList virtualProductionOrders)
        {
            BxProdOrderDataSet ds = new BxProdOrderDataSet();
            // The DAL module comes from the modules manager for this session and is disposed when
            // the method exits, together with the transaction opened on it.
            using (BxPPSDALModules.BxPPSDALModule dalMod = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                // Every query below shares this read-only transaction, so all levels are read
                // through the same connection.
                using (BxIADONETTransaction transAdo= StartADONETReadOnlyTransaction(dalMod, session))
                {
                    try
                    {
                        BxPPSDataSet.ProductionOrdersDataTable productionOrders = transAdo.QueryDataTable<BxPPSDataSet.ProductionOrdersDataTable>(filter, null);
                        BxPPSDataObjectSet.ProductionOrdersObjectList inputProductionOrders = new BxPPSDataObjectSet.ProductionOrdersObjectList();
                        // Stored rows are copied into object rows with all their properties, and
                        // the DataTable is then cleared and released; every level below repeats
                        // this load-then-dispose pattern.
                        inputProductionOrders.LoadFromDataTableWithAllProperties(productionOrders);
                        BxPPSDataSet.ClearDisposeNullDataTable(productionOrders);

                        // A null list is treated as empty, so the loops below need no null checks.
                        if (virtualProductionOrders == null)
                            virtualProductionOrders = new BxPPSDataObjectSet.ProductionOrdersObjectList();

                        // itemnos collects each distinct ItemNoSBO of the virtual orders. Contains
                        // keeps duplicates out, so virtual orders for items A, A and B yield [A,
                        // B]. The list stays empty when there are no virtual orders, which skips
                        // both product tree queries.
                        List<string> itemnos = new List<string>();
                        //collegare i dati di produzione alle distinte base
                        foreach (BxPPSDataObjectSet.ProductionOrdersObjectRow soRow in virtualProductionOrders)
                        {
                            if (!itemnos.Contains(soRow.ItemNoSBO))
                                itemnos.Add(soRow.ItemNoSBO);

                            // Virtual orders join inputProductionOrders here. From this point they
                            // go through the DocEntry indexing and the line query together with
                            // the stored orders.
                            inputProductionOrders.Add(soRow);
                        }

                        // Both lists start empty, so the code further on still works when no
                        // virtual order exists.
                        BxPPSDataObjectSet.ProductTreesObjectList productTrees = new BxPPSDataObjectSet.ProductTreesObjectList();
                        BxPPSDataObjectSet.ProductTrees_LinesObjectList productTree_Lines = new BxPPSDataObjectSet.ProductTrees_LinesObjectList();
                        if (itemnos.Count > 0)
                        {
                            string clausola = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ProductTrees.CodeColumn, itemnos);
                            productTrees = dalMod.ProductTreesQuery(transAdo, clausola, null);

                            // Only tree lines whose parent is one of the collected items and whose
                            // type is Prodotto are read.
                            clausola = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ProductTrees_Lines.ParentItemSBOColumn, itemnos);
                            clausola = clausola + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductTrees_Lines.TypeSBOColumn, BxPPSDataSet.VVBOMItemType.ToInt(BxPPSDataSet.VVBOMItemTypeEnum.Prodotto));
                            BxPPSDataSet.ProductTrees_LinesDataTable productTree_LinesDT = transAdo.QueryDataTable<BxPPSDataSet.ProductTrees_LinesDataTable>(clausola, null);
                            productTree_Lines.LoadFromDataTableWithAllProperties(productTree_LinesDT);
                            BxPPSDataSet.ClearDisposeNullDataTable(productTree_LinesDT);
                        }
                        // Groups tree lines by ParentItemSBO, using the comparer from
                        // BxCoreUtility, so each parent's components come from a single lookup.
                        BxDictionary<string, List<BxPPSDataObjectSet.ProductTrees_LinesObjectRow>> productTree_LinesByParent = new BxDictionary<string, List<BxPPSDataObjectSet.ProductTrees_LinesObjectRow>>(BxCoreUtility.DictionaryEqualityComparer);
                        foreach (BxPPSDataObjectSet.ProductTrees_LinesObjectRow tl in productTree_Lines)
                        {
                            List<BxPPSDataObjectSet.ProductTrees_LinesObjectRow> tLines;
                            if (!productTree_LinesByParent.TryGetValue(tl.ParentItemSBO, out tLines))
                            {
                                tLines = new List<BxPPSDataObjectSet.ProductTrees_LinesObjectRow>();
                                productTree_LinesByParent.Add(tl.ParentItemSBO, tLines);
                            }
                            tLines.Add(tl);
                        }

                        // These four lists collect child objects of the virtual orders only; each
                        // list is appended after the stored rows of its level further on.
                        BxPPSDataObjectSet.ProductionOrders_LinesObjectList productionOrderLines = new BxPPSDataObjectSet.ProductionOrders_LinesObjectList();
                        BxPPSDataObjectSet.ProductionOrderOperationObjectList productionOrderOperation = new BxPPSDataObjectSet.ProductionOrderOperationObjectList();
                        BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectList productionResourceRequirements = new BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectList();
                        BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectList productionOrderOperationSuppliers = new BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectList();

                        //nelle righe degli ordini di produzione virtuali creo le righe di distinta
                        foreach (BxPPSDataObjectSet.ProductionOrdersObjectRow po in virtualProductionOrders)
                        {
                            //se ci sono le righe non lo faccio di nuovo
                            List<BxPPSDataObjectSet.ProductionOrders_LinesObjectRow> curProductionLine = new List<BxPPSDataObjectSet.ProductionOrders_LinesObjectRow>();
                            // Lines already attached to a virtual order are reused as they are,
                            // and no tree lines are generated for that order.
                            if (po.ProductionOrders_Lines != null && po.ProductionOrders_Lines.Count > 0)
                            {
                                foreach(BxPPSDataObjectSet.ProductionOrders_LinesObjectRow pol in po.ProductionOrders_Lines)
                                {
                                    productionOrderLines.Add(pol);
                                    curProductionLine.Add(pol);
                                }
                            }
                            else //se non ci sono le righe le recupero, sono null se il documeno non era ancora stato salvato su DB e quindi gli oggetti non esistevano
                            {
                                // The tree is found by the order's ItemNoSBO, but its lines are
                                // looked up under its TreeCodeSBO, so that value must match a
                                // ParentItemSBO key grouped above.
                                BxPPSDataObjectSet.ProductTreesObjectRow productTree = productTrees.FindByCode(po.ItemNoSBO);

                                List<BxPPSDataObjectSet.ProductTrees_LinesObjectRow> curProductTreeLines = productTree_LinesByParent[productTree.TreeCodeSBO];

                                foreach (BxPPSDataObjectSet.ProductTrees_LinesObjectRow tl in curProductTreeLines)
                                {
                                    BxPPSDataObjectSet.ProductionOrders_LinesObjectRow newproductionOrderLine = new BxPPSDataObjectSet.ProductionOrders_LinesObjectRow();
                                    //Dovrebbe essere corretto, perchè come è strutturata la BLL le righe di produzione e quelle di operazione dovrebbo avere un solo elemento
                                    string newPathLongID = BxPPS_BLL.BxPPS_BLLModulesManager.Get(session).LongToSequence(-1000000);
                                    string parentPathLongID = BxPPS_BLL.BxPPS_BLLModulesManager.Get(session).LongToSequence(-1);
                                    //La riga di operazione si ottiene dopo e lo stato globale [State property] viene calcolato se ci sono righe di operazione 
                                    newproductionOrderLine.ProductionOrderIssueTypeSBO = tl.IssueMethodSBO;
                                    // Fills the new line from the tree line and its owning order.
                                    // The line's operation, if one is set, is picked up by the
                                    // loop that follows.
                                    InitializeProdOrderLineFromBoMLineNew(session, tl, ref newproductionOrderLine, po, po.ItemNoSBO, null, ref newPathLongID, parentPathLongID, false, false);

                                    productionOrderLines.Add(newproductionOrderLine);
                                    curProductionLine.Add(newproductionOrderLine);
                                }
                            }

                            // For every line of this virtual order, the line's operation and that
                            // operation's resource requirements are set aside for the merge below;
                            // for outsourced operations, its suppliers are set aside as well.
                            foreach (BxPPSDataObjectSet.ProductionOrders_LinesObjectRow po_lines in curProductionLine)
                            {
                                if(po_lines.ProductionOrdersOperation != null)
                                {
                                    productionOrderOperation.Add(po_lines.ProductionOrdersOperation);
                                    if (po_lines.ProductionOrdersOperation.ResourceRequirements != null)
                                    {
                                        foreach (BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectRow prr in po_lines.ProductionOrdersOperation.ResourceRequirements)
                                            productionResourceRequirements.Add(prr);
                                    }

                                    //solo se la ocnversione è consentita
                                    if (po_lines.ProductionOrdersOperation.Suppliers != null && po_lines.ProductionOrdersOperation.IsOutsourced)
                                    {
                                        // Only suppliers with a PlannedQuantity above zero are
                                        // kept, so of two splits planned at 5 and 0, only the one
                                        // at 5 is kept.
                                        foreach (BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectRow pos in po_lines.ProductionOrdersOperation.Suppliers)
                                            if(pos.PlannedQuantity > 0)
                                                productionOrderOperationSuppliers.Add(pos);
                                    }

                                }
                            }
                        }

                        // This check runs after the virtual orders were added, so an empty data
                        // set is returned only when the filter matched nothing and no virtual
                        // order was passed. Nothing is committed on this path.
                        if (inputProductionOrders.Count <= 0)
                            return ds;

                        ////////////////////////////////////////////
                        //caricamento distribuzioni ////////////////
                        ////////////////////////////////////////////
                        List<int> productionOrderDocEntries = new List<int>();
                        // Every order, stored or virtual, gets the NonAllocato allocation state
                        // and a cleared IsDueAndBeginDatesInvalidated flag before it is indexed by
                        // AbsoluteEntrySBO. The flag is cleared on the objects only, not in the
                        // database.
                        foreach (BxPPSDataObjectSet.ProductionOrdersObjectRow productionOrder in inputProductionOrders)
                        {
                            // [State property] occorre calcolarla dopo, c'è il suo valore di default
                            productionOrder.AllocationState = BxPPSDataSet.VVProductionOrderAllocationStateEnum.NonAllocato;

                            //Occorre dopo preso comando
                            productionOrder.IsDueAndBeginDatesInvalidated = false;

                            // Aggiorno le strutture principali
                            ds.ProductionOrdersDocEntryDictionary.Add(productionOrder.AbsoluteEntrySBO, productionOrder);
                            // The collected DocEntries become the keys of the line query, and that
                            // loop consumes the list as it runs.
                            productionOrderDocEntries.Add(productionOrder.AbsoluteEntrySBO);
                        }

                        BxPPSDataSet.ProductionOrders_LinesDataTable productionLinesDT = null;
                        while (productionOrderDocEntries.Count > 0)
                        {
                            // Keys are sent in chunks of at most 1000 per IN clause. For example,
                            // 2500 entries give three queries of 1000, 1000 and 500 keys, and each
                            // result table is merged into the first.
                            int qtyToLoad = productionOrderDocEntries.Count >= 1000 ? 1000 : productionOrderDocEntries.Count;
                            string theClause = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ProductionOrders_Lines.DocumentAbsoluteEntrySBOColumn, productionOrderDocEntries.GetRange(0, qtyToLoad));
                            // Only lines of item type Prodotto are loaded, the same type used for
                            // the tree lines.
                            theClause = theClause + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.ItemTypeSBOColumn, BxPPSDataSet.VVBOMItemType.ToInt(BxPPSDataSet.VVBOMItemTypeEnum.Prodotto));
                            BxPPSDataSet.ProductionOrders_LinesDataTable partial = transAdo.QueryDataTable<BxPPSDataSet.ProductionOrders_LinesDataTable>(theClause, null);
                            if (productionLinesDT == null)
                                productionLinesDT = partial;
                            else
                                productionLinesDT.Merge(partial);

                            productionOrderDocEntries.RemoveRange(0, qtyToLoad);
                        }
                        // When there were no keys, no query ran, so an empty table is created for
                        // the loader.
                        if (productionLinesDT == null)
                            productionLinesDT = BxPPSDataSet.Me.NewProductionOrders_LinesDataTable();

                        BxPPSDataObjectSet.ProductionOrders_LinesObjectList productionLinesOL = new BxPPSDataObjectSet.ProductionOrders_LinesObjectList();
                        productionLinesOL.LoadFromDataTableWithAllProperties(productionLinesDT);
                        BxPPSDataSet.ClearDisposeNullDataTable(productionLinesDT);

                        // Lines of the virtual orders, whether taken from the orders or generated
                        // above, are appended after the stored lines.
                        foreach (BxPPSDataObjectSet.ProductionOrders_LinesObjectRow row in productionOrderLines)
                            productionLinesOL.Add(row);

                        List<string> productionOrderLineBxIDs = new List<string>();
                        foreach (BxPPSDataObjectSet.ProductionOrders_LinesObjectRow row in productionLinesOL)
                        {
                            // Lines with an empty BxID are neither indexed nor used to fetch
                            // operations.
                            if (BxCoreUtility.IsEmpty(row.BxID))
                                continue;
                            List<BxPPSDataObjectSet.ProductionOrders_LinesObjectRow> curProductionLines;
                            // Lines are grouped by their order's DocEntry in load order, with
                            // stored lines first and virtual ones after.
                            if (!ds.ProductionOrders_LinesDictionary.TryGetValue(row.DocumentAbsoluteEntrySBO, out curProductionLines))
                            {
                                curProductionLines = new List<BxPPSDataObjectSet.ProductionOrders_LinesObjectRow>();
                                ds.ProductionOrders_LinesDictionary.Add(row.DocumentAbsoluteEntrySBO, curProductionLines);
                            }
                            curProductionLines.Add(row);
                            // The operation query matches these BxIDs against the operation Code
                            // column.
                            productionOrderLineBxIDs.Add(row.BxID);
                        }


                        BxPPSDataSet.ProductionOrderOperationDataTable productionOperationDT = null;
                        while (productionOrderLineBxIDs.Count > 0)
                        {
                            // Uses the same 1000-key chunking as the line query.
                            int qtyToLoad = productionOrderLineBxIDs.Count >= 1000 ? 1000 : productionOrderLineBxIDs.Count;
                            string theClause = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ProductionOrderOperation.CodeColumn, productionOrderLineBxIDs.GetRange(0, qtyToLoad));
                            BxPPSDataSet.ProductionOrderOperationDataTable partial = transAdo.QueryDataTable<BxPPSDataSet.ProductionOrderOperationDataTable>(theClause, null);
                            if (productionOperationDT == null)
                                productionOperationDT = partial;
                            else
                                productionOperationDT.Merge(partial);

                            productionOrderLineBxIDs.RemoveRange(0, qtyToLoad);
                        }
                        if (productionOperationDT == null)
                            productionOperationDT = BxPPSDataSet.Me.NewProductionOrderOperationDataTable();

                        BxPPSDataObjectSet.ProductionOrderOperationObjectList productionOpsOL = new BxPPSDataObjectSet.ProductionOrderOperationObjectList();
                        productionOpsOL.LoadFromDataTableWithAllProperties(productionOperationDT);
                        BxPPSDataSet.ClearDisposeNullDataTable(productionOperationDT);


                        List<string> productionOperationsIDs = new List<string>();

                        // Operations of the virtual orders join the stored ones before indexing.
                        foreach (BxPPSDataObjectSet.ProductionOrderOperationObjectRow row in productionOrderOperation)
                            productionOpsOL.Add(row);

                        foreach (BxPPSDataObjectSet.ProductionOrderOperationObjectRow row in productionOpsOL)
                        {
                            // Operations are indexed by Code with Add. productionOperationsIDs
                            // keeps each Code once, in first-seen order, as the keys for the two
                            // child queries.
                            ds.ProductionOrdersOperationDictionary.Add(row.Code, row);
                            if (!productionOperationsIDs.Contains(row.Code)) productionOperationsIDs.Add(row.Code);
                        }



                        BxPPSDataSet.ProductionOrderOperationSuppliersDataTable productionOperationSuppliersDT = null;

                        // A copy is taken because the chunking loop removes keys from the list it
                        // walks, and the full set of IDs is needed again for the resource
                        // requirements.
                        List<string> productionOperationsIDSuppliers = new List<string>(productionOperationsIDs);
                        while (productionOperationsIDSuppliers.Count > 0)
                        {
                            int qtyToLoad = productionOperationsIDSuppliers.Count >= 1000 ? 1000 : productionOperationsIDSuppliers.Count;
                            string theClause = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ProductionOrderOperationSuppliers.ProductionOrderOperationIDColumn, productionOperationsIDSuppliers.GetRange(0, qtyToLoad));
                            BxPPSDataSet.ProductionOrderOperationSuppliersDataTable partial = transAdo.QueryDataTable<BxPPSDataSet.ProductionOrderOperationSuppliersDataTable>(theClause, null);
                            if (productionOperationSuppliersDT == null)
                                productionOperationSuppliersDT = partial;
                            else
                                productionOperationSuppliersDT.Merge(partial);

                            productionOperationsIDSuppliers.RemoveRange(0, qtyToLoad);
                        }
                        if (productionOperationSuppliersDT == null)
                            productionOperationSuppliersDT = BxPPSDataSet.Me.NewProductionOrderOperationSuppliersDataTable();

                        BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectList productionOperationSuppliersOL = new BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectList();
                        productionOperationSuppliersOL.LoadFromDataTableWithAllProperties(productionOperationSuppliersDT);
                        BxPPSDataSet.ClearDisposeNullDataTable(productionOperationSuppliersDT);

                        foreach (BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectRow row in productionOrderOperationSuppliers)
                            productionOperationSuppliersOL.Add(row);

                        // Suppliers are grouped by ProductionOrderOperationID, with stored rows
                        // first and then those kept from the virtual orders.
                        foreach (BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectRow row in productionOperationSuppliersOL)
                        {
                            BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectList curProductionOperationSupplier;
                            if (!ds.ProductionOrderOperationSuppliersDictionary.TryGetValue(row.ProductionOrderOperationID, out curProductionOperationSupplier))
                            {
                                curProductionOperationSupplier = new BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectList();
                                ds.ProductionOrderOperationSuppliersDictionary.Add(row.ProductionOrderOperationID, curProductionOperationSupplier);
                            }
                            curProductionOperationSupplier.Add(row);
                        }

                        BxPPSDataSet.ProductionOrderOperationResourceRequirementsDataTable productionOperationResourceRequirementsDT = null;
                        // A fresh copy of the operation IDs is made, since the supplier loop
                        // emptied the previous one.
                        productionOperationsIDSuppliers = new List<string>(productionOperationsIDs);
                        while (productionOperationsIDSuppliers.Count > 0)
                        {
                            int qtyToLoad = productionOperationsIDSuppliers.Count >= 1000 ? 1000 : productionOperationsIDSuppliers.Count;
                            string theClause = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ProductionOrderOperationResourceRequirements.ProductionOrderOperationIDColumn, productionOperationsIDSuppliers.GetRange(0, qtyToLoad));
                            BxPPSDataSet.ProductionOrderOperationResourceRequirementsDataTable partial = transAdo.QueryDataTable<BxPPSDataSet.ProductionOrderOperationResourceRequirementsDataTable>(theClause, null);
                            if (productionOperationResourceRequirementsDT == null)
                                productionOperationResourceRequirementsDT = partial;
                            else
                                productionOperationResourceRequirementsDT.Merge(partial);

                            productionOperationsIDSuppliers.RemoveRange(0, qtyToLoad);
                        }
                        if (productionOperationResourceRequirementsDT == null)
                            productionOperationResourceRequirementsDT = BxPPSDataSet.Me.NewProductionOrderOperationResourceRequirementsDataTable();

                        BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectList productionOperationResourceRequirementsOL = new BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectList();
                        productionOperationResourceRequirementsOL.LoadFromDataTableWithAllProperties(productionOperationResourceRequirementsDT);
                        BxPPSDataSet.ClearDisposeNullDataTable(productionOperationResourceRequirementsDT);

                        foreach (BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectRow row in productionResourceRequirements)
                            productionOperationResourceRequirementsOL.Add(row);

                        // Resource requirements are grouped by operation in the same way as
                        // suppliers.
                        foreach (BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectRow row in productionOperationResourceRequirementsOL)
                        {
                            BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectList curProductionOperationResourceRequirements;
                            if (!ds.ProductionOrderOperationResourceRequirementsDictionary.TryGetValue(row.ProductionOrderOperationID, out curProductionOperationResourceRequirements))
                            {
                                curProductionOperationResourceRequirements = new BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectList();
                                ds.ProductionOrderOperationResourceRequirementsDictionary.Add(row.ProductionOrderOperationID, curProductionOperationResourceRequirements);
                            }
                            curProductionOperationResourceRequirements.Add(row);
                        }

                        // The read-only transaction is committed only after every level has been
                        // loaded and indexed.
                        transAdo.Commit();

                        return ds;

                    }
                    catch (Exception ex)
                    {
                        // On any failure the transaction is rolled back and a new Exception with
                        // "Could not run ProdOrderQuery" is thrown, holding the cause as its inner
                        // exception.
                        transAdo.Rollback();
                        throw new Exception("Could not run ProdOrderQuery", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Sets IsDueAndBeginDatesInvalidated to "Y" on every stored production order whose Status
        /// is "P", using one UPDATE statement inside its own writable transaction.
        /// </summary>
        public virtual void ProdOrderInvalidateDueAndBeginDates(BxDBConnectionParams session)
        {
            using (BxPPSDALModules.BxPPSDALModule dalMod = GetDALModule())
            {
                using (BxIADONETTransaction transAdo = StartADONETTransaction(dalMod, session))
                {
                    try
                    {
                        // The statement is built as SQL text from the quoted table name and
                        // ClauseEQ conditions. It has no per-order condition, so every matching
                        // order is changed at once.
                        string stm = string.Concat("UPDATE ", BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ProductionOrders), " SET ", ClauseEQ(BxPPSDataSet.Me.ProductionOrders.IsDueAndBeginDatesInvalidatedColumn, "Y"), " WHERE ", ClauseEQ(BxPPSDataSet.Me.ProductionOrders.StatusColumn, "P"));
                        // The recordset is built from the statement and disposed at once; its body
                        // is empty and no rows are read back.
                        using (BxDALforADONET.TxADONETRecordset r = new BxDALforADONET.TxADONETRecordset(transAdo, stm))
                        {
                        }
                        transAdo.Commit();
                    }
                    catch (Exception)
                    {
                        // Errors are rolled back and not rethrown, so callers get no sign that the
                        // update failed.
                        transAdo.Rollback();
                    }
                }
            }
        }

        /// <summary>
        /// For the order with this docEntry, sets every operation that is not outsourced and whose
        /// in-house quantity differs from the planned one, or whose in-house ratio is not 1, to
        /// fully in-house. Its supplier splits are zeroed. All updates share one transaction; an
        /// error rolls them all back and is rethrown.
        /// </summary>
        public virtual void ProdOrderFixInHouseQuantity(BxDBConnectionParams session, int docEntry)
        {
            // Unlike ProdOrderQuery, this method takes the DAL module from GetDALModule and opens
            // a writable transaction.
            using (BxPPSDALModules.BxPPSDALModule dalMod = GetDALModule())
            {
                using (BxIADONETTransaction transAdo = StartADONETTransaction(dalMod, session))
                {
                    try
                    {
                        string theClause;
                        theClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrderOperation.ProductionOrderDocEntryColumn, docEntry);
                        theClause = theClause + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrderOperation.IsOutsourcedColumn, false);
                        // ClauseNE is given the PlannedQuantity column rather than a value, so the
                        // in-house quantity is compared with the planned quantity of the same row.
                        theClause = theClause + " AND (" + BxCoreUtility.ClauseNE(BxPPSDataSet.Me.ProductionOrderOperation.InHouseQuantityColumn, BxPPSDataSet.Me.ProductionOrderOperation.PlannedQuantityColumn) + " OR " + BxCoreUtility.ClauseNE(BxPPSDataSet.Me.ProductionOrderOperation.InHouseRatioColumn, (decimal)1.0) +")";
                        BxPPSDataSet.ProductionOrderOperationDataTable ds = transAdo.QueryDataTable<BxPPSDataSet.ProductionOrderOperationDataTable>(theClause, null);

                        // Each matching operation is updated separately, keyed by its Code.
                        foreach (BxPPSDataSet.ProductionOrderOperationRow ope in ds)
                        {
                            // InHouseQuantity is set from the PlannedQuantity column and
                            // InHouseRatio to 1. For example, an operation planned at 10 with
                            // in-house 6 and ratio 0.6 ends with in-house 10 and ratio 1.
                            string stm = string.Concat("UPDATE ", BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ProductionOrderOperation), " SET ", BxCoreUtility.ClauseEQForUpdate(BxPPSDataSet.Me.ProductionOrderOperation.InHouseQuantityColumn, BxPPSDataSet.Me.ProductionOrderOperation.PlannedQuantityColumn), ", ", BxCoreUtility.ClauseEQForUpdate(BxPPSDataSet.Me.ProductionOrderOperation.InHouseRatioColumn, (decimal)1.0), " WHERE ", BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrderOperation.CodeColumn, ope.Code));
                            using (transAdo.GetRecordset(stm))
                            {
                            }

                            // The operation's supplier rows, matched where
                            // ProductionOrderOperationID equals its Code, get PlannedQuantity and
                            // SupplierRatio set to 0.
                            stm = string.Concat("UPDATE ", BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ProductionOrderOperationSuppliers), " SET ", BxCoreUtility.ClauseEQForUpdate(BxPPSDataSet.Me.ProductionOrderOperationSuppliers.PlannedQuantityColumn, (decimal)0.0), ", ", BxCoreUtility.ClauseEQForUpdate(BxPPSDataSet.Me.ProductionOrderOperationSuppliers.SupplierRatioColumn, (decimal)0.0), " WHERE ", BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrderOperationSuppliers.ProductionOrderOperationIDColumn, ope.Code));
                            using (transAdo.GetRecordset(stm))
                            {
                            }

                        }
                        // The commit comes only after every operation and its suppliers have been
                        // updated.
                        transAdo.Commit();
                    }
                    catch (Exception e)
                    {
                        transAdo.Rollback();
                        // The rethrown exception keeps the original message and holds the original
                        // exception as its inner exception.
                        throw new Exception(e.Message, e);
                    }
                }
            }
        }

    }

}
