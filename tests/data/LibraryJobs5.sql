-- Rows of LibraryJobs5Tests (library jobs L24, L26, L27, L30, L31, L33-L38).
INSERT INTO "OITB" ("Number", "GroupName") VALUES (100, 'Operations'), (101, 'Parts');
INSERT INTO "OITM" ("ItemCode", "ItemName", "ItemsGroupCode", "InventoryItem", "PrchseItem", "Phantom", "InvntryUom", "U_BXPItemRole", "ProcurementMethod") VALUES
  ('P5', 'Product 5', 101, 'Y', 'N', 'N', 'pc', 0, 'B'), ('P6', 'Product 6', 101, 'Y', 'N', 'N', 'pc', 0, 'B'), ('P7', 'Product 7', 101, 'Y', 'N', 'N', 'pc', 0, 'B'),
  ('M1', 'Material 1', 101, 'Y', 'Y', 'N', 'pc', 0, 'B'), ('M2', 'Material 2', 101, 'Y', 'Y', 'N', 'pc', 0, 'B'),
  ('OP1', 'Operation 1', 100, 'N', 'N', 'N', 'h', 3, 'B');
INSERT INTO "@BXPMANUFACTURINGOPERATION" ("Code", "Name", "U_BXPOperationCode", "U_BXPJobTimeInSeconds") VALUES ('MO1', 'OP1', 'OP1', 7200);
-- L24: tree P7 with a material line whose row type was never set (69 = Unset)
INSERT INTO "OITT" ("Code", "Quantity", "TreeType") VALUES ('P7', 1, 'P');
INSERT INTO "ITT1" ("Father", "LineNum", "Code", "Quantity", "U_BXPRowType", "U_BXPBxID", "IssueMethod", "Type") VALUES
  ('P7', 0, 'M2', 4, 69, 'B70', 'M', 4);
-- L24, L26: tree P9 whose only line, 1 M1 of the Normal row type (24), has no BxID; tree P10 with operation T100 whose
-- supplier V9 is no business partner
INSERT INTO "OITM" ("ItemCode", "ItemName", "ItemsGroupCode", "InventoryItem", "PrchseItem", "Phantom", "InvntryUom", "U_BXPItemRole", "ProcurementMethod") VALUES
  ('P9', 'Product 9', 101, 'Y', 'N', 'N', 'pc', 0, 'B'), ('P10', 'Product 10', 101, 'Y', 'N', 'N', 'pc', 0, 'B');
INSERT INTO "OITT" ("Code", "Quantity", "TreeType") VALUES ('P9', 1, 'P'), ('P10', 1, 'P');
INSERT INTO "ITT1" ("Father", "LineNum", "Code", "Quantity", "U_BXPRowType", "U_BXPBxID", "IssueMethod", "Type") VALUES
  ('P9', 0, 'M1', 1, 24, NULL, 'M', 4), ('P10', 0, 'OP1', 1, 2, 'T100', 'M', 4);
INSERT INTO "@BXPPRODTREEOPER" ("Code", "Name", "U_BXPMainProductCode", "U_BXPOperationCode", "U_BXPOperationQuantity", "U_BXPJobTimeInSeconds", "U_BXPOperationTimeUoM", "U_BXPTimeBase") VALUES ('T100', 'T100', 'P10', 'OP1', 1, 3600, 's', 1);
INSERT INTO "@BXPPRODTREEOPSU" ("Code", "Name", "U_BXPBoMOI", "U_BXPOperationCode", "U_BXPSupplierCode", "U_BXPPlannedQuantity") VALUES ('T100V9', 'T100V9', 'T100', 'OP1', 'V9', 1);
INSERT INTO "@BXPPRODTREEREQU" ("Code", "Name", "U_BXPBoMOI", "U_BXPOperationCode", "U_BXPResourceType", "U_BXPFeature") VALUES ('T100R', 'T100R', 'T100', 'OP1', 33, 'F1');
INSERT INTO "@BXPOPERATIONRESOURCEREQUIREMENTS" ("Code", "Name", "U_BXPOperationCode", "U_BXPResourceType", "U_BXPFeature", "U_BXPPreferredWorkCenter", "U_BXPIsMandatoryResource") VALUES
  ('OR1', 'OR1', 'OP1', 33, 'F1', 'WC1', 'Y');
-- L26: tree P8 = 1 M1, operation OP1 (tree operation T81 with a work-center requirement); planned order 51 of P8 whose
-- operation line has no operation yet; released order 52 with operation O52 and its transferred bookings at WC1 (and an earlier close at WC2)
INSERT INTO "OITM" ("ItemCode", "ItemName", "ItemsGroupCode", "InventoryItem", "InvntryUom", "U_BXPItemRole", "ProcurementMethod") VALUES
  ('P8', 'Product 8', 101, 'Y', 'pc', 0, 'M');
INSERT INTO "OITT" ("Code", "Quantity", "TreeType") VALUES ('P8', 1, 'P');
INSERT INTO "ITT1" ("Father", "LineNum", "Code", "Quantity", "U_BXPRowType", "U_BXPBxID", "IssueMethod", "Type") VALUES
  ('P8', 0, 'M1', 1, 0, 'B80', 'M', 4), ('P8', 1, 'OP1', 1, 2, 'T81', 'M', 4);
INSERT INTO "@BXPPRODTREEOPER" ("Code", "Name", "U_BXPMainProductCode", "U_BXPOperationCode", "U_BXPJobTimeInSeconds", "U_BXPTimeBase") VALUES ('T81', 'T81', 'P8', 'OP1', 90, 1);
INSERT INTO "@BXPPRODTREEREQU" ("Code", "Name", "U_BXPBoMOI", "U_BXPOperationCode", "U_BXPResourceType", "U_BXPFeature") VALUES ('T81R', 'T81R', 'T81', 'OP1', 33, 'F1');
INSERT INTO "OWOR" ("DocEntry", "DocNum", "ItemCode", "Status", "Type", "PlannedQty", "U_BXPBaseQuantity", "Warehouse") VALUES
  (51, 51, 'P8', 'P', 'S', 6, 1, '01'), (52, 52, 'P8', 'R', 'S', 10, 1, '01');
INSERT INTO "WOR1" ("DocEntry", "LineNum", "VisOrder", "ItemCode", "U_BXPRowTy", "U_BXPBxID", "PlannedQty", "BaseQuantity", "IssuedQty", "Warehouse") VALUES
  (51, 0, 0, 'M1', 40, 'L510', 6, 1, 0, '01'), (51, 1, 1, 'OP1', 2, 'L511', 6, 1, 0, '01'),
  (52, 0, 0, 'M1', 40, 'L520', 10, 1, 0, '01'), (52, 1, 1, 'OP1', 2, 'O52', 10, 1, 0, '01');
INSERT INTO "@BXPPRODUCTIONORDEROPERATION" ("Code", "Name", "U_BXPProductionOrderDocEntry", "U_BXPProductionOrderDocNum", "U_BXPMainProductCode", "U_BXPOperationCode", "U_BXPPlannedQuantity", "U_BXPState") VALUES
  ('O52', 'O52', 52, 52, 'P8', 'OP1', 10, 5);
INSERT INTO "@BXPRESALLOCATION" ("Code", "Name", "U_BXPPrODE", "U_BXPProductionOrderOperationID", "U_BXPWorkCenterCode", "U_BXPResourceType", "U_BXPOperationState") VALUES
  ('A52', 'A52', 52, 'O52', 'WC1', 33, 7);
-- setup work (32), a job of 40 min with 4 good and 1 rejected (31), an undone job, work in progress (158)
INSERT INTO "@BXPPDCBOOKING" ("Code", "U_BXPEmpID", "U_BXPWCent", "U_BXPPrOOI", "U_BXPPrODE", "U_BXPAllocationCode", "U_BXPPstCd", "U_BXPIsUnd", "U_BXPPstDt", "U_BXPPstTm", "U_BXPMachineDuration", "U_BXPCompletedQuantity", "U_BXPRejectedQuantity", "U_BXPInventoryProcessState") VALUES
  ('521', 7, 'WC1', 'O52', 52, 'A52', 32, 'N', '2026-03-02', 800, 0, 0, 0, 11),
  ('522', 7, 'WC1', 'O52', 52, 'A52', 31, 'N', '2026-03-02', 900, 40, 4, 1, 11),
  ('523', 7, 'WC1', 'O52', 52, 'A52', 31, 'Y', '2026-03-02', 930, 20, 2, 0, 11),
  ('524', 7, 'WC1', 'O52', 52, 'A52', 158, 'N', '2026-03-02', 1000, 0, 0, 0, 11),
  ('525', 7, 'WC2', 'O52', 52, NULL, 34, 'N', '2026-03-01', 1600, 0, 0, 0, 11);
INSERT INTO "@BXPRESOURCEFEATURE" ("Code", "Name") VALUES ('F1', 'Milling');
-- L27: order 53 of P8 without base quantity, rejected warehouse and BxID; its material line has a tree row type and its
-- operation line (OP3, an operation item with a work-center requirement) has no operation
INSERT INTO "OITM" ("ItemCode", "ItemName", "ItemsGroupCode", "InventoryItem", "InvntryUom", "U_BXPItemRole", "ProcurementMethod") VALUES
  ('OP3', 'Operation 3', 100, 'N', 'h', 1, 'B');
INSERT INTO "@BXPOPERATIONRESOURCEREQUIREMENTS" ("Code", "Name", "U_BXPOperationCode", "U_BXPResourceType", "U_BXPFeature") VALUES
  ('OR3', 'OR3', 'OP3', 33, 'F1');
INSERT INTO "OWOR" ("DocEntry", "DocNum", "ItemCode", "Status", "Type", "PlannedQty", "U_BXPBaseQuantity", "Warehouse") VALUES
  (53, 53, 'P8', 'P', 'S', 3, 0, '01');
INSERT INTO "WOR1" ("DocEntry", "LineNum", "VisOrder", "ItemCode", "U_BXPRowTy", "U_BXPBxID", "PlannedQty", "BaseQuantity", "IssuedQty", "Warehouse") VALUES
  (53, 0, 0, 'M1', 0, 'L530', 3, 1, 0, '01'), (53, 1, 1, 'OP3', 2, 'L531', 3, 1, 0, '01');
INSERT INTO "@BXPMANUFACTURINGOPERATION" ("Code", "Name", "U_BXPOperationCode", "U_BXPJobTimeInSeconds", "U_BXPOperationTimeUoM", "U_BXPTimeBase") VALUES ('MO3', 'OP3', 'OP3', 60, 'm', 2);
INSERT INTO "@BXPTIMEUNITS" ("Code", "Name", "U_BXPTimeInSeconds") VALUES ('s', 'Second', 1), ('m', 'Minute', 60), ('h', 'Hour', 3600);
-- L30: order 54 of P8 in warehouse 01 (WIP account W100, variance V100); undone receipt 900 (Ref2 BXU54) took 2 P8 out
-- at 10 and put 3 M1 back at 4, its undo journal debited 5; components issued: M1 5 out, 1 back at 2; by-product M2 2 in at 3
INSERT INTO "OWHS" ("WhsCode", "WarehouseCode", "WipAcct", "WipVarAcct") VALUES ('01', '01', 'W100', 'V100');
INSERT INTO "OWOR" ("DocEntry", "DocNum", "ItemCode", "Status", "Type", "PlannedQty", "U_BXPBaseQuantity", "Warehouse") VALUES
  (54, 54, 'P8', 'R', 'S', 2, 1, '01');
INSERT INTO "WOR1" ("DocEntry", "LineNum", "VisOrder", "ItemCode", "U_BXPRowTy", "U_BXPBxID", "PlannedQty", "BaseQuantity", "IssuedQty", "Warehouse") VALUES
  (54, 0, 0, 'M1', 40, 'L540', 2, 1, 4, '01'), (54, 1, 1, 'M2', 38, 'L541', -2, -1, 0, '01');
INSERT INTO "OIGN" ("DocEntry", "DocNum", "Ref2") VALUES (900, 900, 'BXU54');
INSERT INTO "OINM" ("TransNum", "CreatedBy", "ItemCode", "InQty", "OutQty", "Price", "Ref2", "AppliedObject", "AppliedObjectType", "AppliedObjectAbsEntry") VALUES
  (1, 900, 'P8', 0, 2, 10, 'BXU54', NULL, NULL, NULL), (2, 900, 'M1', 3, 0, 4, 'BXU54', NULL, NULL, NULL),
  (3, 0, 'M1', 0, 5, 2, NULL, 202, 'C', 54), (4, 0, 'M1', 1, 0, 2, NULL, 202, 'C', 54), (5, 0, 'M2', 2, 0, 3, NULL, 202, 'C', 54);
INSERT INTO "JDT1" ("TransactionKey", "RowNumber", "TransType", "AccountCode", "DebitAmount", "CreditAmount", "Ref2") VALUES
  ('70', '0', '30', 'V100', 5, 0, 'BXU54');
-- L31: released orders 55 (operation O55 due on 2026-03-02, nothing booked), 56 (O56 begun, due 2026-03-20, nothing
-- booked) and 57 (O57 overdue but completed); their operation lines are labour milestones (row type 14, milestone 4)
INSERT INTO "OWOR" ("DocEntry", "DocNum", "ItemCode", "Status", "Type", "PlannedQty", "U_BXPBaseQuantity", "Warehouse") VALUES
  (55, 55, 'P8', 'R', 'S', 10, 1, '01'), (56, 56, 'P8', 'R', 'S', 10, 1, '01'), (57, 57, 'P8', 'R', 'S', 10, 1, '01');
INSERT INTO "WOR1" ("DocEntry", "LineNum", "VisOrder", "ItemCode", "U_BXPRowTy", "U_BXPMilestoneType", "U_BXPBxID", "PlannedQty", "BaseQuantity", "IssuedQty", "Warehouse") VALUES
  (55, 0, 0, 'OP1', 14, 4, 'O55', 10, 1, 0, '01'), (56, 0, 0, 'OP1', 14, 4, 'O56', 10, 1, 0, '01'), (57, 0, 0, 'OP1', 14, 4, 'O57', 10, 1, 0, '01');
INSERT INTO "@BXPPRODUCTIONORDEROPERATION" ("Code", "Name", "U_BXPProductionOrderDocEntry", "U_BXPProductionOrderDocNum", "U_BXPMainProductCode", "U_BXPOperationCode", "U_BXPPlannedQuantity", "U_BXPInHouseQuantity", "U_BXPCompletedQuantity", "U_BXPBeginDate", "U_BXPBeginTime", "U_BXPEndDate", "U_BXPEndTime") VALUES
  ('O55', 'O55', 55, 55, 'P8', 'OP1', 10, 10, 0, '2026-03-01', 800, '2026-03-02', 1600),
  ('O56', 'O56', 56, 56, 'P8', 'OP1', 10, 10, 0, '2026-03-04', 800, '2026-03-20', 1600),
  ('O57', 'O57', 57, 57, 'P8', 'OP1', 10, 10, 10, '2026-03-01', 800, '2026-03-02', 1600);
-- L33: 50 M1 and 20 M2 in stock in 01; subcontractor V5 has warehouse 05
INSERT INTO "OITW" ("ItemCode", "WhsCode", "InStock") VALUES ('M1', '01', 50), ('M2', '01', 20);
INSERT INTO "OWHS" ("WhsCode", "WarehouseCode", "U_BXPOutsourcingPartnerCode") VALUES ('05', '05', 'V5');
-- L33: the outsourcing line E77 of purchase order 77 and its material M2, none transferred yet
INSERT INTO "@BXPPURCHASEORDERLINEEXTENSION" ("Code", "Name", "U_BXPPurchaseOrderDocNum", "U_BXPSupplier") VALUES ('E77', 'E77', 77, 'V5');
INSERT INTO "@BXPPURCHASEORDERLINEMATERIALS" ("Code", "Name", "U_BXPPurchaseOrderLineExtensionCode", "U_BXPMaterialCode", "U_BXPQuantityTransfered") VALUES
  ('E77M2', 'E77M2', 'E77', 'M2', 0);
-- L35: order 58 of P8: issue 800 took 2 M1 for its line 0, receipt 810 brought 1 P8; goods issue 820 took 1 M2
INSERT INTO "OWOR" ("DocEntry", "DocNum", "ItemCode", "Status", "Type", "PlannedQty", "CompletedQuantity", "U_BXPBaseQuantity", "Warehouse") VALUES
  (58, 58, 'P8', 'R', 'S', 5, 1, 1, '01');
INSERT INTO "WOR1" ("DocEntry", "LineNum", "VisOrder", "ItemCode", "U_BXPRowTy", "U_BXPBxID", "PlannedQty", "BaseQuantity", "IssuedQty", "Warehouse") VALUES
  (58, 0, 0, 'M1', 40, 'L580', 5, 1, 2, '01');
INSERT INTO "OIGE" ("DocEntry", "DocumentNumber", "U_BXPHasBeenUndone") VALUES (800, 800, 'N'), (820, 820, 'N');
INSERT INTO "IGE1" ("DocEntry", "LineNum", "ItemCode", "Quantity", "WarehouseCode", "BaseDocumentType", "BaseDocumentKey", "BaseRow") VALUES
  (800, 0, 'M1', 2, '01', 202, 58, 0), (820, 0, 'M2', 1, '01', NULL, NULL, NULL);
INSERT INTO "OIGN" ("DocEntry", "DocNum", "U_BXPHasBeenUndone") VALUES (810, 810, 'N');
INSERT INTO "IGN1" ("DocEntry", "LineNum", "ItemCode", "Quantity", "WarehouseCode", "BaseDocumentType", "BaseDocumentKey", "BaseRow") VALUES
  (810, 0, 'P8', 1, '01', 202, 58, NULL);
INSERT INTO "OINM" ("TransNum", "CreatedBy", "TransType", "ItemCode", "Warehouse", "InQty", "OutQty", "Price") VALUES (6, 810, 59, 'P8', '01', 1, 0, 10);
-- L36-L38: released order 59 of 10 P8 (2 M1 per piece, consumed by material bookings: milestone group G1, type 17)
-- with operation O59 at WC1
INSERT INTO "OWOR" ("DocEntry", "DocNum", "ItemCode", "Status", "Type", "PlannedQty", "U_BXPBaseQuantity", "Warehouse", "U_BXPRejectedWarehouse") VALUES
  (59, 59, 'P8', 'R', 'S', 10, 1, '01', '01');
INSERT INTO "WOR1" ("DocEntry", "LineNum", "VisOrder", "ItemCode", "U_BXPRowTy", "U_BXPBxID", "PlannedQty", "BaseQuantity", "IssuedQty", "Warehouse", "U_BXPMilestoneGroup", "U_BXPMilestoneType") VALUES
  (59, 0, 0, 'M1', 0, 'L590', 20, 2, 0, '01', 'G1', 17), (59, 1, 1, 'OP1', 2, 'O59', 10, 1, 0, '01', 'G1', 17);
INSERT INTO "@BXPPRODUCTIONORDEROPERATION" ("Code", "Name", "U_BXPProductionOrderDocEntry", "U_BXPProductionOrderDocNum", "U_BXPMainProductCode", "U_BXPOperationCode", "U_BXPPlannedQuantity", "U_BXPInHouseQuantity", "U_BXPState") VALUES
  ('O59', 'O59', 59, 59, 'P8', 'OP1', 10, 10, 5);
-- L37: booking 591 of employee 7 consumed 5 M1 (order line L590) on O59, waiting for processing (3)
INSERT INTO "@BXPPDCBOOKING" ("Code", "Name", "U_BXPEmpID", "U_BXPWCent", "U_BXPPrOOI", "U_BXPPrODE", "U_BXPProductionOrderDocNum", "U_BXPPstCd", "U_BXPIsUnd", "U_BXPPstDt", "U_BXPPstTm", "U_BXPCompletedQuantity", "U_BXPRejectedQuantity", "U_BXPInventoryProcessState", "U_BXPNeedsApproval") VALUES
  ('591', '591', 7, 'WC1', 'O59', 59, 59, 76, 'N', '2026-03-05', 900, 0, 0, 3, 'N');
INSERT INTO "@BXPPDCMATERIALQUANTITIES" ("Code", "Name", "U_BXPBookingCode", "U_BXPMaterialCode", "U_BXPMaterialType", "U_BXPProdOrderDocEntry", "U_BXPProdOrderDocLine", "U_BXPProdOrderDocNum", "U_BXPProductionOrderMaterialLineID", "U_BXPProductionOrderOperationID", "U_BXPUsedQuantity") VALUES
  ('5911', '5911', '591', 'M1', 0, 59, 0, 59, 'L590', 'O59', 5);
-- L38: order 60 of P8 with operation O60 (5 completed); booking 601 (a processed material booking) and booking 602
-- (a completion by production, 39, of 2 pieces, its issue 830 of 4 M1 posted with Ref2 BXP602)
INSERT INTO "OWOR" ("DocEntry", "DocNum", "ItemCode", "Status", "Type", "PlannedQty", "U_BXPBaseQuantity", "Warehouse") VALUES
  (60, 60, 'P8', 'R', 'S', 10, 1, '01');
INSERT INTO "WOR1" ("DocEntry", "LineNum", "VisOrder", "ItemCode", "ItemType", "U_BXPRowTy", "U_BXPBxID", "PlannedQty", "BaseQuantity", "IssuedQty", "Warehouse") VALUES
  (60, 0, 0, 'M1', 4, 40, 'L600', 20, 2, 4, '01'), (60, 1, 1, 'OP1', 290, 2, 'O60', 10, 1, 0, '01');
INSERT INTO "@BXPPRODUCTIONORDEROPERATION" ("Code", "Name", "U_BXPProductionOrderDocEntry", "U_BXPProductionOrderDocNum", "U_BXPMainProductCode", "U_BXPOperationCode", "U_BXPPlannedQuantity", "U_BXPCompletedQuantity", "U_BXPBookedCompletedQuantity", "U_BXPState") VALUES
  ('O60', 'O60', 60, 60, 'P8', 'OP1', 10, 5, 5, 5);
INSERT INTO "@BXPPDCBOOKING" ("Code", "Name", "U_BXPEmpID", "U_BXPWCent", "U_BXPPrOOI", "U_BXPPrODE", "U_BXPPstCd", "U_BXPIsUnd", "U_BXPPstDt", "U_BXPPstTm", "U_BXPCompletedQuantity", "U_BXPRejectedQuantity", "U_BXPMachineDuration", "U_BXPInventoryProcessState") VALUES
  ('601', '601', 7, 'WC1', 'O60', 60, 76, 'N', '2026-03-05', 800, 0, 0, 0, 9),
  ('602', '602', 7, 'WC1', 'O60', 60, 39, 'N', '2026-03-05', 900, 2, 0, 0, 9);
INSERT INTO "OIGE" ("DocEntry", "DocumentNumber", "U_BXPHasBeenUndone", "Ref2") VALUES (830, 830, 'N', 'BXP602'), (831, 831, 'N', 'BXP603');
INSERT INTO "IGE1" ("DocEntry", "LineNum", "ItemCode", "Quantity", "WarehouseCode", "BaseDocumentType", "BaseDocumentKey", "BaseRow") VALUES
  (830, 0, 'M1', 4, '01', 202, 60, 0), (831, 0, 'M1', 4, '01', 202, 60, 0);
-- booking 603 issued 4 M1 of batch B1 for order line L600 with issue 831
INSERT INTO "@BXPPDCBOOKING" ("Code", "Name", "U_BXPEmpID", "U_BXPWCent", "U_BXPPrOOI", "U_BXPPrODE", "U_BXPPstCd", "U_BXPIsUnd", "U_BXPPstDt", "U_BXPPstTm", "U_BXPInventoryProcessState") VALUES
  ('603', '603', 7, 'WC1', 'O60', 60, 76, 'N', '2026-03-05', 1000, 9);
INSERT INTO "@BXPPDCMATERIALQUANTITIES" ("Code", "Name", "U_BXPBookingCode", "U_BXPMaterialCode", "U_BXPProdOrderDocEntry", "U_BXPProdOrderDocLine", "U_BXPProductionOrderMaterialLineID", "U_BXPProductionOrderOperationID", "U_BXPUsedQuantity") VALUES
  ('6031', '6031', '603', 'M1', 60, 0, 'L600', 'O60', 4);
INSERT INTO "@BXPPDCSERBATCH" ("Code", "Name", "U_BXPBCod", "U_BXPItmCd", "U_BXPProductionOrderOperationID", "U_BXPSrBNo", "U_BXPQuantity") VALUES
  ('6031', '6031', '603', 'M1', 'O60', 'B1', 4);
-- L30: order 61 of P8 with two lines of M1; one journal row took 3 M1 out for it at 2
INSERT INTO "OWOR" ("DocEntry", "DocNum", "ItemCode", "Status", "Type", "PlannedQty", "U_BXPBaseQuantity", "Warehouse") VALUES
  (61, 61, 'P8', 'R', 'S', 2, 1, '01');
INSERT INTO "WOR1" ("DocEntry", "LineNum", "VisOrder", "ItemCode", "U_BXPRowTy", "U_BXPBxID", "PlannedQty", "BaseQuantity", "IssuedQty", "Warehouse") VALUES
  (61, 0, 0, 'M1', 40, 'L610', 2, 1, 2, '01'), (61, 1, 1, 'M1', 40, 'L611', 2, 1, 1, '01');
INSERT INTO "OINM" ("TransNum", "CreatedBy", "ItemCode", "InQty", "OutQty", "Price", "Ref2", "AppliedObject", "AppliedObjectType", "AppliedObjectAbsEntry") VALUES
  (7, 0, 'M1', 0, 3, 2, NULL, 202, 'C', 61);
-- L37: order 62 of P8 with operation O62 on two allocations, A621 and A622 (not started); booking 621 (an end of order,
-- 45, of 2 pieces on A622) waiting for processing
INSERT INTO "OWOR" ("DocEntry", "DocNum", "ItemCode", "Status", "Type", "PlannedQty", "U_BXPBaseQuantity", "Warehouse") VALUES
  (62, 62, 'P8', 'R', 'S', 10, 1, '01');
INSERT INTO "WOR1" ("DocEntry", "LineNum", "VisOrder", "ItemCode", "U_BXPRowTy", "U_BXPBxID", "PlannedQty", "BaseQuantity", "IssuedQty", "Warehouse") VALUES
  (62, 0, 0, 'OP1', 2, 'O62', 10, 1, 0, '01');
INSERT INTO "@BXPPRODUCTIONORDEROPERATION" ("Code", "Name", "U_BXPProductionOrderDocEntry", "U_BXPProductionOrderDocNum", "U_BXPMainProductCode", "U_BXPOperationCode", "U_BXPPlannedQuantity", "U_BXPInHouseQuantity", "U_BXPState") VALUES
  ('O62', 'O62', 62, 62, 'P8', 'OP1', 10, 10, 5);
INSERT INTO "@BXPRESALLOCATION" ("Code", "Name", "U_BXPPrODE", "U_BXPProductionOrderOperationID", "U_BXPWorkCenterCode", "U_BXPResourceType", "U_BXPOperationState", "U_BXPBookedCompletedQuantity") VALUES
  ('A621', 'A621', 62, 'O62', 'WC1', 33, 7, 0), ('A622', 'A622', 62, 'O62', 'WC1', 33, 7, 0);
INSERT INTO "@BXPPDCBOOKING" ("Code", "Name", "U_BXPEmpID", "U_BXPWCent", "U_BXPPrOOI", "U_BXPPrODE", "U_BXPProductionOrderDocNum", "U_BXPAllocationCode", "U_BXPPstCd", "U_BXPIsUnd", "U_BXPPstDt", "U_BXPPstTm", "U_BXPCompletedQuantity", "U_BXPRejectedQuantity", "U_BXPMachineDuration", "U_BXPInventoryProcessState", "U_BXPNeedsApproval") VALUES
  ('621', '621', 7, 'WC1', 'O62', 62, 62, 'A622', 45, 'N', '2026-03-05', 1000, 2, 0, 0, 3, 'N');
