-- Rows of the Mobile PDC jobs W8-W15 (MobilePDCJobs2Tests); INSERT IGNORE, as the class loads them before each test.
-- W8: PMX on (the company database is its own extra database), logistic units and their stock at locations
INSERT INTO "PMX_EXDB" SELECT DATABASE() FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM "PMX_EXDB");
INSERT IGNORE INTO "PMX_LUID" ("InternalKey", "SSCC") VALUES (5, '000000000000000055');
INSERT IGNORE INTO "PMX_INVT" ("InternalKey", "ItemCode", "StorLocCode", "LogUnitIdentKey", "SSCC", "Quantity")
  VALUES (1, 'M1', 'LOC1', 5, '000000000000000055', 4), (2, 'M2', 'LOC1', 5, '000000000000000055', 1),
  (3, 'M1', 'LOC1', 0, NULL, 9), (4, 'M1', 'LOC2', 7, '000000000000000079', 2);
-- W9: employees (Ann approves: role SUP), a released order and its bookings needing approval
INSERT IGNORE INTO "OHEM" ("empID", "FirstName", "LastName", "Active", "U_BXPRoles") VALUES (7, 'Ann', 'Lee', 'Y', 'SUP'), (8, 'Bob', 'Old', 'Y', NULL);
INSERT IGNORE INTO "@BXPCONFIGURATION" ("Code", "Name", "U_BXPValue") VALUES ('BXPTCAPR', 'BXPTCAPR', 'SUP');
INSERT IGNORE INTO "OITM" ("ItemCode", "ItemName") VALUES ('OP10', 'Milling'), ('M1', 'Steel'), ('P1', 'Bracket');
INSERT IGNORE INTO "OWOR" ("DocEntry", "DocNum", "ItemCode", "Status", "PlannedQty", "CompletedQuantity", "DueDate") VALUES (1, 101, 'P1', 'R', 10, 3, '2024-05-01');
INSERT IGNORE INTO "WOR1" ("DocEntry", "LineNum", "ItemCode", "PlannedQty", "VisOrder", "U_BXPBxID") VALUES (1, 0, 'OP10', 10, 0, 'OPID1');
INSERT IGNORE INTO "@BXPPDCBOOKING" ("Code", "Name", "U_BXPEmpID", "U_BXPWCent", "U_BXPOpCod", "U_BXPPrODE", "U_BXPProductionOrderDocNum",
  "U_BXPProductionOrderDocLine", "U_BXPPrOOI", "U_BXPPstCd", "U_BXPPstDt", "U_BXPPstTm", "U_BXPCompletedQuantity", "U_BXPRejectedQuantity",
  "U_BXPNeedsApproval", "U_BXPIsApproved", "U_BXPIsRejected", "U_BXPIsUnd", "U_BXPInventoryProcessState")
  VALUES ('21', '21', 8, 'WC1', 'OP10', 1, 101, 0, 'OPID1', 63, '2024-03-04', 800, 4, 0, 'Y', 'N', 'N', 'N', 3),
  ('22', '22', 8, 'WC1', 'OP10', 1, 101, 0, 'OPID1', 63, '2024-03-04', 900, 2, 1, 'Y', 'N', 'N', 'N', 3),
  ('23', '23', 8, 'WC1', 'OP10', 1, 101, 0, 'OPID1', 63, '2024-03-05', 900, 1, 0, 'N', 'N', 'N', 'N', 3);
-- W10: the operation OPID1 (line 0 of order 1) with two parameters, its work center feature, its outsourcing supplier
-- with a purchase order and a delivery, and the QC user query of the terminal (in-house bookings waiting for a check)
INSERT IGNORE INTO "@BXPPRODUCTIONORDEROPERATION" ("Code", "Name", "U_BXPProductionOrderDocEntry", "U_BXPProductionOrderDocNum",
  "U_BXPOperationCode", "U_BXPOperationName", "U_BXPMainProductCode", "U_BXPPlannedQuantity", "U_BXPCompletedQuantity")
  VALUES ('OPID1', 'OPID1', 1, 101, 'OP10', 'Milling', 'P1', 10, 3);
INSERT IGNORE INTO "@BXPOPERATIONPARAMETERTYPES" ("Code", "U_BXPUoM", "U_BXPValueType") VALUES ('LEN', 'mm', 2), ('SURF', NULL, 5);
INSERT IGNORE INTO "@BXPPRODUCTIONORDEROPERATIONPARAMETERS" ("Code", "Name", "U_BXPProductionOrderOperationID", "U_BXPNumber",
  "U_BXPParameterName", "U_BXPType", "U_BXPMinimumValue", "U_BXPMaximumValue", "U_BXPDefaultValue", "U_BXPValidValues", "U_BXPIsDeleted")
  VALUES ('PA1', 'PA1', 'OPID1', '10', 'Length', 'LEN', 9.5, 10.5, 10, NULL, 'N'), ('PA2', 'PA2', 'OPID1', '20', 'Surface', 'SURF', 0, 0, 0, 'G:Good|B:Bad', 'N'),
  ('PA3', 'PA3', 'OPID1', '30', 'Old', 'LEN', 0, 0, 0, NULL, 'Y');
INSERT IGNORE INTO "@BXPWORKCENTER" ("Code", "Name", "U_BXPIsActive") VALUES ('WC1', 'Mill 1', 'Y'), ('WC2', 'Lathe 2', 'Y');
INSERT IGNORE INTO "@BXPRESOURCEFEATURE" ("Code", "Name") VALUES ('QC', 'Inspection');
INSERT IGNORE INTO "@BXPWORKCENTERFEATURES" ("Code", "U_BXPWorkCenter", "U_BXPFeature") VALUES ('1', 'WC1', 'QC');
INSERT IGNORE INTO "OCRD" ("CardCode", "CardName") VALUES ('S1', 'Coating Ltd'), ('S2', 'Other Ltd');
INSERT IGNORE INTO "@BXPPRODUCTIONORDEROPERATIONSUPPLIERS" ("Code", "Name", "U_BXPProductionOrderOperationID", "U_BXPSupplierCode",
  "U_BXPOperationCode", "U_BXPProductionOrderDocEntry", "U_BXPProductionOrderDocNum", "U_BXPPlannedQuantity") VALUES ('1', '1', 'OPID1', 'S1', 'OP10', 1, 101, 10);
INSERT IGNORE INTO "OPOR" ("DocEntry", "DocNum", "CardCode", "CardName", "DocStatus") VALUES (40, 400, 'S1', 'Coating Ltd', 'O'), (41, 401, 'S2', 'Other Ltd', 'O');
INSERT IGNORE INTO "@BXPPURCHASEORDERLINEEXTENSION" ("Code", "Name", "U_BXPPurchaseOrderDocEntry", "U_BXPOperationCode",
  "U_BXPProductionOrderOperationLineID", "U_BXPSupplier") VALUES ('1', '1', 40, 'OP10', 'OPID1', 'S1'), ('2', '2', 41, 'OP10', 'OPID1', 'S2');
INSERT IGNORE INTO "OPDN" ("DocEntry", "DocNum", "CardCode", "DocDate", "DocDueDate") VALUES (50, 500, 'S1', '2024-03-06', '2024-03-08'), (51, 501, 'S2', '2024-03-06', '2024-03-08');
DELETE FROM "PDN1" WHERE "DocEntry" IN (50, 51);
INSERT INTO "PDN1" ("DocEntry", "LineNum", "BaseDocumentType", "BaseEntry", "BaseLine", "ItemCode", "Quantity") VALUES
  (50, 0, 22, 40, 0, 'OP10', 6), (51, 0, 22, 41, 0, 'OP10', 2);
INSERT IGNORE INTO "OUQR" ("IntrnalKey", "QCategory", "QName", "QString", "QType") VALUES (21, NULL, 'bxtc_pdc_qc_waiting_for_check',
  'SELECT 0 AS "DeDocEntry", 0 AS "DeDocNum", b."U_BXPPstDt" AS "DocDate", b."U_BXPPstTm" AS "DocTime", b."U_BXPEmpID" AS "EmployeeID",
    e."FirstName", e."LastName", ''I'' AS "POType", o."PlannedQty", o."CompletedQuantity" AS "IssuedQty", b."U_BXPOpCod" AS "OperationCode",
    op."U_BXPOperationName" AS "OperationName", b."U_BXPPstCd" AS "PDCPostingCode", o."ItemCode" AS "ProductCode", i."ItemName" AS "ProductName",
    o."DocEntry" AS "PODocEntry", o."DocNum" AS "PODocNum", b."U_BXPProductionOrderDocLine" AS "LineNum", '''' AS "CardCode", '''' AS "CardName",
    b."U_BXPWCent" AS "WorkCenterCode", w."Name" AS "WorkCenterName"
  FROM "@BXPPDCBOOKING" b INNER JOIN "OWOR" o ON o."DocEntry" = b."U_BXPPrODE" INNER JOIN "OHEM" e ON e."empID" = b."U_BXPEmpID"
    INNER JOIN "OITM" i ON i."ItemCode" = o."ItemCode" INNER JOIN "@BXPPRODUCTIONORDEROPERATION" op ON op."Code" = b."U_BXPPrOOI"
    LEFT JOIN "@BXPWORKCENTER" w ON w."Code" = b."U_BXPWCent"
  WHERE b."U_BXPNeedsApproval" = ''N'' AND NOT EXISTS (SELECT 1 FROM "@BXPQAPARAMSJHEAD" q WHERE q."U_BXPPrOOI" = b."U_BXPPrOOI")', 'R');
-- W11: the shop-floor monitor's user query: each operation of a released order with its last booking and its employee
INSERT IGNORE INTO "OUQR" ("IntrnalKey", "QCategory", "QName", "QString", "QType") VALUES (22, NULL, 'bxtc_pdc_workshop_monitor_query',
  'SELECT op."Code", op."Name", op."U_BXPMainProductCode" AS "ProductCode", i."ItemName" AS "ProductName", op."U_BXPOperationCode" AS "OperationCode",
    op."U_BXPOperationName" AS "OperationName", b."U_BXPWCent" AS "PreferredWorkCenter", NULL AS "PreferredFeature", b."U_BXPPstCd" AS "PDCPostingCode",
    b."U_BXPPstDt" AS "PDCPostingDate", b."U_BXPPstTm" AS "PDCPostingTime", b."Code" AS "PDCBookingID", b."U_BXPWCent" AS "PDCWorkCenter",
    o."DocEntry", o."DocNum", l."LineNum", op."U_BXPSetupTimeInSeconds" AS "SetupTime", l."PlannedQty" AS "PlannedQuantity",
    op."U_BXPCompletedQuantity" AS "CompletedQuantity", op."U_BXPRejectedQuantity" AS "RejectedQuantity", l."IssuedQty" AS "IssuedQuantity",
    o."DueDate", e."FirstName" AS "EmployeeFirstName", e."LastName" AS "EmployeeLastName", b."U_BXPEmpID" AS "EmployeeID"
  FROM "OWOR" o INNER JOIN "WOR1" l ON l."DocEntry" = o."DocEntry" INNER JOIN "@BXPPRODUCTIONORDEROPERATION" op ON op."Code" = l."U_BXPBxID"
    INNER JOIN "OITM" i ON i."ItemCode" = op."U_BXPMainProductCode"
    INNER JOIN "@BXPPDCBOOKING" b ON b."Code" = (SELECT x."Code" FROM "@BXPPDCBOOKING" x WHERE x."U_BXPPrOOI" = op."Code" AND x."U_BXPIsUnd" = ''N''
      ORDER BY x."U_BXPPstDt" DESC, x."U_BXPPstTm" DESC LIMIT 1)
    LEFT JOIN "OHEM" e ON e."empID" = b."U_BXPEmpID"
  WHERE o."Status" = ''R'' ORDER BY o."DueDate"', 'R');
UPDATE "WOR1" SET "IssuedQty" = 4 WHERE "DocEntry" = 1 AND "LineNum" = 0;
UPDATE "@BXPPRODUCTIONORDEROPERATION" SET "U_BXPSetupTimeInSeconds" = 600 WHERE "Code" = 'OPID1';
-- W12: the journal's reasons (valid values of U_BXPRsn; N is no reason), an open and a closed entry
INSERT IGNORE INTO "CUFD" ("TableID", "FieldID", "AliasID", "Descr") VALUES ('@BXPWCJRNL', 3, 'BXPRsn', 'Reason');
INSERT IGNORE INTO "UFD1" ("TableID", "FieldID", "IndexID", "FldValue", "Descr") VALUES
  ('@BXPWCJRNL', 3, 0, 'N', 'No reason'), ('@BXPWCJRNL', 3, 1, 'MT', 'Maintenance'), ('@BXPWCJRNL', 3, 2, 'CL', 'Cleaning');
INSERT IGNORE INTO "@BXPWCJRNL" ("Code", "Name", "U_BXPDate", "U_BXPTime", "U_BXPEmployeeID", "U_BXPEntryType", "U_BXPRsn", "U_BXPState",
  "U_BXPWorkCenterCode", "U_BXPComment") VALUES ('J1', 'J1', '2024-03-04', 1015, 7, 'I', 'MT', 'O', 'WC1', 'Spindle'),
  ('J2', 'J2', '2024-03-03', 900, 7, 'E', 'CL', 'C', 'WC1', NULL);
-- W13: ticket types, an open and a closed ticket
INSERT IGNORE INTO "@BXPWORKCENTERTICKETTYPES" ("Code", "Name") VALUES ('REP', 'Repair'), ('TOOL', 'Tool change');
INSERT IGNORE INTO "@BXPWCTCKTS" ("Code", "Name", "U_BXPDate", "U_BXPTime", "U_BXPEmployeeID", "U_BXPEntryType", "U_BXPState",
  "U_BXPWorkCenterCode", "U_BXPComment") VALUES ('T1', 'T1', '2024-03-04', 1100, 8, 'REP', 'O', 'WC2', 'Leaking'),
  ('T2', 'T2', '2024-03-02', 800, 8, 'TOOL', 'C', 'WC2', NULL);
-- W14: a customised user query of a terminal screen with named parameters, a label layout and the print option
INSERT IGNORE INTO "OUQR" ("IntrnalKey", "QCategory", "QName", "QString", "QType") VALUES (23, NULL, 'BXPPSMobilePDC_OperationScreen_Bookings',
  'SELECT "Code", "U_BXPCompletedQuantity" AS "Qty", "U_BXPPstDt" AS "Date", "U_BXPComment" AS "Comment" FROM "@BXPPDCBOOKING"
  WHERE "U_BXPEmpID" = $Emp AND "U_BXPCompletedQuantity" >= $MinQty ORDER BY "Code"', 'R');
INSERT IGNORE INTO "RDOC" ("DocCode", "DocName") VALUES ('LBL10001', 'Pallet label');
INSERT IGNORE INTO "@BXPCONFIGURATION" ("Code", "Name", "U_BXPValue") VALUES ('BXMPRAO', 'BXMPRAO', '2');
