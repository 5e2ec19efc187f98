/*
 * Validates a parsed CSV production order and writes its operation data onto an existing
 * production order. CsvValidateCsvProdOrder checks the header and each CSV line against
 * warehouses, items, enum ranges, time units and operation resource requirements. It adds one
 * entry per failed check to an error list and returns false if any check failed.
 * CsvUpdateProdOrderLinesForManufacturing turns each operation line into an operation record with
 * its resource requirements and outsourcing suppliers, links the other lines to the operation that
 * follows them, and recomputes the order's milestone group. All of this is collected in memory and
 * written through the transaction only after every line has been processed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BxLibCore;
using BxDALInterfaces;
using BxPPSDALModules;
using BxPPSDataSets;
using System.Data;
using BxPPSDataSets.DataObjects;
using static BxPPSDataSets.DataObjects.BxPPSDataObjectSet;
using static BxPPSDataSets.BxPPSDataSet;
namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {
        /// <summary>
        /// Marker attribute with no members; only its presence on a target carries meaning.
        /// </summary>
        public class InterfaceForPDCImporter : Attribute { }
	



        /// <summary>
        /// Loads the stored lines of prodOrder by its AbsoluteEntrySBO and matches each operation
        /// line to its CSV line through BxID, the key of csvProdOrderItemDict. Operations,
        /// requirements and suppliers are gathered into lists during the loop and saved only at the
        /// end. As a result, the exception for a missing CSV line is thrown before this method
        /// writes anything. The save order is: order lines and order user fields, then operations,
        /// then resource requirements, then suppliers.
        /// </summary>
        protected virtual void CsvUpdateProdOrderLinesForManufacturing(BxPPSDALModule dal, BxISBODITransaction tx, String prodNo, Dictionary<String, CSVProdOrderItemLine> csvProdOrderItemDict, BxPPSDataObjectSet.ProductionOrdersObjectRow prodOrder)
        {
            ProductionOrders_LinesObjectList prodOrderLines = this.ProdOrderLinesQueryByDocEntryInner(dal, tx, prodOrder.AbsoluteEntrySBO);
            // prodOrders stays empty until after the line loop, when a copy of prodOrder is added
            // to it.
            ProductionOrdersObjectList prodOrders = new ProductionOrdersObjectList();
            ProductionOrdersDataTable prodOrdersTable = BxPPSDataSet.Me.NewProductionOrdersDataTable();
            prodOrders.SaveToDataTableWithAllProperties(prodOrdersTable);
            ProductionOrders_LinesDataTable prodOrderLinesTable = BxPPSDataSet.Me.NewProductionOrders_LinesDataTable();
            prodOrderLines.SaveToDataTableWithAllProperties(prodOrderLinesTable);
            List<ProductionOrderOperationSuppliersObjectList> prodOrderOperationSuppliersList = new List<ProductionOrderOperationSuppliersObjectList>();
            // One converter serves every operation line; it turns CSV times in the operation's
            // unit into the base-time values kept in the *InSeconds properties.
            BxUnitConversionModule unitConverter = new BxUnitConversionModule(this, tx.DBConnectionParams);
            // Each element holds the operations created for one operation line; element order
            // follows line order.
            List<ProductionOrderOperationObjectList> prodOrderOperations = new List<ProductionOrderOperationObjectList>();
            List<ProductionOrderOperationResourceRequirementsObjectList> prodOrderOperationResourceRequirements = new List<ProductionOrderOperationResourceRequirementsObjectList>();

            foreach (ProductionOrders_LinesObjectRow prodOrderLine in prodOrderLines)
            {
                // Only lines that are both of item type betrieb and of row type operation get
                // operation records; all other lines are touched later only by
                // SetOperationReferencesInProductionOrderLines.
                if ((prodOrderLine.ItemTypeSBO == BxPPSDataSet.VVBOMItemTypeEnum.betrieb))
                {
                    if ((prodOrderLine.RowType == BxPPSDataSet.VVBOMRowTypeEnum.vvb_Operation))
                    {
                        string whereClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.OperationResourceRequirements.OperationCodeColumn, prodOrderLine.ItemNoSBO);
                        CSVProdOrderItemLine csvItemLine;
                        // Every such line must have a CSV counterpart under the same BxID.
                        if (!csvProdOrderItemDict.TryGetValue(prodOrderLine.BxID, out csvItemLine))
                        {
                            throw new Exception("It shouldn't be happened: CSV item for actual BomLine could not be found " + prodOrderLine.ItemNoSBO);
                        }
                        // The create call returns a list; only its first entry is filled from the
                        // CSV, but the whole list is saved at the end.
                        var createdOperations = this.ProdOrderOperationCreateForProdOrderLine(dal, tx, prodOrder, prodOrderLine, null);
                        var prodOrderOperation = createdOperations[0];
                        // BxID becomes both code and name; the same BxID is what
                        // SetOperationReferencesInProductionOrderLines writes into
                        // OperationReference of the lines preceding this operation.
                        prodOrderOperation.Code = prodOrderOperation.Name = prodOrderLine.BxID;
                        // The unit must be settled before the six conversions below, which all
                        // read it; an empty CSV unit falls back to "min".
                        if (!BxCoreUtility.IsEmpty(csvItemLine.OperationTimeUoM))
                        {
                            prodOrderOperation.OperationTimeUoM = csvItemLine.OperationTimeUoM;
                        }
                        else
                        {
                            prodOrderOperation.OperationTimeUoM = "min";
                        }
                        prodOrderOperation.BeforeTimeInSeconds = unitConverter.ConvertToBaseTime(csvItemLine.BeforeTime, prodOrderOperation.OperationTimeUoM);
                        prodOrderOperation.SafetyTimeInSeconds = unitConverter.ConvertToBaseTime(csvItemLine.SafetyTime, prodOrderOperation.OperationTimeUoM);
                        prodOrderOperation.SetupTimeInSeconds = unitConverter.ConvertToBaseTime(csvItemLine.SetupTime, prodOrderOperation.OperationTimeUoM);
                        prodOrderOperation.JobTimeInSeconds = unitConverter.ConvertToBaseTime(csvItemLine.JobTime, prodOrderOperation.OperationTimeUoM);
                        prodOrderOperation.TeardownTimeInSeconds = unitConverter.ConvertToBaseTime(csvItemLine.TeardownTime, prodOrderOperation.OperationTimeUoM);
                        prodOrderOperation.AfterTimeInSeconds = unitConverter.ConvertToBaseTime(csvItemLine.AfterTime, prodOrderOperation.OperationTimeUoM);
                        // From here on the values are copied unconverted; AllocationWindow keeps
                        // its own unit in AllocationWindowUoM, and OutsourcingLeadTime is taken as
                        // given.
                        prodOrderOperation.TimeBase = csvItemLine.TimeBase;
                        prodOrderOperation.IsParallelOperation = csvItemLine.IsParallelOperation;
                        prodOrderOperation.IsOverlappingOperation = csvItemLine.IsOverlappingOperation;
                        prodOrderOperation.MaxParallelOperations = csvItemLine.MaxParallelOperations;
                        prodOrderOperation.OverlappingQuantity = csvItemLine.OverlappingQuantity;
                        prodOrderOperation.AllocationWindow = csvItemLine.AllocationWindow;
                        prodOrderOperation.AllocationWindowUoM = csvItemLine.AllocationWindowUoM;
                        prodOrderOperation.MinJobQuantity = csvItemLine.MinJobQuantity;
                        prodOrderOperation.IsOutsourced = csvItemLine.IsOutSourced;
                        prodOrderOperation.OutsourcingLeadTime = csvItemLine.OutsourceLeadTime;
                        prodOrderOperation.InHouseQuantity = csvItemLine.InHouseQty;
                        prodOrderOperation.OutsourcingUoM = csvItemLine.OutsourcingUOM;
                        prodOrderOperation.ItemsPerOutsourcingUnit = csvItemLine.ItemsPerOutsourcingUnit;

                        // Called for every operation line, so a list is added and saved even when
                        // the line has no outsourcing partners (it is then empty).
                        ProductionOrderOperationSuppliersObjectList operationSupplier = this.CreateProdOrderOperationSupplier(tx.DBConnectionParams, csvItemLine, prodOrderLine, prodOrder);
                        prodOrderOperationSuppliersList.Add(operationSupplier);

                        prodOrderOperations.Add(createdOperations);


                        // Resource requirement templates are looked up by operation code, which is
                        // the line's item number ItemNoSBO.
                        string whereClauseRequirements = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.OperationResourceRequirements.OperationCodeColumn, prodOrderLine.ItemNoSBO);

                        var opResourceRequirements = this.OperationResourceRequirementsQueryInTransaction(dal, tx, whereClauseRequirements, null);
                        var prodOrderOperationResourceRequirementsObjects = this.ProdOrderOperationRequirementsCreateForOperationResourceRequirements(dal, tx.DBConnectionParams, opResourceRequirements, prodOrderLine);

                        // Every requirement created for this operation gets the same Feature,
                        // mandatory flag and preferred work center from the CSV line, replacing
                        // the template values.
                        foreach (ProductionOrderOperationResourceRequirementsObjectRow requirement in prodOrderOperationResourceRequirementsObjects)
                        {
                            requirement.Feature = csvItemLine.Feature;
                            requirement.IsMandatoryResource = csvItemLine.IsMandatoryWorkCenter;
                            requirement.PreferredWorkCenter = csvItemLine.PreferredWorkCenter;
                        }

                        prodOrderOperationResourceRequirements.Add(prodOrderOperationResourceRequirementsObjects);
                    }
                }

            }



            // Runs after the loop so that it sees every operation line; it only sets
            // OperationReference in memory.
            this.SetOperationReferencesInProductionOrderLines(dal, tx, prodOrderLines);


            // Also in memory only; its result on prodOrder and the lines reaches the database
            // through the tables filled below.
            this.SetMilestoneGroupForProdOrder(prodOrderLines, prodOrder);



            // workaround BEGIN
            ProductionOrdersObjectRow targetObjectRow = new ProductionOrdersObjectRow();
            // prodOrder's values pass through a temporary data row into the new targetObjectRow,
            // so prodOrders receives a separate object loaded with the same values rather than
            // prodOrder itself.
            ProductionOrdersRow prodOrderRow = BxPPSDataSet.Me.NewProductionOrdersDataTable().NewProductionOrdersRow();
            prodOrder.SaveToDataRowWithAllProperties(prodOrderRow);
                            
            targetObjectRow.LoadFromDataRowWithAllProperties(prodOrderRow);
             prodOrderRow.Delete();
              prodOrderRow = null;

            prodOrders.Add(targetObjectRow);


            // The tables are filled here, after references and milestone groups are set, so they
            // carry those changes.
            prodOrders.SaveToDataTableWithAllProperties(prodOrdersTable);
            prodOrderLines.SaveToDataTableWithAllProperties(prodOrderLinesTable);

            // workaround END


            tx.UpdateUserFieldsInSBOTable(prodOrderLinesTable, new DataColumn[] { BxPPSDataSet.Me.ProductionOrders_Lines.DocumentAbsoluteEntrySBOColumn, BxPPSDataSet.Me.ProductionOrders_Lines.LineNumberSBOColumn });
            // The order row is matched by AbsoluteEntrySBO, while the lines above are matched by
            // document entry plus line number.
            tx.UpdateUserFieldsInSBOTable(prodOrdersTable, new DataColumn[] { BxPPSDataSet.Me.ProductionOrders.AbsoluteEntrySBOColumn });


            // Each operation line's records get their own new table and their own UpdateUserTable
            // call; row states are set first by SetRowStateAddedOrModified.
            foreach (var objectList in prodOrderOperations)
            {
                var dataTable = BxPPSDataSet.Me.NewProductionOrderOperationDataTable();
                objectList.SaveToDataTableWithAllProperties(dataTable);
                foreach (ProductionOrderOperationRow dataRow in dataTable)
                {
                    BxCoreUtility.SetRowStateAddedOrModified(dataRow, false);
                }
                tx.UpdateUserTable(dataTable);
            }
            // Requirements are saved after operations, in the same one-table-per-operation
            // pattern.
            foreach (var objectList in prodOrderOperationResourceRequirements)
            {
                var dataTable = BxPPSDataSet.Me.NewProductionOrderOperationResourceRequirementsDataTable();
                objectList.SaveToDataTableWithAllProperties(dataTable);
                foreach (ProductionOrderOperationResourceRequirementsRow dataRow in dataTable)
                {
                    BxCoreUtility.SetRowStateAddedOrModified(dataRow, false);
                }
                tx.UpdateUserTable(dataTable);
            }

            // Suppliers come last, including the empty lists of operations that have no partners.
            foreach (var objectList in prodOrderOperationSuppliersList)
            {
                var dataTable = BxPPSDataSet.Me.NewProductionOrderOperationSuppliersDataTable();
                objectList.SaveToDataTableWithAllProperties(dataTable);
                foreach (ProductionOrderOperationSuppliersRow dataRow in dataTable)
                {
                    BxCoreUtility.SetRowStateAddedOrModified(dataRow, false);
                }
                tx.UpdateUserTable(dataTable);
            }
        }

        /// <summary>
        /// Builds one supplier row per CSV outsourcing partner; for example, two partners give two
        /// rows, each with its own sequence number as code and name, but the same operation ID,
        /// operation code and order doc entry. The line's ProductionOrdersOperation must already be
        /// set, because its Code is read for each row. The new list replaces that operation's
        /// Suppliers even when it is empty, and the same list is returned for saving.
        /// </summary>
        protected virtual ProductionOrderOperationSuppliersObjectList CreateProdOrderOperationSupplier(BxDBConnectionParams session, CSVProdOrderItemLine csvItemLine,  ProductionOrders_LinesObjectRow prodOrderLine,  ProductionOrdersObjectRow prodOrder)
        {
            ProductionOrderOperationSuppliersObjectList  operationSuppliers = new ProductionOrderOperationSuppliersObjectList();

            if (!BxCoreUtility.IsEmpty(csvItemLine.OutsourcePartners))
            {
                foreach (CSVOutsourcePartner partner in csvItemLine.OutsourcePartners)
                {

                    var ProdOrderOperationSupplier = new ProductionOrderOperationSuppliersObjectRow();
                    // A sequence number is drawn for each partner, so numbers are consumed only
                    // when partners exist.
                    ProdOrderOperationSupplier.Code = ProdOrderOperationSupplier.Name = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetSequenceService().GetNextNumber();

                    ProdOrderOperationSupplier.ProductionOrderOperationID = prodOrderLine.ProductionOrdersOperation.Code;
                    ProdOrderOperationSupplier.OperationCode = prodOrderLine.ItemNoSBO;
                    // PlannedQuantity comes from the partner entry, not from the line or order
                    // quantity.
                    ProdOrderOperationSupplier.PlannedQuantity = partner.PlannedQty;
                    ProdOrderOperationSupplier.SupplierCode = partner.SupplierCode;
                    ProdOrderOperationSupplier.ProductionOrderDocNum = prodOrder.DocumentNumberSBO;
                    ProdOrderOperationSupplier.ProductionOrderDocEntry = prodOrder.AbsoluteEntrySBO;

                    operationSuppliers.Add(ProdOrderOperationSupplier);

                }

            }
            

            // Runs whether or not partners exist, so an operation without partners gets an empty
            // supplier list.
            prodOrderLine.ProductionOrdersOperation.Suppliers = operationSuppliers;

            return operationSuppliers;
        }
        

        /// <summary>
        /// Worked example for lines M1, M2, OP10, M3, OP20, M4 with no references and no product
        /// lines: M1 and M2 get OP10's BxID, OP10 and M3 get OP20's BxID, and M4 keeps an empty
        /// reference because no operation follows it. Operation lines also enter the pending list
        /// after flushing it, so each operation points to the next operation. Lines that already
        /// have a reference and product lines are never changed.
        /// </summary>
        protected virtual void SetOperationReferencesInProductionOrderLines(BxPPSDALModule dal,BxISBODITransaction tx, ProductionOrders_LinesObjectList prodOrderLines)
        {

            // geht vom ersten Prod-Line bis zum letzten und markierten Linien, die noch keine Ref zu einer Operation haben .
            // Wird dann von der nächsten höheren Operation eine Referenz erkennt wird die Operation Refrenz bei allen markierten Zeilen eingetragen.
            List<ProductionOrders_LinesObjectRow> prodOrdersLinesWithoutReference = new List<ProductionOrders_LinesObjectRow>();


            foreach (ProductionOrders_LinesObjectRow prodOrderLine in prodOrderLines)
            {
                if (prodOrderLine.RowType == BxPPSDataSet.VVBOMRowTypeEnum.vvb_Operation)
                {
                    foreach (ProductionOrders_LinesObjectRow pOL in prodOrdersLinesWithoutReference)
                    {
                        pOL.OperationReference = prodOrderLine.BxID;
                    }
                    // A fresh list is used for the new segment so lines already assigned are not
                    // assigned again.
                    prodOrdersLinesWithoutReference = new List<ProductionOrders_LinesObjectRow>();
                }
                // This check runs after the operation branch, so the current operation line itself
                // starts the next pending segment.
                if (!prodOrderLine.IsProduct)
                {
                    if (BxCoreUtility.IsEmpty(prodOrderLine.OperationReference))
                        prodOrdersLinesWithoutReference.Add(prodOrderLine);
                }
            }
        }





        /// <summary>
        /// First completes milestone groups on the lines, then derives the order's group. If the
        /// order's milestone type is none, its group is cleared. Otherwise the group is generated
        /// from the last mandatory operation line. If there is no such line, the new group is
        /// empty.
        /// </summary>
        protected virtual void SetMilestoneGroupForProdOrder( ProductionOrders_LinesObjectList prodOrderLines,  ProductionOrdersObjectRow prodOrder)
        {
            bool anyChanges = false;

            this.CompleteMilestoneGroupsNew(prodOrderLines, ref anyChanges);


            if (prodOrder.MilestoneType == BxPPSDataSet.VVMilestoneTypeEnum.vvmt_none)
            {
                if (!BxCoreUtility.IsEmpty(prodOrder.MilestoneGroup))
                {
                    // The whole documents MILESTONE MODE has been switched to NONE...
                    // In this case we want to clear all MilestoneGroup Values in prodorder
                    prodOrder.MilestoneGroup = "";
                }
            }
            else
            {
                ProductionOrders_LinesObjectRow lastMandatoryMilestone = null;
                // The backward scan with break picks the last mandatory operation in list order,
                // not the first.
                for (int currentOrder = prodOrderLines.Count - 1; currentOrder >= 0; currentOrder += -1)
                {
                    var prodOrderLine = prodOrderLines[currentOrder];
                    if (prodOrderLine.RowType == BxPPSDataSet.VVBOMRowTypeEnum.vvb_Operation)
                    {
                        if (prodOrderLine.MilestoneType == BxPPSDataSet.VVMilestoneTypeEnum.vvmt_mandatory)
                        {
                            lastMandatoryMilestone = prodOrderLine;
                            break;
                        }

                    }
                }
                string newMilestoneGroup = null;
                // The visual order is passed plus one; for example, a last mandatory operation at
                // VisualOrderSBO 4 passes 5 together with its item number.
                newMilestoneGroup =  lastMandatoryMilestone == null ? "" : this.GenerateMilestoneGroupForOperation(lastMandatoryMilestone.ItemNoSBO, lastMandatoryMilestone.VisualOrderSBO + 1);


                // Assigns only when the value really changes; two values that IsEmpty both counts
                // as empty are not treated as a change.
                if ((!(prodOrder.MilestoneGroup == newMilestoneGroup) && (!BxCoreUtility.IsEmpty(prodOrder.MilestoneGroup) || !BxCoreUtility.IsEmpty(newMilestoneGroup))))
                {
                    prodOrder.MilestoneGroup = newMilestoneGroup;
                }
            }

        }

        /// <summary>
        /// Every check runs even after a failure, so one call reports all problems of the order.
        /// Each problem adds an entry with the marker 'C', the CSV line number and the ProdNo. The
        /// result is true only if no check failed. Item codes are checked against the items table
        /// passed in, and itemCodes is handed to the outsourcing check.
        /// </summary>
        protected virtual bool CsvValidateCsvProdOrder(BxPPSDALModule dal,BxISBODITransaction tx,CSVProdOrder prodOrder, BxPPSDataSet.ItemsDataTable items, List<string> itemCodes,  List<ImportResultItem> errorList) 
        {
            bool requirementsFulfilled = true;

            // The header warehouse is optional but must exist if given; the rejected warehouse
            // below is mandatory and must exist.
            if (!BxCoreUtility.IsEmpty(prodOrder.ProdOrderHeader.Warehouse) && !this.WarehousesExists(tx.DBConnectionParams, prodOrder.ProdOrderHeader.Warehouse))
            {
                requirementsFulfilled = false;
                ImporterUtility.AddResultToList(errorList,'C', prodOrder.ProdOrderHeader.CsvLineNumber, prodOrder.ProdOrderHeader.ProdNo, BxPPSLocalization.L.BoMImporterCantBeFoundFormat(BxPPSLocalization.L.Warehouse, prodOrder.ProdOrderHeader.Warehouse));
            }
            if (BxCoreUtility.IsEmpty(prodOrder.ProdOrderHeader.RejectedWarehouse))
            {
                requirementsFulfilled = false;
                ImporterUtility.AddResultToList(errorList,'C', prodOrder.ProdOrderHeader.CsvLineNumber, prodOrder.ProdOrderHeader.ProdNo, BxPPSLocalization.L.ImporterMandatoryFormat(BxPPSLocalization.L.RejectedWarehouse));
            }
            else
            {
                if (!this.WarehousesExists(tx.DBConnectionParams, prodOrder.ProdOrderHeader.RejectedWarehouse))
                {
                    requirementsFulfilled = false;
                    ImporterUtility.AddResultToList(errorList,'C', prodOrder.ProdOrderHeader.CsvLineNumber, prodOrder.ProdOrderHeader.ProdNo, BxPPSLocalization.L.BoMImporterCantBeFoundFormat(BxPPSLocalization.L.RejectedWarehouse, prodOrder.ProdOrderHeader.RejectedWarehouse));
                }
            }


            // Enum.IsDefined on the raw number rejects any value that is not a defined member of
            // the milestone type enum, including values between members.
            if (!Enum.IsDefined(typeof(BxPPSDataSet.VVMilestoneTypeEnum), prodOrder.ProdOrderHeader.MileStoneType))
            {
                requirementsFulfilled = false;
                ImporterUtility.AddResultToList(errorList,'C', prodOrder.ProdOrderHeader.CsvLineNumber, prodOrder.ProdOrderHeader.ProdNo, BxPPSLocalization.L.BoMImporterOutOfRangeFormat(BxPPSLocalization.L.MilestoneType, BxCoreUtility.IntToString(prodOrder.ProdOrderHeader.MileStoneType)));
            }
            // The allocation strategy is checked in two steps: the empty check first, then whether
            // its number is a defined member of the strategy enum.
            if (BxCoreUtility.IsEmpty(prodOrder.ProdOrderHeader.AllocationStrategy))
            {
                requirementsFulfilled = false;
                ImporterUtility.AddResultToList(errorList,'C', prodOrder.ProdOrderHeader.CsvLineNumber, prodOrder.ProdOrderHeader.ProdNo, BxPPSLocalization.L.ImporterMandatoryFormat(BxPPSLocalization.L.AllocationStrategy));
            }
            else
            {
                if (!Enum.IsDefined(typeof(BxPPSDataSet.VVAllocationStrategyEnum), prodOrder.ProdOrderHeader.AllocationStrategy))
                {
                    requirementsFulfilled = false;
                    ImporterUtility.AddResultToList(errorList,'C', prodOrder.ProdOrderHeader.CsvLineNumber, prodOrder.ProdOrderHeader.ProdNo, BxPPSLocalization.L.BoMImporterOutOfRangeFormat(BxPPSLocalization.L.AllocationStrategy, BxCoreUtility.IntToString(prodOrder.ProdOrderHeader.AllocationStrategy)));
                }
            }

            // The line type letter selects the checks: 'I' item lines get the full set, 'R'
            // resource lines only a warehouse check, 'T' lines none, and any other letter is
            // reported as an invalid item type.
            foreach (CSVGeneralLine csvProdOrderLine in prodOrder.ProdOrderLines)
            {
                switch (csvProdOrderLine.LineType)
                {
                    case 'I':
                        {
                            var csvItemLine = (CSVProdOrderItemLine)csvProdOrderLine;
                            // A missing item is reported, but the remaining checks for the line
                            // still run.
                            BxPPSDataSet.ItemsRow prodOrderlItemsRow = items.FindByItemCode(csvItemLine.ItemCode);
                            if (prodOrderlItemsRow == null)
                            {
                                requirementsFulfilled = false;
                                ImporterUtility.AddResultToList(errorList,'C', csvItemLine.CsvLineNumber, prodOrder.ProdOrderHeader.ProdNo, BxPPSLocalization.L.BoMImporterCantBeFoundFormat(BxPPSLocalization.L.ItemCode, csvItemLine.ItemCode));
                            }
                            if (!BxCoreUtility.IsEmpty(csvItemLine.Warehouse) && !this.WarehousesExists(tx.DBConnectionParams, csvItemLine.Warehouse))
                            {
                                requirementsFulfilled = false;
                                ImporterUtility.AddResultToList(errorList,'C', csvItemLine.CsvLineNumber, prodOrder.ProdOrderHeader.ProdNo, BxPPSLocalization.L.BoMImporterCantBeFoundFormat(BxPPSLocalization.L.Warehouse, csvItemLine.Warehouse));
                            }
                            if (!BxCoreUtility.IsEmpty(csvItemLine.RejectedWarehouse) && !this.WarehousesExists(tx.DBConnectionParams, csvItemLine.RejectedWarehouse))
                            {
                                requirementsFulfilled = false;
                                ImporterUtility.AddResultToList(errorList,'C', csvItemLine.CsvLineNumber, prodOrder.ProdOrderHeader.ProdNo, BxPPSLocalization.L.BoMImporterCantBeFoundFormat(BxPPSLocalization.L.RejectedWarehouse, csvItemLine.RejectedWarehouse));
                            }
                            if (!Enum.IsDefined(typeof(BxPPSDataSet.VVMilestoneTypeEnum), csvItemLine.MilestoneType))
                            {
                                requirementsFulfilled = false;
                                ImporterUtility.AddResultToList(errorList,'C', csvItemLine.CsvLineNumber, prodOrder.ProdOrderHeader.ProdNo, BxPPSLocalization.L.BoMImporterOutOfRangeFormat(BxPPSLocalization.L.MilestoneType, BxCoreUtility.IntToString(csvItemLine.MilestoneType)));
                            }
                            // Operation-only checks; RowType is stored as a number, so it is
                            // compared with the operation enum's int value.
                            if (csvItemLine.RowType == BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSet.VVBOMRowTypeEnum.vvb_Operation))
                            {
                                // Both an empty JobTime and a JobTime of exactly zero are
                                // rejected.
                                if (BxCoreUtility.IsEmpty(csvItemLine.JobTime) || csvItemLine.JobTime == default(decimal))
                                {
                                    requirementsFulfilled = false;
                                    ImporterUtility.AddResultToList(errorList,'C', csvItemLine.CsvLineNumber, prodOrder.ProdOrderHeader.ProdNo, BxPPSLocalization.L.JobTimeMustBeGreaterThan0);
                                }
                                string whereClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.OperationResourceRequirements.OperationCodeColumn, csvItemLine.ItemCode);
                                BxPPSDataSet.OperationResourceRequirementsDataTable opResourceRequirementsTable = this.OperationResourceRequirementsQueryInTransaction(dal,tx, whereClause, null);
                                string feature = "";
                                // Exactly one resource requirement template must exist for the
                                // operation code; none or several are reported together with the
                                // count found.
                                if (opResourceRequirementsTable.Count == 1)
                                {
                                    feature = opResourceRequirementsTable[0].Feature;
                                }
                                else
                                {
                                    requirementsFulfilled = false;
                                    ImporterUtility.AddResultToList(errorList,'C', csvItemLine.CsvLineNumber, prodOrder.ProdOrderHeader.ProdNo, BxPPSLocalization.L.BoMImporterProblemWithFeatureFormat(opResourceRequirementsTable.Count));
                                }
                                // Independently of the template, the CSV line must name a Feature
                                // itself.
                                if (BxCoreUtility.IsEmpty(csvItemLine.Feature))
                                {
                                    requirementsFulfilled = false;
                                    ImporterUtility.AddResultToList(errorList,'C',csvItemLine.CsvLineNumber, prodOrder.ProdOrderHeader.ProdNo, BxPPSLocalization.L.ImporterMandatoryFormat(BxPPSLocalization.L.Feature));
                                }

                                // The non-short-circuit & makes IsPmxResourceValid run, and add
                                // its own errors, even when earlier checks already failed.
                                requirementsFulfilled = ImporterUtility.IsPmxResourceValid(dal, tx, csvItemLine, prodOrder.ProdOrderHeader.ProdNo, errorList, (this)) & requirementsFulfilled;

                                if (!Enum.IsDefined(typeof(BxPPSDataSet.VVOperationBreakTypeEnum), csvItemLine.OperationBreak))
                                {
                                    requirementsFulfilled = false;
                                    ImporterUtility.AddResultToList(errorList,'C', csvItemLine.CsvLineNumber, prodOrder.ProdOrderHeader.ProdNo, BxPPSLocalization.L.BoMImporterOutOfRangeFormat(BxPPSLocalization.L.OperationBreakType, BxCoreUtility.IntToString(csvItemLine.OperationBreak)));
                                }
                                // An empty operation time unit is allowed here; the update step
                                // then uses "min".
                                if (!BxCoreUtility.IsEmpty(csvItemLine.OperationTimeUoM))
                                {
                                    BxPPSDataSet.TimeUnitsRow resultTimeUnitsRow = this.TimeUnitsGetByKey(tx.DBConnectionParams, csvItemLine.OperationTimeUoM);
                                    if (resultTimeUnitsRow == null)
                                    {
                                        requirementsFulfilled = false;
                                        ImporterUtility.AddResultToList(errorList,'C', csvItemLine.CsvLineNumber, prodOrder.ProdOrderHeader.ProdNo, BxPPSLocalization.L.BoMImporterInvalidFormat(BxPPSLocalization.L.OperationTimeUOM, csvItemLine.OperationTimeUoM));
                                    }
                                }
                                // The text "<NULL>", in any letter case because of ToUpper, counts
                                // as no unit and skips the lookup.
                                if (!BxCoreUtility.IsEmpty(csvItemLine.AllocationWindowUoM) && !csvItemLine.AllocationWindowUoM.ToUpper().Equals("<NULL>"))
                                {
                                    BxPPSDataSet.TimeUnitsRow resultTimeUnitsRow = this.TimeUnitsGetByKey(tx.DBConnectionParams, csvItemLine.AllocationWindowUoM);
                                    if (resultTimeUnitsRow == null)
                                    {
                                        requirementsFulfilled = false;
                                        ImporterUtility.AddResultToList(errorList,'C', csvItemLine.CsvLineNumber, prodOrder.ProdOrderHeader.ProdNo, BxPPSLocalization.L.BoMImporterInvalidFormat(BxPPSLocalization.L.AllocationWindowUOM, csvItemLine.AllocationWindowUoM));
                                    }
                                }
                                // An outsourced operation is accepted only if its milestone type
                                // is mandatory.
                                if (csvItemLine.IsOutSourced == true && !(BxPPSDataSet.VVMilestoneType.ToEnum(csvItemLine.MilestoneType) == BxPPSDataSet.VVMilestoneTypeEnum.vvmt_mandatory))
                                {
                                    requirementsFulfilled = false;
                                    ImporterUtility.AddResultToList(errorList,'C', csvItemLine.CsvLineNumber, prodOrder.ProdOrderHeader.ProdNo, BxPPSLocalization.L.RowOperationShouldBeMilestonedItsOutsourcedFormat(BxCoreUtility.ToInt(csvItemLine.CsvLineNumber)));
                                }
                            }


                            // Outsourcing data is checked for every item line, not only
                            // operations, against the header's planned quantity converted from
                            // double to decimal; the & again keeps this check from being skipped.
                            requirementsFulfilled = ImporterUtility.isCsvOutsourceInfoValid(dal, tx, csvItemLine, BxCoreUtility.DoubleToDecimal(prodOrder.ProdOrderHeader.PlannedQty), itemCodes, prodOrder.ProdOrderHeader.ProdNo, errorList, this) & requirementsFulfilled;
                            break;
                        }

                    case 'R':
                        {
                            var csvResourceLine = (CSVResourceLine)csvProdOrderLine;
                            // Resource lines are only checked for an existing warehouse when one
                            // is given.
                            if (!BxCoreUtility.IsEmpty(csvResourceLine.Warehouse) && !this.WarehousesExists(tx.DBConnectionParams,csvResourceLine.Warehouse))
                            {
                                requirementsFulfilled = false;
                                ImporterUtility.AddResultToList(errorList,'C', csvResourceLine.CsvLineNumber, prodOrder.ProdOrderHeader.ProdNo, BxPPSLocalization.L.BoMImporterCantBeFoundFormat(BxPPSLocalization.L.Warehouse, csvResourceLine.Warehouse));
                            }
                            break;
                        }

                    // Lines of type 'T' are accepted without any checks.
                    case 'T':
                        break;

                    default:
                        // An unknown letter fails validation without ending the loop.
                        requirementsFulfilled = false;
                        ImporterUtility.AddResultToList(errorList,'C', csvProdOrderLine.CsvLineNumber, prodOrder.ProdOrderHeader.ProdNo, BxPPSLocalization.L.BoMImporterInvalidFormat(BxPPSLocalization.L.ItemType, csvProdOrderLine.LineType.ToString()));
                        break;
                }
            }
           
            return requirementsFulfilled;
        }
	
		
        /// <summary>
        /// Static, so one DataTable is shared by all instances of the module.
        /// </summary>
        private static DataTable myDataTableForEvaluateExpressions = new DataTable();


        /// <summary>
        /// This class stores dates and related amounts like capacities or availabilities
        /// </summary>
        protected partial class AmountDictionary : BxSortedDictionary<DateTime, decimal>
        {
            protected bool myIsForward;

            /// <summary>
            /// Both sentinel keys start with maxAmount, so the dictionary is never empty; for
            /// example, new AmountDictionary(true, 8) holds MinValue→8 and MaxValue→8.
            /// </summary>
            public AmountDictionary(bool isForward, decimal maxAmount)
        : base(new DateSorter(isForward))
            {
                myIsForward = isForward;
                base.Add(DateTime.MinValue, maxAmount);
                base.Add(DateTime.MaxValue, maxAmount);
            }

            /// <summary>
            /// Scans all keys linearly instead of relying on sort order. Forward, it returns the
            /// largest key strictly before date; backward, it returns the smallest key strictly
            /// after it. For example, with forward keys MinValue, d1, d2 and MaxValue, asking for
            /// d2 gives d1 and asking for d1 gives MinValue. A date with no such key returns the
            /// starting sentinel.
            /// </summary>
            public virtual DateTime GetPreviousDateTime(DateTime date)
            {
                var result = myIsForward ? DateTime.MinValue : DateTime.MaxValue;
                foreach (DateTime d in this.Keys)
                {
                    // && binds tighter than ||, so each direction's two range conditions are
                    // grouped correctly.
                    if (myIsForward && d > result && d < date || (!myIsForward) && d < result && d > date)
                        result = d;
                }
                return result;
            }

            /// <summary>
            /// Returns the smallest stored amount; for example, values 8, 3 and 8 give 3. Because
            /// of the seeded sentinels, the result is never above the constructor's maxAmount.
            /// </summary>
            public virtual decimal GetMinimalAmount()
            {
                decimal result = decimal.MaxValue;
                foreach (decimal d in this.Values)
                {
                    if (result > d)
                        result = d;
                }
                return result;
            }
        }


        /// <summary>
        /// This comparer is used for sorting dates in forward or backward manner.
        /// </summary>
        public class DateSorter : IComparer<DateTime>
        {
            protected bool myIsForward;

            /// <summary>
            /// The direction is fixed at construction; AmountDictionary passes its own isForward
            /// here, so its sort order and GetPreviousDateTime use the same direction.
            /// </summary>
            public DateSorter(bool isForward)
            {
                myIsForward = isForward;
            }

            /// <summary>
            /// Forward sorts ascending; backward negates the comparison, so later dates come first.
            /// </summary>
            public virtual int Compare(DateTime dateTime1, DateTime dateTime2)
            {
                if (myIsForward)
                    return dateTime1.CompareTo(dateTime2);
                else
                    return -(dateTime1.CompareTo(dateTime2));
            }
        }

    }
}
