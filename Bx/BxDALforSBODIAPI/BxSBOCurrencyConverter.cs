// Converts amounts between the local currency of a SAP company and other currencies at the day's exchange rate.
using System;
using SAPbobsCOM;

namespace BxDALforSBODIAPI
{
	/// <summary>Rates as the company keeps them (ORTT): one unit of the currency costs Rate in local currency.</summary>
	public class BxSBOCurrencyConverter
	{
		private readonly Company myCompany;
		private string myLocalCurrency;

		public BxSBOCurrencyConverter(Company company)
		{
			myCompany = company;
		}

		/// <summary>The local currency of the company (general settings).</summary>
		public string LocalCurrency
		{
			get
			{
				if (myLocalCurrency == null)
					myLocalCurrency = Convert.ToString(Query("SELECT \"MainCurncy\" FROM \"OADM\" LIMIT 1"));
				return myLocalCurrency;
			}
		}

		/// <summary>false when the currency has no rate on that day.</summary>
		public bool ConvertToLocalCurrency(decimal amount, string currency, DateTime date, out decimal localAmount)
		{
			decimal rate;
			bool found = GetRate(currency, date, out rate);
			localAmount = found ? amount * rate : 0;
			return found;
		}

		/// <summary>false when the currency has no rate on that day.</summary>
		public bool ConvertFromLocalCurrency(decimal localAmount, string currency, DateTime date, out decimal amount)
		{
			decimal rate;
			bool found = GetRate(currency, date, out rate);
			amount = found ? localAmount / rate : 0;
			return found;
		}

		/// <summary>The local currency (or none) has the rate 1.</summary>
		private bool GetRate(string currency, DateTime date, out decimal rate)
		{
			rate = 1;
			if (string.IsNullOrEmpty(currency) || string.Equals(currency, LocalCurrency, StringComparison.OrdinalIgnoreCase))
				return true;
			object value = Query("SELECT \"Rate\" FROM \"ORTT\" WHERE \"Currency\" = @p0 AND \"RateDate\" = @p1", currency, date.Date);
			if (value == null || Convert.ToDecimal(value) == 0)
				return false;
			rate = Convert.ToDecimal(value);
			return true;
		}

		/// <summary>The first field of the first row; the shared company is used by one caller at a time.</summary>
		private object Query(string sql, params object[] args)
		{
			lock (myCompany)
			{
				Recordset rs = (Recordset)myCompany.GetBusinessObject(BoObjectTypes.BoRecordset);
				rs.Query(sql, args);
				return rs.EoF ? null : rs.Fields.Item(0).Value;
			}
		}
	}
}
