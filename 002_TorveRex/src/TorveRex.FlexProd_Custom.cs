/*
 * Holds the site-specific production planning rules: item group codes, work center lists, chain-ID
 * and consignment table formats, and the SQL that reads and writes custom columns on production
 * orders and user tables. Most database methods open their own ADO.NET transaction on the shared
 * FlexProd. They commit on success, and on any exception they roll back and rethrow wrapped. Chain
 * IDs built by GetChainID have the form item-planday-index-assemblyline; the readers split them on
 * "-" and use them only when there are exactly four parts. Consignment rows are created in memory,
 * optionally grouped, and then written with the Add or Update methods.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BxDALInterfaces;
using BxLibCore;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;

namespace TorveRex
{
	public class FlexProd_Custom
	{
		protected FlexProd myFlexProd;
		public const string ITEMSUBGROUP_PACKAGE = "CS";
		public const string HalfGroup_Dough = "TE";
		public const string HalfGroup_Cooking = "FO";
		
		public const int ItemGroup_MainProduct = 100;
		public const int ItemGroup_HalfProduct = 145;
		protected const int STATSAVETIMESECONDS = 600;
		protected const string TABLE_FLEXPRODSZALSTAT = "@XX_FPSZALSTAT";
		public const string OLDPOCHAINID_SEPARATOR = "-";
		public const string OLDCHAININF_SEPARATOR = "|";

		public FlexProd_Custom(FlexProd flexProd)
		{
			myFlexProd = flexProd;
		}

		/// <summary>
		/// Returns true only for half-product items (group 145) whose subgroup is TE; every other
		/// BOM line is treated as not recursed into.
		/// </summary>
		public bool BOMLine_IsRecurseIntoMaterial(BxPPSDataObjectSet.ProductTrees_LinesObjectRow line)
		{
			BxPPSDataSet.ItemsRow item = myFlexProd.GetItem(line.ItemCodeSBO);
			if (item.ItemsGroupCodeSBO == ItemGroup_HalfProduct && item.ItemSubGroup == HalfGroup_Dough)
			{
				return true;
			}
			return false;
		}

		public void ProdOrderMain_AddOperationCustom(ProductionRequirementEntry pent, int idx, FPProductionOrderLine pline)
		{
			// Only the assembly operation is adjusted: it goes to the requirement's significant
			// work center. Only the operation at index 1 gets a setup time, converted from minutes
			// to seconds (15 min becomes 900 s).
			if (pline.ItemCode == "MSZAL") {
				pline.PreferredWorkCenter = pent.SignificantWorkCenter;

				if (idx == 1) pline.SetupTimeSeconds = pent.SetupTimeMinutes * 60;
			}
		}


		/// <summary>
		/// Builds a fresh configuration on each call, so callers may modify the returned lists
		/// without affecting later calls.
		/// </summary>
		public ProductionDisplayConfiguration GetCustomConfigurationBase()
		{
			ProductionDisplayConfiguration ret = new ProductionDisplayConfiguration();
			ret.AssemblyLines.AddRange(new string[] { "SZAL1", "SZAL2", "SZAL3", "SZAL4", "SZAL5", "SZAL6", "SZAL7" });
			ret.PreparationWorkCenters.AddRange(new string[] { "DAGVL", "DAGE", "DAG", "LAM", "PIH" });
			ret.PreparationWorkCentersHidden.AddRange(new string[] { "KEV", "DAGF", "LAMF" });
			ret.PostAssemblyWorkCenters.AddRange(new string[] { "CSOM" }); ;
			ret.ProductionOverviewWorkcenters.AddRange(new string[] { "DAGVL", "SZAL1", "SZAL2", "SZAL3", "SZAL4", "SZAL5", "SZAL6", "SZAL7", "CSOM" }); ;
			ret.ItemGroups.AddRange(new int[] {ItemGroup_HalfProduct, ItemGroup_MainProduct });
			ret.MainProductItemGroup = ItemGroup_MainProduct;
			ret.AfternoonShiftStartTime = new BxTime(13, 30);

			ret.TeamItems.AddRange(new string[] { "A", "B", "C", "D", "E" });
			ret.PlanningStartTime = new BxTime(400);
			return ret;
		}

		

		/// <summary>
		/// Starts at DateTime.MinValue, so the first SaveStatisticsData call always passes the
		/// throttle.
		/// </summary>
		protected DateTime myLastStatSaveTime = DateTime.MinValue;

		public void SaveStatisticsData(ProductionScheduleResults scheduleResults, BxISequenceService seqService)
		{
			DateTime now = myFlexProd.Session.GetDateTimeNow();
			// Saves at most once every 600 seconds. With a save at 10:00, a call at 10:05 returns
			// at once and a call at 10:10 writes. The timestamp is set before the write, so a
			// failed save also delays the next attempt.
			if ((now - myLastStatSaveTime).TotalSeconds < STATSAVETIMESECONDS) return;
			myLastStatSaveTime = now;

			using (BxIADONETTransaction tx = myFlexProd.StartADONETTransaction())
			{
				string sql;
				try
				{
					// Deletes all statistics rows for the schedule's server date first, so each
					// save replaces that day's rows rather than adding to them.
					sql = "DELETE FROM [" + TABLE_FLEXPRODSZALSTAT + "] WHERE U_Date = " + scheduleResults.ServerTime.Date.ToSQLString();
					tx.ExecuteSQL(sql);

					foreach (FPAssemblyLineStatistics line in scheduleResults.AssemblyLineStatistics)
					{
						List<string> columnNames = new List<string>();
						List<string> columnValues = new List<string>();

						// Each row takes a new number from the sequence service and uses it as
						// both Code and Name.
						string Code = seqService.GetNextNumber().ToString();
						columnNames.Add("Code"); columnValues.Add(Code);
						columnNames.Add("Name"); columnValues.Add(Code);
						columnNames.Add("U_Date"); columnValues.Add(scheduleResults.ServerTime.Date.ToSQLString());
						columnNames.Add("U_AssWC"); columnValues.Add(line.AssemblyLineCode.ToSQLString());

						// Start and end times keep only their time-of-day part, stored as the
						// integer time format also used for U_ModTm.
						columnNames.Add("U_PlanFr"); columnValues.Add(line.PlannedStart.SplitDateTimeIntoTimePart().SBOInternalFormatInteger.ToString());
						columnNames.Add("U_PlanTo"); columnValues.Add(line.PlannedEnd.SplitDateTimeIntoTimePart().SBOInternalFormatInteger.ToString());
						columnNames.Add("U_RealFr"); columnValues.Add(line.RealStart.SplitDateTimeIntoTimePart().SBOInternalFormatInteger.ToString());
						columnNames.Add("U_RealTo"); columnValues.Add(line.RealEnd.SplitDateTimeIntoTimePart().SBOInternalFormatInteger.ToString());
						
						columnNames.Add("U_ModDt"); columnValues.Add(now.ToSQLString());
						columnNames.Add("U_ModTm"); columnValues.Add(new BxTime(now.Hour, now.Minute).SBOInternalFormatInteger.ToString());
					

						sql = "INSERT INTO [" + TABLE_FLEXPRODSZALSTAT + "] (" + string.Join(", ", columnNames.ToArray()) + ") VALUES (" + string.Join(", ", columnValues.ToArray()) + ")";
						tx.ExecuteSQL(sql);
					}

					tx.Commit();

				}
				catch (Exception e)
				{
					tx.Rollback();
					// Rolls back everything for this save, including the delete, then rethrows
					// with the same message and the original as inner exception.
					throw new Exception(e.Message, e);
				}
			}
		}

		/// <summary>
		/// Maps a child production order DocEntry to a parent DocEntry for one posting date. A
		/// non-material booking of a TE half-group item is paired with a material booking
		/// (U_BXPIsFMt = 'Y') of the same item and serial/batch number on the same date, where both
		/// have U_BXPIsUnd = 'N'.
		/// </summary>
		public Dictionary<int, int> GetProdOrderChainByPDCBookings(DateTime serverTime)
		{

			using (BxDALInterfaces.BxIADONETTransaction tx = myFlexProd.StartADONETReadOnlyTransaction()) {
				try {
					Dictionary <int, int> ret = new Dictionary<int, int>();
					string sql = @"select pr.U_BXPPrODE as ChildDocEntry, prsb.U_BXPItmCd, prsb.U_BXPSrBNo, mat.U_BXPPrODE as ParentDocEntry 
									from [@BXPPDCBOOKING] pr, [@BXPPDCSERBATCH] prsb, [@BXPPDCBOOKING] mat, [@BXPPDCSERBATCH] matsb,  OITM 
									where pr.U_BXPPstDt = {0} and mat.U_BXPPstDt = {0}
									and pr.Code = prsb.U_BXPBCod and prsb.U_BXPIsFMt = 'N' and pr.U_BXPIsUnd = 'N' 
									and OITM.ItemCode = prsb.U_BXPItmCd 
									and OITM.U_HlfGr = 'TE' 
									and mat.Code = matsb.U_BXPBCod and matsb.U_BXPIsFMt = 'Y' and mat.U_BXPIsUnd = 'N' 
									and matsb.U_BXPItmCd = prsb.U_BXPItmCd and matsb.U_BXPSrBNo = prsb.U_BXPSrBNo";


					// Both {0} placeholders receive the same date, so the product and material
					// bookings must share the posting date.
					sql = string.Format(sql, serverTime.ToSQLString());
					using (BxDALInterfaces.TxISQLRecordset rs = tx.GetRecordset(sql))
					{
						while (!rs.EoF)
						{
							int childDocEntry = rs.GetFieldInt("ChildDocEntry");
							int parentDocEntry = rs.GetFieldInt("ParentDocEntry");
							// When a child matches several parents, only the first row returned is
							// kept; the query has no ORDER BY, so which one that is depends on the
							// database.
							if (!ret.ContainsKey(childDocEntry)) ret.Add(childDocEntry, parentDocEntry);
							rs.MoveNext();
						}
					}

					tx.Commit();
					return ret;

				} catch (Exception ex) {
					tx.Rollback();
					throw new Exception("Error", ex);
				}
			}
		}

		/// <summary>
		/// Fills the plan day, ordering data, team and chain-derived fields on the given production
		/// orders from their OWOR rows. An empty list skips the query but still commits.
		/// </summary>
		public void ProductionOrdersAddChainDataCustom(List<FPProductionOrder> productionOrders)
		{
			using (BxDALInterfaces.BxIADONETTransaction tx = myFlexProd.StartADONETReadOnlyTransaction()) {
				try {
					List<int> absEntries = new List<int>();
					foreach (FPProductionOrder p in productionOrders) absEntries.Add(p.DocEntry);
					if (absEntries.Count > 0) 
					{
						string sql = "SELECT DocEntry, " + this.OldChainIDColumn + ", U_XXCsTabla, U_XXPlDay, " +
														BxPPSDataSet.Me.ProductionOrders.OrderingSequenceColumn.DBColumnName() + "," + BxPPSDataSet.Me.ProductionOrders.OrderingTeamIDColumn.DBColumnName() +
													" FROM OWOR WHERE " + BxPPSDataSet.Me.ProductionOrders.AbsoluteEntrySBOColumn.ClauseIN(absEntries);

						using (BxDALInterfaces.TxISQLRecordset rs = tx.GetRecordset(sql)) {
							while (!rs.EoF) {
								int docEntry = rs.GetFieldInt("DocEntry");
								string identifierTableCode = rs.GetFieldString("U_XXCsTabla");
								string oldChainID = rs.GetFieldString(this.OldChainIDColumn);

								int orderingSequence = rs.GetFieldInt(BxPPSDataSet.Me.ProductionOrders.OrderingSequenceColumn.DBColumnName());
								string teamID = rs.GetFieldString(BxPPSDataSet.Me.ProductionOrders.OrderingTeamIDColumn.DBColumnName());
								DateTime planDay = rs.GetFieldDate("U_XXPlDay");

								// Finds the in-memory order with the row's DocEntry; the first
								// match is used if the list holds duplicates.
								FPProductionOrder prodOrder = productionOrders.Find(delegate(FPProductionOrder f) {
									return f.DocEntry == docEntry;
								});

								prodOrder.IdentifierTableCode = identifierTableCode;
								prodOrder.PlanDay = planDay;
								// Reset to 0 first, so orders without a valid chain ID end with
								// DailySequence 0.
								prodOrder.DailySequence = 0;
								// An unset ordering sequence of 0 is stored as 999999.
								if (orderingSequence == 0) orderingSequence = 999999;
								prodOrder.OrderingSequence = orderingSequence;
								prodOrder.TeamIdentifier = teamID;
								if (!oldChainID.IsEmpty())
								{
									string[] split = oldChainID.Split(OLDPOCHAINID_SEPARATOR.ToCharArray());
									// Chain IDs follow GetChainID's item-planday-index-line
									// layout. Index 0 is the main product, 2 the daily sequence
									// and 3 the assembly line. An item code or date containing "-"
									// changes the part count, and the row's chain fields are then
									// skipped.
									if (split.Length == 4)
									{
										prodOrder.MainProductCode = split[0];
										prodOrder.AssemblyLineCode = split[3];
										// Convert.ToInt32 throws on a non-numeric index, which
										// rolls back and fails the whole call, unlike the TryParse
										// used by the max-sequence reader.
										prodOrder.DailySequence = Convert.ToInt32(split[2]);
									}
								}
								rs.MoveNext();
							}
						}
					}
					tx.Commit();
				} catch (Exception ex) {
					tx.Rollback();
					throw new Exception("Error", ex);
				}
			}
		}

		public class FPOldChainRow
		{
			public string Code;
			public string Name;
			public int DocEntry;
			public string ItemCode;
			public decimal ConsignationSize;
			public decimal Quantity;
			public decimal CompletedQuantity;
			public int VisualOrder;
			public string InformationField;
			public DateTime MainProductPlanDay;
			public string MainProductItemCode;
		}

		/// <summary>
		/// Creates one consignment row for a part, appends it to oldChainLines and returns it.
		/// DocEntry stays 0 unless the caller sets it.
		/// </summary>
		public FPOldChainRow InitializeAndAddOldChainLine(FPProducedPart part, FPProducedPart mainProdPart, List<FPOldChainRow> oldChainLines, decimal tempQty)
		{
			FPOldChainRow row = new FPOldChainRow();
			row.Code = row.Name = myFlexProd.GetSequenceService().GetNextNumber().ToString();
			row.ItemCode = part.ItemCode;
			row.ConsignationSize = part.ConsignationSize;
			// Quantity is counted in consignments: tempQty 50 with ConsignationSize 10 gives 5. A
			// ConsignationSize of 0 throws DivideByZeroException.
			row.Quantity = tempQty / part.ConsignationSize;
			row.CompletedQuantity = 0;
			row.VisualOrder = 0;
			// InformationField gets one "item|planday|qty|" segment. The plan-day search method
			// matches on the "|planday|" part, and GroupOldChainLines appends more segments in the
			// same layout.
			row.InformationField = mainProdPart.ItemCode + OLDCHAININF_SEPARATOR + mainProdPart.PlanDay.DateToString() + OLDCHAININF_SEPARATOR + BxCoreUtility.ToString(tempQty / part.ConsignationSize) + OLDCHAININF_SEPARATOR;
			row.MainProductPlanDay = mainProdPart.PlanDay;
			row.MainProductItemCode = mainProdPart.ItemCode;

			oldChainLines.Add(row);
			return row;
		}
		public void FPOldChainLines_Add(List<FPOldChainRow> oldChainLines)
		{
			using (BxDALInterfaces.BxIADONETTransaction tx = myFlexProd.StartADONETTransaction()) {
				try {
					FPOldChainLines_Add_InTX(oldChainLines, tx);
					tx.Commit();
				} catch (Exception ex) {
					tx.Rollback();
					throw new Exception(ex.Message, ex);
				}
			}
		}
		/// <summary>
		/// Writes the rows inside the caller's transaction without committing, so they can join a
		/// larger unit of work; FPOldChainLines_Add wraps it in its own transaction.
		/// </summary>
		public void FPOldChainLines_Add_InTX(List<FPOldChainRow> oldChainLines, BxDALInterfaces.BxIDALTransaction tx)
		{
			foreach (FPOldChainRow line in oldChainLines)
			{
				string sql = "INSERT INTO [@XX_PRODORDERCONS] (" +
					"Code, Name, U_ProDE, U_ItmCd, U_CSize, U_Qty, U_CQty, U_VisOr, U_ForIt" +
					") VALUES (" +
					line.Code.ToSQLString() + ", " +
					line.Name.ToSQLString() + ", " +
					line.DocEntry.ToSQLString() + ", " +
					line.ItemCode.ToSQLString() + ", " +
					line.ConsignationSize.ToSQLString() + ", " +
					line.Quantity.ToSQLString() + ", " +
					line.CompletedQuantity.ToSQLString() + ", " +
					line.VisualOrder.ToSQLString() + ", " +
					line.InformationField.ToSQLString() +
					")";
				// GetRecordset is used to run the INSERT, and the returned recordset is disposed
				// at once.
				using (tx.GetRecordset(sql)) { };

			}
		}

		public void FPOldChainLines_Update(List<FPOldChainRow> oldChainLines)
		{
			using (BxDALInterfaces.BxIADONETTransaction tx = myFlexProd.StartADONETTransaction()) {
				try {
					FPOldChainLines_Update_InTX(oldChainLines, tx);
					tx.Commit();
				} catch (Exception ex) {
					tx.Rollback();
					throw new Exception(ex.Message, ex);
				}
			}
		}

		public void FPOldChainLines_Update_InTX(List<FPOldChainRow> oldChainLines, BxDALInterfaces.BxIDALTransaction tx)
		{
			foreach (FPOldChainRow line in oldChainLines)
			{
				// Updates the row whose Code matches. Code is also written back with its own
				// value, so a row cannot be renamed this way.
				string sql =  "UPDATE [@XX_PRODORDERCONS] SET " +
					"Code = " + line.Code.ToSQLString() + ", " +
					"Name = " + line.Name.ToSQLString() + ", " +
					"U_ProDE = " + line.DocEntry.ToSQLString() + ", " +
					"U_ItmCd = " + line.ItemCode.ToSQLString() + ", " +
					"U_CSize = " + line.ConsignationSize.ToSQLString() + ", " +
					"U_Qty = " + line.Quantity.ToSQLString() + ", " +
					"U_CQty = " + line.CompletedQuantity.ToSQLString() + ", " +
					"U_VisOr = " + line.VisualOrder.ToSQLString() + ", " +
					"U_ForIt = " + line.InformationField.ToSQLString() +
					" WHERE Code = " + line.Code.ToSQLString();

				using (tx.GetRecordset(sql)) { };

			}

		}

		public List<FPOldChainRow> FPOldChainLines_GetByItemCodeAndPlanDayAndConsignationSize(string itemCode, DateTime planDay, decimal consignationSize)
		{
			using (BxDALInterfaces.BxIADONETTransaction tx = myFlexProd.StartADONETReadOnlyTransaction()) {
				try {
					List<FPOldChainRow> ret = new List<FPOldChainRow>();

					// The LIKE pattern matches the plan day in any segment of U_ForIt, so grouped
					// rows that carry several main products are found too.
					string where = "U_ItmCd = " + itemCode.ToSQLString() + " AND U_ForIt LIKE " + ("%" + OLDCHAININF_SEPARATOR + planDay.DateToString() + OLDCHAININF_SEPARATOR + "%").ToSQLString() + " AND U_CSize = " + consignationSize.ToSQLString();

					string sql = "SELECT * FROM [@XX_PRODORDERCONS] WHERE " + where;
					using (BxDALInterfaces.TxISQLRecordset rs = tx.GetRecordset(sql)) {
						while (!rs.EoF) {
							FPOldChainRow line = new FPOldChainRow();
							line.Code = rs.GetFieldString("Code");
							line.Name = rs.GetFieldString("Name");
							line.DocEntry = rs.GetFieldInt("U_ProDE");
							line.ItemCode = rs.GetFieldString("U_ItmCd");
							line.ConsignationSize = rs.GetFieldDecimal("U_CSize");
							line.Quantity = rs.GetFieldDecimal("U_Qty");
							line.CompletedQuantity = rs.GetFieldDecimal("U_CQty");
							line.VisualOrder = rs.GetFieldInt("U_VisOr");
							line.InformationField = rs.GetFieldString("U_ForIt");
							ret.Add(line);
							rs.MoveNext();
						}
					}
					tx.Commit();
					return ret;

				} catch (Exception ex) {
					tx.Rollback();
					throw new Exception("Error", ex);
				}
			}
		}

		/// <summary>
		/// Merges rows with the same item code and consignation size. The first row of each group
		/// is kept and changed in place: later rows add their Quantity and append an
		/// "item|planday|qty|" segment to its InformationField. For example, item A size 10 with
		/// quantities 2 and 3 becomes one row with 5. The other rows of the group are dropped.
		/// </summary>
		public static List<FPOldChainRow> GroupOldChainLines(List<FPOldChainRow> oldChainLines)
		{
			BxDictionary<string, FPOldChainRow> ht = new BxDictionary<string, FPOldChainRow>();
			foreach (FPOldChainRow row in oldChainLines)
			{
				FPOldChainRow row2;
				string key = row.ItemCode + "|" + row.ConsignationSize;
				if (!ht.TryGetValue(key, out row2))
				{
					ht.Add(key, row);
				}
				else
				{
					row2.Quantity += row.Quantity;
					row2.InformationField += string.Join("|", new string[] { row.MainProductItemCode, row.MainProductPlanDay.DateToString(), BxCoreUtility.ToString(row.Quantity) }) + "|";
				}
			}
			oldChainLines = new List<FPOldChainRow>(ht.Values);
			return oldChainLines;
		}

		/// <summary>
		/// Returns the highest daily sequence among open chain IDs (status not L or C) for the
		/// product, day and line, or 0 when there are none. Callers can add 1 to it for the next
		/// index.
		/// </summary>
		public int ProductionOrders_GetMaxChainIDDailySequenceByProductCodeAndPlanDayAndAssemblyLine(string productCode, DateTime planDay, string assemblyLine)
		{
			using (BxDALInterfaces.BxIADONETTransaction tx = myFlexProd.StartADONETReadOnlyTransaction()) {
				try {
					string sql = "SELECT " + this.OldChainIDColumn + " FROM OWOR WHERE Status != 'L' AND Status != 'C' AND " + this.OldChainIDColumn + " LIKE " + (productCode + "-" + planDay.DateToString() + "-%-" + assemblyLine).ToSQLString();

					int ret = 0;
					using (BxDALInterfaces.TxISQLRecordset rs = tx.GetRecordset(sql)) {
						while (!rs.EoF) {
							string chainID = rs.GetFieldString(this.OldChainIDColumn);
							if (!chainID.IsEmpty())
							{
								string[] split = chainID.Split(OLDPOCHAINID_SEPARATOR.ToCharArray());
								if (split.Length == 4)
								{
									int seq;
									// Non-numeric indexes are skipped rather than failing the
									// lookup.
									if (int.TryParse(split[2], out seq))
									{
										if (ret < seq) ret = seq;
									}
								}
							}
							rs.MoveNext();
						}
					}
					tx.Commit();
					return ret;

				} catch (Exception ex) {
					tx.Rollback();
					throw new Exception("Error", ex);
				}
			}
		}

		/// <summary>
		/// Lists the open production orders on the same product, day and line, ordered by
		/// U_BXPDueTm and then DocEntry. Each result gets a new main-product part built from the
		/// arguments, not from the database.
		/// </summary>
		public List<FPProdOrderDataForAdd> ProductionOrders_GetChainIDDailySequencesByProductCodeAndPlanDayAndAssemblyLine(string productCode, DateTime planDay, string assemblyLine)
		{
			using (BxDALInterfaces.BxIADONETTransaction tx = myFlexProd.StartADONETReadOnlyTransaction()) {
				try {
					string sql = "SELECT DocEntry, " + this.OldChainIDColumn + " FROM OWOR WHERE Status != 'L' AND Status != 'C' AND " + this.OldChainIDColumn + " LIKE " + (productCode + "-" + planDay.DateToString() + "-%-" + assemblyLine).ToSQLString() + " ORDER BY U_BXPDueTm, DocEntry";

					List<FPProdOrderDataForAdd> ret = new List<FPProdOrderDataForAdd>();
					using (BxDALInterfaces.TxISQLRecordset rs = tx.GetRecordset(sql)) {
						while (!rs.EoF) {
							FPProdOrderDataForAdd pod = new FPProdOrderDataForAdd();
							int docEntry = rs.GetFieldInt("DocEntry");
							string chainID = rs.GetFieldString(this.OldChainIDColumn);
							pod.DocEntry = docEntry;
							pod.ChainID = chainID;
							pod.PlanDay = planDay;
							pod.MainProductPart = new FPProducedPart();
							pod.MainProductPart.ItemCode = productCode;
							pod.MainProductPart.PlanDay = planDay;
							pod.MainProductPart.AssemblyWorkCenter = assemblyLine;
							ret.Add(pod);
							rs.MoveNext();
						}
					}
					tx.Commit();
					return ret;

				} catch (Exception ex) {
					tx.Rollback();
					throw new Exception("Error", ex);
				}
			}

		}

		protected class TeamTemp
		{
			public int OrderingSequence;
			public string TeamID;
			public string CurrentWorkCenter;
			public TeamTemp()
			{
				// Each new TeamTemp starts with OrderingSequence equal to ItemGroup_MainProduct
				// (100).
				OrderingSequence = ItemGroup_MainProduct;
			}
		}

		protected class OrderingSequenceTemp
		{
			public string ItemCode;
			public string WorkCenterCode;
			public int OrderingSequence;
			public string TeamID;
			public OrderingSequenceTemp(string itemcode, string workcenter, int orderingsequence,string teamid)
			{
				ItemCode = itemcode;
				WorkCenterCode = workcenter;
				OrderingSequence = orderingsequence;
				TeamID = teamid;
			}
		}

		/// <summary>
		/// Builds the four-part chain ID item-planday-index-line that the split checks elsewhere
		/// expect, with "-" as the separator.
		/// </summary>
		public static string GetChainID(FPProducedPart mainProdPart, int index)
		{
			return string.Join(OLDPOCHAINID_SEPARATOR, new string[] { mainProdPart.ItemCode, mainProdPart.PlanDay.DateToString(), index.ToString(), mainProdPart.AssemblyWorkCenter });
		}

		public virtual string FinishedProductWarehouse
		{
			get
			{
				return "KESZARU";
			}
		}

		public virtual string RejectedWarehouse
		{
			get
			{
				return "TSELEJT";
			}
		}

		public virtual string CookingDayColumn
		{	
			get
			{
				return "U_XXCkDay";
			}
		}

		public virtual string PlanDayColumn
		{
			get
			{
				return "U_XXPlDay";
			}
		}

		public virtual string OldChainIDColumn
		{
			get
			{
				return "U_XXChnID";
			}
		}

		public virtual string AssemblyOperation
		{
			get
			{
				return "MSZAL";
			}
		}


		/// <summary>
		/// Runs two database validation functions for the given date and joins all their
		/// ErrorMessage values, one per line. An empty result means neither function returned a
		/// row. The read-only transaction is disposed without an explicit commit.
		/// </summary>
		public virtual string ValidateDayAfterProdOrderGen(DateTime date)
		{
			StringBuilder sb = new StringBuilder("");
			using (BxIDALTransaction tx = myFlexProd.BLL.StartADONETReadOnlyTransaction()) {
				using (TxISQLRecordset rs = tx.GetRecordset("select * from sp_FlexProdValidator_CheckProductionOrderQuantities(" + date.ToSQLString() + ")")) {
					while (!rs.EoF) {
						sb.AppendLine(rs.GetFieldString("ErrorMessage"));
						rs.MoveNext();
					}
				}
				using (TxISQLRecordset  rs2 = tx.GetRecordset("select * from sp_FlexProdValidator_CheckProductionAllocation(" + date.ToSQLString() + ")")) {
					while (!rs2.EoF) {
						sb.AppendLine(rs2.GetFieldString("ErrorMessage"));
						rs2.MoveNext();
					}
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// Extracts the number from an assembly line code, so "SZAL3" gives 3. Any failure returns
		/// 0: a null code, a code left empty after removing "SZAL", or non-numeric text.
		/// </summary>
		public int GetAssemblyLineNumber(string assemblyLineCode)
		{
			try {

				return Convert.ToInt32(assemblyLineCode.Replace("SZAL", "").Trim());
			} catch { return 0; }
		}
	}
}
