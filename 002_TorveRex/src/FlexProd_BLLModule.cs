/*
 * Versions the per-day rows of FPDailyPlans and reads production order chain lines. The in-memory
 * rows for one day are compared with the latest stored version for three purposes: to build a
 * readable change text, to list items whose ordering sequence moved, or, in FPDailyPlans_SaveDay,
 * to decide whether to write a new version. Version numbers come from
 * DailyPlans_GetLastVersionNumberByDay or its released variant and then feed
 * DailyPlans_GetDayByVersion, and the day methods run inside a transaction the caller passes.
 * Saving writes each row twice: once as version 0, replacing the previous version-0 rows of that
 * day, and once under new codes as version last+1. The chain query filters lines by plan data,
 * puts lines whose orders also belong to other chains first, and drops orders with PDC bookings.
 */
namespace TorveRex
{
	using System;
	using System.Collections.Generic;
	using System.Text;

	using SAPbobsCOM;

	using BxLibCore;
	using BxDALInterfaces;
	using BxDALforADONET;
	using BxDALforSBODIAPI;

	using BxPPSDataSets;
	using BxPPSDALModules;

	public partial class FlexProd
	{
		#region Methods

		/// <summary>
		/// Retorna uma string com o texto descritivo das alterações existentes entre uma versão corrente de 1 de FPDailyPlans por dia
		/// e a versão valiada e salva no banco de dados. Se forem iguais, a string resultante será vazia.
		/// AddRowWithDeletedAssemblyWorkCenterAndZeroQty: determina se deve adicionar ao FPDailyPlans um produto qudo o mesmo for deletado do plano de prod.
		/// MajorChange: determina se a execução encontrou diferenças significativas para com a versão no BD.
		/// </summary>
		public string FPDailyPlans_DayGetChanges(BxIADONETTransaction tx, BxPPSDataSet.FPDailyPlansDataTable table, DateTime day, out bool majorChange, bool addRowWithDeletedAssemblyWorkCenterAndZeroQty)
		{
			// Only rows whose Day equals the given day are compared; rows are removed from this
			// list as they pair with stored rows, so what remains at the end are the additions.
			List<BxPPSDataSet.FPDailyPlansRow> rowsForDay = new List<BxPPSDataSet.FPDailyPlansRow>();

			foreach (BxPPSDataSet.FPDailyPlansRow row in table)
				if (row.Day == day)
					rowsForDay.Add(row);

			majorChange = false;

			StringBuilder result = new StringBuilder(String.Empty);

			//validate table:
			int versionNumber = this.DailyPlans_GetLastVersionNumberByDay(tx, day);
			BxPPSDataSet.FPDailyPlansDataTable lastVersionDayRows = this.DailyPlans_GetDayByVersion(tx, day, versionNumber);

			// Each stored row pairs with the first current row having the same item code and work
			// center, case-insensitively; comparison passes null custom rows with
			// majorChangesOnly, so a change in custom fields alone yields no text.
			foreach (BxPPSDataSet.FPDailyPlansRow rowOld in lastVersionDayRows)
			{
				BxPPSDataSet.FPDailyPlansRow rowNew = null;

				foreach (BxPPSDataSet.FPDailyPlansRow row in rowsForDay)
				{
					if (BxCoreUtility.StringCompareCaseInsensitive(row.ItemCode, rowOld.ItemCode) == 0
						&& BxCoreUtility.StringCompareCaseInsensitive(row.AssemblyWorkCenter, rowOld.AssemblyWorkCenter) == 0)
					{
						if (!this.FPDailyPlansRow_Equals(row, rowOld, null, null, true))
						{
							result.Append(this.FPDailyPlans_DayGetChanges_ChangeText(
								rowOld,
								row)
							);
							majorChange = true;
						}
						rowNew = row;
						break;
					}
				}

				// A stored row with no current partner is reported as removed, with a null new
				// row.
				if (null == rowNew)
				{
					result.Append(this.FPDailyPlans_DayGetChanges_ChangeText(
						rowOld,
						null)
					);
					majorChange = true;
				}
				else
				{
					rowsForDay.Remove(rowNew);
				}
			}

			// Released items missing from the current table, by item and work center, are added
			// back to the table with zero quantities so the deletion is kept in the plan. This
			// searches only the table's rows for this day, and changes the caller's table.
			if (addRowWithDeletedAssemblyWorkCenterAndZeroQty)
			{
				// This step looks at the last released version, which can differ from the last
				// version compared above.
				versionNumber = this.DailyPlans_GetLastReleasedVersionNumberByDay(tx, day);
				lastVersionDayRows = this.DailyPlans_GetDayByVersion(tx, day, versionNumber);
				foreach (BxPPSDataSet.FPDailyPlansRow rowOld in lastVersionDayRows)
				{
					BxPPSDataSet.FPDailyPlansRow rowNew = null;

					foreach (BxPPSDataSet.FPDailyPlansRow newRow in table)
					{
						// The whole table is searched here, filtered by day, because rows already
						// paired were removed from rowsForDay.
						if (newRow.Day == day
							&& BxCoreUtility.StringCompareCaseInsensitive(newRow.ItemCode, rowOld.ItemCode) == 0
							&& BxCoreUtility.StringCompareCaseInsensitive(newRow.AssemblyWorkCenter, rowOld.AssemblyWorkCenter) == 0)
						{
							rowNew = newRow;
							break;
						}
					}

					if (null == rowNew)
					{
						// The clone keeps every stored value except code and name, which take the
						// next sequence number, and both quantities, which become zero; these rows
						// are not in rowsForDay, so they add no text to the result.
						BxPPSDataSet.FPDailyPlansRow newRow = table.NewFPDailyPlansRow();
						newRow = BxCoreUtility.CloneRowTyped(rowOld, newRow);
						newRow.Code = newRow.Name = this.BLL.GetNextSequence(tx).ToString();
						newRow.QuantityInInvUoM = decimal.Zero;
						newRow.QuantityInProdUoM = decimal.Zero;
						table.AddFPDailyPlansRow(newRow);
					}
				}
			}
			// Current rows left unpaired are reported as additions with a null old row.
			foreach (BxPPSDataSet.FPDailyPlansRow rowNew in rowsForDay)
			{
				result.Append(this.FPDailyPlans_DayGetChanges_ChangeText(null,
					rowNew)
				);
			}

			// With no change text the result is empty, with no date line; otherwise it is the day
			// as yyyy-MM-dd, a line break and the joined texts.
			if (0 == result.Length)
				return "";

			return BxCoreUtility.DateToString(day, "yyyy-MM-dd") + Environment.NewLine + result.ToString();
		}

		/// <summary>
		/// Returns, per current work center key, the current item codes from the first sequence
		/// where the ordering differs from the last stored version, in sequence order. Runs in its
		/// own read-only transaction; any error rolls back and is rethrown with the same message
		/// and the original as inner exception.
		/// </summary>
		public BxDictionary<string, List<string>> FPDailyPlans_DayGetOrderingSequenceChanges(BxPPSDataSet.FPDailyPlansDataTable table, DateTime day)
		{
			using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction())
			{
				try
				{
					BxDictionary<string, List<string>> result = new BxDictionary<string, List<string>>();
					// Per work center, a SortedList maps OrderingSequence to item code, so Values
					// lists items in sequence order and an index is a position; SortedList.Add
					// throws on a repeated key, so two rows of one work center with the same
					// sequence make the method fail.
					BxDictionary<string, SortedList<int, string>> lastVersionSequence = new BxDictionary<string, SortedList<int, string>>();
					BxDictionary<string, SortedList<int, string>> currentSequence = new BxDictionary<string, SortedList<int, string>>();

					// Union of item codes from both versions, used as a set; the bool value
					// carries nothing.
					BxDictionary<string, bool> itemCodesOfBothVersions = new BxDictionary<string, bool>();
					List<BxPPSDataSet.FPDailyPlansRow> rowsForDay = new List<BxPPSDataSet.FPDailyPlansRow>();
					foreach (BxPPSDataSet.FPDailyPlansRow row in table)
						if (row.Day == day)
							rowsForDay.Add(row);

					int versionNumber = this.DailyPlans_GetLastVersionNumberByDay(tx, day);
					BxPPSDataSet.FPDailyPlansDataTable lastVersionDayRows = this.DailyPlans_GetDayByVersion(tx, day, versionNumber);

					foreach (BxPPSDataSet.FPDailyPlansRow row in lastVersionDayRows)
					{
						SortedList<int, string> awSeq;
						if (!lastVersionSequence.TryGetValue(row.AssemblyWorkCenter, out awSeq))
						{
							lastVersionSequence.Add(row.AssemblyWorkCenter, awSeq = new SortedList<int, string>());
						}
						awSeq.Add(row.OrderingSequence, row.ItemCode);
						itemCodesOfBothVersions[row.ItemCode] = true;
					}

					foreach (BxPPSDataSet.FPDailyPlansRow row in rowsForDay)
					{
						SortedList<int, string> awSeq;
						if (!currentSequence.TryGetValue(row.AssemblyWorkCenter, out awSeq))
						{
							currentSequence.Add(row.AssemblyWorkCenter, awSeq = new SortedList<int, string>());
						}
						awSeq.Add(row.OrderingSequence, row.ItemCode);
						itemCodesOfBothVersions[row.ItemCode] = true;

					}


					// Only work centers present in both versions, matched case-insensitively, are
					// compared; a work center found in just one version adds nothing to the
					// result.
					foreach (KeyValuePair<string, SortedList<int, string>> awPairLastVersion in lastVersionSequence)
					{
						foreach (KeyValuePair<string, SortedList<int, string>> awPairCurrent in currentSequence)
						{
							if (BxCoreUtility.StringCompareCaseInsensitive(awPairLastVersion.Key, awPairCurrent.Key) == 0)
							{
								// Starts as the library's empty int marker, so the first item
								// whose position differs always sets it; if none differs it stays
								// empty and the work center is not reported.
								int newSequenceStart = BxCoreUtility.NULL_Int;
								foreach (string itemCode in itemCodesOfBothVersions.Keys)
								{
									// Items are found by exact string match; a missing item gets
									// int.MaxValue, so an item present in only one version counts
									// as moved, while one absent from both is skipped. Example:
									// index 2 before and absent now gives 2 against MaxValue, so
									// the start is the stored sequence at index 2.
									int lastVersionIdx = awPairLastVersion.Value.Values.IndexOf(itemCode);
									int currentIdx = awPairCurrent.Value.Values.IndexOf(itemCode);

									if (lastVersionIdx < 0) lastVersionIdx = int.MaxValue;
									if (currentIdx < 0) currentIdx = int.MaxValue;

									if (lastVersionIdx != currentIdx)
									{
										// The smallest start over all items whose position differs
										// sets where renumbering begins. Each item's start is the smaller
										// of its two ordering sequences. Example: the item sits at
										// index 1 (seq 20) before and index 0 (seq 10) now, so the
										// start is 10 and every current item with seq >= 10 is
										// reported.
										int candidateStart;
										if (lastVersionIdx > currentIdx)
											candidateStart = awPairCurrent.Value.Keys[currentIdx];
										else
											candidateStart = awPairLastVersion.Value.Keys[lastVersionIdx];

										if (BxCoreUtility.IsEmpty(newSequenceStart) || candidateStart < newSequenceStart)
											newSequenceStart = candidateStart;
									}
								}

								if (!BxCoreUtility.IsEmpty(newSequenceStart))
								{
									// Iterating the SortedList yields ascending sequences, so the
									// listed codes keep the current order.
									foreach (KeyValuePair<int, string> itemPair in awPairCurrent.Value)
									{
										if (itemPair.Key >= newSequenceStart)
										{
											List<string> itemCodes;
											if (!result.TryGetValue(awPairCurrent.Key, out itemCodes))
											{
												result.Add(awPairCurrent.Key, itemCodes = new List<string>());
											}
											itemCodes.Add(itemPair.Value);
										}
									}
								}
							}
						}
					}




					// The method only queries, so the commit ends the transaction without writes.
					tx.Commit();
					return result;
				}
				catch (Exception ex)
				{
					tx.Rollback();
					throw new Exception(ex.Message, ex);
				}
			}
		}

		/// <summary>
		/// Stores the day's current rows as a new version when they differ from the latest stored
		/// version in any main or custom field, and does nothing otherwise. The same row objects
		/// are inserted twice: first as version 0 under their current codes, then with fresh codes
		/// from the sequence service as version last+1 with the change-log code and timestamp. Row
		/// codes and keys of customFieldsForCodes change in place, so the caller's table and
		/// collection end up holding the versioned codes.
		/// </summary>
		void FPDailyPlans_SaveDay(BxIADONETTransaction tx,
			BxPPSDataSet.FPDailyPlansDataTable table,
			BxUserTableCustomRowCollection customFieldsForCodes,
			DateTime day,
			DateTime now,
			string changeLogCode)
		{
			List<BxPPSDataSet.FPDailyPlansRow> rowsForDay = new List<BxPPSDataSet.FPDailyPlansRow>();
			foreach (BxPPSDataSet.FPDailyPlansRow row in table)
				if (row.Day == day)
					rowsForDay.Add(row);

			BxISequenceService sequenceService = this.GetSequenceService();
			
			//validate table:
			int lastVersion = this.DailyPlans_GetLastVersionNumberByDay(tx, day);
			BxPPSDataSet.FPDailyPlansDataTable lastVersionDayRows = this.DailyPlans_GetDayByVersion(tx, day, lastVersion);
			List<string> lastVersionCodes = new List<string>();
			foreach (BxPPSDataSet.FPDailyPlansRow row in lastVersionDayRows)
				lastVersionCodes.Add(row.Code);

			List<string> columns = new List<string>();
			// Custom column names come from the first entry only, so every entry is expected to
			// carry the same keys; with no entries the column list is empty.
			if (customFieldsForCodes.Values.Count > 0)
			{
				foreach (BxUserTableCustomRow outR in customFieldsForCodes.Values)
				{
					foreach (string key in outR.FieldsValues.Keys)
						columns.Add(key);
					break;
				}
			}

			BxUserTableCustomRowCollection lastVersionCustomFields = tx.QueryUserTableCustomFieldsForCodes(BxPPSDataSet.Me.FPDailyPlans, lastVersionCodes, columns);

			// This first check includes custom fields; the second, on main fields only, decides
			// whether Modified is set on every row written.
			if (!this.FPDailyPlans_CheckDayChanged(rowsForDay, lastVersionDayRows, customFieldsForCodes, lastVersionCustomFields, false))
			{
				/*
				 SE FOR IGUAL A ULTIMA SALVA, NÃO DEVE SALVAR UMA NOVA VERSÃO NO BD.
				*/
				return;
			}

			bool majorChangesValue = this.FPDailyPlans_CheckDayChanged(rowsForDay, lastVersionDayRows, customFieldsForCodes, lastVersionCustomFields, true);
			// With no stored version lastVersion is 0, so the first saved version is 1.
			int version = lastVersion + 1;

			// Version 0 holds the day's working copy; its stored rows are deleted before the
			// current rows are inserted as version 0, so earlier working rows are replaced, not
			// accumulated.
			BxPPSDataSet.FPDailyPlansDataTable rows2Delete = this.DailyPlans_GetDayByVersion(tx, day, 0);
			tx.DeleteUserTable(rows2Delete);

			foreach (BxPPSDataSet.FPDailyPlansRow row in rowsForDay)
			{
				row.Version = 0;
				// Rows keep their existing Modified value when only custom fields changed.
				if (majorChangesValue)
					row.Modified = true;

				// The version-0 copy gets an empty date, a default time and no change-log code;
				// only the versioned copy receives them.
				row.ModifyDate = BxCoreUtility.NULL_Date;
				row.ModifyTime = new BxTime(); //2016-03-09: sempre 00:00!!!
				row.ChangeLogCode = null;

				// The state is set again before each insert because the same row objects are
				// inserted twice.
				BxCoreUtility.SetRowStateAddedOrModified(row, true);
			}

			tx.InsertDataRows(rowsForDay.ToArray());
			tx.UpdateUserTableCustomFields(table, customFieldsForCodes);

			foreach (BxPPSDataSet.FPDailyPlansRow row in rowsForDay)
			{
				// A new number per row keeps the versioned row's code different from the version-0
				// row just inserted under the old code.
				string newCode = sequenceService.GetNextNumber().ToString();

				//fix FK:
				BxUserTableCustomRow customRowValues = null;
				// The custom entry is re-keyed to the new code before the second
				// UpdateUserTableCustomFields call, so the versioned row receives the same custom
				// values.
				if (customFieldsForCodes.TryGetValue(row.Code, out customRowValues))
				{
					customFieldsForCodes.Remove(row.Code);
					customRowValues.Code = newCode;
					customFieldsForCodes.Add(newCode, customRowValues);
				}

				row.Code = row.Name = newCode;

				//novo valor
				row.Version = version;

				row.ModifyDate = now.Date;
				// Only hour and minute are kept; seconds are dropped.
				row.ModifyTime = new BxTime(now.Hour, now.Minute);

				row.ChangeLogCode = changeLogCode;

				BxCoreUtility.SetRowStateAddedOrModified(row, true);
			}

			tx.InsertDataRows(rowsForDay.ToArray());
			tx.UpdateUserTableCustomFields(table, customFieldsForCodes);
		}

		/// <summary>
		/// Returns true when both rows agree on item code and work center (case-insensitive),
		/// ordering sequence, setup time, production-unit quantity and team; the inventory-unit
		/// quantity is not compared. When majorChangesOnly is false and both custom rows are given,
		/// each custom key of the current row is compared first as text. Keys present only in the
		/// stored row are not checked, and a null custom row on either side skips that check.
		/// </summary>
		bool FPDailyPlansRow_Equals(BxPPSDataSet.FPDailyPlansRow a, BxPPSDataSet.FPDailyPlansRow b,
			BxUserTableCustomRow lastVersionFields,
			BxUserTableCustomRow currentFields,
			bool majorChangesOnly)
		{

			if (!majorChangesOnly)
			{
				if (lastVersionFields != null && currentFields != null)
				{
					foreach (string key in currentFields.FieldsValues.Keys)
					{
						object lastValue = null; object currentValue = null;
						lastVersionFields.FieldsValues.TryGetValue(key, out lastValue);
						currentFields.FieldsValues.TryGetValue(key, out currentValue);

						// Null values become an empty string, so null equals empty text, while a
						// stored 1.5 against a null current value gives "1.5" versus "" and
						// returns false.
						if (lastValue is decimal) lastValue = BxCoreUtility.DecimalToDouble((decimal)lastValue); //precisão dos ndiceis do XML-Serialization
						if (currentValue is decimal) currentValue = BxCoreUtility.DecimalToDouble((decimal)currentValue);

						if (null == lastValue) lastValue = String.Empty;
						if (null == currentValue) currentValue = String.Empty;

						if (BxCoreUtility.StringCompareCaseInsensitive(lastValue.ToString(), currentValue.ToString(), true) != 0)
						{
							return false;
						}
					}
				}
			}

			return BxCoreUtility.StringCompareCaseInsensitive(a.ItemCode, b.ItemCode) == 0
				&& a.OrderingSequence == b.OrderingSequence
				&& a.SetupTime == b.SetupTime
				&& a.QuantityInProdUoM == b.QuantityInProdUoM
				&& BxCoreUtility.StringCompareCaseInsensitive(a.AssemblyWorkCenter, b.AssemblyWorkCenter) == 0
				&& a.TeamIdentifier == b.TeamIdentifier
				;
		}

		/// <summary>
		/// Reports true when the counts differ or when some current row has no equal stored row.
		/// Pairing is not one-to-one: several current rows may match the same stored row. Custom
		/// fields are looked up by each row's own code, and a missing entry yields null, which
		/// skips the custom comparison. Example: two empty lists give false; three current rows
		/// against two stored rows give true without comparing.
		/// </summary>
		bool FPDailyPlans_CheckDayChanged(
				List<BxPPSDataSet.FPDailyPlansRow> rowsForDay,
				BxPPSDataSet.FPDailyPlansDataTable lastVersionDayRows,
				BxUserTableCustomRowCollection customFieldsForCodes,
				BxUserTableCustomRowCollection lastVersionCustomFields,
				bool majorChangesOnly)
		{
			if (rowsForDay.Count != lastVersionDayRows.Count)
				return true;

			foreach (BxPPSDataSet.FPDailyPlansRow row in rowsForDay)
			{
				bool rowFound = false;

				foreach (BxPPSDataSet.FPDailyPlansRow oldRow in lastVersionDayRows)
				{
					BxUserTableCustomRow rowFields = null;
					BxUserTableCustomRow oldRowFields = null;
					customFieldsForCodes.TryGetValue(row.Code, out rowFields);
					lastVersionCustomFields.TryGetValue(oldRow.Code, out oldRowFields);

					if (this.FPDailyPlansRow_Equals(oldRow, row, oldRowFields, rowFields, majorChangesOnly))
					{
						rowFound = true;
						break;
					}
				}

				if (!rowFound)
					return true;
			}

			return false;
		}




		/// <summary>
		/// Reads all rows of the day, version 0 included, sorted by Version descending, and returns
		/// the first row's version, or 0 when the day has no rows.
		/// </summary>
		public int DailyPlans_GetLastVersionNumberByDay(BxIADONETTransaction tx, DateTime planDay)
		{
			string clause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.FPDailyPlans.DayColumn, planDay);

			BxPPSDataSet.FPDailyPlansDataTable table = tx.QueryDataTable<BxPPSDataSet.FPDailyPlansDataTable>(clause,
				BxCoreUtility.DBColumnName(BxPPSDataSet.Me.FPDailyPlans.VersionColumn) + " DESC ");

			if (0 == table.Count)
				return 0;

			return table[0].Version;
		}

		/// <summary>
		/// Same lookup limited to rows flagged Released; 0 when no released row exists.
		/// </summary>
		public int DailyPlans_GetLastReleasedVersionNumberByDay(BxIADONETTransaction tx, DateTime planDay)
		{
			string clause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.FPDailyPlans.DayColumn, planDay)
						 + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.FPDailyPlans.ReleasedColumn, true);

			BxPPSDataSet.FPDailyPlansDataTable table = tx.QueryDataTable<BxPPSDataSet.FPDailyPlansDataTable>(clause,
				BxCoreUtility.DBColumnName(BxPPSDataSet.Me.FPDailyPlans.VersionColumn) + " DESC ");

			if (0 == table.Count)
				return 0;

			return table[0].Version;
		}

		/// <summary>
		/// Version 0 returns the day's working copy, which FPDailyPlans_SaveDay deletes before
		/// rewriting it.
		/// </summary>
		public BxPPSDataSet.FPDailyPlansDataTable DailyPlans_GetDayByVersion(BxIADONETTransaction tx, DateTime planDay, int version)
		{
			string clause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.FPDailyPlans.VersionColumn, version);
			clause += " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.FPDailyPlans.DayColumn, planDay);

			BxPPSDataSet.FPDailyPlansDataTable table = tx.QueryDataTable<BxPPSDataSet.FPDailyPlansDataTable>(clause,
				BxCoreUtility.DBColumnName(BxPPSDataSet.Me.FPDailyPlans.VersionColumn) + " DESC ");

			return table;
		}

		/// <summary>
		/// Writes one row in its own transaction; on failure it rolls back and throws a new
		/// exception with the original as inner exception.
		/// </summary>
		public void DailyPlansRow_Update(BxPPSDataSet.FPDailyPlansRow row)
		{
			using (BxIADONETTransaction tx = this.StartADONETTransaction())
			{
				try
				{
					tx.UpdateDataRow(row);
					tx.Commit();
				}
				catch (Exception ex)
				{
					tx.Rollback();
					throw new Exception("Error ", ex);
				}
			}
		}

		// ProductionOrderChain
		public BxPPSDataSet.ProductionOrderChainLinesDataTable ProductionOrderChain_GetByMainProdItemCodeAndPlanDayAndConsignationSizeAndAssemblyWorkCenterAndShiftAndItemCode(
				string mainProdItemCode,
				DateTime planDay,
				decimal consignationSize,
				string assemblyWorkCenter,
				string shift,
				string itemCode)
		{
			// Returns the chain lines matching all six filters whose production orders have no PDC
			// booking, with lines whose order also appears in chains for another main item or
			// shift placed first. Within each group the code order of the first query is kept.
			using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction())
			{
				try
				{

					// The first query takes lines for the given main item and shift; its ordering
					// pads each code with zeros to eight characters, so "9" becomes "00000009" and
					// sorts before "00000010".
					string clause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrderChainLines.ChainToItemCodeColumn, mainProdItemCode)
						 + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrderChainLines.PlanDayColumn, planDay)
						 + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrderChainLines.ConsignationSizeColumn, consignationSize)
						 + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrderChainLines.AssemblyWorkCenterColumn, assemblyWorkCenter)
						 + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrderChainLines.ChainToShiftColumn, shift)
						 + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrderChainLines.ProductionOrderItemCodeColumn, itemCode)
					 ;

					// ordernar por numérico e não alfanumérico:
					BxPPSDataSet.ProductionOrderChainLinesDataTable table = tx.QueryDataTable<BxPPSDataSet.ProductionOrderChainLinesDataTable>(clause,
						" RIGHT(REPLICATE('0', " + 8 + ") + " + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrderChainLines.CodeColumn) + ", " + 8 + ") ");


					// Every distinct production order gets a false booking flag here, so the
					// lookup in the removal loop always finds its key.
					List<int> productionOrders = new List<int>();
					BxDictionary<int, bool> hasPDCBookingsByDocEntry = new BxDictionary<int, bool>();

					foreach (BxPPSDataSet.ProductionOrderChainLinesRow row in table)
					{
						if (!productionOrders.Contains(row.ProductionOrderDocEntry))
						{
							productionOrders.Add(row.ProductionOrderDocEntry);
							hasPDCBookingsByDocEntry[row.ProductionOrderDocEntry] = false;
						}
					}

					// With no production orders the booking query is skipped and an empty table is
					// used.
					BxPPSDataSet.PDCBookingDataTable pdcBookings = productionOrders.Count > 0 ?
						tx.QueryDataTable<BxPPSDataSet.PDCBookingDataTable>(BxCoreUtility.ClauseIN(BxPPSDataSet.Me.PDCBooking.ProductionOrderDocEntryColumn, productionOrders), null) :
						new BxPPSDataSet.PDCBookingDataTable();

					foreach (BxPPSDataSet.PDCBookingRow pdcBookingRow in pdcBookings)
					{
						hasPDCBookingsByDocEntry[pdcBookingRow.ProductionOrderDocEntry] = true;
					}



					// The second query keeps the same day, consignation size, work center and item
					// code, but takes lines chained to a different main item or a different shift.
					clause = " (" + BxCoreUtility.ClauseNE(BxPPSDataSet.Me.ProductionOrderChainLines.ChainToItemCodeColumn, mainProdItemCode)
						 + " OR " + BxCoreUtility.ClauseNE(BxPPSDataSet.Me.ProductionOrderChainLines.ChainToShiftColumn, shift)
						 + ")  AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrderChainLines.PlanDayColumn, planDay)
						 + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrderChainLines.ConsignationSizeColumn, consignationSize)
						 + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrderChainLines.AssemblyWorkCenterColumn, assemblyWorkCenter)
						 + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrderChainLines.ProductionOrderItemCodeColumn, itemCode)
					 ;

					// ordernar por numérico e não alfanumérico:
					BxPPSDataSet.ProductionOrderChainLinesDataTable result = tx.QueryDataTable<BxPPSDataSet.ProductionOrderChainLinesDataTable>(clause,
						" RIGHT(REPLICATE('0', " + 8 + ") + " + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrderChainLines.CodeColumn) + ", " + 8 + ") ");

					productionOrders = new List<int>();
					foreach (BxPPSDataSet.ProductionOrderChainLinesRow row in result)
					{
						if (!productionOrders.Contains(row.ProductionOrderDocEntry))
							productionOrders.Add(row.ProductionOrderDocEntry);
					}
					// Sorted so BinarySearch can test membership.
					productionOrders.Sort();


					BxPPSDataSet.ProductionOrderChainLinesDataTable tableToReturn = new BxPPSDataSet.ProductionOrderChainLinesDataTable();
					// This pass copies lines whose production order also occurs in the second
					// query; the next pass adds the rest, using FindByCode to skip lines already
					// copied.
					foreach (BxPPSDataSet.ProductionOrderChainLinesRow row in table)
					{
						if (productionOrders.BinarySearch(row.ProductionOrderDocEntry) >= 0)
							tableToReturn.ImportRow(row);
					}

					foreach (BxPPSDataSet.ProductionOrderChainLinesRow row in table)
					{
						if (null == tableToReturn.FindByCode(row.Code))
							tableToReturn.ImportRow(row);
					}

					// Walks backward so removing a row does not shift rows not yet visited.
					for (int idx = tableToReturn.Count - 1; idx >= 0; idx--)
					{
						BxPPSDataSet.ProductionOrderChainLinesRow row = tableToReturn[idx];
						if (hasPDCBookingsByDocEntry[row.ProductionOrderDocEntry])
							tableToReturn.RemoveProductionOrderChainLinesRow(row);
					}

					tx.Commit();
					return tableToReturn;
				}
				catch (Exception ex)
				{
					tx.Rollback();
					throw new Exception("Error ", ex);
				}
			}
		}

		/// <summary>
		/// Uses the caller's transaction without commit or rollback, and gives no ordering.
		/// </summary>
		public BxPPSDataSet.ProductionOrderChainLinesDataTable ProductionOrderChain_GetByProdOrderDocEntry_InTX(BxIDALTransaction tx,
			int docEntry)
		{
			string clause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrderChainLines.ProductionOrderDocEntryColumn, docEntry);

			return tx.QueryDataTable<BxPPSDataSet.ProductionOrderChainLinesDataTable>(clause, null);
		}

		/// <summary>
		/// Returns every chain line of the plan day from a read-only transaction; errors roll back
		/// and are rethrown wrapped.
		/// </summary>
		public BxPPSDataSet.ProductionOrderChainLinesDataTable ProductionOrderChain_GetByPlanDay(DateTime planDay)
		{
			using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction())
			{
				try
				{
					string clause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrderChainLines.PlanDayColumn, planDay);

					BxPPSDataSet.ProductionOrderChainLinesDataTable tableToReturn = tx.QueryDataTable<BxPPSDataSet.ProductionOrderChainLinesDataTable>(clause, null);

					tx.Commit();
					return tableToReturn;
				}
				catch (Exception ex)
				{
					tx.Rollback();
					throw new Exception("Error ", ex);
				}
			}
		}
		#endregion
	}
}
