// Wrapper of the SAP DI API bill of materials (product tree): the header and the current line as properties.
using System;
using SAPbobsCOM;

namespace BxPPSDALModules
{
	/// <summary>
	/// A product tree of the DI API: a new one starts with one open line; the ProductTree_Lines_* members work on the
	/// current line and ProductTree_Lines_Add opens the next one. GetByKey reads a stored tree (e.g. to Remove it).
	/// </summary>
	public class SBODIBOProductTrees : IDisposable
	{
		#region Fields
		private readonly Company myCompany;
		private ProductTrees myTree;
		#endregion

		public SBODIBOProductTrees(Company company)
		{
			myCompany = company;
			myTree = (ProductTrees)company.GetBusinessObject(BoObjectTypes.oProductTrees);
		}

		#region Header
		public string TreeCode { get { return myTree.TreeCode; } set { myTree.TreeCode = value; } }
		public SBODIVVBoItemTreeTypes TreeType { get { return (SBODIVVBoItemTreeTypes)myTree.TreeType; } set { myTree.TreeType = (BoItemTreeTypes)value; } }
		public double PlanAvgProdSize { get { return myTree.PlanAvgProdSize; } set { myTree.PlanAvgProdSize = value; } }
		public double Quantity { get { return myTree.Quantity; } set { myTree.Quantity = value; } }
		public string Warehouse { get { return myTree.Warehouse; } set { myTree.Warehouse = value; } }
		public int PriceList { get { return myTree.PriceList; } set { myTree.PriceList = value; } }
		public string DistributionRule { get { return myTree.DistributionRule; } set { myTree.DistributionRule = value; } }
		public string Project { get { return myTree.Project; } set { myTree.Project = value; } }

		public void ProductTree_SetUserFieldValue(string fieldName, object value)
		{
			SBODIBODocuments.SetUserField(myTree.UserFields, fieldName, value);
		}
		#endregion

		#region Current line
		public SBODIVVBOProductionItemTypes ProductTree_Lines_ItemType { get { return (SBODIVVBOProductionItemTypes)myTree.Items.ItemType; } set { myTree.Items.ItemType = (ProductionItemType)value; } }
		public string ProductTree_Lines_ItemCode { get { return myTree.Items.ItemCode; } set { myTree.Items.ItemCode = value; } }
		public double ProductTree_Lines_Quantity { get { return myTree.Items.Quantity; } set { myTree.Items.Quantity = value; } }
		public string ProductTree_Lines_Warehouse { get { return myTree.Items.Warehouse; } set { myTree.Items.Warehouse = value; } }
		public SBODIVVBoIssueMethod ProductTree_Lines_IssueMethod { get { return (SBODIVVBoIssueMethod)myTree.Items.IssueMethod; } set { myTree.Items.IssueMethod = (BoIssueMethod)value; } }
		public int ProductTree_Lines_PriceList { get { return myTree.Items.PriceList; } set { myTree.Items.PriceList = value; } }
		public double ProductTree_Lines_UnitPrice { get { return myTree.Items.Price; } set { myTree.Items.Price = value; } }
		public string ProductTree_Lines_Comment { get { return myTree.Items.Comment; } set { myTree.Items.Comment = value; } }
		public string ProductTree_Lines_DistributionRule { get { return myTree.Items.DistributionRule; } set { myTree.Items.DistributionRule = value; } }
		public string ProductTree_Lines_WipAccount { get { return myTree.Items.WipAccount; } set { myTree.Items.WipAccount = value; } }
		public string ProductTree_Lines_LineText { get { return myTree.Items.LineText; } set { myTree.Items.LineText = value; } }

		public void ProductTree_Lines_SetUserFieldValue(string fieldName, object value)
		{
			SBODIBODocuments.SetUserField(myTree.Items.UserFields, fieldName, value);
		}

		/// <summary>Opens a new line, which becomes the current one.</summary>
		public void ProductTree_Lines_Add()
		{
			myTree.Items.Add();
		}
		#endregion

		public bool GetByKey(string treeCode)
		{
			return myTree.GetByKey(treeCode);
		}

		/// <summary>Adds the tree: null when added, else the DI error "description (code)", thrown when throwExceptionOnError.</summary>
		public string Add(bool throwExceptionOnError = true)
		{
			return SBODIBODocuments.Result(myCompany, myTree.Add(), throwExceptionOnError);
		}

		/// <summary>Deletes the tree read with GetByKey; 0 or the DI error code (the company tells the error).</summary>
		public int Remove()
		{
			return myTree.Remove();
		}

		public void Dispose()
		{
			myTree = null;
		}
	}
}
