// Record sets: forward-only reading of a query result.
using System;
using System.Data;

namespace BxDALInterfaces
{
	public interface BxIDBRecordset : IDataReader
	{
	}

	/// <summary>A query result read row by row: while (!rs.EoF) { rs.GetField...(name); rs.MoveNext(); }.</summary>
	public interface TxISQLRecordset : BxIDBRecordset
	{
		bool EoF { get; }
		void MoveNext();
		/// <summary>Runs a statement on the record set; a query replaces the rows read.</summary>
		void DoQuery(string sql);
		object GetFieldValue(string name);
		string GetFieldString(string name);
		int GetFieldInt(string name);
		decimal GetFieldDecimal(string name);
		double GetFieldDouble(string name);
		bool GetFieldBool(string name);
		DateTime GetFieldDate(string name);
		BxLibCore.BxTime GetFieldTime(string name);
	}
}
