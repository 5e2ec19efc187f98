/*
 * Records receipts from production for production order lines, then links the business layer to an
 * optional PMX extra database. Each receipt method opens a DAL module, a read-only ADO.NET
 * transaction for lookups and, inside it, an SBO DI API transaction for writes. For outsourced
 * lines it raises completed or rejected counters on production orders, lines, operations and
 * purchase order line products, and creates default serials or batches when the request has none.
 * It then passes the lines to the DAL to create the receipt document. The PMX members find the
 * extra database name once, look up stored procedure names on demand, and call those procedures
 * through sessions opened on that database.
 */
using System;
using System.Data;
using BxLibCore;
using BxPPS_BLL;
using BxPPS_DAL;
using BxPPSDALModules;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using BxDALInterfaces;
using BxDALforADONET;
using BxPPSLocalization;
using BxDALforSBODIAPI;
using SAPbobsCOM;
using static BxPPSDataSets.BxPPSDataSet;
using static BxPPSDataSets.DataObjects.BxPPSDataObjectSet;

namespace TorveRex
{
	public partial class BxPPSBLLModule : BxBLLModule
	{
		// Receipt from production for main product of production order.
		public virtual void ReceiptFromProductionMainProduct(
			BxDBConnectionParams session, ReceiptFromProductionLineRequestDataTable lines,
			IssueReceiptLineSerialBatchRequestDataTable serialsBatches, IssueReceiptLineBinLocationRequestDataTable binLocations,
			string purchaseOrderLineExtCode,
			DateTime docDate, string ref2, string comments, string journalMemo, bool throwExceptionOnError, out string errorMessage)
		{
			// A missing serial/batch table is replaced by an empty one, so the lookup and default
			// generation below can read it and append rows to it.
			errorMessage = null;
			if (serialsBatches == null)
				serialsBatches = BxPPSDataSet.Me.NewIssueReceiptLineSerialBatchRequestDataTable();

			// The read-only ADO.NET transaction serves all lookups and wraps the SBO transaction
			// that writes. The inner transaction commits first. If anything inside it throws, it
			// is rolled back and rethrown, which then rolls back the ADO.NET transaction too.
			using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxIADONETTransaction atx = StartADONETReadOnlyTransaction(dalModule, session))
				{
					try
					{
						using (BxISBODITransaction tx = StartSBODITransaction(dalModule, session, false))
						{
							try
							{
								// The purchase order number keeps the null-int marker when no
								// extension code is given or no extension row matches; either way
								// it is passed on to the DAL receipt call.
								int purchaseOrderDocNum = BxCoreUtility.NULL_Int;
								if (!BxCoreUtility.IsEmpty(purchaseOrderLineExtCode))
								{
									// Get Purchase order document number.
									string where = ClauseEQ(BxPPSDataSet.Me.PurchaseOrderLineExtension.CodeColumn, purchaseOrderLineExtCode);
									PurchaseOrderLineExtensionRow purchaseOrderExtRow = dalModule.PurchaseOrderLineExtensionQuery(atx, where, null);
									if (purchaseOrderExtRow != null)
										purchaseOrderDocNum = purchaseOrderExtRow.PurchaseOrderDocNum;
								}

								// Go through given lines and decide which of them are from outsourcing and which are regular receipts from production.
								foreach (ReceiptFromProductionLineRequestRow line in lines)
								{
									ProductionOrders_LinesObjectRow prodOrderLine;
									ProductionOrderOperationObjectRow prodOrderOper;
									PurchaseOrderLineProductsDataTable purchaseOrderProducts;
									PurchaseOrderLineProductsRow purchaseOrderProduct;

									// Get production order absolute entry.
									string where = ClauseEQ(BxPPSDataSet.Me.ProductionOrders.AbsoluteEntrySBOColumn, line.ProductionOrderDocEntryTrans);
									// The production order is found by matching its SBO absolute
									// entry to the line's ProductionOrderDocEntryTrans.
									ProductionOrdersObjectRow prodOrder = dalModule.ProdOrderQuery(atx, where, null);

									// Only outsourced lines touch outsourcing counters and
									// purchase order products; in-house lines go straight to the
									// DAL receipt with their doc entry set.
									if (line.IsFromOutsourcingTrans)
									{
										where = ClauseEQ(BxPPSDataSet.Me.PurchaseOrderLineProducts.CodeColumn, line.PurchaseOrderLineProductCodeTrans);
										purchaseOrderProducts = atx.QueryDataTable<PurchaseOrderLineProductsDataTable>(where, null);

										// Get production line of the last operation.
										prodOrderLine = dalModule.ProdOrderLineGetLastOperationForDocEntry(atx, prodOrder.AbsoluteEntrySBO);

										where = ClauseEQ(BxPPSDataSet.Me.ProductionOrderOperation.CodeColumn, prodOrderLine.BxID);
										prodOrderOper = dalModule.ProdOrderOperationQuery(atx, where, null);

										// Check that we have found purchase order line product.
										if (purchaseOrderProducts == null || purchaseOrderProducts.Count == 0)
											throw new Exception(L.NoPurchaseOrderLineProductFoundForFilterFormat(where));
										else if (purchaseOrderProducts.Count > 1)
											throw new Exception(L.MoreThanOnePurchaseOrderLineProductFoundForFilterFormat(where));

										// The checks above leave exactly one purchase order line
										// product here.
										purchaseOrderProduct = purchaseOrderProducts[0];

										// Get data about current receipt product.
										ItemsRow item = ItemsGetByItemCode_InTX(atx, prodOrder.ItemNoSBO, true);

										// A one-element list, because the DAL quantity update
										// takes a list of lines.
										ProductionOrders_LinesObjectList lines2 = new ProductionOrders_LinesObjectList { prodOrderLine };
										ProductionOrderOperationDataTable opers;
										ProductionOrderOperationRow newOper;

										// Defaults are generated only for batch- or serial-managed
										// items, and only when no request row has a
										// ReceiveFromProductionLineReqCodeTrans equal to this
										// line's Code. If two rows for the line are given, nothing
										// is generated. Generated rows go into serialsBatches, so
										// the DAL receipt call receives them as well.
										if (item.ManageBatchNumbersSBO || item.ManageSerialNumbersSBO)
										{
											// Check if the serial batch for the receipt line are already given.
											bool hasSerialBatches = false;
											foreach (IssueReceiptLineSerialBatchRequestRow serialBatch in serialsBatches)
											{
												if (serialBatch.ReceiveFromProductionLineReqCodeTrans == line.Code)
												{
													hasSerialBatches = true;
													break;
												}
											}

											// If serial batches aren't given, then create default serial batches.
											if (!hasSerialBatches)
												GenerateSerialBatchQuantitiesForProductFromUserQuery_Outsourcing(atx, item, line.RejectedTrans,
													serialsBatches, purchaseOrderProduct, line.QuantityTrans, line.Code, null,
													BxPPS_BLLModulesManager.Get(session).GetSequenceService());
										}

										// Don't check serial batch quantities here. This check will be done later.

										// Set product quantities.
										if (!line.RejectedTrans)
										{
											prodOrder.CompletedOutsourcedQuantity += line.QuantityTrans;
											purchaseOrderProduct.QuantityReceived += line.QuantityTrans;
											prodOrderOper.CompletedQuantity += line.QuantityTrans;
											prodOrderLine.CompletedOutsourcedQuantity += line.QuantityTrans;
										}
										else
										{
											prodOrder.RejectedOutsourcedQuantity += line.QuantityTrans;
											prodOrderOper.RejectedQuantity += line.QuantityTrans;
											prodOrderLine.RejectedOutsourcedQuantity += line.QuantityTrans;
										}

										// Update completed and rejected quantities in production order, in SBO for outsourcing, in ADO table for outsourcing and operation.
										dalModule.ProdOrderUpdateCompletedAndRejectedOutsourcedQuantity(tx, prodOrder);
										dalModule.ProdOrderLineUpdateCompletedAndRejectedQuantities(tx, lines2);

										// The operation's properties are copied into a new row of
										// a one-row operation table, and its row state is set
										// through SetRowStateAddedOrModified, so UpdateUserTable
										// can save it.
										opers = BxPPSDataSet.Me.NewProductionOrderOperationDataTable();
										newOper = opers.NewProductionOrderOperationRow();
										prodOrderOper.SaveToDataRowWithAllProperties(newOper);
										opers.AddProductionOrderOperationRow(newOper);
										BxCoreUtility.SetRowStateAddedOrModified(newOper, true);
										tx.UpdateUserTable(opers);

										tx.UpdateUserTable(purchaseOrderProducts);

									}

									// Pass document entry to inner method.
									line.ProductionOrderDocEntryTrans = prodOrder.AbsoluteEntrySBO;
								}

								// The receipt document is created in the same SBO transaction,
								// using the receipt numbering series. This call is the only place
								// that can set errorMessage.
								dalModule.ReceiptFromProductionMainProduct(tx, lines, serialsBatches, binLocations, purchaseOrderDocNum,
									docDate, ref2, comments, journalMemo, throwExceptionOnError, out errorMessage, GetDocumentNumberingSeries_ReceiptFromProduction(tx));

								// Committing SBO before ADO.NET means the read-only transaction
								// closes only after all writes have succeeded.
								tx.Commit();
							}
							catch (Exception ex)
							{
								tx.Rollback();
								// The wrapper message names the SBO stage; the outer catch adds an
								// ADO stage message around it.
								throw new Exception("Error in ReceiptFromProductionMainProduct (SBO)", ex);
							}
						}

						atx.Commit();
					}
					catch (Exception ex)
					{
						atx.Rollback();
						throw new Exception("Error in ReceiptFromProductionMainProduct (ADO)", ex);
					}
				}
			}
		}

		// Receipt from production of products made in house.
		public virtual void ReceiptFromProductionByOrUfProductInHouse(BxDBConnectionParams session, ReceiptFromProductionLineRequestDataTable lines,
			IssueReceiptLineSerialBatchRequestDataTable serialsBatches, IssueReceiptLineBinLocationRequestDataTable binLocations,
			DateTime docDate, string ref2, string comments, string journalMemo, bool throwExceptionOnError, out string errorMessage)
		{
			// Forcing every line to in-house makes the shared method skip all outsourcing updates.
			// No purchase order extension code is passed, so the document number stays the
			// null-int marker.
			foreach (ReceiptFromProductionLineRequestRow line in lines)
			{
				line.IsFromOutsourcingTrans = false;
			}

			ReceiptFromProductionByOrUfProduct(session, lines, serialsBatches, binLocations, null, docDate, ref2, comments, journalMemo, throwExceptionOnError, out errorMessage);
		}

		// Receipt from production of outsourced products.
		public virtual void ReceiptFromProductionByOrUfProductOutsourced(BxDBConnectionParams session, ReceiptFromProductionLineRequestDataTable lines,
			IssueReceiptLineSerialBatchRequestDataTable serialsBatches, IssueReceiptLineBinLocationRequestDataTable binLocations,
			string purchaseOrderLineExtCode,
			DateTime docDate, string ref2, string comments, string journalMemo, bool throwExceptionOnError, out string errorMessage)
		{
			// Forcing every line to outsourced means each one must match exactly one purchase
			// order line product, or the shared method throws.
			foreach (ReceiptFromProductionLineRequestRow line in lines)
			{
				line.IsFromOutsourcingTrans = true;
			}

			ReceiptFromProductionByOrUfProduct(session, lines, serialsBatches, binLocations, purchaseOrderLineExtCode, docDate, ref2, comments, journalMemo, throwExceptionOnError, out errorMessage);
		}

		/// <summary>
		/// Shared receipt path for lines identified by production order line ID rather than by
		/// production order. Unlike ReceiptFromProductionMainProduct, it writes every line's
		/// quantities back, and for outsourced lines it uses the operation that the line itself
		/// references.
		/// </summary>
		public virtual void ReceiptFromProductionByOrUfProduct(BxDBConnectionParams session, ReceiptFromProductionLineRequestDataTable lines,
			IssueReceiptLineSerialBatchRequestDataTable serialsBatches, IssueReceiptLineBinLocationRequestDataTable binLocations,
			string purchaseOrderLineExtCode,
			DateTime docDate, string ref2, string comments, string journalMemo, bool throwExceptionOnError, out string errorMessage)
		{
			errorMessage = null;
			if (serialsBatches == null)
				serialsBatches = BxPPSDataSet.Me.NewIssueReceiptLineSerialBatchRequestDataTable();

			using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxIADONETTransaction atx = StartADONETReadOnlyTransaction(dalModule, session))
				{
					try
					{
						using (BxISBODITransaction tx = StartSBODITransaction(dalModule, session, false))
						{
							try
							{
								int purchaseOrderDocNum = BxCoreUtility.NULL_Int;
								if (!BxCoreUtility.IsEmpty(purchaseOrderLineExtCode))
								{
									// Get Purchase order document number.
									string where = ClauseEQ(BxPPSDataSet.Me.PurchaseOrderLineExtension.CodeColumn, purchaseOrderLineExtCode);
									PurchaseOrderLineExtensionRow purchaseOrderExtRow = dalModule.PurchaseOrderLineExtensionQuery(atx, where, null);
									if (purchaseOrderExtRow != null)
										purchaseOrderDocNum = purchaseOrderExtRow.PurchaseOrderDocNum;
								}

								// Go through given lines and decide which of them are from outsourcing and which are regular receipts from production.
								foreach (ReceiptFromProductionLineRequestRow line in lines)
								{
									// Get product catalog details and set doc entry, doc line, and is from outsourcing flag.
									string where = ClauseEQ(
										BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn,
										line.ProductionOrderProductLineIDTrans);
									// The line is loaded by its BxID. Its doc entry, SBO line
									// number and issue method are copied onto the request line so
									// the DAL receipt call can address the SBO production order
									// line.
									ProductionOrders_LinesObjectRow prodOrderLine = dalModule.ProdOrderLineQuery(atx, where, null);
									line.ProductionOrderDocEntryTrans = prodOrderLine.DocumentAbsoluteEntrySBO;
									line.ProductionOrderDocLineTrans = prodOrderLine.LineNumberSBO;
									line.IssueMethodTrans = prodOrderLine.ProductionOrderIssueTypeSBO;

									if (line.IsFromOutsourcingTrans)
									{
										where = ClauseEQ(BxPPSDataSet.Me.PurchaseOrderLineProducts.CodeColumn, line.PurchaseOrderLineProductCodeTrans);
										PurchaseOrderLineProductsDataTable purchaseOrderProducts = atx.QueryDataTable<PurchaseOrderLineProductsDataTable>(where, null);

										// Get production order operation of the line.
										where = ClauseEQ(BxPPSDataSet.Me.ProductionOrderOperation.CodeColumn, prodOrderLine.OperationReference);
										// The operation comes from the line's OperationReference,
										// not from the last operation of the order.
										ProductionOrderOperationObjectRow prodOrderOper = dalModule.ProdOrderOperationQuery(atx, where, null);

										if (purchaseOrderProducts == null || purchaseOrderProducts.Count == 0)
											throw new Exception(L.NoPurchaseOrderLineProductFoundForFilterFormat(where));
										else if (purchaseOrderProducts.Count > 1)
											throw new Exception(L.MoreThanOnePurchaseOrderLineProductFoundForFilterFormat(where));

										// Get data about current receipt product.
										ItemsRow productCatalogItem = ItemsGetByItemCode_InTX(atx, line.ProductCodeTrans, true);

										// The default serial/batch rule is the same as for the
										// main product, but it uses the line's ProductCodeTrans
										// item instead of the order's item.
										if (productCatalogItem.ManageBatchNumbersSBO || productCatalogItem.ManageSerialNumbersSBO)
										{
											// Check if the serial batch for the receipt line are already given.
											bool hasSerialBatches = false;
											foreach (IssueReceiptLineSerialBatchRequestRow serialBatch in serialsBatches)
											{
												if (serialBatch.ReceiveFromProductionLineReqCodeTrans == line.Code)
												{
													hasSerialBatches = true;
													break;
												}
											}

											// If serial batches aren't given, then create default serial batches.
											if (!hasSerialBatches)
												GenerateSerialBatchQuantitiesForProductFromUserQuery_Outsourcing(atx, productCatalogItem, line.RejectedTrans,
													serialsBatches, purchaseOrderProducts[0], line.QuantityTrans, line.Code, null,
													BxPPS_BLLModulesManager.Get(session).GetSequenceService());
										}

										// Don't check serial batch quantities here. This check will be done later.

										// Set product quantities.
										if (!line.RejectedTrans)
										{
											prodOrderLine.CompletedOutsourcedQuantity += line.QuantityTrans;
											purchaseOrderProducts[0].QuantityReceived += line.QuantityTrans;
											if (prodOrderLine.ProductTypeTrans == VVProductTypeEnum.Outbound)
												prodOrderOper.CompletedQuantity += line.QuantityTrans;
											prodOrderLine.CompletedQuantity += line.QuantityTrans;
										}
										else
										{
											prodOrderLine.RejectedOutsourcedQuantity += line.QuantityTrans;
											if (prodOrderLine.ProductTypeTrans == VVProductTypeEnum.Outbound)
												prodOrderOper.RejectedQuantity += line.QuantityTrans;
										}

										// The purchase order product table is saved before the
										// operation row, both inside the SBO transaction.
										tx.UpdateUserTable(purchaseOrderProducts);

										ProductionOrderOperationDataTable opers = BxPPSDataSet.Me.NewProductionOrderOperationDataTable();
										ProductionOrderOperationRow newOper = opers.NewProductionOrderOperationRow();
										prodOrderOper.SaveToDataRowWithAllProperties(newOper);
										opers.AddProductionOrderOperationRow(newOper);
										BxCoreUtility.SetRowStateAddedOrModified(newOper, true);
										tx.UpdateUserTable(opers);
									}

									// This runs for every line, so lines that are not outsourced
									// are written back with their quantities as loaded.
									ProductionOrders_LinesObjectList lines2 = new ProductionOrders_LinesObjectList { prodOrderLine };
									dalModule.ProdOrderLineUpdateCompletedAndRejectedQuantities(tx, lines2);
								}

								// Here errorMessage is passed by ref, so the null set at the start
								// stays unless the DAL changes it.
								dalModule.ReceiptFromProductionByOrUfProduct(tx, lines, serialsBatches, binLocations, purchaseOrderDocNum,
									docDate, ref2, comments, journalMemo, throwExceptionOnError, ref errorMessage, GetDocumentNumberingSeries_ReceiptFromProduction(tx));

								tx.Commit();
							}
							catch (Exception ex)
							{
								tx.Rollback();
								// The rethrown message comes from FormatException of the caught
								// exception instead of fixed stage text.
								throw new Exception(BxCoreUtility.FormatException(ex), ex);
							}
						}

						atx.Commit();
					}
					catch (Exception ex)
					{
						atx.Rollback();
						throw new Exception(BxCoreUtility.FormatException(ex), ex);
					}
				}
			}
		}


		#region PMX database integration

		/// <summary>
		/// The first read runs the existence check; later reads return the cached name without
		/// querying again.
		/// </summary>
		public string PMXExtraDbName
		{
			get
			{
				if (!myExtraDbChecked)
					CheckPMXExtraDbName();

				return myExtraDbName;
			}
		}

		/// <summary>
		/// PMX counts as enabled only when a non-empty extra database name was found; both PMX_
		/// procedure callers return early otherwise.
		/// </summary>
		public bool PMXInterfaceEnabled { get { return !BxCoreUtility.IsEmpty(PMXExtraDbName); } }

		/// <summary>
		/// Runs on its own ADO.NET transaction over DBConnectionParams. It first asks whether
		/// PMX_EXDB exists and only then reads ExtraDb as a scalar. If the table is missing,
		/// myExtraDbName is not assigned here.
		/// </summary>
		protected void CheckPMXExtraDbName()
		{
			using (BxADONETTransaction tx = new BxADONETTransaction(DBConnectionParams, false))
			{
				try
				{
					string queryText = GetTableExistsQueryString("PMX_EXDB");
					bool tableExists;
					using (BxSqlCommand command = new BxSqlCommand(queryText, tx))
					{
						tableExists = BxCoreUtility.ToInt(command.ExecuteScalar()) == 1;
					}

					// The flag is set once the existence query has run, so a missing table is not
					// checked again on later reads.
					myExtraDbChecked = true;

					if (tableExists)
					{
						queryText = "SELECT \"ExtraDb\" FROM \"PMX_EXDB\"";
						using (BxSqlCommand command = new BxSqlCommand(queryText, tx))
						{
							myExtraDbName = BxCoreUtility.ToString(command.ExecuteScalar());
						}
					}
				}
				catch (Exception ex)
				{
					tx.Rollback();
					throw new Exception(ex.Message, ex);
				}
			}
		}

		/// <summary>
		/// On HANA it counts M_TABLES rows for the company schema and table name. Otherwise IF
		/// EXISTS returns 1 or 0 by table name in any schema. The caller treats only a result of 1
		/// as present.
		/// </summary>
		private string GetTableExistsQueryString(string tableName)
		{
			if (BxCoreUtility.DBTYPE_HANA)
				return string.Format("SELECT COUNT(*) FROM \"M_TABLES\" WHERE \"SCHEMA_NAME\" = {0} AND \"TABLE_NAME\" = {1};",
									 BxCoreUtility.ToSQLString(DBConnectionParams.CompanyDB),
									 BxCoreUtility.ToSQLString(tableName));
			else
				return string.Format("IF EXISTS(SELECT * FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = {0}) SELECT 1 ELSE SELECT 0",
									 BxCoreUtility.ToSQLString(tableName));
		}

		/// <summary>
		/// The name is cached only once it is non-empty; an empty or null lookup result is queried
		/// again on each access.
		/// </summary>
		protected string ProductionComponentsToConsumeProcedureName
		{
			get
			{
				if (BxCoreUtility.IsEmpty(myProductionComponentsToConsumeProcedureName))
					myProductionComponentsToConsumeProcedureName = QueryPmxProcedureName("PC-ISIC");
				return myProductionComponentsToConsumeProcedureName;
			}
		}

		protected string RemoveLocksForProductionOrderLineProcedureName
		{
			get
			{
				if (BxCoreUtility.IsEmpty(myRemoveLocksForProductionOrderLineProcedureName))
					myRemoveLocksForProductionOrderLineProcedureName = QueryPmxProcedureName("PC-ISRL");
				return myRemoveLocksForProductionOrderLineProcedureName;
			}
		}

		/// <summary>
		/// Takes the parameter value, or the extension default when none is set, for the PRDCTRL
		/// property with the given general parameter code. MAX folds any number of matches into one
		/// row. The result is null when no row comes back.
		/// </summary>
		private string QueryPmxProcedureName(string parameterCode)
		{
			using (BxADONETTransaction tx = new BxADONETTransaction(DBConnectionParams, false))
			{
				try
				{
					string queryText =
						string.Format("SELECT MAX(COALESCE(\"PMX_PAVA\".\"ParameterValue\", \"PMX_EXPA\".\"DefaultValue\")) AS \"SPNAME\" FROM \"PMX_PROP\" " +
									  "INNER JOIN \"PMX_EXPA\" ON \"PMX_EXPA\".\"ExtensionCode\" = \"PMX_PROP\".\"ExtensionCode\" " +
									  "LEFT JOIN \"PMX_PAVA\" ON \"PMX_PAVA\".\"ParameterCode\" = \"PMX_EXPA\".\"Code\" " +
									  "WHERE \"PMX_PROP\".\"Code\" = 'PRDCTRL' AND \"PMX_EXPA\".\"GeneralParameterCode\" = {0};",
									  BxCoreUtility.ToSQLString(parameterCode));
					string result = null;
					using (TxISQLRecordset rs = tx.GetRecordset(queryText))
					{
						if (!rs.EoF)
							result = rs.GetFieldString("SPNAME");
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


		/// <summary>
		/// Reads parameter SCA-CIBP for the property code built as location plus "-&gt;CONS_ALG",
		/// so location T1 gives "T1-&gt;CONS_ALG". The result is 1 when no row matches, and errors
		/// are rethrown with the same message.
		/// </summary>
		public double PMX_GetTankConsumptionCompleteItemBelowPct_InTx(BxIADONETTransaction tx, string storageLocationCode)
		{
			try
			{
				string queryText =
						string.Format("SELECT \"PMX_PAVA\".\"ParameterValue\" AS \"PARAMETERVALUE\" FROM \"PMX_PAVA\" "
										+ "WHERE \"PMX_PAVA\".\"ParameterCode\" = {0} AND \"PMX_PAVA\".\"PropertyCode\" = {1}",
										BxCoreUtility.ToSQLString("SCA-CIBP"),
										BxCoreUtility.ToSQLString(string.Format("{0}->{1}", storageLocationCode, "CONS_ALG")));
				double result = 1;
				using (TxISQLRecordset rs = tx.GetRecordset(queryText))
				{
					if (!rs.EoF)
						result = Convert.ToDouble(rs.GetFieldString("PARAMETERVALUE"));
				}
				return result;
			}
			catch (Exception ex)
			{
				throw new Exception(ex.Message, ex);
			}
		}



		/// <summary>
		/// Returns an empty table when PMX is disabled. Otherwise it opens a session on the extra
		/// database with the caller's server and credentials. The milestone group is read through
		/// the caller's atx, while the procedure runs on the new transaction. Each procedure row
		/// becomes one result row.
		/// </summary>
		public virtual PMXProductionComponentsLineDataTable PMX_GetProductionComponentsToConsume(BxIADONETTransaction atx, int docEntry, int docLine)
		{
			PMXProductionComponentsLineDataTable result = new PMXProductionComponentsLineDataTable();

			if (!PMXInterfaceEnabled)
				return result;

			BxDBConnectionParams session = new BxDBConnectionParams(atx.DBConnectionParams.Server, PMXExtraDbName,
				atx.DBConnectionParams.UserName, atx.DBConnectionParams.Password, atx.DBConnectionParams.Language,
				atx.DBConnectionParams.SAUser, atx.DBConnectionParams.SAPassword);

			using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, session))
				{
					try
					{
						// disable auditing for queries on non-SBO/user tables
						tx.AuditDisable();

						// A negative line number is treated as missing, because no milestone group
						// can be found without it.
						if (docLine < 0)
							throw new Exception(string.Format("Production order line milestone group is missing because line number is empty. Doc entry {0}.", docEntry));

						// get milestone group of current milestone
						string whereClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.LineNumberSBOColumn, docLine);
						whereClause += " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.ProductionOrders_Lines.DocEntryColumn, docEntry);
						ProductionOrders_LinesDataTable prodLines = atx.QueryDataTable<ProductionOrders_LinesDataTable>(whereClause, null);
						// Only the first matching line's milestone group is used; an empty one
						// stops the call before the procedure runs.
						string prodOrderMilestone = prodLines.Count > 0 ? prodLines[0].MilestoneGroup : null;
						if (BxCoreUtility.IsEmpty(prodOrderMilestone))
							throw new Exception(string.Format("Production order line milestone group is empty. Doc entry {0}, line number {1}.",
								docEntry, docLine));

						// execute procedure
						string queryText;
						// HANA uses CALL with a quoted procedure name, other databases use
						// EXECUTE. docEntry is inlined as a number and the milestone is quoted
						// through ToSQLString.
						if (BxCoreUtility.DBTYPE_HANA)
							queryText = string.Format("CALL \"{0}\"({1}, {2});", ProductionComponentsToConsumeProcedureName, docEntry, BxCoreUtility.ToSQLString(prodOrderMilestone)); // @ProductionOrderDocEntry, @ProductionOrderMilestone);
						else
							queryText = string.Format("EXECUTE {0} {1}, {2};", ProductionComponentsToConsumeProcedureName, docEntry, BxCoreUtility.ToSQLString(prodOrderMilestone)); // @productionOrderDocEntry, @productionOrderMilestone;
						using (TxISQLRecordset rs = tx.GetRecordset(queryText))
						{
							int prodCompNameIndex = 1;
							while (!rs.EoF)
							{
								PMXProductionComponentsLineRow newRow = result.NewPMXProductionComponentsLineRow();

								// Code and Name both get a running number "1", "2", … in procedure
								// row order, which keeps the codes unique within the result.
								newRow.Code = newRow.Name = (prodCompNameIndex++).ToString();

								newRow.DocEntryTrans = rs.GetFieldInt("DocEntry");
								newRow.LineNumTrans = rs.GetFieldInt("LineNum");

								newRow.ItemCodeTrans = rs.GetFieldString("ItemCode");
								newRow.BatchTrans = rs.GetFieldString("BatchNumber");
								newRow.Batch2Trans = rs.GetFieldString("InternalBatchNumber");
								newRow.BestBeforeDateTrans = rs.GetFieldDate("BestBeforeDate");
								newRow.LUIDTrans = rs.GetFieldInt("LUID");
								newRow.SSCCTrans = rs.GetFieldString("SSCC");

								newRow.StorageLocationCodeTrans = rs.GetFieldString("LocationCode");
								newRow.QualityStatusCodeTrans = rs.GetFieldString("QualityStatusCode");

								newRow.QuantityTrans = rs.GetFieldDecimal("Quantity");
								newRow.QuantityUom2Trans = rs.GetFieldDecimal("QuantityUom2");

								newRow.ConsummationAlgorithmTrans = rs.GetFieldString("ConsummationAlgorithm");

								result.AddPMXProductionComponentsLineRow(newRow);

								rs.MoveNext();
							}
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
		/// Returns false when PMX is disabled. Otherwise it calls the remove-locks procedure in the
		/// extra database and returns true only when the procedure reports error code 0. A negative
		/// line number is sent as NULL.
		/// </summary>
		public virtual bool PMX_RemoveLocksForProductionOrderLine(BxDBConnectionParams session, int docEntry, int docLineNum)
		{
			if (!PMXInterfaceEnabled)
				return false;

			BxDBConnectionParams pmxExtraSession = new BxDBConnectionParams(session.Server, PMXExtraDbName,
				session.UserName, session.Password, session.Language,
				session.SAUser, session.SAPassword);

			using (BxPPSDALModule dalModule = BxPPS_DALModulesManager.Get(pmxExtraSession).GetDALModule())
			{
				using (BxIADONETTransaction tx = StartADONETReadOnlyTransaction(dalModule, pmxExtraSession))
				{
					try
					{
						// disable auditing for queries on non-SBO/user tables
						tx.AuditDisable();

						bool result = false;

						// On HANA the error code comes back through the @p_error output parameter;
						// if no value is read, the result stays false.
						if (BxCoreUtility.DBTYPE_HANA)
						{
							string queryText = string.Format("CALL \"{0}\"(@p_productionDocEntry, @p_productionLineNum, @p_error, @p_error_message);", RemoveLocksForProductionOrderLineProcedureName); // @productionDocEntry INT, @productionLineNum INT, @error = @resultCode INT OUTPUT, @error_message = @resultErrorMsg  NVARCHAR(256) OUTPUT
							BxSqlCommand command = new BxSqlCommand(queryText, tx);
							command.Parameters.Add("@p_productionDocEntry", docEntry, System.Data.ParameterDirection.Input, DbType.Int32);
							command.Parameters.Add("@p_productionLineNum", (docLineNum < 0) ? (object)DBNull.Value : docLineNum, System.Data.ParameterDirection.Input, DbType.Int32);
							command.Parameters.Add("@p_error", DBNull.Value, System.Data.ParameterDirection.Output, DbType.Int32);
							command.Parameters.Add("@p_error_message", DBNull.Value, System.Data.ParameterDirection.Output, DbType.String, 255);
							command.ExecuteNonQuery();
							object returnValue = command.Parameters.Pairs["@p_error"].Value;
							if (returnValue != null)
							{
								result = Convert.ToInt32(returnValue) == 0;
							}
						}
						else
						{
							// Other databases run one batch that declares the output variables,
							// executes the procedure and selects them as a row. A ResultCode of 0
							// gives true, and no row gives false.
							string queryText = string.Format("DECLARE @resultCode int; DECLARE @resultErrorMsg varchar; EXECUTE {0} {1}, {2}, {3}, {4}; SELECT @resultCode AS ResultCode, @resultErrorMsg AS ResultErrorMsg;",
								RemoveLocksForProductionOrderLineProcedureName, // @productionDocEntry = int, @productionLineNum = int, @resultCode = int OUTPUT, @resultErrorMsg = varchar OUTPUT
								docEntry, (docLineNum < 0) ? "NULL" : BxCoreUtility.IntToString(docLineNum), "@error = @resultCode OUTPUT", "@error_message = @resultErrorMsg OUTPUT");

							using (TxISQLRecordset rs = tx.GetRecordset(queryText))
							{
								if (!rs.EoF)
									result = (BxCoreUtility.ToInt(rs.GetFieldValue("ResultCode")) == 0);
							}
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

		#endregion
	}
}
