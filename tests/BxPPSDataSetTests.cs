// Tests of the typed BxPPSDataSet: the hand-written row/table logic, the value conversions and a round trip through MariaDB.
using System;
using System.Data;
using System.Linq;
using BxLibCore;
using BxPPSDataSets;
using MySqlConnector;
using Xunit;

namespace Tests
{
    public class BxPPSDataSetTests
    {
        /// <summary>
        /// The helper builds a free, productive WorkCenter segment on WC1 with amount, maximum and
        /// ratio all 1, and adds it to the table; the tests then change one field at a time.
        /// </summary>
        private static BxPPSDataSet.ResourceCapacitySegmentRow Segment(BxPPSDataSet.ResourceCapacitySegmentDataTable table, string code, DateTime from, DateTime to)
        {
            var row = table.NewResourceCapacitySegmentRow();
            row.Code = code;
            row.ResourceType = BxPPSDataSet.VVOperationResourceTypeEnum.WorkCenter;
            row.WorkCenterCode = "WC1";
            row.FromDateTimeTrans = from;
            row.ToDateTimeTrans = to;
            row.IsFree = true;
            row.IsProductive = true;
            // The chained assignment gives Amount and MaxAmount the same value, 1.
            row.Amount = row.MaxAmount = 1m;
            row.ProductiveRatio = 1m;
            table.AddResourceCapacitySegmentRow(row);
            return row;
        }

        [Fact]
        public void SegmentDurationIsInSecondsAndMidnightEndsOnTheNextDate()
        {
            var table = new BxPPSDataSet.ResourceCapacitySegmentDataTable();
            // The segment runs from 22:00 on 4 March to midnight, which starts 5 March.
            var seg = Segment(table, "1", new DateTime(2024, 3, 4, 22, 0, 0), new DateTime(2024, 3, 5));
            // The duration is derived from the two DateTimes: 2 hours is 7200 seconds.
            seg.RecalculateSegmentDuration();
            Assert.Equal(7200m, seg.Duration);
            // Midnight is split into the next date, 5 March, with time 0, and not into 4 March at
            // 2400.
            Assert.Equal(new DateTime(2024, 3, 5), seg.DateTo);
            Assert.Equal(0, seg.TimeTo.SBOInternalFormatInteger);
        }

        [Fact]
        public void OnlyFreeSegmentsOfTheSameResourceAndCapacityAreMergeable()
        {
            var table = new BxPPSDataSet.ResourceCapacitySegmentDataTable();
            // The two segments meet at 14:00, and this adjacent, otherwise equal pair is the case
            // that can be merged.
            var a = Segment(table, "1", new DateTime(2024, 3, 4, 6, 0, 0), new DateTime(2024, 3, 4, 14, 0, 0));
            var b = Segment(table, "2", new DateTime(2024, 3, 4, 14, 0, 0), new DateTime(2024, 3, 4, 22, 0, 0));
            Assert.True(a.IsMergeable(b));
            // A segment with an allocation code is no longer mergeable.
            b.ResourceAllocationCode = "A1";
            Assert.False(a.IsMergeable(b));
            // Each change is undone before the next one, so every assert tests a single
            // difference: allocation, then work center, then MaxAmount.
            b.ResourceAllocationCode = null;
            b.WorkCenterCode = "WC2";
            Assert.False(a.IsMergeable(b));
            b.WorkCenterCode = "WC1";
            b.MaxAmount = 2m;
            Assert.False(a.IsMergeable(b));
        }

        [Fact]
        public void AllocationsAreFoundByResourceOverlappingOrWithinAnInterval()
        {
            var table = new BxPPSDataSet.ResourceAllocationDataTable();
            // All allocations fall on 4 March; only the hours and the tool code vary.
            Action<string, string, int, int> add = (code, tool, fromHour, toHour) =>
            {
                var row = table.NewResourceAllocationRow();
                row.Code = code;
                row.ToolCode = tool;
                row.DateFrom = row.DateTo = new DateTime(2024, 3, 4);
                row.TimeFrom = new BxTime(fromHour, 0);
                row.TimeTo = new BxTime(toHour, 0);
                table.AddResourceAllocationRow(row);
            };
            add("A", "T1", 8, 10);
            add("B", "T1", 9, 17);
            add("C", "T1", 12, 13);
            // D covers the whole interval, but it is on tool T2, so no search for T1 returns it.
            add("D", "T2", 8, 18);
            DateTime from = new DateTime(2024, 3, 4, 10, 0, 0), to = new DateTime(2024, 3, 4, 16, 0, 0);
            var type = BxPPSDataSet.VVOperationResourceTypeEnum.OperationResourceTypeTool;
            // The search by resource alone returns every T1 row in insertion order.
            Assert.Equal(new[] { "A", "B", "C" }, table.FindRowsByResource(type, "T1").Select(r => r.Code));
            // The interval is 10:00 to 16:00; A ends exactly at 10:00 and is left out, so an end
            // that only touches the interval does not count as overlapping, while B and C overlap.
            Assert.Equal(new[] { "B", "C" }, table.FindRowsByResourceAndIncludingDates(type, "T1", from, to).Select(r => r.Code));
            // Only C, 12 to 13, lies wholly inside the interval; B starts at 9 and ends at 17.
            Assert.Equal(new[] { "C" }, table.FindRowsByResourceAndWithinDates(type, "T1", from, to).Select(r => r.Code));
        }

        [Fact]
        public void BookingsAreFoundByPostingCodeAfterAndBeforeARow()
        {
            var table = new BxPPSDataSet.PDCBookingDataTable();
            // The three rows are posted in the order GoToJob, QtyBooking, GoToJob.
            foreach (var code in new[] { BxPPSDataSet.VVPDCPostingCodeEnum.GoToJob, BxPPSDataSet.VVPDCPostingCodeEnum.QtyBooking, BxPPSDataSet.VVPDCPostingCodeEnum.GoToJob })
            {
                var row = table.NewPDCBookingRow();
                // The count is read before each add, so the codes are "0", "1" and "2".
                row.Code = table.Count.ToString();
                row.PostingCode = code;
                table.AddPDCBookingRow(row);
            }
            // Both searches start from the QtyBooking row, which is not a GoToJob, and move in
            // opposite directions to rows 2 and 0.
            Assert.Same(table[2], table.FindNextRowByPostingCode(table[1], BxPPSDataSet.VVPDCPostingCodeEnum.GoToJob));
            Assert.Same(table[0], table.FindPreviousRowByPostingCode(table[1], BxPPSDataSet.VVPDCPostingCodeEnum.GoToJob));
            // No row follows the last one, so the result is null.
            Assert.Null(table.FindNextRowByPostingCode(table[2], BxPPSDataSet.VVPDCPostingCodeEnum.GoToJob));
        }

        [Fact]
        public void ValuesAreStoredAsTheDatabaseKeepsThem()
        {
            // Statuses are stored as SAP letters: boposReleased is "R", Closed is "L", and "C"
            // reads back as Cancelled.
            Assert.Equal("R", BxPPSDataSet.VVProductionOrderStatus.ToString(BxPPSDataSet.VVProductionOrderStatusEnum.boposReleased));
            Assert.Equal("L", BxPPSDataSet.VVProductionOrderStatus.ToString(BxPPSDataSet.VVProductionOrderStatusEnum.Closed));
            Assert.Equal(BxPPSDataSet.VVProductionOrderStatusEnum.Cancelled, BxPPSDataSet.VVProductionOrderStatus.ToEnum("C"));
            // The posting code is stored as an int; QtyBooking is 6, the value the literal SQL of
            // the database test filters on.
            Assert.Equal(6, BxPPSDataSet.VVPDCPostingCode.ToInt(BxPPSDataSet.VVPDCPostingCodeEnum.QtyBooking));

            var table = new BxPPSDataSet.PDCBookingDataTable();
            var row = table.NewPDCBookingRow();
            // The typed setters store the database forms: true as "Y", 13:30 as the int 1330, and
            // NULL_Date as a null column.
            row.IsUndone = true;
            row.PostingTime = new BxTime(13, 30);
            row.PostingDate = BxCoreUtility.NULL_Date;
            Assert.Equal("Y", row[table.IsUndoneColumn]);
            Assert.Equal(1330, row[table.PostingTimeColumn]);
            Assert.Equal(DBNull.Value, row[table.PostingDateColumn]);
            // Unset fields read as null for a string and 0 for a decimal, not as an exception from
            // the typed getter.
            Assert.Null(row.Name);
            Assert.Equal(0m, row.CompletedQuantity);
        }
    }

    /// <summary>
    /// The test that needs MariaDB is in its own class, so only this class takes the database
    /// fixture.
    /// </summary>
    public class BxPPSDataSetDatabaseTests : IClassFixture<CompanyDatabase>
    {
        private readonly CompanyDatabase myDatabase;

        public BxPPSDataSetDatabaseTests(CompanyDatabase database)
        {
            myDatabase = database;
        }

        [Fact]
        public void ABookingIsWrittenAndReadBackUnderItsDatabaseNames()
        {
            var table = new BxPPSDataSet.PDCBookingDataTable();
            var row = table.NewPDCBookingRow();
            row.Code = "B1";
            row.Name = "B1";
            row.PostingCode = BxPPSDataSet.VVPDCPostingCodeEnum.QtyBooking;
            row.PostingDate = new DateTime(2024, 3, 4);
            row.PostingTime = new BxTime(8, 15);
            row.IsUndone = false;
            row.ProductionOrderDocEntry = 17;
            row.ProductionOrderOperationID = "OP-17";
            row.CompletedQuantity = 12.5m;
            row.InventoryProcessState = BxPPSDataSet.VVPDCProcessStateEnum.Enqueued;
            table.AddPDCBookingRow(row);

            // the stored columns of the table, under the names the typed table gives them
            var columns = table.Columns.Cast<DataColumn>().Where(c => !BxCoreUtility.IsTransientColumn(c)).ToList();
            // Each stored column is named in double quotes and bound to a parameter named after
            // its ordinal, so the SQL does not depend on the column count.
            string sql = "INSERT INTO \"" + table.TableName + "\" (" + string.Join(", ", columns.Select(c => "\"" + c.ColumnName + "\"")) +
                ") VALUES (" + string.Join(", ", columns.Select(c => "@p" + c.Ordinal)) + ")";
            using (var connection = new MySqlConnection(myDatabase.ConnectionString(myDatabase.Name)))
            {
                connection.Open();
                using (var command = new MySqlCommand(sql, connection))
                {
                    foreach (DataColumn c in columns)
                        command.Parameters.AddWithValue("@p" + c.Ordinal, row[c]);
                    command.ExecuteNonQuery();
                }
                // the literal SQL of the code names the same fields
                Assert.Equal(1L, Convert.ToInt64(myDatabase.Scalar("SELECT COUNT(*) FROM \"@BXPPDCBOOKING\" WHERE U_BXPPstCd = 6 AND U_BXPIsUnd = 'N' AND U_BXPPstTm = 815")));

                var read = new BxPPSDataSet.PDCBookingDataTable();
                // The adapter fills the columns by name, so the read-back below only succeeds if
                // the database column names equal the typed table's names.
                using (var adapter = new MySqlDataAdapter("SELECT * FROM \"" + read.TableName + "\"", connection))
                    adapter.Fill(read);
                Assert.Equal(1, read.Count);
                var back = read[0];
                Assert.Equal("B1", back.Code);
                Assert.Equal(BxPPSDataSet.VVPDCPostingCodeEnum.QtyBooking, back.PostingCode);
                Assert.Equal(new DateTime(2024, 3, 4), back.PostingDate);
                // The time comes back as the int 815 and is read as 08:15.
                Assert.Equal(815, back.PostingTime.SBOInternalFormatInteger);
                Assert.False(back.IsUndone);
                Assert.Equal(17, back.ProductionOrderDocEntry);
                Assert.Equal("OP-17", back.ProductionOrderOperationID);
                Assert.Equal(12.5m, back.CompletedQuantity);
                Assert.Equal(BxPPSDataSet.VVPDCProcessStateEnum.Enqueued, back.InventoryProcessState);
            }
        }
    }
}
