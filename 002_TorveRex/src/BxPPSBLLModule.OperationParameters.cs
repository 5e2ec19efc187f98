using System;
using System.Collections.Generic;
using System.Data;
using BxLibCore;
using BxDALInterfaces;
using BxDALforADONET;
using BxPPSDALModules;
using BxPPSDataSets;

namespace TorveRex {
	public partial class BxPPSBLLModule : BxBLLModule {

		/// <summary>
		/// 	Rimuove le operazioni[1] di una data commessa, con le risorse e i fornitori[2] loro associati, che non hanno più appartenenza a una riga di ordine di produzione di quella commessa.<br/>
		/// 	La rimozione avviene nella tabella fisica attiva all'interno di una transazione ADO.NET.<br/>
		/// 	<br/>
		/// 	[1] Chiamato "Posizione ordine di produzione di manodopera", nell'editor delle commesse.<br/>
		/// 	[2] Chiamato "Fornitore approvato per manodopera", nell'editor delle commesse.
		/// </summary>
		/// <param name="session">Descrittore della sessione dell'utente</param>
		/// <param name="docEntry">Chiave primaria del documento</param>
		public void RemoveUnreferencedProdOrderOperationsAndRelatedResourceRequirementsAndSuppliersInner(BxDBConnectionParams session, BxPPSDALModule dal, BxIADONETTransaction tx, int docEntry) {
			// This filter selects requirement rows whose operation ID no longer matches any
			// production order line. It matches the condition used by the requirement delete
			// below, so the codes collected here are the rows that delete will remove. The
			// docEntry argument is not used in the filter, so orphans of every document are
			// affected.
			string docWhere = " NOT EXISTS (SELECT 1 FROM " + BxCoreUtility.DBTableName(BxPPSDataSet.Me.ProductionOrders_Lines) + " WHERE " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn) + " = " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ProductionOrderOperationResourceRequirements.ProductionOrderOperationIDColumn) + ")";
			string updateAllocSQL = null;
			string updateCapSegSQL = null;

			// Prima ancora di rimuovere le risorse richieste devo rimuovere preventivamente i vincoli che da loro discendono, onde evitare violazioni di integrita referenziali:

			BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectList removedRequirements = BxPPS_BLL.BxPPS_BLLModulesManager.Get(session).GetProdOrderBLLModule().ProdOrderOperationResourceRequirementsQueryInTransaction(docWhere, dal, tx);

			// The allocation and segment statements are built only when orphaned requirements
			// exist. If there are none, both strings stay null and are skipped at execution time,
			// which also avoids an IN clause with an empty list.
			if (removedRequirements.Count > 0) {
				List<string> requirementCodes = new List<string>();
				foreach (BxPPSDataSets.DataObjects.BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectRow r in removedRequirements) requirementCodes.Add(r.Code);

				// Bookings that reference the removed requirement codes are handed to the PDC
				// module in this same transaction before any delete runs, so a later failure rolls
				// them back together with the deletions.
				BxPPS_BLL.BxPPS_BLLModulesManager.Get(session).GetPDCBLLModule().PDCBookingsSetOrphanForRequirementCodesInTransaction(requirementCodes, true, tx);

				// prima dell'altra update perche ancora prevede iResourceAllocationcode
				updateCapSegSQL =
					"UPDATE " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ResourceCapacitySegment) + " SET " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceCapacitySegment.IsFreeColumn) + " = " + BxCoreUtility.StringToSQLString("Y") + " , " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceCapacitySegment.ResourceAllocationCodeColumn) + " = NULL  WHERE " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ResourceCapacitySegment.ResourceAllocationCodeColumn) + " IN " +
					"(SELECT Code FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ResourceAllocation) + " WHERE " + BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ResourceAllocation.RequirementCodeColumn, requirementCodes) + " )";

				// le risorse richieste sono referenziate all'interno di una chiave primario tipo come spiegato di seguito.
				// L'aggiornamento servira dunque ad eliminare tali riferimenti
				updateAllocSQL =
					"DELETE FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ResourceAllocation) + " WHERE " + BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ResourceAllocation.RequirementCodeColumn, requirementCodes);
			}

			// Rimuovo le risorse richieste non più referenziate da alcun ordine di produzione
			String deleteReqsSQL =
				"DELETE FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ProductionOrderOperationResourceRequirements) +
				" WHERE NOT EXISTS (SELECT 1 " +
					"FROM " + BxCoreUtility.DBTableName(BxPPSDataSet.Me.ProductionOrders_Lines) + " WHERE " +
						BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn) + " = " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ProductionOrderOperationResourceRequirements.ProductionOrderOperationIDColumn) + ")";

			// Rimuovo il fornitore approvato per ciascuna manodopera richiesta (operazione) rimossa (diventa non più referenziato da alcuna riga d'ordine di produzione)
			String deleteSupplierSQL =
				"DELETE FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ProductionOrderOperationSuppliers) +
				" WHERE NOT EXISTS (SELECT 1 " +
					"FROM " + BxCoreUtility.DBTableName(BxPPSDataSet.Me.ProductionOrders_Lines) + " WHERE " +
						BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn) + " = " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ProductionOrderOperationSuppliers.ProductionOrderOperationIDColumn) + ")";

			// Cost rows with an empty or null operation reference are excluded. This leaves costs
			// that are not tied to a production order operation untouched, since those would
			// otherwise always fail the NOT EXISTS test.
			String deleteOpCostsSQL =
				"DELETE FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.MaCCCostAmount) +
				" WHERE " + BxCoreUtility.ClauseNE(BxPPSDataSet.Me.MaCCCostAmount.ProductionOrderOperationColumn, "")+ " AND " + BxCoreUtility.ClauseIsNotNull(BxPPSDataSet.Me.MaCCCostAmount.ProductionOrderOperationColumn) +
				" AND NOT EXISTS (SELECT 1 " +
					"FROM " + BxCoreUtility.DBTableName(BxPPSDataSet.Me.ProductionOrders_Lines) + " WHERE " +
						BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn) + " = " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.MaCCCostAmount.ProductionOrderOperationColumn) + ")";

			//Where per materiali ordine fornitore, eseguo la join sulle tabelle e verifico che l'operazione manchi tra le righe di produzione.
			String materialRemWhere = " NOT EXISTS (SELECT 1 FROM "+BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ProductionOrders_Lines)+" WHERE "+BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PurchaseOrderLineExtension.ProductionOrderOperationLineIDColumn)+" = "+BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn)+")";

			// Rimuovo i materiali degli ordini fornitori
			String deletePOLineMaterials =
				"DELETE FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.PurchaseOrderLineMaterials) +
				" WHERE NOT EXISTS (SELECT 1 " +
					"FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ProductionOrders_Lines)+ " WHERE "+
						BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PurchaseOrderLineMaterials.ProductionOrderOperationIDColumn) +" = " +
					BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn) + ")"
					// OR operationLines refernced on extensions lines not exists anymore
					+ " OR "+BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PurchaseOrderLineMaterials.PurchaseOrderLineExtensionCodeColumn)+" IN (SELECT "+BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PurchaseOrderLineExtension.CodeColumn)+" FROM "+BxCoreUtility.QDBTableName(BxPPSDataSet.Me.PurchaseOrderLineExtension)+" WHERE "+materialRemWhere+")";

			// Rimuovo i prodotti rimanenti degli ordini fornitori
			String deletePOLineProducts =
				"DELETE FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.PurchaseOrderLineProducts) +
				" WHERE NOT EXISTS (SELECT 1 " +
				"FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ProductionOrders_Lines)+ " WHERE "+
				BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PurchaseOrderLineProducts.ProductionOrderOperationIDColumn) +" = " +
				BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn) + ")"
				+ " OR " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PurchaseOrderLineProducts.PurchaseOrderLineExtensionCodeColumn) + " IN (SELECT " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.PurchaseOrderLineExtension.CodeColumn) + " FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.PurchaseOrderLineExtension) + " WHERE " + materialRemWhere + ")";

			// Extensions are removed when the operation line they reference is no longer among the
			// production order lines. This is the same test that the material and product deletes
			// apply through their IN subquery.
			String deletePOLineExtension =
				"DELETE FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.PurchaseOrderLineExtension) + " WHERE " + materialRemWhere;

			// The operation Code is matched against the production order line BxID, so an
			// operation survives only while a line carries its code.
			String deleteOpSQL =
				"DELETE FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ProductionOrderOperation) +
				" WHERE NOT EXISTS (SELECT 1 " +
					"FROM " + BxCoreUtility.DBTableName(BxPPSDataSet.Me.ProductionOrders_Lines) + " WHERE " +
						BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn) + " = " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ProductionOrderOperation.CodeColumn) + ")";

			// Rimuovo i parametri di operazione non referenziati da alcuna operazione
			String deletePRSQL =
				"DELETE FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.ProductionOrderOperationParameters) +
				" WHERE NOT EXISTS (SELECT 1 " +
					"FROM " + BxCoreUtility.DBTableName(BxPPSDataSet.Me.ProductionOrders_Lines) + " WHERE " +
						BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn) + " = " + BxCoreUtility.QDBColumnName(BxPPSDataSet.Me.ProductionOrderOperationParameters.ProductionOrderOperationIDColumn) + ")";

			// IMPORTANTE: l'ordine di esecuzione delle seguenti query è fondamentale
			if (null != updateCapSegSQL) tx.ExecuteSQL(updateCapSegSQL);
			// Delete allocations only after the capacity-segment update above, because that update
			// finds segments through the allocation codes. If the order is reversed, the segments
			// are never freed and keep pointing at allocations that no longer exist.
			if (null != updateAllocSQL) tx.ExecuteSQL(updateAllocSQL);

			// Costs, parameters, requirements, suppliers and purchase-order materials and products
			// are deleted first, while the purchase-order line extensions still exist. The
			// material and product deletes find their rows through those extensions, so the
			// extensions must go only after them, and the operations themselves last of all.
			tx.ExecuteSQL(deleteOpCostsSQL);
			tx.ExecuteSQL(deletePRSQL);
			tx.ExecuteSQL(deleteReqsSQL);
			tx.ExecuteSQL(deleteSupplierSQL);
			tx.ExecuteSQL(deletePOLineMaterials);
			tx.ExecuteSQL(deletePOLineProducts);
			// This runs after the material and product deletes because both of them select rows
			// through the extension codes that this statement removes.
			tx.ExecuteSQL(deletePOLineExtension);
			// Operations are removed last so that no dependent row is left pointing at a deleted
			// operation at any time during the transaction.
			tx.ExecuteSQL(deleteOpSQL);
		}

		/// <summary>
		/// 	Rimuove le operazioni[1] di una data commessa, con le risorse e i fornitori[2] loro associati, che non hanno più appartenenza a una riga di ordine di produzione di quella commessa.<br/>
		/// 	La rimozione avviene nella tabella fisica attiva all'interno di una transazione ADO.NET.<br/>
		/// 	<br/>
		/// 	[1] Chiamato "Posizione ordine di produzione di manodopera", nell'editor delle commesse.<br/>
		/// 	[2] Chiamato "Fornitore approvato per manodopera", nell'editor delle commesse.
		/// </summary>
		/// <param name="session">Descrittore della sessione dell'utente</param>
		/// <param name="docEntry">Chiave primaria del documento</param>
		public virtual void RemoveUnreferencedProdOrderOperationsAndRelatedResourceRequirementsAndSuppliers(BxDBConnectionParams session, int docEntry) {
			using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule()) {
				// The inner method runs inside this transaction so that all the deletes either
				// commit together or roll back together.
				using (BxIADONETTransaction tx = StartADONETTransaction(dal, session)) {
					try {
						RemoveUnreferencedProdOrderOperationsAndRelatedResourceRequirementsAndSuppliersInner(session, dal, tx, docEntry);

						tx.Commit();
					}
					catch (Exception e) {
						tx.Rollback();
						// The exception is wrapped with the same message after rollback, and the
						// original is kept as the inner exception.
						throw new Exception(e.Message, e);
					}
				}
			}
		}

		/// <summary>
		/// This cleans up product-tree operations in two passes. First it removes child rows whose
		/// operation no longer exists and collects those operation codes. Then it adds operations
		/// no longer referenced by any ITT1 row, and finally deletes every collected operation
		/// together with all of its children.
		/// </summary>
		public virtual void RemoveUnreferencedProdTreeOperationsAndRelatedResourceRequirementsAndSuppliersAndParameters(BxDBConnectionParams session) {
			using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule()) {
				using (BxIADONETTransaction tx = StartADONETTransaction(dal, session)) {
					try {
						// codesToRemove holds child-row codes for one table at a time and is reset
						// for each table. codesToCheck collects operation codes across all tables
						// and is kept without duplicates.
						List<string> codesToRemove = new List<string>();
						List<string> codesToCheck = new List<string>();

						// Parametri

						// prima delle requisiti nel caso ci sia un parametro che richiama un requisito da eseguire start to start
						codesToRemove = new List<string>();

						// Parameters are handled before requirements, because a parameter can
						// refer to a requirement through a start-to-start link.
						using (TxADONETRecordset pars = new TxADONETRecordset(tx, "select Code, U_BXPPTOOI from [@BXPPRODTREEOPERPAR] where U_BXPPTOOI not in (select Code from [@BXPPRODTREEOPER])")) {
							while (!pars.EoF) {
								string s = pars.GetFieldString("Code");
								if (!codesToRemove.Contains(s)) codesToRemove.Add(s);

								s = pars.GetFieldString("U_BXPPTOOI");
								if (!codesToCheck.Contains(s)) codesToCheck.Add(s);
								pars.MoveNext();
							}
						}

						if (codesToRemove.Count > 0) {
							// The collected values are parameter Codes, but they are matched
							// against the operation ID column. This delete therefore only hits
							// rows where the two values coincide, while the delete by operation
							// code further below covers the orphaned operations.
							tx.ExecuteSQL("delete from [@BXPPRODTREEOPERPAR] where " + BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ProductTreeOperationParameters.ProductTreeOperationIDColumn, codesToRemove));
						}

						// Fornitori approvati

						codesToRemove = new List<string>();
						using (TxADONETRecordset sups = new TxADONETRecordset(tx, "select Code, U_BXPBoMOI from [@BXPPRODTREEOPSU] where U_BXPBoMOI not in (select Code from [@BXPPRODTREEOPER])")) {
							while (!sups.EoF) {
								string s = sups.GetFieldString("Code");
								if (!codesToRemove.Contains(s)) codesToRemove.Add(s);

								s = sups.GetFieldString("U_BXPBoMOI");
								if (!codesToCheck.Contains(s)) codesToCheck.Add(s);
								sups.MoveNext();
							}
						}

						if (codesToRemove.Count > 0) {
							tx.ExecuteSQL("delete from [@BXPPRODTREEOPSU] where " + BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ProductTreeOperationSuppliers.ProductTreeOperationIDColumn, codesToRemove));
						}

						// Risorse

						codesToRemove = new List<string>();

						using (TxADONETRecordset reqs = new TxADONETRecordset(tx, "select Code, U_BXPBoMOI from [@BXPPRODTREEREQU] where U_BXPBoMOI not in (select Code from [@BXPPRODTREEOPER])")) {
							while (!reqs.EoF) {
								string s = reqs.GetFieldString("Code");
								if (!codesToRemove.Contains(s)) codesToRemove.Add(s);

								s = reqs.GetFieldString("U_BXPBoMOI");
								if (!codesToCheck.Contains(s)) codesToCheck.Add(s);
								reqs.MoveNext();
							}
						}

						if (codesToRemove.Count > 0) {
							tx.ExecuteSQL("delete from [@BXPPRODTREEREQU] where " + BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ProductTreeOperationResourceRequirements.ProductTreeOperationIDColumn, codesToRemove));
						}

						// Elementi costi di manodopera

						codesToRemove = new List<string>();

						using (TxADONETRecordset opCosts = new TxADONETRecordset(tx, "select Code, U_BXPPrdTO from [@BXPPSMACCCOSTAMOUNT] where U_BXPPrdTO not in (select Code from [@BXPPRODTREEOPER])")) {
							while (!opCosts.EoF) {
								string s = opCosts.GetFieldString("Code");
								if (!codesToRemove.Contains(s)) codesToRemove.Add(s);

								s = opCosts.GetFieldString("U_BXPPrdTO");
								if (!codesToCheck.Contains(s)) codesToCheck.Add(s);
								opCosts.MoveNext();
							}
						}

						if (codesToRemove.Count > 0) {
							tx.ExecuteSQL("delete from [@BXPPSMACCCOSTAMOUNT] where " + BxCoreUtility.ClauseIN(BxPPSDataSet.Me.MaCCCostAmount.ProductTreeOperationColumn, codesToRemove));
						}

						// The list is sorted here because List.BinarySearch below needs a sorted
						// list to give correct results.
						codesToCheck.Sort();

						// Operazioni

						BxPPSDataSet.ProductTreeOperationDataTable dt = tx.QueryDataTable<BxPPSDataSet.ProductTreeOperationDataTable>(" not exists (select * from [ITT1] where [ITT1].U_BXPBxID = [@BXPPRODTREEOPER].Code) ", null);
						foreach (BxPPSDataSet.ProductTreeOperationRow tor in dt) {
							// A negative BinarySearch result means the code is missing. After each
							// insert the list is sorted again to keep it valid for the next
							// search. For example, with [A, C], adding B gives [A, C, B], and
							// sorting restores [A, B, C].
							if (codesToCheck.BinarySearch(tor.Code) < 0) {
								codesToCheck.Add(tor.Code);
								codesToCheck.Sort();
							}
						}

						// When nothing was collected, this whole block is skipped, so no IN clause
						// with an empty list is ever built.
						if (codesToCheck.Count > 0) {
							// Rimuovo i parametri di operazione non referenziati da alcuna operazione
							tx.ExecuteSQL("delete from [@BXPPRODTREEOPERPAR] where " + BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ProductTreeOperationParameters.ProductTreeOperationIDColumn, codesToCheck));

							// Rimuovo il fornitore approvato per ciascuna manodopera rimossa
							tx.ExecuteSQL("delete from [@BXPPRODTREEOPSU] where " + BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ProductTreeOperationSuppliers.ProductTreeOperationIDColumn, codesToCheck));

							// Rimuovo le risorse richieste dalle operazioni rimosse
							tx.ExecuteSQL("delete from [@BXPPRODTREEREQU] where " + BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ProductTreeOperationResourceRequirements.ProductTreeOperationIDColumn, codesToCheck));

							// Rimuovo gli elementi di costo
							tx.ExecuteSQL("delete from [@BXPPSMACCCOSTAMOUNT] where " + BxCoreUtility.ClauseIN(BxPPSDataSet.Me.MaCCCostAmount.ProductTreeOperationColumn, codesToCheck));

							// Rimuovo quelle non referenziate
							tx.ExecuteSQL("delete from [@BXPPRODTREEOPER] where " + BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ProductTreeOperation.CodeColumn, codesToCheck));
						}

						tx.Commit();
					}
					catch (Exception e) {
						tx.Rollback();
						throw new Exception(e.Message, e);
					}
				}
			}
		}

		/// <summary>
		/// This frees capacity held by production orders that OWOR reports as cancelled (Status 'C'),
		/// considering only allocations of type 2.
		/// </summary>
		public virtual void FreeAllocationsRemoveCapacitySegments(BxDBConnectionParams session) {
			using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule()) {
				using (BxIADONETTransaction tx = StartADONETTransaction(dal, session)) {
					try {
						// The segments are released before the allocations are deleted, because
						// this update finds the segments through the allocation codes that the
						// next statement removes.
						tx.ExecuteSQL("UPDATE [@BXPRESCAPSEG] SET [@BXPRESCAPSEG].U_BXPIsFre = 'Y' , [@BXPRESCAPSEG].U_BXPResAC = NULL WHERE [@BXPRESCAPSEG].U_BXPResAC IN (SELECT Code FROM [@BXPRESALLOCATION] WHERE U_BXPAlTyp = 2 AND U_BXPPrODE IN (SELECT DocEntry FROM OWOR WHERE Status = 'C'))");
						tx.ExecuteSQL("DELETE FROM [@BXPRESALLOCATION] WHERE U_BXPAlTyp = 2 AND U_BXPPrODE IN (SELECT DocEntry FROM OWOR WHERE Status = 'C')");

						tx.Commit();
					}
					catch (Exception e) {
						tx.Rollback();
						throw new Exception(e.Message, e);
					}
				}
			}
		}

		/// <summary>
		/// 	Carica nel DataSet il parametro di manodopera richiesto dalla chiave
		/// </summary>
		/// <param name="session" type="BxDBConnectionParams">
		/// 	<para>
		/// 		Informazioni sulla sessione utente (o processo) per cui operare.
		/// 	</para>
		/// </param>
		/// <param name="opParCode" type="string">
		/// 	<para>
		/// 		Codice del parametro di manodopera da cercare
		/// 	</para>
		/// </param>
		/// <returns cref="BxPPSDataSets.BxPPSDataSet.ManufacturingOperationParametersRow">
		/// 	<para>
		/// 		Riga contenente il parametro cercato, se trovato, nullo altrimenti
		/// 	</para>
		/// </returns>
		public virtual BxPPSDataSet.ManufacturingOperationParametersRow OperationParametersGetByKey(BxDBConnectionParams session, string opParCode) {
			return OperationParametersGetByKey(session, opParCode, false);
		}

		/// <summary>
		/// 	Carica nel DataSet il parametro di manodopera richiesto dalla chiave
		/// </summary>
		/// <param name="session" type="BxDBConnectionParams">
		/// 	<para>
		/// 		Informazioni sulla sessione utente (o processo) per cui operare.
		/// 	</para>
		/// </param>
		/// <param name="opParCode" type="string">
		/// 	<para>
		/// 		Codice del parametro di manodopera da cercare
		/// 	</para>
		/// </param>
		/// <param name="withDeleted">
		/// 	<para>
		/// 		Se includere nella ricerca anche record contrassegnati come eliminati nel database
		/// 	</para>
		/// </param>
		/// <returns cref="BxPPSDataSets.BxPPSDataSet.ManufacturingOperationParametersRow">
		/// 	<para>
		/// 		Riga contenente il parametro cercato, se trovato, nullo altrimenti
		/// 	</para>
		/// </returns>
		public virtual BxPPSDataSet.ManufacturingOperationParametersRow OperationParametersGetByKey(BxDBConnectionParams session, string opParCode, bool withDeleted) {
			using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule()) {
				using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session)) {
					try {
						string whereClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ManufacturingOperationParameters.CodeColumn, opParCode);
						// Unless deleted rows are requested, rows flagged as deleted are excluded,
						// so by default a flagged parameter reads as not found.
						if (!withDeleted) whereClause += " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ManufacturingOperationParameters.IsDeletedColumn, false);

						BxPPSDataSet.ManufacturingOperationParametersDataTable dt = tx.QueryDataTable<BxPPSDataSet.ManufacturingOperationParametersDataTable>(whereClause, null);

						// Commit is called even though the transaction is read-only, which closes
						// it before the result is returned.
						tx.Commit();

						// The row is returned only when exactly one row matches. Zero matches and
						// duplicate matches both return null.
						if (dt.Count == 1) return dt[0];

						return null;
					}
					catch (Exception e) {
						tx.Rollback();
						throw new Exception(e.Message, e);
					}
				}
			}
		}

		public virtual BxPPSDataSet.ManufacturingOperationParametersDataTable OperationParametersGetByOperationCode(BxDBConnectionParams session, string operationCode) {
			return OperationParametersGetByOperationCode(session, operationCode, false);
		}

		/// <summary>
		/// 	Fornisce i valori di tutti i parametri associati a un'operazione di manodopera, se esistenti, altrimenti restituisce il set vuoto
		/// </summary>
		/// <param name="session" type="BxDBConnectionParams">
		/// 	<para>
		/// 		Informazioni sulla sessione utente (o processo) per cui operare.
		/// 	</para>
		/// </param>
		/// <param name="operationCode" type="string">
		/// 	<para>
		/// 		Codice dell'operazione di cui trovare i parametri
		/// 	</para>
		/// </param>
		/// <param name="withDeleted">
		/// 	<para>
		/// 		Se includere nella ricerca anche record contrassegnati come eliminati nel database
		/// 	</para>
		/// </param>
		/// <returns cref="BxPPSDataSets.BxPPSDataSet.ManufacturingOperationParametersDataTable">
		/// 	<para>
		/// 		Elenco dei parametri di manodopera associati all'operazione, altrimenti vuoto.
		/// 	</para>
		/// </returns>
		public virtual BxPPSDataSet.ManufacturingOperationParametersDataTable OperationParametersGetByOperationCode(BxDBConnectionParams session, string operationCode, bool withDeleted) {
			using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule()) {
				using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session)) {
					try {
						string whereClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ManufacturingOperationParameters.OperationCodeColumn, operationCode);
						// Without withDeleted, parameters flagged as deleted are left out. When
						// nothing matches, the result is an empty table.
						if (!withDeleted) whereClause += " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ManufacturingOperationParameters.IsDeletedColumn, false);

						BxPPSDataSet.ManufacturingOperationParametersDataTable dt = tx.QueryDataTable<BxPPSDataSet.ManufacturingOperationParametersDataTable>(whereClause, null);

						tx.Commit();

						return dt;
					}
					catch (Exception e) {
						tx.Rollback();
						throw new Exception(e.Message, e);
					}
				}
			}
		}

		/// <summary>
		/// 	Fornisce i valori di tutti i tipi di parametri di manodopera, che sono presenti nel sistema.
		/// </summary>
		/// <param name="session" type="BxDBConnectionParams">
		/// 	<para>
		/// 		Informazioni sulla sessione utente (o processo) per cui operare.
		/// 	</para>
		/// </param>
		/// <returns cref="BxPPSDataSets.BxPPSDataSet.OperationParameterTypesDataTable">
		/// 	<para>
		/// 		Elenco di tutti i parametri di manodopera disponibili o un elenco vuoto
		/// 	</para>
		/// </returns>
		public virtual BxPPSDataSet.OperationParameterTypesDataTable OperationParameterTypesQueryAll(BxDBConnectionParams session) {
			using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule()) {
				using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session)) {
					try {
						// Passing null for both the filter and the sort order reads every
						// parameter type in the order the data layer returns them.
						BxPPSDataSet.OperationParameterTypesDataTable dt = tx.QueryDataTable<BxPPSDataSet.OperationParameterTypesDataTable>(null, null);

						tx.Commit();
						return dt;
					}
					catch (Exception e) {
						tx.Rollback();
						throw new Exception(e.Message, e);
					}
				}
			}
		}

		/// <summary>
		/// 	Fornisce il dettaglio di un tipo di parametro di manodopera, noto a chiave.
		/// </summary>
		/// <param name="session" type="BxDBConnectionParams">
		/// 	<para>
		/// 		Informazioni sulla sessione utente (o processo) per cui operare.
		/// 	</para>
		/// </param>
		/// <param name="code" type="string">
		/// 	<para>
		/// 		Codice chiave del tipo di parametro di manodopera cercato
		/// 	</para>
		/// </param>
		/// <returns cref="BxPPSDataSets.BxPPSDataSet.OperationParameterTypesRow">
		/// 	<para>
		/// 		Parametro di manodopera cercato se esistente, nullo altrimenti.
		/// 	</para>
		/// </returns>
		public virtual BxPPSDataSet.OperationParameterTypesRow OperationParameterTypeGetByKey(BxDBConnectionParams session, string code) {
			using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule()) {
				using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session)) {
					try {
						string whereClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.OperationParameterTypes.CodeColumn, code);
						
						BxPPSDataSet.OperationParameterTypesDataTable dt = tx.QueryDataTable<BxPPSDataSet.OperationParameterTypesDataTable>(whereClause, null);

						tx.Commit();

						// Unlike the operation-parameter lookup, this returns the first row
						// whenever at least one row matches.
						if (dt.Count > 0) return dt[0];

						return null;
					}
					catch (Exception e) {
						tx.Rollback();
						throw new Exception(e.Message, e);
					}
				}
			}
		}

		public virtual BxPPSDataSet.OperationResourceRequirementsDataTable OperationResourceRequirementsQueryForResourceFeature(BxDBConnectionParams session, string resourceFeatureCode) {
			using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule()) {
				using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session)) {
					try {
						string whereClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.OperationResourceRequirements.FeatureColumn, resourceFeatureCode);
						
						// The query goes through the transactional helper so that the transient
						// fields are filled in, just as they are for
						// OperationResourceRequirementsQuery.
						BxPPSDataSet.OperationResourceRequirementsDataTable dt = OperationResourceRequirementsQueryInTransaction(dal, tx, whereClause, null);

						tx.Commit();
						return dt;
					}
					catch (Exception e) {
						tx.Rollback();
						// Unlike the other methods, this one replaces the message with a fixed
						// text and keeps the original exception only as the inner exception.
						throw new Exception("Exception occured in OperationResourceRequirementsQuery", e);
					}
				}
			}
		}

		public virtual BxPPSDataSet.OperationResourceRequirementsDataTable OperationResourceRequirementsQuery(BxDBConnectionParams session, string where, string orderBy) {
			using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule()) {
				using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session)) {
					try {
						BxPPSDataSet.OperationResourceRequirementsDataTable dt = OperationResourceRequirementsQueryInTransaction(dal, tx, where, orderBy);

						tx.Commit();
						return dt;
					}
					catch (Exception e) {
						tx.Rollback();
						throw new Exception("Exception occured in OperationResourceRequirementsQuery", e);
					}
				}
			}
		}

		/// <summary>
		/// The caller owns the transaction: this method neither commits nor rolls back.
		/// </summary>
		public virtual BxPPSDataSet.OperationResourceRequirementsDataTable OperationResourceRequirementsQueryInTransaction(BxPPSDALModule dal, BxIDALTransaction tx, string where, string orderBy) {
			BxPPSDataSet.OperationResourceRequirementsDataTable dt = tx.QueryDataTable<BxPPSDataSet.OperationResourceRequirementsDataTable>(where, orderBy);

			// The transient fields are set while the transaction is still open, so they can be
			// computed with the same dal and tx.
			OperationResourceRequirementsSetTransientFields(dal, tx, dt);

			return dt;
		}

		public virtual BxPPSDataSet.MRPScenarioWarehousesDataTable MRPScenarioWarehousesQuery(BxDBConnectionParams session, string where) {
			using (BxPPSDALModule dal = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule()) {
				using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dal, session)) {
					try {
						// The where string is passed through unchanged, and a null value reads all
						// rows.
						BxPPSDataSet.MRPScenarioWarehousesDataTable dt = tx.QueryDataTable<BxPPSDataSet.MRPScenarioWarehousesDataTable>(where, null);

						tx.Commit();
						return dt;
					}
					catch (Exception e) {
						tx.Rollback();
						throw new Exception(e.Message, e);
					}
				}
			}
		}
	}
}
