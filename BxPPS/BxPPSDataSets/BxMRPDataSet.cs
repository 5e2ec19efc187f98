// The bills of materials for planning, loaded once (BoMQuery): trees by item, operations by code, their requirements and suppliers.
using System.Collections.Generic;
using BxPPSDataSets.DataObjects;

namespace BxPPSDataSets
{
    public class BxMRPDataSet
    {
        public Dictionary<string, BxPPSDataObjectSet.ProductTreesObjectRow> ProductTreesDictionary { get; } = new Dictionary<string, BxPPSDataObjectSet.ProductTreesObjectRow>();

        public Dictionary<string, BxPPSDataObjectSet.ProductTreeOperationObjectRow> ProductTreeOperationDictionary { get; } = new Dictionary<string, BxPPSDataObjectSet.ProductTreeOperationObjectRow>();

        public BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectList ProductTreeOperationResurceRequirementDataTable { get; set; } = new BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectList();

        public BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectList ProductTreeOperationSupplierDataTable { get; set; } = new BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectList();

        /// <summary>The operation of a BoM line: the operation whose code is the line's BxID, null when there is none.</summary>
        public BxPPSDataObjectSet.ProductTreeOperationObjectRow GetProductTreeOperationRowByProductTreesLine(BxPPSDataObjectSet.ProductTrees_LinesObjectRow line)
        {
            BxPPSDataObjectSet.ProductTreeOperationObjectRow operation;
            return line.BxID != null && ProductTreeOperationDictionary.TryGetValue(line.BxID, out operation) ? operation : null;
        }

        /// <summary>The resource requirements of an operation (empty for no operation).</summary>
        public BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectList GetProductTreeOperationResourceRequirementsRowsByProductTreeOperation(BxPPSDataObjectSet.ProductTreeOperationObjectRow operation)
        {
            var result = new BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectList();
            if (operation != null)
                result.AddRange(ProductTreeOperationResurceRequirementDataTable.FindAll(r => r.ProductTreeOperationID == operation.Code));
            return result;
        }
    }
}
