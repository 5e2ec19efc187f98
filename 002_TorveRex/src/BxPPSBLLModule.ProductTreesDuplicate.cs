/*
 * These are business-layer routines for production data. They find warehouse journal entries tied
 * to a production order, look up an item's cost in a warehouse, copy a product tree (recipe) from
 * one item to another, query tree operations and reverse a goods issue with a goods receipt. Most
 * methods get a DAL module for the session, open a transaction, commit on success, and roll back
 * and rethrow on failure. Copying a tree takes three transactions in order: a DAL copy over the
 * SBO DI API, an ADO.NET pass that copies user-defined fields and supply operations, then a price
 * list reset. ProductTreeOperationsQueryInner and UndoGoodsIssueInTransaction work inside a
 * transaction the caller passes in and never commit it themselves.
 */
using System;
using System.Data;
using System.Collections.Generic;
using BxDALInterfaces;
using BxLibCore;
using BxPPSDALModules;
using BxPPSDataSets;
using DataObjects = BxPPSDataSets.DataObjects;
using BxPPS_DAL;
using BxPPS_BLL;

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {

        #region ArticleRO

        /// <summary>
        /// Returns warehouse journal rows for goods issues and goods receipts that belong to one
        /// production order, sorted by document date and then time. The WHERE fragment is four OR'd
        /// groups, and each group matches journal rows by transaction type and by CreatedBy being
        /// one of a set of document entries picked by a subquery. Groups one and two find documents
        /// through their lines' base document (type production order, key prodOrderDocEntry).
        /// Groups three and four find documents with no base document through a PDC booking of that
        /// production order.
        /// </summary>
        public virtual BxPPSDataSet.WarehouseJournalDataTable WarehouseJournal_QueryByProdOrder(BxDBConnectionParams session, int prodOrderDocEntry)
        {
            // The DAL module and the read-only transaction are both disposed by their using
            // blocks, on success and on failure alike.
            using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        // 1st half: GI and GR for SO, only those linked to said prod. order into prod. order(docEntry) (regular operation)
                        // 2nd half: GI and GR made manually, not linked to a Sales Order, of type prod. order(docEntry) into SO
                        // 3rd half: GI made manually into SO, linked to said Prod. order. Not created by our AddOn i.e. no order-warehouse line exist, only Warehouse transaction log
                        // 4th half: GR made manually into SO, linked to said Prod. order. Not created by our AddOn i.e. no order-warehouse line exist, only Warehouse transaction log
                        var filter =
                            "(" +
                                BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.WarehouseJournal.TransTypeSBOColumn, DOCTYPE_GoodsIssue) + " AND " +
                                BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.WarehouseJournal.CreatedBySBOColumn) +
                                " IN (SELECT DISTINCT " +
                                    BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.GoodsIssueLines.DocEntrySBOColumn) +
                                    " FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.GoodsIssueLines) +
                                    " WHERE " +
                                    BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.GoodsIssueLines.BaseDocumentTypeSBOColumn, (int)SAPbobsCOM.BoObjectTypes.oProductionOrders) + " AND " +          // production order
                                    BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.GoodsIssueLines.BaseDocumentKeySBOColumn, prodOrderDocEntry) +
                                ")" +
                            ")" +
                            " OR (" +
                                BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.WarehouseJournal.TransTypeSBOColumn, (int)SAPbobsCOM.BoObjectTypes.oInventoryGenEntry) + " AND " +
                                BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.WarehouseJournal.CreatedBySBOColumn) +
                                " IN (SELECT DISTINCT " +
                                    BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.GoodsReceiptLines.DocEntrySBOColumn) +
                                    " FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.GoodsReceiptLines) +
                                    " WHERE " +
                                    BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.GoodsReceiptLines.BaseDocumentTypeSBOColumn, (int)SAPbobsCOM.BoObjectTypes.oProductionOrders) + " AND " +          // production order
                                    BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.GoodsReceiptLines.BaseDocumentKeySBOColumn, prodOrderDocEntry) +
                                ")" +
                            ")" +
                            " OR (" +
                                BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.WarehouseJournal.TransTypeSBOColumn, DOCTYPE_GoodsIssue) + " AND " +
                                BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.WarehouseJournal.CreatedBySBOColumn) +
                                " IN (SELECT DISTINCT " +
                                    BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.GoodsIssueLines.DocEntrySBOColumn) +
                                    " FROM " +
                                        BxCoreUtility.QDBTableName(BxPPSDataSet.Me.PDCBooking) + ", " +
                                        BxCoreUtility.QDBTableName(BxPPSDataSet.Me.GoodsIssueLines) + ", " +
                                        BxCoreUtility.QDBTableName(BxPPSDataSet.Me.GoodsIssue) +
                                    " WHERE " +

                                    BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.ProductionOrderDocEntryColumn, prodOrderDocEntry) + " AND " +

                                    BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.GoodsIssue.Reference2SBOColumn) + " = " +
                                        (BxCoreUtility.DBTYPE_HANA ? "(concat('" + BXPREFIX_BXP + "', " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.CodeColumn) + ")) " : "('" + BXPREFIX_BXP + "' + " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.CodeColumn) + ") ") + " AND " +

                                    BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.GoodsIssueLines.DocEntrySBOColumn, BxPPSDataSet.Me.GoodsIssue.DocEntrySBOColumn) + " AND " +

                                    BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.GoodsIssueLines.BaseDocumentTypeSBOColumn, -1) + " AND " +
                                    BxCoreUtility.ClauseIsNull(BxPPSDataSet.Me.GoodsIssueLines.BaseDocumentKeySBOColumn) +

                                ")" +
                            ")" +
                            " OR (" +
                                BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.WarehouseJournal.TransTypeSBOColumn, (int)SAPbobsCOM.BoObjectTypes.oInventoryGenEntry) + " AND " +
                                BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.WarehouseJournal.CreatedBySBOColumn) +
                                " IN (SELECT DISTINCT " +
                                    BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.GoodsReceiptLines.DocEntrySBOColumn) +
                                    " FROM " +
                                        BxCoreUtility.QDBTableName(BxPPSDataSet.Me.PDCBooking) + ", " +
                                        BxCoreUtility.QDBTableName(BxPPSDataSet.Me.GoodsReceiptLines) + ", " +
                                        BxCoreUtility.QDBTableName(BxPPSDataSet.Me.GoodsReceipt) +
                                    " WHERE " +

                                    BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.ProductionOrderDocEntryColumn, prodOrderDocEntry) + " AND " +

                                    BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.GoodsReceipt.Reference2SBOColumn) + " = " +
                                        (BxCoreUtility.DBTYPE_HANA ? "(concat('" + BXPREFIX_BXP + "', " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.CodeColumn) + ")) " : "('" + BXPREFIX_BXP + "' + " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.CodeColumn) + ") ") + " AND " +

                                    BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.GoodsReceiptLines.DocEntrySBOColumn, BxPPSDataSet.Me.GoodsReceipt.DocEntrySBOColumn) + " AND " +

                                    BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.GoodsReceiptLines.BaseDocumentTypeSBOColumn, -1) + " AND " +
                                    BxCoreUtility.ClauseIsNull(BxPPSDataSet.Me.GoodsReceiptLines.BaseDocumentKeySBOColumn) +

                                ")" +
                            ")";
                        // Sorting by DocDate and then DocTime gives the caller the journal in the
                        // order the stock moved, so two entries on the same day come out by time.
                        var orderBy =
                            BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.WarehouseJournal.DocDateSBOColumn) + ", " +
                            BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.WarehouseJournal.DocTimeSBOColumn);
                        // The typed table goes straight back to the caller and is not disposed
                        // here, so the caller owns it.
                        var ndt = tx.QueryDataTable<BxPPSDataSet.WarehouseJournalDataTable>(filter, orderBy);

                        // The read-only transaction is still committed, so it is closed normally
                        // before the result is returned.
                        tx.Commit();

                        return ndt;
                    }
                    catch (Exception e)
                    {
                        // Any failure, whether while building the SQL or querying, rolls back and
                        // is rethrown with the same message and the original as inner exception.
                        tx.Rollback();
                        throw new Exception(e.Message, e);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the item's own AvgStdPriceSBO when BxCoreUtility.IsEmpty says it is set, and
        /// does not touch the database in that case. Otherwise it reads the average price stored
        /// for this item in the given warehouse. For example, with an empty item price and a
        /// warehouse row holding 12.5, it returns 12.5m. With no warehouse row it returns 0.
        /// </summary>
        public virtual decimal ItemGetCostForWarehouse(BxDBConnectionParams session, BxPPSDataSet.ItemsRow item, string warehouseCode)
        {
            // The warehouse code is ignored on this path, so an item-level price wins over any
            // per-warehouse price.
            if (!BxCoreUtility.IsEmpty(item.AvgStdPriceSBO))
                return item.AvgStdPriceSBO;

            using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {

                        // Though named filter, this is a full SELECT statement given to
                        // GetRecordset. The price column is aliased as Price so that the reader
                        // below can fetch it by that name.
                        var filter =
                            "SELECT " +
                            BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ItemWarehouseInfo.AveragePriceSBOColumn) + " as Price " +
                            "FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ItemWarehouseInfo) +
                            " WHERE " +
                            BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ItemWarehouseInfo.ItemCodeSBOColumn, item.ItemCodeSBO) +
                            " AND " +
                            BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ItemWarehouseInfo.WarehouseCodeSBOColumn, warehouseCode);
                        // Stays 0 when the recordset has no row for the item and warehouse pair.
                        var price = 0.0m;

                        using (var rs = tx.GetRecordset(filter))
                        {
                            // Only the first record is read; the query is narrowed by both item
                            // code and warehouse code.
                            if (!rs.EoF)
                                price = BxCoreUtility.DoubleToDecimal(rs.GetFieldDouble("Price"));
                        }

                        // Committing closes the read-only transaction; the price is only returned
                        // after the recordset has been disposed.
                        tx.Commit();

                        return price;
                    }
                    catch (Exception ex)
                    {
                        // The failure is rolled back and rethrown with the same message, the
                        // original kept as inner exception.
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }

        }

        //we attempted to modify this function (OP_COPY_TREE dal function) to just modify the newly-created recipe
        //so that we wouldn't have to delete any rows
        //unfortunately, the logic of OP_COPY_TREE showed us that it doesn't work the way we wanted it to.  
        //evidentally, it deletes and then copies to replace the old tree
        //the main problem is that it doesn't copy any operations at the first branch of the tree it explores.
        //if we had access to the source, we could modify this procedure...but since we don't have access to it, we have to do the recipe process manually
        public virtual void ProductTreesDuplicate(BxDBConnectionParams session, string destinationItemCode, string sourceItemCode)
        {
            // The order matters. The first step creates the destination tree and its lines through
            // the DAL, and the second step looks those lines up by line number to fill in their
            // user-defined fields. Each step commits on its own, so if the second step fails, what
            // the first step wrote stays in place.
            ProductTreesDuplicateNotExistingSBOAPI(session, destinationItemCode, sourceItemCode);
            ProductTreesDuplicateAfterSBO(session, destinationItemCode, sourceItemCode);
        }

        /// <summary>
        /// Runs the DAL's tree copy inside an SBO DI transaction and hands it the session's
        /// sequence service. The copy covers the tree, its lines, operations and resource
        /// requirements, per the DAL call's own comment. The source item code is passed before the
        /// destination, which is the reverse of this method's parameters.
        /// </summary>
        protected virtual void ProductTreesDuplicateNotExistingSBOAPI(BxDBConnectionParams session, string destinationItemCode, string sourceItemCode)
        {
            using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tx = StartSBODITransaction(dal, session, false))
                {
                    try
                    {
                        // Copy SBO-API recipes (tree/tree_lines/operations/resourcereq)
                        dal.ProductTreesDuplicateNotExisting(tx, sourceItemCode, destinationItemCode, BxPPS_BLLModulesManager.Get(session).GetSequenceService());

                        // Commits the DI copy before ProductTreesDuplicateAfterSBO starts reading,
                        // so the new tree and lines are visible to its queries.
                        tx.Commit();
                    }
                    catch (Exception e)
                    {
                        // Wraps the failure with a message naming this step so the caller can tell
                        // which half of the copy failed.
                        tx.Rollback();
                        throw new Exception("Exception occured in ProductTreesDuplicateNotExisting", e);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the source header, lines and operations, plus the destination header and lines,
        /// before any write transaction opens; each read opens its own read-only transaction. It
        /// then copies header values and per-line user fields onto the destination objects. It also
        /// duplicates the operation data behind each supply-operation line. All writes happen in
        /// one ADO.NET transaction, and the price list is reset afterwards.
        /// </summary>
        protected virtual void ProductTreesDuplicateAfterSBO(BxDBConnectionParams session, string destinationItemCode, string sourceItemCode)
        {
            // To collect the data
            var srcTree = ProductTreeGetByProductCode(session, sourceItemCode);
            var srcTreeLines = ProductTreesLineQueryByProductCode(session, sourceItemCode);
            var srcTreeOps = ProductTreeOperationsQueryByProductCode(session, sourceItemCode);
            // To add the new lines to
            var destTree = ProductTreeGetByProductCode(session, destinationItemCode);
            var destTreeLines = ProductTreesLineQueryByProductCode(session, destinationItemCode);

            using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                // Every write below goes through this one transaction, so the header, lines,
                // operations, resources, suppliers and cost rollups are committed together or not
                // at all.
                using (var tx = StartADONETTransaction(dal, session))
                {
                    try
                    {
                        // Fill up objects to be saved at the end
                        var destOps = new List<DataObjects.BxPPSDataObjectSet.ProductTreeOperationObjectList>();
                        // The duplicated objects are only gathered in these lists during the line
                        // loop and written after it, so nothing is saved until every line has been
                        // processed.
                        var destOpsRes = new List<DataObjects.BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectList>();
                        var destOpsSupp = new List<DataObjects.BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectList>();
                        var destRolls = new List<DataObjects.BxPPSDataObjectSet.MaCCCostAmountObjectList>();

                        // Copy the recipe header
                        destTree.CalculationBaseQuantity = srcTree.CalculationBaseQuantity;
                        destTree.MilestoneType = srcTree.MilestoneType;
                        destTree.OperationGranularity = srcTree.OperationGranularity;
                        destTree.RejectedWarehouse = srcTree.RejectedWarehouse;
                        destTree.IsAutoRoll = srcTree.IsAutoRoll;
                        destTree.CustomCode = srcTree.CustomCode;
                        destTree.RecipeVersion = srcTree.RecipeVersion;
                        // The timestamp is taken from the source tree as well, not set to the
                        // current time.
                        destTree.Timestamp = srcTree.Timestamp;

                        // Copy the other user-defined values in the recipe's lines
                        // because ParentProductCodeSBO and LineNumberSBO were created already, we will update them instead of inserting them
                        foreach (DataObjects.BxPPSDataObjectSet.ProductTrees_LinesObjectRow srcLine in srcTreeLines)
                        {
                            // Finds the line that the DI copy created under the same line number.
                            // If the first step created no line for a source line number, the next
                            // assignment throws, and this whole transaction rolls back.
                            var destLine = destTreeLines.FindRowByProductCodeAndLineNumber(destinationItemCode, srcLine.LineNumberSBO); // find newly-created lines
                            destLine.DrawingPosNumber = srcLine.DrawingPosNumber;
                            destLine.MilestoneType = srcLine.MilestoneType;
                            destLine.ProfitCenter = srcLine.ProfitCenter;
                            destLine.RejectedWarehouse = srcLine.RejectedWarehouse;
                            destLine.RowImage = srcLine.RowImage;
                            destLine.RowType = srcLine.RowType;

                            // Copy supply operations (if line is a supply operation)
                            if (srcLine.RowType == BxPPSDataSet.VVBOMRowTypeEnum.SupplyOperation)
                            {
                                // Attaches the source operation whose Code equals the line's BxID.
                                // Because srcTreeOps holds only operations whose main product is
                                // the source item, only that tree's operations can match.
                                srcLine.Operation = srcTreeOps.FindByCode(srcLine.BxID);

                                DataObjects.BxPPSDataObjectSet.ProductTreeOperationObjectList destOp;
                                DataObjects.BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectList destOpRes;
                                DataObjects.BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectList destOpSupp;
                                BxPPSDataSet.ProductTreeOperationParametersDataTable destOpParm;
                                DataObjects.BxPPSDataObjectSet.MaCCCostAmountObjectList destRoll;

                                // Builds new operation, resource requirement, supplier, parameter
                                // and cost rollup objects for the destination line from the source
                                // line and its attached operation, using the open DAL and
                                // transaction.
                                ProductTreeOperationDuplicateFromBoMLine(dal, tx,
                                    srcLine, destLine,
                                    out destOp,
                                    out destOpRes,
                                    out destOpSupp,
                                    out destOpParm,
                                    out destRoll);

                                // One entry per supply-operation line goes into each of the four
                                // lists, so the lists stay the same length and in line order.
                                destOps.Add(destOp);
                                destOpsRes.Add(destOpRes);
                                destOpsSupp.Add(destOpSupp);
                                destRolls.Add(destRoll);
                            }
                        }

                        // save the header and lines
                        var ndtTree = BxPPSDataSet.Me.NewProductTreesDataTable();
                        // The header is written through a fresh one-row typed table. Only its
                        // user-defined fields are updated in the SBO table, with the tree code
                        // column used as the key.
                        var row = ndtTree.NewProductTreesRow();
                        destTree.SaveToDataRowWithAllProperties(row);
                        ndtTree.AddProductTreesRow(row);
                        tx.UpdateUserFieldsInSBOTable(ndtTree, new DataColumn[] { BxPPSDataSet.Me.ProductTrees.TreeCodeSBOColumn });
                        // Each temporary table is cleared and disposed as soon as its update has
                        // run.
                        BxPPSDataSet.ClearDisposeNullDataTable(ndtTree);

                        // save the other user-defined fields in recipe lines
                        var ndtTreeLines = BxPPSDataSet.Me.NewProductTrees_LinesDataTable();
                        destTreeLines.SaveToDataTableWithAllProperties(ndtTreeLines);
                        // Lines are keyed on parent item and line number. These are the two
                        // columns the DI copy already set, so the update lands on the rows that
                        // copy created.
                        tx.UpdateUserFieldsInSBOTable(ndtTreeLines, new DataColumn[] { BxPPSDataSet.Me.ProductTrees_Lines.ParentItemSBOColumn, BxPPSDataSet.Me.ProductTrees_Lines.LineNumberSBOColumn });
                        BxPPSDataSet.ClearDisposeNullDataTable(ndtTreeLines);

                        // save the supply operations
                        foreach (var op in destOps)
                        {
                            // Each duplicated operation list is written to its user table through
                            // its own temporary typed table. The three loops below repeat this for
                            // resources, suppliers and cost rollups.
                            var ndtOp = BxPPSDataSet.Me.NewProductTreeOperationDataTable();
                            op.SaveToDataTableWithAllProperties(ndtOp);
                            tx.UpdateUserTable(ndtOp);
                            BxPPSDataSet.ClearDisposeNullDataTable(ndtOp);
                        }

                        // save the operation resources
                        foreach (var opRes in destOpsRes)
                        {
                            var ndtOpRes = BxPPSDataSet.Me.NewProductTreeOperationResourceRequirementsDataTable();
                            opRes.SaveToDataTableWithAllProperties(ndtOpRes);
                            tx.UpdateUserTable(ndtOpRes);
                            BxPPSDataSet.ClearDisposeNullDataTable(ndtOpRes);
                        }

                        // save the operation suppliers
                        foreach (var opSupp in destOpsSupp)
                        {
                            var ndtOpSupp = BxPPSDataSet.Me.NewProductTreeOperationSuppliersDataTable();
                            opSupp.SaveToDataTableWithAllProperties(ndtOpSupp);
                            tx.UpdateUserTable(ndtOpSupp);
                            BxPPSDataSet.ClearDisposeNullDataTable(ndtOpSupp);
                        }

                        // save the rollups
                        foreach (var rolls in destRolls)
                        {
                            var ndtRolls = BxPPSDataSet.Me.NewMaCCCostAmountDataTable();
                            rolls.SaveToDataTableWithAllProperties(ndtRolls);
                            tx.UpdateUserTable(ndtRolls);
                            BxPPSDataSet.ClearDisposeNullDataTable(ndtRolls);
                        }

                        // The commit comes before the price list update, which opens its own
                        // transaction and so does not see uncommitted rows from this one.
                        tx.Commit();

                        // update the priceList to the original priceList, because SBO DefPriceList overwrites the value while adding the rows
                        ProductTreesUpdatePriceList(session, destinationItemCode, srcTree.PriceListSBO);
                    }
                    catch (Exception e)
                    {
                        // A failure anywhere above, including the price list update, lands here
                        // and is rethrown wrapped with a message naming this step.
                        tx.Rollback();
                        throw new Exception("Exception occured in ProductTreesDuplicateAfterSBO", e);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the PriceList column of the OITT row whose Code is the given item code, using
        /// direct SQL in its own ADO.NET transaction. Both values are formatted with
        /// BxCoreUtility.ToSQLString.
        /// </summary>
        public void ProductTreesUpdatePriceList(BxDBConnectionParams session, string ItemCode, int priceList)
        {
            using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tx = StartADONETTransaction(dal, session))
                {
                    try
                    {
                        tx.ExecuteSQL("UPDATE OITT SET PriceList = " + BxCoreUtility.ToSQLString(priceList) +
                                        " WHERE Code = " + BxCoreUtility.ToSQLString(ItemCode));

                        tx.Commit();
                    }
                    catch (Exception e)
                    {
                        tx.Rollback();
                        throw new Exception(e.Message, e);
                    }
                }
            }
        }

        /// <summary>
        /// Wraps ProductTreeOperationsQueryInner in its own read-only transaction and passes filter
        /// and orderBy through unchanged.
        /// </summary>
        public virtual DataObjects.BxPPSDataObjectSet.ProductTreeOperationObjectList ProductTreeOperationsQuery(
            BxDBConnectionParams session, string filter, string orderBy)
        {
            using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        var ret = ProductTreeOperationsQueryInner(filter, orderBy, tx);

                        tx.Commit();

                        return ret;
                    }
                    catch (Exception e)
                    {
                        tx.Rollback();
                        // The original exception is rethrown as it is, not wrapped as the other
                        // methods do.
                        throw e;
                    }
                }
            }
        }

        /// <summary>
        /// Runs in the caller's transaction and neither commits nor rolls it back. The queried
        /// typed table is loaded into an object list and then disposed, so only the list reaches
        /// the caller.
        /// </summary>
        public DataObjects.BxPPSDataObjectSet.ProductTreeOperationObjectList ProductTreeOperationsQueryInner(
            string filter, string orderBy, BxIADONETTransaction tx)
        {
            var ndt = tx.QueryDataTable<BxPPSDataSet.ProductTreeOperationDataTable>(filter, orderBy);
            var list = new DataObjects.BxPPSDataObjectSet.ProductTreeOperationObjectList();
            list.LoadFromDataTableWithAllProperties(ndt);
            BxPPSDataSet.ClearDisposeNullDataTable(ndt);

            return list;
        }

        /// <summary>
        /// Returns all operations whose main product code equals productCode, ordered by operation
        /// Code. ProductTreesDuplicateAfterSBO calls it to find a supply line's operation by its
        /// BxID.
        /// </summary>
        public virtual DataObjects.BxPPSDataObjectSet.ProductTreeOperationObjectList ProductTreeOperationsQueryByProductCode(BxDBConnectionParams session, string productCode)
        {
            using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        var filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductTreeOperation.MainProductCodeColumn, productCode);
                        var orderBy = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductTreeOperation.CodeColumn);
                        var ndt = tx.QueryDataTable<BxPPSDataSet.ProductTreeOperationDataTable>(filter, orderBy);
                        var list = new DataObjects.BxPPSDataObjectSet.ProductTreeOperationObjectList();
                        list.LoadFromDataTableWithAllProperties(ndt);
                        BxPPSDataSet.ClearDisposeNullDataTable(ndt);

                        tx.Commit();

                        return list;

                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception("Exception occured in ProductTreeOperationsQueryByProductCode", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Reverses a goods issue by posting a goods receipt with the same item, quantity,
        /// warehouse, account and stock price for each line. It then flags the issue as undone.
        /// Everything runs in the caller's SBO transaction, which this method neither commits nor
        /// rolls back. errorMessage carries any message from the receipt call back to the caller.
        /// </summary>
        public virtual void UndoGoodsIssueInTransaction(BxPPSDALModule dal, BxISBODITransaction sboTx, BxPPSDataSet.GoodsIssueRow oigeRow, DateTime now, out string errorMessage)
        {
            errorMessage = null;

            // Create a GR
            var docNumber = oigeRow.DocumentNumberSBO;
            // The remark is the localized undo text with the issue's document number, and it gets
            // the BXPREFIX_GoodsIssueUndo prefix when passed to the receipt.
            var undoRemark = BxPPSLocalization.L.GoodsIssueUndoFormat(docNumber.ToString());
            var lineNumber = 0;

            var ndt = BxPPSDataSet.Me.NewReceiptFromProductionLineRequestDataTable();
            foreach (BxPPSDataSet.GoodsIssueLinesRow srcLine in oigeRow.Lines)
            {
                var destLine = ndt.NewReceiptFromProductionLineRequestRow();

                destLine.IsFromOutsourcingTrans = false;
                destLine.ProductCodeTrans = srcLine.ItemCodeSBO;
                destLine.ProductionOrderProductLineIDTrans = null;
                destLine.PurchaseOrderLineProductCodeTrans = null;
                destLine.QuantityTrans = srcLine.QuantitySBO;
                destLine.RejectedTrans = false;
                destLine.WarehouseCodeTrans = srcLine.WarehouseCodeSBO;
                destLine.AccountCodeTrans = srcLine.AccountCodeSBO;
                // The issue line's stock price becomes the receipt's unit price, so the stock goes
                // back in at the value it went out at.
                destLine.UnitPriceTrans = srcLine.StockPriceSBO;
                // Code and Name get a running index, so three issue lines become "0", "1" and "2",
                // giving each request row a distinct line number.
                destLine.Code = destLine.Name = (lineNumber++).ToString(); // Need to set the lineNo because DIObjects were used in GR

                ndt.AddReceiptFromProductionLineRequestRow(destLine);
            }

            var docEntry = "";
            // When the issue has no lines, no receipt is posted; the issue is still marked as
            // undone below.
            if (ndt.Count > 0)
            {
                string errMsg;
                // Posts the receipt with no serial or batch data, no bin locations and no purchase
                // order number, dated now. The numbering series comes from
                // GetDocumentNumberingSeries_GoodsReceipt for this transaction.
                docEntry = dal.GoodsReceipt(
                    sboTx,
                    ndt,
                    null, // serial/batch
                    null, // bin location
                    BxCoreUtility.NULL_Int, // puODocNum
                    now,
                    null,
                    BXPREFIX_GoodsIssueUndo + undoRemark, // remarks
                    null,
                    false,
                    out errMsg,
                    GetDocumentNumberingSeries_GoodsReceipt(sboTx));
                // errorMessage was set to null at the start, so the receipt's message, if any, is
                // always what goes back to the caller.
                if (errorMessage == null)
                    errorMessage = errMsg;
            }

            // Mark GI as undone
            oigeRow.HasBeenUndone = true;
            // The row's whole owning table is cast to the typed goods issue table and its user
            // fields are written back to the SBO table, keyed on DocEntry, so the HasBeenUndone
            // flag is stored within the caller's transaction.
            sboTx.UpdateUserFieldsInSBOTable((BxPPSDataSet.GoodsIssueDataTable)oigeRow.Table, new DataColumn[] { BxPPSDataSet.Me.GoodsIssue.DocEntrySBOColumn });
        }

        #endregion ArticleRO
    }
}
