/*
 * Reverses posted goods issues and goods receipts in SAP Business One by posting the opposite
 * inventory document. It also builds product tree operation objects from operation templates and
 * item master data, and reads and writes the configuration table, including numbering series
 * lookups in NNM1. The public undo methods open an ADO.NET read-only transaction and an SBO DI
 * transaction, reject documents already flagged as undone, load the original lines into the header
 * row, then hand off to an in-transaction method. That method maps each line into a request row,
 * posts the counter document and flags the original. Both transactions are committed only when no
 * error message comes back and are rolled back otherwise. The parameter, requirement and supplier
 * builders read bomLine.Operation, so ProductTreeOperationCreateForBoMLine has to run first.
 */
using System;

using BxDALInterfaces;
using BxPPS_BLL;
using TorveRex;
using BxPPSDataSets;


using BxPPSDALModules;

using BxLibCore;
using BxPPSDataSets.DataObjects;

using SAPbobsCOM;

using BxPPS_DAL;

using TxDataSets;

using BxPPSLocalization;

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {
        #region Goods Issue
        /// <summary>
        /// Posts a goods receipt that returns every line of the given goods issue to stock, passing
        /// the given serial/batch and bin location requests, inside the caller's SBO transaction,
        /// then flags the issue as undone. It neither loads lines nor commits: oigeRow.Lines must
        /// already be filled, and the caller decides commit or rollback from errorMessage.
        /// </summary>
        public virtual void PDCUndoForItemAndBatchNumbers_UndoGoodsIssueInTransaction(BxPPSDALModule dal, BxPPSDataSet.GoodsIssueRow oigeRow, BxDALInterfaces.BxISBODITransaction sboTx, BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable serialsBatches, BxPPSDataSet.IssueReceiptLineBinLocationRequestDataTable binLocations, DateTime now, out string errorMessage)
        {
            errorMessage = null;

            string docRemarks;
            int n;
            BxPPSDataSet.ReceiptFromProductionLineRequestDataTable inLines;

            // Den ursprünglichen Warenausgangsbeleg in den Bemerkungen fürs PDC merken
            int sboIssueDocNumber = oigeRow.DocumentNumberSBO;
            // The remark carries the SBO document number of the issue being reversed, formatted by
            // the localized template, so the receipt can be traced back to it.
            docRemarks = L.GoodsIssueUndoFormat(( sboIssueDocNumber).ToString());

            n = 0;
            // Request table filled below with one receipt line per issue line, in the order
            // oigeRow.Lines yields them.
            inLines = BxPPSDataSet.Me.NewReceiptFromProductionLineRequestDataTable();

            foreach (BxPPSDataSet.GoodsIssueLinesRow row in oigeRow.Lines)
            {
                var line = inLines.NewReceiptFromProductionLineRequestRow();

                // The reversal is a plain stock receipt: no outsourcing link, no production order
                // line and no rejected flag.
                line.IsFromOutsourcingTrans = false;
                line.ProductCodeTrans = row.ItemCodeSBO;
                line.ProductionOrderProductLineIDTrans = null;
                line.PurchaseOrderLineProductCodeTrans = null;
                // Quantity, warehouse, account and price are copied unchanged so the receipt
                // mirrors the issue line; e.g. an issue of 5 units at stock price 12.50 from one
                // warehouse becomes a receipt of 5 units at 12.50 into that same warehouse.
                line.QuantityTrans = row.QuantitySBO;
                line.RejectedTrans = false;
                line.WarehouseCodeTrans = row.WarehouseCodeSBO;
                line.AccountCodeTrans = row.AccountCodeSBO;
                line.UnitPriceTrans = row.StockPriceSBO;

                // Code and Name get the running index as text, so three lines are keyed 0, 1 and
                // 2; n counts only within this call.
                line.Code = line.Name = (n++).ToString();

                inLines.AddReceiptFromProductionLineRequestRow(line);
            }

            // create document
            string postingErrorMessage;
            string sboReceiptDocEntryString = "";
            // An issue without lines posts nothing, leaves errorMessage null and is still flagged
            // as undone below.
            if (inLines.Count > 0)
            {
                // The remark is BXPREFIX_GoodsIssueUndo followed by the traced document number.
                // The numbering series comes from config key BXPPS005 via
                // GetDocumentNumberingSeries_GoodsReceipt, which gives 0 when the key is unset and
                // throws when the named series is not in NNM1.
                sboReceiptDocEntryString = dal.GoodsReceipt(
                    sboTx,
                    inLines,
                    serialsBatches,
                    binLocations,
                    BxCoreUtility.NULL_Int,
                    now,
                    refDocTC: null,
                    remarks: BXPREFIX_GoodsIssueUndo + docRemarks,
                    internalComments: null,
                    isFromProductionOrder: false,
                    sboDocNum: GetDocumentNumberingSeries_GoodsReceipt(sboTx),
                    errorMessage: out postingErrorMessage
                );

                // errorMessage is still null at this point, so the posting's error message, if
                // any, becomes the result.
                if (errorMessage == null)
                {
                    errorMessage = postingErrorMessage;
                }
            }

            // The flag is set whether or not posting reported an error, so whether it sticks
            // depends on the caller committing or rolling back sboTx.
            oigeRow.HasBeenUndone = true;
            // Save _after_ the document has been created because SBO does not allow writing
            // to the goods issue document with open batch selection UI
            sboTx.UpdateUserFieldsInSBOTable((BxPPSDataSet.GoodsIssueDataTable)oigeRow.Table, BxPPSDataSet.Me.GoodsIssue.DocEntrySBOColumn);
        }
        /// <summary>
        /// Reverses a goods issue given by its SBO DocEntry within transactions of its own;
        /// errorMessage is either what the reversal returned or the localized already-undone text.
        /// </summary>
        public virtual void UndoGoodsIssue(BxDBConnectionParams session, int goodsIssueDocEntry, out string errorMessage)
        {
            // Both transactions live for the whole call: the ADO.NET one reads state and lines,
            // the SBO DI one carries the counter posting and the flag update.
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(this.DAL, session))
            using (BxISBODITransaction sboTx = StartSBODITransaction(this.DAL, session, false))
            {
                try
                {
                    //
                    // Prüfen, ob der betreffende Lieferbeleg nicht bereits rückgängig gemacht worden ist
                    //
                    string clause = BxCoreUtility.ClauseEQ(
                        BxPPSDataSet.Me.GoodsIssue.DocEntrySBOColumn,
                        goodsIssueDocEntry
                    );
                    var goodsIssueState = tx.QueryDataTable<BxPPSDataSet.GoodsIssueDataTable>(clause, null);

                    // Only the first row is used, and the DocEntry is expected to exist in the
                    // goods issue table.
                    BxPPSDataSet.GoodsIssueRow oigeRow = goodsIssueState[0];

                    // A document already flagged is not reversed twice; the early return leaves
                    // both transactions to their using blocks without a commit.
                    if (oigeRow.HasBeenUndone)
                    {
                        errorMessage = L.ThisDocumentHasAlreadyBeenUndone;
                        return;
                    }

                    //
                    // Bewegungen (Chargen/Seriennummern) Originalbeleg abholen
                    //
                    clause = BxCoreUtility.ClauseEQ(
                        BxPPSDataSet.Me.GoodsIssueLines.DocEntrySBOColumn,
                        oigeRow.DocEntrySBO
                    );
                    // Lines are loaded by the header's DocEntrySBO and attached to the row because
                    // the reversal reads them from oigeRow.Lines.
                    oigeRow.Lines = tx.QueryDataTable<BxPPSDataSet.GoodsIssueLinesDataTable>(clause, null);

                    //
                    // Warenausgang rückbuchen
                    //
                    UndoGoodsIssueInTransaction(
                        this.DAL,
                        sboTx,
                        oigeRow,
                        sboTx.DBConnectionParams.GetDateTimeNow(),
                        out errorMessage
                    );

                    //
                    // commit or rollback
                    //
                    if (BxCoreUtility.IsEmpty(errorMessage))
                    {
                        // The read transaction commits first, then the SBO one; both commit only
                        // when errorMessage is null or empty.
                        tx.Commit();
                        sboTx.Commit();
                    }
                    else
                    {
                        // Each rollback is guarded by InTransaction so only a still-open
                        // transaction is rolled back.
                        if (tx.InTransaction) tx.Rollback();
                        if (sboTx.InTransaction) sboTx.Rollback();
                    }
                }
                catch (Exception ex)
                {
                    // Same guarded rollback of both transactions when anything in the try block
                    // throws, including the reversal and the posting.
                    if (tx.InTransaction) tx.Rollback();
                    if (sboTx.InTransaction) sboTx.Rollback();

                    // The original exception is kept as InnerException, and the new one repeats
                    // its message.
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        #endregion

        #region Goods Receipt
        /// <summary>
        /// Counterpart of the goods issue reversal: posts a goods issue that takes every line of
        /// the given goods receipt back out of stock within the caller's SBO transaction, then
        /// flags the receipt as undone. oignRow.Lines must be loaded first, and the caller commits
        /// or rolls back based on errorMessage.
        /// </summary>
        public virtual void UndoGoodsReceiptInTransaction(BxPPSDALModule dal, BxISBODITransaction sboTx, BxPPSDataSet.GoodsReceiptRow oignRow, DateTime now, out string errorMessage)
        {
            errorMessage = null;
            
            string docRemarks;
            int n;
            BxPPSDataSet.GoodsIssueLineRequestDataTable inLines;

            // Den ursprünglichen Wareneingangsbeleg in den Bemerkungen fürs GoodsIssue
            int sboReceiptDocNumber = oignRow.DocNumSBO;
            // The remark traces the receipt's SBO document number through the localized template.
            docRemarks = L.GoodsReceiptUndoFormat((sboReceiptDocNumber).ToString());

            n = 0;
            inLines = BxPPSDataSet.Me.NewGoodsIssueLineRequestDataTable();

            foreach (BxPPSDataSet.GoodsReceiptLinesRow row in oignRow.Lines)
            {
                var line = inLines.NewGoodsIssueLineRequestRow();

                // Item, quantity, account, warehouse and price come straight from the receipt
                // line, so a receipt of 3 units at 8.00 becomes an issue of 3 units at 8.00 from
                // the same warehouse.
                line.ItemCodeTrans = row.ItemCodeSBO;
                line.QuantityTrans = row.QuantitySBO;
                line.AccountCodeTrans = row.AccountCodeSBO;
                line.WarehouseTrans = row.WarehouseCodeSBO;
                line.UnitPriceTrans = row.PriceSBO;

                // Running index 0, 1, 2 and so on as Code and Name, as in the issue reversal.
                line.Code = line.Name = (n++).ToString();

                inLines.AddGoodsIssueLineRequestRow(line);
            }

            // create document
            string postingErrorMessage;
            string sboIssueDocEntryString = "";
            // With no lines nothing is posted, errorMessage stays null and the receipt is still
            // flagged.
            if (inLines.Count > 0)
            {
                // No serial/batch or bin location tables are passed here, the remark uses the
                // BXPREFIX_GoodsIssueUndo prefix, and the series comes from config key BXPPS002
                // via GetDocumentNumberingSeries_GoodsIssue.
                sboIssueDocEntryString = dal.GoodsIssue(
                    sboTx,
                    inLines,
                    null,
                    null,
                    now,
                    sboOrdr: null,
                    remarks: BXPREFIX_GoodsIssueUndo + docRemarks,
                    internalComments: null,
                    isToProductionOrder: false,
                    errorMessage: out postingErrorMessage,
                    sboDocNum: GetDocumentNumberingSeries_GoodsIssue(sboTx)
                );

                // errorMessage is still null, so the posting result passes through unchanged.
                if (errorMessage == null)
                {
                    errorMessage = postingErrorMessage;
                }
            }

            // Set regardless of the posting outcome; whether it persists depends on the caller
            // committing sboTx.
            oignRow.HasBeenUndone = true;
            // Save _after_ the document has been created because SBO does not allow writing
            // to the goods receipt document with open batch selection UI
            sboTx.UpdateUserFieldsInSBOTable((BxPPSDataSet.GoodsReceiptDataTable)oignRow.Table, BxPPSDataSet.Me.GoodsReceipt.DocEntrySBOColumn);
        }
        /// <summary>
        /// Same flow as UndoGoodsIssue for a goods receipt DocEntry: check the flag, load the
        /// lines, reverse, then commit both transactions or roll both back.
        /// </summary>
        public virtual void UndoGoodsReceipt(BxDBConnectionParams session, int goodsReceiptDocEntry, out string errorMessage)
        {
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(this.DAL, session))
            using (BxISBODITransaction sboTx = StartSBODITransaction(this.DAL, session, false))
            {
                try
                {
                    //
                    // Prüfen, ob der betreffende Lieferbeleg nicht bereits rückgängig gemacht worden ist
                    //
                    string clause = BxCoreUtility.ClauseEQ(
                        BxPPSDataSet.Me.GoodsReceipt.DocEntrySBOColumn,
                        goodsReceiptDocEntry
                    );
                    var goodsReceiptState = tx.QueryDataTable<BxPPSDataSet.GoodsReceiptDataTable>(clause, null);

                    // Only the first row is used, and the DocEntry is expected to exist in the
                    // goods receipt table.
                    BxPPSDataSet.GoodsReceiptRow oignRow = goodsReceiptState[0];

                    // Already reversed receipts return the localized message without posting
                    // anything.
                    if (oignRow.HasBeenUndone)
                    {
                        errorMessage = L.ThisDocumentHasAlreadyBeenUndone;
                        return;
                    }
                    //
                    // Bewegungen (Chargen/Seriennummern) Originalbeleg abholen
                    //
                    clause = BxCoreUtility.ClauseEQ(
                        BxPPSDataSet.Me.GoodsReceiptLines.DocEntrySBOColumn,
                        oignRow.DocEntrySBO
                    );
                    // The reversal iterates oignRow.Lines, so they must be attached before the
                    // call.
                    oignRow.Lines = tx.QueryDataTable<BxPPSDataSet.GoodsReceiptLinesDataTable>(clause, null);
                            
                    //
                    // Wareneingang rückbuchen
                    //
                    UndoGoodsReceiptInTransaction(
                        this.DAL,
                        sboTx,
                        oignRow,
                        sboTx.DBConnectionParams.GetDateTimeNow(),
                        out errorMessage
                    );

                    //
                    // commit or rollback
                    //
                    if (BxCoreUtility.IsEmpty(errorMessage))
                    {
                        // Read transaction first, then the SBO transaction, and only when no error
                        // message was returned.
                        tx.Commit();
                        sboTx.Commit();
                    }
                    else
                    {
                        if (tx.InTransaction) tx.Rollback();
                        if (sboTx.InTransaction) sboTx.Rollback();
                    }
                }
                catch (Exception ex)
                {
                    // Any exception rolls back whichever transaction is still open before being
                    // rethrown.
                    if (tx.InTransaction) tx.Rollback();
                    if (sboTx.InTransaction) sboTx.Rollback();

                    // Rethrown with the same message and the original as InnerException.
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        #endregion

        #region Product Tree 
        /// <summary>
        /// Erzeugt für einen Artikel den das Oberbauteil für den untergeordneten Artikel bildet ProductTreeOperation
        /// aufgrund einer vorliegenden Arbeitsgangvorlage
        /// Rohstoffe und Halbfabrikate
        /// </summary>
        /// <returns></returns>
        protected virtual BxPPSDataObjectSet.ProductTreeOperationObjectList ProductTreeOperationCreateForBoMLine(
            BxPPSDALModule dal,
            BxPPSDataSet.ItemsDataTable items,
            BxPPSDataSet.ManufacturingOperationDataTable operations,
            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreesObjectRow bom,
            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTrees_LinesObjectRow bomLine
        ){
            // Builds one operation for the BoM line and also stores it on bomLine.Operation, where
            // the parameter, requirement and supplier builders read it; the returned list always
            // holds exactly this one object.
            var result = new BxPPSDataObjectSet.ProductTreeOperationObjectList();

            //------------------------------------
            // BxPPSDataSet.ProductTreeOperation row
            //------------------------------------
            bomLine.Operation = new BxPPSDataObjectSet.ProductTreeOperationObjectRow();
            // Operation Code and Name are the BoM line's BxID, the same value the other builders
            // write as ProductTreeOperationID.
            bomLine.Operation.Code = bomLine.Operation.Name = bomLine.BxID;
            // Arbeitsgang is die Zeilen-ID der Stktree
            // Stückliste von oben gesehen der einzelne Knoten

            //
            // aus dem Arbeitsgang lesen
            //
            BxPPSDataSet.ManufacturingOperationRow manuOperRow = operations.FindRowByItemCode(bomLine.ItemCodeSBO);
            // Both the operation template and the item master are looked up by the line's item
            // code, and the copies below need a row from each.
            BxPPSDataSet.ItemsRow itemsRow = items.FindItemRow(bomLine.ItemCodeSBO);

            //
            //aus dem Arbeitsgang lesen
            //
            bomLine.Operation.OperationTimeUoM = manuOperRow.OperationTimeUoM;            
            // Timing values are copied in seconds together with their unit and time base, so the
            // operation starts as a copy of the template.
            bomLine.Operation.JobTimeInSeconds = manuOperRow.JobTimeInSeconds;
            bomLine.Operation.BeforeTimeInSeconds = manuOperRow.BeforeTimeInSeconds;
            bomLine.Operation.SetupTimeInSeconds = manuOperRow.SetupTimeInSeconds;
            bomLine.Operation.SafetyTimeInSeconds = manuOperRow.SafetyTimeInSeconds;
            bomLine.Operation.TeardownTimeInSeconds = manuOperRow.TeardownTimeInSeconds;
            bomLine.Operation.AfterTimeInSeconds = manuOperRow.AfterTimeInSeconds;
            bomLine.Operation.TimeBase = manuOperRow.TimeBase;
            bomLine.Operation.OperationBreak = manuOperRow.OperationBreak;
            bomLine.Operation.IsParallelOperation = manuOperRow.IsParallelOperation;
            bomLine.Operation.MaxParallelOperations = manuOperRow.MaxParallelOperations;
            // Allocation window, parallel settings and minimum job quantity are taken from the
            // template as well.
            bomLine.Operation.AllocationWindow = manuOperRow.AllocationWindow;
            bomLine.Operation.AllocationWindowUoM = manuOperRow.AllocationWindowUoM;
            bomLine.Operation.MinJobQuantity = manuOperRow.MinJobQuantity;
            // Overlapping is switched off, yet OverlappingQuantity is preset to the template's
            // minimum job quantity; e.g. MinJobQuantity 10 gives OverlappingQuantity 10.
            bomLine.Operation.IsOverlappingOperation = false;
            bomLine.Operation.OverlappingQuantity = manuOperRow.MinJobQuantity;

            //
            //aus dem Artikelstamm lesen
            //
            bomLine.Operation.OperationCode = itemsRow.ItemCodeSBO;
            // Code, name, description and picture come from the item master, while the main
            // product is the BoM line's parent item.
            bomLine.Operation.OperationName = itemsRow.ItemNameSBO;
            bomLine.Operation.MainProductCode = bomLine.ParentItemSBO;
            bomLine.Operation.OperationDescription = itemsRow.User_TextSBO;
            bomLine.Operation.PictureName = itemsRow.PictureSBO;

            //aus der Stueckliste
            bomLine.Operation.OperationQuantity = bom.QuantitySBO;

            //
            //zufuegen und zurueck
            //
            result.Add(bomLine.Operation);

            // The caller gets the list; the same object also stays reachable through
            // bomLine.Operation.
            return result;
        }


        /// <summary>
        /// Erzeugt ueber*sich einen Arbeitsgangparameter  (ProductTreeOperationParameters...RowObject) 
        /// zum Paramterstamm (ManufacturingOperationParameters...RowObject) 
        /// </summary>
        /// <returns></returns>
        public virtual BxPPSDataSet.ProductTreeOperationParametersDataTable ProductTreeOperationParametersCreateForOperationParameters(
            BxDALInterfaces.BxDBConnectionParams session,
            BxPPSDataSet.ManufacturingOperationParametersDataTable operParTable,
            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTrees_LinesObjectRow bomLine
        ){
            // Copies every template parameter into a new product tree parameter row, each with a
            // fresh number from the session's sequence service as Code and Name, linked to the
            // operation by bomLine.BxID.
            var result = BxPPSDataSet.Me.NewProductTreeOperationParametersDataTable();

            //generate result
            foreach (BxPPSDataSet.ManufacturingOperationParametersRow manuParRow in operParTable)
            {
                BxPPSDataSet.ProductTreeOperationParametersRow productTreeOperParRow = result.NewProductTreeOperationParametersRow();

                // One sequence number per row, so n template parameters consume n numbers; an
                // empty template yields an empty table.
                productTreeOperParRow.Code = productTreeOperParRow.Name = 
                    BxPPS_BLLModulesManager.Get(session).GetSequenceService().GetNextNumber();

                // Uses the line's BxID, which equals bomLine.Operation.Code as set by
                // ProductTreeOperationCreateForBoMLine.
                productTreeOperParRow.ProductTreeOperationID = bomLine.BxID;
                productTreeOperParRow.OperationCode = manuParRow.OperationCode;
                productTreeOperParRow.DefaultValue = manuParRow.DefaultValue;
                productTreeOperParRow.IsDeleted = manuParRow.IsDeleted;
                productTreeOperParRow.MaximumValue = manuParRow.MaximumValue;
                productTreeOperParRow.MinimumValue = manuParRow.MinimumValue;
                productTreeOperParRow.Number = manuParRow.Number;
                productTreeOperParRow.ParameterName = manuParRow.ParameterName;
                productTreeOperParRow.PDCState = manuParRow.PDCState;
                productTreeOperParRow.PDCStateMandatory = manuParRow.PDCStateMandatory;
                productTreeOperParRow.QualityAssurance = manuParRow.QualityAssurance;
                productTreeOperParRow.QualityAssuranceMandatory = manuParRow.QualityAssuranceMandatory;
                productTreeOperParRow.Type = manuParRow.Type;
                productTreeOperParRow.ValidValues = manuParRow.ValidValues;

                result.AddProductTreeOperationParametersRow(productTreeOperParRow);
            }

            // The rows are also stored on the operation as a list, so bomLine.Operation must
            // already be set when this runs.
            bomLine.Operation.Parameters = BxCoreUtility.ConvertDataTableToList<BxPPSDataSet.ProductTreeOperationParametersRow>(result);

            return result;
        }

        /// <summary>
        /// Erzeugt ueber*sich einen Arbeitsgangfaehigkeitsbedarf  (ProductTreeOperationResourceRequirements...RowObject) 
        /// zum Faehigkeitsbedarfsstamm (OperationResourceRequirements...RowObject) 
        /// </summary>
        /// <returns></returns>
        public virtual BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectList ProductTreeOperationRequirementsCreateForOperationRequirements(
             BxDALInterfaces.BxDBConnectionParams session,
            BxPPSDataSet.OperationResourceRequirementsDataTable operReqTable,
            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTrees_LinesObjectRow bomLine
        ){
            // Same pattern as the parameters: each resource requirement template row becomes a new
            // object with its own sequence number, linked by bomLine.BxID.
            var result = new BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectList();

            //generate result
            foreach (BxPPSDataSet.OperationResourceRequirementsRow resReqRow in operReqTable)
            {
                BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectRow productTreeReq = new BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectRow();

                productTreeReq.Code = productTreeReq.Name =
                    BxPPS_BLLModulesManager.Get(session).GetSequenceService().GetNextNumber();

                productTreeReq.ProductTreeOperationID = bomLine.BxID;
                productTreeReq.OperationCode = resReqRow.OperationCode;
                // Resource type and feature are copied as is; setup, job and teardown each bring
                // inherit type, snap, offset and value, plus a constraint value per phase further
                // down.
                productTreeReq.ResourceType = resReqRow.ResourceType;
                productTreeReq.Feature = resReqRow.Feature;
                productTreeReq.FeatureNameTrans = resReqRow.FeatureNameTrans;
                productTreeReq.SetupTimeInheritType = resReqRow.SetupTimeInheritType;
                productTreeReq.SetupTimeSnap = resReqRow.SetupTimeSnap;
                productTreeReq.SetupTimeOffset = resReqRow.SetupTimeOffset;
                productTreeReq.SetupTimeValue = resReqRow.SetupTimeValue;
                productTreeReq.JobTimeInheritType = resReqRow.JobTimeInheritType;
                productTreeReq.JobTimeSnap = resReqRow.JobTimeSnap;
                productTreeReq.JobTimeOffset = resReqRow.JobTimeOffset;
                productTreeReq.JobTimeValue = resReqRow.JobTimeValue;
                productTreeReq.TeardownTimeInheritType = resReqRow.TeardownTimeInheritType;
                productTreeReq.TeardownTimeSnap = resReqRow.TeardownTimeSnap;
                productTreeReq.TeardownTimeOffset = resReqRow.TeardownTimeOffset;
                productTreeReq.TeardownTimeValue = resReqRow.TeardownTimeValue;
                // Preferred work center, mandatory flag and the time and constraint units are
                // copied unchanged as well.
                productTreeReq.PreferredWorkCenter = resReqRow.PreferredWorkCenter;
                productTreeReq.PreferredResourceNameTrans = resReqRow.PreferredResourceNameTrans;
                productTreeReq.IsMandatoryResource = resReqRow.IsMandatoryResource;
                productTreeReq.SetupConstraintValue = resReqRow.SetupConstraintValue;
                productTreeReq.JobConstraintValue = resReqRow.JobConstraintValue;
                productTreeReq.TeardownConstraintValue = resReqRow.TeardownConstraintValue;
                productTreeReq.TimeUoMTrans = resReqRow.TimeUoMTrans;
                productTreeReq.ConstraintUoMTrans = resReqRow.ConstraintUoMTrans;

                result.Add(productTreeReq);
            }

            //zufuegen und zurueck
            bomLine.Operation.ResourceRequirements = result;

            // The list stored on bomLine.Operation.ResourceRequirements is the same object that is
            // returned, so later changes to one show in the other.
            return result;
        }

        /// <summary>
        /// Erstellt den Product-Tree-Operation-Supplier fuer den 
        /// Hauptlieferanten, wenn verfuegbar
        /// </summary>
        /// <returns></returns>
        protected virtual BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectList ProductTreeOperationSupplierCreateDefaultIfPossible(
            BxDALInterfaces.BxDBConnectionParams session,
            BxPPSDataSet.ItemsDataTable items,
            BxPPSDataSet.BusinessPartnersDataTable businessPartners,
            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTrees_LinesObjectRow bomLine
        ){
            //
            // Daten aus Artikelstamm lesen
            //
            BxPPSDataSet.ItemsRow itemsRow = items.FindItemRow(bomLine.ItemCodeSBO);

            //
            // Sofern ein vorrangiger Lieferant zugeordnet ist,
            // diesen dem Arbeitsgang zuordnen
            //
            var result = new BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectList();
            // Only items with a main supplier get a supplier entry; otherwise an empty list is
            // stored and returned.
            if (!BxCoreUtility.IsEmpty(itemsRow.MainsupplierSBO))
            {
                //die onto ob es den gibt auch im BP...
                BxPPSDataSet.BusinessPartnersRow bpRow = businessPartners.FindRowByCardCode(itemsRow.MainsupplierSBO);
                // The main supplier must exist among the given business partners, otherwise an
                // exception with the localized message aborts the build.
                if (bpRow == null) throw new Exception(L.NoSupplierFoundForCodeFormat(itemsRow.MainsupplierSBO));

                result = new BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectList();
                BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectRow productTreeSupp = new BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectRow();

                // One sequence number is drawn for the single supplier row.
                productTreeSupp.Code = productTreeSupp.Name =
                    BxPPS_BLLModulesManager.Get(session).GetSequenceService().GetNextNumber();

                // Linked by bomLine.Operation.Code, which matches the BxID used by the other
                // builders.
                productTreeSupp.ProductTreeOperationID = bomLine.Operation.Code;
                productTreeSupp.OperationCode = itemsRow.ItemCodeSBO;
                // Planned quantity starts at zero, and the supplier name comes from the business
                // partner row.
                productTreeSupp.PlannedQuantity = 0.0m;
                productTreeSupp.SupplierCode = itemsRow.MainsupplierSBO;
                productTreeSupp.SupplierNameTrans = bpRow.CardNameSBO;

                result.Add(productTreeSupp);
            }

            // Suppliers is replaced in both cases, with either one entry or an empty list.
            bomLine.Operation.Suppliers = result;

            return result;
        }

	#endregion

        #region Configuration
        public void SetBXConfigValue(BxDALInterfaces.BxIDALTransaction tx, string key, string val)
        {
            // Builds an UPDATE of the configuration table's value column for the row whose code
            // equals key, with the value passed through ToSQLString and the key through ClauseEQ.
            // A key without a row is not created; the statement simply updates nothing.
            string sql = "UPDATE "
                + BxCoreUtility.QDBTableName(TxDataSet.Me.Configuration)
                + " SET " + BxCoreUtility.QDBColumnName(TxDataSet.Me.Configuration.ValueColumn)
                + " = " + BxCoreUtility.ToSQLString(val)
                + " WHERE " + BxCoreUtility.ClauseEQ(TxDataSet.Me.Configuration.CodeColumn, key);

            // The recordset is opened only to run the statement and is disposed right away.
            using (BxDALInterfaces.TxISQLRecordset record = tx.GetRecordset(sql))
            {
                // do nothing else
            }
        }

        public void SetBXConfigValue(BxDALInterfaces.BxDBConnectionParams session, string key, string val)
        {
            // Opens its own DAL module and writable ADO.NET transaction, commits after the update,
            // and on failure rolls back and rethrows with the original as inner exception.
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxDALInterfaces.BxIADONETTransaction tx = StartADONETTransaction(dal, session))
            {
                try
                {
                    SetBXConfigValue(tx, key, val);

                    tx.Commit();
                }
                catch (Exception ex)
                {
                    tx.Rollback();

                    throw new Exception(ex.Message, ex);
                }
            }
        }

        public string GetBXConfigValue(BxDALInterfaces.BxIDALTransaction tx, string key)
        {            
            // Selects the value column of the row whose code equals key.
            string sql = "SELECT " + BxCoreUtility.QDBColumnName(TxDataSet.Me.Configuration.ValueColumn)
                + " FROM " + BxCoreUtility.QDBTableName(TxDataSet.Me.Configuration)
                + " WHERE " + BxCoreUtility.ClauseEQ(TxDataSet.Me.Configuration.CodeColumn, key);

            string result = null;

            using (BxDALInterfaces.TxISQLRecordset record = tx.GetRecordset(sql))
            {
                // Without a matching row the result stays null, which the typed getters below
                // treat as absent.
                if (!record.EoF)
                {
                    // If several rows match, only the first one read is used.
                    result = record.GetFieldString(BxCoreUtility.DBColumnName(TxDataSet.Me.Configuration.ValueColumn));
                }
            }

            return result;
        }

        public string GetBXConfigValue(BxDALInterfaces.BxDBConnectionParams session, string key)
        {
            // Read-only transaction; the lookup goes through the DAL module's GetBXConfigValue,
            // not the transaction overload in this class.
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxDALInterfaces.BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    string result = dal.GetBXConfigValue(tx, key);

                    // Commit is reached only on success, and the value is returned after it.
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

        public int GetBXConfigValueInt(BxDALInterfaces.BxDBConnectionParams session, string key, int defaultValue)
        {
            string val = GetBXConfigValue(session, key);
            // The default applies only when the key has no row; e.g. GetBXConfigValueInt(session,
            // key, 5) for a missing key returns 5, while any stored value goes to IntParse.
            if (val == null) return defaultValue;
            return BxCoreUtility.IntParse(val);
        }

        public bool GetBXConfigValueBool(BxDALInterfaces.BxDBConnectionParams session, string key, bool defaultValue)
        {
            string val = GetBXConfigValue(session, key);
            // Same rule for booleans: missing key gives the default, otherwise BoolParse decides.
            if (val == null) return defaultValue;
            return BxCoreUtility.BoolParse(val);
        }

        public decimal GetBXConfigValueDecimal(BxDALInterfaces.BxDBConnectionParams session, string key, decimal defaultValue)
        {
            string val = GetBXConfigValue(session, key);
            // Same rule for decimals, parsed by DecimalParse.
            if (val == null) return defaultValue;
            return BxCoreUtility.DecimalParse(val);
        }
        #endregion

        #region SBO DocumentSeries
        /// <summary>
        /// Resolves a numbering series from a config key holding a series name. An unset or empty
        /// config gives 0, while a set name is looked up in NNM1 for the object type and must exist
        /// there.
        /// </summary>
        private int GetDocumentNumberingSeriesFromConfig(BxIDALTransaction tx, string key, BoObjectTypes objType)
        {
            //Config-Eintrag vorhanden?
            string documentSeriesName = GetBXConfigValue(tx, key);
            // 0 is what the posting calls receive when no series is configured.
            if (BxCoreUtility.IsEmpty(documentSeriesName)) return 0;
            
            //SeriesName aus NNM1 holen
            int result = GetDocumentNumberingSeriesByName(tx, documentSeriesName, objType);
            return result;
        }

        private int GetDocumentNumberingSeriesByName(BxIDALTransaction tx, string seriesName, BoObjectTypes objType)
        {
            // The object type enum's numeric value as text is what the NNM1 ObjectCode column is
            // compared with.
            string boObjectCode = ((int) objType).ToString();
            
            //Series ermitteln
            string sql = "SELECT Series FROM NNM1 WHERE ObjectCode = " + BxCoreUtility.ToSQLString(boObjectCode)
                + " AND SeriesName = " + BxCoreUtility.ToSQLString(seriesName);
            
            int result = 0;
            using (TxISQLRecordset record = tx.GetRecordset(sql))
            {
                if (!record.EoF)
                {
                    // The first matching row supplies the series number.
                    result = record.GetFieldInt("Series");
                }
                else
                {
                    // A configured name that NNM1 lacks for this object type is an error, not a
                    // fallback to 0.
                    throw new Exception("Cannot get DocumentSeries from config and NNM1, configured SeriesName="
                        + seriesName + " ObjType=" + boObjectCode);
                }
            }
            
            return result;
        }

        /// <summary>
        /// Runs the name lookup in its own writable transaction; an unknown name surfaces as the
        /// wrapped exception after rollback.
        /// </summary>
        public int GetDocumentNumberingSeriesByName(BxDBConnectionParams session, string seriesName, SAPbobsCOM.BoObjectTypes objType)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxDALInterfaces.BxIADONETTransaction tx = this.StartADONETTransaction(dal, session))
            {
                try
                {
                    int result = GetDocumentNumberingSeriesByName(tx, seriesName, objType);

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
        /// Liefert alle nicht gesperrten Document-Series für einen Belegtypen fürs SBO.
        /// </summary>
        public BxDictionary<int, Tuple<string, int, bool, string, string, int>> GetDocumentNumberingSeriesWithNextValueByTypeUnlocked(
            BxDBConnectionParams session,
            SAPbobsCOM.BoObjectTypes objType
        ){
            // Wraps the _inTX query in its own transaction, committing on success and rolling back
            // before rethrowing.
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxDALInterfaces.BxIADONETTransaction tx = StartADONETTransaction(dal, session))
            {
                try
                {
                    BxDictionary<int, Tuple<string, int, bool, string, string, int>> result = GetDocumentNumberingSeriesWithNextValueByTypeUnlocked_inTX(tx, objType);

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
        /// Liefert alle nicht gesperrten Document-Series für einen Belegtypen fürs SBO.
        /// </summary>
        public BxDictionary<int, Tuple<string, int, bool, string, string, int>> GetDocumentNumberingSeriesWithNextValueByTypeUnlocked_inTX(
            BxDALInterfaces.BxIDALTransaction tx,
            SAPbobsCOM.BoObjectTypes objType
        ) {
            string boObjectCode = ((int)objType).ToString();

            string sql = "SELECT Series, SeriesName, NextNumber, IsManual, BeginStr, EndStr, NumSize FROM NNM1 WHERE ";
            if (objType == BoObjectTypes.oItems) sql += " SeriesType = " + BxCoreUtility.ToSQLString("I");
            else sql += " ObjectCode = " + BxCoreUtility.ToSQLString(boObjectCode);
            // Locked series are excluded.
            sql += " AND Locked = " + BxCoreUtility.BoolToSQLString(false);

            // Manual series are read first, then the rest by series number.
            sql += " ORDER BY IsManual DESC, Series";

            BxDictionary<int, Tuple<string, int, bool, string, string, int>> result
                = new BxDictionary<int, Tuple<string, int, bool, string, string, int>>();

            using (BxDALInterfaces.TxISQLRecordset record = tx.GetRecordset(sql))
            {
                while (!record.EoF)
                {
                    // Keyed by Series; the tuple holds SeriesName, NextNumber, IsManual, BeginStr,
                    // EndStr and NumSize in that order.
                    result.Add(record.GetFieldInt("Series"), new Tuple<string,int,bool,string,string,int>(
                        record.GetFieldString("SeriesName"),
                        record.GetFieldInt("NextNumber"),
                        record.GetFieldBool("IsManual"),
                        record.GetFieldString("BeginStr"),
                        record.GetFieldString("EndStr"),
                        record.GetFieldInt("NumSize")
                    ));
                    // Advancing the cursor is what ends the loop at EoF.
                    record.MoveNext();
                }
            }

            return result;
        }

        
        #endregion

        #region SBO DocumentSeries
        protected int GetDocumentNumberingSeries_GoodsIssue(BxIDALTransaction tx)
        {
            // Goods issue series from config key BXPPS002 with DOCTYPE_GoodsIssue cast to the
            // object type; used when reversing goods receipts.
            return GetDocumentNumberingSeriesFromConfig(tx, "BXPPS002", (SAPbobsCOM.BoObjectTypes)DOCTYPE_GoodsIssue);
        }

        protected int GetDocumentNumberingSeries_GoodsReceipt(BxIDALTransaction tx)
        {
            // Goods receipt series from config key BXPPS005; used when reversing goods issues.
            return GetDocumentNumberingSeriesFromConfig(tx, "BXPPS005", SAPbobsCOM.BoObjectTypes.oInventoryGenEntry);
        }
        
        protected int GetDocumentNumberingSeries_IssueForProduction(BxIDALTransaction tx)
        {
            // Same object type as BXPPS002 but its own key BXPPS004, so production issues can use
            // a different series.
            return GetDocumentNumberingSeriesFromConfig(tx, "BXPPS004", (SAPbobsCOM.BoObjectTypes)DOCTYPE_GoodsIssue);
        }

        protected int GetDocumentNumberingSeries_ReceiptFromProduction(BxIDALTransaction tx)
        {
            // Receipt-from-production series from key BXPPS003 on the goods receipt object type.
            return GetDocumentNumberingSeriesFromConfig(tx, "BXPPS003", SAPbobsCOM.BoObjectTypes.oInventoryGenEntry);
        }
        #endregion
    }
}
