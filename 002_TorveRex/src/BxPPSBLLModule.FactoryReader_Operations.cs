/*
 * Reads product-tree operations, business partners, employees, bin locations, items and sales
 * documents. Most public methods that take a session get a DAL module for it, open a read-only
 * ADO.NET transaction, call a DAL method or an "Inner" helper with that DAL and transaction, and
 * commit; for item queries the commit happens inside ItemsQueryInner. On any exception they roll
 * back and throw a new Exception with the original message and the original as InnerException, so
 * callers see the base type only. The Inner helpers take an already open DAL and transaction, so
 * other code can reuse them inside its own transaction. Operations load in two steps: first the
 * operation rows are read, then the load-properties helpers fill in the main product name,
 * requirements, suppliers, parameters and cost amounts, either one operation at a time or for a
 * whole list at once.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BxLib;
using BxLibCore;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using BxPPSDALModules;
using BxDALInterfaces;
using BxPPS_DAL;

namespace TorveRex
{
	public partial class BxPPSBLLModule : BxBLLModule
	{
		/// <summary>
		/// Returns one operation by its code, with related data chosen by the two flags, or null
		/// when the DAL finds no row; the work is done by ProductTreeOperationGetByCodeInner.
		/// </summary>
		public virtual BxPPSDataObjectSet.ProductTreeOperationObjectRow ProductTreeOperationGetByCode(BxDBConnectionParams session,
			string code, bool loadRequirementsAndSuppliers, bool loadCostAmounts)
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{
						BxPPSDataObjectSet.ProductTreeOperationObjectRow obj = ProductTreeOperationGetByCodeInner(
							code, loadRequirementsAndSuppliers, loadCostAmounts, dal, tx);
						tx.Commit();
						return obj;
					}
					catch (Exception ex)
					{
						tx.Rollback();
						// The new exception keeps only the message text; the original type and
						// stack trace survive only through InnerException.
						throw new Exception(ex.Message, ex);
					}
				}
			}
		}

		/// <summary>
		/// Batch counterpart of ProductTreeOperationGetByCode: one IN query for all codes, then one
		/// query per related table rather than one per operation.
		/// </summary>
		public virtual BxPPSDataObjectSet.ProductTreeOperationObjectList ProductTreeOperationsGetByCodes(
			BxDBConnectionParams session, List<string> codes, bool loadRequirementsAndSuppliers, bool loadCostAmounts)
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{
						BxPPSDataObjectSet.ProductTreeOperationObjectList list = ProductTreeOperationsGetByCodesInner(
							codes, loadRequirementsAndSuppliers, loadCostAmounts, dal, tx);
						tx.Commit();
						return list;
					}
					catch (Exception ex)
					{
						tx.Rollback();
						throw new Exception(ex.Message, ex);
					}
				}
			}
		}

		/// <summary>
		/// Returns an empty list without querying when codes is null or empty. Codes that match no
		/// row are simply absent, so the result can be shorter than codes, and its order follows
		/// the query result, not the input.
		/// </summary>
		private BxPPSDataObjectSet.ProductTreeOperationObjectList ProductTreeOperationsGetByCodesInner(
			List<string> codes, bool loadRequirementsAndSuppliers, bool loadCostAmounts,
			BxPPSDALModule dal, BxIDALTransaction tx)
		{
			BxPPSDataObjectSet.ProductTreeOperationObjectList list = new BxPPSDataObjectSet.ProductTreeOperationObjectList();
			if (codes != null && codes.Count > 0)
			{
				BxPPSDataSet.ProductTreeOperationDataTable dt = tx.QueryDataTable<BxPPSDataSet.ProductTreeOperationDataTable>(
					BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ProductTreeOperation.CodeColumn, codes), null);
				if (dt != null)
				{
					list.LoadFromDataTableWithAllProperties(dt);
					// The rows are copied into the object list first, so the data table can be
					// cleared and released straight away.
					BxPPSDataSet.ClearDisposeNullDataTable(dt);
				}
				ProductTreeOperationsLoadPropertiesInner(loadRequirementsAndSuppliers, loadCostAmounts, dal, tx, list);
			}
			return list;
		}

		/// <summary>
		/// Uses the DAL's single-code getter, and related data is loaded with separate queries for
		/// this one operation; a null result skips loading and is returned as is.
		/// </summary>
		public BxPPSDataObjectSet.ProductTreeOperationObjectRow ProductTreeOperationGetByCodeInner(string code,
			bool loadRequirementsAndSuppliers, bool loadCostAmounts, BxPPSDALModule dal, BxIDALTransaction tx)
		{
			BxPPSDataObjectSet.ProductTreeOperationObjectRow obj = dal.ProductTreeOperationGetByCode(tx, code);
			if (obj != null)
			{
				ProductTreeOperationLoadPropertiesInner(
					loadRequirementsAndSuppliers, loadCostAmounts, dal, tx, obj);
			}
			return obj;
		}

		/// <param name="loadRequirementsAndSuppliers">Include: Requirements, Suppliers, Feature, WorkCenter</param>
		public void ProductTreeOperationLoadProperties(BxDBConnectionParams session, bool loadRequirementsAndSuppliers, 
			bool loadCostAmounts, BxPPSDataObjectSet.ProductTreeOperationObjectRow oper)
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{
						ProductTreeOperationLoadPropertiesInner(loadRequirementsAndSuppliers, loadCostAmounts, dal, tx, oper);
						tx.Commit();
					}
					catch (Exception ex)
					{
						tx.Rollback();
						throw new Exception(ex.Message, ex);
					}
				}
			}
		}

		/// <param name="loadRequirementsAndSuppliers">Include: Requirements, Suppliers, Feature, WorkCenter</param>
		public void ProductTreeOperationLoadPropertiesInner(bool loadRequirementsAndSuppliers, bool loadCostAmounts, 
			BxPPSDALModule dal, BxIDALTransaction tx, BxPPSDataObjectSet.ProductTreeOperationObjectRow oper)
		{
			// The main product name is loaded regardless of both flags.
			oper.MainProductNameTrans = ItemsGetByItemCode_InTX(tx, oper.MainProductCode, true).ItemNameSBO;
			if (loadRequirementsAndSuppliers)
			{
				oper.ResourceRequirements = ProductTreeOperationRequirementsQueryByObjEntryInner(dal, tx, oper.Code);
				// The first requirement whose resource type is MACHINE supplies the feature and
				// preferred work center; later MACHINE rows are ignored, and with no MACHINE row
				// these two fields keep their previous values.
				foreach (BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectRow req in oper.ResourceRequirements)
				{
					if (req.ResourceType == BxPPSDataSet.VVOperationResourceTypeEnum.MACHINE)
					{
						oper.FeatureTrans = req.Feature;
						oper.PreferredWorkCenterTrans = req.PreferredWorkCenter;
						break;
					}
				}
				oper.Suppliers = ProductTreeOperationSuppliersQueryByObjEntryInner(dal, tx, oper.Code);
			}
			// Parameters are loaded regardless of the flags and converted from a data table into a
			// list of rows.
			oper.Parameters = BxCoreUtility.ConvertDataTableToList<BxPPSDataSet.ProductTreeOperationParametersRow>(
				ProductTreeOperationParametersQueryByObjEntryInsideTransaction(dal, tx, oper.Code));
			if (loadCostAmounts)
			{
				// Cost amounts are looked up by parent kind ProductTreeOperation together with the
				// operation code.
				oper.CostAmounts = MaCCCostAmountQueryInsideTransaction(
					dal, tx, BxPPSDataSet.MaCCCostAmountRow.ParentEnum.ProductTreeOperation, oper.Code);
			}
		}

		/// <summary>
		/// Fills the same properties as ProductTreeOperationLoadPropertiesInner for a whole list:
		/// one query per related table filtered with IN on all operation codes, then rows grouped
		/// into dictionaries keyed by operation code and handed out per operation. Does nothing for
		/// a null or empty list. Unlike the single version, it throws when requirements are
		/// requested and an operation has none.
		/// </summary>
		public void ProductTreeOperationsLoadPropertiesInner(bool loadRequirementsAndSuppliers, bool loadCostAmounts,
			BxPPSDALModule dal, BxIDALTransaction tx, BxPPSDataObjectSet.ProductTreeOperationObjectList opers)
		{
			if (opers != null && opers.Count > 0)
			{
				List<string> mainItemCodes = new List<string>();
				List<string> operCodes = new List<string>();
				foreach (BxPPSDataObjectSet.ProductTreeOperationObjectRow operRow in opers)
				{
					// Main product codes are de-duplicated because operations can share a product;
					// e.g. three operations of product A add A to the IN list once. Operation
					// codes are added as they come.
					if (!mainItemCodes.Contains(operRow.MainProductCode)) mainItemCodes.Add(operRow.MainProductCode);
					operCodes.Add(operRow.Code);
				}
				// One items query covers all main products; each operation's name is matched from
				// this table in the final loop.
				BxPPSDataSet.ItemsDataTable itemTable = ItemsQueryByItemCodes_InTX(tx, mainItemCodes);
				// When requirements are not wanted, an empty list is used instead of a query, so
				// the code below runs unchanged.
				BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectList requirementsList = (loadRequirementsAndSuppliers
					? dal.ProductTreeOperationRequirementsQuery(tx, BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ProductTreeOperationResourceRequirements.ProductTreeOperationIDColumn, operCodes), null)
					: new BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectList());
				BxDictionary<string, BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectList> requirementsByOperation =
					new BxDictionary<string, BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectList>();
				if (loadRequirementsAndSuppliers)
				{
					foreach (BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectRow requirement in requirementsList)
					{
						BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectList reqsOfOper = null;
						// Groups requirements by operation ID: the first row for an ID creates
						// that operation's list and later rows append to it, keeping query order.
						if (!requirementsByOperation.TryGetValue(requirement.ProductTreeOperationID, out reqsOfOper))
						{
							reqsOfOper = new BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectList();
							requirementsByOperation.Add(requirement.ProductTreeOperationID, reqsOfOper);
						}
						reqsOfOper.Add(requirement);
					}
				}

				// Suppliers follow the same pattern as requirements: an IN query only when
				// requested, otherwise an empty list, then grouping by operation ID.
				BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectList suppliersList = (loadRequirementsAndSuppliers
					? dal.ProductTreeOperationSuppliersQuery(tx, BxCoreUtility.ClauseIN(
					BxPPSDataSet.Me.ProductTreeOperationSuppliers.ProductTreeOperationIDColumn, operCodes), null)
					: new BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectList());
				BxDictionary<string, BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectList> suppliersByOperation =
					new BxDictionary<string, BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectList>();
				if (loadRequirementsAndSuppliers)
				{
					foreach (BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectRow supplier in suppliersList)
					{
						BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectList supsOfOper = null;
						if (!suppliersByOperation.TryGetValue(supplier.ProductTreeOperationID, out supsOfOper))
						{
							supsOfOper = new BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectList();
							suppliersByOperation.Add(supplier.ProductTreeOperationID, supsOfOper);
						}
						supsOfOper.Add(supplier);
					}
				}

				// Parameters are queried on every call, matching the single-operation path, and
				// grouped into plain row lists per operation.
				BxPPSDataSet.ProductTreeOperationParametersDataTable parameters = tx.QueryDataTable<
					BxPPSDataSet.ProductTreeOperationParametersDataTable>(
					BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ProductTreeOperationParameters.ProductTreeOperationIDColumn, operCodes), null);
				BxDictionary<string, List<BxPPSDataSet.ProductTreeOperationParametersRow>> parametersByOperation =
					new BxDictionary<string, List<BxPPSDataSet.ProductTreeOperationParametersRow>>();
				foreach (BxPPSDataSet.ProductTreeOperationParametersRow paramsRow in parameters)
				{
					List<BxPPSDataSet.ProductTreeOperationParametersRow> paramsOfOper = null;
					if (!parametersByOperation.TryGetValue(paramsRow.ProductTreeOperationID, out paramsOfOper))
					{
						paramsOfOper = new List<BxPPSDataSet.ProductTreeOperationParametersRow>();
						parametersByOperation.Add(paramsRow.ProductTreeOperationID, paramsOfOper);
					}
					paramsOfOper.Add(paramsRow);
				}

				// Cost amounts are queried only when requested; with a null table the object list
				// stays empty and nothing is grouped.
				BxPPSDataSet.MaCCCostAmountDataTable costAmountTable = (loadCostAmounts ? tx.QueryDataTable<
					BxPPSDataSet.MaCCCostAmountDataTable>(
					BxCoreUtility.ClauseIN(BxPPSDataSet.Me.MaCCCostAmount.ProductTreeOperationColumn, operCodes), null) : null);
				BxPPSDataObjectSet.MaCCCostAmountObjectList costAmountsObjList = new BxPPSDataObjectSet.MaCCCostAmountObjectList();
				if (costAmountTable != null)
				{
					costAmountsObjList.LoadFromDataTableWithAllProperties(costAmountTable);
					BxPPSDataSet.ClearDisposeNullDataTable(costAmountTable);
				}
				BxDictionary<string, BxPPSDataObjectSet.MaCCCostAmountObjectList> costAmountsByOperation =
					new BxDictionary<string, BxPPSDataObjectSet.MaCCCostAmountObjectList>();
				if (loadCostAmounts)
				{
					foreach (BxPPSDataObjectSet.MaCCCostAmountObjectRow costAmount in costAmountsObjList)
					{
						BxPPSDataObjectSet.MaCCCostAmountObjectList camtList = null;
						if (!costAmountsByOperation.TryGetValue(costAmount.ProductTreeOperation, out camtList))
						{
							camtList = new BxPPSDataObjectSet.MaCCCostAmountObjectList();
							costAmountsByOperation.Add(costAmount.ProductTreeOperation, camtList);
						}
						camtList.Add(costAmount);
					}
				}

				// Suppliers, Parameters and CostAmounts are only assigned when the dictionary
				// holds the operation's code, so an operation with no matching rows keeps whatever
				// those properties already held.
				foreach (BxPPSDataObjectSet.ProductTreeOperationObjectRow operRow in opers)
				{
					// The name comes from the items table read once above, found by the
					// operation's main product code.
					operRow.MainProductNameTrans = itemTable.FindByItemCode(operRow.MainProductCode).ItemNameSBO;
					BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectList reqs = null;
					if (requirementsByOperation.TryGetValue(operRow.Code, out reqs))
					{
						operRow.ResourceRequirements = reqs;
						if (loadRequirementsAndSuppliers)
						{
							// Same rule as the single-operation loader: the first MACHINE
							// requirement sets the feature and preferred work center.
							foreach (BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectRow req in operRow.ResourceRequirements)
							{
								if (req.ResourceType == BxPPSDataSet.VVOperationResourceTypeEnum.MACHINE)
								{
									operRow.FeatureTrans = req.Feature;
									operRow.PreferredWorkCenterTrans = req.PreferredWorkCenter;
									break;
								}
							}
						}
					}
					else if (loadRequirementsAndSuppliers)
					{
						// With requirements requested, every operation needs at least one
						// requirement row; one missing operation aborts the whole batch, and the
						// calling wrapper rolls back.
						throw new Exception("No Resource Requirements found.");
					}

					BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectList suppliers = null;
					if (suppliersByOperation.TryGetValue(operRow.Code, out suppliers))
						operRow.Suppliers = suppliers;
				
					List<BxPPSDataSet.ProductTreeOperationParametersRow> pars = null;
					if (parametersByOperation.TryGetValue(operRow.Code, out pars))
					{
						operRow.Parameters = pars;
					}
					BxPPSDataObjectSet.MaCCCostAmountObjectList camts = null;
					if (costAmountsByOperation.TryGetValue(operRow.Code, out camts))
					{
						operRow.CostAmounts = camts;
					}
				}
			}
		}

		/// <summary>
		/// Returns business partners matching an optional SQL filter, ordered by card code; an
		/// empty filter is turned into null so the query runs unfiltered.
		/// </summary>
		public virtual BxPPSDataSet.BusinessPartnersDataTable BusinessPartnersQuery(BxDBConnectionParams session, string where)
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{
						if (BxCoreUtility.IsEmpty(where)) where = null;
						string orderStr = BxPPSDataSet.Me.BusinessPartners.CardCodeSBOColumn.ColumnName;
						BxPPSDataSet.BusinessPartnersDataTable result = tx.QueryDataTable<BxPPSDataSet.BusinessPartnersDataTable>(where, orderStr);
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
		}

		public virtual BxPPSDataSet.EmployeesDataTable EmployeesQuery(BxDBConnectionParams session, string where)
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
				{
					// Adds an active-only condition to the caller's filter, joined with AND when a
					// filter exists; e.g. a filter X becomes X, then " AND ", then the IsActiveSBO
					// = 'Y' clause, and an empty filter yields just that clause. The caller's text
					// is not put in parentheses.
					try
					{
						where = where + ((string.IsNullOrEmpty(where)) ? "" : " AND ") +
							BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.Employees.IsActiveSBOColumn, "Y");
						string orderStr = BxPPSDataSet.Me.Employees.EmployeeIDSBOColumn.ColumnName;
						BxPPSDataSet.EmployeesDataTable result = tx.QueryDataTable<BxPPSDataSet.EmployeesDataTable>(where, orderStr);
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
		}

		/// <summary>
		/// Parses each string with BxCoreUtility.IntParse and delegates to the List&lt;int&gt;
		/// overload; parsing happens before any connection or transaction is opened.
		/// </summary>
		public virtual BxPPSDataSet.EmployeesDataTable EmployeesQueryByEmployeeIDs(BxDBConnectionParams session, List<string> employeeIDs)
		{
			List<int> employeeIDValues = new List<int>();
			foreach (string item in employeeIDs)
				employeeIDValues.Add(BxCoreUtility.IntParse(item));
			return EmployeesQueryByEmployeeIDs(session, employeeIDValues);
		}

		public virtual BxPPSDataSet.EmployeesDataTable EmployeesQueryByEmployeeIDs(BxDBConnectionParams session, List<int> employeeIDs)
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{
						BxPPSDataSet.EmployeesDataTable result = dal.EmployeesQueryByEmployeeIDs(tx, employeeIDs);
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
		}

		/// <summary>
		/// Reads bin locations for the given IDs through the DAL inside a committed read-only
		/// transaction.
		/// </summary>
		public virtual BxPPSDataSet.BinLocationsDataTable BinLocationsQueryByIDs(BxDBConnectionParams session, List<int> binLocationsIDs)
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{
						BxPPSDataSet.BinLocationsDataTable result = dal.BinLocationsQueryByIDs(tx, binLocationsIDs);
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
		}

		/// <summary>
		/// There is no commit here because ItemsQueryInner commits the transaction itself; this
		/// wrapper only rolls back on failure.
		/// </summary>
		public BxPPSDataSet.ItemsDataTable ItemsQuery(BxDBConnectionParams session, bool isOperation, string where)
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{
						BxPPSDataSet.ItemsDataTable dt = ItemsQueryInner(isOperation, where, tx);
						return dt;
					}
					catch (Exception ex)
					{
						tx.Rollback();
						throw new Exception(ex.Message, ex);
					}
				}
			}
		}

		public BxPPSDataSet.ItemsDataTable ItemsQueryByItemProperties(BxDBConnectionParams session, bool[] itemProperties,
			bool exactlyMatch, bool andOr)
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{
						BxPPSDataSet.ItemsDataTable dt = ItemsQueryByItemPropertiesInner(tx, itemProperties, exactlyMatch, andOr);
						return dt;
					}
					catch (Exception ex)
					{
						tx.Rollback();
						throw new Exception(ex.Message, ex);
					}
				}
			}
		}

		/// <summary>
		/// Wraps the optional caller filter in parentheses and ANDs it with an item-role condition,
		/// OPERATION when isOperation is true and ITEM otherwise, and orders by item code. E.g. "A
		/// OR B" becomes "(A OR B) AND " plus the role clause, so the OR cannot bypass the role
		/// check. It commits the passed transaction before returning.
		/// </summary>
		public BxPPSDataSet.ItemsDataTable ItemsQueryInner(bool isOperation, string where, BxIADONETTransaction tx)
		{
			if (!BxCoreUtility.IsEmpty(where)) where = "(" + where + ") AND ";
			else where = "";
			if (isOperation) where += BxModuleBase.ClauseEQ(BxPPSDataSet.Me.Items.ItemRoleColumn,
				BxPPSDataSet.VVItemRole.ToInt(BxPPSDataSet.VVItemRoleEnum.OPERATION));
			else where += BxModuleBase.ClauseEQ(BxPPSDataSet.Me.Items.ItemRoleColumn,
				BxPPSDataSet.VVItemRole.ToInt(BxPPSDataSet.VVItemRoleEnum.ITEM));
			string orderStr = BxPPSDataSet.Me.Items.ItemCodeSBOColumn.ColumnName;
			BxPPSDataSet.ItemsDataTable result = tx.QueryDataTable<BxPPSDataSet.ItemsDataTable>(where, orderStr);
			tx.Commit();
			return result;
		}

		/// <summary>
		/// Builds a filter over the QryGroup columns, index i of itemProperties standing for column
		/// QryGroup(i+1), and queries items with role ITEM. Set entries are joined with OR when
		/// andOr is true and AND otherwise, inside parentheses. With exactlyMatch, each unset entry
		/// also requires its column to be 'N'. E.g. only index 0 set with exactlyMatch gives " (
		/// QryGroup1 = 'Y')" followed by " AND QryGroup2 = 'N' " and so on up to QryGroup64.
		/// </summary>
		public BxPPSDataSet.ItemsDataTable ItemsQueryByItemPropertiesInner(BxIADONETTransaction tx, bool[] itemProperties,
			bool exactlyMatch, bool andOr)
		{
			string where = null;
			if (itemProperties != null && itemProperties.Length > 0)
			{
				string whereProp = null;
				StringBuilder groupsWhere = new StringBuilder();
				for (int i = 0; i < 64; ++i)
				{
					if (itemProperties[i])
					{
						if (groupsWhere.Length > 0) groupsWhere.Append(andOr ? " OR " : " AND ");
						groupsWhere.Append(" QryGroup").Append((i + 1).ToString()).Append(" = 'Y'");
					}
				}
				if (groupsWhere.Length > 0) whereProp = " (" + groupsWhere.ToString() + ")";
				if (exactlyMatch)
				{
					groupsWhere = new StringBuilder();
					for (int i = 0; i < 64; ++i)
					{
						if (!itemProperties[i])
						{
							groupsWhere.Append(" AND QryGroup").Append((i + 1).ToString()).Append(" = 'N' ");
						}
					}
					whereProp += groupsWhere.ToString();
					// When no entry was set, the text begins with the AND of the first 'N'
					// condition; cutting the first four characters removes that leading " AND".
					if (whereProp.StartsWith(" AND")) whereProp = whereProp.Substring(4);
				}
				where += whereProp;
			}
			return ItemsQueryInner(false, where, tx);
		}

		/// <summary>
		/// Reads the item name with a direct single-column query rather than a cached lookup.
		/// Returns null when no row matches, unless throwExceptionIfNotFound is true, in which case
		/// it throws the localized not-found message for the code. Only the first row read is used.
		/// </summary>
		public virtual string ItemGetNameByItemCode_InTX(BxIDALTransaction tx, string itemCode, bool throwExceptionIfNotFound)
		{
			string itemName = null;
			// don't use cached here, Don't modify this logic
			// because lot item's name joined quantity is got from here
			string itemCmd = "SELECT " + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.Items.ItemNameSBOColumn)
				+ " FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.Items)
				+ " WHERE " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.Items.ItemCodeSBOColumn, itemCode);
			using (TxISQLRecordset reader = tx.GetRecordset(itemCmd))
			{
				if (!reader.EoF)
				{
					itemName = reader.GetFieldString(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.Items.ItemNameSBOColumn));
				}
				else
				{
					if (throwExceptionIfNotFound) throw new Exception(BxPPSLocalization.L.ItemNotFoundForCodeFormat(itemCode));
				}
			}
			return itemName;
		}

		/// <summary>
		/// Returns the sales order row the DAL finds for the DocEntry, inside a committed read-only
		/// transaction.
		/// </summary>
		public virtual BxPPSDataSet.SalesOrdersRow SalesOrdersGetByDocEntry(BxDBConnectionParams session, int docEntry)
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{
						BxPPSDataSet.SalesOrdersRow result = dal.SalesOrdersGetByDocEntry(tx, docEntry);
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
		}

		/// <summary>
		/// Same pattern for sales quotations, looked up by DocEntry.
		/// </summary>
		public virtual BxPPSDataSet.SalesQuotationsRow SalesQuotationsGetByDocEntry(BxDBConnectionParams session, int docEntry)
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{
						BxPPSDataSet.SalesQuotationsRow result = dal.SalesQuotationsGetByDocEntry(tx, docEntry);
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
		}

		/// <summary>
		/// Looks up a sales quotation by DocNum rather than DocEntry, otherwise the same as the
		/// DocEntry reader.
		/// </summary>
		public virtual BxPPSDataSet.SalesQuotationsRow SalesQuotationsGetByDocNum(BxDBConnectionParams session, int docNum)
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{
						BxPPSDataSet.SalesQuotationsRow result = dal.SalesQuotationsGetByDocNum(tx, docNum);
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
		}
	}
}
