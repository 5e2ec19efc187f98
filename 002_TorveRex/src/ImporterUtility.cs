/*
 * Shared helpers for the CSV importers: line-type and field-count constants, recording of row
 * outcomes, CSV record counting, conversion of issue method and yes/no values into SAPbobsCOM
 * enums, and validation of operation lines. The validators run every check against the DAL or BLL
 * within the given transaction. Each problem they find is appended to the caller's error list as a
 * content error, so one line can yield several errors. They return false if any check failed.
 * AddResultToList writes each outcome to the log before appending it, so logging and the result
 * lists stay in step.
 */
using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxLibCore;
using BxLib;
using TorveRex;
using BxPPSDALModules;
using BxPPSDataSets;
using Microsoft.VisualBasic.FileIO;
using Microsoft.VisualBasic;
using SAPbobsCOM;
using System.IO;


namespace TorveRex
{
    #region importer utility

    public class ImporterUtility
    {
        /// <summary>
        /// Line-type codes; createItemCodesCacheFromCSV compares CSVGeneralLine.LineType against
        /// ITEMTYPE.
        /// </summary>
        public const char HEADERTYPE = 'H', ITEMTYPE = 'I', SUPPLIERTYPE='S'
            , TEXTTYPE = 'T', RESOURCETYPE = 'R';

        /// <summary>
        /// Minimum field count and per-line-kind maximum field counts for CSV rows.
        /// </summary>
        public const int CSV_MIN_FIELDS = 2, CSV_MAX_FIELDS_IN_HEADER = 16,
            CSV_MAX_FIELDS_IN_MATERIAL = 15, CSV_MAX_FIELDS_IN_OPERATION = 39,
            CSV_MAX_FIELDS_IN_OTHERS = 15, CSV_MAX_FIELDS_IN_SUPPLIER = 3,
            CSV_MAX_FIELDS_IN_TEXTLINE = 2, CSV_MAX_FIELDS_IN_RESOURCELINE = 9;

        /// <summary>
        /// The only result types AddResultToList accepts; any other char makes it throw.
        /// </summary>
        public const char RESULT_OK = 'O', RESULT_FORMATERROR = 'F', RESULT_CONTENTERROR = 'C';

        #region general methods

        /// <summary>
        /// 	use lineRef = -1 to denote last file row, lineRef=0 to denote no value 
        /// </summary>
        /// <param name="lineRef"></param>
        /// <returns></returns>
        public static string CreateLineReference(long lineRef)
        {
            string result;
            // Any negative value, not just -1, gives the last-row text. For example, 5 gives the
            // localized row format applied to the string form of 5.
            if (lineRef < 0)
            { // last row
                result = BxPPSLocalization.L.ImporterLastRow;
            }
            else if (lineRef == 0)
            { // no line ref
                result = "";
            }
            else
            {
                result = BxPPSLocalization.L.ImporterRowFormat(BxCoreUtility.LongToString(lineRef));
            }
            return result;
        }

        
        /// <summary>
        /// Logs the item, then appends it unchanged. An unknown result type throws before anything
        /// is logged or added.
        /// </summary>
        public static void AddResultToList(List<ImportResultItem> resultList,
            char resultType, ImportResultItem resultItem)
        {
            switch (resultType)
            {
                case RESULT_OK:
                    BxCoreUtility.LogInformation(resultItem.LineRef + ": " +
                        resultItem.ItemId + " processed successfully.");
                    break;
                case RESULT_CONTENTERROR:
                case RESULT_FORMATERROR:
                    // Example: a LineRef of R3, message "Bad qty", code E1 and item X log "R3 :
                    // Bad qty (E1) in processing X". With an empty code the parentheses are
                    // dropped and a single space remains.
                    BxCoreUtility.LogError(resultItem.LineRef + " : " +
                        resultItem.ResultMsg +
                        (!BxCoreUtility.IsEmpty(resultItem.ResultCode) ?
                        " (" + resultItem.ResultCode + ") " : " ") +
                        "in processing " + resultItem.ItemId);
                    break;
                default:
                    throw new Exception(
                        "It should not be happened: Invalid process result type. " + 
                        resultType.ToString());
            }
            // This check runs after logging, so the log line is already written when it throws.
            if (resultList!=null)
            {
                resultList.Add(resultItem);
            }
            else
            {
                throw new Exception(
                    "It should not be happened: resultList is null");
            }
        }


        /// <summary>
        /// Same behaviour as the overload above, but the item is built here with a null DocEntry
        /// and DocNumber 0.
        /// </summary>
        public static void AddResultToList(List<ImportResultItem> resultList,
            char resultType, long lineNumber, string itemId, string resultCode, string resultMsg)
        {
            ImportResultItem resultItem =
                new ImportResultItem(lineNumber, itemId, resultCode, resultMsg);
            switch (resultType)
            {
                case RESULT_OK:
                    BxCoreUtility.LogInformation(resultItem.LineRef + ": " +
                        itemId + " processed successfully.");
                    break;
                case RESULT_CONTENTERROR:
                case RESULT_FORMATERROR:
                    BxCoreUtility.LogError(resultItem.LineRef + " : " +
                        resultMsg + 
                        (!BxCoreUtility.IsEmpty(resultCode) ?
                        " (" + resultCode + ") " : " ") +
                        "in processing " +  itemId);
                    break;
                default:
                    throw new Exception(
                        "It should not be happened: Invalid process result type. " + 
                        resultType.ToString());
            }
            if (resultList!=null)
            {
                resultList.Add(resultItem);
            }
            else
            {
                throw new Exception(
                    "It should not be happened: resultList is null");
            }
        }

        /// <summary>
        /// Passes empty code and message, so the log line has no parenthesised code.
        /// </summary>
        public static void AddResultToList(List<ImportResultItem> resultList,
            char resultType, long lineNumber, string itemId)
        {
            AddResultToList(resultList, resultType, lineNumber, itemId, "", "");
        }

        public static void AddResultToList(List<ImportResultItem> resultList,
            char resultType, long lineNumber, string itemId, string resultMsg)
        {
            // Passes an empty code, so only the message appears in the log line.
            AddResultToList(resultList, resultType, lineNumber, itemId, "", resultMsg);
        }


        public static bool BoolParseable(string value)
        {
            // Accepts only Y or N in either case; "yes" or "1" return false. A null value throws
            // NullReferenceException from ToUpper.
            return (value.ToUpper().Equals("Y") || value.ToUpper().Equals("N"));
        }

        public static bool isAllFieldsEmpty(int fromIndex, string[] fields)
        {
            bool isAllFieldsEmpty = true;
            // Stops at the first non-empty field. If fromIndex is at or past the end, the result
            // is true.
            for (int i = fromIndex; i < fields.Length && isAllFieldsEmpty; i++)
            {
                if (!BxCoreUtility.IsEmpty(fields[i]))
                {
                    isAllFieldsEmpty = false;
                }
            }
            return isAllFieldsEmpty;
        }


        /// <summary>
        /// Counts records rather than physical lines. Quotes are honoured, so a quoted field
        /// spanning several lines counts once, and TextFieldParser skips blank lines, so they are
        /// not counted.
        /// </summary>
        public static int sizeOfCsvFileInLines(string path, string delimiter)
        {
            try
            {
                using (TextFieldParser parser = new TextFieldParser(path))
                {
                    parser.SetDelimiters(new string[] { delimiter });
                    parser.HasFieldsEnclosedInQuotes = true;
                    int i=0;
                    while (!parser.EndOfData)
                    {
                        // The fields are discarded; reading them only advances the parser past one
                        // record.
                        string[] fields = parser.ReadFields();
                        i++;
                    }
                    return i;
                }
                
            }
            catch (Exception ex)
            {
                // Rethrows with the same message and keeps the original as InnerException.
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// 	checks whether all are null or empty
        /// </summary>
        /// <param name="fields"></param>
        /// <returns></returns>
        public static bool IsEmptyLine(string[] fields)
        {
            // An empty array, or one where every entry is null or empty, returns true.
            bool isEmptyLine = true;
            for (int i = 0; i < fields.Length && isEmptyLine; i++)
            {
                isEmptyLine = BxCoreUtility.IsEmpty(fields[i]);
            }
            return isEmptyLine;
        }

        #endregion

        #region converting into SBODIObject form

        public static SBODIVVBoIssueMethod GetSBODIIssueMethod(
            BxPPSDataSet.VVIssueMethodEnum issueMethod)
        {
            // Only Backflush and Manual map; any other enum value throws.
            switch (issueMethod)
            {
                case BxPPSDataSet.VVIssueMethodEnum.Backflush:
                    return SBODIVVBoIssueMethod.Backflush;
                case BxPPSDataSet.VVIssueMethodEnum.Manual:
                    return SBODIVVBoIssueMethod.Manual;
                default:
                    throw new Exception(
                        "It shouldn't be happened: issue method can't be converted");
            }
        }

        public static BoIssueMethod GetBobsCOMIssueMethod(
            BxPPSDataSet.VVIssueMethodEnum issueMethod)
        {
            // Same mapping as GetSBODIIssueMethod, but targets the SAPbobsCOM BoIssueMethod
            // values.
            switch (issueMethod)
            {
                case BxPPSDataSet.VVIssueMethodEnum.Backflush:
                    return BoIssueMethod.im_Backflush;
                case BxPPSDataSet.VVIssueMethodEnum.Manual:
                    return BoIssueMethod.im_Manual;
                default:
                    throw new Exception(
                        "It shouldn't be happened: issue method can't be converted");
            }
        }


        public static BoYesNoEnum GetBobsCOMYesNo(bool boolValue)
        {
            if (boolValue)
            {
                return BoYesNoEnum.tYES;
            }
            else
            {
                return BoYesNoEnum.tNO;
            }
        }
        #endregion

        #region connected with other methods in writting files to the SAP

        /// <summary>
        /// 	collects the product code and the distinct item codes of the item lines.
        /// </summary>
        /// <param name="prodNo"></param>
        /// <param name="csvItemLines"></param>
        public static List<string> createItemCodesCacheFromCSV(
            string prodNo, List<CSVGeneralLine> csvItemLines)
        {
            // The product code is always first. It is followed by distinct item codes in
            // first-seen order, taken only from ITEMTYPE lines. Example: prodNo P with item lines
            // A, B, A gives [P, A, B], and an item equal to P is not added again.
            List<string> itemCodes = new List<string>();
            itemCodes.Add(prodNo);

            if (csvItemLines.Count>0)
            {
                foreach (CSVGeneralLine csvItemLine in csvItemLines)
                {
                    if (csvItemLine.LineType==ITEMTYPE)
                    {
                        // Relies on every ITEMTYPE line being a CSVGeneralItemLine; any other type
                        // throws InvalidCastException.
                        CSVGeneralItemLine itemLine = (CSVGeneralItemLine)csvItemLine;
                        if (!itemCodes.Contains(itemLine.ItemCode))
                                itemCodes.Add(itemLine.ItemCode);
                    }
                }
            }
            return itemCodes;
        }


        public static string SetIconPath(BxISBODITransaction tx,
            CSVGeneralItemLine csvItemLine,
            BxPPSDataSet.ItemsDataTable items,
            decimal inHouseQty,
            bool isOutsourced,
            BxPPSBLLModule bllModule)
        {          
            // Each icon path is "treeviewimg" combined with a file name configured on the BLL
            // module.
            string materialIcon = Path.Combine("treeviewimg", bllModule.PICPATH_MaterialIcon);
            string operationIcon = Path.Combine("treeviewimg", bllModule.PICPATH_OperationIcon);
            string byProductIcon = Path.Combine("treeviewimg", bllModule.PICPATH_ByProductIcon);
            string costIcon = Path.Combine("treeviewimg", bllModule.PICPATH_CostIcon);
            string materialMakeIcon = Path.Combine("treeviewimg", bllModule.PICPATH_MaterialMakeIcon);
            string operationIconOut = Path.Combine("treeviewimg", bllModule.PICPATH_OperationOutsourcedIcon);
            string operationIconError = Path.Combine("treeviewimg", bllModule.PICPATH_OperationErrorIcon);
            string phantomIcon = Path.Combine("treeviewimg", bllModule.PICPATH_PhantomIcon);
            string unfinishedMaterial = Path.Combine("treeviewimg", bllModule.PICPATH_UnfinishedMaterialIcon);
            string unfinishedProduct = Path.Combine("treeviewimg", bllModule.PICPATH_UnfinishedProductIcon);
            string result = "";
            // The item row is looked up for every line but read only for AutomaticResources lines.
            BxPPSDataSet.ItemsRow itemRow = items.FindByItemCode(csvItemLine.ItemCode);
            

            if (csvItemLine.RowType==BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSet.VVBOMRowTypeEnum.AutomaticResources))
            { //resource
                // Only items with procurement method BuyOrMake get the make icon; every other
                // method gets the plain material icon.
                if (itemRow.ProcurementMethodSBO == BxPPSDataSet.VVProcurementMethodEnum.BuyOrMake)
                { //procurement method =make
                    result = materialMakeIcon;
                }
                else
                { //procurement method <> make
                    result = materialIcon;
                }
            }
            else if (csvItemLine.RowType==BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSet.VVBOMRowTypeEnum.Operation))
            { //operation
                // The outsourced icon is used only when the operation is fully outsourced. An
                // outsourced line with InHouseQty 2 keeps the normal operation icon.
                if (isOutsourced && inHouseQty==0)
                {
                    result = operationIconOut;
                }
                else
                {
                    result = operationIcon;
                }
            }
            else if (csvItemLine.RowType==BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSet.VVBOMRowTypeEnum.ByProduct))
            { //byproduct
                result = byProductIcon;
            }
            else if (csvItemLine.RowType==BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSet.VVBOMRowTypeEnum.Others))
            { //cost
                result = costIcon;
            }
            else if (csvItemLine.RowType == BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSet.VVBOMRowTypeEnum.Material))
            { //material
                result = materialIcon;
            }
            else if (csvItemLine.RowType == BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSet.VVBOMRowTypeEnum.PhantomBuyMake))
            { //phantom 
                result = phantomIcon;
            }
            else if (csvItemLine.RowType == BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSet.VVBOMRowTypeEnum.UnfinishedProduct))
            { //unfinished material
                result = unfinishedMaterial;
            }
            else if (csvItemLine.RowType == BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSet.VVBOMRowTypeEnum.UnfinishedSemifinishedProduct))
            { //unfinished product
                result = unfinishedProduct;
            }
            // Any row type not matched above returns an empty string.
            return result;
        }

        /// <summary>
        /// Checks an operation line's resource settings: the feature exists, the preferred work
        /// center exists and supports the feature, and a mandatory flag comes with a work center.
        /// Errors are filed under prodNo with the line's CSV number, and all checks run even after
        /// a failure.
        /// </summary>
        public static bool IsPmxResourceValid(BxPPSDALModule dal, BxISBODITransaction tx,
            CSVItemLineWithPmxResourceAndOutsource opLine, string prodNo,
            List<ImportResultItem> errorList, BxPPSBLLModule bllModule)
        {
            bool isValid = true;

            if (!BxCoreUtility.IsEmpty(opLine.Feature))
            {
                List<string> featureCodes = new List<string>();
                featureCodes.Add(opLine.Feature);
                // The feature is looked up through an IN clause holding the single code. A null
                // table or a table with no rows counts as not found.
                BxPPSDataSet.ResourceFeatureDataTable resFeatures =
                    dal.ResourceFeaturesQuery(tx,
                    BxCoreUtility.ClauseIN<string>(BxPPSDataSet.Me.ResourceFeature.CodeColumn, featureCodes), null, 0);
                if (resFeatures == null || resFeatures.Count == 0)
                {
                    isValid = false;
                    AddResultToList(errorList, RESULT_CONTENTERROR, opLine.CsvLineNumber, prodNo,
                        "Feature can't be found: " + opLine.Feature);
                }
            }

            // The text <NULL>, in any case, is treated like an absent work center here, so no
            // lookup is made for it.
            if (!BxCoreUtility.IsEmpty(opLine.PreferredWorkCenter) && !opLine.PreferredWorkCenter.ToUpper().Equals("<NULL>"))
            {
                BxPPSDataSet.WorkCenterRow workCenter = bllModule.WorkCenterGetByCode(
                    tx.DBConnectionParams,
                    opLine.PreferredWorkCenter);

                if (workCenter == null)
                {
                    isValid = false;
                    AddResultToList(errorList, RESULT_CONTENTERROR, opLine.CsvLineNumber, prodNo,
                        "Preferred workcenter can't be found: " + opLine.PreferredWorkCenter);
                }
                else
                {
                    // Feature compatibility is checked only when the work center exists and a
                    // feature is given.
                    if (!BxCoreUtility.IsEmpty(opLine.Feature) && !BxCoreUtility.IsEmpty(opLine.PreferredWorkCenter)
                        && !bllModule.WorkCenterIsValidForFeature(tx.DBConnectionParams,
                        opLine.PreferredWorkCenter, opLine.Feature))
                    {
                        isValid = false;
                        AddResultToList(errorList, RESULT_CONTENTERROR, opLine.CsvLineNumber, prodNo,
                            "Preferred workcenter " + opLine.PreferredWorkCenter + " is not valid for " + opLine.Feature);
                    }
                }

            }

            // An empty flag means not mandatory; otherwise BoolParse decides.
            bool isMandatory = !BxCoreUtility.IsEmpty(opLine.IsMandatoryWorkCenter) &&
                BxCoreUtility.BoolParse(opLine.IsMandatoryWorkCenter);
            // The error fires only when the preferred work center is empty; a value of <NULL>
            // counts as given here.
            if (!BxCoreUtility.IsEmpty(isMandatory)
                && isMandatory && BxCoreUtility.IsEmpty(opLine.PreferredWorkCenter))
            {
                isValid = false;
                AddResultToList(errorList, RESULT_CONTENTERROR, opLine.CsvLineNumber, prodNo,
                    "Preferred workcenter must be given if Is Mandatory Work center is checked in line ");
            }

            return isValid;
        }

        /// <summary>
        /// For non-outsourced lines, rejects suppliers and outsourcing fields. For outsourced
        /// lines, it requires an outsourcable operation and known suppliers. It also requires
        /// in-house plus supplier quantities to equal maxQuantity and a known time unit as
        /// outsourcing UOM.
        /// </summary>
        public static bool isCsvOutsourceInfoValid(BxPPSDALModule dal,
            BxISBODITransaction tx, CSVItemLineWithPmxResourceAndOutsource csvItemLine,
            decimal maxQuantity, List<string> itemCodes,
            string prodNo, List<ImportResultItem> errorList, BxPPSBLLModule bllModule)
        {
            bool isValid = true;

            if (!csvItemLine.IsOutSourced)
            {
                if (csvItemLine.OutsourcePartners.Count > 0)
                {
                    isValid = false;
                    AddResultToList(errorList, RESULT_CONTENTERROR, csvItemLine.CsvLineNumber, prodNo,
                        BxPPSLocalization.L.BoMImporterSuppliersOnlyForOutsourced);
                }
                // Any non-empty value among InHouseQty, OutsourceLeadTime, OutsourcingUOM and
                // ItemsPerOutsourcingUnit fails the line. Only one error is added, however many
                // fields are set.
                if (!(BxCoreUtility.IsEmpty(csvItemLine.InHouseQty)
                    && BxCoreUtility.IsEmpty(csvItemLine.OutsourceLeadTime)
                    && BxCoreUtility.IsEmpty(csvItemLine.OutsourcingUOM))
                    || !BxCoreUtility.IsEmpty(csvItemLine.ItemsPerOutsourcingUnit))
                {
                    isValid = false;
                    AddResultToList(errorList, RESULT_CONTENTERROR, csvItemLine.CsvLineNumber, prodNo,
                        BxPPSLocalization.L.BoMImporterOutsourceOnlyForOutsourced);
                }
            }
            else
            {
                // Queries operations for every code in itemCodes on each call, then picks this
                // line's item.
                BxPPSDataSet.ManufacturingOperationDataTable resultTable =
                    dal.ManufacturingOperationsQueryByItemCodes(tx, itemCodes);
                BxPPSDataSet.ManufacturingOperationRow mfgOp =
                    resultTable.FindRowByItemCode(csvItemLine.ItemCode);
                if (mfgOp != null)
                {
                    if (!mfgOp.IsOutsourcableTrans)
                    {
                        isValid = false;
                        AddResultToList(errorList, RESULT_CONTENTERROR, csvItemLine.CsvLineNumber, prodNo,
                            BxPPSLocalization.L.BoMImporterOnlyOutsourcableCanBeOutsourced);
                    }
                }
                else
                {
                    // A missing operation throws instead of adding a content error, so itemCodes
                    // must contain the line's item code and that item must have a manufacturing
                    // operation.
                    throw new Exception(
                        "It shouldn't be happened, itemCode can't be found in manufacturing operations " +
                        csvItemLine.ItemCode);
                }

                // Example: InHouseQty 4 and two partners planning 3 each give 10. With maxQuantity
                // 10 the line passes; with 12 a mismatch error reports 10 against 12.
                decimal totalPlannedQty = csvItemLine.InHouseQty;

                foreach (CSVOutsourcePartner partner in csvItemLine.OutsourcePartners)
                {
                    totalPlannedQty += partner.PlannedQty;
                    BxPPSDataSet.BusinessPartnersRow partnerRow =
                        bllModule.BusinessPartnerGet(tx.DBConnectionParams, partner.SupplierCode);
                    if (partnerRow == null)
                    {
                        // An unknown supplier is reported against the partner's own CSV line
                        // number, not the operation line's, and the loop continues summing
                        // quantities.
                        isValid = false;
                        AddResultToList(
                            errorList, RESULT_CONTENTERROR, partner.CsvLineNumber, prodNo,
                            BxPPSLocalization.L.BoMImporterSupplierNotFoundFormat(partner.SupplierCode));
                    }
                }
                if (totalPlannedQty != maxQuantity)
                {
                    isValid = false;
                    AddResultToList(errorList, RESULT_CONTENTERROR, csvItemLine.CsvLineNumber, prodNo,
                        BxPPSLocalization.L.BoMImporterQuantityMismatchFormat(totalPlannedQty, maxQuantity));
                }
                if (!BxCoreUtility.IsEmpty(csvItemLine.OutsourcingUOM))
                {
                    // The UOM must be an existing time unit key; an empty UOM skips this check.
                    BxPPSDataSet.TimeUnitsRow timeUnitrow =
                        bllModule.TimeUnitsGetByKey(
                        tx.DBConnectionParams, csvItemLine.OutsourcingUOM);
                    if (timeUnitrow == null)
                    {
                        isValid = false;
                        AddResultToList(errorList, RESULT_CONTENTERROR, csvItemLine.CsvLineNumber, prodNo,
                            BxPPSLocalization.L.BoMImporterInvalidFormat(
                            BxPPSLocalization.L.OutsourcingUOM,
                            csvItemLine.OutsourcingUOM));
                    }
                }
            }
            return isValid;
        }
        #endregion

    }
    #endregion
}
