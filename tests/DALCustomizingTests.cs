// Tests of the data-access module's purchasing, inventory documents and SAP customizing parts, the SQL script files of
// db/ and the PMX procedures, on the company database.
using System;
using System.Collections.Generic;
using System.Data;
using BxDALforADONET;
using BxDALforSBODIAPI;
using BxDALInterfaces;
using BxLibCore;
using BxPPSDALModules;
using BxPPSDataSets;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Shares one CompanyDatabase across all tests of the class. xUnit builds a new instance of
	/// this class for each test, so the constructor below runs once per test against the same
	/// database.
	/// </summary>
	public class DALCustomizingTests : IClassFixture<CompanyDatabase>
	{
		private CompanyDatabase myDb;
		private BxDBConnectionParams mySession;
		private BxPPSDALModule myDal;

		public DALCustomizingTests(CompanyDatabase db)
		{
			myDb = db;
			// INSERT IGNORE lets each test's run of the constructor insert the shared rows again
			// without failing on their keys. The seed makes E1 the only extension line still open:
			// it ordered 10, received 4 and sits on open order 1. E2 is fully received, and E3
			// hangs on order 2, whose status is C. Vendor V1 links to customer C1, while V2 has no
			// link.
			myDb.Execute("INSERT IGNORE INTO \"OCRD\" (\"CardCode\", \"CardName\", \"ConnBP\", \"Address\") VALUES ('V1', 'Vendor 1', 'C1', 'Road 1'), ('V2', 'Vendor 2', NULL, NULL);"
				+ "INSERT IGNORE INTO \"OITM\" (\"ItemCode\", \"ItemName\", \"InvntryUom\") VALUES ('M1', 'Material 1', 'kg'), ('P1', 'Product 1', 'pc');"
				+ "INSERT IGNORE INTO \"OPOR\" (\"DocEntry\", \"DocNum\", \"CardCode\", \"DocStatus\", \"DocDueDate\") VALUES (1, 101, 'V1', 'O', '2026-03-01'), (2, 102, 'V1', 'C', '2026-01-01');"
				+ "INSERT IGNORE INTO \"POR1\" (\"DocEntry\", \"LineNum\", \"ItemCode\", \"Quantity\", \"OpenQuantity\", \"UnitPrice\") VALUES (1, 0, 'P1', 10, 10, 3);"
				+ "INSERT IGNORE INTO \"@BXPPURCHASEORDERLINEEXTENSION\" (\"Code\", \"U_BXPPurchaseOrderDocEntry\", \"U_BXPSupplier\", \"U_BXPQuantityOnOrder\", \"U_BXPQuantityReceived\") VALUES"
				+ " ('E1', 1, 'V1', 10, 4), ('E2', 1, 'V1', 5, 5), ('E3', 2, 'V1', 5, 0);"
				+ "INSERT IGNORE INTO \"OWOR\" (\"DocEntry\", \"DocNum\", \"ItemCode\") VALUES (7, 700, 'P1');"
				+ "INSERT IGNORE INTO \"WOR1\" (\"DocEntry\", \"LineNum\", \"ItemCode\", \"U_BXPMilestoneGroup\") VALUES (7, 0, 'M1', 'MS1'), (7, 1, 'P1', 'MS1');");
			// Connection parameters are built directly rather than through
			// CompanyDatabase.OpenSession, so that method's audit and sequence setup does not run
			// here.
			mySession = new BxDBConnectionParams("127.0.0.1:" + CompanyDatabase.Port, db.Name, "manager", "", "en", CompanyDatabase.User, CompanyDatabase.Password, false);
			myDal = new BxPPSDALModule(mySession);
		}

		/// <summary>
		/// Opens an ADO.NET transaction with false as the second argument, unlike the true passed
		/// for the read transactions of the formatted-search test.
		/// </summary>
		private BxADONETTransaction Writable()
		{
			return new BxADONETTransaction(mySession, false);
		}

		private string Text(string sql)
		{
			// Runs a single-value query on a separate connection outside any module transaction,
			// which is why the tests read their results back after Commit. A NULL result becomes
			// an empty string.
			return Convert.ToString(myDb.Scalar(sql));
		}

		/// <summary>The errors among the messages of a script (the server's notes, e.g. "already exists", are no errors).</summary>
		private static List<string> Errors(IList<System.Data.SqlClient.SqlError> messages)
		{
			List<string> errors = new List<string>();
			// Severity (Class) 16 and above counts as an error; lower classes are informational
			// notes and are dropped.
			foreach (System.Data.SqlClient.SqlError message in messages)
				if (message.Class >= 16)
					errors.Add(message.Message);
			return errors;
		}

		#region Purchasing
		[Fact]
		public void PurchaseQueriesGiveTheFirstRowOrNullAndTheOverviewOnlyOpenLines()
		{
			using (BxADONETTransaction tx = Writable())
			{
				// Only E2 has 5 received, so the filter, ordered by "Code", yields that row.
				Assert.Equal("E2", myDal.PurchaseOrderLineExtensionQuery(tx, "\"U_BXPQuantityReceived\" = 5", "\"Code\"").Code);
				// No order has DocNum 999, so the query yields null instead of a row.
				Assert.Null(myDal.PurchaseOrderQuery(tx, "\"DocNum\" = 999", null));
				// The overview keeps only E1: E2 has received all 5 it ordered, and E3 belongs to
				// closed order 2. The supplier name and due date come from the joined vendor and
				// order header.
				BxPPSDataSet.PurchaseOrderLineExtensionDataTable open = myDal.PurchaseOrderLineExtensionQueryOutsorcedManufacturingOverview(tx);
				Assert.Single(open);
				Assert.Equal(new object[] { "E1", "Vendor 1", new DateTime(2026, 3, 1) }, new object[] { open[0].Code, open[0].SupplierNameTrans, open[0].PurchaseOrderDueDateTrans });
				// V1 carries ConnBP C1, while V2's NULL link comes back as null.
				Assert.Equal("C1", myDal.SupplierGetLinkedCustomerForVendor(tx, "V1"));
				Assert.Null(myDal.SupplierGetLinkedCustomerForVendor(tx, "V2"));
			}
		}

		[Fact]
		public void DeliveryNoteHasTheSupplierAndTheLinesOfTransfersAndIssues()
		{
			// Seeds a transfer (31) and a goods issue (41) with one line each, the sources the
			// delivery note is built from.
			myDb.Execute("INSERT IGNORE INTO \"OWTR\" (\"DocEntry\", \"DocNum\") VALUES (31, 31); INSERT INTO \"WTR1\" (\"DocEntry\", \"LineNum\", \"ItemCode\", \"Quantity\") VALUES (31, 0, 'M1', 2);"
				+ "INSERT IGNORE INTO \"OIGE\" (\"DocEntry\", \"DocumentNumber\") VALUES (41, 41); INSERT IGNORE INTO \"IGE1\" (\"DocEntry\", \"LineNum\", \"ItemCode\", \"Quantity\") VALUES (41, 0, 'P1', 3);");
			using (BxADONETTransaction tx = Writable())
			{
				BxPPSDataSet.OutsourcingDeliveryNoteHeaderDataTable header;
				BxPPSDataSet.OutsourcingDeliveryNoteLineDataTable lines;
				// Each pair names a document entry and whether it is a transfer: 31 is and 41 is
				// not, which shows as IsTransfer Y and N on the lines. Vendor V1 and order number
				// 101 fill the header.
				myDal.OutsourcingMaterialTransactionsQueryForDeliveryNote(tx, new List<KeyValuePair<int, bool>> { new KeyValuePair<int, bool>(31, true), new KeyValuePair<int, bool>(41, false) },
					"V1", 101, out header, out lines);
				// The header name and address come from vendor V1's OCRD row, and the order number
				// is passed through as given.
				Assert.Equal(new object[] { "Vendor 1", "Road 1", 101 }, new object[] { header.Rows[0]["CardName"], header.Rows[0]["Address"], Convert.ToInt32(header.Rows[0]["PurchaseOrderDocNum"]) });
				// The lines keep the order of the pairs and carry each item's inventory unit from
				// OITM: kg for M1 and pc for P1.
				Assert.Equal(new[] { "M1/Y/kg", "P1/N/pc" }, new[] { lines.Rows[0]["ItemCode"] + "/" + lines.Rows[0]["IsTransfer"] + "/" + lines.Rows[0]["InvntryUom"],
					lines.Rows[1]["ItemCode"] + "/" + lines.Rows[1]["IsTransfer"] + "/" + lines.Rows[1]["InvntryUom"] });
			}
		}

		[Fact]
		public void GoodsReceiptPOReceivesThePurchaseOrderLineUnderItsBxID()
		{
			// Opens a DI-API style transaction from the shared cache; the test reads its result
			// from the database only after Commit.
			using (BxISBODITransaction tx = BxSBODITransactionCache.Me.StartTransaction(mySession, false))
			{
				string error = null;
				myDal.GoodsReceiptPOCreate(tx, "V1", 1, 0, "P1", 4, "BX77", new DateTime(2026, 2, 2), "r2", "c", "jm", "VR-1", false, ref error);
				Assert.Null(error);
				// The new receipt is found again by its BxID; an unknown BxID gives -1, as checked
				// next.
				int docEntry = myDal.GoodsReceiptPOGetDocEntryForBxID(tx, "BX77");
				// Adds a text line at position 0 of the receipt, which is read back from PDN10.
				myDal.GoodsReceiptPOTextLineCreate(tx, docEntry, 0, "Text");
				Assert.Equal(-1, myDal.GoodsReceiptPOGetDocEntryForBxID(tx, "NONE"));
				myDal.GoodsReceiptPOCreate(tx, "V1", 1, 5, "P1", 1, "BX78", DateTime.Today, null, null, null, null, false, ref error);
				Assert.Contains("No purchase order line 5", error);
				tx.Commit();
				// Price 3 is the order line's UnitPrice, and the order line's OpenQuantity drops
				// from 10 to 6 after 4 are received.
				Assert.Equal("V1/VR-1/P1/4.000000/22/3.000000/6.000000/Text", Text("SELECT CONCAT(h.\"CardCode\", '/', h.\"NumAtCard\", '/', l.\"ItemCode\", '/', l.\"Quantity\", '/', l.\"BaseDocumentType\", '/', l.\"Price\", '/', o.\"OpenQuantity\", '/', t.\"LineText\")"
					+ " FROM \"OPDN\" h JOIN \"PDN1\" l ON l.\"DocEntry\" = h.\"DocEntry\" JOIN \"POR1\" o ON o.\"DocEntry\" = 1 JOIN \"PDN10\" t ON t.\"DocEntry\" = h.\"DocEntry\" WHERE h.\"DocEntry\" = " + docEntry));
			}
		}
		#endregion

		#region Inventory documents
		[Fact]
		public void GoodsIssuePostsItsLinesAndRefusesAnEmptyQuantity()
		{
			BxPPSDataSet.GoodsIssueLineRequestDataTable lines = new BxPPSDataSet.GoodsIssueLineRequestDataTable();
			BxPPSDataSet.GoodsIssueLineRequestRow line = lines.NewGoodsIssueLineRequestRow();
			line.Code = line.Name = "0";
			line.ItemCodeTrans = "M1";
			// Issues 2.5 from warehouse 01, where the next statement puts 10 in stock.
			line.QuantityTrans = 2.5m;
			line.WarehouseTrans = "01";
			lines.AddGoodsIssueLineRequestRow(line);
			myDb.Execute("INSERT INTO \"OITW\" (\"ItemCode\", \"WhsCode\", \"InStock\") VALUES ('M1', '01', 10)");
			using (BxISBODITransaction tx = BxSBODITransactionCache.Me.StartTransaction(mySession, false))
			{
				string error;
				// The final check expects BX_DILOCK's Counter to be 1 after this single dummy
				// update.
				myDal.DoDummyUpdateToAvoidConcurrencyProblemsForDI(tx);
				// Posts the issue and returns its DocEntry as a string, with error null on
				// success.
				string docEntry = myDal.GoodsIssue(tx, lines, null, null, new DateTime(2026, 1, 5), "ref", "remarks", null, false, out error, new DateTime(2026, 1, 5), 0);
				Assert.Null(error);
				// The row object is still in the table, so setting its quantity to 0 changes what
				// the next calls send.
				line.QuantityTrans = 0;
				// With zero quantity the call returns an empty DocEntry and sets error. With the
				// boolean argument set to true, the same input is expected to throw instead.
				Assert.Equal("", myDal.GoodsIssue(tx, lines, null, null, DateTime.Today, null, null, null, false, out error, 0));
				Assert.NotNull(error);
				Assert.Throws<Exception>(() => myDal.GoodsIssue(tx, lines, null, null, DateTime.Today, null, null, null, true, out error, 0));
				tx.Commit();
				// The issue line keeps its item, quantity and warehouse, and "ref" is stored as
				// the header's Ref2.
				Assert.Equal("M1/2.500000/01/ref", Text("SELECT CONCAT(l.\"ItemCode\", '/', l.\"Quantity\", '/', l.\"WarehouseCode\", '/', h.\"Ref2\") FROM \"OIGE\" h JOIN \"IGE1\" l ON l.\"DocEntry\" = h.\"DocEntry\" WHERE h.\"DocEntry\" = " + docEntry));
				// 10 in stock less the 2.5 issued leaves 7.5, so the refused zero-quantity calls
				// changed no stock.
				Assert.Equal("1/7.500000", Text("SELECT CONCAT(\"Counter\", '/', (SELECT \"InStock\" FROM \"OITW\" WHERE \"ItemCode\" = 'M1' AND \"WhsCode\" = '01')) FROM \"BX_DILOCK\""));
			}
		}

		[Fact]
		public void ReceiptsFromProductionAreBasedOnTheOrderAndTheirLine()
		{
			BxPPSDataSet.ReceiptFromProductionLineRequestDataTable lines = new BxPPSDataSet.ReceiptFromProductionLineRequestDataTable();
			BxPPSDataSet.ReceiptFromProductionLineRequestRow line = lines.NewReceiptFromProductionLineRequestRow();
			line.Code = line.Name = "0";
			line.ProductCodeTrans = "P1";
			line.ProductionOrderDocEntryTrans = 7;
			line.ProductionOrderDocLineTrans = 1;
			line.QuantityTrans = 3;
			line.WarehouseCodeTrans = "02";
			lines.AddReceiptFromProductionLineRequestRow(line);
			BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable batches = new BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable();
			BxPPSDataSet.IssueReceiptLineSerialBatchRequestRow batch = batches.NewIssueReceiptLineSerialBatchRequestRow();
			// The batch row refers to the line through ReceiveFromProductionLineReqCodeTrans,
			// which equals the line's Code "0".
			batch.Code = batch.Name = batch.ReceiveFromProductionLineReqCodeTrans = "0";
			batch.SerialBatchNoTrans = "B1";
			batch.QuantityTrans = 3;
			batches.AddIssueReceiptLineSerialBatchRequestRow(batch);
			using (BxISBODITransaction tx = BxSBODITransactionCache.Me.StartTransaction(mySession, false))
			{
				string error;
				// Posts the main-product receipt with the batch, passing 101 as the outsourcing
				// purchase order number, which lands in U_BXPOutsourcingPuODocNumber.
				myDal.ReceiptFromProductionMainProduct(tx, lines, batches, null, 101, DateTime.Today, null, "main", null, false, out error, 0);
				Assert.Null(error);
				// Posts the same line again with named arguments, no batches, NULL_Int for the
				// reason and StockTransfer as the type. The query below expects this "undo"
				// receipt to carry 1 as its PDC transaction type and no order number.
				myDal.ReceiptFromProductionMainProduct(sboTx: tx, rfplrdt: lines, serialsAndBatches: null, binLocations: null, nTransactionReasonExcelID: BxCoreUtility.NULL_Int, now: DateTime.Today,
					docCur: null, comment: "undo", ref2: null, bTransferToCancel: false, resultMessage: out error, numberingSeries: 0, type: BxPPSDataSet.VVPDCTransactionTypeEnum.StockTransfer);
				myDal.ReceiptFromProductionByOrUfProduct(tx, lines, null, null, BxCoreUtility.NULL_Int, DateTime.Today, null, "by", null, false, out error, DateTime.Today, 0);
				Assert.Null(error);
				tx.Commit();
			}
			// All three receipts are based on order 7 and are concatenated one per receipt in
			// DocEntry order.
			Assert.Equal("main:202/7/-/101/-|undo:202/7/-/-/1|by:202/7/1/-/-", Text("SELECT GROUP_CONCAT(CONCAT(h.\"Comments\", ':', l.\"BaseDocumentType\", '/', l.\"BaseDocumentKey\", '/', COALESCE(l.\"BaseRow\", '-'), '/',"
				+ " COALESCE(h.\"U_BXPOutsourcingPuODocNumber\", '-'), '/', COALESCE(h.\"U_BXPPDCTransactionType\", '-')) ORDER BY h.\"DocEntry\" SEPARATOR '|') FROM \"OIGN\" h JOIN \"IGN1\" l ON l.\"DocEntry\" = h.\"DocEntry\""));
			// Three receipts of 3 put 9 into warehouse 02, but only the first one, which passed
			// the batch, adds its 3 to batch stock.
			Assert.Equal("9.000000/3.000000", Text("SELECT CONCAT(w.\"InStock\", '/', b.\"Quantity\") FROM \"OITW\" w JOIN \"OIBT\" b ON b.\"ItemCode\" = w.\"ItemCode\" AND b.\"Warehouse\" = w.\"WhsCode\" WHERE w.\"ItemCode\" = 'P1' AND w.\"WhsCode\" = '02'"));
		}

		[Fact]
		public void JournalEntriesMustBalanceAndTheirLinesAreFoundByTheDocument()
		{
			BxPPSDataSet.JournalEntryLinesDataTable lines = new BxPPSDataSet.JournalEntryLinesDataTable();
			// Builds two lines, A1 debited 70 and A2 credited 70, so the entry balances.
			foreach (string[] l in new[] { new[] { "A1", "70", "0" }, new[] { "A2", "0", "70" } })
			{
				BxPPSDataSet.JournalEntryLinesRow row = lines.NewJournalEntryLinesRow();
				row.AccountCodeSBO = l[0];
				row.DebitAmountSBO = decimal.Parse(l[1]);
				row.CreditAmountSBO = decimal.Parse(l[2]);
				lines.AddJournalEntryLinesRow(row);
			}
			// Seeds two existing rows with CreatedBy 12, with W1 at row 0, which the lookup by
			// creator below must return first.
			myDb.Execute("INSERT INTO \"JDT1\" (\"TransactionKey\", \"RowNumber\", \"TransType\", \"CreatedBy\", \"AccountCode\", \"DebitAmount\") VALUES ('9', '0', '59', 12, 'W1', 5), ('9', '1', '60', 12, 'W2', 6)");
			using (BxISBODITransaction tx = BxSBODITransactionCache.Me.StartTransaction(mySession, false))
			{
				string error;
				DateTime now = new DateTime(2026, 4, 1);
				// Posts the balanced entry with Ref2 "R" and segregation by cost center turned on;
				// error stays null.
				myDal.JournalEntryCreate(tx, journalEntryLinesDT: lines, transactionDateTime: now, dueDate: now, refDate: now, docCur: null, ref2: "R", remarks: "undo", useSegregationByCostCenter: true, errorMessage: out error);
				Assert.Null(error);
				// Credit 60 against debit 70 unbalances the entry, so the second call refuses it
				// with a "not balanced" message and posts no lines.
				lines[1].CreditAmountSBO = 60;
				myDal.JournalEntryCreate(tx, lines, now, now, now, null, "R", "undo", true, out error);
				Assert.Contains("not balanced", error);
				// Finds the lines by CreatedBy 12, with the other two filters left at NULL_Int.
				Assert.Equal("W1", myDal.JournalEntryLinesQuery(tx, 12, BxCoreUtility.NULL_Int, BxCoreUtility.NULL_Int)[0].AccountCodeSBO);
				tx.Commit();
			}
			// Debit minus credit per row gives 70 for A1 and -70 for A2; only the balanced entry's
			// two lines are present.
			Assert.Equal("A1:70.000000:R|A2:-70.000000:R", Text("SELECT GROUP_CONCAT(CONCAT(\"AccountCode\", ':', \"DebitAmount\" - \"CreditAmount\", ':', \"Ref2\") ORDER BY \"RowNumber\" SEPARATOR '|') FROM \"JDT1\" WHERE \"TransType\" = '30'"));
		}
		#endregion

		#region Customizing
		[Fact]
		public void UDFCategoriesAreCreatedAssignedMovedAndDeleted()
		{
			using (BxADONETTransaction tx = Writable())
			{
				// Reads the next free category code first and passes it to the create, so the
				// caller chooses the code.
				int codeID = myDal.GetNextSBOUDFCategorySequenceNumber(tx);
				myDal.UDFCategoryCreate(tx, codeID, "BXP_Cat", 65211, 1);
				// The lookup is by name and form: form 65211 finds the code, while form 1 gives
				// NULL_Int.
				Assert.Equal(codeID, myDal.UDFCategoryGetCodeIDForNameIDAndFormID(tx, "BXP_Cat", 65211));
				Assert.Equal(BxCoreUtility.NULL_Int, myDal.UDFCategoryGetCodeIDForNameIDAndFormID(tx, "BXP_Cat", 1));
				Assert.True(myDal.UDFCategoryCodeIDExists(tx, codeID));
				// Before assignment, field U_BXPA on form 65211 is not in the category.
				Assert.False(myDal.UDFCategoryIsAssignedToForm(tx, "65211", "U_BXPA", codeID, 1, 1));
				myDal.UDFCategoryAssignToForm(tx, "65211", "U_BXPA", codeID, 1, 1);
				// After assignment with order 1, the check also passes with order 2, so the test
				// expects that argument not to narrow the lookup.
				Assert.True(myDal.UDFCategoryIsAssignedToForm(tx, "65211", "U_BXPA", codeID, 2, 1));
				// The update moves the assignment to order 2, which is read back from UFC1.
				myDal.UDFCategoryAssignToFormUpdate(tx, "65211", "U_BXPA", codeID, 2, 1);
				Assert.Equal(2, BxCoreUtility.ToInt(tx.GetRecordset("SELECT \"Order\" FROM \"UFC1\"").GetFieldValue("Order")));
				// The backslash escapes the underscore in the LIKE pattern, so it matches names
				// starting with the literal "BXP_", such as "BXP_Cat". The checks after it expect
				// the form assignment to be gone too.
				myDal.UDFCategoryDeleteLike(tx, "BXP\\_%");
				Assert.False(myDal.UDFCategoryCodeIDExists(tx, codeID));
				Assert.False(myDal.UDFCategoryIsAssignedToForm(tx, "65211", "U_BXPA", codeID, 1, 1));
			}
		}

		[Fact]
		public void UserQueriesCategoriesAndFormattedSearchesAreWrittenInTheDITransaction()
		{
			using (BxISBODITransaction tx = BxSBODITransactionCache.Me.StartTransaction(mySession, false))
			{
				myDal.QueryCategoriesAdd(tx, "BXP");
				myDal.UserQueriesAdd(tx, "Q1", "SELECT 1", 1);
				// Reads the internal key the DI transaction gave Q1 back within the same
				// transaction and uses it for the update.
				int key = Convert.ToInt32((tx.GetRecordset("SELECT \"IntrnalKey\" FROM \"OUQR\" WHERE \"QName\" = 'Q1'")).GetFieldValue("IntrnalKey"));
				myDal.UserQueriesUpdate(tx, "Q1", "SELECT 2", key, 1);
				// Updating a key that does not exist must throw rather than do nothing.
				Assert.ThrowsAny<Exception>(() => myDal.UserQueriesUpdate(tx, "Q9", "SELECT 9", 999, 1));
				tx.Commit();
			}
			// Adds the same formatted search twice, the second time with the boolean argument
			// true. The final check still expects a single formatted search joined to Q1.
			for (int i = 0; i < 2; i++)
				using (BxISBODITransaction tx = BxSBODITransactionCache.Me.StartTransaction(mySession, false))
				using (BxADONETTransaction read = new BxADONETTransaction(mySession, true))
				{
					myDal.FormattedSearchesAdd(tx, read, "65211", "12", 1, i == 1, "U_BXPA", false, true, "-1");
					// The read transaction passed alongside must be left without an open
					// transaction after the call.
					Assert.False(read.InTransaction);
					tx.Commit();
				}
			using (BxISBODITransaction tx = BxSBODITransactionCache.Me.StartTransaction(mySession, false))
			using (BxADONETTransaction read = new BxADONETTransaction(mySession, true))
				Assert.ThrowsAny<Exception>(() => myDal.FormattedSearchesAdd(tx, read, "65211", "12", 999, false, "", false, false, "-1"));
			// Q1 holds the updated text, sits in category BXP and has one formatted search, with
			// Refresh and ByField both Y.
			Assert.Equal("SELECT 2/BXP/1/Y/Y", Text("SELECT CONCAT(q.\"QString\", '/', c.\"CatName\", '/', COUNT(*), '/', MAX(s.\"Refresh\"), '/', MAX(s.\"ByField\")) FROM \"OUQR\" q JOIN \"OQCN\" c ON c.\"CategoryId\" = q.\"QCategory\" JOIN \"CSHS\" s ON s.\"QueryId\" = q.\"IntrnalKey\""));
		}

		[Fact]
		public void UserTableRowsAndUserDefinedFieldsAreRead()
		{
			// Inserts the OWOR fields with FieldID 1 before 0, and adds an OITM field that must
			// not show up for OWOR.
			myDb.Execute("INSERT IGNORE INTO \"@BXPPRODTREEOPER\" (\"Code\", \"Name\") VALUES ('OP1', 'OP1');"
				+ "INSERT IGNORE INTO \"CUFD\" (\"TableID\", \"FieldID\", \"AliasID\") VALUES ('OWOR', 1, 'BXPB'), ('OWOR', 0, 'BXPA'), ('OITM', 0, 'BXPC')");
			using (BxADONETTransaction tx = Writable())
			{
				// Fetches a user table row by Code; an unknown code gives null.
				Assert.Equal("OP1", myDal.GetUserTableRow<BxPPSDataSet.ProductTreeOperationRow>(tx, "OP1")["Code"]);
				Assert.Null(myDal.GetUserTableRow<BxPPSDataSet.ProductTreeOperationRow>(tx, "OP9"));
				// Names come back with the U_ prefix in FieldID order rather than insert order.
				Assert.Equal(new List<string> { "U_BXPA", "U_BXPB" }, myDal.GetUserDefinedColumnsForTable(tx, "OWOR"));
			}
		}
		#endregion

		#region Schema checks and script files
		[Fact]
		public void ForeignKeysAreValidatedCleanedAndInstalledByTheirScripts()
		{
			// LM2 points to extension code GONE, which has no row, and order quotations 1 and 2
			// share BxID B1.
			myDb.Execute("INSERT INTO \"@BXPPURCHASEORDERLINEMATERIALS\" (\"Code\", \"U_BXPPurchaseOrderLineExtensionCode\") VALUES ('LM1', 'E1'), ('LM2', 'GONE');"
				+ "INSERT INTO \"OPQT\" (\"DocEntry\", \"U_BXPBxID\") VALUES (1, 'B1'), (2, 'B1'), (3, 'B2');");
			using (BxADONETTransaction tx = Writable())
			{
				// The report lists each broken reference with an "E:" prefix and its row count,
				// here the single LM2 row.
				string report = myDal.ValidateFKConstraints(tx);
				Assert.Contains("E:@BXPPURCHASEORDERLINEMATERIALS.U_BXPPurchaseOrderLineExtensionCode -> @BXPPURCHASEORDERLINEEXTENSION.Code: 1 rows", report);
				// The one BxID duplicated in OPQT gives 1, while OITB gives -1.
				Assert.Equal(1, myDal.ValidateBxIDColumn(tx, "OPQT"));
				Assert.Equal(-1, myDal.ValidateBxIDColumn(tx, "OITB"));
				// While the broken row exists, setup returns a nonzero result.
				Assert.NotEqual(0, myDal.SetupFKConstraints(tx));
				tx.Commit();
			}
			// The set-nulls script runs without errors; afterwards the report shows no broken
			// references and setup returns 0.
			Assert.Empty(Errors(BxADONETTransaction.ExecuteSQLFile("fkconstraintsSetNulls.sql", mySession)));
			using (BxADONETTransaction tx = Writable())
			{
				Assert.DoesNotContain("E:", myDal.ValidateFKConstraints(tx));
				Assert.Equal(0, myDal.SetupFKConstraints(tx));
				tx.Commit();
			}
			// With the constraints in place, E3 has no material rows and can be deleted. LM9 is
			// added under a new E9, and deleting E9 removes LM9 as well, as the next check shows.
			myDb.Execute("DELETE FROM \"@BXPPURCHASEORDERLINEEXTENSION\" WHERE \"Code\" = 'E3'; INSERT INTO \"@BXPPURCHASEORDERLINEEXTENSION\" (\"Code\") VALUES ('E9');"
				+ "INSERT INTO \"@BXPPURCHASEORDERLINEMATERIALS\" (\"Code\", \"U_BXPPurchaseOrderLineExtensionCode\") VALUES ('LM9', 'E9'); DELETE FROM \"@BXPPURCHASEORDERLINEEXTENSION\" WHERE \"Code\" = 'E9'");
			// LM2 is still present after the set-nulls script.
			Assert.Equal("LM1,LM2", Text("SELECT GROUP_CONCAT(\"Code\" ORDER BY \"Code\") FROM \"@BXPPURCHASEORDERLINEMATERIALS\""));
			// A reference to a missing extension is rejected while the constraints exist; after
			// the uninstall script, the same insert succeeds.
			Assert.ThrowsAny<Exception>(() => myDb.Execute("INSERT INTO \"@BXPPURCHASEORDERLINEMATERIALS\" (\"Code\", \"U_BXPPurchaseOrderLineExtensionCode\") VALUES ('LM3', 'NONE')"));
			Assert.Empty(Errors(BxADONETTransaction.ExecuteSQLFile("bxuninstallconstraints.sql", mySession)));
			myDb.Execute("INSERT INTO \"@BXPPURCHASEORDERLINEMATERIALS\" (\"Code\", \"U_BXPPurchaseOrderLineExtensionCode\") VALUES ('LM3', 'NONE')");
		}

		[Fact]
		public void InstallScriptsRunCleanAndTheirTriggersWork()
		{
			// Each install script must run with no message of severity 16 or more.
			foreach (string file in new[] { "bxp_Log.sql", "bxtrg_ITT1.sql", "bxtrg_PRODTREEOPER.sql", "bxtrg_TIMEUNITS.sql", "bxconstraints.sql", "bxconstraintsRemove.sql",
				"indexesInclude.sql", "indexesInclude88.sql", "bxDBmigrations.sql", "bxsecondsmigrator.sql", "bxUpdateWCAmount.sql", "fkconstraintsRemove.sql" })
				Assert.Empty(Errors(BxADONETTransaction.ExecuteSQLFile(file, mySession)));
			// Links an operation row T1 and a requirement R1 to a product tree line through BxID
			// T1, then deletes that line.
			myDb.Execute("INSERT INTO \"ITT1\" (\"Father\", \"LineNum\", \"Code\", \"U_BXPBxID\") VALUES ('P1', 0, 'OPX', 'T1');"
				+ "INSERT INTO \"@BXPPRODTREEOPER\" (\"Code\") VALUES ('T1'); INSERT INTO \"@BXPPRODTREEREQU\" (\"Code\", \"U_BXPBoMOI\") VALUES ('R1', 'T1');"
				+ "DELETE FROM \"ITT1\" WHERE \"Father\" = 'P1'");
			// The triggers are expected to have removed operation T1 and the requirement pointing
			// to it, and to have logged the deleted line's code OPX under source bxtrg_ITT1.
			Assert.Equal("0/0/OPX", Text("SELECT CONCAT((SELECT COUNT(*) FROM \"@BXPPRODTREEOPER\" WHERE \"Code\" = 'T1'), '/', (SELECT COUNT(*) FROM \"@BXPPRODTREEREQU\"), '/', (SELECT \"ItemCode\" FROM \"bxp_Log\" WHERE \"Source\" = 'bxtrg_ITT1'))"));
		}

		[Fact]
		public void RescapsegScriptTakesTheCallersFilterAndReportsBrokenSegments()
		{
			// S1 runs two hours with amount 5, above its maximum of 2; S2 ends before it starts.
			myDb.Execute("INSERT INTO \"@BXPRESCAPSEG\" (\"Code\", \"U_BXPDateFrom\", \"U_BXPDateTo\", \"U_BXPAmount\", \"U_BXPMaxAmount\") VALUES"
				+ " ('S1', '2026-05-01 08:00', '2026-05-01 10:00', 5, 2), ('S2', '2026-05-02 08:00', '2026-05-01 08:00', 1, 1)");
			using (BxADONETTransaction tx = Writable())
			{
				// The argument array holds pairs of placeholder and replacement text; here the
				// WHERE clause limits the script to segments starting from the given time onward.
				IList<System.Data.SqlClient.SqlError> errors = tx.ExecuteSQLFileInThisTransaction("bxrescapseg.sql",
					new[] { "%SQLBXPRESCAPSEGDateFromTo", " WHERE \"U_BXPDateFrom\" >= " + new DateTime(2026, 5, 1).ToSQLString() });
				// Exactly one error, with an "E:" prefix, is expected, for the broken segment S2.
				Assert.Contains("E:", Assert.Single(Errors(errors)));
				string from = "\"U_BXPDateFrom\" >= " + new DateTime(2026, 5, 1).ToSQLString();
				// This script takes two placeholders: one extends an existing WHERE with AND, and
				// the other starts a WHERE. Both carry the same filter.
				Assert.Empty(Errors(tx.ExecuteSQLFileInThisTransaction("bxrescapsegDeleteEmpty.sql", new[] { "%SQLBXPRESCAPSEGDateFromTo_0", " AND " + from, "%SQLBXPRESCAPSEGDateFromTo_1", " WHERE " + from })));
				tx.Commit();
			}
			// Only S1 remains, with a duration of 120 (the two hours in minutes) and its amount
			// cut from 5 to the maximum of 2.
			Assert.Equal("S1:120.000000/2.000000", Text("SELECT GROUP_CONCAT(CONCAT(\"Code\", ':', \"U_BXPDuration\", '/', \"U_BXPAmount\")) FROM \"@BXPRESCAPSEG\""));
		}

		[Fact]
		public void PMXProceduresCreateLogisticUnitsAndRemoveLocks()
		{
			myDb.Execute("INSERT INTO \"PMX_INLD\" (\"BaseType\", \"BaseEntry\", \"BaseLine\") VALUES (202, 7, 0), (202, 7, 1)");
			using (BxADONETTransaction tx = Writable())
			{
				// The procedure returns the new logistic unit's key through the output parameter
				// @p_luid.
				BxSqlCommand create = new BxSqlCommand("CALL PMX_SP_CreateSSCC(@p_supplierPalletNumber, @p_userSign, @p_luid);", tx);
				create.Parameters.Add("@p_supplierPalletNumber", DBNull.Value, ParameterDirection.Input);
				create.Parameters.Add("@p_userSign", 1, ParameterDirection.Input);
				create.Parameters.Add("@p_luid", 0, ParameterDirection.Output);
				create.ExecuteNonQuery();
				int luid = Convert.ToInt32(create.Parameters.Pairs["@p_luid"].Value);
				// The generated SSCC has 18 characters.
				Assert.Equal(18, Convert.ToString((tx.GetRecordset("SELECT \"SSCC\" FROM \"PMX_LUID\" WHERE \"InternalKey\" = " + luid)).GetFieldValue("SSCC")).Length);
				BxSqlCommand remove = new BxSqlCommand("CALL \"PMX_SP_RemoveLocksForProductionOrderLine\"(@p_productionDocEntry, @p_productionLineNum, @p_error, @p_error_message);", tx);
				remove.Parameters.Add("@p_productionDocEntry", 7, ParameterDirection.Input, DbType.Int32);
				remove.Parameters.Add("@p_productionLineNum", 1, ParameterDirection.Input, DbType.Int32);
				remove.Parameters.Add("@p_error", DBNull.Value, ParameterDirection.Output, DbType.Int32);
				remove.Parameters.Add("@p_error_message", DBNull.Value, ParameterDirection.Output, DbType.String, 255);
				remove.ExecuteNonQuery();
				Assert.Equal(0, Convert.ToInt32(remove.Parameters.Pairs["@p_error"].Value));
				tx.Commit();
			}
			Assert.Equal("0", Text("SELECT GROUP_CONCAT(\"BaseLine\") FROM \"PMX_INLD\""));
		}
		#endregion
	}
}
