// Tests of the library jobs L54-L64 (price calculation, calculation results, CSV imports, FlexProd planning) through
// the production-planning module as other programs call it.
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
			Session = new BxDBConnectionParams("127.0.0.1:" + Port, Name, "manager", "", "3", User, Password, false);
			Session.DbServerType = BxDBConnectionParams.DbServerTypeEnum.HANAODBC;
			BxADONETTransaction.AuditSequenceServiceInitialize(Session);
			BxPPS_DAL.BxPPS_DALModulesManager.Get(Session).InitializeSequenceService();
			Bll = BxPPS_BLL.BxPPS_BLLModulesManager.Get(Session).GetBLLModule();
		}

		public string Text(string sql)
		{
			return Convert.ToString(Scalar(sql));
		}

		/// <summary>A cost and price calculator as the program builds one (the currency converter takes the DI connection opened before).</summary>
		public MaCCCalculator Calculator(bool forPrices)
		{
			using (Bll.StartSBODITransaction(true)) { }
			return Bll.MaCCNewCalculator(Session, BxPPS_BLL.BxPPS_BLLModulesManager.Get(Session).GetUnitConversionModule(), forPrices, true);
		}

		/// <summary>Import parameters for a file of tests/data, as the importer dialogs fill them (";" delimited, "#" comments).</summary>
		public ImporterParameters ImportParameters(string dataFile, bool isOverride)
		{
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
			Assert.True(calculator.AddProductTree(myBll.ProductTreeGetByProductCode(mySession, "CP"), "PS1", "CS0", out error), error);
			calculator.CalculateAll();
			Assert.Equal(0, calculator.ErrorCount);
			BxPPSDataObjectSet.MaCCCalculatedPriceObjectList prices = calculator.GetCalculatedPrices();
			// list 1: 25.04 up to whole units; list 2 (derived, 0.9 of list 1): 22.536 down to tenths
			Assert.Equal(new object[] { 1, 26m, 50m, true, 2, 22.5m, 45m, true }, prices.OrderBy(p => p.PriceListTrans)
				.SelectMany(p => new object[] { p.PriceListTrans, p.NewPriceTrans, p.OldPriceTrans, p.UpdateItTrans }).ToArray());
			var table = new BxPPSDataSet.MaCCCalculatedPriceDataTable();
			prices.SaveToDataTableWithAllProperties(table);
			Assert.True(myBll.MaCCPriceListUpdate(mySession, table, false));
			Assert.Equal("1:26.00,2:22.50", myDb.Text("SELECT GROUP_CONCAT(\"PriceList\", ':', ROUND(\"Price\", 2) ORDER BY \"PriceList\") FROM \"ITM1\" WHERE \"ItemCode\" = 'CP'"));

			// a schema line on a derived list is refused
			var lines = new BxPPSDataObjectSet.MaCCPriceSchemaLineObjectList();
			lines.Add(new BxPPSDataObjectSet.MaCCPriceSchemaLineObjectRow { LineNo = 1, Formula = "1", PriceList = 2 });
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
			var stored = new BxPPSCalculationSet(mySession, calculator, calculator.CalculatedObjects, myBll.MaCCIntermediateCostQueryAsValidValues(mySession, true), calculator.PriceListVV);
			string code = stored.CalculationResults.Single(r => r.ItemCode == "CP").Code;

			var reloaded = new BxPPSCalculationSet(mySession, code);
			Assert.Equal("Calc product", reloaded.CalculationResults.Single().ItemNameTrans);
			Assert.Equal(new object[] { "Base", 25.04m, "Reseller", 22.536m }, reloaded.CalculationResultLines.OrderBy(l => l.LineNo).SelectMany(l => new object[] { l.PriceList, l.ResultPerUnit }).ToArray());
			Assert.Equal(stored.CalculationResultStructures.Count, reloaded.CalculationResultStructures.Count);
			Assert.NotEmpty(reloaded.CalculationResultStructureCostSchemas);

			BxPPSDataSet.CalcResultsDataTable found = myBll.BoMCalculationResultsQuery(mySession, "CP", calculator.CalculationDate.AddDays(-1), calculator.CalculationDate.AddDays(1));
			Assert.Equal(new[] { code }, found.Select(r => r.Code).ToArray());
			myBll.CalculationResultsToDelete(mySession, found);
			Assert.Equal("0|0", myDb.Text("SELECT CONCAT((SELECT COUNT(*) FROM \"@BXPCALCRESULTS\"), '|', (SELECT COUNT(*) FROM \"@BXPCALCRESSTRUCTURE\"))"));
		}

		#endregion
	}
}
