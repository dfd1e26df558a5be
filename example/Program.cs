using System;
using System.Data;
using System.Globalization;
using TalnoNex.BizModule.Common;

// The flow: how many of each item each department booked.
DataTable flow = new DataTable();
flow.Columns.Add("department");
flow.Columns.Add("item");
flow.Columns.Add("number", typeof(int));
flow.Rows.Add("Sales", "pen", 3);
flow.Rows.Add("Sales", "pen", 2);
flow.Rows.Add("Sales", "ink", 4);
flow.Rows.Add("Stock", "pen", 1);
flow.Rows.Add("Stock", "ink", 6);

// The report: an item a row, its total over all departments, then a column a department.
DataTable report = new DataTable();
report.Columns.Add("item");
report.Columns.Add("all", typeof(int));
report.Columns.Add("Sales", typeof(int));
report.Columns.Add("Stock", typeof(int));
foreach (string item in new[] { "pen", "ink" })
{
    DataRow dr = report.NewRow();
    dr["item"] = item;
    // Sales books an item more than once, so its rows are summed; Stock books each item once.
    UtilityHelper.SetColumnValue(flow, dr, 2, "department = 'Sales' AND item = '" + item + "'");
    UtilityHelper.SetColumnValue(flow, dr, 3, "number", "department = 'Stock' AND item = '" + item + "'");
    report.Rows.Add(dr);
}
UtilityHelper.SetRowTotal(report, 1, "all");

DataRow total = report.NewRow();
total["item"] = "total";
report.Rows.Add(total);
UtilityHelper.SetColumnTotal(report, 1);

// The same grand total computed from the flow itself.
UtilityHelper.AddRow(report, flow, "flow", "Sum(number)", false);

Console.WriteLine(string.Join("\t", "item", "all", "Sales", "Stock"));
foreach (DataRow dr in report.Rows)
{
    Console.WriteLine(string.Join("\t", dr.ItemArray));
}

Console.WriteLine("IsNull: DBNull={0}, \"\"={1}, \"42\"={2}",
    UtilityHelper.IsNull(DBNull.Value), UtilityHelper.IsNull(""), UtilityHelper.IsNull("42"));

if (UtilityHelper.GetDaysOfWeeks(2025, 1, CalendarWeekRule.FirstFourDayWeek, out DateTime first, out DateTime last))
{
    Console.WriteLine("2025 week 1 (FirstFourDayWeek): {0:yyyy-MM-dd HH:mm:ss} to {1:yyyy-MM-dd HH:mm:ss}", first, last);
}
