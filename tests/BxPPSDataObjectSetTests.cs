// Tests of the data objects' own rules: copying to and from typed rows and tables, the finders, the BoM data set.
using System.Collections.Generic;
using System.Data;
using BxPPSDataSets;
using BxPPSDataSets.DataObjects;
using Xunit;
using static BxPPSDataSets.BxPPSDataSet;
using static BxPPSDataSets.DataObjects.BxPPSDataObjectSet;

namespace Tests
{
    /// <summary>
    /// The class needs no database: every test copies between typed ADO.NET rows or tables and the
    /// data-object wrappers in memory.
    /// </summary>
    public class BxPPSDataObjectSetTests
    {
        [Fact]
        public void LoadTakesRowPropertiesAndColumnsAndTheRowState()
        {
            var table = new ProductionOrdersDataTable();
            var row = table.NewProductionOrdersRow();
            row.AbsoluteEntrySBO = 7;
            // BaseQuantity and the flag are set through their columns, while AbsoluteEntrySBO uses
            // the typed property, so loading is tested from both kinds of access.
            row[table.BaseQuantityColumn] = 2.5m;
            row[table.IsDueAndBeginDatesInvalidatedColumn] = "Y";
            table.AddProductionOrdersRow(row);
            table.AcceptChanges();

            var order = new ProductionOrdersObjectRow();
            order.LoadFromDataRowWithAllProperties(row);

            Assert.Equal(7, order.AbsoluteEntrySBO);
            Assert.Equal(2.5m, order.BaseQuantity);
            Assert.True(order.IsDueAndBeginDatesInvalidated);
            // ItemNoSBO was never set, so its null column loads as a null string.
            Assert.Null(order.ItemNoSBO);
            Assert.Equal(DataRowState.Unchanged, order.RowState);

            // The object starts as Unchanged, but loading from a row that was never added to a
            // table sets it to Added.
            var detached = new ProductionOrdersObjectRow { RowState = DataRowState.Unchanged };
            detached.LoadFromDataRowWithAllProperties(table.NewProductionOrdersRow());
            Assert.Equal(DataRowState.Added, detached.RowState);
        }

        [Fact]
        public void SaveWritesRowPropertiesColumnsAndNullAsDBNull()
        {
            var table = new ProductionOrdersDataTable();
            var row = table.NewProductionOrdersRow();
            // "OLD" is overwritten with a null column because the object's ItemNoSBO is null,
            // which the last assert checks.
            row.ItemNoSBO = "OLD";
            new ProductionOrdersObjectRow { AbsoluteEntrySBO = 3, BaseQuantity = 4m, IsDueAndBeginDatesInvalidated = false }.SaveToDataRowWithAllProperties(row);

            Assert.Equal(3, row.AbsoluteEntrySBO);
            Assert.Equal(4m, row[table.BaseQuantityColumn]);
            // A false bool is stored as "N", the counterpart of the "Y" read in the load test.
            Assert.Equal("N", row[table.IsDueAndBeginDatesInvalidatedColumn]);
            Assert.True(row.IsNull(table.ItemNoSBOColumn));
        }

        [Fact]
        public void ProductionOrderTypeIsTheSAPLetter()
        {
            var table = new ProductionOrdersDataTable();
            var row = table.NewProductionOrdersRow();
            // The column holds a single letter; "P" loads as Special, and
            // ProductionOrderFromProductTree saves back as "S".
            row[table.ProductionOrderTypeSBOColumn] = "P";
            var order = new ProductionOrdersObjectRow();
            order.LoadFromDataRowWithAllProperties(row);
            Assert.Equal(VVProductionOrderTypeEnum.Special, order.ProductionOrderTypeSBO);

            order.ProductionOrderTypeSBO = VVProductionOrderTypeEnum.ProductionOrderFromProductTree;
            order.SaveToDataRowWithAllProperties(row);
            Assert.Equal("S", row[table.ProductionOrderTypeSBOColumn]);
        }

        [Fact]
        public void SaveToTableGivesEachRowTheStateOfItsObject()
        {
            // The first object has no RowState assigned and is saved as Added; the other two keep
            // the states they are given.
            var list = new ProductionOrdersObjectList
            {
                new ProductionOrdersObjectRow { AbsoluteEntrySBO = 1 },
                new ProductionOrdersObjectRow { AbsoluteEntrySBO = 2, RowState = DataRowState.Unchanged },
                new ProductionOrdersObjectRow { AbsoluteEntrySBO = 3, RowState = DataRowState.Modified },
            };
            var table = new ProductionOrdersDataTable();
            list.SaveToDataTableWithAllProperties(table);

            // Each new table row gets its object's state, in list order.
            Assert.Equal(new[] { DataRowState.Added, DataRowState.Unchanged, DataRowState.Modified }, new[] { table[0].RowState, table[1].RowState, table[2].RowState });
            Assert.Equal(3, table[2].AbsoluteEntrySBO);
        }

        [Fact]
        public void LoadFromTableSkipsDeletedRowsAndTurnsChildTablesIntoLists()
        {
            var schemas = new MaCCCostSchemaDataTable();
            // NewRow returns the base DataRow type, so it is cast to the typed row in order to
            // attach a Lines child table.
            var schema = (MaCCCostSchemaRow)schemas.NewRow();
            schema[schemas.CodeColumn] = "S1";
            schema.Lines = new MaCCCostSchemaLineDataTable();
            var line = schema.Lines.NewRow();
            line[schema.Lines.LineNoColumn] = 5;
            schema.Lines.Rows.Add(line);
            schemas.Rows.Add(schema);
            // The second row is accepted and then deleted, so it stays in the table in the Deleted
            // state, which the load must skip.
            var gone = schemas.NewRow();
            schemas.Rows.Add(gone);
            schemas.AcceptChanges();
            gone.Delete();

            var list = new MaCCCostSchemaObjectList();
            list.LoadFromDataTableWithAllProperties(schemas);

            Assert.Single(list);
            Assert.Equal("S1", list[0].Code);
            // The child table of the schema is turned into a list on the object, so LineCount is 1
            // and the line keeps LineNo 5.
            Assert.Equal(1, list[0].LineCount);
            Assert.Equal(5, list[0].Lines[0].LineNo);
        }

        [Fact]
        public void InitializationSetsTheTemporaryCodeAndEmptyChildren()
        {
            var line = new MaCCPriceSchemaLineObjectRow { Value = 3m };
            // The initialization puts the given temporary code into both Code and Name and resets
            // Value from 3 to 0.
            line.DoInitializationToWorkAroundTheADONETInsanity("#01");
            Assert.Equal("#01", line.Code);
            Assert.Equal("#01", line.Name);
            Assert.Equal(0m, line.Value);

            var calculated = new MaCCCalculatedObjectObjectRow();
            // For an object with child lists, the initialization creates the lists empty rather
            // than leaving them null.
            calculated.DoInitializationToWorkAroundTheADONETInsanity("#02");
            Assert.Empty(calculated.Lines);
            Assert.Empty(calculated.CalculatedIntermediateCosts);

            var supplier = new ProductTreeOperationSuppliersObjectRow();
            // With the flag true, index 1 gives "#1" in Code and Name; this is a different form
            // from the "-3" that BxCoreUtility.SetCodeAndName gives a DataRow.
            BxPPSDataObjectSet.SetCodeAndName(supplier, 1, true);
            Assert.Equal("#1", supplier.Code);
            Assert.Equal("#1", supplier.Name);
        }

        [Fact]
        public void FindersMatchTheirKeys()
        {
            var lines = new ProductTrees_LinesObjectList
            {
                new ProductTrees_LinesObjectRow { ParentItemSBO = "P1", ItemCodeSBO = "A", LineNumberSBO = 0, BxID = "L0" },
                new ProductTrees_LinesObjectRow { ParentItemSBO = "P1", ItemCodeSBO = "A", LineNumberSBO = 1, BxID = "L1" },
            };
            // Lowercase "p1" and "a" still find the rows stored as "P1" and "A", so this finder
            // compares the codes case-insensitively; line number 1 selects L1.
            Assert.Equal("L1", lines.FindRowByProductCodeAndItemCodeAndLineNumber("p1", "a", 1).BxID);
            Assert.Equal("L0", lines.FindRowByProductCodeAndLineNumber("P1", 0).BxID);
            // A BxID that no row has gives null, not an exception.
            Assert.Null(lines.FindRowByBxID("L9"));
            // FindAll passes the base row type to the predicate, so the delegate casts it to reach
            // LineNumberSBO; one row has line number 1.
            Assert.Single(lines.FindAll(delegate(BxDataObjectRow<ProductTrees_LinesRow> row) { return ((ProductTrees_LinesObjectRow)row).LineNumberSBO == 1; }));

            var requirements = new ProductionOrderOperationResourceRequirementsObjectList
            {
                new ProductionOrderOperationResourceRequirementsObjectRow { ProductionOrderOperationID = "O1", ResourceType = VVOperationResourceTypeEnum.Tool, Code = "R1" },
                new ProductionOrderOperationResourceRequirementsObjectRow { ProductionOrderOperationID = "O1", ResourceType = VVOperationResourceTypeEnum.WorkCenter, Code = "R2" },
                new ProductionOrderOperationResourceRequirementsObjectRow { ProductionOrderOperationID = "O2", ResourceType = VVOperationResourceTypeEnum.WorkCenter, Code = "R3" },
            };
            // The first row for O1 is a Tool, so the first match for O1 and WorkCenter is R2.
            Assert.Equal("R2", requirements.FindFirstRowByOperationIDAndResourceType("O1", VVOperationResourceTypeEnum.WorkCenter).Code);
            // The resource-type finder ignores the operation, so R2 on O1 and R3 on O2 make 2.
            Assert.Equal(2, requirements.FindRowsByResourceType(VVOperationResourceTypeEnum.WorkCenter).Count);
        }

        [Fact]
        public void BoMDataSetFindsTheOperationOfALineAndItsRequirements()
        {
            var data = new BxMRPDataSet();
            var operation = new ProductTreeOperationObjectRow { Code = "L1" };
            // Operations are found through this dictionary, keyed by the line's BxID.
            data.ProductTreeOperationDictionary.Add("L1", operation);
            data.ProductTreeOperationResurceRequirementDataTable.Add(new ProductTreeOperationResourceRequirementsObjectRow { ProductTreeOperationID = "L1", Feature = "F" });
            data.ProductTreeOperationResurceRequirementDataTable.Add(new ProductTreeOperationResourceRequirementsObjectRow { ProductTreeOperationID = "L2", Feature = "G" });

            Assert.Same(operation, data.GetProductTreeOperationRowByProductTreesLine(new ProductTrees_LinesObjectRow { BxID = "L1" }));
            // BxID L2 has a requirement row but no dictionary entry, so no operation is found and
            // the result is null.
            Assert.Null(data.GetProductTreeOperationRowByProductTreesLine(new ProductTrees_LinesObjectRow { BxID = "L2" }));
            // Only the requirement whose ProductTreeOperationID equals the operation's Code, L1,
            // is returned.
            Assert.Equal("F", Assert.Single(data.GetProductTreeOperationResourceRequirementsRowsByProductTreeOperation(operation)).Feature);
            // A null operation gives an empty result rather than throwing.
            Assert.Empty(data.GetProductTreeOperationResourceRequirementsRowsByProductTreeOperation(null));
        }
    }
}
