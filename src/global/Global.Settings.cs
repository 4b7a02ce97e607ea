using System;
using System.Collections.Generic;
using System.Data;
using Renci.SshNet;
using WpfApplication3.@global;

namespace @global
{
    /// <summary>Connecting to the PBX, the local settings, the users and their rights.</summary>
    public static partial class Global
    {
        /// <summary>The pages that can be given to a user (asterisk.pages).</summary>
        public static List<VisualPage> pages = new List<VisualPage>();

        /// <summary>The names of the pages that Main's menu checks in Privilege.Visual_Page.</summary>
        private static readonly string[] menuPages =
        {
            "טלפון", "sms", "ספר טלפונים", "עקוב אחרי", "פתיחת דלת", "יומן שיחות", "דוחות", "דוחות ריכוזיים",
            "אשראי שלוחות", "חסימת מספרים", "בקרת תורים", "שעון נוכחות"
        };

        /// <summary>Opens the local file (creating it when missing) and loads the settings kept in it.</summary>
        public static void setConnection(string version)
        {
            df = new DatabaseFunctions(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\QuadetroDialFiles\db.mdb");
            DataTable setup = df.GetSetupDitales();
            setupDetails = new SetupDitales();
            if (setup.Rows.Count > 0)
            {
                setupDetails.Ip = setup.Rows[0]["Ip"].ToString();
                setupDetails.SecurtyCode = setup.Rows[0]["SecurtyCode"].ToString();
            }
            DataTable access = df.GetServerAccess();
            curentPorts = ServerAccess.ConvertFromTblToServerAccess(access, "ports", curentPorts);
            curentUsers = ServerAccess.ConvertFromTblToServerAccess(access, "users", curentUsers);
            curentPaswords = ServerAccess.ConvertFromTblToServerAccess(access, "passwords", curentPaswords);
        }

        /// <summary>
        /// Over SSH to the PBX (the SSH port, user and password of the settings) lets MySQL's root connect from other
        /// hosts; false when the PBX cannot be reached or refuses.
        /// </summary>
        public static bool makeRootNotLocalHost()
        {
            try
            {
                int port;
                if (!int.TryParse(curentPorts.Ssh, out port))
                    port = 22;
                using (SshClient client = new SshClient(setupDetails.Ip, port, curentUsers.Ssh ?? "", curentPaswords.Ssh ?? ""))
                {
                    client.ConnectionInfo.Timeout = TimeSpan.FromSeconds(10);
                    client.Connect();
                    SshCommand command = client.RunCommand("mysql -u root -e \"GRANT ALL PRIVILEGES ON *.* TO 'root'@'%' IDENTIFIED BY '' WITH GRANT OPTION; FLUSH PRIVILEGES;\"");
                    client.Disconnect();
                    if (command.ExitStatus == 0)
                        return true;
                }
            }
            catch (Exception)
            {
            }
            // On the first connect no SSH user is set yet: root may already connect from here.
            try
            {
                df.GetExtension();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static void getAllPrivilege()
        {
            privileges = Privilege.ConvertFromTblToPrivlage(df.GetPrivilege());
        }

        public static void getCurrentPrivilege()
        {
            currentPrivilege = Privilege.ConvertFromTblToCurentPrivlage(df.GetCurrentPrivilege());
        }
    }
}
