// Tests of the framework core: SQL clauses and literals (checked on MariaDB), empty values and parsing, BxTime, row states, texts.
using System;
using System.Collections.Generic;
using System.Data;
using BxLibCore;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The class shares one CompanyDatabase fixture through IClassFixture, so the literal and list
	/// tests below run their SELECTs against the same MariaDB database.
	/// </summary>
	public class BxCoreUtilityTests : IClassFixture<CompanyDatabase>
	{
		/// <summary>
		/// Closed has the value 3 so that the literal test can show an enum is written as its
		/// underlying number, "3", and not as its name.
		/// </summary>
		private enum TestState { Open = 0, Closed = 3 }

		private readonly CompanyDatabase myDb;
		private readonly DataTable myTable;

		public BxCoreUtilityTests(CompanyDatabase db)
		{
			myDb = db;
			// The table name becomes the quoted prefix of every clause, as the first assert shows,
			// so each column in these tests renders as "@BXPPDCBOOKING"."Column".
			myTable = new DataTable("@BXPPDCBOOKING");
			myTable.Columns.Add("Code", typeof(string));
			myTable.Columns.Add("Name", typeof(string));
			myTable.Columns.Add("U_BXPPstDt", typeof(DateTime));
			// A column typed BxTime lets ClauseLT show that a time is written as its hhmm integer:
			// 13:30 becomes 1330, with no quotes.
			myTable.Columns.Add("U_BXPPstTm", typeof(BxTime));
			myTable.Columns.Add("U_BXPQty", typeof(decimal));
			myTable.Columns.Add("NoteTrans", typeof(string));
		}

		/// <summary>
		/// DataColumnCollection's string indexer returns null for a name the table lacks, so a
		/// misspelt column name reaches the clause methods as null.
		/// </summary>
		private DataColumn Col(string name) { return myTable.Columns[name]; }

		[Fact]
		public void ComparisonClausesQuoteTheColumnAndRenderTheOperand()
		{
			Assert.Equal("\"@BXPPDCBOOKING\"", myTable.QDBTableName());
			Assert.Equal("\"@BXPPDCBOOKING\".\"Code\" = 'A1'", Col("Code").ClauseEQ("A1"));
			Assert.Equal("\"@BXPPDCBOOKING\".\"U_BXPQty\" >= 2.5", BxCoreUtility.ClauseGE(Col("U_BXPQty"), 2.5m));
			Assert.Equal("\"@BXPPDCBOOKING\".\"U_BXPPstTm\" < 1330", Col("U_BXPPstTm").ClauseLT(new BxTime(13, 30)));
			// a column is named with its table, so a clause stays unambiguous in a join
			Assert.Equal("\"@BXPPDCBOOKING\".\"Code\" <> \"@BXPPDCBOOKING\".\"Name\"", Col("Code").ClauseNE(Col("Name")));
			// a null value compares as IS NULL / IS NOT NULL, but is written as NULL in a SET list
			Assert.Equal("\"@BXPPDCBOOKING\".\"Name\" IS NULL", Col("Name").ClauseEQ((string)null));
			// The argument is an untyped null, and it gives IS NOT NULL just as the typed string
			// null gives IS NULL in the line before.
			Assert.Equal("\"@BXPPDCBOOKING\".\"Name\" IS NOT NULL", Col("Name").ClauseNE(null));
			// ClauseEQForUpdate writes "= NULL" because the text is meant as an assignment in a
			// SET list, where IS NULL would not be valid.
			Assert.Equal("\"@BXPPDCBOOKING\".\"Name\" = NULL", Col("Name").ClauseEQForUpdate(null));
		}

		[Fact]
		public void LiteralsReadBackUnchangedOnTheServer()
		{
			// Single quotes inside the value are doubled, so it's becomes 'it''s'.
			Assert.Equal("'it''s'", BxCoreUtility.ToSQLString("it's"));
			Assert.Equal("'Y'", BxCoreUtility.ToSQLString(true));
			Assert.Equal("3", BxCoreUtility.ToSQLString(TestState.Closed));
			// A DateTime is written as a quoted yyyy-MM-dd literal with no time part.
			Assert.Equal("'2024-03-05'", BxCoreUtility.ToSQLString(new DateTime(2024, 3, 5)));
			string text = "O'Neil \\ 50% ''";
			// The string goes to the server and back, so any apostrophe, backslash, percent sign
			// or doubled quote that is not escaped for MariaDB makes the returned text differ.
			Assert.Equal(text, myDb.Scalar("SELECT " + BxCoreUtility.ToSQLString(text)));
			Assert.Equal(-1234.5678m, Convert.ToDecimal(myDb.Scalar("SELECT " + BxCoreUtility.ToSQLString(-1234.5678m))));
			// ToSQLString drops the time 14:07:09, so the CAST to DATETIME returns midnight of 5
			// March.
			Assert.Equal(new DateTime(2024, 3, 5), Convert.ToDateTime(myDb.Scalar("SELECT CAST(" + BxCoreUtility.ToSQLString(new DateTime(2024, 3, 5, 14, 7, 9)) + " AS DATETIME)")));
		}

		[Fact]
		public void ListClausesDropDuplicatesAndHandleEmptyLists()
		{
			// The repeated "a" is written once, and the first-seen order a, b is kept.
			Assert.Equal("\"@BXPPDCBOOKING\".\"Code\" IN ('a', 'b')", Col("Code").ClauseIN(new List<string> { "a", "b", "a" }));
			Assert.Equal("\"@BXPPDCBOOKING\".\"U_BXPQty\" NOT IN (1, 2)", Col("U_BXPQty").ClauseNOTIN(new List<int> { 1, 2 }));
			// The derived table of two rows has the alias "@BXPPDCBOOKING", so the table-qualified
			// column in a generated clause resolves to its "Code" column.
			string rows = "SELECT COUNT(*) FROM (SELECT 'a' AS \"Code\" UNION SELECT 'b') \"@BXPPDCBOOKING\" WHERE ";
			// An empty IN list must produce a condition that matches no row, giving a count of 0;
			// an empty NOT IN list in the next line must match both rows, giving 2.
			Assert.Equal(0L, Convert.ToInt64(myDb.Scalar(rows + Col("Code").ClauseIN(new List<string>()))));
			Assert.Equal(2L, Convert.ToInt64(myDb.Scalar(rows + Col("Code").ClauseNOTIN(new List<int>()))));
		}

		[Fact]
		public void FiltersLeaveOutEmptyValues()
		{
			Assert.True(BxCoreUtility.IsEmpty("  ") && BxCoreUtility.IsEmpty(BxCoreUtility.NULL_Int) && BxCoreUtility.IsEmpty(-1)
				&& BxCoreUtility.IsEmpty(DBNull.Value) && BxCoreUtility.IsEmpty(BxCoreUtility.NULL_Date) && BxCoreUtility.IsEmpty(0m));
			Assert.False(BxCoreUtility.IsEmpty("x") || BxCoreUtility.IsEmpty(7) || BxCoreUtility.IsEmpty(-0.5m));
			// The array is read as triples of column, operation and value; a triple whose value is
			// empty is dropped, so the middle one with quantity 0 is left out.
			string filter = BxCoreUtility.QueryFilterBuilder(new object[] {
				Col("Code"), BxOperation.Equal, "A",
				Col("U_BXPQty"), BxOperation.GreaterThanOrEqual, 0,
				Col("U_BXPPstDt"), BxOperation.LessThanOrEqual, new DateTime(2024, 1, 31) });
			// The two remaining conditions are joined with AND in their input order, and the
			// DateTime keeps the date-only literal form.
			Assert.Equal("\"@BXPPDCBOOKING\".\"Code\" = 'A' AND \"@BXPPDCBOOKING\".\"U_BXPPstDt\" <= '2024-01-31'", filter);
			// An empty upper bound leaves only the lower bound, so the range becomes a single >=
			// comparison.
			Assert.Equal("\"@BXPPDCBOOKING\".\"Code\" >= 'A'", Col("Code").ClauseRange("A", ""));
		}

		[Fact]
		public void TextParsingIsInvariantAndLenient()
		{
			// Unparsable text gives 0 instead of throwing; IntParseable rejects "1.5" because it
			// has a fractional part.
			Assert.Equal(0, BxCoreUtility.IntParse("abc"));
			Assert.False(BxCoreUtility.IntParseable("1.5"));
			// "." is the decimal separator whatever the machine culture, so "1,2,5" in the next
			// line is not accepted as a number.
			Assert.Equal(1.25m, BxCoreUtility.DecimalParse("1.25"));
			Assert.False(BxCoreUtility.DecimalParseable("1,2,5"));
			// Lowercase "y" and a boxed int 1 both read as true, and "N" reads as false.
			Assert.True(BxCoreUtility.BoolParse("y") && BxCoreUtility.BoolParse((object)1) && !BxCoreUtility.BoolParse("N"));
			// Dates parse from the compact yyyyMMdd form and are checked against the calendar: 29
			// Feb 2024 is accepted, and 30 Feb is rejected in the next line.
			Assert.Equal(new DateTime(2024, 2, 29), BxCoreUtility.DateParse("20240229"));
			Assert.False(BxCoreUtility.DateParseable("2024-02-30"));
		}

		[Fact]
		public void BxTimeKeepsHoursAndMinutesInTheSapFormat()
		{
			// The int constructor takes the hhmm form, so 1330 means 13:30.
			BxTime t = new BxTime(1330);
			Assert.Equal(new BxTime(13, 30), t);
			// 13:30.9 as a TimeSpan loses its 54 seconds and equals 13:30, so the == operator
			// compares hours and minutes only.
			Assert.True(new BxTime(TimeSpan.FromMinutes(13 * 60 + 30.9)) == t);
			// CompareTo returns 1 because 13:30 is later than 04:00.
			Assert.Equal(1, t.CompareTo(new BxTime(400)));
			// 2400 is accepted and equals LastOrFirstMinuteInDay, so midnight can be written as
			// the end of a day.
			Assert.Equal(BxTime.LastOrFirstMinuteInDay, new BxTime(2400));
			// The date comes from the DateTime and the time from the BxTime, so 08:00 is replaced
			// by 13:30.
			Assert.Equal(new DateTime(2024, 3, 5, 13, 30, 0), BxCoreUtility.JoinDateTimeComposite(new DateTime(2024, 3, 5, 8, 0, 0), t));
			// The seconds are cut off rather than rounded: 13:30:59 gives "1330", not "1331".
			Assert.Equal("1330", new DateTime(2024, 3, 5, 13, 30, 59).SplitDateTimeIntoTimePart().SBOInternalFormat);
			// 1260 would mean 12:60, and a minute part above 59 throws
			// ArgumentOutOfRangeException.
			Assert.Throws<ArgumentOutOfRangeException>(() => new BxTime(1260));
		}

		[Fact]
		public void RowsAreMarkedForInsertOrUpdate()
		{
			DataRow row = myTable.NewRow();
			BxCoreUtility.SetCodeAndName(row, 3, true);
			Assert.Equal("-3", row["Code"]);
			DataTable target = myTable.Clone();
			BxCoreUtility.ImportRow(target, row);
			target.Rows[0].SetRowStateAddedOrModified(true);
			Assert.Equal(DataRowState.Modified, target.Rows[0].RowState);
			target.Rows[0].SetRowStateAddedOrModified();
			Assert.Equal(DataRowState.Added, target.Rows[0].RowState);
			Assert.Equal("-3", target.Rows[0]["Name"]);
		}

		[Fact]
		public void FormattedTextsComeFromTheResources()
		{
			// The text is a resource format string filled with the item code and the price list
			// number, 2.
			Assert.Equal("No price for item A100 in price list 2.", BxPPSLocalization.L.NoPriceForItemInPriceListFormat("A100", 2));
			Assert.Equal("Due date", BxPPSLocalization.L.DueDate);
		}
	}
}
