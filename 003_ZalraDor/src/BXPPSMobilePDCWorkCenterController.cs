/*
 * Looks up work centers over HTTP GET, each action forwarding the request context and its
 * arguments to the shared service and returning its result unchanged. The module's access check
 * counts the two QC actions against the QC license and the rest against PDC.
 */
using BXPPSMobilePDCBLL;
using BXPPSMobilePDCData;
using System.Collections.Generic;
using System.Web.Http;

namespace ZalraDor
{

    public class BXPPSMobilePDCWorkCenterController : BXPPSMobilePDCControllerBase
    {
        public BXPPSMobilePDCWorkCenterController(BXPPSMobilePDCBLL.BXPPSMobilePDCBLL services, ZalraDor webApi)
            : base(services, webApi)
        {
        }

        /// <summary>
        /// The access check counts this action against the default PDC license.
        /// </summary>
        [HttpGet]
        public List<WorkCenter> GetAvailableWorkCentersForOperation(string operationFeature)
        {
            return Services.GetAvailableWorkCentersForOperation(GetRequestContext(), operationFeature);
        }

        /// <summary>
        /// The access check counts this action against the QC license, not PDC.
        /// </summary>
        [HttpGet]
        public List<WorkCenter> GetAvailableWorkCentersForOperationQC(string operationFeatureQC)
        {
            return Services.GetAvailableWorkCentersForOperationQC(GetRequestContext(), operationFeatureQC);
        }

        [HttpGet]
        public WorkCenter GetWorkCenterByWorkCenterCode(string workCenterCode, int dummy1)
        {
            return Services.GetWorkCenterByWorkCenterCode(GetRequestContext(), workCenterCode);
        }

        [HttpGet]
        public List<WorkCenter> GetAllWorkCenters(string workCentersAll)
        {
            return Services.GetAllWorkCenters(GetRequestContext());
        }

        /// <summary>
        /// The module's access check also counts this action against the QC license.
        /// </summary>
        [HttpGet]
        public WorkCenter GetWorkCenterByWorkCenterCodeAndFeature(string workCenterCode, string featureCode)
        {
            return Services.GetWorkCenterByWorkCenterCodeAndFeature(GetRequestContext(), workCenterCode, featureCode);
        }
    }

}
