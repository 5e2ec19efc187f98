/*
 * Keeps order-recommendation and resource data in step with the company database, and reads back
 * company details, sequence numbers and item code lists. Nearly every method opens a DAL module
 * and an ADO.NET transaction, does one query or write, commits, and on any exception rolls back
 * and rethrows the message with the original as inner exception.
 * InsertRecommendationsAndDeleteTempTableRowsByIntervalN inserts a batch of recommendation rows.
 * Depending on SBOVersion it then runs ORCM updates by raw SQL in the same transaction, and it
 * deletes the batch from memory only after the commit. The sequence-number methods all funnel into
 * GetNextSBOSequenceNumberBlock.
 */
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Data.Sql;
using System.Data.SqlClient;
using BxLib;
using BxDALforADONET;
using BxDALforSBODIAPI;
using BxLibCore;
using BxPPSDataSets;
using static BxPPSDataSets.BxPPSDataSet;
using System;
using System.Data;
using BxLib.Security;
using BxDALInterfaces;
using System.Diagnostics;
using SAPbobsCOM;
using BxPPSLocalization;
using BxPPSDALModules;
using System.IO;

namespace TorveRex
{
	public partial class BxPPSBLLModule: BxBLLModule
	{

		/*************************************************************************************************************************************/

		void InsertRecommendationsAndDeleteTempTableRowsByIntervalN(BxDBConnectionParams session, BxPPSDataSet.OrderRecommendationDataTable orderRecommendationTable, int n, BxPPSDataSet.OrderRecommendationRow[] recommendations)
		{
			// Copies row references, not data, from the first n table rows into the caller's
			// array, so the array needs at least n slots. Holding references lets the final loop
			// delete exactly these rows even though deleting rows can change the table's indexes.
			for (int i = 0; i < n; i++)
			{
				recommendations[i] = orderRecommendationTable[i];
			}

			// The inserts and all follow-up ORCM updates share this one write transaction, so they
			// commit together or are all rolled back.
			using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
			using(BxIADONETTransaction trans = StartADONETTransaction(dalModule, session))
			try
			{
				// Collects the DocEntrySBO keys of the batch. Each later UPDATE is limited to them
				// with ClauseIN, so only the rows inserted here are changed.
				List<int> docEntrySBO_List = new List<int>();
				
				if(session.SBOVersion >= BxDBConnectionParams.BxSBOVersion.SBOV85)
				{
					foreach (BxPPSDataSet.OrderRecommendationRow recommendation in recommendations)
					{
						docEntrySBO_List.Add(recommendation.DocEntrySBO);
					}
				}

				// The whole array is inserted before any UPDATE runs, because each UPDATE finds
				// its rows in ORCM by DocEntrySBO.
				trans.InsertDataRows(recommendations);

				if (session.SBOVersion >= BxDBConnectionParams.BxSBOVersion.SBOV85)
				{
					if (!(trans is BxADONETTransaction))
						throw new Exception("SHOULDN'T HAPPEN!!!");

					// Ez SBOV85-nél fontos, hogy a FstReqDate-et beírja mert ott a DIsAPI még nem tud hozzá nyúlni
					foreach (BxPPSDataSet.OrderRecommendationRow recommendation in recommendations)
					{
						// Rows with an empty FirstRequestDate are skipped and keep whatever the
						// insert wrote; the rest get one UPDATE each, keyed by that row's
						// DocEntrySBO.
						if (!recommendation.FirstRequestDate.IsEmpty())
						{
							// The date goes into the statement as a literal from ToSQLString, so
							// this statement carries no parameters.
							String SQL = "UPDATE ORCM SET FstReqDate = " + recommendation.FirstRequestDate.ToSQLString() + " WHERE " + Me.OrderRecommendation.DocEntrySBOColumn.ClauseEQ(recommendation.DocEntrySBO);
							// On HANA each statement is passed through
							// ConvertSQLToHANAWithoutParameters before it runs, as is done for
							// most of the statements below.
							if (BxCoreUtility.DBTYPE_HANA)
								SQL = BxCoreUtility.ConvertSQLToHANAWithoutParameters(SQL);
							((BxADONETTransaction)trans).ExecuteSQL(SQL);
						}
					}
				}

				// This block needs docEntrySBO_List, which is filled only under the SBOV85 check
				// above.
				if (session.SBOVersion >= BxDBConnectionParams.BxSBOVersion.SBOV87)
				{
					if (!(trans is BxADONETTransaction))
						throw new Exception("SHOULDN'T HAPPEN!!!");

					// With an empty key list, for example n of 0, all unit-of-measure steps are
					// skipped and only the commit follows.
					if (docEntrySBO_List.Count > 0)
					{
						// update quantity based on UoM

						// x1. update ORCM set NumPerMsr = 1
						String SQL = "UPDATE ORCM SET NumPerMsr = 1.000000 WHERE " + Me.OrderRecommendation.DocEntrySBOColumn.ClauseIN(docEntrySBO_List);
						// Setting NumPerMsr to 1 for every batch row makes it the default factor.
						// Rows that step x3 does not change, such as 'W' rows, are then multiplied
						// by 1 in step x7 and keep their quantity.
						if (trans is BxADONETTransaction)
							((BxADONETTransaction)trans).ExecuteSQL(SQL);
						else
							throw new Exception("SHOULDN'T HAPPEN!!!");

						// x2. update ORCM for Sales orders
						// update ORCM orcm set UOM = OITM.InvntryUom FROM ORCM INNER JOIN OITM ON ORCM.ItemCode = OITM.ItemCode where ORCM.OrderType = 'W'
						SQL = "UPDATE ORCM SET UOM = OITM.InvntryUom " +
								"FROM ORCM INNER JOIN OITM ON ORCM.ItemCode = OITM.ItemCode " +
								"WHERE ORCM.OrderType = 'W' AND " + Me.OrderRecommendation.DocEntrySBOColumn.ClauseIN(docEntrySBO_List);
						// Sales rows ('W') get the item's inventory unit name, and their NumPerMsr
						// stays at 1 from step x1.
						if (BxCoreUtility.DBTYPE_HANA)
							SQL = BxCoreUtility.ConvertSQLToHANAWithoutParameters(SQL);
						((BxADONETTransaction)trans).ExecuteSQL(SQL);

						// x3. update ORCM for Purchase orders when there isn't any purchase UoM defined
						// update orcm set NumPerMsr = (select NumInBuy from OITM where OITM.ItemCode = ORCM.ItemCode) where OrderType = 'P'
						SQL = "UPDATE ORCM SET NumPerMsr = (SELECT NumInBuy FROM OITM WHERE OITM.ItemCode = ORCM.ItemCode) " +
							"WHERE OrderType = 'P' AND " + Me.OrderRecommendation.DocEntrySBOColumn.ClauseIN(docEntrySBO_List);
						// Example: a 'P' row for an item whose NumInBuy is 12 gets NumPerMsr 12,
						// which step x7 later uses as the quantity factor.
						if (BxCoreUtility.DBTYPE_HANA)
							SQL = BxCoreUtility.ConvertSQLToHANAWithoutParameters(SQL);
						((BxADONETTransaction)trans).ExecuteSQL(SQL);

						// x4. update ORCM for Purchase orders when there is any purchase UoM defined
						// update ORCM set UOM = (SELECT UomName FROM OUOM WHERE OUOM.UomEntry = (SELECT CASE WHEN (SELECT OITM.PUoMEntry FROM OITM WHERE ORCM.ItemCode =OITM.ItemCode AND OrderType = 'P' and OITM.UgpEntry > 0)  IS NOT NULL THEN PUoMEntry ELSE IUoMEntry END FROM OITM WHERE OITM.ItemCode = ORCM.ItemCode)) WHERE OrderType = 'P'
						SQL = "UPDATE ORCM SET UOM = " +
									"(" +
									"SELECT UomName FROM OUOM WHERE OUOM.UomEntry = " +
										"(" +
											"SELECT " +
												"CASE WHEN (SELECT OITM.PUoMEntry FROM OITM WHERE ORCM.ItemCode = OITM.ItemCode AND OrderType = 'P' and OITM.UgpEntry > 0) IS NOT NULL " +
													"THEN PUoMEntry " +
													"ELSE IUoMEntry " +
												"END " +
											"FROM OITM " +
											"WHERE OITM.ItemCode = ORCM.ItemCode" +
										")" +
									")" +
								"WHERE OrderType = 'P' AND " + Me.OrderRecommendation.DocEntrySBOColumn.ClauseIN(docEntrySBO_List);
						// The CASE uses the item's PUoMEntry when the item has a UoM group
						// (UgpEntry > 0) and a non-null purchase UoM entry, and IUoMEntry
						// otherwise. The chosen entry is then turned into a unit name through
						// OUOM.
						if (BxCoreUtility.DBTYPE_HANA)
							SQL = BxCoreUtility.ConvertSQLToHANAWithoutParameters(SQL);
						((BxADONETTransaction)trans).ExecuteSQL(SQL);

						// x5. handle empty UoM
						// update orcm set UOM = OITM.BuyUnitMsr FROM ORCM INNER JOIN OITM ON ORCM.ItemCode = OITM.ItemCode where ORCM.OrderType = 'P'  AND UOM IS NULL
						SQL = "UPDATE ORCM SET UOM = OITM.BuyUnitMsr " +
								"FROM ORCM INNER JOIN OITM ON ORCM.ItemCode = OITM.ItemCode " +
								"WHERE ORCM.OrderType = 'P' AND UOM IS NULL AND " + Me.OrderRecommendation.DocEntrySBOColumn.ClauseIN(docEntrySBO_List);
						// Must run after step x4: when x4 finds no matching OUOM entry its
						// subquery gives NULL, and this step fills those rows from
						// OITM.BuyUnitMsr.
						if (BxCoreUtility.DBTYPE_HANA)
							SQL = BxCoreUtility.ConvertSQLToHANAWithoutParameters(SQL);
						((BxADONETTransaction)trans).ExecuteSQL(SQL);

						// x6. update UomEntry
						// update ORCM set UomEntry = (SELECT UomEntry FROM OUOM WHERE OUOM.UomCode = (SELECT UomCode FROM OUOM WHERE OUOM.UomEntry = (SELECT CASE WHEN (SELECT OITM.PUoMEntry FROM OITM WHERE ORCM.ItemCode =OITM.ItemCode AND OrderType = 'P' and OITM.UgpEntry > 0)  IS NOT NULL THEN PUoMEntry ELSE IUoMEntry END FROM OITM WHERE OITM.ItemCode = ORCM.ItemCode))) where OrderType = 'P'
						SQL = "UPDATE ORCM SET UomEntry = " +
									"(" +
										"SELECT UomEntry FROM OUOM WHERE OUOM.UomCode = " +
										"(" +
											"SELECT UomCode FROM OUOM WHERE OUOM.UomEntry = " +
											"(" +
												"SELECT " +
													"CASE WHEN (SELECT OITM.PUoMEntry FROM OITM WHERE ORCM.ItemCode = OITM.ItemCode AND OrderType = 'P' and OITM.UgpEntry > 0) IS NOT NULL " +
														"THEN PUoMEntry " +
														"ELSE IUoMEntry " +
													"END " +
												"FROM OITM " +
												"WHERE OITM.ItemCode = ORCM.ItemCode" +
											")" +
										")" +
									") " +
								"WHERE " + Me.OrderRecommendation.DocEntrySBOColumn.ClauseIN(docEntrySBO_List);
						// Unlike steps x2 to x5, there is no OrderType filter here, so UomEntry is
						// set for every batch row from the same PUoMEntry/IUoMEntry choice as step
						// x4, resolved through UomCode in OUOM.
						if (BxCoreUtility.DBTYPE_HANA)
							SQL = BxCoreUtility.ConvertSQLToHANAWithoutParameters(SQL);
						((BxADONETTransaction)trans).ExecuteSQL(SQL);

						// x7. update quantity based on NumPerMsr
						SQL = "UPDATE ORCM SET Quantity = Quantity * NumPerMsr WHERE " + Me.OrderRecommendation.DocEntrySBOColumn.ClauseIN(docEntrySBO_List);
						// Must stay last, once NumPerMsr is final. Example: a 'P' row with
						// Quantity 10 and NumPerMsr 12 becomes 120, while a 'W' row with Quantity
						// 10 stays 10. Running it again would multiply a second time, which is why
						// it is limited to the keys of this batch.
						if (BxCoreUtility.DBTYPE_HANA)
							SQL = BxCoreUtility.ConvertSQLToHANAWithoutParameters(SQL);
						if (trans is BxADONETTransaction)
							((BxADONETTransaction)trans).ExecuteSQL(SQL);
					}
				}

				// Reached only when every statement succeeded, so the insert and the updates
				// become visible together.
				trans.Commit();
			}
			catch (Exception e)
			{
				// Rolls back the insert and every update done so far, then rethrows. The loop
				// below is never reached, so on failure the rows stay in both the table and the
				// array.
				trans.Rollback();
				throw new Exception(e.Message, e);
			}

			// Runs only after a successful commit. It calls Delete on each inserted row and clears
			// its array slot, so the caller gets the array back emptied for its next batch.
			for(int i = 0; i < n; i++)
			{
				recommendations[i].Delete();
				recommendations[i] = null;
			}
		}

		/*************************************************************************************************************************************/

		public int OrderRecommendationGetNextDocEntry(BxDBConnectionParams session)
		{
			// Reads only the row with the highest DocEntrySBO, sorting descending with a limit of
			// 1.
			using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction trans = StartADONETReadOnlyTransaction(dalModule, session))
			{
				BxPPSDataSet.OrderRecommendationDataTable table = trans.QueryDataTable<BxPPSDataSet.OrderRecommendationDataTable>(null, Me.OrderRecommendation.DocEntrySBOColumn.DBColumnName() + " DESC", 1);
				foreach (BxPPSDataSet.OrderRecommendationRow row in table)
				{
					// Example: a highest DocEntrySBO of 41 gives 42. The loop returns on its first
					// and only row.
					return (int)(row.DocEntrySBO + 1);	// SBO ONLY
				}

				// With an empty table there is no row to read, so numbering starts at 1.
				return 1;
			}
		}

		/*************************************************************************************************************************************/

		public BxPPSDataSet.OrderRecommendationDataTable OrderRecommendationQueryByScenarioAndDate(BxDBConnectionParams session, DateTime fromDate, DateTime toDate, int scenarioCode)
		{
			using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction trans = StartADONETReadOnlyTransaction(dalModule, session))
			try
			{
				// Both date bounds are inclusive. For example, fromDate 1 and toDate 7 of a month
				// match due dates from the 1st to the 7th. Only rows with ObjAbs equal to
				// scenarioCode and Status "O" are kept.
				String where = Me.OrderRecommendation.DueDateColumn.ClauseGE(fromDate) + " AND " +
					Me.OrderRecommendation.DueDateColumn.ClauseLE(toDate) + " AND " +
					Me.OrderRecommendation.ObjAbsColumn.ClauseEQ(scenarioCode) + " AND " +
					Me.OrderRecommendation.StatusColumn.ClauseEQ("O");

				// The result is ordered by due date ascending.
				BxPPSDataSet.OrderRecommendationDataTable table = trans.QueryDataTable<BxPPSDataSet.OrderRecommendationDataTable>(where, Me.OrderRecommendation.DueDateColumn.DBColumnName());

				trans.Commit();

				return table;
			}
			catch (Exception e)
			{
				trans.Rollback();
				throw new Exception(e.Message, e);
			}
		}

		/*************************************************************************************************************************************/

		public BxPPSDataSet.OrderRecommendationDataTable OrderRecommendationQueryByDocEntries(BxDBConnectionParams session, List<int> docEntries)
		{
			using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction trans = StartADONETReadOnlyTransaction(dalModule, session))
			try
			{
				// Selects rows whose DocEntrySBO is in docEntries, ordered by due date rather than
				// by the order of the list.
				String where = Me.OrderRecommendation.DocEntrySBOColumn.ClauseIN(docEntries);

				BxPPSDataSet.OrderRecommendationDataTable table = trans.QueryDataTable<BxPPSDataSet.OrderRecommendationDataTable>(where, Me.OrderRecommendation.DueDateColumn.DBColumnName());

				trans.Commit();

				return table;
			}
			catch (Exception e)
			{
				trans.Rollback();
				throw new Exception(e.Message, e);
			}
		}

		/*************************************************************************************************************************************/

		public virtual BxPPSDataSet.WorkCenterFeaturesDataTable WorkCenterFeaturesQueryWhere(BxDBConnectionParams session, String where)
		{
			using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction trans = StartADONETReadOnlyTransaction(dalModule, session))
			try
			{
				// The caller supplies the filter as ready clause text, which is passed on as is;
				// the result is always sorted by feature.
				String orderBy = Me.WorkCenterFeatures.FeatureColumn.DBColumnName();
				BxPPSDataSet.WorkCenterFeaturesDataTable tbl = trans.QueryDataTable<BxPPSDataSet.WorkCenterFeaturesDataTable>(where, orderBy);

				trans.Commit();

				return tbl;
			}
			catch (Exception e)
			{
				trans.Rollback();
				throw new Exception(e.Message, e);
			}
		}

		/*************************************************************************************************************************************/

		public virtual BxPPSDataSet.WorkCenterFeaturesDataTable WorkCenterFeaturesQueryWhereOrderBy(BxDBConnectionParams session, String where, String orderBy)
		{
			using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction trans = StartADONETReadOnlyTransaction(dalModule, session))
			try
			{
				// Both where and orderBy are passed through as given by the caller.
				BxPPSDataSet.WorkCenterFeaturesDataTable tbl = trans.QueryDataTable<BxPPSDataSet.WorkCenterFeaturesDataTable>(where, orderBy);

				trans.Commit();

				return tbl;
			}
			catch (Exception e)
			{
				trans.Rollback();
				throw new Exception(e.Message, e);
			}
		}

		/*************************************************************************************************************************************/

        public virtual BxPPSDataSet.EmployeeFeaturesDataTable EmployeeFeaturesQueryWhereOrderBy(BxDBConnectionParams session, String where, String orderBy)
		{
			using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction trans = StartADONETReadOnlyTransaction(dalModule, session))
			try
			{
				// Same pattern as the work-center variant, applied to the employee features table.
				BxPPSDataSet.EmployeeFeaturesDataTable tbl = trans.QueryDataTable<BxPPSDataSet.EmployeeFeaturesDataTable>(where, orderBy);

				trans.Commit();

				return tbl;
			}
			catch (Exception e)
			{
				trans.Rollback();
				throw new Exception(e.Message, e);
			}
		}

		/*************************************************************************************************************************************/

		public virtual List<String> ResourceCodesQueryForResourceFeatures(BxDBConnectionParams session, BxPPSDataSet.VVOperationResourceTypeEnum resourceType, String feature, bool onlyActive)
		{
			List<String> ret = new List<String>();

			// Each resource type uses its own feature query with the same feature and onlyActive
			// filter, and only the Code column is collected. Codes are added in the order that
			// query returns them, and an empty result gives an empty list.
			switch (resourceType)
			{
				case BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter:
					{
						BxPPSDataSet.WorkCenterDataTable tbl = WorkCentersQueryForFeature(session, feature, onlyActive);
						foreach (BxPPSDataSet.WorkCenterRow row in tbl)
						{
							ret.Add(row.Code);
						}
					}
					break;
				case BxPPSDataSet.VVOperationResourceTypeEnum.Employee:
					{
						BxPPSDataSet.EmpResourceDataTable tbl = EmployeesQueryForFeature(session, feature, onlyActive);
						foreach (BxPPSDataSet.EmpResourceRow row in tbl)
						{
							ret.Add(row.Code);
						}
					}
					break;
				case BxPPSDataSet.VVOperationResourceTypeEnum.Tool:
					{
						BxPPSDataSet.ToolDataTable tbl = ToolsQueryForFeature(session, feature, onlyActive);
						foreach (BxPPSDataSet.ToolRow row in tbl)
						{
							ret.Add(row.Code);
						}
					}
					break;
				case BxPPSDataSet.VVOperationResourceTypeEnum.Constraint:
					{
						BxPPSDataSet.ConstraintDataTable tbl = ConstraintsQueryForFeature(session, feature, onlyActive);
						foreach (BxPPSDataSet.ConstraintRow row in tbl)
						{
							ret.Add(row.Code);
						}
					}
					break;
				default:
					// Any resource type without a case here ends in an exception instead of an
					// empty list.
					throw new Exception(C.ExceptionUnhandledResourceType(resourceType.ToString()));
			}

			return ret;
		}

		/*************************************************************************************************************************************/

		public virtual BxPPSDataSet.SBOAdministrationRow SBOAdministrationGet(BxDBConnectionParams session)
		{
			using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction trans = StartADONETReadOnlyTransaction(dalModule, session))
			{
				try
				{
                    // No filter and no ordering with a limit of 1, so the method reads whichever
                    // row the query returns first.
                    BxPPSDataSet.SBOAdministrationDataTable tbl = trans.QueryDataTable<BxPPSDataSet.SBOAdministrationDataTable>(null, null, 1);
					// Returns null instead of throwing when the table has no rows.
					BxPPSDataSet.SBOAdministrationRow ret = (tbl.Count > 0) ? tbl[0] : null;

					trans.Commit();

					return ret;
				}
				catch (Exception e)
				{
					trans.Rollback();
					throw new Exception(e.Message, e);
				}
			}
		}

		/*************************************************************************************************************************************/

		public virtual BxPPSDataSet.CompanyDetailsRow CompanyDetailsGet(BxLib.BxIDIApplication application, String clogo, BxPPSDataSet.CompanyDetailsRow row)
		{
			// OADM and ADM1 are listed without a join condition, so each OADM row is paired with
			// each ADM1 row. Only the first record read is used.
			String SQL =
				"SELECT OADM.CompnyName, OADM.CompnyAddr, OADM.Country, OADM.PrintHeadr, OADM.Phone1, OADM.Phone2, OADM.Fax, OADM.E_Mail, OADM.Manager, OADM.TaxIdNum, OADM.FreeZoneNo, " +
				"ADM1.Street, ADM1.County, ADM1.Block, ADM1.City, ADM1.ZipCode, ADM1.State, ADM1.IntrntAdrs " +
				"FROM OADM, ADM1";

			// The record set runs on the application's connection parameters, outside any
			// transaction opened by this class.
			BxADONETRecordSet ADONET_RecordSet = new BxADONETRecordSet(application.DBConnectionParams, SQL);

			// When there is no record, the method returns null and leaves the passed row
			// untouched.
			if (!ADONET_RecordSet.EoF)
			{
				// The row is filled in place and returned, with Code and Name both fixed to "1".
				row.Code = row.Name = "1";
				row.BlockTrans = ADONET_RecordSet.GetFieldString("Block");
				row.CityTrans = ADONET_RecordSet.GetFieldString("City");
				row.CompanyAddressTrans = ADONET_RecordSet.GetFieldString("CompnyAddr");
				row.CompanyNameTrans = ADONET_RecordSet.GetFieldString("CompnyName");
				row.CountryTrans = ADONET_RecordSet.GetFieldString("Country");
				row.CountyTrans = ADONET_RecordSet.GetFieldString("County");
				row.FaxNumberTrans = ADONET_RecordSet.GetFieldString("Fax");
				row.EMailTrans = ADONET_RecordSet.GetFieldString("E_Mail");
				row.InternetAddressTrans = ADONET_RecordSet.GetFieldString("IntrntAdrs");
				row.PhoneNumber1Trans = ADONET_RecordSet.GetFieldString("Phone1");
				row.PhoneNumber2Trans = ADONET_RecordSet.GetFieldString("Phone2");
				row.ManagingDirectorTrans = ADONET_RecordSet.GetFieldString("Manager");
				row.PrintingHeaderTrans = ADONET_RecordSet.GetFieldString("PrintHeadr");
				row.StateTrans = ADONET_RecordSet.GetFieldString("State");
				row.StreetTrans = ADONET_RecordSet.GetFieldString("Street");
				row.ZipCodeTrans = ADONET_RecordSet.GetFieldString("ZipCode");
				row.TaxIdNumberTrans = ADONET_RecordSet.GetFieldString("TaxIdNum");
				row.FreeZoneNoTrans = ADONET_RecordSet.GetFieldString("FreeZoneNo");

				String fileName = null;

				// The logo is looked up first in the company image path. If it can't be loaded
				// from there, fileName switches to the same name in the bitmap directory.
				if (!clogo.IsEmpty())
				{
                    fileName = BxUtility.PathGetFullSBOImagePath(application.DICompany._DICompany, clogo);
					if (!LoadFile(fileName, row))
						fileName = Path.Combine(BxUtility.PathGetFullSBOBitMapDir(application.DICompany._DICompany), clogo);
				}

				// Whichever fileName is current is loaded by this condition. The bundled
				// missing-logo image is tried only when fileName is empty or that load fails.
				if ((fileName.IsEmpty()) || (!LoadFile(fileName, row)))
				{
                    if (!LoadFile(BxUtility.PathGetFullBxImagePath(application.DICompany._DICompany, "BXPPSMissingCompany_logo.jpg"), row))
					{
						// When no logo can be found, the row keeps whatever CompanyLogoDataTrans
						// it had and only a debug line is written.
						application.DebugWriteLine(L.CouldNotFindCompanyLogo);
					}
				}

				return row;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Returns true only when the file exists and was read into CompanyLogoDataTrans. A missing
		/// file or a read error returns false and leaves the row unchanged, so callers can try the
		/// next path.
		/// </summary>
		private bool LoadFile(String fileName, BxPPSDataSet.CompanyDetailsRow row)
		{
			if (File.Exists(fileName))
			{
				try
				{
					row.CompanyLogoDataTrans = BxApplication.LoadBinaryFile(fileName);
					return true;
				}
				catch (Exception e)
				{
					// A read error is only written to the debug output and never rethrown, so a
					// broken logo file cannot make CompanyDetailsGet fail.
					Debug.WriteLine(e.ToString());
					return false;
				}
			}

			return false;
		}

		/*************************************************************************************************************************************/

		public void ResourceAllocationRowUpdate(BxDBConnectionParams session, BxPPSDataSet.ResourceAllocationRow resourceAllocationRow)
		{
			using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction trans = StartADONETTransaction(dalModule, session))
			try
			{
				// Writes the single row in its own write transaction and commits.
				trans.UpdateDataRow(resourceAllocationRow);
				trans.Commit();
			}
			catch (Exception e)
			{
				trans.Rollback();
				throw new Exception(e.Message, e);
			}
		}

		/*************************************************************************************************************************************/

		public void ResourceAllocationRowAdd(BxDBConnectionParams session, BxPPSDataSet.ResourceAllocationRow resourceAllocationRow)
		{
			using (BxPPSDALModule dalModule = BxPPS_DAL.BxPPS_DALModulesManager.Get(session).GetDALModule())
			using (BxIADONETTransaction trans = StartADONETTransaction(dalModule, session))
			try
			{
				// Must be called before InsertDataRow so that the insert runs with auditing
				// switched off.
				trans.AuditDisable();	// Remote adatbáziskezeléshez nélkülözhetetlen

				trans.InsertDataRow(resourceAllocationRow);
				trans.Commit();
			}
			catch (Exception e)
			{
				trans.Rollback();
				throw new Exception(e.Message, e);
			}
		}

		/*************************************************************************************************************************************/

		#region DI

		/*************************************************************************************************************************************/

		public virtual void GetNextSBOSequenceNumberBlockForOrderRecommendations(BxDBConnectionParams session, int numNeeded, out int firstUsableNumber, out int lastUsableNumber)
		{
			// Fixes the object code to order recommendations. firstUsableNumber and
			// lastUsableNumber bound a block of numNeeded numbers.
			GetNextSBOSequenceNumberBlock(session, BxSQLUtility.SBOSequenceObjectCode.OrderRecommendation, numNeeded, out firstUsableNumber, out lastUsableNumber);
		}

		/*************************************************************************************************************************************/

		public virtual int GetNextSBOSequenceNumber(BxDBConnectionParams session, BxSQLUtility.SBOSequenceObjectCode sboObjectCode)
		{
			int firstUsableNumber;
			int lastUsableNumber;

			// Asks for a block of one and returns its first number, so lastUsableNumber is not
			// used.
			GetNextSBOSequenceNumberBlock(session, sboObjectCode, 1, out firstUsableNumber, out lastUsableNumber);

			return firstUsableNumber;
		}

		/*************************************************************************************************************************************/

		public virtual void GetNextSBOSequenceNumberBlock(BxDBConnectionParams session, BxSQLUtility.SBOSequenceObjectCode sboObjectCode, int numNeeded, out int firstUsableNumber, out int lastUsableNumber)
		{
			using (BxIADONETTransaction trans = StartADONETTransaction(GetDALModule(), session))
			{
				try
				{
					// The recordset is opened without SQL, and the utility uses it to get the
					// block for sboObjectCode.
					using (TxISQLRecordset recordset = trans.GetRecordset(null))
					{
						BxSQLUtility.GetNextSBOSequenceNumberBlock(recordset, sboObjectCode, numNeeded, out firstUsableNumber, out lastUsableNumber);
					}
					// Commits only after the recordset is disposed. On failure the out values
					// never reach the caller, because the exception is rethrown after the
					// rollback.
					trans.Commit();
				}
				catch (Exception ex)
				{
					trans.Rollback();
					throw new Exception(ex.Message, ex);
				}
			}
		}

		/*************************************************************************************************************************************/

		public virtual List<String> GetItemCodeListFromOpenSalesOrderLines(BxDBConnectionParams session)
		{
			using (BxIADONETTransaction trans = StartADONETTransaction(GetDALModule(), session))
			{
				try
				{
					List<String> ret = new List<String>();

					// DISTINCT gives each item code once, however many open lines it has. Only
					// lines with LineStatus 'O' and OpenQty above 0 count, and with no ORDER BY
					// the order of the list is the database's.
					String SQL = "SELECT DISTINCT ItemCode FROM RDR1 WHERE LineStatus = 'O' AND OpenQty > 0";

					using (TxISQLRecordset recordset = trans.GetRecordset(SQL))
					{
						while (!recordset.EoF)
						{
							ret.Add(recordset.GetFieldString("ItemCode"));

							recordset.MoveNext();
						}
					}

					trans.Commit();

					return ret;
				}
				catch (Exception ex)
				{
					trans.Rollback();
					throw new Exception(ex.Message, ex);
				}
			}
		}

		/*************************************************************************************************************************************/

		public virtual List<String> GetItemCodeListFromOpenSalesOrderLinesSkipPhantoms(BxDBConnectionParams session)
		{
			using (BxIADONETTransaction trans = StartADONETTransaction(GetDALModule(), session))
			{
				try
				{
					List<String> ret = new List<String>();

					// Same filter as the method above, plus a join to OITM that keeps only items
					// with Phantom = 'N'.
					String SQL = "SELECT DISTINCT RDR1.ItemCode FROM RDR1, OITM WHERE OITM.ItemCode = RDR1.ItemCode AND OITM.Phantom = 'N' AND RDR1.LineStatus = 'O' AND RDR1.OpenQty > 0";

					using (TxISQLRecordset recordset = trans.GetRecordset(SQL))
					{
						while (!recordset.EoF)
						{
							ret.Add(recordset.GetFieldString("ItemCode"));

							recordset.MoveNext();
						}
					}

					trans.Commit();

					return ret;
				}
				catch (Exception ex)
				{
					trans.Rollback();
					throw new Exception(ex.Message, ex);
				}
			}
		}

		/*************************************************************************************************************************************/

		public virtual List<String> GetItemCodeListFromProductionOrderLines(BxDBConnectionParams session)
		{
			using (BxIADONETTransaction trans = StartADONETTransaction(GetDALModule(), session))
			{
				try
				{
					List<String> ret = new List<String>();

					// Keeps lines with remaining quantity (PlannedQty - IssuedQty > 0), whose
					// order has Status 'P' or 'R', and whose U_BXPRowTy is 0 or 1. Each item code
					// appears once.
					String SQL = "SELECT DISTINCT WOR1.ItemCode FROM WOR1, OWOR WHERE WOR1.DocEntry = OWOR.DocEntry AND (WOR1.PlannedQty - WOR1.IssuedQty) > 0 AND (OWOR.Status = 'P' OR OWOR.Status = 'R') AND (WOR1.U_BXPRowTy = 0 OR WOR1.U_BXPRowTy = 1) ";

					using (TxISQLRecordset recordset = trans.GetRecordset(SQL))
					{
						while (!recordset.EoF)
						{
							ret.Add(recordset.GetFieldString("ItemCode"));

							recordset.MoveNext();
						}
					}

					trans.Commit();

					return ret;
				}
				catch (Exception ex)
				{
					trans.Rollback();
					throw new Exception(ex.Message, ex);
				}
			}
		}

		/*************************************************************************************************************************************/

		#endregion DI

		/*************************************************************************************************************************************/
	}
}
