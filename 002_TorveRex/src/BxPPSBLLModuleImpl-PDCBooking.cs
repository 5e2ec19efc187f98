/*
 * Posts a PDC booking's inventory movements and production statistics using two nested
 * transactions. dtx serves all the reads and is committed last. stx carries every write and
 * commits them together. The main method first refuses unapproved bookings and runs a user
 * validation query. It then re-reads the stored process state, gathers operations, allocations,
 * product and material lines, serial/batch and bin-location rows, and generates any missing
 * serial/batch or bin rows. Helper builders fill issue and receipt request tables, which are
 * executed after their warehouses are resolved from bin locations. The allocation, operation
 * state, line quantities and the booking itself are then updated, and a second user validation
 * runs before the commits; a returned message always means both transactions were rolled back.
 */
using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxLibCore;
using BxPPS_BLL;
using BxPPS_DAL;
using BxPPSDALModules;
using BxPPSDataSets;
using static BxPPSDataSets.BxPPSDataSet;
using static BxPPSDataSets.DataObjects.BxPPSDataObjectSet;
using BxPPSLocalization;

namespace TorveRex {
    public partial class BxPPSBLLModule {
        /// <summary>
        /// Returns null on success and also when the booking turns out to be already processed. It
        /// returns a message when the posting is refused or a validation or execution step fails,
        /// and wraps unexpected exceptions and rethrows them. The booking row is changed in place
        /// (process state, date, time, error, and possibly AllocationCode) and is written back
        /// through stx, so the caller's row reflects the outcome.
        /// </summary>
        protected virtual String PDCBookingPerformInventoryTransactionsAndUpdateStatistics(BxDBConnectionParams session, PDCBookingRow booking) {
            // A booking with NeedsApproval false passes whatever IsApproved holds; only a booking
            // needing approval and not yet approved is refused, before any connection is opened.
            if (booking.NeedsApproval && !booking.IsApproved) {
                // Proceso ya no valido
                return "Attempt to process non-approved PDC Booking " + booking.Code;
            }
            // The using blocks dispose the DAL module and the outer transaction on every exit
            // path, including the early returns and the rethrown exceptions.
            using (BxPPSDALModule DAL = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
                // dtx is the transaction used for every read below. Every early return inside
                // rolls it back explicitly, the outer catch rolls it back on any exception, and it
                // is committed only after stx has committed.
                using (BxIADONETTransaction dtx = StartADONETReadOnlyTransaction(DAL, session)) {
                    try {
                        // result stays null unless the execution step writes an error message into
                        // it through its ref parameter; null is what a successful posting returns.
                        String result = null;
					
                        // Si existe, comprobamos que cada registro de parte de producción se ha
                        // actualizado correctamente en el campo estado A.
                        if (booking.InventoryProcessState != VVPDCProcessStateEnum.Processed) {
                            // Consulta SQL del usuario, si se ha incluido alguna.
                            String error = UserQueryExecute_PDCBookingValidateBefore(dtx, booking);
                            // A non-empty message from the "before" user query ends the posting
                            // before the inner transaction is opened, so nothing has been written
                            // at this point.
                            if (!BxCoreUtility.IsEmpty(error)) {
                                dtx.Rollback();
                                return L.PDCUserValidationSQL + " " + error;
                            }
						
                            // *********************************************************************
                            // Desarrollo del evento.
                            // *********************************************************************
                            using (BxISBODITransaction stx = StartSBODITransaction(DAL, session, false))  {
                                try {
                                    // Issued first inside stx, ahead of the state re-read and all
                                    // the writes that follow.
                                    DAL.DoDummyUpdateToAvoidConcurrencyProblemsForDI(stx);
								
                                    // Determina el Estado de Procesamiento de Inventario más apropiado del parte
                                    // de producción.
                                    SetBookingInventoryProcessStateToPDCBookingDataRow(booking, stx);
								
                                    // Si ya está procesado, no hacemos nada.
                                    if (booking.InventoryProcessState == VVPDCProcessStateEnum.Processed) {
                                        // Nothing has been written yet, so both transactions are
                                        // simply rolled back. result is still null, which means an
                                        // already processed booking is reported to the caller as a
                                        // success, not as an error.
                                        stx.Rollback();
                                        dtx.Rollback();
                                        return result;
                                    }
								
                                    //
                                    // Obtenemos los datos necesarios.
                                    // 
                                    ProductionOrderOperationObjectList operations = DAL.ProdOrderOperationsQuery(dtx, ClauseEQ(BxPPSDataSet.Me.ProductionOrderOperation.CodeColumn, booking.ProductionOrderOperationID), null);
                                    // Holds every allocation of this operation. It is scanned
                                    // later to derive the operation's state, which is why the
                                    // modified copy of the booking's own allocation is put back
                                    // into it before that scan.
                                    ResourceAllocationDataTable allocations = DAL.ResourceAllocationQuery(dtx, ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.ProductionOrderOperationIDColumn, booking.ProductionOrderOperationID), null);
                                
                                    // An empty AllocationCode means the booking names no
                                    // allocation, and the allocation copy and allocation update
                                    // steps further down are skipped.
                                    Boolean allocationExists = !BxCoreUtility.IsEmpty(booking.AllocationCode);
                                    ResourceAllocationDataTable allocations2update = BxPPSDataSet.Me.NewResourceAllocationDataTable();
                                
                                    // When the first lookup by code returns exactly one row, that
                                    // row is kept as it is and allocationExists stays true.
                                    if (allocationExists) {
							
                                        // Comprobación adicional: el CODE debe ser único y conocido, al menos en el 
                                        // piloto de transacción. En caso de que no sea así, hacemos la consulta con un
                                        // filtro por la OperationCode.
                                        allocations2update = DAL.WorkCenterAllocationsQuery(dtx, ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.CodeColumn, booking.AllocationCode), null);
                                        // When the lookup by code does not give exactly one row,
                                        // it is replaced by a lookup by operation ID. That lookup
                                        // keeps the allocation only when exactly one row
                                        // matches, and the booking's allocation code is then
                                        // overwritten with that row's code. Zero rows, several
                                        // rows or a query exception all leave the booking without
                                        // an allocation update, and none of these fail the
                                        // posting.
                                        if (allocations2update.Count != 1) try {
                                            // Búsqueda adicional por si acaso.
                                            allocations2update = DAL.WorkCenterAllocationsQuery(dtx, ClauseEQ(BxPPSDataSet.Me.ResourceAllocation.ProductionOrderOperationIDColumn, booking.ProductionOrderOperationID), null);
                                            if (allocations2update.Count == 1) booking.AllocationCode = allocations2update[0].Code;
                                            else allocations2update = null;
                                        } catch (Exception) {
                                            // A failing fallback query is swallowed here, so the
                                            // posting continues without any allocation update
                                            // instead of aborting.
                                            allocations2update = null;
                                        }
                                        if (allocations2update == null)
                                            allocationExists = false;				
                                    }
								
                                    // allocation is the first row of allocations2update, the same
                                    // table later written through stx, so the property changes
                                    // made to this row are the ones that reach the database.
                                    ResourceAllocationRow allocation = null;
                                    if (allocationExists)
                                        allocation = allocations2update[0]; // Si se ha declarado algún Work Center, lo actualizaremos en ResourceAllocation
								
                                    // These are the production order lines for this operation;
                                    // their completed and rejected quantities are increased
                                    // further down and written back through stx.
                                    ProductionOrders_LinesObjectList lines = ProdOrderProductLinesQueryForOperationCode(session, booking.ProductionOrderOperationID);
                                    // Every operation of the same production order, by doc entry,
                                    // used only to collect the operation codes for the purchase
                                    // order line filter.
                                    ProductionOrderOperationObjectList allOps = DAL.ProdOrderOperationsQuery(dtx, ClauseEQ(BxPPSDataSet.Me.ProductionOrderOperation.ProductionOrderDocEntryColumn, booking.ProductionOrderDocEntry), null);
                                
                                    List<String> prodOrderOps = new List<String>();
                                    // The Contains check keeps each operation code once in the
                                    // list that feeds the IN clause.
                                    foreach (ProductionOrderOperationObjectRow op in allOps) if (!prodOrderOps.Contains(op.Code)) prodOrderOps.Add(op.Code);
								
                                    // The filter starts as "(ProductType = Native OR ProductType =
                                    // Residue)" and, when operations exist, gets " AND
                                    // ProductionOrderOperationID IN (...)" appended over the
                                    // collected codes.
                                    String whereProdOpNotMyOp = "(" + ClauseEQ(BxPPSDataSet.Me.PurchaseOrderLineProducts.ProductTypeColumn, VVProductType.ToInt(VVProductTypeEnum.Native)) + 
                                        " OR " + ClauseEQ(BxPPSDataSet.Me.PurchaseOrderLineProducts.ProductTypeColumn, VVProductType.ToInt(VVProductTypeEnum.Residue)) + ")";
                                    PurchaseOrderLineProductsDataTable poProductLines = null;
                                    // With no operation codes the query is skipped and an empty
                                    // table is used, so an IN clause over an empty list is never
                                    // built.
                                    if (prodOrderOps.Count > 0) {
                                        whereProdOpNotMyOp += " AND " + BxCoreUtility.ClauseIN<String>(BxPPSDataSet.Me.PurchaseOrderLineProducts.ProductionOrderOperationIDColumn, prodOrderOps);
                                        poProductLines = DAL.PurchaseOrderLineProductsQuery(dtx, whereProdOpNotMyOp, null);
                                    }
                                    else
                                        poProductLines = BxPPSDataSet.Me.NewPurchaseOrderLineProductsDataTable();
                                
                                    // Líneas de producto terminado.
                                    PDCProductQuantitiesDataTable prodLines = DAL.PDCProductQuantitiesQueryForProdOrderDocEntry(dtx, booking.ProductionOrderDocEntry);
                                    // Maps a product line ID to its production order line. It
                                    // keeps only Native or Residue lines whose issue type is M,
                                    // and it is handed to the header and by-products builder.
                                    BxDictionary<String, ProductionOrders_LinesObjectRow> filtProdLines = new BxDictionary<string, ProductionOrders_LinesObjectRow>();
                                    // Product quantity rows of the whole production order, not
                                    // just this booking, are scanned here.
                                    foreach (PDCProductQuantitiesRow row in prodLines.Rows) {
                                        // The ContainsKey check keeps the Add below from failing
                                        // on a repeated ID. Lines whose issue type is not M are
                                        // never stored, so a repeated ID of such a line is queried
                                        // again each time.
                                        if ((row.ProductType == VVProductTypeEnum.Native || row.ProductType == VVProductTypeEnum.Residue) && !filtProdLines.ContainsKey(row.ProductionOrderProductLineID)) {
                                            ProductionOrders_LinesObjectRow prodRow = DAL.ProdOrderLineQuery(dtx, ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn, row.ProductionOrderProductLineID), null);
                                            if (prodRow.ProductionOrderIssueTypeSBO == VVIssueMethodEnum.M) {
                                                filtProdLines.Add(row.ProductionOrderProductLineID, prodRow);
                                            }
                                        }
                                    }
								
                                    // Product lines reached through purchase order lines of any
                                    // operation of the same order are merged into the same map. A
                                    // line found in both sources is added only once.
                                    foreach (PurchaseOrderLineProductsRow row in poProductLines.Rows) {
                                        if ((row.ProductType == VVProductTypeEnum.Native || row.ProductType == VVProductTypeEnum.Residue) && !filtProdLines.ContainsKey(row.ProductionOrderProductLineID)) {
                                            ProductionOrders_LinesObjectRow prodRow = DAL.ProdOrderLineQuery(dtx, ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn, row.ProductionOrderProductLineID), null);
                                            if (prodRow.ProductionOrderIssueTypeSBO == VVIssueMethodEnum.M) {
                                                filtProdLines.Add(row.ProductionOrderProductLineID, prodRow);
                                            }
                                        }
                                    }
								
								
                               
                                    // *********************************************************************
                                    // Líneas de material y líneas de producto terminado: propiedades
                                    // extendidas de producción del producto, y obtención de los
                                    // datos del artículo de inventario.
                                    // *********************************************************************
                                    List<String> prodOrderDocs = new List<String>();
                                
                                    // *********************************************************************
                                    // Líneas de material de la transacción...
                                    //
                                    PDCMaterialQuantitiesDataTable pdcMats = DAL.PDCMaterialQuantitiesQueryWithTransient(dtx, ClauseEQ(BxPPSDataSet.Me.PDCMaterialQuantities.BookingCodeColumn, booking.Code), null);
                                    // prodOrderDocs starts empty and is handed to
                                    // ItemsQueryByItemCodes_InTX after both property calls, so the
                                    // items loaded are exactly the codes those two calls put in
                                    // the list.
                                    SetProdOrderPropertiesForPDCMaterialLines(booking, DAL, dtx, prodOrderDocs, pdcMats);
									
                                    // Líneas de producto terminado de la transacción...
                                    //
                                    PDCProductQuantitiesDataTable pdcProds = DAL.PDCProductQuantitiesQueryWithTransient(dtx, ClauseEQ(BxPPSDataSet.Me.PDCProductQuantities.BookingCodeColumn, booking.Code), null);
                                    SetProdOrderPropertiesForPDCProductLines(booking, DAL, dtx, prodOrderDocs, pdcProds);
								
                                    // Datos de los productos...
                                    //
                                    ItemsDataTable items = ItemsQueryByItemCodes_InTX(dtx, prodOrderDocs);
								
                                    // Serial/batch rows already stored for this booking. Rows
                                    // generated below are imported into this table, so the request
                                    // builders see stored and generated rows together.
                                    PDCSerialBatchDataTable serialBatchesOfPDC = DAL.PDCSerialBatchesQuery(dtx, ClauseEQ(BxPPSDataSet.Me.PDCSerialBatch.BookingCodeColumn, booking.Code), null);
                                    // Collects only the rows generated in this run; this is the
                                    // table written through stx.
                                    PDCSerialBatchDataTable serialBatches2Update = BxPPSDataSet.Me.NewPDCSerialBatchDataTable();

                                    // Same split for bin locations: binLocOfPDC holds the stored
                                    // rows, and binLoc2Update holds only the rows generated in
                                    // this run.
                                    PDCBinLocationDataTable binLocOfPDC = DAL.PDCBinLocationsQuery(dtx, ClauseEQ(BxPPSDataSet.Me.PDCBinLocation.BookingCodeColumn, booking.Code), null);
                                    PDCBinLocationDataTable binLoc2Update = BxPPSDataSet.Me.NewPDCBinLocationDataTable();
                                
                                    foreach (PDCMaterialQuantitiesRow materialRow in pdcMats) {
                                    
                                    
                                        // itemRow supplies the serial, batch and bin management
                                        // flags that decide which generation path, if any, applies
                                        // to this material line.
                                        ItemsRow itemRow = items.FindByItemCode(materialRow.MaterialCode);

                                        // Si el artículo gestiona solo n.serie o n.lote entonces generamos 
                                        // como si fuera del parte, y si no existen líneas de serie lote en el parte, generamos 
                                        // con la cantidad total por defecto
                                        if (itemRow.ManageBatchNumbersSBO || itemRow.ManageSerialNumbersSBO) {
                                            // Existe alguna línea de serie lote con ese baseline para material
                                            Boolean serialExists = false;
                                            // A stored row covers this material line when it
                                            // carries the same line ID. It also covers the line
                                            // when it has no line ID, is flagged for material, and
                                            // has the same item code.
                                            foreach (PDCSerialBatchRow serialRow in serialBatchesOfPDC) {
                                                if (serialRow.ProductionOrderProductMaterialLineID == materialRow.ProductionOrderMaterialLineID || 
                                                    (BxCoreUtility.IsEmpty(serialRow.ProductionOrderProductMaterialLineID) && serialRow.IsForMaterial 
                                                        && serialRow.ItemCode == materialRow.MaterialCode)) {
                                                    // One matching row is enough to skip generation, so
                                                    // the scan stops at the first hit.
                                                    serialExists = true;
                                                    break;
                                                }
                                            }
                                            if (!serialExists) {
                                                // Generation happens only for serial- or
                                                // batch-managed items with no stored row; the
                                                // generated rows are added to serialBatches2Update
                                                // using the BLL module's sequence service.
                                                GenerateSerialBatchQuantitiesForMaterialFromUserQuery_PDC(stx, booking, materialRow, itemRow, serialBatches2Update, 
                                                    BxPPS_BLLModulesManager.Get(session).GetSequenceService());
                                            }	
                                        }else if (materialRow.BinLocation == 0 && booking.BinLocation == 0) {
                                            // Bin rows are generated only for items without serial
                                            // or batch management, and only when the material
                                            // line's BinLocation and the booking's BinLocation are
                                            // both 0.
                                            Boolean binLocExists = false;
                                            foreach (PDCBinLocationRow binLocRow in binLocOfPDC) {
                                                // Unlike the serial/batch check, a bin row matches
                                                // by line ID alone, with no fallback on item code.
                                                if (binLocRow.ProductionOrderProductMaterialLineID == materialRow.ProductionOrderMaterialLineID) {
                                                    binLocExists = true;
                                                    break;
                                                }
                                            }
                                            if (!binLocExists) {
                                                GenerateBinLocationQuantitiesForMaterialFromUserQuery_PDC(stx, booking, materialRow, itemRow, binLoc2Update, 
                                                    BxPPS_BLLModulesManager.Get(session).GetSequenceService());
                                            }
                                        }
                                    }
								
                                    // Mirrors the material loop for product lines, except that
                                    // completed and rejected quantities are generated separately.
                                    foreach (PDCProductQuantitiesRow productRow in pdcProds) {
                                    
                                        ItemsRow itemRow = items.FindByItemCode(productRow.ProductCode);
                                    
                                        // Si el artículo gestiona solo n.serie o n.lote entonces generamos 
                                        // como si fuera del parte, y si no existen líneas de serie lote en el parte, generamos 
                                        // con la cantidad total por defecto
                                        if (itemRow.ManageBatchNumbersSBO || itemRow.ManageSerialNumbersSBO) {
                                            // Existe alguna línea de serie lote con ese baseline para producto
                                            Boolean serialExists = false;
                                            foreach (PDCSerialBatchRow serialRow in serialBatchesOfPDC) {
                                                // The fallback match here requires IsForMaterial to
                                                // be false, so an item-code-only row meant for a
                                                // material never covers a product line.
                                                if (serialRow.ProductionOrderProductMaterialLineID == productRow.ProductionOrderProductLineID ||
                                                    (BxCoreUtility.IsEmpty(serialRow.ProductionOrderProductMaterialLineID) && 
                                                        !serialRow.IsForMaterial && serialRow.ItemCode == productRow.ProductCode)) {
                                                    serialExists = true;
                                                    break;
                                                }
                                            }
                                            if (!serialExists) {
                                                // The boolean argument is false for completed and
                                                // true for rejected quantity. A line with
                                                // CompletedQuantity 5 and RejectedQuantity 0 makes
                                                // only the false call; a line with 5 and 2 makes
                                                // both.
                                                if (productRow.CompletedQuantity > 0.0M) GenerateSerialBatchQuantitiesForProductFromUserQuery_PDC(stx, booking, productRow, itemRow, false, serialBatches2Update, 
                                                    BxPPS_BLLModulesManager.Get(session).GetSequenceService());
                                                // A line whose completed and rejected quantities are
                                                // both 0 generates nothing, even for a managed item
                                                // with no stored rows.
                                                if (productRow.RejectedQuantity > 0.0M) GenerateSerialBatchQuantitiesForProductFromUserQuery_PDC(stx, booking, productRow, itemRow, true, serialBatches2Update, 
                                                    BxPPS_BLLModulesManager.Get(session).GetSequenceService());
                                            }	
                                        }else if (productRow.BinLocation == 0 && booking.BinLocation == 0) {
                                            Boolean binLocExists = false;
                                            foreach (PDCBinLocationRow binLocRow in binLocOfPDC) {
                                                if (binLocRow.ProductionOrderProductMaterialLineID == productRow.ProductionOrderProductLineID) {
                                                    binLocExists = true;
                                                    break;
                                                }
                                            }
                                            if (!binLocExists) {
                                                // Same completed and rejected split as the
                                                // serial/batch branch, here adding generated bin
                                                // rows to binLoc2Update.
                                                if (productRow.CompletedQuantity > 0.0M) GenerateBinLocationQuantitiesForProductFromUserQuery_PDC(stx, booking, productRow, itemRow, false, binLoc2Update, 
                                                    BxPPS_BLLModulesManager.Get(session).GetSequenceService());
                                                if (productRow.RejectedQuantity > 0.0M) GenerateBinLocationQuantitiesForProductFromUserQuery_PDC(stx, booking, productRow, itemRow, true, binLoc2Update, 
                                                    BxPPS_BLLModulesManager.Get(session).GetSequenceService());
                                            }
                                        }
                                    }
								
								

                                    // Ponemos los datos en la tabla del parte de producción para la siguiente rutina...
                                    stx.UpdateUserTable<PDCSerialBatchDataTable>(serialBatches2Update);
                                    // The generated rows are written through stx first and then
                                    // imported into the in-memory tables, so the request builders
                                    // below work from one combined set.
                                    foreach (PDCSerialBatchRow batch in serialBatches2Update)
                                        serialBatchesOfPDC.ImportRow(batch);
                                
                                    // Ponemos los datos en la tabla del parte de producción para la siguiente rutina...
                                    stx.UpdateUserTable<PDCBinLocationDataTable>(binLoc2Update);
                                    // Imported for the same reason as the serial/batch rows above,
                                    // so bin requests see both stored and generated bins.
                                    foreach (PDCBinLocationRow binLoc in binLoc2Update)
                                        binLocOfPDC.ImportRow(binLoc);
								
								
									
                                    // *********************************************************************
                                    // Ejecutamos cada una de las líneas del parte de producción...
                                    // *********************************************************************
								
                                    int golocalcode = 1;
								
                                    // These seven tables start empty. The two builders fill them,
                                    // and they are handed together to the executing step, which
                                    // performs the actual postings.
                                    IssueForProductionLineRequestDataTable issueAll = BxPPSDataSet.Me.NewIssueForProductionLineRequestDataTable();
                                    GoodsIssueLineRequestDataTable issuePRG = BxPPSDataSet.Me.NewGoodsIssueLineRequestDataTable();
                                    ReceiptFromProductionLineRequestDataTable receiptFPLFinished = BxPPSDataSet.Me.NewReceiptFromProductionLineRequestDataTable();
                                    ReceiptFromProductionLineRequestDataTable receiptFPLResidue = BxPPSDataSet.Me.NewReceiptFromProductionLineRequestDataTable();
                                    GoodsIssueLineRequestDataTable issuePRGResidue = BxPPSDataSet.Me.NewGoodsIssueLineRequestDataTable();
                                    IssueReceiptLineSerialBatchRequestDataTable serialBatchesEx = BxPPSDataSet.Me.NewIssueReceiptLineSerialBatchRequestDataTable();
                                    IssueReceiptLineBinLocationRequestDataTable binLocEx = BxPPSDataSet.Me.NewIssueReceiptLineBinLocationRequestDataTable();
								
                                    // golocalcode starts at 1 and is threaded through both
                                    // builders: each one receives the current value and returns
                                    // the next, so the header builder continues the numbering
                                    // where the material builder stopped.
                                    golocalcode = InventoryTransactions_Materials(booking, DAL, dtx, pdcMats, serialBatchesOfPDC, binLocOfPDC, golocalcode, 
                                        issueAll, receiptFPLResidue, serialBatchesEx, binLocEx);
								
                                    //
                                    // Transacciones de salida de almacén, en el Production Order para Productos en Outsourcing, y/o 
                                    // entrada al almacén de residuos del Production Order para producto
                                    golocalcode = InventoryTransactions_HeaderByProducts(booking, session, DAL, dtx, filtProdLines, pdcProds, serialBatchesOfPDC, binLocOfPDC, 
                                        golocalcode, issuePRG, receiptFPLFinished, receiptFPLResidue, issuePRGResidue, serialBatchesEx, binLocEx);
								
                                    // Now after that, we update to the correct warehouses the Bin Loc Sys Number (if there are...)
                                    List<int> absEntriesOfBin = new List<int>();
                                    // Collects each distinct bin AbsEntry above 0 over all five
                                    // request tables, so a single query loads every bin that is
                                    // needed.
                                    foreach (IssueForProductionLineRequestRow row in issueAll) 
                                        if (row.BinLocationTrans > 0 && !absEntriesOfBin.Contains(row.BinLocationTrans)) absEntriesOfBin.Add(row.BinLocationTrans);
                                    foreach (ReceiptFromProductionLineRequestRow row in receiptFPLFinished) 
                                        if (row.BinLocationTrans > 0 && !absEntriesOfBin.Contains(row.BinLocationTrans)) absEntriesOfBin.Add(row.BinLocationTrans);
                                    foreach (ReceiptFromProductionLineRequestRow row in receiptFPLResidue) 
                                        if (row.BinLocationTrans > 0 && !absEntriesOfBin.Contains(row.BinLocationTrans)) absEntriesOfBin.Add(row.BinLocationTrans);
                                    foreach (IssueReceiptLineSerialBatchRequestRow row in serialBatchesEx) 
                                        if (row.BinLocationTrans > 0 && !absEntriesOfBin.Contains(row.BinLocationTrans)) absEntriesOfBin.Add(row.BinLocationTrans);
                                    foreach (IssueReceiptLineBinLocationRequestRow row in binLocEx) 
                                        if (row.BinLocationTrans > 0 && !absEntriesOfBin.Contains(row.BinLocationTrans)) absEntriesOfBin.Add(row.BinLocationTrans);
								
                                    // Bins loaded here provide the warehouse for each request row
                                    // that carries a bin.
                                    BinLocationsDataTable absBinLocs = this.DAL.BinLocationsQueryByIDs(dtx, absEntriesOfBin);

                                    // A request row with a bin above 0 gets WarehouseCodeTrans set
                                    // to that bin's warehouse; rows with 0 keep the warehouse the
                                    // builders gave them. The same rule is applied to all five
                                    // tables.
                                    foreach (IssueForProductionLineRequestRow row in issueAll) {
                                        if (row.BinLocationTrans > 0) row.WarehouseCodeTrans = absBinLocs.FindByAbsEntry(row.BinLocationTrans).WarehouseCodeSBO;
                                    }
                                    foreach (ReceiptFromProductionLineRequestRow row in receiptFPLFinished) {
                                        if (row.BinLocationTrans > 0) row.WarehouseCodeTrans = absBinLocs.FindByAbsEntry(row.BinLocationTrans).WarehouseCodeSBO;
                                    }
                                    foreach (ReceiptFromProductionLineRequestRow row in receiptFPLResidue) {
                                        if (row.BinLocationTrans > 0) row.WarehouseCodeTrans = absBinLocs.FindByAbsEntry(row.BinLocationTrans).WarehouseCodeSBO;
                                    }
                                    foreach (IssueReceiptLineSerialBatchRequestRow row in serialBatchesEx) {
                                        if (row.BinLocationTrans > 0) row.WarehouseCodeTrans = absBinLocs.FindByAbsEntry(row.BinLocationTrans).WarehouseCodeSBO;
                                    }
                                    foreach (IssueReceiptLineBinLocationRequestRow row in binLocEx) {
                                        if (row.BinLocationTrans > 0) row.WarehouseCodeTrans = absBinLocs.FindByAbsEntry(row.BinLocationTrans).WarehouseCodeSBO;
                                    }

                                    // we check if warehouse has pmx and then we restart pmx quantities in consuming items
                                    PMXProductionComponentsLineDataTable pmxProductionComponentsToConsume = BxPPSDataSet.Me.NewPMXProductionComponentsLineDataTable();
                                    // Both PMX tables start empty and are filled only for a
                                    // PMX-managed warehouse, so the executing step always receives
                                    // non-null tables.
                                    PMXProductionOrderExtensionDataTable pmxProdOrderExtensions = BxPPSDataSet.Me.NewPMXProductionOrderExtensionDataTable();
                                    if (booking.IsPmxManagedWarehouse) {
                                        // Component lines to consume are read for the production
                                        // order's doc entry and line.
                                        pmxProductionComponentsToConsume = PMX_GetProductionComponentsToConsume(dtx, booking.ProductionOrderDocEntry, booking.ProductionOrderDocLine);
                                        pmxProdOrderExtensions = PMX_GetProductionOrderPmxDatas(DBConnectionParams, booking.ProductionOrderDocEntry);
                                    }

                                    // Errors are returned through result by ref rather than
                                    // thrown. The postings go through stx, so they commit or roll
                                    // back together with the booking and allocation updates.
                                    InventoryTransactions_ExecutingInventoryTransactions(booking, DAL, dtx, ref result, stx, 
                                        issueAll, issuePRG, receiptFPLFinished, receiptFPLResidue, issuePRGResidue, serialBatchesEx, binLocEx, pmxProductionComponentsToConsume, pmxProdOrderExtensions);

                                    // *********************************************************************
                                    // Validaciones para la transacción
                                    // *********************************************************************
                                    if (!BxCoreUtility.IsEmpty(result)) {
                                        // Si hubo algún error, hacemos el rollback en el stx
                                        // para no afectar al espacio de SAP en caso de error.
                                        stx.Rollback();
                                        // The outer transaction is rolled back as well, and the
                                        // error text is returned unchanged.
                                        dtx.Rollback();
                                        return result;
                                    }
								
                                    // Actualiza la información de allocations.
                                    // Actualización de cantidades.
                                    if (allocationExists) {
                                        // The allocation row is updated from the booking before it
                                        // is copied into allocations, so the state scan below sees
                                        // the new values.
                                        SetAllocationRowPropertiesByPostingCode(booking, allocation);
                                    }
								
                                    // Copiado a la tabla con los predecesores.
                                    if (allocationExists) {
                                        // The modified allocation replaces the row with the same
                                        // Code in allocations. The loop must break right after the
                                        // remove and add, because the rows collection has changed.
                                        foreach (ResourceAllocationRow row in allocations.Rows) {
                                            if (row.Code == allocation.Code) {
                                                allocations.RemoveResourceAllocationRow(row);
                                                ResourceAllocationRow newRow = allocations.NewResourceAllocationRow();
                                                // The clone goes into a fresh row, so allocations
                                                // and allocations2update each hold their own row for
                                                // this allocation.
                                                BxCoreUtility.CloneRowTyped<ResourceAllocationRow>(allocation, newRow);
                                                allocations.AddResourceAllocationRow(newRow);
                                                break;
                                            }
                                        }
                                    }
								
                                    // Actualiza, en su caso, la tabla de Resource Allocations
                                    if (allocationExists) stx.UpdateUserTable<ResourceAllocationDataTable>(allocations2update);
								
                                    // Actualiza el estado de la línea del operation
                                    ProductionOrderOperationObjectRow operation0 = operations[0];
                                    // processed becomes true when any allocation is Paused,
                                    // Interrupted, InProgress, Preplanned or Completed.
                                    // notprocessed stays true only when no allocation is in
                                    // NotStarted, Paused, Interrupted, InProgress or Preplanned.
                                    Boolean processed = false, notprocessed = true;
                                    foreach (ResourceAllocationRow row in allocations.Rows) {
                                        // Example: Completed plus NotStarted gives processed true
                                        // and notprocessed false, so InProcess. All Completed
                                        // gives both true, so Finished. No allocations at all
                                        // leaves NotStarted.
                                        switch (row.OperationState) {
                                            case VVOperationResourceStateEnum.NotStarted: notprocessed = false; break;
                                            case VVOperationResourceStateEnum.Paused:
                                            case VVOperationResourceStateEnum.Interrupted:
                                            case VVOperationResourceStateEnum.InProgress:
                                            case VVOperationResourceStateEnum.Preplanned:
                                                processed = true;
                                                notprocessed = false;
                                                break;
                                            // Completed sets only processed, so an operation whose
                                            // allocations are all Completed keeps notprocessed
                                            // true.
                                            case VVOperationResourceStateEnum.Completed: processed = true; break;
                                        }
                                    }
                                    // The three assignments run in order and the last condition
                                    // that holds wins; Finished needs both flags to be true.
                                    operation0.State = VVOperationLineStateEnum.NotStarted;
                                    if (processed) operation0.State = VVOperationLineStateEnum.InProcess;
                                    if (processed & notprocessed) operation0.State = VVOperationLineStateEnum.Finished;

                                    // Actualiza la cantidad de producción y rechazo de las líneas de OPRD
                                    foreach (PDCProductQuantitiesRow prodRow in pdcProds.Rows) {
                                        ProductionOrders_LinesObjectRow origRow = null;
                                        // Linear search for the order line whose BxID equals the
                                        // booked product line ID.
                                        foreach (ProductionOrders_LinesObjectRow orWith in lines) if (orWith.BxID == prodRow.ProductionOrderProductLineID) { origRow = orWith; break; }

                                        // A product quantity row with no matching order line is
                                        // ignored.
                                        if (origRow != null) {
                                            if (prodRow.CompletedQuantity > Decimal.Zero) {
                                                // Quantities add onto the existing totals. On an
                                                // outsourced operation the same amount is also added
                                                // to the outsourced counters, so 10 completed
                                                // already plus 4 booked gives 14 in both places.
                                                origRow.CompletedQuantity += prodRow.CompletedQuantity;
                                                if (operation0.IsOutsourced) origRow.CompletedOutsourcedQuantity += prodRow.CompletedQuantity;
                                            }
                                            // Rejected quantity follows the same rule, including
                                            // the outsourced counter when the operation is
                                            // outsourced.
                                            if (prodRow.RejectedQuantity > Decimal.Zero) {
                                                origRow.RejectedQuantity += prodRow.RejectedQuantity;
                                                if (operation0.IsOutsourced) origRow.RejectedOutsourcedQuantity += prodRow.RejectedQuantity;
                                            }
                                        }
                                    }
								
                                    // Actualiza el estado de los operations, de forma explícita y no por la vía del stored procedure, para garantizar 
                                    // que los FILLERS de actividades no se mantuviesen en No Iniciado si había sido Ignorado el producir el final del OF.
                                    SetOperationRowPropertiesByPostingCode(booking, operation0);
                                
                                    // The operation rows are copied into a plain table for
                                    // writing. Every row is given an added or modified state so
                                    // that UpdateUserTable writes it.
                                    ProductionOrderOperationDataTable allOpsToUpdate = BxPPSDataSet.Me.NewProductionOrderOperationDataTable();
                                    operations.SaveToDataTableWithAllProperties(allOpsToUpdate);
                                    foreach (ProductionOrderOperationRow row in allOpsToUpdate) BxCoreUtility.SetRowStateAddedOrModified(row, true);
                                    stx.UpdateUserTable<ProductionOrderOperationDataTable>(allOpsToUpdate);
                                    // The temporary table is cleared and disposed once it has been
                                    // written.
                                    BxPPSDataSet.ClearDisposeNullDataTable(allOpsToUpdate);
                                
                                    // Se actualizan las líneas con el estado...
                                    DAL.ProdOrderLineUpdateCompletedAndRejectedQuantities(stx, lines);
								
                                    // Tercer bloque de consultas de usuario: validaciones y lo que consideré oportuno (antes del commit del stx)
                                    String error2 = UserQueryExecute_PDCBookingValidateAfter(stx, booking);
                                    // The "after" user query runs inside stx after all writes but
                                    // before the commit, so a message from it undoes the postings
                                    // and every update made above.
                                    if (!BxCoreUtility.IsEmpty(error2)) {
                                        // Si hubo algún error, hacemos el rollback en el stx
                                        // para no afectar al espacio de SAP en caso de error.
                                        stx.Rollback();
                                        dtx.Rollback();
                                        return L.PDCUserValidationSQL + " " + error2;
                                    }
                                
								
                                    // *********************************************************************
                                    // Actualización del estado final del parte de producción...
                                    // *********************************************************************
                                    DateTime now = session.GetDateTimeNow();
                                    // The date keeps only the day and the time only hours and
                                    // minutes; 14:37:52 is stored as 14:37.
                                    booking.InventoryProcessDate = new DateTime(now.Year, now.Month, now.Day);
                                    booking.InventoryProcessTime = new BxTime(now.Hour, now.Minute);
                                    // Marking the booking Processed and clearing its error is
                                    // saved in the same stx commit as the postings, so a processed
                                    // state is never stored without them.
                                    booking.InventoryProcessState = VVPDCProcessStateEnum.Processed;
                                    booking.InventoryProcessError = "";
									
                                    // Guarda los cambios.
                                    stx.UpdateUserTable<PDCBookingDataTable>(booking.Table as PDCBookingDataTable);
								 
                                    // Si todo fue correctamente, hacemos el commit en el stx, y
                                    // se efectuarán simultáneamente los cambios tanto en el parte de
                                    // producción como en el resto del espacio de SAP.
                                    stx.Commit();
                                } catch (Exception exc) {
                                    // stx may already be closed, for example after a failing
                                    // Commit, so it is rolled back only if it is still open.
                                    if (stx.InTransaction) 
                                        stx.Rollback();
                                    // The outer catch wraps this again, so a failure here reaches
                                    // the caller as "Any Error DI transaction Error ..." after dtx
                                    // has also been rolled back.
                                    throw new Exception("DI transaction Error " + exc.Message, exc);
                                }
                            }
                        }
					
                        //
                        // Fin del proceso. Confirmación de los datos...
                        // 
                        dtx.Commit();
                        // On this path result is null: either the posting succeeded, or the
                        // booking was already marked Processed before stx was opened.
                        return result;
                    } catch (Exception exc) {
                        // Si hubo una excepción, hacemos el rollback en el
                        // tx, y se descartan todos los cambios.
                        dtx.Rollback();
                        // The original exception is kept as the inner exception after dtx is
                        // rolled back.
                        throw new Exception("Any Error " + exc.Message, exc);
                    }
                }
            }
        }

        
	
        /// <summary>
        /// Replaces the booking's InventoryProcessState with the value stored in the database, read
        /// through stx, so the caller's "already processed" check uses the stored state rather than
        /// the in-memory row.
        /// </summary>
        private static void SetBookingInventoryProcessStateToPDCBookingDataRow(PDCBookingRow booking, BxISBODITransaction stx) {
            // We do a SQL query for INVENTORYPROCESSSTATE and get the value
            String query = "SELECT " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PDCBooking.InventoryProcessStateColumn) +
                " FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.PDCBooking) + " WHERE " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.CodeColumn, booking.Code);

            // The recordset is disposed when the block exits, whether or not a row was read.
            using (TxISQLRecordset recset = stx.GetRecordset(query)) {
                // When no row matches the booking code, the in-memory state is left unchanged.
                if (!recset.EoF) {
                    booking.InventoryProcessState = VVPDCProcessState.ToEnum(recset.GetFieldInt(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PDCBooking.InventoryProcessStateColumn)));
                }
            }
        }
    }
}
