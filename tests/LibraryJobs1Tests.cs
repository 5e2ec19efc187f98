// Library jobs L01-L20 of the production-planning module, each through the module's own public calls on a company
// database with the rows of tests/data/LibraryJobs1.sql.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using BxDALforADONET;
using BxDALInterfaces;
using BxLibCore;
using BxPPS_BLL;
using BxPPS_DAL;
using BxPPSDataSets;
using TorveRex;
using Xunit;

namespace Tests
{
	/// <summary>The company database with the jobs' rows and the sequence services started as 001's SetDatabases does.</summary>
	public class LibraryJobs1Database : CompanyDatabase
	{
		public readonly BxDBConnectionParams Session;

		public LibraryJobs1Database()
		{
			Load("LibraryJobs1.sql");
			Session = OpenSession();
		}
	}

	/// <summary>
	/// xUnit creates one LibraryJobs1Database for the whole class and hands it to every test, so
	/// rows written by one test stay in the database for the others. The tests use distinct codes
	/// such as L1WC2, L1DT and L1SP2 for the rows they add, and no test resets the data.
	/// </summary>
	public class LibraryJobs1Tests : IClassFixture<LibraryJobs1Database>
	{
		private LibraryJobs1Database myDb;
		private BxDBConnectionParams mySession;
		private BxPPSBLLModule myBLL;

		public LibraryJobs1Tests(LibraryJobs1Database db)
		{
			myDb = db;
			mySession = db.Session;
			// Each test uses the session opened by the fixture. The module is fetched through the
			// manager for that session; L02 checks what the manager shares per company.
			myBLL = BxPPS_BLLModulesManager.Get(mySession).GetBLLModule();
		}

		/// <summary>
		/// Reads one value through the fixture's Scalar and turns it into a string. This lets
		/// assertions compare CONCAT and GROUP_CONCAT results as text. Convert.ToString gives an
		/// empty string for null.
		/// </summary>
		private string Text(string sql)
		{
			return Convert.ToString(myDb.Scalar(sql));
		}

		#region L01 module, transactions, sequences
		[Fact]
		public void L01_ModuleHandsOutTempCodesSequencesAndTransactionsOnItsCompany()
		{
			// Builds its own module on the shared session instead of using myBLL.
			BxPPSBLLModule bll = new BxPPSBLLModule(mySession);
			string temp = bll.TempCode;
			// Reading TempCode twice gives two different values. Each starts with '#' and passes
			// IsEmptyOrTempCode, while an ordinary code such as "A1" does not.
			Assert.True(temp[0] == '#' && bll.IsEmptyOrTempCode(temp) && bll.TempCode != temp && !bll.IsEmptyOrTempCode("A1"));
			string first = bll.GetNextSequence(mySession);
			// Two sequence values taken one after the other differ by exactly one once converted
			// with SequenceToLong. For example, if the first converts to 41, the second must be
			// 42.
			Assert.Equal(BxPPS_BLLModulesManager.Get(mySession).SequenceToLong(first) + 1, BxPPS_BLLModulesManager.Get(mySession).SequenceToLong(bll.GetNextSequence(mySession)));
			using (BxADONETTransaction tx = bll.StartADONETTransaction())
			{
				// The using block only runs the UPDATE and disposes the recordset; no rows are
				// read.
				using (TxISQLRecordset rst = tx.GetRecordset("UPDATE \"@BXPCONFIGURATION\" SET \"U_BXPValue\" = 'L01' WHERE \"Code\" = 'L1CFG'")) { }
				// Because of the rollback, the later read through the fixture's own connection
				// must still return 7, not 'L01'.
				tx.Rollback();
			}
			Assert.Equal("7", Text("SELECT \"U_BXPValue\" FROM \"@BXPCONFIGURATION\" WHERE \"Code\" = 'L1CFG'"));
		}
		#endregion

		#region L02 modules manager
		[Fact]
		public void L02_ManagerSharesOneModulePerCompanyAndBuildsConverterAndPlanner()
		{
			BxPPS_BLLModulesManager manager = BxPPS_BLLModulesManager.Get(mySession);
			// The second parameter set differs from the session in every field except the database
			// name. The test still expects Get to return the same manager.
			Assert.Same(manager, BxPPS_BLLModulesManager.Get(new BxDBConnectionParams("x", myDb.Name, "", "", "3", "", "", false)));
			// The BLL module and the PDC BLL module are expected to be one object.
			Assert.Same(manager.GetBLLModule(), manager.GetPDCBLLModule());
			// The unit conversion module is reused across calls, but each call to
			// GetFlexProdModule returns a new object.
			Assert.Same(manager.GetUnitConversionModule(), manager.GetUnitConversionModule());
			Assert.NotSame(manager.GetFlexProdModule(), manager.GetFlexProdModule());
			// The base time unit is L1S. The conversions in L10 rest on it.
			Assert.Equal("L1S", manager.GetUnitConversionModule().GetBaseTimeUnit());
		}
		#endregion

		#region L03 configuration and company settings
		[Fact]
		public void L03_ConfigValuesAndCompanySettingsComeFromTheirTables()
		{
			// An existing key is read as an int (7). A missing key such as L1NONE falls back to
			// the default passed in, here 5.
			Assert.Equal(7, myBLL.GetBXConfigValueInt(mySession, "L1CFG", 0));
			Assert.Equal(5, myBLL.GetBXConfigValueInt(mySession, "L1NONE", 5));
			// This write to the shared configuration table is not undone. A stored "Y" reads back
			// as true from the bool getter.
			myBLL.SetBXConfigValue(mySession, "L1FLAG", "Y");
			Assert.True(myBLL.GetBXConfigValueBool(mySession, "L1FLAG", false));
			BxPPSDataSet.SBOAdministrationRow adm = myBLL.SBOAdministrationGet(mySession);
			// The test expects quantities accuracy 5, amounts accuracy 1, and 6 decimal places for
			// measures.
			Assert.Equal(new object[] { 5, 1, 6 }, new object[] { adm.QuantitiesAccuracySBO, adm.AmountsAccuracySBO, myBLL.GetDecimalPlaces(mySession, BxNumberType.Measure) });
			Assert.Equal(5, myBLL.GetAccuracyOfQuantities(mySession));
			Assert.Equal("L1W", myBLL.CompanyGetDefaultWarehouse(mySession));
		}
		#endregion

		#region L04 schema install and migrations
		[Fact]
		public void L04_ForeignKeysAreRepairedInstalledAndCascadeAndMigrationsFillTheirValues()
		{
			// ValidateFKConstraints returns a text report. Before any repair, it holds an entry
			// for the booking column of the bin location table.
			Assert.Contains("E:@BXPPDCBINLOCATION.U_BXPBookingCode", myBLL.ValidateFKConstraints(mySession));
			// FKConstraintsSetNull runs before SetupFKConstraints. The report is expected to be
			// the empty string only after both calls.
			myBLL.FKConstraintsSetNull(mySession);
			myBLL.SetupFKConstraints(mySession);
			Assert.Equal("", myBLL.ValidateFKConstraints(mySession));
			// After the booking is deleted, L1BL2 must be the only bin location left under that
			// prefix, so a bin row that pointed at L1B1 goes with its booking.
			myDb.Execute("DELETE FROM \"@BXPPDCBOOKING\" WHERE \"Code\" = 'L1B1'");
			Assert.Equal("L1BL2", Text("SELECT GROUP_CONCAT(\"Code\") FROM \"@BXPPDCBINLOCATION\" WHERE \"Code\" LIKE 'L1BL%'"));
			// Once the constraints are installed, a bin location pointing at a booking that does
			// not exist must be refused by the database.
			Assert.ThrowsAny<Exception>(() => myDb.Execute("INSERT INTO \"@BXPPDCBINLOCATION\" (\"Code\", \"U_BXPBookingCode\") VALUES ('L1BL3', 'L1GONE')"));
			myBLL.DoDatabaseMigrations(mySession);
			// After the migrations, the productive ratio of segment L1MIG is 1. It is compared as
			// text with six decimals.
			Assert.Equal("1.000000", Text("SELECT \"U_BXPProductiveRatio\" FROM \"@BXPRESCAPSEG\" WHERE \"Code\" = 'L1MIG'"));
		}
		#endregion


		#region L05 demo data
		[Fact]
		public void L05_OnANewCompanyTheDemoFileAndOperationsGiveTheBicycleFactory()
		{
			// A separate, empty company database, disposed at the end of the block, so the demo
			// rows never reach the shared fixture.
			using (CompanyDatabase db = new CompanyDatabase())
			{
				// The demo script is read from the db folder under CompanyDatabase.Root and
				// executed as one batch.
				db.Execute(File.ReadAllText(Path.Combine(CompanyDatabase.Root, "db", "demo.sql")));
				BxDBConnectionParams session = db.OpenSession();
				BxPPSBLLModule bll = BxPPS_BLLModulesManager.Get(session).GetBLLModule();
				// Each operation code also supplies its name and its last argument as the text
				// after the first three characters. For example, "OB-Cut" gives "Cut" and
				// "OB-testingbr" gives "testingbr". Every operation gets 60 and "min".
				foreach (string op in new[] { "OB-Cut", "OB-bend", "OB-weld", "OB-degrease", "OB-ground", "OB-paint", "OB-dry", "OB-chrome",
					"OB-polish", "OB-assembly", "OB-balance", "OB-clean", "OB-installation", "OB-testing", "OB-testingbr", "OB-Package" })
					bll.ManufacturingOperationCreateForDemo(session, op, op.Substring(3), 60, "min", false, op.Substring(3));
				// The list above has 16 operation codes. The query with the true flag over item
				// group 100 must count exactly those 16 items.
				Assert.Equal(16, bll.ItemsQuery(session, true, "\"ItemsGroupCode\" = 100").Count);
				bll.BikeFactorySetup(session);
				// The three counts come back as one string: 38 product trees, 339 tree lines and
				// 117 tree operations after BikeFactorySetup.
				Assert.Equal("38 339 117", Convert.ToString(db.Scalar("SELECT CONCAT((SELECT COUNT(*) FROM \"OITT\"), ' ', (SELECT COUNT(*) FROM \"ITT1\"), ' ', COUNT(*)) FROM \"@BXPPRODTREEOPER\"")));
				// The tree operation for OB-Cut carries "Cut", the name given when the operation
				// was created above.
				Assert.Equal("Cut", db.Scalar("SELECT \"U_BXPOperationName\" FROM \"@BXPPRODTREEOPER\" WHERE \"U_BXPMainProductCode\" = 'BM crossb (city)' AND \"U_BXPOperationCode\" = 'OB-Cut'"));
			}
		}
		#endregion

		#region L06 UDF categories, user queries, formatted searches
		[Fact]
		public void L06_CategoriesQueriesAndFormattedSearchesAreSavedOnce()
		{
			// Calling create-or-update again with the same name must return the same category
			// number, not make a second one.
			int category = myBLL.UDFCategoryCreateOrUpdate(mySession, "L1CAT", 150, 1);
			Assert.Equal(category, myBLL.UDFCategoryCreateOrUpdate(mySession, "L1CAT", 150, 1));
			myBLL.UDFCategoryAssignToForm(mySession, "150", new List<string> { "U_BXPA", "U_BXPB" }, category, 1);
			// The fields are numbered 1 and 2 in list order. Each is read back as FieldID followed
			// by Order, e.g. U_BXPA1.
			Assert.Equal("U_BXPA1,U_BXPB2", Text("SELECT GROUP_CONCAT(CONCAT(\"FieldID\", \"Order\") ORDER BY \"Order\") FROM \"UFC1\" WHERE \"CodeID\" = " + category));
			int key = myBLL.UserQueriesCreateOrUpdate(mySession, "L1Query", "SELECT 1", 2);
			// Saving a query under a name that already exists keeps its key and replaces the text,
			// so "SELECT 2" is what is stored.
			Assert.Equal(key, myBLL.UserQueriesCreateOrUpdate(mySession, "L1Query", "SELECT 2", 2));
			Assert.Equal("SELECT 2", Text("SELECT \"QString\" FROM \"OUQR\" WHERE \"IntrnalKey\" = " + key));
			myBLL.FormattedSearchesAdd(mySession, "150", "5", key, true, "ItemCode", false, true);
			// The formatted search row for form 150, item 5 must hold the query key, ColID -1 and
			// Refresh Y.
			Assert.Equal(key + " -1 Y", Text("SELECT CONCAT(\"QueryId\", ' ', \"ColID\", ' ', \"Refresh\") FROM \"CSHS\" WHERE \"FormID\" = '150' AND \"ItemID\" = '5'"));
		}
		#endregion

		#region L07 ad-hoc SQL
		[Fact]
		public void L07_AdHocSqlGivesXmlScalarsAndUserTableRows()
		{
			// Only the tail is compared, so whatever the output puts before the Result element
			// goes unchecked. Fields come in select order, and each row's cells follow them.
			Assert.EndsWith("<Result><Fields><Field Name=\"Code\" /><Field Name=\"Name\" /></Fields><Rows><Row><Cell>L1S</Cell><Cell>second</Cell></Row></Rows></Result>",
				myBLL.ExecuteSQLQueryXML(mySession, "SELECT \"Code\", \"Name\" FROM \"@BXPTIMEUNITS\" WHERE \"Code\" = 'L1S'"));
			// L1H is 3600 seconds. L10's conversions depend on this value.
			Assert.Equal(3600m, Convert.ToDecimal(myBLL.ExecuteSQLScalar(mySession, "SELECT \"U_BXPTimeInSeconds\" FROM \"@BXPTIMEUNITS\" WHERE \"Code\" = 'L1H'")));
			BxPPSDataSet.TimeUnitsDataTable units = myBLL.DataTableQueryByCodes<BxPPSDataSet.TimeUnitsDataTable>(mySession, new List<string> { "L1M", "L1H" });
			// L1H comes back first although L1M was asked for first, so the order of the result
			// does not follow the list passed in.
			Assert.Equal(new[] { "L1H", "L1M" }, new[] { units[0].Code, units[1].Code });
			// An empty code list gives an empty table rather than an error.
			Assert.Equal(0, myBLL.DataTableQueryByCodes<BxPPSDataSet.TimeUnitsDataTable>(mySession, new List<string>()).Count);
		}
		#endregion

		#region L08 user-query hooks
		[Fact]
		public void L08_StoredUserQueriesAnswerWithTheirParametersFilledIn()
		{
			// All four calls share one ADO.NET transaction, committed at the end of the block.
			using (BxADONETTransaction tx = myBLL.StartADONETTransaction())
			{
				// The placeholder is replaced by the text given, quotes included. The stored query
				// L1Check then reads true for 'L1A' and false for 'X'.
				Assert.True(myBLL.UserQuery_GetBoolResult(tx, new Dictionary<string, string> { { "[%ITEM]", "'L1A'" } }, "L1Check", "Ok"));
				Assert.False(myBLL.UserQuery_GetBoolResult(tx, new Dictionary<string, string> { { "[%ITEM]", "'X'" } }, "L1Check", "Ok"));
				// A query name that is not stored gives false, not an exception.
				Assert.False(myBLL.UserQuery_GetBoolResult(tx, new Dictionary<string, string>(), "L1None", "Ok"));
				// Here the value is passed without quotes, and the result must contain the message
				// "L1A refused".
				Assert.Contains("L1A refused", myBLL.UserQueryExecute(tx, "L1Refuse", "BXPPSSystemQueries", new Dictionary<string, string> { { "[%ITEM]", "L1A" } }));
				tx.Commit();
			}
			// The mobile call takes ten positional values. With "W1" and 2 the answer is "W1:2";
			// with "W9" there is no answer and the result is null.
			Assert.Equal("W1:2", myBLL.UserQueryExecute_MobilePDC("BXPPSMobilePDC", "L1Mobile", new List<object> { "W1", 2, null, null, null, null, null, null, null, null }));
			Assert.Null(myBLL.UserQueryExecute_MobilePDC("BXPPSMobilePDC", "L1Mobile", new List<object> { "W9", 2, null, null, null, null, null, null, null, null }));
		}
		#endregion

		#region L09 items, item groups, stock
		[Fact]
		public void L09_ItemsGroupsAndStockAreReadFromTheItemMasterData()
		{
			BxPPSDataSet.ItemsRow item = myBLL.ItemsGetByItemCode(mySession, "L1I1");
			// L1I1 is "Frame" with 12.5 sales items per unit. L10 uses that factor.
			Assert.Equal(new object[] { "Frame", 12.5m }, new object[] { item.ItemNameSBO, item.SalesItemsPerUnitSBO });
			// An unknown item code gives null rather than throwing.
			Assert.Null(myBLL.ItemsGetByItemCode(mySession, "L1NONE"));
			Assert.Equal("Frame", myBLL.ItemsFieldValueGetByColumnNameAndItemCode(mySession, "ItemName", "L1I1"));
			// The column name is part of the query, and a name carrying extra SQL text must throw
			// instead of running.
			Assert.ThrowsAny<Exception>(() => myBLL.ItemsFieldValueGetByColumnNameAndItemCode(mySession, "ItemName; DROP TABLE OITM", "L1I1"));
			Assert.Equal("L1 parts", myBLL.ItemGroupGetByNumber(mySession, 901).GroupNameSBO);
			Assert.Equal(new[] { "L1I1" }, myBLL.ItemsQuery(mySession, false, "\"ItemsGroupCode\" = 901").Select(r => r.ItemCodeSBO));
			// the role condition holds for every term of a filter with OR, so the operation item of group 901 stays out
			Assert.Equal(new[] { "L1I1", "L1I2" }, myBLL.ItemsQuery(mySession, false, "\"ItemsGroupCode\" = 901 OR \"ItemsGroupCode\" = 902").Select(r => r.ItemCodeSBO));
			// The item's total stock is 35, and 5 of it lies in warehouse L1W2.
			Assert.Equal(35m, myBLL.ItemWarehouseInfoGetInStockQuantityByItemCode(mySession, "L1I1"));
			Assert.Equal(5m, myBLL.ItemWarehouseInfoGetInStockQuantityByItemCodeAndWarehouseCode(mySession, "L1I1", "L1W2"));
		}
		#endregion

		#region L10 unit-of-measure conversion
		[Fact]
		public void L10_QuantitiesAndTimesConvertThroughTheBaseUnits()
		{
			BxPPSDataSet.ItemsRow item = myBLL.ItemsGetByItemCode(mySession, "L1I1");
			// Two sales units of L1I1 become 25 inventory units: 2 × 12.5, the factor read in L09.
			Assert.Equal(25m, myBLL.ItemsUoMConvertToInventoryUnit(2m, BxPPSDataSet.VVUnitConversionTypeEnum.Sales, item));
			// Converting 5 from purchase to production units with the factors 12.5, 4 and 0.4 must
			// give 50.
			Assert.Equal(50m, BxBLLUtilities.UoMConvert(5m, BxPPSDataSet.VVUnitConversionTypeEnum.Purchase, BxPPSDataSet.VVUnitConversionTypeEnum.Production, 12.5m, 4m, 0.4m));
			BxUnitConversionModule units = BxPPS_BLLModulesManager.Get(mySession).GetUnitConversionModule();
			// 90 L1M equals 1.5 L1H. Since L1H is 3600 seconds (L07), this holds only if L1M is 60
			// seconds: 90 × 60 / 3600 = 1.5.
			Assert.Equal(1.5m, units.ConvertFromTo(90m, "L1M", "L1H"));
			// The unit code matches regardless of case. 2 × 3600 gives 7200 in the base unit L1S.
			Assert.Equal(7200m, units.ConvertToBaseTime(2m, "l1h"));
			// Converting from L1M to L1DAY must throw.
			Assert.ThrowsAny<Exception>(() => units.ConvertFromTo(1m, "L1M", "L1DAY"));
		}
		#endregion

		#region L11 prices and price lists
		[Fact]
		public void L11_PriceListsComeWithTheirRoundingItemPricesWithTheirCurrencyAndSalesPricesAreSet()
		{
			BxPPSDataSet.PriceListRow list = myBLL.PriceListGetByNumber(mySession, 902);
			// Price list 902 is read with its name, a rounding format of 5.25 and primary currency
			// USD.
			Assert.Equal(new object[] { "L1 sales", 5.25m, "USD" }, new object[] { list.PriceListNameSBO, list.RoundFormat, list.PrimaryCurrency });
			Assert.Equal(3m, myBLL.PriceListGetByNumber(mySession, 903).RoundFormat);
			// Only list 902 has 901 as its base list.
			Assert.Equal(new[] { 902 }, myBLL.PriceListQueryByBasePriceList(mySession, 901).Select(r => r.PriceListNoSBO));
			Assert.Equal(901, myBLL.PriceListGetByName(mySession, "L1 base").PriceListNoSBO);
			decimal price;
			string currency;
			// The call returns true and gives 19.9 USD. The currency comes from the list even
			// though EUR is passed as the last argument.
			Assert.True(myBLL.ItemGetPriceAndCurrencyForPriceList(mySession, "L1I1", 902, out price, out currency, "EUR"));
			Assert.Equal(new object[] { 19.9m, "USD" }, new object[] { price, currency });
			// Asking with customer L1C and quantity 1 gives the same 19.9 USD as list 902 above.
			Assert.Equal(new KeyValuePair<decimal, string>(19.9m, "USD"), myBLL.GetItemPriceWithCurrency("L1C", "L1I1", 1m, new DateTime(2026, 3, 5)));
			BxPPSDataSet.SalesOrders_LinesDataTable sales = new BxPPSDataSet.SalesOrders_LinesDataTable();
			// One line is passed: null in the first column and order entry 9101 in the second.
			sales.Rows.Add(null, 9101);
			// The dictionary sets price 24.5 for the line keyed 1.
			myBLL.UpdateSalesPrices(mySession, SAPbobsCOM.BoObjectTypes.oOrders, sales, new BxDictionary<int, decimal> { { 1, 24.5m } });
			// Afterwards, order 9101 reads 10.00 then 24.50 in LineNum order: the other line keeps
			// its price.
			Assert.Equal("10.00|24.50", Text("SELECT GROUP_CONCAT(ROUND(\"Price\", 2) ORDER BY \"LineNum\" SEPARATOR '|') FROM \"RDR1\" WHERE \"DocEntry\" = 9101"));
		}
		#endregion

		#region L12 warehouses, bins, batches, serials
		[Fact]
		public void L12_BatchesCarryTheirAllocationsAndBinsAndSerialsAreFound()
		{
			BxPPSDataSet.BatchNumbersDataTable batches = myBLL.BatchNumbersQueryByItemCode(mySession, "L1I1");
			// The batches are sorted here before comparing, so the order of the query result is
			// not relied on. B1 has 3 allocated and B2 none.
			Assert.Equal(new[] { "B1:3", "B2:0" }, batches.OrderBy(b => b.BatchNumberSBO).Select(b => b.BatchNumberSBO + ":" + (int)b.AllocatedQuantityTrans));
			// The filter and the order are both passed as SQL fragments. Each row is read by the
			// column name WarehouseCode.
			Assert.Equal(new object[] { "L1W", "L1W2" }, myBLL.WarehousesQuery(mySession, "\"WhsCode\" LIKE 'L1%'", "\"WhsCode\"").Select(w => w["WarehouseCode"]));
			// With the flag false, bin L1W-A1 is found with AbsEntry 9101.
			Assert.Equal(9101, myBLL.BinLocationGetByCode(mySession, "L1W-A1", false).AbsEntry);
			// With the flag true, an unknown bin code must throw.
			Assert.ThrowsAny<Exception>(() => myBLL.BinLocationGetByCode(mySession, "L1W-ZZ", true));
			// 4 units of L1I1 are available in bin L1W-A1 of L1W.
			Assert.Equal(4m, myBLL.BinLocationGetAvailableQuantityByCode(mySession, "L1I1", "L1W", "L1W-A1"));
			// Serial L1S1 of item L1I2 lies in warehouse L1W.
			Assert.Equal("L1W", myBLL.SerialNumberGet(mySession, "L1S1", "L1I2").WarehouseCodeSBO);
		}
		#endregion

		#region L13 business partners and vendors
		[Fact]
		public void L13_PartnersAreReadByCodeAndVendorsLeadToTheirCustomer()
		{
			Assert.Equal("L1 supplier", myBLL.BusinessPartnerGet(mySession, "L1V").CardNameSBO);
			// An unknown partner code gives null.
			Assert.Null(myBLL.BusinessPartnerGet(mySession, "L1X"));
			// Vendor L1V leads to customer L1C. Asking with the customer itself gives null, since
			// the lookup only goes from vendor to customer.
			Assert.Equal("L1C", myBLL.SupplierGetLinkedCustomerForVendor(mySession, "L1V"));
			Assert.Null(myBLL.SupplierGetLinkedCustomerForVendor(mySession, "L1C"));
		}
		#endregion

		#region L14 employees and attendance
		[Fact]
		public void L14_AttendanceIsLoggedWithNumberedCodesAndASignatureOfItsContents()
		{
			Assert.Equal("Lee", myBLL.EmployeeGetByBadgeID(mySession, 9101).LastNameSBO);
			// Two rows for one employee: at 7 o'clock with Action true, at 16 o'clock with Action
			// false. Reason codes R7 and R16 come from the hour.
			foreach (int hour in new[] { 7, 16 })
			{
				BxPPSDataSet.AttendanceLogRow log = BxPPSDataSet.Me.NewAttendanceLogDataTable().NewAttendanceLogRow();
				log.Action = hour == 7;
				log.AddedByAdministrator = log.Canceled = false;
				log.EmployeeID = 9101;
				log.ReasonCode = "R" + hour;
				// Both timestamps get the same value, converted by the module's own helper.
				log.TimeStamp = log.TimeStampOriginal = myBLL.AttendanceLogDateTimeToTimeStamp(new DateTime(2024, 3, 4, hour, 0, 0));
				// The signature is computed last, after every other field is set, since it is
				// built from the row's contents.
				log.IntegritySignature = myBLL.AttendanceLogGenerateSignature(log);
				myBLL.AttendanceLogInsert(mySession, log);
			}
			BxPPSDataSet.AttendanceLogRow login = myBLL.AttendanceLogGetByBefore(mySession, 9101, new DateTime(2024, 3, 4, 12, 0, 0));
			// At noon, the latest row before that time is the 7 o'clock one. The first row
			// inserted got code "0".
			Assert.Equal(new object[] { "0", true, "R7" }, new object[] { login.Code, login.Action, login.ReasonCode });
			// Recomputing the signature from the row as read back gives the stored value, so
			// saving and reading keep the signed fields unchanged.
			Assert.Equal(login.IntegritySignature, myBLL.AttendanceLogGenerateSignature(login));
			BxPPSDataSet.AttendanceLogRow logout = myBLL.AttendanceLogGetByBefore(mySession, 9101, new DateTime(2024, 3, 5));
			// A query for the next day finds the 16 o'clock row, code "1".
			Assert.Equal(new object[] { "1", false }, new object[] { logout.Code, logout.Action });
			logout.ReasonCode = "R8";
			// Changing only the reason code must change the signature.
			Assert.NotEqual(logout.IntegritySignature, myBLL.AttendanceLogGenerateSignature(logout));
			// Before 6 o'clock there is no earlier row, so the result is null.
			Assert.Null(myBLL.AttendanceLogGetByBefore(mySession, 9101, new DateTime(2024, 3, 4, 6, 0, 0)));
			// two corrupted rows of one second are both reported
			foreach (string reason in new[] { "R9", "R10" })
			{
				BxPPSDataSet.AttendanceLogRow log = BxPPSDataSet.Me.NewAttendanceLogDataTable().NewAttendanceLogRow();
				log.Action = true;
				log.AddedByAdministrator = log.Canceled = false;
				log.EmployeeID = 9101;
				log.ReasonCode = reason;
				log.TimeStamp = log.TimeStampOriginal = myBLL.AttendanceLogDateTimeToTimeStamp(new DateTime(2024, 3, 6, 8, 0, 0));
				// This value is not the row's computed signature, so both rows count as corrupted.
				log.IntegritySignature = "L1BAD";
				myBLL.AttendanceLogInsert(mySession, log);
			}
			// The period starts and ends on the same day. int.MinValue is passed as given. Reasons
			// are sorted as strings, so "R10" comes before "R9".
			Assert.Equal(new[] { "R10", "R9" }, myBLL.AttendanceLogQueryForErrorReport(mySession, 9101, int.MinValue, new DateTime(2024, 3, 6), new DateTime(2024, 3, 6))
				.Select(r => r.ReasonCode).OrderBy(r => r));
		}
		#endregion

		#region L15 resources and features
		[Fact]
		public void L15_ResourcesAreSavedWithTheirFeaturesAndFoundByFeature()
		{
			BxPPSDataSet.WorkCenterDataTable centers = new BxPPSDataSet.WorkCenterDataTable();
			// A new work center L1WC2, active, with a first capacity date set.
			BxPPSDataSet.WorkCenterRow center = (BxPPSDataSet.WorkCenterRow)centers.NewRow();
			center.Code = center.Name = "L1WC2";
			center["U_BXPIsActive"] = "Y";
			center.FirstCapacityDate = new DateTime(2024, 1, 1);
			centers.Rows.Add(center);
			BxPPSDataSet.WorkCenterFeaturesDataTable features = new BxPPSDataSet.WorkCenterFeaturesDataTable();
			// Its single feature row links L1WC2 to the feature L1WELD.
			BxPPSDataSet.WorkCenterFeaturesRow feature = (BxPPSDataSet.WorkCenterFeaturesRow)features.NewRow();
			feature["Code"] = "L1WCF2";
			feature.WorkCenter = "L1WC2";
			feature.Feature = "L1WELD";
			features.Rows.Add(feature);
			// Both row sets are saved in one call. The last two arguments are null.
			myBLL.ResourceUpdate(mySession, BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter, centers, features, null, null);
			// COALESCE maps null to "". The stored first-capacity column must read empty even
			// though FirstCapacityDate was set on the row.
			Assert.Equal("", Text("SELECT COALESCE(\"U_BXPFCpDt\", '') FROM \"@BXPWORKCENTER\" WHERE \"Code\" = 'L1WC2'"));
			// L1WC1 already had L1WELD, and L1WC2 gains it through the call above, so both are
			// found.
			Assert.Equal(new[] { "L1WC1", "L1WC2" }, myBLL.WorkCentersQueryForFeature(mySession, "L1WELD", true).Select(w => w.Code));
			Assert.True(myBLL.WorkCenterIsValidForFeature(mySession, "L1WC2", "L1WELD"));
			Assert.False(myBLL.WorkCenterIsValidForFeature(mySession, "L1WC1", "L1PAINT"));
			// The generic query returns the table for the resource type passed in, so it is cast
			// to WorkCenterDataTable. L1WC3 appears too.
			Assert.Equal(new[] { "L1WC1", "L1WC2", "L1WC3" }, ((BxPPSDataSet.WorkCenterDataTable)myBLL.ResourcesQuery(mySession, BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter,
				"\"Code\" LIKE 'L1WC%'", "\"Code\"")).Select(w => w.Code));
		}
		#endregion

		#region L16 shift day types and shifts
		[Fact]
		public void L16_DayTypesKeepTheirShiftsInTimeOrder()
		{
			myBLL.ShiftDayTypeCreate(mySession, "L1DT", "L1 weekday");
			// The new day type is read back through a query built from the column's ClauseEQ.
			BxPPSDataSet.ShiftDayTypeDataTable dayTypes = myBLL.ShiftDayTypeQuery(mySession, BxPPSDataSet.Me.ShiftDayType.CodeColumn.ClauseEQ("L1DT"));
			dayTypes[0].TotalProductiveTime = 16m;
			BxPPSDataSet.ShiftDataTable shifts = BxPPSDataSet.Me.NewShiftDataTable();
			// The shifts are added out of order, 1400 before 600. Each lasts 800 in the BxTime
			// form, e.g. 600 to 1400.
			foreach (int from in new[] { 1400, 600 })
			{
				BxPPSDataSet.ShiftRow shift = (BxPPSDataSet.ShiftRow)shifts.NewRow();
				shift.Code = "L1SH" + from;
				shift.ShiftDayType = "L1DT";
				shift.FromTime = new BxTime(from);
				shift.ToTime = new BxTime(from + 800);
				shifts.Rows.Add(shift);
			}
			myBLL.ShiftDayTypeUpdate(mySession, dayTypes, shifts, null);
			// The total set on the queried row, 16, is stored.
			Assert.Equal("16.000000", Text("SELECT \"U_BXPTotalProductiveTime\" FROM \"@BXPSHIFTDAYTYPE\" WHERE \"Code\" = 'L1DT'"));
			BxPPSDataSet.ShiftDataTable saved = myBLL.ShiftQueryByShiftDayType(mySession, "L1DT");
			// Read back, the shifts are in time order, 600 before 1400, although they were added
			// the other way round.
			Assert.Equal(new[] { "L1SH600", "L1SH1400" }, saved.Select(r => r.Code));
			// An empty new-shift table plus the saved shifts as the third argument removes those
			// shifts.
			myBLL.ShiftDayTypeUpdate(mySession, dayTypes, BxPPSDataSet.Me.NewShiftDataTable(), myBLL.ShiftQueryByShiftDayType(mySession, new List<string> { "L1DT" }));
			Assert.Empty(myBLL.ShiftQueryByShiftDayType(mySession, "L1DT"));
			// The new day type is not referenced. L1WD, which L17's plan day uses, is.
			Assert.False(myBLL.ShiftDayTypeIsReferenced(mySession, "L1DT"));
			Assert.True(myBLL.ShiftDayTypeIsReferenced(mySession, "L1WD"));
		}
		#endregion

		#region L17 shift plans, plan days, holidays
		[Fact]
		public void L17_PlansAreDuplicatedWithTheirDaysAndDaysGetSequenceCodes()
		{
			BxPPSDataSet.ShiftPlanDayDataTable days = BxPPSDataSet.Me.NewShiftPlanDayDataTable();
			// One plan day of L1SP with day type L1WD.
			BxPPSDataSet.ShiftPlanDayRow day = (BxPPSDataSet.ShiftPlanDayRow)days.NewRow();
			day.ShiftPlan = "L1SP";
			day.ShiftDayType = "L1WD";
			day.Date = new DateTime(2025, 1, 2);
			days.Rows.Add(day);
			myBLL.ShiftPlanDayAdd(days, mySession);
			// Only the year of the added day counts as defined.
			Assert.True(myBLL.ShiftPlanDay_IsYearDefined("L1SP", 2025, mySession));
			Assert.False(myBLL.ShiftPlanDay_IsYearDefined("L1SP", 2026, mySession));
			// L1SP already holds two days in 2024.
			Assert.Equal(2, myBLL.ShiftPlanDayQueryForYear(mySession, "L1SP", 2024).Count);
			BxPPSDataSet.ShiftPlanDataTable plans = new BxPPSDataSet.ShiftPlanDataTable();
			BxPPSDataSet.ShiftPlanRow plan = (BxPPSDataSet.ShiftPlanRow)plans.NewRow();
			plan.Code = "L1SP2";
			plan["Name"] = "L1SP2";
			plans.Rows.Add(plan);
			// The new plan L1SP2 is built from L1SP.
			myBLL.ShiftPlanAddOrUpdate(mySession, plans, "L1SP");
			// The copy holds three days with three distinct codes: the two earlier days and the
			// one just added, in date order.
			Assert.Equal("3 2024-03-04,2024-03-05,2025-01-02", Text("SELECT CONCAT(COUNT(DISTINCT \"Code\"), ' ', GROUP_CONCAT(DATE(\"U_BXPDate\") ORDER BY \"U_BXPDate\")) FROM \"@BXPSHIFTPLANDAY\" WHERE \"U_BXPShiftPlan\" = 'L1SP2'"));
			bool more;
			// L1SP is referenced. The out value is not checked.
			Assert.True(myBLL.ShiftPlanIsReferenced(mySession, "L1SP", out more));
			// The holidays are sorted by start date before comparing. One lasts a single day, the
			// other three days, each with its remark.
			Assert.Equal(new[] { "2024-05-01 2024-05-01 May Day", "2024-12-24 2024-12-26 Christmas" }, myBLL.HolidayDatesQueryByHolidayCode(mySession, "L1HLD")
				.OrderBy(r => r.StartDateSBO).Select(r => r.StartDateSBO.ToString("yyyy-MM-dd") + " " + r.EndDateSBO.ToString("yyyy-MM-dd") + " " + r.RemarksSBO));
		}
		#endregion

		#region L18 capacity segments
		[Fact]
		public void L18_CapacityIsGeneratedPerShiftOfThePlanDaysAsOneChain()
		{
			// L1WC3 has no shift model and gets no segments, which leaves the range for L1WC1 after it as it was
			myBLL.ResourceCapacitySegmentsCreate(mySession, BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter, new List<string> { "L1WC3", "L1WC1" }, new DateTime(2024, 3, 4), new DateTime(2024, 3, 5));
			// Only L1WC1 is queried, for the same two days.
			BxPPSDataSet.ResourceCapacitySegmentDataTable segments = myBLL.ResourceCapacitySegmentQueryByDateAndResourceTypeAndIdentifiers(mySession,
				BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter, new List<string> { "L1WC1" }, new DateTime(2024, 3, 4), new DateTime(2024, 3, 5));
			// Sorting by date and then by the time as an integer gives the chain order checked
			// below.
			List<BxPPSDataSet.ResourceCapacitySegmentRow> chain = segments.OrderBy(r => r.DateFrom).ThenBy(r => r.TimeFrom.SBOInternalFormatInteger).ToList();
			// Two shifts a day, starting at 600 and 1400, over two days give four segments.
			Assert.Equal(new[] { "4 600", "4 1400", "5 600", "5 1400" }, chain.Select(r => r.DateFrom.Day + " " + r.TimeFrom.SBOInternalFormatInteger));
			// Each segment has its own non-empty code.
			Assert.Equal(4, chain.Select(r => r.Code).Where(c => !BxCoreUtility.IsEmpty(c)).Distinct().Count());
			// Neighbours are linked both ways: each segment's PrevCode is the code of the one
			// before it, and the previous segment's NextCode is its own code.
			for (int i = 1; i < chain.Count; i++)
				Assert.Equal(new[] { chain[i - 1].Code, chain[i].Code }, new[] { chain[i].PrevCode, chain[i - 1].NextCode });
			// Each segment lasts 28800 seconds (8 hours), so four give 115200.
			Assert.Equal(28800m * 4, chain.Sum(r => r.Duration));
			// Rechaining the chain just made must return 0.
			Assert.Equal(0, myBLL.ResourceCapacitySegmentReChain(mySession, BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter, "L1WC1"));
		}
		#endregion

		#region L19 resource allocations
		[Fact]
		public void L19_AllocationsAreWrittenWithSequenceCodesAndClashesWithUnavailabilityAreFound()
		{
			string[] codes = new string[3];
			int i = 0;
			// Each slot lists start day, start time, end day, end time and type, where 1 marks an
			// unavailability. The second slot runs from 1000 on day 1 to 0 on day 2.
			foreach (int[] slot in new[] { new[] { 1, 800, 1, 1200, 0 }, new[] { 1, 1000, 2, 0, 1 }, new[] { 2, 1400, 2, 1600, 0 } })
			{
				BxPPSDataSet.ResourceAllocationRow allocation = BxPPSDataSet.Me.NewResourceAllocationDataTable().NewResourceAllocationRow();
				allocation.ResourceType = BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter;
				allocation.WorkCenterCode = "L1WC3";
				allocation.AllocationType = slot[4] == 1 ? BxPPSDataSet.VVAllocationTypeEnum.UnavailabilityTimeframe : BxPPSDataSet.VVAllocationTypeEnum.Allocation;
				allocation.DateFrom = new DateTime(2024, 5, slot[0]);
				allocation.TimeFrom = new BxTime(slot[1]);
				allocation.DateTo = new DateTime(2024, 5, slot[2]);
				allocation.TimeTo = new BxTime(slot[3]);
				// The create call puts the new code on the row, and the loop keeps it for the
				// checks below.
				myBLL.ResourceAllocationCreate(mySession, allocation);
				codes[i++] = allocation.Code;
			}
			// All three codes are stored for L1WC3.
			Assert.Equal(3, Convert.ToInt32(myDb.Scalar("SELECT COUNT(*) FROM \"@BXPRESALLOCATION\" WHERE \"U_BXPWorkCenterCode\" = 'L1WC3' AND \"Code\" IN ('" + string.Join("','", codes) + "')")));
			BxPPSDataSet.ResourceAllocationDataTable conflicts = myBLL.ResourceAllocationQueryAllocationConflict(mySession);
			// Exactly one clash is found: the allocation from 800 to 1200 on day 1 against the
			// unavailability from 1000. The third slot starts after the unavailability ends at
			// midnight.
			Assert.Equal(new[] { codes[0] + ">" + codes[1] }, conflicts.Select(c => c.Code + ">" + c.ConflictingAllocIDTrans));
			// an unavailability proposed for L1WC1 over the same hours finds none of the clashes of L1WC3
			BxPPSDataSet.ResourceAllocationRow proposal = BxPPSDataSet.Me.NewResourceAllocationDataTable().NewResourceAllocationRow();
			proposal.ResourceType = BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter;
			proposal.WorkCenterCode = "L1WC1";
			proposal.AllocationType = BxPPSDataSet.VVAllocationTypeEnum.UnavailabilityTimeframe;
			proposal.DateFrom = proposal.DateTo = new DateTime(2024, 5, 1);
			proposal.TimeFrom = new BxTime(900);
			proposal.TimeTo = new BxTime(1100);
			// The last argument is false.
			Assert.Empty(myBLL.ResourceAllocationQueryAllocationConflictForProposedAllocation(mySession, proposal, false));
			// a temporary allocation of May 2 to 4 overlaps a wanted slot of May 1 to 3 at L1WC3, so that slot is not free
			BxPPSDataSet.ResourceAllocationRow temporary = BxPPSDataSet.Me.NewResourceAllocationDataTable().NewResourceAllocationRow();
			temporary.ResourceType = BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter;
			temporary.WorkCenterCode = "L1WC3";
			temporary.AllocationType = BxPPSDataSet.VVAllocationTypeEnum.Temporary;
			temporary.DateFrom = new DateTime(2024, 5, 2);
			temporary.DateTo = new DateTime(2024, 5, 4);
			// Start and end times are both 800.
			temporary.TimeFrom = temporary.TimeTo = new BxTime(800);
			myBLL.ResourceAllocationCreate(mySession, temporary);
			BxPPSDataSet.ResourceAllocationDataTable wanted = BxPPSDataSet.Me.NewResourceAllocationDataTable();
			// The wanted slot has dates only, no times.
			BxPPSDataSet.ResourceAllocationRow wantedSlot = wanted.NewResourceAllocationRow();
			wantedSlot.ResourceType = BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter;
			wantedSlot.WorkCenterCode = "L1WC3";
			wantedSlot.DateFrom = new DateTime(2024, 5, 1);
			wantedSlot.DateTo = new DateTime(2024, 5, 3);
			wanted.AddResourceAllocationRow(wantedSlot);
			// Only the temporary allocation's code comes back, not the unavailability of day 1.
			Assert.Equal(new[] { temporary.Code }, myBLL.ResourceAllocationsQueryUnavailableForAllocations(mySession, wanted).Select(r => r.Code));
		}
		#endregion

		#region L20 missing-capacity report
		[Fact]
		public void L20_AReportReplacesTheOrdersOldReportAndCarriesItsInfoLines()
		{
			BxPPSDataSet.MissingCapacityReportDataTable reports = BxPPSDataSet.Me.NewMissingCapacityReportDataTable();
			// A report for order 9101 and item L1I1.
			BxPPSDataSet.MissingCapacityReportRow report = (BxPPSDataSet.MissingCapacityReportRow)reports.NewRow();
			report.ProductCode = "L1I1";
			report.ProductionOrderDocEntry = 9101;
			// The info lines travel in a table set on the report row.
			report.MissingCapacityInfoLines = new BxPPSDataSet.MissingCapacityInfoDataTable();
			BxPPSDataSet.MissingCapacityInfoRow info = (BxPPSDataSet.MissingCapacityInfoRow)report.MissingCapacityInfoLines.NewRow();
			info["U_BXPDocEntry"] = 9101;
			report.MissingCapacityInfoLines.Rows.Add(info);
			reports.Rows.Add(report);
			// Saving the report is expected to remove the order's earlier report rows.
			myBLL.MissingCapacityReportUpdate(mySession, reports);
			// After the save, neither L1MCR0 nor L1MCI0 remains.
			Assert.Equal("0 0", Text("SELECT CONCAT((SELECT COUNT(*) FROM \"@BXPMISSINGCAPACITYREPORT\" WHERE \"Code\" = 'L1MCR0'), ' ', (SELECT COUNT(*) FROM \"@BXPMISSINGCAPACITYINFO\" WHERE \"Code\" = 'L1MCI0'))"));
			// The report is read back by order entry. The other two arguments are null and true.
			BxPPSDataSet.MissingCapacityReportDataTable saved = myBLL.MissingCapacityReportQuery(mySession, BxPPSDataSet.Me.MissingCapacityReport.ProductionOrderDocEntryColumn.ClauseEQ(9101), null, true);
			// One report comes back with the code given to the row on save, the item name "Frame",
			// and an info line pointing to that same code.
			Assert.Equal(new object[] { report.Code, "Frame", 1, report.Code }, new object[] { saved[0].Code, saved[0].ProductName, saved.Count, saved[0].MissingCapacityInfoLines[0].MissingCapacityCode });
		}
		#endregion
	}
}
