using System;
using System.Collections.Generic;
using System.Data;

namespace @global
{
    /// <summary>
    /// A queue alert rule (asterisk.control_extensions): between FromTime and ToTime, every TimeSend, when
    /// the queue had calls and none was answered, an SMS goes to Phon and a mail to Mail.
    /// </summary>
    public class ControlExtensions
    {
        public int Id { get; set; }
        public Que Que { get; set; }
        public TimeSpan TimeSend { get; set; }
        public string Phon { get; set; }
        public string Mail { get; set; }
        /// <summary>Only its time of day is used.</summary>
        public DateTime FromTime { get; set; }
        /// <summary>Only its time of day is used.</summary>
        public DateTime ToTime { get; set; }

        /// <summary>The rules; the queue's name comes from the PBX's queues (empty when the queue is gone).</summary>
        public static List<ControlExtensions> ConvertFromTblControlExtensions(DataTable tbl)
        {
            List<ControlExtensions> rules = new List<ControlExtensions>();
            foreach (DataRow row in tbl.Rows)
            {
                rules.Add(new ControlExtensions
                {
                    Id = Convert.ToInt32(row["Id"]),
                    Que = new Que { Number = row["Que"].ToString(), Name = row["descr"].ToString() },
                    TimeSend = TimeSpan.Parse(row["TimeSend"].ToString()),
                    Phon = row["Phon"].ToString(),
                    Mail = row["Mail"].ToString(),
                    FromTime = DateTime.Parse(row["FromTime"].ToString()),
                    ToTime = DateTime.Parse(row["ToTime"].ToString())
                });
            }
            return rules;
        }
    }
}
