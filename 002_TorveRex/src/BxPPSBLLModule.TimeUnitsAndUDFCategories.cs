/*
 * Business-layer operations for bills of material (product trees), time units, UDF category
 * assignments, routing and manufacturing operation removal, shift plan references and item groups.
 * Most public methods follow one pattern: get a DAL module for the session, open a transaction,
 * run a query or DAL call, commit, and on any exception roll back and rethrow a new Exception that
 * carries the original message and wraps the original as its inner exception. Methods ending in
 * Inner or _InTX run inside a transaction the caller supplies and never commit it.
 * UDFCategoryAssignToForm and UDFCategoryCreateOrUpdate hold two transactions at once: a read-only
 * one for lookups and a writable one for changes, and only the writable one is committed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BxLibCore;
using BxPPSDataSets;
using static BxPPSDataSets.DataObjects.BxPPSDataObjectSet;
using BxDALInterfaces;
using BxPPSDALModules;
using static BxPPSDataSets.BxPPSDataSet;
using BxPPS_DAL;

namespace TorveRex {
	/// <summary>
	/// This part implements methods to manipulate a bill of material, including CRUD (Create, Read, Update, Delete)
	/// </summary>
	public partial class BxPPSBLLModule : BxBLLModule {

		/// <summary>
		/// Loads every product tree whose tree code is in productCodes, using the caller's
		/// transaction and DAL without committing. Each tree's cost amounts are then loaded one
		/// tree at a time in the same transaction. For example, three codes cost one IN query plus
		/// three cost-amount queries.
		/// </summary>
		public ProductTreesObjectList ProductTreesGetByProductCodesInner(List<string> productCodes, BxPPSDALModule dal, BxIADONETTransaction tx ) {
			// returns an empty list if the list of product codes is empty or null

			if (productCodes == null
				|| !(productCodes.Count > 0)) return new ProductTreesObjectList();

			// Builds a single IN clause from all the codes so that one query fetches every
			// matching tree.
			var clause = BxCoreUtility.ClauseIN(Me.ProductTrees.TreeCodeSBOColumn, productCodes);
			var dt = tx.QueryDataTable<ProductTreesDataTable>(clause, null);
			var r = new ProductTreesObjectList();
			r.LoadFromDataTableWithAllProperties(dt);
			// dt is not used after its rows are loaded into r, so it is cleared and disposed here.
			BxPPSDataSet.ClearDisposeNullDataTable(dt);

			// Cost amounts are looked up with the tree's TreeCodeSBO as the parent key under the
			// ProductTrees parent kind.
			foreach (ProductTreesObjectRow ptr in r) {
				ptr.CostAmounts = MaCCCostAmountQueryInsideTransaction(dal, tx,
				                                                       MaCCCostAmountRow.ParentEnum.ProductTrees,
				                                                       ptr.TreeCodeSBO);
			}

			return r;
		}

		/// <summary>
		/// Search for a Tree by Product Code
		/// </summary>
		/// <param name="productCode">Buscar en Articulo Padre</param>
		public virtual ProductTreesObjectRow ProductTreeGetByProductCode(BxDBConnectionParams session, string productCode) {
			// This overload always includes cost amounts.
			return ProductTreeGetByProductCode(session, productCode, true);
		}

		public virtual ProductTreesObjectRow ProductTreeGetByProductCode(BxDBConnectionParams session, string
			productCode, bool withCostAmounts)
		{
			// Both the DAL module and the transaction are disposed by the using blocks, whether
			// the call returns or throws.
			using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (var tx = StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{
						var r = ProductTreeGetByProductCodeInsideTransaction(dal, tx, productCode, withCostAmounts);
						// Even read-only work is committed before the result is returned. The
						// rollback below runs only when the query or the commit fails.
						tx.Commit();
						return r;
					}
					catch (Exception e)
					{
						tx.Rollback();
						// The new exception keeps the original message and holds the original
						// exception, with its stack trace, as InnerException.
						throw new Exception(e.Message, e);
					}
				}
			}
		}

		/// <summary>
		/// Passes item group number 0 and, further down the chain, a null item code list.
		/// </summary>
		public virtual ProductTreesObjectList ProductTreeQueryByProductCodeFromTo(BxDBConnectionParams session, string productCodeFrom, string productCodeTo) {
			return ProductTreeQueryByProductCodeFromToAndItemGroup(session, productCodeFrom, productCodeTo,0);
		}

		public virtual ProductTreesDataTable ProductTreeQueryAll(BxDBConnectionParams session)
		{
			using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (var tx = StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{
						// A null clause and null ordering are passed, so the query is not filtered
						// by this method.
						var r = tx.QueryDataTable<ProductTreesDataTable>(null, null);
						tx.Commit();
						return r;
					}
					catch (Exception e)
					{
						tx.Rollback();
						throw new Exception(e.Message, e);
					}
				}
			}
		}

		public virtual ProductTreesObjectList ProductTreeQueryByProductCodeFromToAndItemGroup(BxDBConnectionParams session, string productCodeFrom, string productCodeTo, int itemGroupNumber)
		{
			// Passes a null item code list to the most general overload.
			return ProductTreeQueryByProductCodeFromToAndItemGroupAndItems(session, productCodeFrom, productCodeTo, itemGroupNumber, null);
		}

		public virtual ProductTreesObjectList ProductTreeQueryByProductCodeFromToAndItemGroupAndItems(BxDBConnectionParams session, string productCodeFrom, string productCodeTo, int itemGroupNumber, List<string> itemCodes)
		{
			using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (var tx = StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{
						// The DAL method builds and runs the range, group and item query itself.
						// This method only supplies the transaction and handles commit or
						// rollback.
						var r = dal.ProductTreeQueryByProductCodeFromToAndItemGroupAndItems(
							tx, productCodeFrom, productCodeTo, itemGroupNumber, itemCodes);
						tx.Commit();
						return r;
					}
					catch (Exception e)
					{
						tx.Rollback();
						throw new Exception(e.Message, e);
					}
				}
			}
		}

		public virtual TimeUnitsDataTable TimeUnitsQuery(BxDBConnectionParams session)
		{
			using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (var tx = StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{
						// Returns the whole time units table, as ProductTreeQueryAll does for
						// trees.
						var r = tx.QueryDataTable<TimeUnitsDataTable>(null, null);
						tx.Commit();
						return r;
					}
					catch (Exception e)
					{
						tx.Rollback();
						throw new Exception(e.Message, e);
					}
				}
			}
		}

		/// <summary>
		/// Turns the time units into code/name pairs. With withEmpty true, a pair with empty code
		/// and name comes first. For example, two stored units give three entries, and the empty
		/// pair is the first of them.
		/// </summary>
		public virtual BxValidValues TimeUnitsQueryAsValidValues(BxDBConnectionParams session, bool withEmpty)
		{
			var dt = TimeUnitsQuery(session);

			var r = new BxValidValues();
			if (withEmpty) r.Add("", ""); 

			foreach (TimeUnitsRow tr in dt) {
				r.Add(tr.Code, tr.Name);
			}
            
			return r;
		}


		public virtual TimeUnitsRow TimeUnitsGetByKey(BxDBConnectionParams session, string key) {
			using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
				using (var tx = StartADONETReadOnlyTransaction(dal, session)) {
					try {
						// The lookup is delegated to TimeUnitsGetByKey_InTX so that code with its
						// own transaction can reuse it.
						var r = TimeUnitsGetByKey_InTX(key, tx);
						tx.Commit();
						return r;
					} catch (Exception e) {
						tx.Rollback();
						throw new Exception(e.Message, e);
					}
				}
			}
		}

		/// <summary>
		/// Returns the first time unit whose code equals key, or null when there is none. If more
		/// than one row matches, only dt[0] is returned. The caller owns tx and must commit or roll
		/// it back.
		/// </summary>
		public TimeUnitsRow TimeUnitsGetByKey_InTX(string key, BxIDALTransaction tx) {
			TimeUnitsRow r = null;
			var clause = BxDALInterfaces.BxModuleBase.ClauseEQ(Me.TimeUnits.CodeColumn, key);
			var dt = tx.QueryDataTable<TimeUnitsDataTable>(clause, null);
			if (dt.Count > 0) r = dt[0];
			return r;
		}

		public virtual TimeUnitsRow TimeUnitsGetBySeconds(BxDBConnectionParams session, decimal timeInSeconds) {

			using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
				using (var tx = StartADONETReadOnlyTransaction(dal, session)) {
					try {
						// Matches on the exact seconds value, so a unit of 3600 is found only by
						// 3600, not by 3600.5.
						var clause = BxDALInterfaces.BxModuleBase.ClauseEQ(Me.TimeUnits.TimeInSecondsColumn, timeInSeconds);
						var dt = tx.QueryDataTable<TimeUnitsDataTable>(clause, null);
						tx.Commit();

						// dt is read after the commit. Its rows were already fetched by the query
						// above.
						if (dt.Count > 0) return dt[0];
						return null;
					} catch (Exception e) {
						tx.Rollback();
						throw new Exception(e.Message, e);
					}
				}
			}
		}

		/// <summary>
		/// Adds a time unit only when no unit with the same code exists. Otherwise it returns
		/// without error or change. The existence check runs in its own read-only transaction
		/// before the insert transaction opens.
		/// </summary>
		public virtual void TimeUnitsAdd(BxDBConnectionParams session, string key, string name, decimal timeInSeconds) {

			if (TimeUnitsGetByKey(session, key) == null) {
				using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
					// The insert goes through StartSBODITransaction with false as its third
					// argument, not through an ADO.NET transaction as in TimeUnitsAddWithADO.
					using (var tx = StartSBODITransaction(dal, session, false)) {
						try {
							var dt = Me.NewTimeUnitsDataTable();
							var r = dt.NewTimeUnitsRow();
							r.Code = key;
							r.Name = name;
							r.TimeInSeconds = timeInSeconds;
							dt.AddTimeUnitsRow(r);

							// The one-row table built above is written with UpdateUserTable and
							// then committed.
							tx.UpdateUserTable(dt);
							tx.Commit();
						} catch (Exception e) {
							tx.Rollback();
							throw new Exception(e.Message, e);
						}
					}
				}
			}
		}

		public virtual void TimeUnitsAddWithADO(BxDBConnectionParams session, string key, string name,
		                                        decimal timeInSeconds) {
			// The duplicate check here is by seconds, not by code. If a unit of 3600 seconds
			// exists, a new key with 3600 seconds is skipped, while a new key with another seconds
			// value is inserted even if its code exists.
			if (TimeUnitsGetBySeconds(session, timeInSeconds) == null) {
				using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
					using (var tx = StartADONETTransaction(dal, session)) {
						try {
							var dt = Me.NewTimeUnitsDataTable();
							var r = dt.NewTimeUnitsRow();
							r.Code = key;
							r.Name = name;
							r.TimeInSeconds = timeInSeconds;
							dt.AddTimeUnitsRow(r);
							tx.UpdateUserTable(dt);
							tx.Commit();
						} catch (Exception e) {
							tx.Rollback();
							throw new Exception(e.Message, e);
						}
					}
				}
			}
		}

		/// <summary>
		/// Collects the names of the columns that are neither SBO nor transient columns, keeping
		/// their order in the table. That order becomes the order number each field gets in the
		/// overload below.
		/// </summary>
		public virtual void UDFCategoryAssignToForm(BxDBConnectionParams session, string formID, DataTable table, int categoryCodeID, int userSign) {
			var fields = new List<string>();
			foreach (DataColumn dc in table.Columns) {
				if (!(BxCoreUtility.IsSBOColumn(dc) || BxCoreUtility.IsTransientColumn(dc))) {
					fields.Add(dc.ColumnName);
				}
			}

			UDFCategoryAssignToForm(session, formID, fields, categoryCodeID, userSign);
		}

		/// <summary>
		/// Lookups use the read-only tx and writes use tx1, and only tx1 is committed. The whole
		/// method fails before any write when categoryCodeID does not exist.
		/// </summary>
		public virtual void UDFCategoryAssignToForm(BxDBConnectionParams session, string formID, List<string> fields, int categoryCodeID, int userSign) {
			using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
				using (var tx = StartADONETReadOnlyTransaction(dal, session)) {
					using (var tx1 = StartADONETTransaction(dal, session)) {
						try {
							// The message is formatted with the missing category code ID through
							// the localization resources.
							if (!dal.UDFCategoryCodeIDExists(tx, categoryCodeID)) throw new Exception(BxPPSLocalization.L.CategoryCodeIDNotFoundFormat(BxCoreUtility.IntToString(categoryCodeID)));

							// Order numbers start at 1 and follow the list. Fields [A, B, C] get
							// orders 1, 2 and 3, whether each one is updated or inserted.
							var order = 1;
							foreach (var categoryField in fields) {
								// A field already assigned to the form is updated in place, and
								// any other field is inserted, so a repeated call does not add
								// duplicate assignments.
								if (dal.UDFCategoryIsAssignedToForm(tx, formID, categoryField, categoryCodeID, order, userSign)) {
									dal.UDFCategoryAssignToFormUpdate(tx1, formID, categoryField, categoryCodeID, order, userSign);
								}
								else {
									dal.UDFCategoryAssignToForm(tx1, formID, categoryField, categoryCodeID, order, userSign);
								}
								order++;
							}

							tx1.Commit();
						} catch (Exception e) {
							// Rolls back only while tx1 still has an open transaction. The
							// read-only tx is left to its using block.
							if (tx1.InTransaction) tx1.Rollback();
							throw new Exception(e.Message, e);
						}
					}
				}
			}
		}

		public virtual int UDFCategoryGetCodeIDForNameIDAndFormID(BxDBConnectionParams session, string nameID, int formID)
		{
			using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (var tx = StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{
						// Returns whatever code ID the DAL finds for this name and form.
						var r = dal.UDFCategoryGetCodeIDForNameIDAndFormID(tx, nameID, formID);
						tx.Commit();
						return r;
					}
					catch (Exception e)
					{
						tx.Rollback();
						throw new Exception(e.Message, e);
					}
				}
			}
		}

		public virtual void UDFCategoryDeleteLike(BxDBConnectionParams session, string nameIDLike) {
			using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
				using (var tx = StartADONETTransaction(dal, session)) {
					try {
						// nameIDLike is handed to the DAL unchanged, and the DAL applies it as the
						// match for the categories to delete.
						dal.UDFCategoryDeleteLike(tx, nameIDLike);
						tx.Commit();
					} catch (Exception e) {
						if (tx.InTransaction) tx.Rollback();
						throw new Exception(e.Message, e);
					}
				}
			}
		}

		public virtual void UDFCategoryDelete(BxDBConnectionParams session, string nameID, int formID) {
			using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
				using (var tx = StartADONETTransaction(dal, session)) {
					try {
						// Deletes the category identified by the name ID and form ID pair.
						dal.UDFCategoryDelete(tx, nameID, formID);
						tx.Commit();
					} catch (Exception e) {
						if (tx.InTransaction) tx.Rollback();
						throw new Exception(e.Message, e);
					}
				}
			}
		}

		/// <summary>
		/// Returns the code ID of the category for nameID and formID, creating the category first
		/// if the lookup finds none. An existing category is returned as it is, and nothing is
		/// written for it.
		/// </summary>
		public virtual int UDFCategoryCreateOrUpdate(BxDBConnectionParams session, string nameID, int formID, int userSign) {
			using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
				using (var tx = StartADONETReadOnlyTransaction(dal, session)) {

					using (var tx1 = StartADONETTransaction(dal, session)) {
						try {

							// The lookup uses the read-only tx, while the sequence number and the
							// insert use tx1.
							var codeID = dal.UDFCategoryGetCodeIDForNameIDAndFormID(tx, nameID, formID);
							if (codeID.IsEmpty()) {

								// A new code ID is taken from the category sequence only when the
								// lookup result IsEmpty. The same value is then used to create the
								// row and is returned.
								codeID = dal.GetNextSBOUDFCategorySequenceNumber(tx1);
								dal.UDFCategoryCreate(tx1, codeID, nameID, formID, userSign);
							}

							tx1.Commit();

							return codeID;
						} catch (Exception e) {
							if (tx1.InTransaction) tx1.Rollback();
							throw new Exception(e.Message, e);
						}
					}
				}
			}
		}

		/// <summary>
		/// Clears the tree's cost amounts, passing null as the new value, and then deletes the
		/// operation behind each Routing line of the tree. All of this runs in one transaction, so
		/// a failure in any deletion also undoes the cost amount change.
		/// </summary>
		public virtual void ProductTreeOperationsDeleteForProductTreeCode(BxDBConnectionParams session, string productTreeCode) {
			using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
				using (var tx = StartADONETTransaction(dal, session)) {
					try {

						MaCCCostAmountUpdateInsideTransaction(dal, tx, MaCCCostAmountRow.ParentEnum.ProductTrees, productTreeCode, null);

						// Selects the tree lines whose father column equals productTreeCode.
						var clause = Me.ProductTrees_Lines.FatherColumn.ColumnName + " = " + productTreeCode.ToSQLString();
						var treeLines = dal.ProductTreesLinesQuery(tx, clause, null);

						foreach (ProductTrees_LinesObjectRow ptlr in treeLines) {
							// Only lines of row type Routing have an operation to delete, and that
							// operation is found by the line's BxID.
							if (ptlr.RowType == VVBOMRowTypeEnum.Routing)
								dal.ProductTreeOperationDeleteByCode(tx, ptlr.BxID);
						}

						tx.Commit();
					} catch (Exception e) {
						tx.Rollback();
						throw new Exception(e.Message, e);
					}
				}
			}
		}

		public virtual void ProductTreeOperationDeleteByCode(BxDBConnectionParams session, string operationCode) {
			using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
				using (var tx = StartADONETTransaction(dal, session)) {
					try {
						// Removes a single operation by its code in its own transaction.
						dal.ProductTreeOperationDeleteByCode(tx, operationCode);
						tx.Commit();
					} catch (Exception e) {
						tx.Rollback();
						throw new Exception(e.Message, e);
					}
				}
			}
		}

		public virtual void ManufacturingOperationDeleteByItemCode(BxDBConnectionParams session, string itemCode) {
			using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
				using (var tx = StartSBODITransaction(dal, session, false)) {
					try {
						// Removes the manufacturing operation first and then the item with the
						// same code. Both steps share one transaction, so a failed item removal
						// also rolls back the operation removal.
						dal.ManufacturingOperationRemoveSBO(tx, itemCode);

						string warn;
						// Any warning from ItemRemove is not checked.
						dal.ItemRemove(tx, itemCode, out warn);

						tx.Commit();
					} catch (Exception e) {
						tx.Rollback();
						throw new Exception(e.Message, e);
					}
				}
			}
		}

		/////////////////////////////////////////////////////////////////////////////////////////////////////
		#region ShiftPlans 

		public virtual void ShiftPlanDeleteByCode(BxDBConnectionParams session, string shiftPlanCode) {
			using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
				using (var tx = StartADONETTransaction(dal, session)) {
					try {
						// Deletes the shift plan with this code through the DAL in one writable
						// transaction.
						dal.ShiftPlanDeleteByCode(tx, shiftPlanCode);
						tx.Commit();
					} catch (Exception e) {
						tx.Rollback();
						throw new Exception(e.Message, e);
					}
				}
			}
		}

		public virtual void ShiftPlanDayDeleteByShiftPlanCodeAndYear(BxDBConnectionParams session, string shiftPlanCode, int year) {
			using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
				using (var tx = StartADONETTransaction(dal, session)) {
					try {
						// Deletes only the days of the given year for this shift plan.
						dal.ShiftPlanDayDeleteByShiftPlanCodeAndYear(tx, shiftPlanCode, year);
						tx.Commit();
					} catch (Exception e) {
						tx.Rollback();
						throw new Exception(e.Message, e);
					}
				}
			}
		}

		public virtual bool ShiftDayTypeIsReferenced(BxDBConnectionParams session, string code) {
			using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
				using (var tx = StartADONETReadOnlyTransaction(dal, session)) {
					try {
						var r = false;

						var clause = Me.ShiftPlanDay.ShiftDayTypeColumn.ClauseEQ(code);

						// The query is limited to one row because only existence matters.
						var spdDT = tx.QueryDataTable<ShiftPlanDayDataTable>(clause, null, 1);
						r = spdDT.Count > 0;

						tx.Commit();
						return r;
					} catch (Exception e) {
						tx.Rollback();
						throw new Exception(e.Message, e);
					}
				}
			}
		}

		/// <summary>
		/// Returns true when the shift plan is used by any work center, tool, employee resource or
		/// constraint. more is true when at least two references are found in total. For example,
		/// one work center and one tool give a count of 2, so both results are true. Each query
		/// stops at two rows, which is enough to decide both answers.
		/// </summary>
		public virtual bool ShiftPlanIsReferenced(BxDBConnectionParams session, string code, out bool more) {
			// more is set before anything can fail, so it is false when no reference is found.
			more = false;
			using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
				using (var tx = StartADONETReadOnlyTransaction(dal, session)) {

					try {
						var r = false;
						var count = 0;

						// planifications 
						var clause = Me.WorkCenter.ShiftModelColumn.ClauseEQ(code);
						var wcDT = tx.QueryDataTable<WorkCenterDataTable>(clause, null, 2);
						count += wcDT.Count;

						clause = Me.Tool.ShiftModelColumn.ClauseEQ(code);
						var toolDT = tx.QueryDataTable<ToolDataTable>(clause, null, 2);
						count += toolDT.Count;

						// performances
						clause = Me.EmpResource.ShiftModelColumn.ClauseEQ(code);
						var erDT = tx.QueryDataTable<EmpResourceDataTable>(clause, null, 2);
						count += erDT.Count;

						// constraints
						clause = Me.Constraint.ShiftModelColumn.ClauseEQ(code);
						var cDT = tx.QueryDataTable<ConstraintDataTable>(clause, null, 2);
						count += cDT.Count;

						r = count > 0;
						more = count > 1;

						tx.Commit();
						return r;
					} catch (Exception e) {
						tx.Rollback();
						throw new Exception(e.Message, e);
					}
				}
			}
		}

		#endregion
		/////////////////////////////////////////////////////////////////////////////////////////////////////

		public virtual ItemGroupDataTable ItemGroupsQueryByValuationMethodAndDefaultGroupName(BxDBConnectionParams session, string valuationMethod, string groupName) {
			// This overload of StartADONETReadOnlyTransaction takes only the session, and no DAL
			// module is opened.
			using (var tx = StartADONETReadOnlyTransaction(session)) {
				try {
					// Matches groups whose InvntSys equals valuationMethod or whose name equals
					// groupName, and orders them by group name.
					var clause = 
						"InvntSys = " + valuationMethod.ToSQLString() + " OR " + 
						Me.ItemGroup.GroupNameSBOColumn.ClauseEQ(groupName);

					var orderBy = Me.ItemGroup.GroupNameSBOColumn.DBColumnName();
					var r = tx.QueryDataTable<ItemGroupDataTable>(clause, orderBy);
					return r;
				} catch (Exception e) {
					tx.Rollback();
					// The fixed message replaces the original one, which stays available as the
					// inner exception.
					throw new Exception("Error in ItemGroupsQueryByValuationMethod", e);
				}
			}
		}

		/// <summary>
		/// Builds one manufacturing operation row in memory from the given values and passes it to
		/// ManufacturingOperationItemsCreateOrUpdate. Both its Name and OperationCode take the name
		/// argument.
		/// </summary>
		public virtual void ManufacturingOperationCreateForDemo(BxDBConnectionParams session, string name, string description
			, double jobTime, string uom, bool isOutsourcable, string workCenterFeature)
		{

			var dt = Me.NewManufacturingOperationDataTable();
			var r = dt.NewManufacturingOperationRow();
			r.Code = "x"; 
			r.Name = name;
			r.OperationCode = name;
			// The job time arrives as a double and is stored as a decimal.
			r.JobTimeInSeconds = jobTime.DoubleToDecimal();
			r.DescriptionTrans = description;
			r.OperationTimeUoM = uom;
			r.IsOutsourcableTrans = isOutsourcable;
			r.OperationBreak = VVOperationBreakTypeEnum.NotSplittable;
			r.TimeBase = 1;
			r.WorkCenterFeatureTrans = workCenterFeature;
			r.ItemGroupNameTrans = BxPPSLocalization.L.OperationItemGroup;
			// The item group code is found by the localized group name through
			// ItemGroupGetCodeByGroupName, which opens its own read-only transaction before the
			// row is added.
			r.ItemGroupCodeTrans = ItemGroupGetCodeByGroupName(session, r.ItemGroupNameTrans);
			
			dt.AddManufacturingOperationRow(r);

			ManufacturingOperationItemsCreateOrUpdate(session, dt, null, null, "01", "S");
		}

		public virtual int ItemGroupGetCodeByGroupName(BxDBConnectionParams session, string itemGroupName)
		{
			using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				// This transaction comes from the session-only overload, even though a DAL module
				// is open.
				using (var tx = StartADONETReadOnlyTransaction(session))
				{
					try
					{
						// The result is returned straight from the DAL call, and the transaction
						// is disposed by the using block.
						return dal.ItemGroupGetCodeByGroupName(tx, itemGroupName);
					}
					catch (Exception e)
					{
						tx.Rollback();
						throw new Exception("Error in ItemGroupGetCodeByGroupName", e);
					}
				}
			}
		}

	}
}
