// The connection parameters of one company database (a session): server, database, SAP and SQL users.
using System;
using System.Diagnostics;
using BxDALforADONET;
using BxLibCore;

namespace BxDALInterfaces
{
	public class BxDBConnectionParams
	{
		public enum DbServerTypeEnum { MSSQL2005, MSSQL2008, MSSQL2012, MSSQL2014, MSSQL2016, HANAODBC }

		/// <summary>SAP Business One versions, in the numbering of SBOVersion.</summary>
		public static class BxSBOVersion
		{
			public const int SBOV85 = 850000;
			public const int SBOV87 = 870000;
		}

		#region Fields
		private DbServerTypeEnum myDbServerType;
		private TimeSpan? myServerTimeOffset;
		private string myDecimalSeparator;
		private string myThousandsSeparator;
		#endregion

		/// <summary>Server is "host:port" (or host alone); sqlUser/sqlPassword log on to the database.</summary>
		public BxDBConnectionParams(string server, string companyDB, string userName, string password, string language, string sqlUser, string sqlPassword)
		{
			Server = server;
			CompanyDB = companyDB;
			UserName = userName;
			Password = password;
			Language = language;
			SAUser = sqlUser;
			SAPassword = sqlPassword;
			// a HANA company database runs on SAP Business One 9 or later
			DbServerType = DbServerTypeEnum.HANAODBC;
			SBOVersion = SBODatabseVersionEnum.DatabaseVersion9;
			Timeout = 30;
			Logger = new BxLogger(companyDB);
		}

		/// <summary>trustedConnection (Windows logon of SQL Server) has no counterpart here: the SQL user logs on.</summary>
		public BxDBConnectionParams(string server, string companyDB, string userName, string password, string language, string sqlUser, string sqlPassword, bool trustedConnection)
			: this(server, companyDB, userName, password, language, sqlUser, sqlPassword)
		{
		}

		#region Properties
		public string Server { get; private set; }
		public string CompanyDB { get; private set; }
		/// <summary>SAP Business One user and password.</summary>
		public string UserName { get; private set; }
		public string Password { get; private set; }
		public string Language { get; private set; }
		/// <summary>Database (SQL) user and password.</summary>
		public string SAUser { get; private set; }
		public string SAPassword { get; private set; }
		/// <summary>Setting it also tells BxCoreUtility.DBTYPE_HANA which SQL forms to write.</summary>
		public DbServerTypeEnum DbServerType
		{
			get { return myDbServerType; }
			set
			{
				myDbServerType = value;
				BxCoreUtility.DBTYPE_HANA = value == DbServerTypeEnum.HANAODBC;
			}
		}
		/// <summary>SAP Business One version as a number (BxSBOVersion, SBODatabseVersionEnum).</summary>
		public int SBOVersion { get; set; }
		/// <summary>Command timeout in seconds.</summary>
		public int Timeout { get; set; }
		public BxLogger Logger { get; private set; }

		/// <summary>Decimal separator of the company (OADM), read once.</summary>
		public string DecimalSeparator
		{
			get
			{
				if (myDecimalSeparator == null)
					ReadSeparators();
				return myDecimalSeparator;
			}
		}

		/// <summary>Thousands separator of the company (OADM), read once.</summary>
		public string ThousandsSeparator
		{
			get
			{
				if (myThousandsSeparator == null)
					ReadSeparators();
				return myThousandsSeparator;
			}
		}
		#endregion

		/// <summary>The current date and time of the database server (its offset to this clock is measured once).</summary>
		public DateTime GetDateTimeNow()
		{
			if (myServerTimeOffset == null)
			{
				using (BxADONETTransaction tx = new BxADONETTransaction(this, true))
				{
					using (TxADONETRecordset rs = new TxADONETRecordset(tx, "SELECT NOW() AS \"Now\""))
						myServerTimeOffset = rs.GetFieldDate("Now") - DateTime.Now;
					tx.Commit();
				}
			}
			return DateTime.Now + myServerTimeOffset.Value;
		}

		private void ReadSeparators()
		{
			using (BxADONETTransaction tx = new BxADONETTransaction(this, true))
			{
				using (TxADONETRecordset rs = new TxADONETRecordset(tx, "SELECT \"DecimalSeparator\", \"ThousandthsSeparator\" FROM \"OADM\""))
				{
					if (rs.EoF)
						throw new Exception("No company settings (OADM) in " + CompanyDB);
					myDecimalSeparator = rs.GetFieldString("DecimalSeparator");
					myThousandsSeparator = rs.GetFieldString("ThousandthsSeparator");
				}
				tx.Commit();
			}
		}
	}

	/// <summary>SAP Business One versions compared with BxDBConnectionParams.SBOVersion.</summary>
	public static class BxSBOVersion
	{
		public const int VERSION_7 = 700000;
	}

	/// <summary>SAP Business One database versions compared with BxDBConnectionParams.SBOVersion.</summary>
	public static class SBODatabseVersionEnum
	{
		public const int DatabaseVersion9 = 900000;
	}

	/// <summary>Writes the log lines of a session to the trace listeners.</summary>
	public class BxLogger
	{
		private string myCompanyDB;

		public BxLogger(string companyDB)
		{
			myCompanyDB = companyDB;
		}

		/// <summary>The non-null context values follow the line, separated by '|'.</summary>
		public void Log(EventLogEntryType type, string line, params object[] context)
		{
			string text = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + type + " [" + myCompanyDB + "] " + line;
			foreach (object item in context)
				if (item != null)
					text += " | " + item;
			Trace.WriteLine(text);
		}
	}
}
