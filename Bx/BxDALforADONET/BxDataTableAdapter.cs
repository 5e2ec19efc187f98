// Fills a DataTable from the company database in an ADO.NET transaction.
using System.Data;
using BxDALInterfaces;

namespace BxDALforADONET
{
	public class BxDataTableAdapter
	{
		private BxADONETTransaction myTransaction;
		private DataTable myTable;
		private string mySql;
		private int myTimeout;

		/// <summary>
		/// where is a WHERE clause on the table (empty: all rows) or a whole SELECT; top limits the rows (null: all);
		/// timeoutSeconds 0 keeps the session's timeout.
		/// </summary>
		public BxDataTableAdapter(BxIADONETTransaction tx, DataTable table, string where, string orderBy = null, int? top = null, int timeoutSeconds = 0)
		{
			myTransaction = (BxADONETTransaction)tx;
			myTable = table;
			myTimeout = timeoutSeconds;
			mySql = where != null && where.TrimStart().StartsWith("SELECT", System.StringComparison.OrdinalIgnoreCase)
				? where
				: "SELECT * FROM " + BxADONETTransaction.QuotedName(table.TableName) + (string.IsNullOrWhiteSpace(where) ? "" : " WHERE " + where);
			if (!string.IsNullOrWhiteSpace(orderBy))
				mySql += " ORDER BY " + orderBy;
			if (top > 0)
				mySql += " LIMIT " + top;
		}

		/// <summary>Adds the rows read to the table (rows with the same primary key are replaced); returns their number.</summary>
		public int Fill()
		{
			return myTransaction.Fill(myTable, mySql, myTimeout);
		}

		/// <summary>The row of the table of TRow in the data set whose key is key, or null.</summary>
		public static TRow GetByKey<TRow>(DataSet dataSet, BxIADONETTransaction tx, string key) where TRow : DataRow
		{
			return tx.GetByKey<TRow>(dataSet, key);
		}
	}
}
