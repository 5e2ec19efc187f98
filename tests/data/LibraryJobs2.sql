-- Rows of LibraryJobs2Tests (library jobs L21-L40).
INSERT INTO "@BXPREASONCODES" ("Code", "Name") VALUES ('R1', 'No material');
INSERT INTO "OITB" ("Number", "GroupName") VALUES (100, 'Operations'), (101, 'Parts');
INSERT INTO "OITM" ("ItemCode", "ItemName", "ItemsGroupCode", "PrchseItem", "Phantom") VALUES
  ('P1', 'Product 1', 101, 'N', 'N'), ('P2', 'Product 2', 101, 'N', 'N'), ('P9', 'Product 9', 101, 'N', 'N'),
  ('PH', 'Phantom', 101, 'N', 'Y'), ('M1', 'Material 1', 101, 'Y', 'N'), ('M2', 'Material 2', 101, 'Y', 'N'),
  ('OP1', 'Operation 1', 100, 'N', 'N'), ('OP2', 'Operation 2', 100, 'N', 'N');
-- orders 1 (released, operations OPA and OPB), 2 (closed), 3 (planned), 4 (closed, no lines)
INSERT INTO "OWOR" ("DocEntry", "DocNum", "ItemCode", "Status", "U_BXPBxID", "PlannedQty") VALUES
  (1, 11, 'P1', 'R', 'PO1', 10), (2, 12, 'P1', 'L', 'PO2', 5), (3, 13, 'P2', 'P', 'PO3', 1), (4, 14, 'P9', 'L', 'PO4', 1);
INSERT INTO "WOR1" ("DocEntry", "LineNum", "VisOrder", "ItemCode", "U_BXPRowTy", "U_BXPBxID", "PlannedQty", "IssuedQty") VALUES
  (1, 0, 0, 'M1', 0, 'L10', 20, 5), (1, 1, 1, 'OP1', 2, 'OPA', 1, 0), (1, 2, 2, 'OP2', 2, 'OPB', 1, 0),
  (2, 0, 0, 'M1', 0, 'L20', 9, 0), (3, 0, 0, 'M1', 0, 'L30', 2, 0);
INSERT INTO "@BXPPRODUCTIONORDEROPERATION" ("Code", "Name", "U_BXPProductionOrderDocEntry", "U_BXPProductionOrderDocNum", "U_BXPMainProductCode", "U_BXPOperationCode") VALUES
  ('OPA', 'OPA', 1, 11, 'P1', 'OP1'), ('OPB', 'OPB', 1, 11, 'P1', 'OP2');
INSERT INTO "@BXPPRODUCTIONORDEROPERATIONRESOURCEREQUIREMENTS" ("Code", "Name", "U_BXPProductionOrderOperationID", "U_BXPResourceType") VALUES
  ('R1', 'R1', 'OPA', 33);
INSERT INTO "@BXPPRODUCTIONORDEROPERATIONSUPPLIERS" ("Code", "Name", "U_BXPProductionOrderOperationID", "U_BXPSupplierCode") VALUES
  ('S1', 'S1', 'OPB', 'V1');
-- trees: P1 = 2 M1, 3 PH (phantom: per 2 of it 4 M2), operation OP1 (tree operation TOP1)
INSERT INTO "OITT" ("Code", "Quantity", "TreeType") VALUES ('P1', 1, 'P'), ('PH', 2, 'P');
INSERT INTO "ITT1" ("Father", "LineNum", "Code", "Quantity", "U_BXPRowType", "U_BXPBxID", "IssueMethod", "Type") VALUES
  ('P1', 0, 'M1', 2, 0, 'B0', 'M', 4), ('P1', 1, 'PH', 3, 0, 'B1', 'M', 4), ('P1', 2, 'OP1', 1, 2, 'TOP1', 'M', 4),
  ('PH', 0, 'M2', 4, 0, 'B9', 'M', 4);
INSERT INTO "@BXPPRODTREEOPER" ("Code", "Name", "U_BXPMainProductCode", "U_BXPOperationCode") VALUES ('TOP1', 'TOP1', 'P1', 'OP1');
INSERT INTO "@BXPPRODTREEREQU" ("Code", "Name", "U_BXPBoMOI", "U_BXPResourceType") VALUES ('TR1', 'TR1', 'TOP1', 33);
-- manufacturing operation of OP1
INSERT INTO "@BXPMANUFACTURINGOPERATION" ("Code", "Name", "U_BXPOperationCode", "U_BXPJobTimeInSeconds") VALUES ('MO1', 'OP1', 'OP1', 60);
-- terminal T1 and the extended configuration of employee 7 (on WC1 and anywhere)
INSERT INTO "@BXPPDCTERMINALCONFIGURATION" ("Code", "Name", "U_BXPWorkCenter", "U_BXPSimpleJobCompletion") VALUES ('T1', 'T1', 'WC1', 'Y');
INSERT INTO "@BXPPDCEXTENDEDCONFIGURATION" ("Code", "U_BXPEmployeeID", "U_BXPWorkCenter", "U_BXPRejectedQuantity") VALUES
  ('E1', 7, 'WC1', 'N'), ('E2', 7, NULL, 'Y');
UPDATE "OWOR" SET "DueDate" = CASE "DocEntry" WHEN 1 THEN '2026-03-20' WHEN 2 THEN '2026-03-10' ELSE '2026-03-15' END;
-- bookings on operation OPA at WC1: a material stock request (3) after a quantity booking (6), and an undone later one
INSERT INTO "@BXPPDCBOOKING" ("Code", "U_BXPEmpID", "U_BXPWCent", "U_BXPPrOOI", "U_BXPPrODE", "U_BXPPstCd", "U_BXPIsUnd", "U_BXPPstDt", "U_BXPPstTm") VALUES
  ('1', 7, 'WC1', 'OPA', 1, 6, 'N', '2026-03-02', 800), ('2', 7, 'WC1', 'OPA', 1, 3, 'N', '2026-03-02', 900),
  ('3', 7, 'WC1', 'OPA', 1, 5, 'Y', '2026-03-02', 1000);
