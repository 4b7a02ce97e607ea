using System;
using System.Data;
using System.Data.Common;

namespace WpfApplication3.@global
{
    /// <summary>
    /// The call records (the PBX's asteriskcdrdb.cdr) with their cache in the local file, and the saved
    /// filters of the reports.
    /// </summary>
    public partial class DatabaseFunctions
    {
        private const string CdrColumns = "calldate, clid, src, dst, dcontext, channel, dstchannel, lastapp, lastdata, duration, billsec, disposition, uniqueid, linkedid, did, recordingfile, cnum, cnam, outbound_cnum";

        /// <summary>
        /// The legs of the calls of a day. A past day no longer changes, so it is kept in the table cdr
        /// of the local file once read from the PBX and read from there afterwards.
        /// </summary>
        public DataTable GetZmantguva(DateTime day)
        {
            DateTime from = day.Date;
            DateTime till = from.AddDays(1);
            bool past = from < DateTime.Today;
            if (past)
            {
                createLocalTable("cdr", "CREATE TABLE cdr (calldate DATETIME, clid VARCHAR(80), src VARCHAR(80), dst VARCHAR(80), dcontext VARCHAR(80), channel VARCHAR(80), dstchannel VARCHAR(80), lastapp VARCHAR(80), lastdata VARCHAR(255), duration INTEGER, billsec INTEGER, disposition VARCHAR(45), uniqueid VARCHAR(32), linkedid VARCHAR(32), did VARCHAR(50), recordingfile VARCHAR(255), cnum VARCHAR(80), cnam VARCHAR(80), outbound_cnum VARCHAR(80))");
                DataTable cached = LocalQuery("SELECT " + CdrColumns + " FROM cdr WHERE calldate >= ? AND calldate < ? ORDER BY calldate", from, till);
                if (cached.Rows.Count > 0)
                    return cached;
            }
            DataTable legs = PbxQuery("SELECT " + CdrColumns + " FROM asteriskcdrdb.cdr WHERE calldate >= ? AND calldate < ? ORDER BY calldate", from, till);
            if (past && legs.Rows.Count > 0)
                cacheCdr(legs);
            return legs;
        }

        private void cacheCdr(DataTable legs)
        {
            string marks = "?" + new string(',', legs.Columns.Count - 1).Replace(",", ", ?");
            using (DbConnection connection = LocalConnection())
            using (DbTransaction transaction = connection.BeginTransaction())
            {
                foreach (DataRow row in legs.Rows)
                {
                    using (DbCommand command = Command(connection, "INSERT INTO cdr (" + CdrColumns + ") VALUES (" + marks + ")", row.ItemArray))
                    {
                        command.Transaction = transaction;
                        command.ExecuteNonQuery();
                    }
                }
                transaction.Commit();
            }
        }

        /// <summary>Drops the cache of call records; showMessage tells the user it was cleared.</summary>
        public void DropCdrTable(bool showMessage)
        {
            try
            {
                LocalExecute("DROP TABLE cdr");
            }
            catch (DbException)
            {
                // There was no cache.
            }
            if (showMessage)
                System.Windows.Forms.MessageBox.Show("המטמון נוקה");
        }

        public void InsertFilterReport(string name, string query, int kind)
        {
            PbxExecute("INSERT INTO asterisk.filter_report (Name, Query, KindOfFilter) VALUES (?, ?, ?)", name, query, kind);
        }

        public DataTable GetFilterReport()
        {
            return PbxQuery("SELECT Id, Name, Query, KindOfFilter FROM asterisk.filter_report ORDER BY Name");
        }
    }
}
