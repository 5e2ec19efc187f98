// Stand-in for the SAP Business One DI API: its enumerations, with the values the callers use. Where a value is a
// one-letter code of the SAP tables, the enum value is that letter.
namespace SAPbobsCOM
{
    public enum BoObjectTypes
    {
        oItems = 4,
        oOrders = 17,
        oPurchaseOrders = 22,
        oQuotations = 23,
        oItemGroups = 52,
        oInventoryGenEntry = 59,
        oInventoryGenExit = 60,
        oProductTrees = 66,
        oProductionOrders = 202,
        BoRecordset = 300,
        BoBridge = 305,
        oPurchaseQuotations = 540000006
    }

    public enum BoWfTransOpt
    {
        wf_RollBack,
        wf_Commit
    }

    public enum BoYesNoEnum
    {
        tNO = 'N',
        tYES = 'Y'
    }

    public enum BoItemTreeTypes
    {
        iProductionTree = 'P'
    }

    public enum BoIssueMethod
    {
        im_Backflush = 'B',
        im_Manual = 'M'
    }

    public enum BoFieldTypes
    {
        db_Alpha,
        db_Memo,
        db_Numeric,
        db_Date,
        db_Float
    }

    public enum BoFldSubTypes
    {
        st_None
    }

    public enum BoProductionOrderStatusEnum
    {
        boposPlanned = 'P',
        boposReleased = 'R',
        boposClosed = 'L',
        boposCancelled = 'C'
    }

    public enum BoProductionOrderTypeEnum
    {
        bopotSpecial = 'P'
    }

    /// <summary>Kind of a production order line: the SAP object type of what the line holds.</summary>
    public enum ProductionItemType
    {
        pit_Text = -18,
        pit_Item = 4,
        pit_Resource = 290
    }

    /// <summary>Planning system of an item or item group (the callers copy it from the group to the item).</summary>
    public enum BoPlanningSystem
    {
    }

    /// <summary>Procurement method of an item or item group (the callers copy it from the group to the item).</summary>
    public enum BoProcurementMethod
    {
    }
}
