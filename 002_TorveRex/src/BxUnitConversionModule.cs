using System;
using System.Linq;
using BxDALInterfaces;
using BxLibCore;

using ObneTecDataSet = BxPPSDataSets.BxPPSDataSet;
using BxPPSLocalization;

namespace TorveRex {
    /// <summary>
    /// Provides conversion capabilities from one Unit of Measurement (UoM) to another one.
    /// </summary>
    public class BxUnitConversionModule {
        
        /// <summary>
        /// Holds the DB Session parameters.
        /// </summary>
        private BxDBConnectionParams mySession;

        /// <summary>
        /// Holds the base unit for time (e.g. seconds).
        /// </summary>
        private string myBaseTimeUnit;

        private BxPPSBLLModule myBLLModule;

        private ObneTecDataSet.TimeUnitsDataTable myTimeUnits;

        /// <summary>
        /// Constructor of BxUnitConversionModule.
        /// </summary>
        /// <param name="bllModule">The BLL module used to query the time units.</param>
        /// <param name="db">The DB Session Parameters.</param>
        public BxUnitConversionModule(BxPPSBLLModule bllModule, BxDBConnectionParams db) {
            mySession = db;
            myBLLModule = bllModule;
        }

        /// <summary>
        /// Gets the unit chosen for the base time measurement.
        /// </summary>
        /// <returns></returns>
        public string GetBaseTimeUnit() {
            // The seconds unit is looked up once and cached for the lifetime of this instance.
            if( myBaseTimeUnit == null ) {
                ObneTecDataSet.TimeUnitsRow seconds = TimeUnits.GetSecondsUnit();

                // Every time conversion is based on seconds, so a missing seconds unit is treated
                // as a configuration error.
                if( seconds == null )
                    throw new Exception(L.NoTimeUoMDefinedForSeconds);

                myBaseTimeUnit = seconds.Code;
            }

            return myBaseTimeUnit;
        }

        /// <summary>
        /// Converts a decimal time quantity to another decimal time quantity in seconds.
        /// </summary>
        /// <param name="quantity">Time quantity in original unit.</param>
        /// <param name="fromUoM">Identifier for the original unit.</param>
        /// <returns>Time quantity in seconds.</returns>
        public decimal ConvertToBaseTime(decimal quantity, string fromUoM) {
            // The value goes through double for the lookup, so the decimal result carries double
            // precision.
            return BxCoreUtility.DoubleToDecimal(ConvertToBaseTime(BxCoreUtility.DecimalToDouble(quantity), fromUoM));
        }

        /// <summary>
        /// Converts a decimal time quantity from seconds to another unit.
        /// </summary>
        /// <param name="quantity">Time quantity in seconds.</param>
        /// <param name="toUoM">Identifier for a time unit.</param>
        /// <returns>Time quantity in the target unit.</returns>
        public decimal ConvertFromBaseTime(decimal quantity, string toUoM) {
            return BxCoreUtility.DoubleToDecimal(ConvertFromBaseTime(BxCoreUtility.DecimalToDouble(quantity), toUoM));
        }

        /// <summary>
        /// Converts a double time quantity to another double time quantity in seconds.
        /// </summary>
        /// <param name="quantity">Time quantity in original unit.</param>
        /// <param name="fromUoM">Identifier for the original unit.</param>
        /// <returns>Time quantity in seconds.</returns>
        public double ConvertToBaseTime(double quantity, string fromUoM) {

            foreach (ObneTecDataSet.TimeUnitsRow row in TimeUnits) {
                // The lookup is case-insensitive and culture-invariant, so "h" and "H" match the
                // same row.
                if (String.Compare(row.Code, fromUoM, true, System.Globalization.CultureInfo.InvariantCulture) == 0) {
                    // For example, 2 of a unit with TimeInSeconds 3600 gives 7200 seconds.
                    return quantity * Convert.ToDouble(row.TimeInSeconds);
                }
            }
            throw new Exception(L.CannotFindTimeUnitFormat(fromUoM));
        }

        /// <summary>
        /// Converts a double time quantity from seconds to another unit.
        /// </summary>
        /// <param name="quantity">Time quantity in seconds.</param>
        /// <param name="toUoM">Identifier for a time unit.</param>
        /// <returns>Time quantity in the target unit.</returns>
        public double ConvertFromBaseTime(double quantity, string toUoM) {

            foreach (ObneTecDataSet.TimeUnitsRow row in TimeUnits) {
                if (String.Compare(row.Code, toUoM, true, System.Globalization.CultureInfo.InvariantCulture) == 0) {
                    // A unit with TimeInSeconds 0 would give infinity or NaN here, because double
                    // division does not throw.
                    return quantity / Convert.ToDouble(row.TimeInSeconds);
                }
            }

            throw new Exception(L.CannotFindTimeUnitFormat(toUoM));
        }

        /// <summary>
        /// Converts directly between two time units without rounding through double; for example,
        /// 90 minutes (60) to hours (3600) gives 90 * 60 / 3600 = 1.5.
        /// </summary>
        public decimal ConvertFromTo(decimal quantity, string fromUoM, string toUoM) {

            decimal from = 0.0m;
            decimal to = 0.0m;

            foreach (ObneTecDataSet.TimeUnitsRow row in TimeUnits) {
                // This comparison is case-sensitive, unlike ConvertToBaseTime and
                // ConvertFromBaseTime.
                if (row.Code == fromUoM) from = row.TimeInSeconds;
                if (row.Code == toUoM) to = row.TimeInSeconds;
            }

            // A zero factor also means "not found", so a unit whose TimeInSeconds is 0 is rejected
            // here as well.
            if (from == 0.0m) throw new Exception(L.CannotFindTimeUnitFormat(fromUoM));
            if (to == 0.0m) throw new Exception(L.CannotFindTimeUnitFormat(toUoM));

            // Multiplying before dividing keeps more decimal precision for small factors.
            return quantity * from / to;

        }

        public ObneTecDataSet.TimeUnitsDataTable TimeUnits {
            get {
                // The table is loaded on first use and then reused for the lifetime of this
                // instance.
                if (myTimeUnits == null) {
                    myTimeUnits = myBLLModule.TimeUnitsQuery(mySession);
                }
                return myTimeUnits;
            }
        }


    }
}
