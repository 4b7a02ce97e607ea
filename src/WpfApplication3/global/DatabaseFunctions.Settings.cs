/*
 * Keeps the program's settings in two stores: the setup details, server access and remembered
 * login in the local file through LocalQuery/LocalExecute, and the rest on the PBX through
 * PbxQuery/PbxExecute. Each local table is a single-row store (one row per kind for server
 * access), written by an insert when empty and by an update otherwise. GetCurrentPrivilege joins
 * both stores: it reads the remembered login locally and, when the PBX address is set, looks up
 * that user's rights there. Privileges share one list of values for insert and update, with the Id
 * appended for the update.
 */
using System;
using System.Data;
using System.Linq;
using @global;

namespace WpfApplication3.@global
{
    /// <summary>
    /// The settings: the setup details, the AMI/SSH access and the remembered login in the local file; the users
    /// and their rights, the company's settings and the pages on the PBX.
    /// </summary>
    public partial class DatabaseFunctions
    {
        public DataTable GetSetupDitales()
        {
            return LocalQuery("SELECT Ip, SecurtyCode FROM SetupDitales");
        }

        public void UpdatesSetupDitales(SetupDitales setupDitales)
        {
            // One row: it is inserted the first time, then overwritten by an update with no WHERE,
            // which changes every row present.
            if (LocalQuery("SELECT Ip FROM SetupDitales").Rows.Count == 0)
                LocalExecute("INSERT INTO SetupDitales (Ip, SecurtyCode) VALUES (?, ?)", setupDitales.Ip, setupDitales.SecurtyCode);
            else
                LocalExecute("UPDATE SetupDitales SET Ip = ?, SecurtyCode = ?", setupDitales.Ip, setupDitales.SecurtyCode);
        }

        /// <summary>The ports, users and passwords of AMI and SSH, one row each (Kind "ports", "users", "passwords").</summary>
        public DataTable GetServerAccess()
        {
            return LocalQuery("SELECT Kind, Ami, Ssh FROM ServerAccess");
        }

        public void updatePorts(ServerAccess ports)
        {
            saveServerAccess("ports", ports);
        }

        public void updatePaswords(ServerAccess paswords)
        {
            saveServerAccess("passwords", paswords);
        }

        public void updateUsers(ServerAccess users)
        {
            saveServerAccess("users", users);
        }

        private void saveServerAccess(string kind, ServerAccess access)
        {
            // Upserts the row of this kind only, e.g. updatePorts touches the "ports" row and
            // leaves "users" and "passwords" as they are.
            if (LocalQuery("SELECT Kind FROM ServerAccess WHERE Kind = ?", kind).Rows.Count == 0)
                LocalExecute("INSERT INTO ServerAccess (Kind, Ami, Ssh) VALUES (?, ?, ?)", kind, access.Ami, access.Ssh);
            else
                LocalExecute("UPDATE ServerAccess SET Ami = ?, Ssh = ? WHERE Kind = ?", access.Ami, access.Ssh, kind);
        }

        /// <summary>Remembers the last login in the local file.</summary>
        public void updateCurrentPrivilege(string user, string pass, bool remember)
        {
            // remember is stored as 1 or 0, which GetCurrentPrivilege reads back as a bool.
            if (LocalQuery("SELECT UserName FROM CurrentPrivilege").Rows.Count == 0)
                LocalExecute("INSERT INTO CurrentPrivilege (UserName, Pass, RememberMe) VALUES (?, ?, ?)", user, pass, remember ? 1 : 0);
            else
                LocalExecute("UPDATE CurrentPrivilege SET UserName = ?, Pass = ?, RememberMe = ?", user, pass, remember ? 1 : 0);
        }

        /// <summary>
        /// The remembered login with its user's rights: the row of asterisk.privileges of the remembered user and
        /// password (when the PBX is set and holds one), or only the user and password, and "Select" (remember me).
        /// </summary>
        public DataTable GetCurrentPrivilege()
        {
            DataTable remembered = LocalQuery("SELECT UserName, Pass, RememberMe FROM CurrentPrivilege");
            // These defaults are used when the local file holds no login.
            string user = "", pass = "";
            bool remember = false;
            if (remembered.Rows.Count > 0)
            {
                user = remembered.Rows[0]["UserName"].ToString();
                pass = remembered.Rows[0]["Pass"].ToString();
                // A null RememberMe counts as not remembered.
                remember = remembered.Rows[0]["RememberMe"] != DBNull.Value && Convert.ToInt32(remembered.Rows[0]["RememberMe"]) != 0;
            }
            DataTable tbl = new DataTable();
            // With no remembered user or no PBX address set, the PBX is not queried at all.
            if (user != "" && Global.setupDetails.Ip != "")
                tbl = PbxQuery("SELECT * FROM asterisk.privileges WHERE User = ? AND Pass = ?", user, pass);
            // When nothing matched, a table of only User and Pass holds the remembered pair, so
            // Rows[0] below always exists; with nothing remembered, the pair is two empty strings.
            if (tbl.Rows.Count == 0)
            {
                tbl = new DataTable();
                tbl.Columns.Add("User");
                tbl.Columns.Add("Pass");
                tbl.Rows.Add(user, pass);
            }
            // Select is added in both cases and set on the first row only; any further matching
            // rows keep it null.
            tbl.Columns.Add("Select", typeof(bool));
            tbl.Rows[0]["Select"] = remember;
            return tbl;
        }

        public DataTable GetPrivilege()
        {
            return PbxQuery("SELECT * FROM asterisk.privileges ORDER BY Id");
        }

        public void insertPrivilege(Privilege privilege)
        {
            PbxExecute("INSERT INTO asterisk.privileges (User, Pass, IsAdmin, PhysicalExt, TimeForInCamingCall, Exten_fop2, Password_fop2, UsrSms, PassSms, QuestionnaireOrMesege, Visual_Page, IfThereIsWhatch, Extensions, CanAddGroups, Mail) VALUES (?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?, ?)",
                privilegeValues(privilege, null));
        }

        public void updatePrivilege(Privilege privilege)
        {
            PbxExecute("UPDATE asterisk.privileges SET User = ?, Pass = ?, IsAdmin = ?, PhysicalExt = ?, TimeForInCamingCall = ?, Exten_fop2 = ?, Password_fop2 = ?, UsrSms = ?, PassSms = ?, QuestionnaireOrMesege = ?, Visual_Page = ?, IfThereIsWhatch = ?, Extensions = ?, CanAddGroups = ?, Mail = ? WHERE Id = ?",
                privilegeValues(privilege, privilege.Id));
        }

        /// <summary>
        /// The fifteen values follow the column order of both statements. For an update the Id goes
        /// last, to WHERE Id = ?, and insert passes null to leave it off.
        /// </summary>
        private static object[] privilegeValues(Privilege p, object id)
        {
            object[] values = { p.User, p.Pass, p.IsAdmin, p.PhysicalExt, p.TimeForInCamingCall, p.Exten_fop2, p.Password_fop2,
                p.UsrSms, p.PassSms, p.QuestionnaireOrMesege, p.Visual_Page, p.IfThereIsWhatch, p.Extensions, p.CanAddGroups, p.Mail };
            return id == null ? values : values.Concat(new[] { id }).ToArray();
        }

        public void DeletePrivilege(int id)
        {
            PbxExecute("DELETE FROM asterisk.privileges WHERE Id = ?", id);
        }

        public DataTable GetCampnyDitales()
        {
            return PbxQuery("SELECT * FROM asterisk.company_settings");
        }

        public void UpdateCampnyDitalesGlobal(CampnyDitales c)
        {
            // One array serves both statements, whose columns list the same seven fields in the
            // same order.
            object[] values = { c.WhachAfterMe, c.NumExtOpenDoor, c.NumOpenDoor, c.NumSecon, c.Limit_amount_add, c.LimitMailExceptionAlert, c.UserAdministrator };
            // Company settings are one row: inserted when the table is empty, otherwise every row
            // is updated.
            if (GetCampnyDitales().Rows.Count == 0)
                PbxExecute("INSERT INTO asterisk.company_settings (WhachAfterMe, NumExtOpenDoor, NumOpenDoor, NumSecon, Limit_amount_add, LimitMailExceptionAlert, UserAdministrator) VALUES (?, ?, ?, ?, ?, ?, ?)", values);
            else
                PbxExecute("UPDATE asterisk.company_settings SET WhachAfterMe = ?, NumExtOpenDoor = ?, NumOpenDoor = ?, NumSecon = ?, Limit_amount_add = ?, LimitMailExceptionAlert = ?, UserAdministrator = ?", values);
        }

        public DataTable GetPages()
        {
            return PbxQuery("SELECT Id, Name FROM asterisk.pages ORDER BY Id");
        }

        /// <summary>Fills asterisk.pages with the given page names while it is empty.</summary>
        public void insertPages(string[] names)
        {
            // Any existing page means the table is already filled, so names are added only into an
            // empty table.
            if (GetPages().Rows.Count > 0)
                return;
            foreach (string name in names)
                PbxExecute("INSERT INTO asterisk.pages (Name) VALUES (?)", name);
        }

        /// <summary>Creates the time clock's database on the PBX (its tables come from Global.createTables("timeclock")).</summary>
        public void createTimeClock()
        {
            // IF NOT EXISTS lets this run again without error.
            PbxExecute("CREATE DATABASE IF NOT EXISTS timeclock DEFAULT CHARSET=utf8");
        }
    }
}
