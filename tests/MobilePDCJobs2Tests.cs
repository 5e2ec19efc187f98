// The Mobile PDC jobs W8-W15 through the module's controllers, as the host calls them (licensed jobs behind the check).
using System;
using System.Collections.Generic;
using System.Linq;
using BXPPSMobilePDCData;
using BxServiceCommon.Data;
using Xunit;
using ZalraDor;

namespace Tests
{
	/// <summary>
	/// Like the first job class, this one shares one module across its tests and loads its own
	/// script, "MobilePDCJobs2.sql", before each test.
	/// </summary>
	public class MobilePDCJobs2Tests : IClassFixture<MobilePDCModule>
	{
		private MobilePDCModule myDb;

		public MobilePDCJobs2Tests(MobilePDCModule db)
		{
			myDb = db;
			myDb.Load("MobilePDCJobs2.sql");
		}

		[Fact]
		public void W8_PalletsGetNewSSCCsExistingOnesValidateAndLocationsListTheirUnits()
		{
			var controller = myDb.Controller<BXPPSMobilePDCSerialShippingContainerController>();
			// GenerateSSCC stores a new pallet in PMX_LUID; its key must be above 5, the pallet
			// with key 5 that is checked next.
			SerialShippingContainer created = controller.GenerateSSCC();
			Assert.True(created.LUID > 5);
			Assert.Equal(created.SSCC, myDb.Scalar("SELECT \"SSCC\" FROM \"PMX_LUID\" WHERE \"InternalKey\" = " + created.LUID));
			// An SSCC is 18 digits long, the length defined by the GS1 standard.
			Assert.Equal(18, created.SSCC.Length);

			Assert.Equal(5, controller.ValidateExistingSSCC("000000000000000055").LUID);
			// An unknown SSCC gives LUID 0 instead of null.
			Assert.Equal(0, controller.ValidateExistingSSCC("999999999999999999").LUID);

			Assert.Equal(new[] { "5:000000000000000055" }, controller.GetSSCCByStorageLocationCode("LOC1").Select(s => s.LUID + ":" + s.SSCC));
			// A null storage location lists the SSCCs of every location.
			Assert.Equal(2, controller.GetSSCCByStorageLocationCode(null).Count);
		}

		[Fact]
		public void W9_SupervisorListsBookingsToApproveAndApprovesOneAndRejectsAnother()
		{
			var pdc = myDb.Controller<BXPPSMobilePDCPDCController>();
			List<Employee> employees = myDb.Controller<BXPPSMobilePDCEmployeeController>().GetAllPDCemployees(null);
			Assert.True(employees.Single(e => e.EmpNumber == 7).CanApproveJobs);
			Assert.False(employees.Single(e => e.EmpNumber == 8).CanApproveJobs);

			// Employee 8's bookings in March 2024 with the first flag set: those waiting for
			// approval.
			List<PDCBooking> open = pdc.QueryPDCBookingsByManyParameters(null, null, 8, new DateTime(2024, 3, 1), new DateTime(2024, 3, 31), true, false, false, false, false, 0);
			// The newest booking code comes first.
			Assert.Equal(new[] { "22", "21" }, open.Select(b => b.Code));
			Assert.Equal("Bob", open[0].EmployeeNameFirst);
			Assert.Equal(new[] { "Milling", "P1", "Bracket" }, new[] { open[0].OperationName, open[0].ProductCode, open[0].ProductName });

			open[0].ApprovalAccepted = true;
			// An empty string means the approval went through without a message.
			Assert.Equal("", pdc.ApproveOrRejectPDCbooking(open[0]));
			open[1].ApprovalRejected = true;
			// The rejection's return value is not checked; the database state below is.
			pdc.ApproveOrRejectPDCbooking(open[1]);
			Assert.Equal("Y", myDb.Scalar("SELECT \"U_BXPIsApproved\" FROM \"@BXPPDCBOOKING\" WHERE \"Code\" = '22'"));
			// Scalar returns a boxed decimal, and decimal equality ignores scale, so 1.000000
			// equals 1m.
			Assert.Equal(1m, myDb.Scalar("SELECT \"U_BXPRejectedQuantity\" FROM \"@BXPPDCBOOKING\" WHERE \"Code\" = '22'"));
			// both keep their state: not undone, the approved one waits for processing (3), the rejected one is done (7)
			Assert.Equal("22:N|3,21:N|7", myDb.Scalar("SELECT GROUP_CONCAT(\"Code\", ':', CONCAT_WS('|', \"U_BXPIsUnd\", \"U_BXPInventoryProcessState\") ORDER BY \"Code\" DESC) FROM \"@BXPPDCBOOKING\" WHERE \"Code\" IN ('21', '22')"));

			// With both decided, no booking is left waiting for approval.
			Assert.Empty(pdc.QueryPDCBookingsByManyParameters(null, null, 8, new DateTime(2024, 3, 1), new DateTime(2024, 3, 31), true, false, false, false, false, 0));
			// The second flag with 101 as last argument lists the approved booking 22.
			Assert.Equal("22", pdc.QueryPDCBookingsByManyParameters(null, null, 8, new DateTime(2024, 3, 1), new DateTime(2024, 3, 31), false, true, false, false, false, 101).Single().Code);
			// The third flag, narrowed to OPID1 on WC1, lists the rejected booking 21, which
			// counts as processed.
			PDCBooking rejected = pdc.QueryPDCBookingsByManyParameters("OPID1", "WC1", 8, new DateTime(2024, 3, 1), new DateTime(2024, 3, 31), false, false, true, false, false, 0).Single();
			Assert.Equal("21", rejected.Code);
			Assert.True(rejected.Processed);
		}

		[Fact]
		public void W10_QualityCheckOfAnOperationInHouseAndOfASupplierDeliveryIsPostedAndCounted()
		{
			var operations = myDb.Controller<BXPPSMobilePDCProductionOrderOperationController>();
			var workCenters = myDb.Controller<BXPPSMobilePDCWorkCenterController>();
			var employees = myDb.Controller<BXPPSMobilePDCEmployeeController>();
			OperationToQC waiting = operations.QueryOperationsToQC(0).Single();
			// Fields are compared positionally as objects, so each expected value must match in
			// type as well (int, bool, decimal, TimeSpan).
			Assert.Equal(new object[] { 1, 0, "OP10", "Milling", "Bob", true, 7m, new TimeSpan(9, 0, 0), "Mill 1" },
				new object[] { waiting.ProductionOrderDocEntry, waiting.ProductionOrderOperationLineNum, waiting.OperationCode, waiting.OperationName, waiting.FirstName, waiting.IsInhouse, waiting.OpenQuantity, waiting.DocTime, waiting.WorkCenterName });

			Operation operation = operations.GetOperationByIDQC("1-0");
			Assert.Equal(new object[] { "OPID1", "OP10", "101", 10m }, new object[] { operation.Code, operation.OperationCode, operation.ProductionOrderDocNum, operation.PlannedQuantity });
			Assert.Equal("WC1", workCenters.GetAvailableWorkCentersForOperationQC("QC").Single().Code);
			Assert.Equal("Mill 1", workCenters.GetWorkCenterByWorkCenterCodeAndFeature("WC1", "QC").Name);
			Assert.Null(workCenters.GetWorkCenterByWorkCenterCodeAndFeature("WC2", "QC"));
			// Only employee 8 has worked on OPID1, so employee 7 gives null.
			Assert.Equal(8, employees.QueryAllEmployeesForOperation("OPID1").Single().EmpNumber);
			Assert.Equal("Bob", employees.GetEmployeeDetailsForOperation("8", "OPID1").FirstName);
			Assert.Null(employees.GetEmployeeDetailsForOperation("7", "OPID1"));

			List<OperationParameter> parameters = operations.QueryOperationParameters("OPID1");
			Assert.Equal(new[] { "Length", "Surface" }, parameters.Select(p => p.Name));
			Assert.Equal(OperationParameterType.Numeric, parameters[0].Type);
			// Length is numeric with a maximum of 10.5, so the 10.1 set below lies within range.
			Assert.Equal(10.5m, parameters[0].MaxValue);
			Assert.Equal(new[] { "G=Good", "B=Bad" }, parameters[1].ValidValues.Select(v => v.Key + "=" + v.Value));

			parameters[0].Value = 10.1m;
			// An in-house check posted as Approve, for 4 pieces.
			operations.PostQCParameterJournals(new QCJournalHead { IsInhouse = true, EmployeeID = 8, WorkCenterCode = "WC1", InspectorID = 7, OperationID = "OPID1",
				OperationCode = "OP10", Quantity = 4, Result = QCResult.Approve, Parameters = parameters });
			Assert.Equal(10.1m, myDb.Scalar("SELECT \"U_BXPParameterValue\" FROM \"@BXPQUALITYASSURANCEJOURNAL\" WHERE \"U_BXPParameterName\" = 'Length'"));
			// The 4 approved pieces are counted under QCResult.Okay, and none under Rejected.
			Assert.Equal(4m, operations.GetCheckedQuantityOfOperation("OPID1", QCResult.Okay).Value);
			Assert.Equal(0m, operations.GetCheckedQuantityOfOperation("OPID1", QCResult.Rejected).Value);
			Assert.Empty(operations.QueryOperationsToQC(0));

			var partners = myDb.Controller<BXPPSMobilePDCBusinessPartnerController>();
			var deliveries = myDb.Controller<BXPPSMobilePDCDeliveryController>();
			Assert.Equal("Coating Ltd", partners.QueryAllSuppliersForOperation("OPID1").Single().Name);
			Assert.Equal("S1", partners.GetSupplierBySupplierCodeAndOperationID("S1", "OPID1").Code);
			Assert.Null(partners.GetSupplierBySupplierCodeAndOperationID("S2", "OPID1"));
			Delivery delivery = deliveries.QueryAllDeliveriesForOperationAndSupplier("OPID1", "S1").Single();
			// The delivery has DocEntry 50, document number 500 and quantity 6.
			Assert.Equal(new object[] { 50, 500, 6m }, new object[] { delivery.DocEntry, delivery.DocNumber, delivery.Quantity });
			Assert.Equal(50, deliveries.GetDeliveryByNumberSupplierCodeAndOperationID(500, "OPID1", "S1").DocEntry);
			Assert.Null(deliveries.GetDeliveryByNumberSupplierCodeAndOperationID(501, "OPID1", "S1"));
			// A supplier check is posted by delivery DocEntry instead of employee and work center,
			// with no parameters; its 2 rejected pieces show in the count.
			operations.PostQCParameterJournals(new QCJournalHead { DeliveryDocEntry = 50, InspectorID = 7, OperationID = "OPID1", OperationCode = "OP10",
				Quantity = 2, Result = QCResult.Rejected, Parameters = new List<OperationParameter>() });
			Assert.Equal(2m, operations.GetCheckedQuantityOfOperation("OPID1", QCResult.Rejected).Value);
		}

		[Fact]
		public void W11_ProductionMonitorShowsEachOperationWithItsLastBookingAndOpenQuantity()
		{
			Operation operation = myDb.Controller<BXPPSMobilePDCProductionOrderOperationController>().QueryOperationsForProductionMonitor(true).Single();
			// SetupTimeInSeconds 600 is 10 minutes; the last booking is 23, dated 5 March 2024 at
			// 09:00 and made by Bob, employee 8.
			Assert.Equal(new object[] { "OPID1", "OP10", "Bracket", "1-0", "101", 600m, 6m, "23", new DateTime(2024, 3, 5), new TimeSpan(9, 0, 0), "Bob", 8 },
				new object[] { operation.Code, operation.OperationCode, operation.MainProductName, operation.ScannedOperationID, operation.ProductionOrderDocNum, operation.SetupTimeInSeconds,
				operation.OpenQuantity, operation.LastPDCBookingID, operation.LastPDCBookingDate, operation.LastPDCBookingTime, operation.EmployeeFirstName, operation.EmployeeID });
		}

		[Fact]
		public void W12_WorkCenterJournalListsOpenEntriesAndTakesNewAndClosedOnes()
		{
			var journal = myDb.Controller<BXPPSMobilePDCWCJController>();
			Assert.Equal(new[] { "CL=Cleaning", "MT=Maintenance" }, journal.QueryWCJReasons(null).Select(r => r.Code + "=" + r.Name));
			// Only open entries are listed, and there is just one: J1.
			WCJItem open = journal.QueryWCJItems().Single();
			Assert.Equal(new object[] { "J1", "I", "Internal", "Maintenance", "Ann", "Mill 1", new TimeSpan(10, 15, 0), false },
				new object[] { open.Code, open.EntryTypeCode, open.EntryTypeDescription, open.ReasonDescription, open.EmployeeFirstName, open.WorkCenterName, open.Time, open.IsClosed });

			// An item with no Code is created as a new entry.
			journal.CreateOrUpdateWCJItem(new WCJItem { EmployeeID = 8, EntryTypeCode = "N", ReasonCode = "CL", WorkCenterCode = "WC2", Comment = "Waiting" });
			open.IsClosed = true;
			// The listed item, with IsClosed set, is sent back to close it.
			journal.CreateOrUpdateWCJItem(open);
			// After the closing, the single open entry is the new one, dated today.
			WCJItem added = journal.QueryWCJItems().Single();
			Assert.Equal(new object[] { "N", "Idle", "Cleaning", "Bob", "Lathe 2", "Waiting", DateTime.Today },
				new object[] { added.EntryTypeCode, added.EntryTypeDescription, added.ReasonDescription, added.EmployeeFirstName, added.WorkCenterName, added.Comment, added.Date });
			Assert.Equal("C", myDb.Scalar("SELECT \"U_BXPState\" FROM \"@BXPWCJRNL\" WHERE \"Code\" = 'J1'"));
			// The closed entry keeps its own date of 4 March 2024 rather than being moved to
			// today.
			Assert.Equal(new DateTime(2024, 3, 4), myDb.Scalar("SELECT \"U_BXPDate\" FROM \"@BXPWCJRNL\" WHERE \"Code\" = 'J1'"));
		}

		[Fact]
		public void W13_WorkCenterTicketsListOpenTicketsWithTheirTypeAndTakeNewAndClosedOnes()
		{
			var tickets = myDb.Controller<BXPPSMobilePDCWCTController>();
			Assert.Equal(new[] { "REP=Repair", "TOOL=Tool change" }, tickets.QueryWCTTickets(null).Select(t => t.Code + "=" + t.Name));
			WCTItem open = tickets.QueryWCTItems().Single();
			Assert.Equal(new object[] { "T1", "Repair", "Bob", "Lathe 2", "Leaking" }, new object[] { open.Code, open.EntryTypeDescription, open.EmployeeFirstName, open.WorkCenterName, open.Comment });

			// A new ticket, created the same way as the journal entry in W12.
			tickets.CreateOrUpdateWCTItem(new WCTItem { EmployeeID = 7, EntryTypeCode = "TOOL", WorkCenterCode = "WC1", Comment = "Blunt" });
			open.IsClosed = true;
			tickets.CreateOrUpdateWCTItem(open);
			WCTItem added = tickets.QueryWCTItems().Single();
			Assert.Equal(new object[] { "Tool change", "Ann", "Mill 1", "Blunt" }, new object[] { added.EntryTypeDescription, added.EmployeeFirstName, added.WorkCenterName, added.Comment });
			// The old ticket T1 is now in state C.
			Assert.Equal("C", myDb.Scalar("SELECT \"U_BXPState\" FROM \"@BXPWCTCKTS\" WHERE \"Code\" = 'T1'"));
		}

		[Fact]
		public void W14_CustomisedUserQueryAnswersWithNamedParametersAndALabelIsPrinted()
		{
			// The decimal parameter "1.5" is written in point notation, which the contract test
			// shows is read in the invariant culture.
			UserQueryResults result = myDb.Controller<BXPPSMobilePDCUserQueryController>().Customization_ExecuteUserQuery(new UserQueryRequest
			{
				UserQueryID = "BXPPSMobilePDC_OperationScreen_Bookings",
				NamedParameters = new List<UserQueryNamedParameter> { new UserQueryNamedParameter { Name = "Emp", Type = "int", Value = "8" },
					new UserQueryNamedParameter { Name = "MinQty", Type = "decimal", Value = "1.5" } }
			});
			Assert.Equal(new[] { "Code", "Qty", "Date", "Comment" }, result.Header.ColumnNames);
			Assert.Equal(new[] { "string", "decimal", "datetime", "string" }, result.Header.ColumnTypes);
			// Qty comes back as the text "4.000000", and a missing comment stays null rather than
			// becoming an empty string.
			Assert.Equal(new[] { "21", "4.000000", null }, new[] { result.Rows[0].Values[0], result.Rows[0].Values[1], result.Rows[0].Values[3] });
			Assert.Equal(new[] { "21", "22" }, result.Rows.Select(r => r.Values[0]));

			// Print writes its output through System.Diagnostics.Trace, so a listener on a
			// StringWriter captures it for the assertion.
			var printed = new System.IO.StringWriter();
			var listener = new System.Diagnostics.TextWriterTraceListener(printed);
			System.Diagnostics.Trace.Listeners.Add(listener);
			try
			{
				// A null return means the print succeeded.
				Assert.Null(myDb.Controller<BXPPSMobilePDCUserPrintingController>().Print(new UserPrintingRequest { LayoutName = "Pallet label", PrinterName = "Zebra 1", Copies = 2,
					PrintParameters = new List<UserQueryNamedParameter> { new UserQueryNamedParameter { Name = "DocEntry", Type = "int", Value = "1" } } }));
			}
			finally
			{
				// The listener is removed in finally because Trace.Listeners is process-wide;
				// otherwise later tests would keep writing into this writer.
				System.Diagnostics.Trace.Listeners.Remove(listener);
			}
			Assert.Contains("layout LBL10001 Pallet label, printer Zebra 1, copies 2, option 2 | DocEntry = 1", printed.ToString());
		}

		[Fact]
		public void W15_LicenceProbesOfTheModulesAnswerTrueOnceTheCheckLetThemThrough()
		{
			var pdc = myDb.Controller<BXPPSMobilePDCPDCController>();
			// Each of the four licence probes is called with null and must return true.
			Assert.Equal(new[] { true, true, true, true },
				new[] { pdc.CheckPDCLicense(null).Value, pdc.CheckPTMLicense(null).Value, pdc.CheckQCLicense(null).Value, pdc.CheckWCLicense(null).Value });
		}
	}
}
