// FlexProd: the database log and the production-order and chain maintenance behind the order generation from a plan.
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using BxDALforADONET;
using BxDALforSBODIAPI;
using BxDALInterfaces;
using BxLibCore;
using BxPPSDataSets;
using static BxPPSDataSets.DataObjects.BxPPSDataObjectSet;

namespace TorveRex
{
	public partial class FlexProd
	{
		/// <summary>How often a DI transaction is tried before its error is thrown.</summary>
		protected const int MAXTRIES = 3;
		/// <summary>Quantity differences up to this count as none.</summary>
		protected const decimal QUANTITYTOLERANCE = 0.1M;

		/// <summary>Rounds to FPRoundingDecimals places, halves away from zero.</summary>
		public static decimal Round(decimal value)
		{
			// Rounds half away from zero at FPRoundingDecimals places, so with two places 2.345
			// gives 2.35 and -2.345 gives -2.35, where the default banker's rounding would give
			// 2.34.
			return Math.Round(value, FPRoundingDecimals, MidpointRounding.AwayFromZero);
		}

		#region Log
		/// <summary>
		/// Writes a row to the bxp_Log table in a transaction of its own, so the row stays when the caller rolls back.
		/// source: the writer, FlexProd when null.
		/// </summary>
		protected void LogToDB(EventLogEntryType entryType, string message, int? docEntry, string docNum, string itemCode, decimal? quantity, string info, string source)
		{
			// The log uses an ADO.NET transaction separate from any DI transaction of the caller,
			// so the row is committed even when the caller's DI work is rolled back afterwards.
			using (BxIADONETTransaction tx = StartADONETTransaction())
			{
				try
				{
					using (BxSqlCommand cmd = new BxSqlCommand("INSERT INTO \"bxp_Log\" (\"LogDate\", \"EntryType\", \"Source\", \"Message\", \"DocEntry\", \"DocNum\", \"ItemCode\", \"Quantity\", \"Info\")" +
						" VALUES (@date, @type, @source, @message, @docEntry, @docNum, @itemCode, @quantity, @info)", tx))
					{
						// The timestamp comes from the session clock, not the local machine clock.
						cmd.Parameters.Add("@date", Session.GetDateTimeNow(), ParameterDirection.Input);
						cmd.Parameters.Add("@type", entryType.ToString(), ParameterDirection.Input);
						// A null source falls back to IDForLogging.
						cmd.Parameters.Add("@source", source ?? IDForLogging, ParameterDirection.Input);
						cmd.Parameters.Add("@message", message, ParameterDirection.Input);
						cmd.Parameters.Add("@docEntry", docEntry, ParameterDirection.Input);
						cmd.Parameters.Add("@docNum", docNum, ParameterDirection.Input);
						cmd.Parameters.Add("@itemCode", itemCode, ParameterDirection.Input);
						cmd.Parameters.Add("@quantity", quantity, ParameterDirection.Input);
						cmd.Parameters.Add("@info", info, ParameterDirection.Input);
						cmd.ExecuteNonQuery();
					}
					tx.Commit();
				}
				catch (Exception ex)
				{
					// A failed insert is rolled back and rethrown with the same message and the
					// original as inner exception, so a log failure reaches the caller.
					tx.Rollback();
					throw new Exception(ex.Message, ex);
				}
			}
		}
		#endregion

		#region Production orders through the DI API
		/// <summary>
		/// Rolls back the failed try and asks for a repeat; after MAXTRIES tries the error is thrown.
		/// </summary>
		protected void CatchExceptionAndThrowIfTooManyFails(ref int triedCount, ref bool isRepeated, BxISBODITransaction stx, Exception ex)
		{
			// The failed transaction is rolled back first, so the next try starts in a fresh
			// transaction without half-done DI work.
			stx.Rollback();
			triedCount++;
			// Every failed try is logged as a warning, the last one included, before the decision
			// to repeat or throw.
			LogToDB(EventLogEntryType.Warning, String.Format("Try {0} failed: {1}", triedCount, ex.Message), null, null, null, null, null, null);
			// With MAXTRIES 3, tries one and two set isRepeated and the caller loops again; the
			// third failure makes triedCount 3 and throws.
			if (triedCount >= MAXTRIES)
				throw new Exception(ex.Message, ex);
			isRepeated = true;
		}

		private static void ThrowIfDIError(BxISBODITransaction stx, int ret, string what)
		{
			// DI calls return 0 on success; any other code becomes an exception carrying the
			// company's last error description.
			if (ret != 0)
				throw new Exception(what + ": " + stx.Company.GetLastErrorDescription());
		}

		/// <summary>Cancels the chain's production order; false when it doesn't exist or is no longer planned or released.</summary>
		protected bool ProductionOrder_Cancel_InTX(BxPPSDataSet.ProductionOrderChainLinesRow chain, BxISBODITransaction stx)
		{
			// The COM object is wrapped in a using block so it is released even when a DI call
			// throws.
			using (COMObjRef<SAPbobsCOM.ProductionOrders> docRef = new COMObjRef<SAPbobsCOM.ProductionOrders>(stx, SAPbobsCOM.BoObjectTypes.oProductionOrders))
			{
				// A missing order is not an error here: the caller gets false and nothing is
				// changed.
				if (!docRef.Obj.GetByKey(chain.ProductionOrderDocEntry))
					return false;
				// Closed or already cancelled orders are left alone and also give false.
				if (docRef.Obj.ProductionOrderStatus != SAPbobsCOM.BoProductionOrderStatusEnum.boposPlanned && docRef.Obj.ProductionOrderStatus != SAPbobsCOM.BoProductionOrderStatusEnum.boposReleased)
					return false;
				// Runs in the caller's transaction, so the cancel only takes effect when the
				// caller commits.
				ThrowIfDIError(stx, docRef.Obj.Cancel(), "Cancel production order " + chain.ProductionOrderDocEntry);
				return true;
			}
		}

		/// <summary>Writes the part's ordering sequence and team to the chain's production order.</summary>
		protected void ProductionOrder_UpdateOrderingSequenceAndTeamID(FPProducedPart prodPart, BxPPSDataSet.ProductionOrderChainLinesRow chain)
		{
			// The update runs in a transaction of its own and is committed here, independent of
			// any other order change.
			using (BxISBODITransaction stx = StartSBODITransaction(false))
			{
				try
				{
					using (COMObjRef<SAPbobsCOM.ProductionOrders> docRef = new COMObjRef<SAPbobsCOM.ProductionOrders>(stx, SAPbobsCOM.BoObjectTypes.oProductionOrders))
					{
						if (!docRef.Obj.GetByKey(chain.ProductionOrderDocEntry))
							throw new Exception("Production order not found: " + chain.ProductionOrderDocEntry);
						// The user field names come from the dataset column metadata, so they
						// follow the ProductionOrders table definition.
						docRef.Obj.UserFields.Fields.Item(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders.OrderingSequenceColumn)).Value = prodPart.OrderingSequence;
						docRef.Obj.UserFields.Fields.Item(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders.OrderingTeamIDColumn)).Value = prodPart.TeamIdentifier;
						// If the update fails, the exception reaches the catch below, which rolls
						// back and rethrows.
						ThrowIfDIError(stx, docRef.Obj.Update(), "Update production order " + chain.ProductionOrderDocEntry);
					}
					stx.Commit();
				}
				catch (Exception ex)
				{
					stx.Rollback();
					throw new Exception(ex.Message, ex);
				}
			}
			// The information row is written only after a successful commit; an exception skips
			// it.
			LogToDB(EventLogEntryType.Information, "ProductionOrder_UpdateOrderingSequenceAndTeamID", chain.ProductionOrderDocEntry, chain.ProductionOrderDocNumber, prodPart.ItemCode, null,
				String.Format("sequence: {0} team: {1}", prodPart.OrderingSequence, prodPart.TeamIdentifier), null);
		}

		/// <summary>Adds delta to the planned quantity of a production order and scales its lines with it.</summary>
		private void ProductionOrder_AddQuantity_InTX(int docEntry, decimal delta, BxISBODITransaction stx)
		{
			using (COMObjRef<SAPbobsCOM.ProductionOrders> docRef = new COMObjRef<SAPbobsCOM.ProductionOrders>(stx, SAPbobsCOM.BoObjectTypes.oProductionOrders))
			{
				if (!docRef.Obj.GetByKey(docEntry))
					throw new Exception("Production order not found: " + docEntry);
				// PlannedQuantity is a double in the DI API, so the decimal delta is converted to
				// double for the arithmetic.
				double oldQty = docRef.Obj.PlannedQuantity;
				double newQty = oldQty + (double)delta;
				// With an old quantity of zero the lines cannot be scaled by a ratio, so they stay
				// as they are and only the header changes.
				if (oldQty > 0)
				{
					for (int i = 0; i < docRef.Obj.Lines.Count; i++)
					{
						docRef.Obj.Lines.SetCurrentLine(i);
						// Each line is scaled by newQty / oldQty: an order going from 100 to 120
						// turns a line of 30 into 36, and a delta of -20 turns it into 24.
						docRef.Obj.Lines.PlannedQuantity = docRef.Obj.Lines.PlannedQuantity * newQty / oldQty;
					}
				}
				docRef.Obj.PlannedQuantity = newQty;
				// The update is not committed here; the caller's transaction decides.
				ThrowIfDIError(stx, docRef.Obj.Update(), "Update production order " + docEntry);
			}
		}
		#endregion

		#region Existing orders and chains
		/// <summary>
		/// Drops the chains whose production order is no longer released (closed, cancelled, missing) from the table;
		/// returns the released orders of the remaining chains by DocEntry.
		/// </summary>
		protected BxDictionary<int, ProductionOrdersObjectRow> RemoveUnneededChainsAndReturnProdOrderDictionaryByDocEntries(FPProducedPart prodPart, BxPPSDataSet.ProductionOrderChainLinesDataTable productionOrderChains)
		{
			// DocEntries are made distinct so that an order shared by several chains is queried
			// once.
			List<int> docEntries = new List<int>();
			foreach (BxPPSDataSet.ProductionOrderChainLinesRow chain in productionOrderChains)
				if (!docEntries.Contains(chain.ProductionOrderDocEntry))
					docEntries.Add(chain.ProductionOrderDocEntry);

			BxDictionary<int, ProductionOrdersObjectRow> result = new BxDictionary<int, ProductionOrdersObjectRow>();
			// Orders that are missing from the query result or are not released never get a key,
			// so their chains fail the check below.
			foreach (ProductionOrdersObjectRow prodOrder in BLL.ProdOrdersQueryByDocEntries(Session, docEntries))
				if (prodOrder.ProductionOrderStatusSBO == BxPPSDataSet.VVProductionOrderStatusEnum.Released)
					result[prodOrder.AbsoluteEntrySBO] = prodOrder;

			// The loop runs backwards so removing a row does not shift the rows still to be
			// visited.
			for (int i = productionOrderChains.Count - 1; i >= 0; i--)
			{
				BxPPSDataSet.ProductionOrderChainLinesRow chain = productionOrderChains[i];
				if (!result.ContainsKey(chain.ProductionOrderDocEntry))
				{
					LogToDB(EventLogEntryType.Information, "Chain of an order that is not released skipped", chain.ProductionOrderDocEntry, chain.ProductionOrderDocNumber, prodPart.ItemCode, null, String.Format("chain: {0}", chain.Code), null);
					// The row is removed from the in-memory table rather than marked deleted, so
					// it is simply no longer part of the table the caller works on.
					productionOrderChains.RemoveProductionOrderChainLinesRow(chain);
				}
			}
			return result;
		}

		/// <summary>
		/// Brings the orders of a main or dough (transfer) product to the planned quantity: a shortfall becomes new
		/// orders of one production unit each, a surplus cancels orders (newest chains first).
		/// </summary>
		protected void UpdateExistingProdOrdersAndChainsForDoughOrMainProduct(FPProducedPart prodPart, FPProducedPart anchorPart, bool isTransferProduct, bool isMainProduct,
			decimal itemsPerProductionUnit, FPDailyPlanContainerForDelegates containerForDelegates, List<FPProdOrderDataForAdd> prODataList,
			BxDictionary<FPProdOrderDataForAdd, List<BxPPSDataSet.ProductionOrderChainLinesRow>> prodOrderProdOrderChainPairs,
			BxDictionary<FPProdOrderDataForAdd, List<FlexProd_Custom.FPOldChainRow>> prodOrderProdOrderOldChainPairs,
			BxPPSDataSet.ProductionOrderChainLinesDataTable prodOrderChainDuplicateChecker, List<FlexProd_Custom.FPOldChainRow> prodOrderOldChainDuplicateChecker,
			BxPPSDataSet.ProductionOrderChainLinesDataTable productionOrderChains, out BxDictionary<int, ProductionOrdersObjectRow> prods, List<Exception> errorsList)
		{
			// prods is filled on every call, even when the quantity check below returns early.
			prods = RemoveUnneededChainsAndReturnProdOrderDictionaryByDocEntries(prodPart, productionOrderChains);
			// Delta is the planned quantity minus what existing orders already plan: 500 against
			// 420 gives 80 to add, 400 against 480 gives -80 to remove.
			decimal deltaQuantity = prodPart.Quantity - prodPart.ProductionOrderPlannedQuantity;
			// A difference of at most 0.1, such as 500 against 499.95, leaves the orders
			// unchanged.
			if (Math.Abs(deltaQuantity) <= QUANTITYTOLERANCE)
				return;
			// A shortfall is only collected here into the lists for later generation; a surplus is
			// removed at once, with an empty old chain list, so no old chain lines are adjusted.
			if (deltaQuantity > 0)
				CollectProdOrderDataWithChainLines(prodPart, anchorPart, deltaQuantity, isTransferProduct, false, false, itemsPerProductionUnit, isMainProduct,
					prODataList, prodOrderProdOrderChainPairs, prodOrderProdOrderOldChainPairs, prodOrderChainDuplicateChecker, prodOrderOldChainDuplicateChecker);
			else
				UpdateExistingProdOrdersAndChainsWhenDeltaQtyLessThanZero(prodPart, -deltaQuantity, productionOrderChains, new List<FlexProd_Custom.FPOldChainRow>(),
					containerForDelegates, errorsList, isTransferProduct, isMainProduct);
		}

		/// <summary>Adds the quantity to the order of the last chain, to that chain and to its old chain line.</summary>
		protected void UpdateProdOrderWithAddedQtyAndUpdateChains(FPProducedPart prodPart, decimal deltaQuantity, BxPPSDataSet.ProductionOrderChainLinesDataTable productionOrderChains,
			List<FlexProd_Custom.FPOldChainRow> oldProductionOrderChains, FPDailyPlanContainerForDelegates containerForDelegates, List<Exception> errorsList, bool isTransferProduct, bool isMainProduct)
		{
			// Only the last chain of the table takes the extra quantity; an empty table makes this
			// index throw before the try.
			BxPPSDataSet.ProductionOrderChainLinesRow chain = productionOrderChains[productionOrderChains.Count - 1];
			// A consignation size of 0 is treated as 1, so item quantities are used as they stand.
			decimal consSize = chain.ConsignationSize == 0 ? 1 : chain.ConsignationSize;
			using (BxISBODITransaction stx = StartSBODITransaction(false))
			{
				try
				{
					ProductionOrder_AddQuantity_InTX(chain.ProductionOrderDocEntry, deltaQuantity, stx);
					// The chain counts in consignation units: adding 24 items with a size of 6
					// adds 4.
					chain.PlannedQuantityInConsUoM += deltaQuantity / consSize;
					stx.UpdateUserTable(productionOrderChains);
					// Only the first old chain line with the same DocEntry is changed, by the same
					// consignation-unit amount as the chain.
					List<FlexProd_Custom.FPOldChainRow> oldChains = oldProductionOrderChains.FindAll(r => r.DocEntry == chain.ProductionOrderDocEntry);
					if (oldChains.Count > 0)
					{
						oldChains[0].Quantity += deltaQuantity / consSize;
						FlexProdCustom.FPOldChainLines_Update_InTX(oldChains.GetRange(0, 1), stx);
					}
					stx.Commit();
					// The in-memory ordered quantity changes only after the commit, so a failure
					// leaves it matching the database.
					prodPart.ProductionOrderPlannedQuantity += deltaQuantity;
				}
				catch (Exception ex)
				{
					stx.Rollback();
					// Errors are collected and shown rather than thrown; the method returns
					// without writing the information row.
					errorsList.Add(ex);
					LogToDB(EventLogEntryType.Error, "UpdateProdOrderWithAddedQtyAndUpdateChains: " + ex, chain.ProductionOrderDocEntry, chain.ProductionOrderDocNumber, prodPart.ItemCode, deltaQuantity, null, null);
					containerForDelegates.ShowErrorText?.Invoke(ex.ToString());
					return;
				}
			}
			LogToDB(EventLogEntryType.Information, "UpdateProdOrderWithAddedQtyAndUpdateChains", chain.ProductionOrderDocEntry, chain.ProductionOrderDocNumber, prodPart.ItemCode, deltaQuantity, null, null);
		}

		/// <summary>
		/// Takes the quantity off the orders, newest chain first: a chain that fits in it whole is dropped (its order
		/// cancelled when no other chain uses it); a component's last order is reduced by the rest. Main and dough
		/// products are only cancelled in whole orders.
		/// </summary>
		protected void UpdateExistingProdOrdersAndChainsWhenDeltaQtyLessThanZero(FPProducedPart prodPart, decimal deltaQuantity, BxPPSDataSet.ProductionOrderChainLinesDataTable productionOrderChains,
			List<FlexProd_Custom.FPOldChainRow> oldProductionOrderChains, FPDailyPlanContainerForDelegates containerForDelegates, List<Exception> errorsList, bool isTransferProduct, bool isMainProduct)
		{
			// remaining is in item units and shrinks only by what was actually taken off.
			decimal remaining = deltaQuantity;
			// The loop runs backwards, so the newest chains go first, and it stops once no more
			// than 0.1 remains.
			for (int i = productionOrderChains.Count - 1; i >= 0 && remaining > QUANTITYTOLERANCE; i--)
			{
				BxPPSDataSet.ProductionOrderChainLinesRow chain = productionOrderChains[i];
				decimal consSize = chain.ConsignationSize == 0 ? 1 : chain.ConsignationSize;
				// Chain quantity in items, for example 5 consignation units of 12 give 60.
				decimal chainQty = chain.PlannedQuantityInConsUoM * consSize;
				// The tolerance lets a chain of 60 count as whole when 59.95 remains.
				bool whole = chainQty <= remaining + QUANTITYTOLERANCE;
				// A chain of a main or dough product that does not fit whole is skipped, so part
				// of the surplus can stay on the orders.
				if (!whole && (isMainProduct || isTransferProduct))
					continue;
				// A partial removal takes only what remains: 25 off a chain of 60 leaves 35.
				decimal removed = whole ? chainQty : remaining;
				try
				{
					// The order's chains are read from the database, not from the passed table, so
					// chains of other parts sharing the order are counted.
					BxPPSDataSet.ProductionOrderChainLinesDataTable orderChains = BLL.ProductionOrderChainLines_QueryForProductionOrder(Session, chain.ProductionOrderDocEntry);
					// Only a whole chain that is the sole user of its order cancels the order;
					// otherwise the order is reduced and the chain row changed.
					if (whole && orderChains.Count <= 1)
					{
						CancelProdOrderAndDeleteChainByChain(containerForDelegates, chain);
					}
					else
					{
						// The reduction, the chain row change and the old chain line change commit
						// together or not at all.
						using (BxISBODITransaction stx = StartSBODITransaction(false))
						{
							try
							{
								ProductionOrder_AddQuantity_InTX(chain.ProductionOrderDocEntry, -removed, stx);
								BxPPSDataSet.ProductionOrderChainLinesRow dbChain = orderChains.FindByCode(chain.Code);
								// Delete marks the row as deleted, so UpdateUserTable below
								// removes it from the database.
								if (whole)
									dbChain.Delete();
								else
									dbChain.PlannedQuantityInConsUoM -= removed / consSize;
								// Saves the database copy of the order's chains, not the caller's
								// table.
								stx.UpdateUserTable(orderChains);
								List<FlexProd_Custom.FPOldChainRow> oldChains = oldProductionOrderChains.FindAll(r => r.DocEntry == chain.ProductionOrderDocEntry);
								if (oldChains.Count > 0)
								{
									// As in the add case, only the first old chain line of the
									// order takes the change.
									oldChains[0].Quantity -= removed / consSize;
									FlexProdCustom.FPOldChainLines_Update_InTX(oldChains.GetRange(0, 1), stx);
								}
								stx.Commit();
							}
							catch (Exception ex)
							{
								stx.Rollback();
								throw new Exception(ex.Message, ex);
							}
						}
					}
					// These run only after success; a failed chain leaves remaining as it was, so
					// the next older chain is tried for the same amount.
					remaining -= removed;
					prodPart.ProductionOrderPlannedQuantity -= removed;
					LogToDB(EventLogEntryType.Information, whole ? "Chain removed" : "Order reduced", chain.ProductionOrderDocEntry, chain.ProductionOrderDocNumber, prodPart.ItemCode, removed, null, null);
				}
				catch (Exception ex)
				{
					// A failure affects only this chain: it is recorded and the loop goes on.
					errorsList.Add(ex);
					LogToDB(EventLogEntryType.Error, "UpdateExistingProdOrdersAndChainsWhenDeltaQtyLessThanZero: " + ex, chain.ProductionOrderDocEntry, chain.ProductionOrderDocNumber, prodPart.ItemCode, removed, null, null);
					containerForDelegates.ShowErrorText?.Invoke(ex.ToString());
				}
			}
		}
		#endregion

		#region New orders
		/// <summary>
		/// Collects the orders for a shortfall of the part: orders of one production unit each (the last one takes
		/// the rest), each with a chain line to the anchor (main product) part; a component that is not a transfer
		/// product also gets an old chain line. Within one run a component order with the same chain is topped up
		/// instead of adding a second one.
		/// </summary>
		protected void CollectProdOrderDataWithChainLines(FPProducedPart prodPart, FPProducedPart anchorPart, decimal deltaQuantity, bool isTransferProduct, bool isTransferFinalProduct,
			bool isDoughProduct, decimal itemsPerProductionUnit, bool isMainProduct, List<FPProdOrderDataForAdd> prODataList,
			BxDictionary<FPProdOrderDataForAdd, List<BxPPSDataSet.ProductionOrderChainLinesRow>> prodOrderProdOrderChainPairs,
			BxDictionary<FPProdOrderDataForAdd, List<FlexProd_Custom.FPOldChainRow>> prodOrderProdOrderOldChainPairs,
			BxPPSDataSet.ProductionOrderChainLinesDataTable prodOrderChainDuplicateChecker, List<FlexProd_Custom.FPOldChainRow> prodOrderOldChainDuplicateChecker)
		{
			// Main and transfer products are split into orders per production unit and get chain
			// IDs; other components get one order for the whole shortfall.
			bool perUnit = isMainProduct || isTransferProduct;
			// Old chain lines are written only for components with a nonzero consignation size.
			bool withOldChain = !perUnit && prodPart.ConsignationSize != 0;
			decimal consSize = prodPart.ConsignationSize == 0 ? 1 : prodPart.ConsignationSize;
			// For components, an order already collected in this run with a matching chain is
			// searched first, so no second order is made for it.
			if (!perUnit)
			{
				foreach (KeyValuePair<FPProdOrderDataForAdd, List<BxPPSDataSet.ProductionOrderChainLinesRow>> pair in prodOrderProdOrderChainPairs)
				{
					BxPPSDataSet.ProductionOrderChainLinesRow chain = pair.Value[0];
					// A match needs the same item and allocated day and a chain with the same main
					// product, plan day, consignation size, work center and shift.
					if (pair.Key.ItemCode == prodPart.ItemCode && pair.Key.AllocatedDay == prodPart.AllocatedDay && chain.ChainToItemCode == anchorPart.ItemCode && chain.PlanDay == anchorPart.PlanDay
						&& chain.ConsignationSize == prodPart.ConsignationSize && chain.AssemblyWorkCenter == anchorPart.AssemblyWorkCenter && chain.ChainToShift == anchorPart.Shift)
					{
						// Both the collected order and its chain grow, the chain in consignation
						// units.
						pair.Key.PlannedQuantity += deltaQuantity;
						chain.PlannedQuantityInConsUoM += deltaQuantity / consSize;
						// The extra old chain line joins the existing order's list; grouping at
						// generation adds such lines together.
						if (withOldChain)
							prodOrderOldChainDuplicateChecker.Add(FlexProdCustom.InitializeAndAddOldChainLine(prodPart, anchorPart, prodOrderProdOrderOldChainPairs[pair.Key], deltaQuantity));
						// Only the first matching order is topped up.
						return;
					}
				}
			}

			decimal remaining = deltaQuantity;
			// With 250 to add and 100 items per production unit, a main product gets orders of
			// 100, 100 and 50; a component, or a unit size of 0, gets one order of 250.
			while (remaining > 0)
			{
				decimal qty = perUnit && itemsPerProductionUnit > 0 ? Math.Min(remaining, itemsPerProductionUnit) : remaining;
				remaining -= qty;

				FPProdOrderDataForAdd prOData = new FPProdOrderDataForAdd();
				prOData.ItemCode = prodPart.ItemCode;
				prOData.PlannedQuantity = qty;
				prOData.PlanDay = anchorPart.PlanDay;
				prOData.AllocatedDay = prodPart.AllocatedDay;
				prOData.AssemblyWorkCenter = anchorPart.AssemblyWorkCenter;
				prOData.OrderingSequence = prodPart.OrderingSequence;
				prOData.TeamIdentifier = prodPart.TeamIdentifier;
				prOData.SetupTimeMinutes = anchorPart.SetupTimeMinutes;
				prOData.MainProductPart = anchorPart;
				// IsChained makes generation give the order a chain ID.
				prOData.IsChained = perUnit;
				prODataList.Add(prOData);

				// The row is created from the duplicate-checker table and added to it below, so
				// later merge searches and callers see it.
				BxPPSDataSet.ProductionOrderChainLinesRow chain = (BxPPSDataSet.ProductionOrderChainLinesRow)prodOrderChainDuplicateChecker.NewRow();
				// Each chain gets the next number of the sequence service as its code.
				chain.Code = GetSequenceService().GetNextNumber().ToString();
				chain.ChainToItemCode = anchorPart.ItemCode;
				chain.ChainToShift = anchorPart.Shift;
				chain.PlanDay = anchorPart.PlanDay;
				chain.AssemblyWorkCenter = anchorPart.AssemblyWorkCenter;
				chain.ConsignationSize = prodPart.ConsignationSize;
				chain[prodOrderChainDuplicateChecker.ProductionOrderItemCodeColumn] = prodPart.ItemCode;
				// The chain quantity is stored in consignation units.
				chain.PlannedQuantityInConsUoM = qty / consSize;
				chain.CompletedQuantityInConsUoM = 0;
				prodOrderChainDuplicateChecker.Rows.Add(chain);
				// Every collected order gets an entry in both dictionaries, which generation reads
				// by the same key.
				prodOrderProdOrderChainPairs.Add(prOData, new List<BxPPSDataSet.ProductionOrderChainLinesRow> { chain });

				List<FlexProd_Custom.FPOldChainRow> oldChains = new List<FlexProd_Custom.FPOldChainRow>();
				if (withOldChain)
					prodOrderOldChainDuplicateChecker.Add(FlexProdCustom.InitializeAndAddOldChainLine(prodPart, anchorPart, oldChains, qty));
				// An empty old chain list is still registered, so generation can look the order up
				// without a missing key.
				prodOrderProdOrderOldChainPairs.Add(prOData, oldChains);
			}
		}

		/// <summary>
		/// Adds one collected order through the DI API and releases it, with its chain lines and old chain lines, in
		/// one transaction (tried MAXTRIES times). Main and dough orders get the next chain ID of their main product,
		/// plan day and line; the first main order of these gets the setup time. An item without a bill of materials
		/// throws InvalidDataException.
		/// </summary>
		protected void GenerateProdOrderAndAddChains(FPDailyPlanContainerForDelegates containerForDelegates, List<FPProdOrderDataForAdd> prODataList,
			BxDictionary<FPProdOrderDataForAdd, List<BxPPSDataSet.ProductionOrderChainLinesRow>> prodOrderProdOrderChainPairs,
			BxDictionary<FPProdOrderDataForAdd, List<FlexProd_Custom.FPOldChainRow>> prodOrderProdOrderOldChainPairs,
			bool isMainProduct, int counter, FPProdOrderDataForAdd prOData, BxDictionary<string, int> prodOrdByChainItemCodePlanDayAssemblyLine)
		{
			// Progress shows counter/total and the item code.
			containerForDelegates.ProgressBarSetText?.Invoke(String.Format("{0}/{1} {2}", counter, prODataList.Count, prOData.ItemCode));
			InitializeBOMDataSetIfEmpty();
			// The BOM check comes before any transaction, so a missing bill of materials creates
			// nothing.
			if (GetBOM(prOData.ItemCode) == null)
				throw new InvalidDataException("No bill of materials for item " + prOData.ItemCode);

			if (prOData.IsChained)
			{
				FPProducedPart main = prOData.MainProductPart;
				// Key of item code, plan day as yyyyMMdd and work center, each joined by a
				// vertical bar.
				string key = main.ItemCode + "|" + main.PlanDay.ToString("yyyyMMdd") + "|" + main.AssemblyWorkCenter;
				int sequence;
				// The first order of a key in this run reads the highest chain sequence from the
				// database; later ones continue from the cached value.
				if (!prodOrdByChainItemCodePlanDayAssemblyLine.TryGetValue(key, out sequence))
				{
					sequence = FlexProdCustom.ProductionOrders_GetMaxChainIDDailySequenceByProductCodeAndPlanDayAndAssemblyLine(main.ItemCode, main.PlanDay, main.AssemblyWorkCenter);
					// Only a main product with no earlier chain on that day and line is the first
					// one, which is given the setup time.
					prOData.IsFirstProdOrderForMainProduct = isMainProduct && sequence == 0;
				}
				// With a stored maximum of 3, the orders of one key get sequences 4, 5, 6 in turn.
				prodOrdByChainItemCodePlanDayAssemblyLine[key] = ++sequence;
				prOData.ChainID = FlexProd_Custom.GetChainID(main, sequence);
			}

			// grouped once: grouping adds into the first row of each group
			List<FlexProd_Custom.FPOldChainRow> oldChains = FlexProd_Custom.GroupOldChainLines(prodOrderProdOrderOldChainPairs[prOData]);
			// Each pass opens a new transaction; CatchExceptionAndThrowIfTooManyFails rolls back,
			// counts the try and throws on the third failure.
			int triedCount = 0;
			bool isRepeated;
			do
			{
				isRepeated = false;
				using (BxISBODITransaction stx = StartSBODITransaction(false))
				{
					try
					{
						GenerateProdOrderAndAddChains_InTX(prOData, prodOrderProdOrderChainPairs[prOData], oldChains, isMainProduct, stx);
						stx.Commit();
					}
					catch (Exception ex)
					{
						CatchExceptionAndThrowIfTooManyFails(ref triedCount, ref isRepeated, stx, ex);
					}
				}
			} while (isRepeated);

			// Allocation, progress and the log run only after a committed order, using the
			// DocEntry and DocNum set inside the transaction.
			containerForDelegates.DoAllocationForDocEntry?.Invoke(prOData.DocEntry);
			containerForDelegates.IncrementProgressBar?.Invoke();
			containerForDelegates.ShowGreenText?.Invoke(String.Format("{0} {1} {2}", prOData.DocNum, prOData.ItemCode, prOData.PlannedQuantity));
			LogToDB(EventLogEntryType.Information, "GenerateProdOrderAndAddChains", prOData.DocEntry, prOData.DocNum.ToString(), prOData.ItemCode, prOData.PlannedQuantity, prOData.ToString(), null);
		}

		private void GenerateProdOrderAndAddChains_InTX(FPProdOrderDataForAdd prOData, List<BxPPSDataSet.ProductionOrderChainLinesRow> chains, List<FlexProd_Custom.FPOldChainRow> oldChains,
			bool isMainProduct, BxISBODITransaction stx)
		{
			using (COMObjRef<SAPbobsCOM.ProductionOrders> docRef = new COMObjRef<SAPbobsCOM.ProductionOrders>(stx, SAPbobsCOM.BoObjectTypes.oProductionOrders))
			{
				SAPbobsCOM.ProductionOrders doc = docRef.Obj;
				doc.ItemNo = prOData.ItemCode;
				doc.PlannedQuantity = (double)prOData.PlannedQuantity;
				doc.DueDate = prOData.AllocatedDay;
				doc.UserFields.Fields.Item(FlexProdCustom.PlanDayColumn).Value = prOData.PlanDay;
				doc.UserFields.Fields.Item(FlexProdCustom.CookingDayColumn).Value = prOData.AllocatedDay;
				// Only chained orders carry a chain ID; components leave the field untouched.
				if (prOData.ChainID != null)
					doc.UserFields.Fields.Item(FlexProdCustom.OldChainIDColumn).Value = prOData.ChainID;
				doc.UserFields.Fields.Item(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders.OrderingSequenceColumn)).Value = prOData.OrderingSequence;
				doc.UserFields.Fields.Item(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders.OrderingTeamIDColumn)).Value = prOData.TeamIdentifier;
				ThrowIfDIError(stx, doc.Add(), "Add production order " + prOData);
				// GetNewObjectKey returns the key of the order just added, as a string.
				prOData.DocEntry = Convert.ToInt32(stx.Company.GetNewObjectKey());

				// The added order is reloaded and released by a second update in the same
				// transaction.
				doc.GetByKey(prOData.DocEntry);
				doc.ProductionOrderStatus = SAPbobsCOM.BoProductionOrderStatusEnum.boposReleased;
				ThrowIfDIError(stx, doc.Update(), "Release production order " + prOData.DocEntry);
			}
			// The document number is read through the same transaction, since the order is not yet
			// committed.
			BxPPSDataSet.ProductionOrdersDataTable orders = stx.QueryDataTable<BxPPSDataSet.ProductionOrdersDataTable>(BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders.AbsoluteEntrySBOColumn, prOData.DocEntry));
			prOData.DocNum = Convert.ToInt32(orders[0][orders.DocumentNumberSBOColumn]);
			// as for lines the DI API added to an order: the lines get their IDs and row types, the operations theirs
			bool repaired = false, needsUpdate = false;
			// Runs inside the transaction, so an error here rolls the new order back too.
			BLL._ProdOrderRepairIfBrokenByDocEntry_InTX(prOData.DocEntry, "treeviewimg", ref repaired, ref needsUpdate, BxPPSDataSet.VVAllocationStrategyEnum.progressive, DAL, stx);

			// Only main products get their operation properties set.
			if (isMainProduct)
				SetNeededOperationPropertiesForMainProductProductionOrder_InTX(prOData, DAL, stx);

			BxPPSDataSet.ProductionOrderChainLinesDataTable chainTable = new BxPPSDataSet.ProductionOrderChainLinesDataTable();
			foreach (BxPPSDataSet.ProductionOrderChainLinesRow chain in chains)
			{
				// The chain rows get the new order's keys before being copied, so the collected
				// rows carry them as well.
				chain.ProductionOrderDocEntry = prOData.DocEntry;
				chain.ProductionOrderDocNumber = prOData.DocNum.ToString();
				// ImportRow copies the row, leaving the original in the duplicate-checker table.
				chainTable.ImportRow(chain);
			}
			// Chain lines and old chain lines are added in the order's transaction, so a retry
			// never leaves them without an order.
			BLL.ProductionOrderChainLines_Add_InTX(chainTable, stx);

			// Each old chain line is linked to the new order before it is added.
			foreach (FlexProd_Custom.FPOldChainRow row in oldChains)
				row.DocEntry = prOData.DocEntry;
			FlexProdCustom.FPOldChainLines_Add_InTX(oldChains, stx);
		}
		#endregion
	}
}
