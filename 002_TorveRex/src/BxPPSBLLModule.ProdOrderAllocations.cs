/*
 * Provides business-layer reads and updates for MRP scenarios, production-order allocation dates
 * and planned times, resource allocations, resource features and resource names. Most methods
 * share one pattern: get a DAL module for the session, open an ADO.NET transaction (read-only for
 * queries, writable for the scenario update), run either raw SQL through a recordset or a where
 * clause through a typed query, commit, and return. On any exception they roll back and rethrow.
 * Some lookups come in pairs: an outer method that owns the transaction, and an InsideTransaction
 * variant that runs on a transaction the caller already holds and leaves commit and rollback to
 * that caller.
 */
using BxDALInterfaces;
using System;
using System.Collections.Generic;
using BxLibCore;
using TxDataSets;
using BxPPSLocalization;
using System.Data;
using BxPPSDataSets;
using System.Data.SqlClient;
using BxPPSDALModules;
using BxPPS_DAL;

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
	{
		#region MRP Scenario Warehouses
		/// <summary>
		/// return scenario warehouses entry from with of the given scenario
		/// </summary>
		public virtual Int32 MRPScenarioWarehousesQuery882(BxDBConnectionParams session,
											Int32 absEntry,
											Dictionary<string, string> existing,
											Dictionary<string, string> demand,
											Dictionary<string, string> supply)
			{
			// Counts every MSN1 row of the scenario, whatever its flags, so a warehouse with all
			// three flags false still adds one to the result.
			Int32 count = 0;

			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
				using (BxIADONETTransaction agTx = StartADONETReadOnlyTransaction(dal, session))
					{
					try
						{
						// Returns one row per warehouse of the scenario, and its three boolean
						// columns decide which of the caller's dictionaries receive the code.
						string agCmd = "SELECT WhsCode, ExtIvntSel, ReqSel, InvtSel FROM MSN1 WHERE AbsEntry = " + BxCoreUtility.ToSQLString(absEntry);
						using (TxISQLRecordset agRs = agTx.GetRecordset(agCmd))
							{
							while (!agRs.EoF)
								{
								count++;

								string whsCode = agRs.GetFieldString("WhsCode");
								bool extIvntSel = agRs.GetFieldBool("ExtIvntSel");
								bool reqSel = agRs.GetFieldBool("ReqSel");
								bool invtSel = agRs.GetFieldBool("InvtSel");
								// The three flags are checked independently, so one warehouse can
								// be added to none, some or all of the dictionaries.
								// Dictionary.Add throws if the key is already present, for example
								// when the caller passes a dictionary that already holds that
								// code. The catch block then rolls back and rethrows, and any
								// codes added before the failure stay in the caller's
								// dictionaries.
								if (extIvntSel)
									{
									// Key and value are both the warehouse code, so each
									// dictionary is used as a set of codes.
									existing.Add(whsCode, whsCode);
									}

								if (reqSel)
									{
									demand.Add(whsCode, whsCode);
									}

								if (invtSel)
									{
									supply.Add(whsCode, whsCode);
									}

								agRs.MoveNext();
								}
							}
						// The read-only transaction is still committed before returning, like
						// every other method here, so it is closed through the normal path rather
						// than rolled back on dispose.
						agTx.Commit();
						return count;
						}
					catch (Exception ex)
						{
						agTx.Rollback();
						// Rethrows a plain Exception that carries the original message and keeps
						// the original as InnerException. Callers therefore see the type Exception
						// at the top level and must look at InnerException to find the specific
						// failure.
						throw new Exception(ex.Message, ex);
						}
					}
			}
		#endregion

		#region MRP Scenario minimum inventory levels
		/// <summary>
		/// return if the scenario has minimum inventory levels
		/// </summary>
		public virtual bool MRPScenarioIsMinimumInventoryLevel882(BxDBConnectionParams session, Int32 absEntry)
			{

			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
				using (BxIADONETTransaction agTx = StartADONETReadOnlyTransaction(dal, session))
					{
					try
						{
						// Reads the single scenario header row, which holds the inventory-level
						// mode.
						string agCmd = "SELECT InvtLevel FROM OMSN WHERE AbsEntry = " + BxCoreUtility.IntToSQLString(absEntry);
						string invtLevel = null;
						using (TxISQLRecordset agRs = agTx.GetRecordset(agCmd))
							{
							// When no header row exists, invtLevel stays null and the method
							// returns false instead of failing.
							if (!agRs.EoF)
								{
								invtLevel = agRs.GetFieldString("InvtLevel");
								}

							}
						agTx.Commit();
						// The comparison is exact and case-sensitive: null, "T" or any other value
						// gives false.
						bool isIventoryLevel = (invtLevel == "I"); // 'I' if Inventory Base is selected, 'T' is Scenario Terms is selected //

						return isIventoryLevel;
						}
					catch (Exception ex)
						{
						agTx.Rollback();
						throw new Exception(ex.Message, ex);
						}
					}
			}
		#endregion

		#region MRP SCENARIO ITEMS QUERY
		/// <summary>
		/// retreive scenario items entry
		/// </summary>
		public virtual List<string> MRPScenarioItemsQuery882(BxDBConnectionParams session, Int32 absEntry)
			{

			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
				using (BxIADONETTransaction agTx = StartADONETReadOnlyTransaction(dal, session))
					{
					try
						{
							List<string> itemCodes = new List<string>();
							// The SQL already limits rows to Selected = 'Y' and sorts them by item
							// code, so the returned list comes back in item-code order.
							string agCmd = "SELECT ItemCode, Selected FROM MSN4 WHERE AbsEntry = " + absEntry + " AND Selected = 'Y' ORDER BY ItemCode";

							using (TxISQLRecordset agRs = agTx.GetRecordset(agCmd))
							{
								while (!agRs.EoF)
								{
									string itemCode = agRs.GetFieldString("ItemCode");
									bool select = agRs.GetFieldBool("Selected");
									// Repeats the Selected filter on the client side. With the SQL
									// filter in place, every row that arrives passes it.
									if (select)
									{
										// Removes duplicate item codes with a linear
										// List.Contains, so only the first occurrence of each code
										// is kept and the sort order is preserved.
										if (!itemCodes.Contains(itemCode))
										{
											itemCodes.Add(itemCode);
										}
									}
									agRs.MoveNext();
								}
							}
							agTx.Commit();
							return itemCodes;
						}
					catch (Exception ex)
						{
						agTx.Rollback();
						throw new Exception(ex.Message, ex);
						}
					}
			}
		#endregion
		#region MRPScenario
		/// <summary>
		/// Passes the caller's where clause through unchanged and always sorts by the database name
		/// of the MsnCode column.
		/// </summary>
		public virtual BxPPSDataSet.MRPScenarioDataTable MRPScenarioQuery(BxDBConnectionParams session, string where)
			{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
				using (BxIADONETTransaction agTx = StartADONETReadOnlyTransaction(dal, session))
					{
					try
						{
						string standardOrderBy = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.MRPScenario.MsnCodeColumn);
						BxPPSDataSet.MRPScenarioDataTable dataTable = agTx.QueryDataTable<BxPPSDataSet.MRPScenarioDataTable>(where, standardOrderBy);
						agTx.Commit();
						return dataTable;
						}
					catch (Exception ex)
						{
						agTx.Rollback();
						throw new Exception(ex.Message, ex);
						}
					}
			}

		/// <summary>
		/// Sets the BXMRP flag on exactly one MRP scenario row and writes it back inside a writable
		/// transaction, which commits only after the write succeeds.
		/// </summary>
		public virtual void MRPScenario_Update(BxDBConnectionParams session, string scenario, bool useBXMRP)
			{

			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
				using (BxIADONETTransaction agTx = StartADONETTransaction(dal, session))
					{
					try
						{
						string where = null;

						// With an empty scenario code the where clause stays null, so the query
						// reads every scenario. The call then succeeds only if exactly one
						// scenario exists in total.
						if(!BxCoreUtility.IsEmpty(scenario))
							where = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.MRPScenario.MRPScenarioCodeSBOColumn, scenario);

						BxPPSDataSet.MRPScenarioDataTable dataTable = agTx.QueryDataTable<BxPPSDataSet.MRPScenarioDataTable>(where, null);

						// Requires exactly one matching row. Zero or several rows raise an
						// exception, which the catch rolls back and rethrows with the same
						// message.
						if(dataTable.Count <= 0)
							throw new Exception("No row found for this scenario: " + scenario);
						if(dataTable.Count > 1)
							throw new Exception("More than one row found for this scenario: " + scenario);

						BxPPSDataSet.MRPScenarioRow row = dataTable[0];
						row.BXMRP = useBXMRP;

						// Writes the table's user fields back to the SBO table, passing the
						// absolute-entry column as the only column in the column array. The change
						// reaches the database only through this call and the commit that follows.
						agTx.UpdateUserFieldsInSBOTable<BxPPSDataSet.MRPScenarioDataTable>(dataTable, new DataColumn[] { BxPPSDataSet.Me.MRPScenario.AbsoluteEntrySBOColumn });
						agTx.Commit();
						}
					catch (Exception ex)
						{
						agTx.Rollback();
						throw new Exception(ex.Message, ex);
						}
					}
			}
		#endregion


		#region Allocations
		
		/// <summary>
		/// Returns the DAL's earliest allocation date for the production order unchanged, on a
		/// read-only transaction.
		/// </summary>
		public virtual DateTime ProdOrderGetFirstAllocationDate(BxDBConnectionParams session, Int32 docNum)
			{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
				using (BxIADONETTransaction agTx = StartADONETReadOnlyTransaction(dal, session))
					{
					try
						{
						DateTime agRetVar = dal.ProdOrderGetFirstAllocationDate(agTx, docNum);
						agTx.Commit();
						return agRetVar;
						}
					catch (Exception ex)
						{
						agTx.Rollback();
						throw new Exception(ex.Message, ex);
						}
					}
			}

		/// <summary>
		/// Same wrapper as the first-date lookup, returning the DAL's latest allocation date for
		/// the production order.
		/// </summary>
		public virtual DateTime ProdOrderGetLastAllocationDate(BxDBConnectionParams session, Int32 docNum)
			{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
				using (BxIADONETTransaction agTx = StartADONETReadOnlyTransaction(dal, session))
					{
					try
						{
						DateTime agRetVar = dal.ProdOrderGetLastAllocationDate(agTx, docNum);
						agTx.Commit();
						return agRetVar;
						}
					catch (Exception ex)
						{
						agTx.Rollback();
						throw new Exception(ex.Message, ex);
						}
					}
			}

		#endregion
				
		#region Resource Allocations

		/// <summary>
		/// Owns the transaction and delegates the filter to the InsideTransaction variant, so both
		/// paths build the same IN clause over the production-order doc entries.
		/// </summary>
		public BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationsGetByProdOrderDocEntries(BxDBConnectionParams session, List<Int32> prodOrderDocEntries)
			{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
				using (BxIADONETTransaction agTx = StartADONETReadOnlyTransaction(dal, session))
					{
					try
						{
						BxPPSDataSet.ResourceAllocationDataTable agRetVar = ResourceAllocationsGetByProdOrderDocEntryInsideTransaction(prodOrderDocEntries, dal, agTx);
						agTx.Commit();
						return agRetVar;
						}
					catch (Exception ex)
						{
						agTx.Rollback();
						throw new Exception(ex.Message, ex);
						}
					}
			}

		/// <summary>
		/// Neither commits nor rolls back. The caller that supplied dal and tx owns their lifetime
		/// and must end the transaction.
		/// </summary>
		public BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationsGetByProdOrderDocEntryInsideTransaction(List<Int32> prodOrderDocEntries, BxPPSDALModule dal, BxIADONETTransaction tx)
			{
			string agWhere = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ResourceAllocation.ProductionOrderDocEntryColumn, prodOrderDocEntries);
			BxPPSDataSet.ResourceAllocationDataTable agRetVar = dal.ResourceAllocationQuery(tx, agWhere, null);
			return agRetVar;
			}

		/// <summary>
		/// Takes no session and opens its transaction with the parameterless overload, so the query
		/// runs on the connection that overload provides rather than on a session-specific DAL
		/// module.
		/// </summary>
		public BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationGetByProdOrderDocEntry(Int32 prodOrderDocEntry, BxPPSDataSet.VVOperationResourceTypeEnum resourceType)
			{
			using (BxIADONETTransaction agTx = StartADONETReadOnlyTransaction())
				{
				try
					{
					BxPPSDataSet.ResourceAllocationDataTable agRetVar = ResourceAllocationGetByProdOrderDocEntryInsideTransaction(prodOrderDocEntry, resourceType, agTx);
					agTx.Commit();
					return agRetVar;
					}
				catch (Exception ex)
					{
					agTx.Rollback();
					throw new Exception(ex.Message, ex);
					}
				}
			}

		public BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationGetByProdOrderDocEntryInsideTransaction(Int32 prodOrderDocEntry, BxPPSDataSet.VVOperationResourceTypeEnum resourceType, BxIADONETTransaction tx)
			{
			// The enum's default value means "any resource type". For example, with resourceType
			// left at default the filter is only the doc-entry equality. Otherwise " AND " plus a
			// resource-type equality on the enum's integer value from ToInt is appended.
			string agWhere = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.ProductionOrderDocEntryColumn, prodOrderDocEntry)
							+ (resourceType == default(BxPPSDataSet.VVOperationResourceTypeEnum)
								? ""
								: " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.ResourceTypeColumn, BxPPSDataSet.VVOperationResourceType.ToInt(resourceType)));
			// Queries through the module's DAL property, not through a DAL obtained from a
			// session, and the result rows come back unsorted because the order-by argument is
			// null.
			BxPPSDataSet.ResourceAllocationDataTable agRetVar = DAL.ResourceAllocationQuery(tx, agWhere, null);
			return agRetVar;
			}

		public BxPPSDataSet.ResourceAllocationDataTable ResourceAllocationGetOpenByProdOrderDocEntry(BxDBConnectionParams session, Int32 prodOrderDocEntry)
			{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
				using (BxIADONETTransaction agTx = StartADONETReadOnlyTransaction(dal, session))
					{
					try
						{
						// The six allocation types listed here count as open. Allocations of any
						// other type are left out of the result.
						List<Int32> allocationTypes = new List<Int32>();
						allocationTypes.Add(BxPPSDataSet.VVAllocationType.ToInt(BxPPSDataSet.VVAllocationTypeEnum.Released));
						allocationTypes.Add(BxPPSDataSet.VVAllocationType.ToInt(BxPPSDataSet.VVAllocationTypeEnum.Dispatched));
						allocationTypes.Add(BxPPSDataSet.VVAllocationType.ToInt(BxPPSDataSet.VVAllocationTypeEnum.Started));
						allocationTypes.Add(BxPPSDataSet.VVAllocationType.ToInt(BxPPSDataSet.VVAllocationTypeEnum.Interrupted));
						allocationTypes.Add(BxPPSDataSet.VVAllocationType.ToInt(BxPPSDataSet.VVAllocationTypeEnum.Scheduled));
						allocationTypes.Add(BxPPSDataSet.VVAllocationType.ToInt(BxPPSDataSet.VVAllocationTypeEnum.Planned));

						// Combines the doc-entry equality with an IN list over the six type
						// integers, so a row must match the order and one of those types.
						string agWhere = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.ProductionOrderDocEntryColumn, prodOrderDocEntry)
										+ " AND " + BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ResourceAllocation.AllocationTypeColumn, allocationTypes);
						BxPPSDataSet.ResourceAllocationDataTable agRetVar = dal.ResourceAllocationQuery(agTx, agWhere, null);
						agTx.Commit();
						return agRetVar;
						}
					catch (Exception ex)
						{
						agTx.Rollback();
						throw new Exception(ex.Message, ex);
						}
					}
			}

		public virtual BxPPSDataSet.ResourceAllocationRow ResourceAllocationGetByBarCodeId(BxDBConnectionParams session, string id)
			{
			throw new Exception(L.NotImplemented);
			}
		#endregion

		#region Prod Order
		/// <summary>
		/// Sums PlannedJob over every allocation of the operation, limited to one work center when
		/// a code is given. No matching rows returns 0. For example, rows with 1.5 and 2.25 give
		/// 3.75.
		/// </summary>
		public virtual decimal ProdOrderOperationGetTotalAllocationJobTimePlanned(BxDBConnectionParams session,
													string prodOrderOperationID,
													string workCenterCode)
			{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
				using (BxIADONETTransaction agTx = StartADONETReadOnlyTransaction(dal, session))
					{
					try
						{
						decimal retVal = 0.0M;
						string where = ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.ProductionOrderOperationIDColumn, prodOrderOperationID);
						// An empty work-center code leaves the filter at the operation only, so
						// allocations on all work centers are added together.
						if (!BxCoreUtility.IsEmpty(workCenterCode))
							where += " AND " + ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.WorkCenterCodeColumn, workCenterCode);

						BxPPSDataSet.ResourceAllocationDataTable resourceAllocations = dal.ResourceAllocationQuery(agTx, where, null);
						foreach (BxPPSDataSet.ResourceAllocationRow row in resourceAllocations)
							retVal += row.PlannedJob;

						agTx.Commit();
						return retVal;
						}
					catch (Exception ex)
						{
						agTx.Rollback();
						throw new Exception(ex.Message, ex);
						}
					}
			}

		/// <summary>
		/// Same query and filtering as the job-time total, but it sums PlannedSetup.
		/// </summary>
		public virtual decimal ProdOrderOperationGetTotalAllocationSetupTimePlanned(BxDBConnectionParams session,
													string prodOrderOperationID,
													string workCenterCode)
			{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
				using (BxIADONETTransaction agTx = StartADONETReadOnlyTransaction(dal, session))
					{
					try
						{
						decimal retVal = 0.0M;
						string where = ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.ProductionOrderOperationIDColumn, prodOrderOperationID);
						if (!BxCoreUtility.IsEmpty(workCenterCode))
							where += " AND " + ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.WorkCenterCodeColumn, workCenterCode);

						BxPPSDataSet.ResourceAllocationDataTable resourceAllocations = dal.ResourceAllocationQuery(agTx, where, null);
						foreach (BxPPSDataSet.ResourceAllocationRow row in resourceAllocations)
							retVal += row.PlannedSetup;

						agTx.Commit();
						return retVal;
						}
					catch (Exception ex)
						{
						agTx.Rollback();
						throw new Exception(ex.Message, ex);
						}
					}
			}

		/// <summary>
		/// Same query and filtering as the job-time total, but it sums PlannedTeardown.
		/// </summary>
		public virtual decimal ProdOrderOperationGetTotalAllocationTeardownTimePlanned(BxDBConnectionParams session,
													string prodOrderOperationID,
													string workCenterCode)
			{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
				using (BxIADONETTransaction agTx = StartADONETReadOnlyTransaction(dal, session))
					{
					try
						{
						decimal retVal = 0.0M;
						string where = ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.ProductionOrderOperationIDColumn, prodOrderOperationID);
						if (!BxCoreUtility.IsEmpty(workCenterCode))
							where += " AND " + ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.WorkCenterCodeColumn, workCenterCode);

						BxPPSDataSet.ResourceAllocationDataTable resourceAllocations = dal.ResourceAllocationQuery(agTx, where, null);
						foreach (BxPPSDataSet.ResourceAllocationRow row in resourceAllocations)
							retVal += row.PlannedTeardown;

						agTx.Commit();
						return retVal;
						}
					catch (Exception ex)
						{
						agTx.Rollback();
						throw new Exception(ex.Message, ex);
						}
					}
			}

		/// <summary>
		/// Computes all three planned totals in one query and one pass over the rows, with no
		/// work-center filter, so it matches the single-total methods called with an empty
		/// work-center code.
		/// </summary>
		public virtual void ProdOrderOperationGetTotalAllocationTimesPlanned(BxDBConnectionParams session,
													string prodOrderOperationID,
													out decimal plannedJobTime,
													out decimal plannedSetupTime,
													out decimal plannedTeardownTime)
			{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
				using (BxIADONETTransaction agTx = StartADONETReadOnlyTransaction(dal, session))
					{
					try
						{
						// The out parameters are set before the query so they are definitely
						// assigned on the normal path. When the query fails, the catch rethrows,
						// so no values are returned.
						plannedJobTime = 0.0M;
						plannedSetupTime = 0.0M;
						plannedTeardownTime = 0.0M;
						string where = ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.ProductionOrderOperationIDColumn, prodOrderOperationID);

						BxPPSDataSet.ResourceAllocationDataTable resourceAllocations = dal.ResourceAllocationQuery(agTx, where, null);
						foreach (BxPPSDataSet.ResourceAllocationRow row in resourceAllocations)
							{
							plannedJobTime += row.PlannedJob;
							plannedSetupTime += row.PlannedSetup;
							plannedTeardownTime += row.PlannedTeardown;
							}

						agTx.Commit();
						}
					catch (Exception ex)
						{
						agTx.Rollback();
						throw new Exception(ex.Message, ex);
						}
					}
			}

        #endregion

        #region Resource
        #region Features
        /// <summary>
		/// query feature data row for the given feature code.
		/// </summary>
		public virtual BxPPSDataSet.ResourceFeatureRow ResourceFeatureGetByCode(BxDBConnectionParams session, string featureCode)
			{
			// Returns the DAL's feature row for the code unchanged. What it returns for an unknown
			// code is decided by the DAL.
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
				using (BxIADONETTransaction agTx = StartADONETReadOnlyTransaction(dal, session))
					{
					try
						{
						BxPPSDataSet.ResourceFeatureRow agRetVar = dal.ResourceFeatureGetByCode(agTx, featureCode);
						agTx.Commit();
						return agRetVar;
						}
					catch (Exception ex)
						{
						agTx.Rollback();
						throw new Exception(ex.Message, ex);
						}
					}
			}

        /// <summary>
		/// query feature data rows for the given filter.
		/// </summary>
		public virtual BxPPSDataSet.ResourceFeatureDataTable ResourceFeaturesQuery(BxDBConnectionParams session, string filter, string orderBy, Int32 top)
			{
			// Passes filter, order and row limit through to the DAL and returns its table
			// unchanged.
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
				using (BxIADONETTransaction agTx = StartADONETReadOnlyTransaction(dal, session))
					{
					try
						{
						BxPPSDataSet.ResourceFeatureDataTable agRetVar = dal.ResourceFeaturesQuery(agTx, filter, orderBy, top);
						agTx.Commit();
						return agRetVar;
						}
					catch (Exception ex)
						{
						agTx.Rollback();
						throw new Exception(ex.Message, ex);
						}
					}
			}

		/// <summary>
		/// An empty list returns a new empty feature table without touching the database. A null
		/// list throws before any transaction is opened, and that exception is not wrapped.
		/// </summary>
		public virtual BxPPSDataSet.ResourceFeatureDataTable ResourceFeaturesQueryForFeatureList(	BxDBConnectionParams session,
																							List<string> featureCodes,
																							Int32 top)
			{
			string agWhere = null;
			if (featureCodes.Count > 0)
				agWhere = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ResourceFeature.CodeColumn, featureCodes);
			else
				return BxPPSDataSet.Me.NewResourceFeatureDataTable();

			// Results are sorted by the database name of the feature code column, and then the
			// shared ResourceFeaturesQuery handles the transaction.
			string orderBy = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ResourceFeature.CodeColumn);

            return ResourceFeaturesQuery(session, agWhere, orderBy, top);
			}

        /// <summary>
        /// Convenience overload with no extra where clause.
        /// </summary>
        public virtual BxPPSDataSet.ResourceFeatureDataTable ResourceFeaturesQueryLinked(BxDBConnectionParams session,
																						BxPPSDataSet.VVOperationResourceTypeEnum resourceType,
																						string resourceCode)
			{
			return ResourceFeaturesQueryLinked(session, resourceType, resourceCode, null);
			}

        public virtual BxPPSDataSet.ResourceFeatureDataTable ResourceFeaturesQueryLinked(BxDBConnectionParams session,
																						BxPPSDataSet.VVOperationResourceTypeEnum resourceType,
																						string resourceCode,
                                                                                        string where)
			{
			// Rejects every resource type except work center, employee, tool and constraint before
			// any connection is opened. The switch below handles the same four types, so its
			// default branch is not reached while this guard stays as it is.
			if(resourceType != BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter
					&& resourceType != BxPPSDataSet.VVOperationResourceTypeEnum.Employee
					&& resourceType != BxPPSDataSet.VVOperationResourceTypeEnum.Tool
                    && resourceType != BxPPSDataSet.VVOperationResourceTypeEnum.Constraint)
				{
				throw new Exception(L.ResourceFeaturesQueryLinkedNotImplementedYetForResourceTypeFormat(resourceType.ToString()));
				}


            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
				using (BxIADONETTransaction agTx = StartADONETReadOnlyTransaction(dal, session))
					{
					try
						{
						string agWhere = null;
						switch (resourceType)
							{
							case BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter:
								// Builds a subquery filter such as "<code> IN ( SELECT <feature>
								// FROM <work-center features table> WHERE <work center> =
								// 'WC01')". With an empty resourceCode the inner WHERE is left
								// out, and every feature linked to any work center matches.
								agWhere = BxPPSDataSet.Me.ResourceFeature.CodeColumn.ColumnName +
												" IN ( SELECT " + BxPPSDataSet.Me.WorkCenterFeatures.FeatureColumn.ColumnName +
												" FROM " + QDBTableName(BxPPSDataSet.Me.WorkCenterFeatures);
								if (!BxCoreUtility.IsEmpty(resourceCode))
									agWhere += " WHERE " + ClauseEQ(BxPPSDataSet.Me.WorkCenterFeatures.WorkCenterColumn, resourceCode);
								agWhere += ")";
								break;

							case BxPPSDataSet.VVOperationResourceTypeEnum.Employee:
								// Same subquery shape as the work-center case, using the employee
								// features table and its employee resource code column.
								agWhere = BxPPSDataSet.Me.ResourceFeature.CodeColumn.ColumnName +
												" IN ( SELECT " + BxPPSDataSet.Me.EmployeeFeatures.FeatureColumn.ColumnName +
												" FROM " + QDBTableName(BxPPSDataSet.Me.EmployeeFeatures);
								if (!BxCoreUtility.IsEmpty(resourceCode))
									agWhere += " WHERE " + ClauseEQ(BxPPSDataSet.Me.EmployeeFeatures.EmployeeResCodeColumn, resourceCode);
								agWhere += ")";
								break;

							case BxPPSDataSet.VVOperationResourceTypeEnum.Tool:
								// Same subquery shape, using the tool features table and its tool
								// column.
								agWhere = BxPPSDataSet.Me.ResourceFeature.CodeColumn.ColumnName +
												" IN ( SELECT " + BxPPSDataSet.Me.ToolFeatures.FeatureColumn.ColumnName +
												" FROM " + QDBTableName(BxPPSDataSet.Me.ToolFeatures);
								if (!BxCoreUtility.IsEmpty(resourceCode))
									agWhere += " WHERE " + ClauseEQ(BxPPSDataSet.Me.ToolFeatures.ToolColumn, resourceCode);
								agWhere += ")";
								break;

							case BxPPSDataSet.VVOperationResourceTypeEnum.Constraint:
								// Same subquery shape, using the constraint features table and its
								// constraint column.
								agWhere = BxPPSDataSet.Me.ResourceFeature.CodeColumn.ColumnName +
												" IN ( SELECT " + BxPPSDataSet.Me.ConstraintFeatures.FeatureColumn.ColumnName +
												" FROM " + QDBTableName(BxPPSDataSet.Me.ConstraintFeatures);
								if (!BxCoreUtility.IsEmpty(resourceCode))
									agWhere += " WHERE " + ClauseEQ(BxPPSDataSet.Me.ConstraintFeatures.ConstraintColumn, resourceCode);
								agWhere += ")";
								break;

							default:
								throw new Exception(C.ExceptionUnhandledResourceType(resourceType.ToString()));
							}

						// The caller's extra clause is appended after the closing parenthesis of
						// the subquery with a plain AND.
						if (!BxCoreUtility.IsEmpty(where))
							agWhere += " AND " + where;

						// Sorts by the column's DataTable name here, where the feature-list query
						// uses BxCoreUtility.DBColumnName.
						string orderBy = BxPPSDataSet.Me.ResourceFeature.CodeColumn.ColumnName;
						// Runs the typed query directly on the transaction rather than through a
						// DAL query method.
						BxPPSDataSet.ResourceFeatureDataTable agRetVar = agTx.QueryDataTable<BxPPSDataSet.ResourceFeatureDataTable>(agWhere, orderBy);
						agTx.Commit();
						return agRetVar;
						}
					catch (Exception ex)
						{
						agTx.Rollback();
						throw new Exception(ex.Message, ex);
						}
					}
			}
		#endregion
		#region Resources
		/// <summary>
		/// get the resource name from the generic resource code
		/// </summary>
		public virtual string ResourceNameGetByCode(BxDBConnectionParams session, string resCode)
			{
			// Returns the DAL's name lookup for the generic resource code unchanged, on a
			// read-only transaction.
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
				using (BxIADONETTransaction agTx = StartADONETReadOnlyTransaction(dal, session))
					{
					try
						{
						string agRetVar = dal.ResourceGetNameFromCode(agTx, resCode);
						agTx.Commit();
						return agRetVar;
						}
					catch (Exception ex)
						{
						agTx.Rollback();
						throw new Exception(ex.Message, ex);
						}
					}
			}
		#endregion
		#endregion
	}
}
