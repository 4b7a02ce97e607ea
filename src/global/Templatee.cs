/*
 * Turns each row of a DataTable into a Templatee by its "Id" and "TextTemplate" columns, in row
 * order. A DBNull Id makes Convert.ToInt32 throw InvalidCastException.
 */
using System.Collections.Generic;
using System.Data;

namespace @global
{
    /// <summary>A saved SMS text (asterisk.sms_templates).</summary>
    public class Templatee
    {
        public int Id { get; set; }
        public string TextTemplate { get; set; }

        public static List<Templatee> ConvertFromTblToTamplate(DataTable tbl)
        {
            List<Templatee> templates = new List<Templatee>();
            foreach (DataRow row in tbl.Rows)
                templates.Add(new Templatee { Id = System.Convert.ToInt32(row["Id"]), TextTemplate = row["TextTemplate"].ToString() });
            return templates;
        }
    }
}
