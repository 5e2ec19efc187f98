-- The add-on's log table bxp_Log (FlexProd's LogToDB and the triggers of bxtrg_*.sql write to it).
CREATE TABLE IF NOT EXISTS "bxp_Log" (
  "Id" BIGINT NOT NULL AUTO_INCREMENT,
  "LogDate" DATETIME NOT NULL,
  "EntryType" NVARCHAR(20) NOT NULL,
  "Source" NVARCHAR(50),
  "Message" LONGTEXT,
  "DocEntry" INT,
  "DocNum" NVARCHAR(20),
  "ItemCode" NVARCHAR(50),
  "Quantity" DECIMAL(19,6),
  "Info" LONGTEXT,
  PRIMARY KEY ("Id")
);
