/*
 * Tests the time clock. Punches written with AddTimeClockInfo are read through GetinfoFortimeclock
 * and ConvertFromTblToTimeClockInfo as one row per employee and day, with times in in/out pairs.
 * Totalhours counts only pairs that have both ends. Other tests cover replacing a day's punches
 * while its comment stays, adding, changing and deleting an employee, and getAllDates. Employee
 * names share one prefix so that Prepare can delete them before each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using global;
using Xunit;

namespace DialQuadetro.Tests
{
    public class TimeClockTests
    {
        /// <summary>
        /// All punches are this day plus some hours after midnight.
        /// </summary>
        private static readonly DateTime Day = new DateTime(2024, 3, 5);

        /// <summary>The PBX with the time clock's tables, without this test's employees.</summary>
        private static List<UserForTimeClock> Prepare(params string[] names)
        {
            Pbx.Prepare();
            Pbx.Sql("CREATE DATABASE IF NOT EXISTS timeclock");
            Global.createTables("timeclock");
            Pbx.Sql("DELETE FROM timeclock.employees WHERE UserName LIKE 'שעון%'");
            foreach (string name in names)
                Global.df.InsertUserForTimeClock(new UserForTimeClock { UserName = name, Office = "1" });
            return UserForTimeClock.ConvertFromTblToUserForTimeClock(Global.df.GetUsersFortimeclock());
        }

        private static timeClockInfo Read(List<UserForTimeClock> users, string name, DateTime day)
        {
            // Single throws if the employee has no row for that day or more than one.
            return timeClockInfo.ConvertFromTblToTimeClockInfo(Global.df.GetinfoFortimeclock(), users)
                .Single(i => i.User.UserName == name && i.Date == day);
        }

        [Fact]
        public void ADaysPunchesComeBackAsOneRowWithItsPairsInOrderAndTheTotalOfCompletePairs()
        {
            List<UserForTimeClock> users = Prepare("שעון דנה", "שעון אבי");
            // Punches are written out of time order; reading back must sort them by time.
            Global.df.AddTimeClockInfo("שעון דנה", Day.AddHours(13), "out");
            Global.df.AddTimeClockInfo("שעון דנה", Day.AddHours(18), "in");
            Global.df.AddTimeClockInfo("שעון דנה", Day.AddHours(8), "in");
            Global.df.AddTimeClockInfo("שעון דנה", Day.AddHours(17.5), "out");
            Global.df.AddTimeClockInfo("שעון דנה", Day.AddHours(14), "in");
            Global.df.AddTimeClockInfo("שעון אבי", Day.AddHours(9), "in");

            timeClockInfo info = Read(users, "שעון דנה", Day);
            // Sorted punches give the pairs [08:00, 13:00], [14:00, 17:30] and [18:00, ""], padded
            // with empty pairs to five pairs (ten strings). The total is 5h + 3.5h = 8.5h, and the
            // open 18:00 entry adds nothing.
            Assert.Equal(new[] { "08:00:00", "13:00:00", "14:00:00", "17:30:00", "18:00:00", "", "", "", "", "" }, info.TimesInOut.SelectMany(p => p));
            Assert.Equal(new TimeSpan(8, 30, 0), info.Totalhours);
            // The row's User is the very object from the users list, not a copy.
            Assert.Same(users.Single(u => u.UserName == "שעון דנה"), info.User);
            // A lone entry punch gives a zero total.
            Assert.Equal(TimeSpan.Zero, Read(users, "שעון אבי", Day).Totalhours);
        }

        [Fact]
        public void HalfPairsAddNothingAndALoneExitStandsInAPairOfItsOwn()
        {
            List<List<string>> pairs = new List<List<string>>
            {
                new List<string> { "08:00", "" }, new List<string> { "", "12:00" }, new List<string> { "13:00", "15:15" },
                new List<string> { "", "" }, new List<string> { "", "" }
            };
            // [08:00, ""] and ["", 12:00] are half pairs and add nothing; only [13:00, 15:15]
            // counts, giving 2:15.
            Assert.Equal(new TimeSpan(2, 15, 0), timeClockInfo.getTotalTime(pairs));

            List<UserForTimeClock> users = Prepare("שעון דנה");
            Global.df.AddTimeClockInfo("שעון דנה", Day.AddHours(7), "out");
            Global.df.AddTimeClockInfo("שעון דנה", Day.AddHours(8), "in");
            Global.df.AddTimeClockInfo("שעון דנה", Day.AddHours(9), "in");
            Global.df.AddTimeClockInfo("שעון דנה", Day.AddHours(10), "out");
            timeClockInfo info = Read(users, "שעון דנה", Day);
            // An exit with no entry before it gets its own pair ["", 07:00]; 08:00 followed by
            // another entry at 09:00 stays open as [08:00, ""], and [09:00, 10:00] gives the one
            // hour total.
            Assert.Equal(new[] { "", "07:00:00", "08:00:00", "", "09:00:00", "10:00:00" }, info.TimesInOut.Take(3).SelectMany(p => p));
            Assert.Equal(TimeSpan.FromHours(1), info.Totalhours);
        }

        [Fact]
        public void ADaysPunchesReplacedByDeleteThenAddReadBackAsTheNewOnesWithTheComment()
        {
            List<UserForTimeClock> users = Prepare("שעון דנה");
            Global.df.AddTimeClockInfo("שעון דנה", Day.AddHours(8), "in");
            Global.df.AddTimeClockInfo("שעון דנה", Day.AddHours(16), "out");
            // A punch on the next day checks that deleting affects only Day.
            Global.df.AddTimeClockInfo("שעון דנה", Day.AddDays(1).AddHours(8), "in");

            timeClockInfo info = Read(users, "שעון דנה", Day);
            // The comment is set on the row read before the delete, then saved after the new
            // punches.
            info.Comant = "רופא";
            Global.df.DeliteTimeClockInfo("שעון דנה", Day);
            Global.df.AddTimeClockInfo("שעון דנה", Day.AddHours(9), "in");
            Global.df.AddTimeClockInfo("שעון דנה", Day.AddHours(12), "out");
            Global.df.insertOrUpdate(info);
            // The second call finds the comment already stored; the day must still read back as
            // one row with that comment.
            Global.df.insertOrUpdate(info);

            timeClockInfo again = Read(users, "שעון דנה", Day);
            Assert.Equal(new[] { "09:00:00", "12:00:00", "", "" }, again.TimesInOut.Take(2).SelectMany(p => p));
            Assert.Equal("רופא", again.Comant);
            Assert.Equal("08:00:00", Read(users, "שעון דנה", Day.AddDays(1)).TimesInOut[0][0]);

            Global.df.DeliteTimeClockInfo("שעון דנה", Day);
            // The day still yields a row after its punches are deleted, or Read would throw, but
            // its first entry is empty.
            Assert.Equal("", Read(users, "שעון דנה", Day).TimesInOut[0][0]);
        }

        [Fact]
        public void AnEmployeeIsAddedChangedAndDeletedWithItsPunches()
        {
            Prepare();
            Pbx.Sql("DELETE FROM timeclock.offices WHERE OfficeName LIKE 'שעון%'");
            Pbx.Sql("INSERT INTO timeclock.offices (OfficeName) VALUES ('שעון צפון'), ('שעון דרום')");
            // getData loads Global.Offices, which gives the office ids assigned by the database.
            Global.getData();
            Office south = Global.Offices.Single(o => o.OfficeName == "שעון דרום");

            Global.df.InsertUserForTimeClock(new UserForTimeClock { UserName = "שעון רון", Id = "17", Mail = "ron@example.com", Group = "מכירות", Office = south.Id, StandardHours = 9 });
            UserForTimeClock ron = UserForTimeClock.ConvertFromTblToUserForTimeClock(Global.df.GetUsersFortimeclock()).Single(u => u.UserName == "שעון רון");
            Assert.Equal(new object[] { "17", "ron@example.com", "מכירות", south.Id, 9 }, new object[] { ron.Id, ron.Mail, ron.Group, ron.Office, ron.StandardHours });
            // A second employee with the same UserName must be rejected with some exception.
            Assert.ThrowsAny<Exception>(() => Global.df.InsertUserForTimeClock(new UserForTimeClock { UserName = "שעון רון", Office = south.Id }));

            Global.df.AddTimeClockInfo("שעון רון", Day.AddHours(8), "in");
            ron.UserName = "שעון רונן";
            ron.StandardHours = null;
            Global.df.UpdateUserForTimeClock(ron);
            List<UserForTimeClock> users = UserForTimeClock.ConvertFromTblToUserForTimeClock(Global.df.GetUsersFortimeclock());
            Assert.DoesNotContain(users, u => u.UserName == "שעון רון");
            Assert.Null(users.Single(u => u.UserName == "שעון רונן").StandardHours);
            // The punch was written under the old name and reads back under the new one, so
            // renaming carries an employee's punches along.
            Assert.Equal("08:00:00", Read(users, "שעון רונן", Day).TimesInOut[0][0]);

            Global.df.DeleteUserForTimeClock(ron);
            Assert.DoesNotContain(UserForTimeClock.ConvertFromTblToUserForTimeClock(Global.df.GetUsersFortimeclock()), u => u.UserName.StartsWith("שעון"));
            // Deleting the employee removes their punches too; DataTable.Select filters the raw
            // rows by name prefix.
            Assert.Empty(Global.df.GetinfoFortimeclock().Select("UserName LIKE 'שעון%'"));
        }

        [Fact]
        public void GetAllDatesGivesEveryDayOfTheMonth()
        {
            List<DateTime> dates = timeClockInfo.getAllDates(2024, 2);
            Assert.Equal(29, dates.Count);
            Assert.Equal(new DateTime(2024, 2, 1), dates.First());
            Assert.Equal(new DateTime(2024, 2, 29), dates.Last());
            // 2024 is a leap year, so February has 29 days; November 2023 has 30.
            Assert.Equal(30, timeClockInfo.getAllDates(2023, 11).Count);
        }
    }
}
