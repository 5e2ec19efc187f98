/*
 * Reads manufacturing operation rows from a delimited CSV file into CSVManOperation objects.
 * ProcessManOpCSVFile opens the file with TextFieldParser, reports progress through the status
 * delegate, skips blank lines and passes each remaining row to ProcessManOpRow, together with its
 * CSV line number and the caller's error list. ProcessManOpRow reads the fields by fixed position:
 * column 0 is the item series, column 1 the operation code, and so on up to column 21, the
 * preferred work center. It checks and converts each field and adds an 'F' entry to the shared
 * list for every bad value. Only rows with no error are returned, so the caller must inspect the
 * error list to learn which rows were dropped.
 */
using System;
using System.Collections.Generic;
using BxDALforADONET;
using BxLibCore;
using static TorveRex.BxPPSBLLModule;
using BxPPSDataSets;
using BxPPSLocalization;
using Microsoft.VisualBasic.FileIO;

namespace TorveRex
{
    /// <summary>
    /// Return object for processManOpCSVFile
    /// </summary>
    public class CSVManOperation
    {
        /// <summary>
        /// Item Series
        /// </summary>
        public string ItemSeries;

        /// <summary>
        /// Operation Code
        /// </summary>
        public string OperationCode;

        /// <summary>
        /// Operation Name
        /// </summary>
        public string OperationName;

        /// <summary>
        /// Is Outsourcable
        /// </summary>
        public bool IsOutsourcable;

        /// <summary>
        /// Item Group
        /// </summary>
        public string ItemGroup;

        /// <summary>
        /// Before Time
        /// </summary>
        public decimal BeforeTime;

        /// <summary>
        /// SafetyTime Time
        /// </summary>
        public decimal SafetyTime;

        /// <summary>
        /// Setup Time
        /// </summary>
        public decimal SetupTime;

        /// <summary>
        /// Job Time
        /// </summary>
        public decimal JobTime;

        /// <summary>
        /// Teardown Time
        /// </summary>
        public decimal TeardownTime;

        /// <summary>
        /// After Time
        /// </summary>
        public decimal AfterTime;

        /// <summary>
        /// Time Base
        /// </summary>
        public decimal TimeBase;

        /// <summary>
        /// Operation Break
        /// </summary>
        public int OperationBreak;

        /// <summary>
        /// Operation Time Uom
        /// </summary>
        public string OperationTimeUoM;

        /// <summary>
        /// Is Parallel Operation
        /// </summary>
        public bool IsParallelOperation;

        /// <summary>
        /// Max Parallel Operations
        /// </summary>
        public int MaxParallelOperations;

        /// <summary>
        /// Allocation Window
        /// </summary>
        public decimal AllocationWindow;

        /// <summary>
        /// Allocation Window Uom
        /// </summary>
        public string AllocationWindowUoM;

        /// <summary>
        /// Min Job Quantity
        /// </summary>
        public decimal MinJobQuantity;

        /// <summary>
        /// Feature
        /// </summary>
        public string Feature;

        /// <summary>
        /// Is Mandatory Work Center
        /// </summary>
        public bool IsMandatoryWorkCenter;

        /// <summary>
        /// Preferred Work Center
        /// </summary>
        public string PreferredWorkCenter;

        /// <summary>
        /// Line reference for csv
        /// </summary>
        public String CsvLineReference = "";

        /// <summary>
        /// Line number in csv
        /// </summary>
        public long CsvLineNumber = 0;
    }

    /// <summary>
    /// CSV Manufacturing Operation Parser
    /// </summary>
    public class CSVManOpParser
    {

        #region Man Op import

        /// <summary>
        /// Process manufacturing operation CSV file lines
        /// </summary>
        /// <param name="manOpLine"></param>
        /// <param name="fields"></param>
        /// <param name="csvLineNumber"></param>
        /// <param name="formatErrorList"></param>
        /// <returns></returns>
        protected bool ProcessManOpRow(String[] fields, out CSVManOperation manOpLine, long csvLineNumber, List<ImportResultItem> formatErrorList)
        {
            // parsedToEnd starts true and is cleared by any failing column; the method never
            // returns early, so one row can add several entries to the error list at once.
            bool parsedToEnd;

            manOpLine = new CSVManOperation();
            // The reference and line number are set before any column is checked, so every error
            // entry and the returned object point back to the same CSV row.
            manOpLine.CsvLineReference = ImporterUtility.CreateLineReference(csvLineNumber);
            manOpLine.CsvLineNumber = csvLineNumber;
            parsedToEnd = true;

            // Column 0 (item series) is optional: an empty or missing value leaves ItemSeries
            // null. A value must pass the integer check but is kept as the original string, not as
            // a parsed number.
            if (fields.Length >= 1)
            {
                if (!BxCoreUtility.IsEmpty(fields[0]))
                {
                    if (BxCoreUtility.IntParseable(fields[0]))
                    {
                        manOpLine.ItemSeries = fields[0];
                    }
                    else
                    {
                        parsedToEnd = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, manOpLine.OperationCode, L.ImporterValueCantBeConvertedFormat(fields[0], L.ItemSeries));
                    }
                }
            }

            // Column 1 (operation code) is mandatory. A row with fewer than two fields gets the
            // "line too short" error instead of the missing-code error. Error entries for the
            // later columns use this code as their reference.
            if (fields.Length > 1)
            {
                if (!BxCoreUtility.IsEmpty(fields[1]))
                {
                    manOpLine.OperationCode = fields[1];
                }
                else
                {
                    parsedToEnd = false;
                    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, "", L.MustDefineOperationCode);
                }
            }
            else
            {
                parsedToEnd = false;
                ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, "", L.ImporterLineShort);
            }

            // The name is copied unchecked; an empty string is accepted.
            if (fields.Length > 2)
            {
                manOpLine.OperationName = fields[2];
            }

            // Outsourcable must pass ImporterUtility.BoolParseable and is converted with
            // BxCoreUtility.BoolParse. The error message tells the user only Y or N is allowed. An
            // empty cell leaves the default of false.
            if (fields.Length > 3)
            {
                if (!BxCoreUtility.IsEmpty(fields[3]))
                {
                    if (ImporterUtility.BoolParseable(fields[3]))
                    {
                        manOpLine.IsOutsourcable = BxCoreUtility.BoolParse(fields[3]);
                    }
                    else
                    {
                        parsedToEnd = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, manOpLine.OperationCode, L.ImporterCanOnlyBeYOrNFormat(L.Outsourcable, fields[3]));
                    }
                }
            }

            // Item group follows the item series rule: it is checked as an integer but stored as
            // the original text, and an empty cell leaves it null.
            if (fields.Length > 4)
            {
                if (!BxCoreUtility.IsEmpty(fields[4]))
                {
                    if (BxCoreUtility.IntParseable(fields[4]))
                    {
                        manOpLine.ItemGroup = fields[4];
                    }
                    else
                    {
                        parsedToEnd = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, manOpLine.OperationCode, L.ImporterValueCantBeConvertedFormat(fields[4], L.ItemGroup));
                    }
                }
            }

            // Columns 5 to 11 are decimal times. For each one except job time, an empty cell
            // leaves the default of 0 and an unparseable value is reported.
            if (fields.Length > 5)
            {
                if (!BxCoreUtility.IsEmpty(fields[5]))
                {
                    if (BxCoreUtility.DecimalParseable(fields[5]))
                    {
                        manOpLine.BeforeTime = BxCoreUtility.DecimalParse(fields[5]);
                    }
                    else
                    {
                        parsedToEnd = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, manOpLine.OperationCode, L.ImporterValueCantBeConvertedFormat(fields[5], L.BeforeTime));
                    }
                }
            }

            if (fields.Length > 6)
            {
                if (!BxCoreUtility.IsEmpty(fields[6]))
                {
                    if (BxCoreUtility.DecimalParseable(fields[6]))
                    {
                        manOpLine.SafetyTime = BxCoreUtility.DecimalParse(fields[6]);
                    }
                    else
                    {
                        parsedToEnd = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, manOpLine.OperationCode, L.ImporterValueCantBeConvertedFormat(fields[6], L.SafetyTime));
                    }
                }
            }

            if (fields.Length > 7)
            {
                if (!BxCoreUtility.IsEmpty(fields[7]))
                {
                    if (BxCoreUtility.DecimalParseable(fields[7]))
                    {
                        manOpLine.SetupTime = BxCoreUtility.DecimalParse(fields[7]);
                    }
                    else
                    {
                        parsedToEnd = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, manOpLine.OperationCode, L.ImporterValueCantBeConvertedFormat(fields[7], L.SetupTime));
                    }
                }
            }

            // Job time (column 8) is the only mandatory time. An empty cell raises the "mandatory"
            // error. A row that ends before column 8 gets no job-time error, because the whole
            // check depends on fields.Length being greater than 8.
            if (fields.Length > 8)
            {
                if (!BxCoreUtility.IsEmpty(fields[8]))
                {
                    if (BxCoreUtility.DecimalParseable(fields[8]))
                    {
                        manOpLine.JobTime = BxCoreUtility.DecimalParse(fields[8]);
                    }
                    else
                    {
                        parsedToEnd = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, manOpLine.OperationCode, L.ImporterValueCantBeConvertedFormat(fields[8], L.JobTime));
                    }
                }
                else
                {
                    parsedToEnd = false;
                    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, manOpLine.OperationCode, L.ImporterMandatoryFormat(L.JobTime));
                }
            }

            if (fields.Length > 9)
            {
                if (!BxCoreUtility.IsEmpty(fields[9]))
                {
                    if (BxCoreUtility.DecimalParseable(fields[9]))
                    {
                        manOpLine.TeardownTime = BxCoreUtility.DecimalParse(fields[9]);
                    }
                    else
                    {
                        parsedToEnd = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, manOpLine.OperationCode, L.ImporterValueCantBeConvertedFormat(fields[9], L.TeardownTime));
                    }
                }
            }

            if (fields.Length > 10)
            {
                if (!BxCoreUtility.IsEmpty(fields[10]))
                {
                    if (BxCoreUtility.DecimalParseable(fields[10]))
                    {
                        manOpLine.AfterTime = BxCoreUtility.DecimalParse(fields[10]);
                    }
                    else
                    {
                        parsedToEnd = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, manOpLine.OperationCode, L.ImporterValueCantBeConvertedFormat(fields[10], L.AfterTime));
                    }
                }
            }

            if (fields.Length > 11)
            {
                if (!BxCoreUtility.IsEmpty(fields[11]))
                {
                    if (BxCoreUtility.DecimalParseable(fields[11]))
                    {
                        manOpLine.TimeBase = BxCoreUtility.DecimalParse(fields[11]);
                    }
                    else
                    {
                        parsedToEnd = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, manOpLine.OperationCode, L.ImporterValueCantBeConvertedFormat(fields[11], L.TimeBase));
                    }
                }
            }

            // Operation break must be an integer; an empty cell leaves 0.
            if (fields.Length > 12)
            {
                if (!BxCoreUtility.IsEmpty(fields[12]))
                {
                    if (BxCoreUtility.IntParseable(fields[12]))
                    {
                        manOpLine.OperationBreak = BxCoreUtility.IntParse(fields[12]);
                    }
                    else
                    {
                        parsedToEnd = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, manOpLine.OperationCode, L.ImporterValueCantBeConvertedFormat(fields[12], L.OperationBreakType));
                    }
                }
            }

            // The time unit of measure is copied unchecked, including empty strings.
            if (fields.Length > 13)
            {
                manOpLine.OperationTimeUoM = fields[13];
            }

            // The parallel flag uses the same boolean check as Outsourcable. A bad value is
            // reported with the generic conversion message rather than the Y/N message.
            if (fields.Length > 14)
            {
                if (!BxCoreUtility.IsEmpty(fields[14]))
                {
                    if (ImporterUtility.BoolParseable(fields[14]))
                    {
                        manOpLine.IsParallelOperation = BxCoreUtility.BoolParse(fields[14]);
                    }
                    else
                    {
                        parsedToEnd = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, manOpLine.OperationCode, L.ImporterValueCantBeConvertedFormat(fields[14], L.IsParallelOperation));
                    }
                }
            }

            // The maximum number of parallel operations must be an integer; an empty cell leaves
            // 0.
            if (fields.Length > 15)
            {
                if (!BxCoreUtility.IsEmpty(fields[15]))
                {
                    if (BxCoreUtility.IntParseable(fields[15]))
                    {
                        manOpLine.MaxParallelOperations = BxCoreUtility.IntParse(fields[15]);
                    }
                    else
                    {
                        parsedToEnd = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, manOpLine.OperationCode, L.ImporterValueCantBeConvertedFormat(fields[15], L.MaxParallelOperation));
                    }
                }
            }

            // Allocation window is a decimal; an empty cell leaves 0.
            if (fields.Length > 16)
            {
                if (!BxCoreUtility.IsEmpty(fields[16]))
                {
                    if (BxCoreUtility.DecimalParseable(fields[16]))
                    {
                        manOpLine.AllocationWindow = BxCoreUtility.DecimalParse(fields[16]);
                    }
                    else
                    {
                        parsedToEnd = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, manOpLine.OperationCode, L.ImporterValueCantBeConvertedFormat(fields[16], L.AllocationWindow));
                    }
                }
            }

            // The allocation window unit is copied unchecked.
            if (fields.Length > 17)
            {
                manOpLine.AllocationWindowUoM = fields[17];
            }

            // Minimum job quantity is a decimal; an empty cell leaves 0.
            if (fields.Length > 18)
            {
                if (!BxCoreUtility.IsEmpty(fields[18]))
                {
                    if (BxCoreUtility.DecimalParseable(fields[18]))
                    {
                        manOpLine.MinJobQuantity = BxCoreUtility.DecimalParse(fields[18]);
                    }
                    else
                    {
                        parsedToEnd = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, manOpLine.OperationCode, L.ImporterValueCantBeConvertedFormat(fields[18], L.MinJobQty));
                    }
                }
            }

            // Feature (column 19) is mandatory only when the row reaches this column. An empty
            // cell is reported, but a row that ends before column 19 is accepted without a
            // feature.
            if (fields.Length > 19)
            {
                if (!BxCoreUtility.IsEmpty(fields[19]))
                {
                    manOpLine.Feature = fields[19];
                }
                else
                {
                    parsedToEnd = false;
                    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, manOpLine.OperationCode, L.ImporterMandatoryFormat(L.Feature));
                }
            }
            // The mandatory work center flag uses the boolean check and the Y/N error message; an
            // empty cell leaves false.
            if (fields.Length > 20)
            {
                if (!BxCoreUtility.IsEmpty(fields[20]))
                {
                    if (ImporterUtility.BoolParseable(fields[20]))
                    {
                        manOpLine.IsMandatoryWorkCenter = BxCoreUtility.BoolParse(fields[20]);
                    }
                    else
                    {
                        parsedToEnd = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, manOpLine.OperationCode, L.ImporterCanOnlyBeYOrNFormat(L.IsMandatoryWorkCenter, fields[20]));
                    }
                }
            }
            // The preferred work center is copied unchecked.
            if (fields.Length > 21)
            {
                manOpLine.PreferredWorkCenter = fields[21];
            }

            // Any column from index 22 onward must be empty according to
            // ImporterUtility.isAllFieldsEmpty, so trailing delimiters are tolerated. For example,
            // 24 fields where fields[23] is "x" produce the surplus-values error and reject the
            // row.
            if (fields.Length > 22)
            {
                if (!ImporterUtility.isAllFieldsEmpty(22, fields))
                {
                        parsedToEnd = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, manOpLine.OperationCode, L.ImporterSurplusValues);
                }
            }

            // On false, manOpLine is still assigned (as an out parameter must be), but
            // ProcessManOpCSVFile discards it and keeps only the errors.
            return parsedToEnd;
        }

        /// <summary>
        /// Processes manufacturing operation CSV file
        /// </summary>
        /// <remarks>After processing return the importErrorList to be filled up with the errors.</remarks>
        /// <param name="errorList"></param>
        /// <param name="path"></param>
        /// <param name="delimiter"></param>
        /// <param name="comment"></param>
        /// <param name="statusDisplay"></param>
        /// <returns></returns>
        public List<CSVManOperation> ProcessManOpCSVFile(List<ImportResultItem> errorList, String path, String delimiter, String[] comment, BxPPSStatusDisplayDelegate statusDisplay)
        {
            // Any exception from the parsing below is caught once here and rethrown with the same
            // message, with the original kept as the inner exception.
            try
            {
                using (TextFieldParser parser = new TextFieldParser(path))
                {
                    try
                    {
                        // The total line count comes from a separate pass over the same path. It
                        // is used only as the progress maximum, and Start receives one more than
                        // this count.
                        int totalNumOfTasks = ImporterUtility.sizeOfCsvFileInLines(path, delimiter);

                        statusDisplay(BxPPSStatusDisplayMessageType.Start, L.ImporterStartPhase1, totalNumOfTasks + 1);

                        // Lines starting with any of the comment tokens are skipped by
                        // TextFieldParser. Fields are split on the single given delimiter, and
                        // quoted fields may contain that delimiter without being split.
                        parser.CommentTokens = comment;
                        parser.SetDelimiters(new String[] { delimiter });
                        parser.HasFieldsEnclosedInQuotes = true;
                        Boolean parsedToEnd = true;

                        CSVManOperation manOpLine;
                        List<CSVManOperation> manOpLines = new List<CSVManOperation>();

                        while (!parser.EndOfData)
                        {
                            // Progress is reported before the read, using parser.LineNumber, which
                            // at this point is the number of the next line to be read.
                            statusDisplay(BxPPSStatusDisplayMessageType.Status, L.ImporterPhase1StatusUpdateFormat(BxCoreUtility.LongToString(parser.LineNumber), totalNumOfTasks), 1);

                            String[] fields = parser.ReadFields();

                            // Empty lines are read past until a non-empty line appears or the data
                            // ends. If the file ends while still on an empty line, that last empty
                            // line is still passed to ProcessManOpRow.
                            while (ImporterUtility.IsEmptyLine(fields) && !parser.EndOfData)  //skip empty line
                            {
                                fields = parser.ReadFields();
                            }

                            // After ReadFields, LineNumber already points at the following line,
                            // so subtracting 1 gives the line just read. For example, after the
                            // first line is read LineNumber is 2, and the row is numbered 1. The
                            // shared errorList gathers the messages for all rows.
                            parsedToEnd = ProcessManOpRow(fields, out manOpLine, parser.LineNumber - 1, errorList);

                            // Rejected rows are left out of the result; their reasons are already
                            // in errorList.
                            if (parsedToEnd)
                            {
                                manOpLines.Add(manOpLine);
                            }
                        }

                        // The return happens inside the inner try, so the finally block sends Stop
                        // before the caller receives the list.
                        return manOpLines;
                    }
                    finally
                    {
                        // Stop, with a null message and 0, closes the progress display whether
                        // parsing ended normally or with an exception, provided the parser was
                        // opened.
                        statusDisplay(BxPPSStatusDisplayMessageType.Stop, null, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                // The wrapper keeps the original message, so callers see the same text but must
                // look at InnerException for the original exception type.
                throw new Exception(ex.Message, ex);
            }
        }
        #endregion
    }
}
