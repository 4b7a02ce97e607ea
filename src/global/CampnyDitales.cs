using System;
using System.Data;

namespace @global
{
    /// <summary>The company's settings (asterisk.company_settings), shared by every user of the PBX.</summary>
    public class CampnyDitales
    {
        public string WhachAfterMe { get; set; } = "";
        public string NumExtOpenDoor { get; set; } = "";
        public string NumOpenDoor { get; set; } = "";
        /// <summary>The price of one minute.</summary>
        public float NumSecon { get; set; }
        /// <summary>The default monthly top-up, in seconds.</summary>
        public double Limit_amount_add { get; set; }
        public string LimitMailExceptionAlert { get; set; } = "";
        /// <summary>The user that runs the monthly top-up, or "כל המשתמשים".</summary>
        public string UserAdministrator { get; set; } = "";

        /// <summary>The row of asterisk.company_settings; the defaults while it has none.</summary>
        public static CampnyDitales ConvertFromTblToCampnyDitales(DataTable tbl)
        {
            CampnyDitales ditales = new CampnyDitales();
            if (tbl.Rows.Count == 0)
                return ditales;
            DataRow row = tbl.Rows[0];
            ditales.WhachAfterMe = row["WhachAfterMe"].ToString();
            ditales.NumExtOpenDoor = row["NumExtOpenDoor"].ToString();
            ditales.NumOpenDoor = row["NumOpenDoor"].ToString();
            ditales.NumSecon = row["NumSecon"] == DBNull.Value ? 0 : Convert.ToSingle(row["NumSecon"]);
            ditales.Limit_amount_add = row["Limit_amount_add"] == DBNull.Value ? 0 : Convert.ToDouble(row["Limit_amount_add"]);
            ditales.LimitMailExceptionAlert = row["LimitMailExceptionAlert"].ToString();
            ditales.UserAdministrator = row["UserAdministrator"].ToString();
            return ditales;
        }
    }
}
