using System;
using System.Collections.Generic;
using System.Data;

namespace @global
{
    /// <summary>
    /// An employee of the time clock (timeclock.employees). The side panel of WTimeclockUsers sets only the
    /// user name and the office, so the other fields start empty rather than null.
    /// </summary>
    public class UserForTimeClock
    {
        /// <summary>The row's key, kept so that an edited user name still updates the same row.</summary>
        internal int Num { get; set; }
        public string UserName { get; set; }
        /// <summary>The employee number.</summary>
        public string Id { get; set; } = "";
        public string Mail { get; set; } = "";
        public string Group { get; set; } = "";
        /// <summary>The Id of the employee's office (Global.Offices).</summary>
        public string Office { get; set; }
        public int? StandardHours { get; set; } = 0;

        public static List<UserForTimeClock> ConvertFromTblToUserForTimeClock(DataTable tbl)
        {
            List<UserForTimeClock> users = new List<UserForTimeClock>();
            foreach (DataRow row in tbl.Rows)
            {
                users.Add(new UserForTimeClock
                {
                    Num = Convert.ToInt32(row["Num"]),
                    UserName = row["UserName"].ToString(),
                    Id = row["Id"].ToString(),
                    Mail = row["Mail"].ToString(),
                    Group = row["GroupName"].ToString(),
                    Office = row["Office"] == DBNull.Value ? null : row["Office"].ToString(),
                    StandardHours = row["StandardHours"] == DBNull.Value ? (int?)null : Convert.ToInt32(row["StandardHours"])
                });
            }
            return users;
        }
    }
}
