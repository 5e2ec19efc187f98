// The data-access module, PDC area: shop-floor data collection bookings, their quantities, serial/batch and bin rows,
// and the terminal configurations.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using BxDALforADONET;
using BxDALInterfaces;
using BxLibCore;
using BxPPSDataSets;

namespace BxPPSDALModules
{
	public partial class BxPPSDALModule
	{
		#region PDC helpers
		/// <summary>
		/// Rows of T from SELECT * FROM (select) q [WHERE filter] [ORDER BY orderBy]: the caller's filter and order name the
		/// table's columns and the joined transient columns unqualified.
		/// </summary>
		private static T PDCAreaQueryJoined<T>(BxIDALTransaction tx, string select, string filter, string orderBy) where T : DataTable, new()
		{
			// the joined rows are named as the typed table, so the caller's filter ("table"."column") names them
			return tx.QueryDataTable<T>("SELECT * FROM (" + select + ") " + new T().QDBTableName() + (string.IsNullOrWhiteSpace(filter) ? "" : " WHERE " + filter), orderBy);
		}

		/// <summary>The first value of sql with the values as parameters @p0, @p1, ...; null for no row or NULL.</summary>
		private static object PDCAreaScalar(BxIADONETTransaction tx, string sql, params object[] values)
		{
			using (BxSqlCommand cmd = new BxSqlCommand(sql, tx))
			{
				for (int i = 0; i < values.Length; i++)
					cmd.Parameters.Add("@p" + i, values[i], ParameterDirection.Input);
				object value = cmd.ExecuteScalar();
				return value is DBNull ? null : value;
			}
		}
		#endregion

		#region PDC bookings
		public BxPPSDataSet.PDCBookingDataTable PDCBookingsQuery(BxIADONETTransaction tx, string filter, string orderBy = null, int top = 0)
		{
			BxPPSDataSet.PDCBookingDataTable result = tx.QueryDataTable<BxPPSDataSet.PDCBookingDataTable>(filter, orderBy, top);
			PDCBookingsLoadTransientFields(tx, result);
			return result;
		}

		/// <summary>Whether a booking exists for the production order (DocEntry); undone bookings count only with includeUndone.</summary>
		public bool PDCBookingExistsByProductionOrder(BxIADONETTransaction tx, int productionOrderCode, bool includeUndone)
		{
			BxPPSDataSet.PDCBookingDataTable t = BxPPSDataSet.Me.PDCBooking;
			string sql = "SELECT COUNT(*) FROM " + t.QDBTableName() + " WHERE " + t.ProductionOrderDocEntryColumn.QDBColumnName() + " = @p0"
				+ (includeUndone ? "" : " AND " + t.IsUndoneColumn.ClauseNE(true));
			return Convert.ToInt64(PDCAreaScalar(tx, sql, productionOrderCode)) > 0;
		}

		/// <summary>
		/// A copy of the bookings ordered by posting date, posting time and code (numerically, as the padded codes of the
		/// queries); descending gives the newest first.
		/// </summary>
		public BxPPSDataSet.PDCBookingDataTable PDCBookingsSortByPostingDateAndTime(BxPPSDataSet.PDCBookingDataTable table, bool descending)
		{
			BxPPSDataSet.PDCBookingDataTable result = (BxPPSDataSet.PDCBookingDataTable)table.Clone();
			IEnumerable<BxPPSDataSet.PDCBookingRow> rows = table.Rows.Cast<BxPPSDataSet.PDCBookingRow>().Where(r => r.RowState != DataRowState.Deleted);
			Func<BxPPSDataSet.PDCBookingRow, DateTime> when = r => r.PostingDate.Date.AddMinutes(r.PostingTime.Hour * 60 + r.PostingTime.Minute);
			Func<BxPPSDataSet.PDCBookingRow, string> code = r => (r.Code ?? "").PadLeft(8, '0');
			rows = descending ? rows.OrderByDescending(when).ThenByDescending(code, StringComparer.Ordinal) : rows.OrderBy(when).ThenBy(code, StringComparer.Ordinal);
			foreach (BxPPSDataSet.PDCBookingRow row in rows)
				result.ImportRow(row);
			return result;
		}

		/// <summary>
		/// Fills the transient columns of the bookings: employee, work center, operation and main product names, the
		/// operation's time unit and the machine and person durations (seconds) converted into it.
		/// </summary>
		public void PDCBookingsLoadTransientFields(BxIADONETTransaction tx, BxPPSDataSet.PDCBookingDataTable table)
		{
			BxPPSDataSet.PDCBookingDataTable b = BxPPSDataSet.Me.PDCBooking;
			List<string> codes = table.Rows.Cast<BxPPSDataSet.PDCBookingRow>().Where(r => r.RowState != DataRowState.Deleted).Select(r => r.Code).ToList();
			if (codes.Count == 0)
				return;
			string sql = "SELECT b.\"Code\", e.\"FirstName\", e.\"MiddleName\", e.\"LastName\", w.\"Name\" AS \"WorkCenterName\", i.\"ItemName\" AS \"OperationName\","
				+ " o.\"ItemCode\" AS \"MainProductCode\", m.\"U_BXPOperationTimeUoM\" AS \"TimeUoM\", u.\"U_BXPTimeInSeconds\" AS \"Seconds\""
				+ " FROM " + b.QDBTableName() + " b"
				+ " LEFT JOIN \"OHEM\" e ON e.\"empID\" = b.\"U_BXPEmpID\""
				+ " LEFT JOIN \"@BXPWORKCENTER\" w ON w.\"Code\" = b.\"U_BXPWCent\""
				+ " LEFT JOIN \"OITM\" i ON i.\"ItemCode\" = b.\"U_BXPOpCod\""
				+ " LEFT JOIN \"OWOR\" o ON o.\"DocEntry\" = b.\"U_BXPPrODE\""
				+ " LEFT JOIN (SELECT \"U_BXPOperationCode\", MIN(\"U_BXPOperationTimeUoM\") AS \"U_BXPOperationTimeUoM\" FROM \"@BXPMANUFACTURINGOPERATION\""
				+ " GROUP BY \"U_BXPOperationCode\") m ON m.\"U_BXPOperationCode\" = b.\"U_BXPOpCod\""
				+ " LEFT JOIN \"@BXPTIMEUNITS\" u ON u.\"Code\" = m.\"U_BXPOperationTimeUoM\""
				+ " WHERE b.\"Code\" IN (" + string.Join(", ", codes.Distinct().Select(c => BxCoreUtility.ToSQLString(c))) + ")";
			Dictionary<string, BxPPSDataSet.PDCBookingRow> byCode = table.Rows.Cast<BxPPSDataSet.PDCBookingRow>().Where(r => r.RowState != DataRowState.Deleted)
				.GroupBy(r => r.Code).ToDictionary(g => g.Key, g => g.First());
			using (TxISQLRecordset rs = tx.GetRecordset(sql))
			{
				for (; !rs.EoF; rs.MoveNext())
				{
					BxPPSDataSet.PDCBookingRow row = byCode[rs.GetFieldString("Code")];
					row.EmployeeNameTrans = string.Join(" ", new[] { rs.GetFieldString("FirstName"), rs.GetFieldString("MiddleName"), rs.GetFieldString("LastName") }
						.Where(n => !string.IsNullOrWhiteSpace(n)).Select(n => n.Trim()));
					row.WorkCenterNameTrans = rs.GetFieldString("WorkCenterName");
					row.OperationNameTrans = rs.GetFieldString("OperationName");
					row.MainProductCodeTrans = rs.GetFieldString("MainProductCode");
					row.TimeUoMTrans = rs.GetFieldString("TimeUoM");
					// a duration stays in seconds when the operation has no time unit
					decimal seconds = rs.GetFieldDecimal("Seconds");
					if (seconds <= 0)
						seconds = 1;
					row.ConvertedMachineDurationTrans = row.MachineDuration / seconds;
					row.ConvertedPersonDurationTrans = row.PersonDuration / seconds;
				}
			}
		}
		#endregion

		#region PDC quantities, serial/batch numbers, bin locations, parameters
		/// <summary>Material rows with the material's name and the planned quantity and visual order of its production order line.</summary>
		public BxPPSDataSet.PDCMaterialQuantitiesDataTable PDCMaterialQuantitiesQueryWithTransient(BxIADONETTransaction tx, string filter, string orderBy = null)
		{
			return PDCAreaQueryJoined<BxPPSDataSet.PDCMaterialQuantitiesDataTable>(tx,
				"SELECT t.*, i.\"ItemName\" AS \"MaterialNameTrans\", l.\"PlannedQty\" AS \"RequiredQuantityTrans\", l.\"VisOrder\" AS \"VisOrderTrans\""
				+ " FROM \"@BXPPDCMATERIALQUANTITIES\" t LEFT JOIN \"OITM\" i ON i.\"ItemCode\" = t.\"U_BXPMaterialCode\""
				+ " LEFT JOIN \"WOR1\" l ON l.\"DocEntry\" = t.\"U_BXPProdOrderDocEntry\" AND l.\"LineNum\" = t.\"U_BXPProdOrderDocLine\"", filter, orderBy);
		}

		/// <summary>
		/// Product rows with the product's name and its planned quantity: a by-product line's (planned negative, so negated)
		/// or the production order's own for the main product.
		/// </summary>
		public BxPPSDataSet.PDCProductQuantitiesDataTable PDCProductQuantitiesQueryWithTransient(BxIADONETTransaction tx, string filter, string orderBy = null)
		{
			return PDCAreaQueryJoined<BxPPSDataSet.PDCProductQuantitiesDataTable>(tx,
				"SELECT t.*, i.\"ItemName\" AS \"ProductNameTrans\", COALESCE(-l.\"PlannedQty\", o.\"PlannedQty\") AS \"RequiredQuantityTrans\""
				+ " FROM \"@BXPPDCPRODUCTQUANTITIES\" t LEFT JOIN \"OITM\" i ON i.\"ItemCode\" = t.\"U_BXPProductCode\""
				+ " LEFT JOIN \"WOR1\" l ON l.\"DocEntry\" = t.\"U_BXPProdOrderDocEntry\" AND l.\"U_BXPBxID\" = t.\"U_BXPProductionOrderProductLineID\""
				+ " LEFT JOIN \"OWOR\" o ON o.\"DocEntry\" = t.\"U_BXPProdOrderDocEntry\" AND o.\"U_BXPBxID\" = t.\"U_BXPProductionOrderProductLineID\"", filter, orderBy);
		}

		/// <summary>The product rows booked for a production order.</summary>
		public BxPPSDataSet.PDCProductQuantitiesDataTable PDCProductQuantitiesQueryForProdOrderDocEntry(BxIADONETTransaction tx, int docEntry)
		{
			BxPPSDataSet.PDCProductQuantitiesDataTable t = BxPPSDataSet.Me.PDCProductQuantities;
			return tx.QueryDataTable<BxPPSDataSet.PDCProductQuantitiesDataTable>(t.Columns["U_BXPProdOrderDocEntry"].ClauseEQ(docEntry), t.Columns["Code"].QDBColumnName());
		}

		public BxPPSDataSet.PDCSerialBatchDataTable PDCSerialBatchesQuery(BxIADONETTransaction tx, string filter, string orderBy = null)
		{
			return tx.QueryDataTable<BxPPSDataSet.PDCSerialBatchDataTable>(filter, orderBy);
		}

		/// <summary>The serial/batch rows have no transient columns: the same rows as PDCSerialBatchesQuery.</summary>
		public BxPPSDataSet.PDCSerialBatchDataTable PDCSerialBatchesQueryWithTransient(BxIADONETTransaction tx, string filter, string orderBy = null)
		{
			return PDCSerialBatchesQuery(tx, filter, orderBy);
		}

		public BxPPSDataSet.PDCBinLocationDataTable PDCBinLocationsQuery(BxIADONETTransaction tx, string filter, string orderBy)
		{
			return tx.QueryDataTable<BxPPSDataSet.PDCBinLocationDataTable>(filter, orderBy);
		}

		/// <summary>The bin location rows have no transient columns: the same rows as PDCBinLocationsQuery.</summary>
		public BxPPSDataSet.PDCBinLocationDataTable PDCBinLocationsQueryWithTransient(BxIADONETTransaction tx, string filter, string orderBy = null)
		{
			return PDCBinLocationsQuery(tx, filter, orderBy);
		}

		public BxPPSDataSet.PDCOperationParametersDataTable PDCOperationParametersQuery(BxIADONETTransaction tx, string filter, string orderBy)
		{
			return tx.QueryDataTable<BxPPSDataSet.PDCOperationParametersDataTable>(filter, orderBy);
		}

		/// <summary>The reasons a worker can report a problem with (the reason codes).</summary>
		public BxPPSDataSet.ReasonCodesDataTable PDCProblemCodesQuery(BxIADONETTransaction tx, string filter, string orderBy)
		{
			return tx.QueryDataTable<BxPPSDataSet.ReasonCodesDataTable>(filter, orderBy ?? BxPPSDataSet.Me.ReasonCodes.CodeColumn.QDBColumnName());
		}
		#endregion

		#region PDC terminal configuration
		/// <summary>The configuration of a terminal (its Code is the terminal ID), or null.</summary>
		public BxPPSDataSet.PDCTerminalConfigurationRow PDCTerminalConfigurationGetByTerminalID(BxIADONETTransaction tx, string terminalID)
		{
			BxPPSDataSet.PDCTerminalConfigurationDataTable t = tx.QueryDataTable<BxPPSDataSet.PDCTerminalConfigurationDataTable>("\"Code\" = " + BxCoreUtility.ToSQLString(terminalID), null);
			return t.Count > 0 ? t[0] : null;
		}

		/// <summary>
		/// The extended configuration for an employee at a work center, or null. The most specific row wins: employee and work
		/// center, then the employee's, then the work center's, then the general one (empty employee and work center).
		/// </summary>
		public BxPPSDataSet.PDCExtendedConfigurationRow PDCExternalConfigurationGetByEmployeeIDWorkCenter(BxIADONETTransaction tx, int employeeID, string workCenter)
		{
			string employee = BxCoreUtility.ToSQLString(employeeID), center = BxCoreUtility.ToSQLString(workCenter ?? "");
			BxPPSDataSet.PDCExtendedConfigurationDataTable t = PDCAreaQueryJoined<BxPPSDataSet.PDCExtendedConfigurationDataTable>(tx,
				"SELECT c.*, b.\"BinLocationCode\" AS \"BinLocationNameTrans\" FROM \"@BXPPDCEXTENDEDCONFIGURATION\" c"
				+ " LEFT JOIN \"OBIN\" b ON b.\"AbsEntry\" = c.\"U_BXPBinLocation\"",
				"COALESCE(\"U_BXPEmployeeID\", 0) IN (0, " + employee + ") AND COALESCE(\"U_BXPWorkCenter\", '') IN ('', " + center + ")",
				"COALESCE(\"U_BXPEmployeeID\", 0) DESC, COALESCE(\"U_BXPWorkCenter\", '') DESC");
			return t.Count > 0 ? t[0] : null;
		}
		#endregion
	}
}
