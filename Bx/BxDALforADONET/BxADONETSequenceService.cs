// Code sequences for the Code fields of user tables, kept in the framework table "BX_SEQUENCE" of the company database.
using System;
using System.Globalization;
using BxDALInterfaces;
using MySqlConnector;

namespace BxDALforADONET
{
	public class BxADONETSequenceService : BxISequenceService
	{
		internal const string CodeSequenceName = "CODE";
		/// <summary>Codes are decimal numbers of 8 digits with leading zeros, e.g. 00000042.</summary>
		private const string CodeFormat = "D8";

		private BxDBConnectionParams myDBConnectionParams;

		public BxADONETSequenceService(BxDBConnectionParams dbConnectionParams)
		{
			myDBConnectionParams = dbConnectionParams;
		}

		#region Static code arithmetic
		public static string LongToSequenceStatic(long value)
		{
			return value.ToString(CodeFormat, CultureInfo.InvariantCulture);
		}

		public static long SequenceToLongStatic(string sequence)
		{
			long value;
			return long.TryParse(sequence, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value) ? value : -1;
		}

		/// <summary>Returns the code and advances it by n.</summary>
		public static string IncrementSequenceStatic(ref string sequence, long n = 1)
		{
			string current = sequence;
			sequence = LongToSequenceStatic(SequenceToLongStatic(sequence) + n);
			return current;
		}
		#endregion

		#region BxISequenceService
		public string LongToSequence(long value) { return LongToSequenceStatic(value); }

		public long SequenceToLong(string sequence) { return SequenceToLongStatic(sequence); }

		public string IncrementSequence(ref string sequence) { return IncrementSequenceStatic(ref sequence); }

		public string IncrementSequence(ref string sequence, long n) { return IncrementSequenceStatic(ref sequence, n); }

		public string GetNextNumber()
		{
			string first, last;
			GetBlock(1, out first, out last);
			return first;
		}

		/// <summary>Inside a read-write transaction the number is taken there (and given back by its rollback).</summary>
		public string GetNextNumber(BxIADONETTransaction tx)
		{
			BxADONETTransaction adoTx = tx as BxADONETTransaction;
			if (adoTx == null || adoTx.IsReadOnly || !adoTx.InTransaction)
				return GetNextNumber();
			return LongToSequenceStatic(Reserve(adoTx, 1));
		}

		/// <summary>Reserves count codes in a transaction of its own, so they stay taken.</summary>
		public void GetBlock(int count, out string first, out string last)
		{
			long lastNumber;
			using (BxADONETTransaction tx = new BxADONETTransaction(myDBConnectionParams, false))
			{
				lastNumber = Reserve(tx, count);
				tx.Commit();
			}
			first = LongToSequenceStatic(lastNumber - count + 1);
			last = LongToSequenceStatic(lastNumber);
		}
		#endregion

		/// <summary>Adds count to the sequence's last number (creating it at 0) and returns the new last number.</summary>
		private static long Reserve(BxADONETTransaction tx, int count)
		{
			using (MySqlCommand cmd = tx.CreateCommand("INSERT INTO \"BX_SEQUENCE\" (\"Name\", \"LastNumber\") VALUES (@name, LAST_INSERT_ID(@count)) "
				+ "ON DUPLICATE KEY UPDATE \"LastNumber\" = LAST_INSERT_ID(\"LastNumber\" + @count)"))
			{
				cmd.Parameters.AddWithValue("@name", CodeSequenceName);
				cmd.Parameters.AddWithValue("@count", count);
				cmd.ExecuteNonQuery();
			}
			using (MySqlCommand cmd = tx.CreateCommand("SELECT LAST_INSERT_ID()"))
				return Convert.ToInt64(cmd.ExecuteScalar());
		}
	}
}
