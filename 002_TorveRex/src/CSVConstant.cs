/*
 * Defines the shapes used when reading a delimited bill-of-materials file. CSVConstant holds
 * record-type letters and per-record field limits, and CSVBomLine holds one parsed line with typed
 * and text fields. CSVBoMOutsourcePartner entries hang off a line through its OutsourcePartners
 * list, and both line classes keep the source text and line number so a value can be traced back
 * to its input.
 */
using System.Collections.Generic;
using System.Security.Cryptography;
using BxDALInterfaces;
using BxPPSDataSets;

namespace TorveRex
{
    public class CSVConstant
    {
        public const char HEADERTYPE = 'H';
        public const char ITEMTYPE = 'I';
        public const char SUPPLIERTYPE = 'S';

        /// <summary>
        /// The upper limits differ by record kind, from 3 values for a supplier record up to 39 for
        /// an operation record.
        /// </summary>
        public const int CSV_MIN_FIELDS = 2;
        public const int CSV_MAX_FIELDS_IN_HEADER = 16;
        public const int CSV_MAX_FIELDS_IN_MATERIAL = 15;
        public const int CSV_MAX_FIELDS_IN_OPERATION = 39;
        public const int CSV_MAX_FIELDS_IN_OTHERS = 15;
        public const int CSV_MAX_FIELDS_IN_SUPPLIER = 3;
    }

    public class CSVBomLine
    {
        public int LineType;
        public string ItemCode = "";
        public string Warehouse = "";
        public double Quantity = 0;
        /// <summary>
        /// default() gives the enum's zero value, which is not necessarily one of its named
        /// members.
        /// </summary>
        public BxPPSDataSet.VVIssueMethodEnum IssueMethod = default(BxPPSDataSet.VVIssueMethodEnum);
        public int MilestoneType = 0;
        public int PriceList = 0;
        public double ConsigSize = 0;
        public string Comment = "";
        public string DistrRule = "";
        public int DrawingPosNumber = 0;
        public string WIPAccount = "";
        public string ProfitCenter = "";
        public string RejectedWarehouse = "";
        /// <summary>
        /// Timing and scheduling values are kept as raw text rather than numbers, so any conversion
        /// happens outside this class.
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
        /// This field has no initializer, so unlike the surrounding strings it starts as null.
        /// </summary>
        public string AllocationWindowUoM;
        public string MinJobQuantity = "";
        public string Feature = "";

        // Work Center related fields
        public string IsMandatoryWorkCenter = "";
        public string PreferredWorkCenter = "";

        // Outsource related fields
        public bool IsOutSourced = false;
        public decimal InHouseQty = 0;
        public int OutsourceLeadTime;
        /// <summary>
        /// Like the lead time and units field beside it, this has no initializer and starts at its
        /// type's default.
        /// </summary>
        public string OutsourcingUOM;
        public decimal ItemsPerOutsourcingUnit;
        public List<CSVBoMOutsourcePartner> OutsourcePartners;

        // For recall
        public string CsvLineReference = "";
        public long CsvLineNumber = 0;

        public CSVBomLine()
        {
            // Created here so partner entries can be added straight after construction without a
            // null check.
            OutsourcePartners = new List<CSVBoMOutsourcePartner>();
        }
    }

    public class CSVBoMOutsourcePartner
    {
        public string SupplierCode;
        public decimal PlannedQty;

        // For recall
        public string CsvLineReference = "";
        public long CsvLineNumber = 0;
    }
}
