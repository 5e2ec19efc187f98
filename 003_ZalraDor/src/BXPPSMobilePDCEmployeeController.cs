/*
 * Serves employee lookups, time-recording records and logs, login or logout, and user-query calls.
 * Every action adds a request context built from the request's database name and forwards its
 * arguments in declared order to the business-logic service, returning the result unchanged.
 */
namespace ZalraDor
{
	using System.Collections.Generic;
	using System.Net.Http;
	using System.Web;
	using System.Web.Http;
	using BLServicesBaseInterfaces;
	using BXPPSMobilePDCData;

	public class BXPPSMobilePDCEmployeeController : BXPPSMobilePDCControllerBase
	{
		public BXPPSMobilePDCEmployeeController(BXPPSMobilePDCBLL.BXPPSMobilePDCBLL services, ZalraDor webApi) : base(services, webApi)
		{
		}

		[HttpGet]
		public Employee GetEmployeeDetails(string idString)
		{
			return Services.GetEmployeeDetails(GetRequestContext(), idString);
		}

		/// <summary>
		/// The employeesAll argument is bound but not forwarded, so the service is asked for all
		/// employees of the request's database.
		/// </summary>
		[HttpGet]
		public List<Employee> GetAllPDCemployees(string employeesAll)
		{
			return Services.GetAllPDCemployees(GetRequestContext());
		}

		[HttpGet]
		public PTMRecord GetEmployeeLastPTMRecord(int ptmEmployeeID)
		{
			return Services.GetEmployeeLastPTMRecord(GetRequestContext(), ptmEmployeeID);
		}

		[HttpGet]
		public List<PTMLog> QueryPTMLog(int ptmLogEmployeeID)
		{
			return Services.QueryPTMLog(GetRequestContext(), ptmLogEmployeeID);
		}

		/// <summary>
		/// A PUT whose body is bound to a PTMRecord. Nothing is returned, so failures reach the
		/// client only as exceptions from the service.
		/// </summary>
		[HttpPut]
		public void PerfomLoginOrLogout(PTMRecord ptmRecord)
		{
			Services.PerfomLoginOrLogout(GetRequestContext(), ptmRecord);
		}

		/// <summary>
		/// The employee ID is a string here, while the other actions in this controller take it as
		/// an int.
		/// </summary>
		[HttpGet]
		public Employee GetEmployeeDetailsForOperation(string employeeID, string operationID)
		{
			return Services.GetEmployeeDetailsForOperation(GetRequestContext(), employeeID, operationID);
		}

		[HttpGet]
		public List<Employee> QueryAllEmployeesForOperation(string operationID)
		{
			return Services.QueryAllEmployeesForOperation(GetRequestContext(), operationID);
		}

		/// <summary>
		/// actionCode, employeeID and terminalID go to the service as given, and the service builds
		/// the returned Response.
		/// </summary>
		[HttpGet]
        public Response ExecuteUserIdentificationUserQuery(int actionCode, int employeeID, string terminalID)
        {
			return Services.ExecuteUserIdentificationUserQuery(GetRequestContext(), actionCode, employeeID, terminalID);
		}

		[HttpGet]
		public Response ExecuteJobCompletionDefaultValueUserQuery(int employeeID, string terminalID)
		{
			return Services.ExecuteJobCompletionDefaultValueUserQuery(GetRequestContext(), employeeID, terminalID);
		}
	}
}
