/*
 * Posts a goods issue for production against a production order through the DI document wrapper.
 * When the order's warehouse is PMX-managed, it first spreads each requested component line over
 * PMX stock rows. IssueForProduction fills each line's pipe-separated Pmx* fields from the
 * component rows. Silo and tank lines go to the two consumption helpers at the bottom. Other lines
 * are split greedily by batch or by stock row. Batch or serial items sent without batches get
 * request rows generated by CreateIssueReceiptLineSerialBatchRequestRow. The lines, their serial,
 * batch and bin data, distribution rules and, when perpetual inventory state is "N", unit prices
 * are then copied onto one document, which is added in a single call. Component row quantities are
 * lowered in place as they are allocated, so every line of one call draws on the same shrinking
 * stock.
 */
using System;
using BxLibCore;
using BxDALInterfaces;
using BxPPSDataSets;
using BxPPSDALModules;
using BxPPSLocalization;

namespace TorveRex
{
    public partial class BxPPSBLLModule
    {        
        /// <summary>
        /// Returns the entry parsed from the company's new object key after the add, and
        /// errorMessage gets whatever inv.Add returns. When the PMX path loads components itself it
        /// reads lines[0], so lines needs at least one row there. Every line needs a positive
        /// quantity, or an exception is thrown while the document is built. Callers may pass
        /// productionComponents and pmxData. When these are null, they are loaded only for
        /// PMX-managed warehouses.
        /// </summary>
        public virtual int IssueForProduction(
            BxIADONETTransaction atx,
            BxISBODITransaction tx,
            BxPPSDataSet.IssueForProductionLineRequestDataTable lines,
            BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable serialsBatches,
            BxPPSDataSet.IssueReceiptLineBinLocationRequestDataTable binLocations,            
            int prodOrderDocEntry,
            int puODocNum,
            DateTime docDate,
            string ref2,
            string comments,
            string journalMemo,
            bool throwExceptionOnError,
            out string errorMessage,
            DateTime postingDate,
            int documentNumberingSeries,
            string buyPriceList,
            string makePriceList,
            BxPPSDataSet.PMXProductionComponentsLineDataTable productionComponents,
            BxPPSDataSet.PMXProductionOrderExtensionDataTable pmxData
            )
        {
            // Unit prices are written onto document lines only when this is true, which happens
            // only when the perpetual inventory state read below is "N".
            bool doUpdatePrices = false;
            bool pmxManagedProduction = false;
            string perpetualInventoryState = DAL.GetPerpentualInventoryState(atx);
        
            BxPPSDataSet.ProductionOrdersRow productionOrderRow = null;
            // Looks up the production order by its absolute entry. When none is found,
            // productionOrderRow stays null, and both the PMX allocation and the per-line
            // distribution rule and price lookup are skipped.
            BxPPSDataSet.ProductionOrdersDataTable tempProductionOrdersDt = tx.QueryDataTable<BxPPSDataSet.ProductionOrdersDataTable>(BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders.AbsoluteEntrySBOColumn, prodOrderDocEntry), null);
            if (tempProductionOrdersDt.Count > 0)
            {
                productionOrderRow = tempProductionOrdersDt[0];
            }

            if (perpetualInventoryState == "N")
            {
                doUpdatePrices = true;
            }

            DAL.DoDummyUpdateToAvoidConcurrencyProblemsForDI(tx);

            if (productionOrderRow != null && PMXInterfaceEnabled)
            {
                // All PMX allocation below depends on the order's warehouse being PMX-managed, and
                // so does the lock removal after the document is added.
                pmxManagedProduction = PMX_GetProductionOrderWarehouseIsPMXManagedWarehouse_InTx(atx, productionOrderRow.WarehouseSBO);

                if (pmxManagedProduction)
                {
                    // Loaded for the first request line's production order line. A table supplied
                    // by the caller is used exactly as given.
                    if (productionComponents == null)
                        productionComponents = PMX_GetProductionComponentsToConsume(atx, prodOrderDocEntry, lines[0].ProductionOrderDocLineTrans);
                    if (pmxData == null)
                        pmxData = PMX_GetProductionOrderPmxDatas_InTx(atx, prodOrderDocEntry);

                    // Items
                    BxDictionary<string, BxPPSDataSet.ItemsRow> items = new BxDictionary<string, BxPPSDataSet.ItemsRow>(BxCoreUtility.DictionaryEqualityComparer);
                    // Keeps one item master row per distinct item code, so later branches can read
                    // batch, serial and unit-of-measure settings without repeating the lookup.
                    foreach (BxPPSDataSet.IssueForProductionLineRequestRow line in lines)
                    {
                        if (!items.ContainsKey(line.ItemCodeTrans))
                        {
                            BxPPSDataSet.ItemsRow itemsRow = PMX_ItemsGetByItemCode_InTx(atx, line.ItemCodeTrans);
                            items.Add(line.ItemCodeTrans, itemsRow);
                        }
                    }

                    // Allocation runs only when there are component stock rows and a PMX order
                    // record. Otherwise the Pmx* fields keep whatever the caller set.
                    if (productionComponents.Count > 0 && pmxData.Count > 0)
                    {
                        // Tracks how much of each item and serial/batch number earlier lines
                        // already took, keyed as item code + "###" + number. Every pair present in
                        // the request starts at zero, and duplicates are added once.
                        BxDictionary<string, decimal> componentStockUsageQuantity = new BxDictionary<string, decimal>();
                        foreach (BxPPSDataSet.IssueReceiptLineSerialBatchRequestRow serialBatchRow in serialsBatches)
                        {
                            if (!componentStockUsageQuantity.ContainsKey(serialBatchRow.ItemCodeTrans + "###" + serialBatchRow.SerialBatchNoTrans))
                            {
                                componentStockUsageQuantity.Add(serialBatchRow.ItemCodeTrans + "###" + serialBatchRow.SerialBatchNoTrans, 0.0M);
                            }
                        }


                        foreach (BxPPSDataSet.IssueForProductionLineRequestRow line in lines)
                        {
                            // Lines not flagged as PMX transactions are left untouched by the
                            // allocation, though they still go onto the document below.
                            if (!line.IsPmxTransactionTrans)
                                continue;

                            // Only the first PMX order record is checked. An empty production line
                            // code aborts the whole issue before anything is posted.
                            if (BxCoreUtility.IsEmpty(pmxData[0].ProductionLineCodeTrans))
                            {
                                throw new Exception(String.Format("Production line is not selected. Production order DocEntry {0}.", line.ProductionOrderDocEntryTrans));
                            }


                            // Sums all component stock of this item. A missing sum (no rows) or a
                            // request above the sum throws, so every later branch can assume
                            // enough stock exists in total. Example: rows of 4 and 7 allow a
                            // request of up to 11.
                            object qty = productionComponents.Compute("SUM(" + BxPPSDataSet.Me.PMXProductionComponentsLine.QuantityTransColumn.ColumnName + ")", String.Format(BxPPSDataSet.Me.PMXProductionComponentsLine.ItemCodeTransColumn.ColumnName + " = '{0}'", line.ItemCodeTrans));
                            if (BxCoreUtility.IsEmpty(qty) || line.QuantityTrans > Convert.ToDecimal(qty))
                            {
                                throw new Exception(String.Format("Insufficient or missing production component quantity. Production order DocEntry {0}, item code: {1}", line.ProductionOrderDocEntryTrans, line.ItemCodeTrans));
                            }

                            BxPPSDataSet.PMXProductionComponentsLineRow[] invRows = (BxPPSDataSet.PMXProductionComponentsLineRow[])productionComponents.Select(String.Format(BxPPSDataSet.Me.PMXProductionComponentsLine.ItemCodeTransColumn.ColumnName + " = '{0}'", line.ItemCodeTrans));

                            // Takes the first row with a non-empty consumption algorithm and
                            // narrows the rows to those sharing it. If no row has one, the value
                            // left is the last row's empty value, and all of the item's rows stay
                            // selected.
                            string consummationAlgorithmTrans = null;
                            foreach (BxPPSDataSet.PMXProductionComponentsLineRow invRow in invRows)
                            {
                                consummationAlgorithmTrans = invRow.ConsummationAlgorithmTrans;
                                if (!BxCoreUtility.IsEmpty(consummationAlgorithmTrans))
                                {
                                    invRows = (BxPPSDataSet.PMXProductionComponentsLineRow[])productionComponents.Select(String.Format(BxPPSDataSet.Me.PMXProductionComponentsLine.ItemCodeTransColumn.ColumnName + " = '{0}' AND " + BxPPSDataSet.Me.PMXProductionComponentsLine.ConsummationAlgorithmTransColumn.ColumnName + " = '{1}'", line.ItemCodeTrans, consummationAlgorithmTrans));
                                    break;
                                }
                            }

                            BxPPSDataSet.ItemsRow itemInfo = items[line.ItemCodeTrans];
                            // Silo and tank lines are allocated by the helpers below from the
                            // narrowed rows only. Every other algorithm value falls through to the
                            // generic split, which walks the whole component table.
                            if (consummationAlgorithmTrans == "SILOCOAL")
                            {
                                ProcessLineSiloConsummationAlgorithmIssueForProduction(line, invRows, itemInfo, serialsBatches);
                            }
                            else if (consummationAlgorithmTrans == "TANKCOAL")
                            {
                                ProcessLineTankConsummationAlgorithmIssueForProduction(atx, line, invRows, itemInfo, serialsBatches);
                            }
                            else
                            {
                                // Generic split with serials/batches from the caller: each
                                // requested batch of this item is matched to component rows
                                // holding the same batch number.
                                if (serialsBatches.Count > 0 && // jei yra serijos / partijos:
                                    (itemInfo.ManageBatchNumbersSBO || itemInfo.ManageSerialNumbersSBO))
                                {
                                    string separatorTrans = null;
                                    // rasis eilutes:
                                    foreach (BxPPSDataSet.IssueReceiptLineSerialBatchRequestRow serialBatchRow in serialsBatches)
                                    {
                                        if (serialBatchRow.ItemCodeTrans == line.ItemCodeTrans)
                                        {
                                            string itemCodePlusSerialBatchNumber = serialBatchRow.ItemCodeTrans + "###" + serialBatchRow.SerialBatchNoTrans;
                                            // Stops at the first requested batch whose quantity,
                                            // plus what earlier lines already took of it, exceeds
                                            // the line quantity. Later batches of the item are
                                            // then not looked at for this line.
                                            if (line.QuantityTrans < serialBatchRow.QuantityTrans + componentStockUsageQuantity[itemCodePlusSerialBatchNumber])
                                            {
                                                break;
                                            }

                                            // When the line already has a storage location, the
                                            // first appended value needs a leading pipe so it does
                                            // not merge into the existing text.
                                            if (!BxCoreUtility.IsEmpty(line.PmxStorageLocationCodeTrans)) separatorTrans = "|";
                                            foreach (BxPPSDataSet.PMXProductionComponentsLineRow invRow in productionComponents)
                                            {
                                                if (invRow.ItemCodeTrans == line.ItemCodeTrans)
                                                {
                                                    if (invRow.BatchTrans != serialBatchRow.SerialBatchNoTrans)
                                                    {
                                                        continue;
                                                    }
                                                    // Each matched stock row adds one pipe-separated
                                                    // entry to every Pmx* field. Missing LUID,
                                                    // best-before date or second quantity gets an empty
                                                    // entry, so positions stay aligned across the
                                                    // fields.
                                                    line.PmxStorageLocationCodeTrans += separatorTrans + invRow.StorageLocationCodeTrans;
                                                    line.PmxQualityStatusCodeTrans += separatorTrans + invRow.QualityStatusCodeTrans;
                                                    line.PmxBatchTrans += separatorTrans + invRow.BatchTrans;
                                                    line.PmxBatch2Trans += separatorTrans + invRow.Batch2Trans;
                                                    if (invRow.LUIDTrans > 0) line.PmxLUIDTrans += separatorTrans + invRow.LUIDTrans;
                                                    else line.PmxLUIDTrans += separatorTrans;
                                                    line.PmxSSCCTrans += separatorTrans + invRow.SSCCTrans;

                                                    if (invRow.BestBeforeDateTrans > BxCoreUtility.NULL_Date) line.PmxBestBeforeDateTrans += separatorTrans + BxCoreUtility.DateToString(invRow.BestBeforeDateTrans);
                                                    else line.PmxBestBeforeDateTrans += separatorTrans;

                                                    if (invRow.QuantityUom2Trans > 0) line.PmxQuantityUom2Trans += separatorTrans + BxCoreUtility.DecimalToString(invRow.QuantityUom2Trans);
                                                    else line.PmxQuantityUom2Trans += separatorTrans;


                                                    // If the line needs more than this row plus earlier
                                                    // usage, the whole row is taken and zeroed and the
                                                    // search goes on. Otherwise the rest of the batch
                                                    // quantity is taken from the row, the usage counter
                                                    // grows by the batch quantity, and this batch is
                                                    // done.
                                                    if (line.QuantityTrans > invRow.QuantityTrans + componentStockUsageQuantity[itemCodePlusSerialBatchNumber])
                                                    {
                                                        line.PmxQuantityTrans += separatorTrans + BxCoreUtility.DecimalToString(invRow.QuantityTrans);
                                                        invRow.QuantityTrans = 0.0M;
                                                        separatorTrans = "|";
                                                    }
                                                    else
                                                    {
                                                        line.PmxQuantityTrans += separatorTrans + BxCoreUtility.DecimalToString(serialBatchRow.QuantityTrans - componentStockUsageQuantity[itemCodePlusSerialBatchNumber]);
                                                        invRow.QuantityTrans -= serialBatchRow.QuantityTrans - componentStockUsageQuantity[itemCodePlusSerialBatchNumber];
                                                        componentStockUsageQuantity[itemCodePlusSerialBatchNumber] += serialBatchRow.QuantityTrans;
                                                        break;
                                                    }
                                                    componentStockUsageQuantity[itemCodePlusSerialBatchNumber] += invRow.QuantityTrans;

                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Generic split without caller batches: the item's component
                                    // rows are consumed in table order until the line quantity is
                                    // reached. curQty holds what has been taken so far.
                                    string separatorTrans = null;
                                    decimal addedQty = 0.0M;
                                    decimal curQty = 0.0M;
                                    bool complete = false;

                                    // True for batch- or serial-managed items when no serial/batch
                                    // rows were supplied. Batch numbers are then taken from the
                                    // stock rows, and matching request rows are generated, which
                                    // needs a sequence service for their codes.
                                    bool wasInventoryModifiedAndPartlyTransferedForBatchSerialItems = (itemInfo.ManageBatchNumbersSBO || itemInfo.ManageSerialNumbersSBO) && serialsBatches.Count == 0;
                                    BxISequenceService ss = null;
                                    if (wasInventoryModifiedAndPartlyTransferedForBatchSerialItems)
                                        ss = BxPPS_BLL.BxPPS_BLLModulesManager.Get(atx.DBConnectionParams).GetSequenceService();

                                    foreach (BxPPSDataSet.PMXProductionComponentsLineRow invRow in productionComponents)
                                    {
                                        if (invRow.ItemCodeTrans != line.ItemCodeTrans)
                                        {
                                            continue;
                                        }
                                        line.PmxStorageLocationCodeTrans += separatorTrans + invRow.StorageLocationCodeTrans;
                                        line.PmxQualityStatusCodeTrans += separatorTrans + invRow.QualityStatusCodeTrans;

                                        // Items without batch or serial management get empty batch
                                        // entries, so the batch fields still hold one entry per
                                        // stock row.
                                        if (!itemInfo.ManageBatchNumbersSBO && !itemInfo.ManageSerialNumbersSBO) // daug naudojama kasdien: optimizacijos deciais
                                        {
                                            line.PmxBatchTrans += separatorTrans + string.Empty;
                                            line.PmxBatch2Trans += separatorTrans + string.Empty;
                                        }
                                        else if (wasInventoryModifiedAndPartlyTransferedForBatchSerialItems)
                                        {
                                            line.PmxBatchTrans += separatorTrans + invRow.BatchTrans;
                                            line.PmxBatch2Trans += separatorTrans + invRow.Batch2Trans;
                                        }

                                        if (invRow.LUIDTrans > 0) line.PmxLUIDTrans += separatorTrans + invRow.LUIDTrans;
                                        else line.PmxLUIDTrans += separatorTrans;
                                        line.PmxSSCCTrans += separatorTrans + invRow.SSCCTrans;

                                        if (invRow.BestBeforeDateTrans > BxCoreUtility.NULL_Date) line.PmxBestBeforeDateTrans += separatorTrans + BxCoreUtility.DateToString(invRow.BestBeforeDateTrans);
                                        else line.PmxBestBeforeDateTrans += separatorTrans;

                                        if (invRow.QuantityUom2Trans > 0) line.PmxQuantityUom2Trans += separatorTrans + BxCoreUtility.DecimalToString(invRow.QuantityUom2Trans);
                                        else line.PmxQuantityUom2Trans += separatorTrans;


                                        // Example: line quantity 10 over rows of 4 and 7. The
                                        // first row is taken whole (4, curQty 4, row set to 0).
                                        // The second gives 10 − 4 = 6 and keeps 1.
                                        // PmxQuantityTrans then holds the two amounts joined by a
                                        // pipe.
                                        if (line.QuantityTrans > invRow.QuantityTrans + curQty)
                                        {
                                            addedQty = invRow.QuantityTrans;
                                            line.PmxQuantityTrans += separatorTrans + BxCoreUtility.DecimalToString(addedQty);
                                            curQty += invRow.QuantityTrans;
                                            invRow.QuantityTrans = 0.0M;
                                            separatorTrans = "|";
                                        }
                                        else
                                        {
                                            addedQty = line.QuantityTrans - curQty;
                                            line.PmxQuantityTrans += separatorTrans + BxCoreUtility.DecimalToString(addedQty);
                                            // The row keeps what was not needed, so a later line
                                            // of the same item in this call starts from the
                                            // reduced quantity.
                                            invRow.QuantityTrans -= line.QuantityTrans - curQty;

                                            complete = true;
                                        }

                                        // Each allocated piece becomes a serial/batch request row
                                        // tied to this line's code. This makes serialsBatches
                                        // non-empty, so the document step below adds these batches
                                        // to the line.
                                        if (wasInventoryModifiedAndPartlyTransferedForBatchSerialItems)
                                            CreateIssueReceiptLineSerialBatchRequestRow(serialsBatches, itemInfo, ss, line.ItemCodeTrans, addedQty, invRow.BatchTrans, null, line.Code);

                                        if (complete)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Builds one goods issue. DI lines are filled through the current-line properties, and
            // the document is added only after all lines and header fields are set.
            using (SBODIBOInventoryGenExit inv = new SBODIBOInventoryGenExit(tx.Company))
            {
                int j = 1;
                foreach (BxPPSDataSet.IssueForProductionLineRequestRow line in lines)
                {
                    // Checked for every line, including ones skipped by the PMX allocation, before
                    // any DI property of that line is set.
                    if (line.QuantityTrans <= 0) throw new Exception(L.QuantityMustBeGreaterThanZero);

                    // Each line is based on its production order line, which links the issue to
                    // the order and its component line.
                    inv.Document_Lines_BaseType = SBODIBODocuments.Document_Lines_BaseTypeEnum.bot_ProductionOrder;
                    inv.Document_Lines_BaseEntry = prodOrderDocEntry;
                    inv.Document_Lines_BaseLine = line.ProductionOrderDocLineTrans;
                    inv.Document_Lines_Quantity = BxCoreUtility.DecimalToDouble(line.QuantityTrans);

                    if (!BxCoreUtility.IsEmpty(line.AccountCodeTrans)) inv.Document_Lines_AccountCode = line.AccountCodeTrans;
                    if (!BxCoreUtility.IsEmpty(line.WarehouseCodeTrans)) inv.Document_Lines_WarehouseCode = line.WarehouseCodeTrans;

                    // The pipe-joined strings built above go into the U_PMX_ user fields. An empty
                    // string is not written, so the field keeps its default.
                    if (line.IsPmxTransactionTrans)
                    {
                        if (!BxCoreUtility.IsEmpty(line.PmxStorageLocationCodeTrans)) inv.Document_Lines_SetUserFieldValue("U_PMX_LOCO", line.PmxStorageLocationCodeTrans);
                        if (!BxCoreUtility.IsEmpty(line.PmxQualityStatusCodeTrans)) inv.Document_Lines_SetUserFieldValue("U_PMX_QYSC", line.PmxQualityStatusCodeTrans);
                        if (!BxCoreUtility.IsEmpty(line.PmxQuantityTrans)) inv.Document_Lines_SetUserFieldValue("U_PMX_QUAN", line.PmxQuantityTrans);
                        if (!BxCoreUtility.IsEmpty(line.PmxBatchTrans)) inv.Document_Lines_SetUserFieldValue("U_PMX_BATC", line.PmxBatchTrans);
                        if (!BxCoreUtility.IsEmpty(line.PmxBatch2Trans)) inv.Document_Lines_SetUserFieldValue("U_PMX_BAT2", line.PmxBatch2Trans);
                        if (!BxCoreUtility.IsEmpty(line.PmxBestBeforeDateTrans)) inv.Document_Lines_SetUserFieldValue("U_PMX_BBDT", line.PmxBestBeforeDateTrans);
                        if (!BxCoreUtility.IsEmpty(line.PmxLUIDTrans)) inv.Document_Lines_SetUserFieldValue("U_PMX_LUID", line.PmxLUIDTrans);
                        if (!BxCoreUtility.IsEmpty(line.PmxSSCCTrans)) inv.Document_Lines_SetUserFieldValue("U_PMX_SSCC", line.PmxSSCCTrans);
                        if (!BxCoreUtility.IsEmpty(line.PmxQuantityUom2Trans)) inv.Document_Lines_SetUserFieldValue("U_PMX_PQY2", line.PmxQuantityUom2Trans);
                    }

                    bool batchesSerialsAdded = false;
                    // Serial/batch numbers with their bins are added when any exist. Bin locations
                    // alone are added only when that did not happen and the line has a bin or bin
                    // rows were given.
                    if (serialsBatches != null && serialsBatches.Count > 0)
                        batchesSerialsAdded = DAL.AddSerialOrBatchNumbersWithBinLocationsToDocLine(line, serialsBatches, binLocations, inv, tx, false, postingDate);
                    if (!batchesSerialsAdded && (line.BinLocationTrans > 0 || (binLocations != null && binLocations.Count > 0)))
                        DAL.AddBinLocationsToDocLine(line, binLocations, line.WarehouseCodeTrans, line.BinLocationTrans, line.QuantityTrans, inv, tx, false, postingDate);

                    if (productionOrderRow != null)
                    {
                        // Reads this request line's production order line, restricted to item type
                        // lines, to get its distribution rule and component item number.
                        string productionOrderLinesFilter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.DocEntryColumn, prodOrderDocEntry) + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.LineNumberSBOColumn, line.ProductionOrderDocLineTrans);
                        productionOrderLinesFilter += " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.ItemTypeSBOColumn, BxPPSDataSet.VVBOMItemType.ToInt(BxPPSDataSet.VVBOMItemTypeEnum.bomit_Item));
                        BxPPSDataSet.ProductionOrders_LinesDataTable tempProductionOrdersLinesDt = tx.QueryDataTable<BxPPSDataSet.ProductionOrders_LinesDataTable>(productionOrderLinesFilter, null);
                        if (tempProductionOrdersLinesDt.Count > 0)
                        {
                            if (!BxCoreUtility.IsEmpty(tempProductionOrdersLinesDt[0].DistributionRuleSBO))
                            {
                                inv.Document_Lines_DistibutionRule = tempProductionOrdersLinesDt[0].DistributionRuleSBO;
                            }
                            if (doUpdatePrices)
                            {
                                decimal price = 0.0M;

                                // The price comes from the buy or make price list, chosen by the
                                // item's procurement method, and only when that list's name was
                                // passed. The list is looked up by name first.
                                BxPPSDataSet.ItemsRow itemsDr = ItemsGetByItemCode_InTX(tx, tempProductionOrdersLinesDt[0].ItemNoSBO, false);
                                if (itemsDr != null)
                                {
                                    string tempCurrency;
                                    if (itemsDr.ProcurementMethodSBO == BxPPSDataSet.VVProcurementMethodEnum.Buy)
                                    {
                                        if (!BxCoreUtility.IsEmpty(buyPriceList))
                                        {
                                            BxPPSDataSet.PriceListRow priceListDr = PriceListGetByName(DBConnectionParams, buyPriceList);
                                            ItemGetPriceAndCurrencyForPriceList(DBConnectionParams, tempProductionOrdersLinesDt[0].ItemNoSBO, priceListDr.PriceListNoSBO, out price, out tempCurrency);
                                        }
                                    }
                                    else if (itemsDr.ProcurementMethodSBO == BxPPSDataSet.VVProcurementMethodEnum.Make)
                                    {
                                        if (!BxCoreUtility.IsEmpty(makePriceList))
                                        {
                                            BxPPSDataSet.PriceListRow priceListDr = PriceListGetByName(DBConnectionParams, makePriceList);
                                            ItemGetPriceAndCurrencyForPriceList(DBConnectionParams, tempProductionOrdersLinesDt[0].ItemNoSBO, priceListDr.PriceListNoSBO, out price, out tempCurrency);
                                        }
                                    }
                                }
                                // When no price list gave a price, falls back to the price on the
                                // bill-of-materials line for this component under the order's
                                // product item.
                                if (BxCoreUtility.IsEmpty(price))
                                {
                                    string productTreeLinesFilter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductTrees_Lines.CodeColumn, tempProductionOrdersLinesDt[0].ItemNoSBO) + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductTrees_Lines.FatherColumn, productionOrderRow.ItemNoSBO);
                                    productTreeLinesFilter += " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductTrees_Lines.TypeSBOColumn, BxPPSDataSet.VVBOMItemType.ToInt(BxPPSDataSet.VVBOMItemTypeEnum.bomit_Item));
                                    BxPPSDataSet.ProductTrees_LinesDataTable tempProductTreeLinesDt = tx.QueryDataTable<BxPPSDataSet.ProductTrees_LinesDataTable>(productTreeLinesFilter, null);
                                    if (tempProductTreeLinesDt.Count > 0)
                                    {
                                        price = tempProductTreeLinesDt[0].PriceSBO;
                                    }
                                }
                                // A price that is still zero leaves the unit price of the line
                                // unset.
                                if (!BxCoreUtility.IsEmpty(price))
                                {
                                    inv.Document_Lines_UnitPrice = (double)price;
                                }
                            }
                        }
                    }

                    // j counts lines from 1, so a new DI line is opened after every request line
                    // but the last, and no empty trailing line is left.
                    if (j != lines.Count) inv.Document_Lines_Add();

                    j++;
                }

                // A series of zero or less leaves the document's numbering series at its default.
                if (documentNumberingSeries > 0)
                    inv.Series = documentNumberingSeries;

                inv.DocDate = docDate;
                // Null leaves each of these fields at its default, while an empty string is still
                // written.
                if (ref2 != null) inv.Reference2 = ref2;
                if (comments != null) inv.Comments = comments;
                if (journalMemo != null) inv.JournalMemo = journalMemo;

                // Stores the outsourcing purchase order number in the document's user field only
                // when it is not empty.
                if (!BxCoreUtility.IsEmpty(puODocNum))
                    inv.Document_SetUserFieldValue(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.GoodsIssue.OutsourcingPuODocNumberColumn), puODocNum); // ReferenceToOutsourcingJE

                // With throwExceptionOnError false, a failure shows only in errorMessage. The new
                // object key is read right after in either case.
                errorMessage = inv.Add(throwExceptionOnError);

                var stringKey = tx.Company.GetNewObjectKey();
                var goodsIssueDocEntry = BxCoreUtility.IntParse(stringKey);
                
                // PMX locks for the order are removed, with -1 as the line argument, only after a
                // PMX-managed issue was added with an empty error message.
                if (pmxManagedProduction && BxCoreUtility.IsEmpty(errorMessage))
                    PMX_RemoveLocksForProductionOrderLine(DBConnectionParams, prodOrderDocEntry, -1);

                j = 0;
                
                return goodsIssueDocEntry;
            }
        }
        
        /// <summary>
        /// Appends one serial/batch request row for an allocated quantity. Its code and name come
        /// from the next number of seqService, so seqService must not be null here. The serial flag
        /// is copied from the item, and the stock transfer and issue line codes tie the row to its
        /// request line.
        /// </summary>
        private void CreateIssueReceiptLineSerialBatchRequestRow(BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable serialsBatches, BxPPSDataSet.ItemsRow item, BxISequenceService seqService, string itemCode, decimal addedQty, string batchNumber, string stockTransferLineReqCode, string issueForProductionLineReqCode)
        {
            BxPPSDataSet.IssueReceiptLineSerialBatchRequestRow row = serialsBatches.NewIssueReceiptLineSerialBatchRequestRow();
            BxCoreUtility.SetCodeAndName(row, seqService.GetNextNumber(), false);
            row.IsSerialNumberTrans = item.ManageSerialNumbersSBO;
            row.ItemCodeTrans = itemCode;
            row.QuantityTrans = addedQty;
            row.SerialBatchNoTrans = batchNumber;
            row.StockTransferLineReqCodeTrans = stockTransferLineReqCode;
            row.IssueForProductionLineReqCodeTrans = issueForProductionLineReqCode;
            serialsBatches.AddIssueReceiptLineSerialBatchRequestRow(row);
        }

        private void ProcessLineTankConsummationAlgorithmIssueForProduction(BxIADONETTransaction tx, BxPPSDataSet.IssueForProductionLineRequestRow line, BxPPSDataSet.PMXProductionComponentsLineRow[] invRows, BxPPSDataSet.ItemsRow itemInfo, BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable serialsBatches)
        {
            double qtyToFull = Convert.ToDouble(line.QuantityTrans);
            double diff = 0.0D;
            double tankCapacity = 0.0D;
            foreach (BxPPSDataSet.PMXProductionComponentsLineRow invRow in invRows)
                tankCapacity += Convert.ToDouble(invRow.QuantityTrans);

            string separatorTrans = null;

            for (int i = 0; i < invRows.Length; i++)
            {
                // A row is processed when either its item code or its line number matches the
                // request line. Only rows matching neither are skipped.
                if (line.ItemCodeTrans != invRows[i].ItemCodeTrans && line.ProductionOrderDocLineTrans != invRows[i].LineNumTrans) continue;
                // Stops once the remaining quantity is effectively zero, so later rows keep all
                // their stock.
                if (qtyToFull < 0.000001D) return;

                int uomDecimals = 0;
                // minQty is the smallest step of the unit of measure: 1 when no decimals are set,
                // 0.01 with two decimals.
                double minQty = 1.0d;
                if (!BxCoreUtility.IsEmpty(itemInfo.UomDecimalsTrans))
                {
                    uomDecimals = Convert.ToInt32(itemInfo.UomDecimalsTrans);
                    minQty = Math.Round(Math.Pow(0.1D, uomDecimals), uomDecimals);
                }

                double currInvRowQty = Convert.ToDouble(invRows[i].QuantityTrans);

                if (currInvRowQty < 0.000001D)
                {
                    continue;
                }


                // A ratio of 1 or more means the remaining stock cannot cover the remainder, so
                // every tank goes to the else branch and is emptied.
                double qtyToFullCurrentTank = qtyToFull / tankCapacity;
                double addedQty;

                double tankConsCompleteItemBelowPct = PMX_GetTankConsumptionCompleteItemBelowPct_InTx(tx, invRows[i].StorageLocationCodeTrans);
                double currentTankValueUomValue = Math.Min(Convert.ToDouble(line.QuantityTrans), tankCapacity) * tankConsCompleteItemBelowPct / 100.0D;
                if (qtyToFullCurrentTank < 1.0D && currInvRowQty > currentTankValueUomValue && currInvRowQty > minQty)
                {
                    double thisTankCalcWithFullCapacity = currInvRowQty * qtyToFullCurrentTank;
                    double thisTankCalcValueUomValue = Math.Round(thisTankCalcWithFullCapacity, uomDecimals);

                    // A share that rounds below the smallest step is raised to that step, so a row
                    // taken in proportion never gets zero.
                    if (thisTankCalcValueUomValue < minQty)
                    {
                        diff = thisTankCalcValueUomValue - minQty;
                        addedQty = minQty;
                    }
                    else
                    {
                        diff = thisTankCalcWithFullCapacity - thisTankCalcValueUomValue;
                        addedQty = thisTankCalcValueUomValue;
                    }
                }
                else
                {
                    // Small rows, or a ratio of 1 or more, take the row's whole stock.
                    addedQty = currInvRowQty;
                    diff = addedQty - minQty;
                }


                SetLineValuesOfSiloTankConsummationAlgorithmIssueForProduction(line, invRows[i], itemInfo, addedQty, separatorTrans);
                separatorTrans = "|";

                qtyToFull -= addedQty;
                // Capacity drops by the row's full stock, not by the amount taken, so the next
                // ratio is over the rows still unvisited.
                tankCapacity -= currInvRowQty;
            }
        }

        private void ProcessLineSiloConsummationAlgorithmIssueForProduction(BxPPSDataSet.IssueForProductionLineRequestRow line, BxPPSDataSet.PMXProductionComponentsLineRow[] invRows, BxPPSDataSet.ItemsRow itemInfo, BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable serialsBatches)
        {
            int uomDecimals = 0;
            string separatorTrans = null;

            double restSiloValueUomValue = Convert.ToDouble(line.QuantityTrans);

            for (int i = 0; i < invRows.Length; i++)
            {
                // Same match rule as the tank variant: a row counts when its item code or its line
                // number matches.
                if (line.ItemCodeTrans != invRows[i].ItemCodeTrans && line.ProductionOrderDocLineTrans != invRows[i].LineNumTrans) continue;
                if (restSiloValueUomValue < 0.000001D) return;

                uomDecimals = 0;
                double minQty = 1.0d;
                if (!BxCoreUtility.IsEmpty(itemInfo.UomDecimalsTrans))
                {
                    uomDecimals = Convert.ToInt32(itemInfo.UomDecimalsTrans);
                    // Smallest step of the unit: 1 without decimals, else 0.1 raised to the number
                    // of decimals.
                    minQty = Math.Pow(0.1D, uomDecimals);
                }

                double currInvRowQty = Convert.ToDouble(invRows[i].QuantityTrans);

                if (currInvRowQty < 0.000001D)
                {
                    continue;
                }

                double addedQty;
                // A row holding no more than one step is taken whole. Otherwise the amount is the
                // smaller of the rounded rest and the rounded row stock, but at least one step.
                if (currInvRowQty <= minQty)
                {
                    addedQty = currInvRowQty;
                }
                else
                {
                    addedQty = Math.Min(Math.Round(restSiloValueUomValue, uomDecimals), Math.Max(minQty, Math.Round(currInvRowQty, uomDecimals)));
                }

                // The first row is passed a null separator and every later one a pipe, in the same
                // way the generic split joins entries in the Pmx* fields.
                SetLineValuesOfSiloTankConsummationAlgorithmIssueForProduction(line, invRows[i], itemInfo, addedQty, separatorTrans);
                separatorTrans = "|";

                restSiloValueUomValue -= addedQty;
            }
        }
    }
}
