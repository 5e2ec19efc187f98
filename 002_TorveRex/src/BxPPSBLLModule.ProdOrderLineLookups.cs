/*
 * Holds two kinds of code for production orders. The first kind is a write routine,
 * ProductionOrderOperationCreateOrUpdateInner, which works inside a transaction the caller owns.
 * It either creates a production order operation or brings a stored one in line with the incoming
 * object, covering its resource requirements, suppliers, parameters and cost amounts. The second
 * kind is a set of read-only lookups for order lines, products, warehouses and purchase orders.
 * Each lookup gets a DAL module and a read-only ADO.NET transaction for the session and disposes
 * both through using blocks. On failure it rolls back and rethrows the message wrapped around the
 * original exception.
 */
using System;
using System.Collections.Generic;



using SAPbobsCOM;

using BxLibCore;
using BxLib;

using BxDALInterfaces;

using BxPPS_DAL;
using BxPPSDALModules;

using BxPPSDataSets;
using BxPPSDataSets.DataObjects;

namespace TorveRex
{
	public partial class BxPPSBLLModule : BxBLLModule
	{
		/// <summary>
		/// Takes the incoming object tree in oper and the stored version in current, and uses
		/// current only to choose update or create. The three create flags take effect only in the
		/// create branch. In the update branch each child collection is compared with what the
		/// database holds, so rows are inserted, updated or removed. The transaction is not
		/// committed here, so the caller decides commit or rollback.
		/// </summary>
		private void ProductionOrderOperationCreateOrUpdateInner(BxPPSDataObjectSet.ProductionOrderOperationObjectRow oper, bool createResReq, bool createSuppliers, bool createParameters,
				BxPPSDALModule dal, BxIADONETTransaction tx, BxPPSDataObjectSet.ProductionOrderOperationObjectRow current)
		{
			// Copies the object tree into a detached working row from a fresh table, because the
			// DAL calls below take data rows, not data objects.
			BxPPSDataSet.ProductionOrderOperationRow operRow = BxPPSDataSet.Me.NewProductionOrderOperationDataTable().NewProductionOrderOperationRow();
			oper.SaveToDataRowWithAllProperties(operRow);

			bool isExisting = (current != null);

			// Turns empty strings into nulls on the operation row and on every child row before
			// anything is written, so stored values stay consistent.
			BxCoreUtility.NullifyEmptyStrings(operRow);
			if (operRow.ResourceRequirements != null)
			{
				foreach (BxPPSDataSet.ProductionOrderOperationResourceRequirementsRow resReqRow in operRow.ResourceRequirements)
					BxCoreUtility.NullifyEmptyStrings(resReqRow);
			}
			if (operRow.Suppliers != null)
			{
				foreach (BxPPSDataSet.ProductionOrderOperationSuppliersRow supRow in operRow.Suppliers)
					BxCoreUtility.NullifyEmptyStrings(supRow);
			}
			if (operRow.Parameters != null)
			{
				foreach (BxPPSDataSet.ProductionOrderOperationParametersRow paramRow in operRow.Parameters)
					BxCoreUtility.NullifyEmptyStrings(paramRow);
			}

			if (isExisting)
			{
				// The operation row is updated first; the child rows below all point at
				// operRow.Code.
				tx.UpdateDataRow(operRow);

				List<BxPPSDataSet.ProductionOrderOperationResourceRequirementsRow> rowsToRemove = new List<BxPPSDataSet.ProductionOrderOperationResourceRequirementsRow>();

				// Loads the stored requirements of every resource type except ONLY_NECESSARY. That
				// type is handled on its own further down, because at most one stored row of it is
				// reused.
				string resReqWhere = BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ProductionOrderOperationResourceRequirements.ProductionOrderOperationIDColumn, operRow.Code)
					+ " AND " + BxModuleBase.ClauseNE(BxPPSDataSet.Me.ProductionOrderOperationResourceRequirements.ResourceTypeColumn, BxPPSDataSet.VVOperationResourceType.ToInt(BxPPSDataSet.VVOperationResourceTypeEnum.ONLY_NECESSARY));
				BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectList resReqs = dal.ProdOrderOperationsRequirementsQuery(tx, resReqWhere, null);
				BxPPSDataSet.ProductionOrderOperationResourceRequirementsDataTable storedRequirements = BxPPSDataSet.Me.NewProductionOrderOperationResourceRequirementsDataTable();
				resReqs.SaveToDataTableWithAllProperties(storedRequirements);

				// Example: stored codes are A and B, and the incoming rows are A, B flagged
				// deleted, and a new row X. A is updated, B is removed, and X gets a new sequence
				// number and is inserted.
				foreach (BxPPSDataSet.ProductionOrderOperationResourceRequirementsRow rowResReq in operRow.ResourceRequirements)
				{
					if (rowResReq.ResourceType == BxPPSDataSet.VVOperationResourceTypeEnum.ONLY_NECESSARY) continue;
					BxPPSDataSet.ProductionOrderOperationResourceRequirementsRow found = storedRequirements.FindByCode(rowResReq.Code);
					if (found == null)
					{
						// A row that was added and then deleted on the client never reached the
						// database, so there is nothing to insert.
						if (rowResReq.HasBeenDeleted) continue;
						rowResReq.Name = rowResReq.Code = GetNextSequenceNumber(tx.DBConnectionParams).ToString();
						rowResReq.ProductionOrderOperationID = operRow.Code;
						tx.InsertDataRow(rowResReq);
					}
					else
					{
						// Reuses the stored code so that the update hits the existing record, and
						// keeps Name equal to Code as on insert.
						rowResReq.Name = rowResReq.Code = found.Code;
						if (rowResReq.HasBeenDeleted)
						{
							tx.RemoveDataRow(rowResReq);
						}
						else
						{
							tx.UpdateDataRow(rowResReq);
						}
					}
				}

				// Stored rows with no incoming row of the same code are collected and removed
				// after the scan of storedRequirements has finished. Rows inserted above already
				// carry new codes, so they are not among the stored rows scanned here.
				foreach (BxPPSDataSet.ProductionOrderOperationResourceRequirementsRow previous in storedRequirements)
				{
					if (operRow.ResourceRequirements.FindByCode(previous.Code) == null)
					{
						rowsToRemove.Add(previous);
					}
				}

				foreach (BxPPSDataSet.ProductionOrderOperationResourceRequirementsRow del in rowsToRemove)
				{
					tx.RemoveDataRow(del);
				}

				// Looks up stored ONLY_NECESSARY rows. The first one found, if any, has its code
				// reused by every incoming ONLY_NECESSARY row.
				resReqWhere = BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ProductionOrderOperationResourceRequirements.ProductionOrderOperationIDColumn, operRow.Code)
					+ " AND " + BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ProductionOrderOperationResourceRequirements.ResourceTypeColumn, BxPPSDataSet.VVOperationResourceType.ToInt(BxPPSDataSet.VVOperationResourceTypeEnum.ONLY_NECESSARY));
				resReqs = dal.ProdOrderOperationsRequirementsQuery(tx, resReqWhere, null);

				foreach (BxPPSDataSet.ProductionOrderOperationResourceRequirementsRow onlyNeed in operRow.ResourceRequirements)
				{
					if (onlyNeed.ResourceType != BxPPSDataSet.VVOperationResourceTypeEnum.ONLY_NECESSARY) continue;

					// PARENT!
					onlyNeed.ProductionOrderOperationID = operRow.Code;

					// With no stored ONLY_NECESSARY row, each incoming one gets a new sequence
					// code and is inserted. Otherwise each incoming one takes the code of the
					// first stored row and updates it.
					if (resReqs.Count == 0)
					{
						onlyNeed.Name = onlyNeed.Code = GetNextSequenceNumber(tx.DBConnectionParams).ToString();
						tx.InsertDataRow(onlyNeed);
					}
					else
					{
						onlyNeed.Name = onlyNeed.Code = resReqs[0].Code;
						tx.UpdateDataRow(onlyNeed);
					}
				}

				List<BxPPSDataSet.ProductionOrderOperationSuppliersRow> rowsToRemoveSuppliers = new List<BxPPSDataSet.ProductionOrderOperationSuppliersRow>();

				// Suppliers are matched by SupplierCode, not by row Code, so incoming supplier
				// rows need no stored code to be recognised.
				resReqWhere = BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ProductionOrderOperationSuppliers.ProductionOrderOperationIDColumn, operRow.Code);
				BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectList suppliersObjs = dal.ProdOrderOperationSuppliersQuery(tx, resReqWhere, null);
				BxPPSDataSet.ProductionOrderOperationSuppliersDataTable suppliersSet = BxPPSDataSet.Me.NewProductionOrderOperationSuppliersDataTable();
				suppliersObjs.SaveToDataTableWithAllProperties(suppliersSet);

				// Indexes the stored suppliers by supplier code. If two stored rows share a code,
				// only the first is used for matching.
				BxDictionary<string, BxPPSDataSet.ProductionOrderOperationSuppliersRow> databaseSuppliersBySupplierCode = new BxDictionary<string, BxPPSDataSet.ProductionOrderOperationSuppliersRow>(BxCoreUtility.DictionaryEqualityComparer);
				foreach (BxPPSDataSet.ProductionOrderOperationSuppliersRow supRow in suppliersSet)
				{
					if (!databaseSuppliersBySupplierCode.ContainsKey(supRow.SupplierCode))
						databaseSuppliersBySupplierCode.Add(supRow.SupplierCode, supRow);
				}

				// Example: the database holds S1 under code 10 and S2 under code 11, and the
				// incoming rows are S1 and S3. S1 takes code 10 and is updated, S3 gets a new
				// sequence code and is inserted, and S2 is removed below.
				foreach (BxPPSDataSet.ProductionOrderOperationSuppliersRow supRow in operRow.Suppliers)
				{
					BxPPSDataSet.ProductionOrderOperationSuppliersRow foundSupRow;
					if (!databaseSuppliersBySupplierCode.TryGetValue(supRow.SupplierCode, out foundSupRow))
					{
						supRow.Name = supRow.Code = GetNextSequenceNumber(tx.DBConnectionParams).ToString();
						supRow.ProductionOrderOperationID = operRow.Code;
						tx.InsertDataRow(supRow);
					}
					else
					{
						supRow.Name = supRow.Code = foundSupRow.Code;
						tx.UpdateDataRow(supRow);
					}
				}

				// Builds the same index over the incoming suppliers, so a stored row is kept when
				// any incoming row has its supplier code.
				BxDictionary<string, BxPPSDataSet.ProductionOrderOperationSuppliersRow> operSuppliersBySupplierCode = new BxDictionary<string, BxPPSDataSet.ProductionOrderOperationSuppliersRow>(BxCoreUtility.DictionaryEqualityComparer);
				foreach (BxPPSDataSet.ProductionOrderOperationSuppliersRow supRow in operRow.Suppliers)
				{
					if (!operSuppliersBySupplierCode.ContainsKey(supRow.SupplierCode))
						operSuppliersBySupplierCode.Add(supRow.SupplierCode, supRow);
				}

				foreach (BxPPSDataSet.ProductionOrderOperationSuppliersRow databaseSupRow in suppliersSet)
				{
					if (!operSuppliersBySupplierCode.ContainsKey(databaseSupRow.SupplierCode))
					{
						rowsToRemoveSuppliers.Add(databaseSupRow);
					}
				}

				foreach (BxPPSDataSet.ProductionOrderOperationSuppliersRow delSupRow in rowsToRemoveSuppliers)
				{
					tx.RemoveDataRow(delSupRow);
				}

				List<BxPPSDataSet.ProductionOrderOperationParametersRow> rowsToRemoveParameters = new List<BxPPSDataSet.ProductionOrderOperationParametersRow>();

				// Parameters are matched by row Code, against the stored parameters of this
				// operation.
				BxPPSDataSet.ProductionOrderOperationParametersDataTable databaseParameters = ProdOrderOperationParametersQueryByObjEntryInsideTransaction(dal, tx, operRow.Code);

				// An incoming parameter with no stored match gets a new sequence code and is
				// inserted.
				foreach (BxPPSDataSet.ProductionOrderOperationParametersRow paramRow in operRow.Parameters)
				{
					BxPPSDataSet.ProductionOrderOperationParametersRow databaseParameterRow = databaseParameters.FindByCode(paramRow.Code);
					if (databaseParameterRow == null)
					{
						paramRow.Name = paramRow.Code = GetNextSequenceNumber(tx.DBConnectionParams).ToString();
						paramRow.ProductionOrderOperationID = operRow.Code;
						tx.InsertDataRow(paramRow);
					}
					else
					{
						// A matched parameter flagged HasBeenDeleted is not removed. It is written
						// back with IsDeleted set to true.
						if (paramRow.HasBeenDeleted)
							paramRow.IsDeleted = true;
						tx.UpdateDataRow(paramRow);
					}
				}

				// Stored parameters whose code is missing from the incoming set are removed
				// outright.
				foreach (BxPPSDataSet.ProductionOrderOperationParametersRow databaseParamRow in databaseParameters)
				{
					if (operRow.Parameters.FindByCode(databaseParamRow.Code) == null)
					{
						rowsToRemoveParameters.Add(databaseParamRow);
					}
				}

				foreach (BxPPSDataSet.ProductionOrderOperationParametersRow delParRow in rowsToRemoveParameters)
				{
					tx.RemoveDataRow(delParRow);
				}
			}
			else
			{
				// Loads the null-normalised values back into oper, so the creation routine gets
				// nulls where the caller sent empty strings.
				oper.LoadFromDataRowWithAllProperties(operRow);
				ProdOrderOperationCreateNew(tx, oper, createResReq, createSuppliers, createParameters);

				// Cost amounts of a new operation are marked with MaCCCostAmountSetAllAdded before
				// the cost-amount update below, which runs on both branches.
				if (oper.CostAmounts != null)
					MaCCCostAmountSetAllAdded(oper.CostAmounts);
			}

			// Deletes the temporary working row and drops the reference to it. The cost-amount
			// update that follows works on oper, not on this row.
			operRow.Delete(); operRow = null;
			if (oper.CostAmounts != null)
				MaCCCostAmountUpdateInsideTransaction(dal, tx, BxPPSDataSet.MaCCCostAmountRow.ParentEnum.PRODORD_OPER, oper.Code, oper.CostAmounts);
		}

		/// <summary>
		/// Maps each production order line BxID to VisualOrderSBO + 1. For example, a stored
		/// VisualOrderSBO of 0 comes back as 1. A null or empty list gives an empty dictionary, and
		/// the transaction is still committed.
		/// </summary>
		public virtual BxDictionary<string, int> ProdOrderLineGetVisualLineNumberByObjEntries(BxDBConnectionParams session, List<string> objEntries)
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{
						BxDictionary<string, int> dict = new BxDictionary<string, int>();

						if (objEntries != null && objEntries.Count > 0)
						{
							string prodordLinesFilter = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn, objEntries);
							BxPPSDataSet.ProductionOrders_LinesDataTable prodordLines = tx.QueryDataTable<BxPPSDataSet.ProductionOrders_LinesDataTable>(prodordLinesFilter, null);
							foreach (BxPPSDataSet.ProductionOrders_LinesRow row in prodordLines)
							{
								// If a BxID matches more than one line, only the first row
								// returned is kept.
								if (!dict.ContainsKey(row.BxID))
									dict.Add(row.BxID, row.VisualOrderSBO + 1);
							}
							// Frees the queried table once its values have been copied into the
							// dictionary.
							BxPPSDataSet.ClearDisposeNullDataTable(prodordLines);
						}

						tx.Commit();

						return dict;
					}
					catch (Exception exc)
					{
						// Every method in this file rolls back and then throws a new Exception
						// with the same message and the original as its inner exception, so
						// callers see one exception type.
						tx.Rollback();
						throw new Exception(exc.Message, exc);
					}
				}
			}
		}

		/// <summary>
		/// Gives the visual line number (VisualOrderSBO + 1) for a single line BxID. An empty id
		/// returns 0 without opening a connection, and so does an id that matches no line.
		/// </summary>
		public virtual int ProdOrderLineGetVisualLineNumberByObjEntry(BxDBConnectionParams session, string objEntry)
		{
			if (BxCoreUtility.IsEmpty(objEntry)) return 0;
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{
						string prodordLineFilter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn, objEntry);
						BxPPSDataSet.ProductionOrders_LinesDataTable prodordLines = tx.QueryDataTable<BxPPSDataSet.ProductionOrders_LinesDataTable>(prodordLineFilter, null);
						if (prodordLines == null || prodordLines.Count == 0) return 0;

						return prodordLines[0].VisualOrderSBO + 1;
					}
					catch (Exception exc)
					{
						tx.Rollback();
						throw new Exception(exc.Message, exc);
					}
				}
			}
		}

		/// <summary>
		/// Passes the request to the DAL method of the same name inside a read-only transaction,
		/// and returns its row as it comes.
		/// </summary>
		public virtual BxPPSDataObjectSet.ProductionOrders_LinesObjectRow ProdOrderLineGetLastOperationForDocEntry(BxDBConnectionParams session, int docEntry)
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{
						BxPPSDataObjectSet.ProductionOrders_LinesObjectRow output = dal.ProdOrderLineGetLastOperationForDocEntry(tx, docEntry);
						tx.Commit();
						return output;
					}
					catch (Exception exc)
					{
						tx.Rollback();
						throw new Exception(exc.Message, exc);
					}
				}
			}
		}

		/// <summary>
		/// Scales the outsourced share of the order's MAIN line up to the whole order's planned
		/// quantity. It throws if either the order or that line is missing.
		/// </summary>
		public virtual void ProdOrderMainProductGetPlannedOutsourcedQuantity(BxDBConnectionParams session, string productId, out decimal plannedOutsourcedQuantity)
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{
						string prodordFilter = BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ProductionOrders.BxIDColumn, productId);
						BxPPSDataObjectSet.ProductionOrdersObjectRow prodord = dal.ProdOrderQuery(tx, prodordFilter, null);
						if (prodord == null) throw new Exception(BxPPSLocalization.L.NoProductLineNorProductionOrderFoundForIDFormat(productId));

						// The MAIN line is the one that matches the order's absolute entry, the
						// order's milestone group, and the MAIN row type.
						string prodordLineFilter = BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.DocumentAbsoluteEntrySBOColumn, prodord.AbsoluteEntrySBO)
							+ " AND " + BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.MilestoneGroupColumn, prodord.MilestoneGroup)
							+ " AND " + BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.RowTypeColumn, BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSet.VVBOMRowTypeEnum.MAIN))
							;
						BxPPSDataObjectSet.ProductionOrders_LinesObjectRow prodordLine = dal.ProdOrderLineQuery(tx, prodordLineFilter, null);
						if (prodordLine == null) throw new Exception("No ProdOrder Line found for filter: " + prodordLineFilter);

						// Example: a line with PlannedOutsourcedQuantity 20 and PlannedQuantitySBO
						// 80 gives a ratio of 0.25. With an order PlannedQuantitySBO of 200, the
						// result is 50.
						decimal outsourcedRatio = prodordLine.PlannedOutsourcedQuantity / prodordLine.PlannedQuantitySBO;
						plannedOutsourcedQuantity = outsourcedRatio * prodord.PlannedQuantitySBO;

						tx.Commit();
					}
					catch (Exception exc)
					{
						tx.Rollback();
						throw new Exception(exc.Message, exc);
					}
				}
			}
		}

		/// <summary>
		/// Treats productId first as a production order line BxID and then as a production order
		/// BxID. It returns the item number and translated name of whichever matches first, and
		/// throws a localized error if neither does.
		/// </summary>
		public virtual void ProdOrderProductGetProductCodeAndNameForBxID(BxDBConnectionParams session, string productId, out string productCode, out string productName)
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{
						string prodordLineFilter = BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn, productId);
						BxPPSDataObjectSet.ProductionOrders_LinesObjectRow prodordLine = dal.ProdOrderLineQuery(tx, prodordLineFilter, null);
						if (prodordLine != null)
						{
							productCode = prodordLine.ItemNoSBO;
							productName = prodordLine.ItemNameTrans;
						}
						else
						{
							string prodordFilter = BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ProductionOrders.BxIDColumn, productId);
							BxPPSDataObjectSet.ProductionOrdersObjectRow prodord = dal.ProdOrderQuery(tx, prodordFilter, null);
							if (prodord == null) throw new Exception(BxPPSLocalization.L.NoProductLineNorProductionOrderFoundForIDFormat(productId));
							productCode = prodord.ItemNoSBO;
							productName = prodord.ItemNameTrans;
						}

						tx.Commit();
					}
					catch (Exception exc)
					{
						tx.Rollback();
						throw new Exception(exc.Message, exc);
					}
				}
			}
		}

		/// <summary>
		/// Resolves the completed and rejected warehouses for a line BxID, or for an order BxID
		/// when no line matches. Each warehouse left empty on the line is taken from the parent
		/// order.
		/// </summary>
		public virtual void ProdOrderProductGetWarehousesForBxID(BxDBConnectionParams session, string productId, out string completedWarehouse, out string rejectedWarehouse)
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{
						string prodordLineFilter = BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn, productId);
						BxPPSDataObjectSet.ProductionOrders_LinesObjectRow prodordLine = dal.ProdOrderLineQuery(tx, prodordLineFilter, null);
						if (prodordLine != null)
						{
							completedWarehouse = prodordLine.WarehouseSBO;
							rejectedWarehouse = prodordLine.RejectedWarehouse;

							if (BxCoreUtility.IsEmpty(completedWarehouse))
							{
								// The parent order is found by the line's document absolute entry.
								// Each of the two fallbacks runs its own query.
								string parentOrderFilter = BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ProductionOrders.AbsoluteEntrySBOColumn, prodordLine.DocumentAbsoluteEntrySBO);
								BxPPSDataObjectSet.ProductionOrdersObjectRow parentOrder = dal.ProdOrderQuery(tx, parentOrderFilter, null);
								completedWarehouse = parentOrder.WarehouseSBO;
							}
							if (BxCoreUtility.IsEmpty(rejectedWarehouse))
							{
								string parentOrderFilter = BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ProductionOrders.AbsoluteEntrySBOColumn, prodordLine.DocumentAbsoluteEntrySBO);
								BxPPSDataObjectSet.ProductionOrdersObjectRow parentOrder = dal.ProdOrderQuery(tx, parentOrderFilter, null);
								rejectedWarehouse = parentOrder.RejectedWarehouse;
							}
						}
						else
						{
							string prodordFilter = BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ProductionOrders.BxIDColumn, productId);
							BxPPSDataObjectSet.ProductionOrdersObjectRow prodord = dal.ProdOrderQuery(tx, prodordFilter, null);
							// Neither a line nor an order matched the id, so the localized
							// not-found message is thrown.
							if (prodord == null) throw new Exception(BxPPSLocalization.L.NoProductLineNorProductionOrderFoundForIDFormat(productId));
							completedWarehouse = prodord.WarehouseSBO;
							rejectedWarehouse = prodord.RejectedWarehouse;
						}

						tx.Commit();
					}
					catch (Exception exc)
					{
						tx.Rollback();
						throw new Exception(exc.Message, exc);
					}
				}
			}
		}

		/// <summary>
		/// Returns the production order lines that point to the given operation through
		/// OperationReference. Only SELECTABLE or MILESTONE rows whose item type is PROD are
		/// returned, sorted by BxID.
		/// </summary>
		public virtual BxPPSDataObjectSet.ProductionOrders_LinesObjectList ProdOrderProductLinesQueryForOperationCode(BxDBConnectionParams session, string operationCode)
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{
						string filter = BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.OperationReferenceColumn, operationCode)
							+ " AND " + BxPPSDataSet.Me.ProductionOrders_Lines.RowTypeColumn.ColumnName + " in (" + BxCoreUtility.ToSQLString(BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSet.VVBOMRowTypeEnum.SELECTABLE)) + ", " + BxCoreUtility.ToSQLString(BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSet.VVBOMRowTypeEnum.MILESTONE)) + ")";
						filter += " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.ItemTypeSBOColumn, BxPPSDataSet.VVBOMItemType.ToInt(BxPPSDataSet.VVBOMItemTypeEnum.PROD));
						string sorter = BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn.ColumnName;
						BxPPSDataSet.ProductionOrders_LinesDataTable lines = tx.QueryDataTable<BxPPSDataSet.ProductionOrders_LinesDataTable>(filter, sorter);

						BxPPSDataObjectSet.ProductionOrders_LinesObjectList objs = new BxPPSDataObjectSet.ProductionOrders_LinesObjectList();
						// Copies the queried rows into a data object list, so callers get objects
						// rather than the DataTable.
						objs.LoadFromDataTableWithAllProperties(lines);

						tx.Commit();
						return objs;
					}
					catch (Exception exc)
					{
						tx.Rollback();
						throw new Exception(exc.Message, exc);
					}
				}
			}
		}

		/// <summary>
		/// Returns purchase orders that are not cancelled, sorted by DocNum, as a DataTable. Each
		/// optional argument adds one more AND condition to the filter.
		/// </summary>
		public virtual BxPPSDataSet.PurchaseOrdersDataTable PurchaseOrdersQueryNonCanceled(BxDBConnectionParams session, string where, bool onlyOpen, bool onlyFromBX, string supplierCode, int series)
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{
						string filter = BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PurchaseOrders.CancelledSBOColumn, false);
						// The caller's where text is appended as it is, after the cancelled check.
						if (!BxCoreUtility.IsEmpty(where)) filter += " AND " + where;
						if (onlyOpen) filter += " AND " + BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PurchaseOrders.DocStatusSBOColumn, BxPPSDataSet.VVPurchaseOrderStatus.ToString(BxPPSDataSet.VVPurchaseOrderStatusEnum.OPEN));
						// onlyFromBX keeps only orders that have a BxID value.
						if (onlyFromBX) filter += " AND " + BxPPSDataSet.Me.PurchaseOrders.BxIDColumn.ColumnName + " IS NOT NULL";
						if (!BxCoreUtility.IsEmpty(supplierCode)) filter += " AND " + BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PurchaseOrders.CardCodeSBOColumn, supplierCode);
						// The series condition is added only when BxCoreUtility.IsEmpty reports
						// the series value as not empty.
						if (!BxCoreUtility.IsEmpty(series)) filter += " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PurchaseOrders.SeriesSBOColumn, series);
						string sorter = BxPPSDataSet.Me.PurchaseOrders.DocNumSBOColumn.ColumnName;
						BxPPSDataSet.PurchaseOrdersDataTable data = tx.QueryDataTable<BxPPSDataSet.PurchaseOrdersDataTable>(filter, sorter);
						tx.Commit();
						return data;
					}
					catch (Exception exc)
					{
						tx.Rollback();
						throw new Exception(exc.Message, exc);
					}
				}
			}
		}
	}
}
