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

			// today's orders as the generation makes them, scheduled from the database at 11:00 and now: 13 pieces are the
			// base order MC and three orders of MP (6, 6, 1); the scheduler joins MC into the MP order it is chained to
			DateTime today = flexProd.GetCurrentServerTime().Date;
			Assert.Equal(4, GenerateOrders(today, 13));
			ProductionScheduleResults at11 = flexProd.ScheduleForTime(today.AddHours(11));
			ProductionScheduleResults now = flexProd.Schedule_Realtime();
			// each kneading (60 s a piece) ends where the assembly on the line starts (30 s a piece after the tree's 60 s
			// setup, but the first order's, which takes the plan's none); the first kneading starts at the time of day
			Assert.Equal("MP DAG 11:00:00-11:06:00,MP SZAL1 11:06:00-11:09:00,MP DAG 11:03:00-11:09:00,MP SZAL1 11:09:00-11:13:00,MP DAG 11:12:00-11:13:00,MP SZAL1 11:13:00-11:14:30",
				Times(at11, today));
			Assert.Equal(Times(at11, today.AddHours(11)), Times(now, now.ServerTime));
			// the line's break of the day, from its opening to its closing row
			Assert.Equal(new[] { "SZAL1 10:00-10:15" }, at11.AssemblyLineBreakes.Select(b => b.AssemblyLineCode + " " + b.From.ToString("HH:mm") + "-" + b.To.ToString("HH:mm")).ToArray());
			// an order whose operation has no resource requirements is loaded with the others of its day, without a work center
			FPProductionOrder unassigned = flexProd.LoadProductionOrdersAndUpdate(new DateTime(2026, 3, 6), flexProd.GetDisplayConfigurationTest()).Single();
			Assert.Equal(new object[] { 60, null }, new object[] { unassigned.DocEntry, unassigned.OperationLines.Single().PreferredWorkCenter });
			flexProd.RealTimeScheduler_UpdateHeartbeat();
			Assert.Equal(now.ServerTime.ToString("yyyyMMdd"), myDb.Scalar("SELECT \"U_BXPValue\" FROM \"@BXPCONFIGURATION\" WHERE \"Code\" = 'OBNETEC010'"));
		}

		/// <summary>Product, work center, start and end of each allocation, as times after origin.</summary>
		private static string Times(ProductionScheduleResults result, DateTime origin)
		{
			return string.Join(",", result.ProductionOrders.SelectMany(o => o.Allocations.Select(a => o.ProductCode + " " + a.WorkCenterCode + " " + (a.From - origin).ToString(@"hh\:mm\:ss") + "-" + (a.To - origin).ToString(@"hh\:mm\:ss"))));
		}

		#endregion

		#region L64 FlexProd order and chain generation

		[Fact]
		public void L64_PlannedDayBecomesReleasedOrdersWithTheirChainLines()
		{
			Assert.Equal(2, GenerateOrders(new DateTime(2026, 3, 5), 3));
			string ofDay = " DATE(\"U_XXPlDay\") = '2026-03-05'";
			// both orders released for the plan day; the main product's carries the chain ID of its product, day and line
			Assert.Equal("MC:6.00:R:2026-03-05,MP:3.00:R:2026-03-05:MP-20260305-1-SZAL1", Convert.ToString(myDb.Scalar("SELECT GROUP_CONCAT(CONCAT_WS(':', \"ItemCode\", ROUND(\"PlannedQty\", 2), \"Status\", DATE(\"U_XXPlDay\"), \"U_XXChnID\") ORDER BY \"ItemCode\") FROM \"OWOR\" WHERE" + ofDay)));
			// one chain line per order, to the main product of the line and shift, pointing at its order
			Assert.Equal("MC:MP:SZAL1:DE:6.00:2026-03-05:1,MP:MP:SZAL1:DE:3.00:2026-03-05:1", Convert.ToString(myDb.Scalar("SELECT GROUP_CONCAT(CONCAT_WS(':', \"U_BXPProductionOrderItemCode\", \"U_BXPChainToItemCode\", \"U_BXPAssemblyWorkCenter\", \"U_BXPChainToShift\", ROUND(\"U_BXPPlannedQuantityInConsUoM\", 2), DATE(\"U_BXPPlanDay\"), \"U_BXPProductionOrderDocEntry\" = (SELECT \"DocEntry\" FROM \"OWOR\" o WHERE o.\"ItemCode\" = \"U_BXPProductionOrderItemCode\" AND" + ofDay + ")) ORDER BY \"U_BXPProductionOrderItemCode\") FROM \"@BXPPRODUCTIONORDERCHAINLINES\" WHERE DATE(\"U_BXPPlanDay\") = '2026-03-05'")));
			// each order has its product's BoM lines, the quantity per product times the order's; the operation lines have
			// their operations with the BoM's times and requirements, the assembly on the order's line
			Assert.Equal("MC:M1:6.00:M:40,MP:MDAG:3.00:M:2,MP:MSZAL:1.50:M:2,MP:MC:6.00:M:40", Convert.ToString(myDb.Scalar("SELECT GROUP_CONCAT(CONCAT_WS(':', o.\"ItemCode\", l.\"ItemCode\", ROUND(l.\"PlannedQty\", 2), l.\"ProductionOrderIssueType\", l.\"U_BXPRowTy\") ORDER BY o.\"ItemCode\", l.\"LineNum\")"
				+ " FROM \"OWOR\" o JOIN \"WOR1\" l ON l.\"DocEntry\" = o.\"DocEntry\" WHERE" + ofDay)));
			Assert.Equal("MDAG:3.00:600:10:33:FDG,MSZAL:3.00:30:1:33:FSZ:SZAL1", Convert.ToString(myDb.Scalar("SELECT GROUP_CONCAT(CONCAT_WS(':', p.\"U_BXPOperationCode\", ROUND(p.\"U_BXPPlannedQuantity\", 2), ROUND(p.\"U_BXPJobTimeInSeconds\"), ROUND(p.\"U_BXPTimeBase\"),"
				+ " r.\"U_BXPResourceType\", r.\"U_BXPFeature\", r.\"U_BXPPreferredWorkCenter\") ORDER BY l.\"LineNum\") FROM \"OWOR\" o JOIN \"WOR1\" l ON l.\"DocEntry\" = o.\"DocEntry\""
				+ " JOIN \"@BXPPRODUCTIONORDEROPERATION\" p ON p.\"Code\" = l.\"U_BXPBxID\" AND p.\"U_BXPProductionOrderDocEntry\" = o.\"DocEntry\""
				+ " JOIN \"@BXPPRODUCTIONORDEROPERATIONRESOURCEREQUIREMENTS\" r ON r.\"U_BXPProductionOrderOperationID\" = p.\"Code\" WHERE" + ofDay)));
		}

		/// <summary>Plans the main product MP (quantity on line SZAL1, shift DE) for the day and generates its orders; their count.</summary>
		private int GenerateOrders(DateTime day, decimal quantity)
		{
			FlexProd flexProd = BxPPS_BLL.BxPPS_BLLModulesManager.Get(mySession).GetFlexProdModule();
			BxPPSBLLModule bll = BxPPS_BLL.BxPPS_BLLModulesManager.Get(mySession).GetBLLModule();
			var planning = new MaterialPlanningParameters();
			planning.MainProducts.Add(new ProductionRequirementEntry { ItemCode = "MP", Day = day, Quantity = quantity, Shift = "DE", SignificantWorkCenter = "SZAL1", OrderingSequence = 1, TeamIdentifier = "A" });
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
			Assert.Equal(count, allocated.Count);
			return count;
		}

		#endregion
	}
}
