// Tests of the numbers reserved in SAP's numbering table ONNM (BxSQLUtility.GetNextSBOSequenceNumberBlock).
using System;
using BxDALforADONET;
using BxDALInterfaces;
using BxLib.Security;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The tests reserve blocks of numbers for OrderRecommendation in ONNM and check how the stored
	/// next number moves.
	/// </summary>
	public class BxSQLUtilityTests : IClassFixture<CompanyDatabase>
	{
		private CompanyDatabase myDb;
		private BxDBConnectionParams mySession;

		public BxSQLUtilityTests(CompanyDatabase db)
		{
			myDb = db;
			mySession = new BxDBConnectionParams("127.0.0.1:" + CompanyDatabase.Port, db.Name, "manager", "", "en", CompanyDatabase.User, CompanyDatabase.Password, false);
		}

		/// <summary>
		/// Each reservation runs in its own ADO.NET transaction and is committed, so the moved
		/// AutoKey is stored before the next call reads it.
		/// </summary>
		private void Reserve(int numNeeded, out int first, out int last)
		{
			using (BxADONETTransaction tx = new BxADONETTransaction(mySession, false))
			{
				using (TxISQLRecordset rs = tx.GetRecordset(null))
					BxSQLUtility.GetNextSBOSequenceNumberBlock(rs, BxSQLUtility.SBOSequenceObjectCode.OrderRecommendation, numNeeded, out first, out last);
				tx.Commit();
			}
		}

		[Fact]
		public void BlocksFollowEachOtherAndMoveTheNextNumber()
		{
			// ONNM is reset to a single OrderRecommendation row whose next number is 40.
			myDb.Execute("DELETE FROM \"ONNM\"; INSERT INTO \"ONNM\" (\"ObjectCode\", \"AutoKey\") VALUES ('OrderRecommendation', 40)");
			int first, last;
			Reserve(3, out first, out last);
			// Reserving 3 numbers from 40 gives the block 40 to 42; the next reservation of 1
			// gives 43.
			Assert.Equal(new[] { 40, 42 }, new[] { first, last });
			Reserve(1, out first, out last);
			Assert.Equal(new[] { 43, 43 }, new[] { first, last });
			// After both blocks, AutoKey holds 44, the next free number.
			Assert.Equal(44, Convert.ToInt32(myDb.Scalar("SELECT \"AutoKey\" FROM \"ONNM\" WHERE \"ObjectCode\" = 'OrderRecommendation'")));
		}

		[Fact]
		public void AnObjectWithoutNumberingIsAnError()
		{
			// With ONNM empty, the object has no numbering row and the reservation throws.
			myDb.Execute("DELETE FROM \"ONNM\"");
			int first, last;
			Assert.ThrowsAny<Exception>(() => Reserve(1, out first, out last));
		}
	}
}
