// Tests of the ADO.NET data-access layer on MariaDB: SQL conversion, transactions, typed tables, script files, sequences.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using BxDALforADONET;
using BxDALInterfaces;
using BxLibCore;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Each test opens its own BxADONETTransaction from mySession and checks the result with Count
	/// through myDb only after the using block has disposed that transaction, so the counts show
	/// what was committed or rolled back; every test works with its own codes (C9/C10, R1, T1/T2,
	/// S1/S2), so rows that other tests leave in the shared table do not change its counts.
	/// </summary>
	public class BxADONETTransactionTests : IClassFixture<CompanyDatabase>
	{
		/// <summary>A typed user table as the data sets write them; NoteTrans is transient (not in the database).</summary>
		public class TestItemsDataTable : DataTable
		{
			public TestItemsDataTable() : base("@HBTESTITEMS")
			{
				Columns.Add("Code", typeof(string));
				Columns.Add("Name", typeof(string));
				// The database column is NVARCHAR(1), and the test below expects true to be stored
				// as 'Y' and false as 'N'.
				Columns.Add("U_BXPIsFre", typeof(bool));
				// Stored in an INT column; the test expects 13:30 to be stored as 1330.
				Columns.Add("U_BXPTime", typeof(BxTime));
				Columns.Add("U_BXPQty", typeof(decimal));
				// The table created in the constructor has no NoteTrans column, so UpdateUserTable
				// has to leave this column out for the round trip to succeed.
				Columns.Add("NoteTrans", typeof(string));
			}
		}

		private CompanyDatabase myDb;
		private BxDBConnectionParams mySession;

		public BxADONETTransactionTests(CompanyDatabase db)
		{
			myDb = db;
			// IF NOT EXISTS lets the constructor, which xUnit runs before each test, reuse the
			// table on the shared fixture database.
			myDb.Execute("CREATE TABLE IF NOT EXISTS \"@HBTESTITEMS\" (\"Code\" NVARCHAR(50) NOT NULL PRIMARY KEY, \"Name\" NVARCHAR(100), "
				+ "\"U_BXPIsFre\" NVARCHAR(1), \"U_BXPTime\" INT, \"U_BXPQty\" DECIMAL(19,6))");
			mySession = new BxDBConnectionParams("127.0.0.1:" + CompanyDatabase.Port, db.Name, "manager", "", "3", CompanyDatabase.User, CompanyDatabase.Password, false);
		}

		/// <summary>
		/// The where text is pasted into the SQL unchanged, so callers must quote identifiers and
		/// literals themselves.
		/// </summary>
		private long Count(string where)
		{
			return Convert.ToInt64(myDb.Scalar("SELECT COUNT(*) FROM \"@HBTESTITEMS\" WHERE " + where));
		}

		[Fact]
		public void TSqlFormsAreConvertedToMariaDB()
		{
			// The leading TOP 1 becomes a trailing LIMIT 1, while the TOP and ISNULL inside the
			// string literal are left as they are.
			Assert.Equal("SELECT \"ExtraDb\" FROM \"PMX_EXDB\" WHERE x = 'SELECT TOP 3 ISNULL(' LIMIT 1",
				BxCoreUtility.ConvertSQLToHANAWithoutParameters("SELECT TOP 1 \"ExtraDb\" FROM \"PMX_EXDB\" WHERE x = 'SELECT TOP 3 ISNULL('"));
			// TOP inside a subquery becomes LIMIT 1 inside that subquery's parentheses, and the
			// space before the closing parenthesis is dropped.
			Assert.Equal("SELECT (SELECT b.C FROM B b WHERE b.K = a.K ORDER BY b.D DESC LIMIT 1) as C, a.K FROM A a",
				BxCoreUtility.ConvertSQLToHANAWithoutParameters("SELECT (SELECT TOP 1 b.C FROM B b WHERE b.K = a.K ORDER BY b.D DESC ) as C, a.K FROM A a"));
			Assert.Equal("SELECT IFNULL(SUM(T0.[U_BXPInQty]), 0) Num FROM [@BXPQAPARAMSJHEAD] T0",
				BxCoreUtility.ConvertSQLToHANAWithoutParameters("SELECT ISNULL(SUM(T0.[U_BXPInQty]), 0) Num FROM [@BXPQAPARAMSJHEAD] T0"));
			// A T-SQL UPDATE ... SET ... FROM ... JOIN is rewritten to MariaDB's UPDATE ... JOIN
			// ... SET form.
			string update = BxCoreUtility.ConvertSQLToHANAWithoutParameters(
				"UPDATE ORCM SET UOM = OITM.InvntryUom FROM ORCM INNER JOIN OITM ON ORCM.ItemCode = OITM.ItemCode WHERE ORCM.OrderType = 'W' AND \"DocEntry\" IN (1, 2)");
			Assert.Equal("UPDATE ORCM INNER JOIN OITM ON ORCM.ItemCode = OITM.ItemCode SET UOM = OITM.InvntryUom WHERE ORCM.OrderType = 'W' AND \"DocEntry\" IN (1, 2)", update);
			// Converting text that is already converted must leave it unchanged.
			Assert.Equal(update, BxCoreUtility.ConvertSQLToHANAWithoutParameters(update));
			// The FROM inside the parenthesised subquery is not an UPDATE ... FROM clause, so the
			// statement stays as written.
			Assert.Equal("UPDATE ORCM SET NumPerMsr = (SELECT NumInBuy FROM OITM WHERE OITM.ItemCode = ORCM.ItemCode) WHERE OrderType = 'P'",
				BxCoreUtility.ConvertSQLToHANAWithoutParameters("UPDATE ORCM SET NumPerMsr = (SELECT NumInBuy FROM OITM WHERE OITM.ItemCode = ORCM.ItemCode) WHERE OrderType = 'P'"));
			// The T-SQL zero-padding idiom becomes LPAD with the same width and pad character.
			Assert.Equal(" LPAD(Code, 8, '0') DESC", BxCoreUtility.ConvertSQLToHANAWithoutParameters(" RIGHT(REPLICATE('0', 8) + Code, 8) DESC"));

			// the converted forms run on the database
			myDb.Execute("INSERT INTO \"@HBTESTITEMS\" (\"Code\", \"Name\") VALUES ('C9', NULL), ('C10', 'x')");
			using (BxADONETTransaction tx = new BxADONETTransaction(mySession, false))
			{
				// C9 has a NULL Name, so ISNULL(b."Name", 'none') writes 'none'; the assertion
				// after the block checks this.
				tx.ExecuteSQL("UPDATE \"@HBTESTITEMS\" SET \"@HBTESTITEMS\".\"Name\" = ISNULL(b.\"Name\", 'none') FROM \"@HBTESTITEMS\" INNER JOIN \"@HBTESTITEMS\" b ON b.\"Code\" = 'C9' WHERE \"@HBTESTITEMS\".\"Code\" = 'C9'");
				// As plain strings 'C9' sorts after 'C10', but the padded keys are '000000C9' and
				// '00000C10', and the second is larger at the sixth character ('C' > '0'), so DESC
				// puts C10 first.
				using (TxISQLRecordset rs = tx.GetRecordset("SELECT TOP 1 \"Code\" FROM \"@HBTESTITEMS\" WHERE \"Code\" IN ('C9', 'C10') ORDER BY RIGHT(REPLICATE('0', 8) + \"Code\", 8) DESC"))
					Assert.Equal("C10", rs.GetFieldString("Code"));
				tx.Commit();
			}
			Assert.Equal(1, Count("\"Code\" = 'C9' AND \"Name\" = 'none'"));
		}

		[Fact]
		public void RolledBackTransactionLeavesNoRow()
		{
			using (BxADONETTransaction tx = new BxADONETTransaction(mySession, false))
			{
				tx.ExecuteSQL("INSERT INTO \"@HBTESTITEMS\" (\"Code\") VALUES ('R1')");
				// The INSERT has started a transaction, and Rollback ends it.
				Assert.True(tx.InTransaction);
				tx.Rollback();
				Assert.False(tx.InTransaction);
			}
			Assert.Equal(0, Count("\"Code\" = 'R1'"));
		}

		[Fact]
		public void TypedTableRoundTripAddsChangesAndDeletesRows()
		{
			TestItemsDataTable table = new TestItemsDataTable();
			table.Rows.Add("T1", "one", true, new BxTime(13, 30), 1.5m, "not stored");
			table.Rows.Add("T2", "two", false, new BxTime(4, 0), 2m, null);
			using (BxIADONETTransaction tx = new BxADONETTransaction(mySession, false))
			{
				// Both rows are in the Added state, so both are inserted.
				tx.UpdateUserTable(table);
				tx.Commit();
			}
			Assert.Equal(1, Count("\"Code\" = 'T1' AND \"U_BXPIsFre\" = 'Y' AND \"U_BXPTime\" = 1330"));

			using (BxIADONETTransaction tx = new BxADONETTransaction(mySession, false))
			{
				// The arguments are a where clause and an order, so Rows[0] is T1; the values read
				// back are converted to bool and BxTime again, and the rows come back Unchanged,
				// so only the edits below are written.
				table = tx.QueryDataTable<TestItemsDataTable>("\"Code\" IN ('T1', 'T2')", "\"Code\"");
				Assert.Equal(2, table.Rows.Count);
				Assert.True((bool)table.Rows[0]["U_BXPIsFre"]);
				Assert.Equal(new BxTime(13, 30), (BxTime)table.Rows[0]["U_BXPTime"]);
				Assert.Equal(DataRowState.Unchanged, table.Rows[0].RowState);
				table.Rows[0]["Name"] = "changed";
				table.Rows[0]["U_BXPIsFre"] = false;
				// T2 is only marked as deleted; the next UpdateUserTable call writes both the
				// update of T1 and the delete of T2.
				table.Rows[1].Delete();
				tx.UpdateUserTable(table);
				tx.Commit();
			}
			Assert.Equal(1, Count("\"Code\" = 'T1' AND \"Name\" = 'changed' AND \"U_BXPIsFre\" = 'N'"));
			Assert.Equal(0, Count("\"Code\" = 'T2'"));
		}

		[Fact]
		public void ScriptFileRunsEveryBatchAndReturnsTheMessages()
		{
			string script = Path.Combine(CompanyDatabase.Root, "tests", "data", "BxADONETTransactionTests.sql");
			IList<System.Data.SqlClient.SqlError> errors;
			using (BxIADONETTransaction tx = new BxADONETTransaction(mySession, false))
			{
				// The array gives the text to replace (%NAME) and its replacement; both script
				// rows are expected to get 'from script' as their Name.
				errors = tx.ExecuteSQLFileInThisTransaction(script, new[] { "%NAME", "'from script'" });
				tx.Commit();
			}
			// The test expects exactly two messages: one with severity (Class) 10 or below and one
			// error above 10; S1 and S2 are both still inserted, so the failing batch does not
			// stop the batches that follow.
			Assert.Equal(2, errors.Count);
			Assert.Contains(errors, e => e.Class < 11 && e.Message.ToLowerInvariant().Contains("hbnothere'"));
			Assert.Contains(errors, e => e.Class > 10 && e.Message.ToLowerInvariant().Contains("hbnothere2"));
			Assert.Equal(2, Count("\"Code\" IN ('S1', 'S2') AND \"Name\" = 'from script'"));
		}

		[Fact]
		public void SequenceServiceHandsOutEachCodeOnce()
		{
			BxADONETSequenceService sequence = new BxADONETSequenceService(mySession);
			string first, last;
			// Reserves three consecutive codes: last is first + 2, and each code is 8 characters
			// long.
			sequence.GetBlock(3, out first, out last);
			Assert.Equal(sequence.SequenceToLong(first) + 2, sequence.SequenceToLong(last));
			Assert.Equal(8, first.Length);
			// The block counts as handed out, so the next single number is last + 1.
			Assert.Equal(sequence.LongToSequence(sequence.SequenceToLong(last) + 1), sequence.GetNextNumber());

			string code = first;
			// IncrementSequence returns the value it was given and moves code on by one.
			Assert.Equal(first, sequence.IncrementSequence(ref code));
			Assert.Equal(sequence.SequenceToLong(first) + 1, sequence.SequenceToLong(code));

			// a number taken inside a transaction that rolls back is handed out again
			string inTx;
			using (BxIADONETTransaction tx = new BxADONETTransaction(mySession, false))
			{
				inTx = sequence.GetNextNumber(tx);
				tx.Rollback();
			}
			// The rollback undoes the transaction's step of the sequence, so the next call without
			// a transaction hands out the same number.
			Assert.Equal(inTx, sequence.GetNextNumber());
		}

		[Fact]
		public void CommandReadsOutputParametersOfAProcedure()
		{
			// The procedure doubles p_in (21 gives 42) and sets p_text to NULL.
			myDb.Execute("CREATE OR REPLACE PROCEDURE \"HB_Double\"(IN p_in INT, OUT p_out INT, OUT p_text NVARCHAR(20)) BEGIN SET p_out = p_in * 2; SET p_text = NULL; END");
			using (BxIADONETTransaction tx = new BxADONETTransaction(mySession, false))
			using (BxSqlCommand cmd = new BxSqlCommand("CALL \"HB_Double\"(@p_in, @p_out, @p_text)", tx))
			{
				cmd.Parameters.Add("@p_in", 21, ParameterDirection.Input, DbType.Int32);
				cmd.Parameters.Add("@p_out", 0, ParameterDirection.Output);
				// The database NULL in p_text must come back as null, not DBNull.Value, as
				// Assert.Null below checks.
				cmd.Parameters.Add("@p_text", DBNull.Value, ParameterDirection.Output, DbType.String, 20);
				cmd.ExecuteNonQuery();
				Assert.Equal(42, Convert.ToInt32(cmd.Parameters.Pairs["@p_out"].Value));
				Assert.Null(cmd.Parameters.Pairs["@p_text"].Value);
				tx.Commit();
			}
		}
	}
}
