/*
 * Fills and totals integer cells of ADO.NET DataTables for report-style tables, and works out the
 * date range of a numbered week in a year. AddRow appends a row holding a label and an aggregate.
 * SetRowTotal sums each row across its columns into a total column, and SetColumnTotal sums
 * columns down into the table's last row, so a caller builds the rows first and totals them
 * afterwards. SetColumnValue and IsNull read values from other tables or cells and turn missing
 * ones into 0. GetDaysOfWeeks shares no state with the table methods.
 */
using System;
using System.Data;
using System.Globalization;

namespace TalnoNex.BizModule.Common
{
	public class UtilityHelper
	{
      
        /// <summary>
        /// Calls the full overload with hastotal set to true, so the computed aggregate is halved.
        /// </summary>
        public static void AddRow(DataTable dt, DataTable flow, string column1, string expression)
        {
            AddRow(dt, flow, column1, expression, true);
        }

        /// <summary>
        /// Appends to dt a row whose first cell is column1 and whose second cell is an integer
        /// aggregate of flow, so dt needs at least two columns that accept these values.
        /// </summary>
        public static void AddRow(DataTable dt, DataTable flow, string column1, string expression,bool hastotal)
        {
            DataRow drNew = dt.NewRow();
            drNew[0] = column1;

            // Compute with a null filter evaluates the expression over every row of flow; a DBNull
            // result, such as a Sum over no rows, becomes 0.
            object o = flow.Compute(expression, null);
            int divisor = 1;
            if (hastotal)
            {
                divisor = 2;
            }
            if (o is DBNull)
            {
                drNew[1] = 0;
            }
            else
            {
                // Convert.ToInt32 first rounds a fractional result to an integer, then integer
                // division truncates: with hastotal, a sum of 7 stores 3.
                drNew[1] = Convert.ToInt32(o) / divisor;
            }

            dt.Rows.Add(drNew);
        }

        /// <summary>
        /// 将指定列后的列，横向求和，并在列中间竖向输出
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="startIndex"></param>
        public static void SetRowTotal(DataTable dt, int startIndex,string fieldName)
        {
            foreach(DataRow dr in dt.Rows)
            {
                int total = 0;

                for (int colIndex = startIndex; colIndex < dt.Columns.Count; colIndex++)
                {
                    string columnName = dt.Columns[colIndex].ColumnName;
                    // The name match is case-sensitive; skipping the total column keeps an earlier
                    // total from being added into the new one when that column lies inside the
                    // summed range.
                    if (string.Compare(columnName, fieldName, false) == 0) {
                        continue;
                    }
                    // DBNull or non-numeric cells throw inside the try and are ignored, so they
                    // count as 0.
                    try
                    {
                        total += Convert.ToInt32(dr[colIndex]);
                    }
                    catch
                    {
                    }
                }

                // The total is written by name, so fieldName must exist in dt; it may also lie
                // before startIndex.
                dr[fieldName] = total;
            }
        }
        
        /// <summary>
        /// 将指定列的汇总
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="startIndex"></param>
        public static void SetColumnTotal(DataTable dt, int startIndex)
        {
            // The last row is taken as the totals row, so dt needs at least one row; with none,
            // the index is -1 and the indexer throws.
            DataRow drSum = dt.Rows[dt.Rows.Count - 1];

            for (int colIndex = startIndex; colIndex < dt.Columns.Count; colIndex++)
            {
                int total = 0;
                // The loop also reads the totals row itself; its DBNull cells fail conversion and
                // add nothing, while numbers already there are added in.
                foreach (DataRow dr in dt.Rows)
                {
                    try
                    {
                        total += Convert.ToInt32(dr[colIndex]);
                    }
                    catch
                    {
                    }
                }
                drSum[colIndex] = total;
            }
        }

        /// <summary>
        /// 将Table里面符合条件filter的number字段相加，作为dr的columnNo
        /// </summary>
        /// <param name="table"></param>
        /// <param name="dr"></param>
        /// <param name="columnNo"></param>
        /// <param name="filter"></param>
        public static void SetColumnValue(DataTable table, DataRow dr, int columnNo, string filter)
        {
           
            DataRow[] fRow = table.Select(filter);
            if (fRow.Length > 0)
            {
                int total = 0;
                foreach (DataRow fdr in fRow)
                {
                    // No try guards this conversion, so a matching row whose number cell is DBNull
                    // or non-numeric throws.
                    total += Convert.ToInt32(fdr["number"]);
                }
                dr[columnNo] = total;
            }
            else
            {
                dr[columnNo] = 0;
            }
        }

        public static void SetColumnValue(DataTable table, DataRow dr, int columnNo,string columnName, string filter)
        {
            DataRow[] fRow = table.Select(filter);
            if (fRow.Length > 0)
            {
                // Only the first row that Select returns is used, and its value is copied without
                // conversion.
                dr[columnNo] = fRow[0][columnName];
            }
            else
            {
                // When nothing matches, the cell gets 0 rather than DBNull.
                dr[columnNo] = 0;
            }

        }

        /// <summary>
        /// 如果为null，返回0
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static int IsNull(object value)
        {
            // An empty string also maps to 0; any other text must parse as an integer, or
            // Convert.ToInt32 throws, so "abc" gives a FormatException.
            if (value == null || value == DBNull.Value || value.ToString() == string.Empty)
            {
                return 0;
            }
            else
            {
                return Convert.ToInt32(value);
            }
        }

        /// <summary>
        /// 求年第n周的起止日期
        /// </summary>
        /// <param name="year">年份。1-9999</param>
        /// <param name="weeks">第几周，从1开始。1-53</param>
        /// <param name="weekrule">计算周的规则，见CalendarWeekRule</param>
        /// <param name="first">这周的第一天</param>
        /// <param name="last">这周最后一个时刻</param>
        /// <returns>计算成功与否</returns>
        public static bool GetDaysOfWeeks(int year, int weeks, CalendarWeekRule weekrule, out DateTime first, out DateTime last)
        {
            first = DateTime.MinValue;
            last = DateTime.MinValue;
            // The non-short-circuit | evaluates both bounds; on failure, first and last stay
            // DateTime.MinValue.
            if (year < 1 | year > 9999) return false;
            if (weeks < 1 | weeks > 53) return false;
            DateTime tempfirst, templast;
            tempfirst = new DateTime(year, 1, 1);
            templast = new DateTime(year + 1, 1, 1);
            // Weeks run Sunday (0) to Saturday, and week 1 is first taken as the week that holds
            // January 1. For example, if January 1 is a Wednesday (3), it starts on December 29.
            // When that week starts in the previous year, the rule can move every week a week later.
            int daysofweek = (int)tempfirst.DayOfWeek;
            // Week n tentatively starts on the Sunday on or before January 1, plus n-1 weeks; with
            // January 1 on a Wednesday, week 2 starts at January 1 + 7 - 3, which is January 5.
            first = tempfirst.AddDays((weeks - 1) * 7 - daysofweek);  //暂定第一天
            if (daysofweek > 0)
            {  //超过一年，特殊处理
                switch (weekrule)
                {
                    case CalendarWeekRule.FirstDay:
                        // Under FirstDay, the partial week 1 is clipped to start on January 1;
                        // later weeks keep their Sunday start.
                        if (weeks == 1) first = tempfirst;  //该年的1月1号
                        break;
                    case CalendarWeekRule.FirstFullWeek:
                        // Week 1 becomes the first week that starts on a Sunday inside the year;
                        // with January 1 on a Wednesday, it starts on January 5 instead of
                        // December 29.
                        first = first.AddDays(7);
                        break;
                    case CalendarWeekRule.FirstFourDayWeek:
                        // More than 3 days before January 1 means at most 3 days of that week fall
                        // in the year, so week 1 and every week after it start a week later.
                        if (daysofweek > 3)
                        { //1号不在第一周内
                            first = first.AddDays(7);
                        }
                        break;
                    default:
                        break;
                }
            }

            // The range ends one second before the next Sunday, at Saturday 23:59:59.
            last = first.AddDays(7).AddSeconds(-1);
            if (last.Year > year)
            {  //超过一年，特殊处理
                switch (weekrule)
                {
                    case CalendarWeekRule.FirstDay:
                        // A week that runs into the next year is cut off at December 31, 23:59:59.
                        last = templast.AddSeconds(-1); //该年的12.31
                        break;
                    case CalendarWeekRule.FirstFullWeek:
                        {
                            //不用处理
                        }
                        break;
                    case CalendarWeekRule.FirstFourDayWeek:
                        // When fewer than 4 of the week's days fall in the year, both ends move
                        // back a week; a week starting December 31 has 1 day left in the year, so
                        // it moves back to start on December 24.
                        if (templast.Subtract(first).Days < 4)
                        {//该周大部分在下一年，属于下一年的第一周，往前移一周
                            first = first.AddDays(-7);
                            last = last.AddDays(-7);
                        }
                        break;
                    default:
                        break;
                }
            }
            return true;
        }
	}
}
