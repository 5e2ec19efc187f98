// Tests of the Mobile PDC contract: the host's databases text and the user query parameter values.
using System;
using BxServiceCommon.Data;
using BxServiceLib.Configuration;
using Xunit;

namespace Tests
{
    public class MobilePDCContractTests
    {
        [Fact]
        public void DatabaseEntryToListReadsEveryCompanyOfTheDatabasesText()
        {
            // As db/start writes the databases file (Language as a number).
            string text = @"[ { ""Server"": ""127.0.0.1"", ""Port"": 33417, ""SQLVersion"": ""HANADB"", ""DatabaseName"": ""BXDEMO"",
    ""SAPUsername"": ""manager"", ""SAPPassword"": """", ""Language"": 3, ""SQLUser"": ""bx"", ""SQLPassword"": ""bx"" },
  { ""Server"": ""db2"", ""Port"": 30015, ""SQLVersion"": ""MSSQL 2016"", ""DatabaseName"": ""SECOND"",
    ""SAPUsername"": ""sa"", ""SAPPassword"": ""pw"", ""Language"": ""9"", ""SQLUser"": ""u2"", ""SQLPassword"": ""p2"" } ]";

            var entries = DatabaseEntry.ToList(text);

            Assert.Equal(2, entries.Count);
            Assert.Equal(new[] { "127.0.0.1", "33417", "HANADB", "BXDEMO", "manager", "", "3", "bx", "bx" }, Fields(entries[0]));
            Assert.Equal(new[] { "db2", "30015", "MSSQL 2016", "SECOND", "sa", "pw", "9", "u2", "p2" }, Fields(entries[1]));
        }

        private static string[] Fields(DatabaseEntry e)
        {
            return new[] { e.Server, e.Port.ToString(), e.SQLVersion, e.DatabaseName, e.SAPUsername, e.SAPPassword, e.Language, e.SQLUser, e.SQLPassword };
        }

        [Fact]
        public void DeserializeValueGivesTheNamedTypeInInvariantCulture()
        {
            // The PTM log query sends the employee as type "int"; decimals come in point notation.
            Assert.Equal(42, UserQueryNamedParameterUtil.DeserializeValue(new UserQueryNamedParameter { Name = "EmployeeID", Type = "int", Value = "42" }));
            Assert.Equal(1234.5m, UserQueryNamedParameterUtil.DeserializeValue(new UserQueryNamedParameter { Name = "Qty", Type = "decimal", Value = "1234.5" }));
            Assert.Throws<ArgumentException>(() => UserQueryNamedParameterUtil.DeserializeValue(new UserQueryNamedParameter { Name = "X", Type = "blob", Value = "1" }));
        }
    }
}
