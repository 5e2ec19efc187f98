using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using System.Transactions;

using BxLibCore;
using BxPPSDALModules;
using BxPPSDataSets;
using BxPPSLocalization;
using BxDALforADONET;
using BxDALforSBODIAPI;
using BxDALInterfaces;
using SAPbobsCOM;

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {

        #region Generic queries from user SQL queries

        /// <summary>
        /// Return a list of existing user query codes containing the given prefix.
        /// </summary>
        /// <param name="tx">transaction to use</param>
        /// <param name="prefix">prefix to use</param>
        /// <returns>list of query names starting with the given prefix</returns>
        public List<string> UserQueries_QueryWithPrefix(BxIADONETTransaction tx, string prefix)
        {
            List<string> toReturn = new List<string>();
            string query = "SELECT QName FROM OUQR WHERE QName LIKE " + BxCoreUtility.ToSQLString(prefix + "%");
            using (var rs = tx.GetRecordset(query))
            {
                while (!rs.EoF)
                {
                    string qname = rs.GetFieldString("QName");
                    toReturn.Add(qname);
                    rs.MoveNext();
                }
            }

            return toReturn;
        }

        /// <summary>
        /// Executes a user query and returns its results properly converted.
        /// </summary>
        /// <param name="tx">transaction to use</param>
        /// <param name="name">name of the query to execute</param>
        /// <param name="queryCategory">the query category</param>
        /// <param name="parameters">optional dictionary of parameters/values - all parameter names should start with $ character, e.g. $pVarchar</param>
        /// <param name="resultFieldNames">[out] the names of the fields returned</param>
        /// <returns>the query results, each inner list containing the values for a row, and each inner list containing the same number of elements as resultFieldNames</returns>
        public List<List<object>> UserQueryExecute_General(BxIADONETTransaction tx, string name, string queryCategory, Dictionary<string, string> parameters, out List<string> resultFieldNames)
        {
            List<List<object>> toReturn = new List<List<object>>();
            string queryString = "";
            string query = "SELECT QString FROM OUQR WHERE QName = " + BxCoreUtility.ToSQLString(name);
            using (var rs = tx.GetRecordset(query))
            {
                if (!rs.EoF)
                    queryString = rs.GetFieldString("QString");
            }

            resultFieldNames = new List<string>();
            if (!BxCoreUtility.IsEmpty(queryString))
            {
                if (parameters != null)
                {
                    foreach (string searchKey in parameters.Keys)
                    {
                        queryString = queryString.Replace(searchKey, parameters[searchKey]);
                    }
                }

                using (var rs = tx.GetRecordset(queryString))
                {
                    while (!rs.EoF)
                    {
                        if (resultFieldNames.Count == 0)
                        {
                            resultFieldNames.AddRange(((TxADONETRecordset)rs).FieldNames.ToArray());
                        }

                        List<object> resultRow = new List<object>();
                        foreach (string fieldName in resultFieldNames)
                        {
                            object val = rs.GetFieldValue(fieldName);
                            resultRow.Add(val);
                        }
                        toReturn.Add(resultRow);

                        rs.MoveNext();
                    }
                }
            }

            return toReturn;
        }

        #endregion

        #region Item properties

        /// <summary>
        /// Return the list of item property names
        /// Returns: IDs from 1 - 64 (either set by the user or default names)
        /// Property can be empty!
        /// </summary>
        public List<string> ItemProperties_GetNames()
        {
            using (BxADONETTransaction tx = StartADONETReadOnlyTransaction())
            {
                try
                {
                    List<string> properties = new List<string>();
                    string q = @"select ItmsGrpNam from OITG order by ItmsTypCod";
                    using (var rs = new TxADONETRecordset(tx, q))
                    {
                        while(!rs.EoF)
                        {
                            properties.Add(rs.GetFieldString("ItmsGrpNam"));
                            rs.MoveNext();
                        }
                    }
                    tx.Commit();
                    return properties;
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        #endregion

        #region Price list

        public KeyValuePair<decimal, string> GetItemPriceWithCurrency(string cardCode, string itemCode, decimal amount, DateTime date)
        {
            var result = GetItemPriceWithCurrency(cardCode, itemCode, BxCoreUtility.ToDouble(amount), date);
            return new KeyValuePair<decimal, string>(BxCoreUtility.ToDecimal(result.Key), result.Value);
        }

        public KeyValuePair<double, string> GetItemPriceWithCurrency(string cardCode, string itemCode, double amount, DateTime date)
        {
            using (BxISBODITransaction tx = StartSBODITransaction(true))
            {
                try
                {
                    var result = GetItemPriceWithCurrencyInTX(cardCode, itemCode, amount, date, tx);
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

        public KeyValuePair<double, string> GetItemPriceWithCurrencyInTX(string cardCode, string itemCode, double amount, DateTime date, BxISBODITransaction stx)
        {
            KeyValuePair<double, string> toReturn;
            Company oCompany = ((BxSBODITransaction)stx).Company;
            SBObob oBoB = (SBObob)(oCompany.GetBusinessObject(BoObjectTypes.BoBridge));
            Recordset oRS = oBoB.GetItemPrice(cardCode, itemCode, amount, date);
            Field oField = oRS.Fields.Item(0);
            toReturn = new KeyValuePair<double, string>(BxCoreUtility.ToDouble(oField.Value), oField.Name);
            return toReturn;
        }

        #endregion

        #region Restricted documents

        /// <summary>
        /// Returns a dictionary containing the list of selected documents for the given MRP scenario.
        /// </summary>
        /// <param name="scenario">MRP scenario number</param>
        /// <returns>dictionary containing for each document type found the list of OWOR.AbsEntry values corresponding to production orders, and 
        /// the list of ORDR.DocEntry values corresponding to sales orders that were selected.</returns>
        public BxDictionary<int, List<int>> RestrictedDocumentsForMRPScenarioFrom882(int scenario)
        {
            using (BxADONETTransaction tx = StartADONETReadOnlyTransaction())
            {
                try
                {
                    BxDictionary<int, List<int>> toReturn = new BxDictionary<int, List<int>>();
                    string q = "SELECT DocType, DocEntry FROM MSN5 WHERE AbsEntry = " + BxCoreUtility.ToSQLString(scenario) + " AND Selected = 'Y'";
                    using (var rs = tx.GetRecordset(q))
                    {
                        while (!rs.EoF)
                        {
                            int docType = BxCoreUtility.ToInt(rs.GetFieldString("DocType"));
                            int docEntry = rs.GetFieldInt("DocEntry");
                            List<int> docs;
                            if (!toReturn.TryGetValue(docType, out docs))
                                toReturn.Add(docType, docs = new List<int>());
                            docs.Add(docEntry);
                            rs.MoveNext();
                        }
                    }
                    tx.Commit();
                    return toReturn;
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception("Error in RestrictedDocumentsForMRPScenario: " + ex.Message, ex);
                }
            }
        }

        #endregion

        #region Work center journal

        /// <summary>
        /// Returns the content of the Work Center Journal.
        /// </summary>
        public BxPPSDataSet.WorkCenterJournalDataTable WorkCenterJournal_QueryForPDC()
        {
            using (BxADONETTransaction tx = StartADONETReadOnlyTransaction())
            {
                try
                {
                    string q = GetUserQueryScript(tx, "BXPPSMobilePDC_WCJListScreen_QueryJournal");
                    if (string.IsNullOrEmpty(q))
                        q = "SELECT TOP 50 * FROM \"@BXPWCJRNL\" WHERE \"U_BXPState\" = 'O' ORDER BY \"U_BXPDate\" DESC, \"U_BXPTime\" DESC";
                    BxPPSDataSet.WorkCenterJournalDataTable toReturn = tx.QueryDataTable<BxPPSDataSet.WorkCenterJournalDataTable>(q);
                    tx.Commit();
                    return toReturn;
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Returns the valid values from WCJRNL.BXPRsn.
        /// </summary>
        public SortedDictionary<string, string> WorkCenterJournal_QueryReasonVVs()
        {
            using (BxADONETTransaction tx = StartADONETReadOnlyTransaction())
            {
                try
                {
                    string q = @"SELECT ""FldValue"", ""Descr"" FROM ""UFD1"" WHERE ""TableID"" = '@BXPWCJRNL' AND ""FieldID"" = (SELECT ""FieldID"" FROM ""CUFD"" WHERE ""TableID"" = '@BXPWCJRNL' AND ""AliasID"" = 'BXPRsn')";
                    SortedDictionary<string, string> toReturn = new SortedDictionary<string, string>();
                    using (var rs = tx.GetRecordset(q))
                    {
                        while (!rs.EoF)
                        {
                            string value = rs.GetFieldString("FldValue");
                            string descr = rs.GetFieldString("Descr");
                            if (value != "N")
                                toReturn.Add(value, descr);
                            rs.MoveNext();
                        }
                    }
                    tx.Commit();
                    return toReturn;
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Adds (or updates) the info about a work center journal entry.
        /// Preserves audit info.
        /// </summary>
        /// <param name="row">A row (created via the NewRow for the new table!).</param>
        public void WorkCenterJournal_AddOrUpdate(BxPPSDataSet.WorkCenterJournalRow row)
        {
            using (BxADONETTransaction tx = StartADONETTransaction())
            {
                try
                {
                    bool isModify = true;
                    if (BxCoreUtility.IsEmpty(row[BxPPSDataSet.Me.WorkCenterJournal.CodeColumn.ColumnName]))
                    {
                        isModify = false;
                        row.Code = row.Name = this.GetNextSequence(tx);
                    }

                    BxPPSDataSet.WorkCenterJournalDataTable target = BxPPSDataSet.Me.NewWorkCenterJournalDataTable();
                    BxCoreUtility.ImportRow(target, row);
                    BxCoreUtility.SetRowStateAddedOrModified(target.Rows[0], isModify);
                    tx.UpdateUserTable<BxPPSDataSet.WorkCenterJournalDataTable>(target);
                    tx.Commit();
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }


        #endregion

        #region Work center tickets

        /// <summary>
        /// Returns the content of the Work Center Tickets.
        /// </summary>
        public BxPPSDataSet.WorkCenterTicketsDataTable WorkCenterTickets_QueryForPDC()
        {
            using (BxADONETTransaction tx = StartADONETReadOnlyTransaction())
            {
                try
                {
                    string q = GetUserQueryScript(tx, "BXPPSMobilePDC_WCTListScreen_QueryTickets");
                    if (string.IsNullOrEmpty(q))
                        q = "SELECT TOp 50 * FROM \"@BXPWCTCKTS\" WHERE \"U_BXPState\" = 'O' ORDER BY \"U_BXPDate\" DESC, \"U_BXPTime\" DESC";
                    BxPPSDataSet.WorkCenterTicketsDataTable toReturn = tx.QueryDataTable<BxPPSDataSet.WorkCenterTicketsDataTable>(q);
                    tx.Commit();
                    return toReturn;
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }

        /// <summary>
        /// Returns the Work Center Ticket entry types, ordered by code.
        /// </summary>
        public BxPPSDataSet.WorkCenterTicketTypesDataTable WorkCenterTickets_QueryEntryTypes()
        {
            using (BxADONETTransaction tx = StartADONETReadOnlyTransaction())
            {
                try
                {
                    BxPPSDataSet.WorkCenterTicketTypesDataTable toReturn = tx.QueryDataTable<BxPPSDataSet.WorkCenterTicketTypesDataTable>(null, BxCoreUtility.DBColumnName(BxPPSDataSet.Me.WorkCenterTicketTypes.CodeColumn));
                    tx.Commit();
                    return toReturn;
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }


        /// <summary>
        /// Adds (or updates) the info about a work center ticket.
        /// Preserves audit info.
        /// </summary>
        /// <param name="row">A row (created via the NewRow for the new table!).</param>
        public void WorkCenterTickets_AddOrUpdate(BxPPSDataSet.WorkCenterTicketsRow row)
        {
            using (BxADONETTransaction tx = StartADONETTransaction())
            {
                try
                {
                    bool isModify = true;
                    if (BxCoreUtility.IsEmpty(row[BxPPSDataSet.Me.WorkCenterTickets.CodeColumn.ColumnName]))
                    {
                        isModify = false;
                        row.Code = row.Name = this.GetNextSequence(tx);
                    }

                    BxPPSDataSet.WorkCenterTicketsDataTable target = BxPPSDataSet.Me.NewWorkCenterTicketsDataTable();
                    BxCoreUtility.ImportRow(target, row);
                    BxCoreUtility.SetRowStateAddedOrModified(target.Rows[0], isModify);
                    tx.UpdateUserTable<BxPPSDataSet.WorkCenterTicketsDataTable>(target);

                    tx.Commit();
                }
                catch (Exception ex)
                {
                    tx.Rollback();
                    throw new Exception(ex.Message, ex);
                }
            }
        }


        #endregion

        #region PMX

        /// <summary>
        /// Generates a new SSCC/LUID pair in PMX
        /// </summary>
        /// <param name="session">session to use (must point to the main PMX database/labelling database, and NOT the PMX extra database</param>
        /// <returns>the new LUID and its SSCC, or an empty pair</returns>
        public virtual KeyValuePair<int, string> PMX_GenerateSSCC(BxDBConnectionParams session)
        {
            if (!PMXInterfaceEnabled)
                return new KeyValuePair<int,string>();

            BxDBConnectionParams newSession = new BxDBConnectionParams(session.Server, PMXExtraDbName, session.UserName, session.Password, session.Language, session.SAUser, session.SAPassword);

            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(newSession).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETTransaction(dalModule, newSession))
                {
                    try
                    {
                        tx.AuditDisable();

                        KeyValuePair<int, string> toReturn = new KeyValuePair<int, string>();
                        if (BxCoreUtility.DBTYPE_HANA)
                        {
                            string sql = "CALL PMX_SP_CreateSSCC(@p_supplierPalletNumber, @p_userSign, @p_luid);";
                            BxSqlCommand cmdCreateSSCC = new BxSqlCommand(sql, tx);
                            cmdCreateSSCC.Parameters.Add("@p_supplierPalletNumber", System.DBNull.Value, ParameterDirection.Input);
                            cmdCreateSSCC.Parameters.Add("@p_userSign", 1, ParameterDirection.Input);
                            cmdCreateSSCC.Parameters.Add("@p_luid", 0, ParameterDirection.Output);
                            cmdCreateSSCC.ExecuteNonQuery();
                            
                            object prm_luid = cmdCreateSSCC.Parameters.Pairs["@p_luid"].Value;
                            if (prm_luid != null)
                            {
                                int luid = Convert.ToInt32(prm_luid);
                                if (luid > 0)
                                {
                                    sql = String.Format("SELECT {0} FROM {1} WHERE {2} = {3};", "SSCC", "PMX_LUID", "InternalKey", luid);
                                    using (var rs = tx.GetRecordset(sql))
                                    {
                                        if (!rs.EoF)
                                        {
                                            string SSCC = rs.GetFieldString("SSCC");
                                            toReturn = new KeyValuePair<int, string>(luid, SSCC);
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            string sql = "DECLARE @resultLuid INT; EXECUTE PMX_SP_CreateSSCC 0, 1, @luid = @resultLuid OUTPUT; SELECT @resultLuid AS LUID, SSCC FROM PMX_LUID WHERE InternalKey = @resultLuid";
                            using (var rs = tx.GetRecordset(sql))
                            {
                                if (!rs.EoF)
                                    toReturn = new KeyValuePair<int, string>(rs.GetFieldInt("LUID"), rs.GetFieldString("SSCC"));
                            }
                        }

                        tx.Commit();
                        return toReturn;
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
        /// Checks if a given SSCC already exists 
        /// </summary>
        /// <param name="session">session to use (must point to the main PMX database/labelling database, and NOT the PMX extra database</param>
        /// <param name="sscc">sscc to check</param>
        /// <returns>the pair corresponding to the found record or an empty pair.</returns>
        public virtual KeyValuePair<int, string> PMX_ValidateExistingSSCC(BxDBConnectionParams session, string sscc)
        {
            if (!PMXInterfaceEnabled)
                return new KeyValuePair<int, string>();

            string sql = String.Format("SELECT {0}, {1} FROM {2} WHERE {1} = {3};",
                "InternalKey", "SSCC", "PMX_LUID", BxCoreUtility.ToSQLString(sscc));

            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        KeyValuePair<int, string> toReturn = new KeyValuePair<int, string>();
                        using (var rs = tx.GetRecordset(sql))
                        {
                            if (!rs.EoF)
                                toReturn = new KeyValuePair<int, string>(rs.GetFieldInt("InternalKey"), rs.GetFieldString("SSCC"));
                        }

                        tx.Commit();
                        return toReturn;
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
        /// Retrieves the list of SSCCs for the given storage location.
        /// </summary>
        /// <param name="session">session to use (must point to the main PMX database/labelling database, and NOT the PMX extra database</param>
        /// <param name="storeLocationCode">store location, LocationCode field</param>
        /// <returns>list of LUIDs and corresponding SSCCs in the given storage</returns>
        public virtual List<KeyValuePair<int, string>> PMX_GetSSCCByStorageLocationCode(BxDBConnectionParams session, string storeLocationCode)
        {
            if (!PMXInterfaceEnabled)
                return new List<KeyValuePair<int, string>>();

            string sql = String.Format("SELECT DISTINCT {0}, {1} FROM {2}", "LogUnitIdentKey", "SSCC", "PMX_INVT");
            if (!BxCoreUtility.IsEmpty(storeLocationCode))
                sql += String.Format(" WHERE {0} = {1};", "StorLocCode", BxCoreUtility.ToSQLString(storeLocationCode));

            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        List<KeyValuePair<int, string>> toReturn = new List<KeyValuePair<int, string>>();
                        using (var rs = tx.GetRecordset(sql))
                        {
                            while (!rs.EoF)
                            {
                                int LogUnitIdentKey = rs.GetFieldInt("LogUnitIdentKey");
                                if (LogUnitIdentKey > 0) // skip 0 value, since it is "empty"
                                {
                                    toReturn.Add(new KeyValuePair<int, string>(LogUnitIdentKey, rs.GetFieldString("SSCC")));
                                }
                                rs.MoveNext();
                            }
                        }

                        tx.Commit();
                        return toReturn;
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
        /// Get the default qty status for production.
        /// </summary>
        /// <param name="session">session to use</param>
        /// <returns>default qty status for production based on PMX interface settings</returns>
        public virtual string PMX_GetDefaultQualityStatusForProduction(BxDBConnectionParams session)
        {
            if (!PMXInterfaceEnabled)
                return string.Empty;

            string sql = string.Format(@"SELECT {0} FROM {1};", "DefaultQSCodeProduction", "PMX_OSCO");

            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        string toReturn = null;
                        using (var rs = tx.GetRecordset(sql))
                        {
                            if (!rs.EoF)
                                toReturn = rs.GetFieldString("DefaultQSCodeProduction");
                        }

                        tx.Commit();
                        return toReturn;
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
        /// Get the default qty status for production (in transaction).
        /// </summary>
        /// <param name="tx">session to use</param>
        /// <returns>default qty status for production based on PMX interface settings</returns>
        public virtual string PMX_GetDefaultQualityStatusForProduction_InTx(BxIADONETTransaction tx)
        {
            if (!PMXInterfaceEnabled)
                return string.Empty;

            string sql = string.Format(@"SELECT {0} FROM {1};", "DefaultQSCodeProduction", "PMX_OSCO");
            try
            {
                string toReturn = null;
                using (var rs = tx.GetRecordset(sql))
                {
                    if (!rs.EoF)
                        toReturn = rs.GetFieldString("DefaultQSCodeProduction");
                }

                return toReturn;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Retrieves the item properties for which the given item code is marked.
        /// </summary>
        /// <param name="session">session to use</param>
        /// <param name="itemCode">ItemCode to search for</param>
        /// <returns>the item in question with the UDF fields filled in, if the PMX interface should apply to the given item.</returns>
        public BxPPSDataSet.ItemsRow PMX_ItemsGetByItemCode(BxDBConnectionParams session, string itemCode)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        BxPPSDataSet.ItemsRow toReturn = GetPmxUserFieldValues(tx, itemCode);
                        tx.Commit();
                        return toReturn;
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
        /// Retrieves the item properties for which the given item code is marked.
        /// </summary>
        /// <param name="tx">transaction to use</param>
        /// <param name="itemCode">ItemCode to search for</param>
        /// <returns>the item in question with the UDF fields filled in, if the PMX interface should apply to the given item.</returns>
        public BxPPSDataSet.ItemsRow PMX_ItemsGetByItemCode_InTx(BxIADONETTransaction tx, string itemCode)
        {
            try
            {
                BxPPSDataSet.ItemsRow toReturn = GetPmxUserFieldValues(tx, itemCode);
                return toReturn;
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Gets the PMX UDF values for the given item.
        /// </summary>
        /// <param name="tx">transaction to use</param>
        /// <param name="itemCode">item code to search for</param>
        /// <returns>the row found.</returns>
        private BxPPSDataSet.ItemsRow GetPmxUserFieldValues(BxIADONETTransaction tx, string itemCode)
        {     
            BxPPSDataSet.ItemsRow toReturn = ItemsGetByItemCode_InTX(tx, itemCode, false);
            if (PMXInterfaceEnabled)
            {
                string sql = string.Format("SELECT {0}, {1}, {2}, {3}, {4}, {5} FROM {6} WHERE {7};", 
                    "U_PMX_HBBD", "U_PMX_HBN2", "U_PMX_ICAW",
                    "U_PMX_DQUM", "U_PMX_UOMD", "U_PMX_UM2D",
                    BxCoreUtility.DBTableName(BxPPSDataSet.Me.Items), ClauseEQ(BxPPSDataSet.Me.Items.ItemCodeColumn, itemCode));
                using (var rs = tx.GetRecordset(sql))
                {
                    if (!rs.EoF)
                    {
                        toReturn.HasBatchNumber2Trans = rs.GetFieldBool("U_PMX_HBN2");
                        toReturn.HasBestBeforeDateTrans = rs.GetFieldBool("U_PMX_HBBD");
                        toReturn.IsCatchWeightItemTrans = rs.GetFieldBool("U_PMX_ICAW");
                        toReturn.DefaultWeightForPieceTrans = rs.GetFieldDecimal("U_PMX_DQUM");
                        toReturn.UomDecimalsTrans = rs.GetFieldInt("U_PMX_UOMD");
                        toReturn.Uom2DecimalsTrans = rs.GetFieldInt("U_PMX_UM2D");
                    }
                }
            }

            return toReturn;
        }
        #endregion

        #region PDC data

        /// <summary>
        /// Add rows to history table BXP_BATCHNUM
        /// </summary>
        /// <param name="session">session to use</param>
        /// <param name="toAdd">rows to add</param>
        public virtual void BatchReplaceHistory_Add(BxDBConnectionParams session, BxPPSDataSet.BatchReplaceHistoryDataTable toAdd)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETTransaction(dalModule, session))
                {
                    try
                    {
                        tx.UpdateUserTable<BxPPSDataSet.BatchReplaceHistoryDataTable>(toAdd);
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
        /// Returns the info in PDCSerialBatch filtering by the given booking code.
        /// </summary>
        /// <param name="session">session to use</param>
        /// <param name="pdcBookingCode">booking code to search for</param>
        /// <param name="includeMaterials">include materials</param>
        /// <param name="includeProducts">include products</param>
        /// <param name="lineID">optional - filters by the given lineID</param>
        /// <returns>the results</returns>
        public virtual BxPPSDataSet.PDCSerialBatchDataTable PDCSerialBatchQueryForPDCBookingCode(BxDBConnectionParams session, string pdcBookingCode, bool includeMaterials, bool includeProducts, string lineID)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        string condition = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCSerialBatch.BookingCodeColumn, pdcBookingCode);
                        if (!includeMaterials)
                            condition += " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCSerialBatch.IsForMaterialColumn, false);
                        if (!includeProducts)
                            condition += " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCSerialBatch.IsForMaterialColumn, true);
                        if (!BxCoreUtility.IsEmpty(lineID))
                            condition += " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCSerialBatch.ProductionOrderProductMaterialLineIDColumn, lineID);

                        BxPPSDataSet.PDCSerialBatchDataTable toReturn = dalModule.PDCSerialBatchesQueryWithTransient(tx, condition, null);
                        tx.Commit();
                        return toReturn;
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
        /// Returns the info in PDCBinLocation filtering by the given booking code.
        /// </summary>
        /// <param name="session">session to use</param>
        /// <param name="pdcBookingCode">booking code to search for</param>
        /// <param name="includeMaterials">include materials</param>
        /// <param name="includeProducts">include products</param>
        /// <param name="lineID">optional - filters by the given lineID</param>
        /// <returns>the results</returns>
        public virtual BxPPSDataSet.PDCBinLocationDataTable PDCBinLocationQueryForPDCBookingCode(BxDBConnectionParams session, string pdcBookingCode, bool includeMaterials, bool includeProducts, string lineID)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        string condition = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBinLocation.BookingCodeColumn, pdcBookingCode);
                        if (!includeMaterials)
                            condition += " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBinLocation.IsForMaterialColumn, false);
                        if (!includeProducts)
                            condition += " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBinLocation.IsForMaterialColumn, true);
                        if (!BxCoreUtility.IsEmpty(lineID))
                            condition += " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBinLocation.ProductionOrderProductMaterialLineIDColumn, lineID);

                        BxPPSDataSet.PDCBinLocationDataTable toReturn = dalModule.PDCBinLocationsQueryWithTransient(tx, condition, null);
                        tx.Commit();
                        return toReturn;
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
        /// Returns the info in PDCSerialBatch filtering by the given list of booking codes, item codes and optionally serial/batch number.
        /// </summary>
        /// <param name="session">session to use</param>
        /// <param name="pdcBookingCodes">booking codes to search for</param>
        /// <param name="itemCode">item code to search for</param>
        /// <param name="batchNumber">serial/batch number to search for</param>
        /// <returns>the results</returns>
        public virtual BxPPSDataSet.PDCSerialBatchDataTable PDCSerialBatchQueryForPDCBookingCodesAndItemCodeAndBatchNumber(BxDBConnectionParams session, List<string> pdcBookingCodes, string itemCode, string batchNumber)
        {
            using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
            {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
                {
                    try
                    {
                        BxPPSDataSet.PDCSerialBatchDataTable toReturn = PDCSerialBatchQueryForPDCBookingCodesAndItemCodeAndBatchNumberInner(pdcBookingCodes, itemCode, batchNumber, tx);
                        tx.Commit();
                        return toReturn;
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
