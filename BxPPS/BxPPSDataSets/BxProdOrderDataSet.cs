// The production orders for planning, loaded once (ProdOrderQuery): orders by DocEntry, their lines, operations, requirements, suppliers.
using System.Collections.Generic;
using BxPPSDataSets.DataObjects;

namespace BxPPSDataSets
{
    /// <summary>
    /// Holds only the lookup dictionaries. Nothing here fills them, so each starts empty and stays
    /// so until the code that loads the orders adds to it.
    /// </summary>
    public class BxProdOrderDataSet
    {
        /// <summary>
        /// Keyed by the order's DocEntry. Dictionary keys are unique, so a second Add with a
        /// DocEntry already present throws; an indexer assignment replaces the earlier order.
        /// </summary>
        public Dictionary<int, BxPPSDataObjectSet.ProductionOrdersObjectRow> ProductionOrdersDocEntryDictionary { get; } = new Dictionary<int, BxPPSDataObjectSet.ProductionOrdersObjectRow>();

        public Dictionary<int, List<BxPPSDataObjectSet.ProductionOrders_LinesObjectRow>> ProductionOrders_LinesDictionary { get; } = new Dictionary<int, List<BxPPSDataObjectSet.ProductionOrders_LinesObjectRow>>();

        /// <summary>
        /// No comparer is passed to the constructor, so these string keys compare with the default,
        /// case-sensitive comparer.
        /// </summary>
        public Dictionary<string, BxPPSDataObjectSet.ProductionOrderOperationObjectRow> ProductionOrdersOperationDictionary { get; } = new Dictionary<string, BxPPSDataObjectSet.ProductionOrderOperationObjectRow>();

        public Dictionary<string, BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectList> ProductionOrderOperationResourceRequirementsDictionary { get; } = new Dictionary<string, BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectList>();

        public Dictionary<string, BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectList> ProductionOrderOperationSuppliersDictionary { get; } = new Dictionary<string, BxPPSDataObjectSet.ProductionOrderOperationSuppliersObjectList>();
    }
}
