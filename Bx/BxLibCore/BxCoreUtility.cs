// BxCoreUtility: the framework's static helpers (conversions, empty values, SQL names/literals/clauses, rows, logging).
// Most are extension methods too (col.ClauseEQ(v), s.IsEmpty(), row.SetRowStateAddedOrModified(true)).
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;

namespace BxLibCore
{
    public static partial class BxCoreUtility
    {
        private static readonly CultureInfo myInv = CultureInfo.InvariantCulture;

        #region Empty values

        /// <summary>The "no date" value (an unset DateTime).</summary>
        public static readonly DateTime NULL_Date = DateTime.MinValue;
        /// <summary>The "no number" value; IsEmpty also counts -1 (any value below 1) as empty.</summary>
        public const int NULL_Int = 0;
        /// <summary>Bounds that take in every stored date.</summary>
        public static readonly DateTime MIN_Date = new DateTime(1753, 1, 1);
        public static readonly DateTime MAX_Date = new DateTime(9999, 12, 31);

        /// <summary>True when the company database is SAP HANA (the session's server type is HANAODBC); the SQL text follows it.</summary>
        public static bool DBTYPE_HANA { get; set; }

        /// <summary>
        /// Empty: null, DBNull, blank text, a number &lt;= 0 (int/long, NULL_Int and -1 included) or = 0 (decimal/double),
        /// NULL_Date. Any other object is not empty.
        /// </summary>
        public static bool IsEmpty(this object value)
        {
            if (value == null || value is DBNull) return true;
            if (value is string) return string.IsNullOrWhiteSpace((string)value);
            if (value is int) return (int)value <= NULL_Int;
            if (value is long) return (long)value <= NULL_Int;
            if (value is decimal) return (decimal)value == 0m;
            if (value is double) return (double)value == 0d;
            if (value is DateTime) return IsNullDate((DateTime)value);
            return false;
        }

        public static bool IsNullDate(DateTime value)
        {
            return value <= NULL_Date;
        }

        public static bool IsNullInt(this int value)
        {
            return value == NULL_Int;
        }

        #endregion

        #region Conversions

        public static int ToInt(object value)
        {
            if (value == null || value is DBNull) return 0;
            if (value is string) return IntParse((string)value);
            return Convert.ToInt32(value, myInv);
        }

        public static decimal ToDecimal(object value)
        {
            if (value == null || value is DBNull) return 0m;
            if (value is string) return DecimalParse((string)value);
            return Convert.ToDecimal(value, myInv);
        }

        public static double ToDouble(decimal value)
        {
            return (double)value;
        }

        public static double ToDouble(this object value)
        {
            if (value == null || value is DBNull) return 0d;
            if (value is string) return DoubleParse((string)value);
            return Convert.ToDouble(value, myInv);
        }

        /// <summary>Text of a value ("" for null/DBNull), numbers and dates in the invariant culture.</summary>
        public static string ToString(object value)
        {
            if (value == null || value is DBNull) return "";
            return Convert.ToString(value, myInv);
        }

        public static bool IntParseable(string s)
        {
            int i;
            return IntTryParse(s, out i);
        }

        public static bool IntTryParse(string s, out int value)
        {
            return int.TryParse(s, NumberStyles.Integer, myInv, out value);
        }

        /// <summary>The number in s, 0 when s is no number.</summary>
        public static int IntParse(this string s)
        {
            int i;
            return IntTryParse(s, out i) ? i : 0;
        }

        public static bool DecimalParseable(string s)
        {
            decimal d;
            return decimal.TryParse(s, NumberStyles.Float, myInv, out d);
        }

        /// <summary>The number in s ('.' as decimal separator), 0 when s is no number.</summary>
        public static decimal DecimalParse(this string s)
        {
            decimal d;
            return decimal.TryParse(s, NumberStyles.Float, myInv, out d) ? d : 0m;
        }

        public static bool DoubleParseable(string s)
        {
            double d;
            return double.TryParse(s, NumberStyles.Float, myInv, out d);
        }

        public static double DoubleParse(string s)
        {
            double d;
            return double.TryParse(s, NumberStyles.Float, myInv, out d) ? d : 0d;
        }

        private static readonly string[] myDateFormats = { "yyyyMMdd", "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss" };

        public static bool DateParseable(string s)
        {
            DateTime d;
            return DateTime.TryParseExact(s, myDateFormats, myInv, DateTimeStyles.None, out d);
        }

        /// <summary>A date written yyyyMMdd or yyyy-MM-dd; NULL_Date otherwise.</summary>
        public static DateTime DateParse(string s)
        {
            DateTime d;
            return DateTime.TryParseExact(s, myDateFormats, myInv, DateTimeStyles.None, out d) ? d : NULL_Date;
        }

        /// <summary>Y/N (any case), true/false, 1/0; a bool as it is, other numbers: not 0.</summary>
        public static bool BoolParse(this object value)
        {
            if (value == null || value is DBNull) return false;
            if (value is bool) return (bool)value;
            string s = Convert.ToString(value, myInv).Trim();
            decimal d;
            if (decimal.TryParse(s, NumberStyles.Float, myInv, out d)) return d != 0m;
            if (s.Equals("Y", StringComparison.OrdinalIgnoreCase) || s.Equals("true", StringComparison.OrdinalIgnoreCase)) return true;
            if (s.Length == 0 || s.Equals("N", StringComparison.OrdinalIgnoreCase) || s.Equals("false", StringComparison.OrdinalIgnoreCase)) return false;
            throw new System.FormatException("Not a yes/no value: " + s);
        }

        /// <summary>"Y" or "N", as SAP stores a flag.</summary>
        public static string BoolToString(bool value)
        {
            return value ? "Y" : "N";
        }

        public static string IntToString(int value)
        {
            return value.ToString(myInv);
        }

        public static string LongToString(long value)
        {
            return value.ToString(myInv);
        }

        public static string DecimalToString(decimal value)
        {
            return value.ToString(myInv);
        }

        public static string DecimalToString(decimal value, NumberFormatInfo format)
        {
            return value.ToString(format);
        }

        public static string DoubleToString(double value)
        {
            return value.ToString(myInv);
        }

        /// <summary>The number without trailing zeros (1.50 -> "1.5", 2.0 -> "2").</summary>
        public static string DoubleToStringStripZeros(double value)
        {
            return value.ToString("0.##########", myInv);
        }

        /// <summary>yyyyMMdd, the SAP internal date format.</summary>
        public static string DateToString(this DateTime value)
        {
            return DateToString(value, "yyyyMMdd");
        }

        public static string DateToString(DateTime value, string format)
        {
            return value.ToString(format, myInv);
        }

        public static double DecimalToDouble(this decimal value)
        {
            return (double)value;
        }

        public static decimal DoubleToDecimal(this double value)
        {
            return (decimal)value;
        }

        public static int ConvertLongToInt(long value)
        {
            return checked((int)value);
        }

        public static string EncodeTo64(string s)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(s));
        }

        /// <summary>Rounds half away from zero (-1.5 -> -2).</summary>
        public static decimal Round(decimal value, int decimals = 0)
        {
            return Math.Round(value, decimals, MidpointRounding.AwayFromZero);
        }

        /// <summary>A quantity rounded to the 6 decimals that quantities are stored with.</summary>
        public static decimal RoundQuantity(decimal value)
        {
            return Round(value, 6);
        }

        /// <summary>The greatest multiple of granularity not above value (value itself for granularity 0).</summary>
        public static decimal GranularityFloor(decimal value, decimal granularity)
        {
            return granularity == 0m ? value : Math.Floor(value / granularity) * granularity;
        }

        public static bool GranularityDivisible(decimal value, decimal granularity)
        {
            return granularity == 0m || value % granularity == 0m;
        }

        /// <summary>Compares ignoring case (and, when trim, leading and trailing blanks): &lt;0, 0 or &gt;0.</summary>
        public static int StringCompareCaseInsensitive(string a, string b, bool trim = false)
        {
            if (trim)
            {
                a = a == null ? null : a.Trim();
                b = b == null ? null : b.Trim();
            }
            return string.Compare(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Codes compare as the database does: case-insensitively.</summary>
        public static readonly IEqualityComparer<string> DictionaryEqualityComparer = StringComparer.OrdinalIgnoreCase;
        public static readonly IComparer<string> SortedListComparer = StringComparer.OrdinalIgnoreCase;

        public static List<List<T>> SplitList<T>(List<T> list, int size)
        {
            List<List<T>> result = new List<List<T>>();
            for (int i = 0; i < list.Count; i += size)
                result.Add(list.GetRange(i, Math.Min(size, list.Count - i)));
            return result;
        }

        /// <summary>The messages of an exception and its inner exceptions, one per line.</summary>
        public static string FormatException(Exception ex)
        {
            StringBuilder sb = new StringBuilder();
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                if (sb.Length > 0) sb.AppendLine();
                sb.Append(e.Message);
            }
            return sb.ToString();
        }

        #endregion

        #region Dates and times

        public static DateTime JoinDateTimeComposite(DateTime date, BxTime time)
        {
            return date.Date.AddHours(time.Hour).AddMinutes(time.Minute);
        }

        public static BxTime SplitDateTimeIntoTimePart(this DateTime value)
        {
            return new BxTime(value.Hour, value.Minute);
        }

        public static void SplitDateTimeIntoParts(DateTime value, out DateTime date, out BxTime time)
        {
            date = value.Date;
            time = SplitDateTimeIntoTimePart(value);
        }

        #endregion

        #region SQL names and literals

        public static string DBTableName(this DataTable table)
        {
            return table.TableName;
        }

        public static string QDBTableName(this DataTable table)
        {
            return "\"" + table.TableName + "\"";
        }

        public static string DBColumnName(this DataColumn column)
        {
            return column.ColumnName;
        }

        /// <summary>"table"."column": named with its table, so a clause stays unambiguous when tables are joined.</summary>
        public static string QDBColumnName(this DataColumn column)
        {
            return (column.Table == null ? "" : QDBTableName(column.Table) + ".") + "\"" + column.ColumnName + "\"";
        }

        /// <summary>
        /// The SQL literal of a value: NULL, 'text' (quotes doubled), numbers with '.', dates 'yyyy-MM-dd' (a SAP date column
        /// holds no time of day; that has a column of its own), bools and flags 'Y'/'N', a BxTime as its HHMM number, an enum as its number.
        /// </summary>
        public static string ToSQLString(this object value)
        {
            if (value == null || value is DBNull) return "NULL";
            if (value is string) return StringToSQLString((string)value);
            if (value is bool) return BoolToSQLString((bool)value);
            if (value is DateTime) return "'" + ((DateTime)value).ToString("yyyy-MM-dd", myInv) + "'";
            if (value is BxTime) return ((BxTime)value).SBOInternalFormat;
            if (value is Enum) return Convert.ToInt64(value, myInv).ToString(myInv);
            if (value is char) return StringToSQLString(value.ToString());
            if (value is IFormattable) return ((IFormattable)value).ToString(null, myInv);
            throw new ArgumentException("No SQL literal for a " + value.GetType().Name);
        }

        /// <summary>'text' with quotes doubled; backslashes doubled too, since the server reads them as escapes.</summary>
        public static string StringToSQLString(string value)
        {
            if (value == null) return "NULL";
            return "'" + value.Replace("'", "''").Replace("\\", "\\\\") + "'";
        }

        public static string IntToSQLString(int value)
        {
            return value.ToString(myInv);
        }

        public static string BoolToSQLString(bool value)
        {
            return value ? "'Y'" : "'N'";
        }

        /// <summary>A LIKE pattern: the user's * and ? become % and _; unless exact, it matches anywhere in the text.</summary>
        public static string StringToLikeString(string value, bool exact)
        {
            string pattern = (value ?? "").Replace('*', '%').Replace('?', '_');
            return exact ? pattern : "%" + pattern + "%";
        }

        #endregion

        #region SQL clauses

        // A value or another column on the right side of a comparison (a join of two tables).
        private static string Operand(object value)
        {
            DataColumn other = value as DataColumn;
            return other != null ? QDBColumnName(other) : ToSQLString(value);
        }

        private static string Compare(DataColumn column, string op, object value)
        {
            return QDBColumnName(column) + " " + op + " " + Operand(value);
        }

        /// <summary>"col" = value; a null value gives "col" IS NULL.</summary>
        public static string ClauseEQ(this DataColumn column, object value)
        {
            return value == null || value is DBNull ? ClauseIsNull(column) : Compare(column, "=", value);
        }

        /// <summary>"col" &lt;&gt; value; a null value gives "col" IS NOT NULL.</summary>
        public static string ClauseNE(this DataColumn column, object value)
        {
            return value == null || value is DBNull ? ClauseIsNotNull(column) : Compare(column, "<>", value);
        }

        /// <summary>The assignment "col" = value of an UPDATE's SET list (NULL written as such).</summary>
        public static string ClauseEQForUpdate(this DataColumn column, object value)
        {
            return Compare(column, "=", value);
        }

        public static string ClauseGE(this DataColumn column, object value)
        {
            return Compare(column, ">=", value);
        }

        public static string ClauseGT(this DataColumn column, object value)
        {
            return Compare(column, ">", value);
        }

        public static string ClauseLE(this DataColumn column, object value)
        {
            return Compare(column, "<=", value);
        }

        public static string ClauseLT(this DataColumn column, object value)
        {
            return Compare(column, "<", value);
        }

        public static string ClauseLIKE(this DataColumn column, string pattern)
        {
            return Compare(column, "LIKE", pattern);
        }

        public static string ClauseIsNull(this DataColumn column)
        {
            return QDBColumnName(column) + " IS NULL";
        }

        public static string ClauseIsNotNull(this DataColumn column)
        {
            return QDBColumnName(column) + " IS NOT NULL";
        }

        /// <summary>"col" IN (v1, v2, ...); an empty list matches no row.</summary>
        public static string ClauseIN<T>(this DataColumn column, IEnumerable<T> values)
        {
            return InList(column, "IN", values.Cast<object>(), "1 = 0");
        }

        /// <summary>"col" NOT IN (v1, v2, ...); an empty list matches every row.</summary>
        public static string ClauseNOTIN<T>(this DataColumn column, IEnumerable<T> values)
        {
            return InList(column, "NOT IN", values.Cast<object>(), "1 = 1");
        }

        private static string InList(DataColumn column, string op, IEnumerable<object> values, string whenEmpty)
        {
            List<string> items = values.Select(v => ToSQLString(v)).Distinct().ToList();
            return items.Count == 0 ? whenEmpty : QDBColumnName(column) + " " + op + " (" + string.Join(", ", items) + ")";
        }

        /// <summary>from &lt;= col &lt;= to, each bound only when given; "" when neither is.</summary>
        public static string ClauseRange(this DataColumn column, object from, object to)
        {
            List<string> parts = new List<string>();
            if (!IsEmpty(from)) parts.Add(ClauseGE(column, from));
            if (!IsEmpty(to)) parts.Add(ClauseLE(column, to));
            return string.Join(" AND ", parts);
        }

        /// <summary>
        /// Joins with AND the conditions given as triples (column, BxOperation, value); a triple with an empty value
        /// (IsEmpty) is left out, so the result is "" when all are.
        /// </summary>
        public static string QueryFilterBuilder(object[] triples)
        {
            List<string> parts = new List<string>();
            for (int i = 0; i + 2 < triples.Length; i += 3)
            {
                DataColumn column = (DataColumn)triples[i];
                object value = triples[i + 2];
                if (IsEmpty(value)) continue;
                switch ((BxOperation)triples[i + 1])
                {
                    case BxOperation.Equal: parts.Add(ClauseEQ(column, value)); break;
                    case BxOperation.GreaterThanOrEqual: parts.Add(ClauseGE(column, value)); break;
                    case BxOperation.LessThanOrEqual: parts.Add(ClauseLE(column, value)); break;
                }
            }
            return string.Join(" AND ", parts);
        }

        #endregion

        #region Columns, rows and tables

        /// <summary>A transient column (name ending in "Trans") is filled by queries and never stored.</summary>
        public static bool IsTransientColumn(DataColumn column)
        {
            return column.ColumnName.EndsWith("Trans", StringComparison.Ordinal);
        }

        /// <summary>A SAP system field: stored, and not a user field (U_...).</summary>
        public static bool IsSBOColumn(DataColumn column)
        {
            return !IsTransientColumn(column) && !column.ColumnName.StartsWith("U_", StringComparison.OrdinalIgnoreCase);
        }

        public static int GetDataColumnMaxLength(DataColumn column)
        {
            return column.MaxLength;
        }

        /// <summary>Sets Code and Name of a user-table row; a temporary code (for a row not yet saved) is the number negated ("-1").</summary>
        public static void SetCodeAndName(DataRow row, object code, bool temporary)
        {
            string s = (temporary ? "-" : "") + ToString(code);
            row["Code"] = s;
            row["Name"] = s;
        }

        /// <summary>Marks a row to be written: as modified (an update) or added (an insert, also without the flag).</summary>
        public static void SetRowStateAddedOrModified(this DataRow row, bool modified = false)
        {
            if (row.RowState != DataRowState.Unchanged) row.AcceptChanges();
            if (modified) row.SetModified();
            else row.SetAdded();
        }

        /// <summary>Copies the values of the columns both rows have from source to target; returns target.</summary>
        public static T CloneRowTyped<T>(T source, T target) where T : DataRow
        {
            foreach (DataColumn col in source.Table.Columns)
            {
                DataColumn tcol = target.Table.Columns[col.ColumnName];
                if (tcol != null && !tcol.ReadOnly) target[tcol] = source[col];
            }
            return target;
        }

        /// <summary>Adds a copy of row (which may be detached) to table as a new row.</summary>
        public static void ImportRow(DataTable table, DataRow row)
        {
            DataRow copy = table.NewRow();
            CloneRowTyped(row, copy);
            table.Rows.Add(copy);
        }

        /// <summary>Empty texts of the row become NULL.</summary>
        public static void NullifyEmptyStrings(DataRow row)
        {
            foreach (DataColumn col in row.Table.Columns)
            {
                if (col.DataType == typeof(string) && !col.ReadOnly && row[col] is string && ((string)row[col]).Length == 0)
                    row[col] = DBNull.Value;
            }
        }

        public static List<T> ConvertDataTableToList<T>(DataTable table) where T : DataRow
        {
            return table.Rows.Cast<T>().ToList();
        }

        /// <summary>Drops the primary key, so rows with the same key can be added.</summary>
        public static void DisablePKConstraint(DataTable table)
        {
            table.PrimaryKey = null;
        }

        #endregion

        #region Logging

        public static void LogError(string message)
        {
            Trace.TraceError(message);
        }

        public static void LogWarning(string message)
        {
            Trace.TraceWarning(message);
        }

        public static void LogInformation(string message)
        {
            Trace.TraceInformation(message);
        }

        public static void DebugWriteLine(string message)
        {
            Trace.WriteLine(message, "Debug");
        }

        #endregion
    }
}
