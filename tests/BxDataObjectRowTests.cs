// Tests of SaveToDataRow of the data objects: the row's own fields only, as the goods receipt return (BxPPSBLLModule.OutsourcingReceipts) uses it.
using BxPPSDataSets.DataObjects;
using Xunit;
using static BxPPSDataSets.BxPPSDataSet;
using static BxPPSDataSets.DataObjects.BxPPSDataObjectSet;

namespace Tests
{
    /// <summary>
    /// The class has no fixture and needs no database; it works on typed rows in memory only.
    /// </summary>
    public class BxDataObjectRowTests
    {
        [Fact]
        public void SaveToDataRowWritesTheFieldsAndLeavesTheChildTables()
        {
            var schemas = new MaCCCostSchemaDataTable();
            var row = (MaCCCostSchemaRow)schemas.NewRow();
            var storedLines = new MaCCCostSchemaLineDataTable();
            // A known table is put on the row first, so the asserts can tell whether a save
            // replaces the row's child table.
            row.Lines = storedLines;
            var lines = new MaCCCostSchemaLineObjectList();
            lines.Add(new MaCCCostSchemaLineObjectRow { LineNo = 1 });
            var schema = new MaCCCostSchemaObjectRow { Code = "S2", Name = null, Lines = lines };

            // SaveToDataRow writes the object's own fields, storing Code and writing the null Name
            // as a null column, but leaves Lines as the same table instance.
            schema.SaveToDataRow(row);
            Assert.Equal("S2", row[schemas.CodeColumn]);
            Assert.True(row.IsNull(schemas.NameColumn));
            Assert.Same(storedLines, row.Lines);

            // SaveToDataRowWithAllProperties also rebuilds Lines from the object list, putting a
            // new table holding the one line on the row.
            schema.SaveToDataRowWithAllProperties(row);
            Assert.NotSame(storedLines, row.Lines);
            Assert.Equal(1, row.Lines.Rows.Count);
        }
    }
}
