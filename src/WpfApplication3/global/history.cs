/*
 * Holds one sent SMS and turns the rows of a query on asterisk.sms_history into a list of them, in
 * the rows' order.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace WpfApplication3.@global
{
    /// <summary>A sent SMS (asterisk.sms_history); Kind is "הודעה" (a message) or "שאלון" (a questionnaire).</summary>
    public class history
    {
        public history(string phone, string message, DateTime dateOfSend, string kind)
        {
            Phone = phone;
            Message = message;
            DateOfSend = dateOfSend;
            Kind = kind;
        }

        public string Phone { get; set; }
        public string Message { get; set; }
        public DateTime DateOfSend { get; set; }
        public string Kind { get; set; }

        public static List<history> ConvertFromTblToHistory(DataTable tbl)
        {
            List<history> historys = new List<history>();
            // Each row needs the columns Phone, Message, DateOfSend and Kind; a null text column
            // becomes "", but a null DateOfSend makes Convert.ToDateTime throw.
            foreach (DataRow row in tbl.Rows)
                historys.Add(new history(row["Phone"].ToString(), row["Message"].ToString(), Convert.ToDateTime(row["DateOfSend"]), row["Kind"].ToString()));
            return historys;
        }
    }
}
