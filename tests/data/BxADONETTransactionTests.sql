-- Script of BxADONETTransactionTests: batches separated by GO; a note, an error, and rows with a placeholder.
INSERT INTO "@HBTESTITEMS" ("Code", "Name") VALUES ('S1', %NAME);
GO
DROP TABLE IF EXISTS "HBNOTHERE";
GO
INSERT INTO "HBNOTHERE2" ("Code") VALUES ('x');
GO
INSERT INTO "@HBTESTITEMS" ("Code", "Name") VALUES ('S2', %NAME);
