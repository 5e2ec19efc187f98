/*
 * Business-layer methods for manufacturing operations and related lookups: items, PDC terminals,
 * employees, bin locations, batch and serial numbers, and document numbers. Most methods share one
 * pattern: get a DAL module for the session, open a read-only ADO.NET transaction, delegate to the
 * DAL, commit, and on any exception roll back and rethrow with the original as inner exception.
 * The one write path opens a DI transaction and a read-only transaction together and hands both to
 * an in-transaction worker. The worker validates one operation row, resolves its code, and builds
 * a single work-center requirement row. It then creates, updates or duplicates the item, writes
 * cost amounts and item parameters, and finally saves the operation, requirement,
 * child-requirement and parameter tables in that order.
 */
using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxLibCore;
using BxPPSDataSets;
using BxPPSDALModules;
using BxPPSDataSets.DataObjects;
using BxPPSLocalization;

namespace TorveRex
{
	public partial class BxPPSBLLModule : BxBLLModule
	{
		/// <summary>
		/// Returns the group name for an item group code. Unlike the other readers here, it never
		/// calls Commit on success and leaves closing the transaction to the using block.
		/// </summary>
		public virtual string ItemGroupGetNameByGroupCode(BxDBConnectionParams session, int itemGroupCode)
		{
			using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(session))
			{
				try
				{
					return dal.ItemGroupGetNameByGroupCode(tx, itemGroupCode);
				}
				catch (Exception ex)
				{
					// The transaction is rolled back before the wrapped exception is thrown; the
					// inner exception keeps the DAL's original error.
					tx.Rollback();
					throw new Exception("Error in ItemGroupGetCodeByGroupName", ex);
				}
			}
		}
		/// <summary>
		/// Public entry for saving one manufacturing operation and its item. It owns both
		/// transactions: writes go through the DI transaction and reads through the read-only one.
		/// The three using blocks dispose in reverse order.
		/// </summary>
		public virtual void ManufacturingOperationItemsCreateOrUpdate(BxDBConnectionParams session, BxPPSDataSet.ManufacturingOperationDataTable operationsToCreate, BxPPSDataSet.ItemsRow itemToDuplicate, BxPPSDataObjectSet.MaCCCostAmountObjectList costAmountRowsToAddOrUpdate, string warehouseCode, string valuationMethod)
		{
			using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxISBODITransaction tx = StartSBODITransaction(dal, session, false))
			using (BxIADONETTransaction readOnlyTx = StartADONETReadOnlyTransaction(dal, session))
			{
				try
				{
					// Commit order matters: the DI transaction is committed first, and the
					// read-only one only if it is still open afterwards.
					ManufacturingOperationItemsCreateOrUpdateInTransaction(dal, tx, readOnlyTx, operationsToCreate, itemToDuplicate, costAmountRowsToAddOrUpdate, warehouseCode, valuationMethod);
					tx.Commit();
					if (readOnlyTx.InTransaction) readOnlyTx.Commit();
				}
				catch (Exception ex)
				{
					// Each rollback runs only while its transaction still reports InTransaction,
					// and the failure is rethrown wrapped.
					if (tx.InTransaction) tx.Rollback();
					if (readOnlyTx != null && readOnlyTx.InTransaction) readOnlyTx.Rollback();
					throw new Exception("Error in ManufacturingOperationItemsCreateOrUpdate", ex);
				}
			}
		}
		/// <summary>
		/// Does the work of ManufacturingOperationItemsCreateOrUpdate inside transactions the
		/// caller opened and will commit. Preconditions: at most one row in operationsToCreate, and
		/// both transactions open.
		/// </summary>
		protected virtual void ManufacturingOperationItemsCreateOrUpdateInTransaction(BxPPSDALModule dal, BxISBODITransaction tx, BxIADONETTransaction readOnlyTx, BxPPSDataSet.ManufacturingOperationDataTable operationsToCreate, BxPPSDataSet.ItemsRow itemToDuplicate, BxPPSDataObjectSet.MaCCCostAmountObjectList costAmountRowsToAddOrUpdate, string warehouseCode, string valuationMethod)
		{
			// The session is taken from the write transaction so that sequence numbers and lookups
			// use the same connection parameters.
			BxDBConnectionParams session = tx.DBConnectionParams;
			// Collects the single work-center requirement built for the operation; it is saved
			// only after the loop.
			var createdItemWorkCenterCombinations = BxPPSDataSet.Me.NewOperationResourceRequirementsDataTable();
			// More than one row is rejected before any validation. An empty table passes and only
			// leads to saving empty tables.
			if (operationsToCreate.Count > 1) throw new Exception(L.CanOnlyCreateOneManufacturingOperationAtTime);
			foreach (BxPPSDataSet.ManufacturingOperationRow operationRow in operationsToCreate)
			{
				// Validation runs in this order, and the first failing rule throws a
				// BxUserException naming the operation. An AllocationWindow of -1 fails here; 0
				// passes and, by the later rule, needs no UoM.
				if (operationRow.AllocationWindow < 0.0m)
				{
					throw new BxUserException(L.AllocationWindowTimeIsNegativeForOperationFormat(operationRow.Name));
				}
				if (BxCoreUtility.IsEmpty(operationRow.WorkCenterFeatureTrans))
				{
					throw new BxUserException(L.WorkCenterFeatureIsEmptyForOperationFormat(operationRow.Name));
				}
				if (BxCoreUtility.IsEmpty(operationRow.OperationTimeUoM))
				{
					throw new BxUserException(L.OperationTimeUoMIsEmptyForOperationFormat(operationRow.Name));
				}
				if (operationRow.OperationBreak == BxPPSDataSet.VVOperationBreakTypeEnum.Empty)
				{
					throw new BxUserException(L.OperationBreakIsEmptyForOperationFormat(operationRow.Name));
				}
				if (operationRow.IsMandatoryWorkCenterTrans && BxCoreUtility.IsEmpty(operationRow.PreferredWorkCenterTrans))
				{
					throw new BxUserException(L.WorkCenterIsMandatoryButEmptyForOperationFormat(operationRow.Name));
				}
				// A '*' in the name is refused because ManufacturingOperationSearch treats '*' as
				// a wildcard and turns it into '%'.
				if (operationRow.Name.Contains("*")) throw new BxUserException(L.ManufacturingOperationHasInvalidCodeFormat(operationRow.Name));
				// A unit is required only for a positive gap. For example, TeardownGap 0 with an
				// empty UoM passes, while 2 with an empty UoM throws.
				if (operationRow.TeardownGap > 0.0m && BxCoreUtility.IsEmpty(operationRow.TeardownGapUoM)) throw new BxUserException(L.TeardownGapUoMHasnotBeenDefinedForOperationFormat(operationRow.Name));
				if (operationRow.AllocationWindow > 0.0m && BxCoreUtility.IsEmpty(operationRow.AllocationWindowUoM)) throw new BxUserException(L.AllocationWindowUoMHasNotBeenDefinedForOperationFormat(operationRow.Name));
				// The operation is looked up by its Name used as item code. If it exists, its Code
				// is reused and the row state is reset, so a re-save keeps the existing key.
				// Otherwise a fresh sequence number becomes the Code.
				BxPPSDataSet.ManufacturingOperationRow itemRow = ManufacturingOperationGetByItemCode(session, operationRow.Name);
				if (itemRow != null)
				{
					operationRow.Code = itemRow.Code;
					BxCoreUtility.SetRowStateAddedOrModified(operationRow, true);
				}
				else operationRow.Code = BxPPS_BLL.BxPPS_BLLModulesManager.Get(session).GetSequenceService().GetNextNumber();
				// Looks for an existing requirement for this operation name. If none exists, a new
				// row gets one sequence number as both Code and Name and is linked through
				// OperationCode.
				var op = _OperationWorkCenterRequirementFindForOpCode(dal, readOnlyTx, operationRow.Name, false);
				bool existing = false;
				if (op == null)
				{
					op = createdItemWorkCenterCombinations.NewOperationResourceRequirementsRow();
					op.Code = op.Name = BxPPS_BLL.BxPPS_BLLModulesManager.Get(session).GetSequenceService().GetNextNumber();
					op.OperationCode = operationRow.Name;
				}
				else
				{
					// A found requirement is cloned into a row of the local table so it can be
					// added there below. Its edited copy is then saved instead of the row that was
					// read.
					BxPPSDataSet.OperationResourceRequirementsRow tmpOp = createdItemWorkCenterCombinations.NewOperationResourceRequirementsRow();
					BxCoreUtility.CloneRowTyped(op, tmpOp);
					op = tmpOp;
					existing = true;
				}
				// Work-center settings are copied from the operation's Trans columns, and the
				// resource type is always set to WorkCenter.
				op.Feature = operationRow.WorkCenterFeatureTrans;
				op.FeatureNameTrans = operationRow.WorkCenterFeatureNameTrans;
				op.IsMandatoryResource = operationRow.IsMandatoryWorkCenterTrans;
				op.PreferredWorkCenter = operationRow.PreferredWorkCenterTrans;
				op.PreferredResourceNameTrans = operationRow.PreferredWorkCenterNameTrans;
				op.ResourceType = BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter;
				createdItemWorkCenterCombinations.AddOperationResourceRequirementsRow(op);
				// An existing requirement means the item already exists, so only an item update
				// runs. A new requirement either creates or updates the item, or duplicates it
				// from itemToDuplicate when one is given.
				if (existing)
				{
					BxCoreUtility.SetRowStateAddedOrModified(op, true);
					dal.ItemUpdateForManufacturingOperation(tx, operationRow);
				}
				else
				{
					if (itemToDuplicate == null)
					{
						dal.ItemCreateOrUpdateForManufacturingOperation(tx, readOnlyTx, operationRow);
					}
					else
					{
						// For duplication, the DAL method depends on whether an item with the
						// operation's name already exists.
						BxPPSDataSet.ItemsRow itemRowToCreateOrUpdate = ItemsGetByItemCode_InTX(readOnlyTx, operationRow.Name, false);
						if (itemRowToCreateOrUpdate == null)
						{
							dal.ItemDuplicateNotExisting(readOnlyTx, tx, itemToDuplicate, operationRow);
						}
						else
						{
							dal.ItemDuplicateAlreadyExisting(readOnlyTx, tx, itemToDuplicate, operationRow);
						}
						// When the caller passed no cost amounts, those stored for the operation's
						// OperationCode are loaded. All rows are then marked Added so they are
						// written as new rows for the duplicated item.
						if (costAmountRowsToAddOrUpdate == null)
						{
							costAmountRowsToAddOrUpdate = MaCCCostAmountQueryInsideTransaction(dal, readOnlyTx, BxPPSDataSet.MaCCCostAmountRow.ParentEnum.ManufacturingOperation, operationRow.OperationCode);
						}
						MaCCCostAmountSetAllAdded(costAmountRowsToAddOrUpdate);
					}
				}
				// Cost amounts are written whenever a list exists, including on the
				// non-duplicating paths when the caller supplied one.
				if (costAmountRowsToAddOrUpdate != null)
				{
					MaCCCostAmountUpdateInsideSBOTransaction(dal, tx, readOnlyTx, BxPPSDataSet.MaCCCostAmountRow.ParentEnum.ManufacturingOperation, operationRow.OperationCode, costAmountRowsToAddOrUpdate);
				}
				// Applies the warehouse and valuation method to the operation's item, through the
				// DAL's own check of whether this is needed.
				dal.OperationItemSetParametersIfNeeded(tx, operationRow.Name, warehouseCode, valuationMethod);
			}
			// The limit is checked once the loop has finished, before anything is saved.
			if (createdItemWorkCenterCombinations.Count > 1) throw new Exception("Maximum one WorkCenter requirement can be created!");
			// Save order: operations first, then the requirement row, then each operation's child
			// requirements and parameters.
			tx.UpdateUserTable(operationsToCreate);
			tx.UpdateUserTable(createdItemWorkCenterCombinations);
			foreach (BxPPSDataSet.ManufacturingOperationRow operationRow in operationsToCreate)
			{
				// Deleted requirement rows are collected before UpdateUserTable and removed from
				// the transaction only after the update has processed them.
				List<BxPPSDataSet.OperationResourceRequirementsRow> toDelete = new List<BxPPSDataSet.OperationResourceRequirementsRow>();
				if (!BxCoreUtility.IsEmpty(operationRow.ResourceRequirements))
				{
					foreach (BxPPSDataSet.OperationResourceRequirementsRow row in operationRow.ResourceRequirements)
					{
						if (row.HasBeenDeleted) toDelete.Add(row);
					}
					tx.UpdateUserTable(operationRow.ResourceRequirements);
					foreach (var row in toDelete)
					{
						tx.RemoveDataRow(row);
					}
				}
				if (!BxCoreUtility.IsEmpty(operationRow.Parameters))
				{
					foreach (BxPPSDataSet.ManufacturingOperationParametersRow row in operationRow.Parameters)
					{
						// A parameter row with no OperationCode is linked to the operation's Name.
						// Deleted parameters are flagged IsDeleted rather than removed.
						if (BxCoreUtility.IsEmpty(row.OperationCode))
							row.OperationCode = operationRow.Name;
						if (row.HasBeenDeleted)
							row.IsDeleted = true;
					}
					tx.UpdateUserTable(operationRow.Parameters);
				}
			}
		}
		/// <summary>
		/// Finds the neighbouring operation name for record navigation. For Next with pkValue
		/// "OP10", the filter is Name &gt; 'OP10' in ascending order and one row is taken. Prev
		/// uses Name &lt; 'OP10' in descending order. Last uses no filter, descending. Any other
		/// type uses no filter, ascending.
		/// </summary>
		public virtual string ManufacturingOperationNavigate(BxDBConnectionParams session, BxNavigationType type, object pkValue, out BxNavigationResultType resultType)
		{
			using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
			{
				try
				{
					string where = null;
					string orderBy = BxPPSDataSet.Me.OperationResourceRequirements.NameColumn.ColumnName;
					switch (type)
					{
						case BxNavigationType.Next:
							where = BxPPSDataSet.Me.OperationResourceRequirements.NameColumn.ColumnName + " > " + BxCoreUtility.ToSQLString(pkValue);
							break;
						case BxNavigationType.Prev:
							where = BxPPSDataSet.Me.OperationResourceRequirements.NameColumn.ColumnName + " < " + BxCoreUtility.ToSQLString(pkValue);
							orderBy += " DESC";
							break;
						case BxNavigationType.Last:
							orderBy += " DESC";
							break;
					}
					// Only the first row is needed, so the query is limited to one.
					BxPPSDataSet.ManufacturingOperationDataTable operations = tx.QueryDataTable<BxPPSDataSet.ManufacturingOperationDataTable>(where, orderBy, 1);
					// Nothing past the current record means the end was reached. The query is
					// repeated without a filter but keeps its order, so Next wraps to the first
					// name and Prev to the last. The result type is then BottomReached for Next
					// and TopReached for every other type.
					if (operations == null || operations.Count == 0)
					{
						where = null;
						operations = tx.QueryDataTable<BxPPSDataSet.ManufacturingOperationDataTable>(where, orderBy, 1);
						resultType = type == BxNavigationType.Next ? BxNavigationResultType.BottomReached : BxNavigationResultType.TopReached;
					}
					else
					{
						resultType = BxNavigationResultType.Normal;
					}
					tx.Commit();
					// Returns null only when the table has no rows at all.
					if (operations.Count > 0) return operations[0].Name;
					return null;
				}
				catch (Exception ex)
				{
					tx.Rollback();
					throw new Exception(ex.Message, ex);
				}
			}
		}

		/// <summary>
		/// Returns every operation, without filter or order and without loading requirements or
		/// parameters.
		/// </summary>
		public virtual BxPPSDataSet.ManufacturingOperationDataTable ManufacturingOperationsQuery(BxDBConnectionParams session)
		{
			using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
			{
				try
				{
					BxPPSDataSet.ManufacturingOperationDataTable result = dal.ManufacturingOperationsQuery(tx, null, null);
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
		/// Passes the caller's where and orderBy through to the DAL. Requirements are loaded for
		/// all rows first, then parameters, all on the same read-only transaction.
		/// </summary>
		public virtual BxPPSDataSet.ManufacturingOperationDataTable ManufacturingOperationsQueryWithRequirementsAndParameters(BxDBConnectionParams session, string where, string orderBy)
		{
			using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
			{
				try
				{
					var operations = dal.ManufacturingOperationsQuery(tx, where, orderBy);
					foreach (BxPPSDataSet.ManufacturingOperationRow operation in operations)
						ManufacturingOperationLoadRequirements(dal, tx, operation);
					foreach (BxPPSDataSet.ManufacturingOperationRow operation in operations)
						ManufacturingOperationLoadParameters(dal, tx, operation);
					tx.Commit();
					return operations;
				}
				catch (Exception ex)
				{
					tx.Rollback();
					throw new Exception(ex.Message, ex);
				}
			}
		}
		public virtual BxPPSDataSet.ManufacturingOperationDataTable ManufacturingOperationSearch(BxDBConnectionParams session, string itemCode)
		{
			using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
			{
				try
				{
					// '*' in itemCode becomes the SQL wildcard '%', so "AB*" gives Name LIKE
					// 'AB%'. A null itemCode throws inside the try block and is rethrown wrapped
					// after rollback.
					string where = BxPPSDataSet.Me.ManufacturingOperation.NameColumn.ColumnName + " LIKE " + BxCoreUtility.ToSQLString(itemCode.Replace("*", "%"));
					string orderBy = BxPPSDataSet.Me.ManufacturingOperation.NameColumn.ColumnName;
					var operations = dal.ManufacturingOperationsQuery(tx, where, orderBy);
					foreach (BxPPSDataSet.ManufacturingOperationRow operation in operations)
						ManufacturingOperationLoadRequirements(dal, tx, operation);
					foreach (BxPPSDataSet.ManufacturingOperationRow operation in operations)
						ManufacturingOperationLoadParameters(dal, tx, operation);
					tx.Commit();
					return operations;
				}
				catch (Exception ex)
				{
					tx.Rollback();
					throw new Exception(ex.Message, ex);
				}
			}
		}

		/// <summary>
		/// Single-row pass-through to the DAL; the row is returned after commit.
		/// </summary>
		public virtual BxPPSDataSet.PDCTerminalConfigurationRow PDCTerminalConfigurationGetByTerminalID(BxDBConnectionParams session, string terminalID)
		{
			using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
			{
				try
				{
					var Return = dal.PDCTerminalConfigurationGetByTerminalID(tx, terminalID);
					tx.Commit();
					return Return;
				}
				catch (Exception ex)
				{
					tx.Rollback();
					throw new Exception(ex.Message, ex);
				}
			}
		}
		/// <summary>
		/// Looks up the extended PDC configuration for one employee at one work center and returns
		/// the DAL's row unchanged.
		/// </summary>
		public virtual BxPPSDataSet.PDCExtendedConfigurationRow PDCExternalConfigurationGetByEmployeeIDWorkCenter(BxDBConnectionParams session, int employeeID, string workCenter)
		{
			using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
			{
				try
				{
					var Return = dal.PDCExternalConfigurationGetByEmployeeIDWorkCenter(tx, employeeID, workCenter);
					tx.Commit();
					return Return;
				}
				catch (Exception ex)
				{
					tx.Rollback();
					throw new Exception(ex.Message, ex);
				}
			}
		}
		/// <summary>
		/// employeeId is set by the DAL call. If that call throws, the exception is rethrown
		/// wrapped.
		/// </summary>
		public virtual BxPPSDataSet.EmployeesRow EmployeeGetByPinCode(BxDBConnectionParams session, string pinCode, out string employeeId)
		{
			using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
			{
				try
				{
					var Return = dal.EmployeeGetByPinCode(tx, pinCode, out employeeId);
					tx.Commit();
					return Return;
				}
				catch (Exception ex)
				{
					tx.Rollback();
					throw new Exception(ex.Message, ex);
				}
			}
		}
		/// <summary>
		/// Badge lookup; the int id is forwarded unchanged to the DAL.
		/// </summary>
		public virtual BxPPSDataSet.EmployeesRow EmployeeGetByBadgeID(BxDBConnectionParams session, int id)
		{
			using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
			{
				try
				{
					var Return = dal.EmployeeGetByBadgeID(tx, id);
					tx.Commit();
					return Return;
				}
				catch (Exception ex)
				{
					tx.Rollback();
					throw new Exception(ex.Message, ex);
				}
			}
		}
		
		/// <summary>
		/// throwExceptionIfNotFound is forwarded, so whether a missing bin returns or throws is
		/// decided by the DAL.
		/// </summary>
		public virtual BxPPSDataSet.BinLocationsRow	BinLocationGetByID(BxDBConnectionParams session, int id, bool throwExceptionIfNotFound)
		{
			using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
			{
				try
				{
					var Return = dal.BinLocationGetByID(tx, id, throwExceptionIfNotFound);
					tx.Commit();
					return Return;
				}
				catch (Exception ex)
				{
					tx.Rollback();
					throw new Exception(ex.Message, ex);
				}
			}
		}
		/// <summary>
		/// Same as BinLocationGetByID, but keyed by bin code.
		/// </summary>
		public virtual BxPPSDataSet.BinLocationsRow	BinLocationGetByCode(BxDBConnectionParams session, string binCode, bool throwExceptionIfNotFound)
		{
			using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
			{
				try
				{
					var Return = dal.BinLocationGetByCode(tx, binCode, throwExceptionIfNotFound);
					tx.Commit();
					return Return;
				}
				catch (Exception ex)
				{
					tx.Rollback();
					throw new Exception(ex.Message, ex);
				}
			}
		}
		/// <summary>
		/// Returns the DAL's available quantity of the item in that warehouse bin.
		/// </summary>
		public virtual decimal	BinLocationGetAvailableQuantityByCode(BxDBConnectionParams session, string itemCode, string warehouseCode, string binLocationCode)
		{
			using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
			{
				try
				{
					var Return = dal.GetBinLocationAvailableQuantityByCode(tx, itemCode, warehouseCode, binLocationCode);
					tx.Commit();
					return Return;
				}
				catch (Exception ex)
				{
					tx.Rollback();
					throw new Exception(ex.Message, ex);
				}
			}
		}
		/// <summary>
		/// Convenience overload that always asks the DAL to test for multiple matches.
		/// </summary>
		public virtual BxPPSDataSet.BatchNumbersRow	BatchNumberGet(BxDBConnectionParams session, string batchNumber, string itemCode, string whCode = null)
		{
			return BatchNumberGet(session, batchNumber, itemCode, true, whCode);
		}
		/// <summary>
		/// whCode may be null and is forwarded as given.
		/// </summary>
		public virtual BxPPSDataSet.BatchNumbersRow	BatchNumberGet(BxDBConnectionParams session, string batchNumber, string itemCode, bool testMultiple, string whCode = null)
		{
			using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
			{
				try
				{
					var Return = dal.BatchNumberGetByNumberAndItemCode(tx, batchNumber, itemCode, testMultiple, whCode);
					tx.Commit();
					return Return;
				}
				catch (Exception ex)
				{
					tx.Rollback();
					throw new Exception(ex.Message, ex);
				}
			}
		}
		/// <summary>
		/// Returns the DAL's list of key/value pairs as it is, without changes.
		/// </summary>
		public virtual List<KeyValuePair<string, decimal>>	BatchNumberGetBinLocation(BxDBConnectionParams session, string batchNumber, string itemCode, string warehouseCode)
		{
			using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
			{
				try
				{
					var Return = dal.BatchNumberGetBinLocationByNumberAndItemCode(tx, batchNumber, itemCode, warehouseCode);
					tx.Commit();
					return Return;
				}
				catch (Exception ex)
				{
					tx.Rollback();
					throw new Exception(ex.Message, ex);
				}
			}
		}
		/// <summary>
		/// Looks up a serial number for one item code.
		/// </summary>
		public virtual BxPPSDataSet.SerialNumbersRow SerialNumberGet(BxDBConnectionParams session, string serialNumber, string itemCode)
		{
			using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
			{
				try
				{
					var Return = dal.SerialNumberGetByNumberAndItemCode(tx, serialNumber, itemCode);
					tx.Commit();
					return Return;
				}
				catch (Exception ex)
				{
					tx.Rollback();
					throw new Exception(ex.Message, ex);
				}
			}
		}
        /// <summary>
        /// Finds the bin for a serial number alone, without an item code.
        /// </summary>
        public virtual string SerialNumberGetBinLocation(BxDBConnectionParams session, string serialNumber)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    var Return = dal.SerialNumberGetBinLocationByNumber(tx, serialNumber);
                    tx.Commit();
                    return Return;
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

		/// <summary>
		/// Reads DocNum from table OPCH by DocEntry, using a regular transaction instead of the
		/// read-only one the other readers use.
		/// </summary>
		public virtual int APReserveInvoiceGetDocNumForDocEntry(BxDBConnectionParams session, int docEntry)
		{
			using (BxIADONETTransaction tx = StartADONETTransaction(GetDALModule(), session))
			{
				try
				{
					string text = "SELECT DocNum FROM OPCH WHERE DocEntry = " + BxCoreUtility.ToSQLString(docEntry);
					int ret = 0;
					using (TxISQLRecordset rs = tx.GetRecordset(text))
					{
						// The loop keeps the DocNum of the last row read. When no row matches, the
						// result stays 0.
						while (!rs.EoF)
						{
							ret = rs.GetFieldInt("DocNum");
							rs.MoveNext();
						}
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

		/// <summary>
		/// Same lookup as APReserveInvoiceGetDocNumForDocEntry, against table OINV.
		/// </summary>
		public virtual int ARReserveInvoiceGetDocNumForDocEntry(BxDBConnectionParams session, int docEntry)
		{
			using (BxIADONETTransaction tx = StartADONETTransaction(GetDALModule(), session))
			{
				try
				{
					string text = "SELECT DocNum FROM OINV WHERE DocEntry = " + BxCoreUtility.ToSQLString(docEntry);
					int ret = 0;
					using (TxISQLRecordset rs = tx.GetRecordset(text))
					{
						while (!rs.EoF)
						{
							ret = rs.GetFieldInt("DocNum");
							rs.MoveNext();
						}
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
		/// <summary>
		/// Delegates to the DAL for the sales order's DocNum.
		/// </summary>
		public virtual int SalesOrdersGetDocNumForDocEntry(BxDBConnectionParams session, int docEntry)
		{
			using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
			{
				try
				{
					int Return = dal.SalesOrdersGetDocNumForDocEntry(tx, docEntry);
					tx.Commit();
					return Return;
				}
				catch (Exception ex)
				{
					tx.Rollback();
					throw new Exception(ex.Message, ex);
				}
			}
		}
	}
}
