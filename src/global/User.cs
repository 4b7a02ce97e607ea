/*
 * Holds a PBX extension's number, password and name, and turns a DataTable's rows into Users, in
 * row order, by reading the "extension", "password" and "name" columns as text.
 */
using System.Collections.Generic;
using System.Data;

namespace @global
{
    /// <summary>An extension of the PBX (asterisk.users).</summary>
    public class User
    {
        public string Extension { get; set; }
        public string Password { get; set; }
        public string Name { get; set; }

        public User()
        {
        }

        public User(string extension, string password, string name)
        {
            Extension = extension;
            Password = password;
            Name = name;
        }

        public static List<User> ConvertFromTblToUser(DataTable tbl)
        {
            List<User> users = new List<User>();
            // ToString gives "" for a DBNull cell, so a missing password or name becomes an empty
            // string, not null.
            foreach (DataRow row in tbl.Rows)
                users.Add(new User(row["extension"].ToString(), row["password"].ToString(), row["name"].ToString()));
            return users;
        }
    }
}
