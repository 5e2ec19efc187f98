-- Rows of tests/LibraryJobs3Tests.cs: purchasing, inventory and sales documents, work-center journal and tickets.
INSERT INTO "OPOR" ("DocEntry", "DocNum", "CardCode", "CardName", "Cancelled", "DocStatus", "Series") VALUES
  (41, 4100, 'S1', 'Supplier 1', 'N', 'O', 1), (42, 4200, 'S2', 'Supplier 2', 'Y', 'C', 1);
INSERT INTO "POR1" ("DocEntry", "LineNum", "VisualOrder", "ItemCode", "Quantity", "OpenQuantity", "UnitPrice") VALUES
  (41, 0, 0, 'M1', 5, 5, 2.5), (41, 1, 1, 'M2', 3, 1, 4), (42, 0, 0, 'M1', 9, 0, 2.5);
INSERT INTO "OIGE" ("DocEntry", "DocumentNumber", "U_BXPHasBeenUndone", "Ref2") VALUES (1, 501, 'N', 'BXPDC 1'), (2, 502, 'Y', 'BXPDC 2');
INSERT INTO "OIGN" ("DocEntry", "DocNum", "U_BXPHasBeenUndone", "Ref2") VALUES (1, 601, 'N', 'BXPDC 1'), (2, 602, 'N', 'OTHER');
INSERT INTO "ORDR" ("DocEntry", "DocNum", "Series") VALUES (7, 700, 1);
INSERT INTO "RDR1" ("DocEntry", "LineNum", "VisualOrder", "ItemCode", "U_BXPCustomerRefNo") VALUES
  (7, 0, 0, 'P1', 'REF-A'), (7, 1, 1, 'P2', 'REF-B'), (8, 0, 0, 'P3', 'REF-C');
INSERT INTO "CUFD" ("TableID", "FieldID", "AliasID", "Descr") VALUES ('@BXPWCJRNL', 3, 'BXPRsn', 'Reason');
INSERT INTO "UFD1" ("TableID", "FieldID", "IndexID", "FldValue", "Descr") VALUES
  ('@BXPWCJRNL', 3, 0, 'N', 'None'), ('@BXPWCJRNL', 3, 1, 'M', 'Maintenance'), ('@BXPWCJRNL', 3, 2, 'Q', 'Quality');
INSERT INTO "@BXPWCJRNL" ("Code", "Name", "U_BXPState", "U_BXPDate", "U_BXPTime", "U_BXPComment", "U_BXPWorkCenterCode") VALUES
  ('J1', 'J1', 'O', '2024-03-04', 800, 'old open', 'WC1'), ('J2', 'J2', 'C', '2024-03-05', 800, 'closed', 'WC1');
INSERT INTO "@BXPWORKCENTERTICKETTYPES" ("Code", "Name") VALUES ('T2', 'Repair'), ('T1', 'Cleaning');
-- L44: production order 1 of P1 with the outsourced operation OPX (line BxID OPL1), supplier S1 pricing OPX in list 1
INSERT INTO "OITM" ("ItemCode", "ItemName", "PrchseItem", "InventoryItem") VALUES ('P1', 'Product 1', 'N', 'Y'), ('OPX', 'Outsourced op', 'Y', 'N'),
  ('RP', 'Recipe product', 'N', 'Y'), ('RM', 'Recipe material', 'Y', 'Y'), ('ROP', 'Recipe operation', 'N', 'N');
INSERT INTO "OCRD" ("CardCode", "CardName", "ListNum") VALUES ('S1', 'Supplier 1', 1);
INSERT INTO "ITM1" ("ItemCode", "PriceList", "Price", "Currency") VALUES ('OPX', 1, 3.5, 'EUR');
INSERT INTO "OWOR" ("DocEntry", "DocNum", "ItemCode", "Status", "U_BXPBxID", "PlannedQty") VALUES (1, 11, 'P1', 'R', 'PO1', 10);
INSERT INTO "WOR1" ("DocEntry", "LineNum", "VisOrder", "ItemCode", "U_BXPRowTy", "U_BXPBxID", "PlannedQty", "U_BXPDueDate") VALUES
  (1, 0, 0, 'OPX', 2, 'OPL1', 1, '2026-03-10');
-- L48: MRP scenario 5 and an open and a closed recommendation of it
INSERT INTO "OMSN" ("AbsEntry", "MsnCode") VALUES (5, 'SC5');
INSERT INTO "ORCM" ("DocEntry", "ObjAbs", "Status") VALUES (90, 5, 'O'), (91, 5, 'C'), (92, 6, 'O');
-- L49: recipe of RP (version 1, 10 units): the product RM and the operation ROP
INSERT INTO "@BXPRECIPE" ("Code", "Name", "U_BXPItemCode", "U_BXPVersion", "U_BXPQuantity", "U_BXPReleased") VALUES ('R1', 'R1', 'RP', 1, 10, 'N');
INSERT INTO "@BXPRECIPELINES" ("Code", "Name", "U_BXPFatherCode", "U_BXPItemCode", "U_BXPQuantity", "U_BXPRowType", "U_BXPVisualOrder") VALUES
  ('RL1', 'RL1', 'R1', 'RM', 4, 36, 0), ('RL2', 'RL2', 'R1', 'ROP', 1, 2, 1);
INSERT INTO "@BXPMANUFACTURINGOPERATION" ("Code", "Name", "U_BXPOperationCode", "U_BXPJobTimeInSeconds") VALUES ('MROP', 'ROP', 'ROP', 60);
-- L49: recipe of P1 whose only line names the item GONE, which does not exist
INSERT INTO "@BXPRECIPE" ("Code", "Name", "U_BXPItemCode", "U_BXPVersion", "U_BXPQuantity", "U_BXPReleased") VALUES ('R2', 'R2', 'P1', 1, 1, 'N');
INSERT INTO "@BXPRECIPELINES" ("Code", "Name", "U_BXPFatherCode", "U_BXPItemCode", "U_BXPQuantity", "U_BXPRowType", "U_BXPVisualOrder") VALUES
  ('RL3', 'RL3', 'R2', 'GONE', 1, 36, 0);
-- L50-L52, L56: cost type LAB (hours), work center WC1; item group 200 with cost schema CS1, its item CI; price list 1
INSERT INTO "@BXPMACCCOSTTYPE" ("Code", "Name", "U_BXPTimeUnit") VALUES ('LAB', 'Labour', 'H');
INSERT INTO "OITB" ("Number", "GroupName", "U_BXPCostSchema") VALUES (200, 'Costed', 'CS1');
INSERT INTO "OITM" ("ItemCode", "ItemName", "ItemsGroupCode") VALUES ('CI', 'Costed item', 200);
INSERT INTO "OPLN" ("PriceListNo", "BasePriceList", "Factor", "PriceListName", "RoundRule", "RndFrmtInt", "RndFrmtDec") VALUES (1, 1, 1, 'Base', 'U', 0, 2);
-- L53-L55: tree CP of two CM (price 10 in list 1) and the operation ROP (stored as the operation import stores its items:
-- no procurement method); cost schema CS0 (a constant line), price schema PS0 (list 1)
INSERT INTO "OITM" ("ItemCode", "ItemName", "ItemsGroupCode", "InventoryItem", "ProcurementMethod", "PlanningSystem") VALUES ('CP', 'Calc product', 200, 'Y', 'M', 'M'), ('CM', 'Calc material', 200, 'Y', 'B', 'M');
INSERT INTO "OITT" ("Code", "Quantity", "TreeType") VALUES ('CP', 1, 'P');
INSERT INTO "ITT1" ("Father", "LineNum", "Code", "Quantity", "U_BXPRowType", "U_BXPBxID", "IssueMethod") VALUES ('CP', 0, 'CM', 2, 0, 'CPL0', 'M'),
  ('CP', 1, 'ROP', 1, 2, 'CPL1', 'M');
INSERT INTO "@BXPPRODTREEOPER" ("Code", "Name", "U_BXPMainProductCode", "U_BXPOperationCode", "U_BXPJobTimeInSeconds", "U_BXPTimeBase", "U_BXPOperationTimeUoM") VALUES
  ('CPL1', 'CPL1', 'CP', 'ROP', 60, 1, 'H');
INSERT INTO "@BXPTIMEUNITS" ("Code", "Name", "U_BXPTimeInSeconds") VALUES ('H', 'Hour', 3600);
INSERT INTO "ITM1" ("ItemCode", "PriceList", "Price", "Currency") VALUES ('CM', 1, 10, 'EUR'), ('CP', 1, 50, 'EUR');
INSERT INTO "@BXPMACCCOSTSCHEMA" ("Code", "Name") VALUES ('CS0', 'Constant');
INSERT INTO "@BXPMACCCOSTSCHEMALINE" ("Code", "Name", "U_BXPCostSchema", "U_BXPLineNo", "U_BXPFormula") VALUES ('CS0L1', 'CS0L1', 'CS0', 1, '7');
INSERT INTO "@BXPMACCPRICESCHEMA" ("Code", "Name") VALUES ('PS0', 'List');
INSERT INTO "@BXPMACCPRICESCHEMALINE" ("Code", "Name", "U_BXPPriceSchema", "U_BXPLineNo", "U_BXPFormula", "U_BXPPriceList") VALUES ('PS0L1', 'PS0L1', 'PS0', 1, '20', 1);
-- L53 actual calculation: order 3 of CP (1 completed) with its line CM (2 planned); 10 CM in 01 at the average price 6
INSERT INTO "OWOR" ("DocEntry", "DocNum", "ItemCode", "Status", "PlannedQty", "CompletedQuantity", "U_BXPBaseQuantity", "Warehouse") VALUES (3, 33, 'CP', 'R', 1, 1, 1, '01');
INSERT INTO "WOR1" ("DocEntry", "LineNum", "VisOrder", "ItemCode", "U_BXPRowTy", "U_BXPBxID", "PlannedQty", "BaseQuantity", "Warehouse") VALUES (3, 0, 0, 'CM', 0, 'L30', 2, 2, '01');
INSERT INTO "OITW" ("ItemCode", "WhsCode", "InStock", "AveragePrice") VALUES ('CM', '01', 10, 6);
-- L53 planned calculation: order 5 of CP without a base quantity, its operation ROP with a fixed amount of labour
INSERT INTO "OWOR" ("DocEntry", "DocNum", "ItemCode", "Status", "PlannedQty", "Warehouse") VALUES (5, 55, 'CP', 'R', 1, '01');
INSERT INTO "WOR1" ("DocEntry", "LineNum", "VisOrder", "ItemCode", "U_BXPRowTy", "U_BXPBxID", "PlannedQty", "BaseQuantity") VALUES (5, 0, 0, 'ROP', 2, 'OP5', 1, 1);
INSERT INTO "@BXPPRODUCTIONORDEROPERATION" ("Code", "Name", "U_BXPProductionOrderDocEntry", "U_BXPProductionOrderDocNum", "U_BXPMainProductCode", "U_BXPOperationCode",
  "U_BXPPlannedQuantity", "U_BXPJobTimeInSeconds", "U_BXPOperationTimeUoM") VALUES ('OP5', 'OP5', 5, 55, 'CP', 'ROP', 1, 60, 'H');
INSERT INTO "@BXPPSMACCCOSTAMOUNT" ("Code", "Name", "U_BXPCostType", "U_BXPProductionOrderOperation", "U_BXPFixAmount") VALUES ('CA5', 'CA5', 'LAB', 'OP5', 1);
-- L53 without details: tree CU of one CM, priced in list 1 in USD, which has no exchange rate
INSERT INTO "OITM" ("ItemCode", "ItemName", "ItemsGroupCode", "InventoryItem", "ProcurementMethod", "PlanningSystem") VALUES ('CU', 'Calc product in USD', 200, 'Y', 'M', 'M');
INSERT INTO "OITT" ("Code", "Quantity", "TreeType") VALUES ('CU', 1, 'P');
INSERT INTO "ITT1" ("Father", "LineNum", "Code", "Quantity", "U_BXPRowType", "U_BXPBxID", "IssueMethod") VALUES ('CU', 0, 'CM', 1, 0, 'CUL0', 'M');
INSERT INTO "ITM1" ("ItemCode", "PriceList", "Price", "Currency") VALUES ('CU', 1, 50, 'USD');
