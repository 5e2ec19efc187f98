// Tests of the library jobs L41-L65 and of L33 with PMX on through the production-planning module as other programs call it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BxDALforADONET;
using BxDALInterfaces;
using BxLibCore;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using TorveRex;
using Xunit;

namespace Tests
{
	/// <summary>A company database with the rows of data/LibraryJobs3Tests.sql and the module on it, as 001's SetDatabases builds it.</summary>
	public class LibraryJobs3Database : CompanyDatabase
	{
		/// <summary>
		/// Connection parameters of the session opened on the loaded database; each test in the
		/// classes below passes them to the module or uses them through the fixture.
		/// </summary>
		public readonly BxDBConnectionParams Session;
		/// <summary>
		/// Built directly on the session with new, not fetched through the modules manager; some
		/// tests still ask the manager for the unit conversion module on the same session.
		/// </summary>
		public readonly BxPPSBLLModule Bll;

		/// <summary>
		/// xUnit builds the class fixture through this public parameterless constructor, which
		/// loads the default data file.
		/// </summary>
		public LibraryJobs3Database() : this("LibraryJobs3Tests.sql") { }

		/// <summary>
		/// The order matters: the rows are loaded before the session is opened and the module is
		/// built on it, so the module starts on a filled database. A derived fixture passes another
		/// data file here.
		/// </summary>
		protected LibraryJobs3Database(string dataFile)
		{
			Load(dataFile);
			Session = OpenSession();
			Bll = new BxPPSBLLModule(Session);
		}

		/// <summary>
		/// Runs a one-value query and returns its result as text, so assertions compare strings: a
		/// COUNT of 2 becomes "2". Convert.ToString turns a null result into an empty string.
		/// </summary>
		public string Text(string sql)
		{
			return Convert.ToString(Scalar(sql));
		}
	}

	/// <summary>
	/// Every test of this class shares one fixture instance, so rows that one test writes remain in
	/// the database for the tests that run after it.
	/// </summary>
	public class LibraryJobs3Tests : IClassFixture<LibraryJobs3Database>
	{
		private LibraryJobs3Database myDb;
		private BxDBConnectionParams mySession;
		private BxPPSBLLModule myBll;

		/// <summary>
		/// xUnit creates the class once per test. The constructor copies the fixture's session and
		/// module into fields so the tests can use them briefly.
		/// </summary>
		public LibraryJobs3Tests(LibraryJobs3Database db)
		{
			myDb = db;
			mySession = db.Session;
			myBll = db.Bll;
		}

		#region L41 Quality-assurance journal

		[Fact]
		public void L41_JournalHeadGetsASequenceCodeThatItsLinesCarry()
		{
			var heads = new BxPPSDataSet.QualityAssuranceJournalHeadDataTable();
			BxPPSDataSet.QualityAssuranceJournalHeadRow head = heads.NewQualityAssuranceJournalHeadRow();
			// "-1" stands in until the add runs. The assertion below shows that the module
			// replaces a code starting with "-" with a code of its own, and that it writes that
			// code back into this same row object.
			head.Code = head.Name = "-1";
			head.ProductionOrderOperationID = "OP1";
			head.InspectedQuantity = 4;
			heads.AddQualityAssuranceJournalHeadRow(head);
			var lines = new BxPPSDataSet.QualityAssuranceJournalDataTable();
			foreach (string parameter in new[] { "Width", "Height" })
			{
				BxPPSDataSet.QualityAssuranceJournalRow line = lines.NewQualityAssuranceJournalRow();
				line.ParameterName = parameter;
				line.ParameterValue = 2.5m;
				lines.AddQualityAssuranceJournalRow(line);
			}
			// Heads and lines are passed together so that the lines get the head's new code. The
			// count below expects two distinct line codes carrying that head code, one for each
			// parameter.
			myBll.QualityAssuranceJournalAdd(mySession, heads, lines);
			Assert.False(head.Code.StartsWith("-"));
			Assert.Equal("OP1", myDb.Text("SELECT \"U_BXPPrOOI\" FROM \"@BXPQAPARAMSJHEAD\" WHERE \"Code\" = '" + head.Code + "'"));
			Assert.Equal("2", myDb.Text("SELECT COUNT(DISTINCT \"Code\") FROM \"@BXPQUALITYASSURANCEJOURNAL\" WHERE \"U_BXPQAJournalHeadCode\" = '" + head.Code + "'"));
		}

		#endregion

		#region L42 Work-center journal & tickets

		[Fact]
		public void L42_JournalAndTicketEntriesAreAddedUpdatedAndListedWhileOpen()
		{
			// The row comes from a fresh table and is never added to it. The module receives it
			// alone.
			BxPPSDataSet.WorkCenterJournalRow entry = BxPPSDataSet.Me.NewWorkCenterJournalDataTable().NewWorkCenterJournalRow();
			entry.State = BxPPSDataSet.VVWCJournalEntryStateEnum.Open;
			entry.Date = new DateTime(2024, 3, 6);
			entry.Comment = "new";
			// The first call adds the entry and gives it a code, as the next assertion checks. The
			// second call, once the code is set, changes that same entry.
			myBll.WorkCenterJournal_AddOrUpdate(entry);
			Assert.False(string.IsNullOrEmpty(entry.Code));
			entry.Comment = "changed";
			myBll.WorkCenterJournal_AddOrUpdate(entry);
			// "changed" appears once, so the second call updated the entry and did not add another
			// one. "old open" is an open entry that comes from the data file.
			Assert.Equal(new[] { "changed", "old open" }, myBll.WorkCenterJournal_QueryForPDC().Select(r => r.Comment).ToArray());
			Assert.Equal(new[] { "M", "Q" }, myBll.WorkCenterJournal_QueryReasonVVs().Keys.ToArray());

			BxPPSDataSet.WorkCenterTicketsRow ticket = BxPPSDataSet.Me.NewWorkCenterTicketsDataTable().NewWorkCenterTicketsRow();
			ticket.State = BxPPSDataSet.VVWCJournalEntryStateEnum.Open;
			ticket.EntryType = "T1";
			// The same add-or-update path as the journal, for tickets. The query below expects
			// this ticket to be the only open one.
			myBll.WorkCenterTickets_AddOrUpdate(ticket);
			Assert.Equal(new[] { ticket.Code }, myBll.WorkCenterTickets_QueryForPDC().Select(r => r.Code).ToArray());
			Assert.Equal(new[] { "T1", "T2" }, myBll.WorkCenterTickets_QueryEntryTypes().Select(r => r.Code).ToArray());
		}

		#endregion

		#region L44 Outsourcing POs & quotations

		[Fact]
		public void L44_PurchaseOrderForAnOutsourcedOperationCarriesPriceAndExtension()
		{
			var order = new BxPPSDataObjectSet.ProductionOrdersObjectRow { AbsoluteEntrySBO = 1, DocumentNumberSBO = 11 };
			var operation = new BxPPSDataObjectSet.ProductionOrderOperationObjectRow { Code = "OPL1", OperationCode = "OPX", ProductionOrderDocEntry = 1,
				ProductionOrderDocNum = 11, MainProductCode = "P1", ItemsPerOutsourcingUnit = 2, OutsourcingUoM = "pc" };
			var supplier = new BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectRow { SupplierCode = "S1" };
			// The order and operation exist only in memory. The call returns an identifier under
			// which the created purchase order is read back, with 5 as the quantity argument.
			string bxId = myBll.PurchaseOrderCreate(mySession, order, operation, supplier, 5);
			BxPPSDataSet.PurchaseOrdersRow puOrder = myBll.PurchaseOrderGetByBxId(mySession, bxId);
			Assert.Equal("S1", puOrder.CardCodeSBO);
			// TRIM TRAILING '0' strips the zero padding of the stored decimal, so a price of
			// 3.500000 compares as "3.5". The line's item is the operation code OPX.
			Assert.Equal("3.5|OPX", myDb.Text("SELECT CONCAT(TRIM(TRAILING '0' FROM \"UnitPrice\"), '|', \"ItemCode\") FROM \"POR1\" WHERE \"DocEntry\" = " + puOrder.DocEntrySBO));
			// The extension row ties the purchase order's DocEntry to the operation line OPL1,
			// which is what the query below reads back.
			myBll.PurchaseOrderLineExtensionCreate(mySession, puOrder, operation, "S1", 10);
			Assert.Equal("OPL1", myDb.Text("SELECT \"U_BXPProductionOrderOperationLineID\" FROM \"@BXPPURCHASEORDERLINEEXTENSION\" WHERE \"U_BXPPurchaseOrderDocEntry\" = " + puOrder.DocEntrySBO));
		}

		#endregion

		#region L45 Purchasing documents: read

		[Fact]
		public void L45_PurchaseOrdersAndTheirLinesAreReadByDocEntryAndFilter()
		{
			BxPPSDataSet.PurchaseOrdersRow order = myBll.PurchaseOrderGetByDocEntry(mySession, 41);
			Assert.Equal(new object[] { 4100, "S1" }, new object[] { order.DocNumSBO, order.CardCodeSBO });
			// A DocEntry that is not in the database gives null, not an exception.
			Assert.Null(myBll.PurchaseOrderGetByDocEntry(mySession, 99));
			// The filter is raw SQL text, so the column name keeps its double quotes.
			Assert.Equal(new[] { 42 }, myBll.PurchaseOrdersQuery(mySession, "\"Cancelled\" = 'Y'", null).Select(r => r.DocEntrySBO).ToArray());
			// The lines are sorted by LineNum before the comparison, so the assertion does not
			// depend on the order in which the query returns them.
			Assert.Equal(new[] { "M1", "M2" }, myBll.PurchaseOrderLinesQueryByDocEntry(mySession, 41).OrderBy(r => r.LineNumSBO).Select(r => r.ItemCodeSBO).ToArray());
		}

		#endregion

		#region L46 Inventory documents: read

		[Fact]
		public void L46_GoodsIssuesAndReceiptsAreReadByFilterAndOrder()
		{
			// The second argument is an ORDER BY clause: "DocEntry" DESC puts 2 before 1.
			Assert.Equal(new[] { 2, 1 }, myBll.GoodsIssueQuery(mySession, "\"Ref2\" LIKE 'BXPDC%'", "\"DocEntry\" DESC").Select(r => r.DocEntrySBO).ToArray());
			Assert.Equal(new[] { 601 }, myBll.GoodsReceiptQuery(mySession, "\"Ref2\" = 'BXPDC 1'", null).Select(r => r.DocNumSBO).ToArray());
		}

		#endregion

		#region L47 Sales orders & quotations

		[Fact]
		public void L47_SalesOrderAndItsLinesAreReadByDocEntry()
		{
			// The row is indexed by column name and compared as a boxed object, so the assertion
			// passes only when the column value is an int equal to 700.
			Assert.Equal(700, myBll.SalesOrdersGetByDocEntry(mySession, 7)["DocNum"]);
			Assert.Equal(new[] { "REF-A", "REF-B" }, myBll.SalesOrdersLinesQueryForDocEntry(mySession, 7).OrderBy(r => (int)r["LineNum"]).Select(r => (string)r["U_BXPCustomerRefNo"]).ToArray());
		}

		#endregion

		#region L48 MRP recommendations & scenarios

		[Fact]
		public void L48_RecommendationsAreInsertedInBatchesAndOpenOnesOfAScenarioDeleted()
		{
			var recommendations = new BxPPSDataSet.OrderRecommendationDataTable();
			for (int i = 1; i <= 3; i++)
			{
				// The rows are made with NewRow and cast. ObjAbs and Status have no typed
				// properties here, so they are set through the column indexer.
				var row = (BxPPSDataSet.OrderRecommendationRow)recommendations.NewRow();
				// For i from 1 to 3 this gives DocEntry 101 to 103 and quantities 2, 4 and 6. Each
				// date takes i as its day.
				row.DocEntrySBO = 100 + i;
				row["ObjAbs"] = 7;
				row["Status"] = "O";
				row.FirstRequestDate = new DateTime(2026, 3, i);
				row.DueDate = new DateTime(2026, 4, i);
				row.ItemCodeSBO = "P1";
				row.OrderTypeSBO = "W";
				row.QuantitySBO = 2 * i;
				recommendations.Rows.Add(row);
			}
			// Three rows go in with an interval argument of 2. Afterwards the table is empty, so
			// the call removes the rows it has inserted from the passed table.
			myBll.OrderRecommendationTableInsertByIntervalN(mySession, recommendations, 2);
			Assert.Equal(0, recommendations.Count);
			Assert.Equal("3", myDb.Text("SELECT COUNT(\"FstReqDate\") FROM \"ORCM\" WHERE \"ObjAbs\" = 7"));
			// DocEntry 102 is the row with i = 2: item P1, order type W, quantity 2·2 = 4, due on
			// the second day of its month.
			Assert.Equal("P1 W 4 2026-04-02", myDb.Text("SELECT CONCAT(\"ItemCode\", ' ', \"OrderType\", ' ', ROUND(\"Quantity\"), ' ', DATE(\"DueDate\")) FROM \"ORCM\" WHERE \"DocEntry\" = 102"));
			// Only recommendations below DocEntry 100 are checked here. Of those, 91 and 92 remain
			// after the open ones of scenario 5 are deleted.
			myBll.DeleteOpenRecommendations(mySession, 5);
			Assert.Equal("91,92", myDb.Text("SELECT GROUP_CONCAT(\"DocEntry\" ORDER BY \"DocEntry\") FROM \"ORCM\" WHERE \"DocEntry\" < 100"));
			// The scenario is named by its code SC5, while the check reads OMSN by AbsEntry 5.
			myBll.MRPScenario_Update(mySession, "SC5", true);
			Assert.Equal("Y", myDb.Text("SELECT \"U_BXPBXMRP\" FROM \"OMSN\" WHERE \"AbsEntry\" = 5"));
		}

		#endregion

		#region L49 Recipes & release to BoM

		[Fact]
		public void L49_RecipeIsSavedReadAndReleasedIntoABoM()
		{
			// The third argument true makes the query return each recipe with its lines and their
			// item names.
			BxPPSDataSet.RecipeDataTable recipes = myBll.Recipe_Query(BxPPSDataSet.Me.Recipe.ItemCodeColumn.ClauseEQ("RP"), null, true);
			BxPPSDataSet.RecipeRow recipe = recipes[0];
			Assert.Equal("Recipe product", recipe.ItemNameTrans);
			Assert.Equal(new[] { "RM", "ROP" }, recipe.RecipeLines.Select(l => l.ItemCode).ToArray());
			// a line whose item does not exist is read without a name
			BxPPSDataSet.RecipeLinesRow missing = myBll.Recipe_Query(BxPPSDataSet.Me.Recipe.ItemCodeColumn.ClauseEQ("P1"), null, true)[0].RecipeLines.Single();
			Assert.Equal("GONE", missing.ItemCode);
			Assert.Null(missing.ItemNameTrans);
			recipe.TechnologyLoss = 10;
			// The changed row is still in the table that the query returned, so passing that table
			// writes the change. The second argument is null.
			myBll.Recipes_Update(recipes, null);
			Assert.Equal("10", myDb.Text("SELECT ROUND(\"U_BXPTechnologyLoss\") FROM \"@BXPRECIPE\" WHERE \"Code\" = 'R1'"));
			// the cleanup after the release removes a parameter row whose operation is gone
			myDb.Execute("INSERT INTO \"@BXPPRODTREEOPERPAR\" (\"Code\", \"Name\", \"U_BXPPTOOI\") VALUES ('ORPHAN', 'ORPHAN', 'GONE')");
			myBll.Recipe_ReleaseToBoM(recipe, false);
			Assert.Equal("Y", myDb.Text("SELECT \"U_BXPReleased\" FROM \"@BXPRECIPE\" WHERE \"Code\" = 'R1'"));
			Assert.Equal("0", myDb.Text("SELECT COUNT(*) FROM \"@BXPPRODTREEOPERPAR\" WHERE \"Code\" = 'ORPHAN'"));
			// The tree of RP gets quantity 9 and the lines RM and ROP in LineNum order, the same
			// items in the same order as the recipe lines read above.
			Assert.Equal("9|RM,ROP", myDb.Text("SELECT CONCAT(ROUND(t.\"Quantity\"), '|', GROUP_CONCAT(l.\"Code\" ORDER BY l.\"LineNum\")) FROM \"OITT\" t JOIN \"ITT1\" l ON l.\"Father\" = t.\"Code\" WHERE t.\"Code\" = 'RP' GROUP BY t.\"Quantity\""));
		}

		#endregion

		#region L50 MaCC cost types, intermediate costs, cost amounts

		[Fact]
		public void L50_CostTypesAmountsAndIntermediateCostsAreSavedAndAReferencedTypeKept()
		{
			var types = new BxPPSDataSet.MaCCCostTypeDataTable();
			// The cost type's Name is set through the column indexer, next to the typed Code and
			// TimeUnit.
			BxPPSDataSet.MaCCCostTypeRow machine = (BxPPSDataSet.MaCCCostTypeRow)types.NewRow();
			machine.Code = "MAC";
			machine["Name"] = "Machine";
			machine.TimeUnit = "H";
			types.Rows.Add(machine);
			// The first table holds rows to save and the second rows to delete. null means no
			// deletions.
			myBll.MaCCCostTypeUpdate(mySession, types, null);
			var amounts = new BxPPSDataObjectSet.MaCCCostAmountObjectList();
			amounts.Add(new BxPPSDataObjectSet.MaCCCostAmountObjectRow { CostType = "LAB", WorkCenter = "WC1", JobAmount = 30 });
			amounts.Add(new BxPPSDataObjectSet.MaCCCostAmountObjectRow { CostType = "MAC", WorkCenter = "WC1", SetupAmount = 12 });
			// Amounts are saved under the parent kind WorkCenter and the parent WC1. LAB is a cost
			// type that already exists in the database, and MAC was added just above.
			myBll.MaCCCostAmountUpdate(mySession, BxPPSDataSet.MaCCCostAmountRow.ParentEnum.WorkCenter, "WC1", amounts);
			Assert.Equal(new[] { "LAB", "MAC" }, myBll.MaCCCostAmountQuery(mySession, BxPPSDataSet.MaCCCostAmountRow.ParentEnum.WorkCenter, "WC1").Select(a => a.CostType).ToArray());

			var referenced = new BxPPSDataSet.MaCCCostTypeDataTable();
			// Rows.Add with values fills the columns in the table's own column order.
			referenced.Rows.Add("LAB", "H", "Labour");
			// LAB is now referenced by an amount, so deleting it must throw. The count below shows
			// the row is kept.
			Assert.ThrowsAny<Exception>(() => myBll.MaCCCostTypeUpdate(mySession, new BxPPSDataSet.MaCCCostTypeDataTable(), referenced));
			Assert.Equal("1", myDb.Text("SELECT COUNT(*) FROM \"@BXPMACCCOSTTYPE\" WHERE \"Code\" = 'LAB'"));

			var intermediate = new BxPPSDataSet.MaCCIntermediateCostDataTable();
			intermediate.Rows.Add("IC1", "Overhead");
			myBll.MaCCIntermediateCostUpdate(mySession, intermediate, null);
			// QueryAll returns untyped rows, so the codes are read through the indexer. Only IC1
			// is expected.
			Assert.Equal(new[] { "IC1" }, myBll.MaCCIntermediateCostQueryAll(mySession).Cast<System.Data.DataRow>().Select(r => (string)r["Code"]).ToArray());
		}

		#endregion

		#region L51 MaCC cost schemas

		[Fact]
		public void L51_CostSchemaIsSavedWithItsLinesAndFoundThroughTheItemGroup()
		{
			var lines = new BxPPSDataObjectSet.MaCCCostSchemaLineObjectList();
			lines.Add(new BxPPSDataObjectSet.MaCCCostSchemaLineObjectRow { LineNo = 1, Formula = "10" });
			lines.Add(new BxPPSDataObjectSet.MaCCCostSchemaLineObjectRow { LineNo = 2, Formula = "[1] * 2" });
			var schemas = new BxPPSDataObjectSet.MaCCCostSchemaObjectList();
			schemas.Add(new BxPPSDataObjectSet.MaCCCostSchemaObjectRow { Code = "CS1", Name = "Standard", Lines = lines });
			myBll.MaCCCostSchemaUpdate(mySession, schemas);
			BxPPSDataObjectSet.MaCCCostSchemaObjectRow read = myBll.MaCCCostSchemaGetByCode(mySession, "CS1");
			Assert.Equal(new[] { "10", "[1] * 2" }, read.Lines.Cast<BxPPSDataObjectSet.MaCCCostSchemaLineObjectRow>().OrderBy(l => l.LineNo).Select(l => l.Formula).ToArray());
			string error;
			// The out parameter stays null when a default schema is found. For an unknown item,
			// the method returns null and fills the out parameter with a message.
			Assert.Equal("CS1", myBll.MaCCCostSchemaGetDefaultForItem(mySession, "CI", out error));
			Assert.Null(error);
			Assert.Null(myBll.MaCCCostSchemaGetDefaultForItem(mySession, "NOITEM", out error));
			Assert.NotNull(error);
		}

		#endregion

		#region L52 MaCC price schemas

		[Fact]
		public void L52_PriceSchemaIsSavedWithItsLinesAndReadByCode()
		{
			var lines = new BxPPSDataObjectSet.MaCCPriceSchemaLineObjectList();
			lines.Add(new BxPPSDataObjectSet.MaCCPriceSchemaLineObjectRow { LineNo = 1, Formula = "10 * 1.2", PriceList = 1 });
			var schemas = new BxPPSDataObjectSet.MaCCPriceSchemaObjectList();
			schemas.Add(new BxPPSDataObjectSet.MaCCPriceSchemaObjectRow { Code = "PS1", Name = "Margin", Lines = lines });
			myBll.MaCCPriceSchemaUpdate(mySession, schemas);
			BxPPSDataObjectSet.MaCCPriceSchemaObjectRow read = myBll.MaCCPriceSchemaGetByCode(mySession, "PS1");
			Assert.Equal("Margin", read.Name);
			Assert.Equal(new object[] { "10 * 1.2", 1 }, read.Lines.Cast<BxPPSDataObjectSet.MaCCPriceSchemaLineObjectRow>().Select(l => new object[] { l.Formula, l.PriceList }).Single());
		}

		#endregion

		#region L53 Cost calculation

		/// <summary>An issue of the quantity of the item from warehouse 01 for the first line of the order.</summary>
		internal static BxPPSDataSet.IssueForProductionLineRequestDataTable IssueLine(string item, decimal quantity, int docEntry, bool pmx)
		{
			BxPPSDataSet.IssueForProductionLineRequestDataTable lines = new BxPPSDataSet.IssueForProductionLineRequestDataTable();
			BxPPSDataSet.IssueForProductionLineRequestRow line = lines.NewIssueForProductionLineRequestRow();
			// The code is "I" followed by the order's DocEntry, for example "I3" for order 3.
			line.Code = "I" + docEntry;
			line.ItemCodeTrans = item;
			line.QuantityTrans = quantity;
			line.WarehouseCodeTrans = "01";
			line.ProductionOrderDocEntryTrans = docEntry;
			line.ProductionOrderDocLineTrans = 0;
			// The flag chooses the PMX path. The PMX test class reuses this helper, which is why
			// it is internal static.
			line.IsPmxTransactionTrans = pmx;
			lines.AddIssueForProductionLineRequestRow(line);
			return lines;
		}

		[Fact]
		public void L53_ProductTreeIsCalculatedWithItsCostSchema()
		{
			// The last argument is true here. The later calculator built with false is the one
			// described as working without details.
			TorveRex.MaCC.MaCCCalculator calculator = myBll.MaCCNewCalculator(mySession, BxPPS_BLL.BxPPS_BLLModulesManager.Get(mySession).GetUnitConversionModule(), false, true);
			string error;
			// The error text is passed as the assertion message, so a failed add shows its reason.
			Assert.True(calculator.AddProductTree(myBll.ProductTreeGetByProductCode(mySession, "CP"), "PS0", "CS0", out error), error);
			// CalculatedObjects is read only after CalculateAll has run.
			calculator.CalculateAll();
			var calculated = calculator.CalculatedObjects.Cast<BxPPSDataObjectSet.MaCCCalculatedObjectObjectRow>().Single(o => o.ItemCodeTrans == "CP");
			Assert.True(calculated.IsReadyTrans);
			Assert.Null(calculated.ErrorTrans);
			Assert.Equal(0, calculator.ErrorCount);
			Assert.Contains(calculated.Lines.Cast<BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow>(), l => l.CostSchemaLines.Cast<BxPPSDataObjectSet.MaCCCalculatedCostSchemaLineObjectRow>().Any(c => c.ResultTrans == 7));
			// the actual calculation of order 3 costs its material line at what the program's issue took: 2 CM at 6
			myBll.IssueForProduction(mySession, IssueLine("CM", 2, 3, false), null, null, 3, new DateTime(2026, 3, 5), null, "R3", "issue", "memo", true, out error, "01");
			Assert.Null(error);
			calculator = myBll.MaCCNewCalculator(mySession, BxPPS_BLL.BxPPS_BLLModulesManager.Get(mySession).GetUnitConversionModule(), false, true);
			// The calculation type is set on the calculator and also passed to AddProductionOrder.
			calculator.CalculationType = BxPPSDataSet.VVProductionOrderCalculationTypeEnum.Actual;
			Assert.True(calculator.AddProductionOrder(myBll.ProdOrderGetByDocEntry(mySession, 3), "PS0", "CS0", BxPPSDataSet.VVProductionOrderCalculationTypeEnum.Actual, true, out error), error);
			BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow material = calculator.CalculatedObjects.Cast<BxPPSDataObjectSet.MaCCCalculatedObjectObjectRow>().Single(o => o.ProductionOrderTrans == 33)
				.Lines.Cast<BxPPSDataObjectSet.MaCCCalculatedObjectLineObjectRow>().Single(l => l.ItemCodeTrans == "CM");
			// The "0.##" format drops trailing zeros, so a quantity of 2.000 and a price of 6.00
			// compare as "2:6".
			Assert.Equal("2:6", material.QuantityTrans.ToString("0.##") + ":" + material.PriceTrans.ToString("0.##"));
			// the planned calculation of order 5, which has no base quantity, costs its operation's fixed amount without an error
			calculator = myBll.MaCCNewCalculator(mySession, BxPPS_BLL.BxPPS_BLLModulesManager.Get(mySession).GetUnitConversionModule(), false, true);
			calculator.CalculationType = BxPPSDataSet.VVProductionOrderCalculationTypeEnum.Planned;
			Assert.True(calculator.AddProductionOrder(myBll.ProdOrderGetByDocEntry(mySession, 5), "PS0", "CS0", BxPPSDataSet.VVProductionOrderCalculationTypeEnum.Planned, true, out error), error);
			calculator.CalculateAll();
			Assert.Null(calculator.CalculatedObjects.Cast<BxPPSDataObjectSet.MaCCCalculatedObjectObjectRow>().Single().ErrorTrans);
			// without details, a tree whose price cannot be converted is calculated with its error
			calculator = myBll.MaCCNewCalculator(mySession, BxPPS_BLL.BxPPS_BLLModulesManager.Get(mySession).GetUnitConversionModule(), false, false);
			// The add itself succeeds even though the price of CU cannot be converted. The failure
			// shows up only after CalculateAll, as ErrorCount 1 and an error on the calculated
			// object.
			Assert.True(calculator.AddProductTree(myBll.ProductTreeGetByProductCode(mySession, "CU"), "PS0", "CS0", out error), error);
			calculator.CalculateAll();
			Assert.Equal(1, calculator.ErrorCount);
			Assert.NotNull(calculator.CalculatedObjects.Cast<BxPPSDataObjectSet.MaCCCalculatedObjectObjectRow>().Single().ErrorTrans);
		}

		#endregion

		#region L56 Expressions

		[Fact]
		public void L56_FormulaIsBuiltFromEarlierLinesAndEvaluatedInMemoryOrByTheDatabase()
		{
			var lines = new BxPPSDataObjectSet.MaCCCostSchemaLineObjectList();
			lines.Add(new BxPPSDataObjectSet.MaCCCostSchemaLineObjectRow { LineNo = 1, Formula = "4" });
			lines.Add(new BxPPSDataObjectSet.MaCCCostSchemaLineObjectRow { LineNo = 2, Formula = "([1] + 50)%" });
			var calculator = new TorveRex.MaCC.MaCCCostSchemaCalculator(myBll, mySession, new BxPPSDataObjectSet.MaCCCostSchemaObjectRow { Code = "X", Lines = lines });
			string error;
			// The expression built for the line index 1 must evaluate to 0.5.
			Assert.Equal(0.5m, myBll.MaCCCalculateExpression(mySession, calculator.BuildExpression(1, null), out error));
			Assert.Equal(5m, myBll.MaCCCalculateExpression(mySession, "2+3", out error));
			Assert.Null(error);
			// Malformed syntax does not throw. The out parameter carries the error message
			// instead.
			myBll.MaCCCalculateExpression(mySession, "2 +* 3", out error);
			Assert.NotNull(error);
			// An unbalanced parenthesis fails the check, which returns false.
			Assert.False(myBll.MaCCCheckExpression(mySession, "(1", out error));
		}

		#endregion

		#region L60 Importer utilities

		[Fact]
		public void L60_RecordsAreCountedAcrossQuotedLineBreaksAndIssueMethodsMapped()
		{
			// The expected value 3 is a record count of the semicolon-separated file.
			Assert.Equal(3, ImporterUtility.sizeOfCsvFileInLines(Path.Combine(CompanyDatabase.Root, "tests", "data", "LibraryJobs3Records.csv"), ";"));
			// Empty strings and null both count as empty cells. One cell with text, as in the next
			// line, makes the line non-empty.
			Assert.True(ImporterUtility.IsEmptyLine(new[] { "", null, "" }));
			Assert.False(ImporterUtility.IsEmptyLine(new[] { "", "I" }));
			// The module's Backflush value maps to the DI API's im_Backflush.
			Assert.Equal(SAPbobsCOM.BoIssueMethod.im_Backflush, ImporterUtility.GetBobsCOMIssueMethod(BxPPSDataSet.VVIssueMethodEnum.Backflush));
		}

		#endregion

		#region L65 UI icon paths & document prefixes

		[Fact]
		public void L65_IconPathsLieInTheImageFolderAndPrefixesMarkTheDocuments()
		{
			// The property must equal the image-folder path derived from the icon constant, and
			// that path must end in the bitmap's file name.
			Assert.Equal(BxDALforSBODIAPI.BxUtility.PathGetRelativeBxImagePath(myBll.PICPATH_OperationIcon), myBll.OperationIconPath);
			Assert.EndsWith("resoper.bmp", myBll.OperationIconPath);
			Assert.Equal("BXP", myBll.BXPREFIX_BXP);
		}

		#endregion
	}

	/// <summary>The PMX interface on: a database of its own, because the module reads the PMX switch once.</summary>
	public class LibraryJobs3PmxDatabase : LibraryJobs3Database
	{
		/// <summary>
		/// Only the data file differs from the base fixture. A class fixture of its own gives the
		/// PMX tests a separate database.
		/// </summary>
		public LibraryJobs3PmxDatabase() : base("LibraryJobs3PmxTests.sql") { }
	}

	public class LibraryJobs3PmxTests : IClassFixture<LibraryJobs3PmxDatabase>
	{
		private LibraryJobs3PmxDatabase myDb;

		public LibraryJobs3PmxTests(LibraryJobs3PmxDatabase db)
		{
			myDb = db;
		}

		#region L43 PMX WMS integration

		[Fact]
		public void L43_SSCCsAreGeneratedAndTheOrderDataAndComponentsToConsumeRead()
		{
			BxPPSBLLModule bll = myDb.Bll;
			Assert.True(bll.PMXInterfaceEnabled);
			// The generated SSCC comes back as a pair of a positive key and an 18-character code,
			// 18 digits being the SSCC length in GS1. Validating that code returns the same pair.
			KeyValuePair<int, string> sscc = bll.PMX_GenerateSSCC(myDb.Session);
			Assert.True(sscc.Key > 0);
			Assert.Equal(18, sscc.Value.Length);
			Assert.Equal(sscc, bll.PMX_ValidateExistingSSCC(myDb.Session, sscc.Value));
			// The PMX data of order 3; only its first row is checked.
			BxPPSDataSet.PMXProductionOrderExtensionRow pmx = bll.PMX_GetProductionOrderPmxDatas(myDb.Session, 3)[0];
			Assert.Equal(new[] { "LINE1", "B-7", "IN1", "OUT1" }, new[] { pmx.ProductionLineCodeTrans, pmx.BatchTrans, pmx.InputLocationCodeTrans, pmx.OutputLocationCodeTrans });
			// The components query takes an open transaction and not the session.
			using (BxADONETTransaction tx = new BxADONETTransaction(myDb.Session, true))
			{
				BxPPSDataSet.PMXProductionComponentsLineRow component = bll.PMX_GetProductionComponentsToConsume(tx, 3, 0).Single();
				Assert.Equal(new object[] { "M1", "LOT1", 7, 12m }, new object[] { component.ItemCodeTrans, component.BatchTrans, component.LUIDTrans, component.QuantityTrans });
			}
		}

		#endregion

		#region L33 Issue for production with PMX

		[Fact]
		public void L33_IssueTakenFromTwoLogisticUnitsListsThemOnItsLine()
		{
			string error;
			// This issues 7 of M2 for order 4 through the PMX path, returning the new document's
			// DocEntry.
			int docEntry = myDb.Bll.IssueForProduction(myDb.Session, LibraryJobs3Tests.IssueLine("M2", 7, 4, true), null, null, 4, new DateTime(2026, 3, 5), null, "R4", "issue", "memo", true, out error, "01");
			// CONCAT_WS joins the four PMX fields with ";", and each field lists one value per
			// logistic unit separated by "|": the quantities 5 and 2 add up to the 7 issued, taken
			// from the units 31 and 32.
			Assert.Equal("5.000000|2.000000;31|32;20260601|20260701;000000000000000017|000000000000000024", myDb.Text("SELECT CONCAT_WS(';', \"U_PMX_QUAN\", \"U_PMX_LUID\", \"U_PMX_BBDT\", \"U_PMX_SSCC\") FROM \"IGE1\" WHERE \"DocEntry\" = " + docEntry));
		}

		#endregion
	}
}
