/*
 * Reads and writes PDC bookings and the product and material quantity lines attached to them,
 * through the DAL module. Most methods that take a session get a DAL module for it and open an
 * ADO.NET transaction, read-only for queries. They then do their work and either commit and
 * return, or roll back and rethrow inside a new Exception. Methods ending in Inner, InTransaction
 * or _InTX instead take a DAL module and transaction that are already open, so a caller can run
 * several steps in one transaction and decide on commit itself. The two write paths either add
 * paired bookings that end or restart an employee's open jobs, or detach bookings from resource
 * requirements by flagging them as orphans.
 */
using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxPPS_DAL;
using System.Data;
using BxPPSLocalization;
using System.Data.SqlClient;
using BxLibCore;
using BxPPSDataSets;
using static BxPPSDataSets.BxPPSDataSet;
using TxDataSets;
using BxPPSDALModules;
#pragma warning disable 0169
#pragma warning disable 0219
namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {
        /// <summary>
        /// For each open job of the employee, writes two new bookings and returns how many jobs
        /// were handled this way. The first booking ends the elapsed period and carries its
        /// duration in seconds. The second starts the next period with zero duration. When
        /// performComplete is true, the first booking uses a stop code (StopMachine, ClockOut,
        /// StopSetup); when it is false, it uses the matching start code. Jobs whose operation ID
        /// is in operationIDsToExclude are left untouched.
        /// </summary>
        public virtual int PDCBookingsBreakActiveForEmployeeID(BxDBConnectionParams session, int empID, List<string> operationIDsToExclude, bool performComplete)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = this.StartADONETTransaction(dal, session))
            {
                try
                {
                    // Runs first, inside the same write transaction as the open-jobs query and all
                    // the bookings created below.
                    dal.DoDummyUpdateToAvoidConcurrencyProblemsForDI(tx);
                    int count = 0;
                    // One timestamp is taken from the connection parameters and used for every
                    // pair, so all new bookings of this call share the same posting date and time
                    // and each duration is measured to the same instant.
                    DateTime now = tx.DBConnectionParams.GetDateTimeNow();
                    // Collects the employee's open jobs inside this transaction. The BXLSTPDC
                    // configuration flag, false when unset, is passed through to the inner query
                    // unchanged.
                    PDCBookingDataTable dt = this.PDCBookingsQueryOpenJobsByEmployeeIDInner(dal, tx, empID, this.GetBXConfigValueBool(session, "BXLSTPDC", false));
                    foreach (PDCBookingRow item in dt)
                    {
                        // A null exclusion list means no job is skipped. Matching is exact on
                        // ProductionOrderOperationID.
                        if ((operationIDsToExclude != null) && (operationIDsToExclude.Contains(item.ProductionOrderOperationID)))
                            continue;
                        VVPDCPostingCodeEnum normalPostingCode = VVPDCPostingCodeEnum.None;
                        VVPDCPostingCodeEnum complementBookingCode = VVPDCPostingCodeEnum.None;
                        // Maps the open job's posting code to the pair to write. Example: an open
                        // StartMachine job gives StartMachine plus NextMachine when
                        // performComplete is false, and StopMachine plus NextMachine when it is
                        // true. Pause codes of the same family map the same way.
                        if (
                            (item.PostingCode == VVPDCPostingCodeEnum.PauseMachine) ||
                            (item.PostingCode == VVPDCPostingCodeEnum.StartMachine) ||
                            (item.PostingCode == VVPDCPostingCodeEnum.PauseMachineAccordingtoYield))
                        {
                            normalPostingCode = performComplete ? VVPDCPostingCodeEnum.StopMachine : VVPDCPostingCodeEnum.StartMachine;
                            complementBookingCode = VVPDCPostingCodeEnum.NextMachine;
                        }
                        else if (
                            (item.PostingCode == VVPDCPostingCodeEnum.PauseWorkTime) ||
                            (item.PostingCode == VVPDCPostingCodeEnum.ClockIn) ||
                            (item.PostingCode == VVPDCPostingCodeEnum.PauseWorkTimeAccordingtoYield))
                        {
                            normalPostingCode = performComplete ? VVPDCPostingCodeEnum.ClockOut : VVPDCPostingCodeEnum.ClockIn;
                            complementBookingCode = VVPDCPostingCodeEnum.NextWorkTime;
                        }
                        else if (
                            (item.PostingCode == VVPDCPostingCodeEnum.PauseSetup) ||
                            (item.PostingCode == VVPDCPostingCodeEnum.StartSetup) ||
                            (item.PostingCode == VVPDCPostingCodeEnum.PauseSetupAccordingtoYield))
                        {
                            normalPostingCode = performComplete ? VVPDCPostingCodeEnum.StopSetup : VVPDCPostingCodeEnum.StartSetup;
                            complementBookingCode = VVPDCPostingCodeEnum.NextSetup;
                        }
                        // A job with a posting code outside the machine, work-time and setup
                        // families gets no pair and is not counted in the result.
                        if ((complementBookingCode == VVPDCPostingCodeEnum.None) || (normalPostingCode == VVPDCPostingCodeEnum.None))
                            continue;
                        // Neue Stop/Clock-Out/Check-Out Buchung
                        PDCBookingDataTable dtNormal = BxPPSDataSet.Me.NewPDCBookingDataTable();
                        PDCBookingRow rNormal = dtNormal.NewPDCBookingRow();
                        // The normal row is set up with argument 1 here and the complement row
                        // with 2 further down, so the two rows of a pair are set up differently.
                        BxCoreUtility.SetCodeAndName(rNormal, 1, true);
                        rNormal.EmployeeID = item.EmployeeID;
                        rNormal.AllocationCode = item.AllocationCode;
                        rNormal.PostingDate = now.Date;
                        // Only hour and minute go into PostingTime. The duration below is still
                        // measured to the full timestamp, including seconds.
                        rNormal.PostingTime = new BxTime(now.Hour, now.Minute);
                        rNormal.PostingCode = normalPostingCode;
                        rNormal.CompletedQuantity = 0.0M;
                        rNormal.RejectedQuantity = 0.0M;
                        rNormal.ProductionOrderOperationID = item.ProductionOrderOperationID;
                        rNormal.ProductionOrderDocNum = item.ProductionOrderDocNum;
                        rNormal.ProductionOrderDocEntry = item.ProductionOrderDocEntry;
                        rNormal.ProductionOrderDocLine = item.ProductionOrderDocLine;
                        rNormal.OperationCode = item.OperationCode;
                        rNormal.WorkCenter = item.WorkCenter;
                        // Duration runs from the open job's own posting date and time to now, in
                        // seconds. Example: an open job posted at 08:15 and a now of 10:45:30 give
                        // 2 h 30 min 30 s, that is 9030 seconds. The same value is stored as both
                        // machine and person duration.
                        DateTime prevDate = BxCoreUtility.JoinDateTimeComposite(item.PostingDate, item.PostingTime);
                        TimeSpan span = now - prevDate;
                        decimal dur = BxCoreUtility.DoubleToDecimal(span.TotalSeconds);
                        rNormal.MachineDuration = dur;
                        rNormal.PersonDuration = dur;
                        dtNormal.AddPDCBookingRow(rNormal);
                        // Neue Start/Clock-In/Check-In Buchung
                        PDCBookingDataTable dtCompl = BxPPSDataSet.Me.NewPDCBookingDataTable();
                        PDCBookingRow rCompl = dtCompl.NewPDCBookingRow();
                        // The complement row is filled from the normal row by CloneRowTyped. The
                        // lines after it set its own code and name, its posting code, and zero
                        // durations.
                        BxCoreUtility.CloneRowTyped(rNormal, rCompl);
                        BxCoreUtility.SetCodeAndName(rCompl, 2, true);
                        rCompl.PostingCode = complementBookingCode;
                        rCompl.MachineDuration = 0.0M;
                        rCompl.PersonDuration = 0.0M;
                        dtCompl.AddPDCBookingRow(rCompl);
                        // The normal row is written before its complement. Both writes go through
                        // the shared transaction, and count rises once per pair, not once per row.
                        this.PDCBookingCreateInner(dal, tx, rNormal);
                        this.PDCBookingCreateInner(dal, tx, rCompl);
                        count++;
                    }
                    // Commit happens only after every job has been handled. An exception in any
                    // job rolls back every pair written in this call.
                    tx.Commit();
                    return count;
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    // The original exception is kept as the inner exception beneath a fixed
                    // message that names this method.
                    throw new Exception("Error in PDCBookingsBreakActiveForEmployeeID", ex);
                }
            } // using
        }
        /// <summary>
        /// Same as the four-argument version with performComplete false, so each pair restarts the
        /// job with a start or clock-in code rather than a stop code.
        /// </summary>
        public virtual int PDCBookingsBreakActiveForEmployeeID(BxDBConnectionParams session, int empID, List<string> operationIDsToExclude)
        {
            return this.PDCBookingsBreakActiveForEmployeeID(session, empID, operationIDsToExclude, false);
        }
        /// <summary>
        /// Returns all bookings of one operation ID ordered by posting date and then time. When the
        /// includeUndone flag is false, undone bookings are left out.
        /// </summary>
        [InterfaceForPDCImporter]
        public virtual PDCBookingDataTable PDCBookingsQueryByProdOrderOperationCode(BxDBConnectionParams session, string prodOrderOpCode, bool includeUndone)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    // Builds the equality filter on the operation ID. The IsUndone condition is
                    // appended with AND only when undone bookings are to be left out.
                    string filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.ProductionOrderOperationIDColumn, prodOrderOpCode);
                    if (!includeUndone)
                        filter += " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.IsUndoneColumn, false);
                    // Column names are quoted through QDBColumnName and joined with a comma,
                    // giving an order by posting date and then by posting time within a date.
                    string sort = BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.PostingDateColumn) + ", " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.PostingTimeColumn);
                    PDCBookingDataTable dt = dal.PDCBookingsQuery(tx, filter, sort);
                    tx.Commit();
                    return dt;
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    // Rethrows with the same message and keeps the original exception as the inner
                    // exception. The rollback runs first so the read-only transaction is closed
                    // before the using blocks dispose.
                    throw new Exception(ex.Message, ex);
                }
            } // using
        }
        /// <summary>
        /// Wraps the in-transaction variant in its own write transaction. A null or empty list
        /// returns at once, without opening a DAL module or a transaction.
        /// </summary>
        public virtual void PDCBookingsSetOrphanForRequirementCodes(BxDBConnectionParams session, List<string> requirementCodes, bool includeUndone)
        {
            if ((requirementCodes == null) || (requirementCodes.Count == 0))
                return;
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = this.StartADONETTransaction(dal, session))
            {
                try
                {
                    // All lookups and the update run in this one transaction, so the commit either
                    // applies every orphan flag or none.
                    PDCBookingsSetOrphanForRequirementCodesInTransaction(requirementCodes, includeUndone, tx);
                    tx.Commit();
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            } // using
        }
        /// <summary>
        /// Caller owns the transaction and must commit or roll back. Works in two steps: first it
        /// collects the codes of bookings whose allocation belongs to one of the requirement codes,
        /// then it updates those bookings by code.
        /// </summary>
        public void PDCBookingsSetOrphanForRequirementCodesInTransaction(List<string> requirementCodes, bool includeUndone, BxIADONETTransaction tx)
        {
            if (requirementCodes.Count > 0)
            {
                // Links each booking to its resource allocation through the allocation code,
                // keeping only allocations whose requirement code is in the given list.
                string sql = "SELECT " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.CodeColumn) + " as Code " +
                    " FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.PDCBooking) +
                    " JOIN " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ResourceAllocation) +
                        " ON " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.AllocationCodeColumn, BxPPSDataSet.Me.ResourceAllocation.CodeColumn) +
                    " WHERE " + BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ResourceAllocation.RequirementCodeColumn, requirementCodes);
                if (!includeUndone)
                    sql += " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.IsUndoneColumn, false);
                List<string> codes = new List<string>();
                using (TxISQLRecordset r = tx.GetRecordset(sql))
                {
                    while (!r.EoF)
                    {
                        string code = r.GetFieldString("Code");
                        // Each booking code is added to the list only once, so the IN clause of
                        // the update holds no repeats.
                        if (!codes.Contains(code))
                            codes.Add(code);
                        r.MoveNext();
                    }
                } // using

                // When no booking matches, no UPDATE statement is sent.
                if (codes.Count > 0)
                {
                    // Clears the allocation code and operation ID and sets IsOrphan to true. After
                    // this, the bookings no longer match queries by operation ID such as the ones
                    // further down.
                    sql = "UPDATE " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.PDCBooking) +
                        " SET " + BxCoreUtility.ClauseEQForUpdate(BxPPSDataSet.Me.PDCBooking.AllocationCodeColumn, null) +
                            ", " + BxCoreUtility.ClauseEQForUpdate(BxPPSDataSet.Me.PDCBooking.ProductionOrderOperationIDColumn, null) +
                            ", " + BxCoreUtility.ClauseEQForUpdate(BxPPSDataSet.Me.PDCBooking.IsOrphanColumn, true) +
                        " WHERE " + BxCoreUtility.ClauseIN(BxPPSDataSet.Me.PDCBooking.CodeColumn, codes);
                    // The UPDATE is issued through GetRecordset, and the recordset it returns is
                    // disposed straight away without being read.
                    using (TxISQLRecordset r = tx.GetRecordset(sql)) { }
                }
            }
        }
        public virtual DataSet MultiQuery(BxDBConnectionParams session)        
        {            
            try
            {
                throw new Exception(L.NotImplemented);
            }
            catch (Exception ex)
            {
                this.HandleException(ex);
                return null;
            }
        }

        public virtual ReasonCodesDataTable PDCProblemCodesQuery(BxDBConnectionParams session)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    // Null is passed as both filter and sort, so the DAL query is not narrowed or
                    // ordered by this method.
                    ReasonCodesDataTable dt = dal.PDCProblemCodesQuery(tx, null, null);
                    tx.Commit();
                    return dt;
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            } // using
        }

        public virtual PDCProductQuantitiesDataTable PDCProductQuantitiesQueryByBookingCodes(BxDBConnectionParams session, List<string> bookingCodes)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    // Selects quantity lines for any of the given booking codes, ordered by
                    // product line ID. The sort uses the bare column name, not a
                    // QDBColumnName-quoted name.
                    string filter = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.PDCProductQuantities.BookingCodeColumn, bookingCodes);
                    string sort = BxPPSDataSet.Me.PDCProductQuantities.ProductionOrderProductLineIDColumn.ColumnName;
                    PDCProductQuantitiesDataTable dt = dal.PDCProductQuantitiesQueryWithTransient(tx, filter, sort);
                    tx.Commit();
                    return dt;
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            } // using
        }
        public virtual PDCProductQuantitiesDataTable PDCProductQuantitiesQueryByBookingCode(BxDBConnectionParams session, string bookingCode)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    // Single-code variant. The filter is built by hand as column name, equals
                    // sign, and the code formatted by ToSQLString.
                    string filter = BxPPSDataSet.Me.PDCProductQuantities.BookingCodeColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(bookingCode);
                    string sort = BxPPSDataSet.Me.PDCProductQuantities.ProductionOrderProductLineIDColumn.ColumnName;
                    PDCProductQuantitiesDataTable dt = dal.PDCProductQuantitiesQueryWithTransient(tx, filter, sort);
                    tx.Commit();
                    return dt;
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            } // using
        }

        public virtual PDCMaterialQuantitiesDataTable PDCMaterialQuantitiesQueryByBookingCodes(BxDBConnectionParams session, List<string> bookingCodes)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    // Material counterpart of the product query by several booking codes, ordered
                    // by material line ID.
                    string filter = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.PDCMaterialQuantities.BookingCodeColumn, bookingCodes);
                    string sort = BxPPSDataSet.Me.PDCMaterialQuantities.ProductionOrderMaterialLineIDColumn.ColumnName;
                    PDCMaterialQuantitiesDataTable dt = dal.PDCMaterialQuantitiesQueryWithTransient(tx, filter, sort);
                    tx.Commit();
                    return dt;
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            } // using
        }

        public virtual PDCMaterialQuantitiesDataTable PDCMaterialQuantitiesQueryByBookingCodesAndItemCode(BxDBConnectionParams session, List<string> bookingCodes, string itemCode)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    // The filter logic lives in the static inner method, so the same query can
                    // also run inside a caller's transaction.
                    PDCMaterialQuantitiesDataTable dt = PDCMaterialQuantitiesQueryByBookingCodesAndItemCodeInner(bookingCodes, itemCode, dal, tx);
                    tx.Commit();
                    return dt;
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            } // using
        }

        private static PDCMaterialQuantitiesDataTable PDCMaterialQuantitiesQueryByBookingCodesAndItemCodeInner(List<string> bookingCodes, string itemCode, BxPPSDALModule dal, BxIADONETTransaction tx)
        {
            // Both conditions must hold: the material code equals itemCode, and the booking code
            // is in the list.
            string filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCMaterialQuantities.MaterialCodeColumn, itemCode) + " AND " + BxCoreUtility.ClauseIN(BxPPSDataSet.Me.PDCMaterialQuantities.BookingCodeColumn, bookingCodes);
            string sort = BxPPSDataSet.Me.PDCMaterialQuantities.ProductionOrderMaterialLineIDColumn.ColumnName;
            PDCMaterialQuantitiesDataTable dt = dal.PDCMaterialQuantitiesQueryWithTransient(tx, filter, sort);
            return dt;
        }

        public virtual PDCMaterialQuantitiesDataTable PDCMaterialQuantitiesQueryByBookingCode(BxDBConnectionParams session, string bookingCode)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    // Delegates to the _InTX helper, which needs the DAL module and transaction
                    // opened here.
                    PDCMaterialQuantitiesDataTable dt = PDCMaterialQuantitiesQueryByBookingCode_InTX(bookingCode, dal, tx);
                    tx.Commit();
                    return dt;
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            } // using
        }
        private PDCMaterialQuantitiesDataTable PDCMaterialQuantitiesQueryByBookingCode_InTX(string bookingCode, BxPPSDALModule dal, BxIADONETTransaction tx)
        {
            // Exact match on one booking code, ordered by material line ID.
            string filter = BxPPSDataSet.Me.PDCMaterialQuantities.BookingCodeColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(bookingCode);
            string sort = BxPPSDataSet.Me.PDCMaterialQuantities.ProductionOrderMaterialLineIDColumn.ColumnName;
            PDCMaterialQuantitiesDataTable dt = dal.PDCMaterialQuantitiesQueryWithTransient(tx, filter, sort);
            return dt;
        }



        /// <summary>
        /// Works in two steps. It first finds the bookings for the work center and operation ID,
        /// then queries that booking's lines for the given material line ID, one query per booking.
        /// Every line found is copied into one new table, so the result gathers rows from all those
        /// separate queries.
        /// </summary>
        public virtual PDCMaterialQuantitiesDataTable PDCMaterialQuantitiesQueryByMaterialBxIDAndWorkCenterAndOperationID(BxDBConnectionParams session, string materialBxID, string workcenterCode, string operationID, bool includeUndone)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    PDCMaterialQuantitiesDataTable dt = BxPPSDataSet.Me.NewPDCMaterialQuantitiesDataTable();
                    // The filter is on booking columns and does not mention materials. Undone
                    // bookings are dropped here when includeUndone is false, and with them all of
                    // their material lines.
                    string filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.WorkCenterColumn, workcenterCode) + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.ProductionOrderOperationIDColumn, operationID);
                    if (!includeUndone)
                        filter += " AND " + ClauseEQ(BxPPSDataSet.Me.PDCBooking.IsUndoneColumn, false);
                    PDCBookingDataTable bookings = dal.PDCBookingsQuery(tx, filter, null);
                    foreach (PDCBookingRow b in bookings)
                    {
                        // The materialBxID argument is compared with the
                        // ProductionOrderMaterialLineID column, and b.Code with the booking code
                        // column. Both values pass through ToSQLString.
                        filter = BxPPSDataSet.Me.PDCMaterialQuantities.ProductionOrderMaterialLineIDColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(materialBxID) +
                                " AND " + BxPPSDataSet.Me.PDCMaterialQuantities.BookingCodeColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(b.Code);
                        PDCMaterialQuantitiesDataTable pq = dal.PDCMaterialQuantitiesQueryWithTransient(tx, filter, null);
                        foreach (PDCMaterialQuantitiesRow p in pq)
                        {
                            PDCMaterialQuantitiesRow cloned = dt.NewPDCMaterialQuantitiesRow();
                            // Each row is copied into a row of dt, not added directly, because it
                            // belongs to the table returned by its own per-booking query.
                            BxCoreUtility.CloneRowTyped(p, cloned);
                            dt.AddPDCMaterialQuantitiesRow(cloned);
                        }
                    }

                    tx.Commit();
                    return dt;
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            } // using
        }

        /// <summary>
        /// Sums UsedQuantity over the material lines of the non-undone bookings for this material
        /// line, work center and operation. Example: lines with 2.5 and 4.0 give 6.5. No matching
        /// lines give 0.
        /// </summary>
        public virtual decimal PDCMaterialQuantitiesGetTotalBookedQuantity(BxDBConnectionParams session, string materialID, string workcenterCode, string operationID)
        {
            decimal retValue = 0.0M;
            // Runs in its own read-only transaction through the query method, with includeUndone
            // fixed to false.
            PDCMaterialQuantitiesDataTable dt = this.PDCMaterialQuantitiesQueryByMaterialBxIDAndWorkCenterAndOperationID(session, materialID, workcenterCode, operationID, false);
            foreach (PDCMaterialQuantitiesRow row in dt)
            {
                retValue += row.UsedQuantity;
            }
            return retValue;
        }


        /// <summary>
        /// Product counterpart of the material query above. It first finds bookings by work center
        /// and operation ID, then runs one query per booking for lines whose
        /// ProductionOrderProductLineID equals productBxID. Copies of those lines are gathered into
        /// one new table.
        /// </summary>
        public virtual PDCProductQuantitiesDataTable PDCProductQuantitiesQueryByProductBxIDAndWorkCenterAndOperationID(BxDBConnectionParams session, string productBxID, string workcenterCode, string operationID, bool includeUndone)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    PDCProductQuantitiesDataTable dt = BxPPSDataSet.Me.NewPDCProductQuantitiesDataTable();
                    // Undone bookings are filtered out here when includeUndone is false, so their
                    // product lines never reach the per-booking query.
                    string filter = ClauseEQ(BxPPSDataSet.Me.PDCBooking.WorkCenterColumn, workcenterCode) + " AND " + ClauseEQ(BxPPSDataSet.Me.PDCBooking.ProductionOrderOperationIDColumn, operationID);
                    if (!includeUndone)
                        filter += " AND " + ClauseEQ(BxPPSDataSet.Me.PDCBooking.IsUndoneColumn, false);
                    PDCBookingDataTable bookings = dal.PDCBookingsQuery(tx, filter, null);
                    foreach (PDCBookingRow b in bookings)
                    {
                        filter = BxPPSDataSet.Me.PDCProductQuantities.ProductionOrderProductLineIDColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(productBxID) + 
                                " AND " + BxPPSDataSet.Me.PDCProductQuantities.BookingCodeColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(b.Code);
                        PDCProductQuantitiesDataTable pq = dal.PDCProductQuantitiesQueryWithTransient(tx, filter, null);
                        foreach(PDCProductQuantitiesRow p in pq)
                        {
                            PDCProductQuantitiesRow cloned = dt.NewPDCProductQuantitiesRow();
                            // The row is copied into dt because it comes from a table that belongs
                            // to another query.
                            BxCoreUtility.CloneRowTyped(p, cloned);
                            dt.AddPDCProductQuantitiesRow(cloned);
                        }
                    }

                    tx.Commit();
                    return dt;
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            } // using
        }

        /// <summary>
        /// Opens a read-only transaction around the Inner variant and returns its sum unchanged.
        /// </summary>
        public virtual decimal TotalCompletedOrRejectedQuantityBookedForWorkCenterAndOperationID(BxDBConnectionParams session, string workcenterCode, string operationID, bool isRejected, bool includeProcessedBookings, bool includeUndone)
        {
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    decimal retVal = TotalCompletedOrRejectedQuantityBookedForWorkCenterAndOperationIDInner(dal, tx, workcenterCode, operationID, isRejected, includeProcessedBookings, includeUndone);
                    tx.Commit();
                    return retVal;
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            } // using
        }

        /// <summary>
        /// Sums either RejectedQuantity or CompletedQuantity, depending on isRejected, over the
        /// bookings that match the work center and operation ID. It uses the DAL module and
        /// transaction passed in by the caller.
        /// </summary>
        public virtual decimal TotalCompletedOrRejectedQuantityBookedForWorkCenterAndOperationIDInner(BxPPSDALModule dal, BxIADONETTransaction tx, string workcenterCode, string operationID, bool isRejected, bool includeProcessedBookings, bool includeUndone)
        {
            string filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.WorkCenterColumn, workcenterCode) + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.ProductionOrderOperationIDColumn, operationID);
            if (!includeUndone)
                filter += " AND " + ClauseEQ(BxPPSDataSet.Me.PDCBooking.IsUndoneColumn, false);
            PDCBookingDataTable bookings = dal.PDCBookingsQuery(tx, filter, null);

            decimal retVal = 0.0M;
            foreach (PDCBookingRow b in bookings)
            {
                // A booking whose InventoryProcessState is not None is counted only when
                // includeProcessedBookings is true. Example: completed quantities of 5 (state
                // None) and 3 (another state) give 5 without processed bookings and 8 with them.
                // No matching bookings give 0.
                if((includeProcessedBookings) || (b.InventoryProcessState == VVPDCProcessStateEnum.None))
                {
                    if (isRejected)
                        retVal += b.RejectedQuantity;
                    else
                        retVal += b.CompletedQuantity;
                }
            }

            return retVal;
        }

    }
}
