/*
 * Read-only queries for production orders, their operations, operation parameters and operation
 * suppliers, as part of a business-layer class. Each public method that takes a session gets a DAL
 * module and a read-only ADO.NET transaction. It then either queries directly or calls an
 * in-transaction variant, commits on success, and on any exception rolls back and rethrows. The
 * in-transaction variants take an open dal and tx, so a caller can run several reads inside one
 * transaction. Most order and supplier queries fill a translated name field after loading: they
 * collect the codes, query Items or BusinessPartners, and look up each row.
 */
using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxPPSDataSets;
using BxLibCore;

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {

        /// <summary>
        /// Builds a filter from the caller's raw SQL fragment, an optional released-status
        /// condition and an optional series condition, then loads orders sorted by document number.
        /// It fetches the items for the distinct item codes in one call and writes each order's
        /// item name into ItemNameTrans.
        /// </summary>
        public virtual BxPPSDataSet.ProductionOrdersDataTable ProdOrdersQueryForCFL(
            BxDBConnectionParams session, bool isOnlyReleased, string where, int series)
        {
                using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    if (isOnlyReleased)
                    {
                        // Joins the caller's fragment with AND. For example, where "A = 1" with
                        // isOnlyReleased true becomes "A = 1 AND " followed by the
                        // status-equals-released clause.
                        if (!BxCoreUtility.IsEmpty(where)) where += " AND ";
                        where += ClauseEQ(
                            BxPPSDataSet.Me.ProductionOrders.ProductionOrderStatusSBOColumn,
                            BxPPSDataSet.VVProductionOrderStatus.ToString(
                            BxPPSDataSet.VVProductionOrderStatusEnum.boposReleased));
                    }

                    // When no condition applies, the query is passed null rather than an empty
                    // string. If a series clause follows, C# concatenation of null with text
                    // yields just the text, so no leading " AND " appears.
                    if (BxCoreUtility.IsEmpty(where)) where = null;

                    // The series condition is added only when BxCoreUtility.IsEmpty judges the int
                    // non-empty.
                    if (!BxCoreUtility.IsEmpty(series))
                    {
                        if (!BxCoreUtility.IsEmpty(where)) where += " AND ";
                        where += BxCoreUtility.ClauseEQ(
                                BxPPSDataSet.Me.ProductionOrders.SeriesSBOColumn, series);
                    }

                    // Item codes are kept distinct with a linear Contains check, so each code is
                    // requested once even if many orders share it.
                    System.Collections.Generic.List<string> itemCodes = new System.Collections.Generic.List<string>();
                    string orderBy = BxPPSDataSet.Me.ProductionOrders.DocumentNumberSBOColumn.ColumnName;
                    BxPPSDataSet.ProductionOrdersDataTable dt =
                        tx.QueryDataTable<BxPPSDataSet.ProductionOrdersDataTable>(where, orderBy);
                    foreach (BxPPSDataSet.ProductionOrdersRow row in dt)
                    {
                        string itemCode = row.ItemNoSBO;
                        if (!itemCodes.Contains(itemCode)) itemCodes.Add(itemCode);
                    }

                    // The item lookup goes through the session-based ItemsQueryByItemCodes, not
                    // through tx.
                    BxPPSDataSet.ItemsDataTable itemDt = this.ItemsQueryByItemCodes(session, itemCodes);

                    foreach (BxPPSDataSet.ProductionOrdersRow row in dt)
                    {
                        row.ItemNameTrans = itemDt.FindByItemCode(row.ItemNoSBO).ItemNameSBO;
                    }

                    // The read-only transaction is committed explicitly before the using blocks
                    // dispose it and the DAL module.
                    tx.Commit();
                    return dt;

                }
                catch (Exception ex)
                {
                    // Every failure in the try block rolls the transaction back before the
                    // exception leaves the method.
                    tx.Rollback();
                    // The rethrown exception is always a plain Exception with the same message,
                    // with the original as InnerException. Callers that need the specific type
                    // must inspect InnerException.
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Loads all orders whose item number equals productCode, sorted by document number, with
        /// no item-name translation.
        /// </summary>
        public virtual BxPPSDataSet.ProductionOrdersDataTable ProdOrdersQueryByProductCode(
            BxDBConnectionParams session, string productCode)
        {
                using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    // The product code is turned into an SQL literal by BxCoreUtility.ToSQLString
                    // and appended after "column = ".
                    string filter = BxPPSDataSet.Me.ProductionOrders.ItemNoSBOColumn.ColumnName +
                        " = " + BxCoreUtility.ToSQLString(productCode);
                    string order = BxPPSDataSet.Me.ProductionOrders.DocumentNumberSBOColumn.ColumnName;

                    BxPPSDataSet.ProductionOrdersDataTable dt = tx.QueryDataTable<BxPPSDataSet.ProductionOrdersDataTable>(filter, order);

                    tx.Commit();
                    return dt;

                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Convenience overload that loads orders without their lines.
        /// </summary>
        public virtual BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrdersObjectList ProdOrdersQueryByDocEntries(
            BxDBConnectionParams session, List<int> docEntries)
        {
            return this.ProdOrdersQueryByDocEntries(session, docEntries, false);
        }

        /// <summary>
        /// Loads orders by absolute entry inside its own read-only transaction, optionally with
        /// their lines.
        /// </summary>
        public virtual BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrdersObjectList ProdOrdersQueryByDocEntries(
            BxDBConnectionParams session, List<int> docEntries, bool withLines)
        {
            // A null or empty list returns an empty list without opening a DAL module or
            // transaction.
            if (docEntries == null || docEntries.Count == 0)
                return new BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrdersObjectList();

            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    var objList = this.ProdOrdersQueryByDocEntriesInTransaction(docEntries, withLines, dal, tx);

                    tx.Commit();
                    return objList;

                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Overload for callers that already hold dal and tx; it passes withLines false.
        /// </summary>
        public BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrdersObjectList ProdOrdersQueryByDocEntriesInTransaction(
            List<int> docEntries, BxPPSDALModules.BxPPSDALModule dal, BxIADONETTransaction tx)
        {
            return this.ProdOrdersQueryByDocEntriesInTransaction(
                docEntries, false, dal, tx);
        }
				
		/// <summary>
		/// Queries orders whose absolute entry is in docEntries, sorted by document number, and
		/// converts them into an object list. It sets item names through ItemsQueryByItemCodes_InTX
		/// in the same transaction and, when withLines is true, attaches each order's lines. A null
		/// or empty list yields an empty object list with no query.
		/// </summary>
		public BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrdersObjectList ProdOrdersQueryByDocEntriesInTransaction(
			List<int> docEntries, bool withLines, BxPPSDALModules.BxPPSDALModule dal, BxIADONETTransaction tx)
		{
            if (docEntries != null && docEntries.Count > 0)
            {
                string where = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ProductionOrders.AbsoluteEntrySBOColumn, docEntries);
                string orderBy = BxPPSDataSet.Me.ProductionOrders.DocumentNumberSBOColumn.ColumnName;

                BxPPSDataSet.ProductionOrdersDataTable dt = 
                    tx.QueryDataTable<BxPPSDataSet.ProductionOrdersDataTable>(where, orderBy);

				var objList = new BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrdersObjectList();
                objList.LoadFromDataTableWithAllProperties(dt);
                // The data table is released right after loading, so every later step reads and
                // changes only objList.
                BxPPSDataSet.ClearDisposeNullDataTable(dt);

                // Unlike the other order queries, codes are collected here without removing
                // duplicates, one per order.
                List<string> itemCodes = new List<string>();
                foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrdersObjectRow row in objList)
                {
                    itemCodes.Add(row.ItemNoSBO);
                }

                // The item query runs on the caller's transaction, so the orders and the item
                // names come from the same transaction.
                BxPPSDataSet.ItemsDataTable itemDt = this.ItemsQueryByItemCodes_InTX(tx, itemCodes);

                foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrdersObjectRow row in objList)
                {
                    BxPPSDataSet.ItemsRow itemRow = itemDt.FindByItemCode(row.ItemNoSBO);
                    row.ItemNameTrans = itemRow.ItemNameSBO;
                }

                // Lines are fetched with one ProdOrderLinesQueryByDocEntryInner call per order.
                // For example, three orders cost three extra queries.
                if (withLines)
                {
                    foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrdersObjectRow row in objList)
                    {
                        BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrders_LinesObjectList lineList =
                            this.ProdOrderLinesQueryByDocEntryInner(dal, tx, row.AbsoluteEntrySBO);

                        // Each order gets a new list, so any lines it held before are replaced,
                        // not merged.
                        row.ProductionOrders_Lines =
                            new System.Collections.Generic.List<BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrders_LinesObjectRow>();

                        foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrders_LinesObjectRow lineRow in lineList)
                        {
                            row.ProductionOrders_Lines.Add(lineRow);
                        }
                    }
                }

                return objList;
            }
            else
                return new BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrdersObjectList();
        }

        /// <summary>
        /// Loads orders by document number inside its own read-only transaction. A null or empty
        /// list returns an empty list before any DAL work.
        /// </summary>
        public virtual BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrdersObjectList ProdOrdersQueryByDocNumbers(
            BxDBConnectionParams session, List<int> docNumbers)
        {
            if (docNumbers == null || docNumbers.Count == 0)
                return new BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrdersObjectList();

            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    var objList = this.ProdOrdersQueryByDocNumbersInTransaction(docNumbers, tx);

                    tx.Commit();
                    return objList;

                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Loads orders whose document number is in docNumbers, sets ItemNameTrans on the data
        /// table rows, and only then converts the table to an object list.
        /// </summary>
        public BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrdersObjectList ProdOrdersQueryByDocNumbersInTransaction(
            List<int> docNumbers, BxIADONETTransaction tx)
        {
            string where = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ProductionOrders.DocumentNumberSBOColumn, docNumbers);
            string orderBy = BxPPSDataSet.Me.ProductionOrders.DocumentNumberSBOColumn.ColumnName;

            BxPPSDataSet.ProductionOrdersDataTable dt =
                tx.QueryDataTable<BxPPSDataSet.ProductionOrdersDataTable>(where, orderBy);

			System.Collections.Generic.List<string> itemCodes = new System.Collections.Generic.List<string>();
			foreach (BxPPSDataSet.ProductionOrdersRow row in dt)
			{
                string itemCode = row.ItemNoSBO;
                // Distinct item codes keep the item IN clause free of repeats.
                if (!itemCodes.Contains(itemCode)) itemCodes.Add(itemCode);
			}

			// When no orders were found, the item query is skipped.
			if ( itemCodes.Count > 0 )
			{
				string itemWhere = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.Items.ItemCodeSBOColumn, itemCodes);
				// Items are queried directly on tx with the IN clause and no sort order, not
				// through an items helper.
				BxPPSDataSet.ItemsDataTable itemDt = 
                    tx.QueryDataTable<BxPPSDataSet.ItemsDataTable>(itemWhere, null);

				foreach (BxPPSDataSet.ProductionOrdersRow row in dt)
				{
					row.ItemNameTrans = itemDt.FindByItemCode(row.ItemNoSBO).ItemNameSBO;
				}
			}

		    // The object list is loaded from the table only after the item names were written, so
		    // those names are part of the data it is built from.
		    BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrdersObjectList objList =
                    new BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrdersObjectList();
            objList.LoadFromDataTableWithAllProperties(dt);
            BxPPSDataSet.ClearDisposeNullDataTable(dt);

            return objList;
        }

        /// <summary>
        /// Loads orders whose Status equals Planned and narrows them by optional ranges. Each bound
        /// is added on its own: a From value adds &gt;= and a To value adds &lt;=, and a bound
        /// judged empty by IsEmpty adds nothing. For example, productCodeFrom "A" with an empty
        /// productCodeTo yields only "ItemNo &gt;= 'A'" on top of the status and date conditions.
        /// </summary>
        public virtual BxPPSDataSet.ProductionOrdersDataTable ProdOrdersQueryPlanned(BxDBConnectionParams session
            , DateTime fromDate, DateTime toDate, string productCodeFrom, string productCodeTo
            , int productionOrderFrom, int productionOrderTo
            , int salesOrderFrom, int salesOrderTo, string projectCodeFrom, string projectCodeTo)
        {
            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    // This filters on StatusColumn, not on the ProductionOrderStatusSBO column
                    // that ProdOrdersQueryForCFL uses.
                    string filterText = BxPPSDataSet.Me.ProductionOrders.StatusColumn.ColumnName
                            + " = " + BxCoreUtility.ToSQLString(BxPPSDataSet.VVProductionOrderStatus.ToString(
                            BxPPSDataSet.VVProductionOrderStatusEnum.Planned));

                    // AppendDateIntervalFilter edits filterText in place through ref, adding the
                    // fromDate/toDate condition.
                    AppendDateIntervalFilter(ref filterText, fromDate, toDate);

                    if (!BxCoreUtility.IsEmpty(productCodeFrom)) filterText += " AND " +
                        BxCoreUtility.ClauseGE(BxPPSDataSet.Me.ProductionOrders.ItemNoSBOColumn, productCodeFrom);
                    if (!BxCoreUtility.IsEmpty(productCodeTo)) filterText += " AND " +
                        BxCoreUtility.ClauseLE(BxPPSDataSet.Me.ProductionOrders.ItemNoSBOColumn, productCodeTo);
                    if (!BxCoreUtility.IsEmpty(productionOrderFrom)) filterText += " AND " +
                        BxCoreUtility.ClauseGE(BxPPSDataSet.Me.ProductionOrders.DocNumColumn, productionOrderFrom);
                    if (!BxCoreUtility.IsEmpty(productionOrderTo)) filterText += " AND " +
                        BxCoreUtility.ClauseLE(BxPPSDataSet.Me.ProductionOrders.DocNumColumn, productionOrderTo);
                    if (!BxCoreUtility.IsEmpty(salesOrderFrom)) filterText += " AND " +
                        BxCoreUtility.ClauseGE(BxPPSDataSet.Me.ProductionOrders.OriginNumberSBOColumn, salesOrderFrom);
                    if (!BxCoreUtility.IsEmpty(salesOrderTo)) filterText += " AND " +
                        BxCoreUtility.ClauseLE(BxPPSDataSet.Me.ProductionOrders.OriginNumberSBOColumn, salesOrderTo);
                    // The project bounds name the column "Project" literally instead of taking it
                    // from the dataset columns.
                    if (!BxCoreUtility.IsEmpty(projectCodeFrom)) filterText += " AND Project >= " + BxCoreUtility.ToSQLString(projectCodeFrom);
                    if (!BxCoreUtility.IsEmpty(projectCodeTo)) filterText += " AND Project <= " + BxCoreUtility.ToSQLString(projectCodeTo);

                    string orderText = BxPPSDataSet.Me.ProductionOrders.DocumentNumberSBOColumn.ColumnName;
                    BxPPSDataSet.ProductionOrdersDataTable dt = tx.QueryDataTable<BxPPSDataSet.ProductionOrdersDataTable>(
                                    filterText, orderText);

                    // Item names are fetched one order at a time through the session-based
                    // ItemsGetByItemCode, so orders sharing an item code trigger repeated lookups.
                    foreach (BxPPSDataSet.ProductionOrdersRow pr in dt){
                        BxPPSDataSet.ItemsRow mr = this.ItemsGetByItemCode(session, pr.ItemNoSBO);
                        pr.ItemNameTrans = mr.ItemNameSBO;
                    }

                    tx.Commit();
                    return dt;

                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Session wrapper for the multi-order operation query. The null or empty check lives in
        /// the in-transaction method it calls.
        /// </summary>
        public virtual BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrderOperationObjectList ProdOrderOperationsQueryForDocEntries(
            BxDBConnectionParams session, List<int> docEntries)
        {
            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    var objList = this.ProdOrderOperationsQueryForDocEntriesInTransaction(docEntries, dal, tx);

                    tx.Commit();
                    return objList;

                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Session wrapper that returns all operations of one production order.
        /// </summary>
        public virtual BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrderOperationObjectList ProdOrderOperationsQueryForDocEntry(
            BxDBConnectionParams session, int docEntry)
        {
            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    var objList = this.ProdOrderOperationsQueryForDocEntryInTransaction(docEntry, dal, tx);

                    tx.Commit();
                    return objList;

                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Returns only those operations of one order for which ProdOrderLineGetByObjEntryInner,
        /// called with the operation's Code, finds a non-null order line. Both queries share one
        /// transaction.
        /// </summary>
        public virtual BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrderOperationObjectList ProdOrderOperationsQueryForDocEntryAndCheckIfExistInProdOrderLines(
            BxDBConnectionParams session, int docEntry)
        {
            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    var objList = this.ProdOrderOperationsQueryForDocEntryInTransaction(docEntry, dal, tx);
                    // Matching rows are added to a new list, so operations without a matching line
                    // are left out of the result.
                    var newObjList = new BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrderOperationObjectList();
                    foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrderOperationObjectRow row in objList)
                    {
                        // This costs one line lookup per operation, in the same transaction.
                        if (this.ProdOrderLineGetByObjEntryInner(dal, tx, row.Code) != null)
                            newObjList.Add(row);
                    }

                    tx.Commit();
                    return newObjList;

                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        public BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrderOperationObjectList ProdOrderOperationsQueryForDocEntriesInTransaction(
            List<int> docEntries, BxPPSDALModules.BxPPSDALModule dal, BxIADONETTransaction tx)
        {
            // A null or empty list returns an empty list instead of building an empty IN clause.
            if (docEntries == null || docEntries.Count == 0)
                return new BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrderOperationObjectList();

            // The filter selects operations whose production order doc entry is in docEntries.
            string filter = (docEntries != null && docEntries.Count > 0) ?
                BxCoreUtility.ClauseIN<int>(
                    BxPPSDataSet.Me.ProductionOrderOperation.ProductionOrderDocEntryColumn, docEntries) : null;

            // The null order argument leaves sorting to the DAL query.
            var objList = dal.ProdOrderOperationsQuery(tx, filter, null);

            return objList;
        }

        /// <summary>
        /// Accepts the broader BxIDALTransaction, which the session wrappers here satisfy with
        /// their ADO.NET transaction. The filter matches a single doc entry.
        /// </summary>
        public BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrderOperationObjectList ProdOrderOperationsQueryForDocEntryInTransaction(
            int docEntry, BxPPSDALModules.BxPPSDALModule dal, BxIDALTransaction tx)
        {
            string filter = ClauseEQ(
                    BxPPSDataSet.Me.ProductionOrderOperation.ProductionOrderDocEntryColumn, docEntry);

            var objList = dal.ProdOrderOperationsQuery(tx, filter, null);

            return objList;
        }

        /// <summary>
        /// Passes the caller's filter text to the DAL unchanged, with no sort order, inside its own
        /// read-only transaction.
        /// </summary>
        public virtual BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrderOperationObjectList ProdOrderOperationsQuery(
            BxDBConnectionParams session, string filterText)
        {
            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    var objList = dal.ProdOrderOperationsQuery(tx, filterText, null);

                    tx.Commit();
                    return objList;

                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Session wrapper for reading one operation's parameters.
        /// </summary>
        public virtual BxPPSDataSets.BxPPSDataSet.ProductionOrderOperationParametersDataTable ProdOrderOperationParametersQueryByObjEntry(
            BxDBConnectionParams session, string objEntry)
        {
            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    var parameters = this.ProdOrderOperationParametersQueryByObjEntryInsideTransaction(dal, tx, objEntry);

                    tx.Commit();
                    return parameters;

                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Returns the parameter rows of one operation, identified by objEntry.
        /// </summary>
        public virtual BxPPSDataSets.BxPPSDataSet.ProductionOrderOperationParametersDataTable ProdOrderOperationParametersQueryByObjEntryInsideTransaction(
            BxPPSDALModules.BxPPSDALModule dal, BxIDALTransaction tx, string objEntry)
        {
            string filter = BxCoreUtility.ClauseEQ(
                BxPPSDataSet.Me.ProductionOrderOperationParameters.ProductionOrderOperationIDColumn, objEntry);

            // Parameters flagged as deleted are excluded, so only rows with IsDeleted false are
            // returned.
            filter += " AND " + BxCoreUtility.ClauseEQ(
                BxPPSDataSet.Me.ProductionOrderOperationParameters.IsDeletedColumn, false);

            var dt = tx.QueryDataTable<BxPPSDataSets.BxPPSDataSet.ProductionOrderOperationParametersDataTable>(filter, null);

            return dt;
        }

        /// <summary>
        /// Loads the supplier rows of one operation, then fills SupplierNameTrans from
        /// BusinessPartners in a single query for the distinct non-empty supplier codes.
        /// </summary>
        public virtual BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectList ProdOrderOperationSuppliersQueryByObjEntryInsideTransaction(
            BxPPSDALModules.BxPPSDALModule dal, BxIDALTransaction tx, string objEntry)
        {
            string filter = BxPPSDataSet.Me.ProductionOrderOperationSuppliers.ProductionOrderOperationIDColumn.ColumnName +
                " = " + BxCoreUtility.ToSQLString(objEntry);
            var objList = dal.ProdOrderOperationSuppliersQuery(tx, filter, null);

            List<string> newCodes = new List<string>();
            foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectRow row in objList)
            {
                // Empty supplier codes are skipped, and duplicates are kept out so the IN clause
                // lists each code once.
                if (!BxCoreUtility.IsEmpty(row.SupplierCode) && !newCodes.Contains(row.SupplierCode))
                    newCodes.Add(row.SupplierCode);
            }

            // When no row has a supplier code, no business partner query runs and the names stay
            // as loaded.
            if (newCodes.Count > 0)
            {
                BxPPSDataSets.BxPPSDataSet.BusinessPartnersDataTable bpDt =
                    dal.BusinessPartnersQuery(
                        tx, BxCoreUtility.ClauseIN<string>(BxPPSDataSet.Me.BusinessPartners.CardCodeColumn, newCodes), null);

                // Keys are compared with BxCoreUtility.DictionaryEqualityComparer. If two partner
                // rows share a card code, the first name is kept.
                BxDictionary<string, string> bpDic = new BxDictionary<string, string>(BxCoreUtility.DictionaryEqualityComparer);
                foreach (BxPPSDataSets.BxPPSDataSet.BusinessPartnersRow row in bpDt)
                {
                    if (!bpDic.ContainsKey(row.CardCodeSBO)) bpDic.Add(row.CardCodeSBO, row.CardNameSBO);
                }

                foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectRow row in objList)
                {
                    string newCardName;
                    // Rows whose supplier code has no partner match keep their existing
                    // SupplierNameTrans.
                    if (bpDic.TryGetValue(row.SupplierCode, out newCardName)) row.SupplierNameTrans = newCardName;
                }
            }

            return objList;
        }

        /// <summary>
        /// Session wrapper that runs the supplier query and name fill inside its own read-only
        /// transaction.
        /// </summary>
        public virtual BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectList ProdOrderOperationSuppliersQueryByObjEntry(
            BxDBConnectionParams session, string objEntry)
        {
            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    var objList = this.ProdOrderOperationSuppliersQueryByObjEntryInsideTransaction(dal, tx, objEntry);

                    tx.Commit();
                    return objList;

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
