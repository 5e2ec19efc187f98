/*
 * Turns one day's material-planning results into production orders and chain lines, first for
 * components and then for main products. Each pass flattens the planning results of one item group
 * into a sorted set of part/parent pairs and keeps only parts whose PlanDay equals planDay. For
 * each such part it looks up existing chain lines and either adjusts the orders already made or
 * collects data for new orders covering the positive quantity difference. Only after the loop are
 * the collected data turned into orders, filtered, sorted and created one at a time. A failure for
 * one part or order is logged and shown, and the pass moves on; the component pass then renumbers
 * old chain IDs on the stored orders.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Collections.Generic;
using BxLibCore;
using BxDALInterfaces;
using BxDALforADONET;
using BxDALforSBODIAPI;
using BxPPSDALModules;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using static BxPPSDataSets.DataObjects.BxPPSDataObjectSet;

namespace TorveRex
{
	public partial class FlexProd
	{
		#region Főtermék gyártási rendelésekhez és folyamatokhoz
		/// <summary>
		/// Main-product pass: each part is its own anchor, so it is passed twice to the helpers and
		/// its own item code keys the chain lookup twice.
		/// </summary>
		public void GenerateProductionOrdersAndChainsForMainProducts(ref int count, BxDictionary<string, BxPPSDataSet.ItemsRow> itemsByItemCode, DateTime planDay, ProductionMaterialPlanningResults planningResults, FPDailyPlanContainerForDelegates containerForDelegates, List<Exception> errorsList)
		{
			LogToDB(EventLogEntryType.Information, "GenerateProductionOrdersAndChainsForMainProducts started", null, null, null, null, String.Format("planDay: {0}", planDay), null);
			// Keys are ordered by the FPProducedPartComparerForAllocatedDay comparer, and that
			// order is the order in which parts are processed below.
			BxSortedDictionary<FPProducedPart, FPProducedPart> resultPairs = new BxSortedDictionary<FPProducedPart, FPProducedPart>(new FPProducedPart.FPProducedPartComparerForAllocatedDay());
			AddResultPairsFromPartListForItemGroup(resultPairs, FPItemGroups.TheMainProductItemGroup, planningResults);
			// These accumulators and the two duplicate checkers are shared by every iteration and
			// handed to the helpers. Data gathered for one part is therefore visible while later
			// parts are handled; nothing is created until the call after the loop.
			List<FPProdOrderDataForAdd> prODataList = new List<FPProdOrderDataForAdd>();
			BxDictionary<FPProdOrderDataForAdd, List<BxPPSDataSet.ProductionOrderChainLinesRow>> prodOrderProdOrderChainPairs = new BxDictionary<FPProdOrderDataForAdd, List<BxPPSDataSet.ProductionOrderChainLinesRow>>();
			BxDictionary<FPProdOrderDataForAdd, List<FlexProd_Custom.FPOldChainRow>> prodOrderProdOrderOldChainPairs = new BxDictionary<FPProdOrderDataForAdd, List<FlexProd_Custom.FPOldChainRow>>();
			BxPPSDataSet.ProductionOrderChainLinesDataTable prodOrderChainDuplicateChecker = BxPPSDataSet.Me.NewProductionOrderChainLinesDataTable();
			List<FlexProd_Custom.FPOldChainRow> prodOrderOldChainDuplicateChecker = new List<FlexProd_Custom.FPOldChainRow>();
			foreach (KeyValuePair<FPProducedPart, FPProducedPart> prodPart_ParentProdPart_Pair in resultPairs)
			{
				try
				{
					FPProducedPart enumeratedPart = prodPart_ParentProdPart_Pair.Key;
					// Exact DateTime equality, so a part is processed only when its PlanDay
					// matches planDay including any time part.
					if (enumeratedPart.PlanDay == planDay)
					{
						// The part's item code must be present in itemsByItemCode; whatever is
						// thrown here is caught below and only this part is skipped.
						decimal itemsPerProductionUnit = itemsByItemCode[enumeratedPart.ItemCode].ItemsPerProductionUnit;
						// A part is skipped only when both the new and the already planned
						// quantity are zero; a part planned to zero but with existing orders still
						// goes on.
						if ((enumeratedPart.Quantity != 0) || (enumeratedPart.ProductionOrderPlannedQuantity != 0))
						{
							BxPPSDataSet.ProductionOrderChainLinesDataTable productionOrderChains = ProductionOrderChain_GetByMainProdItemCodeAndPlanDayAndConsignationSizeAndAssemblyWorkCenterAndShiftAndItemCode(enumeratedPart.ItemCode, enumeratedPart.PlanDay, enumeratedPart.ConsignationSize, enumeratedPart.AssemblyWorkCenter, enumeratedPart.Shift, enumeratedPart.ItemCode);
							// Existing orders are updated only when a quantity was already planned
							// and chain lines were found; otherwise only new orders for the
							// difference are collected.
							if ((enumeratedPart.ProductionOrderPlannedQuantity > 0) && (productionOrderChains.Count > 0))
							{
								BxDictionary<int, ProductionOrdersObjectRow> prods;
								// The prods dictionary is filled by the call but not used further
								// in this pass.
								UpdateExistingProdOrdersAndChainsForDoughOrMainProduct(enumeratedPart, enumeratedPart, false, true, 
										itemsPerProductionUnit,
										containerForDelegates, prODataList, prodOrderProdOrderChainPairs, prodOrderProdOrderOldChainPairs, prodOrderChainDuplicateChecker, 
										prodOrderOldChainDuplicateChecker, productionOrderChains,
										out prods, errorsList);
							}
							else
							{
								// Example: Quantity 120 and planned 100 give a delta of 20, which
								// is collected as a new order; 100 against 120 gives -20, and
								// nothing happens in this branch.
								decimal deltaQuantity = enumeratedPart.Quantity - enumeratedPart.ProductionOrderPlannedQuantity;
								// Differences within QUANTITYTOLERANCE count as no change, so
								// rounding noise produces no order.
								if (Math.Abs(deltaQuantity) <= QUANTITYTOLERANCE) deltaQuantity = 0M;
								if (deltaQuantity > 0)
								{
									CollectProdOrderDataWithChainLines(enumeratedPart, enumeratedPart, deltaQuantity, 
											isDoughProduct: false, isTransferFinalProduct: false, isTransferProduct: false,
											itemsPerProductionUnit: itemsPerProductionUnit, 
											isMainProduct: true, prODataList: prODataList, prodOrderProdOrderChainPairs: prodOrderProdOrderChainPairs, 
											prodOrderProdOrderOldChainPairs: prodOrderProdOrderOldChainPairs,
											prodOrderChainDuplicateChecker: prodOrderChainDuplicateChecker,
											prodOrderOldChainDuplicateChecker: prodOrderOldChainDuplicateChecker);
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					// The error is kept in errorsList for the caller, logged with the part's item
					// code and quantity, and shown. The loop then continues with the next pair.
					errorsList.Add(ex);
					LogToDB(EventLogEntryType.Error, String.Format("GenerateProductionOrdersAndChainsForMainProducts: {0}", ex.ToString()), null, null, prodPart_ParentProdPart_Pair.Key.ItemCode, prodPart_ParentProdPart_Pair.Key.Quantity,
						String.Format("planDay: {0} part: {1}", planDay, prodPart_ParentProdPart_Pair.Key), null);
					containerForDelegates.ShowErrorText(ex.ToString()); // ezt visszük az Errors ListView-be!
                }
            }
			// All collected order data is created in one step with isMainProduct true.
			GenerateProdOrdersAndAddChains(containerForDelegates, prODataList, prodOrderProdOrderChainPairs, prodOrderProdOrderOldChainPairs, true, errorsList, ref count);
			LogToDB(EventLogEntryType.Information, "GenerateProductionOrdersAndChainsForMainProducts finished", null, null, null, null, String.Format("planDay: {0}", planDay), null);
		}

		/// <summary>
		/// Walks every allocation date and item code of the item group and adds the pairs of each
		/// parts list to resultPairs, which the caller owns. Null is passed as the parent argument
		/// for the top level.
		/// </summary>
		public void AddResultPairsFromPartListForItemGroup(BxSortedDictionary<FPProducedPart, FPProducedPart> resultPairs, int itemGroup, ProductionMaterialPlanningResults planningResults)
		{
			foreach (KeyValuePair<DateTime, BxDictionary<string, FPProducedItemPartsList>> partsByItemCodePair in planningResults.GetProdPartsByAllocDateAndItemCodeForItemGroup(itemGroup))
			{
				foreach (KeyValuePair<string, FPProducedItemPartsList> partsListPair in partsByItemCodePair.Value)
				{
					FPProducedPart.AddResultPairsFromPartList(resultPairs, null, partsListPair.Value);
				}
			}
		}

		/// <summary>
		/// Works inside the caller's transaction tx. Only operations whose code matches the
		/// assembly operation case-insensitively are changed. Each such operation gets its
		/// work-center requirement pinned to the order's assembly work center and marked mandatory,
		/// and is then written back together with its requirements.
		/// </summary>
		public void SetNeededOperationPropertiesForMainProductProductionOrder_InTX(FPProdOrderDataForAdd prOData, BxPPSDALModule dal, BxIDALTransaction tx)
		{
			ProductionOrderOperationObjectList operations = BLL.ProdOrderOperationsQueryForDocEntryInTransaction(prOData.DocEntry, dal, tx);
			foreach (ProductionOrderOperationObjectRow operationRow in operations)
			{
				if (BxCoreUtility.StringCompareCaseInsensitive(operationRow.OperationCode, myFlexProdCustom.AssemblyOperation) == 0)
				{
					if (prOData.IsFirstProdOrderForMainProduct)
					{
						// Minutes to seconds, e.g. 15 minutes become 900; setup time is set only
						// on the first order of a main product.
						operationRow.SetupTimeInSeconds = prOData.SetupTimeMinutes * 60M;
					}
					operationRow.ResourceRequirements = BLL.ProdOrderOperationResourceRequirementsQueryByObjEntryInsideTransaction(dal, tx, operationRow.Code);
					ProductionOrderOperationResourceRequirementsObjectRow requirementRow = operationRow.ResourceRequirements.FindFirstRowByOperationIDAndResourceType(operationRow.Code, BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter);
					requirementRow.PreferredWorkCenter = prOData.AssemblyWorkCenter;
					requirementRow.IsMandatoryResource = true;
					// The whole operations list, not just this row, is copied into a fresh table
					// and written together with this operation's requirements.
					BxPPSDataSet.ProductionOrderOperationDataTable operationTable = BxPPSDataSet.Me.NewProductionOrderOperationDataTable();
					operations.SaveToDataTableWithAllProperties(operationTable);
					BxPPSDataSet.ProductionOrderOperationResourceRequirementsDataTable requirementTable = BxPPSDataSet.Me.NewProductionOrderOperationResourceRequirementsDataTable();
					operationRow.ResourceRequirements.SaveToDataTableWithAllProperties(requirementTable);
					BLL.ProdOrderOperationsAndResourceRequirementsUpdate_InTX(operationTable, requirementTable, tx);
				}
			}
		}
		#endregion Főtermék gyártási rendelésekhez és folyamatokhoz

		#region Gyártási rendelések létrehozása
		/// <summary>
		/// Components are handled first, then main products; both passes add to the same count and
		/// errorsList.
		/// </summary>
		public void GenerateProductionOrdersAndChains(ref int count, BxDictionary<string, BxPPSDataSet.ItemsRow> itemsByItemCode, DateTime planDay, ProductionMaterialPlanningResults planningResults, FPDailyPlanContainerForDelegates containerForDelegates, List<Exception> errorsList)
		{
			GenerateProductionOrdersAndChainsForComponents(ref count, itemsByItemCode, planDay, planningResults, containerForDelegates, errorsList);
			GenerateProductionOrdersAndChainsForMainProducts(ref count, itemsByItemCode, planDay, planningResults, containerForDelegates, errorsList);
		}
		#endregion Gyártási rendelések létrehozása

		#region Gyártási rendelés és ProductionOrderChainLines törlése és annullálása
		/// <summary>
		/// Cancels the order a chain line points to and deletes that order's chain lines in one SBO
		/// DI transaction. The attempt is repeated while CatchExceptionAndThrowIfTooManyFails asks
		/// for a retry.
		/// </summary>
		private void CancelProdOrderAndDeleteChainByChain(FPDailyPlanContainerForDelegates containerForDelegates, BxPPSDataSet.ProductionOrderChainLinesRow chain)
		{
			LogToDB(EventLogEntryType.Information, "CancelProdOrderAndDeleteChainByChain started", chain.ProductionOrderDocEntry, chain.ProductionOrderDocNumber, null, chain.PlannedQuantityInConsUoM, 
				String.Format("chain: {0}", chain), null);
			// canceled keeps the result of the last attempt and decides after the loop whether the
			// schedule view is told.
			bool canceled = false;
			int triedCount = 0;
			bool IsRepeated;
			do
			{
				// Reset on every attempt, so the loop ends unless the catch asks for another
				// round.
				IsRepeated = false;
				using (BxISBODITransaction stx = StartSBODITransaction(false))
				{
					try
					{
						// 1. Előbb a gyártási rendeléseket
						if (canceled = ProductionOrder_Cancel_InTX(chain, stx))
						{
							// 2. A gyártási rendeléshez tartozó Chain-eket töröljük.
							BxPPSDataSet.ProductionOrderChainLinesDataTable prodOrderChains = BLL.ProductionOrderChainLines_QueryForProductionOrder_InTX(chain.ProductionOrderDocEntry, stx);
							// Chain lines are deleted only after a successful cancel, and the
							// delete is skipped when the order has none.
							if (prodOrderChains.Count > 0) stx.DeleteUserTable(prodOrderChains);
						}
						// Commits even when the cancel returned false, in which case nothing was
						// changed in this transaction.
						stx.Commit();
					}
					catch (Exception ex)
					{
						// The helper counts attempts, gets the open transaction and either sets
						// IsRepeated for a retry or throws once the attempts are used up.
						CatchExceptionAndThrowIfTooManyFails(ref triedCount, ref IsRepeated, stx, ex);
					}
				}
			} while (IsRepeated);
			// Konkrét kijelölt prodOrd kitörlése a Gyártásütemezésből
			if (canceled) containerForDelegates.CloseOrCancelProductionOrderByDocEntry(chain.ProductionOrderDocEntry);
			// Logged after the retry loop, whether or not the cancel succeeded.
			LogToDB(EventLogEntryType.Information, "CancelProdOrderAndDeleteChainByChain finished", chain.ProductionOrderDocEntry, chain.ProductionOrderDocNumber, null, chain.PlannedQuantityInConsUoM,
				String.Format("chain: {0}", chain), null);
		}
		#endregion Gyártási rendelés és ProductionOrderChainLines törlése és annullálása

		#region Gyártási rendelések létrehozása
		#region Termékek
		/// <summary>
		/// Component pass: each part is tied to its topmost ancestor, whose item code, plan day,
		/// assembly work center and shift key the chain lookup together with the part's own
		/// consignation size and item code. Sub-group codes decide whether the part counts as a
		/// transfer, dough part or dough product.
		/// </summary>
		public void GenerateProductionOrdersAndChainsForComponents(ref int count, BxDictionary<string, BxPPSDataSet.ItemsRow> itemsByItemCode, DateTime planDay, ProductionMaterialPlanningResults planningResults, FPDailyPlanContainerForDelegates containerForDelegates, List<Exception> errorsList)
		{
			LogToDB(EventLogEntryType.Information, "GenerateProductionOrdersAndChainsForComponents started", null, null, null, null, String.Format("planDay: {0}", planDay), null);
			BxSortedDictionary<FPProducedPart, FPProducedPart> resultPairs = new BxSortedDictionary<FPProducedPart, FPProducedPart>(new FPProducedPart.FPProducedPartComparerForAllocatedDay());
			AddResultPairsFromPartListForItemGroup(resultPairs, FPItemGroups.TheComponentItemGroup, planningResults);
			List<FPProdOrderDataForAdd> prODataList = new List<FPProdOrderDataForAdd>();
			BxDictionary<FPProdOrderDataForAdd, List<BxPPSDataSet.ProductionOrderChainLinesRow>> prodOrderProdOrderChainPairs = new BxDictionary<FPProdOrderDataForAdd, List<BxPPSDataSet.ProductionOrderChainLinesRow>>();
			BxDictionary<FPProdOrderDataForAdd, List<FlexProd_Custom.FPOldChainRow>> prodOrderProdOrderOldChainPairs = new BxDictionary<FPProdOrderDataForAdd, List<FlexProd_Custom.FPOldChainRow>>();
			BxPPSDataSet.ProductionOrderChainLinesDataTable prodOrderChainDuplicateChecker = BxPPSDataSet.Me.NewProductionOrderChainLinesDataTable();
			List<FlexProd_Custom.FPOldChainRow> prodOrderOldChainDuplicateChecker = new List<FlexProd_Custom.FPOldChainRow>();
			foreach (KeyValuePair<FPProducedPart, FPProducedPart> prodPart_ParentProdPart_Pair in resultPairs)
			{
				try
				{
					FPProducedPart prodPart = prodPart_ParentProdPart_Pair.Key;
					if (prodPart.PlanDay == planDay)
					{
						// Follows Parent links to the root; a part without a parent is its own
						// ancestor.
						FPProducedPart ancestorProdPart = prodPart;
						while (ancestorProdPart.Parent != null) ancestorProdPart = ancestorProdPart.Parent;
						BxPPSDataSet.ItemsRow chainCreatorItemRow = itemsByItemCode[prodPart.ItemCode];
						// Reads the direct parent's item, so the part must have a Parent; if it
						// does not, the exception is caught below and only this part is skipped.
						BxPPSDataSet.ItemsRow parentItemRow = itemsByItemCode[prodPart.Parent.ItemCode];
						// Sub-groups are compared case-insensitively. isDoughPart and
						// isTransferProduct look at the part itself, and isDoughProduct looks at
						// its direct parent.
						bool isDoughPart = BxCoreUtility.StringCompareCaseInsensitive(chainCreatorItemRow.ItemSubGroup, "FO") == 0;
						bool isDoughProduct = BxCoreUtility.StringCompareCaseInsensitive(parentItemRow.ItemSubGroup, "FO") == 0;
						bool isTransferProduct = BxCoreUtility.StringCompareCaseInsensitive(chainCreatorItemRow.ItemSubGroup, "TE") == 0;
						decimal itemsPerProductionUnit = isTransferProduct ? chainCreatorItemRow.ItemsPerProductionUnit : prodPart.Quantity; // Transfer (termék) esetén ez a gyártási egységre (Pallet) vonatkozik!
						if ((prodPart.Quantity != 0) || (prodPart.ProductionOrderPlannedQuantity != 0))
						{
							// Mixed key: ancestor values place the chain on the main product's
							// day, line and shift, and the part's values pick its own lines.
							BxPPSDataSet.ProductionOrderChainLinesDataTable productionOrderChains = ProductionOrderChain_GetByMainProdItemCodeAndPlanDayAndConsignationSizeAndAssemblyWorkCenterAndShiftAndItemCode(ancestorProdPart.ItemCode, ancestorProdPart.PlanDay, prodPart.ConsignationSize, ancestorProdPart.AssemblyWorkCenter, ancestorProdPart.Shift, prodPart.ItemCode);
							if ((prodPart.ProductionOrderPlannedQuantity > 0) && (productionOrderChains.Count > 0))
							{
								// Transfer parts go through the shared update helper with the
								// ancestor as anchor. Each chain's order then gets the part's
								// ordering sequence and team ID.
								if (isTransferProduct)
								{
									BxDictionary<int, ProductionOrdersObjectRow> prods;
									UpdateExistingProdOrdersAndChainsForDoughOrMainProduct(prodPart, ancestorProdPart, true, false, 
											itemsPerProductionUnit,
											containerForDelegates, prODataList, prodOrderProdOrderChainPairs, prodOrderProdOrderOldChainPairs, prodOrderChainDuplicateChecker, prodOrderOldChainDuplicateChecker, productionOrderChains, 
											out prods, errorsList);
									foreach (BxPPSDataSet.ProductionOrderChainLinesRow productionOrderChain in productionOrderChains)
									{
										// prods is keyed by production order DocEntry, and every
										// chain line's order is looked up in it.
										ProductionOrdersObjectRow row = prods[productionOrderChain.ProductionOrderDocEntry];
										bool modified = false;
										if (prodPart.OrderingSequence != row.OrderingSequence)
										{
											row.OrderingSequence = prodPart.OrderingSequence;
											modified = true;
										}
										if (BxCoreUtility.StringCompareCaseInsensitive(prodPart.TeamIdentifier, row.OrderingTeamID) != 0)
										{
											row.OrderingTeamID = prodPart.TeamIdentifier;
											modified = true;
										}
										// The order is written only when the sequence or the team
										// ID (compared case-insensitively) actually differed.
										if (modified) ProductionOrder_UpdateOrderingSequenceAndTeamID(prodPart, productionOrderChain);
									}
								}
								else
								// A létező felviteleket módosítjuk.
								{
									// Old chain rows are matched by the part's item code and
									// consignation size on the ancestor's plan day.
									List<FlexProd_Custom.FPOldChainRow> oldProductionOrderChains = myFlexProdCustom.FPOldChainLines_GetByItemCodeAndPlanDayAndConsignationSize(prodPart.ItemCode, ancestorProdPart.PlanDay, prodPart.ConsignationSize);
									// Its return value is not used here; the Count check further
									// down runs after this call.
									RemoveUnneededChainsAndReturnProdOrderDictionaryByDocEntries(prodPart, productionOrderChains);
									// Example: Quantity 130 against 100 planned gives +30 added to
									// the existing orders, while 80 against 100 gives -20, handled
									// below as a reduction of 20.
									decimal deltaQuantity = prodPart.Quantity - prodPart.ProductionOrderPlannedQuantity;
									if (Math.Abs(deltaQuantity) <= QUANTITYTOLERANCE) deltaQuantity = 0M;
									if (deltaQuantity > 0)
									{
										// Added quantity is applied only if chain lines are left
										// after the removal above.
										if (productionOrderChains.Count > 0)
											UpdateProdOrderWithAddedQtyAndUpdateChains(prodPart, deltaQuantity, productionOrderChains, 
													oldProductionOrderChains, containerForDelegates, errorsList, isTransferProduct, false);
									}
									else if (deltaQuantity < 0)
									{
										// The reduction helper receives a positive amount, e.g.
										// -20 becomes 20.
										deltaQuantity = -deltaQuantity;
										UpdateExistingProdOrdersAndChainsWhenDeltaQtyLessThanZero(prodPart, deltaQuantity, productionOrderChains,
												oldProductionOrderChains, containerForDelegates, errorsList, isTransferProduct, false);
									}
								}
							}
							else
							{
								// A napi terv alapján új felvitelek létrehozása.
								decimal deltaQuantity = prodPart.Quantity - prodPart.ProductionOrderPlannedQuantity;
								// Same tolerance rule as in the update branch: small differences
								// become zero and create no new order.
								if (Math.Abs(deltaQuantity) <= QUANTITYTOLERANCE) deltaQuantity = 0M;
								if (deltaQuantity > 0)
								{
									CollectProdOrderDataWithChainLines(
										prodPart,
										/* anchorPart: */ ancestorProdPart,
										deltaQuantity, 
										isTransferProduct, 
										isDoughPart, 
										isDoughProduct, 
										itemsPerProductionUnit, 
										isMainProduct: false, 
										prODataList: prODataList,
										prodOrderProdOrderChainPairs: prodOrderProdOrderChainPairs, 
										prodOrderProdOrderOldChainPairs: prodOrderProdOrderOldChainPairs,
										prodOrderChainDuplicateChecker: prodOrderChainDuplicateChecker,
										prodOrderOldChainDuplicateChecker: prodOrderOldChainDuplicateChecker);
								}
							}
						}
					}
				}
				catch (Exception ex)
				{
					// Same handling as in the main-product pass: record, log with item and
					// quantity, show, then go on with the next pair.
					errorsList.Add(ex);
					LogToDB(EventLogEntryType.Error, String.Format("GenerateProductionOrdersAndChainsForComponents: {0}", ex.ToString()), null, null, prodPart_ParentProdPart_Pair.Key.ItemCode,
						prodPart_ParentProdPart_Pair.Key.Quantity, String.Format("planDay: {0} part: {1}", planDay, prodPart_ParentProdPart_Pair.Key), null);
					containerForDelegates.ShowErrorText(ex.ToString()); // ezt visszük az Errors ListView-be!
				}
			}
			// Orders are created with isMainProduct false, and their old chain IDs are renumbered
			// afterwards. An exception from the renumbering is not caught here and leaves this
			// method.
			GenerateProdOrdersAndAddChains(containerForDelegates, prODataList, prodOrderProdOrderChainPairs, prodOrderProdOrderOldChainPairs, false, errorsList, ref count);
			UpdateOldChainIDsIfNeeded(prODataList);
			LogToDB(EventLogEntryType.Information, "GenerateProductionOrdersAndChainsForComponents finished", null, null, null, null, String.Format("planDay: {0}", planDay), null);
		}

		/// <summary>
		/// Builds a key X|yyyyMMdd|Y from main product item code, plan day and assembly work center
		/// for each order data item with a ChainID. Each key is handled once, and all orders of
		/// that combination are fetched and renumbered.
		/// </summary>
		private void UpdateOldChainIDsIfNeeded(List<FPProdOrderDataForAdd> prODataList)
		{
			List<string> prodPartKeys = new List<string>();
			foreach (FPProdOrderDataForAdd prOData in prODataList)
			{
				if (!String.IsNullOrEmpty(prOData.ChainID))
				{
					// The key uses the order data's PlanDay, while the query below uses the main
					// product part's PlanDay.
					string key = prOData.MainProductPart.ItemCode + "|" 
							+ prOData.PlanDay.Date.ToString("yyyyMMdd") + "|"
							+ prOData.MainProductPart.AssemblyWorkCenter;
					if (!prodPartKeys.Contains(key))
					{
						prodPartKeys.Add(key);

						List<FPProdOrderDataForAdd> dataForOldChainIDs = myFlexProdCustom.ProductionOrders_GetChainIDDailySequencesByProductCodeAndPlanDayAndAssemblyLine(
								prOData.MainProductPart.ItemCode, prOData.MainProductPart.PlanDay, prOData.MainProductPart.AssemblyWorkCenter);
						UpdateOldChainIDsIfNeeded_UpdateProdOrdersIfNeeded(dataForOldChainIDs);
					}
				}
			}
		}

		/// <summary>
		/// Each combination gets its own transaction. On failure it is rolled back and the
		/// exception is rethrown wrapped, with the original as inner exception.
		/// </summary>
		private void UpdateOldChainIDsIfNeeded_UpdateProdOrdersIfNeeded(List<FPProdOrderDataForAdd> dataForOldChainIDs)
		{
			using (BxISBODITransaction stx = StartSBODITransaction(false))
			{
				try
				{
					UpdateOldChainIDsIfNeeded_UpdateProdOrdersIfNeeded_InTX(dataForOldChainIDs, stx);
					stx.Commit();
				}
				catch (Exception ex)
				{
					stx.Rollback();
					throw new Exception(ex.Message, ex);
				}
			}
		}

		/// <summary>
		/// Numbers orders 1, 2, 3… in list order and stores the chain ID built from the main
		/// product part and that number. A SAP production order is updated only when its stored
		/// value differs, so a list already in order causes no writes.
		/// </summary>
		private void UpdateOldChainIDsIfNeeded_UpdateProdOrdersIfNeeded_InTX(List<FPProdOrderDataForAdd> dataForOldChainIDs, BxISBODITransaction stx)
		{
			int counter = 0;
			foreach (FPProdOrderDataForAdd prOData in dataForOldChainIDs)
			{
				BxDALforSBODIAPI.COMObjRef<SAPbobsCOM.ProductionOrders> docRef = new BxDALforSBODIAPI.COMObjRef<SAPbobsCOM.ProductionOrders>(stx, SAPbobsCOM.BoObjectTypes.oProductionOrders);
				docRef.Obj.GetByKey(prOData.DocEntry);
				string oldBxPPSChainID = BxCoreUtility.ToString(docRef.Obj.UserFields.Fields.Item(FlexProdCustom.OldChainIDColumn).Value);
				string newBxPPSChainID = FlexProd_Custom.GetChainID(prOData.MainProductPart, ++counter);
				if (oldBxPPSChainID != newBxPPSChainID)
				{
					docRef.Obj.UserFields.Fields.Item(FlexProdCustom.OldChainIDColumn).Value = newBxPPSChainID;
					docRef.Obj.Update();
				}
			}
		}


		/// <summary>
		/// Drops order data below 0.1 planned quantity, sorts the rest and creates each order with
		/// its chain lines. An InvalidDataException is only logged, while any other exception is
		/// also added to errorsList and shown.
		/// </summary>
		private void GenerateProdOrdersAndAddChains(
				FPDailyPlanContainerForDelegates containerForDelegates, 
				List<FPProdOrderDataForAdd> prODataList,
				BxDictionary<FPProdOrderDataForAdd, List<BxPPSDataSet.ProductionOrderChainLinesRow>> prodOrderProdOrderChainPairs, 
				BxDictionary<FPProdOrderDataForAdd, List<FlexProd_Custom.FPOldChainRow>> prodOrderProdOrderOldChainPairs, 
				bool isMainProduct, List<Exception> errorsList, ref int count)
		{
			LogToDB(EventLogEntryType.Information, "GenerateProdOrdersAndAddChains started", null, null, null, null, String.Format("isMainProduct: {0}", isMainProduct), null);
			// Iterates backwards so RemoveAt does not shift unvisited items; e.g. 0.05 is removed
			// and 0.1 is kept.
			for (int pI = prODataList.Count - 1; pI >= 0; pI--)
			{
				if (prODataList[pI].PlannedQuantity < 0.1M) prODataList.RemoveAt(pI);
			}
			// Sorrendezhetőség miatt kell.
			prODataList.Sort(delegate(FPProdOrderDataForAdd prOData1, FPProdOrderDataForAdd prOData2)
			{
				// Orders by AllocatedDay, then item code case-insensitively, then UID. Equal UIDs
				// compare as 0.
				int result = prOData1.AllocatedDay.CompareTo(prOData2.AllocatedDay);
				if (result == 0)
				{
					result = BxCoreUtility.StringCompareCaseInsensitive(prOData1.ItemCode, prOData2.ItemCode);
					if (result == 0)
					{
						if (prOData1.UID < prOData2.UID) result = -1;
						else if (prOData1.UID > prOData2.UID) result = 1;
					}
				}
				return result;
			});
			// counter is the 1-based position in the sorted list and grows for failed items too,
			// so positions stay stable.
			int counter = 0;
			// Shared across every order created in this call, so each creation sees what earlier
			// ones recorded.
			BxDictionary<string, int> prodOrdByChainItemCodePlanDayAssemblyLine = new BxDictionary<string, int>();
			for (int pI = 0; pI < prODataList.Count; pI++)
			{
				FPProdOrderDataForAdd prOData = prODataList[pI];
				counter++;
				try
				{				
					GenerateProdOrderAndAddChains(containerForDelegates, prODataList, prodOrderProdOrderChainPairs, prodOrderProdOrderOldChainPairs, isMainProduct, counter, prOData, prodOrdByChainItemCodePlanDayAssemblyLine);
					// count grows only for successful creations and, being passed by ref, adds up
					// across both passes.
					count++;
				}
				catch (InvalidDataException ide)
				{
					LogToDB(EventLogEntryType.Error, String.Format("GenerateProdOrdersAndAddChains: ProdOrderData: {0}, Error: {1}", prOData.ToString(), ide.ToString()), null, null, prOData.ItemCode,
						prOData.PlannedQuantity, null, null);
				}
                catch (Exception ex)
                {
					errorsList.Add(ex);
					LogToDB(EventLogEntryType.Error, String.Format("GenerateProdOrdersAndAddChains: ProdOrderData: {0}, Error: {1}", prOData.ToString(), ex.ToString()), null, null, prOData.ItemCode,
						prOData.PlannedQuantity, null, null);
					containerForDelegates.ShowErrorText(ex.ToString()); // ezt visszük az Errors ListView-be!
				}
			}
			LogToDB(EventLogEntryType.Information, "GenerateProdOrdersAndAddChains finished", null, null, null, null, String.Format("isMainProduct: {0}", isMainProduct), null);
		}
		#endregion Termékek
		#endregion Gyártási rendelések létrehozása
	}
}
