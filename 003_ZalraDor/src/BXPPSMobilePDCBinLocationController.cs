/*
 * Serves bin location lookups over HTTP GET. Each action builds a request context from the
 * database name stored on the incoming request and passes it, with the query values unchanged, to
 * the business-logic service, whose result becomes the response.
 */
namespace ZalraDor
{
	using System.Collections.Generic;
	using System.Net.Http;
	using System.Web;
	using System.Web.Http;
	using BLServicesBaseInterfaces;
	using BXPPSMobilePDCData;

	public class BXPPSMobilePDCBinLocationController : BXPPSMobilePDCControllerBase
	{
		public BXPPSMobilePDCBinLocationController(BXPPSMobilePDCBLL.BXPPSMobilePDCBLL services, ZalraDor webApi) : base(services, webApi)
		{
		}

		[HttpGet]
		public List<BinLocation> GetBinLocationsByWareHouseCode(string wareHouseCode)
		{
			return Services.GetBinLocationsByWareHouseCode(GetRequestContext(), wareHouseCode);
		}

		[HttpGet]
		public BinLocation GetBinLocationByInternalNumber(int internalNumber)
		{
			return Services.GetBinLocationByInternalNumber(GetRequestContext(), internalNumber);
		}

		/// <summary>
		/// One code string is used for both the barcode and the bin location code lookup, and the
		/// service decides how it is matched.
		/// </summary>
		[HttpGet]
		public BinLocation GetBinLocationByBarCodeOrBinLocationCode(string code)
		{
			return Services.GetBinLocationByBarCodeOrBinLocationCode(GetRequestContext(), code);
		}

		/// <summary>
		/// All three codes are forwarded in the order item, warehouse, bin location. Null or empty
		/// values are not checked here and reach the service unchanged.
		/// </summary>
		[HttpGet]
		public Variant<decimal> GetBinLocationAvailableQuantityByCode(string itemCode, string warehouseCode, string binLocationCode)
		{
			return Services.GetBinLocationAvailableQuantityByCode(GetRequestContext(), itemCode, warehouseCode, binLocationCode);
		}
	}
}
