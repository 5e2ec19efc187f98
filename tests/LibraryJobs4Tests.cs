// Tests of the library jobs L54-L64 (price calculation, calculation results, CSV imports, FlexProd planning) through
// the production-planning module as other programs call it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BxDALInterfaces;
using BxLibCore;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using TorveRex;
using TorveRex.MaCC;
using Xunit;

namespace Tests
{
	/// <summary>A company database with the rows of data/LibraryJobs4.sql and the module on it, as 001's SetDatabases builds it.</summary>
	public class LibraryJobs4Database : CompanyDatabase
	{
		public readonly BxDBConnectionParams Session;
		public readonly BxPPSBLLModule Bll;

		public LibraryJobs4Database()
		{
			Load("LibraryJobs4.sql");
			Session = OpenSession();
			Bll = BxPPS_BLL.BxPPS_BLLModulesManager.Get(Session).GetBLLModule();
		}

		public string Text(string sql)
		{
			// Scalar's value is turned into text so that assertions can compare it with plain
			// strings. Convert.ToString gives an empty string for a null result.
			return Convert.ToString(Scalar(sql));
		}

		/// <summary>A cost and price calculator as the program builds one (its currency converter connects through the DI connection cache).</summary>
		public MaCCCalculator Calculator(bool forPrices)
		{
			// forPrices is passed straight through. L54 calls this with true to get the rounded
			// price-list values, and L55 calls it with false to get the unrounded results.
			return Bll.MaCCNewCalculator(Session, BxPPS_BLL.BxPPS_BLLModulesManager.Get(Session).GetUnitConversionModule(), forPrices, true);
		}

		/// <summary>Import parameters for a file of tests/data, as the importer dialogs fill them (";" delimited, "#" comments).</summary>
		public ImporterParameters ImportParameters(string dataFile, bool isOverride)
		{
			// The callback throws every message away. Tests read the outcome from successList,
			// formatErrorList and contentErrorList on the returned object instead.
			return new ImporterParameters(Session, (type, message, value) => { }, Path.Combine(Root, "tests", "data", dataFile), ";", "#", isOverride, false);
		}
	}

	public class LibraryJobs4Tests : IClassFixture<LibraryJobs4Database>
	{
		private LibraryJobs4Database myDb;
		private BxDBConnectionParams mySession;
		private BxPPSBLLModule myBll;

		public LibraryJobs4Tests(LibraryJobs4Database db)
		{
			myDb = db;
			mySession = db.Session;
			myBll = db.Bll;
		}

		#region L54 Price calculation & price-list update

		[Fact]
		public void L54_PricesAreRoundedPerListDependentListsDerivedAndWrittenToThePriceLists()
		{
			MaCCCalculator calculator = myDb.Calculator(true);
			string error;
			// On failure, error becomes the assertion message, so the calculator's own reason is
			// shown.
			Assert.True(calculator.AddProductTree(myBll.ProductTreeGetByProductCode(mySession, "CP"), "PS1", "CS0", out error), error);
			calculator.CalculateAll();
			// Prices are read only after a run that had no errors.
			Assert.Equal(0, calculator.ErrorCount);
			BxPPSDataObjectSet.MaCCCalculatedPriceObjectList prices = calculator.GetCalculatedPrices();
			// list 1: 25.04 up to whole units; list 2 (derived, 0.9 of list 1): 22.536 down to tenths
			Assert.Equal(new object[] { 1, 26m, 50m, true, 2, 22.5m, 45m, true }, prices.OrderBy(p => p.PriceListTrans)
				.SelectMany(p => new object[] { p.PriceListTrans, p.NewPriceTrans, p.OldPriceTrans, p.UpdateItTrans }).ToArray());
			// MaCCPriceListUpdate takes a data table, so the calculated rows are copied into one
			// first.
			var table = new BxPPSDataSet.MaCCCalculatedPriceDataTable();
			prices.SaveToDataTableWithAllProperties(table);
			Assert.True(myBll.MaCCPriceListUpdate(mySession, table, false));
			// The prices read back from ITM1 equal the new values 26 and 22.5, not the old 50 and
			// 45, so passing false still writes the prices.
			Assert.Equal("1:26.00,2:22.50", myDb.Text("SELECT GROUP_CONCAT(\"PriceList\", ':', ROUND(\"Price\", 2) ORDER BY \"PriceList\") FROM \"ITM1\" WHERE \"ItemCode\" = 'CP'"));

			// a schema line on a derived list is refused
			var lines = new BxPPSDataObjectSet.MaCCPriceSchemaLineObjectList();
			lines.Add(new BxPPSDataObjectSet.MaCCPriceSchemaLineObjectRow { LineNo = 1, Formula = "1", PriceList = 2 });
			// The schema PSX is built only in memory, with one line whose formula is the constant
			// 1. The check fails just because that line targets list 2.
			var derived = new MaCCPriceSchemaCalculator(myBll, mySession, new BxPPSDataObjectSet.MaCCPriceSchemaObjectRow { Code = "PSX", Lines = lines }, false);
			Assert.False(derived.CheckAllFormulas(out error));
			Assert.NotNull(error);
		}

		#endregion

		#region L55 Calculation results

		[Fact]
		public void L55_CalculationRunIsStoredReloadedQueriedAndDeleted()
		{
			MaCCCalculator calculator = myDb.Calculator(false);
			string error;
			Assert.True(calculator.AddProductTree(myBll.ProductTreeGetByProductCode(mySession, "CP"), "PS1", "CS0", out error), error);
			calculator.CalculateAll();
			// Building the set from the calculator stores the run. The code given to CP's result
			// row is the key used to reload and query the run below.
			var stored = new BxPPSCalculationSet(mySession, calculator, calculator.CalculatedObjects, myBll.MaCCIntermediateCostQueryAsValidValues(mySession, true), calculator.PriceListVV);
			string code = stored.CalculationResults.Single(r => r.ItemCode == "CP").Code;

			var reloaded = new BxPPSCalculationSet(mySession, code);
			Assert.Equal("Calc product", reloaded.CalculationResults.Single().ItemNameTrans);
			// The stored lines keep the unrounded values. 25.04 × 0.9 = 22.536 for the Reseller
			// list, the same numbers L54 rounds to 26 and 22.5.
			Assert.Equal(new object[] { "Base", 25.04m, "Reseller", 22.536m }, reloaded.CalculationResultLines.OrderBy(l => l.LineNo).SelectMany(l => new object[] { l.PriceList, l.ResultPerUnit }).ToArray());
			Assert.Equal(stored.CalculationResultStructures.Count, reloaded.CalculationResultStructures.Count);
			Assert.NotEmpty(reloaded.CalculationResultStructureCostSchemas);

			// The window runs one day on each side of CalculationDate, so the run is found
			// whatever its time of day. Exactly one code is expected.
			BxPPSDataSet.CalcResultsDataTable found = myBll.BoMCalculationResultsQuery(mySession, "CP", calculator.CalculationDate.AddDays(-1), calculator.CalculationDate.AddDays(1));
			Assert.Equal(new[] { code }, found.Select(r => r.Code).ToArray());
			myBll.CalculationResultsToDelete(mySession, found);
			// Deleting the found runs empties both the results table and the structure table.
			Assert.Equal("0|0", myDb.Text("SELECT CONCAT((SELECT COUNT(*) FROM \"@BXPCALCRESULTS\"), '|', (SELECT COUNT(*) FROM \"@BXPCALCRESSTRUCTURE\"))"));
		}

		#endregion

		#region L57 CSV BoM import

		[Fact]
		public void L57_BoMsAreParsedCheckedAndTheValidOneAddedWithItsLines()
		{
			ImporterParameters import = myDb.ImportParameters("LibraryJobs4BoMs.csv", false);
			myBll.BoMImporter(import);
			Assert.Equal(new object[] { 2L, "BP" }, import.successList.Select(r => new object[] { r.LineNumber, r.ItemId }).Single());
			Assert.Equal(new[] { "BQ" }, import.contentErrorList.Select(r => r.ItemId).Distinct().ToArray());
			// Distinct is used because one bad line or item may produce several error rows.
			Assert.Equal(new[] { 8L }, import.formatErrorList.Select(r => r.LineNumber).Distinct().ToArray());
			Assert.Equal("2.00|M1:4.00,:0.00,M2:1.50,OPB:2.00", myDb.Text("SELECT CONCAT(ROUND(t.\"Quantity\", 2), '|', GROUP_CONCAT(CONCAT(COALESCE(l.\"Code\", ''), ':', ROUND(COALESCE(l.\"Quantity\", 0), 2)) ORDER BY l.\"LineNum\")) FROM \"OITT\" t JOIN \"ITT1\" l ON l.\"Father\" = t.\"Code\" WHERE t.\"Code\" = 'BP' GROUP BY t.\"Quantity\""));
			Assert.Equal("Mix well", myDb.Text("SELECT \"LineText\" FROM \"ITT1\" WHERE \"Father\" = 'BP' AND \"LineNum\" = 1"));
			// the operation line (subtype 2) is stored as an operation with its tree operation
			Assert.Equal("2|OPB", myDb.Text("SELECT CONCAT(\"U_BXPRowType\", '|', (SELECT MAX(\"U_BXPOperationCode\") FROM \"@BXPPRODTREEOPER\" WHERE \"Code\" = l.\"U_BXPBxID\")) FROM \"ITT1\" l WHERE \"Father\" = 'BP' AND \"Code\" = 'OPB'"));
			// Neither BQ, rejected for its content, nor BR leaves a BoM header behind.
			Assert.Equal("0", myDb.Text("SELECT COUNT(*) FROM \"OITT\" WHERE \"Code\" IN ('BQ', 'BR')"));
		}

		#endregion

		#region L58 CSV production-order import

		[Fact]
		public void L58_OrdersAreParsedCheckedAndTheValidOneAddedWithItsLines()
		{
			ImporterParameters import = myDb.ImportParameters("LibraryJobs4ProdOrders.csv", false);
			myBll.ProdOrderImporter(import);
			// Assert.Single fails unless exactly one order was added, and it returns that item.
			ImportResultItem added = Assert.Single(import.successList);
			Assert.Equal(new object[] { 2L, "BP" }, new object[] { added.LineNumber, added.ItemId });
			Assert.Equal(new[] { 5L }, import.formatErrorList.Select(r => r.LineNumber).Distinct().ToArray());
			Assert.Equal(new[] { "BQ" }, import.contentErrorList.Select(r => r.ItemId).Distinct().ToArray());
			// The importer's document number and entry must match the stored row.
			Assert.Equal(added.DocNumber.ToString(), myDb.Text("SELECT \"DocNum\" FROM \"OWOR\" WHERE \"DocEntry\" = " + added.DocEntry));
			// DATE drops the time part, so only the due day is compared.
			Assert.Equal("BP|5.00|P|2026-03-20", myDb.Text("SELECT CONCAT(\"ItemCode\", '|', ROUND(\"PlannedQty\", 2), '|', \"Type\", '|', DATE(\"DueDate\")) FROM \"OWOR\" WHERE \"DocEntry\" = " + added.DocEntry));
			// As in L57, the ":0.00" entry is a line with no item and no quantity.
			Assert.Equal("M1:10.00,:0.00", myDb.Text("SELECT GROUP_CONCAT(CONCAT(COALESCE(\"ItemCode\", ''), ':', ROUND(COALESCE(\"PlannedQty\", 0), 2)) ORDER BY \"LineNum\") FROM \"WOR1\" WHERE \"DocEntry\" = " + added.DocEntry));
			Assert.Equal("1", myDb.Text("SELECT COUNT(*) FROM \"OWOR\""));
		}

		#endregion

		#region L59 CSV manufacturing-operation import

		[Fact]
		public void L59_OperationRowsAreParsedCheckedAndCreatedAsOperationItems()
		{
			ImporterParameters import = myDb.ImportParameters("LibraryJobs4ManOps.csv", false);
			myBll.ManOpImporter(import);
			Assert.Equal(new object[] { 2L, "OPM" }, import.successList.Select(r => new object[] { r.LineNumber, r.ItemId }).Single());
			Assert.Equal(new[] { 3L }, import.formatErrorList.Select(r => r.LineNumber).Distinct().ToArray());
			Assert.Equal(new[] { "OPF" }, import.contentErrorList.Select(r => r.ItemId).Distinct().ToArray());
			BxPPSDataSet.ManufacturingOperationRow operation = myBll.ManufacturingOperationGetByItemCode(mySession, "OPM");
			Assert.Equal(new object[] { 30m, 120m, "m" }, new object[] { operation.SetupTimeInSeconds, operation.JobTimeInSeconds, operation.OperationTimeUoM });
			Assert.Equal("Milling|100", myDb.Text("SELECT CONCAT(\"ItemName\", '|', \"ItemsGroupCode\") FROM \"OITM\" WHERE \"ItemCode\" = 'OPM'"));
			// Cast gives typed rows so the requirement fields can be selected. Exactly one
			// requirement is expected.
			Assert.Equal(new object[] { "F1", "WC1", true }, operation.ResourceRequirements.Cast<BxPPSDataSet.OperationResourceRequirementsRow>().Select(r => new object[] { r.Feature, r.PreferredWorkCenter, r.IsMandatoryResource }).Single());
		}

		#endregion

		#region L61 FlexProd material planning

		[Fact]
		public void L61_MainProductIsExplodedThroughItsMadeComponentsIntoPartsOfTheDay()
		{
			FlexProd flexProd = BxPPS_BLL.BxPPS_BLLModulesManager.Get(mySession).GetFlexProdModule();
			var planning = new MaterialPlanningParameters();
			DateTime day = new DateTime(2026, 3, 4);
			planning.MainProducts.Add(new ProductionRequirementEntry { ItemCode = "FP", Day = day, Quantity = 20, Shift = "DE", SignificantWorkCenter = "SZAL1", OrderingSequence = 1 });
			// The plan has one main product: 20 batches on one day in shift DE.
			ProductionMaterialPlanningResults result = flexProd.PlanDays(planning, "SP1", 8, 8, false);
			// 20 batches of 10 loaves; 2 dough per 10 loaves; 5 flour per dough
			Assert.Equal(new object[] { "FD", 40m, "FP", 200m, "M1", 200m }, result.ProdData.Values.OrderBy(i => i.ItemCode)
				.SelectMany(i => new object[] { i.ItemCode, i.Parts.Where(p => p.AllocatedDay == day && p.Shift == "DE").Sum(p => p.Quantity) }).ToArray());
			// A single-day requirement makes the plan both start and end on that day.
			Assert.Equal(new[] { day, day }, new[] { result.StartDate, result.EndDate });
		}

		#endregion

		#region L63 FlexProd daily plans

		/// <summary>
		/// Builds a daily plan with work center SZAL1, team A, no setup time and not released,
		/// using the same quantity in both units. Code and name take the given string as it stands.
		/// </summary>
		private static BxPPSDataSet.FPDailyPlansRow DailyPlan(BxPPSDataSet.FPDailyPlansDataTable plans, string code, DateTime day, string item, decimal quantity)
		{
			BxPPSDataSet.FPDailyPlansRow row = plans.NewFPDailyPlansRow();
			row.Code = row.Name = code;
			row.Day = day;
			row.ItemCode = item;
			row.AssemblyWorkCenter = "SZAL1";
			row.QuantityInProdUoM = row.QuantityInInvUoM = quantity;
			row.OrderingSequence = 1;
			row.TeamIdentifier = "A";
			row.SetupTime = 0;
			row.Released = false;
			// The row is added before it is returned, so the caller's table already holds it.
			plans.AddFPDailyPlansRow(row);
			return row;
		}

		[Fact]
		public void L63_WeekIsSavedAsAVersionItsChangesListedAndTheDayReleased()
		{
			FlexProd flexProd = BxPPS_BLL.BxPPS_BLLModulesManager.Get(mySession).GetFlexProdModule();
			DateTime monday = new DateTime(2026, 3, 2);
			var plans = new BxPPSDataSet.FPDailyPlansDataTable();
			DailyPlan(plans, "-1", monday, "BP", 10);
			DailyPlan(plans, "-2", monday.AddDays(1), "BQ", 4);
			// The week starting on the Monday is saved with reason code R1, the text "first plan"
			// and the last argument 1.
			flexProd.FPDailyPlans_SaveWeek(plans, new BxUserTableCustomRowCollection(), monday, "R1", "first plan", 1);
			// After the save, version 0 and version 1 each hold both rows, and the change log
			// carries R1, giving "2|2|R1".
			Assert.Equal("2|2|R1", myDb.Text("SELECT CONCAT((SELECT COUNT(*) FROM \"@BXPFPDAILYPLANS\" WHERE \"U_BXPVersion\" = 0), '|', (SELECT COUNT(*) FROM \"@BXPFPDAILYPLANS\" WHERE \"U_BXPVersion\" = 1), '|', (SELECT MAX(\"U_BXPChangeReasonCode\") FROM \"@BXPFPDAILYPLANCHANGELOG\"))"));

			var changed = new BxPPSDataSet.FPDailyPlansDataTable();
			// Only BP's quantity differs from the saved week (10 → 12). BQ is unchanged, so it
			// must not appear in the change list.
			DailyPlan(changed, "-3", monday, "BP", 12);
			DailyPlan(changed, "-4", monday.AddDays(1), "BQ", 4);
			bool majorChange;
			string changes = flexProd.FPDailyPlans_WeekGetChanges(changed, monday, out majorChange, false);
			Assert.True(majorChange);
			// Splitting on null separators breaks the text at whitespace, and empty entries are
			// dropped. The text is rejoined with single spaces, so its layout and line breaks
			// don't matter.
			Assert.Equal("2026-03-02 BP SZAL1 Qty: 10->12", string.Join(" ", changes.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)));

			flexProd.FPDailyPlans_UpdateDayReleased(monday);
			// Version 0 rows in day order show the released Monday as Y and the Tuesday, which was
			// left alone, as N.
			Assert.Equal("Y,N", myDb.Text("SELECT GROUP_CONCAT(\"U_BXPReleased\" ORDER BY \"U_BXPDay\") FROM \"@BXPFPDAILYPLANS\" WHERE \"U_BXPVersion\" = 0"));
		}

		#endregion
	}
}
