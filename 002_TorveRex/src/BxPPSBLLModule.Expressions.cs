/*
 * Business-layer operations for price schemas, expression evaluation and stored cost calculations.
 * Most methods get a DAL module and an ADO.NET transaction from the session, do their work and
 * commit, rolling back and rethrowing a wrapped exception on failure. Saving or deleting a price
 * schema first runs the matching check method, and a failed check throws BxUserException with its
 * reason before any write transaction is opened. Expressions are tried in memory with
 * DataTable.Compute and go to the database only when that does not yield a decimal. Calculation
 * results are stored and removed as a set of five related tables, and queries copy up to eight
 * price-list lines of each result into its numbered transient columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using BxLibCore;
using BxPPSDataSets.DataObjects;
using BxPPSDataSets;
using BxPPSDALModules;
using BxDALInterfaces;
using BxPPSLocalization;
namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {
        /// <summary>
        /// Controlla lo schema di prezzo e le formule in esso contenute
        /// </summary>
        /// <param name="priceSchemaRow">lo schema di prezzo da controllare</param>
        /// <param name="reason">conterrà la ragione per la quale lo schema di prezzo è invalido</param>
        /// <returns>true se lo schema di prezzo è valido, false altrimenti</returns>
        public virtual bool MaCCPriceSchemaCheckUpdate(BxDBConnectionParams session,
                                                       BxPPSDataObjectSet.MaCCPriceSchemaObjectRow priceSchemaRow,
                                                       out string reason)
        {
            // Validation builds a price-schema calculator from this single row, with false as its
            // last argument, and lets CheckAllFormulas decide the result and fill reason. It runs
            // in a read-only transaction, and MaCCPriceSchemaUpdate calls it for every schema
            // before anything is written.
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).
                                                        GetDALModule())
            {
                using (BxIADONETTransaction tra = StartADONETReadOnlyTransaction(dalModule, session))
                {

                    try
                    {
                        reason = null;
                        //creo un calcolatore temporaneo di prezzi con solo queste informazioni minimali:
                        TorveRex.MaCC.MaCCPriceSchemaCalculator calculator 
                            = new MaCC.MaCCPriceSchemaCalculator(this, session,
                                                                    priceSchemaRow,
                                                                    false);
                        bool b = calculator.CheckAllFormulas(out reason);
                        // Commit is called even though only reads took place, so the read-only
                        // transaction ends normally before the result is returned.
                        tra.Commit();
                        return b;
                    }
                    catch (Exception err)
                    {
                        tra.Rollback();
                        // After the rollback the failure is rethrown as a plain Exception with the
                        // same message and the original as inner exception; the other methods here
                        // follow the same pattern.
                        throw new Exception(err.Message, err);
                    }
                }
            }
        }
        /// <summary>
        /// Aggiorna una lista di schemi di prezzo
        /// </summary>
        /// <param name="session"></param>
        /// <param name="rowsToAddOrUpdate"></param>
        public virtual void MaCCPriceSchemaUpdate(BxDBConnectionParams session,
                                                  BxPPSDataObjectSet.MaCCPriceSchemaObjectList rowsToAddOrUpdate)
        {
            // Every schema in the list is validated before any write. The first invalid one stops
            // the whole update with a BxUserException carrying its reason, and nothing is saved.
            for (int i = 0; i < rowsToAddOrUpdate.Count; i++)
            {
                string reason;
                if (!MaCCPriceSchemaCheckUpdate(session, rowsToAddOrUpdate[i], out reason))
                {
                    throw new BxUserException(reason);
                }
            }
            //eseguiamo l'aggiornamento di questi schemi
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).
                                                        GetDALModule())
            {
                // Schema headers and the lines of all schemas are saved in this single
                // transaction, so a failure in any schema rolls back every schema in the list.
                using (BxIADONETTransaction tra = StartADONETTransaction(dalModule, session))
                {
                    try
                    {
                        // Headers go through a fresh typed table: the object list copies itself
                        // into it, UpdateUserTable writes it, and the table is then cleared and
                        // released.
                        BxPPSDataSet.MaCCPriceSchemaDataTable theTable = BxPPSDataSet.Me.NewMaCCPriceSchemaDataTable();
                        rowsToAddOrUpdate.SaveToDataTableWithAllProperties(theTable);
                        tra.UpdateUserTable<BxPPSDataSet.MaCCPriceSchemaDataTable>(theTable);
                        BxPPSDataSet.ClearDisposeNullDataTable(theTable);
                        //per ogni schema di prezzo, vediamo di aggiornare le righe
                        for (int i = 0; i < rowsToAddOrUpdate.Count; i++)
                        {
                            BxPPSDataObjectSet.MaCCPriceSchemaObjectRow aPriceSchemaObject = rowsToAddOrUpdate[i];
                            BxPPSDataObjectSet.MaCCPriceSchemaLineObjectList linesList = aPriceSchemaObject.Lines;
                            // A null Lines list leaves that schema's stored lines untouched. An
                            // empty list leaves filterDelete as the schema condition alone, so
                            // every stored line of the schema is deleted below.
                            if (linesList != null)
                            {
                                // filterDelete starts by selecting every stored line of this
                                // schema and gains one Code-not-equal clause per kept line, so in
                                // the end it matches only lines missing from the incoming list.
                                string filterDelete = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.MaCCPriceSchemaLine.PriceSchemaColumn, aPriceSchemaObject.Code);
                                //filtro dove non sono queste righe
                                for (int j = 0; j < linesList.Count; j++)
                                {
                                    BxPPSDataObjectSet.MaCCPriceSchemaLineObjectRow aPriceSchemaLineObject = linesList[j];
                                    // LineNo is renumbered from 1 in list order, so the position
                                    // in the list becomes the stored line number whatever LineNo
                                    // the line arrived with.
                                    aPriceSchemaLineObject.LineNo = j + 1;
                                    // A line with an empty or temporary code gets the next
                                    // sequence number as its code and is marked Added. Its code is
                                    // not excluded from filterDelete.
                                    if (IsEmptyOrTempCode(aPriceSchemaLineObject.Code))
                                    {
                                        //vuol dire che  devo ricavare il next sequence number
                                        aPriceSchemaLineObject.Code = GetNextSequenceNumber(session).ToString();
                                        aPriceSchemaLineObject.RowState = DataRowState.Added;
                                    }
                                    else
                                    {
                                        //altrimenti è un update e lo marco dove
                                        filterDelete = filterDelete + " AND " +
                                                        BxCoreUtility.ClauseNE(BxPPSDataSet.Me.MaCCPriceSchemaLine.CodeColumn,
                                                                          aPriceSchemaLineObject.Code);
                                        // An existing line is marked Modified and its code is
                                        // excluded from the delete filter, so it survives the
                                        // delete step.
                                        aPriceSchemaLineObject.RowState = DataRowState.Modified;
                                    }
                                    //nel nome include anche il codice dello schema di prezzo
                                    aPriceSchemaLineObject.PriceSchema = aPriceSchemaObject.Code;
                                    // The name is made of the schema code, the line number padded
                                    // to four digits, and the line code in brackets; for schema
                                    // PS1, second line, code 17 it becomes PS1-0002(17).
                                    aPriceSchemaLineObject.Name = aPriceSchemaObject.Code + "-" +
                                                                    aPriceSchemaLineObject.LineNo.ToString("D04") + "(" +
                                                                    aPriceSchemaLineObject.Code + ")";
                                }
                                //stabilite le righe da aggiornare, bisogna:
                                //1. estrarre i codici delle righe che non sono state aggiornate e cancellarle
                                BxPPSDataSet.MaCCPriceSchemaLineDataTable oldTable =
                                    tra.QueryDataTable<BxPPSDataSet.MaCCPriceSchemaLineDataTable>(filterDelete, null);
                                // The delete must come before the save: the filter does not
                                // exclude lines that just got a new code, so if they were written
                                // first they would match it and be deleted. Example: kept codes 17
                                // and 23 give a filter of schema PS1 and code not 17 and code not
                                // 23, which removes every other stored PS1 line.
                                tra.DeleteUserTable<BxPPSDataSet.MaCCPriceSchemaLineDataTable>(oldTable);
                                //2. eseguito il delete, provvedere alla insert o all update delle righe
                                BxPPSDataSet.MaCCPriceSchemaLineDataTable theUpdatingTable = BxPPSDataSet.Me.
                                                                NewMaCCPriceSchemaLineDataTable();
                                // The line list, now carrying the codes, numbers, names, schema
                                // code and row states set above, is copied into a new typed table
                                // and written.
                                linesList.SaveToDataTableWithAllProperties(theUpdatingTable);
                                tra.UpdateUserTable<BxPPSDataSet.MaCCPriceSchemaLineDataTable>(theUpdatingTable);
                                BxPPSDataSet.ClearDisposeNullDataTable(theUpdatingTable);                                
                            }
                        }
                        // One commit covers the headers and the lines of every schema in the list.
                        tra.Commit();
                    }
                    catch (Exception err)
                    {
                        tra.Rollback();
                        throw new Exception(err.Message, err);
                    }
                }
            }
        }
        /// <summary>
        /// Controlla se lo schema di prezzo è cancellabile oppure è già stato usato nell'applicativo
        /// </summary>
        /// <param name="priceSchemaCode">il codice dello schema di prezzo</param>
        /// <param name="reason">la ragion per la quale lo schema di prezzo non è cancellabile</param>
        /// <returns>true se lo schema di prezzo è cancellabile, false altrimenti</returns>
        public virtual bool MaCCPriceSchemaCheckDelete(BxDBConnectionParams session,
                                                       string priceSchemaCode,
                                                       out string reason)
        {
            // A schema can be deleted only when the DAL reports no reference to its code.
            // Otherwise reason gets a localized message naming the code. When no reference exists
            // the method returns true and reason stays null.
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).
                                                        GetDALModule())
            {
                using (BxIADONETTransaction tra = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        reason = null;
                        bool b = true;
                        //vediamo se lo schema di prezzo è usato all'interno 
                        //del sistema in qualche maniera
                        if (dalModule.MaCCPriceSchemaHasReference(tra, priceSchemaCode))
                        {
                            reason = L.MaCCPriceSchemaCannotBeDeletedHasReferenceFormat(priceSchemaCode);
                            b = false;
                        }
                        tra.Commit();
                        return b;
                    }
                    catch (Exception err)
                    {
                        tra.Rollback();
                        throw new Exception(err.Message, err);
                    }
                }
            }
        }
        /// <summary>
        /// effettua la cancellazione dello schema di prezzo qualora sia possibile, altrimenti 
        /// solleva una eccezione non fatale
        /// </summary>
        /// <param name="priceSchemaCode">il codice dello schema di prezzo</param>
        public virtual void MaCCPriceSchemaDelete(BxDBConnectionParams session, string priceSchemaCode)
        {
            string reason;
            // The reference check runs first, in its own read-only transaction. A referenced
            // schema raises BxUserException, and the write transaction below is never opened.
            if (!MaCCPriceSchemaCheckDelete(session, priceSchemaCode, out reason))
                throw new BxUserException(reason);
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).
                                                        GetDALModule())
            {
                // The deletion is delegated to the DAL in a write transaction separate from the
                // one used by the check.
                using (BxIADONETTransaction tra = StartADONETTransaction(dalModule, session))
                {
                    try
                    {
                        dalModule.MaCCPriceSchemaDelete(tra, priceSchemaCode);
                        tra.Commit();
                    }
                    catch (Exception err)
                    {
                        tra.Rollback();
                        throw new Exception(err.Message, err);
                    }
                }
            }
        }
		/// <summary>
        /// Restituisce lo schema di prezzo associato all'articolo oppure, se assente, al gruppo dell'articolo
        /// </summary>
        /// <param name="itemCode">codice dell'articolo di cui si vuole identificare lo schema di prezzo</param>
        /// <param name="error">la ragione per la quale lo schema di prezzo non è stato identificato</param>
        /// <returns>il codice dello schema di prezzo, null altrimenti con error valorizzata</returns>
        public virtual string MaCCPriceSchemaGetDefaultForItem(BxDALInterfaces.BxDBConnectionParams session, string itemCode, out string error)
        {
            // Resolution order: first the item's own PriceSchema, then, only when that is empty,
            // the PriceSchema of the item's group. The chosen code must then exist as a schema.
            // Every failure returns null with a localized error instead of throwing.
            error = null;
            BxPPSDataSet.ItemsRow itemsRow = ItemsGetByItemCode(session, itemCode);
            // An unknown item code ends the lookup at once.
            if (itemsRow == null)
            {
                error = L.ItemNotFoundForCodeFormat(itemCode);
                return null;
            }
            string itemGroup = null;
            string priceSchemaCode = itemsRow.PriceSchema;//valorizziamo anche lo schema di prezzo
            //se lo schema di prezzo è vuoto, lo estrapolo dal gruppo articoli, ammesso che lo schema del gruppo non sia vuoto
            if (BxCoreUtility.IsEmpty(priceSchemaCode))
            {
                // The group is looked up by the item's group number. A missing group is an error
                // even though the item itself exists.
                int grpCode = itemsRow.ItemsGroupCodeSBO;
                BxPPSDataSet.ItemGroupRow itemGRP = ItemGroupGetByNumber(session, grpCode);
                if (itemGRP != null)
                {
                    // itemGroup is set only on this path. It later decides which error text is
                    // used when the schema code is not found.
                    itemGroup = itemGRP.GroupNameSBO;
                    priceSchemaCode = itemGRP.PriceSchema;
                    // Both values are copied into locals before Delete, because a DataRow that has
                    // been deleted can no longer have its values read.
                    itemGRP.Delete();
                    itemGRP = null;
                }
                else
                {
                    error = L.ItemGroupNotFoundForNumberFormat(grpCode, itemCode);
                    return null;
                }
            }
            //nella priceSchemaCode abbiamo identificato lo schema di prezzo che in assenza
            //di operazioni di cache è valido e verificato.
            if (BxCoreUtility.IsEmpty(priceSchemaCode))
            {
                //non posso andare avanti se il price schema continua a essere vuoto
                error = L.MaCCPriceSchemaNotFoundforItemFormat(itemCode);
                // Reached when the item has no schema code and its group has none either.
                return null;
            }
            // The code is checked against the stored schemas, with false passed through to
            // MaCCPriceSchemaGetByCode.
            BxPPSDataSets.DataObjects.BxPPSDataObjectSet.MaCCPriceSchemaObjectRow aSchemaRow = MaCCPriceSchemaGetByCode(session, priceSchemaCode, false);
            if (aSchemaRow == null)
            {
                // Example: item I1 has no schema, its group G1 names schema S9, and S9 does not
                // exist. itemGroup holds G1, so the message refers to the group's schema rather
                // than the item's. If the group name is empty, the item message is used.
                if (BxCoreUtility.IsEmpty(itemGroup))
                {
                    error = L.MaCCInvalidPriceSchemaInItemFormat(priceSchemaCode, itemCode);
                }
                else
                {
                    error = L.MaCCInvalidPriceSchemaInItemGroupFormat(priceSchemaCode, itemGroup);
                }
                return null;
            }
            //OK, abbiamo il pricing schema defnedfw
            itemsRow.Delete();
            itemsRow = null;
            // The returned code is read from the schema row that was found.
            return aSchemaRow.Code;
        }
        /// <summary>
        /// Restituisce il calcolatore di hierarchie di costo base
        /// </summary>
        /// <returns></returns>
        public virtual TorveRex.MaCC.MaCCCalculator MaCCNewCalculator(BxDBConnectionParams session, BxUnitConversionModule unitConverter, bool forPriceCalculation, bool collectDetails)
        {
            // Builds a calculator bound to this module and session. No price lists are passed,
            // unlike in the overload below.
            return new TorveRex.MaCC.MaCCCalculator(this, session, unitConverter, forPriceCalculation, collectDetails);
        }
        /// <summary>
        /// Restituisce il calcolatore di hierarchie di costo in base agli articoli 
        /// della bill of materials dell articolo specificato per price list
        /// </summary>
        /// <returns></returns>
        public virtual TorveRex.MaCC.MaCCCalculator MaCCNewCalculator(BxDBConnectionParams session,
                                                                             BxUnitConversionModule unitConverter,
																			 bool forPriceCalculation,
                                                                             BxPPSDataSet.PriceListRow buyPriceList,
                                                                             BxPPSDataSet.PriceListRow makePriceList,
																			 bool collectDetails)
        {
            // Like the overload above, but also passes the buy and make price lists to the
            // calculator constructor.
            return new TorveRex.MaCC.MaCCCalculator(this, session, unitConverter, forPriceCalculation, buyPriceList, makePriceList, collectDetails);
        }
        /// <summary>
        /// Aggiorna il listino relativo alla tabella di input
        /// </summary>
        public virtual bool MaCCPriceListUpdate(BxDALInterfaces.BxDBConnectionParams session, BxPPSDataSet.MaCCCalculatedPriceDataTable priceTable, bool overwritten)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).
                                                        GetDALModule())
            {
                using (BxIADONETTransaction tra = StartADONETTransaction(dalModule, session))
                {
                    try
                    {
                        // Only rows with UpdateItTrans set are written. Each one goes to the DAL
                        // with its item, price list, new price and currency, and the same
                        // overwritten flag is passed for every row.
                        foreach (BxPPSDataSet.MaCCCalculatedPriceRow priceRow in priceTable)
                        {
                            if (priceRow.UpdateItTrans)
                            {
                                dalModule.ItemUpdatePriceList(tra,
                                                              priceRow.ItemCodeTrans,
                                                              priceRow.PriceListTrans,
                                                              priceRow.NewPriceTrans,
                                                              priceRow.CurrencyTrans,
                                                              overwritten);
                            }
                        }
                        // All price updates commit together. The method either returns true or
                        // throws; it never returns false.
                        tra.Commit();
                        return true;
                    }
                    catch (Exception err)
                    {
                        tra.Rollback();
                        throw new Exception(err.Message, err);
                    }
                }
            }
        }
        /// <summary>
        /// Controlla una espressione controllando che riesca a risolverla
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public virtual bool MaCCCheckExpression(BxDBConnectionParams session, string expression, out string error)
        {
            // Fast path: DataTable.Compute evaluates the text in memory with no filter. If that
            // yields a decimal the expression counts as valid, and no database work happens.
            error = null;
            bool result = false;
            object resultExpression = null;
            try
            {
                // Exceptions from Compute are ignored; they only lead on to the database check
                // below.
                resultExpression = myDataTableForEvaluateExpressions.Compute(expression, null);
            }
            catch(Exception)
            {
            }
            // Any other outcome (null, a non-decimal type, or an exception above) leaves the
            // decision to the database check.
            if (resultExpression != null && resultExpression is decimal) return true;
            // The ref overload has no catch, so an exception from the database check propagates
            // out of this method.
            MaCCCheckExpression(session, expression, ref error, ref result);
            return result;
        }
        /// <summary>
        /// Controlla una espressione controllando che riesca a risolverla
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public virtual void MaCCCheckExpression(BxDBConnectionParams session, string expression, ref string error, ref bool result)
        {
            // The database check runs inside a transaction that is always rolled back in finally,
            // whether the check succeeds or throws, so nothing it does is kept.
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).
                                                        GetDALModule())
            {
                using (BxIADONETTransaction tra = StartADONETTransaction(dalModule, session))
                {
                    try
                    {
                        // The DAL returns whether the expression is valid and may fill error
                        // through the ref argument.
                        result = dalModule.MaCCCheckExpression(tra, expression, ref error);
                    }
                    finally
                    {
                        tra.Rollback();
                    }
                }
            }
        }
        /// <summary>
        /// Calcola una espressione tramite un servizio di MSSQL
        /// </summary>
        /// <param name="session"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public virtual decimal MaCCCalculateExpression(BxDBConnectionParams session, string expression, out string error)
        {
            // myDecimalExpressionsCache is keyed by the exact expression text, and a hit returns
            // without any evaluation. Only decimals produced by Compute are added, so an
            // expression resolved by the database is evaluated again on every call.
            error = null;
            decimal result;
            result = 0M;
            if (!myDecimalExpressionsCache.TryGetValue(expression, out result))
            {
                object resultExpression = null;
                try
                {
                    // Compute failures are ignored and lead to the database path.
                    resultExpression = myDataTableForEvaluateExpressions.Compute(expression, null);
                }
                catch
                {
                }
                if (resultExpression != null && resultExpression is decimal)
                {
                    result = (decimal)resultExpression;
                    // Add is reached only after TryGetValue missed for this same text within this
                    // call.
                    myDecimalExpressionsCache.Add(expression, result);//stringa simboliche e valori
                }
                else
                {
                    // On the database path error may be set. result then holds whatever the ref
                    // overload left in it, so callers have to check error before relying on the
                    // value.
                    MaCCCalculateExpression(session, expression, ref error, ref result);
                }
            }
            return result;
        }
        /// <summary>
        /// Calcola una espressione tramite un servizio di MSSQL
        /// </summary>
        /// <param name="session"></param>
        /// <param name="error"></param>
        /// <returns></returns>
        public virtual void MaCCCalculateExpression(BxDBConnectionParams session, string expression, ref string error, ref decimal result)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).
                                                        GetDALModule())
            {
                // Evaluation runs in a read-only transaction. Failures are not rethrown: the
                // message goes into error, the transaction is rolled back, and result keeps the
                // value it had on entry, because the assignment below never completed.
                using (BxIADONETTransaction tra = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        result = dalModule.MaCCCalculateExpression(tra, expression);
                        tra.Commit();
                    }
                    catch (Exception err)
                    {
                        error = err.Message;
                        tra.Rollback();
                    }
                }
            }
        }
        //-----------Costificazioni (Multilivello) BEGIN-----------------
        /// <summary>
        /// Inserisce un insieme di calcoli eseguiti nel database, ovvero i result + i lines
        /// </summary>
        /// <param name="session"></param>
        /// <param name="calculationResults"></param>
        public virtual void CalculationSetInsert(BxDBConnectionParams session, BxPPSDataSets.BxPPSDataSet.CalcResultsDataTable calculationResults,
                                                                               BxPPSDataSets.BxPPSDataSet.CalcResLinesDataTable calculationResultLines,
                                                                               BxPPSDataSets.BxPPSDataSet.CalcResStructureDataTable calculationResultStructures,
                                                                               BxPPSDataSets.BxPPSDataSet.CalcResStructCostSchemaDataTable calculationResultStructureCostSchemas,
                                                                               BxPPSDataSets.BxPPSDataSet.CalcResStructCostTypeDataTable calculationResultStructureCostTypes)
        {
            // The five tables are written in one transaction: results first, then lines,
            // structures, structure cost schemas and structure cost types, the tables that
            // CalculationResultsToDelete looks up by calculation ID.
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tra = StartADONETTransaction(dalModule, session))
                {
                    try
                    {
                        // Auditing is switched off on this transaction before any table is
                        // written, so all five writes run with audit disabled.
                        tra.AuditDisable();
                        tra.UpdateUserTable<BxPPSDataSets.BxPPSDataSet.CalcResultsDataTable>(calculationResults);
                        tra.UpdateUserTable<BxPPSDataSets.BxPPSDataSet.CalcResLinesDataTable>(calculationResultLines);
                        tra.UpdateUserTable<BxPPSDataSets.BxPPSDataSet.CalcResStructureDataTable>(calculationResultStructures);
                        tra.UpdateUserTable<BxPPSDataSets.BxPPSDataSet.CalcResStructCostSchemaDataTable>(calculationResultStructureCostSchemas);
                        tra.UpdateUserTable<BxPPSDataSets.BxPPSDataSet.CalcResStructCostTypeDataTable>(calculationResultStructureCostTypes);
                        // A failure on any of the five tables rolls back all of them.
                        tra.Commit();
                    }
                    catch (Exception err)
                    {
                        tra.Rollback();
                        throw new Exception(err.Message, err);
                    }
                }
            }
        }
        /////restituisce i risultati delle costificazioni fatte per una data distinta base di articoli (codice e periodo)
        public virtual BxPPSDataSets.BxPPSDataSet.CalcResultsDataTable BoMCalculationResultsQuery(BxDBConnectionParams session, string productCode, DateTime dateFrom, DateTime dateTo)
        {
            // The filter selects one item code and an inclusive date range, built from column,
            // operation and value triples. The builder output may be empty, which is why AND is
            // added only when something precedes it.
            string filter = BxCoreUtility.QueryFilterBuilder(
                            new object[9] { BxPPSDataSets.BxPPSDataSet.Me.CalcResults.ItemCodeColumn, BxOperation.Equal, productCode,
                                            BxPPSDataSets.BxPPSDataSet.Me.CalcResults.DateColumn, BxOperation.GreaterThanOrEqual, dateFrom,
                                            BxPPSDataSets.BxPPSDataSet.Me.CalcResults.DateColumn, BxOperation.LessThanOrEqual, dateTo
                            });
            if (!BxCoreUtility.IsEmpty(filter)) filter = filter + " AND ";
            // A production order number of 0 is required, the complement of the non-zero condition
            // used by the production-order overload of CalculationResultsQuery.
            filter = filter + BxCoreUtility.ClauseEQ(BxPPSDataSets.BxPPSDataSet.Me.CalcResults.ProductionOrderDocNumColumn, 0);
            return CalculationResultsQuery(session, filter);
        }
        /// <summary>
        /// Elimina un insieme di calcoli da un database: ovvero più record di risultati e di linee
        /// </summary>
        /// <param name="session"></param>
        /// <param name="toDelete"></param>
        public virtual void CalculationResultsToDelete(BxDBConnectionParams session, BxPPSDataSets.BxPPSDataSet.CalcResultsDataTable toDelete)
        {
            // Child rows are queried from storage by calculation code and deleted before the
            // results rows that were passed in, all in one transaction. An empty input means
            // nothing is queried or deleted, though the transaction is still committed.
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).
                                                        GetDALModule())
            {
                using (BxIADONETTransaction tra = StartADONETTransaction(dalModule, session))
                {
                    try
                    {
                        List<string> calculationCodes = new List<string>();
                        foreach (BxPPSDataSets.BxPPSDataSet.CalcResultsRow crRow in toDelete)
                        {
                            // Codes are deduplicated so each calculation appears once in the IN
                            // clauses.
                            if (!calculationCodes.Contains(crRow.Code)) calculationCodes.Add(crRow.Code);
                        }
                        //se c'è almeno una code o più code devo fare la delete
                        if (calculationCodes.Count > 0)
                        {
                            //per ogni codice di code verifico se ci sono code li collegati con qualche record di line o con qualche
                            //record di structure e in caso positivo elimino anche quelle se sono nell'elenco
                            //se esistono dipendenze di line o di structure faccio prima la delete di line e structure e poi 
                            //d results
                            BxPPSDataSets.BxPPSDataSet.CalcResLinesDataTable lineTableForDelete
                                = tra.QueryDataTable<BxPPSDataSets.BxPPSDataSet.CalcResLinesDataTable>(
                                        BxCoreUtility.ClauseIN<string>(BxPPSDataSets.BxPPSDataSet.Me.CalcResLines.CalculationIDColumn, calculationCodes), null);
                            BxPPSDataSets.BxPPSDataSet.CalcResStructCostSchemaDataTable footCostSchemaTableForDelete
                                = tra.QueryDataTable<BxPPSDataSets.BxPPSDataSet.CalcResStructCostSchemaDataTable>(
                                        BxCoreUtility.ClauseIN<string>(BxPPSDataSets.BxPPSDataSet.Me.CalcResStructCostSchema.CalculatonIDColumn, calculationCodes), null);
                            BxPPSDataSets.BxPPSDataSet.CalcResStructCostTypeDataTable footCostTypeTableForDelete
                                = tra.QueryDataTable<BxPPSDataSets.BxPPSDataSet.CalcResStructCostTypeDataTable>(
                                        BxCoreUtility.ClauseIN<string>(BxPPSDataSets.BxPPSDataSet.Me.CalcResStructCostType.CalculationIDColumn, calculationCodes), null);
                            BxPPSDataSets.BxPPSDataSet.CalcResStructureDataTable footTableForDelete
                                = tra.QueryDataTable<BxPPSDataSets.BxPPSDataSet.CalcResStructureDataTable>(
                                        BxCoreUtility.ClauseIN<string>(BxPPSDataSets.BxPPSDataSet.Me.CalcResStructure.CalculationIDColumn, calculationCodes), null);
                            //cancello tutti in ordine
                            tra.DeleteUserTable<BxPPSDataSets.BxPPSDataSet.CalcResLinesDataTable>(lineTableForDelete);
                            // Lines were deleted just above. The two structure cost tables follow,
                            // then the structure rows, and the results rows last.
                            tra.DeleteUserTable<BxPPSDataSets.BxPPSDataSet.CalcResStructCostSchemaDataTable>(footCostSchemaTableForDelete);
                            tra.DeleteUserTable<BxPPSDataSets.BxPPSDataSet.CalcResStructCostTypeDataTable>(footCostTypeTableForDelete);
                            tra.DeleteUserTable<BxPPSDataSets.BxPPSDataSet.CalcResStructureDataTable>(footTableForDelete);
                            // From results only the rows passed in are deleted, while the child
                            // tables lose every stored row under the listed codes, not only rows
                            // the caller loaded.
                            tra.DeleteUserTable<BxPPSDataSets.BxPPSDataSet.CalcResultsDataTable>(toDelete);
                        }
                        tra.Commit();
                    }
                    catch (Exception err)
                    {
                        tra.Rollback();
                        throw new Exception(err.Message, err);
                    }
                }
            }
        }
        /// <summary>
        /// Estrapola un insieme di calcoli versione C: ovvero un costify
        /// </summary>
        /// <param name="session"></param>
        /// <param name="prodOrderDocNum"></param>
        /// <param name="dateFrom"></param>
        /// <param name="dateTo"></param>
        /// <param name="itemFrom"></param>
        /// <param name="itemTo"></param>
        /// <returns></returns>
        public virtual BxPPSDataSets.BxPPSDataSet.CalcResultsDataTable CalculationResultsQuery(BxDBConnectionParams session, int prodOrderDocNum, BxPPSDataSets.BxPPSDataSet.VVProductionOrderCalculationTypeEnum calculationType, DateTime dateFrom, DateTime dateTo, string itemFrom, string itemTo)
        {
            // Six triples select by production order number, calculation type as its int value, an
            // inclusive date range and an inclusive item-code range. The clause added after them
            // keeps only results with a non-zero production order number.
            string filter = BxCoreUtility.QueryFilterBuilder(new object[18] { BxPPSDataSets.BxPPSDataSet.Me.CalcResults.ProductionOrderDocNumColumn, BxOperation.Equal, prodOrderDocNum,
                                                                              BxPPSDataSets.BxPPSDataSet.Me.CalcResults.CalculationTypeColumn, BxOperation.Equal, (int)calculationType,
                                                                              BxPPSDataSets.BxPPSDataSet.Me.CalcResults.DateColumn, BxOperation.GreaterThanOrEqual, dateFrom,
                                                                              BxPPSDataSets.BxPPSDataSet.Me.CalcResults.DateColumn, BxOperation.LessThanOrEqual, dateTo,
                                                                              BxPPSDataSets.BxPPSDataSet.Me.CalcResults.ItemCodeColumn, BxOperation.GreaterThanOrEqual, itemFrom,
                                                                              BxPPSDataSets.BxPPSDataSet.Me.CalcResults.ItemCodeColumn, BxOperation.LessThanOrEqual, itemTo
                                                                            });
            if (!BxCoreUtility.IsEmpty(filter)) filter = filter + " AND ";
            filter = filter + BxCoreUtility.ClauseNE(BxPPSDataSets.BxPPSDataSet.Me.CalcResults.ProductionOrderDocNumColumn, 0);
            return CalculationResultsQuery(session, filter);
        }
        /// <summary>
        /// Estrapola i calcoli di un solo articolo
        /// </summary>
        /// <param name="session"></param>
        /// <param name="itemCode"></param>
        /// <returns></returns>
        public virtual BxPPSDataSets.BxPPSDataSet.CalcResultsDataTable CalculationResultsByItemCode(BxDBConnectionParams session, string itemCode)
        {
            // Only the item code is filtered, with no date or production-order condition, so
            // results with production order 0 and results tied to an order both come back.
            string filter = BxCoreUtility.ClauseEQ(BxPPSDataSets.BxPPSDataSet.Me.CalcResults.ItemCodeColumn, itemCode);
            return CalculationResultsQuery(session, filter);
        }
        /// <summary>
        /// Estrapola i calcoli in base a una query specifica
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        public virtual BxPPSDataSets.BxPPSDataSet.CalcResultsDataTable CalculationResultsQuery(BxDBConnectionParams session, string filter)
        {
            // Results are sorted by date and then time. Their lines are loaded with one IN query
            // over all result codes and grouped by CalculationID, and then the first eight lines
            // of each result that carry a price list fill its eight sets of transient price-list,
            // currency and result columns.
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tra = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        string sortExpression = BxCoreUtility.DBColumnName(BxPPSDataSets.BxPPSDataSet.Me.CalcResults.DateColumn) + ", " +
                                                BxCoreUtility.DBColumnName(BxPPSDataSets.BxPPSDataSet.Me.CalcResults.TimeColumn);
                        BxPPSDataSets.BxPPSDataSet.CalcResultsDataTable calcResultsTable
                            = tra.QueryDataTable<BxPPSDataSets.BxPPSDataSet.CalcResultsDataTable>(filter, sortExpression);
                        //queryamo fino a 8 risultati per ogni calcolo
                        BxDictionary<string, List<BxPPSDataSets.BxPPSDataSet.CalcResLinesRow>> listResultsRows = new BxDictionary<string, List<BxPPSDataSet.CalcResLinesRow>>();
                        List<string> calculationsCodes = new List<string>();
                        foreach (BxPPSDataSets.BxPPSDataSet.CalcResultsRow calcResult in calcResultsTable)
                        {
                            calculationsCodes.Add(calcResult.Code);
                        }
                        BxPPSDataSets.BxPPSDataSet.CalcResLinesDataTable listResultsRowsTable = null;
                        // With no results no lines query is issued and the table stays null, which
                        // the next check handles.
                        if (calculationsCodes.Count > 0)
                            listResultsRowsTable = tra.QueryDataTable<BxPPSDataSets.BxPPSDataSet.CalcResLinesDataTable>(BxCoreUtility.ClauseIN<string>(BxPPSDataSets.BxPPSDataSet.Me.CalcResLines.CalculationIDColumn, calculationsCodes), null);
                        if (listResultsRowsTable != null)
                        {
                            foreach (BxPPSDataSets.BxPPSDataSet.CalcResLinesRow calcResultLine in listResultsRowsTable)
                            {
                                List<BxPPSDataSets.BxPPSDataSet.CalcResLinesRow> currentResultsRows;
                                // Each CalculationID gets one list, filled in the order the lines
                                // query returned the rows. That query passes no sort, so the order
                                // within a result is whatever storage returns.
                                if (!listResultsRows.TryGetValue(calcResultLine.CalculationID, out currentResultsRows))
                                {
                                    currentResultsRows = new List<BxPPSDataSets.BxPPSDataSet.CalcResLinesRow>();
                                    listResultsRows.Add(calcResultLine.CalculationID, currentResultsRows);
                                }
                                currentResultsRows.Add(calcResultLine);
                            }
                        }
                        foreach (BxPPSDataSets.BxPPSDataSet.CalcResultsRow calcResult in calcResultsTable)
                        {
                            int i = 0;
                            List<BxPPSDataSets.BxPPSDataSet.CalcResLinesRow> resultLines;
                            // A result with no lines keeps its transient columns unset.
                            if (!listResultsRows.TryGetValue(calcResult.Code, out resultLines)) continue;
                            foreach (BxPPSDataSets.BxPPSDataSet.CalcResLinesRow lineResult in resultLines)
                            {
                                // Lines with a null or empty price list are skipped and do not
                                // take a slot. Example: lines with price lists A, empty, B and C
                                // fill slots 1, 2 and 3 with A, B and C.
                                if (!lineResult.IsPriceListNull()
                                    && !BxCoreUtility.IsEmpty(lineResult.PriceList))
                                {
                                    //metto i primi 8 listini utilizzati come fase del risultato
                                    SetPriceListsCurrenciesResultsByColumnID(calcResult, i, lineResult);
                                    i++;
                                    // Once eight slots are filled the remaining lines are ignored,
                                    // since only eight column sets exist.
                                    if (i == 8)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        tra.Commit();
                        return calcResultsTable;
                    }
                    catch (Exception err)
                    {
                        tra.Rollback();
                        throw new Exception(err.Message, err);
                    }
                }
            }
        }
        /// <summary>
        /// Utilizza un listino identificato in una colonna fissa e un index fisso
        /// </summary>
        /// <param name="row"></param>
        /// <param name="column"></param>
        /// <param name="lineRow"></param>
        private static void SetPriceListsCurrenciesResultsByColumnID(BxPPSDataSet.CalcResultsRow row, int column, BxPPSDataSet.CalcResLinesRow lineRow)
        {
            // column is a zero-based slot: 0 fills PriceList1Trans, Currency1Trans and
            // Result1Trans, and so on up to 7 for the eighth set. Any other value changes nothing.
            // The currency copied is the line's LocalCurrency.
            switch (column)
            {
                case 0: row.PriceList1Trans = lineRow.PriceList;
                    row.Currency1Trans = lineRow.LocalCurrency;
                    row.Result1Trans = lineRow.Result;
                    break;
                case 1: row.PriceList2Trans = lineRow.PriceList;
                    row.Currency2Trans = lineRow.LocalCurrency;
                    row.Result2Trans = lineRow.Result;
                    break;
                case 2: row.PriceList3Trans = lineRow.PriceList;
                    row.Currency3Trans = lineRow.LocalCurrency;
                    row.Result3Trans = lineRow.Result;
                    break;
                case 3: row.PriceList4Trans = lineRow.PriceList;
                    row.Currency4Trans = lineRow.LocalCurrency;
                    row.Result4Trans = lineRow.Result;
                    break;
                case 4: row.PriceList5Trans = lineRow.PriceList;
                    row.Currency5Trans = lineRow.LocalCurrency;
                    row.Result5Trans = lineRow.Result;
                    break;
                case 5: row.PriceList6Trans = lineRow.PriceList;
                    row.Currency6Trans = lineRow.LocalCurrency;
                    row.Result6Trans = lineRow.Result;
                    break;
                case 6: row.PriceList7Trans = lineRow.PriceList;
                    row.Currency7Trans = lineRow.LocalCurrency;
                    row.Result7Trans = lineRow.Result;
                    break;
                case 7: row.PriceList8Trans = lineRow.PriceList;
                    row.Currency8Trans = lineRow.LocalCurrency;
                    row.Result8Trans = lineRow.Result;
                    break;
            }
        }
        //-----------Costificazioni (Multilivello) END-----------------
    }
}
