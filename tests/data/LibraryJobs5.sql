-- Rows of LibraryJobs5Tests (library jobs L24, L26, L27, L30, L31, L33-L38).
INSERT INTO "OITB" ("Number", "GroupName") VALUES (100, 'Operations'), (101, 'Parts');
INSERT INTO "OITM" ("ItemCode", "ItemName", "ItemsGroupCode", "InventoryItem", "PrchseItem", "Phantom", "InvntryUom", "U_BXPItemRole") VALUES
  ('P5', 'Product 5', 101, 'Y', 'N', 'N', 'pc', 0), ('P6', 'Product 6', 101, 'Y', 'N', 'N', 'pc', 0), ('P7', 'Product 7', 101, 'Y', 'N', 'N', 'pc', 0),
  ('M1', 'Material 1', 101, 'Y', 'Y', 'N', 'pc', 0), ('M2', 'Material 2', 101, 'Y', 'Y', 'N', 'pc', 0),
  ('OP1', 'Operation 1', 100, 'N', 'N', 'N', 'h', 3);
INSERT INTO "@BXPMANUFACTURINGOPERATION" ("Code", "Name", "U_BXPOperationCode", "U_BXPJobTimeInSeconds") VALUES ('MO1', 'OP1', 'OP1', 7200);
-- L24: tree P7 with a material line whose row type was never set (69 = Unset)
INSERT INTO "OITT" ("Code", "Quantity", "TreeType") VALUES ('P7', 1, 'P');
INSERT INTO "ITT1" ("Father", "LineNum", "Code", "Quantity", "U_BXPRowType", "U_BXPBxID", "IssueMethod", "Type") VALUES
  ('P7', 0, 'M2', 4, 69, 'B70', 'M', 4);
INSERT INTO "@BXPOPERATIONRESOURCEREQUIREMENTS" ("Code", "Name", "U_BXPOperationCode", "U_BXPResourceType", "U_BXPFeature", "U_BXPPreferredWorkCenter", "U_BXPIsMandatoryResource") VALUES
  ('OR1', 'OR1', 'OP1', 33, 'F1', 'WC1', 'Y');
