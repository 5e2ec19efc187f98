// Tests of the FlexProd planning model: the orderings of its comparers, the order-group and operation-time calculations, rounding.
using System;
using System.Collections.Generic;
using System.Linq;
using BxLibCore;
using BxPPSDataSets;
using TorveRex;
using Xunit;

namespace Tests
{
	public class FlexProdModelTests
	{
		/// <summary>
		/// Fixed day that every helper and test builds its times from; allocation hours are offsets
		/// from its midnight.
		/// </summary>
		private static readonly DateTime Day = new DateTime(2024, 3, 4);

		/// <summary>
		/// Allocated day and plan day are set equal, so the comparers only see a difference in day
		/// or item code.
		/// </summary>
		private static FPProducedPart Part(string itemCode, DateTime allocatedDay)
		{
			return new FPProducedPart { ItemCode = itemCode, AllocatedDay = allocatedDay, PlanDay = allocatedDay };
		}

		/// <summary>
		/// Every order gets product "P" on assembly line SZAL1 and the fixed plan day; the
		/// allocations are copied into a new list.
		/// </summary>
		private static FPProductionOrder Order(int docEntry, int sequence, decimal portions, params FPAllocation[] allocations)
		{
			return new FPProductionOrder { DocEntry = docEntry, OrderingSequence = sequence, ProductCode = "P", AssemblyLineCode = "SZAL1", PlanDay = Day, QuantityInPortions = portions, Allocations = allocations.ToList() };
		}

		/// <summary>
		/// The hours are offsets from the fixed day's midnight, so (5, 6) spans 05:00 to 06:00.
		/// </summary>
		private static FPAllocation Alloc(string workCenter, int fromHour, int toHour)
		{
			return new FPAllocation { WorkCenterCode = workCenter, From = Day.AddHours(fromHour), To = Day.AddHours(toHour) };
		}

		[Fact]
		public void PartsSortByAllocatedDayThenItemThenCreation()
		{
			// The next-day part holds the smallest code "A" yet must sort last, so the day
			// outranks the item code; a1 and a2 are created in that order and must keep it.
			FPProducedPart late = Part("A", Day.AddDays(1)), b = Part("b", Day), a1 = Part("A", Day), a2 = Part("a", Day);
			var pairs = new BxSortedDictionary<FPProducedPart, FPProducedPart>(new FPProducedPart.FPProducedPartComparerForAllocatedDay());
			// A null parent pairs each part with its own Parent, as the next test checks.
			FPProducedPart.AddResultPairsFromPartList(pairs, null, new FPProducedItemPartsList { late, b, a1, a2 });
			Assert.Equal(new[] { a1, a2, b, late }, pairs.Keys.ToArray());
		}

		[Fact]
		public void ResultPairsTakeTheGivenParentOrTheOwnOne()
		{
			FPProducedPart parent = Part("P", Day), other = Part("O", Day), child = Part("C", Day);
			child.Parent = parent;
			var pairs = new BxSortedDictionary<FPProducedPart, FPProducedPart>(new FPProducedPart.FPProducedPartComparerForAllocatedDay());
			FPProducedPart.AddResultPairsFromPartList(pairs, null, new FPProducedItemPartsList { child });
			Assert.Same(parent, pairs[child]);
			// A second add of the same key with an explicit parent leaves that parent as the value
			// instead of the child's own.
			FPProducedPart.AddResultPairsFromPartList(pairs, other, new FPProducedItemPartsList { child });
			Assert.Same(other, pairs[child]);
		}

		[Fact]
		public void ProductionOrdersSortBySequenceThenCreationOrder()
		{
			// The two sequence-1 orders must come out as -2 before -3, the reverse of their list
			// positions, so the tie is settled by DocEntry; sequence 999 sorts last.
			List<FPProductionOrder> orders = new List<FPProductionOrder> { Order(-3, 1, 1), Order(-1, 2, 1), Order(-2, 1, 1), Order(-4, 999, 1) };
			orders.Sort(new FPPRoductionOrderComparer());
			Assert.Equal(new[] { -2, -3, -1, -4 }, orders.Select(o => o.DocEntry).ToArray());
		}

		[Fact]
		public void CookingsSortByAllocatedDayThenLongestJobFirst()
		{
			// The number is the job length the comparer ranks by: on the same day 900 goes before
			// 100, while the earlier day wins over both despite its 10.
			var shortToday = new FPProducedItemBoMProperties(Part("S", Day), 100, Day, Day, false);
			var longToday = new FPProducedItemBoMProperties(Part("L", Day), 900, Day, Day, false);
			var yesterday = new FPProducedItemBoMProperties(Part("Y", Day.AddDays(-1)), 10, Day, Day, false);
			List<FPProducedItemBoMProperties> list = new List<FPProducedItemBoMProperties> { shortToday, longToday, yesterday };
			list.Sort(new FPProducedItemBoMPropertiesComparer());
			Assert.Equal(new[] { yesterday, longToday, shortToday }, list);
		}

		[Fact]
		public void ItemsSortByDependencyIndexUnknownLast()
		{
			// Codes in the map sort by their index; "AAA" and "ZZZ" are absent and go after them,
			// alphabetically among themselves.
			var order = new BxSortedDictionary<string, int> { { "MAIN", 0 }, { "DOUGH", 1 } };
			List<string> codes = new List<string> { "ZZZ", "DOUGH", "AAA", "MAIN" };
			codes.Sort(new ProductionItemComparer(order));
			Assert.Equal(new[] { "MAIN", "DOUGH", "AAA", "ZZZ" }, codes);
		}

		[Fact]
		public void RequirementKeysSortByDayWorkCenterMainProductConsignation()
		{
			// The key's own ordering is used; the expected values 4, 3, 12, 1 put the earlier day
			// first, then the null work center before SZAL1, then consignation 1 before 2.
			var keys = new BxSortedDictionary<IterItemReqsKey, decimal>();
			keys.Add(new IterItemReqsKey(Day, "SZAL1", "M", 2), 1);
			keys.Add(new IterItemReqsKey(Day, "SZAL1", "M", 1), 2);
			keys.Add(new IterItemReqsKey(Day, null, null, 1), 3);
			keys.Add(new IterItemReqsKey(Day.AddDays(-1), "SZAL2", "M", 1), 4);
			// A newly built key equal to an existing one finds that entry, so its value becomes 2
			// + 10 = 12.
			keys[new IterItemReqsKey(Day, "SZAL1", "M", 1)] += 10;
			Assert.Equal(new decimal[] { 4, 3, 12, 1 }, keys.Values.ToArray());
		}

		[Fact]
		public void OrderGroupCountsPortionsTimesAndShiftAllocations()
		{
			FPProductionOrderGroup grp = new FPProductionOrderGroup();
			// The DAG allocation of order 1 doesn't count for SZAL1; SZAL1 spans from the earliest
			// start (5) to the latest finish (16) across all three orders.
			grp.AddProductionOrder(Order(1, 5, 1, Alloc("DAG", 4, 5), Alloc("SZAL1", 5, 6)));
			grp.AddProductionOrder(Order(2, 5, 1, Alloc("SZAL1", 13, 14)));
			grp.AddProductionOrder(Order(3, 5, 1, Alloc("SZAL1", 14, 16)));
			Assert.Equal("SZAL1", grp.AssemblyLineCode);
			Assert.Equal(3M, grp.TotalQuantity);
			Assert.Equal(Day.AddHours(5), grp.GetStartTimeForWorkCenter("SZAL1"));
			Assert.Equal(Day.AddHours(16), grp.GetFinishTimeForWorkCenter("SZAL1"));
			// A work center with no allocations gives DateTime.MinValue, not an exception.
			Assert.Equal(DateTime.MinValue, grp.GetStartTimeForWorkCenter("CSOM"));
			// Only order 2's 13-14 allocation contains 13:30 itself; the flag raises the count at
			// that time from 1 to 2.
			Assert.Equal(2, grp.GetNumberOfAllocationsForWorkCenterAndTime("SZAL1", new BxTime(13, 30), true));
			Assert.Equal(1, grp.GetNumberOfAllocationsForWorkCenterAndTime("SZAL1", new BxTime(13, 30), false));
		}

		[Fact]
		public void OperationTimeIsBeforeSetupJobPerUnitTeardownAfter()
		{
			FPProductionOrderLine line = new FPProductionOrderLine { BeforeTimeSeconds = 10, SetupTimeSeconds = 900, JobTimeSeconds = 60, ProdOrderQuantity = 24, TeardownTimeSeconds = 30, AfterTimeSeconds = 20 };
			// 10 before + 900 setup + 60 × 24 job + 30 teardown + 20 after = 2400 seconds.
			Assert.Equal(2400d, line.TotalJobSecondsWithBeforeAfter);
		}

		[Fact]
		public void PlanningResultsGroupPartsOfAnItemGroupByDayAndItem()
		{
			FPProducedItem main = new FPProducedItem { ItemCode = "M", ItemGroup = FPItemGroups.TheMainProductItemGroup };
			FPProducedItem dough = new FPProducedItem { ItemCode = "D", ItemGroup = FPItemGroups.TheComponentItemGroup };
			// Two main-product parts fall on the fixed day and one on the next; the dough part is
			// in another item group and must not appear.
			main.Parts.AddRange(new[] { Part("M", Day), Part("M", Day.AddDays(1)), Part("M", Day) });
			dough.Parts.Add(Part("D", Day));
			ProductionMaterialPlanningResults res = new ProductionMaterialPlanningResults { ProdData = new BxSortedDictionary<string, FPProducedItem> { { "M", main }, { "D", dough } } };
			// The result maps allocated day to item code to parts, with days in ascending order.
			var byDay = res.GetProdPartsByAllocDateAndItemCodeForItemGroup(FPItemGroups.TheMainProductItemGroup);
			Assert.Equal(new[] { Day, Day.AddDays(1) }, byDay.Keys.ToArray());
			Assert.Equal(new[] { "M" }, byDay[Day].Keys.ToArray());
			Assert.Equal(2, byDay[Day]["M"].Count);
		}

		[Fact]
		public void RoundKeepsThreeDecimalsHalfAwayFromZero()
		{
			// The fourth decimal 5 rounds up to 2.346 and mirrors to -2.346 for the negative;
			// 2.34549 stays at 2.345 because 0.00049 is under half a unit.
			Assert.Equal(2.346M, FlexProd.Round(2.3455M));
			Assert.Equal(-2.346M, FlexProd.Round(-2.3455M));
			Assert.Equal(2.345M, FlexProd.Round(2.34549M));
		}
	}
}
