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
