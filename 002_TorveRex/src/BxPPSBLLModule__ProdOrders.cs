using System;
using System.Collections.Generic;
using System.Linq;
using BxDALInterfaces;
using BxLibCore;
using BxPPS_DAL;
using BxPPSDALModules;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using BxPPSLocalization;
using VVAllocationStrategyEnum = BxPPSDataSets.BxPPSDataSet.VVAllocationStrategyEnum;

namespace TorveRex
{
    public partial class BxPPSBLLModule
    {
        /// <summary>
        /// Loads one production order with its lines and returns it as a new, detached
        /// ProductionOrdersRow, or null when nothing is found for docEntry.
        /// </summary>
        public virtual BxPPSDataSet.ProductionOrdersRow ProdOrderGetByDocEntryWithProdOrderLines(
            BxDBConnectionParams session,
            int docEntry,
            bool withResources)
        {
            // Reads run in a read-only transaction so all lines come from one consistent snapshot.
            using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (var tx = StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    var ret = ProdOrderGetByDocEntryWithProdOrderLineInner(dal, tx, docEntry, withResources);
                    // The commit comes before the conversion because the conversion only copies
                    // in-memory data and needs no database access.
                    tx.Commit();

                    // Convert
                    BxPPSDataSet.ProductionOrdersRow prodOrder = null;
                    if (ret != null)
                    {
                        prodOrder = BxPPSDataSet.Me.NewProductionOrdersDataTable().NewProductionOrdersRow();
                        ret.SaveToDataRowWithAllProperties(prodOrder);
                    }

                    return prodOrder;
                }
                catch (Exception e)
                {
                    tx.Rollback();
                    // The original exception is kept as the inner exception; only its message is
                    // copied to the outer one.
                    throw new Exception(e.Message, e);
                }
            }
        }



        /// <summary>
        /// Recalculates the quantities of the given production order operations 
        /// that are to be executed in-house and by suppliers based on
        /// the given new main product quantity and main product production multiple.
        /// </summary>
        /// <param name="bo">production order operation whose quantities should be recalculated</param>
        /// <param name="newPrOMainQuantity">new main product quantity for the production order the operation
        /// belongs to (this should not be taken from the prodOrder object, since the caller 
        /// might want to recalculate the operation quantites due to a quantity change in the prodOrder.</param>
        /// <param name="mainProductProductionMultiple">the production multiple of the main product 
        /// of the production order the operation belongs to.</param>
        public void ProdOrderOperation_ReCalculateOperationSupplierQuantities(
            BxPPSDataObjectSet.ProductionOrderOperationObjectRow bo,
            decimal newPrOMainQuantity,
            decimal mainProductProductionMultiple)
        {
            // A multiple of zero or less means no rounding to production multiples is done.
            var mainProductProductionMultipleNotZero = mainProductProductionMultiple > 0.0m;

            //####
            //#### calculate main/in-house quantity
            //####

            if (bo.Suppliers == null || bo.Suppliers.Count == 0) // there are no suppliers
            {
                // With no suppliers the whole quantity stays in-house, so the existing quantities
                // are left unchanged.
                return;
            }

            var inHouseQuantity = bo.InHouseRatio * newPrOMainQuantity;
            if (mainProductProductionMultipleNotZero)
            {
                // When a multiple applies, the main quantity must be a whole multiple of it. For
                // example, 100 with a multiple of 10 passes, but 105 throws.
                if (!BxCoreUtility.GranularityDivisible(newPrOMainQuantity, mainProductProductionMultiple))
                    throw new Exception(BxPPSLocalization.L.MainQuantityIsNotDivisibleByMainProductsProductionMultipleFormat(newPrOMainQuantity, mainProductProductionMultiple));

                // Rounds down to the multiple, and the remainder is handed out below. For example,
                // ratio 0.35 * 100 = 35 gives 30 with a multiple of 10, which leaves 5.
                bo.InHouseQuantity = BxCoreUtility.GranularityFloor(inHouseQuantity, mainProductProductionMultiple);
            }
            else
            {
                bo.InHouseQuantity = inHouseQuantity;
            }

            // This is the part of the in-house share that was cut off by rounding down. It is
            // later used to decide between in-house and a supplier.
            var immediateChangeInHouseQuantity = inHouseQuantity - bo.InHouseQuantity;

            var potentialChangesBySuppliers = new SortedList<string, decimal>();
            // The total starts with the in-house remainder, and each supplier's rounding remainder
            // is added to it below.
            var totalQuantityToBeAllocated = immediateChangeInHouseQuantity;


            // This is the sum over all open purchase orders of the operation. Each supplier's
            // planned quantity is kept at no less than this sum.
            var quantitiesOnOrder = 0.0M;
            if (bo.PurchaseOrders != null)
            {
                foreach (var purchaseOrder in bo.PurchaseOrders)
                {
                    quantitiesOnOrder += purchaseOrder.QuantityOnOrder;
                }
            }

            //####
            //#### calculate supplier quantities
            //####
            foreach (BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectRow operationSupplierObject in bo.Suppliers)
            {
                var supplierQuantity = operationSupplierObject.SupplierRatio * newPrOMainQuantity;
                if (mainProductProductionMultipleNotZero)
                    operationSupplierObject.PlannedQuantity = BxCoreUtility.GranularityFloor(supplierQuantity, mainProductProductionMultiple);
                else
                    operationSupplierObject.PlannedQuantity = supplierQuantity;

                // A supplier's planned quantity is never set below what is already on order, even
                // if that exceeds its ratio share.
                if (operationSupplierObject.PlannedQuantity < quantitiesOnOrder)
                    operationSupplierObject.PlannedQuantity = quantitiesOnOrder;

                // A negative change here comes from raising the quantity to the amount on order.
                // It is not added, so that raise is not taken back from anyone.
                var potentialQuantityChange = supplierQuantity - operationSupplierObject.PlannedQuantity;
                if (potentialQuantityChange > 0.0m)
                {
                    // Supplier codes must be unique, because SortedList.Add throws on a duplicate
                    // key.
                    potentialChangesBySuppliers.Add(operationSupplierObject.Code, potentialQuantityChange);
                    // For example, ratio 0.65 * 100 = 65 floors to 60 with a multiple of 10. That
                    // leaves 5, so the total becomes 5 + 5 = 10.
                    totalQuantityToBeAllocated += potentialQuantityChange;
                }
            }


            // Without a multiple there is no unit to hand out in the loop below, so any quantity
            // left to allocate is an error.
            if (!mainProductProductionMultipleNotZero && totalQuantityToBeAllocated > 0.0m)
            {
                throw new Exception(BxPPSLocalization.L.NotAllQuantityHasBeenAllocatedButMainProductsProductionMultipleIsZero);
            }
            //####
            //#### Redistribute supplier quantities to main/in-house product, if they should not be supplied
            //####

            totalQuantityToBeAllocated = BxCoreUtility.RoundQuantity(totalQuantityToBeAllocated);
            // Each pass hands out one multiple, either to one supplier or to in-house production.
            while (totalQuantityToBeAllocated > 0.0m)
            {
                var found = false;
                var maxEntry = new KeyValuePair<string, decimal>();
                // This picks the supplier with the largest remainder. Because the comparison is
                // strict and SortedList is ordered by Code, a tie goes to the lowest code.
                foreach (var potentialChangesBySupplier in potentialChangesBySuppliers)
                {
                    if (!found || (potentialChangesBySupplier.Value > maxEntry.Value))
                    {
                        maxEntry = potentialChangesBySupplier;
                        found = true;
                    }
                }
                // A supplier gets the multiple only if its remainder is larger than the in-house
                // remainder; otherwise in-house gets it.
                if (found && (immediateChangeInHouseQuantity < maxEntry.Value))
                {
                    foreach (BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectRow supplier in bo.Suppliers)
                    {
                        if (supplier.Code == maxEntry.Key)
                        {
                            supplier.PlannedQuantity = supplier.PlannedQuantity + mainProductProductionMultiple;
                            totalQuantityToBeAllocated -= mainProductProductionMultiple;
                            break;
                        }
                    }
                    potentialChangesBySuppliers.Remove(maxEntry.Key);
                }
                else
                {
                    // In-house takes the multiple when there are no supplier remainders or the
                    // in-house remainder is at least as large.
                    bo.InHouseQuantity = bo.InHouseQuantity + mainProductProductionMultiple;
                    totalQuantityToBeAllocated -= mainProductProductionMultiple;
                    immediateChangeInHouseQuantity = 0.0m;
                }
            }
        }


        // ####
        // #### Repair methods
        // ####
        #region Repair



        /// <summary>
        /// Repairs the given prodOrders, if they have errors.
        /// </summary>
        /// <param name="bxImagesDir">The directory that contains the BxImages (this directory must be added
        /// as new line to the allocationStrategies  ini file that is in the configuration directory</param>
        public virtual void ProdOrderRepairIfBroken(
            BxDBConnectionParams session,
            List<BxPPSDataObjectSet.ProductionOrdersObjectRow> prodOrders,
            string bxImagesDir)
        {
            // Uses progressive as the default allocation strategy.
            ProdOrderRepairIfBroken(session, prodOrders, bxImagesDir, VVAllocationStrategyEnum.progressive);
        }

        /// <summary>
        /// Repairs the given prodOrders, if they have errors.
        /// </summary>
        /// <param name="bxImagesDir">The directory that contains the BxImages (this directory must be added
        /// as new line to the allocationStrategies  ini file that is in the configuration directory</param>
        /// <param name="defaultAllocationStrategy">the VVAllocationStrategy to be used,
        /// if the operation does not have any specified</param>
        public virtual void ProdOrderRepairIfBroken(
            BxDBConnectionParams session,
            List<BxPPSDataObjectSet.ProductionOrdersObjectRow> prodOrders,
            string bxImagesDir,
            VVAllocationStrategyEnum defaultAllocationStrategy)
        {

            // All orders are repaired in one transaction, so if one fails, none of the repairs are
            // kept.
            using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (var tx = StartADONETTransaction(dal, session))
            {
                try
                {
                    foreach (var prodOrder in prodOrders)
                    {
                        ProdOrderRepairIfBroken(bxImagesDir, defaultAllocationStrategy, dal, tx, prodOrder);
                    }

                    tx.Commit();
                }
                catch (Exception e)
                {
                    // The check avoids calling Rollback when the transaction is no longer active.
                    if (tx.InTransaction)
                        tx.Rollback();

                    // Callers see a fixed message, and the cause is kept as the inner exception.
                    throw new Exception("Repair error", e);
                }

            }
        }





        /// <summary>
        /// Repairs a single order inside the caller's transaction. The hasBeenRepaired and
        /// needsUpdate results are thrown away.
        /// </summary>
        private void ProdOrderRepairIfBroken(
            string bxImagesDir,
            VVAllocationStrategyEnum defaultAllocationStrategy,
            BxPPSDALModule dal,
            BxIADONETTransaction tx,
            BxPPSDataObjectSet.ProductionOrdersObjectRow prodOrder)
        {
            bool hasBeenRepaired = false, needsUpdate = false;
            ProdOrderRepairIfBrokenInner(prodOrder, bxImagesDir, ref hasBeenRepaired,
                                           ref needsUpdate, dal, tx, defaultAllocationStrategy);
        }

        /// <summary>
        /// Repairs the given prodOrders, if they have errors.
        /// </summary>
        /// <param name="bxImagesDir">The directory that contains the BxImages (this directory must be added
        /// as new line to the allocationStrategies  ini file that is in the configuration directory</param>
        public virtual void ProdOrderRepairIfBroken(
            BxDBConnectionParams session,
            BxPPSDataObjectSet.ProductionOrdersObjectList prodOrders,
            string bxImagesDir)
        {
            // Uses progressive as the default allocation strategy.
            ProdOrderRepairIfBroken(session, prodOrders, bxImagesDir, VVAllocationStrategyEnum.progressive);
        }

        /// <summary>
        /// Repairs the given prodOrders, if they have errors.
        /// </summary>
        /// <param name="bxImagesDir">The directory that contains the BxImages (this directory must be added
        /// as new line to the allocationStrategies  ini file that is in the configuration directory</param>
        /// <param name="defaultAllocationStrategy">the VVAllocationStrategy to be used,
        /// if the operation does not have any specified</param>
        public virtual void ProdOrderRepairIfBroken(
            BxDBConnectionParams session,
            BxPPSDataObjectSet.ProductionOrdersObjectList prodOrders,
            string bxImagesDir,
            VVAllocationStrategyEnum defaultAllocationStrategy)
        {

            // All orders are repaired in one transaction, so a failure on any order rolls back all
            // of them.
            using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (var tx = StartADONETTransaction(dal, session))
            {
                try
                {
                    foreach (BxPPSDataObjectSet.ProductionOrdersObjectRow prodOrder in prodOrders)
                    {
                        ProdOrderRepairIfBroken(bxImagesDir, defaultAllocationStrategy, dal, tx, prodOrder);
                    }
                    tx.Commit();
                }
                catch (Exception e)
                {
                    if (tx.InTransaction)
                        tx.Rollback();

                    throw new Exception("Repair error", e);
                }

            }
        }


        /// <summary>
        /// Repairs the given prodOrders, if they have errors.
        /// </summary>
        public virtual void ProdOrderRepairIfBrokenByDocEntries(
            BxDBConnectionParams session,
            List<int> docEntries,
            string bxImagesDir,
            VVAllocationStrategyEnum defaultAllocationStrategy)
        {
            using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (var tx = StartADONETTransaction(dal, session))
            {
                try
                {
                    // Loading inside the repair transaction means the repair works on the same
                    // data it reads.
                    var prodOrders = ProdOrdersQueryByDocEntriesInTransaction(docEntries, dal, tx);
                    foreach (BxPPSDataObjectSet.ProductionOrdersObjectRow prodOrder in prodOrders)
                    {
                        ProdOrderRepairIfBroken(bxImagesDir, defaultAllocationStrategy, dal, tx, prodOrder);
                    }
                    tx.Commit();
                }
                catch (Exception e)
                {
                    if (tx.InTransaction)
                        tx.Rollback();

                    throw new Exception("Repair error", e);
                }
            }
        }


        /// <summary>
        /// Repairs the given prodOrders, if they have errors.
        /// </summary>
        /// <param name="bxImagesDir">The directory that contains the BxImages (this directory must be added
        /// as new line to the allocationStrategies  ini file that is in the configuration directory</param>
        public virtual void ProdOrderRepairIfBrokenByDocEntry(
            BxDBConnectionParams session,
            int docEntry,
            string bxImagesDir,
            out bool hasBeenRepaired,
            out bool needsUpdate)
        {
            // Uses progressive as the default allocation strategy.
            ProdOrderRepairIfBrokenByDocEntry(session, docEntry, bxImagesDir, out hasBeenRepaired, out needsUpdate, VVAllocationStrategyEnum.progressive);
        }


        /// <summary>
        /// Repairs one order in its own transaction and reports through the out flags whether it
        /// was repaired or needs an update.
        /// </summary>
        public virtual void ProdOrderRepairIfBrokenByDocEntry(
            BxDBConnectionParams session,
            int docEntry,
            string bxImagesDir,
            out bool hasBeenRepaired,
            out bool needsUpdate,
            VVAllocationStrategyEnum defaultAllocationStrategy)
        {
            // The out parameters must be assigned before the try block, because they are passed on
            // by ref.
            hasBeenRepaired = false;
            needsUpdate = false;
            using (var dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (var tx = StartADONETTransaction(dal, session))
            {
                try
                {
                    _ProdOrderRepairIfBrokenByDocEntry_InTX(
                        docEntry,
                        bxImagesDir,
                        ref hasBeenRepaired,
                        ref needsUpdate,
                        defaultAllocationStrategy,
                        dal,
                        tx);
                    tx.Commit();
                }
                catch (Exception e)
                {
                    if (tx.InTransaction)
                        tx.Rollback();
                    throw new Exception("Repair error", e);
                }
            }
        }




        /// <summary>
        /// This overload is for callers that already hold a transaction. It does not commit or roll
        /// back, and it passes false for forceCreatingRelatedData.
        /// </summary>
        public void _ProdOrderRepairIfBrokenByDocEntry_InTX(
            int docEntry,
            string bxImagesDir,
            ref bool hasBeenRepaired,
            ref bool needsUpdate,
            VVAllocationStrategyEnum defaultAllocationStrategy,
            BxPPSDALModule dal,
            BxIDALTransaction tx
            )
        {
            _ProdOrderRepairIfBrokenByDocEntry_InTX(docEntry, bxImagesDir, ref hasBeenRepaired, ref needsUpdate, defaultAllocationStrategy, dal, tx, false);
        }

        public void _ProdOrderRepairIfBrokenByDocEntry_InTX(
            int docEntry,
            string bxImagesDir,
            ref bool hasBeenRepaired,
            ref bool needsUpdate,
            VVAllocationStrategyEnum defaultAllocationStrategy,
            BxPPSDALModule dal,
            BxIDALTransaction tx,
            bool forceCreatingRelatedData
            )
        {
            // The order is read within the given transaction, so the repair sees that
            // transaction's uncommitted changes.
            var prodOrder = ProdOrderGetByDocEntryInner(dal, tx, docEntry);
            ProdOrderRepairIfBrokenInner(prodOrder, bxImagesDir, ref hasBeenRepaired, ref needsUpdate, dal, tx, defaultAllocationStrategy, forceCreatingRelatedData);
        }

        /// <summary>
        /// Same as the full overload, with forceCreatingRelatedData set to false.
        /// </summary>
        public void ProdOrderRepairIfBrokenInner(
            BxPPSDataObjectSet.ProductionOrdersObjectRow prodOrder,
            string bxImagesDir,
            ref bool hasBeenRepairedIn,
            ref bool needsUpdateIn,
            BxPPSDALModule dal,
            BxIDALTransaction tx,
            VVAllocationStrategyEnum defaultAllocationStrategy)
        {
            ProdOrderRepairIfBrokenInner(prodOrder, bxImagesDir, ref hasBeenRepairedIn, ref needsUpdateIn, dal, tx, defaultAllocationStrategy, false);
        }

#endregion Repair
    }
}
