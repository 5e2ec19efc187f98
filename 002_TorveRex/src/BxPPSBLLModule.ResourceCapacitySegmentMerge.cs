/*
 * Reads and updates stored calculation results and resource capacity segments, with each public
 * method opening its own transaction, committing on success and rolling back and rethrowing a
 * wrapped exception on failure. Calculation queries load a result header and its dependent tables
 * by one calculation ID, while linking stamps a document reference onto many result codes in
 * chunks. Capacity segments form a doubly linked chain through previous and next codes. The amount
 * validation check returns corrected copies of segments without writing anything, and the
 * fixed-amount update then stores those copies, merges each with contiguous compatible neighbours
 * and persists the modified and deleted rows in one transaction.
 */
using System;
using System.Data;
using System.Collections.Generic;

using BxLibCore;

using BxDALforSBODIAPI;

using BxDALInterfaces;
using BxPPSDataSets;
using BxPPS_DAL;
using BxPPSDALModules;
using BxPPSLocalization;

using SAPbobsCOM;

namespace TorveRex {
public partial class BxPPSBLLModule : BxBLLModule {

	/// <summary>
	/// Each ref table is replaced by a fresh query result for the calculation ID, so whatever the
	/// caller passed in is discarded. After loading, header rows get their translated item name and
	/// line rows get a per-unit result.
	/// </summary>
	public virtual void CalculationSetQuery (BxDBConnectionParams session, string calculationID, //IN
		//out:
		ref BxPPSDataSet.CalcResultsDataTable calculationResults,
		ref BxPPSDataSet.CalcResLinesDataTable calculationResultLines,
		ref BxPPSDataSet.CalcResStructureDataTable calculationResultStructures,
		ref BxPPSDataSet.CalcResStructCostSchemaDataTable calculationResultStructureCostSchemas,
		ref BxPPSDataSet.CalcResStructCostTypeDataTable calculationResultStructureCostTypes
	) {

		using(BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule()) {

			// The transaction is read-only, yet Commit is still called on success and Rollback on
			// failure, matching the other methods here.
			using(BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dalModule, session)) {
				try {

					string whereClause = ClauseEQ(BxPPSDataSet.Me.CalcResults.CodeColumn, calculationID);
					calculationResults = tx.QueryDataTable <BxPPSDataSet.CalcResultsDataTable> (whereClause, null);

					// A calculation ID must match at most one header row; a second match throws,
					// which rolls back and surfaces as the wrapped exception below.
					if(calculationResults.Count > 1) {
						throw new Exception("More than one CalcResults found for ID: " + calculationID);
					}

					foreach(BxPPSDataSet.CalcResultsRow calcRow in calculationResults) {
						// One item lookup runs per header row to fill the translated name; with
						// the check above that is zero or one lookup.
						calcRow.ItemNameTrans = ItemsGetByItemCode(session, calcRow.ItemCode).ItemNameSBO;
					}

					whereClause = ClauseEQ(BxPPSDataSet.Me.CalcResLines.CalculationIDColumn, calculationID);
					calculationResultLines = tx.QueryDataTable <BxPPSDataSet.CalcResLinesDataTable> (whereClause, null);

					// Per-unit values are only computed when a header exists; with no header the
					// lines keep ResultPerUnit as loaded.
					if(calculationResults.Count > 0) {
						foreach(BxPPSDataSet.CalcResLinesRow lineRow in calculationResultLines) {
							// Divides each line result by the header's produced quantity, with
							// zero quantity giving zero instead of a division error. Example:
							// Result 50 and QuantityProduced 10 give 5; QuantityProduced 0 gives
							// 0.
							lineRow.ResultPerUnit = calculationResults[0].QuantityProduced == 0.0M ? 0.0M : lineRow.Result / calculationResults[0].QuantityProduced;
						}
					}

					whereClause = ClauseEQ(BxPPSDataSet.Me.CalcResStructure.CalculationIDColumn, calculationID);
					calculationResultStructures = tx.QueryDataTable <BxPPSDataSet.CalcResStructureDataTable> (whereClause, null);

					whereClause = ClauseEQ(BxPPSDataSet.Me.CalcResStructCostSchema.CalculatonIDColumn, calculationID);
					calculationResultStructureCostSchemas = tx.QueryDataTable <BxPPSDataSet.CalcResStructCostSchemaDataTable> (whereClause, null);

					whereClause = ClauseEQ(BxPPSDataSet.Me.CalcResStructCostType.CalculationIDColumn, calculationID);
					calculationResultStructureCostTypes = tx.QueryDataTable <BxPPSDataSet.CalcResStructCostTypeDataTable> (whereClause, null);

					tx.Commit();
				} catch(Exception e) {
					tx.Rollback();
					// The new exception keeps the original message and carries the original as its
					// inner exception.
					throw new Exception(e.Message, e);
				}
			}
		}
	}

	/// <summary>
	/// Sets the linked document type, entry and line on every CalcResults row whose code appears in
	/// calcResCodes, all in one writable transaction.
	/// </summary>
	public virtual void CalculationResultsSetLinkedDocument (BxDBConnectionParams session,
		List<string> calcResCodes,
		int docType,
		int docEntry,
		int docLine
	) {
		// Codes are split into chunks of at most 1000 so each IN clause stays bounded. Example:
		// 2500 codes give chunks of 1000, 1000 and 500, so three UPDATE statements.
		List<List<string>> calcResCodesSplit = BxCoreUtility.SplitList<string> (calcResCodes, 1000);
		// The SET part is built once and reused; only the WHERE clause changes per chunk.
		string sqlBase = "UPDATE " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.CalcResults)
			+ " SET " + BxCoreUtility.ClauseEQForUpdate(BxPPSDataSet.Me.CalcResults.LinkedDocTypeColumn, docType)
			+ ", " + BxCoreUtility.ClauseEQForUpdate(BxPPSDataSet.Me.CalcResults.LinkedDocEntryColumn, docEntry)
			+ ", " + BxCoreUtility.ClauseEQForUpdate(BxPPSDataSet.Me.CalcResults.LinkedDocLineColumn, docLine);

		using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
			using(BxIADONETTransaction tx = this.StartADONETTransaction(dalModule, session)) {
				try {
					foreach(List<string> calcResCodesChunk in calcResCodesSplit) {
						string sql = sqlBase + " WHERE " + BxCoreUtility.ClauseIN(BxPPSDataSet.Me.CalcResults.CodeColumn, calcResCodesChunk);
						// Each chunk's UPDATE is passed to GetRecordset and the recordset is
						// disposed right away; nothing is read from it.
						using (TxISQLRecordset resultset = tx.GetRecordset(sql)) {
						}
					}
					// All chunks commit together, so a failure in any chunk rolls back the updates
					// of the earlier ones too.
					tx.Commit();
				} catch(Exception e) {
					tx.Rollback();
					throw new Exception(e.Message, e);
				}
			}
		}
	}

	/// <summary>
	/// Returns the largest DateTo over all capacity segments, or NULL_Date when the recordset has
	/// no row.
	/// </summary>
	public virtual DateTime GetLastCapacityDate(BxDBConnectionParams session) {
		using(BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(session)) {
			try {
				DateTime retVal = BxCoreUtility.NULL_Date;

				String query = "SELECT MAX(" + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceCapacitySegment.DateToColumn) + ") AS MaxDate FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ResourceCapacitySegment);
				using(TxISQLRecordset resultSet = tx.GetRecordset(query)) {
					if(resultSet.EoF == false) {
						retVal = resultSet.GetFieldDate("MaxDate");
					}
				}
				tx.Commit();
				return retVal;
			} catch(Exception e) {
				tx.Rollback();
				throw new Exception("Error in GetLastCapacityDate", e);
			}
		}
	}

	/// <summary>
	/// Enforces segment invariants and throws a localized exception on the first violation: end not
	/// before start, non-negative duration, duration equal to the exact seconds between start and
	/// end, and, only when MaxAmount is set, an amount between 0 and MaxAmount. Example: 08:00 to
	/// 10:00 requires Duration 7200.
	/// </summary>
	protected void CheckResourceSegmentValid(BxPPSDataSet.ResourceCapacitySegmentRow seg) {
		if(seg.ToDateTimeTrans < seg.FromDateTimeTrans) {
			throw new Exception(L.InvalidResourceSegmentToTimeLessThanFromFormat(seg.Code));
		}
		if(seg.Duration < 0.0M) {
			throw new Exception(L.DurationIsNegativeForResourceSegment);
		}
		if(seg.Duration != (decimal)(seg.ToDateTimeTrans - seg.FromDateTimeTrans).TotalSeconds) {
			throw new Exception(L.DurationIsBadForResourceSegment);
		}
		if(!BxCoreUtility.IsEmpty(seg.MaxAmount) && (seg.Amount < 0.0M || seg.Amount > seg.MaxAmount)) {
			throw new Exception(L.InvalidAmountValueFormat(seg.Amount));
		}
	}

	/// <summary>
	/// Links two segments in both directions; a null on either side clears the other's pointer and
	/// date. The stored neighbour dates are only the date part of each segment's start.
	/// </summary>
	protected void LinkSegmentsPrevToNext(BxPPSDataSet.ResourceCapacitySegmentRow prevSeg, BxPPSDataSet.ResourceCapacitySegmentRow nextSeg) {
		if(prevSeg != null) {
			if(nextSeg != null) {
				prevSeg.NextCode = nextSeg.Code;
				prevSeg.NextSegmentDate = nextSeg.FromDateTimeTrans.Date;
			} else {
				prevSeg.NextCode = null;
				prevSeg.NextSegmentDate = BxCoreUtility.NULL_Date;
			}
		}
		if(nextSeg != null) {
			if(prevSeg != null) {
				nextSeg.PrevCode = prevSeg.Code;
				nextSeg.PrevSegmentDate = prevSeg.FromDateTimeTrans.Date;
			} else {
				nextSeg.PrevCode = null;
				nextSeg.PrevSegmentDate = BxCoreUtility.NULL_Date;
			}
		}
	}

	/// <summary>
	/// Absorbs the previous and then the next segment into seg when they are mergeable and touch it
	/// exactly. Absorbed rows go into deletedSegments, relinked outer neighbours and seg itself
	/// into modifiedSegments; nothing is written here. Example: prev 08:00–10:00 and seg
	/// 10:00–12:00 become seg 08:00–12:00 with Duration 14400, and prev is marked deleted.
	/// </summary>
	public virtual void ResourceCapacitySegmentMergeWithNeighboursIfPossible(BxIADONETTransaction tx, BxPPSDataSet.ResourceCapacitySegmentRow seg, BxDictionary<string, BxPPSDataSet.ResourceCapacitySegmentRow> modifiedSegments, BxDictionary<string, BxPPSDataSet.ResourceCapacitySegmentRow> deletedSegments) {
		// A segment already absorbed by an earlier call is skipped, so processing order decides
		// which row survives a merge.
		if(deletedSegments.ContainsKey(seg.Code)) {
			return;
		}

		BxPPSDataSet.ResourceCapacitySegmentRow prevSeg = this.ResourceCapacitySegmentGetByCodeInner(tx, seg.PrevCode);
		// The next segment is fetched before the backward merge; that merge leaves seg.NextCode
		// unchanged, so this lookup stays valid.
		BxPPSDataSet.ResourceCapacitySegmentRow nextSeg = this.ResourceCapacitySegmentGetByCodeInner(tx, seg.NextCode);

		// Boundaries must be exactly equal; a gap or overlap between prev and seg prevents the
		// merge.
		if(prevSeg != null && seg.IsMergeable(prevSeg) && prevSeg.ToDateTimeTrans == seg.FromDateTimeTrans) {
			seg.FromDateTimeTrans = prevSeg.FromDateTimeTrans;
			seg.RecalculateSegmentDuration();

			BxPPSDataSet.ResourceCapacitySegmentRow prevPrevSeg = this.ResourceCapacitySegmentGetByCodeInner(tx, prevSeg.PrevCode);
			this.LinkSegmentsPrevToNext(prevPrevSeg, seg);
			// The segment before prev is marked modified because its next pointer now refers to
			// seg.
			if(prevPrevSeg != null)
				if (!modifiedSegments.ContainsKey(prevPrevSeg.Code))
					modifiedSegments.Add(prevPrevSeg.Code, prevPrevSeg);

			if (!deletedSegments.ContainsKey(prevSeg.Code))
				deletedSegments.Add(prevSeg.Code, prevSeg);

			// Validation runs after the merge; a throw aborts the caller's transaction.
			this.CheckResourceSegmentValid(seg);
			if(prevPrevSeg != null)
				this.CheckResourceSegmentValid(prevPrevSeg);
		}

		// Forward merge mirrors the backward one, extending seg's end and relinking seg to the
		// segment after next.
		if(nextSeg != null && seg.IsMergeable(nextSeg) && nextSeg.FromDateTimeTrans == seg.ToDateTimeTrans) {
			seg.ToDateTimeTrans = nextSeg.ToDateTimeTrans;
			seg.RecalculateSegmentDuration();

			BxPPSDataSet.ResourceCapacitySegmentRow nextNextSeg = this.ResourceCapacitySegmentGetByCodeInner(tx, nextSeg.NextCode);
			this.LinkSegmentsPrevToNext(seg, nextNextSeg);
			if(nextNextSeg != null)
				if (!modifiedSegments.ContainsKey(nextNextSeg.Code))
					modifiedSegments.Add(nextNextSeg.Code, nextNextSeg);

			if (!deletedSegments.ContainsKey(nextSeg.Code))
				deletedSegments.Add(nextSeg.Code, nextSeg);

			this.CheckResourceSegmentValid(seg);
			if(nextNextSeg != null)
				this.CheckResourceSegmentValid(nextNextSeg);
		}
		// seg is always marked modified, whether or not any merge happened.
		if (!modifiedSegments.ContainsKey(seg.Code))
			modifiedSegments.Add(seg.Code, seg);
	}

	/// <summary>
	/// Builds corrected copies of capacity segments without writing them: segments whose allocation
	/// is not among the loaded allocations become free, and with amountCheck segment amounts are
	/// recomputed from fixed allocations per resource, while unmatched segments are reset to
	/// MaxAmount. Corrected values go into AmountFixedTrans.
	/// </summary>
	public virtual BxPPSDataSet.ResourceCapacitySegmentDataTable ResourceCapacitySegmentsAmountValidationCheck(BxDBConnectionParams session, DateTime dateFrom, DateTime dateTo, bool amountCheck) {
		using(BxPPSDALModule dalModule = this.GetDALModule()) {
			using(BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dalModule, session)) {
				try {
					BxPPSDataSet.ResourceCapacitySegmentDataTable retable = BxPPSDataSet.Me.NewResourceCapacitySegmentDataTable();

					string clauses = null;
					// Either date bound is optional; with neither set the clause stays null.
					// Allocations must start on or after dateFrom and end on or before dateTo.
					if(!BxCoreUtility.IsEmpty(dateFrom)) clauses = BxCoreUtility.ClauseGE(BxPPSDataSet.Me.ResourceAllocation.DateFromColumn, dateFrom);
					if(!BxCoreUtility.IsEmpty(dateTo  )) clauses = (clauses == null ? "" : clauses + " AND ") + BxCoreUtility.ClauseLE(BxPPSDataSet.Me.ResourceAllocation.DateToColumn  , dateTo);

					string columnList = BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.ResourceTypeColumn) + ", "
						+ BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.WorkCenterCodeColumn) + ", "
						+ BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.EmployeeResCodeColumn) + ", "
						+ BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.ToolCodeColumn) + ", "
						+ BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.ConstraintCodeColumn) + ", "
						+ BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.DateFromColumn) + ", "
						+ BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.TimeFromColumn) + ", "
						+ BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.DateToColumn) + ", "
						+ BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.TimeToColumn);
					BxPPSDataSet.ResourceAllocationDataTable resourceAllocations = tx.QueryDataTable <BxPPSDataSet.ResourceAllocationDataTable> (clauses, columnList);

					clauses = null;
					if(!BxCoreUtility.IsEmpty(dateFrom)) clauses = BxCoreUtility.ClauseGE(BxPPSDataSet.Me.ResourceCapacitySegment.DateFromColumn, dateFrom);
					if(!BxCoreUtility.IsEmpty(dateTo  )) clauses = (clauses == null ? "" : clauses + " AND ") + BxCoreUtility.ClauseLE(BxPPSDataSet.Me.ResourceCapacitySegment.DateToColumn  , dateTo);

					columnList = BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceCapacitySegment.ResourceTypeColumn      ) + ", "
						+ BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceCapacitySegment.WorkCenterCodeColumn      ) + ", "
						+ BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceCapacitySegment.EmployeeResCodeColumn    ) + ", "
						+ BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceCapacitySegment.ToolCodeColumn           ) + ", "
						+ BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceCapacitySegment.ConstraintCodeColumn     ) + ", "
						+ BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceCapacitySegment.DateFromColumn           ) + ", "
						+ BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceCapacitySegment.TimeFromColumn           ) + ", "
						+ BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceCapacitySegment.DateToColumn             ) + ", "
						+ BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceCapacitySegment.TimeToColumn             );
					BxPPSDataSet.ResourceCapacitySegmentDataTable resourceCapacitySegments = tx.QueryDataTable <BxPPSDataSet.ResourceCapacitySegmentDataTable> (clauses, columnList);

					// Codes of segments matched to a computed fixed amount; the second pass skips
					// these so they are not reset to MaxAmount.
					List<string> segmentsNewFixedActual = new List<string>();

					List<BxPPSDataSet.VVOperationResourceTypeEnum> resTypeList = new List<BxPPSDataSet.VVOperationResourceTypeEnum>();
					resTypeList.Add(BxPPSDataSet.VVOperationResourceTypeEnum.Workcenter);
					resTypeList.Add(BxPPSDataSet.VVOperationResourceTypeEnum.EmployeeRes);
					resTypeList.Add(BxPPSDataSet.VVOperationResourceTypeEnum.Tool);
					resTypeList.Add(BxPPSDataSet.VVOperationResourceTypeEnum.Constraint);

					if(amountCheck) {
						foreach (BxPPSDataSet.VVOperationResourceTypeEnum resType in resTypeList) {
							// Every resource of each of the four types is loaded, not only those
							// with allocations.
							BxPPSDataSet.IResourceDataTable resourceTable = this.ResourcesQueryInner(tx, resType, null, null);
							foreach (BxPPSDataSet.IResourceRow resource in resourceTable.Rows) {
								List<BxPPSDataSet.ResourceAllocationRow> resourceAllocationsForResource = resourceAllocations.FindRowsByResource(resType, resource.Code);

								// Starts per-resource accumulation from the resource quantity;
								// GetAllAmounts then yields one amount per from/to interval.
								AmountDictionary amountFixedDictionary = new AmountDictionary(true, resource.Quantity);

								foreach(BxPPSDataSet.ResourceAllocationRow alloc in resourceAllocationsForResource) {
									// Work centers count both Fixed and WCTypeFixed allocations,
									// other types only Fixed; any other resource type throws and
									// aborts the whole check.
									switch(alloc.ResourceType) {
										case BxPPSDataSet.VVOperationResourceTypeEnum.Workcenter:
											if(alloc.AllocationType == BxPPSDataSet.VVAllocationTypeEnum.Fixed || alloc.AllocationType == BxPPSDataSet.VVAllocationTypeEnum.WCTypeFixed) {
												amountFixedDictionary.AddAllocation(alloc);
											}
											break;
										case BxPPSDataSet.VVOperationResourceTypeEnum.EmployeeRes:
										case BxPPSDataSet.VVOperationResourceTypeEnum.Tool:
										case BxPPSDataSet.VVOperationResourceTypeEnum.Constraint:
											if(alloc.AllocationType == BxPPSDataSet.VVAllocationTypeEnum.Fixed) {
												amountFixedDictionary.AddAllocation(alloc);
											}
											break;
										default:
											throw new Exception(C.ExceptionUnhandledResourceType(alloc.ResourceType.ToString()));
									}

								}

								BxDictionary<KeyValuePair<DateTime, DateTime>, decimal> resultDict = amountFixedDictionary.GetAllAmounts();

								foreach(KeyValuePair<DateTime,DateTime> keyFromTo in resultDict.Keys) {
									DateTime resFromDate = keyFromTo.Key;
									DateTime resToDate = keyFromTo.Value;
									decimal amount = resultDict[keyFromTo];
									// Intervals whose amount equals the resource quantity are
									// skipped and not recorded in segmentsNewFixedActual.
									if(amount == resource.Quantity) {
										continue;
									}

									// A segment for this resource with exactly the interval's
									// dates must exist; otherwise the check throws.
									BxPPSDataSet.ResourceCapacitySegmentRow resSeg = resourceCapacitySegments.FindRowByResourceAndEqualingDates(resType, resource.Code, resFromDate, resToDate);
									if(resSeg == null) throw new Exception("No segment found for resource " + resource.Code + " between " + resFromDate + " and " + resToDate);

									segmentsNewFixedActual.Add(resSeg.Code);

									// A copy is only emitted when the stored amount differs; its
									// Amount keeps the old value and AmountFixedTrans holds the
									// new one.
									if(resSeg.Amount != amount) {
										BxPPSDataSet.ResourceCapacitySegmentRow segToUpdate = retable.NewResourceCapacitySegmentRow();
										BxCoreUtility.CloneRowTyped<BxPPSDataSet.ResourceCapacitySegmentRow>(resSeg, segToUpdate);
										segToUpdate.AmountFixedTrans = amount;

										retable.AddResourceCapacitySegmentRow(segToUpdate);
									}
								}
							}
						}
					}


					foreach(BxPPSDataSet.ResourceCapacitySegmentRow segActual in resourceCapacitySegments) {
						// The allocation lookup only sees allocations loaded under the date filter
						// above.
						if(!BxCoreUtility.IsEmpty(segActual.ResourceAllocationCode) && resourceAllocations.FindByCode(segActual.ResourceAllocationCode) == null) {
							BxPPSDataSet.ResourceCapacitySegmentRow restSegRes = retable.NewResourceCapacitySegmentRow();
							BxCoreUtility.CloneRowTyped<BxPPSDataSet.ResourceCapacitySegmentRow> (segActual, restSegRes);
							restSegRes.IsFree = true;
							restSegRes.ResourceAllocationCode = null;
							retable.AddResourceCapacitySegmentRow(restSegRes);
						}
						else if(amountCheck) {
							if(segmentsNewFixedActual.Contains(segActual.Code)) {
								continue;
							}

							// Segments not matched to a fixed amount get MaxAmount as their
							// corrected amount, but only when the stored amount differs.
							if(segActual.Amount != segActual.MaxAmount) {
								BxPPSDataSet.ResourceCapacitySegmentRow segToUpdate = retable.NewResourceCapacitySegmentRow();
								BxCoreUtility.CloneRowTyped<BxPPSDataSet.ResourceCapacitySegmentRow>(segActual, segToUpdate);
								segToUpdate.AmountFixedTrans = segActual.MaxAmount;

								retable.AddResourceCapacitySegmentRow(segToUpdate);
							}
						}
					}

					tx.Commit();
					return retable;
				} catch(Exception e) {
					tx.Rollback();
					throw new Exception("Error in ResourceCapacitySegmentsAmountValidationCheck", e);
				}
			}
		}
	}

	/// <summary>
	/// Applies rows produced by the validation check and merges them, all in one writable
	/// transaction.
	/// </summary>
	public virtual void ResourceCapacitySegmentsUpdateFixedAmountsAndMerge(BxDBConnectionParams session, BxPPSDataSet.ResourceCapacitySegmentDataTable fixedSegments) {
		using(BxPPSDALModule dalModule = this.GetDALModule()) {
			using(BxIADONETTransaction tx = this.StartADONETTransaction(dalModule, session)) {
				try {

					foreach(BxPPSDataSet.ResourceCapacitySegmentRow fixedSeg in fixedSegments) {
						// The corrected amount becomes the stored amount; a segment at MaxAmount
						// counts as free and loses its allocation code.
						fixedSeg.Amount = fixedSeg.AmountFixedTrans;
						fixedSeg.IsFree = fixedSeg.Amount == fixedSeg.MaxAmount;
						if(fixedSeg.IsFree) fixedSeg.ResourceAllocationCode = null;
						tx.UpdateDataRow(fixedSeg);
					}

					BxDictionary<string, BxPPSDataSet.ResourceCapacitySegmentRow> modifiedSegments = new BxDictionary<string, BxPPSDataSet.ResourceCapacitySegmentRow>();
					BxDictionary<string, BxPPSDataSet.ResourceCapacitySegmentRow> deletedSegments = new BxDictionary<string, BxPPSDataSet.ResourceCapacitySegmentRow>();
					// Merging starts only after every corrected row has been written, so neighbour
					// lookups run after all amount changes in this transaction.
					foreach(BxPPSDataSet.ResourceCapacitySegmentRow fixedSeg in fixedSegments) {
						this.ResourceCapacitySegmentMergeWithNeighboursIfPossible(tx, fixedSeg, modifiedSegments, deletedSegments);
					}
					// Updates run before removals, so a row present in both dictionaries is
					// updated and then removed.
					foreach(BxPPSDataSet.ResourceCapacitySegmentRow modSeg in modifiedSegments.Values) {
						tx.UpdateDataRow(modSeg);
					}
					foreach(BxPPSDataSet.ResourceCapacitySegmentRow remSeg in deletedSegments.Values) {
						tx.RemoveDataRow(remSeg);
					}

					tx.Commit();
				} catch(Exception e) {
					tx.Rollback();
					throw new Exception("Error in ResourceCapacitySegmentsUpdateFixedAmountsAndMerge", e);
				}

			}
		}
	}

	/// <summary>
	/// Opens a writable transaction around the InTX variant, commits and returns its result.
	/// </summary>
	public BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationsQueryUnavailableForAllocations(BxDBConnectionParams session, BxPPSDataSet.ResourceAllocationDataTable allocations) {
		using(BxPPSDALModule dalModule = this.GetDALModule()) {
			using(BxIADONETTransaction tx = this.StartADONETTransaction(dalModule, session)) {
				try {
					BxPPSDataSet.ResourceAllocationDataTable retTable = this.ResourceAllocationsQueryUnavailableForAllocationsInTX(allocations, tx);
					tx.Commit();
					return retTable;
				} catch(Exception e) {
					tx.Rollback();
					throw new Exception("Error in ResourceAllocationsQueryUnavailableForAllocations", e);
				}

			}
		}
	}

}

}
