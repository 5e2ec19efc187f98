/*
 * Reads a delimited bill-of-materials file and turns it into a list of CSVBoM objects. Format
 * problems are collected into an error list, so parsing does not stop at the first one.
 * ProcessBoMCSVFile reads rows with TextFieldParser and dispatches on the first character of the
 * first field: H starts a new BoM, I, T and R add item, text and resource lines, and S adds
 * outsourcing suppliers to the preceding activity item line. Each Process*Row method builds one
 * object from positional fields and returns whether it was valid, and AddBoMLine,
 * AddSuppliersToOperation and AddBoM drop whatever was invalid. A line is added only when the next
 * non-supplier row arrives or the file ends, because supplier rows may still follow it.
 */
namespace TorveRex
{
    using BxLibCore;
    using BxPPSDALModules;
    using BxPPSDataSets;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// The class has no fields. All parse state lives in locals of ProcessBoMCSVFile, so an
    /// instance carries nothing from one file to the next. The protected virtual members let a
    /// subclass change how lines, suppliers and BoMs are accepted and how surplus columns are
    /// detected.
    /// </summary>
    public class CSVBoMParser
    {
        /// <summary>
        /// Parses an H row into a new CSVBomHeader. The header is returned through out even when
        /// invalid, so the caller can still read ProdNo and the line number. Fields are positional
        /// from index 1, because index 0 holds the row type. A missing trailing column just leaves
        /// its property unset. A column that is present but fails its parse check adds an 'F' entry
        /// and makes the result false. Checking continues after an error, so every problem on the
        /// row is reported at once.
        /// </summary>
        protected bool ProcessHeaderRow(string[] fields, out CSVBomHeader oBomHeader, long csvLineNumber, List<ImportResultItem> formatErrorList)
        {
            bool isCorrect = true;
            oBomHeader = new CSVBomHeader();
            oBomHeader.CsvLineReference = ImporterUtility.CreateLineReference(csvLineNumber);
            oBomHeader.CsvLineNumber = csvLineNumber;
            // ProdNo is read first because every later error on this row is tagged with it. On a
            // row with only a type field, errors carry ProdNo's initial value.
            if (fields.Length > 1)
            {
                oBomHeader.ProdNo = fields[1];
            }
            if (fields.Length > 2)
            {
                // Empty text is not special-cased here as it is for IsAutoRoll, so whether an
                // empty PlanAvgProdSize column is accepted depends only on DoubleParseable.
                if (BxLibCore.BxCoreUtility.DoubleParseable(fields[2]))
                {
                    oBomHeader.PlanAvgProdSize = BxLibCore.BxCoreUtility.DoubleParse(fields[2]);
                }
                else
                {
                    isCorrect = false;
                    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, oBomHeader.ProdNo, BxPPSLocalization.L.BoMImporterValueCantBeConvertedFormat(fields[2]));
                }
            }
            if (fields.Length > 3)
            {
                if (BxLibCore.BxCoreUtility.DoubleParseable(fields[3]))
                {
                    oBomHeader.Quantity = BxLibCore.BxCoreUtility.DoubleParse(fields[3]);
                }
                else
                {
                    isCorrect = false;
                    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, oBomHeader.ProdNo, BxPPSLocalization.L.BoMImporterValueCantBeConvertedFormat(fields[3]));
                }
            }
            if (fields.Length > 4)
            {
                oBomHeader.Warehouse = fields[4];
            }
            // PriceList must be integer text; for example "1.5" fails IntParseable and is reported
            // with the raw value.
            if (fields.Length > 5)
            {
                if (BxLibCore.BxCoreUtility.IntParseable(fields[5]))
                {
                    oBomHeader.PriceList = BxLibCore.BxCoreUtility.IntParse(fields[5]);
                }
                else
                {
                    isCorrect = false;
                    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, oBomHeader.ProdNo, BxPPSLocalization.L.BoMImporterValueCantBeConvertedFormat(fields[5]));
                }
            }
            // DistrRule and Project are copied as raw text with no validation; any checking of
            // them happens outside this method.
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
                if (BxLibCore.BxCoreUtility.DoubleParseable(fields[8]))
                {
                    oBomHeader.CalcBaseQty = BxLibCore.BxCoreUtility.DoubleParse(fields[8]);
                }
                else
                {
                    isCorrect = false;
                    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, oBomHeader.ProdNo, BxPPSLocalization.L.BoMImporterValueCantBeConvertedFormat(fields[8]));
                }
            }
            if (fields.Length > 9)
            {
                oBomHeader.CustomCode = fields[9];
            }
            if (fields.Length > 10)
            {
                // An empty IsAutoRoll defaults to "N". A non-empty value must pass
                // ImporterUtility.BoolParseable and is stored as the original string, not
                // converted to a bool. On a row with ten or fewer fields the property is not
                // touched at all.
                if (!BxLibCore.BxCoreUtility.IsEmpty(fields[10]))
                {
                    if (ImporterUtility.BoolParseable(fields[10]))
                    {
                        oBomHeader.IsAutoRoll = fields[10];
                    }
                    else
                    {
                        isCorrect = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, oBomHeader.ProdNo, BxPPSLocalization.L.ImporterCanOnlyBeYOrNFormat(BxPPSLocalization.L.IsAutoRoll, fields[10]));
                    }
                }
                else
                {
                    oBomHeader.IsAutoRoll = "N";
                }
            }
            // MileStoneType and RecipeVersion below are integer-only, while OperationGranuality
            // accepts any DoubleParseable text.
            if (fields.Length > 11)
            {
                if (BxLibCore.BxCoreUtility.IntParseable(fields[11]))
                {
                    oBomHeader.MileStoneType = BxLibCore.BxCoreUtility.IntParse(fields[11]);
                }
                else
                {
                    isCorrect = false;
                    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, oBomHeader.ProdNo, BxPPSLocalization.L.BoMImporterValueCantBeConvertedFormat(fields[11]));
                }
            }
            if (fields.Length > 12)
            {
                if (BxLibCore.BxCoreUtility.DoubleParseable(fields[12]))
                {
                    oBomHeader.OperationGranuality = BxLibCore.BxCoreUtility.DoubleParse(fields[12]);
                }
                else
                {
                    isCorrect = false;
                    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, oBomHeader.ProdNo, BxPPSLocalization.L.BoMImporterValueCantBeConvertedFormat(fields[12]));
                }
            }
            if (fields.Length > 13)
            {
                if (BxLibCore.BxCoreUtility.IntParseable(fields[13]))
                {
                   oBomHeader.RecipeVersion = BxLibCore.BxCoreUtility.IntParse(fields[13]);
                }
                else
                {
                    isCorrect = false;
                    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, oBomHeader.ProdNo, BxPPSLocalization.L.BoMImporterValueCantBeConvertedFormat(fields[13]));
                }
            }
            if (fields.Length > 14)
            {
                oBomHeader.RejectedWarehouse = fields[14];
            }
            // Timestamp is kept as raw text with no format check.
            if (fields.Length > 15)
            {
                oBomHeader.Timestamp = fields[15];
            }
            // Surplus columns are checked last, so a surplus error is added on top of any field
            // errors found above.
            if (isSurplusAttributes('H', 0, fields))
            {
                isCorrect = false;
                ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, oBomHeader.ProdNo, BxPPSLocalization.L.ImporterSurplusValues);
            }
            return isCorrect;
        }

        protected bool ProcessItemRow(string[] fields, out CSVBomItemLine oBomLine, long csvLineNumber, List<ImportResultItem> formatErrorList, string prodNo)
        {
            bool isCorrect = true;
            oBomLine = new CSVBomItemLine();
            oBomLine.LineType = 'I';
            oBomLine.CsvLineReference = ImporterUtility.CreateLineReference(csvLineNumber);
            oBomLine.CsvLineNumber = csvLineNumber;
            if (fields.Length > 1)
            {
                if (!BxLibCore.BxCoreUtility.IsEmpty(fields[1]))
                {
                    if (BxLibCore.BxCoreUtility.IntParseable(fields[1]))
                    {
                        oBomLine.RowType = BxLibCore.BxCoreUtility.IntParse(fields[1]);
                        // Valid subtypes are 1 to 8 inclusive. For example, "9" and "0" parse but
                        // are rejected. The out-of-range number still stays in RowType, so later
                        // checks on this row see it.
                        if ((oBomLine.RowType < 1) || (oBomLine.RowType > 8))
                        {
                            isCorrect = false;
                            ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.ImporterInvalidSubtypeFormat(fields[1]));
                        }
                    }
                    else
                    {
                        isCorrect = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.BoMImporterValueCantBeConvertedFormat(fields[1]));
                    }
                }
                else
                {
                    isCorrect = false;
                    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.ImporterRowSubtypeEmpty);
                }
            }
            else
            {
                isCorrect = false;
                ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.ImporterLineShort);
            }
            if (fields.Length > 2)
            {
                if (!BxLibCore.BxCoreUtility.IsEmpty(fields[2]))
                {
                    oBomLine.ItemCode = fields[2];
                }
                else
                {
                    isCorrect = false;
                    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.ImporterItemCodeEmpty);
                }
            }
            else
            {
                isCorrect = false;
                ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.ImporterLineShort);
            }
            if (fields.Length > 3)
            {
                // An empty Quantity is allowed only for the Activity subtype, where it becomes
                // 0.0; for any other subtype it is a mandatory-field error. If the subtype failed
                // to parse, RowType keeps its initial value for this comparison.
                if (BxLibCore.BxCoreUtility.IsEmpty(fields[3]))
                {
                    if (oBomLine.RowType == BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSet.VVBOMRowTypeEnum.Activity))
                    {
                        oBomLine.Quantity = 0.0;
                    }
                    else
                    {
                        isCorrect = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.ImporterMandatoryFormat(BxPPSLocalization.L.Quantity));
                    }
                }
                else
                {
                    if (BxLibCore.BxCoreUtility.DoubleParseable(fields[3]))
                    {
                        oBomLine.Quantity = BxLibCore.BxCoreUtility.DoubleParse(fields[3]);
                    }
                    else
                    {
                        isCorrect = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.BoMImporterValueCantBeConvertedFormat(fields[3]));
                    }
                }
            }
            // Warehouse is copied as given, with no existence or format check.
            if (fields.Length > 4)
            {
                oBomLine.Warehouse = fields[4];
            }
            if (fields.Length > 5)
            {
                if (fields[5].Length > 0)
                {
                    // Matching ignores case through ToUpper. "m" or "manual" gives Manual, "b" or
                    // "backflush" gives Backflush, and anything else, such as "back", is rejected.
                    // An empty column defaults to Backflush. When the row ends before index 5,
                    // IssueMethod keeps its initial value.
                    string strIssueModeEnumString = fields[5].ToUpper();
                    if (strIssueModeEnumString.Equals("MANUAL") || strIssueModeEnumString.Equals("M"))
                    {
                        oBomLine.IssueMethod = BxPPSDataSet.VVIssueMethodEnum.Manual;
                    }
                    else
                    {
                        if (strIssueModeEnumString.Equals("BACKFLUSH") || strIssueModeEnumString.Equals("B"))
                        {
                            oBomLine.IssueMethod = BxPPSDataSet.VVIssueMethodEnum.Backflush;
                        }
                        else
                        {
                            isCorrect = false;
                            ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.BoMImporterIssueMethodInvalidFormat(fields[5]));
                        }
                    }
                }
                else
                {
                    oBomLine.IssueMethod = BxPPSDataSet.VVIssueMethodEnum.Backflush;
                }
            }
            // MilestoneType and PriceList have no empty-text branch, so an empty column passes
            // only if IntParseable accepts it.
            if (fields.Length > 6)
            {
                if (BxLibCore.BxCoreUtility.IntParseable(fields[6]))
                {
                    oBomLine.MilestoneType = BxLibCore.BxCoreUtility.IntParse(fields[6]);
                }
                else
                {
                    isCorrect = false;
                    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.BoMImporterValueCantBeConvertedFormat(fields[6]));
                }
            }
            if (fields.Length > 7)
            {
                if (BxLibCore.BxCoreUtility.IntParseable(fields[7]))
                {
                    oBomLine.PriceList = BxLibCore.BxCoreUtility.IntParse(fields[7]);
                }
                else
                {
                    isCorrect = false;
                    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.BoMImporterValueCantBeConvertedFormat(fields[7]));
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
            // ConsigSize is parsed as a double and DrawingPosNumber as an integer. ProfitCenter
            // and RejectedWarehouse after them are raw text.
            if (fields.Length > 11)
            {
                if (BxLibCore.BxCoreUtility.DoubleParseable(fields[11]))
                {
                    oBomLine.ConsigSize = BxLibCore.BxCoreUtility.DoubleParse(fields[11]);
                }
                else
                {
                    isCorrect = false;
                    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.BoMImporterValueCantBeConvertedFormat(fields[11]));
                }
            }
            if (fields.Length > 12)
            {
                if (BxLibCore.BxCoreUtility.IntParseable(fields[12]))
                {
                    oBomLine.DrawingPosNumber = BxLibCore.BxCoreUtility.IntParse(fields[12]);
                }
                else
                {
                    isCorrect = false;
                    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.BoMImporterValueCantBeConvertedFormat(fields[12]));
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
            // Pre-validates the time columns before any are stored: each index from 15 up to, but
            // not including, 0x16 (that is, 15 through 21) must be empty or DecimalParseable. Each
            // bad value adds its own error.
            for (int i = 15; i < 0x16; i++)
            {
                if ((fields.Length > i) && (!BxLibCore.BxCoreUtility.IsEmpty(fields[i]) && !BxLibCore.BxCoreUtility.DecimalParseable(fields[i])))
                {
                    isCorrect = false;
                    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.BoMImporterValueCantBeConvertedFormat(fields[i]));
                }
            }
            // The time strings are copied only when the row has no error so far, including errors
            // in fields 1 to 14, so a rejected row leaves these properties unset. Values are kept
            // as their original text, not as parsed decimals.
            if (isCorrect)
            {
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
            }
            // From here on, each optional column is checked only when it is non-empty. An empty
            // column leaves its property at its initial value instead of failing.
            if (fields.Length > 23)
            {
                oBomLine.OperationTimeUoM = fields[23];
            }
            // IsParallelOperation and IsOverlappingOperation store the validated raw text, whereas
            // IsMandatoryWorkCenter and IsOutSourced further down are converted with BoolParse.
            if (fields.Length > 24)
            {
                if (!BxLibCore.BxCoreUtility.IsEmpty(fields[24]))
                {
                    if (ImporterUtility.BoolParseable(fields[24]))
                    {
                        oBomLine.IsParallelOperation = fields[24];
                    }
                    else
                    {
                        isCorrect = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.ImporterCanOnlyBeYOrNFormat(BxPPSLocalization.L.IsParallelOperation, fields[24]));
                    }
                }
            }
            if (fields.Length > 25)
            {
                if (!BxLibCore.BxCoreUtility.IsEmpty(fields[25]))
                {
                    if (ImporterUtility.BoolParseable(fields[25]))
                    {
                        oBomLine.IsOverlappingOperation = fields[25];
                    }
                    else
                    {
                        isCorrect = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.ImporterCanOnlyBeYOrNFormat(BxPPSLocalization.L.IsOverlappingOperation, fields[25]));
                    }
                }
            }
            // The value is validated as an integer but stored as the original string; for example
            // "3" stays "3". OverlappingQuantity, AllocationWindow and MinJobQuantity below follow
            // the same pattern with decimal checks.
            if (fields.Length > 26)
            {
                if (!BxLibCore.BxCoreUtility.IsEmpty(fields[26]))
                {
                    if (BxLibCore.BxCoreUtility.IntParseable(fields[26]))
                    {
                        oBomLine.MaxParallelOperations = fields[26];
                    }
                    else
                    {
                        isCorrect = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.BoMImporterValueCantBeConvertedFormat(fields[26]));
                    }
                }
            }
            if (fields.Length > 27)
            {
                if (!BxLibCore.BxCoreUtility.IsEmpty(fields[27]))
                {
                    if (BxLibCore.BxCoreUtility.DecimalParseable(fields[27]))
                    {
                        oBomLine.OverlappingQuantity = fields[27];
                    }
                    else
                    {
                        isCorrect = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.BoMImporterValueCantBeConvertedFormat(fields[27]));
                    }
                }
            }
            if (fields.Length > 28)
            {
                if (!BxLibCore.BxCoreUtility.IsEmpty(fields[28]))
                {
                    if (BxLibCore.BxCoreUtility.DecimalParseable(fields[28]))
                    {
                        oBomLine.AllocationWindow = fields[28];
                    }
                    else
                    {
                        isCorrect = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.BoMImporterValueCantBeConvertedFormat(fields[28]));
                    }
                }
            }
            if (fields.Length > 29)
            {
                oBomLine.AllocationWindowUoM = fields[29];
            }
            if (fields.Length > 30)
            {
                if (!BxLibCore.BxCoreUtility.IsEmpty(fields[30]))
                {
                    if (BxLibCore.BxCoreUtility.DecimalParseable(fields[30]))
                    {
                        oBomLine.MinJobQuantity = fields[30];
                    }
                    else
                    {
                        isCorrect = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.BoMImporterValueCantBeConvertedFormat(fields[30]));
                    }
                }
            }
            // Feature and PreferredWorkCenter are stored as raw text.
            if (fields.Length > 31)
            {
                oBomLine.Feature = fields[31];
            }
            if (fields.Length > 32)
            {
                if (!BxLibCore.BxCoreUtility.IsEmpty(fields[32]))
                {
                    if (ImporterUtility.BoolParseable(fields[32]))
                    {
                        oBomLine.IsMandatoryWorkCenter = BxLibCore.BxCoreUtility.BoolParse(fields[32]);
                    }
                    else
                    {
                        isCorrect = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.ImporterCanOnlyBeYOrNFormat(BxPPSLocalization.L.IsMandatoryWorkCenter, fields[32]));
                    }
                }
            }
            if (fields.Length > 33)
            {
                oBomLine.PreferredWorkCenter = fields[33];
            }
            if (fields.Length > 34)
            {
                if (!BxLibCore.BxCoreUtility.IsEmpty(fields[34]))
                {
                    if (ImporterUtility.BoolParseable(fields[34]))
                    {
                        oBomLine.IsOutSourced = BxLibCore.BxCoreUtility.BoolParse(fields[34]);
                    }
                    else
                    {
                        isCorrect = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.ImporterCanOnlyBeYOrNFormat(BxPPSLocalization.L.Outsourcing, fields[34]));
                    }
                }
            }
            // This relies on index 34 being handled just above: an empty in-house quantity is an
            // error only when IsOutSourced was set true from that column. If index 34 was empty or
            // invalid, IsOutSourced keeps its initial value for this check.
            if (fields.Length > 35)
            {
                if (!BxLibCore.BxCoreUtility.IsEmpty(fields[35]))
                {
                    if (BxLibCore.BxCoreUtility.DecimalParseable(fields[35]))
                    {
                        oBomLine.InHouseQty =BxLibCore.BxCoreUtility.DecimalParse(fields[35]);
                    }
                    else
                    {
                        isCorrect = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.BoMImporterValueCantBeConvertedFormat(fields[35]));
                    }
                }
                else
                {
                    if (oBomLine.IsOutSourced)
                    {
                        isCorrect = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.BoMImporterForOutsourceInHouseQtyMandatory);
                    }
                }
            }
            // OutsourceLeadTime must be integer text. ItemsPerOutsourcingUnit below must be
            // decimal text. Both may be left empty.
            if (fields.Length > 36)
            {
                if (!BxLibCore.BxCoreUtility.IsEmpty(fields[36]))
                {
                    if (BxLibCore.BxCoreUtility.IntParseable(fields[36]))
                    {
                        oBomLine.OutsourceLeadTime = BxLibCore.BxCoreUtility.IntParse(fields[36]);
                    }
                    else
                    {
                        isCorrect = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.BoMImporterValueCantBeConvertedFormat(fields[36]));
                    }
                }
            }
            if (fields.Length > 37)
            {
                oBomLine.OutsourcingUOM = fields[37];
            }
            if (fields.Length > 38)
            {
                if (!BxLibCore.BxCoreUtility.IsEmpty(fields[38]))
                {
                    if (BxLibCore.BxCoreUtility.DecimalParseable(fields[38]))
                    {
                        oBomLine.ItemsPerOutsourcingUnit = BxLibCore.BxCoreUtility.DecimalParse(fields[38]);
                    }
                    else
                    {
                        isCorrect = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.BoMImporterValueCantBeConvertedFormat(fields[38]));
                    }
                }
            }
            // The parsed subtype is passed so isSurplusAttributes can pick the column limit for
            // operations, resources or materials.
            if (isSurplusAttributes('I', oBomLine.RowType, fields))
            {
                isCorrect = false;
                ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.ImporterSurplusValues);
            }
            return isCorrect;
        }

        /// <summary>
        /// Parses an S row into an outsourcing partner for the current activity line. The supplier
        /// code (index 1) and planned quantity (index 2) must be non-empty, and the quantity must
        /// be DecimalParseable. Unlike ProcessItemRow, a row too short to hold these columns adds
        /// no error here.
        /// </summary>
        protected bool ProcessSupplierRow(string[] fields, out CSVOutsourcePartner supplier, long csvLineNumber, List<ImportResultItem> formatErrorList, string prodNo)
        {
            bool isCorrect = true;
            supplier = new CSVOutsourcePartner();
            supplier.CsvLineReference = ImporterUtility.CreateLineReference(csvLineNumber);
            supplier.CsvLineNumber = csvLineNumber;
            if (fields.Length > 1)
            {
                if (!BxLibCore.BxCoreUtility.IsEmpty(fields[1]))
                {
                    supplier.SupplierCode = fields[1];
                }
                else
                {
                    isCorrect = false;
                    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.BoMImporterSupplierIsEmpty);
                }
            }
            if (fields.Length > 2)
            {
                if (!BxLibCore.BxCoreUtility.IsEmpty(fields[2]))
                {
                    if (BxLibCore.BxCoreUtility.DecimalParseable(fields[2]))
                    {
                        supplier.PlannedQty = BxLibCore.BxCoreUtility.DecimalParse(fields[2]);
                    }
                    else
                    {
                        isCorrect = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.BoMImporterValueCantBeConvertedFormat(fields[2]));
                    }
                }
                else
                {
                    isCorrect = false;
                    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.BoMImporterPlannedQtyEmpty);
                }
            }
            if (isSurplusAttributes('S', 0, fields))
            {
                isCorrect = false;
                ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.ImporterSurplusValues);
            }
            return isCorrect;
        }

        /// <summary>
        /// Parses a T row that holds one free-text value at index 1. The value must be non-empty
        /// and is stored as given.
        /// </summary>
        protected bool ProcessTextRow(string[] fields, out CSVTextLine csvTextLine, long csvLineNumber, List<ImportResultItem> formatErrorList, string prodNo)
        {
            bool isCorrect = true;
            csvTextLine = new CSVTextLine();
            csvTextLine.LineType = 'T';
            csvTextLine.CsvLineReference = ImporterUtility.CreateLineReference(csvLineNumber);
            csvTextLine.CsvLineNumber = csvLineNumber;
            if (fields.Length > 1)
            {
                if (!BxLibCore.BxCoreUtility.IsEmpty(fields[1]))
                {
                    csvTextLine.Text = fields[1];
                }
                else
                {
                    isCorrect = false;
                    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.BoMImporterTextEmpty);
                }
            }
            if (isSurplusAttributes('T', 0, fields))
            {
                isCorrect = false;
                ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.ImporterSurplusValues);
            }
            return isCorrect;
        }

        /// <summary>
        /// Parses an R row. Resource code and quantity are mandatory, with the same short-line and
        /// empty-value errors as item rows. The issue method follows the same M/B rules as items
        /// but sits at index 4. UnitPrice has no empty branch, so an empty price column depends on
        /// DoubleParseable.
        /// </summary>
        protected bool ProcessResourceRow(string[] fields, out CSVResourceLine oResourceLine, long csvLineNumber, List<ImportResultItem> formatErrorList, string prodNo)
        {
            bool isCorrect = true;
            oResourceLine = new CSVResourceLine();
            oResourceLine.LineType = 'R';
            oResourceLine.CsvLineReference = ImporterUtility.CreateLineReference(csvLineNumber);
            oResourceLine.CsvLineNumber = csvLineNumber;
            if (fields.Length > 1)
            {
                if (!BxLibCore.BxCoreUtility.IsEmpty(fields[1]))
                {
                    oResourceLine.ResourceCode = fields[1];
                }
                else
                {
                    isCorrect = false;
                    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.BoMImporterResourceCodeEmpty);
                }
            }
            else
            {
                isCorrect = false;
                ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.ImporterLineShort);
            }
            if (fields.Length > 2)
            {
                if (!BxLibCore.BxCoreUtility.IsEmpty(fields[2]))
                {
                    if (BxLibCore.BxCoreUtility.DoubleParseable(fields[2]))
                    {
                        oResourceLine.Quantity = BxLibCore.BxCoreUtility.DoubleParse(fields[2]);
                    }
                    else
                    {
                        isCorrect = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.BoMImporterValueCantBeConvertedFormat(fields[2]));
                    }
                }
                else
                {
                    isCorrect = false;
                    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.ImporterMandatoryFormat(BxPPSLocalization.L.Quantity));
                }
            }
            if (fields.Length > 3)
            {
                oResourceLine.Warehouse = fields[3];
            }
            if (fields.Length > 4)
            {
                if (fields[4].Length > 0)
                {
                    string strResourceIssueModeEnumString = fields[4].ToUpper();
                    if (strResourceIssueModeEnumString.Equals("MANUAL") || strResourceIssueModeEnumString.Equals("M"))
                    {
                        oResourceLine.IssueMethod = BxPPSDataSet.VVIssueMethodEnum.Manual;
                    }
                    else if (strResourceIssueModeEnumString.Equals("BACKFLUSH") || strResourceIssueModeEnumString.Equals("B"))
                    {
                        oResourceLine.IssueMethod = BxPPSDataSet.VVIssueMethodEnum.Backflush;
                    }
                    else
                    {
                        isCorrect = false;
                        ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.BoMImporterIssueMethodInvalidFormat(fields[4]));
                    }
                }
                else
                {
                    oResourceLine.IssueMethod = BxPPSDataSet.VVIssueMethodEnum.Backflush;
                }
            }
            if (fields.Length > 5)
            {
                if (BxLibCore.BxCoreUtility.DoubleParseable(fields[5]))
                {
                    oResourceLine.UnitPrice = BxLibCore.BxCoreUtility.DoubleParse(fields[5]);
                }
                else
                {
                    isCorrect = false;
                    ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.BoMImporterValueCantBeConvertedFormat(fields[5]));
                }
            }
            if (fields.Length > 6)
            {
                oResourceLine.Comment = fields[6];
            }
            if (fields.Length > 7)
            {
                oResourceLine.DistrRule = fields[7];
            }
            if (fields.Length > 8)
            {
                oResourceLine.WIPAccount = fields[8];
            }
            if (isSurplusAttributes('R', 0, fields))
            {
                isCorrect = false;
                ImporterUtility.AddResultToList(formatErrorList, 'F', csvLineNumber, prodNo, BxPPSLocalization.L.ImporterSurplusValues);
            }
            return isCorrect;
        }

        /// <summary>
        /// Reports whether a row has more columns than its kind allows. Each row kind has a limit
        /// from ImporterUtility that is compared with fields.Length. When the limit is exceeded,
        /// the limit and the fields go to isAllFieldsEmpty, and surplus is reported only when that
        /// call says the extra columns are not all empty, so trailing empty columns can pass. Any
        /// type character other than H, I, S, T or R returns false.
        /// </summary>
        protected virtual bool isSurplusAttributes(char type, int lineType, string[] fields)
        {
            bool isSurplus = false;
            switch (type)
            {
                case 'H':
                    if ((fields.Length > ImporterUtility.CSV_MAX_FIELDS_IN_HEADER) && !ImporterUtility.isAllFieldsEmpty(ImporterUtility.CSV_MAX_FIELDS_IN_HEADER, fields))
                    {
                        isSurplus = true;
                    }
                    break;

                // For items, the limit depends on lineType. Activity uses the operation limit,
                // Resource uses CSV_MAX_FIELDS_IN_OTHERS, and every other subtype, including an
                // out-of-range one, uses the material limit.
                case 'I':
                    if (lineType != BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSet.VVBOMRowTypeEnum.Activity))
                    {
                        if (lineType == BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSet.VVBOMRowTypeEnum.Resource))
                        {
                            if ((fields.Length > ImporterUtility.CSV_MAX_FIELDS_IN_OTHERS) && !ImporterUtility.isAllFieldsEmpty(ImporterUtility.CSV_MAX_FIELDS_IN_OTHERS, fields))
                            {
                                isSurplus = true;
                            }
                        }
                        else if ((fields.Length > ImporterUtility.CSV_MAX_FIELDS_IN_MATERIAL) && !ImporterUtility.isAllFieldsEmpty(ImporterUtility.CSV_MAX_FIELDS_IN_MATERIAL, fields))
                        {
                            isSurplus = true;
                        }
                    }
                    else if ((fields.Length > ImporterUtility.CSV_MAX_FIELDS_IN_OPERATION) && !ImporterUtility.isAllFieldsEmpty(ImporterUtility.CSV_MAX_FIELDS_IN_OPERATION, fields))
                    {
                        isSurplus = true;
                    }
                    break;

                case 'S':
                    if ((fields.Length > ImporterUtility.CSV_MAX_FIELDS_IN_SUPPLIER) && !ImporterUtility.isAllFieldsEmpty(ImporterUtility.CSV_MAX_FIELDS_IN_SUPPLIER, fields))
                    {
                        isSurplus = true;
                    }
                    break;

                case 'T':
                    if ((fields.Length > ImporterUtility.CSV_MAX_FIELDS_IN_TEXTLINE) && !ImporterUtility.isAllFieldsEmpty(ImporterUtility.CSV_MAX_FIELDS_IN_TEXTLINE, fields))
                    {
                        isSurplus = true;
                    }
                    break;

                case 'R':
                    if ((fields.Length > ImporterUtility.CSV_MAX_FIELDS_IN_RESOURCELINE) && !ImporterUtility.isAllFieldsEmpty(ImporterUtility.CSV_MAX_FIELDS_IN_RESOURCELINE, fields))
                    {
                        isSurplus = true;
                    }
                    break;
            }
            return isSurplus;
        }

        protected virtual void AddBoM(CSVBoM currentBom, List<CSVBoM> boms, bool isCorrect, List<ImportResultItem> errorList)
        {
            if (isCorrect)
            {
                if ((currentBom.BomLines.Count > 0) && !BxLibCore.BxCoreUtility.IsEmpty(currentBom.BomHeader))
                {
                    boms.Add(currentBom);
                    // This is logged at warning level even though it reports success. The message
                    // includes the header's line reference.
                    BxLibCore.BxCoreUtility.LogWarning(currentBom.BomHeader.ProdNo + " items processed and added to list of Bills of Materials (" + currentBom.BomHeader.CsvLineReference);
                }
                else
                {
                    if (!BxLibCore.BxCoreUtility.IsEmpty(currentBom.BomHeader))
                    {
                        ImporterUtility.AddResultToList(errorList, 'F', currentBom.BomHeader.CsvLineNumber, currentBom.BomHeader.ProdNo, BxPPSLocalization.L.ImporterObjectEmptyFormat(BxPPSLocalization.L.BoM));
                    }
                    else
                    {
                        ImporterUtility.AddResultToList(errorList, 'F', 0L, "", BxPPSLocalization.L.ImporterObjectHeaderEmptyFormat(BxPPSLocalization.L.BoM));
                    }
                }
            }
            else
            {
                if (BxLibCore.BxCoreUtility.IsEmpty(currentBom.BomHeader))
                {
                    ImporterUtility.AddResultToList(errorList, 'F', 0L, "", BxPPSLocalization.L.ImporterObjectHeaderEmptyFormat(BxPPSLocalization.L.BoM));
                }
            }
        }

        /// <summary>
        /// Lines that failed validation are discarded here; the error that describes them is
        /// already in the list.
        /// </summary>
        protected virtual void AddBoMLine(CSVGeneralLine currentBomLine, CSVBoM currentBom, bool isCorrect)
        {
            if (isCorrect)
            {
                currentBom.BomLines.Add(currentBomLine);
            }
        }

        /// <summary>
        /// Suppliers that failed validation are not attached. Their operation line is rejected as
        /// well, because the caller folds isSupplierOk into isCurrentItemOk.
        /// </summary>
        protected virtual void AddSuppliersToOperation(CSVOutsourcePartner currentSupplier, CSVBomItemLine currentBomLine, bool isCorrect)
        {
            if (isCorrect)
            {
                currentBomLine.OutsourcePartners.Add(currentSupplier);
            }
        }

        /// <summary>
        /// Parses the file at path and returns the accepted BoMs. errorList receives every problem
        /// found, so callers should inspect it even when the returned list is not empty. comment
        /// sets the parser's comment tokens, delimiter is the only separator, and quoted fields are
        /// enabled. statusDisplay gets a Start message, one Status per loop pass, and Stop. Any
        /// exception is rethrown as a new Exception with the same message and the original as its
        /// inner exception.
        /// </summary>
        public List<CSVBoM> ProcessBoMCSVFile(List<ImportResultItem> errorList, string path, string delimiter, string[] comment, BxPPSBLLModule.BxPPSStatusDisplayDelegate statusDisplay)
        {
            try
            {
                using (Microsoft.VisualBasic.FileIO.TextFieldParser fileReaderCSVParser = new Microsoft.VisualBasic.FileIO.TextFieldParser(path))
                {
                    try
                    {
                        // Lines are counted up front, so the status display can show a total;
                        // Start is given lineCount + 1.
                        int lineCount = ImporterUtility.sizeOfCsvFileInLines(path, delimiter);
                        statusDisplay(BxPPSBLLModule.BxPPSStatusDisplayMessageType.Start, BxPPSLocalization.L.ImporterStartPhase1, lineCount + 1);
                        fileReaderCSVParser.CommentTokens = comment;
                        fileReaderCSVParser.SetDelimiters(new string[] { delimiter });
                        fileReaderCSVParser.HasFieldsEnclosedInQuotes = true;
                        // previousRowType records the kind of the pending row, with ' ' meaning no
                        // typed row has been read yet. isActivityLine says whether S rows are
                        // allowed right now. isBomCorrect, isCurrentItemOk and isSupplierOk track
                        // whether the BoM, the pending line and the pending supplier are valid,
                        // and they later decide whether each one is kept.
                        char previousRowType = ' ';
                        bool isActivityLine = false;
                        bool isBomCorrect = true;
                        bool isCurrentItemOk = true;
                        bool isSupplierOk = true;
                        List<CSVBoM> boms = new List<CSVBoM>();
                        // These starting objects are replaced through out parameters as rows are
                        // parsed. They give the flush code something to pass before the first row
                        // of each kind.
                        CSVBoM currentBom = new CSVBoM();
                        CSVBomItemLine currentBomLine = new CSVBomItemLine();
                        CSVTextLine currentTextLine = new CSVTextLine();
                        CSVResourceLine currentBomResourceLine = new CSVResourceLine();
                        CSVOutsourcePartner currentSupplier = new CSVOutsourcePartner();
                        while (!fileReaderCSVParser.EndOfData)
                        {
                            statusDisplay(BxPPSBLLModule.BxPPSStatusDisplayMessageType.Status, BxPPSLocalization.L.ImporterPhase1StatusUpdateFormat(BxLibCore.BxCoreUtility.LongToString(fileReaderCSVParser.LineNumber), lineCount), 1);
                            string[] values = fileReaderCSVParser.ReadFields();
                            // Skips rows that IsEmptyLine reports as empty. If the file ends on
                            // such rows, values can still hold an empty row when the checks below
                            // run.
                            while (ImporterUtility.IsEmptyLine(values) && !fileReaderCSVParser.EndOfData)
                            {
                                values = fileReaderCSVParser.ReadFields();
                            }
                            // Both labels are read from the BoM before the current row is handled,
                            // so for an H row they name the previous BoM. headerProdNo tags errors
                            // from the row parsers, and headerProdNoForRowError tags structural
                            // errors such as short rows or unknown types.
                            string headerProdNo = !BxLibCore.BxCoreUtility.IsEmpty(currentBom.BomHeader) ? currentBom.BomHeader.ProdNo : BxPPSLocalization.L.BoMImporterHeaderIsEmpty;
                            string headerProdNoForRowError = !BxLibCore.BxCoreUtility.IsEmpty(currentBom.BomHeader) ? currentBom.BomHeader.ProdNo : BxPPSLocalization.L.ImporterObjectHeaderEmptyFormat(BxPPSLocalization.L.BoM);
                            // A row too short to carry a type marks the whole BoM incorrect but is
                            // otherwise skipped. Nothing pending is flushed and previousRowType
                            // stays unchanged.
                            if (values.Length < ImporterUtility.CSV_MIN_FIELDS)
                            {
                                isBomCorrect = false;
                                ImporterUtility.AddResultToList(errorList, 'F', fileReaderCSVParser.LineNumber - 1L, headerProdNoForRowError, BxPPSLocalization.L.ImporterLineShort);
                            }
                            else if (!BxLibCore.BxCoreUtility.IsEmpty(values[0]))
                            {
                                // Only the first character matters, so "Item" is treated as 'I'
                                // and "Header" as 'H'. Case is not folded, so "h" goes to the
                                // unsupported branch.
                                char rowType = values[0][0];
                                // Any non-S row closes the pending object: the previous line is
                                // added to the current BoM, together with its last supplier if
                                // suppliers followed it. This flush runs before an H row starts a
                                // new BoM, so the last line lands in the BoM it belongs to.
                                if (rowType != 'S')
                                {
                                    switch (previousRowType)
                                    {
                                        case 'S':
                                            AddSuppliersToOperation(currentSupplier, currentBomLine, isSupplierOk);
                                            AddBoMLine(currentBomLine, currentBom, isCurrentItemOk);
                                            break;

                                        case 'I':
                                            AddBoMLine(currentBomLine, currentBom, isCurrentItemOk);
                                            break;

                                        case 'T':
                                            AddBoMLine(currentTextLine, currentBom, isCurrentItemOk);
                                            break;

                                        case 'R':
                                            AddBoMLine(currentBomResourceLine, currentBom, isCurrentItemOk);
                                            break;
                                    }
                                }
                                switch (rowType)
                                {
                                    case 'H':
                                        // When the header is the first typed row seen, there is no
                                        // earlier BoM to close, so the starting placeholder is not
                                        // reported as empty.
                                        if (previousRowType != ' ')
                                        {
                                            AddBoM(currentBom, boms, isBomCorrect, errorList);
                                        }
                                        previousRowType = 'H';
                                        isActivityLine = false;
                                        isBomCorrect = true;
                                        currentBom = new CSVBoM();
                                        CSVBomHeader header;
                                        // The header's validity starts the new BoM's flag, so
                                        // errors from earlier BoMs do not carry over.
                                        isBomCorrect = ProcessHeaderRow(values, out header, fileReaderCSVParser.LineNumber - 1L, errorList);
                                        currentBom.BomHeader = header;
                                        break;

                                    case 'I':
                                        // The item's validity decides whether the item is kept and
                                        // also feeds the BoM flag, so one bad item line rejects
                                        // the whole BoM in AddBoM.
                                        isCurrentItemOk = ProcessItemRow(values, out currentBomLine, fileReaderCSVParser.LineNumber - 1L, errorList, headerProdNo);
                                        isBomCorrect &= isCurrentItemOk;
                                        previousRowType = 'I';
                                        // Only an Activity item opens a supplier section; any
                                        // other subtype closes it.
                                        isActivityLine = currentBomLine.RowType == BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSet.VVBOMRowTypeEnum.Activity);
                                        break;

                                    case 'S':
                                        // Example: I(activity), S1, S2, T. At S1, previousRowType
                                        // is 'I', so nothing is attached yet. At S2, S1 is
                                        // attached. At T, the flush attaches S2 and adds the
                                        // activity line. A bad supplier rejects both its line and
                                        // the BoM.
                                        if (isActivityLine)
                                        {
                                            if (previousRowType != 'I')
                                            {
                                                AddSuppliersToOperation(currentSupplier, currentBomLine, isSupplierOk);
                                            }
                                            isSupplierOk = ProcessSupplierRow(values, out currentSupplier, fileReaderCSVParser.LineNumber - 1L, errorList, headerProdNo);
                                            isCurrentItemOk &= isSupplierOk;
                                            isBomCorrect &= isCurrentItemOk;
                                            previousRowType = 'S';
                                        }
                                        else
                                        {
                                            // An S row that does not follow an activity line or
                                            // its suppliers is an error. previousRowType is left
                                            // as it was, and the pending object stays pending.
                                            isBomCorrect = false;
                                            ImporterUtility.AddResultToList(errorList, 'F', fileReaderCSVParser.LineNumber - 1L, headerProdNo, BxPPSLocalization.L.ImporterNotAllowedFormat(rowType.ToString()));
                                        }
                                        break;

                                    case 'T':
                                        isCurrentItemOk = ProcessTextRow(values, out currentTextLine, fileReaderCSVParser.LineNumber - 1L, errorList, headerProdNo);
                                        isBomCorrect &= isCurrentItemOk;
                                        previousRowType = 'T';
                                        // Text and resource rows close any supplier section.
                                        isActivityLine = false;
                                        break;

                                    case 'R':
                                        isCurrentItemOk = ProcessResourceRow(values, out currentBomResourceLine, fileReaderCSVParser.LineNumber - 1L, errorList, headerProdNo);
                                        isBomCorrect &= isCurrentItemOk;
                                        previousRowType = 'R';
                                        isActivityLine = false;
                                        break;

                                    default:
                                        // Unsupported row types are not parsed. previousRowType is
                                        // not changed, and the pending flush above has already run
                                        // for this row.
                                        isBomCorrect = false;
                                        ImporterUtility.AddResultToList(errorList, 'F', fileReaderCSVParser.LineNumber - 1L, headerProdNoForRowError, BxPPSLocalization.L.ImporterNotSupportedRowTypeFormat(rowType.ToString()));
                                        break;
                                }
                            }
                            else if (!ImporterUtility.IsEmptyLine(values))
                            {
                                isBomCorrect = false;
                                ImporterUtility.AddResultToList(errorList, 'F', fileReaderCSVParser.LineNumber - 1L, headerProdNoForRowError, BxPPSLocalization.L.BoMImporterRowtypeEmpty);
                            }
                        }
                        // This is the same flush as in the loop, for whatever is still pending
                        // when the file ends.
                        switch (previousRowType)
                        {
                            case 'S':
                                AddSuppliersToOperation(currentSupplier, currentBomLine, isSupplierOk);
                                AddBoMLine(currentBomLine, currentBom, isCurrentItemOk);
                                break;

                            case 'I':
                                AddBoMLine(currentBomLine, currentBom, isCurrentItemOk);
                                break;

                            case 'T':
                                AddBoMLine(currentTextLine, currentBom, isCurrentItemOk);
                                break;

                            case 'R':
                                AddBoMLine(currentBomResourceLine, currentBom, isCurrentItemOk);
                                break;
                        }
                        // The last BoM is closed after the loop whether or not any header was
                        // read, and AddBoM decides what to report for it.
                        AddBoM(currentBom, boms, isBomCorrect, errorList);
                        BxLibCore.BxCoreUtility.LogInformation("***** " + BxLibCore.BxCoreUtility.LongToString((long)boms.Count) + " BoMs have been loaded from file: " + path);
                        statusDisplay(BxPPSBLLModule.BxPPSStatusDisplayMessageType.Stop, null, 0);
                        return boms;
                    }
                    finally
                    {
                        // Makes sure Stop is sent when parsing throws; on success, Stop has
                        // already been sent above.
                        statusDisplay(BxPPSBLLModule.BxPPSStatusDisplayMessageType.Stop, null, 0);
                    }
                }
            }
            catch (Exception exception)
            {
                // The wrapper keeps the original message text and puts the original exception in
                // InnerException.
                throw new Exception(exception.Message, exception);
            }
        }
    }
}
