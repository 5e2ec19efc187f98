// Base classes of the data objects: an object row holds the values of one typed row (copied property by
// property, by name) and an object list holds object rows and moves them to and from a typed table.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using BxLibCore;

namespace BxPPSDataSets.DataObjects
{
    /// <summary>Loads from / saves to a typed table without knowing its row type (navigation properties).</summary>
    internal interface IBxDataObjectList
    {
        void LoadFromDataTableWithAllProperties(DataTable table);
        void SaveToDataTableWithAllProperties(DataTable table);
    }

    internal interface IBxDataObjectRow
    {
        void LoadFromDataRow(DataRow row);
    }

    public abstract class BxDataObjectRow<TRow> : IBxDataObjectRow where TRow : DataRow
    {
        private static readonly ConcurrentDictionary<Tuple<Type, Type>, PropertyInfo[]> myProperties = new ConcurrentDictionary<Tuple<Type, Type>, PropertyInfo[]>();

        /// <summary>A new object is to be added; a loaded one takes the state of its row.</summary>
        public DataRowState RowState { get; set; } = DataRowState.Added;

        /// <summary>
        /// Takes every property that the row has under the same name (a row property, else the table's
        /// "&lt;Name&gt;Column"): DBNull gives the default, child tables become object lists, child rows object
        /// rows. A row that is in no table counts as a new one.
        /// </summary>
        public void LoadFromDataRowWithAllProperties(TRow row)
        {
            foreach (PropertyInfo p in Properties(row))
            {
                Type type = p.PropertyType;
                PropertyInfo rowProperty = RowProperty(row, p.Name);
                DataColumn column = rowProperty == null ? ColumnOf(row, p.Name) : null;
                object value = rowProperty != null ? rowProperty.GetValue(row) : row.IsNull(column) ? null : FromColumn(row[column], type);
                if (value is DataTable && typeof(IBxDataObjectList).IsAssignableFrom(type))
                {
                    var list = (IBxDataObjectList)Activator.CreateInstance(type);
                    list.LoadFromDataTableWithAllProperties((DataTable)value);
                    value = list;
                }
                else if (value is DataRow && typeof(IBxDataObjectRow).IsAssignableFrom(type))
                {
                    var objectRow = (IBxDataObjectRow)Activator.CreateInstance(type);
                    objectRow.LoadFromDataRow((DataRow)value);
                    value = objectRow;
                }
                else if (value != null && (value = Fit(value, type)) == null)
                    continue;
                p.SetValue(this, value == null && type.IsValueType ? Activator.CreateInstance(type) : value);
            }
            RowState = row.RowState == DataRowState.Detached ? DataRowState.Added : row.RowState;
        }

        /// <summary>
        /// Writes every property that the row has under the same name: null as DBNull, object lists as new
        /// child tables. The row's own state is left to the caller.
        /// </summary>
        public void SaveToDataRowWithAllProperties(TRow row)
        {
            SaveToDataRow(row, true);
        }

        /// <summary>Writes the values of the row's own fields (as SaveToDataRowWithAllProperties, without child tables and rows).</summary>
        public void SaveToDataRow(TRow row)
        {
            SaveToDataRow(row, false);
        }

        private void SaveToDataRow(TRow row, bool withChildren)
        {
            foreach (PropertyInfo p in Properties(row))
            {
                object value = p.GetValue(this);
                PropertyInfo rowProperty = RowProperty(row, p.Name);
                if (rowProperty == null)
                {
                    DataColumn column = ColumnOf(row, p.Name);
                    row[column] = ToColumn(value, column.DataType);
                    continue;
                }
                Type rowType = rowProperty.PropertyType;
                if (!withChildren && (typeof(DataTable).IsAssignableFrom(rowType) || typeof(DataRow).IsAssignableFrom(rowType)))
                    continue;
                if (value is IBxDataObjectList && typeof(DataTable).IsAssignableFrom(rowType))
                {
                    var table = (DataTable)Activator.CreateInstance(rowType);
                    ((IBxDataObjectList)value).SaveToDataTableWithAllProperties(table);
                    value = table;
                }
                if (value != null && (value = Fit(value, rowType)) == null)
                    continue;
                if (value != null || !rowType.IsValueType)
                    rowProperty.SetValue(row, value);
            }
        }

        /// <summary>
        /// Readies a new object for the calculation: Code and Name get the temporary code, child lists and
        /// dictionaries start empty, values start at their defaults.
        /// </summary>
        public void DoInitializationToWorkAroundTheADONETInsanity(string tempCode)
        {
            foreach (PropertyInfo p in GetType().GetProperties().Where(p => p.CanWrite && p.GetIndexParameters().Length == 0 && p.Name != "RowState"))
            {
                Type type = p.PropertyType;
                if (p.Name == "Code" || p.Name == "Name")
                    p.SetValue(this, tempCode);
                else if (type.IsValueType)
                    p.SetValue(this, Activator.CreateInstance(type));
                else if (typeof(IEnumerable).IsAssignableFrom(type) && type != typeof(string) && type.GetConstructor(Type.EmptyTypes) != null)
                    p.SetValue(this, Activator.CreateInstance(type));
            }
            RowState = DataRowState.Added;
        }

        void IBxDataObjectRow.LoadFromDataRow(DataRow row)
        {
            LoadFromDataRowWithAllProperties((TRow)row);
        }

        /// <summary>The object's properties that the row has, as a row property or as a column.</summary>
        private PropertyInfo[] Properties(TRow row)
        {
            return myProperties.GetOrAdd(Tuple.Create(GetType(), row.GetType()), key =>
                key.Item1.GetProperties().Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && p.Name != "RowState"
                    && (RowProperty(row, p.Name) != null || ColumnOf(row, p.Name) != null)).ToArray());
        }

        private static PropertyInfo RowProperty(DataRow row, string name)
        {
            PropertyInfo p = row.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
            return p != null && p.DeclaringType != typeof(DataRow) && p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 ? p : null;
        }

        /// <summary>The column of a value the row has no property for: the table's "&lt;Name&gt;Column".</summary>
        private static DataColumn ColumnOf(DataRow row, string name)
        {
            PropertyInfo p = row.Table.GetType().GetProperty(name + "Column", BindingFlags.Public | BindingFlags.Instance);
            return p == null ? null : p.GetValue(row.Table) as DataColumn;
        }

        /// <summary>A stored value as the property type: flags "Y"/"N", times HHMM, enums by their VV helper.</summary>
        private static object FromColumn(object value, Type type)
        {
            if (type == typeof(bool) && value is string)
                return (string)value == "Y";
            if (type == typeof(BxTime) && value is int)
                return new BxTime((int)value);
            if (type.IsEnum && value is string)
            {
                MethodInfo toEnum = Helper(type, "ToEnum", typeof(string));
                int number;
                return toEnum != null ? toEnum.Invoke(null, new[] { value }) : int.TryParse((string)value, out number) ? Enum.ToObject(type, number) : Enum.Parse(type, (string)value, true);
            }
            return value;
        }

        /// <summary>A property value as the column stores it (the reverse of FromColumn); null and DateTime.MinValue as DBNull.</summary>
        private static object ToColumn(object value, Type columnType)
        {
            if (value == null || value is DateTime && (DateTime)value == DateTime.MinValue)
                return DBNull.Value;
            if (value is bool && columnType == typeof(string))
                return (bool)value ? "Y" : "N";
            if (value is BxTime)
                return ((BxTime)value).SBOInternalFormatInteger;
            if (value is Enum && columnType == typeof(string))
            {
                MethodInfo toString = Helper(value.GetType(), "ToString", value.GetType());
                return toString != null ? toString.Invoke(null, new[] { value }) : Convert.ToInt32(value).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            return Fit(value, columnType) ?? value;
        }

        /// <summary>The VV helper of an enum (VVXEnum -> BxPPSDataSet.VVX) that turns it into its database value and back.</summary>
        private static MethodInfo Helper(Type enumType, string name, Type parameterType)
        {
            Type helper = enumType.DeclaringType == null ? null : enumType.DeclaringType.GetNestedType(enumType.Name.Substring(0, enumType.Name.Length - 4));
            return helper == null ? null : helper.GetMethod(name, new[] { parameterType });
        }

        /// <summary>The value as the given type (numbers and enums converted), null when it does not fit.</summary>
        private static object Fit(object value, Type type)
        {
            if (type.IsInstanceOfType(value))
                return value;
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            if (target.IsEnum && (value is int || value is short || value is long))
                return Enum.ToObject(target, value);
            if (value is IConvertible && !(value is string) && (target.IsPrimitive || target == typeof(decimal)))
                return Convert.ChangeType(value is Enum ? Convert.ToInt32(value) : value, target, System.Globalization.CultureInfo.InvariantCulture);
            return null;
        }
    }

    public class BxDataObjectList<TObject, TRow> : List<TObject>, IBxDataObjectList where TObject : BxDataObjectRow<TRow>, new() where TRow : DataRow
    {
        /// <summary>Adds one object for every row of the table that is not deleted.</summary>
        public void LoadFromDataTableWithAllProperties(DataTable table)
        {
            foreach (DataRow row in table.Rows)
            {
                if (row.RowState == DataRowState.Deleted)
                    continue;
                var objectRow = new TObject();
                objectRow.LoadFromDataRowWithAllProperties((TRow)row);
                Add(objectRow);
            }
        }

        /// <summary>
        /// Appends one row for every object; each row gets the state of its object (a loaded, unchanged
        /// object gives an unchanged row, which the caller flags when it must be written).
        /// </summary>
        public void SaveToDataTableWithAllProperties(DataTable table)
        {
            foreach (TObject objectRow in this)
            {
                var row = (TRow)table.NewRow();
                objectRow.SaveToDataRowWithAllProperties(row);
                table.Rows.Add(row);
                if (objectRow.RowState == DataRowState.Added)
                    continue;
                row.AcceptChanges();
                if (objectRow.RowState == DataRowState.Modified)
                    row.SetModified();
            }
        }

        /// <summary>The objects that match, for a predicate written over the base type.</summary>
        public List<TObject> FindAll(Predicate<BxDataObjectRow<TRow>> match)
        {
            return base.FindAll(o => match(o));
        }
    }
}
