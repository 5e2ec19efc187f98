-- Rows of LibraryJobs3PmxTests: the PMX interface on (the company database is its own extra database), production order
-- 3 on line LINE1 with material M1 in milestone group G1, stock of M1 at the line's input location and elsewhere.
INSERT INTO "PMX_EXDB" VALUES (DATABASE());
INSERT INTO "PMX_OSPL" ("Code", "InputLocationCode", "OutputLocationCode") VALUES ('LINE1', 'IN1', 'OUT1');
INSERT INTO "OWOR" ("DocEntry", "DocNum", "ItemCode", "Status", "U_PMX_PLCD", "U_PMX_BTCH") VALUES (3, 33, 'P1', 'R', 'LINE1', 'B-7');
INSERT INTO "WOR1" ("DocEntry", "LineNum", "VisOrder", "ItemCode", "U_BXPRowTy", "U_BXPMilestoneGroup") VALUES (3, 0, 0, 'M1', 0, 'G1');
INSERT INTO "PMX_INVT" ("ItemCode", "StorLocCode", "LogUnitIdentKey", "SSCC", "BatchNumber", "Quantity", "QualityStatusCode") VALUES
  ('M1', 'IN1', 7, '000000000000000077', 'LOT1', 12, 'RELEASED'), ('M1', 'ELSE', 8, '000000000000000088', 'LOT2', 5, 'RELEASED');
