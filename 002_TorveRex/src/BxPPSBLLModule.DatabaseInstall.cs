// Business Logic Layer implementation for pps database

using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;
using BxDALInterfaces;
using BxLibCore;
using BxDALforSBODIAPI;
using BxDALforADONET;
using BxPPS_DAL;
using BxPPSDALModules;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using BxPPSLocalization;

namespace TorveRex
{
	/// <summary>
	///	<para>Aldero PPS Business Logic Layer</para>
	/// 
	/// </summary>
    /// 
	public partial class BxPPSBLLModule: BxBLLModule
	{
		/// <summary>
		/// Groups business-layer operations that read order extension fields for the PMX interface,
		/// run named SQL script files to install or remove constraints, indexes, triggers and
		/// migrations, and read and maintain MaCC cost types, FP daily plans and item lookups. Most
		/// session-based readers follow one pattern: get a DAL module for the session, open a
		/// read-only ADO.NET transaction, query, commit, and on any exception roll back and rethrow
		/// a new Exception that keeps the original message and sets it as InnerException. The _InTx
		/// and InsideTransaction variants take the caller's transaction and neither commit nor roll
		/// back, so the caller owns its outcome. The script runners write any returned SqlError
		/// messages to debug output and do not raise on them.
		/// </summary>
		public virtual bool PMX_GetProductionOrderWarehouseIsPMXManagedWarehouse( BxDBConnectionParams session, int docEntry )
		{
			// Returns false before any connection is opened when the PMX interface is off.
			if (!PMXInterfaceEnabled) return false;
			using( BxPPSDALModule dal = BxPPS_DALModulesManager.Get( session ).GetDALModule() )
				using( BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction( dal, session ) )
				{
					try
					{
						bool result = false;

						// Loads the production order whose absolute entry equals docEntry; its
						// header warehouse code becomes the key for the warehouse lookup below.
						BxPPSDataObjectSet.ProductionOrdersObjectRow prodOrder = dal.ProdOrderQuery( tx, ClauseEQ( BxPPSDataSet.Me.ProductionOrders.AbsoluteEntrySBOColumn, docEntry ) );

						string headWarehouse = prodOrder.WarehouseSBO;
						{
							// Builds a single-column query on the warehouses table, filtered by
							// warehouse code; the column name is inserted as written, without
							// quoting.
							string sql = string.Format(
								"SELECT {0} FROM {1} WHERE {2}",
								"U_PMX_IMBP",
								BxCoreUtility.DBTableName( BxPPSDataSet.Me.Warehouses ),
								ClauseEQ( BxPPSDataSet.Me.Warehouses.WarehouseCodeSBOColumn, headWarehouse )
							);
							using( TxISQLRecordset rs = tx.GetRecordset( sql ) )
							{
								// When no warehouse row matches, result stays false; otherwise the
								// stored value is parsed with BoolParse.
								if( !rs.EoF )
									result = BxCoreUtility.BoolParse( rs.GetFieldValue( "U_PMX_IMBP" ) );
							}
						}
						// Commit ends the read-only transaction on success; the catch rolls it
						// back and wraps the error so the original stays reachable as
						// InnerException.
						tx.Commit();
						return result;
					}
					catch( Exception exc )
					{
						tx.Rollback();
						throw new Exception( exc.Message, exc );
					}
				}
		}

		/// <summary>
		/// Same warehouse lookup as the session overload, but the warehouse code is passed in
		/// directly and the caller's transaction is used, so nothing here commits or rolls back.
		/// </summary>
		public virtual bool PMX_GetProductionOrderWarehouseIsPMXManagedWarehouse_InTx( BxIADONETTransaction tx, string headWarehouse )
		{
			if (!PMXInterfaceEnabled) return false;
			try
			{
                bool result = false;
                {
                    string sql = string.Format(
                        "SELECT {0} FROM {1} WHERE {2}",
                        "U_PMX_IMBP",
                        BxCoreUtility.DBTableName( BxPPSDataSet.Me.Warehouses ),
                        ClauseEQ( BxPPSDataSet.Me.Warehouses.WarehouseCodeSBOColumn, headWarehouse )
                    );
                    using( TxISQLRecordset rs = tx.GetRecordset( sql ) )
                    {
                        if( !rs.EoF )
                            result = BxCoreUtility.BoolParse( rs.GetFieldValue( "U_PMX_IMBP" ) );
                    }
                }
                return result;
			}
			catch( Exception exc )
			{
				// Only wraps the error; rollback is left to the owner of the transaction.
				throw new Exception( exc.Message, exc );
			}
		}
		/// <summary>
		/// Returns a new table that holds at most one row of PMX extension fields for the order;
		/// when the interface is off or no order matches, the table is empty.
		/// </summary>
		public virtual BxPPSDataSet.PMXProductionOrderExtensionDataTable PMX_GetProductionOrderPmxDatas( BxDBConnectionParams session, int docEntry )
		{
			var pmxOrderExtension = new BxPPSDataSet.PMXProductionOrderExtensionDataTable();
			if (!PMXInterfaceEnabled) return pmxOrderExtension;
			using( BxPPSDALModule dal = BxPPS_DALModulesManager.Get( session ).GetDALModule() )
				using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
				{
                    // The LEFT JOIN keeps the order row even when its production line code has no
                    // match in PMX_OSPL; the two location columns then come back without values.
                    string sql = string.Format(
						"SELECT \"U_PMX_PLCD\", \"U_PMX_BTCH\", \"U_PMX_BTC2\", \"U_PMX_BBDT\", \"U_PMX_PRST\", \"PMX_OSPL\".\"InputLocationCode\", \"PMX_OSPL\".\"OutputLocationCode\" FROM {0} LEFT JOIN \"PMX_OSPL\" ON \"U_PMX_PLCD\" = \"PMX_OSPL\".\"Code\" WHERE {1}",
						BxCoreUtility.DBTableName(BxPPSDataSet.Me.ProductionOrders),
						ClauseEQ(BxPPSDataSet.Me.ProductionOrders.AbsoluteEntrySBOColumn, docEntry)
					);
					// The try sits inside the recordset's using, so the recordset is disposed
					// after a rollback and rethrow as well as after a normal return.
					using (TxISQLRecordset rs = tx.GetRecordset(sql))
						try
						{
							if (!rs.EoF)
							{
								var pmxRow = pmxOrderExtension.NewPMXProductionOrderExtensionRow();
								// Code and Name both get the constant "1", which serves as the key
								// of the single row this table can hold.
								pmxRow.Code = pmxRow.Name = "1";
								pmxRow.ProductionLineCodeTrans = rs.GetFieldString("U_PMX_PLCD");
								pmxRow.BatchTrans = rs.GetFieldString("U_PMX_BTCH");
								pmxRow.Batch2Trans = rs.GetFieldString("U_PMX_BTC2");
								// The best-before date is read with GetFieldDate; the other fields
								// are read as strings.
								pmxRow.BestBeforeDateTrans = rs.GetFieldDate("U_PMX_BBDT");
								pmxRow.ProdumexStatusTrans = rs.GetFieldString("U_PMX_PRST");
								pmxRow.InputLocationCodeTrans = rs.GetFieldString("InputLocationCode");
								pmxRow.OutputLocationCodeTrans = rs.GetFieldString("OutputLocationCode");
								pmxOrderExtension.AddPMXProductionOrderExtensionRow(pmxRow);
							}
							tx.Commit();
							return pmxOrderExtension;
						}
						catch (Exception exc)
						{
							tx.Rollback();
							throw new Exception(exc.Message, exc);
						}
				}
		}

		/// <summary>
		/// Same query and row mapping as PMX_GetProductionOrderPmxDatas, run on the caller's
		/// transaction with no commit or rollback here.
		/// </summary>
		public virtual BxPPSDataSet.PMXProductionOrderExtensionDataTable PMX_GetProductionOrderPmxDatas_InTx( BxIADONETTransaction tx, int docEntry )
		{
			var pmxOrderExtension = new BxPPSDataSet.PMXProductionOrderExtensionDataTable();
			if (!PMXInterfaceEnabled) return pmxOrderExtension;
			string sql = string.Format(
				"SELECT \"U_PMX_PLCD\", \"U_PMX_BTCH\", \"U_PMX_BTC2\", \"U_PMX_BBDT\", \"U_PMX_PRST\", \"PMX_OSPL\".\"InputLocationCode\", \"PMX_OSPL\".\"OutputLocationCode\" FROM {0} LEFT JOIN \"PMX_OSPL\" ON \"U_PMX_PLCD\" = \"PMX_OSPL\".\"Code\" WHERE {1}",
				BxCoreUtility.DBTableName(BxPPSDataSet.Me.ProductionOrders),
				ClauseEQ(BxPPSDataSet.Me.ProductionOrders.AbsoluteEntrySBOColumn, docEntry)
			);
			using (TxISQLRecordset rs = tx.GetRecordset(sql))
				try
				{
					if (!rs.EoF)
					{
						var pmxRow = pmxOrderExtension.NewPMXProductionOrderExtensionRow();
						pmxRow.Code = pmxRow.Name = "1";
						pmxRow.ProductionLineCodeTrans = rs.GetFieldString("U_PMX_PLCD");
						pmxRow.BatchTrans = rs.GetFieldString("U_PMX_BTCH");
						pmxRow.Batch2Trans = rs.GetFieldString("U_PMX_BTC2");
						pmxRow.BestBeforeDateTrans = rs.GetFieldDate("U_PMX_BBDT");
						pmxRow.ProdumexStatusTrans = rs.GetFieldString("U_PMX_PRST");
						pmxRow.InputLocationCodeTrans = rs.GetFieldString("InputLocationCode");
						pmxRow.OutputLocationCodeTrans = rs.GetFieldString("OutputLocationCode");
						pmxOrderExtension.AddPMXProductionOrderExtensionRow(pmxRow);
					}
					return pmxOrderExtension;
				}
				catch( Exception exc )
				{
					throw new Exception( exc.Message, exc );
				}
		}

		#region GTS Upgrade methodes

		/// <summary>
		/// Runs one migration script inside a new transaction with a timeout of 1800, compared with
		/// 600 used by the transaction-based script runners below.
		/// </summary>
		public virtual bool UpgradeDBFromVersion1135_ChangeSeconds( BxDBConnectionParams DBConnectionParams )
		{
			using( BxIADONETTransaction tx = StartADONETTransaction( this.GetDALModule(), DBConnectionParams ) )
			{
				try
				{
					// SQL errors returned from the script are only logged, so a return of true
					// does not mean the script reported none.
					IList<SqlError> errors = tx.ExecuteSQLFileInThisTransactionwithTimeout( "bxsecondsmigrator.sql", 1800 );
					foreach( SqlError err in errors )
						BxCoreUtility.DebugWriteLine( err.Message );
					tx.Commit();
					return true;
				}
				catch( Exception exc )
				{
					tx.Rollback();
					throw new Exception( exc.Message, exc );
				}
			}
		}


		/// <summary>
		/// Each script has two overloads: this form runs the file through the static ExecuteSQLFile
		/// with the connection parameters, while the BxIDALTransaction form runs it through the
		/// caller's transaction object with a timeout of 600.
		/// </summary>
		public void InstallFKConstraints( BxDBConnectionParams db )
		{
			IList<System.Data.SqlClient.SqlError> errors = BxADONETTransaction.ExecuteSQLFile( "fkconstraints.sql", db );
			foreach( System.Data.SqlClient.SqlError err in errors )
				BxCoreUtility.DebugWriteLine( err.Message );
		}

		/// <summary>
		/// Runs the removal counterpart of the script used by InstallFKConstraints.
		/// </summary>
		public void RemoveFKConstraints( BxDBConnectionParams db )
		{
			IList<System.Data.SqlClient.SqlError> errors = BxADONETTransaction.ExecuteSQLFile( "fkconstraintsRemove.sql", db );
			foreach( System.Data.SqlClient.SqlError err in errors )
				BxCoreUtility.DebugWriteLine( err.Message );
		}

		/// <summary>
		/// Runs the script through the caller's transaction object, so its work is committed or
		/// rolled back together with the caller's.
		/// </summary>
		public void InstallFKConstraints( BxIDALTransaction tx )
		{
			IList<System.Data.SqlClient.SqlError> errors = tx.ExecuteSQLFileInThisTransactionwithTimeout( "fkconstraints.sql", 600 );
			foreach( System.Data.SqlClient.SqlError err in errors )
				BxCoreUtility.DebugWriteLine( err.Message );
		}

		public void RemoveFKConstraints( BxIDALTransaction tx )
		{
			IList<System.Data.SqlClient.SqlError> errors = tx.ExecuteSQLFileInThisTransactionwithTimeout( "fkconstraintsRemove.sql", 600 );
			foreach( System.Data.SqlClient.SqlError err in errors )
				BxCoreUtility.DebugWriteLine( err.Message );
		}

		/// <summary>
		/// Check constraints follow the same pair of overloads as the FK constraints, with
		/// bxconstraints.sql for install and bxconstraintsRemove.sql for removal.
		/// </summary>
		public void InstallCheckConstraints( BxDBConnectionParams db )
		{
			IList<System.Data.SqlClient.SqlError> errors = BxADONETTransaction.ExecuteSQLFile( "bxconstraints.sql", db );
			foreach( System.Data.SqlClient.SqlError err in errors )
				BxCoreUtility.DebugWriteLine( err.Message );
		}


		public void InstallCheckConstraints( BxIDALTransaction tx )
		{
			IList<System.Data.SqlClient.SqlError> errors = tx.ExecuteSQLFileInThisTransactionwithTimeout( "bxconstraints.sql", 600 );
			foreach( System.Data.SqlClient.SqlError err in errors )
				BxCoreUtility.DebugWriteLine( err.Message );
		}

		public void RemoveCheckConstraints( BxDBConnectionParams db )
		{
			IList<System.Data.SqlClient.SqlError> errors = BxADONETTransaction.ExecuteSQLFile( "bxconstraintsRemove.sql", db );
			foreach( System.Data.SqlClient.SqlError err in errors )
				BxCoreUtility.DebugWriteLine( err.Message );
		}

		public void RemoveCheckConstraints( BxIDALTransaction tx )
		{
			IList<System.Data.SqlClient.SqlError> errors = tx.ExecuteSQLFileInThisTransactionwithTimeout( "bxconstraintsRemove.sql", 600 );
			foreach( System.Data.SqlClient.SqlError err in errors )
				BxCoreUtility.DebugWriteLine( err.Message );
		}

		/// <summary>
		/// Chooses the script by SBO database version: DatabaseVersion9 or later runs
		/// indexesInclude88.sql, and any earlier version runs indexesInclude.sql.
		/// </summary>
		public void AddIncludesForIndexesAndSBOIndexes( BxDBConnectionParams db )
		{
			string fileName = db.SBOVersion >= SBODatabseVersionEnum.DatabaseVersion9 ? "indexesInclude88.sql" : "indexesInclude.sql";
			IList<System.Data.SqlClient.SqlError> errors = BxADONETTransaction.ExecuteSQLFile( fileName, db );
			foreach( System.Data.SqlClient.SqlError err in errors )
				BxCoreUtility.DebugWriteLine( err.Message );
		}


		public void AddIncludesForIndexesAndSBOIndexes( BxIDALTransaction tx )
		{
			// Same version decision, with the version read from the connection parameters held by
			// the transaction.
			string fileName = tx.DBConnectionParams.SBOVersion >= SBODatabseVersionEnum.DatabaseVersion9 ? "indexesInclude88.sql" : "indexesInclude.sql";
			IList<System.Data.SqlClient.SqlError> errors = tx.ExecuteSQLFileInThisTransactionwithTimeout( fileName, 600 );
			foreach( System.Data.SqlClient.SqlError err in errors )
				BxCoreUtility.DebugWriteLine( err.Message );
		}

		/// <summary>
		/// One script covers the removal of triggers together with FK and check constraints; it has
		/// no transaction overload.
		/// </summary>
		public void DropTriggersFKandCheckConstraints( BxDBConnectionParams db )
		{
			IList<System.Data.SqlClient.SqlError> errors = BxADONETTransaction.ExecuteSQLFile( "bxuninstallconstraints.sql", db );
			foreach( System.Data.SqlClient.SqlError err in errors )
				BxCoreUtility.DebugWriteLine( err.Message );
		}

		/// <summary>
		/// Passes a timeout of 180 to the static runner instead of using the default ExecuteSQLFile
		/// call.
		/// </summary>
		public void FKConstraintsSetNull( BxDBConnectionParams db )
		{
			IList<System.Data.SqlClient.SqlError> errors = BxADONETTransaction.ExecuteSQLFileWithTimeout( "fkconstraintsSetNulls.sql", db, 180 );
			foreach( System.Data.SqlClient.SqlError err in errors )
				BxCoreUtility.DebugWriteLine( err.Message );
		}

		public void UpdateWorkCenterAmounts( BxDBConnectionParams db )
		{
			IList<System.Data.SqlClient.SqlError> errors = BxADONETTransaction.ExecuteSQLFileWithTimeout( "bxUpdateWCAmount.sql", db, 180 );
			foreach (System.Data.SqlClient.SqlError err in errors)
				BxCoreUtility.DebugWriteLine( err.Message );
		}

		/// <summary>
		/// Gibt die ID für ein bestimmtes UDF (in der Datenbank) zurück.
		/// </summary>
		public int GetUDFFieldID( BxDBConnectionParams db, string tableName, string fieldName )
		{
			// Stays -1 when ExecuteSQLScalar returns null, that is, when no CUFD row matches the
			// table and alias.
			int udfFieldID = -1;
			// Both names go through ToSQLString before being concatenated into the query.
			string SQL =
				"SELECT FieldID FROM CUFD WHERE TableID = " + BxCoreUtility.ToSQLString( tableName ) +
				" AND AliasID = " + BxCoreUtility.ToSQLString( fieldName );
			object oFieldValue = this.ExecuteSQLScalar( db, SQL );
			if( oFieldValue != null )
			{
				udfFieldID = BxCoreUtility.ToInt( oFieldValue );
			}
			return udfFieldID;
		}

		/// <summary>
		/// Updatet die Datenbank für neue Versionen
		/// </summary>
		public void DoDatabaseMigrations( BxDBConnectionParams db )
		{
			// Runs the migrations script on its own connection; errors are logged and the method
			// returns normally.
			IList<System.Data.SqlClient.SqlError> errors = BxADONETTransaction.ExecuteSQLFile( "bxDBmigrations.sql", db );
			foreach( System.Data.SqlClient.SqlError err in errors )
				BxCoreUtility.DebugWriteLine( err.Message );
		}

		/// <summary>
		/// Runs four trigger-related scripts in a fixed order inside the caller's transaction; each
		/// block only logs its SqlError list, so errors reported by one script do not stop the
		/// later ones.
		/// </summary>
		public void InstallTriggers( BxIDALTransaction tx )
		{
			{
				IList<System.Data.SqlClient.SqlError> errors = tx.ExecuteSQLFileInThisTransactionwithTimeout( "bxp_Log.sql", 600 );
				foreach( System.Data.SqlClient.SqlError err in errors )
					BxCoreUtility.DebugWriteLine( err.Message );
			}
			{
				IList<System.Data.SqlClient.SqlError> errors = tx.ExecuteSQLFileInThisTransactionwithTimeout( "bxtrg_ITT1.sql", 600 );
				foreach( System.Data.SqlClient.SqlError err in errors ) BxCoreUtility.DebugWriteLine( err.Message );
			}
			{
				IList<System.Data.SqlClient.SqlError> errors = tx.ExecuteSQLFileInThisTransactionwithTimeout( "bxtrg_PRODTREEOPER.sql", 600 );
				foreach( System.Data.SqlClient.SqlError err in errors ) BxCoreUtility.DebugWriteLine( err.Message );
			}
			{
				IList<System.Data.SqlClient.SqlError> errors = tx.ExecuteSQLFileInThisTransactionwithTimeout( "bxtrg_TIMEUNITS.sql", 600 );
				foreach( System.Data.SqlClient.SqlError err in errors )
					BxCoreUtility.DebugWriteLine( err.Message );
			}
		}

		#endregion

        #region Alternativartikel

        /// <summary>
        /// Filters days on a half-open range, including dateFrom and excluding dateTo; for example,
        /// a range from one Monday to the next returns the seven days from Monday through Sunday.
        /// </summary>
        public virtual BxPPSDataSet.FPDailyPlansDataTable FPDailyPlans_QueryByDateInterval(BxDBConnectionParams session, DateTime dateFrom, DateTime dateTo, bool justCurrentVersion)
        {
            using( BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction( session ) )
            {
                try
                {
                    string whereClause = BxCoreUtility.ClauseGE( BxPPSDataSet.Me.FPDailyPlans.DayColumn, dateFrom ) +
                                         " AND " +
                                         BxCoreUtility.ClauseLT( BxPPSDataSet.Me.FPDailyPlans.DayColumn, dateTo );
                    // Restricts to rows with Version 0 when only the current version is wanted.
                    if( justCurrentVersion )
                        whereClause += " AND " + BxCoreUtility.ClauseEQ( BxPPSDataSet.Me.FPDailyPlans.VersionColumn, 0 );
                    // Results are sorted by day, then team identifier, then ordering sequence.
                    string orderBy =
                        BxCoreUtility.DBColumnName( BxPPSDataSet.Me.FPDailyPlans.DayColumn ) + ", " +
                        BxCoreUtility.DBColumnName( BxPPSDataSet.Me.FPDailyPlans.TeamIdentifierColumn ) + ", " +
                        BxCoreUtility.DBColumnName( BxPPSDataSet.Me.FPDailyPlans.OrderingSequenceColumn );

                    BxPPSDataSets.BxPPSDataSet.FPDailyPlansDataTable result =
                        tx.QueryDataTable<BxPPSDataSets.BxPPSDataSet.FPDailyPlansDataTable>( whereClause, orderBy );

                    tx.Commit();
                    return result;
                }
                catch( Exception exc )
                {
                    tx.Rollback();
                    throw new Exception( exc.Message, exc );
                }
            }
        }

        /// <summary>
        /// Gathers the distinct item codes referenced by the planning results, loads them with one
        /// query, and returns the rows in a dictionary keyed by ItemCodeSBO that uses
        /// DictionaryEqualityComparer.
        /// </summary>
        public virtual BxLibCore.BxDictionary<string, BxPPSDataSets.BxPPSDataSet.ItemsRow> GetItemsByItemCodesForPlanningResults(BxDBConnectionParams session, BxPPSDataSets.ProductionMaterialPlanningResults planningResults)
        {
            List<string> itemCodes = new List<string>();
            foreach( KeyValuePair<string, FPProducedItem> kvp in planningResults.ProdData )
            {
                // Each Contains call scans the list, which keeps the codes distinct; codes
                // collected here include the ProdData key, the produced item code, every part code
                // and the codes of each part's ancestors.
                if( !itemCodes.Contains( kvp.Key ) )
                    itemCodes.Add( kvp.Key );

                if( !itemCodes.Contains( kvp.Value.ItemCode ) )
                    itemCodes.Add( kvp.Value.ItemCode );

                foreach( FPProducedPart part in kvp.Value.Parts )
                {
                    if( !itemCodes.Contains( part.ItemCode ) )
                        itemCodes.Add( part.ItemCode );

                    // Walks up the Parent chain until it reaches null, so ancestors at every level
                    // are included and not only the direct parent.
                    FPProducedPart parent = part.Parent;
                    while( parent != null )
                    {
                        if( !itemCodes.Contains( parent.ItemCode ) )
                            itemCodes.Add( parent.ItemCode );
                        parent = parent.Parent;
                    }
                }
            }

            BxPPSDataSets.BxPPSDataSet.ItemsDataTable data = this.ItemsQueryByItemCodes( session, itemCodes );

            BxLibCore.BxDictionary<string, BxPPSDataSets.BxPPSDataSet.ItemsRow> result =
                new BxLibCore.BxDictionary<string, BxPPSDataSets.BxPPSDataSet.ItemsRow>( BxLibCore.BxCoreUtility.DictionaryEqualityComparer );
            foreach( BxPPSDataSets.BxPPSDataSet.ItemsRow row in data )
                result.Add( row.ItemCodeSBO, row );

            return result;
        }

		public string MaCCGetLocalCurrency(BxDBConnectionParams session)
		{
			// Builds a currency converter on the cached company for the session's CompanyDB and
			// returns its local currency.
			return new BxSBOCurrencyConverter(BxSBODITransactionCache.Me.GetCompany(session.CompanyDB)).LocalCurrency;
		}

		/// <summary>
		/// Returns the first cost type whose Code equals code, or null when none matches; the query
		/// runs on the caller's transaction with no commit here.
		/// </summary>
		protected virtual BxPPSDataObjectSet.MaCCCostTypeObjectRow MaCCCostTypeGetByCodeInsideTransaction(BxPPSDALModule dal, BxIADONETTransaction tx, string code)
		{
			BxPPSDataObjectSet.MaCCCostTypeObjectList result = new BxPPSDataObjectSet.MaCCCostTypeObjectList();
			BxPPSDataSet.MaCCCostTypeDataTable dt = tx.QueryDataTable<BxPPSDataSet.MaCCCostTypeDataTable>(
				BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.MaCCCostType.CodeColumn, code));
			result.LoadFromDataTable(dt);
			// The temporary data table is cleared and disposed after its rows have been copied
			// into the object list.
			BxPPSDataSet.ClearDisposeNullDataTable(dt);
			if (result.Count > 0) return result[0];
			return null;
		}

		/// <summary>
		/// Runs the in-transaction lookup inside its own read-only transaction.
		/// </summary>
		public virtual BxPPSDataObjectSet.MaCCCostTypeObjectRow MaCCCostTypeGetByCode(BxDBConnectionParams session, string code)
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
				using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{
						BxPPSDataObjectSet.MaCCCostTypeObjectRow result = MaCCCostTypeGetByCodeInsideTransaction(dal, tx, code);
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

		public virtual BxPPSDataObjectSet.MaCCCostTypeObjectList MaCCCostTypeQueryAll(BxDBConnectionParams session)
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
				using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{
						BxPPSDataObjectSet.MaCCCostTypeObjectList result = new BxPPSDataObjectSet.MaCCCostTypeObjectList();
						// A null where clause selects every cost type, ordered by Code.
						BxPPSDataSet.MaCCCostTypeDataTable dt =
							tx.QueryDataTable<BxPPSDataSet.MaCCCostTypeDataTable>(null, BxCoreUtility.DBColumnName(BxPPSDataSet.Me.MaCCCostType.CodeColumn));
						result.LoadFromDataTable(dt);
						BxPPSDataSet.ClearDisposeNullDataTable(dt);
						return result;
					}
					catch (Exception exc)
					{
						tx.Rollback();
						throw new Exception(exc.Message, exc);
					}
				}
		}

		public virtual BxValidValues MaCCCostTypeQueryAsValidValues(BxDBConnectionParams session, bool withEmpty)
		{
			BxPPSDataObjectSet.MaCCCostTypeObjectList rows;
			rows = MaCCCostTypeQueryAll(session);
			BxValidValues result = new BxValidValues();
			// With withEmpty, a pair of empty code and empty name is added ahead of the cost
			// types, so a blank choice comes first.
			if (withEmpty) result.Add("", "");
			foreach (BxPPSDataObjectSet.MaCCCostTypeObjectRow row in rows)
				result.Add(row.Code, row.Name);
			return result;
		}

		/// <summary>
		/// Validates changes without writing anything: every add or update row needs a non-empty
		/// TimeUnit, and only when that holds is each row to delete checked for references. Neither
		/// loop stops at the first failure, so reason holds the message for the last failing row of
		/// the loop that failed, and stays null on success.
		/// </summary>
		public virtual bool MaCCCostTypeCheckUpdate(BxDBConnectionParams session, BxPPSDataSet.MaCCCostTypeDataTable rowsToAddOrUpdate,
			BxPPSDataSet.MaCCCostTypeDataTable rowsToDelete, out string reason)
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
				using (BxIADONETTransaction tx = this.StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{
						reason = null;
						bool result = true;
						foreach (BxPPSDataSet.MaCCCostTypeRow row in rowsToAddOrUpdate)
						{
							if (BxCoreUtility.IsEmpty(row.TimeUnit))
							{
								reason = BxPPSLocalization.L.MaCCCostTypeTimeUnitCannotBeEmptyFormat(row.Code);
								result = false;
							}
						}
						// rowsToDelete may be null, in which case only the TimeUnit rule applies.
						if (result && rowsToDelete != null)
						{
							foreach (BxPPSDataSet.MaCCCostTypeRow row in rowsToDelete)
							{
								if (dal.MaCCCostTypeHasReference(tx, row.Code))
								{
									reason = BxPPSLocalization.L.MaCCCostTypeCannotBeDeletedHasReferenceFormat(row.Code);
									result = false;
								}
							}
						}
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

		public virtual void MaCCCostTypeUpdate(BxDBConnectionParams session, BxPPSDataSet.MaCCCostTypeDataTable rowsToAddOrUpdate, BxPPSDataSet.MaCCCostTypeDataTable rowsToDelete)
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
				using (BxIADONETTransaction tx = this.StartADONETTransaction(dal, session))
				{
					try
					{
						string reason;
						// Validation goes through MaCCCostTypeCheckUpdate, which opens its own
						// read-only transaction for the session, separate from tx.
						if (!MaCCCostTypeCheckUpdate(session, rowsToAddOrUpdate, rowsToDelete, out reason))
						{
							// This BxUserException is caught by the catch below, which rolls back
							// and rethrows it wrapped in a plain Exception that keeps its message.
							throw new BxUserException(reason);
						}
						// Deletes run before adds and updates, inside the same transaction, so
						// both are committed or rolled back together.
						if (rowsToDelete != null) tx.DeleteUserTable(rowsToDelete);
						tx.UpdateUserTable(rowsToAddOrUpdate);
						tx.Commit();
					}
					catch (Exception exc)
					{
						tx.Rollback();
						throw new Exception(exc.Message, exc);
					}
				}
		}

		public virtual BxPPSDataObjectSet.MaCCCostAmountObjectList MaCCCostAmountQueryInsideTransaction(BxIDALTransaction tx, BxPPSDataSet.MaCCCostAmountRow.ParentEnum parentType,
			string parentCode)
		{
			// Forwards to the overload that also takes a DAL module, passing null for it.
			return MaCCCostAmountQueryInsideTransaction(null, tx, parentType, parentCode);
		}

		#endregion

	}

}
