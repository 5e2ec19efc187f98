// The user queries of SAP Business One (table OUQR: QName, QString, QCategory of OQCN): found by name and run with
// named parameters, written $Name in the query text (unquoted) and passed to the server as values.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using BxDALforADONET;
using MySqlConnector;

namespace TxBOImplementations
{
	public class BoUserQueries
	{
		/// <summary>
		/// The result of a user query: the names and types (string, int, decimal, bool, datetime: the types of the named
		/// parameters) of its columns and its rows, one value per column (NULL as null).
		/// </summary>
		public class ExecuteResultTable
		{
			public List<string> FieldNames { get; } = new List<string>();
			public List<string> FieldTypes { get; } = new List<string>();
			public List<List<object>> Rows { get; } = new List<List<object>>();
		}

		/// <summary>
		/// Runs the user query named name; each parameter N (value of parameters[N]) fills every $N of the query text
		/// ($N followed by a letter, digit or '_' is another parameter). No query stored under the name: an empty result.
		/// </summary>
		public static ExecuteResultTable Execute(BxADONETTransaction tx, string name, Dictionary<string, object> parameters)
		{
			ExecuteResultTable result = new ExecuteResultTable();
			string sql;
			using (MySqlCommand cmd = tx.CreateCommand("SELECT \"QString\" FROM \"OUQR\" WHERE \"QName\" = @name"))
			{
				cmd.Parameters.AddWithValue("@name", name);
				sql = cmd.ExecuteScalar() as string;
			}
			if (string.IsNullOrWhiteSpace(sql))
				return result;
			List<object> values = new List<object>();
			if (parameters != null)
				foreach (KeyValuePair<string, object> parameter in parameters)
				{
					sql = Regex.Replace(sql, Regex.Escape("$" + parameter.Key) + @"(?!\w)", "@uqp" + values.Count);
					values.Add(parameter.Value);
				}
			using (MySqlCommand cmd = tx.CreateCommand(sql))
			{
				for (int i = 0; i < values.Count; i++)
					cmd.Parameters.AddWithValue("@uqp" + i, BxADONETTransaction.ToDbValue(values[i]));
				using (MySqlDataReader reader = cmd.ExecuteReader())
				{
					for (int i = 0; i < reader.FieldCount; i++)
					{
						result.FieldNames.Add(reader.GetName(i));
						result.FieldTypes.Add(FieldType(reader.GetFieldType(i)));
					}
					while (reader.Read())
					{
						List<object> row = new List<object>();
						for (int i = 0; i < reader.FieldCount; i++)
							row.Add(reader.IsDBNull(i) ? null : reader.GetValue(i));
						result.Rows.Add(row);
					}
				}
			}
			return result;
		}

		/// <summary>The names of the user queries that start with prefix (as it is: '_' and '%' are no wildcards), sorted.</summary>
		public static List<string> QueryWithPrefix(BxADONETTransaction tx, string prefix)
		{
			List<string> names = new List<string>();
			using (MySqlCommand cmd = tx.CreateCommand("SELECT \"QName\" FROM \"OUQR\" WHERE SUBSTRING(\"QName\", 1, CHAR_LENGTH(@prefix)) = @prefix ORDER BY \"QName\""))
			{
				cmd.Parameters.AddWithValue("@prefix", prefix);
				using (MySqlDataReader reader = cmd.ExecuteReader())
					while (reader.Read())
						names.Add(reader.GetString(0));
			}
			return names;
		}

		private static string FieldType(Type type)
		{
			switch (Type.GetTypeCode(type))
			{
				case TypeCode.Boolean:
					return "bool";
				case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
				case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
					return "int";
				case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
					return "decimal";
				case TypeCode.DateTime:
					return "datetime";
				default:
					return "string";
			}
		}
	}
}
