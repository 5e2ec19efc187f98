-- Checks and repairs the capacity segments that the caller's filter selects (%SQLBXPRESCAPSEGDateFromTo: a WHERE
-- clause on the start): the duration becomes the minutes from start to end, the amount is capped at the maximum
-- amount, and segments that end before they start are reported as an error ("E:...").
UPDATE "@BXPRESCAPSEG" SET "U_BXPDuration" = TIMESTAMPDIFF(MINUTE, "U_BXPDateFrom", "U_BXPDateTo"),
  "U_BXPAmount" = LEAST(COALESCE("U_BXPAmount", 0), COALESCE("U_BXPMaxAmount", "U_BXPAmount", 0))
  %SQLBXPRESCAPSEGDateFromTo;
GO
IF (SELECT COUNT(*) FROM "@BXPRESCAPSEG" %SQLBXPRESCAPSEGDateFromTo AND "U_BXPDateTo" < "U_BXPDateFrom") > 0 THEN
  SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'E: capacity segments end before they start';
END IF;
