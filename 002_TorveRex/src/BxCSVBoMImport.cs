using System.Collections.Generic;

using BxDALInterfaces;

namespace TorveRex {
    public class CSVBomHeader {
        public string ProdNo = "";                      // P C
        public string Warehouse = "";                    // P C
        public double PlanAvgProdSize = 0.0;             // P C
        public string DistrRule = "";                    // P C
        public double Quantity = 0.0;                    // P C
        public int PriceList = 0;                        // P C
        public string Project = "";                      // P C
        public string CustomCode = "";                   // P C
        public double CalcBaseQty = 0.0;                 // P C
        public string IsAutoRoll = "";                   // P C
        public string RejectedWarehouse = "";            // P C
        public int MileStoneType = 0;                    // P C
        public double OperationGranuality = 0.0;         // P C
        public int RecipeVersion = 0;                    // P C
        public string Timestamp = "";                    // P C

        /// <summary>
        /// Used to point back to the source file and line when reporting errors.
        /// </summary>
        public string CsvLineReference = "";        // Combination of CSV file name and line number
        /// <summary>
        /// This number is 1-based, so the first data line of the file is 1.
        /// </summary>
        public long CsvLineNumber = 0;              // Line Number (1-based)
    }

    public class CSVBomItemLine : CSVItemLineWithPmxResourceAndOutsource {

        public double Quantity = 0.0;                    // Q
        /// <summary>
        /// Per the comment, 0 leaves the value unset, 1 is an activity and 2 is a milestone.
        /// </summary>
        public int MilestoneType = 0;                    // Q  C    // int // optional 0, 1 = Aktivität, 2 = Meilenstein
        public int PriceList = 0;                        // Q  C

        /// <summary>
        /// Pull stays only when the CSV line is too short to have the issue method column; an empty
        /// column gives Backflush (see CSVBoMParser.ProcessItemRow).
        /// </summary>
        public BxPPSDataSets.BxPPSDataSet.VVIssueMethodEnum IssueMethod = BxPPSDataSets.BxPPSDataSet.VVIssueMethodEnum.Pull;  // Q  C    // optional 0 = M, 1 = B
        public string Comment = "";                      // Q  C    // optional
        public string Warehouse = "";                    // Q  C    // optional

        public double ConsigSize = 0.0;                  // Q  C    // optional

        public string DistrRule = "";                    // Q               // B_DistrRule            T   -   Verteilungsregel => BoM Header
        public string WIPAccount = "";                   // Q               // B_WIPAccount           T   -   Bestandskonto => BoM Header
        public string ProfitCenter = "";                 // Q               // B_ProfitCenter         T   -   Profit-Center => BoM Header
        public int DrawingPosNumber = 0;                 // Q               // B_DrawingPosNbr        T   -   Zeichnungspos.nr. => BoM Header
        public string RejectedWarehouse = "";            // Q               // B_RejectedWH           T   -   Ausschusslager => BoM Header

        /// <summary>
        /// The time fields stay as raw CSV text and must be parsed and checked when the line is
        /// imported, together with OperationTimeUoM.
        /// </summary>
        public string BeforeTime = "";
        public string SafetyTime = "";
        public string SetupTime = "";
        public string JobTime = "";
        public string TeardownTime = "";
        public string AfterTime = "";
        public string TimeBase = "";
        public string OperationBreak = "";
        public string OperationTimeUoM = "";
        public string IsParallelOperation = "";
        public string IsOverlappingOperation = "";
        public string MaxParallelOperations = "";
        public string OverlappingQuantity = "";
        public string AllocationWindow = "";
        /// <summary>
        /// This field has no initializer, so it is null rather than empty when the CSV does not set
        /// it.
        /// </summary>
        public string AllocationWindowUoM;
        public string MinJobQuantity = "";
    }

    public class CSVOutsourcePartner {

        public string SupplierCode;
        public decimal PlannedQty;
        
        /// <summary>
        /// Used to point back to the source file and line when reporting errors.
        /// </summary>
        public string CsvLineReference = "";        // Combination of CSV file name and line number
        public long CsvLineNumber = 0;              // Line Number (1-based)
    }


    // Zusammengestellte Daten aus den 2-3 Stücklistenparts
    public class CSVBoM {
        public CSVBomHeader BomHeader;
        public List<CSVGeneralLine> BomLines;

        public CSVBoM() {
            // The list is created here, so an empty bill of materials has no lines but BomLines is
            // never null.
            BomLines = new List<CSVGeneralLine>();
        }
    }
}
