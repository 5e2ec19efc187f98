// The data-access module, settings area: business partners, employees, company settings (OADM), the add-on's
// configuration values, reasons and users.
using System;
using System.Collections.Generic;
using BxDALInterfaces;
using BxLibCore;
using BxPPSDataSets;
using TxDataSets;

namespace BxPPSDALModules
{
	public partial class BxPPSDALModule
	{
		#region Business partners
		public BxPPSDataSet.BusinessPartnersDataTable BusinessPartnersQuery(BxIDALTransaction tx, string filter, string orderBy = null)
		{
			return tx.QueryDataTable<BxPPSDataSet.BusinessPartnersDataTable>(filter, orderBy);
		}

		/// <summary>The first business partner of the filter, or null.</summary>
		public BxPPSDataSet.BusinessPartnersRow BusinessPartnerGet(BxIDALTransaction tx, string filter, string orderBy = null)
		{
			BxPPSDataSet.BusinessPartnersDataTable t = BusinessPartnersQuery(tx, filter, orderBy);
			return t.Count > 0 ? t[0] : null;
		}

		public BxPPSDataSet.BusinessPartnersDataTable BusinessPartnersQueryByCardCodes(BxIDALTransaction tx, List<string> cardCodes)
		{
			BxPPSDataSet.BusinessPartnersDataTable t = BxPPSDataSet.Me.BusinessPartners;
			return BusinessPartnersQuery(tx, t.CardCodeColumn.ClauseIN(cardCodes), t.CardCodeColumn.QDBColumnName());
		}
		#endregion

		#region Employees
		public BxPPSDataSet.EmployeesDataTable EmployeesQueryByEmployeeIDs(BxIADONETTransaction tx, List<int> employeeIDs)
		{
			BxPPSDataSet.EmployeesDataTable t = BxPPSDataSet.Me.Employees;
			return tx.QueryDataTable<BxPPSDataSet.EmployeesDataTable>(t.EmployeeIDSBOColumn.ClauseIN(employeeIDs), t.EmployeeIDSBOColumn.QDBColumnName());
		}

		/// <summary>The employee whose ID (empID) the terminal badge carries, or null.</summary>
		public BxPPSDataSet.EmployeesRow EmployeeGetByBadgeID(BxIADONETTransaction tx, int id)
		{
			BxPPSDataSet.EmployeesDataTable t = tx.QueryDataTable<BxPPSDataSet.EmployeesDataTable>(BxPPSDataSet.Me.Employees.EmployeeIDSBOColumn.ClauseEQ(id), null);
			return t.Count > 0 ? t[0] : null;
		}

		/// <summary>
		/// The active employee whose PIN code (OHEM.U_BXPPinCode) is pinCode, or null; employeeId gets the employee's ID
		/// as the terminal sends it back (null when not found).
		/// </summary>
		public BxPPSDataSet.EmployeesRow EmployeeGetByPinCode(BxIADONETTransaction tx, string pinCode, out string employeeId)
		{
			BxPPSDataSet.EmployeesDataTable e = BxPPSDataSet.Me.Employees;
			BxPPSDataSet.EmployeesDataTable t = tx.QueryDataTable<BxPPSDataSet.EmployeesDataTable>("\"U_BXPPinCode\" = " + BxCoreUtility.ToSQLString(pinCode ?? "")
				+ " AND (" + e.IsActiveSBOColumn.ClauseIsNull() + " OR " + e.IsActiveSBOColumn.ClauseNE("N") + ")", null);
			employeeId = t.Count > 0 ? BxCoreUtility.IntToString(t[0].EmployeeIDSBO) : null;
			return t.Count > 0 ? t[0] : null;
		}
		#endregion

		#region Company settings, configuration, reasons, users
		/// <summary>The value of the add-on's configuration key; null when the key does not exist ("" for an empty value).</summary>
		public string GetBXConfigValue(BxIADONETTransaction tx, string key)
		{
			TxDataSet.ConfigurationDataTable c = TxDataSet.Me.Configuration;
			object value = PDCAreaScalar(tx, "SELECT COALESCE(" + c.ValueColumn.QDBColumnName() + ", '') FROM " + c.QDBTableName() + " WHERE " + c.CodeColumn.QDBColumnName() + " = @p0", key);
			return value == null ? null : Convert.ToString(value);
		}

		/// <summary>The company's inventory and planning settings: its settings row (OADM), or null.</summary>
		public BxPPSDataSet.CompanyInventoryPlanningSettingsRow CompanyGetInventoryPlanningSettings(BxIADONETTransaction tx)
		{
			BxPPSDataSet.CompanyInventoryPlanningSettingsDataTable t = tx.QueryDataTable<BxPPSDataSet.CompanyInventoryPlanningSettingsDataTable>("SELECT * FROM \"OADM\"", null, 1);
			return t.Count > 0 ? t[0] : null;
		}

		/// <summary>Whether the company keeps a perpetual inventory (OADM.ContInvnt = 'Y').</summary>
		public bool CompanyGetUsePerpetualInventory(BxIADONETTransaction tx)
		{
			return GetPerpentualInventoryState(tx) == "Y";
		}

		/// <summary>The perpetual inventory flag of the company, "Y" or "N".</summary>
		public string GetPerpentualInventoryState(BxIADONETTransaction tx)
		{
			return Convert.ToString(PDCAreaScalar(tx, "SELECT COALESCE(\"ContInvnt\", 'N') FROM \"OADM\" LIMIT 1") ?? "N");
		}

		/// <summary>The company's default warehouse (OADM.DfltWhs), or null.</summary>
		public string CompanyGetDefaultWarehouse(BxIADONETTransaction tx)
		{
			return (string)PDCAreaScalar(tx, "SELECT \"DfltWhs\" FROM \"OADM\" LIMIT 1");
		}

		/// <summary>The company's holiday calendar (OADM.HldCode), or null.</summary>
		public string CompanyGetHolidayCode(BxIADONETTransaction tx)
		{
			return (string)PDCAreaScalar(tx, "SELECT \"HldCode\" FROM \"OADM\" LIMIT 1");
		}

		/// <summary>The default warehouse of the user's defaults group (OUSR.DfltsGroup to OUDG.Warehouse), or null.</summary>
		public string UserGetDefaultWarehouse(BxIADONETTransaction tx, int userSign)
		{
			return (string)PDCAreaScalar(tx, "SELECT g.\"Warehouse\" FROM \"OUSR\" u JOIN \"OUDG\" g ON g.\"Code\" = u.\"DfltsGroup\" WHERE u.\"USERID\" = @p0", userSign);
		}

		/// <summary>The name of the reason code, or null.</summary>
		public string ReasonGetNameFromCode(BxIADONETTransaction tx, string reasonCode)
		{
			BxPPSDataSet.ReasonCodesDataTable t = BxPPSDataSet.Me.ReasonCodes;
			return (string)PDCAreaScalar(tx, "SELECT " + t.NameColumn.QDBColumnName() + " FROM " + t.QDBTableName() + " WHERE " + t.CodeColumn.QDBColumnName() + " = @p0", reasonCode);
		}
		#endregion
	}
}
