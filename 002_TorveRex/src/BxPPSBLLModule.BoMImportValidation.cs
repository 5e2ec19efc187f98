/*
 * Validates Bills of Materials (BoMs) read from CSV, writes CSV operation settings onto an
 * existing product tree, computes an operation's time need, and deletes a BoM. Every method
 * receives the caller's DAL and transaction and does its reads and writes through them. The update
 * method collects all operation, resource-requirement, supplier, parameter and cost data before it
 * writes anything. It then saves the five collections one after another, so a lookup failure
 * inside the loop throws before any of them is written. Validation never stops at the first
 * problem: each check adds an entry to errorList and clears the returned flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BxDALInterfaces;
using BxLibCore;
using BxPPSLocalization;
using BxDALModules = BxPPSDALModules;
using BxPPSDALModules;
using BxDALforADONET;
using BxPPSDataSets.DataObjects;
using BxDALforSBODIAPI;
using BxPPSDataSets;

namespace TorveRex
{
	#region Main classes

	/// <summary>
	/// This class represents the BLL layer of the module, 
	/// which contains most of the business logic.
	/// </summary>
	public partial class BxPPSBLLModule : BxBLLModule
	{
		#region GetDBConnectionParams() call here. Add own procedures after this comment.

		/// <summary>
		/// Updates the operation lines of a BoM from the CSV data.
		/// </summary>
		/// <param name="dal">The DAL layer to work with.</param>
		/// <param name="tx">Current Transaction to work with.</param>
		/// <param name="prodNo">Product/Item code.</param>
		/// <param name="csvItemLines">List of the item lines.</param>
		/// <param name="items">List of the items in the BoM.</param>
		/// <param name="itemCodes">List of the item codes in the BoM.</param>
		/// <param name="headerQuantity">Quantity of the BoM.</param>
		protected virtual void CsvUpdateBomLinesForManufactoring(BxPPSDALModule dal, BxISBODITransaction tx, string prodNo, Dictionary<string, CSVBomItemLine> csvItemLines,
				BxPPSDataSet.ItemsDataTable items, List<string> itemCodes, double headerQuantity)
		{
			// A null result goes to the else branch at the end, which throws, so an unknown
			// product code is never skipped silently.
			BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreesObjectRow pt = ProductTreeGetByProductCodeInsideTransaction(dal, tx, prodNo);
			if (pt != null)
			{
				// The lines are read by the tree's own SBO code, not by prodNo.
				BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTrees_LinesObjectList linesFromSBO = ProductTreesLineQueryByProductCodeInTransaction(dal, tx, pt.TreeCodeSBO);

				// These five lists gather per-operation results. Nothing is written until every
				// BoM line has been processed.
				List<BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationObjectList> operations = new List<BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationObjectList>();
				List<BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectList> operRequirements = new List<BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectList>();
				List<BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectList> suppliers = new List<BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectList>();
				List<BxPPSDataSets.BxPPSDataSet.ProductTreeOperationParametersDataTable> paramsList = new List<BxPPSDataSets.BxPPSDataSet.ProductTreeOperationParametersDataTable>();
				List<BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCostAmountObjectList> costsList = new List<BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCostAmountObjectList>();
				
				// With no lines, nothing is queried or saved, and the method returns without
				// error.
				if (linesFromSBO.Count > 0)
				{	// query Manufacturing Operations belonging to these ItemCodes once to minimize DB querying!
					// One query covers all item codes. Its result is passed to
					// ProductTreeOperationCreateForBoMLine for each line instead of querying per
					// line.
					BxPPSDataSets.BxPPSDataSet.ManufacturingOperationDataTable manufOperationsForBom = dal.ManufacturingOperationsQueryByItemCodes(tx, itemCodes);
					// The business partners are gathered once. They are used only by the
					// default-supplier fallback below.
					BxPPSDataSets.BxPPSDataSet.BusinessPartnersDataTable busPartners = CollectBusinessPartnersForOperations(dal, tx, items);
					// A single converter is reused for every time conversion in the loop.
					BxUnitConversionModule converter = new BxUnitConversionModule(this, tx.DBConnectionParams);
					foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTrees_LinesObjectRow line in linesFromSBO)
					{
						// Only lines that are items and have the Operation row type get operation
						// data. All other lines are skipped.
						if (line.TypeSBO == BxPPSDataSets.BxPPSDataSet.VVBOMItemTypeEnum.Item)
						{
							if (line.RowType == BxPPSDataSets.BxPPSDataSet.VVBOMRowTypeEnum.Operation)
							{
								// The filter is built here but used only after the operation rows
								// are done, to query the requirements configured for this
								// operation code.
								string filter = BxCoreUtility.ClauseEQ(BxPPSDataSets.BxPPSDataSet.Me.OperationResourceRequirements.OperationCodeColumn, line.ItemCodeSBO);
								BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationObjectList ptOperationsList = ProductTreeOperationCreateForBoMLine(dal, items, manufOperationsForBom, pt, line);
								BxPPSDataSets.BxPPSDataSet.ManufacturingOperationParametersDataTable operPars;
								BxPPSDataSets.BxPPSDataSet.OperationResourceRequirementsDataTable operConf;
								BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectList operReq;
								BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCostAmountObjectList ptOperationsCosts;
								foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationObjectRow operation in ptOperationsList)
								{
									// Every row created for a line must carry that line's BxID.
									// Any other code throws and aborts the import before anything
									// is saved.
									if (operation.Code == line.BxID)
									{
										CSVBomItemLine line2 = new CSVBomItemLine();
										// The CSV lines are keyed by the BoM line ID. The new
										// instance assigned above is replaced by TryGetValue.
										if (!csvItemLines.TryGetValue(operation.Code, out line2))
											throw new Exception("It shouldn't be happened: CSV item for actual BomLine could not be found " + operation.Code);
										// From here, each CSV field replaces the value set by
										// ProductTreeOperationCreateForBoMLine only when the field
										// is non-empty. An empty field keeps the existing value.
										if (!BxCoreUtility.IsEmpty(line2.OperationTimeUoM))
										{
											// The unit is applied first because every time
											// conversion below reads operation.OperationTimeUoM.
											// CSV times are therefore read in the CSV unit when
											// one is given, and otherwise in the operation's
											// existing unit.
											operation.OperationTimeUoM = line2.OperationTimeUoM;
										}
										if (!BxCoreUtility.IsEmpty(line2.BeforeTime))
										{
											// Each time value is parsed as a decimal and converted
											// from the operation's time unit into the converter's
											// base time unit.
											operation.BeforeTimeInSeconds = converter.ConvertToBaseTime(BxCoreUtility.DecimalParse(line2.BeforeTime), operation.OperationTimeUoM);
										}
										if (!BxCoreUtility.IsEmpty(line2.SafetyTime))
										{
											operation.SafetyTimeInSeconds = converter.ConvertToBaseTime(BxCoreUtility.DecimalParse(line2.SafetyTime), operation.OperationTimeUoM);
										}
										if (!BxCoreUtility.IsEmpty(line2.SetupTime))
										{
											operation.SetupTimeInSeconds = converter.ConvertToBaseTime(BxCoreUtility.DecimalParse(line2.SetupTime), operation.OperationTimeUoM);
										}
										if (!BxCoreUtility.IsEmpty(line2.JobTime))
										{
											operation.JobTimeInSeconds = converter.ConvertToBaseTime(BxCoreUtility.DecimalParse(line2.JobTime), operation.OperationTimeUoM);
										}
										if (!BxCoreUtility.IsEmpty(line2.TeardownTime))
										{
											operation.TeardownTimeInSeconds = converter.ConvertToBaseTime(BxCoreUtility.DecimalParse(line2.TeardownTime), operation.OperationTimeUoM);
										}
										if (!BxCoreUtility.IsEmpty(line2.AfterTime))
										{
											operation.AfterTimeInSeconds = converter.ConvertToBaseTime(BxCoreUtility.DecimalParse(line2.AfterTime), operation.OperationTimeUoM);
										}
										if (!BxCoreUtility.IsEmpty(line2.TimeBase))
										{
											// TimeBase is stored as parsed, without unit
											// conversion.
											operation.TimeBase = BxCoreUtility.DecimalParse(line2.TimeBase);
										}
										if (!BxCoreUtility.IsEmpty(line2.OperationBreak))
										{
											// The CSV holds the break type as an integer, which is
											// mapped onto the enum.
											operation.OperationBreak = BxPPSDataSets.BxPPSDataSet.VVOperationBreakType.ToEnum(BxCoreUtility.IntParse(line2.OperationBreak));
										}
										if (!BxCoreUtility.IsEmpty(line2.IsParallelOperation))
										{
											operation.IsParallelOperation = BxCoreUtility.BoolParse(line2.IsParallelOperation);
										}
										if (!BxCoreUtility.IsEmpty(line2.IsOverlappingOperation))
										{
											operation.IsOverlappingOperation = BxCoreUtility.BoolParse(line2.IsOverlappingOperation);
										}
										if (!BxCoreUtility.IsEmpty(line2.MaxParallelOperations))
										{
											operation.MaxParallelOperations = BxCoreUtility.IntParse(line2.MaxParallelOperations);
										}
										if (!BxCoreUtility.IsEmpty(line2.OverlappingQuantity))
										{
											operation.OverlappingQuantity = BxCoreUtility.DecimalParse(line2.OverlappingQuantity);
										}
										if (!BxCoreUtility.IsEmpty(line2.AllocationWindow))
										{
											operation.AllocationWindow = BxCoreUtility.DecimalParse(line2.AllocationWindow);
										}
										if (!BxCoreUtility.IsEmpty(line2.AllocationWindowUoM))
										{
											// Three states are possible here. An empty field keeps
											// the unit, "<NULL>" in any letter case clears it to
											// null, and any other text replaces it.
											if (!line2.AllocationWindowUoM.ToUpper().Equals("<NULL>"))
											{
												operation.AllocationWindowUoM = line2.AllocationWindowUoM;
											}
											else
											{
												operation.AllocationWindowUoM = null;
											}
										}
										if (!BxCoreUtility.IsEmpty(line2.MinJobQuantity))
										{
											operation.MinJobQuantity = BxCoreUtility.DecimalParse(line2.MinJobQuantity);
										}

										// Unlike the fields above, these five outsourcing values
										// are assigned with no emptiness check, so the CSV values
										// always overwrite the operation's values.
										operation.IsOutsourced = line2.IsOutSourced;
										operation.OutsourcingLeadTime = line2.OutsourceLeadTime;
										operation.InHouseQuantity = line2.InHouseQty;
										operation.OutsourcingUoM = line2.OutsourcingUOM;
										operation.ItemsPerOutsourcingUnit = line2.ItemsPerOutsourcingUnit;

										// A supplier is built from the CSV data first. If none
										// results, the default supplier is tried. The list is
										// added even if both attempts leave it empty.
										BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectList boMsLineSuppTable = CreateBoMOperationSupplier(tx.DBConnectionParams, line2, line);
										if (boMsLineSuppTable.Count == 0)
										{	// couldn't create supplier from CSV info, let's try to create it from default supplier
											boMsLineSuppTable = ProductTreeOperationSupplierCreateDefaultIfPossible(tx.DBConnectionParams, items, busPartners, line);
										}
										suppliers.Add(boMsLineSuppTable);
									}
									else
									{
										throw new Exception("It shouldn't be happened: bomOp.Code != bomLine.BxID");
									}
								}
								// The list is added only after all its rows carry the CSV
								// overrides.
								operations.Add(ptOperationsList);

								// Parameters and resource requirements are both looked up by the
								// operation code of the BoM line.
								operPars = OperationParametersGetByOperationCode(tx.DBConnectionParams, line.ItemCodeSBO);
								operConf = OperationResourceRequirementsQueryInTransaction(dal, tx, filter, null);

								// The requirement rows built for this line get the same ID check
								// and CSV overlay as the operations above.
								operReq = ProductTreeOperationRequirementsCreateForOperationRequirements(tx.DBConnectionParams, operConf, line);
								foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectRow operResReq in operReq)
								{
									if (operResReq.ProductTreeOperationID == line.BxID)
									{
										CSVBomItemLine line2 = new CSVBomItemLine();
										// The braced block below is an ordinary block. It runs
										// only when the lookup succeeded.
										if (!csvItemLines.TryGetValue(operResReq.ProductTreeOperationID, out line2))
											throw new Exception("CSV item for actual BomLine could not be found (ResReq)" + operResReq.ProductTreeOperationID);
										{
											if (!BxCoreUtility.IsEmpty(line2.Feature))
											{
												operResReq.Feature = line2.Feature;
											}
											if (!BxCoreUtility.IsEmpty(line2.IsMandatoryWorkCenter))
											{
												operResReq.IsMandatoryResource = BxCoreUtility.BoolParse(line2.IsMandatoryWorkCenter);
											}
											if (!BxCoreUtility.IsEmpty(line2.PreferredWorkCenter))
											{
												// "<NULL>" clears the preferred work center, and an
												// empty field leaves it unchanged, as with the
												// allocation window unit.
												if (!line2.PreferredWorkCenter.ToUpper().Equals("<NULL>"))
												{
													operResReq.PreferredWorkCenter = line2.PreferredWorkCenter;
												}
												else
												{
													operResReq.PreferredWorkCenter = null;
												}
											}
										}
									}
									else
									{
										throw new Exception("It shouldn't be happened: operResReq.ProductTreeOperationID != bomLine.BxID");
									}
								}
								operRequirements.Add(operReq);

								// Cost amounts are read for the manufacturing operation with this
								// code, then copied onto the BoM line by the create call below.
								ptOperationsCosts = MaCCCostAmountQueryInsideTransaction(dal, tx, BxPPSDataSets.BxPPSDataSet.MaCCCostAmountRow.ParentEnum.ManufacturingOperation, line.ItemCodeSBO);

								// Parameters are collected as data tables already. Costs are
								// collected as object lists, like the other collections.
								paramsList.Add(ProductTreeOperationParametersCreateForOperationParameters(tx.DBConnectionParams, operPars, line));
								costsList.Add(ProductTreeOperationCostsAmountsCreateForOperationCostsAmounts(tx.DBConnectionParams, ptOperationsCosts, line));
							}
						}
					}
					// save operations
					foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationObjectList ops in operations)
					{
						// Each object list is copied into a new data table, written through the
						// transaction, and released before the next one. The order is operations,
						// requirements, suppliers, parameters, costs.
						BxPPSDataSets.BxPPSDataSet.ProductTreeOperationDataTable operData = BxPPSDataSets.BxPPSDataSet.Me.NewProductTreeOperationDataTable();
						ops.SaveToDataTableWithAllProperties(operData);
						tx.UpdateUserTable(operData);
						BxPPSDataSets.BxPPSDataSet.ClearDisposeNullDataTable(operData);
					}
					foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectList opReqs in operRequirements)
					{
						BxPPSDataSets.BxPPSDataSet.ProductTreeOperationResourceRequirementsDataTable opRrData = BxPPSDataSets.BxPPSDataSet.Me.NewProductTreeOperationResourceRequirementsDataTable();
						opReqs.SaveToDataTableWithAllProperties(opRrData);
						tx.UpdateUserTable(opRrData);
						BxPPSDataSets.BxPPSDataSet.ClearDisposeNullDataTable(opRrData);
					}
					foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectList sups in suppliers)
					{
						BxPPSDataSets.BxPPSDataSet.ProductTreeOperationSuppliersDataTable supData = BxPPSDataSets.BxPPSDataSet.Me.NewProductTreeOperationSuppliersDataTable();
						sups.SaveToDataTableWithAllProperties(supData);
						tx.UpdateUserTable(supData);
						BxPPSDataSets.BxPPSDataSet.ClearDisposeNullDataTable(supData);
					}

					foreach (BxPPSDataSets.BxPPSDataSet.ProductTreeOperationParametersDataTable pars in paramsList)
					{
						// Parameter tables are written as they are, with no copy step and no
						// release afterwards.
						tx.UpdateUserTable(pars);
					}

					foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCCostAmountObjectList cost in costsList)
					{
						BxPPSDataSets.BxPPSDataSet.MaCCCostAmountDataTable costData = BxPPSDataSets.BxPPSDataSet.Me.NewMaCCCostAmountDataTable();
						cost.SaveToDataTableWithAllProperties(costData);
						tx.UpdateUserTable(costData);
						BxPPSDataSets.BxPPSDataSet.ClearDisposeNullDataTable(costData);
					}
				}
			}
			else
			{
				// A missing BoM aborts the caller's import with the product code in the message.
				throw new Exception("BoM can't be found: " + prodNo);
			}
		}

		/// <summary>
		/// Quantity needed from the specified operation
		/// </summary>
		protected virtual double quantityForOperation(BxPPSDALModule dal, BxISBODITransaction tx, CSVBomItemLine itemLine, double prodQty)
		{
			double quantity = 0.0;
			double jobTime;
			double timeBase;
			// Values from the CSV line take precedence below. The operation master row supplies
			// whatever the CSV leaves empty.
			BxPPSDataSets.BxPPSDataSet.ManufacturingOperationRow oper = dal.ManufacturingOperationGetByItemCode(tx, itemLine.ItemCode, true);
			var operUoM = itemLine.OperationTimeUoM;
			// The time unit falls back to the master's unit. This same unit is used for both the
			// input conversion and the final result.
			if (BxCoreUtility.IsEmpty(operUoM)) operUoM = oper.OperationTimeUoM;
			BxUnitConversionModule calculator = new BxUnitConversionModule(this, tx.DBConnectionParams);

			// A CSV job time is in operUoM and is converted to the base unit. The master's
			// JobTimeInSeconds is used unconverted.
			if (!BxCoreUtility.IsEmpty(itemLine.JobTime))
				jobTime = calculator.ConvertToBaseTime(BxCoreUtility.DoubleParse(itemLine.JobTime), operUoM);
			else
				jobTime = BxCoreUtility.DecimalToDouble(oper.JobTimeInSeconds);

			// The time base is never converted; it divides the total time directly.
			if (!BxCoreUtility.IsEmpty(itemLine.TimeBase))
				timeBase = BxCoreUtility.DoubleParse(itemLine.TimeBase);
			else
				timeBase = BxCoreUtility.DecimalToDouble(oper.TimeBase);

			// calculate operational need
			quantity = calculator.ConvertFromBaseTime((jobTime * prodQty) / timeBase, operUoM);

			// Example: a job time of 120 base units, prodQty 10 and time base 2 give 120*10/2 =
			// 600 base units, converted back into operUoM. Because the arithmetic is double, a
			// time base of 0 gives infinity, or NaN when the numerator is also 0, rather than an
			// exception.
			return quantity;
		}

		/// <summary>
		/// Deletes a BoM.
		/// </summary>
		/// <param name="dal">The DAL layer to work with.</param>
		/// <param name="tx">Current Transaction to work with.</param>
		/// <param name="prodNo">Product/Item code.</param>
		protected virtual void DeleteBoM(BxPPSDALModule dal, BxISBODITransaction tx, string prodNo)
		{
			// If no product tree exists, the method does nothing and raises no error.
			BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreesObjectRow pt = ProductTreeGetByProductCodeInsideTransaction(dal, tx, prodNo);
			if (pt != null)
			{
				// The tree's operation records are deleted by prodNo before the BoM object itself
				// is removed.
				ProductTreeOperationsDeleteForProductTreeCode(tx.DBConnectionParams, prodNo);
				// remove BoM
				BxPPSDALModules.SBODIBOProductTrees boM = new BxPPSDALModules.SBODIBOProductTrees(tx.Company);
				// The results of GetByKey and Remove are not checked. Success is confirmed only by
				// looking the tree up again afterwards.
				boM.GetByKey(prodNo);
				boM.Remove();
				// check if really deleted
				pt = ProductTreeGetByProductCodeInsideTransaction(dal, tx, prodNo);
				// If the tree is still found, the exception carries the company object's last
				// error description and code.
				if (pt != null)
				{
					throw new Exception("Deleting BoM: " + prodNo + " failed. " + tx.Company.GetLastErrorDescription() + " (" + tx.Company.GetLastErrorCode() + ")");
				}
				// A successful deletion is logged at warning level.
				BxCoreUtility.LogWarning("BoM has been deleted: " + prodNo);
			}
		}

		/// <summary>
		/// Validates a BoM read from a CSV file.
		/// </summary>
		protected virtual bool CsvValidateCsvBoM(BxPPSDALModule dal, BxISBODITransaction tx, CSVBoM csvBom,
			BxPPSDataSet.ItemsDataTable items, List<string> itemCodes, List<ImportResultItem> errorList)
		{
			// Checks keep running after a failure, so a single call reports every problem. Each
			// entry records type 'C', the CSV line number and the product code.
			bool valid = true;
			// An empty warehouse is allowed. Only a named warehouse must exist.
			if (!BxCoreUtility.IsEmpty(csvBom.BomHeader.Warehouse) && !WarehousesExists(tx.DBConnectionParams, csvBom.BomHeader.Warehouse))
			{
				valid = false;
				ImporterUtility.AddResultToList(errorList, 'C', csvBom.BomHeader.CsvLineNumber, csvBom.BomHeader.ProdNo, L.BoMImporterCantBeFoundFormat(L.Warehouse, csvBom.BomHeader.Warehouse));
			}
			if (!BxCoreUtility.IsEmpty(csvBom.BomHeader.RejectedWarehouse) && !WarehousesExists(tx.DBConnectionParams, csvBom.BomHeader.RejectedWarehouse))
			{
				valid = false;
				ImporterUtility.AddResultToList(errorList, 'C', csvBom.BomHeader.CsvLineNumber, csvBom.BomHeader.ProdNo, L.BoMImporterCantBeFoundFormat(L.RejectedWarehouse, csvBom.BomHeader.RejectedWarehouse));
			}
			// validate if MilestoneType is out of range
			if (!Enum.IsDefined(typeof(BxPPSDataSets.BxPPSDataSet.VVMilestoneTypeEnum), csvBom.BomHeader.MileStoneType))
			{
				valid = false;
				ImporterUtility.AddResultToList(errorList, 'C', csvBom.BomHeader.CsvLineNumber, csvBom.BomHeader.ProdNo, L.BoMImporterOutOfRangeFormat(L.MilestoneType, BxCoreUtility.IntToString(csvBom.BomHeader.MileStoneType)));
			}

			// The first pass turns item lines into line caches plus operation rows for the
			// row-type check. Resource, 'T' and unknown lines are left out.
			List<BxPPSDataSets.BxPPSDataSet.BoMOrProdOrderMatrixLineCache> lines = new List<BxPPSDataSets.BxPPSDataSet.BoMOrProdOrderMatrixLineCache>();
			BxDictionary<string, BxPPSDataSets.BxPPSDataSet.BoMOrProdOrderOperationRow> operations = new BxDictionary<string, BxPPSDataSets.BxPPSDataSet.BoMOrProdOrderOperationRow>(); foreach (CSVGeneralLine line in csvBom.BomLines)
			{
				if (line.LineType == 'I')
				{
					CSVBomItemLine item = (CSVBomItemLine) line;
					// Every cache gets the header's calculation base quantity. The item's own
					// quantity is set separately as BaseQuantity.
					BxPPSDataSets.BxPPSDataSet.BoMOrProdOrderMatrixLineCache linecache =
						new BxPPSDataSets.BxPPSDataSet.BoMOrProdOrderMatrixLineCache(BxCoreUtility.ConvertLongToInt(item.CsvLineNumber),
							item.ItemCode,
							BxCoreUtility.DoubleToDecimal(csvBom.BomHeader.CalcBaseQty), 
							BxPPSDataSets.BxPPSDataSet.VVBOMRowType.ToEnum(item.RowType), 
							BxPPSDataSets.BxPPSDataSet.VVMilestoneType.ToEnum(item.MilestoneType),
							BxCoreUtility.LongToString(item.CsvLineNumber));
							linecache.IssueMethod = item.IssueMethod;
							linecache.BaseQuantity = BxCoreUtility.DoubleToDecimal(item.Quantity);

					if (linecache.RowType == BxPPSDataSets.BxPPSDataSet.VVBOMRowTypeEnum.Operation)
					{
						// Only the operation code, the outsourcing flag and the in-house quantity
						// are filled on this row.
						BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationObjectRow op = new BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTreeOperationObjectRow();
						op.OperationCode = item.ItemCode;
						op.IsOutsourced = item.IsOutSourced;
						op.InHouseQuantity = item.InHouseQty;
						operations.Add(linecache.ObjEntry, (BxPPSDataSets.BxPPSDataSet.BoMOrProdOrderOperationRow) op);
					}
					lines.Add(linecache);
				}
			}

			// The outcome of this check reaches the caller only through errorList. The valid flag
			// is not changed here.
			ValidateBoMRowTypes(tx, lines, items, BxCoreUtility.DoubleToDecimal(csvBom.BomHeader.Quantity), operations, false, csvBom.BomHeader.ProdNo, errorList);
			// The second pass checks each line by type and adds an entry for each failure.
			foreach (CSVGeneralLine line in csvBom.BomLines)
			{
				switch (line.LineType) { 
					case 'I':
						#region validate Item Line
						CSVBomItemLine bomItem = (CSVBomItemLine) line;
						// Is the Item Code valid
						BxPPSDataSets.BxPPSDataSet.ItemsRow itemrow = items.FindByItemCode(bomItem.ItemCode);
						// A missing item is reported, and the remaining checks on the line still
						// run.
						if (itemrow == null)
						{
							valid = false;
							ImporterUtility.AddResultToList(errorList, 'C', bomItem.CsvLineNumber, csvBom.BomHeader.ProdNo, L.BoMImporterCantBeFoundFormat(L.ItemCode, bomItem.ItemCode));
						}
						// is the Warehouse valid?
						if (!BxCoreUtility.IsEmpty(bomItem.Warehouse) && !WarehousesExists(tx.DBConnectionParams, bomItem.Warehouse))
						{
							valid = false;
							ImporterUtility.AddResultToList(errorList, 'C', bomItem.CsvLineNumber, csvBom.BomHeader.ProdNo, L.BoMImporterCantBeFoundFormat(L.Warehouse, bomItem.Warehouse));
						}
						if (!BxCoreUtility.IsEmpty(bomItem.RejectedWarehouse) && !WarehousesExists(tx.DBConnectionParams, bomItem.RejectedWarehouse))
						{
							valid = false;
							ImporterUtility.AddResultToList(errorList, 'C', bomItem.CsvLineNumber, csvBom.BomHeader.ProdNo, L.BoMImporterCantBeFoundFormat(L.RejectedWarehouse, bomItem.RejectedWarehouse));
						}

						// Row type is stored in the CSV as an integer, so it is compared with the
						// enum's integer value.
						if (bomItem.RowType == BxPPSDataSets.BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSets.BxPPSDataSet.VVBOMRowTypeEnum.Operation))
						{
							string filter = BxCoreUtility.ClauseEQ(BxPPSDataSets.BxPPSDataSet.Me.OperationResourceRequirements.OperationCodeColumn, bomItem.ItemCode);
							BxPPSDataSets.BxPPSDataSet.OperationResourceRequirementsDataTable rowTypeOperationResult = OperationResourceRequirementsQueryInTransaction(dal, tx, filter, null);
							string feature = "";
							// Exactly one configured resource requirement is expected for the
							// operation code. Zero or several are reported together with the
							// count.
							if (rowTypeOperationResult.Count == 1)
							{
								feature = rowTypeOperationResult[0].Feature;
							}
							else
							{
								valid = false;
								ImporterUtility.AddResultToList(errorList, 'C', bomItem.CsvLineNumber, csvBom.BomHeader.ProdNo, L.BoMImporterProblemWithFeatureFormat(rowTypeOperationResult.Count));
							}
							if (!BxCoreUtility.IsEmpty(bomItem.Feature))
							{
								feature = bomItem.Feature;
							}
							// The resource check is called before valid is read, so it runs and
							// reports its errors even when an earlier check has already failed.
							valid = ImporterUtility.IsPmxResourceValid(dal, tx, bomItem, csvBom.BomHeader.ProdNo, errorList, this) && valid;
							// Operation Break Type
							if (!Enum.IsDefined(typeof(BxPPSDataSets.BxPPSDataSet.VVOperationBreakTypeEnum), BxCoreUtility.IntParse(bomItem.OperationBreak)))
							{
								valid = false;
								ImporterUtility.AddResultToList(errorList, 'C', bomItem.CsvLineNumber, csvBom.BomHeader.ProdNo, L.BoMImporterOutOfRangeFormat(L.OperationBreakType, bomItem.OperationBreak));
							}
							// Does the Operation Time UOM exist?
							if (!BxCoreUtility.IsEmpty(bomItem.OperationTimeUoM))
							{
								// A named operation time unit must exist. An empty one is skipped.
								BxPPSDataSets.BxPPSDataSet.TimeUnitsRow tuRow = this.TimeUnitsGetByKey(tx.DBConnectionParams, bomItem.OperationTimeUoM);
								if (tuRow == null)
								{
									valid = false;
									ImporterUtility.AddResultToList(errorList, 'C', bomItem.CsvLineNumber, csvBom.BomHeader.ProdNo, L.BoMImporterInvalidFormat(L.OperationTimeUOM, bomItem.OperationTimeUoM));
								}
							}
							// Is the Allocation Window UOM valid
							if (!BxCoreUtility.IsEmpty(bomItem.AllocationWindowUoM) && !bomItem.AllocationWindowUoM.ToUpper().Equals("<NULL>"))
							{
								// "<NULL>" is exempt from this lookup because the update step
								// treats it as clearing the unit.
								BxPPSDataSets.BxPPSDataSet.TimeUnitsRow tuRow = this.TimeUnitsGetByKey(tx.DBConnectionParams, bomItem.AllocationWindowUoM);
								if (tuRow == null)
								{
									valid = false;
									ImporterUtility.AddResultToList(errorList, 'C', bomItem.CsvLineNumber, csvBom.BomHeader.ProdNo, L.BoMImporterInvalidFormat(L.AllocationWindowUOM, bomItem.AllocationWindowUoM));
								}
							}
						}

						// Outsourcing data is checked on every item line, not only on operations.
						// The call comes first for the same reason as the resource check.
						valid = ImporterUtility.isCsvOutsourceInfoValid(dal, tx, bomItem, BxCoreUtility.DoubleToDecimal(csvBom.BomHeader.Quantity), itemCodes, csvBom.BomHeader.ProdNo, errorList, this) && valid;
						#endregion
						break;
					case 'R':
						#region validate Resource line
						// For resource lines, only the warehouse is checked.
						CSVResourceLine resLine = (CSVResourceLine) line;
						// is the Warehouse valid?
						if (!BxCoreUtility.IsEmpty(resLine.Warehouse) && !WarehousesExists(tx.DBConnectionParams, resLine.Warehouse))
						{
							valid = false;
							ImporterUtility.AddResultToList(errorList, 'C', resLine.CsvLineNumber, csvBom.BomHeader.ProdNo, L.BoMImporterCantBeFoundFormat(L.Warehouse, resLine.Warehouse));
						}
						#endregion
						break;
					// 'T' lines are accepted without any checks.
					case 'T':
						break;
					default:
						// Any other line type is reported, using the raw type character.
						valid = false;
						ImporterUtility.AddResultToList(errorList, 'C', line.CsvLineNumber, csvBom.BomHeader.ProdNo, L.BoMImporterInvalidFormat(L.ItemType, line.LineType.ToString()));
						break;
				}
			}
			// The flag is false if any check in this method failed. Problems reported only by
			// ValidateBoMRowTypes leave it unchanged.
			return valid;
		}

		#endregion
	}

	#endregion
}
