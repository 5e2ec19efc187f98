/*
 * Query and write helpers for production order lines, production orders, purchase order lines,
 * operation work-center requirements, purchase quotations and purchase orders. The session-based
 * public methods each get a DAL module for the session and open a read-only ADO.NET transaction.
 * They then call an Inner method, which takes an existing DAL module and transaction so it can
 * join a larger unit of work, and commit before returning. On failure they roll back and rethrow a
 * new Exception with the same message, keeping the original as the inner exception. Inner methods
 * build SQL filter strings from data set column names and sort line results by VisualOrderSBO.
 * Creating documents writes through an SBO DI transaction, while related data is still read
 * through an ADO.NET transaction.
 */
using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxLibCore;
using BxPPSDALModules;
using BxPPSDataSets;
using BxDALforADONET;
using BxDALforSBODIAPI;
using BxPPS_DAL;
using BxPPS_BLL;
using BxPPSLocalization;
using BxPPSDataSets.DataObjects;

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {
        #region ProductionOrder
        #region Lines
        /// <summary>
        /// Finds the milestone lines of the same production order document that a PDC booking
        /// should affect, using two queries. The first resolves the booked operation line by its
        /// BxID. The second finds lines that share that line's document entry and milestone group
        /// and whose row type is milestoned operation or milestoned non-consumable resource. The
        /// posting code then narrows the milestone type.
        /// </summary>
        public virtual BxPPSDataObjectSet.ProductionOrders_LinesObjectList ProductsGetAllMilestonedForProdOrderOperationAndPDCBookingInner(BxPPSDALModule dal, BxIADONETTransaction tx, BxPPSDataSet.PDCBookingRow booking)
        {
            string filter = BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn.ColumnName + " = " 
                + BxCoreUtility.ToSQLString(booking.ProductionOrderOperationID);

            // The result is dereferenced on the next statement for its document entry and
            // milestone group, so the booking's ProductionOrderOperationID is expected to match a
            // line.
            BxPPSDataObjectSet.ProductionOrders_LinesObjectRow operation = dal.ProdOrderLineQuery(tx, filter, null);

            filter = BxPPSDataSet.Me.ProductionOrders_Lines.DocEntryColumn.ColumnName + " = "
                + BxCoreUtility.ToSQLString(operation.DocumentAbsoluteEntrySBO) + " AND "
                + BxPPSDataSet.Me.ProductionOrders_Lines.MilestoneGroupColumn.ColumnName + " = "
                + BxCoreUtility.ToSQLString(operation.MilestoneGroup) + " AND " 
                + BxPPSDataSet.Me.ProductionOrders_Lines.RowTypeColumn.ColumnName 
                + " in (" + BxCoreUtility.ToSQLString(BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSet.VVBOMRowTypeEnum.ProdOrderMilestonedOperation))
                + ", " + BxCoreUtility.ToSQLString(BxPPSDataSet.VVBOMRowType.ToInt(BxPPSDataSet.VVBOMRowTypeEnum.ProdOrderMilestonedNonConsumableResource)) + ")";

            // Posting codes other than the three handled below add no milestone-type condition, so
            // every milestone type in the group is returned.
            switch (booking.PostingCode)
            {
                // An inbound booking only targets START milestones.
                case BxPPSDataSet.VVPDCPostingCodeEnum.INBOUND_M:
                    filter += " AND " + BxPPSDataSet.Me.ProductionOrders_Lines.MilestoneTypeColumn.ColumnName
                        + " = " + BxCoreUtility.ToSQLString(BxPPSDataSet.VVMilestoneType.ToInt(BxPPSDataSet.VVMilestoneTypeEnum.START));
                    break;
                // An outbound booking only targets END milestones.
                case BxPPSDataSet.VVPDCPostingCodeEnum.OUTBOUND_M:
                    filter += " AND " + BxPPSDataSet.Me.ProductionOrders_Lines.MilestoneTypeColumn.ColumnName
                        + " = " + BxCoreUtility.ToSQLString(BxPPSDataSet.VVMilestoneType.ToInt(BxPPSDataSet.VVMilestoneTypeEnum.END));
                    break;
                // A finished booking targets both STEP and END milestones.
                case BxPPSDataSet.VVPDCPostingCodeEnum.FINISHED:
                    // The opening parenthesis here and the closing one added below keep the OR
                    // inside the AND chain. Without them the filter would read "... AND type =
                    // STEP OR type = END", and END lines from any document and milestone group
                    // would match.
                    filter += " AND (" + BxPPSDataSet.Me.ProductionOrders_Lines.MilestoneTypeColumn.ColumnName
                        + " = " + BxCoreUtility.ToSQLString(BxPPSDataSet.VVMilestoneType.ToInt(BxPPSDataSet.VVMilestoneTypeEnum.STEP));
                    filter += " OR " + BxPPSDataSet.Me.ProductionOrders_Lines.MilestoneTypeColumn.ColumnName
                        + " = " + BxCoreUtility.ToSQLString(BxPPSDataSet.VVMilestoneType.ToInt(BxPPSDataSet.VVMilestoneTypeEnum.END)) + ")";
                    break;
            }

            // Runs the second query in the same transaction, so both reads see the same state.
            BxPPSDataObjectSet.ProductionOrders_LinesObjectList milestones = dal.ProdOrderLinesQuery(tx, filter, null);
            return milestones;
        }

        public virtual BxPPSDataObjectSet.ProductionOrders_LinesObjectList ProdOrderLinesQueryByItemCode(BxDBConnectionParams session, string itemCode)
        {
            // Gets a DAL module for this session; the using block disposes it after the
            // transaction below has been disposed.
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                // Read-only transaction. It is still committed on success and rolled back on
                // failure, like every wrapper here.
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        // Exact match on the item number column, with the value quoted by
                        // ToSQLString. All lines for that item are returned, with no sort order
                        // given.
                        string filter = BxPPSDataSet.Me.ProductionOrders_Lines.ItemNoSBOColumn.ColumnName
                            + " = "
                            + BxCoreUtility.ToSQLString(itemCode);
                        BxPPSDataObjectSet.ProductionOrders_LinesObjectList retVal = dalModule.ProdOrderLinesQuery(tx, filter, null);

                        tx.Commit();
                        return retVal;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        // Wraps the error with the same message, keeping the original as
                        // InnerException so its stack trace is not lost.
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Session wrapper around ProdOrderLinesQueryByBxIDsInner; a null or empty list comes back
        /// as an empty list.
        /// </summary>
        public virtual BxPPSDataObjectSet.ProductionOrders_LinesObjectList ProdOrderLinesQueryByBxIDs(BxDBConnectionParams session, List<string> bxIDs)
        {
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        BxPPSDataObjectSet.ProductionOrders_LinesObjectList retVal = ProdOrderLinesQueryByBxIDsInner(dalModule, tx, bxIDs);

                        tx.Commit();
                        return retVal;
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
        /// Session wrapper for production order headers (not lines) by BxID, ordered by document
        /// number.
        /// </summary>
        public virtual BxPPSDataObjectSet.ProductionOrdersObjectList ProdOrdersQueryByBxIDs(BxDBConnectionParams session, List<string> bxIDs)
        {
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        BxPPSDataObjectSet.ProductionOrdersObjectList retVal = ProdOrdersQueryByBxIDsInner(dalModule, tx, bxIDs);

                        tx.Commit();
                        return retVal;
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
        /// Session wrapper returning the lines of several production order documents at once,
        /// sorted by VisualOrderSBO.
        /// </summary>
        public virtual BxPPSDataObjectSet.ProductionOrders_LinesObjectList ProdOrderLinesQueryByDocEntries(BxDBConnectionParams session, List<int> docEntries)
        {
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        BxPPSDataObjectSet.ProductionOrders_LinesObjectList retVal = ProdOrderLinesQueryByDocEntriesInner(dalModule, tx, docEntries);

                        tx.Commit();
                        return retVal;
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
        /// Session wrapper for every line of one document, using the overload defaults: transient
        /// fields filled, resources not included.
        /// </summary>
        public virtual BxPPSDataObjectSet.ProductionOrders_LinesObjectList ProdOrderLinesQueryByDocEntry(BxDBConnectionParams session, int docEntry)
        {
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        BxPPSDataObjectSet.ProductionOrders_LinesObjectList retVal = ProdOrderLinesQueryByDocEntryInner(dalModule, tx, docEntry);

                        tx.Commit();
                        return retVal;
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
        /// Returns a single line identified by document entry and line number, or null when nothing
        /// matches.
        /// </summary>
        public virtual BxPPSDataObjectSet.ProductionOrders_LinesObjectRow ProdOrderLinesQueryByDocEntryAndLine(BxDBConnectionParams session, int docEntry, int docLine)
        {
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        BxPPSDataObjectSet.ProductionOrders_LinesObjectList lines = ProdOrderLinesQueryByDocEntryInner(dalModule, tx, docEntry, docLine);

                        tx.Commit();
                        // If several rows match, the one with the lowest VisualOrderSBO is
                        // returned, because the Inner query sorts on that column.
                        return lines.Count > 0 ? lines[0] : null;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        public virtual BxPPSDataObjectSet.ProductionOrders_LinesObjectList ProdOrderLinesQueryByBxIDsInner(BxPPSDALModule dal, BxIADONETTransaction tx, List<string> bxIDs)
        {
            // A null or empty list returns a new empty list without querying, so ClauseIN is never
            // called with no values.
            if (bxIDs == null || bxIDs.Count == 0) return new BxPPSDataObjectSet.ProductionOrders_LinesObjectList();

            // ClauseIN builds one IN condition on the BxID column from all given IDs.
            string filter = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn, bxIDs);
            string orderBy = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.VisualOrderSBOColumn);

            BxPPSDataObjectSet.ProductionOrders_LinesObjectList lines = dal.ProdOrderLinesQuery(tx, filter, orderBy);

            return lines;
        }

        public virtual BxPPSDataObjectSet.ProductionOrdersObjectList ProdOrdersQueryByBxIDsInner(BxPPSDALModule dal, BxIADONETTransaction tx, List<string> bxIDs)
        {
            if (bxIDs == null || bxIDs.Count == 0) return new BxPPSDataObjectSet.ProductionOrdersObjectList();

            string filter = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ProductionOrders.BxIDColumn, bxIDs);
            // Production orders are sorted by document number, not by visual order.
            string orderBy = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders.DocNumColumn);

            // Headers come from ProdOrderQueryTable, a different DAL call from the line queries.
            BxPPSDataObjectSet.ProductionOrdersObjectList prodOrders = dal.ProdOrderQueryTable(tx, filter, orderBy);

            return prodOrders;
        }

        public virtual BxPPSDataObjectSet.ProductionOrders_LinesObjectList ProdOrderLinesQueryByDocEntriesInner(BxPPSDALModule dal, BxIADONETTransaction tx, List<int> docEntries)
        {
            // As in the BxID variant, an empty or null list returns an empty list.
            if (docEntries == null || docEntries.Count == 0) return new BxPPSDataObjectSet.ProductionOrders_LinesObjectList();
            string filter = docEntries != null && docEntries.Count > 0 ? BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ProductionOrders_Lines.DocEntryColumn, docEntries) : null;
            // Lines from several documents come back in one list sorted only by VisualOrderSBO, so
            // lines of different documents can be interleaved.
            string orderBy = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.VisualOrderSBOColumn);

            BxPPSDataObjectSet.ProductionOrders_LinesObjectList lines = dal.ProdOrderLinesQuery(tx, filter, orderBy);

            return lines;
        }

        /// <summary>
        /// Uses the module's own DAL and the parameterless transaction start instead of a session.
        /// filter and orderBy are passed through unchanged, so the caller supplies ready SQL
        /// fragments or null.
        /// </summary>
        public virtual BxPPSDataObjectSet.ProductionOrders_LinesObjectList ProdOrderLinesQuery(string filter, string orderBy)
        {
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction())
            {
                try
                {
                    BxPPSDataObjectSet.ProductionOrders_LinesObjectList lines = DAL.ProdOrderLinesQuery(tx, filter, orderBy);

                    tx.Commit();
                    return lines;
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Overload chain: each shorter overload fills in defaults (no line number, transient
        /// fields filled, resources excluded) and ends in the six-argument version.
        /// </summary>
        public virtual BxPPSDataObjectSet.ProductionOrders_LinesObjectList ProdOrderLinesQueryByDocEntryInner(BxPPSDALModule dal, BxIDALTransaction tx, int docEntry)
        {
            return ProdOrderLinesQueryByDocEntryInner(dal, tx, docEntry, null);
        }

        public virtual BxPPSDataObjectSet.ProductionOrders_LinesObjectList ProdOrderLinesQueryByDocEntryInner(BxPPSDALModule dal, BxIDALTransaction tx, int docEntry, int? docLine)
        {
            return ProdOrderLinesQueryByDocEntryInner(dal, tx, docEntry, docLine, true, false);
        }

        /// <summary>
        /// Lets callers choose transient-field filling and resource inclusion while still getting
        /// every line of the document.
        /// </summary>
        public virtual BxPPSDataObjectSet.ProductionOrders_LinesObjectList ProdOrderLinesQueryByDocEntryInner(BxPPSDALModule dal, BxIDALTransaction tx, int docEntry, bool fillTransientFields, bool withResources)
        {
            return ProdOrderLinesQueryByDocEntryInner(dal, tx, docEntry, null, fillTransientFields, withResources);
        }

        /// <summary>
        /// Core line query by document entry. Example: docEntry 42 with docLine 3 gives the
        /// condition DocumentAbsoluteEntrySBO = 42 AND LineNumberSBO = 3. With docLine null, only
        /// the first condition is used and all lines of document 42 are returned.
        /// </summary>
        public virtual BxPPSDataObjectSet.ProductionOrders_LinesObjectList ProdOrderLinesQueryByDocEntryInner(BxPPSDALModule dal, BxIDALTransaction tx, int docEntry, int? docLine, bool fillTransientFields, bool withResources)
        {
            string filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.DocumentAbsoluteEntrySBOColumn, docEntry);
            if (docLine.HasValue)
            {
                filter += " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.LineNumberSBOColumn, docLine.Value);
            }
            string orderBy = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.VisualOrderSBOColumn);

            // The two flags go straight to the DAL overload, which decides what filling transient
            // fields and including resources mean.
            BxPPSDataObjectSet.ProductionOrders_LinesObjectList lines = dal.ProdOrderLinesQuery(tx, filter, orderBy, fillTransientFields, withResources);

            return lines;
        }
        #endregion Lines
        #endregion ProductionOrder

        #region PurchaseOrder

        /// <summary>
        /// Reads purchase order lines for one document through the transaction's generic
        /// QueryDataTable, returning a typed DataTable instead of a data object list, sorted by
        /// VisualOrderSBO.
        /// </summary>
        public virtual BxPPSDataSet.PurchaseOrders_LinesDataTable PurchaseOrderLinesQueryByDocEntryInner(BxPPSDALModule dal, BxIADONETTransaction tx, int docEntry)
        {
            string filter = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PurchaseOrders_Lines.DocEntrySBOColumn, docEntry);
            string orderBy = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.PurchaseOrders_Lines.VisualOrderSBOColumn);

            BxPPSDataSet.PurchaseOrders_LinesDataTable lines = tx.QueryDataTable<BxPPSDataSet.PurchaseOrders_LinesDataTable>(filter, orderBy);

            return lines;
        }

        #endregion PurchaseOrder

        #region Utils

        /// <summary>
        /// Returns the single work-center requirement for an operation code, or null when none
        /// exists. The helper called below commits on success, so this method does not commit
        /// itself; on any error the catch rolls back.
        /// </summary>
        public virtual BxPPSDataSet.OperationResourceRequirementsRow OperationWorkCenterRequirementGet(BxDBConnectionParams session, string operationCode)
        {
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        // Passes false so that a missing requirement yields null instead of an
                        // exception.
                        return _OperationWorkCenterRequirementFindForOpCode(dalModule, tx, operationCode, false);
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
        /// Looks up requirements whose operation code matches and whose resource type is
        /// WorkCenter. More than one match throws before the commit. Exactly one match is returned
        /// after the commit. No match returns null, or throws when throwExceptionIfNotFound is
        /// true.
        /// </summary>
        protected virtual BxPPSDataSet.OperationResourceRequirementsRow _OperationWorkCenterRequirementFindForOpCode(BxPPSDALModule dal, BxIADONETTransaction tx, string operationCode, bool throwExceptionIfNotFound)
        {
            string filter = ClauseEQ(BxPPSDataSet.Me.OperationResourceRequirements.OperationCodeColumn, operationCode)
                            + " AND " + ClauseEQ(BxPPSDataSet.Me.OperationResourceRequirements.ResourceTypeColumn, (int)BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter);
            BxPPSDataSet.OperationResourceRequirementsDataTable wcReq = dal.OperationResourceRequirementsQuery(tx, filter, null);
            // Duplicates are treated as an error, not resolved by picking one.
            if (wcReq.Count > 1) throw new Exception(L.MoreThanOneWorkCenterRequirementDefinedForOperationFormat(operationCode));
            // Commits the caller's transaction here, so callers must not commit it again after
            // this method returns.
            tx.Commit();

            if (wcReq.Count == 1) return wcReq[0];

            if (throwExceptionIfNotFound) throw new Exception(L.NoWorkCenterRequirementsDefinedForOperationFormat(operationCode));

            return null;
        }


        /// <summary>
        /// Creates or updates the work-center requirement of an operation. The existing requirement
        /// is read first in its own read-only transaction, and the write then goes through a
        /// separate SBO DI transaction.
        /// </summary>
        public virtual BxPPSDataSet.OperationResourceRequirementsRow OperationWorkCenterRequirementCreateOrUpdate(BxDBConnectionParams session, string featureCode, string operationCode, string preferredWorkCenter, bool isMandatoryResource)
        {
            BxPPSDataSet.OperationResourceRequirementsRow existingReq = OperationWorkCenterRequirementGet(session, operationCode);

            using (BxPPSDALModule dalModule = GetDALModule())
            {
                using (BxISBODITransaction tx = StartSBODITransaction(dalModule, session, false))
                {
                    try
                    {
                        // A fresh table and row are built even for an update. Only the Code copied
                        // from the existing row ties the update to the stored record.
                        BxPPSDataSet.OperationResourceRequirementsDataTable table = BxPPSDataSet.Me.NewOperationResourceRequirementsDataTable();
                        BxPPSDataSet.OperationResourceRequirementsRow newRow = table.NewOperationResourceRequirementsRow();

                        newRow.Feature = featureCode;
                        newRow.OperationCode = operationCode;
                        newRow.PreferredWorkCenter = preferredWorkCenter;
                        newRow.IsMandatoryResource = isMandatoryResource;

                        // Reuse the existing Code so the write targets that record; otherwise draw
                        // a new code from the session's sequence service.
                        if (existingReq != null)
                            newRow.Code = existingReq.Code;
                        else
                            newRow.Code = BxPPS_BLLModulesManager.Get(session).GetSequenceService().GetNextNumber();

                        // Name is always set equal to Code.
                        newRow.Name = newRow.Code;
                        newRow.ResourceType = BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter;

                        table.AddOperationResourceRequirementsRow(newRow);
                        // The flag is whether a requirement already existed, which sets the row
                        // state that UpdateUserTable acts on.
                        BxCoreUtility.SetRowStateAddedOrModified(newRow, existingReq != null);

                        tx.UpdateUserTable(table);
                        tx.Commit();

                        // Re-reads the requirement after the commit, so the caller gets the stored
                        // row instead of the detached in-memory one.
                        newRow = OperationWorkCenterRequirementGet(session, operationCode);
                        return newRow;
                    }
                    catch (Exception ex)
                    {
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        #endregion Utils

        #region PurchaseQuotations

        /// <summary>
        /// Creates a purchase quotation for an outsourced operation and returns the new bxId. The
        /// ADO.NET transaction is used only for reads inside PurchaseQuotationCreateInTX, and only
        /// the SBO transaction is committed or rolled back.
        /// </summary>
        public virtual string PurchaseQuotationCreate(BxDBConnectionParams session, BxPPSDataObjectSet.ProductionOrdersObjectRow prodOrder, BxPPSDataObjectSet.ProductionOrderOperationObjectRow operation, BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectRow supplier, decimal quantity)
        {
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction())
            {
                using (BxISBODITransaction stx = StartSBODITransaction(false))
                {
                    try
                    {
                        // The bxId is drawn before the document is built, so it can be stamped on
                        // the document and returned to the caller.
                        String bxId = GetNextSequenceNumber(session).ToString();

                        PurchaseQuotationCreateInTX(tx, stx, prodOrder, operation, supplier, quantity, bxId);

                        stx.Commit();

                        return bxId;
                    }
                    catch (Exception ex)
                    {
                        stx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Looks up one purchase quotation by its BxID column; the DAL call returns a single row.
        /// </summary>
        public virtual BxPPSDataSet.PurchaseQuotationsRow PurchaseQuotationGetByBxId(BxDBConnectionParams session, string bxId)
        {
            using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        string filter = BxPPSDataSet.Me.PurchaseQuotations.BxIDColumn.ColumnName + " = "
                            + BxCoreUtility.ToSQLString(bxId);
                        BxPPSDataSet.PurchaseQuotationsRow respond = dalModule.PurchaseQuotationQuery(tx, filter, null);

                        tx.Commit();
                        return respond;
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
        /// Builds and adds an SBO purchase quotation for one supplier and operation. The
        /// operation's milestone line supplies the dates, the production order supplies the
        /// project, and the supplier price is looked up for the total item quantity.
        /// </summary>
        public virtual void PurchaseQuotationCreateInTX(BxIADONETTransaction adoTx, BxISBODITransaction sboTx, BxPPSDataObjectSet.ProductionOrdersObjectRow prodOrder, BxPPSDataObjectSet.ProductionOrderOperationObjectRow operation, BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectRow supplier, decimal quantity, string bxId)
        {
            // The milestone line is the production order line whose BxID equals the operation's
            // Code.
            string milestoneCardFilter = BxModuleBase.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn, operation.Code);
            BxPPSDataObjectSet.ProductionOrders_LinesObjectRow operationMilestone = DAL.ProdOrderLineQuery(adoTx, milestoneCardFilter, null);

            double newPrice = 0d;
            // A zero items-per-unit value is treated as 1. Example: quantity 5 with
            // ItemsPerOutsourcingUnit 12 gives itemsPerUnit 12 and an item quantity of 60; with
            // ItemsPerOutsourcingUnit 0 it gives 1 and 5.
            decimal itemsPerUnit = operation.ItemsPerOutsourcingUnit == 0 ? 1 : operation.ItemsPerOutsourcingUnit;

            // The price is looked up for the total item quantity at the milestone due date, and
            // the Key of the returned pair is used as the price.
            newPrice = GetItemPriceWithCurrencyInTX(supplier.SupplierCode, operation.OperationCode, BxCoreUtility.ToDouble(quantity * itemsPerUnit), operationMilestone.DueDate, sboTx).Key;


            using (SBODIBOPurchaseQuotation purchaseQuotation = new SBODIBOPurchaseQuotation(sboTx.Company))
            {
                purchaseQuotation.CardCode = supplier.SupplierCode;

                // The reported line number is VisualOrderSBO plus one, so a line at visual order 0
                // is shown as 1.
                if (BxCoreUtility.IsEmpty(operationMilestone.DueDate))
                    throw new BxUserException(L.DueDateIsEmptyForLineFormat(operationMilestone.VisualOrderSBO + 1));

                // The required date and document due date are both the milestone's due date.
                purchaseQuotation.RequiredDate = operationMilestone.DueDate;
                purchaseQuotation.HandWritten = false;
                purchaseQuotation.DocDueDate = operationMilestone.DueDate;
                purchaseQuotation.Comments = L.BasedOnProductionOrderFormat(operation.ProductionOrderDocNum);

                // The production order's project code is set on both the header and the line.
                string projectCode = DAL.ProdOrderProjectCode(adoTx, prodOrder.AbsoluteEntrySBO);
                purchaseQuotation.Project = projectCode;
                // Stores the bxId in a user field named after the BxID column so the created
                // document can be found by that id.
                purchaseQuotation.Document_SetUserFieldValue(BxPPSDataSet.Me.PurchaseOrders.BxIDColumn.ColumnName, bxId);
                purchaseQuotation.Document_Lines_ItemCode = operation.OperationCode;

                // The inventory quantity is the total item count, quantity times itemsPerUnit.
                purchaseQuotation.Document_Lines_InventoryQuantity = BxCoreUtility.DecimalToDouble(quantity * itemsPerUnit);
                purchaseQuotation.Document_Lines_ProjectCode = projectCode;
                purchaseQuotation.Document_Lines_UnitPrice = newPrice;

                // Factor1 is the ordered quantity and Factor2 the items per unit, so their product
                // equals the inventory quantity set above (5 × 12 = 60 in the earlier example).
                purchaseQuotation.Document_Lines_Factor1 = BxCoreUtility.DecimalToDouble(quantity);
                purchaseQuotation.Document_Lines_Factor2 = BxCoreUtility.DecimalToDouble(itemsPerUnit);

                purchaseQuotation.Add(true);
            }
        }

        #endregion PurchaseQuotations

        #region PurchaseOrders

        /// <summary>
        /// Same shape as PurchaseQuotationCreate: it draws a bxId, delegates the document build to
        /// PurchaseOrderCreateInTX, commits only the SBO transaction, and returns the bxId.
        /// </summary>
        public virtual string PurchaseOrderCreate(BxDBConnectionParams session, BxPPSDataObjectSet.ProductionOrdersObjectRow prodOrder, BxPPSDataObjectSet.ProductionOrderOperationObjectRow operation, BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectRow supplier, decimal quantity)
        {
            using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction())
            {
                using (BxISBODITransaction stx = StartSBODITransaction(false))
                {
                    try
                    {
                        String bxId = GetNextSequenceNumber(session).ToString();

                        PurchaseOrderCreateInTX(tx, stx, prodOrder, operation, supplier, quantity, bxId);

                        stx.Commit();

                        return bxId;
                    }
                    catch (Exception ex)
                    {
                        stx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        #endregion PurchaseOrders
    }
}
