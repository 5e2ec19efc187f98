// Tests of the library jobs L62 and L64 (FlexProd scheduling, order and chain generation) through the production-planning
// module as other programs call it.
using System;
using System.Collections.Generic;
using System.Linq;
using BxDALInterfaces;
using BxLibCore;
using BxPPSDataSets;
using TorveRex;
using Xunit;

namespace Tests
{
	/// <summary>A company database with the rows of data/LibraryJobs6.sql and the module on it, as 001's SetDatabases builds it.</summary>
	public class LibraryJobs6Database : CompanyDatabase
	{
		public readonly BxDBConnectionParams Session;

		public LibraryJobs6Database()
		{
			Load("LibraryJobs6.sql");
			Session = OpenSession();
		}
	}

	public class LibraryJobs6Tests : IClassFixture<LibraryJobs6Database>
	{
		private LibraryJobs6Database myDb;
		private BxDBConnectionParams mySession;

		public LibraryJobs6Tests(LibraryJobs6Database db)
		{
			myDb = db;
			mySession = db.Session;
		}

		#region L62 FlexProd scheduling

		[Fact]
		public void L62_EachPortionOfTheDayIsAnOrderWithItsPreparationBeforeItsAssemblyOnTheLine()
		{
			FlexProd flexProd = BxPPS_BLL.BxPPS_BLLModulesManager.Get(mySession).GetFlexProdModule();
			var planning = new MaterialPlanningParameters();
			DateTime day = new DateTime(2026, 3, 4);
			planning.MainProducts.Add(new ProductionRequirementEntry { ItemCode = "MP", Day = day, Quantity = 2, SignificantWorkCenter = "SZAL1", OrderingSequence = 1, TeamIdentifier = "A", SetupTimeMinutes = 2 });
			SortedDictionary<DateTime, ProductionScheduleResults> result = flexProd.ScheduleDaysForMainProducts(planning);
			List<FPProductionOrder> orders = result[day].ProductionOrders;
			Assert.Equal(new[] { day }, result.Keys.ToArray());
			Assert.Equal(new object[] { -1, 6m, -2, 6m }, orders.SelectMany(o => new object[] { o.DocEntry, o.PlannedQuantity }).ToArray());
			// kneading 6 x 60 s ends where the assembly (setup + 6 x 30 s) starts: the first portion takes the entry's setup
			// (2 min), the next the tree's (60 s); the first begins at 04:00, the second follows the first on the line
			Assert.Equal(new[] { "-1 DAG 04:00-04:06", "-1 SZAL1 04:06-04:11", "-2 DAG 04:05-04:11", "-2 SZAL1 04:11-04:15" },
				orders.SelectMany(o => o.Allocations).Select(a => a.DocEntry + " " + a.WorkCenterCode + " " + a.From.ToString("HH:mm") + "-" + a.To.ToString("HH:mm")).ToArray());
		}

		#endregion

		#region L64 FlexProd order and chain generation

		[Fact]
		public void L64_PlannedDayBecomesReleasedOrdersWithTheirChainLines()
		{
			FlexProd flexProd = BxPPS_BLL.BxPPS_BLLModulesManager.Get(mySession).GetFlexProdModule();
			BxPPSBLLModule bll = BxPPS_BLL.BxPPS_BLLModulesManager.Get(mySession).GetBLLModule();
			var planning = new MaterialPlanningParameters();
			DateTime day = new DateTime(2026, 3, 5);
			planning.MainProducts.Add(new ProductionRequirementEntry { ItemCode = "MP", Day = day, Quantity = 3, Shift = "DE", SignificantWorkCenter = "SZAL1", OrderingSequence = 1, TeamIdentifier = "A" });
			ProductionMaterialPlanningResults planned = flexProd.PlanDays(planning, "SP1", 8, 8, false);
			var items = new BxDictionary<string, BxPPSDataSet.ItemsRow>();
			foreach (string code in new[] { "MP", "MC", "M1" })
				items.Add(code, bll.ItemsGetByItemCode(mySession, code));
			var errors = new List<Exception>();
			var allocated = new List<int>();
			var delegates = new FlexProd.FPDailyPlanContainerForDelegates(t => { }, () => { }, allocated.Add, t => { }, t => { }, t => { }, e => true);
			int count = 0;
			flexProd.GenerateProductionOrdersAndChains(ref count, items, day, planned, delegates, errors);
			Assert.Empty(errors);
			Assert.Equal(2, count);
			Assert.Equal(2, allocated.Count);
			// both orders released for the plan day; the main product's carries the chain ID of its product, day and line
			Assert.Equal("MC:6.00:R:2026-03-05,MP:3.00:R:2026-03-05:MP-20260305-1-SZAL1", Convert.ToString(myDb.Scalar("SELECT GROUP_CONCAT(CONCAT_WS(':', \"ItemCode\", ROUND(\"PlannedQty\", 2), \"Status\", DATE(\"U_XXPlDay\"), \"U_XXChnID\") ORDER BY \"ItemCode\") FROM \"OWOR\"")));
			// one chain line per order, to the main product of the line and shift, pointing at its order
			Assert.Equal("MC:MP:SZAL1:DE:6.00:2026-03-05:1,MP:MP:SZAL1:DE:3.00:2026-03-05:1", Convert.ToString(myDb.Scalar("SELECT GROUP_CONCAT(CONCAT_WS(':', \"U_BXPProductionOrderItemCode\", \"U_BXPChainToItemCode\", \"U_BXPAssemblyWorkCenter\", \"U_BXPChainToShift\", ROUND(\"U_BXPPlannedQuantityInConsUoM\", 2), DATE(\"U_BXPPlanDay\"), \"U_BXPProductionOrderDocEntry\" = (SELECT \"DocEntry\" FROM \"OWOR\" o WHERE o.\"ItemCode\" = \"U_BXPProductionOrderItemCode\")) ORDER BY \"U_BXPProductionOrderItemCode\") FROM \"@BXPPRODUCTIONORDERCHAINLINES\"")));
		}

		#endregion
	}
}
