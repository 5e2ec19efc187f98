/*
 * Accepts a printing request by POST and returns the results of the business-logic service's
 * UserPrinting call for the request's database.
 */
namespace ZalraDor
{
	using System.Net.Http;
	using System.Web;
	using System.Web.Http;
	using BLServicesBaseInterfaces;
	using BxServiceCommon.Data;

	public class BXPPSMobilePDCUserPrintingController : BXPPSMobilePDCControllerBase
	{
		public BXPPSMobilePDCUserPrintingController(BXPPSMobilePDCBLL.BXPPSMobilePDCBLL services, ZalraDor webApi) : base(services, webApi)
		{
		}

		/// <summary>
		/// The request body is bound to a UserPrintingRequest and handed over unchanged.
		/// </summary>
		[HttpPost]
		public UserPrintingResults Print(UserPrintingRequest printingRequest)
		{
			return Services.UserPrinting(GetRequestContext(), printingRequest);
		}
	}
}
