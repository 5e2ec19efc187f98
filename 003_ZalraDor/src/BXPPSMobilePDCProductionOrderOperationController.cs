/*
 * Serves operation lookups, QC parameters and journals, start, break and selection user queries,
 * and operation lists for monitoring and QC. Each action forms a request context from the
 * request's database name and forwards to the business-logic service. Several actions take extra
 * arguments that are bound from the request but not forwarded.
 */
namespace ZalraDor
{
	using System.Collections.Generic;
	using System.Net.Http;
	using System.Web;
	using System.Web.Http;
	using BLServicesBaseInterfaces;
	using BXPPSMobilePDCData;

	public class BXPPSMobilePDCProductionOrderOperationController : BXPPSMobilePDCControllerBase
	{
		public BXPPSMobilePDCProductionOrderOperationController(BXPPSMobilePDCBLL.BXPPSMobilePDCBLL services, ZalraDor webApi) : base(services, webApi)
		{
		}

		[HttpGet]
		public Operation GetOperationByID(string operationID)
		{
			return Services.GetOperationByID(GetRequestContext(), operationID);
		}

		/// <summary>
		/// This action has the same shape as GetOperationByID but calls the service's QC variant.
		/// Only the parameter name differs between the two actions.
		/// </summary>
		[HttpGet]
		public Operation GetOperationByIDQC(string operationIDQC)
		{
			return Services.GetOperationByIDQC(GetRequestContext(), operationIDQC);
		}

		[HttpGet]
		public Response BreakActiveOperations(int employeeID)
		{
			return Services.BreakActiveOperations(GetRequestContext(), employeeID);
		}

		[HttpGet]
		public Response StartNewOperationUserQuery(int actionCode, int employeeID, string operationID, bool isSetup, string terminalID)
		{
			return Services.StartNewOperationUserQuery(GetRequestContext(), actionCode, employeeID, operationID, isSetup, terminalID);
		}

		/// <summary>
		/// The dummy argument is not forwarded, so only employeeID reaches the service.
		/// </summary>
		[HttpGet]
		public List<Operation> GetActivePendingOperations(int employeeID, int dummy)
		{
			return Services.GetActivePendingOperations(GetRequestContext(), employeeID);
		}

		/// <summary>
		/// None of the three dummy integers reaches the service, only operationID does.
		/// </summary>
		[HttpGet]
		public Variant<bool> CheckOperationWasClosedAndFinished(string operationID, int dummy1, int dummy2, int dummy3)
		{
			return Services.CheckOperationWasClosedAndFinished(GetRequestContext(), operationID);
		}

		[HttpGet]
		public List<OperationParameter> QueryOperationParameters(string operationIDForParameters)
		{
			return Services.QueryOperationParameters(GetRequestContext(), operationIDForParameters);
		}

		/// <summary>
		/// A PUT whose body is bound to a QCJournalHead. Nothing is returned, so failures reach the
		/// client only as exceptions.
		/// </summary>
		[HttpPut]
		public void PostQCParameterJournals(QCJournalHead journalHead)
		{
			Services.PostQCParameterJournals(GetRequestContext(), journalHead);
		}

		/// <summary>
		/// The QCResult argument is bound from the request, since this is a GET, and is passed to
		/// the service together with the operation ID.
		/// </summary>
		[HttpGet]
		public Variant<decimal> GetCheckedQuantityOfOperation(string operationIDtoCheck, QCResult result)
		{
			return Services.GetCheckedQuantityOfOperation(GetRequestContext(), operationIDtoCheck, result);
		}

		/// <summary>
		/// operationIDs and jobSetups each arrive as one string and are passed on without being
		/// split or parsed here.
		/// </summary>
		[HttpGet]
		public Response ExecuteProductionOrderOperationSelectionUserQuery(int actionCode, int employeeID, string operationIDs, string jobSetups, string terminalID)
		{
			return Services.ExecuteProductionOrderOperationSelectionUserQuery(GetRequestContext(), actionCode, employeeID, operationIDs, jobSetups, terminalID);
		}

		/// <summary>
		/// The flag is not forwarded, and QueryOperationsToQC below also drops its argument. Both
		/// service calls receive only the request context.
		/// </summary>
		[HttpGet]
		public List<Operation> QueryOperationsForProductionMonitor(bool forProductionMonitor)
		{
			return Services.QueryOperationsForProductionMonitor(GetRequestContext());
		}

		[HttpGet]
		public List<OperationToQC> QueryOperationsToQC(int dummyDummy)
		{
			return Services.QueryOperationsToQC(GetRequestContext());
		}
	}
}
