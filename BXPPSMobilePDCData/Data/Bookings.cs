// The Mobile PDC DTOs of operations and PDC bookings with their materials, products, serial/batch numbers and bins.
using System;
using System.Collections.Generic;

namespace BXPPSMobilePDCData
{
    /// <summary>
    /// Returned by GetOperationByID, GetOperationByIDQC, GetActivePendingOperations and
    /// QueryOperationsForProductionMonitor, so a field added here appears in all of their
    /// responses.
    /// </summary>
    public class Operation
    {
        public string Code { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// "DocEntry-LineNum", optionally followed by "-WorkCenter".
        /// </summary>
        public string ScannedOperationID { get; set; }
        public string Feature { get; set; }
        public string PreferredWorkCenter { get; set; }
        /// <summary>
        /// The production order entry and number are strings in this type, unlike the int fields of
        /// OperationToQC.
        /// </summary>
        public string ProductionOrderDocEntry { get; set; }
        public string ProductionOrderDocNum { get; set; }
        public string OperationCode { get; set; }
        public string OperationName { get; set; }
        public string MainProductCode { get; set; }
        public string MainProductName { get; set; }
        public string MainProductUoM { get; set; }
        public string Warehouse { get; set; }
        public decimal PlannedQuantity { get; set; }
        public decimal OpenQuantity { get; set; }
        public decimal CompletedQuantity { get; set; }
        public decimal RejectedQuantity { get; set; }
        public decimal SetupTimeInSeconds { get; set; }
        public decimal JobTimeInSeconds { get; set; }
        /// <summary>
        /// The due moment and the last-booking moment are each a DateTime plus a TimeSpan, as in
        /// PTMRecord.
        /// </summary>
        public DateTime DueDate { get; set; }
        public TimeSpan DueTime { get; set; }
        /// <summary>
        /// The six LastPDCBooking fields describe a single booking together; LastPDCBookingCode
        /// uses the same PDCPostingCodes enum as PDCBooking.PDCBookingCode.
        /// </summary>
        public PDCPostingCodes LastPDCBookingCode { get; set; }
        public DateTime LastPDCBookingDate { get; set; }
        public TimeSpan LastPDCBookingTime { get; set; }
        public string LastPDCBookingID { get; set; }
        public string LastPDCBookingWorkCenter { get; set; }
        public string LastPDCBookingComment { get; set; }
        public bool IsPDCEnabled { get; set; }
        public bool IsOutsourced { get; set; }
        public bool IsCompleted { get; set; }
        /// <summary>
        /// Serialized as IsPMXManagedWarehouse, while PDCBooking spells it IsPmxManagedWarehouse,
        /// so the two JSON names differ in case.
        /// </summary>
        public bool IsPMXManagedWarehouse { get; set; }
        public string ProdOrderBatchNumber { get; set; }
        public string ProdOrderBatchNumber2 { get; set; }
        /// <summary>
        /// This field is not nullable, so an unset best-before date is sent as DateTime.MinValue
        /// rather than null.
        /// </summary>
        public DateTime ProdOrderBestBeforeDate { get; set; }
        public string ProdOrderInputLocationCode { get; set; }
        public string ProdOrderOutputLocationCode { get; set; }
        public string ProdOrderProductionLineCode { get; set; }
        public int EmployeeID { get; set; }
        public string EmployeeFirstName { get; set; }
        public string EmployeeLastName { get; set; }
    }

    /// <summary>
    /// Sent as a list in the POST body of CreatePDCbookings, returned by
    /// QueryPDCBookingsByManyParameters, and sent one at a time by PUT to
    /// ApproveOrRejectPDCbooking.
    /// </summary>
    public class PDCBooking
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public PDCPostingCodes PDCBookingCode { get; set; }
        public string ScannedOperationID { get; set; }
        public string ProductionOrderDocEntry { get; set; }
        public string ProductionOrderDocNum { get; set; }
        public string ProductionOrderOperationID { get; set; }
        public string OperationCode { get; set; }
        public string OperationName { get; set; }
        public string WorkCenterCode { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public DateTime Date { get; set; }
        public TimeSpan Time { get; set; }
        public int EmployeeID { get; set; }
        /// <summary>
        /// Named EmployeeNameFirst and EmployeeNameLast here but EmployeeFirstName and
        /// EmployeeLastName in Operation and the journal types, so mapping between them cannot rely
        /// on matching names.
        /// </summary>
        public string EmployeeNameFirst { get; set; }
        public string EmployeeNameLast { get; set; }
        /// <summary>
        /// Completed and rejected quantities are two decimals, matching the completedQuantity and
        /// rejectedQuantity arguments of the material and product lookups.
        /// </summary>
        public decimal CompletedQuantity { get; set; }
        public decimal RejectedQuantity { get; set; }
        public string CompletedWarehouse { get; set; }
        public decimal PersonDuration { get; set; }
        public decimal MachineDuration { get; set; }
        public bool IsJobCompleted { get; set; }
        /// <summary>
        /// Approval and processing state is spread over four bools and an error text rather than
        /// one status value.
        /// </summary>
        public bool NeedsApprove { get; set; }
        public bool ApprovalAccepted { get; set; }
        public bool ApprovalRejected { get; set; }
        public bool Processed { get; set; }
        public string InventoryProcessError { get; set; }
        public bool IsNew { get; set; }
        public bool IsModifiable { get; set; }
        public string Comment { get; set; }
        /// <summary>
        /// BinLocation is an int here, and BinLocationName carries the text.
        /// </summary>
        public int BinLocation { get; set; }
        public string BinLocationName { get; set; }
        public bool IsPmxManagedWarehouse { get; set; }
        /// <summary>
        /// Materials and by-products are lists, while the main product is a separate PDCProduct,
        /// even though PDCProduct also has an IsMainProduct flag.
        /// </summary>
        public List<PDCMaterial> Materials { get; set; }
        public List<PDCProduct> ByProducts { get; set; }
        public PDCProduct MainProduct { get; set; }
    }

    /// <summary>
    /// The element type of the list that GetMaterialsForOperation returns and of
    /// PDCBooking.Materials.
    /// </summary>
    public class PDCMaterial
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string PDCCode { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public string InventoryUoM { get; set; }
        public string ProductionOrderOperationID { get; set; }
        public string ProductionOrderMaterialLineID { get; set; }
        public int MaterialType { get; set; }
        /// <summary>
        /// VisOrder is nullable, so it can be absent, unlike the other int fields, which default to
        /// 0.
        /// </summary>
        public int? VisOrder { get; set; }
        public decimal Quantity { get; set; }
        public decimal PlannedQuantity { get; set; }
        public decimal QuantityBase { get; set; }
        public string WarehouseCode { get; set; }
        public int BinLocation { get; set; }
        public string BinLocationName { get; set; }
        public bool IsSerial { get; set; }
        public bool IsBatch { get; set; }
        public bool IsNew { get; set; }
        public MaterialSource Source { get; set; }
        public MaterialOrigin Origin { get; set; }
        /// <summary>
        /// The nested serial/batch and bin lists are not created by this class, so they stay null
        /// unless the sender fills them.
        /// </summary>
        public List<PDCSerialBatch> SerialBatchNumbers { get; set; }
        public List<PDCBinLocation> BinLocations { get; set; }
    }

    /// <summary>
    /// The element type of the list that GetProductsForOperation returns and of
    /// PDCBooking.ByProducts, and also the type of PDCBooking.MainProduct.
    /// </summary>
    public class PDCProduct
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string PDCCode { get; set; }
        public string ProductCode { get; set; }
        public string ProductName { get; set; }
        public string InventoryUoM { get; set; }
        public string ProductionOrderOperationID { get; set; }
        public string ProductionOrderProductLineID { get; set; }
        public int ProductType { get; set; }
        public decimal CompletedQuantity { get; set; }
        public decimal RejectedQuantity { get; set; }
        public decimal PlannedQuantity { get; set; }
        public decimal QuantityBase { get; set; }
        public string Warehouse { get; set; }
        public int BinLocation { get; set; }
        public string BinLocationName { get; set; }
        /// <summary>
        /// LUID and SSCC are the same pair of fields as in SerialShippingContainer, the type the
        /// SSCC endpoints return.
        /// </summary>
        public int LUID { get; set; }
        public string SSCC { get; set; }
        public bool IsSerial { get; set; }
        public bool IsBatch { get; set; }
        public bool IsNew { get; set; }
        public bool IsMainProduct { get; set; }
        public bool IsUnfinishedProduct { get; set; }
        /// <summary>
        /// These two are flags only; PDCSerialBatch holds the SerialBatchNumber2 and BestBeforeDate
        /// fields of the same names.
        /// </summary>
        public bool HasBatchNumber2 { get; set; }
        public bool HasBestBeforeDate { get; set; }
        public List<PDCSerialBatch> SerialBatchNumbers { get; set; }
        public List<PDCBinLocation> BinLocations { get; set; }
    }

    /// <summary>
    /// One serial or batch entry of a material or product; IsSerial tells which kind of number it
    /// holds.
    /// </summary>
    public class PDCSerialBatch
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public bool IsSerial { get; set; }
        public string SerialBatchNumber { get; set; }
        public string SerialBatchNumber2 { get; set; }
        public DateTime BestBeforeDate { get; set; }
        public string SSCC { get; set; }
        public decimal Quantity { get; set; }
        /// <summary>
        /// Each entry has one Quantity plus an IsQuantityRejected flag, rather than the separate
        /// completed and rejected fields that PDCProduct has.
        /// </summary>
        public bool IsQuantityRejected { get; set; }
        public int BinLocation { get; set; }
        public bool IsNew { get; set; }
    }

    /// <summary>
    /// A quantity on one bin, with the same rejected flag as PDCSerialBatch.
    /// </summary>
    public class PDCBinLocation
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public int BinLocation { get; set; }
        public string BinLocationName { get; set; }
        public decimal Quantity { get; set; }
        public bool IsQuantityRejected { get; set; }
    }

    /// <summary>
    /// Returned as a list by GetBatchNumbersForItem and singly by GetSerialNumberForItem;
    /// BinLocation is a string here, unlike the int bin fields of the booking types.
    /// </summary>
    public class SerialBatchItem
    {
        public string Number { get; set; }
        public string Warehouse { get; set; }
        public string BinLocation { get; set; }
        public decimal AvailableQuantity { get; set; }
        public decimal SelectedQuantity { get; set; }
        /// <summary>
        /// Newtonsoft writes each KeyValuePair as an object with Key and Value properties, so
        /// clients receive an array of such objects.
        /// </summary>
        public List<KeyValuePair<string, decimal>> BinLocationList { get; set; }
    }

    /// <summary>
    /// Returned by GetItemByItemCode; isBatch starts with a lower-case letter, so its JSON name is
    /// isBatch, while the field next to it is IsSerial.
    /// </summary>
    public class Item
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string DefaultWarehouseCode { get; set; }
        public string UoM { get; set; }
        public bool isBatch { get; set; }
        public bool IsSerial { get; set; }
    }

    public class BinLocation
    {
        public int InternalNumber { get; set; }
        public string BinLocationCode { get; set; }
        public string BarCode { get; set; }
        public string AlternativeSortCode { get; set; }
        public string Description { get; set; }
        public string WarehouseCode { get; set; }
        /// <summary>
        /// These three flags can be null as well as true or false.
        /// </summary>
        public bool? Deleted { get; set; }
        public bool? IsInactive { get; set; }
        public bool? IsSystemBin { get; set; }
    }

    /// <summary>
    /// Returned by GenerateSSCC and ValidateExistingSSCC, and as a list by
    /// GetSSCCByStorageLocationCode.
    /// </summary>
    public class SerialShippingContainer
    {
        public int LUID { get; set; }
        public string SSCC { get; set; }
    }
}
