// Tests of the library jobs L21-L40 (reason codes, operations, bills of material, production orders, inventory
// postings, PDC bookings and terminal configuration) through the 002 module on a company database.
using System;
using System.Collections.Generic;
using System.Linq;
using BxDALforADONET;
using BxDALInterfaces;
using BxLibCore;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using TorveRex;
using Xunit;

namespace Tests
{
	/// <summary>
	/// A company database with the rows of data/LibraryJobs2.sql and the module on it, set up as 001 does. The classes
	/// share one collection: the modules managers keep their databases in static dictionaries that are not thread-safe.
	/// </summary>
	public class LibraryJobs2Database : CompanyDatabase
	{
		public readonly BxDBConnectionParams Session;
		public readonly BxPPSBLLModule Bll;

		public LibraryJobs2Database()
		{
			Load("LibraryJobs2.sql");
			Session = OpenSession();
			Bll = BxPPS_BLL.BxPPS_BLLModulesManager.Get(Session).GetBLLModule();
		}

		public string Text(string sql)
		{
			return Convert.ToString(Scalar(sql));
		}
	}

	/// <summary>L21: reason codes are written through the DI API or in one ADO.NET transaction and looked up.</summary>
	[Collection("LibraryJobs2")]
	public class LibraryJobs2ReasonCodesTests : IClassFixture<LibraryJobs2Database>
	{
		private LibraryJobs2Database myDb;

		public LibraryJobs2ReasonCodesTests(LibraryJobs2Database db)
		{
			myDb = db;
		}

		[Fact]
		public void ReasonCodesAreCreatedLookedUpAndDeleted()
		{
			BxPPSBLLModule bll = myDb.Bll;
			BxPPSDataSet.ReasonCodesDataTable dt = new BxPPSDataSet.ReasonCodesDataTable();
			BxPPSDataSet.ReasonCodesRow row = dt.NewReasonCodesRow();
			row.Code = "R9";
			row.Name = "Machine down";
			dt.Rows.Add(row);
			bll.ReasonCodeCreateorUpdate(myDb.Session, row);
			Assert.Equal("Machine down", bll.ReasonCodeGetByCode(myDb.Session, "R9").Name);
			Assert.Equal("R1", bll.ReasonCodeGetByName(myDb.Session, "No material").Code);
			Assert.Null(bll.ReasonCodeGetByCode(myDb.Session, "NONE"));
			BxPPSDataSet.ReasonCodesDataTable delete = bll.ReasonCodesQuery(myDb.Session, BxPPSDataSet.Me.ReasonCodes.CodeColumn.ClauseEQ("R1"), null);
			bll.ReasonCodesUpdate(myDb.Session, new BxPPSDataSet.ReasonCodesDataTable(), delete);
			Assert.Equal(new[] { "R9" }, bll.PDCProblemCodesQuery(myDb.Session).Select(r => r.Code).ToArray());
		}
	}
	/// <summary>L22: an operation item is created with its work-center requirement, read back and its requirement changed.</summary>
	[Collection("LibraryJobs2")]
	public class LibraryJobs2OperationsTests : IClassFixture<LibraryJobs2Database>
	{
		private LibraryJobs2Database myDb;

		public LibraryJobs2OperationsTests(LibraryJobs2Database db)
		{
			myDb = db;
		}

		[Fact]
		public void OperationItemIsCreatedWithItsWorkCenterRequirement()
		{
			BxPPSBLLModule bll = myDb.Bll;
			BxPPSDataSet.ManufacturingOperationDataTable dt = BxPPSDataSet.Me.NewManufacturingOperationDataTable();
			BxPPSDataSet.ManufacturingOperationRow op = dt.NewManufacturingOperationRow();
			op.Name = op.OperationCode = "OPN";
			op.DescriptionTrans = "Milling";
			op.ItemGroupCodeTrans = 100;
			op.WorkCenterFeatureTrans = "F1";
			op.OperationTimeUoM = "m";
			op.OperationBreak = BxPPSDataSet.VVOperationBreakTypeEnum.NONSTOP;
			op.JobTimeInSeconds = 90;
			dt.Rows.Add(op);
			bll.ManufacturingOperationItemsCreateOrUpdate(myDb.Session, dt, null, null, "01", "A");
			Assert.Equal("100", myDb.Text("SELECT \"ItemsGroupCode\" FROM \"OITM\" WHERE \"ItemCode\" = 'OPN'"));
			BxPPSDataSet.ManufacturingOperationRow read = bll.ManufacturingOperationGetByItemCode(myDb.Session, "OPN");
			Assert.Equal(90m, read.JobTimeInSeconds);
			Assert.Equal("F1", Assert.Single(read.ResourceRequirements).Feature);
			BxPPSDataSet.OperationResourceRequirementsRow req = bll.OperationWorkCenterRequirementCreateOrUpdate(myDb.Session, "F2", "OPN", "WC1", true);
			Assert.Equal(new object[] { "F2", "WC1", true }, new object[] { req.Feature, req.PreferredWorkCenter, req.IsMandatoryResource });
			Assert.Equal("1", myDb.Text("SELECT COUNT(*) FROM \"@BXPOPERATIONRESOURCEREQUIREMENTS\" WHERE \"U_BXPOperationCode\" = 'OPN'"));
		}
	}

	/// <summary>L23: a tree is read with its header and its lines exploded through phantoms.</summary>
	[Collection("LibraryJobs2")]
	public class LibraryJobs2BoMReadTests : IClassFixture<LibraryJobs2Database>
	{
		private LibraryJobs2Database myDb;

		public LibraryJobs2BoMReadTests(LibraryJobs2Database db)
		{
			myDb = db;
		}

		[Fact]
		public void PhantomLinesAreReplacedByTheirScaledChildren()
		{
			BxPPSBLLModule bll = myDb.Bll;
			Assert.Equal(2m, bll.ProductTreeGetByProductCode(myDb.Session, "PH").QuantitySBO);
			BxPPSDataObjectSet.ProductTrees_LinesObjectList lines = bll.ProductTreesLineQueryByProductCodeRecursiveExpandedWithPhantom(myDb.Session, "P1", true);
			Assert.Equal(new[] { "M1:2:0", "M2:6:1", "OP1:1:2" }, lines.Select(l => l.ItemCodeSBO + ":" + l.QuantitySBO.ToString("0") + ":" + l.LineNumberSBO).ToArray());
			Assert.All(lines, l => Assert.Equal("P1", l.ParentItemSBO));
		}
	}

	/// <summary>L25, L28: orders are searched by state with their lines; an operation is found by its scanned code.</summary>
	[Collection("LibraryJobs2")]
	public class LibraryJobs2ProdOrderReadTests : IClassFixture<LibraryJobs2Database>
	{
		private LibraryJobs2Database myDb;

		public LibraryJobs2ProdOrderReadTests(LibraryJobs2Database db)
		{
			myDb = db;
		}

		[Fact]
		public void OrdersAreSearchedByStateWithTheirLines()
		{
			BxPPSBLLModule bll = myDb.Bll;
			TorveRex.QueryParamClasses.ProdOrderParams p = new TorveRex.QueryParamClasses.ProdOrderParams { IsReleased = true, IsPlanned = true, WithLines = true };
			BxPPSDataObjectSet.ProductionOrdersObjectList orders = bll.ProdOrdersQueryFilterWithLines(myDb.Session, p);
			Assert.Equal(new[] { 1, 3 }, orders.Select(o => o.AbsoluteEntrySBO).OrderBy(d => d).ToArray());
			Assert.Equal(new[] { "L10", "OPA", "OPB" }, orders.First(o => o.AbsoluteEntrySBO == 1).ProductionOrders_Lines.Select(l => l.BxID).ToArray());
			Assert.Equal(12, bll.ProdOrderGetByDocEntry(myDb.Session, 2).DocumentNumberSBO);
			// closed orders: order 4 has no lines
			orders = bll.ProdOrdersQueryFilterWithLines(myDb.Session, new TorveRex.QueryParamClasses.ProdOrderParams { IsClosed = true, WithLines = true });
			Assert.Equal(new[] { "2:1", "4:0" }, orders.Select(o => o.AbsoluteEntrySBO + ":" + o.ProductionOrders_Lines.Count).OrderBy(o => o).ToArray());
			// a filter of its own and no state
			p = new TorveRex.QueryParamClasses.ProdOrderParams { Filter = BxPPSDataSet.Me.ProductionOrders.DocEntryColumn.ClauseEQ(3) };
			Assert.Equal(13, Assert.Single(bll.ProdOrdersQueryFilterWithLines(myDb.Session, p)).DocumentNumberSBO);
		}

		[Fact]
		public void OperationIsFoundByItsScannedCodeWithRequirementsAndSuppliers()
		{
			BxPPSBLLModule bll = myDb.Bll;
			BxPPSDataObjectSet.ProductionOrderOperationObjectRow op = bll.ProdOrderOperationGetByScannedCode(myDb.Session, "1-1");
			Assert.Equal(new object[] { "OPA", "Product 1", 11 }, new object[] { op.Code, op.MainProductNameTrans, op.ProductionOrderDocNum });
			Assert.Equal("R1", Assert.Single(op.ResourceRequirements).Code);
			Assert.Equal("V1", Assert.Single(bll.ProdOrderOperationSuppliersQueryByObjEntry(myDb.Session, "OPB")).SupplierCode);
			Assert.Null(bll.ProdOrderOperationGetByScannedCode(myDb.Session, "1-7"));
		}
	}

	/// <summary>L29: chain lines of production orders are added, queried per order, changed and deleted.</summary>
	[Collection("LibraryJobs2")]
	public class LibraryJobs2ChainLinesTests : IClassFixture<LibraryJobs2Database>
	{
		private LibraryJobs2Database myDb;

		public LibraryJobs2ChainLinesTests(LibraryJobs2Database db)
		{
			myDb = db;
		}

		[Fact]
		public void ChainLinesAreAddedQueriedChangedAndDeleted()
		{
			BxPPSBLLModule bll = myDb.Bll;
			BxPPSDataSet.ProductionOrderChainLinesDataTable dt = BxPPSDataSet.Me.NewProductionOrderChainLinesDataTable();
			foreach (int docEntry in new[] { 1, 1, 3 })
			{
				BxPPSDataSet.ProductionOrderChainLinesRow r = (BxPPSDataSet.ProductionOrderChainLinesRow)dt.NewRow();
				r.Code = "C" + dt.Count;
				r.ProductionOrderDocEntry = docEntry;
				r.ChainToItemCode = "P2";
				r.PlannedQuantityInConsUoM = 5;
				dt.Rows.Add(r);
			}
			bll.ProductionOrderChainLines_Add(myDb.Session, dt);
			Assert.Equal(3, bll.ProductionOrderChainLines_QueryForProductionOrders(myDb.Session, new List<int> { 1, 3 }).Count);
			BxPPSDataSet.ProductionOrderChainLinesDataTable ofOne = bll.ProductionOrderChainLines_QueryForProductionOrder(myDb.Session, 1);
			ofOne[0].CompletedQuantityInConsUoM = 2;
			bll.ProductionOrderChainLine_Update(myDb.Session, ofOne[0]);
			bll.ProductionOrderChainLine_Delete(myDb.Session, ofOne[1]);
			BxPPSDataSet.ProductionOrderChainLinesRow left = Assert.Single(bll.ProductionOrderChainLines_QueryForProductionOrder(myDb.Session, 1).Cast<BxPPSDataSet.ProductionOrderChainLinesRow>());
			Assert.Equal(new object[] { ofOne[0].Code, 2m }, new object[] { left.Code, left.CompletedQuantityInConsUoM });
		}
	}

	/// <summary>L40: the terminal's configuration and the most specific extended configuration of an employee.</summary>
	[Collection("LibraryJobs2")]
	public class LibraryJobs2TerminalConfigurationTests : IClassFixture<LibraryJobs2Database>
	{
		private LibraryJobs2Database myDb;

		public LibraryJobs2TerminalConfigurationTests(LibraryJobs2Database db)
		{
			myDb = db;
		}

		[Fact]
		public void TerminalAndEmployeeConfigurationsAreRead()
		{
			BxPPSBLLModule bll = myDb.Bll;
			BxPPSDataSet.PDCTerminalConfigurationRow t = bll.PDCTerminalConfigurationGetByTerminalID(myDb.Session, "T1");
			Assert.Equal(new object[] { "WC1", true }, new object[] { t.WorkCenter, t.SimpleJobCompletion });
			Assert.False(bll.PDCExternalConfigurationGetByEmployeeIDWorkCenter(myDb.Session, 7, "WC1").RejectedQuantity);
			Assert.True(bll.PDCExternalConfigurationGetByEmployeeIDWorkCenter(myDb.Session, 7, "WC2").RejectedQuantity);
		}
	}
	/// <summary>L32: orders for re-allocation come by priority, highest first, then by due date.</summary>
	[Collection("LibraryJobs2")]
	public class LibraryJobs2ReallocationTests : IClassFixture<LibraryJobs2Database>
	{
		private LibraryJobs2Database myDb;

		public LibraryJobs2ReallocationTests(LibraryJobs2Database db)
		{
			myDb = db;
		}

		[Fact]
		public void OrdersComeByPriorityThenDueDate()
		{
			Dictionary<int, int> priorities = new Dictionary<int, int> { { 1, 1 }, { 2, 1 }, { 3, 5 } };
			Assert.Equal(new[] { 3, 2, 1 }, myDb.Bll.ProdOrdersQueryOrderedDocEntriesForReallocation(myDb.Session, priorities).ToArray());
			Assert.Equal(new[] { 13, 12, 11 }, myDb.Bll.ProdOrdersQueryOrderedDocNumbersForReallocation(myDb.Session, priorities).ToArray());
		}
	}

	/// <summary>L39: the last booking of an operation at a work center and the posting codes allowed after it.</summary>
	[Collection("LibraryJobs2")]
	public class LibraryJobs2BookingQueriesTests : IClassFixture<LibraryJobs2Database>
	{
		private LibraryJobs2Database myDb;

		public LibraryJobs2BookingQueriesTests(LibraryJobs2Database db)
		{
			myDb = db;
		}

		[Fact]
		public void LastBookingDecidesTheAllowedPostingCodes()
		{
			BxPPSBLLModule bll = myDb.Bll;
			BxPPSDataSet.PDCBookingRow last = bll.PDCBookingGetLast(myDb.Session, "WC1", "OPA", false);
			Assert.Equal("2", last.Code);
			Assert.Equal("3", bll.PDCBookingGetLast(myDb.Session, "WC1", "OPA", true).Code);
			// after a material stock request (3): 15, 4, 5; without a last booking (None): 3 and, without setup time, 6; then always 13, 12
			Assert.Equal(new[] { 15, 4, 5, 13, 12 }, bll.PostingCodesGetAllowed(myDb.Session, 60, 0, last).Select(c => (int)c).ToArray());
			Assert.Equal(new[] { 3, 6, 13, 12 }, bll.PostingCodesGetAllowed(myDb.Session, 0, 0, null).Select(c => (int)c).ToArray());
			Assert.Equal(2, bll.PDCBookingsQuery(myDb.Session, BxPPSDataSet.Me.PDCBooking.IsUndoneColumn.ClauseEQ("N"), null).Count);
			// for several pairs at once: WC2 has no booking of OPA, so its entry is null, not WC1's booking
			List<KeyValuePair<string, string>> pairs = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("WC1", "OPA"), new KeyValuePair<string, string>("WC2", "OPA") };
			Assert.Equal(new[] { "2", null }, bll.PDCBookingGetLast(myDb.Session, pairs, false).Select(b => b == null ? null : b.Code).ToArray());
			Assert.Empty(bll.PDCBookingGetLast(myDb.Session, new List<KeyValuePair<string, string>>(), true));
		}

		[Fact]
		public void BookingsAreQueriedByOperationAndOrderNumbers()
		{
			BxPPSBLLModule bll = myDb.Bll;
			Assert.DoesNotContain(bll.PDCBookingsQueryByProdOrderOperationCode(myDb.Session, "OPA", false), b => b.IsUndone);
			Assert.Contains(bll.PDCBookingsQueryByProdOrderOperationCode(myDb.Session, "OPA", true), b => b.IsUndone);
			// no order has a document number from 90 to 99
			Assert.Empty(bll.PDCBookingsQueryByManyFilters(myDb.Session, 0, null, null, 90, 99, null, null, BxCoreUtility.NULL_Date, new BxTime(0), BxCoreUtility.NULL_Date, new BxTime(0), false, true));
		}

		[Fact]
		public void JobDurationWithoutAJobBookingIsZero()
		{
			BxPPSBLLModule bll = myDb.Bll;
			// OPA has a quantity booking, a material stock request and an end of quantity booking, but no job start, pause or resume
			Assert.Equal(0m, bll.PDCBookingGetJobDurationSinceLastJobBooking(myDb.Session, new DateTime(2026, 3, 2, 12, 0, 0), "WC1", "OPA"));
		}

		[Fact]
		public void BookingsOfARemovedRequirementAreOrphaned()
		{
			// a join of bookings and allocations, both with a "Code" column: the clauses name each column with its table
			myDb.Execute("INSERT INTO \"@BXPRESALLOCATION\" (\"Code\", \"U_BXPRequirementCode\") VALUES ('RA9', 'RQ9');"
				+ "INSERT INTO \"@BXPPDCBOOKING\" (\"Code\", \"U_BXPAllocationCode\", \"U_BXPPrOOI\", \"U_BXPIsUnd\", \"U_BXPIsOrphan\") VALUES ('B9', 'RA9', 'OPA', 'N', 'N')");
			using (BxIADONETTransaction tx = new BxADONETTransaction(myDb.Session, false))
			{
				BxPPS_BLL.BxPPS_BLLModulesManager.Get(myDb.Session).GetPDCBLLModule().PDCBookingsSetOrphanForRequirementCodesInTransaction(new List<string> { "RQ9" }, false, tx);
				tx.Commit();
			}
			Assert.Equal("Y/-", myDb.Text("SELECT CONCAT(\"U_BXPIsOrphan\", '/', COALESCE(\"U_BXPAllocationCode\", '-')) FROM \"@BXPPDCBOOKING\" WHERE \"Code\" = 'B9'"));
		}
	}
}
