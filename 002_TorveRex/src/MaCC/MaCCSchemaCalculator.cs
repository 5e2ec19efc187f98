/*
 * Turns a schema line's formula text into an expression string by copying it character by
 * character and replacing each reference with a decimal literal. References can name an earlier
 * line by its LineID in braces, by a 1-based or relative number in brackets, or the line's own
 * value or a numbered source field with a dollar sign. The constructor indexes LineIDs once. Every
 * parse helper advances the shared scan position by ref, so that BuildExpression's loop resumes
 * just past the reference. Line values come from the subclass, or are zero when no calculated line
 * is given.
 */
using System;
using System.Text;
using BxPPSDataSets.DataObjects;
using BxDALInterfaces;
using BxLibCore;
using BxPPSLocalization;

namespace TorveRex.MaCC {
    /// <summary>
    /// Subclasses supply HasSources and BuildExpressionGetResultOfLine, and may override the two
    /// value getters, to decide what numbers replace each reference.
    /// </summary>
    public abstract class MaCCSchemaCalculator<SchemaRow, SchemaLineRow, CalculatedLineRow> where SchemaRow : BxPPSDataObjectSet.IMaCCSchemaRow where SchemaLineRow : BxPPSDataObjectSet.IMaCCSchemaLineRow {
        private const char BX_PPS_MACC_SCHEMA_CALCULATOR_LINE_REFERENCES_OPERATOR = '[';
        private const char BX_PPS_MACC_SCHEMA_CALCULATOR_LINE_REFERENCES_CLOSE = ']';
        private const char BX_PPS_MACC_SCHEMA_CALCULATOR_ITEM_ID_REFERENCES_OPERATOR = '{';
        private const char BX_PPS_MACC_SCHEMA_CALCULATOR_ITEM_ID_REFERENCES_CLOSE = '}';
        private const char BX_PPS_MACC_SCHEMA_CALCULATOR_FIELD_REFERENCES_OPERATOR = '$';

        private BxPPSBLLModule myBLL;
        private BxDBConnectionParams mySession;
        private SchemaRow mySchemaRow;
        protected abstract bool HasSources {
            get;
        }
        protected abstract decimal BuildExpressionGetResultOfLine(int lineIndex, CalculatedLineRow calculatedLine);
        public BxPPSBLLModule BLL {
            get {
                return myBLL;
            }
        }
        public BxDBConnectionParams Session {
            get {
                return mySession;
            }
        }
        public SchemaRow Schema {
            get {
                return mySchemaRow;
            }
        }
        /// <summary>
        /// Maps each non-empty LineID to its zero-based line index; it is filled once in the
        /// constructor, so brace references see the schema's lines as they were then.
        /// </summary>
        protected BxSortedDictionary<string, int> myLineIDDictionary = new BxSortedDictionary<string, int>();
        private BxDictionary<string, string> myTranslatedFields = new BxDictionary<string, string>();
        /// <summary>
        /// Caches the ToSQLString text per distinct decimal; entries are never removed, so the
        /// cache grows with every new value across all BuildExpression calls.
        /// </summary>
        private BxDictionary<decimal, string> myBuildExpressionResolveLineNoReferenceResults = new BxDictionary<decimal, string>();
        private BxDictionary<decimal, string> myBuildExpressionParseFieldReferenceResults = new BxDictionary<decimal, string>();

        public MaCCSchemaCalculator(BxPPSBLLModule bll, BxDBConnectionParams session, SchemaRow schemaRow) {
            myBLL = bll;
            mySession = session;
            mySchemaRow = schemaRow;
            // Lines with an empty LineID are skipped, so "{}" in a formula can never match and
            // reports a non-existent name.
            for (int i = 0; i < Schema.LineCount; i++) {
                if (!Schema.Line(i).LineID.IsEmpty()) {
                    myLineIDDictionary.Add(Schema.Line(i).LineID, i);
                }
            }
        }

        /// <summary>
        /// Checks the formula of every line: it is built with references at 0 and must resolve. False with the
        /// first fault in error.
        /// </summary>
        public virtual bool CheckAllFormulas(out string error) {
            // Formulas are built through the overload that passes default(CalculatedLineRow); when
            // that type is a reference type it is null, so every line reference becomes 0 and only
            // syntax and reference validity are tested. The first failing line stops the loop.
            error = null;
            for (int i = 0; i < Schema.LineCount; i++) {
                try {
                    if (!BLL.MaCCCheckExpression(Session, BuildExpression(i, null), out error))
                        return false;
                } catch (MaCCError e) {
                    // Parse errors raised while building, such as unclosed or invalid references,
                    // are reported the same way as a failed expression check.
                    error = e.Message;
                    return false;
                }
            }
            return true;
        }

        public string BuildExpression(int lineIndex, CalcExpressionDebugger exprDebug) {
            return BuildExpression(lineIndex, default(CalculatedLineRow), exprDebug);
        }

        public string BuildExpression(int lineIndex, CalculatedLineRow calculatedLine, CalcExpressionDebugger exprDebug) {
            StringBuilder o = new StringBuilder("");
            string formula = Schema.Line(lineIndex).Formula;
            int formulaLength = formula.Length;
            for (int i = 0; i < formulaLength; i++) {
                switch (formula[i]) {
                    case '%':
                        // A percent sign becomes a division by 100, so "50%" yields 50 divided by
                        // 100.
                        o.Append("/").Append((100).ToSQLString());
                        break;
                    case BX_PPS_MACC_SCHEMA_CALCULATOR_ITEM_ID_REFERENCES_OPERATOR:
                        // Each parser receives i by ref and leaves it on the last character it
                        // consumed; the loop's i++ then moves past it.
                        o.Append(BuildExpressionParseLineIDReference(lineIndex, formula, ref i, calculatedLine, exprDebug));
                        break;
                    case BX_PPS_MACC_SCHEMA_CALCULATOR_LINE_REFERENCES_OPERATOR:
                        o.Append(BuildExpressionParseLineNoReference(lineIndex, formula, ref i, calculatedLine, exprDebug));
                        break;
                    case BX_PPS_MACC_SCHEMA_CALCULATOR_FIELD_REFERENCES_OPERATOR:
                        o.Append(BuildExpressionParseFieldReference(lineIndex, formula, ref i, calculatedLine, exprDebug));
                        break;
                    default:
                        o.Append(formula[i]);
                        break;
                }
            }
            return o.ToString();
        }

        protected string BuildExpressionParseLineIDReference(int lineIndex, string formula, ref int index, CalculatedLineRow calculatedLine, CalcExpressionDebugger exprDebug) {
            string tmpLineID = "";
            // Skips the opening brace. For "{A}*2" at index 0, tmp is "A}*2", closeIndex is 1, the
            // name is "A" and index ends at 2, on the closing brace.
            index++;
            if (index < formula.Length) {
                string tmp = formula.Substring(index);
                int closeIndex = tmp.IndexOf(BX_PPS_MACC_SCHEMA_CALCULATOR_ITEM_ID_REFERENCES_CLOSE);
                if (closeIndex == -1) {
                    tmpLineID += tmp;
                    index = formula.Length;
                } else {
                    tmpLineID += tmp.Substring(0, closeIndex);
                    index += closeIndex;
                }
            }
            // Reached both when no closing brace exists (index was set to Length) and when the
            // brace is the formula's last character.
            if (!(index < formula.Length)) {
                throw new MaCCError(L.MaCCUnclosedNameReferenceInCostSchema);
            }
            if (!myLineIDDictionary.ContainsKey(tmpLineID)) {
                throw new MaCCError(L.MaCCNonExistentNameReferenceInCostSchemaFormat(tmpLineID));
            }
            string result = BuildExpressionResolveLineNoReference(lineIndex, myLineIDDictionary[tmpLineID], calculatedLine, exprDebug);
            if (exprDebug != null) {
                string lineIDLabel = BxPPSBLLModule.GetTranslatedFieldByKey("LineID", myTranslatedFields);
                // This debug entry records only the name; the resolved value was already logged by
                // BuildExpressionResolveLineNoReference.
                exprDebug.Add(lineIDLabel + "=" + tmpLineID, 0, "???");
            }
            return result;
        }
        /// <summary>
        /// "[n]" is a 1-based absolute line number, and "[-n]" counts n lines back from the current
        /// one. At lineIndex 4, "[2]" gives index 1 and "[-1]" gives index 3.
        /// </summary>
        protected string BuildExpressionParseLineNoReference(int lineIndex, string formula, ref int index, CalculatedLineRow calculatedLine, CalcExpressionDebugger exprDebug) {
            StringBuilder tmp = new StringBuilder();
            bool isNegative = false;
            if (index < formula.Length - 1) {
                if (formula[index + 1] == '-') {
                    isNegative = true;
                    index++;
                }
            }
            int formulaLength = formula.Length;
            // Collects digits only, so the first non-digit must be the closing bracket, or the
            // reference is reported as unclosed.
            for (index++; index < formulaLength && char.IsDigit(formula, index); index++) {
                tmp.Append(formula[index]);
            }
            if (!(index < formula.Length) || !(formula[index] == BX_PPS_MACC_SCHEMA_CALCULATOR_LINE_REFERENCES_CLOSE)) {
                throw new MaCCError(L.MaCCUnclosedLineReferenceInCostSchema);
            }
            int num = tmp.ToString().IntParse();
            if (isNegative) {
                num = lineIndex - num;
            } else {
                num--;
            }
            string opResult = BuildExpressionResolveLineNoReference(lineIndex, num, calculatedLine, exprDebug);
            if (exprDebug != null) exprDebug.Add("[" + num.ToString() + "] =" + opResult, 0, "???");
            return opResult;
        }
        protected string BuildExpressionResolveLineNoReference(int lineIndex, int lineNo, CalculatedLineRow calculatedLine, CalcExpressionDebugger exprDebug) {
            // Only strictly earlier lines may be referenced, which rules out self and forward
            // references; "[-0]" resolves to lineIndex and fails here. The message shows the
            // 1-based number.
            if (!(lineNo >= 0 && lineIndex > lineNo)) {
                throw new MaCCError(L.MaCCInvalidLineReferenceInCostSchemaFormat(lineNo + 1));
            }
            // With no calculated line every reference yields 0, which is enough for formula
            // checking.
            decimal result = calculatedLine == null ? 0.0m : BuildExpressionGetResultOfLine(lineNo, calculatedLine);
            if (exprDebug != null) {
                string lineNoLabel = BxPPSBLLModule.GetTranslatedFieldByKey("LineNo", myTranslatedFields);
                exprDebug.Add(lineNoLabel + " " + lineIndex.ToString() + "," + lineNo.ToString(), result, "???");
            }
            return GetBuildExpressionResolveLineNoReferenceResults(result);
        }
        private string GetBuildExpressionResolveLineNoReferenceResults(decimal value) {
            string result;
            if (!myBuildExpressionResolveLineNoReferenceResults.TryGetValue(value, out result)) {
                result = value.ToSQLString();
                myBuildExpressionResolveLineNoReferenceResults.Add(value, result);
            }
            return result;
        }

        /// <summary>
        /// A lone "$" stands for the current line's own value and leaves index on the "$". "$d",
        /// with one digit d, selects source field d, which allows at most ten sources, 0 to 9.
        /// </summary>
        protected string BuildExpressionParseFieldReference(int lineIndex, string formula, ref int index, CalculatedLineRow calculatedLine, CalcExpressionDebugger exprDebug) {
            decimal result = 0.0m;
            if (!(index < formula.Length - 1 && char.IsDigit(formula, index + 1))) {
                result = BuildExpressionGetValue(lineIndex, calculatedLine);
                if (exprDebug != null) exprDebug.Add(index.ToString() + "(" + lineIndex.ToString() + "=" + result.ToString() + ")", result, "???");
            } else {
                if (!HasSources) {
                    throw new MaCCError(L.MaCCSyntaxErrorInCostSchema);
                }
                index++;
                // A second digit after "$" is rejected rather than read as a two-digit source
                // number.
                if (index < formula.Length - 1 && char.IsDigit(formula, index + 1)) {
                    throw new MaCCError(L.MaCCOnly10SourcesInCostSchema);
                }
                // The digit is passed as the character itself, for example '3', not as the number
                // 3.
                result = BuildExpressionGetSourceFieldValue(lineIndex, formula[index], calculatedLine, exprDebug);
                if (exprDebug != null) exprDebug.Add(" " + index.ToString(), result, "???");
            }
            return GetBuildExpressionParseFieldReferenceResults(result);
        }
        private string GetBuildExpressionParseFieldReferenceResults(decimal value) {
            string result;
            if (!myBuildExpressionParseFieldReferenceResults.TryGetValue(value, out result)) {
                result = value.ToSQLString();
                myBuildExpressionParseFieldReferenceResults.Add(value, result);
            }
            return result;
        }
        /// <summary>
        /// By default this is the schema line's stored Value, independent of the calculated line.
        /// </summary>
        protected virtual decimal BuildExpressionGetValue(int lineIndex, CalculatedLineRow calculatedLine) {
            return Schema.Line(lineIndex).Value;
        }
        /// <summary>
        /// Subclasses whose HasSources is true must override this, or every "$d" reference throws.
        /// </summary>
        protected virtual decimal BuildExpressionGetSourceFieldValue(int lineIndex, char fieldIndex, CalculatedLineRow calculatedLine, CalcExpressionDebugger exprDebug) {
            throw new BxUserException("MaCCSchemaCalculator: BuildExpressionResolveSourceFieldReference is not implemented although HasSources returns true");
        }
    }
}
