using System;

namespace @global
{
    public static class Actions
    {
        /// <summary>
        /// Duration text of the reports, their Excel files and the queue monitor: hours, minutes and seconds.
        /// </summary>
        public static string Convert(int seconds)
        {
            TimeSpan time = TimeSpan.FromSeconds(seconds);
            return string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
        }
    }
}
