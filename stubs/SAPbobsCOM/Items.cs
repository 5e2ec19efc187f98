// Stand-in for the SAP Business One DI API: items (OITM) and item groups (OITB).
namespace SAPbobsCOM
{
    /// <summary>
    /// Items and item groups are kept as rows of OITM, keyed by ItemCode, and OITB, keyed by
    /// Number; each property reads or writes one column of the loaded row.
    /// </summary>
    public class Items
    {
        private readonly SapObject myData;

        internal Items(Company company)
        {
            myData = new SapObject(company, "OITM", "ItemCode", null);
        }

        public bool GetByKey(string ItemCode)
        {
            return myData.GetByKey(ItemCode);
        }

        public int Add()
        {
            return myData.Add();
        }

        public int Update()
        {
            return myData.Update();
        }

        public UserFields UserFields
        {
            get { return myData.HeaderUserFields(); }
        }

        public string ItemCode
        {
            get { return myData.Header.Str("ItemCode"); }
            set { myData.Header.Set("ItemCode", value); }
        }

        public string ItemName
        {
            get { return myData.Header.Str("ItemName"); }
            set { myData.Header.Set("ItemName", value); }
        }

        public int ItemsGroupCode
        {
            get { return myData.Header.Int("ItemsGroupCode"); }
            set { myData.Header.Set("ItemsGroupCode", value); }
        }

        public BoPlanningSystem PlanningSystem
        {
            get { return myData.Header.Code<BoPlanningSystem>("PlanningSystem"); }
            set { myData.Header.SetCode("PlanningSystem", value); }
        }

        public BoProcurementMethod ProcurementMethod
        {
            get { return myData.Header.Code<BoProcurementMethod>("ProcurementMethod"); }
            set { myData.Header.SetCode("ProcurementMethod", value); }
        }

        public BoYesNoEnum ManageBatchNumbers
        {
            get { return myData.Header.Code<BoYesNoEnum>("ManageBatchNumbers"); }
            set { myData.Header.SetCode("ManageBatchNumbers", value); }
        }

        public BoIssueMethod IssueMethod
        {
            get { return myData.Header.Code<BoIssueMethod>("IssueMthd"); }
            set { myData.Header.SetCode("IssueMthd", value); }
        }

        public string InventoryUOM
        {
            get { return myData.Header.Str("InvntryUom"); }
            set { myData.Header.Set("InvntryUom", value); }
        }

        public double OrderMultiple
        {
            get { return myData.Header.Dbl("OrderMultiple"); }
            set { myData.Header.Set("OrderMultiple", value); }
        }
    }

    /// <summary>
    /// Item groups here can only be fetched and read, unlike the DI API, where ItemGroups also has
    /// Add and Update and settable properties.
    /// </summary>
    public class ItemGroups
    {
        private readonly SapObject myData;

        internal ItemGroups(Company company)
        {
            myData = new SapObject(company, "OITB", "Number", null);
        }

        public bool GetByKey(int Number)
        {
            return myData.GetByKey(Number);
        }

        public BoPlanningSystem PlanningSystem
        {
            get { return myData.Header.Code<BoPlanningSystem>("PlanningSys"); }
        }

        public BoProcurementMethod ProcurementMethod
        {
            get { return myData.Header.Code<BoProcurementMethod>("PrcrmntMtd"); }
        }
    }
}
