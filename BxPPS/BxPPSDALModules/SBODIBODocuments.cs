// Wrappers of the SAP DI API documents: the header and the current line as properties, Add reporting the DI error.
using System;
using SAPbobsCOM;

namespace BxPPSDALModules
{
	/// <summary>
	/// A new document of the DI API. It starts with one open line; the Document_Lines_* members work on the current
	/// line and Document_Lines_Add opens the next one.
	/// </summary>
	public class SBODIBODocuments : IDisposable
	{
		/// <summary>Object types of the documents a line can be based on.</summary>
		public enum Document_Lines_BaseTypeEnum
		{
			bot_ProductionOrder = (int)BoObjectTypes.oProductionOrders
		}

		#region Fields
		protected readonly Company myCompany;
		protected Documents myDocument;
		#endregion

		protected SBODIBODocuments(Company company, BoObjectTypes documentType)
		{
			myCompany = company;
			myDocument = (Documents)company.GetBusinessObject(documentType);
		}

		#region Header
		public int Series { get { return myDocument.Series; } set { myDocument.Series = value; } }
		public DateTime DocDate { get { return myDocument.DocDate; } set { myDocument.DocDate = value; } }
		public DateTime DocDueDate { get { return myDocument.DocDueDate; } set { myDocument.DocDueDate = value; } }
		public DateTime RequiredDate { get { return myDocument.RequriedDate; } set { myDocument.RequriedDate = value; } }
		public string CardCode { get { return myDocument.CardCode; } set { myDocument.CardCode = value; } }
		public bool HandWritten { get { return myDocument.HandWritten == BoYesNoEnum.tYES; } set { myDocument.HandWritten = value ? BoYesNoEnum.tYES : BoYesNoEnum.tNO; } }
		public string Reference2 { get { return myDocument.Reference2; } set { myDocument.Reference2 = value; } }
		public string Comments { get { return myDocument.Comments; } set { myDocument.Comments = value; } }
		public string JournalMemo { get { return myDocument.JournalMemo; } set { myDocument.JournalMemo = value; } }
		public string Project { get { return myDocument.Project; } set { myDocument.Project = value; } }

		public void Document_SetUserFieldValue(string fieldName, object value)
		{
			SetUserField(myDocument.UserFields, fieldName, value);
		}
		#endregion

		#region Current line
		public string Document_Lines_ItemCode { get { return myDocument.Lines.ItemCode; } set { myDocument.Lines.ItemCode = value; } }
		public double Document_Lines_Quantity { get { return myDocument.Lines.Quantity; } set { myDocument.Lines.Quantity = value; } }
		public double Document_Lines_InventoryQuantity { get { return myDocument.Lines.InventoryQuantity; } set { myDocument.Lines.InventoryQuantity = value; } }
		public double Document_Lines_Factor1 { get { return myDocument.Lines.Factor1; } set { myDocument.Lines.Factor1 = value; } }
		public double Document_Lines_Factor2 { get { return myDocument.Lines.Factor2; } set { myDocument.Lines.Factor2 = value; } }
		public double Document_Lines_UnitPrice { get { return myDocument.Lines.UnitPrice; } set { myDocument.Lines.UnitPrice = value; } }
		public string Document_Lines_WarehouseCode { get { return myDocument.Lines.WarehouseCode; } set { myDocument.Lines.WarehouseCode = value; } }
		public string Document_Lines_AccountCode { get { return myDocument.Lines.AccountCode; } set { myDocument.Lines.AccountCode = value; } }
		public string Document_Lines_DistibutionRule { get { return myDocument.Lines.CostingCode; } set { myDocument.Lines.CostingCode = value; } }
		public string Document_Lines_ProjectCode { get { return myDocument.Lines.ProjectCode; } set { myDocument.Lines.ProjectCode = value; } }
		public Document_Lines_BaseTypeEnum Document_Lines_BaseType { get { return (Document_Lines_BaseTypeEnum)myDocument.Lines.BaseType; } set { myDocument.Lines.BaseType = (int)value; } }
		public int Document_Lines_BaseEntry { get { return myDocument.Lines.BaseEntry; } set { myDocument.Lines.BaseEntry = value; } }
		public int Document_Lines_BaseLine { get { return myDocument.Lines.BaseLine; } set { myDocument.Lines.BaseLine = value; } }

		public void Document_Lines_SetUserFieldValue(string fieldName, object value)
		{
			SetUserField(myDocument.Lines.UserFields, fieldName, value);
		}

		/// <summary>Opens a new line, which becomes the current one.</summary>
		public void Document_Lines_Add()
		{
			myDocument.Lines.Add();
		}

		/// <summary>Puts a batch on the current line; its position among the line's batches.</summary>
		public int Document_Lines_AddBatchNumber(string batchNumber, double quantity)
		{
			BatchNumbers batches = myDocument.Lines.BatchNumbers;
			if (batches.Count > 1 || !string.IsNullOrEmpty(batches.BatchNumber))
				batches.Add();
			batches.BatchNumber = batchNumber;
			batches.Quantity = quantity;
			return batches.Count - 1;
		}

		/// <summary>Puts a serial number on the current line; its position among the line's serial numbers.</summary>
		public int Document_Lines_AddSerialNumber(string internalSerialNumber)
		{
			SerialNumbers serials = myDocument.Lines.SerialNumbers;
			if (serials.Count > 1 || !string.IsNullOrEmpty(serials.InternalSerialNumber))
				serials.Add();
			serials.InternalSerialNumber = internalSerialNumber;
			return serials.Count - 1;
		}

		/// <summary>Takes (or puts) quantity of the current line from a bin; baseLine: the position of the line's batch or serial number, -1: none.</summary>
		public void Document_Lines_AddBinAllocation(int binAbsEntry, double quantity, int baseLine)
		{
			DocumentLinesBinAllocations bins = myDocument.Lines.BinAllocations;
			if (bins.Count > 1 || bins.BinAbsEntry != 0)
				bins.Add();
			bins.BinAbsEntry = binAbsEntry;
			bins.Quantity = quantity;
			bins.SerialAndBatchNumbersBaseLine = baseLine;
		}
		#endregion

		/// <summary>
		/// Adds the document: null when it was added (the company's GetNewObjectKey gives its DocEntry), else the DI
		/// error "description (code)", thrown instead when throwExceptionOnError.
		/// </summary>
		public string Add(bool throwExceptionOnError)
		{
			return Result(myCompany, myDocument.Add(), throwExceptionOnError);
		}

		public void Dispose()
		{
			myDocument = null;
		}

		#region Shared with the other wrappers
		internal static string Result(Company company, int resultCode, bool throwExceptionOnError)
		{
			if (resultCode == 0)
				return null;
			string error = company.GetLastErrorDescription() + " (" + company.GetLastErrorCode() + ")";
			if (throwExceptionOnError)
				throw new Exception(error);
			return error;
		}

		/// <summary>Sets a user field (U_...): true/false as Y/N, enums as numbers.</summary>
		internal static void SetUserField(UserFields userFields, string fieldName, object value)
		{
			Field field = userFields.Fields.Item(fieldName);
			if (field == null)
				throw new ArgumentException("No user field " + fieldName, "fieldName");
			if (value is bool)
				value = (bool)value ? "Y" : "N";
			else if (value is Enum)
				value = Convert.ToInt32(value);
			field.Value = value;
		}
		#endregion
	}

	/// <summary>Goods issue (also issue for production when its lines are based on production order lines).</summary>
	public class SBODIBOInventoryGenExit : SBODIBODocuments
	{
		public SBODIBOInventoryGenExit(Company company) : base(company, BoObjectTypes.oInventoryGenExit)
		{
		}
	}

	/// <summary>Goods receipt (also receipt from production when its lines are based on a production order).</summary>
	public class SBODIBOInventoryGenEntry : SBODIBODocuments
	{
		public SBODIBOInventoryGenEntry(Company company) : base(company, BoObjectTypes.oInventoryGenEntry)
		{
		}
	}

	public class SBODIBOPurchaseOrders : SBODIBODocuments
	{
		public SBODIBOPurchaseOrders(Company company) : base(company, BoObjectTypes.oPurchaseOrders)
		{
		}
	}

	public class SBODIBOPurchaseQuotation : SBODIBODocuments
	{
		public SBODIBOPurchaseQuotation(Company company) : base(company, BoObjectTypes.oPurchaseQuotations)
		{
		}
	}
}
