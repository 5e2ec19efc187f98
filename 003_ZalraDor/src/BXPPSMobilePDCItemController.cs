/*
 * Serves item, batch number and serial number lookups. Each action passes its values and a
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

	public class BXPPSMobilePDCItemController : BXPPSMobilePDCControllerBase
	{
		public BXPPSMobilePDCItemController(BXPPSMobilePDCBLL.BXPPSMobilePDCBLL services, ZalraDor webApi) : base(services, webApi)
		{
		}

		[HttpGet]
		public List<SerialBatchItem> GetBatchNumbersForItem(string itemCode, string warehouse)
		{
			return Services.GetBatchNumbersForItem(GetRequestContext(), itemCode, warehouse);
		}

		[HttpGet]
		public SerialBatchItem GetSerialNumberForItem(string itemCode, string serialNumber, string warehouse)
		{
			return Services.GetSerialNumberForItem(GetRequestContext(), itemCode, serialNumber, warehouse);
		}

		/// <summary>
		/// This action has no verb attribute, so Web API's naming convention maps this public
		/// Get-prefixed method to HTTP GET, like its neighbours.
		/// </summary>
		public Item GetItemByItemCode(string itemCode)
		{
			return Services.GetItemByItemCode(GetRequestContext(), itemCode);
		}
	}
}
