/*
 * Round trips of phone book contacts, contact groups and blocked numbers through Global.df on the
 * test PBX. Each test marks its rows with its own last name, group name or number prefix and
 * filters on it. That way rows left by other tests don't affect the asserts. Each test removes
 * what it added at the end.
 */
using System.Collections.Generic;
using System.Linq;
using global;
using WpfApplication3.global;
using Xunit;

namespace DialQuadetro.Tests
{
    public class PhoneBookTests
    {
        private static void Prepare()
        {
            Pbx.Prepare();
            Global.createTables("asterisk");
        }

        /// <summary>
        /// Reads the whole phone book and keeps only rows with this last name.
        /// </summary>
        private static List<PhoneRecord> Book(string lastname)
        {
            return PhoneRecord.ConvertFromTblToPhoneRecord(Global.df.GetPhoneBook()).Where(r => r.Lastname == lastname).ToList();
        }

        [Fact]
        public void AContactIsAddedEditedAndDeleted()
        {
            Prepare();
            PhoneRecord record = new PhoneRecord { Lastname = "כהן-בדיקה6", Firstname = "דנה", Phone1 = "03-5551234", Phone2 = "0501234567", Private = "פרטי", Company = "לקוחות" };
            Global.df.insertPhoneBook(record);
            PhoneRecord stored = Book("כהן-בדיקה6").Single();
            // insertPhoneBook is expected to write the new row's id back into record.
            Assert.Equal(record.Id, stored.Id);
            Assert.Equal("0501234567", stored.Phone2);
            Assert.Equal("פרטי", stored.Private);
            // A field never set reads back as "", not null.
            Assert.Equal("", stored.Mail);

            // The same object is edited again after its insert, as the grid does.
            record.Firstname = "דן";
            record.Mail = "dan@example.com";
            // The edit finds the row by the Id filled in at insert.
            Global.df.EditPhoneBook(record);
            stored = Book("כהן-בדיקה6").Single();
            Assert.Equal("דן", stored.Firstname);
            Assert.Equal("dan@example.com", stored.Mail);

            Global.df.DeletePhoneBook(stored);
            Assert.Empty(Book("כהן-בדיקה6"));
        }

        [Fact]
        public void RenamingAGroupMovesItsContacts()
        {
            Prepare();
            // Clears groups left from earlier runs, so Single() finds just this one.
            Pbx.Sql("DELETE FROM asterisk.phonebook_groups WHERE Name LIKE 'קבוצה6%'");
            Global.df.InsertTelephonBoockGroup(new telphonRecordGroups { Name = "קבוצה6" });
            PhoneRecord record = new PhoneRecord { Lastname = "לוי-בדיקה6", Company = "קבוצה6" };
            Global.df.insertPhoneBook(record);
            // getData reloads Global.groups, the only place the test gets the group's id from.
            Global.getData();
            telphonRecordGroups group = Global.groups.Single(g => g.Name == "קבוצה6");

            group.Name = "קבוצה6 חדשה";
            // Renaming keeps the group's id and is expected to rename the Company of every contact
            // in it, which the last assert checks.
            Global.df.UpdateTelephonBoockGroup(group);
            Global.getData();
            Assert.Equal(group.Id, Global.groups.Single(g => g.Name == "קבוצה6 חדשה").Id);
            Assert.DoesNotContain(Global.groups, g => g.Name == "קבוצה6");
            Assert.Equal("קבוצה6 חדשה", Book("לוי-בדיקה6").Single().Company);

            Global.df.DeleteTelephonBoockGroup(group);
            Global.df.DeletePhoneBook(record);
            Global.getData();
            Assert.DoesNotContain(Global.groups, g => g.Id == group.Id);
        }

        [Fact]
        public void AListIsBlockedAtOnceWithoutRepeatingNumbersAlreadyBlocked()
        {
            Prepare();
            Pbx.Sql("DELETE FROM asterisk.blocking_numbers WHERE Number LIKE '0666%'");
            // "0666001" is already blocked before the list is added, yet it must appear only once
            // afterwards; numbers come back in the order they were added.
            Global.df.addBlockingNumbers("0666001");
            Global.df.addLListBlockingNumbers(new List<string> { "0666001", "0666002", "0666003" });
            List<Blocking_numbers> blocked = Blocking_numbers.ConvertFromTblToBlocking_numbers(Global.df.GetBlocking_numbers())
                .Where(b => b.Number.StartsWith("0666")).ToList();
            Assert.Equal(new[] { "0666001", "0666002", "0666003" }, blocked.Select(b => b.Number));

            // Editing works by id and turns "0666003" into "0666009"; deleting works by number.
            Global.df.editBlockingNumbers("0666009", blocked[2].Id);
            Global.df.DeleteBlockingNumbers("0666001");
            blocked = Blocking_numbers.ConvertFromTblToBlocking_numbers(Global.df.GetBlocking_numbers())
                .Where(b => b.Number.StartsWith("0666")).ToList();
            Assert.Equal(new[] { "0666002", "0666009" }, blocked.Select(b => b.Number));
            Global.df.DeleteBlockingNumbers("0666002");
            Global.df.DeleteBlockingNumbers("0666009");
        }
    }
}
