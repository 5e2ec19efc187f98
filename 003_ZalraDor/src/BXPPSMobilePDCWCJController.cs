/*
 * Lists WCJ items and reasons, and creates or updates a single item. Each action forwards to the
 * business-logic service with a request context built from the request's database name.
 */
namespace ZalraDor
{
	using System.Collections.Generic;
	using System.Net.Http;
	using System.Web;
	using System.Web.Http;
	using BLServicesBaseInterfaces;
	using BXPPSMobilePDCData;

	public class BXPPSMobilePDCWCJController : BXPPSMobilePDCControllerBase
	{
		public BXPPSMobilePDCWCJController(BXPPSMobilePDCBLL.BXPPSMobilePDCBLL services, ZalraDor webApi) : base(services, webApi)
		{
		}

		[HttpGet]
		public List<WCJItem> QueryWCJItems()
		{
			return Services.QueryWCJItems(GetRequestContext());
		}

		/// <summary>
		/// One POST covers both creation and update. The service decides which happens, and nothing
		/// is returned to the client.
		/// </summary>
		[HttpPost]
		public void CreateOrUpdateWCJItem(WCJItem item)
		{
			Services.CreateOrUpdateWCJItem(GetRequestContext(), item);
		}

		/// <summary>
		/// The string filter is forwarded as given.
		/// </summary>
		[HttpGet]
		public List<WCJReason> QueryWCJReasons(string wcjReason)
		{
			return Services.QueryWCJReasons(GetRequestContext(), wcjReason);
		}
	}
}
