// Small types of the data-access layer: code sequences, record navigation, user-table custom fields.
using System;
using System.Collections.Generic;
using System.Data;

namespace BxDALInterfaces
{
	/// <summary>Numbered codes for the Code fields of user tables.</summary>
	public interface BxISequenceService
	{
		/// <summary>The next free code, taken in a transaction of its own.</summary>
		string GetNextNumber();
		/// <summary>The next free code, taken inside the caller's transaction.</summary>
		string GetNextNumber(BxIADONETTransaction tx);
		/// <summary>Reserves count codes: first .. last.</summary>
		void GetBlock(int count, out string first, out string last);
		/// <summary>Returns the code and advances it by one (or n).</summary>
		string IncrementSequence(ref string sequence);
		string IncrementSequence(ref string sequence, long n);
		string LongToSequence(long value);
		/// <summary>The number of a code; -1 for an empty or non-numeric one.</summary>
		long SequenceToLong(string sequence);
	}

	public enum BxNavigationType
	{
		First,
		Previous,
		Prev = Previous,
		Next,
		Last,
		LastPosition = Last
	}

	public enum BxNavigationResultType
	{
		None,
		Success,
		Ok = Success,
		Normal = Success,
		HitBOF,
		BeginOfTable = HitBOF,
		TopReached = HitBOF,
		AtFirst = HitBOF,
		FirstRecord = HitBOF,
		HitEOF,
		EndOfTable = HitEOF,
		BottomReached = HitEOF,
		AtLast = HitEOF,
		LastRecord = HitEOF
	}

	/// <summary>A typed user table: rows keyed by Code.</summary>
	public interface BxIUserTable
	{
		DataColumn CodeColumn { get; }
	}

	/// <summary>The values of the custom (user-defined) fields of one user-table row.</summary>
	public class BxUserTableCustomRow
	{
		public BxUserTableCustomRow()
		{
			FieldsValues = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		}

		public string Code { get; set; }
		public Dictionary<string, object> FieldsValues { get; set; }
	}

	/// <summary>Custom-field rows keyed by Code.</summary>
	public class BxUserTableCustomRowCollection : Dictionary<string, BxUserTableCustomRow>
	{
	}
}
