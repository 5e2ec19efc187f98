// Tests of the data-access module's items, stock, sales documents and costing: prices, WIP accounts, operation items,
// batch/serial allocations, bins, the stock transfer, schema references and formulas on the company database.
using System;
using System.Collections.Generic;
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
	/// Each test gets a new instance of this class, so the constructor runs before every test. The
	/// CompanyDatabase fixture is created once and shared by all tests of the class, so changes a
	/// test commits stay in the database for the tests that run after it.
	/// </summary>
	public class DALItemsTests : IClassFixture<CompanyDatabase>
	{
		private CompanyDatabase myDb;
		/// <summary>
		/// Connection parameters used both for the module and for every transaction the tests open.
		/// A transaction opened on these parameters reads the rows the constructor wrote.
		/// </summary>
		private BxDBConnectionParams mySession;
		private BxPPSDALModule myDal;

		public DALItemsTests(CompanyDatabase db)
		{
			myDb = db;
			// The company row is deleted and inserted again, so the local currency is EUR on every
			// run. The other tables use INSERT IGNORE, which keeps rows that already exist,
			// including rows an earlier test changed, and adds only the missing ones. Item I1's
			// stock of 40 matches the sum of its warehouse rows (30 + 10). The I3 rows give it a
			// WIP account only in warehouse '01'.
			myDb.Execute("DELETE FROM \"OADM\"; INSERT INTO \"OADM\" (\"MainCurncy\") VALUES ('EUR');"
				+ "INSERT IGNORE INTO \"OITB\" (\"Number\", \"GroupName\", \"WipAcct\", \"U_BXPCostSchema\") VALUES (100, 'Operations', 'G-WIP', 'CS1'), (101, 'Parts', NULL, NULL);"
				+ "INSERT IGNORE INTO \"OWHS\" (\"WhsCode\", \"WarehouseCode\", \"WipAcct\", \"WipVarAcct\", \"U_BXPOutsourcingPartnerCode\") VALUES ('01', '01', 'W-WIP', 'W-VAR', NULL), ('SUB', 'SUB', NULL, NULL, 'V1');"
				+ "INSERT IGNORE INTO \"OITM\" (\"ItemCode\", \"ItemName\", \"ItemsGroupCode\", \"GLMethod\", \"InvntryUom\", \"QuantityOnStock\") VALUES"
				+ " ('I1', 'Item 1', 101, 'W', 'pc', '40'), ('I2', 'Item 2', 100, 'C', 'kg', NULL), ('I3', 'Item 3', 101, 'L', NULL, NULL);"
				+ "INSERT IGNORE INTO \"OITW\" (\"ItemCode\", \"WhsCode\", \"InStock\", \"WipAcct\") VALUES ('I1', '01', 30, NULL), ('I1', '02', 10, NULL), ('I3', '01', 0, 'I-WIP');"
				+ "INSERT IGNORE INTO \"ITM1\" (\"ItemCode\", \"PriceList\", \"Price\", \"Currency\", \"Ovrwritten\") VALUES ('I1', 1, 12.5, '', 'Y'), ('I1', 2, NULL, NULL, 'N'), ('I3', 1, 1, 'EUR', 'Y');"
				+ "INSERT IGNORE INTO \"OPLN\" (\"PriceListNo\", \"PriceListName\") VALUES (2, 'Purchase'), (1, 'Base');");
			// The module and every transaction point at the fixture's database, using its port,
			// name and database credentials.
			mySession = new BxDBConnectionParams("127.0.0.1:" + CompanyDatabase.Port, db.Name, "manager", "", "en", CompanyDatabase.User, CompanyDatabase.Password, false);
			myDal = new BxPPSDALModule(mySession);
		}

		/// <summary>
		/// Opens a transaction with the flag set to true. Tests that only read use it. Tests that
		/// write open one with false and call Commit themselves.
		/// </summary>
		private BxADONETTransaction ReadOnly()
		{
			return new BxADONETTransaction(mySession, true);
		}

		/// <summary>
		/// Turns a scalar SQL result into text so an assertion can compare it with a CONCAT of
		/// several columns. Decimal columns come back with six places, for example "7.250000".
		/// </summary>
		private string Text(string sql)
		{
			return Convert.ToString(myDb.Scalar(sql));
		}

		#region Items
		[Fact]
		public void PriceOnAListTellsManualAndTakesTheLocalCurrencyWhenItHasNone()
		{
			using (BxADONETTransaction tx = ReadOnly())
			{
				decimal price;
				string currency;
				bool manual;
				// Item I1 stores price 12.5 on list 1 with an empty currency and the flag 'Y'. The
				// expected result is 12.5, "EUR" (the company's main currency from the company
				// row) and manual = true.
				Assert.True(myDal.ItemGetPriceAndCurrencyForPriceList(tx, "I1", 1, out price, out currency, out manual, null));
				Assert.Equal(new object[] { 12.5m, "EUR", true }, new object[] { price, currency, manual });
				// List 2 holds NULL for both price and currency. Even with "USD" passed as the
				// last argument, the result is 0 and an empty string, not the local currency.
				Assert.True(myDal.ItemGetPriceAndCurrencyForPriceList(tx, "I1", 2, out price, out currency, out manual, "USD"));
				Assert.Equal(new object[] { 0m, "" }, new object[] { price, currency });
				// No row exists for list 9, so the method returns false.
				Assert.False(myDal.ItemGetPriceAndCurrencyForPriceList(tx, "I1", 9, out price, out currency, out manual, null));
			}
		}

		[Fact]
		public void PriceListUpdateChangesTheItemsPriceOrAddsIt()
		{
			// A writing transaction. Nothing is stored until Commit.
			using (BxADONETTransaction tx = new BxADONETTransaction(mySession, false))
			{
				// List 1 already has a row for I3 (price 1, EUR, 'Y'). It is overwritten, and the
				// final false turns the flag into 'N'.
				myDal.ItemUpdatePriceList(tx, "I3", 1, 7.25m, "USD", false);
				// I3 has no row for list 5, so a new row is added. Passing true stores the flag
				// 'Y'.
				myDal.ItemUpdatePriceList(tx, "I3", 5, 3m, "EUR", true);
				tx.Commit();
			}
			Assert.Equal("7.250000 USD N", Text("SELECT CONCAT(\"Price\", ' ', \"Currency\", ' ', \"Ovrwritten\") FROM \"ITM1\" WHERE \"ItemCode\" = 'I3' AND \"PriceList\" = 1"));
			Assert.Equal("3.000000 EUR Y", Text("SELECT CONCAT(\"Price\", ' ', \"Currency\", ' ', \"Ovrwritten\") FROM \"ITM1\" WHERE \"ItemCode\" = 'I3' AND \"PriceList\" = 5"));
		}

		[Fact]
		public void WipAccountsFollowTheItemsGLMethod()
		{
			using (BxADONETTransaction tx = ReadOnly())
			{
				// I1 uses GLMethod 'W', so both accounts come from warehouse '01': the WIP account
				// W-WIP and the variance account W-VAR.
				Assert.Equal("W-WIP", myDal.ItemGetWIPInventoryAccount(tx, "I1", "01"));
				Assert.Equal("W-VAR", myDal.ItemGetWIPInventoryVarianceAccount(tx, "I1", "01"));
				// I2 uses 'C', so its account comes from its item group 100 (G-WIP), even though a
				// warehouse is passed.
				Assert.Equal("G-WIP", myDal.ItemGetWIPInventoryAccount(tx, "I2", "01"));
				// I3 uses 'L', so the account is read from its own item-warehouse row. There is no
				// such row for warehouse '02', so the result is null.
				Assert.Equal("I-WIP", myDal.ItemGetWIPInventoryAccount(tx, "I3", "01"));
				Assert.Null(myDal.ItemGetWIPInventoryAccount(tx, "I3", "02"));
			}
		}

		[Fact]
		public void GroupsAndStockQuantitiesAreLookedUp()
		{
			using (BxADONETTransaction tx = ReadOnly())
			{
				Assert.Equal(100, myDal.ItemGroupGetCodeByGroupName(tx, "Operations"));
				// An unknown group name gives 0, not an exception.
				Assert.Equal(0, myDal.ItemGroupGetCodeByGroupName(tx, "None"));
				Assert.Equal("Parts", myDal.ItemGroupGetNameByGroupCode(tx, 101));
				// The expected 40 is both I1's stored QuantityOnStock and the sum of its warehouse
				// rows (30 + 10).
				Assert.Equal(40m, myDal.ItemWarehouseInfoGetInStockQuantityByItemCode(tx, "I1"));
				Assert.Equal(30m, myDal.ItemWarehouseInfoGetInStockQuantityByItemCodeAndWarehouseCode(tx, "I1", "01"));
				// A warehouse with no row gives 0. The dictionary on the next line is keyed by
				// warehouse code.
				Assert.Equal(0m, myDal.ItemWarehouseInfoGetInStockQuantityByItemCodeAndWarehouseCode(tx, "I1", "99"));
				Assert.Equal(10m, myDal.ItemWarehouseInfoGetInStockQuantitiesByItemCode(tx, "I1")["02"]);
			}
		}

		[Fact]
		public void OperationItemIsCreatedUpdatedRegroupedAndRemoved()
		{
			BxPPSDataSet.ManufacturingOperationDataTable operations = BxPPSDataSet.Me.NewManufacturingOperationDataTable();
			BxPPSDataSet.ManufacturingOperationRow op = operations.NewManufacturingOperationRow();
			// The same code is used for the row's name and its operation code. The item created
			// below is looked up under 'OP-CUT'.
			op.Name = op.OperationCode = "OP-CUT";
			op.DescriptionTrans = "Cutting";
			op.ItemGroupCodeTrans = 100;
			op.IsOutsourcableTrans = true;
			// Writes go through a DI API transaction. Reads go through a separate read-only
			// ADO.NET transaction, and the module needs both.
			using (BxISBODITransaction tx = BxSBODITransactionCache.Me.StartTransaction(mySession, false))
			using (BxADONETTransaction ro = ReadOnly())
			{
				myDal.ItemCreateOrUpdateForManufacturingOperation(tx, ro, op);
				op.DescriptionTrans = "Laser cutting";
				// The second call finds the item made by the first call and changes its name to
				// the new description instead of adding another item.
				myDal.ItemCreateOrUpdateForManufacturingOperation(tx, ro, op);
				myDal.ItemSetPurchased(tx, "OP-CUT", false);
				myDal.ItemUpdateOperationGroupName(tx, "OP-CUT", 101);
				// A negative group code throws a plain Exception. The earlier calls in the same
				// transaction are still committed on the next line.
				Assert.Throws<Exception>(() => myDal.ItemUpdateOperationGroupName(tx, "OP-CUT", -1));
				tx.Commit();
			}
			// Group 101 and PrchseItem 'N' come from the two calls after the update. The role
			// value 1 is written by the create call.
			Assert.Equal("Laser cutting 101 1 N", Text("SELECT CONCAT(\"ItemName\", ' ', \"ItemsGroupCode\", ' ', \"U_BXPItemRole\", ' ', \"PrchseItem\") FROM \"OITM\" WHERE \"ItemCode\" = 'OP-CUT'"));

			// A bill-of-materials line using OP-CUT as a component makes the removal fail with a
			// message. That transaction is never committed.
			myDb.Execute("INSERT IGNORE INTO \"ITT1\" (\"Father\", \"LineNum\", \"Code\") VALUES ('P1', 0, 'OP-CUT')");
			string message;
			using (BxISBODITransaction tx = BxSBODITransactionCache.Me.StartTransaction(mySession, false))
			{
				Assert.False(myDal.ItemRemove(tx, "OP-CUT", out message));
				Assert.Contains("bill of materials", message);
			}
			// Once the reference is deleted, the same removal succeeds and the item row is gone.
			myDb.Execute("DELETE FROM \"ITT1\" WHERE \"Code\" = 'OP-CUT'");
			using (BxISBODITransaction tx = BxSBODITransactionCache.Me.StartTransaction(mySession, false))
			{
				Assert.True(myDal.ItemRemove(tx, "OP-CUT", out message));
				tx.Commit();
			}
			Assert.Equal(0L, Convert.ToInt64(myDb.Scalar("SELECT COUNT(*) FROM \"OITM\" WHERE \"ItemCode\" = 'OP-CUT'")));
		}

		[Fact]
		public void DuplicatedOperationItemTakesTheTemplatesFieldsAndPricesButNotItsStock()
		{
			// Only the name and description are set. All other fields of the new item come from
			// the template row.
			BxPPSDataSet.ManufacturingOperationRow op = BxPPSDataSet.Me.NewManufacturingOperationDataTable().NewManufacturingOperationRow();
			op.Name = "OP-DUP";
			op.DescriptionTrans = "Duplicate";
			using (BxISBODITransaction tx = BxSBODITransactionCache.Me.StartTransaction(mySession, false))
			using (BxADONETTransaction ro = ReadOnly())
			{
				// The template is read as a typed items row for I1 through the read-only
				// transaction.
				BxPPSDataSet.ItemsRow template = ro.QueryDataTable<BxPPSDataSet.ItemsDataTable>("\"ItemCode\" = 'I1'")[0];
				myDal.ItemDuplicateNotExisting(ro, tx, template, op);
				tx.Commit();
			}
			// The name comes from the operation's description, while the unit 'pc' and group 101
			// come from I1. QuantityOnStock stays NULL (shown as '-' by COALESCE), so stock is not
			// copied.
			Assert.Equal("Duplicate pc 101 -", Text("SELECT CONCAT(\"ItemName\", ' ', \"InvntryUom\", ' ', \"ItemsGroupCode\", ' ', COALESCE(\"QuantityOnStock\", '-')) FROM \"OITM\" WHERE \"ItemCode\" = 'OP-DUP'"));
			// The price on list 1 (12.5) is copied from I1.
			Assert.Equal("12.500000", Text("SELECT \"Price\" FROM \"ITM1\" WHERE \"ItemCode\" = 'OP-DUP' AND \"PriceList\" = 1"));
		}
		#endregion

		#region Stock
		[Fact]
		public void BatchAllocationsAreSummedPerBatchAndListedPerDocumentLine()
		{
			// Batch L1 has two allocations on document 17/5 (2 and 3) and a row of 9 with base
			// type 59 and direction 0. L2 has 4 on document 17/6. The expected total for L1 is 5
			// (2 + 3), so the row of 9 is not counted.
			myDb.Execute("INSERT INTO \"IBT1\" (\"ItemCode\", \"BatchNum\", \"WhsCode\", \"BaseType\", \"BaseEntry\", \"BaseLinNum\", \"Direction\", \"Quantity\") VALUES"
				+ " ('B1', 'L1', '01', 17, 5, 0, 2, 2), ('B1', 'L1', '01', 17, 5, 1, 2, 3), ('B1', 'L2', '01', 17, 6, 0, 2, 4), ('B1', 'L1', '01', 59, 7, 0, 0, 9)");
			using (BxADONETTransaction tx = ReadOnly())
			{
				BxDictionary<string, decimal> allocated = myDal.BatchNumberGetAllocatedQuantities(tx, "B1");
				Assert.Equal(new[] { 5m, 4m }, new[] { allocated["L1"], allocated["L2"] });
				BxDictionary<int, List<KeyValuePair<string, decimal>>> lines = myDal.BatchNumberGetAllocatedQuantitiesForDocument(tx, 5, -1, 17);
				Assert.Equal(new[] { 0, 1 }, new List<int>(lines.Keys).ToArray());
				Assert.Equal(new KeyValuePair<string, decimal>("L1", 3m), lines[1][0]);
			}
		}

		[Fact]
		public void SerialNumbersHideUnavailableOnesAndTellWhichAreAllocated()
		{
			myDb.Execute("INSERT INTO \"OSRI\" (\"InternalSerialNumber\", \"ItemCode\", \"Status\", \"WarehouseCode\") VALUES ('S1', 'SN', 0, '01'), ('S2', 'SN', 0, '01'), ('S3', 'SN', 1, '01');"
				+ "INSERT INTO \"SRI1\" (\"ItemCode\", \"IntrSerial\", \"BaseType\", \"BaseEntry\", \"BaseLinNum\", \"Direction\") VALUES ('SN', 'S2', 17, 5, 0, 2);"
				+ "INSERT INTO \"OBIN\" (\"AbsEntry\", \"BinLocationCode\", \"BarCode\", \"WarehouseCode\") VALUES (7, '01-A1', '4711', '01');"
				+ "INSERT INTO \"OSBQ\" (\"ItemCode\", \"DistNumber\", \"WhsCode\", \"BinAbs\", \"OnHandQty\") VALUES ('SN', 'S1', '01', 7, 1)");
			using (BxADONETTransaction tx = ReadOnly())
			{
				// S3 is left out of the result because of its status. The rows are ordered by the
				// internal number.
				BxPPSDataSet.SerialNumbersDataTable available = myDal.SerialNumbersQuery(tx, "\"ItemCode\" = 'SN'", "\"InternalSerialNumber\"", false);
				Assert.Equal(new[] { "S1", "S2" }, new[] { available[0].InternalSerialNumberSBO, available[1].InternalSerialNumberSBO });
				// Only S2 has an allocation row, so only S2 is marked as allocated.
				Assert.Equal(new[] { false, true }, new[] { available[0].IsAllocatedTrans, available[1].IsAllocatedTrans });
				// Looking S3 up directly still returns it, with status Inactive. An unknown number
				// returns null.
				Assert.Equal(BxPPSDataSet.VVSerialNumberSatusEnum.Inactive, myDal.SerialNumberGetByNumberAndItemCode(tx, "S3", "SN").StatusSBO);
				Assert.Null(myDal.SerialNumberGetByNumberAndItemCode(tx, "S9", "SN"));
				Assert.Equal("01-A1", myDal.SerialNumberGetBinLocationByNumber(tx, "S1"));
				Assert.Single(myDal.SerialNumberGetAllocatedQuantitiesForDocument(tx, 5, 0, 17)[0]);
			}
		}

		[Fact]
		public void BinsAreFoundByCodeBarCodeOrIDWithTheirBatchAndItemQuantities()
		{
			// Bin 8 has bar code '4712' and bin 9 has none. Item BI holds 6 in bin 8. Batch L1
			// holds 2 in bin 8 and 4 in bin 9, and L2 holds 1 in bin 9.
			myDb.Execute("INSERT IGNORE INTO \"OBIN\" (\"AbsEntry\", \"BinLocationCode\", \"BarCode\", \"WarehouseCode\") VALUES (8, '01-B1', '4712', '01'), (9, '01-B2', NULL, '01');"
				+ "INSERT INTO \"OIBQ\" (\"ItemCode\", \"WhsCode\", \"BinAbs\", \"OnHandQty\") VALUES ('BI', '01', 8, 6);"
				+ "INSERT INTO \"OBBQ\" (\"ItemCode\", \"DistNumber\", \"WhsCode\", \"BinAbs\", \"OnHandQty\") VALUES ('BI', 'L1', '01', 8, 2), ('BI', 'L1', '01', 9, 4), ('BI', 'L2', '01', 9, 1)");
			using (BxADONETTransaction tx = ReadOnly())
			{
				// The code argument also matches the bar code: '4712' finds bin 8.
				Assert.Equal(8, myDal.BinLocationGetByCode(tx, "4712", false).AbsEntry);
				Assert.Equal("01-B2", myDal.BinLocationGetByID(tx, 9, true).BinLocationCodeSBO);
				// With false, an unknown code gives null. With true, an unknown ID throws on the
				// next line.
				Assert.Null(myDal.BinLocationGetByCode(tx, "nowhere", false));
				Assert.Throws<Exception>(() => myDal.BinLocationGetByID(tx, 99, true));
				// IDs with no bin (99) are skipped, so three IDs give two bins.
				Assert.Equal(2, myDal.BinLocationsQueryByIDs(tx, new List<int> { 8, 9, 99 }).Count);
				// The available quantity is the item's on-hand quantity in bin '01-B1' (6). Batch
				// rows are not used.
				Assert.Equal(6m, myDal.GetBinLocationAvailableQuantityByCode(tx, "BI", "01", "01-B1"));
				// Batch L1's bins come back with bin 9 (4) before bin 8 (2).
				Assert.Equal(new[] { new KeyValuePair<string, decimal>("01-B2", 4m), new KeyValuePair<string, decimal>("01-B1", 2m) },
					myDal.BatchNumberGetBinLocationByNumberAndItemCode(tx, "L1", "BI", "01"));
			}
		}

		[Fact]
		public void BatchGetRefusesABatchInSeveralWarehousesWhenAsked()
		{
			// Batch L1 of item BM exists in two warehouses: 5 in '01' and 1 in '02'.
			myDb.Execute("INSERT INTO \"OIBT\" (\"ItemCode\", \"BatchNumber\", \"Warehouse\", \"Quantity\") VALUES ('BM', 'L1', '01', 5), ('BM', 'L1', '02', 1)");
			using (BxADONETTransaction tx = ReadOnly())
			{
				// When a warehouse is given, the row for that warehouse is returned (quantity 1).
				Assert.Equal(1m, myDal.BatchNumberGetByNumberAndItemCode(tx, "L1", "BM", true, "02").QuantitySBO);
				// With false and no warehouse, the '01' row is returned.
				Assert.Equal("01", myDal.BatchNumberGetByNumberAndItemCode(tx, "L1", "BM", false, null).WarehouseSBO);
				// With true and no warehouse, the batch's presence in two warehouses makes the
				// call throw.
				Assert.Throws<Exception>(() => myDal.BatchNumberGetByNumberAndItemCode(tx, "L1", "BM", true, null));
			}
		}

		[Fact]
		public void StockTransferMovesStockAndBatchesToTheSubcontractorOrRefusesTooLittleStock()
		{
			// T1 has 10 pieces in warehouse '01', all of them in batch LT.
			myDb.Execute("INSERT INTO \"OITW\" (\"ItemCode\", \"WhsCode\", \"InStock\") VALUES ('T1', '01', 10);"
				+ "INSERT INTO \"OIBT\" (\"ItemCode\", \"BatchNumber\", \"Warehouse\", \"Quantity\") VALUES ('T1', 'LT', '01', 10)");
			BxPPSDataSet.StockTransferLineRequestDataTable lines = new BxPPSDataSet.StockTransferLineRequestDataTable();
			BxPPSDataSet.StockTransferLineRequestRow line = (BxPPSDataSet.StockTransferLineRequestRow)lines.NewRow();
			// The batch row below is linked to this line by this code ('1').
			line.Code = "1";
			line.ItemCodeTrans = "T1";
			line.QuantityTrans = 4;
			lines.Rows.Add(line);
			BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable batches = BxPPSDataSet.Me.NewIssueReceiptLineSerialBatchRequestDataTable();
			BxPPSDataSet.IssueReceiptLineSerialBatchRequestRow batch = batches.NewIssueReceiptLineSerialBatchRequestRow();
			batch.StockTransferLineReqCodeTrans = "1";
			batch.SerialBatchNoTrans = "LT";
			batch.QuantityTrans = 4;
			batches.AddIssueReceiptLineSerialBatchRequestRow(batch);
			string error;
			using (BxADONETTransaction ro = ReadOnly())
			using (BxISBODITransaction tx = BxSBODITransactionCache.Me.StartTransaction(mySession, false))
			{
				// The partner 'V1' is resolved to warehouse 'SUB', whose partner code is V1. The
				// value 77 is stored as the outsourcing purchase order number. A positive document
				// entry means success; otherwise error holds the reason.
				int docEntry = myDal.StockTransfer(ro, tx, lines, batches, "01", "V1", 77, new DateTime(2024, 5, 6), "R2", null, null, false, out error, BxPPSDataSet.VVPDCTransactionTypeEnum.StockTransfer);
				Assert.True(docEntry > 0, error);
				tx.Commit();
			}
			// After moving 4 pieces, warehouse '01' keeps 6 (10 - 4) and 'SUB' holds 4. Batch LT
			// now has a row of 4 in 'SUB'.
			Assert.Equal("6.000000 4.000000", Text("SELECT CONCAT(MAX(CASE WHEN \"WhsCode\" = '01' THEN \"InStock\" END), ' ', MAX(CASE WHEN \"WhsCode\" = 'SUB' THEN \"InStock\" END)) FROM \"OITW\" WHERE \"ItemCode\" = 'T1'"));
			Assert.Equal("4.000000", Text("SELECT \"Quantity\" FROM \"OIBT\" WHERE \"ItemCode\" = 'T1' AND \"Warehouse\" = 'SUB'"));
			Assert.Equal("01 SUB 77", Text("SELECT CONCAT(\"Filler\", ' ', \"ToWhsCode\", ' ', \"U_BXPOutsourcingPuODocNumber\") FROM \"OWTR\""));

			// Only 6 pieces are left in '01', so a line of 7 would drive the stock negative.
			line.QuantityTrans = 7;
			using (BxADONETTransaction ro = ReadOnly())
			using (BxISBODITransaction tx = BxSBODITransactionCache.Me.StartTransaction(mySession, false))
			{
				// A refused transfer returns 0 and reports "negative inventory" in the error.
				Assert.Equal(0, myDal.StockTransfer(ro, tx, lines, batches, "01", "V1", 77, DateTime.Today, null, null, null, false, out error, BxPPSDataSet.VVPDCTransactionTypeEnum.StockTransfer));
				Assert.Contains("negative inventory", error);
			}
		}

		[Fact]
		public void MaterialWaitersAreTheOpenLinesOfOpenOrders()
		{
			// Order 31 still has 3 open (5 planned - 2 issued). Order 32 has status 'L', and order
			// 33 is fully issued.
			myDb.Execute("INSERT INTO \"OWOR\" (\"DocEntry\", \"DocNum\", \"ItemCode\", \"Status\") VALUES (31, 1031, 'P1', 'R'), (32, 1032, 'P1', 'L'), (33, 1033, 'P1', 'P');"
				+ "INSERT INTO \"WOR1\" (\"DocEntry\", \"LineNum\", \"ItemCode\", \"PlannedQty\", \"IssuedQty\") VALUES (31, 0, 'MW', 5, 2), (32, 0, 'MW', 5, 0), (33, 0, 'MW', 5, 5)");
			using (BxADONETTransaction tx = ReadOnly())
			{
				BxPPSDataSet.MaterialWaitersReportDataTable waiters = myDal.MaterialWaitersQueryByItemCode(tx, "MW");
				// Only order 31's line is returned, with an open quantity of 3.
				Assert.Equal(1, waiters.Count);
				Assert.Equal(3m, Convert.ToDecimal(waiters[0]["OpenQty"]));
			}
		}

		[Fact]
		public void SalesOrdersAreFoundByDocEntryOrDocNum()
		{
			// Sales order 4 has number 204, and quotation 6 has number 306.
			myDb.Execute("INSERT IGNORE INTO \"ORDR\" (\"DocEntry\", \"DocNum\") VALUES (4, 204); INSERT IGNORE INTO \"OQUT\" (\"DocEntry\", \"DocNum\") VALUES (6, 306)");
			using (BxADONETTransaction tx = ReadOnly())
			{
				Assert.Equal(4, myDal.SalesOrdersGetByDocNum(tx, 204).DocEntrySBO);
				Assert.Equal(204, myDal.SalesOrdersGetDocNumForDocEntry(tx, 4));
				// There is no sales order with entry 5, so null is returned.
				Assert.Null(myDal.SalesOrdersGetByDocEntry(tx, 5));
				Assert.Equal(6, Convert.ToInt32(myDal.SalesQuotationsGetByDocNum(tx, 306)["DocEntry"]));
			}
		}
		#endregion

		#region Costing
		[Fact]
		public void SchemaReferencedByAGroupIsKeptAndAFreeOneIsDeletedWithItsLines()
		{
			// Price schema PS1 has one line, PL1. Cost schema CS1 is referenced by item group 100
			// through the constructor.
			myDb.Execute("INSERT INTO \"@BXPMACCPRICESCHEMA\" (\"Code\") VALUES ('PS1'); INSERT INTO \"@BXPMACCPRICESCHEMALINE\" (\"Code\", \"U_BXPPriceSchema\") VALUES ('PL1', 'PS1')");
			using (BxADONETTransaction tx = new BxADONETTransaction(mySession, false))
			{
				// CS1 counts as referenced because item group 100 names it.
				Assert.True(myDal.MaCCCostSchemaHasReference(tx, "CS1"));
				Assert.False(myDal.MaCCPriceSchemaHasReference(tx, "PS1"));
				// Deleting PS1 also removes its line. The check after the commit expects both
				// tables to be empty.
				myDal.MaCCPriceSchemaDelete(tx, "PS1");
				tx.Commit();
			}
			Assert.Equal(0L, Convert.ToInt64(myDb.Scalar("SELECT (SELECT COUNT(*) FROM \"@BXPMACCPRICESCHEMA\") + (SELECT COUNT(*) FROM \"@BXPMACCPRICESCHEMALINE\")")));
		}

		[Fact]
		public void CostTypesAndIntermediateCostsAreReferencedBySchemaLinesAndCostAmounts()
		{
			// CT-A is referenced by the third cost type column of a cost schema line, and IC-A by
			// its intermediate cost column. CT-B is referenced only by a cost amount row.
			myDb.Execute("INSERT IGNORE INTO \"@BXPMACCCOSTSCHEMALINE\" (\"Code\", \"U_BXPCostType3\", \"U_BXPIntermediateCost\") VALUES ('CL1', 'CT-A', 'IC-A');"
				+ "INSERT IGNORE INTO \"@BXPPSMACCCOSTAMOUNT\" (\"Code\", \"U_BXPCostType\") VALUES ('CA1', 'CT-B')");
			using (BxADONETTransaction tx = ReadOnly())
			{
				Assert.True(myDal.MaCCCostTypeHasReference(tx, "CT-A"));
				Assert.True(myDal.MaCCCostTypeHasReference(tx, "CT-B"));
				// CT-C appears nowhere, so it has no reference.
				Assert.False(myDal.MaCCCostTypeHasReference(tx, "CT-C"));
				Assert.True(myDal.MaCCIntermediateCostHasReference(tx, "IC-A"));
				Assert.False(myDal.MaCCIntermediateCostHasReference(tx, "IC-B"));
			}
		}

		[Fact]
		public void FormulasAreComputedByTheDatabaseOrReportedInvalid()
		{
			using (BxADONETTransaction tx = ReadOnly())
			{
				// The expression is evaluated by the database: 15 / 2 rounded to one place gives
				// 7.5.
				Assert.Equal(7.5m, myDal.MaCCCalculateExpression(tx, "ROUND(15 / 2, 1)"));
				string error = null;
				// A malformed expression returns false and puts the database's message into error
				// through the ref argument.
				Assert.False(myDal.MaCCCheckExpression(tx, "3 +* 4", ref error));
				Assert.NotNull(error);
			}
		}

		[Fact]
		public void PriceListsComeInNumberOrderAndTheFirstIsTheDefault()
		{
			using (BxADONETTransaction tx = ReadOnly())
			{
				// The lists are inserted in the order 2, 1. The keys come back as "0", "1", "2",
				// sorted by number.
				BxValidValues lists = myDal.PriceListsQueryAsValidValues(tx, true);
				Assert.Equal(new[] { "0", "1", "2" }, new List<string>(lists.Keys).ToArray());
				Assert.Equal("Base", lists["1"]);
				// The default is list 1, the lowest-numbered list stored in OPLN.
				Assert.Equal(1, myDal.PriceListGetDefault(tx));
				// The local currency is EUR, from the company row the constructor rewrites.
				Assert.Equal("EUR", myDal.GetLocalCurrencyFromCompanyDetails(tx));
			}
		}
		#endregion
	}
}
