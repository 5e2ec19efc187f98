// Tests of the library jobs L24, L26, L27, L30, L31, L33-L38 (bills of material, production orders, order close,
// delay prognosis, inventory postings and PDC bookings) through the 002 module on a company database.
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
	/// <summary>A company database with the rows of data/LibraryJobs5.sql and the module on it, as 001's SetDatabases builds it.</summary>
	public class LibraryJobs5Database : CompanyDatabase
	{
		public readonly BxDBConnectionParams Session;
		public readonly BxPPSBLLModule Bll;

		public LibraryJobs5Database()
		{
			Load("LibraryJobs5.sql");
			Session = new BxDBConnectionParams("127.0.0.1:" + Port, Name, "manager", "", "3", User, Password, false);
			Session.DbServerType = BxDBConnectionParams.DbServerTypeEnum.HANAODBC;
			BxADONETTransaction.AuditSequenceServiceInitialize(Session);
			BxPPS_DAL.BxPPS_DALModulesManager.Get(Session).InitializeSequenceService();
			Bll = BxPPS_BLL.BxPPS_BLLModulesManager.Get(Session).GetBLLModule();
		}

		public string Text(string sql)
		{
			return Convert.ToString(Scalar(sql));
		}
	}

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
			myBll.ProductTreesCreateOrAppendProductionBoMSimple(mySession, "P5", "M1", 3);
			myBll.ProductTreesCreateOrAppendProductionBoMSimple(mySession, "P5", "OP1", 2);
			BxPPSDataObjectSet.ProductTrees_LinesObjectList lines = myBll.ProductTreesLineQueryByProductCode(mySession, "P5");
			Assert.Equal(new[] { "M1:3:Material", "OP1:2:Operation" }, lines.Select(l => l.ItemCodeSBO + ":" + l.QuantitySBO.ToString("0") + ":" + l.RowType).ToArray());
			string opLine = lines[1].BxID;
			Assert.Equal("P5", myDb.Text("SELECT \"U_BXPMainProductCode\" FROM \"@BXPPRODTREEOPER\" WHERE \"Code\" = '" + opLine + "'"));
			myBll.ProductTreesDuplicate(mySession, "P6", "P5");
			BxPPSDataObjectSet.ProductTrees_LinesObjectList copy = myBll.ProductTreesLineQueryByProductCode(mySession, "P6");
			Assert.Equal(new[] { "M1", "OP1" }, copy.Select(l => l.ItemCodeSBO).ToArray());
			Assert.Equal("OP1", Assert.Single(myBll.ProductTreeOperationsQueryByProductCode(mySession, "P6")).OperationCode);
			bool repaired;
			myBll.ProductTreeRepairIfBroken(mySession, "P7", "img", out repaired);
			Assert.True(repaired);
			Assert.Equal(BxPPSDataSet.VVBOMRowTypeEnum.Material, Assert.Single(myBll.ProductTreesLineQueryByProductCode(mySession, "P7")).RowType);
			myBll.ProductTreeRepairIfBroken(mySession, "P7", "img", out repaired);
			Assert.False(repaired);
		}

		#endregion
	}
}
