// The value lists of the SAP DI API wrappers, in the names the production-planning code uses.
using SAPbobsCOM;

namespace BxPPSDALModules
{
	public enum SBODIVVBoItemTreeTypes
	{
		Production = BoItemTreeTypes.iProductionTree
	}

	public enum SBODIVVBOProductionItemTypes
	{
		Item = ProductionItemType.pit_Item,
		Resource = ProductionItemType.pit_Resource,
		Text = ProductionItemType.pit_Text
	}

	public enum SBODIVVBoIssueMethod
	{
		Backflush = BoIssueMethod.im_Backflush,
		Manual = BoIssueMethod.im_Manual
	}
}
