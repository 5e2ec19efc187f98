// Stand-in for the SAP Business One DI API: the bridge object for lookups.
using System;

namespace SAPbobsCOM
{
    public class SBObob
    {
        private readonly Company myCompany;

        internal SBObob(Company company)
        {
            myCompany = company;
        }

        /// <summary>
        /// The item's price (field 0, named after its currency) and its currency (field 1, Currency) in the price list
        /// of the business partner. The stand-in knows no quantity or period discounts, so quantity and date change nothing.
        /// </summary>
        public Recordset GetItemPrice(string CardCode, string ItemCode, double Amount, DateTime Date)
        {
            var recordset = new Recordset(myCompany);
            const string price = " FROM \"OCRD\" c JOIN \"ITM1\" p ON p.\"PriceList\" = c.\"ListNum\" WHERE c.\"CardCode\" = @p0 AND p.\"ItemCode\" = @p1";
            string currency = Convert.ToString(myCompany.Scalar("SELECT p.\"Currency\"" + price, CardCode, ItemCode));
            recordset.Query("SELECT p.\"Price\" AS \"" + currency.Replace("\"", "\"\"") + "\", p.\"Currency\"" + price, CardCode, ItemCode);
            return recordset;
        }
    }
}
