/*
 * Converts item quantities between another unit of measure and the inventory unit. Each overload
 * reads three per-unit factors (sales, purchase, production) from an item row and hands them, with
 * the quantity and the unit, to BxBLLUtilities, which does the arithmetic. The double overloads
 * convert the quantity to decimal, call the decimal overload for the same item type, and convert
 * the result back to double.
 */
using System;
using BxPPSDataSets;
using BxDALInterfaces;
using BxLibCore;
using BxPPS_DAL;
using BxPPSDataSets.DataObjects;

using BxPPS_BLL;

namespace TorveRex
{
    public partial class BxPPSBLLModule : BxBLLModule
    {
        /// <summary>
        /// Convert.ToDecimal throws OverflowException for a double outside the decimal range, so
        /// such a quantity fails here before any conversion runs.
        /// </summary>
        public double ItemsUoMConvertToInventoryUnit(double qty, BxPPSDataSet.VVUnitConversionTypeEnum fromUnit, BxPPSDataSet.ItemsRow item)
        {
            return Convert.ToDouble(ItemsUoMConvertToInventoryUnit(Convert.ToDecimal(qty), fromUnit, item));
        }

        public double ItemsUoMConvertToInventoryUnit(double qty, BxPPSDataSet.VVUnitConversionTypeEnum fromUnit, BxPPSDataObjectSet.ItemsObjectRow item)
        {
            return Convert.ToDouble(ItemsUoMConvertToInventoryUnit(Convert.ToDecimal(qty), fromUnit, item));
        }

        /// <summary>
        /// Reads the same three fields as the ItemsObjectRow overload below and passes them in the
        /// same order, because the utility takes the factors by position as sales, purchase, then
        /// production.
        /// </summary>
        public decimal ItemsUoMConvertToInventoryUnit(decimal qty, BxPPSDataSet.VVUnitConversionTypeEnum fromUnit, BxPPSDataSet.ItemsRow item)
        {
            decimal salesItemsPerUnit;
            decimal purchaseItemsPerUnit;
            decimal itemsPerProductionUnit;

            salesItemsPerUnit = item.SalesItemsPerUnitSBO;
            purchaseItemsPerUnit = item.PurchaseItemsPerUnitSBO;
            itemsPerProductionUnit = item.ItemsPerProductionUnit;

            return BxBLLUtilities.UoMConvertToInventoryUnit(qty, fromUnit, salesItemsPerUnit, purchaseItemsPerUnit, itemsPerProductionUnit);
        }

        public decimal ItemsUoMConvertToInventoryUnit(decimal qty, BxPPSDataSet.VVUnitConversionTypeEnum fromUnit, BxPPSDataObjectSet.ItemsObjectRow item)
        {
            decimal salesItemsPerUnit;
            decimal purchaseItemsPerUnit;
            decimal itemsPerProductionUnit;

            salesItemsPerUnit = item.SalesItemsPerUnitSBO;
            purchaseItemsPerUnit = item.PurchaseItemsPerUnitSBO;
            itemsPerProductionUnit = item.ItemsPerProductionUnit;

            return BxBLLUtilities.UoMConvertToInventoryUnit(qty, fromUnit, salesItemsPerUnit, purchaseItemsPerUnit, itemsPerProductionUnit);
        }

        public double ItemsUoMConvertFromInventoryUnit(double qty, BxPPSDataSet.VVUnitConversionTypeEnum toUnit, BxPPSDataObjectSet.ItemsObjectRow item)
        {
            return Convert.ToDouble(ItemsUoMConvertFromInventoryUnit(Convert.ToDecimal(qty), toUnit, item));
        }

        /// <summary>
        /// Works in the reverse direction to the decimal ToInventoryUnit overloads and passes the
        /// same three factors in the same order, so both directions use one item's data.
        /// </summary>
        public decimal ItemsUoMConvertFromInventoryUnit(decimal qty, BxPPSDataSet.VVUnitConversionTypeEnum toUnit, BxPPSDataObjectSet.ItemsObjectRow item)
        {
            decimal salesItemsPerUnit;
            decimal purchaseItemsPerUnit;
            decimal itemsPerProductionUnit;

            salesItemsPerUnit = item.SalesItemsPerUnitSBO;
            purchaseItemsPerUnit = item.PurchaseItemsPerUnitSBO;
            itemsPerProductionUnit = item.ItemsPerProductionUnit;

            return BxBLLUtilities.UoMConvertFromInventoryUnit(qty, toUnit, salesItemsPerUnit, purchaseItemsPerUnit, itemsPerProductionUnit);
        }
    }
}
