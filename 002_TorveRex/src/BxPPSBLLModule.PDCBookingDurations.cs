/*
 * Reads shop-floor booking rows (PDCBooking) and serial/batch rows and turns them into totals:
 * summed quantities, summed machine durations, elapsed job time net of breaks, setup or teardown
 * time since its last start, and a remaining duration that includes break time. Each public method
 * gets a DAL module for the session from BxPPS_DALModulesManager, opens a read-only ADO.NET
 * transaction on it, builds a SQL filter by joining column clauses with AND, queries, and computes
 * in memory. On failure it rolls back and rethrows with the original exception as the inner one.
 * PDCBookingGetDurationRemaining calls PDCBookingGetLast and then
 * PDCBookingsGetUnprocessedBreakedDuration, which runs on the caller's dal and tx rather than
 * opening its own. Posting date and time sit in separate columns, so the sorts and range filters
 * here pair the two.
 */
using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxPPSDataSets;
using PPS = BxPPSDataSets.BxPPSDataSet;
using BxPPSDALModules;
using BxPPS_DAL;
using BxLibCore;
using BxPPSLocalization;
using BxModuleBase = BxDALInterfaces.BxModuleBase;
using BxDBConnectionParams = BxDALInterfaces.BxDBConnectionParams;
using BxIADONETTransaction = BxDALInterfaces.BxIADONETTransaction;

namespace TorveRex
{
    /// <summary>
    /// BLL module - baseclass.
    /// </summary>
    public partial class BxPPSBLLModule : BxDALInterfaces.BxBLLModule
    {
        /// <summary>
        /// Get the total completed or rejected quantity for a workcenter and an operation.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="workcenterCode"></param>
        /// <param name="operationID"></param>
        /// <param name="isRejected"></param>
        /// <param name="includeProcessedBookings">If false, only unprocessed bookings will be included.</param>
        /// <param name="postingCode"></param>
        /// <returns></returns>
        public virtual decimal TotalCompletedOrRejectedQuantityBookedForWorkCenterAndOperationIDAndPostingCode(
            BxDBConnectionParams session, string workcenterCode, string operationID, bool isRejected,
            bool includeProcessedBookings, bool includeUndone,
            BxPPSDataSet.VVPDCPostingCodeEnum postingCode)
        {
            // The DAL module is disposed when this using block ends, after the nested transaction
            // block has already closed.
            using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                // The read-only transaction wraps the single query so the rows come from one
                // consistent read.
                using (var tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        // The filter matches work center, operation ID and one posting code; ToInt
                        // turns the enum into the stored integer for the comparison.
                        string filter = PPS.Me.PDCBooking.WorkCenterColumn.ClauseEQ(workcenterCode) +
                            " AND " + PPS.Me.PDCBooking.ProductionOrderOperationIDColumn.ClauseEQ(operationID) +
                            " AND " + PPS.Me.PDCBooking.PostingCodeColumn.ClauseEQ(PPS.VVPDCPostingCode.ToInt(postingCode));
                        // Undone bookings are dropped in SQL unless includeUndone is true; with
                        // true, no IsUndone clause is added at all.
                        if (!includeUndone)
                            filter = filter + " AND " + BxModuleBase.ClauseEQ(PPS.Me.PDCBooking.IsUndoneColumn, false);
                        // All matching rows are loaded; the processed-state test and the summing
                        // happen in memory below.
                        BxPPSDataSet.PDCBookingDataTable bookings = dal.PDCBookingsQuery(tx, filter);
                        decimal result = 0.0m;
                        foreach (BxPPSDataSet.PDCBookingRow x in bookings)
                        {
                            // When includeProcessedBookings is false, a row counts only if its
                            // InventoryProcessState is NeedProcessing; every other state is
                            // skipped.
                            if (includeProcessedBookings || x.InventoryProcessState == PPS.VVPDCProcessStateEnum.NeedProcessing)
                            {
                                // Example: two counted rows with completed 5 and 3 and rejected 1
                                // and 0 give 8 when isRejected is false and 1 when it is true.
                                if (isRejected)
                                    result += x.RejectedQuantity;
                                else
                                    result += x.CompletedQuantity;
                            }
                        }
                        // Commit only ends the read-only transaction before the result goes back;
                        // nothing was written.
                        tx.Commit();
                        return result;
                    }
                    catch (Exception e)
                    {
                        tx.Rollback();
                        // The rethrown exception keeps the original message and carries the
                        // original exception as its inner one.
                        throw new Exception(e.Message, e);
                    }
                }
            }
        }
        /// <summary>
        /// Retourne le temps d'operation total déclaré (en heure, 0.0 par défaut).
        /// </summary>
        /// <param name="session"></param>
        /// <param name="workcenterCode"></param>
        /// <param name="operationID"></param>
        /// <param name="includeSetup"></param>
        /// <param name="includeJob"></param>
        /// <param name="includeTeardown"></param>
        /// <returns></returns>
        public virtual decimal TotalDurationBookedForWorkCenterAndOperationID(
            BxDBConnectionParams session, string workcenterCode, string operationID,
            bool includeSetup, bool includeJob, bool includeTeardown, bool includeUndone)
        {
            using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        // Unlike the quantity total, no posting code is filtered; every booking
                        // for the work center and operation can contribute.
                        string filter = PPS.Me.PDCBooking.WorkCenterColumn.ClauseEQ(workcenterCode) +
                            " AND " + PPS.Me.PDCBooking.ProductionOrderOperationIDColumn.ClauseEQ(operationID);
                        // Undone rows are excluded unless includeUndone is true.
                        if (!includeUndone)
                            filter = filter + " AND " + PPS.Me.PDCBooking.IsUndoneColumn.ClauseEQ(false);
                        BxPPSDataSet.PDCBookingDataTable bookings = dal.PDCBookingsQuery(tx, filter);
                        decimal result = 0m;
                        foreach (BxPPSDataSet.PDCBookingRow x in bookings)
                        {
                            // The three checks are independent, so a row flagged as more than one
                            // kind is skipped if any one of its kinds is excluded. Example: with
                            // includeSetup false, a row flagged both setup and job is left out
                            // even if includeJob is true.
                            if (!includeSetup && x.IsSetupBooking)
                                continue;
                            if (!includeJob && x.IsJobBooking)
                                continue;
                            if (!includeTeardown && x.IsTeardownBooking)
                                continue;
                            // A row with none of the three flags is always added, whatever the
                            // include flags are.
                            result += x.MachineDuration;
                        }
                        // Commit closes the read-only transaction; it saves nothing.
                        tx.Commit();
                        return result;
                    }
                    catch (Exception e)
                    {
                        tx.Rollback();
                        throw new Exception(e.Message, e);
                    }
                }
            }
        }
        /// <summary>
        /// Retourne la durée d'usinage          calculée ndepuis  la déclaration de fin de réglage jusqu'à maintenant (Fn).
        /// </summary>
        /// <param name="session"></param>
        /// <param name="currentDateAndTime"></param>
        /// <param name="workcenterCode"></param>
        /// <param name="productionOrderOperationID"></param>
        /// <returns></returns>
        [InterfaceForPDCImporter]
        public virtual decimal PDCBookingGetJobDurationSinceLastJobBooking(BxDBConnectionParams session, DateTime currentDateAndTime, string workcenterCode, string productionOrderOperationID)
        {
            using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        // No IsUndone clause is applied here, so undone bookings take part in the
                        // scan below.
                        String filter = PPS.Me.PDCBooking.ProductionOrderOperationIDColumn.ClauseEQ(productionOrderOperationID) +
                            " AND " + PPS.Me.PDCBooking.WorkCenterColumn.ClauseEQ(workcenterCode);

                        // The ascending date-then-time order matters: the loop keeps overwriting
                        // lastJobBooking, so the chronologically latest matching row is the one
                        // left at the end.
                        String sort =
                            BxCoreUtility.DBColumnName(PPS.Me.PDCBooking.PostingDateColumn) + ", "
                            + BxCoreUtility.DBColumnName(PPS.Me.PDCBooking.PostingTimeColumn);

                        // The query runs straight on the transaction with the filter and sort, not
                        // through a DAL query method.
                        PPS.PDCBookingDataTable bookings =
                            tx.QueryDataTable<PPS.PDCBookingDataTable>(filter, sort);

                        decimal result;

                        // No bookings at all gives zero job time.
                        if (bookings == null || bookings.Count == 0)
                        {
                            result = 0.0m;
                        }
                        else
                        {
                            PPS.PDCBookingRow lastJobBooking = null;
                            // Accumulates the time of every measured job break found in the scan.
                            TimeSpan pauseDuration = new TimeSpan(0);

                            foreach (PPS.PDCBookingRow row in bookings)
                            {
                                // Only the three job codes update lastJobBooking and only
                                // GoToJobBreak adds pause time; every other posting code is
                                // ignored.
                                switch (row.PostingCode)
                                {
                                    case PPS.VVPDCPostingCodeEnum.StartProductionJob:
                                    case PPS.VVPDCPostingCodeEnum.PauseJob:
                                    case PPS.VVPDCPostingCodeEnum.ResumeJob:
                                        lastJobBooking = row;
                                        break;
                                    case PPS.VVPDCPostingCodeEnum.GoToJobBreak:
                                        // A break row whose MachineDuration is empty is measured
                                        // from the GoToJob row that FindPreviousRowByPostingCode
                                        // returns for it, up to the break row itself; if that
                                        // lookup returns null the break adds nothing.
                                        if (row.MachineDuration.IsEmpty())
                                        {
                                            var previousBooking = bookings.FindPreviousRowByPostingCode(row, PPS.VVPDCPostingCodeEnum.GoToJob);
                                            if (previousBooking != null)
                                            {
                                                DateTime start = BxCoreUtility.JoinDateTimeComposite(previousBooking.PostingDate, previousBooking.PostingTime);
                                                DateTime end = BxCoreUtility.JoinDateTimeComposite(row.PostingDate, row.PostingTime);
                                                // Several breaks add up. Example: breaks of 10 and
                                                // 15 minutes give a pauseDuration of 25 minutes.
                                                pauseDuration = pauseDuration.Add(end - start);
                                            }
                                        }
                                        break;
                                }
                            }

                            // lastJobBooking is set only by StartProductionJob, PauseJob or
                            // ResumeJob rows; if the order has bookings but none of those codes,
                            // it stays null here and the job time is zero.
                            if (lastJobBooking == null)
                            {
                                // The transaction is committed on this early exit as well, so both
                                // returns close it.
                                tx.Commit();
                                return 0.0m;
                            }
                            // Posting date and time are joined into one DateTime so they can be
                            // subtracted from currentDateAndTime.
                            DateTime lastJobBookingDateTime = BxCoreUtility.JoinDateTimeComposite(lastJobBooking.PostingDate, lastJobBooking.PostingTime);
                            // Example: last job booking at 08:00 with currentDateAndTime 10:30
                            // gives 2:30; with 20 minutes of pause the net duration is 2:10.
                            TimeSpan durationWithPause = currentDateAndTime - lastJobBookingDateTime;
                            TimeSpan duration = durationWithPause - pauseDuration;
                            // The value returned is in seconds: the 2:10 example gives 7800. A
                            // currentDateAndTime earlier than the last booking gives a negative
                            // number.
                            result = BxCoreUtility.DoubleToDecimal(duration.TotalSeconds);
                        }
                        tx.Commit();
                        return result;
                    }
                    catch (Exception e)
                    {
                        tx.Rollback();
                        throw new Exception(e.Message, e);
                    }
                }
            }
        }
        /// <summary>
        /// Get the total machine setup duration so far since last start setup.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="workcenterCode"></param>
        /// <param name="productionOrderOperationID"></param>
        /// <returns></returns>
        public virtual decimal ProdOrderOperationGetTotalSetupOrTeardownTimeBookedSinceLastStartSetupOrTeardown(
            BxDBConnectionParams session, string workcenterCode, string productionOrderOperationID, bool isSetup)
        {
            using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        // Codes are collected as integers because they feed a SQL IN clause.
                        List<int> postingCodes = new List<int>();
                        if (isSetup)
                        {
                            // start, pause, resume, go to setup, go to break inside setup
                            postingCodes.Add(PPS.VVPDCPostingCode.ToInt(PPS.VVPDCPostingCodeEnum.StartMachineSetup));
                            postingCodes.Add(PPS.VVPDCPostingCode.ToInt(PPS.VVPDCPostingCodeEnum.PauseSetup));
                            postingCodes.Add(PPS.VVPDCPostingCode.ToInt(PPS.VVPDCPostingCodeEnum.ResumeSetup));
                            postingCodes.Add(PPS.VVPDCPostingCode.ToInt(PPS.VVPDCPostingCodeEnum.GoToSetup));
                            postingCodes.Add(PPS.VVPDCPostingCode.ToInt(PPS.VVPDCPostingCodeEnum.GoToSetupBreak));
                        }
                        else
                        {
                            // start, pause, resume, go to teardown, go to break inside teardown
                            postingCodes.Add(PPS.VVPDCPostingCode.ToInt(PPS.VVPDCPostingCodeEnum.StartTeardown));
                            postingCodes.Add(PPS.VVPDCPostingCode.ToInt(PPS.VVPDCPostingCodeEnum.PauseTeardown));
                            postingCodes.Add(PPS.VVPDCPostingCode.ToInt(PPS.VVPDCPostingCodeEnum.ResumeTeardown));
                            postingCodes.Add(PPS.VVPDCPostingCode.ToInt(PPS.VVPDCPostingCodeEnum.GoToTeardown));
                            postingCodes.Add(PPS.VVPDCPostingCode.ToInt(PPS.VVPDCPostingCodeEnum.GoToTeardownBreak));
                        }

                        // Starts at zero, so a work center and operation with no matching bookings
                        // returns zero.
                        decimal setupTimeSincelastStart = 0.0m;

                        string filter = PPS.Me.PDCBooking.WorkCenterColumn.ClauseEQ(workcenterCode) +
                            " AND " + PPS.Me.PDCBooking.ProductionOrderOperationIDColumn.ClauseEQ(productionOrderOperationID) +
                            " AND " + PPS.Me.PDCBooking.PostingCodeColumn.ClauseIN(postingCodes) +
                            " AND " + PPS.Me.PDCBooking.IsUndoneColumn.ClauseEQ(false);
                        // Newest bookings come first, so the loop below walks backwards in time
                        // from the latest posting.
                        string sortSql = PPS.Me.PDCBooking.PostingDateColumn.QDBColumnName() + " DESC , " +
                                         PPS.Me.PDCBooking.PostingTimeColumn.QDBColumnName() + " DESC ";
                        // Bookings with the same date and time are ordered by Code, left-padded
                        // with zeros to 8 characters so numeric codes of different length sort by
                        // value: "9" becomes "00000009" and falls after "00000010" in descending
                        // order. HANA uses lpad; the other branch builds the same padding with
                        // RIGHT and REPLICATE.
                        sortSql += BxCoreUtility.DBTYPE_HANA ? ", lpad(" + PPS.Me.PDCBooking.CodeColumn.QDBColumnName() + ", 8, '0') DESC " : ", RIGHT(REPLICATE('0', " + 8 + ") + " + PPS.Me.PDCBooking.CodeColumn.DBColumnName() + ", " + 8 + ") DESC ";
                        PPS.PDCBookingDataTable bookings = dal.PDCBookingsQuery(tx, filter, sortSql);

                        // Sums MachineDuration from the newest row backwards and stops right after
                        // the first start row, so that start row's own duration is included.
                        // Example: newest first Resume 10, Pause 15, Start 5 gives 30; if no start
                        // row exists, every matching row is summed.
                        foreach (PPS.PDCBookingRow x in bookings)
                        {
                            setupTimeSincelastStart += x.MachineDuration;
                            // Both start codes are tested, but the IN filter only lets in the
                            // codes of the selected phase, so only that phase's start can stop the
                            // loop.
                            if (x.PostingCode == PPS.VVPDCPostingCodeEnum.StartMachineSetup ||
                                x.PostingCode == PPS.VVPDCPostingCodeEnum.StartTeardown)
                                break;
                        }

                        return setupTimeSincelastStart;
                    }
                    catch (Exception e)
                    {
                        tx.Rollback();
                        throw new Exception(e.Message, e);
                    }
                }
            }
        }
        /// <summary>
        /// Retourne la durée restante pour terminer l'opération.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="workCenterCode"></param>
        /// <param name="productionOrderOperationID"></param>
        /// <param name="now"></param>
        /// <param name="bookingCode"></param>
        /// <returns></returns>
        public virtual TimeSpan PDCBookingGetDurationRemaining(BxDBConnectionParams session,
            string workCenterCode, string productionOrderOperationID, DateTime now,
            PPS.VVPDCPostingCodeEnum bookingCode)
        {
            using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        // Zero stays the base when no last booking is found, so the result is then
                        // only the break time added below.
                        TimeSpan result = new TimeSpan(0);

                        // PDCBookingGetLast receives the session, not this transaction; the fourth
                        // argument is passed as false.
                        PPS.PDCBookingRow last = PDCBookingGetLast(session, workCenterCode, productionOrderOperationID, false);
                        if (last != null)
                        {
                            // The posting timestamp is rebuilt with seconds set to zero, so
                            // elapsed time counts from the start of the posted minute. Example:
                            // posted 14:05, now 14:47:30 gives 42.5 minutes.
                            DateTime jPostingDate = new DateTime(last.PostingDate.Year, last.PostingDate.Month, last.PostingDate.Day, last.PostingTime.Hour, last.PostingTime.Minute, 0);
                            result = now.Subtract(jPostingDate);
                        }

                        // Only pause or resume codes add break time, and each picks its phase for
                        // the helper; any other booking code leaves the plain elapsed time.
                        if (bookingCode == PPS.VVPDCPostingCodeEnum.PauseSetup ||
                            bookingCode == PPS.VVPDCPostingCodeEnum.ResumeSetup)
                        {
                            result = result.Add(PDCBookingsGetUnprocessedBreakedDuration(dal, tx, workCenterCode, productionOrderOperationID, now, true, false, false));
                        }
                        else if (bookingCode == PPS.VVPDCPostingCodeEnum.PauseJob ||
                            bookingCode == PPS.VVPDCPostingCodeEnum.ResumeJob)
                        {
                            result = result.Add(PDCBookingsGetUnprocessedBreakedDuration(dal, tx, workCenterCode, productionOrderOperationID, now, false, true, false));
                        }
                        else if (bookingCode == PPS.VVPDCPostingCodeEnum.PauseTeardown ||
                            bookingCode == PPS.VVPDCPostingCodeEnum.ResumeTeardown)
                        {
                            result = result.Add(PDCBookingsGetUnprocessedBreakedDuration(dal, tx, workCenterCode, productionOrderOperationID, now, false, false, true));
                        }

                        return result;
                    }
                    catch (Exception e)
                    {
                        tx.Rollback();
                        throw new Exception(e.Message, e);
                    }
                }
            }
        }
        /// <summary>
        /// Sums break time for one phase since that phase's latest start, pause or resume booking.
        /// The flags are tested in the order setup, job, teardown and the first true one wins; if
        /// all are false the method throws. The time runs from that latest booking to the next goto
        /// booking, plus from each goto-break booking to the goto that follows it, counting only
        /// bookings up to now that have a zero MachineDuration and are not undone.
        /// </summary>
        protected virtual TimeSpan PDCBookingsGetUnprocessedBreakedDuration(BxPPSDALModule dal, BxIADONETTransaction tx,
            string workCenterCode, string productionOrderOperationID, DateTime now,
            bool isSetup, bool isJob, bool isTeardown)
        {
            // The five codes for the chosen phase: start, pause, resume, goto and goto-break.
            PPS.VVPDCPostingCodeEnum postingCodeStart, postingCodeBreak, postingCodeResume, postingCodeGoto, postingCodeGotoBreak;

            if (isSetup)
            {
                postingCodeStart = PPS.VVPDCPostingCodeEnum.StartMachineSetup;
                postingCodeBreak = PPS.VVPDCPostingCodeEnum.PauseSetup;
                postingCodeResume = PPS.VVPDCPostingCodeEnum.ResumeSetup;
                postingCodeGoto = PPS.VVPDCPostingCodeEnum.GoToSetup;
                postingCodeGotoBreak = PPS.VVPDCPostingCodeEnum.GoToSetupBreak;
            }
            else if (isJob)
            {
                postingCodeStart = PPS.VVPDCPostingCodeEnum.StartProductionJob;
                postingCodeBreak = PPS.VVPDCPostingCodeEnum.PauseJob;
                postingCodeResume = PPS.VVPDCPostingCodeEnum.ResumeJob;
                postingCodeGoto = PPS.VVPDCPostingCodeEnum.GoToJob;
                postingCodeGotoBreak = PPS.VVPDCPostingCodeEnum.GoToJobBreak;
            }
            else if (isTeardown)
            {
                postingCodeStart = PPS.VVPDCPostingCodeEnum.StartTeardown;
                postingCodeBreak = PPS.VVPDCPostingCodeEnum.PauseTeardown;
                postingCodeResume = PPS.VVPDCPostingCodeEnum.ResumeTeardown;
                postingCodeGoto = PPS.VVPDCPostingCodeEnum.GoToTeardown;
                postingCodeGotoBreak = PPS.VVPDCPostingCodeEnum.GoToTeardownBreak;
            }
            else
                throw new Exception("PDCBookingsGetUnprocessedBreakedDuration can only be used as setup, job, or teardown.");

            TimeSpan durationBreak = new TimeSpan(0);

            // Only start, pause and resume codes take part in finding the anchor booking; goto
            // rows are looked up separately.
            List<int> postingCodes = new List<int>();
            postingCodes.Add(PPS.VVPDCPostingCode.ToInt(postingCodeStart));
            postingCodes.Add(PPS.VVPDCPostingCode.ToInt(postingCodeBreak));
            postingCodes.Add(PPS.VVPDCPostingCode.ToInt(postingCodeResume));

            string filter = PPS.Me.PDCBooking.WorkCenterColumn.ClauseEQ(workCenterCode) +
                " AND " + PPS.Me.PDCBooking.ProductionOrderOperationIDColumn.ClauseEQ(productionOrderOperationID) +
                " AND " + PPS.Me.PDCBooking.PostingCodeColumn.ClauseIN(postingCodes) +
                " AND " + PPS.Me.PDCBooking.IsUndoneColumn.ClauseEQ(false);
            string sortSql = PPS.Me.PDCBooking.PostingDateColumn.DBColumnName() + " DESC, " +
                PPS.Me.PDCBooking.PostingTimeColumn.DBColumnName() + " DESC ";
            // With a descending sort and a limit of 1, the single row returned is the latest
            // start, pause or resume booking.
            PPS.PDCBookingDataTable bookings =
                tx.QueryDataTable<PPS.PDCBookingDataTable>(filter, sortSql, 1);
            // Without such a booking there is nothing to measure, so the result is zero.
            if (bookings.Count == 0)
                return durationBreak;
            PPS.PDCBookingRow lastBooking = bookings[0];

            // Date and time are compared together: the time only decides when the date is equal.
            string rangeFilter = PPS.Me.PDCBooking.WorkCenterColumn.ClauseEQ(workCenterCode) +
                " AND " + PPS.Me.PDCBooking.ProductionOrderOperationIDColumn.ClauseEQ(productionOrderOperationID) +
                " AND (" + PPS.Me.PDCBooking.PostingDateColumn.ClauseGT(lastBooking.PostingDate) +
                " OR (" + PPS.Me.PDCBooking.PostingDateColumn.ClauseEQ(lastBooking.PostingDate) +
                " AND " + PPS.Me.PDCBooking.PostingTimeColumn.ClauseGE(lastBooking.PostingTime) + "))" +
                " AND (" + PPS.Me.PDCBooking.PostingDateColumn.ClauseLT(new DateTime(now.Year, now.Month, now.Day)) +
                " OR (" + PPS.Me.PDCBooking.PostingDateColumn.ClauseEQ(new DateTime(now.Year, now.Month, now.Day)) +
                " AND " + PPS.Me.PDCBooking.PostingTimeColumn.ClauseLE(new BxTime(now.Hour, now.Minute)) + "))" +
                " AND " + PPS.Me.PDCBooking.MachineDurationColumn.ClauseEQ(0.0m) +
                " AND " + PPS.Me.PDCBooking.IsUndoneColumn.ClauseEQ(false);

            // Goto bookings inside the window from the anchor booking up to now, with a zero
            // MachineDuration.
            filter = rangeFilter + " AND " + PPS.Me.PDCBooking.PostingCodeColumn.ClauseEQ(PPS.VVPDCPostingCode.ToInt(postingCodeGoto));
            PPS.PDCBookingDataTable brGotos =
                tx.QueryDataTable<PPS.PDCBookingDataTable>(filter);

            // Goto-break bookings in the same window; each one opens a break that the next goto
            // closes.
            filter = rangeFilter + " AND " + PPS.Me.PDCBooking.PostingCodeColumn.ClauseEQ(PPS.VVPDCPostingCode.ToInt(postingCodeGotoBreak));
            PPS.PDCBookingDataTable brGotoBreaks =
                tx.QueryDataTable<PPS.PDCBookingDataTable>(filter);

            // The first stretch runs from the anchor booking to the goto row that
            // FindNextRowByPostingCode returns for it from brGotos.
            PPS.PDCBookingRow nextGoto = brGotos.FindNextRowByPostingCode(lastBooking, postingCodeGoto);
            if (nextGoto != null)
            {
                DateTime st = BxCoreUtility.JoinDateTimeComposite(lastBooking.PostingDate, lastBooking.PostingTime);
                DateTime et = BxCoreUtility.JoinDateTimeComposite(nextGoto.PostingDate, nextGoto.PostingTime);
                TimeSpan ts = et - st;
                // Only non-negative spans are added, so a goto that lies earlier than its start
                // adds nothing.
                if (ts.TotalMinutes >= 0)
                    durationBreak = durationBreak.Add(ts);
            }

            // Each goto-break is paired with the goto returned after it. Example: a break at 10:00
            // followed by a goto at 10:12 adds 12 minutes; a break with no later goto adds
            // nothing.
            foreach (PPS.PDCBookingRow br in brGotoBreaks)
            {
                PPS.PDCBookingRow nextGotoAfterBreak = brGotos.FindNextRowByPostingCode(br, postingCodeGoto);
                if (nextGotoAfterBreak != null)
                {
                    DateTime st = BxCoreUtility.JoinDateTimeComposite(br.PostingDate, br.PostingTime);
                    DateTime et = BxCoreUtility.JoinDateTimeComposite(nextGotoAfterBreak.PostingDate, nextGotoAfterBreak.PostingTime);
                    TimeSpan ts = et - st;
                    if (ts.TotalMinutes >= 0)
                        durationBreak = durationBreak.Add(ts);
                }
            }

            // The total is the anchor-to-goto stretch plus every break-to-goto stretch.
            return durationBreak;
        }
        /// <summary>
        /// Always throws: the new exception carries the localized L.BLLException message, with the
        /// caught exception as its inner one.
        /// </summary>
        protected virtual void HandleException(Exception e)
        {
            throw new Exception(L.BLLException, e);
        }
        /// <summary>
        /// Charge les numéros de lot et de série utilisés pour le mouvement correspondant.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="serialBatchNumber"></param>
        /// <param name="itemCode"></param>
        /// <returns></returns>
        public virtual PPS.PDCSerialBatchDataTable SerialBatchNumberGetAllUsage(BxDBConnectionParams session, string serialBatchNumber, string itemCode)
        {
            using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        // The filter is built from plain column names and ToSQLString literals,
                        // and the 'Y' literal limits the rows to those marked IsForMaterial.
                        string filter = PPS.Me.PDCSerialBatch.SerialBatchNoColumn.ColumnName + " = " + serialBatchNumber.ToSQLString() +
                            " AND " + PPS.Me.PDCSerialBatch.ItemCodeColumn.ColumnName + " = " + itemCode.ToSQLString() +
                            " AND " + PPS.Me.PDCSerialBatch.IsForMaterialColumn.ColumnName + " = 'Y'";

                        // All matching serial/batch rows are returned; an empty table means the
                        // number was not used for that item.
                        PPS.PDCSerialBatchDataTable result = dal.PDCSerialBatchesQuery(tx, filter);
                        tx.Commit();
                        return result;
                    }
                    catch (Exception e)
                    {
                        tx.Rollback();
                        throw new Exception(e.Message, e);
                    }
                }
            }
        }
        /// <summary>
        /// Check whether bookings exist for a production order.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="productionOrderCode"></param>
        /// <param name="includeUndone"></param>
        /// <returns></returns>
        public virtual bool PDCBookingExistsByProductionOrder(
              BxDBConnectionParams session,
              int productionOrderCode,
              bool includeUndone)
        {
            using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        // The existence check, including how includeUndone is applied, is done
                        // entirely by the DAL method.
                        bool result = dal.PDCBookingExistsByProductionOrder(tx, productionOrderCode, includeUndone);
                        tx.Commit();
                        return result;
                    }
                    catch (Exception e)
                    {
                        tx.Rollback();
                        throw new Exception(e.Message, e);
                    }
                }
            }
        }
        /// <summary>
        /// Query bookings by ID.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public virtual PPS.PDCBookingDataTable PDCBookingTableQueryByID(BxDBConnectionParams session, string id)
        {
            using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (var tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        // Matches on the Code column; the result is a table, so callers get an
                        // empty table rather than null when nothing matches.
                        string filter = PPS.Me.PDCBooking.CodeColumn.ClauseEQ(id);
                        PPS.PDCBookingDataTable result = dal.PDCBookingsQuery(tx, filter);
                        tx.Commit();
                        return result;
                    }
                    catch (Exception e)
                    {
                        tx.Rollback();
                        throw new Exception(e.Message, e);
                    }
                }
            }
        }
        /// <summary>
        /// Query bookings pending for background stock processing.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="maximumDateTime"></param>
        /// <returns></returns>
        public virtual BxPPSDataSet.PDCBookingDataTable PDCBookingTableQueryProcessStateErrorRetry(BxDBConnectionParams session, DateTime maximumDateTime)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        // The limit is split into a date and a minute-level BxTime because the
                        // background-process moment is stored in two columns; seconds of
                        // maximumDateTime are dropped.
                        DateTime maximumDate = maximumDateTime.Date;
                        BxTime maximumTime = new BxTime(maximumDateTime.Hour, maximumDateTime.Minute);
                        // Selects rows in the NeedProcessingErrorRetryCount state that are not
                        // undone, whose retry number is nonzero or null, and whose
                        // background-process moment is either missing or at or before the limit.
                        // Example: with the limit 14:30 on day D, a row processed on D at 14:30
                        // qualifies, one at 14:31 does not, and any earlier day qualifies.
                        string filter = PPS.Me.PDCBooking.InventoryProcessStateColumn.ClauseEQ((int)PPS.VVPDCProcessStateEnum.NeedProcessingErrorRetryCount)
                            + " AND " + PPS.Me.PDCBooking.IsUndoneColumn.ClauseEQ(false)
                            + " AND (" + PPS.Me.PDCBooking.InventoryProcessRetryNumberColumn.ClauseNE(0)
                            + "  OR " + PPS.Me.PDCBooking.InventoryProcessRetryNumberColumn.ClauseIsNull()
                            + " )"
                            + " AND ((" + PPS.Me.PDCBooking.BackgroundProcessDateColumn.ClauseIsNull()
                            + " OR " + PPS.Me.PDCBooking.BackgroundProcessTimeColumn.ClauseIsNull()
                            + ") OR (" + PPS.Me.PDCBooking.BackgroundProcessDateColumn.ClauseLT(maximumDate)
                            + " OR (" + PPS.Me.PDCBooking.BackgroundProcessDateColumn.ClauseEQ(maximumDate)
                            + " AND " + PPS.Me.PDCBooking.BackgroundProcessTimeColumn.ClauseLE(maximumTime) + ")))";
                        // Oldest postings first, so callers get the rows in posting order.
                        string sort = BxModuleBase.QDBColumnName(PPS.Me.PDCBooking.PostingDateColumn) + ", " + BxModuleBase.QDBColumnName(PPS.Me.PDCBooking.PostingTimeColumn);

                        BxPPSDataSet.PDCBookingDataTable result = dal.PDCBookingsQuery(tx, filter, sort);

                        tx.Commit();

                        return result;
                    }
                    catch (Exception e)
                    {
                        tx.Rollback();
                        throw new Exception(e.Message, e);
                    }
                }
            }
        }
        /// <summary>
        /// Convenience overload that passes DateTime.MaxValue as maximumDateTime.
        /// </summary>
        public virtual BxPPSDataSet.PDCBookingDataTable PDCBookingTableQueryNotUndoneByProcessState(
            BxDBConnectionParams session, int state, bool includeNeedingApproval)
        {
            return PDCBookingTableQueryNotUndoneByProcessState(session, state, includeNeedingApproval, DateTime.MaxValue);
        }
        /// <summary>
        /// Query all bookings that are not undone and for a specific internal processing state.
        /// </summary>
        /// <param name="state"></param>
        /// <param name="includeNeedingApproval"></param>
        /// <returns></returns>
        public virtual BxPPSDataSet.PDCBookingDataTable PDCBookingTableQueryNotUndoneByProcessState(
            BxDBConnectionParams session, int state, bool includeNeedingApproval, DateTime maximumDateTime)
        {
            // Forwards to the longer overload, adding BxCoreUtility.NULL_Date and false as its two
            // extra arguments.
            return PDCBookingTableQueryNotUndoneByProcessState(session, state, includeNeedingApproval, maximumDateTime, BxCoreUtility.NULL_Date, false);
        }
    }
}
