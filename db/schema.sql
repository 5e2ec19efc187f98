-- The company database: the SAP Business One tables, the add-on's user tables ("@BXP...") and the PMX tables
-- that the code reads and writes, in MariaDB (sql_mode MSSQL: double-quoted names), with the rows a job needs to run.

-- The data-access framework's own tables: the code sequence (Code fields of user tables) and the audit trail of writes.
CREATE TABLE "BX_SEQUENCE" (
  "Name" NVARCHAR(20) NOT NULL,
  "LastNumber" BIGINT NOT NULL,
  PRIMARY KEY ("Name")
);
CREATE TABLE "BX_AUDIT" (
  "Id" BIGINT NOT NULL AUTO_INCREMENT,
  "TableName" NVARCHAR(100) NOT NULL,
  "RowKey" NVARCHAR(100),
  "Action" NVARCHAR(1) NOT NULL,
  "UserName" NVARCHAR(100),
  "LogDate" DATETIME NOT NULL,
  PRIMARY KEY ("Id")
);
