using System;
using System.Collections.Generic;
using System.Data;

namespace @global
{
    /// <summary>A user of the program and its rights (asterisk.privileges); also the remembered login.</summary>
    public class Privilege
    {
        public int Id { get; set; }
        public string User { get; set; }
        public string Pass { get; set; }
        /// <summary>Remember me.</summary>
        public bool Select { get; set; }
        public bool IsAdmin { get; set; }
        public string PhysicalExt { get; set; }
        public int TimeForInCamingCall { get; set; }
        public string Exten_fop2 { get; set; }
        public string Password_fop2 { get; set; }
        public string UsrSms { get; set; }
        public string PassSms { get; set; }
        /// <summary>0 a message (Push), 1 a questionnaire.</summary>
        public int QuestionnaireOrMesege { get; set; }
        /// <summary>The names of the pages of Main's menu the user may open, or "הכל".</summary>
        public string Visual_Page { get; set; }
        public bool IfThereIsWhatch { get; set; }
        public string Extensions { get; set; }
        public bool CanAddGroups { get; set; }
        public string Mail { get; set; }

        /// <summary>The remembered login (df.GetCurrentPrivilege): its user's rights and "remember me".</summary>
        public static Privilege ConvertFromTblToCurentPrivlage(DataTable tbl)
        {
            if (tbl.Rows.Count == 0)
                return new Privilege();
            return FromRow(tbl.Rows[0]);
        }

        public static List<Privilege> ConvertFromTblToPrivlage(DataTable tbl)
        {
            List<Privilege> privileges = new List<Privilege>();
            foreach (DataRow row in tbl.Rows)
                privileges.Add(FromRow(row));
            return privileges;
        }

        private static Privilege FromRow(DataRow row)
        {
            return new Privilege
            {
                Id = (int)Number(row, "Id"),
                User = Text(row, "User"),
                Pass = Text(row, "Pass"),
                Select = Number(row, "Select") != 0,
                IsAdmin = Number(row, "IsAdmin") != 0,
                PhysicalExt = Text(row, "PhysicalExt"),
                TimeForInCamingCall = (int)Number(row, "TimeForInCamingCall"),
                Exten_fop2 = Text(row, "Exten_fop2"),
                Password_fop2 = Text(row, "Password_fop2"),
                UsrSms = Text(row, "UsrSms"),
                PassSms = Text(row, "PassSms"),
                QuestionnaireOrMesege = (int)Number(row, "QuestionnaireOrMesege"),
                Visual_Page = Text(row, "Visual_Page"),
                IfThereIsWhatch = Number(row, "IfThereIsWhatch") != 0,
                Extensions = Text(row, "Extensions"),
                CanAddGroups = Number(row, "CanAddGroups") != 0,
                Mail = Text(row, "Mail")
            };
        }

        private static string Text(DataRow row, string column)
        {
            return row.Table.Columns.Contains(column) && row[column] != DBNull.Value ? row[column].ToString() : "";
        }

        private static long Number(DataRow row, string column)
        {
            return row.Table.Columns.Contains(column) && row[column] != DBNull.Value ? Convert.ToInt64(row[column]) : 0;
        }
    }
}
