/*
 * Base for these Web API controllers. It keeps the business-logic service and the host object
 * given to the constructor, and turns entries in the request's property bag into what the actions
 * need: a database-bound context for service calls, or the database and token for quitting.
 */
namespace ZalraDor
{
	using System;
	using System.Net.Http;
	using System.Web;
	using System.Web.Http;
	using BLServicesBaseInterfaces;

	public class BXPPSMobilePDCControllerBase : ApiController
	{
		/// <summary>
		/// Set once in the constructor and read by every derived action through Services.
		/// </summary>
		private BXPPSMobilePDCBLL.BXPPSMobilePDCBLL myServices;
		/// <summary>
		/// Used only for its connection manager when a client quits.
		/// </summary>
		private ZalraDor myWebAPI;

		protected BXPPSMobilePDCBLL.BXPPSMobilePDCBLL Services
		{
			get
			{
				return myServices;
			}
		}

		public BXPPSMobilePDCControllerBase(BXPPSMobilePDCBLL.BXPPSMobilePDCBLL services, ZalraDor webApi)
		{
			myServices = services;
			myWebAPI = webApi;
		}

		protected BLRequestContext GetRequestContext()
		{
			return GetRequestContext(false);
		}

		/// <summary>
		/// Reads the database name from the request's property bag under BX_DATABASE. The entry has
		/// to be on the request before the action runs, and a value with empty text throws an
		/// exception. When common is set, the lookup is skipped and the context carries a null
		/// authentication context.
		/// </summary>
		protected BLRequestContext GetRequestContext(bool common)
		{
			string authenticationContext = null;
			if (!common)
			{
				authenticationContext = Request.Properties["BX_DATABASE"].ToString();
				if (string.IsNullOrEmpty(authenticationContext))
				{
					throw new Exception("RequestContext: DATABASE not specified");
				}
			}

			return new BLRequestContext()
			{
				AuthenticationContext = authenticationContext
			};
		}

		/// <summary>
		/// Reads both the database and the access token from the property bag and checks the
		/// database first. Only after both checks pass is the connection manager's QuitClient
		/// called, and its boolean result is returned.
		/// </summary>
		protected bool QuitClient()
		{
			string database = Request.Properties["BX_DATABASE"].ToString();
			string accessToken = Request.Properties["BX_ACCESSTOKEN"].ToString();

			if (string.IsNullOrEmpty(database))
				throw new Exception("RequestContext: DATABASE not specified");

			if (string.IsNullOrEmpty(accessToken))
				throw new Exception("RequestContext: ACCESSTOKEN not specified");

			return myWebAPI.ConnectionManager.QuitClient(database, accessToken);
		}
	}
}
