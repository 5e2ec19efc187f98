-- Stand-in for what SAP HANA has and MariaDB lacks, as far as the code uses it; loaded after db/schema.sql.

-- HANA's catalogue view of the tables, read to check whether a table exists
CREATE OR REPLACE VIEW "M_TABLES" AS
  SELECT TABLE_SCHEMA AS "SCHEMA_NAME", TABLE_NAME AS "TABLE_NAME"
  FROM information_schema.TABLES
  WHERE TABLE_SCHEMA = DATABASE();

-- the current date and time, as the SQL text writes it
CREATE OR REPLACE FUNCTION "GETDATE"() RETURNS DATETIME RETURN NOW();
