using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using WpfApplication3.@global;

namespace @global
{
    /// <summary>
    /// A row of the centralized report: the incoming calls of one queue (or of no queue) in one interval
    /// of a day. Durations are in seconds; Duration is the total wait.
    /// </summary>
    public class centralizedReports
    {
        public Que Que { get; set; }
        /// <summary>The extensions that answered or rang, comma-separated ("" when none).</summary>
        public string Exts { get; set; }
        /// <summary>The start of the interval.</summary>
        public DateTime Date { get; set; }
        /// <summary>Answered within a minute.</summary>
        public int CalTil1Minit { get; set; }
        /// <summary>Answered after more than a minute, within three.</summary>
        public int CalTil3Minit { get; set; }
        /// <summary>Answered after more than three minutes.</summary>
        public int CalMorThen3Minit { get; set; }
        public int SumAnswerdCall { get; set; }
        public int CalNotanswer { get; set; }
        /// <summary>The average wait of the calls (answered or not).</summary>
        public float AvragedircshonTilAns { get; set; }
        /// <summary>The total wait.</summary>
        public int Duration { get; set; }
        public int SumBilSec { get; set; }
        /// <summary>The average talk of the answered calls.</summary>
        public int AvrageBilSec { get; set; }

        /// <summary>
        /// Groups the incoming calls whose time of day lies between fromTimeOfDay and toTimeOfDay by
        /// queue and by interval: intervals of intervalHours hours counted from midnight.
        /// </summary>
        public static centralizedReportsss ConvertFromResponseToCentralizedReports(List<ResponseTimeDetails> response, int intervalHours, TimeSpan fromTimeOfDay, TimeSpan toTimeOfDay)
        {
            centralizedReportsss rows = new centralizedReportsss();
            var groups = response.Where(x => x.InOut.StartsWith("נכנסת") && x.Date.TimeOfDay >= fromTimeOfDay && x.Date.TimeOfDay <= toTimeOfDay)
                .GroupBy(x => new { Number = x.Que.Number, Start = x.Date.Date.AddHours(x.Date.Hour / intervalHours * intervalHours) })
                .OrderBy(x => x.Key.Start).ThenBy(x => x.First().Que.Name);
            foreach (var calls in groups)
            {
                List<ResponseTimeDetails> answered = calls.Where(x => x.Answer == "נענתה").ToList();
                centralizedReports row = new centralizedReports();
                row.Que = calls.First().Que;
                row.Date = calls.Key.Start;
                row.Exts = string.Join(",", answered.Select(x => x.Dst).Where(x => Global.users.Any(u => u.Extension == x)).Concat(calls.SelectMany(x => x.ExtsNotAns.Split(',')))
                    .Where(x => x != "").Distinct().OrderBy(x => x, StringComparer.Ordinal));
                row.CalTil1Minit = answered.Count(x => x.DurationTillAns <= 60);
                row.CalTil3Minit = answered.Count(x => x.DurationTillAns > 60 && x.DurationTillAns <= 180);
                row.CalMorThen3Minit = answered.Count(x => x.DurationTillAns > 180);
                row.SumAnswerdCall = answered.Count;
                row.CalNotanswer = calls.Count() - answered.Count;
                row.Duration = calls.Sum(x => x.DurationTillAns);
                row.AvragedircshonTilAns = (float)row.Duration / calls.Count();
                row.SumBilSec = answered.Sum(x => x.BilSec);
                row.AvrageBilSec = answered.Count == 0 ? 0 : row.SumBilSec / answered.Count;
                rows.Add(row);
            }
            return rows;
        }
    }

    /// <summary>The rows of the centralized report.</summary>
    public class centralizedReportsss : ObservableCollection<centralizedReports>
    {
    }
}
