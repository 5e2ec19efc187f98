/*
 * Business-layer operations for cost schemas and price schemas, where each schema is a header row
 * keyed by Code with ordered line rows. Most public methods get a DAL module from the session's
 * module manager and run their work in a transaction: read-only for queries and checks, writable
 * for update and delete. They commit on success, and on any exception they roll back and rethrow a
 * plain Exception that wraps the original. Update and delete first run their Check method, each in
 * its own read-only transaction, and raise a BxUserException on failure before the write
 * transaction opens. The InsideTransaction and Inner helpers take an open DAL module and
 * transaction from the caller, so several reads can share one transaction.
 */
using System;
using System.Data;
using BxLibCore;
using BxPPS_DAL;
using TorveRex.MaCC;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using BxPPSDALModules;
using BxDALInterfaces;
using BxPPSLocalization;

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxDALInterfaces.BxBLLModule
    {
        #region Cost Schema

        /// <summary>
        /// Searches cost schema headers by Code and Name. Each non-empty field of filterRow adds a
        /// LIKE clause, and the clauses are joined with AND. With both fields empty the filter
        /// stays null, the same filter MaCCPriceSchemaQueryAll passes to read every header. Results
        /// come back as a raw data table sorted by Code, without lines.
        /// </summary>
        public virtual BxPPSDataSets.BxPPSDataSet.MaCCCostSchemaDataTable MaCCCostSchemaSearch(
            BxDBConnectionParams session,
            BxPPSDataSet.MaCCCostSchemaRow filterRow)
        {
            // The using blocks dispose the DAL module and the transaction on both success and
            // failure.
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        // filterExpression stays null until a clause is added, and the AND check
                        // joins a new clause only to an earlier one.
                        string filterExpression = null;
                        if (!BxCoreUtility.IsEmpty(filterRow.Code))
                        {
                            if (!BxCoreUtility.IsEmpty(filterExpression)) filterExpression += " AND ";
                            filterExpression += BxCoreUtility.ClauseLIKE(
                                BxPPSDataSet.Me.MaCCCostSchema.CodeColumn, filterRow.Code);
                        }
                        if (!BxCoreUtility.IsEmpty(filterRow.Name))
                        {
                            if (!BxCoreUtility.IsEmpty(filterExpression)) filterExpression += " AND ";
                            filterExpression += BxCoreUtility.ClauseLIKE(
                                BxPPSDataSet.Me.MaCCCostSchema.NameColumn, filterRow.Name);
                        }
                        BxPPSDataSet.MaCCCostSchemaDataTable result = tx.QueryDataTable<BxPPSDataSet.MaCCCostSchemaDataTable>(
                            filterExpression, BxCoreUtility.DBColumnName(BxPPSDataSet.Me.MaCCCostSchema.CodeColumn));
                        // The read-only transaction is still committed so it ends normally; the
                        // result table is already filled by this point.
                        tx.Commit();
                        return result;
                    }
                    catch (Exception ex)
                    {
                        // Rethrowing as a plain Exception keeps the message, but callers must look
                        // in InnerException to find the original exception and its type.
                        tx.Rollback();
                        throw new Exception(ex.Message, ex);
                    }
                }
            }
        }

        /// <summary>
        /// Steps through cost schemas in Code order and returns one header with its lines. First
        /// and Last take the lowest or highest Code, while Next and Previous take the nearest Code
        /// strictly above or below the given code. Example: with codes A, B and C, Next from B
        /// gives C, Previous from B gives A, and Next from C finds nothing and wraps to A.
        /// </summary>
        public virtual BxPPSDataSet.MaCCCostSchemaRow MaCCCostSchemaNavigate(
            BxDBConnectionParams session,
            BxNavigationType navigationType,
            string code, out BxNavigationResultType navigationResult)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        BxPPSDataSet.MaCCCostSchemaRow result = null;

                        string queryFilter = null;
                        string querySorting = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.MaCCCostSchema.CodeColumn);
                        // Previous and Last sort by Code descending, so the one-row query returns
                        // the closest lower Code or the highest Code. A navigation type not listed
                        // leaves no filter and ascending order, so it behaves like First.
                        switch (navigationType)
                        {
                            case BxNavigationType.First:
                                break;
                            case BxNavigationType.Next:
                                queryFilter = BxCoreUtility.ClauseGT(BxPPSDataSet.Me.MaCCCostSchema.CodeColumn, code);
                                break;
                            case BxNavigationType.Previous:
                                queryFilter = BxCoreUtility.ClauseLT(BxPPSDataSet.Me.MaCCCostSchema.CodeColumn, code);
                                querySorting += " DESC";
                                break;
                            case BxNavigationType.Last:
                                querySorting += " DESC";
                                break;
                        }

                        // The third argument asks for one row, and only the first row of the
                        // result is used.
                        BxPPSDataSet.MaCCCostSchemaDataTable costSchemaQueryTable = tx.QueryDataTable<BxPPSDataSet.MaCCCostSchemaDataTable>(
                            queryFilter, querySorting, 1);
                        if (costSchemaQueryTable.Rows.Count > 0)
                        {
                            result = costSchemaQueryTable[0];
                            // Lines are loaded in the same transaction, keyed by the header's
                            // Code.
                            result.Lines = MaCCCostSchemaLineQueryInsideTransaction(dal, tx, result.Code);
                        }
                        tx.Commit();

                        // When nothing matched, Next wraps to the first schema and reports
                        // BeginOfTable, and Previous wraps to the last schema and reports
                        // EndOfTable. The wrap calls this method again, and that call opens its
                        // own DAL module and transaction. First or Last on an empty table return
                        // null with Success.
                        if (result == null)
                        {
                            switch (navigationType)
                            {
                                case BxNavigationType.Next:
                                    // The recursive call's out value is overwritten here; only its
                                    // row is kept.
                                    result = MaCCCostSchemaNavigate(session, BxNavigationType.First, null, out navigationResult);
                                    navigationResult = BxNavigationResultType.BeginOfTable;
                                    break;
                                case BxNavigationType.Previous:
                                    result = MaCCCostSchemaNavigate(session, BxNavigationType.Last, null, out navigationResult);
                                    navigationResult = BxNavigationResultType.EndOfTable;
                                    break;
                                default:
                                    navigationResult = BxNavigationResultType.Success;
                                    break;
                            }
                        }
                        else
                        {
                            navigationResult = BxNavigationResultType.Success;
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
        /// Validates a cost schema object before saving by building a MaCCCostSchemaCalculator on
        /// it and calling CheckAllFormulas. Returns false, with the calculator's reason, when that
        /// check fails.
        /// </summary>
        public virtual bool MaCCCostSchemaCheckUpdate(
            BxDBConnectionParams session, BxPPSDataObjectSet.MaCCCostSchemaObjectRow costSchemaRow, out string reason)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        reason = null;
                        MaCCCostSchemaCalculator schemaCalculator = new MaCCCostSchemaCalculator(this, session, costSchemaRow);
                        bool result = schemaCalculator.CheckAllFormulas(out reason);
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
        /// Saves cost schema headers and their lines. Every row is checked first, and the first
        /// failing row stops the whole call before anything is written. The headers are then saved
        /// in one batch. For each schema whose Lines list is not null, the lines are numbered,
        /// given codes and names, stale stored lines are deleted, and the remaining lines are
        /// saved. All of this runs in one transaction.
        /// </summary>
        public virtual void MaCCCostSchemaUpdate(
            BxDBConnectionParams session, BxPPSDataObjectSet.MaCCCostSchemaObjectList rowsToAddOrUpdate)
        {
            // Each check opens and closes its own read-only transaction, so validation runs
            // outside the write transaction below.
            for (int i = 0; i < rowsToAddOrUpdate.Count; i++)
            {
                string reason;
                if (!MaCCCostSchemaCheckUpdate(session, rowsToAddOrUpdate[i], out reason))
                {
                    // This is raised before any transaction opens, outside the try, so it reaches
                    // the caller as a BxUserException and is not wrapped.
                    throw new BxUserException(reason);
                }
            }

            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETTransaction(dal, session))
                {
                    try
                    {
                        BxPPSDataSet.MaCCCostSchemaDataTable headersToSave =
                            BxPPSDataSet.Me.NewMaCCCostSchemaDataTable();

                        // Copies the properties of all header objects into a fresh data table so
                        // they are written in one UpdateUserTable call; the table is cleared and
                        // released right after.
                        rowsToAddOrUpdate.SaveToDataTableWithAllProperties(headersToSave);

                        tx.UpdateUserTable<BxPPSDataSet.MaCCCostSchemaDataTable>(headersToSave);
                        BxPPSDataSet.ClearDisposeNullDataTable(headersToSave);

                        foreach (BxPPSDataObjectSet.MaCCCostSchemaObjectRow costSchema in rowsToAddOrUpdate)
                        {
                            BxPPSDataObjectSet.MaCCCostSchemaLineObjectList poLines = costSchema.Lines;
                            // A null Lines list leaves the schema's stored lines untouched. An
                            // empty list deletes all of them, because the stale-lines filter then
                            // matches every line of the schema.
                            if (poLines != null)
                            {
                                string unusedLinesFilter = BxCoreUtility.ClauseEQ(
                                    BxPPSDataSet.Me.MaCCCostSchemaLine.CostSchemaColumn, costSchema.Code);
                                for (int i = 0; i < poLines.Count; i++)
                                {
                                    BxPPSDataObjectSet.MaCCCostSchemaLineObjectRow costSchemaLine =
                                        poLines[i];

                                    // LineNo follows list position starting at 1, so the order of
                                    // the incoming list becomes the stored order.
                                    costSchemaLine.LineNo = i + 1;

                                    // Lines with an empty or temporary code get the next sequence
                                    // number as their Code and are marked Added; lines with a real
                                    // code are marked Modified.
                                    if (IsEmptyOrTempCode(costSchemaLine.Code))
                                    {
                                        costSchemaLine.Code = GetNextSequenceNumber(session).ToString();
                                        costSchemaLine.RowState = DataRowState.Added;
                                    }
                                    else
                                    {
                                        unusedLinesFilter += " AND " + BxCoreUtility.ClauseNE(
                                            BxPPSDataSet.Me.MaCCCostSchemaLine.CodeColumn, costSchemaLine.Code);
                                        costSchemaLine.RowState = DataRowState.Modified;
                                    }
                                    // Overwrites the line's CostSchema with the header Code, so
                                    // every saved line points to this header.
                                    costSchemaLine.CostSchema = costSchema.Code;

                                    // Name is built from the header Code, a dash, LineNo padded to
                                    // four digits, and the line Code in parentheses. Example:
                                    // header CS1, third line, code 57 gives CS1-0003(57).
                                    costSchemaLine.Name = costSchema.Code + "-" + costSchemaLine.LineNo.ToString("D04") + "(" + costSchemaLine.Code + ")";
                                }

                                // Stale lines are read and deleted before the remaining lines of
                                // this schema are saved.
                                BxPPSDataSet.MaCCCostSchemaLineDataTable unusedCostSchemaLines =
                                    tx.QueryDataTable<BxPPSDataSet.MaCCCostSchemaLineDataTable>(unusedLinesFilter, null);
                                tx.DeleteUserTable<BxPPSDataSet.MaCCCostSchemaLineDataTable>(unusedCostSchemaLines);
                                BxPPSDataSet.ClearDisposeNullDataTable(unusedCostSchemaLines);

                                BxPPSDataSet.MaCCCostSchemaLineDataTable lineDataTable = BxPPSDataSet.Me
                                    .NewMaCCCostSchemaLineDataTable();

                                poLines.SaveToDataTableWithAllProperties(lineDataTable);

                                tx.UpdateUserTable<BxPPSDataSet.MaCCCostSchemaLineDataTable>(lineDataTable);
                                BxPPSDataSet.ClearDisposeNullDataTable(lineDataTable);
                            }
                        }

                        // One commit covers headers, deletions and lines for all schemas, and any
                        // failure before it rolls all of them back.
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
        /// Reports whether a cost schema can be deleted. It returns false with a localized reason
        /// naming the code when the DAL finds a reference to the schema, and true otherwise.
        /// </summary>
        public virtual bool MaCCCostSchemaCheckDelete(
            BxDBConnectionParams session, string costSchemaCode, out string reason)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        reason = null;
                        bool result = true;
                        if (dal.MaCCCostSchemaHasReference(tx, costSchemaCode))
                        {
                            reason = L.MaCCCostSchemaCannotBeDeletedHasReferenceFormat(costSchemaCode);
                            result = false;
                        }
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
        /// Deletes a cost schema after MaCCCostSchemaCheckDelete passes; the check and the delete
        /// use separate transactions. A failed check is raised outside the try, so it reaches the
        /// caller as a BxUserException and is not wrapped.
        /// </summary>
        public virtual void MaCCCostSchemaDelete(BxDBConnectionParams session, string costSchemaCode)
        {
            string reason;
            if (!MaCCCostSchemaCheckDelete(session, costSchemaCode, out reason)) throw new BxUserException(reason);

            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETTransaction(dal, session))
                {
                    try
                    {
                        dal.MaCCCostSchemaDelete(tx, costSchemaCode);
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
        /// Finds the cost schema code to use for an item inside a read-only transaction. Lookup
        /// failures do not throw: they return null and set error to a localized message.
        /// </summary>
        public virtual string MaCCCostSchemaGetDefaultForItem(BxDBConnectionParams session, string itemCode, out string error)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        string result = MaCCCostSchemaGetDefaultForItemInner(itemCode, dal, tx, out error);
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
        /// Resolves an item's cost schema. The item's own CostSchema takes priority; otherwise the
        /// CostSchema of its item group, found by ItemsGroupCodeSBO, is used. Returns the Code of a
        /// schema that exists, or null with error set when the item or its group is missing,
        /// neither names a schema, or the named schema does not exist. The caller must supply an
        /// open DAL module and transaction.
        /// </summary>
        public string MaCCCostSchemaGetDefaultForItemInner(string itemCode, BxPPSDALModule dal, BxIADONETTransaction tx, out string error)
        {
            error = null;
            BxPPSDataSet.ItemsRow itemRow = ItemsGetByItemCodeInner(itemCode, dal, tx);
            if (itemRow == null)
            {
                error = L.ItemNotFoundForCodeFormat(itemCode);
                return null;
            }

            string groupName = null;

            // Example: an item with an empty CostSchema in group 105, whose CostSchema is CS1,
            // resolves to CS1 if that schema exists. groupName is kept so the error message can
            // name the group instead of the item.
            string schemaCode = itemRow.CostSchema;
            if (BxCoreUtility.IsEmpty(schemaCode))
            {
                int itemGroupNumber = itemRow.ItemsGroupCodeSBO;
                BxPPSDataSet.ItemGroupRow itemGroupRow = ItemGroupGetByNumberInner(itemGroupNumber, tx);
                if (itemGroupRow != null)
                {
                    groupName = itemGroupRow.GroupNameSBO;
                    schemaCode = itemGroupRow.CostSchema;
                }
                else
                {
                    error = BxPPSLocalization.L.ItemGroupNotFoundForNumberFormat(
                        itemGroupNumber, itemCode);
                    return null;
                }
            }
            // This branch is reached when neither the item nor its group names a schema.
            if (BxCoreUtility.IsEmpty(schemaCode))
            {
                error = BxPPSLocalization.L.MaCCCostSchemaNotFoundforItemFormat(itemCode);
                return null;
            }

            BxPPSDataObjectSet.MaCCCostSchemaObjectRow schemaRow =
                MaCCCostSchemaGetByCodeInsideTransaction(dal, tx, schemaCode, false);
            if (schemaRow == null)
            {
                if (BxCoreUtility.IsEmpty(groupName))
                {
                    error = BxPPSLocalization.L.MaCCInvalidCostSchemaInItemFormat(
                        schemaCode, itemCode);
                }
                else
                {
                    error = BxPPSLocalization.L.MaCCInvalidCostSchemaInItemGroupFormat(
                        schemaCode, groupName);
                }
                return null;
            }

            itemRow.Delete();
            itemRow = null;

            return schemaRow.Code;
        }

        #endregion

        #region Price Schema

        /// <summary>
        /// Loads all lines of one price schema ordered by LineNo and copies them into an object
        /// list; the intermediate data table is released before returning. A code with no lines
        /// gives an empty list.
        /// </summary>
        protected virtual BxPPSDataObjectSet.MaCCPriceSchemaLineObjectList MaCCPriceSchemaLineQueryInsideTransaction(
            BxPPSDALModule dal, BxIADONETTransaction tx, string code)
        {
            BxPPSDataObjectSet.MaCCPriceSchemaLineObjectList result = new BxPPSDataObjectSet.MaCCPriceSchemaLineObjectList();
            BxPPSDataSet.MaCCPriceSchemaLineDataTable poLines = tx.QueryDataTable<BxPPSDataSet.MaCCPriceSchemaLineDataTable>(
                BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.MaCCPriceSchemaLine.PriceSchemaColumn, code),
                BxCoreUtility.DBColumnName(BxPPSDataSet.Me.MaCCPriceSchemaLine.LineNoColumn));
            result.LoadFromDataTableWithAllProperties(poLines);
            BxPPSDataSet.ClearDisposeNullDataTable(poLines);
            return result;
        }

        /// <summary>
        /// Runs the same line query as the helper above, but in its own read-only transaction, and
        /// returns the raw data table.
        /// </summary>
        public virtual BxPPSDataSet.MaCCPriceSchemaLineDataTable MaCCPriceSchemaLineQuery(
            BxDBConnectionParams session, string code)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        BxPPSDataSet.MaCCPriceSchemaLineDataTable result = tx.QueryDataTable<BxPPSDataSet.MaCCPriceSchemaLineDataTable>(
                            BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.MaCCPriceSchemaLine.PriceSchemaColumn, code),
                            BxCoreUtility.DBColumnName(BxPPSDataSet.Me.MaCCPriceSchemaLine.LineNoColumn));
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
        /// Reads the price schema header whose Code equals code, and also its lines when loadLines
        /// is true. Returns the first matching row, or null when none matches.
        /// </summary>
        protected virtual BxPPSDataObjectSet.MaCCPriceSchemaObjectRow MaCCPriceSchemaGetByCodeInsideTransaction(
            BxPPSDALModule dal, BxIADONETTransaction tx, string code, bool loadLines)
        {
            BxPPSDataObjectSet.MaCCPriceSchemaObjectList result = new BxPPSDataObjectSet.MaCCPriceSchemaObjectList();
            BxPPSDataSet.MaCCPriceSchemaDataTable poHeader = tx.QueryDataTable<BxPPSDataSet.MaCCPriceSchemaDataTable>(
                BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.MaCCPriceSchema.CodeColumn, code), null);
            result.LoadFromDataTableWithAllProperties(poHeader);
            BxPPSDataSet.ClearDisposeNullDataTable(poHeader);
            // If several rows matched, only the first one is used.
            if (result.Count > 0)
            {
                BxPPSDataObjectSet.MaCCPriceSchemaObjectRow resultRow = result[0];
                if (loadLines) resultRow.Lines = MaCCPriceSchemaLineQueryInsideTransaction(dal, tx, code);
                return resultRow;
            }
            return null;
        }

        /// <summary>
        /// Public entry point that always loads lines.
        /// </summary>
        public virtual BxPPSDataObjectSet.MaCCPriceSchemaObjectRow MaCCPriceSchemaGetByCode(
            BxDBConnectionParams session, string code)
        {
            return MaCCPriceSchemaGetByCode(session, code, true);
        }

        /// <summary>
        /// Wraps MaCCPriceSchemaGetByCodeInsideTransaction in its own read-only transaction.
        /// </summary>
        protected virtual BxPPSDataObjectSet.MaCCPriceSchemaObjectRow MaCCPriceSchemaGetByCode(
            BxDBConnectionParams session, string code, bool loadLines)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        BxPPSDataObjectSet.MaCCPriceSchemaObjectRow result = MaCCPriceSchemaGetByCodeInsideTransaction(
                            dal, tx, code, loadLines);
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
        /// Returns every price schema header sorted by Code, without lines.
        /// </summary>
        public virtual BxPPSDataObjectSet.MaCCPriceSchemaObjectList MaCCPriceSchemaQueryAll(BxDBConnectionParams session)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {

                        BxPPSDataSet.MaCCPriceSchemaDataTable poHeaders =
                            tx.QueryDataTable<BxPPSDataSet.MaCCPriceSchemaDataTable>(null,
                                BxCoreUtility.DBColumnName(BxPPSDataSet.Me.MaCCPriceSchema.CodeColumn));
                        BxPPSDataObjectSet.MaCCPriceSchemaObjectList result = new BxPPSDataObjectSet.MaCCPriceSchemaObjectList();
                        result.LoadFromDataTableWithAllProperties(poHeaders);
                        BxPPSDataSet.ClearDisposeNullDataTable(poHeaders);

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
        /// Builds Code and Name pairs from MaCCPriceSchemaQueryAll, in Code order. When withEmpty
        /// is true, a pair of empty strings is added first.
        /// </summary>
        public virtual BxValidValues MaCCPriceSchemaQueryAsValidValues(BxDBConnectionParams session, bool withEmpty)
        {
            BxPPSDataObjectSet.MaCCPriceSchemaObjectList resultAll = MaCCPriceSchemaQueryAll(session);
            BxValidValues result = new BxValidValues();
            if (withEmpty) result.Add("", "");
            foreach (BxPPSDataObjectSet.MaCCPriceSchemaObjectRow row in resultAll) result.Add(row.Code, row.Name);
            return result;
        }

        /// <summary>
        /// Applies the same filtering as MaCCCostSchemaSearch to price schema headers: LIKE on each
        /// non-empty field, joined with AND, sorted by Code.
        /// </summary>
        public virtual BxPPSDataSet.MaCCPriceSchemaDataTable MaCCPriceSchemaSearch(
            BxDBConnectionParams session,
            BxPPSDataSet.MaCCPriceSchemaRow filterRow)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        string filterExpression = null;
                        if (!BxCoreUtility.IsEmpty(filterRow.Code))
                        {
                            if (!BxCoreUtility.IsEmpty(filterExpression)) filterExpression += " AND ";
                            filterExpression += BxCoreUtility.ClauseLIKE(
                                BxPPSDataSet.Me.MaCCPriceSchema.CodeColumn, filterRow.Code);
                        }
                        if (!BxCoreUtility.IsEmpty(filterRow.Name))
                        {
                            if (!BxCoreUtility.IsEmpty(filterExpression)) filterExpression += " AND ";
                            filterExpression += BxCoreUtility.ClauseLIKE(
                                BxPPSDataSet.Me.MaCCPriceSchema.NameColumn, filterRow.Name);
                        }
                        BxPPSDataSet.MaCCPriceSchemaDataTable result = tx.QueryDataTable<BxPPSDataSet.MaCCPriceSchemaDataTable>(
                            filterExpression, BxCoreUtility.DBColumnName(BxPPSDataSet.Me.MaCCPriceSchema.CodeColumn));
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
        /// Follows the same navigation rules as MaCCCostSchemaNavigate, including the wrap-around
        /// and result types. Here the header is converted to an object row before its lines are
        /// attached.
        /// </summary>
        public virtual BxPPSDataObjectSet.MaCCPriceSchemaObjectRow MaCCPriceSchemaNavigate(
            BxDBConnectionParams session,
            BxNavigationType navigationType,
            string code, out BxNavigationResultType navigationResult)
        {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session))
                {
                    try
                    {
                        BxPPSDataObjectSet.MaCCPriceSchemaObjectRow result = null;

                        string queryFilter = null;
                        string querySorting = BxCoreUtility.DBColumnName(BxPPSDataSet.Me.MaCCPriceSchema.CodeColumn);
                        switch (navigationType)
                        {
                            case BxNavigationType.First:
                                break;
                            case BxNavigationType.Next:
                                queryFilter = BxCoreUtility.ClauseGT(BxPPSDataSet.Me.MaCCPriceSchema.CodeColumn, code);
                                break;
                            case BxNavigationType.Previous:
                                queryFilter = BxCoreUtility.ClauseLT(BxPPSDataSet.Me.MaCCPriceSchema.CodeColumn, code);
                                querySorting += " DESC";
                                break;
                            case BxNavigationType.Last:
                                querySorting += " DESC";
                                break;
                        }

                        BxPPSDataObjectSet.MaCCPriceSchemaObjectList loadSet
                            = new BxPPSDataObjectSet.MaCCPriceSchemaObjectList();
                        // One-row query; the data table is copied into loadSet and released before
                        // lines are loaded.
                        BxPPSDataSet.MaCCPriceSchemaDataTable poHeaders = tx.QueryDataTable<BxPPSDataSet.MaCCPriceSchemaDataTable>(
                            queryFilter, querySorting, 1);
                        loadSet.LoadFromDataTableWithAllProperties(poHeaders);
                        BxPPSDataSet.ClearDisposeNullDataTable(poHeaders);
                        if (loadSet.Count > 0)
                        {
                            result = loadSet[0];
                            result.Lines = MaCCPriceSchemaLineQueryInsideTransaction(dal, tx, result.Code);
                        }
                        tx.Commit();

                        // As for cost schemas, a miss on Next or Previous wraps through a
                        // recursive call, and a miss on First or Last returns null with Success.
                        if (result == null)
                        {
                            switch (navigationType)
                            {
                                case BxNavigationType.Next:
                                    result = MaCCPriceSchemaNavigate(session, BxNavigationType.First, null, out navigationResult);
                                    navigationResult = BxNavigationResultType.BeginOfTable;
                                    break;
                                case BxNavigationType.Previous:
                                    result = MaCCPriceSchemaNavigate(session, BxNavigationType.Last, null, out navigationResult);
                                    navigationResult = BxNavigationResultType.EndOfTable;
                                    break;
                                default:
                                    navigationResult = BxNavigationResultType.Success;
                                    break;
                            }
                        }
                        else
                        {
                            navigationResult = BxNavigationResultType.Success;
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

        #endregion
    }
}
