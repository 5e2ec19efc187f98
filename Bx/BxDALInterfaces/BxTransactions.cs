// The transaction interfaces of the data-access layer: the common part, ADO.NET (SQL) and SAP DI API.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace BxDALInterfaces
{
	/// <summary>What both kinds of transaction offer: typed user tables, record sets, commit and rollback.</summary>
	public interface BxIDALTransaction : IDisposable
	{
		BxDBConnectionParams DBConnectionParams { get; }
		bool InTransaction { get; }
		void Commit();
		void Rollback();

		/// <summary>Rows of T's table filtered by a WHERE clause (or a whole SELECT statement); no filter: all rows.</summary>
		T QueryDataTable<T>(string optionalFilter = null) where T : DataTable, new();
		/// <summary>Rows of T's table filtered by a WHERE clause (or a whole SELECT statement), in orderBy order.</summary>
		T QueryDataTable<T>(string filter, string orderBy) where T : DataTable, new();
		/// <summary>Writes the added, changed and deleted rows of the table.</summary>
		void UpdateUserTable<T>(T table) where T : DataTable;
		/// <summary>Deletes the rows of the table from the database.</summary>
		void DeleteUserTable<T>(T table) where T : DataTable;
		void InsertDataRow(DataRow row);
		void UpdateDataRow(DataRow row);
		void RemoveDataRow(DataRow row);
		/// <summary>Writes the user fields (U_...) of rows of a SAP table found by the key columns.</summary>
		void UpdateUserFieldsInSBOTable<T>(T table, params DataColumn[] keyColumns) where T : DataTable;
		TxISQLRecordset GetRecordset(string sql);
		IList<SqlError> ExecuteSQLFileInThisTransactionwithTimeout(string fileName, int timeoutSeconds);
		void AuditDisable();
	}

	/// <summary>A transaction on the company database through ADO.NET.</summary>
	public interface BxIADONETTransaction : BxIDALTransaction
	{
		T QueryDataTable<T>(string filter, string orderBy, int top) where T : DataTable, new();
		T QueryDataTable<T>(string filter, string orderBy, int skip, int top) where T : DataTable, new();
		/// <summary>The row of the table of TRow in the data set whose key is key, or null.</summary>
		TRow GetByKey<TRow>(DataSet dataSet, string key) where TRow : DataRow;
		void InsertDataRows(DataRow[] rows);
		TxISQLRecordset GetRecordset();
		void ExecuteSQL(string sql);
		/// <summary>Runs sql with the placeholder pairs of args replaced; returns the server's messages.</summary>
		IList<SqlError> ExecuteSQL(int timeoutSeconds, bool throwExceptionOnError, string[] args, string sql);
		/// <summary>Runs a script file of db/ with the placeholder pairs (name, text, ...) replaced.</summary>
		IList<SqlError> ExecuteSQLFileInThisTransaction(string fileName, string[] placeholderPairs);
		BxUserTableCustomRowCollection QueryUserTableCustomFieldsForCodes(DataTable table, List<string> codes, List<string> fields);
		void UpdateUserTableCustomFields(DataTable table, BxUserTableCustomRowCollection customRows);
		void AuditEnable(BxDBConnectionParams dbConnectionParams, string reason);
	}

	/// <summary>A transaction through the SAP Business One DI API; user tables are written inside it.</summary>
	public interface BxISBODITransaction : BxIDALTransaction
	{
		/// <summary>The connected SAP company whose business objects post in this transaction.</summary>
		SAPbobsCOM.Company Company { get; }
		TxISQLRecordset GetRecordset();
	}
}
