using System.Collections.Generic;
using System.Data;

namespace @global
{
    /// <summary>An office of the time clock (timeclock.offices); an employee's Office holds its Id.</summary>
    public class Office
    {
        public string Id { get; set; }
        public string OfficeName { get; set; }

        public static List<Office> ConvertFromTblToOffice(DataTable tbl)
        {
            List<Office> offices = new List<Office>();
            foreach (DataRow row in tbl.Rows)
                offices.Add(new Office { Id = row["Id"].ToString(), OfficeName = row["OfficeName"].ToString() });
            return offices;
        }
    }
}
