// Stand-in for the SAP Business One DI API: documents (a header table and its line table, e.g. goods issue OIGE/IGE1,
// goods receipt OIGN/IGN1, purchase order OPOR/POR1, purchase quotation OPQT/PQT1) and their lines.
using System;
using System.Linq;

namespace SAPbobsCOM
{
    public class Documents
    {
        private readonly SapObject myData;
        private readonly Document_Lines myLines;

        internal Documents(Company company, string table, string lineTable)
        {
            myData = new SapObject(company, table, "DocEntry", true, lineTable, "DocEntry", "LineNum", "ItemCode");
            myLines = new Document_Lines(myData);
        }

        public bool GetByKey(int DocEntry)
        {
            return myData.GetByKey(DocEntry);
        }

        /// <summary>
        /// Adds the document with its filled lines and gives it the next DocEntry and DocNum. A line based on a
        /// production order line takes its item (and warehouse) from that line; every item must exist.
        /// </summary>
        public int Add()
        {
            Company company = myData.Company;
            foreach (SapRow line in myData.Lines.Where(l => l.Touched))
            {
                if (line.Int("BaseType") == (int)BoObjectTypes.oProductionOrders && string.IsNullOrEmpty(line.Str("ItemCode")))
                {
                    const string baseLine = " FROM \"WOR1\" WHERE \"DocEntry\" = @p0 AND \"LineNum\" = @p1";
                    line.Values["ItemCode"] = company.Scalar("SELECT \"ItemCode\"" + baseLine, line.Get("BaseEntry"), line.Get("BaseLine"));
                    if (string.IsNullOrEmpty(line.Str("WhsCode")))
                        line.Values["WhsCode"] = company.Scalar("SELECT \"wareHouse\"" + baseLine, line.Get("BaseEntry"), line.Get("BaseLine"));
                }
                string item = line.Str("ItemCode");
                if (item.Length > 0 && company.Scalar("SELECT 1 FROM \"OITM\" WHERE \"ItemCode\" = @p0", item) == null)
                    return company.SetLastError(Company.ErrInvalid, myData.LineTable + " line " + line.Int("LineNum") + ": item " + item + " does not exist");
            }
            return myData.Add();
        }

        public int Update()
        {
            return myData.Update();
        }

        public Document_Lines Lines
        {
            get { return myLines; }
        }

        public UserFields UserFields
        {
            get { return myData.HeaderUserFields(); }
        }

        public int DocEntry
        {
            get { return myData.Header.Int("DocEntry"); }
        }

        public int DocNum
        {
            get { return myData.Header.Int("DocNum"); }
        }

        public int Series
        {
            get { return myData.Header.Int("Series"); }
            set { myData.Header.Set("Series", value); }
        }

        public string CardCode
        {
            get { return myData.Header.Str("CardCode"); }
            set { myData.Header.Set("CardCode", value); }
        }

        /// <summary>tYES: the document number is given by hand, not taken from the series.</summary>
        public BoYesNoEnum HandWritten
        {
            get { return myData.Header.Code<BoYesNoEnum>("Handwrtten"); }
            set { myData.Header.SetCode("Handwrtten", value); }
        }

        public DateTime DocDueDate
        {
            get { return myData.Header.Date("DocDueDate"); }
            set { myData.Header.Set("DocDueDate", value); }
        }

        /// <summary>Required date (the DI API's spelling).</summary>
        public DateTime RequriedDate
        {
            get { return myData.Header.Date("ReqDate"); }
            set { myData.Header.Set("ReqDate", value); }
        }

        public string Project
        {
            get { return myData.Header.Str("Project"); }
            set { myData.Header.Set("Project", value); }
        }

        public DateTime DocDate
        {
            get { return myData.Header.Date("DocDate"); }
            set { myData.Header.Set("DocDate", value); }
        }

        public string Reference2
        {
            get { return myData.Header.Str("Ref2"); }
            set { myData.Header.Set("Ref2", value); }
        }

        public string Comments
        {
            get { return myData.Header.Str("Comments"); }
            set { myData.Header.Set("Comments", value); }
        }

        public string JournalMemo
        {
            get { return myData.Header.Str("JrnlMemo"); }
            set { myData.Header.Set("JrnlMemo", value); }
        }
    }

    /// <summary>The lines of a document, seen through the current line.</summary>
    public class Document_Lines
    {
        private readonly SapObject myData;

        internal Document_Lines(SapObject data)
        {
            myData = data;
        }

        public int Count
        {
            get { return myData.Lines.Count; }
        }

        public void SetCurrentLine(int LineNum)
        {
            myData.SetCurrentLine(LineNum);
        }

        public void Add()
        {
            myData.AddLine();
        }

        public UserFields UserFields
        {
            get { return myData.LineUserFields(); }
        }

        public int LineNum
        {
            get { return myData.Line.Int("LineNum"); }
        }

        public string ItemCode
        {
            get { return myData.Line.Str("ItemCode"); }
            set { myData.Line.Set("ItemCode", value); }
        }

        public double Quantity
        {
            get { return myData.Line.Dbl("Quantity"); }
            set { myData.Line.Set("Quantity", value); }
        }

        public string WarehouseCode
        {
            get { return myData.Line.Str("WhsCode"); }
            set { myData.Line.Set("WhsCode", value); }
        }

        public string AccountCode
        {
            get { return myData.Line.Str("AcctCode"); }
            set { myData.Line.Set("AcctCode", value); }
        }

        public double UnitPrice
        {
            get { return myData.Line.Dbl("Price"); }
            set { myData.Line.Set("Price", value); }
        }

        /// <summary>Distribution rule (cost centre) of the line.</summary>
        public string CostingCode
        {
            get { return myData.Line.Str("OcrCode"); }
            set { myData.Line.Set("OcrCode", value); }
        }

        public string ProjectCode
        {
            get { return myData.Line.Str("Project"); }
            set { myData.Line.Set("Project", value); }
        }

        /// <summary>Quantity in the inventory unit of the item.</summary>
        public double InventoryQuantity
        {
            get { return myData.Line.Dbl("InvQty"); }
            set { myData.Line.Set("InvQty", value); }
        }

        /// <summary>The quantity as a product of factors: setting one makes Quantity Factor1 * Factor2 (unset: 1).</summary>
        public double Factor1
        {
            get { return Factor("Factor1"); }
            set { SetFactor("Factor1", value); }
        }

        public double Factor2
        {
            get { return Factor("Factor2"); }
            set { SetFactor("Factor2", value); }
        }

        private double Factor(string column)
        {
            return myData.Line.Get(column) == null ? 1 : myData.Line.Dbl(column);
        }

        private void SetFactor(string column, double value)
        {
            myData.Line.Set(column, value);
            myData.Line.Set("Quantity", Factor("Factor1") * Factor("Factor2"));
        }

        /// <summary>Object type, key and line of the document the line is based on (e.g. 202, a production order).</summary>
        public int BaseType
        {
            get { return myData.Line.Int("BaseType"); }
            set { myData.Line.Set("BaseType", value); }
        }

        public int BaseEntry
        {
            get { return myData.Line.Int("BaseEntry"); }
            set { myData.Line.Set("BaseEntry", value); }
        }

        public int BaseLine
        {
            get { return myData.Line.Int("BaseLine"); }
            set { myData.Line.Set("BaseLine", value); }
        }
    }
}
