/*
 * Validates and imports manufacturing operations from a delimited CSV file, and checks the row
 * types of a bill of materials or production order matrix. ManOpImporter parses the file, then
 * hands each parsed operation to ManOperationAddSingleManOpFromCSV. That method validates the
 * operation and builds its row through ManOperationAddSingleManOpFromCSV_Pr, SetDefaultValues and
 * GetDefaultWarehouse inside one transaction per operation. Outcomes go into the success,
 * content-error and format-error lists carried by the shared ImporterParameters.
 * ValidateBoMRowTypes is separate: it walks the cached matrix lines and records or returns rule
 * violations per row type.
 */
using System;
using System.Collections.Generic;
using System.Data.OleDb;
using BxDALforADONET;
using BxDALInterfaces;
using BxLibCore;
using SAPbobsCOM;
using BxPPS_DAL;
using TorveRex;
using BxPPSDALModules;
using BxPPSDataSets;
using BxPPSLocalization;

namespace TorveRex
{
	public partial class BxPPSBLLModule : BxBLLModule
	{
		/// <summary>
		/// Checks each cached matrix line against rules for its row type. When isStopAtFirstError
		/// is set, it returns the first message. Otherwise it adds a 'C' entry to errorList for
		/// every violation and returns the last message written, or "" when no rule failed. Most
		/// rules compare the line's Row number with other lines' Row numbers, so neighbouring rows
		/// are found by Row value rather than by list position.
		/// </summary>
		protected virtual string ValidateBoMRowTypes(
			BxISBODITransaction tx,
			List<BxPPSDataSet.BoMOrProdOrderMatrixLineCache> matrixCached,
			BxPPSDataSet.ItemsDataTable items,
			decimal mainQuantity,
			BxDictionary<string, BxPPSDataSet.BoMOrProdOrderOperationRow> boMOrProdOrderOperDict,
			bool isStopAtFirstError,
			string prodNo,
			List<ImportResultItem> errorList
			)
		{
			// These constants fix the switches below: resource-first is on, and backflush in the
			// consuming phase is allowed.
			const bool isTryResourceFirst = true;
			const bool isBackflushNotAllowedInConsumingPhase = false;
			const bool allowMultipleUnfinishProductRows = true;

			bool isResourceFirst = isTryResourceFirst;
			bool allowBackflushInConsumingPhase = !isBackflushNotAllowedInConsumingPhase;
			// Read from the PROSFOS configuration value, defaulting to true. When false, an
			// outsourced operation with no unfinished product after it is reported (see the check
			// further down).
			bool canHaveAnyUnfinishedProducts = GetBXConfigValueBool(tx.DBConnectionParams, "PROSFOS", true);
			// Starts true and is cleared after the first operation line is processed, whether or
			// not its operation was found. So the single-unfinished-product check for outsourced
			// operations applies only from the second operation line onward, in list order.
			bool allowMutipleUnfinishedProducts = allowMultipleUnfinishProductRows;

			// Holds the most recent error message; it is the method's return value when errors are
			// only collected.
			string errStr = "";
			List<string> processedRowItemCodeList = new List<string>();
			foreach (BxPPSDataSet.BoMOrProdOrderMatrixLineCache lineCache in matrixCached) {
				BxPPSDataSet.ItemsRow itemRow = items.FindByItemCode(lineCache.ItemCode);

				// Check that the milestone type is correct:
				// - Batch or serialized items cannot have milestone types other than none
				if (!isResourceFirst && lineCache.MilestoneType != 0) {
					if (itemRow.ManageBatchNumbersSBO) {
						errStr = L.TheItemIsBatchNumberedSoItsMilestoneTypeCanOnlyBeNoneFormat(lineCache.Row, lineCache.ItemCode);
						if (isStopAtFirstError) {
							return errStr;
						}
						ImporterUtility.AddResultToList(errorList, 'C', lineCache.Row, prodNo, errStr);
					}
					if (itemRow.ManageSerialNumbersSBO) {
						errStr = L.TheItemIsSerialNumberedSoItsMilestoneTypeCanOnlyBeNoneFormat(lineCache.Row, lineCache.ItemCode);
						if (isStopAtFirstError) {
							return errStr;
						}
						ImporterUtility.AddResultToList(errorList, 'C', lineCache.Row, prodNo, errStr);
					}
				}
				// Check that By Product rows have negative quantities
				if (lineCache.RowType == BxPPSDataSet.VVBOMRowTypeEnum.ByProduct) {
					// Zero counts as invalid here; by-product quantities must be strictly
					// negative.
					if (lineCache.BaseQuantity >= 0) {
						errStr = L.QuantityMustBeNegativeForTheByProductFormat(lineCache.Row, lineCache.ItemCode);
						if (isStopAtFirstError) {
							return errStr;//'Quantity must be negative for By Product'
						}
						ImporterUtility.AddResultToList(errorList, 'C', lineCache.Row, prodNo, errStr);
					}
					if (lineCache.MilestoneType == BxPPSDataSet.VVMilestoneTypeEnum.Milestone) {
						errStr = L.MilestoneTypeCannotBeMilestoneForTheByProductFormat(lineCache.Row, lineCache.ItemCode);
						if (isStopAtFirstError) {
							return errStr;//'Milestone type cannot be Milestone for the By product'
						}
						ImporterUtility.AddResultToList(errorList, 'C', lineCache.Row, prodNo, errStr);
					}
				}
				else if (lineCache.RowType == BxPPSDataSet.VVBOMRowTypeEnum.UnfinishedProduct) {//' Check unfinished product rows
					// Unfinished products must have negative quantity equal to main quantity
					if (lineCache.BaseQuantity >= 0) {
						errStr = L.QuantityMustBeNegativeForTheUnfinishedProductFormat(lineCache.Row, lineCache.ItemCode);
						if (isStopAtFirstError) {
							return errStr;//'Quantity must be negative for Unfinished Product'
						}
						ImporterUtility.AddResultToList(errorList, 'C', lineCache.Row, prodNo, errStr);
					}
					// The unfinished product must carry exactly the negated main quantity. For
					// example, a main quantity of 5 requires a BaseQuantity of -5; -4 or 5 are
					// reported.
					if (lineCache.BaseQuantity != -mainQuantity) {
						errStr = L.QuantityMustMatchMainQuantityForTheUnfinishedProductFormat(lineCache.Row, lineCache.ItemCode);
						if (isStopAtFirstError) {
							return errStr;//'Quantity must match quantity in main row of for Unfinished Product'
						}
						ImporterUtility.AddResultToList(errorList, 'C', lineCache.Row, prodNo, errStr);
					}
					if (lineCache.MilestoneType == BxPPSDataSet.VVMilestoneTypeEnum.Milestone) {
						errStr = L.MilestoneTypeCannotBeMilestoneForTheUnfinishedProductFormat(lineCache.Row, lineCache.ItemCode);
						if (isStopAtFirstError) {
							return errStr;//'Milestone type cannot be Milestone for the Unfinished product'
						}
						ImporterUtility.AddResultToList(errorList, 'C', lineCache.Row, prodNo, errStr);
					}
					// Check that the row is situated between two operations
					bool foundOperBefore = false;
					bool foundOperAfter = false;
					// Scans all lines for an operation with a smaller Row and one with a larger
					// Row. Both must exist, so an unfinished product at the very start or end of
					// the operation sequence fails.
					foreach (BxPPSDataSet.BoMOrProdOrderMatrixLineCache innerLine in matrixCached) {
						if (innerLine.RowType == BxPPSDataSet.VVBOMRowTypeEnum.Operation) {
							if (innerLine.Row < lineCache.Row) {
								foundOperBefore = true;
							}
							if (innerLine.Row > lineCache.Row) {
								foundOperAfter = true;
							}
						}
					}
					if (!(foundOperBefore && foundOperAfter)) {
						errStr = L.UnfinishedProductMustBeSituatedBetweenTwoOperationLinesFormat(lineCache.Row, lineCache.ItemCode);
						if (isStopAtFirstError) {
							return errStr;//'Unfinished product must be situated between two operations'
						}
						ImporterUtility.AddResultToList(errorList, 'C', lineCache.Row, prodNo, errStr);
					}
					// Check that the row is followed by exactly one Unfinished material
					int MinRow = -1;
					// Finds the nearest following operation Row; -1 means no operation comes after
					// this line.
					foreach (BxPPSDataSet.BoMOrProdOrderMatrixLineCache innerLine in matrixCached) {
						if (innerLine.RowType == BxPPSDataSet.VVBOMRowTypeEnum.Operation && innerLine.Row > lineCache.Row) {
							if (innerLine.Row < MinRow || MinRow == -1) {
								MinRow = innerLine.Row;
							}
						}
					}
					int unfinishedSubCount = 0;
					// Counts unfinished material lines after this product and before that next
					// operation, or up to the end when MinRow is -1. Example: product at row 4,
					// operations at 2 and 7, and unfinished materials at 5 and 6 give a count of
					// 2, which is reported.
					foreach (BxPPSDataSet.BoMOrProdOrderMatrixLineCache innerLine in matrixCached) {
						if (innerLine.RowType == BxPPSDataSet.VVBOMRowTypeEnum.UnfinishedMaterial && innerLine.Row > lineCache.Row && (MinRow == -1 || innerLine.Row < MinRow)) {
							unfinishedSubCount++;
						}
					}
					if (unfinishedSubCount != 1) {
						errStr = L.UnfinishedProductMustBeFollowedByExactlyOneUnfinishedMaterialFormat(lineCache.Row, lineCache.ItemCode);
						if (isStopAtFirstError) {
							return errStr;//'Unfinished product must be followed by exactly one unfinished material'
						}
						ImporterUtility.AddResultToList(errorList, 'C', lineCache.Row, prodNo, errStr);
					}

				}// end checking unfinished product rows
				else if (lineCache.RowType == BxPPSDataSet.VVBOMRowTypeEnum.UnfinishedMaterial) {//' Check unfinished material rows
					int unfinishProductCount = 0;
					BxDictionary<int, decimal> unfinishedProdRows = new BxDictionary<int, decimal>();
					// Check that the row is preceded by exactly one unfinished product row
					int maxOperRow = 0;
					foreach (BxPPSDataSet.BoMOrProdOrderMatrixLineCache innerLine in matrixCached) {
						if (innerLine.RowType == BxPPSDataSet.VVBOMRowTypeEnum.Operation && innerLine.Row < lineCache.Row && innerLine.Row > maxOperRow) {
							maxOperRow = innerLine.Row;
						}
					}
					// Only unfinished products between that operation and this material count.
					// They are also collected with their quantities for the comparison below.
					foreach (BxPPSDataSet.BoMOrProdOrderMatrixLineCache innerLine in matrixCached) {
						if (innerLine.RowType == BxPPSDataSet.VVBOMRowTypeEnum.UnfinishedProduct && innerLine.Row < lineCache.Row && innerLine.Row > maxOperRow) {
							unfinishProductCount++;
							unfinishedProdRows.Add(innerLine.Row, innerLine.BaseQuantity);
						}
					}
					if (unfinishProductCount != 1) {
						errStr = L.RowUnfinishedMaterialMustBePrecededByExactlyOneCorrespondingUnfinishedProductFormat(lineCache.Row, lineCache.ItemCode);
						if (isStopAtFirstError) {
							return errStr;//'Unfinished material row must be preceded by exactly one corresponding unfinished product'
						}
						ImporterUtility.AddResultToList(errorList, 'C', lineCache.Row, prodNo, errStr);
					} else {
						// Reached only when exactly one product was found, so this loop runs once.
						// It compares absolute values, so a product at -5 matches a material at 5.
						foreach (int unfinishProdRow in unfinishedProdRows.Keys) {
							if (Math.Abs(unfinishedProdRows[unfinishProdRow]) != Math.Abs(lineCache.BaseQuantity)) {
								errStr = L.RowUnfinishedMaterialMustHaveSameQuantityAsCorrespondingUnfinishedProductFormat(lineCache.Row, lineCache.ItemCode);
								if (isStopAtFirstError) {
									return errStr;//'Unfinished material row must have same quantity as corresponding unfinished product'
								}
								ImporterUtility.AddResultToList(errorList, 'C', lineCache.Row, prodNo, errStr);
							}
						}
					}
				}// end checking unfinished material rows
				else if (lineCache.RowType == BxPPSDataSet.VVBOMRowTypeEnum.TextComment) {//' Check cost rows
					// Lines of type TextComment must have milestone type none and must use
					// backflush issue.
					if (lineCache.MilestoneType != 0) {
						errStr = L.RowCostCannotHaveMilestoneTypeFormat(lineCache.Row);
						if (isStopAtFirstError) {
							return errStr;//'Cost row cannot have milestone type',
						}
						ImporterUtility.AddResultToList(errorList, 'C', lineCache.Row, prodNo, errStr);
					}
					if (lineCache.IssueMethod != BxPPSDataSet.VVIssueMethodEnum.BackFlush) {
						errStr = L.RowCostIssueMethodMustBeBackflushFormat(lineCache.Row);
						if (isStopAtFirstError) {
							return errStr;//'Cost row issue method must be BackFlush !',
						}
						ImporterUtility.AddResultToList(errorList, 'C', lineCache.Row, prodNo, errStr);
					}
				} else if (lineCache.RowType == BxPPSDataSet.VVBOMRowTypeEnum.Operation) {
					//' Check operation rows
					if (!boMOrProdOrderOperDict.ContainsKey(lineCache.ObjEntry)) {
						//'Cannot find BoM operation for line'
						errStr = L.CannotFindBoMOperationForLineFormat(lineCache.Row);
						if (isStopAtFirstError) {
							return errStr;
						}
						ImporterUtility.AddResultToList(errorList, 'C', lineCache.Row, prodNo, errStr);
						allowMutipleUnfinishedProducts = false;
						continue;
					}
					BxPPSDataSet.BoMOrProdOrderOperationRow boMOrProdOrderOperRow = boMOrProdOrderOperDict[lineCache.ObjEntry];
					if (boMOrProdOrderOperRow.IsOutsourced && lineCache.MilestoneType == BxPPSDataSet.VVMilestoneTypeEnum.None) {
						errStr = L.RowOperationShouldBeMilestonedItsOutsourcedFormat(lineCache.Row);
						if (isStopAtFirstError) {
							return errStr;//'Row Operation should be Milestoned, it's Outsourced.'
						}
						ImporterUtility.AddResultToList(errorList, 'C', lineCache.Row, prodNo, errStr);
					}
					//'Check outsourced operation rows
					if (boMOrProdOrderOperRow.IsOutsourced) {
						// Looks only at outsourced operations whose in-house quantity is below the
						// operation quantity. It takes the previous operation's Row, then inspects
						// the consuming lines (standard material, unfinished material, resource)
						// between that operation and this one.
						if (boMOrProdOrderOperRow.InHouseQuantity < boMOrProdOrderOperRow.OperationQuantity) {
							int prevOperRow = 0;
							//'Find previous operation row
							foreach (BxPPSDataSet.BoMOrProdOrderMatrixLineCache innerLine in matrixCached) {
								if (innerLine.RowType == BxPPSDataSet.VVBOMRowTypeEnum.Operation && innerLine.Row < lineCache.Row && innerLine.Row > prevOperRow) {
									prevOperRow = innerLine.Row;
								}
							}
							foreach (BxPPSDataSet.BoMOrProdOrderMatrixLineCache innerLine in matrixCached) {
								if ((innerLine.RowType == BxPPSDataSet.VVBOMRowTypeEnum.StandardMaterial || innerLine.RowType == BxPPSDataSet.VVBOMRowTypeEnum.UnfinishedMaterial || innerLine.RowType == BxPPSDataSet.VVBOMRowTypeEnum.Resource) //' any row that consumes
							&& innerLine.Row < lineCache.Row && innerLine.Row > prevOperRow) {
									// Reports a backflush consuming line only when backflush is
									// disallowed in the consuming phase. The constants at the top
									// currently allow it.
									if (!allowBackflushInConsumingPhase && innerLine.IssueMethod == BxPPSDataSet.VVIssueMethodEnum.BackFlush) {
										errStr = L.OutsourcedOperationCannotBePrecededByABackflushMaterialFormat(lineCache.Row, innerLine.Row);
										if (isStopAtFirstError) {
											return errStr;//'Outsourced operation cannot be preceded by a backflush material',
										}
										ImporterUtility.AddResultToList(errorList, 'C', lineCache.Row, prodNo, errStr);
									}
								}
							}
						}// End Check backflush before in-house
							//'Check oone unfinished product after Outsourced rows
						if (!allowMutipleUnfinishedProducts) {
							int rowAfterOutsRow = 0;
							// Counts unfinished product lines after this operation in list order.
							// It stops at the first later operation or consuming line, so only
							// products directly following the outsourced operation count.
							foreach (BxPPSDataSet.BoMOrProdOrderMatrixLineCache innerLine in matrixCached) {
								if (innerLine.Row > lineCache.Row) {
									if (innerLine.RowType == BxPPSDataSet.VVBOMRowTypeEnum.Operation
										|| innerLine.RowType == BxPPSDataSet.VVBOMRowTypeEnum.StandardMaterial
										|| innerLine.RowType == BxPPSDataSet.VVBOMRowTypeEnum.Resource
										|| innerLine.RowType == BxPPSDataSet.VVBOMRowTypeEnum.UnfinishedMaterial) {
										break;
									}
									if (innerLine.RowType == BxPPSDataSet.VVBOMRowTypeEnum.UnfinishedProduct) {
										rowAfterOutsRow++;
									}
								}
							}
							// Having no unfinished product after the operation is an error only
							// when PROSFOS disables unfinished products. Having more than one is
							// always an error here.
							if (rowAfterOutsRow == 0 && !canHaveAnyUnfinishedProducts) {
								errStr = L.RowMustBeFollowedByUnfinishedProductBecauseOutsourcedFormat(lineCache.Row);
								if (isStopAtFirstError) {
									return errStr;//'Row must be followed by Unfinished Product row because it's outsourced.',
								}
								ImporterUtility.AddResultToList(errorList, 'C', lineCache.Row, prodNo, errStr);
							}
							if (rowAfterOutsRow > 1) {
								errStr = L.RowCannotBeFollowedByMoreThanOneUnfinishedProductFormat(lineCache.Row);
								if (isStopAtFirstError) {
									return errStr;//'Row cannot be followed by more than one Unfinished Product row.',
								}
								ImporterUtility.AddResultToList(errorList, 'C', lineCache.Row, prodNo, errStr);
							}
						}// End Check only one unfinished product after Outsourced rows
					}// End Check outsourced operation rows
					allowMutipleUnfinishedProducts = false;
				}// End check operation rows

				// Check resource rows
				if (lineCache.RowType == BxPPSDataSet.VVBOMRowTypeEnum.Resource && lineCache.IssueMethod == BxPPSDataSet.VVIssueMethodEnum.BackFlush) {
					//'Row issue type must be manual for Supplier',
					errStr = L.RowIssueTypeMustBeManualForSupplierFormat(lineCache.Row);
					if (isStopAtFirstError) {
						return errStr;
					}
					ImporterUtility.AddResultToList(errorList, 'C', lineCache.Row, prodNo, errStr);
				}
				//'Check item row with backflush type cannot have Milestone type and IsResource
				if (lineCache.RowType == BxPPSDataSet.VVBOMRowTypeEnum.StandardMaterial && lineCache.IssueMethod == BxPPSDataSet.VVIssueMethodEnum.BackFlush && lineCache.MilestoneType != BxPPSDataSet.VVMilestoneTypeEnum.None) {
					errStr = L.RowMiletoneTypeMustbeNoneItsIssueTypeIsBackflushFormat(lineCache.Row);
					if (isStopAtFirstError) {
						return errStr;//'Row miletone type must be None it's issue type is BackFlush'
					}
					ImporterUtility.AddResultToList(errorList, 'C', lineCache.Row, prodNo, errStr);
				}
			}

			return errStr;
		}

		/// <summary>
		/// Parses the CSV file first; format problems go into formatErrorList during parsing. Each
		/// parsed operation is then imported independently, and any exception for one line is
		/// caught and recorded so the rest still run. The status display gets a start call sized to
		/// the line count plus one, one status call per line, and a stop call in finally even if
		/// the loop throws.
		/// </summary>
		public void ManOpImporter(ImporterParameters manOpImportParams)
		{
			List<CSVManOperation> csvManOpList = new List<CSVManOperation>();
			CSVManOpParser csvManOpParser = new CSVManOpParser();
			BxCoreUtility.LogWarning("*** Processing CSV for Manufacturing operations begins " + manOpImportParams.fileName + " delimiter: '" + manOpImportParams.delimiter + "' comment: '" + manOpImportParams.commentToken + "'");

			csvManOpList = csvManOpParser.ProcessManOpCSVFile(manOpImportParams.formatErrorList, manOpImportParams.fileName, manOpImportParams.delimiter, new string[] { manOpImportParams.commentToken }, manOpImportParams.statusDisplay);

			try {
				BxCoreUtility.LogWarning("*** Adding Manufacturing Operation (" + BxCoreUtility.LongToString(csvManOpList.Count) + ") begins");
				manOpImportParams.statusDisplay(BxPPSStatusDisplayMessageType.Start, L.ImporterStartPhase2Format(L.ManufacturingOperation), csvManOpList.Count + 1);
				int currentlyProcessed = 1;
				foreach (CSVManOperation manOp in csvManOpList) {
					try {
						manOpImportParams.statusDisplay(BxPPSStatusDisplayMessageType.Status, L.ImporterPhase2StatusUpdateFormat(L.ManufacturingOperation, currentlyProcessed++, csvManOpList.Count), 1);
						// On success, earlier success entries with the same operation code have
						// their message replaced to say the operation was overridden by this CSV
						// line. Only then is the new 'O' entry added, so a repeated code leaves
						// the earlier entries marked and the latest one plain.
						if (ManOperationAddSingleManOpFromCSV(manOpImportParams, manOp)) {
							foreach (ImportResultItem item in manOpImportParams.successList) {
								if (item.ItemId == manOp.OperationCode) {
									item.ResultMsg = L.ManOpImporterManOpIsOverriddenFormat(manOp.CsvLineReference);
								}
							}
							ImporterUtility.AddResultToList(manOpImportParams.successList, 'O', manOp.CsvLineNumber, manOp.OperationCode);
						}
					} catch (Exception ex) {
						string exMsgText = ex.Message;
						string exStackText = ex.StackTrace;
						// Walks the inner exception chain to the innermost exception, which is the
						// one whose message is recorded below.
						while (ex.InnerException != null) {
							ex = ex.InnerException;
							exMsgText += ", " + ex.Message;
							exStackText += ", STACKIN=" + ex.StackTrace;
						}
						ImporterUtility.AddResultToList(manOpImportParams.contentErrorList, 'C', manOp.CsvLineNumber, manOp.OperationCode, "Exception in processing: " + ex.Message);
					}
				}
			} finally {
				manOpImportParams.statusDisplay(BxPPSStatusDisplayMessageType.Stop, null, 0);
			}

			BxCoreUtility.LogWarning("\n*** Import has been finished\n" +
				"Success: " + BxCoreUtility.LongToString(manOpImportParams.successList.Count) + "\n" +
				"Content error: " + BxCoreUtility.LongToString(manOpImportParams.contentErrorList.Count) + "\n" +
				"Format error: " + BxCoreUtility.LongToString(manOpImportParams.formatErrorList.Count));
		}

		/// <summary>
		/// Runs one operation in its own transaction pair: an SBO transaction for writes and a
		/// read-only ADO.NET transaction for lookups, both disposed with the DAL module. Returns
		/// false when CsvValidateManOp rejects the operation, and true otherwise, including
		/// validation-only runs.
		/// </summary>
		public virtual bool ManOperationAddSingleManOpFromCSV(
			ImporterParameters manOpImporterParam,
			CSVManOperation csvManOp
			)
		{
			BxDBConnectionParams dbParams = manOpImporterParam.connectionParameters;
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(dbParams).GetDALModule()) {
				using (BxISBODITransaction tx = StartSBODITransaction(dal, dbParams, false))
				using (BxIADONETTransaction readOnlyTx = StartADONETReadOnlyTransaction(dal, dbParams)) {
					bool performSuccessful = true;
					try {
						bool validateSucceeded = CsvValidateManOp(dal, tx, csvManOp, manOpImporterParam.isOverrideExisting, manOpImporterParam.contentErrorList);
						if (validateSucceeded) {
							ManOperationAddSingleManOpFromCSV_Pr(dal, tx, readOnlyTx, csvManOp, manOpImporterParam.contentErrorList);
							// In validation-only mode the full write path still runs, but its
							// effects are rolled back instead of committed.
							if (manOpImporterParam.isOnlyValidation) {
								tx.Rollback();
							} else {
								tx.Commit();
							}
						} else {
							performSuccessful = false;
							tx.Rollback();
						}
					} catch (Exception ex) {
						tx.Rollback();
						throw new Exception(ex.Message, ex);
					}
					return performSuccessful;
				}
			}
		}

		/// <summary>
		/// Builds a new ManufacturingOperation row and hands it to
		/// ManufacturingOperationItemsCreateOrUpdateInTransaction. Defaults are set first and then
		/// overwritten only by CSV fields that are not empty, so blank columns keep the configured
		/// defaults.
		/// </summary>
		protected virtual void ManOperationAddSingleManOpFromCSV_Pr(
			BxPPSDALModule dal,
			BxISBODITransaction tx,
			BxIADONETTransaction readOnlyTx,
			CSVManOperation csvManop,
			List<ImportResultItem> errorList
			)
		{
			BxDebugValueTrace dbgTrace = new BxDebugValueTrace();

			BxPPSDataSet.ManufacturingOperationDataTable table = BxPPSDataSet.Me.NewManufacturingOperationDataTable();
			BxPPSDataSet.ManufacturingOperationRow row = table.NewManufacturingOperationRow();

			SetDefaultValues(tx, row);
			// Code is left empty, and OperationCode doubles as Name on the next lines.
			row.Code = "";

			if (!BxCoreUtility.IsEmpty(csvManop.ItemSeries)) {
				row.ItemSeriesTrans = BxCoreUtility.IntParse(csvManop.ItemSeries);
			}
			row.OperationCode = csvManop.OperationCode;
			row.Name = csvManop.OperationCode;
			row.DescriptionTrans = csvManop.OperationName;
			if (!BxCoreUtility.IsEmpty(csvManop.IsOutsourcable)) {
				row.IsOutsourcableTrans = csvManop.IsOutsourcable;
			}
			if (!BxCoreUtility.IsEmpty(csvManop.ItemGroup)) {
				row.ItemGroupCodeTrans = BxCoreUtility.IntParse(csvManop.ItemGroup);
			}

			BxUnitConversionModule unitConversionModule = new BxUnitConversionModule(this, tx.DBConnectionParams);
			// The time unit must be set before the conversions below. Each ConvertToBaseTime call
			// reads row.OperationTimeUoM, which is either the CSV unit or the DTUOM default from
			// SetDefaultValues.
			if (!BxCoreUtility.IsEmpty(csvManop.OperationTimeUoM)) {
				row.OperationTimeUoM = csvManop.OperationTimeUoM;
			}
			if (!BxCoreUtility.IsEmpty(csvManop.BeforeTime)) {
				row.BeforeTimeInSeconds = unitConversionModule.ConvertToBaseTime(csvManop.BeforeTime, row.OperationTimeUoM);
			}

			if (!BxCoreUtility.IsEmpty(csvManop.SafetyTime)) {
				row.SafetyTimeInSeconds = unitConversionModule.ConvertToBaseTime(csvManop.SafetyTime, row.OperationTimeUoM);
			}
			if (!BxCoreUtility.IsEmpty(csvManop.SetupTime)) {
				row.SetupTimeInSeconds = unitConversionModule.ConvertToBaseTime(csvManop.SetupTime, row.OperationTimeUoM);
			}
			if (!BxCoreUtility.IsEmpty(csvManop.JobTime)) {
				row.JobTimeInSeconds = unitConversionModule.ConvertToBaseTime(csvManop.JobTime, row.OperationTimeUoM);
			}
			if (!BxCoreUtility.IsEmpty(csvManop.TeardownTime)) {
				row.TeardownTimeInSeconds = unitConversionModule.ConvertToBaseTime(csvManop.TeardownTime, row.OperationTimeUoM);
			}
			if (!BxCoreUtility.IsEmpty(csvManop.AfterTime)) {
				row.AfterTimeInSeconds = unitConversionModule.ConvertToBaseTime(csvManop.AfterTime, row.OperationTimeUoM);
			}
			// These fields are copied unconditionally, so they replace the defaults even when the
			// CSV leaves them blank; TimeBase, for example, overrides the default of 1.
			row.TimeBase = csvManop.TimeBase;
			if (!BxCoreUtility.IsEmpty(csvManop.OperationBreak)) {
				row.OperationBreak = BxPPSDataSet.VVOperationBreakType.ToEnum(csvManop.OperationBreak);
			}
			row.IsParallelOperation = csvManop.IsParallelOperation;
			row.MaxParallelOperations = csvManop.MaxParallelOperations;
			row.AllocationWindow = csvManop.AllocationWindow;
			row.AllocationWindowUoM = csvManop.AllocationWindowUoM;
			row.MinJobQuantity = csvManop.MinJobQuantity;
			row.WorkCenterFeatureTrans = csvManop.Feature;
			row.IsMandatoryWorkCenterTrans = csvManop.IsMandatoryWorkCenter;
			row.PreferredWorkCenterTrans = csvManop.PreferredWorkCenter;

			table.AddManufacturingOperationRow(row);

			// Passes the warehouse from ITMOPWH. This throws when that warehouse does not
			// exist.
			ManufacturingOperationItemsCreateOrUpdateInTransaction(dal,
				tx,
				readOnlyTx,
				table,
				null,
				null,
				GetDefaultWarehouse(tx),
				""
				);
		}

		/// <summary>
		/// Fills the values the CSV may override: break line, outsourcable, item group, item
		/// series, time unit, zero times and a time base of 1. It throws if there is not exactly
		/// one item numbering series.
		/// </summary>
		protected virtual void SetDefaultValues(
			BxISBODITransaction tx,
			BxPPSDataSet.ManufacturingOperationRow opRow
			)
		{
			opRow.OperationBreak = BxPPSDataSet.VVOperationBreakTypeEnum.BreakLine;
			opRow.IsOutsourcableTrans = true;

			// The ITMOPGRP setting holds a group name, which is resolved to its code. An empty
			// result becomes -1.
			int itemGroupCode = ItemGroupGetCodeByGroupName(tx.DBConnectionParams, GetBXConfigValue(tx.DBConnectionParams, "ITMOPGRP"));
			if (BxCoreUtility.IsEmpty(itemGroupCode)) {
				itemGroupCode = -1;
			}
			opRow.ItemGroupCodeTrans = itemGroupCode;

			BxDictionary<int, Tuple<string, int, bool, string, string, int>> itemSeriesDict = new BxDictionary<int, Tuple<string, int, bool, string, string, int>>();
			itemSeriesDict = GetDocumentNumberingSeriesWithNextValueByTypeUnlocked(tx.DBConnectionParams, BoObjectTypes.oItems);
			// Exactly one numbering series is required for items. Zero or several series both log
			// and throw, which aborts this operation's import.
			if (itemSeriesDict.Count == 1) {
				foreach (KeyValuePair<int, Tuple<string, int, bool, string, string, int>> itemSeriesRow in itemSeriesDict) {
					opRow.ItemSeriesTrans = itemSeriesRow.Key;
				}
			} else {
				BxCoreUtility.LogError(L.ManOpImpMoreThan1ItemSeries);
				throw new Exception(L.ManOpImpMoreThan1ItemSeries);
			}

			opRow.OperationTimeUoM = GetBXConfigValue(tx.DBConnectionParams, "DTUOM");
			opRow.BeforeTimeInSeconds = 0.0M;
			opRow.SafetyTimeInSeconds = 0.0M;
			opRow.SetupTimeInSeconds = 0.0M;
			opRow.JobTimeInSeconds = 0.0M;
			opRow.TeardownTimeInSeconds = 0.0M;
			opRow.AfterTimeInSeconds = 0.0M;
			opRow.TimeBase = 1.0M;
		}

		/// <summary>
		/// Returns the ITMOPWH warehouse code. It throws when the configured warehouse does not
		/// exist, so a bad setting fails every operation that reaches this call.
		/// </summary>
		protected string GetDefaultWarehouse(BxISBODITransaction tx)
		{
			string defaultWarehouseCode = GetBXConfigValue(tx.DBConnectionParams, "ITMOPWH");
			if (!WarehousesExists(tx.DBConnectionParams, defaultWarehouseCode)) {
				BxCoreUtility.LogError(L.WarehouseConfiguredInSettingsDoesNotExistsFormat(defaultWarehouseCode));
				throw new Exception(L.WarehouseConfiguredInSettingsDoesNotExistsFormat(defaultWarehouseCode));
			}

			return defaultWarehouseCode;
		}

		/// <summary>
		/// Checks the work-center fields of a CSV operation without stopping at the first problem.
		/// Each failure adds a 'C' entry to errorList, and the method returns false if any check
		/// failed.
		/// </summary>
		protected virtual bool IsWorkCenterAndFeatureValid(
			BxPPSDALModule dal,
			BxISBODITransaction tx,
			CSVManOperation csvManOp,
			List<ImportResultItem> errorList
			)
		{
			bool validationSuccessful = true;
			if (BxCoreUtility.IsEmpty(csvManOp.Feature)) {
				validationSuccessful = false;
				ImporterUtility.AddResultToList(errorList, 'C', csvManOp.CsvLineNumber, csvManOp.OperationCode, L.WorkCenterFeatureCanNotBeEmpty);
			} else {
				List<string> featureList = new List<string>();
				featureList.Add(csvManOp.Feature);
				// Looks up the feature by code with an IN clause over a one-element list. Both a
				// null result and an empty result count as not found.
				BxPPSDataSet.ResourceFeatureDataTable featuresFound = dal.ResourceFeaturesQuery(tx, BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ResourceFeature.CodeColumn, featureList), null, 0);
				if (featuresFound == null || featuresFound.Count == 0) {
					validationSuccessful = false;
					ImporterUtility.AddResultToList(errorList, 'C', csvManOp.CsvLineNumber, csvManOp.OperationCode, L.ImporterFeatureNotFoundFormat(csvManOp.Feature));
				}
			}

			if (!BxCoreUtility.IsEmpty(csvManOp.PreferredWorkCenter)) {
				BxPPSDataSet.WorkCenterRow workCenterBySapCode = WorkCenterGetByCode(tx.DBConnectionParams, csvManOp.PreferredWorkCenter);
				if (workCenterBySapCode == null) {
					validationSuccessful = false;
					ImporterUtility.AddResultToList(errorList, 'C', csvManOp.CsvLineNumber, csvManOp.OperationCode, "Preferred workcenter can't be found: " + csvManOp.PreferredWorkCenter);
				} else {
					// Compatibility between the preferred work center and the feature is checked
					// only after the work center exists and a feature was given.
					if (!BxCoreUtility.IsEmpty(csvManOp.Feature)) {
						if (!BxCoreUtility.IsEmpty(csvManOp.PreferredWorkCenter)) {
							if (!WorkCenterIsValidForFeature(tx.DBConnectionParams, csvManOp.PreferredWorkCenter, csvManOp.Feature)) {
								validationSuccessful = false;
								ImporterUtility.AddResultToList(errorList, 'C', csvManOp.CsvLineNumber, csvManOp.OperationCode, "Preferred workcenter " + csvManOp.PreferredWorkCenter + " is not valid for " + csvManOp.Feature);
							}
						}
					}
				}
			}
			// A mandatory work center flag set to true requires a preferred work center.
			if (!BxCoreUtility.IsEmpty(csvManOp.IsMandatoryWorkCenter) && csvManOp.IsMandatoryWorkCenter == true) {
				if (BxCoreUtility.IsEmpty(csvManOp.PreferredWorkCenter)) {
					validationSuccessful = false;
					ImporterUtility.AddResultToList(errorList, 'C', csvManOp.CsvLineNumber, csvManOp.OperationCode, "Preferred workcenter must be given if Is Mandatory Work center is checked in line ");
				}
			}
			return validationSuccessful;
		}
	}
}
