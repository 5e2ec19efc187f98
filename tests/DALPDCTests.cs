// Tests of the data-access module's PDC bookings, resources (allocations, capacity segments, shift plans), employees and
// company settings on the company database.
using System;
using System.Collections.Generic;
using System.Linq;
using BxDALforADONET;
using BxDALInterfaces;
using BxLibCore;
using BxPPSDALModules;
using BxPPSDataSets;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Each test gets a new instance of this class, and the constructor runs before each test. The
	/// CompanyDatabase fixture is shared by all tests of the class.
	/// </summary>
	public class DALPDCTests : IClassFixture<CompanyDatabase>
	{
		private CompanyDatabase myDb;
		private BxDBConnectionParams mySession;
		private BxPPSDALModule myDal;

		public DALPDCTests(CompanyDatabase db)
		{
			myDb = db;
			// Employee 7 is active with PIN 1234, and employee 8 is inactive. Bookings 9 and 10
			// belong to order 1 at the same date and time. Booking 11 belongs to order 2, is
			// undone and is one day earlier. Shift plan SP covers three days in 2024 and one in
			// 2025. All inserts use INSERT IGNORE, so rows that already exist stay as they are.
			myDb.Execute("INSERT IGNORE INTO \"OHEM\" (\"empID\", \"FirstName\", \"LastName\", \"Active\", \"U_BXPPinCode\") VALUES (7, 'Ann', 'Lee', 'Y', '1234'), (8, 'Bob', 'Old', 'N', '9999');"
				+ "INSERT IGNORE INTO \"OITM\" (\"ItemCode\", \"ItemName\") VALUES ('OP10', 'Milling'), ('M1', 'Steel'), ('P1', 'Bracket');"
				+ "INSERT IGNORE INTO \"OWOR\" (\"DocEntry\", \"DocNum\", \"ItemCode\", \"U_BXPMTOScenario\", \"DueDate\") VALUES (1, 101, 'P1', 'S2', '2024-05-01'), (2, 102, 'P1', 'S1', '2024-04-01');"
				+ "INSERT IGNORE INTO \"WOR1\" (\"DocEntry\", \"LineNum\", \"ItemCode\", \"PlannedQty\", \"VisOrder\", \"U_BXPBxID\", \"U_BXPMilestoneType\") VALUES (1, 0, 'OP10', 1, 0, 'OPID1', 21), (1, 1, 'M1', 8, 1, 'MAT1', NULL);"
				+ "INSERT IGNORE INTO \"@BXPWORKCENTER\" (\"Code\", \"Name\", \"U_BXPShiftModel\", \"U_BXPIsUnl\", \"U_BXPQuantity\") VALUES ('WC1', 'Mill 1', 'SP', 'N', 1);"
				+ "INSERT IGNORE INTO \"@BXPTIMEUNITS\" (\"Code\", \"Name\", \"U_BXPTimeInSeconds\") VALUES ('min', 'Minutes', 60);"
				+ "INSERT IGNORE INTO \"@BXPMANUFACTURINGOPERATION\" (\"Code\", \"U_BXPOperationCode\", \"U_BXPOperationTimeUoM\") VALUES ('1', 'OP10', 'min');"
				+ "INSERT IGNORE INTO \"@BXPPDCBOOKING\" (\"Code\", \"U_BXPEmpID\", \"U_BXPWCent\", \"U_BXPOpCod\", \"U_BXPPrODE\", \"U_BXPMachineDuration\", \"U_BXPPersonDuration\", \"U_BXPIsUnd\", \"U_BXPPstDt\", \"U_BXPPstTm\")"
				+ " VALUES ('9', 7, 'WC1', 'OP10', 1, 600, 120, 'N', '2024-03-04', 800), ('10', 7, 'WC1', 'OP10', 1, 0, 0, 'N', '2024-03-04', 800), ('11', 7, 'WC1', 'OP10', 2, 0, 0, 'Y', '2024-03-03', 900);"
				+ "INSERT IGNORE INTO \"@BXPPDCMATERIALQUANTITIES\" (\"Code\", \"U_BXPBookingCode\", \"U_BXPMaterialCode\", \"U_BXPProdOrderDocEntry\", \"U_BXPProdOrderDocLine\", \"U_BXPUsedQuantity\") VALUES ('1', '9', 'M1', 1, 1, 2);"
				+ "INSERT IGNORE INTO \"@BXPPDCEXTENDEDCONFIGURATION\" (\"Code\", \"U_BXPEmployeeID\", \"U_BXPWorkCenter\", \"U_BXPRejectedQuantity\") VALUES ('G', NULL, NULL, 'N'), ('E', 7, NULL, 'Y'), ('EW', 7, 'WC1', 'N');"
				+ "INSERT IGNORE INTO \"@BXPRESALLOCATION\" (\"Code\", \"U_BXPResourceType\", \"U_BXPWorkCenterCode\", \"U_BXPEmployeeResCode\", \"U_BXPProductionOrderDocNum\", \"U_BXPPrODE\", \"U_BXPProductionOrderDocLineID\", \"U_BXPAlTyp\", \"U_BXPOperationState\", \"U_BXPDateFrom\", \"U_BXPTimeFrom\")"
				+ " VALUES ('A1', 33, 'WC1', NULL, 101, 1, 0, 0, 7, '2024-03-04', 600), ('A2', 9, NULL, 'E1', 101, 1, 0, 0, 7, '2024-03-04', 600), ('A3', 33, 'WC1', NULL, 101, 1, 0, 0, 1, '2024-03-05', 600);"
				+ "INSERT IGNORE INTO \"@BXPWORKCENTERFEATURES\" (\"Code\", \"U_BXPWorkCenter\", \"U_BXPFeature\") VALUES ('1', 'WC1', 'F1'), ('2', 'WC1', 'F2');"
				+ "INSERT IGNORE INTO \"@BXPRESOURCEFEATURE\" (\"Code\", \"Name\") VALUES ('F1', 'Drilling'), ('F2', 'Milling');"
				+ "INSERT IGNORE INTO \"@BXPSHIFT\" (\"Code\", \"U_BXPShift\", \"U_BXPShiftDayType\", \"U_BXPFromTime\", \"U_BXPToTime\", \"U_BXPIsProductive\", \"U_BXPProductiveRatio\") VALUES ('S2', 'Late', 'W', 1400, 0, 'Y', 0), ('S1', 'Early', 'W', 600, 1400, 'Y', 0.8);"
				+ "INSERT IGNORE INTO \"@BXPSHIFTPLANDAY\" (\"Code\", \"U_BXPShiftPlan\", \"U_BXPDate\", \"U_BXPShiftDayType\") VALUES ('1', 'SP', '2024-03-04', 'W'), ('2', 'SP', '2024-03-05', 'W'), ('3', 'SP', '2024-03-06', NULL), ('4', 'SP', '2025-01-02', 'W');"
				+ "INSERT IGNORE INTO \"OUSR\" (\"USERID\", \"USER_CODE\", \"DfltsGroup\") VALUES (1, 'manager', 'G1'), (2, 'worker', NULL); INSERT IGNORE INTO \"OUDG\" (\"Code\", \"Warehouse\") VALUES ('G1', '02');");
			mySession = new BxDBConnectionParams("127.0.0.1:" + CompanyDatabase.Port, db.Name, "manager", "", "en", CompanyDatabase.User, CompanyDatabase.Password, false);
			myDal = new BxPPSDALModule(mySession);
		}

		/// <summary>
		/// Opens a transaction with the flag set to true, for tests that only read.
		/// </summary>
		private BxADONETTransaction ReadOnly()
		{
			return new BxADONETTransaction(mySession, true);
		}

		#region PDC bookings
		[Fact]
		public void BookingsGetNamesAndDurationsInTheOperationsTimeUnitAndSortByTimeThenNumericCode()
		{
			using (BxADONETTransaction tx = ReadOnly())
			{
				// The filter selects every booking at work center WC1: 9, 10 and 11.
				BxPPSDataSet.PDCBookingDataTable bookings = myDal.PDCBookingsQuery(tx, BxPPSDataSet.Me.PDCBooking.WorkCenterColumn.ClauseEQ("WC1"), null);
				BxPPSDataSet.PDCBookingDataTable sorted = myDal.PDCBookingsSortByPostingDateAndTime(bookings, true);
				// With true, the newest booking comes first, so booking 11 (one day earlier) is
				// last. Bookings 9 and 10 have the same time, and 10 goes before 9. A numeric
				// comparison gives that order; a string comparison would put "9" first.
				Assert.Equal(new[] { "10", "9", "11" }, sorted.Select(r => r.Code));
				myDal.PDCBookingsLoadTransientFields(tx, sorted);
				// sorted[1] is booking 9. The names come from the employee, work center and
				// operation item, and the main product P1 comes from production order 1.
				BxPPSDataSet.PDCBookingRow b = sorted[1];
				// Operation OP10 uses time unit 'min' (60 seconds). The stored durations 600 and
				// 120 become 600 / 60 = 10 and 120 / 60 = 2.
				Assert.Equal(new object[] { "Ann Lee", "Mill 1", "Milling", "P1", "min", 10m, 2m },
					new object[] { b.EmployeeNameTrans, b.WorkCenterNameTrans, b.OperationNameTrans, b.MainProductCodeTrans, b.TimeUoMTrans, b.ConvertedMachineDurationTrans, b.ConvertedPersonDurationTrans });
			}
		}

		[Fact]
		public void BookingExistsForAProductionOrderCountsUndoneOnlyWhenAsked()
		{
			using (BxADONETTransaction tx = ReadOnly())
			{
				// Order 1 has bookings that are not undone.
				Assert.True(myDal.PDCBookingExistsByProductionOrder(tx, 1, false));
				// Order 2's only booking is undone, so it is found only when the second argument
				// is true.
				Assert.False(myDal.PDCBookingExistsByProductionOrder(tx, 2, false));
				Assert.True(myDal.PDCBookingExistsByProductionOrder(tx, 2, true));
			}
		}

		[Fact]
		public void MaterialQuantitiesCarryTheNameAndPlannedQuantityOfTheirLine()
		{
			using (BxADONETTransaction tx = ReadOnly())
			{
				// The rows are filtered to booking 9 and ordered by material line ID.
				BxPPSDataSet.PDCMaterialQuantitiesDataTable materials = myDal.PDCMaterialQuantitiesQueryWithTransient(tx,
					BxPPSDataSet.Me.PDCMaterialQuantities.BookingCodeColumn.ClauseIN(new[] { "9" }), BxPPSDataSet.Me.PDCMaterialQuantities.ProductionOrderMaterialLineIDColumn.QDBColumnName());
				Assert.Equal(new object[] { "Steel", 8m, 1, 2m }, new object[] { materials[0].MaterialNameTrans, materials[0].RequiredQuantityTrans, materials[0].VisOrderTrans, materials[0].UsedQuantity });
			}
		}

		[Fact]
		public void ExtendedConfigurationTakesTheMostSpecificRowAndTerminalConfigurationMayBeMissing()
		{
			using (BxADONETTransaction tx = ReadOnly())
			{
				// Employee 7 at WC1 matches row 'EW' ('N') before the employee-only row 'E' ('Y').
				Assert.False(myDal.PDCExternalConfigurationGetByEmployeeIDWorkCenter(tx, 7, "WC1").RejectedQuantity);
				// Without a work center, employee 7 gets row 'E', so the value is true.
				Assert.True(myDal.PDCExternalConfigurationGetByEmployeeIDWorkCenter(tx, 7, null).RejectedQuantity);
				// Employee 8 has no row of its own, so the general row 'G' ('N') applies.
				Assert.False(myDal.PDCExternalConfigurationGetByEmployeeIDWorkCenter(tx, 8, "WC1").RejectedQuantity);
				// An unknown terminal returns null, not an exception.
				Assert.Null(myDal.PDCTerminalConfigurationGetByTerminalID(tx, "T9"));
			}
		}
		#endregion

		#region Resources
		[Fact]
		public void WorkCenterAllocationsLeaveOtherResourcesAndCompletedOrNonMilestoneOperationsOut()
		{
			using (BxADONETTransaction tx = ReadOnly())
			{
				BxPPSDataSet.ResourceAllocationDataTable ra = BxPPSDataSet.Me.ResourceAllocation;
				// A2 is an employee allocation (type 9, no work center), so only A1 and A3 are
				// returned.
				Assert.Equal(new[] { "A1", "A3" }, myDal.WorkCenterAllocationsQuery(tx, ra.ProductionOrderDocNumColumn.ClauseEQ(101), ra.CodeColumn.QDBColumnName()).Select(r => r.Code));
				// A3 differs from A1 only in its operation state (1 instead of 7) and its date,
				// and it is left out.
				Assert.Equal(new[] { "A1" }, myDal.WorkCenterAllocationsQueryOpenByProdOrderDocNumForMilestonedOperations(tx, 101, 10).Select(r => r.Code));
				// a feature of the allocated work center filters the view, each allocation once
				Assert.Equal(new[] { "A1", "A3" }, myDal.ResourceAllocationQueryForView(tx, BxPPSDataSet.Me.ResourceFeature.CodeColumn.ClauseIN(new[] { "F1", "F2" }), ra.DateFromColumn.QDBColumnName(), true).Select(r => r.Code));
				// A feature that no work center has gives an empty result.
				Assert.Empty(myDal.ResourceAllocationQueryForView(tx, BxPPSDataSet.Me.ResourceFeature.CodeColumn.ClauseEQ("F9"), null, true));
			}
		}

		[Fact]
		public void CapacitySegmentsAreBuiltPerShiftOfEachPlanDayAndLinked()
		{
			using (BxADONETTransaction tx = ReadOnly())
			{
				// The range covers three plan days, but 6 March has no day type.
				DateTime from = new DateTime(2024, 3, 4), to = new DateTime(2024, 3, 6);
				BxPPSDataSet.ResourceCapacitySegmentDataTable segments;
				BxPPSDataSet.ResourceCapacitySegmentRow last;
				string lastCode;
				BxPPSDataSet.IResourceRow workCenter = myDal.WorkCenterGetByCode(tx, "WC1");
				// from and to are passed by ref and may be moved. The method creates the segment
				// rows, the last row and its code using the sequence service.
				myDal.ResourceCapacitySegmentCreateCoreToDataTable(tx, workCenter, ref from, ref to, null, new BxADONETSequenceService(mySession), out segments, out last, out lastCode, null);
				// to is moved back from 6 March to 5 March, the last day that has a day type.
				Assert.Equal(new DateTime(2024, 3, 5), to);
				// Each working day gets Early then Late, even though Late (S2) is inserted first.
				Assert.Equal(new[] { "Early", "Late", "Early", "Late" }, segments.Select(r => r.Shift));
				// Late runs from 1400 to 0, so the segment for 4 March ends on 5 March.
				Assert.Equal(new DateTime(2024, 3, 5), segments[1].DateTo);
				// Early runs 06:00 to 14:00: 8 h × 3600 s = 28800. Late runs 14:00 to midnight: 10
				// h = 36000.
				Assert.Equal(new[] { 28800m, 36000m }, new[] { segments[0].Duration, segments[1].Duration });
				// Late stores a ratio of 0, which appears as 1 on its segment. Early keeps 0.8.
				Assert.Equal(new[] { 0.8m, 1m }, new[] { segments[0].ProductiveRatio, segments[1].ProductiveRatio });
				// Consecutive segments are linked both ways by their codes.
				Assert.Equal(segments[1].Code, segments[0].NextCode);
				Assert.Equal(segments[0].Code, segments[1].PrevCode);
				Assert.Same(segments[3], last);
				Assert.Equal("WC1", segments[2].WorkCenterCode);
				// The result is false for WC1, whose unlimited flag is 'N'.
				Assert.False(myDal.ResourceCapacitySegmentCoreIsDeleteSequenceWhenUnlimited(new BxADONETSequenceService(mySession), lastCode, last, workCenter));
			}
		}

		[Fact]
		public void ShiftPlanDaysAreDeletedForOneYearAndScenariosOrderByDueDate()
		{
			using (BxADONETTransaction tx = new BxADONETTransaction(mySession, false))
			{
				// Only day '4' (2 January 2025) falls in 2025, so the three 2024 days remain. No
				// commit follows.
				myDal.ShiftPlanDayDeleteByShiftPlanCodeAndYear(tx, "SP", 2025);
				Assert.Equal(3, tx.QueryDataTable<BxPPSDataSet.ShiftPlanDayDataTable>(BxPPSDataSet.Me.ShiftPlanDay.ShiftPlanColumn.ClauseEQ("SP"), null).Count);
				// S1 is due on 1 April and S2 on 1 May. S9 has no production order and is placed
				// last.
				Assert.Equal(new List<string> { "S1", "S2", "S9" }, myDal.OrderScenariosByDueDate(tx, new List<string> { "S9", "S2", "S1" }));
			}
		}
		#endregion

		#region Employees and settings
		[Fact]
		public void EmployeeLogsInWithAnActivePinAndConfigurationKeysMayBeMissing()
		{
			using (BxADONETTransaction tx = ReadOnly())
			{
				string employeeId;
				// PIN 1234 belongs to active employee 7. The ID is returned through out as the
				// string "7", and the badge lookup reuses it as an int.
				Assert.Equal("Lee", myDal.EmployeeGetByPinCode(tx, "1234", out employeeId).LastNameSBO);
				Assert.Equal("7", employeeId);
				Assert.Equal("Ann", myDal.EmployeeGetByBadgeID(tx, int.Parse(employeeId)).FirstNameSBO);
				// PIN 9999 belongs to inactive employee 8. Both the result and the out ID are
				// null.
				Assert.Null(myDal.EmployeeGetByPinCode(tx, "9999", out employeeId));
				Assert.Null(employeeId);
				// The key BXPTCITM is not inserted by this constructor. An unknown key gives null.
				Assert.Equal("30", myDal.GetBXConfigValue(tx, "BXPTCITM"));
				Assert.Null(myDal.GetBXConfigValue(tx, "NOSUCHKEY"));
			}
		}

		[Fact]
		public void CompanyAndUserSettingsComeFromTheSettingsRows()
		{
			using (BxADONETTransaction tx = ReadOnly())
			{
				// These company settings are not inserted by this class's constructor.
				Assert.Equal("01", myDal.CompanyGetDefaultWarehouse(tx));
				Assert.True(myDal.CompanyGetUsePerpetualInventory(tx));
				// User 1 has defaults group G1, whose warehouse is '02'. User 2 has no group, so
				// the result is null.
				Assert.Equal("02", myDal.UserGetDefaultWarehouse(tx, 1));
				Assert.Null(myDal.UserGetDefaultWarehouse(tx, 2));
			}
		}
		#endregion
	}
}
