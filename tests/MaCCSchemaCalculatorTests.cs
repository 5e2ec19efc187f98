// Tests of the formula check of the cost and price schemas (MaCCSchemaCalculator.CheckAllFormulas) that saving a schema runs.
using BxDALInterfaces;
using BxPPSDataSets;
using TorveRex;
using Xunit;
using static BxPPSDataSets.DataObjects.BxPPSDataObjectSet;

namespace Tests
{
	/// <summary>
	/// Uses the shared CompanyDatabase fixture directly, with no rows loaded from a script; the
	/// constructor adds the rows it needs.
	/// </summary>
	public class MaCCSchemaCalculatorTests : IClassFixture<CompanyDatabase>
	{
		private BxDBConnectionParams mySession;
		private BxPPSBLLModule myBll;

		public MaCCSchemaCalculatorTests(CompanyDatabase db)
		{
			// xUnit runs the constructor before every test, so INSERT IGNORE keeps a second run
			// from failing on rows already there; the UPDATE sets price list 1's round rule each
			// time.
			db.Execute("INSERT IGNORE INTO \"@BXPMACCCOSTTYPE\" (\"Code\", \"Name\") VALUES ('CT1', 'Labour');"
				+ "INSERT IGNORE INTO \"OPLN\" (\"PriceListNo\", \"BasePriceList\", \"Factor\", \"PriceListName\") VALUES (1, 1, 1, 'Base');"
				+ "UPDATE \"OPLN\" SET \"RoundRule\" = 'U' WHERE \"PriceListNo\" = 1");
			// Builds the session by hand on the local port with the fixture's database name and
			// user.
			mySession = new BxDBConnectionParams("127.0.0.1:" + CompanyDatabase.Port, db.Name, "manager", "", "en", CompanyDatabase.User, CompanyDatabase.Password, false);
			// The module is built directly on that session, not taken from the modules manager.
			myBll = new BxPPSBLLModule(mySession);
		}

		/// <summary>A cost schema whose line i has formulas[i]; $0 is the setup time, $1 the setup amount of costType1.</summary>
		private static MaCCCostSchemaObjectRow CostSchema(string costType1, params string[] formulas)
		{
			var lines = new MaCCCostSchemaLineObjectList();
			for (int i = 0; i < formulas.Length; i++)
				lines.Add(new MaCCCostSchemaLineObjectRow { LineNo = i + 1, Formula = formulas[i], SourceField0 = BxPPSDataSet.VVMaCCSourceFieldEnum.kSetupTime,
					SourceField1 = BxPPSDataSet.VVMaCCSourceFieldEnum.kSetupAmount, CostType1 = costType1 });
			return new MaCCCostSchemaObjectRow { Code = "CS", Lines = lines };
		}

		private string Check(MaCCCostSchemaObjectRow schema)
		{
			string reason;
			// The check returns false and a reason for a bad schema; the assertion below also ties
			// a true result to a null reason.
			bool valid = myBll.MaCCCostSchemaCheckUpdate(mySession, schema, out reason);
			Assert.Equal(valid, reason == null);
			return reason;
		}

		[Fact]
		public void FormulasThatResolveAreValid()
		{
			// All three formulas resolve, so the check gives no reason.
			Assert.Null(Check(CostSchema("CT1", "10 + $0", "[1] * 2 + 5%", "[-1] + $1")));
		}

		[Fact]
		public void TheFaultOfAFormulaIsTheReason()
		{
			Assert.Equal(BxPPSLocalization.L.MaCCInvalidLineReferenceInCostSchemaFormat(2), Check(CostSchema("CT1", "1", "[2]")));
			// NOPE is not in @BXPMACCCOSTTYPE, so the reason names that cost type.
			Assert.Equal(BxPPSLocalization.L.MaCCNonExistentCostTypeReferenceInCostSchemaFormat("NOPE"), Check(CostSchema("NOPE", "$1")));
			// A formula that does not parse gives some reason; its text is not compared.
			Assert.NotNull(Check(CostSchema("CT1", "1 +* 2")));
		}

		[Fact]
		public void APriceListOnTwoLinesComesBeforeTheFormulas()
		{
			var lines = new MaCCPriceSchemaLineObjectList();
			lines.Add(new MaCCPriceSchemaLineObjectRow { LineNo = 1, Formula = "1", PriceList = 1 });
			lines.Add(new MaCCPriceSchemaLineObjectRow { LineNo = 2, Formula = "[9]", PriceList = 1 });
			string reason;
			Assert.False(myBll.MaCCPriceSchemaCheckUpdate(mySession, new MaCCPriceSchemaObjectRow { Code = "PS", Lines = lines }, out reason));
			// The reason names the list by its name, Base, and the schema by PS.
			Assert.Equal(BxPPSLocalization.L.MaCCDuplicatePriceListInCostSchemaFormat("Base", "PS"), reason);
		}
	}
}
