/*
 * Business-logic code for production orders that classifies order lines, writes operations and
 * their child records, and converts MRP quantities into signed deltas. Each public entry point
 * opens a DAL module and an ADO.NET transaction, does its work through methods that take that
 * transaction, commits on success, and rolls back and rethrows on any exception, so no partial
 * write stays behind. For an order, line row types and tree images are fixed first from item
 * master data, then the order and lines are saved, and only then are operation records inserted
 * for lines classified as operations. New operation child rows are numbered from blocks reserved
 * in the sequence service.
 */
#region Using directives

using BxDALInterfaces;
using BxLibCore;
using BxPPSDALModules;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using System;
using System.Collections.Generic;
using System.IO;
using TxDataSets;
using BxPPS_BLL;
using BxPPS_DAL;
using BxPPSLocalization;
using static BxPPSDataSets.BxPPSDataSet;
using static BxPPSDataSets.DataObjects.BxPPSDataObjectSet;

#endregion

namespace TorveRex
{
	public partial class BxPPSBLLModule : BxBLLModule
	{
        /// <summary>
        /// Reclassifies every line of the order from its item's role, inventory flag,
        /// unfinished/phantom flags, procurement method and planned quantity sign, saves the order
        /// with its lines, then inserts an operation record for each operation line, all in one
        /// transaction. On any failure the transaction is rolled back and a new exception is thrown
        /// whose message holds the document number, absolute entry, product, original message and
        /// stack trace; the original exception is not attached as InnerException.
        /// </summary>
        public virtual void ProdOrderFixupSBOCreated(BxDBConnectionParams session, ProductionOrdersObjectRow prodOrder, BxDictionary<int, KeyValuePair<int, string>> errors)
		{
            // Both the DAL module and the transaction are disposed by the using blocks, and the
            // transaction is opened before the try, so the catch can always roll it back.
            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETTransaction(dal, session))
                {
                    try
                    {
                        //---Set Images on Rows---
                        string resPath = "treeviewimg";
                        // Images are stored as relative paths under the resource folder and
                        // compared later by exact string, so a line image counts as correct only
                        // if it equals one of these combined paths.
                        string byProductImg = System.IO.Path.Combine(resPath, this.PICPATH_ByProductIcon);
                        string costImg = System.IO.Path.Combine(resPath, this.PICPATH_CostIcon);
                        string matlImg = System.IO.Path.Combine(resPath, this.PICPATH_MaterialIcon);
                        string matlMakeImg = System.IO.Path.Combine(resPath, this.PICPATH_MaterialMakeIcon);
                        string operImg = System.IO.Path.Combine(resPath, this.PICPATH_OperationIcon);
                        string operOutImg = System.IO.Path.Combine(resPath, this.PICPATH_OperationOutsourcedIcon);
                        string operErrImg = System.IO.Path.Combine(resPath, this.PICPATH_OperationErrorIcon);
                        string phantomImg = System.IO.Path.Combine(resPath, this.PICPATH_PhantomIcon);
                        string unfinishedMatlImg = System.IO.Path.Combine(resPath, this.PICPATH_UnfinishedMaterialIcon);
                        string unfinishedProdImg = System.IO.Path.Combine(resPath, this.PICPATH_UnfinishedProductIcon);

                        // Each distinct item code is collected once, so the item query receives no
                        // duplicates even when several lines use the same item.
                        List<string> itemCodesToSearch = new System.Collections.Generic.List<string>();
                        foreach (ProductionOrders_LinesObjectRow prodOrderLine in prodOrder.ProductionOrders_Lines)
                        {
                            string itemCode = prodOrderLine.ItemNoSBO;
                            if (!itemCodesToSearch.Contains(itemCode))
                                itemCodesToSearch.Add(itemCode);
                        }

                        var items = ItemsQueryByItemCodes(session, itemCodesToSearch);
                        // Only the first item returned for a code is kept, and lookups go through
                        // the comparer supplied by BxCoreUtility.
                        BxDictionary<string, BxPPSDataSets.BxPPSDataSet.ItemsRow> itemDic = new BxDictionary<string, BxPPSDataSets.BxPPSDataSet.ItemsRow>(BxCoreUtility.DictionaryEqualityComparer);
                        foreach (BxPPSDataSets.BxPPSDataSet.ItemsRow item in items)
                        {
                            if (!itemDic.ContainsKey(item.ItemCodeSBO))
                                itemDic.Add(item.ItemCodeSBO, item);
                        }

                        foreach (ProductionOrders_LinesObjectRow prodOrderLine in prodOrder.ProductionOrders_Lines)
                        {
                            var item = itemDic[prodOrderLine.ItemNoSBO];
                            // An operation line keeps its current image if it is already of type
                            // Operation and shows the normal, error or outsourced operation image;
                            // anything else is reset to Operation with the normal image, so error
                            // and outsourced markers set elsewhere survive.
                            if (item.ItemRole == VVItemRoleEnum.Operation)
                            {
                                if (prodOrderLine.RowType != VVBOMRowTypeEnum.Operation || (prodOrderLine.RowImage != operImg && prodOrderLine.RowImage != operErrImg && prodOrderLine.RowImage != operOutImg))
                                {
                                    prodOrderLine.RowType = VVBOMRowTypeEnum.Operation;
                                    prodOrderLine.RowImage = operImg;
                                }
                            }
                            else
                            {
                                // Inventory items are split by the sign of the planned quantity:
                                // an unfinished product with quantity above zero becomes
                                // MatlToMake, and one with zero or less becomes UnfinishedProduct;
                                // any other inventory item becomes ByProduct when the quantity is
                                // below zero, else Material.
                                if (item.InventoryItemSBO)
                                {
                                    if (item.IsUnfinishedProduct)
                                    {
                                        if (prodOrderLine.PlannedQuantitySBO > 0.0M)
                                        {
                                            if (prodOrderLine.RowType != VVBOMRowTypeEnum.MatlToMake || prodOrderLine.RowImage != unfinishedMatlImg)
                                            {
                                                prodOrderLine.RowType = VVBOMRowTypeEnum.MatlToMake;
                                                prodOrderLine.RowImage = unfinishedMatlImg;
                                            }
                                        }
                                        else
                                        {
                                            if (prodOrderLine.RowType != VVBOMRowTypeEnum.UnfinishedProduct || prodOrderLine.RowImage != unfinishedProdImg)
                                            {
                                                prodOrderLine.RowType = VVBOMRowTypeEnum.UnfinishedProduct;
                                                prodOrderLine.RowImage = unfinishedProdImg;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (prodOrderLine.PlannedQuantitySBO < 0.0M)
                                        {
                                            if (prodOrderLine.RowType != VVBOMRowTypeEnum.ByProduct || prodOrderLine.RowImage != byProductImg)
                                            {
                                                prodOrderLine.RowType = VVBOMRowTypeEnum.ByProduct;
                                                prodOrderLine.RowImage = byProductImg;
                                            }
                                        }
                                        else
                                        {
                                            // A line already typed Material or ConstraintMutex
                                            // keeps its type and image here; ConstraintMutex lines
                                            // are not touched again, while Material lines get
                                            // their image from the procurement step below.
                                            if (prodOrderLine.RowType != VVBOMRowTypeEnum.Material
                                                && prodOrderLine.RowType != VVBOMRowTypeEnum.ConstraintMutex)
                                            {
                                                prodOrderLine.RowType = VVBOMRowTypeEnum.Material;
                                                prodOrderLine.RowImage = matlImg;
                                            }
                                        }
                                    }
                                    // Material rows are refined by procurement method: Make gives
                                    // the make-material image, Buy the plain material image, and
                                    // any other method leaves the image as it was, e.g. an
                                    // existing Material row with an unrelated image keeps it.
                                    if (prodOrderLine.RowType == VVBOMRowTypeEnum.Material)
                                    {
                                        if (item.ProcurementMethodSBO == BxPPSDataSets.BxPPSDataSet.VVProcurementMethodEnum.Make)
                                        {
                                            if (prodOrderLine.RowImage != matlMakeImg)
                                            {
                                                prodOrderLine.RowImage = matlMakeImg;
                                            }
                                        }
                                        else if (item.ProcurementMethodSBO == BxPPSDataSets.BxPPSDataSet.VVProcurementMethodEnum.Buy)
                                        {
                                            if (prodOrderLine.RowImage != matlImg)
                                            {
                                                prodOrderLine.RowImage = matlImg;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Non-inventory items become Phantom if flagged as phantom,
                                    // otherwise Cost.
                                    if (item.IsPhantomSBO)
                                    {
                                        if (prodOrderLine.RowType != VVBOMRowTypeEnum.Phantom || prodOrderLine.RowImage != phantomImg)
                                        {
                                            prodOrderLine.RowType = VVBOMRowTypeEnum.Phantom;
                                            prodOrderLine.RowImage = phantomImg;
                                        }
                                    }
                                    else
                                    {
                                        if (prodOrderLine.RowType != VVBOMRowTypeEnum.Cost || prodOrderLine.RowImage != costImg)
                                        {
                                            prodOrderLine.RowType = VVBOMRowTypeEnum.Cost;
                                            prodOrderLine.RowImage = costImg;
                                        }
                                    }
                                }
                            }
                        }

                        // The order and its reclassified lines are written before any operation
                        // insert, and problems reported by the DAL are collected in the caller's
                        // errors dictionary.
                        dal.ProdOrderUpdateProdOrderAndLines(tx, prodOrder, false, errors);

                        // The loop reads row types after reclassification, so lines just changed
                        // to Operation also get an operation record, and the six-argument overload
                        // is called with every create flag true, cost amounts included.
                        foreach (ProductionOrders_LinesObjectRow prodOrderLine in prodOrder.ProductionOrders_Lines)
                            if (prodOrderLine.RowType == VVBOMRowTypeEnum.Operation)
                            {
                                ProdOrderOperationCreateNew(tx, prodOrderLine.ProductionOrdersOperation, true, true, true, true);
                            }

                        // Commit happens only after the order update and all operation inserts
                        // have succeeded.
                        tx.Commit();
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        // The message carries the original text and stack trace because the
                        // original exception is not passed as the inner exception here.
                        Exception ex1 = new Exception(String.Format("ProdOrder: {0} (#{1}) Product: {2}", prodOrder.DocumentNumberSBO, prodOrder.AbsoluteEntrySBO, prodOrder.ItemNoSBO) 
                            + Environment.NewLine + ex.Message + Environment.NewLine + ex.StackTrace);
                        throw ex1;
                    }

                }

            }

		}

        /// <summary>
        /// Same as the full overload, but never creates cost amount rows.
        /// </summary>
        protected virtual void ProdOrderOperationCreateNew(BxIADONETTransaction tx, ProductionOrderOperationObjectRow oper,
            bool createResReq, bool createSuppliers, bool createParameters)
        {
            this.ProdOrderOperationCreateNew(tx, oper, createResReq, createSuppliers, createParameters, false);
        }

        /// <summary>
        /// Copies the operation object into a fresh typed row, inserts it, then inserts each
        /// selected child collection. Children link to the parent through operationRow.Code, so the
        /// parent must already carry its code. For each collection a block of Count numbers is
        /// reserved and handed out in order, so every inserted child gets the same value as Code
        /// and Name.
        /// </summary>
        protected virtual void ProdOrderOperationCreateNew(BxIADONETTransaction tx, ProductionOrderOperationObjectRow oper,
            bool createResReq, bool createSuppliers, bool createParameters, bool createCostAmounts)
        {

            BxPPSDataSet.ProductionOrderOperationRow operationRow = BxPPSDataSet.Me.NewProductionOrderOperationDataTable().NewProductionOrderOperationRow();
            oper.SaveToDataRowWithAllProperties(operationRow);

            // The NameColumn null test comes first because reading a typed DataSet property that
            // holds DBNull throws; a null or empty name falls back to the operation code.
            if (operationRow.IsNull(((BxPPSDataSet.ProductionOrderOperationDataTable)operationRow.Table).NameColumn) || BxCoreUtility.IsEmpty(operationRow.Name))
                operationRow.Name = operationRow.Code;

            // Every newly inserted operation starts in the Undefined state, whatever state the
            // incoming object had.
            operationRow.State = VVOperationLineStateEnum.Undefined;
            tx.InsertDataRow(operationRow);

            BxISequenceService seqService = BxPPS_BLLModulesManager.Get(tx.DBConnectionParams).GetSequenceService();

            string nextnr;
            string blockend;

            if (createResReq && operationRow.ResourceRequirements != null)
            {

                // The block is sized by the full collection count, deleted rows included, but
                // deleted rows draw no number, e.g. three requirements with one deleted reserve
                // three numbers and use two.
                seqService.GetBlock(operationRow.ResourceRequirements.Count, out nextnr, out blockend);

                foreach (BxPPSDataSet.ProductionOrderOperationResourceRequirementsRow item in operationRow.ResourceRequirements)
                {
                    if (item.HasBeenDeleted)
                        continue;

                    // IncrementSequence works on nextnr by reference, so each call yields the next
                    // number of the reserved block and advances it for the following row.
                    item.Name = item.Code = seqService.IncrementSequence(ref nextnr);
                    item.ProductionOrderOperationID = operationRow.Code;
                    tx.InsertDataRow(item);
                }
            }

            // Unlike resource requirements, supplier rows are not checked for deletion; every row
            // in the collection is numbered and inserted.
            if (createSuppliers && operationRow.Suppliers != null)
            {

                seqService.GetBlock(operationRow.Suppliers.Count, out nextnr, out blockend);

                foreach (BxPPSDataSet.ProductionOrderOperationSuppliersRow item in operationRow.Suppliers)
                {

                    item.Name = item.Code = seqService.IncrementSequence(ref nextnr);
                    item.ProductionOrderOperationID = operationRow.Code;
                    tx.InsertDataRow(item);
                }
            }

            if (createParameters && operationRow.Parameters != null)
            {

                seqService.GetBlock(operationRow.Parameters.Count, out nextnr, out blockend);

                foreach (BxPPSDataSet.ProductionOrderOperationParametersRow item in operationRow.Parameters)
                {
                    item.Name = item.Code = seqService.IncrementSequence(ref nextnr);
                    item.ProductionOrderOperationID = operationRow.Code;
                    tx.InsertDataRow(item);
                }
            }

            // Cost amounts are linked to the operation through the ProductionOrderOperation column
            // rather than ProductionOrderOperationID.
            if (createCostAmounts && operationRow.CostAmounts != null)
            {

                seqService.GetBlock(operationRow.CostAmounts.Count, out nextnr, out blockend);

                foreach (BxPPSDataSet.MaCCCostAmountRow item in operationRow.CostAmounts)
                {
                    item.Name = item.Code = seqService.IncrementSequence(ref nextnr);
                    item.ProductionOrderOperation = operationRow.Code;
                    tx.InsertDataRow(item);
                }
            }


            operationRow.Delete();
            operationRow = null;

        }

        /// <summary>
        /// Writes a signed, inventory-unit quantity into delta by MRP resource type. Procurement,
        /// production order, allocation and missing-material types take the quantity as is; sales
        /// quotations and orders keep its sign but convert from the sales unit when not in base
        /// unit. Expected payment and expected purchase receipt negate it; free stock and both
        /// reservation types negate it after converting from the purchase unit when needed, e.g. an
        /// internal reservation of 5 in base unit gives -5. Any other type leaves delta unchanged,
        /// and item is only used for conversions.
        /// </summary>
        public void CalculateDeltaQuantity(ref decimal delta, decimal quantity, bool isBaseUoM, VVMRPResourceTypeEnum mrpResourceType, ItemsObjectRow item)
        {
            switch (mrpResourceType)
            {
                case VVMRPResourceTypeEnum.Procurement:
                case VVMRPResourceTypeEnum.ProductionOrder:
                case VVMRPResourceTypeEnum.ProdOrderAllocation:
                case VVMRPResourceTypeEnum.MaterialSupplyCheckMissingMaterial:
                    delta = quantity;
                    break;
                case VVMRPResourceTypeEnum.SalesQuotation:
                case VVMRPResourceTypeEnum.SalesOrder:
                    if (isBaseUoM)
                        delta = quantity;
                    else
                        delta = this.ItemsUoMConvertToInventoryUnit(quantity, VVUnitConversionTypeEnum.InventoryUnitWithSalesUoM, item);
                    break;
                case VVMRPResourceTypeEnum.ExpectedPayment:
                    delta = quantity * -1;
                    break;
                case VVMRPResourceTypeEnum.FreeStock:
                case VVMRPResourceTypeEnum.ReservationInternal:
                case VVMRPResourceTypeEnum.ReservationExternal:
                    if (isBaseUoM)
                        delta = quantity * -1;
                    else
                        delta = this.ItemsUoMConvertToInventoryUnit(quantity, VVUnitConversionTypeEnum.InventoryUnitWithPurchaseUoM, item) * -1;
                    break;
                case VVMRPResourceTypeEnum.ExpectedPurchaseReceipt:
                    delta = quantity * -1;
                    break;
                default:
                    break;
            }

        }


        /// <summary>
        /// Updates only the operation row itself, in its own transaction; on failure the exception
        /// is rethrown with the same message and the original as inner exception.
        /// </summary>
        public virtual void ProductionOrderOperationUpdateOnlyOper(BxDBConnectionParams session, ProductionOrderOperationObjectRow operation)
        {
            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETTransaction(dal, session))
                {
                    try
                    {
                        ProductionOrderOperationUpdateOnlyOperInsideTransaction(operation, tx);

                        tx.Commit();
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
        /// Runs inside the caller's transaction and does not commit, so the caller decides when the
        /// change becomes durable. Only the operation row is written; its child collections are not
        /// touched here.
        /// </summary>
        public void ProductionOrderOperationUpdateOnlyOperInsideTransaction(ProductionOrderOperationObjectRow operation, BxIADONETTransaction tx)
        {
            BxPPSDataSet.ProductionOrderOperationRow operationRow = BxPPSDataSet.Me.NewProductionOrderOperationDataTable().NewProductionOrderOperationRow();
            operation.SaveToDataRowWithAllProperties(operationRow);
            tx.UpdateDataRow(operationRow);

            operationRow.Delete();
            operationRow = null;

        }

        /// <summary>
        /// All operations in the dictionary are processed in one transaction, so a failure in any
        /// one rolls back every operation already handled in this call. Keys serve only to reach
        /// the values.
        /// </summary>
        public virtual void ProductionOrderOperationCreateOrUpdate(BxDBConnectionParams session, BxDictionary<string, ProductionOrderOperationObjectRow> POOps, bool createResReq, bool createSuppliers, bool createParameters)
        {
            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETTransaction(dal, session))
                {
                    try
                    {
                    
                        foreach (string codeOfPOOp in POOps.Keys)
                        {
                            ProductionOrderOperationCreateOrUpdate(session, POOps[codeOfPOOp], createResReq, createSuppliers, createParameters, dal, tx);
                        }

                        tx.Commit();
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
        /// Single-operation variant with its own transaction, using the same inner routine as the
        /// batch version.
        /// </summary>
        public virtual void ProductionOrderOperationCreateOrUpdate(BxDBConnectionParams session, ProductionOrderOperationObjectRow operation, bool createResReq, bool createSuppliers, bool createParameters)
        {
            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETTransaction(dal, session))
                {
                    try
                    {
                        ProductionOrderOperationCreateOrUpdate(session, operation, createResReq, createSuppliers, createParameters, dal, tx);

                        tx.Commit();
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
        /// Reads the stored operation with the same code through the given DAL module and
        /// transaction, and passes it, with the incoming operation and the create flags, to the
        /// inner routine that does the actual write.
        /// </summary>
        private void ProductionOrderOperationCreateOrUpdate(BxDBConnectionParams session, ProductionOrderOperationObjectRow operation, 
            bool createResReq, bool createSuppliers, bool createParameters, BxPPSDALModules.BxPPSDALModule dal, BxIADONETTransaction tx)
        {

            ProductionOrderOperationObjectRow curOper = this.ProdOrderOperationGetByCodeInner(operation.Code, false, false, dal, tx);
            ProductionOrderOperationCreateOrUpdateInner(operation, createResReq, createSuppliers, createParameters, dal, tx, curOper);
        }
    }
}
