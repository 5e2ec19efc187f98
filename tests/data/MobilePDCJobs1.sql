-- Rows of MobilePDCJobs1Tests (loaded before each test, so INSERT IGNORE): a terminal, an employee, a work center with
-- bins, a production order with its line and operation, reasons, items with batches and serial numbers, the user
-- queries of the terminal (category BxTCPDC), the screen customization.
UPDATE "@BXPCONFIGURATION" SET "U_BXPValue" = '45' WHERE "Code" = 'BXPTCITM';
UPDATE "@BXPCONFIGURATION" SET "U_BXPValue" = 'Y' WHERE "Code" = 'BXPTCWMB';
UPDATE "@BXPCONFIGURATION" SET "U_BXPValue" = 'de' WHERE "Code" = 'BXTCDL';
INSERT IGNORE INTO "OBIN" ("AbsEntry", "BinLocationCode", "BarCode", "WarehouseCode", "IsInactive", "IsSystemBin", "Deleted") VALUES
  (1, '01-A1', 'BC-A1', '01', 'N', 'N', 'N'), (2, '01-A2', 'BC-A2', '01', 'N', 'N', 'N'), (3, '02-B1', 'BC-B1', '02', 'N', 'N', 'N');
INSERT IGNORE INTO "@BXPPDCTERMINALCONFIGURATION" ("Code", "Name", "U_BXPWorkCenter", "U_BXPSimpleJobCompletion", "U_BXPSimpleJobCompletionOnly")
  VALUES ('T1', 'T1', 'WC1', 'Y', 'N');
INSERT IGNORE INTO "@BXPPDCEXTENDEDCONFIGURATION" ("Code", "Name", "U_BXPEmployeeID", "U_BXPWorkCenter", "U_BXPBinLocation",
  "U_BXPRejectedQuantity", "U_BXPManualJobDuration", "U_BXPWorkCenterIgnore", "U_BXPCommentVisible") VALUES
  ('1', '1', 7, 'WC1', 2, 'N', 'Y', 'N', 'Y'), ('2', '2', NULL, NULL, NULL, 'Y', 'N', 'Y', 'N');
INSERT IGNORE INTO "@BXPCUSTOMIZATIONFIELDS" ("Code", "Name", "U_BXPModule", "U_BXPScreen", "U_BXPLabel", "U_BXPFieldName",
  "U_BXPFieldType", "U_BXPFieldDisplayType", "U_BXPVisible", "U_BXPReadOnly", "U_BXPOnExternalForm", "U_BXPDataRepeater", "U_BXPProtected")
  VALUES ('1', '1', 'BXPPSMobilePDC', 'Login', 'Shift', 'U_Shift', 'Numeric', 'Combo', 'Y', 'N', 'N', 'N', 'N');
INSERT IGNORE INTO "@BXPCUSTSORTINGMETHODDEFINITIONS" ("Code", "Name", "U_BXPModule", "U_BXPScreen", "U_BXPDataRepeater",
  "U_BXPIndex", "U_BXPDescription", "U_BXPField1", "U_BXPMode") VALUES
  ('1', '1', 'BXPPSMobilePDC', 'Operations', 'OperationList', 1, 'By due date', 'DueDate', 0);
INSERT IGNORE INTO "CUFD" ("TableID", "FieldID", "AliasID", "Descr", "EditSize") VALUES ('OWOR', 1, 'Shift', 'Shift', 10);
INSERT IGNORE INTO "UFD1" ("TableID", "FieldID", "IndexID", "FldValue", "Descr") VALUES
  ('OWOR', 1, 0, 'E', 'Early'), ('OWOR', 1, 1, 'L', 'Late');
INSERT IGNORE INTO "OQCN" ("CategoryId", "CatName") VALUES (1, 'BxTCPDC');
INSERT IGNORE INTO "OUQR" ("IntrnalKey", "QCategory", "QName", "QString", "QType") VALUES
  (1, 1, 'BXPPSMobilePDC_Labels', 'SELECT 1', 'R');
INSERT IGNORE INTO "@BXPCONFIGURATION" ("Code", "Name", "U_BXPValue") VALUES ('BXPTCAPR', 'BXPTCAPR', 'APR'), ('BXPTCQCR', 'BXPTCQCR', 'QC');
INSERT IGNORE INTO "OHEM" ("empID", "FirstName", "LastName", "Department", "Active", "U_BXPPinCode", "U_BXPRoles", "U_BXPMaximumParallelOperations") VALUES
  (7, 'Anna', 'Berg', 1, 'Y', '1234', 'APR', 2), (8, 'Ben', 'Cole', 2, 'Y', '5678', 'BLK', 1), (9, 'Carl', 'Dorn', 1, 'N', '9999', NULL, 1),
  (12, 'Eva', 'Fink', 1, 'Y', '2468', 'QCLEAD', 1);
INSERT IGNORE INTO "OUQR" ("IntrnalKey", "QCategory", "QName", "QString", "QType") VALUES
  (2, 1, 'bxtc_pdc_user_identification', 'SELECT ''E'', ''Employee '' || "LastName" || '' is blocked at '' || [%9] FROM "OHEM" WHERE "empID" = [%1] AND "U_BXPRoles" = ''BLK''', 'R'),
  (3, 1, 'BXPPSMobilePDC_LoginScreenName', 'SELECT "FirstName", "LastName", "U_BXPMaximumParallelOperations" AS "Parallel" FROM "OHEM" WHERE "empID" = $Emp', 'R');
-- attendance: the absence reasons a worker picks, the reason codes the last record names, the PTM log query
INSERT IGNORE INTO "@BXPABSENCEREASONS" ("Code", "Name", "U_BXPReason") VALUES ('DOC', 'DOC', 'Doctor'), ('PRV', 'PRV', 'Private');
INSERT IGNORE INTO "@BXPREASONCODES" ("Code", "Name") VALUES ('DOC', 'Doctor visit');
INSERT IGNORE INTO "OUQR" ("IntrnalKey", "QCategory", "QName", "QString", "QType") VALUES
  (4, 1, 'bxtc_pdc_ptm_log_query', 'SELECT CAST(LEFT(MIN("U_BXPTimeStamp"), 8) AS DATE) AS "Date", CAST(LEFT(MIN("U_BXPTimeStamp"), 8) AS DATE) AS "StartDate",
  CAST(SUBSTRING(MIN("U_BXPTimeStamp"), 9, 4) AS INT) AS "StartTime", CAST(LEFT(MAX("U_BXPTimeStamp"), 8) AS DATE) AS "EndDate",
  CAST(SUBSTRING(MAX("U_BXPTimeStamp"), 9, 4) AS INT) AS "EndTime", 0 AS "BreakTime", 0 AS "JobTime",
  TIMESTAMPDIFF(MINUTE, STR_TO_DATE(MIN("U_BXPTimeStamp"), ''%Y%m%d%H%i%s''), STR_TO_DATE(MAX("U_BXPTimeStamp"), ''%Y%m%d%H%i%s'')) / 60.0 AS "WorkTime",
  ''Y'' AS "IsWorkingDay", MAX("U_BXPReasonCode") AS "InfoText1", '''' AS "InfoText2"
  FROM "@BXPATTENDANCELOG" WHERE "U_BXPEmployeeID" = $EmployeeID AND "U_BXPCanceled" = ''N'' GROUP BY LEFT("U_BXPTimeStamp", 8)', 'R');
-- production: items, warehouse bins, work center WC1, the released order 1 (product P1) with a material line, the
-- operation OPA and a material M2; employee 8's machine job on OPA started yesterday 06:00
INSERT IGNORE INTO "OITM" ("ItemCode", "ItemName", "InvntryUom", "DefaultWarehouse", "ManageBatchNumbers", "ManageSerialNumbers", "InventoryItem", "ItemsGroupCode") VALUES
  ('P1', 'Product 1', 'pcs', '01', 'Y', 'N', 'Y', 101), ('M1', 'Material 1', 'kg', '01', 'Y', 'N', 'Y', 101),
  ('M2', 'Material 2', 'pcs', NULL, 'N', 'Y', 'Y', 101), ('OP1', 'Operation 1', NULL, NULL, 'N', 'N', 'N', 100);
INSERT IGNORE INTO "@BXPWORKCENTER" ("Code", "Name", "U_BXPBinLocation", "U_BXPIsActive") VALUES ('WC1', 'Lathe', 1, 'Y'), ('WC2', 'Drill', NULL, 'Y');
INSERT IGNORE INTO "OWOR" ("DocEntry", "DocNum", "ItemCode", "Status", "U_BXPBxID", "PlannedQty", "Warehouse", "DueDate", "StartDate") VALUES
  (1, 101, 'P1', 'R', 'PO1', 10, '01', CURDATE() + INTERVAL 5 DAY, CURDATE());
INSERT IGNORE INTO "WOR1" ("DocEntry", "LineNum", "VisOrder", "ItemCode", "U_BXPRowTy", "U_BXPBxID", "BaseQuantity", "PlannedQty", "IssuedQty", "Warehouse", "U_BXPCompletedQuantity", "U_BXPRejectedQuantity") VALUES
  (1, 0, 0, 'M1', 0, 'L10', 2, 20, 0, '01', 0, 0), (1, 1, 1, 'OP1', 2, 'OPA', 1, 10, 0, NULL, 0, 0), (1, 2, 2, 'M2', 0, 'L12', 1, 10, 0, '01', 0, 0);
INSERT IGNORE INTO "@BXPPRODUCTIONORDEROPERATION" ("Code", "Name", "U_BXPProductionOrderDocEntry", "U_BXPProductionOrderDocNum", "U_BXPMainProductCode",
  "U_BXPOperationCode", "U_BXPOperationName", "U_BXPPlannedQuantity", "U_BXPIsCompleted", "U_BXPJobTimeInSeconds") VALUES
  ('OPA', 'OPA', 1, 101, 'P1', 'OP1', 'Turning', 10, 'N', 60);
INSERT IGNORE INTO "@BXPPDCBOOKING" ("Code", "Name", "U_BXPEmpID", "U_BXPPstCd", "U_BXPPstDt", "U_BXPPstTm", "U_BXPPrODE", "U_BXPProductionOrderDocNum",
  "U_BXPProductionOrderDocLine", "U_BXPPrOOI", "U_BXPOpCod", "U_BXPWCent", "U_BXPCompletedQuantity", "U_BXPRejectedQuantity", "U_BXPIsUnd") VALUES
  ('1', '1', 8, 137, CURDATE() - INTERVAL 1 DAY, 600, 1, 101, 1, 'OPA', 'OP1', 'WC1', 0, 0, 'N');
-- operation start: OPA needs feature F1 (WC1 has it) and an employee (no feature) and is a PDC milestone; employee 7 set up OPA on WC1 yesterday
-- 08:00 and started the job at 09:00; employee 11 set up OPA on WC2; the start and selection queries of the terminal
UPDATE "WOR1" SET "U_BXPMilestoneType" = 12 WHERE "DocEntry" = 1 AND "LineNum" = 1;
INSERT IGNORE INTO "@BXPWORKCENTERFEATURES" ("Code", "Name", "U_BXPWorkCenter", "U_BXPFeature") VALUES ('1', '1', 'WC1', 'F1'), ('2', '2', 'WC2', 'F2');
INSERT IGNORE INTO "@BXPPRODUCTIONORDEROPERATIONRESOURCEREQUIREMENTS" ("Code", "Name", "U_BXPProductionOrderOperationID", "U_BXPResourceType", "U_BXPFeature", "U_BXPPreferredWorkCenter",
  "U_BXPProductionOrderDocEntry", "U_BXPProductionOrderDocLine") VALUES ('R1', 'R1', 'OPA', 33, 'F1', 'WC1', 1, 1), ('R2', 'R2', 'OPA', 9, NULL, NULL, 1, 1);
INSERT IGNORE INTO "@BXPPDCBOOKING" ("Code", "Name", "U_BXPEmpID", "U_BXPPstCd", "U_BXPPstDt", "U_BXPPstTm", "U_BXPPrODE", "U_BXPProductionOrderDocNum",
  "U_BXPProductionOrderDocLine", "U_BXPPrOOI", "U_BXPOpCod", "U_BXPWCent", "U_BXPCompletedQuantity", "U_BXPRejectedQuantity", "U_BXPIsUnd") VALUES
  ('2', '2', 7, 73, CURDATE() - INTERVAL 1 DAY, 800, 1, 101, 1, 'OPA', 'OP1', 'WC1', 0, 0, 'N'),
  ('3', '3', 7, 66, CURDATE() - INTERVAL 1 DAY, 900, 1, 101, 1, 'OPA', 'OP1', 'WC1', 0, 0, 'N'),
  ('4', '4', 11, 73, CURDATE() - INTERVAL 1 DAY, 1000, 1, 101, 1, 'OPA', 'OP1', 'WC2', 0, 0, 'N');
INSERT IGNORE INTO "OUQR" ("IntrnalKey", "QCategory", "QName", "QString", "QType") VALUES
  (5, 1, 'bxtc_pdc_start_operation', 'SELECT ''W'', ''Setup of '' || [%2] || '' by '' || "LastName" FROM "OHEM" WHERE "empID" = [%1] AND [%3] = 1', 'R'),
  (6, 1, 'bxtc_pdc_production_operation_selection', 'SELECT ''E'', ''Too many operations: '' || [%2] FROM "OHEM" WHERE "empID" = [%1] AND "U_BXPMaximumParallelOperations" < 2 AND [%2] LIKE ''%,%''', 'R');
INSERT IGNORE INTO "@BXPRESOURCEFEATURE" ("Code", "Name") VALUES ('F1', 'Turning'), ('F2', 'Drilling');
-- stock: batches of M1 (B1 in bins 01-A1 and 01-A2, B2 in warehouse 02, B3 used up), serial numbers of M2 (S-002
-- allocated to a document line), M1 on hand per bin
INSERT IGNORE INTO "OIBT" ("ItemCode", "BatchNumber", "Warehouse", "Quantity") VALUES
  ('M1', 'B1', '01', 50), ('M1', 'B2', '02', 40), ('M1', 'B3', '01', 0);
INSERT IGNORE INTO "OBBQ" ("ItemCode", "DistNumber", "WhsCode", "BinAbs", "OnHandQty") VALUES ('M1', 'B1', '01', 1, 30), ('M1', 'B1', '01', 2, 20);
INSERT IGNORE INTO "OIBQ" ("ItemCode", "WhsCode", "BinAbs", "OnHandQty") VALUES ('M1', '01', 1, 30), ('M1', '01', 2, 20);
INSERT IGNORE INTO "OSRI" ("InternalSerialNumber", "ItemCode", "Status", "WarehouseCode")
  SELECT 'S-001', 'M2', 0, '01' FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM "OSRI" WHERE "InternalSerialNumber" = 'S-001');
INSERT IGNORE INTO "OSRI" ("InternalSerialNumber", "ItemCode", "Status", "WarehouseCode")
  SELECT 'S-002', 'M2', 0, '01' FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM "OSRI" WHERE "InternalSerialNumber" = 'S-002');
INSERT IGNORE INTO "OSBQ" ("ItemCode", "DistNumber", "WhsCode", "BinAbs", "OnHandQty") VALUES ('M2', 'S-001', '01', 2, 1);
INSERT INTO "SRI1" ("ItemCode", "IntrSerial", "WhsCode", "BaseType", "BaseEntry", "BaseLinNum", "Direction")
  SELECT 'M2', 'S-002', '01', 202, 9, 0, 2 FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM "SRI1" WHERE "IntrSerial" = 'S-002');
-- job completion: employee 10, the quantity check, duration factor and default value queries of the terminal
INSERT IGNORE INTO "OHEM" ("empID", "FirstName", "LastName", "Department", "Active", "U_BXPPinCode", "U_BXPMaximumParallelOperations") VALUES
  (10, 'Dora', 'Eck', 1, 'Y', '4321', 2);
INSERT IGNORE INTO "OUQR" ("IntrnalKey", "QCategory", "QName", "QString", "QType") VALUES
  (7, 1, 'bxtc_pdc_job_quantities', 'SELECT ''W'', ''Only '' || CAST(w."PlannedQty" - w."U_BXPCompletedQuantity" AS INT) || '' open'' FROM "WOR1" w
  WHERE CONCAT(w."DocEntry", ''-'', w."LineNum") = [%2] AND [%3] + [%4] > w."PlannedQty" - w."U_BXPCompletedQuantity"', 'R'),
  (8, 1, 'bxtc_pdc_multiple_pdc_person_duration_factor', 'SELECT w."Code", CAST(CASE WHEN e."U_BXPMaximumParallelOperations" > 1 THEN 0.5 ELSE 1 END AS DECIMAL(10,2))
  FROM "@BXPWORKCENTER" w JOIN "OHEM" e ON e."empID" = [%1] WHERE INSTR([%3], w."Code") > 0 ORDER BY w."Code"', 'R'),
  (9, 1, 'bxtc_pdc_job_completion_default_value', 'SELECT ''W'', "U_BXPWorkCenter" FROM "@BXPPDCTERMINALCONFIGURATION" WHERE "Code" = [%0]', 'R');
-- the released order 2 (product P1) whose operation OPB employee 10 completes
INSERT IGNORE INTO "OWOR" ("DocEntry", "DocNum", "ItemCode", "Status", "U_BXPBxID", "PlannedQty", "Warehouse", "DueDate", "StartDate") VALUES
  (2, 102, 'P1', 'R', 'PO2', 10, '01', CURDATE() + INTERVAL 5 DAY, CURDATE());
INSERT IGNORE INTO "WOR1" ("DocEntry", "LineNum", "VisOrder", "ItemCode", "U_BXPRowTy", "U_BXPBxID", "BaseQuantity", "PlannedQty", "IssuedQty", "Warehouse", "U_BXPCompletedQuantity", "U_BXPRejectedQuantity") VALUES
  (2, 0, 0, 'M1', 0, 'L20', 2, 20, 0, '01', 0, 0), (2, 1, 1, 'OP1', 2, 'OPB', 1, 10, 0, NULL, 0, 0);
INSERT IGNORE INTO "@BXPPRODUCTIONORDEROPERATION" ("Code", "Name", "U_BXPProductionOrderDocEntry", "U_BXPProductionOrderDocNum", "U_BXPMainProductCode",
  "U_BXPOperationCode", "U_BXPOperationName", "U_BXPPlannedQuantity", "U_BXPIsCompleted", "U_BXPJobTimeInSeconds") VALUES
  ('OPB', 'OPB', 2, 102, 'P1', 'OP1', 'Turning', 10, 'N', 60);
-- materials and products: the released order 3 (product P1, milestone group G1, a work-center operation milestone)
-- whose operation OPC takes M1 (manufacturing region) and M2 (scrap, issued by hand) but not the component M1 of
-- the group, nor M1 of group G2, and yields 2 of the work in progress W1 a piece (products plan negative quantities)
INSERT IGNORE INTO "OITM" ("ItemCode", "ItemName", "InvntryUom", "ManageBatchNumbers", "ManageSerialNumbers", "InventoryItem", "ItemsGroupCode") VALUES
  ('W1', 'Turned blank', 'pcs', 'N', 'N', 'Y', 101);
INSERT IGNORE INTO "OWOR" ("DocEntry", "DocNum", "ItemCode", "Status", "U_BXPBxID", "PlannedQty", "Warehouse", "DueDate", "StartDate", "U_BXPMilestoneGroup", "U_BXPMilestoneType") VALUES
  (3, 103, 'P1', 'R', 'PO3', 10, '01', CURDATE() + INTERVAL 5 DAY, CURDATE(), 'G1', '21');
INSERT IGNORE INTO "WOR1" ("DocEntry", "LineNum", "VisOrder", "ItemCode", "U_BXPRowTy", "U_BXPBxID", "BaseQuantity", "PlannedQty", "IssuedQty", "Warehouse",
  "U_BXPMilestoneGroup", "U_BXPMilestoneType", "U_BXPCompletedQuantity", "U_BXPRejectedQuantity") VALUES
  (3, 0, 0, 'M1', 0, 'L30', 2, 20, 6, '01', 'G1', 5, 0, 0), (3, 1, 1, 'M2', 1, 'L31', 1, 10, 0, '02', 'G1', 17, 0, 0),
  (3, 2, 2, 'M1', 0, 'L32', 1, 10, 0, '01', 'G1', 1, 0, 0), (3, 3, 3, 'M1', 0, 'L33', 1, 10, 0, '01', 'G2', 5, 0, 0),
  (3, 4, 4, 'OP1', 2, 'OPC', 1, 10, 0, NULL, 'G1', 12, 0, 0), (3, 5, 5, 'W1', 71, 'L35', -2, -20, 0, '01', 'G1', 12, 0, 0);
INSERT IGNORE INTO "@BXPPRODUCTIONORDEROPERATION" ("Code", "Name", "U_BXPProductionOrderDocEntry", "U_BXPProductionOrderDocNum", "U_BXPMainProductCode",
  "U_BXPOperationCode", "U_BXPOperationName", "U_BXPPlannedQuantity", "U_BXPIsCompleted", "U_BXPJobTimeInSeconds") VALUES
  ('OPC', 'OPC', 3, 103, 'P1', 'OP1', 'Turning', 10, 'N', 60);
