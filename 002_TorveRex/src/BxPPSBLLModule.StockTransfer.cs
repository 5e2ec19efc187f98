/*
 * Posts stock transfers for an outsourcing purchase order line and deletes open MRP recommendation
 * rows, each inside its own transactions. The main StockTransfer overload follows one path: it
 * loads the purchase order line extension and its materials, caches item data, and adds each
 * line's quantity to the material's transferred total. For lines flagged as PMX it then splits the
 * quantity over production component stock rows. The split uses a silo, tank or default rule and
 * appends pipe-separated per-location values to the line. The component rows and the per-batch
 * totals change as each line is handled, so later lines see only what earlier lines left.
 * Materials are saved before the DAL transfer runs, and the DI transaction is committed before the
 * read-only ADO one.
 */
using System;
using System.Data;
using BxDALInterfaces;
using TxDataSets;
using BxPPS_DAL;
using BxPPSDALModules;
using BxPPSDataSets;
using BxLibCore;
using BxPPSLocalization;
using static BxPPSDataSets.BxPPSDataSet;

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {
        #region Plant Maintenance Management

        #region Recommended Orders

        /// <summary>
        /// Deletes the open recommendation of an MRP scenario
        /// </summary>
        /// <param name="session"></param>
        /// <param name="mrpScenarioID"></param>
        public virtual void DeleteOpenRecommendations(BxDBConnectionParams session, Int32 mrpScenarioID)
        {
            // The DAL module is disposed when the block ends, after the inner transaction is
            // disposed.
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETTransaction(dalModule, session))
                {
                    try
                    {
                        // HANA needs quoted identifiers, so the same delete is built in two
                        // syntaxes. Only rows of this scenario with status 'O' are removed; other
                        // statuses stay.
                        string sql = (BxCoreUtility.DBTYPE_HANA ?
                            @"DELETE FROM ""ORCM"" WHERE ""ObjAbs"" = " + BxCoreUtility.ToSQLString(mrpScenarioID) + " AND \"Status\" = 'O'" :
                            "DELETE FROM ORCM WHERE ObjAbs = " + BxCoreUtility.ToSQLString(mrpScenarioID) + " AND Status = 'O'");

                        // The recordset returned for the delete is not read and is disposed at
                        // once; only running the statement matters here.
                        using (tx.GetRecordset(sql))
                        {
                        }
                        tx.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Any failure, including during commit, undoes the delete before the
                        // exception leaves the method.
                        tx.Rollback();
                        // The wrapper keeps the original message, so callers see the same text
                        // with the first exception as inner exception.
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }
        #endregion
        #endregion

        #region Production and Raw Materials Management

        #region Stocks
        /// <summary>
        /// Returns the DAL transfer result; a positive value is what triggers PMX lock removal
        /// below. Fields of the rows in lines and serialsBatches are changed here: quantities, Pmx
        /// lists and generated serial/batch rows. When isPmxTransaction is true, lines must hold at
        /// least one row, because lines[0] supplies the production order line.
        /// </summary>
        public virtual int StockTransfer(BxDBConnectionParams session, StockTransferLineRequestDataTable lines, IssueReceiptLineSerialBatchRequestDataTable serialsBatches, string fromWarehouse, string supplier, string purchaseOrderLineExtCode, DateTime docDate, string ref2, string comments, string journalMemo, bool throwExceptionOnError, out string errorMessage, bool isPmxTransaction, int prodOrderDocEntry)
        {
            // The out parameter is set first so it has a value even on the paths that throw before
            // the DAL call fills it.
            errorMessage = null;

            // A null table is replaced by an empty one so the loops below and the DAL call can
            // iterate it and add generated rows to it.
            if (serialsBatches == null)
                serialsBatches = BxPPSDataSets.BxPPSDataSet.Me.NewIssueReceiptLineSerialBatchRequestDataTable();

            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                // Reads go through the read-only ADO transaction, while writes (user table update
                // and the transfer document) go through the DI transaction opened next.
                using (BxIADONETTransaction txRO = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    // Both transactions must be committed or rolled back together; the catch block
                    // rolls back whichever is still open.
                    using (BxISBODITransaction txS = StartSBODITransaction(dalModule, session, false))
                    {
                        try
                        {
                            // The same filter text is reused in the error message, so a failure
                            // shows exactly which extension code was searched.
                            string puOLineExtFilter = BxModuleBase.ClauseEQ(BxPPSDataSets.BxPPSDataSet.Me.PurchaseOrderLineExtension.CodeColumn, purchaseOrderLineExtCode);
                            BxPPSDataSets.BxPPSDataSet.PurchaseOrderLineExtensionRow puOLineExtRow = dalModule.PurchaseOrderLineExtensionQuery(txRO, puOLineExtFilter, null);

                            // Without the extension row there is no purchase order number to pass
                            // to the DAL transfer, so the method stops here.
                            if (puOLineExtRow == null)
                                throw new Exception(L.NoPurchaseOrderLineExtensionFoundForFilterFormat(puOLineExtFilter));

                            // Material rows for this extension; each transferred item must have
                            // one, as the loop below adds to its QuantityTransfered.
                            PurchaseOrderLineMaterialsDataTable ti_puOLineMat = dalModule.PurchaseOrderLineMaterialsQuery(txRO, BxModuleBase.ClauseEQ(BxPPSDataSets.BxPPSDataSet.Me.PurchaseOrderLineMaterials.PurchaseOrderLineExtensionCodeColumn, purchaseOrderLineExtCode), null);

                            PMXProductionComponentsLineDataTable ti_pmxComponentsLines = new PMXProductionComponentsLineDataTable();
                            PMXProductionOrderExtensionDataTable ti_pmxProdOrderExt = new PMXProductionOrderExtensionDataTable();

                            // The header flag only decides whether production order component data
                            // is loaded; each line's own IsPmxTransactionTrans decides whether it
                            // is split over those components.
                            if (isPmxTransaction)
                            {
                                // Component rows for the production order line taken from the
                                // first transfer line. All PMX lines are matched against this one
                                // set, and their QuantityTrans values are consumed in place as
                                // lines are processed.
                                ti_pmxComponentsLines = this.PMX_GetProductionComponentsToConsume(txRO, prodOrderDocEntry, lines[0].ProductionOrderDocLineTrans);
                                ti_pmxProdOrderExt = this.PMX_GetProductionOrderPmxDatas_InTx(txRO, prodOrderDocEntry);

                                // Only the first extension row is checked; an empty production
                                // line code stops the whole transfer before anything is written.
                                if (BxCoreUtility.IsEmpty(ti_pmxProdOrderExt[0].ProductionLineCodeTrans))
                                {
                                    throw new Exception(string.Format("Production line is not selected. Production order DocEntry {0}.", prodOrderDocEntry));
                                }
                            }

                            // Item data is fetched once per distinct item code; the comparer
                            // decides which codes count as the same key.
                            BxDictionary<string, ItemsRow> itemsVsItemData = new BxDictionary<string, ItemsRow>(BxCoreUtility.DictionaryEqualityComparer);
                            foreach (StockTransferLineRequestRow line in lines)
                            {
                                if (!itemsVsItemData.ContainsKey(line.ItemCodeTrans))
                                {
                                    ItemsRow itemInfo = this.PMX_ItemsGetByItemCode_InTx(txRO, line.ItemCodeTrans);
                                    itemsVsItemData.Add(line.ItemCodeTrans, itemInfo);
                                }
                            }

                            // Running total per item and batch, keyed as item code + "###" + batch
                            // number and starting at 0. It records how much of each requested
                            // batch quantity has already been given to component rows, across all
                            // lines.
                            BxDictionary<string, decimal> batchHasQuantity = new BxDictionary<string, decimal>();

                            foreach (IssueReceiptLineSerialBatchRequestRow batch in serialsBatches)
                            {
                                if (!batchHasQuantity.ContainsKey(batch.ItemCodeTrans + "###" + batch.SerialBatchNoTrans))
                                {
                                    batchHasQuantity.Add(batch.ItemCodeTrans + "###" + batch.SerialBatchNoTrans, 0.0m);
                                }
                            }

                            // The sequence service supplies codes for serial/batch request rows
                            // created during generation below.
                            BxDALInterfaces.BxISequenceService sequenceService = BxPPS_BLL.BxPPS_BLLModulesManager.Get(session).GetSequenceService();

                            // Update purchase order line materials quantity transferred 
                            foreach (StockTransferLineRequestRow line in lines)
                            {
                                // Adds the line quantity to the matching material row's
                                // transferred total; these totals are saved with UpdateUserTable
                                // after all lines are handled.
                                PurchaseOrderLineMaterialsRow ti_puOLineMatrow = ti_puOLineMat.FindRowByPuOLineExtCodeAndItemCode(purchaseOrderLineExtCode, line.ItemCodeTrans);
                                ti_puOLineMatrow.QuantityTransfered += line.QuantityTrans;

                                ItemsRow itemInfo = itemsVsItemData[line.ItemCodeTrans];

                                // Only batch- or serial-managed items need serial/batch rows;
                                // other items skip generation.
                                if (itemInfo.ManageBatchNumbersSBO || itemInfo.ManageSerialNumbersSBO)
                                {
                                    bool hasSerialBatch = false;

                                    foreach (IssueReceiptLineSerialBatchRequestRow serialBatch in serialsBatches)
                                    {
                                        if (serialBatch.StockTransferLineReqCodeTrans == line.Code)
                                        {
                                            hasSerialBatch = true;
                                            break;
                                        }
                                    }

                                    // When the caller supplied no serial/batch row for this line
                                    // code, the rows are generated from the user query for the
                                    // source warehouse and appended to serialsBatches.
                                    if (!hasSerialBatch)
                                    {
                                        this.GenerateSerialBatchQuantitiesForMaterialFromUserQuery_Outsourcing(
                                            txRO, itemInfo, serialsBatches, ti_puOLineMatrow, line.QuantityTrans, null,
                                            line.Code, sequenceService, fromWarehouse, line.IsPmxTransactionTrans);
                                    }
                                }

                                // Lines not flagged as PMX only get the material update and
                                // possible serial/batch generation above.
                                if (line.IsPmxTransactionTrans)
                                {
                                    // Sums the remaining component quantity for this item. Earlier
                                    // lines may already have reduced these rows, so a second line
                                    // for the same item is checked against what is left.
                                    object componentQuantities = ti_pmxComponentsLines.Compute("SUM(" + BxPPSDataSets.BxPPSDataSet.Me.PMXProductionComponentsLine.QuantityTransColumn.ColumnName + ")", 
                                        string.Format("" + BxPPSDataSets.BxPPSDataSet.Me.PMXProductionComponentsLine.ItemCodeTransColumn.ColumnName + " = '{0}'", line.ItemCodeTrans));

                                    if (BxCoreUtility.IsEmpty(componentQuantities) || line.QuantityTrans > Convert.ToDecimal(componentQuantities))
                                    {
                                        throw new Exception(string.Format("Insufficient or missing production component quantity. Production order DocEntry {0}, item code: {1}",
                                            line.ProductionOrderDocEntryTrans, line.ItemCodeTrans));
                                    }

                                    // All component rows for the item, before any filtering by
                                    // consumption algorithm.
                                    PMXProductionComponentsLineRow[] ti_selectedItemCodesPmxComponentLines = (PMXProductionComponentsLineRow[])ti_pmxComponentsLines.Select(
                                        string.Format(BxPPSDataSets.BxPPSDataSet.Me.PMXProductionComponentsLine.ItemCodeTransColumn.ColumnName + " = '{0}'", line.ItemCodeTrans));

                                    // Get the consumption algorithm for the selected item code
                                    string AlgorithmByItemCode = null;
                                    // The first row with a non-empty algorithm sets the algorithm
                                    // for the item, and the rows are reselected to only those with
                                    // that algorithm. If no row has one, the variable ends as the
                                    // last row's empty value and all item rows are kept.
                                    foreach (PMXProductionComponentsLineRow componentLine in ti_selectedItemCodesPmxComponentLines)
                                    {
                                        AlgorithmByItemCode = componentLine.ConsummationAlgorithmTrans;
                                        if (!BxCoreUtility.IsEmpty(AlgorithmByItemCode))
                                        {
                                            ti_selectedItemCodesPmxComponentLines = (PMXProductionComponentsLineRow[])ti_pmxComponentsLines.Select(
                                                string.Format(BxPPSDataSets.BxPPSDataSet.Me.PMXProductionComponentsLine.ItemCodeTransColumn.ColumnName + " = '{0}' AND " +
                                                    BxPPSDataSets.BxPPSDataSet.Me.PMXProductionComponentsLine.ConsummationAlgorithmTransColumn.ColumnName + " = '{1}'",
                                                    line.ItemCodeTrans, AlgorithmByItemCode));
                                            break;
                                        }
                                    }

                                    // SILOCOAL and TANKCOAL use their own distribution rules; any
                                    // other value, including empty, falls through to the default
                                    // allocation below.
                                    if (AlgorithmByItemCode == "SILOCOAL")
                                    {
                                        this.ProcessLineSiloConsummationAlgorithmStockTransfer(line, ti_selectedItemCodesPmxComponentLines, itemInfo, serialsBatches);
                                    }
                                    else if (AlgorithmByItemCode == "TANKCOAL")
                                    {
                                        this.ProcessLineTankConsummationAlgorithmStockTransfer(txRO, line, ti_selectedItemCodesPmxComponentLines, itemInfo, serialsBatches);
                                    }
                                    else
                                    {
                                        // Default rule when serial/batch rows exist and the item
                                        // is batch- or serial-managed: quantities are taken per
                                        // requested batch from component rows carrying that batch.
                                        if (serialsBatches.Count > 0 && (itemInfo.ManageBatchNumbersSBO || itemInfo.ManageSerialNumbersSBO))
                                        {
                                            // Stays null until a value is appended, so the first
                                            // appended segment of each list has no leading "|".
                                            string measureUnitSeparator = null;

                                            foreach (IssueReceiptLineSerialBatchRequestRow batch in serialsBatches)
                                            {
                                                if (batch.ItemCodeTrans == line.ItemCodeTrans)
                                                {
                                                    string key = batch.ItemCodeTrans + "###" + batch.SerialBatchNoTrans;
                                                    // Stops at the first batch whose requested quantity
                                                    // plus already allocated amount exceeds the line
                                                    // quantity. Later batches of the item are then not
                                                    // handled for this line.
                                                    if (line.QuantityTrans < batch.QuantityTrans + batchHasQuantity[key])
                                                    {
                                                        break;
                                                    }

                                                    // If the line already carries location data, new
                                                    // segments start with "|" so they extend the
                                                    // existing list instead of merging into its last
                                                    // entry.
                                                    if (!BxCoreUtility.IsEmpty(line.PmxStorageLocationCodeTrans))
                                                        measureUnitSeparator = "|";

                                                    // Each component row for the item whose batch
                                                    // matches the requested batch adds one segment to
                                                    // every Pmx list. All lists gain a segment together,
                                                    // so position n in each list describes the same
                                                    // stock row.
                                                    foreach (PMXProductionComponentsLineRow pmxLine in ti_pmxComponentsLines)
                                                    {
                                                        if (pmxLine.ItemCodeTrans == line.ItemCodeTrans)
                                                        {
                                                            if (pmxLine.BatchTrans != batch.SerialBatchNoTrans)
                                                            {
                                                                continue;
                                                            }

                                                            // Location, quality status and both batch values
                                                            // come straight from the component row.
                                                            line.PmxStorageLocationCodeTrans += measureUnitSeparator + pmxLine.StorageLocationCodeTrans;
                                                            line.PmxQualityStatusCodeTrans += measureUnitSeparator + pmxLine.QualityStatusCodeTrans;
                                                            line.PmxBatchTrans += measureUnitSeparator + pmxLine.BatchTrans;
                                                            line.PmxBatch2Trans += measureUnitSeparator + pmxLine.Batch2Trans;
                                                            // A LUID of zero or less and, below, an unset
                                                            // best-before date or a zero second-unit quantity
                                                            // still append the separator, which keeps the
                                                            // segment positions of all lists aligned.
                                                            if (pmxLine.LUIDTrans > 0)
                                                                line.PmxLUIDTrans += measureUnitSeparator + pmxLine.LUIDTrans;
                                                            else
                                                                line.PmxLUIDTrans += measureUnitSeparator;

                                                            line.PmxSSCCTrans += measureUnitSeparator + pmxLine.SSCCTrans;

                                                            if (pmxLine.BestBeforeDateTrans > BxCoreUtility.NULL_Date)
                                                                line.PmxBestBeforeDateTrans += measureUnitSeparator + BxCoreUtility.DateToString(pmxLine.BestBeforeDateTrans);
                                                            else
                                                                line.PmxBestBeforeDateTrans += measureUnitSeparator;

                                                            if (pmxLine.QuantityUom2Trans > 0)
                                                                line.PmxQuantityUom2Trans += measureUnitSeparator + BxCoreUtility.DecimalToString(pmxLine.QuantityUom2Trans);
                                                            else
                                                                line.PmxQuantityUom2Trans += measureUnitSeparator;

                                                            if (line.QuantityTrans > pmxLine.QuantityTrans + batchHasQuantity[key])
                                                            {
                                                                line.PmxQuantityTrans += measureUnitSeparator + BxCoreUtility.DecimalToString(pmxLine.QuantityTrans);
                                                                batchHasQuantity[key] += pmxLine.QuantityTrans;
                                                                pmxLine.QuantityTrans = 0.0m;
                                                                measureUnitSeparator = "|";
                                                            }
                                                            else
                                                            {
                                                                // The partial take is measured against the batch
                                                                // quantity, not the line quantity, and the batch
                                                                // total is then set to the full batch quantity.
                                                                line.PmxQuantityTrans += measureUnitSeparator + BxCoreUtility.DecimalToString(batch.QuantityTrans - batchHasQuantity[key]);
                                                                pmxLine.QuantityTrans -= batch.QuantityTrans - batchHasQuantity[key];
                                                                batchHasQuantity[key] = batch.QuantityTrans;
                                                                break;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Default rule without usable serial/batch rows:
                                            // component rows of the item are consumed in order
                                            // until the line quantity is covered.
                                            string measureUnitSeparator = null;
                                            decimal requiredQuantitySum = 0.0m;
                                            decimal currentQuantity = 0.0M;
                                            // True only for batch- or serial-managed items with no
                                            // serial/batch rows at this point; a request row is
                                            // then created for each component row used.
                                            bool createSerialBatchLine = ((itemInfo.ManageBatchNumbersSBO || itemInfo.ManageSerialNumbersSBO) && serialsBatches.Count == 0);
                                            bool quantityConsummed = false;

                                            // Component rows are visited in table order, so
                                            // earlier rows are emptied first.
                                            foreach (PMXProductionComponentsLineRow pmxLine in ti_pmxComponentsLines)
                                            {
                                                if (pmxLine.ItemCodeTrans != line.ItemCodeTrans)
                                                {
                                                    continue;
                                                }

                                                // Location and quality status are appended for each
                                                // row visited, before the quantity decision below.
                                                line.PmxStorageLocationCodeTrans += measureUnitSeparator + pmxLine.StorageLocationCodeTrans;
                                                line.PmxQualityStatusCodeTrans += measureUnitSeparator + pmxLine.QualityStatusCodeTrans;

                                                // For items without batch or serial management,
                                                // empty batch segments (after the separator) keep
                                                // the batch lists aligned with the others.
                                                if (!itemInfo.ManageBatchNumbersSBO && !itemInfo.ManageSerialNumbersSBO)
                                                {
                                                    line.PmxBatchTrans += measureUnitSeparator + string.Empty;
                                                    line.PmxBatch2Trans += measureUnitSeparator + string.Empty;
                                                }
                                                else if (createSerialBatchLine)
                                                {
                                                    line.PmxBatchTrans += measureUnitSeparator + pmxLine.BatchTrans;
                                                    line.PmxBatch2Trans += measureUnitSeparator + pmxLine.Batch2Trans;
                                                }

                                                if (pmxLine.LUIDTrans > 0)
                                                    line.PmxLUIDTrans += measureUnitSeparator + pmxLine.LUIDTrans;
                                                else
                                                    line.PmxLUIDTrans += measureUnitSeparator;

                                                line.PmxSSCCTrans += measureUnitSeparator + pmxLine.SSCCTrans;

                                                if (pmxLine.BestBeforeDateTrans > BxCoreUtility.NULL_Date)
                                                    line.PmxBestBeforeDateTrans += measureUnitSeparator + BxCoreUtility.DateToString(pmxLine.BestBeforeDateTrans);
                                                else
                                                    line.PmxBestBeforeDateTrans += measureUnitSeparator;

                                                if (pmxLine.QuantityUom2Trans > 0)
                                                    line.PmxQuantityUom2Trans += measureUnitSeparator + BxCoreUtility.DecimalToString(pmxLine.QuantityUom2Trans);
                                                else
                                                    line.PmxQuantityUom2Trans += measureUnitSeparator;

                                                if (line.QuantityTrans > pmxLine.QuantityTrans + requiredQuantitySum)
                                                {
                                                    currentQuantity = pmxLine.QuantityTrans;
                                                    line.PmxQuantityTrans += measureUnitSeparator + BxCoreUtility.DecimalToString(currentQuantity);
                                                    requiredQuantitySum += pmxLine.QuantityTrans;
                                                    pmxLine.QuantityTrans = 0.0m;
                                                    measureUnitSeparator = "|";
                                                }
                                                else
                                                {
                                                    // The last row gives only the remainder; the flag
                                                    // set below ends the loop after the optional
                                                    // serial/batch row is created.
                                                    currentQuantity = line.QuantityTrans - requiredQuantitySum;
                                                    line.PmxQuantityTrans += measureUnitSeparator + BxCoreUtility.DecimalToString(currentQuantity);
                                                    pmxLine.QuantityTrans -= line.QuantityTrans - requiredQuantitySum;
                                                    quantityConsummed = true;
                                                }

                                                // The generated request row uses the quantity taken
                                                // from this component row and its batch, linked to
                                                // the line by its code.
                                                if (createSerialBatchLine)
                                                    this.CreateIssueReceiptLineSerialBatchRequestRow(serialsBatches, itemInfo, sequenceService, line.ItemCodeTrans, currentQuantity, pmxLine.BatchTrans, line.Code, (string)null);

                                                // The separator is not changed on the consuming
                                                // branch, since no further segment follows.
                                                if (quantityConsummed)
                                                {
                                                    break;
                                                }
                                            }
                                        }

                                    }
                                }
                            }

                            // Save purchase order line materials changes
                            txS.UpdateUserTable(ti_puOLineMat);

                            // The transfer document is created through the DAL with both
                            // transactions, the purchase order number from the extension row, and
                            // the StockTransfer transaction type. The materials update above runs
                            // in the same DI transaction, so both commit or roll back together.
                            int num = dalModule.StockTransfer(txRO, txS, lines, serialsBatches, fromWarehouse, supplier, puOLineExtRow.PurchaseOrderDocNum,
                                docDate, ref2, comments, journalMemo, throwExceptionOnError, out errorMessage, VVPDCTransactionTypeEnum.StockTransfer);

                            // Production order locks are released only after a positive result and
                            // only for PMX transfers. The call receives the session, not the
                            // transactions opened here.
                            if (num > 0 && isPmxTransaction)
                                this.PMX_RemoveLocksForProductionOrderLine(session, prodOrderDocEntry, -1);

                            // The DI transaction commits before the read-only ADO transaction is
                            // closed.
                            txS.Commit();
                            txRO.Commit();
                            return num;
                        }
                        catch (Exception ex)
                        {
                            // Each transaction is rolled back only if it is still open, so a
                            // failure after one commit does not try to roll that one back.
                            if (txS.InTransaction)
                                txS.Rollback();
                            if (txRO.InTransaction)
                                txRO.Rollback();
                            // The original exception is kept as inner exception under a fixed
                            // message.
                            throw new Exception("Error in StockTransfer", ex);
                        }
                    }
                }
            }
        }

        #region Consumption Algorithms - Stocks
        /// <summary>
        /// Processes a line for the Tank - Coal Consumption Algorithm
        /// </summary>
        /// <param name="tx"></param>
        /// <param name="line"></param>
        /// <param name="invRows"></param>
        /// <param name="itemInfo"></param>
        /// <param name="serialsBatches"></param>
        private void ProcessLineTankConsummationAlgorithmStockTransfer(BxIADONETTransaction tx, StockTransferLineRequestRow line,
            PMXProductionComponentsLineRow[] invRows, ItemsRow itemInfo, IssueReceiptLineSerialBatchRequestDataTable serialsBatches)
        {
            // Quantities are handled as doubles; values below 0.000001 are treated as zero
            // throughout.
            double requiredQuantity = Convert.ToDouble(line.QuantityTrans);
            double remainderQuantity = 0;
            double totalAvailable = 0.0;

            // The total covers every row passed in. It is reduced by each tank's stock as the loop
            // moves on, so the share of each tank is taken against the stock still ahead.
            foreach (PMXProductionComponentsLineRow invRow in invRows)
                totalAvailable += Convert.ToDouble(invRow.QuantityTrans);

            string measureUnitSeparator = null;

            for (int i = 0; i < invRows.Length; i++)
            {
                // A row is skipped only when both its item code and its line number differ from
                // the transfer line; one match is enough to handle it.
                if (line.ItemCodeTrans != invRows[i].ItemCodeTrans && line.ProductionOrderDocLineTrans != invRows[i].LineNumTrans)
                {
                    continue;
                }

                // Once the required quantity is used up, no further rows get segments.
                if (requiredQuantity < 0.000001)
                    return;

                // With no UoM decimals set, quantities round to whole units and the smallest
                // allowed quantity is 1.
                int uomDecimals = 0;
                double roundingLimit = 1;
                if (!BxCoreUtility.IsEmpty(itemInfo.UomDecimalsTrans))
                {
                    uomDecimals = Convert.ToInt32(itemInfo.UomDecimalsTrans);
                    // The smallest unit for the item's decimals, for example 2 decimals gives
                    // 0.01.
                    roundingLimit = Math.Round(Math.Pow(0.1, uomDecimals), uomDecimals);
                }

                // Get the available quantity at the selected Tank location
                double tankStock = Convert.ToDouble(invRows[i].QuantityTrans);

                // Empty tanks are skipped without appending a segment and without reducing
                // totalAvailable.
                if (tankStock < 0.000001)
                    continue;

                // Share of the remaining stock still required. Example: required 60 of 150
                // available gives 0.4.
                double proportionRequested = requiredQuantity / totalAvailable;

                double quantity;
                double tankConsumptionCompleteItemBelowPct = this.PMX_GetTankConsumptionCompleteItemBelowPct_InTx(tx, invRows[i].StorageLocationCodeTrans);
                double qtyConsumableFromTankWithThresholdApplied = Math.Min(Convert.ToDouble(line.QuantityTrans), totalAvailable) * tankConsumptionCompleteItemBelowPct / 100.0;

                // The whole tank is taken when all remaining stock is needed, when the tank holds
                // no more than the threshold, or when it holds no more than one unit.
                if (proportionRequested >= 1 || (tankStock <= qtyConsumableFromTankWithThresholdApplied) || tankStock <= roundingLimit)
                {
                    quantity = tankStock;
                    remainderQuantity = quantity - roundingLimit;
                }
                else
                {
                    double proportion = tankStock * proportionRequested;

                    quantity = Math.Round(proportion, uomDecimals);

                    // A rounded share smaller than one unit is raised to one unit, so a tank never
                    // gives less than the smallest unit.
                    if (quantity >= roundingLimit)
                        remainderQuantity = (proportion - quantity);
                    else
                    {
                        remainderQuantity = quantity - roundingLimit;
                        quantity = roundingLimit;
                    }
                }

                // The separator starts as null, so the first tank's segment has no leading "|".
                this.SetLineValuesOfSiloTankConsummationAlgorithmStockTransfer(line, invRows[i], itemInfo, quantity, measureUnitSeparator);
                measureUnitSeparator = "|";

                // Requirement and remaining total both drop before the next tank: the first by
                // what was taken, the second by the whole tank stock.
                requiredQuantity -= quantity;

                totalAvailable -= tankStock;
            }
        }


        /// <summary>
        /// Processes a line for the Silo - Coal Consumption Algorithm
        /// </summary>
        /// <param name="line"></param>
        /// <param name="invRows"></param>
        /// <param name="itemInfo"></param>
        /// <param name="serialsBatches"></param>
        private void ProcessLineSiloConsummationAlgorithmStockTransfer(StockTransferLineRequestRow line,
            PMXProductionComponentsLineRow[] invRows, ItemsRow itemInfo, IssueReceiptLineSerialBatchRequestDataTable serialsBatches)
        {
            // Silo rows are filled in order: each silo gives as much as it has, up to what is
            // still required, rounded to the item's UoM decimals.
            int uomDecimals = 0;
            string measureUnitSeparator = null;
            double roundingLimit;
            double requiredQuantity = Convert.ToDouble(line.QuantityTrans);

            // Get the available quantity in the selected Silo locations
            for (int i = 0; i < invRows.Length; i++)
            {
                // As in the tank rule, a row is handled when its item code or its line number
                // matches the transfer line.
                if (line.ItemCodeTrans != invRows[i].ItemCodeTrans && line.ProductionOrderDocLineTrans != invRows[i].LineNumTrans)
                {
                    continue;
                }

                if (requiredQuantity < 0.000001)
                    return;

                // Rounding settings are reset for every row, with 0 decimals and a smallest
                // quantity of 1 by default.
                uomDecimals = 0;
                roundingLimit = 1;
                if (!BxCoreUtility.IsEmpty(itemInfo.UomDecimalsTrans))
                {
                    uomDecimals = Convert.ToInt32(itemInfo.UomDecimalsTrans);
                    // Unlike the tank rule, this value is not rounded, so it may carry binary
                    // noise; for example 2 decimals gives about 0.01.
                    roundingLimit = Math.Pow(0.1, uomDecimals);
                }

                double siloStock = Convert.ToDouble(invRows[i].QuantityTrans);

                if (siloStock < 0.000001)
                    continue;

                double quantity;

                // A silo with one unit or less is emptied. Otherwise it gives the smaller of the
                // rounded requirement and its rounded stock, never less than one unit. Example:
                // required 30, silos 20 and 50: 20, then 10, giving "20|10".
                if (siloStock <= roundingLimit)
                    quantity = siloStock;
                else
                    quantity = Math.Min(Math.Round(requiredQuantity, uomDecimals), Math.Max(roundingLimit, Math.Round(siloStock, uomDecimals)));

                // Each silo appends one aligned segment to every Pmx list of the line.
                this.SetLineValuesOfSiloTankConsummationAlgorithmStockTransfer(line, invRows[i], itemInfo, quantity, measureUnitSeparator);
                measureUnitSeparator = "|";

                // The requirement falls by the quantity taken; the loop returns once it is near
                // zero.
                requiredQuantity -= quantity;
            }
        }


        /// <summary>
        /// Sets the line values of the loc and batch/semi fields of the Stock Transfer Line Request for the Silo - Coal and Tank - Coal Consumption Algorithms
        /// </summary>
        /// <param name="line"></param>
        /// <param name="invRow"></param>
        /// <param name="itemInfo"></param>
        /// <param name="quantity"></param>
        /// <param name="measureUnitSeparator"></param>
        private void SetLineValuesOfSiloTankConsummationAlgorithmStockTransfer(StockTransferLineRequestRow line, PMXProductionComponentsLineRow invRow, 
            ItemsRow itemInfo, double quantity, string measureUnitSeparator)
        {
            // If the item is serialized or batch the batch numbers are added
            if (itemInfo.ManageBatchNumbersSBO || itemInfo.ManageSerialNumbersSBO)
            {
                // For batch- or serial-managed items, batch values come from the stock row;
                // otherwise empty segments keep the lists aligned.
                line.PmxBatchTrans += measureUnitSeparator + invRow.BatchTrans;
                line.PmxBatch2Trans += measureUnitSeparator + invRow.Batch2Trans;
            }
            else
            {
                line.PmxBatchTrans += measureUnitSeparator + string.Empty;
                line.PmxBatch2Trans += measureUnitSeparator + string.Empty;
            }

            // Values for batch properties
            if (invRow.BestBeforeDateTrans > BxCoreUtility.NULL_Date)
                line.PmxBestBeforeDateTrans += measureUnitSeparator + BxCoreUtility.DateToString(invRow.BestBeforeDateTrans);
            else
                line.PmxBestBeforeDateTrans += measureUnitSeparator;

            // The same separator goes in front of every field, so all Pmx lists keep one entry per
            // stock row.
            line.PmxStorageLocationCodeTrans += measureUnitSeparator + invRow.StorageLocationCodeTrans;

            // A missing LUID still adds its separator, as does an unset best-before date above.
            if (invRow.LUIDTrans > 0)
                line.PmxLUIDTrans += measureUnitSeparator + invRow.LUIDTrans;
            else
                line.PmxLUIDTrans += measureUnitSeparator;

            line.PmxSSCCTrans += measureUnitSeparator + invRow.SSCCTrans;

            line.PmxQualityStatusCodeTrans += measureUnitSeparator + invRow.QualityStatusCodeTrans;

            // Determines the quantity to be consumed at each stock location
            line.PmxQuantityTrans += measureUnitSeparator + BxCoreUtility.DoubleToString(quantity);

            // The quantity is written with DoubleToString. For catch-weight items the second-unit
            // quantity is this quantity times the default weight per piece, rounded to the item's
            // second-unit decimals. For example, 20 × 2.5 gives 50. Other items get an empty
            // segment.
            if (itemInfo.IsCatchWeightItemTrans)
                line.PmxQuantityUom2Trans += measureUnitSeparator + BxCoreUtility.DoubleToString(Math.Round(quantity * Convert.ToDouble(itemInfo.DefaultWeightForPieceTrans), itemInfo.Uom2DecimalsTrans));
            else
                line.PmxQuantityUom2Trans += measureUnitSeparator;
        }
        #endregion

        #region Non-PMX
        /// <summary>
        /// Transfers without purchase order line or component processing: the given rows go
        /// straight to the DAL with the caller's purchase order number and transaction type.
        /// </summary>
        public virtual int StockTransfer(BxDBConnectionParams session, StockTransferLineRequestDataTable lines, IssueReceiptLineSerialBatchRequestDataTable batches, string fromWarehouse, string supplier, int puODocNum, DateTime docDate, string ref2, string comments, string journalMemo, bool throwExceptionOnError, out string errorMessage, VVPDCTransactionTypeEnum pdcTransactionType)
        {
            // As in the main overload, reads use a read-only ADO transaction and writes use a DI
            // transaction, both created here.
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction txRO = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    using (BxISBODITransaction txS = StartSBODITransaction(dalModule, session, false))
                    {
                        try
                        {
                            // errorMessage is set only by this DAL call; if an exception is thrown
                            // earlier, the method leaves without returning a value.
                            int num = dalModule.StockTransfer(txRO, txS, lines, batches, fromWarehouse, supplier, puODocNum, docDate,
                                ref2, comments, journalMemo, throwExceptionOnError, out errorMessage, pdcTransactionType);

                            // The DI transaction commits first, then the ADO one, matching the
                            // order of the main overload.
                            txS.Commit();
                            txRO.Commit();
                            return num;
                        }
                        catch (Exception ex)
                        {
                            // Only transactions still open are rolled back.
                            if (txS.InTransaction) txS.Rollback();
                            if (txRO.InTransaction) txRO.Rollback();
                            // The original message is kept and the original exception becomes the
                            // inner exception.
                            throw new Exception(ex.Message, ex);
                        }
                    }
                }
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Works inside transactions the caller already opened; nothing is committed or rolled back
        /// here.
        /// </summary>
        public virtual int IssueForProduction(BxIADONETTransaction atx, BxISBODITransaction tx, IssueForProductionLineRequestDataTable lines,
            IssueReceiptLineSerialBatchRequestDataTable serialsBatches, IssueReceiptLineBinLocationRequestDataTable binLocations,
            int prodOrderDocEntry, int puODocNum, DateTime docDate, string ref2, string comments, string journalMemo,
            bool throwExceptionOnError, out string errorMessage, DateTime postingDate, int documentNumberingSeries)
        {
            // Forwards every argument to the longer overload and passes null for its four trailing
            // parameters.
            return IssueForProduction(atx, tx, lines, serialsBatches, binLocations,
                prodOrderDocEntry, puODocNum, docDate, ref2, comments, journalMemo,
                throwExceptionOnError, out errorMessage, postingDate, documentNumberingSeries,
                null, null, null, null);
        }

        #endregion
    }
}
