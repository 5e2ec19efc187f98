// The data-access module, costing (MaCC) and price lists: references to and deletion of cost and price schemas,
// cost types and intermediate costs, formula evaluation on the database, the price lists (OPLN) and the local currency.
using System;
using System.Data;
using BxDALforADONET;
using BxDALInterfaces;
using BxLibCore;
using BxPPSDataSets;

namespace BxPPSDALModules
{
	public partial class BxPPSDALModule
	{
		#region Costing: shared helpers
		/// <summary>Whether any of the tables has a row whose field (one of the fields) holds the code.</summary>
		private static bool CostingIsReferenced(BxIDALTransaction tx, string code, params string[] tableAndFields)
		{
			string value = BxCoreUtility.ToSQLString(code);
			foreach (string tableAndField in tableAndFields)
			{
				string[] parts = tableAndField.Split('.');
				string[] fields = parts[1].Split('|');
				if (ItemsScalar(tx, "SELECT 1 AS \"V\" FROM \"" + parts[0] + "\" WHERE " + string.Join(" OR ", Array.ConvertAll(fields, f => "\"" + f + "\" = " + value))) != null)
					return true;
			}
			return false;
		}

		/// <summary>Deletes the lines (field = code) and the header (Code = code) of a schema.</summary>
		private static void CostingDeleteSchema(BxIADONETTransaction tx, DataTable header, DataColumn lineSchemaColumn, string code)
		{
			foreach (string sql in new[] { "DELETE FROM " + lineSchemaColumn.Table.QDBTableName() + " WHERE " + lineSchemaColumn.QDBColumnName() + " = @code",
				"DELETE FROM " + header.QDBTableName() + " WHERE \"Code\" = @code" })
				using (BxSqlCommand cmd = new BxSqlCommand(sql, tx))
				{
					cmd.Parameters.Add("@code", code, ParameterDirection.Input);
					cmd.ExecuteNonQuery();
				}
		}

		private const string CostingCostTypeFields = "U_BXPCostType0|U_BXPCostType1|U_BXPCostType2|U_BXPCostType3|U_BXPCostType4|U_BXPCostType5|U_BXPCostType6|U_BXPCostType7|U_BXPCostType8|U_BXPCostType9";
		#endregion

		#region Costing (MaCC) and price lists
		/// <summary>The company's local currency (OADM).</summary>
		public string GetLocalCurrencyFromCompanyDetails(BxIDALTransaction tx)
		{
			object currency = ItemsScalar(tx, "SELECT \"MainCurncy\" AS \"V\" FROM \"OADM\"");
			return currency == null || currency is DBNull ? null : Convert.ToString(currency);
		}

		/// <summary>The value of a formula (SQL expression) computed by the database; an invalid formula throws.</summary>
		public decimal MaCCCalculateExpression(BxIADONETTransaction tx, string expression)
		{
			using (BxSqlCommand cmd = new BxSqlCommand("SELECT (" + expression + ")", tx))
			{
				object value = cmd.ExecuteScalar();
				if (value == null || value is DBNull)
					throw new Exception("The expression " + expression + " has no value.");
				return Convert.ToDecimal(value, System.Globalization.CultureInfo.InvariantCulture);
			}
		}

		/// <summary>Whether the database can compute the formula; otherwise false with its message in error.</summary>
		public bool MaCCCheckExpression(BxIADONETTransaction tx, string expression, ref string error)
		{
			try
			{
				MaCCCalculateExpression(tx, expression);
				return true;
			}
			catch (Exception ex)
			{
				error = ex.Message;
				return false;
			}
		}

		/// <summary>A cost schema is in use while an item or an item group names it.</summary>
		public bool MaCCCostSchemaHasReference(BxIDALTransaction tx, string costSchemaCode)
		{
			return CostingIsReferenced(tx, costSchemaCode, "OITM.U_BXPCostSchema", "OITB.U_BXPCostSchema");
		}

		/// <summary>A price schema is in use while an item or an item group names it.</summary>
		public bool MaCCPriceSchemaHasReference(BxIDALTransaction tx, string priceSchemaCode)
		{
			return CostingIsReferenced(tx, priceSchemaCode, "OITM.U_BXPPriceSchema", "OITB.U_BXPPriceSchema");
		}

		/// <summary>A cost type is in use while a cost amount or a cost schema line names it.</summary>
		public bool MaCCCostTypeHasReference(BxIDALTransaction tx, string costTypeCode)
		{
			return CostingIsReferenced(tx, costTypeCode, BxPPSDataSet.Me.MaCCCostAmount.TableName + ".U_BXPCostType",
				BxPPSDataSet.Me.MaCCCostSchemaLine.TableName + "." + CostingCostTypeFields);
		}

		/// <summary>An intermediate cost is in use while a cost or price schema line adds to it.</summary>
		public bool MaCCIntermediateCostHasReference(BxIDALTransaction tx, string intermediateCostCode)
		{
			return CostingIsReferenced(tx, intermediateCostCode, BxPPSDataSet.Me.MaCCCostSchemaLine.TableName + ".U_BXPIntermediateCost",
				BxPPSDataSet.Me.MaCCPriceSchemaLine.TableName + ".U_BXPIntermediateCost");
		}

		/// <summary>Deletes the cost schema with its lines.</summary>
		public void MaCCCostSchemaDelete(BxIADONETTransaction tx, string costSchemaCode)
		{
			CostingDeleteSchema(tx, BxPPSDataSet.Me.MaCCCostSchema, BxPPSDataSet.Me.MaCCCostSchemaLine.Columns["U_BXPCostSchema"], costSchemaCode);
		}

		/// <summary>Deletes the price schema with its lines.</summary>
		public void MaCCPriceSchemaDelete(BxIADONETTransaction tx, string priceSchemaCode)
		{
			CostingDeleteSchema(tx, BxPPSDataSet.Me.MaCCPriceSchema, BxPPSDataSet.Me.MaCCPriceSchemaLine.Columns["U_BXPPriceSchema"], priceSchemaCode);
		}

		/// <summary>The default price list: the company's first one (lowest number, SAP's base price list); 0 without lists.</summary>
		public int PriceListGetDefault(BxIDALTransaction tx)
		{
			object number = ItemsScalar(tx, "SELECT MIN(" + BxPPSDataSet.Me.PriceList.PriceListNoSBOColumn.QDBColumnName() + ") AS \"V\" FROM \"OPLN\"");
			return number == null || number is DBNull ? 0 : Convert.ToInt32(number);
		}

		/// <summary>The price lists as number and name, by number (withEmpty: first an empty entry 0).</summary>
		public BxValidValues PriceListsQueryAsValidValues(BxIDALTransaction tx, bool withEmpty)
		{
			BxValidValues values = new BxValidValues(new BxValidValues.NumericComparer());
			if (withEmpty)
				values.Add(0, "");
			foreach (BxPPSDataSet.PriceListRow row in tx.QueryDataTable<BxPPSDataSet.PriceListDataTable>(null, BxPPSDataSet.Me.PriceList.PriceListNoSBOColumn.QDBColumnName()))
				values.Add(row.PriceListNoSBO, row.PriceListNameSBO);
			return values;
		}
		#endregion
	}
}
