// The Mobile PDC service contract: the request methods BXPPSMobilePDCBLL offers to the Web API controllers.
using System;
using System.Collections.Generic;

using BXPPSMobilePDCData;
using BLServicesBaseInterfaces;
using BxServiceCommon.Data;

namespace BXPPSMobilePDCServices
{
    /// <summary>
    /// Every method takes a BLRequestContext as its first parameter. Single bool, string, decimal
    /// and DateTime answers come wrapped in Variant&lt;T&gt;, except Quit, which returns a plain
    /// bool.
    /// </summary>
    public interface IPDCServices
    {
        /// <summary>
        /// Takes the employee identifier as a string, as GetEmployeeDetailsForOperation also does,
        /// while most other methods take an int employeeID.
        /// </summary>
        Employee GetEmployeeDetails(BLRequestContext request, string idString);
        AdminInfo GetStartUpConfiguration(BLRequestContext request);
        /// <summary>
        /// Each license check takes one string argument and answers with a Variant&lt;bool&gt;.
        /// </summary>
        Variant<bool> CheckPDCLicense(BLRequestContext request, string dummyPDCLic);
        Variant<bool> CheckPTMLicense(BLRequestContext request, string dummyPTMLic);
        Variant<bool> CheckQCLicense(BLRequestContext request, string dummyQCLic);
        Variant<bool> CheckWCLicense(BLRequestContext request, string dummyWCLic);
        /// <summary>
        /// Has the same parameters and return type as GetOperationByID below. The same pairing
        /// holds for the two GetAvailableWorkCentersForOperation methods.
        /// </summary>
        Operation GetOperationByIDQC(BLRequestContext request, string operationID);
        Operation GetOperationByID(BLRequestContext request, string operationID);
        List<WorkCenter> GetAvailableWorkCentersForOperationQC(BLRequestContext request, string operationFeature);
        List<WorkCenter> GetAvailableWorkCentersForOperation(BLRequestContext request, string operationFeature);
        Configuration GetConfiguration(BLRequestContext request);
        ExtendedTerminalConfiguration GetExtendedTerminalConfiguration(BLRequestContext request, int employeeID, string terminalID);
        /// <summary>
        /// Like the other user-query methods here, it returns a Response. The caller reads Result,
        /// and Error or Warning for the message text.
        /// </summary>
        Response StartNewOperationUserQuery(BLRequestContext request, int actionCode, int employeeID, string operationID, bool isSetup, string terminalID);
        List<Operation> GetActivePendingOperations(BLRequestContext request, int employeeID);
        /// <summary>
        /// GetMaterialsForOperation and GetProductsForOperation share one parameter list. Because
        /// JobStart and OperationStart share the value 6, passing either one sends the same number.
        /// </summary>
        List<PDCMaterial> GetMaterialsForOperation(BLRequestContext request, string operationCode, string workCenterCode, PDCPostingCodes postingCode, decimal completedQuantity, decimal rejectedQuantity);
        List<PDCProduct> GetProductsForOperation(BLRequestContext request, string operationCode, string workCenterCode, PDCPostingCodes postingCode, decimal completedQuantity, decimal rejectedQuantity);
        /// <summary>
        /// Takes a list of bookings and returns one string value for the whole call.
        /// </summary>
        Variant<string> CreatePDCBookings(BLRequestContext request, List<PDCBooking> createdPDCBookings);
        WorkCenter GetWorkCenterByWorkCenterCode(BLRequestContext request, string workCenterCode);
        void ApproveOrRejectPDCbooking(BLRequestContext request, PDCBooking pdcBooking);
        Variant<bool> CheckOperationIsAlreadyStartedByEmployeeOnWorkCenter(BLRequestContext request, string operationID, int employeeID, string workCenterCode);
        /// <summary>
        /// Besides the operation, work center, employee, date range and production-order filters,
        /// it takes five independent booking-state flags.
        /// </summary>
        List<PDCBooking> QueryPDCBookingsByManyParameters(BLRequestContext request, string operationCode, string workCenterCode, int employeeID, DateTime dateFrom, DateTime dateTo, bool unapproved, bool approved, bool rejected, bool processed, bool errors, int productionOrder);
        /// <summary>
        /// The returned Response carries BrokenOperations as well as Result, Error and Warning.
        /// </summary>
        Response BreakActiveOperations(BLRequestContext request, int employeeID);
        Variant<bool> CheckOperationWasClosedAndFinished(BLRequestContext request, string operationID);
        SerialBatchItem GetSerialNumberForItem(BLRequestContext request, string itemCode, string serialNumber, string warehouse);
        List<SerialBatchItem> GetBatchNumbersForItem(BLRequestContext request, string itemCode, string warehouse);
        Variant<bool> PDCBookingHasSetup(BLRequestContext request, string operationCodeToCheckHasSetup, string workCenterCode);
        Variant<bool> PDCBookingHasSetupOpen(BLRequestContext request, string operationCodeToCheckHasSetupOpen, string workCenterCode);
        List<WorkCenter> GetAllWorkCenters(BLRequestContext request);
        List<Employee> GetAllPDCemployees(BLRequestContext request);
        /// <summary>
        /// GetEmployeeLastPTMRecord and PerfomLoginOrLogout both work with a PTMRecord.
        /// </summary>
        PTMRecord GetEmployeeLastPTMRecord(BLRequestContext request, int ptmEmployeeID);
        Reason GetReason(BLRequestContext request, string reasonCode);
        List<Reason> QueryAllReasons(BLRequestContext request);
        void PerfomLoginOrLogout(BLRequestContext request, PTMRecord ptmRecord);
        Employee GetEmployeeDetailsForOperation(BLRequestContext request, string employeeID, string operationID);
        List<Employee> QueryAllEmployeesForOperation(BLRequestContext request, string operationID);
        WorkCenter GetWorkCenterByWorkCenterCodeAndFeature(BLRequestContext request, string workCenterCode, string featureCode);
        List<OperationParameter> QueryOperationParameters(BLRequestContext request, string operationIDForParameters);
        void PostQCParameterJournals(BLRequestContext request, QCJournalHead journalHead);
        Delivery GetDeliveryByNumberSupplierCodeAndOperationID(BLRequestContext request, int docNum, string operationID, string supplierCode);
        BusinessPartner GetSupplierBySupplierCodeAndOperationID(BLRequestContext request, string supplierCode, string operationID);
        List<Delivery> QueryAllDeliveriesForOperationAndSupplier(BLRequestContext request, string operationID, string supplierCode);
        List<BusinessPartner> QueryAllSuppliersForOperation(BLRequestContext request, string operationID);
        /// <summary>
        /// QCResult values follow their declaration order starting at 0, so Okay is 0, Rejected is
        /// 1 and Future_Rework is 4.
        /// </summary>
        Variant<decimal> GetCheckedQuantityOfOperation(BLRequestContext request, string operationIDtoCheck, QCResult result);
        /// <summary>
        /// This is the only method whose context parameter is named context rather than request.
        /// The type is the same.
        /// </summary>
        List<CustomFieldDefintion> Customization_GetFieldDefinition(BLRequestContext context, string tableAndFieldnames);
        /// <summary>
        /// Rows come back as lists of objects. Column names and types come back through two out
        /// lists, so a caller must declare both variables even when it does not use them.
        /// </summary>
        List<List<object>> ExecuteUserQuery(BLRequestContext request, string userQueryName, List<UserQueryNamedParameter> parameters, out List<string> resultFieldNames, out List<string> resultFieldTypes);
        Response ExecuteUserIdentificationUserQuery(BLRequestContext request, int actionCode, int employeeID, string terminalID);
        /// <summary>
        /// Takes operationIDs and jobSetups as single strings, not as lists.
        /// </summary>
        Response ExecuteProductionOrderOperationSelectionUserQuery(BLRequestContext request, int actionCode, int employeeID, string operationIDs, string jobSetups, string terminalID);
        /// <summary>
        /// Takes a posting code, two quantities and a decimal duration. JobCompletion equals
        /// ClockOn (1), so the call cannot tell the two apart.
        /// </summary>
        Response JobQuantitiesUserQuery(BLRequestContext request, int actionCode, int employeeID, string operationID, decimal completedQuantity, decimal rejectedQuantity, PDCPostingCodes postingCode, decimal duration, string workCenterCode, string terminalID);
        Response ExecuteJobCompletionDefaultValueUserQuery(BLRequestContext request, int employeeID, string terminalID);
        /// <summary>
        /// Operation IDs, work center codes and both quantities are each passed as one string. The
        /// factors come back as a list of string-decimal pairs, which, unlike a dictionary, allows
        /// the same key more than once.
        /// </summary>
        List<KeyValuePair<string, decimal>> QueryPersonalDurationFactors(BLRequestContext request, int actionCode, int employeeID, string operationIDs, string workCenterCodes, string completedQuantities, string rejectedQuantities, string terminalID);
        CustomizationData GetCustomizationData(BLRequestContext request);
        UserQueryResults Customization_ExecuteUserQuery(BLRequestContext request, UserQueryRequest uqparams);
        List<Operation> QueryOperationsForProductionMonitor(BLRequestContext request);
        List<PTMLog> QueryPTMLog(BLRequestContext request, int ptmLogEmployeeID);
        /// <summary>
        /// The answer comes wrapped in Variant&lt;DateTime&gt;, like the other single-value
        /// answers.
        /// </summary>
        Variant<DateTime> GetServerTime(BLRequestContext request);
        Item GetItemByItemCode(BLRequestContext request, string itemCode);
        List<OperationToQC> QueryOperationsToQC(BLRequestContext request);
        UserPrintingResults UserPrinting(BLRequestContext request, UserPrintingRequest printData);
        List<WCJItem> QueryWCJItems(BLRequestContext request);
        List<WCTItem> QueryWCTItems(BLRequestContext request);
        /// <summary>
        /// Returns nothing. The same holds for CreateOrUpdateWCTItem.
        /// </summary>
        void CreateOrUpdateWCJItem(BLRequestContext request, WCJItem item);
        void CreateOrUpdateWCTItem(BLRequestContext request, WCTItem item);
        List<WCJReason> QueryWCJReasons(BLRequestContext request, string wcjReason);
        List<WCTTicketType> QueryWCTTickets(BLRequestContext request, string wctTicketTypes);
        List<BinLocation> GetBinLocationsByWareHouseCode(BLRequestContext request, string warehouseCode);
        BinLocation GetBinLocationByInternalNumber(BLRequestContext request, int internalNumber);
        BinLocation GetBinLocationByBarCodeOrBinLocationCode(BLRequestContext request, string code);
        Variant<decimal> GetBinLocationAvailableQuantityByCode(BLRequestContext request, string itemCode, string warehouseCode, string binLocationCode);
        SerialShippingContainer GenerateSSCC(BLRequestContext request);
        SerialShippingContainer ValidateExistingSSCC(BLRequestContext request, string sscc);
        List<SerialShippingContainer> GetSSCCByStorageLocationCode(BLRequestContext request, string storeLocationCode);
        /// <summary>
        /// Returns a plain bool, not a Variant&lt;bool&gt;.
        /// </summary>
        bool Quit(BLRequestContext request);
    }
}
