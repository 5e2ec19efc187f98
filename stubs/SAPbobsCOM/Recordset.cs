// Stand-in for the SAP Business One DI API: recordsets and the fields of a row (query columns or add-on fields).
using System;
using System.Collections;
using System.Collections.Generic;
using MySqlConnector;

namespace SAPbobsCOM
{
    public interface IField
    {
        object Value { get; set; }
    }

    public interface IFields
    {
        Field Item(object Index);
    }

    /// <summary>Name, type and size of a field.</summary>
    internal class ColumnInfo
    {
        public readonly string Name;
        public readonly BoFieldTypes Type;
        public readonly int Size;

        public ColumnInfo(string name, BoFieldTypes type, int size)
        {
            Name = name;
            Type = type;
            Size = size;
        }

        /// <summary>The field type of a MariaDB data type.</summary>
        public static BoFieldTypes TypeOf(string dataType)
        {
            switch (dataType.ToLowerInvariant())
            {
                case "char": case "varchar": case "nvarchar": return BoFieldTypes.db_Alpha;
                case "tinyint": case "smallint": case "int": case "bigint": return BoFieldTypes.db_Numeric;
                case "date": case "datetime": case "timestamp": return BoFieldTypes.db_Date;
                case "decimal": case "double": case "float": return BoFieldTypes.db_Float;
                default: return BoFieldTypes.db_Memo;
            }
        }
    }

    /// <summary>Where the values of a Fields collection live: a recordset row or a row of a business object.</summary>
    internal abstract class FieldSource
    {
        public abstract IList<ColumnInfo> Columns { get; }
        public abstract object Get(ColumnInfo column);
        public abstract void Set(ColumnInfo column, object value);
    }

    public class Field : IField
    {
        private readonly FieldSource mySource;
        private readonly ColumnInfo myColumn;

        internal Field(FieldSource source, ColumnInfo column)
        {
            mySource = source;
            myColumn = column;
        }

        public string Name
        {
            get { return myColumn.Name; }
        }

        public BoFieldTypes Type
        {
            get { return myColumn.Type; }
        }

        /// <summary>The stand-in knows no sub types.</summary>
        public BoFldSubTypes SubType
        {
            get { return BoFldSubTypes.st_None; }
        }

        public int Size
        {
            get { return myColumn.Size; }
        }

        /// <summary>The value in the current row; null where the database has NULL.</summary>
        public object Value
        {
            get { return mySource.Get(myColumn); }
            set { mySource.Set(myColumn, value); }
        }
    }

    public class Fields : IFields, IEnumerable
    {
        private readonly FieldSource mySource;

        internal Fields(FieldSource source)
        {
            mySource = source;
        }

        public int Count
        {
            get { return mySource.Columns.Count; }
        }

        /// <summary>The field at a position or with a name; null when there is no such field.</summary>
        public Field Item(object Index)
        {
            IList<ColumnInfo> columns = mySource.Columns;
            if (Index is int)
            {
                int i = (int)Index;
                return i >= 0 && i < columns.Count ? new Field(mySource, columns[i]) : null;
            }
            foreach (ColumnInfo column in columns)
                if (string.Equals(column.Name, Convert.ToString(Index), StringComparison.OrdinalIgnoreCase))
                    return new Field(mySource, column);
            return null;
        }

        public IEnumerator GetEnumerator()
        {
            foreach (ColumnInfo column in mySource.Columns)
                yield return new Field(mySource, column);
        }
    }

    /// <summary>The rows of an SQL statement run on the company database, read with a cursor.</summary>
    public class Recordset
    {
        private readonly Company myCompany;
        private readonly RowSource mySource = new RowSource();

        internal Recordset(Company company)
        {
            myCompany = company;
        }

        /// <summary>Runs the SQL as given (in the company transaction when one is open) and moves to the first row.</summary>
        public void DoQuery(string QueryStr)
        {
            Query(QueryStr);
        }

        internal void Query(string sql, params object[] args)
        {
            mySource.ColumnList.Clear();
            mySource.Rows.Clear();
            mySource.Position = 0;
            using (MySqlCommand command = myCompany.Command(sql, args))
            using (MySqlDataReader reader = command.ExecuteReader())
            {
                for (int i = 0; i < reader.FieldCount; i++)
                    mySource.ColumnList.Add(new ColumnInfo(reader.GetName(i), ColumnInfo.TypeOf(reader.GetDataTypeName(i)), 0));
                while (reader.Read())
                {
                    var row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    mySource.Rows.Add(row);
                }
            }
        }

        public Fields Fields
        {
            get { return new Fields(mySource); }
        }

        public int RecordCount
        {
            get { return mySource.Rows.Count; }
        }

        public bool EoF
        {
            get { return mySource.Position >= mySource.Rows.Count; }
        }

        public void MoveNext()
        {
            if (!EoF) mySource.Position++;
        }

        private class RowSource : FieldSource
        {
            public readonly List<ColumnInfo> ColumnList = new List<ColumnInfo>();
            public readonly List<object[]> Rows = new List<object[]>();
            public int Position;

            public override IList<ColumnInfo> Columns
            {
                get { return ColumnList; }
            }

            public override object Get(ColumnInfo column)
            {
                if (Position >= Rows.Count) return null;
                object value = Rows[Position][ColumnList.IndexOf(column)];
                return value == DBNull.Value ? null : value;
            }

            public override void Set(ColumnInfo column, object value)
            {
                throw new InvalidOperationException("The fields of a recordset are read only.");
            }
        }
    }
}
