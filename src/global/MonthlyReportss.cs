using System.Collections.Generic;
using System.Linq;
using WpfApplication3.@global;

namespace @global
{
    /// <summary>
    /// A day of the monthly report: the incoming calls answered and not answered, and their average wait
    /// and talk in seconds. The report's footer averages these over the days.
    /// </summary>
    public class MonthlyReportss
    {
        /// <summary>The day of the month.</summary>
        public int Day { get; set; }
        public int AvregeAns { get; set; }
        public int AvregeNoAns { get; set; }
        /// <summary>The average wait of the day's calls (answered or not), seconds.</summary>
        public int AvregeWhait { get; set; }
        /// <summary>The average talk of the day's answered calls, seconds.</summary>
        public int AvregeBillSec { get; set; }

        /// <summary>One row per day that had incoming calls, in date order.</summary>
        public static List<MonthlyReportss> ConvertFromResponseToMonthlyReports(List<ResponseTimeDetails> responce)
        {
            return responce.Where(x => x.InOut.StartsWith("נכנסת")).GroupBy(x => x.Date.Date).OrderBy(x => x.Key).Select(day =>
            {
                int answered = day.Count(x => x.Answer == "נענתה");
                return new MonthlyReportss
                {
                    Day = day.Key.Day,
                    AvregeAns = answered,
                    AvregeNoAns = day.Count() - answered,
                    AvregeWhait = day.Sum(x => x.DurationTillAns) / day.Count(),
                    AvregeBillSec = answered == 0 ? 0 : day.Where(x => x.Answer == "נענתה").Sum(x => x.BilSec) / answered
                };
            }).ToList();
        }
    }
}
