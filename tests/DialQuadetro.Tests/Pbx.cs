using System;
using System.IO;
using MySqlConnector;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DialQuadetro.Tests
{
    /// <summary>
    /// The PBX of the tests: MariaDB on loopback (started by test.sh) holding FreePBX's own tables,
    /// and a fresh local file for Global.df.
    /// </summary>
    public static class Pbx
    {
        public const string Ip = "127.0.0.1";

        /// <summary>
        /// Each call opens its own connection; the connection string names no database, so
        /// statements must qualify tables with their schema.
        /// </summary>
        public static void Sql(string sql, params object[] values)
        {
            using (MySqlConnection connection = new MySqlConnection("Server=" + Ip + ";User ID=root;Password=;Character Set=utf8"))
            {
                connection.Open();
                using (MySqlCommand command = new MySqlCommand(sql, connection))
                {
                    // Each value becomes an unnamed parameter, added in the order given.
                    foreach (object value in values)
                        command.Parameters.Add(new MySqlParameter { Value = value });
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>FreePBX's tables that the program reads, empty, the program's own tables, and Global pointed at them with a new local file.</summary>
        public static void Prepare()
        {
            Sql("CREATE DATABASE IF NOT EXISTS asterisk");
            Sql("CREATE DATABASE IF NOT EXISTS asteriskcdrdb");
            Sql("CREATE TABLE IF NOT EXISTS asterisk.users (extension VARCHAR(20) PRIMARY KEY, password VARCHAR(20), name VARCHAR(50)) DEFAULT CHARSET=utf8");
            Sql("CREATE TABLE IF NOT EXISTS asterisk.queues_config (extension VARCHAR(20) PRIMARY KEY, descr VARCHAR(35)) DEFAULT CHARSET=utf8");
            Sql("CREATE TABLE IF NOT EXISTS asteriskcdrdb.cdr (calldate DATETIME, clid VARCHAR(80), src VARCHAR(80), dst VARCHAR(80), dcontext VARCHAR(80), channel VARCHAR(80), dstchannel VARCHAR(80), lastapp VARCHAR(80), lastdata VARCHAR(80), duration INT, billsec INT, disposition VARCHAR(45), amaflags INT, accountcode VARCHAR(20), uniqueid VARCHAR(32), userfield VARCHAR(255), did VARCHAR(50), recordingfile VARCHAR(255), cnum VARCHAR(80), cnam VARCHAR(80), outbound_cnum VARCHAR(80), outbound_cnam VARCHAR(80), dst_cnam VARCHAR(80), linkedid VARCHAR(32), peeraccount VARCHAR(80), sequence INT) DEFAULT CHARSET=utf8");
            Sql("DELETE FROM asterisk.users");
            Sql("DELETE FROM asterisk.queues_config");
            Sql("DELETE FROM asteriskcdrdb.cdr");
            global.Global.setupDetails.Ip = Ip;
            // A new local file on every Prepare keeps local settings from one test out of the
            // next.
            global.Global.df = new WpfApplication3.global.DatabaseFunctions(NewLocalFile());
            global.Global.createTables("asterisk");
            // The timeclock database must exist before createTables("timeclock") runs.
            Sql("CREATE DATABASE IF NOT EXISTS timeclock");
            global.Global.createTables("timeclock");
        }

        public static string NewLocalFile()
        {
            // Only the path is built, under a random folder per call; the folder itself is not
            // created here.
            return Path.Combine(Path.GetTempPath(), "dialtest-" + Guid.NewGuid().ToString("N"), "db.mdb");
        }
    }
}
