/*
 * Tests turning PBX call-detail rows into per-call report rows and the reports built from them.
 * Leg writes one row into asteriskcdrdb.cdr, and the legs that share a linkedid make up one call.
 * WriteDay writes a day of four such calls, and Calls reads the day back through GetZmantguva,
 * CallDetails and ResponseTimeDetails, then sorts the result. The other tests build centralized,
 * monthly and call-log views from those rows, and check the day cache and the shared Global state.
 * Each test starts from Pbx.Prepare.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using global;
using WpfApplication3.global;
using Xunit;

namespace DialQuadetro.Tests
{
    public class CallsTests
    {
        /// <summary>
        /// A past day counts as finished, which the cache test at 587 relies on.
        /// </summary>
        static readonly DateTime Day = new DateTime(2011, 4, 5);

        /// <summary>
        /// linkedid is written as both uniqueid and linkedid, and src is also written as cnum,
        /// while clid stays empty.
        /// </summary>
        static void Leg(DateTime date, string src, string cnam, string dst, string dcontext, string channel, string dstchannel, string lastapp, string lastdata,
            int duration, int billsec, string disposition, string linkedid, string did = "", string outboundCnum = "", string recording = "")
        {
            Pbx.Sql("INSERT INTO asteriskcdrdb.cdr (calldate, clid, src, dst, dcontext, channel, dstchannel, lastapp, lastdata, duration, billsec, disposition, uniqueid, linkedid, did, recordingfile, cnum, cnam, outbound_cnum) VALUES (?, '', ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)",
                date, src, dst, dcontext, channel, dstchannel, lastapp, lastdata, duration, billsec, disposition, linkedid, linkedid, did, recording, src, cnam, outboundCnum);
        }

        /// <summary>
        /// A day of four calls: a queue call that 102 let ring and 101 answered after 25 s, a queue call
        /// nobody answered (103 rang; the queue itself picked the line up), an outgoing and an internal call.
        /// </summary>
        static void WriteDay(DateTime day)
        {
            // These names become DstName and SrcName after Global.users is reloaded at 547.
            Pbx.Sql("INSERT INTO asterisk.users VALUES ('101', '', 'דנה'), ('102', '', 'אבי'), ('103', '', 'רות')");
            Pbx.Sql("INSERT INTO asterisk.queues_config VALUES ('400', 'מכירות')");
            Global.users = User.ConvertFromTblToUser(Global.df.GetExtension());
            // Call A1: the leg to 102 rings for 20 s with no answer, and the leg to 101 lasts 100
            // s, of which 75 s are billed.
            Leg(day.AddHours(9), "0501234567", "Moshe", "400", "ext-queues", "SIP/trunk-001", "Local/102@from-queue-0001;1", "Queue", "400,t,,,300", 20, 0, "NO ANSWER", "A1", "035551234");
            Leg(day.AddHours(9), "0501234567", "Moshe", "400", "ext-queues", "SIP/trunk-001", "Local/101@from-queue-0002;1", "Queue", "400,t,,,300", 100, 75, "ANSWERED", "A1", "035551234", "", "q-400-A1.wav");
            // Call B1: a leg with no destination channel marked ANSWERED is the queue taking the
            // line, while 103's leg stays unanswered.
            Leg(day.AddHours(10), "0529999999", "", "400", "ext-queues", "SIP/trunk-002", "", "Queue", "400,t,,,300", 45, 45, "ANSWERED", "B1", "035551234");
            Leg(day.AddHours(10), "0529999999", "", "400", "ext-queues", "SIP/trunk-002", "Local/103@from-queue-0003;1", "Queue", "400,t,,,300", 40, 0, "NO ANSWER", "B1", "035551234");
            Leg(day.AddHours(11), "101", "דנה", "0541111111", "from-internal", "SIP/101-0004", "SIP/trunk-0005", "Dial", "SIP/trunk/0541111111", 70, 60, "ANSWERED", "C1", "", "035551234", "out-C1.wav");
            Leg(day.AddHours(12), "102", "אבי", "101", "from-internal", "SIP/102-0006", "SIP/101-0007", "Dial", "SIP/101,20", 15, 12, "ANSWERED", "D1");
        }

        static List<ResponseTimeDetails> Calls(DateTime day)
        {
            List<ResponseTimeDetails> calls = ResponseTimeDetails.ConvertFromCallDetailsToResponse(
                CallDetails.ConvertFromTblToCall(Global.df.GetZmantguva(day)), Que.ConvertFromTblToque(Global.df.Getques()));
            // The order the tests expect is by call time: 9:00, 10:00, 11:00, 12:00.
            calls.Sort();
            return calls;
        }

        [Fact]
        public void TheLegsOfADayBecomeOneRowPerCall()
        {
            Pbx.Prepare();
            WriteDay(Day);
            List<ResponseTimeDetails> calls = Calls(Day);

            Assert.Equal(new[] { "נכנסת", "נכנסת", "יוצאת", "פנימית" }, calls.Select(x => x.InOut));
            Assert.Equal(new[] { "נענתה", "לא נענתה", "נענתה", "נענתה" }, calls.Select(x => x.Answer));
            // The wait is duration minus billed seconds on the answering leg: A1 100-75=25, C1
            // 70-60=10, D1 15-12=3. B1 has no agent answer, so its whole 45 s count as waiting.
            Assert.Equal(new[] { 25, 45, 10, 3 }, calls.Select(x => x.DurationTillAns));
            Assert.Equal(new[] { 75, 0, 60, 12 }, calls.Select(x => x.BilSec));
            Assert.Equal(new[] { 100, 45, 70, 15 }, calls.Select(x => x.Duration));
            // Extensions come from the unanswered Local/…@from-queue channels: 102 for A1 and 103
            // for B1.
            Assert.Equal(new[] { "102", "103", "", "" }, calls.Select(x => x.ExtsNotAns));
            Assert.Equal(new[] { "מכירות", "מכירות", null, null }, calls.Select(x => x.Que.Name));
            // An unanswered queue call keeps the queue number 400 as its destination.
            Assert.Equal(new[] { "101", "400", "0541111111", "101" }, calls.Select(x => x.Dst));
            Assert.Equal(new[] { "דנה", "", "", "דנה" }, calls.Select(x => x.DstName));
            Assert.Equal(new[] { "Moshe", "", "דנה", "אבי" }, calls.Select(x => x.SrcName));
            Assert.Equal(new[] { "q-400-A1.wav", "", "out-C1.wav", "" }, calls.Select(x => x.Recordingfile));
            Assert.Equal(new[] { "035551234", "035551234", "", "" }, calls.Select(x => x.Did));
            Assert.Equal("035551234", calls[2].Outbound_cnum);
            Assert.Equal(Day.AddHours(9), calls[0].Date);
        }

        [Fact]
        public void APastDayIsReadFromTheLocalFileUntilTheCacheIsDropped()
        {
            Pbx.Prepare();
            WriteDay(Day);
            // The raw read gives one row per leg: 2+2+1+1 = 6.
            Assert.Equal(6, Global.df.GetZmantguva(Day).Rows.Count);
            Pbx.Sql("DELETE FROM asteriskcdrdb.cdr");
            // The PBX rows are gone, yet the finished day still gives its 4 calls from the local
            // copy.
            Assert.Equal(4, Calls(Day).Count);
            // After the cache is dropped, the day is read again from the now empty PBX.
            Global.df.DropCdrTable(false);
            Assert.Equal(0, Global.df.GetZmantguva(Day).Rows.Count);

            // Today is not finished, so it is always read from the PBX.
            Leg(DateTime.Today.AddSeconds(1), "102", "", "101", "from-internal", "SIP/102-1", "SIP/101-2", "Dial", "", 5, 3, "ANSWERED", "T1");
            Assert.Equal(1, Global.df.GetZmantguva(DateTime.Today).Rows.Count);
            Pbx.Sql("DELETE FROM asteriskcdrdb.cdr");
            // Today's rows vanish as soon as the PBX rows do, because today is never cached.
            Assert.Equal(0, Global.df.GetZmantguva(DateTime.Today).Rows.Count);
        }

        [Fact]
        public void TheCentralizedRowsCountTheIncomingCallsPerQueueAndInterval()
        {
            Pbx.Prepare();
            WriteDay(Day);
            List<ResponseTimeDetails> calls = Calls(Day);

            // With one 24-hour interval, the only row is queue 400 with calls A1 and B1. Duration
            // is the total wait, 25+45=70, and its average is 70/2=35. Billed seconds, 75, come
            // from A1 alone, the single answered call.
            centralizedReports row = centralizedReports.ConvertFromResponseToCentralizedReports(calls, 24, TimeSpan.Zero, new TimeSpan(23, 59, 59)).Single();
            Assert.Equal(Day, row.Date);
            Assert.Equal("מכירות", row.Que.Name);
            Assert.Equal("101,102,103", row.Exts);
            // A1, answered after 25 s, counts in the under-one-minute bucket. B1 counts as not
            // answered.
            Assert.Equal(new[] { 1, 0, 0, 1, 1 }, new[] { row.CalTil1Minit, row.CalTil3Minit, row.CalMorThen3Minit, row.SumAnswerdCall, row.CalNotanswer });
            Assert.Equal(70, row.Duration);
            Assert.Equal(35f, row.AvragedircshonTilAns);
            Assert.Equal(75, row.SumBilSec);
            Assert.Equal(75, row.AvrageBilSec);

            // With hourly intervals, A1 falls in the 9:00 row (rung at 101 and 102) and B1 in the
            // 10:00 row (103).
            centralizedReportsss hourly = centralizedReports.ConvertFromResponseToCentralizedReports(calls, 1, TimeSpan.Zero, new TimeSpan(23, 59, 59));
            Assert.Equal(new[] { Day.AddHours(9), Day.AddHours(10) }, hourly.Select(x => x.Date));
            Assert.Equal(new[] { "101,102", "103" }, hourly.Select(x => x.Exts));
            // Four-hour buckets start at midnight, so B1 at 10:00 lands in the bucket dated 8:00.
            // A1 at 9:00 falls before the 9:30 start and is dropped.
            centralizedReportsss late = centralizedReports.ConvertFromResponseToCentralizedReports(calls, 4, new TimeSpan(9, 30, 0), new TimeSpan(23, 59, 59));
            Assert.Equal(Day.AddHours(8), late.Single().Date);
            Assert.Equal(1, late.Single().CalNotanswer);
        }

        [Fact]
        public void TheMonthlyRowsAverageEachDaysIncomingCalls()
        {
            Pbx.Prepare();
            WriteDay(Day);
            // An incoming call on the next day, straight to 101, that waited 250-50=200 s.
            Leg(Day.AddDays(1).AddHours(8), "0500000000", "", "101", "from-trunk", "SIP/trunk-9", "SIP/101-9", "Dial", "SIP/101,20", 250, 50, "ANSWERED", "E1", "035551234");
            List<ResponseTimeDetails> calls = Calls(Day);
            calls.AddRange(Calls(Day.AddDays(1)));

            List<MonthlyReportss> days = MonthlyReportss.ConvertFromResponseToMonthlyReports(calls);
            Assert.Equal(new[] { 5, 6 }, days.Select(x => x.Day));
            Assert.Equal(new[] { 1, 1 }, days.Select(x => x.AvregeAns));
            Assert.Equal(new[] { 1, 0 }, days.Select(x => x.AvregeNoAns));
            // Day 5 averages A1 and B1, (25+45)/2=35. Day 6 has only the 200 s wait.
            Assert.Equal(new[] { 35, 200 }, days.Select(x => x.AvregeWhait));
            Assert.Equal(new[] { 75, 50 }, days.Select(x => x.AvregeBillSec));
        }

        [Fact]
        public void UpdateResponceLoadsADayOnceAndTodayIsReloaded()
        {
            Pbx.Prepare();
            WriteDay(Day);
            // Clearing both fields makes the threads below start with nothing loaded.
            Global.response = null;
            Global.usedDateForResponce = null;
            Thread[] threads = Enumerable.Range(0, 3).Select(i => new Thread(() => Global.updateResponce(Day.AddHours(i)))).ToArray();
            Array.ForEach(threads, x => x.Start());
            Array.ForEach(threads, x => x.Join());
            // Three concurrent loads of the same day leave exactly its 4 calls and one date, so
            // the day was loaded once.
            Assert.Equal(4, Global.response.Count);
            Assert.Equal(new[] { Day }, Global.usedDateForResponce);

            Leg(DateTime.Today.AddSeconds(1), "102", "", "101", "from-internal", "SIP/102-1", "SIP/101-2", "Dial", "", 5, 3, "ANSWERED", "T1");
            Global.GetAllResponceForToday();
            Leg(DateTime.Today.AddSeconds(2), "101", "", "102", "from-internal", "SIP/101-3", "SIP/102-4", "Dial", "", 5, 0, "NO ANSWER", "T2");
            Global.GetAllResponceForToday();
            // 4 past calls plus the 2 calls of today give 6. The second reload replaces today's
            // calls instead of adding to them, or T1 would count twice.
            Assert.Equal(6, Global.response.Count);
            Assert.Equal(2, Global.response.Count(x => x.Date.Date == DateTime.Today));
        }

        [Fact]
        public void TheCallLogHoldsTheCallsOfTheUsersExtension()
        {
            Pbx.Prepare();
            WriteDay(Day);
            // The call log keeps only the calls that involve the current user's physical
            // extension.
            Global.currentPrivilege.PhysicalExt = "102";
            Global.updateCallsForCalender(Day);
            Assert.Equal(new[] { "נכנסת", "יוצאת" }, Global.CallsForCalender.Select(x => x.InOut));
            // For 102, the log holds A1, where it rang unanswered from 0501234567, and D1, its
            // call out to 101. Number is the other party.
            Assert.Equal(new[] { "0501234567", "101" }, Global.CallsForCalender.Select(x => x.Number));
            Assert.Equal(new[] { "NO ANSWER", "ANSWERED" }, Global.CallsForCalender.Select(x => x.Answer));

            Global.currentPrivilege.PhysicalExt = "101";
            Global.updateCallsForCalender(Day);
            // For 101, the log holds A1 answered, C1 out to 0541111111, and D1 in from 102.
            Assert.Equal(new[] { "0501234567", "0541111111", "102" }, Global.CallsForCalender.Select(x => x.Number));
            Assert.Equal(new[] { "ANSWERED", "ANSWERED", "ANSWERED" }, Global.CallsForCalender.Select(x => x.Answer));
            Assert.Equal("q-400-A1.wav", Global.CallsForCalender[0].Recordingfile);
        }

        [Fact]
        public void ASavedFilterIsReadBack()
        {
            Pbx.Prepare();
            Global.createTables("asterisk");
            // A fresh name keeps the row apart from others, and it is deleted at 696.
            string name = "filter-" + Guid.NewGuid().ToString("N");
            Global.df.InsertFilterReport(name, "400@101@", 3);
            FilterReport saved = FilterReport.ConvertFromTblToFilterReport(Global.df.GetFilterReport()).Single(x => x.Name == name);
            Assert.Equal("400@101@", saved.Query);
            Assert.Equal(3, saved.KindOfFilter);
            Pbx.Sql("DELETE FROM asterisk.filter_report WHERE Name = ?", name);
        }
    }
}
