/*
 * Exposes one POST action that runs a customization user query only when the query ID mentions one
 * of two screens, then passes the request and the base class's request context to the business
 * layer.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http;
using System.Web.Http.Description;

using BxServiceCommon.Data;

using BXPPSMobilePDCData;
using BXPPSMobilePDCBLL;

using System.Data.SqlClient;

namespace ZalraDor
{
    public class BXPPSMobilePDCUserQueryUnauthorizedController : BXPPSMobilePDCControllerBase
    {
        public BXPPSMobilePDCUserQueryUnauthorizedController(BXPPSMobilePDCBLL.BXPPSMobilePDCBLL services, ZalraDor webApi)
            : base(services, webApi)
        {
        }

        /// <summary>
        /// Runs a user query from the pre-approved list.
        /// </summary>
        [HttpPost]
        public UserQueryResults RunQuery(UserQueryRequest req)
        {
            // This is a case-sensitive substring test, so any ID containing either text passes,
            // such as "XLoginScreenY". A null request or null ID throws before any query runs.
            if (!req.UserQueryID.Contains("LoginScreen") && !req.UserQueryID.Contains("PTMScreen")) throw new Exception("Forbidden user query: " + req.UserQueryID);

            return Services.Customization_ExecuteUserQuery(GetRequestContext(), req);
        }

    }
}
