/*
 * Holds business-logic methods that run database work inside transactions, plus a CSV importer for
 * production bills of materials. Each query method opens a DAL module and a transaction, does one
 * read, commits, and on failure rolls back and rethrows. The importer first parses the CSV file
 * into BoM objects. It then passes each BoM to ProductTreesAddSingleBoM, which opens its own DI
 * transaction. There the BoM is checked, built as a product tree, and committed or rolled back.
 * Progress reports, success entries and error entries all go to the callback and lists carried by
 * the ImporterParameters object.
 */
using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxLibCore;
using BxPPSDataSets;
using BxPPSDALModules;
using BxPPS_DAL;
using BxDALforSBODIAPI;
using BxPPSLocalization;
namespace TorveRex
{
    /// <summary>
    /// Бизнесс-логика PPS.
    /// </summary>
    public partial class BxPPSBLLModule : BxBLLModule
    {
        /// <summary>
        /// Get PDC check quantity of product order
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="operationID">Operation Id to be filtered</param>
        /// <param name="qualityCode">QualityCode to bee filtered</param>
        /// <returns>Returns the total checked quantity of product order.</returns>
        public virtual decimal MobilePDC_GetCheckedQuantityOfOperation(BxDBConnectionParams session, string operationID, string qualityCode)
        {
        // The DAL module is opened first and handed to the transaction, so the transaction is
        // disposed before the module.
        using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
        using (BxIDALTransaction tx = this.StartADONETTransaction(dal, session))
        {
            try
            {
                decimal num = Decimal.Zero;
                // The sum is wrapped in ISNULL, so a quality code and operation with no matching
                // rows give 0, not NULL. Both filter values are made into SQL literals by
                // BxCoreUtility.ToSQLString before being joined into the statement.
                String strQuery = "SELECT ISNULL(SUM(T0.[U_BXPInQty]), 0) Num FROM [@BXPQAPARAMSJHEAD] T0 WHERE T0.[U_BXPQuaCd] = " + BxCoreUtility.ToSQLString(qualityCode) + " AND  T0.[U_BXPPrOOI]  = " + BxCoreUtility.ToSQLString(operationID);
                using (TxISQLRecordset rs = tx.GetRecordset(strQuery))
                {    
                    
                    // An aggregate query normally returns one row; the EoF check keeps num at zero
                    // if it does not.
                    if (!rs.EoF)
                        num= rs.GetFieldDecimal("Num");
                }
                // The read-only work is committed, so the transaction ends cleanly before the
                // value is returned.
                tx.Commit();
                return num;
            }
            catch (Exception e)
            {
                // The exception is wrapped in a new Exception with the same message, keeping the
                // original as the inner exception. Callers therefore see the base Exception type.
                tx.Rollback();
                throw new Exception(e.Message, e);
            }
        }
        }

        /// <summary>
        /// Выполняет поиск строк заказов на закупку
        /// </summary>
        /// <param name="docEntry">Номер заказа на закупку</param>
        /// <param name="lineNum">Номер строки заказа на закупку</param>
        /// <returns>Строки поставок поставщиков</returns>
        public BxPPSDataSet.PurchaseDeliveryNotesLinesDataTable PurchaseDeliveryNotesLine_GetByPurchaseOrderDocEntryAndLineNum(int docEntry, int lineNum)
        {
            using (BxIDALTransaction tx = this.StartADONETReadOnlyTransaction())
            {
                try
                {
                    // Matches delivery-note lines whose base document entry and base line equal
                    // the given purchase order entry and line number. Both conditions must hold.
                    String strFilter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PurchaseDeliveryNotesLines.BaseEntryColumn, docEntry) + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PurchaseDeliveryNotesLines.BaseLineColumn, lineNum);
                    // The filter is passed as the query condition; the second argument is passed
                    // as an explicit null.
                    BxPPSDataSet.PurchaseDeliveryNotesLinesDataTable d = tx.QueryDataTable<BxPPSDataSet.PurchaseDeliveryNotesLinesDataTable>(strFilter, (String)null);
                    tx.Commit();
                    return d;
                }
                catch (Exception e)
                {
                    tx.Rollback();
                    throw new Exception(e.Message, e);
                }
            }
        }

        #region OrderScenariosByDueDate

        /// <summary>
        /// Отдает сценарии в порядке бронирования - обработка сценариев начинается с тех, что имеют ближайший DueDate.
        /// In case several scenarios share the same DueDate, they are ordered by parental ProdOrder.
        /// In case this does not help to order, the order is random.
        /// </summary>
        /// <param name="session">Параметры соединения с БД.</param>
        /// <param name="scenarioCodes">Список кодов сценариев.</param>
        /// <returns>Список кодов сценариев. Первый код указывает на сценарий с самым ближайшим DueDate.</returns>
        public virtual List<string> OrderScenariosByDueDate(BxDBConnectionParams session, List<string> scenarioCodes)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    // The ordering itself is done by the DAL; this method only wraps it in a
                    // read-only transaction.
                    List<string> ret = dal.OrderScenariosByDueDate(tx, scenarioCodes);
                    tx.Commit();
                    return ret;
                }
                catch (Exception e)
                {
                    tx.Rollback();
                    throw new Exception(e.Message, e);
                }
            }
        }
  
        #endregion 
        #region CSV Importer for Product BoM

        /// <summary>
        /// Imports BoMs from a CSV file in two phases: parse the whole file, then add each BoM in
        /// its own transaction. The outcome of each BoM goes into bomParams.successList or
        /// contentErrorList, and parsing problems go into formatErrorList. One BoM that fails does
        /// not stop the others.
        /// </summary>
        public void BoMImporter(ImporterParameters bomParams)
        {
            List<CSVBoM> myBomList = new List<CSVBoM>();
            CSVBoMParser myParser = new CSVBoMParser();

            BxCoreUtility.LogWarning("*** Processing CSV begins " + bomParams.fileName + " delimiter: '" + bomParams.delimiter + "' comment: '" + bomParams.commentToken + "'");

            // Parsing happens outside the try block. If the parser throws, the exception leaves
            // this method before the Start status is sent, so no Stop status is sent either. The
            // single comment token is wrapped in an array for the parser.
            myBomList = myParser.ProcessBoMCSVFile(bomParams.formatErrorList, bomParams.fileName, bomParams.delimiter, new string[] { bomParams.commentToken }, bomParams.statusDisplay);

            // Add Boms to the SBO database
            try
            {
                // Count of BoMs that parsed well enough to be returned by the parser.
                BxCoreUtility.LogWarning("*** Adding BoMs (" + BxCoreUtility.LongToString(myBomList.Count) + ") begins");

                // The progress total passed is the BoM count plus one, and each status call below
                // advances by 1. For example, 3 BoMs give a total of 4 and messages 1/3, 2/3, 3/3.
                bomParams.statusDisplay(BxPPSBLLModule.BxPPSStatusDisplayMessageType.Start, BxPPSLocalization.L.ImporterStartPhase2Format(BxPPSLocalization.L.BoM), myBomList.Count + 1);
                Int32 rowCount = 1;
                foreach (CSVBoM boM in myBomList)
                {
                    try
                    {
                        // rowCount++ is a post-increment, so the first message shows 1 and the
                        // last shows the list count.
                        bomParams.statusDisplay(BxPPSBLLModule.BxPPSStatusDisplayMessageType.Status, BxPPSLocalization.L.ImporterPhase2StatusUpdateFormat(BxPPSLocalization.L.BoM, rowCount++, myBomList.Count), 1);
                        // A false result means validation failed, and no success entry is added.
                        // True is also returned in validation-only mode, where the transaction is
                        // rolled back.
                        if (this.ProductTreesAddSingleBoM(bomParams, boM))
                        {
                            // If a product number was already imported earlier in this run, its
                            // older success entry is relabelled as overridden by this CSV line.
                            // The new entry is added right after.
                            foreach (ImportResultItem resultItem in bomParams.successList)
                            {
                                if (resultItem.ItemId == boM.BomHeader.ProdNo)
                                {
                                    resultItem.ResultMsg = BxPPSLocalization.L.BoMImporterBomIsOverridenFormat(boM.BomHeader.CsvLineReference);
                                }
                            }
                            ImporterUtility.AddResultToList(bomParams.successList, 'O', boM.BomHeader.CsvLineNumber, boM.BomHeader.ProdNo);
                        }
                    }
                    catch (Exception e)
                    {
                        String errorString = e.Message;
                        String stackTrace = e.StackTrace;
                        // Walks down to the innermost exception. ProductTreesAddSingleBoM wraps
                        // failures in a new Exception, so the message recorded below comes from
                        // the innermost cause.
                        while (e.InnerException != null)
                        {
                            e = e.InnerException;
                            errorString += ", " + e.Message;
                            stackTrace += ", STACKIN=" + e.StackTrace;
                        }
                        ImporterUtility.AddResultToList(bomParams.contentErrorList, 'C',
                            boM.BomHeader.CsvLineNumber, boM.BomHeader.ProdNo, "Exception in processing: " + e.Message);
                    }
                }
            }
            finally 
            {
                // Stop is sent even if the add loop throws, so the progress display is always
                // closed once Start was sent.
                bomParams.statusDisplay(BxPPSBLLModule.BxPPSStatusDisplayMessageType.Stop, null, 0);
            }

            // Summary counts cover the whole list contents, including any entries already present
            // before this call.
            BxCoreUtility.LogWarning("\n*** Import has been finished\nSuccess: " + BxCoreUtility.LongToString(bomParams.successList.Count) + "\nContent error: "
               + BxCoreUtility.LongToString(bomParams.contentErrorList.Count) + "\nFormat error: " + BxCoreUtility.LongToString(bomParams.formatErrorList.Count));
        }

        /// <summary>
        /// Adds CSVBoM to SBO database
        /// </summary>
        /// <param name="bomImportParam">parameters </param>
        /// <param name="csvBom">csv representation of Bom file</param>
        /// <returns>true if adding Bom was sucessful, false if validation of the Bom failed</returns>
        public virtual Boolean ProductTreesAddSingleBoM(ImporterParameters bomImportParam, CSVBoM csvBom)
        {
            // Each BoM gets its own DI transaction, so a failure in one BoM rolls back only that
            // BoM.
            BxDBConnectionParams session = bomImportParam.connectionParameters;
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxISBODITransaction tx = this.StartSBODITransaction(dal, session, false))
            {
                Boolean ret = true;
                try
                {
                    // The existing BoM is deleted inside the same transaction. A later rollback,
                    // caused by failed validation, validation-only mode or an exception, therefore
                    // keeps the old BoM.
                    if (bomImportParam.isOverrideExisting)
                    {
                        this.DeleteBoM(dal, tx, csvBom.BomHeader.ProdNo);
                    }
                    // Collects the product number and line item codes once, and loads the matching
                    // item rows in one query. The same cache is used for validation, line building
                    // and the later line update.
                    System.Collections.Generic.List<string> itemCodesCache = ImporterUtility.createItemCodesCacheFromCSV(csvBom.BomHeader.ProdNo, csvBom.BomLines);
                    BxPPSDataSet.ItemsDataTable itemsCache = ItemsQueryByItemCodes_InTX(tx, itemCodesCache);
                    // Validation gets the content error list. If it returns false, nothing is
                    // built and the deletion above is undone by the rollback.
                    if (CsvValidateCsvBoM(dal, tx, csvBom, itemsCache, itemCodesCache, bomImportParam.contentErrorList))
                    {
                        // The tree is fully built and added even in validation-only mode. Errors
                        // raised by the DI Add call are found before the rollback discards the
                        // work.
                        ProductTreesAddSingleBoM_Pr(dal, tx, csvBom, itemsCache, itemCodesCache, bomImportParam.contentErrorList);
                        if (bomImportParam.isOnlyValidation)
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
                        ret = false;
                        tx.Rollback();
                    }
                }
                catch (Exception e)
                {
                    // Any exception, from deleting, querying or adding, rolls back and is rethrown
                    // wrapped. BoMImporter catches it per BoM.
                    tx.Rollback();
                    throw new Exception(e.Message, e);
                }
                return ret;
            }
        }

        /// <summary>
        /// Add bom from CSVBoM to the SBO database
        /// </summary>
        protected virtual void ProductTreesAddSingleBoM_Pr(BxPPSDALModule dal, BxISBODITransaction tx, CSVBoM csvBom, BxPPSDataSet.ItemsDataTable itemsCache, List<String> itemCodesCache, List<ImportResultItem> errorList)
        {
            BxDebugValueTrace t = new BxDebugValueTrace();
            // The DI product-tree object is disposed by the using block once the add and the line
            // update finish.
            using (SBODIBOProductTrees bomProductTrees = new SBODIBOProductTrees(tx.Company))
            {
                BxCoreUtility.LogInformation("*****Adding Bom: " + csvBom.BomHeader.ProdNo);
                bomProductTrees.TreeCode = csvBom.BomHeader.ProdNo;
                bomProductTrees.TreeType = SBODIVVBoItemTreeTypes.Production;
                bomProductTrees.PlanAvgProdSize = csvBom.BomHeader.PlanAvgProdSize;
                bomProductTrees.Quantity = csvBom.BomHeader.Quantity;
                bomProductTrees.Warehouse = csvBom.BomHeader.Warehouse;
                bomProductTrees.PriceList = csvBom.BomHeader.PriceList;
                bomProductTrees.DistributionRule = csvBom.BomHeader.DistrRule;
                bomProductTrees.Project = csvBom.BomHeader.Project;

                // Header user-defined fields are set by their database column names, taken from
                // the dataset column definitions.
                bomProductTrees.ProductTree_SetUserFieldValue(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductTrees.CalculationBaseQuantityColumn), csvBom.BomHeader.CalcBaseQty);
                bomProductTrees.ProductTree_SetUserFieldValue(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductTrees.CustomCodeColumn), csvBom.BomHeader.CustomCode);
                bomProductTrees.ProductTree_SetUserFieldValue(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductTrees.IsAutoRollColumn), csvBom.BomHeader.IsAutoRoll);
                bomProductTrees.ProductTree_SetUserFieldValue(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductTrees.MilestoneTypeColumn), csvBom.BomHeader.MileStoneType);
                bomProductTrees.ProductTree_SetUserFieldValue(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductTrees.OperationGranularityColumn), csvBom.BomHeader.OperationGranuality);
                bomProductTrees.ProductTree_SetUserFieldValue(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductTrees.RecipeVersionColumn), csvBom.BomHeader.RecipeVersion);
                // The rejected warehouse falls back to the header warehouse. If both are empty,
                // the field is not set at all.
                if(!BxCoreUtility.IsEmpty(csvBom.BomHeader.RejectedWarehouse))
                {
                    bomProductTrees.ProductTree_SetUserFieldValue(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductTrees.RejectedWarehouseColumn), csvBom.BomHeader.RejectedWarehouse);
                }
                else
                {
                    if(!BxCoreUtility.IsEmpty(csvBom.BomHeader.Warehouse))
                    {
                        bomProductTrees.ProductTree_SetUserFieldValue(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductTrees.RejectedWarehouseColumn), csvBom.BomHeader.Warehouse);
                    }
                }
                bomProductTrees.ProductTree_SetUserFieldValue(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductTrees.TimestampColumn), csvBom.BomHeader.Timestamp);
                
                Dictionary<String, CSVBomItemLine> itemLines = new Dictionary<string, CSVBomItemLine>();

                // The DI object already has one current line. A new line is added only before the
                // second and later CSV lines, and the setters below write to the current line. For
                // example, 3 CSV lines cause 2 Lines_Add calls.
                Boolean first = true;
                foreach (CSVGeneralLine bomLine in csvBom.BomLines)
                {
                    if (first)
                    {
                        first = false;
                    }
                    else
                    {
                        bomProductTrees.ProductTree_Lines_Add();
                    }
                    
                    // The CSV line type picks the DI item type: 'I' item, 'T' text, 'R' resource.
                    // Each case casts the line to its matching CSV class.
                    switch (bomLine.LineType)
                    {
                        case 'I':
                            bomProductTrees.ProductTree_Lines_ItemType = SBODIVVBOProductionItemTypes.Item;
                            CSVBomItemLine itemLine = (CSVBomItemLine)bomLine;
                            bomProductTrees.ProductTree_Lines_SetUserFieldValue(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductTrees_Lines.RowTypeColumn), itemLine.RowType);
                            // The row image is worked out from the cached item data, the in-house
                            // quantity and the outsourced flag of this line.
                            String image = ImporterUtility.SetIconPath(tx, itemLine, itemsCache, itemLine.InHouseQty, itemLine.IsOutSourced, this);
                            bomProductTrees.ProductTree_Lines_SetUserFieldValue(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductTrees_Lines.RowImageColumn), image);
                            bomProductTrees.ProductTree_Lines_ItemCode = itemLine.ItemCode;
                            // Operation rows get a quantity computed from the line and the header
                            // quantity already set on the tree. Other item rows take the CSV
                            // quantity as given.
                            if (itemLine.RowType == BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSet.VVBOMRowTypeEnum.Operation))
                            {
                                bomProductTrees.ProductTree_Lines_Quantity = this.quantityForOperation(dal, tx, itemLine, bomProductTrees.Quantity);
                            }
                            else
                            {
                                bomProductTrees.ProductTree_Lines_Quantity = itemLine.Quantity;
                            }
                            bomProductTrees.ProductTree_Lines_Warehouse = itemLine.Warehouse;
                            bomProductTrees.ProductTree_Lines_IssueMethod = ImporterUtility.GetSBODIIssueMethod(itemLine.IssueMethod);
                            bomProductTrees.ProductTree_Lines_SetUserFieldValue(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductTrees_Lines.MilestoneTypeColumn), itemLine.MilestoneType);
                            bomProductTrees.ProductTree_Lines_PriceList = itemLine.PriceList;
                            bomProductTrees.ProductTree_Lines_Comment = itemLine.Comment;
                            bomProductTrees.ProductTree_Lines_DistributionRule = itemLine.DistrRule;
                            bomProductTrees.ProductTree_Lines_WipAccount = itemLine.WIPAccount;
                            // Each item line gets a new sequence number, written as its BxID user
                            // field. The same number keys the itemLines dictionary, so lines can
                            // be found again after Add.
                            String bxId = BxPPS_DALModulesManager.Get(tx.DBConnectionParams).GetSequenceService().GetNextNumber();
                            bomProductTrees.ProductTree_Lines_SetUserFieldValue(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductTrees_Lines.BxIDColumn), bxId);
                            bomProductTrees.ProductTree_Lines_SetUserFieldValue(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductTrees_Lines.ConsignationSizeColumn), itemLine.ConsigSize);
                            bomProductTrees.ProductTree_Lines_SetUserFieldValue(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductTrees_Lines.DrawingPosNumberColumn), itemLine.DrawingPosNumber);
                            bomProductTrees.ProductTree_Lines_SetUserFieldValue(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductTrees_Lines.ProfitCenterColumn), itemLine.ProfitCenter);
                            if (!BxCoreUtility.IsEmpty(itemLine.RejectedWarehouse))
                            {
                                bomProductTrees.ProductTree_Lines_SetUserFieldValue(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductTrees_Lines.RejectedWarehouseColumn), itemLine.RejectedWarehouse);
                            }
                            else if(!BxCoreUtility.IsEmpty(itemLine.Warehouse))
                            {
                                bomProductTrees.ProductTree_Lines_SetUserFieldValue(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductTrees_Lines.RejectedWarehouseColumn), itemLine.Warehouse);
                            }
                            // Dictionary.Add throws on a duplicate key, so each sequence number
                            // must be unique within one BoM.
                            itemLines.Add(bxId, itemLine);
                            break;
                        case 'T':
                            bomProductTrees.ProductTree_Lines_ItemType = SBODIVVBOProductionItemTypes.Text;
                            // Text lines carry only their text; no item code, quantity or
                            // warehouse is set.
                            CSVTextLine textLine = (CSVTextLine)bomLine;
                            bomProductTrees.ProductTree_Lines_LineText = textLine.Text;
                            break;
                        case 'R':
                            bomProductTrees.ProductTree_Lines_ItemType = SBODIVVBOProductionItemTypes.Resource;
                            // Resource lines use the resource code as item code and also set a
                            // unit price, which item lines do not.
                            CSVResourceLine resourceLine = (CSVResourceLine)bomLine;
                            bomProductTrees.ProductTree_Lines_ItemCode = resourceLine.ResourceCode;
                            bomProductTrees.ProductTree_Lines_Quantity = resourceLine.Quantity;
                            bomProductTrees.ProductTree_Lines_Warehouse = resourceLine.Warehouse;
                            bomProductTrees.ProductTree_Lines_IssueMethod = ImporterUtility.GetSBODIIssueMethod(resourceLine.IssueMethod);
                            bomProductTrees.ProductTree_Lines_UnitPrice = resourceLine.UnitPrice;
                            bomProductTrees.ProductTree_Lines_Comment = resourceLine.Comment;
                            bomProductTrees.ProductTree_Lines_DistributionRule = resourceLine.DistrRule;
                            bomProductTrees.ProductTree_Lines_WipAccount = resourceLine.WIPAccount;
                            break;
                    }
                }
                // Add writes the header and all lines in one DI call. The update after it needs
                // the rows to exist, so it must run after Add.
                bomProductTrees.Add();
                //Update of the non UDF values of the bom lines 
                //Necessary because the non udf values cannot be set with the sap sdk
                CsvUpdateBomLinesForManufactoring(dal, tx, csvBom.BomHeader.ProdNo, itemLines, itemsCache, itemCodesCache, csvBom.BomHeader.Quantity);
            }
        }

        /// <summary>
        /// Collects Business partners for outsource
        /// </summary>
        /// <param name="dal">DAL</param>
        /// <param name="tx">BxISBODITransaction</param>
        /// <param name="items">Item table given from cache</param>
        /// <returns>Business partners</returns>
        protected virtual BxPPSDataSet.BusinessPartnersDataTable CollectBusinessPartnersForOperations(BxPPSDALModule dal, BxISBODITransaction tx, BxPPSDataSet.ItemsDataTable items)
        {
            // Gathers the distinct, non-empty main supplier codes of the cached items, so each
            // business partner is queried once.
            List <String> cardcodes = new List<string>();
            foreach (BxPPSDataSet.ItemsRow item in items)
            {
                // List.Contains keeps duplicates out. Items sharing a supplier add its code only
                // once.
                if (!BxCoreUtility.IsEmpty(item.MainsupplierSBO) && !cardcodes.Contains(item.MainsupplierSBO))
                    cardcodes.Add(item.MainsupplierSBO);
            }
            // All partners are read in one DAL query inside the caller's transaction.
            BxPPSDataSet.BusinessPartnersDataTable bpData = dal.BusinessPartnersQueryByCardCodes(tx, cardcodes);
            return bpData;
        }

        /// <summary>
        /// Creates BoM Operation Suppliers object from csv
        /// </summary>
        /// <param name="session">Database connection parameters</param>
        /// <param name="csvItemLine">Csv item data</param>
        /// <param name="bomLine">BoM Lines</param>
        /// <returns>BoM Operation Suppliers from csv</returns>
        protected virtual BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectList CreateBoMOperationSupplier(BxDBConnectionParams session, CSVBomItemLine csvItemLine,
            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTrees_LinesObjectRow bomLine)
        {
            // Builds one supplier row per outsource partner of the CSV line. If the line has no
            // partners, the list stays empty and is still assigned.
            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectList operationSupplierList
                    = new BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectList();
            if (!BxCoreUtility.IsEmpty(csvItemLine.OutsourcePartners))
            {
                foreach (CSVOutsourcePartner outSource in csvItemLine.OutsourcePartners)
                {
                    BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectRow pTOSorow
                        = new BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectRow();
                    // Code and Name both get the same new sequence number, so each supplier row
                    // has a unique key from the sequence service.
                    pTOSorow.Code = pTOSorow.Name = BxPPS_DALModulesManager.Get(session).GetSequenceService().GetNextNumber();
                    // Rows point to the operation by its Code and by the line's item code, so
                    // bomLine.Operation must already exist and have a Code.
                    pTOSorow.ProductTreeOperationID = bomLine.Operation.Code;
                    pTOSorow.OperationCode = bomLine.ItemCodeSBO;
                    pTOSorow.PlannedQuantity = outSource.PlannedQty;
                    pTOSorow.SupplierCode = outSource.SupplierCode;
                    operationSupplierList.Add(pTOSorow);
                }
            }
            // Replaces any suppliers already on the operation with the new list. A line without
            // partners ends up with an empty list.
            bomLine.Operation.Suppliers = operationSupplierList;
            return operationSupplierList;
        }
        #endregion
    }
}
