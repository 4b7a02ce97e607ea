using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using WpfApplication3.@global;

namespace @global
{
    /// <summary>
    /// The program's shared state: the data layer, the settings and every list the screens read.
    /// Each part of the program keeps its lists and loaders in a file Global.*.cs beside this one.
    /// </summary>
    public static partial class Global
    {
        public static DatabaseFunctions df;
        public static SetupDitales setupDetails = new SetupDitales();
        public static Privilege currentPrivilege = new Privilege();
        public static List<Privilege> privileges = new List<Privilege>();
        public static CampnyDitales campnyDitalesGlobal = new CampnyDitales();
        public static ServerAccess curentPorts = new ServerAccess { Ami = "5038", Ssh = "22" };
        public static ServerAccess curentUsers = new ServerAccess();
        public static ServerAccess curentPaswords = new ServerAccess();
        public static List<User> users = new List<User>();
        public static List<Que> ques = new List<Que>();

        /// <summary>Loads every list that the screens read after connect and login.</summary>
        public static void getData()
        {
            users = User.ConvertFromTblToUser(df.GetExtension());
            ques = Que.ConvertFromTblToque(df.Getques());
            filterReports = FilterReport.ConvertFromTblToFilterReport(df.GetFilterReport());
            Offices = Office.ConvertFromTblToOffice(df.GetOffices());
            Bilings = bilingDitaales.addAllUsers(bilingDitaales.ConvertFromTblToBilling(df.getBilling(), users), users);
            groups = telphonRecordGroups.ConvertFromTblToGroups(df.GetTelephonBoockGroup());
            campnyDitalesGlobal = CampnyDitales.ConvertFromTblToCampnyDitales(df.GetCampnyDitales());
            getAllPrivilege();
            pages = VisualPage.ConvertFromTblToPages(df.GetPages());
        }

        /// <summary>
        /// Creates the program's tables in a database of the PBX ("asterisk" or "timeclock") from the
        /// schema shipped in Sql\{db}.sql; the statements are separated by ";" and create only what is missing.
        /// </summary>
        public static void createTables(string db)
        {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("Windows.Sql." + db + ".sql"))
            using (StreamReader reader = new StreamReader(stream))
            {
                foreach (string statement in reader.ReadToEnd().Split(';'))
                {
                    if (statement.Trim() != "")
                        df.ExecutePbxSchema(statement);
                }
            }
            if (db == "asterisk")
                df.insertPages(menuPages);
        }
    }
}
