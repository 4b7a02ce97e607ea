using System.Collections.Generic;
using System.ComponentModel;
using System.Data;

namespace WpfApplication3.@global
{
    /// <summary>
    /// A contact of the phone book (asterisk.phonebook). Private holds "כללי" or "פרטי" and Company the name
    /// of its group. Select is the grid's tick box, so setting it from code updates the box.
    /// </summary>
    public class PhoneRecord : INotifyPropertyChanged
    {
        private bool select;

        public event PropertyChangedEventHandler PropertyChanged;

        public int Id { get; set; }
        public string Lastname { get; set; }
        public string Firstname { get; set; }
        public string Phone1 { get; set; }
        public string Phone2 { get; set; }
        public string Mail { get; set; }
        public string Private { get; set; }
        public string Company { get; set; }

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

        public static List<PhoneRecord> ConvertFromTblToPhoneRecord(DataTable tbl)
        {
            List<PhoneRecord> records = new List<PhoneRecord>();
            foreach (DataRow row in tbl.Rows)
            {
                records.Add(new PhoneRecord
                {
                    Id = (int)row["Id"],
                    Lastname = row["Lastname"].ToString(),
                    Firstname = row["Firstname"].ToString(),
                    Phone1 = row["Phone1"].ToString(),
                    Phone2 = row["Phone2"].ToString(),
                    Mail = row["Mail"].ToString(),
                    Private = row["Private"].ToString(),
                    Company = row["Company"].ToString()
                });
            }
            return records;
        }
    }
}
