using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace @global
{
    /// <summary>
    /// A report mailing schedule (asterisk.distributing_reports): a saved filter sent as Excel to Email at
    /// TimeSend, daily (Frequency 0), weekly (1) or monthly (2), while Active.
    /// </summary>
    public class DistributingReports : INotifyPropertyChanged
    {
        private bool select;

        public int Id { get; set; }
        public FilterReport FilterReport { get; set; }
        /// <summary>Only its time of day is used.</summary>
        public DateTime TimeSend { get; set; }
        public string Email { get; set; }
        public int Frequency { get; set; }
        public bool Active { get; set; }
        public DateTime? Last_date_send { get; set; }

        /// <summary>Ticked in the grid to send now.</summary>
        public bool Select
        {
            get { return select; }
            set
            {
                select = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Select"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The schedules with their saved filter taken from Global.filterReports; a schedule whose filter is
        /// gone cannot be built, so it is left out.
        /// </summary>
        public static List<DistributingReports> ConvertFromTblDistributingReports(DataTable tbl)
        {
            List<DistributingReports> reports = new List<DistributingReports>();
            foreach (DataRow row in tbl.Rows)
            {
                int filterId = Convert.ToInt32(row["FilterReport"]);
                FilterReport filter = Global.filterReports.FirstOrDefault(f => f.Id == filterId);
                if (filter == null)
                    continue;
                reports.Add(new DistributingReports
                {
                    Id = Convert.ToInt32(row["Id"]),
                    FilterReport = filter,
                    TimeSend = DateTime.Parse(row["TimeSend"].ToString()),
                    Email = row["Email"].ToString(),
                    Frequency = Convert.ToInt32(row["Frequency"]),
                    Active = Convert.ToBoolean(row["Active"]),
                    Last_date_send = row["Last_date_send"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(row["Last_date_send"])
                });
            }
            return reports;
        }
    }
}
