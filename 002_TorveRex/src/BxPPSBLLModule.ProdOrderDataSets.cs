/*
 * Reads production orders and turns bill-of-materials lines into production order lines. Lookups
 * by DocEntry, BxID or status build one equality clause and pass it to ProdOrderQuery. The
 * work-center lookup builds its own SQL subquery over resource allocations inside a read-only
 * transaction and returns an object list. InitializeProdOrderLineFromBoMLineNew copies a BOM line
 * into an order line and gives it and its child rows IDs, either from the global sequence or from
 * a caller range (reqSeqStart up to reqSeqMax) that is passed by ref and advanced in place. For
 * Operation rows it builds the operation with its resource requirements, parameters, suppliers and
 * cost amounts, and it scales quantities by the header's planned and base quantities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Reflection;

using BxLib;
using BxLibCore;
using BxDALInterfaces;
using BxPPSDALModules;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using BxPPS_BLL;
using BxPPS_DAL;

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {
        /// <summary>
        /// Builds the clause DocEntry = docEntry and runs it through the two-argument
        /// ProdOrderQuery, which passes no virtual production orders.
        /// </summary>
        public virtual BxProdOrderDataSet ProdOrderGetByDocEntryDSet(BxDBConnectionParams session, int docEntry)
        {
            return ProdOrderQuery(session, ClauseEQ(BxPPSDataSet.Me.ProductionOrders.DocEntryColumn, docEntry));
        }

        /// <summary>
        /// Same as the DocEntry lookup, but the equality clause compares the BxID column with the
        /// given string.
        /// </summary>
        public virtual BxProdOrderDataSet ProdOrderGetByBxIDDSet(BxDBConnectionParams session, String BxID)
        {
            return ProdOrderQuery(session, ClauseEQ(BxPPSDataSet.Me.ProductionOrders.BxIDColumn, BxID));
        }

        /// <summary>
        /// Selects orders whose Status column equals "P". The virtual production orders are passed
        /// unchanged to the three-argument ProdOrderQuery, together with that clause.
        /// </summary>
        public virtual BxProdOrderDataSet ProdOrderQueryIfPlannedDSet(BxDBConnectionParams session, BxPPSDataObjectSet.ProductionOrdersObjectList virtualProductionOrders)
        {
            return ProdOrderQuery(session, ClauseEQ(BxPPSDataSet.Me.ProductionOrders.StatusColumn, "P"), virtualProductionOrders);
        }

        /// <summary>
        /// Selects orders whose Status column equals "R". It goes through the two-argument
        /// overload, so no virtual orders are added.
        /// </summary>
        public virtual BxProdOrderDataSet ProdOrderQueryIfReleasedDSet(BxDBConnectionParams session)
        {
            return ProdOrderQuery(session, ClauseEQ(BxPPSDataSet.Me.ProductionOrders.StatusColumn, "R"));
        }

        /// <summary>
        /// Returns the orders whose SBO status is Released and that have at least one resource
        /// allocation on one of the given work centers. That allocation must have a DateTo at or
        /// after fromTime and be of type DoubleAllocation or Reserved. The result is sorted by
        /// DocNum.
        /// </summary>
        public virtual BxPPSDataObjectSet.ProductionOrdersObjectList ProdOrdersQueryUsingWorkCenters(BxDBConnectionParams session, List<string> workCenterCodes, DateTime fromTime)
        {
            // The DAL module is taken for this session and disposed when the using block ends,
            // after the transaction has been disposed.
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                // A read-only transaction. It is committed when the query succeeds and rolled back
                // on any exception before the exception is passed on.
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        // Joins the codes into one comma-separated list of SQL literals. The
                        // separator goes before every code except the first, so two codes give "a,
                        // b" in their ToSQLString form.
                        String workCenterCodesString = "";
                        foreach (String workCenterCode in workCenterCodes)
                        {
                            if (workCenterCodesString != "") workCenterCodesString += ", ";
                            workCenterCodesString += workCenterCode.ToSQLString();
                        }
                        // The integer values of the two allowed allocation types, joined by ", "
                        // for the IN list in the subquery.
                        String validStates = "" + BxPPSDataSet.VVAllocationType.ToInt(BxPPSDataSet.VVAllocationTypeEnum.DoubleAllocation) + ", " + BxPPSDataSet.VVAllocationType.ToInt(BxPPSDataSet.VVAllocationTypeEnum.Reserved);
                        // The resulting filter reads DocEntry IN (SELECT DISTINCT
                        // ProductionOrderDocEntry FROM ResourceAllocation WHERE DateTo >= fromTime
                        // AND WorkCenterCode IN (codes) AND AllocationType IN (types)) AND
                        // ProductionOrderStatusSBO = Released. DISTINCT returns each order once,
                        // even when it has several matching allocations.
                        String where = BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ProductionOrders.DocEntryColumn) + " IN (SELECT DISTINCT " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.ProductionOrderDocEntryColumn) + " FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ResourceAllocation) + "  WHERE " + ClauseGE(BxPPSDataSet.Me.ResourceAllocation.DateToColumn, fromTime) + " AND " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.WorkCenterCodeColumn) + " IN (" + workCenterCodesString + ")" + "  AND " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceAllocation.AllocationTypeColumn) + " IN (" + validStates + ") )" + " AND " + ClauseEQ(BxPPSDataSet.Me.ProductionOrders.ProductionOrderStatusSBOColumn, BxPPSDataSet.VVProductionOrderStatus.ToString(BxPPSDataSet.VVProductionOrderStatusEnum.Released));
                        String orderBy = BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ProductionOrders.DocNumColumn);
                        // The where and order-by strings are passed to the typed table query,
                        // which fills a ProductionOrdersDataTable.
                        BxPPSDataSet.ProductionOrdersDataTable prodOrdersDataTable = tx.QueryDataTable<BxPPSDataSet.ProductionOrdersDataTable>(where, orderBy);
                        BxPPSDataObjectSet.ProductionOrdersObjectList result = new BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrdersObjectList();
                        // Every property is loaded into the object list. The data table is then
                        // cleared and disposed, so the returned list does not depend on it.
                        result.LoadFromDataTableWithAllProperties(prodOrdersDataTable);
                        BxPPSDataSet.ClearDisposeNullDataTable(prodOrdersDataTable);
                        // The read-only transaction is committed, which ends it before the result
                        // is returned.
                        tx.Commit();
                        return result;
                    }
                    catch (Exception exp)
                    {
                        // After the rollback, callers get a plain Exception with the same message.
                        // The original exception is kept as its InnerException, so its specific
                        // type is only reachable there.
                        tx.Rollback();
                        throw new Exception(exp.Message, exp);
                    }
                }
            }
        }
        /// <summary>
        /// Convenience overload. It passes null for bomRow and mainProdItemRow, so the full
        /// overload loads both by lookup when an Operation row needs them.
        /// </summary>
        public void InitializeProdOrderLineFromBoMLineNew(
            BxDBConnectionParams session,
            BxPPSDataObjectSet.ProductTrees_LinesObjectRow bomLine,
            ref BxPPSDataObjectSet.ProductionOrders_LinesObjectRow prodOrderLine,
            BxPPSDataObjectSet.ProductionOrdersObjectRow poHeader,
            String mainProductCode,
            String objEntry,
            ref String reqSeqStart,    // Parameter auf den Anfangswert der Sequenz vom Aufrufer setzen. Als Ausgabeparameter: nächster verfügbarer Wert
            String reqSeqMax,
            bool allocSeqs,
            bool needtoFillRequestDescriptions)
        {
            // Because reqSeqStart is passed on by ref, the caller's variable is advanced by the
            // full overload exactly as if it had called that overload directly.
            InitializeProdOrderLineFromBoMLineNew(session, bomLine, ref prodOrderLine, poHeader,
                mainProductCode, objEntry, ref reqSeqStart, reqSeqMax, allocSeqs,
                needtoFillRequestDescriptions, null, null);


        }
        /// <summary>
        /// Fills prodOrderLine from bomLine. It first copies the common fields and assigns the line
        /// ID. It then branches on the row type: Operation rows get a full operation object,
        /// stock-like rows get quantities scaled to the header, and Dimension and Sum rows get
        /// nothing more. A null poHeader skips all header-dependent steps. The IDs of the line and
        /// its child rows all come from the same source, in order: line first, then resource
        /// requirements, parameters and suppliers.
        /// </summary>
        public void InitializeProdOrderLineFromBoMLineNew(
            BxDBConnectionParams session,
            BxPPSDataObjectSet.ProductTrees_LinesObjectRow bomLine,
            ref BxPPSDataObjectSet.ProductionOrders_LinesObjectRow prodOrderLine,
            BxPPSDataObjectSet.ProductionOrdersObjectRow poHeader,
            String mainProductCode,
            String objEntry,
            ref String reqSeqStart,    // Parameter auf den Anfangswert der Sequenz vom Aufrufer setzen. Als Ausgabeparameter: nächster verfügbarer Wert
            String reqSeqMax,
            bool allocSeqs,
            bool needtoFillRequestDescriptions,
            BxPPSDataObjectSet.ProductTreesObjectRow bomRow,
            BxPPSDataSet.ItemsRow mainProdItemRow
            )
        {
            // We send an object even for non-ProdOrders, so we need to check in this if we have an actual ProdOrder.
            if (poHeader != null)
            {
                // The header checks reject zero and negative values. Both quantities are later
                // used as divisors or multipliers, and a zero BaseQuantity would make the scaling
                // below throw DivideByZeroException.
                if (poHeader.BaseQuantity <= 0.0m)
                    throw new Exception("Base Quantity must be greater than zero");

                if (poHeader.PlannedQuantitySBO <= 0.0m)
                    throw new Exception("Planned Quantity must be greater than zero");
            }

            // SBO Values
            // Warehouse
            prodOrderLine.WarehouseSBO = bomLine.WarehouseSBO;

            // Item No
            prodOrderLine.ItemNoSBO = bomLine.ItemCodeSBO;

            // Image
            prodOrderLine.RowImage = bomLine.RowImage;

            // MilestoneGroup: Leave empty, so the Milestones are applied only to the Operation
            prodOrderLine.MilestoneGroup = "";
            // RowType is copied here, and the switch below reads it from the order line, not from
            // the BOM line.
            prodOrderLine.MilestoneType = bomLine.MilestoneType;

            prodOrderLine.RowType = bomLine.RowType;

            // This is the unscaled BOM quantity. For StockItem, Setup, Teardown, ByProduct and
            // Scrap rows with a header, it is overwritten below by the quantity divided by the
            // header's BaseQuantity.
            prodOrderLine.BaseQuantitySBO = bomLine.QuantitySBO;

            // With allocSeqs the line takes objEntry as its BxID, but only when objEntry converts
            // to a value of zero or more. Otherwise BxID is left as it was.
            if (allocSeqs)
            {
                if (BxPPS_BLLModulesManager.Get(session).SequenceToLong(objEntry) >= 0L)
                    prodOrderLine.BxID = objEntry;
            }
            else
            {
                // Without allocSeqs, the caller's range is used only when reqSeqMax converts to a
                // positive value. Otherwise BxID is not set here.
                if (BxPPS_BLLModulesManager.Get(session).SequenceToLong(reqSeqMax) > 0L) // check isn't null or otherwise irrelevant value
                {
                    // The check throws only when max is below start, so a start equal to max is
                    // still accepted and max is the last usable value.
                    if (BxPPS_BLLModulesManager.Get(session).SequenceToLong(reqSeqMax) < BxPPS_BLLModulesManager.Get(session).SequenceToLong(reqSeqStart))
                        throw new Exception(BxPPSLocalization.L.SequenceMaximumIsReachedForSequenceStartFormat(reqSeqMax, reqSeqStart));
                    // The current start value is used before it is advanced. The same ref counter
                    // then feeds the requirement, parameter and supplier IDs below, so they follow
                    // the line's ID in sequence.
                    prodOrderLine.BxID = reqSeqStart;
                    BxPPS_BLLModulesManager.Get(session).IncrementSequence(ref reqSeqStart);
                }
            }


            // The switch reads the row type copied from the BOM line. Any type not listed here
            // throws in the default branch.
            switch (prodOrderLine.RowType)
            {
                // A Normal row (value 24) is stored on the order as a StockItem. It then goes on to
                // the StockItem case below, so its quantities are scaled in the same way.
                case BxPPSDataSet.VVBOMRowTypeEnum.Normal: // value = 24
                    prodOrderLine.RowType = BxPPSDataSet.VVBOMRowTypeEnum.StockItem;
                    goto case BxPPSDataSet.VVBOMRowTypeEnum.StockItem;

                // Dimension rows keep only the common fields already copied above.
                case BxPPSDataSet.VVBOMRowTypeEnum.Dimension:
                    break;

                case BxPPSDataSet.VVBOMRowTypeEnum.Operation:

                    // Operation rows need the BOM line's Operation object, because every field of
                    // the order operation comes from it.
                    if (bomLine.Operation == null)
                        throw new Exception(BxPPSLocalization.L.OperationObjectIsNotInitializedForBoMLineFormat(bomLine.ItemCodeSBO, bomLine.BxID));
                    // A new operation object replaces whatever the order line held before.
                    prodOrderLine.ProductionOrdersOperation = new BxPPSDataObjectSet.ProductionOrderOperationObjectRow();
                    BxPPSDataObjectSet.ProductionOrderOperationObjectRow prodOrderOp = prodOrderLine.ProductionOrdersOperation;
                    BxPPSDataObjectSet.ProductTreeOperationObjectRow bomOp = bomLine.Operation;

                    // bomRow is looked up by the operation's main product code only when the
                    // caller gave none. Its QuantitySBO is the divisor for the supplier and
                    // in-house ratios below, so a value of zero makes those divisions throw
                    // DivideByZeroException.
                    if (bomRow == null)
                        bomRow = ProductTreeGetByProductCode(session, bomOp.MainProductCode);
                    decimal bomQuantity = bomRow.QuantitySBO;

                    // The operation's Name and Code both equal the line's BxID. Child rows point
                    // back to the operation through this Code, set in ProductionOrderOperationID.
                    prodOrderOp.Name = prodOrderOp.Code = prodOrderLine.BxID;
                    if (poHeader != null)
                    {
                        // Empty header keys are stored as the NULL_Int marker instead of being
                        // copied. The child rows later take these same values from the operation.
                        if (!poHeader.AbsoluteEntrySBO.IsEmpty())
                            prodOrderOp.ProductionOrderDocEntry = poHeader.AbsoluteEntrySBO;
                        else
                            prodOrderOp.ProductionOrderDocEntry = BxCoreUtility.NULL_Int;

                        if (!poHeader.DocumentNumberSBO.IsEmpty())
                            prodOrderOp.ProductionOrderDocNum = poHeader.DocumentNumberSBO;
                        else
                            prodOrderOp.ProductionOrderDocNum = BxCoreUtility.NULL_Int;
                        prodOrderOp.PlannedQuantity = poHeader.PlannedQuantitySBO;
                    }

                    // The times, parallel and overlap settings, allocation window and outsourcing
                    // settings are copied one to one from the BOM operation.
                    prodOrderOp.OperationTimeUoM = bomOp.OperationTimeUoM;
                    prodOrderOp.SetupTimeInSeconds = bomOp.SetupTimeInSeconds;
                    prodOrderOp.SafetyTimeInSeconds = bomOp.SafetyTimeInSeconds;
                    prodOrderOp.TeardownTimeInSeconds = bomOp.TeardownTimeInSeconds;
                    prodOrderOp.BeforeTimeInSeconds = bomOp.BeforeTimeInSeconds;
                    prodOrderOp.AfterTimeInSeconds = bomOp.AfterTimeInSeconds;
                    prodOrderOp.IsParallelOperation = bomOp.IsParallelOperation;
                    prodOrderOp.MaxParallelOperations = bomOp.MaxParallelOperations;
                    prodOrderOp.IsOverlappingOperation = bomOp.IsOverlappingOperation;
                    prodOrderOp.OverlappingQuantity = bomOp.OverlappingQuantity;
                    prodOrderOp.OverlappingTime = bomOp.OverlappingTime;
                    prodOrderOp.OperationBreak = bomOp.OperationBreak;
                    prodOrderOp.AllocationWindow = bomOp.AllocationWindow;
                    prodOrderOp.AllocationWindowUoM = bomOp.AllocationWindowUoM;
                    prodOrderOp.MinJobQuantity = bomOp.MinJobQuantity;
                    prodOrderOp.TimeUoMTrans = bomOp.TimeUoMTrans;
                    // MainProductCode comes from the parameter, not from the BOM operation, whose
                    // own MainProductCode is used only for the bomRow lookup.
                    prodOrderOp.MainProductCode = mainProductCode;
                    prodOrderOp.OperationCode = bomOp.OperationCode;
                    prodOrderOp.OperationName = bomOp.OperationName;
                    prodOrderOp.JobTimeInSeconds = bomOp.JobTimeInSeconds;
                    // A TimeBase of 0 on the BOM is stored as 1.0, so the order operation never
                    // carries a zero time base.
                    prodOrderOp.TimeBase = bomOp.TimeBase == 0 ? 1.0m : bomOp.TimeBase;
                    prodOrderOp.OperationDescription = bomOp.OperationDescription;
                    prodOrderOp.PictureName = bomOp.PictureName;
                    prodOrderOp.OutsourcingUoM = bomOp.OutsourcingUoM;
                    prodOrderOp.ItemsPerOutsourcingUnit = bomOp.ItemsPerOutsourcingUnit;
                    // A null integer lead time is stored as 0.
                    prodOrderOp.OutsourcingLeadTime = (bomOp.OutsourcingLeadTime.IsNullInt() ? 0 : bomOp.OutsourcingLeadTime);

                    // Builds one order requirement for each BOM requirement, in the BOM's order.
                    prodOrderOp.ResourceRequirements = new BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectList();
                    foreach (BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectRow bomorr in bomLine.Operation.ResourceRequirements)
                    {
                        BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectRow prodorr = new BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectRow();
                        // IDs follow the same two modes as the line. allocSeqs takes the next
                        // global sequence number. Otherwise the shared caller range is used, and
                        // when reqSeqMax is not positive the Name and Code stay unset.
                        if (allocSeqs)
                            prodorr.Name = prodorr.Code = GetNextSequenceNumber(session).ToString();
                        else
                        {
                            if (BxPPS_BLLModulesManager.Get(session).SequenceToLong(reqSeqMax) > 0L) // check isn't null or otherwise irrelevant value
                            {
                                if (BxPPS_BLLModulesManager.Get(session).SequenceToLong(reqSeqMax) < BxPPS_BLLModulesManager.Get(session).SequenceToLong(reqSeqStart))
                                    throw new Exception(BxPPSLocalization.L.SequenceMaximumIsReachedForSequenceStartFormat(reqSeqMax, reqSeqStart));
                                prodorr.Name = prodorr.Code = reqSeqStart.ToString();
                                BxPPS_BLLModulesManager.Get(session).IncrementSequence(ref reqSeqStart);
                            }
                        }
                        // Links the requirement to its operation through the operation's Code,
                        // which is the line's BxID.
                        prodorr.ProductionOrderOperationID = prodOrderOp.Code;
                        prodorr.OperationCode = bomorr.OperationCode;
                        prodorr.ResourceType = bomorr.ResourceType;
                        prodorr.Feature = bomorr.Feature;
                        prodorr.FeatureNameTrans = bomorr.FeatureNameTrans;
                        prodorr.SetupTimeInheritType = bomorr.SetupTimeInheritType;
                        prodorr.SetupTimeSnap = bomorr.SetupTimeSnap;
                        prodorr.SetupTimeOffset = bomorr.SetupTimeOffset;
                        prodorr.SetupTimeValue = bomorr.SetupTimeValue;
                        prodorr.JobTimeInheritType = bomorr.JobTimeInheritType;
                        prodorr.JobTimeSnap = bomorr.JobTimeSnap;
                        prodorr.JobTimeOffset = bomorr.JobTimeOffset;
                        prodorr.JobTimeValue = bomorr.JobTimeValue;
                        prodorr.TeardownTimeInheritType = bomorr.TeardownTimeInheritType;
                        prodorr.TeardownTimeSnap = bomorr.TeardownTimeSnap;
                        prodorr.TeardownTimeOffset = bomorr.TeardownTimeOffset;
                        prodorr.TeardownTimeValue = bomorr.TeardownTimeValue;
                        prodorr.PreferredWorkCenter = bomorr.PreferredWorkCenter;
                        prodorr.PreferredResourceNameTrans = bomorr.PreferredResourceNameTrans;

                        // The document keys are copied from the operation object as it stands.
                        // This method does not set ProductionOrderDocLineTrans, so the requirement
                        // gets whatever the new operation holds.
                        prodorr.ProductionOrderDocEntry = prodOrderOp.ProductionOrderDocEntry;
                        prodorr.ProductionOrderDocLine = prodOrderOp.ProductionOrderDocLineTrans;
                        prodorr.ProductionOrderDocNum = prodOrderOp.ProductionOrderDocNum;

                        prodorr.IsMandatoryResource = bomorr.IsMandatoryResource;
                        prodorr.SetupConstraintValue = bomorr.SetupConstraintValue;
                        prodorr.JobConstraintValue = bomorr.JobConstraintValue;
                        prodorr.TeardownConstraintValue = bomorr.TeardownConstraintValue;
                        prodorr.TimeUoMTrans = bomorr.TimeUoMTrans;
                        prodorr.ConstraintUoMTrans = bomorr.ConstraintUoMTrans;
                        prodorr.Amount = bomorr.Amount;
                        prodorr.IsNeededForSetup = bomorr.IsNeededForSetup;
                        prodorr.IsNeededForJob = bomorr.IsNeededForJob;
                        prodorr.IsNeededForTeardown = bomorr.IsNeededForTeardown;

                        prodOrderOp.ResourceRequirements.Add(prodorr);
                    }

                    // Parameters are kept in a typed DataTable, unlike the object lists used for
                    // requirements and suppliers. Rows are created from this table and added back
                    // to it.
                    prodOrderOp.Parameters = BxPPSDataSet.Me.NewProductionOrderOperationParametersDataTable();
                    if (bomLine.Operation.Parameters != null)
                    {
                        foreach (BxPPSDataSet.ProductTreeOperationParametersRow parameter in bomLine.Operation.Parameters)
                        {
                            // Deleted BOM parameters are skipped, so the IsDeleted value copied
                            // below is always false here.
                            if (parameter.IsDeleted)
                                continue;
                            BxPPSDataSet.ProductionOrderOperationParametersRow prodParameter = prodOrderOp.Parameters.NewProductionOrderOperationParametersRow();
                            if (allocSeqs)
                                prodParameter.Name = prodParameter.Code = GetNextSequenceNumber(session).ToString();
                            else
                            {
                                if (BxPPS_BLLModulesManager.Get(session).SequenceToLong(reqSeqMax) > 0L) // check isn't null or otherwise irrelevant value
                                {
                                    if (BxPPS_BLLModulesManager.Get(session).SequenceToLong(reqSeqMax) < BxPPS_BLLModulesManager.Get(session).SequenceToLong(reqSeqStart))
                                        throw new Exception(BxPPSLocalization.L.SequenceMaximumIsReachedForSequenceStartFormat(reqSeqMax, reqSeqStart));
                                    prodParameter.Name = prodParameter.Code = reqSeqStart.ToString();
                                    BxPPS_BLLModulesManager.Get(session).IncrementSequence(ref reqSeqStart);
                                }
                            }

                            prodParameter.ProductTreeOperationParameterCode = parameter.Code;
                            prodParameter.ProductionOrderOperationID = prodOrderOp.Code;
                            prodParameter.DefaultValue = parameter.DefaultValue;
                            prodParameter.IsDeleted = parameter.IsDeleted;
                            prodParameter.MaximumValue = parameter.MaximumValue;
                            prodParameter.MinimumValue = parameter.MinimumValue;
                            prodParameter.Number = parameter.Number;
                            prodParameter.OperationCode = parameter.OperationCode;
                            prodParameter.ParameterName = parameter.ParameterName;
                            prodParameter.PDCState = parameter.PDCState;
                            prodParameter.PDCStateMandatory = parameter.PDCStateMandatory;
                            prodParameter.QualityAssurance = parameter.QualityAssurance;
                            prodParameter.QualityAssuranceMandatory = parameter.QualityAssuranceMandatory;
                            prodParameter.Type = parameter.Type;
                            prodParameter.ValidValues = parameter.ValidValues;
                            prodOrderOp.Parameters.AddProductionOrderOperationParametersRow(prodParameter);
                        }
                    }

                    // Suppliers use the same ID modes as the requirements. The supplier list is
                    // created even when the BOM operation has no suppliers.
                    prodOrderOp.Suppliers = new BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectList();
                    if (bomLine.Operation.Suppliers != null)
                    {
                        foreach (BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectRow bomSupplier in bomLine.Operation.Suppliers)
                        {
                            BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectRow prodSupplier = new BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectRow();
                            if (allocSeqs)
                                prodSupplier.Name = prodSupplier.Code = GetNextSequenceNumber(session).ToString();
                            else
                            {
                                if (BxPPS_BLLModulesManager.Get(session).SequenceToLong(reqSeqMax) > 0L) // check isn't null or otherwise irrelevant value
                                {
                                    if (BxPPS_BLLModulesManager.Get(session).SequenceToLong(reqSeqMax) < BxPPS_BLLModulesManager.Get(session).SequenceToLong(reqSeqStart))
                                        throw new Exception(BxPPSLocalization.L.SequenceMaximumIsReachedForSequenceStartFormat(reqSeqMax, reqSeqStart));
                                    prodSupplier.Name = prodSupplier.Code = reqSeqStart.ToString();
                                    BxPPS_BLLModulesManager.Get(session).IncrementSequence(ref reqSeqStart);
                                }
                            }

                            // Both values are per-unit ratios of the BOM quantity. With a BOM
                            // quantity of 10 and a supplier quantity of 4, both are 0.4. When a
                            // header exists, they are later passed to the supplier recalculation.
                            prodSupplier.SupplierRatio = bomSupplier.PlannedQuantity / bomQuantity;
                            prodSupplier.PlannedQuantity = bomSupplier.PlannedQuantity / bomQuantity;
                            prodSupplier.ProductionOrderDocEntry = prodOrderOp.ProductionOrderDocEntry;
                            prodSupplier.ProductionOrderDocNum = prodOrderOp.ProductionOrderDocNum;
                            prodSupplier.SupplierCode = bomSupplier.SupplierCode;
                            prodSupplier.SupplierNameTrans = bomSupplier.SupplierNameTrans;
                            prodSupplier.OperationCode = prodOrderOp.OperationCode;

                            prodOrderOp.Suppliers.Add(prodSupplier);
                        }
                    }
                    if (poHeader != null)
                    {
                        // The in-house share is scaled to the order. With a planned quantity of
                        // 50, an in-house quantity of 8 and a BOM quantity of 10, the result is 50
                        // × 0.8 = 40.
                        prodOrderOp.InHouseQuantity = poHeader.PlannedQuantitySBO * (bomOp.InHouseQuantity / bomQuantity);
                    }
                    // The ratio is stored even without a header. With the numbers above it is 0.8.
                    prodOrderOp.InHouseRatio = bomOp.InHouseQuantity / bomQuantity;
                    prodOrderOp.IsOutsourced = bomOp.IsOutsourced;
                    // The cost amounts are copied only when the BOM operation has any. Otherwise
                    // the order operation's CostAmounts is left unchanged.
                    CopyCostDataFromBOMLineToProdOrderOperation(bomLine.Operation, prodOrderOp);

                    // The main product item is loaded whenever none was given, but its
                    // ProductionMultiple is used only in the header case below.
                    if (mainProdItemRow == null)
                        mainProdItemRow = ItemsGetByItemCode(session, mainProductCode);

                    // Recalculates the supplier quantities from the order's planned quantity and
                    // the item's production multiple. Without a header, the supplier values stay
                    // at the per-unit ratios set above.
                    if (poHeader != null)
                        ProdOrderOperation_ReCalculateOperationSupplierQuantities(prodOrderOp, poHeader.PlannedQuantitySBO, mainProdItemRow.ProductionMultiple);
                    break;

                case BxPPSDataSet.VVBOMRowTypeEnum.Sum:
                    // Nothing to do for sums. Their role is only for informative purposes on how the Operations are formed (i.e. Operation 0010 has as general sum Assembly)
                    break;

                // Stock, setup and teardown rows are scaled to the header. With a planned quantity
                // of 100, a base quantity of 4 and a BOM quantity of 8, the line gets a planned
                // quantity of 25 and a base quantity of 2. Without a header, they keep the values
                // copied earlier.
                case BxPPSDataSet.VVBOMRowTypeEnum.StockItem:
                case BxPPSDataSet.VVBOMRowTypeEnum.Setup:
                case BxPPSDataSet.VVBOMRowTypeEnum.Teardown:
                    if (poHeader != null)
                    {
                        prodOrderLine.PlannedQuantitySBO = poHeader.PlannedQuantitySBO / poHeader.BaseQuantity;
                        prodOrderLine.BaseQuantitySBO = bomLine.QuantitySBO / poHeader.BaseQuantity;
                    }
                    break;

                case BxPPSDataSet.VVBOMRowTypeEnum.ByProduct:
                case BxPPSDataSet.VVBOMRowTypeEnum.Scrap:
                    if (poHeader != null)
                    {
                        // By-products and scrap use the same scaling with a negative planned
                        // quantity, so the example above gives -25. The base quantity stays
                        // positive.
                        prodOrderLine.PlannedQuantitySBO = -poHeader.PlannedQuantitySBO / poHeader.BaseQuantity;
                        prodOrderLine.BaseQuantitySBO = bomLine.QuantitySBO / poHeader.BaseQuantity;
                    }
                    break;

                // Every row type not handled above is rejected with a localized message naming the
                // type.
                default:
                    throw new Exception(BxPPSLocalization.L.UnknownRowTypeFormat(prodOrderLine.RowType));
            }
        }

        /// <summary>
        /// Copies each cost amount by routing it through a new row in the shared MaCCCostAmount
        /// table. Each object is saved into a new row, the row is given the source's Added or
        /// Modified state, a new object is loaded from it, and the row is then removed. The copy
        /// keeps the change state, no rows are left in the shared table, and the copy is detached
        /// from the BOM operation.
        /// </summary>
        protected void CopyCostDataFromBOMLineToProdOrderOperation(BxPPSDataObjectSet.ProductTreeOperationObjectRow productTreeOperationRow, BxPPSDataObjectSet.ProductionOrderOperationObjectRow prodOrderOper)
        {
            // Copy the CostAmount Data object
            if (productTreeOperationRow.CostAmounts != null)
            {
                // A fresh list replaces any cost amounts the order operation already had.
                prodOrderOper.CostAmounts = new BxPPSDataObjectSet.MaCCCostAmountObjectList();
                foreach (BxPPSDataObjectSet.MaCCCostAmountObjectRow bomCostAmounts in productTreeOperationRow.CostAmounts)
                {
                    BxPPSDataObjectSet.MaCCCostAmountObjectRow prodCostAmounts = new BxPPSDataObjectSet.MaCCCostAmountObjectRow();
                    // Save to PPSDAtaSet table
                    BxPPSDataSet.MaCCCostAmountRow newMaCCCostAmountRow = BxPPSDataSet.Me.MaCCCostAmount.NewMaCCCostAmountRow();
                    // Every property of the BOM cost object is written into the new typed row
                    // before it is added to the shared table.
                    bomCostAmounts.SaveToDataRowWithAllProperties(newMaCCCostAmountRow);
                    BxPPSDataSet.Me.MaCCCostAmount.AddMaCCCostAmountRow(newMaCCCostAmountRow);
                    // Update the MaCC PPSDataSet table
                    if (bomCostAmounts.RowState == DataRowState.Added)
                        newMaCCCostAmountRow.SetRowStateAddedOrModified(false);
                    else
                        if (bomCostAmounts.RowState == DataRowState.Modified)
                            newMaCCCostAmountRow.SetRowStateAddedOrModified(true);
                    // Release from ProductTreeOperation and add to the prodOrderOper
                    prodCostAmounts.LoadFromDataRowWithAllProperties(newMaCCCostAmountRow);
                    // In ADO.NET, deleting a row in the Added state detaches it at once. A row in
                    // any other state becomes Deleted, and AcceptChanges then removes it, so the
                    // shared table ends as it began.
                    newMaCCCostAmountRow.Delete();
                    if (newMaCCCostAmountRow.RowState == DataRowState.Deleted) newMaCCCostAmountRow.AcceptChanges();
                    newMaCCCostAmountRow = null;
                    // The reference back to the BOM operation is cleared so the copy belongs only
                    // to the order operation.
                    prodCostAmounts.ProductTreeOperation = null;
                    prodOrderOper.CostAmounts.Add(prodCostAmounts);
                }
            }
        }

        /// <summary>
        /// Two-argument form used by the DocEntry, BxID and released lookups. It passes null for
        /// the virtual production orders.
        /// </summary>
        public BxProdOrderDataSet ProdOrderQuery(BxDBConnectionParams session, String filter)
        {
            return ProdOrderQuery(session, filter, null /*virtualProductionOrders*/);
        }
    }
}
