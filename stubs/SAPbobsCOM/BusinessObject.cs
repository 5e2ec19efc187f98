// Stand-in for the SAP Business One DI API: what every business object shares, a header row and its lines kept in
// memory, read from and written to the object's SAP tables.
using System;
using System.Collections.Generic;
using System.Linq;
using MySqlConnector;

namespace SAPbobsCOM
{
    public interface IUserFields
    {
        Fields Fields { get; }
    }

    /// <summary>The add-on fields (U_...) of the header or of the current line.</summary>
    public class UserFields : IUserFields
    {
        private readonly Fields myFields;

        internal UserFields(Company company, string table, Func<SapRow> row)
        {
            myFields = new Fields(new RowFieldSource(company, table, row));
        }

        public Fields Fields
        {
            get { return myFields; }
        }

        private class RowFieldSource : FieldSource
        {
            private readonly Company myCompany;
            private readonly string myTable;
            private readonly Func<SapRow> myRow;

            public RowFieldSource(Company company, string table, Func<SapRow> row)
            {
                myCompany = company;
                myTable = table;
                myRow = row;
            }

            public override IList<ColumnInfo> Columns
            {
                get { return myCompany.UserColumns(myTable); }
            }

            public override object Get(ColumnInfo column)
            {
                return myRow().Get(column.Name);
            }

            public override void Set(ColumnInfo column, object value)
            {
                myRow().Set(column.Name, value);
            }
        }
    }

    /// <summary>One row of a SAP table: column -> value. Touched once read from the table or set.</summary>
    internal class SapRow
    {
        public readonly Dictionary<string, object> Values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        public bool Touched;

        public object Get(string column)
        {
            object value;
            return Values.TryGetValue(column, out value) ? value : null;
        }

        public void Set(string column, object value)
        {
            Values[column] = value;
            Touched = true;
        }

        public string Str(string column)
        {
            return Convert.ToString(Get(column));
        }

        public int Int(string column)
        {
            return Convert.ToInt32(Get(column) ?? 0);
        }

        public double Dbl(string column)
        {
            return Convert.ToDouble(Get(column) ?? 0);
        }

        public DateTime Date(string column)
        {
            return Convert.ToDateTime(Get(column) ?? DateTime.MinValue);
        }

        /// <summary>A one-letter SAP code as the enum whose values are those letters.</summary>
        public T Code<T>(string column)
        {
            string code = Str(column);
            return (T)Enum.ToObject(typeof(T), code.Length > 0 ? (int)code[0] : 0);
        }

        public void SetCode(string column, Enum value)
        {
            Set(column, ((char)Convert.ToInt32(value)).ToString());
        }
    }

    /// <summary>
    /// The rows of one business object: the header in Table (key column Key) and, when LineTable is given, its lines
    /// in LineTable (parent column LineParent, line number LineNum, item column LineItem). Numbered objects (Number:
    /// their document number column) get the next DocEntry and number on Add. A new object has one empty line; lines
    /// left empty are not written. Columns are named as in the database (the typed tables' names).
    /// </summary>
    internal class SapObject
    {
        public readonly Company Company;
        public readonly string Table, Key, Number, LineTable, LineParent, LineNum, LineItem;
        private readonly object[] myLineDefaults;
        public SapRow Header = new SapRow();
        public List<SapRow> Lines = new List<SapRow>();
        public int Current;
        private bool myLoaded;

        public SapObject(Company company, string table, string key, string number, string lineTable = null, string lineParent = null, string lineNum = null, string lineItem = null, params object[] lineDefaults)
        {
            Company = company;
            Table = table;
            Key = key;
            Number = number;
            LineTable = lineTable;
            LineParent = lineParent;
            LineNum = lineNum;
            LineItem = lineItem;
            myLineDefaults = lineDefaults;
            if (LineTable != null) AddLine();
        }

        public SapRow Line
        {
            get { return Lines[Current]; }
        }

        public UserFields HeaderUserFields()
        {
            return new UserFields(Company, Table, () => Header);
        }

        public UserFields LineUserFields()
        {
            return new UserFields(Company, LineTable, () => Line);
        }

        #region Lines
        /// <summary>Appends an empty line (line defaults: column, value, ...) with the next line number; it becomes current.</summary>
        public void AddLine()
        {
            var line = new SapRow();
            for (int i = 0; i < myLineDefaults.Length; i += 2)
                line.Values[(string)myLineDefaults[i]] = myLineDefaults[i + 1];
            line.Values[LineNum] = Lines.Count == 0 ? 0 : Lines.Max(l => l.Int(LineNum)) + 1;
            Lines.Add(line);
            Current = Lines.Count - 1;
        }

        public void SetCurrentLine(int lineNum)
        {
            if (lineNum < 0 || lineNum >= Lines.Count) throw new ArgumentOutOfRangeException("lineNum");
            Current = lineNum;
        }

        /// <summary>Removes the current line; the next one becomes current (an empty one when none is left).</summary>
        public void DeleteLine()
        {
            Lines.RemoveAt(Current);
            if (Lines.Count == 0) AddLine();
            Current = Math.Min(Current, Lines.Count - 1);
        }
        #endregion

        #region Read and write
        public bool GetByKey(object key)
        {
            Company.SetLastError(0, "");
            SapRow header = ReadRows(Table, Key, key).FirstOrDefault();
            if (header == null)
            {
                myLoaded = false;
                Company.SetLastError(Company.ErrNotFound, "No " + Table + " record with key " + key);
                return false;
            }
            Header = header;
            Lines = LineTable == null ? new List<SapRow>() : ReadRows(LineTable, LineParent, key).OrderBy(l => l.Int(LineNum)).ToList();
            Current = 0;
            if (LineTable != null && Lines.Count == 0) AddLine();
            myLoaded = true;
            return true;
        }

        /// <summary>Inserts header and lines, then runs the writes of also; 0 or an error code, and nothing written on an error.</summary>
        public int Add(Action also = null)
        {
            if (Number == null && string.IsNullOrEmpty(Header.Str(Key)))
                return Company.SetLastError(Company.ErrInvalid, Table + ": " + Key + " is missing");
            string error = CheckLines();
            if (error != null) return Company.SetLastError(Company.ErrInvalid, error);
            int result = Company.Write(() =>
            {
                if (Number != null)
                {
                    Header.Values[Key] = NextNumber(Key);
                    Header.Values[Number] = NextNumber(Number);
                }
                Insert(Table, Header);
                WriteLines();
                if (also != null) also();
            });
            if (result == 0)
            {
                myLoaded = true;
                Company.SetNewObjectKey(Header.Get(Key));
            }
            return result;
        }

        /// <summary>Writes back the header and replaces the lines of an object read with GetByKey.</summary>
        public int Update()
        {
            if (!myLoaded) return Company.SetLastError(Company.ErrNotFound, Table + ": no record read to update");
            string error = CheckLines();
            if (error != null) return Company.SetLastError(Company.ErrInvalid, error);
            return Company.Write(() =>
            {
                List<string> columns = Header.Values.Keys.Where(c => !c.Equals(Key, StringComparison.OrdinalIgnoreCase)).ToList();
                if (columns.Count > 0)
                    Company.Execute("UPDATE \"" + Table + "\" SET " + string.Join(", ", columns.Select((c, i) => "\"" + c + "\" = @p" + (i + 1))) +
                        " WHERE \"" + Key + "\" = @p0", new[] { Header.Get(Key) }.Concat(columns.Select(c => Header.Get(c))).ToArray());
                if (LineTable != null) Company.Execute("DELETE FROM \"" + LineTable + "\" WHERE \"" + LineParent + "\" = @p0", Header.Get(Key));
                WriteLines();
            });
        }

        /// <summary>Deletes the object read with GetByKey, header and lines; 0 or an error code.</summary>
        public int Remove()
        {
            if (!myLoaded) return Company.SetLastError(Company.ErrNotFound, Table + ": no record read to remove");
            int result = Company.Write(() =>
            {
                if (LineTable != null) Company.Execute("DELETE FROM \"" + LineTable + "\" WHERE \"" + LineParent + "\" = @p0", Header.Get(Key));
                Company.Execute("DELETE FROM \"" + Table + "\" WHERE \"" + Key + "\" = @p0", Header.Get(Key));
            });
            if (result == 0) myLoaded = false;
            return result;
        }

        /// <summary>A line that was filled in needs its item, unless it is a text line.</summary>
        private string CheckLines()
        {
            if (LineTable == null) return null;
            foreach (SapRow line in Lines)
                if (line.Touched && string.IsNullOrEmpty(line.Str(LineItem)) && string.IsNullOrEmpty(line.Str("LineText")))
                    return LineTable + " line " + line.Int(LineNum) + ": " + LineItem + " is missing";
            return null;
        }

        private void WriteLines()
        {
            if (LineTable == null) return;
            foreach (SapRow line in Lines.Where(l => l.Touched))
            {
                line.Values[LineParent] = Header.Get(Key);
                Insert(LineTable, line);
            }
        }

        private int NextNumber(string column)
        {
            return Convert.ToInt32(Company.Scalar("SELECT COALESCE(MAX(\"" + column + "\"), 0) + 1 FROM \"" + Table + "\" FOR UPDATE"));
        }

        private void Insert(string table, SapRow row)
        {
            List<string> columns = row.Values.Keys.ToList();
            Company.Execute("INSERT INTO \"" + table + "\" (" + string.Join(", ", columns.Select(c => "\"" + c + "\"")) + ") VALUES (" +
                string.Join(", ", columns.Select((c, i) => "@p" + i)) + ")", columns.Select(c => row.Get(c)).ToArray());
        }

        private List<SapRow> ReadRows(string table, string keyColumn, object key)
        {
            var rows = new List<SapRow>();
            using (MySqlCommand command = Company.Command("SELECT * FROM \"" + table + "\" WHERE \"" + keyColumn + "\" = @p0", key))
            using (MySqlDataReader reader = command.ExecuteReader())
                while (reader.Read())
                {
                    var row = new SapRow { Touched = true };
                    for (int i = 0; i < reader.FieldCount; i++)
                        row.Values[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                    rows.Add(row);
                }
            return rows;
        }
        #endregion
    }
}
