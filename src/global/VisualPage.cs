using System.Collections.Generic;
using System.Data;

namespace @global
{
    /// <summary>A page of Main's menu that a user may be given (asterisk.pages); Privilege.Visual_Page lists their names.</summary>
    public class VisualPage
    {
        public int Id { get; set; }
        public string Name { get; set; }

        public static List<VisualPage> ConvertFromTblToPages(DataTable tbl)
        {
            List<VisualPage> pages = new List<VisualPage>();
            foreach (DataRow row in tbl.Rows)
                pages.Add(new VisualPage { Id = System.Convert.ToInt32(row["Id"]), Name = row["Name"].ToString() });
            return pages;
        }
    }
}
