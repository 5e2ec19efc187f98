-- Rows of LibraryJobs3PmxTests: the PMX interface on (the company database is its own extra database), production order
-- 3 on line LINE1 with material M1 in milestone group G1, stock of M1 at the line's input location and elsewhere.
INSERT INTO "PMX_EXDB" VALUES (DATABASE());
INSERT INTO "PMX_OSPL" ("Code", "InputLocationCode", "OutputLocationCode") VALUES ('LINE1', 'IN1', 'OUT1');
INSERT INTO "OWOR" ("DocEntry", "DocNum", "ItemCode", "Status", "U_PMX_PLCD", "U_PMX_BTCH") VALUES (3, 33, 'P1', 'R', 'LINE1', 'B-7');
INSERT INTO "WOR1" ("DocEntry", "LineNum", "VisOrder", "ItemCode", "U_BXPRowTy", "U_BXPMilestoneGroup") VALUES (3, 0, 0, 'M1', 0, 'G1');
INSERT INTO "PMX_INVT" ("ItemCode", "StorLocCode", "LogUnitIdentKey", "SSCC", "BatchNumber", "Quantity", "QualityStatusCode") VALUES
  ('M1', 'IN1', 7, '000000000000000077', 'LOT1', 12, 'RELEASED'), ('M1', 'ELSE', 8, '000000000000000088', 'LOT2', 5, 'RELEASED');
-- L33: order 4 of P1 in the PMX-managed warehouse 01 on line LINE1; its material M2 (milestone group G2) lies at IN1 on
-- the logistic units 31 (5, best before 2026-06-01, SSCC ...17) and 32 (4, best before 2026-07-01, SSCC ...24)
INSERT INTO "OWHS" ("WhsCode", "WarehouseCode", "U_PMX_IMBP") VALUES ('01', '01', 'Y');
INSERT INTO "OITM" ("ItemCode", "ItemName") VALUES ('M2', 'Material 2');
INSERT INTO "OWOR" ("DocEntry", "DocNum", "ItemCode", "Status", "Warehouse", "U_PMX_PLCD") VALUES (4, 44, 'P1', 'R', '01', 'LINE1');
INSERT INTO "WOR1" ("DocEntry", "LineNum", "VisOrder", "ItemCode", "U_BXPRowTy", "U_BXPMilestoneGroup", "Warehouse") VALUES (4, 0, 0, 'M2', 0, 'G2', '01');
INSERT INTO "PMX_INVT" ("ItemCode", "StorLocCode", "LogUnitIdentKey", "SSCC", "QualityStatusCode", "BestBeforeDate", "Quantity") VALUES
  ('M2', 'IN1', 31, '000000000000000017', 'RELEASED', '2026-06-01', 5), ('M2', 'IN1', 32, '000000000000000024', 'RELEASED', '2026-07-01', 4);
