-- Version 1135 keeps the times of operations in seconds: the times of manufacturing operations and of the operations of
-- bills of materials, until then in the operation's time unit (U_BXPOperationTimeUoM, @BXPTIMEUNITS), are converted
-- to seconds once (marked in BX_MIGRATIONS).
CREATE TABLE IF NOT EXISTS "BX_MIGRATIONS" ("Name" NVARCHAR(50) NOT NULL PRIMARY KEY, "RunDate" DATETIME NOT NULL);
UPDATE "@BXPMANUFACTURINGOPERATION" o INNER JOIN "@BXPTIMEUNITS" u ON u."Code" = o."U_BXPOperationTimeUoM"
  SET o."U_BXPSetupTimeInSeconds" = o."U_BXPSetupTimeInSeconds" * u."U_BXPTimeInSeconds",
    o."U_BXPJobTimeInSeconds" = o."U_BXPJobTimeInSeconds" * u."U_BXPTimeInSeconds",
    o."U_BXPTeardownTimeInSeconds" = o."U_BXPTeardownTimeInSeconds" * u."U_BXPTimeInSeconds",
    o."U_BXPBeforeTimeInSeconds" = o."U_BXPBeforeTimeInSeconds" * u."U_BXPTimeInSeconds",
    o."U_BXPAfterTimeInSeconds" = o."U_BXPAfterTimeInSeconds" * u."U_BXPTimeInSeconds",
    o."U_BXPSafetyTimeInSeconds" = o."U_BXPSafetyTimeInSeconds" * u."U_BXPTimeInSeconds"
  WHERE u."U_BXPTimeInSeconds" > 0 AND NOT EXISTS (SELECT 1 FROM "BX_MIGRATIONS" WHERE "Name" = 'V1135_SECONDS');
UPDATE "@BXPPRODTREEOPER" o INNER JOIN "@BXPTIMEUNITS" u ON u."Code" = o."U_BXPOperationTimeUoM"
  SET o."U_BXPSetupTimeInSeconds" = o."U_BXPSetupTimeInSeconds" * u."U_BXPTimeInSeconds",
    o."U_BXPJobTimeInSeconds" = o."U_BXPJobTimeInSeconds" * u."U_BXPTimeInSeconds",
    o."U_BXPTeardownTimeInSeconds" = o."U_BXPTeardownTimeInSeconds" * u."U_BXPTimeInSeconds",
    o."U_BXPBeforeTimeInSeconds" = o."U_BXPBeforeTimeInSeconds" * u."U_BXPTimeInSeconds",
    o."U_BXPAfterTimeInSeconds" = o."U_BXPAfterTimeInSeconds" * u."U_BXPTimeInSeconds",
    o."U_BXPSafetyTimeInSeconds" = o."U_BXPSafetyTimeInSeconds" * u."U_BXPTimeInSeconds"
  WHERE u."U_BXPTimeInSeconds" > 0 AND NOT EXISTS (SELECT 1 FROM "BX_MIGRATIONS" WHERE "Name" = 'V1135_SECONDS');
INSERT IGNORE INTO "BX_MIGRATIONS" ("Name", "RunDate") VALUES ('V1135_SECONDS', NOW());
