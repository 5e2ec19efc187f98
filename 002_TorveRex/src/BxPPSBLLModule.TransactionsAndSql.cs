/*
 * Runs database reads and a few schema checks for one connection, each inside its own short
 * ADO.NET or DI API transaction, and supplies fixed document prefixes and image file names. Most
 * query methods share one shape: get a DAL module for the session, open a transaction (read-only
 * for plain reads), run SQL or a DAL call, commit and return. On any exception they roll back and
 * rethrow a new Exception with the same message that wraps the original. The constructor stores
 * the connection parameters and DAL module; the parameterless transaction starters and
 * GetDALModule use those stored parameters. Every other method works on the session passed to it.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Timers;
using Microsoft.Win32;
using System.Xml;
using System.Xml.Serialization;

using SAPbobsCOM;

using BxLibCore;
using BxLib;
using BxDALInterfaces;
using BxDALforADONET;
using BxDALforSBODIAPI;

using BxPPSDataSets;
using BxPPSDALModules;
using BxPPS_DAL;


using BxPPSLocalization;



namespace TorveRex
{
	public partial class BxPPSBLLModule: BxBLLModule
	{
		
		public BxDBConnectionParams DBConnectionParams 
		{
			get { return myDBConnectionParams; }
		}

		public BxPPSDALModule DAL
		{
			get { return myDAL; }
		}




		private BxDictionary<string, decimal> myDecimalExpressionsCache = new BxDictionary<string, decimal> { };

		
		
		/// <summary>
		/// Stores the connection parameters first, because the next line reads them back through
		/// the DBConnectionParams property to pick the DAL module. It also seeds the counter that
		/// TempCode draws from.
		/// </summary>
		public BxPPSBLLModule(BxDBConnectionParams dbConnectionParams)
		{
			myDBConnectionParams = dbConnectionParams;
			myDAL = BxPPS_DALModulesManager.Get(DBConnectionParams).GetDALModule();
			myTempCode = BxADONETSequenceService.LongToSequenceStatic(1);
		}


		public string TempCode
		{
			get
			{
				// Passes myTempCode by ref so the sequence service can update the stored counter
				// in place. The first character of the sequence string is replaced with '#', which
				// is the marker IsEmptyOrTempCode checks for.
				return "#" + BxADONETSequenceService.IncrementSequenceStatic(ref myTempCode).Substring(1);
			}
		}



		public bool IsEmptyOrTempCode(string code)
		{
			// The short-circuit on IsEmpty keeps code[0] from being read on an empty or null
			// string. Any non-empty code whose first character is '#' counts as temporary, whether
			// TempCode produced it or not.
			return BxCoreUtility.IsEmpty(code) || code[0] == '#';
		}


		/// <summary>
		/// Memoizes resource lookups in the caller's dictionary: the first request for a key reads
		/// the resource manager and stores the answer, and later requests return the stored value.
		/// A key with no resource gets null from ResourceManager.GetString, and that null is cached
		/// as well.
		/// </summary>
		public static string GetTranslatedFieldByKey(string key, BxDictionary<string, string> translatedKeyValuePairs)
		{
			string s = "";
			if (!(translatedKeyValuePairs.TryGetValue(key, out s)))
			{
				//generate
				s = L._resourceManager.GetString(key);
				translatedKeyValuePairs.Add(key, s);
			};
			return s;
		}


		/// <summary>
		/// Reads one decimal-places setting from the first OADM row, choosing the column from
		/// numberType. For example, Price builds "select top 1 PriceDec from OADM". Any type not
		/// listed falls back to QtyDec. If OADM has no rows, the result stays 6.
		/// </summary>
		public virtual int GetDecimalPlaces(BxDBConnectionParams session, BxNumberType numberType)
		{
			int result = 6;
			//following format places
			string fieldName;
			switch (numberType)
			{
				case BxNumberType.Sum:
					fieldName = "SumDec";
					break;
				case BxNumberType.Rate:
					fieldName = "RateDec";
					break;
				case BxNumberType.Measure:
					fieldName = "MeasureDec";
					break;
				case BxNumberType.Price:
					fieldName = "PriceDec";
					break;
				case BxNumberType.Quantity:
					fieldName = "QtyDec";
					break;
				case BxNumberType.Percent:
					fieldName = "PercentDec";
					break;

				default:
					fieldName = "QtyDec";
					break;
			}
			// fieldName always comes from the fixed switch above, never from the caller, so
			// concatenating it into the SQL only ever produces one of six statements.
			string sql = "select top 1 " + fieldName + " from OADM";

			using (BxIADONETTransaction rot = StartADONETReadOnlyTransaction(session))
			{
				try
				{
					using (TxISQLRecordset rst = rot.GetRecordset(sql))
					{
						if (!rst.EoF)
							result = rst.GetFieldInt(fieldName);
					}
					rot.Commit();
					return result;
				}
				catch (Exception ex)
				{
					rot.Rollback();
					throw new Exception(ex.Message, ex);
				}
			}
		}




		/// <summary>
		/// Generic way for use dynamic sql by CRM query
		/// </summary>
		/// <returns></returns>
		public virtual string ExecuteSQLQueryXML(BxDBConnectionParams session, string sql)
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxIADONETTransaction rot = StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{

						string result = "";
						StringBuilder xml = new StringBuilder();
						using (TxISQLRecordset rst = rot.GetRecordset(sql))
						{

							// Field names and values by index are only available on the ADO.NET
							// recordset type, so any other recordset is rejected before anything
							// is written.
							if (!(rst is TxADONETRecordset))
								throw new Exception("Recordset is not ADO.NET!");
							TxADONETRecordset adonetRst = (TxADONETRecordset)rst;


							XmlWriter xtw = XmlWriter.Create(xml);
							xtw.WriteStartElement("Result");

							xtw.WriteStartElement("Fields");
							for (int i = 0; i < adonetRst.FieldCount; i++)
							{
								string fieldName = adonetRst.GetFieldName(i);
								xtw.WriteStartElement("Field");
								xtw.WriteAttributeString("Name", fieldName);
								xtw.WriteEndElement();
							}
							xtw.WriteEndElement();

							xtw.WriteStartElement("Rows");
							while (!rst.EoF)
							{
								xtw.WriteStartElement("Row");
								for (int i = 0; i < adonetRst.FieldCount; i++)
								{
									string value;
									object obj = adonetRst.GetFieldValue(i);
									// WriteElementString with a null value writes an empty Cell
									// element. As a result, a database NULL and an empty string
									// look the same in the output.
									if (obj == null || obj is DBNull)
										value = null;
									else
										value = BxCoreUtility.ToString(obj);
									xtw.WriteElementString("Cell", value);
								}
								xtw.WriteEndElement();

								rst.MoveNext();
							}
							xtw.WriteEndElement();
							xtw.WriteEndElement();
							// The writer is never closed, so this Flush is what pushes the
							// buffered XML into the StringBuilder before it is read below.
							xtw.Flush();
						}

						result = xml.ToString();

						rot.Commit();
						return result;
					}
					catch (Exception ex)
					{
						rot.Rollback();
						throw new Exception(ex.Message, ex);
					}
				}
			}
		}


		/// <summary>
		/// Generic way for use dynamic sql by CRM query
		/// </summary>
		/// <returns></returns>
		public virtual object ExecuteSQLScalar(BxDBConnectionParams session, string sql)
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxIADONETTransaction rot = StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{
						object result = null;

						using (BxSqlCommand cmd = new BxSqlCommand(sql, rot))
						{
							result = cmd.ExecuteScalar();
						}
						rot.Commit();
						return result;
					}
					catch (Exception ex)
					{
						rot.Rollback();
						throw new Exception(ex.Message, ex);
					}
				}
			}
		}


		/// <summary>
		/// Looks up the customer reference of one sales order line by its document entry and line
		/// number. The table and column names come from the dataset schema. If no line matches, the
		/// result is null.
		/// </summary>
		public virtual string SalesOrderLineGetCustomerRefNo(BxDBConnectionParams session, int salesOrderDocEntry, int salesOrderDocLine)
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxIADONETTransaction rot = StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{
						string result = null;
						var sql = "SELECT " + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.SalesOrders_Lines.CustomerRefNoColumn)
							+ " FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.SalesOrders_Lines)
							+ " WHERE " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.SalesOrders_Lines.DocEntrySBOColumn, salesOrderDocEntry)
							+ " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.SalesOrders_Lines.LineNumSBOColumn, salesOrderDocLine);
						using (BxDALInterfaces.TxISQLRecordset rst = rot.GetRecordset(sql))
						{
							if (!rst.EoF)
								result = rst.GetFieldString(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.SalesOrders_Lines.CustomerRefNoColumn));
						}
						rot.Commit();
						return result;
					}
					catch (Exception ex)
					{
						rot.Rollback();
						throw new Exception(ex.Message, ex);
					}
				}
			}
		}


		/// <summary>
		/// Same lookup as SalesOrderLineGetCustomerRefNo, but against the sales quotation lines
		/// table and its own key columns. If no line matches, the result is null.
		/// </summary>
		public virtual string SalesQuotationLineGetCustomerRefNo(BxDBConnectionParams session, int salesQuotationDocEntry, int salesQuotationDocLine)
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxIADONETTransaction rot = StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{
						string result = null;
						var sql = "SELECT " + BxCoreUtility.DBColumnName(BxPPSDataSet.Me.SalesQuotations_Lines.CustomerRefNoColumn)
							+ " FROM " + BxCoreUtility.QDBTableName(BxPPSDataSet.Me.SalesQuotations_Lines)
							+ " WHERE " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.SalesQuotations_Lines.DocEntrySBOColumn, salesQuotationDocEntry)
							+ " AND " + BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.SalesQuotations_Lines.LineNumSBOColumn, salesQuotationDocLine);
						using (BxDALInterfaces.TxISQLRecordset rst = rot.GetRecordset(sql))
						{
							if (!rst.EoF)
								result = rst.GetFieldString(BxCoreUtility.DBColumnName(BxPPSDataSet.Me.SalesQuotations_Lines.CustomerRefNoColumn));
						}
						rot.Commit();
						return result;
					}
					catch (Exception ex)
					{
						rot.Rollback();
						throw new Exception(ex.Message, ex);
					}
				}
			}
		}




		/// <summary>
		/// Query rows of the given user table whose code is in the specified list.
		/// Returns an empty table when no codes are given.
		/// </summary>
		/// <param name="codes"></param>
		/// <returns></returns>
		public virtual DT DataTableQueryByCodes<DT>(BxDBConnectionParams session, List<string> codes)
			where DT : DataTable, BxIUserTable, new()
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxIADONETTransaction rot = StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{
						DT tbl = new DT();
						// With a null or empty code list the database is not queried at all, and
						// the freshly constructed empty table is returned. Otherwise the table is
						// replaced by the one QueryDataTable returns for an IN filter on the code
						// column.
						if (codes != null && codes.Count > 0)
						{
							string filterStr = BxCoreUtility.ClauseIN(tbl.CodeColumn, codes);
							tbl = rot.QueryDataTable<DT>(filterStr, null);
						}
						rot.Commit();
						return tbl;
					}
					catch (Exception ex)
					{
						rot.Rollback();
						throw new Exception(ex.Message, ex);
					}
				}
			}
		}



		/// <summary>
		/// Reads a user-defined field's description from CUFD, matched on table id and field alias.
		/// Both values go through ToSQLString before being placed into the SQL. If no row matches,
		/// the result is null.
		/// </summary>
		public virtual string GetUserTableFieldDescriptionFromSBO(BxDBConnectionParams session, string fullTableName, string colNameWithoutPrefix)
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxIADONETTransaction rot = StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{
						string result = null;
						string sql = "SELECT Descr FROM CUFD WHERE TableID = " + BxCoreUtility.ToSQLString(fullTableName) + " AND AliasID = " + BxCoreUtility.ToSQLString(colNameWithoutPrefix);
						using (TxISQLRecordset rst = rot.GetRecordset(sql))
						{
							if (!rst.EoF)
								result = rst.GetFieldString("Descr");
						}
						rot.Commit();
						return result;
					}
					catch (Exception ex)
					{
						rot.Rollback();
						throw new Exception(ex.Message, ex);
					}
				}
			}
		}


		/// <summary>
		/// Delegates the custom-field query for the given codes and fields to the transaction, and
		/// only adds the commit or rollback around it.
		/// </summary>
		public virtual BxUserTableCustomRowCollection QueryUserDefinedFieldsForUserTableForCodes(BxDBConnectionParams session, BxPPSDataSet.FPDailyPlansDataTable dtable, List<string> codes, List<string> fields)
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxIADONETTransaction rot = StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{
						BxUserTableCustomRowCollection result = rot.QueryUserTableCustomFieldsForCodes(dtable, codes, fields);
						rot.Commit();
						return result;
					}
					catch (Exception ex)
					{
						rot.Rollback();
						throw new Exception(ex.Message, ex);
					}
				}
			}
		}




		/// <summary>
		/// Unlike GetDecimalPlaces, this reads the field without first checking EoF and has no
		/// fallback value. colName is concatenated straight into the SQL, so callers pass a known
		/// OADM column name.
		/// </summary>
		protected virtual int GetIntValueFromOADM(BxDBConnectionParams session, string colName)
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxIADONETTransaction rot = StartADONETReadOnlyTransaction(dal, session))
				{
					try
					{
						int result = 0;
						string sql = "SELECT " + colName + " FROM OADM";
						using (TxISQLRecordset rst = rot.GetRecordset(sql))
						{
							result = rst.GetFieldInt(colName);
						}
						rot.Commit();
						return result;
					}
					catch (Exception ex)
					{
						rot.Rollback();
						throw new Exception(ex.Message, ex);
					}
				}
			}
		}



		public virtual int GetAccuracyOfQuantities(BxDBConnectionParams session)
		{
			// Reads the same QtyDec column that GetDecimalPlaces uses for Quantity, but through
			// GetIntValueFromOADM, so there is no default of 6 when OADM is empty.
			return this.GetIntValueFromOADM(session, "QtyDec");
		}


		public virtual List<string> GetUserDefinedColumnsForTable(BxDBConnectionParams session, string tableName)
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				// Opens a writable transaction rather than a read-only one, even though the DAL
				// call only returns a list of column names.
				using (BxIADONETTransaction tx = StartADONETTransaction(dal, session))
				{
					try
					{
						List<string> result = dal.GetUserDefinedColumnsForTable(tx, tableName);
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
		/// default way to receive read only adonet transaction
		/// </summary>
		/// <returns></returns>
		public virtual BxADONETTransaction StartADONETReadOnlyTransaction()
		{
			// Builds a read-only transaction for the parameters stored by the constructor. The
			// caller owns the returned transaction and must commit or roll it back and dispose it.
			BxADONETTransaction readOnlyTransaction = new BxADONETTransaction(myDBConnectionParams, true); 
			return readOnlyTransaction;
		}
		/// <summary>
		/// default way to receive read end edit adonet transaction
		/// </summary>
		/// <returns></returns>
		public virtual BxADONETTransaction StartADONETTransaction()
		{
			// Writable counterpart of the parameterless read-only starter, using the same stored
			// connection parameters.
			BxADONETTransaction transaction = new BxADONETTransaction(myDBConnectionParams, false);
			return transaction;
		}

		/// <summary>
		/// default way to receive read end edit adonet transaction
		/// </summary>
		/// <returns></returns>
		public virtual BxADONETTransaction StartADONETTransaction(string transactionName, IsolationLevel isoLevel)
		{
			// Lets the caller name the writable transaction and set its isolation level; otherwise
			// it is the same as the parameterless overload.
			BxADONETTransaction transaction = new BxADONETTransaction(myDBConnectionParams, false, transactionName, isoLevel);
			return transaction;
		}

		/// <summary>
		/// Default way to receive DI API transaction
		/// </summary>
		/// <returns></returns>
		public virtual BxSBODITransaction StartSBODITransaction(bool readOnly)
		{
			// DI API transactions are obtained through BxSBODITransactionCache.Me instead of being
			// constructed here, unlike the ADO.NET ones.
			return BxSBODITransactionCache.Me.StartTransaction(myDBConnectionParams, readOnly);
		}


		/// <summary>
		/// default way to receive read only adonet transaction
		/// </summary>
		/// <returns></returns>
		public virtual BxADONETTransaction StartADONETReadOnlyTransaction(BxDBConnectionParams dbConnectionParam)
		{
			// Same as the parameterless read-only starter, but for the given connection parameters
			// instead of the stored ones.
			BxADONETTransaction readOnlyTransaction = new BxADONETTransaction(dbConnectionParam, true);
			return readOnlyTransaction;
		}
		/// <summary>
		/// default way to receive read only adonet transaction
		/// </summary>
		/// <returns></returns>
		public virtual BxADONETTransaction StartADONETReadOnlyTransaction(BxPPSDALModule dal, BxDBConnectionParams dbConnectionParam)
		{
			// Builds the read-only transaction from dbConnectionParam alone. This is the overload
			// every read method in this class calls.
			BxADONETTransaction readOnlyTransaction = new BxADONETTransaction(dbConnectionParam, true);
			return readOnlyTransaction;
		}
		/// <summary>
		/// default way to receive read end edit adonet transaction
		/// </summary>
		/// <returns></returns>
		public virtual BxADONETTransaction StartADONETTransaction(BxPPSDALModule dal, BxDBConnectionParams dbConnectionParam)
		{
			// Builds a writable transaction from dbConnectionParam. It is used by the schema
			// methods below and by GetUserDefinedColumnsForTable.
			BxADONETTransaction transaction = new BxADONETTransaction(dbConnectionParam, false);
			return transaction;
		}

		/// <summary>
		/// default way to receive read end edit adonet transaction
		/// </summary>
		/// <returns></returns>
		public virtual BxADONETTransaction StartADONETTransaction(BxPPSDALModule dal, BxDBConnectionParams dbConnectionParam, string transactionName, IsolationLevel isoLevel)
		{
			// Writable transaction for the given parameters, with a caller-chosen name and
			// isolation level.
			BxADONETTransaction transaction = new BxADONETTransaction(dbConnectionParam, false, transactionName, isoLevel);
			return transaction;
		}

		/// <summary>
		/// Default way to receive DI API transaction
		/// </summary>
		/// <returns></returns>
		public virtual BxSBODITransaction StartSBODITransaction(BxPPSDALModule dal, BxDBConnectionParams dbConnectionParam, bool readOnly)
		{
			// Goes through the same transaction cache as the single-argument overload, but for the
			// given connection parameters.
			return BxSBODITransactionCache.Me.StartTransaction(dbConnectionParam, readOnly);
		}
		/// <summary>A DI API transaction that writes.</summary>
		public virtual BxSBODITransaction StartSBODITransaction(BxPPSDALModule dal, BxDBConnectionParams dbConnectionParam)
		{
			// Fixes readOnly to false, so the transaction it returns is a writable DI API
			// transaction.
			return StartSBODITransaction(dal, dbConnectionParam, false);
		}



		
		
		
		/// <summary>
		/// The prefixes below are fixed strings exposed as virtual properties so that a subclass
		/// can replace them. The two short ones have no separator, while the document-kind ones end
		/// in ": ".
		/// </summary>
		public virtual string BXPREFIX_BXP
		{
			get
			{
				return "BXP";
			}
		}

		public virtual string BXPREFIX_BXU
		{
			get
			{
				return "BXU";
			}
		}

		public virtual string BXPREFIX_InventoryManagementMainProductReceipt
		{
			get
			{
				return "BXIMMR: ";
			}
		}

		public virtual string BXPREFIX_InventoryManagementByUfProductReceipt
		{
			get
			{
				return "BXIMBUR: ";
			}
		}

		public virtual string BXPREFIX_InventoryManagementMaterialsIssue
		{
			get
			{
				return "BXIMMI: ";
			}
		}

		public virtual string BXPREFIX_InventoryManagementMaterialsTransfer
		{
			get
			{
				return "BXIMMT: ";
			}
		}

		public virtual string BXPREFIX_InventoryManagementGoodsReceiptPO
		{
			get
			{
				return "BXIMGRPO: ";
			}
		}

		public virtual string BXPREFIX_StockTransfer
		{
			get
			{
				return "BXIMSTR: ";
			}
		}

		public virtual string BXPREFIX_PDCMaterialsIssue
		{
			get
			{
				return "BXPDCMI: ";
			}
		}

		public virtual string BXPREFIX_PDCGoodsIssue
		{
			get
			{
				return "BXPDCGI: ";
			}
		}

		public virtual string BXPREFIX_ReceiptFromProductionGoodsIssueAdjust
		{
			get
			{
				return "BXRFPGIA: ";
			}
		}

		public virtual string BXPREFIX_OutsourcingGoodsIssueAdjust
		{
			get
			{
				return "BXOUTGIA: ";
			}
		}

		public virtual string BXPREFIX_PDCGoodsIssueAdjust
		{
			get
			{
				return "BXPDCGIA: ";
			}
		}

		public virtual string BXPREFIX_PDCMainProductReceipt
		{
			get
			{
				return "BXPDCMR: ";
			}
		}
		public virtual string BXPREFIX_PDCByUfProductReceipt
		{
			get
			{
				return "BXPDCBUR: ";
			}
		}
		public virtual string BXPREFIX_ReceiptFromProductionUndo
		{
			get
			{
				return "BXRFPU: ";
			}
		}
		public virtual string BXPREFIX_IssueForProductionUndo
		{
			get
			{
				return "BXIFPU: ";
			}
		}
		public virtual string BXPREFIX_GoodsIssueUndo
		{
			get
			{
				return "BXGIU: ";
			}
		}
		public virtual string BXPREFIX_GoodsReceiptUndo
		{
			get
			{
				return "BXGRU: ";
			}
		}


		#region PICTURE PATHS


		/// <summary>
		/// Plain file names only; the matching *Path properties further down turn some of them into
		/// paths relative to the image folder.
		/// </summary>
		public virtual string PICPATH_OperationIcon
		{
			get
			{
				return "resoper.bmp";
			}
		}

		public virtual string PICPATH_OperationOutsourcedIcon
		{
			get
			{
				return "resoperout.bmp";
			}
		}

		public virtual string PICPATH_OperationErrorIcon
		{
			get
			{
				return "resopererr.bmp";
			}
		}

		public virtual string PICPATH_MaterialIcon
		{
			get
			{
				return "resmat.bmp";
			}
		}

		public virtual string PICPATH_SupplierMaterialIcon
		{
			get
			{
				return "ressupply.bmp";
			}
		}

		public virtual string PICPATH_UnfinishedMaterialIcon
		{
			get
			{
				return "resunfinished.bmp";
			}
		}

		public virtual string PICPATH_UnfinishedProductIcon
		{
			get
			{
				return "resufpr.bmp";
			}
		}

		public virtual string PICPATH_ByProductIcon
		{
			get
			{
				return "resbypr.bmp";
			}
		}

		public virtual string PICPATH_CostIcon
		{
			get
			{
				return "rescost.bmp";
			}
		}

		public virtual string PICPATH_PhantomIcon
		{
			get
			{
				return "resphant.bmp";
			}
		}

		public virtual string PICPATH_OperationIconGif
		{
			get
			{
				return "resoper.gif";
			}
		}

		public virtual string PICPATH_OperationErrorIconGif
		{
			get
			{
				return "resopererr.gif";
			}
		}

		public virtual string PICPATH_MaterialIconGif
		{
			get
			{
				return "resmat.gif";
			}
		}

		public virtual string PICPATH_MaterialMakeIcon
		{
			get
			{
				return "resmatmk.bmp";
			}
		}

		public virtual string PICPATH_SupplierMaterialIconGif
		{
			get
			{
				return "ressupply.gif";
			}
		}

		public virtual string PICPATH_UnfinishedMaterialIconGif
		{
			get
			{
				return "resunfinished.gif";
			}
		}

		public virtual string PICPATH_UnfinishedProductIconGif
		{
			get
			{
				return "resufpr.gif";
			}
		}

		public virtual string PICPATH_ByProductIconGif
		{
			get
			{
				return "resbypr.gif";
			}
		}

		public virtual string PICPATH_CostIconGif
		{
			get
			{
				return "rescost.gif";
			}
		}

		public virtual string PICPATH_PhantomIconGif
		{
			get
			{
				return "resphant.gif";
			}
		}





		public virtual string PICPATH_PictureBrowse
		{
			get
			{
				return "PictureBrowse.bmp";
			}
		}
		public virtual string PICPATH_PictureDelete
		{
			get
			{
				return "PictureDelete.bmp";
			}
		}

		public virtual string PICPATH_UpArrow
		{
			get
			{
				return "arrow_up.bmp";
			}
		}
		public virtual string PICPATH_DownArrow
		{
			get
			{
				return "arrow_down.bmp";
			}
		}
		public virtual string PICPATH_BallBlue
		{
			get
			{
				return "ballblue.bmp";
			}
		}
		public virtual string PICPATH_BallGreen
		{
			get
			{
				return "ballgreen.bmp";
			}
		}
		public virtual string PICPATH_BallRed
		{
			get
			{
				return "ballred.bmp";
			}
		}
		public virtual string PICPATH_BallRedError
		{
			get
			{
				return "ballrederror.bmp";
			}
		}
		public virtual string PICPATH_BallRedStarted
		{
			get
			{
				return "ballredstarted.bmp";
			}
		}
		public virtual string PICPATH_BallRedOnHold
		{
			get
			{
				return "ballredonhold.bmp";
			}
		}
		public virtual string PICPATH_BallGrey
		{
			get
			{
				return "ballgrey.bmp";
			}
		}
		public virtual string PICPATH_BallBlack
		{
			get
			{
				return "ballblack.bmp";
			}
		}
		public virtual string PICPATH_NoPDCIcon
		{
			get
			{
				return "delaynopdc.bmp";
			}
		}
		public virtual string PICPATH_LatePDCIcon
		{
			get
			{
				return "delaypdclate.bmp";
			}
		}
		public virtual string PICPATH_ErrorIcon
		{
			get
			{
				return "Error.bmp";
			}
		}
		public virtual string PICPATH_WarningIcon
		{
			get
			{
				return "Warning.bmp";
			}
		}
		public virtual string PICPATH_InformationIcon
		{
			get
			{
				return "Information.bmp";
			}
		}
		public virtual string PICPATH_SignificantDelayIcon
		{
			get
			{
				return "delaysignif.bmp";
			}
		}

		public virtual string PICPATH_MRP
		{
			get
			{
				return "mrp.bmp";
			}
		}

		public virtual string PICPATH_BoMOp
		{
			get
			{
				return "bomop.bmp";
			}
		}
		public virtual string PICPATH_BoMMat
		{
			get
			{
				return "bommat.bmp";
			}
		}

		public virtual string PICPATH_AllocationError
		{
			get
			{
				return "allocationerror2.bmp";
			}
		}

		public virtual string PICPATH_AllocationWarning
		{
			get
			{
				return "allocationerror4.bmp";
			}
		}


		#endregion



		/// <summary>
		/// Resolves the file name through the virtual PICPATH_OperationIcon, so an override of that
		/// name also changes this path. The same holds for the other *Path properties below.
		/// </summary>
		public string OperationIconPath
		{
			get
			{
				return BxUtility.PathGetRelativeBxImagePath(PICPATH_OperationIcon);
			}
		}
		public string OperationOutsourcedIconPath
		{
			get
			{
				return BxUtility.PathGetRelativeBxImagePath(PICPATH_OperationOutsourcedIcon);
			}
		}
		public string OperationErrorIconPath
		{
			get
			{
				return BxUtility.PathGetRelativeBxImagePath(PICPATH_OperationErrorIcon);
			}
		}

		public string MaterialIconPath
		{
			get
			{
				return BxUtility.PathGetRelativeBxImagePath(PICPATH_MaterialIcon);
			}
		}
		public string MaterialMakeIconPath
		{
			get
			{
				return BxUtility.PathGetRelativeBxImagePath(PICPATH_MaterialMakeIcon);
			}
		}

		public string SupplierMaterialIconPath
		{
			get
			{
				return BxUtility.PathGetRelativeBxImagePath(PICPATH_SupplierMaterialIcon);
			}
		}
		public string UnfinishedMaterialIconPath
		{
			get
			{
				return BxUtility.PathGetRelativeBxImagePath(PICPATH_UnfinishedMaterialIcon);
			}
		}
		public string UnfinishedProductIconPath
		{
			get
			{
				return BxUtility.PathGetRelativeBxImagePath(PICPATH_UnfinishedProductIcon);
			}
		}
		public string ByProductIconPath
		{
			get
			{
				return BxUtility.PathGetRelativeBxImagePath(PICPATH_ByProductIcon);
			}
		}
		public string CostIconPath
		{
			get
			{
				return BxUtility.PathGetRelativeBxImagePath(PICPATH_CostIcon);
			}
		}
		public string PhantomIconPath
		{
			get
			{
				return BxUtility.PathGetRelativeBxImagePath(PICPATH_PhantomIcon);
			}
		}


		/// <summary>
		/// Finds the BLL module registered for the session and draws the next number from its
		/// sequence service, outside any caller transaction.
		/// </summary>
		protected virtual string GetNextSequenceNumber(BxDBConnectionParams session)
		{
			return BxPPS_BLL.BxPPS_BLLModulesManager.Get(session).GetSequenceService().GetNextNumber();
		}
		/// <summary>
		/// Uses the transaction's own connection parameters to find the module, and passes tx so
		/// the number is drawn inside the caller's transaction.
		/// </summary>
		protected virtual string GetNextSequenceNumber(BxIADONETTransaction tx)
		{
			return BxPPS_BLL.BxPPS_BLLModulesManager.Get(tx.DBConnectionParams).GetSequenceService().GetNextNumber(tx);
		}
		/// <summary>
		/// Public entry points that forward to the virtual GetNextSequenceNumber methods, so an
		/// override of those also changes what these return.
		/// </summary>
		public string GetNextSequence(BxDBConnectionParams session)
		{
			return GetNextSequenceNumber(session);
		}
		public string GetNextSequence(BxIADONETTransaction tx)
		{
			return GetNextSequenceNumber(tx);
		}




		/// <summary>
		/// Uses the connection parameters stored by the constructor, not a per-call session.
		/// </summary>
		protected virtual BxPPSDALModule GetDALModule()
		{
			return BxPPS_DALModulesManager.Get(this.myDBConnectionParams).GetDALModule();
		}
		public virtual void SetupFKConstraints(BxDBConnectionParams session)
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxIADONETTransaction tx = StartADONETTransaction(dal, session))
				{
					try
					{
						// The count returned by the DAL is not used; only success or an exception
						// matters here.
						int r = dal.SetupFKConstraints(tx);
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
		/// Commits first and then filters the DAL report: it splits the text on "\n", keeps only
		/// lines starting with "E:", and joins them with "\r\n". For example, "W:a\nE:b\n" gives
		/// "E:b\r\n". If there are no errors, the result is an empty string.
		/// </summary>
		public virtual string ValidateFKConstraints(BxDBConnectionParams session)
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxADONETTransaction tx = StartADONETTransaction(dal, session))
				{
					try
					{
						string strResult = dal.ValidateFKConstraints(tx);
						tx.Commit();
						string[] arr = strResult.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
						string strError = "";
						foreach (string st in arr)
						{
							if (!BxCoreUtility.IsEmpty(st) && st.StartsWith("E:"))
							{
								strError += st + "\r\n";
							}
						}
						return strError;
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
		/// Checks each table in order. A result of -1 aborts the whole check with an exception,
		/// which triggers the rollback. A positive result adds the table name to a comma list. For
		/// example, results 0, 2 and 1 for tables A, B and C build ",B,C", which the TrimStart
		/// turns into "B,C". If no table is flagged, the result is an empty string.
		/// </summary>
		public virtual string ValidateBxIDColumns(BxDBConnectionParams session, List<string> tableNames)
		{
			using (BxPPSDALModule dal = BxPPS_DALModulesManager.Get(session).GetDALModule())
			{
				using (BxADONETTransaction tx = StartADONETTransaction(dal, session))
				{
					try
					{
						string tb = "";
						foreach (string tableName in tableNames)
						{
							int found = dal.ValidateBxIDColumn(tx, tableName);
							if (found == -1)
							{
								throw new Exception("Can not check table " + tableName + " for BxID multiplicity");
							}
							if (found > 0)
							{
								tb = tb + "," + tableName;
							}
						}
						tb = tb.TrimStart(',');
						tx.Commit();
						return tb;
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
