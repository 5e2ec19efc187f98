// BxCoreUtility, SQL dialect part: turns the T-SQL forms the code writes into the SQL of the database (MariaDB).
using System.Text;
using System.Text.RegularExpressions;

namespace BxLibCore
{
	public static partial class BxCoreUtility
	{
		private static readonly Regex theTopRegex = new Regex(@"\bSELECT\s+(DISTINCT\s+)?TOP\s+(\d+)\s+", RegexOptions.IgnoreCase);
		private static readonly Regex theIsNullRegex = new Regex(@"\bISNULL\s*\(", RegexOptions.IgnoreCase);
		private static readonly Regex theUpdateRegex = new Regex(@"^\s*UPDATE\s+\S+\s+SET\s", RegexOptions.IgnoreCase);
		private static readonly Regex theKeywordRegex = new Regex(@"\b(FROM|WHERE)\b", RegexOptions.IgnoreCase);
		private static readonly Regex theReplicateRegex = new Regex(@"\bRIGHT\s*\(\s*REPLICATE\s*\(\s*'0'\s*,\s*\d+\s*\)\s*\+\s*([^,()]+?)\s*,\s*(\d+)\s*\)", RegexOptions.IgnoreCase);

		/// <summary>
		/// The SQL in the database's dialect: SELECT TOP n .. -> SELECT .. LIMIT n (also in sub-selects), ISNULL( -> IFNULL(,
		/// UPDATE A SET .. FROM A JOIN B ON .. [WHERE ..] -> UPDATE A JOIN B ON .. SET .. [WHERE ..],
		/// RIGHT(REPLICATE('0', n) + x, n) -> LPAD(x, n, '0'). SQL already converted stays as it is.
		/// </summary>
		public static string ConvertSQLToHANAWithoutParameters(string sql)
		{
			if (string.IsNullOrEmpty(sql))
				return sql;
			sql = theReplicateRegex.Replace(sql, "LPAD($1, $2, '0')");
			Match match;
			while ((match = theTopRegex.Match(MaskLiterals(sql))).Success)
			{
				// LIMIT goes to the end of this SELECT: its closing parenthesis, a ';' or the end of the text
				int end = ScopeEnd(MaskLiterals(sql), match.Index + match.Length);
				string head = sql.Substring(0, end).TrimEnd();
				sql = head.Substring(0, match.Index) + "SELECT " + match.Groups[1].Value + head.Substring(match.Index + match.Length)
					+ " LIMIT " + match.Groups[2].Value + sql.Substring(end);
			}
			while ((match = theIsNullRegex.Match(MaskLiterals(sql))).Success)
				sql = sql.Substring(0, match.Index) + "IFNULL(" + sql.Substring(match.Index + match.Length);
			return ConvertUpdateFrom(sql);
		}

		private static string ConvertUpdateFrom(string sql)
		{
			string masked = MaskLiterals(sql);
			Match update = theUpdateRegex.Match(masked);
			if (!update.Success)
				return sql;
			int setStart = update.Index + update.Length - 1;
			int from = -1, where = sql.Length;
			foreach (Match keyword in theKeywordRegex.Matches(masked, setStart))
			{
				if (Depth(masked, keyword.Index) != 0)
					continue;
				if (keyword.Value.ToUpperInvariant() == "FROM" && from < 0)
					from = keyword.Index;
				else if (keyword.Value.ToUpperInvariant() == "WHERE" && from >= 0)
				{
					where = keyword.Index;
					break;
				}
			}
			if (from < 0)
				return sql;
			string set = sql.Substring(setStart, from - setStart).Trim();
			string tables = sql.Substring(from + 4, where - from - 4).Trim();
			return "UPDATE " + tables + " SET " + set + (where < sql.Length ? " " + sql.Substring(where) : "");
		}

		/// <summary>The text with the contents of '...' literals blanked, so that keywords are found outside them only.</summary>
		private static string MaskLiterals(string sql)
		{
			StringBuilder masked = new StringBuilder(sql);
			bool inLiteral = false;
			for (int i = 0; i < sql.Length; i++)
			{
				if (sql[i] == '\'')
					inLiteral = !inLiteral;
				else if (inLiteral)
					masked[i] = ' ';
			}
			return masked.ToString();
		}

		/// <summary>Where the parenthesis level that is open at start closes (or ';' at that level, or the end).</summary>
		private static int ScopeEnd(string masked, int start)
		{
			int depth = 0;
			for (int i = start; i < masked.Length; i++)
			{
				if (masked[i] == '(')
					depth++;
				else if (masked[i] == ')' && depth-- == 0)
					return i;
				else if (masked[i] == ';' && depth == 0)
					return i;
			}
			return masked.Length;
		}

		private static int Depth(string masked, int position)
		{
			int depth = 0;
			for (int i = 0; i < position; i++)
				depth += masked[i] == '(' ? 1 : masked[i] == ')' ? -1 : 0;
			return depth;
		}
	}
}
