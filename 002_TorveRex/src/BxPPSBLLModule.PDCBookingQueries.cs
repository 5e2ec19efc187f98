/*
 * Works out which PDC posting codes may follow an employee's last booking, and reads PDC booking
 * rows for production orders, resource allocations and employees. Each public query method opens a
 * DAL module and a read-only ADO.NET transaction for the session, builds a SQL condition from the
 * dataset's column names, commits and returns the table; on an exception it rolls back and throws
 * a new Exception that wraps the original. The Inner variants take a DAL and transaction that are
 * already open, so they run inside a transaction the caller holds. The ordering and open-job
 * queries pad booking codes to eight characters so numeric codes order correctly under HANA and
 * under the other SQL dialect.
 */
namespace TorveRex {
    using System;
    using System.Collections.Generic;
    using System.Security.Cryptography;
    using System.Xml.Serialization;
    using BxDALforADONET;
    using BxDALInterfaces;
    using BxLib;
    using BxLibCore;
    using BxPPSDALModules;
    using BxPPSDataSets;
    using BxPPSLocalization;
    using BxPPS_DAL;
    using TxDataSets;
    partial class BxPPSBLLModule {
        /// <summary>
        /// Ausgehend vom letzten Buchungscode bzw. vom Buchungscode des Mitarbeiters am Terminal und unter Berücksichtigung der
        /// Rüst- und Abrüstzeiten des Arbeitspaketes, werden alle zulässigen Nachfolgebuchungscodes zurückgegeben. 
        /// </summary>
        public virtual System.Collections.Generic.List<BxPPSDataSet.VVPDCPostingCodeEnum> PostingCodesGetAllowed(BxDALInterfaces.BxDBConnectionParams session, decimal operationSetupTime, decimal operationTeardownTime, BxPPSDataSets.BxPPSDataSet.PDCBookingRow lastBooking) {
            // The list is filled by the switch on the last code, then the two codes after the
            // switch are appended; entries keep the order of the Add calls.
            List<BxPPSDataSet.VVPDCPostingCodeEnum> allwdCodeLst = new List<BxPPSDataSet.VVPDCPostingCodeEnum>();
            // A null lastBooking leaves None, which is handled as a start with no prior terminal
            // code.
            BxPPSDataSet.VVPDCPostingCodeEnum lastPostingCode = BxPPSDataSet.VVPDCPostingCodeEnum.None;
            #region lastPostingCode
            if (lastBooking != null) {
                lastPostingCode = lastBooking.PostingCode;
            }
            #endregion
            // The switch is a transition table: each case lists the codes that may follow its
            // code. A code with no case adds nothing here, so only the two codes appended after
            // the switch remain. For QualityQualifiedInspection even those are skipped, so the
            // returned list is empty.
            switch (lastPostingCode) {
                #region None
                case BxPPSDataSet.VVPDCPostingCodeEnum.None: // Kein Terminalcode 
                     allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.MaterialStockRequest); // (3) 
                    // QtyBooking may follow directly only when the operation has no setup time.
                    // For example, a setup time of 0 gives [MaterialStockRequest, QtyBooking,
                    // MaterialBatchManager, QualityQualifiedInspection], while 15 leaves out
                    // QtyBooking.
                    if (operationSetupTime <= 0) { 
                        allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.QtyBooking);  // (6) 
                    }
                    break;
                #endregion
                #region MaterialStockRequest
                case BxPPSDataSet.VVPDCPostingCodeEnum.MaterialStockRequest: // Materialrückmeldung (3) 
                    // After a material request the worker can end it, or go straight to a
                    // start/end or end quantity booking.
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.EndMaterialStockRequest); // (15) 
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.StartEndQtyBooking); // (4) 
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.EndQtyBooking); // (5) 
                    break;
                #endregion
                #region EndMaterialStockRequest
                case BxPPSDataSet.VVPDCPostingCodeEnum.EndMaterialStockRequest: // Ende Materialrückmeldung (15)
                    // The only follow-up in the switch is ending the attendance booking; the codes
                    // appended after the switch are still added.
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.EndAttendanceBooking);  // (18)  
                    break;
                #endregion
                #region EndAttendanceBooking
                case BxPPSDataSet.VVPDCPostingCodeEnum.EndAttendanceBooking: // Anwesenheitsbuchung Ende (18)
                    // After the attendance ends, the same three closing codes as after a material
                    // request are offered, in a different order.
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.EndQtyBooking); // (5)
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.StartEndQtyBooking); // (4) 
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.EndMaterialStockRequest); //  (15)
                    break;
                #endregion
                #region EndQtyBooking
                case BxPPSDataSet.VVPDCPostingCodeEnum.EndQtyBooking: // (5)
                    // The end of a quantity booking leads only to a new start booking for
                    // quantity.
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.QtyBooking); // (6)
                    break;
                #endregion 
                #region StartEndQtyBooking
                case BxPPSDataSet.VVPDCPostingCodeEnum.StartEndQtyBooking: // Leistungsbuchung Start Ende 
                    // StartEndQtyBooking lists itself, so several start/end quantity bookings may
                    // follow one another; MaterialStockReceipt below does the same.
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.StartEndQtyBooking); // (4)
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.EndMaterialStockRequest); // (15)
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.EndQtyBooking); // (5)
                    break; 
                #endregion 
                #region QtyBooking
                case BxPPSDataSet.VVPDCPostingCodeEnum.QtyBooking: // Startbuchung für Menge 
                    // QtyBooking, MaterialStockReceipt and EndMaterialStockReceipt share the same
                    // three successors, which forms a loop of breaks, receipts and waste bookings.
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.BreakStart);   // (8)
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.MaterialStockReceipt); // (7) 
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.WasteBooking); // (14)
                    break;
                #endregion
                #region WasteBooking
                case BxPPSDataSet.VVPDCPostingCodeEnum.WasteBooking: // Ausschussbuchung (14) 
                    // Waste only leads to EndMaterialStockReceipt, which in turn leads back into
                    // the receipt, waste and break loop.
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.EndMaterialStockReceipt); // (17)
                    break;
                #endregion
                #region MaterialStockReceipt
                case BxPPSDataSet.VVPDCPostingCodeEnum.MaterialStockReceipt: //Materialwareneingang (7)
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.BreakStart); // (8) Pause Start
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.MaterialStockReceipt); // (7) 
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.WasteBooking); // (14)
                    break;
                #endregion
                #region EndMaterialStockReceipt
                case BxPPSDataSet.VVPDCPostingCodeEnum.EndMaterialStockReceipt: // (17)
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.BreakStart); // (8) Pause Start
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.MaterialStockReceipt); // (7) 
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.WasteBooking); // (14)
                    break;
                #endregion
                #region BreakStart
                case BxPPSDataSet.VVPDCPostingCodeEnum.BreakStart: // Pause Start (8)
                    // If the teardown time is 0 or lower, BreakStart has no successor in the
                    // switch, and only MaterialBatchManager and QualityQualifiedInspection are
                    // returned.
                    if (operationTeardownTime > 0) {   // gültig , wenn es Abrüstzeiten für diese Arbeitsgang gibt 
                        allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.BreakEnd); // (9) Pause Ende
                    }
                    break;
                #endregion
                #region BreakEnd
                case BxPPSDataSet.VVPDCPostingCodeEnum.BreakEnd: // Pause Ende (9)
                    // After a break ends, the worker can close the break phase or move to the
                    // indirect break codes.
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.EndingBreak); // (16)
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.IndirectBreakStart); // (10)  
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.IndirectBreakEnd); // (11) 
                    break;
                #endregion
                #region EndingBreak
                case BxPPSDataSet.VVPDCPostingCodeEnum.EndingBreak: // Ende Pause (16)
                    // EndingBreak leads only to EndMachineSetup, which in turn opens the indirect
                    // break codes again.
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.EndMachineSetup); // (19)  
                    break;
                #endregion
                #region IndirectBreakStart
                case BxPPSDataSet.VVPDCPostingCodeEnum.IndirectBreakStart: // verteilte indirekte Pausen Start (10)
                    // IndirectBreakEnd is the exit from this group, and it leads back to the start
                    // of the cycle.
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.EndingBreak); // (16)
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.IndirectBreakStart); // (10) Erneut, um mehr als eine indirekte Pause hintereinander zu ermöglichen
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.IndirectBreakEnd); // (11) 
                    break;
                #endregion
                #region EndMachineSetup
                case BxPPSDataSet.VVPDCPostingCodeEnum.EndMachineSetup: // Ende Maschinenrüsten
                    // These are the same three codes as after IndirectBreakStart, in reverse
                    // order.
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.IndirectBreakEnd); // (11) 
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.IndirectBreakStart); // (10)
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.EndingBreak); // (16)
                    break;
                #endregion
                #region IndirectBreakEnd
                case BxPPSDataSet.VVPDCPostingCodeEnum.IndirectBreakEnd: // verteilte indirekte Pausen Ende  (11)
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.MaterialStockRequest); // (3)
                    // This is the same setup-time rule as the None case, so after indirect breaks
                    // end, the cycle restarts as if there were no earlier code.
                    if (operationSetupTime <= 0) { 
                        allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.QtyBooking);  // (6) 
                    }
                    break;
                #endregion
                #region MaterialBatchManager
                // MaterialBatchManager opens almost the whole code set. MaterialBatchManager and
                // QualityQualifiedInspection are missing from this case but are appended after the
                // switch, so no code appears twice.
                case BxPPSDataSet.VVPDCPostingCodeEnum.MaterialBatchManager: // (13)
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.WasteBooking); // (14)            Ausschussbuchung
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.EndMaterialStockRequest); // (15)    Ende Materialrückmeldung
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.EndingBreak); // (16)               Ende Pause
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.BreakStart); // (8)               Pause Start
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.EndQtyBooking); // (5)
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.IndirectBreakEnd); // (11)          verteilte indirekte Pausen Ende
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.MaterialStockReceipt); // (7)     Materialwareneingang
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.StartEndQtyBooking); // (4)        Leistungsbuchung Start Ende
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.IndirectBreakStart); // (10)        verteilte indirekte Pausen Start
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.EndMaterialStockReceipt); // (17)
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.EndAttendanceBooking); // (18)       Anwesenheitsbuchung Ende
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.EndMachineSetup); // (19)      Ende Maschinenrüsten
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.QtyBooking); // (6)                 Startbuchung für Menge
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.MaterialStockRequest); // (3)     Materialrückmeldung
                    allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.BreakEnd); // (9)                  Pause Ende
                    break;
                #endregion
                     }

            // This runs after every case, None included, so these two codes end the list after any
            // last code other than QualityQualifiedInspection.
            if (lastPostingCode != BxPPSDataSet.VVPDCPostingCodeEnum.QualityQualifiedInspection) {
                allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.MaterialBatchManager); // (13) 
                allwdCodeLst.Add(BxPPSDataSet.VVPDCPostingCodeEnum.QualityQualifiedInspection); // (12)
            }

            return allwdCodeLst;
        }
        #region PDC booking queries

        [InterfaceForPDCImporter]
        public virtual BxPPSDataSet.PDCBookingRow PDCBookingGetByCode(BxDALInterfaces.BxDBConnectionParams session, string code) {
            // The transaction is declared inside the DAL using, so it is disposed before the DAL
            // module. The read-only transaction still gets an explicit Commit when the read
            // succeeds.
            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                    try {
                        BxPPSDataSet.PDCBookingRow booking = PDCBookingGetByCodeInner(dal, tx, code);
                        tx.Commit();
                        return booking;
                    } catch (Exception ex) {
                        tx.Rollback( );
                        // Callers get a plain Exception with the original message and the original
                        // exception as InnerException, so the original exception type is only
                        // visible through InnerException.
                        throw new Exception(ex.Message, ex);
                    }		 
		}
        public virtual BxPPSDataSet.PDCBookingRow PDCBookingGetByCodeInner(BxPPSDALModules.BxPPSDALModule dal, BxDALInterfaces.BxIADONETTransaction tx, string code) {
            // Looks the row up by code as its key through the generic adapter on the shared
            // dataset instance. The caller owns tx and must commit or roll it back.
            BxPPSDataSet.PDCBookingRow ret = BxDataTableAdapter.GetByKey<BxPPSDataSet.PDCBookingRow>(BxPPSDataSet.Me, tx, code);
            return ret;
        }

        /// <summary>
        /// Returns the bookings of one production order, identified by its DocEntry, in the DAL's
        /// default order.
        /// </summary>
        public virtual BxPPSDataSet.PDCBookingDataTable PDCBookingsQueryByProdOrderDocEntry(BxDALInterfaces.BxDBConnectionParams session, int prodOrderDocEntry, bool includeUndone) {
            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                    try {
                        // The filter is a SQL condition string. If includeUndone is false, an
                        // IsUndone = false condition is ANDed on, which leaves out bookings marked
                        // as undone.
                        string filterClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.ProductionOrderDocEntryColumn, prodOrderDocEntry);
                        if (!includeUndone)
                            filterClause += @" AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.IsUndoneColumn, false);
                        BxPPSDataSet.PDCBookingDataTable _ret = dal.PDCBookingsQuery(tx, filterClause);
                        tx.Commit( );
                        return _ret;
                    }
                    catch (Exception ex) {
                        tx.Rollback( );
                        throw new Exception(ex.Message, ex);
                    }
        }

        public virtual BxPPSDataSet.PDCBookingDataTable PDCBookingsQueryNonProcessedByProdOrderDocEntry(BxDALInterfaces.BxDBConnectionParams session, int prodOrderDocEntry, bool includeUndone)
        {
            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
            try
            {
                string filterClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.ProductionOrderDocEntryColumn, prodOrderDocEntry);
                if (!includeUndone)
                    filterClause += @" AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.IsUndoneColumn, false);

                // This adds to the DocEntry and IsUndone filter above the condition that
                // InventoryProcessState equals 0, so only bookings still in inventory state 0 come
                // back.
                filterClause += @" AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.InventoryProcessStateColumn, 0);
                BxPPSDataSet.PDCBookingDataTable _ret = dal.PDCBookingsQuery(tx, filterClause);
                tx.Commit();
                return _ret;
            }
            catch (Exception ex)
            {
                tx.Rollback();
                throw new Exception(ex.Message, ex);
            }
        }

        public virtual BxPPSDataSet.PDCBookingDataTable PDCBookingsQueryByProdOrderDocEntrySorted(BxDALInterfaces.BxDBConnectionParams session, int prodOrderDocEntry, bool includeUndone) {
            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                    try {
                        string filterClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.ProductionOrderDocEntryColumn, prodOrderDocEntry);
                        if (!includeUndone)
                            filterClause += @" AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.IsUndoneColumn, false);
                        // Code is a string column. Padding it to eight characters with leading
                        // zeros makes it sort as a number: codes 9 and 10 become 00000009 and
                        // 00000010, whereas plain string order would put 10 before 9. HANA uses
                        // lpad on the quoted column Code, and the other dialect uses
                        // RIGHT(REPLICATE(...)).
                        string sortClause = BxCoreUtility.DBTYPE_HANA ? "lpad(\"Code\",8,'0')" : "RIGHT(REPLICATE('0', 8) + " + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.CodeColumn) + ", 8)";
                        BxPPSDataSet.PDCBookingDataTable _ret = dal.PDCBookingsQuery(tx, filterClause, sortClause);
                        tx.Commit( );
                        return _ret;
                    }
                    catch (Exception ex) {
                        tx.Rollback( );
                        throw new Exception(ex.Message, ex);
                    }
        }

        /// <summary>
        /// Collects the bookings that belong to any of the given resource allocations, matched on
        /// the booking's AllocationCode.
        /// </summary>
        public virtual BxPPSDataSet.PDCBookingDataTable PDCBookingsQueryForAllocations(BxDALInterfaces.BxDBConnectionParams session, BxPPSDataSet.ResourceAllocationDataTable allocations, bool includeUndone) {
            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session)) {
                    try {
                        BxPPSDataSet.PDCBookingDataTable _ret;
                        // With no allocations there is no query at all. An empty PDCBooking table
                        // from the dataset is returned, and the transaction is still committed.
                        if (allocations == null || allocations.Count == 0) {
                            _ret = BxPPSDataSet.Me.NewPDCBookingDataTable( );
                        }
                        else {
                            // Codes are de-duplicated before the IN list is built. For example,
                            // three allocations with codes A, B, A give an IN list with two codes.
                            List<string> allocationCodes = new List<string>( );
                            foreach (BxPPSDataSet.ResourceAllocationRow allocation in allocations)
                                if (!allocationCodes.Contains(allocation.Code))
                                    allocationCodes.Add(allocation.Code);
                            string filterClause = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.PDCBooking.AllocationCodeColumn, allocationCodes);
                            if (!includeUndone)
                                filterClause += @" AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.IsUndoneColumn, false);
                            _ret = dal.PDCBookingsQuery(tx, filterClause);
                        }
                        tx.Commit( );
                        return _ret;
                    }
                    catch (Exception ex) {
                        tx.Rollback( );
                        throw new Exception(ex.Message, ex);
                    }
                }
        }

        /// <summary>
        /// Filters on the production order document number column instead of the DocEntry used by
        /// the other production order queries.
        /// </summary>
        public virtual BxPPSDataSet.PDCBookingDataTable PDCBookingsQueryByProdOrderDocNumber(BxDALInterfaces.BxDBConnectionParams session, int prodOrderDocNumber, bool includeUndone) {
            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                    try {
                        string filterClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.ProductionOrderDocNumColumn, prodOrderDocNumber);
                        if (!includeUndone)
                            filterClause += @" AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.IsUndoneColumn, false);
                        BxPPSDataSet.PDCBookingDataTable _ret = dal.PDCBookingsQuery(tx, filterClause);
                        tx.Commit( );
                        return _ret;
                    }
                    catch (Exception ex) {
                        tx.Rollback( );
                        throw new Exception(ex.Message, ex);
                    }
        }

        /// <summary>
        /// Builds and runs a full SELECT that finds the employee's open jobs. For each operation
        /// and work center, this is the employee's most recent booking on a released production
        /// order.
        /// </summary>
        protected virtual BxPPSDataSet.PDCBookingDataTable PDCBookingsQueryOpenJobsByEmployeeIDInner(BxPPSDALModules.BxPPSDALModule dal, BxDALInterfaces.BxIADONETTransaction tx, int empID, bool includeLostAllocations) {
            // Holds the posting codes to exclude from open jobs. It holds one entry now, but the
            // loop below joins any number of them into a comma-separated SQL list, such as "a, b"
            // for two.
            List<int> wrongBookingCodes = new List<int>( );
            wrongBookingCodes.Add(BxPPSDataSet.VVPDCPostingCode.ToInt(BxPPSDataSet.VVPDCPostingCodeEnum.QualityQualifiedInspection));// = 12
            //e.g. "1, 2, 3, 4, 5"
            string wrongBookingCodeString = @"";
            // A separator goes in front of every value except the first; the first is recognised
            // by the string still being empty.
            foreach(int c in wrongBookingCodes) {
                if(!BxCoreUtility.IsEmpty(wrongBookingCodeString))
                    wrongBookingCodeString += @", ";
                wrongBookingCodeString += BxCoreUtility.ToSQLString(c);
            }
            // Despite its name, this variable holds a complete SELECT statement that
            // tx.QueryDataTable runs as it is. The alias b1 is the candidate booking, limited to
            // the employee.
            string filterClause =
                    @"SELECT * FROM " +
                    BxCoreUtility.QDBTableName(BxPPSDataSet.Me.PDCBooking) +
                    @" as b1 WHERE b1." + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.EmployeeIDColumn) + @" = " + BxCoreUtility.ToSQLString(empID)
            ;

            // When lost allocations are excluded, a booking is kept only if its allocation code
            // still exists in ResourceAllocation, or if it has no allocation code at all (NULL or
            // an empty string).
            if(!includeLostAllocations) {
                filterClause += @" AND (EXISTS (" +
                            @" SELECT 1 FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ResourceAllocation) + @" as ra" +
                            @" WHERE ra." + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ResourceAllocation.CodeColumn) + @" = b1." + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.AllocationCodeColumn) 
                            + @")" +
                            @" OR b1." + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.AllocationCodeColumn) + @" IS NULL " +
                            @" OR b1." + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.AllocationCodeColumn) + @" = ''" +
                            @" )"
                ;
            }
            
            // Three more conditions: the production order with b1's DocEntry must have status
            // Released, b1's posting code must not be in the excluded list, and no other booking
            // b2 for the same operation, work center and employee may be later than b1. Together
            // they keep only the latest booking per operation, work center and employee.
            filterClause += @" AND EXISTS (" +
                            @" SELECT 1 FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ProductionOrders) +
                            @" as p1 WHERE p1." + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders.AbsoluteEntrySBOColumn) + @" = b1." + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.ProductionOrderDocEntryColumn) + @" AND p1." + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders.ProductionOrderStatusSBOColumn) + @" = " + BxCoreUtility.ToSQLString(BxPPSDataSet.VVProductionOrderStatus.ToString(BxPPSDataSet.VVProductionOrderStatusEnum.Released)) + @")" +
                            @" AND b1." + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.PostingCodeColumn) + @" NOT IN(" + wrongBookingCodeString + @") " +
                            @" AND NOT EXISTS (" +
                            @" SELECT 1 FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.PDCBooking) +
                            @" as b2 WHERE b1." + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.ProductionOrderOperationIDColumn) + @" = b2." + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.ProductionOrderOperationIDColumn) +
                            @" AND b1." + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.WorkCenterColumn) + @" = b2." + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.WorkCenterColumn) +
                            @" AND b1." + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.EmployeeIDColumn) + @" = b2." + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.EmployeeIDColumn) +
                            @" AND b1." + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.CodeColumn) + @" <> b2." + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.CodeColumn) +
                            @" AND ((b2."  + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.PostingDateColumn) + @" = b1." + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.PostingDateColumn) +
                            @" AND b2." + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.PostingTimeColumn) +
                            @" > b1." + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.PostingTimeColumn) +
                            @") OR (b2." + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.PostingDateColumn) + @" = b1." + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.PostingDateColumn) +
                    @" AND b2." + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.PostingTimeColumn) + @" = b1." + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.PostingTimeColumn);
            // This tie-break handles bookings with the same posting date and time: the one with
            // the higher zero-padded code counts as later. For example, code 10 beats 9 at the
            // same moment, so the booking with code 9 drops out.
            if (BxCoreUtility.DBTYPE_HANA)
            {
                filterClause += @" AND lpad(b2." + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.CodeColumn) + ", 8, '0') > lpad(b1." + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.CodeColumn) + ", 8, '0')";
            }

            else
            {  
            filterClause += @" AND RIGHT(REPLICATE('0', 8) + b2." + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.CodeColumn) + @", 8)  > RIGHT(REPLICATE('0', 8) + b1." + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.CodeColumn) + @", 8) "
                ;
            }                                                                                
            // Adds the case of a later posting date, then closes the OR group and the NOT EXISTS
            // subquery.
            filterClause += @") OR (b2." + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.PostingDateColumn) + @" > b1." + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.PostingDateColumn) + @")))";

            // The rows are sorted after fetching by the DAL helper, not in SQL. Their transient
            // fields are then loaded through the DAL within the same transaction.
            BxPPSDataSet.PDCBookingDataTable _tmp = tx.QueryDataTable<BxPPSDataSet.PDCBookingDataTable>(filterClause);
            BxPPSDataSet.PDCBookingDataTable ret = dal.PDCBookingsSortByPostingDateAndTime(_tmp, false);
            dal.PDCBookingsLoadTransientFields(tx, ret);
            return ret;
        }

        public virtual BxPPSDataSet.PDCBookingDataTable PDCBookingsQueryOpenJobsByEmployeeID(BxDALInterfaces.BxDBConnectionParams session, int empID) {
            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
            try {
                // The BXLSTPDC configuration value, false by default, decides whether bookings
                // whose allocation no longer exists are included, so they are left out unless it
                // is set.
                BxPPSDataSet.PDCBookingDataTable _ret = PDCBookingsQueryOpenJobsByEmployeeIDInner(dal, tx, empID, GetBXConfigValueBool(session, "BXLSTPDC", false));
                tx.Commit( );
                return _ret;
            }
            catch (Exception ex) {
                tx.Rollback( );
                // Unlike the plain queries, this wrapper replaces the message with fixed text; the
                // original exception is kept as InnerException.
                throw new Exception("Couldn't query Open Jobs", ex);
            }
        }

        public virtual BxPPSDataSet.PDCBookingDataTable PDCBookingsQueryOpenJobsByEmployeeIDForMobile(BxDALInterfaces.BxDBConnectionParams session, int empID) {
            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                try
                {
                    // The mobile variant always passes true, so it ignores the configuration and
                    // includes bookings whose allocation no longer exists.
                    BxPPSDataSet.PDCBookingDataTable _ret = PDCBookingsQueryOpenJobsByEmployeeIDInner(dal, tx, empID, true);
                    tx.Commit( );
                    return _ret;
                }
                catch (Exception ex) {
                    tx.Rollback( );
                    throw new Exception("Couldn't query Open Jobs", ex);
                }
        }

        public virtual BxPPSDataSet.PDCBookingDataTable PDCBookingsQueryLastPDCBookingsByEmployeeID(BxDALInterfaces.BxDBConnectionParams session, int empID, int number) {
            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
            try
            {
                // Reads the employee's newest bookings in the same read-only transaction and
                // reports a failure with the open-jobs error text.
                BxPPSDataSet.PDCBookingDataTable _ret = PDCBookingsQueryLastPDCBookingsByEmployeeIDInner(dal, tx, empID, number);
                tx.Commit( );
                return _ret;
            }
            catch (Exception ex) {
                tx.Rollback( );
                throw new Exception("Couldn't query Open Jobs", ex);
            }
        }

        protected virtual BxPPSDataSet.PDCBookingDataTable PDCBookingsQueryLastPDCBookingsByEmployeeIDInner(BxPPSDALModules.BxPPSDALModule dal, BxDALInterfaces.BxIADONETTransaction tx, int empID, int number) {
      
            string filterClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.EmployeeIDColumn, empID);
           
            // Sorts newest first by posting date, then time, then zero-padded code, all
            // descending, matching the open-jobs tie-break. For example, two bookings at the same
            // date and time with codes 9 and 10 come back with 10 first.
            string _sortExpr = BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.PostingDateColumn) + @" DESC, " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.PostingTimeColumn) + @" DESC";
            _sortExpr += BxCoreUtility.DBTYPE_HANA ? ", lpad(" + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.CodeColumn) + ", 8, '0') DESC" : ", RIGHT(REPLICATE('0', 8) + " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.CodeColumn) + @", 8) DESC";
            // number is passed to the DAL query unchanged, together with the filter and the
            // descending sort, and the transient fields are loaded afterwards in the same
            // transaction.
            BxPPSDataSet.PDCBookingDataTable ret = dal.PDCBookingsQuery(tx, filterClause, _sortExpr, number);
            dal.PDCBookingsLoadTransientFields(tx, ret);
            return ret;
        }
        #endregion // PDC booking queries
     }
}
