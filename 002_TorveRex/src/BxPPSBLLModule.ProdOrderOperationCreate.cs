/*
 * Builds production-order operation records and their child rows (parameters, resource
 * requirements, suppliers) by copying values from bill-of-materials operation definitions or from
 * manufacturing operation masters, and it queries resource requirements while filling their
 * display-only name fields. Each public query method opens a read-only transaction from the DAL
 * module manager, delegates to an in-transaction helper, commits, and on any exception rolls back
 * and rethrows. Each creation helper reserves a block of sequence numbers sized to its source row
 * count, then assigns row codes by advancing from the start of that block. The BoM supplier step
 * reads the operation that ProdOrderOperationCreateForProdOrderLine stores on the production order
 * line, so it depends on that call having run for the same line first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using TxDataSets;
using BxLibCore;
using BxDALInterfaces;
using BxPPSDALModules;
using BxPPS_DAL;
using BxPPS_BLL;
using static BxPPSDataSets.BxPPSDataSet;
using static BxPPSDataSets.DataObjects.BxPPSDataObjectSet;
using BxPPSLocalization;



namespace TorveRex {
    public partial class BxPPSBLLModule : BxBLLModule {

        /// <summary>
        /// Fills the transient FeatureNameTrans and PreferredResourceNameTrans fields on the rows
        /// of result, which it changes in place. It first collects the distinct codes, then runs
        /// one IN query for all features and one per resource type, rather than one query per row.
        /// </summary>
        protected virtual void ProdOrderOperationRequirementsSetTransientFields(BxPPSDALModule dal, BxIDALTransaction tx, ProductionOrderOperationResourceRequirementsObjectList result) {
            // Holds each distinct non-empty feature code once, so the IN clause has no duplicates.
            var featureCodeList = new List<string>();
            // Maps each resource type to its distinct non-empty preferred codes. A key is added
            // for every type that occurs in result, even when all its codes are empty. That type
            // is still visited in the switch below, so an unhandled type throws even when it has
            // nothing to look up.
            var resourceCodeDictionary = new BxDictionary<VVOperationResourceTypeEnum, List<string>>();

            foreach (var opReqRow in result) {
                if(!BxCoreUtility.IsEmpty(opReqRow.Feature) && !featureCodeList.Contains(opReqRow.Feature))
                    featureCodeList.Add(opReqRow.Feature);

                if (!resourceCodeDictionary.ContainsKey(opReqRow.ResourceType))
                    resourceCodeDictionary.Add(opReqRow.ResourceType, new List<string>());
                // PreferredWorkCenter holds the code of whatever kind of resource the row needs,
                // and the switch below resolves it in a table chosen by ResourceType. Example: the
                // rows (RT_Man,"E1"), (RT_Man,"E1") and (RT_Tool,"") give {RT_Man:["E1"],
                // RT_Tool:[]}.
                if(!resourceCodeDictionary[opReqRow.ResourceType].Contains(opReqRow.PreferredWorkCenter) && !BxCoreUtility.IsEmpty(opReqRow.PreferredWorkCenter)) 
                    resourceCodeDictionary[opReqRow.ResourceType].Add(opReqRow.PreferredWorkCenter);
            }

            // Skipping the query when there are no features avoids building an IN clause over an
            // empty list.
            if (featureCodeList.Count > 0) {
                var featureClause = BxCoreUtility.ClauseIN(Me.ResourceFeature.CodeColumn, featureCodeList);
                var featureTable = dal.ResourceFeaturesQuery(tx, featureClause);
                foreach (var opReqRow in result) {
                    opReqRow.FeatureNameTrans = featureTable.FindRowByCode(opReqRow.Feature).Name;
                }
            }

            // One lookup query per resource type. Each branch only touches the rows of its own
            // type, found via FindRowsByResourceType.
            foreach (var resourceType in resourceCodeDictionary.Keys) {
                switch (resourceType) {
                    // Wire-tool requirements take their names from the work center table.
                    case VVOperationResourceTypeEnum.RT_WireTool:
                        if (resourceCodeDictionary[resourceType].Count > 0) {
                            var workCenterClause = BxCoreUtility.ClauseIN(Me.WorkCenter.CodeColumn, resourceCodeDictionary[resourceType]);
                            var workCenterTable = tx.QueryDataTable<WorkCenterDataTable>(optionalFilter : workCenterClause);
                            foreach (var opReqRow in result.FindRowsByResourceType(resourceType)) {
                                // A name that is already set is kept, so only missing names are
                                // filled. Rows with an empty code are left untouched because that
                                // code was never queried.
                                if (BxCoreUtility.IsEmpty(opReqRow.PreferredResourceNameTrans)) {
                                    if(!BxCoreUtility.IsEmpty(opReqRow.PreferredWorkCenter)) {
                                        opReqRow.PreferredResourceNameTrans = workCenterTable.FindRowByCode(opReqRow.PreferredWorkCenter).Name;
                                    }
                                }
                            }
                        }
                        break;

                    // Person requirements take their names from the employee resource table.
                    case VVOperationResourceTypeEnum.RT_Man:
                        if (resourceCodeDictionary[resourceType].Count > 0) {
                            var empResourceClause = BxCoreUtility.ClauseIN(Me.EmpResource.CodeColumn, resourceCodeDictionary[resourceType]);
                            var empResourceTable = tx.QueryDataTable<EmpResourceDataTable>(optionalFilter : empResourceClause);
                            foreach (var opReqRow in result.FindRowsByResourceType(resourceType)) {
                                if (BxCoreUtility.IsEmpty(opReqRow.PreferredResourceNameTrans)) {
                                    if(!BxCoreUtility.IsEmpty(opReqRow.PreferredWorkCenter)) {
                                        opReqRow.PreferredResourceNameTrans = empResourceTable.FindRowByCode(opReqRow.PreferredWorkCenter).Name;
                                    }
                                }
                            }
                        }
                        break;

                    // Tool requirements take their names from the tool table.
                    case VVOperationResourceTypeEnum.RT_Tool:
                        if (resourceCodeDictionary[resourceType].Count > 0) {
                            var toolClause = BxCoreUtility.ClauseIN(Me.Tool.CodeColumn, resourceCodeDictionary[resourceType]);
                            var toolTable = tx.QueryDataTable<ToolDataTable>(optionalFilter : toolClause);
                            foreach (var opReqRow in result.FindRowsByResourceType(resourceType)) {
                                if (BxCoreUtility.IsEmpty(opReqRow.PreferredResourceNameTrans)) {
                                    if(!BxCoreUtility.IsEmpty(opReqRow.PreferredWorkCenter)) {
                                        opReqRow.PreferredResourceNameTrans = toolTable.FindRowByCode(opReqRow.PreferredWorkCenter).Name;
                                    }
                                }
                            }
                        }
                        break;

                    // Work-area requirements take their names from the constraint table.
                    case VVOperationResourceTypeEnum.RT_WorkArea:
                        if (resourceCodeDictionary[resourceType].Count > 0) {
                            var constraintClause = BxCoreUtility.ClauseIN(Me.Constraint.CodeColumn, resourceCodeDictionary[resourceType]);
                            var constraintTable = tx.QueryDataTable<ConstraintDataTable>(optionalFilter : constraintClause);
                            foreach (var opReqRow in result.FindRowsByResourceType(resourceType)) {
                                if (BxCoreUtility.IsEmpty(opReqRow.PreferredResourceNameTrans)) {
                                    if(!BxCoreUtility.IsEmpty(opReqRow.PreferredWorkCenter)) {
                                        opReqRow.PreferredResourceNameTrans = constraintTable.FindRowByCode(opReqRow.PreferredWorkCenter).Name;
                                    }
                                }
                            }
                        }
                        break;

                    // Any other resource type aborts the whole fill with a localized message
                    // naming the type. Names already set for earlier types stay on the rows.
                    default:
                        throw new Exception(C.ExceptionUnhandledResourceType(resourceType.ToString()));
                }
            }
        }

        /// <summary>
        /// Queries the requirements of one object entry in its own read-only transaction. On
        /// failure it rolls back and throws a plain Exception with the same message, keeping the
        /// original as InnerException, so callers see only the base type.
        /// </summary>
        public virtual ProductionOrderOperationResourceRequirementsObjectList ProdOrderOperationResourceRequirementsQueryByObjEntry(BxDBConnectionParams session, string objEntry) {
            using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
                using (var tx = this.StartADONETReadOnlyTransaction(dal, session)) {
                    try {
                        var result = ProdOrderOperationResourceRequirementsQueryByObjEntryInsideTransaction(dal, tx, objEntry);
                        tx.Commit();
                        return result;
                    } catch (Exception e) {
                        tx.Rollback();
                        throw new Exception(e.Message, e);
                    }
                }
            }
        }

        /// <summary>
        /// Same transaction pattern as the object-entry query, but takes a free filter string and
        /// delegates to ProdOrderOperationResourceRequirementsQueryInTransaction.
        /// </summary>
        public virtual ProductionOrderOperationResourceRequirementsObjectList ProdOrderOperationResourceRequirementsQuery(BxDBConnectionParams session, string filter) {
            using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
                using (var tx = this.StartADONETReadOnlyTransaction(dal, session)) {
                    try {
                        var result = this.ProdOrderOperationResourceRequirementsQueryInTransaction(filter, dal, tx);
                        tx.Commit();

                        return result;
                    } catch (Exception e) {
                        tx.Rollback();
                        throw new Exception(e.Message, e);
                    }
                }
            }
        }

        /// <summary>
        /// For callers that already hold a transaction: it runs the raw DAL query, then fills the
        /// transient names inside the same transaction, and returns the same list it filled.
        /// </summary>
        public ProductionOrderOperationResourceRequirementsObjectList ProdOrderOperationResourceRequirementsQueryInTransaction(string filter, BxPPSDALModule dal, BxIADONETTransaction tx) {
            var result = dal.ProdOrderOperationsRequirementsQuery(tx, filter);

            this.ProdOrderOperationRequirementsSetTransientFields(dal, tx, result);

            return result;
        }

        /// <summary>
        /// Creates the single operation row for one production order line and returns it in a
        /// one-element list. As side effects it stores the fetched BoM operation on bomLine and the
        /// new row on proLine. The row starts SCHEDULED. Its Code and Name are the line's BxID,
        /// which is the same value the parameter, requirement and supplier rows use as
        /// ProductionOrderOperationID, and its begin date and time come from the line's due date
        /// and time.
        /// </summary>
        protected virtual ProductionOrderOperationObjectList ProdOrderOperationCreateForProdOrderLine(BxPPSDALModule dal, BxIDALTransaction readonlyTx, ProductionOrdersObjectRow prodOrder, ProductionOrders_LinesObjectRow proLine, ProductTrees_LinesObjectRow bomLine) {
            var pList = new ProductionOrderOperationObjectList();
            var pRow = new ProductionOrderOperationObjectRow();
            pRow.State = VVOperationLineStateEnum.SCHEDULED;
            pRow.Code = pRow.Name = proLine.BxID;
            pRow.BeginDate = proLine.DueDate;
            pRow.BeginTime = proLine.DueTime;
            pRow.ProductionOrderDocEntry = proLine.DocumentAbsoluteEntrySBO;
            pRow.ProductionOrderDocNum = prodOrder.DocumentNumberSBO;
            pRow.MainProductCode = prodOrder.ItemNoSBO;

            // Chooses the template source. With a BoM line, it uses the BoM operation found by the
            // BoM line's BxID. Without one, it uses the manufacturing operation master for the
            // line's item code.
            if (bomLine != null) {
                ProductTreeOperationObjectRow bomOpRow = dal.ProductTreeOperationGetByCode(readonlyTx, bomLine.BxID);
                // Caches the fetched BoM operation on the BoM line so later steps can read it
                // without another query.
                bomLine.Operation = bomOpRow;
                pRow.IsParallelOperation = bomOpRow.IsParallelOperation;
                pRow.IsOutsourced = bomOpRow.IsOutsourced;
                pRow.MaxParallelOperations = bomOpRow.MaxParallelOperations;
                pRow.MinJobQuantity = bomOpRow.MinJobQuantity;
                pRow.OperationBreak = bomOpRow.OperationBreak;
                pRow.OperationCode = bomOpRow.OperationCode;
                pRow.SetupTimeInSeconds = bomOpRow.SetupTimeInSeconds;
                pRow.TeardownGap = bomOpRow.TeardownGap;
                pRow.TeardownGapUoM = bomOpRow.TeardownGapUoM;
                pRow.TeardownTimeInSeconds = bomOpRow.TeardownTimeInSeconds;
                pRow.TimeBase = bomOpRow.TimeBase;
                pRow.BeforeTimeInSeconds = bomOpRow.BeforeTimeInSeconds;
                pRow.AfterTimeInSeconds = bomOpRow.AfterTimeInSeconds;
                pRow.OperationTimeUoM = bomOpRow.OperationTimeUoM;
                pRow.OperationDescription = bomOpRow.OperationDescription;
                pRow.PictureName = bomOpRow.PictureName;
                pRow.OperationName = bomOpRow.OperationName;
            } else {
                // The master path copies fewer fields than the BoM path: IsOutsourced,
                // OperationDescription, PictureName and OperationName are not set here and keep
                // their defaults.
                ManufacturingOperationRow manOpRow = dal.ManufacturingOperationGetByItemCode(readonlyTx, proLine.ItemNoSBO, true);
                pRow.IsParallelOperation = manOpRow.IsParallelOperation;
                pRow.MaxParallelOperations = manOpRow.MaxParallelOperations;
                pRow.MinJobQuantity = manOpRow.MinJobQuantity;
                pRow.OperationBreak = manOpRow.OperationBreak;
                pRow.OperationCode = manOpRow.OperationCode;
                pRow.SetupTimeInSeconds = manOpRow.SetupTimeInSeconds;
                pRow.TeardownGap = manOpRow.TeardownGap;
                pRow.TeardownGapUoM = manOpRow.TeardownGapUoM;
                pRow.TeardownTimeInSeconds = manOpRow.TeardownTimeInSeconds;
                pRow.TimeBase = manOpRow.TimeBase;
                pRow.BeforeTimeInSeconds = manOpRow.BeforeTimeInSeconds;
                pRow.AfterTimeInSeconds = manOpRow.AfterTimeInSeconds;
                pRow.OperationTimeUoM = manOpRow.OperationTimeUoM;
            }

            // The planned quantity comes from the order header, not from the line.
            pRow.PlannedQuantity = prodOrder.PlannedQuantitySBO;
            var converter = BxPPS_BLLModulesManager.Get(readonlyTx.DBConnectionParams).GetUnitConversionModule();
            // Job time is the line base quantity times TimeBase, expressed in OperationTimeUoM and
            // then converted to base time by the unit conversion module. Example: base quantity 2
            // and TimeBase 30 give 60 units of OperationTimeUoM before conversion.
            pRow.JobTimeInSeconds = converter.ConvertToBaseTime(proLine.BaseQuantitySBO * pRow.TimeBase, pRow.OperationTimeUoM);
            pList.Add(pRow);
            // This back-reference is read later by
            // ProdOrderOperationSuppliersCreateForBoMSuppliers for the operation code.
            proLine.ProductionOrdersOperation = pRow;

            return pList;
        }

        /// <summary>
        /// Copies each BoM operation parameter into a new production order operation parameter row.
        /// Each new row is linked to the operation through the line's BxID and keeps the source
        /// row's code in ProductTreeOperationParameterCode.
        /// </summary>
        protected virtual ProductionOrderOperationParametersDataTable ProdOrderOperationParametersCreateForBoMParameters(BxPPSDALModule dal, BxDBConnectionParams session, ProductTreeOperationParametersDataTable bomParTable, ProductionOrders_LinesObjectRow prodOrderLine) {
            var opParTable = Me.NewProductionOrderOperationParametersDataTable();
            string opParSeqBlockStart, opParSeqBlockEnd;
            // Reserves as many sequence values as there are source rows. Codes are then handed out
            // from the block start, so three rows get the start value and the next two values
            // produced by IncrementSequence.
            BxPPS_BLLModulesManager.Get(session).GetSequenceService().GetBlock(bomParTable.Count, out opParSeqBlockStart, out opParSeqBlockEnd);
            foreach (var bomParRow in bomParTable) {
                var opParRow = opParTable.NewProductionOrderOperationParametersRow();
                opParRow.Code = opParRow.Name = opParSeqBlockStart;
                // IncrementSequence advances the string through ref, so the next row gets the next
                // value. Moving this after the row creation would give two rows the same code.
                BxPPS_BLLModulesManager.Get(session).IncrementSequence(ref opParSeqBlockStart);
                opParRow.ProductionOrderOperationID = prodOrderLine.BxID;
                opParRow.OperationCode = bomParRow.OperationCode;
                opParRow.IsDeleted = bomParRow.IsDeleted;
                opParRow.MaximumValue = bomParRow.MaximumValue;
                opParRow.MinimumValue = bomParRow.MinimumValue;
                opParRow.Number = bomParRow.Number;
                opParRow.ParameterName = bomParRow.ParameterName;
                opParRow.PDCState = bomParRow.PDCState;
                opParRow.PDCStateMandatory = bomParRow.PDCStateMandatory;
                opParRow.ProductTreeOperationParameterCode = bomParRow.Code;
                opParRow.QualityAssurance = bomParRow.QualityAssurance;
                opParRow.QualityAssuranceMandatory = bomParRow.QualityAssuranceMandatory;
                opParRow.Type = bomParRow.Type;
                opParRow.DefaultValue = bomParRow.DefaultValue;
                opParRow.ValidValues = bomParRow.ValidValues;
                opParTable.AddProductionOrderOperationParametersRow(opParRow);
            }

            return opParTable;
        }

        /// <summary>
        /// Copies BoM operation resource requirements into production order requirement rows.
        /// Document entry, line and number come from the production order line, and all other
        /// fields come from the BoM row.
        /// </summary>
        protected virtual ProductionOrderOperationResourceRequirementsObjectList ProdOrderOperationRequirementsCreateForBoMRequirements(BxPPSDALModule dal, BxDBConnectionParams session, ProductTreeOperationResourceRequirementsObjectList bomReqTable, ProductionOrders_LinesObjectRow prodOrderLine) {
            var opReqTable = new ProductionOrderOperationResourceRequirementsObjectList();
            string opReqSeqBlockStart, opReqSeqBlockEnd;
            // Same block reservation and code assignment as the parameter copy, with one sequence
            // value per requirement row.
            BxPPS_BLLModulesManager.Get(session).GetSequenceService().GetBlock(bomReqTable.Count, out opReqSeqBlockStart, out opReqSeqBlockEnd);
            foreach (var bomReqRow in bomReqTable) {
                var opReqRow = new ProductionOrderOperationResourceRequirementsObjectRow();
                opReqRow.Code = opReqRow.Name = opReqSeqBlockStart;
                // Advances the reserved code so each requirement row gets a distinct Code and
                // Name.
                BxPPS_BLLModulesManager.Get(session).IncrementSequence(ref opReqSeqBlockStart);
                opReqRow.ProductionOrderOperationID = prodOrderLine.BxID;
                opReqRow.OperationCode = bomReqRow.OperationCode;
                opReqRow.ResourceType = bomReqRow.ResourceType;
                opReqRow.Feature = bomReqRow.Feature;
                opReqRow.SetupTimeInheritType = bomReqRow.SetupTimeInheritType;
                opReqRow.SetupTimeSnap = bomReqRow.SetupTimeSnap;
                opReqRow.SetupTimeOffset = bomReqRow.SetupTimeOffset;
                opReqRow.SetupTimeValue = bomReqRow.SetupTimeValue;
                opReqRow.JobTimeInheritType = bomReqRow.JobTimeInheritType;
                opReqRow.JobTimeSnap = bomReqRow.JobTimeSnap;
                opReqRow.JobTimeOffset = bomReqRow.JobTimeOffset;
                opReqRow.JobTimeValue = bomReqRow.JobTimeValue;
                opReqRow.TeardownTimeInheritType = bomReqRow.TeardownTimeInheritType;
                opReqRow.TeardownTimeSnap = bomReqRow.TeardownTimeSnap;
                opReqRow.TeardownTimeOffset = bomReqRow.TeardownTimeOffset;
                opReqRow.TeardownTimeValue = bomReqRow.TeardownTimeValue;
                opReqRow.PreferredWorkCenter = bomReqRow.PreferredWorkCenter;
                opReqRow.ProductionOrderDocEntry = prodOrderLine.DocumentAbsoluteEntrySBO;
                opReqRow.ProductionOrderDocLine = prodOrderLine.LineNumberSBO;
                opReqRow.ProductionOrderDocNum = prodOrderLine.DocNumberTrans;
                opReqRow.IsMandatoryResource = bomReqRow.IsMandatoryResource;
                opReqRow.SetupConstraintValue = bomReqRow.SetupConstraintValue;
                opReqRow.JobConstraintValue = bomReqRow.JobConstraintValue;
                opReqRow.TeardownConstraintValue = bomReqRow.TeardownConstraintValue;
                opReqRow.Amount = bomReqRow.Amount;
                opReqRow.IsNeededForSetup = bomReqRow.IsNeededForSetup;
                opReqRow.IsNeededForJob = bomReqRow.IsNeededForJob;
                opReqRow.IsNeededForTeardown = bomReqRow.IsNeededForTeardown;
                opReqTable.Add(opReqRow);
            }

            return opReqTable;
        }

        /// <summary>
        /// Builds requirement rows from operation master requirements instead of BoM requirements.
        /// Unlike the BoM copy, it does not set Amount, IsNeededForSetup, IsNeededForJob or
        /// IsNeededForTeardown, so those keep their defaults.
        /// </summary>
        protected virtual ProductionOrderOperationResourceRequirementsObjectList ProdOrderOperationRequirementsCreateForOperationResourceRequirements(BxPPSDALModule dal, BxDBConnectionParams session, OperationResourceRequirementsDataTable opReqTable, ProductionOrders_LinesObjectRow prodOrderLine) {
            var prodOpReqTable = new ProductionOrderOperationResourceRequirementsObjectList();
            string prodOpReqSeqBlockStart, prodOpReqSeqBlockEnd;
            // Reserves one sequence value per master requirement row before the loop.
            BxPPS_BLLModulesManager.Get(session).GetSequenceService().GetBlock(opReqTable.Count, out prodOpReqSeqBlockStart, out prodOpReqSeqBlockEnd);
            foreach (var opReqRow in opReqTable) {
                var prodOpReqRow = new ProductionOrderOperationResourceRequirementsObjectRow();
                prodOpReqRow.Code = prodOpReqRow.Name = prodOpReqSeqBlockStart;
                BxPPS_BLLModulesManager.Get(session).IncrementSequence(ref prodOpReqSeqBlockStart);
                prodOpReqRow.ProductionOrderOperationID = prodOrderLine.BxID;
                prodOpReqRow.OperationCode = opReqRow.OperationCode;
                prodOpReqRow.ResourceType = opReqRow.ResourceType;
                prodOpReqRow.Feature = opReqRow.Feature;
                prodOpReqRow.SetupTimeInheritType = opReqRow.SetupTimeInheritType;
                prodOpReqRow.SetupTimeSnap = opReqRow.SetupTimeSnap;
                prodOpReqRow.SetupTimeOffset = opReqRow.SetupTimeOffset;
                prodOpReqRow.SetupTimeValue = opReqRow.SetupTimeValue;
                prodOpReqRow.JobTimeInheritType = opReqRow.JobTimeInheritType;
                prodOpReqRow.JobTimeSnap = opReqRow.JobTimeSnap;
                prodOpReqRow.JobTimeOffset = opReqRow.JobTimeOffset;
                prodOpReqRow.JobTimeValue = opReqRow.JobTimeValue;
                prodOpReqRow.TeardownTimeInheritType = opReqRow.TeardownTimeInheritType;
                prodOpReqRow.TeardownTimeSnap = opReqRow.TeardownTimeSnap;
                prodOpReqRow.TeardownTimeOffset = opReqRow.TeardownTimeOffset;
                prodOpReqRow.TeardownTimeValue = opReqRow.TeardownTimeValue;
                prodOpReqRow.PreferredWorkCenter = opReqRow.PreferredWorkCenter;
                prodOpReqRow.ProductionOrderDocEntry = prodOrderLine.DocumentAbsoluteEntrySBO;
                prodOpReqRow.ProductionOrderDocLine = prodOrderLine.LineNumberSBO;
                prodOpReqRow.ProductionOrderDocNum = prodOrderLine.DocNumberTrans;
                prodOpReqRow.IsMandatoryResource = opReqRow.IsMandatoryResource;
                prodOpReqRow.SetupConstraintValue = opReqRow.SetupConstraintValue;
                prodOpReqRow.JobConstraintValue = opReqRow.JobConstraintValue;
                prodOpReqRow.TeardownConstraintValue = opReqRow.TeardownConstraintValue;
                prodOpReqTable.Add(prodOpReqRow);
            }

            return prodOpReqTable;
        }

        /// <summary>
        /// Copies BoM operation suppliers to the production order operation. A null or empty source
        /// list returns an empty list without reserving any sequence numbers.
        /// </summary>
        protected virtual ProductionOrderOperationSuppliersObjectList ProdOrderOperationSuppliersCreateForBoMSuppliers(BxPPSDALModule dal, BxIDALTransaction adoTx, ProductTreeOperationSuppliersObjectList bomSupTable, ProductionOrders_LinesObjectRow prodOrderLine) {
            var prodSupTable = new ProductionOrderOperationSuppliersObjectList();
            if (bomSupTable != null && bomSupTable.Count > 0) {
                // Only the first supplier row is used to find the BoM operation and, through its
                // main product code, the BoM header. The shared header quantity is then applied to
                // every supplier row.
                var bomOpRow = dal.ProductTreeOperationGetByCode(adoTx, bomSupTable[0].ProductTreeOperationID);
                var bomRow = ProductTreeGetByProductCodeInsideTransaction(dal, adoTx, bomOpRow.MainProductCode);

                string bomSupSeqBlockStart, bomSupSeqBlockEnd;
                BxPPS_BLLModulesManager.Get(adoTx.DBConnectionParams).GetSequenceService().GetBlock(bomSupTable.Count, out bomSupSeqBlockStart, out bomSupSeqBlockEnd);
                foreach (var bomSupRow in bomSupTable) {
                    var prodSupRow = new ProductionOrderOperationSuppliersObjectRow();
                    prodSupRow.Code = prodSupRow.Name = bomSupSeqBlockStart;
                    BxPPS_BLLModulesManager.Get(adoTx.DBConnectionParams).IncrementSequence(ref bomSupSeqBlockStart);
                    prodSupRow.ProductionOrderOperationID = prodOrderLine.BxID;
                    // Scales the supplier quantity to one unit of the BoM header quantity.
                    // Example: 50 planned for a BoM quantity of 10 gives 5. The same value is
                    // stored as PlannedQuantity and as SupplierRatio.
                    prodSupRow.PlannedQuantity = (bomSupRow.PlannedQuantity / bomRow.QuantitySBO);
                    prodSupRow.ProductionOrderDocEntry = prodOrderLine.DocumentAbsoluteEntrySBO;
                    prodSupRow.ProductionOrderDocNum = prodOrderLine.DocNumberTrans;
                    prodSupRow.SupplierRatio = (bomSupRow.PlannedQuantity / bomRow.QuantitySBO);
                    prodSupRow.SupplierCode = bomSupRow.SupplierCode;
                    // Reads the operation that ProdOrderOperationCreateForProdOrderLine attached
                    // to this line.
                    prodSupRow.OperationCode = prodOrderLine.ProductionOrdersOperation.OperationCode;
                    prodSupTable.Add(prodSupRow);
                }
            }

            return prodSupTable;
        }

        /// <summary>
        /// Builds at most one supplier row, taken from the operation item's main supplier. If the
        /// item has no main supplier, it returns an empty list.
        /// </summary>
        protected virtual ProductionOrderOperationSuppliersObjectList ProdOrderOperationSupplierCreateDefaultIfPossible(BxPPSDALModule dal, BxIDALTransaction adoTx, ItemsRow operationItem, ProductionOrders_LinesObjectRow prodOrderLine) {
            var prodSupTable = new ProductionOrderOperationSuppliersObjectList();

            if (!BxCoreUtility.IsEmpty(operationItem.MainsupplierSBO)) {
                // Looks up the business partner by card code so its name can be copied into
                // SupplierNameTrans.
                var supplierRow = dal.BusinessPartnerGet(adoTx, BxCoreUtility.ClauseEQ(Me.BusinessPartners.CardCodeSBOColumn, operationItem.MainsupplierSBO));
                // A main supplier code with no matching business partner stops creation with a
                // localized error instead of producing a nameless row.
                if (supplierRow == null) throw new Exception(L.NoSupplierFoundForCodeFormat(operationItem.MainsupplierSBO));

                var prodSupRow = new ProductionOrderOperationSuppliersObjectRow();
                // Only one row is created, so it takes a single next number instead of reserving a
                // block.
                prodSupRow.Code = prodSupRow.Name = BxPPS_BLLModulesManager.Get(adoTx.DBConnectionParams).GetSequenceService().GetNextNumber();
                prodSupRow.ProductionOrderOperationID = prodOrderLine.BxID;
                prodSupRow.ProductionOrderDocEntry = prodOrderLine.DocumentAbsoluteEntrySBO;
                prodSupRow.ProductionOrderDocNum = prodOrderLine.DocNumberTrans;
                prodSupRow.OperationCode = operationItem.ItemCodeSBO;
                // A default supplier starts with zero quantity and zero ratio, unlike BoM
                // suppliers whose values are derived from the BoM.
                prodSupRow.PlannedQuantity = 0.0m;
                prodSupRow.SupplierRatio = 0.0m;
                prodSupRow.SupplierCode = operationItem.MainsupplierSBO;
                prodSupRow.SupplierNameTrans = supplierRow.CardNameSBO;
                prodSupTable.Add(prodSupRow);
            }

            return prodSupTable;
        }

        /// <summary>
        /// Overload that forwards to the three-argument version with false as its last argument.
        /// </summary>
        [InterfaceForPDCImporter]
        public virtual ProductionOrdersRow ProdOrderGetByDocEntryWithProdOrderLines(BxDBConnectionParams session, int docEntry) {
            return ProdOrderGetByDocEntryWithProdOrderLines(session, docEntry, false);
        }
    }
}
