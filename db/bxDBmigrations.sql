-- The data changes of new versions of the add-on, each run once (marked in BX_MIGRATIONS): received and transferred
-- quantities of outsourcing lines start at 0, capacity segments without a productive ratio are fully productive.
CREATE TABLE IF NOT EXISTS "BX_MIGRATIONS" ("Name" NVARCHAR(50) NOT NULL PRIMARY KEY, "RunDate" DATETIME NOT NULL);
UPDATE "@BXPPURCHASEORDERLINEEXTENSION" SET "U_BXPQuantityReceived" = COALESCE("U_BXPQuantityReceived", 0),
  "U_BXPOutsourcingQuantityReceived" = COALESCE("U_BXPOutsourcingQuantityReceived", 0)
  WHERE NOT EXISTS (SELECT 1 FROM "BX_MIGRATIONS" WHERE "Name" = 'OUTSOURCING_QUANTITIES');
UPDATE "@BXPPURCHASEORDERLINEMATERIALS" SET "U_BXPQuantityDelivered" = COALESCE("U_BXPQuantityDelivered", 0),
  "U_BXPQuantityTransfered" = COALESCE("U_BXPQuantityTransfered", 0)
  WHERE NOT EXISTS (SELECT 1 FROM "BX_MIGRATIONS" WHERE "Name" = 'OUTSOURCING_QUANTITIES');
INSERT IGNORE INTO "BX_MIGRATIONS" ("Name", "RunDate") VALUES ('OUTSOURCING_QUANTITIES', NOW());
UPDATE "@BXPRESCAPSEG" SET "U_BXPProductiveRatio" = 1
  WHERE "U_BXPProductiveRatio" IS NULL AND NOT EXISTS (SELECT 1 FROM "BX_MIGRATIONS" WHERE "Name" = 'RESCAPSEG_PRODUCTIVE_RATIO');
INSERT IGNORE INTO "BX_MIGRATIONS" ("Name", "RunDate") VALUES ('RESCAPSEG_PRODUCTIVE_RATIO', NOW());
