// Stand-in for the SAP Business One DI API: bills of materials (product trees, OITT) and their lines (ITT1).
namespace SAPbobsCOM
{
    public class ProductTrees
    {
        private readonly SapObject myData;
        private readonly ProductTrees_Lines myItems;

        internal ProductTrees(Company company)
        {
            // a line is issued manually unless its issue method is set
            myData = new SapObject(company, "OITT", "Code", null, "ITT1", "Father", "LineNum", "Code", "IssueMethod", "M");
            myItems = new ProductTrees_Lines(myData);
        }

        public bool GetByKey(string TreeCode)
        {
            return myData.GetByKey(TreeCode);
        }

        /// <summary>Deletes the tree read with GetByKey and its lines.</summary>
        public int Remove()
        {
            return myData.Remove();
        }

        public int Add()
        {
            return myData.Add();
        }

        public int Update()
        {
            return myData.Update();
        }

        /// <summary>The components (lines) of the tree.</summary>
        public ProductTrees_Lines Items
        {
            get { return myItems; }
        }

        public UserFields UserFields
        {
            get { return myData.HeaderUserFields(); }
        }

        public string TreeCode
        {
            get { return myData.Header.Str("Code"); }
            set { myData.Header.Set("Code", value); }
        }

        public double Quantity
        {
            get { return myData.Header.Dbl("Quantity"); }
            set { myData.Header.Set("Quantity", value); }
        }

        public BoItemTreeTypes TreeType
        {
            get { return myData.Header.Code<BoItemTreeTypes>("TreeType"); }
            set { myData.Header.SetCode("TreeType", value); }
        }

        /// <summary>Planned average production size.</summary>
        public double PlanAvgProdSize
        {
            get { return myData.Header.Dbl("PlAvgSize"); }
            set { myData.Header.Set("PlAvgSize", value); }
        }

        public string Warehouse
        {
            get { return myData.Header.Str("ToWH"); }
            set { myData.Header.Set("ToWH", value); }
        }

        public int PriceList
        {
            get { return myData.Header.Int("PriceList"); }
            set { myData.Header.Set("PriceList", value); }
        }

        public string DistributionRule
        {
            get { return myData.Header.Str("OcrCode"); }
            set { myData.Header.Set("OcrCode", value); }
        }

        public string Project
        {
            get { return myData.Header.Str("Project"); }
            set { myData.Header.Set("Project", value); }
        }
    }

    /// <summary>The components of a product tree, seen through the current line.</summary>
    public class ProductTrees_Lines
    {
        private readonly SapObject myData;

        internal ProductTrees_Lines(SapObject data)
        {
            myData = data;
        }

        public int Count
        {
            get { return myData.Lines.Count; }
        }

        public void Add()
        {
            myData.AddLine();
        }

        /// <summary>Removes the current line; the following line becomes current.</summary>
        public void Delete()
        {
            myData.DeleteLine();
        }

        public UserFields UserFields
        {
            get { return myData.LineUserFields(); }
        }

        public string ItemCode
        {
            get { return myData.Line.Str("Code"); }
            set { myData.Line.Set("Code", value); }
        }

        public double Quantity
        {
            get { return myData.Line.Dbl("Quantity"); }
            set { myData.Line.Set("Quantity", value); }
        }

        public BoIssueMethod IssueMethod
        {
            get { return myData.Line.Code<BoIssueMethod>("IssueMethod"); }
            set { myData.Line.SetCode("IssueMethod", value); }
        }

        public string Warehouse
        {
            get { return myData.Line.Str("Warehouse"); }
            set { myData.Line.Set("Warehouse", value); }
        }

        /// <summary>Item, resource or text line.</summary>
        public ProductionItemType ItemType
        {
            get { return (ProductionItemType)myData.Line.Int("Type"); }
            set { myData.Line.Set("Type", (int)value); }
        }

        public int PriceList
        {
            get { return myData.Line.Int("PriceList"); }
            set { myData.Line.Set("PriceList", value); }
        }

        public double Price
        {
            get { return myData.Line.Dbl("Price"); }
            set { myData.Line.Set("Price", value); }
        }

        public string Comment
        {
            get { return myData.Line.Str("Comment"); }
            set { myData.Line.Set("Comment", value); }
        }

        public string DistributionRule
        {
            get { return myData.Line.Str("OcrCode"); }
            set { myData.Line.Set("OcrCode", value); }
        }

        public string WipAccount
        {
            get { return myData.Line.Str("WipActCode"); }
            set { myData.Line.Set("WipActCode", value); }
        }

        /// <summary>The text of a text line.</summary>
        public string LineText
        {
            get { return myData.Line.Str("LineText"); }
            set { myData.Line.Set("LineText", value); }
        }
    }
}
