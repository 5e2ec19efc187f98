/*
 * Declares a controller with no actions of its own; its constructor only passes the business-layer
 * services and the web API host to BXPPSMobilePDCControllerBase.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http;
using System.Web.Http.Description;

using BxServiceCommon.Data;
using BXPPSMobilePDCData;
using BXPPSMobilePDCBLL;


namespace ZalraDor
{
    public class BXPPSMobilePDCLinensingController : BXPPSMobilePDCControllerBase
    {
        public BXPPSMobilePDCLinensingController(BXPPSMobilePDCBLL.BXPPSMobilePDCBLL services, ZalraDor webApi)
            : base(services, webApi)
        {
        }
    }
}
