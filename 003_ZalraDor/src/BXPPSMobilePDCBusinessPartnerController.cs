/*
 * Serves two GET lookups of suppliers for an operation, each building a request context in the
 * base class and forwarding its arguments to the business layer.
 */
namespace ZalraDor
{
	using System.Collections.Generic;
	using System.Net.Http;
	using System.Web;
	using System.Web.Http;
	using BLServicesBaseInterfaces;
	using BXPPSMobilePDCData;

	/// <summary>
	/// The class is named for business partners, while its actions cover suppliers for an
	/// operation.
	/// </summary>
	public class BXPPSMobilePDCBusinessPartnerController : BXPPSMobilePDCControllerBase
	{
		public BXPPSMobilePDCBusinessPartnerController(BXPPSMobilePDCBLL.BXPPSMobilePDCBLL services, ZalraDor webApi) : base(services, webApi)
		{
		}

		[HttpGet]
		public BusinessPartner GetSupplierBySupplierCodeAndOperationID(string supplierCode, string operationID)
		{
			// The parameterless GetRequestContext demands BX_DATABASE on the request and throws
			// before this business layer call if it is absent or empty.
			return Services.GetSupplierBySupplierCodeAndOperationID(GetRequestContext(), supplierCode, operationID);
		}

		[HttpGet]
		public List<BusinessPartner> QueryAllSuppliersForOperation(string operationID)
		{
			// The business layer's list is returned as is.
			return Services.QueryAllSuppliersForOperation(GetRequestContext(), operationID);
		}
	}
}
