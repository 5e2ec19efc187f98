/*
 * Checks one product tree (bill of materials) inside a transaction supplied by the caller, and
 * rewrites whatever is inconsistent: the header's rejected warehouse, each line's row type and
 * icon path, missing or shared line identifiers, and the operation records linked to operation
 * lines. The header is copied into an editable row. The lines are loaded, along with every stored
 * line that shares one of their BxIDs, and the operations those lines point to, with their child
 * records. Each line is then classified from its item master data, and its operation is created,
 * copied, taken over or synchronised. Every change sets hasBeenRepaired and queues records in
 * lists. Only when the flag is set are the header, all lines and the queued records written back
 * in the same transaction and a warning logged.
 */
#region Using directives

using System;
using System.IO;
using System.Data;
using System.Globalization;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

#region Project libraries

using BxLib;
using BxPPS_BLL;
using BxDALInterfaces;
using BxPPSDALModules;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using BxLibCore;

#endregion

#endregion

namespace TorveRex
{
    /// <summary>
    ///   <para>
    ///     Business logic layer module for MRP Core.
    ///   </para>
    /// </summary>
    public partial class BxPPSBLLModule: BxBLLModule
    {

        /// <summary>
        /// When no tree exists for productCode, nothing is read further or written and
        /// hasBeenRepaired stays false. bxImagesDir is combined with the icon file names, and
        /// RowImage is compared by exact string, so a different folder makes every line look
        /// changed. An empty rejectedWarehouseCode only fills a blank rejected warehouse. A
        /// non-empty one overrides the stored value. The method itself never commits or rolls back
        /// tx; every read and write below goes through it or through DAL with it.
        /// </summary>
        public virtual void ProductTreeRepairIfBrokenInTransaction(
            string productCode, string bxImagesDir, out bool hasBeenRepaired, BxIDALTransaction tx, string rejectedWarehouseCode)
        {
			// An out parameter must be assigned before any return, and starting at false means a
			// tree that needs no change reports no repair.
			hasBeenRepaired = false;
			// The tree is looked up by product code inside the transaction; a null result skips
			// the whole body.
			BxPPSDataObjectSet.ProductTreesObjectRow productTree = ProductTreeGetByProductCodeInsideTransaction(DAL, tx, productCode);
			if (productTree!=null) {
				// This list never receives rows; at save time it only yields an empty header
				// table, and the edited header row is added to that table.
				BxPPSDataObjectSet.ProductTreesObjectList productTreesList = new BxPPSDataObjectSet.ProductTreesObjectList();
                // The header is copied by passing it through a scratch ProductTreesRow:
                // productTree is written into it, then productTreeListRow is loaded from it. Edits
                // go on the copy, so the comparisons below still read the stored values from
                // productTree.
                BxPPSDataObjectSet.ProductTreesObjectRow productTreeListRow = new BxPPSDataObjectSet.ProductTreesObjectRow();
                BxPPSDataSet.ProductTreesRow tmp = BxPPSDataSet.Me.NewProductTreesDataTable().NewProductTreesRow();
                productTree.SaveToDataRowWithAllProperties(tmp);
                productTreeListRow.LoadFromDataRowWithAllProperties(tmp);
                // The scratch row has served its purpose once the copy is loaded, so it is deleted
                // and released.
                tmp.Delete();
                tmp=null;

				// treeLines holds every line of this tree. It is the set that is repaired and, when
				// anything changed, written back as a whole.
				BxPPSDataObjectSet.ProductTrees_LinesObjectList treeLines = ProductTreesLineQueryByProductCodeInTransaction(DAL, tx, productTree.TreeCodeSBO); 
				// The queues for saving are: whole lists of newly created or duplicated operations
				// (prodTreeOperationObjList), existing operation rows that were edited
				// (prodTreeOperationObj), and child lists for requirements, suppliers, parameters
				// and cost amounts that were created along the way.
				var prodTreeOperationObjList = new List<BxPPSDataObjectSet.ProductTreeOperationObjectList>();
                var prodTreeOperationObj = new BxPPSDataObjectSet.ProductTreeOperationObjectList();
                var prodTreeOperationResourceRequirementObjList = new List<BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectList>();
                var prodTreeOperationSupplierObjList = new List<BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectList>();
                var prodTreeOperationParameterList = new List<BxPPSDataSet.ProductTreeOperationParametersDataTable>();
                var prodTreeOperationCostAmountObjList = new List<BxPPSDataObjectSet.MaCCCostAmountObjectList>();
                // Collects the line numbers of lines turned into phantom or cost account rows;
                // these get a separate backflush update before the lines are saved.
                var issueToBackflushForLinesWithBadNumbers = new List<int>();

                // Ensure the right rejected warehouse.

				if (BxCoreUtility.IsEmpty(rejectedWarehouseCode))
				{
					// With no argument, a blank rejected warehouse is filled from the target
					// warehouse and an existing value is kept. For example, blank rejected and
					// target "W1" gives rejected "W1"; rejected "R1" stays "R1".
					if (BxCoreUtility.IsEmpty(productTree.RejectedWarehouse) && !BxCoreUtility.IsEmpty(productTree.ToWarehouseSBO))
					{
						productTreeListRow.RejectedWarehouse = productTree.ToWarehouseSBO;
						hasBeenRepaired = true;
					}
				}
				else if (String.Compare(rejectedWarehouseCode, productTree.RejectedWarehouse, true, CultureInfo.InvariantCulture) != 0)
				{
					// The comparison ignores case under the invariant culture, so "w2" against
					// stored "W2" is no change; any other value replaces the stored one.
					productTreeListRow.RejectedWarehouse = rejectedWarehouseCode;
					hasBeenRepaired = true;
				}

                // With no lines, only the rejected warehouse step above can set the flag, and then
                // only the header and an empty line table are written.
                if (treeLines.Count>0)
                {
                    // Prepare variables.

                    List<string> operationParentCodeList = new List<string>();
                    // The tree code goes in first so the item query below also loads the parent
                    // item; line item codes are appended later without duplicates.
                    operationParentCodeList.Add(productTree.TreeCodeSBO);
                    List<string> supplierCodeList = new List<string>();
                    List<string> bomLineList = new List<string>();
                    foreach (BxPPSDataObjectSet.ProductTrees_LinesObjectRow row in treeLines)
                    {
                        // Lines with an empty BxID are left out here; they receive a new number
                        // from the sequence service in the repair loop.
                        if (!BxCoreUtility.IsEmpty(row.BxID))
                            bomLineList.Add(row.BxID);
                    }

                    // Stays empty unless there are IDs to look up. Otherwise it holds the stored
                    // lines carrying this tree's BxIDs, which can belong to other parents or line
                    // numbers; the repair loop uses it to detect an ID shared by more than one
                    // line.
                    BxPPSDataObjectSet.ProductTrees_LinesObjectList bomLinesParentCacheObjList = new BxPPSDataObjectSet.ProductTrees_LinesObjectList();

                    if (bomLineList.Count>0)
                    {
                        // Lines are fetched by their BxIDs, so the result includes this tree's own
                        // lines as well as any other line reusing the same ID.
                        bomLinesParentCacheObjList = ProductTreesLineGetByObjEntriesInner(bomLineList, DAL, tx);
                        var bomLineCodeList = new List<string>();

                        foreach (BxPPSDataObjectSet.ProductTrees_LinesObjectRow row in bomLinesParentCacheObjList)
                        {
                            // Only operation lines are collected, because an operation record's
                            // Code equals the BxID of the line it belongs to.
                            if (row.RowType == BxPPSDataSet.VVBOMRowTypeEnum.Operation)
                            {
                                if (!BxCoreUtility.IsEmpty(row.BxID))
                                    bomLineCodeList.Add(row.BxID);
                            }
                        }

                        // Loads the operations whose Code matches those BxIDs; both boolean flags
                        // are passed as true.
                        var tempObjList = ProductTreeOperationsGetByCodesInner(bomLineCodeList, true, true, DAL, tx);

                        foreach (BxPPSDataObjectSet.ProductTrees_LinesObjectRow row in bomLinesParentCacheObjList)
                        {
                            BxPPSDataObjectSet.ProductTreeOperationObjectRow tempRow = tempObjList.FindByCode(row.BxID);
                            // An operation is attached to a cached line only when its main product
                            // equals that line's parent, ignoring case. An operation owned by
                            // another product stays detached. The duplication step later reads
                            // this attachment to copy an operation from another line.
                            if (tempRow != null && String.Compare(tempRow.MainProductCode, row.ParentItemSBO, true, CultureInfo.InvariantCulture) == 0)
                                row.Operation = tempRow;
                        }

                    }

					// Distinct BxIDs of this tree's operation lines, which double as
					// ProductTreeOperation codes for the query below.
					var operationItemCodeList = new List<string>();


                    // Collect the item codes and the operation codes
                    // of the Bill Of Materials lines.

                    foreach (BxPPSDataObjectSet.ProductTrees_LinesObjectRow row in treeLines)
                    {
                        // Contains keeps the item code list distinct, so each item is requested
                        // once.
                        if (!operationParentCodeList.Contains(row.ItemCodeSBO))
                            operationParentCodeList.Add(row.ItemCodeSBO);

                        if (row.RowType == BxPPSDataSet.VVBOMRowTypeEnum.Operation)
                        {
							// The same operation code appears once even if several lines carry it.
							if (!operationItemCodeList.Contains(row.BxID))
								operationItemCodeList.Add(row.BxID);
                        }
                    }

                    // Item master rows for the parent and every line item; the classification loop
                    // finds each line's item here by item code.
                    BxPPSDataSet.ItemsDataTable itemTable = ItemsQueryByItemCodes_InTX(tx, operationParentCodeList);

                    BxPPSDataObjectSet.ProductTreeOperationObjectList protreeOperatoinOL = new BxPPSDataObjectSet.ProductTreeOperationObjectList();
					// The query is skipped when no operation lines exist, so no IN clause is built
					// from an empty list.
					if (operationItemCodeList.Count>0) {
						string clauseProductTreeOperation = BxCoreUtility.ClauseIN(BxPPSDataSet.Me.ProductTreeOperation.CodeColumn, operationItemCodeList);
						string dbColumnNameForClause=BxCoreUtility.DBColumnName(BxPPSDataSet.Me.ProductTreeOperation.CodeColumn);
						// The IN clause on the Code column returns the stored operation rows for
						// this tree's operation lines; they are copied into objects and the
						// temporary table is released.
						BxPPSDataSet.ProductTreeOperationDataTable proTreeDT = tx.QueryDataTable<BxPPSDataSet.ProductTreeOperationDataTable>(clauseProductTreeOperation, dbColumnNameForClause);
						protreeOperatoinOL.LoadFromDataTableWithAllProperties(proTreeDT);
						BxPPSDataSet.ClearDisposeNullDataTable(proTreeDT);
					}
                    // Maps operation Code to the loaded operation, including its children; if a
                    // code occurred twice, the first row is kept.
                    BxLibCore.BxDictionary<string, BxPPSDataObjectSet.ProductTreeOperationObjectRow> OperationByTag = new BxDictionary<string, BxPPSDataObjectSet.ProductTreeOperationObjectRow>();
                    // Retrieve Child Table dictionaries finely divided
                    foreach (BxPPSDataObjectSet.ProductTreeOperationObjectRow row in protreeOperatoinOL)
                    {
                        // Resource Requirement objects list
                        row.ResourceRequirements = ProductTreeOperationRequirementsQueryByObjEntryInner(DAL, tx, row.Code);
                        // ProductTreeOperationSuppliersObjectList objects list
                        row.Suppliers = ProductTreeOperationSuppliersQueryByObjEntryInner(DAL, tx, row.Code);
                        // Parameters datatable
                        row.Parameters = BxCoreUtility.ConvertDataTableToList<BxPPSDataSet.ProductTreeOperationParametersRow>(
                            ProductTreeOperationParametersQueryByObjEntryInsideTransaction(DAL, tx, row.Code)
                            );
                        // CostAmounts List<objects> objects list
                        row.CostAmounts = MaCCCostAmountQueryInsideTransaction(DAL, tx, BxPPSDataSet.MaCCCostAmountRow.ParentEnum.MaufacturingOperation, row.Code);

                        // Children are loaded before indexing, with one set of queries per
                        // operation, so an operation taken from this dictionary later already
                        // carries its requirements, suppliers, parameters and cost amounts; the
                        // parameter check in the repair loop reads them.
                        if (!OperationByTag.ContainsKey(row.Code))
                            OperationByTag.Add(row.Code, row);
                    }

                    // Start Repairing Bill of materials lines
                    // (e.g.: no operation for a row of type
                    // "Operation", duplicated operations, etc.).
                    foreach (BxPPSDataObjectSet.ProductTrees_LinesObjectRow rowLineList in treeLines)
                    {
                        // This tree's operation lines are attached under the same rule as the
                        // cache: the operation Code equals the line's BxID and its main product
                        // equals the line's parent. Lines left without an operation are handled in
                        // the repair loop.
                        if (rowLineList.RowType == BxPPSDataSet.VVBOMRowTypeEnum.Operation)
                        {
                            // The null check comes first because a dictionary lookup with a null
                            // key throws.
                            if (rowLineList.BxID != null && OperationByTag.ContainsKey(rowLineList.BxID))
                            {
                                BxPPSDataObjectSet.ProductTreeOperationObjectRow rowOpertion = OperationByTag[rowLineList.BxID];
                                if (String.Compare(rowOpertion.MainProductCode, rowLineList.ParentItemSBO, true, CultureInfo.InvariantCulture) == 0)
                                    rowLineList.Operation = rowOpertion;
                            }
                        }
                    }

                    // Master manufacturing operation data for all collected item codes; it is only
                    // passed to the creation of new operations.
                    var manufacturingOperationTable = DAL.ManufacturingOperationsQueryByItemCodes(tx, operationParentCodeList);

                    foreach (BxPPSDataSet.ItemsRow itemRow in itemTable)
                    {
                        // Each item's main supplier is collected once, skipping blanks, for the
                        // business partner query that follows.
                        if (!BxCoreUtility.IsEmpty(itemRow.MainsupplierSBO))
                        {
                            if (!supplierCodeList.Contains(itemRow.MainsupplierSBO))
                                supplierCodeList.Add(itemRow.MainsupplierSBO);
                        }
                    }

                    BxPPSDataSet.BusinessPartnersDataTable bpTable = DAL.BusinessPartnersQueryByCardCodes(tx, supplierCodeList);


                    #region Images path cache

                    // Icon paths are built once from bxImagesDir; the checks below compare
                    // RowImage to them by exact string equality.
                    string pathByProductIcon = Path.Combine(bxImagesDir, PICPATH_ByProductIcon),
                          pathCostIcon = Path.Combine(bxImagesDir, PICPATH_CostIcon),
                          pathMaterialIcon = Path.Combine(bxImagesDir, PICPATH_MaterialIcon),
                          pathMaterialMakeIcon = Path.Combine(bxImagesDir, PICPATH_MaterialMakeIcon),
                          pathOperationIcon = Path.Combine(bxImagesDir, PICPATH_OperationIcon),
                          pathOperationOutsourcedIcon = Path.Combine(bxImagesDir, PICPATH_OperationOutsourcedIcon),
                          pathPhantomIcon = Path.Combine(bxImagesDir, PICPATH_PhantomIcon),
                          pathUnfinishedMaterialIcon = Path.Combine(bxImagesDir, PICPATH_UnfinishedMaterialIcon),
                          pathUnfinishedProductIcon = Path.Combine(bxImagesDir, PICPATH_UnfinishedProductIcon);


                    #endregion

                    // Main repair pass. For each line, the row type and icon are set from its
                    // item, the BxID is made present and unique, and then an operation line's
                    // operation is created, copied, taken over or synchronised.
                    foreach (BxPPSDataObjectSet.ProductTrees_LinesObjectRow rowLinesList in treeLines)
                    {                    
                        // Every line item code was included in the item query, and the code below
                        // reads rowItem without a null check, so it relies on each line's item
                        // existing in itemTable.
                        BxPPSDataSet.ItemsRow rowItem = itemTable.FindByItemCode(rowLinesList.ItemCodeSBO);

                        //check rowtype
                        //if row is a operation
                        if (rowItem.ItemRole == BxPPSDataSet.VVItemRoleEnum.Optional)
                        {
                            // Items with the Optional role are treated as operation lines. Either
                            // the normal or the outsourced operation icon is accepted. A wrong
                            // type, or any other image, resets the line to Operation with the
                            // normal icon.
                            if (rowLinesList.RowType != BxPPSDataSet.VVBOMRowTypeEnum.Operation 
                                || (rowLinesList.RowImage != pathOperationIcon && rowLinesList.RowImage != pathOperationOutsourcedIcon))
                            {
                                rowLinesList.RowType = BxPPSDataSet.VVBOMRowTypeEnum.Operation;
                                rowLinesList.RowImage = pathOperationIcon;
                                hasBeenRepaired = true;
                            }
                        }
                        else
                        {
                            // if the row is not a manual operation
                            if (rowItem.InventoryItemSBO)
                            {
                                // For unfinished product items, the sign of the quantity picks the
                                // type. For example, quantity 3 gives UnfinishedProduct with the
                                // unfinished material icon, while quantity 0 or -1 gives NotIssued
                                // with the unfinished product icon.
                                if (rowItem.IsUnfinishedProduct)
                                {
                                    if (rowLinesList.QuantitySBO > 0.0M)
                                    {
                                        if (rowLinesList.RowType != BxPPSDataSet.VVBOMRowTypeEnum.UnfinishedProduct
                                            || rowLinesList.RowImage != pathUnfinishedMaterialIcon)
                                        {
                                            rowLinesList.RowType = BxPPSDataSet.VVBOMRowTypeEnum.UnfinishedProduct;
                                            rowLinesList.RowImage = pathUnfinishedMaterialIcon;
                                            hasBeenRepaired = true;
                                        }
                                    }
                                    else
                                    {
                                        if (rowLinesList.RowType != BxPPSDataSet.VVBOMRowTypeEnum.NotIssued
                                            || rowLinesList.RowImage != pathUnfinishedProductIcon)
                                        {
                                            rowLinesList.RowType = BxPPSDataSet.VVBOMRowTypeEnum.NotIssued;
                                            rowLinesList.RowImage = pathUnfinishedProductIcon;
                                            hasBeenRepaired = true;
                                        }
                                    }
                                }
                                else
                                {
                                    // For other inventory items, a negative quantity means a
                                    // by-product; for example, -2 gives ByProduct. A non-negative
                                    // line keeps its type unless the type is still Unset, in which
                                    // case it becomes Material.
                                    if (rowLinesList.QuantitySBO < 0.0M)
                                    {
                                        if (rowLinesList.RowType != BxPPSDataSet.VVBOMRowTypeEnum.ByProduct
                                           || rowLinesList.RowImage != pathByProductIcon)
                                        {
                                            rowLinesList.RowType = BxPPSDataSet.VVBOMRowTypeEnum.ByProduct;
                                            rowLinesList.RowImage = pathByProductIcon;
                                            hasBeenRepaired = true;
                                        }
                                    }
                                    // if the row type is not set yet, make it a material
                                    else if (rowLinesList.RowType == BxPPSDataSet.VVBOMRowTypeEnum.Unset)
                                    {
                                        rowLinesList.RowType = BxPPSDataSet.VVBOMRowTypeEnum.Material;
                                        rowLinesList.RowImage = pathMaterialIcon;
                                        hasBeenRepaired = true;
                                    }
                                }

                                // This check also runs for a line just changed from Unset, so an
                                // Unset line with a Productive item ends with the make icon in the
                                // same pass. Procurement methods other than the two below leave
                                // the image as it is.
                                if (rowLinesList.RowType == BxPPSDataSet.VVBOMRowTypeEnum.Material)
                                {
                                    // if the item is a MAKE/Productive one
                                    if (rowItem.ProcurementMethodSBO == BxPPSDataSet.VVProcurementMethodEnum.Productive && rowLinesList.RowImage != pathMaterialMakeIcon)
                                    {
                                        rowLinesList.RowImage = pathMaterialMakeIcon;
                                        hasBeenRepaired = true;
                                    }
                                    // if the item is a BUY/Purchase one
                                    else if (rowItem.ProcurementMethodSBO == BxPPSDataSet.VVProcurementMethodEnum.Purchase && rowLinesList.RowImage != pathMaterialIcon)
                                    {
                                        rowLinesList.RowImage = pathMaterialIcon;
                                        hasBeenRepaired = true;
                                    }
                                }
                            }
                            //if the item is not an inventory item
                            else
                            {
                                // if the item is a phantom one
                                if (rowItem.IsPhantomSBO)
                                {
                                    // Non-inventory phantom items become phantom bills. They are
                                    // also marked as not a milestone and set to backflush, and the
                                    // line number is recorded for the backflush update before
                                    // saving.
                                    if (rowLinesList.RowType != BxPPSDataSet.VVBOMRowTypeEnum.PhantomBill
                                        || rowLinesList.RowImage != pathPhantomIcon)
                                    {
                                        rowLinesList.RowType = BxPPSDataSet.VVBOMRowTypeEnum.PhantomBill;
                                        rowLinesList.RowImage = pathPhantomIcon;
                                        rowLinesList.MilestoneType = BxPPSDataSet.VVMilestoneTypeEnum.NotAMilestone;
                                        rowLinesList.IssueMethodSBO = BxPPSDataSet.VVIssueMethodEnum.Backflush;
                                        // Recorded only when the line actually changed; a line
                                        // already correct is not updated again.
                                        issueToBackflushForLinesWithBadNumbers.Add(rowLinesList.LineNumberSBO);
                                        hasBeenRepaired = true;
                                    }
                                }
                                else
                                {
                                    // Any other non-inventory item is treated as a cost account
                                    // line, with the same milestone, issue method and line number
                                    // handling as phantoms.
                                    if (rowLinesList.RowType != BxPPSDataSet.VVBOMRowTypeEnum.CostAccount
                                        || rowLinesList.RowImage != pathCostIcon)
                                    {
                                        rowLinesList.RowType = BxPPSDataSet.VVBOMRowTypeEnum.CostAccount;
                                        rowLinesList.RowImage = pathCostIcon;
                                        rowLinesList.MilestoneType = BxPPSDataSet.VVMilestoneTypeEnum.NotAMilestone;
                                        rowLinesList.IssueMethodSBO = BxPPSDataSet.VVIssueMethodEnum.Backflush;
                                        issueToBackflushForLinesWithBadNumbers.Add(rowLinesList.LineNumberSBO);
                                        hasBeenRepaired = true;
                                    }
                                }
                            }
                        }

                        //Check if bxID
                        if (BxCoreUtility.IsEmpty(rowLinesList.BxID))
                        {
                            // give it a bxguid from the sequence service
                            rowLinesList.BxID = BxPPS_BLLModulesManager.Get(tx.DBConnectionParams).GetSequenceService().GetNextNumber();
                            // The new ID is only set in memory; it reaches the database when all
                            // lines are saved. Because it is new, it also finds no operation in
                            // OperationByTag, so an operation line goes on to creation.
                            hasBeenRepaired = true;
                        }
                        else
                        {
                            // FindRowByBxID only tells whether the ID appears in the cache at all;
                            // the loop then checks every cached line with that ID.
                            var bomLinesParentCacheRow = bomLinesParentCacheObjList.FindRowByBxID(rowLinesList.BxID);
                            if (bomLinesParentCacheRow != null)
                            {
                                foreach (BxPPSDataObjectSet.ProductTrees_LinesObjectRow lileCacheRow in bomLinesParentCacheObjList)
                                {
                                    // == compares the IDs with case and ordinal rules, unlike the
                                    // case-insensitive parent comparison next to it.
                                    if (lileCacheRow.BxID == rowLinesList.BxID)
                                    {
                                        if (String.Compare(lileCacheRow.ParentItemSBO, rowLinesList.ParentItemSBO, true, CultureInfo.InvariantCulture) != 0 ||
                                            lileCacheRow.LineNumberSBO != rowLinesList.LineNumberSBO)
                                        {
                                            // A shared ID on an operation line without its own
                                            // operation, where the other line has one, is repaired
                                            // by copying that operation and its children for this
                                            // line, not by renumbering.
                                            if (rowLinesList.RowType == BxPPSDataSet.VVBOMRowTypeEnum.Operation
                                                && lileCacheRow.Operation != null
                                                && rowLinesList.Operation == null)
                                            {
                                                BxPPSDataObjectSet.ProductTreeOperationObjectList _protreeOTable_new;
                                                BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectList _protreeORTable_new;
                                                BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectList _protreeOSTable_new;
                                                BxPPSDataSet.ProductTreeOperationParametersDataTable _protreeOPTable_new;
                                                BxPPSDataObjectSet.MaCCCostAmountObjectList _maccCostAmoun_new;

                                                // The copied operation and child lists are queued
                                                // with the other new records and written in the save
                                                // section.
                                                ProductTreeOperationDuplicateFromBoMLine(
                                                    DAL,
                                                    tx,
                                                    lileCacheRow,
                                                    rowLinesList, // The BoM line row.
                                                    out _protreeOTable_new,
                                                    out _protreeORTable_new,
                                                    out _protreeOSTable_new,
                                                    out _protreeOPTable_new,
                                                    out _maccCostAmoun_new);

                                                prodTreeOperationObjList.Add(_protreeOTable_new);
                                                prodTreeOperationResourceRequirementObjList.Add(_protreeORTable_new);
                                                prodTreeOperationSupplierObjList.Add(_protreeOSTable_new);
                                                prodTreeOperationParameterList.Add(_protreeOPTable_new);
                                                prodTreeOperationCostAmountObjList.Add(_maccCostAmoun_new);
                                                hasBeenRepaired = true;
                                            }
                                            else
                                            {
                                                // Otherwise only a line without an operation gets a
                                                // fresh BxID, which ends the collision; a line with
                                                // its own operation keeps its ID. After renumbering,
                                                // later cached rows no longer match the line's ID
                                                // under ==.
                                                if (rowLinesList.Operation == null)
                                                {
                                                    // give it a bxguid from the sequence service
                                                    rowLinesList.BxID = BxPPS_BLLModulesManager.Get(tx.DBConnectionParams).GetSequenceService().GetNextNumber();
                                                    hasBeenRepaired = true;
                                                }
                                            }

                                        }
                                    }
                                }
                            }
                            
                        }

                        // This check runs after the ID repair, so BxID is never empty when used as
                        // a dictionary key below.
                        if (rowLinesList.RowType == BxPPSDataSet.VVBOMRowTypeEnum.Operation)
                        {
                            // =================
                            // Check if operation is not found or is not identified

                            if (rowLinesList.Operation == null)
                            {
                                // Create operation for this BOM Line

                                BxPPSDataObjectSet.ProductTreeOperationObjectRow opFromCache = null;

                                // An operation with this code exists but was not attached, because
                                // its main product differed from the line's parent. It is taken
                                // over by setting the main product to the parent, and it is queued
                                // as an edited existing operation.
                                if (OperationByTag.TryGetValue(rowLinesList.BxID, out opFromCache))
                                {

                                    opFromCache.MainProductCode = rowLinesList.ParentItemSBO;
                                    rowLinesList.Operation = opFromCache;
                                    prodTreeOperationObj.Add(opFromCache);
                                    hasBeenRepaired = true;


                                }
                                else
                                {
                                    // No operation exists for this code. A new one is built from
                                    // the line, the tree, the items and the master operation data.
                                    // Copies of the master requirements, parameters and cost
                                    // amounts for the line's item are queued with it.
                                    prodTreeOperationObjList.Add(ProductTreeOperationCreateForBoMLine(DAL, itemTable, manufacturingOperationTable, productTree, rowLinesList));
                                    hasBeenRepaired = true;

                                    // The master records are filtered by the line's item code,
                                    // which serves as the operation code in the master data.
                                    string whereClause = BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.OperationResourceRequirements.OperationCodeColumn, rowLinesList.ItemCodeSBO);
                                    BxPPSDataSet.OperationResourceRequirementsDataTable _opResReqTable = OperationResourceRequirementsQueryInTransaction(DAL, tx, whereClause, null);

                                    BxPPSDataSet.ManufacturingOperationParametersDataTable _opParTable = OperationParametersGetByOperationCode(tx.DBConnectionParams, rowLinesList.ItemCodeSBO);

                                    BxPPSDataObjectSet.MaCCCostAmountObjectList _opCostAmounTable = MaCCCostAmountQueryInsideTransaction(DAL, tx, BxPPSDataSet.MaCCCostAmountRow.ParentEnum.ManufacturingOperation, rowLinesList.ItemCodeSBO);

                                    // Save Operation Resource Requirement line for this operation
                                    prodTreeOperationResourceRequirementObjList.Add(
                                        ProductTreeOperationRequirementsCreateForOperationRequirements(
                                            tx.DBConnectionParams, 
                                            _opResReqTable, 
                                            rowLinesList));

                                    // Save Operation Parameters line for this operation
                                    prodTreeOperationParameterList.Add(ProductTreeOperationParametersCreateForOperationParameters(tx.DBConnectionParams, _opParTable, rowLinesList));

                                    // Save Operation Cost Amount line for this operation
                                    prodTreeOperationCostAmountObjList.Add(ProductTreeOperationCostsAmountsCreateForOperationCostsAmounts(tx.DBConnectionParams, _opCostAmounTable, rowLinesList));

                                }
                            }
                            // =====================================
                            // retrieve, repair and save updates to
                            // the operation that is under inspection
                            else
                            {

                                // The operation already linked to the line is synchronised field
                                // by field with the line and the tree header.
                                BxPPSDataObjectSet.ProductTreeOperationObjectRow _opTreeRow = rowLinesList.Operation;

                                // opChanged keeps this operation from being queued more than once
                                // for this line, however many of its fields change.
                                bool opChanged = false;

                                // The operation code must follow the line's item code, ignoring
                                // case.
                                if (String.Compare(_opTreeRow.OperationCode, rowLinesList.ItemCodeSBO, true, CultureInfo.InvariantCulture) != 0)
                                {
                                    _opTreeRow.OperationCode = rowLinesList.ItemCodeSBO;
                                    hasBeenRepaired = true;
                                    prodTreeOperationObj.Add(_opTreeRow);
                                    opChanged = true;
                                }
                                // The operation quantity must equal the tree header's quantity.
                                if (_opTreeRow.OperationQuantity != productTree.QuantitySBO)
                                {
                                    _opTreeRow.OperationQuantity = productTree.QuantitySBO;
                                    if (!opChanged)
                                    {
                                        prodTreeOperationObj.Add(_opTreeRow);
                                        opChanged = true;
                                    }
                                    hasBeenRepaired = true;
                                }
                                // The main product must equal the tree code, ignoring case.
                                if (String.Compare(_opTreeRow.MainProductCode, productTree.TreeCodeSBO, true, CultureInfo.InvariantCulture) != 0)
                                {
                                    _opTreeRow.MainProductCode = productTree.TreeCodeSBO;
                                    if (!opChanged)
                                    {
                                        prodTreeOperationObj.Add(_opTreeRow);
                                        opChanged = true;
                                    }
                                    hasBeenRepaired = true;
                                }
                                // Missing or empty parameters are filled from the master operation
                                // parameters. Only the new parameter table is queued; the
                                // operation row is not, so opChanged stays as it is.
                                if (_opTreeRow.Parameters == null || !(_opTreeRow.Parameters.Count > 0))
                                {
                                    var _opParTable = OperationParametersGetByOperationCode(tx.DBConnectionParams, rowLinesList.ItemCodeSBO);
                                    if (_opParTable != null && _opParTable.Count > 0)
                                    {
                                        // Save Operation Parameters line for this operation
                                        prodTreeOperationParameterList.Add(ProductTreeOperationParametersCreateForOperationParameters(tx.DBConnectionParams, _opParTable, rowLinesList));
                                        hasBeenRepaired = true;
                                    }
                                }

                                BxUnitConversionModule unConMod = BxPPS_BLLModulesManager.Get(tx.DBConnectionParams).GetUnitConversionModule();

                                // The line quantity is read as a time in the item's inventory unit
                                // of measure and converted to base time.
                                decimal _lnTimeToCalcBase = unConMod.ConvertToBaseTime(rowLinesList.QuantitySBO, rowItem.InventoryUOMSBO);
                                decimal _opTreeQuantity = productTree.QuantitySBO;

                                // A TimeBase of zero or below is reset to 1 before it is used as a
                                // multiplier, and the operation is queued as changed.
                                if (_opTreeRow.TimeBase <= 0.0M)
                                {
                                    _opTreeRow.TimeBase = 1.0M;
                                    if (!opChanged)
                                    {
                                        prodTreeOperationObj.Add(_opTreeRow);
                                        opChanged = true;
                                    }
                                    hasBeenRepaired = true;
                                }

                                // Time per tree unit in base time. Example: base time 3600,
                                // TimeBase 1 and tree quantity 10 give 360. With a tree quantity
                                // of 0, decimal division throws DivideByZeroException.
                                decimal _calculatedTime_fromTimeBase = _lnTimeToCalcBase * _opTreeRow.TimeBase / _opTreeQuantity;
                                // The calculated time and the stored JobTimeInSeconds are both
                                // converted to the operation's time unit, so they are compared in
                                // the same unit.
                                decimal _calculatedTime_converted = unConMod.ConvertFromBaseTime(_calculatedTime_fromTimeBase, _opTreeRow.OperationTimeUoM);

                                decimal _jobTimeInSeconds_conv = unConMod.ConvertFromBaseTime(_opTreeRow.JobTimeInSeconds, _opTreeRow.OperationTimeUoM);

                                // The number of decimals is the SAP Business One company setting
                                // AccuracyofQuantities. The cast requires tx to be a
                                // BxSBODITransaction; any other transaction type throws
                                // InvalidCastException.
                                int quantityDecimals = ((SAPbobsCOM.IAdminInfo)((SAPbobsCOM.ICompanyService)((SAPbobsCOM.ICompany)((BxDALforSBODIAPI.BxSBODITransaction)tx).Company).GetCompanyService()).GetAdminInfo()).AccuracyofQuantities;





                                // Both values are rounded to the company's decimals, so small
                                // conversion differences do not count as a change. Example with 2
                                // decimals: stored 6.004 and computed 6.001 both become 6.00, and
                                // nothing is written. On a real difference, the unconverted base
                                // time is stored.
                                if (BxCoreUtility.Round(_jobTimeInSeconds_conv, quantityDecimals) != BxCoreUtility.Round(_calculatedTime_converted, quantityDecimals))
                                {
                                    _opTreeRow.JobTimeInSeconds = _calculatedTime_fromTimeBase;

                                    if (!opChanged)
                                    {
                                        prodTreeOperationObj.Add(_opTreeRow);
                                        opChanged = true;
                                    }
                                    hasBeenRepaired = true;
                                }
                            }
                        }
                    }
                }
				// Nothing is written unless a repair happened. Lines switched to backflush are
				// first updated through a separate DAL call by tree code and line number. Then the
				// header, the lines and every queued list are saved, and a localized warning
				// naming the product code is logged.
				if (hasBeenRepaired)
				{
                    // change backflush to issueToBackflushForLinesWithBadNumbers
                    // only purpose of this is to change lines backflush to artificial fix numbers
                    if (issueToBackflushForLinesWithBadNumbers.Count > 0)
                        DAL.ProductTreesUpdateIssueToBackflushForLines(tx, productTree.TreeCodeSBO, issueToBackflushForLinesWithBadNumbers);

                    #region Save Objects and Child Objects

                    // Save changes to the BOM header.
                    BxPPSDataSet.ProductTreesDataTable proTreeDT = BxPPSDataSet.Me.NewProductTreesDataTable();

                    // Because productTreesList holds no rows, this produces an empty header table;
                    // the edited header copy is added to it as its only row.
                    productTreesList.SaveToDataTableWithAllProperties(proTreeDT);

                    BxPPSDataSet.ProductTreesRow proHeaderRow = proTreeDT.NewProductTreesRow();
                    productTreeListRow.SaveToDataRowWithAllProperties(proHeaderRow);

                    proTreeDT.AddProductTreesRow(proHeaderRow);

                    // The header row is matched to the stored one by the Code column.
                    tx.UpdateUserFieldsInSBOTable<BxPPSDataSet.ProductTreesDataTable>(proTreeDT, new DataColumn[] { BxPPSDataSet.Me.ProductTrees.CodeColumn });
                    BxPPSDataSet.ClearDisposeNullDataTable(proTreeDT);

                    // Save changes to the BOM lines.
                    BxPPSDataSet.ProductTrees_LinesDataTable proTreeLinesTab = BxPPSDataSet.Me.NewProductTrees_LinesDataTable();
                    // All lines are written, changed or not, and matched by parent item and line
                    // number, so in-memory changes such as new BxIDs and row types are stored
                    // together.
                    treeLines.SaveToDataTableWithAllProperties(proTreeLinesTab);
                    tx.UpdateUserFieldsInSBOTable<BxPPSDataSet.ProductTrees_LinesDataTable>(proTreeLinesTab, new DataColumn[] { BxPPSDataSet.Me.ProductTrees_Lines.ParentItemSBOColumn, BxPPSDataSet.Me.ProductTrees_Lines.LineNumberSBOColumn });
                    BxPPSDataSet.ClearDisposeNullDataTable(proTreeLinesTab);




                    // Save changes to the operations.
                    BxPPSDataSet.ProductTreeOperationDataTable     protreeOperationDataTable                 = BxPPSDataSet.Me.NewProductTreeOperationDataTable();
                  
                    // Existing operations that were taken over or synchronised; a row linked to
                    // several lines can appear more than once here.
                    prodTreeOperationObj.SaveToDataTableWithAllProperties(protreeOperationDataTable);

                    foreach (BxPPSDataSet.ProductTreeOperationRow row in protreeOperationDataTable)
                    {
                        // Each row's state is set explicitly before the update, with the flag
                        // passed as true, so the update acts on every edited operation row.
                        BxCoreUtility.SetRowStateAddedOrModified(row, true);
                    }

                    tx.UpdateUserTable<BxPPSDataSet.ProductTreeOperationDataTable>(protreeOperationDataTable);

                    BxPPSDataSet.ClearDisposeNullDataTable(protreeOperationDataTable);

                    // Save the newly created operations.
                    foreach (BxPPSDataObjectSet.ProductTreeOperationObjectList _protOpOJL in prodTreeOperationObjList)
                    {
                        // Each new or duplicated operation list gets its own table and its own
                        // update call.
                        BxPPSDataSet.ProductTreeOperationDataTable tempOperationDT = BxPPSDataSet.Me.NewProductTreeOperationDataTable();
                        _protOpOJL.SaveToDataTableWithAllProperties(tempOperationDT);
                        tx.UpdateUserTable<BxPPSDataSet.ProductTreeOperationDataTable>(tempOperationDT);
                        BxPPSDataSet.ClearDisposeNullDataTable(tempOperationDT);
                    }

                    // Save changes to the operations resource requirements lines.
                    foreach (BxPPSDataObjectSet.ProductTreeOperationResourceRequirementsObjectList _opResReqOJL in prodTreeOperationResourceRequirementObjList)
                    {
                        // Resource requirements come from new operations and from duplication;
                        // each list is saved in its own table.
                        BxPPSDataSet.ProductTreeOperationResourceRequirementsDataTable tempOperationResReqDT = BxPPSDataSet.Me.NewProductTreeOperationResourceRequirementsDataTable();
                        _opResReqOJL.SaveToDataTableWithAllProperties(tempOperationResReqDT);
                        tx.UpdateUserTable<BxPPSDataSet.ProductTreeOperationResourceRequirementsDataTable>(tempOperationResReqDT);
                        BxPPSDataSet.ClearDisposeNullDataTable(tempOperationResReqDT);
                    }

                    // Save changes to the operations suppliers lines.
                    foreach (BxPPSDataObjectSet.ProductTreeOperationSuppliersObjectList _opSupplierOJL in prodTreeOperationSupplierObjList)
                    {
                        // Supplier lists are added only by the duplication branch, so this loop
                        // writes copies taken from another line's operation.
                        BxPPSDataSet.ProductTreeOperationSuppliersDataTable tempOperationSuppliersDT = BxPPSDataSet.Me.NewProductTreeOperationSuppliersDataTable();
                        _opSupplierOJL.SaveToDataTableWithAllProperties(tempOperationSuppliersDT);
                        tx.UpdateUserTable<BxPPSDataSet.ProductTreeOperationSuppliersDataTable>(tempOperationSuppliersDT);
                        BxPPSDataSet.ClearDisposeNullDataTable(tempOperationSuppliersDT);
                    }

                    // Save changes to the operations parameters lines.
                    foreach (BxPPSDataSet.ProductTreeOperationParametersDataTable _opParamDT in prodTreeOperationParameterList)
                    {
                        // Parameter tables are queued already as data tables, so they are passed
                        // to the update directly.
                        tx.UpdateUserTable<BxPPSDataSet.ProductTreeOperationParametersDataTable>(_opParamDT);
                    }

                    // Save changes to the operations cost responsibility centres lines.
                    foreach (BxPPSDataObjectSet.MaCCCostAmountObjectList _opCostAmountOJL in prodTreeOperationCostAmountObjList)
                    {
                        // Cost amount lists from new and duplicated operations are each saved
                        // through a table of their own.
                        BxPPSDataSet.MaCCCostAmountDataTable tempOperationCostAmountDT = BxPPSDataSet.Me.NewMaCCCostAmountDataTable();
                        _opCostAmountOJL.SaveToDataTableWithAllProperties(tempOperationCostAmountDT);
                        tx.UpdateUserTable<BxPPSDataSet.MaCCCostAmountDataTable>(tempOperationCostAmountDT);
                        BxPPSDataSet.ClearDisposeNullDataTable(tempOperationCostAmountDT);
                    }

                    #endregion

                    //=== End of task: save data ===

                    BxCoreUtility.LogWarning(BxPPSLocalization.L.BoMOfItemCodeFormat(productCode) + " "
					+ BxPPSLocalization.L.Repair);
				}
				
			}
        }
    }
}
