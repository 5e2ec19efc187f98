/*
 * Declares the shared state of this partial business-logic module: connection parameters, a
 * data-access module, an extra database name with a checked flag, two procedure names, and numeric
 * and string codes used by the user-interface forms.
 */
using System.Xml.Serialization;
using System.Runtime.Remoting;
using System.Resources;

using BxPPSDALModules;
using BxDALInterfaces;
using BxDALforADONET;
using BxPPSDataSets;

using SAPbobsCOM;
using BxDALforSBODIAPI;

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {
        #region membri privati
        // membri privati
        BxDBConnectionParams myDBConnectionParams;
        BxPPSDALModule myDAL;
        string myTempCode;
        const string BINLOCSERBATSEP = "§~§";
        string myExtraDbName;
        /// <summary>
        /// As a bool field, this starts false until code sets it.
        /// </summary>
        bool myExtraDbChecked;
        string myProductionComponentsToConsumeProcedureName;
        string myRemoveLocksForProductionOrderLineProcedureName;
        #endregion

        #region dichiarazioni per i form dell'interfaccia utente
        /// <summary>
        /// The document type is an integer, while every form type below is a string.
        /// </summary>
        protected const int DOCTYPE_GoodsIssue = 60;
        protected const string FORMTYPE_Warehouses = "62";
        protected const string FORMTYPE_BusinessPartners = "134";
        protected const string FORMTYPE_Employees = "60100";
        protected const string FORMTYPE_ItemGroup = "63";
        protected const string FORMTYPE_ItemMasterData = "150";
        #endregion
    }
}
