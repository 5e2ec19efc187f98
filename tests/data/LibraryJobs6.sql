-- Rows of tests/LibraryJobs6Tests.cs: FlexProd scheduling (L62) and order and chain generation (L64).
-- L62: main product MP (6 a production unit) of kneading MDAG (feature FDG of work center DAG, 600 s per 10 pieces) and
-- assembly MSZAL (on the order's assembly line, 60 s setup, 30 s a piece); an operation line's BoM quantity is its minutes a piece
INSERT INTO "OITB" ("Number", "GroupName") VALUES (100, 'Main products'), (145, 'Half products'), (300, 'Operations');
INSERT INTO "OITM" ("ItemCode", "ItemName", "ItemsGroupCode", "InventoryItem", "U_BXPItemsPerProductionUnit") VALUES
  ('MP', 'Pizza', 100, 'Y', 6), ('MDAG', 'Kneading', 300, 'N', 0), ('MSZAL', 'Assembly', 300, 'N', 0);
UPDATE "OITM" SET "U_BXPItemRole" = 1 WHERE "ItemCode" IN ('MDAG', 'MSZAL');
INSERT INTO "OITT" ("Code", "Quantity", "TreeType") VALUES ('MP', 1, 'P');
INSERT INTO "ITT1" ("Father", "LineNum", "Code", "Quantity", "U_BXPRowType", "U_BXPBxID", "IssueMethod", "Type") VALUES
  ('MP', 0, 'MDAG', 1, 2, 'PTO1', 'M', 4), ('MP', 1, 'MSZAL', 0.5, 2, 'PTO2', 'M', 4);
INSERT INTO "@BXPPRODTREEOPER" ("Code", "Name", "U_BXPOperationCode", "U_BXPMainProductCode", "U_BXPJobTimeInSeconds", "U_BXPTimeBase", "U_BXPSetupTimeInSeconds",
  "U_BXPTeardownTimeInSeconds", "U_BXPBeforeTimeInSeconds", "U_BXPAfterTimeInSeconds", "U_BXPOperationTimeUoM") VALUES
  ('PTO1', 'PTO1', 'MDAG', 'MP', 600, 10, 0, 0, 0, 0, 'm'), ('PTO2', 'PTO2', 'MSZAL', 'MP', 30, 1, 60, 0, 0, 0, 'm');
INSERT INTO "@BXPTIMEUNITS" ("Code", "Name", "U_BXPTimeInSeconds") VALUES ('m', 'Minute', 60);
INSERT INTO "@BXPPRODTREEREQU" ("Code", "Name", "U_BXPBoMOI", "U_BXPOperationCode", "U_BXPResourceType", "U_BXPFeature", "U_BXPIsMandatoryResource") VALUES
  ('PTR1', 'PTR1', 'PTO1', 'MDAG', 33, 'FDG', 'Y');
INSERT INTO "@BXPRESOURCEFEATURE" ("Code", "Name") VALUES ('FDG', 'Kneading'), ('FSZ', 'Assembly');
INSERT INTO "@BXPWORKCENTER" ("Code", "Name") VALUES ('DAG', 'Kneader'), ('SZAL1', 'Line 1');
INSERT INTO "@BXPWORKCENTERFEATURES" ("Code", "Name", "U_BXPWorkCenter", "U_BXPFeature") VALUES ('WF1', 'WF1', 'DAG', 'FDG');
-- L64: MP also takes 2 of the half product MC (from 1 flour M1); the assembly needs a work center
INSERT INTO "OITM" ("ItemCode", "ItemName", "ItemsGroupCode", "InventoryItem", "PrchseItem", "U_BXPItemsPerProductionUnit") VALUES
  ('MC', 'Base', 145, 'Y', 'N', 1), ('M1', 'Flour', 300, 'Y', 'Y', 1);
UPDATE "OITM" SET "PlanningSystem" = 'M', "ProcurementMethod" = 'M' WHERE "ItemCode" IN ('MP', 'MC');
UPDATE "OITM" SET "PlanningSystem" = 'M', "ProcurementMethod" = 'B' WHERE "ItemCode" = 'M1';
INSERT INTO "OITT" ("Code", "Quantity", "TreeType") VALUES ('MC', 1, 'P');
INSERT INTO "ITT1" ("Father", "LineNum", "Code", "Quantity", "U_BXPRowType", "U_BXPBxID", "IssueMethod", "Type") VALUES
  ('MP', 2, 'MC', 2, 52, 'MPL2', 'M', 4), ('MC', 0, 'M1', 1, 52, 'MCL0', 'M', 4);
INSERT INTO "@BXPPRODTREEREQU" ("Code", "Name", "U_BXPBoMOI", "U_BXPOperationCode", "U_BXPResourceType", "U_BXPFeature", "U_BXPIsMandatoryResource") VALUES
  ('PTR2', 'PTR2', 'PTO2', 'MSZAL', 33, 'FSZ', 'Y');
-- L62: the breaks of the day: line SZAL1 stops from 10:00 to 10:15
INSERT INTO "OUQR" ("IntrnalKey", "QName", "QString") VALUES (1, 'AssemblyLineBreaks',
  'SELECT ''SZAL1'' AS "AsmCode", CAST([%0] AS DATE) AS "AsmDate", 1000 AS "AsmTime", 2 AS "AsmState", NULL AS "AsmReasonCode"
  UNION ALL SELECT ''SZAL1'', CAST([%0] AS DATE), 1015, 1, NULL ORDER BY 3');
-- L62: a released order of MP planned for 2026-03-06 whose assembly operation has no resource requirements
INSERT INTO "OWOR" ("DocEntry", "DocNum", "ItemCode", "Status", "PlannedQty", "U_XXPlDay") VALUES (60, 60, 'MP', 'R', 6, '2026-03-06');
INSERT INTO "WOR1" ("DocEntry", "LineNum", "VisOrder", "ItemCode", "ItemType", "U_BXPRowTy", "U_BXPBxID", "PlannedQty") VALUES (60, 0, 0, 'MSZAL', 4, 2, 'OP60', 3);
INSERT INTO "@BXPPRODUCTIONORDEROPERATION" ("Code", "Name", "U_BXPProductionOrderDocEntry", "U_BXPProductionOrderDocNum", "U_BXPMainProductCode", "U_BXPOperationCode",
  "U_BXPPlannedQuantity", "U_BXPJobTimeInSeconds", "U_BXPTimeBase") VALUES ('OP60', 'OP60', 60, 60, 'MP', 'MSZAL', 6, 30, 1);
