// The typed tables and rows of BxPPSDataSet: one DataTable/DataRow pair per table, columns named as in the database.
using System;
using System.Collections.Generic;
using System.Data;
using BxLibCore;

namespace BxPPSDataSets
{
    public partial class BxPPSDataSet
    {
        #region AbsenceReasons

        public partial class AbsenceReasonsDataTable : BxTypedTable<AbsenceReasonsRow>, BxDALInterfaces.BxIUserTable
        {
            public AbsenceReasonsDataTable() : base("@BXPABSENCEREASONS")
            {
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPReason", typeof(string));
            }
            public DataColumn CodeColumn { get { return Columns[0]; } }
            public DataColumn ReasonColumn { get { return Columns[1]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new AbsenceReasonsRow(builder); }
        }

        public partial class AbsenceReasonsRow : BxTypedRow
        {
            public AbsenceReasonsRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public string Reason { get { return GetString(1); } set { SetValue(1, value); } }
        }

        #endregion

        #region AttendanceLog

        public partial class AttendanceLogDataTable : BxTypedTable<AttendanceLogRow>, BxDALInterfaces.BxIUserTable
        {
            public AttendanceLogDataTable() : base("@BXPATTENDANCELOG")
            {
                AddColumn("U_BXPAction", typeof(string));
                AddColumn("U_BXPAddedByAdministrator", typeof(string));
                AddColumn("U_BXPAdminDate", typeof(DateTime));
                AddColumn("U_BXPAdminTime", typeof(int));
                AddColumn("U_BXPAdministratorUser", typeof(string));
                AddColumn("U_BXPCanceled", typeof(string));
                AddColumn("Code", typeof(string));
                AddColumn("DepartmentNameTrans", typeof(string));
                AddColumn("U_BXPEmployeeCardCode", typeof(string));
                AddColumn("U_BXPEmployeeID", typeof(int));
                AddColumn("EmployeeNameTrans", typeof(string));
                AddColumn("U_BXPErrorCode", typeof(string));
                AddColumn("U_BXPErrorKind", typeof(string));
                AddColumn("U_BXPErrorText", typeof(string));
                AddColumn("U_BXPIntegritySignature", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("OriginalPostingDateTrans", typeof(DateTime));
                AddColumn("OriginalPostingTimeTrans", typeof(string));
                AddColumn("PostingDateTrans", typeof(DateTime));
                AddColumn("PostingTimeTrans", typeof(string));
                AddColumn("U_BXPReasonCode", typeof(string));
                AddColumn("ReasonNameTrans", typeof(string));
                AddColumn("U_BXPTimeStamp", typeof(string));
                AddColumn("U_BXPTimeStampOriginal", typeof(string));
            }
            public DataColumn CanceledColumn { get { return Columns[5]; } }
            public DataColumn CodeColumn { get { return Columns[6]; } }
            public DataColumn EmployeeIDColumn { get { return Columns[9]; } }
            public DataColumn TimeStampColumn { get { return Columns[22]; } }
            public DataColumn TimeStampOriginalColumn { get { return Columns[23]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new AttendanceLogRow(builder); }
            public AttendanceLogRow NewAttendanceLogRow() { return (AttendanceLogRow)NewRow(); }
        }

        public partial class AttendanceLogRow : BxTypedRow
        {
            public AttendanceLogRow(DataRowBuilder builder) : base(builder) { }
            public bool Action { get { return GetBool(0); } set { SetBool(0, value); } }
            public bool AddedByAdministrator { get { return GetBool(1); } set { SetBool(1, value); } }
            public DateTime AdminDate { get { return GetDate(2); } set { SetDate(2, value); } }
            public BxTime AdminTime { get { return GetTime(3); } set { SetTime(3, value); } }
            public string AdministratorUser { get { return GetString(4); } set { SetValue(4, value); } }
            public bool Canceled { get { return GetBool(5); } set { SetBool(5, value); } }
            public string Code { get { return GetString(6); } set { SetValue(6, value); } }
            public string DepartmentNameTrans { get { return GetString(7); } set { SetValue(7, value); } }
            public string EmployeeCardCode { get { return GetString(8); } set { SetValue(8, value); } }
            public int EmployeeID { get { return Get<int>(9); } set { SetValue(9, value); } }
            public string EmployeeNameTrans { get { return GetString(10); } set { SetValue(10, value); } }
            public string ErrorCode { get { return GetString(11); } set { SetValue(11, value); } }
            public string ErrorKind { get { return GetString(12); } set { SetValue(12, value); } }
            public string ErrorText { get { return GetString(13); } set { SetValue(13, value); } }
            public string IntegritySignature { get { return GetString(14); } set { SetValue(14, value); } }
            public string Name { get { return GetString(15); } set { SetValue(15, value); } }
            public DateTime OriginalPostingDateTrans { get { return GetDate(16); } set { SetDate(16, value); } }
            public string OriginalPostingTimeTrans { get { return GetString(17); } set { SetValue(17, value); } }
            public DateTime PostingDateTrans { get { return GetDate(18); } set { SetDate(18, value); } }
            public string PostingTimeTrans { get { return GetString(19); } set { SetValue(19, value); } }
            public string ReasonCode { get { return GetString(20); } set { SetValue(20, value); } }
            public string ReasonNameTrans { get { return GetString(21); } set { SetValue(21, value); } }
            public string TimeStamp { get { return GetString(22); } set { SetValue(22, value); } }
            public string TimeStampOriginal { get { return GetString(23); } set { SetValue(23, value); } }
            public bool IsAdminDateNull() { return IsNull(2); }
            public bool IsAdminTimeNull() { return IsNull(3); }
            public bool IsAdministratorUserNull() { return IsNull(4); }
            public bool IsEmployeeCardCodeNull() { return IsNull(8); }
            public bool IsErrorCodeNull() { return IsNull(11); }
            public bool IsErrorTextNull() { return IsNull(13); }
            public bool IsReasonCodeNull() { return IsNull(20); }
        }

        #endregion

        #region BatchNumbers

        public partial class BatchNumbersDataTable : BxTypedTable<BatchNumbersRow>
        {
            public BatchNumbersDataTable() : base("OIBT")
            {
                AddColumn("AllocatedQuantityTrans", typeof(decimal));
                AddColumn("BatchNumber", typeof(string));
                AddColumn("ItemCode", typeof(string));
                AddColumn("Quantity", typeof(decimal));
                AddColumn("Warehouse", typeof(string));
            }
            public DataColumn BatchNumberSBOColumn { get { return Columns[1]; } }
            public DataColumn ItemCodeColumn { get { return Columns[2]; } }
            public DataColumn ItemCodeSBOColumn { get { return Columns[2]; } }
            public DataColumn QuantityColumn { get { return Columns[3]; } }
            public DataColumn QuantitySBOColumn { get { return Columns[3]; } }
            public DataColumn WarehouseSBOColumn { get { return Columns[4]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new BatchNumbersRow(builder); }
        }

        public partial class BatchNumbersRow : BxTypedRow
        {
            public BatchNumbersRow(DataRowBuilder builder) : base(builder) { }
            public decimal AllocatedQuantityTrans { get { return Get<decimal>(0); } set { SetValue(0, value); } }
            public string BatchNumberSBO { get { return GetString(1); } set { SetValue(1, value); } }
            public string ItemCodeSBO { get { return GetString(2); } set { SetValue(2, value); } }
            public decimal QuantitySBO { get { return Get<decimal>(3); } set { SetValue(3, value); } }
            public string WarehouseSBO { get { return GetString(4); } set { SetValue(4, value); } }
        }

        #endregion

        #region BatchReplaceHistory

        public partial class BatchReplaceHistoryDataTable : BxTypedTable<BatchReplaceHistoryRow>
        {
            public BatchReplaceHistoryDataTable() : base("BatchReplaceHistory")
            {
            }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new BatchReplaceHistoryRow(builder); }
        }

        public partial class BatchReplaceHistoryRow : BxTypedRow
        {
            public BatchReplaceHistoryRow(DataRowBuilder builder) : base(builder) { }
        }

        #endregion

        #region BinLocations

        public partial class BinLocationsDataTable : BxTypedTable<BinLocationsRow>
        {
            public BinLocationsDataTable() : base("OBIN")
            {
                AddColumn("AlternativeSortCode", typeof(string));
                AddColumn("BarCode", typeof(string));
                AddColumn("BinLocationCode", typeof(string));
                AddColumn("Deleted", typeof(string));
                AddColumn("Description", typeof(string));
                AddColumn("InternalNumber", typeof(int));
                AddColumn("IsInactive", typeof(string));
                AddColumn("IsSystemBin", typeof(string));
                AddColumn("WarehouseCode", typeof(string));
                AddColumn("AbsEntry", typeof(int));
            }
            public DataColumn WarehouseCodeSBOColumn { get { return Columns[8]; } }
            public DataColumn AbsEntryColumn { get { return Columns[9]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new BinLocationsRow(builder); }
        }

        public partial class BinLocationsRow : BxTypedRow
        {
            public BinLocationsRow(DataRowBuilder builder) : base(builder) { }
            public string AlternativeSortCodeSBO { get { return GetString(0); } set { SetValue(0, value); } }
            public string BarCodeSBO { get { return GetString(1); } set { SetValue(1, value); } }
            public string BinLocationCodeSBO { get { return GetString(2); } set { SetValue(2, value); } }
            public bool? DeletedSBO { get { return IsNull(3) ? (bool?)null : GetBool(3); } set { SetValue(3, value == null ? null : value.Value ? "Y" : "N"); } }
            public string DescriptionSBO { get { return GetString(4); } set { SetValue(4, value); } }
            public int InternalNumberSBO { get { return Get<int>(5); } set { SetValue(5, value); } }
            public bool IsInactiveSBO { get { return GetBool(6); } set { SetBool(6, value); } }
            public bool IsSystemBinSBO { get { return GetBool(7); } set { SetBool(7, value); } }
            public string WarehouseCodeSBO { get { return GetString(8); } set { SetValue(8, value); } }
            public int AbsEntry { get { return Get<int>(9); } set { SetValue(9, value); } }
        }

        #endregion

        #region BoMOrProdOrderOperation

        public partial class BoMOrProdOrderOperationDataTable : BxTypedTable<BoMOrProdOrderOperationRow>
        {
            public BoMOrProdOrderOperationDataTable() : base("BoMOrProdOrderOperation")
            {
                AddColumn("U_BXPInHouseQuantity", typeof(decimal));
                AddColumn("U_BXPIsOutsourced", typeof(string));
                AddColumn("U_BXPOperationQuantity", typeof(decimal));
            }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new BoMOrProdOrderOperationRow(builder); }
        }

        public partial class BoMOrProdOrderOperationRow : BxTypedRow
        {
            public BoMOrProdOrderOperationRow(DataRowBuilder builder) : base(builder) { }
            public decimal InHouseQuantity { get { return Get<decimal>(0); } set { SetValue(0, value); } }
            public bool IsOutsourced { get { return GetBool(1); } set { SetBool(1, value); } }
            public decimal OperationQuantity { get { return Get<decimal>(2); } set { SetValue(2, value); } }
        }

        #endregion

        #region BusinessPartners

        public partial class BusinessPartnersDataTable : BxTypedTable<BusinessPartnersRow>
        {
            public BusinessPartnersDataTable() : base("OCRD")
            {
                AddColumn("CardCode", typeof(string));
                AddColumn("CardName", typeof(string));
            }
            public DataColumn CardCodeColumn { get { return Columns[0]; } }
            public DataColumn CardCodeSBOColumn { get { return Columns[0]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new BusinessPartnersRow(builder); }
        }

        public partial class BusinessPartnersRow : BxTypedRow
        {
            public BusinessPartnersRow(DataRowBuilder builder) : base(builder) { }
            public string CardCodeSBO { get { return GetString(0); } set { SetValue(0, value); } }
            public string CardNameSBO { get { return GetString(1); } set { SetValue(1, value); } }
        }

        #endregion

        #region CalcResLines

        public partial class CalcResLinesDataTable : BxTypedTable<CalcResLinesRow>
        {
            public CalcResLinesDataTable() : base("@BXPCALCRESLINES")
            {
                AddColumn("U_BXPCalculationID", typeof(string));
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPCurrency", typeof(string));
                AddColumn("U_BXPDescription", typeof(string));
                AddColumn("U_BXPError", typeof(string));
                AddColumn("U_BXPIntermediateCost", typeof(string));
                AddColumn("U_BXPLineID", typeof(string));
                AddColumn("U_BXPLineNo", typeof(int));
                AddColumn("U_BXPLocalCurrency", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPNewPrice", typeof(decimal));
                AddColumn("U_BXPOldPrice", typeof(decimal));
                AddColumn("U_BXPPriceList", typeof(string));
                AddColumn("U_BXPResult", typeof(decimal));
                AddColumn("U_BXPResultPerUnit", typeof(decimal));
            }
            public DataColumn CalculationIDColumn { get { return Columns[0]; } }
            public DataColumn ErrorColumn { get { return Columns[4]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new CalcResLinesRow(builder); }
            public CalcResLinesRow NewCalcResLinesRow() { return (CalcResLinesRow)NewRow(); }
            public void AddCalcResLinesRow(CalcResLinesRow row) { Rows.Add(row); }
        }

        public partial class CalcResLinesRow : BxTypedRow
        {
            public CalcResLinesRow(DataRowBuilder builder) : base(builder) { }
            public string CalculationID { get { return GetString(0); } set { SetValue(0, value); } }
            public string Code { get { return GetString(1); } set { SetValue(1, value); } }
            public string Currency { get { return GetString(2); } set { SetValue(2, value); } }
            public string Description { get { return GetString(3); } set { SetValue(3, value); } }
            public string Error { get { return GetString(4); } set { SetValue(4, value); } }
            public string IntermediateCost { get { return GetString(5); } set { SetValue(5, value); } }
            public string LineID { get { return GetString(6); } set { SetValue(6, value); } }
            public int LineNo { get { return Get<int>(7); } set { SetValue(7, value); } }
            public string LocalCurrency { get { return GetString(8); } set { SetValue(8, value); } }
            public string Name { get { return GetString(9); } set { SetValue(9, value); } }
            public decimal NewPrice { get { return Get<decimal>(10); } set { SetValue(10, value); } }
            public decimal OldPrice { get { return Get<decimal>(11); } set { SetValue(11, value); } }
            public string PriceList { get { return GetString(12); } set { SetValue(12, value); } }
            public decimal Result { get { return Get<decimal>(13); } set { SetValue(13, value); } }
            public decimal ResultPerUnit { get { return Get<decimal>(14); } set { SetValue(14, value); } }
            public bool IsPriceListNull() { return IsNull(12); }
        }

        #endregion

        #region CalcResStructCostSchema

        public partial class CalcResStructCostSchemaDataTable : BxTypedTable<CalcResStructCostSchemaRow>
        {
            public CalcResStructCostSchemaDataTable() : base("@BXPCALCRESSTRUCTCOSTSCHEMA")
            {
                AddColumn("U_BXPCalculatonID", typeof(string));
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPDescription", typeof(string));
                AddColumn("U_BXPError", typeof(string));
                AddColumn("U_BXPIntermadiateCost", typeof(string));
                AddColumn("U_BXPLineID", typeof(string));
                AddColumn("U_BXPLineNo", typeof(int));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPResult", typeof(decimal));
                AddColumn("U_BXPStructureID", typeof(string));
            }
            public DataColumn CalculatonIDColumn { get { return Columns[0]; } }
            public DataColumn ErrorColumn { get { return Columns[3]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new CalcResStructCostSchemaRow(builder); }
            public CalcResStructCostSchemaRow NewCalcResStructCostSchemaRow() { return (CalcResStructCostSchemaRow)NewRow(); }
            public void AddCalcResStructCostSchemaRow(CalcResStructCostSchemaRow row) { Rows.Add(row); }
        }

        public partial class CalcResStructCostSchemaRow : BxTypedRow
        {
            public CalcResStructCostSchemaRow(DataRowBuilder builder) : base(builder) { }
            public string CalculatonID { get { return GetString(0); } set { SetValue(0, value); } }
            public string Code { get { return GetString(1); } set { SetValue(1, value); } }
            public string Description { get { return GetString(2); } set { SetValue(2, value); } }
            public string Error { get { return GetString(3); } set { SetValue(3, value); } }
            public string IntermadiateCost { get { return GetString(4); } set { SetValue(4, value); } }
            public string LineID { get { return GetString(5); } set { SetValue(5, value); } }
            public int LineNo { get { return Get<int>(6); } set { SetValue(6, value); } }
            public string Name { get { return GetString(7); } set { SetValue(7, value); } }
            public decimal Result { get { return Get<decimal>(8); } set { SetValue(8, value); } }
            public string StructureID { get { return GetString(9); } set { SetValue(9, value); } }
        }

        #endregion

        #region CalcResStructCostType

        public partial class CalcResStructCostTypeDataTable : BxTypedTable<CalcResStructCostTypeRow>
        {
            public CalcResStructCostTypeDataTable() : base("@BXPCALCRESSTRUCTCOSTTYPE")
            {
                AddColumn("U_BXPCalculationID", typeof(string));
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPCostName", typeof(string));
                AddColumn("U_BXPCostType", typeof(string));
                AddColumn("U_BXPCycleAmount", typeof(decimal));
                AddColumn("U_BXPCycleCost", typeof(decimal));
                AddColumn("U_BXPFixAmount", typeof(decimal));
                AddColumn("U_BXPFixCost", typeof(decimal));
                AddColumn("U_BXPJobAmount", typeof(decimal));
                AddColumn("U_BXPJobCost", typeof(decimal));
                AddColumn("U_BXPManufacturingOperation", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPPrice", typeof(decimal));
                AddColumn("U_BXPPriceUoM", typeof(string));
                AddColumn("U_BXPProductTree", typeof(string));
                AddColumn("U_BXPProductTreeOperation", typeof(string));
                AddColumn("U_BXPProductionOrder", typeof(int));
                AddColumn("U_BXPProductionOrderOperation", typeof(string));
                AddColumn("U_BXPProfitCenter", typeof(string));
                AddColumn("U_BXPQuantityAmount", typeof(decimal));
                AddColumn("U_BXPQuantityCost", typeof(decimal));
                AddColumn("U_BXPResourceFeature", typeof(string));
                AddColumn("U_BXPSetupAmount", typeof(decimal));
                AddColumn("U_BXPSetupCost", typeof(decimal));
                AddColumn("U_BXPStructureID", typeof(string));
                AddColumn("U_BXPTeardownAmount", typeof(decimal));
                AddColumn("U_BXPTeardownCost", typeof(decimal));
                AddColumn("U_BXPWorkCenter", typeof(string));
            }
            public DataColumn CalculationIDColumn { get { return Columns[0]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new CalcResStructCostTypeRow(builder); }
            public CalcResStructCostTypeRow NewCalcResStructCostTypeRow() { return (CalcResStructCostTypeRow)NewRow(); }
            public void AddCalcResStructCostTypeRow(CalcResStructCostTypeRow row) { Rows.Add(row); }
        }

        public partial class CalcResStructCostTypeRow : BxTypedRow
        {
            public CalcResStructCostTypeRow(DataRowBuilder builder) : base(builder) { }
            public string CalculationID { get { return GetString(0); } set { SetValue(0, value); } }
            public string Code { get { return GetString(1); } set { SetValue(1, value); } }
            public string CostName { get { return GetString(2); } set { SetValue(2, value); } }
            public string CostType { get { return GetString(3); } set { SetValue(3, value); } }
            public decimal CycleAmount { get { return Get<decimal>(4); } set { SetValue(4, value); } }
            public decimal CycleCost { get { return Get<decimal>(5); } set { SetValue(5, value); } }
            public decimal FixAmount { get { return Get<decimal>(6); } set { SetValue(6, value); } }
            public decimal FixCost { get { return Get<decimal>(7); } set { SetValue(7, value); } }
            public decimal JobAmount { get { return Get<decimal>(8); } set { SetValue(8, value); } }
            public decimal JobCost { get { return Get<decimal>(9); } set { SetValue(9, value); } }
            public string ManufacturingOperation { get { return GetString(10); } set { SetValue(10, value); } }
            public string Name { get { return GetString(11); } set { SetValue(11, value); } }
            public decimal Price { get { return Get<decimal>(12); } set { SetValue(12, value); } }
            public string PriceUoM { get { return GetString(13); } set { SetValue(13, value); } }
            public string ProductTree { get { return GetString(14); } set { SetValue(14, value); } }
            public string ProductTreeOperation { get { return GetString(15); } set { SetValue(15, value); } }
            public int ProductionOrder { get { return Get<int>(16); } set { SetValue(16, value); } }
            public string ProductionOrderOperation { get { return GetString(17); } set { SetValue(17, value); } }
            public string ProfitCenter { get { return GetString(18); } set { SetValue(18, value); } }
            public decimal QuantityAmount { get { return Get<decimal>(19); } set { SetValue(19, value); } }
            public decimal QuantityCost { get { return Get<decimal>(20); } set { SetValue(20, value); } }
            public string ResourceFeature { get { return GetString(21); } set { SetValue(21, value); } }
            public decimal SetupAmount { get { return Get<decimal>(22); } set { SetValue(22, value); } }
            public decimal SetupCost { get { return Get<decimal>(23); } set { SetValue(23, value); } }
            public string StructureID { get { return GetString(24); } set { SetValue(24, value); } }
            public decimal TeardownAmount { get { return Get<decimal>(25); } set { SetValue(25, value); } }
            public decimal TeardownCost { get { return Get<decimal>(26); } set { SetValue(26, value); } }
            public string WorkCenter { get { return GetString(27); } set { SetValue(27, value); } }
        }

        #endregion

        #region CalcResStructure

        public partial class CalcResStructureDataTable : BxTypedTable<CalcResStructureRow>
        {
            public CalcResStructureDataTable() : base("@BXPCALCRESSTRUCTURE")
            {
                AddColumn("U_BXPByProductCost", typeof(decimal));
                AddColumn("U_BXPByProductPrice", typeof(decimal));
                AddColumn("U_BXPByProductQuantity", typeof(decimal));
                AddColumn("U_BXPCalculationID", typeof(string));
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPCostSchema", typeof(string));
                AddColumn("U_BXPCycleCost", typeof(decimal));
                AddColumn("U_BXPCycleCount", typeof(decimal));
                AddColumn("U_BXPError", typeof(string));
                AddColumn("U_BXPFixCost", typeof(decimal));
                AddColumn("U_BXPHierarchy", typeof(int));
                AddColumn("U_BXPInhouseCost", typeof(decimal));
                AddColumn("U_BXPInhousePrice", typeof(decimal));
                AddColumn("U_BXPInhouseQuantity", typeof(decimal));
                AddColumn("U_BXPIsHeader", typeof(string));
                AddColumn("U_BXPItemCode", typeof(string));
                AddColumn("U_BXPJobCost", typeof(decimal));
                AddColumn("U_BXPJobTime", typeof(decimal));
                AddColumn("U_BXPMaterialCost", typeof(decimal));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPOperationCost", typeof(decimal));
                AddColumn("U_BXPOutsourcedQuantity", typeof(decimal));
                AddColumn("U_BXPOutsourcingCost", typeof(decimal));
                AddColumn("U_BXPOutsourcingPrice", typeof(decimal));
                AddColumn("U_BXPPurchasedQuantity", typeof(decimal));
                AddColumn("U_BXPPurchasingCost", typeof(decimal));
                AddColumn("U_BXPPurchasingPrice", typeof(decimal));
                AddColumn("U_BXPQuantityCosts", typeof(decimal));
                AddColumn("U_BXPQuantityProduced", typeof(decimal));
                AddColumn("U_BXPRowType", typeof(int));
                AddColumn("U_BXPSetupCost", typeof(decimal));
                AddColumn("U_BXPSetupTime", typeof(decimal));
                AddColumn("U_BXPTeardownCost", typeof(decimal));
                AddColumn("U_BXPTeardownTime", typeof(decimal));
                AddColumn("U_BXPTimeUnit", typeof(string));
                AddColumn("U_BXPTotalCost", typeof(decimal));
                AddColumn("U_BXPWorkCenterCode", typeof(string));
            }
            public DataColumn CalculationIDColumn { get { return Columns[3]; } }
            public DataColumn ErrorColumn { get { return Columns[8]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new CalcResStructureRow(builder); }
            public CalcResStructureRow NewCalcResStructureRow() { return (CalcResStructureRow)NewRow(); }
            public void AddCalcResStructureRow(CalcResStructureRow row) { Rows.Add(row); }
        }

        public partial class CalcResStructureRow : BxTypedRow
        {
            public CalcResStructureRow(DataRowBuilder builder) : base(builder) { }
            public decimal ByProductCost { get { return Get<decimal>(0); } set { SetValue(0, value); } }
            public decimal ByProductPrice { get { return Get<decimal>(1); } set { SetValue(1, value); } }
            public decimal ByProductQuantity { get { return Get<decimal>(2); } set { SetValue(2, value); } }
            public string CalculationID { get { return GetString(3); } set { SetValue(3, value); } }
            public string Code { get { return GetString(4); } set { SetValue(4, value); } }
            public string CostSchema { get { return GetString(5); } set { SetValue(5, value); } }
            public decimal CycleCost { get { return Get<decimal>(6); } set { SetValue(6, value); } }
            public decimal CycleCount { get { return Get<decimal>(7); } set { SetValue(7, value); } }
            public string Error { get { return GetString(8); } set { SetValue(8, value); } }
            public decimal FixCost { get { return Get<decimal>(9); } set { SetValue(9, value); } }
            public int Hierarchy { get { return Get<int>(10); } set { SetValue(10, value); } }
            public decimal InhouseCost { get { return Get<decimal>(11); } set { SetValue(11, value); } }
            public decimal InhousePrice { get { return Get<decimal>(12); } set { SetValue(12, value); } }
            public decimal InhouseQuantity { get { return Get<decimal>(13); } set { SetValue(13, value); } }
            public bool IsHeader { get { return GetBool(14); } set { SetBool(14, value); } }
            public string ItemCode { get { return GetString(15); } set { SetValue(15, value); } }
            public decimal JobCost { get { return Get<decimal>(16); } set { SetValue(16, value); } }
            public decimal JobTime { get { return Get<decimal>(17); } set { SetValue(17, value); } }
            public decimal MaterialCost { get { return Get<decimal>(18); } set { SetValue(18, value); } }
            public string Name { get { return GetString(19); } set { SetValue(19, value); } }
            public decimal OperationCost { get { return Get<decimal>(20); } set { SetValue(20, value); } }
            public decimal OutsourcedQuantity { get { return Get<decimal>(21); } set { SetValue(21, value); } }
            public decimal OutsourcingCost { get { return Get<decimal>(22); } set { SetValue(22, value); } }
            public decimal OutsourcingPrice { get { return Get<decimal>(23); } set { SetValue(23, value); } }
            public decimal PurchasedQuantity { get { return Get<decimal>(24); } set { SetValue(24, value); } }
            public decimal PurchasingCost { get { return Get<decimal>(25); } set { SetValue(25, value); } }
            public decimal PurchasingPrice { get { return Get<decimal>(26); } set { SetValue(26, value); } }
            public decimal QuantityCosts { get { return Get<decimal>(27); } set { SetValue(27, value); } }
            public decimal QuantityProduced { get { return Get<decimal>(28); } set { SetValue(28, value); } }
            public VVBOMRowTypeEnum RowType { get { return (VVBOMRowTypeEnum)Get<int>(29); } set { SetValue(29, (int)value); } }
            public decimal SetupCost { get { return Get<decimal>(30); } set { SetValue(30, value); } }
            public decimal SetupTime { get { return Get<decimal>(31); } set { SetValue(31, value); } }
            public decimal TeardownCost { get { return Get<decimal>(32); } set { SetValue(32, value); } }
            public decimal TeardownTime { get { return Get<decimal>(33); } set { SetValue(33, value); } }
            public string TimeUnit { get { return GetString(34); } set { SetValue(34, value); } }
            public decimal TotalCost { get { return Get<decimal>(35); } set { SetValue(35, value); } }
            public string WorkCenterCode { get { return GetString(36); } set { SetValue(36, value); } }
        }

        #endregion

        #region CalcResults

        public partial class CalcResultsDataTable : BxTypedTable<CalcResultsRow>, BxDALInterfaces.BxIUserTable
        {
            public CalcResultsDataTable() : base("@BXPCALCRESULTS")
            {
                AddColumn("U_BXPCalculationBaseQuantity", typeof(decimal));
                AddColumn("U_BXPCalculationType", typeof(int));
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPCostSchema", typeof(string));
                AddColumn("Currency1Trans", typeof(string));
                AddColumn("Currency2Trans", typeof(string));
                AddColumn("Currency3Trans", typeof(string));
                AddColumn("Currency4Trans", typeof(string));
                AddColumn("Currency5Trans", typeof(string));
                AddColumn("Currency6Trans", typeof(string));
                AddColumn("Currency7Trans", typeof(string));
                AddColumn("Currency8Trans", typeof(string));
                AddColumn("U_BXPDate", typeof(DateTime));
                AddColumn("U_BXPError", typeof(string));
                AddColumn("U_BXPItemCode", typeof(string));
                AddColumn("ItemNameTrans", typeof(string));
                AddColumn("U_BXPLinkedDocEntry", typeof(int));
                AddColumn("U_BXPLinkedDocLine", typeof(int));
                AddColumn("U_BXPLinkedDocType", typeof(int));
                AddColumn("Name", typeof(string));
                AddColumn("PriceList1Trans", typeof(string));
                AddColumn("PriceList2Trans", typeof(string));
                AddColumn("PriceList3Trans", typeof(string));
                AddColumn("PriceList4Trans", typeof(string));
                AddColumn("PriceList5Trans", typeof(string));
                AddColumn("PriceList6Trans", typeof(string));
                AddColumn("PriceList7Trans", typeof(string));
                AddColumn("PriceList8Trans", typeof(string));
                AddColumn("U_BXPPriceSchema", typeof(string));
                AddColumn("U_BXPProductionOrderDocNum", typeof(int));
                AddColumn("U_BXPQuantityProduced", typeof(decimal));
                AddColumn("Result1Trans", typeof(decimal));
                AddColumn("Result2Trans", typeof(decimal));
                AddColumn("Result3Trans", typeof(decimal));
                AddColumn("Result4Trans", typeof(decimal));
                AddColumn("Result5Trans", typeof(decimal));
                AddColumn("Result6Trans", typeof(decimal));
                AddColumn("Result7Trans", typeof(decimal));
                AddColumn("Result8Trans", typeof(decimal));
                AddColumn("U_BXPTime", typeof(int));
            }
            public DataColumn CalculationTypeColumn { get { return Columns[1]; } }
            public DataColumn CodeColumn { get { return Columns[2]; } }
            public DataColumn DateColumn { get { return Columns[12]; } }
            public DataColumn ErrorColumn { get { return Columns[13]; } }
            public DataColumn ItemCodeColumn { get { return Columns[14]; } }
            public DataColumn LinkedDocEntryColumn { get { return Columns[16]; } }
            public DataColumn LinkedDocLineColumn { get { return Columns[17]; } }
            public DataColumn LinkedDocTypeColumn { get { return Columns[18]; } }
            public DataColumn ProductionOrderDocNumColumn { get { return Columns[29]; } }
            public DataColumn TimeColumn { get { return Columns[39]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new CalcResultsRow(builder); }
            public CalcResultsRow NewCalcResultsRow() { return (CalcResultsRow)NewRow(); }
            public void AddCalcResultsRow(CalcResultsRow row) { Rows.Add(row); }
        }

        public partial class CalcResultsRow : BxTypedRow
        {
            public CalcResultsRow(DataRowBuilder builder) : base(builder) { }
            public decimal CalculationBaseQuantity { get { return Get<decimal>(0); } set { SetValue(0, value); } }
            public VVProductionOrderCalculationTypeEnum CalculationType { get { return (VVProductionOrderCalculationTypeEnum)Get<int>(1); } set { SetValue(1, (int)value); } }
            public string Code { get { return GetString(2); } set { SetValue(2, value); } }
            public string CostSchema { get { return GetString(3); } set { SetValue(3, value); } }
            public string Currency1Trans { get { return GetString(4); } set { SetValue(4, value); } }
            public string Currency2Trans { get { return GetString(5); } set { SetValue(5, value); } }
            public string Currency3Trans { get { return GetString(6); } set { SetValue(6, value); } }
            public string Currency4Trans { get { return GetString(7); } set { SetValue(7, value); } }
            public string Currency5Trans { get { return GetString(8); } set { SetValue(8, value); } }
            public string Currency6Trans { get { return GetString(9); } set { SetValue(9, value); } }
            public string Currency7Trans { get { return GetString(10); } set { SetValue(10, value); } }
            public string Currency8Trans { get { return GetString(11); } set { SetValue(11, value); } }
            public DateTime Date { get { return GetDate(12); } set { SetDate(12, value); } }
            public string Error { get { return GetString(13); } set { SetValue(13, value); } }
            public string ItemCode { get { return GetString(14); } set { SetValue(14, value); } }
            public string ItemNameTrans { get { return GetString(15); } set { SetValue(15, value); } }
            public string Name { get { return GetString(19); } set { SetValue(19, value); } }
            public string PriceList1Trans { get { return GetString(20); } set { SetValue(20, value); } }
            public string PriceList2Trans { get { return GetString(21); } set { SetValue(21, value); } }
            public string PriceList3Trans { get { return GetString(22); } set { SetValue(22, value); } }
            public string PriceList4Trans { get { return GetString(23); } set { SetValue(23, value); } }
            public string PriceList5Trans { get { return GetString(24); } set { SetValue(24, value); } }
            public string PriceList6Trans { get { return GetString(25); } set { SetValue(25, value); } }
            public string PriceList7Trans { get { return GetString(26); } set { SetValue(26, value); } }
            public string PriceList8Trans { get { return GetString(27); } set { SetValue(27, value); } }
            public string PriceSchema { get { return GetString(28); } set { SetValue(28, value); } }
            public int ProductionOrderDocNum { get { return Get<int>(29); } set { SetValue(29, value); } }
            public decimal QuantityProduced { get { return Get<decimal>(30); } set { SetValue(30, value); } }
            public decimal Result1Trans { get { return Get<decimal>(31); } set { SetValue(31, value); } }
            public decimal Result2Trans { get { return Get<decimal>(32); } set { SetValue(32, value); } }
            public decimal Result3Trans { get { return Get<decimal>(33); } set { SetValue(33, value); } }
            public decimal Result4Trans { get { return Get<decimal>(34); } set { SetValue(34, value); } }
            public decimal Result5Trans { get { return Get<decimal>(35); } set { SetValue(35, value); } }
            public decimal Result6Trans { get { return Get<decimal>(36); } set { SetValue(36, value); } }
            public decimal Result7Trans { get { return Get<decimal>(37); } set { SetValue(37, value); } }
            public decimal Result8Trans { get { return Get<decimal>(38); } set { SetValue(38, value); } }
            public BxTime Time { get { return GetTime(39); } set { SetTime(39, value); } }
        }

        #endregion

        #region CompanyDetails

        public partial class CompanyDetailsDataTable : BxTypedTable<CompanyDetailsRow>
        {
            public CompanyDetailsDataTable() : base("CompanyDetails")
            {
                AddColumn("BlockTrans", typeof(string));
                AddColumn("CityTrans", typeof(string));
                AddColumn("Code", typeof(string));
                AddColumn("CompanyAddressTrans", typeof(string));
                AddColumn("CompanyLogoDataTrans", typeof(byte[]));
                AddColumn("CompanyNameTrans", typeof(string));
                AddColumn("CountryTrans", typeof(string));
                AddColumn("CountyTrans", typeof(string));
                AddColumn("EMailTrans", typeof(string));
                AddColumn("FaxNumberTrans", typeof(string));
                AddColumn("FreeZoneNoTrans", typeof(string));
                AddColumn("InternetAddressTrans", typeof(string));
                AddColumn("ManagingDirectorTrans", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("PhoneNumber1Trans", typeof(string));
                AddColumn("PhoneNumber2Trans", typeof(string));
                AddColumn("PrintingHeaderTrans", typeof(string));
                AddColumn("StateTrans", typeof(string));
                AddColumn("StreetTrans", typeof(string));
                AddColumn("TaxIdNumberTrans", typeof(string));
                AddColumn("ZipCodeTrans", typeof(string));
            }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new CompanyDetailsRow(builder); }
        }

        public partial class CompanyDetailsRow : BxTypedRow
        {
            public CompanyDetailsRow(DataRowBuilder builder) : base(builder) { }
            public string BlockTrans { get { return GetString(0); } set { SetValue(0, value); } }
            public string CityTrans { get { return GetString(1); } set { SetValue(1, value); } }
            public string Code { get { return GetString(2); } set { SetValue(2, value); } }
            public string CompanyAddressTrans { get { return GetString(3); } set { SetValue(3, value); } }
            public byte[] CompanyLogoDataTrans { get { return Get<byte[]>(4); } set { SetValue(4, value); } }
            public string CompanyNameTrans { get { return GetString(5); } set { SetValue(5, value); } }
            public string CountryTrans { get { return GetString(6); } set { SetValue(6, value); } }
            public string CountyTrans { get { return GetString(7); } set { SetValue(7, value); } }
            public string EMailTrans { get { return GetString(8); } set { SetValue(8, value); } }
            public string FaxNumberTrans { get { return GetString(9); } set { SetValue(9, value); } }
            public string FreeZoneNoTrans { get { return GetString(10); } set { SetValue(10, value); } }
            public string InternetAddressTrans { get { return GetString(11); } set { SetValue(11, value); } }
            public string ManagingDirectorTrans { get { return GetString(12); } set { SetValue(12, value); } }
            public string Name { get { return GetString(13); } set { SetValue(13, value); } }
            public string PhoneNumber1Trans { get { return GetString(14); } set { SetValue(14, value); } }
            public string PhoneNumber2Trans { get { return GetString(15); } set { SetValue(15, value); } }
            public string PrintingHeaderTrans { get { return GetString(16); } set { SetValue(16, value); } }
            public string StateTrans { get { return GetString(17); } set { SetValue(17, value); } }
            public string StreetTrans { get { return GetString(18); } set { SetValue(18, value); } }
            public string TaxIdNumberTrans { get { return GetString(19); } set { SetValue(19, value); } }
            public string ZipCodeTrans { get { return GetString(20); } set { SetValue(20, value); } }
        }

        #endregion

        #region CompanyInventoryPlanningSettings

        public partial class CompanyInventoryPlanningSettingsDataTable : BxTypedTable<CompanyInventoryPlanningSettingsRow>
        {
            public CompanyInventoryPlanningSettingsDataTable() : base("CompanyInventoryPlanningSettings")
            {
            }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new CompanyInventoryPlanningSettingsRow(builder); }
        }

        public partial class CompanyInventoryPlanningSettingsRow : BxTypedRow
        {
            public CompanyInventoryPlanningSettingsRow(DataRowBuilder builder) : base(builder) { }
        }

        #endregion

        #region Constraint

        public partial class ConstraintDataTable : BxResourceTable<ConstraintRow>
        {
            public ConstraintDataTable() : base("@BXPCONSTRAINT")
            {
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPFirstCapacityDate", typeof(DateTime));
                AddColumn("U_BXPIsActive", typeof(string));
                AddColumn("U_BXPLastCapacityDate", typeof(DateTime));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPShiftModel", typeof(string));
                AddColumn("U_BXPIsUnlimited", typeof(string));
                AddColumn("U_BXPQuantity", typeof(decimal));
            }
            public override DataColumn CodeColumn { get { return Columns[0]; } }
            public DataColumn FirstCapacityDateColumn { get { return Columns[1]; } }
            public DataColumn IsActiveColumn { get { return Columns[2]; } }
            public DataColumn LastCapacityDateColumn { get { return Columns[3]; } }
            public override DataColumn ShiftModelColumn { get { return Columns[5]; } }
            public DataColumn IsUnlimitedColumn { get { return Columns[6]; } }
            public DataColumn QuantityColumn { get { return Columns[7]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ConstraintRow(builder); }
        }

        public partial class ConstraintRow : BxTypedRow, IResourceRow
        {
            public ConstraintRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public DateTime FirstCapacityDate { get { return GetDate(1); } set { SetDate(1, value); } }
            public DateTime LastCapacityDate { get { return GetDate(3); } set { SetDate(3, value); } }
            public string Name { get { return GetString(4); } set { SetValue(4, value); } }
            public string ShiftModel { get { return GetString(5); } set { SetValue(5, value); } }
            public bool IsUnlimited { get { return GetBool(6); } set { SetBool(6, value); } }
            public decimal Quantity { get { return Get<decimal>(7); } set { SetValue(7, value); } }
        }

        #endregion

        #region ConstraintFeatures

        public partial class ConstraintFeaturesDataTable : BxTypedTable<ConstraintFeaturesRow>, IResourceFeatureDataTable
        {
            public ConstraintFeaturesDataTable() : base("@BXPCONSTRAINTFEATURES")
            {
                AddColumn("U_BXPConstraint", typeof(string));
                AddColumn("U_BXPFeature", typeof(string));
            }
            public DataColumn ConstraintColumn { get { return Columns[0]; } }
            public DataColumn FeatureColumn { get { return Columns[1]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ConstraintFeaturesRow(builder); }
        }

        public partial class ConstraintFeaturesRow : BxTypedRow, IResourceFeatureRow
        {
            public ConstraintFeaturesRow(DataRowBuilder builder) : base(builder) { }
        }

        #endregion

        #region Departments

        public partial class DepartmentsDataTable : BxTypedTable<DepartmentsRow>
        {
            public DepartmentsDataTable() : base("OUDP")
            {
                AddColumn("Name", typeof(string));
                AddColumn("Code", typeof(int));
            }
            public DataColumn NameColumn { get { return Columns[0]; } }
            public DataColumn CodeColumn { get { return Columns[1]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new DepartmentsRow(builder); }
        }

        public partial class DepartmentsRow : BxTypedRow
        {
            public DepartmentsRow(DataRowBuilder builder) : base(builder) { }
            public string NameSBO { get { return GetString(0); } set { SetValue(0, value); } }
            public int Code { get { return Get<int>(1); } set { SetValue(1, value); } }
        }

        #endregion

        #region EmpResource

        public partial class EmpResourceDataTable : BxResourceTable<EmpResourceRow>
        {
            public EmpResourceDataTable() : base("@BXPEMPRESOURCE")
            {
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPEmployeeID", typeof(int));
                AddColumn("U_BXPFirstCapacityDate", typeof(DateTime));
                AddColumn("U_BXPIsActive", typeof(string));
                AddColumn("U_BXPLastCapacityDate", typeof(DateTime));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPShiftModel", typeof(string));
                AddColumn("U_BXPIsUnlimited", typeof(string));
                AddColumn("U_BXPQuantity", typeof(decimal));
            }
            public override DataColumn CodeColumn { get { return Columns[0]; } }
            public DataColumn EmployeeIDColumn { get { return Columns[1]; } }
            public DataColumn FirstCapacityDateColumn { get { return Columns[2]; } }
            public DataColumn IsActiveColumn { get { return Columns[3]; } }
            public DataColumn LastCapacityDateColumn { get { return Columns[4]; } }
            public override DataColumn ShiftModelColumn { get { return Columns[6]; } }
            public DataColumn IsUnlimitedColumn { get { return Columns[7]; } }
            public DataColumn QuantityColumn { get { return Columns[8]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new EmpResourceRow(builder); }
        }

        public partial class EmpResourceRow : BxTypedRow, IResourceRow
        {
            public EmpResourceRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public DateTime FirstCapacityDate { get { return GetDate(2); } set { SetDate(2, value); } }
            public DateTime LastCapacityDate { get { return GetDate(4); } set { SetDate(4, value); } }
            public string Name { get { return GetString(5); } set { SetValue(5, value); } }
            public string ShiftModel { get { return GetString(6); } set { SetValue(6, value); } }
            public bool IsUnlimited { get { return GetBool(7); } set { SetBool(7, value); } }
            public decimal Quantity { get { return Get<decimal>(8); } set { SetValue(8, value); } }
        }

        #endregion

        #region EmployeeAbsenceInformation

        public partial class EmployeeAbsenceInformationDataTable : BxTypedTable<EmployeeAbsenceInformationRow>
        {
            public EmployeeAbsenceInformationDataTable() : base("@BXPEMPLOYEEABSENCEINFORMATION")
            {
                AddColumn("U_BXPEmpID", typeof(int));
                AddColumn("U_BXPFromDate", typeof(DateTime));
                AddColumn("U_BXPFromTime", typeof(int));
                AddColumn("U_BXPToDate", typeof(DateTime));
                AddColumn("U_BXPToTime", typeof(int));
            }
            public DataColumn EmpIDColumn { get { return Columns[0]; } }
            public DataColumn FromDateColumn { get { return Columns[1]; } }
            public DataColumn FromTimeColumn { get { return Columns[2]; } }
            public DataColumn ToDateColumn { get { return Columns[3]; } }
            public DataColumn ToTimeColumn { get { return Columns[4]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new EmployeeAbsenceInformationRow(builder); }
        }

        public partial class EmployeeAbsenceInformationRow : BxTypedRow
        {
            public EmployeeAbsenceInformationRow(DataRowBuilder builder) : base(builder) { }
        }

        #endregion

        #region EmployeeFeatures

        public partial class EmployeeFeaturesDataTable : BxTypedTable<EmployeeFeaturesRow>, IResourceFeatureDataTable
        {
            public EmployeeFeaturesDataTable() : base("@BXPEMPLOYEEFEATURES")
            {
                AddColumn("U_BXPEmployeeResCode", typeof(string));
                AddColumn("U_BXPFeature", typeof(string));
                AddColumn("U_BXPIsActive", typeof(string));
            }
            public DataColumn EmployeeResCodeColumn { get { return Columns[0]; } }
            public DataColumn FeatureColumn { get { return Columns[1]; } }
            public DataColumn IsActiveColumn { get { return Columns[2]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new EmployeeFeaturesRow(builder); }
        }

        public partial class EmployeeFeaturesRow : BxTypedRow, IResourceFeatureRow
        {
            public EmployeeFeaturesRow(DataRowBuilder builder) : base(builder) { }
        }

        #endregion

        #region Employees

        public partial class EmployeesDataTable : BxTypedTable<EmployeesRow>
        {
            public EmployeesDataTable() : base("OHEM")
            {
                AddColumn("Department", typeof(int));
                AddColumn("empID", typeof(int));
                AddColumn("FirstName", typeof(string));
                AddColumn("Active", typeof(string));
                AddColumn("LastName", typeof(string));
                AddColumn("U_BXPMaximumParallelOperations", typeof(int));
                AddColumn("MiddleName", typeof(string));
                AddColumn("U_BXPRoles", typeof(string));
                AddColumn("U_BXPShiftPlan", typeof(string));
            }
            public DataColumn EmployeeIDSBOColumn { get { return Columns[1]; } }
            public DataColumn IsActiveSBOColumn { get { return Columns[3]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new EmployeesRow(builder); }
        }

        public partial class EmployeesRow : BxTypedRow
        {
            public EmployeesRow(DataRowBuilder builder) : base(builder) { }
            public int DepartmentSBO { get { return Get<int>(0); } set { SetValue(0, value); } }
            public int EmployeeIDSBO { get { return Get<int>(1); } set { SetValue(1, value); } }
            public string FirstNameSBO { get { return GetString(2); } set { SetValue(2, value); } }
            public string LastNameSBO { get { return GetString(4); } set { SetValue(4, value); } }
            public int MaximumParallelOperations { get { return Get<int>(5); } set { SetValue(5, value); } }
            public string MiddleNameSBO { get { return GetString(6); } set { SetValue(6, value); } }
            public string Roles { get { return GetString(7); } set { SetValue(7, value); } }
            public string ShiftPlan { get { return GetString(8); } set { SetValue(8, value); } }
        }

        #endregion

        #region FPDailyPlanChangeLog

        public partial class FPDailyPlanChangeLogDataTable : BxTypedTable<FPDailyPlanChangeLogRow>
        {
            public FPDailyPlanChangeLogDataTable() : base("@BXPFPDAILYPLANCHANGELOG")
            {
                AddColumn("U_BXPChangeDate", typeof(DateTime));
                AddColumn("U_BXPChangeReasonCode", typeof(string));
                AddColumn("U_BXPChangeTime", typeof(int));
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPComment", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPUserSign", typeof(int));
            }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new FPDailyPlanChangeLogRow(builder); }
            public FPDailyPlanChangeLogRow NewFPDailyPlanChangeLogRow() { return (FPDailyPlanChangeLogRow)NewRow(); }
        }

        public partial class FPDailyPlanChangeLogRow : BxTypedRow
        {
            public FPDailyPlanChangeLogRow(DataRowBuilder builder) : base(builder) { }
            public DateTime ChangeDate { get { return GetDate(0); } set { SetDate(0, value); } }
            public string ChangeReasonCode { get { return GetString(1); } set { SetValue(1, value); } }
            public BxTime ChangeTime { get { return GetTime(2); } set { SetTime(2, value); } }
            public string Code { get { return GetString(3); } set { SetValue(3, value); } }
            public string Comment { get { return GetString(4); } set { SetValue(4, value); } }
            public string Name { get { return GetString(5); } set { SetValue(5, value); } }
            public int UserSign { get { return Get<int>(6); } set { SetValue(6, value); } }
        }

        #endregion

        #region FPDailyPlanChangeReasons

        public partial class FPDailyPlanChangeReasonsDataTable : BxTypedTable<FPDailyPlanChangeReasonsRow>
        {
            public FPDailyPlanChangeReasonsDataTable() : base("@BXPFPDAILYPLANCHANGEREASONS")
            {
            }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new FPDailyPlanChangeReasonsRow(builder); }
        }

        public partial class FPDailyPlanChangeReasonsRow : BxTypedRow
        {
            public FPDailyPlanChangeReasonsRow(DataRowBuilder builder) : base(builder) { }
        }

        #endregion

        #region FPDailyPlans

        public partial class FPDailyPlansDataTable : BxTypedTable<FPDailyPlansRow>
        {
            public FPDailyPlansDataTable() : base("@BXPFPDAILYPLANS")
            {
                AddColumn("U_BXPAssemblyWorkCenter", typeof(string));
                AddColumn("U_BXPChangeLogCode", typeof(string));
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPDay", typeof(DateTime));
                AddColumn("U_BXPItemCode", typeof(string));
                AddColumn("U_BXPModified", typeof(string));
                AddColumn("U_BXPModifyDate", typeof(DateTime));
                AddColumn("U_BXPModifyTime", typeof(int));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPOrderingSequence", typeof(int));
                AddColumn("U_BXPQuantityInInvUoM", typeof(decimal));
                AddColumn("U_BXPQuantityInProdUoM", typeof(decimal));
                AddColumn("U_BXPReleased", typeof(string));
                AddColumn("U_BXPSetupTime", typeof(int));
                AddColumn("U_BXPTeamIdentifier", typeof(string));
                AddColumn("U_BXPVersion", typeof(int));
            }
            public DataColumn DayColumn { get { return Columns[3]; } }
            public DataColumn OrderingSequenceColumn { get { return Columns[9]; } }
            public DataColumn ReleasedColumn { get { return Columns[12]; } }
            public DataColumn TeamIdentifierColumn { get { return Columns[14]; } }
            public DataColumn VersionColumn { get { return Columns[15]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new FPDailyPlansRow(builder); }
            public FPDailyPlansRow NewFPDailyPlansRow() { return (FPDailyPlansRow)NewRow(); }
            public void AddFPDailyPlansRow(FPDailyPlansRow row) { Rows.Add(row); }
        }

        public partial class FPDailyPlansRow : BxTypedRow
        {
            public FPDailyPlansRow(DataRowBuilder builder) : base(builder) { }
            public string AssemblyWorkCenter { get { return GetString(0); } set { SetValue(0, value); } }
            public string ChangeLogCode { get { return GetString(1); } set { SetValue(1, value); } }
            public string Code { get { return GetString(2); } set { SetValue(2, value); } }
            public DateTime Day { get { return GetDate(3); } set { SetDate(3, value); } }
            public string ItemCode { get { return GetString(4); } set { SetValue(4, value); } }
            public bool Modified { get { return GetBool(5); } set { SetBool(5, value); } }
            public DateTime ModifyDate { get { return GetDate(6); } set { SetDate(6, value); } }
            public BxTime ModifyTime { get { return GetTime(7); } set { SetTime(7, value); } }
            public string Name { get { return GetString(8); } set { SetValue(8, value); } }
            public int OrderingSequence { get { return Get<int>(9); } set { SetValue(9, value); } }
            public decimal QuantityInInvUoM { get { return Get<decimal>(10); } set { SetValue(10, value); } }
            public decimal QuantityInProdUoM { get { return Get<decimal>(11); } set { SetValue(11, value); } }
            public bool Released { get { return GetBool(12); } set { SetBool(12, value); } }
            public int SetupTime { get { return Get<int>(13); } set { SetValue(13, value); } }
            public string TeamIdentifier { get { return GetString(14); } set { SetValue(14, value); } }
            public int Version { get { return Get<int>(15); } set { SetValue(15, value); } }
        }

        #endregion

        #region GoodsIssue

        public partial class GoodsIssueDataTable : BxTypedTable<GoodsIssueRow>
        {
            public GoodsIssueDataTable() : base("OIGE")
            {
                AddColumn("DocEntry", typeof(int));
                AddColumn("DocumentNumber", typeof(int));
                AddColumn("U_BXPHasBeenUndone", typeof(string));
                AddColumn("U_BXPOutsourcingPuODocNumber", typeof(int));
                AddColumn("Ref2", typeof(string));
            }
            public DataColumn DocEntrySBOColumn { get { return Columns[0]; } }
            public DataColumn DocumentNumberSBOColumn { get { return Columns[1]; } }
            public DataColumn OutsourcingPuODocNumberColumn { get { return Columns[3]; } }
            public DataColumn Ref2Column { get { return Columns[4]; } }
            public DataColumn Reference2SBOColumn { get { return Columns[4]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new GoodsIssueRow(builder); }
        }

        public partial class GoodsIssueRow : BxTypedRow
        {
            public GoodsIssueRow(DataRowBuilder builder) : base(builder) { }
            public int DocEntrySBO { get { return Get<int>(0); } set { SetValue(0, value); } }
            public int DocumentNumberSBO { get { return Get<int>(1); } set { SetValue(1, value); } }
            public bool HasBeenUndone { get { return GetBool(2); } set { SetBool(2, value); } }
        }

        #endregion

        #region GoodsIssueLineRequest

        public partial class GoodsIssueLineRequestDataTable : BxTypedTable<GoodsIssueLineRequestRow>
        {
            public GoodsIssueLineRequestDataTable() : base("GoodsIssueLineRequest")
            {
                AddColumn("AccountCodeTrans", typeof(string));
                AddColumn("Code", typeof(string));
                AddColumn("ItemCodeTrans", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("QuantityTrans", typeof(decimal));
                AddColumn("UnitPriceTrans", typeof(decimal));
                AddColumn("WarehouseTrans", typeof(string));
            }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new GoodsIssueLineRequestRow(builder); }
            public GoodsIssueLineRequestRow NewGoodsIssueLineRequestRow() { return (GoodsIssueLineRequestRow)NewRow(); }
            public void AddGoodsIssueLineRequestRow(GoodsIssueLineRequestRow row) { Rows.Add(row); }
        }

        public partial class GoodsIssueLineRequestRow : BxTypedRow
        {
            public GoodsIssueLineRequestRow(DataRowBuilder builder) : base(builder) { }
            public string AccountCodeTrans { get { return GetString(0); } set { SetValue(0, value); } }
            public string Code { get { return GetString(1); } set { SetValue(1, value); } }
            public string ItemCodeTrans { get { return GetString(2); } set { SetValue(2, value); } }
            public string Name { get { return GetString(3); } set { SetValue(3, value); } }
            public decimal QuantityTrans { get { return Get<decimal>(4); } set { SetValue(4, value); } }
            public decimal UnitPriceTrans { get { return Get<decimal>(5); } set { SetValue(5, value); } }
            public string WarehouseTrans { get { return GetString(6); } set { SetValue(6, value); } }
        }

        #endregion

        #region GoodsIssueLines

        public partial class GoodsIssueLinesDataTable : BxTypedTable<GoodsIssueLinesRow>
        {
            public GoodsIssueLinesDataTable() : base("IGE1")
            {
                AddColumn("AccountCode", typeof(string));
                AddColumn("BaseDocumentKey", typeof(int));
                AddColumn("BaseDocumentType", typeof(int));
                AddColumn("BaseRow", typeof(int));
                AddColumn("DistributionRule", typeof(string));
                AddColumn("DocEntry", typeof(int));
                AddColumn("ItemCode", typeof(string));
                AddColumn("Quantity", typeof(decimal));
                AddColumn("StockPrice", typeof(decimal));
                AddColumn("WarehouseCode", typeof(string));
            }
            public DataColumn BaseDocumentKeySBOColumn { get { return Columns[1]; } }
            public DataColumn BaseDocumentTypeSBOColumn { get { return Columns[2]; } }
            public DataColumn DocEntrySBOColumn { get { return Columns[5]; } }
            public DataColumn ItemCodeSBOColumn { get { return Columns[6]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new GoodsIssueLinesRow(builder); }
        }

        public partial class GoodsIssueLinesRow : BxTypedRow
        {
            public GoodsIssueLinesRow(DataRowBuilder builder) : base(builder) { }
            public string AccountCodeSBO { get { return GetString(0); } set { SetValue(0, value); } }
            public int BaseDocumentKeySBO { get { return Get<int>(1); } set { SetValue(1, value); } }
            public int BaseDocumentTypeSBO { get { return Get<int>(2); } set { SetValue(2, value); } }
            public int BaseRowSBO { get { return Get<int>(3); } set { SetValue(3, value); } }
            public string DistributionRuleSBO { get { return GetString(4); } set { SetValue(4, value); } }
            public string ItemCodeSBO { get { return GetString(6); } set { SetValue(6, value); } }
            public decimal QuantitySBO { get { return Get<decimal>(7); } set { SetValue(7, value); } }
            public decimal StockPriceSBO { get { return Get<decimal>(8); } set { SetValue(8, value); } }
            public string WarehouseCodeSBO { get { return GetString(9); } set { SetValue(9, value); } }
        }

        #endregion

        #region GoodsIssueRows

        public partial class GoodsIssueRowsDataTable : BxTypedTable<GoodsIssueRowsRow>
        {
            public GoodsIssueRowsDataTable() : base("IGE1")
            {
                AddColumn("DocEntry", typeof(int));
            }
            public DataColumn DocEntrySBOColumn { get { return Columns[0]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new GoodsIssueRowsRow(builder); }
        }

        public partial class GoodsIssueRowsRow : BxTypedRow
        {
            public GoodsIssueRowsRow(DataRowBuilder builder) : base(builder) { }
        }

        #endregion

        #region GoodsReceipt

        public partial class GoodsReceiptDataTable : BxTypedTable<GoodsReceiptRow>
        {
            public GoodsReceiptDataTable() : base("OIGN")
            {
                AddColumn("DocEntry", typeof(int));
                AddColumn("DocNum", typeof(int));
                AddColumn("U_BXPHasBeenUndone", typeof(string));
                AddColumn("Ref2", typeof(string));
            }
            public DataColumn DocEntrySBOColumn { get { return Columns[0]; } }
            public DataColumn Ref2Column { get { return Columns[3]; } }
            public DataColumn Reference2SBOColumn { get { return Columns[3]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new GoodsReceiptRow(builder); }
        }

        public partial class GoodsReceiptRow : BxTypedRow
        {
            public GoodsReceiptRow(DataRowBuilder builder) : base(builder) { }
            public int DocEntrySBO { get { return Get<int>(0); } set { SetValue(0, value); } }
            public int DocNumSBO { get { return Get<int>(1); } set { SetValue(1, value); } }
            public bool HasBeenUndone { get { return GetBool(2); } set { SetBool(2, value); } }
        }

        #endregion

        #region GoodsReceiptLines

        public partial class GoodsReceiptLinesDataTable : BxTypedTable<GoodsReceiptLinesRow>
        {
            public GoodsReceiptLinesDataTable() : base("IGN1")
            {
                AddColumn("AccountCode", typeof(string));
                AddColumn("BaseDocumentKey", typeof(int));
                AddColumn("BaseDocumentType", typeof(int));
                AddColumn("BaseRow", typeof(int));
                AddColumn("DocEntry", typeof(int));
                AddColumn("ItemCode", typeof(string));
                AddColumn("LineNum", typeof(int));
                AddColumn("Price", typeof(decimal));
                AddColumn("Quantity", typeof(decimal));
                AddColumn("TransactionType", typeof(int));
                AddColumn("WarehouseCode", typeof(string));
            }
            public DataColumn BaseDocumentKeySBOColumn { get { return Columns[1]; } }
            public DataColumn BaseDocumentTypeSBOColumn { get { return Columns[2]; } }
            public DataColumn DocEntryColumn { get { return Columns[4]; } }
            public DataColumn DocEntrySBOColumn { get { return Columns[4]; } }
            public DataColumn LineNumSBOColumn { get { return Columns[6]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new GoodsReceiptLinesRow(builder); }
        }

        public partial class GoodsReceiptLinesRow : BxTypedRow
        {
            public GoodsReceiptLinesRow(DataRowBuilder builder) : base(builder) { }
            public string AccountCodeSBO { get { return GetString(0); } set { SetValue(0, value); } }
            public int BaseDocumentKeySBO { get { return Get<int>(1); } set { SetValue(1, value); } }
            public int BaseDocumentTypeSBO { get { return Get<int>(2); } set { SetValue(2, value); } }
            public int BaseRowSBO { get { return Get<int>(3); } set { SetValue(3, value); } }
            public string ItemCodeSBO { get { return GetString(5); } set { SetValue(5, value); } }
            public int LineNumSBO { get { return Get<int>(6); } set { SetValue(6, value); } }
            public decimal PriceSBO { get { return Get<decimal>(7); } set { SetValue(7, value); } }
            public decimal QuantitySBO { get { return Get<decimal>(8); } set { SetValue(8, value); } }
            public VVReceiptFromProductionTransactionTypeEnum TransactionTypeSBO { get { return (VVReceiptFromProductionTransactionTypeEnum)Get<int>(9); } set { SetValue(9, (int)value); } }
            public string WarehouseCodeSBO { get { return GetString(10); } set { SetValue(10, value); } }
        }

        #endregion

        #region GoodsReturnLines

        public partial class GoodsReturnLinesDataTable : BxTypedTable<GoodsReturnLinesRow>
        {
            public GoodsReturnLinesDataTable() : base("RPD1")
            {
                AddColumn("BaseDocumentKey", typeof(int));
                AddColumn("BaseDocumentType", typeof(int));
                AddColumn("BaseRow", typeof(int));
                AddColumn("DocEntry", typeof(int));
                AddColumn("Quantity", typeof(decimal));
            }
            public DataColumn BaseDocumentKeySBOColumn { get { return Columns[0]; } }
            public DataColumn BaseDocumentTypeSBOColumn { get { return Columns[1]; } }
            public DataColumn DocEntrySBOColumn { get { return Columns[3]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new GoodsReturnLinesRow(builder); }
        }

        public partial class GoodsReturnLinesRow : BxTypedRow
        {
            public GoodsReturnLinesRow(DataRowBuilder builder) : base(builder) { }
            public int BaseDocumentKeySBO { get { return Get<int>(0); } set { SetValue(0, value); } }
            public int BaseDocumentTypeSBO { get { return Get<int>(1); } set { SetValue(1, value); } }
            public int BaseRowSBO { get { return Get<int>(2); } set { SetValue(2, value); } }
            public decimal QuantitySBO { get { return Get<decimal>(4); } set { SetValue(4, value); } }
        }

        #endregion

        #region HolidayYears

        public partial class HolidayYearsDataTable : BxTypedTable<HolidayYearsRow>
        {
            public HolidayYearsDataTable() : base("OHLD")
            {
                AddColumn("HldCode", typeof(string));
            }
            public DataColumn HldCodeSBOColumn { get { return Columns[0]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new HolidayYearsRow(builder); }
        }

        public partial class HolidayYearsRow : BxTypedRow
        {
            public HolidayYearsRow(DataRowBuilder builder) : base(builder) { }
        }

        #endregion

        #region Holidays

        public partial class HolidaysDataTable : BxTypedTable<HolidaysRow>
        {
            public HolidaysDataTable() : base("HLD1")
            {
                AddColumn("HldCode", typeof(string));
                AddColumn("StrDate", typeof(DateTime));
                AddColumn("EndDate", typeof(DateTime));
                AddColumn("Rmrks", typeof(string));
            }
            public DataColumn HldCodeSBOColumn { get { return Columns[0]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new HolidaysRow(builder); }
        }

        public partial class HolidaysRow : BxTypedRow
        {
            public HolidaysRow(DataRowBuilder builder) : base(builder) { }
            public DateTime StartDateSBO { get { return GetDate(1); } set { SetDate(1, value); } }
            public DateTime EndDateSBO { get { return GetDate(2); } set { SetDate(2, value); } }
            public string RemarksSBO { get { return GetString(3); } set { SetValue(3, value); } }
        }

        #endregion

        #region InventoryCycles

        public partial class InventoryCyclesDataTable : BxTypedTable<InventoryCyclesRow>
        {
            public InventoryCyclesDataTable() : base("OCYC")
            {
            }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new InventoryCyclesRow(builder); }
        }

        public partial class InventoryCyclesRow : BxTypedRow
        {
            public InventoryCyclesRow(DataRowBuilder builder) : base(builder) { }
        }

        #endregion

        #region InventoryTransfer

        public partial class InventoryTransferDataTable : BxTypedTable<InventoryTransferRow>
        {
            public InventoryTransferDataTable() : base("OWTR")
            {
                AddColumn("DocEntry", typeof(int));
                AddColumn("DocumentNumber", typeof(string));
                AddColumn("U_BXPOutsourcingPuODocNumber", typeof(int));
            }
            public DataColumn DocEntrySBOColumn { get { return Columns[0]; } }
            public DataColumn DocumentNumberSBOColumn { get { return Columns[1]; } }
            public DataColumn OutsourcingPuODocNumberColumn { get { return Columns[2]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new InventoryTransferRow(builder); }
        }

        public partial class InventoryTransferRow : BxTypedRow
        {
            public InventoryTransferRow(DataRowBuilder builder) : base(builder) { }
            public int DocEntrySBO { get { return Get<int>(0); } set { SetValue(0, value); } }
        }

        #endregion

        #region InventoryTransferRows

        public partial class InventoryTransferRowsDataTable : BxTypedTable<InventoryTransferRowsRow>
        {
            public InventoryTransferRowsDataTable() : base("WTR1")
            {
                AddColumn("DocEntry", typeof(int));
            }
            public DataColumn DocEntrySBOColumn { get { return Columns[0]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new InventoryTransferRowsRow(builder); }
        }

        public partial class InventoryTransferRowsRow : BxTypedRow
        {
            public InventoryTransferRowsRow(DataRowBuilder builder) : base(builder) { }
        }

        #endregion

        #region IssueForProductionLineRequest

        public partial class IssueForProductionLineRequestDataTable : BxTypedTable<IssueForProductionLineRequestRow>
        {
            public IssueForProductionLineRequestDataTable() : base("IssueForProductionLineRequest")
            {
                AddColumn("AccountCodeTrans", typeof(string));
                AddColumn("BinLocationTrans", typeof(int));
                AddColumn("Code", typeof(string));
                AddColumn("IsPmxTransactionTrans", typeof(string));
                AddColumn("ItemCodeTrans", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("PmxBatch2Trans", typeof(string));
                AddColumn("PmxBatchTrans", typeof(string));
                AddColumn("PmxBestBeforeDateTrans", typeof(string));
                AddColumn("PmxLUIDTrans", typeof(string));
                AddColumn("PmxQualityStatusCodeTrans", typeof(string));
                AddColumn("PmxQuantityTrans", typeof(string));
                AddColumn("PmxQuantityUom2Trans", typeof(string));
                AddColumn("PmxSSCCTrans", typeof(string));
                AddColumn("PmxStorageLocationCodeTrans", typeof(string));
                AddColumn("ProductionOrderDocEntryTrans", typeof(int));
                AddColumn("ProductionOrderDocLineTrans", typeof(int));
                AddColumn("ProductionOrderMaterialLineIDTrans", typeof(string));
                AddColumn("QuantityTrans", typeof(decimal));
                AddColumn("WarehouseCodeTrans", typeof(string));
            }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new IssueForProductionLineRequestRow(builder); }
            public IssueForProductionLineRequestRow NewIssueForProductionLineRequestRow() { return (IssueForProductionLineRequestRow)NewRow(); }
            public void AddIssueForProductionLineRequestRow(IssueForProductionLineRequestRow row) { Rows.Add(row); }
        }

        public partial class IssueForProductionLineRequestRow : BxTypedRow
        {
            public IssueForProductionLineRequestRow(DataRowBuilder builder) : base(builder) { }
            public string AccountCodeTrans { get { return GetString(0); } set { SetValue(0, value); } }
            public int BinLocationTrans { get { return Get<int>(1); } set { SetValue(1, value); } }
            public string Code { get { return GetString(2); } set { SetValue(2, value); } }
            public bool IsPmxTransactionTrans { get { return GetBool(3); } set { SetBool(3, value); } }
            public string ItemCodeTrans { get { return GetString(4); } set { SetValue(4, value); } }
            public string Name { get { return GetString(5); } set { SetValue(5, value); } }
            public string PmxBatch2Trans { get { return GetString(6); } set { SetValue(6, value); } }
            public string PmxBatchTrans { get { return GetString(7); } set { SetValue(7, value); } }
            public string PmxBestBeforeDateTrans { get { return GetString(8); } set { SetValue(8, value); } }
            public string PmxLUIDTrans { get { return GetString(9); } set { SetValue(9, value); } }
            public string PmxQualityStatusCodeTrans { get { return GetString(10); } set { SetValue(10, value); } }
            public string PmxQuantityTrans { get { return GetString(11); } set { SetValue(11, value); } }
            public string PmxQuantityUom2Trans { get { return GetString(12); } set { SetValue(12, value); } }
            public string PmxSSCCTrans { get { return GetString(13); } set { SetValue(13, value); } }
            public string PmxStorageLocationCodeTrans { get { return GetString(14); } set { SetValue(14, value); } }
            public int ProductionOrderDocEntryTrans { get { return Get<int>(15); } set { SetValue(15, value); } }
            public int ProductionOrderDocLineTrans { get { return Get<int>(16); } set { SetValue(16, value); } }
            public string ProductionOrderMaterialLineIDTrans { get { return GetString(17); } set { SetValue(17, value); } }
            public decimal QuantityTrans { get { return Get<decimal>(18); } set { SetValue(18, value); } }
            public string WarehouseCodeTrans { get { return GetString(19); } set { SetValue(19, value); } }
        }

        #endregion

        #region IssueReceiptLineBinLocationRequest

        public partial class IssueReceiptLineBinLocationRequestDataTable : BxTypedTable<IssueReceiptLineBinLocationRequestRow>
        {
            public IssueReceiptLineBinLocationRequestDataTable() : base("IssueReceiptLineBinLocationRequest")
            {
                AddColumn("BinLocationTrans", typeof(int));
                AddColumn("Code", typeof(string));
                AddColumn("IssueForProductionLineReqCodeTrans", typeof(string));
                AddColumn("ItemCodeTrans", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("QuantityTrans", typeof(decimal));
                AddColumn("WarehouseCodeTrans", typeof(string));
            }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new IssueReceiptLineBinLocationRequestRow(builder); }
            public IssueReceiptLineBinLocationRequestRow NewIssueReceiptLineBinLocationRequestRow() { return (IssueReceiptLineBinLocationRequestRow)NewRow(); }
            public void AddIssueReceiptLineBinLocationRequestRow(IssueReceiptLineBinLocationRequestRow row) { Rows.Add(row); }
        }

        public partial class IssueReceiptLineBinLocationRequestRow : BxTypedRow
        {
            public IssueReceiptLineBinLocationRequestRow(DataRowBuilder builder) : base(builder) { }
            public int BinLocationTrans { get { return Get<int>(0); } set { SetValue(0, value); } }
            public string Code { get { return GetString(1); } set { SetValue(1, value); } }
            public string IssueForProductionLineReqCodeTrans { get { return GetString(2); } set { SetValue(2, value); } }
            public string ItemCodeTrans { get { return GetString(3); } set { SetValue(3, value); } }
            public string Name { get { return GetString(4); } set { SetValue(4, value); } }
            public decimal QuantityTrans { get { return Get<decimal>(5); } set { SetValue(5, value); } }
            public string WarehouseCodeTrans { get { return GetString(6); } set { SetValue(6, value); } }
        }

        #endregion

        #region IssueReceiptLineSerialBatchRequest

        public partial class IssueReceiptLineSerialBatchRequestDataTable : BxTypedTable<IssueReceiptLineSerialBatchRequestRow>
        {
            public IssueReceiptLineSerialBatchRequestDataTable() : base("IssueReceiptLineSerialBatchRequest")
            {
                AddColumn("BinLocationTrans", typeof(int));
                AddColumn("Code", typeof(string));
                AddColumn("GoodsReceiptLineReqCodeTrans", typeof(string));
                AddColumn("IsSerialNumberTrans", typeof(string));
                AddColumn("IssueForProductionLineReqCodeTrans", typeof(string));
                AddColumn("ItemCodeTrans", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("QuantityTrans", typeof(decimal));
                AddColumn("ReceiveFromProductionLineReqCodeTrans", typeof(string));
                AddColumn("SerialBatchNoTrans", typeof(string));
                AddColumn("StockTransferLineReqCodeTrans", typeof(string));
                AddColumn("WarehouseCodeTrans", typeof(string));
            }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new IssueReceiptLineSerialBatchRequestRow(builder); }
            public IssueReceiptLineSerialBatchRequestRow NewIssueReceiptLineSerialBatchRequestRow() { return (IssueReceiptLineSerialBatchRequestRow)NewRow(); }
            public void AddIssueReceiptLineSerialBatchRequestRow(IssueReceiptLineSerialBatchRequestRow row) { Rows.Add(row); }
        }

        public partial class IssueReceiptLineSerialBatchRequestRow : BxTypedRow
        {
            public IssueReceiptLineSerialBatchRequestRow(DataRowBuilder builder) : base(builder) { }
            public int BinLocationTrans { get { return Get<int>(0); } set { SetValue(0, value); } }
            public string Code { get { return GetString(1); } set { SetValue(1, value); } }
            public string GoodsReceiptLineReqCodeTrans { get { return GetString(2); } set { SetValue(2, value); } }
            public bool IsSerialNumberTrans { get { return GetBool(3); } set { SetBool(3, value); } }
            public string IssueForProductionLineReqCodeTrans { get { return GetString(4); } set { SetValue(4, value); } }
            public string ItemCodeTrans { get { return GetString(5); } set { SetValue(5, value); } }
            public string Name { get { return GetString(6); } set { SetValue(6, value); } }
            public decimal QuantityTrans { get { return Get<decimal>(7); } set { SetValue(7, value); } }
            public string ReceiveFromProductionLineReqCodeTrans { get { return GetString(8); } set { SetValue(8, value); } }
            public string SerialBatchNoTrans { get { return GetString(9); } set { SetValue(9, value); } }
            public string StockTransferLineReqCodeTrans { get { return GetString(10); } set { SetValue(10, value); } }
            public string WarehouseCodeTrans { get { return GetString(11); } set { SetValue(11, value); } }
        }

        #endregion

        #region ItemGroup

        public partial class ItemGroupDataTable : BxTypedTable<ItemGroupRow>
        {
            public ItemGroupDataTable() : base("OITB")
            {
                AddColumn("U_BXPCostSchema", typeof(string));
                AddColumn("GroupName", typeof(string));
                AddColumn("Number", typeof(int));
                AddColumn("U_BXPPriceSchema", typeof(string));
            }
            public DataColumn GroupNameSBOColumn { get { return Columns[1]; } }
            public DataColumn NumberSBOColumn { get { return Columns[2]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ItemGroupRow(builder); }
        }

        public partial class ItemGroupRow : BxTypedRow
        {
            public ItemGroupRow(DataRowBuilder builder) : base(builder) { }
            public string CostSchema { get { return GetString(0); } set { SetValue(0, value); } }
            public string GroupNameSBO { get { return GetString(1); } set { SetValue(1, value); } }
            public int NumberSBO { get { return Get<int>(2); } set { SetValue(2, value); } }
            public string PriceSchema { get { return GetString(3); } set { SetValue(3, value); } }
        }

        #endregion

        #region ItemSubGroups

        public partial class ItemSubGroupsDataTable : BxTypedTable<ItemSubGroupsRow>
        {
            public ItemSubGroupsDataTable() : base("@BXPITEMSUBGROUPS")
            {
            }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ItemSubGroupsRow(builder); }
        }

        public partial class ItemSubGroupsRow : BxTypedRow
        {
            public ItemSubGroupsRow(DataRowBuilder builder) : base(builder) { }
        }

        #endregion

        #region ItemWarehouseInfo

        public partial class ItemWarehouseInfoDataTable : BxTypedTable<ItemWarehouseInfoRow>
        {
            public ItemWarehouseInfoDataTable() : base("OITW")
            {
                AddColumn("AveragePrice", typeof(decimal));
                AddColumn("Committed", typeof(string));
                AddColumn("InStock", typeof(decimal));
                AddColumn("ItemCode", typeof(string));
                AddColumn("Ordered", typeof(string));
                AddColumn("WhsCode", typeof(string));
            }
            public DataColumn AveragePriceSBOColumn { get { return Columns[0]; } }
            public DataColumn CommittedSBOColumn { get { return Columns[1]; } }
            public DataColumn InStockSBOColumn { get { return Columns[2]; } }
            public DataColumn ItemCodeSBOColumn { get { return Columns[3]; } }
            public DataColumn OrderedSBOColumn { get { return Columns[4]; } }
            public DataColumn WarehouseCodeSBOColumn { get { return Columns[5]; } }
            public DataColumn WhsCodeColumn { get { return Columns[5]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ItemWarehouseInfoRow(builder); }
        }

        public partial class ItemWarehouseInfoRow : BxTypedRow
        {
            public ItemWarehouseInfoRow(DataRowBuilder builder) : base(builder) { }
        }

        #endregion

        #region Items

        public partial class ItemsDataTable : BxTypedTable<ItemsRow>
        {
            public ItemsDataTable() : base("OITM")
            {
                AddColumn("AvgStdPrice", typeof(decimal));
                AddColumn("U_BXPCostSchema", typeof(string));
                AddColumn("DefaultWarehouse", typeof(string));
                AddColumn("DefaultWeightForPieceTrans", typeof(decimal));
                AddColumn("HasBatchNumber2Trans", typeof(string));
                AddColumn("HasBestBeforeDateTrans", typeof(string));
                AddColumn("InventoryItem", typeof(string));
                AddColumn("InvntryUom", typeof(string));
                AddColumn("IsCatchWeightItemTrans", typeof(string));
                AddColumn("Phantom", typeof(string));
                AddColumn("U_BXPIsUnfinishedProduct", typeof(string));
                AddColumn("ItemCode", typeof(string));
                AddColumn("ItemName", typeof(string));
                AddColumn("U_BXPItemRole", typeof(int));
                AddColumn("U_BXPItemSubGroup", typeof(string));
                AddColumn("ItemsGroupCode", typeof(int));
                AddColumn("U_BXPItemsPerProductionUnit", typeof(decimal));
                AddColumn("U_BXPMTOPlanning", typeof(string));
                AddColumn("Mainsupplier", typeof(string));
                AddColumn("ManageBatchNumbers", typeof(string));
                AddColumn("ManageSerialNumbers", typeof(string));
                AddColumn("U_BXPNeedsPDCApproval", typeof(string));
                AddColumn("OrderMultiple", typeof(decimal));
                AddColumn("Picture", typeof(string));
                AddColumn("PlanningSystem", typeof(string));
                AddColumn("U_BXPPriceSchema", typeof(string));
                AddColumn("ProcurementMethod", typeof(string));
                AddColumn("U_BXPProductionMultiple", typeof(decimal));
                AddColumn("U_BXPProductionUoM", typeof(string));
                AddColumn("NumInBuy", typeof(decimal));
                AddColumn("BuyUnitMsr", typeof(string));
                AddColumn("QuantityOnStock", typeof(decimal));
                AddColumn("QuantityOrderedByCustomers", typeof(decimal));
                AddColumn("QuantityOrderedFromVendors", typeof(decimal));
                AddColumn("SalesItemsPerUnit", typeof(decimal));
                AddColumn("Uom2DecimalsTrans", typeof(int));
                AddColumn("UomDecimalsTrans", typeof(int));
                AddColumn("User_Text", typeof(string));
            }
            public DataColumn DefaultWarehouseSBOColumn { get { return Columns[2]; } }
            public DataColumn InventoryUOMSBOColumn { get { return Columns[7]; } }
            public DataColumn ItemCodeColumn { get { return Columns[11]; } }
            public DataColumn ItemCodeSBOColumn { get { return Columns[11]; } }
            public DataColumn ItemNameSBOColumn { get { return Columns[12]; } }
            public DataColumn ItemRoleColumn { get { return Columns[13]; } }
            public DataColumn ItemSubGroupColumn { get { return Columns[14]; } }
            public DataColumn ItemsGroupCodeSBOColumn { get { return Columns[15]; } }
            public DataColumn ItemsPerProductionUnitColumn { get { return Columns[16]; } }
            public DataColumn MTOPlanningColumn { get { return Columns[17]; } }
            public DataColumn NeedsPDCApprovalColumn { get { return Columns[21]; } }
            public DataColumn ProcurementMethodSBOColumn { get { return Columns[26]; } }
            public DataColumn ProductionMultipleColumn { get { return Columns[27]; } }
            public DataColumn QuantityOnStockSBOColumn { get { return Columns[31]; } }
            public DataColumn QuantityOrderedByCustomersSBOColumn { get { return Columns[32]; } }
            public DataColumn QuantityOrderedFromVendorsSBOColumn { get { return Columns[33]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ItemsRow(builder); }
        }

        public partial class ItemsRow : BxTypedRow
        {
            public ItemsRow(DataRowBuilder builder) : base(builder) { }
            public decimal AvgStdPriceSBO { get { return Get<decimal>(0); } set { SetValue(0, value); } }
            public string CostSchema { get { return GetString(1); } set { SetValue(1, value); } }
            public string DefaultWarehouseSBO { get { return GetString(2); } set { SetValue(2, value); } }
            public decimal DefaultWeightForPieceTrans { get { return Get<decimal>(3); } set { SetValue(3, value); } }
            public bool HasBatchNumber2Trans { get { return GetBool(4); } set { SetBool(4, value); } }
            public bool HasBestBeforeDateTrans { get { return GetBool(5); } set { SetBool(5, value); } }
            public bool InventoryItemSBO { get { return GetBool(6); } set { SetBool(6, value); } }
            public string InventoryUOMSBO { get { return GetString(7); } set { SetValue(7, value); } }
            public bool IsCatchWeightItemTrans { get { return GetBool(8); } set { SetBool(8, value); } }
            public bool IsPhantomSBO { get { return GetBool(9); } set { SetBool(9, value); } }
            public bool IsUnfinishedProduct { get { return GetBool(10); } set { SetBool(10, value); } }
            public string ItemCodeSBO { get { return GetString(11); } set { SetValue(11, value); } }
            public string ItemNameSBO { get { return GetString(12); } set { SetValue(12, value); } }
            public VVItemRoleEnum ItemRole { get { return (VVItemRoleEnum)Get<int>(13); } set { SetValue(13, (int)value); } }
            public string ItemSubGroup { get { return GetString(14); } set { SetValue(14, value); } }
            public int ItemsGroupCodeSBO { get { return Get<int>(15); } set { SetValue(15, value); } }
            public decimal ItemsPerProductionUnit { get { return Get<decimal>(16); } set { SetValue(16, value); } }
            public string MainsupplierSBO { get { return GetString(18); } set { SetValue(18, value); } }
            public bool ManageBatchNumbersSBO { get { return GetBool(19); } set { SetBool(19, value); } }
            public bool ManageSerialNumbersSBO { get { return GetBool(20); } set { SetBool(20, value); } }
            public decimal OrderMultipleSBO { get { return Get<decimal>(22); } set { SetValue(22, value); } }
            public string PictureSBO { get { return GetString(23); } set { SetValue(23, value); } }
            public VVPlanningSystemEnum PlanningSystemSBO { get { return VVPlanningSystem.ToEnum(GetString(24)); } set { SetValue(24, VVPlanningSystem.ToString(value)); } }
            public string PriceSchema { get { return GetString(25); } set { SetValue(25, value); } }
            public VVProcurementMethodEnum ProcurementMethodSBO { get { return VVProcurementMethod.ToEnum(GetString(26)); } set { SetValue(26, VVProcurementMethod.ToString(value)); } }
            public decimal ProductionMultiple { get { return Get<decimal>(27); } set { SetValue(27, value); } }
            public string ProductionUoM { get { return GetString(28); } set { SetValue(28, value); } }
            public decimal PurchaseItemsPerUnitSBO { get { return Get<decimal>(29); } set { SetValue(29, value); } }
            public string PurchaseUnitSBO { get { return GetString(30); } set { SetValue(30, value); } }
            public decimal SalesItemsPerUnitSBO { get { return Get<decimal>(34); } set { SetValue(34, value); } }
            public int Uom2DecimalsTrans { get { return Get<int>(35); } set { SetValue(35, value); } }
            public int UomDecimalsTrans { get { return Get<int>(36); } set { SetValue(36, value); } }
            public string User_TextSBO { get { return GetString(37); } set { SetValue(37, value); } }
        }

        #endregion

        #region JournalEntry

        public partial class JournalEntryDataTable : BxTypedTable<JournalEntryRow>
        {
            public JournalEntryDataTable() : base("OJDT")
            {
                AddColumn("Original", typeof(int));
                AddColumn("TransactionNumber", typeof(string));
                AddColumn("TransactionType", typeof(int));
            }
            public DataColumn OriginalSBOColumn { get { return Columns[0]; } }
            public DataColumn TransactionTypeSBOColumn { get { return Columns[2]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new JournalEntryRow(builder); }
        }

        public partial class JournalEntryRow : BxTypedRow
        {
            public JournalEntryRow(DataRowBuilder builder) : base(builder) { }
            public string TransactionNumberSBO { get { return GetString(1); } set { SetValue(1, value); } }
        }

        #endregion

        #region JournalEntryLines

        public partial class JournalEntryLinesDataTable : BxTypedTable<JournalEntryLinesRow>
        {
            public JournalEntryLinesDataTable() : base("JDT1")
            {
                AddColumn("AccountCode", typeof(string));
                AddColumn("CreditAmount", typeof(decimal));
                AddColumn("DebitAmount", typeof(decimal));
                AddColumn("Reference2", typeof(string));
                AddColumn("TransactionKey", typeof(string));
            }
            public DataColumn TransactionKeySBOColumn { get { return Columns[4]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new JournalEntryLinesRow(builder); }
            public JournalEntryLinesRow NewJournalEntryLinesRow() { return (JournalEntryLinesRow)NewRow(); }
            public void AddJournalEntryLinesRow(JournalEntryLinesRow row) { Rows.Add(row); }
        }

        public partial class JournalEntryLinesRow : BxTypedRow
        {
            public JournalEntryLinesRow(DataRowBuilder builder) : base(builder) { }
            public string AccountCodeSBO { get { return GetString(0); } set { SetValue(0, value); } }
            public decimal CreditAmountSBO { get { return Get<decimal>(1); } set { SetValue(1, value); } }
            public decimal DebitAmountSBO { get { return Get<decimal>(2); } set { SetValue(2, value); } }
            public string Reference2SBO { get { return GetString(3); } set { SetValue(3, value); } }
        }

        #endregion

        #region JournalEntryLines_PartialForIDX1

        public partial class JournalEntryLines_PartialForIDX1DataTable : BxTypedTable<JournalEntryLines_PartialForIDX1Row>
        {
            public JournalEntryLines_PartialForIDX1DataTable() : base("JDT1")
            {
                AddColumn("DebitAmount", typeof(decimal));
                AddColumn("Ref2", typeof(string));
                AddColumn("RowNumber", typeof(string));
                AddColumn("TransType", typeof(string));
                AddColumn("TransactionKey", typeof(string));
            }
            public DataColumn Ref2Column { get { return Columns[1]; } }
            public DataColumn RowNumberSBOColumn { get { return Columns[2]; } }
            public DataColumn TransactionKeySBOColumn { get { return Columns[4]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new JournalEntryLines_PartialForIDX1Row(builder); }
        }

        public partial class JournalEntryLines_PartialForIDX1Row : BxTypedRow
        {
            public JournalEntryLines_PartialForIDX1Row(DataRowBuilder builder) : base(builder) { }
            public decimal DebitAmountSBO { get { return Get<decimal>(0); } set { SetValue(0, value); } }
            public string TransTypeSBO { get { return GetString(3); } set { SetValue(3, value); } }
        }

        #endregion

        #region MRPScenario

        public partial class MRPScenarioDataTable : BxTypedTable<MRPScenarioRow>
        {
            public MRPScenarioDataTable() : base("OMSN")
            {
                AddColumn("AbsEntry", typeof(string));
                AddColumn("U_BXPBXMRP", typeof(string));
                AddColumn("MsnCode", typeof(string));
            }
            public DataColumn AbsoluteEntrySBOColumn { get { return Columns[0]; } }
            public DataColumn MRPScenarioCodeSBOColumn { get { return Columns[2]; } }
            public DataColumn MsnCodeColumn { get { return Columns[2]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new MRPScenarioRow(builder); }
        }

        public partial class MRPScenarioRow : BxTypedRow
        {
            public MRPScenarioRow(DataRowBuilder builder) : base(builder) { }
            public bool BXMRP { get { return GetBool(1); } set { SetBool(1, value); } }
        }

        #endregion

        #region MRPScenarioWarehouses

        public partial class MRPScenarioWarehousesDataTable : BxTypedTable<MRPScenarioWarehousesRow>
        {
            public MRPScenarioWarehousesDataTable() : base("MSN1")
            {
            }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new MRPScenarioWarehousesRow(builder); }
        }

        public partial class MRPScenarioWarehousesRow : BxTypedRow
        {
            public MRPScenarioWarehousesRow(DataRowBuilder builder) : base(builder) { }
        }

        #endregion

        #region MaCCCalculatedObjectLine

        public partial class MaCCCalculatedObjectLineDataTable : BxTypedTable<MaCCCalculatedObjectLineRow>
        {
            public MaCCCalculatedObjectLineDataTable() : base("MaCCCalculatedObjectLine")
            {
                AddColumn("Code", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("ByProductCostTrans", typeof(decimal));
                AddColumn("ByProductPriceTrans", typeof(decimal));
                AddColumn("ByProductQuantityTrans", typeof(decimal));
                AddColumn("CalculationBaseQuantityTrans", typeof(decimal));
                AddColumn("CostSchemaTrans", typeof(string));
                AddColumn("CycleCostTrans", typeof(decimal));
                AddColumn("CycleCountTrans", typeof(decimal));
                AddColumn("ErrorTrans", typeof(string));
                AddColumn("FixCostTrans", typeof(decimal));
                AddColumn("HasSubTreeTrans", typeof(string));
                AddColumn("HierarchyTrans", typeof(int));
                AddColumn("InHouseCostTrans", typeof(decimal));
                AddColumn("InHousePriceTrans", typeof(decimal));
                AddColumn("InHouseQuantityTrans", typeof(decimal));
                AddColumn("InHouseRatioTrans", typeof(decimal));
                AddColumn("IsHeaderTrans", typeof(string));
                AddColumn("ItemCodeTrans", typeof(string));
                AddColumn("ItemsPerOutsourcingUnitTrans", typeof(decimal));
                AddColumn("JobCostTrans", typeof(decimal));
                AddColumn("JobTimeTrans", typeof(decimal));
                AddColumn("ManufacturingOperationTrans", typeof(string));
                AddColumn("MaterialCostTrans", typeof(decimal));
                AddColumn("OperationCostTrans", typeof(decimal));
                AddColumn("OutsourcedQuantityTrans", typeof(decimal));
                AddColumn("OutsourcingCostTrans", typeof(decimal));
                AddColumn("OutsourcingPriceTrans", typeof(decimal));
                AddColumn("PriceListTrans", typeof(int));
                AddColumn("PriceTrans", typeof(decimal));
                AddColumn("ProcurementMethodTrans", typeof(string));
                AddColumn("ProductTreeOperationTrans", typeof(string));
                AddColumn("ProductTreeTrans", typeof(string));
                AddColumn("ProductionOrderOperationTrans", typeof(string));
                AddColumn("ProductionOrderTrans", typeof(int));
                AddColumn("ProfitCenterTrans", typeof(string));
                AddColumn("PurchasedQuantityTrans", typeof(decimal));
                AddColumn("PurchasingCostTrans", typeof(decimal));
                AddColumn("PurchasingPriceTrans", typeof(decimal));
                AddColumn("QuantityCostTrans", typeof(decimal));
                AddColumn("QuantityProducedTrans", typeof(decimal));
                AddColumn("QuantityTrans", typeof(decimal));
                AddColumn("ResourceFeatureTrans", typeof(string));
                AddColumn("RowTypeTrans", typeof(int));
                AddColumn("SetupCostTrans", typeof(decimal));
                AddColumn("SetupTimeTrans", typeof(decimal));
                AddColumn("TeardownCostTrans", typeof(decimal));
                AddColumn("TeardownTimeTrans", typeof(decimal));
                AddColumn("TimeBaseTrans", typeof(decimal));
                AddColumn("TimeUnitTrans", typeof(string));
                AddColumn("TotalCostTrans", typeof(decimal));
                AddColumn("WorkCenterTrans", typeof(string));
            }
            public DataColumn CodeColumn { get { return Columns[0]; } }
            public DataColumn NameColumn { get { return Columns[1]; } }
            public DataColumn ByProductCostTransColumn { get { return Columns[2]; } }
            public DataColumn ByProductPriceTransColumn { get { return Columns[3]; } }
            public DataColumn ByProductQuantityTransColumn { get { return Columns[4]; } }
            public DataColumn CalculationBaseQuantityTransColumn { get { return Columns[5]; } }
            public DataColumn CostSchemaTransColumn { get { return Columns[6]; } }
            public DataColumn CycleCostTransColumn { get { return Columns[7]; } }
            public DataColumn CycleCountTransColumn { get { return Columns[8]; } }
            public DataColumn ErrorTransColumn { get { return Columns[9]; } }
            public DataColumn FixCostTransColumn { get { return Columns[10]; } }
            public DataColumn HasSubTreeTransColumn { get { return Columns[11]; } }
            public DataColumn HierarchyTransColumn { get { return Columns[12]; } }
            public DataColumn InHouseCostTransColumn { get { return Columns[13]; } }
            public DataColumn InHousePriceTransColumn { get { return Columns[14]; } }
            public DataColumn InHouseQuantityTransColumn { get { return Columns[15]; } }
            public DataColumn InHouseRatioTransColumn { get { return Columns[16]; } }
            public DataColumn IsHeaderTransColumn { get { return Columns[17]; } }
            public DataColumn ItemCodeTransColumn { get { return Columns[18]; } }
            public DataColumn ItemsPerOutsourcingUnitTransColumn { get { return Columns[19]; } }
            public DataColumn JobCostTransColumn { get { return Columns[20]; } }
            public DataColumn JobTimeTransColumn { get { return Columns[21]; } }
            public DataColumn ManufacturingOperationTransColumn { get { return Columns[22]; } }
            public DataColumn MaterialCostTransColumn { get { return Columns[23]; } }
            public DataColumn OperationCostTransColumn { get { return Columns[24]; } }
            public DataColumn OutsourcedQuantityTransColumn { get { return Columns[25]; } }
            public DataColumn OutsourcingCostTransColumn { get { return Columns[26]; } }
            public DataColumn OutsourcingPriceTransColumn { get { return Columns[27]; } }
            public DataColumn PriceListTransColumn { get { return Columns[28]; } }
            public DataColumn PriceTransColumn { get { return Columns[29]; } }
            public DataColumn ProcurementMethodTransColumn { get { return Columns[30]; } }
            public DataColumn ProductTreeOperationTransColumn { get { return Columns[31]; } }
            public DataColumn ProductTreeTransColumn { get { return Columns[32]; } }
            public DataColumn ProductionOrderOperationTransColumn { get { return Columns[33]; } }
            public DataColumn ProductionOrderTransColumn { get { return Columns[34]; } }
            public DataColumn ProfitCenterTransColumn { get { return Columns[35]; } }
            public DataColumn PurchasedQuantityTransColumn { get { return Columns[36]; } }
            public DataColumn PurchasingCostTransColumn { get { return Columns[37]; } }
            public DataColumn PurchasingPriceTransColumn { get { return Columns[38]; } }
            public DataColumn QuantityCostTransColumn { get { return Columns[39]; } }
            public DataColumn QuantityProducedTransColumn { get { return Columns[40]; } }
            public DataColumn QuantityTransColumn { get { return Columns[41]; } }
            public DataColumn ResourceFeatureTransColumn { get { return Columns[42]; } }
            public DataColumn RowTypeTransColumn { get { return Columns[43]; } }
            public DataColumn SetupCostTransColumn { get { return Columns[44]; } }
            public DataColumn SetupTimeTransColumn { get { return Columns[45]; } }
            public DataColumn TeardownCostTransColumn { get { return Columns[46]; } }
            public DataColumn TeardownTimeTransColumn { get { return Columns[47]; } }
            public DataColumn TimeBaseTransColumn { get { return Columns[48]; } }
            public DataColumn TimeUnitTransColumn { get { return Columns[49]; } }
            public DataColumn TotalCostTransColumn { get { return Columns[50]; } }
            public DataColumn WorkCenterTransColumn { get { return Columns[51]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new MaCCCalculatedObjectLineRow(builder); }
            public MaCCCalculatedObjectLineRow NewMaCCCalculatedObjectLineRow() { return (MaCCCalculatedObjectLineRow)NewRow(); }
        }

        public partial class MaCCCalculatedObjectLineRow : BxTypedRow
        {
            public MaCCCalculatedObjectLineRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public string Name { get { return GetString(1); } set { SetValue(1, value); } }
        }

        #endregion

        #region MaCCCalculatedPrice

        public partial class MaCCCalculatedPriceDataTable : BxTypedTable<MaCCCalculatedPriceRow>
        {
            public MaCCCalculatedPriceDataTable() : base("MaCCCalculatedPrice")
            {
                AddColumn("CurrencyTrans", typeof(string));
                AddColumn("ItemCodeTrans", typeof(string));
                AddColumn("NewPriceTrans", typeof(decimal));
                AddColumn("PriceListTrans", typeof(int));
                AddColumn("UpdateItTrans", typeof(string));
                AddColumn("Code", typeof(string));
                AddColumn("DifferenceTrans", typeof(decimal));
                AddColumn("IsManualTrans", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("OldPriceTrans", typeof(decimal));
            }
            public DataColumn CodeColumn { get { return Columns[5]; } }
            public DataColumn DifferenceTransColumn { get { return Columns[6]; } }
            public DataColumn IsManualTransColumn { get { return Columns[7]; } }
            public DataColumn NameColumn { get { return Columns[8]; } }
            public DataColumn OldPriceTransColumn { get { return Columns[9]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new MaCCCalculatedPriceRow(builder); }
        }

        public partial class MaCCCalculatedPriceRow : BxTypedRow
        {
            public MaCCCalculatedPriceRow(DataRowBuilder builder) : base(builder) { }
            public string CurrencyTrans { get { return GetString(0); } set { SetValue(0, value); } }
            public string ItemCodeTrans { get { return GetString(1); } set { SetValue(1, value); } }
            public decimal NewPriceTrans { get { return Get<decimal>(2); } set { SetValue(2, value); } }
            public int PriceListTrans { get { return Get<int>(3); } set { SetValue(3, value); } }
            public bool UpdateItTrans { get { return GetBool(4); } set { SetBool(4, value); } }
        }

        #endregion

        #region MaCCCostAmount

        public partial class MaCCCostAmountDataTable : BxTypedTable<MaCCCostAmountRow>
        {
            public MaCCCostAmountDataTable() : base("@BXPPSMACCCOSTAMOUNT")
            {
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPCostType", typeof(string));
                AddColumn("U_BXPManufacturingOperation", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPProductTree", typeof(string));
                AddColumn("U_BXPPrdTO", typeof(string));
                AddColumn("U_BXPProductionOrder", typeof(int));
                AddColumn("U_BXPProductionOrderOperation", typeof(string));
                AddColumn("U_BXPProfitCenter", typeof(string));
                AddColumn("U_BXPResourceFeature", typeof(string));
                AddColumn("U_BXPWorkCenter", typeof(string));
                AddColumn("U_BXPCycleAmount", typeof(decimal));
                AddColumn("U_BXPFixAmount", typeof(decimal));
                AddColumn("U_BXPJobAmount", typeof(decimal));
                AddColumn("U_BXPQuantityAmount", typeof(decimal));
                AddColumn("U_BXPSetupAmount", typeof(decimal));
                AddColumn("U_BXPTeardownAmount", typeof(decimal));
            }
            public DataColumn CostTypeColumn { get { return Columns[1]; } }
            public DataColumn ManufacturingOperationColumn { get { return Columns[2]; } }
            public DataColumn ProductTreeColumn { get { return Columns[4]; } }
            public DataColumn ProductTreeOperationColumn { get { return Columns[5]; } }
            public DataColumn ProductionOrderColumn { get { return Columns[6]; } }
            public DataColumn ProductionOrderOperationColumn { get { return Columns[7]; } }
            public DataColumn ProfitCenterColumn { get { return Columns[8]; } }
            public DataColumn ResourceFeatureColumn { get { return Columns[9]; } }
            public DataColumn WorkCenterColumn { get { return Columns[10]; } }
            public DataColumn CycleAmountColumn { get { return Columns[11]; } }
            public DataColumn FixAmountColumn { get { return Columns[12]; } }
            public DataColumn JobAmountColumn { get { return Columns[13]; } }
            public DataColumn QuantityAmountColumn { get { return Columns[14]; } }
            public DataColumn SetupAmountColumn { get { return Columns[15]; } }
            public DataColumn TeardownAmountColumn { get { return Columns[16]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new MaCCCostAmountRow(builder); }
            public MaCCCostAmountRow NewMaCCCostAmountRow() { return (MaCCCostAmountRow)NewRow(); }
            public void AddMaCCCostAmountRow(MaCCCostAmountRow row) { Rows.Add(row); }
        }

        public partial class MaCCCostAmountRow : BxTypedRow
        {
            public MaCCCostAmountRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public string Name { get { return GetString(3); } set { SetValue(3, value); } }
            public string ProductionOrderOperation { get { return GetString(7); } set { SetValue(7, value); } }
        }

        #endregion

        #region MaCCCostSchema

        public partial class MaCCCostSchemaDataTable : BxTypedTable<MaCCCostSchemaRow>, BxDALInterfaces.BxIUserTable
        {
            public MaCCCostSchemaDataTable() : base("@BXPMACCCOSTSCHEMA")
            {
                AddColumn("Code", typeof(string));
                AddColumn("Name", typeof(string));
            }
            public DataColumn CodeColumn { get { return Columns[0]; } }
            public DataColumn NameColumn { get { return Columns[1]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new MaCCCostSchemaRow(builder); }
        }

        public partial class MaCCCostSchemaRow : BxTypedRow
        {
            public MaCCCostSchemaRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public string Name { get { return GetString(1); } set { SetValue(1, value); } }
        }

        #endregion

        #region MaCCCostSchemaLine

        public partial class MaCCCostSchemaLineDataTable : BxTypedTable<MaCCCostSchemaLineRow>, BxDALInterfaces.BxIUserTable
        {
            public MaCCCostSchemaLineDataTable() : base("@BXPMACCCOSTSCHEMALINE")
            {
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPCostSchema", typeof(string));
                AddColumn("U_BXPLineNo", typeof(int));
                AddColumn("U_BXPCostType0", typeof(string));
                AddColumn("U_BXPCostType1", typeof(string));
                AddColumn("U_BXPCostType2", typeof(string));
                AddColumn("U_BXPCostType3", typeof(string));
                AddColumn("U_BXPCostType4", typeof(string));
                AddColumn("U_BXPCostType5", typeof(string));
                AddColumn("U_BXPCostType6", typeof(string));
                AddColumn("U_BXPCostType7", typeof(string));
                AddColumn("U_BXPCostType8", typeof(string));
                AddColumn("U_BXPCostType9", typeof(string));
                AddColumn("U_BXPDescription", typeof(string));
                AddColumn("U_BXPFormula", typeof(string));
                AddColumn("U_BXPIntermediateCost", typeof(string));
                AddColumn("U_BXPLineID", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPSourceField0", typeof(int));
                AddColumn("U_BXPSourceField1", typeof(int));
                AddColumn("U_BXPSourceField2", typeof(int));
                AddColumn("U_BXPSourceField3", typeof(int));
                AddColumn("U_BXPSourceField4", typeof(int));
                AddColumn("U_BXPSourceField5", typeof(int));
                AddColumn("U_BXPSourceField6", typeof(int));
                AddColumn("U_BXPSourceField7", typeof(int));
                AddColumn("U_BXPSourceField8", typeof(int));
                AddColumn("U_BXPSourceField9", typeof(int));
                AddColumn("U_BXPValue", typeof(decimal));
            }
            public DataColumn CodeColumn { get { return Columns[0]; } }
            public DataColumn CostSchemaColumn { get { return Columns[1]; } }
            public DataColumn LineNoColumn { get { return Columns[2]; } }
            public DataColumn CostType0Column { get { return Columns[3]; } }
            public DataColumn CostType1Column { get { return Columns[4]; } }
            public DataColumn CostType2Column { get { return Columns[5]; } }
            public DataColumn CostType3Column { get { return Columns[6]; } }
            public DataColumn CostType4Column { get { return Columns[7]; } }
            public DataColumn CostType5Column { get { return Columns[8]; } }
            public DataColumn CostType6Column { get { return Columns[9]; } }
            public DataColumn CostType7Column { get { return Columns[10]; } }
            public DataColumn CostType8Column { get { return Columns[11]; } }
            public DataColumn CostType9Column { get { return Columns[12]; } }
            public DataColumn DescriptionColumn { get { return Columns[13]; } }
            public DataColumn FormulaColumn { get { return Columns[14]; } }
            public DataColumn IntermediateCostColumn { get { return Columns[15]; } }
            public DataColumn LineIDColumn { get { return Columns[16]; } }
            public DataColumn NameColumn { get { return Columns[17]; } }
            public DataColumn SourceField0Column { get { return Columns[18]; } }
            public DataColumn SourceField1Column { get { return Columns[19]; } }
            public DataColumn SourceField2Column { get { return Columns[20]; } }
            public DataColumn SourceField3Column { get { return Columns[21]; } }
            public DataColumn SourceField4Column { get { return Columns[22]; } }
            public DataColumn SourceField5Column { get { return Columns[23]; } }
            public DataColumn SourceField6Column { get { return Columns[24]; } }
            public DataColumn SourceField7Column { get { return Columns[25]; } }
            public DataColumn SourceField8Column { get { return Columns[26]; } }
            public DataColumn SourceField9Column { get { return Columns[27]; } }
            public DataColumn ValueColumn { get { return Columns[28]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new MaCCCostSchemaLineRow(builder); }
        }

        public partial class MaCCCostSchemaLineRow : BxTypedRow
        {
            public MaCCCostSchemaLineRow(DataRowBuilder builder) : base(builder) { }
        }

        #endregion

        #region MaCCCostType

        public partial class MaCCCostTypeDataTable : BxTypedTable<MaCCCostTypeRow>, BxDALInterfaces.BxIUserTable
        {
            public MaCCCostTypeDataTable() : base("@BXPMACCCOSTTYPE")
            {
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPTimeUnit", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPPrice", typeof(decimal));
            }
            public DataColumn CodeColumn { get { return Columns[0]; } }
            public DataColumn NameColumn { get { return Columns[2]; } }
            public DataColumn PriceColumn { get { return Columns[3]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new MaCCCostTypeRow(builder); }
        }

        public partial class MaCCCostTypeRow : BxTypedRow
        {
            public MaCCCostTypeRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public string TimeUnit { get { return GetString(1); } set { SetValue(1, value); } }
        }

        #endregion

        #region MaCCIntermediateCost

        public partial class MaCCIntermediateCostDataTable : BxTypedTable<MaCCIntermediateCostRow>, BxDALInterfaces.BxIUserTable
        {
            public MaCCIntermediateCostDataTable() : base("@BXPMACCINTERMEDIATECOST")
            {
                AddColumn("Code", typeof(string));
                AddColumn("Name", typeof(string));
            }
            public DataColumn CodeColumn { get { return Columns[0]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new MaCCIntermediateCostRow(builder); }
        }

        public partial class MaCCIntermediateCostRow : BxTypedRow
        {
            public MaCCIntermediateCostRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public string Name { get { return GetString(1); } set { SetValue(1, value); } }
        }

        #endregion

        #region MaCCPriceSchema

        public partial class MaCCPriceSchemaDataTable : BxTypedTable<MaCCPriceSchemaRow>, BxDALInterfaces.BxIUserTable
        {
            public MaCCPriceSchemaDataTable() : base("@BXPMACCPRICESCHEMA")
            {
                AddColumn("Code", typeof(string));
                AddColumn("Name", typeof(string));
            }
            public DataColumn CodeColumn { get { return Columns[0]; } }
            public DataColumn NameColumn { get { return Columns[1]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new MaCCPriceSchemaRow(builder); }
        }

        public partial class MaCCPriceSchemaRow : BxTypedRow
        {
            public MaCCPriceSchemaRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public string Name { get { return GetString(1); } set { SetValue(1, value); } }
        }

        #endregion

        #region MaCCPriceSchemaLine

        public partial class MaCCPriceSchemaLineDataTable : BxTypedTable<MaCCPriceSchemaLineRow>, BxDALInterfaces.BxIUserTable
        {
            public MaCCPriceSchemaLineDataTable() : base("@BXPMACCPRICESCHEMALINE")
            {
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPLineNo", typeof(int));
                AddColumn("U_BXPPriceSchema", typeof(string));
                AddColumn("U_BXPDescription", typeof(string));
                AddColumn("U_BXPFormula", typeof(string));
                AddColumn("U_BXPIntermediateCost", typeof(string));
                AddColumn("U_BXPLineID", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPPriceList", typeof(int));
                AddColumn("U_BXPValue", typeof(decimal));
            }
            public DataColumn CodeColumn { get { return Columns[0]; } }
            public DataColumn LineNoColumn { get { return Columns[1]; } }
            public DataColumn PriceSchemaColumn { get { return Columns[2]; } }
            public DataColumn DescriptionColumn { get { return Columns[3]; } }
            public DataColumn FormulaColumn { get { return Columns[4]; } }
            public DataColumn IntermediateCostColumn { get { return Columns[5]; } }
            public DataColumn LineIDColumn { get { return Columns[6]; } }
            public DataColumn NameColumn { get { return Columns[7]; } }
            public DataColumn PriceListColumn { get { return Columns[8]; } }
            public DataColumn ValueColumn { get { return Columns[9]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new MaCCPriceSchemaLineRow(builder); }
        }

        public partial class MaCCPriceSchemaLineRow : BxTypedRow
        {
            public MaCCPriceSchemaLineRow(DataRowBuilder builder) : base(builder) { }
        }

        #endregion

        #region ManufacturingOperation

        public partial class ManufacturingOperationDataTable : BxTypedTable<ManufacturingOperationRow>
        {
            public ManufacturingOperationDataTable() : base("@BXPMANUFACTURINGOPERATION")
            {
                AddColumn("U_BXPAfterTimeInSeconds", typeof(decimal));
                AddColumn("U_BXPAllocationWindow", typeof(decimal));
                AddColumn("U_BXPAllocationWindowUoM", typeof(string));
                AddColumn("U_BXPBeforeTimeInSeconds", typeof(decimal));
                AddColumn("Code", typeof(string));
                AddColumn("DescriptionTrans", typeof(string));
                AddColumn("IsMandatoryWorkCenterTrans", typeof(string));
                AddColumn("IsOutsourcableTrans", typeof(string));
                AddColumn("U_BXPIsParallelOperation", typeof(string));
                AddColumn("ItemGroupCodeTrans", typeof(int));
                AddColumn("ItemGroupNameTrans", typeof(string));
                AddColumn("ItemSeriesTrans", typeof(int));
                AddColumn("U_BXPJobTimeInSeconds", typeof(decimal));
                AddColumn("U_BXPMaxParallelOperations", typeof(int));
                AddColumn("U_BXPMinJobQuantity", typeof(decimal));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPOperationBreak", typeof(int));
                AddColumn("U_BXPOperationCode", typeof(string));
                AddColumn("U_BXPOperationTimeUoM", typeof(string));
                AddColumn("PreferredWorkCenterNameTrans", typeof(string));
                AddColumn("PreferredWorkCenterTrans", typeof(string));
                AddColumn("U_BXPSafetyTimeInSeconds", typeof(decimal));
                AddColumn("U_BXPSetupTimeInSeconds", typeof(decimal));
                AddColumn("U_BXPTeardownGap", typeof(decimal));
                AddColumn("U_BXPTeardownGapUoM", typeof(string));
                AddColumn("U_BXPTeardownTimeInSeconds", typeof(decimal));
                AddColumn("U_BXPTimeBase", typeof(decimal));
                AddColumn("WorkCenterFeatureNameTrans", typeof(string));
                AddColumn("WorkCenterFeatureTrans", typeof(string));
            }
            public DataColumn NameColumn { get { return Columns[15]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ManufacturingOperationRow(builder); }
            public ManufacturingOperationRow NewManufacturingOperationRow() { return (ManufacturingOperationRow)NewRow(); }
            public void AddManufacturingOperationRow(ManufacturingOperationRow row) { Rows.Add(row); }
        }

        public partial class ManufacturingOperationRow : BxTypedRow
        {
            public ManufacturingOperationRow(DataRowBuilder builder) : base(builder) { }
            public decimal AfterTimeInSeconds { get { return Get<decimal>(0); } set { SetValue(0, value); } }
            public decimal AllocationWindow { get { return Get<decimal>(1); } set { SetValue(1, value); } }
            public string AllocationWindowUoM { get { return GetString(2); } set { SetValue(2, value); } }
            public decimal BeforeTimeInSeconds { get { return Get<decimal>(3); } set { SetValue(3, value); } }
            public string Code { get { return GetString(4); } set { SetValue(4, value); } }
            public string DescriptionTrans { get { return GetString(5); } set { SetValue(5, value); } }
            public bool IsMandatoryWorkCenterTrans { get { return GetBool(6); } set { SetBool(6, value); } }
            public bool IsOutsourcableTrans { get { return GetBool(7); } set { SetBool(7, value); } }
            public bool IsParallelOperation { get { return GetBool(8); } set { SetBool(8, value); } }
            public int ItemGroupCodeTrans { get { return Get<int>(9); } set { SetValue(9, value); } }
            public string ItemGroupNameTrans { get { return GetString(10); } set { SetValue(10, value); } }
            public int ItemSeriesTrans { get { return Get<int>(11); } set { SetValue(11, value); } }
            public decimal JobTimeInSeconds { get { return Get<decimal>(12); } set { SetValue(12, value); } }
            public int MaxParallelOperations { get { return Get<int>(13); } set { SetValue(13, value); } }
            public decimal MinJobQuantity { get { return Get<decimal>(14); } set { SetValue(14, value); } }
            public string Name { get { return GetString(15); } set { SetValue(15, value); } }
            public VVOperationBreakTypeEnum OperationBreak { get { return (VVOperationBreakTypeEnum)Get<int>(16); } set { SetValue(16, (int)value); } }
            public string OperationCode { get { return GetString(17); } set { SetValue(17, value); } }
            public string OperationTimeUoM { get { return GetString(18); } set { SetValue(18, value); } }
            public string PreferredWorkCenterNameTrans { get { return GetString(19); } set { SetValue(19, value); } }
            public string PreferredWorkCenterTrans { get { return GetString(20); } set { SetValue(20, value); } }
            public decimal SafetyTimeInSeconds { get { return Get<decimal>(21); } set { SetValue(21, value); } }
            public decimal SetupTimeInSeconds { get { return Get<decimal>(22); } set { SetValue(22, value); } }
            public decimal TeardownGap { get { return Get<decimal>(23); } set { SetValue(23, value); } }
            public string TeardownGapUoM { get { return GetString(24); } set { SetValue(24, value); } }
            public decimal TeardownTimeInSeconds { get { return Get<decimal>(25); } set { SetValue(25, value); } }
            public decimal TimeBase { get { return Get<decimal>(26); } set { SetValue(26, value); } }
            public string WorkCenterFeatureNameTrans { get { return GetString(27); } set { SetValue(27, value); } }
            public string WorkCenterFeatureTrans { get { return GetString(28); } set { SetValue(28, value); } }
        }

        #endregion

        #region ManufacturingOperationParameters

        public partial class ManufacturingOperationParametersDataTable : BxTypedTable<ManufacturingOperationParametersRow>, BxDALInterfaces.BxIUserTable
        {
            public ManufacturingOperationParametersDataTable() : base("@BXPMANUFACTURINGOPERATIONPARAMETERS")
            {
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPDefaultValue", typeof(decimal));
                AddColumn("U_BXPHasBeenDeleted", typeof(string));
                AddColumn("U_BXPIsDeleted", typeof(string));
                AddColumn("U_BXPMaximumValue", typeof(decimal));
                AddColumn("U_BXPMinimumValue", typeof(decimal));
                AddColumn("U_BXPNumber", typeof(string));
                AddColumn("U_BXPOperationCode", typeof(string));
                AddColumn("U_BXPPDCState", typeof(int));
                AddColumn("U_BXPPDCStateMandatory", typeof(string));
                AddColumn("U_BXPParameterName", typeof(string));
                AddColumn("U_BXPQualityAssurance", typeof(string));
                AddColumn("U_BXPQualityAssuranceMandatory", typeof(string));
                AddColumn("U_BXPType", typeof(string));
                AddColumn("UoMTrans", typeof(string));
                AddColumn("U_BXPValidValues", typeof(string));
                AddColumn("ValueTypeTrans", typeof(int));
            }
            public DataColumn CodeColumn { get { return Columns[0]; } }
            public DataColumn IsDeletedColumn { get { return Columns[3]; } }
            public DataColumn OperationCodeColumn { get { return Columns[7]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ManufacturingOperationParametersRow(builder); }
        }

        public partial class ManufacturingOperationParametersRow : BxTypedRow
        {
            public ManufacturingOperationParametersRow(DataRowBuilder builder) : base(builder) { }
            public decimal DefaultValue { get { return Get<decimal>(1); } set { SetValue(1, value); } }
            public bool HasBeenDeleted { get { return GetBool(2); } set { SetBool(2, value); } }
            public bool IsDeleted { get { return GetBool(3); } set { SetBool(3, value); } }
            public decimal MaximumValue { get { return Get<decimal>(4); } set { SetValue(4, value); } }
            public decimal MinimumValue { get { return Get<decimal>(5); } set { SetValue(5, value); } }
            public string Number { get { return GetString(6); } set { SetValue(6, value); } }
            public string OperationCode { get { return GetString(7); } set { SetValue(7, value); } }
            public VVPDCPostingCodeEnum PDCState { get { return (VVPDCPostingCodeEnum)Get<int>(8); } set { SetValue(8, (int)value); } }
            public string PDCStateMandatory { get { return GetString(9); } set { SetValue(9, value); } }
            public string ParameterName { get { return GetString(10); } set { SetValue(10, value); } }
            public string QualityAssurance { get { return GetString(11); } set { SetValue(11, value); } }
            public string QualityAssuranceMandatory { get { return GetString(12); } set { SetValue(12, value); } }
            public string Type { get { return GetString(13); } set { SetValue(13, value); } }
            public string UoMTrans { get { return GetString(14); } set { SetValue(14, value); } }
            public string ValidValues { get { return GetString(15); } set { SetValue(15, value); } }
            public VVOperationParameterValueTypesEnum ValueTypeTrans { get { return (VVOperationParameterValueTypesEnum)Get<int>(16); } set { SetValue(16, (int)value); } }
        }

        #endregion

        #region MaterialWaitersReport

        public partial class MaterialWaitersReportDataTable : BxTypedTable<MaterialWaitersReportRow>
        {
            public MaterialWaitersReportDataTable() : base("MaterialWaitersReport")
            {
            }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new MaterialWaitersReportRow(builder); }
        }

        public partial class MaterialWaitersReportRow : BxTypedRow
        {
            public MaterialWaitersReportRow(DataRowBuilder builder) : base(builder) { }
        }

        #endregion

        #region MissingCapacityInfo

        public partial class MissingCapacityInfoDataTable : BxTypedTable<MissingCapacityInfoRow>, BxDALInterfaces.BxIUserTable
        {
            public MissingCapacityInfoDataTable() : base("@BXPMISSINGCAPACITYINFO")
            {
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPDocEntry", typeof(int));
                AddColumn("U_BXPMRPScenarioCode", typeof(string));
                AddColumn("U_BXPMissingCapacityCode", typeof(string));
                AddColumn("Name", typeof(string));
            }
            public DataColumn CodeColumn { get { return Columns[0]; } }
            public DataColumn DocEntryColumn { get { return Columns[1]; } }
            public DataColumn MRPScenarioCodeColumn { get { return Columns[2]; } }
            public DataColumn MissingCapacityCodeColumn { get { return Columns[3]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new MissingCapacityInfoRow(builder); }
        }

        public partial class MissingCapacityInfoRow : BxTypedRow
        {
            public MissingCapacityInfoRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public string MissingCapacityCode { get { return GetString(3); } set { SetValue(3, value); } }
            public string Name { get { return GetString(4); } set { SetValue(4, value); } }
        }

        #endregion

        #region MissingCapacityReport

        public partial class MissingCapacityReportDataTable : BxTypedTable<MissingCapacityReportRow>, BxDALInterfaces.BxIUserTable
        {
            public MissingCapacityReportDataTable() : base("@BXPMISSINGCAPACITYREPORT")
            {
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPMRPScenarioCode", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPProductCode", typeof(string));
                AddColumn("U_BXPProductName", typeof(string));
                AddColumn("U_BXPProductionOrderDocEntry", typeof(int));
            }
            public DataColumn CodeColumn { get { return Columns[0]; } }
            public DataColumn MRPScenarioCodeColumn { get { return Columns[1]; } }
            public DataColumn ProductionOrderDocEntryColumn { get { return Columns[5]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new MissingCapacityReportRow(builder); }
        }

        public partial class MissingCapacityReportRow : BxTypedRow
        {
            public MissingCapacityReportRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public string Name { get { return GetString(2); } set { SetValue(2, value); } }
            public string ProductCode { get { return GetString(3); } set { SetValue(3, value); } }
            public string ProductName { get { return GetString(4); } set { SetValue(4, value); } }
            public int ProductionOrderDocEntry { get { return Get<int>(5); } set { SetValue(5, value); } }
        }

        #endregion

        #region OperationDelayPrognosisReport

        public partial class OperationDelayPrognosisReportDataTable : BxTypedTable<OperationDelayPrognosisReportRow>
        {
            public OperationDelayPrognosisReportDataTable() : base("OperationDelayPrognosisReport")
            {
                AddColumn("Code", typeof(string));
                AddColumn("CompletedQuantityTrans", typeof(decimal));
                AddColumn("DelayTimeUnitTrans", typeof(string));
                AddColumn("DelayTypeIconTrans", typeof(string));
                AddColumn("DelayTypeTrans", typeof(int));
                AddColumn("DelayWithPlannedPerformanceFromLastPDCSecondsTrans", typeof(decimal));
                AddColumn("DelayWithPlannedPerformanceFromNowSecondsTrans", typeof(decimal));
                AddColumn("DelayWithRealPerformanceFromLastPDCSecondsTrans", typeof(decimal));
                AddColumn("DelayWithRealPerformanceFromNowSecondsTrans", typeof(decimal));
                AddColumn("ExpectedPlannedEndDateFromLastPDCTrans", typeof(DateTime));
                AddColumn("ExpectedPlannedEndDateFromNowTrans", typeof(DateTime));
                AddColumn("ExpectedPlannedEndTimeFromLastPDCTrans", typeof(int));
                AddColumn("ExpectedPlannedEndTimeFromNowTrans", typeof(int));
                AddColumn("ExpectedRealEndDateFromLastPDCTrans", typeof(DateTime));
                AddColumn("ExpectedRealEndDateFromNowTrans", typeof(DateTime));
                AddColumn("ExpectedRealEndTimeFromLastPDCTrans", typeof(int));
                AddColumn("ExpectedRealEndTimeFromNowTrans", typeof(int));
                AddColumn("IsPinnedTrans", typeof(string));
                AddColumn("LastPDCBookingTypeTrans", typeof(int));
                AddColumn("LastPDCDateTrans", typeof(DateTime));
                AddColumn("LastPDCEmployeeIDTrans", typeof(int));
                AddColumn("LastPDCEmployeeNameTrans", typeof(string));
                AddColumn("LastPDCTimeTrans", typeof(int));
                AddColumn("MainProductCodeTrans", typeof(string));
                AddColumn("MainProductNameTrans", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("OperationBeginDateTrans", typeof(DateTime));
                AddColumn("OperationBeginTimeTrans", typeof(int));
                AddColumn("OperationCodeTrans", typeof(string));
                AddColumn("OperationDueDateTrans", typeof(DateTime));
                AddColumn("OperationDueTimeTrans", typeof(int));
                AddColumn("OperationNameTrans", typeof(string));
                AddColumn("PinnedStartDateTrans", typeof(DateTime));
                AddColumn("PinnedStartTimeTrans", typeof(int));
                AddColumn("PlannedQuantityTrans", typeof(decimal));
                AddColumn("ProductionOrderDocEntryTrans", typeof(int));
                AddColumn("ProductionOrderDocLineTrans", typeof(int));
                AddColumn("ProductionOrderDocNumTrans", typeof(int));
                AddColumn("ProductionOrderLineVisualOrderTrans", typeof(int));
                AddColumn("ProductionOrderOperationIDTrans", typeof(string));
                AddColumn("PurchaseOrderDocEntryTrans", typeof(int));
                AddColumn("PurchaseOrderDocNumberTrans", typeof(int));
                AddColumn("PurchaseOrderDueDateTrans", typeof(DateTime));
                AddColumn("PurchaseOrderDueTimeTrans", typeof(int));
                AddColumn("PurchaseOrderMaterialCodeTrans", typeof(string));
                AddColumn("PurchaseOrderMaterialNameTrans", typeof(string));
                AddColumn("PurchaseOrderOpenQuantityTrans", typeof(decimal));
                AddColumn("PurchaseOrderOrderedQuantityTrans", typeof(decimal));
                AddColumn("RejectedQuantityTrans", typeof(decimal));
                AddColumn("SupplierCodeTrans", typeof(string));
                AddColumn("SupplierNameTrans", typeof(string));
            }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new OperationDelayPrognosisReportRow(builder); }
            public OperationDelayPrognosisReportRow NewOperationDelayPrognosisReportRow() { return (OperationDelayPrognosisReportRow)NewRow(); }
            public void AddOperationDelayPrognosisReportRow(OperationDelayPrognosisReportRow row) { Rows.Add(row); }
        }

        public partial class OperationDelayPrognosisReportRow : BxTypedRow
        {
            public OperationDelayPrognosisReportRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public decimal CompletedQuantityTrans { get { return Get<decimal>(1); } set { SetValue(1, value); } }
            public string DelayTimeUnitTrans { get { return GetString(2); } set { SetValue(2, value); } }
            public string DelayTypeIconTrans { get { return GetString(3); } set { SetValue(3, value); } }
            public VVDelayTypeEnum DelayTypeTrans { get { return (VVDelayTypeEnum)Get<int>(4); } set { SetValue(4, (int)value); } }
            public decimal DelayWithPlannedPerformanceFromLastPDCSecondsTrans { get { return Get<decimal>(5); } set { SetValue(5, value); } }
            public decimal DelayWithPlannedPerformanceFromNowSecondsTrans { get { return Get<decimal>(6); } set { SetValue(6, value); } }
            public decimal DelayWithRealPerformanceFromLastPDCSecondsTrans { get { return Get<decimal>(7); } set { SetValue(7, value); } }
            public decimal DelayWithRealPerformanceFromNowSecondsTrans { get { return Get<decimal>(8); } set { SetValue(8, value); } }
            public DateTime ExpectedPlannedEndDateFromLastPDCTrans { get { return GetDate(9); } set { SetDate(9, value); } }
            public DateTime ExpectedPlannedEndDateFromNowTrans { get { return GetDate(10); } set { SetDate(10, value); } }
            public BxTime ExpectedPlannedEndTimeFromLastPDCTrans { get { return GetTime(11); } set { SetTime(11, value); } }
            public BxTime ExpectedPlannedEndTimeFromNowTrans { get { return GetTime(12); } set { SetTime(12, value); } }
            public DateTime ExpectedRealEndDateFromLastPDCTrans { get { return GetDate(13); } set { SetDate(13, value); } }
            public DateTime ExpectedRealEndDateFromNowTrans { get { return GetDate(14); } set { SetDate(14, value); } }
            public BxTime ExpectedRealEndTimeFromLastPDCTrans { get { return GetTime(15); } set { SetTime(15, value); } }
            public BxTime ExpectedRealEndTimeFromNowTrans { get { return GetTime(16); } set { SetTime(16, value); } }
            public bool IsPinnedTrans { get { return GetBool(17); } set { SetBool(17, value); } }
            public VVPDCPostingCodeEnum LastPDCBookingTypeTrans { get { return (VVPDCPostingCodeEnum)Get<int>(18); } set { SetValue(18, (int)value); } }
            public DateTime LastPDCDateTrans { get { return GetDate(19); } set { SetDate(19, value); } }
            public int LastPDCEmployeeIDTrans { get { return Get<int>(20); } set { SetValue(20, value); } }
            public string LastPDCEmployeeNameTrans { get { return GetString(21); } set { SetValue(21, value); } }
            public BxTime LastPDCTimeTrans { get { return GetTime(22); } set { SetTime(22, value); } }
            public string MainProductCodeTrans { get { return GetString(23); } set { SetValue(23, value); } }
            public string MainProductNameTrans { get { return GetString(24); } set { SetValue(24, value); } }
            public string Name { get { return GetString(25); } set { SetValue(25, value); } }
            public DateTime OperationBeginDateTrans { get { return GetDate(26); } set { SetDate(26, value); } }
            public BxTime OperationBeginTimeTrans { get { return GetTime(27); } set { SetTime(27, value); } }
            public string OperationCodeTrans { get { return GetString(28); } set { SetValue(28, value); } }
            public DateTime OperationDueDateTrans { get { return GetDate(29); } set { SetDate(29, value); } }
            public BxTime OperationDueTimeTrans { get { return GetTime(30); } set { SetTime(30, value); } }
            public string OperationNameTrans { get { return GetString(31); } set { SetValue(31, value); } }
            public DateTime PinnedStartDateTrans { get { return GetDate(32); } set { SetDate(32, value); } }
            public int PinnedStartTimeTrans { get { return Get<int>(33); } set { SetValue(33, value); } }
            public decimal PlannedQuantityTrans { get { return Get<decimal>(34); } set { SetValue(34, value); } }
            public int ProductionOrderDocEntryTrans { get { return Get<int>(35); } set { SetValue(35, value); } }
            public int ProductionOrderDocLineTrans { get { return Get<int>(36); } set { SetValue(36, value); } }
            public int ProductionOrderDocNumTrans { get { return Get<int>(37); } set { SetValue(37, value); } }
            public int ProductionOrderLineVisualOrderTrans { get { return Get<int>(38); } set { SetValue(38, value); } }
            public string ProductionOrderOperationIDTrans { get { return GetString(39); } set { SetValue(39, value); } }
            public int PurchaseOrderDocEntryTrans { get { return Get<int>(40); } set { SetValue(40, value); } }
            public int PurchaseOrderDocNumberTrans { get { return Get<int>(41); } set { SetValue(41, value); } }
            public DateTime PurchaseOrderDueDateTrans { get { return GetDate(42); } set { SetDate(42, value); } }
            public BxTime PurchaseOrderDueTimeTrans { get { return GetTime(43); } set { SetTime(43, value); } }
            public string PurchaseOrderMaterialCodeTrans { get { return GetString(44); } set { SetValue(44, value); } }
            public string PurchaseOrderMaterialNameTrans { get { return GetString(45); } set { SetValue(45, value); } }
            public decimal PurchaseOrderOpenQuantityTrans { get { return Get<decimal>(46); } set { SetValue(46, value); } }
            public decimal PurchaseOrderOrderedQuantityTrans { get { return Get<decimal>(47); } set { SetValue(47, value); } }
            public decimal RejectedQuantityTrans { get { return Get<decimal>(48); } set { SetValue(48, value); } }
            public string SupplierCodeTrans { get { return GetString(49); } set { SetValue(49, value); } }
            public string SupplierNameTrans { get { return GetString(50); } set { SetValue(50, value); } }
        }

        #endregion

        #region OperationParameterTypes

        public partial class OperationParameterTypesDataTable : BxTypedTable<OperationParameterTypesRow>, BxDALInterfaces.BxIUserTable
        {
            public OperationParameterTypesDataTable() : base("@BXPOPERATIONPARAMETERTYPES")
            {
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPUoM", typeof(string));
                AddColumn("U_BXPValueType", typeof(int));
            }
            public DataColumn CodeColumn { get { return Columns[0]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new OperationParameterTypesRow(builder); }
        }

        public partial class OperationParameterTypesRow : BxTypedRow
        {
            public OperationParameterTypesRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public string UoM { get { return GetString(1); } set { SetValue(1, value); } }
            public VVOperationParameterValueTypesEnum ValueType { get { return (VVOperationParameterValueTypesEnum)Get<int>(2); } set { SetValue(2, (int)value); } }
        }

        #endregion

        #region OperationResourceRequirements

        public partial class OperationResourceRequirementsDataTable : BxTypedTable<OperationResourceRequirementsRow>, BxDALInterfaces.BxIUserTable
        {
            public OperationResourceRequirementsDataTable() : base("@BXPOPERATIONRESOURCEREQUIREMENTS")
            {
                AddColumn("Code", typeof(string));
                AddColumn("ConstraintUoMTrans", typeof(string));
                AddColumn("U_BXPFeature", typeof(string));
                AddColumn("FeatureNameTrans", typeof(string));
                AddColumn("U_BXPHasBeenDeleted", typeof(string));
                AddColumn("U_BXPIsMandatoryResource", typeof(string));
                AddColumn("U_BXPJobConstraintValue", typeof(decimal));
                AddColumn("U_BXPJobTimeInheritType", typeof(int));
                AddColumn("U_BXPJobTimeOffset", typeof(decimal));
                AddColumn("U_BXPJobTimeSnap", typeof(decimal));
                AddColumn("U_BXPJobTimeValue", typeof(decimal));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPOperationCode", typeof(string));
                AddColumn("PreferredResourceNameTrans", typeof(string));
                AddColumn("U_BXPPreferredWorkCenter", typeof(string));
                AddColumn("U_BXPResourceType", typeof(int));
                AddColumn("U_BXPSetupConstraintValue", typeof(decimal));
                AddColumn("U_BXPSetupTimeInheritType", typeof(int));
                AddColumn("U_BXPSetupTimeOffset", typeof(decimal));
                AddColumn("U_BXPSetupTimeSnap", typeof(decimal));
                AddColumn("U_BXPSetupTimeValue", typeof(decimal));
                AddColumn("U_BXPTeardownConstraintValue", typeof(decimal));
                AddColumn("U_BXPTeardownTimeInheritType", typeof(int));
                AddColumn("U_BXPTeardownTimeOffset", typeof(decimal));
                AddColumn("U_BXPTeardownTimeSnap", typeof(decimal));
                AddColumn("U_BXPTeardownTimeValue", typeof(decimal));
                AddColumn("TimeUoMTrans", typeof(string));
            }
            public DataColumn CodeColumn { get { return Columns[0]; } }
            public DataColumn FeatureColumn { get { return Columns[2]; } }
            public DataColumn NameColumn { get { return Columns[11]; } }
            public DataColumn OperationCodeColumn { get { return Columns[12]; } }
            public DataColumn ResourceTypeColumn { get { return Columns[15]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new OperationResourceRequirementsRow(builder); }
            public OperationResourceRequirementsRow NewOperationResourceRequirementsRow() { return (OperationResourceRequirementsRow)NewRow(); }
            public void AddOperationResourceRequirementsRow(OperationResourceRequirementsRow row) { Rows.Add(row); }
        }

        public partial class OperationResourceRequirementsRow : BxTypedRow
        {
            public OperationResourceRequirementsRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public string ConstraintUoMTrans { get { return GetString(1); } set { SetValue(1, value); } }
            public string Feature { get { return GetString(2); } set { SetValue(2, value); } }
            public string FeatureNameTrans { get { return GetString(3); } set { SetValue(3, value); } }
            public bool HasBeenDeleted { get { return GetBool(4); } set { SetBool(4, value); } }
            public bool IsMandatoryResource { get { return GetBool(5); } set { SetBool(5, value); } }
            public decimal JobConstraintValue { get { return Get<decimal>(6); } set { SetValue(6, value); } }
            public int JobTimeInheritType { get { return Get<int>(7); } set { SetValue(7, value); } }
            public decimal JobTimeOffset { get { return Get<decimal>(8); } set { SetValue(8, value); } }
            public decimal JobTimeSnap { get { return Get<decimal>(9); } set { SetValue(9, value); } }
            public decimal JobTimeValue { get { return Get<decimal>(10); } set { SetValue(10, value); } }
            public string Name { get { return GetString(11); } set { SetValue(11, value); } }
            public string OperationCode { get { return GetString(12); } set { SetValue(12, value); } }
            public string PreferredResourceNameTrans { get { return GetString(13); } set { SetValue(13, value); } }
            public string PreferredWorkCenter { get { return GetString(14); } set { SetValue(14, value); } }
            public VVOperationResourceTypeEnum ResourceType { get { return (VVOperationResourceTypeEnum)Get<int>(15); } set { SetValue(15, (int)value); } }
            public decimal SetupConstraintValue { get { return Get<decimal>(16); } set { SetValue(16, value); } }
            public int SetupTimeInheritType { get { return Get<int>(17); } set { SetValue(17, value); } }
            public decimal SetupTimeOffset { get { return Get<decimal>(18); } set { SetValue(18, value); } }
            public decimal SetupTimeSnap { get { return Get<decimal>(19); } set { SetValue(19, value); } }
            public decimal SetupTimeValue { get { return Get<decimal>(20); } set { SetValue(20, value); } }
            public decimal TeardownConstraintValue { get { return Get<decimal>(21); } set { SetValue(21, value); } }
            public int TeardownTimeInheritType { get { return Get<int>(22); } set { SetValue(22, value); } }
            public decimal TeardownTimeOffset { get { return Get<decimal>(23); } set { SetValue(23, value); } }
            public decimal TeardownTimeSnap { get { return Get<decimal>(24); } set { SetValue(24, value); } }
            public decimal TeardownTimeValue { get { return Get<decimal>(25); } set { SetValue(25, value); } }
            public string TimeUoMTrans { get { return GetString(26); } set { SetValue(26, value); } }
        }

        #endregion

        #region OrderRecomTopOrderLinesReference

        public partial class OrderRecomTopOrderLinesReferenceDataTable : BxTypedTable<OrderRecomTopOrderLinesReferenceRow>
        {
            public OrderRecomTopOrderLinesReferenceDataTable() : base("@BXPORDERRECOMTOPORDERLINESREFERENCE")
            {
                AddColumn("U_BXPMTOScenario", typeof(string));
                AddColumn("U_BXPOrderType", typeof(string));
                AddColumn("U_BXPParentProdOrderDocEntry", typeof(int));
                AddColumn("U_BXPProductionOrderDocEntry", typeof(int));
                AddColumn("U_BXPPurchaseOrderDocEntry", typeof(int));
                AddColumn("U_BXPPurchaseOrderDocLine", typeof(int));
            }
            public DataColumn MTOScenarioColumn { get { return Columns[0]; } }
            public DataColumn OrderTypeColumn { get { return Columns[1]; } }
            public DataColumn ParentProdOrderDocEntryColumn { get { return Columns[2]; } }
            public DataColumn ProductionOrderDocEntryColumn { get { return Columns[3]; } }
            public DataColumn PurchaseOrderDocEntryColumn { get { return Columns[4]; } }
            public DataColumn PurchaseOrderDocLineColumn { get { return Columns[5]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new OrderRecomTopOrderLinesReferenceRow(builder); }
        }

        public partial class OrderRecomTopOrderLinesReferenceRow : BxTypedRow
        {
            public OrderRecomTopOrderLinesReferenceRow(DataRowBuilder builder) : base(builder) { }
        }

        #endregion

        #region OrderRecommendation

        public partial class OrderRecommendationDataTable : BxTypedTable<OrderRecommendationRow>
        {
            public OrderRecommendationDataTable() : base("ORCM")
            {
                AddColumn("DocEntry", typeof(int));
                AddColumn("DueDate", typeof(DateTime));
                AddColumn("FstReqDate", typeof(DateTime));
                AddColumn("ObjAbs", typeof(int));
                AddColumn("Status", typeof(string));
                AddColumn("ItemCode", typeof(string));
                AddColumn("OrderType", typeof(string));
                AddColumn("Quantity", typeof(decimal));
                AddColumn("NumPerMsr", typeof(decimal));
                AddColumn("UOM", typeof(string));
                AddColumn("UomEntry", typeof(int));
            }
            public DataColumn DocEntryColumn { get { return Columns[0]; } }
            public DataColumn DocEntrySBOColumn { get { return Columns[0]; } }
            public DataColumn DueDateColumn { get { return Columns[1]; } }
            public DataColumn ObjAbsColumn { get { return Columns[3]; } }
            public DataColumn StatusColumn { get { return Columns[4]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new OrderRecommendationRow(builder); }
        }

        public partial class OrderRecommendationRow : BxTypedRow
        {
            public OrderRecommendationRow(DataRowBuilder builder) : base(builder) { }
            public int DocEntrySBO { get { return Get<int>(0); } set { SetValue(0, value); } }
            public DateTime DueDate { get { return GetDate(1); } set { SetDate(1, value); } }
            public DateTime FirstRequestDate { get { return GetDate(2); } set { SetDate(2, value); } }
            public string ItemCodeSBO { get { return GetString(5); } set { SetValue(5, value); } }
            public string OrderTypeSBO { get { return GetString(6); } set { SetValue(6, value); } }
            public decimal QuantitySBO { get { return Get<decimal>(7); } set { SetValue(7, value); } }
            public decimal NumPerMeasureSBO { get { return Get<decimal>(8); } set { SetValue(8, value); } }
            public string UoMSBO { get { return GetString(9); } set { SetValue(9, value); } }
            public int UoMEntrySBO { get { return Get<int>(10); } set { SetValue(10, value); } }
        }

        #endregion

        #region OutsourcingDeliveryNoteHeader

        public partial class OutsourcingDeliveryNoteHeaderDataTable : BxTypedTable<OutsourcingDeliveryNoteHeaderRow>
        {
            public OutsourcingDeliveryNoteHeaderDataTable() : base("@BXPOUTSOURCINGDELIVERYNOTEHEADER")
            {
            }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new OutsourcingDeliveryNoteHeaderRow(builder); }
        }

        public partial class OutsourcingDeliveryNoteHeaderRow : BxTypedRow
        {
            public OutsourcingDeliveryNoteHeaderRow(DataRowBuilder builder) : base(builder) { }
        }

        #endregion

        #region OutsourcingDeliveryNoteLine

        public partial class OutsourcingDeliveryNoteLineDataTable : BxTypedTable<OutsourcingDeliveryNoteLineRow>
        {
            public OutsourcingDeliveryNoteLineDataTable() : base("@BXPOUTSOURCINGDELIVERYNOTELINE")
            {
            }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new OutsourcingDeliveryNoteLineRow(builder); }
        }

        public partial class OutsourcingDeliveryNoteLineRow : BxTypedRow
        {
            public OutsourcingDeliveryNoteLineRow(DataRowBuilder builder) : base(builder) { }
        }

        #endregion

        #region PDCBinLocation

        public partial class PDCBinLocationDataTable : BxTypedTable<PDCBinLocationRow>, BxDALInterfaces.BxIUserTable
        {
            public PDCBinLocationDataTable() : base("@BXPPDCBINLOCATION")
            {
                AddColumn("U_BXPBinLocation", typeof(int));
                AddColumn("U_BXPBookingCode", typeof(string));
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPIsBatchNumber", typeof(string));
                AddColumn("U_BXPIsForMaterial", typeof(string));
                AddColumn("U_BXPIsRejected", typeof(string));
                AddColumn("U_BXPIsSerialNumber", typeof(string));
                AddColumn("U_BXPItemCode", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPProductionOrderOperationID", typeof(string));
                AddColumn("U_BXPProductionOrderProductMaterialLineID", typeof(string));
                AddColumn("U_BXPQuantity", typeof(decimal));
                AddColumn("U_BXPSerialBatchNo", typeof(string));
                AddColumn("U_BXPWorkCenter", typeof(string));
            }
            public DataColumn BookingCodeColumn { get { return Columns[1]; } }
            public DataColumn CodeColumn { get { return Columns[2]; } }
            public DataColumn IsForMaterialColumn { get { return Columns[4]; } }
            public DataColumn ProductionOrderProductMaterialLineIDColumn { get { return Columns[10]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PDCBinLocationRow(builder); }
            public PDCBinLocationRow NewPDCBinLocationRow() { return (PDCBinLocationRow)NewRow(); }
            public void AddPDCBinLocationRow(PDCBinLocationRow row) { Rows.Add(row); }
        }

        public partial class PDCBinLocationRow : BxTypedRow
        {
            public PDCBinLocationRow(DataRowBuilder builder) : base(builder) { }
            public int BinLocation { get { return Get<int>(0); } set { SetValue(0, value); } }
            public string BookingCode { get { return GetString(1); } set { SetValue(1, value); } }
            public string Code { get { return GetString(2); } set { SetValue(2, value); } }
            public bool IsBatchNumber { get { return GetBool(3); } set { SetBool(3, value); } }
            public bool IsForMaterial { get { return GetBool(4); } set { SetBool(4, value); } }
            public bool IsRejected { get { return GetBool(5); } set { SetBool(5, value); } }
            public bool IsSerialNumber { get { return GetBool(6); } set { SetBool(6, value); } }
            public string ItemCode { get { return GetString(7); } set { SetValue(7, value); } }
            public string Name { get { return GetString(8); } set { SetValue(8, value); } }
            public string ProductionOrderOperationID { get { return GetString(9); } set { SetValue(9, value); } }
            public string ProductionOrderProductMaterialLineID { get { return GetString(10); } set { SetValue(10, value); } }
            public decimal Quantity { get { return Get<decimal>(11); } set { SetValue(11, value); } }
            public string SerialBatchNo { get { return GetString(12); } set { SetValue(12, value); } }
            public string WorkCenter { get { return GetString(13); } set { SetValue(13, value); } }
        }

        #endregion

        #region PDCBooking

        public partial class PDCBookingDataTable : BxTypedTable<PDCBookingRow>, BxDALInterfaces.BxIUserTable
        {
            public PDCBookingDataTable() : base("@BXPPDCBOOKING")
            {
                AddColumn("U_BXPAllocationCode", typeof(string));
                AddColumn("U_BXPBackgroundProcessDate", typeof(DateTime));
                AddColumn("U_BXPBackgroundProcessTime", typeof(int));
                AddColumn("U_BXPBinLocation", typeof(int));
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPComment", typeof(string));
                AddColumn("U_BXPCompletedQuantity", typeof(decimal));
                AddColumn("ConvertedMachineDurationTrans", typeof(decimal));
                AddColumn("ConvertedPersonDurationTrans", typeof(decimal));
                AddColumn("U_BXPEmpID", typeof(int));
                AddColumn("EmployeeNameTrans", typeof(string));
                AddColumn("U_BXPInventoryProcessDate", typeof(DateTime));
                AddColumn("U_BXPInventoryProcessError", typeof(string));
                AddColumn("U_BXPInventoryProcessRetryNumber", typeof(int));
                AddColumn("U_BXPInventoryProcessState", typeof(int));
                AddColumn("U_BXPInventoryProcessTime", typeof(int));
                AddColumn("U_BXPIsApproved", typeof(string));
                AddColumn("U_BXPIsJobBooking", typeof(string));
                AddColumn("U_BXPIsOrphan", typeof(string));
                AddColumn("U_BXPIsPmxManagedWarehouse", typeof(string));
                AddColumn("U_BXPIsRejected", typeof(string));
                AddColumn("U_BXPIsSetupBooking", typeof(string));
                AddColumn("U_BXPIsTeardownBooking", typeof(string));
                AddColumn("U_BXPIsUnd", typeof(string));
                AddColumn("U_BXPMachineDuration", typeof(decimal));
                AddColumn("MainProductCodeTrans", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPNeedsApproval", typeof(string));
                AddColumn("U_BXPOpCod", typeof(string));
                AddColumn("OperationNameTrans", typeof(string));
                AddColumn("U_BXPOriginalBooking", typeof(string));
                AddColumn("U_BXPPersonDuration", typeof(decimal));
                AddColumn("U_BXPPstCd", typeof(int));
                AddColumn("U_BXPPstDt", typeof(DateTime));
                AddColumn("U_BXPPstTm", typeof(int));
                AddColumn("U_BXPPrODE", typeof(int));
                AddColumn("U_BXPProductionOrderDocLine", typeof(int));
                AddColumn("U_BXPProductionOrderDocNum", typeof(int));
                AddColumn("U_BXPProductionOrderID", typeof(string));
                AddColumn("U_BXPPrOOI", typeof(string));
                AddColumn("U_BXPRejectedQuantity", typeof(decimal));
                AddColumn("TimeUoMTrans", typeof(string));
                AddColumn("U_BXPUndoComment", typeof(string));
                AddColumn("U_BXPUndoDate", typeof(DateTime));
                AddColumn("U_BXPUndoTime", typeof(int));
                AddColumn("U_BXPUndoUser", typeof(int));
                AddColumn("U_BXPWCent", typeof(string));
                AddColumn("WorkCenterNameTrans", typeof(string));
            }
            public DataColumn AllocationCodeColumn { get { return Columns[0]; } }
            public DataColumn BackgroundProcessDateColumn { get { return Columns[1]; } }
            public DataColumn BackgroundProcessTimeColumn { get { return Columns[2]; } }
            public DataColumn CodeColumn { get { return Columns[4]; } }
            public DataColumn CompletedQuantityColumn { get { return Columns[6]; } }
            public DataColumn EmployeeIDColumn { get { return Columns[9]; } }
            public DataColumn InventoryProcessRetryNumberColumn { get { return Columns[13]; } }
            public DataColumn InventoryProcessStateColumn { get { return Columns[14]; } }
            public DataColumn IsApprovedColumn { get { return Columns[16]; } }
            public DataColumn IsOrphanColumn { get { return Columns[18]; } }
            public DataColumn IsRejectedColumn { get { return Columns[20]; } }
            public DataColumn IsUndoneColumn { get { return Columns[23]; } }
            public DataColumn MachineDurationColumn { get { return Columns[24]; } }
            public DataColumn NeedsApprovalColumn { get { return Columns[27]; } }
            public DataColumn OperationCodeColumn { get { return Columns[28]; } }
            public DataColumn PostingCodeColumn { get { return Columns[32]; } }
            public DataColumn PostingDateColumn { get { return Columns[33]; } }
            public DataColumn PostingTimeColumn { get { return Columns[34]; } }
            public DataColumn ProductionOrderDocEntryColumn { get { return Columns[35]; } }
            public DataColumn ProductionOrderDocNumColumn { get { return Columns[37]; } }
            public DataColumn ProductionOrderOperationIDColumn { get { return Columns[39]; } }
            public DataColumn WorkCenterColumn { get { return Columns[46]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PDCBookingRow(builder); }
            public PDCBookingRow NewPDCBookingRow() { return (PDCBookingRow)NewRow(); }
            public void AddPDCBookingRow(PDCBookingRow row) { Rows.Add(row); }
            public void RemovePDCBookingRow(PDCBookingRow row) { Rows.Remove(row); }
        }

        public partial class PDCBookingRow : BxTypedRow
        {
            public PDCBookingRow(DataRowBuilder builder) : base(builder) { }
            public string AllocationCode { get { return GetString(0); } set { SetValue(0, value); } }
            public int BinLocation { get { return Get<int>(3); } set { SetValue(3, value); } }
            public string Code { get { return GetString(4); } set { SetValue(4, value); } }
            public string Comment { get { return GetString(5); } set { SetValue(5, value); } }
            public decimal CompletedQuantity { get { return Get<decimal>(6); } set { SetValue(6, value); } }
            public decimal ConvertedMachineDurationTrans { get { return Get<decimal>(7); } set { SetValue(7, value); } }
            public decimal ConvertedPersonDurationTrans { get { return Get<decimal>(8); } set { SetValue(8, value); } }
            public int EmployeeID { get { return Get<int>(9); } set { SetValue(9, value); } }
            public string EmployeeNameTrans { get { return GetString(10); } set { SetValue(10, value); } }
            public DateTime InventoryProcessDate { get { return GetDate(11); } set { SetDate(11, value); } }
            public string InventoryProcessError { get { return GetString(12); } set { SetValue(12, value); } }
            public int InventoryProcessRetryNumber { get { return Get<int>(13); } set { SetValue(13, value); } }
            public VVPDCProcessStateEnum InventoryProcessState { get { return (VVPDCProcessStateEnum)Get<int>(14); } set { SetValue(14, (int)value); } }
            public BxTime InventoryProcessTime { get { return GetTime(15); } set { SetTime(15, value); } }
            public bool IsApproved { get { return GetBool(16); } set { SetBool(16, value); } }
            public bool IsJobBooking { get { return GetBool(17); } set { SetBool(17, value); } }
            public bool IsPmxManagedWarehouse { get { return GetBool(19); } set { SetBool(19, value); } }
            public bool IsRejected { get { return GetBool(20); } set { SetBool(20, value); } }
            public bool IsSetupBooking { get { return GetBool(21); } set { SetBool(21, value); } }
            public bool IsTeardownBooking { get { return GetBool(22); } set { SetBool(22, value); } }
            public bool IsUndone { get { return GetBool(23); } set { SetBool(23, value); } }
            public decimal MachineDuration { get { return Get<decimal>(24); } set { SetValue(24, value); } }
            public string MainProductCodeTrans { get { return GetString(25); } set { SetValue(25, value); } }
            public string Name { get { return GetString(26); } set { SetValue(26, value); } }
            public bool NeedsApproval { get { return GetBool(27); } set { SetBool(27, value); } }
            public string OperationCode { get { return GetString(28); } set { SetValue(28, value); } }
            public string OperationNameTrans { get { return GetString(29); } set { SetValue(29, value); } }
            public string OriginalBooking { get { return GetString(30); } set { SetValue(30, value); } }
            public decimal PersonDuration { get { return Get<decimal>(31); } set { SetValue(31, value); } }
            public VVPDCPostingCodeEnum PostingCode { get { return (VVPDCPostingCodeEnum)Get<int>(32); } set { SetValue(32, (int)value); } }
            public DateTime PostingDate { get { return GetDate(33); } set { SetDate(33, value); } }
            public BxTime PostingTime { get { return GetTime(34); } set { SetTime(34, value); } }
            public int ProductionOrderDocEntry { get { return Get<int>(35); } set { SetValue(35, value); } }
            public int ProductionOrderDocLine { get { return Get<int>(36); } set { SetValue(36, value); } }
            public int ProductionOrderDocNum { get { return Get<int>(37); } set { SetValue(37, value); } }
            public string ProductionOrderID { get { return GetString(38); } set { SetValue(38, value); } }
            public string ProductionOrderOperationID { get { return GetString(39); } set { SetValue(39, value); } }
            public decimal RejectedQuantity { get { return Get<decimal>(40); } set { SetValue(40, value); } }
            public string TimeUoMTrans { get { return GetString(41); } set { SetValue(41, value); } }
            public string UndoComment { get { return GetString(42); } set { SetValue(42, value); } }
            public DateTime UndoDate { get { return GetDate(43); } set { SetDate(43, value); } }
            public BxTime UndoTime { get { return GetTime(44); } set { SetTime(44, value); } }
            public int UndoUser { get { return Get<int>(45); } set { SetValue(45, value); } }
            public string WorkCenter { get { return GetString(46); } set { SetValue(46, value); } }
            public string WorkCenterNameTrans { get { return GetString(47); } set { SetValue(47, value); } }
            public bool IsCompletedQuantityNull() { return IsNull(6); }
            public bool IsMachineDurationNull() { return IsNull(24); }
        }

        #endregion

        #region PDCExtendedConfiguration

        public partial class PDCExtendedConfigurationDataTable : BxTypedTable<PDCExtendedConfigurationRow>
        {
            public PDCExtendedConfigurationDataTable() : base("@BXPPDCEXTENDEDCONFIGURATION")
            {
                AddColumn("U_BXPBinLocation", typeof(int));
                AddColumn("U_BXPBinLocationModification", typeof(string));
                AddColumn("BinLocationNameTrans", typeof(string));
                AddColumn("U_BXPBinLocationSelectFromList", typeof(string));
                AddColumn("U_BXPCommentVisible", typeof(string));
                AddColumn("U_BXPFullyAutomatedBatchHandling", typeof(string));
                AddColumn("U_BXPFullyAutomatedMaterialIssuing", typeof(string));
                AddColumn("U_BXPFullyAutomatedProductReception", typeof(string));
                AddColumn("U_BXPManualJobDuration", typeof(string));
                AddColumn("U_BXPOperationSelectFromList", typeof(string));
                AddColumn("U_BXPOutsourcedOperations", typeof(string));
                AddColumn("U_BXPRejectedQuantity", typeof(string));
                AddColumn("U_BXPWorkCenterIgnore", typeof(string));
                AddColumn("U_BXPWorkCenterModification", typeof(string));
                AddColumn("U_BXPZeroByProductQuantity", typeof(string));
            }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PDCExtendedConfigurationRow(builder); }
        }

        public partial class PDCExtendedConfigurationRow : BxTypedRow
        {
            public PDCExtendedConfigurationRow(DataRowBuilder builder) : base(builder) { }
            public int BinLocation { get { return Get<int>(0); } set { SetValue(0, value); } }
            public bool BinLocationModification { get { return GetBool(1); } set { SetBool(1, value); } }
            public string BinLocationNameTrans { get { return GetString(2); } set { SetValue(2, value); } }
            public bool BinLocationSelectFromList { get { return GetBool(3); } set { SetBool(3, value); } }
            public bool CommentVisible { get { return GetBool(4); } set { SetBool(4, value); } }
            public bool FullyAutomatedBatchHandling { get { return GetBool(5); } set { SetBool(5, value); } }
            public bool FullyAutomatedMaterialIssuing { get { return GetBool(6); } set { SetBool(6, value); } }
            public bool FullyAutomatedProductReception { get { return GetBool(7); } set { SetBool(7, value); } }
            public bool ManualJobDuration { get { return GetBool(8); } set { SetBool(8, value); } }
            public bool OperationSelectFromList { get { return GetBool(9); } set { SetBool(9, value); } }
            public bool OutsourcedOperations { get { return GetBool(10); } set { SetBool(10, value); } }
            public bool RejectedQuantity { get { return GetBool(11); } set { SetBool(11, value); } }
            public bool WorkCenterIgnore { get { return GetBool(12); } set { SetBool(12, value); } }
            public bool WorkCenterModification { get { return GetBool(13); } set { SetBool(13, value); } }
            public bool ZeroByProductQuantity { get { return GetBool(14); } set { SetBool(14, value); } }
        }

        #endregion

        #region PDCManagingRejectedBatchPDCTransactions

        public partial class PDCManagingRejectedBatchPDCTransactionsDataTable : BxTypedTable<PDCManagingRejectedBatchPDCTransactionsRow>
        {
            public PDCManagingRejectedBatchPDCTransactionsDataTable() : base("PDCManagingRejectedBatchPDCTransactions")
            {
                AddColumn("BatchNumberTrans", typeof(string));
                AddColumn("Code", typeof(string));
                AddColumn("DateTrans", typeof(DateTime));
                AddColumn("EmployeeIDTrans", typeof(int));
                AddColumn("EmployeeNameTrans", typeof(string));
                AddColumn("InventoryProcessStateTrans", typeof(int));
                AddColumn("InventoryProcessSuccessTrans", typeof(string));
                AddColumn("ItemCodeTrans", typeof(string));
                AddColumn("ItemNameTrans", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("PDCBookingTrans", typeof(string));
                AddColumn("ProductCodeTrans", typeof(string));
                AddColumn("ProductionOrderDocEntryTrans", typeof(int));
                AddColumn("ProductionOrderDocNumTrans", typeof(int));
                AddColumn("QuantityTrans", typeof(decimal));
                AddColumn("TimeTrans", typeof(int));
                AddColumn("WorkCenterCodeTrans", typeof(string));
            }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PDCManagingRejectedBatchPDCTransactionsRow(builder); }
            public PDCManagingRejectedBatchPDCTransactionsRow NewPDCManagingRejectedBatchPDCTransactionsRow() { return (PDCManagingRejectedBatchPDCTransactionsRow)NewRow(); }
            public void AddPDCManagingRejectedBatchPDCTransactionsRow(PDCManagingRejectedBatchPDCTransactionsRow row) { Rows.Add(row); }
        }

        public partial class PDCManagingRejectedBatchPDCTransactionsRow : BxTypedRow
        {
            public PDCManagingRejectedBatchPDCTransactionsRow(DataRowBuilder builder) : base(builder) { }
            public string BatchNumberTrans { get { return GetString(0); } set { SetValue(0, value); } }
            public string Code { get { return GetString(1); } set { SetValue(1, value); } }
            public DateTime DateTrans { get { return GetDate(2); } set { SetDate(2, value); } }
            public int EmployeeIDTrans { get { return Get<int>(3); } set { SetValue(3, value); } }
            public string EmployeeNameTrans { get { return GetString(4); } set { SetValue(4, value); } }
            public VVPDCProcessStateEnum InventoryProcessStateTrans { get { return (VVPDCProcessStateEnum)Get<int>(5); } set { SetValue(5, (int)value); } }
            public bool InventoryProcessSuccessTrans { get { return GetBool(6); } set { SetBool(6, value); } }
            public string ItemCodeTrans { get { return GetString(7); } set { SetValue(7, value); } }
            public string ItemNameTrans { get { return GetString(8); } set { SetValue(8, value); } }
            public string Name { get { return GetString(9); } set { SetValue(9, value); } }
            public string PDCBookingTrans { get { return GetString(10); } set { SetValue(10, value); } }
            public string ProductCodeTrans { get { return GetString(11); } set { SetValue(11, value); } }
            public int ProductionOrderDocEntryTrans { get { return Get<int>(12); } set { SetValue(12, value); } }
            public int ProductionOrderDocNumTrans { get { return Get<int>(13); } set { SetValue(13, value); } }
            public decimal QuantityTrans { get { return Get<decimal>(14); } set { SetValue(14, value); } }
            public BxTime TimeTrans { get { return GetTime(15); } set { SetTime(15, value); } }
            public string WorkCenterCodeTrans { get { return GetString(16); } set { SetValue(16, value); } }
        }

        #endregion

        #region PDCMaterialQuantities

        public partial class PDCMaterialQuantitiesDataTable : BxTypedTable<PDCMaterialQuantitiesRow>
        {
            public PDCMaterialQuantitiesDataTable() : base("@BXPPDCMATERIALQUANTITIES")
            {
                AddColumn("U_BXPBinLocation", typeof(int));
                AddColumn("U_BXPBookingCode", typeof(string));
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPMaterialCode", typeof(string));
                AddColumn("MaterialNameTrans", typeof(string));
                AddColumn("U_BXPMaterialType", typeof(int));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPProdOrderDocEntry", typeof(int));
                AddColumn("U_BXPProdOrderDocLine", typeof(int));
                AddColumn("U_BXPProdOrderDocNum", typeof(int));
                AddColumn("U_BXPProductionOrderMaterialLineID", typeof(string));
                AddColumn("U_BXPProductionOrderOperationID", typeof(string));
                AddColumn("RequiredQuantityTrans", typeof(decimal));
                AddColumn("U_BXPUsedQuantity", typeof(decimal));
                AddColumn("VisOrderTrans", typeof(int));
            }
            public DataColumn BookingCodeColumn { get { return Columns[1]; } }
            public DataColumn MaterialCodeColumn { get { return Columns[3]; } }
            public DataColumn ProductionOrderMaterialLineIDColumn { get { return Columns[10]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PDCMaterialQuantitiesRow(builder); }
            public PDCMaterialQuantitiesRow NewPDCMaterialQuantitiesRow() { return (PDCMaterialQuantitiesRow)NewRow(); }
            public void AddPDCMaterialQuantitiesRow(PDCMaterialQuantitiesRow row) { Rows.Add(row); }
        }

        public partial class PDCMaterialQuantitiesRow : BxTypedRow
        {
            public PDCMaterialQuantitiesRow(DataRowBuilder builder) : base(builder) { }
            public int BinLocation { get { return Get<int>(0); } set { SetValue(0, value); } }
            public string BookingCode { get { return GetString(1); } set { SetValue(1, value); } }
            public string Code { get { return GetString(2); } set { SetValue(2, value); } }
            public string MaterialCode { get { return GetString(3); } set { SetValue(3, value); } }
            public string MaterialNameTrans { get { return GetString(4); } set { SetValue(4, value); } }
            public VVBOMRowTypeEnum MaterialType { get { return (VVBOMRowTypeEnum)Get<int>(5); } set { SetValue(5, (int)value); } }
            public string Name { get { return GetString(6); } set { SetValue(6, value); } }
            public int ProdOrderDocEntry { get { return Get<int>(7); } set { SetValue(7, value); } }
            public int ProdOrderDocLine { get { return Get<int>(8); } set { SetValue(8, value); } }
            public int ProdOrderDocNum { get { return Get<int>(9); } set { SetValue(9, value); } }
            public string ProductionOrderMaterialLineID { get { return GetString(10); } set { SetValue(10, value); } }
            public string ProductionOrderOperationID { get { return GetString(11); } set { SetValue(11, value); } }
            public decimal RequiredQuantityTrans { get { return Get<decimal>(12); } set { SetValue(12, value); } }
            public decimal UsedQuantity { get { return Get<decimal>(13); } set { SetValue(13, value); } }
            public int VisOrderTrans { get { return Get<int>(14); } set { SetValue(14, value); } }
        }

        #endregion

        #region PDCOperationParameters

        public partial class PDCOperationParametersDataTable : BxTypedTable<PDCOperationParametersRow>, BxDALInterfaces.BxIUserTable
        {
            public PDCOperationParametersDataTable() : base("@BXPPDCOPERATIONPARAMETERS")
            {
                AddColumn("Code", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPPDCBookingCode", typeof(string));
            }
            public DataColumn CodeColumn { get { return Columns[0]; } }
            public DataColumn PDCBookingCodeColumn { get { return Columns[2]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PDCOperationParametersRow(builder); }
        }

        public partial class PDCOperationParametersRow : BxTypedRow
        {
            public PDCOperationParametersRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public string Name { get { return GetString(1); } set { SetValue(1, value); } }
            public string PDCBookingCode { get { return GetString(2); } set { SetValue(2, value); } }
        }

        #endregion

        #region PDCProductQuantities

        public partial class PDCProductQuantitiesDataTable : BxTypedTable<PDCProductQuantitiesRow>
        {
            public PDCProductQuantitiesDataTable() : base("@BXPPDCPRODUCTQUANTITIES")
            {
                AddColumn("U_BXPBinLocation", typeof(int));
                AddColumn("U_BXPBookingCode", typeof(string));
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPCompletedQuantity", typeof(decimal));
                AddColumn("U_BXPLogisticUnitID", typeof(int));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPProdOrderDocEntry", typeof(int));
                AddColumn("U_BXPProdOrderDocNum", typeof(int));
                AddColumn("U_BXPProductCode", typeof(string));
                AddColumn("ProductNameTrans", typeof(string));
                AddColumn("U_BXPProductType", typeof(int));
                AddColumn("U_BXPProductionOrderOperationID", typeof(string));
                AddColumn("U_BXPProductionOrderProductLineID", typeof(string));
                AddColumn("U_BXPRejectedQuantity", typeof(decimal));
                AddColumn("RequiredQuantityTrans", typeof(decimal));
                AddColumn("U_BXPSerialShippingContainerCode", typeof(string));
            }
            public DataColumn BookingCodeColumn { get { return Columns[1]; } }
            public DataColumn ProductionOrderProductLineIDColumn { get { return Columns[12]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PDCProductQuantitiesRow(builder); }
            public PDCProductQuantitiesRow NewPDCProductQuantitiesRow() { return (PDCProductQuantitiesRow)NewRow(); }
            public void AddPDCProductQuantitiesRow(PDCProductQuantitiesRow row) { Rows.Add(row); }
        }

        public partial class PDCProductQuantitiesRow : BxTypedRow
        {
            public PDCProductQuantitiesRow(DataRowBuilder builder) : base(builder) { }
            public int BinLocation { get { return Get<int>(0); } set { SetValue(0, value); } }
            public string BookingCode { get { return GetString(1); } set { SetValue(1, value); } }
            public string Code { get { return GetString(2); } set { SetValue(2, value); } }
            public decimal CompletedQuantity { get { return Get<decimal>(3); } set { SetValue(3, value); } }
            public int LogisticUnitID { get { return Get<int>(4); } set { SetValue(4, value); } }
            public string Name { get { return GetString(5); } set { SetValue(5, value); } }
            public int ProdOrderDocEntry { get { return Get<int>(6); } set { SetValue(6, value); } }
            public int ProdOrderDocNum { get { return Get<int>(7); } set { SetValue(7, value); } }
            public string ProductCode { get { return GetString(8); } set { SetValue(8, value); } }
            public string ProductNameTrans { get { return GetString(9); } set { SetValue(9, value); } }
            public VVProductTypeEnum ProductType { get { return (VVProductTypeEnum)Get<int>(10); } set { SetValue(10, (int)value); } }
            public string ProductionOrderOperationID { get { return GetString(11); } set { SetValue(11, value); } }
            public string ProductionOrderProductLineID { get { return GetString(12); } set { SetValue(12, value); } }
            public decimal RejectedQuantity { get { return Get<decimal>(13); } set { SetValue(13, value); } }
            public decimal RequiredQuantityTrans { get { return Get<decimal>(14); } set { SetValue(14, value); } }
            public string SerialShippingContainerCode { get { return GetString(15); } set { SetValue(15, value); } }
        }

        #endregion

        #region PDCSerialBatch

        public partial class PDCSerialBatchDataTable : BxTypedTable<PDCSerialBatchRow>, BxDALInterfaces.BxIUserTable
        {
            public PDCSerialBatchDataTable() : base("@BXPPDCSERBATCH")
            {
                AddColumn("U_BXPBatchNumber2", typeof(string));
                AddColumn("U_BXPBestBeforeDate", typeof(DateTime));
                AddColumn("U_BXPBinLocation", typeof(int));
                AddColumn("U_BXPBCod", typeof(string));
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPIsFMt", typeof(string));
                AddColumn("U_BXPIsRejected", typeof(string));
                AddColumn("U_BXPIsSerialNumber", typeof(string));
                AddColumn("U_BXPItmCd", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPProductionOrderOperationID", typeof(string));
                AddColumn("U_BXPProductionOrderProductMaterialLineID", typeof(string));
                AddColumn("U_BXPQuantity", typeof(decimal));
                AddColumn("U_BXPSrBNo", typeof(string));
                AddColumn("U_BXPSerialShippingContainerCode", typeof(string));
                AddColumn("U_BXPWorkCenter", typeof(string));
            }
            public DataColumn BookingCodeColumn { get { return Columns[3]; } }
            public DataColumn CodeColumn { get { return Columns[4]; } }
            public DataColumn IsForMaterialColumn { get { return Columns[5]; } }
            public DataColumn ItemCodeColumn { get { return Columns[8]; } }
            public DataColumn ProductionOrderProductMaterialLineIDColumn { get { return Columns[11]; } }
            public DataColumn SerialBatchNoColumn { get { return Columns[13]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PDCSerialBatchRow(builder); }
            public PDCSerialBatchRow NewPDCSerialBatchRow() { return (PDCSerialBatchRow)NewRow(); }
            public void AddPDCSerialBatchRow(PDCSerialBatchRow row) { Rows.Add(row); }
        }

        public partial class PDCSerialBatchRow : BxTypedRow
        {
            public PDCSerialBatchRow(DataRowBuilder builder) : base(builder) { }
            public string BatchNumber2 { get { return GetString(0); } set { SetValue(0, value); } }
            public DateTime BestBeforeDate { get { return GetDate(1); } set { SetDate(1, value); } }
            public int BinLocation { get { return Get<int>(2); } set { SetValue(2, value); } }
            public string BookingCode { get { return GetString(3); } set { SetValue(3, value); } }
            public string Code { get { return GetString(4); } set { SetValue(4, value); } }
            public bool IsForMaterial { get { return GetBool(5); } set { SetBool(5, value); } }
            public bool IsRejected { get { return GetBool(6); } set { SetBool(6, value); } }
            public bool IsSerialNumber { get { return GetBool(7); } set { SetBool(7, value); } }
            public string ItemCode { get { return GetString(8); } set { SetValue(8, value); } }
            public string Name { get { return GetString(9); } set { SetValue(9, value); } }
            public string ProductionOrderOperationID { get { return GetString(10); } set { SetValue(10, value); } }
            public string ProductionOrderProductMaterialLineID { get { return GetString(11); } set { SetValue(11, value); } }
            public decimal Quantity { get { return Get<decimal>(12); } set { SetValue(12, value); } }
            public string SerialBatchNo { get { return GetString(13); } set { SetValue(13, value); } }
            public string SerialShippingContainerCode { get { return GetString(14); } set { SetValue(14, value); } }
            public string WorkCenter { get { return GetString(15); } set { SetValue(15, value); } }
        }

        #endregion

        #region PDCTerminalConfiguration

        public partial class PDCTerminalConfigurationDataTable : BxTypedTable<PDCTerminalConfigurationRow>
        {
            public PDCTerminalConfigurationDataTable() : base("@BXPPDCTERMINALCONFIGURATION")
            {
                AddColumn("U_BXPSimpleJobCompletion", typeof(string));
                AddColumn("U_BXPSimpleJobCompletionOnly", typeof(string));
                AddColumn("U_BXPWorkCenter", typeof(string));
            }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PDCTerminalConfigurationRow(builder); }
        }

        public partial class PDCTerminalConfigurationRow : BxTypedRow
        {
            public PDCTerminalConfigurationRow(DataRowBuilder builder) : base(builder) { }
            public bool SimpleJobCompletion { get { return GetBool(0); } set { SetBool(0, value); } }
            public bool SimpleJobCompletionOnly { get { return GetBool(1); } set { SetBool(1, value); } }
            public string WorkCenter { get { return GetString(2); } set { SetValue(2, value); } }
        }

        #endregion

        #region PMXProductionComponentsLine

        public partial class PMXProductionComponentsLineDataTable : BxTypedTable<PMXProductionComponentsLineRow>
        {
            public PMXProductionComponentsLineDataTable() : base("PMXProductionComponentsLine")
            {
                AddColumn("Batch2Trans", typeof(string));
                AddColumn("BatchTrans", typeof(string));
                AddColumn("BestBeforeDateTrans", typeof(DateTime));
                AddColumn("Code", typeof(string));
                AddColumn("ConsummationAlgorithmTrans", typeof(string));
                AddColumn("DocEntryTrans", typeof(int));
                AddColumn("ItemCodeTrans", typeof(string));
                AddColumn("LUIDTrans", typeof(int));
                AddColumn("LineNumTrans", typeof(int));
                AddColumn("Name", typeof(string));
                AddColumn("QualityStatusCodeTrans", typeof(string));
                AddColumn("QuantityTrans", typeof(decimal));
                AddColumn("QuantityUom2Trans", typeof(decimal));
                AddColumn("SSCCTrans", typeof(string));
                AddColumn("StorageLocationCodeTrans", typeof(string));
            }
            public DataColumn ConsummationAlgorithmTransColumn { get { return Columns[4]; } }
            public DataColumn ItemCodeTransColumn { get { return Columns[6]; } }
            public DataColumn QuantityTransColumn { get { return Columns[11]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PMXProductionComponentsLineRow(builder); }
            public PMXProductionComponentsLineRow NewPMXProductionComponentsLineRow() { return (PMXProductionComponentsLineRow)NewRow(); }
            public void AddPMXProductionComponentsLineRow(PMXProductionComponentsLineRow row) { Rows.Add(row); }
        }

        public partial class PMXProductionComponentsLineRow : BxTypedRow
        {
            public PMXProductionComponentsLineRow(DataRowBuilder builder) : base(builder) { }
            public string Batch2Trans { get { return GetString(0); } set { SetValue(0, value); } }
            public string BatchTrans { get { return GetString(1); } set { SetValue(1, value); } }
            public DateTime BestBeforeDateTrans { get { return GetDate(2); } set { SetDate(2, value); } }
            public string Code { get { return GetString(3); } set { SetValue(3, value); } }
            public string ConsummationAlgorithmTrans { get { return GetString(4); } set { SetValue(4, value); } }
            public int DocEntryTrans { get { return Get<int>(5); } set { SetValue(5, value); } }
            public string ItemCodeTrans { get { return GetString(6); } set { SetValue(6, value); } }
            public int LUIDTrans { get { return Get<int>(7); } set { SetValue(7, value); } }
            public int LineNumTrans { get { return Get<int>(8); } set { SetValue(8, value); } }
            public string Name { get { return GetString(9); } set { SetValue(9, value); } }
            public string QualityStatusCodeTrans { get { return GetString(10); } set { SetValue(10, value); } }
            public decimal QuantityTrans { get { return Get<decimal>(11); } set { SetValue(11, value); } }
            public decimal QuantityUom2Trans { get { return Get<decimal>(12); } set { SetValue(12, value); } }
            public string SSCCTrans { get { return GetString(13); } set { SetValue(13, value); } }
            public string StorageLocationCodeTrans { get { return GetString(14); } set { SetValue(14, value); } }
        }

        #endregion

        #region PMXProductionOrderExtension

        public partial class PMXProductionOrderExtensionDataTable : BxTypedTable<PMXProductionOrderExtensionRow>
        {
            public PMXProductionOrderExtensionDataTable() : base("PMXProductionOrderExtension")
            {
                AddColumn("Batch2Trans", typeof(string));
                AddColumn("BatchTrans", typeof(string));
                AddColumn("BestBeforeDateTrans", typeof(DateTime));
                AddColumn("Code", typeof(string));
                AddColumn("InputLocationCodeTrans", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("OutputLocationCodeTrans", typeof(string));
                AddColumn("ProductionLineCodeTrans", typeof(string));
                AddColumn("PMXStatusTrans", typeof(string));
                AddColumn("ProdumexStatusTrans", typeof(string));
            }
            public DataColumn ProdumexStatusTransColumn { get { return Columns[9]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PMXProductionOrderExtensionRow(builder); }
            public PMXProductionOrderExtensionRow NewPMXProductionOrderExtensionRow() { return (PMXProductionOrderExtensionRow)NewRow(); }
            public void AddPMXProductionOrderExtensionRow(PMXProductionOrderExtensionRow row) { Rows.Add(row); }
        }

        public partial class PMXProductionOrderExtensionRow : BxTypedRow
        {
            public PMXProductionOrderExtensionRow(DataRowBuilder builder) : base(builder) { }
            public string Batch2Trans { get { return GetString(0); } set { SetValue(0, value); } }
            public string BatchTrans { get { return GetString(1); } set { SetValue(1, value); } }
            public DateTime BestBeforeDateTrans { get { return GetDate(2); } set { SetDate(2, value); } }
            public string Code { get { return GetString(3); } set { SetValue(3, value); } }
            public string InputLocationCodeTrans { get { return GetString(4); } set { SetValue(4, value); } }
            public string Name { get { return GetString(5); } set { SetValue(5, value); } }
            public string OutputLocationCodeTrans { get { return GetString(6); } set { SetValue(6, value); } }
            public string ProductionLineCodeTrans { get { return GetString(7); } set { SetValue(7, value); } }
            public string PMXStatusTrans { get { return GetString(8); } set { SetValue(8, value); } }
            public string ProdumexStatusTrans { get { return GetString(9); } set { SetValue(9, value); } }
        }

        #endregion

        #region PriceList

        public partial class PriceListDataTable : BxTypedTable<PriceListRow>
        {
            public PriceListDataTable() : base("OPLN")
            {
                AddColumn("BasePriceList", typeof(int));
                AddColumn("Factor", typeof(decimal));
                AddColumn("PriceListName", typeof(string));
                AddColumn("PriceListNo", typeof(int));
                AddColumn("U_BXPPrimaryCurrency", typeof(string));
                AddColumn("U_BXPRoundFormat", typeof(decimal));
                AddColumn("RoundingMethod", typeof(int));
                AddColumn("U_BXPRoundingRule", typeof(string));
            }
            public DataColumn BasePriceListSBOColumn { get { return Columns[0]; } }
            public DataColumn PriceListNameSBOColumn { get { return Columns[2]; } }
            public DataColumn PriceListNoSBOColumn { get { return Columns[3]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PriceListRow(builder); }
        }

        public partial class PriceListRow : BxTypedRow
        {
            public PriceListRow(DataRowBuilder builder) : base(builder) { }
            public int BasePriceListSBO { get { return Get<int>(0); } set { SetValue(0, value); } }
            public decimal FactorSBO { get { return Get<decimal>(1); } set { SetValue(1, value); } }
            public string PriceListNameSBO { get { return GetString(2); } set { SetValue(2, value); } }
            public int PriceListNoSBO { get { return Get<int>(3); } set { SetValue(3, value); } }
            public string PrimaryCurrency { get { return GetString(4); } set { SetValue(4, value); } }
            public decimal RoundFormat { get { return Get<decimal>(5); } set { SetValue(5, value); } }
            public VVRoundingMethodEnum RoundingMethodSBO { get { return (VVRoundingMethodEnum)Get<int>(6); } set { SetValue(6, (int)value); } }
            public VVRoundingRuleEnum RoundingRule { get { return VVRoundingRule.ToEnum(GetString(7)); } set { SetValue(7, VVRoundingRule.ToString(value)); } }
        }

        #endregion

        #region ProductTreeOperation

        public partial class ProductTreeOperationDataTable : BxTypedTable<ProductTreeOperationRow>, BxDALInterfaces.BxIUserTable
        {
            public ProductTreeOperationDataTable() : base("@BXPPRODTREEOPER")
            {
                AddColumn("U_BXPAfterTimeInSeconds", typeof(decimal));
                AddColumn("U_BXPAllocationWindow", typeof(decimal));
                AddColumn("U_BXPAllocationWindowUoM", typeof(string));
                AddColumn("U_BXPBeforeTimeInSeconds", typeof(decimal));
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPInHouseQuantity", typeof(decimal));
                AddColumn("U_BXPIsOutsourced", typeof(string));
                AddColumn("U_BXPIsParallelOperation", typeof(string));
                AddColumn("U_BXPJobTimeInSeconds", typeof(decimal));
                AddColumn("U_BXPMainProductCode", typeof(string));
                AddColumn("U_BXPMaxParallelOperations", typeof(int));
                AddColumn("U_BXPMinJobQuantity", typeof(decimal));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPOperationBreak", typeof(int));
                AddColumn("U_BXPOperationCode", typeof(string));
                AddColumn("U_BXPOperationName", typeof(string));
                AddColumn("U_BXPOperationQuantity", typeof(decimal));
                AddColumn("U_BXPSetupTimeInSeconds", typeof(decimal));
                AddColumn("U_BXPTeardownTimeInSeconds", typeof(decimal));
                AddColumn("U_BXPTimeBase", typeof(decimal));
                AddColumn("FeatureTrans", typeof(string));
                AddColumn("U_BXPIsOverlappingOperation", typeof(string));
                AddColumn("U_BXPItemsPerOutsourcingUnit", typeof(decimal));
                AddColumn("MainProductNameTrans", typeof(string));
                AddColumn("U_BXPOperationDescription", typeof(string));
                AddColumn("U_BXPOperationTimeUoM", typeof(string));
                AddColumn("U_BXPOutsourcingLeadTime", typeof(int));
                AddColumn("U_BXPOutsourcingUoM", typeof(string));
                AddColumn("U_BXPOverlappingQuantity", typeof(decimal));
                AddColumn("U_BXPOverlappingTime", typeof(int));
                AddColumn("U_BXPPictureName", typeof(string));
                AddColumn("PreferredWorkCenterTrans", typeof(string));
                AddColumn("U_BXPSafetyTimeInSeconds", typeof(decimal));
                AddColumn("U_BXPTeardownGap", typeof(decimal));
                AddColumn("U_BXPTeardownGapUoM", typeof(string));
                AddColumn("TimeUoMTrans", typeof(string));
            }
            public DataColumn CodeColumn { get { return Columns[4]; } }
            public DataColumn InHouseQuantityColumn { get { return Columns[5]; } }
            public DataColumn IsOutsourcedColumn { get { return Columns[6]; } }
            public DataColumn MainProductCodeColumn { get { return Columns[9]; } }
            public DataColumn OperationQuantityColumn { get { return Columns[16]; } }
            public DataColumn FeatureTransColumn { get { return Columns[20]; } }
            public DataColumn IsOverlappingOperationColumn { get { return Columns[21]; } }
            public DataColumn ItemsPerOutsourcingUnitColumn { get { return Columns[22]; } }
            public DataColumn MainProductNameTransColumn { get { return Columns[23]; } }
            public DataColumn OperationDescriptionColumn { get { return Columns[24]; } }
            public DataColumn OperationTimeUoMColumn { get { return Columns[25]; } }
            public DataColumn OutsourcingLeadTimeColumn { get { return Columns[26]; } }
            public DataColumn OutsourcingUoMColumn { get { return Columns[27]; } }
            public DataColumn OverlappingQuantityColumn { get { return Columns[28]; } }
            public DataColumn OverlappingTimeColumn { get { return Columns[29]; } }
            public DataColumn PictureNameColumn { get { return Columns[30]; } }
            public DataColumn PreferredWorkCenterTransColumn { get { return Columns[31]; } }
            public DataColumn SafetyTimeInSecondsColumn { get { return Columns[32]; } }
            public DataColumn TeardownGapColumn { get { return Columns[33]; } }
            public DataColumn TeardownGapUoMColumn { get { return Columns[34]; } }
            public DataColumn TimeUoMTransColumn { get { return Columns[35]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ProductTreeOperationRow(builder); }
            public ProductTreeOperationRow NewProductTreeOperationRow() { return (ProductTreeOperationRow)NewRow(); }
            public void AddProductTreeOperationRow(ProductTreeOperationRow row) { Rows.Add(row); }
        }

        public partial class ProductTreeOperationRow : BxTypedRow
        {
            public ProductTreeOperationRow(DataRowBuilder builder) : base(builder) { }
            public decimal AfterTimeInSeconds { get { return Get<decimal>(0); } set { SetValue(0, value); } }
            public decimal AllocationWindow { get { return Get<decimal>(1); } set { SetValue(1, value); } }
            public string AllocationWindowUoM { get { return GetString(2); } set { SetValue(2, value); } }
            public decimal BeforeTimeInSeconds { get { return Get<decimal>(3); } set { SetValue(3, value); } }
            public string Code { get { return GetString(4); } set { SetValue(4, value); } }
            public decimal InHouseQuantity { get { return Get<decimal>(5); } set { SetValue(5, value); } }
            public bool IsOutsourced { get { return GetBool(6); } set { SetBool(6, value); } }
            public bool IsParallelOperation { get { return GetBool(7); } set { SetBool(7, value); } }
            public decimal JobTimeInSeconds { get { return Get<decimal>(8); } set { SetValue(8, value); } }
            public string MainProductCode { get { return GetString(9); } set { SetValue(9, value); } }
            public int MaxParallelOperations { get { return Get<int>(10); } set { SetValue(10, value); } }
            public decimal MinJobQuantity { get { return Get<decimal>(11); } set { SetValue(11, value); } }
            public string Name { get { return GetString(12); } set { SetValue(12, value); } }
            public VVOperationBreakTypeEnum OperationBreak { get { return (VVOperationBreakTypeEnum)Get<int>(13); } set { SetValue(13, (int)value); } }
            public string OperationCode { get { return GetString(14); } set { SetValue(14, value); } }
            public string OperationName { get { return GetString(15); } set { SetValue(15, value); } }
            public decimal SetupTimeInSeconds { get { return Get<decimal>(17); } set { SetValue(17, value); } }
            public decimal TeardownTimeInSeconds { get { return Get<decimal>(18); } set { SetValue(18, value); } }
            public decimal TimeBase { get { return Get<decimal>(19); } set { SetValue(19, value); } }
        }

        #endregion

        #region ProductTreeOperationParameters

        public partial class ProductTreeOperationParametersDataTable : BxTypedTable<ProductTreeOperationParametersRow>, BxDALInterfaces.BxIUserTable
        {
            public ProductTreeOperationParametersDataTable() : base("@BXPPRODTREEOPERPAR")
            {
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPDefaultValue", typeof(decimal));
                AddColumn("U_BXPHasBeenDeleted", typeof(string));
                AddColumn("U_BXPIsDeleted", typeof(string));
                AddColumn("U_BXPMaximumValue", typeof(decimal));
                AddColumn("U_BXPMinimumValue", typeof(decimal));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPNumber", typeof(string));
                AddColumn("U_BXPOperationCode", typeof(string));
                AddColumn("U_BXPPDCState", typeof(int));
                AddColumn("U_BXPPDCStateMandatory", typeof(string));
                AddColumn("U_BXPParameterName", typeof(string));
                AddColumn("U_BXPPTOOI", typeof(string));
                AddColumn("U_BXPQualityAssurance", typeof(string));
                AddColumn("U_BXPQualityAssuranceMandatory", typeof(string));
                AddColumn("U_BXPType", typeof(string));
                AddColumn("U_BXPValidValues", typeof(string));
            }
            public DataColumn CodeColumn { get { return Columns[0]; } }
            public DataColumn IsDeletedColumn { get { return Columns[3]; } }
            public DataColumn ProductTreeOperationIDColumn { get { return Columns[12]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ProductTreeOperationParametersRow(builder); }
            public ProductTreeOperationParametersRow NewProductTreeOperationParametersRow() { return (ProductTreeOperationParametersRow)NewRow(); }
            public void AddProductTreeOperationParametersRow(ProductTreeOperationParametersRow row) { Rows.Add(row); }
        }

        public partial class ProductTreeOperationParametersRow : BxTypedRow
        {
            public ProductTreeOperationParametersRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public decimal DefaultValue { get { return Get<decimal>(1); } set { SetValue(1, value); } }
            public bool HasBeenDeleted { get { return GetBool(2); } set { SetBool(2, value); } }
            public bool IsDeleted { get { return GetBool(3); } set { SetBool(3, value); } }
            public decimal MaximumValue { get { return Get<decimal>(4); } set { SetValue(4, value); } }
            public decimal MinimumValue { get { return Get<decimal>(5); } set { SetValue(5, value); } }
            public string Name { get { return GetString(6); } set { SetValue(6, value); } }
            public string Number { get { return GetString(7); } set { SetValue(7, value); } }
            public string OperationCode { get { return GetString(8); } set { SetValue(8, value); } }
            public VVPDCPostingCodeEnum PDCState { get { return (VVPDCPostingCodeEnum)Get<int>(9); } set { SetValue(9, (int)value); } }
            public string PDCStateMandatory { get { return GetString(10); } set { SetValue(10, value); } }
            public string ParameterName { get { return GetString(11); } set { SetValue(11, value); } }
            public string ProductTreeOperationID { get { return GetString(12); } set { SetValue(12, value); } }
            public string QualityAssurance { get { return GetString(13); } set { SetValue(13, value); } }
            public string QualityAssuranceMandatory { get { return GetString(14); } set { SetValue(14, value); } }
            public string Type { get { return GetString(15); } set { SetValue(15, value); } }
            public string ValidValues { get { return GetString(16); } set { SetValue(16, value); } }
        }

        #endregion

        #region ProductTreeOperationResourceRequirements

        public partial class ProductTreeOperationResourceRequirementsDataTable : BxTypedTable<ProductTreeOperationResourceRequirementsRow>, BxDALInterfaces.BxIUserTable
        {
            public ProductTreeOperationResourceRequirementsDataTable() : base("@BXPPRODTREEREQU")
            {
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPFeature", typeof(string));
                AddColumn("U_BXPIsMandatoryResource", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPOperationCode", typeof(string));
                AddColumn("U_BXPPreferredWorkCenter", typeof(string));
                AddColumn("U_BXPBoMOI", typeof(string));
                AddColumn("U_BXPResourceType", typeof(int));
                AddColumn("U_BXPAmount", typeof(decimal));
                AddColumn("ConstraintUoMTrans", typeof(string));
                AddColumn("FeatureNameTrans", typeof(string));
                AddColumn("U_BXPHasBeenDeleted", typeof(string));
                AddColumn("U_BXPIsNeededForJob", typeof(string));
                AddColumn("U_BXPIsNeededForSetup", typeof(string));
                AddColumn("U_BXPIsNeededForTeardown", typeof(string));
                AddColumn("U_BXPJobConstraintValue", typeof(decimal));
                AddColumn("U_BXPJobTimeInheritType", typeof(int));
                AddColumn("U_BXPJobTimeOffset", typeof(decimal));
                AddColumn("U_BXPJobTimeSnap", typeof(decimal));
                AddColumn("U_BXPJobTimeValue", typeof(decimal));
                AddColumn("PreferredResourceNameTrans", typeof(string));
                AddColumn("U_BXPSetupConstraintValue", typeof(decimal));
                AddColumn("U_BXPSetupTimeInheritType", typeof(int));
                AddColumn("U_BXPSetupTimeOffset", typeof(decimal));
                AddColumn("U_BXPSetupTimeSnap", typeof(decimal));
                AddColumn("U_BXPSetupTimeValue", typeof(decimal));
                AddColumn("U_BXPTeardownConstraintValue", typeof(decimal));
                AddColumn("U_BXPTeardownTimeInheritType", typeof(int));
                AddColumn("U_BXPTeardownTimeOffset", typeof(decimal));
                AddColumn("U_BXPTeardownTimeSnap", typeof(decimal));
                AddColumn("U_BXPTeardownTimeValue", typeof(decimal));
                AddColumn("TimeUoMTrans", typeof(string));
            }
            public DataColumn CodeColumn { get { return Columns[0]; } }
            public DataColumn ProductTreeOperationIDColumn { get { return Columns[6]; } }
            public DataColumn ResourceTypeColumn { get { return Columns[7]; } }
            public DataColumn AmountColumn { get { return Columns[8]; } }
            public DataColumn ConstraintUoMTransColumn { get { return Columns[9]; } }
            public DataColumn FeatureNameTransColumn { get { return Columns[10]; } }
            public DataColumn HasBeenDeletedColumn { get { return Columns[11]; } }
            public DataColumn IsNeededForJobColumn { get { return Columns[12]; } }
            public DataColumn IsNeededForSetupColumn { get { return Columns[13]; } }
            public DataColumn IsNeededForTeardownColumn { get { return Columns[14]; } }
            public DataColumn JobConstraintValueColumn { get { return Columns[15]; } }
            public DataColumn JobTimeInheritTypeColumn { get { return Columns[16]; } }
            public DataColumn JobTimeOffsetColumn { get { return Columns[17]; } }
            public DataColumn JobTimeSnapColumn { get { return Columns[18]; } }
            public DataColumn JobTimeValueColumn { get { return Columns[19]; } }
            public DataColumn PreferredResourceNameTransColumn { get { return Columns[20]; } }
            public DataColumn SetupConstraintValueColumn { get { return Columns[21]; } }
            public DataColumn SetupTimeInheritTypeColumn { get { return Columns[22]; } }
            public DataColumn SetupTimeOffsetColumn { get { return Columns[23]; } }
            public DataColumn SetupTimeSnapColumn { get { return Columns[24]; } }
            public DataColumn SetupTimeValueColumn { get { return Columns[25]; } }
            public DataColumn TeardownConstraintValueColumn { get { return Columns[26]; } }
            public DataColumn TeardownTimeInheritTypeColumn { get { return Columns[27]; } }
            public DataColumn TeardownTimeOffsetColumn { get { return Columns[28]; } }
            public DataColumn TeardownTimeSnapColumn { get { return Columns[29]; } }
            public DataColumn TeardownTimeValueColumn { get { return Columns[30]; } }
            public DataColumn TimeUoMTransColumn { get { return Columns[31]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ProductTreeOperationResourceRequirementsRow(builder); }
            public ProductTreeOperationResourceRequirementsRow NewProductTreeOperationResourceRequirementsRow() { return (ProductTreeOperationResourceRequirementsRow)NewRow(); }
            public void AddProductTreeOperationResourceRequirementsRow(ProductTreeOperationResourceRequirementsRow row) { Rows.Add(row); }
        }

        public partial class ProductTreeOperationResourceRequirementsRow : BxTypedRow
        {
            public ProductTreeOperationResourceRequirementsRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public string Feature { get { return GetString(1); } set { SetValue(1, value); } }
            public bool IsMandatoryResource { get { return GetBool(2); } set { SetBool(2, value); } }
            public string Name { get { return GetString(3); } set { SetValue(3, value); } }
            public string OperationCode { get { return GetString(4); } set { SetValue(4, value); } }
            public string PreferredWorkCenter { get { return GetString(5); } set { SetValue(5, value); } }
            public string ProductTreeOperationID { get { return GetString(6); } set { SetValue(6, value); } }
            public VVOperationResourceTypeEnum ResourceType { get { return (VVOperationResourceTypeEnum)Get<int>(7); } set { SetValue(7, (int)value); } }
        }

        #endregion

        #region ProductTreeOperationSuppliers

        public partial class ProductTreeOperationSuppliersDataTable : BxTypedTable<ProductTreeOperationSuppliersRow>, BxDALInterfaces.BxIUserTable
        {
            public ProductTreeOperationSuppliersDataTable() : base("@BXPPRODTREEOPSU")
            {
                AddColumn("U_BXPPlannedQuantity", typeof(decimal));
                AddColumn("U_BXPBoMOI", typeof(string));
                AddColumn("Code", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPOperationCode", typeof(string));
                AddColumn("U_BXPSupplierCode", typeof(string));
                AddColumn("SupplierNameTrans", typeof(string));
            }
            public DataColumn PlannedQuantityColumn { get { return Columns[0]; } }
            public DataColumn ProductTreeOperationIDColumn { get { return Columns[1]; } }
            public DataColumn CodeColumn { get { return Columns[2]; } }
            public DataColumn NameColumn { get { return Columns[3]; } }
            public DataColumn OperationCodeColumn { get { return Columns[4]; } }
            public DataColumn SupplierCodeColumn { get { return Columns[5]; } }
            public DataColumn SupplierNameTransColumn { get { return Columns[6]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ProductTreeOperationSuppliersRow(builder); }
            public ProductTreeOperationSuppliersRow NewProductTreeOperationSuppliersRow() { return (ProductTreeOperationSuppliersRow)NewRow(); }
        }

        public partial class ProductTreeOperationSuppliersRow : BxTypedRow
        {
            public ProductTreeOperationSuppliersRow(DataRowBuilder builder) : base(builder) { }
        }

        #endregion

        #region ProductTrees

        public partial class ProductTreesDataTable : BxTypedTable<ProductTreesRow>
        {
            public ProductTreesDataTable() : base("OITT")
            {
                AddColumn("U_BXPCalculationBaseQuantity", typeof(decimal));
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPCustomCode", typeof(string));
                AddColumn("U_BXPIsAutoRoll", typeof(string));
                AddColumn("U_BXPMilestoneType", typeof(string));
                AddColumn("U_BXPOperationGranularity", typeof(decimal));
                AddColumn("Quantity", typeof(decimal));
                AddColumn("U_BXPRecipeVersion", typeof(int));
                AddColumn("U_BXPRejectedWarehouse", typeof(string));
                AddColumn("U_BXPTimestamp", typeof(string));
                AddColumn("TreeType", typeof(string));
                AddColumn("PriceList", typeof(int));
                AddColumn("ToWH", typeof(string));
            }
            public DataColumn CalculationBaseQuantityColumn { get { return Columns[0]; } }
            public DataColumn CodeColumn { get { return Columns[1]; } }
            public DataColumn CustomCodeColumn { get { return Columns[2]; } }
            public DataColumn IsAutoRollColumn { get { return Columns[3]; } }
            public DataColumn MilestoneTypeColumn { get { return Columns[4]; } }
            public DataColumn OperationGranularityColumn { get { return Columns[5]; } }
            public DataColumn RecipeVersionColumn { get { return Columns[7]; } }
            public DataColumn RejectedWarehouseColumn { get { return Columns[8]; } }
            public DataColumn TimestampColumn { get { return Columns[9]; } }
            public DataColumn TreeCodeSBOColumn { get { return Columns[1]; } }
            public DataColumn PriceListSBOColumn { get { return Columns[11]; } }
            public DataColumn ToWarehouseSBOColumn { get { return Columns[12]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ProductTreesRow(builder); }
            public ProductTreesRow NewProductTreesRow() { return (ProductTreesRow)NewRow(); }
            public void AddProductTreesRow(ProductTreesRow row) { Rows.Add(row); }
        }

        public partial class ProductTreesRow : BxTypedRow
        {
            public ProductTreesRow(DataRowBuilder builder) : base(builder) { }
            public decimal QuantitySBO { get { return Get<decimal>(6); } set { SetValue(6, value); } }
            public string TreeCodeSBO { get { return GetString(1); } set { SetValue(1, value); } }
            public VVTreeTypesEnum TreeTypeSBO { get { return VVTreeTypes.ToEnum(GetString(10)); } set { SetValue(10, VVTreeTypes.ToString(value)); } }
        }

        #endregion

        #region ProductTrees_Lines

        public partial class ProductTrees_LinesDataTable : BxTypedTable<ProductTrees_LinesRow>
        {
            public ProductTrees_LinesDataTable() : base("ITT1")
            {
                AddColumn("U_BXPBxID", typeof(string));
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPConsignationSize", typeof(decimal));
                AddColumn("U_BXPDrawingPosNumber", typeof(string));
                AddColumn("Father", typeof(string));
                AddColumn("InventoryUOM", typeof(string));
                AddColumn("IssueMethod", typeof(string));
                AddColumn("LineNum", typeof(int));
                AddColumn("U_BXPMilestoneType", typeof(int));
                AddColumn("Price", typeof(decimal));
                AddColumn("U_BXPProfitCenter", typeof(string));
                AddColumn("Quantity", typeof(decimal));
                AddColumn("U_BXPRejectedWarehouse", typeof(string));
                AddColumn("U_BXPRowImage", typeof(string));
                AddColumn("U_BXPRowType", typeof(int));
                AddColumn("Type", typeof(string));
                AddColumn("Comment", typeof(string));
                AddColumn("PriceList", typeof(int));
                AddColumn("Warehouse", typeof(string));
            }
            public DataColumn BxIDColumn { get { return Columns[0]; } }
            public DataColumn CodeColumn { get { return Columns[1]; } }
            public DataColumn ConsignationSizeColumn { get { return Columns[2]; } }
            public DataColumn DrawingPosNumberColumn { get { return Columns[3]; } }
            public DataColumn FatherColumn { get { return Columns[4]; } }
            public DataColumn InventoryUOMSBOColumn { get { return Columns[5]; } }
            public DataColumn ItemCodeSBOColumn { get { return Columns[1]; } }
            public DataColumn LineNumberSBOColumn { get { return Columns[7]; } }
            public DataColumn MilestoneTypeColumn { get { return Columns[8]; } }
            public DataColumn ParentItemSBOColumn { get { return Columns[4]; } }
            public DataColumn ProfitCenterColumn { get { return Columns[10]; } }
            public DataColumn QuantitySBOColumn { get { return Columns[11]; } }
            public DataColumn RejectedWarehouseColumn { get { return Columns[12]; } }
            public DataColumn RowImageColumn { get { return Columns[13]; } }
            public DataColumn RowTypeColumn { get { return Columns[14]; } }
            public DataColumn TypeSBOColumn { get { return Columns[15]; } }
            public DataColumn CommentSBOColumn { get { return Columns[16]; } }
            public DataColumn PriceListSBOColumn { get { return Columns[17]; } }
            public DataColumn WarehouseSBOColumn { get { return Columns[18]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ProductTrees_LinesRow(builder); }
            public ProductTrees_LinesRow NewProductTrees_LinesRow() { return (ProductTrees_LinesRow)NewRow(); }
            public void AddProductTrees_LinesRow(ProductTrees_LinesRow row) { Rows.Add(row); }
        }

        public partial class ProductTrees_LinesRow : BxTypedRow
        {
            public ProductTrees_LinesRow(DataRowBuilder builder) : base(builder) { }
            public string BxID { get { return GetString(0); } set { SetValue(0, value); } }
            public VVIssueMethodEnum IssueMethodSBO { get { return VVIssueMethod.ToEnum(GetString(6)); } set { SetValue(6, VVIssueMethod.ToString(value)); } }
            public string ItemCodeSBO { get { return GetString(1); } set { SetValue(1, value); } }
            public VVMilestoneTypeEnum MilestoneType { get { return (VVMilestoneTypeEnum)Get<int>(8); } set { SetValue(8, (int)value); } }
            public string ParentItemSBO { get { return GetString(4); } set { SetValue(4, value); } }
            public decimal PriceSBO { get { return Get<decimal>(9); } set { SetValue(9, value); } }
            public decimal QuantitySBO { get { return Get<decimal>(11); } set { SetValue(11, value); } }
            public string RowImage { get { return GetString(13); } set { SetValue(13, value); } }
            public VVBOMRowTypeEnum RowType { get { return (VVBOMRowTypeEnum)Get<int>(14); } set { SetValue(14, (int)value); } }
            public bool IsQuantityNull() { return IsNull(11); }
        }

        #endregion

        #region ProductionOrderChainLines

        public partial class ProductionOrderChainLinesDataTable : BxTypedTable<ProductionOrderChainLinesRow>, BxDALInterfaces.BxIUserTable
        {
            public ProductionOrderChainLinesDataTable() : base("@BXPPRODUCTIONORDERCHAINLINES")
            {
                AddColumn("U_BXPAssemblyWorkCenter", typeof(string));
                AddColumn("U_BXPChainToItemCode", typeof(string));
                AddColumn("U_BXPChainToShift", typeof(string));
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPCompletedQuantityInConsUoM", typeof(decimal));
                AddColumn("U_BXPConsignationSize", typeof(decimal));
                AddColumn("U_BXPPlanDay", typeof(DateTime));
                AddColumn("U_BXPPlannedQuantityInConsUoM", typeof(decimal));
                AddColumn("U_BXPProductionOrderDocEntry", typeof(int));
                AddColumn("U_BXPProductionOrderDocNumber", typeof(string));
                AddColumn("U_BXPProductionOrderItemCode", typeof(string));
            }
            public DataColumn AssemblyWorkCenterColumn { get { return Columns[0]; } }
            public DataColumn ChainToItemCodeColumn { get { return Columns[1]; } }
            public DataColumn ChainToShiftColumn { get { return Columns[2]; } }
            public DataColumn CodeColumn { get { return Columns[3]; } }
            public DataColumn ConsignationSizeColumn { get { return Columns[5]; } }
            public DataColumn PlanDayColumn { get { return Columns[6]; } }
            public DataColumn ProductionOrderDocEntryColumn { get { return Columns[8]; } }
            public DataColumn ProductionOrderItemCodeColumn { get { return Columns[10]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ProductionOrderChainLinesRow(builder); }
            public void RemoveProductionOrderChainLinesRow(ProductionOrderChainLinesRow row) { Rows.Remove(row); }
        }

        public partial class ProductionOrderChainLinesRow : BxTypedRow
        {
            public ProductionOrderChainLinesRow(DataRowBuilder builder) : base(builder) { }
            public string AssemblyWorkCenter { get { return GetString(0); } set { SetValue(0, value); } }
            public string ChainToItemCode { get { return GetString(1); } set { SetValue(1, value); } }
            public string ChainToShift { get { return GetString(2); } set { SetValue(2, value); } }
            public string Code { get { return GetString(3); } set { SetValue(3, value); } }
            public decimal CompletedQuantityInConsUoM { get { return Get<decimal>(4); } set { SetValue(4, value); } }
            public decimal ConsignationSize { get { return Get<decimal>(5); } set { SetValue(5, value); } }
            public DateTime PlanDay { get { return GetDate(6); } set { SetDate(6, value); } }
            public decimal PlannedQuantityInConsUoM { get { return Get<decimal>(7); } set { SetValue(7, value); } }
            public int ProductionOrderDocEntry { get { return Get<int>(8); } set { SetValue(8, value); } }
            public string ProductionOrderDocNumber { get { return GetString(9); } set { SetValue(9, value); } }
        }

        #endregion

        #region ProductionOrderOperation

        public partial class ProductionOrderOperationDataTable : BxTypedTable<ProductionOrderOperationRow>, BxDALInterfaces.BxIUserTable
        {
            public ProductionOrderOperationDataTable() : base("@BXPPRODUCTIONORDEROPERATION")
            {
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPCompletedQuantity", typeof(decimal));
                AddColumn("U_BXPEndDate", typeof(DateTime));
                AddColumn("U_BXPEndTime", typeof(int));
                AddColumn("U_BXPInHouseQuantity", typeof(decimal));
                AddColumn("U_BXPInHouseRatio", typeof(decimal));
                AddColumn("U_BXPIsOutsourced", typeof(string));
                AddColumn("U_BXPMainProductCode", typeof(string));
                AddColumn("MainProductNameTrans", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPPlannedQuantity", typeof(decimal));
                AddColumn("U_BXPProductionOrderDocEntry", typeof(int));
                AddColumn("U_BXPRejectedQuantity", typeof(decimal));
                AddColumn("U_BXPState", typeof(int));
                AddColumn("AfterTimeConvertedTrans", typeof(decimal));
                AddColumn("U_BXPAfterTimeInSeconds", typeof(decimal));
                AddColumn("U_BXPAllocationWindow", typeof(decimal));
                AddColumn("U_BXPAllocationWindowUoM", typeof(string));
                AddColumn("BeforeTimeConvertedTrans", typeof(decimal));
                AddColumn("U_BXPBeforeTimeInSeconds", typeof(decimal));
                AddColumn("U_BXPBeginDate", typeof(DateTime));
                AddColumn("U_BXPBeginTime", typeof(int));
                AddColumn("U_BXPBookedCompletedQuantity", typeof(decimal));
                AddColumn("U_BXPBookedJob", typeof(decimal));
                AddColumn("U_BXPBookedRejectedQuantity", typeof(decimal));
                AddColumn("U_BXPBookedSetup", typeof(decimal));
                AddColumn("U_BXPBookedTeardown", typeof(decimal));
                AddColumn("FeatureTrans", typeof(string));
                AddColumn("U_BXPIsCompleted", typeof(string));
                AddColumn("U_BXPIsOverlappingOperation", typeof(string));
                AddColumn("U_BXPIsParallelOperation", typeof(string));
                AddColumn("U_BXPIsPinned", typeof(string));
                AddColumn("U_BXPItemsPerOutsourcingUnit", typeof(decimal));
                AddColumn("JobTimeConvertedTrans", typeof(decimal));
                AddColumn("U_BXPJobTimeInSeconds", typeof(decimal));
                AddColumn("U_BXPMaxParallelOperations", typeof(int));
                AddColumn("U_BXPMinJobQuantity", typeof(decimal));
                AddColumn("U_BXPOperationBreak", typeof(int));
                AddColumn("U_BXPOperationCode", typeof(string));
                AddColumn("U_BXPOperationDescription", typeof(string));
                AddColumn("U_BXPOperationName", typeof(string));
                AddColumn("U_BXPOperationTimeUoM", typeof(string));
                AddColumn("U_BXPOutsourcingLeadTime", typeof(int));
                AddColumn("U_BXPOutsourcingUoM", typeof(string));
                AddColumn("U_BXPOverlappingQuantity", typeof(decimal));
                AddColumn("U_BXPOverlappingTime", typeof(int));
                AddColumn("U_BXPPictureName", typeof(string));
                AddColumn("U_BXPPinnedStartDate", typeof(DateTime));
                AddColumn("U_BXPPinnedStartTime", typeof(int));
                AddColumn("PreferredWorkCenterTrans", typeof(string));
                AddColumn("ProductionOrderDocLineTrans", typeof(int));
                AddColumn("U_BXPProductionOrderDocNum", typeof(int));
                AddColumn("U_BXPReleaseDueDate", typeof(DateTime));
                AddColumn("U_BXPReleaseDueTime", typeof(int));
                AddColumn("SafetyTimeConvertedTrans", typeof(decimal));
                AddColumn("U_BXPSafetyTimeInSeconds", typeof(decimal));
                AddColumn("SetupTimeConvertedTrans", typeof(decimal));
                AddColumn("U_BXPSetupTimeInSeconds", typeof(decimal));
                AddColumn("U_BXPTeardownGap", typeof(decimal));
                AddColumn("U_BXPTeardownGapUoM", typeof(string));
                AddColumn("TeardownTimeConvertedTrans", typeof(decimal));
                AddColumn("U_BXPTeardownTimeInSeconds", typeof(decimal));
                AddColumn("U_BXPTimeBase", typeof(decimal));
                AddColumn("TimeUoMTrans", typeof(string));
            }
            public DataColumn CodeColumn { get { return Columns[0]; } }
            public DataColumn CompletedQuantityColumn { get { return Columns[1]; } }
            public DataColumn EndDateColumn { get { return Columns[2]; } }
            public DataColumn EndTimeColumn { get { return Columns[3]; } }
            public DataColumn InHouseQuantityColumn { get { return Columns[4]; } }
            public DataColumn InHouseRatioColumn { get { return Columns[5]; } }
            public DataColumn IsOutsourcedColumn { get { return Columns[6]; } }
            public DataColumn MainProductCodeColumn { get { return Columns[7]; } }
            public DataColumn NameColumn { get { return Columns[9]; } }
            public DataColumn PlannedQuantityColumn { get { return Columns[10]; } }
            public DataColumn ProductionOrderDocEntryColumn { get { return Columns[11]; } }
            public DataColumn RejectedQuantityColumn { get { return Columns[12]; } }
            public DataColumn AfterTimeConvertedTransColumn { get { return Columns[14]; } }
            public DataColumn AfterTimeInSecondsColumn { get { return Columns[15]; } }
            public DataColumn AllocationWindowColumn { get { return Columns[16]; } }
            public DataColumn AllocationWindowUoMColumn { get { return Columns[17]; } }
            public DataColumn BeforeTimeConvertedTransColumn { get { return Columns[18]; } }
            public DataColumn BeforeTimeInSecondsColumn { get { return Columns[19]; } }
            public DataColumn BeginDateColumn { get { return Columns[20]; } }
            public DataColumn BeginTimeColumn { get { return Columns[21]; } }
            public DataColumn BookedCompletedQuantityColumn { get { return Columns[22]; } }
            public DataColumn BookedJobColumn { get { return Columns[23]; } }
            public DataColumn BookedRejectedQuantityColumn { get { return Columns[24]; } }
            public DataColumn BookedSetupColumn { get { return Columns[25]; } }
            public DataColumn BookedTeardownColumn { get { return Columns[26]; } }
            public DataColumn FeatureTransColumn { get { return Columns[27]; } }
            public DataColumn IsCompletedColumn { get { return Columns[28]; } }
            public DataColumn IsOverlappingOperationColumn { get { return Columns[29]; } }
            public DataColumn IsParallelOperationColumn { get { return Columns[30]; } }
            public DataColumn IsPinnedColumn { get { return Columns[31]; } }
            public DataColumn ItemsPerOutsourcingUnitColumn { get { return Columns[32]; } }
            public DataColumn JobTimeConvertedTransColumn { get { return Columns[33]; } }
            public DataColumn JobTimeInSecondsColumn { get { return Columns[34]; } }
            public DataColumn MaxParallelOperationsColumn { get { return Columns[35]; } }
            public DataColumn MinJobQuantityColumn { get { return Columns[36]; } }
            public DataColumn OperationBreakColumn { get { return Columns[37]; } }
            public DataColumn OperationCodeColumn { get { return Columns[38]; } }
            public DataColumn OperationDescriptionColumn { get { return Columns[39]; } }
            public DataColumn OperationNameColumn { get { return Columns[40]; } }
            public DataColumn OperationTimeUoMColumn { get { return Columns[41]; } }
            public DataColumn OutsourcingLeadTimeColumn { get { return Columns[42]; } }
            public DataColumn OutsourcingUoMColumn { get { return Columns[43]; } }
            public DataColumn OverlappingQuantityColumn { get { return Columns[44]; } }
            public DataColumn OverlappingTimeColumn { get { return Columns[45]; } }
            public DataColumn PictureNameColumn { get { return Columns[46]; } }
            public DataColumn PinnedStartDateColumn { get { return Columns[47]; } }
            public DataColumn PinnedStartTimeColumn { get { return Columns[48]; } }
            public DataColumn PreferredWorkCenterTransColumn { get { return Columns[49]; } }
            public DataColumn ProductionOrderDocLineTransColumn { get { return Columns[50]; } }
            public DataColumn ProductionOrderDocNumColumn { get { return Columns[51]; } }
            public DataColumn ReleaseDueDateColumn { get { return Columns[52]; } }
            public DataColumn ReleaseDueTimeColumn { get { return Columns[53]; } }
            public DataColumn SafetyTimeConvertedTransColumn { get { return Columns[54]; } }
            public DataColumn SafetyTimeInSecondsColumn { get { return Columns[55]; } }
            public DataColumn SetupTimeConvertedTransColumn { get { return Columns[56]; } }
            public DataColumn SetupTimeInSecondsColumn { get { return Columns[57]; } }
            public DataColumn TeardownGapColumn { get { return Columns[58]; } }
            public DataColumn TeardownGapUoMColumn { get { return Columns[59]; } }
            public DataColumn TeardownTimeConvertedTransColumn { get { return Columns[60]; } }
            public DataColumn TeardownTimeInSecondsColumn { get { return Columns[61]; } }
            public DataColumn TimeBaseColumn { get { return Columns[62]; } }
            public DataColumn TimeUoMTransColumn { get { return Columns[63]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ProductionOrderOperationRow(builder); }
            public ProductionOrderOperationRow NewProductionOrderOperationRow() { return (ProductionOrderOperationRow)NewRow(); }
            public void AddProductionOrderOperationRow(ProductionOrderOperationRow row) { Rows.Add(row); }
        }

        public partial class ProductionOrderOperationRow : BxTypedRow
        {
            public ProductionOrderOperationRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public decimal CompletedQuantity { get { return Get<decimal>(1); } set { SetValue(1, value); } }
            public decimal InHouseRatio { get { return Get<decimal>(5); } set { SetValue(5, value); } }
            public bool IsOutsourced { get { return GetBool(6); } set { SetBool(6, value); } }
            public string MainProductCode { get { return GetString(7); } set { SetValue(7, value); } }
            public string MainProductNameTrans { get { return GetString(8); } set { SetValue(8, value); } }
            public string Name { get { return GetString(9); } set { SetValue(9, value); } }
            public int ProductionOrderDocEntry { get { return Get<int>(11); } set { SetValue(11, value); } }
            public VVOperationLineStateEnum State { get { return (VVOperationLineStateEnum)Get<int>(13); } set { SetValue(13, (int)value); } }
        }

        #endregion

        #region ProductionOrderOperationParameters

        public partial class ProductionOrderOperationParametersDataTable : BxTypedTable<ProductionOrderOperationParametersRow>, BxDALInterfaces.BxIUserTable
        {
            public ProductionOrderOperationParametersDataTable() : base("@BXPPRODUCTIONORDEROPERATIONPARAMETERS")
            {
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPDefaultValue", typeof(decimal));
                AddColumn("U_BXPHasBeenDeleted", typeof(string));
                AddColumn("U_BXPIsDeleted", typeof(string));
                AddColumn("U_BXPMaximumValue", typeof(decimal));
                AddColumn("U_BXPMinimumValue", typeof(decimal));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPNumber", typeof(string));
                AddColumn("U_BXPOperationCode", typeof(string));
                AddColumn("U_BXPPDCState", typeof(int));
                AddColumn("U_BXPPDCStateMandatory", typeof(string));
                AddColumn("U_BXPParameterName", typeof(string));
                AddColumn("U_BXPProductTreeOperationParameterCode", typeof(string));
                AddColumn("U_BXPProductionOrderOperationID", typeof(string));
                AddColumn("U_BXPQualityAssurance", typeof(string));
                AddColumn("U_BXPQualityAssuranceMandatory", typeof(string));
                AddColumn("U_BXPType", typeof(string));
                AddColumn("UoMTrans", typeof(string));
                AddColumn("U_BXPValidValues", typeof(string));
                AddColumn("ValueTypeTrans", typeof(int));
            }
            public DataColumn CodeColumn { get { return Columns[0]; } }
            public DataColumn IsDeletedColumn { get { return Columns[3]; } }
            public DataColumn ProductionOrderOperationIDColumn { get { return Columns[13]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ProductionOrderOperationParametersRow(builder); }
            public ProductionOrderOperationParametersRow NewProductionOrderOperationParametersRow() { return (ProductionOrderOperationParametersRow)NewRow(); }
            public void AddProductionOrderOperationParametersRow(ProductionOrderOperationParametersRow row) { Rows.Add(row); }
        }

        public partial class ProductionOrderOperationParametersRow : BxTypedRow
        {
            public ProductionOrderOperationParametersRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public decimal DefaultValue { get { return Get<decimal>(1); } set { SetValue(1, value); } }
            public bool HasBeenDeleted { get { return GetBool(2); } set { SetBool(2, value); } }
            public bool IsDeleted { get { return GetBool(3); } set { SetBool(3, value); } }
            public decimal MaximumValue { get { return Get<decimal>(4); } set { SetValue(4, value); } }
            public decimal MinimumValue { get { return Get<decimal>(5); } set { SetValue(5, value); } }
            public string Name { get { return GetString(6); } set { SetValue(6, value); } }
            public string Number { get { return GetString(7); } set { SetValue(7, value); } }
            public string OperationCode { get { return GetString(8); } set { SetValue(8, value); } }
            public VVPDCPostingCodeEnum PDCState { get { return (VVPDCPostingCodeEnum)Get<int>(9); } set { SetValue(9, (int)value); } }
            public string PDCStateMandatory { get { return GetString(10); } set { SetValue(10, value); } }
            public string ParameterName { get { return GetString(11); } set { SetValue(11, value); } }
            public string ProductTreeOperationParameterCode { get { return GetString(12); } set { SetValue(12, value); } }
            public string ProductionOrderOperationID { get { return GetString(13); } set { SetValue(13, value); } }
            public string QualityAssurance { get { return GetString(14); } set { SetValue(14, value); } }
            public string QualityAssuranceMandatory { get { return GetString(15); } set { SetValue(15, value); } }
            public string Type { get { return GetString(16); } set { SetValue(16, value); } }
            public string UoMTrans { get { return GetString(17); } set { SetValue(17, value); } }
            public string ValidValues { get { return GetString(18); } set { SetValue(18, value); } }
            public VVOperationParameterValueTypesEnum ValueTypeTrans { get { return (VVOperationParameterValueTypesEnum)Get<int>(19); } set { SetValue(19, (int)value); } }
        }

        #endregion

        #region ProductionOrderOperationResourceRequirements

        public partial class ProductionOrderOperationResourceRequirementsDataTable : BxTypedTable<ProductionOrderOperationResourceRequirementsRow>, BxDALInterfaces.BxIUserTable
        {
            public ProductionOrderOperationResourceRequirementsDataTable() : base("@BXPPRODUCTIONORDEROPERATIONRESOURCEREQUIREMENTS")
            {
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPHasBeenDeleted", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPOperationCode", typeof(string));
                AddColumn("U_BXPProductionOrderOperationID", typeof(string));
                AddColumn("U_BXPResourceType", typeof(int));
                AddColumn("U_BXPAmount", typeof(decimal));
                AddColumn("ConstraintUoMTrans", typeof(string));
                AddColumn("U_BXPFeature", typeof(string));
                AddColumn("FeatureNameTrans", typeof(string));
                AddColumn("U_BXPIsMandatoryResource", typeof(string));
                AddColumn("U_BXPIsNeededForJob", typeof(string));
                AddColumn("U_BXPIsNeededForSetup", typeof(string));
                AddColumn("U_BXPIsNeededForTeardown", typeof(string));
                AddColumn("U_BXPJobConstraintValue", typeof(decimal));
                AddColumn("U_BXPJobTimeInheritType", typeof(int));
                AddColumn("U_BXPJobTimeOffset", typeof(decimal));
                AddColumn("U_BXPJobTimeSnap", typeof(decimal));
                AddColumn("U_BXPJobTimeValue", typeof(decimal));
                AddColumn("PreferredResourceNameTrans", typeof(string));
                AddColumn("U_BXPPreferredWorkCenter", typeof(string));
                AddColumn("U_BXPProductionOrderDocEntry", typeof(int));
                AddColumn("U_BXPProductionOrderDocLine", typeof(int));
                AddColumn("U_BXPProductionOrderDocNum", typeof(int));
                AddColumn("U_BXPSetupConstraintValue", typeof(decimal));
                AddColumn("U_BXPSetupTimeInheritType", typeof(int));
                AddColumn("U_BXPSetupTimeOffset", typeof(decimal));
                AddColumn("U_BXPSetupTimeSnap", typeof(decimal));
                AddColumn("U_BXPSetupTimeValue", typeof(decimal));
                AddColumn("U_BXPTeardownConstraintValue", typeof(decimal));
                AddColumn("U_BXPTeardownTimeInheritType", typeof(int));
                AddColumn("U_BXPTeardownTimeOffset", typeof(decimal));
                AddColumn("U_BXPTeardownTimeSnap", typeof(decimal));
                AddColumn("U_BXPTeardownTimeValue", typeof(decimal));
                AddColumn("TimeUoMTrans", typeof(string));
            }
            public DataColumn CodeColumn { get { return Columns[0]; } }
            public DataColumn OperationCodeColumn { get { return Columns[3]; } }
            public DataColumn ProductionOrderOperationIDColumn { get { return Columns[4]; } }
            public DataColumn ResourceTypeColumn { get { return Columns[5]; } }
            public DataColumn AmountColumn { get { return Columns[6]; } }
            public DataColumn ConstraintUoMTransColumn { get { return Columns[7]; } }
            public DataColumn FeatureColumn { get { return Columns[8]; } }
            public DataColumn FeatureNameTransColumn { get { return Columns[9]; } }
            public DataColumn IsMandatoryResourceColumn { get { return Columns[10]; } }
            public DataColumn IsNeededForJobColumn { get { return Columns[11]; } }
            public DataColumn IsNeededForSetupColumn { get { return Columns[12]; } }
            public DataColumn IsNeededForTeardownColumn { get { return Columns[13]; } }
            public DataColumn JobConstraintValueColumn { get { return Columns[14]; } }
            public DataColumn JobTimeInheritTypeColumn { get { return Columns[15]; } }
            public DataColumn JobTimeOffsetColumn { get { return Columns[16]; } }
            public DataColumn JobTimeSnapColumn { get { return Columns[17]; } }
            public DataColumn JobTimeValueColumn { get { return Columns[18]; } }
            public DataColumn PreferredResourceNameTransColumn { get { return Columns[19]; } }
            public DataColumn PreferredWorkCenterColumn { get { return Columns[20]; } }
            public DataColumn ProductionOrderDocEntryColumn { get { return Columns[21]; } }
            public DataColumn ProductionOrderDocLineColumn { get { return Columns[22]; } }
            public DataColumn ProductionOrderDocNumColumn { get { return Columns[23]; } }
            public DataColumn SetupConstraintValueColumn { get { return Columns[24]; } }
            public DataColumn SetupTimeInheritTypeColumn { get { return Columns[25]; } }
            public DataColumn SetupTimeOffsetColumn { get { return Columns[26]; } }
            public DataColumn SetupTimeSnapColumn { get { return Columns[27]; } }
            public DataColumn SetupTimeValueColumn { get { return Columns[28]; } }
            public DataColumn TeardownConstraintValueColumn { get { return Columns[29]; } }
            public DataColumn TeardownTimeInheritTypeColumn { get { return Columns[30]; } }
            public DataColumn TeardownTimeOffsetColumn { get { return Columns[31]; } }
            public DataColumn TeardownTimeSnapColumn { get { return Columns[32]; } }
            public DataColumn TeardownTimeValueColumn { get { return Columns[33]; } }
            public DataColumn TimeUoMTransColumn { get { return Columns[34]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ProductionOrderOperationResourceRequirementsRow(builder); }
        }

        public partial class ProductionOrderOperationResourceRequirementsRow : BxTypedRow
        {
            public ProductionOrderOperationResourceRequirementsRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public bool HasBeenDeleted { get { return GetBool(1); } set { SetBool(1, value); } }
            public string Name { get { return GetString(2); } set { SetValue(2, value); } }
            public string ProductionOrderOperationID { get { return GetString(4); } set { SetValue(4, value); } }
            public VVOperationResourceTypeEnum ResourceType { get { return (VVOperationResourceTypeEnum)Get<int>(5); } set { SetValue(5, (int)value); } }
        }

        #endregion

        #region ProductionOrderOperationSuppliers

        public partial class ProductionOrderOperationSuppliersDataTable : BxTypedTable<ProductionOrderOperationSuppliersRow>
        {
            public ProductionOrderOperationSuppliersDataTable() : base("@BXPPRODUCTIONORDEROPERATIONSUPPLIERS")
            {
                AddColumn("Code", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPPlannedQuantity", typeof(decimal));
                AddColumn("U_BXPProductionOrderOperationID", typeof(string));
                AddColumn("U_BXPSupplierCode", typeof(string));
                AddColumn("U_BXPSupplierRatio", typeof(decimal));
                AddColumn("U_BXPOperationCode", typeof(string));
                AddColumn("U_BXPProductionOrderDocEntry", typeof(int));
                AddColumn("U_BXPProductionOrderDocNum", typeof(int));
                AddColumn("SupplierNameTrans", typeof(string));
            }
            public DataColumn PlannedQuantityColumn { get { return Columns[2]; } }
            public DataColumn ProductionOrderOperationIDColumn { get { return Columns[3]; } }
            public DataColumn SupplierCodeColumn { get { return Columns[4]; } }
            public DataColumn SupplierRatioColumn { get { return Columns[5]; } }
            public DataColumn OperationCodeColumn { get { return Columns[6]; } }
            public DataColumn ProductionOrderDocEntryColumn { get { return Columns[7]; } }
            public DataColumn ProductionOrderDocNumColumn { get { return Columns[8]; } }
            public DataColumn SupplierNameTransColumn { get { return Columns[9]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ProductionOrderOperationSuppliersRow(builder); }
        }

        public partial class ProductionOrderOperationSuppliersRow : BxTypedRow
        {
            public ProductionOrderOperationSuppliersRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public string Name { get { return GetString(1); } set { SetValue(1, value); } }
            public decimal PlannedQuantity { get { return Get<decimal>(2); } set { SetValue(2, value); } }
            public string ProductionOrderOperationID { get { return GetString(3); } set { SetValue(3, value); } }
            public string SupplierCode { get { return GetString(4); } set { SetValue(4, value); } }
        }

        #endregion

        #region ProductionOrders

        public partial class ProductionOrdersDataTable : BxTypedTable<ProductionOrdersRow>
        {
            public ProductionOrdersDataTable() : base("OWOR")
            {
                AddColumn("U_BXPAllocateBeginDT", typeof(DateTime));
                AddColumn("U_BXPAllocateEndDT", typeof(DateTime));
                AddColumn("U_BXPAlSta", typeof(int));
                AddColumn("U_BXPAllocationStrategy", typeof(int));
                AddColumn("U_BXPBaseQuantity", typeof(decimal));
                AddColumn("U_BXPBeginDate", typeof(DateTime));
                AddColumn("U_BXPBxID", typeof(string));
                AddColumn("U_BXPCompletedOutsourcedQuantity", typeof(decimal));
                AddColumn("CompletedQuantity", typeof(decimal));
                AddColumn("U_BXPCustomCode", typeof(string));
                AddColumn("DocEntry", typeof(int));
                AddColumn("DocNum", typeof(int));
                AddColumn("DueDate", typeof(DateTime));
                AddColumn("U_BXPDueTm", typeof(int));
                AddColumn("U_BXPEarliestBeginDate", typeof(DateTime));
                AddColumn("U_BXPEarliestEndDate", typeof(DateTime));
                AddColumn("U_BXPEndDate", typeof(DateTime));
                AddColumn("U_BXPForceReallocation", typeof(string));
                AddColumn("U_BXPIsAutoRoll", typeof(string));
                AddColumn("U_BXPIsDueAndBeginDatesInvalidated", typeof(string));
                AddColumn("ItemCode", typeof(string));
                AddColumn("ItemNameTrans", typeof(string));
                AddColumn("U_BXPLatestBeginDate", typeof(DateTime));
                AddColumn("U_BXPMTOScenario", typeof(string));
                AddColumn("U_BXPMilestoneType", typeof(string));
                AddColumn("U_BXPOperationGranularity", typeof(decimal));
                AddColumn("OrderDate", typeof(DateTime));
                AddColumn("U_BXPOrderingSequence", typeof(int));
                AddColumn("U_BXPOrderingTeamID", typeof(string));
                AddColumn("OriginNumber", typeof(int));
                AddColumn("U_BXPPreferredBeginDate", typeof(DateTime));
                AddColumn("U_BXPPreferredEndDate", typeof(DateTime));
                AddColumn("RejectedQuantity", typeof(decimal));
                AddColumn("U_BXPRejectedWarehouse", typeof(string));
                AddColumn("Series", typeof(int));
                AddColumn("StartDate", typeof(DateTime));
                AddColumn("Status", typeof(string));
                AddColumn("Warehouse", typeof(string));
                AddColumn("U_BXPMilestoneGroup", typeof(string));
                AddColumn("PlannedQty", typeof(decimal));
                AddColumn("PmxProductionLineTrans", typeof(string));
                AddColumn("PmxStatusTrans", typeof(string));
                AddColumn("Type", typeof(string));
                AddColumn("U_BXPRejectedOutsourcedQuantity", typeof(decimal));
                AddColumn("U_BXPTopOrderDocEntry", typeof(int));
                AddColumn("U_BXPTopOrderDocLine", typeof(int));
                AddColumn("U_BXPTopOrderDocNumber", typeof(string));
                AddColumn("U_BXPTopOrderType", typeof(string));
            }
            public DataColumn AbsoluteEntrySBOColumn { get { return Columns[10]; } }
            public DataColumn AllocationStateColumn { get { return Columns[2]; } }
            public DataColumn AllocationStrategyColumn { get { return Columns[3]; } }
            public DataColumn BaseQuantityColumn { get { return Columns[4]; } }
            public DataColumn BeginDateColumn { get { return Columns[5]; } }
            public DataColumn BxIDColumn { get { return Columns[6]; } }
            public DataColumn CompletedOutsourcedQuantityColumn { get { return Columns[7]; } }
            public DataColumn CompletedQuantitySBOColumn { get { return Columns[8]; } }
            public DataColumn CustomCodeColumn { get { return Columns[9]; } }
            public DataColumn DocEntryColumn { get { return Columns[10]; } }
            public DataColumn DocNumColumn { get { return Columns[11]; } }
            public DataColumn DocumentNumberSBOColumn { get { return Columns[11]; } }
            public DataColumn DueDateColumn { get { return Columns[12]; } }
            public DataColumn DueDateSBOColumn { get { return Columns[12]; } }
            public DataColumn DueTimeColumn { get { return Columns[13]; } }
            public DataColumn EarliestBeginDateColumn { get { return Columns[14]; } }
            public DataColumn EarliestEndDateColumn { get { return Columns[15]; } }
            public DataColumn EndDateColumn { get { return Columns[16]; } }
            public DataColumn ForceReallocationColumn { get { return Columns[17]; } }
            public DataColumn IsAutoRollColumn { get { return Columns[18]; } }
            public DataColumn IsDueAndBeginDatesInvalidatedColumn { get { return Columns[19]; } }
            public DataColumn ItemCodeColumn { get { return Columns[20]; } }
            public DataColumn ItemNameTransColumn { get { return Columns[21]; } }
            public DataColumn ItemNoSBOColumn { get { return Columns[20]; } }
            public DataColumn LatestBeginDateColumn { get { return Columns[22]; } }
            public DataColumn MTOScenarioColumn { get { return Columns[23]; } }
            public DataColumn MilestoneTypeColumn { get { return Columns[24]; } }
            public DataColumn OperationGranularityColumn { get { return Columns[25]; } }
            public DataColumn OrderDateSBOColumn { get { return Columns[26]; } }
            public DataColumn OrderingSequenceColumn { get { return Columns[27]; } }
            public DataColumn OrderingTeamIDColumn { get { return Columns[28]; } }
            public DataColumn OriginNumberSBOColumn { get { return Columns[29]; } }
            public DataColumn PreferredBeginDateColumn { get { return Columns[30]; } }
            public DataColumn PreferredEndDateColumn { get { return Columns[31]; } }
            public DataColumn ProductionOrderStatusSBOColumn { get { return Columns[36]; } }
            public DataColumn RejectedQuantitySBOColumn { get { return Columns[32]; } }
            public DataColumn RejectedWarehouseColumn { get { return Columns[33]; } }
            public DataColumn SeriesSBOColumn { get { return Columns[34]; } }
            public DataColumn StartDateColumn { get { return Columns[35]; } }
            public DataColumn StatusColumn { get { return Columns[36]; } }
            public DataColumn MilestoneGroupColumn { get { return Columns[38]; } }
            public DataColumn PlannedQuantitySBOColumn { get { return Columns[39]; } }
            public DataColumn PmxProductionLineTransColumn { get { return Columns[40]; } }
            public DataColumn PmxStatusTransColumn { get { return Columns[41]; } }
            public DataColumn ProductionOrderTypeSBOColumn { get { return Columns[42]; } }
            public DataColumn RejectedOutsourcedQuantityColumn { get { return Columns[43]; } }
            public DataColumn TopOrderDocEntryColumn { get { return Columns[44]; } }
            public DataColumn TopOrderDocLineColumn { get { return Columns[45]; } }
            public DataColumn TopOrderDocNumberColumn { get { return Columns[46]; } }
            public DataColumn TopOrderTypeColumn { get { return Columns[47]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ProductionOrdersRow(builder); }
            public ProductionOrdersRow NewProductionOrdersRow() { return (ProductionOrdersRow)NewRow(); }
            public void AddProductionOrdersRow(ProductionOrdersRow row) { Rows.Add(row); }
        }

        public partial class ProductionOrdersRow : BxTypedRow
        {
            public ProductionOrdersRow(DataRowBuilder builder) : base(builder) { }
            public int AbsoluteEntrySBO { get { return Get<int>(10); } set { SetValue(10, value); } }
            public DateTime AllocateBeginDT { get { return GetDate(0); } set { SetDate(0, value); } }
            public DateTime AllocateEndDT { get { return GetDate(1); } set { SetDate(1, value); } }
            public decimal CompletedOutsourcedQuantity { get { return Get<decimal>(7); } set { SetValue(7, value); } }
            public string ItemNameTrans { get { return GetString(21); } set { SetValue(21, value); } }
            public string ItemNoSBO { get { return GetString(20); } set { SetValue(20, value); } }
            public string WarehouseSBO { get { return GetString(37); } set { SetValue(37, value); } }
        }

        #endregion

        #region ProductionOrders_Lines

        public partial class ProductionOrders_LinesDataTable : BxTypedTable<ProductionOrders_LinesRow>
        {
            public ProductionOrders_LinesDataTable() : base("WOR1")
            {
                AddColumn("BaseQuantity", typeof(decimal));
                AddColumn("U_BXPBxID", typeof(string));
                AddColumn("U_BXPComment", typeof(string));
                AddColumn("U_BXPCompletedOutsourcedQuantity", typeof(decimal));
                AddColumn("U_BXPCompletedQuantity", typeof(decimal));
                AddColumn("U_BXPConsignationSize", typeof(decimal));
                AddColumn("DistributionRule", typeof(string));
                AddColumn("DocEntry", typeof(int));
                AddColumn("DocNumberTrans", typeof(int));
                AddColumn("U_BXPDrawingPosNumber", typeof(string));
                AddColumn("U_BXPDueDate", typeof(DateTime));
                AddColumn("U_BXPDueTime", typeof(int));
                AddColumn("IssuedQty", typeof(decimal));
                AddColumn("ItemCode", typeof(string));
                AddColumn("ItemNameTrans", typeof(string));
                AddColumn("ItemType", typeof(string));
                AddColumn("LineNum", typeof(int));
                AddColumn("U_BXPManualPlanning", typeof(string));
                AddColumn("U_BXPMilestoneGroup", typeof(string));
                AddColumn("U_BXPMilestoneType", typeof(int));
                AddColumn("U_BXPOperationReference", typeof(string));
                AddColumn("ProductionOrderIssueType", typeof(string));
                AddColumn("U_BXPProfitCenter", typeof(string));
                AddColumn("U_BXPRejectedQuantity", typeof(decimal));
                AddColumn("U_BXPRejectedWarehouse", typeof(string));
                AddColumn("U_BXPRowImage", typeof(string));
                AddColumn("U_BXPRowTy", typeof(int));
                AddColumn("VisOrder", typeof(int));
                AddColumn("Warehouse", typeof(string));
                AddColumn("U_BXPIsProduct", typeof(string));
                AddColumn("PlannedInhouseQuantityTrans", typeof(decimal));
                AddColumn("U_BXPPlannedOutsourcedQuantity", typeof(decimal));
                AddColumn("PlannedQty", typeof(decimal));
                AddColumn("ProductTypeTrans", typeof(int));
                AddColumn("U_BXPRejectedOutsourcedQuantity", typeof(decimal));
            }
            public DataColumn BxIDColumn { get { return Columns[1]; } }
            public DataColumn CommentColumn { get { return Columns[2]; } }
            public DataColumn CompletedOutsourcedQuantityColumn { get { return Columns[3]; } }
            public DataColumn ConsignationSizeColumn { get { return Columns[5]; } }
            public DataColumn DocEntryColumn { get { return Columns[7]; } }
            public DataColumn DocumentAbsoluteEntrySBOColumn { get { return Columns[7]; } }
            public DataColumn DrawingPosNumberColumn { get { return Columns[9]; } }
            public DataColumn DueDateColumn { get { return Columns[10]; } }
            public DataColumn DueTimeColumn { get { return Columns[11]; } }
            public DataColumn IssuedQuantitySBOColumn { get { return Columns[12]; } }
            public DataColumn ItemCodeColumn { get { return Columns[13]; } }
            public DataColumn ItemNoSBOColumn { get { return Columns[13]; } }
            public DataColumn ItemTypeSBOColumn { get { return Columns[15]; } }
            public DataColumn LineNumberSBOColumn { get { return Columns[16]; } }
            public DataColumn ManualPlanningColumn { get { return Columns[17]; } }
            public DataColumn MilestoneGroupColumn { get { return Columns[18]; } }
            public DataColumn MilestoneTypeColumn { get { return Columns[19]; } }
            public DataColumn OperationReferenceColumn { get { return Columns[20]; } }
            public DataColumn ProductionOrderIssueTypeSBOColumn { get { return Columns[21]; } }
            public DataColumn ProfitCenterColumn { get { return Columns[22]; } }
            public DataColumn RejectedWarehouseColumn { get { return Columns[24]; } }
            public DataColumn RowImageColumn { get { return Columns[25]; } }
            public DataColumn RowTypeColumn { get { return Columns[26]; } }
            public DataColumn VisOrderColumn { get { return Columns[27]; } }
            public DataColumn VisualOrderSBOColumn { get { return Columns[27]; } }
            public DataColumn IsProductColumn { get { return Columns[29]; } }
            public DataColumn PlannedInhouseQuantityTransColumn { get { return Columns[30]; } }
            public DataColumn PlannedOutsourcedQuantityColumn { get { return Columns[31]; } }
            public DataColumn PlannedQuantitySBOColumn { get { return Columns[32]; } }
            public DataColumn ProductTypeTransColumn { get { return Columns[33]; } }
            public DataColumn RejectedOutsourcedQuantityColumn { get { return Columns[34]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ProductionOrders_LinesRow(builder); }
            public ProductionOrders_LinesRow NewProductionOrders_LinesRow() { return (ProductionOrders_LinesRow)NewRow(); }
            public void AddProductionOrders_LinesRow(ProductionOrders_LinesRow row) { Rows.Add(row); }
        }

        public partial class ProductionOrders_LinesRow : BxTypedRow
        {
            public ProductionOrders_LinesRow(DataRowBuilder builder) : base(builder) { }
            public decimal BaseQuantitySBO { get { return Get<decimal>(0); } set { SetValue(0, value); } }
            public string BxID { get { return GetString(1); } set { SetValue(1, value); } }
            public decimal CompletedOutsourcedQuantity { get { return Get<decimal>(3); } set { SetValue(3, value); } }
            public decimal CompletedQuantity { get { return Get<decimal>(4); } set { SetValue(4, value); } }
            public string DistributionRuleSBO { get { return GetString(6); } set { SetValue(6, value); } }
            public int DocNumberTrans { get { return Get<int>(8); } set { SetValue(8, value); } }
            public int DocumentAbsoluteEntrySBO { get { return Get<int>(7); } set { SetValue(7, value); } }
            public string ItemNameTrans { get { return GetString(14); } set { SetValue(14, value); } }
            public string ItemNoSBO { get { return GetString(13); } set { SetValue(13, value); } }
            public int LineNumberSBO { get { return Get<int>(16); } set { SetValue(16, value); } }
            public string MilestoneGroup { get { return GetString(18); } set { SetValue(18, value); } }
            public VVMilestoneTypeEnum MilestoneType { get { return (VVMilestoneTypeEnum)Get<int>(19); } set { SetValue(19, (int)value); } }
            public decimal RejectedQuantity { get { return Get<decimal>(23); } set { SetValue(23, value); } }
            public int VisualOrderSBO { get { return Get<int>(27); } set { SetValue(27, value); } }
            public string WarehouseSBO { get { return GetString(28); } set { SetValue(28, value); } }
        }

        #endregion

        #region ProfitCenter

        public partial class ProfitCenterDataTable : BxTypedTable<ProfitCenterRow>
        {
            public ProfitCenterDataTable() : base("OPRC")
            {
                AddColumn("PrcCode", typeof(string));
            }
            public DataColumn PrcCodeColumn { get { return Columns[0]; } }
            public DataColumn PrcCodeSBOColumn { get { return Columns[0]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ProfitCenterRow(builder); }
        }

        public partial class ProfitCenterRow : BxTypedRow
        {
            public ProfitCenterRow(DataRowBuilder builder) : base(builder) { }
        }

        #endregion

        #region PurchaseDeliveryNotes

        public partial class PurchaseDeliveryNotesDataTable : BxTypedTable<PurchaseDeliveryNotesRow>
        {
            public PurchaseDeliveryNotesDataTable() : base("OPDN")
            {
                AddColumn("CardCode", typeof(string));
                AddColumn("DocDate", typeof(DateTime));
                AddColumn("DocDueDate", typeof(DateTime));
                AddColumn("DocEntry", typeof(int));
                AddColumn("DocNum", typeof(int));
            }
            public DataColumn CardCodeSBOColumn { get { return Columns[0]; } }
            public DataColumn DocDateSBOColumn { get { return Columns[1]; } }
            public DataColumn DocDueDateSBOColumn { get { return Columns[2]; } }
            public DataColumn DocEntrySBOColumn { get { return Columns[3]; } }
            public DataColumn DocNumSBOColumn { get { return Columns[4]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PurchaseDeliveryNotesRow(builder); }
        }

        public partial class PurchaseDeliveryNotesRow : BxTypedRow
        {
            public PurchaseDeliveryNotesRow(DataRowBuilder builder) : base(builder) { }
        }

        #endregion

        #region PurchaseDeliveryNotesLines

        public partial class PurchaseDeliveryNotesLinesDataTable : BxTypedTable<PurchaseDeliveryNotesLinesRow>
        {
            public PurchaseDeliveryNotesLinesDataTable() : base("PDN1")
            {
                AddColumn("BaseDocumentType", typeof(int));
                AddColumn("BaseEntry", typeof(int));
                AddColumn("BaseLine", typeof(int));
                AddColumn("DocEntry", typeof(int));
                AddColumn("ItemCode", typeof(string));
                AddColumn("LineNum", typeof(int));
                AddColumn("Price", typeof(decimal));
                AddColumn("Quantity", typeof(decimal));
            }
            public DataColumn BaseDocumentKeySBOColumn { get { return Columns[1]; } }
            public DataColumn BaseDocumentTypeSBOColumn { get { return Columns[0]; } }
            public DataColumn BaseEntryColumn { get { return Columns[1]; } }
            public DataColumn BaseLineColumn { get { return Columns[2]; } }
            public DataColumn DocEntrySBOColumn { get { return Columns[3]; } }
            public DataColumn ItemCodeSBOColumn { get { return Columns[4]; } }
            public DataColumn QuantitySBOColumn { get { return Columns[7]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PurchaseDeliveryNotesLinesRow(builder); }
        }

        public partial class PurchaseDeliveryNotesLinesRow : BxTypedRow
        {
            public PurchaseDeliveryNotesLinesRow(DataRowBuilder builder) : base(builder) { }
            public int BaseDocumentKeySBO { get { return Get<int>(1); } set { SetValue(1, value); } }
            public int BaseDocumentTypeSBO { get { return Get<int>(0); } set { SetValue(0, value); } }
            public int BaseRowSBO { get { return Get<int>(2); } set { SetValue(2, value); } }
            public int DocEntrySBO { get { return Get<int>(3); } set { SetValue(3, value); } }
            public int LineNumSBO { get { return Get<int>(5); } set { SetValue(5, value); } }
            public decimal PriceSBO { get { return Get<decimal>(6); } set { SetValue(6, value); } }
            public decimal QuantitySBO { get { return Get<decimal>(7); } set { SetValue(7, value); } }
        }

        #endregion

        #region PurchaseOrderLineExtension

        public partial class PurchaseOrderLineExtensionDataTable : BxTypedTable<PurchaseOrderLineExtensionRow>, BxDALInterfaces.BxIUserTable
        {
            public PurchaseOrderLineExtensionDataTable() : base("@BXPPURCHASEORDERLINEEXTENSION")
            {
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPItemsPerOutsourcingUoM", typeof(decimal));
                AddColumn("U_BXPMainProductCode", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPOperationCode", typeof(string));
                AddColumn("U_BXPOutsourcingQuantityOnOrder", typeof(decimal));
                AddColumn("U_BXPOutsourcingQuantityReceived", typeof(int));
                AddColumn("U_BXPOutsourcingUoM", typeof(string));
                AddColumn("U_BXPProductionOrderDocEntry", typeof(int));
                AddColumn("U_BXPProductionOrderDocNum", typeof(int));
                AddColumn("U_BXPProductionOrderOperationLineID", typeof(string));
                AddColumn("U_BXPPurchaseOrderDocEntry", typeof(int));
                AddColumn("U_BXPPurchaseOrderDocNum", typeof(int));
                AddColumn("PurchaseOrderDueDateTrans", typeof(DateTime));
                AddColumn("U_BXPPurchaseOrderID", typeof(string));
                AddColumn("U_BXPPurchaseOrderLineNum", typeof(int));
                AddColumn("U_BXPQuantityOnOrder", typeof(decimal));
                AddColumn("U_BXPQuantityReceived", typeof(decimal));
                AddColumn("U_BXPSupplier", typeof(string));
                AddColumn("SupplierNameTrans", typeof(string));
            }
            public DataColumn CodeColumn { get { return Columns[0]; } }
            public DataColumn OperationCodeColumn { get { return Columns[4]; } }
            public DataColumn ProductionOrderDocEntryColumn { get { return Columns[8]; } }
            public DataColumn ProductionOrderOperationLineIDColumn { get { return Columns[10]; } }
            public DataColumn PurchaseOrderDocEntryColumn { get { return Columns[11]; } }
            public DataColumn PurchaseOrderIDColumn { get { return Columns[14]; } }
            public DataColumn SupplierColumn { get { return Columns[18]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PurchaseOrderLineExtensionRow(builder); }
            public PurchaseOrderLineExtensionRow NewPurchaseOrderLineExtensionRow() { return (PurchaseOrderLineExtensionRow)NewRow(); }
            public void AddPurchaseOrderLineExtensionRow(PurchaseOrderLineExtensionRow row) { Rows.Add(row); }
        }

        public partial class PurchaseOrderLineExtensionRow : BxTypedRow
        {
            public PurchaseOrderLineExtensionRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public decimal ItemsPerOutsourcingUoM { get { return Get<decimal>(1); } set { SetValue(1, value); } }
            public string MainProductCode { get { return GetString(2); } set { SetValue(2, value); } }
            public string Name { get { return GetString(3); } set { SetValue(3, value); } }
            public string OperationCode { get { return GetString(4); } set { SetValue(4, value); } }
            public decimal OutsourcingQuantityOnOrder { get { return Get<decimal>(5); } set { SetValue(5, value); } }
            public int OutsourcingQuantityReceived { get { return Get<int>(6); } set { SetValue(6, value); } }
            public string OutsourcingUoM { get { return GetString(7); } set { SetValue(7, value); } }
            public int ProductionOrderDocEntry { get { return Get<int>(8); } set { SetValue(8, value); } }
            public int ProductionOrderDocNum { get { return Get<int>(9); } set { SetValue(9, value); } }
            public string ProductionOrderOperationLineID { get { return GetString(10); } set { SetValue(10, value); } }
            public int PurchaseOrderDocEntry { get { return Get<int>(11); } set { SetValue(11, value); } }
            public int PurchaseOrderDocNum { get { return Get<int>(12); } set { SetValue(12, value); } }
            public DateTime PurchaseOrderDueDateTrans { get { return GetDate(13); } set { SetDate(13, value); } }
            public string PurchaseOrderID { get { return GetString(14); } set { SetValue(14, value); } }
            public int PurchaseOrderLineNum { get { return Get<int>(15); } set { SetValue(15, value); } }
            public decimal QuantityOnOrder { get { return Get<decimal>(16); } set { SetValue(16, value); } }
            public decimal QuantityReceived { get { return Get<decimal>(17); } set { SetValue(17, value); } }
            public string Supplier { get { return GetString(18); } set { SetValue(18, value); } }
            public string SupplierNameTrans { get { return GetString(19); } set { SetValue(19, value); } }
        }

        #endregion

        #region PurchaseOrderLineMaterials

        public partial class PurchaseOrderLineMaterialsDataTable : BxTypedTable<PurchaseOrderLineMaterialsRow>
        {
            public PurchaseOrderLineMaterialsDataTable() : base("@BXPPURCHASEORDERLINEMATERIALS")
            {
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPMaterialCode", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPProductionOrderMaterialLineID", typeof(string));
                AddColumn("U_BXPProductionOrderOperationID", typeof(string));
                AddColumn("U_BXPPurchaseOrderLineExtensionCode", typeof(string));
                AddColumn("U_BXPQuantityDelivered", typeof(decimal));
                AddColumn("U_BXPQuantityPlanned", typeof(decimal));
                AddColumn("U_BXPQuantityTransfered", typeof(decimal));
                AddColumn("U_BXPRowType", typeof(int));
                AddColumn("U_BXPSupplier", typeof(string));
            }
            public DataColumn MaterialCodeColumn { get { return Columns[1]; } }
            public DataColumn ProductionOrderMaterialLineIDColumn { get { return Columns[3]; } }
            public DataColumn ProductionOrderOperationIDColumn { get { return Columns[4]; } }
            public DataColumn PurchaseOrderLineExtensionCodeColumn { get { return Columns[5]; } }
            public DataColumn RowTypeColumn { get { return Columns[9]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PurchaseOrderLineMaterialsRow(builder); }
            public PurchaseOrderLineMaterialsRow NewPurchaseOrderLineMaterialsRow() { return (PurchaseOrderLineMaterialsRow)NewRow(); }
            public void AddPurchaseOrderLineMaterialsRow(PurchaseOrderLineMaterialsRow row) { Rows.Add(row); }
        }

        public partial class PurchaseOrderLineMaterialsRow : BxTypedRow
        {
            public PurchaseOrderLineMaterialsRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public string MaterialCode { get { return GetString(1); } set { SetValue(1, value); } }
            public string Name { get { return GetString(2); } set { SetValue(2, value); } }
            public string ProductionOrderMaterialLineID { get { return GetString(3); } set { SetValue(3, value); } }
            public string ProductionOrderOperationID { get { return GetString(4); } set { SetValue(4, value); } }
            public string PurchaseOrderLineExtensionCode { get { return GetString(5); } set { SetValue(5, value); } }
            public decimal QuantityDelivered { get { return Get<decimal>(6); } set { SetValue(6, value); } }
            public decimal QuantityPlanned { get { return Get<decimal>(7); } set { SetValue(7, value); } }
            public decimal QuantityTransfered { get { return Get<decimal>(8); } set { SetValue(8, value); } }
            public VVBOMRowTypeEnum RowType { get { return (VVBOMRowTypeEnum)Get<int>(9); } set { SetValue(9, (int)value); } }
            public string Supplier { get { return GetString(10); } set { SetValue(10, value); } }
        }

        #endregion

        #region PurchaseOrderLineProducts

        public partial class PurchaseOrderLineProductsDataTable : BxTypedTable<PurchaseOrderLineProductsRow>, BxDALInterfaces.BxIUserTable
        {
            public PurchaseOrderLineProductsDataTable() : base("@BXPPURCHASEORDERLINEPRODUCTS")
            {
                AddColumn("Code", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPProductCode", typeof(string));
                AddColumn("U_BXPProductType", typeof(int));
                AddColumn("U_BXPProductionOrderOperationID", typeof(string));
                AddColumn("U_BXPProductionOrderProductLineID", typeof(string));
                AddColumn("U_BXPPurchaseOrderLineExtensionCode", typeof(string));
                AddColumn("U_BXPQuantityReceived", typeof(decimal));
                AddColumn("U_BXPQuantityToReceive", typeof(decimal));
                AddColumn("U_BXPSupplier", typeof(string));
            }
            public DataColumn CodeColumn { get { return Columns[0]; } }
            public DataColumn ProductTypeColumn { get { return Columns[3]; } }
            public DataColumn ProductionOrderOperationIDColumn { get { return Columns[4]; } }
            public DataColumn ProductionOrderProductLineIDColumn { get { return Columns[5]; } }
            public DataColumn PurchaseOrderLineExtensionCodeColumn { get { return Columns[6]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PurchaseOrderLineProductsRow(builder); }
            public PurchaseOrderLineProductsRow NewPurchaseOrderLineProductsRow() { return (PurchaseOrderLineProductsRow)NewRow(); }
            public void AddPurchaseOrderLineProductsRow(PurchaseOrderLineProductsRow row) { Rows.Add(row); }
        }

        public partial class PurchaseOrderLineProductsRow : BxTypedRow
        {
            public PurchaseOrderLineProductsRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public string Name { get { return GetString(1); } set { SetValue(1, value); } }
            public string ProductCode { get { return GetString(2); } set { SetValue(2, value); } }
            public VVProductTypeEnum ProductType { get { return (VVProductTypeEnum)Get<int>(3); } set { SetValue(3, (int)value); } }
            public string ProductionOrderOperationID { get { return GetString(4); } set { SetValue(4, value); } }
            public string ProductionOrderProductLineID { get { return GetString(5); } set { SetValue(5, value); } }
            public string PurchaseOrderLineExtensionCode { get { return GetString(6); } set { SetValue(6, value); } }
            public decimal QuantityReceived { get { return Get<decimal>(7); } set { SetValue(7, value); } }
            public decimal QuantityToReceive { get { return Get<decimal>(8); } set { SetValue(8, value); } }
            public string Supplier { get { return GetString(9); } set { SetValue(9, value); } }
        }

        #endregion

        #region PurchaseOrders

        public partial class PurchaseOrdersDataTable : BxTypedTable<PurchaseOrdersRow>
        {
            public PurchaseOrdersDataTable() : base("OPOR")
            {
                AddColumn("U_BXPBxID", typeof(string));
                AddColumn("Cancelled", typeof(string));
                AddColumn("CardCode", typeof(string));
                AddColumn("CardName", typeof(string));
                AddColumn("DocEntry", typeof(int));
                AddColumn("DocNum", typeof(int));
                AddColumn("DocStatus", typeof(string));
                AddColumn("Series", typeof(int));
            }
            public DataColumn BxIDColumn { get { return Columns[0]; } }
            public DataColumn CancelledSBOColumn { get { return Columns[1]; } }
            public DataColumn CardCodeSBOColumn { get { return Columns[2]; } }
            public DataColumn DocEntryColumn { get { return Columns[4]; } }
            public DataColumn DocEntrySBOColumn { get { return Columns[4]; } }
            public DataColumn DocNumColumn { get { return Columns[5]; } }
            public DataColumn DocNumSBOColumn { get { return Columns[5]; } }
            public DataColumn DocStatusSBOColumn { get { return Columns[6]; } }
            public DataColumn SeriesSBOColumn { get { return Columns[7]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PurchaseOrdersRow(builder); }
        }

        public partial class PurchaseOrdersRow : BxTypedRow
        {
            public PurchaseOrdersRow(DataRowBuilder builder) : base(builder) { }
            public string BxID { get { return GetString(0); } set { SetValue(0, value); } }
            public string CardCodeSBO { get { return GetString(2); } set { SetValue(2, value); } }
            public string CardNameSBO { get { return GetString(3); } set { SetValue(3, value); } }
            public int DocEntrySBO { get { return Get<int>(4); } set { SetValue(4, value); } }
            public int DocNumSBO { get { return Get<int>(5); } set { SetValue(5, value); } }
        }

        #endregion

        #region PurchaseOrders_Lines

        public partial class PurchaseOrders_LinesDataTable : BxTypedTable<PurchaseOrders_LinesRow>
        {
            public PurchaseOrders_LinesDataTable() : base("POR1")
            {
                AddColumn("BaseDocumentEntry", typeof(int));
                AddColumn("BaseDocumentType", typeof(int));
                AddColumn("U_BXPDeliveryTime", typeof(int));
                AddColumn("DocEntry", typeof(int));
                AddColumn("ItemCode", typeof(string));
                AddColumn("LineNum", typeof(int));
                AddColumn("U_BXPMTOScenario", typeof(string));
                AddColumn("OpenQuantity", typeof(decimal));
                AddColumn("Quantity", typeof(decimal));
                AddColumn("RowDeliveryDate", typeof(DateTime));
                AddColumn("U_BXPTopOrderDocEntry", typeof(int));
                AddColumn("U_BXPTopOrderDocLine", typeof(int));
                AddColumn("U_BXPTopOrderDocNumber", typeof(string));
                AddColumn("U_BXPTopOrderType", typeof(string));
                AddColumn("UnitPrice", typeof(decimal));
                AddColumn("VisualOrder", typeof(int));
            }
            public DataColumn DocEntryColumn { get { return Columns[3]; } }
            public DataColumn DocEntrySBOColumn { get { return Columns[3]; } }
            public DataColumn ItemCodeColumn { get { return Columns[4]; } }
            public DataColumn ItemCodeSBOColumn { get { return Columns[4]; } }
            public DataColumn LineNumSBOColumn { get { return Columns[5]; } }
            public DataColumn MTOScenarioColumn { get { return Columns[6]; } }
            public DataColumn TopOrderDocEntryColumn { get { return Columns[10]; } }
            public DataColumn TopOrderDocLineColumn { get { return Columns[11]; } }
            public DataColumn TopOrderDocNumberColumn { get { return Columns[12]; } }
            public DataColumn TopOrderTypeColumn { get { return Columns[13]; } }
            public DataColumn VisualOrderSBOColumn { get { return Columns[15]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PurchaseOrders_LinesRow(builder); }
        }

        public partial class PurchaseOrders_LinesRow : BxTypedRow
        {
            public PurchaseOrders_LinesRow(DataRowBuilder builder) : base(builder) { }
            public int BaseDocumentEntrySBO { get { return Get<int>(0); } set { SetValue(0, value); } }
            public int BaseDocumentTypeSBO { get { return Get<int>(1); } set { SetValue(1, value); } }
            public BxTime DeliveryTime { get { return GetTime(2); } set { SetTime(2, value); } }
            public int DocEntrySBO { get { return Get<int>(3); } set { SetValue(3, value); } }
            public string ItemCodeSBO { get { return GetString(4); } set { SetValue(4, value); } }
            public int LineNumSBO { get { return Get<int>(5); } set { SetValue(5, value); } }
            public decimal OpenQuantitySBO { get { return Get<decimal>(7); } set { SetValue(7, value); } }
            public decimal QuantitySBO { get { return Get<decimal>(8); } set { SetValue(8, value); } }
            public DateTime RowDeliveryDateSBO { get { return GetDate(9); } set { SetDate(9, value); } }
            public decimal UnitPriceSBO { get { return Get<decimal>(14); } set { SetValue(14, value); } }
        }

        #endregion

        #region PurchaseOrders_TextLines

        public partial class PurchaseOrders_TextLinesDataTable : BxTypedTable<PurchaseOrders_TextLinesRow>
        {
            public PurchaseOrders_TextLinesDataTable() : base("POR10")
            {
                AddColumn("AftLineNum", typeof(int));
                AddColumn("DocEntry", typeof(int));
                AddColumn("LineSeq", typeof(int));
                AddColumn("LineText", typeof(string));
                AddColumn("LineType", typeof(string));
                AddColumn("LogInstanc", typeof(int));
                AddColumn("ObjType", typeof(int));
                AddColumn("OrderNum", typeof(int));
            }
            public DataColumn DocEntryColumn { get { return Columns[1]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PurchaseOrders_TextLinesRow(builder); }
            public PurchaseOrders_TextLinesRow NewPurchaseOrders_TextLinesRow() { return (PurchaseOrders_TextLinesRow)NewRow(); }
            public void AddPurchaseOrders_TextLinesRow(PurchaseOrders_TextLinesRow row) { Rows.Add(row); }
        }

        public partial class PurchaseOrders_TextLinesRow : BxTypedRow
        {
            public PurchaseOrders_TextLinesRow(DataRowBuilder builder) : base(builder) { }
            public int AftLineNumSBO { get { return Get<int>(0); } set { SetValue(0, value); } }
            public int DocEntrySBO { get { return Get<int>(1); } set { SetValue(1, value); } }
            public int LineSeqSBO { get { return Get<int>(2); } set { SetValue(2, value); } }
            public string LineTextSBO { get { return GetString(3); } set { SetValue(3, value); } }
            public string LineTypeSBO { get { return GetString(4); } set { SetValue(4, value); } }
            public int LogInstancSBO { get { return Get<int>(5); } set { SetValue(5, value); } }
            public int ObjTypeSBO { get { return Get<int>(6); } set { SetValue(6, value); } }
            public int OrderNumSBO { get { return Get<int>(7); } set { SetValue(7, value); } }
        }

        #endregion

        #region PurchaseQuotationLineExtension

        public partial class PurchaseQuotationLineExtensionDataTable : BxTypedTable<PurchaseQuotationLineExtensionRow>
        {
            public PurchaseQuotationLineExtensionDataTable() : base("@BXPPURCHASEQUOTATIONLINEEXTENSION")
            {
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPItemsPerOutsourcingUoM", typeof(decimal));
                AddColumn("U_BXPMainProductCode", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPOperationCode", typeof(string));
                AddColumn("U_BXPOutsourcingQuantityQuoted", typeof(decimal));
                AddColumn("U_BXPOutsourcingUoM", typeof(string));
                AddColumn("U_BXPProductionOrderDocEntry", typeof(int));
                AddColumn("U_BXPProductionOrderDocNum", typeof(int));
                AddColumn("U_BXPProductionOrderOperationLineID", typeof(string));
                AddColumn("U_BXPPurchaseQuotationDocEntry", typeof(int));
                AddColumn("U_BXPPurchaseQuotationDocNum", typeof(int));
                AddColumn("U_BXPPurchaseQuotationID", typeof(string));
                AddColumn("U_BXPPurchaseQuotationLineNum", typeof(int));
                AddColumn("U_BXPQuantityQuoted", typeof(decimal));
                AddColumn("U_BXPQuantityReceivedNoOrder", typeof(decimal));
                AddColumn("U_BXPSupplier", typeof(string));
            }
            public DataColumn ProductionOrderOperationLineIDColumn { get { return Columns[9]; } }
            public DataColumn PurchaseQuotationDocEntryColumn { get { return Columns[10]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PurchaseQuotationLineExtensionRow(builder); }
            public PurchaseQuotationLineExtensionRow NewPurchaseQuotationLineExtensionRow() { return (PurchaseQuotationLineExtensionRow)NewRow(); }
            public void AddPurchaseQuotationLineExtensionRow(PurchaseQuotationLineExtensionRow row) { Rows.Add(row); }
        }

        public partial class PurchaseQuotationLineExtensionRow : BxTypedRow
        {
            public PurchaseQuotationLineExtensionRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public decimal ItemsPerOutsourcingUoM { get { return Get<decimal>(1); } set { SetValue(1, value); } }
            public string MainProductCode { get { return GetString(2); } set { SetValue(2, value); } }
            public string Name { get { return GetString(3); } set { SetValue(3, value); } }
            public string OperationCode { get { return GetString(4); } set { SetValue(4, value); } }
            public decimal OutsourcingQuantityQuoted { get { return Get<decimal>(5); } set { SetValue(5, value); } }
            public string OutsourcingUoM { get { return GetString(6); } set { SetValue(6, value); } }
            public int ProductionOrderDocEntry { get { return Get<int>(7); } set { SetValue(7, value); } }
            public int ProductionOrderDocNum { get { return Get<int>(8); } set { SetValue(8, value); } }
            public string ProductionOrderOperationLineID { get { return GetString(9); } set { SetValue(9, value); } }
            public int PurchaseQuotationDocEntry { get { return Get<int>(10); } set { SetValue(10, value); } }
            public int PurchaseQuotationDocNum { get { return Get<int>(11); } set { SetValue(11, value); } }
            public string PurchaseQuotationID { get { return GetString(12); } set { SetValue(12, value); } }
            public int PurchaseQuotationLineNum { get { return Get<int>(13); } set { SetValue(13, value); } }
            public decimal QuantityQuoted { get { return Get<decimal>(14); } set { SetValue(14, value); } }
            public decimal QuantityReceivedNoOrder { get { return Get<decimal>(15); } set { SetValue(15, value); } }
            public string Supplier { get { return GetString(16); } set { SetValue(16, value); } }
        }

        #endregion

        #region PurchaseQuotationLineMaterials

        public partial class PurchaseQuotationLineMaterialsDataTable : BxTypedTable<PurchaseQuotationLineMaterialsRow>
        {
            public PurchaseQuotationLineMaterialsDataTable() : base("@BXPPURCHASEQUOTATIONLINEMATERIALS")
            {
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPMaterialCode", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPProductionOrderMaterialLineID", typeof(string));
                AddColumn("U_BXPProductionOrderOperationID", typeof(string));
                AddColumn("U_BXPPurchaseQuotationLineExtensionCode", typeof(string));
                AddColumn("U_BXPQuantityDelivered", typeof(decimal));
                AddColumn("U_BXPQuantityPlanned", typeof(decimal));
                AddColumn("U_BXPRowType", typeof(int));
                AddColumn("U_BXPSupplier", typeof(string));
            }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PurchaseQuotationLineMaterialsRow(builder); }
            public PurchaseQuotationLineMaterialsRow NewPurchaseQuotationLineMaterialsRow() { return (PurchaseQuotationLineMaterialsRow)NewRow(); }
            public void AddPurchaseQuotationLineMaterialsRow(PurchaseQuotationLineMaterialsRow row) { Rows.Add(row); }
        }

        public partial class PurchaseQuotationLineMaterialsRow : BxTypedRow
        {
            public PurchaseQuotationLineMaterialsRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public string MaterialCode { get { return GetString(1); } set { SetValue(1, value); } }
            public string Name { get { return GetString(2); } set { SetValue(2, value); } }
            public string ProductionOrderMaterialLineID { get { return GetString(3); } set { SetValue(3, value); } }
            public string ProductionOrderOperationID { get { return GetString(4); } set { SetValue(4, value); } }
            public string PurchaseQuotationLineExtensionCode { get { return GetString(5); } set { SetValue(5, value); } }
            public decimal QuantityDelivered { get { return Get<decimal>(6); } set { SetValue(6, value); } }
            public decimal QuantityPlanned { get { return Get<decimal>(7); } set { SetValue(7, value); } }
            public VVBOMRowTypeEnum RowType { get { return (VVBOMRowTypeEnum)Get<int>(8); } set { SetValue(8, (int)value); } }
            public string Supplier { get { return GetString(9); } set { SetValue(9, value); } }
        }

        #endregion

        #region PurchaseQuotationLineProducts

        public partial class PurchaseQuotationLineProductsDataTable : BxTypedTable<PurchaseQuotationLineProductsRow>
        {
            public PurchaseQuotationLineProductsDataTable() : base("@BXPPURCHASEQUOTATIONLINEPRODUCTS")
            {
                AddColumn("Code", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPProductCode", typeof(string));
                AddColumn("U_BXPProductType", typeof(int));
                AddColumn("U_BXPProductionOrderOperationID", typeof(string));
                AddColumn("U_BXPProductionOrderProductLineID", typeof(string));
                AddColumn("U_BXPPurchaseQuotationLineExtensionCode", typeof(string));
                AddColumn("U_BXPQuantityReceived", typeof(decimal));
                AddColumn("U_BXPQuantityToReceive", typeof(decimal));
                AddColumn("U_BXPSupplier", typeof(string));
            }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PurchaseQuotationLineProductsRow(builder); }
            public PurchaseQuotationLineProductsRow NewPurchaseQuotationLineProductsRow() { return (PurchaseQuotationLineProductsRow)NewRow(); }
            public void AddPurchaseQuotationLineProductsRow(PurchaseQuotationLineProductsRow row) { Rows.Add(row); }
        }

        public partial class PurchaseQuotationLineProductsRow : BxTypedRow
        {
            public PurchaseQuotationLineProductsRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public string Name { get { return GetString(1); } set { SetValue(1, value); } }
            public string ProductCode { get { return GetString(2); } set { SetValue(2, value); } }
            public VVProductTypeEnum ProductType { get { return (VVProductTypeEnum)Get<int>(3); } set { SetValue(3, (int)value); } }
            public string ProductionOrderOperationID { get { return GetString(4); } set { SetValue(4, value); } }
            public string ProductionOrderProductLineID { get { return GetString(5); } set { SetValue(5, value); } }
            public string PurchaseQuotationLineExtensionCode { get { return GetString(6); } set { SetValue(6, value); } }
            public decimal QuantityReceived { get { return Get<decimal>(7); } set { SetValue(7, value); } }
            public decimal QuantityToReceive { get { return Get<decimal>(8); } set { SetValue(8, value); } }
            public string Supplier { get { return GetString(9); } set { SetValue(9, value); } }
        }

        #endregion

        #region PurchaseQuotations

        public partial class PurchaseQuotationsDataTable : BxTypedTable<PurchaseQuotationsRow>
        {
            public PurchaseQuotationsDataTable() : base("OPQT")
            {
                AddColumn("U_BXPBxID", typeof(string));
                AddColumn("DocEntry", typeof(int));
                AddColumn("DocNum", typeof(int));
            }
            public DataColumn BxIDColumn { get { return Columns[0]; } }
            public DataColumn DocEntryColumn { get { return Columns[1]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PurchaseQuotationsRow(builder); }
        }

        public partial class PurchaseQuotationsRow : BxTypedRow
        {
            public PurchaseQuotationsRow(DataRowBuilder builder) : base(builder) { }
            public string BxID { get { return GetString(0); } set { SetValue(0, value); } }
            public int DocEntrySBO { get { return Get<int>(1); } set { SetValue(1, value); } }
            public int DocNumSBO { get { return Get<int>(2); } set { SetValue(2, value); } }
        }

        #endregion

        #region PurchaseQuotations_Lines

        public partial class PurchaseQuotations_LinesDataTable : BxTypedTable<PurchaseQuotations_LinesRow>
        {
            public PurchaseQuotations_LinesDataTable() : base("PQT1")
            {
                AddColumn("DocEntry", typeof(int));
                AddColumn("ItemCode", typeof(string));
                AddColumn("LineNum", typeof(int));
                AddColumn("Quantity", typeof(decimal));
            }
            public DataColumn DocEntryColumn { get { return Columns[0]; } }
            public DataColumn ItemCodeColumn { get { return Columns[1]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PurchaseQuotations_LinesRow(builder); }
        }

        public partial class PurchaseQuotations_LinesRow : BxTypedRow
        {
            public PurchaseQuotations_LinesRow(DataRowBuilder builder) : base(builder) { }
            public int LineNumSBO { get { return Get<int>(2); } set { SetValue(2, value); } }
            public decimal QuantitySBO { get { return Get<decimal>(3); } set { SetValue(3, value); } }
        }

        #endregion

        #region PurchaseQuotations_TextLines

        public partial class PurchaseQuotations_TextLinesDataTable : BxTypedTable<PurchaseQuotations_TextLinesRow>
        {
            public PurchaseQuotations_TextLinesDataTable() : base("PQT10")
            {
                AddColumn("AftLineNum", typeof(int));
                AddColumn("DocEntry", typeof(int));
                AddColumn("LineSeq", typeof(int));
                AddColumn("LineText", typeof(string));
                AddColumn("LineType", typeof(string));
                AddColumn("LogInstanc", typeof(int));
                AddColumn("ObjType", typeof(int));
                AddColumn("OrderNum", typeof(int));
            }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PurchaseQuotations_TextLinesRow(builder); }
            public PurchaseQuotations_TextLinesRow NewPurchaseQuotations_TextLinesRow() { return (PurchaseQuotations_TextLinesRow)NewRow(); }
            public void AddPurchaseQuotations_TextLinesRow(PurchaseQuotations_TextLinesRow row) { Rows.Add(row); }
        }

        public partial class PurchaseQuotations_TextLinesRow : BxTypedRow
        {
            public PurchaseQuotations_TextLinesRow(DataRowBuilder builder) : base(builder) { }
            public int AftLineNumSBO { get { return Get<int>(0); } set { SetValue(0, value); } }
            public int DocEntrySBO { get { return Get<int>(1); } set { SetValue(1, value); } }
            public int LineSeqSBO { get { return Get<int>(2); } set { SetValue(2, value); } }
            public string LineTextSBO { get { return GetString(3); } set { SetValue(3, value); } }
            public string LineTypeSBO { get { return GetString(4); } set { SetValue(4, value); } }
            public int LogInstancSBO { get { return Get<int>(5); } set { SetValue(5, value); } }
            public int ObjTypeSBO { get { return Get<int>(6); } set { SetValue(6, value); } }
            public int OrderNumSBO { get { return Get<int>(7); } set { SetValue(7, value); } }
        }

        #endregion

        #region PurchaseRequests

        public partial class PurchaseRequestsDataTable : BxTypedTable<PurchaseRequestsRow>
        {
            public PurchaseRequestsDataTable() : base("OPRQ")
            {
                AddColumn("DocEntry", typeof(int));
            }
            public DataColumn DocEntryColumn { get { return Columns[0]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new PurchaseRequestsRow(builder); }
        }

        public partial class PurchaseRequestsRow : BxTypedRow
        {
            public PurchaseRequestsRow(DataRowBuilder builder) : base(builder) { }
        }

        #endregion

        #region QualityAssuranceJournal

        public partial class QualityAssuranceJournalDataTable : BxTypedTable<QualityAssuranceJournalRow>
        {
            public QualityAssuranceJournalDataTable() : base("@BXPQUALITYASSURANCEJOURNAL")
            {
                AddColumn("U_BXPAllocationCode", typeof(string));
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPDate", typeof(DateTime));
                AddColumn("U_BXPDeliveryDocEntry", typeof(int));
                AddColumn("U_BXPEmployeeID", typeof(int));
                AddColumn("U_BXPInspectedQuantity", typeof(decimal));
                AddColumn("U_BXPInspectorID", typeof(int));
                AddColumn("U_BXPJournalRowType", typeof(int));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPOperationCode", typeof(string));
                AddColumn("U_BXPPDCState", typeof(int));
                AddColumn("U_BXPParameterName", typeof(string));
                AddColumn("U_BXPParameterValue", typeof(decimal));
                AddColumn("U_BXPProdOrderOperParameterCode", typeof(string));
                AddColumn("U_BXPProductionOrderOperationID", typeof(string));
                AddColumn("U_BXPQAJournalHeadCode", typeof(string));
                AddColumn("U_BXPQualityCode", typeof(string));
                AddColumn("U_BXPTime", typeof(int));
                AddColumn("U_BXPWorkCenterCode", typeof(string));
            }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new QualityAssuranceJournalRow(builder); }
            public QualityAssuranceJournalRow NewQualityAssuranceJournalRow() { return (QualityAssuranceJournalRow)NewRow(); }
            public void AddQualityAssuranceJournalRow(QualityAssuranceJournalRow row) { Rows.Add(row); }
        }

        public partial class QualityAssuranceJournalRow : BxTypedRow
        {
            public QualityAssuranceJournalRow(DataRowBuilder builder) : base(builder) { }
            public string AllocationCode { get { return GetString(0); } set { SetValue(0, value); } }
            public string Code { get { return GetString(1); } set { SetValue(1, value); } }
            public DateTime Date { get { return GetDate(2); } set { SetDate(2, value); } }
            public int DeliveryDocEntry { get { return Get<int>(3); } set { SetValue(3, value); } }
            public int EmployeeID { get { return Get<int>(4); } set { SetValue(4, value); } }
            public decimal InspectedQuantity { get { return Get<decimal>(5); } set { SetValue(5, value); } }
            public int InspectorID { get { return Get<int>(6); } set { SetValue(6, value); } }
            public VVQAJournalRowTypeEnum JournalRowType { get { return (VVQAJournalRowTypeEnum)Get<int>(7); } set { SetValue(7, (int)value); } }
            public string Name { get { return GetString(8); } set { SetValue(8, value); } }
            public string OperationCode { get { return GetString(9); } set { SetValue(9, value); } }
            public VVPDCPostingCodeEnum PDCState { get { return (VVPDCPostingCodeEnum)Get<int>(10); } set { SetValue(10, (int)value); } }
            public string ParameterName { get { return GetString(11); } set { SetValue(11, value); } }
            public decimal ParameterValue { get { return Get<decimal>(12); } set { SetValue(12, value); } }
            public string ProdOrderOperParameterCode { get { return GetString(13); } set { SetValue(13, value); } }
            public string ProductionOrderOperationID { get { return GetString(14); } set { SetValue(14, value); } }
            public string QAJournalHeadCode { get { return GetString(15); } set { SetValue(15, value); } }
            public VVQualityCodeEnum QualityCode { get { return VVQualityCode.ToEnum(GetString(16)); } set { SetValue(16, VVQualityCode.ToString(value)); } }
            public BxTime Time { get { return GetTime(17); } set { SetTime(17, value); } }
            public string WorkCenterCode { get { return GetString(18); } set { SetValue(18, value); } }
        }

        #endregion

        #region QualityAssuranceJournalHead

        public partial class QualityAssuranceJournalHeadDataTable : BxTypedTable<QualityAssuranceJournalHeadRow>
        {
            public QualityAssuranceJournalHeadDataTable() : base("@BXPQAPARAMSJHEAD")
            {
                AddColumn("U_BXPAllocationCode", typeof(string));
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPDate", typeof(DateTime));
                AddColumn("U_BXPDeliveryDocEntry", typeof(int));
                AddColumn("U_BXPEmployeeID", typeof(int));
                AddColumn("U_BXPInQty", typeof(decimal));
                AddColumn("U_BXPInspectorID", typeof(int));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPPDCState", typeof(int));
                AddColumn("U_BXPPrOOI", typeof(string));
                AddColumn("U_BXPQuaCd", typeof(string));
                AddColumn("U_BXPTime", typeof(int));
                AddColumn("U_BXPWorkCenterCode", typeof(string));
            }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new QualityAssuranceJournalHeadRow(builder); }
            public QualityAssuranceJournalHeadRow NewQualityAssuranceJournalHeadRow() { return (QualityAssuranceJournalHeadRow)NewRow(); }
            public void AddQualityAssuranceJournalHeadRow(QualityAssuranceJournalHeadRow row) { Rows.Add(row); }
        }

        public partial class QualityAssuranceJournalHeadRow : BxTypedRow
        {
            public QualityAssuranceJournalHeadRow(DataRowBuilder builder) : base(builder) { }
            public string AllocationCode { get { return GetString(0); } set { SetValue(0, value); } }
            public string Code { get { return GetString(1); } set { SetValue(1, value); } }
            public DateTime Date { get { return GetDate(2); } set { SetDate(2, value); } }
            public int DeliveryDocEntry { get { return Get<int>(3); } set { SetValue(3, value); } }
            public int EmployeeID { get { return Get<int>(4); } set { SetValue(4, value); } }
            public decimal InspectedQuantity { get { return Get<decimal>(5); } set { SetValue(5, value); } }
            public int InspectorID { get { return Get<int>(6); } set { SetValue(6, value); } }
            public string Name { get { return GetString(7); } set { SetValue(7, value); } }
            public VVPDCPostingCodeEnum PDCState { get { return (VVPDCPostingCodeEnum)Get<int>(8); } set { SetValue(8, (int)value); } }
            public string ProductionOrderOperationID { get { return GetString(9); } set { SetValue(9, value); } }
            public VVQualityCodeEnum QualityCode { get { return VVQualityCode.ToEnum(GetString(10)); } set { SetValue(10, VVQualityCode.ToString(value)); } }
            public BxTime Time { get { return GetTime(11); } set { SetTime(11, value); } }
            public string WorkCenterCode { get { return GetString(12); } set { SetValue(12, value); } }
        }

        #endregion

        #region ReasonCodes

        public partial class ReasonCodesDataTable : BxTypedTable<ReasonCodesRow>, BxDALInterfaces.BxIUserTable
        {
            public ReasonCodesDataTable() : base("@BXPREASONCODES")
            {
                AddColumn("Code", typeof(string));
                AddColumn("Name", typeof(string));
            }
            public DataColumn CodeColumn { get { return Columns[0]; } }
            public DataColumn NameColumn { get { return Columns[1]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ReasonCodesRow(builder); }
            public ReasonCodesRow NewReasonCodesRow() { return (ReasonCodesRow)NewRow(); }
        }

        public partial class ReasonCodesRow : BxTypedRow
        {
            public ReasonCodesRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public string Name { get { return GetString(1); } set { SetValue(1, value); } }
        }

        #endregion

        #region ReceiptFromProductionLineRequest

        public partial class ReceiptFromProductionLineRequestDataTable : BxTypedTable<ReceiptFromProductionLineRequestRow>
        {
            public ReceiptFromProductionLineRequestDataTable() : base("ReceiptFromProductionLineRequest")
            {
                AddColumn("AccountCodeTrans", typeof(string));
                AddColumn("BinLocationTrans", typeof(int));
                AddColumn("Code", typeof(string));
                AddColumn("CostingCodeTrans", typeof(string));
                AddColumn("IsFromOutsourcingTrans", typeof(string));
                AddColumn("IsPmxTransactionTrans", typeof(string));
                AddColumn("IssueMethodTrans", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("PmxBatch2Trans", typeof(string));
                AddColumn("PmxBatchTrans", typeof(string));
                AddColumn("PmxBestBeforeDateTrans", typeof(string));
                AddColumn("PmxLUIDTrans", typeof(string));
                AddColumn("PmxQualityStatusCodeTrans", typeof(string));
                AddColumn("PmxQuantityTrans", typeof(string));
                AddColumn("PmxSSCCTrans", typeof(string));
                AddColumn("PmxStorageLocationCodeTrans", typeof(string));
                AddColumn("ProductCodeTrans", typeof(string));
                AddColumn("ProductionOrderDocEntryTrans", typeof(int));
                AddColumn("ProductionOrderDocLineTrans", typeof(int));
                AddColumn("ProductionOrderProductLineIDTrans", typeof(string));
                AddColumn("PurchaseOrderLineProductCodeTrans", typeof(string));
                AddColumn("QuantityTrans", typeof(decimal));
                AddColumn("RejectedTrans", typeof(string));
                AddColumn("UnitPriceTrans", typeof(decimal));
                AddColumn("WarehouseCodeTrans", typeof(string));
            }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ReceiptFromProductionLineRequestRow(builder); }
            public ReceiptFromProductionLineRequestRow NewReceiptFromProductionLineRequestRow() { return (ReceiptFromProductionLineRequestRow)NewRow(); }
            public void AddReceiptFromProductionLineRequestRow(ReceiptFromProductionLineRequestRow row) { Rows.Add(row); }
        }

        public partial class ReceiptFromProductionLineRequestRow : BxTypedRow
        {
            public ReceiptFromProductionLineRequestRow(DataRowBuilder builder) : base(builder) { }
            public string AccountCodeTrans { get { return GetString(0); } set { SetValue(0, value); } }
            public int BinLocationTrans { get { return Get<int>(1); } set { SetValue(1, value); } }
            public string Code { get { return GetString(2); } set { SetValue(2, value); } }
            public string CostingCodeTrans { get { return GetString(3); } set { SetValue(3, value); } }
            public bool IsFromOutsourcingTrans { get { return GetBool(4); } set { SetBool(4, value); } }
            public bool IsPmxTransactionTrans { get { return GetBool(5); } set { SetBool(5, value); } }
            public VVIssueMethodEnum IssueMethodTrans { get { return VVIssueMethod.ToEnum(GetString(6)); } set { SetValue(6, VVIssueMethod.ToString(value)); } }
            public string Name { get { return GetString(7); } set { SetValue(7, value); } }
            public string PmxBatch2Trans { get { return GetString(8); } set { SetValue(8, value); } }
            public string PmxBatchTrans { get { return GetString(9); } set { SetValue(9, value); } }
            public string PmxBestBeforeDateTrans { get { return GetString(10); } set { SetValue(10, value); } }
            public string PmxLUIDTrans { get { return GetString(11); } set { SetValue(11, value); } }
            public string PmxQualityStatusCodeTrans { get { return GetString(12); } set { SetValue(12, value); } }
            public string PmxQuantityTrans { get { return GetString(13); } set { SetValue(13, value); } }
            public string PmxSSCCTrans { get { return GetString(14); } set { SetValue(14, value); } }
            public string PmxStorageLocationCodeTrans { get { return GetString(15); } set { SetValue(15, value); } }
            public string ProductCodeTrans { get { return GetString(16); } set { SetValue(16, value); } }
            public int ProductionOrderDocEntryTrans { get { return Get<int>(17); } set { SetValue(17, value); } }
            public int ProductionOrderDocLineTrans { get { return Get<int>(18); } set { SetValue(18, value); } }
            public string ProductionOrderProductLineIDTrans { get { return GetString(19); } set { SetValue(19, value); } }
            public string PurchaseOrderLineProductCodeTrans { get { return GetString(20); } set { SetValue(20, value); } }
            public decimal QuantityTrans { get { return Get<decimal>(21); } set { SetValue(21, value); } }
            public bool RejectedTrans { get { return GetBool(22); } set { SetBool(22, value); } }
            public decimal UnitPriceTrans { get { return Get<decimal>(23); } set { SetValue(23, value); } }
            public string WarehouseCodeTrans { get { return GetString(24); } set { SetValue(24, value); } }
        }

        #endregion

        #region Recipe

        public partial class RecipeDataTable : BxTypedTable<RecipeRow>, BxDALInterfaces.BxIUserTable
        {
            public RecipeDataTable() : base("@BXPRECIPE")
            {
                AddColumn("Code", typeof(string));
                AddColumn("InventoryUoMTrans", typeof(string));
                AddColumn("U_BXPItemCode", typeof(string));
                AddColumn("ItemNameTrans", typeof(string));
                AddColumn("U_BXPOrderMultipleInProdUoM", typeof(decimal));
                AddColumn("U_BXPQuantity", typeof(decimal));
                AddColumn("U_BXPRecipeQuantityMode", typeof(int));
                AddColumn("U_BXPReleaseDate", typeof(DateTime));
                AddColumn("U_BXPReleaseTime", typeof(int));
                AddColumn("U_BXPReleased", typeof(string));
                AddColumn("U_BXPTechnologyLoss", typeof(decimal));
                AddColumn("U_BXPVersion", typeof(int));
            }
            public DataColumn CodeColumn { get { return Columns[0]; } }
            public DataColumn ItemCodeColumn { get { return Columns[2]; } }
            public DataColumn ReleasedColumn { get { return Columns[9]; } }
            public DataColumn VersionColumn { get { return Columns[11]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new RecipeRow(builder); }
            public void RemoveRecipeRow(RecipeRow row) { Rows.Remove(row); }
        }

        public partial class RecipeRow : BxTypedRow
        {
            public RecipeRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public string InventoryUoMTrans { get { return GetString(1); } set { SetValue(1, value); } }
            public string ItemCode { get { return GetString(2); } set { SetValue(2, value); } }
            public string ItemNameTrans { get { return GetString(3); } set { SetValue(3, value); } }
            public decimal OrderMultipleInProdUoM { get { return Get<decimal>(4); } set { SetValue(4, value); } }
            public decimal Quantity { get { return Get<decimal>(5); } set { SetValue(5, value); } }
            public int RecipeQuantityMode { get { return Get<int>(6); } set { SetValue(6, value); } }
            public DateTime ReleaseDate { get { return GetDate(7); } set { SetDate(7, value); } }
            public BxTime ReleaseTime { get { return GetTime(8); } set { SetTime(8, value); } }
            public bool Released { get { return GetBool(9); } set { SetBool(9, value); } }
            public decimal TechnologyLoss { get { return Get<decimal>(10); } set { SetValue(10, value); } }
            public int Version { get { return Get<int>(11); } set { SetValue(11, value); } }
        }

        #endregion

        #region RecipeLines

        public partial class RecipeLinesDataTable : BxTypedTable<RecipeLinesRow>
        {
            public RecipeLinesDataTable() : base("@BXPRECIPELINES")
            {
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPConsignationSize", typeof(decimal));
                AddColumn("U_BXPFatherCode", typeof(string));
                AddColumn("U_BXPItemCode", typeof(string));
                AddColumn("U_BXPPackageCode", typeof(string));
                AddColumn("U_BXPQuantity", typeof(decimal));
                AddColumn("U_BXPRowType", typeof(int));
                AddColumn("U_BXPVisualOrder", typeof(int));
                AddColumn("ItemNameTrans", typeof(string));
                AddColumn("InventoryUoMTrans", typeof(string));
            }
            public DataColumn FatherCodeColumn { get { return Columns[2]; } }
            public DataColumn VisualOrderColumn { get { return Columns[7]; } }
            public DataColumn ItemNameTransColumn { get { return Columns[8]; } }
            public DataColumn InventoryUoMTransColumn { get { return Columns[9]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new RecipeLinesRow(builder); }
            public RecipeLinesRow NewRecipeLinesRow() { return (RecipeLinesRow)NewRow(); }
            public void AddRecipeLinesRow(RecipeLinesRow row) { Rows.Add(row); }
        }

        public partial class RecipeLinesRow : BxTypedRow
        {
            public RecipeLinesRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public decimal ConsignationSize { get { return Get<decimal>(1); } set { SetValue(1, value); } }
            public string ItemCode { get { return GetString(3); } set { SetValue(3, value); } }
            public string PackageCode { get { return GetString(4); } set { SetValue(4, value); } }
            public decimal Quantity { get { return Get<decimal>(5); } set { SetValue(5, value); } }
            public VVBOMRowTypeEnum RowType { get { return (VVBOMRowTypeEnum)Get<int>(6); } set { SetValue(6, (int)value); } }
            public string ItemNameTrans { get { return GetString(8); } set { SetValue(8, value); } }
            public string InventoryUoMTrans { get { return GetString(9); } set { SetValue(9, value); } }
        }

        #endregion

        #region ResourceAllocation

        public partial class ResourceAllocationDataTable : BxTypedTable<ResourceAllocationRow>, BxDALInterfaces.BxIUserTable
        {
            public ResourceAllocationDataTable() : base("@BXPRESALLOCATION")
            {
                AddColumn("U_BXPAlTyp", typeof(int));
                AddColumn("U_BXPBookedCompletedQuantity", typeof(decimal));
                AddColumn("U_BXPBookedJob", typeof(decimal));
                AddColumn("U_BXPBookedRejectedQuantity", typeof(decimal));
                AddColumn("U_BXPBookedSetup", typeof(decimal));
                AddColumn("U_BXPBookedTeardown", typeof(decimal));
                AddColumn("Code", typeof(string));
                AddColumn("ConflictingAllocIDTrans", typeof(string));
                AddColumn("ConflictingDateFromTrans", typeof(DateTime));
                AddColumn("ConflictingDateToTrans", typeof(DateTime));
                AddColumn("ConflictingDocEntryTrans", typeof(int));
                AddColumn("ConflictingDocNumberTrans", typeof(int));
                AddColumn("ConflictingIsManualTrans", typeof(string));
                AddColumn("ConflictingProdOpIDTrans", typeof(string));
                AddColumn("ConflictingReasonCodeTrans", typeof(string));
                AddColumn("ConflictingReasonNameTrans", typeof(string));
                AddColumn("ConflictingTimeFromTrans", typeof(int));
                AddColumn("ConflictingTimeToTrans", typeof(int));
                AddColumn("U_BXPConstraintCode", typeof(string));
                AddColumn("ConstraintNameTrans", typeof(string));
                AddColumn("U_BXPDateFrom", typeof(DateTime));
                AddColumn("U_BXPDateTo", typeof(DateTime));
                AddColumn("EmpResourceNameTrans", typeof(string));
                AddColumn("U_BXPEmployeeResCode", typeof(string));
                AddColumn("U_BXPIsHeader", typeof(string));
                AddColumn("U_BXPIsManual", typeof(string));
                AddColumn("MainProductCodeTrans", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("OperationCodeTrans", typeof(string));
                AddColumn("OperationNameTrans", typeof(string));
                AddColumn("U_BXPOperationState", typeof(int));
                AddColumn("U_BXPPlannedJob", typeof(decimal));
                AddColumn("U_BXPPlannedQuantity", typeof(decimal));
                AddColumn("U_BXPPlannedSetup", typeof(decimal));
                AddColumn("U_BXPPlannedTeardown", typeof(decimal));
                AddColumn("U_BXPPrODE", typeof(int));
                AddColumn("U_BXPProductionOrderDocLineID", typeof(int));
                AddColumn("U_BXPProductionOrderDocNum", typeof(int));
                AddColumn("U_BXPProductionOrderOperationID", typeof(string));
                AddColumn("U_BXPReasonCode", typeof(string));
                AddColumn("ReasonNameTrans", typeof(string));
                AddColumn("U_BXPRequirementCode", typeof(string));
                AddColumn("U_BXPResourceType", typeof(int));
                AddColumn("U_BXPTimeFrom", typeof(int));
                AddColumn("U_BXPTimeTo", typeof(int));
                AddColumn("TimeUoMTrans", typeof(string));
                AddColumn("U_BXPToolCode", typeof(string));
                AddColumn("ToolNameTrans", typeof(string));
                AddColumn("U_BXPWorkCenterCode", typeof(string));
                AddColumn("WorkCenterNameTrans", typeof(string));
                AddColumn("U_BXPAmount", typeof(decimal));
            }
            public DataColumn AllocationTypeColumn { get { return Columns[0]; } }
            public DataColumn CodeColumn { get { return Columns[6]; } }
            public DataColumn ConflictingAllocIDTransColumn { get { return Columns[7]; } }
            public DataColumn ConflictingDateFromTransColumn { get { return Columns[8]; } }
            public DataColumn ConflictingDateToTransColumn { get { return Columns[9]; } }
            public DataColumn ConflictingDocEntryTransColumn { get { return Columns[10]; } }
            public DataColumn ConflictingDocNumberTransColumn { get { return Columns[11]; } }
            public DataColumn ConflictingIsManualTransColumn { get { return Columns[12]; } }
            public DataColumn ConflictingProdOpIDTransColumn { get { return Columns[13]; } }
            public DataColumn ConflictingReasonCodeTransColumn { get { return Columns[14]; } }
            public DataColumn ConflictingTimeFromTransColumn { get { return Columns[16]; } }
            public DataColumn ConflictingTimeToTransColumn { get { return Columns[17]; } }
            public DataColumn ConstraintCodeColumn { get { return Columns[18]; } }
            public DataColumn DateFromColumn { get { return Columns[20]; } }
            public DataColumn DateToColumn { get { return Columns[21]; } }
            public DataColumn EmployeeResCodeColumn { get { return Columns[23]; } }
            public DataColumn IsManualColumn { get { return Columns[25]; } }
            public DataColumn ProductionOrderDocEntryColumn { get { return Columns[35]; } }
            public DataColumn ProductionOrderDocLineIDColumn { get { return Columns[36]; } }
            public DataColumn ProductionOrderDocNumColumn { get { return Columns[37]; } }
            public DataColumn ProductionOrderOperationIDColumn { get { return Columns[38]; } }
            public DataColumn ReasonCodeColumn { get { return Columns[39]; } }
            public DataColumn RequirementCodeColumn { get { return Columns[41]; } }
            public DataColumn ResourceTypeColumn { get { return Columns[42]; } }
            public DataColumn TimeFromColumn { get { return Columns[43]; } }
            public DataColumn TimeToColumn { get { return Columns[44]; } }
            public DataColumn ToolCodeColumn { get { return Columns[46]; } }
            public DataColumn WorkCenterCodeColumn { get { return Columns[48]; } }
            public DataColumn WorkCenterNameTransColumn { get { return Columns[49]; } }
            public DataColumn AmountColumn { get { return Columns[50]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ResourceAllocationRow(builder); }
            public ResourceAllocationRow NewResourceAllocationRow() { return (ResourceAllocationRow)NewRow(); }
            public void AddResourceAllocationRow(ResourceAllocationRow row) { Rows.Add(row); }
            public void RemoveResourceAllocationRow(ResourceAllocationRow row) { Rows.Remove(row); }
        }

        public partial class ResourceAllocationRow : BxTypedRow
        {
            public ResourceAllocationRow(DataRowBuilder builder) : base(builder) { }
            public VVAllocationTypeEnum AllocationType { get { return (VVAllocationTypeEnum)Get<int>(0); } set { SetValue(0, (int)value); } }
            public decimal BookedCompletedQuantity { get { return Get<decimal>(1); } set { SetValue(1, value); } }
            public decimal BookedJob { get { return Get<decimal>(2); } set { SetValue(2, value); } }
            public decimal BookedRejectedQuantity { get { return Get<decimal>(3); } set { SetValue(3, value); } }
            public decimal BookedSetup { get { return Get<decimal>(4); } set { SetValue(4, value); } }
            public decimal BookedTeardown { get { return Get<decimal>(5); } set { SetValue(5, value); } }
            public string Code { get { return GetString(6); } set { SetValue(6, value); } }
            public string ConflictingAllocIDTrans { get { return GetString(7); } set { SetValue(7, value); } }
            public DateTime ConflictingDateFromTrans { get { return GetDate(8); } set { SetDate(8, value); } }
            public DateTime ConflictingDateToTrans { get { return GetDate(9); } set { SetDate(9, value); } }
            public int ConflictingDocEntryTrans { get { return Get<int>(10); } set { SetValue(10, value); } }
            public int ConflictingDocNumberTrans { get { return Get<int>(11); } set { SetValue(11, value); } }
            public bool ConflictingIsManualTrans { get { return GetBool(12); } set { SetBool(12, value); } }
            public string ConflictingProdOpIDTrans { get { return GetString(13); } set { SetValue(13, value); } }
            public string ConflictingReasonCodeTrans { get { return GetString(14); } set { SetValue(14, value); } }
            public string ConflictingReasonNameTrans { get { return GetString(15); } set { SetValue(15, value); } }
            public BxTime ConflictingTimeFromTrans { get { return GetTime(16); } set { SetTime(16, value); } }
            public BxTime ConflictingTimeToTrans { get { return GetTime(17); } set { SetTime(17, value); } }
            public string ConstraintCode { get { return GetString(18); } set { SetValue(18, value); } }
            public string ConstraintNameTrans { get { return GetString(19); } set { SetValue(19, value); } }
            public DateTime DateFrom { get { return GetDate(20); } set { SetDate(20, value); } }
            public DateTime DateTo { get { return GetDate(21); } set { SetDate(21, value); } }
            public string EmpResourceNameTrans { get { return GetString(22); } set { SetValue(22, value); } }
            public string EmployeeResCode { get { return GetString(23); } set { SetValue(23, value); } }
            public bool IsHeader { get { return GetBool(24); } set { SetBool(24, value); } }
            public bool IsManual { get { return GetBool(25); } set { SetBool(25, value); } }
            public string MainProductCodeTrans { get { return GetString(26); } set { SetValue(26, value); } }
            public string Name { get { return GetString(27); } set { SetValue(27, value); } }
            public string OperationCodeTrans { get { return GetString(28); } set { SetValue(28, value); } }
            public string OperationNameTrans { get { return GetString(29); } set { SetValue(29, value); } }
            public VVOperationResourceStateEnum OperationState { get { return (VVOperationResourceStateEnum)Get<int>(30); } set { SetValue(30, (int)value); } }
            public decimal PlannedJob { get { return Get<decimal>(31); } set { SetValue(31, value); } }
            public decimal PlannedQuantity { get { return Get<decimal>(32); } set { SetValue(32, value); } }
            public decimal PlannedSetup { get { return Get<decimal>(33); } set { SetValue(33, value); } }
            public decimal PlannedTeardown { get { return Get<decimal>(34); } set { SetValue(34, value); } }
            public int ProductionOrderDocEntry { get { return Get<int>(35); } set { SetValue(35, value); } }
            public int ProductionOrderDocLineID { get { return Get<int>(36); } set { SetValue(36, value); } }
            public int ProductionOrderDocNum { get { return Get<int>(37); } set { SetValue(37, value); } }
            public string ProductionOrderOperationID { get { return GetString(38); } set { SetValue(38, value); } }
            public string ReasonCode { get { return GetString(39); } set { SetValue(39, value); } }
            public string ReasonNameTrans { get { return GetString(40); } set { SetValue(40, value); } }
            public VVOperationResourceTypeEnum ResourceType { get { return (VVOperationResourceTypeEnum)Get<int>(42); } set { SetValue(42, (int)value); } }
            public BxTime TimeFrom { get { return GetTime(43); } set { SetTime(43, value); } }
            public BxTime TimeTo { get { return GetTime(44); } set { SetTime(44, value); } }
            public string TimeUoMTrans { get { return GetString(45); } set { SetValue(45, value); } }
            public string ToolCode { get { return GetString(46); } set { SetValue(46, value); } }
            public string ToolNameTrans { get { return GetString(47); } set { SetValue(47, value); } }
            public string WorkCenterCode { get { return GetString(48); } set { SetValue(48, value); } }
            public string WorkCenterNameTrans { get { return GetString(49); } set { SetValue(49, value); } }
            public decimal Amount { get { return Get<decimal>(50); } set { SetValue(50, value); } }
        }

        #endregion

        #region ResourceCapacity

        public partial class ResourceCapacityDataTable : BxTypedTable<ResourceCapacityRow>
        {
            public ResourceCapacityDataTable() : base("@BXPRESOURCECAPACITY")
            {
                AddColumn("U_BXPDtFr", typeof(DateTime));
                AddColumn("U_BXPDateTo", typeof(DateTime));
                AddColumn("U_BXPTimeFrom", typeof(int));
                AddColumn("U_BXPTimeTo", typeof(int));
                AddColumn("U_BXPWorkCenterCode", typeof(string));
            }
            public DataColumn DateFromColumn { get { return Columns[0]; } }
            public DataColumn DateToColumn { get { return Columns[1]; } }
            public DataColumn TimeFromColumn { get { return Columns[2]; } }
            public DataColumn TimeToColumn { get { return Columns[3]; } }
            public DataColumn WorkCenterCodeColumn { get { return Columns[4]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ResourceCapacityRow(builder); }
        }

        public partial class ResourceCapacityRow : BxTypedRow
        {
            public ResourceCapacityRow(DataRowBuilder builder) : base(builder) { }
        }

        #endregion

        #region ResourceCapacitySegment

        public partial class ResourceCapacitySegmentDataTable : BxTypedTable<ResourceCapacitySegmentRow>, BxDALInterfaces.BxIUserTable
        {
            public ResourceCapacitySegmentDataTable() : base("@BXPRESCAPSEG")
            {
                AddColumn("U_BXPAmount", typeof(decimal));
                AddColumn("AmountFixedTrans", typeof(decimal));
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPConstraintCode", typeof(string));
                AddColumn("U_BXPDateFrom", typeof(DateTime));
                AddColumn("U_BXPDateTo", typeof(DateTime));
                AddColumn("U_BXPDuration", typeof(decimal));
                AddColumn("U_BXPEmployeeResCode", typeof(string));
                AddColumn("U_BXPIsClosed", typeof(string));
                AddColumn("U_BXPIsFre", typeof(string));
                AddColumn("U_BXPIsOvertime", typeof(string));
                AddColumn("U_BXPIsProductive", typeof(string));
                AddColumn("U_BXPIsUnlimited", typeof(string));
                AddColumn("U_BXPMaxAmount", typeof(decimal));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPNextCode", typeof(string));
                AddColumn("U_BXPNextSegmentDate", typeof(DateTime));
                AddColumn("U_BXPPrevCode", typeof(string));
                AddColumn("U_BXPPrevSegmentDate", typeof(DateTime));
                AddColumn("U_BXPProductiveRatio", typeof(decimal));
                AddColumn("U_BXPResAC", typeof(string));
                AddColumn("U_BXPResourceType", typeof(int));
                AddColumn("U_BXPShift", typeof(string));
                AddColumn("U_BXPShiftCode", typeof(string));
                AddColumn("U_BXPShiftDay", typeof(string));
                AddColumn("ShiftDescriptionTrans", typeof(string));
                AddColumn("U_BXPTimeFrom", typeof(int));
                AddColumn("U_BXPTimeTo", typeof(int));
                AddColumn("U_BXPToolCode", typeof(string));
                AddColumn("TotalUnavailableAmountTrans", typeof(decimal));
                AddColumn("UnavailableNotTakenTrans", typeof(decimal));
                AddColumn("UnavailableTakenTrans", typeof(decimal));
                AddColumn("U_BXPWorkCenterCode", typeof(string));
            }
            public DataColumn CodeColumn { get { return Columns[2]; } }
            public DataColumn ConstraintCodeColumn { get { return Columns[3]; } }
            public DataColumn DateFromColumn { get { return Columns[4]; } }
            public DataColumn DateToColumn { get { return Columns[5]; } }
            public DataColumn EmployeeResCodeColumn { get { return Columns[7]; } }
            public DataColumn IsClosedColumn { get { return Columns[8]; } }
            public DataColumn IsFreeColumn { get { return Columns[9]; } }
            public DataColumn IsOvertimeColumn { get { return Columns[10]; } }
            public DataColumn IsProductiveColumn { get { return Columns[11]; } }
            public DataColumn NextCodeColumn { get { return Columns[15]; } }
            public DataColumn NextSegmentDateColumn { get { return Columns[16]; } }
            public DataColumn PrevCodeColumn { get { return Columns[17]; } }
            public DataColumn PrevSegmentDateColumn { get { return Columns[18]; } }
            public DataColumn ResourceAllocationCodeColumn { get { return Columns[20]; } }
            public DataColumn ResourceTypeColumn { get { return Columns[21]; } }
            public DataColumn TimeFromColumn { get { return Columns[26]; } }
            public DataColumn TimeToColumn { get { return Columns[27]; } }
            public DataColumn ToolCodeColumn { get { return Columns[28]; } }
            public DataColumn WorkCenterCodeColumn { get { return Columns[32]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ResourceCapacitySegmentRow(builder); }
            public ResourceCapacitySegmentRow NewResourceCapacitySegmentRow() { return (ResourceCapacitySegmentRow)NewRow(); }
            public void AddResourceCapacitySegmentRow(ResourceCapacitySegmentRow row) { Rows.Add(row); }
        }

        public partial class ResourceCapacitySegmentRow : BxTypedRow
        {
            public ResourceCapacitySegmentRow(DataRowBuilder builder) : base(builder) { }
            public decimal Amount { get { return Get<decimal>(0); } set { SetValue(0, value); } }
            public decimal AmountFixedTrans { get { return Get<decimal>(1); } set { SetValue(1, value); } }
            public string Code { get { return GetString(2); } set { SetValue(2, value); } }
            public string ConstraintCode { get { return GetString(3); } set { SetValue(3, value); } }
            public DateTime DateFrom { get { return GetDate(4); } set { SetDate(4, value); } }
            public DateTime DateTo { get { return GetDate(5); } set { SetDate(5, value); } }
            public decimal Duration { get { return Get<decimal>(6); } set { SetValue(6, value); } }
            public string EmployeeResCode { get { return GetString(7); } set { SetValue(7, value); } }
            public bool IsFree { get { return GetBool(9); } set { SetBool(9, value); } }
            public bool IsOvertime { get { return GetBool(10); } set { SetBool(10, value); } }
            public bool IsProductive { get { return GetBool(11); } set { SetBool(11, value); } }
            public bool IsUnlimited { get { return GetBool(12); } set { SetBool(12, value); } }
            public decimal MaxAmount { get { return Get<decimal>(13); } set { SetValue(13, value); } }
            public string Name { get { return GetString(14); } set { SetValue(14, value); } }
            public string NextCode { get { return GetString(15); } set { SetValue(15, value); } }
            public DateTime NextSegmentDate { get { return GetDate(16); } set { SetDate(16, value); } }
            public string PrevCode { get { return GetString(17); } set { SetValue(17, value); } }
            public DateTime PrevSegmentDate { get { return GetDate(18); } set { SetDate(18, value); } }
            public decimal ProductiveRatio { get { return Get<decimal>(19); } set { SetValue(19, value); } }
            public string ResourceAllocationCode { get { return GetString(20); } set { SetValue(20, value); } }
            public VVOperationResourceTypeEnum ResourceType { get { return (VVOperationResourceTypeEnum)Get<int>(21); } set { SetValue(21, (int)value); } }
            public string Shift { get { return GetString(22); } set { SetValue(22, value); } }
            public string ShiftCode { get { return GetString(23); } set { SetValue(23, value); } }
            public string ShiftDay { get { return GetString(24); } set { SetValue(24, value); } }
            public string ShiftDescriptionTrans { get { return GetString(25); } set { SetValue(25, value); } }
            public BxTime TimeFrom { get { return GetTime(26); } set { SetTime(26, value); } }
            public BxTime TimeTo { get { return GetTime(27); } set { SetTime(27, value); } }
            public string ToolCode { get { return GetString(28); } set { SetValue(28, value); } }
            public decimal TotalUnavailableAmountTrans { get { return Get<decimal>(29); } set { SetValue(29, value); } }
            public decimal UnavailableNotTakenTrans { get { return Get<decimal>(30); } set { SetValue(30, value); } }
            public decimal UnavailableTakenTrans { get { return Get<decimal>(31); } set { SetValue(31, value); } }
            public string WorkCenterCode { get { return GetString(32); } set { SetValue(32, value); } }
        }

        #endregion

        #region ResourceFeature

        public partial class ResourceFeatureDataTable : BxTypedTable<ResourceFeatureRow>, BxDALInterfaces.BxIUserTable
        {
            public ResourceFeatureDataTable() : base("@BXPRESOURCEFEATURE")
            {
                AddColumn("Code", typeof(string));
                AddColumn("Name", typeof(string));
            }
            public DataColumn CodeColumn { get { return Columns[0]; } }
            public DataColumn NameColumn { get { return Columns[1]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ResourceFeatureRow(builder); }
            public ResourceFeatureRow NewResourceFeatureRow() { return (ResourceFeatureRow)NewRow(); }
            public void AddResourceFeatureRow(ResourceFeatureRow row) { Rows.Add(row); }
        }

        public partial class ResourceFeatureRow : BxTypedRow
        {
            public ResourceFeatureRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public string Name { get { return GetString(1); } set { SetValue(1, value); } }
        }

        #endregion

        #region SBOAdministration

        public partial class SBOAdministrationDataTable : BxTypedTable<SBOAdministrationRow>
        {
            public SBOAdministrationDataTable() : base("OADM")
            {
                AddColumn("SumDec", typeof(int));
                AddColumn("CompnyName", typeof(string));
                AddColumn("DateSeparator", typeof(string));
                AddColumn("DateTemplate", typeof(string));
                AddColumn("DecimalSeparator", typeof(string));
                AddColumn("DisplayCurrencyOnTheRight", typeof(string));
                AddColumn("PercentDec", typeof(int));
                AddColumn("PriceDec", typeof(int));
                AddColumn("QtyDec", typeof(int));
                AddColumn("RateDec", typeof(int));
                AddColumn("SystemCurrency", typeof(string));
                AddColumn("ThousandthsSeparator", typeof(string));
                AddColumn("TimeTemplate", typeof(string));
                AddColumn("MeasureDec", typeof(int));
            }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SBOAdministrationRow(builder); }
        }

        public partial class SBOAdministrationRow : BxTypedRow
        {
            public SBOAdministrationRow(DataRowBuilder builder) : base(builder) { }
            public int AmountsAccuracySBO { get { return Get<int>(0); } set { SetValue(0, value); } }
            public string CompanyNameSBO { get { return GetString(1); } set { SetValue(1, value); } }
            public string DateSeparatorSBO { get { return GetString(2); } set { SetValue(2, value); } }
            public string DateTemplateSBO { get { return GetString(3); } set { SetValue(3, value); } }
            public string DecimalSeparatorSBO { get { return GetString(4); } set { SetValue(4, value); } }
            public string DisplayCurrencyOnTheRightSBO { get { return GetString(5); } set { SetValue(5, value); } }
            public int PercentAccuracySBO { get { return Get<int>(6); } set { SetValue(6, value); } }
            public int PricesAccuracySBO { get { return Get<int>(7); } set { SetValue(7, value); } }
            public int QuantitiesAccuracySBO { get { return Get<int>(8); } set { SetValue(8, value); } }
            public int RatesAccuracySBO { get { return Get<int>(9); } set { SetValue(9, value); } }
            public string SystemCurrencySBO { get { return GetString(10); } set { SetValue(10, value); } }
            public string ThousandthsSeparatorSBO { get { return GetString(11); } set { SetValue(11, value); } }
            public string TimeTemplateSBO { get { return GetString(12); } set { SetValue(12, value); } }
            public int UnitsAccuracySBO { get { return Get<int>(13); } set { SetValue(13, value); } }
        }

        #endregion

        #region SalesOrders

        public partial class SalesOrdersDataTable : BxTypedTable<SalesOrdersRow>
        {
            public SalesOrdersDataTable() : base("ORDR")
            {
                AddColumn("DocEntry", typeof(int));
                AddColumn("DocNum", typeof(int));
                AddColumn("Series", typeof(int));
            }
            public DataColumn DocEntrySBOColumn { get { return Columns[0]; } }
            public DataColumn DocNumSBOColumn { get { return Columns[1]; } }
            public DataColumn SeriesSBOColumn { get { return Columns[2]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SalesOrdersRow(builder); }
        }

        public partial class SalesOrdersRow : BxTypedRow
        {
            public SalesOrdersRow(DataRowBuilder builder) : base(builder) { }
            public int DocEntrySBO { get { return Get<int>(0); } set { SetValue(0, value); } }
        }

        #endregion

        #region SalesOrders_Lines

        public partial class SalesOrders_LinesDataTable : BxTypedTable<SalesOrders_LinesRow>, ISales_LinesDataTable
        {
            public SalesOrders_LinesDataTable() : base("RDR1")
            {
                AddColumn("U_BXPCustomerRefNo", typeof(string));
                AddColumn("DocEntry", typeof(int));
                AddColumn("ItemCode", typeof(string));
                AddColumn("LineNum", typeof(int));
                AddColumn("U_BXPProductionOrderDocEntry", typeof(int));
                AddColumn("U_BXPProductionOrderDocNumber", typeof(string));
                AddColumn("VisualOrder", typeof(int));
            }
            public DataColumn CustomerRefNoColumn { get { return Columns[0]; } }
            public DataColumn DocEntrySBOColumn { get { return Columns[1]; } }
            public DataColumn ItemCodeSBOColumn { get { return Columns[2]; } }
            public DataColumn LineNumSBOColumn { get { return Columns[3]; } }
            public DataColumn ProductionOrderDocEntryColumn { get { return Columns[4]; } }
            public DataColumn ProductionOrderDocNumberColumn { get { return Columns[5]; } }
            public DataColumn VisualOrderSBOColumn { get { return Columns[6]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SalesOrders_LinesRow(builder); }
        }

        public partial class SalesOrders_LinesRow : BxTypedRow, ISales_LinesRow
        {
            public SalesOrders_LinesRow(DataRowBuilder builder) : base(builder) { }
            public int DocEntrySBO { get { return Get<int>(1); } set { SetValue(1, value); } }
        }

        #endregion

        #region SalesQuotations

        public partial class SalesQuotationsDataTable : BxTypedTable<SalesQuotationsRow>
        {
            public SalesQuotationsDataTable() : base("OQUT")
            {
            }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SalesQuotationsRow(builder); }
        }

        public partial class SalesQuotationsRow : BxTypedRow
        {
            public SalesQuotationsRow(DataRowBuilder builder) : base(builder) { }
        }

        #endregion

        #region SalesQuotations_Lines

        public partial class SalesQuotations_LinesDataTable : BxTypedTable<SalesQuotations_LinesRow>, ISales_LinesDataTable
        {
            public SalesQuotations_LinesDataTable() : base("QUT1")
            {
                AddColumn("U_BXPCustomerRefNo", typeof(string));
                AddColumn("DocEntry", typeof(int));
                AddColumn("LineNum", typeof(int));
                AddColumn("U_BXPMTOScenario", typeof(string));
            }
            public DataColumn CustomerRefNoColumn { get { return Columns[0]; } }
            public DataColumn DocEntrySBOColumn { get { return Columns[1]; } }
            public DataColumn LineNumSBOColumn { get { return Columns[2]; } }
            public DataColumn MTOScenarioColumn { get { return Columns[3]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SalesQuotations_LinesRow(builder); }
        }

        public partial class SalesQuotations_LinesRow : BxTypedRow, ISales_LinesRow
        {
            public SalesQuotations_LinesRow(DataRowBuilder builder) : base(builder) { }
            public int DocEntrySBO { get { return Get<int>(1); } set { SetValue(1, value); } }
        }

        #endregion

        #region SerialNumbers

        public partial class SerialNumbersDataTable : BxTypedTable<SerialNumbersRow>
        {
            public SerialNumbersDataTable() : base("OSRI")
            {
                AddColumn("InternalSerialNumber", typeof(string));
                AddColumn("IsAllocatedTrans", typeof(string));
                AddColumn("ItemCode", typeof(string));
                AddColumn("Status", typeof(int));
                AddColumn("WarehouseCode", typeof(string));
            }
            public DataColumn ItemCodeColumn { get { return Columns[2]; } }
            public DataColumn WarehouseCodeSBOColumn { get { return Columns[4]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new SerialNumbersRow(builder); }
        }

        public partial class SerialNumbersRow : BxTypedRow
        {
            public SerialNumbersRow(DataRowBuilder builder) : base(builder) { }
            public string InternalSerialNumberSBO { get { return GetString(0); } set { SetValue(0, value); } }
            public bool IsAllocatedTrans { get { return GetBool(1); } set { SetBool(1, value); } }
            public VVSerialNumberSatusEnum StatusSBO { get { return (VVSerialNumberSatusEnum)Get<int>(3); } set { SetValue(3, (int)value); } }
            public string WarehouseCodeSBO { get { return GetString(4); } set { SetValue(4, value); } }
        }

        #endregion

        #region Shift

        public partial class ShiftDataTable : BxTypedTable<ShiftRow>, BxDALInterfaces.BxIUserTable
        {
            public ShiftDataTable() : base("@BXPSHIFT")
            {
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPFromTime", typeof(int));
                AddColumn("U_BXPShift", typeof(string));
                AddColumn("U_BXPShiftDayType", typeof(string));
                AddColumn("U_BXPToTime", typeof(int));
                AddColumn("U_BXPDescription", typeof(string));
                AddColumn("U_BXPIsOvertime", typeof(string));
                AddColumn("U_BXPIsProductive", typeof(string));
                AddColumn("U_BXPProductiveRatio", typeof(decimal));
            }
            public DataColumn CodeColumn { get { return Columns[0]; } }
            public DataColumn FromTimeColumn { get { return Columns[1]; } }
            public DataColumn ShiftColumn { get { return Columns[2]; } }
            public DataColumn ShiftDayTypeColumn { get { return Columns[3]; } }
            public DataColumn ToTimeColumn { get { return Columns[4]; } }
            public DataColumn DescriptionColumn { get { return Columns[5]; } }
            public DataColumn IsOvertimeColumn { get { return Columns[6]; } }
            public DataColumn IsProductiveColumn { get { return Columns[7]; } }
            public DataColumn ProductiveRatioColumn { get { return Columns[8]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ShiftRow(builder); }
        }

        public partial class ShiftRow : BxTypedRow
        {
            public ShiftRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public BxTime FromTime { get { return GetTime(1); } set { SetTime(1, value); } }
            public string Shift { get { return GetString(2); } set { SetValue(2, value); } }
            public string ShiftDayType { get { return GetString(3); } set { SetValue(3, value); } }
            public BxTime ToTime { get { return GetTime(4); } set { SetTime(4, value); } }
            public string Description { get { return GetString(5); } set { SetValue(5, value); } }
            public bool IsOvertime { get { return GetBool(6); } set { SetBool(6, value); } }
            public bool IsProductive { get { return GetBool(7); } set { SetBool(7, value); } }
            public decimal ProductiveRatio { get { return Get<decimal>(8); } set { SetValue(8, value); } }
        }

        #endregion

        #region ShiftDayType

        public partial class ShiftDayTypeDataTable : BxTypedTable<ShiftDayTypeRow>, BxDALInterfaces.BxIUserTable
        {
            public ShiftDayTypeDataTable() : base("@BXPSHIFTDAYTYPE")
            {
                AddColumn("Code", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPTotalProductiveTime", typeof(decimal));
            }
            public DataColumn CodeColumn { get { return Columns[0]; } }
            public DataColumn NameColumn { get { return Columns[1]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ShiftDayTypeRow(builder); }
            public ShiftDayTypeRow NewShiftDayTypeRow() { return (ShiftDayTypeRow)NewRow(); }
            public void AddShiftDayTypeRow(ShiftDayTypeRow row) { Rows.Add(row); }
        }

        public partial class ShiftDayTypeRow : BxTypedRow
        {
            public ShiftDayTypeRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public string Name { get { return GetString(1); } set { SetValue(1, value); } }
            public decimal TotalProductiveTime { get { return Get<decimal>(2); } set { SetValue(2, value); } }
        }

        #endregion

        #region ShiftPlan

        public partial class ShiftPlanDataTable : BxTypedTable<ShiftPlanRow>, BxDALInterfaces.BxIUserTable
        {
            public ShiftPlanDataTable() : base("@BXPSHIFTPLAN")
            {
                AddColumn("Code", typeof(string));
                AddColumn("Name", typeof(string));
            }
            public DataColumn CodeColumn { get { return Columns[0]; } }
            public DataColumn NameColumn { get { return Columns[1]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ShiftPlanRow(builder); }
        }

        public partial class ShiftPlanRow : BxTypedRow
        {
            public ShiftPlanRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
        }

        #endregion

        #region ShiftPlanDay

        public partial class ShiftPlanDayDataTable : BxTypedTable<ShiftPlanDayRow>
        {
            public ShiftPlanDayDataTable() : base("@BXPSHIFTPLANDAY")
            {
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPDate", typeof(DateTime));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPShiftDayType", typeof(string));
                AddColumn("U_BXPShiftPlan", typeof(string));
            }
            public DataColumn DateColumn { get { return Columns[1]; } }
            public DataColumn ShiftDayTypeColumn { get { return Columns[3]; } }
            public DataColumn ShiftPlanColumn { get { return Columns[4]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ShiftPlanDayRow(builder); }
        }

        public partial class ShiftPlanDayRow : BxTypedRow
        {
            public ShiftPlanDayRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public DateTime Date { get { return GetDate(1); } set { SetDate(1, value); } }
            public string Name { get { return GetString(2); } set { SetValue(2, value); } }
            public string ShiftDayType { get { return GetString(3); } set { SetValue(3, value); } }
            public string ShiftPlan { get { return GetString(4); } set { SetValue(4, value); } }
        }

        #endregion

        #region StockTransferLineRequest

        public partial class StockTransferLineRequestDataTable : BxTypedTable<StockTransferLineRequestRow>
        {
            public StockTransferLineRequestDataTable() : base("StockTransferLineRequest")
            {
                AddColumn("Code", typeof(string));
                AddColumn("IsPmxTransactionTrans", typeof(string));
                AddColumn("ItemCodeTrans", typeof(string));
                AddColumn("PmxBatch2Trans", typeof(string));
                AddColumn("PmxBatchTrans", typeof(string));
                AddColumn("PmxBestBeforeDateTrans", typeof(string));
                AddColumn("PmxLUIDTrans", typeof(string));
                AddColumn("PmxQualityStatusCodeTrans", typeof(string));
                AddColumn("PmxQuantityTrans", typeof(string));
                AddColumn("PmxQuantityUom2Trans", typeof(string));
                AddColumn("PmxSSCCTrans", typeof(string));
                AddColumn("PmxStorageLocationCodeTrans", typeof(string));
                AddColumn("ProductionOrderDocEntryTrans", typeof(int));
                AddColumn("ProductionOrderDocLineTrans", typeof(int));
                AddColumn("QuantityTrans", typeof(decimal));
            }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new StockTransferLineRequestRow(builder); }
        }

        public partial class StockTransferLineRequestRow : BxTypedRow
        {
            public StockTransferLineRequestRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public bool IsPmxTransactionTrans { get { return GetBool(1); } set { SetBool(1, value); } }
            public string ItemCodeTrans { get { return GetString(2); } set { SetValue(2, value); } }
            public string PmxBatch2Trans { get { return GetString(3); } set { SetValue(3, value); } }
            public string PmxBatchTrans { get { return GetString(4); } set { SetValue(4, value); } }
            public string PmxBestBeforeDateTrans { get { return GetString(5); } set { SetValue(5, value); } }
            public string PmxLUIDTrans { get { return GetString(6); } set { SetValue(6, value); } }
            public string PmxQualityStatusCodeTrans { get { return GetString(7); } set { SetValue(7, value); } }
            public string PmxQuantityTrans { get { return GetString(8); } set { SetValue(8, value); } }
            public string PmxQuantityUom2Trans { get { return GetString(9); } set { SetValue(9, value); } }
            public string PmxSSCCTrans { get { return GetString(10); } set { SetValue(10, value); } }
            public string PmxStorageLocationCodeTrans { get { return GetString(11); } set { SetValue(11, value); } }
            public int ProductionOrderDocEntryTrans { get { return Get<int>(12); } set { SetValue(12, value); } }
            public int ProductionOrderDocLineTrans { get { return Get<int>(13); } set { SetValue(13, value); } }
            public decimal QuantityTrans { get { return Get<decimal>(14); } set { SetValue(14, value); } }
        }

        #endregion

        #region TimeUnits

        public partial class TimeUnitsDataTable : BxTypedTable<TimeUnitsRow>, BxDALInterfaces.BxIUserTable
        {
            public TimeUnitsDataTable() : base("@BXPTIMEUNITS")
            {
                AddColumn("Code", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPTimeInSeconds", typeof(decimal));
            }
            public DataColumn CodeColumn { get { return Columns[0]; } }
            public DataColumn TimeInSecondsColumn { get { return Columns[2]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new TimeUnitsRow(builder); }
            public TimeUnitsRow NewTimeUnitsRow() { return (TimeUnitsRow)NewRow(); }
            public void AddTimeUnitsRow(TimeUnitsRow row) { Rows.Add(row); }
        }

        public partial class TimeUnitsRow : BxTypedRow
        {
            public TimeUnitsRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public string Name { get { return GetString(1); } set { SetValue(1, value); } }
            public decimal TimeInSeconds { get { return Get<decimal>(2); } set { SetValue(2, value); } }
        }

        #endregion

        #region Tool

        public partial class ToolDataTable : BxResourceTable<ToolRow>
        {
            public ToolDataTable() : base("@BXPTOOL")
            {
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPFirstCapacityDate", typeof(DateTime));
                AddColumn("U_BXPIsActive", typeof(string));
                AddColumn("U_BXPLastCapacityDate", typeof(DateTime));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPShiftModel", typeof(string));
                AddColumn("U_BXPIsUnlimited", typeof(string));
                AddColumn("U_BXPQuantity", typeof(decimal));
            }
            public override DataColumn CodeColumn { get { return Columns[0]; } }
            public DataColumn FirstCapacityDateColumn { get { return Columns[1]; } }
            public DataColumn IsActiveColumn { get { return Columns[2]; } }
            public DataColumn LastCapacityDateColumn { get { return Columns[3]; } }
            public override DataColumn ShiftModelColumn { get { return Columns[5]; } }
            public DataColumn IsUnlimitedColumn { get { return Columns[6]; } }
            public DataColumn QuantityColumn { get { return Columns[7]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ToolRow(builder); }
        }

        public partial class ToolRow : BxTypedRow, IResourceRow
        {
            public ToolRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public DateTime FirstCapacityDate { get { return GetDate(1); } set { SetDate(1, value); } }
            public DateTime LastCapacityDate { get { return GetDate(3); } set { SetDate(3, value); } }
            public string Name { get { return GetString(4); } set { SetValue(4, value); } }
            public string ShiftModel { get { return GetString(5); } set { SetValue(5, value); } }
            public bool IsUnlimited { get { return GetBool(6); } set { SetBool(6, value); } }
            public decimal Quantity { get { return Get<decimal>(7); } set { SetValue(7, value); } }
        }

        #endregion

        #region ToolFeatures

        public partial class ToolFeaturesDataTable : BxTypedTable<ToolFeaturesRow>, IResourceFeatureDataTable
        {
            public ToolFeaturesDataTable() : base("@BXPTOOLFEATURES")
            {
                AddColumn("U_BXPFeature", typeof(string));
                AddColumn("U_BXPTool", typeof(string));
            }
            public DataColumn FeatureColumn { get { return Columns[0]; } }
            public DataColumn ToolColumn { get { return Columns[1]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ToolFeaturesRow(builder); }
        }

        public partial class ToolFeaturesRow : BxTypedRow, IResourceFeatureRow
        {
            public ToolFeaturesRow(DataRowBuilder builder) : base(builder) { }
        }

        #endregion

        #region UDFCopyFromBoMToProdOrder

        public partial class UDFCopyFromBoMToProdOrderDataTable : BxTypedTable<UDFCopyFromBoMToProdOrderRow>
        {
            public UDFCopyFromBoMToProdOrderDataTable() : base("@BXPUDFCOPYFROMBOMTOPRODORDER")
            {
                AddColumn("U_BXPColumnName", typeof(string));
                AddColumn("U_BXPIsActive", typeof(string));
            }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new UDFCopyFromBoMToProdOrderRow(builder); }
        }

        public partial class UDFCopyFromBoMToProdOrderRow : BxTypedRow
        {
            public UDFCopyFromBoMToProdOrderRow(DataRowBuilder builder) : base(builder) { }
            public string ColumnName { get { return GetString(0); } set { SetValue(0, value); } }
            public bool IsActive { get { return GetBool(1); } set { SetBool(1, value); } }
        }

        #endregion

        #region WarehouseJournal

        public partial class WarehouseJournalDataTable : BxTypedTable<WarehouseJournalRow>
        {
            public WarehouseJournalDataTable() : base("OINM")
            {
                AddColumn("AppliedObjectAbsEntry", typeof(int));
                AddColumn("AppliedObjectLineNum", typeof(int));
                AddColumn("AppliedObject", typeof(int));
                AddColumn("AppliedObjectType", typeof(string));
                AddColumn("CreatedBy", typeof(int));
                AddColumn("DocDate", typeof(DateTime));
                AddColumn("DocLineNum", typeof(int));
                AddColumn("DocTime", typeof(int));
                AddColumn("InQty", typeof(decimal));
                AddColumn("ItemCode", typeof(string));
                AddColumn("OutQty", typeof(decimal));
                AddColumn("Price", typeof(decimal));
                AddColumn("TransNum", typeof(string));
                AddColumn("TransType", typeof(int));
                AddColumn("Warehouse", typeof(string));
            }
            public DataColumn AppliedObjectAbsEntrySBOColumn { get { return Columns[0]; } }
            public DataColumn AppliedObjectSBOColumn { get { return Columns[2]; } }
            public DataColumn AppliedObjectTypeSBOColumn { get { return Columns[3]; } }
            public DataColumn CreatedBySBOColumn { get { return Columns[4]; } }
            public DataColumn DocDateSBOColumn { get { return Columns[5]; } }
            public DataColumn DocLineNumSBOColumn { get { return Columns[6]; } }
            public DataColumn DocTimeSBOColumn { get { return Columns[7]; } }
            public DataColumn ItemCodeSBOColumn { get { return Columns[9]; } }
            public DataColumn TransNumSBOColumn { get { return Columns[12]; } }
            public DataColumn TransTypeSBOColumn { get { return Columns[13]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new WarehouseJournalRow(builder); }
        }

        public partial class WarehouseJournalRow : BxTypedRow
        {
            public WarehouseJournalRow(DataRowBuilder builder) : base(builder) { }
            public int AppliedObjectLineNumSBO { get { return Get<int>(1); } set { SetValue(1, value); } }
            public string AppliedObjectTypeSBO { get { return GetString(3); } set { SetValue(3, value); } }
            public decimal InQtySBO { get { return Get<decimal>(8); } set { SetValue(8, value); } }
            public string ItemCodeSBO { get { return GetString(9); } set { SetValue(9, value); } }
            public decimal OutQtySBO { get { return Get<decimal>(10); } set { SetValue(10, value); } }
            public decimal PriceSBO { get { return Get<decimal>(11); } set { SetValue(11, value); } }
            public string WarehouseSBO { get { return GetString(14); } set { SetValue(14, value); } }
        }

        #endregion

        #region WarehouseJournal_PartialForIDX3

        public partial class WarehouseJournal_PartialForIDX3DataTable : BxTypedTable<WarehouseJournal_PartialForIDX3Row>
        {
            public WarehouseJournal_PartialForIDX3DataTable() : base("OINM")
            {
                AddColumn("CreatedBy", typeof(int));
                AddColumn("InQty", typeof(decimal));
                AddColumn("ItemCode", typeof(string));
                AddColumn("OutQty", typeof(decimal));
                AddColumn("Price", typeof(decimal));
                AddColumn("Ref2", typeof(string));
                AddColumn("TransNum", typeof(string));
            }
            public DataColumn Ref2Column { get { return Columns[5]; } }
            public DataColumn TransNumSBOColumn { get { return Columns[6]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new WarehouseJournal_PartialForIDX3Row(builder); }
        }

        public partial class WarehouseJournal_PartialForIDX3Row : BxTypedRow
        {
            public WarehouseJournal_PartialForIDX3Row(DataRowBuilder builder) : base(builder) { }
            public int CreatedBySBO { get { return Get<int>(0); } set { SetValue(0, value); } }
            public decimal InQtySBO { get { return Get<decimal>(1); } set { SetValue(1, value); } }
            public string ItemCodeSBO { get { return GetString(2); } set { SetValue(2, value); } }
            public decimal OutQtySBO { get { return Get<decimal>(3); } set { SetValue(3, value); } }
            public decimal PriceSBO { get { return Get<decimal>(4); } set { SetValue(4, value); } }
        }

        #endregion

        #region Warehouses

        public partial class WarehousesDataTable : BxTypedTable<WarehousesRow>
        {
            public WarehousesDataTable() : base("OWHS")
            {
                AddColumn("U_BXPOutsourcingPartnerCode", typeof(string));
                AddColumn("WarehouseCode", typeof(string));
            }
            public DataColumn OutsourcingPartnerCodeColumn { get { return Columns[0]; } }
            public DataColumn WarehouseCodeSBOColumn { get { return Columns[1]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new WarehousesRow(builder); }
        }

        public partial class WarehousesRow : BxTypedRow
        {
            public WarehousesRow(DataRowBuilder builder) : base(builder) { }
        }

        #endregion

        #region WorkCenter

        public partial class WorkCenterDataTable : BxResourceTable<WorkCenterRow>
        {
            public WorkCenterDataTable() : base("@BXPWORKCENTER")
            {
                AddColumn("U_BXPBinLocation", typeof(int));
                AddColumn("BinLocationNameTrans", typeof(string));
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPFCpDt", typeof(DateTime));
                AddColumn("U_BXPIsActive", typeof(string));
                AddColumn("U_BXPLstCp", typeof(DateTime));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPProfitCenterCode", typeof(string));
                AddColumn("U_BXPShiftModel", typeof(string));
                AddColumn("U_BXPIsUnl", typeof(string));
                AddColumn("U_BXPQuantity", typeof(decimal));
            }
            public override DataColumn CodeColumn { get { return Columns[2]; } }
            public DataColumn FirstCapacityDateColumn { get { return Columns[3]; } }
            public DataColumn IsActiveColumn { get { return Columns[4]; } }
            public DataColumn LastCapacityDateColumn { get { return Columns[5]; } }
            public DataColumn NameColumn { get { return Columns[6]; } }
            public override DataColumn ShiftModelColumn { get { return Columns[8]; } }
            public DataColumn IsUnlimitedColumn { get { return Columns[9]; } }
            public DataColumn QuantityColumn { get { return Columns[10]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new WorkCenterRow(builder); }
        }

        public partial class WorkCenterRow : BxTypedRow, IResourceRow
        {
            public WorkCenterRow(DataRowBuilder builder) : base(builder) { }
            public int BinLocation { get { return Get<int>(0); } set { SetValue(0, value); } }
            public string BinLocationNameTrans { get { return GetString(1); } set { SetValue(1, value); } }
            public string Code { get { return GetString(2); } set { SetValue(2, value); } }
            public DateTime FirstCapacityDate { get { return GetDate(3); } set { SetDate(3, value); } }
            public DateTime LastCapacityDate { get { return GetDate(5); } set { SetDate(5, value); } }
            public string Name { get { return GetString(6); } set { SetValue(6, value); } }
            public string ProfitCenterCode { get { return GetString(7); } set { SetValue(7, value); } }
            public string ShiftModel { get { return GetString(8); } set { SetValue(8, value); } }
            public bool IsUnlimited { get { return GetBool(9); } set { SetBool(9, value); } }
            public decimal Quantity { get { return Get<decimal>(10); } set { SetValue(10, value); } }
        }

        #endregion

        #region WorkCenterFeatures

        public partial class WorkCenterFeaturesDataTable : BxTypedTable<WorkCenterFeaturesRow>, IResourceFeatureDataTable
        {
            public WorkCenterFeaturesDataTable() : base("@BXPWORKCENTERFEATURES")
            {
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPFeature", typeof(string));
                AddColumn("U_BXPWorkCenter", typeof(string));
            }
            public DataColumn CodeColumn { get { return Columns[0]; } }
            public DataColumn FeatureColumn { get { return Columns[1]; } }
            public DataColumn WorkCenterColumn { get { return Columns[2]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new WorkCenterFeaturesRow(builder); }
        }

        public partial class WorkCenterFeaturesRow : BxTypedRow, IResourceFeatureRow
        {
            public WorkCenterFeaturesRow(DataRowBuilder builder) : base(builder) { }
            public string Feature { get { return GetString(1); } set { SetValue(1, value); } }
            public string WorkCenter { get { return GetString(2); } set { SetValue(2, value); } }
        }

        #endregion

        #region WorkCenterJournal

        public partial class WorkCenterJournalDataTable : BxTypedTable<WorkCenterJournalRow>, BxDALInterfaces.BxIUserTable
        {
            public WorkCenterJournalDataTable() : base("@BXPWCJRNL")
            {
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPComment", typeof(string));
                AddColumn("U_BXPDate", typeof(DateTime));
                AddColumn("U_BXPEmployeeID", typeof(int));
                AddColumn("U_BXPEntryType", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPRsn", typeof(string));
                AddColumn("U_BXPState", typeof(string));
                AddColumn("U_BXPTime", typeof(int));
                AddColumn("U_BXPWorkCenterCode", typeof(string));
            }
            public DataColumn CodeColumn { get { return Columns[0]; } }
            public DataColumn ReasonColumn { get { return Columns[6]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new WorkCenterJournalRow(builder); }
            public WorkCenterJournalRow NewWorkCenterJournalRow() { return (WorkCenterJournalRow)NewRow(); }
        }

        public partial class WorkCenterJournalRow : BxTypedRow
        {
            public WorkCenterJournalRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public string Comment { get { return GetString(1); } set { SetValue(1, value); } }
            public DateTime Date { get { return GetDate(2); } set { SetDate(2, value); } }
            public int EmployeeID { get { return Get<int>(3); } set { SetValue(3, value); } }
            public VVWCJournalEntryTypeEnum EntryType { get { return VVWCJournalEntryType.ToEnum(GetString(4)); } set { SetValue(4, VVWCJournalEntryType.ToString(value)); } }
            public string Name { get { return GetString(5); } set { SetValue(5, value); } }
            public VVWCJournalEntryStateEnum State { get { return VVWCJournalEntryState.ToEnum(GetString(7)); } set { SetValue(7, VVWCJournalEntryState.ToString(value)); } }
            public BxTime Time { get { return GetTime(8); } set { SetTime(8, value); } }
            public string WorkCenterCode { get { return GetString(9); } set { SetValue(9, value); } }
        }

        #endregion

        #region WorkCenterTicketTypes

        public partial class WorkCenterTicketTypesDataTable : BxTypedTable<WorkCenterTicketTypesRow>, BxDALInterfaces.BxIUserTable
        {
            public WorkCenterTicketTypesDataTable() : base("@BXPWORKCENTERTICKETTYPES")
            {
                AddColumn("Code", typeof(string));
                AddColumn("Name", typeof(string));
            }
            public DataColumn CodeColumn { get { return Columns[0]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new WorkCenterTicketTypesRow(builder); }
        }

        public partial class WorkCenterTicketTypesRow : BxTypedRow
        {
            public WorkCenterTicketTypesRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public string Name { get { return GetString(1); } set { SetValue(1, value); } }
        }

        #endregion

        #region WorkCenterTickets

        public partial class WorkCenterTicketsDataTable : BxTypedTable<WorkCenterTicketsRow>, BxDALInterfaces.BxIUserTable
        {
            public WorkCenterTicketsDataTable() : base("@BXPWCTCKTS")
            {
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPComment", typeof(string));
                AddColumn("U_BXPDate", typeof(DateTime));
                AddColumn("U_BXPEmployeeID", typeof(int));
                AddColumn("U_BXPEntryType", typeof(string));
                AddColumn("Name", typeof(string));
                AddColumn("U_BXPState", typeof(string));
                AddColumn("U_BXPTime", typeof(int));
                AddColumn("U_BXPWorkCenterCode", typeof(string));
            }
            public DataColumn CodeColumn { get { return Columns[0]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new WorkCenterTicketsRow(builder); }
            public WorkCenterTicketsRow NewWorkCenterTicketsRow() { return (WorkCenterTicketsRow)NewRow(); }
        }

        public partial class WorkCenterTicketsRow : BxTypedRow
        {
            public WorkCenterTicketsRow(DataRowBuilder builder) : base(builder) { }
            public string Code { get { return GetString(0); } set { SetValue(0, value); } }
            public string Comment { get { return GetString(1); } set { SetValue(1, value); } }
            public DateTime Date { get { return GetDate(2); } set { SetDate(2, value); } }
            public int EmployeeID { get { return Get<int>(3); } set { SetValue(3, value); } }
            public string EntryType { get { return GetString(4); } set { SetValue(4, value); } }
            public string Name { get { return GetString(5); } set { SetValue(5, value); } }
            public VVWCJournalEntryStateEnum State { get { return VVWCJournalEntryState.ToEnum(GetString(6)); } set { SetValue(6, VVWCJournalEntryState.ToString(value)); } }
            public BxTime Time { get { return GetTime(7); } set { SetTime(7, value); } }
            public string WorkCenterCode { get { return GetString(8); } set { SetValue(8, value); } }
        }

        #endregion

    }
}
