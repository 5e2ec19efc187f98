/*
 * Reads a delimited production-order file into a list of CSVProdOrder objects, checks every field,
 * and collects failures in an error list instead of stopping at the first one.
 * ProcessProdOrderCSVFile drives a TextFieldParser row by row and branches on the first character
 * of the first column. 'H' starts a new order, 'I', 'T' and 'R' build order lines, and 'S' rows
 * attach outsource partners to the preceding operation item. Each row parser returns a new object
 * through an out parameter plus a correctness flag, and adds 'F' entries tagged with the CSV line
 * number and production number. A line is held back until the next non-supplier row so that the
 * suppliers after it can be attached first; the virtual Add methods decide what is kept.
 */
using System;
using System.Collections.Generic;
using BxLibCore;
using BxPPSDataSets;
using BxPPSLocalization;
using static TorveRex.BxPPSBLLModule;

namespace TorveRex
{
    /// <summary>
    /// Declares no fields, so all parse state lives in locals of ProcessProdOrderCSVFile. The
    /// protected row parsers and virtual Add hooks let a subclass change how rows are accepted
    /// without rewriting the read loop.
    /// </summary>
    public class CSVProdOrderParser
    {
	    /// <summary>
	    /// Maps a header row onto a new CSVProdOrderHeader by column position; column 0 is the
	    /// record type and is skipped. Each column is guarded by fields.Length, so a short row
	    /// leaves later properties unset without any error. A failed conversion sets the result to
	    /// false, but parsing continues so that all problems on the line are reported together. The
	    /// header object is assigned even when false is returned.
	    /// </summary>
	    protected bool ProcessHeaderRow(String[] fields, out CSVProdOrderHeader oProdOrderHeader, long csvLineNumber, List<ImportResultItem> formatErrorList)
	    {
		    bool IsCorrect = true;
		    oProdOrderHeader = new CSVProdOrderHeader();
		    oProdOrderHeader.CsvLineReference = ImporterUtility.CreateLineReference(csvLineNumber);
		    oProdOrderHeader.CsvLineNumber = csvLineNumber;

		    // ProdNo is read first because every later error on this row is tagged with it. If
		    // column 1 is absent, the errors carry an unset ProdNo.
		    if (fields.Length > 1) {
			    oProdOrderHeader.ProdNo = fields[1];
		    }
		    // Unlike columns 4 and 10, planned quantity has no empty-cell shortcut, so whether an
		    // empty cell passes is decided purely by DoubleParseable.
		    if (fields.Length > 2) {
			    if (BxCoreUtility.DoubleParseable(fields[2])) {
				    oProdOrderHeader.PlannedQty = BxCoreUtility.DoubleParse(fields[2]);
			    }
			    else {
				    IsCorrect = false;
				    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, oProdOrderHeader.ProdNo, L.ImporterValueCantBeConvertedFormat(fields[2], L.PlannedQuantity));
			    }
		    }
		    // Text columns such as the warehouse are copied without any check, empty values
		    // included.
		    if (fields.Length > 3) {
			    oProdOrderHeader.Warehouse = fields[3];
		    }
		    // An empty item series is allowed and leaves the property unset; only a non-empty
		    // value that is not an integer is an error.
		    if (fields.Length > 4) {
			    if (!BxCoreUtility.IsEmpty(fields[4])) {
				    if (BxCoreUtility.IntParseable(fields[4])) {
					    oProdOrderHeader.ItemSeries = BxCoreUtility.IntParse(fields[4]);
				    }
				    else {
					    IsCorrect = false;
					    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, oProdOrderHeader.ProdNo, L.ImporterValueCantBeConvertedFormat(fields[4], L.ItemSeries));
				    }
			    }
		    }
		    if (fields.Length > 5) {
			    if (BxCoreUtility.DateParseable(fields[5])) {
				    oProdOrderHeader.DueDate = BxCoreUtility.DateParse(fields[5]);
			    }
			    else {
				    IsCorrect = false;
				    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, oProdOrderHeader.ProdNo, L.ImporterValueCantBeConvertedFormat(fields[5], L.DueDate));
			    }
		    }
		    // Sales order, milestone type and operation granularity follow the planned-quantity
		    // rule: no empty-cell shortcut, so the parse check alone decides.
		    if (fields.Length > 6) {
			    if (BxCoreUtility.IntParseable(fields[6])) {
				    oProdOrderHeader.SalesOrder = BxCoreUtility.IntParse(fields[6]);
			    }
			    else {
				    IsCorrect = false;
				    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, oProdOrderHeader.ProdNo, L.ImporterValueCantBeConvertedFormat(fields[6], L.SalesOrder));
			    }
		    }
		    if (fields.Length > 7) {
			    oProdOrderHeader.Customer = fields[7];
		    }
		    if (fields.Length > 8) {
			    oProdOrderHeader.DistrRule = fields[8];
		    }
		    if (fields.Length > 9) {
			    oProdOrderHeader.Project = fields[9];
		    }
		    if (fields.Length > 10) {
			    if (!BxCoreUtility.IsEmpty(fields[10])) {
				    if (BxCoreUtility.IntParseable(fields[10])) {
					    oProdOrderHeader.AllocationStrategy = BxCoreUtility.IntParse(fields[10]);
				    }
				    else {
					    IsCorrect = false;
					    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, oProdOrderHeader.ProdNo, L.ImporterValueCantBeConvertedFormat(fields[10], L.AllocationStrategy));
				    }
			    }
		    }
		    if (fields.Length > 11) {
			    oProdOrderHeader.DueTime = fields[11];
		    }
		    if (fields.Length > 12) {
			    if (BxCoreUtility.IntParseable(fields[12])) {
				    oProdOrderHeader.MileStoneType = BxCoreUtility.IntParse(fields[12]);
			    }
			    else {
				    IsCorrect = false;
				    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, oProdOrderHeader.ProdNo, L.ImporterValueCantBeConvertedFormat(fields[12], L.MilestoneType));
			    }
		    }
		    if (fields.Length > 13) {
			    if (BxCoreUtility.DoubleParseable(fields[13])) {
				    oProdOrderHeader.OperationGranuality = BxCoreUtility.DoubleParse(fields[13]);
			    }
			    else {
				    IsCorrect = false;
				    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, oProdOrderHeader.ProdNo, L.ImporterValueCantBeConvertedFormat(fields[13], L.OperationGranularity));
			    }
		    }
		    if (fields.Length > 14) {
			    oProdOrderHeader.RejectedWarehouse = fields[14];
		    }
		    // Auto-roll becomes mandatory once the row is long enough to reach column 15. An empty
		    // cell is reported as missing, and a value rejected by BoolParseable is reported as
		    // not Y/N. The accepted raw text is stored, not a converted bool.
		    if (fields.Length > 15) {
			    if (!BxCoreUtility.IsEmpty(fields[15])) {
				    if (ImporterUtility.BoolParseable(fields[15])) {
					    oProdOrderHeader.IsAutoRoll = fields[15];
				    }
				    else {
					    IsCorrect = false;
					    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, oProdOrderHeader.ProdNo, L.ImporterCanOnlyBeYOrNFormat(L.IsAutoRoll, fields[15]));
				    }
			    }
			    else {
				    IsCorrect = false;
				    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, oProdOrderHeader.ProdNo, L.ImporterMandatoryFormat(L.IsAutoRoll));
			    }
		    }
		    // Same rule as auto-roll: a present but empty cell is an error, and accepted text is
		    // stored as it is.
		    if (fields.Length > 16) {
			    if (!BxCoreUtility.IsEmpty(fields[16])) {
				    if (ImporterUtility.BoolParseable(fields[16])) {
					    oProdOrderHeader.isForceReallocation = fields[16];
				    }
				    else {
					    IsCorrect = false;
					    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, oProdOrderHeader.ProdNo, L.ImporterCanOnlyBeYOrNFormat(L.ForceReallocation, fields[16]));
				    }
			    }
			    else {
				    IsCorrect = false;
				    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, oProdOrderHeader.ProdNo, L.ImporterMandatoryFormat(L.ForceReallocation));
			    }
		    }
		    if (fields.Length > 17) {
			    oProdOrderHeader.CustomCode = fields[17];
		    }
		    // Columns from 18 onward are outside the header layout. They are tolerated only if
		    // isAllFieldsEmpty reports every one of them empty; otherwise a single surplus-values
		    // error is added.
		    if (fields.Length > 18) {
			    if (!ImporterUtility.isAllFieldsEmpty(18, fields)) {
				    IsCorrect = false;
				    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, oProdOrderHeader.ProdNo, L.ImporterSurplusValues);
			    }
		    }
		    return IsCorrect;
	    }

	    /// <summary>
	    /// Parses an 'I' row into a CSVProdOrderItemLine; prodNo comes from the current header and
	    /// only labels error entries. Columns 1 (row subtype) and 2 (item code) are mandatory, and
	    /// a row too short to reach them is reported as short. Columns 3 to 40 are optional by
	    /// length but checked when present, and columns 41 and beyond must be empty.
	    /// </summary>
	    protected bool ProcessItemRow(String[] fields, out CSVProdOrderItemLine oProdOrderLine, long csvLineNumber, List<ImportResultItem> formatErrorList, string prodNo)
	    {
		    bool IsCorrect = true;
		    oProdOrderLine = new CSVProdOrderItemLine();
		    oProdOrderLine.LineType = 'I';
		    oProdOrderLine.CsvLineReference = ImporterUtility.CreateLineReference(csvLineNumber);
		    oProdOrderLine.CsvLineNumber = csvLineNumber;

		    // The row subtype must be an integer from 1 to 8. A value such as 9 parses and is
		    // stored, but it is still reported as an invalid subtype.
		    if (fields.Length > 1) {
			    if (!BxCoreUtility.IsEmpty(fields[1])) {
				    if (BxCoreUtility.IntParseable(fields[1])) {
					    oProdOrderLine.RowType = BxCoreUtility.IntParse(fields[1]);
					    if (oProdOrderLine.RowType < 1 || oProdOrderLine.RowType > 8) {
						    IsCorrect = false;
						    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.ImporterInvalidSubtypeFormat(fields[1]));
					    }
				    }
				    else {
					    IsCorrect = false;
					    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.ImporterValueCantBeConvertedFormat(fields[1], L.ImporterRowSubtype));
				    }
			    }
			    else {
				    IsCorrect = false;
				    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.ImporterRowSubtypeEmpty);
			    }
		    }
		    else {
			    IsCorrect = false;
			    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.ImporterLineShort);
		    }
		    if (fields.Length > 2) {
			    if (!BxCoreUtility.IsEmpty(fields[2])) {
				    oProdOrderLine.ItemCode = fields[2];
			    }
			    else {
				    IsCorrect = false;
				    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.ImporterItemCodeEmpty);
			    }
		    }
		    else {
			    IsCorrect = false;
			    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.ImporterLineShort);
		    }
		    // Quantity is checked after RowType on purpose: an empty quantity is allowed, and set
		    // to 0, only when the subtype equals the Operation row type. Any other subtype needs a
		    // number here.
		    if (fields.Length > 3) {
			    if (BxCoreUtility.IsEmpty(fields[3])) {
                    if (oProdOrderLine.RowType == BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSet.VVBOMRowTypeEnum.Operation)) {
					    oProdOrderLine.Quantity = 0;
				    }
				    else {
					    IsCorrect = false;
					    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.ImporterMandatoryFormat(L.Quantity));
				    }
			    }
			    else {
				    if (BxCoreUtility.DoubleParseable(fields[3])) {
					    oProdOrderLine.Quantity = BxCoreUtility.DoubleParse(fields[3]);
				    }
				    else {
					    IsCorrect = false;
					    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.ImporterValueCantBeConvertedFormat(fields[3], L.Quantity));
				    }
			    }
		    }
		    if (fields.Length > 4) {
			    oProdOrderLine.Warehouse = fields[4];
		    }
		    if (fields.Length > 5) {
			    oProdOrderLine.DistrRule = fields[5];
		    }
		    if (fields.Length > 6) {
			    oProdOrderLine.WIPAccount = fields[6];
		    }
		    // Consignation size, drawing position, due date and milestone type have no empty-cell
		    // shortcut; the parse check alone decides.
		    if (fields.Length > 7) {
			    if (BxCoreUtility.DoubleParseable(fields[7])) {
				    oProdOrderLine.ConsigSize = BxCoreUtility.DoubleParse(fields[7]);
			    }
			    else {
				    IsCorrect = false;
				    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.ImporterValueCantBeConvertedFormat(fields[7], L.ConsignationSize));
			    }
		    }
		    if (fields.Length > 8) {
			    if (BxCoreUtility.IntParseable(fields[8])) {
				    oProdOrderLine.DrawingPosNumber = BxCoreUtility.IntParse(fields[8]);
			    }
			    else {
				    IsCorrect = false;
				    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.ImporterValueCantBeConvertedFormat(fields[8], L.DrawingPosNumber));
			    }
		    }
		    if (fields.Length > 9) {
			    if (BxCoreUtility.DateParseable(fields[9])) {
				    oProdOrderLine.DueDate = BxCoreUtility.DateParse(fields[9]);
			    }
			    else {
				    IsCorrect = false;
				    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.ImporterValueCantBeConvertedFormat(fields[9], L.DueDate));
			    }
		    }
		    if (fields.Length > 10) {
			    oProdOrderLine.DueTime = fields[10];
		    }

		    // Manual planning, like the header flags, stores the accepted raw text, while columns
		    // 26, 27, 34 and 36 store the result of BoolParse.
		    if (fields.Length > 11) {
			    if (!BxCoreUtility.IsEmpty(fields[11])) {
				    if (ImporterUtility.BoolParseable(fields[11])) {
					    oProdOrderLine.IsManualPlanning = fields[11];
				    }
				    else {
					    IsCorrect = false;
					    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.ImporterCanOnlyBeYOrNFormat(L.ManualPlanning, fields[11]));
				    }
			    }
		    }
		    // The issue method is compared after ToUpper, so 'm', 'Manual', 'b' and 'backflush'
		    // are all accepted. A zero-length cell defaults to Backflush, and any other text is
		    // reported as invalid.
		    if (fields.Length > 12) {
			    if (fields[12].Length > 0) {
				    string issueMethod = fields[12].ToUpper();
				    if (issueMethod.Equals("MANUAL") || issueMethod.Equals("M")) {
					    oProdOrderLine.IssueMethod = BxPPSDataSet.VVIssueMethodEnum.Manual;
				    }
				    else if (issueMethod.Equals("BACKFLUSH") || issueMethod.Equals("B")) {
					    oProdOrderLine.IssueMethod = BxPPSDataSet.VVIssueMethodEnum.Backflush;
				    }
				    else {
					    IsCorrect = false;
					    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.BoMImporterIssueMethodInvalidFormat(fields[12]));
				    }
			    }
			    else {
				    oProdOrderLine.IssueMethod = BxPPSDataSet.VVIssueMethodEnum.Backflush;
			    }
		    }
		    if (fields.Length > 13) {
			    if (BxCoreUtility.IntParseable(fields[13])) {
				    oProdOrderLine.MilestoneType = BxCoreUtility.IntParse(fields[13]);
			    }
			    else {
				    IsCorrect = false;
				    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.ImporterValueCantBeConvertedFormat(fields[13], L.MilestoneType));
			    }
		    }
		    if (fields.Length > 14) {
			    oProdOrderLine.ProfitCenter = fields[14];
		    }
		    if (fields.Length > 15) {
			    oProdOrderLine.RejectedWarehouse = fields[15];
		    }
		    if (fields.Length > 16) {
			    oProdOrderLine.Comment = fields[16];
		    }
		    // Columns 17 to 23 are the timing values, each parsed as decimal. Like most numeric
		    // columns here they have no empty-cell shortcut.
		    if (fields.Length > 17) {
			    if (BxCoreUtility.DecimalParseable(fields[17])) {
				    oProdOrderLine.BeforeTime = BxCoreUtility.DecimalParse(fields[17]);
			    }
			    else {
				    IsCorrect = false;
				    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.ImporterValueCantBeConvertedFormat(fields[17], L.BeforeTime));
			    }
		    }
		    if (fields.Length > 18) {
			    if (BxCoreUtility.DecimalParseable(fields[18])) {
				    oProdOrderLine.SafetyTime = BxCoreUtility.DecimalParse(fields[18]);
			    }
			    else {
				    IsCorrect = false;
				    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.ImporterValueCantBeConvertedFormat(fields[18], L.SafetyTime));
			    }
		    }
		    if (fields.Length > 19) {
			    if (BxCoreUtility.DecimalParseable(fields[19])) {
				    oProdOrderLine.SetupTime = BxCoreUtility.DecimalParse(fields[19]);
			    }
			    else {
				    IsCorrect = false;
				    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.ImporterValueCantBeConvertedFormat(fields[19], L.SetupTime));
			    }
		    }
		    if (fields.Length > 20) {
			    if (BxCoreUtility.DecimalParseable(fields[20])) {
				    oProdOrderLine.JobTime = BxCoreUtility.DecimalParse(fields[20]);
			    }
			    else {
				    IsCorrect = false;
				    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.ImporterValueCantBeConvertedFormat(fields[20], L.JobTime));
			    }
		    }
		    if (fields.Length > 21) {
			    if (BxCoreUtility.DecimalParseable(fields[21])) {
				    oProdOrderLine.TeardownTime = BxCoreUtility.DecimalParse(fields[21]);
			    }
			    else {
				    IsCorrect = false;
				    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.ImporterValueCantBeConvertedFormat(fields[21], L.TeardownTime));
			    }
		    }
		    if (fields.Length > 22) {
			    if (BxCoreUtility.DecimalParseable(fields[22])) {
				    oProdOrderLine.AfterTime = BxCoreUtility.DecimalParse(fields[22]);
			    }
			    else {
				    IsCorrect = false;
				    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.ImporterValueCantBeConvertedFormat(fields[22], L.AfterTime));
			    }
		    }
		    if (fields.Length > 23) {
			    if (BxCoreUtility.DecimalParseable(fields[23])) {
				    oProdOrderLine.TimeBase = BxCoreUtility.DecimalParse(fields[23]);
			    }
			    else {
				    IsCorrect = false;
				    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.ImporterValueCantBeConvertedFormat(fields[23], L.TimeBase));
			    }
		    }
		    if (fields.Length > 24) {
			    if (BxCoreUtility.IntParseable(fields[24])) {
				    oProdOrderLine.OperationBreak = BxCoreUtility.IntParse(fields[24]);
			    }
			    else {
				    IsCorrect = false;
				    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.ImporterValueCantBeConvertedFormat(fields[24], L.OperationBreakType));
			    }
		    }
		    if (fields.Length > 25) {
			    oProdOrderLine.OperationTimeUoM = fields[25];
		    }
		    // The parallel and overlapping flags are optional: an empty cell leaves them unset,
		    // and any other value must pass BoolParseable before BoolParse converts it.
		    if (fields.Length > 26) {
			    if (!BxCoreUtility.IsEmpty(fields[26])) {
				    if (ImporterUtility.BoolParseable(fields[26])) {
					    oProdOrderLine.IsParallelOperation = BxCoreUtility.BoolParse(fields[26]);
				    }
				    else {
					    IsCorrect = false;
					    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.ImporterCanOnlyBeYOrNFormat(L.IsParallelOperation, fields[26]));
				    }
			    }
		    }
		    if (fields.Length > 27) {
			    if (!BxCoreUtility.IsEmpty(fields[27])) {
				    if (ImporterUtility.BoolParseable(fields[27])) {
					    oProdOrderLine.IsOverlappingOperation = BxCoreUtility.BoolParse(fields[27]);
				    }
				    else {
					    IsCorrect = false;
					    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.ImporterCanOnlyBeYOrNFormat(L.IsOverlappingOperation, fields[27]));
				    }
			    }
		    }
		    if (fields.Length > 28) {
			    if (BxCoreUtility.IntParseable(fields[28])) {
				    oProdOrderLine.MaxParallelOperations = BxCoreUtility.IntParse(fields[28]);
			    }
			    else {
				    IsCorrect = false;
				    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.ImporterValueCantBeConvertedFormat(fields[28], L.MaxParallelOperation));
			    }
		    }
		    if (fields.Length > 29) {
			    if (BxCoreUtility.DecimalParseable(fields[29])) {
				    oProdOrderLine.OverlappingQuantity = BxCoreUtility.DecimalParse(fields[29]);
			    }
			    else {
				    IsCorrect = false;
				    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.ImporterValueCantBeConvertedFormat(fields[29], L.OverlappingQty));
			    }
		    }
		    if (fields.Length > 30) {
			    if (BxCoreUtility.DecimalParseable(fields[30])) {
				    oProdOrderLine.AllocationWindow = BxCoreUtility.DecimalParse(fields[30]);
			    }
			    else {
				    IsCorrect = false;
				    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.ImporterValueCantBeConvertedFormat(fields[30], L.AllocationWindow));
			    }
		    }
		    if (fields.Length > 31) {
			    oProdOrderLine.AllocationWindowUoM = fields[31];
		    }
		    // Minimum job quantity is parsed as decimal, with no empty-cell shortcut.
		    if (fields.Length > 32) {
			    if (BxCoreUtility.DecimalParseable(fields[32])) {
				    oProdOrderLine.MinJobQuantity = BxCoreUtility.DecimalParse(fields[32]);
			    }
			    else {
				    IsCorrect = false;
				    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.ImporterValueCantBeConvertedFormat(fields[32], L.MinJobQty));
			    }
		    }
		    if (fields.Length > 33) {
			    oProdOrderLine.Feature = fields[33];
		    }
		    if (fields.Length > 34) {
			    if (!BxCoreUtility.IsEmpty(fields[34])) {
				    if (ImporterUtility.BoolParseable(fields[34])) {
					    oProdOrderLine.IsMandatoryWorkCenter = BxCoreUtility.BoolParse(fields[34]);
				    }
				    else {
					    IsCorrect = false;
					    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.ImporterCanOnlyBeYOrNFormat(L.IsMandatoryWorkCenter, fields[34]));
				    }
			    }
		    }
		    if (fields.Length > 35) {
			    oProdOrderLine.PreferredWorkCenter = fields[35];
		    }
		    if (fields.Length > 36) {
			    if (!BxCoreUtility.IsEmpty(fields[36])) {
				    if (ImporterUtility.BoolParseable(fields[36])) {
					    oProdOrderLine.IsOutSourced = BxCoreUtility.BoolParse(fields[36]);
				    }
				    else {
					    IsCorrect = false;
					    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.ImporterCanOnlyBeYOrNFormat(L.Outsourcing, fields[36]));
				    }
			    }
		    }
		    // In-house quantity depends on IsOutSourced from column 36, which is why it is parsed
		    // afterwards. When the line is outsourced an empty value is an error; otherwise empty
		    // is allowed. If column 36 was empty or invalid, IsOutSourced keeps its initial value.
		    if (fields.Length > 37) {
			    if (!BxCoreUtility.IsEmpty(fields[37])) {
				    if (BxCoreUtility.DecimalParseable(fields[37])) {
					    oProdOrderLine.InHouseQty = BxCoreUtility.DecimalParse(fields[37]);
				    }
				    else {
					    IsCorrect = false;
					    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.BoMImporterValueCantBeConvertedFormat(fields[37]));
				    }
			    }
			    else {
				    if (oProdOrderLine.IsOutSourced) {
					    IsCorrect = false;
					    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.BoMImporterForOutsourceInHouseQtyMandatory);
				    }
			    }
		    }
		    // Lead time and items per outsourcing unit are optional. Their conversion errors use
		    // the BoM importer message, which names the value but not the column.
		    if (fields.Length > 38) {
			    if (!BxCoreUtility.IsEmpty(fields[38])) {
				    if (BxCoreUtility.IntParseable(fields[38])) {
					    oProdOrderLine.OutsourceLeadTime = BxCoreUtility.IntParse(fields[38]);
				    }
				    else {
					    IsCorrect = false;
					    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.BoMImporterValueCantBeConvertedFormat(fields[38]));
				    }
			    }
		    }
		    if (fields.Length > 39) {
			    oProdOrderLine.OutsourcingUOM = fields[39];
		    }
		    if (fields.Length > 40) {
			    if (!BxCoreUtility.IsEmpty(fields[40])) {
				    if (BxCoreUtility.DecimalParseable(fields[40])) {
					    oProdOrderLine.ItemsPerOutsourcingUnit = BxCoreUtility.DecimalParse(fields[40]);
				    }
				    else {
					    IsCorrect = false;
					    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.BoMImporterValueCantBeConvertedFormat(fields[40]));
				    }
			    }
		    }
		    // Columns 41 and beyond must all be empty, or the whole line is marked incorrect.
		    if (fields.Length > 41) {
			    if (!ImporterUtility.isAllFieldsEmpty(41, fields)) {
				    IsCorrect = false;
				    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.ImporterSurplusValues);
			    }
		    }
		    return IsCorrect;
	    }
	
	    /// <summary>
	    /// Parses an 'S' row. The supplier code in column 1 and the planned quantity in column 2
	    /// are both required when present, and anything from CSV_MAX_FIELDS_IN_SUPPLIER on must be
	    /// empty. Unlike the item and resource parsers, a row too short to contain column 1 or 2
	    /// adds no error here.
	    /// </summary>
	    protected bool ProcessSupplierRow(String[] fields, out CSVOutsourcePartner supplier, long csvLineNumber, List<ImportResultItem> formatErrorList, string prodNo)
	    {
		    bool IsCorrect = true;
		    supplier = new CSVOutsourcePartner();
		    supplier.CsvLineReference = ImporterUtility.CreateLineReference(csvLineNumber);
		    supplier.CsvLineNumber = csvLineNumber;

		    if (fields.Length > 1) {
			    if (!BxCoreUtility.IsEmpty(fields[1])) {
				    supplier.SupplierCode = fields[1];
			    }
			    else {
				    IsCorrect = false;
				    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.BoMImporterSupplierIsEmpty);
			    }
		    }
		    if (fields.Length > 2) {
			    if (!BxCoreUtility.IsEmpty(fields[2])) {
				    if (BxCoreUtility.DecimalParseable(fields[2])) {
					    supplier.PlannedQty = BxCoreUtility.DecimalParse(fields[2]);
				    }
				    else {
					    IsCorrect = false;
					    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.BoMImporterValueCantBeConvertedFormat(fields[2]));
				    }
			    }
			    else {
				    IsCorrect = false;
				    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.BoMImporterPlannedQtyEmpty);
			    }
		    }
		    // The surplus check starts at the shared limit constant, so changing
		    // CSV_MAX_FIELDS_IN_SUPPLIER moves the point where extra columns become errors.
		    if (fields.Length > ImporterUtility.CSV_MAX_FIELDS_IN_SUPPLIER) {
			    if (!ImporterUtility.isAllFieldsEmpty(ImporterUtility.CSV_MAX_FIELDS_IN_SUPPLIER, fields)) {
				    IsCorrect = false;
				    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.ImporterSurplusValues);
			    }
		    }
		    return IsCorrect;
	    }
	
	    /// <summary>
	    /// Parses a 'T' row with one required text in column 1; fields from
	    /// CSV_MAX_FIELDS_IN_TEXTLINE onward must be empty.
	    /// </summary>
	    protected bool ProcessTextRow(String[] fields, out CSVTextLine csvTextLine, long csvLineNumber, List<ImportResultItem> formatErrorList, string prodNo)
	    {
		    bool IsCorrect = true;
		    csvTextLine = new CSVTextLine();
		    csvTextLine.LineType = 'T';
		    csvTextLine.CsvLineReference = ImporterUtility.CreateLineReference(csvLineNumber);
		    csvTextLine.CsvLineNumber = csvLineNumber;

		    if (fields.Length > 1) {
                if (!BxCoreUtility.IsEmpty(fields[1])) {
				    csvTextLine.Text = fields[1];
			    }
			    else {
				    IsCorrect = false;
				    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.BoMImporterTextEmpty);
			    }
		    }
		    if (fields.Length > ImporterUtility.CSV_MAX_FIELDS_IN_TEXTLINE) {
			    if (!ImporterUtility.isAllFieldsEmpty(ImporterUtility.CSV_MAX_FIELDS_IN_TEXTLINE, fields)) {
				    IsCorrect = false;
				    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.ImporterSurplusValues);
			    }
		    }
		    return IsCorrect;
	    }
	
	    /// <summary>
	    /// Parses an 'R' row. The resource code is required, and a row without column 1 is reported
	    /// as short. Quantity is required as a double, and the issue method follows the same
	    /// M/B/blank rules as item rows. Comment, distribution rule and WIP account are copied as
	    /// text, and columns 8 and beyond must be empty.
	    /// </summary>
	    protected bool ProcessResourceRow(String[] fields, out CSVResourceLine oResourceLine, long csvLineNumber, List<ImportResultItem> formatErrorList, string prodNo)
	    {
		    bool IsCorrect = true;
		    oResourceLine = new CSVResourceLine();
		    oResourceLine.LineType = 'R';
		    oResourceLine.CsvLineReference = ImporterUtility.CreateLineReference(csvLineNumber);
		    oResourceLine.CsvLineNumber = csvLineNumber;

		    if (fields.Length > 1) {
			    if (!BxCoreUtility.IsEmpty(fields[1])) {
				    oResourceLine.ResourceCode = fields[1];
			    }
			    else {
				    IsCorrect = false;
				    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.BoMImporterResourceCodeEmpty);
			    }
		    }
		    else {
			    IsCorrect = false;
			    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.ImporterLineShort);
		    }
		    if (fields.Length > 2) {
			    if (!BxCoreUtility.IsEmpty(fields[2])) {
				    if (BxCoreUtility.DoubleParseable(fields[2])) {
					    oResourceLine.Quantity = BxCoreUtility.DoubleParse(fields[2]);
				    }
				    else {
					    IsCorrect = false;
					    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.BoMImporterValueCantBeConvertedFormat(fields[2]));
				    }
			    }
			    else {
				    IsCorrect = false;
				    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.ImporterMandatoryFormat(L.Quantity));
			    }
		    }
		    if (fields.Length > 3) {
			    oResourceLine.Warehouse = fields[3];
		    }
		    if (fields.Length > 4) {
			    if (fields[4].Length > 0) {
				    string issueMethod = fields[4].ToUpper();
				    if (issueMethod.Equals("MANUAL") || issueMethod.Equals("M")) {
					    oResourceLine.IssueMethod = BxPPSDataSet.VVIssueMethodEnum.Manual;
				    }
				    else if (issueMethod.Equals("BACKFLUSH") || issueMethod.Equals("B")) {
					    oResourceLine.IssueMethod = BxPPSDataSet.VVIssueMethodEnum.Backflush;
				    }
				    else {
					    IsCorrect = false;
					    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.BoMImporterIssueMethodInvalidFormat(fields[4]));
				    }
			    }
			    else {
				    oResourceLine.IssueMethod = BxPPSDataSet.VVIssueMethodEnum.Backflush;
			    }
		    }
		    if (fields.Length > 5) {
			    oResourceLine.Comment = fields[5];
		    }
		    if (fields.Length > 6) {
			    oResourceLine.DistrRule = fields[6];
		    }
		    if (fields.Length > 7) {
			    oResourceLine.WIPAccount = fields[7];
		    }
		    if (fields.Length > 8) {
			    if (!ImporterUtility.isAllFieldsEmpty(8, fields)) {
				    IsCorrect = false;
				    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, L.ImporterSurplusValues);
			    }
		    }
		    return IsCorrect;
	    }

	    protected virtual void AddProdOrder(CSVProdOrder currentProdOrder, List<CSVProdOrder> prodOrders, bool isCorrect, List<ImportResultItem> errorList)
	    {
		    if (isCorrect) {
			    if (currentProdOrder.ProdOrderLines.Count > 0 && !BxCoreUtility.IsEmpty(currentProdOrder.ProdOrderHeader)) {
				    prodOrders.Add(currentProdOrder);
				    BxCoreUtility.LogWarning(currentProdOrder.ProdOrderHeader.ProdNo + " items processed and added to list of Bills of Materials (" + currentProdOrder.ProdOrderHeader.CsvLineReference);
			    }
			    else {
                    if (!BxCoreUtility.IsEmpty(currentProdOrder.ProdOrderHeader)) {
					    ImporterUtility.AddResultToList(errorList, 'F', currentProdOrder.ProdOrderHeader.CsvLineNumber, currentProdOrder.ProdOrderHeader.ProdNo, L.ImporterObjectEmptyFormat(L.ProductionOrder));
				    }
				    else {
					    ImporterUtility.AddResultToList(errorList, 'F', 0, "", L.ImporterObjectHeaderEmptyFormat(L.ProductionOrder));
				    }
			    }
		    }
		    else {
			    if (BxCoreUtility.IsEmpty(currentProdOrder.ProdOrderHeader)) {
				    ImporterUtility.AddResultToList(errorList, 'F', 0, "", L.ImporterObjectHeaderEmptyFormat(L.ProductionOrder));
			    }
		    }
	    }

	    /// <summary>
	    /// Only correct lines join the order. A rejected line is dropped without a new entry
	    /// because the row parser already logged its errors, and the order's flag already carries
	    /// the failure.
	    /// </summary>
	    protected virtual void AddProdOrderLine(CSVGeneralLine currentLine, CSVProdOrder currentProdOrder, bool isCorrect)
	    {
		    if (isCorrect) {
			    currentProdOrder.ProdOrderLines.Add(currentLine);
		    }
	    }

	    /// <summary>
	    /// Attaches the supplier to the given CSVBomItemLine only if it parsed correctly.
	    /// </summary>
	    protected virtual void AddSuppliersToOperation(CSVOutsourcePartner currentSupplier, CSVBomItemLine currentBomLine, bool isCorrect)
	    {
		    if (isCorrect) {
			    currentBomLine.OutsourcePartners.Add(currentSupplier);
		    }
	    }

        /// <summary>
        /// Reads the file at path and returns the orders that passed all checks, adding every
        /// problem to errorList. delimiter is the single field separator and comment lists the line
        /// prefixes that TextFieldParser skips. statusDisplay receives Start with the line count
        /// plus one, then one Status per loop pass, then Stop. Exceptions are rethrown wrapped in a
        /// new Exception with the same message.
        /// </summary>
        public List<CSVProdOrder> ProcessProdOrderCSVFile(List<ImportResultItem> errorList, String path, string delimiter, string[] comment, BxPPSStatusDisplayDelegate statusDisplay)
	    {
		    try {
			    using ( Microsoft.VisualBasic.FileIO.TextFieldParser parser = new Microsoft.VisualBasic.FileIO.TextFieldParser(path) ) {
				    try {				
					    // The total from sizeOfCsvFileInLines feeds the Start call and every
					    // status message.
					    int fileLineCount = ImporterUtility.sizeOfCsvFileInLines(path, delimiter);
                        statusDisplay(BxPPSStatusDisplayMessageType.Start, L.ImporterStartPhase1, fileLineCount + 1);
					    parser.CommentTokens = comment;
					    parser.SetDelimiters(new string[] { delimiter });
					    // Quoted fields are enabled so a delimiter inside quotes stays part of the
					    // value.
					    parser.HasFieldsEnclosedInQuotes = true;

					    // State for the read loop: prevLineType is the type of the last row
					    // processed as H, I, accepted S, T or R, with ' ' before any. currentLine,
					    // csvTextLine, oResourceLine and currentSupplier hold the line still
					    // waiting to be committed. A line is added not when its own row is read
					    // but when the next non-'S' row or the end of file arrives, so the
					    // suppliers after an operation item attach first.
					    char prevLineType = ' ';
					    bool suppliersAllowed = false;
					    bool oProdOrderCorrect = true;
					    bool currentLineCorrect = true;
					    // The flags combine downward: a bad supplier clears currentLineCorrect,
					    // and a bad line clears oProdOrderCorrect, so one failing cell rejects the
					    // whole order.
					    bool currentSupplierCorrect = true;
					    List<CSVProdOrder> prodOrders = new List<CSVProdOrder>();
					    CSVProdOrder currentProdOrder = new CSVProdOrder();
					    CSVProdOrderItemLine currentLine = new CSVProdOrderItemLine();
					    CSVTextLine csvTextLine = new CSVTextLine();
					    CSVResourceLine oResourceLine = new CSVResourceLine();
					    CSVOutsourcePartner currentSupplier = new CSVOutsourcePartner();
					    string[] currentRow;
					    while (!parser.EndOfData) {
						    // LineNumber is read before ReadFields here, so the message refers to
						    // the line about to be read.
						    statusDisplay(BxPPSStatusDisplayMessageType.Status, L.ImporterPhase1StatusUpdateFormat(BxCoreUtility.LongToString(parser.LineNumber), fileLineCount), 1);
						    currentRow = parser.ReadFields();

						    // Blank rows are skipped. If the file ends on blank rows, currentRow
						    // holds the last blank row and the checks below handle it.
						    while (ImporterUtility.IsEmptyLine(currentRow) && !parser.EndOfData) {
							    currentRow = parser.ReadFields();
						    }

						    // Rows with fewer than CSV_MIN_FIELDS fields are reported as short and
						    // mark the current order as incorrect.
						    if (currentRow.Length >= ImporterUtility.CSV_MIN_FIELDS) {
							    if (!BxCoreUtility.IsEmpty(currentRow[0])) {
								    // Only the first character of column 0 selects the record
								    // type, and the match is case-sensitive: 'Header' counts as
								    // 'H', but 'h' falls to the default branch.
								    char recordType = currentRow[0][0];
								    // Any row other than a supplier closes the pending line,
								    // committing it before the new row overwrites the pending
								    // objects. After 'S', the last supplier is attached first.
								    // Example: H, I (operation), S1, S2, I2, T. S1 is only parsed,
								    // S2 attaches S1, I2 attaches S2 and commits the first item, T
								    // commits I2, and the end of file commits T and then the
								    // order.
								    if (recordType != 'S') {
									    switch (prevLineType) {
										    case 'S':
											    if (currentSupplierCorrect) {
												    currentLine.OutsourcePartners.Add(currentSupplier);
											    }
											    AddProdOrderLine(currentLine, currentProdOrder, currentLineCorrect);
											    break;
										    case 'I':
											    AddProdOrderLine(currentLine, currentProdOrder, currentLineCorrect);
											    break;
										    case 'T':
											    AddProdOrderLine(csvTextLine, currentProdOrder, currentLineCorrect);
											    break;
										    case 'R':
											    AddProdOrderLine(oResourceLine, currentProdOrder, currentLineCorrect);
											    break;
									    }
								    }
								    switch (recordType) {
									    case 'H':
										    // The previous order is committed only if some row was
										    // processed before, so the first header does not add
										    // an empty order.
										    if (prevLineType != ' ') {
											    AddProdOrder(currentProdOrder, prodOrders, oProdOrderCorrect, errorList);
										    }
										    prevLineType = 'H';
										    suppliersAllowed = false;
										    oProdOrderCorrect = true;
										    currentProdOrder = new CSVProdOrder();
										    CSVProdOrderHeader oProdOrderHeader;
										    // After ReadFields, parser.LineNumber has moved past
										    // the row just read, so one is subtracted to report
										    // that row. The header is stored even when invalid, so
										    // later rows can still label their errors with its
										    // ProdNo.
										    oProdOrderCorrect = ProcessHeaderRow(currentRow, out oProdOrderHeader, parser.LineNumber - 1, errorList);
										    currentProdOrder.ProdOrderHeader = oProdOrderHeader;
										    break;
									    case 'I':
										    // When ProdOrderHeader is empty, for example for rows
										    // before any header, errors are labelled with the
										    // header-empty text instead of a production number.
										    currentLineCorrect = ProcessItemRow(currentRow, out currentLine, parser.LineNumber - 1, errorList, (!BxCoreUtility.IsEmpty(currentProdOrder.ProdOrderHeader) ? currentProdOrder.ProdOrderHeader.ProdNo : L.ImporterObjectHeaderEmptyFormat(L.ProductionOrder)));				
										    oProdOrderCorrect &= currentLineCorrect;
										    prevLineType = 'I';
										    // Suppliers may follow only an item whose subtype is
										    // Operation.
										    suppliersAllowed = currentLine.RowType == BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSet.VVBOMRowTypeEnum.Operation);
										    break;								
									    case 'S':
										    // A supplier is accepted after an operation item or
										    // after another supplier. suppliersAllowed stays true
										    // across consecutive 'S' rows. 'H', 'T' and 'R' rows
										    // clear it.
										    if (suppliersAllowed) {
											    // When the previous row was also a supplier, that
											    // supplier is committed now, before currentSupplier
											    // is replaced; after an item nothing is pending yet.
											    if (prevLineType != 'I') {
												    if (currentSupplierCorrect) {
													    currentLine.OutsourcePartners.Add(currentSupplier);
												    }
											    }
											    currentSupplierCorrect = ProcessSupplierRow(currentRow, out currentSupplier, parser.LineNumber - 1, errorList, (!BxCoreUtility.IsEmpty(currentProdOrder.ProdOrderHeader) ? currentProdOrder.ProdOrderHeader.ProdNo : L.ImporterObjectHeaderEmptyFormat(L.ProductionOrder)));				
											    // A failing supplier also fails its operation line,
											    // so AddProdOrderLine later drops the whole line.
											    currentLineCorrect &= currentSupplierCorrect;
											    oProdOrderCorrect &= currentLineCorrect;
											    prevLineType = 'S';
										    }
										    else {
											    // A supplier that is not allowed here is reported
											    // and fails the order, but prevLineType is left
											    // unchanged.
											    oProdOrderCorrect = false;
											    ImporterUtility.AddResultToList(errorList, 'F', parser.LineNumber - 1, (!BxCoreUtility.IsEmpty(currentProdOrder.ProdOrderHeader) ? currentProdOrder.ProdOrderHeader.ProdNo : L.ImporterObjectHeaderEmptyFormat(L.ProductionOrder)), L.ImporterNotAllowedFormat(recordType.ToString()));
										    }
										    break;
									    case 'T':
										    currentLineCorrect = ProcessTextRow(currentRow, out csvTextLine, parser.LineNumber - 1, errorList, (!BxCoreUtility.IsEmpty(currentProdOrder.ProdOrderHeader) ? currentProdOrder.ProdOrderHeader.ProdNo : L.ImporterObjectHeaderEmptyFormat(L.ProductionOrder)));				
										    oProdOrderCorrect &= currentLineCorrect;
										    prevLineType = 'T';
										    suppliersAllowed = false;
										    break;
									    case 'R':
										    currentLineCorrect = ProcessResourceRow(currentRow, out oResourceLine, parser.LineNumber - 1, errorList, (!BxCoreUtility.IsEmpty(currentProdOrder.ProdOrderHeader) ? currentProdOrder.ProdOrderHeader.ProdNo : L.ImporterObjectHeaderEmptyFormat(L.ProductionOrder)));
										    oProdOrderCorrect &= currentLineCorrect;
										    prevLineType = 'R';
										    suppliersAllowed = false;
										    break;
									    default:
										    oProdOrderCorrect = false;
										    ImporterUtility.AddResultToList(errorList, 'F', parser.LineNumber - 1, (!BxCoreUtility.IsEmpty(currentProdOrder.ProdOrderHeader) ? currentProdOrder.ProdOrderHeader.ProdNo : L.ImporterObjectHeaderEmptyFormat(L.ProductionOrder)), L.ImporterNotSupportedRowTypeFormat(recordType.ToString()));
										    break;
								    }
							    }
							    else {
								    // A row with an empty first column is an error unless the
								    // whole row is empty. By the skip loop above, an empty row can
								    // reach this point only at the end of the file.
								    if (!ImporterUtility.IsEmptyLine(currentRow)) {
									    oProdOrderCorrect = false;
									    ImporterUtility.AddResultToList(errorList, 'F', parser.LineNumber - 1, (!BxCoreUtility.IsEmpty(currentProdOrder.ProdOrderHeader) ? currentProdOrder.ProdOrderHeader.ProdNo : L.ImporterObjectHeaderEmptyFormat(L.ProductionOrder)), L.BoMImporterRowtypeEmpty);
								    }
							    }
						    }
						    else {
							    // A short row fails the current order, even though the order's
							    // header and lines may themselves be valid.
							    oProdOrderCorrect = false;
							    ImporterUtility.AddResultToList(errorList, 'F', parser.LineNumber - 1, (!BxCoreUtility.IsEmpty(currentProdOrder.ProdOrderHeader) ? currentProdOrder.ProdOrderHeader.ProdNo : L.ImporterObjectHeaderEmptyFormat(L.ProductionOrder)), L.ImporterLineShort);
						    }
					    }
					    // Flushes the line still pending at the end of the file, mirroring the
					    // flush inside the loop.
					    switch (prevLineType) {
						    case 'S':
							    if (currentSupplierCorrect) {
								    currentLine.OutsourcePartners.Add(currentSupplier);
							    }
							    AddProdOrderLine(currentLine, currentProdOrder, currentLineCorrect);
							    break;
						    case 'I':
							    AddProdOrderLine(currentLine, currentProdOrder, currentLineCorrect);
							    break;
						    case 'T':
							    AddProdOrderLine(csvTextLine, currentProdOrder, currentLineCorrect);
							    break;
						    case 'R':
							    AddProdOrderLine(oResourceLine, currentProdOrder, currentLineCorrect);
							    break;
					    }
					    // The last order is committed unconditionally. If the file had no header
					    // row, AddProdOrder reports the missing header when ProdOrderHeader counts
					    // as empty.
					    AddProdOrder(currentProdOrder, prodOrders, oProdOrderCorrect, errorList);
					    BxCoreUtility.LogInformation("***** " + BxCoreUtility.LongToString(prodOrders.Count) + " Production Orders have been loaded from file: " + path);				
                        statusDisplay(BxPPSStatusDisplayMessageType.Stop, null, 0);
					    return prodOrders;
				    }
				    finally {
                        // Runs on success and on failure, so the status display receives Stop even
                        // when parsing throws.
                        statusDisplay(BxPPSStatusDisplayMessageType.Stop, null, 0);
				    }
			    }
		    }
		    catch (Exception e) {
			    // The original exception is kept as the InnerException; only its message is copied
			    // to the new one.
			    throw new Exception(e.Message, e);
		    }
	    }

    }
}
