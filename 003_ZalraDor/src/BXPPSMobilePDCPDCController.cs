/*
 * Serves booking creation, querying and approval, checks on operation start and setup state,
 * license checks, and user-query calls about job quantities and personal duration factors. Every
 * action builds a request context from the request's database name and hands its arguments, in
 * declared order, to the business-logic service. Except for the approval action, the service's
 * result is returned unchanged.
 */
namespace ZalraDor
{
	using System;
	using System.Collections.Generic;
	using System.Net.Http;
	using System.Web;
	using System.Web.Http;
	using BLServicesBaseInterfaces;
	using BXPPSMobilePDCData;

	public class BXPPSMobilePDCPDCController : BXPPSMobilePDCControllerBase
	{
		public BXPPSMobilePDCPDCController(BXPPSMobilePDCBLL.BXPPSMobilePDCBLL services, ZalraDor webApi) : base(services, webApi)
		{
		}

		/// <summary>
		/// A POST whose body is bound to a list of bookings. The whole list goes to the service in
		/// one call, and its Variant&lt;string&gt; result is returned.
		/// </summary>
		[HttpPost]
		public Variant<string> CreatePDCbookings(List<PDCBooking> createdPDCBookings)
		{
			return Services.CreatePDCBookings(GetRequestContext(), createdPDCBookings);
		}

		/// <summary>
		/// All eleven filters come from the query string and go to the service unchanged. The five
		/// status flags and the date range are neither combined nor checked here.
		/// </summary>
		[HttpGet]
		public List<PDCBooking> QueryPDCBookingsByManyParameters(string operationCode, string workCenterCode, int employeeID, DateTime dateFrom, DateTime dateTo, bool unapproved, bool approved, bool rejected, bool processed, bool errors, int productionOrder)
		{
			return Services.QueryPDCBookingsByManyParameters(GetRequestContext(), operationCode, workCenterCode, employeeID, dateFrom, dateTo, unapproved, approved, rejected, processed, errors, productionOrder);
		}

		[HttpPut]
		public string ApproveOrRejectPDCbooking(PDCBooking pdcBooking)

		{
			// The service call's outcome is not inspected. When the call returns, the client
			// always gets an empty string, and any exception propagates instead.
			Services.ApproveOrRejectPDCbooking(GetRequestContext(), pdcBooking);
			return "";
		}

		[HttpGet]
		public Variant<bool> CheckOperationIsAlreadyStartedByEmployeeOnWorkCenter(string operationID, int employeeID, string workCenterCode)
		{
			return Services.CheckOperationIsAlreadyStartedByEmployeeOnWorkCenter(GetRequestContext(), operationID, employeeID, workCenterCode);
		}

		[HttpGet]
		public Variant<bool> PDCBookingHasSetup(string operationCodeToCheckHasSetup, string workCenterCode)
		{
			return Services.PDCBookingHasSetup(GetRequestContext(), operationCodeToCheckHasSetup, workCenterCode);
		}

		[HttpGet]
		public Variant<bool> PDCBookingHasSetupOpen(string operationCodeToCheckHasSetupOpen, string workCenterCode)
		{
			return Services.PDCBookingHasSetupOpen(GetRequestContext(), operationCodeToCheckHasSetupOpen, workCenterCode);
		}

		/// <summary>
		/// The four license checks differ only in the service method they call, and each forwards
		/// its string argument as given.
		/// </summary>
		[HttpGet]
		public Variant<bool> CheckPDCLicense(string dummyPDCLic)
		{
			return Services.CheckPDCLicense(GetRequestContext(), dummyPDCLic);
		}

		[HttpGet]
		public Variant<bool> CheckPTMLicense(string dummyPTMLic)
		{
			return Services.CheckPTMLicense(GetRequestContext(), dummyPTMLic);
		}

		[HttpGet]
		public Variant<bool> CheckQCLicense(string dummyQCLic)
		{
			return Services.CheckQCLicense(GetRequestContext(), dummyQCLic);
		}

		[HttpGet]
		public Variant<bool> CheckWCLicense(string dummyWCLic)
		{
			return Services.CheckWCLicense(GetRequestContext(), dummyWCLic);
		}

		/// <summary>
		/// Nine values, with the quantities and duration as decimals and the posting code as a
		/// PDCPostingCodes value, go to the service in declared order.
		/// </summary>
		[HttpGet]
		public Response JobQuantitiesUserQuery(int actionCode, int employeeID, string operationID, decimal completedQuantity, decimal rejectedQuantity, PDCPostingCodes postingCode, decimal duration, string workCenterCode, string terminalID)
		{
			return Services.JobQuantitiesUserQuery(GetRequestContext(), actionCode, employeeID, operationID, completedQuantity, rejectedQuantity, postingCode, duration, workCenterCode, terminalID);
		}

		/// <summary>
		/// Operation IDs, work center codes and both quantity strings arrive as single strings and
		/// are passed on unchanged. This action neither splits nor parses them.
		/// </summary>
		[HttpGet]
		public List<KeyValuePair<string, decimal>> QueryPersonalDurationFactors(int actionCode, int employeeID, string operationIDs, string workCenterCodes, string completedQuantities, string rejectedQuantities, string terminalID)
		{
			return Services.QueryPersonalDurationFactors(GetRequestContext(), actionCode, employeeID, operationIDs, workCenterCodes, completedQuantities, rejectedQuantities, terminalID);
		}
	}
}
