/*
 * Serves start-up, configuration and server-time queries, plus a quit action. The queries go to
 * the business-logic service with a database-bound request context, and quitting ends the client's
 * session through the base class.
 */
namespace ZalraDor
{
	using System;
	using System.Net.Http;
	using System.Web;
	using System.Web.Http;
	using BLServicesBaseInterfaces;
	using BXPPSMobilePDCData;
	using BxServiceCommon.Data;

	public class BXPPSMobilePDCCommonController : BXPPSMobilePDCControllerBase
	{
		public BXPPSMobilePDCCommonController(BXPPSMobilePDCBLL.BXPPSMobilePDCBLL services, ZalraDor webApi) : base(services, webApi)
		{
		}

		[HttpGet]
		public AdminInfo GetStartUpConfiguration() 
		{
			return Services.GetStartUpConfiguration(GetRequestContext());
		}

		/// <summary>
		/// The dummy argument is bound from the request but not passed on, so the service returns
		/// the configuration for the request's database alone.
		/// </summary>
		[HttpGet]
        public BXPPSMobilePDCData.Configuration GetConfiguration(string dummy)
        {
			return Services.GetConfiguration(GetRequestContext());
        }

		[HttpGet]
		public ExtendedTerminalConfiguration GetExtendedTerminalConfiguration(int employeeID, string terminalID)
		{
			return Services.GetExtendedTerminalConfiguration(GetRequestContext(), employeeID, terminalID);
		}

		/// <summary>
		/// Unlike the other actions, this one needs both the database and the access token on the
		/// request, and QuitClient checks them in that order.
		/// </summary>
		[HttpGet]
		public bool Quit(string dummyUser)
		{
			return QuitClient();
		}

		/// <summary>
		/// The serverTime flag is not forwarded, so its value has no effect on the returned time.
		/// </summary>
		[HttpGet]
		public Variant<DateTime> GetServerTime(bool serverTime)
		{
			return Services.GetServerTime(GetRequestContext());
		}
	}
}
