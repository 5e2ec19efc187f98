/*
 * Holds parsed CSV rows as plain data. A shared base records the line type, a reference and the
 * source line number. An item base adds row type and item code. Concrete classes carry text,
 * resource, or item fields with work-center and outsourcing details.
 */
using System.Collections.Generic;
using BxPPSDataSets;


namespace TorveRex
{
    #region CsvLine

    public abstract class CSVGeneralLine
    {
        /// <summary>
        /// Every line starts as ImporterUtility.ITEMTYPE until a reader assigns another type.
        /// </summary>
        public char LineType = ImporterUtility.ITEMTYPE;
        public string CsvLineReference = "";
        public long CsvLineNumber = 0;

    }

    public abstract class CSVGeneralItemLine : CSVGeneralLine
    {
        public int RowType;
        public string ItemCode;
    }

    public class CSVTextLine : CSVGeneralLine
    {
        public string Text;

        public CSVTextLine()
        {
        }
    }
    public class CSVResourceLine : CSVGeneralLine
    {
        public string ResourceCode;
        public double Quantity;
        public string Warehouse;
        public double UnitPrice;
        public string Comment;
        public string DistrRule;
        public string WIPAccount;
        /// <summary>
        /// Resource lines default to backflush issue when the CSV sets no method.
        /// </summary>
        public BxPPSDataSet.VVIssueMethodEnum IssueMethod = BxPPSDataSet.VVIssueMethodEnum.Backflush;
    }

    public class CSVItemLineWithPmxResourceAndOutsource : CSVGeneralItemLine
    {
        public string Feature;
        public bool IsMandatoryWorkCenter;
        public string PreferredWorkCenter;
        public decimal InHouseQty;
        public bool IsOutSourced = false;
        public int OutsourceLeadTime;
        public string OutsourcingUOM;
        public decimal ItemsPerOutsourcingUnit;
        public List<CSVOutsourcePartner> OutsourcePartners;

        public CSVItemLineWithPmxResourceAndOutsource()
        {
            // Built here so a new instance can take added partners without a null check.
            this.OutsourcePartners =
                new List<CSVOutsourcePartner>();
        }
    }
    #endregion
}
