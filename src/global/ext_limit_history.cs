using System;
using System.Collections.Generic;
using System.Data;

namespace @global
{
    /// <summary>One change of an extension's credit (asterisk.ext_limit_history).</summary>
    public class ext_limit_history
    {
        public DateTime Date { get; set; }
        /// <summary>The name of the extension whose credit changed.</summary>
        public string Student { get; set; }
        /// <summary>The user of the program that changed it.</summary>
        public string User { get; set; }
        /// <summary>The change, in seconds (negative for a deduction).</summary>
        public int Sum { get; set; }

        public ext_limit_history(int sum, string user, DateTime date, string student)
        {
            Sum = sum;
            User = user;
            Date = date;
            Student = student;
        }

        public static List<ext_limit_history> ConvertFromTblToHistory(DataTable tbl)
        {
            List<ext_limit_history> history = new List<ext_limit_history>();
            foreach (DataRow row in tbl.Rows)
                history.Add(new ext_limit_history(Convert.ToInt32(row["Sum"]), row["User"].ToString(), Convert.ToDateTime(row["Date"]), row["Student"].ToString()));
            return history;
        }
    }
}
