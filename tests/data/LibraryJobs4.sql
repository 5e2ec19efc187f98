-- Rows of tests/LibraryJobs4Tests.cs: price and cost calculation (L54, L55), CSV imports (L57-L59), FlexProd (L61-L64).
-- L54, L55: tree CP of two CM; cost schema CS0 (a constant line); price schema PS1 (list 1); price list 1 rounds to
-- whole units up, list 2 (90 % of list 1) to tenths down
INSERT INTO "OITB" ("Number", "GroupName") VALUES (200, 'Costed');
INSERT INTO "OITM" ("ItemCode", "ItemName", "ItemsGroupCode", "InventoryItem", "ProcurementMethod", "PlanningSystem") VALUES
  ('CP', 'Calc product', 200, 'Y', 'M', 'M'), ('CM', 'Calc material', 200, 'Y', 'B', 'M');
INSERT INTO "OITT" ("Code", "Quantity", "TreeType") VALUES ('CP', 1, 'P');
INSERT INTO "ITT1" ("Father", "LineNum", "Code", "Quantity", "U_BXPRowType", "U_BXPBxID", "IssueMethod") VALUES ('CP', 0, 'CM', 2, 0, 'CPL0', 'M');
INSERT INTO "OPLN" ("PriceListNo", "BasePriceList", "Factor", "PriceListName", "RoundingMethod", "RoundRule") VALUES
  (1, 1, 1, 'Base', 4, 'U'), (2, 1, 0.9, 'Reseller', 1, 'D');
INSERT INTO "ITM1" ("ItemCode", "PriceList", "Price", "Currency") VALUES ('CM', 1, 10, 'EUR'), ('CP', 1, 50, 'EUR'), ('CP', 2, 45, 'EUR');
INSERT INTO "@BXPMACCCOSTSCHEMA" ("Code", "Name") VALUES ('CS0', 'Constant');
INSERT INTO "@BXPMACCCOSTSCHEMALINE" ("Code", "Name", "U_BXPCostSchema", "U_BXPLineNo", "U_BXPFormula") VALUES ('CS0L1', 'CS0L1', 'CS0', 1, '7');
INSERT INTO "@BXPMACCPRICESCHEMA" ("Code", "Name") VALUES ('PS1', 'List');
INSERT INTO "@BXPMACCPRICESCHEMALINE" ("Code", "Name", "U_BXPPriceSchema", "U_BXPLineNo", "U_BXPFormula", "U_BXPPriceList") VALUES ('PS1L1', 'PS1L1', 'PS1', 1, '25.04', 1);
-- L57-L59: the operation settings (item group, warehouse, time unit of new operation items), one item numbering series,
-- the time units, feature F1 of work center WC1
INSERT INTO "@BXPCONFIGURATION" ("Code", "Name", "U_BXPValue") VALUES ('ITMOPGRP', 'ITMOPGRP', 'Operations'),
  ('ITMOPWH', 'ITMOPWH', '01'), ('DTUOM', 'DTUOM', 's');
INSERT INTO "OITB" ("Number", "GroupName") VALUES (100, 'Operations'), (101, 'Parts');
INSERT INTO "OWHS" ("WhsCode", "WarehouseCode") VALUES ('01', '01');
INSERT INTO "NNM1" ("Series", "ObjectCode", "SeriesName", "NextNumber", "SeriesType") VALUES (3, '4', 'Manual', 1, 'I');
INSERT INTO "@BXPTIMEUNITS" ("Code", "Name", "U_BXPTimeInSeconds") VALUES ('s', 'Second', 1), ('m', 'Minute', 60), ('h', 'Hour', 3600);
INSERT INTO "@BXPRESOURCEFEATURE" ("Code", "Name") VALUES ('F1', 'Milling');
INSERT INTO "@BXPWORKCENTER" ("Code", "Name") VALUES ('WC1', 'Mill 1');
INSERT INTO "@BXPWORKCENTERFEATURES" ("Code", "Name", "U_BXPWorkCenter", "U_BXPFeature") VALUES ('WF1', 'WF1', 'WC1', 'F1');
-- L57, L58: the products BP, BQ, BR, the materials M1, M2
INSERT INTO "OITM" ("ItemCode", "ItemName", "ItemsGroupCode", "InventoryItem", "PrchseItem") VALUES ('BP', 'Bread', 101, 'Y', 'N'),
  ('BQ', 'Bun', 101, 'Y', 'N'), ('BR', 'Roll', 101, 'Y', 'N'), ('M1', 'Flour', 101, 'Y', 'Y'), ('M2', 'Salt', 101, 'Y', 'Y');
-- L57: operation OPB (feature F1) of tree BP
INSERT INTO "OITM" ("ItemCode", "ItemName", "ItemsGroupCode", "InventoryItem", "U_BXPItemRole") VALUES ('OPB', 'Kneading', 100, 'N', 1);
INSERT INTO "@BXPMANUFACTURINGOPERATION" ("Code", "Name", "U_BXPOperationCode", "U_BXPJobTimeInSeconds", "U_BXPOperationTimeUoM", "U_BXPTimeBase") VALUES ('MOB', 'OPB', 'OPB', 60, 'm', 1);
INSERT INTO "@BXPOPERATIONRESOURCEREQUIREMENTS" ("Code", "Name", "U_BXPOperationCode", "U_BXPResourceType", "U_BXPFeature", "U_BXPPreferredWorkCenter", "U_BXPIsMandatoryResource") VALUES
  ('ORB', 'ORB', 'OPB', 33, 'F1', 'WC1', 'Y');
-- L61: main product FP, 10 a batch, of 2 dough FD per batch; FD is 5 flour M1 per unit
INSERT INTO "OITM" ("ItemCode", "ItemName", "ItemsGroupCode", "InventoryItem", "PrchseItem", "PlanningSystem", "ProcurementMethod") VALUES
  ('FP', 'Loaf', 101, 'Y', 'N', 'M', 'M'), ('FD', 'Dough', 101, 'Y', 'N', 'M', 'M');
UPDATE "OITM" SET "PlanningSystem" = 'M', "ProcurementMethod" = 'B' WHERE "ItemCode" = 'M1';
INSERT INTO "OITT" ("Code", "Quantity", "TreeType") VALUES ('FP', 10, 'P'), ('FD', 1, 'P');
INSERT INTO "ITT1" ("Father", "LineNum", "Code", "Quantity", "U_BXPRowType", "U_BXPBxID", "IssueMethod", "Type") VALUES
  ('FP', 0, 'FD', 2, 52, 'FPL0', 'M', 4), ('FD', 0, 'M1', 5, 52, 'FDL0', 'M', 4);
