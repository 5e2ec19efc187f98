-- The capacity segments of work centres take the work centre's current capacity: its number of machines
-- (U_BXPQuantity, at least 1) as maximum amount, and unlimited when the work centre is.
UPDATE "@BXPRESCAPSEG" s INNER JOIN "@BXPWORKCENTER" w ON w."Code" = s."U_BXPResAC"
  SET s."U_BXPMaxAmount" = GREATEST(COALESCE(w."U_BXPQuantity", 1), 1),
    s."U_BXPIsUnlimited" = COALESCE(w."U_BXPIsUnl", 'N');
