// The FlexProd planning model: landscape, production orders and allocations, planned parts and their comparers.
using System;
using System.Collections.Generic;
using System.Threading;
using BxLibCore;

namespace TorveRex
{
	#region Enums and constants
	public enum FPAllocationStatus { Planned, Started, Paused, Finished, Done, Extrapolated, ExtrapolatedForPlanning }

	public enum FPAssemblyLineStatus { Normal, Busy, Stopped }

	public enum FPMessageType { Overload }

	/// <summary>The item groups of the planned products: main products and their components (half products).</summary>
	public static class FPItemGroups
	{
		public const int TheMainProductItemGroup = FlexProd_Custom.ItemGroup_MainProduct;
		public const int TheComponentItemGroup = FlexProd_Custom.ItemGroup_HalfProduct;
	}

	/// <summary>A set of values (membership only).</summary>
	public class Set<T> : HashSet<T>
	{
	}
	#endregion

	#region Configuration and landscape
	public class ProductionDisplayConfiguration
	{
		public int TotalHoursToShow { get; set; }
		public int PastHoursToShow { get; set; }
		public int QuantityDecimalPlaces { get; set; }
		public int CriticalAssemblyLineQuantityInMinutes { get; set; }
		public int WarningAssemblyLineQuantityInMinutes { get; set; }
		public int LookUpTimeInPreparingGridInMinutes { get; set; }
		public string AssemblyLineMaterialQuantityQueryName { get; set; }
		public string MessageQueryName { get; set; }
		public string AssemblyLineStateQueryName { get; set; }
		public string GetCompletedQuantityQueryName { get; set; }
		public string AssemblyLineBreaksQueryName { get; set; }
		public List<string> AssemblyLines { get; } = new List<string>();
		public List<string> PreparationWorkCenters { get; } = new List<string>();
		public List<string> PreparationWorkCentersHidden { get; } = new List<string>();
		public List<string> PostAssemblyWorkCenters { get; } = new List<string>();
		public List<string> ProductionOverviewWorkcenters { get; } = new List<string>();
		public List<string> TeamItems { get; } = new List<string>();
		public List<int> ItemGroups { get; } = new List<int>();
		public int MainProductItemGroup { get; set; }
		public BxTime AfternoonShiftStartTime { get; set; }
		public BxTime PlanningStartTime { get; set; }
	}

	/// <summary>What the planner starts from: the server time, the configuration, the orders and the PDC bookings.</summary>
	public class ProductionLandscape
	{
		public DateTime ServerTime { get; set; }
		public ProductionDisplayConfiguration Configuration { get; set; }
		public List<FPProductionOrder> ProductionOrders { get; set; } = new List<FPProductionOrder>();
		public List<FPPDCBooking> PDCBookings { get; set; } = new List<FPPDCBooking>();
	}

	public class ProductionScheduleResults
	{
		public DateTime ServerTime { get; set; }
		public ProductionDisplayConfiguration DisplayConfiguration { get; set; }
		public List<FPAssemblyLine> AssemblyLines { get; set; }
		public List<FPAssemblyLineBreak> AssemblyLineBreakes { get; set; }
		public List<FPWorkCenter> WorkCenters { get; set; }
		public List<FPItem> Items { get; set; }
		public List<FPProductionOrder> ProductionOrders { get; set; }
		public List<FPDailyProductionStatistics> ProductionStatistics { get; set; }
		public List<FPAssemblyLineStatistics> AssemblyLineStatistics { get; set; }
		public List<FPMessage> Messages { get; set; }
	}

	public class FPAssemblyLine
	{
		public string WorkCenterCode { get; set; }
		public int Number { get; set; }
		public FPAssemblyLineStatus AssemblyLineStatus { get; set; }
		public bool Visible { get; set; }
		public List<FPAssemblyLineMaterialQuantity> MaterialQuantities { get; set; }
	}

	public class FPAssemblyLineBreak
	{
		public string AssemblyLineCode { get; set; }
		public DateTime From { get; set; }
		public DateTime To { get; set; }
		public string ReasonCode { get; set; }
		public string ReasonText { get; set; }
	}

	public class FPAssemblyLineMaterialQuantity
	{
		public string ItemCode { get; set; }
		public decimal Quantity { get; set; }
	}

	public class FPAssemblyLineStatistics
	{
		public string AssemblyLineCode { get; set; }
		public DateTime PlannedStart { get; set; }
		public DateTime PlannedEnd { get; set; }
		public DateTime RealStart { get; set; }
		public DateTime RealEnd { get; set; }
	}

	public class FPDailyProductionStatistics
	{
		public string ItemCode { get; set; }
		public string AssemblyLineCode { get; set; }
		public int DailySequence { get; set; }
		public decimal PlannedQuantity { get; set; }
		public decimal CompletedQuantity { get; set; }
		public decimal AssemblyLineQuantity { get; set; }
		public FPAllocationStatus State { get; set; }
		public string InventoryUoM { get; set; }
		public decimal ItemsPerProductionUnit { get; set; }
	}

	public class FPWorkCenter
	{
		public string WorkCenterCode { get; set; }
		public string WorkCenterName { get; set; }
	}

	public class FPItem
	{
		public string ItemCode { get; set; }
		public string ItemName { get; set; }
		public int ItemGroup { get; set; }
		public string InventoryUoM { get; set; }
		public decimal ItemsPerProductionUnit { get; set; }
	}

	public class FPMessage
	{
		public DateTime Time { get; set; }
		public string WorkCenterCode { get; set; }
		public string Message { get; set; }
		public FPMessageType MessageType { get; set; }
	}

	public class FPEmployee
	{
		public int EmployeeNumber { get; set; }
		public string FirstName { get; set; }
		public string LastName { get; set; }
	}

	public class FPPDCBooking
	{
		public int DocEntry { get; set; }
		public string OperationCode { get; set; }
		public string WorkCenterCode { get; set; }
		public DateTime PostingDateTime { get; set; }
		public int EmployeeNumber { get; set; }
	}
	#endregion

	#region Production orders and allocations
	public class FPAllocation
	{
		public int DocEntry { get; set; }
		/// <summary>The component order the allocation came from when it was merged into a main order.</summary>
		public int DocEntryOriginal { get; set; }
		public string WorkCenterCode { get; set; }
		public DateTime From { get; set; }
		public DateTime To { get; set; }
		public FPAllocationStatus AllocationStatus { get; set; }
		public int EmployeeNumber { get; set; }
		public string EmployeeFirstName { get; set; }
		public string EmployeeLastName { get; set; }
	}

	public class FPProductionOrderLine
	{
		public string ItemCode { get; set; }
		public int DocEntry { get; set; }
		public int DocEntryOriginal { get; set; }
		public string ProductCodeOriginal { get; set; }
		public bool IsOperation { get; set; }
		public string PreferredWorkCenter { get; set; }
		public decimal Quantity { get; set; }
		/// <summary>The quantity the operation processes; the job time counts per unit of it.</summary>
		public decimal ProdOrderQuantity { get; set; }
		/// <summary>Job time per unit.</summary>
		public decimal JobTimeSeconds { get; set; }
		public decimal SetupTimeSeconds { get; set; }
		public decimal TeardownTimeSeconds { get; set; }
		public decimal BeforeTimeSeconds { get; set; }
		public decimal AfterTimeSeconds { get; set; }

		/// <summary>The time the operation keeps its work center: before + setup + job time × quantity + teardown + after.</summary>
		public double TotalJobSecondsWithBeforeAfter
		{
			get { return (double)(BeforeTimeSeconds + SetupTimeSeconds + JobTimeSeconds * ProdOrderQuantity + TeardownTimeSeconds + AfterTimeSeconds); }
		}
	}

	public class FPProductionOrder
	{
		public int DocEntry { get; set; }
		public int DocNumber { get; set; }
		public int DocEntryOriginal { get; set; }
		public string ProductCode { get; set; }
		public string ProductCodeOriginal { get; set; }
		public string MainProductCode { get; set; }
		public string AssemblyLineCode { get; set; }
		public decimal PlannedQuantity { get; set; }
		public decimal OpenQuantity { get; set; }
		public decimal QuantityInPortions { get; set; }
		public int OrderingSequence { get; set; }
		public int DailySequence { get; set; }
		public string TeamIdentifier { get; set; }
		public string IdentifierTableCode { get; set; }
		public DateTime PlanDay { get; set; }
		public DateTime PlannedFrom { get; set; }
		public DateTime PlannedTo { get; set; }
		public DateTime FirstPreparationPlannedFrom { get; set; }
		public DateTime FirstPreparationExpectedRealFrom { get; set; }
		public List<FPProductionOrderLine> Lines { get; set; }
		public List<FPProductionOrderLine> OperationLines { get; set; }
		public List<FPAllocation> Allocations { get; set; }
	}

	/// <summary>
	/// Orders production orders for an assembly line: by ordering sequence, then line, then daily sequence, then in
	/// creation order (DocEntry; the temporary entries of planned orders count down from -1, so their magnitude).
	/// </summary>
	public class FPPRoductionOrderComparer : IComparer<FPProductionOrder>
	{
		public int Compare(FPProductionOrder x, FPProductionOrder y)
		{
			int result = x.OrderingSequence.CompareTo(y.OrderingSequence);
			if (result == 0)
				result = string.CompareOrdinal(x.AssemblyLineCode, y.AssemblyLineCode);
			if (result == 0)
				result = x.DailySequence.CompareTo(y.DailySequence);
			if (result == 0)
				result = Math.Abs(x.DocEntry).CompareTo(Math.Abs(y.DocEntry));
			return result;
		}
	}

	/// <summary>The orders of one product, assembly line, ordering sequence and plan day.</summary>
	public class FPProductionOrderGroup
	{
		public string ProductCode { get; set; }
		public string AssemblyLineCode { get; set; }
		public int OrderingSequence { get; set; }
		public DateTime PlanDay { get; set; }
		public DateTime AssemblyStartDateTime { get; set; }
		public DateTime AssemblyEndDateTime { get; set; }
		public decimal ShiftQuantityAM { get; set; }
		public decimal ShiftQuantityPM { get; set; }
		public List<FPProductionOrder> ProductionOrders { get; } = new List<FPProductionOrder>();

		/// <summary>The group's planned quantity in production units (portions).</summary>
		public decimal TotalQuantity
		{
			get
			{
				decimal total = 0;
				foreach (FPProductionOrder o in ProductionOrders)
					total += o.QuantityInPortions;
				return total;
			}
		}

		/// <summary>The first order sets the group's product, line, sequence and day.</summary>
		public void AddProductionOrder(FPProductionOrder prodOrder)
		{
			if (ProductionOrders.Count == 0)
			{
				ProductCode = prodOrder.ProductCode;
				AssemblyLineCode = prodOrder.AssemblyLineCode;
				OrderingSequence = prodOrder.OrderingSequence;
				PlanDay = prodOrder.PlanDay;
			}
			ProductionOrders.Add(prodOrder);
		}

		/// <summary>The earliest start of the group's allocations on the work center, MinValue without any.</summary>
		public DateTime GetStartTimeForWorkCenter(string workCenterCode)
		{
			DateTime result = DateTime.MinValue;
			foreach (FPAllocation a in GetAllocations(workCenterCode))
				if (result == DateTime.MinValue || a.From < result)
					result = a.From;
			return result;
		}

		/// <summary>The latest end of the group's allocations on the work center, MinValue without any.</summary>
		public DateTime GetFinishTimeForWorkCenter(string workCenterCode)
		{
			DateTime result = DateTime.MinValue;
			foreach (FPAllocation a in GetAllocations(workCenterCode))
				if (a.To > result)
					result = a.To;
			return result;
		}

		/// <summary>
		/// Counts the allocations on the work center that start before (beforeTime) or from (!beforeTime) the given
		/// time of the plan day, e.g. the afternoon shift start splits them into AM and PM.
		/// </summary>
		public int GetNumberOfAllocationsForWorkCenterAndTime(string workCenterCode, BxTime time, bool beforeTime)
		{
			DateTime limit = PlanDay.Date.AddHours(time.Hour).AddMinutes(time.Minute);
			int count = 0;
			foreach (FPAllocation a in GetAllocations(workCenterCode))
				if ((a.From < limit) == beforeTime)
					count++;
			return count;
		}

		private IEnumerable<FPAllocation> GetAllocations(string workCenterCode)
		{
			foreach (FPProductionOrder o in ProductionOrders)
				if (o.Allocations != null)
					foreach (FPAllocation a in o.Allocations)
						if (a.WorkCenterCode == workCenterCode)
							yield return a;
		}
	}
	#endregion

	#region Material planning
	/// <summary>One requirement of a main product: quantity in production units on a day, line and shift.</summary>
	public class ProductionRequirementEntry : ICloneable
	{
		public string ItemCode { get; set; }
		public DateTime Day { get; set; }
		public decimal Quantity { get; set; }
		public string Shift { get; set; }
		public string SignificantWorkCenter { get; set; }
		public int OrderingSequence { get; set; }
		public string TeamIdentifier { get; set; }
		public decimal SetupTimeMinutes { get; set; }

		public object Clone()
		{
			return MemberwiseClone();
		}
	}

	public class MaterialPlanningParameters
	{
		public List<ProductionRequirementEntry> MainProducts { get; } = new List<ProductionRequirementEntry>();
	}

	public class FPMaterialAccount
	{
		public string ItemCode { get; set; }
		public List<FPDailyAccount> DailyAccount { get; set; }
	}

	public class FPDailyAccount
	{
		public DateTime Day { get; set; }
		public decimal OpeningStock { get; set; }
		public decimal InQuantity { get; set; }
		public decimal OutQuantity { get; set; }
		public decimal ClosingStock { get; set; }
	}

	/// <summary>A planned item with all its parts (one per day, shift, line and main product).</summary>
	public class FPProducedItem
	{
		public string ItemCode { get; set; }
		public int ItemGroup { get; set; }
		public string ItemSubGroup { get; set; }
		public decimal ProductionMultiple { get; set; }
		public decimal ItemsPerProductionUnit { get; set; }
		/// <summary>The items of its bill of materials.</summary>
		public List<string> DependsOnItems { get; } = new List<string>();
		public FPProducedItemPartsList Parts { get; } = new FPProducedItemPartsList();
	}

	public class FPProducedItemPartsList : List<FPProducedPart>
	{
	}

	/// <summary>A planned quantity of an item; a component part hangs below the part that consumes it.</summary>
	public class FPProducedPart
	{
		private static int myLastUID;

		/// <summary>Creation order, the last key of the part orderings.</summary>
		public readonly int UID = Interlocked.Increment(ref myLastUID);
		public FPProducedPart Parent;
		public FPProducedItemPartsList Children = new FPProducedItemPartsList();
		public string ItemCode;
		public decimal Quantity;
		public decimal QuantityBeforeRounding;
		public decimal QuantityWithDelta;
		public decimal ProductionOrderPlannedQuantity;
		public decimal ProductionOrderCompletedQuantity;
		public DateTime PlanDay;
		public DateTime AllocatedDay;
		public string Shift;
		public string AssemblyWorkCenter;
		public string MainProductItemCode;
		public string MainProductShift;
		public decimal ConsignationSize;
		public bool IsRoundingItem;
		public decimal SetupTimeMinutes;
		public int OrderingSequence;
		public string TeamIdentifier;

		/// <summary>Pairs each part of the list with its parent (the given one, or its own when null).</summary>
		public static void AddResultPairsFromPartList(BxSortedDictionary<FPProducedPart, FPProducedPart> resultPairs, FPProducedPart parent, FPProducedItemPartsList parts)
		{
			foreach (FPProducedPart part in parts)
				resultPairs[part] = parent ?? part.Parent;
		}

		public override string ToString()
		{
			return string.Format("{0} {1} {2:yyyy-MM-dd}/{3:yyyy-MM-dd} {4} {5} {6}", ItemCode, Quantity, PlanDay, AllocatedDay, Shift, AssemblyWorkCenter, MainProductItemCode);
		}

		/// <summary>Orders parts by allocated day, then item code (case-insensitive), then creation order.</summary>
		public class FPProducedPartComparerForAllocatedDay : IComparer<FPProducedPart>
		{
			public int Compare(FPProducedPart x, FPProducedPart y)
			{
				int result = x.AllocatedDay.CompareTo(y.AllocatedDay);
				if (result == 0)
					result = string.Compare(x.ItemCode, y.ItemCode, StringComparison.OrdinalIgnoreCase);
				if (result == 0)
					result = x.UID.CompareTo(y.UID);
				return result;
			}
		}
	}

	/// <summary>Key of a requirement total: day, assembly work center, main product, consignation size.</summary>
	public class IterItemReqsKey : IComparable<IterItemReqsKey>
	{
		public IterItemReqsKey(DateTime date, string assemblyWorkCenter, string mainProduct, decimal consignationSize)
		{
			Date = date;
			AssemblyWorkCenter = assemblyWorkCenter;
			MainProduct = mainProduct;
			ConsignationSize = consignationSize;
		}

		public DateTime Date { get; private set; }
		public string AssemblyWorkCenter { get; private set; }
		public string MainProduct { get; private set; }
		public decimal ConsignationSize { get; private set; }

		/// <summary>By date, work center, main product (null first), consignation size.</summary>
		public int CompareTo(IterItemReqsKey other)
		{
			int result = Date.CompareTo(other.Date);
			if (result == 0)
				result = string.CompareOrdinal(AssemblyWorkCenter, other.AssemblyWorkCenter);
			if (result == 0)
				result = string.CompareOrdinal(MainProduct, other.MainProduct);
			if (result == 0)
				result = ConsignationSize.CompareTo(other.ConsignationSize);
			return result;
		}
	}

	/// <summary>Orders item codes by their index in the bill-of-materials order (products before their components).</summary>
	public class ProductionItemComparer : IComparer<string>
	{
		private BxSortedDictionary<string, int> myItemCode2Order;

		public ProductionItemComparer(BxSortedDictionary<string, int> itemCode2Order)
		{
			myItemCode2Order = itemCode2Order;
		}

		/// <summary>Codes without an index come after the indexed ones, by text.</summary>
		public int Compare(string x, string y)
		{
			int ix, iy;
			bool hx = myItemCode2Order.TryGetValue(x, out ix), hy = myItemCode2Order.TryGetValue(y, out iy);
			if (hx && hy)
				return ix.CompareTo(iy);
			if (hx != hy)
				return hx ? -1 : 1;
			return string.CompareOrdinal(x, y);
		}
	}

	/// <summary>A cooking part with its operation time while it is slid to an earlier working day.</summary>
	public class FPProducedItemBoMProperties
	{
		public FPProducedItemBoMProperties(FPProducedPart producedPart, decimal jobTimeSumByOperations, DateTime originalDate, DateTime allocatedDay, bool allocated)
		{
			ProducedPart = producedPart;
			JobTimeSumByOperations = jobTimeSumByOperations;
			OriginalDate = originalDate;
			AllocatedDay = allocatedDay;
			Allocated = allocated;
		}

		public FPProducedPart ProducedPart { get; private set; }
		public decimal JobTimeSumByOperations { get; private set; }
		public DateTime OriginalDate { get; private set; }
		public DateTime AllocatedDay { get; set; }
		public bool Allocated { get; set; }
	}

	/// <summary>
	/// Orders cookings for first-fit allocation: by the part's current allocated day, then longest job time first,
	/// then item code and creation order.
	/// </summary>
	public class FPProducedItemBoMPropertiesComparer : IComparer<FPProducedItemBoMProperties>
	{
		public int Compare(FPProducedItemBoMProperties x, FPProducedItemBoMProperties y)
		{
			int result = x.ProducedPart.AllocatedDay.CompareTo(y.ProducedPart.AllocatedDay);
			if (result == 0)
				result = y.JobTimeSumByOperations.CompareTo(x.JobTimeSumByOperations);
			if (result == 0)
				result = string.CompareOrdinal(x.ProducedPart.ItemCode, y.ProducedPart.ItemCode);
			if (result == 0)
				result = x.ProducedPart.UID.CompareTo(y.ProducedPart.UID);
			return result;
		}
	}
	#endregion

	#region Production order generation
	/// <summary>The data of one production order to add for a planned part, with the part it is chained to.</summary>
	public class FPProdOrderDataForAdd
	{
		private static int myLastUID;

		/// <summary>Creation order, the last sort key of the orders to add.</summary>
		public readonly int UID = Interlocked.Increment(ref myLastUID);
		public int DocEntry { get; set; }
		public int DocNum { get; set; }
		public string ItemCode { get; set; }
		public decimal PlannedQuantity { get; set; }
		public DateTime PlanDay { get; set; }
		public DateTime AllocatedDay { get; set; }
		public string AssemblyWorkCenter { get; set; }
		public int OrderingSequence { get; set; }
		public string TeamIdentifier { get; set; }
		public decimal SetupTimeMinutes { get; set; }
		public bool IsFirstProdOrderForMainProduct { get; set; }
		/// <summary>A main or dough order: it gets a chain ID.</summary>
		public bool IsChained { get; set; }
		/// <summary>The chain ID (main item-plan day-sequence-line) of a main or dough order.</summary>
		public string ChainID { get; set; }
		/// <summary>The main product part the order is chained to.</summary>
		public FPProducedPart MainProductPart { get; set; }

		public override string ToString()
		{
			return string.Format("{0} {1} plan day {2:yyyy-MM-dd} allocated {3:yyyy-MM-dd} line {4} chain {5} DocEntry {6}", ItemCode, PlannedQuantity, PlanDay, AllocatedDay, AssemblyWorkCenter, ChainID, DocEntry);
		}
	}
	#endregion
}

namespace BxPPSDataSets
{
	using TorveRex;

	/// <summary>The result of planning days: the produced items by item code and the material account.</summary>
	public class ProductionMaterialPlanningResults
	{
		public BxSortedDictionary<string, FPProducedItem> ProdData { get; set; }
		public List<FPMaterialAccount> MaterialAccount { get; set; }
		public DateTime StartDate { get; set; }
		public DateTime EndDate { get; set; }

		/// <summary>The parts of the items of an item group, by allocated day and item code.</summary>
		public SortedDictionary<DateTime, BxDictionary<string, FPProducedItemPartsList>> GetProdPartsByAllocDateAndItemCodeForItemGroup(int itemGroup)
		{
			SortedDictionary<DateTime, BxDictionary<string, FPProducedItemPartsList>> result = new SortedDictionary<DateTime, BxDictionary<string, FPProducedItemPartsList>>();
			foreach (FPProducedItem item in ProdData.Values)
			{
				if (item.ItemGroup != itemGroup)
					continue;
				foreach (FPProducedPart part in item.Parts)
				{
					BxDictionary<string, FPProducedItemPartsList> byItem;
					if (!result.TryGetValue(part.AllocatedDay, out byItem))
						result.Add(part.AllocatedDay, byItem = new BxDictionary<string, FPProducedItemPartsList>());
					FPProducedItemPartsList parts;
					if (!byItem.TryGetValue(item.ItemCode, out parts))
						byItem.Add(item.ItemCode, parts = new FPProducedItemPartsList());
					parts.Add(part);
				}
			}
			return result;
		}
	}
}
