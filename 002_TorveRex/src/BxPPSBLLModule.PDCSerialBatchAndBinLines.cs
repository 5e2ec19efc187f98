/*
 * Turns a production booking's product, material, serial/batch and bin rows into issue and receipt
 * request data, and also records booking errors, loads and saves operation parameters, and stores
 * a processor running timestamp. For PMX-managed warehouses the receipt methods copy quality
 * status, storage location, quantity, logistic unit and batch details onto a receipt line. The
 * serial/batch methods append request rows and the bin methods then read those rows by request
 * line code, so the serial/batch step must run first for a line. A shared ref counter numbers
 * every new request row's Code and Name across calls.
 */
using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxLibCore;
using BxPPS_DAL;
using BxPPSDALModules;
using BxPPSDataSets;
using BxPPSLocalization;
using Microsoft.VisualBasic;

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {

        /// <summary>
        /// Fills the PMX fields of a main-product receipt line, returning without changes when the
        /// booking warehouse is not PMX-managed or the order has no PMX extension row. The quantity
        /// depends on isRejected: with CompletedQuantity 10 and RejectedQuantity 2, a call with
        /// isRejected true writes the string for 2.
        /// </summary>
        private void AddPmxDataForReceiptFromProdMainProduct(BxIADONETTransaction atx, BxPPSDataSet.PDCBookingRow booking,
            BxPPSDataSet.PDCProductQuantitiesRow productRow, BxPPSDataSet.ReceiptFromProductionLineRequestRow line,
            BxPPSDataSet.PDCSerialBatchDataTable pdcSerBatLines, bool isRejected)
        {
            // Non-PMX warehouses leave the line untouched, including IsPmxTransactionTrans.
            if (!booking.IsPmxManagedWarehouse) return;

            // Only the first row of the returned extension table is read below.
            BxPPSDataSet.PMXProductionOrderExtensionDataTable pmxOrd = PMX_GetProductionOrderPmxDatas_InTx(atx, booking.ProductionOrderDocEntry);

            if (pmxOrd.Count == 0) return;
            // A PMX order without a production line code throws before any field of the line is
            // written.
            if (BxCoreUtility.IsEmpty(pmxOrd[0].ProductionLineCodeTrans))
            {
                throw new Exception(string.Format("Production line is not selected. Production order DocEntry {0}.", booking.ProductionOrderDocEntry));
            }

            // The line is flagged as a PMX transaction only after the production line check has
            // passed.
            line.IsPmxTransactionTrans = true;
            // The default production quality status is read inside the same transaction as the
            // order data.
            string qualStat = PMX_GetDefaultQualityStatusForProduction_InTx(atx);
            line.PmxQualityStatusCodeTrans = qualStat;

            // Main products are put on the order's output location, unlike the by-product branch
            // of the sibling method.
            line.PmxStorageLocationCodeTrans = pmxOrd[0].OutputLocationCodeTrans;
            line.PmxQuantityTrans = BxCoreUtility.DecimalToString(!isRejected ? productRow.CompletedQuantity : productRow.RejectedQuantity);

            // Logistic Unit ID, SSCC
            if (BxCoreUtility.IsEmpty(productRow.LogisticUnitID))
            {
                // When the product row carries no logistic unit, a new pair is generated: its key
                // becomes the LUID text and its value the SSCC.
                KeyValuePair<int, string> luSSCC = PMX_GenerateSSCC(atx.DBConnectionParams);
                line.PmxLUIDTrans = luSSCC.Key.ToString();
                line.PmxSSCCTrans = luSSCC.Value;
            }
            else
            {
                // An existing logistic unit and its SSCC are copied as they are, so no new SSCC is
                // generated for it.
                line.PmxLUIDTrans = productRow.LogisticUnitID.ToString();
                line.PmxSSCCTrans = productRow.SerialShippingContainerCode;
            }

            foreach (BxPPSDataSet.PDCSerialBatchRow ser in pdcSerBatLines)
            {
                // Only product rows (not material rows) with the same item code and the same
                // rejected flag qualify; the break makes the first match win, and with no match
                // the batch fields keep their previous values.
                if (!ser.IsForMaterial && ser.ItemCode == productRow.ProductCode && ser.IsRejected==isRejected)
                {
                    line.PmxBatchTrans = ser.SerialBatchNo;
                    line.PmxBatch2Trans = ser.BatchNumber2;
                    // A best-before date at or before NULL_Date counts as no date and is written
                    // as an empty string.
                    line.PmxBestBeforeDateTrans = ser.BestBeforeDate <= BxCoreUtility.NULL_Date ? string.Empty : line.PmxBestBeforeDateTrans = BxCoreUtility.DateToString(ser.BestBeforeDate);
                    break;
                }
            }
        }

        /// <summary>
        /// Same as the main-product version, except that by-products are stored on the production
        /// line location and get no logistic unit or SSCC.
        /// </summary>
        private void AddPmxDataForReceiptFromProdByUfProduct(BxIADONETTransaction atx, BxPPSDataSet.PDCBookingRow booking,
            BxPPSDataSet.PDCProductQuantitiesRow productRow, BxPPSDataSet.ReceiptFromProductionLineRequestRow line,
            BxPPSDataSet.PDCSerialBatchDataTable pdcSerBatLines, bool isRejected)
        {
            if (!booking.IsPmxManagedWarehouse) return;

            BxPPSDataSet.PMXProductionOrderExtensionDataTable pmxOrd = PMX_GetProductionOrderPmxDatas_InTx(atx, booking.ProductionOrderDocEntry);

            if (pmxOrd.Count == 0) return;
            if (BxCoreUtility.IsEmpty(pmxOrd[0].ProductionLineCodeTrans))
            {
                throw new Exception(string.Format("Production line is not selected. Production order DocEntry {0}.", booking.ProductionOrderDocEntry));
            }

            line.IsPmxTransactionTrans = true;
            string qualStat = PMX_GetDefaultQualityStatusForProduction_InTx(atx);
            line.PmxQualityStatusCodeTrans = qualStat;

            // A ByProduct goes to the order's production line code; every other product type goes
            // to the output location.
            line.PmxStorageLocationCodeTrans = productRow.ProductType==BxPPSDataSet.VVProductTypeEnum.ByProduct? // isByProduct?
                pmxOrd[0].ProductionLineCodeTrans : pmxOrd[0].OutputLocationCodeTrans;

            line.PmxQuantityTrans = BxCoreUtility.DecimalToString(!isRejected ? productRow.CompletedQuantity : productRow.RejectedQuantity);

            // Logistic Unit ID, SSCC
            if (productRow.ProductType != BxPPSDataSet.VVProductTypeEnum.ByProduct)
            {
                // This branch runs only for product types other than ByProduct, which are the only
                // ones given a logistic unit.
                if (BxCoreUtility.IsEmpty(productRow.LogisticUnitID))
                {
                    KeyValuePair<int, string> luSSCC = PMX_GenerateSSCC(atx.DBConnectionParams);
                    line.PmxLUIDTrans = luSSCC.Key.ToString();
                    line.PmxSSCCTrans = luSSCC.Value;
                }
                else
                {
                    line.PmxLUIDTrans = productRow.LogisticUnitID.ToString();
                    line.PmxSSCCTrans = productRow.SerialShippingContainerCode;
                }
            }
            else
            {
                // By-products get empty LUID and SSCC values.
                line.PmxLUIDTrans = line.PmxSSCCTrans = String.Empty;
            }

            foreach (BxPPSDataSet.PDCSerialBatchRow ser in pdcSerBatLines)
            {
                // The match and first-wins rule are the same as in the main-product method:
                // non-material row, same item code, same rejected flag.
                if (!ser.IsForMaterial && ser.ItemCode == productRow.ProductCode && ser.IsRejected == isRejected)
                {
                    line.PmxBatchTrans = ser.SerialBatchNo;
                    line.PmxBatch2Trans = ser.BatchNumber2;
                    line.PmxBestBeforeDateTrans = ser.BestBeforeDate <= BxCoreUtility.NULL_Date ? string.Empty : line.PmxBestBeforeDateTrans = BxCoreUtility.DateToString(ser.BestBeforeDate);
                    break;
                }
            }
        }

        private void AddSerialBatchForGoodsIssueReverseSBO(BxPPSDataSet.PDCSerialBatchDataTable pdcSerialBatchesThisBooking,
            BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable issueReceiptLineSerialBatches, string reqLineCode, ref int code)
        {
        }

        /// <summary>
        /// Disassembly receipts are handled by the issue logic, because the received items are
        /// passed as material quantity rows.
        /// </summary>
        private void AddSerialBatchForReceiptFromProdDisasm(BxPPSDataSet.PDCMaterialQuantitiesRow dr, BxPPSDataSet.PDCSerialBatchDataTable pdcSerialBatchesThisBooking,
            BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable issueReceiptLineSerialBatches, string requestLineCode, ref int code)
        {
            AddSerialBatchForIssueForProd(dr, pdcSerialBatchesThisBooking, issueReceiptLineSerialBatches, requestLineCode, ref code);
        }

        /// <summary>
        /// Appends one issue request row per booking serial/batch row that belongs to this material
        /// line, matched by line ID or, when the row has no line ID, by being a material row with
        /// the same item code. With code 5 and two matches, rows "5" and "6" are added and code
        /// leaves as 7.
        /// </summary>
        private void AddSerialBatchForIssueForProd(BxPPSDataSet.PDCMaterialQuantitiesRow dr, BxPPSDataSet.PDCSerialBatchDataTable pdcSerialBatchesThisBooking,
            BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable issueReceiptLineSerialBatches, string requestLineCode, ref int code)
        {
            foreach (BxPPSDataSet.PDCSerialBatchRow ser in pdcSerialBatchesThisBooking)
            {
                if (ser.ProductionOrderProductMaterialLineID == dr.ProductionOrderMaterialLineID
                    || (BxCoreUtility.IsEmpty(ser.ProductionOrderProductMaterialLineID)
                    && ser.IsForMaterial && ser.ItemCode == dr.MaterialCode))
                {
                    BxPPSDataSet.IssueReceiptLineSerialBatchRequestRow pic = issueReceiptLineSerialBatches.NewIssueReceiptLineSerialBatchRequestRow();
                    // Code and Name share the counter text; code is passed by ref so numbering
                    // continues across lines and calls.
                    pic.Code = pic.Name = code.ToString();
                    code++;

                    pic.IssueForProductionLineReqCodeTrans = requestLineCode;
                    pic.ItemCodeTrans = ser.ItemCode;
                    pic.SerialBatchNoTrans = ser.SerialBatchNo;
                    pic.IsSerialNumberTrans = ser.IsSerialNumber;
                    pic.QuantityTrans = ser.Quantity;
                    // A serial/batch row without a bin gives bin 0 on the request row.
                    pic.BinLocationTrans = !ser.IsBinLocationEmpty() ? ser.BinLocation : 0;

                    // No rejected filter applies here, unlike the receipt version.
                    issueReceiptLineSerialBatches.AddIssueReceiptLineSerialBatchRequestRow(pic);
                }
            }
        }

        /// <summary>
        /// Receipt counterpart of the issue method: matches on the product line ID or, when no line
        /// ID is set, on a non-material row with the product code, and additionally requires the
        /// rejected flag to equal isRejected.
        /// </summary>
        private void AddSerialBatchForReceiptFromProd(BxPPSDataSet.PDCProductQuantitiesRow dr, BxPPSDataSet.PDCSerialBatchDataTable pdcSerialBatchesThisBooking,
            BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable issueReceiptLineSerialBatches, string requestLineCode, ref int code, bool isRejected)
        {
            string productCode = dr.ProductCode;
            foreach (BxPPSDataSet.PDCSerialBatchRow ser in pdcSerialBatchesThisBooking)
            {
                if ((ser.ProductionOrderProductMaterialLineID == dr.ProductionOrderProductLineID
                    || (BxCoreUtility.IsEmpty(ser.ProductionOrderProductMaterialLineID)
                    && !ser.IsForMaterial && ser.ItemCode == dr.ProductCode))
                    && ser.IsRejected == isRejected)
                {
                    BxPPSDataSet.IssueReceiptLineSerialBatchRequestRow pic = issueReceiptLineSerialBatches.NewIssueReceiptLineSerialBatchRequestRow();
                    pic.Code = pic.Name = code.ToString();
                    code++;

                    // Rows are linked to the receipt request line, which is the field the receipt
                    // bin method counts on.
                    pic.ReceiveFromProductionLineReqCodeTrans = requestLineCode;
                    pic.ItemCodeTrans = ser.ItemCode;
                    pic.SerialBatchNoTrans = ser.SerialBatchNo;
                    pic.IsSerialNumberTrans = ser.IsSerialNumber;
                    pic.QuantityTrans = ser.Quantity;
                    pic.BinLocationTrans = !ser.IsBinLocationEmpty() ? ser.BinLocation : 0;

                    issueReceiptLineSerialBatches.AddIssueReceiptLineSerialBatchRequestRow(pic);
                }
            }
        }

        private void AddSerialBatchForGoodsIssue(object dr, BxPPSDataSet.PDCSerialBatchDataTable pdcSerialBatchesThisBooking,
            BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable issueReceiptLineSerialBatches, ref int code)
        {
        }

        /// <summary>
        /// Works in one of two modes. If serial/batch request rows already exist for this request
        /// line, it fills bins that are still empty on those rows from matching booking bin rows.
        /// Otherwise it adds one bin request row per booking bin row for the material line, and
        /// when none match it returns a single line-level bin through requestLineBinLocation.
        /// </summary>
        private void AddBinLocationForIssueForProd(BxPPSDataSet.PDCBookingRow booking, BxPPSDataSet.PDCMaterialQuantitiesRow matRow,
            BxPPSDataSet.PDCBinLocationDataTable pdcBinLocationsThisBooking,
            BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable issueReceiptLineSerialBatches, BxPPSDataSet.IssueReceiptLineBinLocationRequestDataTable issueReceiptLineBinLocations,
            string requestLineCode, out int requestLineBinLocation, ref int code)
        {
            // try to find serial or batch transaction with bin location set
            requestLineBinLocation = 0;
            // Counts the serial/batch rows already added for this request line; any count above
            // zero selects the first mode.
            int issueReceiptLineSerBatExistsCnt = 0;

            foreach (BxPPSDataSet.IssueReceiptLineSerialBatchRequestRow pic in issueReceiptLineSerialBatches)
            {
                if (pic.IssueForProductionLineReqCodeTrans == requestLineCode)
                {
                    issueReceiptLineSerBatExistsCnt++;
                    // serial batch is found 
                }
            }
            if (issueReceiptLineSerBatExistsCnt > 0)
            {
                // try to identify bin locations for the given serials or batches

                foreach (BxPPSDataSet.IssueReceiptLineSerialBatchRequestRow pic in issueReceiptLineSerialBatches)
                {
                    // Rows whose bin is already set keep it; only rows with an empty bin are
                    // searched.
                    if (pic.IssueForProductionLineReqCodeTrans == requestLineCode && pic.IsBinLocationTransEmpty())
                    {
                        // bin location missing
                        foreach (BxPPSDataSet.PDCBinLocationRow pcb in pdcBinLocationsThisBooking)
                        {
                            // A bin row matches when it has a bin, is a serial or batch row with
                            // the same number and the same serial flag, and belongs to this
                            // material line by ID or by item code when it has no line ID. The loop
                            // does not stop, so the last matching bin row sets the value.
                            if (!pcb.IsBinLocationEmpty() &&
                                ((pcb.IsSerialNumber || pcb.IsBatchNumber) &&
                                !pcb.IsSerialBatchNoEmpty() && pcb.SerialBatchNo == pic.SerialBatchNoTrans &&
                                pcb.IsSerialNumber == pic.IsSerialNumberTrans
                                && (pcb.ProductionOrderProductMaterialLineID == matRow.ProductionOrderMaterialLineID
                                    || (BxCoreUtility.IsEmpty(pcb.ProductionOrderProductMaterialLineID)
                                    && pcb.IsForMaterial && pcb.ItemCode == matRow.MaterialCode))))
                            {
                                pic.BinLocationTrans = pcb.BinLocation;
                            }
                        }
                    }
                }
            }
            else
            {
                // -1 marks that no booking bin row matched; any match replaces it with that row's
                // bin.
                int binLocationCode = -1;
                foreach (BxPPSDataSet.PDCBinLocationRow pcb in pdcBinLocationsThisBooking)
                {
                    // try to identify bin location for the whole item line(only for stock managed items)
                    if (!pcb.IsBinLocationEmpty()
                        && (pcb.ProductionOrderProductMaterialLineID == matRow.ProductionOrderMaterialLineID
                        || (BxCoreUtility.IsEmpty(pcb.ProductionOrderProductMaterialLineID) && pcb.IsForMaterial && pcb.ItemCode == matRow.MaterialCode)))
                    {
                        // Each matching bin row becomes its own request row with its own quantity,
                        // so 3 units in bin 10 and 2 in bin 12 give two rows.
                        binLocationCode = pcb.BinLocation;
                        BxPPSDataSet.IssueReceiptLineBinLocationRequestRow pib = issueReceiptLineBinLocations.NewIssueReceiptLineBinLocationRequestRow();
                        pib.Code = pib.Name = code.ToString();
                        code++;

                        pib.IssueForProductionLineReqCodeTrans = requestLineCode;
                        pib.ItemCodeTrans = pcb.ItemCode;

                        pib.BinLocationTrans = binLocationCode;
                        pib.QuantityTrans = pcb.Quantity;
                        issueReceiptLineBinLocations.AddIssueReceiptLineBinLocationRequestRow(pib);
                    }
                }
                // With no per-bin rows, the line bin falls back to the material row's bin, then to
                // the booking's bin.
                if (binLocationCode == -1)
                {
                    binLocationCode = !matRow.IsBinLocationEmpty() ? matRow.BinLocation : 0;
                    // Example: material bin empty and booking bin 7 give requestLineBinLocation 7;
                    // if both are empty it stays 0.
                    if (binLocationCode == 0)
                    {
                        binLocationCode = !booking.IsBinLocationEmpty() ? booking.BinLocation : 0;
                    }

                    // Only a positive bin is written back; otherwise the out value stays at the 0
                    // set on entry.
                    if (binLocationCode > 0)
                    {
                        requestLineBinLocation = binLocationCode;
                    }
                }
            }
        }

        /// <summary>
        /// Disassembly receipts reuse the issue bin logic with the material row that represents the
        /// received item.
        /// </summary>
        private void AddBinLocationForReceiptFromProdDisasm(BxPPSDataSet.PDCBookingRow booking, BxPPSDataSet.PDCMaterialQuantitiesRow prodRow,
            BxPPSDataSet.PDCBinLocationDataTable pdcBinLocationsThisBooking,
            BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable issueReceiptLineSerialBatches, BxPPSDataSet.IssueReceiptLineBinLocationRequestDataTable issueReceiptLineBinLocations,
            string requestLineCode, out int requestLineBinLocation, ref int code)
        {
            // The out value and code counter pass straight through, so callers see the same
            // results as from the issue method.
            AddBinLocationForIssueForProd(booking, prodRow, pdcBinLocationsThisBooking, issueReceiptLineSerialBatches, issueReceiptLineBinLocations,
                requestLineCode, out requestLineBinLocation, ref code);
        }

        /// <summary>
        /// Receipt counterpart of the issue bin method: product line ID and non-material rows
        /// replace material matching, and every booking bin row must also have the same rejected
        /// flag as isRejected.
        /// </summary>
        private void AddBinLocationForReceiptFromProd(BxPPSDataSet.PDCBookingRow booking, BxPPSDataSet.PDCProductQuantitiesRow prodRow,
            BxPPSDataSet.PDCBinLocationDataTable pdcBinLocationsThisBooking,
            BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable issueReceiptLineSerialBatches, BxPPSDataSet.IssueReceiptLineBinLocationRequestDataTable issueReceiptLineBinLocations,
            string requestLineCode, out int requestLineBinLocation, ref int code, bool isRejected)
        {
            // try to find serial or batch transaction with bin location set
            requestLineBinLocation = 0;
            // Counts serial/batch request rows already added for this receipt line; any count
            // above zero selects the per-serial/batch fill.
            int issueReceiptLineSerBatExistsCnt = 0;
            foreach (BxPPSDataSet.IssueReceiptLineSerialBatchRequestRow pic in issueReceiptLineSerialBatches)
            {
                // Receipt lines are matched on ReceiveFromProductionLineReqCodeTrans, which
                // AddSerialBatchForReceiptFromProd sets.
                if (pic.ReceiveFromProductionLineReqCodeTrans == requestLineCode)
                {
                    issueReceiptLineSerBatExistsCnt++;
                    // serial batch is found 
                }
            }
            // Having serial/batch rows means bins are filled on those rows and no bin request rows
            // are added for this line.
            if (issueReceiptLineSerBatExistsCnt > 0)
            {
                // try to identify bin locations for the given serials or batches

                foreach (BxPPSDataSet.IssueReceiptLineSerialBatchRequestRow pic in issueReceiptLineSerialBatches)
                {
                    if (pic.ReceiveFromProductionLineReqCodeTrans == requestLineCode && pic.IsBinLocationTransEmpty())
                    {
                        // bin location missing
                        foreach (BxPPSDataSet.PDCBinLocationRow pcb in pdcBinLocationsThisBooking)
                        {
                            // A batch or serial row only takes a bin from a booking bin row whose
                            // rejected flag matches, so rejected and completed quantities never
                            // borrow each other's bins.
                            if (!pcb.IsBinLocationEmpty() && pcb.IsRejected == isRejected &&
                                ((pcb.IsSerialNumber || pcb.IsBatchNumber) &&
                                !pcb.IsSerialBatchNoEmpty() && pcb.SerialBatchNo == pic.SerialBatchNoTrans &&
                                pcb.IsSerialNumber == pic.IsSerialNumberTrans
                                && (pcb.ProductionOrderProductMaterialLineID == prodRow.ProductionOrderProductLineID
                                    || (BxCoreUtility.IsEmpty(pcb.ProductionOrderProductMaterialLineID)
                                    && !pcb.IsForMaterial && pcb.ItemCode == prodRow.ProductCode))))
                            {
                                pic.BinLocationTrans = pcb.BinLocation;
                            }
                        }
                    }
                }
            }
            else
            {
                // -1 marks that no rejected-compatible bin row matched this product line.
                int binLocationCode = -1;
                foreach (BxPPSDataSet.PDCBinLocationRow pcb in pdcBinLocationsThisBooking)
                {
                    // try to identify bin location for the whole item line(only for stock managed items)
                    if (!pcb.IsBinLocationEmpty() && pcb.IsRejected == isRejected
                        && (pcb.ProductionOrderProductMaterialLineID == prodRow.ProductionOrderProductLineID
                        || (BxCoreUtility.IsEmpty(pcb.ProductionOrderProductMaterialLineID)
                        && !pcb.IsForMaterial && pcb.ItemCode == prodRow.ProductCode)))
                    {
                        // Each matching bin row adds its own request row carrying that row's
                        // quantity and bin.
                        binLocationCode = pcb.BinLocation;
                        BxPPSDataSet.IssueReceiptLineBinLocationRequestRow pib = issueReceiptLineBinLocations.NewIssueReceiptLineBinLocationRequestRow();
                        pib.Code = pib.Name = code.ToString();
                        code++;

                        pib.IssueForProductionLineReqCodeTrans = requestLineCode;
                        pib.ItemCodeTrans = pcb.ItemCode;

                        pib.BinLocationTrans = binLocationCode;
                        pib.QuantityTrans = pcb.Quantity;
                        issueReceiptLineBinLocations.AddIssueReceiptLineBinLocationRequestRow(pib);
                    }
                }
                // Fallback order is the product row's bin, then the booking's bin; a value of 0 or
                // less leaves requestLineBinLocation at 0.
                if (binLocationCode == -1)
                {
                    binLocationCode = !prodRow.IsBinLocationEmpty() ? prodRow.BinLocation : 0;
                    if (binLocationCode == 0)
                    {
                        binLocationCode = !booking.IsBinLocationEmpty() ? booking.BinLocation : 0;
                    }

                    if (binLocationCode > 0)
                    {
                        requestLineBinLocation = binLocationCode;
                    }
                }
            }
        }

        /// <summary>
        /// Records a failed inventory run on the booking in its own SBO DI transaction: error
        /// state, message, processing date and time, and a retry count. An empty message is
        /// rejected by a throw inside the try, so it passes through the rollback and is rethrown
        /// like any other failure.
        /// </summary>
        protected virtual void PDCBookingSetInventoryProcessError(BxDBConnectionParams session, BxPPSDataSet.PDCBookingRow booking, string errorMessage)
        {
            using (BxISBODITransaction tx = StartSBODITransaction(this.DAL, session, false))
            {
                try
                {
                    if (BxCoreUtility.IsEmpty(errorMessage))
                    {
                        throw new Exception(BxPPSLocalization.L.PDCBookingSetInventoryProcessShouldOnlyBeInvokedWithNonNullErrorMessage);
                    }

                    // Calculate inventory update time (to the nearest minute).
                    DateTime setNow = tx.DBConnectionParams.GetDateTimeNow();
                    // Only the calendar date goes into the date field; the time of day is stored
                    // separately.
                    booking.InventoryProcessDate = new DateTime(setNow.Year, setNow.Month, setNow.Day);
                    // Seconds are dropped, so the time is kept to hour and minute only.
                    booking.InventoryProcessTime = new BxTime(setNow.Hour, setNow.Minute);

                    // State and message are set together so the booking records both the failure
                    // and its reason.
                    booking.InventoryProcessState = BxPPSDataSet.VVPDCProcessStateEnum.Error;
                    booking.InventoryProcessError = errorMessage;

                    // Set retry info.
                    if (BxCoreUtility.IsNullInt(booking.InventoryProcessRetryNumber)) booking.InventoryProcessRetryNumber = 0;
                    // A null retry count is first set to 0, so the first recorded failure gives 1
                    // and each further call adds one.
                    booking.InventoryProcessRetryNumber++;

                    // The update receives the table the booking row belongs to, not the row on its
                    // own.
                    tx.UpdateUserTable<BxPPSDataSet.PDCBookingDataTable>(((BxPPSDataSet.PDCBookingDataTable)booking.Table));

                    tx.Commit();
                }
                catch (Exception ex)
                {
                    // The rollback undoes the update; the rethrown exception keeps the original
                    // message and holds the original as its inner exception.
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Loads operation parameters for several bookings in one read-only transaction, filtering
        /// the booking code column with an IN clause built from the list.
        /// </summary>
        public virtual BxPPSDataSet.PDCOperationParametersDataTable PDCOperationParametersGetByPDCBookings(BxDBConnectionParams session, List<string> bookingCodes)
        {
            using (BxPPSDALModule pps_dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(pps_dal, session))
                {
                    try
                    {
                        // The clause built here is passed as the SQL for the typed table query.
                        string sql = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.PDCOperationParameters.PDCBookingCodeColumn, bookingCodes);

                        BxPPSDataSet.PDCOperationParametersDataTable ret = tx.QueryDataTable<BxPPSDataSet.PDCOperationParametersDataTable>(sql, null);

                        // The read-only transaction is committed before the result is returned.
                        tx.Commit();

                        return ret;
                    }
                    catch (Exception ex)
                    {
                        // Failures roll back and are rethrown as a plain Exception that wraps the
                        // original.
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Single-booking variant of the list query, filtering with an equality clause on the
        /// booking code column.
        /// </summary>
        public virtual BxPPSDataSet.PDCOperationParametersDataTable PDCOperationParametersGetByPDCBooking(BxDBConnectionParams session, string bookingCode)
        {
            using (BxPPSDALModule pps_dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(pps_dal, session))
                {
                    try
                    {
                        // The equality clause is built from the booking code column and the given
                        // code.
                        string sql = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCOperationParameters.PDCBookingCodeColumn, bookingCode);

                        BxPPSDataSet.PDCOperationParametersDataTable ret = tx.QueryDataTable<BxPPSDataSet.PDCOperationParametersDataTable>(sql, null);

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
        /// Writes the caller's operation parameter table in one write transaction; if the update
        /// fails, the rollback leaves none of it committed and the error is rethrown wrapped.
        /// </summary>
        public virtual void PDCOperationParametersCreateOrUpdate(BxDBConnectionParams session, BxPPSDataSet.PDCOperationParametersDataTable table)
        {
            using (BxPPSDALModule pps_dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = this.StartADONETTransaction(pps_dal, session))
                {
                    try
                    {
                        // The whole table is passed to the update in a single call.
                        tx.UpdateUserTable<BxPPSDataSet.PDCOperationParametersDataTable>(table);

                        tx.Commit();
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
        /// Stores the processor's current database time as a running mark in two configuration
        /// values.
        /// </summary>
        public virtual void PDCProcessorMarkRunningStatus(BxDBConnectionParams session)
        {
            using (BxPPSDALModule pps_dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = this.StartADONETTransaction(pps_dal, session))
                {
                    try
                    {
                        // Set running status for pdc processor.
                        DateTime setNow = tx.DBConnectionParams.GetDateTimeNow();
                        // The date is stored as yyyyMMdd text, and the time in the SBO internal
                        // time format; both are written in the same transaction, so a failure on
                        // either rolls back both.
                        this.SetBXConfigValue(tx, "BXPPRCDT", BxCoreUtility.DateToString(setNow, "yyyyMMdd"));
                        this.SetBXConfigValue(tx, "BXPPRCTM", BxCoreUtility.SplitDateTimeIntoTimePart(setNow).SBOInternalFormat);

                        tx.Commit();
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }
    }
}
