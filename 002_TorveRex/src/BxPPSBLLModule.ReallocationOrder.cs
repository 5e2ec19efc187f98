/*
 * Builds delay-prognosis report rows for production operations and orders production orders for
 * reallocation. CalculateDelay_NewPrognosisRow takes a new row from the given table and fills it
 * from the order, the order line, the operation, the chosen delay type and the figures in a
 * DelayPrognosisDataCollector. The method does not add the row to the table, so the caller must do
 * that. The two list-of-int methods call ProdOrdersQueryOrderedForReallocation and keep only one
 * key per order. That method loads the requested orders in one read-only ADO.NET transaction,
 * sorted by due date and document number, then groups them from the highest priority number down.
 * The class keeps no shared state here; everything comes from the arguments.
 */
using System;
using System.Collections.Generic;
using System.IO;
using BxDALforSBODIAPI;
using BxDALforADONET;
using BxDALInterfaces;
using BxLib;
using BxLibCore;
using BxPPSDALModules;
using BxPPSDataSets;
using static BxPPSDataSets.DataObjects.BxPPSDataObjectSet;
using BxPPSLocalization;
using SAPbobsCOM;
using TxDataSets;

namespace TorveRex
{
    /*************************************************************************
     * Class: BxPPSBLLModule.cs
     * 
     * Description: Base class for all modules in module TorveRex.
     *   BLL = Business logic layer. Contains all the high-level
     *   validations and behaviors of the application.
     *   Methods should not return DataObjectsCollections in this area.
     */
    public partial class BxPPSBLLModule : BxBLLModule
    {

        /// <summary>
        /// The delay figures, icon and last booking come from the caller's delayData and delayType;
        /// the method does no delay calculation itself. The code counter is passed by ref so
        /// several calls can hand out distinct row codes from one shared sequence.
        /// </summary>
        protected BxPPSDataSet.OperationDelayPrognosisReportRow CalculateDelay_NewPrognosisRow(
            string timeUoM,
            BxPPSDataSet.OperationDelayPrognosisReportDataTable delayTable,
            ref int code,
            ProductionOrdersObjectRow po,
            ProductionOrders_LinesObjectRow line,
            ProductionOrderOperationObjectRow op,
            BxPPSDataSet.VVDelayTypeEnum delayType,
            string bxImagesDir,
            DelayPrognosisDataCollector delayData)
        {
            //Initialize column values only, no new data here.
            BxPPSDataSet.OperationDelayPrognosisReportRow newPrognosisRow = delayTable.NewOperationDelayPrognosisReportRow();

            // The post-increment gives the row the counter's current value and advances the
            // caller's counter. For example, with code 5 both Code and Name become "5" and the
            // caller's code is 6 afterwards.
            newPrognosisRow.Code = newPrognosisRow.Name = (code++).ToString();

            newPrognosisRow.OperationCodeTrans = line.ItemNoSBO;
            newPrognosisRow.OperationNameTrans = line.ItemNameTrans;
            newPrognosisRow.MainProductCodeTrans = po.ItemNoSBO;
            newPrognosisRow.MainProductNameTrans = po.ItemNameTrans;
            newPrognosisRow.ProductionOrderDocNumTrans = po.DocumentNumberSBO;
            newPrognosisRow.ProductionOrderDocEntryTrans = po.AbsoluteEntrySBO;
            newPrognosisRow.ProductionOrderDocLineTrans = line.LineNumberSBO;
            // The stored value is the line's visual order plus one, so a visual order of 0 is
            // reported as 1.
            newPrognosisRow.ProductionOrderLineVisualOrderTrans = line.VisualOrderSBO + 1;
            newPrognosisRow.ProductionOrderOperationIDTrans = op.Code;
            newPrognosisRow.OperationBeginDateTrans = op.BeginDate;
            newPrognosisRow.OperationBeginTimeTrans = op.BeginTime;
            newPrognosisRow.OperationDueDateTrans = line.DueDate;
            newPrognosisRow.OperationDueTimeTrans = line.DueTime;
            newPrognosisRow.DelayTypeTrans = delayType;

            // Three icons are used. No-PDC gets its own icon, while LatePDCPosted and
            // LastPDCViolatesEndDate_FinishedPDC share the late icon. Every Excessive... case gets
            // the significant-delay icon. A delay type not listed here leaves DelayTypeIconTrans
            // at the row's default.
            switch (delayType)
            {
                case BxPPSDataSet.VVDelayTypeEnum.Operation_NoPDCPosted:
                    newPrognosisRow.DelayTypeIconTrans = Path.Combine(bxImagesDir, PICPATH_NoPDCIcon);
                    break;
                case BxPPSDataSet.VVDelayTypeEnum.Operation_LatePDCPosted:
                    newPrognosisRow.DelayTypeIconTrans = Path.Combine(bxImagesDir, PICPATH_LatePDCIcon);
                    break;
                case BxPPSDataSet.VVDelayTypeEnum.Operation_ExcessiveWIPTime_WorkInProcess:
                    newPrognosisRow.DelayTypeIconTrans = Path.Combine(bxImagesDir, PICPATH_SignificantDelayIcon);
                    break;
                case BxPPSDataSet.VVDelayTypeEnum.Operation_ExcessiveMachineSetupTime_MachineSetup:
                    newPrognosisRow.DelayTypeIconTrans = Path.Combine(bxImagesDir, PICPATH_SignificantDelayIcon);
                    break;
                case BxPPSDataSet.VVDelayTypeEnum.Operation_ExcessiveMachineSetupTime_Paused:
                    newPrognosisRow.DelayTypeIconTrans = Path.Combine(bxImagesDir, PICPATH_SignificantDelayIcon);
                    break;
                case BxPPSDataSet.VVDelayTypeEnum.Operation_ExcessiveMachineSetupTime_WorkInProcess:
                    newPrognosisRow.DelayTypeIconTrans = Path.Combine(bxImagesDir, PICPATH_SignificantDelayIcon);
                    break;
                case BxPPSDataSet.VVDelayTypeEnum.Operation_ExcessiveProductionTime_Paused:
                    newPrognosisRow.DelayTypeIconTrans = Path.Combine(bxImagesDir, PICPATH_SignificantDelayIcon);
                    break;
                case BxPPSDataSet.VVDelayTypeEnum.Operation_ExcessiveProductionTime_Production:
                    newPrognosisRow.DelayTypeIconTrans = Path.Combine(bxImagesDir, PICPATH_SignificantDelayIcon);
                    break;
                case BxPPSDataSet.VVDelayTypeEnum.Operation_LastPDCViolatesEndDate_FinishedPDC:
                    newPrognosisRow.DelayTypeIconTrans = Path.Combine(bxImagesDir, PICPATH_LatePDCIcon);
                    break;
                case BxPPSDataSet.VVDelayTypeEnum.Operation_ExcessiveProductionTime_WorkInProcess:
                    newPrognosisRow.DelayTypeIconTrans = Path.Combine(bxImagesDir, PICPATH_SignificantDelayIcon);
                    break;
                case BxPPSDataSet.VVDelayTypeEnum.Operation_ExcessiveWIPTime_Paused:
                    newPrognosisRow.DelayTypeIconTrans = Path.Combine(bxImagesDir, PICPATH_SignificantDelayIcon);
                    break;
            }

            // The four delay values are copied unchanged, as seconds. The timeUoM text stored
            // further down is only a label; nothing here converts the values to that unit.
            newPrognosisRow.DelayWithPlannedPerformanceFromLastPDCSecondsTrans = delayData.PlannedPDCDelayFromLastPDC;
            newPrognosisRow.DelayWithPlannedPerformanceFromNowSecondsTrans = delayData.PlannedPDCDelayFromNow;
            newPrognosisRow.DelayWithRealPerformanceFromLastPDCSecondsTrans = delayData.RealPDCDelayFromLastPDC;
            newPrognosisRow.DelayWithRealPerformanceFromNowSecondsTrans = delayData.RealPDCDelayFromNow;

            newPrognosisRow.ExpectedPlannedEndDateFromLastPDCTrans = delayData.ExpectedEndDateTimeFromLastPDCWithPlannedPerformance.Date;
            // Each expected end moment is split into a date and a BxTime built from hour and
            // minute only, so seconds are dropped. For example, 14:37:52 on a given day is stored
            // as that date with time 14:37.
            newPrognosisRow.ExpectedPlannedEndTimeFromLastPDCTrans = new BxTime(
                delayData.ExpectedEndDateTimeFromLastPDCWithPlannedPerformance.Hour,
                delayData.ExpectedEndDateTimeFromLastPDCWithPlannedPerformance.Minute);
            newPrognosisRow.ExpectedPlannedEndDateFromNowTrans = delayData.ExpectedEndDateTimeFromNowWithPlannedPerformance.Date;
            newPrognosisRow.ExpectedPlannedEndTimeFromNowTrans = new BxTime(
                delayData.ExpectedEndDateTimeFromNowWithPlannedPerformance.Hour,
                delayData.ExpectedEndDateTimeFromNowWithPlannedPerformance.Minute);

            newPrognosisRow.ExpectedRealEndDateFromLastPDCTrans = delayData.ExpectedEndDateTimeFromLastPDCWithRealPerformance.Date;
            newPrognosisRow.ExpectedRealEndTimeFromLastPDCTrans = new BxTime(
                delayData.ExpectedEndDateTimeFromLastPDCWithRealPerformance.Hour,
                delayData.ExpectedEndDateTimeFromLastPDCWithRealPerformance.Minute);
            newPrognosisRow.ExpectedRealEndDateFromNowTrans = delayData.ExpectedEndDateTimeFromNowWithRealPerformance.Date;
            newPrognosisRow.ExpectedRealEndTimeFromNowTrans = new BxTime(
                delayData.ExpectedEndDateTimeFromNowWithRealPerformance.Hour,
                delayData.ExpectedEndDateTimeFromNowWithRealPerformance.Minute);

            newPrognosisRow.DelayTimeUnitTrans = timeUoM;
            newPrognosisRow.PlannedQuantityTrans = op.PlannedQuantity;
            newPrognosisRow.CompletedQuantityTrans = op.CompletedQuantity;
            newPrognosisRow.RejectedQuantityTrans = op.RejectedQuantity;

            newPrognosisRow.IsPinnedTrans = op.IsPinned;
            newPrognosisRow.PinnedStartDateTrans = op.PinnedStartDate;
            newPrognosisRow.PinnedStartTimeTrans = op.PinnedStartTime;

            // Basic - 16.04.10: start -->
            // Add last PDC info.
            if (delayData.LastPDCBooking == null)
            {
                // Without a last booking, the last-PDC columns get placeholders: type NONE, the
                // null date, a default BxTime, employee 0 and an empty name.
                newPrognosisRow.LastPDCBookingTypeTrans = BxPPSDataSet.VVPDCPostingCodeEnum.NONE;
                newPrognosisRow.LastPDCDateTrans = BxCoreUtility.NULL_Date;
                newPrognosisRow.LastPDCTimeTrans = new BxTime();
                newPrognosisRow.LastPDCEmployeeIDTrans = 0;
                newPrognosisRow.LastPDCEmployeeNameTrans = "";
            }
            else
            {
                newPrognosisRow.LastPDCBookingTypeTrans = delayData.LastPDCBooking.PostingCode;
                newPrognosisRow.LastPDCDateTrans = delayData.LastPDCBooking.PostingDate;
                newPrognosisRow.LastPDCTimeTrans = delayData.LastPDCBooking.PostingTime;
                newPrognosisRow.LastPDCEmployeeIDTrans = delayData.LastPDCBooking.EmployeeID;
                newPrognosisRow.LastPDCEmployeeNameTrans = delayData.LastPDCBooking.EmployeeNameTrans;
            }

            // Supplier and purchase-order columns are set to empty, zero or null-date values
            // because this row describes a production operation, not a purchase order.
            newPrognosisRow.SupplierCodeTrans = "";
            newPrognosisRow.SupplierNameTrans = "";
            newPrognosisRow.PurchaseOrderDocEntryTrans = 0;
            newPrognosisRow.PurchaseOrderDocNumberTrans = 0;
            newPrognosisRow.PurchaseOrderDueDateTrans = BxCoreUtility.NULL_Date;
            newPrognosisRow.PurchaseOrderDueTimeTrans = new BxTime();
            newPrognosisRow.PurchaseOrderOpenQuantityTrans = 0.0M;
            newPrognosisRow.PurchaseOrderOrderedQuantityTrans = 0.0M;
            /* <-- Basic - 16.04.10: end. */

            return newPrognosisRow;
        }

        /// <summary>
        /// The result holds the AbsoluteEntrySBO of each order, in the priority-then-due-date order
        /// from ProdOrdersQueryOrderedForReallocation. Each call opens its own DAL module and
        /// transaction.
        /// </summary>
        public virtual List<int> ProdOrdersQueryOrderedDocEntriesForReallocation(BxDBConnectionParams session, Dictionary<int, int> priorityByDocEntry)
        {
            List<int> resList = new List<int>();
            List<ProductionOrdersObjectRow> prodOrders = ProdOrdersQueryOrderedForReallocation(session, priorityByDocEntry);
            foreach (ProductionOrdersObjectRow po in prodOrders)
            {
                resList.Add(po.AbsoluteEntrySBO);
            }
            return resList;
        }

        /// <summary>
        /// Works like the doc-entry variant but collects DocumentNumberSBO, in the same order.
        /// </summary>
        public virtual List<int> ProdOrdersQueryOrderedDocNumbersForReallocation(BxDBConnectionParams session, Dictionary<int, int> priorityByDocEntry)
        {
            List<int> resList = new List<int>();
            List<ProductionOrdersObjectRow> prodOrders = ProdOrdersQueryOrderedForReallocation(session, priorityByDocEntry);
            foreach (ProductionOrdersObjectRow po in prodOrders)
            {
                resList.Add(po.DocumentNumberSBO);
            }
            return resList;
        }

        /// <summary>Query the given production orders ordered by level of priority and due date.</summary>
        /// <param name="priorityByDocEntry">a dictionary that maps a prod order docentry to its priority</param>
        /// <returns>list of prod orders</returns>
        /// <remarks>
        /// <para>21.03.23</para>
        /// </remarks>
        public virtual List<ProductionOrdersObjectRow> ProdOrdersQueryOrderedForReallocation(BxDBConnectionParams session, Dictionary<int, int> priorityByDocEntry)
        {
            // The using blocks dispose the transaction first and then the DAL module, both on
            // normal return and on exception.
            using (BxPPSDALModule module = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction transaction = StartADONETReadOnlyTransaction(module, session))
                {
                    try
                    {
                        List<ProductionOrdersObjectRow> prodOrders = new List<ProductionOrdersObjectRow>();
                        // A null or empty map gives an empty list without running any query.
                        if (priorityByDocEntry == null || priorityByDocEntry.Count == 0)
                            return prodOrders;
                        List<int> docEntries = new List<int>(priorityByDocEntry.Keys);
                        // All keys go into one IN clause. A doc entry with no matching production
                        // order is missing from the result rather than raising an error.
                        string clause = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ProductionOrders.DocEntryColumn, docEntries);
                        // Rows come back sorted by due date and then by document number, both
                        // ascending. The grouping below keeps this sequence, so it decides the
                        // order inside each priority.
                        string orderByClause = BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ProductionOrders.DueDateSBOColumn) + " ASC, "
                        + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ProductionOrders.DocumentNumberSBOColumn) + " ASC";
                        BxPPSDataSet.ProductionOrdersDataTable productionOrdersTable = transaction.QueryDataTable<BxPPSDataSet.ProductionOrdersDataTable>(clause, orderByClause);
                        ProductionOrdersObjectList productionOrders = new ProductionOrdersObjectList();
                        productionOrders.LoadFromDataTableWithAllProperties(productionOrdersTable);
                        // Once the rows are loaded into the object list, the data table is no
                        // longer needed and is released here.
                        BxPPSDataSet.ClearDisposeNullDataTable(productionOrdersTable);

                        List<int> priorities = new List<int>();
                        Dictionary<int, List<int>> docEntryListByPriority = new Dictionary<int, List<int>>();
                        // Builds the distinct priority values and, for each priority, the doc
                        // entries that carry it. Each doc entry is a single dictionary key, so it
                        // lands in exactly one group.
                        foreach (int docEntry in priorityByDocEntry.Keys)
                        {
                            int prio = priorityByDocEntry[docEntry];
                            if (!priorities.Contains(prio))
                                priorities.Add(prio);
                            if (!docEntryListByPriority.ContainsKey(prio))
                                docEntryListByPriority.Add(prio, new List<int>());
                            if (!docEntryListByPriority[prio].Contains(docEntry))
                                docEntryListByPriority[prio].Add(docEntry);
                        }
                        // Sorting and then reversing gives descending order, so the largest
                        // priority number is emitted first.
                        priorities.Sort();
                        priorities.Reverse();

                        // Example: the map is 10→2, 11→5, 12→2 and the query returns 12, 10, 11 by
                        // due date. Priorities become [5, 2], so the result is 11, then 12, 10.
                        // Each order is added once, under its own priority.
                        foreach (int prio in priorities)
                        {
                            foreach (ProductionOrdersObjectRow po in productionOrders)
                            {
                                // The group lookup uses List.Contains, a linear scan repeated for
                                // every order and every priority. The cost therefore grows with
                                // the number of priorities times orders times group size.
                                if (docEntryListByPriority[prio].Contains(po.AbsoluteEntrySBO))
                                    prodOrders.Add(po);
                            }
                        }

                        /* End of transaction segment*/
                        transaction.Commit();
                        // The transaction is committed before returning, even though it only
                        // reads.
                        return prodOrders;
                    } catch (Exception ex)
                    {
                        // On any error the transaction is rolled back. A new Exception with the
                        // same message is then thrown, carrying the original as InnerException.
                        transaction.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }
    }
}
