/*
 * Copies the records that hang off a bill-of-materials line's operation (cost amounts, resource
 * requirements, suppliers, parameters) onto new objects, and exposes repair entry points for
 * product trees. Each copy is made by saving the source object's properties into a typed DataRow
 * and loading a new object from that row, after which the row is discarded. Each copy then gets a
 * fresh sequence number as Code and Name and is re-pointed at the destination line's BxID. The
 * repair overloads open a DAL module, an ADO.NET transaction and an SBO DI transaction, run the
 * in-transaction repair, and commit or roll back both together; every path ends in the overload
 * that takes only sboTx and rejectedWarehouseCode.
 */
using System;
using System.Collections.Generic;
using BxLibCore;
using BxDALInterfaces;
using BxPPSDALModules;
using BxPPSDataSets;
using System.Data;
using BxLib;
using BxPPSDataObjectSet = BxPPSDataSets.DataObjects.BxPPSDataObjectSet;

namespace TorveRex
{
    /// <summary>
    /// Business Logic del MaCCProject
    /// </summary>
    public partial class BxPPSBLLModule : BxBLLModule
    {
        #region METODOS PARA CREAR LAS COPIAS DE LA INFORMACION NECESARIA PARA CREAR UN BOM DESDE UNO EXISTENTE O DE CREAR ORDENES DE PRODUCCION DESDE BOM EXISTENTES

        /// <summary>
        /// Builds a new cost list by cloning each entry in operationCostsAmounts, then sets it as
        /// bomLine.Operation.CostAmounts, replacing whatever list the line held; an empty input
        /// leaves the operation with an empty list.
        /// </summary>
        protected virtual BxPPSDataObjectSet.MaCCCostAmountObjectList ProductTreeOperationCostsAmountsCreateForOperationCostsAmounts(BxDBConnectionParams session, BxPPSDataObjectSet.MaCCCostAmountObjectList operationCostsAmounts, BxPPSDataObjectSet.ProductTrees_LinesObjectRow bomLine)
        {
            BxPPSDataObjectSet.MaCCCostAmountObjectList result = new BxPPSDataObjectSet.MaCCCostAmountObjectList();
            foreach (BxPPSDataObjectSet.MaCCCostAmountObjectRow cost in operationCostsAmounts)
            {
                BxPPSDataObjectSet.MaCCCostAmountObjectRow newCost = new BxPPSDataObjectSet.MaCCCostAmountObjectRow();
                // The row comes from the shared BxPPSDataSet.Me.MaCCCostAmount table, so it must
                // be removed from that table again after the copy.
                BxPPSDataSet.MaCCCostAmountRow costDR = BxPPSDataSet.Me.MaCCCostAmount.NewMaCCCostAmountRow();
                cost.SaveToDataRowWithAllProperties(costDR);
                // The row is attached so its state can be changed to mirror the source object's
                // Added or Modified state before the new object loads it; for any other source
                // state it keeps the Added state the add gives it.
                BxPPSDataSet.Me.MaCCCostAmount.AddMaCCCostAmountRow(costDR);
                if (cost.RowState == DataRowState.Added) BxCoreUtility.SetRowStateAddedOrModified(costDR, false);
                else if (cost.RowState == DataRowState.Modified) BxCoreUtility.SetRowStateAddedOrModified(costDR, true);
                newCost.LoadFromDataRowWithAllProperties(costDR);
                // Deleting an Added row detaches it at once, but a row marked Modified only
                // becomes Deleted, so AcceptChanges is needed to actually drop it from the shared
                // table.
                costDR.Delete();
                if (costDR.RowState == DataRowState.Deleted) costDR.AcceptChanges();
                costDR = null;

                // One sequence call per cost, with Code and Name sharing the value, so every clone
                // gets a distinct key.
                newCost.Code = newCost.Name = BxPPS_BLL.BxPPS_BLLModulesManager.Get(session).GetSequenceService().GetNextNumber();
                // Re-parents the clone to the line's BxID instead of the source operation.
                newCost.ProductTreeOperation = bomLine.BxID;

                // A zero production order becomes int.MinValue and any other value is kept, e.g. 0
                // → int.MinValue, 15 → 15.
                newCost.ProductionOrder = newCost.ProductionOrder == 0 ? int.MinValue : newCost.ProductionOrder;

                result.Add(newCost);
            }
            bomLine.Operation.CostAmounts = result;

            return result;
        }

        /// <summary>
        /// Turns bomLineDest into a copy of bomLineSrc's operation with its children read from the
        /// database inside tx, returning each new collection through the out parameters. These are
        /// the same objects attached to bomLineDest.Operation, so editing one edits the other.
        /// </summary>
        protected virtual void ProductTreeOperationDuplicateFromBoMLine(BxPPSDALModule dal, BxIDALTransaction tx, BxPPSDataObjectSet.ProductTrees_LinesObjectRow bomLineSrc, BxPPSDataObjectSet.ProductTrees_LinesObjectRow bomLineDest, out BxPPSDataObjectSet.ProductTreeOperationObjectList newOp, out BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectList newResReq, out BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectList newSuppliers, out BxPPSDataSet.ProductTreeOperationParametersDataTable newParams, out BxPPSDataObjectSet.MaCCCostAmountObjectList newCostsAmounts)
        {
            // Must run first, because the operation's Code and Name and every child's foreign key
            // below are set from this new BxID.
            bomLineDest.BxID = BxPPS_BLL.BxPPS_BLLModulesManager.Get(tx.DBConnectionParams).GetSequenceService().GetNextNumber();

            newOp = new BxPPSDataObjectSet.ProductTreeOperationObjectList();
            bomLineDest.Operation = new BxPPSDataObjectSet.ProductTreeOperationObjectRow();
            // The row is taken from a new, separate table rather than the shared dataset table,
            // and is never added to it.
            BxPPSDataSet.ProductTreeOperationRow opDR = BxPPSDataSet.Me.NewProductTreeOperationDataTable().NewProductTreeOperationRow();
            bomLineSrc.Operation.SaveToDataRowWithAllProperties(opDR);
            bomLineDest.Operation.LoadFromDataRowWithAllProperties(opDR);
            opDR.Delete();
            opDR = null;

            // The copied operation is keyed by the destination line's BxID, the same value its
            // children reference.
            bomLineDest.Operation.Name = bomLineDest.Operation.Code = bomLineDest.BxID;
            
            // Ties the copied operation to the destination line's parent item.
            bomLineDest.Operation.MainProductCode = bomLineDest.ParentItemSBO;
            newOp.Add(bomLineDest.Operation);

            newResReq = new BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectList();
            // Children are looked up by the source operation's Code, so they are the stored ones,
            // not any unsaved changes on bomLineSrc.
            foreach (BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectRow resReq in ProductTreeOperationRequirementsQueryByObjEntryInner(dal, tx, bomLineSrc.Operation.Code))
            {
                BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectRow newResReq4 = new BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectRow();
                BxPPSDataSet.ProductTreeOperationResourceRequirementsRow resReq4DR = BxPPSDataSet.Me.NewProductTreeOperationResourceRequirementsDataTable().NewProductTreeOperationResourceRequirementsRow();
                resReq.SaveToDataRowWithAllProperties(resReq4DR);
                ((BxPPSDataSet.ProductTreeOperationResourceRequirementsDataTable)resReq4DR.Table).AddProductTreeOperationResourceRequirementsRow(resReq4DR);
                if (resReq.RowState == DataRowState.Added) BxCoreUtility.SetRowStateAddedOrModified(resReq4DR, false);
                else if (resReq.RowState == DataRowState.Modified) BxCoreUtility.SetRowStateAddedOrModified(resReq4DR, true);
                newResReq4.LoadFromDataRowWithAllProperties(resReq4DR);
                resReq4DR.Delete();
                resReq4DR = null;

                newResReq4.Name = newResReq4.Code = BxPPS_BLL.BxPPS_BLLModulesManager.Get(tx.DBConnectionParams).GetSequenceService().GetNextNumber();

                newResReq4.ProductTreeOperationID = bomLineDest.BxID;
                newResReq.Add(newResReq4);
            }

            newSuppliers = new BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectList();
            // Supplier rows are never attached to a table, so the source row state is not mirrored
            // here, unlike the other children.
            foreach (BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectRow sup in ProductTreeOperationSuppliersQueryByObjEntryInner(dal, tx, bomLineSrc.Operation.Code))
            {
                BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectRow sup2 = new BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectRow();
                BxPPSDataSet.ProductTreeOperationSuppliersRow sup2DR = BxPPSDataSet.Me.NewProductTreeOperationSuppliersDataTable().NewProductTreeOperationSuppliersRow();
                sup.SaveToDataRowWithAllProperties(sup2DR);
                sup2.LoadFromDataRowWithAllProperties(sup2DR);
                sup2DR.Delete();
                sup2DR = null;

                sup2.Name = sup2.Code = BxPPS_BLL.BxPPS_BLLModulesManager.Get(tx.DBConnectionParams).GetSequenceService().GetNextNumber();

                sup2.ProductTreeOperationID = bomLineDest.BxID;
                newSuppliers.Add(sup2);
            }

            // Parameters stay as typed DataRows in a new table instead of object rows;
            // CloneRowTyped copies the values before new keys are assigned.
            newParams = BxPPSDataSet.Me.NewProductTreeOperationParametersDataTable();
            foreach (BxPPSDataSet.ProductTreeOperationParametersRow param in BxCoreUtility.ConvertDataTableToList<BxPPSDataSet.ProductTreeOperationParametersRow>(ProductTreeOperationParametersQueryByObjEntryInsideTransaction(dal, tx, bomLineSrc.Operation.Code)))
            {
                BxPPSDataSet.ProductTreeOperationParametersRow newParam = newParams.NewProductTreeOperationParametersRow();
                BxCoreUtility.CloneRowTyped<BxPPSDataSet.ProductTreeOperationParametersRow>(param, newParam);
                newParam.Name = newParam.Code = BxPPS_BLL.BxPPS_BLLModulesManager.Get(tx.DBConnectionParams).GetSequenceService().GetNextNumber();
                newParam.ProductTreeOperationID = bomLineDest.BxID;
                newParams.AddProductTreeOperationParametersRow(newParam);
            }

            newCostsAmounts = new BxPPSDataObjectSet.MaCCCostAmountObjectList();
            // Same cloning as the cost method above, except ProductionOrder is copied as-is, with
            // no zero remapping.
            foreach (BxPPSDataObjectSet.MaCCCostAmountObjectRow cost in ProductTreeOperationCostAmountsQueryByObjEntryInner(dal, tx, bomLineSrc.Operation.Code))
            {
                BxPPSDataObjectSet.MaCCCostAmountObjectRow newCost = new BxPPSDataObjectSet.MaCCCostAmountObjectRow();
                BxPPSDataSet.MaCCCostAmountRow costDR = BxPPSDataSet.Me.MaCCCostAmount.NewMaCCCostAmountRow();
                cost.SaveToDataRowWithAllProperties(costDR);
                BxPPSDataSet.Me.MaCCCostAmount.AddMaCCCostAmountRow(costDR);
                if (cost.RowState == DataRowState.Added) BxCoreUtility.SetRowStateAddedOrModified(costDR, false);
                else if (cost.RowState == DataRowState.Modified) BxCoreUtility.SetRowStateAddedOrModified(costDR, true);
                newCost.LoadFromDataRowWithAllProperties(costDR);
                costDR.Delete();
                if (costDR.RowState == DataRowState.Deleted) costDR.AcceptChanges();
                costDR = null;

                newCost.Name = newCost.Code = BxPPS_BLL.BxPPS_BLLModulesManager.Get(tx.DBConnectionParams).GetSequenceService().GetNextNumber();

                newCost.ProductTreeOperation = bomLineDest.BxID;
                newCostsAmounts.Add(newCost);
            }

            // Attaches the copies to the destination operation; parameters are converted from the
            // table to a list for the Parameters property.
            bomLineDest.Operation.ResourceRequirements = newResReq;
            bomLineDest.Operation.Suppliers = newSuppliers;
            bomLineDest.Operation.Parameters = BxCoreUtility.ConvertDataTableToList<BxPPSDataSet.ProductTreeOperationParametersRow>(newParams);
            bomLineDest.Operation.CostAmounts = newCostsAmounts;
        }
        #endregion
        
        #region REPARATION PROGRAM
        /// <summary>
        /// ProductTreeRepairIfBroken
        /// </summary>
        public virtual void ProductTreeRepairIfBroken(BxDBConnectionParams session, List<string> productCodes, string bxImagesDir, out bool hasBeenRepaired)
        {
            // ORed over all products, so it is true if any one was repaired, e.g. A false, B true,
            // C false gives true; an empty list leaves it false and just commits.
            hasBeenRepaired = false;
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
            using (BxISBODITransaction sboTx = this.StartSBODITransaction(dal, session, false))
                try
                {
                    bool hasBeenRepaired2 = false;
                    foreach (string productCode in productCodes)
                    {
                        // All products share one pair of transactions, so a failure on any product
                        // rolls back the repairs of the earlier ones too.
                        ProductTreeRepairIfBrokenInTransaction(productCode, bxImagesDir, out hasBeenRepaired2, dal, tx, sboTx, session);
                        hasBeenRepaired |= hasBeenRepaired2;
                    }

                    // The ADO.NET transaction commits before the SBO one; the catch checks
                    // InTransaction so a transaction that already committed is not rolled back.
                    tx.Commit();
                    sboTx.Commit();
                }
                catch (Exception ex)
                {
                    if (tx.InTransaction) tx.Rollback();
                    if (sboTx.InTransaction) sboTx.Rollback();

                    // The original exception stays available as InnerException.
                    throw new Exception("BoM Repairing", ex);
                }
        }

        /// <summary>
        /// ProductTreeRepairIfBroken
        /// </summary>
        public virtual void ProductTreeRepairIfBroken(BxDBConnectionParams session, string productCode, string bxImagesDir, out bool hasBeenRepaired)
        {
            // Passes null for rejectedWarehouseCode.
            this.ProductTreeRepairIfBroken(session, productCode, bxImagesDir, out hasBeenRepaired, null);
        }

        /// <summary>
        /// ProductTreeRepairIfBroken
        /// </summary>
        public virtual void ProductTreeRepairIfBroken(BxDBConnectionParams session, string productCode, string bxImagesDir, out bool hasBeenRepaired, string rejectedWarehouseCode)
        {
            hasBeenRepaired = false;
            using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
            using (BxISBODITransaction sboTx = this.StartSBODITransaction(dal, session, false))
                try
                {
                    // One product repaired in its own transaction pair, committed only if the
                    // repair returns without throwing.
                    ProductTreeRepairIfBrokenInTransaction(productCode, bxImagesDir, out hasBeenRepaired, dal, tx, sboTx, session, rejectedWarehouseCode);

                    tx.Commit();
                    sboTx.Commit();
                }
                catch (Exception ex)
                {
                    if (tx.InTransaction) tx.Rollback();
                    if (sboTx.InTransaction) sboTx.Rollback();

                    throw new Exception("BoM Repairing", ex);
                }
        }

        /// <summary>
        /// ProductTreeRepairIfBroken
        /// </summary>
        public virtual void ProductTreeRepairIfBrokenInTransaction(string productCode, string bxImagesDir, out bool hasBeenRepaired, BxPPSDALModule dal, BxIADONETTransaction tx, BxISBODITransaction sboTx, BxDBConnectionParams session)
        {
            // Passes null for rejectedWarehouseCode.
            this.ProductTreeRepairIfBrokenInTransaction(productCode, bxImagesDir, out hasBeenRepaired, dal, tx, sboTx, session, null);
        }

        /// <summary>
        /// ProductTreeRepairIfBroken
        /// </summary>
        public virtual void ProductTreeRepairIfBrokenInTransaction(string productCode, string bxImagesDir, out bool hasBeenRepaired, BxPPSDALModule dal, BxIADONETTransaction tx, BxISBODITransaction sboTx, BxDBConnectionParams session, string rejectedWarehouseCode)
        {
            // Only productCode, bxImagesDir, sboTx and rejectedWarehouseCode are forwarded; dal,
            // tx and session are not passed on.
            this.ProductTreeRepairIfBrokenInTransaction(productCode, bxImagesDir, out hasBeenRepaired, sboTx, rejectedWarehouseCode);
        }
        #endregion
    }
}
