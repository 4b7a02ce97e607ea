using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace @global
{
    /// <summary>
    /// One day of one employee in the attendance sheet: five in/out pairs of times ("" when empty), the
    /// day's comment and the hours worked.
    /// </summary>
    public class timeClockInfo
    {
        private const int Pairs = 5;

        public UserForTimeClock User { get; set; }
        public DateTime Date { get; set; }
        public List<List<string>> TimesInOut { get; set; }
        public string Comant { get; set; }
        public TimeSpan Totalhours { get; set; }

        /// <summary>
        /// Builds one row per employee and day from the punches (GetinfoFortimeclock), in time order: an "in"
        /// opens a pair, an "out" closes the open pair or else stands in a pair of its own. Days past five pairs
        /// keep the first five. Rows of a user name that is not among users are left out.
        /// </summary>
        public static List<timeClockInfo> ConvertFromTblToTimeClockInfo(DataTable tbl, List<UserForTimeClock> users)
        {
            List<timeClockInfo> infos = new List<timeClockInfo>();
            var days = tbl.Rows.Cast<DataRow>().GroupBy(row => new { User = row["UserName"].ToString(), Day = Convert.ToDateTime(row["Day"]).Date });
            foreach (var day in days)
            {
                UserForTimeClock user = users.FirstOrDefault(u => u.UserName == day.Key.User);
                if (user == null)
                    continue;
                List<List<string>> pairs = new List<List<string>>();
                foreach (DataRow punch in day.Where(row => row["PunchTime"] != DBNull.Value).OrderBy(row => Convert.ToDateTime(row["PunchTime"])))
                {
                    string time = Convert.ToDateTime(punch["PunchTime"]).ToString("HH:mm:ss");
                    if (punch["Direction"].ToString() == "out" && pairs.Count > 0 && pairs.Last()[0] != "" && pairs.Last()[1] == "")
                        pairs.Last()[1] = time;
                    else if (punch["Direction"].ToString() == "out")
                        pairs.Add(new List<string> { "", time });
                    else
                        pairs.Add(new List<string> { time, "" });
                }
                while (pairs.Count < Pairs)
                    pairs.Add(new List<string> { "", "" });
                pairs = pairs.Take(Pairs).ToList();
                infos.Add(new timeClockInfo
                {
                    User = user,
                    Date = day.Key.Day,
                    TimesInOut = pairs,
                    Comant = day.First()["Comment"].ToString(),
                    Totalhours = getTotalTime(pairs)
                });
            }
            return infos;
        }

        /// <summary>The sum of out minus in over the pairs that have both times; a half pair adds nothing.</summary>
        public static TimeSpan getTotalTime(List<List<string>> pairs)
        {
            TimeSpan total = TimeSpan.Zero;
            foreach (List<string> pair in pairs)
            {
                if (!string.IsNullOrEmpty(pair[0]) && !string.IsNullOrEmpty(pair[1]))
                    total += TimeSpan.Parse(pair[1]) - TimeSpan.Parse(pair[0]);
            }
            return total;
        }

        /// <summary>Every date of the month, from the 1st to the last.</summary>
        public static List<DateTime> getAllDates(int year, int month)
        {
            return Enumerable.Range(1, DateTime.DaysInMonth(year, month)).Select(day => new DateTime(year, month, day)).ToList();
        }
    }
}
