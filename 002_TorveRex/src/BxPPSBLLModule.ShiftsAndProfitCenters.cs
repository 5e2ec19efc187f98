/*
 * Reads and writes shift day types, shifts, profit centers, shift plans, bill-of-materials lines,
 * items and resource feature tables for the session's database. Each public method gets a DAL
 * module for the session, opens a transaction, runs one query or update, commits and returns the
 * result. Reads use ADO.NET transactions, and writes (creating a shift day type, setting an item's
 * purchased flag) use SBO DI transactions. On any exception the transaction is rolled back and the
 * error is rethrown as a new Exception with the same message and the original as InnerException.
 * Filters and sort columns are built from the column metadata of the shared BxPPSDataSet.Me
 * instance, and ResourcesQueryInner instead runs inside a transaction owned by its caller.
 */
using System;
using System.Collections.Generic;
using BxLibCore;
using BxDALInterfaces;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using BxPPS_DAL;
using BxPPSDALModules;
using BxPPSLocalization;
using System.Data;
using BxDALforADONET;

namespace TorveRex
{
	public partial class BxPPSBLLModule : BxBLLModule
	{
		// #.# ShiftDayType

		// #.#.# CR ShiftQueryByShiftDayType

		public virtual BxPPSDataSet.ShiftDataTable ShiftQueryByShiftDayType(
			BxDBConnectionParams session, List<string> codes)
		{
			// Both the DAL module and the transaction sit in using blocks, so they are disposed
			// after the commit or rollback below. That happens even when the method returns from
			// inside the try.
			using (BxPPSDALModule dalModel = BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dalModel, session))
				{
					try
					{
						BxPPSDataSet.ShiftDataTable t = null;
						// An empty code list skips the database and returns a new, empty Shift
						// table. The transaction is still committed. A null list fails here with
						// an exception that is caught, rolled back and wrapped like any other
						// failure.
						if(codes.Count > 0)
						{
							// Builds one IN filter over ShiftDayType, so codes {"A","B"} return
							// every shift whose day type is A or B. The rows come back sorted by
							// FromTime.
							string filter = BxModuleBase.ClauseIN(BxPPSDataSet.Me.Shift.ShiftDayTypeColumn, codes);
							string orderBy = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.Shift.FromTimeColumn);
							t = tx.QueryDataTable<BxPPSDataSet.ShiftDataTable>(filter, orderBy);
						}
						else
						{
							// The empty result is created from the shared dataset, so callers get
							// the same typed table shape as from a real query.
							t = BxPPSDataSet.Me.NewShiftDataTable();
						}
						// The commit comes before the return so the transaction is ended
						// explicitly and not left for Dispose.
						tx.Commit();
						return t;
					}
					catch (System.Exception e)
					{
						tx.Rollback();
						// The rethrown exception keeps the original text as its message and the
						// original exception as InnerException, so callers lose neither the
						// message nor the first stack trace.
						throw new Exception(e.Message, e);
					}
				}
		}

		/// <summary>
		/// Single-code overload. Unlike the list version it has no empty-input guard, and the code
		/// is handed straight to ClauseEQ.
		/// </summary>
		public virtual BxPPSDataSet.ShiftDataTable ShiftQueryByShiftDayType(
			BxDBConnectionParams session, string code)
		{
			using (BxPPSDALModule dalModel = BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dalModel, session))
			{
				try
				{
					// Uses the same FromTime ordering as the list overload, so both overloads
					// return shifts in the same sequence.
					string filter = BxModuleBase.ClauseEQ(BxPPSDataSet.Me.Shift.ShiftDayTypeColumn, code);
					string orderBy = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.Shift.FromTimeColumn);
					BxPPSDataSet.ShiftDataTable t = tx.QueryDataTable<BxPPSDataSet.ShiftDataTable>(filter, orderBy);
					tx.Commit();
					return t;
				}
				catch (System.Exception e)
				{
					tx.Rollback();
					throw new Exception(e.Message, e);
				}
			}
		}

		// #.#.# CR ShiftDayTypeGetByName

		public virtual BxPPSDataSet.ShiftDayTypeRow ShiftDayTypeGetByName(BxDBConnectionParams session, String name)
		{
			using (BxPPSDALModule dalModel = BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dalModel, session))
				{
					try
					{
						// The name is matched by equality, and no sort is requested because at
						// most one row is accepted.
						string filter = BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ShiftDayType.NameColumn, name);
						BxPPSDataSet.ShiftDayTypeDataTable t = tx.QueryDataTable<BxPPSDataSet.ShiftDayTypeDataTable>(filter, null);
						// A duplicate name is treated as an error, and the localized message
						// carries the filter text. This throw is inside the try, so it also
						// triggers the rollback and is wrapped a second time by the catch.
						if (t.Count > 1)
						{
							throw new Exception(L.MoreThanOneShiftDayTypeFoundByFilterFormat(filter));
						}
						tx.Commit();
						// Zero matches return null, not an exception, so callers must null-check.
						// Exactly one match returns that row.
						return t.Count == 0 ? null : t[0];
					}
					catch (System.Exception e)
					{
						tx.Rollback();
						throw new Exception(e.Message, e);
					}
				}
		}

		// #.#.# CR ShiftDayTypeCreate

		public void ShiftDayTypeCreate(BxDBConnectionParams session, String code, String name)
		{
			// Writes go through an SBO DI transaction, not the ADO.NET ones used by the queries in
			// this class.
			using (BxPPSDALModule dalModel = BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxISBODITransaction tx = this.StartSBODITransaction(dalModel, session, false))
				{
					try
					{
						// A one-row ShiftDayType table is built in memory with only Code and Name
						// set, and then passed whole to UpdateUserTable.
						var newShftDayTypes = BxPPSDataSet.Me.NewShiftDayTypeDataTable();
						var newShiftDayType = newShftDayTypes.NewShiftDayTypeRow();
						newShiftDayType.Code = code;
						newShiftDayType.Name = name;
						newShftDayTypes.AddShiftDayTypeRow(newShiftDayType);
						tx.UpdateUserTable(newShftDayTypes);
						tx.Commit();
					}
					catch (Exception e)
					{
						// Unlike the ADO.NET readers, rollback here runs only while the
						// transaction reports InTransaction.
						if (tx.InTransaction)
							tx.Rollback();
						throw new Exception(e.Message, e);
					}
				}
		}

		// #.# ProfitCenter

		// #.#.# CR ProfitCenterQueryAll(BxDBConnectionParams session)
		public virtual BxPPSDataSet.ProfitCenterDataTable ProfitCenterQueryAll(BxDBConnectionParams session)
		{
			using (BxPPSDALModule dalModel = BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dalModel, session))
				{
					try
					{
						// Returns every profit center with no filter, sorted by PrcCodeSBO.
						string orderBy = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProfitCenter.PrcCodeSBOColumn);
						BxPPSDataSet.ProfitCenterDataTable t = tx.QueryDataTable<BxPPSDataSet.ProfitCenterDataTable>(null, orderBy);
						tx.Commit();
						return t;
					}
					catch (System.Exception e)
					{
						tx.Rollback();
						throw new Exception(e.Message, e);
					}
				}
		}

		// #.#.# CR ProfitCenterQuery
		public virtual BxPPSDataSet.ProfitCenterDataTable ProfitCenterQuery(BxDBConnectionParams session, string where)
		{
			using (BxPPSDALModule dalModel = BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dalModel, session))
				{
					try
					{
						string orderBy = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProfitCenter.PrcCodeSBOColumn);
						// The where text is passed through unchanged, so the caller is responsible
						// for its syntax and for the column names it uses. The sort is the same as
						// in ProfitCenterQueryAll.
						BxPPSDataSet.ProfitCenterDataTable t = tx.QueryDataTable<BxPPSDataSet.ProfitCenterDataTable>(where, orderBy);
						tx.Commit();
						return t;
					}
					catch (System.Exception e)
					{
						tx.Rollback();
						throw new Exception(e.Message, e);
					}
				}
		}

		// #.#.# CR ProfitCenterGetByCode
		public virtual BxPPSDataSet.ProfitCenterRow ProfitCenterGetByCode(BxDBConnectionParams session, string code)
		{
			using (BxPPSDALModule dalModel = BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dalModel, session))
				{
					try
					{
						// The lookup matches PrcCode, while the two queries above sort by
						// PrcCodeSBO.
						string filter = BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ProfitCenter.PrcCodeColumn, code);
						BxPPSDataSet.ProfitCenterDataTable t = tx.QueryDataTable<BxPPSDataSet.ProfitCenterDataTable>(filter, null);
						tx.Commit();
						// Unlike the shift day type and shift plan getters, several matches are
						// not rejected: the first row is returned, and since no order is
						// requested, which row that is is not fixed. No match returns null.
						return t.Count > 0 ? t.Rows[0] as BxPPSDataSet.ProfitCenterRow : null;
					}
					catch (System.Exception e)
					{
						tx.Rollback();
						throw new Exception(e.Message, e);
					}
				}
		}

		// #.# ShiftPlan

		// #.#.# CR ShiftPlanQueryAll

		public virtual BxPPSDataSet.ShiftPlanDataTable ShiftPlanQueryAll(BxDBConnectionParams session)
		{
			using (BxPPSDALModule dalModel = BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dalModel, session))
				{
					try
					{
						// All shift plans, sorted by Code.
						string orderBy = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ShiftPlan.CodeColumn);
						BxPPSDataSet.ShiftPlanDataTable t = tx.QueryDataTable<BxPPSDataSet.ShiftPlanDataTable>(null, orderBy);
						tx.Commit();
						return t;
					}
					catch (System.Exception e)
					{
						tx.Rollback();
						throw new Exception(e.Message, e);
					}
				}
		}

		/// <summary>Return single ShiftPlanRow filetered by BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ShiftPlan.CodeColumn, code)</summary>
		public virtual BxPPSDataSet.ShiftPlanRow ShiftPlanGetByCode(
			BxDBConnectionParams session, string code)
		{
			using (BxPPSDALModule dalModel = BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dalModel, session))
				{
					try
					{
						string filter = BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ShiftPlan.CodeColumn, code);
						BxPPSDataSet.ShiftPlanDataTable t = tx.QueryDataTable<BxPPSDataSet.ShiftPlanDataTable>(filter, null);
						// More than one plan with the same code is an error, and it is rolled back
						// and wrapped like any other failure.
						if (t.Count > 1)
						{
							throw new Exception(L.MoreThanOneShiftPlanFoundByFilterFormat(filter));
						}
						tx.Commit();
						// No match returns null, so callers must check before using the row.
						if (t.Count == 0)
							return null;

						return t[0];
					}
					catch (System.Exception e)
					{
						tx.Rollback();
						throw new Exception(e.Message, e);
					}
				}
		}

		// #.#.# CR ItemSetPurchased

		public virtual void ItemSetPurchased(BxDBConnectionParams session, string itemCode, bool purchased)
		{
			using (BxPPSDALModule dalModel = BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxISBODITransaction tx = this.StartSBODITransaction(dalModel, session, false))
				{
					try
					{
						// The DAL module does the update inside this method's transaction, which
						// this method then commits or rolls back.
						dalModel.ItemSetPurchased(tx, itemCode, purchased);
						tx.Commit();
					}
					catch (Exception e)
					{
						if (tx.InTransaction)
							tx.Rollback();
						throw new Exception(e.Message, e);
					}
				}
		}

		// #.#.# CR ProductTree_QueryForNodes

		/// <remarks>
		/// Query with column: ItemCodeSBO, ParentItemSBO, LineNumberSBO, RowType, QuantitySBO,
		/// ItemNameSBO, InventoryUOMSBO, ProcurementMethodSBO, MTOPlanning.
		/// </remarks>
		virtual public DataTable _ProductTreeQueryForBoMNodes(BxDBConnectionParams session)
		{
			using (BxPPSDALModule dalModel = BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction tx = this.StartADONETTransaction(dalModel, session))
			{
				try
				{
					// Table and column objects from the shared dataset supply the quoted database
					// names for the handwritten SQL below.
					BxPPSDataSet.ItemsDataTable items = BxPPSDataSet.Me.Items;
					BxPPSDataSet.ProductTrees_LinesDataTable lnsTbl = BxPPSDataSet.Me.ProductTrees_Lines;

					// An untyped table whose columns come from the SELECT list, so callers read
					// fields by database column name.
					DataTable res = new DataTable();

					// The comma join with an equality on item code keeps only lines whose item
					// exists in Items. Sorting by parent item, then line number, groups each
					// parent's lines in BoM line order.
					string sql
						= "SELECT " + BxModuleBase.QDBColumnName(lnsTbl.ItemCodeSBOColumn)
							+ ", " + BxModuleBase.QDBColumnName(lnsTbl.ParentItemSBOColumn)
							+ ", " + BxModuleBase.QDBColumnName(lnsTbl.LineNumberSBOColumn)
							+ ", " + BxModuleBase.QDBColumnName(lnsTbl.RowTypeColumn)
							+ ", " + BxModuleBase.QDBColumnName(lnsTbl.QuantitySBOColumn)
							+ ", " + BxModuleBase.QDBColumnName(items.ItemNameSBOColumn)
							+ ", " + BxModuleBase.QDBColumnName(items.InventoryUOMSBOColumn)
							+ ", " + BxModuleBase.QDBColumnName(items.ProcurementMethodSBOColumn)
							+ ", " + BxModuleBase.QDBColumnName(items.MTOPlanningColumn)
						+ " FROM " + BxModuleBase.QDBTableName(lnsTbl)
						+ ", " + BxModuleBase.QDBTableName(items)
						+ " WHERE " + BxModuleBase.QDBColumnName(lnsTbl.ItemCodeSBOColumn) + " = " + BxModuleBase.QDBColumnName(items.ItemCodeSBOColumn)
						+ " ORDER BY "
							+ BxModuleBase.QDBColumnName(lnsTbl.ParentItemSBOColumn)
							+ ", " + BxModuleBase.QDBColumnName(lnsTbl.LineNumberSBOColumn)
						;
					// The adapter needs the concrete BxADONETTransaction, so the interface is
					// cast. The cast throws if the session gives another implementation.
					BxDataTableAdapter adapter = new BxDataTableAdapter((BxADONETTransaction)tx, res, sql, null, null);
					// Fill loads every result row into res before the commit.
					adapter.Fill();

					tx.Commit();
					return res;
				}
				catch (System.Exception e)
				{
					tx.Rollback();
					throw new Exception(e.Message, e);
				}
			}
		}

		// #.#.# CR ProductTreeLines_QueryForNodes

		/// <remarks>
		/// Query with column: ItemCodeSBO, ParentItemSBO, RowType, Quantity, InventoryUOMSBO.
		/// </remarks>
		virtual public BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTrees_LinesObjectList _ProductTreeLinesQueryForBoMNodes(BxDBConnectionParams session)
		{
			using (BxPPSDALModule dalModel = BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dalModel, session))
			{
				try
				{
					BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTrees_LinesObjectList list
						= new BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTrees_LinesObjectList();

					BxPPSDataSets.BxPPSDataSet.ProductTrees_LinesDataTable lnsTbl = BxPPSDataSets.BxPPSDataSet.Me.ProductTrees_Lines;

					// Reads product tree lines alone, with no join to Items. The sort by parent
					// item and line number works even though LineNumberSBO is not selected, and
					// that order carries into the returned list.
					string sql
						= "SELECT " + BxModuleBase.QDBColumnName(lnsTbl.ItemCodeSBOColumn)
							+ ", " + BxModuleBase.QDBColumnName(lnsTbl.ParentItemSBOColumn)
							+ ", " + BxModuleBase.QDBColumnName(lnsTbl.RowTypeColumn)
							+ ", " + BxModuleBase.QDBColumnName(lnsTbl.QuantitySBOColumn)
							+ ", " + BxModuleBase.QDBColumnName(lnsTbl.InventoryUOMSBOColumn)
						+ " FROM " + BxModuleBase.QDBTableName(lnsTbl)
						+ " ORDER BY "
							+ BxModuleBase.QDBColumnName(lnsTbl.ParentItemSBOColumn)
							+ ", " + BxModuleBase.QDBColumnName(lnsTbl.LineNumberSBOColumn)
						;
					DataTable res = new DataTable();
					// The rows are loaded into a temporary table only long enough to copy them
					// into typed objects.
					BxDataTableAdapter adapter = new BxDataTableAdapter((BxADONETTransaction)tx, res, sql, null, null);
					adapter.Fill();
					// Each row's fields are looked up by DBColumnName of the same dataset columns
					// the SELECT quoted through QDBColumnName, so the names match.
					foreach (DataRow row in res.Rows)
					{
						BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTrees_LinesObjectRow item
							= new BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductTrees_LinesObjectRow();
						item.ItemCodeSBO = BxCoreUtility.ToString(row[BxCoreUtility.DBColumnName(BxPPSDataSets.BxPPSDataSet.Me.ProductTrees_Lines.ItemCodeSBOColumn)]);
						item.ParentItemSBO = BxCoreUtility.ToString(row[BxCoreUtility.DBColumnName(BxPPSDataSets.BxPPSDataSet.Me.ProductTrees_Lines.ParentItemSBOColumn)]);
						// RowType is read as an integer and mapped with VVBOMRowType.ToEnum. A
						// value with no matching entry behaves however ToEnum handles it.
						item.RowType = BxPPSDataSets.BxPPSDataSet.VVBOMRowType.ToEnum(BxCoreUtility.ToInt(row[BxCoreUtility.DBColumnName(BxPPSDataSets.BxPPSDataSet.Me.ProductTrees_Lines.RowTypeColumn)]));
						item.QuantitySBO = BxCoreUtility.ToDecimal(row[BxCoreUtility.DBColumnName(BxPPSDataSets.BxPPSDataSet.Me.ProductTrees_Lines.QuantitySBOColumn)]);
						item.InventoryUOMSBO = BxCoreUtility.ToString(row[BxCoreUtility.DBColumnName(BxPPSDataSets.BxPPSDataSet.Me.ProductTrees_Lines.InventoryUOMSBOColumn)]);

						list.Add(item);
					}
					// The temporary table is passed to ClearDisposeNullDataTable after every row
					// is copied, so only the object list leaves the method.
					BxPPSDataSet.ClearDisposeNullDataTable(res);

					tx.Commit();
					return list;
				}
				catch (System.Exception e)
				{
					tx.Rollback();
					throw new Exception(e.Message, e);
				}
			}
		}

		/// <remarks>
		/// Query with column: ItemCodeSBO, ItemNameSBO, MTOPlanning, ProcurementMethodSBO, InventoryUOMSBO,
		/// QuantityOnStockSBO, QuantityOrderedByCustomersSBO, QuantityOrderedFromVendorsSBO.
		/// </remarks>
		virtual public BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ItemsObjectList _ItemsQueryForBoMNodes(BxDBConnectionParams session)
		{
			using (BxPPSDALModule dalModel = BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dalModel, session))
			{
				try
				{
					BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ItemsObjectList itemsList
						= new BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ItemsObjectList();

					BxPPSDataSets.BxPPSDataSet.ItemsDataTable itmTbl = BxPPSDataSets.BxPPSDataSet.Me.Items;

					// DISTINCT drops fully identical rows. With no ORDER BY, the list order is
					// whatever the database returns.
					string itemsSQL
						= "SELECT DISTINCT " + BxModuleBase.QDBColumnName(itmTbl.ItemCodeSBOColumn)
							+ ", " + BxModuleBase.QDBColumnName(itmTbl.ItemNameSBOColumn)
							+ ", " + BxModuleBase.QDBColumnName(itmTbl.MTOPlanningColumn)
							+ ", " + BxModuleBase.QDBColumnName(itmTbl.ProcurementMethodSBOColumn)
							+ ", " + BxModuleBase.QDBColumnName(itmTbl.InventoryUOMSBOColumn)
							+ ", " + BxModuleBase.QDBColumnName(itmTbl.QuantityOnStockSBOColumn)
							+ ", " + BxModuleBase.QDBColumnName(itmTbl.QuantityOrderedByCustomersSBOColumn)
							+ ", " + BxModuleBase.QDBColumnName(itmTbl.QuantityOrderedFromVendorsSBOColumn)
							+ " FROM " + BxModuleBase.QDBTableName(itmTbl)
						;
					DataTable res = new DataTable();
					BxDataTableAdapter adapter = new BxDataTableAdapter((BxADONETTransaction)tx, res, itemsSQL, null, null);
					adapter.Fill();

					foreach (DataRow row in res.Rows)
					{
						BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ItemsObjectRow item
							= new BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ItemsObjectRow();
						item.ItemCodeSBO = BxCoreUtility.ToString(row[BxCoreUtility.DBColumnName(BxPPSDataSets.BxPPSDataSet.Me.Items.ItemCodeSBOColumn)]);
						item.ItemNameSBO = BxCoreUtility.ToString(row[BxCoreUtility.DBColumnName(BxPPSDataSets.BxPPSDataSet.Me.Items.ItemNameSBOColumn)]);
						// MTOPlanning goes through BoolParse, not a plain cast, so the stored
						// value need not be a database boolean.
						item.MTOPlanning = BxCoreUtility.BoolParse(row[BxCoreUtility.DBColumnName(BxPPSDataSets.BxPPSDataSet.Me.Items.MTOPlanningColumn)]);
						// Procurement method is mapped to its enum from the stored string, while
						// BoM row type above is mapped from an integer.
						item.ProcurementMethodSBO = BxPPSDataSets.BxPPSDataSet.VVProcurementMethod.ToEnum(BxCoreUtility.ToString(row[BxCoreUtility.DBColumnName(BxPPSDataSets.BxPPSDataSet.Me.Items.ProcurementMethodSBOColumn)]));
						item.InventoryUOMSBO = BxCoreUtility.ToString(row[BxCoreUtility.DBColumnName(BxPPSDataSets.BxPPSDataSet.Me.Items.InventoryUOMSBOColumn)]);
						// The three quantities are converted to decimal with ToDecimal for each
						// row.
						item.QuantityOnStockSBO = BxCoreUtility.ToDecimal(row[BxCoreUtility.DBColumnName(BxPPSDataSets.BxPPSDataSet.Me.Items.QuantityOnStockSBOColumn)]);
						item.QuantityOrderedByCustomersSBO = BxCoreUtility.ToDecimal(row[BxCoreUtility.DBColumnName(BxPPSDataSets.BxPPSDataSet.Me.Items.QuantityOrderedByCustomersSBOColumn)]);
						item.QuantityOrderedFromVendorsSBO = BxCoreUtility.ToDecimal(row[BxCoreUtility.DBColumnName(BxPPSDataSets.BxPPSDataSet.Me.Items.QuantityOrderedFromVendorsSBOColumn)]);

						itemsList.Add(item);
					}
					BxPPSDataSet.ClearDisposeNullDataTable(res);

					tx.Commit();
					return itemsList;
				}
				catch (System.Exception e)
				{
					tx.Rollback();
					throw new Exception(e.Message, e);
				}
			}
		}

		/// <summary>资源特性Row of 工作中心集合中某项</summary>
		public virtual BxPPSDataSet.WorkCenterFeaturesDataTable WorkCenterFeaturesQuery(
			BxDBConnectionParams session, string wcCode)
		{
			using (BxPPSDALModule dalModel = BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dalModel, session))
				{
					try
					{
						// Returns the features of one work center, sorted by feature.
						string orderBy = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.WorkCenterFeatures.FeatureColumn);
						string filter =
							BxModuleBase.ClauseEQ(BxPPSDataSet.Me.WorkCenterFeatures.WorkCenterColumn, wcCode);
						BxPPSDataSet.WorkCenterFeaturesDataTable t =
							tx.QueryDataTable<BxPPSDataSet.WorkCenterFeaturesDataTable>(filter, orderBy);
						tx.Commit();
						return t;
					}
					catch (System.Exception e)
					{
						tx.Rollback();
						throw new Exception(e.Message, e);
					}
				}
		}

		/// <summary>
		/// The same pattern as the work center query, keyed by the employee resource code and
		/// sorted by feature.
		/// </summary>
		public virtual BxPPSDataSet.EmployeeFeaturesDataTable EmployeeFeaturesQuery(
			BxDBConnectionParams session, string employeeResCode)
		{
			using (BxPPSDALModule dalModel = BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dalModel, session))
				{
					try
					{
						string orderBy = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.EmployeeFeatures.FeatureColumn);
						string filter =
							BxModuleBase.ClauseEQ(BxPPSDataSet.Me.EmployeeFeatures.EmployeeResCodeColumn,
							                      employeeResCode);
						BxPPSDataSet.EmployeeFeaturesDataTable t =
							tx.QueryDataTable<BxPPSDataSet.EmployeeFeaturesDataTable>(filter, orderBy);
						tx.Commit();
						return t;
					}
					catch (System.Exception e)
					{
						tx.Rollback();
						throw new Exception(e.Message, e);
					}
				}
		}

		/// <summary>资源特性Row of 刀具集合中某项</summary>
		public virtual BxPPSDataSet.ToolFeaturesDataTable ToolFeaturesQuery(BxDBConnectionParams session, string toolCode)
		{
			using (BxPPSDALModule dalModel = BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dalModel, session))
				{
					try
					{
						string orderBy = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ToolFeatures.FeatureColumn);
						// Tool features are filtered on the Tool column and sorted by feature,
						// like the other feature queries.
						string filter = BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ToolFeatures.ToolColumn, toolCode);
						BxPPSDataSet.ToolFeaturesDataTable t =
							tx.QueryDataTable<BxPPSDataSet.ToolFeaturesDataTable>(filter, orderBy);
						tx.Commit();
						return t;
					}
					catch (System.Exception e)
					{
						tx.Rollback();
						throw new Exception(e.Message, e);
					}
				}
		}

		/// <summary>资源特性Row of 物料约束集合中某项</summary>
		public virtual BxPPSDataSet.ConstraintFeaturesDataTable ConstraintFeaturesQuery(
			BxDBConnectionParams session, string constraintCode)
		{
			using (BxPPSDALModule dalModel = BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dalModel, session))
				{
					try
					{
						string orderBy = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ConstraintFeatures.FeatureColumn);
						// Constraint features are filtered on the Constraint column and sorted by
						// feature.
						string filter =
							BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ConstraintFeatures.ConstraintColumn, constraintCode);
						BxPPSDataSet.ConstraintFeaturesDataTable t =
							tx.QueryDataTable<BxPPSDataSet.ConstraintFeaturesDataTable>(filter, orderBy);
						tx.Commit();
						return t;
					}
					catch (System.Exception e)
					{
						tx.Rollback();
						throw new Exception(e.Message, e);
					}
				}
		}

		// #.#.# CR ResourcesQueryInner

		protected virtual BxPPSDataSet.IResourceDataTable ResourcesQueryInner(BxIDALTransaction tx,
		                                                                      BxPPSDataSet.VVOperationResourceTypeEnum
		                                                                      	resourceType, string filter,
		                                                                      string orderBy)
		{
			// The caller owns the transaction, so this method neither commits nor rolls back. Each
			// resource type picks the typed table to query. For example, Tool queries
			// ToolDataTable with the given filter and orderBy, and the result is returned as
			// IResourceDataTable.
			switch (resourceType)
			{
				case BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter:
					return tx.QueryDataTable<BxPPSDataSet.WorkCenterDataTable>(filter, orderBy);
				case BxPPSDataSet.VVOperationResourceTypeEnum.Employee:
					return tx.QueryDataTable<BxPPSDataSet.EmpResourceDataTable>(filter, orderBy);
				case BxPPSDataSet.VVOperationResourceTypeEnum.Tool:
					return tx.QueryDataTable<BxPPSDataSet.ToolDataTable>(filter, orderBy);
				case BxPPSDataSet.VVOperationResourceTypeEnum.MtrlConstraint:
					return tx.QueryDataTable<BxPPSDataSet.ConstraintDataTable>(filter, orderBy);
				default:
					// Any enum value without a case, including values added to the enum later,
					// throws with the value's name in the message.
					throw new Exception(C.ExceptionUnhandledResourceType(resourceType.ToString()));
			}
		}
	}		
}
