/*
 * Reads production data collection (PDC) bookings from the database for display and lookup. Each
 * public method takes a DAL module from the session, opens a read-only ADO.NET transaction on it,
 * and builds a SQL WHERE string by appending clauses joined with AND. It then runs the booking
 * query and commits. On any exception it rolls back and rethrows. The thin-client query also loads
 * five child tables for the bookings it found, keyed by their booking codes. The
 * PDCBookingsQueryByManyFilters overloads chain down to the fullest one, and the methods ending in
 * Inner take an existing dal and tx so they can run inside a caller's transaction.
 */
using System;
using System.Collections.Generic;
using System.Xml.Schema;
using BxLib;
using BxLibCore;
using BxDALInterfaces;
using BxDALforADONET;
using BxDALforSBODIAPI;
using BxPPSDataSets;
using static BxPPSDataSets.DataObjects.BxPPSDataObjectSet;
using BxPPSLocalization;
using BxPPSDALModules;
using BxPPS_DAL;
using Microsoft.VisualBasic;
using TxDataSets;
using SAPbobsCOM;

#region Stampa all'avvio nella produzione

#endregion

namespace TorveRex
{
  public partial class BxPPSBLLModule : BxBLLModule
  {
    #region PDC Query
    /// <summary>
    /// Returns bookings that match the criteria and at least one of the chosen status groups,
    /// newest first. Every out table is always assigned, either from a query or as a new empty
    /// table. If no display flag is set, the status clause becomes "1 = 0", so the result and all
    /// child tables are empty.
    /// </summary>
    public virtual BxPPSDataSet.PDCBookingDataTable PDCBookingsQueryForThinClient(
      BxDBConnectionParams session,
      int empID,
      string operationID,
      string workCenterCode,
      DateTime dateFrom,
      BxTime timeFrom,
      DateTime dateTo,
      BxTime timeTo,
      bool displayUnapproved,
      bool displayApproved,
      bool displayRejected,
      bool displayProcessed,
      bool displayErrors,
      bool displayUndone,
      int top,
      int productionOrder,
      out BxPPSDataSet.PDCMaterialQuantitiesDataTable materialsTable,
      out BxPPSDataSet.PDCProductQuantitiesDataTable productTable,
      out BxPPSDataSet.PDCSerialBatchDataTable serialBatchTable,
      out BxPPSDataSet.PDCBinLocationDataTable binLocationTable,
      out BxPPSDataSet.PDCOperationParametersDataTable parametersTable)
    {
      // The DAL module and the transaction are both disposed by using blocks, and the transaction
      // is nested inside the module that created it.
      using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
      {

        // transaction
        using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
        {
          // Any failure in filter building or querying reaches the catch, which rolls back before
          // rethrowing.
          try
          {
            // Clauses are appended one by one, and " AND " is added only when the filter is
            // already non-empty, so the string never starts with a dangling AND.
            string filter = "";

            // A criterion that BxCoreUtility.IsEmpty reports as empty adds no clause at all, so it
            // does not narrow the query.
            if (!BxCoreUtility.IsEmpty(empID))
              filter += BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PDCBooking.EmployeeIDColumn, empID);

            if (!BxCoreUtility.IsEmpty(workCenterCode))
            {
              if (!BxCoreUtility.IsEmpty(filter))
                filter += " AND ";

              filter += BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PDCBooking.WorkCenterColumn, workCenterCode);
            }

            if (!BxCoreUtility.IsEmpty(operationID))
            {
              if (!BxCoreUtility.IsEmpty(filter))
                filter += " AND ";

              filter += BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PDCBooking.ProductionOrderOperationIDColumn, operationID);
            }

            if (!BxCoreUtility.IsEmpty(productionOrder))
            {
              if (!BxCoreUtility.IsEmpty(filter))
                filter += " AND ";

              filter += BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PDCBooking.ProductionOrderDocNumColumn, productionOrder);
            }

            if (!BxCoreUtility.IsEmpty(dateFrom))
            {
              if (!BxCoreUtility.IsEmpty(filter))
                filter += " AND ";

              // A zero time means a whole-day lower bound (posting date >= dateFrom). Otherwise
              // the bound is split: any later date, or the same date at or after timeFrom. For
              // example, day D with 14:00 keeps bookings on D+1 at any time and bookings on D from
              // 14:00.
              if (timeFrom == new BxTime(0))
              {
                filter += BxModuleBase.ClauseGE(BxPPSDataSet.Me.PDCBooking.PostingDateColumn, dateFrom);
              }
              else
              {
                filter += "(" +
                        BxModuleBase.ClauseGT(BxPPSDataSet.Me.PDCBooking.PostingDateColumn, dateFrom) + " OR " +
                          "(" +
                            BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PDCBooking.PostingDateColumn, dateFrom) + " AND " +
                            BxModuleBase.ClauseGE(BxPPSDataSet.Me.PDCBooking.PostingTimeColumn, timeFrom) +
                          "))";
              }
            }

            if (!BxCoreUtility.IsEmpty(dateTo))
            {
              if (!BxCoreUtility.IsEmpty(filter))
                filter += " AND ";

              // This mirrors the lower bound and is inclusive. A zero timeTo keeps all of dateTo,
              // otherwise bookings on dateTo are kept only up to and including timeTo.
              if (timeTo == new BxTime(0))
              {
                filter += BxModuleBase.ClauseLE(BxPPSDataSet.Me.PDCBooking.PostingDateColumn, dateTo);
              }
              else
              {
                filter += "(" +
                        BxModuleBase.ClauseLT(BxPPSDataSet.Me.PDCBooking.PostingDateColumn, dateTo) + " OR " +
                          "(" +
                            BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PDCBooking.PostingDateColumn, dateTo) + " AND " +
                            BxModuleBase.ClauseLE(BxPPSDataSet.Me.PDCBooking.PostingTimeColumn, timeTo) +
                          "))";
              }
            }

            // The status flags are collected separately and joined with OR, so a booking is
            // returned if it falls in any selected group, not in all of them.
            string filterClause = "";

            if (displayApproved)
            {
              if (!BxCoreUtility.IsEmpty(filterClause))
                filterClause += " OR ";

              // Approved and rejected both require NeedsApproval = 'Y'. Bookings that don't need
              // approval can only appear through the processed, errors or undone groups.
              filterClause += "(" +
                BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PDCBooking.IsApprovedColumn, "Y") + " AND " +
                BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PDCBooking.NeedsApprovalColumn, "Y") +
              ")";
            }

            // Unapproved means still pending: not approved, not rejected, and needing approval.
            // Each group is parenthesised so its inner ANDs bind before the ORs between groups.
            if (displayUnapproved)
            {
              if (!BxCoreUtility.IsEmpty(filterClause))
                filterClause += " OR ";

              filterClause += "(" +
                BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PDCBooking.IsApprovedColumn, "N") + " AND " +
                BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PDCBooking.IsRejectedColumn, "N") + " AND " +
                BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PDCBooking.NeedsApprovalColumn, "Y") +
              ")";
            }

            // Rejected needs only the rejected flag together with NeedsApproval = 'Y'. The
            // approved flag is not checked here.
            if (displayRejected)
            {
              if (!BxCoreUtility.IsEmpty(filterClause))
                filterClause += " OR ";

              filterClause += "(" +
                BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PDCBooking.IsRejectedColumn, "Y") + " AND " +
                BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PDCBooking.NeedsApprovalColumn, "Y") +
              ")";
            }

            // Processed compares the inventory process state with the integer code of the OK enum
            // value.
            if (displayProcessed)
            {
              if (!BxCoreUtility.IsEmpty(filterClause))
                filterClause += " OR ";

              filterClause += BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PDCBooking.InventoryProcessStateColumn, BxPPSDataSet.VVPDCProcessState.ToInt(BxPPSDataSet.VVPDCProcessStateEnum.OK));
            }

            // Errors covers two states, SBO/ERP error and preparation error, ORed inside their own
            // parentheses.
            if (displayErrors)
            {
              if (!BxCoreUtility.IsEmpty(filterClause))
                filterClause += " OR ";

              filterClause += "(" +
                BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PDCBooking.InventoryProcessStateColumn, BxPPSDataSet.VVPDCProcessState.ToInt(BxPPSDataSet.VVPDCProcessStateEnum.SBOOrERPError)) + " OR " +
                BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PDCBooking.InventoryProcessStateColumn, BxPPSDataSet.VVPDCProcessState.ToInt(BxPPSDataSet.VVPDCProcessStateEnum.PreparationError)) +
              ")";
            }

            if (displayUndone)
            {
              if (!BxCoreUtility.IsEmpty(filterClause))
                filterClause += " OR ";

              // Undone bookings are matched by the undone flag alone, whatever their approval or
              // process state.
              filterClause += BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PDCBooking.IsUndoneColumn, true);
            }

            // With no status flag set, the query is forced to return nothing instead of dropping
            // the status condition.
            if (BxCoreUtility.IsEmpty(filterClause))
              filterClause = "1 = 0"; // SQL filter forcing no rows

            // The status group is wrapped in parentheses before being ANDed in. For example, "A
            // AND B" plus "X OR Y" gives "A AND B AND (X OR Y)", not "A AND B AND X OR Y".
            if (!BxCoreUtility.IsEmpty(filter))
              filter += " AND (" + filterClause + ")";
            else
              filter = filterClause;

            if (BxCoreUtility.IsEmpty(filter))
              filter = null;

            // Sorts newest first by posting date, then posting time, then booking code.
            string orderClause = BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.PostingDateColumn) + " DESC," +
                                   BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.PostingTimeColumn) + " DESC";

            // The booking code is sorted numerically as a tie-breaker. On HANA it is left-padded
            // with '0' to 8 characters, so '9' becomes '00000009' and sorts below '00000010'. On
            // other databases the CASE casts all-digit codes to int and gives any code containing
            // a non-digit 999999999999, so such codes come first in DESC order.
            orderClause += BxCoreUtility.DBTYPE_HANA ? ", lpad(" + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.CodeColumn) + ", 8, '0') DESC" : ", (CASE WHEN " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.CodeColumn) + " NOT LIKE '%[^0-9]%' THEN CAST(" + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.CodeColumn) + " AS int) ELSE 999999999999 END ) DESC";

            BxPPSDataSet.PDCBookingDataTable result;

            // The top value is passed through unchanged to the DAL. The child tables below are
            // loaded only for the rows this call returns.
            result = dal.PDCBookingsQuery(tx, filter, orderClause, top);

            // Collects each distinct booking code once, in the order first seen, for the IN
            // clauses below.
            List<string> bks = new List<string>();


            foreach (BxPPSDataSet.PDCBookingRow row in result)
              if (!bks.Contains(row.Code))
                bks.Add(row.Code);

            // Child tables are queried only when bookings were found. Otherwise empty tables are
            // created, so no IN clause is built from an empty list and every out parameter is
            // still assigned.
            if (bks.Count > 0)
            {
              // Each child query reuses the filter and orderClause variables. It filters its own
              // booking-code column by the collected codes and orders by its line ID or code.
              filter = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.PDCMaterialQuantities.BookingCodeColumn, bks);
              orderClause = BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCMaterialQuantities.ProductionOrderMaterialLineIDColumn);
              // Material, product, serial/batch and bin location rows come from the WithTransient
              // query variants. Operation parameters use the plain query.
              materialsTable = dal.PDCMaterialQuantitiesQueryWithTransient(tx, filter, orderClause);

              filter = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.PDCProductQuantities.BookingCodeColumn, bks);
              orderClause = BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCProductQuantities.ProductionOrderProductLineIDColumn);
              productTable = dal.PDCProductQuantitiesQueryWithTransient(tx, filter, orderClause);

              filter = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.PDCSerialBatch.BookingCodeColumn, bks);
              orderClause = BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCSerialBatch.CodeColumn);
              serialBatchTable = dal.PDCSerialBatchesQueryWithTransient(tx, filter, orderClause);

              filter = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.PDCBinLocation.BookingCodeColumn, bks);
              orderClause = BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBinLocation.CodeColumn);
              binLocationTable = dal.PDCBinLocationsQueryWithTransient(tx, filter, orderClause);

              filter = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.PDCOperationParameters.PDCBookingCodeColumn, bks);
              orderClause = BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCOperationParameters.CodeColumn);
              parametersTable = dal.PDCOperationParametersQuery(tx, filter, orderClause);
            }
            else
            {
              materialsTable = BxPPSDataSet.Me.NewPDCMaterialQuantitiesDataTable();
              productTable = BxPPSDataSet.Me.NewPDCProductQuantitiesDataTable();
              serialBatchTable = BxPPSDataSet.Me.NewPDCSerialBatchDataTable();
              binLocationTable = BxPPSDataSet.Me.NewPDCBinLocationDataTable();
              parametersTable = BxPPSDataSet.Me.NewPDCOperationParametersDataTable();
            }

            // The read-only transaction is still committed, which ends it before the result leaves
            // the method.
            tx.Commit();
            return result;
          }
          catch (Exception ex)
          {
            tx.Rollback();
            // The rethrown exception keeps the original message and carries the original as
            // InnerException. Callers see the type Exception, not the original exception type.
            throw new Exception(ex.Message, ex);
          }
        }
      }
    }

    /// <summary>
    /// Uses 0 for top and otherwise forwards every argument unchanged.
    /// </summary>
    public virtual BxPPSDataSet.PDCBookingDataTable PDCBookingsQueryByManyFilters
      (
        BxDBConnectionParams session,
        int empID,
        string workCenterCode,
        string operationCode,
        int docNumFrom,
        int docNumTo,
        string operationIDFrom,
        string operationIDTo,
        DateTime dateFrom,
        BxTime timeFrom,
        DateTime dateTo,
        BxTime timeTo,
        bool errorsOnly,
        bool includeUndone
      )
    {
      return this.PDCBookingsQueryByManyFilters
        (
          session,
          empID,
          workCenterCode,
          operationCode,
          docNumFrom,
          docNumTo,
          operationIDFrom,
          operationIDTo,
          dateFrom,
          timeFrom,
          dateTo,
          timeTo,
          errorsOnly,
          includeUndone,
          0
        );
    }

    /// <summary>
    /// Uses null for itemCode, so the item subquery in the full overload is skipped.
    /// </summary>
    public virtual BxPPSDataSet.PDCBookingDataTable PDCBookingsQueryByManyFilters
      (
        BxDBConnectionParams session,
        int empID,
        string workCenterCode,
        string operationCode,
        int docNumFrom,
        int docNumTo,
        string operationIDFrom,
        string operationIDTo,
        DateTime dateFrom,
        BxTime timeFrom,
        DateTime dateTo,
        BxTime timeTo,
        bool errorsOnly,
        bool includeUndone,
        int top
      )
    {
      return this.PDCBookingsQueryByManyFilters
        (
          session,
          empID,
          workCenterCode,
          operationCode,
          docNumFrom,
          docNumTo,
          operationIDFrom,
          operationIDTo,
          dateFrom,
          timeFrom,
          dateTo,
          timeTo,
          errorsOnly,
          includeUndone,
          top,
          null
        );
    }
    /// <summary>
    /// Passes NULL_Int as both seriesFrom and seriesTo, so only the document number range bounds
    /// the production order lookup.
    /// </summary>
    public virtual BxPPSDataSet.PDCBookingDataTable PDCBookingsQueryByManyFilters
      (
        BxDBConnectionParams session,
        int empID,
        string workCenterCode,
        string operationCode,
        int docNumFrom,
        int docNumTo,
        string operationIDFrom,
        string operationIDTo,
        DateTime dateFrom,
        BxTime timeFrom,
        DateTime dateTo,
        BxTime timeTo,
        bool errorsOnly,
        bool includeUndone,
        int top,
        string itemCode
      )
    {
      return this.PDCBookingsQueryByManyFilters
        (
          session,
          empID,
          workCenterCode,
          operationCode,
          docNumFrom,
          BxCoreUtility.NULL_Int,
          docNumTo,
          BxCoreUtility.NULL_Int,
          operationIDFrom,
          operationIDTo,
          dateFrom,
          timeFrom,
          dateTo,
          timeTo,
          errorsOnly,
          includeUndone,
          top,
          itemCode
        );
    }
    /// <summary>
    /// Filters bookings by employee, work center, operation code, a production order number/series
    /// range, a posting date/time window, error state, undone state and the order's item code. The
    /// range is resolved to DocEntries first. The operation ID range is then applied in memory to
    /// the rows returned. Results are sorted oldest first.
    /// </summary>
    public virtual BxPPSDataSet.PDCBookingDataTable PDCBookingsQueryByManyFilters
      (
        BxDBConnectionParams session,
        int empID,
        string workCenterCode,
        string operationCode,
        int docNumFrom,
        int seriesFrom,
        int docNumTo,
        int seriesTo,
        string operationIDFrom,
        string operationIDTo,
        DateTime dateFrom,
        BxTime timeFrom,
        DateTime dateTo,
        BxTime timeTo,
        bool errorsOnly,
        bool includeUndone,
        int top,
        string itemCode
      )
    {
      using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
      {
        // transaction
        using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
        {
          try
          {
            string filter = "";

            if (!BxCoreUtility.IsEmpty(empID))
              filter += BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PDCBooking.EmployeeIDColumn, empID);

            if (!BxCoreUtility.IsEmpty(workCenterCode))
            {
              if (!BxCoreUtility.IsEmpty(filter))
                filter += " AND ";

              filter += BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PDCBooking.WorkCenterColumn, workCenterCode);
            }

            if (!BxCoreUtility.IsEmpty(operationCode))
            {
              if (!BxCoreUtility.IsEmpty(filter))
                filter += " AND ";

              filter += BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PDCBooking.OperationCodeColumn, operationCode);
            }

            // Holds the SBO absolute entries of the production orders inside the document
            // number/series range.
            List<int> docEntries = new List<int>();
            // The production order lookup runs only if at least one of the four range bounds is
            // set. It uses the same dal and tx, so it reads within this transaction.
            if (!BxCoreUtility.IsEmpty(seriesFrom) || !BxCoreUtility.IsEmpty(seriesTo) || !BxCoreUtility.IsEmpty(docNumFrom) || !BxCoreUtility.IsEmpty(docNumTo))
            {
              var pos = ProdOrdersGetByDocNumAndSeriesInner(docNumFrom, seriesFrom, docNumTo, seriesTo, dal, tx);
              foreach (ProductionOrdersObjectRow po in pos)
              {
                docEntries.Add(po.AbsoluteEntrySBO);
              }

              // When a range was given but matched no order, the always-false clause keeps the
              // range in force. Without it, no IN clause would be added and bookings of every
              // order would be returned.
              if (docEntries.Count == 0)
              {
                if (!BxCoreUtility.IsEmpty(filter))
                  filter += " AND ";

                filter += "1 = 0"; // SQL filter forcing no rows
              }
            }

            // If the document number range matches no production orders, the query returns no
            // bookings.
            if (docEntries.Count > 0)
            {
              if (!BxCoreUtility.IsEmpty(filter))
                filter += " AND ";

              // Restricts bookings to the DocEntries found, compared against the booking's
              // production order DocEntry column.
              filter += BxCoreUtility.ClauseIN(BxPPSDataSet.Me.PDCBooking.ProductionOrderDocEntryColumn, docEntries);
            }

            // Builds the same date/time window as the thin-client query: whole-day bounds when the
            // time is zero, otherwise date-plus-time bounds inclusive at both ends.
            if (!BxCoreUtility.IsEmpty(dateFrom))
            {
              if (!BxCoreUtility.IsEmpty(filter))
                filter += " AND ";

              if (timeFrom == new BxTime(0))
              {
                filter += BxModuleBase.ClauseGE(BxPPSDataSet.Me.PDCBooking.PostingDateColumn, dateFrom);
              }
              else
              {
                filter += "(" +
                        BxModuleBase.ClauseGT(BxPPSDataSet.Me.PDCBooking.PostingDateColumn, dateFrom) + " OR " +
                          "(" +
                            BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PDCBooking.PostingDateColumn, dateFrom) + " AND " +
                            BxModuleBase.ClauseGE(BxPPSDataSet.Me.PDCBooking.PostingTimeColumn, timeFrom) +
                          "))";
              }
            }

            if (!BxCoreUtility.IsEmpty(dateTo))
            {
              if (!BxCoreUtility.IsEmpty(filter))
                filter += " AND ";

              if (timeTo == new BxTime(0))
              {
                filter += BxModuleBase.ClauseLE(BxPPSDataSet.Me.PDCBooking.PostingDateColumn, dateTo);
              }
              else
              {
                filter += "(" +
                        BxModuleBase.ClauseLT(BxPPSDataSet.Me.PDCBooking.PostingDateColumn, dateTo) + " OR " +
                          "(" +
                            BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PDCBooking.PostingDateColumn, dateTo) + " AND " +
                            BxModuleBase.ClauseLE(BxPPSDataSet.Me.PDCBooking.PostingTimeColumn, timeTo) +
                          "))";
              }
            }

            // errorsOnly matches only the SBO/ERP error state. Preparation errors are not included
            // by this flag.
            if (errorsOnly)
            {
              if (!BxCoreUtility.IsEmpty(filter))
                filter += " AND ";

              filter += BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PDCBooking.InventoryProcessStateColumn, BxPPSDataSet.VVPDCProcessState.ToInt(BxPPSDataSet.VVPDCProcessStateEnum.SBOOrERPError));
            }

            // Unless includeUndone is true, only bookings whose undone flag is false are returned.
            if (!includeUndone)
            {
              if (!BxCoreUtility.IsEmpty(filter))
                filter += " AND ";

              filter += BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PDCBooking.IsUndoneColumn, false);
            }

            if (!BxCoreUtility.IsEmpty(itemCode))
            {
              if (!BxCoreUtility.IsEmpty(filter))
                filter += " AND ";

              // The item filter is a subquery: the booking's production order DocEntry must be
              // among the DocEntries of production orders whose ItemCode equals itemCode.
              string filterForItem = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders.ItemCodeColumn, itemCode);

              filter +=
                String.Format
                (
                  " {0} IN (SELECT {1} FROM {2} WHERE {3})",
                  BxPPSDataSet.Me.PDCBooking.ProductionOrderDocEntryColumn,
                  BxPPSDataSet.Me.ProductionOrders.DocEntryColumn,
                  BxCoreUtility.DBTableName(BxPPSDataSet.Me.ProductionOrders),
                  filterForItem
                );
            }

            if (BxCoreUtility.IsEmpty(filter))
              filter = null;

            // Sorts ascending, oldest first, which is the reverse of the thin-client query's
            // order.
            string orderClause =
            BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.PostingDateColumn) + "," +
            BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.PostingTimeColumn);

            // On HANA the code is left-padded to 8 characters with '0' for sorting. Other
            // databases sort the code column as stored.
            orderClause += BxCoreUtility.DBTYPE_HANA ? ", lpad(" + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.CodeColumn) + ", 8, '0')" : ", " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.CodeColumn);

            // top limits rows in SQL before the operation ID range is applied below. The method
            // can therefore return fewer than top rows even when more matching bookings exist.
            BxPPSDataSet.PDCBookingDataTable result = dal.PDCBookingsQuery(tx, filter, orderClause, top);
            // Rows to drop are collected first and removed after the loop, so the table is not
            // changed while it is being enumerated.
            List<BxPPSDataSet.PDCBookingRow> removedRows = new List<BxPPSDataSet.PDCBookingRow>();
            Dictionary<int, bool> itemCodes = new Dictionary<int, bool>();

            foreach (BxPPSDataSet.PDCBookingRow row in result)
            {
              // Both the row's operation ID and the bound go through AddLeadingZeros before a
              // culture-sensitive string CompareTo. Both bounds are inclusive: a row equal to a
              // bound is kept.
              if (!BxCoreUtility.IsEmpty(operationIDFrom))
              {
                if (BxModuleBase.AddLeadingZeros(row.ProductionOrderOperationID).CompareTo(BxModuleBase.AddLeadingZeros(operationIDFrom)) < 0)
                {
                  removedRows.Add(row);
                  // continue stops a row that is below the lower bound from also being tested, and
                  // listed a second time, against the upper bound.
                  continue;
                }
              }

              if (!BxCoreUtility.IsEmpty(operationIDTo))
              {
                if (BxModuleBase.AddLeadingZeros(row.ProductionOrderOperationID).CompareTo(BxModuleBase.AddLeadingZeros(operationIDTo)) > 0)
                {
                  removedRows.Add(row);
                }
                else
                { }
              }
              else
              { }
            }

            // Removes each collected row from the returned table.
            foreach (BxPPSDataSet.PDCBookingRow remRow in removedRows)
            {
              result.RemovePDCBookingRow(remRow);
            }

            // Committed only after the in-memory filtering, so the whole call runs in one
            // read-only transaction.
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
    /// Finds the booking on the work center with the latest posting date and time that is not later
    /// than currentBooking's. Because the bound is inclusive, currentBooking itself, or another
    /// booking at the same moment, can be the result.
    /// </summary>
    public virtual BxPPSDataSet.PDCBookingRow PDCBookingGetPreviousForWorkCenter
    (
      BxDBConnectionParams session,
      string workCenterCode,
      bool includeUndone,
      BxPPSDataSet.PDCBookingRow currentBooking
    )
    {
      using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
      {
        // transaction
        using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
        {
          try
          {
            // The first query loads every booking on the work center, skipping undone ones unless
            // includeUndone is true. The latest qualifying moment is then found in memory.
            string filter =
              BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PDCBooking.WorkCenterColumn, workCenterCode);

            if (!includeUndone)
              filter += " AND " + BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PDCBooking.IsUndoneColumn, false);

            BxPPSDataSet.PDCBookingDataTable bks = dal.PDCBookingsQuery(tx, filter);

            // If no booking qualifies, prevPostingDate stays DateTime.MinValue and prevPostingTime
            // keeps BxTime's default value, and the second query searches for exactly those
            // values.
            DateTime prevPostingDateTime = DateTime.MinValue;
            DateTime prevPostingDate = DateTime.MinValue;
            BxTime prevPostingTime = new BxTime();
            foreach (BxPPSDataSet.PDCBookingRow booking in bks)
            {
              // The comparison is strict greater-than against the running maximum, so only the
              // moment is tracked. Bookings that share that moment are resolved by the second
              // query.
              if (BxCoreUtility.JoinDateTimeComposite(booking.PostingDate, booking.PostingTime) > prevPostingDateTime
              && BxCoreUtility.JoinDateTimeComposite(booking.PostingDate, booking.PostingTime) <= BxCoreUtility.JoinDateTimeComposite(currentBooking.PostingDate, currentBooking.PostingTime))
              {
                prevPostingDateTime = BxCoreUtility.JoinDateTimeComposite(booking.PostingDate, booking.PostingTime);
                prevPostingDate = booking.PostingDate;
                prevPostingTime = booking.PostingTime;
              }
            }

            // The second query fetches all bookings on the work center at exactly the chosen date
            // and time, because several bookings can share one moment.
            filter =
              BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PDCBooking.WorkCenterColumn, workCenterCode)
              + " AND " +
              BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PDCBooking.PostingDateColumn, prevPostingDate)
              + " AND " +
              BxModuleBase.ClauseEQ(BxPPSDataSet.Me.PDCBooking.PostingTimeColumn, prevPostingTime);

            bks = dal.PDCBookingsQuery(tx, filter);

            // GetLastRowByCode picks the single row returned from among the tied bookings.
            BxPPSDataSet.PDCBookingRow result = BxModuleBase.GetLastRowByCode(bks);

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
    /// Opens a read-only transaction, delegates to the Inner variant, and commits. Errors roll back
    /// and are rethrown like the other queries.
    /// </summary>
    public virtual bool PDCBookingHasStartJobByWorkCenterAndOperationID
      (
        BxDBConnectionParams session,
        string workCenterCode,
        string productionOrderOperationID,
        bool includeUndone
      )
    {
      using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
      {
        // transaction
        using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
        {
          try
          {
            bool result =
              this.PDCBookingHasStartJobByWorkCenterAndOperationIDInner(dal, tx, workCenterCode, productionOrderOperationID, includeUndone);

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
    /// Uses the caller's dal and tx. It returns true at the first booking for this work center and
    /// operation ID whose posting code is Start, and false when there is none, including when the
    /// query returns no rows.
    /// </summary>
    public virtual bool PDCBookingHasStartJobByWorkCenterAndOperationIDInner
      (
        BxPPSDALModule dal,
        BxIADONETTransaction tx,
        string workCenterCode,
        string productionOrderOperationID,
        bool includeUndone
      )
    {
      BxPPSDataSet.PDCBookingDataTable bks =
        this.PDCBookingsQueryByWorkCenterAndOperationIDInner(dal, tx, workCenterCode, productionOrderOperationID, includeUndone);

      foreach (BxPPSDataSet.PDCBookingRow row in bks)
      {
        if (row.PostingCode == BxPPSDataSet.VVPDCPostingCodeEnum.Start)
          return true;
      }

      return false;
    }
    /// <summary>
    /// Transaction wrapper that returns the full table from the Inner query for this work center
    /// and operation ID, with or without undone bookings.
    /// </summary>
    public virtual BxPPSDataSet.PDCBookingDataTable PDCBookingsQueryByWorkCenterAndOperationID
    (
      BxDBConnectionParams session,
      string workCenterCode,
      string productionOrderOperationID,
      bool includeUndone
    )
    {
      using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
      {
        // transaction
        using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
        {
          try
          {
            BxPPSDataSet.PDCBookingDataTable result =
              this.PDCBookingsQueryByWorkCenterAndOperationIDInner(dal, tx, workCenterCode, productionOrderOperationID, includeUndone);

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
    #endregion
  }
}
