using System;
using System.IO;
using BxDALforADONET;
using BxDALInterfaces;
using MySqlConnector;

namespace Tests
{
    /// <summary>
    /// A fresh company database for one test class, built from db/schema.sql and the stand-ins' SQL files on the
    /// MariaDB that db/start runs (settings from db/settings, through the environment), dropped afterwards.
    /// </summary>
    public class CompanyDatabase : IDisposable
    {
        public static readonly string Root = FindRoot();
        public static readonly string Port = Environment.GetEnvironmentVariable("BX_DB_PORT") ?? "33417";
        public static readonly string User = Environment.GetEnvironmentVariable("BX_DB_USER") ?? "bx";
        public static readonly string Password = Environment.GetEnvironmentVariable("BX_DB_PASSWORD") ?? "bx";

        public string Name { get; private set; }

        public CompanyDatabase()
        {
            Name = "bxt" + Guid.NewGuid().ToString("N").Substring(0, 12);
            Execute(null, "CREATE DATABASE " + Name);
            Execute(Name, File.ReadAllText(Path.Combine(Root, "db", "schema.sql")));
            Execute(Name, File.ReadAllText(Path.Combine(Root, "stubs", "hana-compat.sql")));
            Execute(Name, File.ReadAllText(Path.Combine(Root, "stubs", "SAPbobsCOM", "sap-tables.sql")));
        }

        public string ConnectionString(string database)
        {
            return "Server=127.0.0.1;Port=" + Port + ";User ID=" + User + ";Password=" + Password + ";Database=" + database;
        }

        /// <summary>
        /// The connection parameters of this company database as 001's SetDatabases builds them (SQLVersion HANADB), with
        /// its audit and code sequence set up as there.
        /// </summary>
        public BxDBConnectionParams OpenSession()
        {
            var session = new BxDBConnectionParams("127.0.0.1:" + Port, Name, "manager", "", "3", User, Password, false);
            session.DbServerType = BxDBConnectionParams.DbServerTypeEnum.HANAODBC;
            BxADONETTransaction.AuditSequenceServiceInitialize(session);
            BxPPS_DAL.BxPPS_DALModulesManager.Get(session).InitializeSequenceService();
            return session;
        }

        /// <summary>Runs SQL text on the company database (several statements allowed).</summary>
        public void Execute(string sql)
        {
            Execute(Name, sql);
        }

        /// <summary>Runs a file of tests/data on the company database.</summary>
        public void Load(string dataFile)
        {
            Execute(Name, File.ReadAllText(Path.Combine(Root, "tests", "data", dataFile)));
        }

        public object Scalar(string sql)
        {
            using (var connection = new MySqlConnection(ConnectionString(Name)))
            {
                connection.Open();
                using (var command = new MySqlCommand(sql, connection))
                    return command.ExecuteScalar();
            }
        }

        private void Execute(string database, string sql)
        {
            using (var connection = new MySqlConnection(ConnectionString(database)))
            {
                connection.Open();
                using (var command = new MySqlCommand(sql, connection))
                    command.ExecuteNonQuery();
            }
        }

        public void Dispose()
        {
            Execute(null, "DROP DATABASE IF EXISTS " + Name);
        }

        private static string FindRoot()
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (dir != null && !File.Exists(Path.Combine(dir.FullName, "db", "schema.sql")))
                dir = dir.Parent;
            return dir.FullName;
        }
    }
}
