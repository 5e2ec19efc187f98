using System;
using System.Collections.Generic;
using System.Linq;
using SAPbobsCOM;
using BxLibCore;
using BxDALInterfaces;
using ObneTecDataSet = BxPPSDataSets.BxPPSDataSet;
using ObneTecDataObjectSet = BxPPSDataSets.DataObjects.BxPPSDataObjectSet;
using BxPPSDALModules;

namespace TorveRex {
    public partial class BxPPSBLLModule : BxBLLModule {

        /// <summary>
        /// Used to calculate DurationFirstToLast and StartDeadline of a release.
        /// </summary>
        protected partial class AmountDictionary : BxSortedDictionary<DateTime, decimal> {

            /// <summary>
            /// Returns dates where negative amounts are allocated.
            /// </summary>
            /// <returns>BxDictionary with the start of each negative period as key and its end (the next date) as value.</returns>
            public virtual BxDictionary<DateTime, DateTime> GetNegativeAmountDates() {
                
                // Each key in the result is the start of a period whose amount is negative, mapped
                // to the next key, which is where that period ends.
                BxDictionary<DateTime, DateTime> result = new BxDictionary<DateTime,DateTime>();
                
                // DateTime.MaxValue marks "no previous key yet", so the first key only starts a
                // period and yields no entry by itself.
                DateTime lastKey = DateTime.MaxValue;

                foreach (DateTime key in base.Keys) {
                    // The amount stored at a key holds from that key up to the next one, so a
                    // period can only be closed once its successor is seen.
                    if (lastKey != DateTime.MaxValue) {
                        decimal val = base[lastKey];
                        if (val < 0.0m) {
                            // The last key never becomes a period start, because it has no
                            // following key to end it.
                            result.Add(lastKey, key);

                        }
                    }
                    lastKey = key;
                }
                return result;
            }

            /// <summary>
            /// Returns all amounts as a sorted dictionary (SortedDictionary(&lt;PDCStartDT, PDCEndDT(Exclusive)&gt;, Amount)
            /// </summary>
            /// <returns></returns>
            public virtual BxDictionary<KeyValuePair<DateTime, DateTime>, decimal> GetAllAmounts() {
                // Keys come in ascending order, so each pair is (start, next start) and the end is
                // exclusive; fewer than two keys give an empty result.
                BxDictionary<KeyValuePair<DateTime, DateTime>, decimal> result = new BxDictionary<KeyValuePair<DateTime,DateTime>,decimal>();
                DateTime lastKey = DateTime.MaxValue;

                foreach (DateTime key in base.Keys) {
                    if (lastKey != DateTime.MaxValue) {
                        decimal val = base[lastKey];
                        result.Add(new KeyValuePair<DateTime, DateTime>(lastKey, key), val);

                    }
                    lastKey = key;
                }
                return result;
            }

            /// <summary>
            /// Books an allocation as a step: the amount is subtracted from the allocation's start
            /// onward and added back at its end, so later periods are unaffected.
            /// </summary>
            public virtual void AddAllocation(ObneTecDataSet.ResourceAllocationRow alloc) {
                DateTime myFrom;
                DateTime myTo;

                //Forward: FromDate -> ToDate, if allocation is in backward planning, swap dates:

                if (myIsForward) {
                    myFrom = alloc.FromDateTimeTrans;
                    myTo = alloc.ToDateTimeTrans;
                }
                else {
                    // In backward planning the transaction dates run in reverse, so the swap lets
                    // the subtraction begin at the earlier point in time.
                    myFrom = alloc.ToDateTimeTrans;
                    myTo = alloc.FromDateTimeTrans;
                }
                List<DateTime> myGreaterKeys = new List<DateTime>();

                // Keys are collected first because changing values while enumerating the
                // dictionary's keys would invalidate the enumerator.
                foreach (DateTime key in base.Keys) {
                    // The range test uses the unswapped dates, so in backward planning it relies
                    // on FromDateTimeTrans being the earlier date.
                    if ((key >= alloc.FromDateTimeTrans) && (key <= alloc.ToDateTimeTrans)) {
                        myGreaterKeys.Add(key);
                    }
                }
                foreach (DateTime dt in myGreaterKeys) {
                    this[dt] = this[dt] - alloc.Amount;
                }
                if (!base.ContainsKey(myFrom)) {

                    // A new breakpoint takes the amount that was in force just before it, minus
                    // this allocation; for example, 10 before and an allocation of 4 gives 6.
                    decimal myAmountMinus = this[GetPreviousDateTime(myFrom)] - alloc.Amount;

                    Add(myFrom, myAmountMinus);
                }
                // The end point gets the amount back, which restores the level that held before
                // the allocation began.
                if (!base.ContainsKey(myTo)) {

                    // Adding back the signed amount reverses the subtraction at the start, so the
                    // step closes exactly.
                    decimal myAmountPlus = this[GetPreviousDateTime(myTo)] + alloc.Amount;
                    Add(myTo, myAmountPlus);
                }
                else {
                    this[myTo] = this[myTo] + alloc.Amount;
                }
            }            
        }

        /// <summary>
        /// Holds the relevant meta data for a SAP field to be used in the meta data string.
        /// </summary>
        public class SAPFieldMetaData {
            public string Table;
            public string Field;
            public string Description;
            public BxValidValues ValidValues;
            public int EditSize;
        }

        /// <summary>
        /// Just a string (or object) data structure with keys and values. Keys correspond to the CSV file layout and therefore match the headers
        /// of the CSV Bill of Material Export Template.
        /// </summary>
        public class Recipe_BoMLine {
            public string ItemCode;
            public double Quantity;
            public BoIssueMethod IssueMethod;
            public Dictionary<string, object> UserFields = new Dictionary<string, object>();
        }

        public class UserQuery_Recipe_AfterReleaseToBoM_Result {
            public decimal BoMQuantity;
            public string PackageOperationItemCode;
            public decimal PackageOperationQuantity;
            public string PackageOperationWarehouse;
            public decimal PackageOperationAfterTime;
        }

        /// <summary>
        /// Collects the data for a low-noise extrapolation from the quantities received so far from the current productionorder.
        /// </summary>
        protected class DelayPrognosisDataCollector {

            /// <summary>
            /// Reference time for the "FromNow" delays and expected end dates.
            /// </summary>
            public DateTime NowDateTime;

            public decimal CompletedPDCQuantityUpToNow;
            public decimal RealPDCPerformance;

            public decimal PlannedPDCDelayFromLastPDC;
            public decimal RealPDCDelayFromLastPDC;
            public decimal PlannedPDCDelayFromNow;
            public decimal RealPDCDelayFromNow;

            public DateTime ExpectedEndDateTimeFromLastPDCWithPlannedPerformance;
            public DateTime ExpectedEndDateTimeFromNowWithPlannedPerformance;
            public DateTime ExpectedEndDateTimeFromLastPDCWithRealPerformance;
            public DateTime ExpectedEndDateTimeFromNowWithRealPerformance;
            public ObneTecDataSet.PDCBookingRow LastPDCBooking;

            public decimal TotalOrderedQuantity;
            public decimal TotalReceivedQuantity;

            public DelayPrognosisDataCollector(DateTime nowDateTime) {
                NowDateTime = nowDateTime;
                CompletedPDCQuantityUpToNow = 0.0m;
                RealPDCPerformance = 0.0m;

                PlannedPDCDelayFromLastPDC = 0.0m;
                RealPDCDelayFromLastPDC = 0.0m;
                PlannedPDCDelayFromNow = 0.0m;
                RealPDCDelayFromNow = 0.0m;

                // NULL_Date marks an expected end that has not been calculated yet.
                ExpectedEndDateTimeFromLastPDCWithPlannedPerformance = BxCoreUtility.NULL_Date;
                ExpectedEndDateTimeFromNowWithPlannedPerformance = BxCoreUtility.NULL_Date;
                ExpectedEndDateTimeFromLastPDCWithRealPerformance = BxCoreUtility.NULL_Date;
                ExpectedEndDateTimeFromNowWithRealPerformance = BxCoreUtility.NULL_Date;
                LastPDCBooking = null;

                this.TotalOrderedQuantity = 0.0m;
                this.TotalReceivedQuantity = 0.0m;
            }
        }

        #region StatusDisplay

        /// <summary>
        /// Start is set to 1, so the remaining members run from 2 to 5.
        /// </summary>
        public enum BxPPSStatusDisplayMessageType {
            Start = 1,
            Status,
            Stop,
            ErrorText,
            GreenText
        };

        /// <summary>
        /// steps is passed with every message type, whatever that type is.
        /// </summary>
        public delegate void BxPPSStatusDisplayDelegate(BxPPSStatusDisplayMessageType msgType, string statusText, int steps);
        #endregion StatusDisplay

        public delegate void FreeAllocationForOperationDelegate(ObneTecDataObjectSet.ProductionOrderOperationObjectRow operationRow);

        public delegate void OnProductionOrderUpdate(ObneTecDataObjectSet.ProductionOrdersObjectRow productionOrder, bool isDI, object userData);

    }
}
