// BxPPSLocalization.L, C and D: the production-planning texts, read from the embedded resources BxPPSResources.resx.
// Each property is a text; each ...Format method puts its arguments into the text's {0}, {1}, ...
using System.Resources;

namespace BxPPSLocalization
{
    /// <summary>
    /// Every member below goes through Get, and nothing is cached in this class. Each read
    /// therefore returns the text for the UI culture of the calling thread at that moment, not the
    /// culture in effect when the class was first used. Code that switches culture should read the
    /// texts afterwards. D and C reuse the same ResourceManager through L.Get, so all three classes
    /// share one lookup and one set of fallback rules.
    /// </summary>
    public static class L
    {
        /// <summary>
        /// The type initializer builds this once, before any member of L runs. Building it reads no
        /// resources, so a wrong base name or a missing embedded resources stream only shows up on
        /// the first GetString, as a MissingManifestResourceException. The base name must match the
        /// embedded resource's manifest name in the assembly that holds L. The field is public and
        /// readonly: it cannot be reassigned, but code in other assemblies can call it directly.
        /// </summary>
        public static readonly ResourceManager _resourceManager = new ResourceManager("BxPPS.BxPPSLocalization.BxPPSResources", typeof(L).Assembly);

        /// <summary>The text of a key.</summary>
        internal static string Get(string key)
        {
            // Looks the key up for CultureInfo.CurrentUICulture and falls back through parent
            // cultures to the neutral resources. A key found in no culture returns null instead of
            // throwing, so a misspelt key gives a null text. A null key throws
            // ArgumentNullException. Being internal, Get is reachable from D, from C and from the
            // rest of this assembly, while other assemblies use only the typed members.
            return _resourceManager.GetString(key);
        }

        #region Texts
        /// <summary>
        /// The key is a string literal that repeats the property name. Renaming the property with a
        /// refactoring tool leaves the literal unchanged, so the literal and the resx entry name
        /// must be changed together. Names are compared case-sensitively, because IgnoreCase is
        /// left at its default of false. "aftertime" would therefore not find this entry and would
        /// return null.
        /// </summary>
        public static string AfterTime { get { return Get("AfterTime"); } }
        /// <summary>
        /// A plain text is returned exactly as stored. string.Format is not applied, so braces in
        /// the stored text come through as literal characters rather than being treated as
        /// placeholders. The ...Format members below differ here.
        /// </summary>
        public static string AllocationStrategy { get { return Get("AllocationStrategy"); } }
        public static string AllocationWindow { get { return Get("AllocationWindow"); } }
        public static string AllocationWindowUOM { get { return Get("AllocationWindowUOM"); } }
        /// <summary>
        /// Only the stored text is returned. No exception message, stack or other detail is
        /// attached here. A caller that wants such detail in the message has to combine it with
        /// this text itself.
        /// </summary>
        public static string BLLException { get { return Get("BLLException"); } }
        public static string BeforeTime { get { return Get("BeforeTime"); } }
        public static string BoM { get { return Get("BoM"); } }
        /// <summary>
        /// The BoMImporter... properties insert no row numbers or values into their texts. A
        /// message that has to name the offending value goes through a formatted member with the
        /// same prefix in the second region, such as BoMImporterInvalidFormat, which takes
        /// arguments.
        /// </summary>
        public static string BoMImporterForOutsourceInHouseQtyMandatory { get { return Get("BoMImporterForOutsourceInHouseQtyMandatory"); } }
        public static string BoMImporterHeaderIsEmpty { get { return Get("BoMImporterHeaderIsEmpty"); } }
        public static string BoMImporterOnlyOutsourcableCanBeOutsourced { get { return Get("BoMImporterOnlyOutsourcableCanBeOutsourced"); } }
        public static string BoMImporterOutsourceOnlyForOutsourced { get { return Get("BoMImporterOutsourceOnlyForOutsourced"); } }
        public static string BoMImporterPlannedQtyEmpty { get { return Get("BoMImporterPlannedQtyEmpty"); } }
        public static string BoMImporterResourceCodeEmpty { get { return Get("BoMImporterResourceCodeEmpty"); } }
        public static string BoMImporterRowtypeEmpty { get { return Get("BoMImporterRowtypeEmpty"); } }
        public static string BoMImporterStartPhase1 { get { return Get("BoMImporterStartPhase1"); } }
        public static string BoMImporterSupplierIsEmpty { get { return Get("BoMImporterSupplierIsEmpty"); } }
        public static string BoMImporterSuppliersOnlyForOutsourced { get { return Get("BoMImporterSuppliersOnlyForOutsourced"); } }
        public static string BoMImporterTextEmpty { get { return Get("BoMImporterTextEmpty"); } }
        public static string BoMOperationCodeIsDifferentFromBoMLineObjEntry { get { return Get("BoMOperationCodeIsDifferentFromBoMLineObjEntry"); } }
        /// <summary>
        /// The trailing underscore is part of the key. ByProduct_, CustomerMaterial_, MainProduct_,
        /// SupplierMaterial_, UnfinishedMaterial_ and UnfinishedProduct_ each need a resx entry
        /// spelled with the underscore. Dropping it would read a different entry, or none at all,
        /// and return null.
        /// </summary>
        public static string ByProduct_ { get { return Get("ByProduct_"); } }
        public static string CanOnlyCreateOneManufacturingOperationAtTime { get { return Get("CanOnlyCreateOneManufacturingOperationAtTime"); } }
        public static string ConsignationSize { get { return Get("ConsignationSize"); } }
        public static string CouldNotFindCompanyLogo { get { return Get("CouldNotFindCompanyLogo"); } }
        public static string CouldntUndoPDCBooking { get { return Get("CouldntUndoPDCBooking"); } }
        public static string CustomerMaterial_ { get { return Get("CustomerMaterial_"); } }
        public static string DrawingPosNumber { get { return Get("DrawingPosNumber"); } }
        /// <summary>
        /// Simple field-label texts such as this one use the same lookup as the error texts. Which
        /// strings serve as captions and which as messages is decided only by the callers, not by
        /// this class.
        /// </summary>
        public static string DueDate { get { return Get("DueDate"); } }
        public static string DuplicatedBookingInIndenticalDirection { get { return Get("DuplicatedBookingInIndenticalDirection"); } }
        public static string DurationIsBadForResourceSegment { get { return Get("DurationIsBadForResourceSegment"); } }
        public static string DurationIsNegativeForResourceSegment { get { return Get("DurationIsNegativeForResourceSegment"); } }
        public static string Feature { get { return Get("Feature"); } }
        public static string ForceReallocation { get { return Get("ForceReallocation"); } }
        /// <summary>
        /// These generic Importer... keys are separate from the BoMImporter... keys.
        /// ImporterStartPhase1 and BoMImporterStartPhase1 are looked up independently, so editing
        /// the resx text of one does not change the other.
        /// </summary>
        public static string ImporterItemCodeEmpty { get { return Get("ImporterItemCodeEmpty"); } }
        public static string ImporterLastRow { get { return Get("ImporterLastRow"); } }
        public static string ImporterLineShort { get { return Get("ImporterLineShort"); } }
        public static string ImporterRowSubtype { get { return Get("ImporterRowSubtype"); } }
        public static string ImporterRowSubtypeEmpty { get { return Get("ImporterRowSubtypeEmpty"); } }
        public static string ImporterStartPhase1 { get { return Get("ImporterStartPhase1"); } }
        public static string ImporterSurplusValues { get { return Get("ImporterSurplusValues"); } }
        public static string IsAutoRoll { get { return Get("IsAutoRoll"); } }
        public static string IsMandatoryWorkCenter { get { return Get("IsMandatoryWorkCenter"); } }
        public static string IsOverlappingOperation { get { return Get("IsOverlappingOperation"); } }
        public static string IsParallelOperation { get { return Get("IsParallelOperation"); } }
        public static string ItemCode { get { return Get("ItemCode"); } }
        public static string ItemGroup { get { return Get("ItemGroup"); } }
        public static string ItemSeries { get { return Get("ItemSeries"); } }
        public static string ItemType { get { return Get("ItemType"); } }
        public static string JobTime { get { return Get("JobTime"); } }
        /// <summary>
        /// The 0 is only part of the key name. This property checks no job time; it just returns
        /// the text that a caller shows after doing its own validation.
        /// </summary>
        public static string JobTimeMustBeGreaterThan0 { get { return Get("JobTimeMustBeGreaterThan0"); } }
        public static string Line { get { return Get("Line"); } }
        /// <summary>
        /// The plain MaCC... texts run from here to MaCCUnclosedNameReferenceInCostSchema in
        /// alphabetical key order. The formatted MaCC... members in the second region take one to
        /// three arguments and follow the same culture rules.
        /// </summary>
        public static string MaCCByProductCostWithCostTypeInCostSchema { get { return Get("MaCCByProductCostWithCostTypeInCostSchema"); } }
        public static string MaCCByProductPriceWithCostTypeInCostSchema { get { return Get("MaCCByProductPriceWithCostTypeInCostSchema"); } }
        public static string MaCCByProductQuantityWithCostTypeInCostSchema { get { return Get("MaCCByProductQuantityWithCostTypeInCostSchema"); } }
        public static string MaCCCostTypeMustBeFilled { get { return Get("MaCCCostTypeMustBeFilled"); } }
        public static string MaCCCostTypePriceWithoutCostTypeInCostSchema { get { return Get("MaCCCostTypePriceWithoutCostTypeInCostSchema"); } }
        public static string MaCCCycleAmountWithoutCostTypeInCostSchema { get { return Get("MaCCCycleAmountWithoutCostTypeInCostSchema"); } }
        public static string MaCCCycleCountWithCostTypeInCostSchema { get { return Get("MaCCCycleCountWithCostTypeInCostSchema"); } }
        public static string MaCCFixAmountWithoutCostTypeInCostSchema { get { return Get("MaCCFixAmountWithoutCostTypeInCostSchema"); } }
        public static string MaCCInHouseCostWithCostTypeInCostSchema { get { return Get("MaCCInHouseCostWithCostTypeInCostSchema"); } }
        public static string MaCCInHousePriceWithCostTypeInCostSchema { get { return Get("MaCCInHousePriceWithCostTypeInCostSchema"); } }
        public static string MaCCInHouseQuantityWithCostTypeInCostSchema { get { return Get("MaCCInHouseQuantityWithCostTypeInCostSchema"); } }
        public static string MaCCJobAmountWithoutCostTypeInCostSchema { get { return Get("MaCCJobAmountWithoutCostTypeInCostSchema"); } }
        public static string MaCCJobTimeWithCostTypeInCostSchema { get { return Get("MaCCJobTimeWithCostTypeInCostSchema"); } }
        public static string MaCCMaterialCostWithCostTypeInCostSchema { get { return Get("MaCCMaterialCostWithCostTypeInCostSchema"); } }
        /// <summary>
        /// Nothing here reads or enforces the count that appears in the key name. The property only
        /// returns the stored text, and whatever code checks a cost schema does the counting
        /// itself.
        /// </summary>
        public static string MaCCOnly10SourcesInCostSchema { get { return Get("MaCCOnly10SourcesInCostSchema"); } }
        public static string MaCCOutsourcedQuantityWithCostTypeInCostSchema { get { return Get("MaCCOutsourcedQuantityWithCostTypeInCostSchema"); } }
        public static string MaCCOutsourcingCostWithCostTypeInCostSchema { get { return Get("MaCCOutsourcingCostWithCostTypeInCostSchema"); } }
        public static string MaCCOutsourcingPriceWithCostTypeInCostSchema { get { return Get("MaCCOutsourcingPriceWithCostTypeInCostSchema"); } }
        public static string MaCCPurchasedQuantityWithCostTypeInCostSchema { get { return Get("MaCCPurchasedQuantityWithCostTypeInCostSchema"); } }
        public static string MaCCPurchasingCostWithCostTypeInCostSchema { get { return Get("MaCCPurchasingCostWithCostTypeInCostSchema"); } }
        public static string MaCCPurchasingPriceWithCostTypeInCostSchema { get { return Get("MaCCPurchasingPriceWithCostTypeInCostSchema"); } }
        public static string MaCCQuantityAmountWithoutCostTypeInCostSchema { get { return Get("MaCCQuantityAmountWithoutCostTypeInCostSchema"); } }
        public static string MaCCQuantityProducedWithCostTypeInCostSchema { get { return Get("MaCCQuantityProducedWithCostTypeInCostSchema"); } }
        public static string MaCCSetupAmountWithoutCostTypeInCostSchema { get { return Get("MaCCSetupAmountWithoutCostTypeInCostSchema"); } }
        public static string MaCCSetupTimeWithCostTypeInCostSchema { get { return Get("MaCCSetupTimeWithCostTypeInCostSchema"); } }
        public static string MaCCSyntaxErrorInCostSchema { get { return Get("MaCCSyntaxErrorInCostSchema"); } }
        public static string MaCCTeardownAmountWithoutCostTypeInCostSchema { get { return Get("MaCCTeardownAmountWithoutCostTypeInCostSchema"); } }
        public static string MaCCTeardownTimeWithCostTypeInCostSchema { get { return Get("MaCCTeardownTimeWithCostTypeInCostSchema"); } }
        public static string MaCCTotalCostWithCostTypeInCostSchema { get { return Get("MaCCTotalCostWithCostTypeInCostSchema"); } }
        public static string MaCCUnclosedLineReferenceInCostSchema { get { return Get("MaCCUnclosedLineReferenceInCostSchema"); } }
        public static string MaCCUnclosedNameReferenceInCostSchema { get { return Get("MaCCUnclosedNameReferenceInCostSchema"); } }
        public static string MainProduct_ { get { return Get("MainProduct_"); } }
        /// <summary>
        /// The ManOpImp... and ManOpImporter... prefixes differ, and both spellings are kept
        /// verbatim in the keys. A new ManOp importer text has to match the exact prefix used in
        /// its resx entry.
        /// </summary>
        public static string ManOpImpMoreThan1ItemSeries { get { return Get("ManOpImpMoreThan1ItemSeries"); } }
        public static string ManOpImporterAlreadyExists { get { return Get("ManOpImporterAlreadyExists"); } }
        public static string ManOpImporterJobTimeMissing { get { return Get("ManOpImporterJobTimeMissing"); } }
        public static string ManualPlanning { get { return Get("ManualPlanning"); } }
        public static string ManufacturingOperation { get { return Get("ManufacturingOperation"); } }
        public static string MaxParallelOperation { get { return Get("MaxParallelOperation"); } }
        public static string MilestoneType { get { return Get("MilestoneType"); } }
        public static string MinJobQty { get { return Get("MinJobQty"); } }
        public static string MustDefineOperationCode { get { return Get("MustDefineOperationCode"); } }
        public static string NoLinesSavedForThisRecipe { get { return Get("NoLinesSavedForThisRecipe"); } }
        public static string NoTableDefinedForFromRow { get { return Get("NoTableDefinedForFromRow"); } }
        /// <summary>
        /// Like every plain property, this one returns null rather than throwing when the key is
        /// absent from both the current culture's resources and the neutral resources.
        /// </summary>
        public static string NoTimeUoMDefinedForSeconds { get { return Get("NoTimeUoMDefinedForSeconds"); } }
        public static string NotAllQuantityHasBeenAllocatedButMainProductsProductionMultipleIsZero { get { return Get("NotAllQuantityHasBeenAllocatedButMainProductsProductionMultipleIsZero"); } }
        public static string NotImplemented { get { return Get("NotImplemented"); } }
        public static string OperationBreakType { get { return Get("OperationBreakType"); } }
        public static string OperationBreakTypeMustBeSet { get { return Get("OperationBreakTypeMustBeSet"); } }
        public static string OperationGranularity { get { return Get("OperationGranularity"); } }
        public static string OperationItemGroup { get { return Get("OperationItemGroup"); } }
        public static string OperationTimeUOM { get { return Get("OperationTimeUOM"); } }
        public static string OrderedQuantity { get { return Get("OrderedQuantity"); } }
        public static string Outsourcable { get { return Get("Outsourcable"); } }
        public static string Outsourcing { get { return Get("Outsourcing"); } }
        public static string OutsourcingUOM { get { return Get("OutsourcingUOM"); } }
        public static string OverlappingQty { get { return Get("OverlappingQty"); } }
        /// <summary>
        /// Long keys must match their resx entry character for character. One changed letter
        /// anywhere in a key this long silently yields null instead of a compile error, because the
        /// key is only a string.
        /// </summary>
        public static string PDCBookingSetInventoryProcessShouldOnlyBeInvokedWithNonNullErrorMessage { get { return Get("PDCBookingSetInventoryProcessShouldOnlyBeInvokedWithNonNullErrorMessage"); } }
        /// <summary>
        /// This text is resolved per culture like all the others. A localized resx may hold a
        /// different string for this key, and the caller receives whichever culture's version
        /// applies at the time of the read.
        /// </summary>
        public static string PDCUserValidationSQL { get { return Get("PDCUserValidationSQL"); } }
        public static string Package { get { return Get("Package"); } }
        public static string PlannedQuantity { get { return Get("PlannedQuantity"); } }
        public static string ProductionOrder { get { return Get("ProductionOrder"); } }
        public static string ProductionOrderIsClosedOrCancelled { get { return Get("ProductionOrderIsClosedOrCancelled"); } }
        public static string Quantity { get { return Get("Quantity"); } }
        public static string QuantityMustBeGreaterThanZero { get { return Get("QuantityMustBeGreaterThanZero"); } }
        public static string QuantityQuoted { get { return Get("QuantityQuoted"); } }
        /// <summary>
        /// Quantity_ and Quantity (above) are two distinct keys with separate resx entries, so each
        /// can hold a different text.
        /// </summary>
        public static string Quantity_ { get { return Get("Quantity_"); } }
        public static string RejectedWarehouse { get { return Get("RejectedWarehouse"); } }
        public static string Repair { get { return Get("Repair"); } }
        public static string RowIsCorrupted { get { return Get("RowIsCorrupted"); } }
        public static string SafetyTime { get { return Get("SafetyTime"); } }
        public static string SalesOrder { get { return Get("SalesOrder"); } }
        public static string SetupTime { get { return Get("SetupTime"); } }
        public static string SupplierMaterial_ { get { return Get("SupplierMaterial_"); } }
        public static string TeardownTime { get { return Get("TeardownTime"); } }
        public static string ThisDocumentHasAlreadyBeenUndone { get { return Get("ThisDocumentHasAlreadyBeenUndone"); } }
        public static string ThisKindOfOperationBreakTypeIsNotAllowedIfParallelAllocationIsEnabled { get { return Get("ThisKindOfOperationBreakTypeIsNotAllowedIfParallelAllocationIsEnabled"); } }
        public static string TimeBase { get { return Get("TimeBase"); } }
        public static string UnfinishedMaterial_ { get { return Get("UnfinishedMaterial_"); } }
        public static string UnfinishedProduct_ { get { return Get("UnfinishedProduct_"); } }
        public static string Warehouse { get { return Get("Warehouse"); } }
        /// <summary>
        /// This is the last plain text. A property added after it also needs an entry in the
        /// neutral resx. Otherwise it returns null for every culture that has no entry of its own.
        /// </summary>
        public static string WorkCenterFeatureCanNotBeEmpty { get { return Get("WorkCenterFeatureCanNotBeEmpty"); } }
        #endregion

        #region Formatted texts
        /// <summary>
        /// string.Format runs with CultureInfo.CurrentCulture, while Get picks the text by
        /// CurrentUICulture, and the two cultures can differ. A null argument becomes an empty
        /// string. If the key is missing, Get returns null and string.Format throws
        /// ArgumentNullException. So unlike the plain properties, a missing formatted key fails
        /// with an exception.
        /// </summary>
        public static string AllocationWindowTimeIsNegativeForOperationFormat(object arg0) { return string.Format(Get("AllocationWindowTimeIsNegativeForOperationFormat"), arg0); }
        public static string AllocationWindowUoMHasNotBeenDefinedForOperationFormat(object arg0) { return string.Format(Get("AllocationWindowUoMHasNotBeenDefinedForOperationFormat"), arg0); }
        public static string BasedOnProductionOrderFormat(object arg0) { return string.Format(Get("BasedOnProductionOrderFormat"), arg0); }
        /// <summary>
        /// The three arguments fill {0}, {1} and {2}. A stored text that uses {3} or higher throws
        /// FormatException at this call. A text that uses fewer placeholders simply ignores the
        /// unused arguments, so a translation may drop or reorder indexes but must not add a new
        /// one.
        /// </summary>
        public static string BinLocationQuantityFromUserQueryDoesntMatchMaterialQuantityFormat(object arg0, object arg1, object arg2) { return string.Format(Get("BinLocationQuantityFromUserQueryDoesntMatchMaterialQuantityFormat"), arg0, arg1, arg2); }
        public static string BinLocationQuantityFromUserQueryDoesntMatchProductQuantityFormat(object arg0, object arg1, object arg2) { return string.Format(Get("BinLocationQuantityFromUserQueryDoesntMatchProductQuantityFormat"), arg0, arg1, arg2); }
        public static string BoMImporterBomIsOverridenFormat(object arg0) { return string.Format(Get("BoMImporterBomIsOverridenFormat"), arg0); }
        /// <summary>
        /// Example: if the stored text were "{1} missing in {0}" and the call passed ("BOM1",
        /// "ITEM7"), the result would be "ITEM7 missing in BOM1". The argument order is fixed by
        /// this signature, and each translation chooses where each index appears.
        /// </summary>
        public static string BoMImporterCantBeFoundFormat(object arg0, object arg1) { return string.Format(Get("BoMImporterCantBeFoundFormat"), arg0, arg1); }
        public static string BoMImporterInvalidFormat(object arg0, object arg1) { return string.Format(Get("BoMImporterInvalidFormat"), arg0, arg1); }
        public static string BoMImporterIssueMethodInvalidFormat(object arg0) { return string.Format(Get("BoMImporterIssueMethodInvalidFormat"), arg0); }
        public static string BoMImporterOutOfRangeFormat(object arg0, object arg1) { return string.Format(Get("BoMImporterOutOfRangeFormat"), arg0, arg1); }
        /// <summary>
        /// Each call does a fresh lookup and a fresh format. In a loop that reports progress for
        /// many rows, that means one GetString per message, which the ResourceManager answers from
        /// its cached resource set after the first read.
        /// </summary>
        public static string BoMImporterPhase1StatusUpdateFormat(object arg0, object arg1) { return string.Format(Get("BoMImporterPhase1StatusUpdateFormat"), arg0, arg1); }
        public static string BoMImporterProblemWithFeatureFormat(object arg0) { return string.Format(Get("BoMImporterProblemWithFeatureFormat"), arg0); }
        public static string BoMImporterQuantityMismatchFormat(object arg0, object arg1) { return string.Format(Get("BoMImporterQuantityMismatchFormat"), arg0, arg1); }
        public static string BoMImporterSupplierNotFoundFormat(object arg0) { return string.Format(Get("BoMImporterSupplierNotFoundFormat"), arg0); }
        public static string BoMImporterValueCantBeConvertedFormat(object arg0) { return string.Format(Get("BoMImporterValueCantBeConvertedFormat"), arg0); }
        public static string BoMOfItemCodeFormat(object arg0) { return string.Format(Get("BoMOfItemCodeFormat"), arg0); }
        /// <summary>
        /// One-argument members use the string.Format overload with a single object parameter. The
        /// stored text may use {0} several times, but any {1} in it throws FormatException.
        /// </summary>
        public static string BoMWithCodeHasMissingBXIDsPleaseRepairFormat(object arg0) { return string.Format(Get("BoMWithCodeHasMissingBXIDsPleaseRepairFormat"), arg0); }
        public static string BxIDHasNoValueForOperationBoMLineOfBoMFormat(object arg0, object arg1) { return string.Format(Get("BxIDHasNoValueForOperationBoMLineOfBoMFormat"), arg0, arg1); }
        public static string CannotCreateBookingForProductionOrderBecauseItsNotReleasedFormat(object arg0) { return string.Format(Get("CannotCreateBookingForProductionOrderBecauseItsNotReleasedFormat"), arg0); }
        public static string CannotFindBoMOperationForLineFormat(object arg0) { return string.Format(Get("CannotFindBoMOperationForLineFormat"), arg0); }
        public static string CannotFindTimeUnitFormat(object arg0) { return string.Format(Get("CannotFindTimeUnitFormat"), arg0); }
        public static string CannotGetOperationDataForLineItemBXIDFormat(object arg0, object arg1, object arg2) { return string.Format(Get("CannotGetOperationDataForLineItemBXIDFormat"), arg0, arg1, arg2); }
        /// <summary>
        /// These undo texts only build a message from the value they are given. Whether the issue
        /// is linked to more than one production order is decided by the caller, not here.
        /// </summary>
        public static string CannotUndoIssueForProductionBecauseItIsLinkedToMoreThanOneProductionOrderFormat(object arg0) { return string.Format(Get("CannotUndoIssueForProductionBecauseItIsLinkedToMoreThanOneProductionOrderFormat"), arg0); }
        public static string CannotUndoReceiptFromProductionBecauseItIsLinkedToMoreThanOneProductionOrderFormat(object arg0) { return string.Format(Get("CannotUndoReceiptFromProductionBecauseItIsLinkedToMoreThanOneProductionOrderFormat"), arg0); }
        public static string CategoryCodeIDNotFoundFormat(object arg0) { return string.Format(Get("CategoryCodeIDNotFoundFormat"), arg0); }
        public static string ConversionTypeNotSupportedFormat(object arg0) { return string.Format(Get("ConversionTypeNotSupportedFormat"), arg0); }
        public static string DocEntriesDifferentFormat(object arg0, object arg1) { return string.Format(Get("DocEntriesDifferentFormat"), arg0, arg1); }
        public static string DueDateIsEmptyForLineFormat(object arg0) { return string.Format(Get("DueDateIsEmptyForLineFormat"), arg0); }
        /// <summary>
        /// The digit in the name belongs to the key and is not used by the code as a count or an
        /// index. The single argument goes wherever the stored text places {0}.
        /// </summary>
        public static string Error0Format(object arg0) { return string.Format(Get("Error0Format"), arg0); }
        public static string GoodsIssueUndoFormat(object arg0) { return string.Format(Get("GoodsIssueUndoFormat"), arg0); }
        public static string GoodsReceiptUndoFormat(object arg0) { return string.Format(Get("GoodsReceiptUndoFormat"), arg0); }
        /// <summary>
        /// Y and N appear only in the key. The method checks no value; it formats the two arguments
        /// it receives into the stored text.
        /// </summary>
        public static string ImporterCanOnlyBeYOrNFormat(object arg0, object arg1) { return string.Format(Get("ImporterCanOnlyBeYOrNFormat"), arg0, arg1); }
        public static string ImporterFeatureNotFoundFormat(object arg0) { return string.Format(Get("ImporterFeatureNotFoundFormat"), arg0); }
        public static string ImporterInvalidSubtypeFormat(object arg0) { return string.Format(Get("ImporterInvalidSubtypeFormat"), arg0); }
        public static string ImporterMandatoryFormat(object arg0) { return string.Format(Get("ImporterMandatoryFormat"), arg0); }
        public static string ImporterNotAllowedFormat(object arg0) { return string.Format(Get("ImporterNotAllowedFormat"), arg0); }
        public static string ImporterNotSupportedRowTypeFormat(object arg0) { return string.Format(Get("ImporterNotSupportedRowTypeFormat"), arg0); }
        public static string ImporterObjectEmptyFormat(object arg0) { return string.Format(Get("ImporterObjectEmptyFormat"), arg0); }
        public static string ImporterObjectHeaderEmptyFormat(object arg0) { return string.Format(Get("ImporterObjectHeaderEmptyFormat"), arg0); }
        /// <summary>
        /// ImporterPhase1StatusUpdateFormat takes two arguments and
        /// ImporterPhase2StatusUpdateFormat takes three. Their resx texts must keep to those
        /// counts, or {2} in the phase 1 text throws FormatException.
        /// </summary>
        public static string ImporterPhase1StatusUpdateFormat(object arg0, object arg1) { return string.Format(Get("ImporterPhase1StatusUpdateFormat"), arg0, arg1); }
        public static string ImporterPhase2StatusUpdateFormat(object arg0, object arg1, object arg2) { return string.Format(Get("ImporterPhase2StatusUpdateFormat"), arg0, arg1, arg2); }
        public static string ImporterRowFormat(object arg0) { return string.Format(Get("ImporterRowFormat"), arg0); }
        public static string ImporterStartPhase2Format(object arg0) { return string.Format(Get("ImporterStartPhase2Format"), arg0); }
        /// <summary>
        /// This member has the same base name as BoMImporterValueCantBeConvertedFormat, but it
        /// takes two arguments where that one takes one. The two resx texts can therefore not be
        /// swapped without a FormatException if the one-argument text ends up using {1}.
        /// </summary>
        public static string ImporterValueCantBeConvertedFormat(object arg0, object arg1) { return string.Format(Get("ImporterValueCantBeConvertedFormat"), arg0, arg1); }
        public static string InvalidAmountValueFormat(object arg0) { return string.Format(Get("InvalidAmountValueFormat"), arg0); }
        public static string InvalidResourceSegmentToTimeLessThanFromFormat(object arg0) { return string.Format(Get("InvalidResourceSegmentToTimeLessThanFromFormat"), arg0); }
        public static string IssueForProductionUndoFormat(object arg0) { return string.Format(Get("IssueForProductionUndoFormat"), arg0); }
        public static string ItemGroupNotFoundForNumberFormat(object arg0, object arg1) { return string.Format(Get("ItemGroupNotFoundForNumberFormat"), arg0, arg1); }
        public static string ItemNotFoundForCodeFormat(object arg0) { return string.Format(Get("ItemNotFoundForCodeFormat"), arg0); }
        /// <summary>
        /// The key ends in RecipeWFormat exactly as written. A resx entry spelled differently leads
        /// to a null text and the ArgumentNullException described at the top of this region.
        /// </summary>
        public static string LastRowShouldBeAnOperationForTheRecipeWFormat(object arg0, object arg1) { return string.Format(Get("LastRowShouldBeAnOperationForTheRecipeWFormat"), arg0, arg1); }
        public static string MaCCBasedOnPriceListFormat(object arg0) { return string.Format(Get("MaCCBasedOnPriceListFormat"), arg0); }
        public static string MaCCCostSchemaCannotBeDeletedHasReferenceFormat(object arg0) { return string.Format(Get("MaCCCostSchemaCannotBeDeletedHasReferenceFormat"), arg0); }
        public static string MaCCCostSchemaDoesntExistFormat(object arg0) { return string.Format(Get("MaCCCostSchemaDoesntExistFormat"), arg0); }
        public static string MaCCCostSchemaNotFoundforItemFormat(object arg0) { return string.Format(Get("MaCCCostSchemaNotFoundforItemFormat"), arg0); }
        public static string MaCCCostTypeAppearsTwiceFormat(object arg0) { return string.Format(Get("MaCCCostTypeAppearsTwiceFormat"), arg0); }
        public static string MaCCCostTypeCannotBeDeletedHasReferenceFormat(object arg0) { return string.Format(Get("MaCCCostTypeCannotBeDeletedHasReferenceFormat"), arg0); }
        public static string MaCCCostTypeDoesntExistFormat(object arg0) { return string.Format(Get("MaCCCostTypeDoesntExistFormat"), arg0); }
        public static string MaCCCostTypeTimeUnitCannotBeEmptyFormat(object arg0) { return string.Format(Get("MaCCCostTypeTimeUnitCannotBeEmptyFormat"), arg0); }
        /// <summary>
        /// The arguments are passed through untouched. If the caller passes a price list object
        /// rather than its name, its ToString result is what appears in the message.
        /// </summary>
        public static string MaCCCouldNotCalculateNewPriceForPriceListFormat(object arg0, object arg1) { return string.Format(Get("MaCCCouldNotCalculateNewPriceForPriceListFormat"), arg0, arg1); }
        public static string MaCCCouldNotGetPriceOfItemFromPriceListFormat(object arg0, object arg1, object arg2) { return string.Format(Get("MaCCCouldNotGetPriceOfItemFromPriceListFormat"), arg0, arg1, arg2); }
        public static string MaCCDependantPriceListInCostSchemaFormat(object arg0, object arg1) { return string.Format(Get("MaCCDependantPriceListInCostSchemaFormat"), arg0, arg1); }
        public static string MaCCDuplicatePriceListInCostSchemaFormat(object arg0, object arg1) { return string.Format(Get("MaCCDuplicatePriceListInCostSchemaFormat"), arg0, arg1); }
        public static string MaCCIntermediateCostCannotBeDeletedHasReferenceFormat(object arg0) { return string.Format(Get("MaCCIntermediateCostCannotBeDeletedHasReferenceFormat"), arg0); }
        public static string MaCCInvalidCostSchemaInItemFormat(object arg0, object arg1) { return string.Format(Get("MaCCInvalidCostSchemaInItemFormat"), arg0, arg1); }
        public static string MaCCInvalidCostSchemaInItemGroupFormat(object arg0, object arg1) { return string.Format(Get("MaCCInvalidCostSchemaInItemGroupFormat"), arg0, arg1); }
        public static string MaCCInvalidLineReferenceInCostSchemaFormat(object arg0) { return string.Format(Get("MaCCInvalidLineReferenceInCostSchemaFormat"), arg0); }
        public static string MaCCInvalidPriceSchemaInItemFormat(object arg0, object arg1) { return string.Format(Get("MaCCInvalidPriceSchemaInItemFormat"), arg0, arg1); }
        public static string MaCCInvalidPriceSchemaInItemGroupFormat(object arg0, object arg1) { return string.Format(Get("MaCCInvalidPriceSchemaInItemGroupFormat"), arg0, arg1); }
        public static string MaCCNonExistentCostTypeReferenceInCostSchemaFormat(object arg0) { return string.Format(Get("MaCCNonExistentCostTypeReferenceInCostSchemaFormat"), arg0); }
        public static string MaCCNonExistentNameReferenceInCostSchemaFormat(object arg0) { return string.Format(Get("MaCCNonExistentNameReferenceInCostSchemaFormat"), arg0); }
        public static string MaCCPriceSchemaCannotBeDeletedHasReferenceFormat(object arg0) { return string.Format(Get("MaCCPriceSchemaCannotBeDeletedHasReferenceFormat"), arg0); }
        public static string MaCCPriceSchemaDoesntExistFormat(object arg0) { return string.Format(Get("MaCCPriceSchemaDoesntExistFormat"), arg0); }
        public static string MaCCPriceSchemaNotFoundforItemFormat(object arg0) { return string.Format(Get("MaCCPriceSchemaNotFoundforItemFormat"), arg0); }
        public static string MaCCUndefinedSourceFieldInCostSchemaFormat(object arg0) { return string.Format(Get("MaCCUndefinedSourceFieldInCostSchemaFormat"), arg0); }
        /// <summary>
        /// Only the two values given are formatted; no divisibility is tested here. For example, a
        /// call with 10 and 3 puts 10 and 3 into the text whatever the caller's own check decided.
        /// </summary>
        public static string MainQuantityIsNotDivisibleByMainProductsProductionMultipleFormat(object arg0, object arg1) { return string.Format(Get("MainQuantityIsNotDivisibleByMainProductsProductionMultipleFormat"), arg0, arg1); }
        public static string ManOpImporterManOpIsOverriddenFormat(object arg0) { return string.Format(Get("ManOpImporterManOpIsOverriddenFormat"), arg0); }
        public static string ManufacturingOperationHasInvalidCodeFormat(object arg0) { return string.Format(Get("ManufacturingOperationHasInvalidCodeFormat"), arg0); }
        public static string MilestoneTypeCannotBeMilestoneForTheByProductFormat(object arg0, object arg1) { return string.Format(Get("MilestoneTypeCannotBeMilestoneForTheByProductFormat"), arg0, arg1); }
        public static string MilestoneTypeCannotBeMilestoneForTheUnfinishedProductFormat(object arg0, object arg1) { return string.Format(Get("MilestoneTypeCannotBeMilestoneForTheUnfinishedProductFormat"), arg0, arg1); }
        public static string MoreThanOneItemsFoundForFormat(object arg0) { return string.Format(Get("MoreThanOneItemsFoundForFormat"), arg0); }
        public static string MoreThanOneProductTreesLineFoundByFilterFormat(object arg0) { return string.Format(Get("MoreThanOneProductTreesLineFoundByFilterFormat"), arg0); }
        public static string MoreThanOnePurchaseOrderLineExtensionFoundForFilterFormat(object arg0) { return string.Format(Get("MoreThanOnePurchaseOrderLineExtensionFoundForFilterFormat"), arg0); }
        public static string MoreThanOnePurchaseOrderLineMaterialFoundForFilterFormat(object arg0) { return string.Format(Get("MoreThanOnePurchaseOrderLineMaterialFoundForFilterFormat"), arg0); }
        public static string MoreThanOnePurchaseOrderLineProductFoundForFilterFormat(object arg0) { return string.Format(Get("MoreThanOnePurchaseOrderLineProductFoundForFilterFormat"), arg0); }
        public static string MoreThanOneResourceAllocationFoundForFormat(object arg0) { return string.Format(Get("MoreThanOneResourceAllocationFoundForFormat"), arg0); }
        public static string MoreThanOneShiftDayTypeFoundByFilterFormat(object arg0) { return string.Format(Get("MoreThanOneShiftDayTypeFoundByFilterFormat"), arg0); }
        public static string MoreThanOneShiftPlanFoundByFilterFormat(object arg0) { return string.Format(Get("MoreThanOneShiftPlanFoundByFilterFormat"), arg0); }
        public static string MoreThanOneWorkCenterRequirementDefinedForOperationFormat(object arg0) { return string.Format(Get("MoreThanOneWorkCenterRequirementDefinedForOperationFormat"), arg0); }
        public static string NoBoMLineFoundForOperationCodeProductCodeFormat(object arg0, object arg1) { return string.Format(Get("NoBoMLineFoundForOperationCodeProductCodeFormat"), arg0, arg1); }
        public static string NoCurrencyConversionFormat(object arg0, object arg1) { return string.Format(Get("NoCurrencyConversionFormat"), arg0, arg1); }
        public static string NoPriceForItemInPriceListFormat(object arg0, object arg1) { return string.Format(Get("NoPriceForItemInPriceListFormat"), arg0, arg1); }
        public static string NoProductLineNorProductionOrderFoundForIDFormat(object arg0) { return string.Format(Get("NoProductLineNorProductionOrderFoundForIDFormat"), arg0); }
        public static string NoProductionOrderFoundForDocEntryFormat(object arg0) { return string.Format(Get("NoProductionOrderFoundForDocEntryFormat"), arg0); }
        public static string NoPurchaseOrderLineExtensionFoundForFilterFormat(object arg0) { return string.Format(Get("NoPurchaseOrderLineExtensionFoundForFilterFormat"), arg0); }
        public static string NoPurchaseOrderLineMaterialFoundForFilterFormat(object arg0) { return string.Format(Get("NoPurchaseOrderLineMaterialFoundForFilterFormat"), arg0); }
        public static string NoPurchaseOrderLineProductFoundForFilterFormat(object arg0) { return string.Format(Get("NoPurchaseOrderLineProductFoundForFilterFormat"), arg0); }
        public static string NoSupplierFoundForCodeFormat(object arg0) { return string.Format(Get("NoSupplierFoundForCodeFormat"), arg0); }
        public static string NoWorkCenterRequirementsDefinedForOperationFormat(object arg0) { return string.Format(Get("NoWorkCenterRequirementsDefinedForOperationFormat"), arg0); }
        public static string OperationBreakIsEmptyForOperationFormat(object arg0) { return string.Format(Get("OperationBreakIsEmptyForOperationFormat"), arg0); }
        public static string OperationObjectIsNotInitializedForBoMLineFormat(object arg0, object arg1) { return string.Format(Get("OperationObjectIsNotInitializedForBoMLineFormat"), arg0, arg1); }
        public static string OperationTimeUoMIsEmptyForOperationFormat(object arg0) { return string.Format(Get("OperationTimeUoMIsEmptyForOperationFormat"), arg0); }
        public static string OutsourcedOperationCannotBePrecededByABackflushMaterialFormat(object arg0, object arg1) { return string.Format(Get("OutsourcedOperationCannotBePrecededByABackflushMaterialFormat"), arg0, arg1); }
        public static string OutsourcingStockAdjustmentForProductionOrderOperationFormat(object arg0) { return string.Format(Get("OutsourcingStockAdjustmentForProductionOrderOperationFormat"), arg0); }
        /// <summary>
        /// The arguments are typed as object, so numbers are boxed and written with the current
        /// culture's format. A decimal 1234.5 prints as "1234,5" under a culture whose decimal
        /// separator is a comma.
        /// </summary>
        public static string PDCBookingForProductionOrderOperationFormat(object arg0, object arg1) { return string.Format(Get("PDCBookingForProductionOrderOperationFormat"), arg0, arg1); }
        public static string PDCStockAdjustmentForProductionOrderOperationFormat(object arg0, object arg1) { return string.Format(Get("PDCStockAdjustmentForProductionOrderOperationFormat"), arg0, arg1); }
        public static string PriceIs0ForItemPriceListFormat(object arg0, object arg1) { return string.Format(Get("PriceIs0ForItemPriceListFormat"), arg0, arg1); }
        public static string ProductionOrderCloseCorrectionFormat(object arg0) { return string.Format(Get("ProductionOrderCloseCorrectionFormat"), arg0); }
        public static string ProductiveRatioCouldNotBeNegativeFormat(object arg0) { return string.Format(Get("ProductiveRatioCouldNotBeNegativeFormat"), arg0); }
        public static string QuantityMustBeNegativeForTheByProductFormat(object arg0, object arg1) { return string.Format(Get("QuantityMustBeNegativeForTheByProductFormat"), arg0, arg1); }
        public static string QuantityMustBeNegativeForTheUnfinishedProductFormat(object arg0, object arg1) { return string.Format(Get("QuantityMustBeNegativeForTheUnfinishedProductFormat"), arg0, arg1); }
        public static string QuantityMustMatchMainQuantityForTheUnfinishedProductFormat(object arg0, object arg1) { return string.Format(Get("QuantityMustMatchMainQuantityForTheUnfinishedProductFormat"), arg0, arg1); }
        public static string ReceiptFromProductionStockAdjustmentForProductionOrderOperationFormat(object arg0) { return string.Format(Get("ReceiptFromProductionStockAdjustmentForProductionOrderOperationFormat"), arg0); }
        public static string ReceiptFromProductionUndoFormat(object arg0) { return string.Format(Get("ReceiptFromProductionUndoFormat"), arg0); }
        public static string ResourceFeaturesQueryLinkedNotImplementedYetForResourceTypeFormat(object arg0) { return string.Format(Get("ResourceFeaturesQueryLinkedNotImplementedYetForResourceTypeFormat"), arg0); }
        public static string RowCannotBeFollowedByMoreThanOneUnfinishedProductFormat(object arg0) { return string.Format(Get("RowCannotBeFollowedByMoreThanOneUnfinishedProductFormat"), arg0); }
        public static string RowCostCannotHaveMilestoneTypeFormat(object arg0) { return string.Format(Get("RowCostCannotHaveMilestoneTypeFormat"), arg0); }
        public static string RowCostIssueMethodMustBeBackflushFormat(object arg0) { return string.Format(Get("RowCostIssueMethodMustBeBackflushFormat"), arg0); }
        public static string RowIssueTypeMustBeManualForSupplierFormat(object arg0) { return string.Format(Get("RowIssueTypeMustBeManualForSupplierFormat"), arg0); }
        public static string RowMiletoneTypeMustbeNoneItsIssueTypeIsBackflushFormat(object arg0) { return string.Format(Get("RowMiletoneTypeMustbeNoneItsIssueTypeIsBackflushFormat"), arg0); }
        public static string RowMustBeFollowedByUnfinishedProductBecauseOutsourcedFormat(object arg0) { return string.Format(Get("RowMustBeFollowedByUnfinishedProductBecauseOutsourcedFormat"), arg0); }
        public static string RowOperationShouldBeMilestonedItsOutsourcedFormat(object arg0) { return string.Format(Get("RowOperationShouldBeMilestonedItsOutsourcedFormat"), arg0); }
        public static string RowUnfinishedMaterialMustBePrecededByExactlyOneCorrespondingUnfinishedProductFormat(object arg0, object arg1) { return string.Format(Get("RowUnfinishedMaterialMustBePrecededByExactlyOneCorrespondingUnfinishedProductFormat"), arg0, arg1); }
        public static string RowUnfinishedMaterialMustHaveSameQuantityAsCorrespondingUnfinishedProductFormat(object arg0, object arg1) { return string.Format(Get("RowUnfinishedMaterialMustHaveSameQuantityAsCorrespondingUnfinishedProductFormat"), arg0, arg1); }
        /// <summary>
        /// The values are inserted as given, with no range check. The message reads correctly only
        /// if the caller passes the arguments in the order the stored text expects for {0} and {1}.
        /// </summary>
        public static string SequenceMaximumIsReachedForSequenceStartFormat(object arg0, object arg1) { return string.Format(Get("SequenceMaximumIsReachedForSequenceStartFormat"), arg0, arg1); }
        public static string SerialBatchQuantityFromUserQueryDoesntMatchMaterialQuantityFormat(object arg0, object arg1, object arg2) { return string.Format(Get("SerialBatchQuantityFromUserQueryDoesntMatchMaterialQuantityFormat"), arg0, arg1, arg2); }
        public static string SerialBatchQuantityFromUserQueryDoesntMatchProductQuantityFormat(object arg0, object arg1, object arg2) { return string.Format(Get("SerialBatchQuantityFromUserQueryDoesntMatchProductQuantityFormat"), arg0, arg1, arg2); }
        public static string TeardownGapUoMHasnotBeenDefinedForOperationFormat(object arg0) { return string.Format(Get("TeardownGapUoMHasnotBeenDefinedForOperationFormat"), arg0); }
        public static string TheItemIsBatchNumberedSoItsMilestoneTypeCanOnlyBeNoneFormat(object arg0, object arg1) { return string.Format(Get("TheItemIsBatchNumberedSoItsMilestoneTypeCanOnlyBeNoneFormat"), arg0, arg1); }
        public static string TheItemIsSerialNumberedSoItsMilestoneTypeCanOnlyBeNoneFormat(object arg0, object arg1) { return string.Format(Get("TheItemIsSerialNumberedSoItsMilestoneTypeCanOnlyBeNoneFormat"), arg0, arg1); }
        public static string UnfinishedProductMustBeFollowedByExactlyOneUnfinishedMaterialFormat(object arg0, object arg1) { return string.Format(Get("UnfinishedProductMustBeFollowedByExactlyOneUnfinishedMaterialFormat"), arg0, arg1); }
        public static string UnfinishedProductMustBeSituatedBetweenTwoOperationLinesFormat(object arg0, object arg1) { return string.Format(Get("UnfinishedProductMustBeSituatedBetweenTwoOperationLinesFormat"), arg0, arg1); }
        public static string UnknownRowTypeFormat(object arg0) { return string.Format(Get("UnknownRowTypeFormat"), arg0); }
        public static string WarehouseConfiguredInSettingsDoesNotExistsFormat(object arg0) { return string.Format(Get("WarehouseConfiguredInSettingsDoesNotExistsFormat"), arg0); }
        public static string WorkCenterFeatureIsEmptyForOperationFormat(object arg0) { return string.Format(Get("WorkCenterFeatureIsEmptyForOperationFormat"), arg0); }
        /// <summary>
        /// This is the last formatted text. Each method in this region uses the string.Format
        /// overload whose object-parameter count equals its own argument count, so none of them
        /// builds a params array.
        /// </summary>
        public static string WorkCenterIsMandatoryButEmptyForOperationFormat(object arg0) { return string.Format(Get("WorkCenterIsMandatoryButEmptyForOperationFormat"), arg0); }
        #endregion
    }

    /// <summary>The descriptions of valid values (VV..._&lt;value&gt;).</summary>
    public static class D
    {
        /// <summary>
        /// Each member reads its key through L.Get, so these texts follow the same ResourceManager
        /// and culture rules as L's properties. A missing key returns null here too. The letter
        /// after the underscore is part of the key and is not parsed.
        /// </summary>
        public static string VVWCJournalEntryType_E { get { return L.Get("VVWCJournalEntryType_E"); } }
        public static string VVWCJournalEntryType_I { get { return L.Get("VVWCJournalEntryType_I"); } }
        public static string VVWCJournalEntryType_N { get { return L.Get("VVWCJournalEntryType_N"); } }
    }

    /// <summary>The exception texts of the resource handling.</summary>
    public static class C
    {
        /// <summary>
        /// These members have no Format suffix but work the same way as L's formatted ones. Each
        /// looks up its text, then calls string.Format with one argument. It throws
        /// ArgumentNullException if the key is missing and FormatException if the text uses an
        /// index above {0}.
        /// </summary>
        public static string ExceptionMoreThanOnePrOOpParamFoundForFilter(object arg0) { return string.Format(L.Get("ExceptionMoreThanOnePrOOpParamFoundForFilter"), arg0); }
        public static string ExceptionMoreThanOnePrOOpResReqFoundForFilter(object arg0) { return string.Format(L.Get("ExceptionMoreThanOnePrOOpResReqFoundForFilter"), arg0); }
        /// <summary>
        /// This only returns a message string. It neither creates nor throws an exception, so the
        /// caller must wrap the string in one itself.
        /// </summary>
        public static string ExceptionUnhandledResourceType(object arg0) { return string.Format(L.Get("ExceptionUnhandledResourceType"), arg0); }
    }
}
