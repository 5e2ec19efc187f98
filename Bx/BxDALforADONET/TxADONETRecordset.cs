// Record sets over a query of an ADO.NET transaction: the rows are read at once, then walked with EoF/MoveNext.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using BxDALInterfaces;
using BxLibCore;

namespace BxDALforADONET
{
	/// <summary>
	/// The whole result goes into myRows at once, and myPosition marks the current row for EoF,
	/// MoveNext and the GetField methods. The IDataReader members instead walk a separate
	/// DataTableReader over the same rows, so the two cursors move independently of each other.
	/// </summary>
	public class TxADONETRecordset : TxISQLRecordset
	{
		#region Fields
		private BxADONETTransaction myTransaction;
		/// <summary>
		/// An empty table is in place before any query, so EoF is true and FieldCount is 0 when the
		/// constructor got sql as null.
		/// </summary>
		private DataTable myRows = new DataTable();
		private int myPosition;
		private DataTableReader myReader;
		#endregion

		/// <summary>Runs sql at once; with sql null the record set waits for DoQuery.</summary>
		public TxADONETRecordset(BxIADONETTransaction tx, string sql)
		{
			myTransaction = (BxADONETTransaction)tx;
			if (sql != null)
				DoQuery(sql);
		}

		#region Properties
		/// <summary>
		/// With 3 rows, EoF becomes true after the third MoveNext, when myPosition is 3. With no
		/// rows it is true at once.
		/// </summary>
		public bool EoF { get { return myPosition >= myRows.Rows.Count; } }

		public int FieldCount { get { return myRows.Columns.Count; } }

		public List<string> FieldNames { get { return myRows.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToList(); } }
		#endregion

		public void DoQuery(string sql)
		{
			Load(myTransaction, sql);
		}

		/// <summary>
		/// Replaces the rows and goes back to the first one. It is protected so the subclass can
		/// load through a transaction of its own.
		/// </summary>
		protected void Load(BxADONETTransaction tx, string sql)
		{
			myRows = new DataTable();
			myPosition = 0;
			tx.Fill(myRows, sql, 0);
		}

		public void MoveNext()
		{
			// There is no bound check here. Field reads are valid only while EoF is false, and
			// reading past the last row throws from the row index.
			myPosition++;
		}

		#region Fields of the current row
		public string GetFieldName(int index)
		{
			return myRows.Columns[index].ColumnName;
		}

		public object GetFieldValue(int index)
		{
			// A NULL field comes back as DBNull.Value. The typed getters below map it to their own
			// defaults.
			return myRows.Rows[myPosition][index];
		}

		public object GetFieldValue(string name)
		{
			if (!myRows.Columns.Contains(name))
				throw new ArgumentException("No field " + name + " in the record set");
			return myRows.Rows[myPosition][name];
		}

		/// <summary>NULL reads as "".</summary>
		public string GetFieldString(string name)
		{
			object value = GetFieldValue(name);
			// The invariant culture makes the decimal 1.5 read as "1.5" whatever the thread
			// culture is.
			return value is DBNull ? "" : Convert.ToString(value, CultureInfo.InvariantCulture);
		}

		/// <summary>NULL reads as BxCoreUtility.NULL_Int.</summary>
		public int GetFieldInt(string name)
		{
			object value = GetFieldValue(name);
			// Convert.ToInt32 rounds a decimal to the nearest even number, so 2.5 gives 2. Values
			// outside the int range throw OverflowException.
			return value is DBNull ? BxCoreUtility.NULL_Int : Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}

		public decimal GetFieldDecimal(string name)
		{
			object value = GetFieldValue(name);
			// NULL reads as 0, the same as a stored 0.
			return value is DBNull ? 0m : Convert.ToDecimal(value, CultureInfo.InvariantCulture);
		}

		public double GetFieldDouble(string name)
		{
			object value = GetFieldValue(name);
			return value is DBNull ? 0d : Convert.ToDouble(value, CultureInfo.InvariantCulture);
		}

		/// <summary>A bool reads as is; otherwise 'Y', '1' or 'true' (any case, trimmed) is true, NULL and anything else false.</summary>
		public bool GetFieldBool(string name)
		{
			object value = GetFieldValue(name);
			// NULL is checked first, so ToColumnValue never gets DBNull here.
			return !(value is DBNull) && (bool)BxADONETTransaction.ToColumnValue(value, typeof(bool));
		}

		/// <summary>NULL reads as BxCoreUtility.NULL_Date.</summary>
		public DateTime GetFieldDate(string name)
		{
			object value = GetFieldValue(name);
			// A string value is parsed with the invariant culture.
			return value is DBNull ? BxCoreUtility.NULL_Date : Convert.ToDateTime(value, CultureInfo.InvariantCulture);
		}

		/// <summary>A time stored as HHMM; NULL reads as 00:00.</summary>
		public BxTime GetFieldTime(string name)
		{
			object value = GetFieldValue(name);
			return value is DBNull ? new BxTime() : (BxTime)BxADONETTransaction.ToColumnValue(value, typeof(BxTime));
		}
		#endregion

		#region IDataReader over the rows read
		/// <summary>
		/// The reader is made on first use over the rows present at that moment. It starts before
		/// the first row, so Read must come before any value is read.
		/// </summary>
		private DataTableReader Reader { get { return myReader ?? (myReader = myRows.CreateDataReader()); } }

		public void Dispose()
		{
			if (myReader != null)
				myReader.Dispose();
			myRows.Dispose();
		}

		/// <summary>
		/// Close affects only the reader. The rows and the EoF/MoveNext walk still work after it.
		/// </summary>
		public void Close() { Reader.Close(); }
		public int Depth { get { return 0; } }
		public bool IsClosed { get { return Reader.IsClosed; } }
		/// <summary>
		/// -1 is reported because reading changes no rows.
		/// </summary>
		public int RecordsAffected { get { return -1; } }
		public DataTable GetSchemaTable() { return Reader.GetSchemaTable(); }
		public bool NextResult() { return Reader.NextResult(); }
		public bool Read() { return Reader.Read(); }
		public object this[int i] { get { return Reader[i]; } }
		public object this[string name] { get { return Reader[name]; } }
		public bool GetBoolean(int i) { return Reader.GetBoolean(i); }
		public byte GetByte(int i) { return Reader.GetByte(i); }
		public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferOffset, int length) { return Reader.GetBytes(i, fieldOffset, buffer, bufferOffset, length); }
		public char GetChar(int i) { return Reader.GetChar(i); }
		public long GetChars(int i, long fieldOffset, char[] buffer, int bufferOffset, int length) { return Reader.GetChars(i, fieldOffset, buffer, bufferOffset, length); }
		public IDataReader GetData(int i) { return Reader.GetData(i); }
		public string GetDataTypeName(int i) { return Reader.GetDataTypeName(i); }
		public DateTime GetDateTime(int i) { return Reader.GetDateTime(i); }
		public decimal GetDecimal(int i) { return Reader.GetDecimal(i); }
		public double GetDouble(int i) { return Reader.GetDouble(i); }
		public Type GetFieldType(int i) { return Reader.GetFieldType(i); }
		public float GetFloat(int i) { return Reader.GetFloat(i); }
		public Guid GetGuid(int i) { return Reader.GetGuid(i); }
		public short GetInt16(int i) { return Reader.GetInt16(i); }
		public int GetInt32(int i) { return Reader.GetInt32(i); }
		public long GetInt64(int i) { return Reader.GetInt64(i); }
		public string GetName(int i) { return Reader.GetName(i); }
		public int GetOrdinal(string name) { return Reader.GetOrdinal(name); }
		public string GetString(int i) { return Reader.GetString(i); }
		public object GetValue(int i) { return Reader.GetValue(i); }
		public int GetValues(object[] values) { return Reader.GetValues(values); }
		public bool IsDBNull(int i) { return Reader.IsDBNull(i); }
		#endregion
	}

	/// <summary>A record set read in a read-only transaction of its own.</summary>
	public class BxADONETRecordSet : TxADONETRecordset
	{
		/// <summary>
		/// The base gets neither a transaction nor a query. The rows are loaded through a read-only
		/// transaction that lives only for this constructor, and they stay in memory after it
		/// commits.
		/// </summary>
		public BxADONETRecordSet(BxDBConnectionParams dbConnectionParams, string sql)
			: base(null, null)
		{
			using (BxADONETTransaction tx = new BxADONETTransaction(dbConnectionParams, true))
			{
				Load(tx, sql);
				tx.Commit();
			}
		}
	}
}
