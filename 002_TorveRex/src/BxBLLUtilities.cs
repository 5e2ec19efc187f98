/*
 * Converts quantities between inventory, production, purchase and sales units, using the inventory
 * unit as the pivot. Each rate gives inventory units per one unit of its kind, so converting into
 * inventory multiplies and converting out divides. UoMConvert chains the two, so any pair of units
 * passes through inventory.
 */
using System;

using StringDictionary = System.Collections.Specialized.StringDictionary;

using BxDALInterfaces;
using BxLibCore;
using ObneTecDataSet = BxPPSDataSets.BxPPSDataSet;
using BxPPSLocalization;

namespace TorveRex {
    public static class BxBLLUtilities {
        /// <summary>
        /// Example: 3 purchase units with purchConvRate 12 give 36 inventory units. Only the rate
        /// for fromUnit is used, and an unlisted enum value throws with a localized message.
        /// </summary>
        public static decimal UoMConvertToInventoryUnit(decimal qty, ObneTecDataSet.VVUnitConversionTypeEnum fromUnit, decimal salesConvRate, decimal purchConvRate, decimal prodConvRate) {
            
            switch ( fromUnit ) {
                case ObneTecDataSet.VVUnitConversionTypeEnum.Inventory:
                    return qty;
                case ObneTecDataSet.VVUnitConversionTypeEnum.Production:
                    return qty * prodConvRate;
                case ObneTecDataSet.VVUnitConversionTypeEnum.Purchase:
                    return qty * purchConvRate;
                case ObneTecDataSet.VVUnitConversionTypeEnum.Sales:
                        return qty * salesConvRate;
                default:
                    throw new Exception( L.ConversionTypeNotSupportedFormat(fromUnit) );
            }
        }

        /// <summary>
        /// Inverse of UoMConvertToInventoryUnit. A zero rate for the target unit makes the decimal
        /// division throw DivideByZeroException.
        /// </summary>
        public static decimal UoMConvertFromInventoryUnit(decimal qty, ObneTecDataSet.VVUnitConversionTypeEnum toUnit, decimal salesConvRate, decimal purchConvRate, decimal prodConvRate) {
            switch ( toUnit ) {
                case ObneTecDataSet.VVUnitConversionTypeEnum.Inventory:
                    return qty;
                case ObneTecDataSet.VVUnitConversionTypeEnum.Production:
                    return qty / prodConvRate;
                case ObneTecDataSet.VVUnitConversionTypeEnum.Purchase:
                    return qty / purchConvRate;
                case ObneTecDataSet.VVUnitConversionTypeEnum.Sales:
                    return qty / salesConvRate;
                default:
                    throw new Exception( L.ConversionTypeNotSupportedFormat(toUnit) );
            }
        }

        public static decimal UoMConvert(decimal qty, ObneTecDataSet.VVUnitConversionTypeEnum fromUnit, ObneTecDataSet.VVUnitConversionTypeEnum toUnit, decimal salesConvRate, decimal purchConvRate, decimal prodConvRate) {
            
            // Equal units return qty untouched, so no rate is read or divided by.
            if( fromUnit == toUnit )
                return qty;

            // Example: 2 sales units (salesConvRate 6) to production (prodConvRate 4) give 2*6=12
            // inventory units, then 12/4=3 production units.
            decimal qtyInvUnit = UoMConvertToInventoryUnit(qty, fromUnit, salesConvRate, purchConvRate, prodConvRate);
            return UoMConvertFromInventoryUnit(qtyInvUnit, toUnit, salesConvRate, purchConvRate, prodConvRate);
        }
    }
}
