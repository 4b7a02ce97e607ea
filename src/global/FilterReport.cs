using System;
using System.Collections.Generic;
using System.Data;

namespace @global
{
    /// <summary>
    /// A report's filter saved under a name (asterisk.filter_report). Query is the report's own text of
    /// its filter; KindOfFilter: 0 or 2 the centralized report, 1 the call report, 3 the monthly report.
    /// </summary>
    public class FilterReport
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Query { get; set; }
        public int KindOfFilter { get; set; }

        public static List<FilterReport> ConvertFromTblToFilterReport(DataTable tbl)
        {
            List<FilterReport> filters = new List<FilterReport>();
            foreach (DataRow row in tbl.Rows)
                filters.Add(new FilterReport
                {
                    Id = Convert.ToInt32(row["Id"]),
                    Name = row["Name"].ToString(),
                    Query = row["Query"].ToString(),
                    KindOfFilter = Convert.ToInt32(row["KindOfFilter"])
                });
            return filters;
        }
    }
}
