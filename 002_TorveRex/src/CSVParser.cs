using System.Collections.Generic;
using BxLibCore;
using BxPPSLocalization;
using BxPPSDataSets;
using Microsoft.VisualBasic.FileIO;
using System;
using BxPPSBLLModule = TorveRex.BxPPSBLLModule;

namespace TorveRex
{
    /// <summary>
    /// Holds no fields; all parsing state lives in local variables of ProcessCSVFile. The protected
    /// virtual helpers let a subclass change how surplus cells are detected and how parsed rows are
    /// attached to their parents.
    /// </summary>
    public class CSVParser
    {
        /// <summary>
        /// Accepts Y or N in either case, since both sides are upper-cased, so "y" passes; callers
        /// store the original cell text, not the upper-cased form. Every caller in this class
        /// checks the cell with IsEmpty before calling this.
        /// </summary>
        protected bool BoolParseable(string value)
        {
            return value.ToUpper().Equals("Y") || value.ToUpper().Equals("N");
        }

        /// <summary>
        /// Builds the prefix put in front of every logged error for a row; for example 12 gives
        /// "Row 12 : ". A negative number gives the Last line text instead. This happens when the
        /// caller passes TextFieldParser.LineNumber - 1 after the final record, because LineNumber
        /// is -1 once no data is left, so the value passed is -2.
        /// </summary>
        protected string setLineReferenceForMessages(long lineRef)
        {
            //final Pass does not need lineref for error messages
            //but the loader needs it
            string rowRef;
            if (lineRef < 0) rowRef = " Last line :";
            else rowRef = "Row " + BxCoreUtility.LongToString(lineRef) + " : ";
            return rowRef;
        }

        /// <summary>
        /// Parses an H row into a new CSVBomHeader by fixed column position, from ProdNo at index 1
        /// to Timestamp at index 15. Cells beyond the array length leave their properties at the
        /// defaults, so short rows are accepted. Every bad cell is logged and parsing goes on; the
        /// result is false if any check failed, and the header is handed back through the out
        /// parameter either way.
        /// </summary>
        protected bool ProcessHeaderRow(string[] fields, out CSVBomHeader oBomHeader, long csvLineNumber)
        {
            bool ret = true;
            oBomHeader = new CSVBomHeader();
            // The reference is stored on the header so every error message below, and the surplus
            // message at the end, uses the same prefix.
            oBomHeader.CsvLineReference = setLineReferenceForMessages(csvLineNumber);
            oBomHeader.CsvLineNumber = csvLineNumber;
            // Index 0 holds the row type letter already read by the caller, so data starts at
            // index 1.
            if (fields.Length > 1)
            {
                oBomHeader.ProdNo = fields[1];
            }
            if (fields.Length > 2)
            {
                // Numeric cells have no separate empty check, so whether a blank cell passes
                // depends only on DoubleParseable. On failure the property keeps its default and
                // the row is marked bad.
                if (BxCoreUtility.DoubleParseable(fields[2]))
                {
                    oBomHeader.PlanAvgProdSize = BxCoreUtility.DoubleParse(fields[2]);
                }
                else
                {
                    ret = false;
                    BxCoreUtility.LogError(oBomHeader.CsvLineReference + "Value " + fields[2] + " cannot be converted");
                }
            }
            if (fields.Length > 3)
            {
                if (BxCoreUtility.DoubleParseable(fields[3]))
                {
                    oBomHeader.Quantity = BxCoreUtility.DoubleParse(fields[3]);
                }
                else
                {
                    ret = false;
                    BxCoreUtility.LogError(oBomHeader.CsvLineReference + "Value " + fields[3] + " cannot be converted");
                }
            }
            if (fields.Length > 4)
            {
                oBomHeader.Warehouse = fields[4];
            }
            if (fields.Length > 5)
            {
                if (BxCoreUtility.IntParseable(fields[5]))
                {
                    oBomHeader.PriceList = BxCoreUtility.IntParse(fields[5]);
                }
                else
                {
                    ret = false;
                    BxCoreUtility.LogError(oBomHeader.CsvLineReference + "Value " + fields[5] + " cannot be converted");
                }
            }
            if (fields.Length > 6)
            {
                oBomHeader.DistrRule = fields[6];
            }
            if (fields.Length > 7)
            {
                oBomHeader.Project = fields[7];
            }
            if (fields.Length > 8)
            {
                if (BxCoreUtility.DoubleParseable(fields[8]))
                {
                    oBomHeader.CalcBaseQty = BxCoreUtility.DoubleParse(fields[8]);
                }
                else
                {
                    ret = false;
                    BxCoreUtility.LogError(oBomHeader.CsvLineReference + "Value " + fields[8] + " cannot be converted");
                }
            }
            if (fields.Length > 9)
            {
                oBomHeader.CustomCode = fields[9];
            }
            if (fields.Length > 10)
            {
                // Unlike the numeric cells, an empty auto roll cell is allowed; any other value
                // must be Y or N in either case and is stored as written.
                if (!BxCoreUtility.IsEmpty(fields[10]))
                {
                    if (BoolParseable(fields[10]))
                    {
                        oBomHeader.IsAutoRoll = fields[10];
                    }
                    else
                    {
                        ret = false;
                        BxCoreUtility.LogError(oBomHeader.CsvLineReference + "Is Auto Roll can be Y or N. Value " + fields[10] + " cannot be used");
                    }
                }
                else
                {
                    // Blank means N, so IsAutoRoll is always set once the row reaches column 10; a
                    // shorter row leaves the header default.
                    oBomHeader.IsAutoRoll = "N";
                }
            }
            if (fields.Length > 11)
            {
                if (BxCoreUtility.IntParseable(fields[11]))
                {
                    oBomHeader.MileStoneType = BxCoreUtility.IntParse(fields[11]);
                }
                else
                {
                    ret = false;
                    BxCoreUtility.LogError(oBomHeader.CsvLineReference + "Value " + fields[11] + " cannot be converted");
                }
            }
            if (fields.Length > 12)
            {
                if (BxCoreUtility.DoubleParseable(fields[12]))
                {
                    oBomHeader.OperationGranuality = BxCoreUtility.DoubleParse(fields[12]);
                }
                else
                {
                    ret = false;
                    BxCoreUtility.LogError(oBomHeader.CsvLineReference + "Value " + fields[12] + " cannot be converted");
                }
            }
            if (fields.Length > 13)
            {
                if (BxCoreUtility.IntParseable(fields[13]))
                {
                    oBomHeader.RecipeVersion = BxCoreUtility.IntParse(fields[13]);
                }
                else
                {
                    ret = false;
                    BxCoreUtility.LogError(oBomHeader.CsvLineReference + "Value " + fields[13] + " cannot be converted");
                }
            }
            if (fields.Length > 14)
            {
                oBomHeader.RejectedWarehouse = fields[14];
            }
            if (fields.Length > 15)
            {
                oBomHeader.Timestamp = fields[15];
            }

            // Header rows use columns 0 to 15. Any non-empty cell from index 16 on makes the row
            // fail, while trailing empty cells, such as extra delimiters at the end of the line,
            // are tolerated.
            if (isSurplusAttributes('H', 0, fields))
            {
                ret = false;
                BxCoreUtility.LogError(oBomHeader.CsvLineReference + "Surplus value(s) found");
            }

            return ret;
        }

        protected bool ProcessItemRow(string[] fields, out CSVBomLine oBomLine, long csvLineNumber)
        {
            bool ret = true;
            oBomLine = new CSVBomLine();
            oBomLine.CsvLineReference = setLineReferenceForMessages(csvLineNumber);
            oBomLine.CsvLineNumber = csvLineNumber;
            if (fields.Length > 1)
            {
                if (!BxCoreUtility.IsEmpty(fields[1]))
                {
                    if (BxCoreUtility.IntParseable(fields[1]))
                    {
                        oBomLine.LineType = BxCoreUtility.IntParse(fields[1]);
                    }
                    else
                    {
                        ret = false;
                        BxCoreUtility.LogError(oBomLine.CsvLineReference + "Value " + fields[1] + " cannot be converted");
                    }
                }
                else
                {
                    ret = false;
                    BxCoreUtility.LogError(oBomLine.CsvLineReference + "Row subtype is empty");
                }
            }
            else
            {
                ret = false;
                BxCoreUtility.LogError(oBomLine.CsvLineReference + "Line is too short, can't be processed");
            }
            if (fields.Length > 2)
            {
                if (!BxCoreUtility.IsEmpty(fields[2]))
                {
                    oBomLine.ItemCode = fields[2];
                }
                else
                {
                    ret = false;
                    BxCoreUtility.LogError(oBomLine.CsvLineReference + "Itemcode is empty");
                }
            }
            else
            {
                ret = false;
                BxCoreUtility.LogError(oBomLine.CsvLineReference + "Line is too short, can't be processed");
            }
            if (fields.Length > 3)
            {
                if (BxCoreUtility.IsEmpty(fields[3]))
                {
                    // A blank quantity is allowed only for the Phantom line type, where it becomes
                    // 0. If the line type cell failed to parse, LineType still holds its default
                    // value and this comparison uses that default.
                    if (oBomLine.LineType == BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSet.VVBOMRowTypeEnum.Phantom))
                        oBomLine.Quantity = 0;
                    else
                    {
                        ret = false;
                        BxCoreUtility.LogError(oBomLine.CsvLineReference + "Quantity is mandatory");
                    }
                }
                else
                {
                    if (BxCoreUtility.DoubleParseable(fields[3]))
                    {
                        oBomLine.Quantity = BxCoreUtility.DoubleParse(fields[3]);
                    }
                    else
                    {
                        ret = false;
                        BxCoreUtility.LogError(oBomLine.CsvLineReference + "Value " + fields[3] + " cannot be converted");
                    }
                }
            }

            if (fields.Length > 4)
            {
                oBomLine.Warehouse = fields[4];
            }
            if (fields.Length > 5)
            {
                // Only MANUAL or BACKFLUSH, or their first letters, are accepted, in any case. A
                // blank cell gives Backflush, but a row ending before column 5 does not set
                // IssueMethod here and keeps the CSVBomLine default.
                if (fields[5].Length > 0)
                {
                    string method = fields[5].ToUpper();

                    if (method.Equals("MANUAL") || method.Equals("M"))
                    {
                        oBomLine.IssueMethod = BxPPSDataSet.VVIssueMethodEnum.Manual;
                    }
                    else if (method.Equals("BACKFLUSH") || method.Equals("B"))
                    {
                        oBomLine.IssueMethod = BxPPSDataSet.VVIssueMethodEnum.Backflush;
                    }
                    else
                    {
                        ret = false;
                        BxCoreUtility.LogError(oBomLine.CsvLineReference + "Issue method must be M or B. *" + fields[5] + "* cannot be used.");
                    }
                }
                else
                {
                    //set default value, because this is not mandatory
                    oBomLine.IssueMethod = BxPPSDataSet.VVIssueMethodEnum.Backflush;
                }
            }
            if (fields.Length > 6)
            {
                if (BxCoreUtility.IntParseable(fields[6]))
                {
                    oBomLine.MilestoneType = BxCoreUtility.IntParse(fields[6]);
                }
                else
                {
                    ret = false;
                    BxCoreUtility.LogError(oBomLine.CsvLineReference + "Value " + fields[6] + " cannot be converted");
                }
            }
            if (fields.Length > 7)
            {
                if (BxCoreUtility.IntParseable(fields[7]))
                {
                    oBomLine.PriceList = BxCoreUtility.IntParse(fields[7]);
                }
                else
                {
                    ret = false;
                    BxCoreUtility.LogError(oBomLine.CsvLineReference + "Value " + fields[7] + " cannot be converted");
                }
            }
            if (fields.Length > 8)
            {
                oBomLine.Comment = fields[8];
            }
            if (fields.Length > 9)
            {
                oBomLine.DistrRule = fields[9];
            }
            if (fields.Length > 10)
            {
                oBomLine.WIPAccount = fields[10];
            }
            if (fields.Length > 11)
            {
                if (BxCoreUtility.DoubleParseable(fields[11]))
                {
                    oBomLine.ConsigSize = BxCoreUtility.DoubleParse(fields[11]);
                }
                else
                {
                    ret = false;
                    BxCoreUtility.LogError(oBomLine.CsvLineReference + "Value " + fields[11] + " cannot be converted");
                }
            }
            if (fields.Length > 12)
            {
                if (BxCoreUtility.IntParseable(fields[12]))
                {
                    oBomLine.DrawingPosNumber = BxCoreUtility.IntParse(fields[12]);
                }
                else
                {
                    ret = false;
                    BxCoreUtility.LogError(oBomLine.CsvLineReference + "Value " + fields[12] + " cannot be converted");
                }
            }
            if (fields.Length > 13)
            {
                oBomLine.ProfitCenter = fields[13];
            }
            if (fields.Length > 14)
            {
                oBomLine.RejectedWarehouse = fields[14];
            }

            // check values for Decimal parseability
            for (int i = 15; i < 22; i++)
            {
                if (fields.Length > i)
                {
                    if (!BxCoreUtility.IsEmpty(fields[i]))
                    {
                        if (!BxCoreUtility.DecimalParseable(fields[i]))
                        {
                            ret = false;
                            BxCoreUtility.LogError(oBomLine.CsvLineReference + "Value " + fields[i] + " cannot be converted");
                        }
                    }
                }
            }

            // Columns 15 to 21 were checked with DecimalParseable just above, but the time values
            // are stored as the original strings, and only when nothing earlier in the row has
            // failed; a row that already failed leaves all of them unset. Column 22 is copied in
            // the same block without a numeric check.
            if (ret == true)
            {
                // we can process further because all values are already parseable

                if (fields.Length > 15)
                {
                    oBomLine.BeforeTime = fields[15];
                }
                if (fields.Length > 16)
                {
                    oBomLine.SafetyTime = fields[16];
                }
                if (fields.Length > 17)
                {
                    oBomLine.SetupTime = fields[17];
                }
                if (fields.Length > 18)
                {
                    oBomLine.JobTime = fields[18];
                }
                if (fields.Length > 19)
                {
                    oBomLine.TeardownTime = fields[19];
                }
                if (fields.Length > 20)
                {
                    oBomLine.AfterTime = fields[20];
                }
                if (fields.Length > 21)
                {
                    oBomLine.TimeBase = fields[21];
                }
                if (fields.Length > 22)
                {
                    oBomLine.OperationBreak = fields[22];
                }
            } // if ret == true

            // From here on, cells are processed whatever ret is, so later errors are still logged
            // for a row that already failed.
            if (fields.Length > 23)
            {
                oBomLine.OperationTimeUoM = fields[23];
            }
            if (fields.Length > 24)
            {
                if (!BxCoreUtility.IsEmpty(fields[24]))
                {
                    if (BoolParseable(fields[24]))
                    {
                        oBomLine.IsParallelOperation = fields[24];
                    }
                    else
                    {
                        ret = false;
                        BxCoreUtility.LogError(oBomLine.CsvLineReference + "Is Parallel Operation can be Y or N. Value " + fields[24] + " cannot be used");
                    }
                }
            }
            if (fields.Length > 25)
            {
                if (!BxCoreUtility.IsEmpty(fields[25]))
                {
                    if (BoolParseable(fields[25]))
                    {
                        oBomLine.IsOverlappingOperation = fields[25];
                    }
                    else
                    {
                        ret = false;
                        BxCoreUtility.LogError(oBomLine.CsvLineReference + "Is Overlapping Operation can be Y or N. Value " + fields[25] + " cannot be used");
                    }
                }
            }
            if (fields.Length > 26)
            {
                if (!BxCoreUtility.IsEmpty(fields[26]))
                {

                    // Checked as an integer but stored as text, as are the Y/N flags and the
                    // decimal-checked operation values below.
                    if (BxCoreUtility.IntParseable(fields[26]))
                    {
                        oBomLine.MaxParallelOperations = fields[26];
                    }
                    else
                    {
                        ret = false;
                        BxCoreUtility.LogError(oBomLine.CsvLineReference + "Value " + fields[26] + " cannot be converted");
                    }
                }
            }
            if (fields.Length > 27)
            {
                if (!BxCoreUtility.IsEmpty(fields[27]))
                {
                    if (BxCoreUtility.DecimalParseable(fields[27]))
                    {
                        oBomLine.OverlappingQuantity = fields[27];
                    }
                    else
                    {
                        ret = false;
                        BxCoreUtility.LogError(oBomLine.CsvLineReference + "Value " + fields[27] + " cannot be converted");
                    }
                }
            }
            if (fields.Length > 28)
            {
                if (!BxCoreUtility.IsEmpty(fields[28]))
                {
                    if (BxCoreUtility.DecimalParseable(fields[28]))
                    {
                        oBomLine.AllocationWindow = fields[28];
                    }
                    else
                    {
                        ret = false;
                        BxCoreUtility.LogError(oBomLine.CsvLineReference + "Value " + fields[28] + " cannot be converted");
                    }
                }
            }
            if (fields.Length > 29)
            {
                oBomLine.AllocationWindowUoM = fields[29];
            }
            if (fields.Length > 30)
            {
                if (!BxCoreUtility.IsEmpty(fields[30]))
                {
                    if (BxCoreUtility.DecimalParseable(fields[30]))
                    {
                        oBomLine.MinJobQuantity = fields[30];
                    }
                    else
                    {
                        ret = false;
                        BxCoreUtility.LogError(oBomLine.CsvLineReference + "Value " + fields[30] + " cannot be converted");
                    }
                }
            }
            if (fields.Length > 31)
            {
                oBomLine.Feature = fields[31];
            }
            if (fields.Length > 32)
            {
                if (!BxCoreUtility.IsEmpty(fields[32]))
                {
                    if (BoolParseable(fields[32]))
                    {
                        oBomLine.IsMandatoryWorkCenter = fields[32];
                    }
                    else
                    {
                        ret = false;
                        BxCoreUtility.LogError(oBomLine.CsvLineReference + "Is Mandatory Work Center can be Y or N. Value " + fields[32] + " cannot be used");
                    }
                }
            }
            if (fields.Length > 33)
            {
                oBomLine.PreferredWorkCenter = fields[33];
            }
            if (fields.Length > 34)
            {
                if (!BxCoreUtility.IsEmpty(fields[34]))
                {
                    if (BoolParseable(fields[34]))
                    {
                        // IsOutSourced is set from this column before column 35 is read, and the
                        // in-house quantity check relies on it; a blank cell leaves the CSVBomLine
                        // default.
                        oBomLine.IsOutSourced = BxCoreUtility.BoolParse(fields[34]);
                    }
                    else
                    {
                        ret = false;
                        BxCoreUtility.LogError(oBomLine.CsvLineReference + "Outsourcing value can be Y or N. Value " + fields[34] + " cannot be used");
                    }
                }
            }
            if (fields.Length > 35)
            {
                if (!BxCoreUtility.IsEmpty(fields[35]))
                {
                    if (BxCoreUtility.DecimalParseable(fields[35]))
                    {
                        oBomLine.InHouseQty = BxCoreUtility.DecimalParse(fields[35]);
                    }
                    else
                    {
                        ret = false;
                        BxCoreUtility.LogError(oBomLine.CsvLineReference + "Value " + fields[35] + " cannot be converted");
                    }
                }
                else
                {
                    // An empty in-house quantity is an error only on a line flagged as outsourced;
                    // for example, Y in column 34 with column 35 blank fails the row.
                    if (oBomLine.IsOutSourced)
                    {
                        ret = false;
                        BxCoreUtility.LogError(oBomLine.CsvLineReference + "For outsourced operation \"In House Quantity\" is mandatory");
                    }
                }
            }
            if (fields.Length > 36)
            {
                if (!BxCoreUtility.IsEmpty(fields[36]))
                {
                    if (BxCoreUtility.IntParseable(fields[36]))
                    {
                        oBomLine.OutsourceLeadTime = BxCoreUtility.IntParse(fields[36]);
                    }
                    else
                    {
                        ret = false;
                        BxCoreUtility.LogError(oBomLine.CsvLineReference + "Value " + fields[36] + " cannot be converted");
                    }
                }
            }
            if (fields.Length > 37)
            {
                oBomLine.OutsourcingUOM = fields[37];
            }
            if (fields.Length > 38)
            {
                if (!BxCoreUtility.IsEmpty(fields[38]))
                {
                    if (BxCoreUtility.DecimalParseable(fields[38]))
                    {
                        oBomLine.ItemsPerOutsourcingUnit = BxCoreUtility.DecimalParse(fields[38]);
                    }
                    else
                    {
                        ret = false;
                        BxCoreUtility.LogError(oBomLine.CsvLineReference + "Value " + fields[38] + " cannot be converted");
                    }
                }
            }

            // The allowed width depends on the line type: a Phantom line may use columns up to 38,
            // while any other type fails as soon as a cell from column 15 on is non-empty. So the
            // operation columns parsed above are only accepted without error on Phantom lines.
            if (isSurplusAttributes('I', oBomLine.LineType, fields))
            {
                ret = false;
                BxCoreUtility.LogError(oBomLine.CsvLineReference + "Surplus value(s) found");
            }

            return ret;
        }

        /// <summary>
        /// Parses an S row: column 1 is the supplier code and column 2 the planned quantity, both
        /// mandatory when present. Rows shorter than two cells never reach this method, so a row of
        /// exactly two cells skips the quantity check. Anything non-empty from column 3 on is
        /// reported as surplus.
        /// </summary>
        protected bool ProcessSupplierRow(string[] fields, out CSVBoMOutsourcePartner supplier, long csvLineNumber)
        {
            bool ret = true;
            supplier = new CSVBoMOutsourcePartner();
            supplier.CsvLineReference = setLineReferenceForMessages(csvLineNumber);
            supplier.CsvLineNumber = csvLineNumber;
            if (fields.Length > 1)
            {
                if (!BxCoreUtility.IsEmpty(fields[1]))
                {
                     supplier.SupplierCode= fields[1];
                }
                else
                {
                    ret = false;
                    BxCoreUtility.LogError(supplier.CsvLineReference + "Supplier's cardcode is empty");
                }
            }
            if (fields.Length > 2)
            {
                if (!BxCoreUtility.IsEmpty(fields[2]))
                {
                    if (BxCoreUtility.DecimalParseable(fields[2]))
                    {
                        supplier.PlannedQty = BxCoreUtility.DecimalParse(fields[2]);
                    }
                    else
                    {
                        ret = false;
                        BxCoreUtility.LogError(supplier.CsvLineReference + "Value " + fields[2] + " cannot be converted");
                    }
                }
                else
                {
                    ret = false;
                    BxCoreUtility.LogError(supplier.CsvLineReference + "Planned quantiy for outsource is empty");
                }
            }
            if (isSurplusAttributes('S', 0, fields))
            {
                ret = false;
                BxCoreUtility.LogError(supplier.CsvLineReference + "Surplus value(s) found");
            }

            return ret;
        }

       /// <summary>
       /// Returns true when every cell from fromIndex to the end is empty, and also when fromIndex
       /// is at or past the end, because the loop then never runs. It stops at the first non-empty
       /// cell.
       /// </summary>
       protected virtual bool isAllFieldsEmpty(int fromIndex, string[] fields)
        {
            bool ret = true;
            for (int i = fromIndex; i<fields.Length && ret; i++)
            {
                if (!BxCoreUtility.IsEmpty(fields[i]))
                {
                    ret = false;
                }
            }

            return ret;
        }

       protected virtual bool isSurplusAttributes(char type, int lineType, string[] fields)
       {
            bool ret = false;
            switch (type)
            {
                case 'H':
                    if (fields.Length > 16 && !isAllFieldsEmpty(16, fields))
                    {
                        ret = true;
                    }
                    break;
                case 'I':
                    if (lineType == BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSet.VVBOMRowTypeEnum.Phantom))
                    {
                        if (fields.Length > 39 && !isAllFieldsEmpty(39,fields))
                        {
                            ret = true;
                        }
                    }
                    else if (lineType == BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSet.VVBOMRowTypeEnum.Resource))
                    {
                        // The Resource branch and the final branch for other line types apply the
                        // same limit, so only Phantom changes the result.
                        if (fields.Length > 15 && !isAllFieldsEmpty(15, fields))
                        {
                            ret = true;
                        }
                    }
                    else //Item
                    {
                        if (fields.Length > 15 && !isAllFieldsEmpty(15, fields))
                        {
                            ret = true;
                        }
                    }
                    break;
                case 'S':
                    if (fields.Length > 3 && !isAllFieldsEmpty(3, fields))
                    {
                        ret = true;
                    }                    
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Closes the BoM currently being built. It is added to boms only when it passed every
        /// check, has at least one line and has a non-empty header; otherwise an error is logged
        /// and, when a header exists, its ProdNo goes into errorList. For example, a header
        /// followed by the end of file arrives here with no lines and is reported as empty.
        /// </summary>
        protected virtual void AddBoM(CSVBoM currentBom, List<CSVBoM> boms, bool isCorrect, List<string> errorList)
        {
            if (isCorrect)
            {
                if (currentBom.BomLines.Count > 0 && !BxCoreUtility.IsEmpty(currentBom.BomHeader))
                {
                    boms.Add(currentBom);
                    BxCoreUtility.LogInformation(currentBom.BomHeader.ProdNo + " item processed and added to list of Bills of Materials");
                }
                else
                {
                    if (!BxCoreUtility.IsEmpty(currentBom.BomHeader))
                    {
                        BxCoreUtility.LogError(currentBom.BomHeader.ProdNo + ": is empty, hasn't been added");
                        errorList.Add(currentBom.BomHeader.ProdNo);
                    }
                    else
                    {
                        BxCoreUtility.LogError("Something is wrong, prodNo is empty");
                    }                    
                }
            }
            else
            {
                if (!BxCoreUtility.IsEmpty(currentBom.BomHeader))
                {
                    BxCoreUtility.LogError(currentBom.BomHeader.ProdNo + ": error found, hasn't been added");
                    errorList.Add(currentBom.BomHeader.ProdNo);
                }
                else
                {
                    BxCoreUtility.LogError("Something is wrong, prodNo is empty");
                }
            }
        }

        /// <summary>
        /// Attaches a finished line only when it passed. A failing line is dropped, and because its
        /// result was also folded into BoMIsCorrect the whole BoM is rejected later as well.
        /// </summary>
        protected virtual void AddBoMLine(CSVBomLine currentBomLine, CSVBoM currentBom, bool isCorrect)
        {
            if (isCorrect)
            {
                currentBom.BomLines.Add(currentBomLine);
            }
        }

        /// <summary>
        /// Attaches a finished partner row to its line only when it passed. A failure was already
        /// folded into lineIsCorrect, so that line is dropped too.
        /// </summary>
        protected virtual void AddSuppliersToOperation(CSVBoMOutsourcePartner currentSupplier, CSVBomLine currentBomLine, bool isCorrect)
        {
            if (isCorrect)
            {
                currentBomLine.OutsourcePartners.Add(currentSupplier);
            }
        }

        /// <summary>
        /// Counts the records TextFieldParser returns for the file, opening it separately from the
        /// main reader. No comment tokens are set here, so comment rows are counted, and a quoted
        /// field spanning several physical lines counts as one record. Any exception is rethrown
        /// wrapped, keeping the message and the original as inner exception.
        /// </summary>
        public int sizeOfCsvFileInLines(string path, string delimiter)
        {
            try
            {
                using (TextFieldParser TxtFileReader = new TextFieldParser(path))
                {
                    TxtFileReader.SetDelimiters(new string[] { delimiter });
                    TxtFileReader.HasFieldsEnclosedInQuotes = true;

                    int lines = 0;
                    while (!TxtFileReader.EndOfData)
                    {
                        string[] currentRow = TxtFileReader.ReadFields();
                        lines++;
                    }
                    return lines;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }            
        }

        public List<CSVBoM> ProcessCSVFile(out List<string> errorList, string path, string delimiter, string[] comment, BxPPSBLLModule.BxPPSStatusDisplayDelegate statusDisplay)
        {
            try
            {
                using (TextFieldParser TxtFileReader = new TextFieldParser(path))
                {
                    try
                    {
                        // The count is taken before any record is read, so the progress display
                        // starts with a known total; the Start call passes that count plus one.
                        int linesInCsvFile = sizeOfCsvFileInLines(path, delimiter);
                        statusDisplay(BxPPSBLLModule.BxPPSStatusDisplayMessageType.Start, L.BoMImporterStartPhase1, linesInCsvFile + 1);

                        // specify where fields are located
                        TxtFileReader.CommentTokens = comment;
                        // Quoted fields may contain the delimiter; the counting pass uses the same
                        // delimiter and quote settings but no comment tokens.
                        TxtFileReader.SetDelimiters(new string[] { delimiter });

                        TxtFileReader.HasFieldsEnclosedInQuotes = true;

                        char previousRow = ' ';
                        bool outsource = false;
                        bool BoMIsCorrect = true;
                        bool lineIsCorrect = true;
                        bool supplierIsCorrect = true;

                        errorList = new List<string>();
                        List<CSVBoM> boms = new List<CSVBoM>();
                        // These are the pending BoM, line and partner. Each is attached to its
                        // parent only when a later row or the end of file closes it, in the order
                        // partner, then line, then BoM.
                        CSVBoM currentBom = new CSVBoM();
                        CSVBomLine currentBomLine = new CSVBomLine();
                        CSVBoMOutsourcePartner currentSupplier = new CSVBoMOutsourcePartner();
                        // import data
                        while (!TxtFileReader.EndOfData)
                        {
                            // Before ReadFields, LineNumber is the number of the line about to be
                            // read, so the status shows the current position against the counted
                            // total.
                            statusDisplay(BxPPSBLLModule.BxPPSStatusDisplayMessageType.Status,
                                    L.BoMImporterPhase1StatusUpdateFormat(BxCoreUtility.LongToString(TxtFileReader.LineNumber), linesInCsvFile), 1);

                            string[] fields = TxtFileReader.ReadFields();
                            // A record needs at least a type cell and one data cell. A shorter
                            // record, or one with an empty type cell, marks the current BoM as
                            // failed without changing previousRow.
                            if (fields.Length >= 2)
                            {
                                if (!BxCoreUtility.IsEmpty(fields[0]))
                                {                                    
                                    // Only the first character of the type cell is used, so a cell
                                    // such as "Header" is handled as an H row.
                                    char rowType = fields[0][0];
                                    switch (rowType)
                                    {
                                        case 'H':
                                            // Two headers in a row mean the previous one had no
                                            // lines. It is reported as empty and listed in
                                            // errorList without going through AddBoM, then
                                            // replaced below.
                                            if (previousRow == 'H')
                                            {
                                                if (!BxCoreUtility.IsEmpty(currentBom.BomHeader))
                                                {
                                                    BxCoreUtility.LogError(currentBom.BomHeader.ProdNo + ": is empty, hasn't been added");
                                                    errorList.Add(currentBom.BomHeader.ProdNo);
                                                }
                                                else
                                                {
                                                    BxCoreUtility.LogError("Something is wrong, prodNo is empty");
                                                }                                                
                                            }
                                            if (previousRow == 'S' || previousRow == 'I')
                                            {
                                                if (previousRow == 'S')
                                                {
                                                    AddSuppliersToOperation(currentSupplier, currentBomLine, supplierIsCorrect);
                                                }
                                                //add line
                                                AddBoMLine(currentBomLine, currentBom, lineIsCorrect);

                                                // add BoM when found new header
                                                AddBoM(currentBom, boms, BoMIsCorrect, errorList);
                                            }                                            
                                            previousRow = 'H';
                                            outsource = false;
                                            BoMIsCorrect = true;
                                            currentBom = new CSVBoM();
                                            CSVBomHeader oBomHeader;
                                            // LineNumber - 1 is the line just read, since after
                                            // ReadFields LineNumber already points past it; on the
                                            // final record it is -1, so -2 is passed and the
                                            // message says Last line. The header result replaces
                                            // the BoM status, so the new BoM starts its error
                                            // tracking fresh.
                                            BoMIsCorrect = ProcessHeaderRow(fields, out oBomHeader, TxtFileReader.LineNumber-1);
                                            currentBom.BomHeader = oBomHeader;
                                            break;

                                        case 'I':
                                            if (previousRow == 'S')
                                            {
                                                AddSuppliersToOperation(currentSupplier, currentBomLine, supplierIsCorrect);
                                            }

                                            if (previousRow != 'H')
                                            {
                                                //add line
                                                AddBoMLine(currentBomLine, currentBom, lineIsCorrect);
                                            }

                                            //process data
                                            lineIsCorrect = ProcessItemRow(fields, out currentBomLine, TxtFileReader.LineNumber - 1);
                                            // A failing line marks the whole BoM as failed, even
                                            // though AddBoMLine would only drop this line.
                                            BoMIsCorrect &= lineIsCorrect;
                                            previousRow = 'I';
                                            // Only a Phantom line can be followed by S rows; any
                                            // other line type makes a following S row an error.
                                            outsource = (currentBomLine.LineType == BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSet.VVBOMRowTypeEnum.Phantom));

                                            break;

                                        case 'S':
                                            if (outsource)
                                            {
                                                if (previousRow != 'I')
                                                {
                                                    AddSuppliersToOperation(currentSupplier, currentBomLine, supplierIsCorrect);
                                                }                                                
                                                supplierIsCorrect = ProcessSupplierRow(fields, out currentSupplier, TxtFileReader.LineNumber-1);
                                                // A failing partner fails its line, which AddBoMLine
                                                // then drops, and through that the BoM.
                                                lineIsCorrect &= supplierIsCorrect;
                                                BoMIsCorrect &= lineIsCorrect;
                                                previousRow = 'S';
                                            }
                                            else
                                            {
                                                // An S row with no Phantom line open fails the BoM,
                                                // is not parsed, and leaves previousRow as it was,
                                                // so the next row still closes the earlier objects
                                                // normally.
                                                BoMIsCorrect = false;
                                                BxCoreUtility.LogError(setLineReferenceForMessages(TxtFileReader.LineNumber-1) + rowType.ToString() + " is not allowed here.");
                                            }
                                            break;

                                        default:
                                            // Any other type letter fails the current BoM and the
                                            // row's data is ignored.
                                            BoMIsCorrect = false;
                                            BxCoreUtility.LogError(setLineReferenceForMessages(TxtFileReader.LineNumber - 1) + rowType.ToString() + " is not supported");
                                            break;
                                    }
                                }
                                else
                                {
                                    BoMIsCorrect = false;
                                    BxCoreUtility.LogError(setLineReferenceForMessages(TxtFileReader.LineNumber - 1) + "row type is empty");
                                }                                
                            }
                            else
                            {
                                BoMIsCorrect = false;
                                BxCoreUtility.LogError(setLineReferenceForMessages(TxtFileReader.LineNumber - 1) + "too short, can't be processed");
                            }

                        }
                        // At end of file the pending objects are closed in the same order as for a
                        // new header: partner, line, then the BoM.
                        if (previousRow == 'S')
                        {
                            AddSuppliersToOperation(currentSupplier, currentBomLine, supplierIsCorrect);
                        }

                        //some job if left, add to the bom list and the line to BoM
                        if (previousRow != 'H')
                        {
                            // Skipped when the last row was a header, so a trailing header reaches
                            // AddBoM with no lines and is reported as empty.
                            AddBoMLine(currentBomLine, currentBom, lineIsCorrect);
                        }
                        AddBoM(currentBom, boms, BoMIsCorrect, errorList);

                        BxCoreUtility.LogInformation("***** " + BxCoreUtility.LongToString((long)boms.Count) + " BoMs have been loaded from file: " + path);

                        statusDisplay(BxPPSBLLModule.BxPPSStatusDisplayMessageType.Stop, null, 0);

                        return boms;
                    }
                    finally
                    {
                        // Runs on success and on error, so the display is stopped even when
                        // parsing throws; on success this follows the Stop sent before the return.
                        statusDisplay(BxPPSBLLModule.BxPPSStatusDisplayMessageType.Stop, null, 0);
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including opening the file, is rethrown as a plain Exception
                // carrying the original message and the original as inner exception. The caller
                // then gets neither a result list nor an error list.
                throw new Exception(ex.Message, ex);
            }
        }
    }
}
