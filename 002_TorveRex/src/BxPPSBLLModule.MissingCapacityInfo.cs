/*
 * Handles missing-capacity report rows and their info subrows. Each public method gets a DAL
 * module for the session and opens an ADO.NET transaction inside it, read-only for the queries. It
 * then does its work and commits. On any exception it rolls back and rethrows, wrapped in an
 * Exception that names the method. Bulk deletes build SQL text from the dataset's table and column
 * metadata, while saves hand whole DataTables to the transaction. The report-by-order read can
 * attach each report row's info lines with one follow-up query per row.
 */
namespace TorveRex {
    using System;
    using BxLib;
    using BxLibCore;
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
        /// Removes recommendation rows for one MRP scenario from both tables in one transaction. A
        /// row goes when its scenario code equals mrpScenario, is null or is empty, and its entry
        /// column is below zero. Rows with zero or positive entries stay. Example with mrpScenario
        /// "A": scenario "A" with entry -3 is deleted, scenario "A" with entry 12 stays, and
        /// scenario "B" with entry -3 stays.
        /// </summary>
        public virtual void MissingCapacityReportDeleteRecommendationRows(BxDBConnectionParams session, string mrpScenario, bool useAudit) {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
                using (BxIADONETTransaction tx = StartADONETTransaction(dal, session)) {
                    try {
                        if (!useAudit) {
                            // Audit is switched off on this transaction before either delete runs,
                            // so when useAudit is false neither statement is audited.
                            tx.AuditDisable();
                        }
                        // First delete the subrows
                        string sqlStr = " DELETE FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.MissingCapacityInfo) +
                                                       " WHERE  ( " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.MissingCapacityInfo.MRPScenarioCodeColumn, mrpScenario) +
                                                                " OR " + BxCoreUtility.ClauseIsNull(BxPPSDataSet.Me.MissingCapacityInfo.MRPScenarioCodeColumn) +
                                                                " OR " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.MissingCapacityInfo.MRPScenarioCodeColumn, "") +
                                                                " )  AND " + BxCoreUtility.ClauseLT(BxPPSDataSet.Me.MissingCapacityInfo.DocEntryColumn, 0);
                        // The info subrows are picked by their own DocEntry column, not through a
                        // link to the report rows deleted next, so the two deletes select their
                        // rows independently.
                        tx.ExecuteSQL(sqlStr);
                        // Delete recommended records in MissingCapacityReport
                        sqlStr = " DELETE FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.MissingCapacityReport) +
                                                   " WHERE  ( " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.MissingCapacityReport.MRPScenarioCodeColumn, mrpScenario) +
                                                            " OR " + BxCoreUtility.ClauseIsNull(BxPPSDataSet.Me.MissingCapacityReport.MRPScenarioCodeColumn) +
                                                            " OR " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.MissingCapacityReport.MRPScenarioCodeColumn, "") +
                                                            " )  AND " + BxCoreUtility.ClauseLT(BxPPSDataSet.Me.MissingCapacityReport.ProductionOrderDocEntryColumn, 0);
                        tx.ExecuteSQL(sqlStr);
                        // Commit comes only after both deletes, so a failure in the second
                        // statement also undoes the first through the rollback below.
                        tx.Commit();
                    }
                    catch (Exception ex) {
                        tx.Rollback();
                        // The caught exception stays available as InnerException.
                        throw new Exception("Error in MissingCapacityReportDeleteRecommendationRows", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the shared reader in its own read-only transaction; the commit here only closes
        /// out the read.
        /// </summary>
        public virtual BxPPSDataSet.MissingCapacityReportDataTable MissingCapacityReportByProdOrderDocEntry(BxDBConnectionParams session, int prodOrderDocEntry, bool withInfo) {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session)) {
                    try {
                        BxPPSDataSet.MissingCapacityReportDataTable result = MissingCapacityReportByProdOrderDocEntryInner(prodOrderDocEntry, withInfo, tx);
                        tx.Commit();
                        return result;
                    }
                    catch (Exception ex) {
                        tx.Rollback();
                        throw new Exception("Error in MissingCapacityReportByProdOrderDocEntry", ex);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the report rows for one production order entry, ordered by Code, inside the
        /// caller's transaction. With withInfo it runs one more query per report row, so three
        /// report rows mean four queries. With withInfo false, MissingCapacityInfoLines is left
        /// untouched.
        /// </summary>
        private BxPPSDataSet.MissingCapacityReportDataTable MissingCapacityReportByProdOrderDocEntryInner(int prodOrderDocEntry, bool withInfo, BxIADONETTransaction tx) {
            // First we read all report rows with given doc entry
            string sqlBExpr = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.MissingCapacityReport.ProductionOrderDocEntryColumn, prodOrderDocEntry);
            BxPPSDataSet.MissingCapacityReportDataTable reportTable = tx.QueryDataTable<BxPPSDataSet.MissingCapacityReportDataTable>(sqlBExpr, BxCoreUtility.DBColumnName(BxPPSDataSet.Me.MissingCapacityReport.CodeColumn));
            if (withInfo) { // If withInfo then for each row we read the subrows
                foreach (BxPPSDataSet.MissingCapacityReportRow reportRow in reportTable) {
                    // Info rows are linked through their MissingCapacityCode matching the report
                    // row's Code, and each row's lines come back ordered by the info Code.
                    sqlBExpr = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.MissingCapacityInfo.MissingCapacityCodeColumn, reportRow.Code);
                    reportRow.MissingCapacityInfoLines = tx.QueryDataTable<BxPPSDataSet.MissingCapacityInfoDataTable>(sqlBExpr, BxCoreUtility.DBColumnName(BxPPSDataSet.Me.MissingCapacityInfo.CodeColumn));
                }
            }
            return reportTable;
        }

        public virtual void MissingCapacityInfoDelete(BxDBConnectionParams session, BxPPSDataSet.MissingCapacityInfoDataTable missingCapacityInfo) {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
                using (BxIADONETTransaction tx = StartADONETTransaction(dal, session)) {
                    try {
                        // The table is handed over whole, and DeleteUserTable decides from its
                        // contents which rows to remove.
                        tx.DeleteUserTable<BxPPSDataSet.MissingCapacityInfoDataTable>(missingCapacityInfo);
                        tx.Commit();
                    }
                    catch (Exception ex) {
                        tx.Rollback();
                        throw new Exception("Error in MissingCapacityInfoDelete", ex);
                    }
                }
            }
        }

        public virtual void MissingCapacityInfoUpdate(BxDBConnectionParams session, BxPPSDataSet.MissingCapacityInfoDataTable missingCapacityInfo) {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
                using (BxIADONETTransaction tx = StartADONETTransaction(dal, session)) {
                    try {
                        // Follows the same pattern as the delete above but writes through
                        // UpdateUserTable.
                        tx.UpdateUserTable<BxPPSDataSet.MissingCapacityInfoDataTable>(missingCapacityInfo);
                        tx.Commit();
                    }
                    catch (Exception ex) {
                        tx.Rollback();
                        throw new Exception("Error in MissingCapacityInfoUpdate", ex);
                    }
                }
            }
        }
        
        public virtual BxPPSDataSet.MissingCapacityInfoDataTable MissingCapacityInfoQuery(BxDBConnectionParams session, string filter, string orderBy) {
            using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule()) {
                using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session)) {
                    try {
                        // filter and orderBy are passed on unchanged, so callers supply them as
                        // SQL fragments in the form QueryDataTable expects.
                        BxPPSDataSet.MissingCapacityInfoDataTable missingCapacityInfoTable = tx.QueryDataTable<BxPPSDataSet.MissingCapacityInfoDataTable>(filter, orderBy);
                        tx.Commit();
                        return missingCapacityInfoTable;
                    }
                    catch (Exception ex) {
                        tx.Rollback();
                        throw new Exception("Error in MissingCapacityInfoQuery", ex);
                    }
                }
            }
        }
    }
}
