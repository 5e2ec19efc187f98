// The connected SAP companies, one or more per company database, reused by the DI transactions.
using System;
using System.Collections.Generic;
using BxDALInterfaces;
using SAPbobsCOM;

namespace BxDALforSBODIAPI
{
	/// <summary>
	/// A company serves one DI transaction at a time: a transaction takes a free company of its database (connecting
	/// a new one when none is free) and gives it back when disposed. GetCompany gives the database's shared company,
	/// which no transaction takes. The connection parameters of a database are known once its data-access manager
	/// registers them, or from its first transaction.
	/// </summary>
	public class BxSBODITransactionCache
	{
		public static readonly BxSBODITransactionCache Me = new BxSBODITransactionCache();

		#region Fields
		private readonly object myLock = new object();
		private readonly Dictionary<string, BxDBConnectionParams> myConnectionParams = new Dictionary<string, BxDBConnectionParams>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, Stack<Company>> myFreeCompanies = new Dictionary<string, Stack<Company>>(StringComparer.OrdinalIgnoreCase);
		private readonly Dictionary<string, Company> mySharedCompanies = new Dictionary<string, Company>(StringComparer.OrdinalIgnoreCase);
		#endregion

		private BxSBODITransactionCache()
		{
		}

		/// <summary>Makes the connection parameters of a company database known, so GetCompany can connect before any transaction.</summary>
		public void Register(BxDBConnectionParams dbConnectionParams)
		{
			lock (myLock)
				myConnectionParams[dbConnectionParams.CompanyDB] = dbConnectionParams;
		}

		/// <summary>A DI transaction on a company of the database.</summary>
		public BxSBODITransaction StartTransaction(BxDBConnectionParams dbConnectionParams, bool readOnly)
		{
			Company company = null;
			lock (myLock)
			{
				myConnectionParams[dbConnectionParams.CompanyDB] = dbConnectionParams;
				Stack<Company> free;
				if (myFreeCompanies.TryGetValue(dbConnectionParams.CompanyDB, out free) && free.Count > 0)
					company = free.Pop();
			}
			if (company == null)
				company = Connect(dbConnectionParams);
			try
			{
				return new BxSBODITransaction(dbConnectionParams, readOnly, company);
			}
			catch
			{
				Release(dbConnectionParams.CompanyDB, company);
				throw;
			}
		}

		/// <summary>The shared connected company of the database (for reads outside a DI transaction).</summary>
		public Company GetCompany(string companyDB)
		{
			lock (myLock)
			{
				Company company;
				if (mySharedCompanies.TryGetValue(companyDB, out company))
					return company;
				BxDBConnectionParams dbConnectionParams;
				if (!myConnectionParams.TryGetValue(companyDB, out dbConnectionParams))
					throw new InvalidOperationException("No DI connection to the company database " + companyDB + " has been opened.");
				company = Connect(dbConnectionParams);
				mySharedCompanies[companyDB] = company;
				return company;
			}
		}

		/// <summary>Disconnects the shared and the free companies of the database: the next use connects afresh.</summary>
		public void RemoveFromSharedCompanies(string companyDB)
		{
			List<Company> companies = new List<Company>();
			lock (myLock)
			{
				Company shared;
				if (mySharedCompanies.TryGetValue(companyDB, out shared))
					companies.Add(shared);
				mySharedCompanies.Remove(companyDB);
				Stack<Company> free;
				if (myFreeCompanies.TryGetValue(companyDB, out free))
					companies.AddRange(free);
				myFreeCompanies.Remove(companyDB);
			}
			foreach (Company company in companies)
				company.Disconnect();
		}

		/// <summary>A company whose transaction has ended is free again.</summary>
		internal void Release(string companyDB, Company company)
		{
			lock (myLock)
			{
				Stack<Company> free;
				if (!myFreeCompanies.TryGetValue(companyDB, out free))
					myFreeCompanies[companyDB] = free = new Stack<Company>();
				free.Push(company);
			}
		}

		private static Company Connect(BxDBConnectionParams p)
		{
			Company company = new Company();
			company.Server = p.Server;
			company.CompanyDB = p.CompanyDB;
			company.DbUserName = p.SAUser;
			company.DbPassword = p.SAPassword;
			company.UserName = p.UserName;
			company.Password = p.Password;
			if (company.Connect() != 0)
				throw new InvalidOperationException("Connecting to the company " + p.CompanyDB + " failed: " + company.GetLastErrorDescription() + " (" + company.GetLastErrorCode() + ")");
			return company;
		}
	}
}
