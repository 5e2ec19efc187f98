/*
 * Reads production orders, their lines and work-center resource allocations through a
 * BxPPSDALModule. Each wrapper method gets a DAL module for the session, opens a read-only ADO.NET
 * transaction, queries directly or through an "Inner"/"_InTX" helper, commits and returns the
 * result; on any exception it rolls back and rethrows. The helpers take the caller's dal and tx,
 * so several lookups can share one transaction. Filters are SQL where clauses built by joining
 * column names from the BxPPSDataSet schema with values passed through BxCoreUtility.ToSQLString.
 * The milestoned lookups first load one operation line, then select the lines of the same document
 * and milestone group, filtered by row type and, for bookings, by a milestone type chosen from the
 * posting code.
 */
using System;
using System.Collections.Generic;
using System.Linq;



using BxDALInterfaces;

using SAPbobsCOM;

using BxPPS_DAL;
using BxPPSDALModules;

using BxLib;
using BxLibCore;

using BxPPSDataSets;


using TxDataSets;
using BxPPSDataSets.DataObjects;
using System.Xml.Linq;

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxDALInterfaces.BxBLLModule
    {
        /// <summary>
        /// Loads the production order whose DocNum equals docNum inside the caller's transaction
        /// and attaches its lines. Returns null when no order matches, and then no line query runs.
        /// The lines are fetched by the order's AbsoluteEntrySBO, not by docNum.
        /// </summary>
        public virtual BxPPSDataObjectSet.ProductionOrdersObjectRow ProdOrderGetByDocNumWithProdOrderLineInner(
                   BxPPSDALModules.BxPPSDALModule dal,
                   BxDALInterfaces.BxIADONETTransaction tx, int docNum)
        {
            // The clause is the DocNum column name, " = ", and the literal that ToSQLString makes
            // from docNum; for docNum 1042 it compares that column with the literal for 1042.
            string whereClause = BxPPSDataSets.BxPPSDataSet.Me.ProductionOrders.DocNumColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(docNum);

            BxPPSDataObjectSet.ProductionOrdersObjectRow prodOrder = dal.ProdOrderQuery(tx, whereClause, null);

            if (prodOrder != null)
            {
                BxPPSDataObjectSet.ProductionOrders_LinesObjectList prodOrderLines = this.ProdOrderLinesQueryByDocEntryInner(dal,tx,prodOrder.AbsoluteEntrySBO);
                // A fresh list replaces whatever ProductionOrders_Lines held before, so afterwards
                // the order carries exactly the lines this query returned.
                prodOrder.ProductionOrders_Lines = new List<BxPPSDataObjectSet.ProductionOrders_LinesObjectRow>();
                foreach (BxPPSDataObjectSet.ProductionOrders_LinesObjectRow prodOrderLine in prodOrderLines)
                {
                    prodOrder.ProductionOrders_Lines.Add(prodOrderLine);
                }

            }   

            return prodOrder;
        }

        /// <summary>
        /// Looks up an order by its BxID column, not by DocNum, in its own read-only transaction.
        /// Only the header is loaded; ProductionOrders_Lines is not filled here, unlike
        /// ProdOrderGetByDocNumWithProdOrderLineInner. A null result is returned as is.
        /// </summary>
        public virtual BxPPSDataObjectSet.ProductionOrdersObjectRow ProdOrderGetByObjEntry(BxDBConnectionParams session, string objEntry)
        {
            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxDALInterfaces.BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        string whereClause = BxPPSDataSets.BxPPSDataSet.Me.ProductionOrders.BxIDColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(objEntry);
                        BxPPSDataObjectSet.ProductionOrdersObjectRow prodOrder = dal.ProdOrderQuery(tx, whereClause, null);
               
                        // Committing before the return ends the read-only transaction normally;
                        // the using blocks then dispose the transaction and the DAL module.
                        tx.Commit();

                        return prodOrder;
                    }
                    catch (Exception ex)
                    {
                        // Rolling back before rethrowing ends the transaction on the failure path.
                        // Callers receive a plain Exception with the same message; the original
                        // exception and its type are in InnerException.
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Matches one line by the pair DocEntry and LineNumberSBO, joined with AND so both must
        /// match. It runs in the caller's transaction, and the wrapper below is its only caller
        /// here.
        /// </summary>
        private BxPPSDataObjectSet.ProductionOrders_LinesObjectRow ProdOrderLineGetByDocEntryAndDocLineInner(BxPPSDALModules.BxPPSDALModule dal, BxDALInterfaces.BxIADONETTransaction tx, int docEntry, int docLine)
        {
            string whereClause = BxPPSDataSets.BxPPSDataSet.Me.ProductionOrders_Lines.DocEntryColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(docEntry)
                               + " AND "
                               + BxPPSDataSets.BxPPSDataSet.Me.ProductionOrders_Lines.LineNumberSBOColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(docLine);

            BxPPSDataObjectSet.ProductionOrders_LinesObjectRow prodOrderLine = dal.ProdOrderLineQuery(tx, whereClause, null);

            return prodOrderLine;
        }
        /// <summary>
        /// Returns a typed DataRow instead of the object row: the object row's properties are
        /// copied into a new ProductionOrders_LinesRow. Returns null when no line matches docEntry
        /// and docLine. The row comes from a new table but is not added to it, whereas
        /// ProdOrderLineGetByObjEntryInner adds its row.
        /// </summary>
        public virtual BxPPSDataSets.BxPPSDataSet.ProductionOrders_LinesRow ProdOrderLineGetByDocEntryAndDocLine(BxDBConnectionParams session, int docEntry, int docLine)
        {
            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxDALInterfaces.BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        BxPPSDataObjectSet.ProductionOrders_LinesObjectRow prodOrderLine = this.ProdOrderLineGetByDocEntryAndDocLineInner(dal, tx, docEntry, docLine);

                        tx.Commit();

                        BxPPSDataSet.ProductionOrders_LinesRow result = null;
                        if (prodOrderLine != null)
                        {
                            result = BxPPSDataSet.Me.NewProductionOrders_LinesDataTable().NewProductionOrders_LinesRow();
                            prodOrderLine.SaveToDataRowWithAllProperties(result);
                        }

                        return result;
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
        /// Wraps ProdOrderLineGetByObjEntryInner in its own read-only transaction, so callers that
        /// hold no transaction can fetch a line by its BxID.
        /// </summary>
        [InterfaceForPDCImporter]
        public virtual BxPPSDataSets.BxPPSDataSet.ProductionOrders_LinesRow ProdOrderLineGetByObjEntry(BxDBConnectionParams session,  string objEntry)
        {
            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxDALInterfaces.BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        BxPPSDataSets.BxPPSDataSet.ProductionOrders_LinesRow result = this.ProdOrderLineGetByObjEntryInner(dal, tx, objEntry);

                        tx.Commit();

                        return result;
                        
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
        /// Finds a line by its BxID inside the caller's transaction and returns it copied into a
        /// typed DataRow, or null when nothing matches.
        /// </summary>
        public virtual BxPPSDataSets.BxPPSDataSet.ProductionOrders_LinesRow ProdOrderLineGetByObjEntryInner(BxPPSDALModules.BxPPSDALModule dal, BxDALInterfaces.BxIADONETTransaction tx, string objEntry)
        {
            string whereClause = BxPPSDataSets.BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(objEntry);

            BxPPSDataObjectSet.ProductionOrders_LinesObjectRow prodOrderLine = dal.ProdOrderLineQuery(tx, whereClause, null);

            // When IsEmpty reports ItemNameTrans as empty, the field is set to the empty string
            // before copying, so the DataRow gets that string in the field.
            if (prodOrderLine != null && BxCoreUtility.IsEmpty(prodOrderLine.ItemNameTrans))
            {
                prodOrderLine.ItemNameTrans = "";
            }
            
            BxPPSDataSet.ProductionOrders_LinesRow result = null;
            if (prodOrderLine != null)
            {
                // The row is created from a new table and added to it, so it is attached to a
                // table rather than left detached.
                BxPPSDataSet.ProductionOrders_LinesDataTable newTable = BxPPSDataSet.Me.NewProductionOrders_LinesDataTable();
                result = newTable.NewProductionOrders_LinesRow();
                prodOrderLine.SaveToDataRowWithAllProperties(result);
                newTable.AddProductionOrders_LinesRow(result);
            }

            return result;
        }
                
        /// <summary>
        /// Fills the transient fields OperationCodeTrans, OperationNameTrans and TimeUoMTrans on
        /// every allocation row. It collects the distinct operation IDs, loads all resource
        /// requirements for them in one query, and maps each ID to the OperationCode of its first
        /// WorkCenterOperation requirement. The mapped codes are then used as item codes to load
        /// items, whose name and inventory unit are copied onto the rows. An empty table returns at
        /// once, before any query is built.
        /// </summary>
        protected virtual void WorkCenterAllocationsFillTransientFields(BxPPSDALModules.BxPPSDALModule dal, BxDALInterfaces.BxIADONETTransaction tx, BxPPSDataSet.ResourceAllocationDataTable table)
        {
            if (table.Count == 0)
                return;
            BxDictionary<string, string> prooIDToOperationCode = new BxDictionary<string, string>();
            List<string> prooIDs = new List<string>();
            // Keeps the operation IDs distinct: rows with IDs A, B and A give [A, B], so the IN
            // clause lists each ID once.
            foreach (BxPPSDataSet.ResourceAllocationRow alocRow in table)
            {
                if (!prooIDs.Contains(alocRow.ProductionOrderOperationID))
                    prooIDs.Add(alocRow.ProductionOrderOperationID);
            }
            string whereClause = BxCoreUtility.ClauseIN(BxPPSDataSets.BxPPSDataSet.Me.ProductionOrderOperationResourceRequirements.ProductionOrderOperationIDColumn,prooIDs);                                                    
            // One round trip loads the requirements of every operation in the table. The loop
            // below searches this list in memory instead of querying once per row.
            BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectList requirements = dal.ProdOrderOperationsRequirementsQuery(tx, whereClause, null);
            foreach (BxPPSDataSet.ResourceAllocationRow alocRow in table)
            {
                // Each operation ID is resolved once. An ID with no WorkCenterOperation
                // requirement gets no entry in the map, and its rows fall into the "???" branch
                // below.
                if (!prooIDToOperationCode.ContainsKey(alocRow.ProductionOrderOperationID))
                {
                    whereClause = BxCoreUtility.ClauseEQ(BxPPSDataSets.BxPPSDataSet.Me.ProductionOrderOperationResourceRequirements.ProductionOrderOperationIDColumn,  alocRow.ProductionOrderOperationID);
                    BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectRow reqRow = requirements.FindFirstRowByOperationIDAndResourceType(alocRow.ProductionOrderOperationID, BxPPSDataSets.BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenterOperation);
                    if (reqRow != null)
                        prooIDToOperationCode[alocRow.ProductionOrderOperationID] = reqRow.OperationCode;
                }
            }
            // The operation codes serve as item codes. They are deduplicated because several
            // operations can map to the same code.
            List<string> itemCodes = new List<string>();
            foreach (string itemCode in prooIDToOperationCode.Values)
            {
                if(!itemCodes.Contains(itemCode))
                    itemCodes.Add(itemCode);
            }
            whereClause = BxCoreUtility.ClauseIN(BxPPSDataSets.BxPPSDataSet.Me.Items.ItemCodeSBOColumn,itemCodes);
            // Items are loaded in the same transaction through ItemsQueryByItemCodes_InTX, which
            // takes the list of codes.
            BxPPSDataSet.ItemsDataTable items = this.ItemsQueryByItemCodes_InTX(tx, itemCodes);
            foreach (BxPPSDataSet.ResourceAllocationRow alocRow in table)
            {
                 if (prooIDToOperationCode.ContainsKey(alocRow.ProductionOrderOperationID))
                {
                    alocRow.OperationCodeTrans = prooIDToOperationCode[alocRow.ProductionOrderOperationID];
                    // The item whose code equals the operation code gives the operation's display
                    // name and its time unit (the item's inventory UoM).
                    BxPPSDataSet.ItemsRow itemRow = items.FindItemRow(alocRow.OperationCodeTrans);
                    alocRow.OperationNameTrans = itemRow.ItemNameSBO;
                    alocRow.TimeUoMTrans = itemRow.InventoryUOMSBO;

                }
                else
                {
                    // "???" marks allocations whose operation has no work-center requirement.
                    // OperationNameTrans and TimeUoMTrans are not set for these rows.
                    alocRow.OperationCodeTrans = "???";
                }            
            }
        }
       
        /// <summary>
        /// Returns open allocations for the production order with this DocNum, as the DAL returns
        /// them for prodOrderDocNum and top. Transient fields are filled inside the same
        /// transaction before the commit, so the item and requirement reads see the same
        /// transaction state.
        /// </summary>
        public virtual BxPPSDataSets.BxPPSDataSet.ResourceAllocationDataTable WorkCenterAllocationsQueryOpenByProdOrderDocNumForMilestonedOperations(BxDBConnectionParams session, int prodOrderDocNum, int top)
        {
            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxDALInterfaces.BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        BxPPSDataSets.BxPPSDataSet.ResourceAllocationDataTable result = dal.WorkCenterAllocationsQueryOpenByProdOrderDocNumForMilestonedOperations(tx, prodOrderDocNum, top);
                        WorkCenterAllocationsFillTransientFields(dal, tx, result);
                        tx.Commit();
                        return result;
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
        /// Like the method above but keyed by the order's DocEntry. It uses
        /// WorkCenterAllocationsGetByProdOrderDocEntry and then fills the same transient fields.
        /// </summary>
        public virtual BxPPSDataSets.BxPPSDataSet.ResourceAllocationDataTable WorkCenterAllocationsQueryByProdOrderDocEntry(BxDBConnectionParams session, int prodOrderDocEntry)
        {
            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxDALInterfaces.BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        BxPPSDataSet.ResourceAllocationDataTable result = dal.WorkCenterAllocationsGetByProdOrderDocEntry(tx, prodOrderDocEntry);
                        WorkCenterAllocationsFillTransientFields(dal, tx, result);
                        tx.Commit();
                        return result;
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
        /// Returns the material-type lines whose OperationReference equals prooCode, using
        /// MaterialsGetAllRequiredForProdOrderOperation_InTX inside a read-only transaction.
        /// </summary>
        public virtual BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrders_LinesObjectList MaterialsGetAllRequiredForProdOrderOperation(BxDBConnectionParams session, string prooCode) 
        {
            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxDALInterfaces.BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        BxPPSDataObjectSet.ProductionOrders_LinesObjectList result = this.MaterialsGetAllRequiredForProdOrderOperation_InTX(prooCode, dal, tx);

                        tx.Commit();

                        return result;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        private BxPPSDataObjectSet.ProductionOrders_LinesObjectList MaterialsGetAllRequiredForProdOrderOperation_InTX(string prooCode, BxPPSDALModules.BxPPSDALModule dal, BxDALInterfaces.BxIADONETTransaction tx) 
        {
            // The clause reads "<OperationReference> = <prooCode literal> AND <RowType> in
            // (<Material>, <Manual_Material>, <Board>)". The three values are the integers from
            // VVBOMRowType.ToInt, so Product and Waste_Product rows are excluded.
            string whereClause = BxPPSDataSets.BxPPSDataSet.Me.ProductionOrders_Lines.OperationReferenceColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(prooCode)
                + " AND "
                + BxPPSDataSets.BxPPSDataSet.Me.ProductionOrders_Lines.RowTypeColumn.ColumnName + " in ("
                + BxCoreUtility.ToSQLString(BxPPSDataSets.BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSets.BxPPSDataSet.VVBOMRowTypeEnum.Material)) + ", "
                + BxCoreUtility.ToSQLString(BxPPSDataSets.BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSets.BxPPSDataSet.VVBOMRowTypeEnum.Manual_Material)) + ", "
                + BxCoreUtility.ToSQLString(BxPPSDataSets.BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSets.BxPPSDataSet.VVBOMRowTypeEnum.Board))
                + ")";

            BxPPSDataObjectSet.ProductionOrders_LinesObjectList prodOrderLines = dal.ProdOrderLinesQuery(tx, whereClause, null);

            return prodOrderLines;
        }

        /// <summary>
        /// Takes two queries: it first loads the line whose BxID equals prooCode, then selects the
        /// Material, Manual_Material and Board lines that share that line's document and
        /// MilestoneGroup. Here prooCode is matched against BxID, while
        /// MaterialsGetAllRequiredForProdOrderOperation matches it against OperationReference. No
        /// milestone type filter applies, unlike the booking variant.
        /// </summary>
        public virtual BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrders_LinesObjectList MaterialsGetAllMilestonedForProdOrderOperation(BxDBConnectionParams session, string prooCode)
        {
            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxDALInterfaces.BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        string whereClause = BxPPSDataSets.BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(prooCode);
                        BxPPSDataObjectSet.ProductionOrders_LinesObjectRow prodOrderLine = dal.ProdOrderLineQuery(tx, whereClause, null);

                        // The document is matched through the line's DocumentAbsoluteEntrySBO
                        // compared with the DocEntry column, so only lines of the same production
                        // order in the same milestone group are returned.
                        whereClause = BxPPSDataSets.BxPPSDataSet.Me.ProductionOrders_Lines.MilestoneGroupColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(prodOrderLine.MilestoneGroup)
                            + " AND "
                            + BxPPSDataSets.BxPPSDataSet.Me.ProductionOrders_Lines.DocEntryColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(prodOrderLine.DocumentAbsoluteEntrySBO)
                            + " AND "
                            + BxPPSDataSets.BxPPSDataSet.Me.ProductionOrders_Lines.RowTypeColumn.ColumnName + " in ("
                            + BxCoreUtility.ToSQLString(BxPPSDataSets.BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSets.BxPPSDataSet.VVBOMRowTypeEnum.Material)) + ", "
                            + BxCoreUtility.ToSQLString(BxPPSDataSets.BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSets.BxPPSDataSet.VVBOMRowTypeEnum.Manual_Material)) + ", "
                            + BxCoreUtility.ToSQLString(BxPPSDataSets.BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSets.BxPPSDataSet.VVBOMRowTypeEnum.Board))
                            + ")";

                        BxPPSDataObjectSet.ProductionOrders_LinesObjectList prodOrderLines = dal.ProdOrderLinesQuery(tx, whereClause, null);
                        tx.Commit();
                        return prodOrderLines;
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
        /// Wraps MaterialsGetAllMilestonedForProdOrderOperationAndPDCBookingInner in its own
        /// read-only transaction.
        /// </summary>
        public virtual BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrders_LinesObjectList MaterialsGetAllMilestonedForProdOrderOperationAndPDCBooking(BxDBConnectionParams session, BxPPSDataSets.BxPPSDataSet.PDCBookingRow booking)
        {
            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxDALInterfaces.BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {                        
                        BxPPSDataObjectSet.ProductionOrders_LinesObjectList result = this.MaterialsGetAllMilestonedForProdOrderOperationAndPDCBookingInner(dal, tx, booking);
                        tx.Commit();
                        return result;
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
        /// Selects the milestoned materials that fit a PDC booking. The booking's operation line
        /// fixes the document and milestone group, the posting code fixes which milestone types
        /// qualify, and Component rows are dropped once a Time_and_Material booking already exists
        /// for the operation.
        /// </summary>
        public virtual BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrders_LinesObjectList MaterialsGetAllMilestonedForProdOrderOperationAndPDCBookingInner(BxPPSDALModules.BxPPSDALModule dal, BxDALInterfaces.BxIADONETTransaction tx, BxPPSDataSets.BxPPSDataSet.PDCBookingRow booking)
        {
            // Only these five posting codes go past this check; any other returns an empty list
            // instead of throwing. The switch below must have a case for each of the five, because
            // its default branch throws.
            if (booking.PostingCode != BxPPSDataSet.VVPDCPostingCodeEnum.Time_and_Material &&
                booking.PostingCode != BxPPSDataSet.VVPDCPostingCodeEnum.Milestone_Consumption &&
                booking.PostingCode != BxPPSDataSet.VVPDCPostingCodeEnum.Milestone_Production &&
                booking.PostingCode != BxPPSDataSet.VVPDCPostingCodeEnum.Material &&
                booking.PostingCode != BxPPSDataSet.VVPDCPostingCodeEnum.Consumption_and_Production)
            {
                return new BxPPSDataObjectSet.ProductionOrders_LinesObjectList(); // non-job bookings do not need milestoned materials.
            }

            string whereClause = BxPPSDataSets.BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(booking.ProductionOrderOperationID);
            BxPPSDataObjectSet.ProductionOrders_LinesObjectRow prodOrderLine = dal.ProdOrderLineQuery(tx, whereClause, null);

            // Same document and same MilestoneGroup as the booked operation line, limited to the
            // material row types. The milestone type condition is appended by the switch.
            whereClause = BxPPSDataSets.BxPPSDataSet.Me.ProductionOrders_Lines.DocEntryColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(prodOrderLine.DocumentAbsoluteEntrySBO)
                + " AND "
                + BxPPSDataSets.BxPPSDataSet.Me.ProductionOrders_Lines.MilestoneGroupColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(prodOrderLine.MilestoneGroup)
                + " AND "
                + BxPPSDataSets.BxPPSDataSet.Me.ProductionOrders_Lines.RowTypeColumn.ColumnName + " in ("
                + BxCoreUtility.ToSQLString(BxPPSDataSets.BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSets.BxPPSDataSet.VVBOMRowTypeEnum.Material)) + ", "
                + BxCoreUtility.ToSQLString(BxPPSDataSets.BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSets.BxPPSDataSet.VVBOMRowTypeEnum.Manual_Material)) + ", "
                + BxCoreUtility.ToSQLString(BxPPSDataSets.BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSets.BxPPSDataSet.VVBOMRowTypeEnum.Board))
                + ")";

            // Posting code to milestone types: Time_and_Material selects Component, Material and
            // Milestone_Consumption select Scrap, and Consumption_and_Production and
            // Milestone_Production select Manufacturing_Region or Scrap.
            switch (booking.PostingCode)
            {
                case BxPPSDataSet.VVPDCPostingCodeEnum.Time_and_Material:
                    whereClause += " AND " + BxPPSDataSets.BxPPSDataSet.Me.ProductionOrders_Lines.MilestoneTypeColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(BxPPSDataSets.BxPPSDataSet.VVMilestoneType.ToInt(BxPPSDataSets.BxPPSDataSet.VVMilestoneTypeEnum.Component));
                    break;

                case BxPPSDataSet.VVPDCPostingCodeEnum.Material:
                case BxPPSDataSet.VVPDCPostingCodeEnum.Milestone_Consumption:
                    whereClause += " AND " + BxPPSDataSets.BxPPSDataSet.Me.ProductionOrders_Lines.MilestoneTypeColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(BxPPSDataSets.BxPPSDataSet.VVMilestoneType.ToInt(BxPPSDataSets.BxPPSDataSet.VVMilestoneTypeEnum.Scrap));
                    break;

                case BxPPSDataSet.VVPDCPostingCodeEnum.Consumption_and_Production:
                case BxPPSDataSet.VVPDCPostingCodeEnum.Milestone_Production:
                    // The parentheses keep the OR inside this condition. SQL binds AND tighter
                    // than OR, so without them a Scrap row would match regardless of the document,
                    // group and row type conditions before it.
                    whereClause += " AND ("
                        + BxPPSDataSets.BxPPSDataSet.Me.ProductionOrders_Lines.MilestoneTypeColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(BxPPSDataSets.BxPPSDataSet.VVMilestoneType.ToInt(BxPPSDataSets.BxPPSDataSet.VVMilestoneTypeEnum.Manufacturing_Region))
                        + " OR " + BxPPSDataSets.BxPPSDataSet.Me.ProductionOrders_Lines.MilestoneTypeColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(BxPPSDataSets.BxPPSDataSet.VVMilestoneType.ToInt(BxPPSDataSets.BxPPSDataSet.VVMilestoneTypeEnum.Scrap))
                        + ")";
                    break;

                default:
                    throw new Exception("No milestoned material for non-job booking!");
            }

            BxPPSDataObjectSet.ProductionOrders_LinesObjectList result = dal.ProdOrderLinesQuery(tx, whereClause, null);

            // Rows to remove are gathered first and removed in a second loop, so the list is not
            // changed while it is being enumerated.
            List<BxPPSDataObjectSet.ProductionOrders_LinesObjectRow> goodBomRowsToDelete = new List<BxPPSDataObjectSet.ProductionOrders_LinesObjectRow>();

            List<BxPPSDataSets.BxPPSDataSet.VVPDCPostingCodeEnum> postingCodeFilter = new List<BxPPSDataSets.BxPPSDataSet.VVPDCPostingCodeEnum>();

            postingCodeFilter.Add(BxPPSDataSets.BxPPSDataSet.VVPDCPostingCodeEnum.Time_and_Material);
            // Asks for the last booking of this operation, restricted to the Time_and_Material
            // posting code through postingCodeFilter. The other arguments are passed as the fixed
            // values shown.
            BxPPSDataSets.BxPPSDataSet.PDCBookingRow lastTMBooking = PDCBookingGetLastInner(dal, tx, null, booking.ProductionOrderOperationID, false, BxCoreUtility.NULL_Int, postingCodeFilter);

            // Only the Time_and_Material query can return Component rows, so for the other posting
            // codes this removal finds nothing. Example: with an earlier Time_and_Material booking
            // on the operation, a new Time_and_Material booking whose matches are all Component
            // rows gets an empty list.
            if (lastTMBooking != null)
            {
                foreach (BxPPSDataObjectSet.ProductionOrders_LinesObjectRow bomRow in result)
                {
                    if (bomRow.MilestoneType == BxPPSDataSets.BxPPSDataSet.VVMilestoneTypeEnum.Component)
                        goodBomRowsToDelete.Add(bomRow);
                }

                foreach (BxPPSDataObjectSet.ProductionOrders_LinesObjectRow bomRow in goodBomRowsToDelete)
                    result.Remove(bomRow);
            }

            return result;
        }

        /// <summary>
        /// Works like MaterialsGetAllMilestonedForProdOrderOperation, but returns the Product and
        /// Waste_Product lines in the same document and milestone group as the line whose BxID is
        /// prooCode. No milestone type filter applies.
        /// </summary>
        public virtual BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrders_LinesObjectList ProductsGetAllMilestonedForProdOrderOperation(BxDBConnectionParams session, string prooCode)
        {
            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxDALInterfaces.BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        string whereClause = BxPPSDataSets.BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(prooCode);
                        BxPPSDataObjectSet.ProductionOrders_LinesObjectRow prodOrderLine = dal.ProdOrderLineQuery(tx, whereClause, null);

                        whereClause = BxPPSDataSets.BxPPSDataSet.Me.ProductionOrders_Lines.MilestoneGroupColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(prodOrderLine.MilestoneGroup)
                            + " AND "
                            + BxPPSDataSets.BxPPSDataSet.Me.ProductionOrders_Lines.DocEntryColumn.ColumnName + " = " + BxCoreUtility.ToSQLString(prodOrderLine.DocumentAbsoluteEntrySBO)
                            + " AND "
                            + BxPPSDataSets.BxPPSDataSet.Me.ProductionOrders_Lines.RowTypeColumn.ColumnName + " in ("
                            + BxCoreUtility.ToSQLString(BxPPSDataSets.BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSets.BxPPSDataSet.VVBOMRowTypeEnum.Product)) + ", "
                            + BxCoreUtility.ToSQLString(BxPPSDataSets.BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSets.BxPPSDataSet.VVBOMRowTypeEnum.Waste_Product))
                            + ")";

                        BxPPSDataObjectSet.ProductionOrders_LinesObjectList prodOrderLines = dal.ProdOrderLinesQuery(tx, whereClause, null);

                        tx.Commit();

                        return prodOrderLines;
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
        /// Wraps ProductsGetAllMilestonedForProdOrderOperationAndPDCBookingInner in its own
        /// read-only transaction. It commits on success and rolls back and rethrows on failure,
        /// like the other wrappers.
        /// </summary>
        public virtual BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrders_LinesObjectList ProductsGetAllMilestonedForProdOrderOperationAndPDCBooking(BxDBConnectionParams session, BxPPSDataSets.BxPPSDataSet.PDCBookingRow booking)
        {
            using (BxPPSDALModules.BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxDALInterfaces.BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        BxPPSDataObjectSet.ProductionOrders_LinesObjectList result = this.ProductsGetAllMilestonedForProdOrderOperationAndPDCBookingInner(dal, tx, booking);
                        tx.Commit();
                        return result;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }
    }
}
