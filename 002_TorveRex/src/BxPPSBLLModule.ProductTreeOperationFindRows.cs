// The look-ups that the routing operation update (BxPPSBLLModule.ProductTreeOperationUpdate) makes in the operation's child lists.
using BxLibCore;
using static BxPPSDataSets.DataObjects.BxPPSDataObjectSet;

namespace TorveRex
{
	public partial class BxPPSBLLModule
	{
		/// <summary>The resource requirement of the list with the code; null when there is none (or no list).</summary>
		protected static ProductTreeOperationResourceRequirementsObjectRow ProductTreeOperationResourceRequirements_FindRowByResourceRequirementCode(ProductTreeOperationResourceRequirementsObjectList resourceRequirements, string code)
		{
			return resourceRequirements == null ? null : resourceRequirements.FindByCode(code);
		}

		/// <summary>The first supplier of the list with the supplier code (compared as supplier codes are keyed); null when there is none (or no list).</summary>
		protected static ProductTreeOperationSuppliersObjectRow ProductTreeOperationSuppliers_FindRowBySupplierCode(ProductTreeOperationSuppliersObjectList suppliers, string supplierCode)
		{
			return suppliers == null ? null : suppliers.Find(s => BxCoreUtility.DictionaryEqualityComparer.Equals(s.SupplierCode, supplierCode));
		}
	}
}
