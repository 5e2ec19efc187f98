// The Mobile PDC web jobs W1-W7 (terminal start, session end, employee, attendance, operation start, booking,
// materials and products) through the module's controllers as the host joins them, on a company database.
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
    /// xUnit builds one MobilePDCModule for the whole class and passes that same instance to the
    /// constructor, which runs once per test method, so every test works through one shared module.
    /// </summary>
    public class MobilePDCJobs1Tests : IClassFixture<MobilePDCModule>
    {
        /// <summary>
        /// The shared fixture; tests use it to reach the module's controllers and to run raw SQL
        /// scalars and statements against the company database.
        /// </summary>
        private readonly MobilePDCModule myModule;

        public MobilePDCJobs1Tests(MobilePDCModule module)
        {
            myModule = module;
            // Because this sits in the constructor, Load runs with the same script before every
            // test method, not once per class.
            myModule.Load("MobilePDCJobs1.sql");
        }

        [Fact]
        public void W1_TerminalStartLoadsSettingsConfigurationAndCustomization()
        {
            // Controller<T>() is called here without an access token, while W2 passes one as the
            // second argument to tie requests to a registered client.
            var common = myModule.Controller<BXPPSMobilePDCCommonController>();
            AdminInfo admin = common.GetStartUpConfiguration();
            // The start-up database name must equal the fixture's Name, the same value W2
            // registers with the connection manager.
            Assert.Equal(myModule.Name, admin.DatabaseName);
            Assert.Equal("Company", admin.CompanyName);
            // The quoted dots are .NET custom-format literals, so the separators print as dots
            // whatever the current culture is.
            Assert.Equal("dd'.'MM'.'yyyy", admin.DateFormatString);
            Assert.Equal("de-DE", admin.Language);
            Assert.Equal(3, admin.QuantityDigits);

            Configuration config = common.GetConfiguration(null);
            Assert.Equal(45, config.GlobalIdleTimeout);
            Assert.True(config.PDCLogoutAfterBooking);
            // Both permission flags are compared as one array so that a failure reports the pair
            // together.
            Assert.Equal(new[] { true, false }, new[] { config.WorkerCanModifyBookings, config.ApproverCanModifyBookings });

            // employee 7 at terminal T1 (work center WC1): the employee's row at WC1 wins over the general one
            ExtendedTerminalConfiguration terminal = common.GetExtendedTerminalConfiguration(7, "T1");
            Assert.Equal("WC1", terminal.WorkCenter);
            Assert.True(terminal.SimpleJobCompletion);
            // BinLocation holds the bin's internal number and BinLocationName its code; W7 expects
            // the bin with bar code BC-A2 to have internal number 2.
            Assert.Equal(2, terminal.BinLocation);
            Assert.Equal("01-A2", terminal.BinLocationName);
            Assert.False(terminal.RejectedQuantity);
            Assert.True(terminal.ManualJobDuration);
            // another employee at an unknown terminal: the general row, which ignores the work center
            ExtendedTerminalConfiguration other = common.GetExtendedTerminalConfiguration(8, "T9");
            // RejectedQuantity is false for employee 7 at T1 but true here, so each lookup reads
            // its own row.
            Assert.Null(other.WorkCenter);
            Assert.True(other.RejectedQuantity);

            // GetServerTime returns a nullable value, and a null would throw on Value and fail the
            // test; the five-minute tolerance keeps the check independent of exact timing.
            Assert.True(Math.Abs((common.GetServerTime(true).Value - DateTime.Now).TotalMinutes) < 5);

            var customization = myModule.Controller<BXPPSMobilePDCCustomizationController>();
            CustomizationData data = customization.Get(DateTime.MinValue, false);
            Assert.Equal("U_Shift", data.ScreenFields.Single().FieldName);
            // The user query IDs are sorted before comparing, so the order in which the controller
            // returns them is not tested.
            Assert.Equal(new[] { "BXPPSMobilePDC_Labels", "BXPPSMobilePDC_LoginScreenName" }, data.UserQueries.OrderBy(q => q));
            Assert.Equal("DueDate", data.CustomSortingMethods.Single().Field1);

            // Definitions are requested as comma-separated table.field names; "bad" has no table
            // part and yields no entry, so three names give two results, in request order.
            var fields = customization.GetFieldDefinitions("OWOR.U_Shift,OWOR.ItemCode,bad");
            Assert.Equal(2, fields.Count);
            Assert.Equal("Shift", fields[0].Description);
            Assert.Equal(10, fields[0].EditSize);
            // Each valid value is rendered as key:value, so the shift field offers exactly the
            // codes E and L with their texts.
            Assert.Equal(new[] { "E:Early", "L:Late" }, fields[0].ValidValues.Select(v => v.Key + ":" + v.Value));
            // The standard ItemCode field still returns a definition, just with a null
            // description.
            Assert.Null(fields[1].Description);
        }

        [Fact]
        public void W2_QuitEndsTheClientSessionOfTheAccessToken()
        {
            // the broker's connection manager, as the host hands it to the module and records each request's client
            var connections = new Host.ConnectionManager();
            // The order matters: the module gets the manager first, and only then is a client
            // registered under the module's name and the token that the controller below carries.
            myModule.Module.SetConnectionManager(connections);
            connections.Connect(myModule.Name, "w2-token");

            var common = myModule.Controller<BXPPSMobilePDCCommonController>("w2-token");
            // The first Quit ends the client session and returns true, and the repeat returns
            // false, so Quit reports whether it actually ended a session.
            Assert.True(common.Quit("7"));
            Assert.False(common.Quit("7"));
        }

        [Fact]
        public void W3_EmployeeIsIdentifiedByPinAndTheLoginQueriesRun()
        {
            var employees = myModule.Controller<BXPPSMobilePDCEmployeeController>();
            // The PIN alone identifies the employee; EmpNumber is the numeric ID and EmpPDCId the
            // same ID as a string.
            Employee anna = employees.GetEmployeeDetails("1234");
            Assert.Equal(7, anna.EmpNumber);
            Assert.Equal("7", anna.EmpPDCId);
            Assert.Equal("Berg", anna.LastName);
            Assert.True(anna.CanApproveJobs);
            Assert.False(anna.CanUseQCTerminal);
            Assert.Equal(2, anna.MaximumParallelOperations);
            Assert.Null(employees.GetEmployeeDetails("9999"));   // inactive
            // A PIN that matches no employee returns null rather than throwing.
            Assert.Null(employees.GetEmployeeDetails("0000"));
            // the role QCLEAD only contains the quality check role QC, so it does not grant it
            Assert.False(employees.GetEmployeeDetails("2468").CanUseQCTerminal);

            // the identification query: no row lets the employee in, a row "E", text refuses with the text
            Assert.True(employees.ExecuteUserIdentificationUserQuery(1, 7, "T1").Result);
            // For employee 8 the query returns a text row, which comes back as Error with Result
            // false.
            Response refused = employees.ExecuteUserIdentificationUserQuery(1, 8, "T1");
            Assert.False(refused.Result);
            Assert.Equal("Employee Cole is blocked at T1", refused.Error);

            // This controller runs named user queries by ID, with each named parameter given as a
            // string value plus a type name.
            var unauthorized = myModule.Controller<BXPPSMobilePDCUserQueryUnauthorizedController>();
            var request = new UserQueryRequest { UserQueryID = "BXPPSMobilePDC_LoginScreenName",
                NamedParameters = new List<UserQueryNamedParameter> { new UserQueryNamedParameter { Name = "Emp", Type = "int", Value = "8" } } };
            UserQueryResults result = unauthorized.RunQuery(request);
            // Every value in a result row is returned as a string, including the numeric Parallel
            // column.
            Assert.Equal(new[] { "FirstName", "LastName", "Parallel" }, result.Header.ColumnNames);
            Assert.Equal(new[] { "Ben", "Cole", "1" }, result.Rows.Single().Values);
            request.UserQueryID = "BXPPSMobilePDC_Labels";
            // Running the same request under the Labels ID throws; Assert.Throws matches the exact
            // type, so a derived exception type would fail this test.
            Assert.Throws<Exception>(() => unauthorized.RunQuery(request));
        }

        [Fact]
        public void W4_ClockInAndOutWithReasonShowsInHistoryAndBreaksActiveJobs()
        {
            var reasons = myModule.Controller<BXPPSMobilePDCReasonController>();
            // The test expects reasons ordered by code, each shown as code:name.
            Assert.Equal(new[] { "DOC:Doctor", "PRV:Private" }, reasons.QueryAllReasons().Select(r => r.Code + ":" + r.Name));
            Assert.Equal("Doctor", reasons.GetReason("DOC").Name);
            Assert.Null(reasons.GetReason("XXX"));

            // employee 8 came yesterday 07:30 and left 16:15 for the doctor
            var employees = myModule.Controller<BXPPSMobilePDCEmployeeController>();
            // DateTime.Today carries no time part; the time of day travels separately as a
            // TimeSpan in each record.
            DateTime yesterday = DateTime.Today.AddDays(-1);
            // Action true records arriving and false records leaving, which is the order the
            // history below expects.
            employees.PerfomLoginOrLogout(new PTMRecord { Action = true, Date = yesterday, Time = new TimeSpan(7, 30, 0), EmployeeID = 8 });
            employees.PerfomLoginOrLogout(new PTMRecord { Action = false, Date = yesterday, Time = new TimeSpan(16, 15, 0), EmployeeID = 8, ReasonCode = "DOC" });
            // Both attendance rows must carry a non-empty integrity signature; Convert.ToInt64
            // evens out whichever numeric type COUNT returns.
            Assert.Equal(2L, Convert.ToInt64(myModule.Scalar("SELECT COUNT(*) FROM \"@BXPATTENDANCELOG\" WHERE \"U_BXPEmployeeID\" = 8 AND \"U_BXPIntegritySignature\" <> ''")));

            PTMRecord last = employees.GetEmployeeLastPTMRecord(8);
            Assert.False(last.Action);
            Assert.Equal(yesterday, last.Date);
            Assert.Equal(new TimeSpan(16, 15, 0), last.Time);
            // The expected text differs from the name "Doctor" that the reason controller returns
            // for DOC.
            Assert.Equal("Doctor visit", last.ReasonName);
            // Employee 10 has no attendance record, so the result is null instead of an empty
            // record.
            Assert.Null(employees.GetEmployeeLastPTMRecord(10));

            PTMLog day = employees.QueryPTMLog(8).Single();
            Assert.Equal(yesterday, day.Date);
            Assert.Equal(new TimeSpan(7, 30, 0), day.StartTime);
            Assert.Equal(new TimeSpan(16, 15, 0), day.EndTime);
            // The working time is given in decimal hours: 16:15 minus 07:30 is 8 h 45 min, and
            // 45/60 = 0.75, so it is 8.75.
            Assert.Equal(8.75m, day.WorkingTime);
            // InfoText1 carries the reason code, not its name.
            Assert.Equal("DOC", day.InfoText1);

            // leaving breaks the running machine job on OPA: a stop and a next booking
            var operations = myModule.Controller<BXPPSMobilePDCProductionOrderOperationController>();
            Assert.Equal(1, operations.BreakActiveOperations(8).BrokenOperations);
            // The query expects exactly two bookings for employee 8 apart from the one with Code
            // '1', listed by machine duration from largest down, with posting codes 144 and then
            // 82.
            Assert.Equal("144,82", myModule.Scalar("SELECT GROUP_CONCAT(\"U_BXPPstCd\" ORDER BY \"U_BXPMachineDuration\" DESC) FROM \"@BXPPDCBOOKING\" WHERE \"U_BXPEmpID\" = 8 AND \"Code\" <> '1'"));
            // The second call finds no running job left to break.
            Assert.Equal(0, operations.BreakActiveOperations(8).BrokenOperations);
        }

        [Fact]
        public void W5_OperationIsFoundOnAWorkCenterAndStarted()
        {
            var operations = myModule.Controller<BXPPSMobilePDCProductionOrderOperationController>();
            Operation opa = operations.GetOperationByID("1-1");
            Assert.Equal("OPA", opa.Code);
            Assert.Equal("Turning", opa.OperationName);
            Assert.Equal("F1", opa.Feature);
            Assert.Equal("WC1", opa.PreferredWorkCenter);
            Assert.Equal("101", opa.ProductionOrderDocNum);
            Assert.Equal("pcs", opa.MainProductUoM);
            Assert.Equal(10m, opa.OpenQuantity);
            Assert.True(opa.IsPDCEnabled);
            // A scanned ID with an unknown line returns null.
            Assert.Null(operations.GetOperationByID("1-9"));

            // employee 7's job on OPA (which also needs an employee, with no feature), started yesterday 09:00 on WC1
            Operation pending = operations.GetActivePendingOperations(7, 0).Single();
            // The test expects exactly one pending job for employee 7 with second argument 0, and
            // Single fails if there are more.
            Assert.Equal("OPA", pending.Code);
            Assert.Equal("1-1", pending.ScannedOperationID);
            Assert.Equal(PDCPostingCodes.JobStart, pending.LastPDCBookingCode);
            Assert.Equal(new TimeSpan(9, 0, 0), pending.LastPDCBookingTime);
            Assert.Equal("WC1", pending.LastPDCBookingWorkCenter);

            // With the flag true the start query answers with a warning text; with it false it
            // simply allows the start.
            Assert.Equal("Setup of 1-1 by Berg", operations.StartNewOperationUserQuery(1, 7, "1-1", true, "T1").Warning);
            Assert.True(operations.StartNewOperationUserQuery(1, 7, "1-1", false, "T1").Result);
            // Employee 8 is refused, with an error listing both scanned IDs, while employee 7,
            // whom W3 shows allowed two parallel operations, passes with the same pair.
            Assert.Equal("Too many operations: 1-1,1-2", operations.ExecuteProductionOrderOperationSelectionUserQuery(1, 8, "1-1,1-2", "0,0", "T1").Error);
            Assert.True(operations.ExecuteProductionOrderOperationSelectionUserQuery(1, 7, "1-1,1-2", "0,0", "T1").Result);

            var pdc = myModule.Controller<BXPPSMobilePDCPDCController>();
            Assert.False(pdc.CheckOperationIsAlreadyStartedByEmployeeOnWorkCenter("1-1", 7, "WC1").Value);
            Assert.False(pdc.CheckOperationIsAlreadyStartedByEmployeeOnWorkCenter("1-1", 7, "WC2").Value);
            Assert.True(pdc.CheckOperationIsAlreadyStartedByEmployeeOnWorkCenter("1-1", 11, "WC2").Value);   // last booked a setup
            // A setup booking exists for OPA on WC1 but is still open only on WC2; WC3 has none at
            // all.
            Assert.True(pdc.PDCBookingHasSetup("OPA", "WC1").Value);
            Assert.False(pdc.PDCBookingHasSetup("OPA", "WC3").Value);
            Assert.False(pdc.PDCBookingHasSetupOpen("OPA", "WC1").Value);
            Assert.True(pdc.PDCBookingHasSetupOpen("OPA", "WC2").Value);

            var workCenters = myModule.Controller<BXPPSMobilePDCWorkCenterController>();
            // Feature F1, the feature of OPA, matches only WC1, which is also OPA's preferred work
            // center.
            WorkCenter lathe = workCenters.GetAvailableWorkCentersForOperation("F1").Single();
            Assert.Equal("WC1", lathe.Code);
            Assert.Equal("Lathe", lathe.Name);
            Assert.Equal("Drill", workCenters.GetWorkCenterByWorkCenterCode("WC2", 0).Name);
            // The null filter returns all work centers, and the test depends on WC2 coming before
            // WC1.
            Assert.Equal(new[] { "WC2", "WC1" }, workCenters.GetAllWorkCenters(null).Select(w => w.Code));
        }

        [Fact]
        public void W7_ItemsWithBatchesSerialNumbersAndBinsForTheMaterialsAndProducts()
        {
            var items = myModule.Controller<BXPPSMobilePDCItemController>();
            SerialBatchItem batch = items.GetBatchNumbersForItem("M1", "01").Single();
            Assert.Equal("B1", batch.Number);
            Assert.Equal(50m, batch.AvailableQuantity);
            // The 50 available of batch B1 split 30 and 20 over two bins; the "0.##" format drops
            // trailing zeros, so 30.000000 prints as 30.
            Assert.Equal(new[] { "01-A1:30", "01-A2:20" }, batch.BinLocationList.Select(b => b.Key + ":" + b.Value.ToString("0.##")));
            // A null warehouse drops the warehouse filter, giving two batches of M1.
            Assert.Equal(2, items.GetBatchNumbersForItem("M1", null).Count);
            Assert.Equal("01-A2", items.GetSerialNumberForItem("M2", "S-001", "01").BinLocation);
            Assert.Null(items.GetSerialNumberForItem("M2", "S-001", "02"));
            // Serial S-001 is found only in warehouse 01, at bin 01-A2.
            Assert.Null(items.GetSerialNumberForItem("M2", "S-002", "01"));   // held by a document
            Item m2 = items.GetItemByItemCode("M2");
            Assert.True(m2.IsSerial);
            Assert.Equal("01", m2.DefaultWarehouseCode);   // the company's

            var bins = myModule.Controller<BXPPSMobilePDCBinLocationController>();
            Assert.Equal(new[] { "01-A1", "01-A2" }, bins.GetBinLocationsByWareHouseCode("01").Select(b => b.BinLocationCode).OrderBy(c => c));
            // Bins can be looked up by internal number, and number 3 belongs to warehouse 02.
            Assert.Equal("02-B1", bins.GetBinLocationByInternalNumber(3).BinLocationCode);
            Assert.Equal(2, bins.GetBinLocationByBarCodeOrBinLocationCode("BC-A2").InternalNumber);
            // The 30 available in bin 01-A1 matches batch B1's share of that bin at the top of
            // this test.
            Assert.Equal(30m, bins.GetBinLocationAvailableQuantityByCode("M1", "01", "01-A1").Value);

            // closing 4 good and 1 rejected on OPC: the group's manufacturing-region and scrap materials for those 5 pieces,
            // nothing booked yet; a material usage takes the scrap material for the planned 10; a pause takes none
            var orders = myModule.Controller<BXPPSMobilePDCProductionOrderController>();
            // The last two arguments are the completed and rejected quantities, 4 and 1.
            List<PDCMaterial> materials = orders.GetMaterialsForOperation("OPC", "WC1", PDCPostingCodes.Closing, 4, 1);
            // Each line joins item, material line, material type, planned quantity, quantity, base
            // quantity, warehouse, batch flag and serial flag; M1 is batch-managed and M2
            // serial-managed, which agrees with the item lookups above.
            Assert.Equal(new[] { "M1|L30|0|10|0|2|01|True|False", "M2|L31|1|5|0|1|02|False|True" }, materials.Select(m => string.Join("|", m.ItemCode,
                m.ProductionOrderMaterialLineID, m.MaterialType, m.PlannedQuantity.ToString("0.##"), m.Quantity, m.QuantityBase.ToString("0.##"), m.WarehouseCode, m.IsBatch, m.IsSerial)));
            // Assert.All requires every returned material to belong to OPC, to be new, and to have
            // no batch, serial or bin assignments yet.
            Assert.All(materials, m => Assert.True(m.ProductionOrderOperationID == "OPC" && m.IsNew && m.SerialBatchNumbers.Count == 0 && m.BinLocations.Count == 0));
            // string.Join yields "M2:10" only if the material usage returns M2 alone.
            Assert.Equal("M2:10", string.Join(",", orders.GetMaterialsForOperation("OPC", "WC1", PDCPostingCodes.MaterialUsage, 0, 0).Select(m => m.ItemCode + ":" + m.PlannedQuantity.ToString("0.##"))));
            Assert.Empty(orders.GetMaterialsForOperation("OPC", "WC1", PDCPostingCodes.Pause, 4, 1));

            // and receives 2 of the work in progress W1 for each of the 5 pieces, and the order's product as the work center's used resource
            List<PDCProduct> products = orders.GetProductsForOperation("OPC", "WC1", PDCPostingCodes.Closing, 4, 1, 0);
            // Each product line joins code, product line, product type, planned quantity, base
            // quantity and warehouse; the order's own product P1 has an empty warehouse.
            Assert.Equal(new[] { "W1|L35|19|10|2|01", "P1|PO3|18|5|0|" }, products.Select(p => string.Join("|", p.ProductCode, p.ProductionOrderProductLineID,
                p.ProductType, p.PlannedQuantity.ToString("0.##"), p.QuantityBase.ToString("0.##"), p.Warehouse)));
        }

        [Fact]
        public void W6_JobCompletionIsCheckedAndBookedWithItsMaterial()
        {
            var pdc = myModule.Controller<BXPPSMobilePDCPDCController>();
            // 4 good plus 1 rejected fits the quantity still open, so the check passes.
            Assert.True(pdc.JobQuantitiesUserQuery(1, 10, "2-1", 4, 1, PDCPostingCodes.JobCompletion, 60, "WC1", "T1").Result);
            // Reporting 11 completed exceeds the 10 still open, which yields a warning text.
            Assert.Equal("Only 10 open", pdc.JobQuantitiesUserQuery(1, 10, "2-1", 11, 1, PDCPostingCodes.JobCompletion, 60, "WC1", "T1").Warning);
            // The two comma-separated entries put the same operation on WC1 and WC2; the expected
            // factors 0.50 and 0.50 add up to 1.
            Assert.Equal(new[] { "WC1:0.50", "WC2:0.50" }, pdc.QueryPersonalDurationFactors(1, 10, "2-1,2-1", "WC1,WC2", "4,0", "1,0", "T1").Select(f => f.Key + ":" + f.Value));
            // This default-value query returns its value, here a work center code, in the Warning
            // field.
            Assert.Equal("WC1", myModule.Controller<BXPPSMobilePDCEmployeeController>().ExecuteJobCompletionDefaultValueUserQuery(10, "T1").Warning);
            Assert.False(myModule.Controller<BXPPSMobilePDCProductionOrderOperationController>().CheckOperationWasClosedAndFinished("2-1", 0, 0, 0).Value);

            var booking = new PDCBooking { PDCBookingCode = PDCPostingCodes.Closing, ScannedOperationID = "2-1", ProductionOrderDocNum = "102",
                OperationCode = "OP1", WorkCenterCode = "WC1", Date = DateTime.Today, Time = new TimeSpan(10, 0, 0), EmployeeID = 10,
                CompletedQuantity = 4, RejectedQuantity = 1, PersonDuration = 3600, MachineDuration = 3600, IsJobCompleted = true,
                Materials = new List<PDCMaterial> { new PDCMaterial { ItemCode = "M1", Quantity = 8, WarehouseCode = "01", IsBatch = true, ProductionOrderOperationID = "OPB", ProductionOrderMaterialLineID = "L20",
                    SerialBatchNumbers = new List<PDCSerialBatch> { new PDCSerialBatch { SerialBatchNumber = "B1", Quantity = 8, BinLocation = 1 } } } } };
            // CreatePDCbookings returns the code of the stored booking, which the SQL checks below
            // concatenate into their WHERE clauses.
            string code = pdc.CreatePDCbookings(new List<PDCBooking> { booking }).Value;

            // the closing booking as stored: on the operation's line, with its material and batch; the line counts the quantities
            Assert.Equal("OPB|10|4.000000|1.000000|33", myModule.Scalar("SELECT CONCAT_WS('|', \"U_BXPPrOOI\", \"U_BXPEmpID\", \"U_BXPCompletedQuantity\", \"U_BXPRejectedQuantity\", \"U_BXPPstCd\") FROM \"@BXPPDCBOOKING\" WHERE \"Code\" = '" + code + "'"));
            Assert.Equal("M1|8.000000", myModule.Scalar("SELECT CONCAT_WS('|', \"U_BXPMaterialCode\", \"U_BXPUsedQuantity\") FROM \"@BXPPDCMATERIALQUANTITIES\" WHERE \"U_BXPBookingCode\" = '" + code + "'"));
            Assert.Equal("B1|8.000000|1", myModule.Scalar("SELECT CONCAT_WS('|', \"U_BXPSrBNo\", \"U_BXPQuantity\", \"U_BXPBinLocation\") FROM \"@BXPPDCSERBATCH\" WHERE \"U_BXPBCod\" = '" + code + "'"));
            Assert.Equal(4m, Convert.ToDecimal(myModule.Scalar("SELECT \"U_BXPCompletedQuantity\" FROM \"WOR1\" WHERE \"DocEntry\" = 2 AND \"LineNum\" = 1")));
            // IsJobCompleted on the booking marks operation OPB as completed with 'Y'.
            Assert.Equal("Y", myModule.Scalar("SELECT \"U_BXPIsCompleted\" FROM \"@BXPPRODUCTIONORDEROPERATION\" WHERE \"Code\" = 'OPB'"));
            Assert.True(pdc.CheckOperationIsAlreadyStartedByEmployeeOnWorkCenter("2-1", 10, "WC1").Value);   // the booking just written

            // completed on an open order, then the order is closed
            var operations = myModule.Controller<BXPPSMobilePDCProductionOrderOperationController>();
            // The completed job alone does not count as closed and finished while its order is
            // still open.
            Assert.False(operations.CheckOperationWasClosedAndFinished("2-1", 0, 0, 0).Value);
            // The order's status is changed directly in OWOR; only after that does the same check
            // return true.
            myModule.Execute("UPDATE \"OWOR\" SET \"Status\" = 'L' WHERE \"DocEntry\" = 2");
            Assert.True(operations.CheckOperationWasClosedAndFinished("2-1", 0, 0, 0).Value);
        }
    }
}
