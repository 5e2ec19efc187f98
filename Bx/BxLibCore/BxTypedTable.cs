// The shared base of the typed DataSets: a typed table whose TableName and ColumnNames are the database names, and its row.
using System;
using System.Data;

namespace BxLibCore
{
    /// <summary>
    /// A typed table: TableName and the ColumnNames are the database names; rows are created as TRow.
    /// </summary>
    public abstract class BxTypedTable<TRow> : TypedTableBase<TRow> where TRow : DataRow
    {
        protected BxTypedTable(string tableName)
        {
            TableName = tableName;
        }

        protected void AddColumn(string columnName, Type dataType)
        {
            Columns.Add(columnName, dataType);
        }

        public int Count { get { return Rows.Count; } }

        public TRow this[int index] { get { return (TRow)Rows[index]; } }

        protected override Type GetRowType() { return typeof(TRow); }
    }

    /// <summary>
    /// A typed row: DBNull reads as null/0/DateTime.MinValue; flags are stored as "Y"/"N", times as HHMM integers.
    /// </summary>
    public abstract class BxTypedRow : DataRow
    {
        protected BxTypedRow(DataRowBuilder builder) : base(builder) { }

        protected T Get<T>(int column)
        {
            object value = this[column];
            return value == DBNull.Value ? default(T) : (T)value;
        }

        protected string GetString(int column)
        {
            object value = this[column];
            return value == DBNull.Value ? null : (string)value;
        }

        protected bool GetBool(int column) { return GetString(column) == "Y"; }

        protected DateTime GetDate(int column) { return Get<DateTime>(column); }

        protected BxTime GetTime(int column)
        {
            object value = this[column];
            return value == DBNull.Value ? default(BxTime) : new BxTime((int)value);
        }

        protected void SetValue(int column, object value) { this[column] = value ?? DBNull.Value; }

        protected void SetBool(int column, bool value) { this[column] = value ? "Y" : "N"; }

        protected void SetDate(int column, DateTime value) { this[column] = value == DateTime.MinValue ? (object)DBNull.Value : value; }

        protected void SetTime(int column, BxTime value) { this[column] = value.SBOInternalFormatInteger; }
    }
}
