// SQL helpers of the framework on SAP's own tables: blocks of numbers reserved in SAP's numbering table ONNM.
using System;
using BxDALInterfaces;
using BxLibCore;

namespace BxLib.Security
{
	public static class BxSQLUtility
	{
		/// <summary>The objects whose numbers come from ONNM; the name is the row's ObjectCode.</summary>
		public enum SBOSequenceObjectCode
		{
			OrderRecommendation
		}

		/// <summary>
		/// Reserves numNeeded consecutive numbers of the object: ONNM.AutoKey is the next free number and moves past the
		/// block. The row stays locked until the transaction of the record set ends.
		/// </summary>
		public static void GetNextSBOSequenceNumberBlock(TxISQLRecordset recordset, SBOSequenceObjectCode sboObjectCode, int numNeeded, out int firstUsableNumber, out int lastUsableNumber)
		{
			string where = " WHERE \"ObjectCode\" = " + sboObjectCode.ToString().ToSQLString();
			recordset.DoQuery("SELECT \"AutoKey\" FROM \"ONNM\"" + where + " FOR UPDATE");
			if (recordset.EoF)
				throw new Exception("ONNM has no numbering for " + sboObjectCode);
			firstUsableNumber = recordset.GetFieldInt("AutoKey");
			lastUsableNumber = firstUsableNumber + numNeeded - 1;
			recordset.DoQuery("UPDATE \"ONNM\" SET \"AutoKey\" = " + (lastUsableNumber + 1).ToSQLString() + where);
		}
	}
}
