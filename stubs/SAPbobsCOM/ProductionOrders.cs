// Stand-in for the SAP Business One DI API: production orders (OWOR) and their lines (WOR1).
using System;
using System.Linq;
using MySqlConnector;

namespace SAPbobsCOM
{
    public interface IProductionOrders
    {
        bool GetByKey(int AbsoluteEntry);
        ProductionOrders_Lines Lines { get; }
        int Update();
    }

    public interface IProductionOrders_Lines
    {
        int Count { get; }
        void SetCurrentLine(int LineNumber);
        void Add();
        int LineNumber { get; }
        string ItemNo { get; set; }
        double PlannedQuantity { get; set; }
        BoIssueMethod ProductionOrderIssueType { get; set; }
        UserFields UserFields { get; }
    }

    public class ProductionOrders : IProductionOrders
    {
        private readonly SapObject myData;
        private readonly ProductionOrders_Lines myLines;

        /// <summary>A new order is planned; its lines hold items unless told otherwise.</summary>
        internal ProductionOrders(Company company)
        {
            myData = new SapObject(company, "OWOR", "DocEntry", "DocNum", "WOR1", "DocEntry", "LineNum", "ItemCode", "ItemType", (int)ProductionItemType.pit_Item);
            myData.Header.Values["Status"] = "P";
            myLines = new ProductionOrders_Lines(myData);
        }

        public bool GetByKey(int AbsoluteEntry)
        {
            return myData.GetByKey(AbsoluteEntry);
        }

        public int Add()
        {
            if (!myData.Lines.Any(l => l.Touched))
                CopyBoMLines();
            NumberLines();
            return myData.Add();
        }

        /// <summary>As SAP does for an order added without lines: the product's BoM lines, their quantity per BoM unit times the order's.</summary>
        private void CopyBoMLines()
        {
            myData.Lines.Clear();
            using (MySqlCommand command = myData.Company.Command("SELECT l.\"Code\", l.\"Quantity\" / t.\"Quantity\", l.\"Warehouse\", l.\"IssueMethod\", l.\"Type\" FROM \"ITT1\" l" +
                " JOIN \"OITT\" t ON t.\"Code\" = l.\"Father\" WHERE l.\"Father\" = @p0 ORDER BY l.\"LineNum\"", ItemNo))
            using (MySqlDataReader reader = command.ExecuteReader())
                while (reader.Read())
                {
                    myData.AddLine();
                    myData.Line.Set("ItemCode", reader.GetValue(0));
                    myData.Line.Set("BaseQuantity", reader.GetValue(1));
                    myData.Line.Set("PlannedQty", Convert.ToDouble(reader.GetValue(1)) * PlannedQuantity);
                    myData.Line.Set("Warehouse", reader.GetValue(2));
                    myData.Line.Set("ProductionOrderIssueType", reader.GetValue(3));
                    myData.Line.Set("ItemType", reader.GetValue(4));
                }
            if (myData.Lines.Count == 0) myData.AddLine();
        }

        public int Update()
        {
            NumberLines();
            return myData.Update();
        }

        /// <summary>As SAP does: the lines' visual order is their position; a line given only its base quantity plans it times the order's.</summary>
        private void NumberLines()
        {
            for (int i = 0; i < myData.Lines.Count; i++)
            {
                SapRow line = myData.Lines[i];
                line.Values["VisOrder"] = i;
                if (line.Get("PlannedQty") == null && line.Get("BaseQuantity") != null)
                    line.Values["PlannedQty"] = line.Dbl("BaseQuantity") * PlannedQuantity;
            }
        }

        public int Cancel()
        {
            // This stub sets the status to cancelled in any state and saves. SAP Business One
            // refuses to cancel an order that is already closed or cancelled and returns an error
            // code instead.
            myData.Header.SetCode("Status", BoProductionOrderStatusEnum.boposCancelled);
            return myData.Update();
        }

        public ProductionOrders_Lines Lines
        {
            get { return myLines; }
        }

        public UserFields UserFields
        {
            get { return myData.HeaderUserFields(); }
        }

        public string ItemNo
        {
            get { return myData.Header.Str("ItemCode"); }
            set { myData.Header.Set("ItemCode", value); }
        }

        public BoProductionOrderStatusEnum ProductionOrderStatus
        {
            get { return myData.Header.Code<BoProductionOrderStatusEnum>("Status"); }
            set { myData.Header.SetCode("Status", value); }
        }

        public BoProductionOrderTypeEnum ProductionOrderType
        {
            get { return myData.Header.Code<BoProductionOrderTypeEnum>("Type"); }
            set { myData.Header.SetCode("Type", value); }
        }

        public double PlannedQuantity
        {
            get { return myData.Header.Dbl("PlannedQty"); }
            set { myData.Header.Set("PlannedQty", value); }
        }

        public string Warehouse
        {
            get { return myData.Header.Str("Warehouse"); }
            set { myData.Header.Set("Warehouse", value); }
        }

        public int Series
        {
            get { return myData.Header.Int("Series"); }
            set { myData.Header.Set("Series", value); }
        }

        public System.DateTime DueDate
        {
            get { return myData.Header.Date("DueDate"); }
            set { myData.Header.Set("DueDate", value); }
        }

        public string CustomerCode
        {
            get { return myData.Header.Str("CardCode"); }
            set { myData.Header.Set("CardCode", value); }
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

        public int ProductionOrderOriginEntry
        {
            get { return myData.Header.Int("OriginAbs"); }
            set { myData.Header.Set("OriginAbs", value); }
        }
    }

    /// <summary>The lines of a production order, seen through the current line.</summary>
    public class ProductionOrders_Lines : IProductionOrders_Lines
    {
        private readonly SapObject myData;

        internal ProductionOrders_Lines(SapObject data)
        {
            myData = data;
        }

        public int Count
        {
            get { return myData.Lines.Count; }
        }

        public void SetCurrentLine(int LineNumber)
        {
            myData.SetCurrentLine(LineNumber);
        }

        public void Add()
        {
            myData.AddLine();
        }

        public UserFields UserFields
        {
            get { return myData.LineUserFields(); }
        }

        public int LineNumber
        {
            get { return myData.Line.Int("LineNum"); }
        }

        public ProductionItemType ItemType
        {
            get { return (ProductionItemType)myData.Line.Int("ItemType"); }
            set { myData.Line.Set("ItemType", (int)value); }
        }

        public string ItemNo
        {
            get { return myData.Line.Str("ItemCode"); }
            set { myData.Line.Set("ItemCode", value); }
        }

        public double BaseQuantity
        {
            get { return myData.Line.Dbl("BaseQuantity"); }
            set { myData.Line.Set("BaseQuantity", value); }
        }

        public double PlannedQuantity
        {
            get { return myData.Line.Dbl("PlannedQty"); }
            set { myData.Line.Set("PlannedQty", value); }
        }

        public string Warehouse
        {
            get { return myData.Line.Str("Warehouse"); }
            set { myData.Line.Set("Warehouse", value); }
        }

        public string DistributionRule
        {
            get { return myData.Line.Str("DistributionRule"); }
            set { myData.Line.Set("DistributionRule", value); }
        }

        public string WipAccount
        {
            get { return myData.Line.Str("WipActCode"); }
            set { myData.Line.Set("WipActCode", value); }
        }

        public BoIssueMethod ProductionOrderIssueType
        {
            get { return myData.Line.Code<BoIssueMethod>("ProductionOrderIssueType"); }
            set { myData.Line.SetCode("ProductionOrderIssueType", value); }
        }

        public string LineText
        {
            get { return myData.Line.Str("LineText"); }
            set { myData.Line.Set("LineText", value); }
        }
    }
}
