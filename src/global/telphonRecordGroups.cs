/*
 * Reads phone-book groups from a DataTable, one per row, in order. Id is unboxed with (int), so
 * the cell must hold an Int32: a long, a decimal or DBNull throws InvalidCastException.
 */
using System.Collections.Generic;
using System.Data;

namespace @global
{
    /// <summary>A group of the phone book (asterisk.phonebook_groups); contacts name it in PhoneRecord.Company.</summary>
    public class telphonRecordGroups
    {
        public int Id { get; set; }
        public string Name { get; set; }

        public static List<telphonRecordGroups> ConvertFromTblToGroups(DataTable tbl)
        {
            List<telphonRecordGroups> groups = new List<telphonRecordGroups>();
            foreach (DataRow row in tbl.Rows)
                groups.Add(new telphonRecordGroups { Id = (int)row["Id"], Name = row["Name"].ToString() });
            return groups;
        }
    }
}
