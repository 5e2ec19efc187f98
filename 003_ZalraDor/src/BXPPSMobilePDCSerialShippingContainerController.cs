/*
 * Generates a new serial shipping container, checks an existing code and lists containers by
 * storage location. Each goes through the business-logic service with a database-bound request
 * context.
 */
namespace ZalraDor
{
	using System.Collections.Generic;
	using System.Net.Http;
	using System.Web;
	using System.Web.Http;
	using BLServicesBaseInterfaces;
	using BXPPSMobilePDCData;

	public class BXPPSMobilePDCSerialShippingContainerController : BXPPSMobilePDCControllerBase
	{
		public BXPPSMobilePDCSerialShippingContainerController(BXPPSMobilePDCBLL.BXPPSMobilePDCBLL services, ZalraDor webApi) : base(services, webApi)
		{
		}

		/// <summary>
		/// Takes no input besides the request context, so the new container comes entirely from the
		/// service.
		/// </summary>
		[HttpGet]
		public SerialShippingContainer GenerateSSCC()
		{
			return Services.GenerateSSCC(GetRequestContext());
		}

		/// <summary>
		/// The code is forwarded as given, with no format check in this action.
		/// </summary>
		[HttpGet]
		public SerialShippingContainer ValidateExistingSSCC(string sscc)
		{
			return Services.ValidateExistingSSCC(GetRequestContext(), sscc);
		}

		[HttpGet]
		public List<SerialShippingContainer> GetSSCCByStorageLocationCode(string storeLocationCode)
		{
			return Services.GetSSCCByStorageLocationCode(GetRequestContext(), storeLocationCode);
		}
	}
}
