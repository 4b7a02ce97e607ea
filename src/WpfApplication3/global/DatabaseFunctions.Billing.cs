using System;
using System.Collections.Generic;
using System.Data;
using @global;

namespace WpfApplication3.@global
{
    /// <summary>
    /// Extension credit: the limited extensions (asterisk.bilings, the card number unique, so a repeated one
    /// fails with MySQL's "Duplicate entry" error), the history of their credit, and the extensions' own name
    /// and password in the PBX's asterisk.users. An empty card number is stored as NULL, so it repeats freely.
    /// </summary>
    public partial class DatabaseFunctions
    {
        public DataTable getBilling()
        {
            return PbxQuery("SELECT Ext, Id, BilSec, Limit_amount_add, Num_card, Comment, Date FROM asterisk.bilings ORDER BY Ext");
        }

        public void insertBiling(bilingDitaales biling)
        {
            PbxExecute("INSERT INTO asterisk.bilings (Ext, Id, BilSec, Limit_amount_add, Num_card, Comment, Date) VALUES (?, ?, ?, ?, NULLIF(?, ''), ?, ?)",
                biling.Ext, biling.Id, biling.BilSec, biling.Limit_amount_add, biling.Num_card, biling.Comment, biling.Date);
        }

        public void insertBilings(List<bilingDitaales> bilings)
        {
            foreach (bilingDitaales biling in bilings)
                insertBiling(biling);
        }

        public void DeleteBiling(bilingDitaales biling)
        {
            PbxExecute("DELETE FROM asterisk.bilings WHERE Ext = ?", biling.Ext);
        }

        public void DeleteBilings(List<bilingDitaales> bilings)
        {
            foreach (bilingDitaales biling in bilings)
                DeleteBiling(biling);
        }

        /// <summary>Saves the row's credit, monthly amount, identity number, card and comment.</summary>
        public void EditBiling(bilingDitaales biling)
        {
            PbxExecute("UPDATE asterisk.bilings SET Id = ?, BilSec = ?, Limit_amount_add = ?, Num_card = NULLIF(?, ''), Comment = ? WHERE Ext = ?",
                biling.Id, biling.BilSec, biling.Limit_amount_add, biling.Num_card, biling.Comment, biling.Ext);
        }

        /// <summary>Saves the row as EditBiling(biling) does, with date as the time of its last top-up.</summary>
        public void EditBiling(bilingDitaales biling, DateTime date)
        {
            EditBiling(biling);
            PbxExecute("UPDATE asterisk.bilings SET Date = ? WHERE Ext = ?", date, biling.Ext);
        }

        public void EditBilings(List<bilingDitaales> bilings)
        {
            foreach (bilingDitaales biling in bilings)
                EditBiling(biling);
        }

        /// <summary>Writes the extension's name and password to the PBX's extensions.</summary>
        public void UpdateExtnshion(string name, string password, string ext)
        {
            PbxExecute("UPDATE asterisk.users SET name = ?, password = ? WHERE extension = ?", name, password, ext);
        }

        public void UpdateExtnshions(List<User> users)
        {
            foreach (User user in users)
                UpdateExtnshion(user.Name, user.Password, user.Extension);
        }

        public void insertLimitHistory(ext_limit_history history)
        {
            PbxExecute("INSERT INTO asterisk.ext_limit_history (Date, Student, User, Sum) VALUES (?, ?, ?, ?)",
                history.Date, history.Student, history.User, history.Sum);
        }

        public DataTable GetLimitHistory()
        {
            return PbxQuery("SELECT Date, Student, User, Sum FROM asterisk.ext_limit_history ORDER BY Date");
        }
    }
}
