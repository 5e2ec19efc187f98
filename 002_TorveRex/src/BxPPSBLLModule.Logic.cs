/*
 * Checks one production order and its lines for missing or inconsistent planning data, fixes them
 * in memory inside the caller's transaction, and writes everything back only if something was
 * repaired. Item rows, an optional product tree and the existing operation records are loaded
 * first. A single pass over the lines then renumbers, classifies and links them, creates missing
 * operations with their requirements, suppliers and parameters, and queues each new or changed
 * record in local lists. The milestone group is recomputed after that pass, and the queued lists
 * are flushed to the database last, so the write step sees the final state of every line.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.IO;
using System.Globalization;

using BxLibCore;

using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using static BxPPSDataSets.BxPPSDataSet;
using static BxPPSDataSets.DataObjects.BxPPSDataObjectSet;

using BxPPSDALModules;

using BxDALInterfaces;

using BxPPSLocalization;

using BxPPS_BLL;

namespace TorveRex
{
	public partial class BxPPSBLLModule : BxBLLModule
	{
		/// <summary>
		/// Repairs prodOrder in place and reports through the two ref flags, which are only OR-ed
		/// with the local results at the end. A caller can therefore pass the same variables for
		/// many orders and then read whether any of them was repaired or needs an update. A null
		/// prodOrder leaves both flags unchanged. With forceCreatingRelatedData, existing
		/// requirements, suppliers and parameters of newly created operations are not read, so they
		/// are rebuilt from their source whenever that source has any entries.
		/// </summary>
		public void ProdOrderRepairIfBrokenInner
		(
			ProductionOrdersObjectRow prodOrder,
			string bxImagesDir,
			ref bool hasBeenRepairedIn,
			ref bool needsUpdateIn,
			BxPPSDALModule dal,
			BxIDALTransaction tx,
			BxPPSDataSet.VVAllocationStrategyEnum defaultAllocationStrategy,
			bool forceCreatingRelatedData
		)
		{
			// hasBeenRepaired marks any change that must be saved; needsUpdate is set only when an
			// operation is created or an existing operation's planned quantity changes.
			bool hasBeenRepaired=false;
			bool needsUpdate=false;
			if (prodOrder!=null)
			{
				//If the production order refers to a product tree, copy relevant missing data and add the operations needed
				ProductTreesObjectRow prodTree=null;
				// Stays empty, and prodTree stays null, for orders that are not built from a
				// product tree.
				ProductTrees_LinesObjectList prodTreeLines=new ProductTrees_LinesObjectList();
				if (prodOrder.ProductionOrderTypeSBO==VVProductionOrderTypeEnum.ProductionOrderFromProductTree)
				{
					prodTree=dal.ProductTreesGetByKey(tx,prodOrder.ItemNoSBO);
					// The tree is expanded recursively including phantom levels; order lines are
					// later matched to it by product code, item code and visual order.
					prodTreeLines=ProductTreesLineQueryByProductCodeRecursiveExpandedWithPhantomInner(dal,tx,prodOrder.ItemNoSBO,true);
				}//if (prodOrder.ProductionOrderTypeSBO==BxPPSDataSet.VVProductionOrderTypeEnum.ProductionOrderFromProductTree)
				//Base quantity and milestone type
				if (prodTree!=null)
				{
					// A zero base quantity counts as missing: it is taken from the tree together
					// with the tree's milestone type, or set to 1 when there is no tree.
					if (prodOrder.BaseQuantity==0.0M)
					{
						prodOrder.BaseQuantity=prodTree.QuantitySBO;
						prodOrder.MilestoneType=prodTree.MilestoneType;
						hasBeenRepaired=true;
					};
				}else{
					if (prodOrder.BaseQuantity==0.0M)
					{
						prodOrder.BaseQuantity=1.0M;
						hasBeenRepaired=true;
					};
				};
				//Default operation allocation strategy
				if (prodOrder.AllocationStrategy==VVAllocationStrategyEnum.None)
				{
					prodOrder.AllocationStrategy=defaultAllocationStrategy;
					hasBeenRepaired=true;
				}//if (prodOrder.AllocationStrategy==BxPPSDataSet.VVAllocationStrategyEnum.None)
				//Rejected warehouse
				if (BxCoreUtility.IsEmpty(prodOrder.RejectedWarehouse))
				{
					// An empty rejected warehouse falls back to the order's own warehouse.
					prodOrder.RejectedWarehouse=prodOrder.WarehouseSBO;
					hasBeenRepaired=true;
				}
				//If we don't have a BXID, create one
				if (BxCoreUtility.IsEmpty(prodOrder.BxID))
				{
					// The header draws its BxID from GetNextSequenceNumber, while lines below draw
					// theirs from the sequence service.
					prodOrder.BxID=GetNextSequenceNumber(DBConnectionParams).ToString();
					hasBeenRepaired=true;
				}
				
				//Order lines
				ProductionOrders_LinesObjectList prodOrderLines=ProdOrderLinesQueryByDocEntryInner
				(
					dal,tx,
					prodOrder.AbsoluteEntrySBO,
					null,true,false
				);
				
				// productAndComponents holds the main item plus each distinct line item, so all
				// item rows load in one query; sequenceNumbers holds each distinct line BxID, used
				// to fetch the operations whose codes match them.
				List<string> productAndComponents=new List<string>();
				List<string> sequenceNumbers=new List<string>();
				productAndComponents.Add(prodOrder.ItemNoSBO);
				foreach (ProductionOrders_LinesObjectRow prodOrderLine in prodOrderLines)
				{
					if (!productAndComponents.Contains(prodOrderLine.ItemNoSBO))
						productAndComponents.Add(prodOrderLine.ItemNoSBO);
					if (!sequenceNumbers.Contains(prodOrderLine.BxID))
						sequenceNumbers.Add(prodOrderLine.BxID);
				}
				
				BxPPSDataSet.ItemsDataTable items=ItemsQueryByItemCodes_InTX(tx,productAndComponents);
				// Keyed with BxCoreUtility.DictionaryEqualityComparer; if the query returns an
				// item code twice, the first row is kept.
				BxDictionary<string,BxPPSDataSet.ItemsRow> itemDict=new BxDictionary<string,BxPPSDataSet.ItemsRow>(BxCoreUtility.DictionaryEqualityComparer);
				foreach (BxPPSDataSet.ItemsRow itemRow in items)
				{
					if (!(itemDict.ContainsKey(itemRow.ItemCodeSBO)))
						itemDict.Add(itemRow.ItemCodeSBO,itemRow);
				}
				ProductionOrderOperationObjectList prodOrderOperations=ProdOrderOperationsQueryByCodesInsideTransaction
				(
					dal,tx,
					sequenceNumbers,
					false,
					false
				);
				
				//If we are repairing a multi-milestone planning data, we should not modify the lines of the first milestone
				ProductionOrders_LinesObjectList lowerMilestones=dal.ProdOrderLinesQueryByBxIDs(tx,sequenceNumbers,false);
				// Lines of any order that share one of these BxIDs were loaded; this order's own
				// lines are removed here, walking backwards so that RemoveAt does not shift rows
				// not yet visited. What remains are lines of other orders that reuse this order's
				// sequence numbers.
				int count=lowerMilestones.Count;
				for (int i=count-1; i>=0; i--)
				{
					ProductionOrders_LinesObjectRow row=lowerMilestones[i];
					if (row.DocumentAbsoluteEntrySBO==prodOrder.AbsoluteEntrySBO)
						lowerMilestones.RemoveAt(i);
				}
				
				List<ProductionOrderOperationObjectList> prodOrderOperationList=new List<ProductionOrderOperationObjectList>();
				List<ProductionOrderOperationResourceRequirementsObjectList> prodOrderReqList=new List<ProductionOrderOperationResourceRequirementsObjectList>();
				List<ProductionOrderOperationSuppliersObjectList> prodOrderSupplierList=new List<ProductionOrderOperationSuppliersObjectList>();
				List<ProductionOrderOperationParametersDataTable> prodOrderParameterList=new List<ProductionOrderOperationParametersDataTable>();
				List<ProductionOrderOperationObjectRow> prodOrderOperationUpdateList=new List<ProductionOrderOperationObjectRow>();
				List<ProductionOrders_LinesObjectRow> topLevelProdOrderLines=new List<ProductionOrders_LinesObjectRow>();
				List<ProductionOrders_LinesObjectRow> spareProdOrderLines=new List<ProductionOrders_LinesObjectRow>();
				List<int> phantomAndCostLineNumbers=new List<int>();

				// These paths are compared with RowImage as exact strings below, so lines saved
				// with icons from a different images directory do not match and get their icon
				// rewritten, which marks the order repaired.
				string byProductIcon=Path.Combine(bxImagesDir,PICPATH_ByProductIcon);
                string costIcon = Path.Combine(bxImagesDir, PICPATH_CostIcon);
                string materialIcon = Path.Combine(bxImagesDir, PICPATH_MaterialIcon);
                string materialMakeIcon = Path.Combine(bxImagesDir, PICPATH_MaterialMakeIcon);
                string operationIcon = Path.Combine(bxImagesDir, PICPATH_OperationIcon);
                string operationOutsourcedIcon = Path.Combine(bxImagesDir, PICPATH_OperationOutsourcedIcon);
                string operationErrorIcon = Path.Combine(bxImagesDir, PICPATH_OperationErrorIcon);
                string phantomIcon = Path.Combine(bxImagesDir, PICPATH_PhantomIcon);
                string unfinishedMaterialIcon = Path.Combine(bxImagesDir, PICPATH_UnfinishedMaterialIcon);
                string unfinishedProductIcon = Path.Combine(bxImagesDir, PICPATH_UnfinishedProductIcon);
                string supplierMaterialIcon = Path.Combine(bxImagesDir, PICPATH_SupplierMaterialIcon);
                
                // A non-text line whose BxID also appears on a line of an order with a lower
                // document entry gets a fresh number, leaving the earlier order's numbering as it
                // is. For example, a BxID shared with document entry 100 is renumbered on this
                // order if its entry is 120. This runs before the main loop, so that loop sees the
                // new BxID. Text rows are skipped here; their numbers are checked against their
                // operation records in the main loop.
                if (lowerMilestones.Count>0)
                {
					foreach (ProductionOrders_LinesObjectRow prodOrderLine in prodOrderLines)
					{
						BxPPSDataSet.ItemsRow itemRow=itemDict[prodOrderLine.ItemNoSBO];
						//If this is not a text row, check its sequence number (BXID) against the lower milestone ones
						if (itemRow.ItemRole!=BxPPSDataSet.VVItemRoleEnum.TextRow)
						{
							ProductionOrders_LinesObjectRow lowerMilestoneRow=lowerMilestones.FindRowByBxID(prodOrderLine.BxID);
							if (lowerMilestoneRow!=null)
								if (prodOrderLine.DocumentAbsoluteEntrySBO>lowerMilestoneRow.DocumentAbsoluteEntrySBO)
								{
									prodOrderLine.BxID=BxPPS_BLLModulesManager.Get(tx.DBConnectionParams).GetSequenceService().GetNextNumber().ToString();
									hasBeenRepaired=true;
								}
						}
					}
				}

				// Lines are handled in list order, which matters: lines queued before an operation
				// line receive that operation's BxID as OperationReference when the operation line
				// is reached.
				foreach (ProductionOrders_LinesObjectRow prodOrderLine in prodOrderLines)
				{
					bool isProduct=(prodOrderLine.RowType==BxPPSDataSet.VVBOMRowTypeEnum.ProductionOrderProduct);
					ProductTrees_LinesObjectRow prodTreeLine=prodTreeLines.FindRowByProductCodeAndItemCodeAndLineNumber
					(
						prodOrder.ItemNoSBO,
						prodOrderLine.ItemNoSBO,
						prodOrderLine.VisualOrderSBO
					);
					//Make sure the sequence number is valid.
					if (BxCoreUtility.IsEmpty(prodOrderLine.BxID))
						prodOrderLine.BxID=BxPPS_BLLModulesManager.Get(tx.DBConnectionParams).GetSequenceService().GetNextNumber().ToString();
					BxPPSDataSet.ItemsRow itemRow=itemDict[prodOrderLine.ItemNoSBO];

					//Update the operation reference to coincide with the Sequence Number of this new-made operation
					if (prodOrderLine.RowType==VVBOMRowTypeEnum.ProductionOrderOperation)
						if (topLevelProdOrderLines.Count>0)
						{
							foreach (ProductionOrders_LinesObjectRow row in topLevelProdOrderLines)
							{
								row.OperationReference=prodOrderLine.BxID;
							}
							topLevelProdOrderLines=new List<ProductionOrders_LinesObjectRow>();
							hasBeenRepaired=true;
						}
							
					//Cost or milestone row
					if (itemRow.ItemRole==BxPPSDataSet.VVItemRoleEnum.TextRow)
					{
						ProductionOrderOperationObjectRow operationRow=prodOrderOperations.FindByCode(prodOrderLine.BxID);
						// A new operation is made when no loaded operation has this code or the
						// one found belongs to another production order document. The line gets a
						// new sequence number before the operation is built from it.
						if ((operationRow==null)||((operationRow.Code==prodOrderLine.BxID)&&(!(operationRow.ProductionOrderDocEntry==prodOrderLine.DocumentAbsoluteEntrySBO))))
						{
							//The operation is missing or belongs to another production order,
							//so we must give it a new code.
							prodOrderLine.BxID=BxPPS_BLLModulesManager.Get(tx.DBConnectionParams).GetSequenceService().GetNextNumber().ToString();
							
							ProductionOrderOperationObjectList prodOrderOperation=ProdOrderOperationCreateForProdOrderLine
							(
								dal,
								tx,
								prodOrder,
								prodOrderLine,
								prodTreeLine
							);
							// With a tree line, the in-house quantity is scaled from tree to order
							// as planned quantity times tree in-house quantity per tree quantity;
							// for example 50 planned, 10 in-house and tree quantity 5 give
							// 50*(10/5)=100.
							if (prodTreeLine!=null)
								prodOrderLine.ProductionOrdersOperation.InHouseQuantity=prodOrder.PlannedQuantitySBO*(prodTreeLine.Operation.InHouseQuantity/prodTree.QuantitySBO);

							ProductionOrderOperationObjectRow newOperationRow=prodOrderOperation[0];
							prodOrderOperationList.Add(prodOrderOperation);
							prodOrderLine.RowType=VVBOMRowTypeEnum.ProductionOrderOperation;
							// The outsourced icon is used only for an outsourced operation with no
							// in-house quantity; any in-house share keeps the plain operation
							// icon.
							if ((newOperationRow.IsOutsourced)&&(newOperationRow.InHouseQuantity==0.0M))
								prodOrderLine.RowImage=operationOutsourcedIcon;
							else
								prodOrderLine.RowImage=operationIcon;
							hasBeenRepaired=true;
							needsUpdate=true;
							
							// Starts empty and is replaced only when suppliers are created below.
							newOperationRow.Suppliers=new ProductionOrderOperationSuppliersObjectList();
							
							//Resource requirements
							ProductionOrderOperationResourceRequirementsObjectList prodOrderOperReqs=null;
							// With forceCreatingRelatedData these three lists start empty, so the
							// count comparisons below are against zero.
							if (!forceCreatingRelatedData)
								prodOrderOperReqs=ProdOrderOperationResourceRequirementsQueryByObjEntryInsideTransaction
								(
									dal,
									tx,
									prodOrderLine.BxID
								);
							else
							{
								prodOrderOperReqs=new ProductionOrderOperationResourceRequirementsObjectList();
							}
							
							//Suppliers
							ProductionOrderOperationSuppliersObjectList prodOrderOperSuppliers;
							if (!forceCreatingRelatedData)
							{
								prodOrderOperSuppliers=ProdOrderOperationSuppliersQueryByObjEntryInsideTransaction
								(
									dal,
									tx,
									prodOrderLine.BxID
								);
							}else{
								prodOrderOperSuppliers=new ProductionOrderOperationSuppliersObjectList();
							}

							//Parameters
							ProductionOrderOperationParametersDataTable prodOrderOperParams;
							if (!forceCreatingRelatedData)
							{
								prodOrderOperParams=ProdOrderOperationParametersQueryByObjEntryInsideTransaction
								(
									dal,
									tx,
									prodOrderLine.BxID
								);
							}else{
								prodOrderOperParams=new ProductionOrderOperationParametersDataTable();
							}

							if (prodTreeLine!=null)
							{
								ProductTreeOperationResourceRequirementsObjectList prodTreeOperReqs=ProductTreeOperationRequirementsQueryByObjEntryInner
								(
									dal,
									tx,
									prodTreeLine.BxID
								);
								
								// Requirements, suppliers and parameters are created from the tree
								// only when the order has fewer entries than the tree line; equal
								// or higher counts are left alone even if the contents differ.
								// Created requirements are only queued for saving, while created
								// suppliers and parameters are also attached to newOperationRow.
								if (prodOrderOperReqs.Count<prodTreeOperReqs.Count)
								{
									prodOrderReqList.Add
									(
										ProdOrderOperationRequirementsCreateForBoMRequirements
										(
											dal,
											tx.DBConnectionParams,
											prodTreeOperReqs,
											prodOrderLine
										)
									);
									hasBeenRepaired=true;
								}

								ProductTreeOperationSuppliersObjectList prodTreeOperSuppliers=ProductTreeOperationSuppliersQueryByObjEntryInner
								(
									dal,
									tx,
									prodTreeLine.BxID
								);
								if (prodOrderOperSuppliers.Count<prodTreeOperSuppliers.Count)
								{
									newOperationRow.Suppliers=ProdOrderOperationSuppliersCreateForBoMSuppliers
									(
										dal,
										tx,
										prodTreeOperSuppliers,
										prodOrderLine
									);
									prodOrderSupplierList.Add(newOperationRow.Suppliers);
									hasBeenRepaired=true;
								}

								BxPPSDataSet.ProductTreeOperationParametersDataTable prodTreeOperParams=ProductTreeOperationParametersQueryByObjEntryInsideTransaction
								(
									dal,
									tx,
									prodTreeLine.BxID
								);
								
								if (prodOrderOperParams.Count<prodTreeOperParams.Count)
								{
									newOperationRow.Parameters=ProdOrderOperationParametersCreateForBoMParameters
									(
										dal,
										tx.DBConnectionParams,
										prodTreeOperParams,
										prodOrderLine
									);
									prodOrderParameterList.Add(newOperationRow.Parameters);
									hasBeenRepaired=true;
								}
							}else{
								//If there is no origin in the ProductTrees, look in the OperationResourceRequirements
								//If we don't have resource requirements, create them from the operation itself
								string clause1=BxCoreUtility.ClauseEQ(BxPPSDataSet.Me.OperationResourceRequirements.OperationCodeColumn,prodOrderLine.ItemNoSBO);
								// Without a tree line, requirements come from the operation master
								// rows whose operation code equals the line's item code, under the
								// same fewer-than rule.
								OperationResourceRequirementsDataTable opreqTable=
									OperationResourceRequirementsQueryInTransaction
									(
										dal,
										tx,clause1,null
									)
								;
								if (prodOrderOperReqs.Count<opreqTable.Count)
								{
									prodOrderReqList.Add
									(
										ProdOrderOperationRequirementsCreateForOperationResourceRequirements
										(
											dal,
											tx.DBConnectionParams,
											opreqTable,
											prodOrderLine
										)
									);
									hasBeenRepaired=true;
								}

								//Create a suppliers object
								if (prodOrderOperSuppliers.Count==0)
								{
									// A default supplier is attempted only when the operation has
									// no suppliers at all.
									newOperationRow.Suppliers=ProdOrderOperationSupplierCreateDefaultIfPossible
									(
										dal,
										tx,
										itemRow,
										prodOrderLine
									);
									prodOrderSupplierList.Add(newOperationRow.Suppliers);
									hasBeenRepaired=true;
								}
							}

							// The main product's production multiple feeds the supplier quantity
							// recalculation; if the lookup gives no row, the repair stops with an
							// exception.
							BxPPSDataSet.ItemsRow itemRowMain=itemDict[prodOrder.ItemNoSBO];
							if (itemRowMain==null)
								throw new Exception("Cannot find main item in array: "+prodOrder.ItemNoSBO);
							ProdOrderOperation_ReCalculateOperationSupplierQuantities
							(
								newOperationRow,
								prodOrder.PlannedQuantitySBO,
								itemRowMain.ProductionMultiple
							);
						}else{
							//Check for a changed operation code
							if (String.Compare(operationRow.OperationCode,prodOrderLine.ItemNoSBO,true,CultureInfo.InvariantCulture)!=0)
							{
								// For an existing operation, operation code, planned quantity and
								// main product code are kept in step with the line and header.
								// Codes compare case-insensitively with the invariant culture, so
								// a change of case alone is not a repair. Each changed row enters
								// the update list once, and only a planned quantity change sets
								// needsUpdate.
								operationRow.OperationCode=prodOrderLine.ItemNoSBO;
								if (!prodOrderOperationUpdateList.Contains(operationRow))
									prodOrderOperationUpdateList.Add(operationRow);
								hasBeenRepaired=true;
							}
							//Check for a changed planned quantity
							if (operationRow.PlannedQuantity!=prodOrder.PlannedQuantitySBO)
							{
								operationRow.PlannedQuantity=prodOrder.PlannedQuantitySBO;
								if (!prodOrderOperationUpdateList.Contains(operationRow))
									prodOrderOperationUpdateList.Add(operationRow);
								hasBeenRepaired=true;
								needsUpdate=true;
							}
							//Check for a changed product code
							if (String.Compare(operationRow.MainProductCode,prodOrder.ItemNoSBO,true,CultureInfo.InvariantCulture)!=0)
							{
								operationRow.MainProductCode=prodOrder.ItemNoSBO;
								if (!prodOrderOperationUpdateList.Contains(operationRow))
									prodOrderOperationUpdateList.Add(operationRow);
								hasBeenRepaired=true;
							}
						}
					}//if (itemRow.ItemRole==BxPPSDataSet.VVItemRoleEnum.TextRow)
					
					//Update the operation reference to coincide with the Sequence Number of this new-made operation
					if (prodOrderLine.RowType==VVBOMRowTypeEnum.ProductionOrderOperation)
						if (spareProdOrderLines.Count>0)
						{
							// All queued lines take this operation line's final BxID, overwriting
							// any earlier reference, without marking a repair by themselves.
							foreach (ProductionOrders_LinesObjectRow row in spareProdOrderLines)
							{
								row.OperationReference=prodOrderLine.BxID;
							}
							spareProdOrderLines=new List<ProductionOrders_LinesObjectRow>();
						}
						
					// Queuing happens after the flush above, so a queued line links to the next
					// operation line reached, not to one before it. For example, materials between
					// operations A and B get B's BxID when B is reached; lines after the last
					// operation line are not linked.
					if (!prodOrderLine.IsProduct)
					{
						if (BxCoreUtility.IsEmpty(prodOrderLine.OperationReference))
							topLevelProdOrderLines.Add(prodOrderLine);
						spareProdOrderLines.Add(prodOrderLine);
					}

					//However, the item must have an appropriate ItemRole
					if (itemRow.ItemRole==BxPPSDataSet.VVItemRoleEnum.TextRow)
					{
						// Text rows must be operation rows showing one of the three operation
						// icons; any other type or icon is reset to the plain operation icon.
						if ((prodOrderLine.RowType!=BxPPSDataSet.VVBOMRowTypeEnum.ProductionOrderOperation)||((prodOrderLine.RowImage!=operationIcon) && (prodOrderLine.RowImage!=operationErrorIcon) && (prodOrderLine.RowImage!=operationOutsourcedIcon)))
						{
							prodOrderLine.RowType=BxPPSDataSet.VVBOMRowTypeEnum.ProductionOrderOperation;
							prodOrderLine.RowImage=operationIcon;
							hasBeenRepaired=true;
						}
					}
					else //not (itemRow.ItemRole==BxPPSDataSet.VVItemRoleEnum.TextRow)
					{
						//If the item is an inventory item, it can be a material, an un-finished
						//product or a by-product
						//But if it is not, either it is a phantom item, or a cost
						if (itemRow.InventoryItemSBO==true)
						{
							// Unfinished products become unfinished materials when their planned
							// quantity is above zero and unfinished products otherwise, so zero
							// counts as product.
							if (itemRow.IsUnfinishedProduct==true)
							{
								if (prodOrderLine.PlannedQuantitySBO>0.0M)
								{
									if ((prodOrderLine.RowType!=VVBOMRowTypeEnum.ProductionOrderUnfinishedMaterial)||(prodOrderLine.RowImage!=unfinishedMaterialIcon))
									{
										prodOrderLine.RowType=VVBOMRowTypeEnum.ProductionOrderUnfinishedMaterial;
										prodOrderLine.RowImage=unfinishedMaterialIcon;
										hasBeenRepaired=true;
									}
								}else{//if (prodOrderLine.PlannedQuantitySBO>0.0M)
									if ((prodOrderLine.RowType!=VVBOMRowTypeEnum.ProductionOrderUnfinishedProduct)||(prodOrderLine.RowImage!=unfinishedProductIcon))
									{
										prodOrderLine.RowType=VVBOMRowTypeEnum.ProductionOrderUnfinishedProduct;
										prodOrderLine.RowImage=unfinishedProductIcon;
										hasBeenRepaired=true;
									}
								}//else if (prodOrderLine.PlannedQuantitySBO>0.0M)
							}else{//if (itemRow.IsUnfinishedProduct==true)
								// Other inventory items with a negative planned quantity become
								// by-products; supplier material rows keep their type and only get
								// their icon fixed; all others become materials.
								if (prodOrderLine.PlannedQuantitySBO<0.0M)
								{
									if ((prodOrderLine.RowType!=VVBOMRowTypeEnum.ProductionOrderByProduct)||(prodOrderLine.RowImage!=byProductIcon))
									{
										prodOrderLine.RowType=VVBOMRowTypeEnum.ProductionOrderByProduct;
										prodOrderLine.RowImage=byProductIcon;
										hasBeenRepaired=true;
									}
								}else if (prodOrderLine.RowType==VVBOMRowTypeEnum.ProductionOrderSupplierMaterial){
									if ((prodOrderLine.RowImage!=supplierMaterialIcon))
									{
										prodOrderLine.RowImage=supplierMaterialIcon;
										hasBeenRepaired=true;
									}
								}else{//if (prodOrderLine.PlannedQuantitySBO<0.0M)
									// Only the row type is tested here; the material icon is
									// settled by the procurement check below, where Make gives the
									// make icon, Buy the plain one, and any other method leaves
									// the icon as it is.
									if ((prodOrderLine.RowType!=VVBOMRowTypeEnum.ProductionOrderMaterial))
									{
										prodOrderLine.RowType=VVBOMRowTypeEnum.ProductionOrderMaterial;
										prodOrderLine.RowImage=materialIcon;
										hasBeenRepaired=true;
									}
								}//else if (prodOrderLine.PlannedQuantitySBO<0.0M)
								//Production order's icon for materials to be made
								if (prodOrderLine.RowType==VVBOMRowTypeEnum.ProductionOrderMaterial)
								{
									if (itemRow.ProcurementMethodSBO==VVProcurementMethodEnum.Make)
									{
										if (prodOrderLine.RowImage!=materialMakeIcon)
										{
											prodOrderLine.RowImage=materialMakeIcon;
											hasBeenRepaired=true;
										}
									}else if (itemRow.ProcurementMethodSBO==VVProcurementMethodEnum.Buy){
										if (prodOrderLine.RowImage!=materialIcon)
										{
											prodOrderLine.RowImage=materialIcon;
											hasBeenRepaired=true;
										}
									}
								}
								//Production order's icon for supplier materials
								if (prodOrderLine.RowType==VVBOMRowTypeEnum.ProductionOrderSupplierMaterial)
								{
									if (prodOrderLine.RowImage!=supplierMaterialIcon)
									{
										prodOrderLine.RowImage=supplierMaterialIcon;
										hasBeenRepaired=true;
									}
								}
							}//if (itemRow.IsUnfinishedProduct==true)else
						}//(itemRow.InventoryItemSBO==true)
						else
						{
							//If the item is a phantom item
							if (itemRow.IsPhantomSBO==true)
							{
								// Switching a line to phantom, or to cost below, clears its
								// milestone and issue type and records its line number, so the
								// backflush update covers only lines changed in this run.
								if ((prodOrderLine.RowType!=VVBOMRowTypeEnum.ProductionOrderPhantom)||(prodOrderLine.RowImage!=phantomIcon))
								{
									prodOrderLine.RowType=VVBOMRowTypeEnum.ProductionOrderPhantom;
									prodOrderLine.RowImage=phantomIcon;
									prodOrderLine.MilestoneType=VVMilestoneTypeEnum.None;
									prodOrderLine.ProductionOrderIssueTypeSBO=VVIssueMethodEnum.none;
									phantomAndCostLineNumbers.Add(prodOrderLine.LineNumberSBO);
									hasBeenRepaired=true;
								}
							}else{//if (itemRow.IsPhantomSBO==true)
								//But if it is not, it must be a cost
								if ((prodOrderLine.RowType!=VVBOMRowTypeEnum.ProductionOrderCost)||(prodOrderLine.RowImage!=costIcon))
								{
									prodOrderLine.RowType=VVBOMRowTypeEnum.ProductionOrderCost;
									prodOrderLine.RowImage=costIcon;
									prodOrderLine.MilestoneType=VVMilestoneTypeEnum.None;
									prodOrderLine.ProductionOrderIssueTypeSBO=VVIssueMethodEnum.none;
									phantomAndCostLineNumbers.Add(prodOrderLine.LineNumberSBO);
									hasBeenRepaired=true;
								}
							}//if (itemRow.IsPhantomSBO==true)
						}
					}//if (itemRow.ItemRole==BxPPSDataSet.VVItemRoleEnum.TextRow)
						
					//Update data from product trees
					if ((isProduct)&&(prodTreeLine!=null))
					{
						// Product lines with a matching tree line take milestone type, rejected
						// warehouse, profit center, drawing position and comment from the tree;
						// only the profit center compares case-insensitively.
						if (prodOrderLine.MilestoneType!=prodTreeLine.MilestoneType)
						{
							prodOrderLine.MilestoneType=prodTreeLine.MilestoneType;
							hasBeenRepaired=true;
						}
						if (prodOrderLine.RejectedWarehouse!=prodTreeLine.RejectedWarehouse)
						{
							prodOrderLine.RejectedWarehouse=prodTreeLine.RejectedWarehouse;
							hasBeenRepaired=true;
						}
						if (String.Compare(prodOrderLine.ProfitCenter,prodTreeLine.ProfitCenter,true,CultureInfo.InvariantCulture)!=0)
						{
							prodOrderLine.ProfitCenter=prodTreeLine.ProfitCenter;
							hasBeenRepaired=true;
						}
						if (prodOrderLine.DrawingPosNumber!=prodTreeLine.DrawingPosNumber)
						{
							prodOrderLine.DrawingPosNumber=prodTreeLine.DrawingPosNumber;
							hasBeenRepaired=true;
						}
						if (prodOrderLine.Comment!=prodTreeLine.CommentSBO)
						{
							prodOrderLine.Comment=prodTreeLine.CommentSBO;
							hasBeenRepaired=true;
						}
					}//if ((isProduct)&&(prodTreeLine!=null))
				}//foreach (ProductionOrders_LinesObjectRow prodOrderLine in prodOrderLines)

				//Check milestone groups
				CompleteMilestoneGroupsNew(prodOrderLines,ref hasBeenRepaired);

				//Check milestone conditions
				if (prodOrder.MilestoneType==VVMilestoneTypeEnum.None)
				{
					// With no milestone type on the order, a non-empty milestone group is cleared.
					if (!BxCoreUtility.IsEmpty(prodOrder.MilestoneGroup))
					{
						prodOrder.MilestoneGroup="";
						hasBeenRepaired=true;
					}
				}else{//if (prodOrder.MilestoneType==VVMilestoneTypeEnum.None)
					//If milestone option was not None, but no operation had a milestone flag, then the MilestoneGroup is empty
					ProductionOrders_LinesObjectRow lastAutoMilestone=null;
					// Scanning from the end finds the last operation line with an Auto milestone;
					// its item code and visual order plus one build the group, for example visual
					// order 7 gives 8. With no such line the group is empty.
					for (int i=prodOrderLines.Count-1; i>=0; i--)
					{
						ProductionOrders_LinesObjectRow prodOrderLine=prodOrderLines[i];
						if ((prodOrderLine.RowType==VVBOMRowTypeEnum.ProductionOrderOperation)&&(prodOrderLine.MilestoneType==VVMilestoneTypeEnum.Auto))
						{
							lastAutoMilestone=prodOrderLine;
							break;
						}
					}
					string milestoneGroup=lastAutoMilestone==null?"":GenerateMilestoneGroupForOperation(lastAutoMilestone.ItemNoSBO,lastAutoMilestone.VisualOrderSBO+1);
					if (prodOrder.MilestoneGroup!=milestoneGroup)
					{
						// When both values are empty by BxCoreUtility.IsEmpty, nothing is written
						// even if the strings differ.
						if ((!BxCoreUtility.IsEmpty(prodOrder.MilestoneGroup))||(!BxCoreUtility.IsEmpty(milestoneGroup)))
						{
							prodOrder.MilestoneGroup=milestoneGroup;
							hasBeenRepaired=true;
						}
					}
				}//if (prodOrder.MilestoneType==VVMilestoneTypeEnum.None)else
				
				// Nothing is written unless a repair was flagged. A BxID given to a line that had
				// none and references set by the spare-line flush do not set the flag, so they are
				// saved only when another change does.
				if (hasBeenRepaired)
				{
					// The DAL switches the recorded phantom and cost lines to backflush.
					if (phantomAndCostLineNumbers.Count>0)
						dal.ProductionOrderUpdateIssueToBackflushForLines(tx,prodOrder.AbsoluteEntrySBO,phantomAndCostLineNumbers);

					// The header is copied into a fresh object row through a temporary data row,
					// so the saved list holds a copy rather than prodOrder itself; the temporary
					// row is deleted once copied.
					ProductionOrdersObjectList prodOrderTemp=new ProductionOrdersObjectList();
					ProductionOrdersObjectRow prodOrderRow2=new ProductionOrdersObjectRow();
					ProductionOrdersRow tempRow=BxPPSDataSet.Me.NewProductionOrdersDataTable().NewProductionOrdersRow();
					prodOrder.SaveToDataRowWithAllProperties(tempRow);
					prodOrderRow2.LoadFromDataRowWithAllProperties(tempRow);
					tempRow.Delete(); tempRow=null;
					prodOrderTemp.Add(prodOrderRow2);

					ProductionOrdersDataTable prodOrderTable=BxPPSDataSet.Me.NewProductionOrdersDataTable();
					prodOrderTemp.SaveToDataTableWithAllProperties(prodOrderTable);

					ProductionOrders_LinesDataTable prodOrderLinesTable=BxPPSDataSet.Me.NewProductionOrders_LinesDataTable();
					prodOrderLines.SaveToDataTableWithAllProperties(prodOrderLinesTable);

					// Lines are matched for the user-field update by document entry and line
					// number, and the header below by absolute entry.
					tx.UpdateUserFieldsInSBOTable
					(
						prodOrderLinesTable,
						new DataColumn[]{
							BxPPSDataSet.Me.ProductionOrders_Lines.DocumentAbsoluteEntrySBOColumn,
							BxPPSDataSet.Me.ProductionOrders_Lines.LineNumberSBOColumn
						}
					);
					
					tx.UpdateUserFieldsInSBOTable
					(
						prodOrderTable,
						new DataColumn[]{BxPPSDataSet.Me.ProductionOrders.AbsoluteEntrySBOColumn}
					);

					// Rows of new operations, requirements and suppliers pass false to
					// SetRowStateAddedOrModified, while changed existing operations below pass
					// true; parameter tables are written as they were returned.
					foreach (ProductionOrderOperationObjectList prodOrderOperList in prodOrderOperationList)
					{
						ProductionOrderOperationDataTable operTable=BxPPSDataSet.Me.NewProductionOrderOperationDataTable();
						prodOrderOperList.SaveToDataTableWithAllProperties(operTable);
						foreach (ProductionOrderOperationRow operRow in operTable)
						{
							BxCoreUtility.SetRowStateAddedOrModified(operRow,false);
						}
						tx.UpdateUserTable<BxPPSDataSet.ProductionOrderOperationDataTable>(operTable);
					}

					foreach (ProductionOrderOperationResourceRequirementsObjectList prodOrderOperReqsList in prodOrderReqList)
					{
						ProductionOrderOperationResourceRequirementsDataTable reqsTable=BxPPSDataSet.Me.NewProductionOrderOperationResourceRequirementsDataTable();
						prodOrderOperReqsList.SaveToDataTableWithAllProperties(reqsTable);
						foreach (ProductionOrderOperationResourceRequirementsRow prodOrderOperRow in reqsTable)
						{
							BxCoreUtility.SetRowStateAddedOrModified(prodOrderOperRow,false);
						}
						tx.UpdateUserTable<BxPPSDataSet.ProductionOrderOperationResourceRequirementsDataTable>(reqsTable);
					}

					foreach (ProductionOrderOperationSuppliersObjectList prodOrderOperSppsList in prodOrderSupplierList)
					{
						ProductionOrderOperationSuppliersDataTable supplierTable=BxPPSDataSet.Me.NewProductionOrderOperationSuppliersDataTable();
						prodOrderOperSppsList.SaveToDataTableWithAllProperties(supplierTable);
						foreach (ProductionOrderOperationSuppliersRow prodOrderOperRow in supplierTable)
						{
							BxCoreUtility.SetRowStateAddedOrModified(prodOrderOperRow,false);
						}
						tx.UpdateUserTable<BxPPSDataSet.ProductionOrderOperationSuppliersDataTable>(supplierTable);
					}
					
					foreach (ProductionOrderOperationParametersDataTable prodOrderOperParList in prodOrderParameterList)
					{
						tx.UpdateUserTable<BxPPSDataSet.ProductionOrderOperationParametersDataTable>(prodOrderOperParList);
					}
					
					foreach (ProductionOrderOperationObjectRow prodOrderUpdateRow in prodOrderOperationUpdateList)
					{
						// Each changed operation is written through its own one-row table.
						ProductionOrderOperationDataTable operTable=BxPPSDataSet.Me.NewProductionOrderOperationDataTable();
						ProductionOrderOperationRow operRow=operTable.NewProductionOrderOperationRow();
						prodOrderUpdateRow.SaveToDataRowWithAllProperties(operRow);
						operTable.AddProductionOrderOperationRow(operRow);
						BxCoreUtility.SetRowStateAddedOrModified(operRow,true);
						tx.UpdateUserTable<BxPPSDataSet.ProductionOrderOperationDataTable>(operTable);
					}

					// One warning with the order's absolute entry is logged for each repaired
					// order.
					BxCoreUtility.LogWarning(L.ProductionOrder+" "+L.Repair+": "+prodOrder.AbsoluteEntrySBO.ToString());
				}//if (hasBeenRepaired)
			}//if (prodOrder!=null)
			// OR-ing keeps any true value the caller already had, so the flags are never cleared
			// here.
			hasBeenRepairedIn|=hasBeenRepaired;
			needsUpdateIn|=needsUpdate;
		}
	}
}
