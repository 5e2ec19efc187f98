/*
 * Builds a day's production landscape and a multi-day material plan from production orders, item
 * data and BOM data. UpdateLandscape first replaces the landscape's production orders with the
 * released orders planned for the server date, each converted into an FPProductionOrder with its
 * lines, operation lines, times and preferred work centers. It then loads that day's PDC bookings
 * through a read-only ADO.NET transaction. PlanDays resets myProdData, runs the planning steps in
 * a fixed order and returns myProdData and myMaterialAccountList with the span of the requested
 * days. The rounding helpers share the parts in myProdData: requirements are totalled per key, AM
 * and PM quantities are balanced to production-unit multiples, and rounding parts are merged back
 * into regular parts that have the same merge key.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Serialization;
using BxDALInterfaces;
using BxLibCore;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using System.Data.SqlClient;
using BxDALforADONET;
using BxDALforSBODIAPI;
using BxPPSDALModules;

namespace TorveRex
{
    /// <summary>
    /// Contains logic to calculate material needs and track material movements due to production and consumption
    /// </summary>
    public partial class FlexProd
    {
        #region Get Landscape data (production, PDC, deliveries, etc)
        #region Merge component production orders

        /// <summary>
        /// Folds a component order into a main order: the component's operation lines and
        /// allocations move onto the main order's DocEntry and keep the component's DocEntry in
        /// DocEntryOriginal. The main order then takes over the component's product code, sequences
        /// and identifiers as its "original" data, while its own DocEntry stays the same. Lines are
        /// inserted at increasing indexes from 0, so the component's lines end up ahead of the main
        /// order's lines, in their own order. For example, main [M1, M2] and component [C1, C2]
        /// become [C1, C2, M1, M2].
        /// </summary>
        private void MergeComponentProductionOrder(FPProductionOrder prodOrder, FPProductionOrder mainProdOrder)
        {
            // Insertion index: this keeps the component lines in their original order at the front
            // of the main list.
            int i = 0;


            foreach (FPProductionOrderLine opl in prodOrder.OperationLines)
            {
                opl.DocEntryOriginal = prodOrder.DocEntry;
                opl.DocEntry = mainProdOrder.DocEntry;
                opl.ProductCodeOriginal = prodOrder.ProductCode;

                // The line object is added to the main order after being re-pointed, so it now
                // lies in both orders' OperationLines lists.
                mainProdOrder.OperationLines.Insert(i, opl);
                i++;
            }

            // Allocations are handled the same way as the operation lines: inserted at the front,
            // in order, and re-pointed to the main DocEntry.
            if (prodOrder.Allocations.Count > 0)
            {
                int j = 0;

                foreach (var alloc in prodOrder.Allocations)
                {
                    mainProdOrder.Allocations.Insert(j, alloc);
                    // prodOrder.Allocations[j] is the entry the loop is on, so the allocation just
                    // inserted gets its DocEntry saved and replaced.
                    prodOrder.Allocations[j].DocEntryOriginal = prodOrder.Allocations[j].DocEntry;
                    prodOrder.Allocations[j].DocEntry = mainProdOrder.DocEntry;
                    j++;
                }
            }

            // These assignments replace the main order's values, so if several components are
            // merged in turn, only the last one's identity data remains.
            mainProdOrder.ProductCodeOriginal = prodOrder.ProductCode;
            mainProdOrder.DocEntryOriginal = prodOrder.DocEntry;
            mainProdOrder.OrderingSequence = prodOrder.OrderingSequence;
            mainProdOrder.DailySequence = prodOrder.DailySequence;
            mainProdOrder.IdentifierTableCode = prodOrder.IdentifierTableCode;
            mainProdOrder.TeamIdentifier = prodOrder.TeamIdentifier;
        }
        #endregion


        /// <summary>
        /// Updates the landscape.
        /// </summary>
        /// <param name="landscape">The landscape.</param>
        public virtual void UpdateLandscape(ProductionLandscape landscape)
        {
            // Order matters: production orders are replaced first, then bookings and warehouse
            // movements are loaded for the same ServerTime.
            landscape.ProductionOrders = LoadProductionOrdersAndUpdate(landscape.ServerTime, landscape.Configuration);
            LoadPDCBookingsAndUpdate(landscape);
            LoadWarehouseMovementsAndUpdate(landscape);
        }

        private void LoadWarehouseMovementsAndUpdate(ProductionLandscape landscape)
        {
        }

        private void LoadPDCBookingsAndUpdate(ProductionLandscape landscape)
        {
            // Bookings are only read. The transaction is committed on success and rolled back on
            // any failure.
            using (BxIADONETTransaction trans = StartADONETReadOnlyTransaction())
            {
                try
                {
                    // The previous booking list is dropped before the query runs, so a failed load
                    // leaves only the bookings read before the error.
                    landscape.PDCBookings = new List<FPPDCBooking>();

                    // query PDC bookings
                    string sqlPDC = "SELECT U_BXPPstDt PostingDate, U_BXPPstTm PostingTime, U_BXPPrODE DocEntry, U_BXPOpCod OperationCode, U_BXPWCent WorkCenter, [U_BXPEmpID] EmployeeID" +
                        " FROM [@BXPPDCBOOKING] pdc WHERE pdc.U_BXPPstDt = {0} AND pdc.U_BXPPstTm <= {1} AND U_BXPPstCd = 6 AND U_BXPIsUnd = 'N'" +
                        " ORDER BY pdc.U_BXPPstTm";
                    // The filter is the server date plus the server's hour and minute, with
                    // seconds dropped. Because of the <= comparison, bookings made later in the
                    // current minute are still included.
                    sqlPDC = string.Format(sqlPDC, BxCoreUtility.ToSQLString(landscape.ServerTime),
                        BxCoreUtility.ToSQLString(new BxTime(landscape.ServerTime.Hour, landscape.ServerTime.Minute)));
                    // Rows come back sorted by posting time, so PDCBookings is in chronological
                    // order for the day.
                    using (var recSet = trans.GetRecordset(sqlPDC))
                    {
                        while (!recSet.EoF)
                        {
                            var pdc = new FPPDCBooking();

                            pdc.DocEntry = recSet.GetFieldInt("DocEntry");
                            pdc.OperationCode = recSet.GetFieldString("OperationCode");
                            pdc.WorkCenterCode = recSet.GetFieldString("WorkCenter");
                            pdc.PostingDateTime = BxCoreUtility.JoinDateTimeComposite(recSet.GetFieldDate("PostingDate"), recSet.GetFieldTime("PostingTime"));
                            pdc.EmployeeNumber = recSet.GetFieldInt("EmployeeID");

                            landscape.PDCBookings.Add(pdc);
                            recSet.MoveNext();
                        }
                    }
                    // Commit only ends the read-only transaction. Nothing was written.
                    trans.Commit();
                }
                catch (Exception ex)
                {
                    // The original error is kept as the inner exception of the generic "Error"
                    // exception.
                    trans.Rollback();
                    throw new Exception("Error", ex);
                }
            }
        }

        /// <summary>
        /// Loads production orders, operations and components for a serie of production orders
        /// </summary>
        /// <param name="date"></param>
        public List<FPProductionOrder> LoadProductionOrdersAndUpdate(DateTime date, ProductionDisplayConfiguration configuration)
        {
            var result = new List<FPProductionOrder>();

            // Production orders are selected by their plan-day field (U_XXPlDay) matching the
            // given date.
            string finalWhere = "U_XXPlDay = " + BxCoreUtility.ToSQLString(date);

            BxProdOrderDataSet dset = BLL.ProdOrderQuery(Session, finalWhere);

            // Post-assembly work centers are left out here, so a feature can only map to a
            // preparation work center or an assembly line.
            var workCentersByFeatures = GetWorkCenterFeatures(configuration, false);

            // Fills result in place with one FPProductionOrder for each released order that has
            // lines.
            LoadProductionOrders(configuration, result, dset, workCentersByFeatures);

            // The chain data is added by FlexProdCustom after all orders are built, so the custom
            // step sees the complete list.
            ProductionOrdersAddChainData(date, result);

            return result;
        }

        /// <summary>
        /// Converts the dataset rows into FPProductionOrder objects and appends them to result.
        /// Orders that are not released, or that have no entry in the lines dictionary, are
        /// skipped.
        /// </summary>
        private static void LoadProductionOrders(ProductionDisplayConfiguration configuration, List<FPProductionOrder> result, BxProdOrderDataSet dset, Dictionary<string, string> workCentersByFeatures)
        {
            foreach (var prodOrder in dset.ProductionOrdersDocEntryDictionary.Values)
                {
                    if (prodOrder.ProductionOrderStatusSBO != BxPPSDataSet.VVProductionOrderStatusEnum.vvReleased)
                        continue;

                    // This check is what makes the later indexer lookup in
                    // LoadProductionOrderLines safe.
                    if (!dset.ProductionOrders_LinesDictionary.ContainsKey(prodOrder.AbsoluteEntrySBO))
                    {
                        Debug.WriteLine("SKIP: Lines not found for DocEntry=" + prodOrder.AbsoluteEntrySBO);
                        continue;
                    }

                    // OpenQuantity is the planned amount less the completed amount. For example,
                    // planned 100 and completed 30 gives 70.
                    var fpp = new FPProductionOrder()
                    {
                        ProductCode = prodOrder.ItemNoSBO,
                        PlannedQuantity = prodOrder.PlannedQuantitySBO,
                        OpenQuantity = prodOrder.PlannedQuantitySBO - prodOrder.CompletedQuantitySBO,
                        DocEntry = prodOrder.AbsoluteEntrySBO,
                        DocNumber = prodOrder.DocumentNumberSBO,
                        OperationLines = new List<FPProductionOrderLine>(),
                        Lines = new List<FPProductionOrderLine>(),
                        Allocations = new List<FPAllocation>()
                    };

                    LoadProductionOrderLines(configuration, dset, workCentersByFeatures, prodOrder, fpp);

                    result.Add(fpp);
                }
        }

        private static void LoadProductionOrderLines(ProductionDisplayConfiguration configuration, BxProdOrderDataSet dset, Dictionary<string, string> workCentersByFeatures,
            BxPPSDataObjectSet.ProductionOrdersObjectRow prodOrder, FPProductionOrder fpp)
        {
            // Lines are processed in the order the dataset lists them, and that order is kept in
            // Lines and OperationLines.
            var pol = dset.ProductionOrders_LinesDictionary[prodOrder.AbsoluteEntrySBO];
            foreach (var line in pol)
            {
                LoadProductionOrderLine(configuration, dset, workCentersByFeatures, fpp, line);
            }
        }

        private static void LoadProductionOrderLine(ProductionDisplayConfiguration configuration, BxProdOrderDataSet dset, Dictionary<string, string> workCentersByFeatures, FPProductionOrder fpp, BxPPSDataObjectSet.ProductionOrders_LinesObjectRow line)
        {
            // Every BOM line becomes an FPProductionOrderLine with the order's DocEntry.
            // IsOperation starts false and is only switched on for operation rows.
            var fline = new FPProductionOrderLine()
            {
                ItemCode = line.ItemNoSBO,
                DocEntry = fpp.DocEntry,
                Quantity = line.PlannedQuantitySBO,
                IsOperation = false
            };
            // Operation rows are filled with times and a work center, and added to OperationLines
            // before being added to Lines.
            if (line.RowType == BxPPSDataSet.VVBOMRowTypeEnum.vvOperationRow)
            {
                LoadProductionOrderLineOperation(configuration, dset, workCentersByFeatures, fpp, line, fline);
            }
            fpp.Lines.Add(fline);
        }

        private static void LoadProductionOrderLineOperation(ProductionDisplayConfiguration configuration, BxProdOrderDataSet dset, Dictionary<string, string> workCentersByFeatures, FPProductionOrder fpp, BxPPSDataObjectSet.ProductionOrders_LinesObjectRow line, FPProductionOrderLine fline)
        {
            // Fills an operation line with its times and preferred work center, and may set the
            // order's assembly line code.
            fline.IsOperation = true;
            var operation = dset.ProductionOrdersOperationDictionary[line.BxID];
            BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectList orrs;
            // An operation with no resource requirements gets an empty list, so orr stays null and
            // no work center is set from requirements.
            if (!dset.ProductionOrderOperationResourceRequirementsDictionary.TryGetValue(line.BxID, out orrs))
                orrs = new BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectList();
            BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectRow orr = null;
            // Only the first requirement whose type is a work center group is used. Other
            // requirement types are ignored.
            foreach (BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectRow tmp in orrs)
            {
                if (tmp.ResourceType == BxPPSDataSet.VVOperationResourceTypeEnum.vvWorkCenterGroup)
                {
                    orr = tmp;
                    break;
                }
            }

            // A time base of 0 is treated as 1, which avoids dividing by zero. The change is
            // written back onto the operation row itself.
            if (operation.TimeBase == 0)
                operation.TimeBase = 1;

            // Job time per unit: for example, 600 seconds for a time base of 10 gives 60.
            fline.JobTimeSeconds = (operation.JobTimeInSeconds / operation.TimeBase);
            fline.PreferredWorkCenter = orr != null ? orr.PreferredWorkCenter : null;
            string wc;

            // If the requirement names no preferred work center, the feature map is used instead.
            // The work center registered first for that feature is chosen.
            if (fline.PreferredWorkCenter == null && orr != null && orr.Feature != null && workCentersByFeatures.TryGetValue(orr.Feature, out wc))
            {
                fline.PreferredWorkCenter = wc;
            }

            fline.SetupTimeSeconds = operation.SetupTimeInSeconds;
            fline.TeardownTimeSeconds = operation.TeardownTimeInSeconds;
            fline.BeforeTimeSeconds = operation.BeforeTimeInSeconds;
            fline.AfterTimeSeconds = operation.AfterTimeInSeconds;
            fline.ProdOrderQuantity = fpp.PlannedQuantity;

            // If more than one operation runs on an assembly line, the last one processed decides
            // AssemblyLineCode.
            if (configuration.AssemblyLines.Contains(fline.PreferredWorkCenter))
                fpp.AssemblyLineCode = fline.PreferredWorkCenter;

            fpp.OperationLines.Add(fline);
        }

        /// <summary>
        /// Maps each feature to a work center by querying the features of every configured work
        /// center group. Preparation centers are queried first, then assembly lines, then
        /// (optionally) post-assembly centers.
        /// </summary>
        private Dictionary<string, string> GetWorkCenterFeatures(ProductionDisplayConfiguration configuration, bool includePostAssemblyWorkCenters)
        {
            var workCentersByFeatures = new Dictionary<string, string>();

            // query work cells by features
            var wcgs = new List<string>();

            wcgs.AddRange(configuration.PreparationWorkCenters);
            wcgs.AddRange(configuration.AssemblyLines);
            if (includePostAssemblyWorkCenters)
                wcgs.AddRange(configuration.PostAssemblyWorkCenters);

            foreach (var wcg in wcgs)
            {
                var wcfs = BLL.WorkCenterFeaturesQuery(Session, wcg);
                foreach (BxPPSDataSet.WorkCenterFeaturesRow row in wcfs.Rows)
                {
                    // The first work center found for a feature wins. For example, if feature X
                    // exists on preparation center A and on assembly line B, X maps to A.
                    if (!workCentersByFeatures.ContainsKey(row.Feature))
                        workCentersByFeatures.Add(row.Feature, row.WorkCenter);
                }
            }
            return workCentersByFeatures;
        }

        private void ProductionOrdersAddChainData(DateTime date, List<FPProductionOrder> productionOrders)
        {
            // The chain data comes entirely from FlexProdCustom, which changes the order list in
            // place.
            FlexProdCustom.ProductionOrdersAddChainDataCustom(productionOrders);
        }
        #endregion

        #region Get Items

        /// <summary>
        /// Gets the bom.
        /// </summary>
        /// <param name="itemCode">The item code.</param>
        /// <returns>The bom of the item specified or null if not found on BOM dataset</returns>
        public BxPPSDataObjectSet.ProductTreesObjectRow GetBOM(string itemCode)
        {
            BxPPSDataObjectSet.ProductTreesObjectRow bom;
            // Looks the item up only in the preloaded BOM dataset. An item with no tree there
            // gives null, and nothing is queried.
            if (!myBOMDataSet.ProductTreesDictionary.TryGetValue(itemCode, out bom))
                return null;
            return bom;
        }

        /// <summary>
        /// Gets the item.
        /// </summary>
        /// <param name="itemCode">The item code.</param>
        /// <returns>an items table row</returns>
        public BxPPSDataSet.ItemsRow GetItem(string itemCode)
        {
            BxPPSDataSet.ItemsRow item;
            // The first request for an item code queries BLL. Later requests return the cached
            // row, including a null result if that was what came back.
            if (!myItemsCache.TryGetValue(itemCode, out item))
            {
                item = BLL.ItemsGetByItemCode(Session, itemCode);
                myItemsCache.Add(itemCode, item);
            }
            return item;
        }

        public string GetItemCustomField(string itemCode, string fieldName)
        {
            Dictionary<string, string> fieldCache;
            // Two-level cache: one dictionary per item code, and inside it one value per field
            // name. Each pair is queried from BLL at most once.
            if (!myItemCustomFieldCache.TryGetValue(itemCode, out fieldCache))
                myItemCustomFieldCache.Add(itemCode, fieldCache = new Dictionary<string, string>());

            string value;
            if (!fieldCache.TryGetValue(fieldName, out value))
            {
                value = BLL.ItemsFieldValueGetByColumnNameAndItemCode(Session, fieldName, itemCode);
                fieldCache.Add(fieldName, value);
            }
            return value;
        }


        #endregion
        #region Planning data

        /// <summary>
        /// Creates a list of produced items based upon the minimum item list and BOM dataset
        /// </summary>
        /// <param name="planningParameters"></param>
        /// <param name="shiftPlan"></param>
        /// <param name="workingHours">The working hours.</param>
        /// <param name="justCookings">If true, material in trees without cooking steps won't have electronic production material records</param>
        public virtual ProductionMaterialPlanningResults PlanDays(MaterialPlanningParameters planningParameters, string shiftPlan, decimal workingHours,
            decimal workingHoursForCooking, bool justCookings)
        {
            // The BOM dataset must be loaded before the planning steps run, because they read
            // product trees from it.
            InitializeBOMDataSetIfEmpty();

            // the production data sorted by part code
            myProdData = new BxSortedDictionary<string, FPProducedItem>();

            // Fills myProdData from the requested main products. The steps below all work on that
            // shared collection.
            PlanDays_LoadAndPrepareData(planningParameters.MainProducts);

            // Totals the requirements and adds rounding parts so that quantities fit production
            // units and multiples.
            PlanDays_CalculateRequirementsAndProduction();

            // Runs after rounding so that the rounding parts created above can be folded back into
            // regular parts.
            PlanDays_MergeRoudingParts();

            // Post-processing takes the shift plan and the two working-hour budgets and runs on
            // the merged parts.
            PlanDays_PostProcessWithSliding(shiftPlan, workingHours, workingHoursForCooking, justCookings);

            // The material flow is computed before any non-cooking parts are removed, so the
            // material account still reflects every part.
            PlanDays_ComputeMaterialFlow();

            // create the result and add the data, then return it
            ProductionMaterialPlanningResults res = new ProductionMaterialPlanningResults();
            res.MaterialAccount = myMaterialAccountList;
            // The removal changes myProdData in place, so the ProdData set below is already
            // filtered.
            if (justCookings)
            {
                RemoveAllNonCookingParts();
            }
            res.ProdData = myProdData;
            // The span starts inverted and is narrowed to the earliest and latest requested day.
            // With no main products, StartDate stays MaxValue and EndDate stays MinValue.
            res.StartDate = DateTime.MaxValue;
            res.EndDate = DateTime.MinValue;

            foreach (var req in planningParameters.MainProducts)
            {
                if (req.Day < res.StartDate) res.StartDate = req.Day;
                if (req.Day > res.EndDate) res.EndDate = req.Day;
            }

            return res;
        }


        #region Remove non-cooking items

        /// <summary>
        /// Keeps only parts whose own item, or any item above them in the parent chain, has sub
        /// group "FO". Produced items that end up with no parts are removed from myProdData.
        /// </summary>
        private void RemoveAllNonCookingParts()
        {
            var removedItems = new List<string>();
            // Removals are collected first and applied after each loop, because neither Parts nor
            // myProdData can change while it is being enumerated.
            foreach (var item in myProdData)
            {
                var removedParts = new FPProducedItemPartsList();

                foreach (var part in item.Value.Parts)
                {
                    // Each check calls GetItem, so sub groups come from the cache after the first
                    // lookup.
                    string subitemGroup = GetItem(part.ItemCode).ItemSubGroup;

                    if (subitemGroup != "FO")
                    {
                        // Walks up from the parent to the root. For example, in the chain A (FO) ←
                        // B ← C, part C is kept because its ancestor A is "FO".
                        bool pathHasCookingStep = false;
                        FPProducedPart rpart = part.Parent;
                        if (rpart != null)
                        {
                            do
                            {
                                subitemGroup = GetItem(rpart.ItemCode).ItemSubGroup;
                                if (subitemGroup == "FO")
                                {
                                    pathHasCookingStep = true;
                                    break;
                                }

                                rpart = rpart.Parent;
                            }
                            while (rpart != null);
                        }

                        // A part with no parent that is not "FO" itself is always removed.
                        if (!pathHasCookingStep)
                            removedParts.Add(part);
                    }
                }

                for (int i = removedParts.Count - 1; i >= 0; i--)
                {
                    item.Value.Parts.Remove(removedParts[i]);
                }

                // An item with no remaining parts is dropped completely, so it does not appear in
                // the result's ProdData.
                if (item.Value.Parts.Count == 0)
                    removedItems.Add(item.Key);
            }

            for (int i = removedItems.Count - 1; i >= 0; i--)
            {
                myProdData.Remove(removedItems[i]);
            }
        }

        #endregion


        #region Merging parts
        /// <summary>
        /// Builds the key that decides which parts of one item may be merged. The key joins the
        /// part's allocated day, item and shift, the root part's item, shift, plan day and assembly
        /// work center, and the consignation size.
        /// </summary>
        protected string PlanDays_GetMergeKey(FPProducedPart part)
        {
            var rpart = part;
            // The walk finds the top of the parent chain. A part with no parent is its own root.
            while (rpart.Parent != null)
                rpart = rpart.Parent;
            // The main product is only part of the key when the item's sub group is "TE" (compared
            // without regard to case) or its group is the main product group. Otherwise the value
            // is null and parts for different main products can merge.
            string[] partMergeKey = { BxCoreUtility.DateToString(part.AllocatedDay), part.ItemCode, part.Shift, rpart.ItemCode, rpart.Shift,
                                         (BxCoreUtility.StringCompareCaseInsensitive(GetItem(part.ItemCode).ItemSubGroup, "TE") == 0 || GetItem(part.ItemCode).ItemsGroupCodeSBO == FPItemGroups.TheMainProductItemGroup ? part.MainProductItemCode : null),
                                         BxCoreUtility.DateToString(rpart.PlanDay), rpart.AssemblyWorkCenter, part.ConsignationSize.ToString()
            };

            // Joined with "|". Two parts merge only if every component of the key is equal,
            // including the shift string and the formatted dates.
            return String.Join("|", partMergeKey);
        }

        /// <summary>
        /// Within each produced item, groups parts by merge key and collapses each group of two or
        /// more into one part. Quantities and children are summed onto that part, and the other
        /// parts are removed from the item.
        /// </summary>
        protected void PlanDays_MergeRoudingParts()
        {
            // special case: merge rounding parts with regular parts
            foreach (FPProducedItem pitem in myProdData.Values)
            {
                // merge key --> part list
                BxDictionary<string, FPProducedItemPartsList> mergeParts = new BxDictionary<string, FPProducedItemPartsList>();

                // find the parts
                foreach (FPProducedPart part in pitem.Parts)
                {
                    // Rounding parts copy their attributes from a regular part, so they usually
                    // share its key and end up in its group.
                    string partMergeKey = PlanDays_GetMergeKey(part);
                    FPProducedItemPartsList entries;
                    if (!mergeParts.TryGetValue(partMergeKey, out entries))
                        mergeParts.Add(partMergeKey, entries = new FPProducedItemPartsList());
                    entries.Add(part);
                }

                // and merge all entries with a key pointing to at least 2 parts
                foreach (FPProducedItemPartsList entries in mergeParts.Values)
                {
                    // Groups with a single part stay as they are.
                    if (entries.Count > 1)
                    {
                        // find the non-rounding item
                        FPProducedPart mergeResult = null;
                        // A regular part is kept in preference to a rounding part. If every part
                        // in the group is a rounding part, the first one is kept.
                        foreach (FPProducedPart entry in entries)
                            if (!entry.IsRoundingItem)
                            {
                                mergeResult = entry;
                                break;
                            }

                        // QuantityBeforeRounding keeps the surviving part's own quantity before
                        // the others are added. For example, a regular 10 merged with a rounding
                        // -2 ends with Quantity 8 and QuantityBeforeRounding 10.
                        if (mergeResult == null)
                            mergeResult = entries[0];

                        // save the quantity

                        mergeResult.QuantityBeforeRounding = mergeResult.Quantity;

                        // merge them into the good one
                        foreach (FPProducedPart entry in entries)
                        {
                            // The surviving part is skipped so that its quantity is not added to
                            // itself.
                            if (entry == mergeResult)
                                continue;

                            // add up the quantity
                            mergeResult.ProductionOrderPlannedQuantity += entry.ProductionOrderPlannedQuantity;
                            mergeResult.ProductionOrderCompletedQuantity += entry.ProductionOrderCompletedQuantity;
                            // Rounding quantities can be negative, so the sum can go down as well
                            // as up.
                            mergeResult.Quantity += entry.Quantity;
                            mergeResult.QuantityWithDelta += entry.QuantityWithDelta;
                            // add the children up
                            mergeResult.Children.AddRange(entry.Children);

                            // remove the part from the parts
                            pitem.Parts.Remove(entry);
                        }
                    }
                }
            }
        }
        #endregion

        #region Part calculations

        /// <summary>
        /// Calculates the quantities per shift and rounding them to half-packet of full-packet multiple.
        /// </summary>
        /// <param name="pitem">The produced items objet.</param>
        /// <param name="day">The day of the part to be considered.</param>
        /// <param name="assemblyWorkCenter">The assembly work center of the part to be considered.</param>
        /// <param name="mainProduct"></param>
        private void PlanDays_CalculateShiftQuantitiesAndRound(FPProducedItem pitem, DateTime day, string assemblyWorkCenter, string mainProduct, decimal consignationSize)
        {
            // Items with no production unit are not rounded. This return also prevents the
            // divisions below from dividing by zero.
            if (pitem.ItemsPerProductionUnit == 0.0M)
                return;

            // Index 0 holds the AM total and index 1 the PM total.
            List<decimal> shiftQuantities = new List<decimal>();
            for (int i = 0; i < 2; i++)
                shiftQuantities.Add(0.0M);
            // Only parts that match the day, the work center and main product (when given), and
            // the consignation size are counted.
            foreach (FPProducedPart part in pitem.Parts)
            {
                if (part.PlanDay == day && (BxCoreUtility.IsEmpty(assemblyWorkCenter) || part.AssemblyWorkCenter == assemblyWorkCenter) &&
                    (BxCoreUtility.IsEmpty(mainProduct) || part.MainProductItemCode == mainProduct) &&
                    part.ConsignationSize == consignationSize)
                {
                    // Any shift other than SHIFT_AM is counted as PM.
                    shiftQuantities[part.Shift == SHIFT_AM ? 0 : 1] += part.Quantity;
                }
            }

            // no need to round if not all shifts are generated
            if (shiftQuantities[0] == 0.0M || shiftQuantities[1] == 0.0M)
                return;

            // shift off parts from one shift to other, so that we have no odd quantities
            if (shiftQuantities[1] < 1.0M * pitem.ItemsPerProductionUnit)
            {
                // move all parts from one shift (PM) to the other (AM)
                FPProducedItemPartsList awcParts = new FPProducedItemPartsList();
                // Collects the parts for the work center. The day, shift, main product and
                // consignation filters are applied inside the shift change.
                foreach (FPProducedPart awcPart in pitem.Parts)
                    if (BxCoreUtility.IsEmpty(assemblyWorkCenter) || awcPart.AssemblyWorkCenter == assemblyWorkCenter)
                        awcParts.Add(awcPart);
                // Example: with 12 items per unit, a PM total of 8 is less than one unit, so all
                // of those PM parts (and their matching children) move to AM.
                PlanDays_ChangePartShiftsForDayAndShift(awcParts, day, FlexProd.SHIFT_PM, FlexProd.SHIFT_AM, mainProduct,
                    consignationSize);
                // and don't bother rounding anymore, as we have everything we need on one side
            }
            else
            {
                // round the other half to the full-packet
                decimal newAMQty = Math.Ceiling(shiftQuantities[0] / pitem.ItemsPerProductionUnit) * pitem.ItemsPerProductionUnit;
                // The AM total is rounded up to a whole unit, and the difference is taken from PM.
                // For example, with a unit of 12, AM 30 and PM 20: newAMQty is 36, rounding is 6,
                // and the shifts become AM 36 and PM 14.
                decimal rounding = newAMQty - shiftQuantities[0];
                // If PM cannot give the full rounding amount (with 0.1 of tolerance), both shifts
                // are left unchanged.
                if (shiftQuantities[1] - rounding < -0.1M)
                    // argh, nevermind, there isn't enought stuff in this half, keep it that way
                    return;

                // only add something if there is something and it is not above the half
                if (rounding != 0.0M && rounding < pitem.ItemsPerProductionUnit)
                {
                    // add the rounding to the AM part, and subtract it from PM part
                    PlanDays_AddRounding(pitem, day, rounding, SHIFT_AM, assemblyWorkCenter, mainProduct, consignationSize);
                    // A matching negative rounding part on PM keeps the day's total the same.
                    PlanDays_AddRounding(pitem, day, -rounding, SHIFT_PM, assemblyWorkCenter, mainProduct, consignationSize);
                }
            }
        }

        /// <summary>
        /// Changes the part shifts in a flat fashion.
        /// </summary>
        /// <param name="parts">The part list.</param>
        /// <param name="day">The day.</param>
        /// <param name="fromShift">From shift.</param>
        /// <param name="toShift">To shift.</param>
        private void PlanDays_ChangePartShiftsForDayAndShift(FPProducedItemPartsList parts, DateTime day, string fromShift, string toShift,
            string mainProduct, decimal consignationSize)
        {
            // Moves matching parts from one shift to another, then repeats this for their
            // children. A child that fails the same filters is left where it is, and so is
            // everything below it.
            foreach (FPProducedPart part in parts)
            {
                if (part.PlanDay == day && part.Shift == fromShift && (
                    BxCoreUtility.IsEmpty(mainProduct) || part.MainProductItemCode == mainProduct) &&
                    part.ConsignationSize == consignationSize)
                {
                    part.Shift = toShift;
                    // The filters are the same at each level, so only descendants on the same day,
                    // shift, main product and consignation size move.
                    PlanDays_ChangePartShiftsForDayAndShift(part.Children, day, fromShift, toShift, mainProduct, consignationSize);
                }
            }
        }

        /// <summary>
        /// Gets the single part for a given day and shift.
        /// </summary>
        /// <param name="pitem">The produced item object.</param>
        /// <param name="day">The day of the part to be considered.</param>
        /// <param name="shift">The shift of the part to be considered.</param>
        /// <param name="assemblyWorkCenter">The assembly work center of the part to be considered.</param>
        /// <param name="mainProduct"></param>
        /// <returns>a FPProducedPart</returns>
        private FPProducedPart PlanDays_GetSinglePartForShift(FPProducedItem pitem, DateTime day, string shift,
            string assemblyWorkCenter, string mainProduct, decimal consignationSize)
        {
            // Returns the first regular part with a positive quantity that matches the filters. An
            // empty shift, work center or main product matches any value.
            FPProducedItemPartsList entries = new FPProducedItemPartsList();
            foreach (FPProducedPart part in pitem.Parts)
            {
                if (part.PlanDay == day && (BxCoreUtility.IsEmpty(assemblyWorkCenter) || part.AssemblyWorkCenter == assemblyWorkCenter))
                {
                    // Rounding parts and parts with zero or negative quantity are excluded, so a
                    // rounding part never serves as the template for another.
                    if ((BxCoreUtility.IsEmpty(shift) || part.Shift == shift) &&
                        (BxCoreUtility.IsEmpty(mainProduct) || part.MainProductItemCode == mainProduct) &&
                        part.ConsignationSize == consignationSize &&
                        !part.IsRoundingItem && part.Quantity > 0.0M)
                    {
                        entries.Add(part);
                    }
                }
            }

            // When nothing matches, null is returned and the caller keeps its defaults.
            if (entries.Count < 1)
                return null;
            return entries[0];
        }

        /// <summary>
        /// Adds the rounding part.
        /// </summary>
        /// <param name="pitem">The produced item object.</param>
        /// <param name="day">The day of the rounding part.</param>
        /// <param name="roundingQty">The rounding quantity.</param>
        /// <param name="shift">The shift of the reounding part. </param>
        /// <param name="assemblyWorkCenter">The assembly work center of the rounding part.</param>
        private void PlanDays_AddRounding(FPProducedItem pitem, DateTime day, decimal roundingQty, string shift,
            string assemblyWorkCenter, string mainProduct, decimal consignationSize)
        {
            // The new part defaults to the given day and item, with no parent and no shift. The
            // attributes are copied from a matching regular part when one is found.
            FPProducedPart part = new FPProducedPart();

            // default values - will be overwritten
            part.Parent = null;
            part.ItemCode = pitem.ItemCode;
            part.Quantity = roundingQty;
            part.PlanDay = day;
            part.AllocatedDay = day;
            part.IsRoundingItem = true;

            // get the parent for day, shift and awc
            FPProducedPart parent = null;
            // When a shift is given, only that shift is searched. Otherwise PM is tried first,
            // then AM.
            if (!BxCoreUtility.IsEmpty(shift))
            {
                parent = PlanDays_GetSinglePartForShift(pitem, day, shift, assemblyWorkCenter, mainProduct, consignationSize);
            }
            else
            {
                // When called with no shift, the rounding part goes to the PM part if one exists,
                // which matches how shift rounding takes quantity away from PM.
                parent = PlanDays_GetSinglePartForShift(pitem, day, FlexProd.SHIFT_PM, assemblyWorkCenter, mainProduct, consignationSize);
                if (parent == null)
                    parent = PlanDays_GetSinglePartForShift(pitem, day, FlexProd.SHIFT_AM, assemblyWorkCenter, mainProduct, consignationSize);
            }

            // adjust with the parent
            if (parent != null)
            {
                // The rounding part takes the found part's parent, so it becomes a sibling of that
                // part rather than a child. This gives it the same merge key later.
                part.Parent = parent.Parent;
                part.PlanDay = parent.PlanDay;
                part.Shift = parent.Shift;
                part.AssemblyWorkCenter = parent.AssemblyWorkCenter;
                part.MainProductItemCode = parent.MainProductItemCode;
                part.MainProductShift = parent.MainProductShift;
                part.ConsignationSize = parent.ConsignationSize;
            }

            // add the part
            pitem.Parts.Add(part);
            // and ensure children are set up for this part
            AddChildParts(part);
        }

        /// <summary>
        /// Calculate both the total requirements and part production for all production parts
        /// </summary>
        private void PlanDays_CalculateRequirementsAndProduction()
        {
            // Parts are sorted first, so the order of pitem.Parts (and so the part chosen as a
            // template for rounding) follows that sort.
            SortProductData();
            foreach (FPProducedItem pitem in myProdData.Values)
            {
                // [random] key --> total requirements quantity
                BxSortedDictionary<IterItemReqsKey, decimal> iterations = new BxSortedDictionary<IterItemReqsKey, decimal>();

                // calculate the requirements from the existing parts
                decimal qty;
                // Requirements are totalled per key: day, consignation size, and (only for "TE" or
                // main-product-group items) assembly work center and main product.
                foreach (FPProducedPart part in pitem.Parts)
                {
                    // For other items, the work center and main product are null in the key, so
                    // all of a day's parts with one consignation size are totalled together.
                    IterItemReqsKey iterKey = new IterItemReqsKey(
                        part.PlanDay,
                        BxCoreUtility.StringCompareCaseInsensitive(pitem.ItemSubGroup, "TE") == 0 || pitem.ItemGroup == FPItemGroups.TheMainProductItemGroup ? part.AssemblyWorkCenter : null,
                        BxCoreUtility.StringCompareCaseInsensitive(pitem.ItemSubGroup, "TE") == 0 || pitem.ItemGroup == FPItemGroups.TheMainProductItemGroup ? part.MainProductItemCode : null,
                        part.ConsignationSize);

                    // When the key is not in the dictionary yet, TryGetValue sets qty to 0, so the
                    // first part starts a new total.
                    iterations.TryGetValue(iterKey, out qty);
                    qty += part.Quantity;
                    iterations[iterKey] = qty;
                }

                // calculate the needed part productions
                if (pitem.ProductionMultiple > 0)
                {
                    // The loop runs over a copy of the totals, so each qty is the total from
                    // before any shift rounding was added.
                    BxSortedDictionary<IterItemReqsKey, decimal> iterationsNoDelta = new BxSortedDictionary<IterItemReqsKey, decimal>(iterations);
                    foreach (KeyValuePair<IterItemReqsKey, decimal> iter in iterationsNoDelta)
                    {
                        qty = iter.Value;
                        // Totals that are zero to 7 decimals are skipped, so rounding noise does
                        // not create parts.
                        if (BxCoreUtility.Round(qty, 7) != 0.00M)
                        {
                            // handle rounding
                            PlanDays_CalculateShiftQuantitiesAndRound(pitem, iter.Key.Date,
                                iter.Key.AssemblyWorkCenter, iter.Key.MainProduct, iter.Key.ConsignationSize);

                            // create new part for the rest of next multiple quantity
                            decimal newQty, qtyDiff;

                            // when one full packet is fewer than the one required use the floor else use the ceiling to determine newQty
                            if (pitem.ItemsPerProductionUnit > 0)
                            {
                                // Example, assuming Round gives the nearest whole number: qty 28
                                // with 12 per unit becomes 24, so qtyDiff is -4.
                                newQty = BxCoreUtility.Round(qty / pitem.ItemsPerProductionUnit) * pitem.ItemsPerProductionUnit;
                                qtyDiff = newQty - qty;
                            }
                            else
                            {
                                // Without a production unit, the whole total counts as the
                                // difference to be handled by the production multiple.
                                newQty = qty;
                                qtyDiff = newQty;
                            }

                            // Continuing the example with a multiple of 3: -4/3 rounds to -1, so
                            // newQty is -3 and the remaining qtyDiff is -1.
                            newQty = BxCoreUtility.Round(qtyDiff / pitem.ProductionMultiple) * pitem.ProductionMultiple;
                            // qtyDiff holds the full difference left out
                            qtyDiff -= newQty;

                            // create a rounding part if there is something left over
                            if (BxCoreUtility.Round(qtyDiff, 7) != 0.00M)
                            {
                                // The remaining amount (in the example, -1) becomes a rounding
                                // part. With no shift given, it is placed on the PM part first.
                                PlanDays_AddRounding(pitem, iter.Key.Date, qtyDiff, null, iter.Key.AssemblyWorkCenter, iter.Key.MainProduct, iter.Key.ConsignationSize);
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #endregion
    }
}
