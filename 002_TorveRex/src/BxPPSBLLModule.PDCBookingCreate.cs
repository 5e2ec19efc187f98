/*
 * Saves PDC bookings with their child rows inside ADO.NET transactions, and also holds a QA
 * journal write and some user-query helpers. The child rows are serial/batch numbers, material
 * quantities, product quantities, operation parameters and bin locations. Each public
 * session-based method opens a DAL module and a transaction, hands the work to an "Inner" method
 * that takes the dal and transaction, and commits on success. On failure it rolls back and
 * rethrows a wrapped exception. Create and update both end in PDCBookingCreateOrUpdateInner, which
 * checks the production order, assigns sequence codes, links the children to the booking code and
 * writes everything. Processing runs only after the create transaction has committed, on a booking
 * read back by its code.
 */
using System;
using BxDALInterfaces;
using BxDALforADONET;
using BxDALforSBODIAPI;
using BxLibCore;
using BxPPS_DAL;
using BxPPSDALModules;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using BxPPS_BLL;
using SAPbobsCOM;
using System.Collections.Generic;
using BxPPSLocalization;
using static BxPPSDataSets.BxPPSDataSet;
using static BxPPSDataSets.DataObjects.BxPPSDataObjectSet;


namespace TorveRex
{
    #region Class: BxPPSBLLModule

    /// <summary>
    /// Main BLL class. Defines business logic.
    /// </summary>
    public partial class BxPPSBLLModule : BxBLLModule
    {
        #region Methods.

        /// <summary>
        /// Write QA measured values in BXPP_QALOGHEAD and BXPP_QALOG
        /// </summary>
        /// <param name="session"></param>
        /// <param name="qaJournalHeadTable"></param>
        /// <param name="qaJournalTable"></param>
        public void QualityAssuranceJournalAdd(BxDBConnectionParams session, BxPPSDataSets.BxPPSDataSet.QualityAssuranceJournalHeadDataTable qaJournalHeadTable, BxPPSDataSets.BxPPSDataSet.QualityAssuranceJournalDataTable qaJournalTable)
        {
            // The using blocks dispose the DAL module and the transaction even when the catch
            // below rethrows.
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction atx = this.StartADONETTransaction(dal, session))
                {
                    try
                    {
                        // A null head table skips the head write, but the journal rows are still
                        // written with whatever head code they already carry.
                        if (qaJournalHeadTable != null)
                        {
                            // Only the first head row is used. An empty head table fails here, and
                            // the catch rolls the transaction back.
                            BxPPSDataSet.QualityAssuranceJournalHeadRow headRow = qaJournalHeadTable[0];
                            // A head code beginning with "-" is replaced by the next sequence
                            // number. Every journal row is then re-pointed to that new code, so
                            // rows that referred to "-1", for example, follow the head to its new
                            // code.
                            if (headRow.Code.StartsWith("-"))
                            {
                                BxISequenceService service = BxPPS_BLL.BxPPS_BLLModulesManager.Get(atx.DBConnectionParams).GetSequenceService();
                                BxCoreUtility.SetCodeAndName(headRow, service.GetNextNumber(), false);
                                foreach (BxPPSDataSet.QualityAssuranceJournalRow qaJournalRow in qaJournalTable)
                                {
                                    qaJournalRow.QAJournalHeadCode = headRow.Code;
                                }
                            }

                            // The head is written before the journal rows, in the same
                            // transaction.
                            atx.UpdateUserTable(qaJournalHeadTable);

                        }

                        // The journal rows go through the transaction-taking overload, so head and
                        // rows commit or roll back together.
                        QualityAssuranceJournalAdd(atx, qaJournalTable);
                        atx.Commit();
                    }
                    catch (Exception ex)
                    {
                        // Rollback happens before the rethrow. The new exception keeps the
                        // original message and carries the original as its InnerException.
                        atx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        #endregion

        #region PDCBooking

        /// <summary>
        /// Creates a PDCBooking and processes it.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="pdcBooking"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        public virtual bool PDCBookingCreateAndProcess(
            BxDBConnectionParams session,
            PDCBookingRow pdcBooking,
            PDCSerialBatchDataTable serialBatchNumbers,
            PDCMaterialQuantitiesDataTable usedMaterials,
            PDCProductQuantitiesDataTable issuedProducts,
            PDCOperationParametersDataTable pdcParameters,
            PDCBinLocationDataTable pdcBinLocations,
            BxDictionary<string, object> udfValues,
            out string message,
            out string pdcBookingCode)
        {
            // Same as the longer overload, with no freeAllocationForOperation delegate.
            return this.PDCBookingCreateAndProcess(session, pdcBooking, serialBatchNumbers, usedMaterials, issuedProducts, pdcParameters, pdcBinLocations, udfValues, out message, out pdcBookingCode, null);
        }

        public virtual bool PDCBookingCreateAndProcess(
            BxDBConnectionParams session,
            PDCBookingRow pdcBooking,
            PDCSerialBatchDataTable serialBatchNumbers,
            PDCMaterialQuantitiesDataTable usedMaterials,
            PDCProductQuantitiesDataTable issuedProducts,
            PDCOperationParametersDataTable pdcParameters,
            PDCBinLocationDataTable pdcBinLocations,
            BxDictionary<string, object> udfValues,
            out string message,
            out string pdcBookingCode,
            FreeAllocationForOperationDelegate freeAllocationForOperation)
        {
            // Runs before the booking is created, with the same freeAllocationForOperation
            // delegate that processing receives.
            this.PDCBookingAddStartJobIfNeeded(session, pdcBooking, true, freeAllocationForOperation: freeAllocationForOperation);
            // PDCBookingCreate commits its own transaction before returning the new code, so the
            // booking exists even if processing below fails.
            pdcBookingCode = this.PDCBookingCreate(session, pdcBooking, serialBatchNumbers, usedMaterials, issuedProducts, pdcParameters, pdcBinLocations, udfValues);
            // Reads the stored booking back by its new code, so processing sees the saved row
            // rather than the caller's in-memory row. That includes UDF values, which are written
            // by a separate SQL UPDATE.
            pdcBooking = this.PDCBookingGetByCode(session, pdcBookingCode);
            // The outcome and message come only from processing; a false result does not undo the
            // creation above.
            bool result = this.PDCBookingProcess(session, pdcBooking, out message, freeAllocationForOperation: freeAllocationForOperation);
            return result;
        }

        /// <summary>
        /// Creates a pdcBooking.
        /// </summary>
        /// <param name="session"></param>
        /// <param name="pdcBooking"></param>
        /// <returns></returns>
        public virtual string PDCBookingCreate(
            BxDBConnectionParams session,
            PDCBookingRow pdcBooking,
            PDCSerialBatchDataTable serialBatchNumbers = null,
            PDCMaterialQuantitiesDataTable usedMaterials = null,
            PDCProductQuantitiesDataTable issuedProducts = null,
            PDCOperationParametersDataTable pdcParameters = null,
            PDCBinLocationDataTable pdcBinLocations = null,
            BxDictionary<string, object> udfValues = null)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction atx = this.StartADONETTransaction(dal, session))
                {
                    try
                    {
                        // The code is returned only after the commit succeeds. Any exception rolls
                        // back the booking and all its child rows.
                        string result = this.PDCBookingCreateInner(dal, atx, pdcBooking, serialBatchNumbers, usedMaterials, issuedProducts, pdcParameters, pdcBinLocations, udfValues);
                        atx.Commit();
                        return result;
                    }
                    catch (Exception ex)
                    {
                        atx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the child rows of an existing booking and rewrites the booking row, all in one
        /// transaction.
        /// </summary>
        public virtual void PDCBookingUpdate(
            BxDBConnectionParams session,
            PDCBookingRow pdcBooking,
            PDCSerialBatchDataTable serialBatchNumbers,
            PDCMaterialQuantitiesDataTable usedMaterials,
            PDCProductQuantitiesDataTable issuedProducts,
            PDCOperationParametersDataTable pdcParameters,
            PDCBinLocationDataTable pdcBinLocations,
            BxDictionary<string, object> udfValues)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction atx = this.StartADONETTransaction(dal, session))
                {
                    try
                    {
                        // The delete-and-recreate steps inside run under this transaction, so a
                        // failure leaves the old children in place.
                        this.PDCBookingUpdateInner(dal, atx, pdcBooking, serialBatchNumbers, usedMaterials, issuedProducts, pdcParameters, pdcBinLocations, udfValues);
                        atx.Commit();
                    }
                    catch (Exception ex)
                    {
                        atx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Create pdc bookings
        /// </summary>
        /// <param name="session"></param>
        /// <param name="pdcBookingTable"></param>
        /// <param name="doProcess"></param>
        /// <param name="messages"></param>
        /// <returns></returns>
        public virtual string PDCBookingCreateMany(
            BxDBConnectionParams session,
            PDCBookingDataTable pdcBookingTable,
            PDCSerialBatchDataTable serialBatchNumbers,
            PDCMaterialQuantitiesDataTable usedMaterials,
            PDCProductQuantitiesDataTable issuedProducts,
            PDCOperationParametersDataTable pdcParameters,
            PDCBinLocationDataTable pdcBinLocations,
            bool addStartJobIfNeeded,
            bool doProcess,
            out string messages)
        {
            // Stays empty unless at least one booking fails processing.
            messages = "";
            // Holds the codes of the created bookings in input order; both processing and the
            // returned string use it.
            List<string> pdcBookings = new List<string>();
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction atx = this.StartADONETTransaction(dal, session))
                {
                    try
                    {
                        // Each input booking is copied into its own one-row table. The create step
                        // writes the row's whole table, so without the copy every input row would
                        // be written again on each pass.
                        foreach (PDCBookingRow sourcePDCBookingRow in pdcBookingTable)
                        {
                            PDCBookingDataTable sourcePDCBookingTable = BxPPSDataSet.Me.NewPDCBookingDataTable();
                            sourcePDCBookingTable.ImportRow(sourcePDCBookingRow);
                            if (addStartJobIfNeeded)
                            {
                                // Uses the original input row and runs inside the same transaction
                                // as the bookings.
                                this.PDCBookingAddStartJobIfNeededInner(dal, atx, sourcePDCBookingRow);
                            }
                            // The copy still has the caller's code at this point; the child rows
                            // are matched by that code before PDCBookingCreateOrUpdateInner
                            // replaces it with a sequence number.
                            PDCBookingRow targetPDCBookinggRow = sourcePDCBookingTable[0];
                            // pdcbooking
                            PDCSerialBatchDataTable sourcePDCSerialBatchTable = BxPPSDataSet.Me.NewPDCSerialBatchDataTable();
                            PDCMaterialQuantitiesDataTable sourcePDCMaterialQuantitiesTable = BxPPSDataSet.Me.NewPDCMaterialQuantitiesDataTable();
                            PDCProductQuantitiesDataTable sourcePDCProductQuantitiesTable = BxPPSDataSet.Me.NewPDCProductQuantitiesDataTable();
                            PDCOperationParametersDataTable sourcePDCOperationParametersTable = BxPPSDataSet.Me.NewPDCOperationParametersDataTable();
                            PDCBinLocationDataTable sourcePDCBinLocationTable = BxPPSDataSet.Me.NewPDCBinLocationDataTable();
                            // Collects the children whose booking code equals this booking's input
                            // code; operation parameters match on PDCBookingCode instead. Child
                            // rows that match no booking are never written. The five child tables
                            // must not be null here, unlike in PDCBookingCreate, because foreach
                            // runs over each of them.
                            foreach (PDCSerialBatchRow sourcePDCSerialBatchRow in serialBatchNumbers)
                            {
                                if (sourcePDCSerialBatchRow.BookingCode == targetPDCBookinggRow.Code)
                                    sourcePDCSerialBatchTable.ImportRow(sourcePDCSerialBatchRow);
                            }
                            foreach (PDCMaterialQuantitiesRow sourcePDCMaterialQuantitiesRow in usedMaterials)
                            {
                                if (sourcePDCMaterialQuantitiesRow.BookingCode == targetPDCBookinggRow.Code)
                                    sourcePDCMaterialQuantitiesTable.ImportRow(sourcePDCMaterialQuantitiesRow);
                            }
                            foreach (PDCProductQuantitiesRow sourcePDCProductQuantitiesRow in issuedProducts)
                            {
                                if (sourcePDCProductQuantitiesRow.BookingCode == targetPDCBookinggRow.Code)
                                    sourcePDCProductQuantitiesTable.ImportRow(sourcePDCProductQuantitiesRow);
                            }
                            foreach (PDCOperationParametersRow sourcePDCOperationParametersRow in pdcParameters)
                            {
                                if (sourcePDCOperationParametersRow.PDCBookingCode == targetPDCBookinggRow.Code)
                                    sourcePDCOperationParametersTable.ImportRow(sourcePDCOperationParametersRow);
                            }
                            foreach (PDCBinLocationRow sourcePDCBinLocationRow in pdcBinLocations)
                            {
                                if (sourcePDCBinLocationRow.BookingCode == targetPDCBookinggRow.Code)
                                    sourcePDCBinLocationTable.ImportRow(sourcePDCBinLocationRow);
                            }
                            // No UDF values are passed, so bookings created in bulk get no UDF
                            // update.
                            string pdcBookingCode = this.PDCBookingCreateInner(dal, atx, targetPDCBookinggRow, sourcePDCSerialBatchTable, sourcePDCMaterialQuantitiesTable, sourcePDCProductQuantitiesTable, sourcePDCOperationParametersTable, sourcePDCBinLocationTable, null);
                            if (!pdcBookingCode.IsEmpty())
                                pdcBookings.Add(pdcBookingCode);
                        }
                        // All bookings commit together. One failure rolls back every booking in
                        // the batch, and nothing is processed.
                        atx.Commit();
                    }
                    catch (Exception ex)
                    {
                        atx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
            // Processing happens after the commit, one booking at a time, each read back by code.
            // A failing booking does not stop the rest, and its message is appended on a new line.
            if (doProcess)
            {
                string message;
                foreach (string pdcBookingCode in pdcBookings)
                {
                    PDCBookingRow pdcBooking = this.PDCBookingGetByCode(session, pdcBookingCode);
                    bool pdcprocessOK = this.PDCBookingProcess(session, pdcBooking, out message);
                    if (!pdcprocessOK)
                    {
                        if (!messages.IsEmpty()) messages = messages + Environment.NewLine;
                        messages = messages + message;
                    }
                }
            }

            // Joins the created codes with commas, for example "101" and "102" become "101,102".
            // An empty batch gives "".
            string result = "";
            foreach (string pdcBookingCode in pdcBookings)
            {
                if (!result.IsEmpty())
                    result += ",";
                result += pdcBookingCode;
            }

            return result;
        }

        /// <summary>
        /// Deletes every stored child row of the booking, then writes the passed tables as new
        /// rows. A table passed as null therefore leaves that kind of child with no rows after the
        /// update.
        /// </summary>
        public virtual void PDCBookingUpdateInner(
            BxPPSDALModule dal,
            BxIADONETTransaction atx,
            PDCBookingRow pdcBooking,
            PDCSerialBatchDataTable serialBatchNumbers = null,
            PDCMaterialQuantitiesDataTable usedMaterials = null,
            PDCProductQuantitiesDataTable issuedProducts = null,
            PDCOperationParametersDataTable pdcParameters = null,
            PDCBinLocationDataTable pdcBinLocations = null,
            BxDictionary<string, object> udfValues = null)
        {
            // Matches on the booking's existing code; operation parameters use the PDCBookingCode
            // column.
            string query = "DELETE FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.PDCOperationParameters) + " WHERE " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCOperationParameters.PDCBookingCodeColumn, pdcBooking.Code);
            // The recordset is opened only to run the DELETE and is disposed at once.
            using (atx.GetRecordset(query))
            {
            }

            query = "DELETE FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.PDCSerialBatch) + " WHERE " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCSerialBatch.BookingCodeColumn, pdcBooking.Code);
            using (atx.GetRecordset(query))
            {
            }

            query = "DELETE FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.PDCMaterialQuantities) + " WHERE " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCMaterialQuantities.BookingCodeColumn, pdcBooking.Code);
            using (atx.GetRecordset(query))
            {
            }

            query = "DELETE FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.PDCProductQuantities) + " WHERE " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCProductQuantities.BookingCodeColumn, pdcBooking.Code);
            using (atx.GetRecordset(query))
            {
            }

            query = "DELETE FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.PDCBinLocation) + " WHERE " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBinLocation.BookingCodeColumn, pdcBooking.Code);
            using (atx.GetRecordset(query))
            {
            }
            // With isForUpdate true the booking keeps its code, and the recreated children get
            // fresh codes.
            this.PDCBookingCreateOrUpdateInner(dal, atx, pdcBooking, serialBatchNumbers, usedMaterials, issuedProducts, pdcParameters, pdcBinLocations, udfValues, true);
        }

        public virtual string PDCBookingCreateInner(
            BxPPSDALModule dal,
            BxIADONETTransaction atx,
            PDCBookingRow pdcBooking,
            PDCSerialBatchDataTable serialBatchNumbers = null,
            PDCMaterialQuantitiesDataTable usedMaterials = null,
            PDCProductQuantitiesDataTable issuedProducts = null,
            PDCOperationParametersDataTable pdcParameters = null,
            PDCBinLocationDataTable pdcBinLocations = null,
            BxDictionary<string, object> udfValues = null)
        {
            // With isForUpdate false a new sequence code is assigned and approval is worked out.
            return this.PDCBookingCreateOrUpdateInner(dal, atx, pdcBooking, serialBatchNumbers, usedMaterials, issuedProducts, pdcParameters, pdcBinLocations, udfValues, false);
        }

        public virtual string PDCBookingCreateOrUpdateInner(
            BxPPSDALModule dal,
            BxIADONETTransaction atx,
            PDCBookingRow pdcBooking,
            PDCSerialBatchDataTable serialBatchNumbers,
            PDCMaterialQuantitiesDataTable usedMaterials,
            PDCProductQuantitiesDataTable issuedProducts,
            PDCOperationParametersDataTable pdcParameters,
            PDCBinLocationDataTable pdcBinLocations,
            BxDictionary<string, object> udfValues,
            bool isForUpdate)
        {
            // Ends up as the booking code: a new sequence number on create, the existing code on
            // update.
            string result = null;

            // The production order check is skipped when the booking has no DocEntry.
            if (!BxCoreUtility.IsEmpty(pdcBooking.ProductionOrderDocEntry))
            {
                ProductionOrdersObjectRow pr = this.ProdOrderGetByDocEntryInner(dal, atx, pdcBooking.ProductionOrderDocEntry);
                if (pr == null)
                {
                    // Throws a localized message, which rolls back the caller's transaction.
                    throw new Exception(L.NoProductionOrderFoundForDocEntryFormat(pdcBooking.ProductionOrderDocEntry));
                }
                else if (pr.ProductionOrderStatusSBO != VVProductionOrderStatusEnum.bpposReleased)
                {
                    // Only a released production order accepts bookings, whether on create or on
                    // update.
                    throw new Exception(L.CannotCreateBookingForProductionOrderBecauseItsNotReleasedFormat(pr.DocumentNumberSBO));
                }
            }

            // Distinct item codes from both materials and products, used only for the approval
            // check on create.
            List<string> itemCodes = new List<string>();
            if (usedMaterials != null)
            {
                foreach (BxPPSDataSet.PDCMaterialQuantitiesRow usedMaterialsRow in usedMaterials)
                {
                    if (!itemCodes.Contains(usedMaterialsRow.MaterialCode)) itemCodes.Add(usedMaterialsRow.MaterialCode);
                }
            }
            if (issuedProducts != null)
            {
                foreach (BxPPSDataSet.PDCProductQuantitiesRow issuedProductsRow in issuedProducts)
                {
                    if (!itemCodes.Contains(issuedProductsRow.ProductCode)) itemCodes.Add(issuedProductsRow.ProductCode);
                }
            }



            // Approval is decided only on create; an update keeps the booking's existing
            // NeedsApproval value.
            if (!isForUpdate)
            {
                bool needsApproval = false;
                // With no item codes no query runs and needsApproval stays false. Otherwise one
                // matching item flagged NeedsPDCApproval is enough to make it true.
                if (itemCodes.Count > 0)
                {
                    string whereClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.Items.NeedsPDCApprovalColumn, true) + " AND " +
                                         BxCoreUtility.ClauseIN(BxPPSDataSet.Me.Items.ItemCodeSBOColumn, itemCodes);
                    BxPPSDataSet.ItemsDataTable itemsTable = atx.QueryDataTable<BxPPSDataSet.ItemsDataTable>(whereClause);
                    needsApproval = itemsTable.Count > 0;
                }
                // The booking's Name is set equal to its new Code.
                result = BxPPS_BLL.BxPPS_BLLModulesManager.Get(atx.DBConnectionParams).GetSequenceService().GetNextNumber();
                pdcBooking.Code = result;
                pdcBooking.Name = pdcBooking.Code;
                pdcBooking.NeedsApproval = needsApproval;
            }
            else
            {
                // A booking in the Processing state is put back to Queued, and its error, date,
                // time and retry count are cleared. A retry count of 3, for example, becomes 0.
                result = pdcBooking.Code;
                if (pdcBooking.InventoryProcessState == VVPDCProcessStateEnum.bppdcpsProcessing)
                {
                    pdcBooking.InventoryProcessState = VVPDCProcessStateEnum.bppdcpsQueued;
                    pdcBooking.InventoryProcessError = "";
                    pdcBooking.InventoryProcessDate = BxCoreUtility.NULL_Date;
                    pdcBooking.InventoryProcessTime = new BxTime();
                    pdcBooking.InventoryProcessRetryNumber = 0;
                }
            }

            // Each child row takes its own sequence number and the booking's code. A booking with
            // two materials and one product uses three numbers here, on top of the booking's own
            // number on create.
            if (serialBatchNumbers != null)
            {
                foreach (PDCSerialBatchRow pdcSerialBatchRow in serialBatchNumbers)
                {
                    pdcSerialBatchRow.Code = BxPPS_BLL.BxPPS_BLLModulesManager.Get(atx.DBConnectionParams).GetSequenceService().GetNextNumber();
                    pdcSerialBatchRow.Name = pdcSerialBatchRow.Code;
                    pdcSerialBatchRow.BookingCode = result;
                }
            }
            if (usedMaterials != null)
            {
                foreach (PDCMaterialQuantitiesRow pdcMaterialQuantitiesRow in usedMaterials)
                {
                    pdcMaterialQuantitiesRow.Code = BxPPS_BLL.BxPPS_BLLModulesManager.Get(atx.DBConnectionParams).GetSequenceService().GetNextNumber();
                    pdcMaterialQuantitiesRow.Name = pdcMaterialQuantitiesRow.Code;
                    pdcMaterialQuantitiesRow.BookingCode = result;
                }
            }
            if (issuedProducts != null)
            {
                foreach (PDCProductQuantitiesRow pdcProductQuantitiesRow in issuedProducts)
                {
                    pdcProductQuantitiesRow.Code = BxPPS_BLL.BxPPS_BLLModulesManager.Get(atx.DBConnectionParams).GetSequenceService().GetNextNumber();
                    pdcProductQuantitiesRow.Name = pdcProductQuantitiesRow.Code;
                    pdcProductQuantitiesRow.BookingCode = result;
                }
            }
            if (pdcParameters != null)
            {
                foreach (PDCOperationParametersRow pdcOperationParametersRow in pdcParameters)
                {
                    pdcOperationParametersRow.Code = BxPPS_BLL.BxPPS_BLLModulesManager.Get(atx.DBConnectionParams).GetSequenceService().GetNextNumber();
                    pdcOperationParametersRow.Name = pdcOperationParametersRow.Code;
                    pdcOperationParametersRow.PDCBookingCode = result;
                }
            }
            if (pdcBinLocations != null)
            {
                foreach (PDCBinLocationRow pdcBinLocationRow in pdcBinLocations)
                {
                    pdcBinLocationRow.Code = BxPPS_BLL.BxPPS_BLLModulesManager.Get(atx.DBConnectionParams).GetSequenceService().GetNextNumber();
                    pdcBinLocationRow.Name = pdcBinLocationRow.Code;
                    pdcBinLocationRow.BookingCode = result;
                }
            }
            // An update writes just this row. A create writes the whole table the row belongs to:
            // the one-row copy in PDCBookingCreateMany, or the caller's table in PDCBookingCreate.
            if (isForUpdate)
                atx.UpdateDataRow(pdcBooking);
            else
                atx.UpdateUserTable(pdcBooking.Table as BxPPSDataSet.PDCBookingDataTable);
            // Child tables are written after the booking row, each only when it was passed.
            if (serialBatchNumbers != null) atx.UpdateUserTable(serialBatchNumbers);
            if (usedMaterials != null) atx.UpdateUserTable(usedMaterials);
            if (issuedProducts != null) atx.UpdateUserTable(issuedProducts);
            if (pdcParameters != null) atx.UpdateUserTable(pdcParameters);
            if (pdcBinLocations != null) atx.UpdateUserTable(pdcBinLocations);

            // UDF values go in after the booking row is written, because the UPDATE needs the row
            // to exist.
            if (udfValues != null)
                this.PDCBookingSaveUDFValuesInner(dal, atx, result, udfValues);
            return result;
        }

        protected void PDCBookingSaveUDFValuesInner(BxPPSDALModule dal, BxIADONETTransaction atx, string pdcBookingCode, BxDictionary<string, object> udfValues)
        {
            // A null or empty dictionary leaves the booking unchanged.
            if (udfValues == null || udfValues.Count == 0) return;
            string sSetValues = "";
            foreach (var udfValue in udfValues)
            {
                if (!BxCoreUtility.IsEmpty(sSetValues))
                    sSetValues += ", ";
                // Each key is used as the column name exactly as given, and each value goes
                // through ToSQLString. Two entries U_A and U_B give "U_A = …, U_B = …".
                sSetValues += udfValue.Key + " = " + BxCoreUtility.ToSQLString(udfValue.Value);
            }
            // Only the booking whose Code equals the given code is updated.
            string query = "UPDATE " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.PDCBooking) + " SET " + sSetValues + " WHERE " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.CodeColumn, pdcBookingCode);
            using (atx.GetRecordset(query))
            {
            }
        }

        #region pdcBooking user queries

        /// <summary>
        /// Runs the after-process validation query for the booking.
        /// </summary>
        private string UserQueryExecute_PDCBookingValidateAfter(BxIDALTransaction tx, PDCBookingRow pdcBooking)
        {
            return UserQueryExecute_PDCBookingValidate(tx, pdcBooking, false);
        }

        protected string UserQueryExecute_PDCBookingValidateBefore(BxIDALTransaction tx, PDCBookingRow pdcBooking)
        {
            return UserQueryExecute_PDCBookingValidate(tx, pdcBooking, true);
        }

        protected string UserQueryExecute_PDCBookingValidate(BxIDALTransaction tx, PDCBookingRow pdcBooking, bool before)
        {
            Dictionary<string, string> queryParameters = new Dictionary<string, string>();
            // The booking code replaces the placeholder [%0] as it is, without going through
            // ToSQLString.
            queryParameters.Add("[%0]", pdcBooking.Code);

            List<string> returnColumns = new List<string>();
            returnColumns.Add("Result");

            // The before flag picks the query name; both names are looked up in the
            // "BXPPSSystemQueries" category.
            List<Dictionary<string, object>> result = this.UserQueryExecute(
                tx,
                before ? "BXPPS-PDCValidateBeforeProcess" : "BXPPS-PDCValidateAfterProcess",
                "BXPPSSystemQueries",
                returnColumns,
                queryParameters);

            // Returns null when there are no rows, no Result column or a null value. Otherwise it
            // returns the first row's Result as a string, and later rows are ignored.
            if (result.Count <= 0) return null;
            object val;
            if (!result[0].TryGetValue("Result", out val)) return null;
            if (val == null) return null;
            return val.ToString();
        }

        public bool UserQueryExecute_PDCAutoReleaseOperationAllocations(BxDBConnectionParams session, PDCBookingRow pdcBooking)
        {
            // Wraps the inner call in its own transaction, committing on success and rolling back
            // on error.
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction atx = this.StartADONETTransaction(dal, session))
                {
                    try
                    {
                        bool result = this.UserQueryExecute_PDCAutoReleaseOperationAllocationsInner(dal, atx, pdcBooking);
                        atx.Commit();
                        return result;
                    }
                    catch (Exception ex)
                    {
                        atx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        protected bool UserQueryExecute_PDCAutoReleaseOperationAllocationsInner(BxPPSDALModule dal, BxIADONETTransaction tx, PDCBookingRow pdcBooking)
        {
            bool result = false;

            Dictionary<string, string> queryParameters = new Dictionary<string, string>();
            // Placeholders [%1] to [%6] get the booking's values formatted by ToSQLString; the
            // posting code is turned into an int first.
            queryParameters.Add("[%1]", BxCoreUtility.ToSQLString(pdcBooking.EmployeeID));
            queryParameters.Add("[%2]", BxCoreUtility.ToSQLString(pdcBooking.ProductionOrderOperationID));
            queryParameters.Add("[%3]", BxCoreUtility.ToSQLString(pdcBooking.CompletedQuantity));
            queryParameters.Add("[%4]", BxCoreUtility.ToSQLString(pdcBooking.RejectedQuantity));
            queryParameters.Add("[%5]", BxCoreUtility.ToSQLString(VVPDCPostingCode.ToInt(pdcBooking.PostingCode)));
            queryParameters.Add("[%6]", BxCoreUtility.ToSQLString(pdcBooking.WorkCenter));

            //user query
            string userQueryName = "bxtc_pdc_autorelease_operationallocations_oncompletedpdc";

            //name of query result colum
            string userQueryResultName = "Result";

            //execute query and check result
            result = this.UserQuery_GetBoolResult(tx, queryParameters, userQueryName, userQueryResultName);
            // The result is the boolean that UserQuery_GetBoolResult reads from the query's
            // "Result" column.
            return result;
        }

        /// <summary>
        /// Sums quantities per serial or batch number from the rows returned by the named user
        /// query.
        /// </summary>
        protected Dictionary<string, decimal> UserQueryExecute_PDCSerialBatchQuantities(BxIDALTransaction tx, string name, string queryCategory, Dictionary<string, string> parameters)
        {
            Dictionary<string, decimal> dRes = new Dictionary<string, decimal>();

            // execute Query
            List<string> returnColumns = new List<string>();
            returnColumns.Add("SBNum");
            returnColumns.Add("Qty");
            List<Dictionary<string, object>> result = UserQueryExecute(tx, name, queryCategory, returnColumns, parameters);
            foreach (Dictionary<string, object> row in result)
            {
                // Rows that lack either the SBNum or the Qty column are skipped.
                if (row.ContainsKey("SBNum") && row.ContainsKey("Qty"))
                {
                    object oSBNum = row["SBNum"];
                    // A null or non-string SBNum skips the row.
                    if (!(oSBNum is string)) continue;

                    string sbNum = BxCoreUtility.ToString(oSBNum);
                    object oQty = row["Qty"];
                    // Only decimal, double and int quantities count; any other type, such as long
                    // or float, skips the row.
                    if (!(oQty is decimal || oQty is double || oQty is int)) continue;

                    decimal qty = BxCoreUtility.ToDecimal(oQty);
                    // Repeated numbers are added up: rows ("B1", 2) and ("B1", 3.5) give B1 = 5.5.
                    if (!dRes.ContainsKey(sbNum))
                        dRes.Add(sbNum, qty);
                    else
                        dRes[sbNum] += qty;
                }
            }
            // Returns an empty dictionary when no row qualifies.
            return dRes;
        }

        #endregion

        #endregion
    }
    #endregion BXPPC_BLLModule
}
