/*
 * Converts data between the mobile shop-floor client's data objects (employees, PDC bookings with
 * their materials, products, serial/batch and bin rows, operations, quality-check journals,
 * work-center journal and ticket entries) and the rows of BxPPSDataSet, in both directions. The
 * class has no fields, so every method depends only on its arguments and on the ppsBLL queries it
 * makes, and calls can come in any order. On the inbound path, GetPDCBookingDataToPPS builds one
 * new data set from client bookings, using FillPDCBookingRow, FillPDCBookingMaterialRow and
 * FillPDCBookingProductRow for each row. On the outbound path, GetPDCBookingDataToData gathers
 * keys from the booking tables, loads the items, employees, order lines, orders and bin locations
 * it needs in batches, and then uses the Fill*Data methods to rebuild each booking's tree. The
 * other methods are one-row conversions, some of which also run their own lookups through ppsBLL.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data;

using BXPPSMobilePDCData;
using BxPPSDataSets;
using BXPPSMobilePDCServices;

using BxLibCore;
using BxDALInterfaces;
using TorveRex;
using BxPPSDALModules;

using BxPPSDataSets.DataObjects;

using VVPDCProcessStateEnum = BxPPSDataSets.BxPPSDataSet.VVPDCProcessStateEnum;
using VVPDCPostingCodeEnum = BxPPSDataSets.BxPPSDataSet.VVPDCPostingCodeEnum;
using VVProductTypeEnum = BxPPSDataSets.BxPPSDataSet.VVProductTypeEnum;
using VVOperationResourceTypeEnum = BxPPSDataSets.BxPPSDataSet.VVOperationResourceTypeEnum;
using VVMilestoneTypeEnum = BxPPSDataSets.BxPPSDataSet.VVMilestoneTypeEnum;
using VVSerialNumberSatusEnum = BxPPSDataSets.BxPPSDataSet.VVSerialNumberSatusEnum;
using VVOperationParameterValueTypesEnum = BxPPSDataSets.BxPPSDataSet.VVOperationParameterValueTypesEnum;
using VVQualityCodeEnum = BxPPSDataSets.BxPPSDataSet.VVQualityCodeEnum;
using VVQAJournalRowTypeEnum = BxPPSDataSets.BxPPSDataSet.VVQAJournalRowTypeEnum;
using VVWCJournalEntryTypeEnum = BxPPSDataSets.BxPPSDataSet.VVWCJournalEntryTypeEnum;
using VVWCJournalEntryStateEnum = BxPPSDataSets.BxPPSDataSet.VVWCJournalEntryStateEnum;

namespace BXPPSMobilePDCBLL {
    /// <summary>
    /// Holds no state between calls. Some methods query through ppsBLL, using either the session
    /// they are given or ppsBLL.DBConnectionParams, so their results depend on the database at the
    /// time of the call.
    /// </summary>
    public class BXPPSMobilePDCDataConverter
    {
        /// <summary>
        /// Returns null when emp is null. Otherwise it copies identity fields from emp, takes
        /// employeeId as the PDC id, and sets each permission flag from a role code read from
        /// configuration. The four configuration reads happen on every call, so a changed
        /// configuration takes effect on the next call. PDC and PTM terminal access is always
        /// granted. The other flags each need three things: a non-empty configured code, non-null
        /// emp.Roles, and a whole-code match found by HasRole.
        /// </summary>
        public BXPPSMobilePDCData.Employee GetEmployeeData(BxDBConnectionParams session, BxPPSBLLModule ppsBLL, BxPPSDataSet.EmployeesRow emp, string employeeId)
        {
            if (emp == null)
                return null;

            // The four configuration values are role codes. Each one is looked up in emp.Roles
            // below. An empty value turns off the matching permission rather than granting it.
            string adminReportRoleCode = ppsBLL.GetBXConfigValue(session, "BXPTCAPR");
            string workerManagementRoleCode = ppsBLL.GetBXConfigValue(session, "BXPTCWMR");
            string qualityCheckRoleCode = ppsBLL.GetBXConfigValue(session, "BXPTCQCR");
            string workCenterAdministrationRoleCode = ppsBLL.GetBXConfigValue(session, "BXPTCWAR");

            // EmpNumber holds the employee id from the employee row, and EmpPDCId holds the
            // employeeId argument exactly as the caller passed it. The two can differ, and nothing
            // here reconciles them.
            Employee empData = new BXPPSMobilePDCData.Employee();
            empData.EmpNumber = emp.EmployeeIDSBO;
            empData.EmpPDCId = employeeId;
            empData.FirstName = emp.FirstNameSBO;
            empData.LastName = emp.LastNameSBO;
            empData.Department = emp.DepartmentSBO.ToString();
            // The empty check is needed because HasRole would match an empty role code against
            // many role strings.
            empData.CanApproveJobs = !BxCoreUtility.IsEmpty(adminReportRoleCode) && emp.Roles != null && HasRole(emp.Roles, adminReportRoleCode);
            // These two flags are not tied to any role, so every employee for whom a row is found
            // may use the PDC and PTM terminals.
            empData.CanUsePDCTerminal = true;
            empData.CanUsePTMTerminal = true;
            empData.CanUseWMTerminal = !BxCoreUtility.IsEmpty(workerManagementRoleCode) && emp.Roles != null && HasRole(emp.Roles, workerManagementRoleCode);
            empData.CanUseQCTerminal = !BxCoreUtility.IsEmpty(qualityCheckRoleCode) && emp.Roles != null && HasRole(emp.Roles, qualityCheckRoleCode);
            empData.IsWorkcenterAdmin = !BxCoreUtility.IsEmpty(workCenterAdministrationRoleCode) && emp.Roles != null && HasRole(emp.Roles, workCenterAdministrationRoleCode);
            empData.MaximumParallelOperations = emp.MaximumParallelOperations;

            return empData;
        }

        /// <summary>
        /// True when roleCode occurs in roles as a whole code, not as part of a longer code.
        /// </summary>
        private static bool HasRole(string roles, string roleCode)
        {
            // Ordinal search, so the match is case-sensitive. Example: with roles "QC1,QC" and
            // code "QC", the first hit at index 0 is rejected because '1' follows it. The next
            // search finds index 4, which has ',' before it and the end of the string after it, so
            // the method returns true.
            int idx = roles.IndexOf(roleCode, StringComparison.Ordinal);
            while (idx >= 0)
            {
                int end = idx + roleCode.Length;
                // A boundary is the start or end of the string, or any character that is not a
                // letter, digit or underscore. Underscores therefore count as part of a code: "QC"
                // does not match inside "QC_X".
                bool startOk = idx == 0 || !(char.IsLetterOrDigit(roles[idx - 1]) || roles[idx - 1] == '_');
                bool endOk = end == roles.Length || !(char.IsLetterOrDigit(roles[end]) || roles[end] == '_');
                if (startOk && endOk)
                    return true;
                // The search restarts at idx + 1 rather than at end, so overlapping occurrences
                // are still checked. The loop ends when IndexOf returns -1.
                idx = roles.IndexOf(roleCode, idx + 1, StringComparison.Ordinal);
            }
            return false;
        }

        /// <summary>
        /// Builds a new data set holding the bookings and their child rows (materials, by-products,
        /// main product, serial/batch and bin location rows). One counter, i, numbers the codes of
        /// every row across all tables, so codes stay unique within the returned data set. For
        /// example, two new bookings, each with one material, give the temporary codes "-1", "-2",
        /// "-3", "-4" in visiting order.
        /// </summary>
        public BxPPSDataSet GetPDCBookingDataToPPS(List<PDCBooking> createdPDCBookings, bool isForUpdate, DateTime now)
        {
            // The result is a fresh data set that holds only the rows built here. Child rows point
            // to their booking through BookingCode, not through a DataRelation set up in this
            // method.
            BxPPSDataSet ds = new BxPPSDataSet();
            // Codes come from this counter through SetCodeAndName. Per the summary, new rows get
            // negative temporary codes. The counter is shared by all tables, so no two rows in the
            // set share a code.
            int i = 1;

            foreach (PDCBooking data in createdPDCBookings)
            {
                BxPPSDataSet.PDCBookingRow bookingRow = ds.PDCBooking.NewPDCBookingRow();

                // In update mode the booking keeps the client's Code and Name and does not use the
                // counter. Its child rows still get new counter codes, which start at 1 because i
                // has not been advanced by the bookings.
                if(!isForUpdate)
                    BxCoreUtility.SetCodeAndName(bookingRow, i++, true);
                else
                {
                    bookingRow.Code = data.Code;
                    bookingRow.Name = data.Name;
                }

                // FillPDCBookingRow must run before the child loops below. Those loops read
                // bookingRow.WorkCenter and bookingRow.IsPmxManagedWarehouse, which only exist
                // once it has filled them.
                this.FillPDCBookingRow(bookingRow, data, now);

                ds.PDCBooking.AddPDCBookingRow(bookingRow);

                // A null Materials, ByProducts or MainProduct just skips that branch. An empty
                // list adds no rows.
                if(data.Materials != null)
                {
                    foreach(PDCMaterial materialData in data.Materials)
                    {
                        //Require a non zero quantity
                        if(materialData.Quantity == 0m)
                            continue;

                        // When a material is skipped for zero quantity, its serial/batch and bin
                        // rows are skipped with it. They are never written without their parent
                        // material.
                        BxPPSDataSet.PDCMaterialQuantitiesRow materialRow = ds.PDCMaterialQuantities.NewPDCMaterialQuantitiesRow();
                        BxCoreUtility.SetCodeAndName(materialRow, i++, true);
                        // This link uses the booking's final code, so it points to the client code
                        // in update mode and to the temporary code otherwise.
                        materialRow.BookingCode = bookingRow.Code;

                        this.FillPDCBookingMaterialRow(materialRow, materialData);

                        ds.PDCMaterialQuantities.AddPDCMaterialQuantitiesRow(materialRow);

                        //In case of Serial/Batch
                        if(materialData.SerialBatchNumbers != null)
                        {
                            foreach(PDCSerialBatch serialBatch in materialData.SerialBatchNumbers)
                            {
                                BxPPSDataSet.PDCSerialBatchRow serialBatchRow = ds.PDCSerialBatch.NewPDCSerialBatchRow();
                                BxCoreUtility.SetCodeAndName(serialBatchRow, i++, true);

                                serialBatchRow.IsForMaterial = true;
                                // ItemCode is copied from materialRow.MaterialCode, which
                                // FillPDCBookingMaterialRow filled a few lines earlier. So each
                                // serial row follows the material row's item code, not a separate
                                // field of the client data.
                                serialBatchRow.ItemCode = materialRow.MaterialCode;
                                serialBatchRow.IsSerialNumber = serialBatch.IsSerial;

                                // For bookings flagged IsPmxManagedWarehouse, serial/batch numbers
                                // are upper-cased, so "ab12" is stored as "AB12". Other bookings
                                // keep the text exactly as the client sent it.
                                serialBatchRow.SerialBatchNo = bookingRow.IsPmxManagedWarehouse ? serialBatch.SerialBatchNumber.ToUpper() : serialBatch.SerialBatchNumber;

                                // A serial number always counts as quantity 1, whatever quantity
                                // the client sent. A batch keeps its own quantity, for example
                                // 2.5.
                                serialBatchRow.Quantity = serialBatchRow.IsSerialNumber ? 1.0m : serialBatch.Quantity;
                                serialBatchRow.WorkCenter = bookingRow.WorkCenter;
                                serialBatchRow.ProductionOrderOperationID = materialData.ProductionOrderOperationID;
                                serialBatchRow.ProductionOrderProductMaterialLineID = materialData.ProductionOrderMaterialLineID;
                                // Material serial/batch rows are never marked rejected here.
                                // Product serial rows below take IsQuantityRejected from the
                                // client.
                                serialBatchRow.IsRejected = false;
                                serialBatchRow.BookingCode = bookingRow.Code;
                                serialBatchRow.BinLocation = serialBatch.BinLocation;

                                ds.PDCSerialBatch.AddPDCSerialBatchRow(serialBatchRow);
                            }
                        }
                        //In case of Bin Locations
                        if(materialData.BinLocations != null)
                        {
                            foreach(PDCBinLocation binLocation in materialData.BinLocations)
                            {
                                BxPPSDataSet.PDCBinLocationRow binLocationRow = ds.PDCBinLocation.NewPDCBinLocationRow();
                                BxCoreUtility.SetCodeAndName(binLocationRow, i++, true);

                                binLocationRow.IsForMaterial = true;
                                binLocationRow.ItemCode = materialRow.MaterialCode;
                                binLocationRow.Quantity = binLocation.Quantity;
                                binLocationRow.BinLocation = binLocation.BinLocation;
                                binLocationRow.WorkCenter = bookingRow.WorkCenter;
                                binLocationRow.ProductionOrderOperationID = materialData.ProductionOrderOperationID;
                                binLocationRow.ProductionOrderProductMaterialLineID = materialData.ProductionOrderMaterialLineID;
                                binLocationRow.IsRejected = false;
                                binLocationRow.BookingCode = bookingRow.Code;
                                binLocationRow.IsBatchNumber = false; // not in extended mode
                                binLocationRow.IsSerialNumber = false; // not in extended mode

                                ds.PDCBinLocation.AddPDCBinLocationRow(binLocationRow);
                            }
                        }
                    }
                }
                //By products
                if(data.ByProducts != null)
                {
                    // A by-product is skipped only when both its completed and rejected quantities
                    // are zero. Completed 0 with rejected 3 is kept.
                    foreach(PDCProduct productData in data.ByProducts)
                    {
                        //Require a non zero quantity
                        if(productData.CompletedQuantity == 0m && productData.RejectedQuantity == 0m)
                            continue;

                        BxPPSDataSet.PDCProductQuantitiesRow productRow = ds.PDCProductQuantities.NewPDCProductQuantitiesRow();
                        BxCoreUtility.SetCodeAndName(productRow, i++, true);
                        productRow.BookingCode = bookingRow.Code;

                        this.FillPDCBookingProductRow(productRow, productData);

                        ds.PDCProductQuantities.AddPDCProductQuantitiesRow(productRow);

                        //In case of Serial/Batch
                        if(productData.SerialBatchNumbers != null)
                        {
                            foreach(PDCSerialBatch serialBatch in productData.SerialBatchNumbers)
                            {
                                BxPPSDataSet.PDCSerialBatchRow serialBatchRow = ds.PDCSerialBatch.NewPDCSerialBatchRow();
                                BxCoreUtility.SetCodeAndName(serialBatchRow, i++, true);

                                // Product serial rows set IsForMaterial to false. That flag is
                                // what separates them from material serial rows in the shared
                                // PDCSerialBatch table.
                                serialBatchRow.IsForMaterial = false;
                                serialBatchRow.ItemCode = productRow.ProductCode;
                                serialBatchRow.IsSerialNumber = serialBatch.IsSerial;

                                serialBatchRow.SerialBatchNo = bookingRow.IsPmxManagedWarehouse ? serialBatch.SerialBatchNumber.ToUpper() : serialBatch.SerialBatchNumber;

                                serialBatchRow.Quantity = serialBatchRow.IsSerialNumber ? 1.0m : serialBatch.Quantity;
                                serialBatchRow.WorkCenter = bookingRow.WorkCenter;
                                serialBatchRow.ProductionOrderOperationID = productData.ProductionOrderOperationID;
                                serialBatchRow.ProductionOrderProductMaterialLineID = productData.ProductionOrderProductLineID;
                                serialBatchRow.IsRejected = serialBatch.IsQuantityRejected;
                                serialBatchRow.BookingCode = bookingRow.Code;
                                serialBatchRow.BinLocation = serialBatch.BinLocation;

                                // Only product serial rows carry the best-before date, second
                                // batch number and shipping container code. Material serial rows
                                // leave these fields at their defaults.
                                serialBatchRow.BestBeforeDate = serialBatch.BestBeforeDate;
                                // The second batch number follows the same upper-casing rule as
                                // the main number when the booking is flagged
                                // IsPmxManagedWarehouse.
                                serialBatchRow.BatchNumber2 = bookingRow.IsPmxManagedWarehouse ? serialBatch.SerialBatchNumber2.ToUpper() : serialBatch.SerialBatchNumber2;
                                serialBatchRow.SerialShippingContainerCode = serialBatch.SSCC;

                                ds.PDCSerialBatch.AddPDCSerialBatchRow(serialBatchRow);
                            }
                        }
                        //In case of Bin Locations
                        if(productData.BinLocations != null)
                        {
                            foreach(PDCBinLocation binLocation in productData.BinLocations)
                            {
                                BxPPSDataSet.PDCBinLocationRow binLocationRow = ds.PDCBinLocation.NewPDCBinLocationRow();
                                BxCoreUtility.SetCodeAndName(binLocationRow, i++, true);

                                binLocationRow.IsForMaterial = false;
                                binLocationRow.ItemCode = productRow.ProductCode;
                                binLocationRow.Quantity = binLocation.Quantity;
                                binLocationRow.BinLocation = binLocation.BinLocation;
                                binLocationRow.WorkCenter = bookingRow.WorkCenter;
                                binLocationRow.ProductionOrderOperationID = productData.ProductionOrderOperationID;
                                binLocationRow.ProductionOrderProductMaterialLineID = productData.ProductionOrderProductLineID;
                                binLocationRow.IsRejected = binLocation.IsQuantityRejected;
                                binLocationRow.BookingCode = bookingRow.Code;
                                binLocationRow.IsBatchNumber = false; // not in extended mode
                                binLocationRow.IsSerialNumber = false; // not in extended mode

                                ds.PDCBinLocation.AddPDCBinLocationRow(binLocationRow);
                            }
                        }
                    }
                }

                //Main product
                if(data.MainProduct != null)
                {
                    // Unlike materials and by-products, the main product has no zero-quantity
                    // check. When MainProduct is present it always gets a row, even with completed
                    // and rejected both zero. It goes into the same PDCProductQuantities table as
                    // the by-products.
                    BxPPSDataSet.PDCProductQuantitiesRow productRow = ds.PDCProductQuantities.NewPDCProductQuantitiesRow();
                    BxCoreUtility.SetCodeAndName(productRow, i++, true);
                    productRow.BookingCode = bookingRow.Code;

                    this.FillPDCBookingProductRow(productRow, data.MainProduct);

                    ds.PDCProductQuantities.AddPDCProductQuantitiesRow(productRow);

                    //In case of Serial/Batch
                    if(data.MainProduct.SerialBatchNumbers != null)
                    {
                        foreach(PDCSerialBatch serialBatch in data.MainProduct.SerialBatchNumbers)
                        {
                            BxPPSDataSet.PDCSerialBatchRow serialBatchRow = ds.PDCSerialBatch.NewPDCSerialBatchRow();
                            BxCoreUtility.SetCodeAndName(serialBatchRow, i++, true);

                            serialBatchRow.IsForMaterial = false;
                            serialBatchRow.ItemCode = productRow.ProductCode;
                            serialBatchRow.IsSerialNumber = serialBatch.IsSerial;

                            serialBatchRow.SerialBatchNo = bookingRow.IsPmxManagedWarehouse ? serialBatch.SerialBatchNumber.ToUpper() : serialBatch.SerialBatchNumber;

                            serialBatchRow.Quantity = serialBatchRow.IsSerialNumber ? 1.0m : serialBatch.Quantity;
                            serialBatchRow.WorkCenter = bookingRow.WorkCenter;
                            serialBatchRow.ProductionOrderOperationID = data.MainProduct.ProductionOrderOperationID;
                            serialBatchRow.ProductionOrderProductMaterialLineID = data.MainProduct.ProductionOrderProductLineID;
                            serialBatchRow.IsRejected = serialBatch.IsQuantityRejected;
                            serialBatchRow.BookingCode = bookingRow.Code;
                            serialBatchRow.BinLocation = serialBatch.BinLocation;

                            serialBatchRow.BestBeforeDate = serialBatch.BestBeforeDate;
                            serialBatchRow.BatchNumber2 = bookingRow.IsPmxManagedWarehouse ? serialBatch.SerialBatchNumber2.ToUpper() : serialBatch.SerialBatchNumber2;
                            serialBatchRow.SerialShippingContainerCode = serialBatch.SSCC;

                            ds.PDCSerialBatch.AddPDCSerialBatchRow(serialBatchRow);
                        }
                    }
                    //In case of Bin Locations
                    if(data.MainProduct.BinLocations != null)
                    {
                        foreach(PDCBinLocation binLocation in data.MainProduct.BinLocations)
                        {
                            BxPPSDataSet.PDCBinLocationRow binLocationRow = ds.PDCBinLocation.NewPDCBinLocationRow();
                            BxCoreUtility.SetCodeAndName(binLocationRow, i++, true);

                            binLocationRow.IsForMaterial = false;
                            binLocationRow.ItemCode = productRow.ProductCode;
                            binLocationRow.Quantity = binLocation.Quantity;
                            binLocationRow.BinLocation = binLocation.BinLocation;
                            binLocationRow.WorkCenter = bookingRow.WorkCenter;
                            binLocationRow.ProductionOrderOperationID = data.MainProduct.ProductionOrderOperationID;
                            binLocationRow.ProductionOrderProductMaterialLineID = data.MainProduct.ProductionOrderProductLineID;
                            binLocationRow.IsRejected = binLocation.IsQuantityRejected;
                            binLocationRow.BookingCode = bookingRow.Code;
                            binLocationRow.IsBatchNumber = false; // not in extended mode
                            binLocationRow.IsSerialNumber = false; // not in extended mode

                            ds.PDCBinLocation.AddPDCBinLocationRow(binLocationRow);
                        }
                    }
                }
            }

            // Rows are added in visiting order for each booking: the booking, then each material
            // followed by its serial and bin rows, then each by-product with its children, then
            // the main product with its children.
            return ds;
        }

        /// <summary>
        /// Copies one client booking onto bookingRow. The caller sets Code and Name. Also called on
        /// its own by code that fills a single row.
        /// </summary>
        public void FillPDCBookingRow(BxPPSDataSet.PDCBookingRow bookingRow, PDCBooking bookingData, DateTime now)
        {
            // ProductionOrderDocEntry and ProductionOrderDocNum arrive as strings and are
            // converted with Convert.ToInt32, so they must hold integer text. Convert.ToInt32
            // returns 0 for a null string.
            bookingRow.ProductionOrderDocEntry = Convert.ToInt32(bookingData.ProductionOrderDocEntry);
            bookingRow.ProductionOrderDocNum = Convert.ToInt32(bookingData.ProductionOrderDocNum);
            bookingRow.ProductionOrderOperationID = bookingData.ProductionOrderOperationID;

            int docEntry, lineNumber;
            string workCenter;
            // Only the line number from the scanned id is kept. When parsing fails,
            // ProductionOrderDocLine stays at the row's default. The parsed doc entry and work
            // center are thrown away; the work center comes from WorkCenterCode instead.
            if(ParseOperationID(bookingData.ScannedOperationID, out docEntry, out lineNumber, out workCenter))
                bookingRow.ProductionOrderDocLine = lineNumber;

            bookingRow.OperationCode = bookingData.OperationCode;

            bookingRow.RejectedQuantity = bookingData.RejectedQuantity;

            bookingRow.CompletedQuantity = bookingData.CompletedQuantity;

            // Mapped through GetPDCPostingCodePPS, so a client code with no case there is stored
            // as NONE.
            bookingRow.PostingCode = this.GetPDCPostingCodePPS(bookingData.PDCBookingCode);
            bookingRow.WorkCenter = bookingData.WorkCenterCode;

            bookingRow.PostingDate = bookingData.Date;
            bookingRow.PostingTime = new BxTime(bookingData.Time);

            bookingRow.EmployeeID = bookingData.EmployeeID;

            bookingRow.IsApproved = bookingData.ApprovalAccepted;
            bookingRow.IsRejected = bookingData.ApprovalRejected;

            // A rejected booking is marked as already processed for inventory, stamped with the
            // current date and time to the minute. For example, now = 14:37:52 gives
            // InventoryProcessTime 14:37.
            if(bookingData.ApprovalRejected)
            {
                bookingRow.InventoryProcessState = VVPDCProcessStateEnum.OK;
                bookingRow.InventoryProcessDate = now.Date;
                bookingRow.InventoryProcessTime = new BxTime(now.Hour, now.Minute);
            }

            bookingRow.PersonDuration = bookingData.PersonDuration; //Person Start
            bookingRow.MachineDuration = bookingData.MachineDuration; //Machine Start
            bookingRow.NeedsApproval = bookingData.NeedsApprove;

            bookingRow.Comment = bookingData.Comment;

            bookingRow.BinLocation = bookingData.BinLocation;

            bookingRow.IsPmxManagedWarehouse = bookingData.IsPmxManagedWarehouse;
        }


        /// <summary>
        /// Copies client material fields onto a material quantity row. The quantity the client used
        /// goes into UsedQuantity, and the planned quantity goes into the transient
        /// RequiredQuantityTrans.
        /// </summary>
        public void FillPDCBookingMaterialRow(BxPPSDataSet.PDCMaterialQuantitiesRow materialRow, PDCMaterial matData)
        {
            materialRow.MaterialCode = matData.ItemCode;
            materialRow.MaterialNameTrans = matData.ItemName;
            materialRow.UsedQuantity = matData.Quantity;
            materialRow.RequiredQuantityTrans = matData.PlannedQuantity;

            materialRow.ProductionOrderOperationID = matData.ProductionOrderOperationID;
            materialRow.ProductionOrderMaterialLineID = matData.ProductionOrderMaterialLineID;

            // The integer MaterialType is turned into the row's enum by VVBOMRowType.ToEnum.
            // FillPDCBookingMaterialData reverses this with ToInt.
            materialRow.MaterialType = BxPPSDataSet.VVBOMRowType.ToEnum(matData.MaterialType);

            materialRow.BinLocation = matData.BinLocation;
        }


        /// <summary>
        /// Copies client product fields onto a product quantity row, including logistic unit id and
        /// container code. It is used for both by-products and the main product; ProductType tells
        /// them apart.
        /// </summary>
        public void FillPDCBookingProductRow(BxPPSDataSet.PDCProductQuantitiesRow productRow, PDCProduct prodData)
        {
            productRow.ProductCode = prodData.ProductCode;
            productRow.ProductNameTrans = prodData.ProductName;
            productRow.CompletedQuantity = prodData.CompletedQuantity;
            productRow.RejectedQuantity = prodData.RejectedQuantity;
            productRow.RequiredQuantityTrans = prodData.PlannedQuantity;

            productRow.ProductionOrderOperationID = prodData.ProductionOrderOperationID;
            productRow.ProductionOrderProductLineID = prodData.ProductionOrderProductLineID;

            // The integer ProductType is turned into the enum here. FillPDCBookingProductData
            // reverses this with VVProductType.ToInt.
            productRow.ProductType = BxPPSDataSet.VVProductType.ToEnum(prodData.ProductType);

            productRow.BinLocation = prodData.BinLocation;

            productRow.LogisticUnitID = prodData.LUID;
            productRow.SerialShippingContainerCode = prodData.SSCC;
        }

        /// <summary>
        /// Maps client posting codes to data-set codes one by one. Most names match. Adjustment
        /// maps to Adjust, Closing to Close, and MaterialUsage to Consumption.
        /// GetPDCPostingCodeData is the exact inverse, so a listed code survives a round trip
        /// unchanged.
        /// </summary>
        public VVPDCPostingCodeEnum GetPDCPostingCodePPS(PDCPostingCodes input)
        {
            switch(input)
            {
                case(PDCPostingCodes.ClockOn):
                    return VVPDCPostingCodeEnum.ClockOn;
                case(PDCPostingCodes.ClockOff):
                    return VVPDCPostingCodeEnum.ClockOff;
                case(PDCPostingCodes.Adjustment):
                    return VVPDCPostingCodeEnum.Adjust;
                case(PDCPostingCodes.Closing):
                    return VVPDCPostingCodeEnum.Close;
                case(PDCPostingCodes.Reject):
                    return VVPDCPostingCodeEnum.Reject;
                case(PDCPostingCodes.Undone):
                    return VVPDCPostingCodeEnum.Undone;
                case(PDCPostingCodes.Issue):
                    return VVPDCPostingCodeEnum.Issue;
                case (PDCPostingCodes.None):
                    return VVPDCPostingCodeEnum.NONE;
                case (PDCPostingCodes.MaterialUsage):
                    return VVPDCPostingCodeEnum.Consumption;
                case(PDCPostingCodes.Pause):
                    return VVPDCPostingCodeEnum.Pause;
                case(PDCPostingCodes.Receipt):
                    return VVPDCPostingCodeEnum.Receipt;
                case(PDCPostingCodes.AppStart):
                    return VVPDCPostingCodeEnum.AppStart;
                case(PDCPostingCodes.AppEnd):
                    return VVPDCPostingCodeEnum.AppEnd;
                case(PDCPostingCodes.OperationStart):
                    return VVPDCPostingCodeEnum.OperationStart;
                case(PDCPostingCodes.Resume):
                    return VVPDCPostingCodeEnum.Resume;
                case (PDCPostingCodes.Partial):
                    return VVPDCPostingCodeEnum.Partial;
                case(PDCPostingCodes.GoodsRejection):
                    return VVPDCPostingCodeEnum.GoodsRejection;
                case(PDCPostingCodes.SchedulingError):
                    return VVPDCPostingCodeEnum.SchedulingError;
                default:
                    // A value with no case, such as one added to the client enum later, becomes
                    // NONE instead of throwing.
                    return VVPDCPostingCodeEnum.NONE;

            }
        }

        /// <summary>
        /// Inverse of GetPDCPostingCodePPS. Data-set codes not listed map to PDCPostingCodes.None.
        /// </summary>
        public PDCPostingCodes GetPDCPostingCodeData(VVPDCPostingCodeEnum input)
        {
            switch(input)
            {
                case(VVPDCPostingCodeEnum.ClockOn):
                    return PDCPostingCodes.ClockOn;
                case(VVPDCPostingCodeEnum.ClockOff):
                    return PDCPostingCodes.ClockOff;
                case(VVPDCPostingCodeEnum.Adjust):
                    return PDCPostingCodes.Adjustment;
                case(VVPDCPostingCodeEnum.Close):
                    return PDCPostingCodes.Closing;
                case(VVPDCPostingCodeEnum.Reject):
                    return PDCPostingCodes.Reject;
                case(VVPDCPostingCodeEnum.Undone):
                    return PDCPostingCodes.Undone;
                case(VVPDCPostingCodeEnum.Issue):
                    return PDCPostingCodes.Issue;
                case (VVPDCPostingCodeEnum.NONE):
                    return PDCPostingCodes.None;
                case (VVPDCPostingCodeEnum.Consumption):
                    return PDCPostingCodes.MaterialUsage;
                case(VVPDCPostingCodeEnum.Pause):
                    return PDCPostingCodes.Pause;
                case(VVPDCPostingCodeEnum.Receipt):
                    return PDCPostingCodes.Receipt;
                case(VVPDCPostingCodeEnum.AppStart):
                    return PDCPostingCodes.AppStart;
                case(VVPDCPostingCodeEnum.AppEnd):
                    return PDCPostingCodes.AppEnd;
                case(VVPDCPostingCodeEnum.OperationStart):
                    return PDCPostingCodes.OperationStart;
                case(VVPDCPostingCodeEnum.Resume):
                    return PDCPostingCodes.Resume;
                case (VVPDCPostingCodeEnum.Partial):
                    return PDCPostingCodes.Partial;
                case(VVPDCPostingCodeEnum.GoodsRejection):
                    return PDCPostingCodes.GoodsRejection;
                case(VVPDCPostingCodeEnum.SchedulingError):
                    return PDCPostingCodes.SchedulingError;
                default:
                    return PDCPostingCodes.None;
            }
        }


        /*
        * Takes a ScannedOperationID, which is a string on the format 29-10-WorkCenterCode
        * and parses it, returning 2 ints and 1 string respectively for Document Number,
        * Order Line Number, and the workCenter code.
        *
        * @returns TRUE if it was able to parse the first 2 numbers at the very least
        */
        public bool ParseOperationID(string operationID, out int docEntry, out int lineNumber, out string workCenter)
        {
            // operationID must not be null, since Split is called on it directly. The out values
            // start at 0, 0 and null, so a failed parse still leaves defined values. Callers
            // should still check the return value before using them.
            bool parsedOk = true;

            // A count of 3 keeps any later hyphens inside the third part. For example,
            // "29-10-WC-A" splits into "29", "10" and "WC-A", and "29" alone gives one part, which
            // is too few.
            string[] splitID = operationID.Split(new[] {'-'}, 3);
            docEntry = 0;
            lineNumber = 0;
            workCenter = null;

            // The first 2 parts needs to be integers, but the last is optional
            if(splitID.Length < 2)
            {
                parsedOk = false;
            }
            else
            {
                // The checks run in order and stop at the first failure. "29-x" fails on the line
                // number after the doc entry has been tried. "29-10" succeeds with workCenter
                // still null.
                if(!BxCoreUtility.IntTryParse(splitID[0], out docEntry))
                {
                    parsedOk = false;
                }
                else if(!BxCoreUtility.IntTryParse(splitID[1], out lineNumber))
                {
                    parsedOk = false;
                }
                else if(splitID.Length > 2)
                {
                    workCenter = splitID[2];
                }
            }

            return parsedOk;
        }

        /// <summary>
        /// Returns "" for bin ids below 1 without a lookup, because those mean no bin. Also returns
        /// "" when the id is not in binLocations, so the table must already hold every bin the
        /// caller expects to see named.
        /// </summary>
        public string GetBinLocationName(BxPPSDataSet.BinLocationsDataTable binLocations, int binLocation)
        {
            BxPPSDataSet.BinLocationsRow binLocationRow = binLocation < 1 ? null : binLocations.FindByAbsEntry(binLocation);

            return binLocationRow != null ? binLocationRow.BinLocationCodeSBO : "";
        }

        /// <summary>
        /// Copy a PDC Booking data row to its data object counterpart
        /// </summary>
        /// <param name="bookingData">data object for the WCF</param>
        /// <param name="bookingRow">BXPPSDataSet data row</param>
        public void FillPDCBookingData(PDCBooking bookingData, BxPPSDataSet.PDCBookingRow bookingRow, BxPPSDataSet.ItemsDataTable items, BxPPSDataSet.EmployeesDataTable employees, BxPPSDataSet.BinLocationsDataTable binLocations)
        {
            //Start getting and setting values for all the rows
            bookingData.Code = bookingRow.Code;
            // The client object keeps the row's Code and Name, so a later GetPDCBookingDataToPPS
            // call with isForUpdate true can write it back to the same booking.
            bookingData.Name = bookingRow.Name;

            bookingData.ProductionOrderDocEntry = bookingRow.ProductionOrderDocEntry.ToString();
            bookingData.ProductionOrderDocNum = bookingRow.ProductionOrderDocNum.ToString();
            bookingData.ProductionOrderOperationID = bookingRow.ProductionOrderOperationID;

            bookingData.ProductCode = bookingRow.MainProductCodeTrans;
            BxPPSDataSet.ItemsRow mainProductRow = items.FindByItemCode(bookingRow.MainProductCodeTrans);
            bookingData.ProductName = mainProductRow != null ? mainProductRow.ItemNameSBO : "";

            // Rebuilt as "DocEntry-DocLine" with no work-center part. For example, 29 and 10 give
            // "29-10", which ParseOperationID accepts.
            bookingData.ScannedOperationID = "" + bookingRow.ProductionOrderDocEntry + "-" + bookingRow.ProductionOrderDocLine;

            bookingData.OperationCode = bookingRow.OperationCode;
            bookingData.OperationName = bookingRow.OperationNameTrans;

            bookingData.RejectedQuantity = bookingRow.RejectedQuantity;

            bookingData.CompletedQuantity = bookingRow.CompletedQuantity;
            bookingData.PDCBookingCode = this.GetPDCPostingCodeData(bookingRow.PostingCode);

            bookingData.WorkCenterCode = bookingRow.WorkCenter;

            bookingData.Date = bookingRow.PostingDate;
            // Seconds are dropped because the row's time only keeps hours and minutes. For
            // example, 14:37 becomes a TimeSpan of 14:37:00.
            bookingData.Time = new TimeSpan(bookingRow.PostingTime.Hour, bookingRow.PostingTime.Minute, 0);
            bookingData.EmployeeID = bookingRow.EmployeeID;

            bookingData.ApprovalAccepted = bookingRow.IsApproved;
            // Processed is true only when the inventory state is OK. FillPDCBookingRow sets that
            // state for rejected bookings, so those read back as processed.
            bookingData.Processed = (bookingRow.InventoryProcessState == VVPDCProcessStateEnum.OK);
            bookingData.ApprovalRejected = bookingRow.IsRejected;

            bookingData.InventoryProcessError = bookingRow.InventoryProcessError;

            bookingData.PersonDuration = bookingRow.PersonDuration; //Person Start
            bookingData.MachineDuration = bookingRow.MachineDuration; //Machine Start

            BxPPSDataSet.EmployeesRow empRow = employees.FindByempID(bookingRow.EmployeeID);
            bookingData.EmployeeNameFirst = empRow != null ? empRow.FirstNameSBO : "";
            bookingData.EmployeeNameLast = empRow != null ? empRow.LastNameSBO : "";

            // The child collections start empty and MainProduct starts null.
            // GetPDCBookingDataToData fills them afterwards from the material and product tables.
            bookingData.ByProducts = new List<PDCProduct>();
            bookingData.Materials = new List<PDCMaterial>();
            bookingData.MainProduct = null;

            bookingData.IsNew = false;
            // Only Pause, Undone, Consumption, Reject and Partial bookings are editable on the
            // client. Clock, close, receipt and the other codes are read-only.
            bookingData.IsModifiable = (bookingRow.PostingCode == VVPDCPostingCodeEnum.Pause || bookingRow.PostingCode == VVPDCPostingCodeEnum.Undone || bookingRow.PostingCode == VVPDCPostingCodeEnum.Consumption || bookingRow.PostingCode == VVPDCPostingCodeEnum.Reject || bookingRow.PostingCode == VVPDCPostingCodeEnum.Partial);

            bookingData.NeedsApprove = bookingRow.NeedsApproval;
            bookingData.Comment = bookingRow.Comment;

            bookingData.BinLocation = bookingRow.BinLocation;

            // Resolved through GetBinLocationName, so the name is "" unless the caller's
            // binLocations table holds this bin id.
            bookingData.BinLocationName = this.GetBinLocationName(binLocations, bookingRow.BinLocation);
            bookingData.IsPmxManagedWarehouse = bookingRow.IsPmxManagedWarehouse;
            //End getting values for the data
        }

        /// <summary>
        /// Copy a PDC Booking Material data row to its data object counterpart
        /// </summary>
        /// <param name="matData">data object for the WCF</param>
        /// <param name="materialRow">BXPPSDataSet data row</param>
        /// <param name="bookingData">Object that already has the rest of the booking data processed for it</param>
        /// <param name="serialBatchTable">DataTable in case the material is serial/batch</param>
        public void FillPDCBookingMaterialData(
            PDCMaterial matData,
            BxPPSDataSet.PDCMaterialQuantitiesRow materialRow,
            PDCBooking bookingData,
            BxPPSDataSet.PDCSerialBatchDataTable serialBatchTable,
            BxDictionary<string, BxPPSDataObjectSet.ProductionOrders_LinesObjectRow> materialProdOrderLinesByBxID,
            BxPPSDataSet.ItemsDataTable items,
            BxPPSDataSet.PDCMaterialQuantitiesDataTable plannedIssuedMaterials,
            BxPPSDataSet.PDCBinLocationDataTable binLocationTable,
            BxPPSDataSet.BinLocationsDataTable binLocations)
        {
            // A null or empty line id skips the lookup. Otherwise the id is looked up with the
            // indexer. GetPDCBookingDataToData sets unknown ids to null before calling, so here
            // the id is either empty or a key that is present.
            BxPPSDataObjectSet.ProductionOrders_LinesObjectRow matProdOrderLine = string.IsNullOrEmpty(materialRow.ProductionOrderMaterialLineID) ? null : materialProdOrderLinesByBxID[materialRow.ProductionOrderMaterialLineID];


            BxPPSDataSet.ItemsRow item = items.FindByItemCode(materialRow.MaterialCode);

            matData.Code = materialRow.Code;
            matData.Name = materialRow.Name;
            matData.ItemCode = materialRow.MaterialCode;
            matData.ItemName = item != null ? item.ItemNameSBO : "";
            matData.IsSerial = item != null ? item.ManageSerialNumbersSBO : false;
            matData.IsBatch = item != null ? item.ManageBatchNumbersSBO : false;
            matData.PDCCode = materialRow.BookingCode;
            matData.IsNew = false;
            matData.Quantity = materialRow.UsedQuantity;

            matData.PlannedQuantity = 0.0m;
            // The planned quantity is read from the regenerated material table by booking code and
            // material line id. It stays 0 when no regenerated row matches.
            BxPPSDataSet.PDCMaterialQuantitiesRow plannedQtyRow = plannedIssuedMaterials.FindRowByPDCBookingCodeAndMaterialBxID(bookingData.Code, materialRow.ProductionOrderMaterialLineID);
            if(plannedQtyRow != null)
                matData.PlannedQuantity = plannedQtyRow.UsedQuantity;

            matData.InventoryUoM = item != null ? item.InventoryUOMSBO : "";

            matData.ProductionOrderOperationID = materialRow.ProductionOrderOperationID;
            matData.ProductionOrderMaterialLineID = materialRow.ProductionOrderMaterialLineID;

            matData.MaterialType = BxPPSDataSet.VVBOMRowType.ToInt(materialRow.MaterialType); // integer

            // Rows rebuilt from stored bookings are always reported as backflushed with normal
            // origin. Nothing on the row is checked for these two values.
            matData.Source = MaterialSource.Backflush;
            matData.Origin = MaterialOrigin.Normal; //Not Left behind

            // Without a production order line, the warehouse falls back to the booking's
            // CompletedWarehouse and QuantityBase falls back to 0.
            matData.WarehouseCode = matProdOrderLine == null ? bookingData.CompletedWarehouse : matProdOrderLine.WarehouseSBO;
            matData.QuantityBase = matProdOrderLine != null ? matProdOrderLine.BaseQuantitySBO : 0.0m;

            matData.VisOrder = materialRow.VisOrderTrans;

            matData.BinLocation = materialRow.BinLocation;
            matData.BinLocationName = this.GetBinLocationName(binLocations, materialRow.BinLocation);

            //In case of Serial/Batch
            matData.SerialBatchNumbers = new List<PDCSerialBatch>();
            // Serial/batch rows are matched by booking code, operation id and item code, but not
            // by material line id. Two material rows with the same item on the same operation
            // would each collect the same serial rows. Each call scans the whole table.
            foreach(BxPPSDataSet.PDCSerialBatchRow row in serialBatchTable)
            {
                // Bin rows below use the same three-field match. Only code, name, rejected flag,
                // quantity and number are copied back; material serial rows have no best-before or
                // second batch fields here.
                if(row.BookingCode == materialRow.BookingCode
                    && row.ProductionOrderOperationID == materialRow.ProductionOrderOperationID
                    && row.ItemCode == materialRow.MaterialCode)
                {
                    PDCSerialBatch serialBatchData = new PDCSerialBatch();
                    serialBatchData.Code = row.Code;
                    serialBatchData.Name = row.Name;
                    serialBatchData.IsSerial = row.IsSerialNumber;
                    serialBatchData.IsQuantityRejected = row.IsRejected;
                    serialBatchData.Quantity = row.Quantity;
                    serialBatchData.SerialBatchNumber = row.SerialBatchNo;
                    serialBatchData.IsNew = false;

                    matData.SerialBatchNumbers.Add(serialBatchData);
                }
            }

            //In case of Bin Locations
            matData.BinLocations = new List<PDCBinLocation>();
            foreach(BxPPSDataSet.PDCBinLocationRow row in binLocationTable)
            {
                if(row.BookingCode == materialRow.BookingCode
                    && row.ProductionOrderOperationID == materialRow.ProductionOrderOperationID
                    && row.ItemCode == materialRow.MaterialCode)
                {
                    PDCBinLocation binLocationData = new PDCBinLocation();

                    binLocationData.Code = row.Code;
                    binLocationData.Name = row.Name;

                    binLocationData.IsQuantityRejected = row.IsRejected;
                    binLocationData.Quantity = row.Quantity;
                    binLocationData.BinLocation = row.BinLocation;
                    binLocationData.BinLocationName = this.GetBinLocationName(binLocations, row.BinLocation);

                    matData.BinLocations.Add(binLocationData);
                }
            }
            //End getting values for the data
        }

        /// <summary>
        /// Copy a PDC Booking Product data row to its data object counterpart
        /// </summary>
        /// <param name="prodData">data object for the WCF</param>
        /// <param name="productRow">BXPPSDataSet data row</param>
        /// <param name="bookingData">Object that already has the rest of the booking data processed for it</param>
        /// <param name="serialBatchTable">DataTable in case the product is serial/batch</param>
        public void FillPDCBookingProductData(
            PDCProduct prodData,
            BxPPSDataSet.PDCProductQuantitiesRow productRow,
            PDCBooking bookingData,
            BxPPSDataSet.PDCSerialBatchDataTable serialBatchTable,
            BxDictionary<string, BxPPSDataObjectSet.ProductionOrders_LinesObjectRow> productProdOrderLinesByBxID,
            BxDictionary<string, BxPPSDataObjectSet.ProductionOrdersObjectRow> mainProductProdOrdersByBxID,
            BxPPSDataSet.ItemsDataTable items,
            BxPPSDataSet.PDCProductQuantitiesDataTable plannedReceivedProducts,
            BxPPSDataSet.PDCBinLocationDataTable binLocationTable,
            BxPPSDataSet.BinLocationsDataTable binLocations)
        {
            // The product line id can name either a production order line (by-products) or a whole
            // production order (main product). The line dictionary is tried first, and the order
            // dictionary is used only when the id is not found there.
            BxPPSDataObjectSet.ProductionOrders_LinesObjectRow prodOrderLine = null;
            BxPPSDataObjectSet.ProductionOrdersObjectRow mainProdOrder = null;
            if(!BxCoreUtility.IsEmpty(productRow.ProductionOrderProductLineID)
                && !productProdOrderLinesByBxID.TryGetValue(productRow.ProductionOrderProductLineID, out prodOrderLine))
            {
                mainProdOrder = mainProductProdOrdersByBxID[productRow.ProductionOrderProductLineID];
            }

            // An empty line id, or an id found in neither dictionary, stops the conversion of the
            // whole list with an exception naming the line id and the product row code.
            if(prodOrderLine == null && mainProdOrder == null)
                throw new Exception("Product not found for Aldero ID: " + productRow.ProductionOrderProductLineID + " for PDC Product Code " + productRow.Code);

            BxPPSDataSet.ItemsRow item = items.FindByItemCode(productRow.ProductCode);

            prodData.Code = productRow.Code;
            prodData.Name = productRow.Name;
            prodData.ProductCode = productRow.ProductCode;
            prodData.ProductName = item != null ? item.ItemNameSBO : "";
            prodData.IsSerial = item != null ? item.ManageSerialNumbersSBO : false;
            prodData.IsBatch = item != null ? item.ManageBatchNumbersSBO : false;
            prodData.PDCCode = productRow.BookingCode;
            prodData.IsNew = false;
            prodData.CompletedQuantity = productRow.CompletedQuantity;
            prodData.RejectedQuantity = productRow.RejectedQuantity;

            // For receipt-of-goods products the planned quantity is the regenerated row's
            // completed plus rejected quantity, for example 8 + 2 = 10. If no regenerated row
            // matches, PlannedQuantity keeps the new object's default.
            if(productRow.ProductType == VVProductTypeEnum.ReceiptOfGoods) //receipt of goods
            {
                BxPPSDataSet.PDCProductQuantitiesRow plannedQtyRow = plannedReceivedProducts.FindRowByPDCBookingCodeAndProductBxID(bookingData.Code, productRow.ProductionOrderProductLineID);
                if(plannedQtyRow != null)
                    prodData.PlannedQuantity = plannedQtyRow.RejectedQuantity + plannedQtyRow.CompletedQuantity;
            }
            else
            {
                // For other product types the planned quantity just mirrors the booked completed
                // quantity.
                prodData.PlannedQuantity = productRow.CompletedQuantity;
            }

            prodData.InventoryUoM = item != null ? item.InventoryUOMSBO : "";

            prodData.ProductionOrderOperationID = productRow.ProductionOrderOperationID;
            prodData.ProductionOrderProductLineID = productRow.ProductionOrderProductLineID;

            prodData.ProductType = BxPPSDataSet.VVProductType.ToInt(productRow.ProductType);

            prodData.IsMainProduct = (productRow.ProductType == VVProductTypeEnum.Main);
            prodData.IsUnfinishedProduct = (productRow.ProductType == VVProductTypeEnum.Unfinished);

            // QuantityBase is the order's planned quantity for a main product and the line's base
            // quantity otherwise. The check above makes sure at least one of the two is non-null.
            prodData.QuantityBase = mainProdOrder != null ? mainProdOrder.PlannedQuantitySBO : prodOrderLine.BaseQuantitySBO;

            prodData.BinLocation = productRow.BinLocation;
            prodData.BinLocationName = this.GetBinLocationName(binLocations, productRow.BinLocation);

            //In case of Serial/Batch
            prodData.SerialBatchNumbers = new List<PDCSerialBatch>();
            // Serial rows are matched on booking code, operation id and item code, and a full
            // table scan runs for each product. Product serial rows also bring back the second
            // batch number, best-before date and container code.
            foreach(BxPPSDataSet.PDCSerialBatchRow row in serialBatchTable)
            {
                if(row.BookingCode == productRow.BookingCode
                        && row.ProductionOrderOperationID == productRow.ProductionOrderOperationID
                        && row.ItemCode == productRow.ProductCode)
                {
                    PDCSerialBatch serialBatchData = new PDCSerialBatch();
                    serialBatchData.Code = row.Code;
                    serialBatchData.Name = row.Name;
                    serialBatchData.IsSerial = row.IsSerialNumber;
                    serialBatchData.IsQuantityRejected = row.IsRejected;
                    serialBatchData.Quantity = row.Quantity;
                    serialBatchData.SerialBatchNumber = row.SerialBatchNo;
                    serialBatchData.IsNew = false;

                    serialBatchData.SerialBatchNumber2 = row.BatchNumber2;
                    serialBatchData.BestBeforeDate = row.BestBeforeDate;
                    serialBatchData.SSCC = row.SerialShippingContainerCode;

                    prodData.SerialBatchNumbers.Add(serialBatchData);
                }
            }

            //In case of Bin Locations
            prodData.BinLocations = new List<PDCBinLocation>();
            foreach(BxPPSDataSet.PDCBinLocationRow row in binLocationTable)
            {
                if(row.BookingCode == productRow.BookingCode
                        && row.ProductionOrderOperationID == productRow.ProductionOrderOperationID
                        && row.ItemCode == productRow.ProductCode)
                {
                    PDCBinLocation binLocationData = new PDCBinLocation();

                    binLocationData.Code = row.Code;
                    binLocationData.Name = row.Name;

                    binLocationData.IsQuantityRejected = row.IsRejected;
                    binLocationData.Quantity = row.Quantity;
                    binLocationData.BinLocation = row.BinLocation;
                    binLocationData.BinLocationName = this.GetBinLocationName(binLocations, row.BinLocation);

                    prodData.BinLocations.Add(binLocationData);
                }
            }
            // Logistic unit id and container code are copied back so they survive a round trip
            // through FillPDCBookingProductRow.
            prodData.LUID = productRow.LogisticUnitID;
            prodData.SSCC = productRow.SerialShippingContainerCode;
            //End getting values for the data
        }

        /// <summary>
        /// Rebuilds client booking objects from stored tables. First it asks ppsBLL to regenerate
        /// the expected material and product quantities for the bookings. Next it collects the
        /// distinct keys from every table and loads employees, production order lines, production
        /// orders, items and bin locations in batches. Then it fills each booking and attaches its
        /// materials and products, adding generated entries for lines the stored rows do not cover.
        /// Output order follows bookingsTable. parametersTable is not read here.
        /// </summary>
        public List<BXPPSMobilePDCData.PDCBooking> GetPDCBookingDataToData(
            BxDBConnectionParams session, BxPPSBLLModule ppsBLL
            , BxPPSDataSet.PDCBookingDataTable bookingsTable
            , BxPPSDataSet.PDCMaterialQuantitiesDataTable materialsTable
            , BxPPSDataSet.PDCProductQuantitiesDataTable productsTable
            , BxPPSDataSet.PDCSerialBatchDataTable serialBatchTable
            , BxPPSDataSet.PDCBinLocationDataTable binLocationTable
            , BxPPSDataSet.PDCOperationParametersDataTable parametersTable)
        {
            //Some tables need to be regenerated with all the extended, catch-all info + when you update the booking
            BxPPSDataSet.PDCSerialBatchDataTable regeneratedSerialTables;
            BxPPSDataSet.PDCMaterialQuantitiesDataTable regeneratedMaterialQuantities;
            BxPPSDataSet.PDCProductQuantitiesDataTable regeneratedProdQuantities;

            // PDCBookingGenerateQuantities takes a list of rows, so the typed table is copied into
            // one first. The regenerated tables it returns supply the planned quantities and the
            // lines with no stored booking rows.
            List<BxPPSDataSet.PDCBookingRow> pdcBookingsRowList = new List<BxPPSDataSet.PDCBookingRow>();
            foreach (BxPPSDataSet.PDCBookingRow curPDCBookingRow in bookingsTable)
                pdcBookingsRowList.Add(curPDCBookingRow);
            ppsBLL.PDCBookingGenerateQuantities(session, pdcBookingsRowList,
                out regeneratedSerialTables, out regeneratedMaterialQuantities, out regeneratedProdQuantities
            );


            List<string> itemCodes = new List<string>();
            List<string> matBxIDs = new List<string>();
            List<int> employeeIDs = new List<int>();
            List<int> binLocationsIDs = new List<int>();

            // Keys are collected into lists with Contains checks, so each query gets distinct
            // values. Bin id 0 and negative ids mean no bin and are left out.
            foreach(BxPPSDataSet.PDCBookingRow row in bookingsTable)
            {
                if(!itemCodes.Contains(row.MainProductCodeTrans))
                    itemCodes.Add(row.MainProductCodeTrans);

                if(!employeeIDs.Contains(row.EmployeeID))
                    employeeIDs.Add(row.EmployeeID);

                if(row.BinLocation > 0 && !binLocationsIDs.Contains(row.BinLocation))
                    binLocationsIDs.Add(row.BinLocation);
            }
            // Employees are loaded once, using only the ids of the bookings themselves.
            var empTable = ppsBLL.EmployeesQueryByEmployeeIDs(session, employeeIDs);

            foreach(BxPPSDataSet.PDCBinLocationRow row in binLocationTable)
            {
                if(row.BinLocation > 0 && !binLocationsIDs.Contains(row.BinLocation))
                    binLocationsIDs.Add(row.BinLocation);
            }

            foreach(BxPPSDataSet.PDCMaterialQuantitiesRow row in materialsTable)
            {
                if(!matBxIDs.Contains(row.ProductionOrderMaterialLineID))
                    matBxIDs.Add(row.ProductionOrderMaterialLineID);

                if(!itemCodes.Contains(row.MaterialCode))
                    itemCodes.Add(row.MaterialCode);

                if(row.BinLocation > 0 && !binLocationsIDs.Contains(row.BinLocation))
                    binLocationsIDs.Add(row.BinLocation);
            }

            foreach(BxPPSDataSet.PDCMaterialQuantitiesRow row in regeneratedMaterialQuantities)
            {
                if(!matBxIDs.Contains(row.ProductionOrderMaterialLineID))
                    matBxIDs.Add(row.ProductionOrderMaterialLineID);

                if(!itemCodes.Contains(row.MaterialCode))
                    itemCodes.Add(row.MaterialCode);

                if(row.BinLocation > 0 && !binLocationsIDs.Contains(row.BinLocation))
                    binLocationsIDs.Add(row.BinLocation);
            }

            // Each dictionary keeps the first row for each BxID and ignores later duplicates. Only
            // ids collected from material rows are queried here, so this dictionary only covers
            // material lines.
            BxPPSDataObjectSet.ProductionOrders_LinesObjectList prodOrderLines = ppsBLL.ProdOrderLinesQueryByBxIDs(session, matBxIDs);
            BxDictionary<string, BxPPSDataObjectSet.ProductionOrders_LinesObjectRow> materialProdOrderLinesByBxID = new BxDictionary<string, BxPPSDataObjectSet.ProductionOrders_LinesObjectRow>();
            foreach (BxPPSDataObjectSet.ProductionOrders_LinesObjectRow curProdOrderLine in prodOrderLines)
            {
                if (!materialProdOrderLinesByBxID.ContainsKey(curProdOrderLine.BxID))
                    materialProdOrderLinesByBxID.Add(curProdOrderLine.BxID, curProdOrderLine);
            }

            // Product line ids are gathered separately because they are queried twice below: once
            // as order lines (by-products) and once as whole orders (main products).
            var prodLineBxIDs = new List<string>();

            foreach(BxPPSDataSet.PDCProductQuantitiesRow row in productsTable)
            {
                if(!prodLineBxIDs.Contains(row.ProductionOrderProductLineID))
                    prodLineBxIDs.Add(row.ProductionOrderProductLineID);

                if(!itemCodes.Contains(row.ProductCode))
                    itemCodes.Add(row.ProductCode);

                if(row.BinLocation > 0 && !binLocationsIDs.Contains(row.BinLocation))
                    binLocationsIDs.Add(row.BinLocation);
            }

            foreach(BxPPSDataSet.PDCProductQuantitiesRow row in regeneratedProdQuantities)
            {
                if(!prodLineBxIDs.Contains(row.ProductionOrderProductLineID))
                    prodLineBxIDs.Add(row.ProductionOrderProductLineID);

                if(!itemCodes.Contains(row.ProductCode))
                    itemCodes.Add(row.ProductCode);

                if(row.BinLocation > 0 && !binLocationsIDs.Contains(row.BinLocation))
                    binLocationsIDs.Add(row.BinLocation);
            }

            BxPPSDataObjectSet.ProductionOrders_LinesObjectList prodLines = ppsBLL.ProdOrderLinesQueryByBxIDs(session, prodLineBxIDs);
            BxDictionary<string, BxPPSDataObjectSet.ProductionOrders_LinesObjectRow> productProdOrderLinesByBxID = new BxDictionary<string, BxPPSDataObjectSet.ProductionOrders_LinesObjectRow>();
            foreach (BxPPSDataObjectSet.ProductionOrders_LinesObjectRow curProdLine in prodLines)
            {
                if (!productProdOrderLinesByBxID.ContainsKey(curProdLine.BxID))
                    productProdOrderLinesByBxID.Add(curProdLine.BxID, curProdLine);
            }

            // The same id list is queried as production orders, so the dictionary holds
            // main-product orders keyed by BxID. FillPDCBookingProductData checks it when the line
            // dictionary has no match.
            BxPPSDataObjectSet.ProductionOrdersObjectList mainProductProdOrders = ppsBLL.ProdOrdersQueryByBxIDs(session, prodLineBxIDs);
            BxDictionary<string, BxPPSDataObjectSet.ProductionOrdersObjectRow> mainProductProdOrdersByBxID = new BxDictionary<string, BxPPSDataObjectSet.ProductionOrdersObjectRow>();
            foreach (BxPPSDataObjectSet.ProductionOrdersObjectRow curMainProductProdOrder in mainProductProdOrders)
            {
                if (!mainProductProdOrdersByBxID.ContainsKey(curMainProductProdOrder.BxID))
                    mainProductProdOrdersByBxID.Add(curMainProductProdOrder.BxID, curMainProductProdOrder);
            }

            // A single items query covers main products, materials and products from both stored
            // and regenerated rows. The fill methods then look up item names and serial/batch
            // flags only in this table.
            BxPPSDataSet.ItemsDataTable items = ppsBLL.ItemsQueryByItemCodes(session, itemCodes);

            BxPPSDataSet.BinLocationsDataTable binLocations = ppsBLL.BinLocationsQueryByIDs(session, binLocationsIDs);

            List<BXPPSMobilePDCData.PDCBooking> newBookingData = new List<PDCBooking>();

            // Bookings are filled in their table order. Each one's materials and products come
            // from a full scan of the child tables filtered by BookingCode.
            foreach(BxPPSDataSet.PDCBookingRow bookingRow in bookingsTable)
            {
                BXPPSMobilePDCData.PDCBooking bookingDataRow = new BXPPSMobilePDCData.PDCBooking();

                this.FillPDCBookingData(bookingDataRow, bookingRow, items, empTable, binLocations);
                newBookingData.Add(bookingDataRow);

                // Records which material line ids already have a stored row for this booking.
                // Generated rows with those ids are then skipped, so a line appears only once. A
                // null id counts as a key too.
                List<string> processedMats = new List<string>();

                foreach(BxPPSDataSet.PDCMaterialQuantitiesRow materialRow in materialsTable)
                {
                    if(materialRow.BookingCode == bookingRow.Code)
                    {
                        BXPPSMobilePDCData.PDCMaterial matData = new BXPPSMobilePDCData.PDCMaterial();
                        // This writes to the caller's materialsTable row: an id with no loaded
                        // order line is set to null. That lets FillPDCBookingMaterialData skip the
                        // indexer lookup and fall back to the booking's warehouse.
                        if(materialRow.ProductionOrderMaterialLineID != null && !materialProdOrderLinesByBxID.ContainsKey(materialRow.ProductionOrderMaterialLineID))
                            materialRow.ProductionOrderMaterialLineID = null;
                        this.FillPDCBookingMaterialData(matData, materialRow, bookingDataRow, serialBatchTable, materialProdOrderLinesByBxID, items, regeneratedMaterialQuantities, binLocationTable, binLocations);
                        bookingDataRow.Materials.Add(matData);

                        if(!processedMats.Contains(materialRow.ProductionOrderMaterialLineID))
                            processedMats.Add(materialRow.ProductionOrderMaterialLineID);
                    }
                }

                //Add Generated Bookings
                foreach(BxPPSDataSet.PDCMaterialQuantitiesRow materialRow in regeneratedMaterialQuantities)
                {
                    // Generated material rows for this booking are added only for lines with no
                    // stored row. Through GetPDCMaterial they come with quantity 0 and the
                    // generated amount as planned quantity.
                    if(materialRow.BookingCode == bookingRow.Code)
                    {
                        if(!processedMats.Contains(materialRow.ProductionOrderMaterialLineID))
                        {
                            BxPPSDataSet.ItemsRow item = items.FindByItemCode(materialRow.MaterialCode);

                            PDCMaterial matData = GetPDCMaterial(session, ppsBLL, materialRow, item);
                            bookingDataRow.Materials.Add(matData);

                            if(!processedMats.Contains(materialRow.ProductionOrderMaterialLineID))
                                processedMats.Add(materialRow.ProductionOrderMaterialLineID);
                        }

                    }
                }


                // Materials are sorted by VisOrder so stored and generated entries mix in
                // order-line order. OrderBy is stable, so ties keep their stored-then-generated
                // order.
                bookingDataRow.Materials = bookingDataRow.Materials.OrderBy(x => x.VisOrder).ToList();

                List<string> processedProds = new List<string>();

                foreach(BxPPSDataSet.PDCProductQuantitiesRow productRow in productsTable)
                {
                    if(productRow.BookingCode == bookingRow.Code)
                    {
                        BXPPSMobilePDCData.PDCProduct prodData = new BXPPSMobilePDCData.PDCProduct();
                        this.FillPDCBookingProductData(prodData, productRow, bookingDataRow, serialBatchTable, productProdOrderLinesByBxID, mainProductProdOrdersByBxID, items, regeneratedProdQuantities, binLocationTable, binLocations);

                        // Main and unfinished products become MainProduct, and everything else
                        // becomes a by-product. If a booking has more than one main or unfinished
                        // row, the last one read wins.
                        if(prodData.IsMainProduct || prodData.IsUnfinishedProduct)
                            bookingDataRow.MainProduct = prodData;
                        else
                            bookingDataRow.ByProducts.Add(prodData);

                        if(!processedProds.Contains(productRow.ProductionOrderProductLineID))
                            processedProds.Add(productRow.ProductionOrderProductLineID);
                    }
                }
                //Add Generated Bookings
                foreach(BxPPSDataSet.PDCProductQuantitiesRow productRow in regeneratedProdQuantities)
                {
                    if(productRow.BookingCode == bookingRow.Code)
                    {
                        // Only receipt-of-goods lines are added from the regenerated products, and
                        // only when no stored product row has the same line id.
                        if(!processedProds.Contains(productRow.ProductionOrderProductLineID) && productRow.ProductType == VVProductTypeEnum.ReceiptOfGoods)
                        {
                            BxPPSDataSet.ItemsRow item = items.FindByItemCode(productRow.ProductCode);

                            var product = GetPDCProduct(session, ppsBLL, productRow, item);
                            bookingDataRow.ByProducts.Add(product);

                            if(!processedProds.Contains(productRow.ProductionOrderProductLineID))
                                processedProds.Add(productRow.ProductionOrderProductLineID);
                        }
                    }
                }
            }

            return newBookingData;
        }

        /// <summary>
        /// Returns null for a null row. Otherwise it reads the bin location and copies its code
        /// into the passed row's BinLocationNameTrans, so the caller's row is changed. If no bin is
        /// found, whatever that field already held is used as the name.
        /// </summary>
        public BXPPSMobilePDCData.WorkCenter GetWorkCenterData(BxDBConnectionParams session, BxPPSBLLModule ppsBLL, BxPPSDataSet.WorkCenterRow workCenterRow)
        {
            if(workCenterRow == null)
                return null;

            BxPPSDataSet.BinLocationsRow binLocation = ppsBLL.BinLocationGetByID(session, workCenterRow.BinLocation, false);

            if(binLocation != null)
                workCenterRow.BinLocationNameTrans = binLocation.BinLocationCodeSBO;

            return new BXPPSMobilePDCData.WorkCenter
            {
                Code = workCenterRow.Code,
                Name = workCenterRow.Name,
                BinLocation = workCenterRow.BinLocation,
                BinLocationName = workCenterRow.BinLocationNameTrans
            };
        }

        /// <summary>
        /// Convert a Production Order operation data row into a mobile friendly format
        /// </summary>
        /// <param name="operationRow">Row we're converting from</param>
        /// <param name="scannedCode">This is just to put it back out as a reference</param>
        /// <param name="resourceRequirementsNeeded">Whether to look up the feature that the operation needs to be in</param>
        /// <returns>BXPPSMobilePDC.Operation data object that is compatible with the WCF</returns>
        public Operation GetOperation(BxDBConnectionParams session, BxPPSBLLModule ppsBLL, BxPPSDataObjectSet.ProductionOrderOperationObjectRow operationRow
            , string scannedCode, BxPPSDataSet.PDCBookingRow lastBookingRow, bool resourceRequirementsNeeded)
        {
            // Returns null for a null operation. Otherwise it builds the client operation. Several
            // ppsBLL queries run for each call: PDC bookings, main product item, order line, the
            // warehouse flag, and possibly the extension data.
            if(operationRow == null)
                return null;

            BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectRow resourceReqRow = null;

            // Only the first Feature-type resource requirement is used, and only when the caller
            // asks for it. Otherwise the preferred work center comes from the operation row.
            if (resourceRequirementsNeeded)
            {
                foreach (BxPPSDataObjectSet.ProductionOrderOperationResourceRequirementsObjectRow resReqrow in operationRow.ResourceRequirements)
                {
                    if(resReqrow.ResourceType == VVOperationResourceTypeEnum.Feature)
                    {
                        resourceReqRow = resReqrow;
                        break;
                    }
                }
            }

            Operation newOperation = new Operation();
            if(resourceReqRow != null)
                newOperation.Feature = resourceReqRow.Feature;

            newOperation.PreferredWorkCenter = resourceReqRow != null ? resourceReqRow.PreferredWorkCenter : operationRow.PreferredWorkCenterTrans;

            newOperation.Code = operationRow.Code;
            newOperation.Name = operationRow.Name;
            newOperation.PlannedQuantity = operationRow.PlannedQuantity;
            // The completed quantity for the open-quantity calculation comes from summing the
            // operation's PDC bookings, not from operationRow.CompletedQuantity, which is reported
            // separately below.
            var completedQuantity = GetPDCCompletedQuantityForOperation(session, ppsBLL, operationRow.Code);
            // The open quantity is planned minus booked and never goes below zero. For example,
            // planned 100 with 30 booked gives 70, and planned 100 with 120 booked gives 0.
            newOperation.OpenQuantity = newOperation.PlannedQuantity - completedQuantity;
            if(newOperation.OpenQuantity < 0.0m)
                newOperation.OpenQuantity = 0.0m;
            newOperation.CompletedQuantity = operationRow.CompletedQuantity;

            newOperation.MainProductCode = operationRow.MainProductCode;
            newOperation.MainProductName = operationRow.MainProductNameTrans;
            newOperation.MainProductUoM = GetMainProductUoM(session, ppsBLL, operationRow.MainProductCode);
            newOperation.OperationCode = operationRow.OperationCode;
            newOperation.OperationName = operationRow.OperationName;
            newOperation.ProductionOrderDocEntry = operationRow.ProductionOrderDocEntry.ToString();
            newOperation.ProductionOrderDocNum = operationRow.ProductionOrderDocNum.ToString();
            newOperation.RejectedQuantity = operationRow.RejectedQuantity;
            newOperation.ScannedOperationID = scannedCode;
            newOperation.SetupTimeInSeconds = operationRow.SetupTimeInSeconds;
            newOperation.JobTimeInSeconds = operationRow.JobTimeInSeconds;
            newOperation.DueDate = operationRow.ReleaseDueDate;
            newOperation.DueTime = new TimeSpan(operationRow.ReleaseDueTime.Hour, operationRow.ReleaseDueTime.Minute, 0);
            // With no last booking, the last-booking fields get neutral values: posting code None,
            // the library's null date, zero time and empty strings.
            newOperation.LastPDCBookingCode = lastBookingRow == null ? PDCPostingCodes.None : GetPDCPostingCodeData(lastBookingRow.PostingCode);
            newOperation.LastPDCBookingDate = lastBookingRow == null ? BxCoreUtility.NULL_Date : lastBookingRow.PostingDate;
            newOperation.LastPDCBookingTime = lastBookingRow == null ? TimeSpan.Zero : new TimeSpan(lastBookingRow.PostingTime.Hour, lastBookingRow.PostingTime.Minute, 0);
            newOperation.LastPDCBookingWorkCenter = lastBookingRow == null ? "" : lastBookingRow.WorkCenter;
            newOperation.LastPDCBookingComment = lastBookingRow == null ? "" : lastBookingRow.Comment;
            // The order line is looked up by the operation's Code. PDC is enabled only when that
            // line exists and its milestone type is PDC. Without the line, the warehouse is null.
            BxPPSDataSet.ProductionOrders_LinesRow productionOrderLine = ppsBLL.ProdOrderLineGetByObjEntry(session, operationRow.Code);
            newOperation.IsPDCEnabled = productionOrderLine != null && productionOrderLine.MilestoneType == VVMilestoneTypeEnum.PDC;
            newOperation.IsOutsourced = operationRow.IsOutsourced;
            newOperation.Warehouse = productionOrderLine != null ? productionOrderLine.WarehouseSBO : null;
            newOperation.IsCompleted = operationRow.IsCompleted;

            // When the flag is true, the production order's extension data is copied in.
            // GetProductionOrderPMXExtendedData returns a blank row when there is not exactly one
            // result, so these reads always have a row to read from.
            newOperation.IsPMXManagedWarehouse = GetProductionOrderWarehouseIsPMXManagedWarehouse(session, ppsBLL, operationRow.ProductionOrderDocEntry);
            if(newOperation.IsPMXManagedWarehouse)
            {
                BxPPSDataSet.PMXProductionOrderExtensionRow prodOrderPMXExtendedData = GetProductionOrderPMXExtendedData(session, ppsBLL, operationRow.ProductionOrderDocEntry);
                newOperation.ProdOrderBatchNumber = prodOrderPMXExtendedData.BatchTrans;
                newOperation.ProdOrderBatchNumber2 = prodOrderPMXExtendedData.Batch2Trans;
                newOperation.ProdOrderBestBeforeDate = prodOrderPMXExtendedData.BestBeforeDateTrans;
                newOperation.ProdOrderInputLocationCode = prodOrderPMXExtendedData.InputLocationCodeTrans;
                newOperation.ProdOrderOutputLocationCode = prodOrderPMXExtendedData.OutputLocationCodeTrans;
                newOperation.ProdOrderProductionLineCode = prodOrderPMXExtendedData.ProductionLineCodeTrans;
            }

            return newOperation;
        }

        /// <summary>
        /// Returns the single extension row for the production order. When the query returns null,
        /// no rows or several rows, it returns a new detached row from a new table, so callers
        /// always get a row object and never null.
        /// </summary>
        protected BxPPSDataSet.PMXProductionOrderExtensionRow GetProductionOrderPMXExtendedData(BxDBConnectionParams session, BxPPSBLLModule ppsBLL, int productionOrderDocEntry)
        {
            BxPPSDataSet.PMXProductionOrderExtensionDataTable forProductionOrder = ppsBLL.PMX_GetProductionOrderPmxDatas(session, productionOrderDocEntry);

            if(forProductionOrder != null && forProductionOrder.Count == 1)
                return forProductionOrder[0];

            //We need something, so lets get an empty line
            return new BxPPSDataSet.PMXProductionOrderExtensionDataTable().NewPMXProductionOrderExtensionRow();
        }

        /// <summary>
        /// Passes straight through to ppsBLL. Being protected lets a subclass replace the check.
        /// </summary>
        protected bool GetProductionOrderWarehouseIsPMXManagedWarehouse(BxDBConnectionParams session, BxPPSBLLModule ppsBLL, int productionOrderDocEntry)
        {
            return ppsBLL.PMX_GetProductionOrderWarehouseIsPMXManagedWarehouse(session, productionOrderDocEntry);
        }

        /// <summary>
        /// Prefers the item's production unit of measure and falls back to the inventory unit when
        /// that is empty. The item lookup must find a row, since its fields are read without a null
        /// check.
        /// </summary>
        protected string GetMainProductUoM(BxDBConnectionParams session, BxPPSBLLModule ppsBLL, string mainProductCode)
        {
            BxPPSDataSet.ItemsRow item = ppsBLL.ItemsGetByItemCode(session, mainProductCode);

            // For example, an empty ProductionUoM with inventory unit "kg" returns "kg".
            return !BxCoreUtility.IsEmpty(item.ProductionUoM) ? item.ProductionUoM : item.InventoryUOMSBO;
        }

        /// <summary>
        /// Sums the completed quantity of every PDC booking for the operation, skipping bookings
        /// that are undone, rejected, partial or goods rejections. For example, a Close booking of
        /// 10, a Partial of 5 and an undone booking of 3 give 10.
        /// </summary>
        protected decimal GetPDCCompletedQuantityForOperation(BxDBConnectionParams session, BxPPSBLLModule ppsBLL, string operationCode)
        {
            var condition = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.PDCBooking.ProductionOrderOperationIDColumn, operationCode);
            var bookings = ppsBLL.PDCBookingsQuery(session, condition, null);
            decimal completedQuantity = 0.0m;

            foreach(BxPPSDataSet.PDCBookingRow booking in bookings)
            {
                if(!booking.IsUndone && !booking.IsRejected &&
                   booking.PostingCode != VVPDCPostingCodeEnum.Partial &&
                   booking.PostingCode != VVPDCPostingCodeEnum.GoodsRejection)
                    completedQuantity += booking.CompletedQuantity;
            }

            return completedQuantity;
        }


        /// <summary>
        /// Builds a client material for a generated (regenerated) material line with no stored
        /// booking row. The generated amount becomes the planned quantity and the booked quantity
        /// is 0. item must not be null because its fields are read directly.
        /// </summary>
        public PDCMaterial GetPDCMaterial(BxDBConnectionParams session, BxPPSBLLModule ppsBLL, BxPPSDataSet.PDCMaterialQuantitiesRow issuedMaterial, BxPPSDataSet.ItemsRow item)
        {
            PDCMaterial material = new PDCMaterial();

            material.Code = issuedMaterial.Code;
            material.Name = issuedMaterial.Name;
            material.InventoryUoM = item.InventoryUOMSBO;
            material.IsBatch = item.ManageBatchNumbersSBO;
            material.IsSerial = item.ManageSerialNumbersSBO;
            material.ItemCode = issuedMaterial.MaterialCode;
            material.ItemName = item.ItemNameSBO;
            material.MaterialType = Convert.ToInt32(issuedMaterial.MaterialType);
            // The regenerated row's UsedQuantity holds the expected consumption, so it appears as
            // planned quantity while Quantity stays 0 for the user to enter.
            material.PlannedQuantity = issuedMaterial.UsedQuantity;
            material.ProductionOrderMaterialLineID = issuedMaterial.ProductionOrderMaterialLineID;
            material.ProductionOrderOperationID = issuedMaterial.ProductionOrderOperationID;
            material.SerialBatchNumbers = new List<PDCSerialBatch>();

            material.Quantity = 0;

            // The order line is fetched with its own query here, not from the batched
            // dictionaries. Without a line, QuantityBase is 0 and the warehouse is "".
            var productOrderLine = ppsBLL.ProdOrderLineGetByObjEntry(session, issuedMaterial.ProductionOrderMaterialLineID);

            material.QuantityBase = (productOrderLine == null ? 0 : productOrderLine.BaseQuantitySBO);
            material.WarehouseCode = (productOrderLine == null ? "" : productOrderLine.WarehouseSBO);
            material.VisOrder = issuedMaterial.VisOrderTrans;

            material.BinLocations = new List<PDCBinLocation>();

            return material;
        }

        /// <summary>
        /// Builds a client product for a generated receipt line with no stored booking row. item
        /// must not be null. ProductCode comes from the item, not from the row.
        /// </summary>
        public PDCProduct GetPDCProduct(BxDBConnectionParams session, BxPPSBLLModule ppsBLL, BxPPSDataSet.PDCProductQuantitiesRow receivedProduct, BxPPSDataSet.ItemsRow item)
        {
            PDCProduct product = new PDCProduct();

            product.Code = receivedProduct.Code;
            product.Name = receivedProduct.Name;
            product.InventoryUoM = item.InventoryUOMSBO;
            product.IsBatch = item.ManageBatchNumbersSBO;
            product.IsSerial = item.ManageSerialNumbersSBO;
            product.IsMainProduct = (receivedProduct.ProductType == VVProductTypeEnum.Main);
            product.IsUnfinishedProduct = (receivedProduct.ProductType == VVProductTypeEnum.Unfinished);
            product.ProductCode = item.ItemCodeSBO;
            product.ProductName = item.ItemNameSBO;
            product.ProductType = Convert.ToInt32(receivedProduct.ProductType);
            // The planned quantity is the generated rejected plus completed quantity, for example
            // 2 + 8 = 10.
            product.PlannedQuantity = receivedProduct.RejectedQuantity + receivedProduct.CompletedQuantity;
            product.ProductionOrderProductLineID = receivedProduct.ProductionOrderProductLineID;
            product.ProductionOrderOperationID = receivedProduct.ProductionOrderOperationID;
            product.SerialBatchNumbers = new List<PDCSerialBatch>();

            // Main and unfinished products have a base of 1 and take their warehouse from the
            // production order looked up by the line id. Other products use the order line.
            if(product.IsMainProduct || product.IsUnfinishedProduct)
            {
                product.QuantityBase = 1.0m;
                var productOrder = ppsBLL.ProdOrderGetByObjEntry(session, receivedProduct.ProductionOrderProductLineID);
                product.Warehouse = (productOrder == null ? null : productOrder.WarehouseSBO);
            }
            else
            {
                var productOrderLine = ppsBLL.ProdOrderLineGetByObjEntry(session, receivedProduct.ProductionOrderProductLineID);
                // The base quantity is taken as an absolute value, so a line base of -2 gives 2.
                // Without a line it is 0.
                product.QuantityBase = (productOrderLine == null ? 0 : Math.Abs(productOrderLine.BaseQuantitySBO));
                product.Warehouse = (productOrderLine == null ? null : productOrderLine.WarehouseSBO);
            }

            product.BinLocations = new List<PDCBinLocation>();

            // These two flags tell the client whether to ask for a second batch number and a
            // best-before date for this item.
            product.HasBatchNumber2 = item.HasBatchNumber2Trans;
            product.HasBestBeforeDate = item.HasBestBeforeDateTrans;

            return product;
        }

        /// <summary>
        /// Wraps one serial number for selection. The selected quantity starts at 0 and the bin
        /// location is passed in by the caller.
        /// </summary>
        public SerialBatchItem GetSerialBatchItemForSerialNumber(BxPPSDataSet.SerialNumbersRow serialNumber, string binLocation)
        {
            SerialBatchItem data = new SerialBatchItem();
            // A serial number is either fully available (1) or not (0), depending only on whether
            // its status is Available.
            data.AvailableQuantity = serialNumber.StatusSBO == VVSerialNumberSatusEnum.Available ? 1.0m : 0.0m;
            data.SelectedQuantity = 0;
            data.Number = serialNumber.InternalSerialNumberSBO;
            data.Warehouse = serialNumber.WarehouseCodeSBO;
            data.BinLocation = binLocation;

            return data;
        }

        /// <summary>
        /// Wraps one batch for selection. binLocationQuantities must not be null because its Count
        /// is read.
        /// </summary>
        public SerialBatchItem GetSerialBatchItemForBatchNumber(BxPPSDataSet.BatchNumbersRow batchNumber, List<KeyValuePair<string, decimal>> binLocationQuantities)
        {
            SerialBatchItem data = new SerialBatchItem();
            // The available quantity is stock minus allocated, for example 50 - 12 = 38. Nothing
            // keeps it from going negative.
            data.AvailableQuantity = batchNumber.QuantitySBO - batchNumber.AllocatedQuantityTrans;
            data.SelectedQuantity = 0;
            data.Number = batchNumber.BatchNumberSBO;
            data.Warehouse = batchNumber.WarehouseSBO;

            // The bin list is only assigned when it has entries. An empty list leaves
            // BinLocationList at the object's default.
            if(binLocationQuantities.Count > 0)
                data.BinLocationList = binLocationQuantities;

            return data;
        }

        /// <summary>
        /// Converts one attendance entry. The date and time are split from logDate, not read from
        /// the log row, and the reason name is null when no reason row is given.
        /// </summary>
        public BXPPSMobilePDCData.PTMRecord ConvertAttendanceLogRowtoPTMRecord(BxPPSDataSet.AttendanceLogRow attendanceLog, DateTime logDate, BxPPSDataSet.ReasonCodesRow reason)
        {
            BXPPSMobilePDCData.PTMRecord newRecord = new BXPPSMobilePDCData.PTMRecord();

            newRecord.Action = attendanceLog.Action;
            newRecord.Date = logDate.Date;
            // The time of day keeps seconds, unlike the booking conversions. For example, logDate
            // 08:15:30 gives Date at midnight and Time 08:15:30.
            newRecord.Time = logDate - logDate.Date;

            newRecord.EmployeeID = attendanceLog.EmployeeID;
            newRecord.ReasonCode = attendanceLog.ReasonCode;

            newRecord.ReasonName = reason == null ? null : reason.Name;

            return newRecord;
        }

        /// <summary>
        /// Copies the absence reason's Code and its Reason text into the client reason's Code and
        /// Name.
        /// </summary>
        public BXPPSMobilePDCData.Reason ConvertReasonRowtoPTMReason(BxPPSDataSet.AbsenceReasonsRow reason)
        {
            BXPPSMobilePDCData.Reason reasonData = new BXPPSMobilePDCData.Reason();
            reasonData.Code = reason.Code;
            reasonData.Name = reason.Reason;

            return reasonData;
        }

        /// <summary>
        /// Takes no arguments and sets nothing, since the class has no state.
        /// </summary>
        public BXPPSMobilePDCDataConverter()
        {
        }

        /// <summary>
        /// Converts an operation parameter definition, including its default value, into the
        /// client's parameter type. Any value type not listed stops the conversion with an
        /// exception.
        /// </summary>
        public OperationParameter GetParameterData(BxPPSDataSet.ProductionOrderOperationParametersRow poopRow)
        {
            OperationParameter data = new OperationParameter();
            data.Code = poopRow.Code;
            data.Name = poopRow.ParameterName;
            data.MinValue = poopRow.MinimumValue;
            data.MaxValue = poopRow.MaximumValue;
            data.Line = poopRow.Number;

            switch(poopRow.ValueTypeTrans)
            {
                case VVOperationParameterValueTypesEnum.Alphanumeric:
                    data.Type = OperationParameterType.Alphanumeric;
                    break;

                case VVOperationParameterValueTypesEnum.Date:
                    data.Type = OperationParameterType.Date;
                    break;

                case VVOperationParameterValueTypesEnum.Numeric:
                    data.Type = OperationParameterType.Numeric;
                    break;

                case VVOperationParameterValueTypesEnum.Time:
                    data.Type = OperationParameterType.Time;
                    break;

                case VVOperationParameterValueTypesEnum.True_or_False:
                    data.Type = OperationParameterType.True_or_False;
                    break;

                case VVOperationParameterValueTypesEnum.Yes_or_No:
                    data.Type = OperationParameterType.Yes_or_No;
                    break;

                case VVOperationParameterValueTypesEnum.ValidValues:
                    data.Type = OperationParameterType.ValidValue;
                    data.ValidValues = new List<OperationParameterValidValue>();
                    if(poopRow.ValidValues != null)
                    {
                        // ValidValues are stored as "key:value" pairs separated by '|'. For
                        // example, "A:Alpha|B:Beta" gives the keys A and B with the values Alpha
                        // and Beta.
                        string[] valueList = poopRow.ValidValues.Split('|');
                        foreach (string curValue in valueList)
                        {
                            // Each pair must contain a colon, since index 1 is read. Text after a
                            // second colon is not included in the value.
                            string[] keyValue = curValue.Split(':');
                            data.ValidValues.Add(new OperationParameterValidValue { Key = keyValue[0], Value = keyValue[1] });
                        }
                    }
                    break;

                default:
                    throw new System.Exception("Invalid value type: " + poopRow.ValueTypeTrans.ToString());
            }

            // The default value is copied as the starting Value for every type.
            data.Value = poopRow.DefaultValue;

            return data;
        }


        /// <summary>
        /// Builds a new table with a single QA journal head row. The row gets the temporary code
        /// and name "-1" and is stamped with now to the minute. The row's QualityCode is copied
        /// into each detail row by CreateQAJournalTable.
        /// </summary>
        public BxPPSDataSet.QualityAssuranceJournalHeadDataTable CreateQAJournalHeadTable(QCJournalHead journalHead, DateTime now)
        {
            var table = BxPPSDataSet.Me.NewQualityAssuranceJournalHeadDataTable();
            var row = table.NewQualityAssuranceJournalHeadRow();

            row.AllocationCode = "";
            row.Code = row.Name = "-1";
            row.Date = now.Date;
            row.Time = new BxTime(now.Hour, now.Minute);

            // In-house inspections record employee and work center, and other inspections record
            // the delivery document. The fields of the other case are left at their defaults.
            if(journalHead.IsInhouse)
            {
                row.EmployeeID = journalHead.EmployeeID;
                row.WorkCenterCode = journalHead.WorkCenterCode;
            }
            else
            {
                row.DeliveryDocEntry = journalHead.DeliveryDocEntry;
            }

            row.InspectedQuantity = journalHead.Quantity;
            row.InspectorID = journalHead.InspectorID;
            // Approve maps to Ok and Future_Rework to Future. Any other result, including values
            // added later, maps to NotOk.
            row.QualityCode = (journalHead.Result == QCResult.Approve) ? VVQualityCodeEnum.Ok
                : ((journalHead.Result == QCResult.Future_Rework) ? VVQualityCodeEnum.Future : VVQualityCodeEnum.NotOk);
            row.PDCState = VVPDCPostingCodeEnum.NONE;
            row.ProductionOrderOperationID = journalHead.OperationID;

            table.AddQualityAssuranceJournalHeadRow(row);

            return table;
        }

        /// <summary>
        /// Builds one journal row for each parameter in journalHead.Parameters. headTable must
        /// already hold the head row from CreateQAJournalHeadTable, because date, time and quality
        /// code are read from headTable[0].
        /// </summary>
        public BxPPSDataSet.QualityAssuranceJournalDataTable CreateQAJournalTable(QCJournalHead journalHead, BxPPSDataSet.QualityAssuranceJournalHeadDataTable headTable)
        {
            var table = BxPPSDataSet.Me.NewQualityAssuranceJournalDataTable();

            foreach(OperationParameter parameter in journalHead.Parameters)
            {
                var row = table.NewQualityAssuranceJournalRow();

                // The code comes from the table's row count before the row is added, so the rows
                // are numbered "0", "1", "2" in parameter order.
                row.Code = row.Name = table.Count.ToString();

                row.AllocationCode = "";
                row.Date = headTable[0].Date;
                row.Time = headTable[0].Time;

                if(journalHead.IsInhouse)
                {
                    row.EmployeeID = journalHead.EmployeeID;
                    row.WorkCenterCode = journalHead.WorkCenterCode;
                }
                else
                {
                    row.DeliveryDocEntry = journalHead.DeliveryDocEntry;
                }

                row.InspectedQuantity = journalHead.Quantity;
                row.InspectorID = journalHead.InspectorID;
                row.JournalRowType = VVQAJournalRowTypeEnum.DataEntry;
                row.OperationCode = journalHead.OperationCode;
                row.ParameterName = parameter.Name;
                row.ParameterValue = parameter.Value;
                row.PDCState = VVPDCPostingCodeEnum.NONE;
                row.ProdOrderOperParameterCode = parameter.Code;
                row.ProductionOrderOperationID = journalHead.OperationID;
                row.QualityCode = headTable[0].QualityCode;

                table.AddQualityAssuranceJournalRow(row);
            }

            return table;
        }

        /// <summary>
        /// Convert a Business Partner data row into a mobile friendly format
        /// </summary>
        /// <param name="businessPartnersRow">Row we're converting from</param>
        /// <returns>BXPPSMobilePDC.BusinessPartner data object that is compatible with the WCF</returns>
        public BusinessPartner GetBusinessPartnerData(BxPPSDataSet.BusinessPartnersRow businessPartnersRow)
        {
            // Returns null for a null row. Otherwise it copies the partner's code and name.
            if(businessPartnersRow == null)
                return null;

            return new BXPPSMobilePDCData.BusinessPartner
            {
                Code = businessPartnersRow.CardCodeSBO,
                Name = businessPartnersRow.CardNameSBO
            };
        }

        /// <summary>
        /// Reads a delivery from a query result row by column name. Each value is unboxed with a
        /// direct cast, so the stored types must match exactly. A DBNull or a different numeric
        /// type throws InvalidCastException, and a missing key throws KeyNotFoundException.
        /// </summary>
        public BXPPSMobilePDCData.Delivery GetDeliveryData(Dictionary<string, object> resultSetRow)
        {
            BXPPSMobilePDCData.Delivery delivery = new BXPPSMobilePDCData.Delivery();

            delivery.DocEntry = (int)resultSetRow["DocEntry"];
            delivery.DocNumber = (int)resultSetRow["DocNum"];
            delivery.DueDate = (DateTime)resultSetRow["DocDueDate"];
            delivery.DocDate = (DateTime)resultSetRow["DocDate"];
            delivery.Quantity = (decimal)resultSetRow["Quantity"];
            delivery.CardCode = (string)resultSetRow["CardCode"];

            return delivery;
        }

        /// <summary>
        /// Returns null for a null row. Otherwise it copies every bin field one to one.
        /// </summary>
        public BXPPSMobilePDCData.BinLocation GetBinLocation(BxPPSDataSet.BinLocationsRow binLocation)
        {
            if(binLocation == null)
                return null;

            BXPPSMobilePDCData.BinLocation binLoc = new BXPPSMobilePDCData.BinLocation();
            binLoc.AlternativeSortCode = binLocation.AlternativeSortCodeSBO;
            binLoc.BarCode = binLocation.BarCodeSBO;
            binLoc.BinLocationCode = binLocation.BinLocationCodeSBO;
            binLoc.Deleted = binLocation.DeletedSBO;
            binLoc.Description = binLocation.DescriptionSBO;
            binLoc.InternalNumber = binLocation.InternalNumberSBO;
            binLoc.IsInactive = binLocation.IsInactiveSBO;
            binLoc.IsSystemBin = binLocation.IsSystemBinSBO;
            binLoc.WarehouseCode = binLocation.WarehouseCodeSBO;

            return binLoc;
        }

        /// <summary>
        /// Reads a status string: null or empty means success. A string starting with "E" in either
        /// case is an error, and anything else is a warning.
        /// </summary>
        public BXPPSMobilePDCData.Response CreateResponseFromResultSet(string result)
        {
            // The first two characters are cut off as the prefix. For example, "E:Out of stock"
            // gives the error "Out of stock" and "W:Low" gives the warning "Low".
            if(string.IsNullOrEmpty(result)) return new Response { Result = true };
            else if(result.StartsWith("E", StringComparison.InvariantCultureIgnoreCase)) return new Response { Result = false, Error = result.Substring(2) };
            else return new Response { Result = false, Warning = result.Substring(2) };
        }

        /// <summary>
        /// Convert a Items data row into a mobile friendly format
        /// </summary>
        /// <param name="itemRow">Row we're converting from</param>
        /// <returns>BXPPSMobilePDC.Item data object that is compatible with the WCF</returns>
        public BXPPSMobilePDCData.Item ConvertItemRowToItem(BxPPSDataSet.ItemsRow itemRow, string companyDefaultWarehouse)
        {
            BXPPSMobilePDCData.Item item = new BXPPSMobilePDCData.Item();
            item.Code = itemRow.ItemCodeSBO;
            item.Name = itemRow.ItemNameSBO;
            // The company default warehouse is used only when the item's own default is null. An
            // empty string is kept as it is.
            item.DefaultWarehouseCode = itemRow.DefaultWarehouseSBO ?? companyDefaultWarehouse;
            item.isBatch = itemRow.ManageBatchNumbersSBO;
            item.IsSerial = itemRow.ManageSerialNumbersSBO;
            item.UoM = itemRow.InventoryUOMSBO;
            return item;
        }

        /// <summary>
        /// Builds a work-center journal item and looks up the employee name and work-center name
        /// through ppsBLL.DBConnectionParams. No session is passed in. A missing employee or work
        /// center leaves those names unset.
        /// </summary>
        public WCJItem ToWCJItem(BxPPSBLLModule ppsBLL, BxPPSDataSet.WorkCenterJournalRow row, SortedDictionary<string, string> reasons)
        {
            var item = new WCJItem();

            item.Code = row.Code;
            item.Comment = row.Comment;
            item.Date = row.Date;
            item.Time = new TimeSpan(row.Time.Hour, row.Time.Minute, 0);
            item.EmployeeID = row.EmployeeID;

            // The employee is looked up by badge id, so row.EmployeeID is treated as a badge id
            // here.
            var employee = ppsBLL.EmployeeGetByBadgeID(ppsBLL.DBConnectionParams, row.EmployeeID);

            if(employee != null)
            {
                item.EmployeeFirstName = employee.FirstNameSBO;
                item.EmployeeLastName = employee.LastNameSBO;
            }

            // The stored entry type goes out as its code string, and the description comes from
            // localized text. Only the three listed types are accepted, and any other type throws.
            item.EntryTypeCode = BxPPSDataSet.VVWCJournalEntryType.ToString(row.EntryType);
            switch(row.EntryType)
            {
                case VVWCJournalEntryTypeEnum.ClockedIn:
                    item.EntryTypeDescription = BxPPSLocalization.D.VVWCJournalEntryType_E;
                    break;
                case VVWCJournalEntryTypeEnum.Internal:
                    item.EntryTypeDescription = BxPPSLocalization.D.VVWCJournalEntryType_I;
                    break;
                case VVWCJournalEntryTypeEnum.Idle:
                    item.EntryTypeDescription = BxPPSLocalization.D.VVWCJournalEntryType_N;
                    break;
                default:
                    throw new System.Exception("Invalid Entry Type: " + row.EntryType.ToString());
            }

            item.IsClosed = (row.State == VVWCJournalEntryStateEnum.Closed);

            // Reason is read by column name through the row indexer and cast to string. The
            // description is filled only when the reasons dictionary has that code.
            item.ReasonCode = (string)row[BxPPSDataSet.Me.WorkCenterJournal.ReasonColumn.ColumnName];

            if(reasons.ContainsKey((string)row[BxPPSDataSet.Me.WorkCenterJournal.ReasonColumn.ColumnName]))
                item.ReasonDescription = reasons[(string)row[BxPPSDataSet.Me.WorkCenterJournal.ReasonColumn.ColumnName]];

            item.WorkCenterCode = row.WorkCenterCode;

            var workcenter = ppsBLL.WorkCenterGetByCode(ppsBLL.DBConnectionParams, row.WorkCenterCode);
            if(workcenter != null)
                item.WorkCenterName = workcenter.Name;

            return item;
        }

        /// <summary>
        /// Same steps as ToWCJItem for tickets, except that the entry type is stored as free text
        /// and its description comes from the ticketTypes dictionary, not from a fixed switch.
        /// </summary>
        public WCTItem ToWCTItem(BxPPSBLLModule ppsBLL, BxPPSDataSet.WorkCenterTicketsRow row, Dictionary<string, string> ticketTypes)
        {
            var item = new WCTItem();

            item.Code = row.Code;
            item.Comment = row.Comment;
            item.Date = row.Date;
            item.Time = new TimeSpan(row.Time.Hour, row.Time.Minute, 0);
            item.EmployeeID = row.EmployeeID;

            var employee = ppsBLL.EmployeeGetByBadgeID(ppsBLL.DBConnectionParams, row.EmployeeID);

            if(employee != null)
            {
                item.EmployeeFirstName = employee.FirstNameSBO;
                item.EmployeeLastName = employee.LastNameSBO;
            }

            item.EntryTypeCode = row.EntryType;
            // Entry types missing from ticketTypes leave the description unset instead of
            // throwing.
            if(ticketTypes.ContainsKey(row.EntryType))
                item.EntryTypeDescription = ticketTypes[row.EntryType];

            item.IsClosed = (row.State == VVWCJournalEntryStateEnum.Closed);

            item.WorkCenterCode = row.WorkCenterCode;

            var workcenter = ppsBLL.WorkCenterGetByCode(ppsBLL.DBConnectionParams, row.WorkCenterCode);
            if(workcenter != null)
                item.WorkCenterName = workcenter.Name;

            return item;
        }

        /// <summary>
        /// Builds a detached journal row from a client item. The row belongs to a new table but is
        /// not added to it, so the caller decides where it goes.
        /// </summary>
        public BxPPSDataSet.WorkCenterJournalRow ToWCJournalRow(WCJItem item)
        {
            var row = BxPPSDataSet.Me.NewWorkCenterJournalDataTable().NewWorkCenterJournalRow();

            row.Code = row.Name = item.Code;
            // An item with no code is treated as new and stamped with the current date and time.
            // For example, at 09:05:40 the time comes from a 09:05:40 TimeSpan. Existing items
            // keep their own date and time.
            if(string.IsNullOrEmpty(item.Code))
            {
                row.Date = DateTime.Today;
                row.Time = new BxTime(DateTime.Now - DateTime.Today);
            }
            else
            {
                row.Date = item.Date;
                row.Time = new BxTime(item.Time);
            }
            row.Comment = item.Comment;
            row.EmployeeID = item.EmployeeID;
            row.EntryType = BxPPSDataSet.VVWCJournalEntryType.ToEnum(item.EntryTypeCode);
            row[BxPPSDataSet.Me.WorkCenterJournal.ReasonColumn.ColumnName] = item.ReasonCode;
            row.WorkCenterCode = item.WorkCenterCode;
            row.State = item.IsClosed ? VVWCJournalEntryStateEnum.Closed : VVWCJournalEntryStateEnum.Open;

            return row;
        }

        /// <summary>
        /// Same as ToWCJournalRow for tickets. The entry type is copied as text with no enum
        /// conversion, and the row is again left detached.
        /// </summary>
        public BxPPSDataSet.WorkCenterTicketsRow ToWCTicketRow(WCTItem item)
        {
            var row = BxPPSDataSet.Me.NewWorkCenterTicketsDataTable().NewWorkCenterTicketsRow();

            row.Code = row.Name = item.Code;
            if(string.IsNullOrEmpty(item.Code))
            {
                row.Date = DateTime.Today;
                row.Time = new BxTime(DateTime.Now - DateTime.Today);
            }
            else
            {
                row.Date = item.Date;
                row.Time = new BxTime(item.Time);
            }
            row.Comment = item.Comment;
            row.EmployeeID = item.EmployeeID;
            row.EntryType = item.EntryTypeCode;
            row.WorkCenterCode = item.WorkCenterCode;
            row.State = item.IsClosed ? VVWCJournalEntryStateEnum.Closed : VVWCJournalEntryStateEnum.Open;

            return row;
        }


        /// <summary>
        /// Builds a container from a pair: the key becomes the logistic unit id and the value
        /// becomes the shipping container code.
        /// </summary>
        public BXPPSMobilePDCData.SerialShippingContainer GetSerialShippingContainer(KeyValuePair<int, string> ssccLine)
        {
            BXPPSMobilePDCData.SerialShippingContainer ssc = new BXPPSMobilePDCData.SerialShippingContainer();
            ssc.LUID = ssccLine.Key;
            ssc.SSCC = ssccLine.Value;

            return ssc;
        }
    }
}
