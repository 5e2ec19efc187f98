/*
 * Serves delivery lookups over HTTP GET. Each action forwards its query values with a
 * database-bound request context to the business-logic service.
 */
namespace ZalraDor
{
	using System.Collections.Generic;
	using System.Net.Http;
	using System.Web;
	using System.Web.Http;
	using BLServicesBaseInterfaces;
	using BXPPSMobilePDCData;

	public class BXPPSMobilePDCDeliveryController : BXPPSMobilePDCControllerBase
	{
		public BXPPSMobilePDCDeliveryController(BXPPSMobilePDCBLL.BXPPSMobilePDCBLL services, ZalraDor webApi) : base(services, webApi)
		{
		}

		[HttpGet]
		public Delivery GetDeliveryByNumberSupplierCodeAndOperationID(int docNum, string operationID, string supplierCode)
		{
			return Services.GetDeliveryByNumberSupplierCodeAndOperationID(GetRequestContext(), docNum, operationID, supplierCode);
		}

		/// <summary>
		/// Whatever list the service returns, including an empty one, is sent to the client
		/// unchanged.
		/// </summary>
		[HttpGet]
		public List<Delivery> QueryAllDeliveriesForOperationAndSupplier(string operationID, string supplierCode)
		{
			return Services.QueryAllDeliveriesForOperationAndSupplier(GetRequestContext(), operationID, supplierCode);
		}
	}
}
