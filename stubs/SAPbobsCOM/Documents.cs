// Stand-in for the SAP Business One DI API: documents (a header table and its line table, e.g. goods issue OIGE/IGE1,
// goods receipt OIGN/IGN1, purchase order OPOR/POR1, purchase quotation OPQT/PQT1) and their lines, with the batches,
// serial numbers and bin allocations of a line.
using System;
using System.Collections.Generic;
using System.Linq;

namespace SAPbobsCOM
{
    public class Documents
    {
        /// <summary>The fields named in the database (as the typed tables name them) other than in SAP: table.field -> column.</summary>
        private static readonly Dictionary<string, string> myColumns = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "OIGE.DocNum", "DocumentNumber" }, { "POR1.Price", "UnitPrice" },
            { "IGE1.WhsCode", "WarehouseCode" }, { "IGE1.AcctCode", "AccountCode" }, { "IGE1.OcrCode", "DistributionRule" },
            { "IGE1.BaseType", "BaseDocumentType" }, { "IGE1.BaseEntry", "BaseDocumentKey" }, { "IGE1.BaseLine", "BaseRow" },
            { "IGN1.WhsCode", "WarehouseCode" }, { "IGN1.AcctCode", "AccountCode" },
            { "IGN1.BaseType", "BaseDocumentType" }, { "IGN1.BaseEntry", "BaseDocumentKey" }, { "IGN1.BaseLine", "BaseRow" }
        };

        private readonly SapObject myData;
        private readonly Document_Lines myLines;

        internal Documents(Company company, string table, string lineTable)
        {
            myData = new SapObject(company, table, "DocEntry", Column(table, "DocNum"), lineTable, "DocEntry", "LineNum", "ItemCode");
            myLines = new Document_Lines(myData);
        }

        /// <summary>The column of the SAP field in the table.</summary>
        internal static string Column(string table, string field)
        {
            string column;
            return myColumns.TryGetValue(table + "." + field, out column) ? column : field;
        }

        public bool GetByKey(int DocEntry)
        {
            return myData.GetByKey(DocEntry);
        }

        /// <summary>
        /// Adds the document with its filled lines and gives it the next DocEntry and DocNum. A line based on a
        /// production order line takes its item (and warehouse) from that line; every item must exist. A goods issue or
        /// receipt moves the stock of its lines' items in their warehouses (OITW), writes the batches (IBT1) and serial
        /// numbers (SRI1) of its lines, Direction 1 out and 0 in, and moves the quantities of the bins of its bin
        /// allocations (OIBQ and, for a batch or serial number, OBBQ/OSBQ). A line based on a production order line
        /// raises (issue) or lowers (receipt) that line's IssuedQty; a receipt of the order's product raises its
        /// CompletedQuantity. Each line writes its row of the warehouse journal (OINM), priced at the line's price, else
        /// the item's average price in the warehouse.
        /// </summary>
        public int Add()
        {
            Company company = myData.Company;
            string lines = myData.LineTable, baseEntry = Column(lines, "BaseEntry"), baseLine = Column(lines, "BaseLine"), whs = Column(lines, "WhsCode");
            foreach (SapRow line in myData.Lines.Where(l => l.Touched))
            {
                if (line.Int(Column(lines, "BaseType")) == (int)BoObjectTypes.oProductionOrders && string.IsNullOrEmpty(line.Str("ItemCode")))
                {
                    const string orderLine = " FROM \"WOR1\" WHERE \"DocEntry\" = @p0 AND \"LineNum\" = @p1";
                    line.Values["ItemCode"] = company.Scalar("SELECT \"ItemCode\"" + orderLine, line.Get(baseEntry), line.Get(baseLine));
                    if (string.IsNullOrEmpty(line.Str(whs)))
                        line.Values[whs] = company.Scalar("SELECT \"Warehouse\"" + orderLine, line.Get(baseEntry), line.Get(baseLine));
                }
                string item = line.Str("ItemCode");
                if (item.Length > 0 && company.Scalar("SELECT 1 FROM \"OITM\" WHERE \"ItemCode\" = @p0", item) == null)
                    return company.SetLastError(Company.ErrInvalid, lines + " line " + line.Int("LineNum") + ": item " + item + " does not exist");
            }
            return myData.Add(WriteStock);
        }

        private void WriteStock()
        {
            int sign = myData.Table == "OIGE" ? -1 : myData.Table == "OIGN" ? 1 : 0;
            if (sign == 0) return;
            Company company = myData.Company;
            foreach (SapRow line in myData.Lines.Where(l => l.Touched))
            {
                object item = line.Get("ItemCode"), warehouse = line.Get(Column(myData.LineTable, "WhsCode"));
                object[] baseKey = { (int)(sign < 0 ? BoObjectTypes.oInventoryGenExit : BoObjectTypes.oInventoryGenEntry), myData.Header.Get("DocEntry"), line.Get("LineNum"), sign < 0 ? 1 : 0 };
                if (item != null && warehouse != null)
                    company.Execute("INSERT INTO \"OITW\" (\"ItemCode\", \"WhsCode\", \"InStock\") VALUES (@p0, @p1, @p2) ON DUPLICATE KEY UPDATE \"InStock\" = COALESCE(\"InStock\", 0) + @p2",
                        item, warehouse, sign * line.Dbl("Quantity"));
                bool onOrder = line.Int(Column(myData.LineTable, "BaseType")) == (int)BoObjectTypes.oProductionOrders;
                object order = line.Get(Column(myData.LineTable, "BaseEntry")), orderLine = line.Get(Column(myData.LineTable, "BaseLine"));
                if (onOrder && orderLine != null)
                    company.Execute("UPDATE \"WOR1\" SET \"IssuedQty\" = COALESCE(\"IssuedQty\", 0) - @p0 WHERE \"DocEntry\" = @p1 AND \"LineNum\" = @p2", sign * line.Dbl("Quantity"), order, orderLine);
                else if (onOrder && sign > 0)
                    company.Execute("UPDATE \"OWOR\" SET \"CompletedQuantity\" = COALESCE(\"CompletedQuantity\", 0) + @p0 WHERE \"DocEntry\" = @p1 AND \"ItemCode\" = @p2", line.Dbl("Quantity"), order, item);
                // the warehouse journal: one row a line, applied to the order's line (component, C) or product (P)
                object transNum = company.Scalar("SELECT COALESCE(MAX(CAST(\"TransNum\" AS INT)), 0) + 1 FROM \"OINM\" FOR UPDATE");
                company.Execute("INSERT INTO \"OINM\" (\"TransNum\", \"TransType\", \"CreatedBy\", \"DocLineNum\", \"DocDate\", \"Ref2\", \"ItemCode\", \"Warehouse\"," +
                    " \"InQty\", \"OutQty\", \"Price\", \"AppliedObjectAbsEntry\", \"AppliedObjectLineNum\", \"AppliedObject\", \"AppliedObjectType\")" +
                    " VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8, @p9, COALESCE(@p10, (SELECT \"AveragePrice\" FROM \"OITW\" WHERE \"ItemCode\" = @p6 AND \"WhsCode\" = @p7), 0), @p11, @p12, @p13, @p14)",
                    transNum, baseKey[0], baseKey[1], baseKey[2], myData.Header.Get("DocDate"), myData.Header.Get("Ref2"), item, warehouse,
                    sign > 0 ? line.Dbl("Quantity") : 0, sign < 0 ? line.Dbl("Quantity") : 0, line.Get(Column(myData.LineTable, "Price")),
                    onOrder ? order : null, onOrder ? orderLine : null, onOrder ? (object)(int)BoObjectTypes.oProductionOrders : null, onOrder ? (orderLine != null ? "C" : "P") : null);
                List<SapRow> batches = myLines.BatchesOf(line).Filled(), serials = myLines.SerialsOf(line).Filled();
                foreach (SapRow batch in batches)
                    company.Execute("INSERT INTO \"IBT1\" (\"ItemCode\", \"BatchNum\", \"WhsCode\", \"BaseType\", \"BaseEntry\", \"BaseLinNum\", \"Direction\", \"Quantity\")" +
                        " VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7)", new[] { item, batch.Get("BatchNum"), warehouse }.Concat(baseKey).Concat(new[] { batch.Get("Quantity") }).ToArray());
                foreach (SapRow serial in serials)
                    company.Execute("INSERT INTO \"SRI1\" (\"ItemCode\", \"IntrSerial\", \"WhsCode\", \"BaseType\", \"BaseEntry\", \"BaseLinNum\", \"Direction\")" +
                        " VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6)", new[] { item, serial.Get("IntrSerial"), warehouse }.Concat(baseKey).ToArray());
                // the base line of an allocation is the position of its batch, or of its serial number when the line has no batches
                List<SapRow> numbers = batches.Count > 0 ? batches : serials;
                foreach (SapRow bin in myLines.BinsOf(line).Filled())
                {
                    const string add = " ON DUPLICATE KEY UPDATE \"OnHandQty\" = \"OnHandQty\" + @p3";
                    double quantity = sign * bin.Dbl("Quantity");
                    company.Execute("INSERT INTO \"OIBQ\" (\"ItemCode\", \"WhsCode\", \"BinAbs\", \"OnHandQty\") VALUES (@p0, @p1, @p2, @p3)" + add, item, warehouse, bin.Get("BinAbs"), quantity);
                    int baseLine = bin.Get("BaseLine") == null ? -1 : bin.Int("BaseLine");
                    if (baseLine >= 0 && baseLine < numbers.Count)
                        company.Execute("INSERT INTO \"" + (batches.Count > 0 ? "OBBQ" : "OSBQ") + "\" (\"ItemCode\", \"WhsCode\", \"BinAbs\", \"OnHandQty\", \"DistNumber\") VALUES (@p0, @p1, @p2, @p3, @p4)" + add,
                            item, warehouse, bin.Get("BinAbs"), quantity, numbers[baseLine].Get(batches.Count > 0 ? "BatchNum" : "IntrSerial"));
                }
            }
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
            get { return myData.Header.Int(myData.Number); }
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
        private readonly Dictionary<SapRow, BatchNumbers> myBatches = new Dictionary<SapRow, BatchNumbers>();
        private readonly Dictionary<SapRow, SerialNumbers> mySerials = new Dictionary<SapRow, SerialNumbers>();
        private readonly Dictionary<SapRow, DocumentLinesBinAllocations> myBins = new Dictionary<SapRow, DocumentLinesBinAllocations>();

        internal Document_Lines(SapObject data)
        {
            myData = data;
        }

        private string Column(string field)
        {
            return Documents.Column(myData.LineTable, field);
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

        /// <summary>The batches of the current line.</summary>
        public BatchNumbers BatchNumbers
        {
            get { return BatchesOf(myData.Line); }
        }

        /// <summary>The serial numbers of the current line.</summary>
        public SerialNumbers SerialNumbers
        {
            get { return SerialsOf(myData.Line); }
        }

        /// <summary>The bins the current line takes its quantities from (or puts them in).</summary>
        public DocumentLinesBinAllocations BinAllocations
        {
            get { return BinsOf(myData.Line); }
        }

        internal BatchNumbers BatchesOf(SapRow line)
        {
            BatchNumbers rows;
            if (!myBatches.TryGetValue(line, out rows)) myBatches.Add(line, rows = new BatchNumbers());
            return rows;
        }

        internal SerialNumbers SerialsOf(SapRow line)
        {
            SerialNumbers rows;
            if (!mySerials.TryGetValue(line, out rows)) mySerials.Add(line, rows = new SerialNumbers());
            return rows;
        }

        internal DocumentLinesBinAllocations BinsOf(SapRow line)
        {
            DocumentLinesBinAllocations rows;
            if (!myBins.TryGetValue(line, out rows)) myBins.Add(line, rows = new DocumentLinesBinAllocations());
            return rows;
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
            get { return myData.Line.Str(Column("WhsCode")); }
            set { myData.Line.Set(Column("WhsCode"), value); }
        }

        public string AccountCode
        {
            get { return myData.Line.Str(Column("AcctCode")); }
            set { myData.Line.Set(Column("AcctCode"), value); }
        }

        public double UnitPrice
        {
            get { return myData.Line.Dbl(Column("Price")); }
            set { myData.Line.Set(Column("Price"), value); }
        }

        /// <summary>Distribution rule (cost centre) of the line.</summary>
        public string CostingCode
        {
            get { return myData.Line.Str(Column("OcrCode")); }
            set { myData.Line.Set(Column("OcrCode"), value); }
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
            get { return myData.Line.Int(Column("BaseType")); }
            set { myData.Line.Set(Column("BaseType"), value); }
        }

        public int BaseEntry
        {
            get { return myData.Line.Int(Column("BaseEntry")); }
            set { myData.Line.Set(Column("BaseEntry"), value); }
        }

        public int BaseLine
        {
            get { return myData.Line.Int(Column("BaseLine")); }
            set { myData.Line.Set(Column("BaseLine"), value); }
        }
    }

    /// <summary>
    /// Rows that belong to one document line, seen through the current one: the first is open from the start, Add
    /// opens the next; rows left empty are not written.
    /// </summary>
    public abstract class LineSubRows
    {
        private readonly List<SapRow> myRows = new List<SapRow> { new SapRow() };
        private int myCurrent;

        public int Count
        {
            get { return myRows.Count; }
        }

        public void SetCurrentLine(int LineNum)
        {
            if (LineNum < 0 || LineNum >= myRows.Count) throw new ArgumentOutOfRangeException("LineNum");
            myCurrent = LineNum;
        }

        public void Add()
        {
            myRows.Add(new SapRow());
            myCurrent = myRows.Count - 1;
        }

        internal SapRow Row
        {
            get { return myRows[myCurrent]; }
        }

        internal List<SapRow> Filled()
        {
            return myRows.Where(r => r.Touched).ToList();
        }
    }

    public class BatchNumbers : LineSubRows
    {
        public string BatchNumber
        {
            get { return Row.Str("BatchNum"); }
            set { Row.Set("BatchNum", value); }
        }

        public double Quantity
        {
            get { return Row.Dbl("Quantity"); }
            set { Row.Set("Quantity", value); }
        }
    }

    public class SerialNumbers : LineSubRows
    {
        public string InternalSerialNumber
        {
            get { return Row.Str("IntrSerial"); }
            set { Row.Set("IntrSerial", value); }
        }
    }

    public class DocumentLinesBinAllocations : LineSubRows
    {
        /// <summary>The bin (OBIN.AbsEntry).</summary>
        public int BinAbsEntry
        {
            get { return Row.Int("BinAbs"); }
            set { Row.Set("BinAbs", value); }
        }

        public double Quantity
        {
            get { return Row.Dbl("Quantity"); }
            set { Row.Set("Quantity", value); }
        }

        /// <summary>The position of the line's batch or serial number that the allocation holds; -1 (unset): none.</summary>
        public int SerialAndBatchNumbersBaseLine
        {
            get { return Row.Get("BaseLine") == null ? -1 : Row.Int("BaseLine"); }
            set { Row.Set("BaseLine", value); }
        }
    }
}
