using System.Data;

namespace @global
{
    /// <summary>One of the ports, users or passwords of the PBX's two services: AMI and SSH.</summary>
    public class ServerAccess
    {
        public string Ami { get; set; }
        public string Ssh { get; set; }

        /// <summary>The row of the given kind ("ports", "users", "passwords") of df.GetServerAccess(), else the one given.</summary>
        public static ServerAccess ConvertFromTblToServerAccess(DataTable tbl, string kind, ServerAccess current)
        {
            foreach (DataRow row in tbl.Rows)
                if (row["Kind"].ToString() == kind)
                    return new ServerAccess { Ami = row["Ami"] as string, Ssh = row["Ssh"] as string };
            return current;
        }
    }
}
