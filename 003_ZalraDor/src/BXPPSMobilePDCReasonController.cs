/*
 * Looks up a single reason by code or lists all reasons. Both go through the business-logic
 * service with a request context built from the request's database name.
 */
namespace ZalraDor
{
	using System.Collections.Generic;
	using System.Net.Http;
	using System.Web;
	using System.Web.Http;
	using BLServicesBaseInterfaces;
	using BXPPSMobilePDCData;

	public class BXPPSMobilePDCReasonController : BXPPSMobilePDCControllerBase
	{
		public BXPPSMobilePDCReasonController(BXPPSMobilePDCBLL.BXPPSMobilePDCBLL services, ZalraDor webApi) : base(services, webApi)
		{
		}

		[HttpGet]
		public Reason GetReason(string reasonCode)
		{
			return Services.GetReason(GetRequestContext(), reasonCode);
		}

		/// <summary>
		/// The request context is the only input the service receives here.
		/// </summary>
		[HttpGet]
		public List<Reason> QueryAllReasons()
		{
			return Services.QueryAllReasons(GetRequestContext());
		}
	}
}
