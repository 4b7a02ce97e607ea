using System;
using System.Collections.Generic;
using System.Linq;
using WpfApplication3.@global;

namespace @global
{
    /// <summary>The call records: the calls of the reports and the call log of the user's extension, loaded a day at a time.</summary>
    public static partial class Global
    {
        /// <summary>The calls of the days in usedDateForResponce, for the call report and the queue alerts.</summary>
        public static List<ResponseTimeDetails> response = new List<ResponseTimeDetails>();
        public static List<DateTime> usedDateForResponce = new List<DateTime>();
        /// <summary>The legs of the user's extension on the days in usedDateForCalender (reports).</summary>
        public static List<CallDetails> CallsForCalender = new List<CallDetails>();
        public static List<DateTime> usedDateForCalender = new List<DateTime>();
        public static List<FilterReport> filterReports = new List<FilterReport>();
        /// <summary>
        /// The splash window open while a report loads. It is kept in a class of its own, so that the
        /// rest of Global loads where WPF does not (the tests under Mono).
        /// </summary>
        public static SplashScreen splesh
        {
            get { return SpleshHolder.splesh; }
            set { SpleshHolder.splesh = value; }
        }

        private static class SpleshHolder
        {
            public static SplashScreen splesh;
        }

        private static readonly object callsLock = new object();
        private static string calenderExtension;

        /// <summary>Loads today's calls again, keeping the other days already loaded.</summary>
        public static void GetAllResponceForToday()
        {
            loadResponce(DateTime.Today, true);
        }

        /// <summary>Adds a day's calls unless that day is loaded; safe from several threads.</summary>
        public static void updateResponce(DateTime day)
        {
            loadResponce(day.Date, false);
        }

        private static void loadResponce(DateTime day, bool reload)
        {
            lock (callsLock)
            {
                if (usedDateForResponce == null)
                    usedDateForResponce = new List<DateTime>();
                if (!reload && usedDateForResponce.Contains(day))
                    return;
                List<ResponseTimeDetails> calls = ResponseTimeDetails.ConvertFromCallDetailsToResponse(
                    CallDetails.ConvertFromTblToCall(df.GetZmantguva(day)), Que.ConvertFromTblToque(df.Getques()));
                // A new list replaces the old one, so a screen that reads the old one meanwhile is not disturbed.
                List<ResponseTimeDetails> all = (response ?? new List<ResponseTimeDetails>()).Where(x => x.Date.Date != day).ToList();
                all.AddRange(calls);
                response = all;
                if (!usedDateForResponce.Contains(day))
                    usedDateForResponce.Add(day);
            }
        }

        /// <summary>Loads today's call log of the user's extension again, keeping the other days already loaded.</summary>
        public static void GetAllCallsForCalenderForToday()
        {
            loadCallsForCalender(DateTime.Today, true);
        }

        public static void updateCallsForCalender(DateTime day)
        {
            loadCallsForCalender(day.Date, false);
        }

        private static void loadCallsForCalender(DateTime day, bool reload)
        {
            lock (callsLock)
            {
                string extension = currentPrivilege.PhysicalExt ?? "";
                if (extension != calenderExtension)
                {
                    // Another user logged in: the log of the former extension is dropped.
                    CallsForCalender = new List<CallDetails>();
                    usedDateForCalender = new List<DateTime>();
                    calenderExtension = extension;
                }
                if (!reload && usedDateForCalender.Contains(day))
                    return;
                List<CallDetails> all = CallsForCalender.Where(x => x.Date.Date != day).ToList();
                all.AddRange(callsOfExtension(CallDetails.ConvertFromTblToCall(df.GetZmantguva(day)), extension));
                CallsForCalender = all;
                if (!usedDateForCalender.Contains(day))
                    usedDateForCalender.Add(day);
            }
        }

        /// <summary>
        /// One leg per call that rang the extension (נכנסת, the caller as Number) or that the extension
        /// made (יוצאת, the number dialled): the answered one when there is one, so a call the extension
        /// missed shows NO ANSWER and one it took shows ANSWERED.
        /// </summary>
        private static List<CallDetails> callsOfExtension(List<CallDetails> legs, string extension)
        {
            List<CallDetails> calls = new List<CallDetails>();
            foreach (var call in legs.GroupBy(x => x.Linkedid != "" ? x.Linkedid : x.Uniqueid))
            {
                CallDetails first = call.OrderBy(x => x.Date).First();
                List<CallDetails> rang = call.Where(x => CallDetails.Peer(x.Dstchannel) == extension && CallDetails.Peer(x.Channel) != extension).ToList();
                CallDetails leg;
                if (CallDetails.Peer(first.Channel) == extension)
                {
                    leg = call.OrderBy(x => x.Answer != "ANSWERED").ThenBy(x => x.Date).First(x => CallDetails.Peer(x.Channel) == extension);
                    calls.Add(new CallDetails { Date = first.Date, InOut = "יוצאת", Number = leg.Dst, Answer = leg.Answer, Recordingfile = leg.Recordingfile, Linkedid = leg.Linkedid, Uniqueid = leg.Uniqueid });
                }
                else if (rang.Count > 0)
                {
                    leg = rang.OrderBy(x => x.Answer != "ANSWERED").ThenBy(x => x.Date).First();
                    string recording = leg.Recordingfile != "" || leg.Answer != "ANSWERED" ? leg.Recordingfile : call.Select(x => x.Recordingfile).FirstOrDefault(x => x != "") ?? "";
                    calls.Add(new CallDetails { Date = first.Date, InOut = "נכנסת", Number = first.Src != "" ? first.Src : first.Cnum, Answer = leg.Answer, Recordingfile = recording, Linkedid = leg.Linkedid, Uniqueid = leg.Uniqueid });
                }
            }
            return calls;
        }
    }
}
