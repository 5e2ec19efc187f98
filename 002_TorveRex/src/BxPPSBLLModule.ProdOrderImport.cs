/*
 * Validates CSV rows for manufacturing operations and imports production orders from a CSV file
 * into the SAP Business One DI API, one order per transaction. ProdOrderImporter parses the file,
 * then passes each parsed order to ProdOrderAddSinglePOFromCSV, which opens its own DAL module and
 * transaction. It loads the referenced items, validates the order and calls
 * ProdOrderAddSinglePOFromCSV_Pr to build and add the document. The transaction is then rolled
 * back in validation-only mode or committed otherwise. Results go into the success, content-error
 * and format-error lists held in the ImporterParameters object, and the logged summary reports
 * their counts.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualBasic.FileIO;
using BxDALforADONET;
using BxDALforSBODIAPI;
using BxLibCore;
using BxPPS_DAL;
using TorveRex;
using BxPPSDALModules;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using BxPPSLocalization;

namespace TorveRex
{
	public partial class BxPPSBLLModule : BxDALInterfaces.BxBLLModule
	{
        /// <summary>
        /// Checks one CSV manufacturing operation row against every rule rather than stopping at
        /// the first failure, so one call can add several errors for the same CSV line. Each failed
        /// rule clears retVal and adds an entry with the row's line number and operation code to
        /// errorList.
        /// </summary>
        protected bool CsvValidateManOp(BxPPSDALModule dal, BxDALInterfaces.BxISBODITransaction tx, CSVManOperation csvManop, bool isOverriding, List<ImportResultItem> errorList)
        {
            bool retVal = true;
            // In overriding mode, an operation code that already exists in the database is not
            // reported as an error.
            if (!isOverriding)
            {
                // check if the Manufacturing operation IDs are unique
                BxPPSDataSet.ManufacturingOperationRow row = ManufacturingOperationGetByItemCode(tx.DBConnectionParams, csvManop.OperationCode);
                // A non-null row means an operation with this code is already stored, so the
                // import would create a duplicate.
                if (row != null)
                {
                    retVal = false;
                    ImporterUtility.AddResultToList(errorList, 'C', csvManop.CsvLineNumber, csvManop.OperationCode, L.ManOpImporterAlreadyExists);
                }
            }
            // JobTime is mandatory
            if (BxCoreUtility.IsEmpty(csvManop.JobTime))
            {
                retVal = false;
                ImporterUtility.AddResultToList(errorList, 'C', csvManop.CsvLineNumber, csvManop.OperationCode, L.ManOpImporterJobTimeMissing);
            }
            // Its value should be greater than 0 though!
            else
            {
                // Zero is rejected as well as negative values, so 0.0 gives the "must be greater
                // than 0" error and not the "missing" error.
                if (csvManop.JobTime <= 0.0m)
                {
                    retVal = false;
                    ImporterUtility.AddResultToList(errorList, 'C', csvManop.CsvLineNumber, csvManop.OperationCode, L.JobTimeMustBeGreaterThan0);
                }
            }
            // OperationBreak should never be empty or converted to 'None' value, as it is mandatory field for this entity
            if (!BxCoreUtility.IsEmpty(csvManop.OperationBreak))
            {
                // An empty OperationBreak skips this whole block; only an explicit NONE value is
                // reported here.
                if (csvManop.OperationBreak == BxPPSDataSet.VVOperationBreakType.ToInt(BxPPSDataSet.VVOperationBreakTypeEnum.NONE))
                {
                    retVal = false;
                    ImporterUtility.AddResultToList(errorList, 'C', csvManop.CsvLineNumber, csvManop.OperationCode, L.OperationBreakTypeMustBeSet);
                }
                //Checking whether the OperationBreak does not equal to - NonStop,SemiStop,Sigma as these are to be used only when Enable Parallel Allocation is not chosen.
                if (!BxCoreUtility.IsEmpty(csvManop.IsParallelOperation) && !BxCoreUtility.IsEmpty(csvManop.OperationBreak)
                    && csvManop.IsParallelOperation == true && (csvManop.OperationBreak == BxPPSDataSet.VVOperationBreakType.ToInt(BxPPSDataSet.VVOperationBreakTypeEnum.NONSTOP)
                    || csvManop.OperationBreak == BxPPSDataSet.VVOperationBreakType.ToInt(BxPPSDataSet.VVOperationBreakTypeEnum.SEMISTOP) || csvManop.OperationBreak == BxPPSDataSet.VVOperationBreakType.ToInt(BxPPSDataSet.VVOperationBreakTypeEnum.SIGMA)))
                {
                    // Reached only when the row is flagged as a parallel operation and its break
                    // type is NONSTOP, SEMISTOP or SIGMA; any other break type passes with
                    // parallel allocation.
                    retVal = false;
                    ImporterUtility.AddResultToList(errorList, 'C', csvManop.CsvLineNumber, csvManop.OperationCode, L.ThisKindOfOperationBreakTypeIsNotAllowedIfParallelAllocationIsEnabled);
                }
            }
            // A mandatory work center needs a preferred work center; if IsMandatoryWorkCenter is
            // false or empty, an empty PreferredWorkCenter is accepted.
            if (csvManop.IsMandatoryWorkCenter != null && !BxCoreUtility.IsEmpty(csvManop.IsMandatoryWorkCenter) && csvManop.IsMandatoryWorkCenter == true
                && BxCoreUtility.IsEmpty(csvManop.PreferredWorkCenter))
            {
                retVal = false;
                ImporterUtility.AddResultToList(errorList, 'C', csvManop.CsvLineNumber, csvManop.OperationCode, L.WorkCenterIsMandatoryButEmptyForOperationFormat(csvManop.OperationCode));
            }
            // Check for OperationTimeUoM
            if (!BxCoreUtility.IsEmpty(csvManop.OperationTimeUoM))
            {
                // The unit is valid only if a TimeUnits row exists under that key; an empty unit
                // is not looked up.
                BxPPSDataSet.TimeUnitsRow timeUnitRow = TimeUnitsGetByKey(tx.DBConnectionParams, csvManop.OperationTimeUoM);
                if (timeUnitRow == null)
                {
                    retVal = false;
                    ImporterUtility.AddResultToList(errorList, 'C', csvManop.CsvLineNumber, csvManop.OperationCode, L.BoMImporterInvalidFormat(L.OperationTimeUOM, csvManop.OperationTimeUoM));
                }
            }
            if (!BxCoreUtility.IsEmpty(csvManop.AllocationWindowUoM))
            {
                // The allocation window unit is checked against the same TimeUnits table as the
                // operation time unit.
                BxPPSDataSet.TimeUnitsRow timeUnitRow = TimeUnitsGetByKey(tx.DBConnectionParams, csvManop.AllocationWindowUoM);
                if (timeUnitRow == null)
                {
                    retVal = false;
                    ImporterUtility.AddResultToList(errorList, 'C', csvManop.CsvLineNumber, csvManop.OperationCode, L.BoMImporterInvalidFormat(L.OperationTimeUOM, csvManop.AllocationWindowUoM));
                }
            }
            // The call is placed before "&& retVal" so that short-circuit evaluation never skips
            // it: it runs, and reports its own errors, even when earlier checks already failed.
            retVal = IsWorkCenterAndFeatureValid(dal, tx, csvManop, errorList) && retVal; // must be called FIRST!!!
            return retVal;
        }
        
        //---------------------
        // PO CSV import
        //

        /// <summary>
        /// Imports the Production Orders from the Production order's CSV. 
        /// Parameters are added via prodOrderParams.
        /// </summary>
        public void ProdOrderImporter(ImporterParameters prodOrderParams)
        {
            //To relay parameters to concurrent process is not intended.
            //We will read the file locally.
            List<CSVProdOrder> csvProdOrderEntities = new List<CSVProdOrder>();
            // Parsing happens before the try block, so format errors from the parser go into
            // formatErrorList and only the entities it returns are imported.
            CSVProdOrderParser parser = new CSVProdOrderParser();
            // Logs the file name, delimiter and comment token so the log shows how the file was
            // read.
            BxCoreUtility.LogWarning(string.Format("*** {0}{1}{2}{3}{4}{5}{6}", @"Processing production order CSV begins ", prodOrderParams.fileName, @" delimiter: '",
                prodOrderParams.delimiter, @"' comment: '", prodOrderParams.commentToken, @"'"));
            // The parser expects the comment token as an array of line tokens, so the single token
            // is wrapped.
            string[] lineTokens = {prodOrderParams.commentToken};
            csvProdOrderEntities = parser.ProcessProdOrderCSVFile(prodOrderParams.formatErrorList, prodOrderParams.fileName, prodOrderParams.delimiter, lineTokens, prodOrderParams.statusDisplay);
            try
            {
                // Every exception from a single order is caught inside the loop, so one failing
                // order doesn't stop the rest of the file.
                BxCoreUtility.LogWarning(string.Format("*** {0}{1}{2}", @"Adding Production orders (", BxCoreUtility.LongToString(csvProdOrderEntities.Count), @") begins"));
                // Total steps are Count + 1; with 3 orders the status display is started with 4
                // steps.
                prodOrderParams.statusDisplay(BxPPSBLLModule.BxPPSStatusDisplayMessageType.Start, L.ImporterStartPhase2Format(L.ProductionOrder), csvProdOrderEntities.Count + 1);
                int pNum = 1;
                foreach (CSVProdOrder csvProdOrder in csvProdOrderEntities)
                {
                    try
                    {
                        // pNum is incremented after its value is used, so the first update reads
                        // "1 of N" and the last "N of N".
                        prodOrderParams.statusDisplay(BxPPSBLLModule.BxPPSStatusDisplayMessageType.Status, L.ImporterPhase2StatusUpdateFormat(L.ProductionOrder, pNum++, csvProdOrderEntities.Count), 1);
                        // A false result means validation failed; its errors are already in
                        // contentErrorList and no success entry is added.
                        if (ProdOrderAddSinglePOFromCSV(prodOrderParams, csvProdOrder))
                        {
                            // DocEntry and DocNumber were written into csvProdOrder while the
                            // order was added. In validation-only mode they refer to a document
                            // whose transaction was rolled back.
                            ImportResultItem tmpImportItem = new ImportResultItem(csvProdOrder.ProdOrderHeader.CsvLineNumber, csvProdOrder.ProdOrderHeader.ProdNo, csvProdOrder.DocEntry, csvProdOrder.DocNumber, "", "");
                            ImporterUtility.AddResultToList(prodOrderParams.successList, 'O',tmpImportItem);
                        }
                    }
                    catch (Exception x)
                    {
                        // Messages of the exception chain are joined in order, for example "outer,
                        // inner".
                        string excMessages = x.Message;
                        //For troubleshooting
                        string excStackTrace = x.StackTrace;

                        // Walks to the innermost exception. ProdOrderAddSinglePOFromCSV wraps
                        // failures in a new Exception, so the real cause is usually at least one
                        // level down.
                        while (x.InnerException != null)
                        {
                            x = x.InnerException;

                            excMessages += ", " + x.Message;

                            excStackTrace += ", STACKIN=" + x.StackTrace;
                        }
                        // Unexpected exception is recorded appropriately when it is thrown out.
                        ImporterUtility.AddResultToList(prodOrderParams.contentErrorList, 'C', csvProdOrder.ProdOrderHeader.CsvLineNumber, csvProdOrder.ProdOrderHeader.ProdNo, "Exception in processing: " + x.Message);
                    }
                }
            }
            finally
            {
                // Runs even if an exception escapes the loop, so the status display is always
                // given its Stop message.
                prodOrderParams.statusDisplay(BxPPSStatusDisplayMessageType.Stop, null, 0);
            }
            // The summary counts every entry in the three lists, including entries added before
            // this call if the lists were passed in non-empty.
            BxCoreUtility.LogWarning(string.Format("{0}{1}{2}{3}{4}{5}", "\n*** Import has been finished\nSuccess: ",
                BxCoreUtility.LongToString(prodOrderParams.successList.Count),
                "\nContent error: ",
                BxCoreUtility.LongToString(prodOrderParams.contentErrorList.Count),
                "\nFormat error: ",
                BxCoreUtility.LongToString(prodOrderParams.formatErrorList.Count)));
        }

        /// <summary>
        /// Returns true when the order passed validation and was added; returns false when
        /// validation failed. Each call uses its own DAL module and transaction, so orders are
        /// committed or rolled back independently of one another.
        /// </summary>
        public virtual bool ProdOrderAddSinglePOFromCSV(ImporterParameters prodOrderImportParam, CSVProdOrder csvProdOrder)
        {
            // Get the DBConnectionParams with which the BLL object has been created.
            BxDALInterfaces.BxDBConnectionParams dbcp = prodOrderImportParam.connectionParameters;

            // DAL can be created
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(dbcp).GetDALModule())
            {
                // Transaction is expected to be both used for BoDI and ADONET
                using (BxDALInterfaces.BxISBODITransaction tx = StartSBODITransaction(dal, dbcp, false))
                {
                    // Stays true unless validation fails; exceptions leave the method and are
                    // never turned into false.
                    bool retVal = true;
                    try
                    {
                        // The cache lists the header product code and the item codes of the
                        // order's lines, so items can be loaded with one query.
                        List<string> itemCodesCache = ImporterUtility.createItemCodesCacheFromCSV(csvProdOrder.ProdOrderHeader.ProdNo, csvProdOrder.ProdOrderLines);
                        // The items are read inside the transaction and shared by validation and
                        // line creation (icon path lookup), so both work from the same item data.
                        BxPPSDataSet.ItemsDataTable itemsCache = ItemsQueryByItemCodes_InTX(tx, itemCodesCache);

                        // Validation errors go into contentErrorList, which is passed in directly.
                        if (CsvValidateCsvProdOrder(dal, tx, csvProdOrder, itemsCache, itemCodesCache, prodOrderImportParam.contentErrorList))
                        {
                            ProdOrderAddSinglePOFromCSV_Pr(dal, tx, csvProdOrder, itemsCache, itemCodesCache, prodOrderImportParam.contentErrorList);
                            // In validation-only mode the order is fully built and added, then
                            // rolled back, so DI API errors raised by Add are still reported while
                            // nothing stays in the database.
                            if (prodOrderImportParam.isOnlyValidation)
                            {
                                tx.Rollback();
                            }
                            else
                            {
                                tx.Commit();
                            }
                        }
                        else
                        {
                            // The document is never built when validation fails, and the
                            // transaction is rolled back.
                            retVal = false;
                            tx.Rollback();
                        };
                    }
                    catch (Exception x)
                    {
                        tx.Rollback();
                        // The original exception is kept as InnerException, which
                        // ProdOrderImporter unwraps to report the root message.
                        throw new Exception(x.Message, x);
                    }

                    return retVal;
                }
            }
        }

        /// <summary>
        /// Builds a special production order through the DI API from the CSV header and lines, adds
        /// it inside tx, then re-reads it and updates routing data for its item lines. On success
        /// the new DocEntry and DocNumber are written back into csvProdOrder. Any DI API error is
        /// thrown as an exception.
        /// </summary>
        protected virtual void ProdOrderAddSinglePOFromCSV_Pr(BxPPSDALModule dal, BxDALInterfaces.BxISBODITransaction tx, 
                                                                CSVProdOrder csvProdOrder, BxPPSDataSet.ItemsDataTable itemsCache, List<string> itemCodesCache,
                                                                List<ImportResultItem> errorList)
        {
            // The trace object is created here and not used again in this method.
            BxDebugValueTrace trace = new BxDebugValueTrace();

            // Kept null until the object is obtained, so the finally block only releases an object
            // that exists.
            SAPbobsCOM.ProductionOrders prodOrder = null;
            try
            {
                // Create a new production order
                prodOrder = tx.Company.GetBusinessObject(SAPbobsCOM.BoObjectTypes.oProductionOrders) as SAPbobsCOM.ProductionOrders;

                // Set the header fields
                prodOrder.ProductionOrderType = SAPbobsCOM.BoProductionOrderTypeEnum.bopotSpecial;

                // The header item is the product being made; its code is also in itemCodesCache
                // and was validated.
                prodOrder.ItemNo = csvProdOrder.ProdOrderHeader.ProdNo;

                prodOrder.PlannedQuantity = csvProdOrder.ProdOrderHeader.PlannedQty;
                prodOrder.Warehouse = csvProdOrder.ProdOrderHeader.Warehouse;
                prodOrder.Series = csvProdOrder.ProdOrderHeader.ItemSeries;
                prodOrder.DueDate = csvProdOrder.ProdOrderHeader.DueDate;
                prodOrder.CustomerCode = csvProdOrder.ProdOrderHeader.Customer;
                prodOrder.DistributionRule = csvProdOrder.ProdOrderHeader.DistrRule;
                prodOrder.Project = csvProdOrder.ProdOrderHeader.Project;
                // The sales order value from the CSV becomes the document's origin entry.
                prodOrder.ProductionOrderOriginEntry = csvProdOrder.ProdOrderHeader.SalesOrder;

                // User-defined fields are looked up by the database column name derived from the
                // dataset column, so the dataset and the database field names must match.
                prodOrder.UserFields.Fields.Item(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders.AllocationStrategyColumn)).Value = csvProdOrder.ProdOrderHeader.AllocationStrategy;
                prodOrder.UserFields.Fields.Item(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders.DueTimeColumn)).Value = csvProdOrder.ProdOrderHeader.DueTime;
                prodOrder.UserFields.Fields.Item(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders.MilestoneTypeColumn)).Value = csvProdOrder.ProdOrderHeader.MileStoneType;
                prodOrder.UserFields.Fields.Item(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders.OperationGranularityColumn)).Value = csvProdOrder.ProdOrderHeader.OperationGranuality;
                prodOrder.UserFields.Fields.Item(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders.RejectedWarehouseColumn)).Value = csvProdOrder.ProdOrderHeader.RejectedWarehouse;
                prodOrder.UserFields.Fields.Item(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders.IsAutoRollColumn)).Value = csvProdOrder.ProdOrderHeader.IsAutoRoll;
                prodOrder.UserFields.Fields.Item(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders.ForceReallocationColumn)).Value = csvProdOrder.ProdOrderHeader.isForceReallocation;
                // Each order gets a new number from the sequence service as its BxID; each item
                // line below gets one as well.
                prodOrder.UserFields.Fields.Item(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders.BxIDColumn)).Value = BxPPS_DALModulesManager.Get(tx.DBConnectionParams).GetSequenceService().GetNextNumber();
                // The order's base quantity is set to 1.
                prodOrder.UserFields.Fields.Item(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders.BaseQuantityColumn)).Value = 1;
                // The line collection is filled in the same order as csvProdOrder.ProdOrderLines.
                prodOrder.UserFields.Fields.Item(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders.CustomCodeColumn)).Value = csvProdOrder.ProdOrderHeader.CustomCode;
                // Set the line fields
                // Supposing the ProdOrderLines keys are unique
                Dictionary<string, CSVProdOrderItemLine> itemLineIds = new Dictionary<string, CSVProdOrderItemLine>();

                // Stays null during the first iteration; Add is only called on it from the second
                // line onward, after it has been assigned.
                SAPbobsCOM.ProductionOrders_Lines prodOrder_Lines = null;

                // In the DI API the lines collection already holds one empty line, so the first
                // CSV line fills it and each later line first calls Add to append and select a new
                // one.
                bool isFirstLine = true;
                foreach (CSVGeneralLine c in csvProdOrder.ProdOrderLines)
                {
                    // According to SAP documentation the Add of the first line should not be used.
                    if (isFirstLine)
                    {
                        isFirstLine = false;
                    }
                    else
                    {
                        // Add appends a new line and makes it the current one, so the field
                        // assignments below write to it.
                        prodOrder_Lines.Add();
                    }
                    // Lines refers to the current line of the order. Re-reading it on every pass
                    // keeps prodOrder_Lines set for the next iteration's Add.
                    prodOrder_Lines = prodOrder.Lines;
                    switch (c.LineType)
                    {
                        // 'I' is an item line: it gets the most fields and is the only line type
                        // registered for the routing update.
                        case 'I':
                            // Set the header fields
                            CSVProdOrderItemLine d = (CSVProdOrderItemLine)c;

                            prodOrder_Lines.ItemType = SAPbobsCOM.ProductionItemType.pit_Item;
                            prodOrder_Lines.UserFields.Fields.Item(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.RowTypeColumn)).Value = d.RowType;

                            // The icon path is worked out from the CSV line and the cached item
                            // rows, which avoids a further database query.
                            string imagePath = ImporterUtility.SetIconPath(tx, d, itemsCache, decimal.Zero, false, this);
                            prodOrder_Lines.UserFields.Fields.Item(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.RowImageColumn)).Value = imagePath;
                            prodOrder_Lines.ItemNo = d.ItemCode;
                            prodOrder_Lines.BaseQuantity = d.Quantity;
                            prodOrder_Lines.UserFields.Fields.Item(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.RowTypeColumn)).Value = d.RowType;
                            prodOrder_Lines.Warehouse = d.Warehouse;
                            prodOrder_Lines.DistributionRule = d.DistrRule;
                            prodOrder_Lines.WipAccount = d.WIPAccount;
                            prodOrder_Lines.UserFields.Fields.Item(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.ConsignationSizeColumn)).Value = d.ConsigSize;
                            prodOrder_Lines.UserFields.Fields.Item(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.DrawingPosNumberColumn)).Value = d.DrawingPosNumber;
                            prodOrder_Lines.UserFields.Fields.Item(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.DueDateColumn)).Value = d.DueDate;
                            prodOrder_Lines.UserFields.Fields.Item(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.DueTimeColumn)).Value = d.DueTime;
                            prodOrder_Lines.UserFields.Fields.Item(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.ManualPlanningColumn)).Value = d.IsManualPlanning;
                            // The CSV issue method is mapped to the DI API issue type enumeration;
                            // resource lines use the same mapping.
                            prodOrder_Lines.ProductionOrderIssueType = ImporterUtility.GetBobsCOMIssueMethod(d.IssueMethod);
                            prodOrder_Lines.UserFields.Fields.Item(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.MilestoneTypeColumn)).Value = d.MilestoneType;
                            prodOrder_Lines.UserFields.Fields.Item(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.ProfitCenterColumn)).Value = d.ProfitCenter;
                            prodOrder_Lines.UserFields.Fields.Item(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.RejectedWarehouseColumn)).Value = d.RejectedWarehouse;
                            prodOrder_Lines.UserFields.Fields.Item(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.CommentColumn)).Value = d.Comment;
                            // The generated line BxID serves both as the line's user field value
                            // and as the key that links the DI API line back to its CSV line.
                            string productionOrderLineBxID = BxPPS_DALModulesManager.Get(tx.DBConnectionParams).GetSequenceService().GetNextNumber();
                            prodOrder_Lines.UserFields.Fields.Item(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn)).Value = productionOrderLineBxID;

                            // Dictionary.Add throws on a repeated key, which would abort this
                            // order; the keys come from the sequence service.
                            itemLineIds.Add(productionOrderLineBxID, d);
                            break;

                        // Text lines only carry text and get no BxID, so they are not part of the
                        // routing update.
                        case 'T':
                            CSVTextLine e = (CSVTextLine)c;
                            prodOrder_Lines.ItemType = SAPbobsCOM.ProductionItemType.pit_Text;
                            prodOrder_Lines.LineText = e.Text;

                            break;

                        // Resource lines set quantity, warehouse, issue type, comment,
                        // distribution rule and WIP account, but no BxID, so they are not passed
                        // to the routing update.
                        case 'R':
                            CSVResourceLine r = (CSVResourceLine)c;
                            prodOrder_Lines.ItemType = SAPbobsCOM.ProductionItemType.pit_Resource;
                            prodOrder_Lines.ItemNo = r.ResourceCode;
                            prodOrder_Lines.BaseQuantity = r.Quantity;
                            prodOrder_Lines.Warehouse = r.Warehouse;
                            prodOrder_Lines.ProductionOrderIssueType = ImporterUtility.GetBobsCOMIssueMethod(r.IssueMethod);
                            prodOrder_Lines.UserFields.Fields.Item(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.CommentColumn)).Value = r.Comment;
                            prodOrder_Lines.DistributionRule = r.DistrRule;
                            prodOrder_Lines.WipAccount = r.WIPAccount;
                            break;
                    }
                }

                // Add the ProdOrder to the DB (basic fields and Lines)
                int addRetVal = prodOrder.Add();
                // The DI API returns 0 on success; any other value leads to reading the company's
                // last error code and message.
                if (addRetVal != 0)
                {
                    int sboErrCode;
                    string sboMesg;
                    tx.Company.GetLastError(out sboErrCode, out sboMesg);
                    // The thrown message is what finally appears in the content error list for
                    // this order's CSV line, after ProdOrderAddSinglePOFromCSV rolls back.
                    throw new Exception("Error code: " + BxCoreUtility.IntToString(sboErrCode) + "- error message: " + sboMesg);
                }

                // GetNewObjectKey returns the key of the document just added, as a string; it is
                // parsed to an int for the re-read below.
                csvProdOrder.DocEntry = tx.Company.GetNewObjectKey();

                // The order is re-read inside the same transaction, because the document number is
                // assigned by the system and is not set by this code.
                BxPPSDataObjectSet.ProductionOrdersObjectRow prodOrderRow = ProdOrderGetByDocEntryInner(dal, tx, BxCoreUtility.IntParse(csvProdOrder.DocEntry));
                if (prodOrderRow == null)
                {
                    int sboErrCode;
                    string sboMesg;
                    tx.Company.GetLastError(out sboErrCode, out sboMesg);
                    throw new Exception("It shouldn't be happened. Production order can't be re-read. Error code: " + BxCoreUtility.IntToString(sboErrCode) + "- error message: " + sboMesg);
                }
                // DocumentNumberSBO is copied so ProdOrderImporter can report it in the success
                // list.
                csvProdOrder.DocNumber = prodOrderRow.DocumentNumberSBO;

                // and the Routing information
                CsvUpdateProdOrderLinesForManufacturing(dal, tx, csvProdOrder.DocEntry, itemLineIds, prodOrderRow);
            }
            finally
            {
                // The COM object is released explicitly in the finally block, so it is freed on
                // both success and exception paths.
                if (prodOrder != null && System.Runtime.InteropServices.Marshal.IsComObject(prodOrder)) System.Runtime.InteropServices.Marshal.ReleaseComObject(prodOrder);
                prodOrder = null;
            }

        }
    }
}
