/*
 * Keeps the phone book, its groups and the blocked numbers in the PBX's tables through
 * parameterized statements. A contact belongs to a group only by holding the group's name in
 * Company, so renaming a group must rewrite its contacts first. A list of numbers is blocked in a
 * single statement.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using MySqlConnector;
using @global;

namespace WpfApplication3.@global
{
    /// <summary>The phone book, its groups and the blocked numbers, in the PBX's database asterisk.</summary>
    public partial class DatabaseFunctions
    {
        public DataTable GetPhoneBook()
        {
            return PbxQuery("SELECT Id, Lastname, Firstname, Phone1, Phone2, Mail, Private, Company FROM asterisk.phonebook ORDER BY Id");
        }

        /// <summary>Stores a new contact and gives the record its Id, so a later edit of the same row updates it.</summary>
        public void insertPhoneBook(PhoneRecord record)
        {
            // The insert and the read of its Id use one command, whose LastInsertedId belongs to
            // this insert alone.
            using (DbConnection connection = PbxConnection())
            using (DbCommand command = Command(connection,
                "INSERT INTO asterisk.phonebook (Lastname, Firstname, Phone1, Phone2, Mail, Private, Company) VALUES (?, ?, ?, ?, ?, ?, ?)",
                new object[] { record.Lastname, record.Firstname, record.Phone1, record.Phone2, record.Mail, record.Private, record.Company }))
            {
                command.ExecuteNonQuery();
                // The cast assumes PbxConnection gives a MySqlConnector connection; the long Id is
                // narrowed to int.
                record.Id = (int)((MySqlCommand)command).LastInsertedId;
            }
        }

        public void EditPhoneBook(PhoneRecord record)
        {
            // Id binds last, to WHERE Id = ?, so the record must carry the Id from GetPhoneBook or
            // insertPhoneBook.
            PbxExecute("UPDATE asterisk.phonebook SET Lastname = ?, Firstname = ?, Phone1 = ?, Phone2 = ?, Mail = ?, Private = ?, Company = ? WHERE Id = ?",
                record.Lastname, record.Firstname, record.Phone1, record.Phone2, record.Mail, record.Private, record.Company, record.Id);
        }

        public void DeletePhoneBook(PhoneRecord record)
        {
            PbxExecute("DELETE FROM asterisk.phonebook WHERE Id = ?", record.Id);
        }

        public DataTable GetTelephonBoockGroup()
        {
            return PbxQuery("SELECT Id, Name FROM asterisk.phonebook_groups ORDER BY Name");
        }

        public void InsertTelephonBoockGroup(telphonRecordGroups group)
        {
            // Only the name is given; the new group's Id comes from the table.
            PbxExecute("INSERT INTO asterisk.phonebook_groups (Name) VALUES (?)", group.Name);
        }

        /// <summary>Renames the group; the contacts that named it by its old name move with it.</summary>
        public void UpdateTelephonBoockGroup(telphonRecordGroups group)
        {
            // This runs first because the join finds the contacts by the group's old name, which
            // is gone once the second statement renames the group. E.g. group 3 "Sales" renamed
            // "Sales IL" moves each contact whose Company is "Sales".
            PbxExecute("UPDATE asterisk.phonebook p JOIN asterisk.phonebook_groups g ON p.Company = g.Name SET p.Company = ? WHERE g.Id = ?",
                group.Name, group.Id);
            PbxExecute("UPDATE asterisk.phonebook_groups SET Name = ? WHERE Id = ?", group.Name, group.Id);
        }

        public void DeleteTelephonBoockGroup(telphonRecordGroups group)
        {
            PbxExecute("DELETE FROM asterisk.phonebook_groups WHERE Id = ?", group.Id);
        }

        public DataTable GetBlocking_numbers()
        {
            return PbxQuery("SELECT Id, Number FROM asterisk.blocking_numbers ORDER BY Number");
        }

        public void addBlockingNumbers(string number)
        {
            PbxExecute("INSERT INTO asterisk.blocking_numbers (Number) VALUES (?)", number);
        }

        public void editBlockingNumbers(string number, int id)
        {
            PbxExecute("UPDATE asterisk.blocking_numbers SET Number = ? WHERE Id = ?", number, id);
        }

        public void DeleteBlockingNumbers(string number)
        {
            // Matches by number, not Id, so every row holding that number is deleted.
            PbxExecute("DELETE FROM asterisk.blocking_numbers WHERE Number = ?", number);
        }

        /// <summary>Blocks the whole list in one statement; numbers already blocked (or repeated in the list) are skipped.</summary>
        public void addLListBlockingNumbers(List<string> numbers)
        {
            StringBuilder sql = new StringBuilder("INSERT IGNORE INTO asterisk.blocking_numbers (Number) VALUES ");
            // One placeholder per number: three numbers build VALUES (?), (?), (?), bound in list
            // order.
            for (int i = 0; i < numbers.Count; i++)
                sql.Append(i == 0 ? "(?)" : ", (?)");
            PbxExecute(sql.ToString(), numbers.ToArray());
        }
    }
}
