/*
 * Tests the billing data operations of Global.df against the PBX database reached through Pbx.
 * Each test first calls Prepare, which removes the billing rows of extensions starting with 97 and
 * the history rows of user 'billing-test', then inserts three test users. The tests then write
 * through insertBiling, EditBiling, insertLimitHistory and UpdateExtnshion. They read the results
 * back through Global.getData or the ConvertFromTbl helpers, which turn the returned tables into
 * objects.
 */
using System;
using System.Linq;
using global;
using MySqlConnector;
using Xunit;

namespace DialQuadetro.Tests
{
    public class BillingTests
    {
        private static void Prepare()
        {
            Pbx.Prepare();
            // The DELETEs below run against these tables, so the tables must exist first.
            Global.createTables("asterisk");
            Pbx.Sql("DELETE FROM asterisk.bilings WHERE Ext LIKE '97%'");
            Pbx.Sql("DELETE FROM asterisk.ext_limit_history WHERE User = 'billing-test'");
            // The users columns are extension, password and name, as the test at 450 shows for
            // 9702 ("22", "Avi").
            Pbx.Sql("INSERT INTO asterisk.users VALUES ('9701', '11', 'דנה'), ('9702', '22', 'Avi'), ('9703', '33', 'Rina')");
        }

        [Fact]
        public void AnExtensionPutUnderALimitAppearsOnceBesideTheUnlimitedOnes()
        {
            Prepare();
            Global.df.insertBiling(new bilingDitaales { Ext = "9702", Id = "", Num_card = "", Comment = "" });
            Global.df.insertBiling(new bilingDitaales { Ext = "9703", Id = "", Num_card = "", Comment = "" });
            Global.getData();
            // Bilings also holds every other extension, so the rows are narrowed to the 97 test
            // range and put in extension order.
            var mine = Global.Bilings.Where(b => b.Ext.StartsWith("97")).OrderBy(b => b.Ext).ToList();
            Assert.Equal(new[] { "9701", "9702", "9703" }, mine.Select(b => b.Ext));
            // Select is true only for the extensions given a billing row. 9701 has no row, so it
            // is listed once as unlimited.
            Assert.Equal(new[] { false, true, true }, mine.Select(b => b.Select));
            Assert.Equal("Avi", mine[1].Name);
            Assert.Equal("22", mine[1].Password);

            // Removing the limit of 9702 keeps it in the list, now with Select false.
            Global.df.DeleteBiling(mine[1]);
            Global.getData();
            Assert.False(Global.Bilings.Single(b => b.Ext == "9702").Select);
        }

        [Fact]
        public void ATopUpIsSavedWithItsDateAndItsHistoryEntryIsReadBack()
        {
            Prepare();
            var biling = new bilingDitaales { Ext = "9701", Id = "123456789", Num_card = "97-1", Comment = "שיעור", Limit_amount_add = 30.5 };
            Global.df.insertBiling(biling);
            var date = new DateTime(2026, 3, 4, 10, 20, 30);
            biling.BilSec = 3660;
            // The overload that takes a date stores it as the top-up date. The call at 478, which
            // has no date, leaves the stored date as it is.
            Global.df.EditBiling(biling, date);
            Global.df.insertLimitHistory(new ext_limit_history(3660, "billing-test", date, "דנה"));

            // Global.users is set inside this expression so that the second read at 479 can reuse
            // it.
            var saved = bilingDitaales.ConvertFromTblToBilling(Global.df.getBilling(), Global.users = User.ConvertFromTblToUser(Global.df.GetExtension())).Single(b => b.Ext == "9701");
            Assert.Equal(date, saved.Date);
            Assert.Equal(3660, saved.BilSec);
            Assert.Equal(30.5, saved.Limit_amount_add);
            Assert.Equal("97-1", saved.Num_card);
            Assert.Equal("שיעור", saved.Comment);

            // An edit without the date keeps the date of the last top-up.
            saved.BilSec = 60;
            Global.df.EditBiling(saved);
            var again = bilingDitaales.ConvertFromTblToBilling(Global.df.getBilling(), Global.users).Single(b => b.Ext == "9701");
            Assert.Equal(date, again.Date);
            Assert.Equal(60, again.BilSec);

            var history = ext_limit_history.ConvertFromTblToHistory(Global.df.GetLimitHistory()).Single(h => h.User == "billing-test");
            Assert.Equal(3660, history.Sum);
            Assert.Equal("דנה", history.Student);
            Assert.Equal(date, history.Date);
        }

        [Fact]
        public void ASecondExtensionWithTheSameCardNumberFailsWithTheDuplicateEntryText()
        {
            Prepare();
            // Both rows have an empty card number and are still inserted, so only a repeated
            // non-empty number trips the unique key.
            Global.df.insertBilings(new[] { "9701", "9702" }.Select(e => new bilingDitaales { Ext = e, Id = "", Num_card = "", Comment = "" }).ToList());
            Global.df.EditBiling(new bilingDitaales { Ext = "9701", Id = "", Num_card = "97555", Comment = "" });
            var ex = Assert.Throws<MySqlException>(() =>
                Global.df.EditBilings(new[] { new bilingDitaales { Ext = "9702", Id = "", Num_card = "97555", Comment = "" } }.ToList()));
            Assert.Contains("Duplicate entry", ex.Message);
            // A message such as "Duplicate entry '97555' for key ..." split on spaces gives the
            // quoted value as its third word.
            Assert.Equal("'97555'", ex.Message.Split(' ')[2]);
            // Inserting a new row with a card number that is already taken fails as well.
            Assert.Throws<MySqlException>(() => Global.df.insertBiling(new bilingDitaales { Ext = "9703", Id = "", Num_card = "97555", Comment = "" }));
        }

        [Fact]
        public void AChangedNameAndPasswordReachThePbxsExtensions()
        {
            Prepare();
            // The arguments are name, password and extension. UpdateExtnshions takes User objects
            // built as (extension, password, name).
            Global.df.UpdateExtnshion("משה", "4321", "9701");
            Global.df.UpdateExtnshions(new[] { new User("9702", "8765", "Yossi") }.ToList());
            var users = User.ConvertFromTblToUser(Global.df.GetExtension());
            Assert.Equal("משה", users.Single(u => u.Extension == "9701").Name);
            Assert.Equal("4321", users.Single(u => u.Extension == "9701").Password);
            Assert.Equal("Yossi", users.Single(u => u.Extension == "9702").Name);
            Assert.Equal("8765", users.Single(u => u.Extension == "9702").Password);
            // 9703 was not updated, so it keeps the name Prepare gave it.
            Assert.Equal("Rina", users.Single(u => u.Extension == "9703").Name);
        }
    }
}
