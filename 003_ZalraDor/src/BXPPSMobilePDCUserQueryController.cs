/*
 * Runs a posted user query by handing the request context and request body to the shared service.
 */
using BXPPSMobilePDCBLL;
using System.Web.Http;
using BxServiceCommon.Data;

namespace ZalraDor
{
    public class BXPPSMobilePDCUserQueryController : BXPPSMobilePDCControllerBase
    {
        public BXPPSMobilePDCUserQueryController(BXPPSMobilePDCBLL.BXPPSMobilePDCBLL services, ZalraDor webApi)
            : base(services, webApi)
        {
        }

        /// <summary>
        /// Listed as an unlicensed page, so the access check lets it through without a license.
        /// </summary>
        [HttpPost]
        public UserQueryResults Customization_ExecuteUserQuery(UserQueryRequest req)
        {
            return Services.Customization_ExecuteUserQuery(GetRequestContext(), req);
        }

    }

}
