// Tests of the batches, serial numbers and bins that the data-access module puts on a line of an issue for production
// (BxPPSDALModule.DocLines, as BxPPSBLLModule.PMX.Production posts it) and what the posted issue leaves in the stock tables.
using System;
using BxDALforSBODIAPI;
using BxDALInterfaces;
using BxPPSDALModules;
using BxPPSDataSets;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The database is shared by the whole class, while the constructor and the request tables
	/// below are fresh for each test.
	/// </summary>
	public class DALDocLinesTests : IClassFixture<CompanyDatabase>
	{
		private CompanyDatabase myDb;
		private BxDBConnectionParams mySession;
		private BxPPSDALModule myDal;
		/// <summary>
		/// These request tables are filled per test, by Line, Batch or directly, and handed to the
		/// module as the sources it takes a line's batches and bins from.
		/// </summary>
		private BxPPSDataSet.IssueForProductionLineRequestDataTable myLines = new BxPPSDataSet.IssueForProductionLineRequestDataTable();
		private BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable myBatches = new BxPPSDataSet.IssueReceiptLineSerialBatchRequestDataTable();
		private BxPPSDataSet.IssueReceiptLineBinLocationRequestDataTable myBins = new BxPPSDataSet.IssueReceiptLineBinLocationRequestDataTable();

		public DALDocLinesTests(CompanyDatabase db)
		{
			// Bin stock is emptied and reset each time, so each test starts with 4 of B1, all in
			// batch L1, and 3 of P1, all in bin 5, whatever earlier tests issued.
			myDb = db;
			// bins 5 and 6 of warehouse 01, bin 7 of warehouse 02; batch L1 of B1 and item P1 in bin 5
			myDb.Execute("INSERT IGNORE INTO \"OITM\" (\"ItemCode\") VALUES ('B1'), ('P1');"
				+ "INSERT IGNORE INTO \"OBIN\" (\"AbsEntry\", \"BinLocationCode\", \"WarehouseCode\") VALUES (5, '01-A', '01'), (6, '01-B', '01'), (7, '02-A', '02');"
				+ "DELETE FROM \"OIBQ\"; DELETE FROM \"OBBQ\";"
				+ "INSERT INTO \"OIBQ\" (\"ItemCode\", \"WhsCode\", \"BinAbs\", \"OnHandQty\") VALUES ('B1', '01', 5, 4), ('P1', '01', 5, 3);"
				+ "INSERT INTO \"OBBQ\" (\"ItemCode\", \"DistNumber\", \"WhsCode\", \"BinAbs\", \"OnHandQty\") VALUES ('B1', 'L1', '01', 5, 4)");
			mySession = new BxDBConnectionParams("127.0.0.1:" + CompanyDatabase.Port, db.Name, "manager", "", "en", CompanyDatabase.User, CompanyDatabase.Password, false);
			myDal = new BxPPSDALModule(mySession);
		}

		/// <summary>
		/// Adds an issue line from warehouse 01 with the given item, quantity and bin; its Code is
		/// the key that batch and bin rows refer to.
		/// </summary>
		private BxPPSDataSet.IssueForProductionLineRequestRow Line(string code, string item, decimal quantity, int bin)
		{
			BxPPSDataSet.IssueForProductionLineRequestRow line = myLines.NewIssueForProductionLineRequestRow();
			line.Code = code;
			line.ItemCodeTrans = item;
			line.WarehouseCodeTrans = "01";
			line.QuantityTrans = quantity;
			line.BinLocationTrans = bin;
			myLines.AddIssueForProductionLineRequestRow(line);
			return line;
		}

		/// <summary>
		/// Adds a batch row of item B1 for the line with the given Code, taken from the given bin.
		/// </summary>
		private void Batch(string lineCode, string number, decimal quantity, int bin)
		{
			BxPPSDataSet.IssueReceiptLineSerialBatchRequestRow row = myBatches.NewIssueReceiptLineSerialBatchRequestRow();
			row.IssueForProductionLineReqCodeTrans = lineCode;
			row.ItemCodeTrans = "B1";
			row.SerialBatchNoTrans = number;
			row.QuantityTrans = quantity;
			row.BinLocationTrans = bin;
			myBatches.AddIssueReceiptLineSerialBatchRequestRow(row);
		}

		/// <summary>Posts a goods issue of the line after fill put its batches or bins on it; the DocEntry.</summary>
		private int Issue(BxPPSDataSet.IssueForProductionLineRequestRow line, Action<SBODIBODocuments, BxISBODITransaction> fill)
		{
			// The document carries just the one line. fill adds its batches or bins before Add,
			// which returns null on success, and the new DocEntry is read before Commit.
			using (BxISBODITransaction tx = BxSBODITransactionCache.Me.StartTransaction(mySession, false))
			using (SBODIBOInventoryGenExit doc = new SBODIBOInventoryGenExit(tx.Company))
			{
				doc.Document_Lines_ItemCode = line.ItemCodeTrans;
				doc.Document_Lines_WarehouseCode = line.WarehouseCodeTrans;
				doc.Document_Lines_Quantity = (double)line.QuantityTrans;
				fill(doc, tx);
				Assert.Null(doc.Add(false));
				int docEntry = int.Parse(tx.Company.GetNewObjectKey());
				tx.Commit();
				return docEntry;
			}
		}

		private string Text(string sql)
		{
			return Convert.ToString(myDb.Scalar(sql));
		}

		[Fact]
		public void BatchesGoOnTheLineWithTheirBinsAndLeaveTheBin()
		{
			BxPPSDataSet.IssueForProductionLineRequestRow line = Line("A", "B1", 3, 0), other = Line("X", "B1", 1, 0);
			Batch("A", "L1", 3, 5);
			// No batch row refers to line X, so the call returns false.
			using (BxISBODITransaction tx = BxSBODITransactionCache.Me.StartTransaction(mySession, false))
				Assert.False(myDal.AddSerialOrBatchNumbersWithBinLocationsToDocLine(other, myBatches, myBins, new SBODIBOInventoryGenExit(tx.Company), tx, false, DateTime.Today));

			// For line A the call returns true after putting L1 from bin 5 on the document.
			int docEntry = Issue(line, (doc, tx) => Assert.True(myDal.AddSerialOrBatchNumbersWithBinLocationsToDocLine(line, myBatches, myBins, doc, tx, false, DateTime.Today)));

			Assert.Equal("L1:01:60:0:1:3.000000", Text("SELECT CONCAT_WS(':', \"BatchNum\", \"WhsCode\", \"BaseType\", \"BaseLinNum\", \"Direction\", \"Quantity\") FROM \"IBT1\" WHERE \"BaseEntry\" = " + docEntry));
			// Bin 5 had 4 of B1 in batch L1; issuing 3 leaves 1 in both the batch-per-bin and the
			// item-per-bin stock.
			Assert.Equal("1.000000/1.000000", Text("SELECT CONCAT((SELECT \"OnHandQty\" FROM \"OBBQ\" WHERE \"ItemCode\" = 'B1' AND \"BinAbs\" = 5), '/',"
				+ " (SELECT \"OnHandQty\" FROM \"OIBQ\" WHERE \"ItemCode\" = 'B1' AND \"BinAbs\" = 5))"));
		}

		[Fact]
		public void BinsOfTheLineGoOnTheLineAndLeaveTheBin()
		{
			BxPPSDataSet.IssueForProductionLineRequestRow line = Line("B", "P1", 2, 0);
			// The bin row asks for 2 from bin 5 for line B.
			BxPPSDataSet.IssueReceiptLineBinLocationRequestRow bin = myBins.NewIssueReceiptLineBinLocationRequestRow();
			bin.IssueForProductionLineReqCodeTrans = "B";
			bin.BinLocationTrans = 5;
			bin.QuantityTrans = 2;
			myBins.AddIssueReceiptLineBinLocationRequestRow(bin);

			Issue(line, (doc, tx) => myDal.AddBinLocationsToDocLine(line, myBins, "01", 0, 2, doc, tx, false, DateTime.Today));

			// 3 of P1 in bin 5 less the 2 issued leaves 1.
			Assert.Equal(1m, Convert.ToDecimal(myDb.Scalar("SELECT \"OnHandQty\" FROM \"OIBQ\" WHERE \"ItemCode\" = 'P1' AND \"BinAbs\" = 5")));
		}

		[Fact]
		public void ABinOfAnotherWarehouseOrHoldingTooLittleIsRefused()
		{
			// 9 of P1 is more than the 3 in bin 5, and batch L9 has no stock there.
			BxPPSDataSet.IssueForProductionLineRequestRow line = Line("C", "P1", 9, 0);
			Batch("C", "L9", 1, 5);
			using (BxISBODITransaction tx = BxSBODITransactionCache.Me.StartTransaction(mySession, false))
			{
				SBODIBOInventoryGenExit doc = new SBODIBOInventoryGenExit(tx.Company);
				// Bin 7 belongs to warehouse 02, so it cannot serve a line from warehouse 01.
				Assert.Contains("not in the warehouse 01", Assert.ThrowsAny<Exception>(() => myDal.AddBinLocationsToDocLine(line, null, "01", 7, 1, doc, tx, false, DateTime.Today)).Message);
				// Bin 5 holds 3 of P1, less than the 9 asked for.
				Assert.Contains("holds less than 9", Assert.ThrowsAny<Exception>(() => myDal.AddBinLocationsToDocLine(line, null, "01", 5, 9, doc, tx, false, DateTime.Today)).Message);
				// Batch L9 holds nothing in bin 5, so the batch path refuses the line as well.
				Assert.Contains("holds less than", Assert.ThrowsAny<Exception>(() => myDal.AddSerialOrBatchNumbersWithBinLocationsToDocLine(line, myBatches, null, doc, tx, false, DateTime.Today)).Message);
			}
		}
	}
}
