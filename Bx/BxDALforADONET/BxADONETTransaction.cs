// The ADO.NET transaction on the company database (MariaDB through MySqlConnector): typed user tables, SQL, script files.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Reflection;
using BxDALInterfaces;
using BxLibCore;
using MySqlConnector;

namespace BxDALforADONET
{
	public class BxADONETTransaction : BxIADONETTransaction
	{
		#region Fields
		/// <summary>Company databases whose writes are audited (AuditSequenceServiceInitialize).</summary>
		private static readonly HashSet<string> theAuditedDatabases = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
		/// <summary>Column names of the database tables, per connection string and table.</summary>
		private static readonly Dictionary<string, HashSet<string>> theTableColumns = new Dictionary<string, HashSet<string>>();

		private BxDBConnectionParams myDBConnectionParams;
		private MySqlConnection myConnection;
		private MySqlTransaction myTransaction;
		private bool myReadOnly;
		private bool myAuditEnabled;
		#endregion

		public BxADONETTransaction(BxDBConnectionParams dbConnectionParams, bool readOnly)
			: this(dbConnectionParams, readOnly, null, IsolationLevel.ReadCommitted)
		{
		}

		/// <summary>
		/// A read-only transaction is one its caller means only to read in: it writes no audit entries and hands out no
		/// sequence numbers, but the database does not refuse a write (the code takes locks with a dummy update in one).
		/// transactionName only names it for the caller.
		/// </summary>
		public BxADONETTransaction(BxDBConnectionParams dbConnectionParams, bool readOnly, string transactionName, IsolationLevel isolationLevel)
		{
			myDBConnectionParams = dbConnectionParams;
			myReadOnly = readOnly;
			lock (theAuditedDatabases)
				myAuditEnabled = !readOnly && theAuditedDatabases.Contains(dbConnectionParams.CompanyDB);
			myConnection = new MySqlConnection(ConnectionString(dbConnectionParams));
			myConnection.Open();
			myTransaction = myConnection.BeginTransaction(isolationLevel);
		}

		#region Properties
		public BxDBConnectionParams DBConnectionParams { get { return myDBConnectionParams; } }

		public bool InTransaction { get { return myTransaction != null; } }

		internal bool IsReadOnly { get { return myReadOnly; } }
		#endregion

		#region Transaction
		public void Commit()
		{
			if (myTransaction == null)
				return;
			myTransaction.Commit();
			myTransaction.Dispose();
			myTransaction = null;
		}

		/// <summary>Does nothing when the transaction has already ended, so a catch block may always call it.</summary>
		public void Rollback()
		{
			if (myTransaction == null)
				return;
			myTransaction.Rollback();
			myTransaction.Dispose();
			myTransaction = null;
		}

		/// <summary>A transaction neither committed nor rolled back is rolled back.</summary>
		public void Dispose()
		{
			if (myConnection == null)
				return;
			try
			{
				Rollback();
			}
			finally
			{
				myConnection.Dispose();
				myConnection = null;
			}
		}
		#endregion

		#region Audit
		/// <summary>Turns on the audit trail and the code sequence of the session's company database.</summary>
		public static void AuditSequenceServiceInitialize(BxDBConnectionParams dbConnectionParams)
		{
			using (BxADONETTransaction tx = new BxADONETTransaction(dbConnectionParams, false))
			{
				tx.ExecuteSQL("INSERT IGNORE INTO \"BX_SEQUENCE\" (\"Name\", \"LastNumber\") VALUES ('" + BxADONETSequenceService.CodeSequenceName + "', 0)");
				tx.Commit();
			}
			lock (theAuditedDatabases)
				theAuditedDatabases.Add(dbConnectionParams.CompanyDB);
		}

		/// <summary>The writes of this transaction leave no audit entries.</summary>
		public void AuditDisable()
		{
			myAuditEnabled = false;
		}

		/// <summary>The writes of this transaction are audited again (if auditing is on for the database).</summary>
		public void AuditEnable(BxDBConnectionParams dbConnectionParams, string comment)
		{
			lock (theAuditedDatabases)
				myAuditEnabled = !myReadOnly && theAuditedDatabases.Contains(dbConnectionParams.CompanyDB);
		}

		private void Audit(string tableName, string rowKey, string action)
		{
			if (!myAuditEnabled)
				return;
			using (MySqlCommand cmd = CreateCommand("INSERT INTO \"BX_AUDIT\" (\"TableName\", \"RowKey\", \"Action\", \"UserName\", \"LogDate\") VALUES (@t, @k, @a, @u, NOW())"))
			{
				cmd.Parameters.AddWithValue("@t", tableName);
				cmd.Parameters.AddWithValue("@k", rowKey);
				cmd.Parameters.AddWithValue("@a", action);
				cmd.Parameters.AddWithValue("@u", myDBConnectionParams.UserName);
				cmd.ExecuteNonQuery();
			}
		}
		#endregion

		#region Commands
		/// <summary>Server "host:port" or "host" (port 3306), database CompanyDB, SQL user SAUser.</summary>
		internal static string ConnectionString(BxDBConnectionParams p)
		{
			string[] hostPort = p.Server.Split(':');
			MySqlConnectionStringBuilder builder = new MySqlConnectionStringBuilder();
			builder.Server = hostPort[0];
			builder.Port = hostPort.Length > 1 ? uint.Parse(hostPort[1]) : 3306;
			builder.Database = p.CompanyDB;
			builder.UserID = p.SAUser;
			builder.Password = p.SAPassword;
			builder.DefaultCommandTimeout = (uint)p.Timeout;
			builder.AllowUserVariables = true;
			builder.ConvertZeroDateTime = true;
			return builder.ConnectionString;
		}

		/// <summary>A command of this transaction on the SQL converted to MariaDB.</summary>
		internal MySqlCommand CreateCommand(string sql)
		{
			if (myConnection == null)
				throw new ObjectDisposedException("BxADONETTransaction");
			return new MySqlCommand(BxCoreUtility.ConvertSQLToHANAWithoutParameters(sql), myConnection, myTransaction);
		}

		public void ExecuteSQL(string sql)
		{
			using (MySqlCommand cmd = CreateCommand(sql))
				cmd.ExecuteNonQuery();
		}

		public IList<SqlError> ExecuteSQL(int timeoutSeconds, bool throwExceptionOnError, string[] args, string sql)
		{
			return RunScript(ReplacePlaceholders(sql, args), timeoutSeconds, throwExceptionOnError);
		}

		public TxISQLRecordset GetRecordset(string sql)
		{
			return new TxADONETRecordset(this, sql);
		}

		public TxISQLRecordset GetRecordset()
		{
			return new TxADONETRecordset(this, null);
		}
		#endregion

		#region Script files
		public static IList<SqlError> ExecuteSQLFile(string fileName, BxDBConnectionParams dbConnectionParams)
		{
			return ExecuteSQLFileWithTimeout(fileName, dbConnectionParams, dbConnectionParams.Timeout);
		}

		/// <summary>Runs a script file of db/ in a transaction of its own.</summary>
		public static IList<SqlError> ExecuteSQLFileWithTimeout(string fileName, BxDBConnectionParams dbConnectionParams, int timeoutSeconds)
		{
			using (BxADONETTransaction tx = new BxADONETTransaction(dbConnectionParams, false))
			{
				IList<SqlError> errors = tx.ExecuteSQLFileInThisTransactionwithTimeout(fileName, timeoutSeconds);
				tx.Commit();
				return errors;
			}
		}

		public IList<SqlError> ExecuteSQLFileInThisTransaction(string fileName, string[] placeholderPairs)
		{
			return RunScript(ReplacePlaceholders(File.ReadAllText(ScriptPath(fileName)), placeholderPairs), myDBConnectionParams.Timeout, false);
		}

		public IList<SqlError> ExecuteSQLFileInThisTransactionwithTimeout(string fileName, int timeoutSeconds)
		{
			return RunScript(File.ReadAllText(ScriptPath(fileName)), timeoutSeconds, false);
		}

		/// <summary>The file in the repository's db/ folder, found upwards from this assembly (a rooted path is taken as it is).</summary>
		private static string ScriptPath(string fileName)
		{
			if (Path.IsPathRooted(fileName))
				return fileName;
			string assembly = new Uri(typeof(BxADONETTransaction).Assembly.CodeBase).LocalPath;
			DirectoryInfo dir = new DirectoryInfo(Path.GetDirectoryName(assembly));
			while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "db")))
				dir = dir.Parent;
			if (dir == null)
				throw new DirectoryNotFoundException("No db folder above " + assembly);
			return Path.Combine(dir.FullName, "db", fileName);
		}

		/// <summary>pairs holds name, text, name, text, ...</summary>
		private static string ReplacePlaceholders(string sql, string[] pairs)
		{
			if (pairs != null)
				for (int i = 0; i + 1 < pairs.Length; i += 2)
					sql = sql.Replace(pairs[i], pairs[i + 1]);
			return sql;
		}

		/// <summary>
		/// Runs the batches of a script (separated by lines "GO"). The server's warnings and notes, and the errors of
		/// failed batches (unless throwExceptionOnError), come back as the messages of the script.
		/// </summary>
		private IList<SqlError> RunScript(string script, int timeoutSeconds, bool throwExceptionOnError)
		{
			List<SqlError> errors = new List<SqlError>();
			MySqlInfoMessageEventHandler onMessage = (sender, e) =>
			{
				foreach (MySqlError message in e.Errors)
					errors.Add(NewSqlError(message.Code, message.Level == "Error" ? (byte)16 : (byte)10, message.Message));
			};
			myConnection.InfoMessage += onMessage;
			try
			{
				foreach (string batch in System.Text.RegularExpressions.Regex.Split(script, @"^\s*GO\s*$", System.Text.RegularExpressions.RegexOptions.Multiline | System.Text.RegularExpressions.RegexOptions.IgnoreCase))
				{
					if (batch.Trim().Length == 0)
						continue;
					try
					{
						using (MySqlCommand cmd = CreateCommand(batch))
						{
							cmd.CommandTimeout = timeoutSeconds;
							cmd.ExecuteNonQuery();
						}
					}
					catch (MySqlException ex)
					{
						if (throwExceptionOnError)
							throw;
						errors.Add(NewSqlError(ex.Number, 16, ex.Message));
					}
				}
			}
			finally
			{
				myConnection.InfoMessage -= onMessage;
			}
			return errors;
		}

		/// <summary>SqlError has no public constructor: the internal one (number, state, class, server, message, procedure, line, ...) is called.</summary>
		private static SqlError NewSqlError(int number, byte errorClass, string message)
		{
			ConstructorInfo ctor = typeof(SqlError).GetConstructors(BindingFlags.NonPublic | BindingFlags.Instance)
				.OrderBy(c => c.GetParameters().Length).First(c => c.GetParameters().Length >= 7);
			ParameterInfo[] parameters = ctor.GetParameters();
			object[] values = new object[parameters.Length];
			object[] known = { number, (byte)0, errorClass, "", message, "", 0 };
			for (int i = 0; i < values.Length; i++)
				values[i] = i < known.Length ? known[i] : (parameters[i].ParameterType.IsValueType ? Activator.CreateInstance(parameters[i].ParameterType) : null);
			return (SqlError)ctor.Invoke(values);
		}
		#endregion

		#region Typed tables
		public T QueryDataTable<T>(string optionalFilter = null) where T : DataTable, new()
		{
			return QueryDataTable<T>(optionalFilter, null, 0, 0);
		}

		public T QueryDataTable<T>(string filter, string orderBy) where T : DataTable, new()
		{
			return QueryDataTable<T>(filter, orderBy, 0, 0);
		}

		public T QueryDataTable<T>(string filter, string orderBy, int top) where T : DataTable, new()
		{
			return QueryDataTable<T>(filter, orderBy, 0, top);
		}

		/// <summary>SELECT * FROM the table of T [WHERE filter] [ORDER BY orderBy] [LIMIT top OFFSET skip]; filter may be a whole SELECT.</summary>
		public T QueryDataTable<T>(string filter, string orderBy, int skip, int top) where T : DataTable, new()
		{
			T table = new T();
			string sql = filter != null && filter.TrimStart().StartsWith("SELECT", StringComparison.OrdinalIgnoreCase)
				? filter
				: "SELECT * FROM " + QuotedName(table.TableName) + (string.IsNullOrWhiteSpace(filter) ? "" : " WHERE " + filter);
			if (!string.IsNullOrWhiteSpace(orderBy))
				sql += " ORDER BY " + orderBy;
			if (top > 0)
				sql += " LIMIT " + top + (skip > 0 ? " OFFSET " + skip : "");
			Fill(table, sql, 0);
			return table;
		}

		/// <summary>The row with the key of TRow's table: a table of the set, else the XDataTable beside the XRow (the typed sets keep their tables as properties).</summary>
		public TRow GetByKey<TRow>(DataSet dataSet, string key) where TRow : DataRow
		{
			string rowName = typeof(TRow).Name;
			Type besideType = typeof(TRow).DeclaringType?.GetNestedType(rowName.Substring(0, rowName.Length - 3) + "DataTable");
			foreach (DataTable table in dataSet.Tables.Cast<DataTable>().Concat(besideType != null ? new[] { (DataTable)Activator.CreateInstance(besideType) } : new DataTable[0]))
			{
				if (!(table.NewRow() is TRow))
					continue;
				DataTable result = (DataTable)Activator.CreateInstance(table.GetType());
				DataColumn[] keys = KeyColumns(result);
				using (MySqlCommand cmd = CreateCommand("SELECT * FROM " + QuotedName(result.TableName) + " WHERE " + QuotedName(keys[0].ColumnName) + " = @key"))
				{
					cmd.Parameters.AddWithValue("@key", key);
					Fill(result, cmd);
				}
				return result.Rows.Count > 0 ? (TRow)result.Rows[0] : null;
			}
			throw new ArgumentException("No table of " + typeof(TRow).Name + " in " + dataSet.DataSetName);
		}

		public void UpdateUserTable<T>(T table) where T : DataTable
		{
			foreach (DataRow row in table.Select(null, null, DataViewRowState.Added | DataViewRowState.ModifiedCurrent | DataViewRowState.Deleted))
			{
				if (row.RowState == DataRowState.Added)
					Insert(row);
				else if (row.RowState == DataRowState.Modified)
					Update(row);
				else
					Delete(row);
				row.AcceptChanges();
			}
		}

		public void DeleteUserTable<T>(T table) where T : DataTable
		{
			foreach (DataRow row in table.Select(null, null, DataViewRowState.CurrentRows | DataViewRowState.Deleted))
				Delete(row);
		}

		public void InsertDataRow(DataRow row)
		{
			Insert(row);
			AcceptRow(row);
		}

		/// <summary>Inserts the rows and leaves their state as it is: the caller deletes them from its table afterwards.</summary>
		public void InsertDataRows(DataRow[] rows)
		{
			foreach (DataRow row in rows)
				Insert(row);
		}

		public void UpdateDataRow(DataRow row)
		{
			Update(row);
			AcceptRow(row);
		}

		public void RemoveDataRow(DataRow row)
		{
			Delete(row);
			AcceptRow(row);
		}

		public void UpdateUserFieldsInSBOTable<T>(T table, params DataColumn[] keyColumns) where T : DataTable
		{
			HashSet<string> dbColumns = TableColumns(table.TableName);
			List<DataColumn> fields = table.Columns.Cast<DataColumn>()
				.Where(c => c.ColumnName.StartsWith("U_", StringComparison.OrdinalIgnoreCase) && dbColumns.Contains(c.ColumnName)).ToList();
			if (fields.Count == 0)
				return;
			DataColumn[] keys = keyColumns.Select(k => table.Columns[k.ColumnName]).ToArray();
			foreach (DataRow row in table.Select(null, null, DataViewRowState.CurrentRows))
				Write("UPDATE " + QuotedName(table.TableName) + " SET " + Assignments(fields, ", "), fields.Select(c => row[c]), keys, row, DataRowVersion.Current);
		}

		public BxUserTableCustomRowCollection QueryUserTableCustomFieldsForCodes(DataTable table, List<string> codes, List<string> fields)
		{
			BxUserTableCustomRowCollection result = new BxUserTableCustomRowCollection();
			if (codes == null || codes.Count == 0)
				return result;
			// without a field list: every database field that the typed table does not have
			List<string> names = fields != null && fields.Count > 0 ? fields
				: TableColumns(table.TableName).Where(c => !table.Columns.Contains(c)).ToList();
			string sql = "SELECT \"Code\"" + string.Concat(names.Select(n => ", " + QuotedName(n))) + " FROM " + QuotedName(table.TableName)
				+ " WHERE \"Code\" IN (" + string.Join(", ", codes.Select((c, i) => "@c" + i)) + ")";
			using (MySqlCommand cmd = CreateCommand(sql))
			{
				for (int i = 0; i < codes.Count; i++)
					cmd.Parameters.AddWithValue("@c" + i, codes[i]);
				using (MySqlDataReader reader = cmd.ExecuteReader())
				{
					while (reader.Read())
					{
						BxUserTableCustomRow row = new BxUserTableCustomRow();
						row.Code = reader.GetString(0);
						for (int i = 0; i < names.Count; i++)
							row.FieldsValues[names[i]] = reader.IsDBNull(i + 1) ? null : reader.GetValue(i + 1);
						result.Add(row.Code, row);
					}
				}
			}
			return result;
		}

		public void UpdateUserTableCustomFields(DataTable table, BxUserTableCustomRowCollection customRows)
		{
			foreach (BxUserTableCustomRow row in customRows.Values)
			{
				if (row.FieldsValues.Count == 0)
					continue;
				List<string> names = row.FieldsValues.Keys.ToList();
				using (MySqlCommand cmd = CreateCommand("UPDATE " + QuotedName(table.TableName) + " SET "
					+ string.Join(", ", names.Select((n, i) => QuotedName(n) + " = @v" + i)) + " WHERE \"Code\" = @code"))
				{
					for (int i = 0; i < names.Count; i++)
						cmd.Parameters.AddWithValue("@v" + i, row.FieldsValues[names[i]] ?? DBNull.Value);
					cmd.Parameters.AddWithValue("@code", row.Code);
					cmd.ExecuteNonQuery();
				}
				Audit(table.TableName, row.Code, "U");
			}
		}
		#endregion

		#region Reading and writing rows
		internal static string QuotedName(string name)
		{
			return "\"" + name + "\"";
		}

		/// <summary>Loads the result of sql into the table (columns matched by name, others ignored); returns the rows read.</summary>
		internal int Fill(DataTable table, string sql, int timeoutSeconds)
		{
			using (MySqlCommand cmd = CreateCommand(sql))
			{
				if (timeoutSeconds > 0)
					cmd.CommandTimeout = timeoutSeconds;
				return Fill(table, cmd);
			}
		}

		private static int Fill(DataTable table, MySqlCommand cmd)
		{
			int count = 0;
			using (MySqlDataReader reader = cmd.ExecuteReader())
			{
				// a table without columns takes the columns of the result
				if (table.Columns.Count == 0)
					for (int i = 0; i < reader.FieldCount; i++)
						table.Columns.Add(table.Columns.Contains(reader.GetName(i)) ? reader.GetName(i) + "_" + i : reader.GetName(i), reader.GetFieldType(i));
				DataColumn[] targets = new DataColumn[reader.FieldCount];
				for (int i = 0; i < reader.FieldCount; i++)
					targets[i] = table.Columns.Contains(reader.GetName(i)) ? table.Columns[reader.GetName(i)] : null;
				table.BeginLoadData();
				while (reader.Read())
				{
					object[] values = new object[table.Columns.Count];
					for (int i = 0; i < targets.Length; i++)
						if (targets[i] != null && values[targets[i].Ordinal] == null)
							values[targets[i].Ordinal] = ToColumnValue(reader.GetValue(i), targets[i].DataType);
					table.LoadDataRow(values, true);
					count++;
				}
				table.EndLoadData();
			}
			return count;
		}

		/// <summary>A database value as the column's type: 'Y'/'N' as bool, numbers or names as enums, HHMM as BxTime.</summary>
		internal static object ToColumnValue(object value, Type type)
		{
			if (value == null || value is DBNull)
				return DBNull.Value;
			if (type.IsInstanceOfType(value))
				return value;
			System.Globalization.CultureInfo inv = System.Globalization.CultureInfo.InvariantCulture;
			if (type == typeof(bool))
			{
				string text = Convert.ToString(value, inv).Trim();
				return text.Equals("Y", StringComparison.OrdinalIgnoreCase) || text == "1" || text.Equals("true", StringComparison.OrdinalIgnoreCase);
			}
			if (type.IsEnum)
			{
				string text = Convert.ToString(value, inv).Trim();
				long number;
				return long.TryParse(text, out number) ? Enum.ToObject(type, number) : Enum.Parse(type, text, true);
			}
			if (type == typeof(BxTime))
				return value is TimeSpan ? new BxTime((TimeSpan)value) : new BxTime(Convert.ToInt32(value, inv));
			if (type == typeof(string))
				return Convert.ToString(value, inv);
			return Convert.ChangeType(value, type, inv);
		}

		/// <summary>A column value as stored: bool as 'Y'/'N', enums as numbers, BxTime as HHMM.</summary>
		internal static object ToDbValue(object value)
		{
			if (value == null || value is DBNull)
				return DBNull.Value;
			if (value is bool)
				return (bool)value ? "Y" : "N";
			if (value is Enum)
				return Convert.ToInt64(value);
			if (value is BxTime)
				return ((BxTime)value).SBOInternalFormatInteger;
			return value;
		}

		/// <summary>The key of a table: its primary key, else Code (user tables), else DocEntry [+ LineNum] (documents).</summary>
		private static DataColumn[] KeyColumns(DataTable table)
		{
			if (table.PrimaryKey.Length > 0)
				return table.PrimaryKey;
			if (table.Columns.Contains("Code"))
				return new[] { table.Columns["Code"] };
			if (table.Columns.Contains("DocEntry"))
				return table.Columns.Contains("LineNum") ? new[] { table.Columns["DocEntry"], table.Columns["LineNum"] } : new[] { table.Columns["DocEntry"] };
			throw new InvalidOperationException("No key columns in table " + table.TableName);
		}

		/// <summary>The columns of a database table (cached).</summary>
		private HashSet<string> TableColumns(string tableName)
		{
			string cacheKey = myConnection.ConnectionString + "|" + tableName;
			lock (theTableColumns)
			{
				HashSet<string> columns;
				if (theTableColumns.TryGetValue(cacheKey, out columns))
					return columns;
			}
			HashSet<string> result = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			using (MySqlCommand cmd = CreateCommand("SELECT COLUMN_NAME FROM information_schema.COLUMNS WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = @t"))
			{
				cmd.Parameters.AddWithValue("@t", tableName);
				using (MySqlDataReader reader = cmd.ExecuteReader())
					while (reader.Read())
						result.Add(reader.GetString(0));
			}
			if (result.Count == 0)
				throw new InvalidOperationException("No table " + tableName + " in " + myDBConnectionParams.CompanyDB);
			lock (theTableColumns)
				theTableColumns[cacheKey] = result;
			return result;
		}

		/// <summary>The stored columns of the row's table (not transient, not computed).</summary>
		private List<DataColumn> StoredColumns(DataTable table)
		{
			HashSet<string> dbColumns = TableColumns(table.TableName);
			return table.Columns.Cast<DataColumn>().Where(c => c.Expression.Length == 0 && dbColumns.Contains(c.ColumnName)).ToList();
		}

		private static string Assignments(List<DataColumn> columns, string separator)
		{
			return string.Join(separator, columns.Select((c, i) => QuotedName(c.ColumnName) + " = @v" + i));
		}

		private void Insert(DataRow row)
		{
			List<DataColumn> columns = StoredColumns(row.Table).Where(c => !(row[c] is DBNull)).ToList();
			using (MySqlCommand cmd = CreateCommand("INSERT INTO " + QuotedName(row.Table.TableName) + " (" + string.Join(", ", columns.Select(c => QuotedName(c.ColumnName)))
				+ ") VALUES (" + string.Join(", ", columns.Select((c, i) => "@v" + i)) + ")"))
			{
				for (int i = 0; i < columns.Count; i++)
					cmd.Parameters.AddWithValue("@v" + i, ToDbValue(row[columns[i]]));
				cmd.ExecuteNonQuery();
			}
			Audit(row.Table.TableName, RowKey(row, DataRowVersion.Default), "A");
		}

		private void Update(DataRow row)
		{
			// a row built rather than loaded (Added) writes only its set columns, as Insert does
			List<DataColumn> columns = StoredColumns(row.Table).Where(c => row.RowState != DataRowState.Added || !(row[c] is DBNull)).ToList();
			DataRowVersion keyVersion = row.HasVersion(DataRowVersion.Original) ? DataRowVersion.Original : DataRowVersion.Default;
			Write("UPDATE " + QuotedName(row.Table.TableName) + " SET " + Assignments(columns, ", "), columns.Select(c => row[c]), KeyColumns(row.Table), row, keyVersion);
			Audit(row.Table.TableName, RowKey(row, keyVersion), "U");
		}

		private void Delete(DataRow row)
		{
			DataRowVersion keyVersion = row.HasVersion(DataRowVersion.Original) ? DataRowVersion.Original : DataRowVersion.Current;
			Write("DELETE FROM " + QuotedName(row.Table.TableName), new object[0], KeyColumns(row.Table), row, keyVersion);
			Audit(row.Table.TableName, RowKey(row, keyVersion), "D");
		}

		/// <summary>Runs statement (with its values @v0..) WHERE key columns = the row's key values.</summary>
		private void Write(string statement, IEnumerable<object> values, DataColumn[] keys, DataRow row, DataRowVersion keyVersion)
		{
			using (MySqlCommand cmd = CreateCommand(statement + " WHERE " + string.Join(" AND ", keys.Select((k, i) => QuotedName(k.ColumnName) + " = @k" + i))))
			{
				int n = 0;
				foreach (object value in values)
					cmd.Parameters.AddWithValue("@v" + n++, ToDbValue(value));
				for (int i = 0; i < keys.Length; i++)
					cmd.Parameters.AddWithValue("@k" + i, ToDbValue(row[keys[i], keyVersion]));
				cmd.ExecuteNonQuery();
			}
		}

		private static string RowKey(DataRow row, DataRowVersion version)
		{
			return string.Join("/", KeyColumns(row.Table).Select(k => Convert.ToString(row[k, version], System.Globalization.CultureInfo.InvariantCulture)));
		}

		/// <summary>A written row keeps its values as unchanged (a deleted one leaves its table).</summary>
		private static void AcceptRow(DataRow row)
		{
			if (row.RowState != DataRowState.Detached)
				row.AcceptChanges();
		}
		#endregion
	}
}
