using System.Collections.Generic;
using System.Linq;
using BxPPSDataSets;
using BxLibCore;
using BxDALInterfaces;
using BxPPSLocalization;

namespace TorveRex
{
    /// <summary>
    /// Bin Locations (BLs) and Serial/Batch Numbers(SBs) 
    /// </summary>
    public partial class BxPPSBLLModule : BxBLLModule
    {
        #region create records, leave transaction open
         
        /// <summary>
        /// Will return requested quantity of material, starting from preferred SBs(incl. "empty batch") and BLs 
        /// Take as much as possible.
        /// </summary>
        protected virtual void GenerateSerialBatchQuantitiesForMaterialFromUserQuery_PDC(BxIDALTransaction tx, BxPPSDataSet.PDCBookingRow booking, BxPPSDataSet.PDCMaterialQuantitiesRow matQty, BxPPSDataSet.ItemsRow item, BxPPSDataSet.PDCSerialBatchDataTable pdcSerialBatches, BxISequenceService seq)
        {
            // The PDC overloads pass no further filters and a zero extra quantity, leaving the
            // shared routine to work only from the booking and quantity row.
            GenerateSerialBatchQuantitiesForMaterialFromUserQuery(tx, booking, matQty, item, pdcSerialBatches, null, null, 0.0m, null, null, seq, null, booking.IsPmxManagedWarehouse);
        }

        /// <summary>
        /// This method will always create as many SBs as requested qty of product (incl. resulting quantity = 0 if isRejected = true)
        /// Take as much as possible.
        /// </summary>
        protected virtual void GenerateSerialBatchQuantitiesForProductFromUserQuery_PDC(BxIDALTransaction tx, BxPPSDataSet.PDCBookingRow booking, BxPPSDataSet.PDCProductQuantitiesRow prodQty, BxPPSDataSet.ItemsRow item, bool isRejected, BxPPSDataSet.PDCSerialBatchDataTable pdcSerialBatches, BxISequenceService seq)
        {
            GenerateSerialBatchQuantitiesForProductFromUserQuery(tx, booking, prodQty, item, isRejected, pdcSerialBatches, null, null, 0.0m, null, null, seq);
        }

        /// <summary>
        /// Will return requested quantity of material, starting from preferred BLs 
        /// Take as much as possible.
        /// </summary>
        protected virtual void GenerateBinLocationQuantitiesForMaterialFromUserQuery_PDC(BxIDALTransaction tx, BxPPSDataSet.PDCBookingRow booking, BxPPSDataSet.PDCMaterialQuantitiesRow matQty, BxPPSDataSet.ItemsRow item, BxPPSDataSet.PDCBinLocationDataTable pdcBinLocations, BxISequenceService seq)
        {
            GenerateBinLocationQuantitiesForMaterialFromUserQuery(tx, booking, matQty, item, pdcBinLocations, null, null, 0.0m, null, null, seq, null);
        }

        /// <summary>
        /// This method will always create as many BLs as requested qty of product (incl. resulting quantity = 0 if isRejected = true)
        /// Take as much as possible.
        /// </summary>
        protected virtual void GenerateBinLocationQuantitiesForProductFromUserQuery_PDC(BxIDALTransaction tx, BxPPSDataSet.PDCBookingRow booking, BxPPSDataSet.PDCProductQuantitiesRow prodQty, BxPPSDataSet.ItemsRow item, bool isRejected, BxPPSDataSet.PDCBinLocationDataTable pdcBinLocations, BxISequenceService seq)
        {
            GenerateBinLocationQuantitiesForProductFromUserQuery(tx, booking, prodQty, item, isRejected, pdcBinLocations, null, null, 0.0m, null, null, seq);
        }

        /// <summary>
        /// Runs the named user query and returns summed quantities keyed by bin, or by bin plus
        /// serial/batch; an empty query result gives an empty dictionary.
        /// </summary>
        protected Dictionary<string, decimal> UserQueryExecute_PDCBinLocationQuantities(BxIDALTransaction tx, string name, string queryCategory, Dictionary<string, string> parameters)
        {
            Dictionary<string, decimal> result = new Dictionary<string, decimal>();

            List<string> selectors = new List<string>();
            selectors.Add("BLNum");
            selectors.Add("SBNum");
            selectors.Add("Qty");

            List<Dictionary<string, object>> rows = UserQueryExecute(tx, name, queryCategory, selectors, parameters);

            foreach (var row in rows)
            {
                if (!row.ContainsKey("BLNum") || !row.ContainsKey("Qty"))
                {
                    continue;
                }
                var blobj = row["BLNum"];
                // Only numeric or string bin values are accepted; anything else, including DB
                // null, drops the row instead of failing the booking.
                if (!(blobj is decimal || blobj is double || blobj is int || blobj is string))
                {
                    continue;
                }
                // The bin is normalised through an int, so "7", 7 and 7.0 all produce the same
                // key.
                int bl = BxCoreUtility.ToInt(blobj);
                string binlocation = BxCoreUtility.IntToString(bl);

                // A row without an SBNum column is keyed by bin alone; a row whose SBNum is
                // present but not a string (for example a DB null) is skipped entirely rather than
                // booked to the bare bin.
                if (row.ContainsKey("SBNum"))
                {
                    var sbobj = row["SBNum"];
                    if (!(sbobj is string))
                    {
                        continue;
                    }
                    string sb = BxCoreUtility.ToString(sbobj);
                    // The separator joins bin and serial/batch into one dictionary key, so rows
                    // with the same bin but different serial/batch numbers sum separately; callers
                    // must split on this same separator.
                    binlocation = binlocation + BINLOCSERBATSEP + sb;
                }

                var qtyobj = row["Qty"];
                // String quantities are not parsed; such rows are skipped even if they hold a
                // number.
                if (!(qtyobj is decimal || qtyobj is double || qtyobj is int))
                {
                    continue;
                }
                decimal qty = BxCoreUtility.ToDecimal(qtyobj);

                // Duplicate keys from the query are summed, so a bin or bin/batch pair returned
                // twice yields one entry with the total quantity.
                if (!result.ContainsKey(binlocation)) result.Add(binlocation, qty);
                else result[binlocation] += qty;
            }
            return result;
        }
        #endregion       
    }
}
