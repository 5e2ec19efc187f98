-- Rows of TxBOTransactionsTests (loaded before each test, so INSERT IGNORE): user queries, layouts, configuration
-- values the query reads, the customization of two mobile programs.
INSERT IGNORE INTO "OQCN" ("CategoryId", "CatName") VALUES (1, 'BxTCPDC');
INSERT IGNORE INTO "OUQR" ("IntrnalKey", "QCategory", "QName", "QString", "QType") VALUES
  (1, 1, 'bxtc_pdc_test_values', 'SELECT TOP 2 "Code", CAST("U_BXPValue" AS DECIMAL(10,2)) AS "Qty", ISNULL("Name", ''-'') AS "Name", $When AS "When", $Emp AS "Emp" FROM "@BXPCONFIGURATION" WHERE "Code" LIKE ''HH%'' AND "Code" >= $From AND ISNULL("Name", '''') <> $EmpName ORDER BY "Code"', 'R'),
  (2, 1, 'BXPPSMobilePDC_Labels', 'SELECT 1', 'R'),
  (3, 1, 'BXPPSMobilePDC_Monitor', 'SELECT 1', 'R'),
  (4, 1, 'BXPPSMobilePDCX', 'SELECT 1', 'R'),
  (5, 1, 'Other_BXPPSMobilePDC_', 'SELECT 1', 'R');
INSERT IGNORE INTO "@BXPCONFIGURATION" ("Code", "Name", "U_BXPValue") VALUES
  ('HHT1', 'O''Brien', '1.5'), ('HHT2', NULL, '2'), ('HHT3', 'Smith', '3.25'), ('HHT4', 'Jones', '4'), ('HHA0', 'Early', '0');
INSERT IGNORE INTO "RDOC" ("DocCode", "DocName") VALUES ('RCRI0001', 'Operation label');
INSERT IGNORE INTO "@BXPCUSTOMIZATIONFIELDS" ("Code", "Name", "U_BXPModule", "U_BXPScreen", "U_BXPLabel", "U_BXPFieldName",
  "U_BXPFieldType", "U_BXPFieldDisplayType", "U_BXPFolderName", "U_BXPOnExternalForm", "U_BXPVisible", "U_BXPReadOnly",
  "U_BXPDataRepeater", "U_BXPProtected") VALUES
  ('2', '2', 'BXPPSMobilePDC', 'Operation', 'Batch', 'U_Batch', 'Text', 'Edit', 'Main', 'N', 'Y', 'Y', 'N', 'N'),
  ('1', '1', 'BXPPSMobilePDC', 'Login', 'Shift', 'U_Shift', 'Numeric', 'Combo', NULL, 'Y', 'N', 'N', 'Y', 'Y'),
  ('3', '3', 'OtherProgram', 'Login', 'Other', 'U_Other', 'Text', 'Edit', NULL, 'N', 'Y', 'N', 'N', 'N');
INSERT IGNORE INTO "@BXPCUSTSORTINGMETHODDEFINITIONS" ("Code", "Name", "U_BXPModule", "U_BXPScreen", "U_BXPDataRepeater",
  "U_BXPIndex", "U_BXPDescription", "U_BXPField1", "U_BXPField2", "U_BXPField3", "U_BXPField4", "U_BXPMode") VALUES
  ('1', '1', 'BXPPSMobilePDC', 'Operations', 'OperationList', 2, 'By due date', 'DueDate', NULL, NULL, NULL, 1),
  ('2', '2', 'BXPPSMobilePDC', 'Operations', 'OperationList', 1, 'By product', 'ProductCode', 'DueDate', NULL, NULL, 0),
  ('3', '3', 'OtherProgram', 'Operations', 'OperationList', 1, 'Other', 'Code', NULL, NULL, NULL, 0);
