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

-- BEGIN typed tables
-- The tables behind the typed tables of BxPPSDataSet: each TableName and ColumnName is the name below.
CREATE TABLE "@BXPABSENCEREASONS" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPReason" NVARCHAR(100),
  "Name" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPATTENDANCELOG" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPAction" NVARCHAR(1),
  "U_BXPAddedByAdministrator" NVARCHAR(1),
  "U_BXPAdminDate" DATETIME,
  "U_BXPAdminTime" INT,
  "U_BXPAdministratorUser" NVARCHAR(100),
  "U_BXPCanceled" NVARCHAR(1),
  "U_BXPEmployeeCardCode" NVARCHAR(100),
  "U_BXPEmployeeID" INT,
  "U_BXPErrorCode" NVARCHAR(254),
  "U_BXPErrorKind" NVARCHAR(254),
  "U_BXPErrorText" NVARCHAR(254),
  "U_BXPIntegritySignature" NVARCHAR(254),
  "Name" NVARCHAR(100),
  "U_BXPReasonCode" NVARCHAR(100),
  "U_BXPTimeStamp" NVARCHAR(100),
  "U_BXPTimeStampOriginal" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPCALCRESLINES" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPCalculationID" NVARCHAR(100),
  "U_BXPCurrency" NVARCHAR(100),
  "U_BXPDescription" NVARCHAR(254),
  "U_BXPError" NVARCHAR(254),
  "U_BXPIntermediateCost" NVARCHAR(100),
  "U_BXPLineID" NVARCHAR(100),
  "U_BXPLineNo" INT,
  "U_BXPLocalCurrency" NVARCHAR(100),
  "Name" NVARCHAR(100),
  "U_BXPNewPrice" DECIMAL(19,6),
  "U_BXPOldPrice" DECIMAL(19,6),
  "U_BXPPriceList" NVARCHAR(100),
  "U_BXPResult" DECIMAL(19,6),
  "U_BXPResultPerUnit" DECIMAL(19,6),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPCALCRESSTRUCTCOSTSCHEMA" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPCalculatonID" NVARCHAR(100),
  "U_BXPDescription" NVARCHAR(254),
  "U_BXPError" NVARCHAR(254),
  "U_BXPIntermadiateCost" NVARCHAR(100),
  "U_BXPLineID" NVARCHAR(100),
  "U_BXPLineNo" INT,
  "Name" NVARCHAR(100),
  "U_BXPResult" DECIMAL(19,6),
  "U_BXPStructureID" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPCALCRESSTRUCTCOSTTYPE" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPCalculationID" NVARCHAR(100),
  "U_BXPCostName" NVARCHAR(100),
  "U_BXPCostType" NVARCHAR(100),
  "U_BXPCycleAmount" DECIMAL(19,6),
  "U_BXPCycleCost" DECIMAL(19,6),
  "U_BXPFixAmount" DECIMAL(19,6),
  "U_BXPFixCost" DECIMAL(19,6),
  "U_BXPJobAmount" DECIMAL(19,6),
  "U_BXPJobCost" DECIMAL(19,6),
  "U_BXPManufacturingOperation" NVARCHAR(100),
  "Name" NVARCHAR(100),
  "U_BXPPrice" DECIMAL(19,6),
  "U_BXPPriceUoM" NVARCHAR(100),
  "U_BXPProductTree" NVARCHAR(100),
  "U_BXPProductTreeOperation" NVARCHAR(100),
  "U_BXPProductionOrder" INT,
  "U_BXPProductionOrderOperation" NVARCHAR(100),
  "U_BXPProfitCenter" NVARCHAR(100),
  "U_BXPQuantityAmount" DECIMAL(19,6),
  "U_BXPQuantityCost" DECIMAL(19,6),
  "U_BXPResourceFeature" NVARCHAR(100),
  "U_BXPSetupAmount" DECIMAL(19,6),
  "U_BXPSetupCost" DECIMAL(19,6),
  "U_BXPStructureID" NVARCHAR(100),
  "U_BXPTeardownAmount" DECIMAL(19,6),
  "U_BXPTeardownCost" DECIMAL(19,6),
  "U_BXPWorkCenter" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPCALCRESSTRUCTURE" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPByProductCost" DECIMAL(19,6),
  "U_BXPByProductPrice" DECIMAL(19,6),
  "U_BXPByProductQuantity" DECIMAL(19,6),
  "U_BXPCalculationID" NVARCHAR(100),
  "U_BXPCostSchema" NVARCHAR(100),
  "U_BXPCycleCost" DECIMAL(19,6),
  "U_BXPCycleCount" DECIMAL(19,6),
  "U_BXPError" NVARCHAR(254),
  "U_BXPFixCost" DECIMAL(19,6),
  "U_BXPHierarchy" INT,
  "U_BXPInhouseCost" DECIMAL(19,6),
  "U_BXPInhousePrice" DECIMAL(19,6),
  "U_BXPInhouseQuantity" DECIMAL(19,6),
  "U_BXPIsHeader" NVARCHAR(1),
  "U_BXPItemCode" NVARCHAR(100),
  "U_BXPJobCost" DECIMAL(19,6),
  "U_BXPJobTime" DECIMAL(19,6),
  "U_BXPMaterialCost" DECIMAL(19,6),
  "Name" NVARCHAR(100),
  "U_BXPOperationCost" DECIMAL(19,6),
  "U_BXPOutsourcedQuantity" DECIMAL(19,6),
  "U_BXPOutsourcingCost" DECIMAL(19,6),
  "U_BXPOutsourcingPrice" DECIMAL(19,6),
  "U_BXPPurchasedQuantity" DECIMAL(19,6),
  "U_BXPPurchasingCost" DECIMAL(19,6),
  "U_BXPPurchasingPrice" DECIMAL(19,6),
  "U_BXPQuantityCosts" DECIMAL(19,6),
  "U_BXPQuantityProduced" DECIMAL(19,6),
  "U_BXPRowType" INT,
  "U_BXPSetupCost" DECIMAL(19,6),
  "U_BXPSetupTime" DECIMAL(19,6),
  "U_BXPTeardownCost" DECIMAL(19,6),
  "U_BXPTeardownTime" DECIMAL(19,6),
  "U_BXPTimeUnit" NVARCHAR(100),
  "U_BXPTotalCost" DECIMAL(19,6),
  "U_BXPWorkCenterCode" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPCALCRESULTS" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPCalculationBaseQuantity" DECIMAL(19,6),
  "U_BXPCalculationType" INT,
  "U_BXPCostSchema" NVARCHAR(100),
  "U_BXPDate" DATETIME,
  "U_BXPError" NVARCHAR(254),
  "U_BXPItemCode" NVARCHAR(100),
  "U_BXPLinkedDocEntry" INT,
  "U_BXPLinkedDocLine" INT,
  "U_BXPLinkedDocType" INT,
  "Name" NVARCHAR(100),
  "U_BXPPriceSchema" NVARCHAR(100),
  "U_BXPProductionOrderDocNum" INT,
  "U_BXPQuantityProduced" DECIMAL(19,6),
  "U_BXPTime" INT,
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPCONSTRAINT" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPFirstCapacityDate" DATETIME,
  "U_BXPIsActive" NVARCHAR(100),
  "U_BXPLastCapacityDate" DATETIME,
  "Name" NVARCHAR(100),
  "U_BXPShiftModel" NVARCHAR(100),
  "U_BXPIsUnlimited" NVARCHAR(1),
  "U_BXPQuantity" DECIMAL(19,6),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPCONSTRAINTFEATURES" (
  "U_BXPConstraint" NVARCHAR(100),
  "U_BXPFeature" NVARCHAR(100),
  "Name" NVARCHAR(100)
);
CREATE TABLE "@BXPEMPLOYEEABSENCEINFORMATION" (
  "U_BXPEmpID" INT,
  "U_BXPFromDate" DATETIME,
  "U_BXPFromTime" INT,
  "U_BXPToDate" DATETIME,
  "U_BXPToTime" INT,
  "Name" NVARCHAR(100)
);
CREATE TABLE "@BXPEMPLOYEEFEATURES" (
  "U_BXPEmployeeResCode" NVARCHAR(100),
  "U_BXPFeature" NVARCHAR(100),
  "U_BXPIsActive" NVARCHAR(100),
  "Name" NVARCHAR(100)
);
CREATE TABLE "@BXPEMPRESOURCE" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPEmployeeID" INT,
  "U_BXPFirstCapacityDate" DATETIME,
  "U_BXPIsActive" NVARCHAR(100),
  "U_BXPLastCapacityDate" DATETIME,
  "Name" NVARCHAR(100),
  "U_BXPShiftModel" NVARCHAR(100),
  "U_BXPIsUnlimited" NVARCHAR(1),
  "U_BXPQuantity" DECIMAL(19,6),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPFPDAILYPLANCHANGELOG" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPChangeDate" DATETIME,
  "U_BXPChangeReasonCode" NVARCHAR(100),
  "U_BXPChangeTime" INT,
  "U_BXPComment" NVARCHAR(254),
  "Name" NVARCHAR(100),
  "U_BXPUserSign" INT,
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPFPDAILYPLANCHANGEREASONS" (
  "Name" NVARCHAR(100)
);
CREATE TABLE "@BXPFPDAILYPLANS" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPAssemblyWorkCenter" NVARCHAR(100),
  "U_BXPChangeLogCode" NVARCHAR(100),
  "U_BXPDay" DATETIME,
  "U_BXPItemCode" NVARCHAR(100),
  "U_BXPModified" NVARCHAR(1),
  "U_BXPModifyDate" DATETIME,
  "U_BXPModifyTime" INT,
  "Name" NVARCHAR(100),
  "U_BXPOrderingSequence" INT,
  "U_BXPQuantityInInvUoM" DECIMAL(19,6),
  "U_BXPQuantityInProdUoM" DECIMAL(19,6),
  "U_BXPReleased" NVARCHAR(1),
  "U_BXPSetupTime" INT,
  "U_BXPTeamIdentifier" NVARCHAR(100),
  "U_BXPVersion" INT,
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPITEMSUBGROUPS" (
  "Name" NVARCHAR(100)
);
CREATE TABLE "@BXPMACCCOSTSCHEMA" (
  "Code" NVARCHAR(50) NOT NULL,
  "Name" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPMACCCOSTSCHEMALINE" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPCostSchema" NVARCHAR(100),
  "U_BXPLineNo" INT,
  "U_BXPCostType0" NVARCHAR(100),
  "U_BXPCostType1" NVARCHAR(100),
  "U_BXPCostType2" NVARCHAR(100),
  "U_BXPCostType3" NVARCHAR(100),
  "U_BXPCostType4" NVARCHAR(100),
  "U_BXPCostType5" NVARCHAR(100),
  "U_BXPCostType6" NVARCHAR(100),
  "U_BXPCostType7" NVARCHAR(100),
  "U_BXPCostType8" NVARCHAR(100),
  "U_BXPCostType9" NVARCHAR(100),
  "U_BXPDescription" NVARCHAR(254),
  "U_BXPFormula" NVARCHAR(254),
  "U_BXPIntermediateCost" NVARCHAR(100),
  "U_BXPLineID" NVARCHAR(100),
  "Name" NVARCHAR(100),
  "U_BXPSourceField0" INT,
  "U_BXPSourceField1" INT,
  "U_BXPSourceField2" INT,
  "U_BXPSourceField3" INT,
  "U_BXPSourceField4" INT,
  "U_BXPSourceField5" INT,
  "U_BXPSourceField6" INT,
  "U_BXPSourceField7" INT,
  "U_BXPSourceField8" INT,
  "U_BXPSourceField9" INT,
  "U_BXPValue" DECIMAL(19,6),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPMACCCOSTTYPE" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPTimeUnit" NVARCHAR(100),
  "Name" NVARCHAR(100),
  "U_BXPPrice" DECIMAL(19,6),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPMACCINTERMEDIATECOST" (
  "Code" NVARCHAR(50) NOT NULL,
  "Name" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPMACCPRICESCHEMA" (
  "Code" NVARCHAR(50) NOT NULL,
  "Name" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPMACCPRICESCHEMALINE" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPLineNo" INT,
  "U_BXPPriceSchema" NVARCHAR(100),
  "U_BXPDescription" NVARCHAR(254),
  "U_BXPFormula" NVARCHAR(254),
  "U_BXPIntermediateCost" NVARCHAR(100),
  "U_BXPLineID" NVARCHAR(100),
  "Name" NVARCHAR(100),
  "U_BXPPriceList" INT,
  "U_BXPValue" DECIMAL(19,6),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPMANUFACTURINGOPERATION" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPAfterTimeInSeconds" DECIMAL(19,6),
  "U_BXPAllocationWindow" DECIMAL(19,6),
  "U_BXPAllocationWindowUoM" NVARCHAR(100),
  "U_BXPBeforeTimeInSeconds" DECIMAL(19,6),
  "U_BXPIsParallelOperation" NVARCHAR(1),
  "U_BXPJobTimeInSeconds" DECIMAL(19,6),
  "U_BXPMaxParallelOperations" INT,
  "U_BXPMinJobQuantity" DECIMAL(19,6),
  "Name" NVARCHAR(100),
  "U_BXPOperationBreak" INT,
  "U_BXPOperationCode" NVARCHAR(100),
  "U_BXPOperationTimeUoM" NVARCHAR(100),
  "U_BXPSafetyTimeInSeconds" DECIMAL(19,6),
  "U_BXPSetupTimeInSeconds" DECIMAL(19,6),
  "U_BXPTeardownGap" DECIMAL(19,6),
  "U_BXPTeardownGapUoM" NVARCHAR(100),
  "U_BXPTeardownTimeInSeconds" DECIMAL(19,6),
  "U_BXPTimeBase" DECIMAL(19,6),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPMANUFACTURINGOPERATIONPARAMETERS" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPDefaultValue" DECIMAL(19,6),
  "U_BXPHasBeenDeleted" NVARCHAR(1),
  "U_BXPIsDeleted" NVARCHAR(1),
  "U_BXPMaximumValue" DECIMAL(19,6),
  "U_BXPMinimumValue" DECIMAL(19,6),
  "U_BXPNumber" NVARCHAR(100),
  "U_BXPOperationCode" NVARCHAR(100),
  "U_BXPPDCState" INT,
  "U_BXPPDCStateMandatory" NVARCHAR(100),
  "U_BXPParameterName" NVARCHAR(100),
  "U_BXPQualityAssurance" NVARCHAR(100),
  "U_BXPQualityAssuranceMandatory" NVARCHAR(100),
  "U_BXPType" NVARCHAR(100),
  "U_BXPValidValues" NVARCHAR(254),
  "Name" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPMISSINGCAPACITYINFO" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPDocEntry" INT,
  "U_BXPMRPScenarioCode" NVARCHAR(100),
  "U_BXPMissingCapacityCode" NVARCHAR(100),
  "Name" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPMISSINGCAPACITYREPORT" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPMRPScenarioCode" NVARCHAR(100),
  "Name" NVARCHAR(100),
  "U_BXPProductCode" NVARCHAR(100),
  "U_BXPProductName" NVARCHAR(100),
  "U_BXPProductionOrderDocEntry" INT,
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPOPERATIONPARAMETERTYPES" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPUoM" NVARCHAR(100),
  "U_BXPValueType" INT,
  "Name" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPOPERATIONRESOURCEREQUIREMENTS" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPFeature" NVARCHAR(100),
  "U_BXPHasBeenDeleted" NVARCHAR(1),
  "U_BXPIsMandatoryResource" NVARCHAR(1),
  "U_BXPJobConstraintValue" DECIMAL(19,6),
  "U_BXPJobTimeInheritType" INT,
  "U_BXPJobTimeOffset" DECIMAL(19,6),
  "U_BXPJobTimeSnap" DECIMAL(19,6),
  "U_BXPJobTimeValue" DECIMAL(19,6),
  "Name" NVARCHAR(100),
  "U_BXPOperationCode" NVARCHAR(100),
  "U_BXPPreferredWorkCenter" NVARCHAR(100),
  "U_BXPResourceType" INT,
  "U_BXPSetupConstraintValue" DECIMAL(19,6),
  "U_BXPSetupTimeInheritType" INT,
  "U_BXPSetupTimeOffset" DECIMAL(19,6),
  "U_BXPSetupTimeSnap" DECIMAL(19,6),
  "U_BXPSetupTimeValue" DECIMAL(19,6),
  "U_BXPTeardownConstraintValue" DECIMAL(19,6),
  "U_BXPTeardownTimeInheritType" INT,
  "U_BXPTeardownTimeOffset" DECIMAL(19,6),
  "U_BXPTeardownTimeSnap" DECIMAL(19,6),
  "U_BXPTeardownTimeValue" DECIMAL(19,6),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPORDERRECOMTOPORDERLINESREFERENCE" (
  "U_BXPMTOScenario" NVARCHAR(100),
  "U_BXPOrderType" NVARCHAR(100),
  "U_BXPParentProdOrderDocEntry" INT,
  "U_BXPProductionOrderDocEntry" INT,
  "U_BXPPurchaseOrderDocEntry" INT,
  "U_BXPPurchaseOrderDocLine" INT,
  "Name" NVARCHAR(100)
);
CREATE TABLE "@BXPOUTSOURCINGDELIVERYNOTEHEADER" (
  "Name" NVARCHAR(100)
);
CREATE TABLE "@BXPOUTSOURCINGDELIVERYNOTELINE" (
  "Name" NVARCHAR(100)
);
CREATE TABLE "@BXPPDCBINLOCATION" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPBinLocation" INT,
  "U_BXPBookingCode" NVARCHAR(100),
  "U_BXPIsBatchNumber" NVARCHAR(1),
  "U_BXPIsForMaterial" NVARCHAR(1),
  "U_BXPIsRejected" NVARCHAR(1),
  "U_BXPIsSerialNumber" NVARCHAR(1),
  "U_BXPItemCode" NVARCHAR(100),
  "Name" NVARCHAR(100),
  "U_BXPProductionOrderOperationID" NVARCHAR(100),
  "U_BXPProductionOrderProductMaterialLineID" NVARCHAR(100),
  "U_BXPQuantity" DECIMAL(19,6),
  "U_BXPSerialBatchNo" NVARCHAR(100),
  "U_BXPWorkCenter" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPPDCBOOKING" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPAllocationCode" NVARCHAR(100),
  "U_BXPBackgroundProcessDate" DATETIME,
  "U_BXPBackgroundProcessTime" INT,
  "U_BXPBinLocation" INT,
  "U_BXPComment" NVARCHAR(254),
  "U_BXPCompletedQuantity" DECIMAL(19,6),
  "U_BXPEmpID" INT,
  "U_BXPInventoryProcessDate" DATETIME,
  "U_BXPInventoryProcessError" NVARCHAR(254),
  "U_BXPInventoryProcessRetryNumber" INT,
  "U_BXPInventoryProcessState" INT,
  "U_BXPInventoryProcessTime" INT,
  "U_BXPIsApproved" NVARCHAR(1) DEFAULT 'N',
  "U_BXPIsJobBooking" NVARCHAR(1),
  "U_BXPIsOrphan" NVARCHAR(1),
  "U_BXPIsPmxManagedWarehouse" NVARCHAR(1),
  "U_BXPIsRejected" NVARCHAR(1) DEFAULT 'N',
  "U_BXPIsSetupBooking" NVARCHAR(1),
  "U_BXPIsTeardownBooking" NVARCHAR(1),
  "U_BXPIsUnd" NVARCHAR(1) DEFAULT 'N',
  "U_BXPMachineDuration" DECIMAL(19,6),
  "Name" NVARCHAR(100),
  "U_BXPNeedsApproval" NVARCHAR(1) DEFAULT 'N',
  "U_BXPOpCod" NVARCHAR(100),
  "U_BXPOriginalBooking" NVARCHAR(100),
  "U_BXPPersonDuration" DECIMAL(19,6),
  "U_BXPPstCd" INT,
  "U_BXPPstDt" DATETIME,
  "U_BXPPstTm" INT,
  "U_BXPPrODE" INT,
  "U_BXPProductionOrderDocLine" INT,
  "U_BXPProductionOrderDocNum" INT,
  "U_BXPProductionOrderID" NVARCHAR(100),
  "U_BXPPrOOI" NVARCHAR(100),
  "U_BXPRejectedQuantity" DECIMAL(19,6),
  "U_BXPUndoComment" NVARCHAR(254),
  "U_BXPUndoDate" DATETIME,
  "U_BXPUndoTime" INT,
  "U_BXPUndoUser" INT,
  "U_BXPWCent" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPPDCEXTENDEDCONFIGURATION" (
  "U_BXPBinLocation" INT,
  "U_BXPBinLocationModification" NVARCHAR(1),
  "U_BXPBinLocationSelectFromList" NVARCHAR(1),
  "U_BXPCommentVisible" NVARCHAR(1),
  "U_BXPFullyAutomatedBatchHandling" NVARCHAR(1),
  "U_BXPFullyAutomatedMaterialIssuing" NVARCHAR(1),
  "U_BXPFullyAutomatedProductReception" NVARCHAR(1),
  "U_BXPManualJobDuration" NVARCHAR(1),
  "U_BXPOperationSelectFromList" NVARCHAR(1),
  "U_BXPOutsourcedOperations" NVARCHAR(1),
  "U_BXPRejectedQuantity" NVARCHAR(1),
  "U_BXPWorkCenterIgnore" NVARCHAR(1),
  "U_BXPWorkCenterModification" NVARCHAR(1),
  "U_BXPZeroByProductQuantity" NVARCHAR(1),
  "Name" NVARCHAR(100)
);
CREATE TABLE "@BXPPDCMATERIALQUANTITIES" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPBinLocation" INT,
  "U_BXPBookingCode" NVARCHAR(100),
  "U_BXPMaterialCode" NVARCHAR(100),
  "U_BXPMaterialType" INT,
  "Name" NVARCHAR(100),
  "U_BXPProdOrderDocEntry" INT,
  "U_BXPProdOrderDocLine" INT,
  "U_BXPProdOrderDocNum" INT,
  "U_BXPProductionOrderMaterialLineID" NVARCHAR(100),
  "U_BXPProductionOrderOperationID" NVARCHAR(100),
  "U_BXPUsedQuantity" DECIMAL(19,6),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPPDCOPERATIONPARAMETERS" (
  "Code" NVARCHAR(50) NOT NULL,
  "Name" NVARCHAR(100),
  "U_BXPPDCBookingCode" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPPDCPRODUCTQUANTITIES" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPBinLocation" INT,
  "U_BXPBookingCode" NVARCHAR(100),
  "U_BXPCompletedQuantity" DECIMAL(19,6),
  "U_BXPLogisticUnitID" INT,
  "Name" NVARCHAR(100),
  "U_BXPProdOrderDocEntry" INT,
  "U_BXPProdOrderDocNum" INT,
  "U_BXPProductCode" NVARCHAR(100),
  "U_BXPProductType" INT,
  "U_BXPProductionOrderOperationID" NVARCHAR(100),
  "U_BXPProductionOrderProductLineID" NVARCHAR(100),
  "U_BXPRejectedQuantity" DECIMAL(19,6),
  "U_BXPSerialShippingContainerCode" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPPDCSERBATCH" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPBatchNumber2" NVARCHAR(100),
  "U_BXPBestBeforeDate" DATETIME,
  "U_BXPBinLocation" INT,
  "U_BXPBCod" NVARCHAR(100),
  "U_BXPIsFMt" NVARCHAR(1),
  "U_BXPIsRejected" NVARCHAR(1),
  "U_BXPIsSerialNumber" NVARCHAR(1),
  "U_BXPItmCd" NVARCHAR(100),
  "Name" NVARCHAR(100),
  "U_BXPProductionOrderOperationID" NVARCHAR(100),
  "U_BXPProductionOrderProductMaterialLineID" NVARCHAR(100),
  "U_BXPQuantity" DECIMAL(19,6),
  "U_BXPSrBNo" NVARCHAR(100),
  "U_BXPSerialShippingContainerCode" NVARCHAR(100),
  "U_BXPWorkCenter" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPPDCTERMINALCONFIGURATION" (
  "U_BXPSimpleJobCompletion" NVARCHAR(1),
  "U_BXPSimpleJobCompletionOnly" NVARCHAR(1),
  "U_BXPWorkCenter" NVARCHAR(100),
  "Name" NVARCHAR(100)
);
CREATE TABLE "@BXPPRODTREEOPER" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPAfterTimeInSeconds" DECIMAL(19,6),
  "U_BXPAllocationWindow" DECIMAL(19,6),
  "U_BXPAllocationWindowUoM" NVARCHAR(100),
  "U_BXPBeforeTimeInSeconds" DECIMAL(19,6),
  "U_BXPInHouseQuantity" DECIMAL(19,6),
  "U_BXPIsOutsourced" NVARCHAR(1),
  "U_BXPIsParallelOperation" NVARCHAR(1),
  "U_BXPJobTimeInSeconds" DECIMAL(19,6),
  "U_BXPMainProductCode" NVARCHAR(100),
  "U_BXPMaxParallelOperations" INT,
  "U_BXPMinJobQuantity" DECIMAL(19,6),
  "Name" NVARCHAR(100),
  "U_BXPOperationBreak" INT,
  "U_BXPOperationCode" NVARCHAR(100),
  "U_BXPOperationName" NVARCHAR(100),
  "U_BXPOperationQuantity" DECIMAL(19,6),
  "U_BXPSetupTimeInSeconds" DECIMAL(19,6),
  "U_BXPTeardownTimeInSeconds" DECIMAL(19,6),
  "U_BXPTimeBase" DECIMAL(19,6),
  "U_BXPIsOverlappingOperation" NVARCHAR(1),
  "U_BXPItemsPerOutsourcingUnit" DECIMAL(19,6),
  "U_BXPOperationDescription" NVARCHAR(254),
  "U_BXPOperationTimeUoM" NVARCHAR(100),
  "U_BXPOutsourcingLeadTime" INT,
  "U_BXPOutsourcingUoM" NVARCHAR(100),
  "U_BXPOverlappingQuantity" DECIMAL(19,6),
  "U_BXPOverlappingTime" INT,
  "U_BXPPictureName" NVARCHAR(100),
  "U_BXPSafetyTimeInSeconds" DECIMAL(19,6),
  "U_BXPTeardownGap" DECIMAL(19,6),
  "U_BXPTeardownGapUoM" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPPRODTREEOPERPAR" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPDefaultValue" DECIMAL(19,6),
  "U_BXPHasBeenDeleted" NVARCHAR(1),
  "U_BXPIsDeleted" NVARCHAR(1),
  "U_BXPMaximumValue" DECIMAL(19,6),
  "U_BXPMinimumValue" DECIMAL(19,6),
  "Name" NVARCHAR(100),
  "U_BXPNumber" NVARCHAR(100),
  "U_BXPOperationCode" NVARCHAR(100),
  "U_BXPPDCState" INT,
  "U_BXPPDCStateMandatory" NVARCHAR(100),
  "U_BXPParameterName" NVARCHAR(100),
  "U_BXPPTOOI" NVARCHAR(100),
  "U_BXPQualityAssurance" NVARCHAR(100),
  "U_BXPQualityAssuranceMandatory" NVARCHAR(100),
  "U_BXPType" NVARCHAR(100),
  "U_BXPValidValues" NVARCHAR(254),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPPRODTREEOPSU" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPPlannedQuantity" DECIMAL(19,6),
  "U_BXPBoMOI" NVARCHAR(100),
  "Name" NVARCHAR(100),
  "U_BXPOperationCode" NVARCHAR(100),
  "U_BXPSupplierCode" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPPRODTREEREQU" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPFeature" NVARCHAR(100),
  "U_BXPIsMandatoryResource" NVARCHAR(1),
  "Name" NVARCHAR(100),
  "U_BXPOperationCode" NVARCHAR(100),
  "U_BXPPreferredWorkCenter" NVARCHAR(100),
  "U_BXPBoMOI" NVARCHAR(100),
  "U_BXPResourceType" INT,
  "U_BXPAmount" DECIMAL(19,6),
  "U_BXPHasBeenDeleted" NVARCHAR(1),
  "U_BXPIsNeededForJob" NVARCHAR(1),
  "U_BXPIsNeededForSetup" NVARCHAR(1),
  "U_BXPIsNeededForTeardown" NVARCHAR(1),
  "U_BXPJobConstraintValue" DECIMAL(19,6),
  "U_BXPJobTimeInheritType" INT,
  "U_BXPJobTimeOffset" DECIMAL(19,6),
  "U_BXPJobTimeSnap" DECIMAL(19,6),
  "U_BXPJobTimeValue" DECIMAL(19,6),
  "U_BXPSetupConstraintValue" DECIMAL(19,6),
  "U_BXPSetupTimeInheritType" INT,
  "U_BXPSetupTimeOffset" DECIMAL(19,6),
  "U_BXPSetupTimeSnap" DECIMAL(19,6),
  "U_BXPSetupTimeValue" DECIMAL(19,6),
  "U_BXPTeardownConstraintValue" DECIMAL(19,6),
  "U_BXPTeardownTimeInheritType" INT,
  "U_BXPTeardownTimeOffset" DECIMAL(19,6),
  "U_BXPTeardownTimeSnap" DECIMAL(19,6),
  "U_BXPTeardownTimeValue" DECIMAL(19,6),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPPRODUCTIONORDERCHAINLINES" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPAssemblyWorkCenter" NVARCHAR(100),
  "U_BXPChainToItemCode" NVARCHAR(100),
  "U_BXPChainToShift" NVARCHAR(100),
  "U_BXPCompletedQuantityInConsUoM" DECIMAL(19,6),
  "U_BXPConsignationSize" DECIMAL(19,6),
  "U_BXPPlanDay" DATETIME,
  "U_BXPPlannedQuantityInConsUoM" DECIMAL(19,6),
  "U_BXPProductionOrderDocEntry" INT,
  "U_BXPProductionOrderDocNumber" NVARCHAR(100),
  "U_BXPProductionOrderItemCode" NVARCHAR(100),
  "Name" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPPRODUCTIONORDEROPERATION" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPCompletedQuantity" DECIMAL(19,6),
  "U_BXPEndDate" DATETIME,
  "U_BXPEndTime" INT,
  "U_BXPInHouseQuantity" DECIMAL(19,6),
  "U_BXPInHouseRatio" DECIMAL(19,6),
  "U_BXPIsOutsourced" NVARCHAR(1),
  "U_BXPMainProductCode" NVARCHAR(100),
  "Name" NVARCHAR(100),
  "U_BXPPlannedQuantity" DECIMAL(19,6),
  "U_BXPProductionOrderDocEntry" INT,
  "U_BXPRejectedQuantity" DECIMAL(19,6),
  "U_BXPState" INT,
  "U_BXPAfterTimeInSeconds" DECIMAL(19,6),
  "U_BXPAllocationWindow" DECIMAL(19,6),
  "U_BXPAllocationWindowUoM" NVARCHAR(100),
  "U_BXPBeforeTimeInSeconds" DECIMAL(19,6),
  "U_BXPBeginDate" DATETIME,
  "U_BXPBeginTime" INT,
  "U_BXPBookedCompletedQuantity" DECIMAL(19,6),
  "U_BXPBookedJob" DECIMAL(19,6),
  "U_BXPBookedRejectedQuantity" DECIMAL(19,6),
  "U_BXPBookedSetup" DECIMAL(19,6),
  "U_BXPBookedTeardown" DECIMAL(19,6),
  "U_BXPIsCompleted" NVARCHAR(1),
  "U_BXPIsOverlappingOperation" NVARCHAR(1),
  "U_BXPIsParallelOperation" NVARCHAR(1),
  "U_BXPIsPinned" NVARCHAR(1),
  "U_BXPItemsPerOutsourcingUnit" DECIMAL(19,6),
  "U_BXPJobTimeInSeconds" DECIMAL(19,6),
  "U_BXPMaxParallelOperations" INT,
  "U_BXPMinJobQuantity" DECIMAL(19,6),
  "U_BXPOperationBreak" INT,
  "U_BXPOperationCode" NVARCHAR(100),
  "U_BXPOperationDescription" NVARCHAR(254),
  "U_BXPOperationName" NVARCHAR(100),
  "U_BXPOperationTimeUoM" NVARCHAR(100),
  "U_BXPOutsourcingLeadTime" INT,
  "U_BXPOutsourcingUoM" NVARCHAR(100),
  "U_BXPOverlappingQuantity" DECIMAL(19,6),
  "U_BXPOverlappingTime" INT,
  "U_BXPPictureName" NVARCHAR(100),
  "U_BXPPinnedStartDate" DATETIME,
  "U_BXPPinnedStartTime" INT,
  "U_BXPProductionOrderDocNum" INT,
  "U_BXPReleaseDueDate" DATETIME,
  "U_BXPReleaseDueTime" INT,
  "U_BXPSafetyTimeInSeconds" DECIMAL(19,6),
  "U_BXPSetupTimeInSeconds" DECIMAL(19,6),
  "U_BXPTeardownGap" DECIMAL(19,6),
  "U_BXPTeardownGapUoM" NVARCHAR(100),
  "U_BXPTeardownTimeInSeconds" DECIMAL(19,6),
  "U_BXPTimeBase" DECIMAL(19,6),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPPRODUCTIONORDEROPERATIONPARAMETERS" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPDefaultValue" DECIMAL(19,6),
  "U_BXPHasBeenDeleted" NVARCHAR(1),
  "U_BXPIsDeleted" NVARCHAR(1),
  "U_BXPMaximumValue" DECIMAL(19,6),
  "U_BXPMinimumValue" DECIMAL(19,6),
  "Name" NVARCHAR(100),
  "U_BXPNumber" NVARCHAR(100),
  "U_BXPOperationCode" NVARCHAR(100),
  "U_BXPPDCState" INT,
  "U_BXPPDCStateMandatory" NVARCHAR(100),
  "U_BXPParameterName" NVARCHAR(100),
  "U_BXPProductTreeOperationParameterCode" NVARCHAR(100),
  "U_BXPProductionOrderOperationID" NVARCHAR(100),
  "U_BXPQualityAssurance" NVARCHAR(100),
  "U_BXPQualityAssuranceMandatory" NVARCHAR(100),
  "U_BXPType" NVARCHAR(100),
  "U_BXPValidValues" NVARCHAR(254),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPPRODUCTIONORDEROPERATIONRESOURCEREQUIREMENTS" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPHasBeenDeleted" NVARCHAR(1),
  "Name" NVARCHAR(100),
  "U_BXPOperationCode" NVARCHAR(100),
  "U_BXPProductionOrderOperationID" NVARCHAR(100),
  "U_BXPResourceType" INT,
  "U_BXPAmount" DECIMAL(19,6),
  "U_BXPFeature" NVARCHAR(100),
  "U_BXPIsMandatoryResource" NVARCHAR(1),
  "U_BXPIsNeededForJob" NVARCHAR(1),
  "U_BXPIsNeededForSetup" NVARCHAR(1),
  "U_BXPIsNeededForTeardown" NVARCHAR(1),
  "U_BXPJobConstraintValue" DECIMAL(19,6),
  "U_BXPJobTimeInheritType" INT,
  "U_BXPJobTimeOffset" DECIMAL(19,6),
  "U_BXPJobTimeSnap" DECIMAL(19,6),
  "U_BXPJobTimeValue" DECIMAL(19,6),
  "U_BXPPreferredWorkCenter" NVARCHAR(100),
  "U_BXPProductionOrderDocEntry" INT,
  "U_BXPProductionOrderDocLine" INT,
  "U_BXPProductionOrderDocNum" INT,
  "U_BXPSetupConstraintValue" DECIMAL(19,6),
  "U_BXPSetupTimeInheritType" INT,
  "U_BXPSetupTimeOffset" DECIMAL(19,6),
  "U_BXPSetupTimeSnap" DECIMAL(19,6),
  "U_BXPSetupTimeValue" DECIMAL(19,6),
  "U_BXPTeardownConstraintValue" DECIMAL(19,6),
  "U_BXPTeardownTimeInheritType" INT,
  "U_BXPTeardownTimeOffset" DECIMAL(19,6),
  "U_BXPTeardownTimeSnap" DECIMAL(19,6),
  "U_BXPTeardownTimeValue" DECIMAL(19,6),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPPRODUCTIONORDEROPERATIONSUPPLIERS" (
  "Code" NVARCHAR(50) NOT NULL,
  "Name" NVARCHAR(100),
  "U_BXPPlannedQuantity" DECIMAL(19,6),
  "U_BXPProductionOrderOperationID" NVARCHAR(100),
  "U_BXPSupplierCode" NVARCHAR(100),
  "U_BXPSupplierRatio" DECIMAL(19,6),
  "U_BXPOperationCode" NVARCHAR(100),
  "U_BXPProductionOrderDocEntry" INT,
  "U_BXPProductionOrderDocNum" INT,
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPPSMACCCOSTAMOUNT" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPCostType" NVARCHAR(100),
  "U_BXPManufacturingOperation" NVARCHAR(100),
  "Name" NVARCHAR(100),
  "U_BXPProductTree" NVARCHAR(100),
  "U_BXPPrdTO" NVARCHAR(100),
  "U_BXPProductionOrder" INT,
  "U_BXPProductionOrderOperation" NVARCHAR(100),
  "U_BXPProfitCenter" NVARCHAR(100),
  "U_BXPResourceFeature" NVARCHAR(100),
  "U_BXPWorkCenter" NVARCHAR(100),
  "U_BXPCycleAmount" DECIMAL(19,6),
  "U_BXPFixAmount" DECIMAL(19,6),
  "U_BXPJobAmount" DECIMAL(19,6),
  "U_BXPQuantityAmount" DECIMAL(19,6),
  "U_BXPSetupAmount" DECIMAL(19,6),
  "U_BXPTeardownAmount" DECIMAL(19,6),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPPURCHASEORDERLINEEXTENSION" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPItemsPerOutsourcingUoM" DECIMAL(19,6),
  "U_BXPMainProductCode" NVARCHAR(100),
  "Name" NVARCHAR(100),
  "U_BXPOperationCode" NVARCHAR(100),
  "U_BXPOutsourcingQuantityOnOrder" DECIMAL(19,6),
  "U_BXPOutsourcingQuantityReceived" INT,
  "U_BXPOutsourcingUoM" NVARCHAR(100),
  "U_BXPProductionOrderDocEntry" INT,
  "U_BXPProductionOrderDocNum" INT,
  "U_BXPProductionOrderOperationLineID" NVARCHAR(100),
  "U_BXPPurchaseOrderDocEntry" INT,
  "U_BXPPurchaseOrderDocNum" INT,
  "U_BXPPurchaseOrderID" NVARCHAR(100),
  "U_BXPPurchaseOrderLineNum" INT,
  "U_BXPQuantityOnOrder" DECIMAL(19,6),
  "U_BXPQuantityReceived" DECIMAL(19,6),
  "U_BXPSupplier" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPPURCHASEORDERLINEMATERIALS" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPMaterialCode" NVARCHAR(100),
  "Name" NVARCHAR(100),
  "U_BXPProductionOrderMaterialLineID" NVARCHAR(100),
  "U_BXPProductionOrderOperationID" NVARCHAR(100),
  "U_BXPPurchaseOrderLineExtensionCode" NVARCHAR(100),
  "U_BXPQuantityDelivered" DECIMAL(19,6),
  "U_BXPQuantityPlanned" DECIMAL(19,6),
  "U_BXPQuantityTransfered" DECIMAL(19,6),
  "U_BXPRowType" INT,
  "U_BXPSupplier" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPPURCHASEORDERLINEPRODUCTS" (
  "Code" NVARCHAR(50) NOT NULL,
  "Name" NVARCHAR(100),
  "U_BXPProductCode" NVARCHAR(100),
  "U_BXPProductType" INT,
  "U_BXPProductionOrderOperationID" NVARCHAR(100),
  "U_BXPProductionOrderProductLineID" NVARCHAR(100),
  "U_BXPPurchaseOrderLineExtensionCode" NVARCHAR(100),
  "U_BXPQuantityReceived" DECIMAL(19,6),
  "U_BXPQuantityToReceive" DECIMAL(19,6),
  "U_BXPSupplier" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPPURCHASEQUOTATIONLINEEXTENSION" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPItemsPerOutsourcingUoM" DECIMAL(19,6),
  "U_BXPMainProductCode" NVARCHAR(100),
  "Name" NVARCHAR(100),
  "U_BXPOperationCode" NVARCHAR(100),
  "U_BXPOutsourcingQuantityQuoted" DECIMAL(19,6),
  "U_BXPOutsourcingUoM" NVARCHAR(100),
  "U_BXPProductionOrderDocEntry" INT,
  "U_BXPProductionOrderDocNum" INT,
  "U_BXPProductionOrderOperationLineID" NVARCHAR(100),
  "U_BXPPurchaseQuotationDocEntry" INT,
  "U_BXPPurchaseQuotationDocNum" INT,
  "U_BXPPurchaseQuotationID" NVARCHAR(100),
  "U_BXPPurchaseQuotationLineNum" INT,
  "U_BXPQuantityQuoted" DECIMAL(19,6),
  "U_BXPQuantityReceivedNoOrder" DECIMAL(19,6),
  "U_BXPSupplier" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPPURCHASEQUOTATIONLINEMATERIALS" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPMaterialCode" NVARCHAR(100),
  "Name" NVARCHAR(100),
  "U_BXPProductionOrderMaterialLineID" NVARCHAR(100),
  "U_BXPProductionOrderOperationID" NVARCHAR(100),
  "U_BXPPurchaseQuotationLineExtensionCode" NVARCHAR(100),
  "U_BXPQuantityDelivered" DECIMAL(19,6),
  "U_BXPQuantityPlanned" DECIMAL(19,6),
  "U_BXPRowType" INT,
  "U_BXPSupplier" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPPURCHASEQUOTATIONLINEPRODUCTS" (
  "Code" NVARCHAR(50) NOT NULL,
  "Name" NVARCHAR(100),
  "U_BXPProductCode" NVARCHAR(100),
  "U_BXPProductType" INT,
  "U_BXPProductionOrderOperationID" NVARCHAR(100),
  "U_BXPProductionOrderProductLineID" NVARCHAR(100),
  "U_BXPPurchaseQuotationLineExtensionCode" NVARCHAR(100),
  "U_BXPQuantityReceived" DECIMAL(19,6),
  "U_BXPQuantityToReceive" DECIMAL(19,6),
  "U_BXPSupplier" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPQAPARAMSJHEAD" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPAllocationCode" NVARCHAR(100),
  "U_BXPDate" DATETIME,
  "U_BXPDeliveryDocEntry" INT,
  "U_BXPEmployeeID" INT,
  "U_BXPInQty" DECIMAL(19,6),
  "U_BXPInspectorID" INT,
  "Name" NVARCHAR(100),
  "U_BXPPDCState" INT,
  "U_BXPPrOOI" NVARCHAR(100),
  "U_BXPQuaCd" NVARCHAR(1),
  "U_BXPTime" INT,
  "U_BXPWorkCenterCode" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPQUALITYASSURANCEJOURNAL" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPAllocationCode" NVARCHAR(100),
  "U_BXPDate" DATETIME,
  "U_BXPDeliveryDocEntry" INT,
  "U_BXPEmployeeID" INT,
  "U_BXPInspectedQuantity" DECIMAL(19,6),
  "U_BXPInspectorID" INT,
  "U_BXPJournalRowType" INT,
  "Name" NVARCHAR(100),
  "U_BXPOperationCode" NVARCHAR(100),
  "U_BXPPDCState" INT,
  "U_BXPParameterName" NVARCHAR(100),
  "U_BXPParameterValue" DECIMAL(19,6),
  "U_BXPProdOrderOperParameterCode" NVARCHAR(100),
  "U_BXPProductionOrderOperationID" NVARCHAR(100),
  "U_BXPQAJournalHeadCode" NVARCHAR(100),
  "U_BXPQualityCode" NVARCHAR(1),
  "U_BXPTime" INT,
  "U_BXPWorkCenterCode" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPREASONCODES" (
  "Code" NVARCHAR(50) NOT NULL,
  "Name" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPRECIPE" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPItemCode" NVARCHAR(100),
  "U_BXPOrderMultipleInProdUoM" DECIMAL(19,6),
  "U_BXPQuantity" DECIMAL(19,6),
  "U_BXPRecipeQuantityMode" INT,
  "U_BXPReleaseDate" DATETIME,
  "U_BXPReleaseTime" INT,
  "U_BXPReleased" NVARCHAR(1),
  "U_BXPTechnologyLoss" DECIMAL(19,6),
  "U_BXPVersion" INT,
  "Name" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPRECIPELINES" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPConsignationSize" DECIMAL(19,6),
  "U_BXPFatherCode" NVARCHAR(100),
  "U_BXPItemCode" NVARCHAR(100),
  "U_BXPPackageCode" NVARCHAR(100),
  "U_BXPQuantity" DECIMAL(19,6),
  "U_BXPRowType" INT,
  "U_BXPVisualOrder" INT,
  "Name" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPRESALLOCATION" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPAlTyp" INT,
  "U_BXPBookedCompletedQuantity" DECIMAL(19,6),
  "U_BXPBookedJob" DECIMAL(19,6),
  "U_BXPBookedRejectedQuantity" DECIMAL(19,6),
  "U_BXPBookedSetup" DECIMAL(19,6),
  "U_BXPBookedTeardown" DECIMAL(19,6),
  "U_BXPConstraintCode" NVARCHAR(100),
  "U_BXPDateFrom" DATETIME,
  "U_BXPDateTo" DATETIME,
  "U_BXPEmployeeResCode" NVARCHAR(100),
  "U_BXPIsHeader" NVARCHAR(1),
  "U_BXPIsManual" NVARCHAR(1),
  "Name" NVARCHAR(100),
  "U_BXPOperationState" INT,
  "U_BXPPlannedJob" DECIMAL(19,6),
  "U_BXPPlannedQuantity" DECIMAL(19,6),
  "U_BXPPlannedSetup" DECIMAL(19,6),
  "U_BXPPlannedTeardown" DECIMAL(19,6),
  "U_BXPPrODE" INT,
  "U_BXPProductionOrderDocLineID" INT,
  "U_BXPProductionOrderDocNum" INT,
  "U_BXPProductionOrderOperationID" NVARCHAR(100),
  "U_BXPReasonCode" NVARCHAR(100),
  "U_BXPRequirementCode" NVARCHAR(100),
  "U_BXPResourceType" INT,
  "U_BXPTimeFrom" INT,
  "U_BXPTimeTo" INT,
  "U_BXPToolCode" NVARCHAR(100),
  "U_BXPWorkCenterCode" NVARCHAR(100),
  "U_BXPAmount" DECIMAL(19,6),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPRESCAPSEG" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPAmount" DECIMAL(19,6),
  "U_BXPConstraintCode" NVARCHAR(100),
  "U_BXPDateFrom" DATETIME,
  "U_BXPDateTo" DATETIME,
  "U_BXPDuration" DECIMAL(19,6),
  "U_BXPEmployeeResCode" NVARCHAR(100),
  "U_BXPIsClosed" NVARCHAR(1),
  "U_BXPIsFre" NVARCHAR(1),
  "U_BXPIsOvertime" NVARCHAR(1),
  "U_BXPIsProductive" NVARCHAR(1),
  "U_BXPIsUnlimited" NVARCHAR(1),
  "U_BXPMaxAmount" DECIMAL(19,6),
  "Name" NVARCHAR(100),
  "U_BXPNextCode" NVARCHAR(100),
  "U_BXPNextSegmentDate" DATETIME,
  "U_BXPPrevCode" NVARCHAR(100),
  "U_BXPPrevSegmentDate" DATETIME,
  "U_BXPProductiveRatio" DECIMAL(19,6),
  "U_BXPResAC" NVARCHAR(100),
  "U_BXPResourceType" INT,
  "U_BXPShift" NVARCHAR(100),
  "U_BXPShiftCode" NVARCHAR(100),
  "U_BXPShiftDay" NVARCHAR(100),
  "U_BXPTimeFrom" INT,
  "U_BXPTimeTo" INT,
  "U_BXPToolCode" NVARCHAR(100),
  "U_BXPWorkCenterCode" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPRESOURCECAPACITY" (
  "U_BXPDtFr" DATETIME,
  "U_BXPDateTo" DATETIME,
  "U_BXPTimeFrom" INT,
  "U_BXPTimeTo" INT,
  "U_BXPWorkCenterCode" NVARCHAR(100),
  "Name" NVARCHAR(100)
);
CREATE TABLE "@BXPRESOURCEFEATURE" (
  "Code" NVARCHAR(50) NOT NULL,
  "Name" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPSHIFT" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPFromTime" INT,
  "U_BXPShift" NVARCHAR(100),
  "U_BXPShiftDayType" NVARCHAR(100),
  "U_BXPToTime" INT,
  "U_BXPDescription" NVARCHAR(254),
  "U_BXPIsOvertime" NVARCHAR(1),
  "U_BXPIsProductive" NVARCHAR(1),
  "U_BXPProductiveRatio" DECIMAL(19,6),
  "Name" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPSHIFTDAYTYPE" (
  "Code" NVARCHAR(50) NOT NULL,
  "Name" NVARCHAR(100),
  "U_BXPTotalProductiveTime" DECIMAL(19,6),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPSHIFTPLAN" (
  "Code" NVARCHAR(50) NOT NULL,
  "Name" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPSHIFTPLANDAY" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPDate" DATETIME,
  "Name" NVARCHAR(100),
  "U_BXPShiftDayType" NVARCHAR(100),
  "U_BXPShiftPlan" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPTIMEUNITS" (
  "Code" NVARCHAR(50) NOT NULL,
  "Name" NVARCHAR(100),
  "U_BXPTimeInSeconds" DECIMAL(19,6),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPTOOL" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPFirstCapacityDate" DATETIME,
  "U_BXPIsActive" NVARCHAR(100),
  "U_BXPLastCapacityDate" DATETIME,
  "Name" NVARCHAR(100),
  "U_BXPShiftModel" NVARCHAR(100),
  "U_BXPIsUnlimited" NVARCHAR(1),
  "U_BXPQuantity" DECIMAL(19,6),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPTOOLFEATURES" (
  "U_BXPFeature" NVARCHAR(100),
  "U_BXPTool" NVARCHAR(100),
  "Name" NVARCHAR(100)
);
CREATE TABLE "@BXPUDFCOPYFROMBOMTOPRODORDER" (
  "U_BXPColumnName" NVARCHAR(100),
  "U_BXPIsActive" NVARCHAR(1),
  "Name" NVARCHAR(100)
);
CREATE TABLE "@BXPWCJRNL" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPComment" NVARCHAR(254),
  "U_BXPDate" DATETIME,
  "U_BXPEmployeeID" INT,
  "U_BXPEntryType" NVARCHAR(8),
  "Name" NVARCHAR(100),
  "U_BXPRsn" NVARCHAR(100),
  "U_BXPState" NVARCHAR(8),
  "U_BXPTime" INT,
  "U_BXPWorkCenterCode" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPWCTCKTS" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPComment" NVARCHAR(254),
  "U_BXPDate" DATETIME,
  "U_BXPEmployeeID" INT,
  "U_BXPEntryType" NVARCHAR(100),
  "Name" NVARCHAR(100),
  "U_BXPState" NVARCHAR(8),
  "U_BXPTime" INT,
  "U_BXPWorkCenterCode" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPWORKCENTER" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPBinLocation" INT,
  "U_BXPFCpDt" DATETIME,
  "U_BXPIsActive" NVARCHAR(100),
  "U_BXPLstCp" DATETIME,
  "Name" NVARCHAR(100),
  "U_BXPProfitCenterCode" NVARCHAR(100),
  "U_BXPShiftModel" NVARCHAR(100),
  "U_BXPIsUnl" NVARCHAR(1),
  "U_BXPQuantity" DECIMAL(19,6),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPWORKCENTERFEATURES" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPFeature" NVARCHAR(100),
  "U_BXPWorkCenter" NVARCHAR(100),
  "Name" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "@BXPWORKCENTERTICKETTYPES" (
  "Code" NVARCHAR(50) NOT NULL,
  "Name" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "HLD1" (
  "HldCode" NVARCHAR(100),
  "StrDate" DATETIME,
  "EndDate" DATETIME,
  "Rmrks" NVARCHAR(50)
);
CREATE TABLE "IGE1" (
  "AccountCode" NVARCHAR(100),
  "BaseDocumentKey" INT,
  "BaseDocumentType" INT,
  "BaseRow" INT,
  "DistributionRule" NVARCHAR(100),
  "DocEntry" INT,
  "ItemCode" NVARCHAR(100),
  "Quantity" DECIMAL(19,6),
  "StockPrice" DECIMAL(19,6),
  "WarehouseCode" NVARCHAR(100)
);
CREATE TABLE "IGN1" (
  "AccountCode" NVARCHAR(100),
  "BaseDocumentKey" INT,
  "BaseDocumentType" INT,
  "BaseRow" INT,
  "DocEntry" INT,
  "ItemCode" NVARCHAR(100),
  "LineNum" INT,
  "Price" DECIMAL(19,6),
  "Quantity" DECIMAL(19,6),
  "TransactionType" INT,
  "WarehouseCode" NVARCHAR(100)
);
CREATE TABLE "ITT1" (
  "Father" NVARCHAR(100) NOT NULL,
  "LineNum" INT NOT NULL,
  "U_BXPBxID" NVARCHAR(100),
  "Code" NVARCHAR(50),
  "U_BXPConsignationSize" DECIMAL(19,6),
  "U_BXPDrawingPosNumber" NVARCHAR(100),
  "InventoryUOM" NVARCHAR(100),
  "IssueMethod" NVARCHAR(8),
  "U_BXPMilestoneType" INT,
  "Price" DECIMAL(19,6),
  "U_BXPProfitCenter" NVARCHAR(100),
  "Quantity" DECIMAL(19,6),
  "U_BXPRejectedWarehouse" NVARCHAR(100),
  "U_BXPRowImage" NVARCHAR(100),
  "U_BXPRowType" INT,
  "Type" NVARCHAR(100),
  "Comment" NVARCHAR(254),
  "PriceList" INT,
  "Warehouse" NVARCHAR(100),
  PRIMARY KEY ("Father", "LineNum")
);
CREATE TABLE "JDT1" (
  "AccountCode" NVARCHAR(100),
  "CreditAmount" DECIMAL(19,6),
  "DebitAmount" DECIMAL(19,6),
  "Reference2" NVARCHAR(100),
  "TransactionKey" NVARCHAR(100),
  "Ref2" NVARCHAR(100),
  "RowNumber" NVARCHAR(100),
  "TransType" NVARCHAR(100)
);
CREATE TABLE "MSN1" (
  "AbsEntry" INT NOT NULL,
  "WhsCode" INT NOT NULL,
  PRIMARY KEY ("AbsEntry", "WhsCode")
);
CREATE TABLE "OADM" (
  "SumDec" INT,
  "CompnyName" NVARCHAR(100),
  "DateSeparator" NVARCHAR(100),
  "DateTemplate" NVARCHAR(100),
  "DecimalSeparator" NVARCHAR(100),
  "DisplayCurrencyOnTheRight" NVARCHAR(100),
  "PercentDec" INT,
  "PriceDec" INT,
  "QtyDec" INT,
  "RateDec" INT,
  "SystemCurrency" NVARCHAR(100),
  "ThousandthsSeparator" NVARCHAR(100),
  "TimeTemplate" NVARCHAR(100),
  "MeasureDec" INT
);
CREATE TABLE "OBIN" (
  "AbsEntry" INT NOT NULL,
  "AlternativeSortCode" NVARCHAR(100),
  "BarCode" NVARCHAR(100),
  "BinLocationCode" NVARCHAR(100),
  "Deleted" NVARCHAR(100),
  "Description" NVARCHAR(254),
  "InternalNumber" INT,
  "IsInactive" NVARCHAR(1),
  "IsSystemBin" NVARCHAR(1),
  "WarehouseCode" NVARCHAR(100),
  PRIMARY KEY ("AbsEntry")
);
CREATE TABLE "OCRD" (
  "CardCode" NVARCHAR(100) NOT NULL,
  "CardName" NVARCHAR(100),
  PRIMARY KEY ("CardCode")
);
CREATE TABLE "OCYC" (
  "Code" NVARCHAR(50) NOT NULL,
  PRIMARY KEY ("Code")
);
CREATE TABLE "OHEM" (
  "empID" INT NOT NULL,
  "Department" INT,
  "FirstName" NVARCHAR(100),
  "Active" NVARCHAR(100),
  "LastName" NVARCHAR(100),
  "U_BXPMaximumParallelOperations" INT,
  "MiddleName" NVARCHAR(100),
  "U_BXPRoles" NVARCHAR(254),
  "U_BXPShiftPlan" NVARCHAR(100),
  PRIMARY KEY ("empID")
);
CREATE TABLE "OHLD" (
  "HldCode" NVARCHAR(100)
);
CREATE TABLE "OIBT" (
  "ItemCode" NVARCHAR(100) NOT NULL,
  "BatchNumber" NVARCHAR(100) NOT NULL,
  "Warehouse" NVARCHAR(100) NOT NULL,
  "Quantity" DECIMAL(19,6),
  PRIMARY KEY ("ItemCode", "BatchNumber", "Warehouse")
);
CREATE TABLE "OIGE" (
  "DocEntry" INT NOT NULL,
  "DocumentNumber" INT,
  "U_BXPHasBeenUndone" NVARCHAR(1),
  "U_BXPOutsourcingPuODocNumber" INT,
  "Ref2" NVARCHAR(100),
  PRIMARY KEY ("DocEntry")
);
CREATE TABLE "OIGN" (
  "DocEntry" INT NOT NULL,
  "DocNum" INT,
  "U_BXPHasBeenUndone" NVARCHAR(1),
  "Ref2" NVARCHAR(100),
  PRIMARY KEY ("DocEntry")
);
CREATE TABLE "OINM" (
  "AppliedObjectAbsEntry" INT,
  "AppliedObjectLineNum" INT,
  "AppliedObject" INT,
  "AppliedObjectType" NVARCHAR(100),
  "CreatedBy" INT,
  "DocDate" DATETIME,
  "DocLineNum" INT,
  "DocTime" INT,
  "InQty" DECIMAL(19,6),
  "ItemCode" NVARCHAR(100),
  "OutQty" DECIMAL(19,6),
  "Price" DECIMAL(19,6),
  "TransNum" NVARCHAR(100),
  "TransType" INT,
  "Warehouse" NVARCHAR(100),
  "Ref2" NVARCHAR(100)
);
CREATE TABLE "OITB" (
  "U_BXPCostSchema" NVARCHAR(100),
  "GroupName" NVARCHAR(100),
  "Number" INT,
  "U_BXPPriceSchema" NVARCHAR(100)
);
CREATE TABLE "OITM" (
  "ItemCode" NVARCHAR(100) NOT NULL,
  "AvgStdPrice" DECIMAL(19,6),
  "U_BXPCostSchema" NVARCHAR(100),
  "DefaultWarehouse" NVARCHAR(100),
  "InventoryItem" NVARCHAR(1),
  "InvntryUom" NVARCHAR(100),
  "Phantom" NVARCHAR(1),
  "U_BXPIsUnfinishedProduct" NVARCHAR(1),
  "ItemName" NVARCHAR(100),
  "U_BXPItemRole" INT DEFAULT 0,
  "U_BXPItemSubGroup" NVARCHAR(100),
  "ItemsGroupCode" INT,
  "U_BXPItemsPerProductionUnit" DECIMAL(19,6),
  "U_BXPMTOPlanning" NVARCHAR(100),
  "Mainsupplier" NVARCHAR(100),
  "ManageBatchNumbers" NVARCHAR(1),
  "ManageSerialNumbers" NVARCHAR(1),
  "U_BXPNeedsPDCApproval" NVARCHAR(1),
  "OrderMultiple" DECIMAL(19,6),
  "Picture" NVARCHAR(100),
  "PlanningSystem" NVARCHAR(8),
  "U_BXPPriceSchema" NVARCHAR(100),
  "ProcurementMethod" NVARCHAR(8) DEFAULT 'B',
  "U_BXPProductionMultiple" DECIMAL(19,6),
  "U_BXPProductionUoM" NVARCHAR(100),
  "NumInBuy" DECIMAL(19,6),
  "BuyUnitMsr" NVARCHAR(100),
  "QuantityOnStock" DECIMAL(19,6),
  "QuantityOrderedByCustomers" DECIMAL(19,6),
  "QuantityOrderedFromVendors" DECIMAL(19,6),
  "SalesItemsPerUnit" DECIMAL(19,6),
  "User_Text" NVARCHAR(254),
  "PUoMEntry" INT,
  "UgpEntry" INT,
  "U_HlfGr" NVARCHAR(100),
  PRIMARY KEY ("ItemCode")
);
CREATE TABLE "OITT" (
  "Code" NVARCHAR(50) NOT NULL,
  "U_BXPCalculationBaseQuantity" DECIMAL(19,6),
  "U_BXPCustomCode" NVARCHAR(100),
  "U_BXPIsAutoRoll" NVARCHAR(1),
  "U_BXPMilestoneType" NVARCHAR(100),
  "U_BXPOperationGranularity" DECIMAL(19,6),
  "Quantity" DECIMAL(19,6),
  "U_BXPRecipeVersion" INT,
  "U_BXPRejectedWarehouse" NVARCHAR(100),
  "U_BXPTimestamp" NVARCHAR(100),
  "TreeType" NVARCHAR(8),
  "PriceList" INT,
  "ToWH" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "OITW" (
  "ItemCode" NVARCHAR(100) NOT NULL,
  "WhsCode" NVARCHAR(100) NOT NULL,
  "AveragePrice" DECIMAL(19,6),
  "Committed" NVARCHAR(100),
  "InStock" DECIMAL(19,6),
  "Ordered" NVARCHAR(100),
  PRIMARY KEY ("ItemCode", "WhsCode")
);
CREATE TABLE "OJDT" (
  "Original" INT,
  "TransactionNumber" NVARCHAR(100),
  "TransactionType" INT
);
CREATE TABLE "OMSN" (
  "MsnCode" NVARCHAR(100) NOT NULL,
  "AbsEntry" NVARCHAR(100),
  "U_BXPBXMRP" NVARCHAR(1),
  PRIMARY KEY ("MsnCode")
);
CREATE TABLE "OPDN" (
  "DocEntry" INT NOT NULL,
  "CardCode" NVARCHAR(100),
  "DocDate" DATETIME,
  "DocDueDate" DATETIME,
  "DocNum" INT,
  PRIMARY KEY ("DocEntry")
);
CREATE TABLE "OPLN" (
  "PriceListNo" INT NOT NULL,
  "BasePriceList" INT,
  "Factor" DECIMAL(19,6),
  "PriceListName" NVARCHAR(100),
  "U_BXPPrimaryCurrency" NVARCHAR(100),
  "U_BXPRoundFormat" DECIMAL(19,6),
  "RoundingMethod" INT,
  "U_BXPRoundingRule" NVARCHAR(8),
  PRIMARY KEY ("PriceListNo")
);
CREATE TABLE "OPOR" (
  "DocEntry" INT NOT NULL,
  "U_BXPBxID" NVARCHAR(100),
  "Cancelled" NVARCHAR(1),
  "CardCode" NVARCHAR(100),
  "CardName" NVARCHAR(100),
  "DocNum" INT,
  "DocStatus" NVARCHAR(100),
  "Series" INT,
  PRIMARY KEY ("DocEntry")
);
CREATE TABLE "OPQT" (
  "DocEntry" INT NOT NULL,
  "U_BXPBxID" NVARCHAR(100),
  "DocNum" INT,
  PRIMARY KEY ("DocEntry")
);
CREATE TABLE "OPRC" (
  "PrcCode" NVARCHAR(100) NOT NULL,
  PRIMARY KEY ("PrcCode")
);
CREATE TABLE "OPRQ" (
  "DocEntry" INT NOT NULL,
  PRIMARY KEY ("DocEntry")
);
CREATE TABLE "OQUT" (
  "DocEntry" INT NOT NULL,
  PRIMARY KEY ("DocEntry")
);
CREATE TABLE "ORCM" (
  "DocEntry" INT,
  "DueDate" DATETIME,
  "FstReqDate" DATETIME,
  "ObjAbs" INT,
  "Status" NVARCHAR(100)
);
CREATE TABLE "ORDR" (
  "DocEntry" INT NOT NULL,
  "DocNum" INT,
  "Series" INT,
  PRIMARY KEY ("DocEntry")
);
CREATE TABLE "OSRI" (
  "InternalSerialNumber" NVARCHAR(100),
  "ItemCode" NVARCHAR(100),
  "Status" INT,
  "WarehouseCode" NVARCHAR(100)
);
CREATE TABLE "OUDP" (
  "Code" INT NOT NULL,
  "Name" NVARCHAR(100),
  PRIMARY KEY ("Code")
);
CREATE TABLE "OWHS" (
  "WhsCode" INT NOT NULL,
  "U_BXPOutsourcingPartnerCode" NVARCHAR(100),
  "WarehouseCode" NVARCHAR(100),
  PRIMARY KEY ("WhsCode")
);
CREATE TABLE "OWOR" (
  "DocEntry" INT NOT NULL,
  "U_BXPAllocateBeginDT" DATETIME,
  "U_BXPAllocateEndDT" DATETIME,
  "U_BXPAlSta" INT,
  "U_BXPAllocationStrategy" INT,
  "U_BXPBaseQuantity" DECIMAL(19,6),
  "U_BXPBeginDate" DATETIME,
  "U_BXPBxID" NVARCHAR(100),
  "U_BXPCompletedOutsourcedQuantity" DECIMAL(19,6),
  "CompletedQuantity" DECIMAL(19,6),
  "U_BXPCustomCode" NVARCHAR(100),
  "DocNum" INT,
  "DueDate" DATETIME,
  "U_BXPDueTm" INT,
  "U_BXPEarliestBeginDate" DATETIME,
  "U_BXPEarliestEndDate" DATETIME,
  "U_BXPEndDate" DATETIME,
  "U_BXPForceReallocation" NVARCHAR(100),
  "U_BXPIsAutoRoll" NVARCHAR(1),
  "U_BXPIsDueAndBeginDatesInvalidated" NVARCHAR(100),
  "ItemCode" NVARCHAR(100),
  "U_BXPLatestBeginDate" DATETIME,
  "U_BXPMTOScenario" NVARCHAR(100),
  "U_BXPMilestoneType" NVARCHAR(100),
  "U_BXPOperationGranularity" DECIMAL(19,6),
  "OrderDate" DATETIME,
  "U_BXPOrderingSequence" INT,
  "U_BXPOrderingTeamID" NVARCHAR(100),
  "OriginNumber" INT,
  "U_BXPPreferredBeginDate" DATETIME,
  "U_BXPPreferredEndDate" DATETIME,
  "RejectedQuantity" DECIMAL(19,6),
  "U_BXPRejectedWarehouse" NVARCHAR(100),
  "Series" INT,
  "StartDate" DATETIME,
  "Status" NVARCHAR(100),
  "Warehouse" NVARCHAR(100),
  "U_BXPMilestoneGroup" NVARCHAR(100),
  "PlannedQty" DECIMAL(19,6),
  "Type" NVARCHAR(8),
  "U_BXPRejectedOutsourcedQuantity" DECIMAL(19,6),
  "U_BXPTopOrderDocEntry" INT,
  "U_BXPTopOrderDocLine" INT,
  "U_BXPTopOrderDocNumber" NVARCHAR(100),
  "U_BXPTopOrderType" NVARCHAR(8),
  PRIMARY KEY ("DocEntry")
);
CREATE TABLE "OWTR" (
  "DocEntry" INT NOT NULL,
  "DocumentNumber" NVARCHAR(100),
  "U_BXPOutsourcingPuODocNumber" INT,
  PRIMARY KEY ("DocEntry")
);
CREATE TABLE "PDN1" (
  "BaseDocumentType" INT,
  "BaseEntry" INT,
  "BaseLine" INT,
  "DocEntry" INT,
  "ItemCode" NVARCHAR(100),
  "LineNum" INT,
  "Price" DECIMAL(19,6),
  "Quantity" DECIMAL(19,6)
);
CREATE TABLE "POR1" (
  "BaseDocumentEntry" INT,
  "BaseDocumentType" INT,
  "U_BXPDeliveryTime" INT,
  "DocEntry" INT,
  "ItemCode" NVARCHAR(100),
  "LineNum" INT,
  "U_BXPMTOScenario" NVARCHAR(100),
  "OpenQuantity" DECIMAL(19,6),
  "Quantity" DECIMAL(19,6),
  "RowDeliveryDate" DATETIME,
  "U_BXPTopOrderDocEntry" INT,
  "U_BXPTopOrderDocLine" INT,
  "U_BXPTopOrderDocNumber" NVARCHAR(100),
  "U_BXPTopOrderType" NVARCHAR(100),
  "UnitPrice" DECIMAL(19,6),
  "VisualOrder" INT
);
CREATE TABLE "POR10" (
  "AftLineNum" INT,
  "DocEntry" INT,
  "LineSeq" INT,
  "LineText" NVARCHAR(254),
  "LineType" NVARCHAR(100),
  "LogInstanc" INT,
  "ObjType" INT,
  "OrderNum" INT
);
CREATE TABLE "PQT1" (
  "DocEntry" INT,
  "ItemCode" NVARCHAR(100),
  "LineNum" INT,
  "Quantity" DECIMAL(19,6)
);
CREATE TABLE "PQT10" (
  "AftLineNum" INT,
  "DocEntry" INT,
  "LineSeq" INT,
  "LineText" NVARCHAR(254),
  "LineType" NVARCHAR(100),
  "LogInstanc" INT,
  "ObjType" INT,
  "OrderNum" INT
);
CREATE TABLE "QUT1" (
  "U_BXPCustomerRefNo" NVARCHAR(100),
  "DocEntry" INT,
  "LineNum" INT,
  "U_BXPMTOScenario" NVARCHAR(100)
);
CREATE TABLE "RDR1" (
  "U_BXPCustomerRefNo" NVARCHAR(100),
  "DocEntry" INT,
  "ItemCode" NVARCHAR(100),
  "LineNum" INT,
  "U_BXPProductionOrderDocEntry" INT,
  "U_BXPProductionOrderDocNumber" NVARCHAR(100),
  "VisualOrder" INT
);
CREATE TABLE "RPD1" (
  "BaseDocumentKey" INT,
  "BaseDocumentType" INT,
  "BaseRow" INT,
  "DocEntry" INT,
  "Quantity" DECIMAL(19,6)
);
CREATE TABLE "WOR1" (
  "DocEntry" INT NOT NULL,
  "LineNum" INT NOT NULL,
  "BaseQuantity" DECIMAL(19,6),
  "U_BXPBxID" NVARCHAR(100),
  "U_BXPComment" NVARCHAR(254),
  "U_BXPCompletedOutsourcedQuantity" DECIMAL(19,6),
  "U_BXPCompletedQuantity" DECIMAL(19,6),
  "U_BXPConsignationSize" DECIMAL(19,6),
  "DistributionRule" NVARCHAR(100),
  "U_BXPDrawingPosNumber" NVARCHAR(100),
  "U_BXPDueDate" DATETIME,
  "U_BXPDueTime" INT,
  "IssuedQty" DECIMAL(19,6),
  "ItemCode" NVARCHAR(100),
  "ItemType" NVARCHAR(100),
  "U_BXPManualPlanning" NVARCHAR(1),
  "U_BXPMilestoneGroup" NVARCHAR(100),
  "U_BXPMilestoneType" INT,
  "U_BXPOperationReference" NVARCHAR(100),
  "ProductionOrderIssueType" NVARCHAR(8),
  "U_BXPProfitCenter" NVARCHAR(100),
  "U_BXPRejectedQuantity" DECIMAL(19,6),
  "U_BXPRejectedWarehouse" NVARCHAR(100),
  "U_BXPRowImage" NVARCHAR(100),
  "U_BXPRowTy" INT,
  "VisOrder" INT,
  "Warehouse" NVARCHAR(100),
  "U_BXPIsProduct" NVARCHAR(1),
  "U_BXPPlannedOutsourcedQuantity" DECIMAL(19,6),
  "PlannedQty" DECIMAL(19,6),
  "U_BXPRejectedOutsourcedQuantity" DECIMAL(19,6),
  PRIMARY KEY ("DocEntry", "LineNum")
);
CREATE TABLE "WTR1" (
  "DocEntry" INT
);
-- END typed tables

-- BEGIN DAL items
-- Items, stock, sales documents and costing (BxPPSDALModule.Items/.Stock/.Costing): the SAP fields and tables their
-- SQL reads and writes beyond the typed tables.
-- items: G/L method of the WIP accounts (W: the warehouse's, C: the item group's, L: the item's per warehouse),
-- purchasable, numbering series
ALTER TABLE "OITM" ADD COLUMN IF NOT EXISTS "GLMethod" NVARCHAR(1) DEFAULT 'W',
  ADD COLUMN IF NOT EXISTS "PrchseItem" NVARCHAR(1) DEFAULT 'Y', ADD COLUMN IF NOT EXISTS "Series" INT;
-- WIP inventory and WIP variance accounts
ALTER TABLE "OITB" ADD COLUMN IF NOT EXISTS "WipAcct" NVARCHAR(15), ADD COLUMN IF NOT EXISTS "WipVarAcct" NVARCHAR(15);
ALTER TABLE "OITW" ADD COLUMN IF NOT EXISTS "WipAcct" NVARCHAR(15), ADD COLUMN IF NOT EXISTS "WipVarAcct" NVARCHAR(15);
-- warehouses: the SAP code is text; nettable ones count in MRP
ALTER TABLE "OWHS" MODIFY "WhsCode" NVARCHAR(8) NOT NULL, ADD COLUMN IF NOT EXISTS "Nettable" NVARCHAR(1) DEFAULT 'Y',
  ADD COLUMN IF NOT EXISTS "WipAcct" NVARCHAR(15), ADD COLUMN IF NOT EXISTS "WipVarAcct" NVARCHAR(15);
-- item prices per price list; Ovrwritten: the price was entered by hand
CREATE TABLE IF NOT EXISTS "ITM1" ("ItemCode" NVARCHAR(50) NOT NULL, "PriceList" INT NOT NULL, "Price" DECIMAL(19,6),
  "Currency" NVARCHAR(3), "Ovrwritten" NVARCHAR(1) DEFAULT 'N', PRIMARY KEY ("ItemCode", "PriceList"));
ALTER TABLE "OADM" ADD COLUMN IF NOT EXISTS "MainCurncy" NVARCHAR(3);
ALTER TABLE "OQUT" ADD COLUMN IF NOT EXISTS "DocNum" INT;
-- batches and serial numbers held by document lines: Direction 2 = allocated to the line (BaseType/BaseEntry/BaseLinNum)
CREATE TABLE IF NOT EXISTS "IBT1" ("ItemCode" NVARCHAR(50) NOT NULL, "BatchNum" NVARCHAR(36) NOT NULL, "WhsCode" NVARCHAR(8),
  "BaseType" INT NOT NULL, "BaseEntry" INT NOT NULL, "BaseLinNum" INT NOT NULL, "Direction" INT NOT NULL, "Quantity" DECIMAL(19,6));
CREATE TABLE IF NOT EXISTS "SRI1" ("ItemCode" NVARCHAR(50) NOT NULL, "IntrSerial" NVARCHAR(36) NOT NULL, "WhsCode" NVARCHAR(8),
  "BaseType" INT NOT NULL, "BaseEntry" INT NOT NULL, "BaseLinNum" INT NOT NULL, "Direction" INT NOT NULL);
-- quantities on hand per bin location (BinAbs = OBIN.AbsEntry): of items, batches and serial numbers (DistNumber)
CREATE TABLE IF NOT EXISTS "OIBQ" ("ItemCode" NVARCHAR(50) NOT NULL, "WhsCode" NVARCHAR(8) NOT NULL, "BinAbs" INT NOT NULL,
  "OnHandQty" DECIMAL(19,6), PRIMARY KEY ("ItemCode", "BinAbs"));
CREATE TABLE IF NOT EXISTS "OBBQ" ("ItemCode" NVARCHAR(50) NOT NULL, "DistNumber" NVARCHAR(36) NOT NULL, "WhsCode" NVARCHAR(8) NOT NULL,
  "BinAbs" INT NOT NULL, "OnHandQty" DECIMAL(19,6), PRIMARY KEY ("ItemCode", "DistNumber", "BinAbs"));
CREATE TABLE IF NOT EXISTS "OSBQ" ("ItemCode" NVARCHAR(50) NOT NULL, "DistNumber" NVARCHAR(36) NOT NULL, "WhsCode" NVARCHAR(8) NOT NULL,
  "BinAbs" INT NOT NULL, "OnHandQty" DECIMAL(19,6), PRIMARY KEY ("ItemCode", "DistNumber", "BinAbs"));
-- stock transfers (to a subcontractor's warehouse)
ALTER TABLE "OWTR" ADD COLUMN IF NOT EXISTS "DocNum" INT, ADD COLUMN IF NOT EXISTS "DocDate" DATETIME,
  ADD COLUMN IF NOT EXISTS "Filler" NVARCHAR(8), ADD COLUMN IF NOT EXISTS "ToWhsCode" NVARCHAR(8),
  ADD COLUMN IF NOT EXISTS "CardCode" NVARCHAR(15), ADD COLUMN IF NOT EXISTS "Ref2" NVARCHAR(100),
  ADD COLUMN IF NOT EXISTS "Comments" NVARCHAR(254), ADD COLUMN IF NOT EXISTS "JrnlMemo" NVARCHAR(50),
  ADD COLUMN IF NOT EXISTS "U_BXPPDCTransactionType" INT;
ALTER TABLE "WTR1" ADD COLUMN IF NOT EXISTS "LineNum" INT, ADD COLUMN IF NOT EXISTS "ItemCode" NVARCHAR(50),
  ADD COLUMN IF NOT EXISTS "Quantity" DECIMAL(19,6), ADD COLUMN IF NOT EXISTS "FromWhsCod" NVARCHAR(8),
  ADD COLUMN IF NOT EXISTS "WhsCode" NVARCHAR(8);
-- costing schema lines: the cost types of a cost formula and the intermediate cost a line adds to
ALTER TABLE "@BXPMACCCOSTSCHEMALINE" ADD COLUMN IF NOT EXISTS "U_BXPIntermediateCost" NVARCHAR(50),
  ADD COLUMN IF NOT EXISTS "U_BXPCostType0" NVARCHAR(50), ADD COLUMN IF NOT EXISTS "U_BXPCostType1" NVARCHAR(50),
  ADD COLUMN IF NOT EXISTS "U_BXPCostType2" NVARCHAR(50), ADD COLUMN IF NOT EXISTS "U_BXPCostType3" NVARCHAR(50),
  ADD COLUMN IF NOT EXISTS "U_BXPCostType4" NVARCHAR(50), ADD COLUMN IF NOT EXISTS "U_BXPCostType5" NVARCHAR(50),
  ADD COLUMN IF NOT EXISTS "U_BXPCostType6" NVARCHAR(50), ADD COLUMN IF NOT EXISTS "U_BXPCostType7" NVARCHAR(50),
  ADD COLUMN IF NOT EXISTS "U_BXPCostType8" NVARCHAR(50), ADD COLUMN IF NOT EXISTS "U_BXPCostType9" NVARCHAR(50);
ALTER TABLE "@BXPMACCPRICESCHEMALINE" ADD COLUMN IF NOT EXISTS "U_BXPIntermediateCost" NVARCHAR(50);
-- END DAL items

-- BEGIN Tx
-- The framework's business objects (Bx/TxBOImplementations, TxDataSet): SAP's user queries (OUQR) and their categories
-- (OQCN), SAP's report layouts (RDOC, resolved by name for printing), the configuration values and the customization
-- of the mobile programs' screens (fields and sorting methods per module).
CREATE TABLE IF NOT EXISTS "OQCN" ("CategoryId" INT NOT NULL, "CatName" NVARCHAR(30), PRIMARY KEY ("CategoryId"));
CREATE TABLE IF NOT EXISTS "OUQR" ("IntrnalKey" INT NOT NULL, "QCategory" INT, "QName" NVARCHAR(100), "QString" LONGTEXT,
  "QType" NVARCHAR(1), PRIMARY KEY ("IntrnalKey"));
CREATE TABLE IF NOT EXISTS "RDOC" ("DocCode" NVARCHAR(8) NOT NULL, "DocName" NVARCHAR(100), PRIMARY KEY ("DocCode"));
CREATE TABLE IF NOT EXISTS "@BXPCONFIGURATION" ("Code" NVARCHAR(50) NOT NULL, "Name" NVARCHAR(100), "U_BXPValue" NVARCHAR(254),
  PRIMARY KEY ("Code"));
CREATE TABLE IF NOT EXISTS "@BXPCUSTOMIZATIONFIELDS" ("Code" NVARCHAR(50) NOT NULL, "Name" NVARCHAR(100),
  "U_BXPModule" NVARCHAR(50), "U_BXPScreen" NVARCHAR(100), "U_BXPLabel" NVARCHAR(254), "U_BXPFieldName" NVARCHAR(100),
  "U_BXPFieldType" NVARCHAR(30), "U_BXPFieldDisplayType" NVARCHAR(30), "U_BXPFolderName" NVARCHAR(100),
  "U_BXPOnExternalForm" NVARCHAR(1), "U_BXPVisible" NVARCHAR(1), "U_BXPReadOnly" NVARCHAR(1), "U_BXPDataRepeater" NVARCHAR(1),
  "U_BXPProtected" NVARCHAR(1), PRIMARY KEY ("Code"));
CREATE TABLE IF NOT EXISTS "@BXPCUSTSORTINGMETHODDEFINITIONS" ("Code" NVARCHAR(50) NOT NULL, "Name" NVARCHAR(100),
  "U_BXPModule" NVARCHAR(50), "U_BXPScreen" NVARCHAR(100), "U_BXPDataRepeater" NVARCHAR(100), "U_BXPIndex" INT,
  "U_BXPDescription" NVARCHAR(254), "U_BXPField1" NVARCHAR(100), "U_BXPField2" NVARCHAR(100), "U_BXPField3" NVARCHAR(100),
  "U_BXPField4" NVARCHAR(100), "U_BXPMode" INT, PRIMARY KEY ("Code"));
-- END Tx

-- BEGIN DAL pdc
-- PDC bookings, resources, business partners and employees, company settings (BxPPSDALModule.PDC/.Resources/.Settings):
-- the SAP fields and tables their SQL reads beyond the typed tables, the company's settings row and the add-on's
-- configuration values.
-- terminal configuration by terminal ID (Code); extended configuration per employee and/or work center (empty: any)
ALTER TABLE "@BXPPDCTERMINALCONFIGURATION" ADD COLUMN IF NOT EXISTS "Code" NVARCHAR(50);
ALTER TABLE "@BXPPDCEXTENDEDCONFIGURATION" ADD COLUMN IF NOT EXISTS "Code" NVARCHAR(50),
  ADD COLUMN IF NOT EXISTS "U_BXPEmployeeID" INT, ADD COLUMN IF NOT EXISTS "U_BXPWorkCenter" NVARCHAR(100);
-- the PIN code an employee logs in with at a terminal
ALTER TABLE "OHEM" ADD COLUMN IF NOT EXISTS "U_BXPPinCode" NVARCHAR(50);
-- users and their defaults group (default warehouse)
CREATE TABLE IF NOT EXISTS "OUSR" ("USERID" INT NOT NULL PRIMARY KEY, "USER_CODE" NVARCHAR(25), "U_NAME" NVARCHAR(155),
  "DfltsGroup" NVARCHAR(20));
CREATE TABLE IF NOT EXISTS "OUDG" ("Code" NVARCHAR(20) NOT NULL PRIMARY KEY, "Name" NVARCHAR(100), "Warehouse" NVARCHAR(8));
-- the company: decimal places, local currency, default warehouse, holiday calendar, perpetual inventory, address
ALTER TABLE "OADM" ADD COLUMN IF NOT EXISTS "SumDec" INT, ADD COLUMN IF NOT EXISTS "PriceDec" INT,
  ADD COLUMN IF NOT EXISTS "RateDec" INT, ADD COLUMN IF NOT EXISTS "QtyDec" INT, ADD COLUMN IF NOT EXISTS "PercentDec" INT,
  ADD COLUMN IF NOT EXISTS "MeasureDec" INT, ADD COLUMN IF NOT EXISTS "MainCurncy" NVARCHAR(3),
  ADD COLUMN IF NOT EXISTS "DfltWhs" NVARCHAR(8), ADD COLUMN IF NOT EXISTS "HldCode" NVARCHAR(20),
  ADD COLUMN IF NOT EXISTS "ContInvnt" NVARCHAR(1), ADD COLUMN IF NOT EXISTS "CompnyAddr" NVARCHAR(254),
  ADD COLUMN IF NOT EXISTS "Country" NVARCHAR(3), ADD COLUMN IF NOT EXISTS "PrintHeadr" NVARCHAR(100),
  ADD COLUMN IF NOT EXISTS "Phone1" NVARCHAR(20), ADD COLUMN IF NOT EXISTS "Phone2" NVARCHAR(20),
  ADD COLUMN IF NOT EXISTS "Fax" NVARCHAR(20), ADD COLUMN IF NOT EXISTS "E_Mail" NVARCHAR(100),
  ADD COLUMN IF NOT EXISTS "Manager" NVARCHAR(100), ADD COLUMN IF NOT EXISTS "TaxIdNum" NVARCHAR(32),
  ADD COLUMN IF NOT EXISTS "FreeZoneNo" NVARCHAR(32);
CREATE TABLE IF NOT EXISTS "ADM1" ("Street" NVARCHAR(100), "Block" NVARCHAR(100), "City" NVARCHAR(100),
  "County" NVARCHAR(100), "ZipCode" NVARCHAR(20), "State" NVARCHAR(3), "IntrntAdrs" NVARCHAR(100));
INSERT INTO "OADM" ("CompnyName", "CompnyAddr", "Country", "PrintHeadr", "DateSeparator", "DateTemplate", "TimeTemplate",
  "DecimalSeparator", "ThousandthsSeparator", "DisplayCurrencyOnTheRight", "SystemCurrency", "MainCurncy",
  "SumDec", "PriceDec", "RateDec", "QtyDec", "PercentDec", "MeasureDec", "DfltWhs", "HldCode", "ContInvnt")
VALUES ('Company', 'Main Street 1', 'DE', 'Company', '.', '1', '0', '.', ',', 'Y', 'EUR', 'EUR',
  2, 2, 4, 3, 2, 3, '01', NULL, 'Y');
INSERT INTO "ADM1" ("Street", "City", "ZipCode") VALUES ('Main Street 1', 'City', '10000');
-- the add-on's configuration values (table in section Tx) that the Mobile PDC start-up reads, with the defaults its
-- code uses for a missing key
INSERT IGNORE INTO "@BXPCONFIGURATION" ("Code", "Name", "U_BXPValue") VALUES
  ('BXTCDL', 'BXTCDL', 'en'), ('BXPTCSBE', 'BXPTCSBE', 'Y'), ('BXPTCEPS', 'BXPTCEPS', 'N'), ('BXPTCITM', 'BXPTCITM', '30'),
  ('BXPTCSTM', 'BXPTCSTM', '0'), ('BXPTCWMB', 'BXPTCWMB', 'N'), ('BXPTCAMB', 'BXPTCAMB', 'N'), ('BXPTCEPT', 'BXPTCEPT', 'Y'), ('BXPTCEPD', 'BXPTCEPD', 'Y'),
  ('BXPTCEQC', 'BXPTCEQC', 'Y'), ('BXPTCEWM', 'BXPTCEWM', 'Y'), ('BXPTCWCJ', 'BXPTCWCJ', 'Y'), ('BXPTCWCT', 'BXPTCWCT', 'Y'),
  ('BXPTMACD', 'BXPTMACD', '750'), ('BXPTMACI', 'BXPTMACI', '480'), ('BXPTMEAC', 'BXPTMEAC', 'N'), ('BXPTMDLP', 'BXPTMDLP', 'N'),
  ('BXPTCMIO', 'BXPTCMIO', 'Y'), ('BXPRFLOM', 'BXPRFLOM', 'N'), ('BXPTCSMQ', 'BXPTCSMQ', 'N'), ('BXPTCSPQ', 'BXPTCSPQ', 'N'),
  ('BXPTCSMS', 'BXPTCSMS', 'N'), ('BXPTCSPS', 'BXPTCSPS', 'N'), ('BXPTCPFM', 'BXPTCPFM', 'Y'), ('BXPTCPFP', 'BXPTCPFP', 'Y'),
  ('BXPTCPFB', 'BXPTCPFB', 'N'), ('BXPTCLOU', 'BXPTCLOU', 'Y'), ('BXPTCCIM', 'BXPTCCIM', 'N'), ('TCPDCLPP', 'TCPDCLPP', 'N'),
  ('BXPTCEPB', 'BXPTCEPB', 'N'), ('PDCELM', 'PDCELM', 'N'), ('PDCOBP', 'PDCOBP', '0'), ('BXPTCFEB', 'BXPTCFEB', 'N'),
  ('BXPTCFMB', 'BXPTCFMB', 'Y');
-- the real-time scheduler's heartbeat: the date (yyyyMMdd) and time it last ran
INSERT IGNORE INTO "@BXPCONFIGURATION" ("Code", "Name", "U_BXPValue") VALUES ('OBNETEC010', 'OBNETEC010', NULL), ('OBNETEC011', 'OBNETEC011', NULL);
-- END DAL pdc

-- BEGIN DAL production
-- Fields read and written by the production-order and routing SQL of the DAL: the project of an order and the
-- valuation method of an operation's item.
ALTER TABLE "OWOR" ADD COLUMN IF NOT EXISTS "Project" NVARCHAR(20);
ALTER TABLE "OITM" ADD COLUMN IF NOT EXISTS "EvalSystem" NVARCHAR(1);
-- END DAL production

-- BEGIN DAL customizing
-- Purchasing, inventory documents, SAP B1 customizing and the PMX objects (BxPPSDALModule.Purchasing/
-- .InventoryDocuments/.Customizing): the SAP fields and tables their SQL reads and writes beyond the typed tables.
-- business partners: the customer connected to a vendor, the address on delivery notes
ALTER TABLE "OCRD" ADD COLUMN IF NOT EXISTS "ConnBP" NVARCHAR(15), ADD COLUMN IF NOT EXISTS "Address" NVARCHAR(254);
ALTER TABLE "OPOR" ADD COLUMN IF NOT EXISTS "DocDueDate" DATETIME;
-- goods receipts PO of outsourced operations, tagged with a BxID; their text lines (PDN10)
ALTER TABLE "OPDN" ADD COLUMN IF NOT EXISTS "Ref2" NVARCHAR(100), ADD COLUMN IF NOT EXISTS "NumAtCard" NVARCHAR(100),
  ADD COLUMN IF NOT EXISTS "Comments" NVARCHAR(254), ADD COLUMN IF NOT EXISTS "JrnlMemo" NVARCHAR(50),
  ADD COLUMN IF NOT EXISTS "U_BXPBxID" NVARCHAR(100);
CREATE TABLE IF NOT EXISTS "PDN10" ("DocEntry" INT NOT NULL, "LineSeq" INT NOT NULL, "AftLineNum" INT, "OrderNum" INT,
  "LineType" NVARCHAR(1), "LineText" NVARCHAR(254), "ObjType" INT, "LogInstanc" INT, PRIMARY KEY ("DocEntry", "LineSeq"));
-- goods issues and receipts: number and date, the outsourcing purchase order, the PDC transaction that posted them
ALTER TABLE "OIGE" ADD COLUMN IF NOT EXISTS "DocDate" DATETIME;
ALTER TABLE "OIGN" ADD COLUMN IF NOT EXISTS "U_BXPOutsourcingPuODocNumber" INT,
  ADD COLUMN IF NOT EXISTS "U_BXPPDCTransactionType" INT;
ALTER TABLE "IGE1" ADD COLUMN IF NOT EXISTS "LineNum" INT;
-- the PMX fields of issue and receipt lines: location, quality status, quantity, batches, best before, logistic unit
ALTER TABLE "IGE1" ADD COLUMN IF NOT EXISTS "U_PMX_LOCO" NVARCHAR(254), ADD COLUMN IF NOT EXISTS "U_PMX_QYSC" NVARCHAR(254),
  ADD COLUMN IF NOT EXISTS "U_PMX_QUAN" NVARCHAR(254), ADD COLUMN IF NOT EXISTS "U_PMX_BATC" NVARCHAR(254),
  ADD COLUMN IF NOT EXISTS "U_PMX_BAT2" NVARCHAR(254), ADD COLUMN IF NOT EXISTS "U_PMX_BBDT" NVARCHAR(254),
  ADD COLUMN IF NOT EXISTS "U_PMX_LUID" NVARCHAR(254), ADD COLUMN IF NOT EXISTS "U_PMX_SSCC" NVARCHAR(254),
  ADD COLUMN IF NOT EXISTS "U_PMX_PQY2" NVARCHAR(254);
ALTER TABLE "IGN1" ADD COLUMN IF NOT EXISTS "U_PMX_LOCO" NVARCHAR(254), ADD COLUMN IF NOT EXISTS "U_PMX_QYSC" NVARCHAR(254),
  ADD COLUMN IF NOT EXISTS "U_PMX_QUAN" NVARCHAR(254), ADD COLUMN IF NOT EXISTS "U_PMX_BATC" NVARCHAR(254),
  ADD COLUMN IF NOT EXISTS "U_PMX_BAT2" NVARCHAR(254), ADD COLUMN IF NOT EXISTS "U_PMX_BBDT" NVARCHAR(254),
  ADD COLUMN IF NOT EXISTS "U_PMX_LUID" NVARCHAR(254), ADD COLUMN IF NOT EXISTS "U_PMX_SSCC" NVARCHAR(254);
-- manual journal entries (transaction type 30) and the document that created an entry's lines (CreatedBy)
ALTER TABLE "OJDT" ADD COLUMN IF NOT EXISTS "RefDate" DATETIME, ADD COLUMN IF NOT EXISTS "DueDate" DATETIME,
  ADD COLUMN IF NOT EXISTS "TaxDate" DATETIME, ADD COLUMN IF NOT EXISTS "Ref2" NVARCHAR(100),
  ADD COLUMN IF NOT EXISTS "Memo" NVARCHAR(254), ADD COLUMN IF NOT EXISTS "TransCurr" NVARCHAR(3);
ALTER TABLE "JDT1" ADD COLUMN IF NOT EXISTS "RefDate" DATETIME, ADD COLUMN IF NOT EXISTS "CreatedBy" INT;
-- the row whose write lock serialises the postings of concurrent DI transactions
CREATE TABLE IF NOT EXISTS "BX_DILOCK" ("Id" INT NOT NULL PRIMARY KEY, "Counter" BIGINT NOT NULL DEFAULT 0, "LastUpdate" DATETIME);
INSERT IGNORE INTO "BX_DILOCK" ("Id", "Counter") VALUES (1, 0);
-- user queries, query categories (see Tx), formatted searches (CSHS: ActionT 2 = the user query QueryId)
ALTER TABLE "OUQR" ADD COLUMN IF NOT EXISTS "QCategory" INT, ADD COLUMN IF NOT EXISTS "QType" NVARCHAR(1);
CREATE TABLE IF NOT EXISTS "CSHS" ("IndexID" INT NOT NULL PRIMARY KEY, "FormID" NVARCHAR(20), "ItemID" NVARCHAR(50),
  "ColID" NVARCHAR(50), "ActionT" INT, "QueryId" INT, "Refresh" NVARCHAR(1), "FieldID" NVARCHAR(50),
  "FrceRfrsh" NVARCHAR(1), "ByField" NVARCHAR(1));
-- user-defined fields (CUFD: AliasID without U_) and their valid values (UFD1)
CREATE TABLE IF NOT EXISTS "CUFD" ("TableID" NVARCHAR(50) NOT NULL, "FieldID" INT NOT NULL, "AliasID" NVARCHAR(50),
  "Descr" NVARCHAR(100), PRIMARY KEY ("TableID", "FieldID"));
CREATE TABLE IF NOT EXISTS "UFD1" ("TableID" NVARCHAR(50) NOT NULL, "FieldID" INT NOT NULL, "IndexID" INT NOT NULL,
  "FldValue" NVARCHAR(254), "Descr" NVARCHAR(254), PRIMARY KEY ("TableID", "FieldID", "IndexID"));
-- UDF categories of forms (OUFC) and the fields of a form in a category, in order (UFC1)
CREATE TABLE IF NOT EXISTS "OUFC" ("CodeID" INT NOT NULL PRIMARY KEY, "NameID" NVARCHAR(100), "FormID" INT, "UserSign" INT);
CREATE TABLE IF NOT EXISTS "UFC1" ("FormID" NVARCHAR(20) NOT NULL, "FieldID" NVARCHAR(100) NOT NULL, "CodeID" INT,
  "Order" INT, "UserSign" INT, PRIMARY KEY ("FormID", "FieldID"));
-- document numbering series (ObjectCode: the object type as text; SeriesType I: items)
CREATE TABLE IF NOT EXISTS "NNM1" ("Series" INT NOT NULL PRIMARY KEY, "ObjectCode" NVARCHAR(20), "SeriesName" NVARCHAR(50),
  "NextNumber" INT, "IsManual" NVARCHAR(1) DEFAULT 'N', "BeginStr" NVARCHAR(20), "EndStr" NVARCHAR(20), "NumSize" INT,
  "SeriesType" NVARCHAR(1), "Locked" NVARCHAR(1) DEFAULT 'N');
-- PMX warehouse management. PMX_EXDB names the PMX extra database; empty, the PMX interface is off. To turn it on, the
-- company database serves as its own extra database: INSERT INTO "PMX_EXDB" VALUES (DATABASE()).
CREATE TABLE IF NOT EXISTS "PMX_EXDB" ("ExtraDb" NVARCHAR(128));
-- extensions (PMX_PROP), their parameters with defaults (PMX_EXPA) and the values set (PMX_PAVA); the production
-- extension names the procedures of the extra database (PC-ISIC: components to consume, PC-ISRL: remove locks)
CREATE TABLE IF NOT EXISTS "PMX_PROP" ("Code" NVARCHAR(20) NOT NULL PRIMARY KEY, "ExtensionCode" NVARCHAR(20));
CREATE TABLE IF NOT EXISTS "PMX_EXPA" ("Code" NVARCHAR(20) NOT NULL PRIMARY KEY, "ExtensionCode" NVARCHAR(20),
  "GeneralParameterCode" NVARCHAR(20), "DefaultValue" NVARCHAR(254));
CREATE TABLE IF NOT EXISTS "PMX_PAVA" ("ParameterCode" NVARCHAR(20) NOT NULL, "PropertyCode" NVARCHAR(100) NOT NULL,
  "ParameterValue" NVARCHAR(254), PRIMARY KEY ("ParameterCode", "PropertyCode"));
INSERT IGNORE INTO "PMX_PROP" VALUES ('PRDCTRL', 'PRD');
INSERT IGNORE INTO "PMX_EXPA" VALUES ('PRD-ISIC', 'PRD', 'PC-ISIC', 'PMX_SP_ProductionComponentsToConsume'),
  ('PRD-ISRL', 'PRD', 'PC-ISRL', 'PMX_SP_RemoveLocksForProductionOrderLine');
-- production lines (input/output locations), company settings, logistic units (LUID with their SSCC), stock per
-- location and logistic unit, and stock locked for documents (production order lines: BaseType 202)
CREATE TABLE IF NOT EXISTS "PMX_OSPL" ("Code" NVARCHAR(50) NOT NULL PRIMARY KEY, "InputLocationCode" NVARCHAR(50),
  "OutputLocationCode" NVARCHAR(50));
CREATE TABLE IF NOT EXISTS "PMX_OSCO" ("DefaultQSCodeProduction" NVARCHAR(20));
INSERT INTO "PMX_OSCO" VALUES ('RELEASED');
ALTER TABLE "OWOR" ADD COLUMN IF NOT EXISTS "U_PMX_PLCD" NVARCHAR(50), ADD COLUMN IF NOT EXISTS "U_PMX_BTCH" NVARCHAR(36),
  ADD COLUMN IF NOT EXISTS "U_PMX_BTC2" NVARCHAR(36), ADD COLUMN IF NOT EXISTS "U_PMX_BBDT" DATETIME,
  ADD COLUMN IF NOT EXISTS "U_PMX_PRST" NVARCHAR(20);
ALTER TABLE "OWHS" ADD COLUMN IF NOT EXISTS "U_PMX_IMBP" NVARCHAR(1) DEFAULT 'N';
ALTER TABLE "OITM" ADD COLUMN IF NOT EXISTS "U_PMX_HBBD" NVARCHAR(1) DEFAULT 'N', ADD COLUMN IF NOT EXISTS "U_PMX_HBN2" NVARCHAR(1) DEFAULT 'N',
  ADD COLUMN IF NOT EXISTS "U_PMX_ICAW" NVARCHAR(1) DEFAULT 'N', ADD COLUMN IF NOT EXISTS "U_PMX_DQUM" DECIMAL(19,6),
  ADD COLUMN IF NOT EXISTS "U_PMX_UOMD" INT, ADD COLUMN IF NOT EXISTS "U_PMX_UM2D" INT;
CREATE TABLE IF NOT EXISTS "PMX_LUID" ("InternalKey" INT NOT NULL AUTO_INCREMENT PRIMARY KEY, "SSCC" NVARCHAR(18),
  "SupplierPalletNumber" NVARCHAR(50), "UserSign" INT, "CreateDate" DATETIME);
CREATE TABLE IF NOT EXISTS "PMX_INVT" ("InternalKey" INT NOT NULL AUTO_INCREMENT PRIMARY KEY, "ItemCode" NVARCHAR(50),
  "StorLocCode" NVARCHAR(50), "LogUnitIdentKey" INT, "SSCC" NVARCHAR(18), "QualityStatusCode" NVARCHAR(20),
  "BatchNumber" NVARCHAR(36), "InternalBatchNumber" NVARCHAR(36), "BestBeforeDate" DATETIME, "Quantity" DECIMAL(19,6),
  "QuantityUom2" DECIMAL(19,6), "ConsummationAlgorithm" NVARCHAR(20));
CREATE TABLE IF NOT EXISTS "PMX_INLD" ("InternalKey" INT NOT NULL AUTO_INCREMENT PRIMARY KEY, "BaseType" INT,
  "BaseEntry" INT, "BaseLine" INT, "ItemCode" NVARCHAR(50), "StorLocCode" NVARCHAR(50), "LogUnitIdentKey" INT,
  "Quantity" DECIMAL(19,6));
-- The procedures (EXECUTE IMMEDIATE keeps each body one statement for the command-line client and the driver alike).
-- A new logistic unit: its SSCC is extension digit 0, company prefix 0000000, the LUID as 9 digits and the GS1 check digit.
EXECUTE IMMEDIATE 'CREATE OR REPLACE PROCEDURE "PMX_SP_CreateSSCC"(IN p_supplierPalletNumber NVARCHAR(50), IN p_userSign INT, OUT p_luid INT)
BEGIN
  DECLARE v_digits VARCHAR(17);
  DECLARE v_sum INT DEFAULT 0;
  DECLARE i INT DEFAULT 1;
  INSERT INTO "PMX_LUID" ("SupplierPalletNumber", "UserSign", "CreateDate") VALUES (p_supplierPalletNumber, p_userSign, NOW());
  SET p_luid = LAST_INSERT_ID();
  SET v_digits = CONCAT(''00000000'', LPAD(p_luid, 9, ''0''));
  WHILE i <= 17 DO
    SET v_sum = v_sum + CAST(SUBSTRING(v_digits, i, 1) AS SIGNED) * IF(i % 2 = 1, 3, 1);
    SET i = i + 1;
  END WHILE;
  UPDATE "PMX_LUID" SET "SSCC" = CONCAT(v_digits, (10 - v_sum % 10) % 10) WHERE "InternalKey" = p_luid;
END';
-- The stock to consume for a production order's milestone: the stock (not locked for other documents) of the items of
-- its material lines in that milestone group, at the input location of the order's production line.
EXECUTE IMMEDIATE 'CREATE OR REPLACE PROCEDURE "PMX_SP_ProductionComponentsToConsume"(IN p_productionOrderDocEntry INT, IN p_productionOrderMilestone NVARCHAR(100))
  SELECT l."DocEntry", l."LineNum", l."ItemCode", s."BatchNumber", s."InternalBatchNumber", s."BestBeforeDate",
    s."LogUnitIdentKey" AS "LUID", s."SSCC", s."StorLocCode" AS "LocationCode", s."QualityStatusCode", s."Quantity", s."QuantityUom2",
    s."ConsummationAlgorithm"
  FROM "WOR1" l
  INNER JOIN "OWOR" o ON o."DocEntry" = l."DocEntry"
  INNER JOIN "PMX_INVT" s ON s."ItemCode" = l."ItemCode"
  LEFT JOIN "PMX_OSPL" p ON p."Code" = o."U_PMX_PLCD"
  WHERE l."DocEntry" = p_productionOrderDocEntry AND l."U_BXPMilestoneGroup" = p_productionOrderMilestone
    AND (p."InputLocationCode" IS NULL OR s."StorLocCode" = p."InputLocationCode")
    AND NOT EXISTS (SELECT 1 FROM "PMX_INLD" k WHERE k."LogUnitIdentKey" = s."LogUnitIdentKey" AND k."ItemCode" = s."ItemCode"
      AND NOT (k."BaseType" = 202 AND k."BaseEntry" = p_productionOrderDocEntry))
  ORDER BY l."LineNum", s."BestBeforeDate", s."InternalKey"';
-- Removes the stock locks of a production order line (all lines for NULL or -1); error 0 and no message on success.
EXECUTE IMMEDIATE 'CREATE OR REPLACE PROCEDURE "PMX_SP_RemoveLocksForProductionOrderLine"(IN p_productionDocEntry INT, IN p_productionLineNum INT, OUT p_error INT, OUT p_error_message NVARCHAR(256))
BEGIN
  IF NOT EXISTS (SELECT 1 FROM "OWOR" WHERE "DocEntry" = p_productionDocEntry) THEN
    SET p_error = 1;
    SET p_error_message = CONCAT(''No production order '', p_productionDocEntry);
  ELSE
    DELETE FROM "PMX_INLD" WHERE "BaseType" = 202 AND "BaseEntry" = p_productionDocEntry
      AND (p_productionLineNum IS NULL OR p_productionLineNum < 0 OR "BaseLine" = p_productionLineNum);
    SET p_error = 0;
    SET p_error_message = NULL;
  END IF;
END';
-- END DAL customizing

-- BEGIN FlexProd
-- The FlexProd log (written by FlexProd.LogToDB) and the customer objects of the FlexProd planning: the old chain
-- lines, the assembly-line statistics and the chain fields of production orders and items.
CREATE TABLE IF NOT EXISTS "bxp_Log" (
  "Id" BIGINT NOT NULL AUTO_INCREMENT,
  "LogDate" DATETIME NOT NULL,
  "EntryType" NVARCHAR(20) NOT NULL,
  "Source" NVARCHAR(50),
  "Message" LONGTEXT,
  "DocEntry" INT,
  "DocNum" NVARCHAR(20),
  "ItemCode" NVARCHAR(50),
  "Quantity" DECIMAL(19,6),
  "Info" LONGTEXT,
  PRIMARY KEY ("Id")
);
CREATE TABLE IF NOT EXISTS "@XX_PRODORDERCONS" (
  "Code" NVARCHAR(50) NOT NULL,
  "Name" NVARCHAR(100),
  "U_ProDE" INT,
  "U_ItmCd" NVARCHAR(50),
  "U_CSize" DECIMAL(19,6),
  "U_Qty" DECIMAL(19,6),
  "U_CQty" DECIMAL(19,6),
  "U_VisOr" INT,
  "U_ForIt" LONGTEXT,
  PRIMARY KEY ("Code")
);
CREATE TABLE IF NOT EXISTS "@XX_FPSZALSTAT" (
  "Code" NVARCHAR(50) NOT NULL,
  "Name" NVARCHAR(100),
  "U_Date" DATETIME,
  "U_AssWC" NVARCHAR(50),
  "U_PlanFr" INT,
  "U_PlanTo" INT,
  "U_RealFr" INT,
  "U_RealTo" INT,
  "U_ModDt" DATETIME,
  "U_ModTm" INT,
  PRIMARY KEY ("Code")
);
ALTER TABLE "OWOR" ADD COLUMN IF NOT EXISTS "U_XXPlDay" DATETIME, ADD COLUMN IF NOT EXISTS "U_XXCkDay" DATETIME,
  ADD COLUMN IF NOT EXISTS "U_XXChnID" NVARCHAR(100), ADD COLUMN IF NOT EXISTS "U_XXCsTabla" NVARCHAR(100);
ALTER TABLE "OITM" ADD COLUMN IF NOT EXISTS "U_HlfGr" NVARCHAR(10);
-- END FlexProd

-- BEGIN numbering and price lists
-- SAP's numbering of objects without a series (ONNM): AutoKey is the next free number of the object (ObjectCode);
-- the add-on's order recommendations (ORCM) take their numbers from here.
CREATE TABLE IF NOT EXISTS "ONNM" ("ObjectCode" NVARCHAR(20) NOT NULL PRIMARY KEY, "AutoKey" INT NOT NULL DEFAULT 1);
INSERT INTO "ONNM" ("ObjectCode", "AutoKey") VALUES ('OrderRecommendation', 1);
-- price lists: the SAP fields that the price list look-up reads by their SAP names (BxPPSBLLModule.ItemGroupsAndPriceLists): the number
-- (ListNum, the typed PriceListNo), rounding rule (U/D), rounding format (integer and decimal digits), primary currency
ALTER TABLE "OPLN" ADD COLUMN IF NOT EXISTS "ListNum" INT AS ("PriceListNo") VIRTUAL,
  ADD COLUMN IF NOT EXISTS "RoundRule" NVARCHAR(1), ADD COLUMN IF NOT EXISTS "RndFrmtInt" INT,
  ADD COLUMN IF NOT EXISTS "RndFrmtDec" INT, ADD COLUMN IF NOT EXISTS "PrimCurr" NVARCHAR(3);
-- END numbering and price lists

-- BEGIN mobile customization and bins
-- user-defined fields: their edit size and default value (the field definitions of the mobile customization read them)
ALTER TABLE "CUFD" ADD COLUMN IF NOT EXISTS "EditSize" INT, ADD COLUMN IF NOT EXISTS "Dflt" NVARCHAR(254);
-- bin locations: SAP's internal number of a bin is its AbsEntry (the terminal looks a bin up again by it)
ALTER TABLE "OBIN" DROP COLUMN IF EXISTS "InternalNumber", ADD COLUMN "InternalNumber" INT AS ("AbsEntry") VIRTUAL;
-- END mobile customization and bins

-- BEGIN order recommendations and outsourcing
-- order recommendations (ORCM): the SAP fields the insert's unit-of-measure fix-up SQL sets (BxPPSBLLModule_Core);
-- items' inventory unit entry and the units of measure (OUOM) it reads
ALTER TABLE "ORCM" ADD COLUMN IF NOT EXISTS "ItemCode" NVARCHAR(50), ADD COLUMN IF NOT EXISTS "OrderType" NVARCHAR(1),
  ADD COLUMN IF NOT EXISTS "Quantity" DECIMAL(19,6), ADD COLUMN IF NOT EXISTS "NumPerMsr" DECIMAL(19,6),
  ADD COLUMN IF NOT EXISTS "UOM" NVARCHAR(100), ADD COLUMN IF NOT EXISTS "UomEntry" INT;
ALTER TABLE "OITM" ADD COLUMN IF NOT EXISTS "IUoMEntry" INT;
CREATE TABLE IF NOT EXISTS "OUOM" ("UomEntry" INT NOT NULL PRIMARY KEY, "UomCode" NVARCHAR(20), "UomName" NVARCHAR(100));
-- purchase order lines of outsourced operations: the production order they work for (as on sales order lines)
ALTER TABLE "POR1" ADD COLUMN IF NOT EXISTS "U_BXPProductionOrderDocEntry" INT,
  ADD COLUMN IF NOT EXISTS "U_BXPProductionOrderDocNumber" NVARCHAR(100);
-- END order recommendations and outsourcing
