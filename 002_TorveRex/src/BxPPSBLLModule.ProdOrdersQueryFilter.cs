/*
 * Runs a filtered production-order search inside one read-only transaction and returns the
 * matching orders as an object list. It first turns the request's flags, ranges and lists into one
 * SQL condition string, which it writes back into prodOrderParams.Filter. It then queries the
 * orders and gathers the distinct item codes, optionally adding Produmex extension data and each
 * order's lines. Item names are looked up in a single items query. The list is finally re-sorted
 * by going through a DataTable and reloaded, so the returned order follows the chosen sort key
 * rather than the query order.
 */
using System;
using System.Collections.Generic;
using System.Data;

using BxDALInterfaces;


using BxLibCore;

using BxPPSDALModules;
using TorveRex.QueryParamClasses;
using BxPPSDataSets;
using static BxPPSDataSets.DataObjects.BxPPSDataObjectSet;
using BxPPS_DAL;
using static BxPPSDataSets.BxPPSDataSet;

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {
        /// <summary>
        /// Builds the whole filter text before the single orders query, so each criterion block
        /// below only appends to prodOrderParams.Filter. Later blocks depend on earlier ones having
        /// left either an empty string or a complete condition. Virtual, so derived modules can
        /// replace the whole search.
        /// </summary>
        public virtual ProductionOrdersObjectList ProdOrdersQueryFilterWithLines(BxDBConnectionParams session, ProdOrderParams prodOrderParams)
        {
            // Both the DAL module and the transaction are disposed by the using blocks on every
            // exit path, including the early empty return in the item-group branch.
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
            {
                // Any failure rolls the transaction back and rethrows a wrapper, so callers see a
                // plain Exception whose inner exception holds the original error and stack.
                try
                {
                    // Stays empty and is returned as it is when the item-group pre-query finds no
                    // items; otherwise it is filled, cleared and refilled in sorted order before
                    // returning.
                    ProductionOrdersObjectList result = new ProductionOrdersObjectList();

                    // Normalises a null or empty filter to "", so the string concatenations below
                    // never work on null and the "prepend AND only if non-empty" checks behave the
                    // same way.
                    if (BxCoreUtility.IsEmpty(prodOrderParams.Filter))
                        prodOrderParams.Filter = "";

                    // The status block is entered when Planned or Released is requested, or when
                    // Cancelled or Closed is requested without OnlyErrors. For example, OnlyErrors
                    // with only IsCancelled set skips the block entirely, and the OnlyErrors
                    // clauses below decide status instead.
                    if (prodOrderParams.IsPlanned || prodOrderParams.IsReleased ||
                        (!prodOrderParams.OnlyErrors &&
                        (prodOrderParams.IsCancelled || prodOrderParams.IsClosed)))
                    {
                        // Status conditions are OR-joined. With IsPlanned and IsClosed set, this
                        // becomes "<status> = <Planned> OR <status> = <Closed>", with each value
                        // quoted by ToSQLString.
                        String newStateFilter = "";
                        if (prodOrderParams.IsPlanned)
                        {
                            if (!BxCoreUtility.IsEmpty(newStateFilter))
                                newStateFilter += " OR ";
                            newStateFilter += BxPPSDataSet.Me.ProductionOrders.StatusColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(VVProductionOrderStatus.ToString(VVProductionOrderStatusEnum.Planned));
                        }
                        if (prodOrderParams.IsReleased)
                        {
                            if (!BxCoreUtility.IsEmpty(newStateFilter))
                                newStateFilter += " OR ";
                            newStateFilter += BxPPSDataSet.Me.ProductionOrders.StatusColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(VVProductionOrderStatus.ToString(VVProductionOrderStatusEnum.Released));
                        }
                        if (prodOrderParams.IsCancelled)
                        {
                            if (!BxCoreUtility.IsEmpty(newStateFilter))
                                newStateFilter += " OR ";
                            newStateFilter += BxPPSDataSet.Me.ProductionOrders.StatusColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(VVProductionOrderStatus.ToString(VVProductionOrderStatusEnum.Cancelled));
                        }
                        if (prodOrderParams.IsClosed)
                        {
                            if (!BxCoreUtility.IsEmpty(newStateFilter))
                                newStateFilter += " OR ";
                            newStateFilter += BxPPSDataSet.Me.ProductionOrders.StatusColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(VVProductionOrderStatus.ToString(VVProductionOrderStatusEnum.Closed));
                        }
                        // The surrounding parentheses keep the OR group together when it is
                        // AND-joined with the other criteria; without them, AND would bind tighter
                        // and change which rows match.
                        newStateFilter = " ( " + newStateFilter + " ) ";

                        // Same joining rule as every later block: " AND " is added only when
                        // something already precedes it, so the filter never starts with a
                        // dangling AND.
                        if (!BxCoreUtility.IsEmpty(prodOrderParams.Filter))
                            prodOrderParams.Filter = prodOrderParams.Filter + " AND ";
                        prodOrderParams.Filter = prodOrderParams.Filter + newStateFilter;
                    }

                    // In errors-only mode, cancelled and closed orders are excluded by two
                    // not-equal clauses, independent of the status flags above.
                    if (prodOrderParams.OnlyErrors)
                    {
                        if (!BxCoreUtility.IsEmpty(prodOrderParams.Filter))
                            prodOrderParams.Filter = prodOrderParams.Filter + " AND ";
                        prodOrderParams.Filter = prodOrderParams.Filter + BxCoreUtility.ClauseNE(BxPPSDataSet.Me.ProductionOrders.StatusColumn, VVProductionOrderStatus.ToString(VVProductionOrderStatusEnum.Cancelled));

                        if (!BxCoreUtility.IsEmpty(prodOrderParams.Filter))
                            prodOrderParams.Filter = prodOrderParams.Filter + " AND ";
                        prodOrderParams.Filter = prodOrderParams.Filter + BxCoreUtility.ClauseNE(BxPPSDataSet.Me.ProductionOrders.StatusColumn, VVProductionOrderStatus.ToString(VVProductionOrderStatusEnum.Closed));
                    }

                    // Keeps only orders whose DocEntry appears in the top-order reference table
                    // with no parent order and order type "W", or orders with no MTO scenario. The
                    // outer parentheses keep the internal OR from leaking into the AND chain.
                    if (prodOrderParams.HideSubassemblyOrders)
                    {
                        if (!BxCoreUtility.IsEmpty(prodOrderParams.Filter))
                            prodOrderParams.Filter = prodOrderParams.Filter + " AND ";
                        prodOrderParams.Filter = prodOrderParams.Filter + "("
                            + BxPPSDataSet.Me.ProductionOrders.DocEntryColumn.ColumnName + " IN " + "(" 
                            + "SELECT " + BxPPSDataSet.Me.OrderRecomTopOrderLinesReference.ProductionOrderDocEntryColumn.ColumnName + " FROM [" + BxCoreUtility.DBTableName(BxPPSDataSet.Me.OrderRecomTopOrderLinesReference) + "] " 
                            + " WHERE "
                            + BxCoreUtility.ClauseIsNull(BxPPSDataSet.Me.OrderRecomTopOrderLinesReference.ParentProdOrderDocEntryColumn)
                            + " AND "
                            + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.OrderRecomTopOrderLinesReference.OrderTypeColumn, "W")
                            + ") "
                            + " OR "
                            + BxCoreUtility.ClauseIsNull(BxPPSDataSet.Me.ProductionOrders.MTOScenarioColumn)
                            + ") "
                            ;
                    }

                    // The date type chooses which date column receives the DateFrom/DateTo
                    // interval. Each helper appends to the filter through ref. RegisterDate and
                    // any unlisted value both use the register-date helper.
                    switch(prodOrderParams.DateType)
                    {
                        case ProductionOrdersRow.DateTypeEnum.RegisterDate:
                            AppendDateIntervalFilter(ref prodOrderParams.Filter, prodOrderParams.DateFrom, prodOrderParams.DateTo);
                            break;
                        case ProductionOrdersRow.DateTypeEnum.AgreedDate:
                            AppendReleasedDateIntervalFilter(ref prodOrderParams.Filter, prodOrderParams.DateFrom, prodOrderParams.DateTo);
                            break;
                        case ProductionOrdersRow.DateTypeEnum.DueDate:
                            AppendDueDateIntervalFilter(ref prodOrderParams.Filter, prodOrderParams.DateFrom, prodOrderParams.DateTo);
                            break;
                        case ProductionOrdersRow.DateTypeEnum.BeginDate:
                            AppendBeginDateIntervalFilter(ref prodOrderParams.Filter, prodOrderParams.DateFrom, prodOrderParams.DateTo);
                            break;
                        case ProductionOrdersRow.DateTypeEnum.OrderDate:
                            AppendOrderDateIntervalFilter(ref prodOrderParams.Filter, prodOrderParams.DateFrom, prodOrderParams.DateTo);
                            break;
                        case ProductionOrdersRow.DateTypeEnum.StartDate:
                            AppendStartDateIntervalFilter(ref prodOrderParams.Filter, prodOrderParams.DateFrom, prodOrderParams.DateTo);
                            break;
                        default:
                            AppendDateIntervalFilter(ref prodOrderParams.Filter, prodOrderParams.DateFrom, prodOrderParams.DateTo);
                            break;
                    }

                    // An explicit list of document entries narrows the result with an IN clause;
                    // an empty list adds nothing, so it means "no restriction", not "no rows".
                    if (prodOrderParams.DocEntriesFilter.Count > 0)
                    {
                        if (!BxCoreUtility.IsEmpty(prodOrderParams.Filter))
                            prodOrderParams.Filter = prodOrderParams.Filter + " AND ";

                        prodOrderParams.Filter = prodOrderParams.Filter + BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ProductionOrders.DocEntryColumn, prodOrderParams.DocEntriesFilter);
                    }

                    // Document numbers work the same way as the entry list, but against the
                    // document-number column.
                    if (prodOrderParams.DocNumbersFilter.Count > 0)
                    {
                        if (!BxCoreUtility.IsEmpty(prodOrderParams.Filter))
                            prodOrderParams.Filter = prodOrderParams.Filter + " AND ";

                        prodOrderParams.Filter = prodOrderParams.Filter + BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ProductionOrders.DocNumColumn, prodOrderParams.DocNumbersFilter);
                    }

                    // With an item group, the product-code range is applied to the Items table
                    // instead of the orders. Matching item codes are fetched first and then used
                    // as an IN list on the order's item column.
                    if (!BxCoreUtility.IsEmpty(prodOrderParams.ItemGroup))
                    {
                        // Starts as a non-empty equality clause, so the following range clauses
                        // are AND-joined onto the group condition.
                        string groupFilter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.Items.ItemsGroupCodeSBOColumn, prodOrderParams.ItemGroup);

                        if (!BxCoreUtility.IsEmpty(prodOrderParams.ProductCodeFrom))
                        {
                            if (!BxCoreUtility.IsEmpty(groupFilter))
                                groupFilter += " AND ";

                            groupFilter += BxCoreUtility.ClauseGE(BxPPSDataSet.Me.Items.ItemCodeSBOColumn, prodOrderParams.ProductCodeFrom);
                        }

                        if (!BxCoreUtility.IsEmpty(prodOrderParams.ProductCodeTo))
                        {
                            if (!BxCoreUtility.IsEmpty(groupFilter))
                                groupFilter += " AND ";

                            groupFilter += BxCoreUtility.ClauseLE(BxPPSDataSet.Me.Items.ItemCodeSBOColumn, prodOrderParams.ProductCodeTo);
                        }

                        // This extra query runs inside the same read-only transaction, before the
                        // main orders query.
                        ItemsDataTable dtItems = tx.QueryDataTable<ItemsDataTable>(groupFilter, null);

                        List<string> itemCodesCollection = new List<string>();
                        foreach (ItemsRow row in dtItems)
                            itemCodesCollection.Add(row.ItemCodeSBO);

                        // If no item matches the group and range, no order can match either, so
                        // the method returns the empty result at once and skips the main query.
                        if (itemCodesCollection.Count > 0)
                        {
                            if (!BxCoreUtility.IsEmpty(prodOrderParams.Filter))
                                prodOrderParams.Filter = prodOrderParams.Filter + " AND ";

                            prodOrderParams.Filter = prodOrderParams.Filter + BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ProductionOrders.ItemNoSBOColumn, itemCodesCollection);
                        }
                        else
                            return result;
                    }
                    else
                    {
                        // Without an item group, the product-code range is applied directly to the
                        // order's item column, with inclusive bounds; either end may be left empty
                        // to leave that side open.
                        if (!BxCoreUtility.IsEmpty(prodOrderParams.ProductCodeFrom))
                        {
                            if (!BxCoreUtility.IsEmpty(prodOrderParams.Filter))
                                prodOrderParams.Filter = prodOrderParams.Filter + " AND ";

                            prodOrderParams.Filter = prodOrderParams.Filter + BxCoreUtility.ClauseGE(BxPPSDataSet.Me.ProductionOrders.ItemNoSBOColumn, prodOrderParams.ProductCodeFrom);
                        }

                        if (!BxCoreUtility.IsEmpty(prodOrderParams.ProductCodeTo))
                        {
                            if (!BxCoreUtility.IsEmpty(prodOrderParams.Filter))
                                prodOrderParams.Filter = prodOrderParams.Filter + " AND ";

                            prodOrderParams.Filter = prodOrderParams.Filter + BxCoreUtility.ClauseLE(BxPPSDataSet.Me.ProductionOrders.ItemNoSBOColumn, prodOrderParams.ProductCodeTo);
                        }
                    }

                    // Production-order number range with inclusive GE/LE bounds. Each end is
                    // optional, and setting both gives a closed interval.
                    if (!BxCoreUtility.IsEmpty(prodOrderParams.ProductionOrderFrom))
                    {
                        if (!BxCoreUtility.IsEmpty(prodOrderParams.Filter))
                            prodOrderParams.Filter = prodOrderParams.Filter + " AND ";

                        prodOrderParams.Filter = prodOrderParams.Filter + BxCoreUtility.ClauseGE(BxPPSDataSet.Me.ProductionOrders.DocumentNumberSBOColumn, prodOrderParams.ProductionOrderFrom);
                    }

                    if (!BxCoreUtility.IsEmpty(prodOrderParams.ProductionOrderTo))
                    {
                        if (!BxCoreUtility.IsEmpty(prodOrderParams.Filter))
                            prodOrderParams.Filter = prodOrderParams.Filter + " AND ";

                        prodOrderParams.Filter = prodOrderParams.Filter + BxCoreUtility.ClauseLE(BxPPSDataSet.Me.ProductionOrders.DocumentNumberSBOColumn, prodOrderParams.ProductionOrderTo);
                    }

                    // Series range follows the same inclusive, optional-ends pattern, on the
                    // series column.
                    if (!BxCoreUtility.IsEmpty(prodOrderParams.SeriesFrom))
                    {
                        if (!BxCoreUtility.IsEmpty(prodOrderParams.Filter))
                            prodOrderParams.Filter = prodOrderParams.Filter + " AND ";

                        prodOrderParams.Filter = prodOrderParams.Filter + BxCoreUtility.ClauseGE(BxPPSDataSet.Me.ProductionOrders.SeriesSBOColumn, prodOrderParams.SeriesFrom);
                    }

                    if (!BxCoreUtility.IsEmpty(prodOrderParams.SeriesTo))
                    {
                        if (!BxCoreUtility.IsEmpty(prodOrderParams.Filter))
                            prodOrderParams.Filter = prodOrderParams.Filter + " AND ";

                        prodOrderParams.Filter = prodOrderParams.Filter + BxCoreUtility.ClauseLE(BxPPSDataSet.Me.ProductionOrders.SeriesSBOColumn, prodOrderParams.SeriesTo);
                    }

                    // Sales-order range is applied to the order's origin-number column, again with
                    // inclusive, optional bounds.
                    if (!BxCoreUtility.IsEmpty(prodOrderParams.SalesOrderFrom))
                    {
                        if (!BxCoreUtility.IsEmpty(prodOrderParams.Filter))
                            prodOrderParams.Filter = prodOrderParams.Filter + " AND ";

                        prodOrderParams.Filter = prodOrderParams.Filter + BxCoreUtility.ClauseGE(BxPPSDataSet.Me.ProductionOrders.OriginNumberSBOColumn, prodOrderParams.SalesOrderFrom);
                    }

                    if (!BxCoreUtility.IsEmpty(prodOrderParams.SalesOrderTo))
                    {
                        if (!BxCoreUtility.IsEmpty(prodOrderParams.Filter))
                            prodOrderParams.Filter = prodOrderParams.Filter + " AND ";

                        prodOrderParams.Filter = prodOrderParams.Filter + BxCoreUtility.ClauseLE(BxPPSDataSet.Me.ProductionOrders.OriginNumberSBOColumn, prodOrderParams.SalesOrderTo);
                    }

                    // Errors-only mode additionally requires the allocation state to equal
                    // OrderError, compared as its integer value. Together with the earlier
                    // not-equal clauses, only open orders in error remain.
                    if (prodOrderParams.OnlyErrors)
                    {
                        if (!BxCoreUtility.IsEmpty(prodOrderParams.Filter))
                            prodOrderParams.Filter = prodOrderParams.Filter + " AND ";

                        prodOrderParams.Filter = prodOrderParams.Filter + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders.AllocationStateColumn, VVProductionOrderAllocationState.ToInt(VVProductionOrderAllocationStateEnum.OrderError));
                    }

                    // The project column is referenced by this literal name rather than through a
                    // dataset column object, so a change to that column's name in the database
                    // must be made here.
                    string SAP_PROJECT_COLUMN = "Project";
                    if (!BxCoreUtility.IsEmpty(prodOrderParams.ProjectCodeFrom))
                    {
                        if (!BxCoreUtility.IsEmpty(prodOrderParams.Filter))
                            prodOrderParams.Filter = prodOrderParams.Filter + " AND ";

                        // Project bounds are compared as quoted strings, so ordering follows the
                        // database's string comparison, not numeric order.
                        prodOrderParams.Filter = prodOrderParams.Filter + SAP_PROJECT_COLUMN + " >= " + BxCoreUtility.ToSQLString(prodOrderParams.ProjectCodeFrom);
                    }

                    if (!BxCoreUtility.IsEmpty(prodOrderParams.ProjectCodeTo))
                    {
                        if (!BxCoreUtility.IsEmpty(prodOrderParams.Filter))
                            prodOrderParams.Filter = prodOrderParams.Filter + " AND ";

                        prodOrderParams.Filter = prodOrderParams.Filter + SAP_PROJECT_COLUMN + " <= " + BxCoreUtility.ToSQLString(prodOrderParams.ProjectCodeTo);
                    }

                    // AdditionalFilters is appended as it stands, with no quoting or wrapping, so
                    // it must already be a complete condition. Any top-level OR inside it needs
                    // its own parentheses to stay scoped.
                    if (!BxCoreUtility.IsEmpty(prodOrderParams.AdditionalFilters))
                    {
                        if (!BxCoreUtility.IsEmpty(prodOrderParams.Filter))
                            prodOrderParams.Filter = prodOrderParams.Filter + " AND ";

                        prodOrderParams.Filter = prodOrderParams.Filter + prodOrderParams.AdditionalFilters;
                    }

                    if (!BxCoreUtility.IsEmpty(prodOrderParams.MTOScenario))
                    {
                        if (!BxCoreUtility.IsEmpty(prodOrderParams.Filter))
                            prodOrderParams.Filter = prodOrderParams.Filter + " AND ";

                        prodOrderParams.Filter = prodOrderParams.Filter + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders.MTOScenarioColumn, prodOrderParams.MTOScenario);
                    }

                    // Custom code becomes a LIKE pattern built by StringToLikeString, so partial
                    // matches on the custom-code column are possible.
                    if (!BxCoreUtility.IsEmpty(prodOrderParams.CustomCode))
                    {
                        if (!BxCoreUtility.IsEmpty(prodOrderParams.Filter))
                            prodOrderParams.Filter = prodOrderParams.Filter + " AND ";

                        prodOrderParams.Filter = prodOrderParams.Filter + BxCoreUtility.ClauseLIKE(BxPPSDataSet.Me.ProductionOrders.CustomCodeColumn, BxCoreUtility.StringToLikeString(prodOrderParams.CustomCode, false));
                    }


                    // When no criterion was added, QueryDataTable receives null instead of an
                    // empty condition.
                    if (BxCoreUtility.IsEmpty(prodOrderParams.Filter))
                        prodOrderParams.Filter = null;
                    // The typed table only serves as a transfer buffer: its rows are copied into
                    // the object list, and the table is then cleared and disposed.
                    ProductionOrdersDataTable productionOrdersTblForSorting = tx.QueryDataTable<ProductionOrdersDataTable>(prodOrderParams.Filter, null);
                    result.LoadFromDataTableWithAllProperties(productionOrdersTblForSorting);
                    BxPPSDataSet.ClearDisposeNullDataTable(productionOrdersTblForSorting);

                    // Collects each distinct item code once, so the items lookup below receives no
                    // duplicates.
                    List<string> itemNoSBOList = new List<string>();
                    foreach (ProductionOrdersObjectRow prodOrderRow in result)
                    {
                        if(!itemNoSBOList.Contains(prodOrderRow.ItemNoSBO))
                            itemNoSBOList.Add(prodOrderRow.ItemNoSBO);

                        // Produmex data is fetched with one query per order, and only when the
                        // interface is enabled and the caller asked for it. The two display fields
                        // are set only when exactly one extension row exists; with zero or several
                        // rows they are left untouched.
                        if (PMXInterfaceEnabled && prodOrderParams.ShowPmxData)
                        {
                            PMXProductionOrderExtensionDataTable productionOrderPmxDatas = PMX_GetProductionOrderPmxDatas_InTx(tx, prodOrderRow.AbsoluteEntrySBO);
                            if (productionOrderPmxDatas.Count == 1)
                            {
                                prodOrderRow.PmxProductionLineTrans = productionOrderPmxDatas[0].ProductionLineCodeTrans;
                                prodOrderRow.PmxStatusTrans = productionOrderPmxDatas[0].ProdumexStatusTrans;
                            }
                        }
                    }

                    // All item rows are loaded in a single query. The SortedList keeps the first
                    // row per code and skips later ones, because SortedList.Add throws on a
                    // duplicate key.
                    ItemsDataTable itemsTbl = ItemsQueryByItemCodes_InTX(tx, itemNoSBOList);
                    SortedList<String, ItemsRow> itemsSorter = new SortedList<String, ItemsRow>(BxCoreUtility.SortedListComparer);
                    foreach(ItemsRow itemRow in itemsTbl)
                    {
                        if (!itemsSorter.ContainsKey(itemRow.ItemCodeSBO))
                            itemsSorter.Add(itemRow.ItemCodeSBO, itemRow);
                    }

                    // Without lines, only the item name is filled in; orders whose item code has
                    // no items row keep their existing ItemNameTrans.
                    if (!prodOrderParams.WithLines)
                    {
                        foreach(ProductionOrdersObjectRow prodOrderRow in result)
                        {
                            ItemsRow itemRow;
                            if (itemsSorter.TryGetValue(prodOrderRow.ItemNoSBO, out itemRow))
                                prodOrderRow.ItemNameTrans = itemRow.ItemNameSBO;
                        }
                    }
                    else
                    {
                        // With lines, all lines for all result orders are fetched in one call,
                        // keyed by AbsoluteEntrySBO, and then grouped per document in memory.
                        List<int> productionOrderFilter = new List<int>();
                        foreach (ProductionOrdersObjectRow productionOrder in result)
                            productionOrderFilter.Add(productionOrder.AbsoluteEntrySBO);
                        ProductionOrders_LinesObjectList productionOrdersLinesList = ProdOrderLinesQueryByDocEntriesInner(dalModule, tx, productionOrderFilter);
                        BxDictionary<int, List<ProductionOrders_LinesObjectRow>> dicProdOrderLines = new BxDictionary<int, List<ProductionOrders_LinesObjectRow>>();

                        // Groups lines by their document's absolute entry. The first line for an
                        // entry creates the list, and later lines are appended, so the original
                        // line order within a document is kept.
                        foreach (ProductionOrders_LinesObjectRow oLinesRow in productionOrdersLinesList)
                        {
                            List<ProductionOrders_LinesObjectRow> oDocLinesList;
                            if (!dicProdOrderLines.TryGetValue(oLinesRow.DocumentAbsoluteEntrySBO, out oDocLinesList))
                            {
                                oDocLinesList = new List<ProductionOrders_LinesObjectRow>();
                                oDocLinesList.Add(oLinesRow);
                                dicProdOrderLines.Add(oLinesRow.DocumentAbsoluteEntrySBO, oDocLinesList);
                            }
                            else
                            {
                                oDocLinesList.Add(oLinesRow);
                            }
                        }

                        foreach (ProductionOrdersObjectRow productionOrder in result)
                        {
                            ItemsRow itemRow;
                            if (itemsSorter.TryGetValue(productionOrder.ItemNoSBO, out itemRow))
                                productionOrder.ItemNameTrans = itemRow.ItemNameSBO;

                            List<ProductionOrders_LinesObjectRow> prodOrderLines;
                            // Orders with no lines get an empty list, so ProductionOrders_Lines is
                            // never left unset here. Each order receives its own list copy rather
                            // than the grouping list itself.
                            if (!dicProdOrderLines.TryGetValue(productionOrder.AbsoluteEntrySBO, out prodOrderLines))
                                prodOrderLines = new List<ProductionOrders_LinesObjectRow>();
                            productionOrder.ProductionOrders_Lines = new List<ProductionOrders_LinesObjectRow>(prodOrderLines);
                        }
                    }

                    // Chooses the sort key. Item code and description can be combined, for example
                    // "<item column>, <item name column>". When neither is requested, the sort
                    // falls back to the production-order number column.
                    String sortingClause = "";
                    if ((prodOrderParams.SortByItemCode == true) || (prodOrderParams.SortByItemDescription == true))
                    {
                        if (prodOrderParams.SortByItemCode == true)
                            sortingClause += BxPPSDataSet.Me.ProductionOrders.ItemNoSBOColumn.ColumnName;

                        if (prodOrderParams.SortByItemDescription == true)
                        {
                            if (sortingClause != "")
                                sortingClause += ", ";
                            sortingClause += BxPPSDataSet.Me.ProductionOrders.ItemNameTransColumn.ColumnName;
                        }
                    }
                    else
                        sortingClause += BxPPSDataSet.Me.ProductionOrders.DocumentNumberSBOColumn.ColumnName;

                    // Sorting is done by saving the objects into a typed DataTable and using
                    // DataTable.Select with a null filter, which returns every row ordered by the
                    // sort expression.
                    ProductionOrdersDataTable productionOrdersTbl = BxPPSDataSet.Me.NewProductionOrdersDataTable();
                    result.SaveToDataTableWithAllProperties(productionOrdersTbl);
                    DataRow[] rowsSorted = productionOrdersTbl.Select(null, sortingClause);

                    // The sorted rows still belong to productionOrdersTbl, so each one is copied
                    // into a fresh table in sorted order to form the final source for the result.
                    ProductionOrdersDataTable productionOrdersTblOut = BxPPSDataSet.Me.NewProductionOrdersDataTable();
                    foreach (DataRow row in rowsSorted)
                    {
                        ProductionOrdersRow newRow = (ProductionOrdersRow)row;
                        ProductionOrdersRow addRow = productionOrdersTblOut.NewProductionOrdersRow();
                        BxCoreUtility.CloneRowTyped<ProductionOrdersRow>(newRow, addRow);
                        // After the typed clone, the allocation begin/end times and the lines
                        // collection are assigned onto the new row as well, so the loaded orders
                        // keep their timings and attached lines.
                        addRow.AllocateBeginDT = newRow.AllocateBeginDT;
                        addRow.AllocateEndDT = newRow.AllocateEndDT;
                        addRow.ProductionOrders_Lines = newRow.ProductionOrders_Lines;
                        productionOrdersTblOut.AddProductionOrdersRow(addRow);
                    }


                    // The read-only transaction is committed once all database reads are done; the
                    // remaining steps only rebuild the result in memory.
                    tx.Commit();

                    // The result is emptied and reloaded from the sorted table, so its row order
                    // now matches sortingClause. The output table is cleared and disposed
                    // afterwards.
                    result.Clear();
                    result.LoadFromDataTableWithAllProperties(productionOrdersTblOut);
                    BxPPSDataSet.ClearDisposeNullDataTable(productionOrdersTblOut);

                    return result;
                }
                catch (Exception errexp)
                {
                    // Rolls back before rethrowing, so the using block disposes a transaction that
                    // is already closed.
                    tx.Rollback();
                    throw new Exception(errexp.Message, errexp);
                }
            }
        }
    }
}
