/*
 * Loads production orders and builds a delay prognosis report for released production orders. The
 * two query methods each open a read-only ADO.NET transaction on a data-access module obtained
 * from the session, read production orders sorted by document number and copy item names into
 * ItemNameTrans. They commit on success, and on failure they roll back and throw a wrapped
 * exception. CalculateDelayPrognosis walks orders, lines and operations, asks
 * CalculateDelay_ComputeDelaysForOperation for per-operation figures and passes those figures to
 * the check methods. Each check method may add rows to a shared report table through
 * CalculateDelay_NewPrognosisRow and a shared ref counter. Material names are resolved in one bulk
 * item query at the end.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using BxDALInterfaces;
using BxLibCore;
using BxPPSDALModules;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using BxPPS_DAL;

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {
        /// <summary>
        /// Queries all production orders sorted by document number, including their item names.
        /// </summary>
        public virtual BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrdersObjectList ProdOrdersQueryAll(
            BxDBConnectionParams session
        )
        {
            //Connect to the database using a ADONET-transaction
            BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule();
            // The nested usings dispose the transaction before the DAL module that created it, so
            // the transaction never outlives its connection owner.
            using (dal)
            using (BxIADONETTransaction t = StartADONETReadOnlyTransaction(dal, session))
            {
                //Catch SAP errors which might occur in the following SQL queries
                try
                {
                    //Sort the SAP data according to the DocumentNumberSBO value.
                    string orderByString = BxPPSDataSet.Me.ProductionOrders.DocumentNumberSBOColumn.ColumnName;

                    // A null filter means no WHERE restriction, so every production order row is
                    // read in one round trip.
                    BxPPSDataSet.ProductionOrdersDataTable prodOrdersQueryResult = t.QueryDataTable<BxPPSDataSet.ProductionOrdersDataTable>(
                        null   //Query ALL SAP-data
                        , orderByString //OrderByClause
                    );

                    //Create a DataObjectSet of the above QueryResult
                    BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrdersObjectList prodOrders = new BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrdersObjectList();
                    // The rows are copied into the object list before the table is cleared and
                    // disposed on the next line, so this order of the two calls must stay.
                    prodOrders.LoadFromDataTableWithAllProperties(prodOrdersQueryResult);
                    // After this call only prodOrders holds the data, and prodOrdersQueryResult
                    // must not be used again.
                    BxPPSDataSet.ClearDisposeNullDataTable(prodOrdersQueryResult);

                    //Distinct article numbers:
                    //Do not overburden the SAP database with hundreds of similar article-number
                    //requests.
                    //Therefore query only the "distinct", i.e. for each article no.
                    //only one item!
                    List<string> distinctArticleNumbers = new List<string>();
                    // Collects each item code once; List.Contains keeps the first-seen order, e.g.
                    // codes A, B, A, C give the list A, B, C.
                    foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrdersObjectRow po in prodOrders)
                    {
                        string articleNumber = po.ItemNoSBO;
                        if (!distinctArticleNumbers.Contains(articleNumber))
                            distinctArticleNumbers.Add(articleNumber);
                    }
                    
                    //Load all DISTINCT SAP Item data
                    BxPPSDataSet.ItemsDataTable itemsQueryResult = ItemsQueryByItemCodes(
                        session, distinctArticleNumbers
                    );

                    // Create a Dictionary in order to be able to assign itemNoSBO to itemNameSBO
                    BxDictionary<string, string> dictArticleNumberItemName = new BxDictionary<string, string>(BxCoreUtility.DictionaryEqualityComparer);
                    // Builds a code-to-name map from the bulk item result, so each production
                    // order looks up its name in memory instead of querying again.
                    foreach (BxPPSDataSets.BxPPSDataSet.ItemsRow itemRow in itemsQueryResult)
                    {
                        // If the item result holds the same code twice, only the first name is
                        // kept and the second Add is skipped, which avoids a duplicate-key
                        // exception.
                        if (!dictArticleNumberItemName.ContainsKey(itemRow.ItemCodeSBO))
                           dictArticleNumberItemName.Add(itemRow.ItemCodeSBO, itemRow.ItemNameSBO);
                    }

                    //Copy the Item-Name values into the "ItemNameTrans" column of the
                    //Production Orders DataObjectSet.
                    //These values can then also be used in the screens and for the translations ...
                    foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrdersObjectRow po in prodOrders)
                    {
                        // Every production order gets its name from the map, which was filled from
                        // the distinct codes of these same orders.
                        po.ItemNameTrans = dictArticleNumberItemName[po.ItemNoSBO];
                    }

                    //commit the ADONET-transaction
                    t.Commit();
                    
                    // The object list is returned after commit; its rows no longer depend on the
                    // disposed DataTable.
                    return prodOrders;
                }
                catch (Exception ex)
                {
                    //rollback the ADONET-transaction
                    t.Rollback();
                    //Re-throw the catched exception
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Returns only production orders whose BxID is null, sorted by document number, with the
        /// item name filled per row. Unlike ProdOrdersQueryAll, it returns the raw DataTable and
        /// looks each item up one at a time.
        /// </summary>
        public virtual BxPPSDataSet.ProductionOrdersDataTable ProdOrdersNonBX(
            BxDBConnectionParams session
        )
        {
            //QUERY ALL Production Orders which are not native BX PP-orders

            //Connect to the database using a ADONET-transaction
            BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule();
            // Same disposal order as in ProdOrdersQueryAll: the transaction is disposed first,
            // then the DAL module.
            using (dal)
            using (BxIADONETTransaction t = StartADONETReadOnlyTransaction(dal, session))
            {
                //Catch SAP errors which might occur in the following SQL queries
                try
                {
                    //Sort the SAP data according to the DocumentNumberSBO value.
                    string orderByString = BxPPSDataSet.Me.ProductionOrders.DocumentNumberSBOColumn.ColumnName;

                    // ClauseIsNull on BxIDColumn limits the result to orders that carry no BxID
                    // value.
                    BxPPSDataSet.ProductionOrdersDataTable prodOrdersQueryResult = t.QueryDataTable<BxPPSDataSet.ProductionOrdersDataTable>(
                        BxCoreUtility.ClauseIsNull(BxPPSDataSet.Me.ProductionOrders.BxIDColumn)
                        , orderByString //OrderByClause
                    );

                    //Copy the Item-Name values into the "ItemNameTrans" column of the
                    //Production Orders DataTable
                    //These values can then also be used in the screens and for the translations ...
                    foreach (BxPPSDataSet.ProductionOrdersRow po in prodOrdersQueryResult)
                    {
                        // One ItemsGetByItemCode call per order row, so this loop makes N lookups
                        // for N orders, repeated codes included.
                        BxPPSDataSet.ItemsRow item = ItemsGetByItemCode(session, po.ItemNoSBO);
                        po.ItemNameTrans = item.ItemNameSBO;
                    }

                    //commit the ADONET-transaction
                    t.Commit();

                    // The DataTable itself is returned, so it stays owned by the caller.
                    return prodOrdersQueryResult;
                }
                catch (Exception ex)
                {
                    //rollback the ADONET-transaction
                    t.Rollback();
                    //Re-throw the catched exception
                    throw new Exception(ex.Message, ex);
                }
            }

        }

        /// <summary>
        /// Builds the report in memory: each qualifying labor operation of each released order may
        /// add zero or more rows, one per detected delay type. nowDateTime is the single reference
        /// time for every comparison, so a run is consistent with itself and can be repeated with a
        /// fixed time. timeUoM and bxImagesDir are only passed through to the row factory.
        /// </summary>
        public BxPPSDataSet.OperationDelayPrognosisReportDataTable CalculateDelayPrognosis(
            BxDBConnectionParams session, string timeUoM, string bxImagesDir, DateTime nowDateTime)
        {
            // Create a comprehensive Report containing all delays and specification relevant information.
            // Query all relevant Production Orders, Lines, Operations, and so on, and perform the necessary calculations,
            // then store results in a newly designed DataTable and return it.

            //-------------------------------------------- filter prod orders
            QueryParamClasses.ProdOrderParams pp = new TorveRex.QueryParamClasses.ProdOrderParams();
            // Only released production orders enter the report; the other filter fields keep the
            // defaults of ProdOrderParams.
            pp.IsReleased = true;
            // Returns order headers only; the lines are queried again per order below.
            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrdersObjectList prodOrders =
                ProdOrdersQueryFilterWithLines(session, pp);

            //create dataTable
            BxPPSDataSets.BxPPSDataSet.OperationDelayPrognosisReportDataTable delayTable =
                    BxPPSDataSets.BxPPSDataSet.Me.NewOperationDelayPrognosisReportDataTable();

            // Shared running value handed by reference to every CalculateDelay_NewPrognosisRow
            // call in this run, so the value one call leaves behind is what the next row sees.
            int code = 0;

            // for each prod order
            foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrdersObjectRow po in prodOrders)
            {
                //---------------------------------------- query prod order lines
                BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrders_LinesObjectList lines =
                    ProdOrderLinesQueryByDocEntry(session, po.AbsoluteEntrySBO);

                // The make-to-order purchase order lines for this production order are fetched
                // once per order and reused for all of its operations.
                BxPPSDataSets.BxPPSDataSet.PurchaseOrders_LinesDataTable puoLinesMTO =
                    PurchaseOrderLinesQueryMTODependingOnProductionOrder(session, po.AbsoluteEntrySBO);

                //-------------------------------------------- query purchase orders
                List<int> distinctDocEntries = new List<int>();
                // Deduplicates the purchase order DocEntries so the headers are loaded in one
                // query, e.g. lines with entries 7, 7, 9 give one query for 7 and 9.
                foreach (BxPPSDataSets.BxPPSDataSet.PurchaseOrders_LinesRow linesRow in puoLinesMTO)
                {
                    int docEntry = linesRow.DocEntrySBO;
                    if (!distinctDocEntries.Contains(docEntry))
                        distinctDocEntries.Add(docEntry);
                }
                // The MTO check later looks headers up by DocEntry in this table.
                BxPPSDataSets.BxPPSDataSet.PurchaseOrdersDataTable puOrders =
                    PurchaseOrdersQueryByDocEntries(session, distinctDocEntries);

                // for each prod order line (by operation)
                foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrders_LinesObjectRow line in lines)
                {
                    //check planned line                    
                    if (line.RowType != BxPPSDataSets.BxPPSDataSet.VVBOMRowTypeEnum.ITEM)
                        continue;
                    // Only ITEM rows with milestone type LABOR are treated as operations; every
                    // other line is skipped before any operation query.
                    if (line.MilestoneType != BxPPSDataSets.BxPPSDataSet.VVMilestoneTypeEnum.LABOR)
                        continue;
                    
                    // The line's BxID is used as the operation code to fetch the matching
                    // operation.
                    BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrderOperationObjectRow op = ProdOrderOperationGetByCode(
                        session,
                        line.BxID
                    );

                    // An operation without a begin date cannot be scheduled against now, so it is
                    // skipped, along with fully completed operations below.
                    if (BxCoreUtility.IsNullDate(op.BeginDate))
                        continue;
                    // skip operations which are already completed
                    if (op.CompletedQuantity >= op.PlannedQuantity)
                        continue;

                    //store operation dates in joined form
                    DateTime operationBeginDate = BxCoreUtility.JoinDateTimeComposite(op.BeginDate, op.BeginTime);
                    // Begin and due moments combine the separate date and time fields into single
                    // DateTime values for comparison with nowDateTime.
                    DateTime operationDueDate = BxCoreUtility.JoinDateTimeComposite(op.EndDate, op.EndTime);
                    
                    //-------------------------------------------- query PDC bookings for operation
                    BxPPSDataSets.BxPPSDataSet.PDCBookingDataTable bookings =
                        PDCBookingsQueryByProdOrderOperationCode(session, op.Code, false);

                    //-------------------------------------------- query purchase order extensions for operation
                    BxPPSDataSets.BxPPSDataSet.PurchaseOrderLineExtensionDataTable puoLineExtTable =
                        PurchaseOrderLineExtensionsQueryByOperationBxId(session, op.Code);

                    //--------------------------------------------
                    
                    //compute amounts and delays in bulk
                    DelayPrognosisDataCollector delayData =
                        CalculateDelay_ComputeDelaysForOperation(session, nowDateTime, line, op, bookings, puoLineExtTable);
                    
                    //check for operation delay
                    bool operationDueDatePassed = false;
                    // An overdue operation is reported when the in-house part is not fully booked
                    // or the outsourced part (planned minus in-house) is not fully received.
                    // Example: planned 100, in-house 60, 60 booked and 30 received gives 30 < 40,
                    // so a row is added.
                    if (operationDueDate < nowDateTime)
                    {
                        // TotalReceivedQuantity is only summed when planned exceeds in-house;
                        // otherwise it stays at the collector's starting value and is compared
                        // with a zero or negative outsourced quantity.
                        if (delayData.CompletedPDCQuantityUpToNow < op.InHouseQuantity
                            || delayData.TotalReceivedQuantity < op.PlannedQuantity - op.InHouseQuantity)
                        {
                            BxPPSDataSets.BxPPSDataSet.OperationDelayPrognosisReportRow newRow =
                                CalculateDelay_NewPrognosisRow(timeUoM, delayTable, ref code,
                                    po, line, op, BxPPSDataSets.BxPPSDataSet.VVDelayTypeEnum.OperationDue,
                                    bxImagesDir, delayData
                                );
                            // The row factory only builds the row; it is added to the report table
                            // here.
                            delayTable.AddOperationDelayPrognosisReportRow(newRow);
                            // This flag suppresses the not-ordered outsourcing rows and all
                            // in-house checks for this operation, so an overdue operation is not
                            // reported again under those types.
                            operationDueDatePassed = true;                            
                        }
                    }

                    //check outsourcing delay
                    if (op.PlannedQuantity > op.InHouseQuantity)
                    {
                        // Runs only when part of the planned quantity is outsourced, i.e. planned
                        // exceeds in-house.
                        CalculateDelay_CheckOutsourcingDelay(session, nowDateTime, timeUoM, bxImagesDir,
                            delayTable, ref code, po, line, op, operationBeginDate, operationDueDate, 
                            puoLineExtTable, delayData, operationDueDatePassed
                        );
                    }
                         
                    //check in-house production delay
                    if (op.InHouseQuantity > 0)
                    {
                        // Runs only when some quantity is produced in-house.
                        CalculateDelay_CheckInHouseDelay(session, nowDateTime, timeUoM, bxImagesDir,
                            delayTable, ref code, po, line, op, operationBeginDate, operationDueDate, 
                            bookings, delayData, operationDueDatePassed
                        );
                    }

                    //check MTO purchase delay
                    CalculateDelay_CheckMTOPurchaseDelay(session, nowDateTime, timeUoM, bxImagesDir,
                        delayTable, ref code, po, line, op, operationBeginDate, operationDueDate, 
                        puoLinesMTO, puOrders, lines, delayData, operationDueDatePassed
                    );
                }
            }

            // set items trans
            List<string> distinctArticleNumbers = new List<string>();
            // Second phase: gathers the distinct, non-empty material codes written on report rows,
            // such as those set by CalculateDelay_SetMTOPurchaseFields, for a single bulk item
            // query.
            foreach (BxPPSDataSets.BxPPSDataSet.OperationDelayPrognosisReportRow resRow in delayTable)
            {
                // Empty codes never enter the list, so rows without a material code are skipped by
                // the Contains check in the next loop.
                if (!BxCoreUtility.IsEmpty(resRow.PurchaseOrderMaterialCodeTrans) &&
                    !distinctArticleNumbers.Contains(resRow.PurchaseOrderMaterialCodeTrans))
                {
                    distinctArticleNumbers.Add(resRow.PurchaseOrderMaterialCodeTrans);
                }
            }
            // One item query for all material codes in the report, instead of one per row.
            BxPPSDataSets.BxPPSDataSet.ItemsDataTable items = ItemsQueryByItemCodes(
                session, distinctArticleNumbers
            );

            // Fills material names in place on rows that are already in delayTable.
            foreach (BxPPSDataSets.BxPPSDataSet.OperationDelayPrognosisReportRow resRow in delayTable)
            {
                //check for valid material code
                if (distinctArticleNumbers.Contains(resRow.PurchaseOrderMaterialCodeTrans))
                {
                    // A code may have no item row, in which case FindByItemCode gives null and the
                    // name stays unset.
                    BxPPSDataSets.BxPPSDataSet.ItemsRow item = items.FindByItemCode(resRow.PurchaseOrderMaterialCodeTrans);
                    if (item != null)
                        resRow.PurchaseOrderMaterialNameTrans = item.ItemNameSBO;
                }
            }

            // Rows appear in processing order: by production order, then line, then check type
            // (due, outsourcing, in-house, MTO).
            return delayTable;
        }

        /// <summary>
        /// Collects the quantities and time figures that the check methods share for one operation.
        /// The PDC figures are filled only when the in-house quantity is positive and at least one
        /// booking exists; ordered and received totals only when planned exceeds in-house.
        /// Otherwise those fields keep the values set by the DelayPrognosisDataCollector
        /// constructor.
        /// </summary>
        private DelayPrognosisDataCollector CalculateDelay_ComputeDelaysForOperation(
            BxDBConnectionParams session,
            DateTime nowDateTime,
            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrders_LinesObjectRow line,
            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrderOperationObjectRow op,
            BxPPSDataSets.BxPPSDataSet.PDCBookingDataTable bookings,
            BxPPSDataSets.BxPPSDataSet.PurchaseOrderLineExtensionDataTable puoLineExtTable)
        {
            // The collector starts from nowDateTime, and its quantities are added up below.
            DelayPrognosisDataCollector delayData = new DelayPrognosisDataCollector(nowDateTime);
            
            // if inhouse quantity is positive
            if (op.InHouseQuantity > 0.0m)
            {
                // One pass sums the completed quantities and finds the booking with the latest
                // posting date and time; on equal timestamps the earlier row is kept, because only
                // a strictly later one replaces it.
                foreach (BxPPSDataSets.BxPPSDataSet.PDCBookingRow row in bookings)
                {
                    delayData.CompletedPDCQuantityUpToNow += row.CompletedQuantity;
                    if (delayData.LastPDCBooking == null)
                        delayData.LastPDCBooking = row;
                    else if (BxCoreUtility.JoinDateTimeComposite(row.PostingDate, row.PostingTime) >
                        BxCoreUtility.JoinDateTimeComposite(delayData.LastPDCBooking.PostingDate, delayData.LastPDCBooking.PostingTime))
                        delayData.LastPDCBooking = row;
                }
                // if we have a real PDC bookings
                if (delayData.LastPDCBooking != null)
                {
                    // Planned operation time is the sum of all released or unlimited resource
                    // allocation spans for this operation.
                    TimeSpan operationTotalDuration = new TimeSpan();
                    
                    // Queried only when a real booking exists, since without one none of these
                    // figures is computed.
                    BxPPSDataSets.BxPPSDataSet.ResourceAllocationDataTable resources =
                        ResourceAllocationsReleasedAndUnlimitedQueryByOperationID(session, op.Code);
                    
                    foreach (BxPPSDataSets.BxPPSDataSet.ResourceAllocationRow ra_row in resources)
                    {
                        // Seconds are dropped: each span is built from date plus hour and minute
                        // only, e.g. 08:00:45 counts as 08:00.
                        DateTime fromDateTime = new DateTime(ra_row.DateFrom.Year, ra_row.DateFrom.Month,
                                                             ra_row.DateFrom.Day, ra_row.TimeFrom.Hour,
                                                             ra_row.TimeFrom.Minute, 0);
                        
                        DateTime toDateTime = new DateTime(ra_row.DateTo.Year, ra_row.DateTo.Month,
                                                           ra_row.DateTo.Day, ra_row.TimeTo.Hour,
                                                           ra_row.TimeTo.Minute, 0);
                        
                        // Spans are added even if they overlap, so two parallel 1-hour allocations
                        // count as 2 hours.
                        operationTotalDuration = operationTotalDuration + (toDateTime - fromDateTime);
                    }
                    
                    //calc planned duration in seconds
                    decimal plannedOpDuration = Convert.ToDecimal(operationTotalDuration.TotalSeconds);
                    
                    //count real PDC durations
                    decimal accuDuration = 0.0m;
                    
                    // iterate pdc bookings
                    foreach (BxPPSDataSets.BxPPSDataSet.PDCBookingRow row in bookings)
                    {
                        // Actual time is the sum of MachineDuration over all bookings of the
                        // operation, treated as seconds like the other figures here.
                        accuDuration = accuDuration + row.MachineDuration;
                    }
                    
                    //planned performance: [in seconds]
                    decimal plannedPDCPerformance = plannedOpDuration / op.InHouseQuantity;

                    // real performance: [in seconds] = duration / completed quantity
                    if (delayData.CompletedPDCQuantityUpToNow > 0)
                        delayData.RealPDCPerformance = accuDuration / delayData.CompletedPDCQuantityUpToNow;
                    else
                        delayData.RealPDCPerformance = 0.0m;

                    //delta to inhouse quant: [in inhouse-quant-unit]
                    decimal inHouseQuantDelta = op.InHouseQuantity - delayData.CompletedPDCQuantityUpToNow;

                    //planned delta op duration: [in seconds]
                    decimal plannedDeltaOpDuration = (plannedOpDuration - accuDuration);
                    
                    //planned PDC time delta: [in seconds]
                    decimal plannedPDCTimeDelta = plannedPDCPerformance * inHouseQuantDelta;
                                        
                    //real PDC time delta: [in seconds]
                    decimal realPDCTimeDelta = delayData.RealPDCPerformance * inHouseQuantDelta;

                    // Worked example: allocations of 36000 s and in-house quantity 100 give a
                    // planned performance of 360 s per unit. 40 units booked with 18000 s give a
                    // real performance of 450 s. The remaining 60 units need 21600 s planned or
                    // 27000 s real, while 36000 - 18000 = 18000 s of planned time is left. So the
                    // planned delay is 3600 s and the real delay is 9000 s.
                    delayData.PlannedPDCDelayFromLastPDC = plannedPDCTimeDelta - plannedDeltaOpDuration;
                    delayData.RealPDCDelayFromLastPDC = realPDCTimeDelta - plannedDeltaOpDuration;
                    // The from-now figures are the full remaining times (21600 s and 27000 s in
                    // the example), without subtracting the planned time that is left.
                    delayData.PlannedPDCDelayFromNow = plannedPDCTimeDelta;
                    delayData.RealPDCDelayFromNow = realPDCTimeDelta;

                    // negative delays are set to zero, only positive values are of interest
                    if (delayData.PlannedPDCDelayFromLastPDC < 0)
                        delayData.PlannedPDCDelayFromLastPDC = 0;
                    // All four delays are clamped at zero, so being ahead of plan never shows up
                    // as a negative value.
                    if (delayData.PlannedPDCDelayFromNow < 0)
                        delayData.PlannedPDCDelayFromNow = 0;
                    if (delayData.RealPDCDelayFromLastPDC < 0)
                        delayData.RealPDCDelayFromLastPDC = 0;
                    if (delayData.RealPDCDelayFromNow < 0)
                        delayData.RealPDCDelayFromNow = 0;

                    //expected start of the operation is the time of the last pdc
                    DateTime expectStart = BxCoreUtility.JoinDateTimeComposite(
                        delayData.LastPDCBooking.PostingDate, delayData.LastPDCBooking.PostingTime);

                    //compute completion times
                    delayData.ExpectedEndDateTimeFromLastPDCWithPlannedPerformance =
                        expectStart.AddSeconds(
                        BxCoreUtility.DecimalToDouble(plannedPDCTimeDelta));
                    // Expected end times are built from two anchors, the last PDC posting and now,
                    // each combined with both performances. In the example, now plus 27000 s gives
                    // an end 7.5 hours later.
                    delayData.ExpectedEndDateTimeFromNowWithPlannedPerformance = nowDateTime.AddSeconds(
                        BxCoreUtility.DecimalToDouble(plannedPDCTimeDelta));
                    // The unclamped time deltas are used here, so a larger remaining quantity
                    // always moves the expected end further out.
                    delayData.ExpectedEndDateTimeFromLastPDCWithRealPerformance =
                        expectStart.AddSeconds(BxCoreUtility.DecimalToDouble(realPDCTimeDelta));
                    delayData.ExpectedEndDateTimeFromNowWithRealPerformance = nowDateTime.AddSeconds(
                        BxCoreUtility.DecimalToDouble(realPDCTimeDelta));
                }
            }

            // if quantities from purchase less than planned: account
            if (op.PlannedQuantity > op.InHouseQuantity)
            {
                // Sums ordered and received quantities over all purchase order line extensions for
                // this operation; these totals drive the not-ordered checks and the overdue check
                // in CalculateDelayPrognosis.
                foreach (BxPPSDataSets.BxPPSDataSet.PurchaseOrderLineExtensionRow puoLine in puoLineExtTable)
                {
                    delayData.TotalOrderedQuantity += puoLine.QuantityOnOrder;
                    delayData.TotalReceivedQuantity += puoLine.QuantityReceived;
                }
            }

            // The same collector instance is passed to every check method for this operation and
            // copied into each row through the row factory.
            return delayData;
        }

        /// <summary>
        /// Returns the number of rows added. The two checks on the whole order amount run only
        /// while the operation is not overdue. The per-purchase-line checks run regardless, and one
        /// line can add two rows when it is both past its own due date and due on or after the
        /// operation due date.
        /// </summary>
        private int CalculateDelay_CheckOutsourcingDelay(
            BxDBConnectionParams session,
            DateTime nowDateTime,
            string timeUoM,
            string bxImagesDir,
            BxPPSDataSets.BxPPSDataSet.OperationDelayPrognosisReportDataTable delayTable,
            ref int code,
            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrdersObjectRow po,
            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrders_LinesObjectRow line,
            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrderOperationObjectRow op,
            DateTime operationBeginDate,
            DateTime operationDueDate,
            BxPPSDataSets.BxPPSDataSet.PurchaseOrderLineExtensionDataTable puoLineExtTable,
            DelayPrognosisDataCollector delayData, bool operationDueDatePassed
            )
        {
            // Counts the rows added by this call.
            int delayCount = 0;
            
            // if quantities from purchase less than planned: find delays
            if (op.PlannedQuantity > op.InHouseQuantity)
            {
                // if operation due date not already passed
                if (!operationDueDatePassed)
                {
                    // The outsourced quantity is the planned quantity minus the in-house quantity,
                    // e.g. 100 - 60 = 40.
                    decimal operationOutsourceQuantity = op.PlannedQuantity - op.InHouseQuantity;
                    
                    // if op begin passed and nothing ordered
                    if (operationBeginDate < nowDateTime && (delayData.TotalOrderedQuantity == 0.0m))
                    {
                        // Nothing ordered at all after the begin time is reported as not ordered
                        // yet; the else-if then covers partial orders, so one operation never gets
                        // both rows.
                        BxPPSDataSets.BxPPSDataSet.OperationDelayPrognosisReportRow newRow =
                            CalculateDelay_NewPrognosisRow(timeUoM, delayTable, ref code, po, line, op,
                                BxPPSDataSets.BxPPSDataSet.VVDelayTypeEnum.OutsourcingOrderNotOrderedYet, bxImagesDir, delayData);
                        delayTable.AddOperationDelayPrognosisReportRow(newRow);
                        delayCount++;
                    }
                    // if op begin passed and not all ordered
                    else if (operationBeginDate < nowDateTime && (delayData.TotalOrderedQuantity < operationOutsourceQuantity))
                    {
                        // Example: outsourced 40 with 25 ordered gives a not completely ordered
                        // row.
                        BxPPSDataSets.BxPPSDataSet.OperationDelayPrognosisReportRow newRow =
                            CalculateDelay_NewPrognosisRow(timeUoM, delayTable, ref code, po, line, op,
                                BxPPSDataSets.BxPPSDataSet.VVDelayTypeEnum.OutsourcingOrderNotCompletelyOrderedYet, bxImagesDir, delayData);
                        delayTable.AddOperationDelayPrognosisReportRow(newRow);
                        delayCount++;
                    }
                }
                
                // look at each purchase order line extension for that operation
                foreach (BxPPSDataSets.BxPPSDataSet.PurchaseOrderLineExtensionRow puoLineExt in puoLineExtTable)
                {
                    // if purchase order due date passed and not fully received
                    if (puoLineExt.PurchaseOrderDueDateTrans.Date < nowDateTime.Date &&
                        puoLineExt.QuantityReceived < puoLineExt.QuantityOnOrder)
                    {
                        // The due-date comparisons use the date part only, so a line due today is
                        // not yet past due.
                        BxPPSDataSets.BxPPSDataSet.OperationDelayPrognosisReportRow newRow =
                            CalculateDelay_NewPrognosisRow(timeUoM, delayTable, ref code, po, line, op,
                                    BxPPSDataSets.BxPPSDataSet.VVDelayTypeEnum.OutsourcingOrderDueDatePassed, bxImagesDir, delayData
                                );
                        // The supplier and purchase order fields are filled before the row is
                        // added to the table.
                        CalculateDelay_SetOutsourcingFields(newRow, puoLineExt);
                        delayTable.AddOperationDelayPrognosisReportRow(newRow);
                        delayCount++;
                    }
                    // if purchase order due date later than prodorder due date and not fully received
                    if (puoLineExt.PurchaseOrderDueDateTrans.Date >= operationDueDate.Date &&
                        puoLineExt.QuantityReceived < puoLineExt.QuantityOnOrder)
                    {
                        // This is not an else branch: a line past its own due date whose due date
                        // is also on or after the operation due date adds a second row.
                        BxPPSDataSets.BxPPSDataSet.OperationDelayPrognosisReportRow newRow =
                            CalculateDelay_NewPrognosisRow(timeUoM, delayTable, ref code, po, line, op,
                                    BxPPSDataSets.BxPPSDataSet.VVDelayTypeEnum.OutsourcingOrderDueDateLaterThanDocument, bxImagesDir,
                                    delayData
                                );
                        CalculateDelay_SetOutsourcingFields(newRow, puoLineExt);
                        delayTable.AddOperationDelayPrognosisReportRow(newRow);
                        delayCount++;
                    }
                }
            }
            return delayCount;
        }

        /// <summary>
        /// Checks the in-house part in a fixed order and returns after the first row it adds, so it
        /// adds at most one row per operation. The order is no bookings since begin, then a
        /// positive real delay, then a stalled booking rhythm. Nothing is checked when the
        /// operation is already reported as overdue.
        /// </summary>
        private int CalculateDelay_CheckInHouseDelay(
            BxDBConnectionParams session,
            DateTime nowDateTime,
            string timeUoM,
            string bxImagesDir,
            BxPPSDataSets.BxPPSDataSet.OperationDelayPrognosisReportDataTable delayTable,
            ref int code,
            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrdersObjectRow po,
            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrders_LinesObjectRow line,
            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrderOperationObjectRow op,
            DateTime operationBeginDate,
            DateTime operationDueDate,
            BxPPSDataSets.BxPPSDataSet.PDCBookingDataTable bookings,
            DelayPrognosisDataCollector delayData, bool operationDueDatePassed
            )
        {
            // The value is 0 or 1, since every branch that adds a row returns right away.
            int delayCount = 0;

            // if op due date passed, skip the following
            if (operationDueDatePassed)
                return delayCount;
            // if the operation should have started but has no bookings yet
            if (operationBeginDate < nowDateTime)
            {
                // An operation that should have started and has no bookings at all gets the
                // no-bookings row.
                if (bookings == null || bookings.Count == 0)
                {
                    // The no-bookings row is built from the collector, which has no PDC figures
                    // filled because no booking exists.
                    BxPPSDataSets.BxPPSDataSet.OperationDelayPrognosisReportRow newRow =
                        CalculateDelay_NewPrognosisRow(timeUoM, delayTable, ref code, po, line, op,
                            BxPPSDataSets.BxPPSDataSet.VVDelayTypeEnum.InHouseProductionNoPDCBookingsYet, bxImagesDir, 
                            delayData
                        );
                    delayTable.AddOperationDelayPrognosisReportRow(newRow);
                    delayCount++;
                    return delayCount;
                }
            }
            
            // actual histogram
            if (delayData.CompletedPDCQuantityUpToNow > 0.0m)
            {
                // planned histogram
                if (delayData.RealPDCDelayFromLastPDC > 0)
                {
                    // A positive real delay from the last PDC means that, at the measured pace,
                    // the remaining work overruns the planned time that is left.
                    BxPPSDataSets.BxPPSDataSet.OperationDelayPrognosisReportRow newRow =
                        CalculateDelay_NewPrognosisRow(timeUoM, delayTable, ref code, po, line, op,
                            BxPPSDataSets.BxPPSDataSet.VVDelayTypeEnum.InHouseProductionTimeDelta, bxImagesDir, delayData
                        );
                    delayTable.AddOperationDelayPrognosisReportRow(newRow);
                    delayCount++;
                    return delayCount;
                }
                else
                {
                    // check if last booking is too old!

                    BxPPSDataSets.BxPPSDataSet.PDCBookingRow lastBooking = null;
                    // collect production bookings
                    List<BxPPSDataSets.BxPPSDataSet.PDCBookingRow> rows = new List<BxPPSDataSets.BxPPSDataSet.PDCBookingRow>();
                    // Only ProdDone and ProdSR postings count for the rhythm check; lastBooking
                    // ends up as the last matching row in table order, which may differ from the
                    // latest-timestamp booking chosen in CalculateDelay_ComputeDelaysForOperation.
                    foreach (BxPPSDataSets.BxPPSDataSet.PDCBookingRow row in bookings)
                    {
                        // if row is a ProdDone-Posting and no defect reports
                        if (row.PostingCode == BxPPSDataSets.BxPPSDataSet.VVPDCPostingCodeEnum.ProdDone ||
                            row.PostingCode == BxPPSDataSets.BxPPSDataSet.VVPDCPostingCodeEnum.ProdSR)
                        {
                            rows.Add(row);
                            // Overwritten on every match, so the last matching row in table order
                            // is the one kept.
                            lastBooking = row;
                        }
                    }
                    // Both conditions hold together here, since lastBooking is set only when a row
                    // is added; without matching postings the check adds nothing.
                    if (lastBooking != null && rows.Count > 0)
                    {
                        // Average quantity per posting. Example: 40 units over 4 postings gives 10
                        // units, and at 450 s per unit the next posting is due 4500 s (75 minutes)
                        // after the last one.
                        decimal qtyByPosting = delayData.CompletedPDCQuantityUpToNow / rows.Count;
                        decimal expectTimeByPosting = qtyByPosting * delayData.RealPDCPerformance;

                        // last booking
                        DateTime lastPosting = BxCoreUtility.JoinDateTimeComposite(lastBooking.PostingDate, lastBooking.PostingTime);
                        // last booking + expected time span --> if less than now, we got a problem!
                        DateTime nextExpired = lastPosting.AddSeconds(BxCoreUtility.DecimalToDouble(expectTimeByPosting));

                        // If that expected next posting moment is already before now, bookings are
                        // treated as having stalled.
                        if (nextExpired < nowDateTime)
                        {
                            BxPPSDataSets.BxPPSDataSet.OperationDelayPrognosisReportRow newRow =
                                       CalculateDelay_NewPrognosisRow(timeUoM, delayTable, ref code, po, line, op,
                                           BxPPSDataSets.BxPPSDataSet.VVDelayTypeEnum.InHouseProductionNoPDCBookingsForFewTime, bxImagesDir, 
                                           delayData
                                       );
                            delayTable.AddOperationDelayPrognosisReportRow(newRow);
                            delayCount++;
                            return delayCount;
                        }
                    }
                }
            }
            return delayCount;
        }

        /// <summary>
        /// Returns the number of rows added. Each MTO purchase line of the production order counts
        /// only when some line of the same order has the same item code, compared
        /// case-insensitively, and references this operation. Each linked purchase line adds at
        /// most one row, either past due or due after operation begin.
        /// </summary>
        private int CalculateDelay_CheckMTOPurchaseDelay(
            BxDBConnectionParams session,
            DateTime nowDateTime,
            string timeUoM,
            string bxImagesDir,
            BxPPSDataSets.BxPPSDataSet.OperationDelayPrognosisReportDataTable delayTable,
            ref int code,
            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrdersObjectRow po,
            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrders_LinesObjectRow line,
            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrderOperationObjectRow op,
            DateTime operationBeginDate,
            DateTime operationDueDate,
            BxPPSDataSets.BxPPSDataSet.PurchaseOrders_LinesDataTable puoLinesMTO,
            BxPPSDataSets.BxPPSDataSet.PurchaseOrdersDataTable puOrders,
            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrders_LinesObjectList lines,
            DelayPrognosisDataCollector delayData, 
            bool operationDueDatePassed
            )
        {
            // Counts the rows added by this call.
            int delayCount = 0;
            
            // for each purchase order line (specifically for this prodOrder operation)
            foreach (BxPPSDataSets.BxPPSDataSet.PurchaseOrders_LinesRow puoLineMTO in puoLinesMTO)
            {
                // Reset for every purchase line; it becomes true only on a match in item code and
                // operation reference.
                bool articleLinked = false;
                
                // linear search for the MTO article linked to this operation
                foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrders_LinesObjectRow prod_row in lines)
                {
                    // Item codes are compared ignoring case with the invariant culture, so "ab-1"
                    // matches "AB-1" whatever the current culture.
                    if (string.Compare(prod_row.ItemNoSBO, puoLineMTO.ItemCodeSBO, true, CultureInfo.InvariantCulture) == 0
                        && prod_row.OperationReference == op.Code)
                    {
                        articleLinked = true;
                        break;
                    }
                }
                // Unlinked purchase lines belong to other operations of the order and are skipped
                // here.
                if (articleLinked)
                {
                    // The header comes from the table preloaded in CalculateDelayPrognosis for
                    // this order's distinct DocEntries.
                    BxPPSDataSets.BxPPSDataSet.PurchaseOrdersRow puoRow = puOrders.FindByDocEntry(puoLineMTO.DocEntrySBO);
                    // Delivery date and time are combined, so a line due at 14:00 today is past
                    // due from 14:00 on.
                    DateTime deliveryDate = BxCoreUtility.JoinDateTimeComposite(puoLineMTO.RowDeliveryDateSBO, puoLineMTO.DeliveryTime);
                    
                    //if delivery date passed since today
                    if (deliveryDate < nowDateTime && puoLineMTO.OpenQuantitySBO > 0.0m)
                    {
                        // Past due with open quantity takes precedence; the else-if reports a
                        // delivery after operation begin only when not yet past due.
                        BxPPSDataSets.BxPPSDataSet.OperationDelayPrognosisReportRow newRow =
                            CalculateDelay_NewPrognosisRow(timeUoM, delayTable, ref code, po, line, op,
                                    BxPPSDataSets.BxPPSDataSet.VVDelayTypeEnum.MTOOrderDueDatePassed, bxImagesDir, delayData
                                );
                        CalculateDelay_SetMTOPurchaseFields(newRow, puoLineMTO, puoRow);
                        delayTable.AddOperationDelayPrognosisReportRow(newRow);
                        delayCount++;
                    }
                    // MTO-purchase delivery date later than production order
                    else if (deliveryDate > operationBeginDate && puoLineMTO.OpenQuantitySBO > 0.0m)
                    {
                        // Here the delivery moment is compared with the operation begin, not its
                        // due date.
                        BxPPSDataSets.BxPPSDataSet.OperationDelayPrognosisReportRow newRow =
                                CalculateDelay_NewPrognosisRow(timeUoM, delayTable, ref code, po, line, op,
                                    BxPPSDataSets.BxPPSDataSet.VVDelayTypeEnum.MTOOrderDueDateLaterThanDocument, bxImagesDir, delayData
                                );
                        CalculateDelay_SetMTOPurchaseFields(newRow, puoLineMTO, puoRow);
                        delayTable.AddOperationDelayPrognosisReportRow(newRow);
                        delayCount++;
                    }
                }
            }
            return delayCount;
        }

        /// <summary>
        /// Copies supplier and purchase order fields from an outsourcing line extension into a
        /// report row; no due time is kept, so an empty BxTime is set, and the open quantity is
        /// ordered minus received.
        /// </summary>
        private void CalculateDelay_SetOutsourcingFields(BxPPSDataSets.BxPPSDataSet.OperationDelayPrognosisReportRow newRow,
            BxPPSDataSets.BxPPSDataSet.PurchaseOrderLineExtensionRow puoLineExt)
        {
            newRow.SupplierCodeTrans = puoLineExt.Supplier;
            newRow.SupplierNameTrans = puoLineExt.SupplierNameTrans;
            newRow.PurchaseOrderDocEntryTrans = puoLineExt.PurchaseOrderDocEntry;
            newRow.PurchaseOrderDocNumberTrans = puoLineExt.PurchaseOrderDocNum;
            newRow.PurchaseOrderDueDateTrans = puoLineExt.PurchaseOrderDueDateTrans;
            newRow.PurchaseOrderDueTimeTrans = new BxTime();
            // Example: 40 ordered and 25 received give an open quantity of 15.
            newRow.PurchaseOrderOpenQuantityTrans = puoLineExt.QuantityOnOrder - puoLineExt.QuantityReceived;
            newRow.PurchaseOrderOrderedQuantityTrans = puoLineExt.QuantityOnOrder;
        }

        /// <summary>
        /// Copies supplier, document, delivery and quantity fields from an MTO purchase line and
        /// its header into a report row, including the material code that CalculateDelayPrognosis
        /// later uses to fill the material name.
        /// </summary>
        private void CalculateDelay_SetMTOPurchaseFields(BxPPSDataSets.BxPPSDataSet.OperationDelayPrognosisReportRow newRow,
            BxPPSDataSets.BxPPSDataSet.PurchaseOrders_LinesRow puoLine, BxPPSDataSets.BxPPSDataSet.PurchaseOrdersRow puo)
        {
            // The supplier code and name come from the purchase order header, not from the line.
            newRow.SupplierCodeTrans = puo.CardCodeSBO;
            newRow.SupplierNameTrans = puo.CardNameSBO;
            newRow.PurchaseOrderDocEntryTrans = puo.DocEntrySBO;
            newRow.PurchaseOrderDocNumberTrans = puo.DocNumSBO;
            // Due date and time come from the line's row delivery date and delivery time.
            newRow.PurchaseOrderDueDateTrans = puoLine.RowDeliveryDateSBO;
            newRow.PurchaseOrderDueTimeTrans = puoLine.DeliveryTime;
            // The open quantity is taken from the line as stored, unlike the outsourcing setter,
            // which derives it.
            newRow.PurchaseOrderOpenQuantityTrans = puoLine.OpenQuantitySBO;
            newRow.PurchaseOrderOrderedQuantityTrans = puoLine.QuantitySBO;
            // Setting the material code here is what makes this row take part in the final
            // item-name lookup in CalculateDelayPrognosis.
            newRow.PurchaseOrderMaterialCodeTrans = puoLine.ItemCodeSBO;
        }
    }
}
