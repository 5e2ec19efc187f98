using BxDALforADONET;
using BxLibCore;
using static TorveRex.BxPPSBLLModule;
using BxPPSDataSets;
using BxPPSLocalization;
using Microsoft.VisualBasic.FileIO;
using System;
using System.Collections.Generic;

namespace TorveRex
{
    /// <summary>
    /// Return object for processProdOrderCSVFile
    /// </summary>
    public class CSVProdOrderHeader
    {
        /// <summary>
        /// Prod No
        /// </summary>
        public String ProdNo;

        /// <summary>
        /// Planned Qty
        /// </summary>
        public double PlannedQty;

        /// <summary>
        /// Warehouse
        /// </summary>
        public String Warehouse;

        /// <summary>
        /// Item Series
        /// </summary>
        public int ItemSeries;

        /// <summary>
        /// Due Date
        /// </summary>
        public DateTime DueDate;

        /// <summary>
        /// Sales Order
        /// </summary>
        public int SalesOrder;

        /// <summary>
        /// Customer
        /// </summary>
        public String Customer;

        /// <summary>
        /// Dist Rule
        /// </summary>
        public String DistrRule;

        /// <summary>
        /// Project
        /// </summary>
        public String Project;

        /// <summary>
        /// Allocation Strategy
        /// </summary>
        public int AllocationStrategy;

        /// <summary>
        /// Due Time
        /// </summary>
        public String DueTime;

        /// <summary>
        /// Milestone Type
        /// </summary>
        public int MileStoneType;

        /// <summary>
        /// Operation Granularity
        /// </summary>
        public double OperationGranuality;

        /// <summary>
        /// Rejected Warehouse
        /// </summary>
        public String RejectedWarehouse;
       
        /// <summary>
        /// Is Auto Roll should be YES or NO
        /// </summary>
        public String IsAutoRoll;

        /// <summary>
        /// Is Force Reallocation should be YES or NO
        /// </summary>
        public String isForceReallocation;

        /// <summary>
        /// Freetext
        /// </summary>
        public string CustomCode;

        /// <summary>
        /// Line reference for csv
        /// </summary>
        public String CsvLineReference = "";

        /// <summary>
        /// Line number in csv
        /// </summary>
        public long CsvLineNumber = 0;
    }

    /// <summary>
    /// CSV item line
    /// </summary>
    public class CSVProdOrderItemLine : CSVItemLineWithPmxResourceAndOutsource
    {
        /// <summary>
        /// Item Planned Qty
        /// </summary>
        public double Quantity;

        /// <summary>
        /// Warehouse
        /// </summary>
        public String Warehouse;

        /// <summary>
        /// Distribution Rule
        /// </summary>
        public String DistrRule;

        /// <summary>
        /// WIPAccount
        /// </summary>
        public String WIPAccount;

        /// <summary>
        /// Consignment Size
        /// </summary>
        public double ConsigSize;

        /// <summary>
        /// Drawing Pos Number
        /// </summary>
        public int DrawingPosNumber;

        /// <summary>
        /// Due Date
        /// </summary>
        public DateTime DueDate;

        /// <summary>
        /// Due Time
        /// </summary>
        public String DueTime;

        /// <summary>
        /// Issue Method
        /// </summary>
        public BxPPSDataSet.VVIssueMethodEnum IssueMethod;

        /// <summary>
        /// Is Manual Planning relevant to item lines
        /// </summary>
        public String IsManualPlanning;

        /// <summary>
        /// /Milestone Type
        /// </summary>
        public int MilestoneType;

        /// <summary>
        /// Profit Center
        /// </summary>
        public String ProfitCenter;

        /// <summary>
        /// Rejected Warehouse
        /// </summary>
        public String RejectedWarehouse;

        /// <summary>
        /// Comment
        /// </summary>
        public String Comment;
        
        /// <summary>
        /// Before Time
        /// </summary>
        public decimal BeforeTime;

        /// <summary>
        /// SafetyTime Time
        /// </summary>
        public decimal SafetyTime;

        /// <summary>
        /// Setup Time
        /// </summary>
        public decimal SetupTime;

        /// <summary>
        /// Job Time
        /// </summary>
        public decimal JobTime;

        /// <summary>
        /// Teardown Time
        /// </summary>
        public decimal TeardownTime;

        /// <summary>
        /// After Time
        /// </summary>
        public decimal AfterTime;

        /// <summary>
        /// Time Base
        /// </summary>
        public decimal TimeBase;

        /// <summary>
        /// Operation Break
        /// </summary>
        public int OperationBreak;

        /// <summary>
        /// Operation Time Uom
        /// </summary>
        public string OperationTimeUoM;

        /// <summary>
        /// Is Parallel Operation
        /// </summary>
        public bool IsParallelOperation;

        /// <summary>
        /// IsOverlappingOperation
        /// </summary>
        public bool IsOverlappingOperation;
        
        /// <summary>
        /// Max Parallel Operations
        /// </summary>
        public int MaxParallelOperations;

        /// <summary>
        /// Overlapping Quantity
        /// </summary>
        public decimal OverlappingQuantity;

        /// <summary>
        /// Allocation Window
        /// </summary>
        public decimal AllocationWindow;

        /// <summary>
        /// Allocation Window Uom
        /// </summary>
        public string AllocationWindowUoM;

        /// <summary>
        /// Min Job Quantity
        /// </summary>
        public decimal MinJobQuantity;
    }

    /// <summary>
    /// CSV production order outsource partner supply line
    /// </summary>
    public class CSVProdOrderOutsourcePartner
    {
        /// <summary>
        /// Supplier Bp code
        /// </summary>
        public String SupplierCode;

        /// <summary>
        /// Planned Quantity for Supplier gen line
        /// </summary>
        public decimal PlannedQty;

        /// <summary>
        /// Line reference for csv
        /// </summary>
        public String CsvLineReference = "";

        /// <summary>
        /// Line number in csv
        /// </summary>
        public long CsvLineNumber = 0;
    }

    /// <summary>
    /// Production Order Parsing object responses
    /// </summary>
    public class CSVProdOrder
    {
        /// <summary>
        /// Production Order Header representing the Csv Production Order Header
        /// </summary>
        public CSVProdOrderHeader ProdOrderHeader;

        /// <summary>
        /// Production Order  Lines representing the Csv Production Order Lines
        /// </summary>
        public List<CSVGeneralLine> ProdOrderLines;

        /// <summary>
        /// /Production Order DocEntry indicating identity in created production order
        /// </summary>
        public String DocEntry;

        /// <summary>
        /// Docnumber for existing productionorders
        /// </summary>
        public int DocNumber;

        /// <summary>
        /// CsvProdOrdercreator
        /// </summary>
        public CSVProdOrder()
        {
            // The line list starts empty, never null, so callers can add lines at once.
            ProdOrderLines = new List<CSVGeneralLine>();
            // DocEntry is null until a production order has been created for this object. A null
            // value therefore means no document exists yet.
            DocEntry = null;
        }
    }
}
