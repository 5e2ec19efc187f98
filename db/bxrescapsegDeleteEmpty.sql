-- Deletes the empty capacity segments that the caller's filter selects (%SQLBXPRESCAPSEGDateFromTo_1: a WHERE clause
-- on the start, %SQLBXPRESCAPSEGDateFromTo_0: the same as AND condition): segments of no duration, and re-links the
-- neighbours of the remaining segments (previous/next code) per resource in time order.
DELETE FROM "@BXPRESCAPSEG" WHERE ("U_BXPDateTo" <= "U_BXPDateFrom" OR "U_BXPDateFrom" IS NULL) %SQLBXPRESCAPSEGDateFromTo_0;
GO
UPDATE "@BXPRESCAPSEG" s SET
  "U_BXPPrevCode" = (SELECT p."Code" FROM "@BXPRESCAPSEG" p WHERE p."U_BXPResAC" = s."U_BXPResAC" AND p."U_BXPDateFrom" < s."U_BXPDateFrom" ORDER BY p."U_BXPDateFrom" DESC LIMIT 1),
  "U_BXPNextCode" = (SELECT n."Code" FROM "@BXPRESCAPSEG" n WHERE n."U_BXPResAC" = s."U_BXPResAC" AND n."U_BXPDateFrom" > s."U_BXPDateFrom" ORDER BY n."U_BXPDateFrom" LIMIT 1)
  %SQLBXPRESCAPSEGDateFromTo_1;
GO
IF (SELECT COUNT(*) FROM "@BXPRESCAPSEG" %SQLBXPRESCAPSEGDateFromTo_1 AND "U_BXPDateTo" < "U_BXPDateFrom") > 0 THEN
  SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'E: capacity segments end before they start';
END IF;
