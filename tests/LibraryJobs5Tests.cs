// Tests of the library jobs L24, L26, L27, L30, L31, L33-L38 (bills of material, production orders, order close,
// delay prognosis, inventory postings and PDC bookings) through the 002 module on a company database.
using System;
using System.Collections.Generic;
using System.Linq;
using BxDALInterfaces;
using BxLibCore;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using TorveRex;
using Xunit;

namespace Tests
{
	/// <summary>A company database with the rows of data/LibraryJobs5.sql and the module on it, as 001's SetDatabases builds it.</summary>
	public class LibraryJobs5Database : CompanyDatabase
	{
		/// <summary>
		/// The session is opened once, right after the test rows are loaded, and every BLL call in
		/// the tests passes it along with the module.
		/// </summary>
		public readonly BxDBConnectionParams Session;
		public readonly BxPPSBLLModule Bll;

		public LibraryJobs5Database()
		{
			Load("LibraryJobs5.sql");
			Session = OpenSession();
			// The module is fetched for this session, so OpenSession has to run before this call.
			Bll = BxPPS_BLL.BxPPS_BLLModulesManager.Get(Session).GetBLLModule();
		}

		/// <summary>
		/// Convert.ToString turns a null or DBNull scalar into an empty string, so a missing value
		/// reads as "" and does not throw. Numbers come back as the database formats them, with six
		/// decimals for the quantity columns asserted below.
		/// </summary>
		public string Text(string sql)
		{
			return Convert.ToString(Scalar(sql));
		}
	}

	/// <summary>
	/// xUnit builds the fixture once for the class and hands the same instance to each test, so
	/// rows posted by one test stay in the shared database. That is why the stock tests read a
	/// before value and compare differences rather than fixed amounts.
	/// </summary>
	public class LibraryJobs5Tests : IClassFixture<LibraryJobs5Database>
	{
		private LibraryJobs5Database myDb;
		private BxDBConnectionParams mySession;
		private BxPPSBLLModule myBll;

		public LibraryJobs5Tests(LibraryJobs5Database db)
		{
			myDb = db;
			mySession = db.Session;
			myBll = db.Bll;
		}

		#region L24 BoM create/update/duplicate/repair

		[Fact]
		public void L24_BoMIsCreatedAppendedDuplicatedAndRepaired()
		{
			// The first call creates P5's bill with material M1 at quantity 3, and the second
			// appends operation OP1 at quantity 2. The assertion below shows the lines keep the
			// order of the calls.
			myBll.ProductTreesCreateOrAppendProductionBoMSimple(mySession, "P5", "M1", 3);
			myBll.ProductTreesCreateOrAppendProductionBoMSimple(mySession, "P5", "OP1", 2);
			BxPPSDataObjectSet.ProductTrees_LinesObjectList lines = myBll.ProductTreesLineQueryByProductCode(mySession, "P5");
			// Each line is flattened into a "code:quantity" text and its row type, with the
			// quantity formatted "0" so 3.000000 compares as "3".
			Assert.Equal(new object[] { "M1:3", BxPPSDataSet.VVBOMRowTypeEnum.Material, "OP1:2", BxPPSDataSet.VVBOMRowTypeEnum.Operation }, lines.SelectMany(l => new object[] { l.ItemCodeSBO + ":" + l.QuantitySBO.ToString("0"), l.RowType }).ToArray());
			// The operation line's BxID is the key of its row in the operation table, and reading
			// that row's main product code ties it back to P5.
			string opLine = lines[1].BxID;
			Assert.Equal("P5", myDb.Text("SELECT \"U_BXPMainProductCode\" FROM \"@BXPPRODTREEOPER\" WHERE \"Code\" = '" + opLine + "'"));
			// The target code comes first and the source second: the copy is read back under P6.
			myBll.ProductTreesDuplicate(mySession, "P6", "P5");
			BxPPSDataObjectSet.ProductTrees_LinesObjectList copy = myBll.ProductTreesLineQueryByProductCode(mySession, "P6");
			Assert.Equal(new[] { "M1", "OP1" }, copy.Select(l => l.ItemCodeSBO).ToArray());
			// Assert.Single fails if the copy has no operation or more than one, so exactly one
			// OP1 operation is duplicated.
			Assert.Equal("OP1", Assert.Single(myBll.ProductTreeOperationsQueryByProductCode(mySession, "P6")).OperationCode);
			bool repaired;
			// The repair reports through its out flag. A second run on the same product must
			// report false, which shows the first run stored its changes.
			myBll.ProductTreeRepairIfBroken(mySession, "P7", "img", out repaired);
			Assert.True(repaired);
			// After the repair, P7 has a single line of type Material.
			Assert.Equal(BxPPSDataSet.VVBOMRowTypeEnum.Material, Assert.Single(myBll.ProductTreesLineQueryByProductCode(mySession, "P7")).RowType);
			myBll.ProductTreeRepairIfBroken(mySession, "P7", "img", out repaired);
			Assert.False(repaired);
			// a line without BxID is the only defect of P9: it is repaired and the new BxID stored
			myBll.ProductTreeRepairIfBroken(mySession, "P9", "img", out repaired);
			Assert.True(repaired);
			// The BxID is read straight from the line table, so this checks the stored value and
			// not only the in-memory row.
			Assert.False(string.IsNullOrEmpty(myDb.Text("SELECT \"U_BXPBxID\" FROM \"ITT1\" WHERE \"Father\" = 'P9'")));
			// the supplier of P10's operation is no business partner: it is read without a name
			myBll.ProductTreeRepairIfBroken(mySession, "P10", "img", out repaired);
			// Assert.Single requires exactly one supplier row for T100, and its code V9 is kept as
			// it is.
			Assert.Equal("V9", Assert.Single(myBll.ProductTreeOperationSuppliersQueryByObjEntry(mySession, "T100")).SupplierCode);
		}

		#endregion

		#region L26 Production orders create/update/statistics

		[Fact]
		public void L26_OrderIsReleasedWithAnOperationBuiltFromItsBoMLine()
		{
			BxPPSDataObjectSet.ProductTrees_LinesObjectList bomLines = myBll.ProductTreesLineQueryByProductCode(mySession, "P8");
			// The operations are loaded onto the BoM lines here, before bomLines[1] is handed to
			// the initializer.
			myBll.BoMLinesLoadOperationsConsiderPhantom(mySession, bomLines, "P8");
			BxPPSDataObjectSet.ProductionOrdersObjectRow po = myBll.ProdOrderGetByDocEntryWithProdOrderLine(mySession, 51);
			BxPPSDataObjectSet.ProductionOrders_LinesObjectRow line = po.ProductionOrders_Lines.First(l => l.LineNumberSBO == 1);
			// seq is passed by ref and gives the new operation its code. On return it has moved on
			// to "00001002", an eight-digit, zero-padded value, so the next line would get a fresh
			// code.
			string seq = "1000";
			myBll.InitializeProdOrderLineFromBoMLineNew(mySession, bomLines[1], ref line, po, "P8", null, ref seq, "2000", false, false);
			// The operation takes the code "1000" from seq and a planned quantity of 6.
			Assert.Equal(new object[] { "1000", 6m, "00001002" }, new object[] { line.ProductionOrdersOperation.Code, line.ProductionOrdersOperation.PlannedQuantity, seq });
			// a Normal BoM line becomes a stock item line with the order's planned quantity per base quantity
			BxPPSDataObjectSet.ProductionOrders_LinesObjectRow stockLine = new BxPPSDataObjectSet.ProductionOrders_LinesObjectRow();
			myBll.InitializeProdOrderLineFromBoMLineNew(mySession, myBll.ProductTreesLineQueryByProductCode(mySession, "P9")[0], ref stockLine, po, "P8", null, ref seq, "2000", false, false);
			Assert.Equal(new object[] { BxPPSDataSet.VVBOMRowTypeEnum.StockItem, 6m }, new object[] { stockLine.RowType, stockLine.PlannedQuantitySBO });
			po.ProductionOrderStatusSBO = BxPPSDataSet.VVProductionOrderStatusEnum.Released;
			myBll.ProdOrderUpdateWithProdOrderLines(mySession, po, true, null, null);
			Assert.Equal("R", myDb.Text("SELECT \"Status\" FROM \"OWOR\" WHERE \"DocEntry\" = 51"));
			Assert.Equal("1000", myDb.Text("SELECT \"U_BXPBxID\" FROM \"WOR1\" WHERE \"DocEntry\" = 51 AND \"LineNum\" = 1"));
			BxPPSDataObjectSet.ProductionOrderOperationObjectRow op = myBll.ProdOrderOperationGetByCode(mySession, "1000", true);
			// The operation read back belongs to order 51 and carries OP1, with a job time of 90
			// seconds taken over from its BoM data.
			Assert.Equal(new object[] { 51, "OP1", 90m }, new object[] { op.ProductionOrderDocEntry, op.OperationCode, op.JobTimeInSeconds });
			Assert.Equal("F1", Assert.Single(op.ResourceRequirements).Feature);
		}

		[Fact]
		public void L26_OperationQuantityIsSplitInWholeMultiplesBetweenInHouseAndSupplier()
		{
			// The operation is built only in memory, so this call needs no database.
			BxPPSDataObjectSet.ProductionOrderOperationObjectRow op = new BxPPSDataObjectSet.ProductionOrderOperationObjectRow();
			op.InHouseRatio = 0.35m;
			op.Suppliers = new BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectList();
			BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectRow supplier = new BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectRow();
			supplier.Code = "S1";
			supplier.SupplierRatio = 0.65m;
			op.Suppliers.Add(supplier);
			// 35 in-house and 65 at the supplier floor to 30 and 60 in multiples of 10; the 10 left goes once, to in-house
			myBll.ProdOrderOperation_ReCalculateOperationSupplierQuantities(op, 100m, 10m);
			// 40 + 60 adds up to the total of 100, so the split neither loses nor adds quantity.
			Assert.Equal(new[] { 40m, 60m }, new[] { op.InHouseQuantity, supplier.PlannedQuantity });
		}

		[Fact]
		public void L26_OperationStatisticsAreRebuiltFromTransferredBookings()
		{
			// The statistics of operation O52 are rebuilt. The checks below read the operation
			// object and its allocation row A52, and both must show the same booked job of 40 and
			// completed quantity of 4.
			myBll.ProdOrderOperationRecalculateStatistics(mySession, "O52", true, true);
			BxPPSDataObjectSet.ProductionOrderOperationObjectRow op = myBll.ProdOrderOperationGetByCode(mySession, "O52");
			Assert.Equal(new object[] { 40m, 4m, 1m, BxPPSDataSet.VVOperationLineStateEnum.InProgress }, new object[] { op.BookedJob, op.CompletedQuantity, op.RejectedQuantity, op.State });
			// CONCAT prints the decimals with six places, and the allocation's state column is
			// compared as its stored number.
			Assert.Equal("40.000000|4.000000|16", myDb.Text("SELECT CONCAT(\"U_BXPBookedJob\", '|', \"U_BXPBookedCompletedQuantity\", '|', \"U_BXPOperationState\") FROM \"@BXPRESALLOCATION\" WHERE \"Code\" = 'A52'"));
		}

		#endregion

		#region L27 Production orders repair

		[Fact]
		public void L27_BrokenOrderGetsItsHeaderLineTypesAndMissingOperationRepaired()
		{
			bool repaired, needsUpdate;
			// The repair has two out flags. Here both must be true: something was repaired, and
			// the order still needs an update.
			myBll.ProdOrderRepairIfBrokenByDocEntry(mySession, 53, "img", out repaired, out needsUpdate);
			Assert.True(repaired);
			Assert.True(needsUpdate);
			BxPPSDataObjectSet.ProductionOrdersObjectRow po = myBll.ProdOrderGetByDocEntryWithProdOrderLine(mySession, 53);
			// The repaired header gets base quantity 1, rejected warehouse "01" and a new BxID.
			Assert.Equal(new object[] { 1m, "01" }, new object[] { po.BaseQuantity, po.RejectedWarehouse });
			Assert.False(string.IsNullOrEmpty(po.BxID));
			Assert.Equal(BxPPSDataSet.VVBOMRowTypeEnum.ProductionOrderMaterial, po.ProductionOrders_Lines[0].RowType);
			// The second order line's BxID is the code of the operation the repair created, so the
			// operation is looked up through it.
			string opCode = po.ProductionOrders_Lines[1].BxID;
			BxPPSDataObjectSet.ProductionOrderOperationObjectRow op = myBll.ProdOrderOperationGetByCode(mySession, opCode, true);
			Assert.Equal(new object[] { 53, "OP3", 3m, 120m }, new object[] { op.ProductionOrderDocEntry, op.OperationCode, op.PlannedQuantity, op.JobTimeInSeconds });
			Assert.Equal("F1", Assert.Single(op.ResourceRequirements).Feature);
			// A second repair of the same order finds nothing left to fix.
			myBll.ProdOrderRepairIfBrokenByDocEntry(mySession, 53, "img", out repaired, out needsUpdate);
			Assert.False(repaired);
		}

		#endregion

		#region L30 Order close: WIP journal correction, component cost

		[Fact]
		public void L30_ClosingPostsTheWIPCorrectionAndSumsTheComponentCost()
		{
			Assert.Equal(8m, myBll.ProductionOrderQueryComponentCost(mySession, 54, false));
			// For order 54 the boolean argument changes the component cost from 8 to 2.
			Assert.Equal(2m, myBll.ProductionOrderQueryComponentCost(mySession, 54, true));
			// order 61 has two lines of M1: its journal row counts once
			Assert.Equal(6m, myBll.ProductionOrderQueryComponentCost(mySession, 61, false));
			// The correction posts its journal rows into the journal line table read below.
			myBll.ProductionOrderDoJournalEntryCorrectionForClose(mySession, 54);
			// main product out 20 - components back 12 = 8 from WIP to variance, the undone by-product debit 5 back
			Assert.Equal("W100:-8.00:0.00|V100:0.00:-8.00|V100:5.00:0.00|W100:0.00:5.00", myDb.Text("SELECT GROUP_CONCAT(CONCAT(\"AccountCode\", ':', ROUND(\"DebitAmount\", 2), ':', ROUND(\"CreditAmount\", 2)) ORDER BY CAST(\"RowNumber\" AS SIGNED) SEPARATOR '|') FROM \"JDT1\" WHERE \"TransactionKey\" <> '70'"));
		}

		#endregion

		#region L31 Delay prognosis report

		[Fact]
		public void L31_DelayPrognosisReportsOverdueAndUnbookedOperations()
		{
			// The reference time is a fixed argument, so which operations count as due is measured
			// against it and not against the clock.
			BxPPSDataSet.OperationDelayPrognosisReportDataTable report = myBll.CalculateDelayPrognosis(mySession, "h", "img", new DateTime(2026, 3, 5, 10, 0, 0));
			// OrderBy makes the comparison independent of the order in which the report returns
			// its rows.
			Assert.Equal(new[] { "55:OperationDue", "56:InHouseProductionNoPDCBookingsYet" },
				report.Cast<BxPPSDataSet.OperationDelayPrognosisReportRow>().Select(r => r.ProductionOrderDocNumTrans + ":" + r.DelayTypeTrans).OrderBy(t => t).ToArray());
		}

		#endregion

		#region L33 Issue for production / stock transfer

		[Fact]
		public void L33_MaterialIsIssuedForTheOrderLine()
		{
			BxPPSDataSet.IssueForProductionLineRequestDataTable lines = new BxPPSDataSet.IssueForProductionLineRequestDataTable();
			BxPPSDataSet.IssueForProductionLineRequestRow line = lines.NewIssueForProductionLineRequestRow();
			line.Code = "I1";
			line.ItemCodeTrans = "M1";
			line.QuantityTrans = 3;
			line.WarehouseCodeTrans = "01";
			line.ProductionOrderDocEntryTrans = 52;
			line.ProductionOrderDocLineTrans = 0;
			lines.AddIssueForProductionLineRequestRow(line);
			// The stock query joins warehouse stock and the order line's issued quantity into one
			// "InStock|IssuedQty" text, so both sides of the posting are checked together.
			string error, stock = "SELECT CONCAT(w.\"InStock\", '|', l.\"IssuedQty\") FROM \"OITW\" w, \"WOR1\" l WHERE w.\"ItemCode\" = 'M1' AND w.\"WhsCode\" = '01' AND l.\"DocEntry\" = 52 AND l.\"LineNum\" = 0";
			decimal before = (decimal)myDb.Scalar("SELECT \"InStock\" FROM \"OITW\" WHERE \"ItemCode\" = 'M1' AND \"WhsCode\" = '01'");
			// The returned number is the DocEntry of the new issue, and error stays null when the
			// posting succeeds.
			int docEntry = myBll.IssueForProduction(mySession, lines, null, null, 52, new DateTime(2026, 3, 5), null, "R52", "issue", "memo", true, out error, "01");
			Assert.Null(error);
			// The issue row points back to order 52, row 0, as its base document.
			Assert.Equal("M1:3.000000:01:202:52:0", myDb.Text("SELECT CONCAT(\"ItemCode\", ':', \"Quantity\", ':', \"WarehouseCode\", ':', \"BaseDocumentType\", ':', \"BaseDocumentKey\", ':', \"BaseRow\") FROM \"IGE1\" WHERE \"DocEntry\" = " + docEntry));
			// The before value minus 3 is formatted with six decimals to match the text CONCAT
			// produces.
			Assert.Equal((before - 3).ToString("0.000000") + "|3.000000", myDb.Text(stock));
			// the undo's receipt puts the material back on the order line once
			myBll.UndoIssueForProduction(mySession, docEntry, out error);
			Assert.Null(error);
			// After the undo, the stock is back at its before value and the line's issued quantity
			// at 0.
			Assert.Equal(before.ToString("0.000000") + "|0.000000", myDb.Text(stock));
		}

		[Fact]
		public void L33_MaterialIsTransferredToTheSubcontractorsWarehouse()
		{
			BxPPSDataSet.StockTransferLineRequestDataTable lines = new BxPPSDataSet.StockTransferLineRequestDataTable();
			BxPPSDataSet.StockTransferLineRequestRow line = (BxPPSDataSet.StockTransferLineRequestRow)lines.NewRow();
			line.Code = "T1";
			line.ItemCodeTrans = "M2";
			line.QuantityTrans = 4;
			lines.Rows.Add(line);
			string error, stock = "SELECT \"InStock\" FROM \"OITW\" WHERE \"ItemCode\" = 'M2' AND \"WhsCode\" = ";
			decimal stockBefore = (decimal)myDb.Scalar(stock + "'01'");
			// The target warehouse 05 is not among the arguments, and the transfer header records
			// it together with V5 and 77.
			int docEntry = myBll.StockTransfer(mySession, lines, null, "01", "V5", "E77", new DateTime(2026, 3, 5), "R", "to V5", "memo", true, out error, false, 52);
			// The materials row read here is 'E77M2', the passed E77 followed by the item code,
			// and it records the 4 transferred.
			Assert.Equal(4m, myDb.Scalar("SELECT \"U_BXPQuantityTransfered\" FROM \"@BXPPURCHASEORDERLINEMATERIALS\" WHERE \"Code\" = 'E77M2'"));
			Assert.Equal("01:05:V5:77", myDb.Text("SELECT CONCAT(\"Filler\", ':', \"ToWhsCode\", ':', \"CardCode\", ':', \"U_BXPOutsourcingPuODocNumber\") FROM \"OWTR\" WHERE \"DocEntry\" = " + docEntry));
			Assert.Equal("M2:4.000000:01:05", myDb.Text("SELECT CONCAT(\"ItemCode\", ':', \"Quantity\", ':', \"FromWhsCod\", ':', \"WhsCode\") FROM \"WTR1\" WHERE \"DocEntry\" = " + docEntry));
			Assert.Equal(stockBefore - 4, (decimal)myDb.Scalar(stock + "'01'"));
			// Warehouse 05 is compared with an absolute 4, while 01 is compared with the value
			// read before the transfer.
			Assert.Equal(4m, (decimal)myDb.Scalar(stock + "'05'"));
		}

		#endregion

		#region L34 Receipt from production / goods receipt

		/// <summary>
		/// Builds a one-row receipt request. The code is "RC" plus the order number, and the
		/// warehouse is always 01. A null line ID is used for the main product.
		/// </summary>
		private static BxPPSDataSet.ReceiptFromProductionLineRequestDataTable ReceiptLine(int docEntry, string lineID, string product, decimal quantity)
		{
			BxPPSDataSet.ReceiptFromProductionLineRequestDataTable lines = new BxPPSDataSet.ReceiptFromProductionLineRequestDataTable();
			BxPPSDataSet.ReceiptFromProductionLineRequestRow line = (BxPPSDataSet.ReceiptFromProductionLineRequestRow)lines.NewRow();
			line.Code = "RC" + docEntry;
			line.ProductionOrderDocEntryTrans = docEntry;
			line.ProductionOrderProductLineIDTrans = lineID;
			line.ProductCodeTrans = product;
			line.QuantityTrans = quantity;
			line.WarehouseCodeTrans = "01";
			lines.Rows.Add(line);
			return lines;
		}

		[Fact]
		public void L34_MainAndByProductsAreReceivedFromTheirOrders()
		{
			// COALESCE turns a missing warehouse row into 0, so the decimal cast always has a
			// value.
			string error, stock = "SELECT COALESCE(SUM(\"InStock\"), 0) FROM \"OITW\" WHERE \"ItemCode\" = 'P8' AND \"WhsCode\" = '01'";
			decimal before = (decimal)myDb.Scalar(stock);
			myBll.ReceiptFromProductionMainProduct(mySession, ReceiptLine(52, null, "P8", 4), null, null, null, new DateTime(2026, 3, 5), "R52", "main", "memo", true, out error);
			Assert.Equal(before + 4, (decimal)myDb.Scalar(stock));
			// The receipt row points back to order 52, and the order's completed quantity rises by
			// the 4 received.
			Assert.Equal("P8:4.000000:01:202:52", myDb.Text("SELECT CONCAT(\"ItemCode\", ':', \"Quantity\", ':', \"WarehouseCode\", ':', \"BaseDocumentType\", ':', \"BaseDocumentKey\") FROM \"IGN1\" WHERE \"BaseDocumentKey\" = 52"));
			string completed = "SELECT \"CompletedQuantity\" FROM \"OWOR\" WHERE \"DocEntry\" = 52";
			Assert.Equal(4m, myDb.Scalar(completed));
			// the undo takes the completed quantity and the product's stock back once
			myBll.UndoReceiptFromProduction(mySession, Convert.ToInt32(myDb.Scalar("SELECT \"DocEntry\" FROM \"IGN1\" WHERE \"BaseDocumentKey\" = 52")), out error);
			Assert.Null(error);
			Assert.Equal(0m, myDb.Scalar(completed));
			Assert.Equal(before, (decimal)myDb.Scalar(stock));
			// A by-product is received against line L541 of order 54. The BaseRow of 1 below shows
			// that the line ID was resolved to the order's line number.
			myBll.ReceiptFromProductionByOrUfProductInHouse(mySession, ReceiptLine(54, "L541", "M2", 2), null, null, new DateTime(2026, 3, 5), "R54", "by-product", "memo", true, out error);
			Assert.Equal("M2:2.000000:202:54:1", myDb.Text("SELECT CONCAT(\"ItemCode\", ':', \"Quantity\", ':', \"BaseDocumentType\", ':', \"BaseDocumentKey\", ':', \"BaseRow\") FROM \"IGN1\" WHERE \"BaseDocumentKey\" = 54"));
		}

		#endregion

		#region L35 Undo inventory postings

		[Fact]
		public void L35_IssueReceiptAndGoodsIssueAreUndoneOnce()
		{
			string error;
			myBll.UndoIssueForProduction(mySession, 800, out error);
			Assert.Null(error);
			Assert.Equal("Y", myDb.Text("SELECT \"U_BXPHasBeenUndone\" FROM \"OIGE\" WHERE \"DocEntry\" = 800"));
			// Undoing issue 800 posts a receipt of 2 of M1 back onto order 58, row 0. Document 810
			// is left out so only the new receipt is read.
			Assert.Equal("M1:2.000000:58:0", myDb.Text("SELECT CONCAT(\"ItemCode\", ':', \"Quantity\", ':', \"BaseDocumentKey\", ':', \"BaseRow\") FROM \"IGN1\" WHERE \"BaseDocumentKey\" = 58 AND \"DocEntry\" <> 810"));
			// The document is already flagged as undone, so a second undo must return an error.
			myBll.UndoIssueForProduction(mySession, 800, out error);
			Assert.NotNull(error);
			myBll.UndoReceiptFromProduction(mySession, 810, out error);
			Assert.Null(error);
			Assert.Equal("Y", myDb.Text("SELECT \"U_BXPHasBeenUndone\" FROM \"OIGN\" WHERE \"DocEntry\" = 810"));
			// The reversing issue of receipt 810 is found through its header reference BXU58.
			Assert.Equal("P8:1.000000", myDb.Text("SELECT CONCAT(\"ItemCode\", ':', \"Quantity\") FROM \"IGE1\" WHERE \"ItemCode\" = 'P8' AND \"DocEntry\" IN (SELECT \"DocEntry\" FROM \"OIGE\" WHERE \"Ref2\" = 'BXU58')"));
			myBll.UndoGoodsIssue(mySession, 820, out error);
			Assert.Null(error);
			Assert.Equal("Y", myDb.Text("SELECT \"U_BXPHasBeenUndone\" FROM \"OIGE\" WHERE \"DocEntry\" = 820"));
			// Undoing goods issue 820 posts a receipt without a base document, so the query
			// selects the row whose base key is NULL.
			Assert.Equal("M2:1.000000", myDb.Text("SELECT CONCAT(\"ItemCode\", ':', \"Quantity\") FROM \"IGN1\" WHERE \"BaseDocumentKey\" IS NULL"));
		}

		#endregion

		#region L36 PDC bookings create/update/quantities

		[Fact]
		public void L36_MaterialBookingGetsItsQuantitiesIsCreatedAndApproved()
		{
			BxPPSDataSet.PDCBookingDataTable bookings = BxPPSDataSet.Me.NewPDCBookingDataTable();
			BxPPSDataSet.PDCBookingRow booking = bookings.NewPDCBookingRow();
			// The booking gets its Code and Name before it is added, and the quantities and create
			// calls below use it.
			BxCoreUtility.SetCodeAndName(booking, 1, true);
			booking.ProductionOrderDocEntry = 59;
			booking.ProductionOrderOperationID = "O59";
			booking.WorkCenter = "WC1";
			booking.EmployeeID = 7;
			booking.PostingCode = BxPPSDataSet.VVPDCPostingCodeEnum.Material;
			booking.PostingDate = new DateTime(2026, 3, 5);
			bookings.AddPDCBookingRow(booking);
			BxPPSDataSet.PDCSerialBatchDataTable serials;
			BxPPSDataSet.PDCMaterialQuantitiesDataTable materials;
			BxPPSDataSet.PDCProductQuantitiesDataTable products;
			// Serial, material and product quantities come back as three separate tables. Only the
			// material table is checked here and then passed to the create call.
			myBll.PDCBookingGenerateQuantities(mySession, booking, out serials, out materials, out products);
			// a material booking consumes the operation's planned quantity of the materials of its milestone group
			Assert.Equal(new[] { "M1:20:L590" }, materials.Cast<BxPPSDataSet.PDCMaterialQuantitiesRow>().Select(m => m.MaterialCode + ":" + m.UsedQuantity.ToString("0") + ":" + m.ProductionOrderMaterialLineID).ToArray());
			string messages;
			// Empty serial, parameter and bin tables go in next to the generated material and
			// product tables. The returned string holds the codes of the created bookings.
			string codes = myBll.PDCBookingCreateMany(mySession, bookings, BxPPSDataSet.Me.NewPDCSerialBatchDataTable(), materials, products, BxPPSDataSet.Me.NewPDCOperationParametersDataTable(), BxPPSDataSet.Me.NewPDCBinLocationDataTable(), false, false, out messages);
			Assert.False(string.IsNullOrEmpty(codes));
			// The stored booking is read back by its operation ID, and the first match is taken.
			BxPPSDataSet.PDCBookingRow stored = myBll.PDCBookingsQuery(mySession, BxPPSDataSet.Me.PDCBooking.ProductionOrderOperationIDColumn.ClauseEQ("O59"), null)[0];
			Assert.Equal(BxPPSDataSet.VVPDCPostingCodeEnum.Material, stored.PostingCode);
			// The material quantity of 20 is stored under the new booking's code.
			Assert.Equal("M1:20.000000", myDb.Text("SELECT CONCAT(\"U_BXPMaterialCode\", ':', \"U_BXPUsedQuantity\") FROM \"@BXPPDCMATERIALQUANTITIES\" WHERE \"U_BXPBookingCode\" = '" + stored.Code + "'"));
			stored.IsApproved = true;
			// Only the booking row changes, so every related table is passed as null. The approval
			// is then stored as "Y".
			myBll.PDCBookingUpdate(mySession, stored, null, null, null, null, null, null);
			Assert.Equal("Y", myDb.Text("SELECT \"U_BXPIsApproved\" FROM \"@BXPPDCBOOKING\" WHERE \"Code\" = '" + stored.Code + "'"));
		}

		#endregion

		#region L37 PDC booking processing

		[Fact]
		public void L37_WaitingBookingIsPostedAsAnIssueForProduction()
		{
			// This fetches the bookings in the NeedProcessing state that are not undone.
			BxPPSDataSet.PDCBookingDataTable waiting = myBll.PDCBookingTableQueryNotUndoneByProcessState(mySession, (int)BxPPSDataSet.VVPDCProcessStateEnum.NeedProcessing, false);
			// Single fails if booking 591 is missing or appears twice among the waiting bookings.
			BxPPSDataSet.PDCBookingRow booking = waiting.Cast<BxPPSDataSet.PDCBookingRow>().Single(b => b.Code == "591");
			string message;
			decimal stock = (decimal)myDb.Scalar("SELECT \"InStock\" FROM \"OITW\" WHERE \"ItemCode\" = 'M1' AND \"WhsCode\" = '01'");
			// The out message becomes the assertion text, so a failed process shows its reason.
			Assert.True(myBll.PDCBookingProcess(mySession, booking, out message), message);
			Assert.Equal("M1:5.000000:202:59:0", myDb.Text("SELECT CONCAT(\"ItemCode\", ':', \"Quantity\", ':', \"BaseDocumentType\", ':', \"BaseDocumentKey\", ':', \"BaseRow\") FROM \"IGE1\" WHERE \"BaseDocumentKey\" = 59"));
			Assert.Equal((stock - 5).ToString("0.000000") + "|5.000000", myDb.Text("SELECT CONCAT(w.\"InStock\", '|', l.\"IssuedQty\") FROM \"OITW\" w, \"WOR1\" l WHERE w.\"ItemCode\" = 'M1' AND w.\"WhsCode\" = '01' AND l.\"DocEntry\" = 59 AND l.\"LineNum\" = 0"));
			// The process state is compared as the integer value of Processed, written out as
			// text.
			Assert.Equal(((int)BxPPSDataSet.VVPDCProcessStateEnum.Processed).ToString(), myDb.Text("SELECT \"U_BXPInventoryProcessState\" FROM \"@BXPPDCBOOKING\" WHERE \"Code\" = '591'"));
			// Once processed, the booking no longer appears among the waiting ones.
			Assert.DoesNotContain(myBll.PDCBookingTableQueryNotUndoneByProcessState(mySession, (int)BxPPSDataSet.VVPDCProcessStateEnum.NeedProcessing, false).Cast<BxPPSDataSet.PDCBookingRow>(), b => b.Code == "591");
		}

		[Fact]
		public void L37_BookingAddsItsQuantitiesToTheAllocationItNames()
		{
			// Booking 621 is fetched directly by its code and not through the waiting query.
			BxPPSDataSet.PDCBookingRow booking = myBll.PDCBookingsQuery(mySession, BxPPSDataSet.Me.PDCBooking.CodeColumn.ClauseEQ("621"), null)[0];
			string message;
			Assert.True(myBll.PDCBookingProcess(mySession, booking, out message), message);
			// of the operation's two allocations only A622, named by the booking, gets its 2 pieces
			Assert.Equal("A621:0.000000|A622:2.000000", myDb.Text("SELECT GROUP_CONCAT(CONCAT(\"Code\", ':', \"U_BXPBookedCompletedQuantity\") ORDER BY \"Code\" SEPARATOR '|') FROM \"@BXPRESALLOCATION\" WHERE \"U_BXPProductionOrderOperationID\" = 'O62'"));
		}

		#endregion

		#region L38 PDC booking undo

		[Fact]
		public void L38_BookingsAreUndoneWithTheirPostingsReversedOnce()
		{
			string error;
			// The undo stores the flag, the comment, user 3 and a new process state on the booking
			// row.
			Assert.True(myBll.PDCBookingUndo(mySession, "601", 3, "wrong material", out error), error);
			Assert.Equal("Y:wrong material:3:12", myDb.Text("SELECT CONCAT(\"U_BXPIsUnd\", ':', \"U_BXPUndoComment\", ':', \"U_BXPUndoUser\", ':', \"U_BXPInventoryProcessState\") FROM \"@BXPPDCBOOKING\" WHERE \"Code\" = '601'"));
			// Undoing the same booking again fails and sets an error.
			Assert.False(myBll.PDCBookingUndo(mySession, "601", 3, "again", out error));
			Assert.NotNull(error);
			// a completion already posted: its issue is reversed by a receipt on the order line, the operation loses its quantity
			Assert.True(myBll.PDCBookingUndo(mySession, "602", 3, "wrong order", out error), error);
			Assert.Equal("Y", myDb.Text("SELECT \"U_BXPHasBeenUndone\" FROM \"OIGE\" WHERE \"DocEntry\" = 830"));
			Assert.Equal("M1:4.000000:0", myDb.Text("SELECT CONCAT(\"ItemCode\", ':', \"Quantity\", ':', \"BaseRow\") FROM \"IGN1\" WHERE \"BaseDocumentKey\" = 60"));
			// Operation O60's completed quantity drops to 3 once the completion is undone.
			Assert.Equal(3m, myBll.ProdOrderOperationGetByCode(mySession, "O60").CompletedQuantity);
			Assert.Equal("Y", myDb.Text("SELECT \"U_BXPIsUnd\" FROM \"@BXPPDCBOOKING\" WHERE \"Code\" = '602'"));
			// 3 of batch B1 of booking 603 move to a new under-delivery booking, and issue 831 is reversed
			Assert.True(myBll.PDCUndoForItemAndBatchNumbers(mySession, new BxDictionary<string, decimal> { { "B1", 3m } }, new List<string> { "603" }, "M1", out error, "wrong batch"), error);
			Assert.Equal("Y", myDb.Text("SELECT \"U_BXPHasBeenUndone\" FROM \"OIGE\" WHERE \"DocEntry\" = 831"));
			// The batch row of booking 603 keeps 1 after its 3 move to the new booking.
			Assert.Equal("1.000000", myDb.Text("SELECT \"U_BXPQuantity\" FROM \"@BXPPDCSERBATCH\" WHERE \"Code\" = '6031'"));
		}

		#endregion
	}
}
