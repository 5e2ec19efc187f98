// The typed DataSet of the framework's own tables: the configuration values and the mobile screen customization.
using System.Data;
using BxLibCore;

namespace TxDataSets
{
    /// <summary>
    /// Holds three typed tables, the configuration values, the sorting methods and the customized
    /// screen fields, each built with its database table name and its columns in a fixed order. The
    /// column properties and the row properties read columns by position, so each index has to
    /// match the AddColumn order in its constructor. The transaction calls take the columns of Me's
    /// tables to build their filters and ORDER BY clauses, then read the results through the typed
    /// rows. DBNull values and the "Y"/"N" flags are read through the BxTypedRow helpers.
    /// </summary>
    public class TxDataSet : DataSet
    {
        /// <summary>The set whose tables give the column metadata (Me.Table.XColumn) to every query.</summary>
        public static readonly TxDataSet Me = new TxDataSet();

        public ConfigurationDataTable Configuration { get; } = new ConfigurationDataTable();
        public CustomizationFieldsDataTable CustomizationFields { get; } = new CustomizationFieldsDataTable();
        public CustSortingMethodDefinitionsDataTable CustSortingMethodDefinitions { get; } = new CustSortingMethodDefinitionsDataTable();

        /// <summary>
        /// Mode casts the stored int to this enum without a range check, so a stored 2 becomes an
        /// undeclared enum value, while DBNull reads as 0, which is Ascending.
        /// </summary>
        public enum VVCustomSortingModesEnum { Ascending = 0 }

        /// <summary>One configuration value per key (Code).</summary>
        public class ConfigurationDataTable : BxTypedTable<ConfigurationRow>
        {
            public ConfigurationDataTable() : base("@BXPCONFIGURATION")
            {
                AddColumn("Code", typeof(string));
                AddColumn("U_BXPValue", typeof(string));
            }
            /// <summary>
            /// Both accessors go by position: Code is column 0 and U_BXPValue is column 1, as added
            /// in the constructor.
            /// </summary>
            public DataColumn CodeColumn { get { return Columns[0]; } }
            public DataColumn ValueColumn { get { return Columns[1]; } }
            /// <summary>
            /// The DataTable calls this to create its rows, so every row is a ConfigurationRow,
            /// which the (TRow) cast in the BxTypedTable indexer needs.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new ConfigurationRow(builder); }
        }

        public class ConfigurationRow : BxTypedRow
        {
            public ConfigurationRow(DataRowBuilder builder) : base(builder) { }
        }

        /// <summary>The sorting methods offered on the screens of a module.</summary>
        public class CustSortingMethodDefinitionsDataTable : BxTypedTable<CustSortingMethodDefinitionsRow>
        {
            public CustSortingMethodDefinitionsDataTable() : base("@BXPCUSTSORTINGMETHODDEFINITIONS")
            {
                AddColumn("U_BXPModule", typeof(string));
                AddColumn("U_BXPScreen", typeof(string));
                AddColumn("U_BXPDataRepeater", typeof(string));
                // U_BXPIndex is typed int so that Get<int> can unbox it. The sorting-method query
                // orders by screen, data repeater and this index.
                AddColumn("U_BXPIndex", typeof(int));
                AddColumn("U_BXPDescription", typeof(string));
                AddColumn("U_BXPField1", typeof(string));
                AddColumn("U_BXPField2", typeof(string));
                AddColumn("U_BXPField3", typeof(string));
                AddColumn("U_BXPField4", typeof(string));
                AddColumn("U_BXPMode", typeof(int));
            }
            /// <summary>
            /// These four indexes have to follow the constructor's order. Reordering AddColumn
            /// calls would silently point the module filter and the ordering at other columns.
            /// </summary>
            public DataColumn ModuleColumn { get { return Columns[0]; } }
            public DataColumn ScreenColumn { get { return Columns[1]; } }
            public DataColumn DataRepeaterColumn { get { return Columns[2]; } }
            public DataColumn IndexColumn { get { return Columns[3]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new CustSortingMethodDefinitionsRow(builder); }
        }

        public class CustSortingMethodDefinitionsRow : BxTypedRow
        {
            public CustSortingMethodDefinitionsRow(DataRowBuilder builder) : base(builder) { }
            public string Module { get { return GetString(0); } }
            public string Screen { get { return GetString(1); } }
            public string DataRepeater { get { return GetString(2); } }
            /// <summary>
            /// A DBNull index reads as 0, so it cannot be told apart from a stored 0.
            /// </summary>
            public int Index { get { return Get<int>(3); } }
            public string Description { get { return GetString(4); } }
            public string Field1 { get { return GetString(5); } }
            public string Field2 { get { return GetString(6); } }
            public string Field3 { get { return GetString(7); } }
            public string Field4 { get { return GetString(8); } }
            public VVCustomSortingModesEnum Mode { get { return (VVCustomSortingModesEnum)Get<int>(9); } }
        }

        /// <summary>The customized fields of the screens of a module (Module).</summary>
        public class CustomizationFieldsDataTable : BxTypedTable<CustomizationFieldsRow>
        {
            public CustomizationFieldsDataTable() : base("@BXPCUSTOMIZATIONFIELDS")
            {
                AddColumn("U_BXPModule", typeof(string));
                AddColumn("U_BXPScreen", typeof(string));
                AddColumn("U_BXPLabel", typeof(string));
                AddColumn("U_BXPFieldName", typeof(string));
                AddColumn("U_BXPFieldType", typeof(string));
                AddColumn("U_BXPFieldDisplayType", typeof(string));
                AddColumn("U_BXPFolderName", typeof(string));
                AddColumn("U_BXPOnExternalForm", typeof(string));
                AddColumn("U_BXPVisible", typeof(string));
                AddColumn("U_BXPReadOnly", typeof(string));
                AddColumn("U_BXPDataRepeater", typeof(string));
                AddColumn("U_BXPProtected", typeof(string));
                // Code is added last, so its index is 12. The customization-fields query orders by
                // screen and then by this column.
                AddColumn("Code", typeof(string));
            }
            public DataColumn ModuleColumn { get { return Columns[0]; } }
            public DataColumn ScreenColumn { get { return Columns[1]; } }
            /// <summary>
            /// If a column is inserted before Code, index 12 must change with it.
            /// </summary>
            public DataColumn CodeColumn { get { return Columns[12]; } }
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) { return new CustomizationFieldsRow(builder); }
        }

        public class CustomizationFieldsRow : BxTypedRow
        {
            public CustomizationFieldsRow(DataRowBuilder builder) : base(builder) { }
            public string Screen { get { return GetString(1); } }
            public string Label { get { return GetString(2); } }
            public string FieldName { get { return GetString(3); } }
            public string FieldType { get { return GetString(4); } }
            public string FieldDisplayType { get { return GetString(5); } }
            public string FolderName { get { return GetString(6); } }
            /// <summary>
            /// GetBool is true only for exactly "Y". A stored "N", DBNull or a lowercase "y" all
            /// read as false.
            /// </summary>
            public bool OnExternalForm { get { return GetBool(7); } }
            public bool Visible { get { return GetBool(8); } }
            public bool ReadOnly { get { return GetBool(9); } }
            /// <summary>
            /// Here DataRepeater is a Y/N flag read as bool, unlike the string DataRepeater column
            /// of the sorting-method rows.
            /// </summary>
            public bool DataRepeater { get { return GetBool(10); } }
            public bool Protected { get { return GetBool(11); } }
        }
    }
}
