/*
 * Unit tests that fix the expected behaviour of UtilityHelper by building small tables, calling
 * one helper and then checking cells, return values or exceptions. Two builders make new tables
 * for each test, so no state is shared between tests. The flow builder gives (dept, item, number)
 * source rows with an int number. The report builder gives a name column followed by object-typed
 * value columns. The theory data pins week boundaries for several years and week rules.
 */
using System;
using System.Data;
using System.Globalization;
using Xunit;

namespace TalnoNex.BizModule.Common.Tests
{
    public class UtilityHelperTests
    {
        // A flow of (dept, item, number) rows, given three values a row.
        private static DataTable Flow(params object[] values)
        {
            DataTable flow = new DataTable();
            flow.Columns.Add("dept");
            flow.Columns.Add("item");
            flow.Columns.Add("number", typeof(int));
            // Values are taken three at a time, so the argument count must be a multiple of three;
            // an empty call gives a table with columns but no rows.
            for (int i = 0; i < values.Length; i += 3)
            {
                flow.Rows.Add(values[i], values[i + 1], values[i + 2]);
            }
            return flow;
        }

        // A report with a label column and untyped value columns, one row a values array.
        private static DataTable Report(string[] columns, params object[][] rows)
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("name");
            foreach (string column in columns)
            {
                // Object-typed columns let a test seed null, strings such as "x", or ints, and let
                // assertions compare boxed ints directly.
                dt.Columns.Add(column, typeof(object));
            }
            foreach (object[] row in rows)
            {
                dt.Rows.Add(row);
            }
            return dt;
        }

        [Fact]
        public void AddRow_WritesLabelAndSum_HalvedDownByDefault()
        {
            DataTable flow = Flow("A", "pen", 3, "B", "ink", 4);
            DataTable dt = Report(new[] { "value" });

            // The flow sums to 3 + 4 = 7; the default call is expected to store 3 and the call
            // with false the full 7.
            UtilityHelper.AddRow(dt, flow, "all", "Sum(number)");
            UtilityHelper.AddRow(dt, flow, "all", "Sum(number)", false);

            Assert.Equal(new object[] { "all", 3 }, dt.Rows[0].ItemArray);
            Assert.Equal(new object[] { "all", 7 }, dt.Rows[1].ItemArray);
        }

        [Fact]
        public void AddRow_SumOverNoRows_IsZero()
        {
            DataTable dt = Report(new[] { "value" });

            // Sum over an empty table yields no number, and the helper is expected to write 0 in
            // its place.
            UtilityHelper.AddRow(dt, Flow(), "none", "Sum(number)", false);

            Assert.Equal(0, dt.Rows[0][1]);
        }

        [Fact]
        public void SetRowTotal_SumsColumnsFromStartIndex()
        {
            DataTable dt = Report(new[] { "a", "b", "total" }, new object[] { "r", 1, 2, null });

            // Summing starts at column index 1 and gives 1 + 2 = 3 in the named total column.
            UtilityHelper.SetRowTotal(dt, 1, "total");

            Assert.Equal(3, dt.Rows[0]["total"]);
        }

        [Fact]
        public void SetRowTotal_SkipsOldTotalAndNonNumbers()
        {
            DataTable dt = Report(new[] { "a", "b", "total" }, new object[] { "r", 1, "x", 100 });

            // The text "x" is skipped and so is the stale 100 already in the total column, which
            // leaves only 1.
            UtilityHelper.SetRowTotal(dt, 1, "total");

            Assert.Equal(1, dt.Rows[0]["total"]);
        }

        [Fact]
        public void SetColumnTotal_WritesColumnSumsIntoLastRow()
        {
            DataTable dt = Report(new[] { "a", "b" },
                new object[] { "r1", 1, 2 }, new object[] { "r2", 3, 4 }, new object[] { "sum", null, null });

            // Column sums go into the last row: 1 + 3 = 4 and 2 + 4 = 6.
            UtilityHelper.SetColumnTotal(dt, 1);

            Assert.Equal(new object[] { "sum", 4, 6 }, dt.Rows[2].ItemArray);
        }

        [Fact]
        public void SetColumnTotal_CountsLastRowValues_AndThrowsOnEmptyTable()
        {
            DataTable dt = Report(new[] { "a" }, new object[] { "r1", 1 }, new object[] { "sum", 10 });

            // The last row's own 10 is added to the sum, giving 1 + 10 = 11 rather than a fresh
            // total.
            UtilityHelper.SetColumnTotal(dt, 1);

            Assert.Equal(11, dt.Rows[1][1]);
            // A table with no rows has no last row to write into, which is expected to throw.
            Assert.Throws<IndexOutOfRangeException>(() => UtilityHelper.SetColumnTotal(Report(new[] { "a" }), 1));
        }

        [Fact]
        public void SetColumnValue_SumsNumberOfMatchedRows()
        {
            DataTable flow = Flow("A", "pen", 3, "A", "ink", 4, "B", "pen", 5);
            DataRow dr = Report(new[] { "value" }, new object[] { "A", null }).Rows[0];

            // Without a column name, the number column of every row matching the filter is summed:
            // dept A gives 3 + 4 = 7.
            UtilityHelper.SetColumnValue(flow, dr, 1, "dept = 'A'");

            Assert.Equal(7, dr[1]);
        }

        [Fact]
        public void SetColumnValue_TakesNamedColumnOfFirstMatch()
        {
            DataTable flow = Flow("A", "pen", 3, "A", "ink", 4);
            DataRow dr = Report(new[] { "value" }, new object[] { "A", null }).Rows[0];

            // With a column name, the value comes from the first matching row only, here "pen" and
            // not "ink".
            UtilityHelper.SetColumnValue(flow, dr, 1, "item", "dept = 'A'");

            Assert.Equal("pen", dr[1]);
        }

        [Fact]
        public void SetColumnValue_NoMatchIsZero_InBothForms()
        {
            DataTable flow = Flow("A", "pen", 3);
            DataRow dr = Report(new[] { "sum", "first" }, new object[] { "Z", null, null }).Rows[0];

            UtilityHelper.SetColumnValue(flow, dr, 1, "dept = 'Z'");
            UtilityHelper.SetColumnValue(flow, dr, 2, "item", "dept = 'Z'");

            // A filter that matches nothing gives 0 in both forms, even where the named column
            // would hold text.
            Assert.Equal(new object[] { "Z", 0, 0 }, dr.ItemArray);
        }

        [Fact]
        public void SetColumnValue_NumberNotInteger_Throws()
        {
            DataTable table = Report(new[] { "number" }, new object[] { "A", "x" });

            // The number column holds "x" here, so converting it to an integer is expected to
            // fail.
            Assert.Throws<FormatException>(() => UtilityHelper.SetColumnValue(table, table.Rows[0], 1, "name = 'A'"));
        }

        [Fact]
        public void IsNull_EmptyValuesAreZero_OthersConverted()
        {
            // Null, DBNull and the empty string all count as 0, numeric text is converted, and
            // other text throws.
            Assert.Equal(0, UtilityHelper.IsNull(null));
            Assert.Equal(0, UtilityHelper.IsNull(DBNull.Value));
            Assert.Equal(0, UtilityHelper.IsNull(""));
            Assert.Equal(12, UtilityHelper.IsNull("12"));
            Assert.Throws<FormatException>(() => UtilityHelper.IsNull("abc"));
        }

        [Theory]
        [InlineData(2025, 1, CalendarWeekRule.FirstFourDayWeek, "2024-12-29", "2025-01-04 23:59:59")]
        [InlineData(2026, 1, CalendarWeekRule.FirstFourDayWeek, "2026-01-04", "2026-01-10 23:59:59")]
        [InlineData(2025, 1, CalendarWeekRule.FirstDay, "2025-01-01", "2025-01-07 23:59:59")]
        [InlineData(2025, 1, CalendarWeekRule.FirstFullWeek, "2025-01-05", "2025-01-11 23:59:59")]
        [InlineData(2025, 53, CalendarWeekRule.FirstDay, "2025-12-28", "2025-12-31 23:59:59")]
        [InlineData(2025, 2, CalendarWeekRule.FirstFullWeek, "2025-01-12", "2025-01-18 23:59:59")]
        [InlineData(2025, 52, CalendarWeekRule.FirstFullWeek, "2025-12-28", "2026-01-03 23:59:59")]
        [InlineData(2026, 2, CalendarWeekRule.FirstFourDayWeek, "2026-01-11", "2026-01-17 23:59:59")]
        [InlineData(2024, 53, CalendarWeekRule.FirstFourDayWeek, "2024-12-22", "2024-12-28 23:59:59")]
        [InlineData(2023, 2, CalendarWeekRule.FirstDay, "2023-01-08", "2023-01-14 23:59:59")]
        public void GetDaysOfWeeks_GivesSundayToSaturdayWeekByRule(int year, int weeks, CalendarWeekRule rule, string first, string last)
        {
            // In 2025, 1 January falls on a Wednesday. Under FirstFourDayWeek that week keeps four
            // January days, so week 1 starts on Sunday 29 December 2024. In 2026, 1 January falls
            // on a Thursday, which leaves only three days, so week 1 starts on 4 January. FirstDay
            // clips the week to the year: week 1 starts on 1 January, and week 53 ends on 31
            // December. Each end time is 23:59:59.
            Assert.True(UtilityHelper.GetDaysOfWeeks(year, weeks, rule, out DateTime f, out DateTime l));

            Assert.Equal(DateTime.Parse(first, CultureInfo.InvariantCulture), f);
            Assert.Equal(DateTime.Parse(last, CultureInfo.InvariantCulture), l);
        }

        [Theory]
        [InlineData(0, 1)]
        [InlineData(2025, 54)]
        public void GetDaysOfWeeks_OutOfRange_ReturnsFalse(int year, int weeks)
        {
            // Year 0 and week 54 are out of range, so the call returns false and leaves both out
            // values at DateTime.MinValue.
            Assert.False(UtilityHelper.GetDaysOfWeeks(year, weeks, CalendarWeekRule.FirstDay, out DateTime f, out DateTime l));

            Assert.Equal(DateTime.MinValue, f);
            Assert.Equal(DateTime.MinValue, l);
        }
    }
}
