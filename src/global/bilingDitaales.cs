using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace @global
{
    /// <summary>
    /// The credit of one extension (asterisk.bilings): a row of the table means the extension is under a limit
    /// (Select). Name and password are the extension's own, read from the PBX's extensions.
    /// </summary>
    public class bilingDitaales : INotifyPropertyChanged
    {
        private bool select;

        public string Ext { get; set; }
        /// <summary>The holder's identity number (ת"ז).</summary>
        public string Id { get; set; }
        public string Name { get; set; }
        public string Password { get; set; }
        public string Num_card { get; set; }
        public string Comment { get; set; }
        /// <summary>The credit left, in seconds.</summary>
        public int BilSec { get; set; }
        /// <summary>The monthly top-up, in shekels (0: the company's amount).</summary>
        public double Limit_amount_add { get; set; }
        /// <summary>When the extension was last topped up.</summary>
        public DateTime? Date { get; set; }

        /// <summary>The extension is under a limit.</summary>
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

        /// <summary>The billing rows, each with its extension's name and password from users.</summary>
        public static List<bilingDitaales> ConvertFromTblToBilling(DataTable tbl, List<User> users)
        {
            List<bilingDitaales> bilings = new List<bilingDitaales>();
            foreach (DataRow row in tbl.Rows)
            {
                string ext = row["Ext"].ToString();
                User user = users.FirstOrDefault(x => x.Extension == ext);
                bilings.Add(new bilingDitaales
                {
                    Ext = ext,
                    Id = row["Id"].ToString(),
                    Name = user == null ? "" : user.Name,
                    Password = user == null ? "" : user.Password,
                    Num_card = row["Num_card"].ToString(),
                    Comment = row["Comment"].ToString(),
                    BilSec = Convert.ToInt32(row["BilSec"]),
                    Limit_amount_add = Convert.ToDouble(row["Limit_amount_add"]),
                    Date = row["Date"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(row["Date"]),
                    Select = true
                });
            }
            return bilings;
        }

        /// <summary>The list with every extension of users that has no row in it added, not limited.</summary>
        public static List<bilingDitaales> addAllUsers(List<bilingDitaales> bilings, List<User> users)
        {
            List<bilingDitaales> all = bilings.ToList();
            foreach (User user in users)
            {
                if (!all.Any(x => x.Ext == user.Extension))
                    all.Add(new bilingDitaales { Ext = user.Extension, Name = user.Name, Password = user.Password, Id = "", Num_card = "", Comment = "" });
            }
            return all;
        }
    }
}
