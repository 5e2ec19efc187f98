// Stand-in for the SAP Business One DI API: the company connection, working on the company database in MariaDB.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using MySqlConnector;

// the DI transaction of the data-access layer runs the company in its database transaction (JoinTransaction)
[assembly: InternalsVisibleTo("Bx")]

namespace SAPbobsCOM
{
    public interface ICompany
    {
        ICompanyService GetCompanyService();
        int GetLastErrorCode();
        string GetLastErrorDescription();
    }

    public interface ICompanyService
    {
        IAdminInfo GetAdminInfo();
        IPathAdmin GetPathAdmin();
    }

    public interface IAdminInfo
    {
        int AccuracyofQuantities { get; }
    }

    public interface IPathAdmin
    {
        string ExtensionsFolderPath { get; }
    }

    /// <summary>
    /// A connection to one company database: business objects and recordsets read and write through it, inside the
    /// company transaction when one is open. Server is "host:port".
    /// </summary>
    public class Company : ICompany
    {
        internal const int ErrNotFound = -1, ErrInvalid = -2, ErrDatabase = -3;

        private MySqlConnection myConnection;
        private MySqlTransaction myTransaction;
        private MySqlTransaction myJoinedTransaction;
        private int myLastErrorCode;
        private string myLastErrorDescription = "";
        private string myNewObjectKey = "";
        private readonly Dictionary<string, List<ColumnInfo>> myUserColumns = new Dictionary<string, List<ColumnInfo>>(StringComparer.OrdinalIgnoreCase);

        public string Server { get; set; }
        public string CompanyDB { get; set; }
        public string DbUserName { get; set; }
        public string DbPassword { get; set; }
        /// <summary>The SAP user; the stand-in keeps it, it has no SAP logins.</summary>
        public string UserName { get; set; }
        /// <summary>
        /// Connect in this stub never reads UserName or Password; it logs on to the database only
        /// with DbUserName and DbPassword, whereas the DI API's Connect logs the SAP user on with
        /// these two.
        /// </summary>
        public string Password { get; set; }

        public bool Connected
        {
            get { return myConnection != null; }
        }

        public bool InTransaction
        {
            get { return myTransaction != null || myJoinedTransaction != null; }
        }

        /// <summary>Opens the company database; 0 or an error code (GetLastError tells why).</summary>
        public int Connect()
        {
            // Server is read as "host" or "host:port", with port 3306 when none is given, and a
            // port that is not a number throws here instead of giving an error code.
            string[] hostPort = (Server ?? "").Split(':');
            var builder = new MySqlConnectionStringBuilder
            {
                Server = hostPort[0],
                Port = hostPort.Length > 1 ? uint.Parse(hostPort[1]) : 3306,
                Database = CompanyDB,
                UserID = DbUserName,
                Password = DbPassword
            };
            var connection = new MySqlConnection(builder.ConnectionString);
            try
            {
                connection.Open();
            }
            catch (Exception ex)
            {
                connection.Dispose();
                return SetLastError(ErrDatabase, ex.Message);
            }
            myConnection = connection;
            return SetLastError(0, "");
        }

        public void Disconnect()
        {
            if (myTransaction != null) myTransaction.Dispose();
            myTransaction = null;
            if (myConnection != null) myConnection.Dispose();
            myConnection = null;
        }

        public void StartTransaction()
        {
            if (InTransaction) throw new InvalidOperationException("The company is already in a transaction.");
            myTransaction = Connection.BeginTransaction();
        }

        public void EndTransaction(BoWfTransOpt endType)
        {
            if (myTransaction == null) throw new InvalidOperationException("The company is not in a transaction.");
            try
            {
                if (endType == BoWfTransOpt.wf_Commit) myTransaction.Commit();
                else myTransaction.Rollback();
            }
            finally
            {
                myTransaction.Dispose();
                myTransaction = null;
            }
        }

        public object GetBusinessObject(BoObjectTypes Object)
        {
            switch (Object)
            {
                case BoObjectTypes.oProductionOrders: return new ProductionOrders(this);
                case BoObjectTypes.oProductTrees: return new ProductTrees(this);
                case BoObjectTypes.oItems: return new Items(this);
                case BoObjectTypes.oItemGroups: return new ItemGroups(this);
                case BoObjectTypes.oInventoryGenEntry: return new Documents(this, "OIGN", "IGN1");
                case BoObjectTypes.oInventoryGenExit: return new Documents(this, "OIGE", "IGE1");
                case BoObjectTypes.oPurchaseOrders: return new Documents(this, "OPOR", "POR1");
                case BoObjectTypes.oPurchaseQuotations: return new Documents(this, "OPQT", "PQT1");
                case BoObjectTypes.oOrders: return new Documents(this, "ORDR", "RDR1");
                case BoObjectTypes.oQuotations: return new Documents(this, "OQUT", "QUT1");
                case BoObjectTypes.BoBridge: return new SBObob(this);
                case BoObjectTypes.BoRecordset: return new Recordset(this);
            }
            // Types outside the switch throw in this stub, whereas the DI API's GetBusinessObject
            // gives an object for many more object types.
            throw new ArgumentException("Business object type not supported by the stand-in: " + Object);
        }

        public ICompanyService GetCompanyService()
        {
            return new CompanyService(this);
        }

        /// <summary>Key of the object the last successful Add created (DocEntry, item code, tree code).</summary>
        public string GetNewObjectKey()
        {
            return myNewObjectKey;
        }

        public void GetLastError(out int errCode, out string errMsg)
        {
            errCode = myLastErrorCode;
            errMsg = myLastErrorDescription;
        }

        public int GetLastErrorCode()
        {
            return myLastErrorCode;
        }

        public string GetLastErrorDescription()
        {
            return myLastErrorDescription;
        }

        #region Internal: database access for the business objects
        internal int SetLastError(int code, string description)
        {
            myLastErrorCode = code;
            myLastErrorDescription = description;
            return code;
        }

        internal void SetNewObjectKey(object key)
        {
            myNewObjectKey = Convert.ToString(key);
        }

        /// <summary>
        /// Runs the company in a transaction that the caller opened on its own connection to the company database, so
        /// that business objects and the caller's SQL commit or roll back together; null ends that. The caller ends
        /// the transaction itself.
        /// </summary>
        internal void JoinTransaction(MySqlTransaction transaction)
        {
            if (transaction != null && InTransaction) throw new InvalidOperationException("The company is already in a transaction.");
            myJoinedTransaction = transaction;
        }

        private MySqlConnection Connection
        {
            get
            {
                if (myJoinedTransaction != null) return myJoinedTransaction.Connection;
                if (myConnection == null) throw new InvalidOperationException("The company is not connected.");
                return myConnection;
            }
        }

        /// <summary>A command on the company connection and transaction; the arguments are @p0, @p1, ...</summary>
        internal MySqlCommand Command(string sql, params object[] args)
        {
            var command = new MySqlCommand(sql, Connection, myJoinedTransaction ?? myTransaction);
            for (int i = 0; i < args.Length; i++)
                command.Parameters.AddWithValue("@p" + i, args[i] ?? DBNull.Value);
            return command;
        }

        internal object Scalar(string sql, params object[] args)
        {
            using (MySqlCommand command = Command(sql, args))
            {
                object value = command.ExecuteScalar();
                return value == DBNull.Value ? null : value;
            }
        }

        internal void Execute(string sql, params object[] args)
        {
            using (MySqlCommand command = Command(sql, args))
                command.ExecuteNonQuery();
        }

        /// <summary>
        /// Runs writes as one unit: inside the company transaction behind a savepoint, otherwise in a transaction of
        /// their own. A failure undoes all of them and becomes the last error; 0 or the error code.
        /// </summary>
        internal int Write(Action writes)
        {
            bool own = !InTransaction;
            if (own) myTransaction = Connection.BeginTransaction();
            else Execute("SAVEPOINT sapobj");
            try
            {
                writes();
                if (own) myTransaction.Commit();
                return SetLastError(0, "");
            }
            catch (MySqlException ex)
            {
                if (own) myTransaction.Rollback();
                else Execute("ROLLBACK TO SAVEPOINT sapobj");
                return SetLastError(ErrDatabase, ex.Message);
            }
            finally
            {
                if (own)
                {
                    myTransaction.Dispose();
                    myTransaction = null;
                }
            }
        }

        /// <summary>The add-on fields (U_...) of a table, as the database has them.</summary>
        internal List<ColumnInfo> UserColumns(string table)
        {
            List<ColumnInfo> columns;
            if (myUserColumns.TryGetValue(table, out columns)) return columns;
            columns = new List<ColumnInfo>();
            using (MySqlCommand command = Command("SELECT COLUMN_NAME, DATA_TYPE, CHARACTER_MAXIMUM_LENGTH FROM information_schema.COLUMNS " +
                "WHERE TABLE_SCHEMA = DATABASE() AND TABLE_NAME = @p0 AND COLUMN_NAME LIKE 'U\\_%' ORDER BY ORDINAL_POSITION", table))
            using (MySqlDataReader reader = command.ExecuteReader())
                while (reader.Read())
                    columns.Add(new ColumnInfo(reader.GetString(0), ColumnInfo.TypeOf(reader.GetString(1)), reader.IsDBNull(2) ? 0 : Convert.ToInt32(reader.GetValue(2))));
            myUserColumns[table] = columns;
            return columns;
        }
        #endregion

        #region Company service: settings of the company (OADM) and its folders (OADP)
        private class CompanyService : ICompanyService, IAdminInfo, IPathAdmin
        {
            private readonly Company myCompany;

            public CompanyService(Company company)
            {
                myCompany = company;
            }

            public IAdminInfo GetAdminInfo()
            {
                return this;
            }

            public IPathAdmin GetPathAdmin()
            {
                return this;
            }

            /// <summary>Decimal places of quantities.</summary>
            public int AccuracyofQuantities
            {
                get { return Convert.ToInt32(myCompany.Scalar("SELECT \"QtyDec\" FROM \"OADM\" LIMIT 1") ?? 0); }
            }

            public string ExtensionsFolderPath
            {
                get { return Convert.ToString(myCompany.Scalar("SELECT \"ExtFolder\" FROM \"OADP\" LIMIT 1")); }
            }
        }
        #endregion
    }
}
