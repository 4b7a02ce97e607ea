/*
 * Covers first-connect setup, settings and the remembered login read back from the local file,
 * user rights, company settings and makeRootNotLocalHost. The tests write Global's static access
 * details (curentPorts, curentUsers, curentPaswords, setupDetails) directly. They then call Global
 * and Global.df and read Global's fields back, so they depend on that shared state and on parallel
 * runs being off.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using global;
using WpfApplication3.global;
using Xunit;

namespace DialQuadetro.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Page names in the order getData is expected to load them after the pages table is made
        /// afresh.
        /// </summary>
        static readonly string[] menuPages = { "טלפון", "sms", "ספר טלפונים", "עקוב אחרי", "פתיחת דלת", "יומן שיחות", "דוחות",
            "דוחות ריכוזיים", "אשראי שלוחות", "חסימת מספרים", "בקרת תורים", "שעון נוכחות" };

        /// <summary>
        /// Replaces all three ServerAccess objects; the AMI values stay fixed and only the SSH ones
        /// vary, null included.
        /// </summary>
        static void SshAccess(string port, string user, string password)
        {
            Global.curentPorts = new ServerAccess { Ami = "5038", Ssh = port };
            Global.curentUsers = new ServerAccess { Ami = "admin", Ssh = user };
            Global.curentPaswords = new ServerAccess { Ami = "amp111", Ssh = password };
        }

        /// <summary>A fresh %AppData% for setConnection, so that its file is the tests' own.</summary>
        static string FreshAppData()
        {
            string folder = Path.Combine(Path.GetTempPath(), "dialtest-appdata-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            // XDG_CONFIG_HOME is what .NET reads for the application-data folder on Unix; both
            // variables point at the new folder.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
            Environment.SetEnvironmentVariable("APPDATA", folder);
            return folder;
        }

        [Fact]
        public void ConnectCreatesTheTablesOnAnEmptyServerAndGetDataLoadsTheUsersAndPages()
        {
            Pbx.Prepare();
            // Dropped so that createTables has to make these tables from nothing.
            Pbx.Sql("DROP TABLE IF EXISTS asterisk.pages, asterisk.privileges, asterisk.company_settings");
            SshAccess("22", "dialtest", "dialtest");
            // The steps of main4's CheckSetup on the first connect.
            Global.df.UpdatesSetupDitales(Global.setupDetails);
            // Needs either SSH or root access to the PBX to succeed.
            Assert.True(Global.makeRootNotLocalHost());
            Global.createTables("asterisk");
            Global.df.createTimeClock();
            Global.createTables("timeclock");
            // A second createTables("asterisk") after the timeclock steps is part of the sequence
            // and must not fail on existing tables.
            Global.createTables("asterisk");
            Pbx.Sql("INSERT INTO asterisk.users VALUES ('201', '', 'רונית')");
            Global.getData();
            Assert.Equal("רונית", Global.users.Single().Name);
            Assert.Equal(menuPages, Global.pages.Select(p => p.Name).ToArray());
            // With no privileges and no company settings row, the user administrator is expected
            // as "".
            Assert.Empty(Global.privileges);
            Assert.Equal("", Global.campnyDitalesGlobal.UserAdministrator);
        }

        [Fact]
        public void SettingsAndTheRememberedLoginComeBackThroughAFreshSetConnection()
        {
            string appData = FreshAppData();
            // On a fresh folder, setConnection creates QuadetroDialFiles/db.mdb with an empty IP
            // and AMI port "5038".
            Global.setConnection("02.10.17");
            Assert.True(File.Exists(Path.Combine(appData, "QuadetroDialFiles", "db.mdb")));
            Assert.Equal("", Global.setupDetails.Ip);
            Assert.Equal("5038", Global.curentPorts.Ami);

            Global.setupDetails.Ip = Pbx.Ip;
            Global.setupDetails.SecurtyCode = "4321";
            Global.df.UpdatesSetupDitales(Global.setupDetails);
            Global.df.updatePorts(new ServerAccess { Ami = "5039", Ssh = "2222" });
            Global.df.updateUsers(new ServerAccess { Ami = "amiuser", Ssh = "sshuser" });
            Global.df.updatePaswords(new ServerAccess { Ami = "amipass", Ssh = "sshpass" });
            // A second updatePorts overwrites the first, so "5040" and "22" are the values
            // expected back.
            Global.df.updatePorts(new ServerAccess { Ami = "5040", Ssh = "22" });
            Global.createTables("asterisk");
            Pbx.Sql("DELETE FROM asterisk.privileges WHERE User = 't3remembered'");
            Global.df.insertPrivilege(new Privilege { User = "t3remembered", Pass = "pw", PhysicalExt = "105", Visual_Page = "sms", TimeForInCamingCall = 7 });
            Global.df.updateCurrentPrivilege("t3remembered", "pw", true);

            // In-memory state is wiped so that every value asserted below must come from the local
            // file.
            Global.setupDetails = new SetupDitales();
            SshAccess(null, null, null);
            Global.setConnection("02.10.17");
            Assert.Equal(Pbx.Ip, Global.setupDetails.Ip);
            Assert.Equal("4321", Global.setupDetails.SecurtyCode);
            Assert.Equal(new[] { "5040", "22", "amiuser", "sshuser", "amipass", "sshpass" }, new[] { Global.curentPorts.Ami,
                Global.curentPorts.Ssh, Global.curentUsers.Ami, Global.curentUsers.Ssh, Global.curentPaswords.Ami, Global.curentPaswords.Ssh });
            // The remembered user's name and password are combined with that user's privileges row
            // on the PBX.
            Global.getCurrentPrivilege();
            Assert.True(Global.currentPrivilege.Select);
            Assert.Equal("pw", Global.currentPrivilege.Pass);
            Assert.Equal("105", Global.currentPrivilege.PhysicalExt);
            Assert.Equal("sms", Global.currentPrivilege.Visual_Page);
            Assert.Equal(7, Global.currentPrivilege.TimeForInCamingCall);

            // Not remembered; and a user no longer on the PBX keeps only the name and password.
            Global.df.updateCurrentPrivilege("t3gone", "x", false);
            // A user without a privileges row keeps only name and password; Select reads false and
            // Visual_Page "".
            Global.getCurrentPrivilege();
            Assert.Equal(new object[] { "t3gone", "x", false, "" }, new object[] { Global.currentPrivilege.User,
                Global.currentPrivilege.Pass, Global.currentPrivilege.Select, Global.currentPrivilege.Visual_Page });
            Pbx.Sql("DELETE FROM asterisk.privileges WHERE User = 't3remembered'");
        }

        [Fact]
        public void AUsersRightsAreAddedChangedAndDeleted()
        {
            Pbx.Prepare();
            Pbx.Sql("DELETE FROM asterisk.privileges WHERE User = 't3rights'");
            Global.df.insertPrivilege(new Privilege { User = "t3rights", Pass = "1", Visual_Page = "טלפון,sms", QuestionnaireOrMesege = 1 });
            Global.getAllPrivilege();
            Privilege added = Global.privileges.Single(p => p.User == "t3rights");
            // Fields left empty read as "", as the screens compare them (the SMS purchase check).
            Assert.Equal(new object[] { "1", "טלפון,sms", 1, false, "", "" }, new object[] { added.Pass, added.Visual_Page, added.QuestionnaireOrMesege, added.IsAdmin, added.UsrSms, added.PassSms });

            // Changes to the object read back are saved by updatePrivilege, which is expected to
            // keep its Id.
            added.Visual_Page = "הכל";
            added.IsAdmin = true;
            added.IfThereIsWhatch = true;
            Global.df.updatePrivilege(added);
            Privilege changed = Privilege.ConvertFromTblToPrivlage(Global.df.GetPrivilege()).Single(p => p.User == "t3rights");
            Assert.Equal(new object[] { added.Id, "הכל", true, true }, new object[] { changed.Id, changed.Visual_Page, changed.IsAdmin, changed.IfThereIsWhatch });

            Global.df.DeletePrivilege(added.Id);
            Global.getAllPrivilege();
            Assert.DoesNotContain(Global.privileges, p => p.Id == added.Id);
        }

        [Fact]
        public void CompanySettingsAreSavedOnceAndChangedInPlace()
        {
            Pbx.Prepare();
            Pbx.Sql("DELETE FROM asterisk.company_settings");
            // On an empty table the first call inserts and the second changes that same row, so
            // one row holds the second call's values.
            Global.df.UpdateCampnyDitalesGlobal(new CampnyDitales { WhachAfterMe = "*72", NumSecon = 0.25f, Limit_amount_add = 12.5, UserAdministrator = "כל המשתמשים" });
            Global.df.UpdateCampnyDitalesGlobal(new CampnyDitales { WhachAfterMe = "*73", NumExtOpenDoor = "300", NumOpenDoor = "9", NumSecon = 0.5f, Limit_amount_add = 20, LimitMailExceptionAlert = "a@b.example", UserAdministrator = "dana" });
            Global.getData();
            CampnyDitales c = Global.campnyDitalesGlobal;
            Assert.Equal(1, Global.df.GetCampnyDitales().Rows.Count);
            Assert.Equal(new object[] { "*73", "300", "9", 0.5f, 20.0, "a@b.example", "dana" },
                new object[] { c.WhachAfterMe, c.NumExtOpenDoor, c.NumOpenDoor, c.NumSecon, c.Limit_amount_add, c.LimitMailExceptionAlert, c.UserAdministrator });
        }

        [Fact]
        public void MakeRootNotLocalHostIsFalseOnlyWhenNeitherSshNorRootReachesThePbx()
        {
            // Neither MySQL nor sshd listens on this loopback address.
            Global.setupDetails.Ip = "127.0.0.2";
            // A port the listener held and just released, expected to have nothing listening.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int freePort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            SshAccess(freePort.ToString(), "dialtest", "dialtest");
            Assert.False(Global.makeRootNotLocalHost());
            SshAccess("22", "dialtest", "wrong");
            Assert.False(Global.makeRootNotLocalHost());
            // Without an SSH user, a PBX whose root already connects from here is enough.
            Global.setupDetails.Ip = Pbx.Ip;
            SshAccess("22", null, null);
            Assert.True(Global.makeRootNotLocalHost());
        }
    }
}
