// Tests of the SAP DI API transaction and the document wrappers: postings land in the SAP tables, a failing Add tells
// why, and user tables written in the DI transaction commit or roll back with the postings.
using System;
using System.Data;
using BxDALforSBODIAPI;
using BxDALInterfaces;
using BxPPSDALModules;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Each test posts through a DI API transaction taken from BxSBODITransactionCache and then
	/// checks the SAP tables with direct SQL through the fixture.
	/// </summary>
	public class BxSBODITransactionTests : IClassFixture<CompanyDatabase>
	{
		private CompanyDatabase myDb;
		private BxDBConnectionParams mySession;

		public BxSBODITransactionTests(CompanyDatabase db)
		{
			myDb = db;
			// production order 10 with two material lines, items M1 and M2
			myDb.Execute("ALTER TABLE \"IGE1\" ADD COLUMN IF NOT EXISTS \"U_PMX_LOCO\" VARCHAR(20);"
				+ "CREATE TABLE IF NOT EXISTS \"@HFTEST\" (\"Code\" NVARCHAR(50) NOT NULL PRIMARY KEY, \"Name\" NVARCHAR(100));"
				+ "INSERT IGNORE INTO \"OITM\" (\"ItemCode\") VALUES ('M1'), ('M2');"
				+ "INSERT IGNORE INTO \"WOR1\" (\"DocEntry\", \"LineNum\", \"ItemCode\", \"Warehouse\") VALUES (10, 0, 'M1', '01'), (10, 1, 'M2', '02'), (10, 2, 'GONE', '01')");
			// The session points at the fixture's MariaDB on localhost, using the fixture's
			// database name, port, user and password.
			mySession = new BxDBConnectionParams("127.0.0.1:" + CompanyDatabase.Port, db.Name, "manager", "", "en", CompanyDatabase.User, CompanyDatabase.Password, false);
		}

		/// <summary>An issue for production order 10 as PMX.Production.cs builds it: one line per base line, lines opened between them.</summary>
		private static string IssueForProductionOrder(BxISBODITransaction tx, params int[] baseLines)
		{
			// The using block disposes the document wrapper after Add, whatever Add returns.
			using (SBODIBOInventoryGenExit inv = new SBODIBOInventoryGenExit(tx.Company))
			{
				for (int j = 0; j < baseLines.Length; j++)
				{
					// Each document line is based on a line of production order 10, and quantities
					// grow as 1.5, 2.5 and so on.
					inv.Document_Lines_BaseType = SBODIBODocuments.Document_Lines_BaseTypeEnum.bot_ProductionOrder;
					inv.Document_Lines_BaseEntry = 10;
					inv.Document_Lines_BaseLine = baseLines[j];
					inv.Document_Lines_Quantity = 1.5 + j;
					if (j == 0)
						inv.Document_Lines_SetUserFieldValue("U_PMX_LOCO", "L-7");
					// Document_Lines_Add is called between lines and not after the last one, so n
					// base lines give n document lines.
					if (j != baseLines.Length - 1)
						inv.Document_Lines_Add();
				}
				inv.DocDate = new DateTime(2024, 5, 6);
				inv.Reference2 = "BXP0001";
				inv.Document_SetUserFieldValue("U_BXPOutsourcingPuODocNumber", 77);
				// Add returns null on success and the error text on failure, which the tests
				// assert on.
				return inv.Add(false);
			}
		}

		private long Count(string sql)
		{
			return Convert.ToInt64(myDb.Scalar(sql));
		}

		[Fact]
		public void IssueForProductionLandsWithItsLinesAndReturnsItsKey()
		{
			int docEntry;
			using (BxISBODITransaction tx = BxSBODITransactionCache.Me.StartTransaction(mySession, false))
			{
				Assert.Null(IssueForProductionOrder(tx, 0, 1));
				// The key of the new document is read from the company after Add and before
				// Commit.
				docEntry = int.Parse(tx.Company.GetNewObjectKey());
				tx.Commit();
			}

			Assert.Equal("BXP0001|77", myDb.Scalar("SELECT CONCAT(\"Ref2\", '|', \"U_BXPOutsourcingPuODocNumber\") FROM \"OIGE\" WHERE \"DocEntry\" = " + docEntry));
			// Item and warehouse are not set on the issue; the expected M1/01 and M2/02 come from
			// the WOR1 base lines.
			Assert.Equal("0:M1:01:1.500000:202/10/0:L-7;1:M2:02:2.500000:202/10/1", myDb.Scalar("SELECT GROUP_CONCAT(CONCAT_WS(':', \"LineNum\", \"ItemCode\", \"WarehouseCode\", "
				+ "\"Quantity\", CONCAT(\"BaseDocumentType\", '/', \"BaseDocumentKey\", '/', \"BaseRow\"), \"U_PMX_LOCO\") ORDER BY \"LineNum\" SEPARATOR ';') FROM \"IGE1\" WHERE \"DocEntry\" = " + docEntry));
		}

		[Fact]
		public void AddWithMissingItemReturnsTheErrorAndPostsNothing()
		{
			long issues = Count("SELECT COUNT(*) FROM \"OIGE\"");
			using (BxISBODITransaction tx = BxSBODITransactionCache.Me.StartTransaction(mySession, false))
			{
				string error = IssueForProductionOrder(tx, 0, 2);

				Assert.Equal("IGE1 line 1: item GONE does not exist (-2)", error);
				// Commit after the failed Add still leaves OIGE with the same count, as the final
				// assert checks.
				tx.Commit();
			}
			Assert.Equal(issues, Count("SELECT COUNT(*) FROM \"OIGE\""));
		}

		[Fact]
		public void RollbackUndoesPostingsAndUserTableRowsTogether()
		{
			long issues = Count("SELECT COUNT(*) FROM \"OIGE\"");
			using (BxISBODITransaction tx = BxSBODITransactionCache.Me.StartTransaction(mySession, false))
			{
				DataTable table = new DataTable("@HFTEST");
				table.Columns.Add("Code", typeof(string));
				table.Columns.Add("Name", typeof(string));
				table.Rows.Add("1", "written in the DI transaction");
				tx.UpdateUserTable(table);
				Assert.Null(IssueForProductionOrder(tx, 1));
				Assert.Equal(1, tx.QueryDataTable<DataTable>("SELECT * FROM \"@HFTEST\"").Rows.Count);

				// Rollback removes both the user-table row and the issue, so both counts
				// afterwards match the start.
				tx.Rollback();
			}
			Assert.Equal(0L, Count("SELECT COUNT(*) FROM \"@HFTEST\""));
			Assert.Equal(issues, Count("SELECT COUNT(*) FROM \"OIGE\""));
		}
	}
}
