/*
 * Reads and rebuilds production data inside ADO.NET transactions. The first method lists material
 * lines that a PDC booking used but its production order lacks, and works out where each belongs
 * among the order's lines. Another method reads UDF values of production orders. The statistics
 * method resets an operation's booked times, quantities and state, then replays its transferred
 * bookings to rebuild them, together with their resource allocations. The segment queries find the
 * resource allocations that contain or lie within a capacity segment, and the production orders
 * behind those allocations. Each public method opens its own transaction, commits on success, and
 * rolls back and rethrows a wrapped exception on failure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

using BxLib;
using BxLibCore;
using BxDALInterfaces;
using BxDALforADONET;
using BxDALforSBODIAPI;
using BxPPSLocalization;
using BxPPSDALModules;
using BxPPSDataSets;
using static BxPPSDataSets.DataObjects.BxPPSDataObjectSet;

namespace TorveRex
{
	public partial class BxPPSBLLModule : BxBLLModule
	{
		#region BxPDC...Booking
		/// <summary>
		/// Fills the caller's two lists and writes nothing to the database. prOLinesList ends up as
		/// the order's lines in visual order, with new lines placed among them. prOLinesToAdd pairs
		/// each new line with the material quantity it came from. Items already in prOLinesList are
		/// kept and sorted with the rest.
		/// </summary>
		private void PDCBooking_InsertMissingMaterials_CollectProdOrderLinesToAdd(BxPPSDataSet.PDCBookingRow pdcBooking, List<ProductionOrders_LinesObjectRow> prOLinesList, List<KeyValuePair<ProductionOrders_LinesObjectRow, BxPPSDataSet.PDCMaterialQuantitiesRow>> prOLinesToAdd)
		{
			// Orders lines by VisualOrderSBO ascending; used once, before any new lines are
			// inserted.
			Comparison<ProductionOrders_LinesObjectRow> c = delegate(ProductionOrders_LinesObjectRow line1, ProductionOrders_LinesObjectRow line2)
			{
				return line1.VisualOrderSBO.CompareTo(line2.VisualOrderSBO);
			};

			using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction())
			{
				try
				{
					// Loads every material quantity recorded for the booking's code.
					BxPPSDataSet.PDCMaterialQuantitiesDataTable pdcMatQs = PDCMaterialQuantitiesQueryByBookingCode_InTX(pdcBooking.Code, this.DAL, tx);
					// Groups quantities by operation ID, so the required materials are queried
					// once per operation and not once per quantity.
					BxDictionary<string, List<BxPPSDataSet.PDCMaterialQuantitiesRow>> pdcMatQsByOprLineBxID = new BxDictionary<string, List<BxPPSDataSet.PDCMaterialQuantitiesRow>>();

					ProductionOrders_LinesObjectList prOLines = ProdOrderLinesQueryByDocEntryInner(this.DAL, tx, pdcBooking.ProductionOrderDocEntry);

					foreach (ProductionOrders_LinesObjectRow prOLine in prOLines)
					{
						prOLinesList.Add(prOLine);
					}
					// Sorting happens before insertion, so each inserted line keeps the position
					// chosen for it below.
					prOLinesList.Sort(c);

					foreach (BxPPSDataSet.PDCMaterialQuantitiesRow pdcMatQ in pdcMatQs)
					{
						string oprLineBxID = pdcMatQ.ProductionOrderOperationID;
						// Quantities with no operation are normalised to the empty string, so they
						// all share one group key.
						if (BxCoreUtility.IsEmpty(oprLineBxID))
							oprLineBxID = "";
						List<BxPPSDataSet.PDCMaterialQuantitiesRow> pdcMatQsList;
						// Creates the group's list the first time an operation ID is seen, then
						// appends the quantity to it.
						if (!pdcMatQsByOprLineBxID.TryGetValue(oprLineBxID, out pdcMatQsList))
							pdcMatQsByOprLineBxID.Add(oprLineBxID, pdcMatQsList = new List<BxPPSDataSet.PDCMaterialQuantitiesRow>());
						pdcMatQsList.Add(pdcMatQ);
					}

					foreach (var kvp in pdcMatQsByOprLineBxID)
					{
						// Required material lines for this group's operation; the empty-string
						// group is queried with the empty ID as well.
						ProductionOrders_LinesObjectList prOLinesForOpr = MaterialsGetAllRequiredForProdOrderOperation_InTX(kvp.Key, this.DAL, tx);
						foreach (BxPPSDataSet.PDCMaterialQuantitiesRow pdcMatQ in kvp.Value)
						{
							// A booked material counts as missing when it names no material line,
							// or when its line is not among the operation's required materials.
							// Each missing quantity produces one new line, so two such quantities
							// for the same item give two lines.
							if (BxCoreUtility.IsEmpty(pdcMatQ.ProductionOrderMaterialLineID) || (prOLinesForOpr.FindRowByBxID(pdcMatQ.ProductionOrderMaterialLineID) == null))
							{
								ProductionOrders_LinesObjectRow newPrOLine = new ProductionOrders_LinesObjectRow();
								newPrOLine.ItemNoSBO = pdcMatQ.MaterialCode;
								// The planned quantity of the new line is the quantity actually
								// used in the booking.
								newPrOLine.PlannedQuantitySBO = pdcMatQ.UsedQuantity;
								newPrOLine.OperationReference = pdcMatQ.ProductionOrderOperationID;
								prOLinesToAdd.Add(new KeyValuePair<ProductionOrders_LinesObjectRow, BxPPSDataSet.PDCMaterialQuantitiesRow>(newPrOLine, pdcMatQ));

								// If the operation's own row is found among the order's lines, the
								// new material goes directly before it. For example, [A, Op1, B]
								// with a material for Op1 becomes [A, New, Op1, B]. Otherwise the
								// material is appended at the end.
								ProductionOrders_LinesObjectRow oprLine = prOLines.FindRowByBxID(pdcMatQ.ProductionOrderOperationID);
								if (oprLine != null)
									prOLinesList.Insert(prOLinesList.IndexOf(oprLine), newPrOLine);
								else
									prOLinesList.Add(newPrOLine);

							}
						}
					}

					tx.Commit();
				}
				catch (Exception ex)
				{
					// Rolls back and wraps the failure with the method name, keeping the original
					// exception as inner.
					tx.Rollback();
					throw new Exception("PDCBooking_InsertMissingMaterials_CollectProdOrderLinesToAdd has failed", ex);
				}
			}
		}
		#endregion

		#region BxProdOrd...
		/// <summary>
		/// Retourne les valeurs des champs UDF des Ordres de Fabriation dont les numéros de document (AbsoluteEntry pour la DB, DocNum pour l'UI) sont dans la liste spécifiée
		/// </summary>
		/// <param name="docEntries">Liste des numéros de document (AbsoluteEntry pour la DB, DocNum pour l'UI) concernés</param>
		/// <param name="udfFields">Liste des codes UDF des champs à récupérer</param>
		/// <returns>Dictionnaire&lt;DocEntry, Dictionnaire&lt;PreciseUDFCode, UDFValue&gt;&gt;</returns>
		public virtual Dictionary<int, Dictionary<string, object>> ProdOrderGetUDFValues(BxDBConnectionParams session, List<int> docEntries, List<string> udfFields)
		{
			// The DAL module is obtained for the given session and disposed when the method
			// returns.
			using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
				{
					try
					{
						Dictionary<int, Dictionary<string, object>> resultat = new Dictionary<int, Dictionary<string, object>>();
						// With no document entries, no query runs and an empty dictionary is
						// returned after the commit.
						if (docEntries.Count > 0)
						{
							string qDocEntry = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders.AbsoluteEntrySBOColumn);

							// SELECT * is used so that each requested UDF column can be read from
							// the row by name; every entry in udfFields must be a column of this
							// table.
							string strQry = "SELECT * FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ProductionOrders) + " WHERE " + BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ProductionOrders.AbsoluteEntrySBOColumn, docEntries);
							using (TxISQLRecordset rs = tx.GetRecordset(strQry))
							{
								while (!rs.EoF)
								{
									int docEntry = rs.GetFieldInt(qDocEntry);
									// Only the first row seen for a document entry is used; later
									// rows with the same entry are skipped.
									if (! resultat.ContainsKey(docEntry))
									{
										resultat.Add(docEntry, new Dictionary<string, object>());
										// Values are stored as the recordset returns them. A name
										// repeated in udfFields makes Dictionary.Add throw.
										foreach (string udfField in udfFields)
										{
											object val = rs.GetFieldValue(udfField);
											resultat[docEntry].Add(udfField, val);
										}
									}
									rs.MoveNext();
								}
							}
						}

						tx.Commit();

						return resultat;
					}
					catch (Exception ex)
					{
						tx.Rollback();
						// Rethrows with the same message, keeping the original exception as inner.
						throw new Exception(ex.Message, ex);
					}
				}
			}
		}
		#endregion

		#region BxPDC...
		/// <summary>
		/// Rebuilds one operation's statistics from scratch. It takes the received purchase
		/// quantities as a baseline, resets the booked totals and state, and replays transferred,
		/// not-undone bookings one work center at a time. It then saves the resource allocations
		/// and the operation. Completed and rejected quantities are rebuilt only when their flag is
		/// set; booked setup, job and teardown times are always rebuilt.
		/// </summary>
		public virtual void ProdOrderOperationRecalculateStatistics(BxDBConnectionParams session, string operationID, bool adjustCompletedQty, bool adjustRejectedQty)
		{
			// Uses this module's own DAL module with a read-write transaction, because allocations
			// and the operation are written back.
			using (BxPPSDALModule dm = this.GetDALModule())
			{
				using (BxIADONETTransaction tx = this.StartADONETTransaction(dm, session))
				{
					try
					{

						ProductionOrderOperationObjectRow oprLine = dm.ProdOrderOperationQuery(tx, BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrderOperation.CodeColumn, operationID));

						// Purchase order line extensions tied to this operation; their received
						// quantities form the completed-quantity baseline.
						BxPPSDataSet.PurchaseOrderLineExtensionDataTable poLineExts = dm.PurchaseOrderLineExtensionsQuery(tx, BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PurchaseOrderLineExtension.ProductionOrderOperationLineIDColumn, operationID));

						List<string> workCenterCodes = new List<string>();

						string strQry = "SELECT " + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.WorkCenterColumn) + " FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.PDCBooking)
							+ " WHERE " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.ProductionOrderOperationIDColumn, operationID)
							+ " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.InventoryProcessStateColumn, BxPPSDataSet.VVPDCProcessState.ToInt(BxPPSDataSet.VVPDCProcessStateEnum.Transferred))
							+ " ORDER BY " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.PostingDateColumn) + ", " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.PostingTimeColumn);

						// Each work center is listed once, in the order of its latest booking, so the
						// work center with the latest booking is replayed last and sets the state.
						using (TxISQLRecordset rs = tx.GetRecordset(strQry))
						{
							while (!rs.EoF)
							{
								// Remove followed by Add moves a repeated code to the end. For
								// example, bookings from W1, W2, W1 give [W2, W1].
								workCenterCodes.Remove(rs.GetFieldString(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.WorkCenterColumn)));
								workCenterCodes.Add(rs.GetFieldString(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.WorkCenterColumn)));
								rs.MoveNext();
							}
						}

						// Sums the received quantities; two extensions with 5 and 3 received give
						// a baseline of 8.
						decimal planCompletedQty = 0.0M;
						foreach (BxPPSDataSet.PurchaseOrderLineExtensionRow poLineExt in poLineExts)
							planCompletedQty += poLineExt.QuantityReceived;

						// Booked quantities are cleared only when their flag is set; otherwise
						// they keep their stored values and receive no replayed additions.
						if (adjustCompletedQty)
							oprLine.BookedCompletedQuantity = 0.0M;
						if (adjustRejectedQty)
							oprLine.BookedRejectedQuantity = 0.0M;
						oprLine.BookedSetup = 0.0M;
						oprLine.BookedJob = 0.0M;
						oprLine.BookedTeardown = 0.0M;


						// Completed quantity restarts from the baseline, not from zero. With a
						// baseline of 8 and job bookings of 2 and 4, CompletedQuantity ends at 14
						// and BookedCompletedQuantity at 6.
						if (adjustCompletedQty)
							oprLine.CompletedQuantity = planCompletedQty;
						if (adjustRejectedQty)
							oprLine.RejectedQuantity = 0.0M;
						oprLine.State = BxPPSDataSet.VVOperationLineStateEnum.Todo;


						foreach (string workCenterCode in workCenterCodes)
						{
							string pdcWhereClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.ProductionOrderOperationIDColumn, operationID)
								+ " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.WorkCenterColumn, workCenterCode)
								+ " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.InventoryProcessStateColumn, BxPPSDataSet.VVPDCProcessState.ToInt(BxPPSDataSet.VVPDCProcessStateEnum.Transferred));
							// Bookings are ordered by posting date, then time, then code
							// zero-padded to 8 characters. Padding makes numeric codes sort by
							// value: "9" becomes "00000009" and sorts before "00000010".
							string pdcOrderByClause = BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.PostingDateColumn) + " ASC , " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.PostingTimeColumn) + " ASC ";
							// HANA pads with lpad; the other database builds the same padding with
							// RIGHT and REPLICATE.
							if (BxCoreUtility.DBTYPE_HANA)
								pdcOrderByClause = pdcOrderByClause + ", lpad(" + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.CodeColumn) + ", 8, '0') ASC ";
							else
								pdcOrderByClause = pdcOrderByClause + ", RIGHT(REPLICATE('0', 8) + " + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.CodeColumn) + ", 8) ASC ";
							BxPPSDataSet.PDCBookingDataTable pdcBookings = dm.PDCBookingsQuery(tx, pdcWhereClause, pdcOrderByClause);
							// Distinct allocation codes of this work center's bookings, used to
							// load only the allocations they reference.
							List<string> allocationCodes = new List<string>();
							BxPPSDataSet.ResourceAllocationDataTable rsrcAllocations = null;
							if (pdcBookings.Count > 0)
							{
								foreach (BxPPSDataSet.PDCBookingRow pdcBooking in pdcBookings)
									if (!allocationCodes.Contains(pdcBooking.AllocationCode))
										allocationCodes.Add(pdcBooking.AllocationCode);
								rsrcAllocations = tx.QueryDataTable<BxPPSDataSet.ResourceAllocationDataTable>(BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ResourceAllocation.CodeColumn, allocationCodes), null);
							}
							else
							{
								// With no bookings, an empty table makes the reset and replay
								// loops do nothing, and the update receives no rows.
								rsrcAllocations = BxPPSDataSet.Me.NewResourceAllocationDataTable();
							}

							// Clears the loaded allocations with the same flags as the operation
							// and sets them to Pending before the replay.
							foreach (BxPPSDataSet.ResourceAllocationRow rsrcLine in rsrcAllocations)
							{
								if (adjustCompletedQty)
									rsrcLine.BookedCompletedQuantity = 0.0M;
								if (adjustRejectedQty)
									rsrcLine.BookedRejectedQuantity = 0.0M;
								rsrcLine.BookedSetup = 0.0M;
								rsrcLine.BookedJob = 0.0M;
								rsrcLine.BookedTeardown = 0.0M;
								rsrcLine.OperationState = BxPPSDataSet.VVOperationResourceStateEnum.Pending;
							}

							foreach (BxPPSDataSet.PDCBookingRow pdcBooking in pdcBookings)
							{
								// A booking updates an allocation only if it names one and that
								// allocation was loaded; otherwise only the operation's totals
								// change.
								bool updateAllocation = !BxCoreUtility.IsEmpty(pdcBooking.AllocationCode);
								BxPPSDataSet.ResourceAllocationRow res = null;
								if (updateAllocation)
									res = rsrcAllocations.FindByCode(pdcBooking.AllocationCode);
								if (res == null)
									updateAllocation = false;

								// Undone bookings are skipped and contribute no time, quantity or
								// state.
								if (pdcBooking.IsUndone == true)
								{
								}
								else if (pdcBooking.PostingCode == BxPPSDataSet.VVPDCPostingCodeEnum.WorkInProgress)
								{
									if (updateAllocation)
										res.OperationState = BxPPSDataSet.VVOperationResourceStateEnum.WorkInProgress;
									// State-setting bookings overwrite the operation state in
									// posting order. For example, a ClosingOrder followed by a
									// JobInterruption leaves it InProgress.
									oprLine.State = BxPPSDataSet.VVOperationLineStateEnum.InProgress;
								}
								else if (pdcBooking.PostingCode == BxPPSDataSet.VVPDCPostingCodeEnum.ClosingOrder)
								{
									if (updateAllocation)
										res.OperationState = BxPPSDataSet.VVOperationResourceStateEnum.Completed;
									oprLine.State = BxPPSDataSet.VVOperationLineStateEnum.Finished;
								}
								else
								{
									// Time bookings add MachineDuration to setup, job or teardown
									// and leave the state unchanged. Job bookings also add
									// quantities when their flag is set. Posting codes not listed
									// here have no effect.
									switch (pdcBooking.PostingCode)
									{
										case BxPPSDataSet.VVPDCPostingCodeEnum.ClockingSetupWork:
											if (updateAllocation)
												res.OperationState = BxPPSDataSet.VVOperationResourceStateEnum.Setup;
											oprLine.State = BxPPSDataSet.VVOperationLineStateEnum.InProgress;
											break;
										case BxPPSDataSet.VVPDCPostingCodeEnum.JobInterruption:
											if (updateAllocation)
												res.OperationState = BxPPSDataSet.VVOperationResourceStateEnum.JobInterrupted;
											oprLine.State = BxPPSDataSet.VVOperationLineStateEnum.InProgress;
											break;
										case BxPPSDataSet.VVPDCPostingCodeEnum.Disruption:
											if (updateAllocation)
												res.OperationState = BxPPSDataSet.VVOperationResourceStateEnum.Jammed;
											oprLine.State = BxPPSDataSet.VVOperationLineStateEnum.InProgress;
											break;
										case BxPPSDataSet.VVPDCPostingCodeEnum.SettingWork:
										case BxPPSDataSet.VVPDCPostingCodeEnum.SettingInternal:
										case BxPPSDataSet.VVPDCPostingCodeEnum.ClockingDoubledJob:
										case BxPPSDataSet.VVPDCPostingCodeEnum.DoubledClockingJob:
											// An empty duration adds nothing.
											if (!BxCoreUtility.IsEmpty(pdcBooking.MachineDuration))
											{
												oprLine.BookedSetup += pdcBooking.MachineDuration;
												if (updateAllocation)
													res.BookedSetup += pdcBooking.MachineDuration;
											}
											break;
										case BxPPSDataSet.VVPDCPostingCodeEnum.ClockingJob:
										case BxPPSDataSet.VVPDCPostingCodeEnum.JobWork:
										case BxPPSDataSet.VVPDCPostingCodeEnum.HorsNomenclature:
										case BxPPSDataSet.VVPDCPostingCodeEnum.ManualClockingJob:
											if (!BxCoreUtility.IsEmpty(pdcBooking.MachineDuration))
											{
												oprLine.BookedJob += pdcBooking.MachineDuration;
												if (updateAllocation)
													res.BookedJob += pdcBooking.MachineDuration;
											}
											if (adjustCompletedQty)
											{
												if (!BxCoreUtility.IsEmpty(pdcBooking.CompletedQuantity))
												{
													// Added both to the running completed quantity,
													// which started from the baseline, and to the booked
													// completed quantity, which started at zero.
													oprLine.CompletedQuantity += pdcBooking.CompletedQuantity;
													oprLine.BookedCompletedQuantity += pdcBooking.CompletedQuantity;
													if (updateAllocation)
														res.BookedCompletedQuantity += pdcBooking.CompletedQuantity;
												}
											}
											if (adjustRejectedQty)
											{
												if (!BxCoreUtility.IsEmpty(pdcBooking.RejectedQuantity))
												{
													oprLine.RejectedQuantity += pdcBooking.RejectedQuantity;
													oprLine.BookedRejectedQuantity += pdcBooking.RejectedQuantity;
													if (updateAllocation)
														res.BookedRejectedQuantity += pdcBooking.RejectedQuantity;
												}
											}
											break;
										case BxPPSDataSet.VVPDCPostingCodeEnum.ClosingSetupWork:
										case BxPPSDataSet.VVPDCPostingCodeEnum.MachineDown:
										case BxPPSDataSet.VVPDCPostingCodeEnum.Failure:
										case BxPPSDataSet.VVPDCPostingCodeEnum.SpecificUserPauses:
											if (!BxCoreUtility.IsEmpty(pdcBooking.MachineDuration))
											{
												oprLine.BookedTeardown += pdcBooking.MachineDuration;
												if (updateAllocation)
													res.BookedTeardown += pdcBooking.MachineDuration;
											}
											break;
									}
								}
							}
							// Writes this work center's allocations back inside the same
							// transaction, before the next work center is replayed.
							tx.UpdateUserTable<BxPPSDataSet.ResourceAllocationDataTable>(rsrcAllocations);
						}

						// Copies the rebuilt operation into a fresh data row so that it can be
						// written through UpdateDataRow.
						BxPPSDataSet.ProductionOrderOperationRow oprRow = BxPPSDataSet.Me.NewProductionOrderOperationDataTable().NewProductionOrderOperationRow();
						oprLine.SaveToDataRowWithAllProperties(oprRow);
						tx.UpdateDataRow(oprRow);

						// Passes the new completed quantity together with the received baseline.
						if (adjustCompletedQty)
							UpdateProductionOrderOperationLinesQuantity(dm, tx, oprRow, oprLine.CompletedQuantity, planCompletedQty, false);

						oprRow.Delete();

						tx.Commit();
					}
					catch (Exception ex)
					{
						tx.Rollback();
						// Any failure rolls back all allocation and operation updates made so far.
						throw new Exception("Error in PDCBookingRecalculateStatisticsForOperation", ex);
					}
				}
			}
		}
		#endregion

		#region BxResAlloc...
		/// <summary>
		/// Runs in the caller's transaction and builds the filter from the segment row's fields.
		/// </summary>
		protected virtual BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationsQueryUsingSegmentWithinTransaction(BxIADONETTransaction tx, BxPPSDataSet.ResourceCapacitySegmentRow capSeg)
		{
			// An allocation must match the segment on all five resource keys: type, work center,
			// employee resource, tool and constraint.
			string whereCrit = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.ResourceTypeColumn, BxPPSDataSet.VVOperationResourceType.ToInt(capSeg.ResourceType))
							   + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.WorkCenterCodeColumn, capSeg.WorkCenterCode)
							   + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.EmployeeResCodeColumn, capSeg.EmployeeResCode)
							   + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.ToolCodeColumn, capSeg.ToolCode)
							   + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.ConstraintCodeColumn, capSeg.ConstraintCode);

			// Two alternatives are joined by OR: the allocation contains the segment, or it lies
			// within it. Dates are compared first; times count only when the dates are equal. For
			// a segment from 08:00 to 12:00 on one day, 07:00–13:00 matches the first and
			// 09:00–11:00 the second. A partial overlap such as 10:00–14:00 matches neither.
			whereCrit = whereCrit + " AND ((";
			whereCrit = whereCrit + " ((" + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.DateFromColumn, capSeg.DateFrom) + " AND " + BxCoreUtility.ClauseLE(BxPPSDataSet.Me.ResourceAllocation.TimeFromColumn, capSeg.TimeFrom) + ") OR " + BxCoreUtility.ClauseLT(BxPPSDataSet.Me.ResourceAllocation.DateFromColumn, capSeg.DateFrom) + ")";
			whereCrit = whereCrit + " AND ((" + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.DateToColumn, capSeg.DateTo) + " AND " + BxCoreUtility.ClauseGE(BxPPSDataSet.Me.ResourceAllocation.TimeToColumn, capSeg.TimeTo) + ") OR " + BxCoreUtility.ClauseGT(BxPPSDataSet.Me.ResourceAllocation.DateToColumn, capSeg.DateTo) + ")";
			whereCrit = whereCrit + ") OR (";
			whereCrit = whereCrit + " ((" + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.DateFromColumn, capSeg.DateFrom) + " AND " + BxCoreUtility.ClauseGE(BxPPSDataSet.Me.ResourceAllocation.TimeFromColumn, capSeg.TimeFrom) + ") OR " + BxCoreUtility.ClauseGT(BxPPSDataSet.Me.ResourceAllocation.DateFromColumn, capSeg.DateFrom) + ")";
			whereCrit = whereCrit + " AND ((" + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.DateToColumn, capSeg.DateTo) + " AND " + BxCoreUtility.ClauseLE(BxPPSDataSet.Me.ResourceAllocation.TimeToColumn, capSeg.TimeTo) + ") OR " + BxCoreUtility.ClauseLT(BxPPSDataSet.Me.ResourceAllocation.DateToColumn, capSeg.DateTo) + ")";
			whereCrit = whereCrit + "))";

			// Results are ordered by allocation code.
			string orderByCrit = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ResourceAllocation.CodeColumn);

			BxPPSDataSet.ResourceAllocationDataTable ret = tx.QueryDataTable<BxPPSDataSet.ResourceAllocationDataTable>(whereCrit, orderByCrit);

			return ret;
		}

		/// <summary>
		/// Runs the segment query in its own read-only transaction for the given session.
		/// </summary>
		public virtual BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationsQueryUsingSegment(BxDBConnectionParams session, BxPPSDataSet.ResourceCapacitySegmentRow capSeg)
		{
			using (BxPPSDALModule dm = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dm, session))
				{
					try
					{
						BxPPSDataSet.ResourceAllocationDataTable ret = ResourceAllocationsQueryUsingSegmentWithinTransaction(tx, capSeg);

						tx.Commit();

						return ret;
					}
					catch (Exception ex)
					{
						tx.Rollback();
						throw new Exception(ex.Message, ex);
					}
				}
			}
		}

		/// <summary>
		/// Returns the production orders behind the allocations that match the segment, ordered by
		/// document number.
		/// </summary>
		public virtual ProductionOrdersObjectList ProdOrdersQueryUsingSegment(BxDBConnectionParams session, BxPPSDataSet.ResourceCapacitySegmentRow capSeg)
		{
			using (BxPPSDALModule dm = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dm, session))
				{
					try
					{
						ProductionOrdersObjectList ret = new ProductionOrdersObjectList();

						BxPPSDataSet.ResourceAllocationDataTable rsrcAlloc = ResourceAllocationsQueryUsingSegmentWithinTransaction(tx, capSeg);
						// With no matching allocations, no order query runs and an empty list is
						// returned, so ClauseIN is never given an empty list.
						if (rsrcAlloc.Count != 0)
						{
							List<int> docEntries = new List<int>();
							foreach (BxPPSDataSet.ResourceAllocationRow alloc in rsrcAlloc)
							{
								// Collects each production order entry once, even when several
								// allocations share it.
								if (! docEntries.Contains(alloc.ProductionOrderDocEntry))
									docEntries.Add(alloc.ProductionOrderDocEntry);
							}

							string whereCrit = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ProductionOrders.AbsoluteEntrySBOColumn, docEntries);

							string orderByCrit = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders.DocumentNumberSBOColumn);

							BxPPSDataSet.ProductionOrdersDataTable dT = tx.QueryDataTable<BxPPSDataSet.ProductionOrdersDataTable>(whereCrit, orderByCrit);

							// Copies the rows into the object list, after which the data table is
							// cleared and disposed.
							ret.LoadFromDataTableWithAllProperties(dT);

							BxPPSDataSet.ClearDisposeNullDataTable(dT);
						}

						tx.Commit();

						return ret;
					}
					catch (Exception ex)
					{
						tx.Rollback();
						throw new Exception(ex.Message, ex);
					}
				}
			}
		}


		#endregion
	}
}
