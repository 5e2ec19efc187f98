/*
 * Business-layer methods that wrap data-access calls in ADO.NET transactions: saving product tree
 * operations with their resource requirements, suppliers, parameters and cost amounts, plus small
 * lookups for shifts, the default price list, inventory cycles, item prices and the company's
 * local currency. Each method that opens its own transaction gets a DAL module for the session,
 * starts a transaction on it, commits on success, and on any exception rolls back and rethrows a
 * new Exception wrapping the original. The two shorter item-price overloads instead delegate to
 * the full overload. Saving an operation goes from the public overloads to a private overload that
 * loads the stored row, then to a core routine that chooses an insert path or an update path. On
 * the update path, child rows are synchronised against what is already stored.
 */
using System;
using System.Collections.Generic;
using System.Xml.XPath;
using System.Data;
using System.IO;

using BxPPS_BLL;
using BxPPS_DAL;

using BxDALInterfaces;
using BxDALforADONET;
using BxDALforSBODIAPI;
using BxPPSDALModules;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using BxPPSLocalization;
using BxLibCore;
using TxDataSets;
using static BxPPSDataSets.BxPPSDataSet;
using static BxPPSDataSets.DataObjects.BxPPSDataObjectSet;



namespace TorveRex
{
    public partial class BxPPSBLLModule : BxDALInterfaces.BxBLLModule
    {
        #region ProductTreeChangeRowImagesForMakeItem

        /// <summary>
        /// Chooses the tree-view image path from isMake: the make-item icon or the plain material
        /// icon, both under the "treeviewimg" folder, combined with Path.Combine. It then applies
        /// that path to the item's product tree rows in one DAL update inside a write transaction.
        /// </summary>
        public virtual void ProductTreeChangeRowImagesForMakeItem(BxDBConnectionParams session, string itemCode, bool isMake)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETTransaction(dal, session))
            {
                // On any failure the transaction is rolled back and a new Exception is thrown with
                // the same message and the original as inner exception, so callers see only the
                // base Exception type outside.
                try
                {
                    string imagePath;

                    if (isMake)
                        imagePath = Path.Combine("treeviewimg", PICPATH_MaterialMakeIcon);
                    else
                        imagePath = Path.Combine("treeviewimg", PICPATH_MaterialIcon);

                    // The commit follows this single call, so the image change is stored only if
                    // this update completes without an exception.
                    dal.ProductTreesUpdateRowImages(tx, itemCode, imagePath);

                    tx.Commit();
                }
                catch (Exception exc)
                {
                    tx.Rollback();
                    throw new Exception(exc.Message, exc);
                }
            }
        }

        #endregion ProductTreeChangeRowImagesForMakeItem

        #region ProductTreeOperationCreateOrUpdate

        /// <summary>
        /// Batch overload: all operations in the dictionary are saved in one transaction. If any
        /// one of them fails, the whole batch is rolled back, including operations already written
        /// earlier in the loop. Only the dictionary values are saved; the keys serve only to look
        /// them up.
        /// </summary>
        public virtual void ProductTreeOperationCreateOrUpdate(BxDBConnectionParams session, BxDictionary<string, ProductTreeOperationObjectRow> BoMOps, bool createResReq, bool createSuppliers, bool createParameters)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETTransaction(dal, session))
            {
                try
                {
                    foreach (string operationCode in BoMOps.Keys)
                    {
                        // Passes the shared dal and tx, so the private overload joins this
                        // transaction instead of opening its own.
                        ProductTreeOperationCreateOrUpdate(session, BoMOps[operationCode], createResReq, createSuppliers, createParameters, dal, tx);
                    }

                    tx.Commit();
                }
                catch (Exception exc)
                {
                    tx.Rollback();
                    // The same message is used whether the failing operation was being created or
                    // updated; the real cause is in the inner exception.
                    throw new Exception("Could not create ProductTreeOperation", exc);
                }
            }
        }

        /// <summary>
        /// Single-operation overload: the same flow as the batch overload, with its own transaction
        /// around just this one operation.
        /// </summary>
        public virtual void ProductTreeOperationCreateOrUpdate(BxDBConnectionParams session, ProductTreeOperationObjectRow operation, bool createResReq, bool createSuppliers, bool createParameters)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETTransaction(dal, session))
            {
                try
                {
                    ProductTreeOperationCreateOrUpdate(session, operation, createResReq, createSuppliers, createParameters, dal, tx);
                    tx.Commit();
                }
                catch (Exception exc)
                {
                    tx.Rollback();
                    throw new Exception("Could not create ProductTreeOperation", exc);
                }
            }
        }

        /// <summary>
        /// Reads the stored operation with the same code through the shared transaction and hands
        /// it to the core routine. A null result there means the operation is new and gets
        /// inserted; anything else sends it down the update path.
        /// </summary>
        private void ProductTreeOperationCreateOrUpdate(BxDBConnectionParams session, ProductTreeOperationObjectRow operation, bool createResReq, bool createSuppliers, bool createParameters, BxPPSDALModule dal, BxIADONETTransaction tx)
        {
            ProductTreeOperationObjectRow current = ProductTreeOperationGetByCodeInner(operation.Code, false, false, dal, tx);
            ProductTreeOperationCreateOrUpdateInner(operation, createResReq, createSuppliers, createParameters, dal, tx, current);
        }

        /// <summary>
        /// Core save routine. It writes the head row first, then the children. On update, each
        /// child set is reconciled against the database: new rows are inserted, matching rows are
        /// updated, and stored rows missing from the input are removed. On insert, children are
        /// written only when their create flag is set.
        /// </summary>
        private void ProductTreeOperationCreateOrUpdateInner(ProductTreeOperationObjectRow operation, bool createResReq,
            bool createSuppliers, bool createParameters,
            BxPPSDALModule dal, BxIADONETTransaction tx, ProductTreeOperationObjectRow current)
        {
            // Whether a stored row exists is the only thing that picks between the update path and
            // the insert path.
            bool isupdate = current != null;

            // Head of operation
            ProductTreeOperationRow rOp = Me.NewProductTreeOperationDataTable().NewProductTreeOperationRow();
            // The object row is copied into a fresh typed row so that empty strings can be turned
            // into nulls on the head and its child rows.
            operation.SaveToDataRowWithAllProperties(rOp);
            BxCoreUtility.NullifyEmptyStrings(rOp);

            // Child collections can be null, so each one is cleaned only when present.
            if (rOp.ResourceRequirements != null)
            {
                foreach (ProductTreeOperationResourceRequirementsRow r in rOp.ResourceRequirements)
                    BxCoreUtility.NullifyEmptyStrings(r);
            }

            if (rOp.Suppliers != null)
            {
                foreach (ProductTreeOperationSuppliersRow r in rOp.Suppliers)
                    BxCoreUtility.NullifyEmptyStrings(r);
            }

            // Copies the cleaned values back into the object row, so the later saves of children
            // built from operation also carry nulls instead of empty strings.
            operation.LoadFromDataRowWithAllProperties(rOp);

            if (isupdate)
            {
                // Update path: the head row is updated before any child reconciliation starts.
                tx.UpdateDataRow(rOp);

                // se currentResRq contiene una riga che non c'e' piu' in operation.ResourceRequirements
                // allora va cancellata [perche' l'utente le ha tolte dalla lista]
                List<ProductTreeOperationResourceRequirementsObjectRow> toBeDeleted = new List<ProductTreeOperationResourceRequirementsObjectRow>();

                // Selects this operation's stored resource requirements except those of type
                // TimeChange, which are reconciled separately further down.
                string wh = ClauseEQ(Me.ProductTreeOperationResourceRequirements.ProductTreeOperationIDColumn, operation.Code)
                    + " AND " + ClauseNE(Me.ProductTreeOperationResourceRequirements.ResourceTypeColumn, VVOperationResourceType.ToInt(VVOperationResourceTypeEnum.TimeChange));

                // This query runs before any insert below, so rows inserted in this pass cannot be
                // picked up as candidates for removal.
                ProductTreeOperationResourceRequirementsObjectList currentResRq = dal.ProductTreeOperationRequirementsQuery(tx, wh, null);

                // For each incoming requirement that is not TimeChange: if no stored row has its
                // code, it is skipped when flagged deleted and otherwise inserted under a new
                // code; if a stored row matches, it is removed or updated according to
                // HasBeenDeleted.
                foreach (ProductTreeOperationResourceRequirementsObjectRow resRq in operation.ResourceRequirements)
                {
                    if (resRq.ResourceType == VVOperationResourceTypeEnum.TimeChange)
                        continue;

                    ProductTreeOperationResourceRequirementsObjectRow currResourceRqRow = currentResRq.FindByCode(resRq.Code);
                    if (currResourceRqRow == null)
                    {
                        if (resRq.HasBeenDeleted)
                            continue; // può capitare

                        // Name and Code both get the next sequence number as a string; for
                        // example, a next number of 1042 gives Name = Code = "1042".
                        resRq.Name = resRq.Code = GetNextSequenceNumber(tx.DBConnectionParams).ToString();
                        resRq.ProductTreeOperationID = operation.Code;

                        ProductTreeOperationResourceRequirementsRow rResRq = Me.NewProductTreeOperationResourceRequirementsDataTable().NewProductTreeOperationResourceRequirementsRow();
                        resRq.SaveToDataRowWithAllProperties(rResRq);
                        tx.InsertDataRow(rResRq);
                        rResRq.Delete();
                        rResRq = null;
                    }
                    else
                    {
                        // Reuses the stored code so that the update or removal targets the
                        // existing record.
                        resRq.Name = resRq.Code = currResourceRqRow.Code;

                        ProductTreeOperationResourceRequirementsRow rResRq = Me.NewProductTreeOperationResourceRequirementsDataTable().NewProductTreeOperationResourceRequirementsRow();
                        resRq.SaveToDataRowWithAllProperties(rResRq);

                        if (resRq.HasBeenDeleted)
                            tx.RemoveDataRow(rResRq);
                        else
                            tx.UpdateDataRow(rResRq);

                        rResRq.Delete();
                        rResRq = null;
                    }
                }

                // Stored requirements whose code is not found among the incoming ones are
                // collected here and removed in the next loop, so the enumerated list is not
                // changed while it is being walked.
                foreach (ProductTreeOperationResourceRequirementsObjectRow currentResRqRow in currentResRq)
                {
                    if (ProductTreeOperationResourceRequirements_FindRowByResourceRequirementCode(operation.ResourceRequirements, currentResRqRow.Code) == null)
                    {
                        toBeDeleted.Add(currentResRqRow);
                    }
                }

                foreach (ProductTreeOperationResourceRequirementsObjectRow r in toBeDeleted)
                {
                    // Each removal goes through a fresh typed row built from the stored object
                    // row, which is the same pattern used for inserts and updates.
                    ProductTreeOperationResourceRequirementsRow rResRq = Me.NewProductTreeOperationResourceRequirementsDataTable().NewProductTreeOperationResourceRequirementsRow();
                    r.SaveToDataRowWithAllProperties(rResRq);
                    tx.RemoveDataRow(rResRq);
                    rResRq.Delete();
                    rResRq = null;
                }

                // anche per il dlg del tempo di attraversamento
                wh = ClauseEQ(Me.ProductTreeOperationResourceRequirements.ProductTreeOperationIDColumn, operation.Code)
                    + " AND " + ClauseEQ(Me.ProductTreeOperationResourceRequirements.ResourceTypeColumn, VVOperationResourceType.ToInt(VVOperationResourceTypeEnum.TimeChange));
                // Reconciles TimeChange requirements. Only the first incoming TimeChange row is
                // handled, because of the break below. If none is stored it is inserted under a
                // new code; otherwise it takes the first stored row's code and updates that
                // record. When the input has no TimeChange row, stored ones are left untouched.
                ProductTreeOperationResourceRequirementsObjectList existingTimeChangeRequests = dal.ProductTreeOperationRequirementsQuery(tx, wh, null);
                foreach (ProductTreeOperationResourceRequirementsObjectRow rr in operation.ResourceRequirements)
                {
                    if (rr.ResourceType == VVOperationResourceTypeEnum.TimeChange)
                    {
                        rr.ProductTreeOperationID = operation.Code;
                        if (existingTimeChangeRequests.Count == 0)
                        {
                            rr.Name = rr.Code = GetNextSequenceNumber(tx.DBConnectionParams).ToString();
                            ProductTreeOperationResourceRequirementsRow r = Me.NewProductTreeOperationResourceRequirementsDataTable().NewProductTreeOperationResourceRequirementsRow();
                            rr.SaveToDataRowWithAllProperties(r);
                            tx.InsertDataRow(r);
                            r.Delete();
                            r = null;
                        }
                        else
                        {
                            rr.Name = rr.Code = existingTimeChangeRequests[0].Code;
                            ProductTreeOperationResourceRequirementsRow r = Me.NewProductTreeOperationResourceRequirementsDataTable().NewProductTreeOperationResourceRequirementsRow();
                            rr.SaveToDataRowWithAllProperties(r);
                            tx.UpdateDataRow(r);
                            r.Delete();
                            r = null;
                        }
                        // Stops after the first TimeChange row, so any further TimeChange rows in
                        // the input are ignored.
                        break;
                    }
                }


                // suppliers
                List<ProductTreeOperationSuppliersObjectRow> toBeSuppliersDeleted = new List<ProductTreeOperationSuppliersObjectRow>();
                // Suppliers are matched on SupplierCode, not on the row Code the way resource
                // requirements are.
                wh = ClauseEQ(Me.ProductTreeOperationSuppliers.ProductTreeOperationIDColumn, operation.Code);
                ProductTreeOperationSuppliersObjectList currentSuppliers = dal.ProductTreeOperationSuppliersQuery(tx, wh, null);
                // Index of stored suppliers keyed by SupplierCode using the shared comparer; when
                // two stored rows have the same supplier code, only the first one is kept in the
                // index.
                BxDictionary<string, ProductTreeOperationSuppliersObjectRow> supplierReqsForOperation = new BxDictionary<string, ProductTreeOperationSuppliersObjectRow>(BxCoreUtility.DictionaryEqualityComparer);
                foreach (ProductTreeOperationSuppliersObjectRow supplierReq in currentSuppliers)
                {
                    if (!supplierReqsForOperation.ContainsKey(supplierReq.SupplierCode))
                        supplierReqsForOperation.Add(supplierReq.SupplierCode, supplierReq);
                }

                // A null incoming supplier list skips inserts and updates altogether.
                if (operation.Suppliers != null)
                {
                    foreach (ProductTreeOperationSuppliersObjectRow supplierReq in operation.Suppliers)
                    {
                        ProductTreeOperationSuppliersObjectRow currSupplierReq;
                        // An unknown supplier code gets a new row with a new sequence code. A
                        // known one reuses the stored code and is updated. HasBeenDeleted is not
                        // consulted for suppliers.
                        if (!supplierReqsForOperation.TryGetValue(supplierReq.SupplierCode, out currSupplierReq))
                        {
                            supplierReq.Name = supplierReq.Code = GetNextSequenceNumber(tx.DBConnectionParams).ToString();
                            supplierReq.ProductTreeOperationID = operation.Code;

                            ProductTreeOperationSuppliersRow rSupplierReq = Me.NewProductTreeOperationSuppliersDataTable().NewProductTreeOperationSuppliersRow();
                            supplierReq.SaveToDataRowWithAllProperties(rSupplierReq);
                            tx.InsertDataRow(rSupplierReq);
                            rSupplierReq.Delete();
                            rSupplierReq = null;
                        }
                        else
                        {
                            supplierReq.Name = supplierReq.Code = currSupplierReq.Code;

                            ProductTreeOperationSuppliersRow rSupplierReq = Me.NewProductTreeOperationSuppliersDataTable().NewProductTreeOperationSuppliersRow();
                            supplierReq.SaveToDataRowWithAllProperties(rSupplierReq);
                            tx.UpdateDataRow(rSupplierReq);
                            rSupplierReq.Delete();
                            rSupplierReq = null;
                        }
                    }
                }

                // Stored suppliers whose supplier code is absent from the input are collected and
                // then removed in the loop after this one.
                foreach (ProductTreeOperationSuppliersObjectRow currSupplierReq in currentSuppliers)
                {
                    if (ProductTreeOperationSuppliers_FindRowBySupplierCode(operation.Suppliers, currSupplierReq.SupplierCode) == null)
                    {
                        toBeSuppliersDeleted.Add(currSupplierReq);
                    }
                }

                foreach (ProductTreeOperationSuppliersObjectRow r in toBeSuppliersDeleted)
                {
                    ProductTreeOperationSuppliersRow rSupplierReq = Me.NewProductTreeOperationSuppliersDataTable().NewProductTreeOperationSuppliersRow();
                    r.SaveToDataRowWithAllProperties(rSupplierReq);
                    tx.RemoveDataRow(rSupplierReq);
                    rSupplierReq.Delete();
                    rSupplierReq = null;
                }



                // update dei parametri

                List<ProductTreeOperationParametersRow> toBeParamsDeleted = new List<ProductTreeOperationParametersRow>();
                // Loads this operation's stored parameters inside the same transaction.
                ProductTreeOperationParametersDataTable currentParams = ProductTreeOperationParametersQueryByObjEntryInsideTransaction(dal, tx, operation.Code);

                // Parameters are already typed data rows, so they are written directly, without an
                // intermediate row. A row that is not stored gets a new code and is inserted. A
                // stored row is updated, and when it is flagged deleted it is marked IsDeleted
                // instead of being removed.
                foreach (ProductTreeOperationParametersRow param in operation.Parameters)
                {
                    ProductTreeOperationParametersRow currParamsRow = currentParams.FindByCode(param.Code);
                    if (currParamsRow == null)
                    {
                        param.Name = param.Code = GetNextSequenceNumber(tx.DBConnectionParams).ToString();
                        param.ProductTreeOperationID = operation.Code;
                        tx.InsertDataRow(param);
                    }
                    else
                    {
                        if (param.HasBeenDeleted)
                            param.IsDeleted = true;

                        tx.UpdateDataRow(param);
                    }
                }

                // Nested scan comparing codes with string equality (ordinal, case-sensitive). Any
                // stored parameter with no incoming row of the same code is queued for removal.
                // Rows inserted above have already been given new codes by this point.
                foreach (ProductTreeOperationParametersRow currParamRow in currentParams)
                {
                    bool found = false;
                    foreach (ProductTreeOperationParametersRow r in operation.Parameters)
                    {
                        if (currParamRow.Code == r.Code)
                        {
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                        toBeParamsDeleted.Add(currParamRow);
                }

                foreach (ProductTreeOperationParametersRow r in toBeParamsDeleted)
                {
                    // Unlike the soft-deleted rows above, parameters missing from the input are
                    // physically removed.
                    tx.RemoveDataRow(r);
                }
            }
            else
            {
                // Insert path: the head row goes first, then each child set, but only when its
                // create flag is set and the collection is not null.
                tx.InsertDataRow(rOp);

                // Every inserted requirement gets a new sequence code whatever code it came in
                // with; rows flagged deleted are skipped.
                if (createResReq && operation.ResourceRequirements != null)
                {
                    foreach (ProductTreeOperationResourceRequirementsObjectRow resReq in operation.ResourceRequirements)
                    {
                        if (resReq.HasBeenDeleted)
                            continue;

                        resReq.Name = resReq.Code = GetNextSequenceNumber(tx.DBConnectionParams).ToString();
                        resReq.ProductTreeOperationID = operation.Code;

                        ProductTreeOperationResourceRequirementsRow rResRq = Me.NewProductTreeOperationResourceRequirementsDataTable().NewProductTreeOperationResourceRequirementsRow();
                        resReq.SaveToDataRowWithAllProperties(rResRq);
                        tx.InsertDataRow(rResRq);
                        rResRq.Delete();
                        rResRq = null;
                    }
                }

                // Suppliers are inserted without a HasBeenDeleted check, each under a new sequence
                // code.
                if (createSuppliers && operation.Suppliers != null)
                {
                    foreach (ProductTreeOperationSuppliersObjectRow supplierReq in operation.Suppliers)
                    {
                        supplierReq.Name = supplierReq.Code = GetNextSequenceNumber(tx.DBConnectionParams).ToString();
                        supplierReq.ProductTreeOperationID = operation.Code;
                        ProductTreeOperationSuppliersRow rSupplierReq = Me.NewProductTreeOperationSuppliersDataTable().NewProductTreeOperationSuppliersRow();
                        supplierReq.SaveToDataRowWithAllProperties(rSupplierReq);
                        tx.InsertDataRow(rSupplierReq);
                        rSupplierReq.Delete();
                        rSupplierReq = null;
                    }
                }

                // Parameters get a new code and the operation's code, and are then inserted as
                // they are.
                if (createParameters && operation.Parameters != null)
                {
                    foreach (ProductTreeOperationParametersRow param in operation.Parameters)
                    {
                        param.Name = param.Code = GetNextSequenceNumber(tx.DBConnectionParams).ToString();
                        param.ProductTreeOperationID = operation.Code;
                        tx.InsertDataRow(param);
                    }
                }

                // On the insert path, cost amounts go through MaCCCostAmountSetAllAdded before the
                // shared cost-amount save that follows.
                if (operation.CostAmounts != null)
                    MaCCCostAmountSetAllAdded(operation.CostAmounts);
            }

            // The temporary head row is deleted and the reference cleared once both paths have
            // used it.
            rOp.Delete();
            rOp = null;

            // controllo costAmounts != null per evitare NullReferenceException
            if (operation.CostAmounts != null)
                MaCCCostAmountUpdateInsideTransaction(dal, tx, MaCCCostAmountRow.ParentEnum.ProductTreeOperation,
                operation.Code, operation.CostAmounts);
        }

        /// <summary>
        /// Esegue una transazione dummy in scrittura per allineare internamente la versione interna di SAP sul Database.
        /// In questo modo viene evitato l'impostazione dello stato di sola lettura del contesto DI.
        /// </summary>
        /// <param name="session">Sessione</param>
        public virtual void DoDummyUpdateToAvoidConcurrencyProblemsForDI(BxDBConnectionParams session)
        {
            // Runs the DAL's dummy update inside a transaction from StartADONETReadOnlyTransaction
            // and commits it; failures roll back and are rethrown wrapped.
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    dal.DoDummyUpdateToAvoidConcurrencyProblemsForDI(tx);
                    tx.Commit();
                }
                catch (Exception exc)
                {
                    tx.Rollback();
                    throw new Exception(exc.Message, exc);
                }
            }
        }

        #endregion ProductTreeOperationCreateOrUpdate

        #region Shifts

        /// <summary>
        /// Returns the shifts whose codes are in the list, ordered by the Shift column. A null list
        /// throws at the Count check.
        /// </summary>
        public virtual ShiftDataTable ShiftsQueryByCodes(BxDBConnectionParams session, List<string> codes)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    string wh = null;

                    ShiftDataTable result = null;

                    // An empty list returns a new empty table without querying, so no IN clause is
                    // ever built from zero codes.
                    if (codes.Count > 0)
                    {
                        wh = BxCoreUtility.ClauseIN(Me.Shift.CodeColumn, codes);

                        string orderby = BxCoreUtility.DBColumnName(Me.Shift.ShiftColumn);
                        result = tx.QueryDataTable<ShiftDataTable>(wh, orderby);
                    }
                    else
                        result = Me.NewShiftDataTable();

                    // Read-only transactions are still committed before the result is returned.
                    tx.Commit();
                    return result;
                }
                catch (Exception exc)
                {
                    tx.Rollback();
                    throw new Exception(exc.Message, exc);
                }
            }
        }

        #endregion Shifts

        #region PriceListGetDefault

        /// <summary>
        /// Pass-through to the DAL for the default price list number, run in a read-only
        /// transaction.
        /// </summary>
        public virtual int PriceListGetDefault(BxDBConnectionParams session)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    int result = dal.PriceListGetDefault(tx);
                    tx.Commit();
                    return result;
                }
                catch (Exception exc)
                {
                    tx.Rollback();
                    throw new Exception(exc.Message, exc);
                }
            }
        }

        #endregion PriceListGetDefault


        /// <summary>
        /// Pass-through lookup of one inventory cycle row by its code, run in a read-only
        /// transaction.
        /// </summary>
        public virtual InventoryCyclesRow InventoryCyclesGetByKey(BxDBConnectionParams session, int code)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    InventoryCyclesRow result = dal.InventoryCyclesGetByKey(tx, code);
                    tx.Commit();
                    return result;
                }
                catch (Exception exc)
                {
                    tx.Rollback();
                    throw new Exception(exc.Message, exc);
                }
            }
        }

        #region ItemGetPriceAndCurrencyForPriceList

        /// <summary>
        /// Convenience overload: the isManual result is discarded and a null local currency is
        /// passed to the full overload.
        /// </summary>
        public virtual bool ItemGetPriceAndCurrencyForPriceList(BxDBConnectionParams session, string itemCode, int listNum, out decimal price, out string currency)
        {
            bool isManual;
            return ItemGetPriceAndCurrencyForPriceList(session, itemCode, listNum, out price, out currency, out isManual, null);
        }

        /// <summary>
        /// Same as above, but with the caller's local currency passed through.
        /// </summary>
        public virtual bool ItemGetPriceAndCurrencyForPriceList(BxDBConnectionParams session, string itemCode, int listNum, out decimal price, out string currency, string localCurrency)
        {
            bool isManual;
            return ItemGetPriceAndCurrencyForPriceList(session, itemCode, listNum, out price, out currency, out isManual, localCurrency);
        }

        /// <summary>
        /// Full overload: the DAL call fills price, currency and isManual and returns the bool
        /// result. If it throws, the exception is wrapped and rethrown, so no values are returned.
        /// </summary>
        public virtual bool ItemGetPriceAndCurrencyForPriceList(BxDBConnectionParams session, string itemCode, int listNum, out decimal price, out string currency, out bool isManual, string localCurrency)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    bool result = dal.ItemGetPriceAndCurrencyForPriceList(tx, itemCode, listNum, out price, out currency, out isManual, localCurrency);
                    tx.Commit();
                    return result;
                }
                catch (Exception exc)
                {
                    tx.Rollback();
                    throw new Exception(exc.Message, exc);
                }
            }
        }

        #endregion ItemGetPriceAndCurrencyForPriceList

        #region GetLocalCurrencyFromCompanyDetails

        /// <summary>
        /// Reads the company's local currency through the DAL in a read-only transaction and
        /// returns it unchanged.
        /// </summary>
        public virtual string GetLocalCurrencyFromCompanyDetails(BxDBConnectionParams session)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
            {
                try
                {
                    string result = dal.GetLocalCurrencyFromCompanyDetails(tx);
                    tx.Commit();
                    return result;
                }
                catch (Exception exc)
                {
                    tx.Rollback();
                    throw new Exception(exc.Message, exc);
                }
            }
        }

        #endregion GetLocalCurrencyFromCompanyDetails
    }
}
