-- Trigger of the operations of bills of materials (@BXPPRODTREEOPER): a deleted operation takes its resource
-- requirements (@BXPPRODTREEREQU, U_BXPBoMOI = the operation) with it.
CREATE OR REPLACE TRIGGER "BXTRG_PRODTREEOPER_DELETE" AFTER DELETE ON "@BXPPRODTREEOPER" FOR EACH ROW
  DELETE FROM "@BXPPRODTREEREQU" WHERE "U_BXPBoMOI" = OLD."Code";
