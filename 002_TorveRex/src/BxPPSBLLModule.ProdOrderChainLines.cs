/*
 * Covers production order operations, the copying of user-defined fields from BoMs to production
 * orders, production order chain lines and a supplier delivery lookup. Most public methods follow
 * one pattern: get a DAL module for the session, open an ADO.NET or SBO DI transaction, do the
 * work and commit. On an exception they roll back and rethrow. Many delegate to an _InTX or
 * InTransaction method that takes an open transaction and does not commit, so a caller can combine
 * several steps in one transaction of its own. The UDF copy works on DI API business objects,
 * while the other reads and writes use dataset tables, rows or SQL text.
 */
namespace TorveRex {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using BxLib;
    using BxLibCore;
    using System.Data;
    using BxDALInterfaces;
    using BxPPSDALModules;
    using BxPPSDataSets;
    using System.Data.SqlClient;
    using BxPPS_DAL;
    using BxDALforADONET;
    using BxDALforSBODIAPI;
    using BxPPSDataSets.DataObjects;
    using TxDataSets;

    partial class BxPPSBLLModule {
        /// <summary>
        /// Calculates the fields for the operation time in UoM
        /// </summary>
        public virtual void ProdOrderOperationCalculateConvertedTimeFields(BxDBConnectionParams session, BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrderOperationObjectRow prodOrderOper) {
            // Only the in-memory row changes: each of the six ...InSeconds values is converted
            // into the operation's time unit and stored in the matching ...ConvertedTrans field.
            // Nothing is written to the database here.
            BxUnitConversionModule ucm = BxPPS_BLL.BxPPS_BLLModulesManager.Get(session).GetUnitConversionModule();
            // All six conversions use the one unit read from OperationTimeUoM.
            string timeUoM = prodOrderOper.OperationTimeUoM;
            prodOrderOper.BeforeTimeConvertedTrans = ucm.ConvertFromBaseTime(prodOrderOper.BeforeTimeInSeconds, timeUoM);
            prodOrderOper.AfterTimeConvertedTrans = ucm.ConvertFromBaseTime(prodOrderOper.AfterTimeInSeconds, timeUoM);
            prodOrderOper.SetupTimeConvertedTrans = ucm.ConvertFromBaseTime(prodOrderOper.SetupTimeInSeconds, timeUoM);
            prodOrderOper.SafetyTimeConvertedTrans = ucm.ConvertFromBaseTime(prodOrderOper.SafetyTimeInSeconds, timeUoM);
            prodOrderOper.JobTimeConvertedTrans = ucm.ConvertFromBaseTime(prodOrderOper.JobTimeInSeconds, timeUoM);
            prodOrderOper.TeardownTimeConvertedTrans = ucm.ConvertFromBaseTime(prodOrderOper.TeardownTimeInSeconds, timeUoM);
        }

        /// <summary>
        /// Writes operations and resource requirements in one ADO.NET transaction, so either both
        /// tables are saved or, after rollback, neither is.
        /// </summary>
        public virtual void ProdOrderOperationsAndResourceRequirementsUpdate(BxDBConnectionParams session, BxPPSDataSet.ProductionOrderOperationDataTable pooTable, BxPPSDataSet.ProductionOrderOperationResourceRequirementsDataTable pooResReqTable) {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
                using (BxIADONETTransaction tx = this.StartADONETTransaction(dal, session)) {
                    try {
                        this.ProdOrderOperationsAndResourceRequirementsUpdate_InTX(pooTable, pooResReqTable, tx);
                        tx.Commit();
                    }
                    catch (Exception e) {
                        tx.Rollback();
                        // The caught exception is thrown again as it is, not wrapped as in most
                        // other methods here.
                        throw e;
                    }
                }
            }
        }

        /// <summary>
        /// Every row of both tables is passed through SetRowStateAddedOrModified(true) before
        /// either table is saved. The operations table is then written before the resource
        /// requirements table. The transaction belongs to the caller and is not committed here.
        /// </summary>
        public void ProdOrderOperationsAndResourceRequirementsUpdate_InTX(BxPPSDataSet.ProductionOrderOperationDataTable pooTable, BxPPSDataSet.ProductionOrderOperationResourceRequirementsDataTable pooResReqTable, BxIDALTransaction tx) {
            foreach (DataRow r in pooTable) {
                r.SetRowStateAddedOrModified(true);
            }
            foreach (DataRow r in pooResReqTable) {
                r.SetRowStateAddedOrModified(true);
            }
            tx.UpdateUserTable<BxPPSDataSet.ProductionOrderOperationDataTable>(pooTable);
            tx.UpdateUserTable<BxPPSDataSet.ProductionOrderOperationResourceRequirementsDataTable>(pooResReqTable);
        }

        /// <summary>
        /// This method copies UDFs from BoM to Production orders
        /// </summary>
        /// <param name="session">The session to be used</param>
        /// <param name="prodOrderDocEntries">The production order doc entries to be copied</param>
        public virtual void UDFCopyFromBoMsToProdOrders(BxDBConnectionParams session, List<int> prodOrderDocEntries) {
            // One SBO DI transaction covers all listed orders, so an exception on any order rolls
            // back the copies made for the earlier ones. An empty list just commits an empty
            // transaction. Unlike the single-order method below, this one makes no database type
            // check.
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
                using (BxISBODITransaction tx = this.StartSBODITransaction(dal, session, false)) {
                    try {
                        foreach (int prodOrderDocEntry in prodOrderDocEntries) {
                            UDFCopyFromBoMToProdOrderInTransaction(prodOrderDocEntry, tx);
                        }
                        tx.Commit();
                    }
                    catch (Exception ex) {
                        tx.Rollback();
                        throw ex;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the UDFs with the same nae from the given BoM to the
        /// given production order in this production order doc entry
        /// </summary>
        public virtual void UDFCopyFromBoMToProdOrder(BxDBConnectionParams session, int prodOrderDocEntry) {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
                using (BxISBODITransaction tx = this.StartSBODITransaction(dal, session, false)) {
                    try {
                        // On HANA databases the copy is skipped, yet the transaction is still
                        // committed and the call returns normally.
                        if (!BxCoreUtility.DBTYPE_HANA) {
                            UDFCopyFromBoMToProdOrderInTransaction(prodOrderDocEntry, tx);
                        }
                        tx.Commit();
                    }
                    catch (Exception ex) {
                        tx.Rollback();
                        throw new Exception("Error in UDFCopyFromBoMToProdOrder", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the production order by its doc entry and the BoM keyed by the order's ItemNo. It
        /// then copies each active, listed user field found on both objects and saves the order
        /// with Update. It runs in the caller's transaction and does not commit.
        /// </summary>
        private static void UDFCopyFromBoMToProdOrderInTransaction(int prodOrderDocEntry, BxISBODITransaction tx) {
            using (COMObjRef<SAPbobsCOM.ProductionOrders> prodOrder = new COMObjRef<SAPbobsCOM.ProductionOrders>(tx, SAPbobsCOM.BoObjectTypes.oProductionOrders)) {
                using (COMObjRef<SAPbobsCOM.ProductTrees> bom = new COMObjRef<SAPbobsCOM.ProductTrees>(tx, SAPbobsCOM.BoObjectTypes.oProductTrees)) {
                    prodOrder.Obj.GetByKey(prodOrderDocEntry);
                    bom.Obj.GetByKey(prodOrder.Obj.ItemNo);
                    // Read the column names for which the copy shall be done in the table translations
                    BxPPSDataSet.UDFCopyFromBoMToProdOrderDataTable ccTable = tx.QueryDataTable<BxPPSDataSet.UDFCopyFromBoMToProdOrderDataTable>(null, null);
                    SAPbobsCOM.Fields fieldsBoM = bom.Obj.UserFields.Fields;
                    SAPbobsCOM.Fields fieldsProdOrder = prodOrder.Obj.UserFields.Fields;
                    foreach (BxPPSDataSet.UDFCopyFromBoMToProdOrderRow row in ccTable) {
                        if (row.IsActive) {
                            SAPbobsCOM.Field udfBoM = fieldsBoM.Item(row.ColumnName);
                            SAPbobsCOM.Field udfProdOrder = fieldsProdOrder.Item(row.ColumnName);
                            // A column found on only one of the two objects is skipped.
                            if (udfBoM != null && udfProdOrder != null) {
                                // && binds tighter than ||, so a value is copied when type and
                                // subtype both match, or when both fields are alphanumeric and the
                                // BoM field is no larger. Example with differing subtypes: an
                                // alpha field of size 20 copies into one of size 50, but size 50
                                // into size 20 does not. With equal subtypes, the size is not
                                // checked.
                                if (udfBoM.Type == udfProdOrder.Type && udfBoM.SubType == udfProdOrder.SubType
                                    || udfBoM.Type == SAPbobsCOM.BoFieldTypes.db_Alpha && udfProdOrder.Type == SAPbobsCOM.BoFieldTypes.db_Alpha && udfBoM.Size <= udfProdOrder.Size) {
                                    udfProdOrder.Value = udfBoM.Value;
                                }
                            }
                        }
                    }
                    // Update is called once after all fields are set, even when no field was
                    // copied.
                    prodOrder.Obj.Update();
                }
            }
        }
        /// <summary>
        /// Reads the chain lines whose production order entry is in the given list, in one
        /// read-only transaction. Errors are rewrapped with the same message.
        /// </summary>
        public virtual BxPPSDataSet.ProductionOrderChainLinesDataTable ProductionOrderChainLines_QueryForProductionOrders(BxDBConnectionParams session, List<int> prodOrderDocEntries) {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
                using (BxIDALTransaction tx = this.StartADONETReadOnlyTransaction(dal, session)) {
                    try {
                        string sqlBExpr = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ProductionOrderChainLines.ProductionOrderDocEntryColumn, prodOrderDocEntries);
                        BxPPSDataSet.ProductionOrderChainLinesDataTable chainLineTable = tx.QueryDataTable<BxPPSDataSet.ProductionOrderChainLinesDataTable>(sqlBExpr);
                        tx.Commit();
                        return chainLineTable;
                    }
                    catch (Exception ex) {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the _InTX query below in its own read-only transaction.
        /// </summary>
        public virtual BxPPSDataSet.ProductionOrderChainLinesDataTable ProductionOrderChainLines_QueryForProductionOrder(BxDBConnectionParams session, int prodOrderDocEntry) {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
                using (BxIDALTransaction tx = this.StartADONETReadOnlyTransaction(dal, session)) {
                    try {
                        BxPPSDataSet.ProductionOrderChainLinesDataTable chainLineTable = ProductionOrderChainLines_QueryForProductionOrder_InTX(prodOrderDocEntry, tx);
                        tx.Commit();
                        return chainLineTable;
                    }
                    catch (Exception ex) {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Reads all chain lines for one production order entry inside the caller's transaction,
        /// with no ordering argument passed.
        /// </summary>
        public virtual BxPPSDataSet.ProductionOrderChainLinesDataTable ProductionOrderChainLines_QueryForProductionOrder_InTX(int prodOrderDocEntry, BxIDALTransaction tx) {
            string sqlBExpr = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrderChainLines.ProductionOrderDocEntryColumn, prodOrderDocEntry);
            BxPPSDataSet.ProductionOrderChainLinesDataTable chainLineTable = tx.QueryDataTable<BxPPSDataSet.ProductionOrderChainLinesDataTable>(sqlBExpr);
            return chainLineTable;
        }

        /// <summary>
        /// Saves a whole chain line table in one transaction through the _InTX method. That method
        /// uses UpdateUserTable, so what gets written follows how UpdateUserTable handles the
        /// table's rows.
        /// </summary>
        public virtual void ProductionOrderChainLines_Add(BxDBConnectionParams session, BxPPSDataSet.ProductionOrderChainLinesDataTable prodOrderChainLines) {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
                using (BxIDALTransaction tx = this.StartADONETTransaction(dal, session)) {
                    try {
                        ProductionOrderChainLines_Add_InTX(prodOrderChainLines, tx);
                        tx.Commit();
                    }
                    catch (Exception ex) {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Does not commit; the caller owns tx.
        /// </summary>
        public void ProductionOrderChainLines_Add_InTX(BxPPSDataSet.ProductionOrderChainLinesDataTable prodOrderChainLines, BxIDALTransaction tx) {
            tx.UpdateUserTable<BxPPSDataSet.ProductionOrderChainLinesDataTable>(prodOrderChainLines);
        }

        /// <summary>
        /// Inserts one row with InsertDataRow in its own transaction, unlike the table variant
        /// above, which goes through UpdateUserTable.
        /// </summary>
        public virtual void ProductionOrderChainLine_Add(BxDBConnectionParams session, BxPPSDataSet.ProductionOrderChainLinesRow prodOrderChainLine) {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
                using (BxIDALTransaction tx = this.StartADONETTransaction(dal, session)) {
                    try {
                        tx.InsertDataRow(prodOrderChainLine);
                        tx.Commit();
                    }
                    catch (Exception ex) {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Updates one row in its own transaction through the _InTX method, which calls
        /// UpdateDataRow.
        /// </summary>
        public virtual void ProductionOrderChainLine_Update(BxDBConnectionParams session, BxPPSDataSet.ProductionOrderChainLinesRow prodOrderChainLine) {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
                using (BxIDALTransaction tx = this.StartADONETTransaction(dal, session)) {
                    try {
                        ProductionOrderChainLine_Update_InTX(prodOrderChainLine, tx);
                        tx.Commit();
                    }
                    catch (Exception ex) {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Does not commit; the change becomes permanent only when the caller commits tx.
        /// </summary>
        public void ProductionOrderChainLine_Update_InTX(BxPPSDataSet.ProductionOrderChainLinesRow prodOrderChainLine, BxIDALTransaction tx) {
            tx.UpdateDataRow(prodOrderChainLine);
        }

        /// <summary>
        /// Deletes one row in its own transaction by way of RemoveDataRow in the _InTX method.
        /// </summary>
        public virtual void ProductionOrderChainLine_Delete(BxDBConnectionParams session, BxPPSDataSet.ProductionOrderChainLinesRow prodOrderChainLine) {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
                using (BxIDALTransaction tx = this.StartADONETTransaction(dal, session)) {
                    try {
                        ProductionOrderChainLine_Delete_InTX(prodOrderChainLine, tx);
                        tx.Commit();
                    }
                    catch (Exception ex) {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        public void ProductionOrderChainLine_Delete_InTX(BxPPSDataSet.ProductionOrderChainLinesRow prodOrderChainLine, BxIDALTransaction tx) {
            tx.RemoveDataRow(prodOrderChainLine);
        }

        // Generates a list of deliveries of purchase orders that are placed from a certain operation at a certain supplier
        public List<Dictionary<string, object>> MobilePDC_QueryAllDeliveriesForOperationAndSupplier(BxDBConnectionParams session, string operationID, string supplierCode) {
            // Works in two stages inside one ADO.NET transaction. First it collects the distinct
            // pairs of purchase order entry and operation code from line extensions tied to
            // operationID whose purchase order has supplierCode as card code. Then, for each pair,
            // it reads the delivery note lines based on that purchase order. If there are no
            // pairs, an empty list is committed and returned.
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
                using (BxIDALTransaction tx = this.StartADONETTransaction(dal, session)) {
                    try {
                        //First we generate the relevant issues 
                        string sqlStr = "SELECT DISTINCT " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PurchaseOrderLineExtension.PurchaseOrderDocEntryColumn) + ", " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PurchaseOrderLineExtension.OperationCodeColumn) +
                                                          " FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.PurchaseOrderLineExtension) + ", " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.PurchaseOrders) +
                                                          " WHERE " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PurchaseOrderLineExtension.PurchaseOrderDocEntryColumn, BxPPSDataSet.Me.PurchaseOrders.DocEntrySBOColumn)
                                                             + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PurchaseOrderLineExtension.ProductionOrderOperationLineIDColumn, operationID)
                                                             + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PurchaseOrders.CardCodeSBOColumn, supplierCode);
                        // Each pair keeps the purchase order DocEntry as Key and the
                        // OperationCodeColumn value as Value; the second query compares that value
                        // with the delivery line's item code column.
                        List<KeyValuePair<int, string>> issues = new List<KeyValuePair<int, string>>();
                        // The purchase order document entries and itemcodes are stored as keyvaluepairs in a list called issues
                        using (TxISQLRecordset recordset = tx.GetRecordset(sqlStr)) {
                            // Each pass reads the current record and then calls MoveNext; without
                            // MoveNext the loop would never reach EoF.
                            while (!recordset.EoF) {
                                int docEntry = recordset.GetFieldInt(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PurchaseOrderLineExtension.PurchaseOrderDocEntryColumn));
                                string itemCode = recordset.GetFieldString(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PurchaseOrderLineExtension.OperationCodeColumn));
                                issues.Add(new KeyValuePair<int, string>(docEntry, itemCode));
                                recordset.MoveNext();
                            }
                        }
                        // The list (for our special purpose called deliveries) will contain a list of dictionarys that will return
                        // informations for each delivery 
                        List<Dictionary<string, object>> deliveries = new List<Dictionary<string, object>>();
                        // for each purchase order we generate a list of all its deliveries:
                        foreach (KeyValuePair<int, string> issue in issues) {
                            // A delivery line matches when its base document type is purchase
                            // order, its base key equals the pair's Key and its item code equals
                            // the pair's Value. Example: the pair (120, "OP1") selects lines based
                            // on purchase order 120 with item code OP1. A line has one base key
                            // and one item code, so it matches at most one pair. A delivery note
                            // with several matching lines still appears once per line.
                            sqlStr = "SELECT " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PurchaseDeliveryNotes.DocEntrySBOColumn) + ", " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PurchaseDeliveryNotes.DocNumSBOColumn) + ", " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PurchaseDeliveryNotes.DocDueDateSBOColumn) + ", " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PurchaseDeliveryNotes.DocDateSBOColumn) + ", " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PurchaseDeliveryNotesLines.QuantitySBOColumn) + ", " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PurchaseDeliveryNotes.CardCodeSBOColumn) +
                                      " FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.PurchaseDeliveryNotes) + ", " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.PurchaseDeliveryNotesLines) + 
                                      " WHERE " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PurchaseDeliveryNotes.DocEntrySBOColumn, BxPPSDataSet.Me.PurchaseDeliveryNotesLines.DocEntrySBOColumn) +
                                         " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PurchaseDeliveryNotesLines.BaseDocumentTypeSBOColumn, (int)SAPbobsCOM.BoObjectTypes.oPurchaseOrders) +
                                         " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PurchaseDeliveryNotesLines.BaseDocumentKeySBOColumn, issue.Key)
                                         + " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PurchaseDeliveryNotesLines.ItemCodeSBOColumn, issue.Value);
                            using (TxISQLRecordset recordset = tx.GetRecordset(sqlStr)) {
                                while (!recordset.EoF) {
                                    DateTime dueDate = recordset.GetFieldDate(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PurchaseDeliveryNotes.DocDueDateSBOColumn));
                                    DateTime date = recordset.GetFieldDate(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PurchaseDeliveryNotes.DocDateSBOColumn));
                                    int docNum = recordset.GetFieldInt(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PurchaseDeliveryNotes.DocNumSBOColumn));
                                    int docEntry = recordset.GetFieldInt(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PurchaseDeliveryNotes.DocEntrySBOColumn));
                                    Decimal quantity = recordset.GetFieldDecimal(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PurchaseDeliveryNotesLines.QuantitySBOColumn));
                                    string cardCode = recordset.GetFieldString(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PurchaseDeliveryNotes.CardCodeSBOColumn));
                                    // Each matching line becomes a dictionary with six fixed keys;
                                    // Quantity comes from the line, and the other five values come
                                    // from the note header.
                                    Dictionary<string, object> dictionaryForOneDelivery = new Dictionary<string, object>();
                                    dictionaryForOneDelivery.Add("DocNum", docNum);
                                    dictionaryForOneDelivery.Add("DocEntry", docEntry);
                                    dictionaryForOneDelivery.Add("DocDueDate", dueDate);
                                    dictionaryForOneDelivery.Add("DocDate", date);
                                    dictionaryForOneDelivery.Add("Quantity", quantity);
                                    dictionaryForOneDelivery.Add("CardCode", cardCode);
                                    deliveries.Add(dictionaryForOneDelivery);
                                    recordset.MoveNext();
                                }
                            }


                        }
                        // Commits even though nothing was written; on an exception the rollback
                        // below runs and the error is rewrapped with the same message.
                        tx.Commit();
                        return deliveries;
                    }
                    catch (Exception ex) {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }
    }
}
