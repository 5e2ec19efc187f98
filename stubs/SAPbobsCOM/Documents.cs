// Stand-in for the SAP Business One DI API: documents (a header table and its line table, e.g. goods issue OIGE/IGE1,
// goods receipt OIGN/IGN1) and their lines.
using System;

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

        /// <summary>Adds the document with its filled lines and gives it the next DocEntry and DocNum.</summary>
        public int Add()
        {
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
