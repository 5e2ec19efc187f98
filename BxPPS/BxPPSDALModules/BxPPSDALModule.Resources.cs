// The data-access module, resources area: work centers and other resources, their features, allocations, capacities,
// capacity segments and shift plans.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BxDALforADONET;
using BxDALInterfaces;
using BxLibCore;
using BxPPSDataSets;

namespace BxPPSDALModules
{
	public partial class BxPPSDALModule
	{
		#region Resources and features
		/// <summary>The work center, or null.</summary>
		public BxPPSDataSet.WorkCenterRow WorkCenterGetByCode(BxIADONETTransaction tx, string code)
		{
			BxPPSDataSet.WorkCenterDataTable t = tx.QueryDataTable<BxPPSDataSet.WorkCenterDataTable>(BxPPSDataSet.Me.WorkCenter.CodeColumn.ClauseEQ(code), null);
			return t.Count > 0 ? t[0] : null;
		}

		public BxPPSDataSet.WorkCenterDataTable WorkCentersQueryByWorkCenterCodes(BxIADONETTransaction tx, List<string> workCenterCodes)
		{
			BxPPSDataSet.WorkCenterDataTable t = BxPPSDataSet.Me.WorkCenter;
			return tx.QueryDataTable<BxPPSDataSet.WorkCenterDataTable>(t.CodeColumn.ClauseIN(workCenterCodes), t.CodeColumn.QDBColumnName());
		}

		public BxPPSDataSet.WorkCenterFeaturesDataTable WorkCenterFeaturesQuery(BxIADONETTransaction tx, string filter, string orderBy)
		{
			return tx.QueryDataTable<BxPPSDataSet.WorkCenterFeaturesDataTable>(filter, orderBy);
		}

		/// <summary>The name of a resource of any kind (work center, employee resource, tool, constraint), or null.</summary>
		public string ResourceGetNameFromCode(BxIADONETTransaction tx, string resCode)
		{
			object name = PDCAreaScalar(tx, "SELECT \"Name\" FROM (SELECT \"Code\", \"Name\", 1 AS \"Kind\" FROM \"@BXPWORKCENTER\" UNION ALL SELECT \"Code\", \"Name\", 2 FROM \"@BXPEMPRESOURCE\""
				+ " UNION ALL SELECT \"Code\", \"Name\", 3 FROM \"@BXPTOOL\" UNION ALL SELECT \"Code\", \"Name\", 4 FROM \"@BXPCONSTRAINT\") r WHERE \"Code\" = @p0 ORDER BY \"Kind\" LIMIT 1", resCode);
			return name == null ? null : Convert.ToString(name);
		}

		/// <summary>The features; top 0 reads all (top needs an ADO.NET transaction).</summary>
		public BxPPSDataSet.ResourceFeatureDataTable ResourceFeaturesQuery(BxIDALTransaction tx, string filter, string orderBy = null, int top = 0)
		{
			BxIADONETTransaction atx = tx as BxIADONETTransaction;
			return top > 0 && atx != null ? atx.QueryDataTable<BxPPSDataSet.ResourceFeatureDataTable>(filter, orderBy, top)
				: tx.QueryDataTable<BxPPSDataSet.ResourceFeatureDataTable>(filter, orderBy);
		}

		/// <summary>The feature, or null.</summary>
		public BxPPSDataSet.ResourceFeatureRow ResourceFeatureGetByCode(BxIADONETTransaction tx, string featureCode)
		{
			BxPPSDataSet.ResourceFeatureDataTable t = ResourceFeaturesQuery(tx, BxPPSDataSet.Me.ResourceFeature.CodeColumn.ClauseEQ(featureCode));
			return t.Count > 0 ? t[0] : null;
		}
		#endregion

		#region Allocations
		public BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationQuery(BxIADONETTransaction tx, string filter, string orderBy = null)
		{
			return tx.QueryDataTable<BxPPSDataSet.ResourceAllocationDataTable>(filter, orderBy);
		}

		/// <summary>
		/// The allocations of the filter. With joinOperation the filter may also name the production order operation's
		/// main product (U_BXPMainProductCode), the requirement's operation (U_BXPOperationCode) and a feature of the
		/// allocated work center (Code of the features), each allocation coming once.
		/// </summary>
		public BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationQueryForView(BxIADONETTransaction tx, string filter, string orderBy, bool joinOperation)
		{
			if (!joinOperation)
				return ResourceAllocationQuery(tx, filter, orderBy);
			BxPPSDataSet.ResourceAllocationDataTable ra = BxPPSDataSet.Me.ResourceAllocation;
			BxPPSDataSet.ProductionOrderOperationDataTable po = BxPPSDataSet.Me.ProductionOrderOperation;
			BxPPSDataSet.ProductionOrderOperationResourceRequirementsDataTable rr = BxPPSDataSet.Me.ProductionOrderOperationResourceRequirements;
			BxPPSDataSet.WorkCenterFeaturesDataTable wf = BxPPSDataSet.Me.WorkCenterFeatures;
			BxPPSDataSet.ResourceFeatureDataTable f = BxPPSDataSet.Me.ResourceFeature;
			// the filter names the columns of the allocation, its operation and requirement and the work center's features
			string select = "SELECT " + ra.CodeColumn.QDBColumnName() + " FROM " + ra.QDBTableName()
				+ " LEFT JOIN " + po.QDBTableName() + " ON " + po.CodeColumn.QDBColumnName() + " = " + ra.ProductionOrderOperationIDColumn.QDBColumnName()
				+ " LEFT JOIN " + rr.QDBTableName() + " ON " + rr.CodeColumn.QDBColumnName() + " = " + ra.RequirementCodeColumn.QDBColumnName()
				+ " LEFT JOIN " + wf.QDBTableName() + " ON " + wf.WorkCenterColumn.QDBColumnName() + " = " + ra.WorkCenterCodeColumn.QDBColumnName()
				+ " LEFT JOIN " + f.QDBTableName() + " ON " + f.CodeColumn.QDBColumnName() + " = " + wf.FeatureColumn.QDBColumnName();
			string where = ra.CodeColumn.QDBColumnName() + " IN (" + select + (string.IsNullOrWhiteSpace(filter) ? "" : " WHERE " + filter) + ")";
			return ResourceAllocationQuery(tx, where, orderBy);
		}

		/// <summary>The allocations for the parameters; QueryParameters carries no conditions, so all, in time order.</summary>
		public BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationsQueryForParams(BxIADONETTransaction tx, BxPPSDataSet.QueryParameters qparams)
		{
			BxPPSDataSet.ResourceAllocationDataTable ra = BxPPSDataSet.Me.ResourceAllocation;
			return ResourceAllocationQuery(tx, null, ra.DateFromColumn.QDBColumnName() + ", " + ra.TimeFromColumn.QDBColumnName());
		}

		/// <summary>The work center allocations (resource type WorkCenter) of the filter.</summary>
		public BxPPSDataSet.ResourceAllocationDataTable WorkCenterAllocationsQuery(BxIADONETTransaction tx, string filter, string orderBy)
		{
			string workCenter = BxPPSDataSet.Me.ResourceAllocation.ResourceTypeColumn.ClauseEQ(BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter);
			return ResourceAllocationQuery(tx, string.IsNullOrWhiteSpace(filter) ? workCenter : workCenter + " AND (" + filter + ")", orderBy);
		}

		public BxPPSDataSet.ResourceAllocationDataTable WorkCenterAllocationsGetByProdOrderDocEntry(BxIADONETTransaction tx, int prodOrderDocEntry)
		{
			BxPPSDataSet.ResourceAllocationDataTable ra = BxPPSDataSet.Me.ResourceAllocation;
			return WorkCenterAllocationsQuery(tx, ra.ProductionOrderDocEntryColumn.ClauseEQ(prodOrderDocEntry),
				ra.DateFromColumn.QDBColumnName() + ", " + ra.TimeFromColumn.QDBColumnName());
		}

		/// <summary>
		/// The first top work center allocations of a production order (DocNum) that are neither completed nor unavailability,
		/// of operations whose production order line is a milestone, in time order.
		/// </summary>
		public BxPPSDataSet.ResourceAllocationDataTable WorkCenterAllocationsQueryOpenByProdOrderDocNumForMilestonedOperations(BxIADONETTransaction tx, int prodOrderDocNum, int top)
		{
			BxPPSDataSet.ResourceAllocationDataTable ra = BxPPSDataSet.Me.ResourceAllocation;
			string milestone = "EXISTS (SELECT 1 FROM \"WOR1\" l WHERE l.\"DocEntry\" = " + ra.QDBTableName() + ".\"U_BXPPrODE\" AND l.\"LineNum\" = "
				+ ra.QDBTableName() + ".\"U_BXPProductionOrderDocLineID\" AND l.\"U_BXPMilestoneType\" IS NOT NULL AND l.\"U_BXPMilestoneType\" NOT IN ("
				+ string.Join(", ", new[] { BxPPSDataSet.VVMilestoneTypeEnum.None, BxPPSDataSet.VVMilestoneTypeEnum.NotAMilestone, BxPPSDataSet.VVMilestoneTypeEnum.NothingMilestoneType }
					.Select(m => BxCoreUtility.ToSQLString(m))) + "))";
			string filter = ra.ResourceTypeColumn.ClauseEQ(BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter)
				+ " AND " + ra.ProductionOrderDocNumColumn.ClauseEQ(prodOrderDocNum)
				+ " AND " + ra.AllocationTypeColumn.ClauseNOTIN(new[] { BxPPSDataSet.VVAllocationTypeEnum.Unavailable, BxPPSDataSet.VVAllocationTypeEnum.AllocationTypeUnavability, BxPPSDataSet.VVAllocationTypeEnum.UnavailabilityTimeframe })
				+ " AND (" + ra.Columns["U_BXPOperationState"].ClauseIsNull() + " OR " + ra.Columns["U_BXPOperationState"].ClauseNOTIN(new[] { BxPPSDataSet.VVOperationResourceStateEnum.Completed, BxPPSDataSet.VVOperationResourceStateEnum.Finish }) + ")"
				+ " AND " + milestone;
			return tx.QueryDataTable<BxPPSDataSet.ResourceAllocationDataTable>(filter, ra.DateFromColumn.QDBColumnName() + ", " + ra.TimeFromColumn.QDBColumnName(), top);
		}

		/// <summary>
		/// The codes of the MTO scenarios in booking order: earliest due date of their production orders first, then the
		/// scenario of the earliest (parent) production order; scenarios without production orders last, as given.
		/// </summary>
		public List<string> OrderScenariosByDueDate(BxIADONETTransaction tx, List<string> scenarioCodes)
		{
			BxPPSDataSet.ProductionOrdersDataTable po = BxPPSDataSet.Me.ProductionOrders;
			string scenario = po.MTOScenarioColumn.QDBColumnName();
			List<string> result = new List<string>();
			using (TxISQLRecordset rs = tx.GetRecordset("SELECT " + scenario + " AS \"Scenario\" FROM " + po.QDBTableName() + " WHERE " + po.MTOScenarioColumn.ClauseIN(scenarioCodes)
				+ " GROUP BY " + scenario + " ORDER BY MIN(" + po.DueDateColumn.QDBColumnName() + "), MIN(" + po.DocEntryColumn.QDBColumnName() + ")"))
			{
				for (; !rs.EoF; rs.MoveNext())
					result.Add(scenarioCodes.First(c => string.Equals(c, rs.GetFieldString("Scenario"), StringComparison.OrdinalIgnoreCase)));
			}
			result.AddRange(scenarioCodes.Where(c => !result.Contains(c)));
			return result;
		}
		#endregion

		#region Capacities and capacity segments
		public BxPPSDataSet.ResourceCapacityDataTable ResourceCapacityQuery(BxIADONETTransaction tx, string filter, string orderBy)
		{
			return tx.QueryDataTable<BxPPSDataSet.ResourceCapacityDataTable>(filter, orderBy);
		}

		/// <summary>Capacity segments of the filter with the description of their shift.</summary>
		public BxPPSDataSet.ResourceCapacitySegmentDataTable ResourceCapacitySegmentQueryWithResourceName(BxIADONETTransaction tx, string filter, string orderBy)
		{
			return PDCAreaQueryJoined<BxPPSDataSet.ResourceCapacitySegmentDataTable>(tx,
				"SELECT t.*, s.\"U_BXPDescription\" AS \"ShiftDescriptionTrans\" FROM \"@BXPRESCAPSEG\" t LEFT JOIN \"@BXPSHIFT\" s ON s.\"Code\" = t.\"U_BXPShiftCode\"",
				filter, orderBy);
		}

		/// <summary>
		/// Segments built for an unlimited resource are not kept: there is no capacity to track, so their codes are given
		/// up and nothing is linked.
		/// </summary>
		public bool ResourceCapacitySegmentCoreIsDeleteSequenceWhenUnlimited(BxISequenceService sequenceService, string lastCode, BxPPSDataSet.ResourceCapacitySegmentRow prevCSR, BxPPSDataSet.IResourceRow resourceRow)
		{
			return resourceRow.IsUnlimited && prevCSR != null && sequenceService.SequenceToLong(lastCode) >= 0;
		}

		/// <summary>
		/// Makes one unsaved segment per shift for each shift-plan day of the resource's shift model in the range, each
		/// linked to the one before it (the first to prevRow). fromDate and toDate come back as the first and last day that
		/// gave a segment (NULL_Date if none); prevSegment is the last segment (or prevRow), lastCode the end of the code
		/// block in use. With shiftDataSet its shifts and plan days are used, the days after its last one read.
		/// </summary>
		public void ResourceCapacitySegmentCreateCoreToDataTable(BxIADONETTransaction tx, BxPPSDataSet.IResourceRow resourceRow,
			ref DateTime fromDate, ref DateTime toDate, BxPPSDataSet.ResourceCapacitySegmentRow prevRow, BxISequenceService sequenceService,
			out BxPPSDataSet.ResourceCapacitySegmentDataTable resourceCapacitySegmentTable, out BxPPSDataSet.ResourceCapacitySegmentRow prevSegment,
			out string lastCode, BxPPSDataSet shiftDataSet)
		{
			BxPPSDataSet.ShiftPlanDayDataTable d = BxPPSDataSet.Me.ShiftPlanDay;
			DateTime from = fromDate, to = toDate;
			List<BxPPSDataSet.ShiftRow> shifts = new List<BxPPSDataSet.ShiftRow>();
			List<BxPPSDataSet.ShiftPlanDayRow> days = new List<BxPPSDataSet.ShiftPlanDayRow>();
			DateTime readFrom = from;
			if (shiftDataSet != null)
			{
				shifts.AddRange(shiftDataSet.Shift.Rows.Cast<BxPPSDataSet.ShiftRow>());
				days.AddRange(shiftDataSet.ShiftPlanDay.Rows.Cast<BxPPSDataSet.ShiftPlanDayRow>()
					.Where(r => r.ShiftPlan == resourceRow.ShiftModel && r.Date.Date >= from.Date && r.Date.Date <= to.Date));
				if (days.Count > 0)
					readFrom = days.Max(r => r.Date).Date.AddDays(1);
			}
			if (shiftDataSet == null || (days.Count > 0 && readFrom <= to))
			{
				BxPPSDataSet.ShiftDataTable s = BxPPSDataSet.Me.Shift;
				foreach (BxPPSDataSet.ShiftRow row in tx.QueryDataTable<BxPPSDataSet.ShiftDataTable>(null, s.FromTimeColumn.QDBColumnName()))
					if (!shifts.Any(r => r.Code == row.Code))
						shifts.Add(row);
				days.AddRange(tx.QueryDataTable<BxPPSDataSet.ShiftPlanDayDataTable>(d.DateColumn.ClauseGE(readFrom) + " AND " + d.DateColumn.ClauseLE(to)
					+ " AND " + d.ShiftPlanColumn.ClauseEQ(resourceRow.ShiftModel), d.DateColumn.QDBColumnName()).Rows.Cast<BxPPSDataSet.ShiftPlanDayRow>());
			}
			// the shifts of each day type, in time order
			ILookup<string, BxPPSDataSet.ShiftRow> shiftsByDayType = shifts.OrderBy(r => r.FromTime.SBOInternalFormatInteger).ToLookup(r => r.ShiftDayType);

			resourceCapacitySegmentTable = new BxPPSDataSet.ResourceCapacitySegmentDataTable();
			prevSegment = prevRow;
			fromDate = BxCoreUtility.NULL_Date;
			toDate = BxCoreUtility.NULL_Date;
			string firstCode = null;
			lastCode = null;
			foreach (BxPPSDataSet.ShiftPlanDayRow day in days.OrderBy(r => r.Date))
			{
				if (BxCoreUtility.IsEmpty(day.ShiftDayType))
					continue;
				foreach (BxPPSDataSet.ShiftRow shift in shiftsByDayType[day.ShiftDayType])
				{
					// codes come in reserved blocks of 50: the first one before the first segment
					if (firstCode == null || sequenceService.SequenceToLong(firstCode) > sequenceService.SequenceToLong(lastCode))
						sequenceService.GetBlock(50, out firstCode, out lastCode);
					BxPPSDataSet.ResourceCapacitySegmentRow row = resourceCapacitySegmentTable.NewResourceCapacitySegmentRow();
					if (resourceCapacitySegmentTable.Count == 0)
					{
						fromDate = day.Date;
						row.PrevSegmentDate = prevSegment != null ? prevSegment.DateFrom.Date : BxCoreUtility.NULL_Date;
					}
					row.Code = row.Name = firstCode;
					row.ShiftCode = shift.Code;
					row.Shift = shift.Shift;
					row.ShiftDay = shift.ShiftDayType;
					row.ShiftDescriptionTrans = shift.Description;
					row.TimeFrom = shift.FromTime;
					row.TimeTo = shift.ToTime;
					row.DateFrom = day.Date;
					// a shift ending at midnight ends on the next day
					row.DateTo = day.Date.AddDays(shift.ToTime == BxTime.LastOrFirstMinuteInDay ? 1 : 0);
					row.Duration = (decimal)(BxCoreUtility.JoinDateTimeComposite(row.DateTo, row.TimeTo) - BxCoreUtility.JoinDateTimeComposite(row.DateFrom, row.TimeFrom)).TotalSeconds;
					row.IsFree = true;
					row.IsOvertime = shift.IsOvertime;
					row.IsProductive = shift.IsProductive;
					row.IsUnlimited = resourceRow.IsUnlimited;
					row.MaxAmount = row.Amount = resourceRow.Quantity;
					if (prevSegment != null)
					{
						row.PrevCode = prevSegment.Code;
						row.PrevSegmentDate = prevSegment.DateFrom.Date;
						prevSegment.NextCode = row.Code;
						prevSegment.NextSegmentDate = row.DateFrom.Date;
					}
					row.NextSegmentDate = BxCoreUtility.NULL_Date;
					row.ProductiveRatio = shift.ProductiveRatio > 0 ? shift.ProductiveRatio : 1;
					row.ResourceType = resourceRow.ResourceType;
					switch (resourceRow.ResourceType)
					{
						case BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter: row.WorkCenterCode = resourceRow.Code; break;
						case BxPPSDataSet.VVOperationResourceTypeEnum.Employee: row.EmployeeResCode = resourceRow.Code; break;
						case BxPPSDataSet.VVOperationResourceTypeEnum.Tool: row.ToolCode = resourceRow.Code; break;
						case BxPPSDataSet.VVOperationResourceTypeEnum.Constraint: row.ConstraintCode = resourceRow.Code; break;
						default: throw new Exception("Unhandled resource type " + resourceRow.ResourceType);
					}
					row.ResourceAllocationCode = "";
					prevSegment = row;
					toDate = day.Date;
					sequenceService.IncrementSequence(ref firstCode);
					resourceCapacitySegmentTable.Rows.Add(row);
				}
			}
		}
		#endregion

		#region Shift plans
		/// <summary>Deletes the shift plan and its days.</summary>
		public void ShiftPlanDeleteByCode(BxIADONETTransaction tx, string shiftPlanCode)
		{
			BxPPSDataSet.ShiftPlanDataTable t = BxPPSDataSet.Me.ShiftPlan;
			BxPPSDataSet.ShiftPlanDayDataTable d = BxPPSDataSet.Me.ShiftPlanDay;
			tx.ExecuteSQL("DELETE FROM " + d.QDBTableName() + " WHERE " + d.ShiftPlanColumn.ClauseEQ(shiftPlanCode));
			tx.ExecuteSQL("DELETE FROM " + t.QDBTableName() + " WHERE " + t.CodeColumn.ClauseEQ(shiftPlanCode));
		}

		/// <summary>Deletes the days of a shift plan in a calendar year.</summary>
		public void ShiftPlanDayDeleteByShiftPlanCodeAndYear(BxIADONETTransaction tx, string shiftPlanCode, int year)
		{
			BxPPSDataSet.ShiftPlanDayDataTable t = BxPPSDataSet.Me.ShiftPlanDay;
			tx.ExecuteSQL("DELETE FROM " + t.QDBTableName() + " WHERE " + t.ShiftPlanColumn.ClauseEQ(shiftPlanCode)
				+ " AND " + t.DateColumn.ClauseGE(new DateTime(year, 1, 1)) + " AND " + t.DateColumn.ClauseLT(new DateTime(year + 1, 1, 1)));
		}
		#endregion
	}
}
