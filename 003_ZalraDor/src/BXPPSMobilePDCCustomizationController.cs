/*
 * Serves customization data and custom field definitions over HTTP GET, forwarding the request
 * context to the shared service; the module's access check treats both actions as unlicensed.
 */
using BXPPSMobilePDCBLL;
using System.Web.Http;
using System;
using BxServiceCommon.Data;
using System.Collections.Generic;

namespace ZalraDor
{

    public class BXPPSMobilePDCCustomizationController : BXPPSMobilePDCControllerBase
    {
        /// <summary>
        /// The module registers one shared service instance in the container that supplies this
        /// argument.
        /// </summary>
        public BXPPSMobilePDCCustomizationController(BXPPSMobilePDCBLL.BXPPSMobilePDCBLL services, ZalraDor webApi)
            : base(services, webApi)
        {
        }

        [HttpGet]
        public CustomizationData Get(DateTime sinceDate, bool expandFileData)
        {
            return Services.GetCustomizationData(GetRequestContext());
        }

        [HttpGet]
        public List<CustomFieldDefintion> GetFieldDefinitions(string tableAndFieldnames)
        {
            return Services.Customization_GetFieldDefinition(GetRequestContext(), tableAndFieldnames);
        }

    }

}
