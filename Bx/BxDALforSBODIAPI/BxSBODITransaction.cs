// The SAP DI API transaction: the company's business objects and the user tables commit or roll back together.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using BxDALforADONET;
using BxDALInterfaces;
using MySqlConnector;
using SAPbobsCOM;

namespace BxDALforSBODIAPI
{
	/// <summary>
	/// One database transaction on the company database that the connected company posts its business objects in (the
	/// company joins it) and that the user-table methods, shared with the ADO.NET transaction, write in.
	/// Got from BxSBODITransactionCache.Me.StartTransaction; Dispose rolls back what was not committed and gives the
	/// company back to the cache.
	/// </summary>
	public class BxSBODITransaction : BxISBODITransaction
	{
		#region Fields
		private BxADONETTransaction myTransaction;
		private Company myCompany;
		#endregion

		internal BxSBODITransaction(BxDBConnectionParams dbConnectionParams, bool readOnly, Company company)
		{
			myTransaction = new BxADONETTransaction(dbConnectionParams, readOnly);
			try
			{
				// the command is not run: it only carries the transaction of the ADO.NET connection
				using (MySqlCommand cmd = myTransaction.CreateCommand(""))
					company.JoinTransaction(cmd.Transaction);
			}
			catch
			{
				myTransaction.Dispose();
				throw;
			}
			myCompany = company;
		}

		#region Properties
		public Company Company { get { return myCompany; } }

		public BxDBConnectionParams DBConnectionParams { get { return myTransaction.DBConnectionParams; } }

		public bool InTransaction { get { return myTransaction.InTransaction; } }
		#endregion

		#region Transaction
		public void Commit()
		{
			myTransaction.Commit();
			myCompany.JoinTransaction(null);
		}

		/// <summary>Does nothing when the transaction has already ended.</summary>
		public void Rollback()
		{
			myTransaction.Rollback();
			myCompany.JoinTransaction(null);
		}

		public void Dispose()
		{
			if (myCompany == null)
				return;
			try
			{
				myTransaction.Dispose();
			}
			finally
			{
				myCompany.JoinTransaction(null);
				BxSBODITransactionCache.Me.Release(DBConnectionParams.CompanyDB, myCompany);
				myCompany = null;
			}
		}
		#endregion

		#region Tables and SQL (in the same transaction)
		public T QueryDataTable<T>(string optionalFilter = null) where T : DataTable, new()
		{
			return myTransaction.QueryDataTable<T>(optionalFilter);
		}

		public T QueryDataTable<T>(string filter, string orderBy) where T : DataTable, new()
		{
			return myTransaction.QueryDataTable<T>(filter, orderBy);
		}

		public void UpdateUserTable<T>(T table) where T : DataTable
		{
			myTransaction.UpdateUserTable(table);
		}

		public void DeleteUserTable<T>(T table) where T : DataTable
		{
			myTransaction.DeleteUserTable(table);
		}

		public void InsertDataRow(DataRow row)
		{
			myTransaction.InsertDataRow(row);
		}

		public void UpdateDataRow(DataRow row)
		{
			myTransaction.UpdateDataRow(row);
		}

		public void RemoveDataRow(DataRow row)
		{
			myTransaction.RemoveDataRow(row);
		}

		public void UpdateUserFieldsInSBOTable<T>(T table, params DataColumn[] keyColumns) where T : DataTable
		{
			myTransaction.UpdateUserFieldsInSBOTable(table, keyColumns);
		}

		public TxISQLRecordset GetRecordset(string sql)
		{
			return myTransaction.GetRecordset(sql);
		}

		public TxISQLRecordset GetRecordset()
		{
			return myTransaction.GetRecordset();
		}

		public IList<SqlError> ExecuteSQLFileInThisTransactionwithTimeout(string fileName, int timeoutSeconds)
		{
			return myTransaction.ExecuteSQLFileInThisTransactionwithTimeout(fileName, timeoutSeconds);
		}

		public void AuditDisable()
		{
			myTransaction.AuditDisable();
		}
		#endregion
	}
}
