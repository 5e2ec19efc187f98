-- Rows of DALProductionTests: items, production orders 1 (released, two operations), 2 (closed) and 3 (planned, no
-- operations) with lines, operations, requirements, suppliers and allocations; trees P1, P2, Q1 with a tree operation;
-- manufacturing operations of the items OP1 and OP2 with requirements and parameters.
INSERT INTO "OITB" ("Number", "GroupName") VALUES (100, 'Operations'), (101, 'Parts');
INSERT INTO "OITM" ("ItemCode", "ItemName", "ItemsGroupCode", "PrchseItem", "DefaultWarehouse") VALUES
  ('P1', 'Product 1', 100, 'N', NULL), ('P2', 'Product 2', 101, 'N', NULL), ('Q1', 'Product Q', 100, 'N', NULL),
  ('M1', 'Material 1', 101, 'Y', NULL), ('OP1', 'Operation 1', 100, 'Y', NULL), ('OP2', 'Operation 2', 100, 'N', '02');

INSERT INTO "OWOR" ("DocEntry", "DocNum", "ItemCode", "Status", "Project", "U_BXPBxID", "PlannedQty", "U_BXPForceReallocation") VALUES
  (1, 11, 'P1', 'R', 'PRJ', 'PO1', 10, NULL), (2, 12, 'P1', 'L', NULL, 'PO2', 5, 'Y'), (3, 13, 'P2', 'P', NULL, 'PO3', 1, NULL);
INSERT INTO "WOR1" ("DocEntry", "LineNum", "VisOrder", "ItemCode", "U_BXPRowTy", "U_BXPBxID", "PlannedQty", "IssuedQty", "U_BXPDueDate", "U_BXPManualPlanning") VALUES
  (1, 0, 0, 'M1', 0, 'L10', 20, 5, '2026-03-10', 'Y'), (1, 1, 1, 'OP1', 2, 'OPA', 1, 0, '2026-03-11', NULL),
  (1, 2, 2, 'OP2', 2, 'OPB', 1, 0, '2026-03-12', NULL), (1, 3, 3, 'M1', 0, 'L13', 4, 4, '2026-03-13', NULL),
  (2, 0, 0, 'M1', 0, 'L20', 9, 0, '2026-03-01', 'Y'), (3, 0, 0, 'M1', 0, 'L30', 2, 0, '2026-03-09', NULL);
INSERT INTO "@BXPPRODUCTIONORDEROPERATION" ("Code", "Name", "U_BXPProductionOrderDocEntry", "U_BXPMainProductCode") VALUES
  ('OPA', 'OPA', 1, 'P1'), ('OPB', 'OPB', 1, 'P1');
INSERT INTO "@BXPPRODUCTIONORDEROPERATIONRESOURCEREQUIREMENTS" ("Code", "Name", "U_BXPProductionOrderOperationID", "U_BXPResourceType") VALUES
  ('R1', 'R1', 'OPA', 33);
INSERT INTO "@BXPPRODUCTIONORDEROPERATIONSUPPLIERS" ("Code", "Name", "U_BXPProductionOrderOperationID", "U_BXPSupplierCode") VALUES
  ('S1', 'S1', 'OPB', 'V1');
INSERT INTO "@BXPRESALLOCATION" ("Code", "Name", "U_BXPProductionOrderDocNum", "U_BXPDateFrom", "U_BXPTimeFrom", "U_BXPDateTo", "U_BXPTimeTo") VALUES
  ('A1', 'A1', 11, '2026-03-02', 800, '2026-03-02', 1200), ('A2', 'A2', 11, '2026-03-01', 1400, '2026-03-05', 930);

INSERT INTO "OITT" ("Code", "Quantity", "TreeType") VALUES ('P1', 1, 'P'), ('P2', 1, 'P'), ('Q1', 1, 'P');
INSERT INTO "ITT1" ("Father", "LineNum", "Code", "Quantity", "U_BXPRowType", "U_BXPBxID", "IssueMethod") VALUES
  ('P1', 0, 'M1', 2, 0, 'B0', 'M'), ('P1', 1, 'OP1', 1, 2, 'TOP1', 'M'), ('P2', 0, 'M1', 3, 0, 'B20', 'M');
INSERT INTO "@BXPPRODTREEOPER" ("Code", "Name", "U_BXPMainProductCode", "U_BXPOperationCode") VALUES
  ('TOP1', 'TOP1', 'P1', 'OP1'), ('TOP9', 'TOP9', 'P2', 'OP2');
INSERT INTO "@BXPPRODTREEREQU" ("Code", "Name", "U_BXPBoMOI", "U_BXPResourceType") VALUES ('TR1', 'TR1', 'TOP1', 33), ('TR9', 'TR9', 'TOP9', 33);
INSERT INTO "@BXPPRODTREEOPSU" ("Code", "Name", "U_BXPBoMOI", "U_BXPPlannedQuantity") VALUES ('TS1', 'TS1', 'TOP1', 3), ('TS9', 'TS9', 'TOP9', 1);
INSERT INTO "@BXPPRODTREEOPERPAR" ("Code", "Name", "U_BXPPTOOI") VALUES ('TP9', 'TP9', 'TOP9');

INSERT INTO "@BXPMANUFACTURINGOPERATION" ("Code", "Name", "U_BXPOperationCode", "U_BXPJobTimeInSeconds") VALUES
  ('MO1', 'OP1', 'OP1', 60), ('MO2', 'OP2', 'OP2', 30);
INSERT INTO "@BXPOPERATIONRESOURCEREQUIREMENTS" ("Code", "Name", "U_BXPOperationCode", "U_BXPResourceType", "U_BXPFeature", "U_BXPIsMandatoryResource", "U_BXPPreferredWorkCenter") VALUES
  ('OR1', 'OR1', 'OP1', 6, 'EMPF', 'N', NULL), ('OR2', 'OR2', 'OP1', 33, 'F1', 'Y', 'WC1'), ('OR3', 'OR3', 'OP2', 33, 'F2', 'N', NULL);
INSERT INTO "@BXPMANUFACTURINGOPERATIONPARAMETERS" ("Code", "Name", "U_BXPOperationCode") VALUES ('MP2', 'MP2', 'OP2');
