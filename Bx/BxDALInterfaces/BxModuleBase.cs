// Base classes of the business-layer modules: the SQL text helpers (over BxCoreUtility) and the code sequence.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BxDALforADONET;
using BxLibCore;

namespace BxDALInterfaces
{
	public class BxModuleBase
	{
		#region SQL names
		public static string QDBTableName(DataTable table) { return BxCoreUtility.QDBTableName(table); }

		public static string QDBColumnName(DataColumn column) { return BxCoreUtility.QDBColumnName(column); }

		public static string DBColumnName(DataColumn column) { return BxCoreUtility.DBColumnName(column); }

		/// <summary>"column" without its table, for a column named through a table alias.</summary>
		private static string Quoted(DataColumn column)
		{
			return "\"" + BxCoreUtility.DBColumnName(column) + "\"";
		}

		/// <summary>"table" alias</summary>
		public static string AliasQDBTableName(string alias, DataTable table)
		{
			return BxCoreUtility.QDBTableName(table) + " " + alias;
		}

		/// <summary>alias."column" AS "resultColumn"</summary>
		public static string TableAliasQDBColumnName(string alias, DataColumn column, DataColumn resultColumn)
		{
			return alias + "." + Quoted(column) + " AS " + Quoted(resultColumn);
		}
		#endregion

		#region SQL clauses
		public static string ClauseEQ(DataColumn column, object value) { return BxCoreUtility.ClauseEQ(column, value); }

		public static string ClauseNE(DataColumn column, object value) { return BxCoreUtility.ClauseNE(column, value); }

		public static string ClauseGT(DataColumn column, object value) { return BxCoreUtility.ClauseGT(column, value); }

		public static string ClauseGE(DataColumn column, object value) { return BxCoreUtility.ClauseGE(column, value); }

		public static string ClauseLT(DataColumn column, object value) { return BxCoreUtility.ClauseLT(column, value); }

		public static string ClauseLE(DataColumn column, object value) { return BxCoreUtility.ClauseLE(column, value); }

		public static string ClauseIN<T>(DataColumn column, IEnumerable<T> values) { return BxCoreUtility.ClauseIN(column, values); }

		public static string ClauseIsNull(DataColumn column) { return BxCoreUtility.ClauseIsNull(column); }

		/// <summary>alias1."column1" op alias2."column2"</summary>
		public static string AliasClause(string alias1, DataColumn column1, string op, string alias2, DataColumn column2)
		{
			return alias1 + "." + Quoted(column1) + " " + op + " " + alias2 + "." + Quoted(column2);
		}

		public static string ToSQLString(object value) { return BxCoreUtility.ToSQLString(value); }

		public static bool IsEmpty(object value) { return BxCoreUtility.IsEmpty(value); }
		#endregion

		#region Codes
		/// <summary>The code left-padded with zeros to 20 characters, so that codes compare as numbers.</summary>
		public static string AddLeadingZeros(string code)
		{
			return (code ?? "").PadLeft(20, '0');
		}

		/// <summary>The row with the highest Code (compared as numbers), or null for an empty table.</summary>
		public static TRow GetLastRowByCode<TRow>(IEnumerable<TRow> table) where TRow : DataRow
		{
			return table.Where(r => r.RowState != DataRowState.Deleted)
				.OrderByDescending(r => AddLeadingZeros(Convert.ToString(r["Code"])), StringComparer.Ordinal).FirstOrDefault();
		}
		#endregion
	}

	/// <summary>A business-layer module of a company database.</summary>
	public class BxBLLModule : BxModuleBase
	{
		public BxBLLModule()
		{
		}

		/// <summary>A new code of the session's code sequence.</summary>
		protected virtual string GetNextSequenceNumber(BxDBConnectionParams session)
		{
			return new BxADONETSequenceService(session).GetNextNumber();
		}
	}
}
