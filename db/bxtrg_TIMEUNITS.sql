-- Trigger of the time units (@BXPTIMEUNITS): a changed length of a unit, which changes every time entered in it, is
-- logged (bxp_Log, bxp_Log.sql).
CREATE OR REPLACE TRIGGER "BXTRG_TIMEUNITS_LOG" AFTER UPDATE ON "@BXPTIMEUNITS" FOR EACH ROW
  INSERT INTO "bxp_Log" ("LogDate", "EntryType", "Source", "Message", "Info")
  SELECT NOW(), 'Warning', 'bxtrg_TIMEUNITS', CONCAT('Time unit ', NEW."Code", ' changed'),
    CONCAT('seconds ', COALESCE(OLD."U_BXPTimeInSeconds", 0), ' -> ', COALESCE(NEW."U_BXPTimeInSeconds", 0))
  FROM DUAL WHERE NOT (OLD."U_BXPTimeInSeconds" <=> NEW."U_BXPTimeInSeconds");
