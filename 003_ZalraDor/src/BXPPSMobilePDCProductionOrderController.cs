/*
 * Returns the materials and the products for an operation, given a posting code and the completed
 * and rejected quantities. Each action calls the business-logic service with a database-bound
 * request context.
 */
namespace ZalraDor
{
	using System.Collections.Generic;
	using System.Net.Http;
	using System.Web;
	using System.Web.Http;
	using BLServicesBaseInterfaces;
	using BXPPSMobilePDCData;

	public class BXPPSMobilePDCProductionOrderController : BXPPSMobilePDCControllerBase
	{
		public BXPPSMobilePDCProductionOrderController(BXPPSMobilePDCBLL.BXPPSMobilePDCBLL services, ZalraDor webApi) : base(services, webApi)
		{
		}

		[HttpGet]
		public List<PDCMaterial> GetMaterialsForOperation(string operationCode, string workCenterCode, PDCPostingCodes postingCode, decimal completedQuantity, decimal rejectedQuantity)
		{
			return Services.GetMaterialsForOperation(GetRequestContext(), operationCode, workCenterCode, postingCode, completedQuantity, rejectedQuantity);
		}

		/// <summary>
		/// Apart from the extra int dummy, whose value is not passed on, this action takes the same
		/// parameters as GetMaterialsForOperation. The service receives the same five values.
		/// </summary>
		[HttpGet]
		public List<PDCProduct> GetProductsForOperation(string operationCode, string workCenterCode, PDCPostingCodes postingCode, decimal completedQuantity, decimal rejectedQuantity, int dummy)
		{
			return Services.GetProductsForOperation(GetRequestContext(), operationCode, workCenterCode, postingCode, completedQuantity, rejectedQuantity);
		}
	}
}
