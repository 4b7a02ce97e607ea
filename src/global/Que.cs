using System.Collections.Generic;
using System.Data;

namespace @global
{
    /// <summary>A queue of the PBX (asterisk.queues_config): its number and name.</summary>
    public class Que
    {
        public string Name { get; set; }
        public string Number { get; set; }

        public static List<Que> ConvertFromTblToque(DataTable tbl)
        {
            List<Que> ques = new List<Que>();
            foreach (DataRow row in tbl.Rows)
                ques.Add(new Que { Number = row["extension"].ToString(), Name = row["descr"].ToString() });
            return ques;
        }
    }
}
