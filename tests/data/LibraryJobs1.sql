-- Rows of the library jobs L01-L20 (tests/LibraryJobs1Tests.cs).
-- L01/L03: configuration values; the company's decimals and default warehouse
INSERT INTO "@BXPCONFIGURATION" ("Code", "Name", "U_BXPValue") VALUES ('L1CFG', 'L1CFG', '7'), ('L1FLAG', 'L1FLAG', 'N');
UPDATE "OADM" SET "QtyDec" = 5, "SumDec" = 1, "MeasureDec" = 6, "DfltWhs" = 'L1W';
-- L02/L10: time units
INSERT INTO "@BXPTIMEUNITS" ("Code", "Name", "U_BXPTimeInSeconds") VALUES ('L1S', 'second', 1), ('L1M', 'minute', 60), ('L1H', 'hour', 3600);
-- L04: a PDC booking with a bin-location row, a bin-location row of no booking; a capacity segment before the migration
INSERT INTO "@BXPPDCBOOKING" ("Code", "Name") VALUES ('L1B1', 'L1B1');
INSERT INTO "@BXPPDCBINLOCATION" ("Code", "Name", "U_BXPBookingCode") VALUES ('L1BL1', 'L1BL1', 'L1B1'), ('L1BL2', 'L1BL2', 'L1GONE');
INSERT INTO "@BXPRESCAPSEG" ("Code", "Name", "U_BXPResourceType", "U_BXPProductiveRatio") VALUES ('L1MIG', 'L1MIG', 0, NULL);
-- L08: user queries as customer hooks
INSERT INTO "OUQR" ("IntrnalKey", "QCategory", "QName", "QString") VALUES
  (9101, 1, 'L1Check', 'SELECT CASE WHEN [%ITEM] = ''L1A'' THEN ''Y'' ELSE ''N'' END AS "Ok"'),
  (9102, 1, 'L1Refuse', 'SIGNAL SQLSTATE ''45000'' SET MESSAGE_TEXT = ''[%ITEM] refused'''),
  (9103, 1, 'L1Mobile', 'SELECT [%0] AS "WorkCenter", [%1] AS "Qty" FROM DUAL WHERE [%0] = ''W1''');
-- L09-L13: items L1I1 (batches) of group 901 and L1I2 (serial numbers) of group 902, the operation item L1OP1 of group
-- 901, their stock in warehouses L1W and L1W2, a bin of L1W, price lists 901 (base), 902 (derived, rounding to 5.25 in
-- USD) and 903 (rounding to whole 3, no decimal digits), a supplier linked to a customer
INSERT INTO "OITB" ("Number", "GroupName") VALUES (901, 'L1 parts'), (902, 'L1 serials');
INSERT INTO "OITM" ("ItemCode", "ItemName", "ItemsGroupCode", "SalesItemsPerUnit", "NumInBuy", "U_BXPItemsPerProductionUnit", "U_BXPItemRole")
  VALUES ('L1I1', 'Frame', 901, 12.5, 4, 0.4, 0), ('L1I2', 'Motor', 902, 1, 1, 1, 0), ('L1OP1', 'Welding', 901, 1, 1, 1, 1);
INSERT INTO "OWHS" ("WhsCode", "WarehouseCode") VALUES ('L1W', 'L1W'), ('L1W2', 'L1W2');
INSERT INTO "OITW" ("ItemCode", "WhsCode", "InStock") VALUES ('L1I1', 'L1W', 30), ('L1I1', 'L1W2', 5);
INSERT INTO "OIBT" ("ItemCode", "BatchNumber", "Warehouse", "Quantity") VALUES ('L1I1', 'B1', 'L1W', 20), ('L1I1', 'B2', 'L1W', 10), ('L1I1', 'B3', 'L1W2', 0);
INSERT INTO "IBT1" ("ItemCode", "BatchNum", "WhsCode", "BaseType", "BaseEntry", "BaseLinNum", "Direction", "Quantity")
  VALUES ('L1I1', 'B1', 'L1W', 202, 1, 0, 2, 3);
INSERT INTO "OBIN" ("AbsEntry", "BinLocationCode", "BarCode", "WarehouseCode") VALUES (9101, 'L1W-A1', '9101', 'L1W');
INSERT INTO "OIBQ" ("ItemCode", "WhsCode", "BinAbs", "OnHandQty") VALUES ('L1I1', 'L1W', 9101, 4);
INSERT INTO "OSRI" ("InternalSerialNumber", "ItemCode", "Status", "WarehouseCode") VALUES ('L1S1', 'L1I2', 0, 'L1W');
INSERT INTO "OPLN" ("PriceListNo", "PriceListName", "BasePriceList", "Factor", "RoundRule", "RndFrmtInt", "RndFrmtDec", "PrimCurr")
  VALUES (901, 'L1 base', 901, 1, NULL, NULL, NULL, NULL), (902, 'L1 sales', 901, 1.2, 'U', 5, 25, 'USD'), (903, 'L1 whole', 903, 1, 'U', 3, 0, 'USD');
INSERT INTO "ITM1" ("ItemCode", "PriceList", "Price", "Currency", "Ovrwritten") VALUES ('L1I1', 902, 19.9, 'USD', 'Y');
INSERT INTO "OCRD" ("CardCode", "CardName", "ConnBP") VALUES ('L1V', 'L1 supplier', 'L1C'), ('L1C', 'L1 customer', NULL);
-- L11: the customer buys from price list 902; its sales order 9101 of L1I1 and L1I2
UPDATE "OCRD" SET "ListNum" = 902 WHERE "CardCode" = 'L1C';
INSERT INTO "ORDR" ("DocEntry", "DocNum") VALUES (9101, 9101);
INSERT INTO "RDR1" ("DocEntry", "LineNum", "ItemCode", "Price") VALUES (9101, 0, 'L1I1', 10), (9101, 1, 'L1I2', 20);
-- L14: an employee; L15: work centers L1WC1 (welding) and L1WC3 (inactive, welding) besides the one the test adds
INSERT INTO "OHEM" ("empID", "FirstName", "LastName", "Active") VALUES (9101, 'Ann', 'Lee', 'Y');
INSERT INTO "@BXPWORKCENTER" ("Code", "Name", "U_BXPIsActive") VALUES ('L1WC1', 'Welding 1', 'Y'), ('L1WC3', 'Welding 3', 'N');
INSERT INTO "@BXPWORKCENTERFEATURES" ("Code", "U_BXPFeature", "U_BXPWorkCenter") VALUES ('L1WCF1', 'L1WELD', 'L1WC1'), ('L1WCF3', 'L1WELD', 'L1WC3');
-- L16/L17: day type L1WD used by shift plan L1SP on two days of 2024; plan L1SP used by work center L1WC1; holidays
INSERT INTO "@BXPSHIFTDAYTYPE" ("Code", "Name") VALUES ('L1WD', 'L1 workday');
INSERT INTO "@BXPSHIFTPLAN" ("Code", "Name") VALUES ('L1SP', 'L1 plan');
INSERT INTO "@BXPSHIFTPLANDAY" ("Code", "Name", "U_BXPShiftPlan", "U_BXPDate", "U_BXPShiftDayType") VALUES
  ('L1D1', 'L1D1', 'L1SP', '2024-03-04', 'L1WD'), ('L1D2', 'L1D2', 'L1SP', '2024-03-05', 'L1WD');
UPDATE "@BXPWORKCENTER" SET "U_BXPShiftModel" = 'L1SP' WHERE "Code" = 'L1WC1';
INSERT INTO "HLD1" ("HldCode", "StrDate", "EndDate", "Rmrks") VALUES ('L1HLD', '2024-12-24', '2024-12-26', 'Christmas'),
  ('L1HLD', '2024-05-01', '2024-05-01', 'May Day'), ('L1OTHER', '2024-05-01', '2024-05-01', 'May Day');
-- L18: the shifts of day type L1WD (06:00-14:00, 14:00-22:00)
INSERT INTO "@BXPSHIFT" ("Code", "U_BXPShift", "U_BXPShiftDayType", "U_BXPFromTime", "U_BXPToTime", "U_BXPIsProductive", "U_BXPProductiveRatio")
  VALUES ('L1SE', 'Early', 'L1WD', 600, 1400, 'Y', 1), ('L1SL', 'Late', 'L1WD', 1400, 2200, 'Y', 1);
-- L20: the missing-capacity report of production order 9101 before the new one
INSERT INTO "@BXPMISSINGCAPACITYREPORT" ("Code", "Name", "U_BXPProductCode", "U_BXPProductionOrderDocEntry") VALUES ('L1MCR0', 'L1MCR0', 'L1I1', 9101);
INSERT INTO "@BXPMISSINGCAPACITYINFO" ("Code", "Name", "U_BXPDocEntry", "U_BXPMissingCapacityCode") VALUES ('L1MCI0', 'L1MCI0', 9101, 'L1MCR0');
