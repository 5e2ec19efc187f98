// Tests of the data-access module's production orders (lines, operations, allocations, quantity and flag writes) and
// bills of material (tree lines with their operations, tree writes through the DI API, manufacturing operations).
using System;
using System.Collections.Generic;
using BxDALforADONET;
using BxDALforSBODIAPI;
using BxDALInterfaces;
using BxLibCore;
using BxPPSDALModules;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using Xunit;

namespace Tests
{
	/// <summary>A company database with the rows of data/DALProductionTests.sql and the module on it.</summary>
	public class ProductionDatabase : CompanyDatabase
	{
		/// <summary>
		/// Built once per fixture and shared with the test classes, which open their transactions
		/// on it.
		/// </summary>
		public readonly BxDBConnectionParams Session;
		/// <summary>
		/// Module instance handed to both test classes through the fixture.
		/// </summary>
		public readonly BxPPSDALModule Dal;

		/// <summary>
		/// xUnit creates one instance of this fixture for each test class that names it. The rows
		/// are loaded once, and that class's tests share them, including any changes they commit.
		/// </summary>
		public ProductionDatabase()
		{
			// Loads the rows before the session is built. Every lookup in the two classes below
			// expects these rows.
			Load("DALProductionTests.sql");
			Session = new BxDBConnectionParams("127.0.0.1:" + Port, Name, "manager", "", "en", User, Password, false);
			Dal = new BxPPSDALModule(Session);
		}

		/// <summary>
		/// Turns a scalar SQL result into text so an assertion can compare it with a CONCAT or
		/// GROUP_CONCAT of columns.
		/// </summary>
		public string Text(string sql)
		{
			return Convert.ToString(Scalar(sql));
		}
	}

	/// <summary>
	/// Production order tests. They read and write order entries 1 to 3 loaded by the fixture.
	/// </summary>
	public class DALProductionOrdersTests : IClassFixture<ProductionDatabase>
	{
		private ProductionDatabase myDb;
		private BxPPSDALModule myDal;

		public DALProductionOrdersTests(ProductionDatabase db)
		{
			myDb = db;
			myDal = db.Dal;
		}

		/// <summary>
		/// Opens a transaction with the flag set to true, for tests that only read.
		/// </summary>
		private BxADONETTransaction Read()
		{
			return new BxADONETTransaction(myDb.Session, true);
		}

		[Fact]
		public void OrderAndLineQueriesFillNamesAndGiveNullWhenNothingMatches()
		{
			using (BxADONETTransaction tx = Read())
			{
				// The order is found by its BxID. The item name is filled in with the order's own
				// fields.
				BxPPSDataObjectSet.ProductionOrdersObjectRow order = myDal.ProdOrderQuery(tx, BxPPSDataSet.Me.ProductionOrders.BxIDColumn.ClauseEQ("PO1"));
				Assert.Equal(new object[] { 1, 11, "Product 1", 10m }, new object[] { order.AbsoluteEntrySBO, order.DocumentNumberSBO, order.ItemNameTrans, order.PlannedQuantitySBO });
				// Line OPA takes its document number (11) from its order and is typed as a
				// production order operation.
				BxPPSDataObjectSet.ProductionOrders_LinesObjectRow line = myDal.ProdOrderLineQuery(tx, BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn.ClauseEQ("OPA"), null);
				Assert.Equal(new object[] { 1, 1, "Operation 1", 11, BxPPSDataSet.VVBOMRowTypeEnum.ProductionOrderOperation },
					new object[] { line.DocumentAbsoluteEntrySBO, line.LineNumberSBO, line.ItemNameTrans, line.DocNumberTrans, line.RowType });
				// A filter that matches nothing gives null, with or without the second argument.
				Assert.Null(myDal.ProdOrderQuery(tx, BxPPSDataSet.Me.ProductionOrders.BxIDColumn.ClauseEQ("NONE"), null));
				Assert.Null(myDal.ProdOrderLineQuery(tx, BxPPSDataSet.Me.ProductionOrders_Lines.BxIDColumn.ClauseEQ("NONE")));
				Assert.Equal("PRJ", myDal.ProdOrderProjectCode(tx, 1));
			}
		}

		[Fact]
		public void LinesWithResourcesCarryTheirOperationWithRequirementsAndSuppliers()
		{
			using (BxADONETTransaction tx = Read())
			{
				string filter = BxPPSDataSet.Me.ProductionOrders_Lines.DocEntryColumn.ClauseEQ(1);
				// With both flags true, each line comes with its operation, and the operation
				// comes with its requirements and suppliers. The order follows VisOrder.
				BxPPSDataObjectSet.ProductionOrders_LinesObjectList lines = myDal.ProdOrderLinesQuery(tx, filter, "\"VisOrder\"", true, true);
				Assert.Equal(new[] { "L10", "OPA", "OPB", "L13" }, lines.ConvertAll(l => l.BxID).ToArray());
				// L10 is not an operation, so it has none.
				Assert.Null(lines[0].ProductionOrdersOperation);
				Assert.Equal("Product 1", lines[1].ProductionOrdersOperation.MainProductNameTrans);
				Assert.Equal("R1", Assert.Single(lines[1].ProductionOrdersOperation.ResourceRequirements).Code);
				// OPB's operation has exactly one supplier, V1.
				Assert.Equal("V1", Assert.Single(lines[2].ProductionOrdersOperation.Suppliers).SupplierCode);
				// With both flags false, even the operation line OPA has no operation loaded.
				Assert.Null(myDal.ProdOrderLinesQuery(tx, filter, null, false, false)[1].ProductionOrdersOperation);
			}
		}

		[Fact]
		public void LinesByDocEntryAndLineNumberPairs()
		{
			using (BxADONETTransaction tx = Read())
			{
				// Each pair is (document entry, line number): (1, 2) is OPB and (3, 0) is L30.
				// Rows come back in the order of the pairs.
				BxPPSDataSet.ProductionOrders_LinesDataTable lines = myDal.ProdOrderLinesQuery(tx, new List<KeyValuePair<int, int>> { new KeyValuePair<int, int>(1, 2), new KeyValuePair<int, int>(3, 0) });
				Assert.Equal(new[] { "OPB", "L30" }, new[] { lines[0].BxID, lines[1].BxID });
				// An empty list gives an empty table, not an exception.
				Assert.Equal(0, myDal.ProdOrderLinesQuery(tx, new List<KeyValuePair<int, int>>()).Count);
			}
		}

		[Fact]
		public void LastOperationIsTheOperationLineLastInVisualOrder()
		{
			using (BxADONETTransaction tx = Read())
			{
				// L13 comes after OPB in visual order, but OPB is the last line that is an
				// operation.
				Assert.Equal("OPB", myDal.ProdOrderLineGetLastOperationForDocEntry(tx, 1).BxID);
				// Order 3 has no operation line, so the result is null.
				Assert.Null(myDal.ProdOrderLineGetLastOperationForDocEntry(tx, 3));
			}
		}

		[Fact]
		public void MaterialRequirementsAreTheOpenMaterialLinesOfPlannedAndReleasedOrders()
		{
			// Order 3's line L30 comes before order 1's L10. No other line is returned.
			using (BxADONETTransaction tx = Read())
				Assert.Equal(new[] { "L30", "L10" }, myDal.ProdOrderLinesDataQueryForMaterialRequirementsReport(tx, new BxPPSDataSet.QueryParameters()).ConvertAll(l => l.BxID).ToArray());
		}

		[Fact]
		public void AllocationDatesAreTheEarliestStartAndTheLatestEnd()
		{
			using (BxADONETTransaction tx = Read())
			{
				// The argument is the document number (11). The earliest start is 1 March, 14:00,
				// and the latest end is 5 March, 09:30.
				Assert.Equal(new DateTime(2026, 3, 1, 14, 0, 0), myDal.ProdOrderGetFirstAllocationDate(tx, 11));
				Assert.Equal(new DateTime(2026, 3, 5, 9, 30, 0), myDal.ProdOrderGetLastAllocationDate(tx, 11));
				// Order 13 has no allocation. The result is the NULL_Date value, not null or an
				// exception.
				Assert.Equal(BxCoreUtility.NULL_Date, myDal.ProdOrderGetFirstAllocationDate(tx, 13));
			}
		}

		[Fact]
		public void QuantitiesAreWrittenInBothKindsOfTransaction()
		{
			using (BxADONETTransaction tx = new BxADONETTransaction(myDb.Session, false))
			{
				// The single line of order 3 is read as a typed row, changed, and written back
				// through ADO.NET.
				BxPPSDataSet.ProductionOrders_LinesRow row = myDal.ProdOrderLinesQuery(tx, new List<KeyValuePair<int, int>> { new KeyValuePair<int, int>(3, 0) })[0];
				row.CompletedQuantity = 2;
				row.RejectedQuantity = 1;
				myDal.ProdOrderLineRowUpdateCompletedAndRejectedQuantities(tx, row);
				tx.Commit();
			}
			// Both quantities are stored on the line after the commit.
			Assert.Equal("2.000000/1.000000", myDb.Text("SELECT CONCAT(\"U_BXPCompletedQuantity\", '/', \"U_BXPRejectedQuantity\") FROM \"WOR1\" WHERE \"DocEntry\" = 3"));
			// The second write goes through the DI API with object rows for the order header and
			// its lines.
			using (BxISBODITransaction tx = BxSBODITransactionCache.Me.StartTransaction(myDb.Session, false))
			{
				BxPPSDataObjectSet.ProductionOrdersObjectRow order = myDal.ProdOrderQuery(tx, BxPPSDataSet.Me.ProductionOrders.DocEntryColumn.ClauseEQ(3), null);
				order.CompletedOutsourcedQuantity = 4;
				order.RejectedOutsourcedQuantity = 0.5m;
				BxPPSDataObjectSet.ProductionOrders_LinesObjectList lines = myDal.ProdOrderLinesQuery(tx, BxPPSDataSet.Me.ProductionOrders_Lines.DocEntryColumn.ClauseEQ(3));
				lines[0].CompletedOutsourcedQuantity = 3;
				// Writes the header's outsourced quantities, 4 and 0.5.
				myDal.ProdOrderUpdateCompletedAndRejectedOutsourcedQuantity(tx, order);
				myDal.ProdOrderLineUpdateCompletedAndRejectedQuantities(tx, lines);
				tx.Commit();
			}
			Assert.Equal("4.000000/0.500000", myDb.Text("SELECT CONCAT(\"U_BXPCompletedOutsourcedQuantity\", '/', \"U_BXPRejectedOutsourcedQuantity\") FROM \"OWOR\" WHERE \"DocEntry\" = 3"));
			// The line's outsourced completed quantity is 3. The completed quantity written in the
			// first step still reads 2.
			Assert.Equal("3.000000/2.000000", myDb.Text("SELECT CONCAT(\"U_BXPCompletedOutsourcedQuantity\", '/', \"U_BXPCompletedQuantity\") FROM \"WOR1\" WHERE \"DocEntry\" = 3"));
		}

		[Fact]
		public void OrderUpdateWritesAddOnFieldsKeepsTheOthersAndReportsUnknownLines()
		{
			using (BxADONETTransaction tx = new BxADONETTransaction(myDb.Session, false))
			{
				// Order 2 is read together with its lines. The lines are reloaded into the object
				// row so new ones can be added.
				BxPPSDataObjectSet.ProductionOrdersObjectRow order = myDal.ProdOrderQuery(tx, BxPPSDataSet.Me.ProductionOrders.DocEntryColumn.ClauseEQ(2));
				order.MilestoneGroup = "G2";
				order.ProductionOrders_Lines = myDal.ProdOrderLinesQuery(tx, BxPPSDataSet.Me.ProductionOrders_Lines.DocEntryColumn.ClauseEQ(2));
				order.ProductionOrders_Lines[0].RowImage = "img.png";
				// The new operation has no order entry. The stored row below shows entry 2, so the
				// update fills it in.
				order.ProductionOrders_Lines[0].ProductionOrdersOperation = new BxPPSDataObjectSet.ProductionOrderOperationObjectRow { Code = "OPN", MainProductCode = "P1" };
				// Line number 7 does not exist on order 2.
				order.ProductionOrders_Lines.Add(new BxPPSDataObjectSet.ProductionOrders_LinesObjectRow { LineNumberSBO = 7 });
				var errors = new BxDictionary<int, KeyValuePair<int, string>>();
				// With true, an unknown line is reported in errors under its line number. The
				// pair's key is the order entry (2).
				myDal.ProdOrderUpdateProdOrderAndLines(tx, order, true, errors);
				Assert.Equal(2, errors[7].Key);
				// With false, the same unknown line throws instead.
				Assert.Throws<Exception>(() => myDal.ProdOrderUpdateProdOrderAndLines(tx, order, false));
				tx.Commit();
			}
			Assert.Equal("G2", myDb.Text("SELECT \"U_BXPMilestoneGroup\" FROM \"OWOR\" WHERE \"DocEntry\" = 2"));
			Assert.Equal("img.png", myDb.Text("SELECT \"U_BXPRowImage\" FROM \"WOR1\" WHERE \"DocEntry\" = 2"));
			Assert.Equal("2", myDb.Text("SELECT \"U_BXPProductionOrderDocEntry\" FROM \"@BXPPRODUCTIONORDEROPERATION\" WHERE \"Code\" = 'OPN'"));
			// The order's forced-reallocation flag and the line's manual-planning flag are both
			// 'Y', though the test never sets them, so the update writes them.
			Assert.Equal("Y Y", myDb.Text("SELECT CONCAT(o.\"U_BXPForceReallocation\", ' ', l.\"U_BXPManualPlanning\") FROM \"OWOR\" o, \"WOR1\" l WHERE o.\"DocEntry\" = 2 AND l.\"DocEntry\" = 2"));
		}

		[Fact]
		public void BackflushAndRowImagesChangeOnlyTheChosenLines()
		{
			using (BxADONETTransaction tx = new BxADONETTransaction(myDb.Session, false))
			{
				myDal.ProductionOrderUpdateIssueToBackflushForLines(tx, 1, new List<int> { 1, 2 });
				// Every line of item M1 gets the image. Three such lines exist in orders 1 and 3.
				myDal.ProductionOrdersUpdateRowImages(tx, "M1", "make.png");
				tx.Commit();
			}
			Assert.Equal("0:-:1:B:2:B:3:-", myDb.Text("SELECT GROUP_CONCAT(CONCAT(\"LineNum\", ':', COALESCE(\"ProductionOrderIssueType\", '-')) ORDER BY \"LineNum\" SEPARATOR ':') FROM \"WOR1\" WHERE \"DocEntry\" = 1"));
			Assert.Equal("3", myDb.Text("SELECT COUNT(*) FROM \"WOR1\" WHERE \"U_BXPRowImage\" = 'make.png' AND \"DocEntry\" IN (1, 3)"));
		}
	}

	/// <summary>
	/// Bill-of-materials tests. Each test class gets its own fixture instance, so these tests do
	/// not see changes made by the order tests.
	/// </summary>
	public class DALBillsOfMaterialTests : IClassFixture<ProductionDatabase>
	{
		private ProductionDatabase myDb;
		private BxPPSDALModule myDal;

		public DALBillsOfMaterialTests(ProductionDatabase db)
		{
			myDb = db;
			myDal = db.Dal;
		}

		private BxADONETTransaction Read()
		{
			return new BxADONETTransaction(myDb.Session, true);
		}

		[Fact]
		public void TreeLinesWithResourcesCarryTheirOperation()
		{
			using (BxADONETTransaction tx = Read())
			{
				BxPPSDataObjectSet.ProductTrees_LinesObjectList lines = myDal.ProductTreesLinesQuery(tx, BxPPSDataSet.Me.ProductTrees_Lines.FatherColumn.ClauseEQ("P1"), "\"LineNum\"", true);
				Assert.Null(lines[0].Operation);
				Assert.Equal("OP1", lines[1].Operation.OperationCode);
				Assert.Equal("TR1", Assert.Single(lines[1].Operation.ResourceRequirements).Code);
				// The operation's single supplier has a planned quantity of 3.
				Assert.Equal(3m, Assert.Single(lines[1].Operation.Suppliers).PlannedQuantity);
				// Without the flag, no operation is loaded.
				Assert.Null(myDal.ProductTreesLinesQuery(tx, BxPPSDataSet.Me.ProductTrees_Lines.FatherColumn.ClauseEQ("P1"))[1].Operation);
				// Tree operation TOP1 belongs to product P1. Unknown codes give null.
				Assert.Equal("P1", myDal.ProductTreeOperationGetByCode(tx, "TOP1").MainProductCode);
				Assert.Null(myDal.ProductTreeOperationGetByCode(tx, "NONE"));
				Assert.Null(myDal.ProductTreesGetByKey(tx, "NONE"));
			}
		}

		[Fact]
		public void TreesByCodeRangeItemGroupAndItems()
		{
			using (BxADONETTransaction tx = Read())
			{
				// Joins the tree codes of a result with commas so each case compares as one
				// string.
				Func<BxPPSDataObjectSet.ProductTreesObjectList, string> codes = l => string.Join(",", l.ConvertAll(t => t.TreeCodeSBO));
				// Group 0 applies no group filter: every tree from 'P' to 'R' is returned.
				Assert.Equal("P1,P2,Q1", codes(myDal.ProductTreeQueryByProductCodeFromToAndItemGroupAndItems(tx, "P", "R", 0, null)));
				// The lower bound is inclusive and excludes P1.
				Assert.Equal("P2,Q1", codes(myDal.ProductTreeQueryByProductCodeFromToAndItemGroupAndItems(tx, "P2", "R", 0, null)));
				// With no upper bound, only group 100 filters, and P2 is not in that group.
				Assert.Equal("P1,Q1", codes(myDal.ProductTreeQueryByProductCodeFromToAndItemGroupAndItems(tx, "P", null, 100, null)));
				// All filters apply together. P1 is in the list but below 'P2', so only Q1 is
				// left.
				Assert.Equal("Q1", codes(myDal.ProductTreeQueryByProductCodeFromToAndItemGroupAndItems(tx, "P2", "Z", 100, new List<string> { "Q1", "P1" })));
			}
		}

		[Fact]
		public void TreeOperationDeleteTakesItsRequirementsSuppliersAndParameters()
		{
			using (BxADONETTransaction tx = new BxADONETTransaction(myDb.Session, false))
			{
				// Deletes TOP9 with its requirements, suppliers and parameters. The check expects
				// zeros for all four and TOP1 untouched.
				myDal.ProductTreeOperationDeleteByCode(tx, "TOP9");
				tx.Commit();
			}
			Assert.Equal("0 0 0 0 1", myDb.Text("SELECT CONCAT((SELECT COUNT(*) FROM \"@BXPPRODTREEOPER\" WHERE \"Code\" = 'TOP9'), ' ', (SELECT COUNT(*) FROM \"@BXPPRODTREEREQU\" WHERE \"U_BXPBoMOI\" = 'TOP9'), ' ',"
				+ " (SELECT COUNT(*) FROM \"@BXPPRODTREEOPSU\" WHERE \"U_BXPBoMOI\" = 'TOP9'), ' ', (SELECT COUNT(*) FROM \"@BXPPRODTREEOPERPAR\" WHERE \"U_BXPPTOOI\" = 'TOP9'), ' ',"
				+ " (SELECT COUNT(*) FROM \"@BXPPRODTREEOPER\" WHERE \"Code\" = 'TOP1'))"));
		}

		[Fact]
		public void BackflushAndRowImagesOfTreeLines()
		{
			using (BxADONETTransaction tx = new BxADONETTransaction(myDb.Session, false))
			{
				myDal.ProductTreesUpdateIssueToBackflushForLines(tx, "P1", new List<int> { 1 });
				myDal.ProductTreesUpdateRowImages(tx, "M1", "make.png");
				tx.Commit();
			}
			Assert.Equal("M B", myDb.Text("SELECT GROUP_CONCAT(\"IssueMethod\" ORDER BY \"LineNum\" SEPARATOR ' ') FROM \"ITT1\" WHERE \"Father\" = 'P1'"));
			// The M1 lines of trees P1 and P2 have BxIDs B0 and B20.
			Assert.Equal("B0,B20", myDb.Text("SELECT GROUP_CONCAT(\"U_BXPBxID\" ORDER BY \"U_BXPBxID\") FROM \"ITT1\" WHERE \"U_BXPRowImage\" = 'make.png' AND \"Father\" IN ('P1', 'P2')"));
		}

		[Fact]
		public void TreesAreCreatedAppendedAndDuplicatedThroughTheDIAPI()
		{
			BxPPSDataSet.ProductTreesDataTable header = new BxPPSDataSet.ProductTreesDataTable();
			BxPPSDataSet.ProductTreesRow tree = header.NewProductTreesRow();
			tree.TreeCodeSBO = "OP2";
			tree.QuantitySBO = 2;
			header.AddProductTreesRow(tree);
			BxPPSDataSet.ProductTrees_LinesDataTable lines = new BxPPSDataSet.ProductTrees_LinesDataTable();
			BxPPSDataSet.ProductTrees_LinesRow line = lines.NewProductTrees_LinesRow();
			line.ItemCodeSBO = "M1";
			line.QuantitySBO = 5;
			line.BxID = "N1";
			line.RowType = BxPPSDataSet.VVBOMRowTypeEnum.Material;
			lines.AddProductTrees_LinesRow(line);
			// The read-only ADO.NET transaction is opened first and passed in next to the DI API
			// transaction.
			using (BxADONETTransaction adoTx = Read())
			using (BxISBODITransaction tx = BxSBODITransactionCache.Me.StartTransaction(myDb.Session, false))
			{
				// OP2 has no tree yet, so a tree with quantity 2 is created with line N1.
				myDal.ProductTreesCreateOrAppend(tx, adoTx, tree, lines);
				tx.Commit();
			}
			using (BxADONETTransaction adoTx = Read())
			using (BxISBODITransaction tx = BxSBODITransactionCache.Me.StartTransaction(myDb.Session, false))
			{
				// The same line row is reused with a new BxID. Since the tree exists, the call
				// appends line N2 instead of creating the tree.
				line.BxID = "N2";
				myDal.ProductTreesCreateOrAppend(tx, adoTx, tree, lines);
				// OP9 gets a copy of OP2's two lines with new BxIDs from the sequence service,
				// neither N1 nor N2.
				myDal.ProductTreesDuplicateNotExisting(tx, "OP2", "OP9", BxPPS_DAL.BxPPS_DALModulesManager.Get(myDb.Session).GetSequenceService());
				// P1 already has a tree, so it is left unchanged and still has two lines.
				myDal.ProductTreesDuplicateNotExisting(tx, "OP2", "P1", BxPPS_DAL.BxPPS_DALModulesManager.Get(myDb.Session).GetSequenceService());
				tx.Commit();
			}
			// Both lines are M1 with quantity 5, and the stored row type of Material is 0.
			Assert.Equal("M1 5.000000 N1 0,M1 5.000000 N2 0", myDb.Text("SELECT GROUP_CONCAT(CONCAT(\"Code\", ' ', \"Quantity\", ' ', \"U_BXPBxID\", ' ', \"U_BXPRowType\") ORDER BY \"U_BXPBxID\") FROM \"ITT1\" WHERE \"Father\" = 'OP2'"));
			Assert.Equal("2", myDb.Text("SELECT COUNT(DISTINCT \"U_BXPBxID\") FROM \"ITT1\" WHERE \"Father\" = 'OP9' AND \"U_BXPBxID\" NOT IN ('N1', 'N2')"));
			Assert.Equal("2", myDb.Text("SELECT COUNT(*) FROM \"ITT1\" WHERE \"Father\" = 'P1'"));
		}

		[Fact]
		public void ManufacturingOperationOfAnItemWithItsItemAndWorkCenterRequirement()
		{
			using (BxADONETTransaction tx = Read())
			{
				// With true, the item's group name and its work-center requirement (feature F1,
				// mandatory, preferred WC1) are loaded as well.
				BxPPSDataSet.ManufacturingOperationRow op = myDal.ManufacturingOperationGetByItemCode(tx, "OP1", true);
				Assert.Equal(new object[] { "MO1", "Operation 1", 100, "Operations", true, "F1", true, "WC1" }, new object[] { op.Code, op.DescriptionTrans,
					op.ItemGroupCodeTrans, op.ItemGroupNameTrans, op.IsOutsourcableTrans, op.WorkCenterFeatureTrans, op.IsMandatoryWorkCenterTrans, op.PreferredWorkCenterTrans });
				// M1 has no operation: false gives null and true throws.
				Assert.Null(myDal.ManufacturingOperationGetByItemCode(tx, "M1", false));
				Assert.Throws<Exception>(() => myDal.ManufacturingOperationGetByItemCode(tx, "M1", true));
				// Item codes without an operation are skipped.
				Assert.Equal(1, myDal.ManufacturingOperationsQueryByItemCodes(tx, new List<string> { "OP1", "M1" }).Count);
			}
		}

		[Fact]
		public void RemovingAManufacturingOperationAndSettingItsItemParameters()
		{
			using (BxISBODITransaction tx = BxSBODITransactionCache.Me.StartTransaction(myDb.Session, false))
			{
				// Removes operation OP2 with its resource requirements and parameters. The check
				// expects zeros for all three and OP1 untouched.
				myDal.ManufacturingOperationRemoveSBO(tx, "OP2");
				// Sets OP1's default warehouse to '01' and its valuation method to 'S'.
				myDal.OperationItemSetParametersIfNeeded(tx, "OP1", "01", "S");
				tx.Commit();
			}
			Assert.Equal("0 0 0 1", myDb.Text("SELECT CONCAT((SELECT COUNT(*) FROM \"@BXPMANUFACTURINGOPERATION\" WHERE \"Name\" = 'OP2'), ' ', (SELECT COUNT(*) FROM \"@BXPOPERATIONRESOURCEREQUIREMENTS\" WHERE \"U_BXPOperationCode\" = 'OP2'), ' ',"
				+ " (SELECT COUNT(*) FROM \"@BXPMANUFACTURINGOPERATIONPARAMETERS\" WHERE \"U_BXPOperationCode\" = 'OP2'), ' ', (SELECT COUNT(*) FROM \"@BXPMANUFACTURINGOPERATION\" WHERE \"Name\" = 'OP1'))"));
			Assert.Equal("01 S", myDb.Text("SELECT CONCAT(\"DefaultWarehouse\", ' ', \"EvalSystem\") FROM \"OITM\" WHERE \"ItemCode\" = 'OP1'"));
		}
	}
}
