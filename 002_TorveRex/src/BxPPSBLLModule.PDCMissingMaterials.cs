/*
 * Lists the batch movements behind missing or rejected collecting materials, and adds missing
 * material lines to a production order. The query reads enqueued PDC bookings and widens them to
 * every booking on the same items posted since the earliest enqueued posting date. It nets the
 * enqueued batch movements against warehouse batch stock, then builds result rows in two passes of
 * a static helper that share a running row number. The insert path adds the missing lines through
 * the DI API in one SBO transaction and repairs the order. It then writes the new line IDs back
 * into the PDC material rows and renumbers the visual order of every line.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Transactions;
using BxDALforADONET;
using BxDALforSBODIAPI;
using BxDALInterfaces;
using BxLibCore;
using BxPPS_DAL;
using BxPPSDALModules;
using BxPPSDataSets;
using static BxPPSDataSets.BxPPSDataSet;
using static BxLibCore.BxCoreUtility;
using static BxPPSDataSets.DataObjects.BxPPSDataObjectSet;
using SAPbobsCOM;
using TxDataSets;

namespace TorveRex
{
    /// <summary>
    /// Contains the BLL module of BatchX for PPS2 collecting
    ///   Business Logic Layer methods not bound to a definite UI view.
    /// </summary>
    /// <remarks>
    /// <para>
    /// The <see cref="BxPPSBLLModule"/> instances are intended to be used via the coresponding
    ///   static <i>manager</i> class <see cref="BxPPS_BLL_TorveRex"/> that maintains a <i>per-thread</i>,
    ///   lazily created <see cref="BxPPSBLLModule"/> instance.
    /// <see cref="BxPPSBLLModule"/> is <b>NOT</b> a <i>stateless</i> object. 
    /// Use only non-static members of this class from a single thread
    ///   by performing every client interaction with this class via
    ///   the <see cref="System.Threading.Thread.CurrentThread"/>-lazy <i>singleton</i> object
    ///   <c>BxPPS_BLL_TorveRex.Get(BxSessionManager)</c> or <c>BxPPS_BLL_TorveRex.Get(BxDBConnectionParams)</c>.
    /// </para>
    /// <para>
    /// All <see cref="System.IDisposable">IDisposable</see> classes in the partial list of methods below are
    ///   automatically disposed when when leaving the body of <see cref="BxPPSBLLModule"/>. 
    /// </para>
    /// </remarks>
    /// <seealso cref="BxPPS_BLL_TorveRex">TorveRex: BatchX PPS2 - collecting BLL managing class</seealso>
    /// <seealso cref="BxPPSBLLModule">BxPPSBLLModule: BatchX PPS2 - collecting <i>non-static</i> BLL methods</seealso>
    public partial class BxPPSBLLModule : BxBLLModule
    {
        /// <summary>
        /// Gets a table of the collecting (=PDC) bookings yet to be processed in SAP based on inserting those in the Journal.
        /// </summary>
        /// <param name="session">The <see cref="BxDBConnectionParams">DB connection parameters</see> for the particular
        ///   <see cref="IBxDALTransaction"/> on a SAP DB.</param>
        /// <param name="language">The <see cref="BxDALforSBODIAPI.SBODIVVLanguageEnum">language</see> in which localized texts shallbe returned.</param>
        /// <param name="warehouse">The warehouse code from where to get item batch/serial quantities if <see cref="PDCManagingRejectedBatchPDCTransactionsDataTable">PDCManagingRejectedBatchPDCTransactions</see> items are to request warehouse data.</param>
        /// <returns>The dataTable of <see cref="PDCManagingRejectedBatchPDCTransactionsDataTable">PDCManagingRejectedBatchPDCTransactions</see> items.</returns>
        /// <seealso cref="OutPDCPDOTableTables.PDCManagingRejectedBatchPDCTransactions"/>
        public virtual PDCManagingRejectedBatchPDCTransactionsDataTable PDCManagingRejectedBatchPDCTransactionsQuery(BxDBConnectionParams session, SBODIVVLanguageEnum language, string warehouse)
        {
            // The using statements dispose the DAL module and the read-only ADO.NET transaction.
            // Every query below runs in tx, so all data comes from one transaction that is
            // committed at the end or rolled back in the catch.
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (var tx = StartADONETReadOnlyTransaction(dalModule, session))
                try
                {
#region PDCManagingRejectedBatchPDCTransactions
#region Get the "Collecting Material" Bookings that must yet be processed
                    var bookingRows = new BxDictionary<string, PDCBookingRow>();
                    var batchRows = new BxDictionary<string, List<PDCSerialBatchRow>>();

                    // Starts from the bookings whose inventory process state is Enqueued, which
                    // are not yet processed.
                    PDCBookingDataTable bookingTable = tx.QueryDataTable<PDCBookingDataTable>(
                        ClauseEQ(Me.PDCBooking.InventoryProcessStateColumn, VVPDCProcessState.ToInt(VVPDCProcessStateEnum.Enqueued)), null, 0, 300);

                    bookingRows = new BxDictionary<string, PDCBookingRow>();
                    // Starts one day after the session's current time, so any enqueued posting
                    // date lowers it. After the loop it holds the earliest enqueued posting date:
                    // bookings posted on the 3rd and the 5th give the 3rd. With no enqueued
                    // booking it stays at tomorrow.
                    DateTime minDateWithMaterials = session.GetDateTimeNow().AddDays(1.0d);
                    foreach (PDCBookingRow bookingRow in bookingTable)
                    {
                        bookingRows.Add(bookingRow.Code, bookingRow);
                        if (minDateWithMaterials > bookingRow.PostingDate)
                            minDateWithMaterials = bookingRow.PostingDate;
                    }
                    // With no enqueued booking an empty table is used, which avoids a query with
                    // an empty IN list.
                    PDCSerialBatchDataTable batchTable =
                        bookingRows.Count > 0
                            ? tx.QueryDataTable<PDCSerialBatchDataTable>(
                                  ClauseIN(Me.PDCSerialBatch.BookingCodeColumn, new List<string>(bookingRows.Keys)), null, 0,
                                  300)
                            : Me.NewPDCSerialBatchDataTable();

                    // Distinct item codes moved by enqueued bookings; they decide which other
                    // bookings take part.
                    var itemCodes = new List<string>();
                    foreach (PDCSerialBatchRow batchRow in batchTable)
                    {
                        string itemCode = batchRow.ItemCode;
                        if (!itemCodes.Contains(itemCode))
                            itemCodes.Add(itemCode);
                    }
                    ClearDisposeNullDataTable(batchTable);
                    // This query selects by item code, not by booking code. It returns the batch
                    // rows of every booking, enqueued or not, that touches one of these items.
                    batchTable = itemCodes.Count > 0
                                     ? tx.QueryDataTable<PDCSerialBatchDataTable>(
                                           ClauseIN(Me.PDCSerialBatch.ItemCodeColumn, itemCodes), null, 0, 300)
                                     : Me.NewPDCSerialBatchDataTable();

                    // Groups the rows by booking code; only the keys are used below, as the
                    // candidate booking codes.
                    batchRows = new BxDictionary<string, List<PDCSerialBatchRow>>();
                    foreach (PDCSerialBatchRow batchRow in batchTable)
                    {
                        List<PDCSerialBatchRow> batchRows2;
                        if (!batchRows.TryGetValue(batchRow.BookingCode, out batchRows2))
                            batchRows.Add(batchRow.BookingCode, batchRows2 = new List<PDCSerialBatchRow>());
                        batchRows2.Add(batchRow);
                    }
                    ClearDisposeNullDataTable(bookingTable);
                    // Booking codes go into the IN clause in chunks of at most 1000. For example,
                    // 2500 codes give queries of 1000, 1000 and 500, and each chunk is removed
                    // from the front after its query.
                    var pdcs = new List<string>(batchRows.Keys);
                    while (pdcs.Count > 0)
                    {
                        int n = pdcs.Count >= 1000 ? 1000 : pdcs.Count;
                        // The posting-date filter keeps only bookings posted on or after the
                        // earliest enqueued one, so older bookings on the same items drop out.
                        PDCBookingDataTable bookingChunk = tx.QueryDataTable<PDCBookingDataTable>(
                            ClauseGE(Me.PDCBooking.PostingDateColumn, minDateWithMaterials) + " AND " +
                            ClauseIN(Me.PDCBooking.CodeColumn, pdcs.GetRange(0, n)), null, 0, 300);
                        // Each chunk is merged into bookingTable, which then holds the bookings of
                        // all chunks.
                        if (bookingTable == null)
                            bookingTable = bookingChunk;
                        else
                            bookingTable.Merge(bookingChunk);
                        pdcs.RemoveRange(0, n);
                    }

                    // Distinct codes of the bookings that passed the date filter. Their batch rows
                    // are read again so that batchTable covers exactly these bookings.
                    pdcs = new List<string>();
                    foreach (PDCBookingRow bookingRow in bookingTable)
                    {
                        if (!pdcs.Contains(bookingRow.Code))
                            pdcs.Add(bookingRow.Code);
                    }
                    ClearDisposeNullDataTable(batchTable);

                    while (pdcs.Count > 0)
                    {
                        int n = pdcs.Count >= 1000 ? 1000 : pdcs.Count;
                        PDCSerialBatchDataTable batchChunk = tx.QueryDataTable<PDCSerialBatchDataTable>(
                            ClauseIN(Me.PDCSerialBatch.BookingCodeColumn, pdcs.GetRange(0, n)), null, 0, 300);
                        if (batchTable == null)
                            batchTable = batchChunk;
                        else
                            batchTable.Merge(batchChunk);
                        pdcs.RemoveRange(0, n);
                    }

                    var employeeIDs = new List<int>();
                    var prodOrdDocEntries = new List<int>();

                    // Final booking index by code, built from the filtered bookings. The distinct
                    // employee IDs and production order entries collected here drive the name and
                    // product lookups below.
                    bookingRows = new BxDictionary<string, PDCBookingRow>();
                    foreach (PDCBookingRow bookingRow in bookingTable)
                    {
                        bookingRows.Add(bookingRow.Code, bookingRow);
                        if (!employeeIDs.Contains(bookingRow.EmployeeID))
                            employeeIDs.Add(bookingRow.EmployeeID);
                        if (!prodOrdDocEntries.Contains(bookingRow.ProductionOrderDocEntry))
                            prodOrdDocEntries.Add(bookingRow.ProductionOrderDocEntry);
                    }
                    batchRows = new BxDictionary<string, List<PDCSerialBatchRow>>();
                    // Net quantity per item code and batch number. Only rows of Enqueued bookings
                    // contribute: a material row subtracts its quantity and any other row adds it.
                    var deltaQuantities = new BxDictionary<KeyValuePair<string, string>, decimal>();
                    itemCodes = new List<string>();
                    foreach (PDCSerialBatchRow batchRow in batchTable)
                    {
                        List<PDCSerialBatchRow> batchRows2;
                        if (!batchRows.TryGetValue(batchRow.BookingCode, out batchRows2))
                            batchRows.Add(batchRow.BookingCode, batchRows2 = new List<PDCSerialBatchRow>());
                        batchRows2.Add(batchRow);

                        string itemCode = batchRow.ItemCode;
                        string batchNumber = batchRow.SerialBatchNo;
                        if (!itemCodes.Contains(itemCode))
                            itemCodes.Add(itemCode);
                        var itemCodeAndBatchNumber = new KeyValuePair<string, string>(itemCode, batchNumber);
                        // bookingRows is indexed directly; this relies on every batch row
                        // belonging to a booking in bookingTable, which the reload by booking code
                        // provides.
                        if (bookingRows[batchRow.BookingCode].InventoryProcessState
                            == VVPDCProcessStateEnum.Enqueued)
                        {
                            if (!deltaQuantities.ContainsKey(itemCodeAndBatchNumber))
                                deltaQuantities.Add(itemCodeAndBatchNumber,
                                                    batchRow.IsForMaterial ? -batchRow.Quantity : batchRow.Quantity);
                            else
                                deltaQuantities[itemCodeAndBatchNumber] +=
                                    batchRow.IsForMaterial ? -batchRow.Quantity : batchRow.Quantity;
                        }
                    }
                    // Adds SAP batch stock only to the deltas that enqueued bookings created;
                    // batches with no enqueued movement are ignored. Example: stock 10 in batch B1
                    // and an enqueued material issue of 12 give 10 - 12 = -2, so that batch would
                    // go negative.
                    if (itemCodes.Count > 0)
                    {
                        string batchNumbersClause = ClauseIN(Me.BatchNumbers.ItemCodeSBOColumn, itemCodes);
                        // Without a warehouse, each stock row found for the item and batch adds to
                        // the delta, so the stock of all warehouses is summed.
                        if (!IsEmpty(warehouse))
                            batchNumbersClause += " AND " + ClauseEQ(Me.BatchNumbers.WarehouseSBOColumn, warehouse);
                        BatchNumbersDataTable batchNumbersTable = dalModule.BatchNumbersQuery(tx, batchNumbersClause, null);
                        foreach (BatchNumbersRow batchRow in batchNumbersTable)
                        {
                            string itemCode = batchRow.ItemCodeSBO;
                            string batchNumber = batchRow.BatchNumberSBO;
                            var itemCodeAndBatchNumber = new KeyValuePair<string, string>(itemCode, batchNumber);
                            if (deltaQuantities.ContainsKey(itemCodeAndBatchNumber))
                                deltaQuantities[itemCodeAndBatchNumber] += batchRow.QuantitySBO;
                        }
                        ClearDisposeNullDataTable(batchNumbersTable);
                    }

                    // The row builder reads these lookups with indexers, so an item, employee or
                    // production order missing here makes it throw. The catch below then wraps
                    // that exception.
                    ItemsDataTable itemTable = ItemsQueryByItemCodes_InTX(tx, itemCodes);
                    var itemNamesByItemCode = new BxDictionary<string, string>(BxCoreUtility.DictionaryEqualityComparer);
                    foreach (ItemsRow itemRow in itemTable)
                        itemNamesByItemCode.Add(itemRow.ItemCodeSBO, itemRow.ItemNameSBO);
                    EmployeesDataTable employeeTable = dalModule.EmployeesQueryByEmployeeIDs(tx, employeeIDs);
                    var employeeNamesByID = new BxDictionary<int, string>();
                    // Each employee's full name is joined from first, middle and last name
                    // according to the requested language.
                    foreach (EmployeesRow employeeRow in employeeTable)
                        employeeNamesByID.Add(employeeRow.EmployeeIDSBO,
                                              BxUtility.ConcatenateFullName(employeeRow.FirstNameSBO,
                                                                            employeeRow.MiddleNameSBO,
                                                                            employeeRow.LastNameSBO, language));

                    ProductionOrdersObjectList prodOrderTable = ProdOrdersQueryByDocEntriesInTransaction(prodOrdDocEntries, dalModule, tx);
                    var productCodesByProdOrderDocEntry = new BxDictionary<int, string>();
                    foreach (ProductionOrdersObjectRow prodOrderRow in prodOrderTable)
                        productCodesByProdOrderDocEntry.Add(prodOrderRow.AbsoluteEntrySBO, prodOrderRow.ItemNoSBO);

                    PDCManagingRejectedBatchPDCTransactionsDataTable result =
                        Me.NewPDCManagingRejectedBatchPDCTransactionsDataTable();
                    // i numbers the result rows. The second pass continues from the value the
                    // first pass returns, so Code and Name stay unique across both passes.
                    int i = 0;
                    itemCodes = new List<string>();

                    // The first pass lists batch rows whose net delta is negative and records
                    // their item codes. The second pass lists non-negative batch rows only for
                    // those items, so every item with a shortage shows all its batches. In the
                    // opposite order, itemCodes would still be empty when the non-negative pass
                    // runs.
                    i = CreatePDCManagingRejectedBatchPDCTransactionsRows(bookingRows, batchRows, itemCodes,
                                                                          deltaQuantities, itemNamesByItemCode,
                                                                          employeeNamesByID, productCodesByProdOrderDocEntry, result, i, true);
                    i = CreatePDCManagingRejectedBatchPDCTransactionsRows(bookingRows, batchRows, itemCodes,
                                                                          deltaQuantities, itemNamesByItemCode,
                                                                          employeeNamesByID, productCodesByProdOrderDocEntry, result, i, false);

                    ClearDisposeNullDataTable(bookingTable);
                    ClearDisposeNullDataTable(batchTable);
                    ClearDisposeNullDataTable(itemTable);
                    ClearDisposeNullDataTable(employeeTable);
                    prodOrderTable.Clear();
                    prodOrderTable = null;
#endregion
#endregion
                    // Committing ends the read-only transaction before the result is returned. On
                    // any failure it is rolled back and the exception is wrapped with this
                    // method's name.
                    tx.Commit();
                    return result;
                }
                catch (Exception exc)
                {
                    tx.Rollback();
                    throw new Exception("PDCManagingRejectedBatchPDCTransactionsQuery has failed", exc);
                }
        }

        /// <summary>
        /// Appends one result row for each batch row whose item-and-batch delta matches the pass,
        /// and returns the next free row number. In the negative pass it adds each listed item code
        /// to itemCodes, which the non-negative pass then requires.
        /// </summary>
        private static int CreatePDCManagingRejectedBatchPDCTransactionsRows(
            BxDictionary<string, PDCBookingRow> bookingRows, BxDictionary<string, List<PDCSerialBatchRow>> batchRows, List<string> itemCodes, 
            BxDictionary<KeyValuePair<string, string>, decimal> deltaQuantitiesByItemCodeAndBatchNumber, 
            BxDictionary<string, string> itemNamesByItemCode, 
            BxDictionary<int, string> employeeNamesByID,
            BxDictionary<int, string> productCodesByProdOrderDocEntry,
            PDCManagingRejectedBatchPDCTransactionsDataTable result, int i, bool whenDeltaQuantityNegative)
        {
            foreach (var bookingEntry in bookingRows)
            {
                var bookingRow = bookingEntry.Value;
                var bookingBatchRows = new List<PDCSerialBatchRow>();
                // Bookings with no batch rows are skipped; TryGetValue replaces the list created
                // on the line above.
                if (!batchRows.TryGetValue(bookingEntry.Key, out bookingBatchRows)) continue;
                foreach (PDCSerialBatchRow batchRow in bookingBatchRows)
                {
                    string itemCode = batchRow.ItemCode;
                    string batchNumber = batchRow.SerialBatchNo;
                    var itemCodeAndBatchNumber = new KeyValuePair<string, string>(itemCode, batchNumber);
                    decimal deltaQuantity = default(decimal);
                    // A batch row whose item and batch no enqueued booking moved has no delta and
                    // is never listed. The delta is shared by all bookings on that item and batch,
                    // so non-enqueued bookings on a short batch are listed too.
                    if (deltaQuantitiesByItemCodeAndBatchNumber.TryGetValue(itemCodeAndBatchNumber, out deltaQuantity)
                        && (whenDeltaQuantityNegative
                                ? deltaQuantity < decimal.Zero
                                : deltaQuantity >= decimal.Zero && itemCodes.Contains(itemCode)))
                    {
                        PDCManagingRejectedBatchPDCTransactionsRow r = result.NewPDCManagingRejectedBatchPDCTransactionsRow();
                        // Code and Name get the same running number, and then i is incremented.
                        r.Code = r.Name = i++.ToString();
                        r.ItemCodeTrans = batchRow.ItemCode;
                        r.ItemNameTrans = batchRow.ItemCode + ", " +
                                          itemNamesByItemCode[batchRow.ItemCode];
                        r.InventoryProcessStateTrans = bookingRow.InventoryProcessState;
                        // In the non-negative pass this is always true. In the negative pass it is
                        // false only for enqueued bookings, whose movements cause the shortage;
                        // processed bookings on the same batch show as successful.
                        r.InventoryProcessSuccessTrans = !whenDeltaQuantityNegative
                                                                 ? true
                                                                 : !(bookingRow.InventoryProcessState ==
                                                                     VVPDCProcessStateEnum.Enqueued);
                        r.DateTrans = bookingRow.PostingDate;
                        r.TimeTrans = bookingRow.PostingTime;
                        r.BatchNumberTrans = batchRow.SerialBatchNo;
                        r.QuantityTrans = batchRow.Quantity;
                        r.EmployeeIDTrans = bookingRow.EmployeeID;
                        r.EmployeeNameTrans = employeeNamesByID[r.EmployeeIDTrans];
                        r.WorkCenterCodeTrans = bookingRow.WorkCenter;
                        r.PDCBookingTrans = bookingRow.Code;
                        r.ProductCodeTrans = productCodesByProdOrderDocEntry[bookingRow.ProductionOrderDocEntry];
                        r.ProductionOrderDocEntryTrans = bookingRow.ProductionOrderDocEntry;
                        r.ProductionOrderDocNumTrans = bookingRow.ProductionOrderDocNum;
                        result.AddPDCManagingRejectedBatchPDCTransactionsRow(r);

                        // Records the short item so that the second pass lists its non-negative
                        // batches.
                        if (whenDeltaQuantityNegative)
                            itemCodes.Add(itemCode);
                    }
                }
            }
            return i;
        }

        // ### PRODUCTION ORDER MATERIAL CREATION UPON SAVE OF A PDC ITEMS OR TRANSACTIONS TRANSACTION

        /// <summary>
        /// Creates a <see cref="PDCBookingRow">PDC booking</see> missing <see cref="ProductionOrders_LinesRow">ProdOrderMaterials</see>.
        /// Especially useful if the BPF model of the manufacturing process does not contain any materials.
        /// </summary>
        /// <param name="pdcBooking">The PDC booking row for whose <see cref="ProductionOrder">ort's</see> 
        ///   <see cref="ProductionOrders_LinesRow">material lines</see> are required.</param>
        public void PDCBooking_InsertMissingMaterials(PDCBookingRow pdcBooking)
        {
            // The steps below use prOLinesList as the complete, ordered line sequence of the
            // production order. They treat its last prOLinesToAdd.Count entries as the new lines,
            // each paired in prOLinesToAdd with the PDC material row to update.
            var prOLinesList = new List<ProductionOrders_LinesObjectRow>();
            var prOLinesToAdd = new List<KeyValuePair<ProductionOrders_LinesObjectRow, PDCMaterialQuantitiesRow>>();
            PDCBooking_InsertMissingMaterials_CollectProdOrderLinesToAdd(pdcBooking, prOLinesList, prOLinesToAdd);

            // When no line is missing, nothing is written and no SBO DI transaction is opened.
            if (prOLinesToAdd.Count > 0)
                using (BxISBODITransaction tx = StartSBODITransaction(false))
                    try
                    {
                        // Adds the lines through the DI API. A failed update throws before the
                        // repair and ID steps run, and the catch rolls back.
                        var affRows = PDCBooking_InsertMissingMaterials_AddProdOrderLines(pdcBooking, prOLinesToAdd, tx);

// ### Identify the inserted Prodord Materials row for PDC updating
#region Identify the inserted Prodord Materials row for PDC updating
                        bool hasBeenRepaired = false;
                        bool needsUpdate = false;
                        // The repair runs a second time only when the first call sets hasBeenRepaired. It
                        // runs before the line IDs are read back, so those IDs come from the order
                        // as it stands after the repair.
                        _ProdOrderRepairIfBrokenByDocEntry_InTX(pdcBooking.ProductionOrderDocEntry, "treeviewimg", ref hasBeenRepaired, ref needsUpdate,
                                                                VVAllocationStrategyEnum.FIFO, DAL, tx, true);
                        if (hasBeenRepaired)
                            _ProdOrderRepairIfBrokenByDocEntry_InTX(pdcBooking.ProductionOrderDocEntry, "treeviewimg", ref hasBeenRepaired,
                                                                    ref needsUpdate,
                                                                    VVAllocationStrategyEnum.FIFO, DAL, tx, true);
                        // Must run after the lines are added and after the repair. It reads the
                        // order again and fills in the line numbers and BxID values of the new
                        // lines.
                        affRows = PDCBooking_InsertMissingMaterials_SetMaterialLineIDs(pdcBooking, prOLinesList, prOLinesToAdd, tx, affRows);
                        // Saves each PDC material row, which now holds its production order
                        // material line ID.
                        foreach (var lineToAdd in prOLinesToAdd)
                            tx.UpdateDataRow(lineToAdd.Value);
#endregion
                        // Update the sequence in the ProdOrd materials.
                        using (TxISQLRecordset recordSet = tx.GetRecordset())
                        {
                            // affRows is reused here as the loop index; its earlier values are not
                            // read.
                            affRows = 0;
                            for (; affRows < prOLinesList.Count; affRows++)
                            {
                                var prOLine = prOLinesList[affRows];
                                // Sets VisualOrder to the 1-based position in prOLinesList for the
                                // line with this order entry and line number; a list of four lines
                                // gets 1, 2, 3 and 4. The new lines match only because
                                // SetMaterialLineIDs has filled in their entry and line number.
                                string qry = @" UPDATE " + QDBTableName(Me.ProductionOrders_Lines) +
                                             @" SET " + ClauseEQ(Me.ProductionOrders_Lines.VisualOrderSBOColumn, affRows + 1) +
                                             @" WHERE "
                                             + ClauseEQ(Me.ProductionOrders_Lines.DocumentAbsoluteEntrySBOColumn,
                                                        prOLine.DocumentAbsoluteEntrySBO) +
                                             @" AND "
                                             + ClauseEQ(Me.ProductionOrders_Lines.LineNumberSBOColumn,
                                                        prOLine.LineNumberSBO);
                                recordSet.DoQuery(qry);
                            }
                        }
                        // Commit follows all the writes above; any exception rolls back and is
                        // rethrown wrapped with the method name.
                        tx.Commit();
                    }
                    catch (Exception exc)
                    {
                        tx.Rollback();
                        throw new Exception("PDCBooking_InsertMissingMaterials has failed", exc);
                    }
        }

        private static int PDCBooking_InsertMissingMaterials_SetMaterialLineIDs(PDCBookingRow pdcBooking, List<ProductionOrders_LinesObjectRow> prOLinesList, List<KeyValuePair<ProductionOrders_LinesObjectRow, PDCMaterialQuantitiesRow>> prOLinesToAdd, BxISBODITransaction tx, 
            int i)
        {
            // The COM wrapper is disposed after use; the order is loaded by its document entry.
            using (var prOrderContext = new COMObjRef<ProductionOrders>(tx.Company, BoObjectTypes.oProductionOrders))
            {
                ((IProductionOrders)prOrderContext.Obj).GetByKey(pdcBooking.ProductionOrderDocEntry);
                for (i = prOLinesList.Count - prOLinesToAdd.Count; i < ((IProductionOrders_Lines)((IProductionOrders)prOrderContext.Obj).Lines).Count; i++)
                {
                    ((IProductionOrders_Lines)((IProductionOrders)prOrderContext.Obj).Lines).SetCurrentLine(i);
                    var prOLine = prOLinesToAdd[i - prOLinesList.Count + prOLinesToAdd.Count].Key;
                    // Stores the DI key of the new line on its row so that the visual-order update
                    // can find it.
                    prOLine.DocumentAbsoluteEntrySBO = pdcBooking.ProductionOrderDocEntry;
                    prOLine.LineNumberSBO = ((IProductionOrders_Lines)((IProductionOrders)prOrderContext.Obj).Lines).LineNumber;
                    PDCMaterialQuantitiesRow wrapper = null;
                    // Finds the PDC material row paired with this exact line object by reference
                    // comparison.
                    foreach (var pair in prOLinesToAdd)
                        if ((object)pair.Key == (object)prOLine)
                        {
                            wrapper = pair.Value;
                            break;
                        }
                    // The material line ID is the value of the line's BxID user field, converted
                    // to a string.
                    wrapper.ProductionOrderMaterialLineID = BxCoreUtility.ToString(((IField)((IFields)((IUserFields)((IProductionOrders_Lines)((IProductionOrders)prOrderContext.Obj).Lines).UserFields).Fields)
                        .Item(Me.ProductionOrders_Lines.BxIDColumn.ColumnName)).Value);
                }
            }
            return i;
        }

        /// <summary>
        /// Appends one DI line for each entry in prOLinesToAdd to the loaded production order and
        /// saves them all with a single Update. Each line gets its item, its planned quantity as a
        /// double and the manual issue method. The operation reference user field is set only when
        /// it is non-empty.
        /// </summary>
        private static int PDCBooking_InsertMissingMaterials_AddProdOrderLines(PDCBookingRow pdcBooking, List<KeyValuePair<ProductionOrders_LinesObjectRow, PDCMaterialQuantitiesRow>> prOLinesToAdd, BxISBODITransaction tx)
        {
            int i;
            using (var prOrderContext = new COMObjRef<ProductionOrders>(tx.Company, BoObjectTypes.oProductionOrders))
            {
                ((IProductionOrders)prOrderContext.Obj).GetByKey(pdcBooking.ProductionOrderDocEntry);
                i = 0;
                foreach (var prOLine in prOLinesToAdd)
                {
                    ((IProductionOrders_Lines)((IProductionOrders)prOrderContext.Obj).Lines).Add();
                    ((IProductionOrders_Lines)((IProductionOrders)prOrderContext.Obj).Lines).ItemNo = prOLine.Key.ItemNoSBO;
                    ((IProductionOrders_Lines)((IProductionOrders)prOrderContext.Obj).Lines).PlannedQuantity =
                        ToDouble(prOLine.Key.PlannedQuantitySBO);
                    ((IProductionOrders_Lines)((IProductionOrders)prOrderContext.Obj).Lines).ProductionOrderIssueType = BoIssueMethod.im_Manual;
                    if (!IsEmpty(prOLine.Key.OperationReference))
                        ((IField)((IFields)((IUserFields)((IProductionOrders_Lines)((IProductionOrders)prOrderContext.Obj).Lines).UserFields).Fields)
                            .Item(Me.ProductionOrders_Lines.OperationReferenceColumn.ColumnName)).Value = prOLine.Key.OperationReference;
                }
                // Update returns 0 on success. Any other code throws with the company's last error
                // code and description, so this method only ever returns 0.
                i = ((IProductionOrders)prOrderContext.Obj).Update();
                if (i != 0) throw new Exception(((ICompany)tx.Company).GetLastErrorCode() + ": " + ((ICompany)tx.Company).GetLastErrorDescription());
            }
            return i;
        }
    }
}
