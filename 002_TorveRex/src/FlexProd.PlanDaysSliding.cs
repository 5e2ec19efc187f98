/*
 * Plans production parts for FlexProd and adjusts the plan. PlanDays_LoadAndPrepareData turns
 * requirements into main parts, expands their bills of materials through AddChildParts and
 * AddProdDataPart into the shared myProdData map keyed by item code, and only then adds quantities
 * from released production orders to the matching parts. SortProductData reorders that map by item
 * dependency. The sliding methods move "FO" parts to earlier working days under a daily time
 * budget and move "CS" parts one shift earlier, with every day test going through
 * PlanDays_IsWorkingDay and a per-call cache. The remaining methods build per-day material
 * accounts and read messages and line states through named user queries.
 */
using System;
using System.Collections.Generic;
using BxLibCore;
using BxPPSDataSets;
using TorveRex.QueryParamClasses;
using static BxPPSDataSets.BxPPSDataSet;
using static BxPPSDataSets.DataObjects.BxPPSDataObjectSet;

namespace TorveRex {
	public partial class FlexProd {
		private void SortProductData() {
			// Rank of each item code after the dependency sort; it feeds the comparer used to
			// rebuild both sorted dictionaries at the end.
			BxSortedDictionary<string, int> itemCode2Order=new BxSortedDictionary<string, int>();

			// Remaining unplaced dependencies of each produced item; lists shrink as dependencies
			// are placed.
			Dictionary<string, List<string>> dependsOnHash=new Dictionary<string, List<string>>();
			// Reverse edges from a dependency to the items that need it, so that placing an item
			// can clear it from its dependents' lists.
			Dictionary<string, List<string>> influencesOnHash=new Dictionary<string, List<string>>();

			foreach (FPProducedItem prodItem in myProdData.Values) {
				dependsOnHash.Add(prodItem.ItemCode, new List<string>(prodItem.DependsOnItems));
				foreach (string itemCode in prodItem.DependsOnItems) {
					List<string> influencesOn;
					if (!influencesOnHash.TryGetValue(itemCode, out influencesOn)) {
						influencesOn=new List<string>();
						influencesOnHash.Add(itemCode, influencesOn);
					}
					influencesOn.Add(prodItem.ItemCode);
				}
			}

			List<string> listSortedByDependency=new List<string>(dependsOnHash.Count);
			List<string> noDependsOnItems=new List<string>(dependsOnHash.Count);
			// Layered topological sort: each pass takes every item whose remaining dependency list
			// is empty. An item freed during a pass may be taken in that same pass if it is
			// enumerated later, which still keeps each dependency ahead of its dependents.
			while (dependsOnHash.Count > 0) {
				noDependsOnItems.Clear();
				foreach (KeyValuePair<string, List<string>> pair in dependsOnHash) {
					if (pair.Value.Count == 0) {
						noDependsOnItems.Add(pair.Key);
						List<string> dependentItems;
						if (influencesOnHash.TryGetValue(pair.Key, out dependentItems)) {
							foreach (string itemCode in dependentItems) {
								// Changes only the list inside the value, not the dictionary being
								// enumerated, so the foreach stays valid.
								dependsOnHash[itemCode].Remove(pair.Key);
							}
						}
					}
				}

				// A pass that frees nothing means the remaining items depend on each other, or on
				// a code that is never a key, so the loop could not finish.
				if (noDependsOnItems.Count == 0) {
					throw new InvalidOperationException("Cycle found in dependency graph.");
				}

				foreach (string itemCode in noDependsOnItems) {
					dependsOnHash.Remove(itemCode);
				}
				listSortedByDependency.AddRange(noDependsOnItems);
			}

			// After the reverse, dependents come before their components. Example: A needs B and B
			// needs C, so the sort gives C, B, A and the ranks become A=0, B=1, C=2.
			listSortedByDependency.Reverse();
			int orderIndex=0;
			foreach (string itemCode in listSortedByDependency) {
				FPProducedItem prodItem;
				if (myProdData.TryGetValue(itemCode, out prodItem)) {
					itemCode2Order.Add(itemCode, orderIndex++);
				}
			}

			// Both maps are rebuilt with a comparer built from the rank map, so later enumeration
			// of myProdData follows the dependency order.
			itemCode2Order=new BxSortedDictionary<string, int>(itemCode2Order, new ProductionItemComparer(itemCode2Order));
			myProdData=new BxSortedDictionary<string, FPProducedItem>(myProdData, new ProductionItemComparer(itemCode2Order));
		}

		private void PlanDays_PostProcessWithSliding(string shiftPlan, decimal workingHours, decimal workingHoursForCooking, bool justCookings) {
			// Cooking sliding is optional, but packages are always moved one shift earlier
			// afterwards.
			if (justCookings){
                PlanDays_MergeAndSlideCookings(shiftPlan, workingHours, workingHoursForCooking);		
            }
			PlanDays_MovePackagesBeforeShift(shiftPlan, workingHours);
		}

		private void PlanDays_MergeAndSlideCookings(string shiftPlan, decimal workingHours, decimal workingHoursForCooking) {
			// Daily cooking budget in seconds. For example, 7.5 hours gives 27000 s.
			decimal workingSecondsForCooking = workingHoursForCooking * 60 * 60;

			BxDictionary<DateTime, bool> workingDaysCache = new BxDictionary<DateTime, bool>();
			List<FPProducedItemBoMProperties> prodItemsBoMPropsList = new List<FPProducedItemBoMProperties>();
			DateTime firstAllocatedDay = DateTime.MaxValue;	// Compute first and last allocated day
			DateTime lastAllocatedDay = DateTime.MinValue;
			// Collects every "FO" part together with its total job time, and widens the two bounds
			// to the earliest and latest allocated days.
			MergeAndSlideCookings_FillProdItemBoMPropsList(prodItemsBoMPropsList, ref firstAllocatedDay, ref lastAllocatedDay);
			prodItemsBoMPropsList.Sort(new FPProducedItemBoMPropertiesComparer());

			// Allocation starts at the first working day of the week that holds the earliest
			// cooking.
			DateTime firstDayForAllocation = MergeAndSlideCookings_GetFirstDayOfWeekByDate(shiftPlan, workingHours, firstAllocatedDay);
			// Moves each cooking back one working day and may pull the allocation start earlier to
			// cover that date. The list is sorted again afterwards because the parts' days have
			// changed.
			firstDayForAllocation = MergeAndSlideCookings_SetAllocatedDaysBackWithOneWorkingDay(shiftPlan, workingHours, workingDaysCache, prodItemsBoMPropsList, firstDayForAllocation);

			prodItemsBoMPropsList.Sort(new FPProducedItemBoMPropertiesComparer());
			int itemCount=prodItemsBoMPropsList.Count;
			bool unallocated = MergeAndSlideCookings_AllocateCookings(workingSecondsForCooking, prodItemsBoMPropsList, ref lastAllocatedDay, ref firstDayForAllocation, itemCount, shiftPlan, workingHours, workingDaysCache);
			// Only a full success is written back. Each part and its direct children, but no
			// deeper descendants, take the new day.
			if (!unallocated){
				for (int iProducedItem = 0; iProducedItem < itemCount; iProducedItem++) {
					FPProducedItemBoMProperties itemBoMProps = prodItemsBoMPropsList[iProducedItem];
					itemBoMProps.ProducedPart.AllocatedDay = itemBoMProps.AllocatedDay;
					foreach (FPProducedPart pitPart in itemBoMProps.ProducedPart.Children) {
						pitPart.AllocatedDay = itemBoMProps.ProducedPart.AllocatedDay;
					}
				} // for iProducedItem
			} else {
				throw new Exception("PlanDays_MergeAndSlideCookings failed, can't allocate cookings.");
			}
		}

		/// <summary>
		/// Greedy packing of cookings into working days. Each working day from the start date up
		/// to, but not including, lastAllocatedDay gets a fresh budget. Unallocated items are
		/// placed in list order while they fit. Returns true if some items still could not be
		/// placed after all seven start dates.
		/// </summary>
		private bool MergeAndSlideCookings_AllocateCookings(decimal workingSecondsForCooking, List<FPProducedItemBoMProperties> prodItemBoMPropsList,
			ref DateTime lastAllocatedDay, ref DateTime firstDayForAllocation, int listCount, string shiftPlan, decimal workingHours, BxDictionary<DateTime, bool> workingDaysCache) {

			DateTime firstDayOfWeek=firstDayForAllocation;
			decimal workingSecondsForCookingInDay;
			bool unallocatedItems=false;
			int i;
			// Each retry starts one day earlier than the previous one, up to six days before
			// firstDayForAllocation.
			for (int iWeek = 0;iWeek < 7;iWeek++) {
				firstDayOfWeek=firstDayForAllocation.AddDays(-iWeek);
				for (; firstDayOfWeek < lastAllocatedDay; firstDayOfWeek=firstDayOfWeek.AddDays(1)) {
					if (!PlanDays_IsWorkingDay(firstDayOfWeek, shiftPlan, workingHours, workingDaysCache)) continue;
					workingSecondsForCookingInDay=workingSecondsForCooking;
					unallocatedItems=false;
					for (i=0;i < listCount;i++) {
						FPProducedItemBoMProperties itemBoMProps=prodItemBoMPropsList[i];
						if (!itemBoMProps.Allocated) {
							// An item fits only if its time is strictly below the remaining budget
							// and the day is strictly before its original date. Example: budget
							// 27000 s and items of 10000, 12000 and 8000 s. The first two leave
							// 5000 s, so the third is flagged and goes to the next working day.
							if ((itemBoMProps.JobTimeSumByOperations < workingSecondsForCookingInDay) && (itemBoMProps.OriginalDate> firstDayOfWeek)) {
								itemBoMProps.AllocatedDay=firstDayOfWeek;
								workingSecondsForCookingInDay-= itemBoMProps.JobTimeSumByOperations;
								itemBoMProps.Allocated=true;
							} else {
								unallocatedItems=true;
							}
						}
					} // for
					// A day on which nothing stays flagged means every item has a day, so both
					// loops stop.
					if (!unallocatedItems) {
						break;
					}
				}
				if (!unallocatedItems) {
					break;
				}
				// Clears the flags before the next start date so every item is packed again. The
				// old AllocatedDay values are overwritten when the items are placed again.
				for (i = 0; i < listCount; i++) {
					FPProducedItemBoMProperties itemBoMProps = prodItemBoMPropsList[i];
					itemBoMProps.Allocated = false;
				}
			}
			return unallocatedItems;
		}

		private DateTime MergeAndSlideCookings_SetAllocatedDaysBackWithOneWorkingDay(string shiftPlan, decimal workingHours, BxDictionary<DateTime, bool> workingDaysCache, List<FPProducedItemBoMProperties> prodItemBoMPropsList, DateTime firstDayForAllocation){
			foreach (FPProducedItemBoMProperties itemBoMProps in prodItemBoMPropsList) {
				// Steps back at most six days and stops at the first working day. Example: Monday
				// with a non-working weekend goes to Sunday, then Saturday, and stops on Friday.
				for (int i = 0; i < 6; i++) {
					// Only the part's own day moves. The dates stored in the properties object
					// when it was built stay unchanged.
					itemBoMProps.ProducedPart.AllocatedDay = itemBoMProps.ProducedPart.AllocatedDay.AddDays(-1);
					if (PlanDays_IsWorkingDay(itemBoMProps.ProducedPart.AllocatedDay, shiftPlan, workingHours, workingDaysCache)) {
						break;
					}
				}
				if (itemBoMProps.ProducedPart.AllocatedDay < firstDayForAllocation) {
					// Keeps the allocation start on or before every shifted day by taking a
					// working day earlier than that date.
					firstDayForAllocation = MergeAndSlideCookings_GetFirstEarlierWorkingDayByDate(shiftPlan, workingHours, itemBoMProps.ProducedPart.AllocatedDay);
				}
			}
			return firstDayForAllocation;
		}

		private void MergeAndSlideCookings_FillProdItemBoMPropsList(List<FPProducedItemBoMProperties> prodItemBoMPropsList, ref DateTime firstAllocatedDay, ref DateTime lastAllocatedDay){
			foreach (FPProducedItem prodItem in myProdData.Values) {
				foreach (FPProducedPart prodPart in prodItem.Parts) {
					// Case-insensitive match on the item's subgroup, so only "FO" items take part
					// in sliding.
					if (BxCoreUtility.StringCompareCaseInsensitive(prodItem.ItemSubGroup, "FO") == 0) {
						ProductTreesObjectRow boMForItem = GetBOM(prodPart.ItemCode);
						ProductTreeOperationObjectList prodSteps = BLL.ProductTreeOperationsQueryByProductCode(Session, prodPart.ItemCode);
						decimal jobTimeSumByOperations=0;
						foreach (ProductTreeOperationObjectRow prodStep in prodSteps) {
							jobTimeSumByOperations+= prodStep.JobTimeInSeconds;
						}
						// Scales the summed operation seconds from the BOM header quantity to the
						// part quantity. Sign times absolute value equals the quantity itself.
						// Example: 600 + 900 s of operations, quantity 40 and BOM quantity 20 give
						// 3000 s. With no BOM the divisor is 1.
						jobTimeSumByOperations = Math.Sign(prodPart.Quantity) * jobTimeSumByOperations * Math.Abs(prodPart.Quantity)/ (boMForItem == null ? 1 : boMForItem.QuantitySBO);
						prodItemBoMPropsList.Add(new FPProducedItemBoMProperties(prodPart,
							jobTimeSumByOperations, prodPart.AllocatedDay, prodPart.AllocatedDay, false));
						// With no "FO" parts the bounds stay at DateTime.MaxValue and MinValue, so
						// the allocation loop never runs and nothing is changed.
						if (firstAllocatedDay > prodPart.AllocatedDay) firstAllocatedDay = prodPart.AllocatedDay;
						if (lastAllocatedDay < prodPart.AllocatedDay) lastAllocatedDay = prodPart.AllocatedDay;
					}
				}
			}
		}

		public DateTime MergeAndSlideCookings_GetFirstEarlierWorkingDayByDate(string shiftPlan, decimal workingHours, DateTime date){
			// Uses a fresh cache, so its lookups are not shared with the caller's cache.
			BxDictionary<DateTime, bool> workingDaysCache=new BxDictionary<DateTime, bool>();

			DateTime earlierWorkingDay=date;
			// Checks the five days before the date. If none of them is a working day, the result
			// is five days before the date.
			for (int i=1;i < 6;i++) {	// Try to find earlier working day
				earlierWorkingDay=date.AddDays(-i);
				if (PlanDays_IsWorkingDay(earlierWorkingDay, shiftPlan, workingHours, workingDaysCache)) {
					break;
				}
			}
			return earlierWorkingDay;
		}

		public DateTime MergeAndSlideCookings_GetFirstDayOfWeekByDate(string shiftPlan, decimal workingHours, DateTime date){
			BxDictionary<DateTime, bool> workingDaysCache=new BxDictionary<DateTime, bool>();

			DateTime firstDayOfWeek=date;
			// Walks back up to five days looking for a Monday.
			for (int i=0;i < 6;i++) {
				firstDayOfWeek=date.AddDays(-i);
				if (firstDayOfWeek.DayOfWeek == DayOfWeek.Monday) {
					break;
				}
			}
			// Moves forward to the first working day but never past the date itself, which is
			// returned if no earlier day qualifies. Example: Thursday with a non-working Monday
			// gives Tuesday.
			for (;firstDayOfWeek < date;firstDayOfWeek=firstDayOfWeek.AddDays(1)) {
				if (PlanDays_IsWorkingDay(firstDayOfWeek, shiftPlan, workingHours, workingDaysCache)) {	// Move forward to the first working day
					break;
				}
			}
			return firstDayOfWeek;
		}

		/// <summary>
		/// Answers whether a day is a working day and remembers the answer per DateTime key. The
		/// key includes the time, so the same date with different times is looked up again.
		/// </summary>
		public bool PlanDays_IsWorkingDay(DateTime day, string shiftPlan, decimal workingHours, BxDictionary<DateTime, bool> workingDaysCache) {
			bool workingDay;
			bool recordFound=false;
			if (!workingDaysCache.TryGetValue(day, out workingDay)) {
				workingDay=true;
				// On a cache miss the whole year's shift plan is queried and scanned for the
				// matching date.
				ShiftPlanDayDataTable shiftPlanDayTable=BLL.ShiftPlanDayQueryForYear(Session, shiftPlan, day.Year, null, null);
				if (shiftPlanDayTable.Count > 0){
					foreach (ShiftPlanDayRow shiftPlanDayRow in shiftPlanDayTable) {
						if (shiftPlanDayRow.Date.Date == day.Date) {
							// Rows without a day type, or whose day type code does not resolve,
							// are skipped, so another row for the same date can still decide.
							if (shiftPlanDayRow.ShiftDayType != null) {
								ShiftDayTypeRow shiftDayTypeRow = BLL.ShiftDayTypeGetByCode(Session, shiftPlanDayRow.ShiftDayType);
								if (shiftDayTypeRow != null) {
									BxUnitConversionModule bxUnitConv = new BxUnitConversionModule(BLL, Session);
									decimal workingSeconds = bxUnitConv.ConvertToBaseTime(workingHours, bxUnitConv.TimeUnits.GetHoursUnit().Code);
									// A day counts only if its productive time reaches the
									// required hours converted to base time. Example: 8 required
									// hours against a day type with 7 productive hours makes the
									// day non-working.
									if (shiftDayTypeRow.TotalProductiveTime >= workingSeconds){
                                        workingDay = true;
                                    }
									else{
                                        workingDay = false;
                                    }
									recordFound=true;
									break;	// We've found a record for this day, stop cycling
								}
							}
						}
					}
				}
				if (!recordFound && (day.DayOfWeek == DayOfWeek.Saturday || day.DayOfWeek == DayOfWeek.Sunday))
					// Only put it here if we didn't find a record for this particular day, but the day is a Saturday or Sunday
					// If we found a record, but the record says that Saturday/Sunday is a working day, then obviously Saturday/Sunday is a working day
					workingDay=false;
				workingDaysCache.Add(day, workingDay);
			}
			return workingDay;
		}

		private void PlanDays_ComputeAndChangePreviousDayShift(ref DateTime day, ref string shift, int maxDays,
			string shiftPlan, decimal workingHours, BxDictionary<DateTime, bool> workingDaysCache) {
			// AM becomes PM of the previous working day, and PM becomes AM of the same day.
			if (shift == SHIFT_AM) {
				shift=SHIFT_PM;
				int i=0;
				day=day.AddDays(-1);
				while (!PlanDays_IsWorkingDay(day, shiftPlan, workingHours, workingDaysCache)) {
					day=day.AddDays(-1);
					// Limits the backward search. Counting the first step, the day moves back at
					// most maxDays + 3 days and is kept even if it is still non-working.
					if (i++ > maxDays) {
						break;
					}
				}
			} else {
				shift=SHIFT_AM;
			}
		}

		private void PlanDays_MovePackagesBeforeShift(string shiftPlan, decimal workingHours) {
			BxDictionary<DateTime, bool> workingDaysCache=new BxDictionary<DateTime, bool>();
			foreach (FPProducedItem prodItem in myProdData.Values) {
				// Exact, case-sensitive match, unlike the case-insensitive "FO" test.
				if (prodItem.ItemSubGroup == "CS") {
					foreach (FPProducedPart prodPart in prodItem.Parts) {
						// AllocatedDay and Shift are passed by ref, so they must be fields of
						// FPProducedPart, and they are updated in place.
						PlanDays_ComputeAndChangePreviousDayShift(ref prodPart.AllocatedDay, ref prodPart.Shift, PREVSHIFT_MAXDAYS, shiftPlan, workingHours, workingDaysCache);
						// Descendants take the new day but keep their own shift.
						ShiftChildPartsAllocationDay(prodPart);
					}
				}
			}
		}

		private void ShiftChildPartsAllocationDay(FPProducedPart part){
			// Depth-first and recursive, so every descendant ends with the root part's day.
			foreach (FPProducedPart child in part.Children) {
				child.AllocatedDay=part.AllocatedDay;
				ShiftChildPartsAllocationDay(child);
			}
		}

		/// <summary>
		/// Builds one material account per produced item with one entry per allocated day. Parts
		/// are treated as outflow, and InQuantity is always 0.
		/// </summary>
		private void PlanDays_ComputeMaterialFlow() {
			myMaterialAccountList=new List<FPMaterialAccount>();
			foreach (FPProducedItem prodItem in myProdData.Values)	{
				FPMaterialAccount materialAccount=new FPMaterialAccount();
				List<FPDailyAccount> dailyAccounts=new List<FPDailyAccount>();
				Dictionary<DateTime, FPDailyAccount> day2DailyAccount=new Dictionary<DateTime, FPDailyAccount>();
				FPDailyAccount dailyAccount;
				foreach (FPProducedPart prodPart in prodItem.Parts) {
					DateTime partDay=prodPart.AllocatedDay;
					DateTime partPreviousDay=prodPart.AllocatedDay.AddDays(-1);
					if (!day2DailyAccount.TryGetValue(partDay, out dailyAccount)) dailyAccount=new FPDailyAccount();
					// Only the exact previous calendar day is looked up, so a gap such as a
					// weekend starts the opening stock from 0 again.
					day2DailyAccount.TryGetValue(partPreviousDay, out var previousDayEntry);
					dailyAccount.Day=partDay;
					dailyAccount.InQuantity=0;
					// Reads the previous day's closing stock as it stands at this point. The
					// result therefore depends on the order of the parts: a previous-day entry
					// created later is not picked up.
					dailyAccount.OpeningStock=previousDayEntry==null?0:previousDayEntry.ClosingStock;
					dailyAccount.OutQuantity+=prodPart.Quantity;
					// Example: 5 on day D, then 3 on D+1, gives a closing stock of -5 on D, then
					// an opening of -5 and a closing of -8 on D+1.
					dailyAccount.ClosingStock=dailyAccount.OpeningStock+dailyAccount.InQuantity-dailyAccount.OutQuantity;
					day2DailyAccount[partDay] = dailyAccount;
				}
				// Entries are added in dictionary enumeration order and are not sorted by date.
				foreach (var dailyAccountEntry in day2DailyAccount) {
					dailyAccounts.Add(dailyAccountEntry.Value);
				}
				materialAccount.ItemCode=prodItem.ItemCode;
				materialAccount.DailyAccount=dailyAccounts;
				myMaterialAccountList.Add(materialAccount);
			}
		}

		public void AddChildParts(FPProducedPart mainPart){
			ProductTreesObjectRow prodTreeProducedItemObject = GetBOM(mainPart.ItemCode);
			// Only parts whose item has a BOM with at least one line are expanded.
			if (prodTreeProducedItemObject == null || prodTreeProducedItemObject.ProductTrees_Lines.Count == 0)
				return;
			ItemsRow producedItemRow = GetItem(mainPart.ItemCode);
			// Expansion happens only for MRP-planned, in-house-produced items. Other items stay as
			// leaves.
			if (producedItemRow.PlanningSystemSBO != VVPlanningSystemEnum.MRP || producedItemRow.ProcurementMethodSBO != VVProcurementMethodEnum.InHouseProduction)
				return;

			foreach (ProductTrees_LinesObjectRow prodTreeLinesRow in prodTreeProducedItemObject.ProductTrees_Lines) {
				// Only lines of this row type become child parts, the same filter AddProdDataPart
				// uses to record dependencies.
				if (prodTreeLinesRow.RowType == VVBOMRowTypeEnum.ResourceItem) {

					var subPart = new FPProducedPart();
					subPart.Parent = mainPart;
					mainPart.Children.Add(subPart);
					subPart.ItemCode = prodTreeLinesRow.ItemCodeSBO;
					subPart.Quantity = mainPart.Quantity * prodTreeLinesRow.QuantitySBO / prodTreeProducedItemObject.QuantitySBO;
					subPart.PlanDay = mainPart.PlanDay;
					subPart.AssemblyWorkCenter = mainPart.AssemblyWorkCenter;
					subPart.MainProductItemCode = mainPart.MainProductItemCode;
					subPart.MainProductShift = mainPart.MainProductShift;
					subPart.ConsignationSize = prodTreeLinesRow.ConsignationSize;
					subPart.AllocatedDay = mainPart.AllocatedDay;
					subPart.Shift = mainPart.Shift;
					subPart.IsRoundingItem = mainPart.IsRoundingItem;
					subPart.OrderingSequence = mainPart.OrderingSequence;
					subPart.TeamIdentifier = mainPart.TeamIdentifier;
					AddProdDataPart(subPart);
					// Registers the child before recursing, so the whole subtree is added
					// depth-first.
					AddChildParts(subPart);
				}
			}
		}

		private void AddProdDataPart(FPProducedPart mainPart) {
			FPProducedItem prodItem;
			// The item entry is created and filled from item master data the first time a code is
			// seen. Later parts are only appended to it.
			if (!myProdData.TryGetValue(mainPart.ItemCode, out prodItem)) {
				prodItem=new FPProducedItem();
				prodItem.ItemCode=mainPart.ItemCode;
				ItemsRow producedItemRow = GetItem(mainPart.ItemCode);
				prodItem.ProductionMultiple=producedItemRow.OrderMultipleSBO;
				prodItem.ItemsPerProductionUnit=producedItemRow.ItemsPerProductionUnit;
				prodItem.ItemSubGroup=producedItemRow.ItemSubGroup;
				prodItem.ItemGroup=producedItemRow.ItemsGroupCodeSBO;
				ProductTreesObjectRow producedItemBOM=GetBOM(mainPart.ItemCode);
				if (producedItemBOM != null) {
					foreach (ProductTrees_LinesObjectRow prodTreesLinesRow in producedItemBOM.ProductTrees_Lines) {
						if (prodTreesLinesRow.RowType == VVBOMRowTypeEnum.ResourceItem) {
							// Dependency edges read later by SortProductData.
							prodItem.DependsOnItems.Add(prodTreesLinesRow.ItemCodeSBO);
						}
					}
				}
				myProdData.Add(mainPart.ItemCode, prodItem);
			}
			prodItem.Parts.Add(mainPart);
		}

		private decimal GetMainProductItemsPerProductionUnit(string itemCode){
			ProductTreesObjectRow prodTreeProducedItemObject = GetBOM(itemCode);
			// A main product must have a BOM, because its quantity is expressed in BOM header
			// units.
			if (prodTreeProducedItemObject == null)
				throw new Exception("BOM not found for item: " + itemCode);
			// The BOM header quantity is used as the number of items per production unit.
			return prodTreeProducedItemObject.QuantitySBO;
		}

		private void PlanDays_LoadAndPrepareData(List<ProductionRequirementEntry> mainProducts) {
			foreach (ProductionRequirementEntry product in mainProducts) {
				FPProducedPart mainPart = new FPProducedPart();
				mainPart.ItemCode=product.ItemCode;
				// Converts production units to items. Example: 3 units with a BOM quantity of 24
				// give 72.
				mainPart.Quantity=product.Quantity * GetMainProductItemsPerProductionUnit(product.ItemCode);
				mainPart.PlanDay=product.Day;
				mainPart.AssemblyWorkCenter=product.SignificantWorkCenter;
				mainPart.MainProductShift=product.Shift;
				mainPart.MainProductItemCode=product.ItemCode;
				mainPart.AllocatedDay=product.Day;
				mainPart.Shift=product.Shift;
				mainPart.SetupTimeMinutes=product.SetupTimeMinutes;
				mainPart.OrderingSequence=product.OrderingSequence;
				mainPart.TeamIdentifier=product.TeamIdentifier;
				AddProdDataPart(mainPart);
				AddChildParts(mainPart);
			}
			// Runs after every part exists, because order quantities are added onto matching
			// parts.
			PlanDays_LoadExistingProductionOrders();
		}

		private void PlanDays_FindAndUpdateProdData(ProductionOrdersObjectRow prodOrder, ProductionOrderChainLinesRow crow) {
			FPProducedItem prodItem;
			if (myProdData.TryGetValue(prodOrder.ItemNoSBO, out prodItem)) {
				foreach (FPProducedPart prodPart in prodItem.Parts) {
					// A chain line matches on plan day, main product item, work center and main
					// product shift (both ignoring case), and on an exact consignation size.
					if (prodPart.PlanDay == crow.PlanDay && prodPart.MainProductItemCode == crow.ChainToItemCode &&
						BxCoreUtility.StringCompareCaseInsensitive(prodPart.AssemblyWorkCenter, crow.AssemblyWorkCenter) == 0 &&
						prodPart.ConsignationSize == crow.ConsignationSize && BxCoreUtility.StringCompareCaseInsensitive(prodPart.MainProductShift, crow.ChainToShift) == 0) {
						// A consignation size of 0 is treated as 1. Example: 4 consignations of
						// size 12 add 48.
						decimal consSize = crow.ConsignationSize == 0 ? 1 : crow.ConsignationSize;
						prodPart.ProductionOrderPlannedQuantity+=crow.PlannedQuantityInConsUoM * consSize;
						prodPart.ProductionOrderCompletedQuantity+=crow.CompletedQuantityInConsUoM * consSize;
						// Only the first matching part is updated. Lines with no match are
						// ignored.
						break;
					}
				}
			}
		}

		private void PlanDays_LoadExistingProductionOrders(){
			DateTime dtmNow = Session.GetDateTimeNow();
			ProdOrderParams prodOrderParams = new ProdOrderParams
			{
				DateFrom = dtmNow.Date.AddDays(-14),
				DateTo = dtmNow.AddDays(180),
				IsReleased = true
			};

			ProductionOrdersObjectList prodOrders = BLL.ProdOrdersQueryFilterWithLines(Session, prodOrderParams);
			if (prodOrders.Count == 0)
				return;

			List<int> prodOrderDocEntries=new List<int>();
			foreach (ProductionOrdersObjectRow prodOrder in prodOrders) {
				prodOrderDocEntries.Add(prodOrder.AbsoluteEntrySBO);
			}
			ProductionOrderChainLinesDataTable chainLinesDataTable=BLL.ProductionOrderChainLines_QueryForProductionOrders(Session, prodOrderDocEntries);
			BxDictionary<int, List<ProductionOrderChainLinesRow>> docEntry2ChainLines=
				new BxDictionary<int, List<ProductionOrderChainLinesRow>>();
			// The list is rebuilt so that only orders that have chain lines are loaded again.
			prodOrderDocEntries=new List<int>();
			foreach(ProductionOrderChainLinesRow crow in chainLinesDataTable) {
				List<ProductionOrderChainLinesRow> chainLinesForProdOrder;
				if (!docEntry2ChainLines.TryGetValue(crow.ProductionOrderDocEntry, out chainLinesForProdOrder)) {
					docEntry2ChainLines.Add(crow.ProductionOrderDocEntry, chainLinesForProdOrder=new List<ProductionOrderChainLinesRow>());
					prodOrderDocEntries.Add(crow.ProductionOrderDocEntry);
				}
				chainLinesForProdOrder.Add(crow);
			}
			prodOrders = BLL.ProdOrdersQueryByDocEntries(Session, prodOrderDocEntries);
			foreach (ProductionOrdersObjectRow prodOrder in prodOrders) {
				List<ProductionOrderChainLinesRow> chainLines;
				if (docEntry2ChainLines.TryGetValue(prodOrder.AbsoluteEntrySBO, out chainLines)) {
					// For an order with a single chain line, a missing completed quantity in
					// consignation units is derived from the order's completed quantity. Example:
					// 30 completed with size 12 gives 2.5.
					if (chainLines.Count == 1) {
						decimal consSize = chainLines[0].ConsignationSize == 0 ? 1 : chainLines[0].ConsignationSize;
						if (chainLines[0].CompletedQuantityInConsUoM == 0 && prodOrder.CompletedQuantitySBO > 0){
                                chainLines[0].CompletedQuantityInConsUoM = prodOrder.CompletedQuantitySBO / consSize;
                            }
					}
					foreach (ProductionOrderChainLinesRow crow in chainLines) {
						PlanDays_FindAndUpdateProdData(prodOrder, crow);
					}
				}
			}
		}


		/// <param name="value">Hodnota na zaokrúhlenie</param>
		public static Decimal RoundQuantity(Decimal value){
			// Delegates to Round.
			return Round(value);
		}

		private List<FPMessage> GetMessages(string queryName, DateTime dateTime){
			using (BxDALInterfaces.BxIADONETTransaction trans=StartADONETReadOnlyTransaction()){
				try {
					List<string> columnNames=new List<string>();
					columnNames.Add("Time");
					columnNames.Add("WorkCenter");
					columnNames.Add("Message");
					columnNames.Add("Severity");

					Dictionary<string, string> queryParams=new Dictionary<string, string>();
					// The time parameter is packed as hour*100+minute. For example, 14:05 becomes
					// 1405, and Time is decoded the same way below.
					queryParams.Add("[%1]", dateTime.ToString("yyyyMMdd"));
					queryParams.Add("[%2]", (dateTime.Hour*100+dateTime.Minute).ToString());

					var queryResult=BLL.UserQueryExecute(trans, queryName, null, columnNames, queryParams);

					List<FPMessage> result=new List<FPMessage>();
					if (queryResult!=null) {
						foreach (var row in queryResult) {
							FPMessage message=new FPMessage();
							int time=System.Convert.ToInt32(row["Time"]);
							// Decoded times are placed on today's date, whatever date was
							// requested.
							message.Time=DateTime.Today.AddHours(time/100).AddMinutes(time%100);
							message.WorkCenterCode=System.Convert.ToString(row["WorkCenter"]);
							message.Message=System.Convert.ToString(row["Message"]);
							// Severity is requested but not read, and every message is marked as
							// an overload.
							message.MessageType=FPMessageType.Overload;
							result.Add(message);
						}
					}

					// Commit ends the read-only transaction. Any failure rolls back and is
					// rethrown wrapped with the original as the inner exception.
					trans.Commit();
					return result;
				} catch (Exception ex) {
					trans.Rollback();
					throw new Exception("Error", ex);
				}
			}
		}

		private List<FPAssemblyLineMaterialQuantity> GetAssemblyLineMaterialQuantities(string queryName, string assemblyLineCode, DateTime date){
			using (BxDALInterfaces.BxIADONETTransaction trans=StartADONETReadOnlyTransaction()){
				try {
					List<string> columnNames=new List<string>();
					columnNames.Add("ItemCode");
					columnNames.Add("Quantity");

					Dictionary<string, string> queryParams=new Dictionary<string, string>();
					// Query parameters are the line code and the date as yyyyMMdd. A null result
					// yields an empty list.
					queryParams.Add("[%1]", assemblyLineCode);
					queryParams.Add("[%2]", date.ToString("yyyyMMdd"));

					var queryResult=BLL.UserQueryExecute(trans, queryName, null, columnNames, queryParams);

					List<FPAssemblyLineMaterialQuantity> result=new List<FPAssemblyLineMaterialQuantity>();
					if (queryResult!=null) {
						foreach (var row in queryResult) {
							FPAssemblyLineMaterialQuantity assemblyLineState=new FPAssemblyLineMaterialQuantity();
							assemblyLineState.ItemCode=row["ItemCode"].ToString();
							assemblyLineState.Quantity=System.Convert.ToDecimal(row["Quantity"]);
							result.Add(assemblyLineState);
						}
					}

					trans.Commit();
					return result;
				} catch (Exception ex) {
					trans.Rollback();
					throw new Exception("Error", ex);
				}
			}
		}

		/// <summary>
		/// Updates the given lines in place and returns nothing.
		/// </summary>
		private void GetAssemblyLineStates(string queryName, Dictionary<string, FPAssemblyLine> assemblyLines, DateTime dateTime){
			using (BxDALInterfaces.BxIADONETTransaction trans=StartADONETReadOnlyTransaction()){
				try {
					List<string> columnNames=new List<string>();
					columnNames.Add("WorkCenter");
					columnNames.Add("State");

					Dictionary<string, string> queryParams=new Dictionary<string, string>();
					// Unlike the other queries, the date here is formatted by
					// BxCoreUtility.DateToString.
					queryParams.Add("[%1]", BxCoreUtility.DateToString(dateTime));
					queryParams.Add("[%2]", (dateTime.Hour*100 + dateTime.Minute).ToString());

					var queryResult=BLL.UserQueryExecute(trans, queryName, null, columnNames, queryParams);
					if (queryResult!=null) {
						foreach (var row in queryResult) {
							string workCenter=row["WorkCenter"].ToString();
							int state=Convert.ToInt32(row["State"]);
							FPAssemblyLine assemblyLine;
							if (assemblyLines.TryGetValue(workCenter, out assemblyLine)) {
								// State 1 means busy and 2 means stopped. Other states and work
								// centers not in the dictionary leave the status unchanged.
								if (state==1) assemblyLine.AssemblyLineStatus=FPAssemblyLineStatus.Busy;
								else if (state==2) assemblyLine.AssemblyLineStatus=FPAssemblyLineStatus.Stopped;
							}
						}
					}

					trans.Commit();
				} catch (Exception ex) {
					trans.Rollback();
					throw new Exception("Error", ex);
				}
			}
		}

	}

}
