/*
 * Builds production schedule data and stores daily plans. Items are loaded by their configured
 * groups. Component production orders are linked to main-product orders, by PDC bookings when
 * enabled and otherwise to the first main order on the same product and line that has no
 * allocations. Time allocations are then projected per operation line, using shared clocks per
 * assembly line and per team. CreateAllocationsForProductionOrders takes an order list such as the
 * sorted main orders from ChainMainAndComponentProductionOrders and uses the team identifiers set
 * there. Each database method runs in its own ADO.NET transaction that commits on success, and on
 * failure rolls back and rethrows the error wrapped in a new exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using BxLibCore;

using BxPPSDataSets;

using BxDALInterfaces;

using BxPPS_DAL;
using System.Diagnostics;

namespace TorveRex
{
	public partial class FlexProd
	{
		/// <summary>
		/// Runs the named user query with the placeholders [%1] date as yyyyMMdd, [%2] time as
		/// hour*100+minute, [%3] product code and [%4] daily sequence, and returns the Quantity
		/// column of the result.
		/// </summary>
		private decimal GetCompletedQuantityForProduct(string queryName, string productCode, int dailySequence, DateTime dateTime) {
			using (BxIADONETTransaction adonetTransaction = this.StartADONETReadOnlyTransaction()) {
				try {
					List<string> columnNames = new List<string>();
					columnNames.Add("Quantity");

					Dictionary<string, string> parameters = (new Dictionary<string, string>());
					parameters.Add("[%1]", dateTime.ToString("yyyyMMdd"));
					// The time is sent as a plain number without leading zeros, e.g. 09:07 becomes
					// 907 and 14:05 becomes 1405.
					parameters.Add("[%2]", (dateTime.Hour * 100 + dateTime.Minute).ToString());
					parameters.Add("[%3]", productCode);
					parameters.Add("[%4]", dailySequence.ToString());

					List<Dictionary<string, object>> result = this.BLL.UserQueryExecute(adonetTransaction, queryName, null, columnNames, parameters);

					decimal completedQuantity = 0;
					// A quantity is read only when exactly one row comes back; no rows, or several
					// rows, leave the result at 0.
					if (result != null && result.Count == 1) {
						completedQuantity = Convert.ToDecimal(result[0]["Quantity"]);
					}

					// Even this read-only transaction is committed before returning, so that it is
					// closed before the using block disposes of it.
					adonetTransaction.Commit();

					return completedQuantity;
				} catch (Exception ex) {
					adonetTransaction.Rollback();
					// Any failure, including a Quantity value that Convert.ToDecimal cannot
					// convert, is rethrown wrapped with the message "Error".
					throw new Exception("Error", ex);
				}
			}
		}

		/// <summary>
		/// Returns the items of all configured item groups, keyed by item code; a repeated item
		/// code in the query result makes Dictionary.Add throw.
		/// </summary>
		public Dictionary<string, FPItem> GetItemsByItemCode(ProductionDisplayConfiguration configuration) {
			Dictionary<string, FPItem> itemsByItemCode = new Dictionary<string, FPItem>();

			string itemGroupsQueryCriteria = null;
			foreach (int itemGroup in configuration.ItemGroups) {
				// Only the first group is added without an " OR " separator, so groups 100 and 105
				// give "clause(100) OR clause(105)"; with no groups the criteria stay null.
				if (itemGroupsQueryCriteria == null) {
					itemGroupsQueryCriteria = "";
				} else {
					itemGroupsQueryCriteria += " OR ";
				}
				itemGroupsQueryCriteria += BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.Items.ItemsGroupCodeSBOColumn, itemGroup);
			}

			BxPPSDataSet.ItemsDataTable itemsTable = this.BLL.ItemsQuery(this.Session, false, itemGroupsQueryCriteria);

			foreach (BxPPSDataSet.ItemsRow row in itemsTable) {
				FPItem item = new FPItem();
				item.ItemCode = row.ItemCodeSBO;
				item.ItemName = row.ItemNameSBO;
				item.ItemGroup = row.ItemsGroupCodeSBO;
				item.InventoryUoM = row.InventoryUOMSBO;
				item.ItemsPerProductionUnit = row.ItemsPerProductionUnit;

				itemsByItemCode.Add(item.ItemCode, item);
			}

			return itemsByItemCode;
		}

		/// <summary>
		/// Sorts orders into main and component orders, links components to main orders and returns
		/// the main orders sorted by FPPRoductionOrderComparer. Orders whose product code is not in
		/// itemsByItemCode are ignored completely.
		/// </summary>
		public List<FPProductionOrder> ChainMainAndComponentProductionOrders(ProductionLandscape landscape, Dictionary<string, FPItem> itemsByItemCode, DateTime serverTime, bool usePDCBookings) {
			List<FPProductionOrder> mainPOs = new List<FPProductionOrder>();
			List<FPProductionOrder> componentPOs = new List<FPProductionOrder>();
			Dictionary<string, List<FPProductionOrder>> mainProductPOsByChain = new Dictionary<string, List<FPProductionOrder>>();
			Dictionary<int, FPProductionOrder> mainProductPOsByDocEntry = new Dictionary<int, FPProductionOrder>();
			Dictionary<int, FPProductionOrder> POsByDocEntry = new Dictionary<int, FPProductionOrder>();

			foreach (FPProductionOrder productionOrder in landscape.ProductionOrders) {
				FPItem item;
				if (itemsByItemCode.TryGetValue(productionOrder.ProductCode, out item)) {
					// An order counts as a main order when its item group equals
					// MainProductItemGroup; otherwise it is a component order only if its group is
					// one of the configured ItemGroups.
					if (item.ItemGroup == landscape.Configuration.MainProductItemGroup) {
						//This is a main product production order

						productionOrder.MainProductCode = productionOrder.ProductCode;

						// A chain groups main orders by product and assembly line, e.g. product P1
						// on line L2 gives key "P1-L2".
						string chainKey = productionOrder.ProductCode + "-" + productionOrder.AssemblyLineCode;
						List<FPProductionOrder> rangePOs;
						if (!mainProductPOsByChain.TryGetValue(chainKey, out rangePOs)) mainProductPOsByChain.Add(chainKey, rangePOs = new List<FPProductionOrder>());

						rangePOs.Add(productionOrder);
						mainProductPOsByDocEntry.Add(productionOrder.DocEntry, productionOrder);
						mainPOs.Add(productionOrder);
					} else if (landscape.Configuration.ItemGroups.Contains(item.ItemGroup)) {
						//This is a component production order
						componentPOs.Add(productionOrder);
					}
					
					// Every order whose item is known is indexed here, including orders in other
					// groups, so bookings for any of them can create allocations; a duplicate
					// DocEntry throws.
					POsByDocEntry.Add(productionOrder.DocEntry, productionOrder);
				}
			}

			//Remaining component pos are those which don't have a relation, 
			//e.g. they were yet not started, or they are 'normal' production orders
			List<FPProductionOrder> remainingComponentProductionOrders = new List<FPProductionOrder>();
			Dictionary<int, FPEmployee> employees = this.GetEmployees();

			if (usePDCBookings) {
				serverTime = AddAllocationObjectsByPDCBookings(landscape, serverTime, POsByDocEntry, employees);
				serverTime = ChainProductionOrdersByPDCBookings(serverTime, componentPOs, mainProductPOsByChain, mainProductPOsByDocEntry, remainingComponentProductionOrders);
			} else {
				// Without PDC bookings every component order goes to the matching pass by chain
				// below.
				remainingComponentProductionOrders = componentPOs;
			}

			foreach (FPProductionOrder componentPO in remainingComponentProductionOrders) {
				FPProductionOrder mainPOtoAttach = null;

				// The component's MainProductCode is used so that its key meets the key built from
				// a main order's ProductCode.
				string chainKey = componentPO.MainProductCode + "-" + componentPO.AssemblyLineCode;
				List<FPProductionOrder> rangePOs;
				if (mainProductPOsByChain.TryGetValue(chainKey, out rangePOs)) {
					foreach (FPProductionOrder mainPO in rangePOs) {
						// Main orders that already got an allocation, e.g. from a booking, are
						// skipped; only the first main order without allocations takes the
						// component.
						if (mainPO.Allocations.Count == 0) {
							mainPOtoAttach = mainPO;
							break;
						}
					}

					if (mainPOtoAttach != null) {
						// Removing the chosen main order from its chain means it can take no other
						// component in this pass.
						rangePOs.Remove(mainPOtoAttach);

						MergeComponentProductionOrder(componentPO, mainPOtoAttach);
					}
				}
			}

			foreach (FPProductionOrder mainPO in mainPOs) {
				// Orders without an ordering sequence get 999 and, if they lack a team, a new
				// unique team identifier, so each one gets its own team clock during allocation
				// planning.
				if (mainPO.OrderingSequence == 0) {
					mainPO.OrderingSequence = 999;

					if (String.IsNullOrEmpty(mainPO.TeamIdentifier)) mainPO.TeamIdentifier = Guid.NewGuid().ToString();
				}
			}

			mainPOs.Sort(new FPPRoductionOrderComparer());

			return mainPOs;
		}

		/// <summary>
		/// Loads all employees keyed by employee number; a duplicate number makes Dictionary.Add
		/// throw.
		/// </summary>
		private Dictionary<int, FPEmployee> GetEmployees() {
			Dictionary<int, FPEmployee> employees = new Dictionary<int,FPEmployee>();

			BxPPSDataSet.EmployeesDataTable table = this.BLL.EmployeesQuery(this.Session, null);
			foreach (BxPPSDataSet.EmployeesRow row in table.Rows) {
				FPEmployee employee = new FPEmployee();
				employee.EmployeeNumber = row.EmployeeIDSBO;
				employee.FirstName = row.FirstNameSBO;
				employee.LastName = row.LastNameSBO;

				employees.Add(employee.EmployeeNumber, employee);
			}

			return employees;
		}

		/// <summary>
		/// For each booking on a known order at an assembly line or a (hidden) preparation work
		/// center, finds the first operation line whose ItemCode equals the booking's
		/// OperationCode. It replaces the order's allocations with one allocation that starts at
		/// the posting time.
		/// </summary>
		private static DateTime AddAllocationObjectsByPDCBookings(ProductionLandscape landscape, DateTime serverTime, Dictionary<int, FPProductionOrder> prodOrdersByDocEntry, Dictionary<int, FPEmployee> employees) {
			foreach (FPPDCBooking booking in landscape.PDCBookings) {
				FPProductionOrder prodOrder;
				if (prodOrdersByDocEntry.TryGetValue(booking.DocEntry, out prodOrder)) {
					if (landscape.Configuration.AssemblyLines.Contains(booking.WorkCenterCode) ||
						landscape.Configuration.PreparationWorkCenters.Contains(booking.WorkCenterCode) ||
						landscape.Configuration.PreparationWorkCentersHidden.Contains(booking.WorkCenterCode)) {
							foreach (FPProductionOrderLine opl in prodOrder.OperationLines) {
								if (opl.ItemCode == booking.OperationCode) {
									FPAllocation alloc = new FPAllocation();
									alloc.DocEntry = booking.DocEntry;
									alloc.From = booking.PostingDateTime;
									alloc.WorkCenterCode = booking.WorkCenterCode;
									// The duration comes from the operation line, e.g. posted at
									// 08:00 with 1800 seconds gives 08:00–08:30; if serverTime is
									// 09:00 the allocation is Done.
									alloc.To = alloc.From.AddSeconds(opl.TotalJobSecondsWithBeforeAfter);

									if (alloc.To < serverTime) {
										alloc.AllocationStatus = FPAllocationStatus.Done;
									} else {
										alloc.AllocationStatus = FPAllocationStatus.Planned;
									}

									alloc.EmployeeNumber = booking.EmployeeNumber;
									// For hidden preparation centers the line's
									// PreferredWorkCenter is set to the booked center, so that
									// CreateRemainAllocationsForProductionOrder can later match
									// the allocation's WorkCenterCode to this line.
									if (landscape.Configuration.PreparationWorkCentersHidden.Contains(booking.WorkCenterCode)) opl.PreferredWorkCenter = booking.WorkCenterCode;

									FPEmployee employee;
									if (employees.TryGetValue(booking.EmployeeNumber, out employee)) {
										alloc.EmployeeFirstName = employee.FirstName;
										alloc.EmployeeLastName = employee.LastName;
									} else {
										// Bookings by unknown employees keep the number but get
										// empty names.
										alloc.EmployeeFirstName = "";
										alloc.EmployeeLastName = "";
									}

									// Clearing first means that when several bookings match the
									// same order, the last matching booking in list order decides
									// the single allocation.
									prodOrder.Allocations.Clear();
									prodOrder.Allocations.Add(alloc);
									break;
								}
							}
					}
				}
			}
			return serverTime;
		}

		/// <summary>
		/// Links components to main orders using the component-to-main DocEntry map from
		/// FlexProdCustom. Components that are not merged are appended to
		/// remainingComponentProductionOrders, which the caller passes in and reads afterwards.
		/// </summary>
		private DateTime ChainProductionOrdersByPDCBookings(DateTime serverTime, List<FPProductionOrder> componentPOs, Dictionary<string, List<FPProductionOrder>> mainProductPOsByChain, Dictionary<int, FPProductionOrder> mainProductPOsByDocEntry, List<FPProductionOrder> remainingComponentProductionOrders) {
			Dictionary<int, int> docEntriesByDocEntry = FlexProdCustom.GetProdOrderChainByPDCBookings(serverTime);

			Set<int> attachedMainPOs = new Set<int>();

			foreach (FPProductionOrder compPO in componentPOs) {
				bool wasMergedIntoMainPO = false;

				int mainPODocEntry;
				if (docEntriesByDocEntry.TryGetValue(compPO.DocEntry, out mainPODocEntry)) {
					// Only components that already carry an allocation, i.e. booked ones, are
					// merged by booking.
					if (compPO.Allocations.Count > 0) {
						FPProductionOrder existingMainPO;
						if (mainProductPOsByDocEntry.TryGetValue(mainPODocEntry, out existingMainPO)) {
							// A second component mapped to a main order that is already attached
							// is not merged and falls through to the remaining list.
							if (attachedMainPOs.Contains(existingMainPO.DocEntry)) {
							} else {
								wasMergedIntoMainPO = true;
								
								MergeComponentProductionOrder(compPO, existingMainPO);

								attachedMainPOs.Add(existingMainPO.DocEntry);

								string chainKey = existingMainPO.ProductCode + "-" + existingMainPO.AssemblyLineCode;
								List<FPProductionOrder> existingLists;
								// The merged main order leaves its chain list so the chain
								// matching pass in ChainMainAndComponentProductionOrders cannot
								// give it another component.
								if (mainProductPOsByChain.TryGetValue(chainKey, out existingLists)) existingLists.Remove(existingMainPO);
							}
						}
					}
				}
				if (!wasMergedIntoMainPO) remainingComponentProductionOrders.Add(compPO);
			}

			return serverTime;
		}

		/// <summary>
		/// Projects allocations for orders in list order. Each configured assembly line has a clock
		/// starting at startTime, and each team has a clock. An order starts no earlier than the
		/// later of its line's and its team's clock, and both clocks move forward as orders are
		/// placed. Orders on unconfigured lines, or without an operation line on their assembly
		/// line, are skipped.
		/// </summary>
		public void CreateAllocationsForProductionOrders(List<FPProductionOrder> productionOrders, ProductionLandscape landscape, DateTime startTime, bool onlyPlanning) {
			Dictionary<string, DateTime> assemblyLineCurrentTimes = new Dictionary<string, DateTime>();
			Dictionary<string, DateTime> teamCurrentTimes = new Dictionary<string, DateTime>();

			foreach (string assemblyLineCode in landscape.Configuration.AssemblyLines) {
				assemblyLineCurrentTimes.Add(assemblyLineCode, startTime);
			}

			foreach (FPProductionOrder productionOrder in productionOrders) {
				if (landscape.Configuration.AssemblyLines.Contains(productionOrder.AssemblyLineCode)) {
					FPProductionOrderLine assemblyOperationLine = this.GetAssemblyOperationLine(productionOrder);
	
					if (assemblyOperationLine != null) {
						if (productionOrder.TeamIdentifier == null) {
							Debug.WriteLine("TeamID is null, ProdOrder=" + productionOrder.DocEntry + " " + productionOrder.MainProductCode + " " + productionOrder.ProductCodeOriginal);
							productionOrder.TeamIdentifier = new Guid().ToString();
						}

						int assemblyOperationLineIndex = productionOrder.OperationLines.IndexOf(assemblyOperationLine);
						
						DateTime assemblyTime = assemblyLineCurrentTimes[productionOrder.AssemblyLineCode];
						DateTime teamTime;
						if (teamCurrentTimes.TryGetValue(productionOrder.TeamIdentifier, out teamTime)) {
							// E.g. line clock 10:00 and team clock 11:30 give an assembly start of
							// 11:30, so a team never works on two orders at once.
							if (teamTime > assemblyTime) assemblyTime = teamTime;
						}

						// Orders that already have allocations continue from them, unless
						// onlyPlanning asks for a full projection from scratch.
						if (productionOrder.Allocations.Count > 0 && !onlyPlanning) {
							this.CreateRemainAllocationsForProductionOrder(assemblyLineCurrentTimes, teamCurrentTimes, productionOrder, assemblyOperationLine, assemblyTime);
						} else {
							this.CreateAllAllocationsForProductionOrder(startTime, assemblyLineCurrentTimes, teamCurrentTimes, productionOrder, assemblyOperationLine, assemblyOperationLineIndex, assemblyTime, onlyPlanning);
						}
					}
				}
			}
		}

		/// <summary>
		/// Continues an order from its last allocation. The operation line whose
		/// PreferredWorkCenter matches that allocation's work center is found, and each following
		/// line is placed directly after the one before it. If no line matches, nothing is added,
		/// but the clocks are still updated.
		/// </summary>
		private void CreateRemainAllocationsForProductionOrder(Dictionary<string, DateTime> assemblyLineCurrentTimes, Dictionary<string, DateTime> teamCurrentTimes, FPProductionOrder productionOrder, FPProductionOrderLine assemblyOperationLine, DateTime assemblyTime) {
			FPAllocation lastAllocation = productionOrder.Allocations[productionOrder.Allocations.Count - 1];

			FPProductionOrderLine lastOpLine = null;
			
			foreach (FPProductionOrderLine line in productionOrder.OperationLines) {
				if (line.PreferredWorkCenter == lastAllocation.WorkCenterCode) {
					lastOpLine = line;
					break;
				}
			}

			if (lastOpLine != null) {
				DateTime lastTime = lastAllocation.To;
				for (int i = productionOrder.OperationLines.IndexOf(lastOpLine) + 1; i < productionOrder.OperationLines.Count; i++) {
					FPProductionOrderLine operationLine = productionOrder.OperationLines[i];

					if (assemblyOperationLine == operationLine) {
						// The assembly operation may not start before the line and team are free,
						// e.g. lastTime 09:00 and assemblyTime 10:00 start it at 10:00.
						if (lastTime < assemblyTime) lastTime = assemblyTime;
					}

					FPAllocation allocation = this.CreateAllocationFromOperationLine(operationLine, lastTime, true, productionOrder, FPAllocationStatus.ExtrapolatedForPlanning);
					productionOrder.Allocations.Add(allocation);
					lastTime = allocation.To;
				}
			}
			
			// The line clock moves to the latest end among the order's allocations on the assembly
			// center, and the team clock is set to that same value.
			foreach (FPAllocation allocation in productionOrder.Allocations) {
				if (allocation.WorkCenterCode == assemblyOperationLine.PreferredWorkCenter) {
					DateTime assemblyLineTime = assemblyLineCurrentTimes[assemblyOperationLine.PreferredWorkCenter];
					if (assemblyLineTime < allocation.To) assemblyLineTime = allocation.To;

					assemblyLineCurrentTimes[assemblyOperationLine.PreferredWorkCenter] = assemblyLineTime;
					teamCurrentTimes[productionOrder.TeamIdentifier] = assemblyLineTime;
				}
			}
		}

		/// <summary>
		/// Places the assembly operation forward from assemblyTime and the operations before it
		/// backward, each one ending when the next starts. If this would begin before startTime,
		/// the whole chain is shifted later by the gap.
		/// </summary>
		private void CreateAllAllocationsForProductionOrder(DateTime startTime, Dictionary<string, DateTime> assemblyLineCurrentTimes, Dictionary<string, DateTime> teamCurrentTimes, FPProductionOrder productionOrder, FPProductionOrderLine assemblyOperationLine, int assemblyOperationLineIndex, DateTime assemblyTime, bool onlyPlanning) {
			List<FPAllocation> addedAllocations = new List<FPAllocation>();

			FPAllocation assemblyAllocation = this.CreateAllocationFromOperationLine(assemblyOperationLine, assemblyTime, true, productionOrder, FPAllocationStatus.Extrapolated);
			addedAllocations.Add(assemblyAllocation);
			
			DateTime lastTime = assemblyAllocation.From;

			for (int r = assemblyOperationLineIndex - 1; r > -1; r--) {
				FPAllocation allocation = this.CreateAllocationFromOperationLine(productionOrder.OperationLines[r], lastTime, false, productionOrder, FPAllocationStatus.Extrapolated);
				addedAllocations.Insert(0, allocation);
				lastTime = allocation.From;
			}

			// E.g. startTime 06:00, assembly at 06:00 and two one-hour preparations give a first
			// start of 04:00; everything moves two hours, so assembly runs from 08:00.
			if (lastTime < startTime) {
				//Some work center would operate before the start time. Add (start time - work center time) for each time.
				foreach (FPAllocation allocation in addedAllocations) {
					allocation.From = allocation.From.AddSeconds((startTime - lastTime).TotalSeconds);
					allocation.To = allocation.To.AddSeconds((startTime - lastTime).TotalSeconds);
				}
			}

			// The assembly allocation is part of addedAllocations, so this end time already
			// includes any shift; the operations after assembly do not move either clock.
			DateTime newAssemblyLineTime = assemblyAllocation.To;
			assemblyLineCurrentTimes[assemblyOperationLine.PreferredWorkCenter] = newAssemblyLineTime;
			teamCurrentTimes[productionOrder.TeamIdentifier] = newAssemblyLineTime;

			// In planning mode only the planned fields are written and the order's existing
			// allocations stay untouched.
			if (onlyPlanning) {
				productionOrder.PlannedFrom = assemblyAllocation.From;
				productionOrder.PlannedTo = assemblyAllocation.To;

				// addedAllocations always holds at least the assembly allocation, so its first
				// entry is the earliest preparation, or the assembly itself when it is the first
				// line.
				if (addedAllocations.Count > 0) productionOrder.FirstPreparationPlannedFrom = addedAllocations[0].From;
			} else {
				productionOrder.Allocations = addedAllocations;

				// Operations after assembly follow one after another, starting at the assembly
				// end.
				for (int prt = assemblyOperationLineIndex + 1; prt < productionOrder.OperationLines.Count; prt++) {
					FPAllocation allocation = this.CreateAllocationFromOperationLine(productionOrder.OperationLines[prt], newAssemblyLineTime, true, productionOrder, FPAllocationStatus.Extrapolated);
					productionOrder.Allocations.Add(allocation);
					newAssemblyLineTime = allocation.To;
				}

				if (addedAllocations.Count > 0) productionOrder.FirstPreparationExpectedRealFrom = addedAllocations[0].From;
			}
		}

		/// <summary>
		/// Returns the first operation line that runs on the order's assembly line, or null if
		/// there is none.
		/// </summary>
		private FPProductionOrderLine GetAssemblyOperationLine(FPProductionOrder productionOrder) {
			FPProductionOrderLine assemblyOperationLine = null;

			foreach (FPProductionOrderLine line in productionOrder.OperationLines) {
				if (line.PreferredWorkCenter == productionOrder.AssemblyLineCode) {
					assemblyOperationLine = line;
					break;
				}
			}

			return assemblyOperationLine;
		}

		/// <summary>
		/// With isStartTime the given time is the start; otherwise it is the end and the start is
		/// computed backward, e.g. 3600 seconds at 10:00 gives 10:00–11:00 or 09:00–10:00.
		/// </summary>
		private FPAllocation CreateAllocationFromOperationLine(FPProductionOrderLine operationLine, DateTime time, bool isStartTime, FPProductionOrder productionOrder, FPAllocationStatus allocationStatus) {
			FPAllocation allocation = new FPAllocation();
			allocation.AllocationStatus = allocationStatus;
			allocation.DocEntry = productionOrder.DocEntry;
			allocation.DocEntryOriginal = operationLine.DocEntryOriginal;
			allocation.WorkCenterCode = operationLine.PreferredWorkCenter;

			if (isStartTime) {
				allocation.From = time;
				allocation.To = time.AddSeconds(operationLine.TotalJobSecondsWithBeforeAfter);
			} else {
				allocation.To = time;
				allocation.From = time.AddSeconds(- operationLine.TotalJobSecondsWithBeforeAfter);
			}

			return allocation;
		}

		/// <summary>
		/// Replaces each main product requirement with two clones, AM and PM, that take their
		/// quantities from the group with the same day, product and assembly line. Only the
		/// MainProducts list is filled from mpp here.
		/// </summary>
		public MaterialPlanningParameters SplitMaterialPlanningParametersByShift(MaterialPlanningParameters mpp, List<FPProductionOrderGroup> groupedOrders) {
			MaterialPlanningParameters newMPP = new MaterialPlanningParameters();

			foreach (ProductionRequirementEntry pent in mpp.MainProducts) {
				FPProductionOrderGroup group = groupedOrders.Find(x => x.PlanDay == pent.Day && x.ProductCode == pent.ItemCode && x.AssemblyLineCode == pent.SignificantWorkCenter);
				// A requirement without a matching group gets no entry in the result, only a debug
				// message.
				if (group == null) {
					System.Diagnostics.Debug.WriteLine("Cannot find group: " + pent.ItemCode + ", " + pent.Day);
					continue;
				}

				ProductionRequirementEntry newPent = (ProductionRequirementEntry)pent.Clone();
				newPent.Shift = SHIFT_AM;
				newPent.Quantity = group.ShiftQuantityAM;
				newMPP.MainProducts.Add(newPent);

				newPent = (ProductionRequirementEntry)pent.Clone();
				newPent.Shift = SHIFT_PM;
				newPent.Quantity = group.ShiftQuantityPM;
				newMPP.MainProducts.Add(newPent);
			}

			return newMPP;
		}

		/// <summary>
		/// Null criteria read every change reason row.
		/// </summary>
		public BxPPSDataSet.FPDailyPlanChangeReasonsDataTable DailyPlanChangeReasons_QueryAll() {
			using (BxIADONETTransaction adonetTransaction = this.StartADONETReadOnlyTransaction()) {
				try {
					BxPPSDataSet.FPDailyPlanChangeReasonsDataTable result = adonetTransaction.QueryDataTable<BxPPSDataSet.FPDailyPlanChangeReasonsDataTable>(null, null);

					adonetTransaction.Commit();

					return result;
				} catch (Exception ex) {
					adonetTransaction.Rollback();
					throw new Exception("Error", ex);
				}
			}
		}
		/// <summary>
		/// Inserts a single change log row in a writable transaction of its own.
		/// </summary>
		public void DailyPlanChangeLogRow_Add(BxPPSDataSet.FPDailyPlanChangeLogRow row) {
			using (BxIADONETTransaction adonetTransaction = this.StartADONETTransaction()) {
				try {
					adonetTransaction.InsertDataRow(row);

					adonetTransaction.Commit();
				} catch (Exception ex) {
					adonetTransaction.Rollback();
					throw new Exception("Error", ex);
				}
			}
		}

		/// <summary>
		/// Collects the per-day change text for DAYSOFWEEK days starting at dateFrom, all read in
		/// one transaction, and reports majorChange if any day has one.
		/// </summary>
		public string FPDailyPlans_WeekGetChanges(BxPPSDataSet.FPDailyPlansDataTable dailyPlans, DateTime dateFrom, out bool majorChange, bool addRowWithDeletedAssemblyWorkCenterAndZeroQty) {
			using (BxIADONETTransaction transaction = this.StartADONETReadOnlyTransaction()) {
				try {
					// The out parameter is set first because C# requires it to be assigned before
					// the method returns.
					majorChange = false;

					StringBuilder changes = new StringBuilder(string.Empty);
					DateTime planDay = dateFrom;
					// If DAYSOFWEEK were 7, a Monday 15:00 start gives a dayEnd of the next Monday
					// at 00:00, so the days checked are Monday to Sunday.
					DateTime dayEnd = dateFrom.AddDays(DAYSOFWEEK).Date;
					while (planDay.Date < dayEnd) {
						bool dayMajorChange = false;
						changes.Append(this.FPDailyPlans_DayGetChanges(transaction, dailyPlans, planDay, out dayMajorChange, addRowWithDeletedAssemblyWorkCenterAndZeroQty));

						planDay = planDay.AddDays(1);
						if (dayMajorChange) majorChange = true;
					}
					transaction.Commit();

					return changes.ToString();
				} catch (Exception ex) {
					transaction.Rollback();
					throw new Exception(ex.Message, ex);
				}
			}
		}

		/// <summary>
		/// Marks all version 0 rows of the day as released and not modified, then writes them back.
		/// </summary>
		public void FPDailyPlans_UpdateDayReleased(DateTime planDay) {
			using (BxIADONETTransaction transaction = this.StartADONETTransaction()) {
				try {
					string queryCriteria = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.FPDailyPlans.DayColumn, planDay) + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.FPDailyPlans.VersionColumn, 0);
					BxPPSDataSet.FPDailyPlansDataTable table = transaction.QueryDataTable<BxPPSDataSet.FPDailyPlansDataTable>(queryCriteria, null);
					foreach (BxPPSDataSet.FPDailyPlansRow row in table) {
						row.Released = true;
						row.Modified = false;
					}

					transaction.UpdateUserTable(table);
					transaction.Commit();
				} catch (Exception ex) {
					transaction.Rollback();
					throw new Exception(ex.Message, ex);
				}
			}
		}

		/// <summary>
		/// Writes one change log row and saves every day of the week with a reference to it, all in
		/// one transaction, so the log and all days are committed or rolled back together.
		/// </summary>
		public void FPDailyPlans_SaveWeek(BxPPSDataSet.FPDailyPlansDataTable table, BxUserTableCustomRowCollection customFieldsForCodes, DateTime dateFrom, string changeReasonCode, string changeComment, int userSign) {
			using (BxIADONETTransaction transaction = this.StartADONETTransaction()) {
				try {
					BxISequenceService sequenceService = this.GetSequenceService();

					BxPPSDataSet.FPDailyPlanChangeLogDataTable dailyPlansChangeLogTable = BxPPSDataSet.Me.NewFPDailyPlanChangeLogDataTable();
					BxPPSDataSet.FPDailyPlanChangeLogRow dailyPlansChangeLogRow = dailyPlansChangeLogTable.NewFPDailyPlanChangeLogRow();
					// Code and Name both get the next sequence number.
					dailyPlansChangeLogRow.Code = dailyPlansChangeLogRow.Name = sequenceService.GetNextNumber().ToString();

					DateTime dbNow = transaction.DBConnectionParams.GetDateTimeNow();
					dailyPlansChangeLogRow.ChangeDate = dbNow.Date;
					// The change time keeps only hours and minutes of the database time.
					dailyPlansChangeLogRow.ChangeTime = new BxTime(dbNow.Hour, dbNow.Minute);

					dailyPlansChangeLogRow.UserSign = userSign;
					dailyPlansChangeLogRow.Comment = changeComment;
					dailyPlansChangeLogRow.ChangeReasonCode = changeReasonCode;

					transaction.InsertDataRow(dailyPlansChangeLogRow);

					for (DateTime planDay = dateFrom; planDay.Date < dateFrom.AddDays(DAYSOFWEEK).Date; planDay = planDay.AddDays(1)) {
						this.FPDailyPlans_SaveDay(transaction, table, customFieldsForCodes, planDay, dbNow, dailyPlansChangeLogRow.Code);
					}

					transaction.Commit();
				} catch (Exception ex) {
					transaction.Rollback();
					throw new Exception(ex.Message, ex);
				}
			}
		}

		public BxISequenceService GetSequenceService() {
			return BxPPS_DALModulesManager.Get(this.Session).GetSequenceService();
		}

		/// <summary>
		/// Describes the difference between two versions of a plan row as one text line containing
		/// item and work center, followed by any changed quantity, ordering (team/sequence) and
		/// setup time. At least one of the two rows must be non-null.
		/// </summary>
		protected string FPDailyPlans_DayGetChanges_ChangeText(BxPPSDataSet.FPDailyPlansRow lastRow, BxPPSDataSet.FPDailyPlansRow currentRow) {
			string changeText = "";
			
			// A missing row is replaced by an empty row with zero quantity, sequence and setup
			// that takes item and work center from the other row, so an addition or deletion shows
			// as a change from or to zero.
			if (lastRow == null || currentRow == null) {
				BxPPSDataSet.FPDailyPlansRow emptyRow = BxPPSDataSet.Me.NewFPDailyPlansDataTable().NewFPDailyPlansRow();
				emptyRow.SetupTime = 0;
				emptyRow.TeamIdentifier = "";
				emptyRow.OrderingSequence = 0;
				emptyRow.QuantityInProdUoM = 0;
				emptyRow.ItemCode = lastRow == null ? currentRow.ItemCode : lastRow.ItemCode;
				emptyRow.AssemblyWorkCenter = lastRow == null ? currentRow.AssemblyWorkCenter : lastRow.AssemblyWorkCenter;

				if (lastRow == null) lastRow = emptyRow;
				if (currentRow == null) currentRow = emptyRow;
			}

			changeText += string.Format(" {0} {1} ", lastRow.ItemCode, lastRow.AssemblyWorkCenter);

			// The #.## format prints zero as an empty string, so a quantity going from 10 to 0
			// shows as "Qty: 10->" and 12.5 shows as 12.5.
			if (lastRow.QuantityInProdUoM != currentRow.QuantityInProdUoM) changeText += string.Format("Qty: {0:#.##}->{1:#.##} ", lastRow.QuantityInProdUoM, currentRow.QuantityInProdUoM);
			if (lastRow.OrderingSequence != currentRow.OrderingSequence || lastRow.TeamIdentifier != currentRow.TeamIdentifier) changeText += string.Format("Ord: {0}/{1}->{2}/{3} ", lastRow.TeamIdentifier, lastRow.OrderingSequence, currentRow.TeamIdentifier, currentRow.OrderingSequence);
			if (lastRow.SetupTime != currentRow.SetupTime) changeText += string.Format("Setup: {0}->{1} ", lastRow.SetupTime, currentRow.SetupTime);

			changeText += Environment.NewLine;

			return changeText;
		}
	}
}
