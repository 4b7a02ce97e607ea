using System;
using System.Data;
using global::@global;

namespace WpfApplication3.@global
{
    /// <summary>The time clock on the PBX (database timeclock): employees, offices, punches and day comments.</summary>
    public partial class DatabaseFunctions
    {
        public DataTable GetUsersFortimeclock()
        {
            return PbxQuery("SELECT Num, UserName, Id, Mail, GroupName, Office, StandardHours FROM timeclock.employees ORDER BY UserName");
        }

        public void InsertUserForTimeClock(UserForTimeClock user)
        {
            PbxExecute("INSERT INTO timeclock.employees (UserName, Id, Mail, GroupName, Office, StandardHours) VALUES (?, ?, ?, ?, ?, ?)",
                user.UserName, user.Id, user.Mail, user.Group, user.Office, user.StandardHours);
        }

        /// <summary>Writes the employee's fields; a changed user name carries its punches and day comments with it.</summary>
        public void UpdateUserForTimeClock(UserForTimeClock user)
        {
            PbxExecute("UPDATE timeclock.employees SET UserName = ?, Id = ?, Mail = ?, GroupName = ?, Office = ?, StandardHours = ? WHERE Num = ?",
                user.UserName, user.Id, user.Mail, user.Group, user.Office, user.StandardHours, user.Num);
        }

        /// <summary>Removes the employee with its punches and day comments.</summary>
        public void DeleteUserForTimeClock(UserForTimeClock user)
        {
            PbxExecute("DELETE FROM timeclock.employees WHERE Num = ?", user.Num);
        }

        public DataTable GetOffices()
        {
            return PbxQuery("SELECT Id, OfficeName FROM timeclock.offices ORDER BY OfficeName");
        }

        /// <summary>
        /// Every punch (UserName, Day, PunchTime, Direction) with the comment of its day, and the commented days
        /// that have no punch (PunchTime null).
        /// </summary>
        public DataTable GetinfoFortimeclock()
        {
            return PbxQuery("SELECT p.UserName, DATE(p.PunchTime) AS Day, p.PunchTime, p.Direction, d.Comment FROM timeclock.punches p " +
                "LEFT JOIN timeclock.days d ON d.UserName = p.UserName AND d.Day = DATE(p.PunchTime) " +
                "UNION ALL SELECT d.UserName, d.Day, NULL, NULL, d.Comment FROM timeclock.days d WHERE NOT EXISTS " +
                "(SELECT 1 FROM timeclock.punches p WHERE p.UserName = d.UserName AND DATE(p.PunchTime) = d.Day) " +
                "ORDER BY UserName, Day, PunchTime");
        }

        /// <summary>Removes every punch of the employee on that day.</summary>
        public void DeliteTimeClockInfo(string userName, DateTime day)
        {
            PbxExecute("DELETE FROM timeclock.punches WHERE UserName = ? AND PunchTime >= ? AND PunchTime < ?",
                userName, day.Date, day.Date.AddDays(1));
        }

        /// <summary>Adds one punch; direction is "in" or "out".</summary>
        public void AddTimeClockInfo(string userName, DateTime time, string direction)
        {
            PbxExecute("INSERT INTO timeclock.punches (UserName, PunchTime, Direction) VALUES (?, ?, ?)", userName, time, direction);
        }

        /// <summary>Stores the comment of the row's employee and day, over the one stored before.</summary>
        public void insertOrUpdate(timeClockInfo info)
        {
            PbxExecute("INSERT INTO timeclock.days (UserName, Day, Comment) VALUES (?, ?, ?) ON DUPLICATE KEY UPDATE Comment = VALUES(Comment)",
                info.User.UserName, info.Date.Date, info.Comant);
        }
    }
}
