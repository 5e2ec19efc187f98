-- Triggers of the bill-of-materials lines (ITT1): a deleted operation line takes its operation record (Code = the
-- line's BxID) with it, and the deletion is logged (bxp_Log, bxp_Log.sql).
CREATE OR REPLACE TRIGGER "BXTRG_ITT1_DELETE" AFTER DELETE ON "ITT1" FOR EACH ROW
  DELETE FROM "@BXPPRODTREEOPER" WHERE "Code" = OLD."U_BXPBxID";
GO
CREATE OR REPLACE TRIGGER "BXTRG_ITT1_LOG" AFTER DELETE ON "ITT1" FOR EACH ROW
  INSERT INTO "bxp_Log" ("LogDate", "EntryType", "Source", "Message", "ItemCode", "Info")
  VALUES (NOW(), 'Information', 'bxtrg_ITT1', CONCAT('BoM line ', OLD."LineNum", ' of ', OLD."Father", ' deleted'), OLD."Code", OLD."U_BXPBxID");
