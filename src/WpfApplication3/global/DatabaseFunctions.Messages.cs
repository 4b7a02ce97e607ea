/*
 * Each method runs one parameterized statement through PbxQuery or PbxExecute, with the values
 * bound in the order of the ?s. InsertTemplate alone holds its own connection for two statements,
 * so that it can read back the new Id.
 */
using System;
using System.Data;
using System.Data.Common;
using @global;

namespace WpfApplication3.@global
{
    /// <summary>
    /// Report mailing schedules, queue alert rules, the SMS history and the SMS templates, in the PBX's
    /// database "asterisk". The times come as the screens' text (DateTime/TimeSpan ToString) and are
    /// read back by the models.
    /// </summary>
    public partial class DatabaseFunctions
    {
        public DataTable GetDistributingReports()
        {
            return PbxQuery("SELECT Id, TimeSend, FilterReport, Email, Frequency, Active, Last_date_send FROM asterisk.distributing_reports ORDER BY Id");
        }

        /// <summary>
        /// Last_date_send is not given, so a new schedule starts with the column's default.
        /// </summary>
        public void InsertDistributingReports(string timeSend, int filterReportId, string email, int frequency, bool active)
        {
            PbxExecute("INSERT INTO asterisk.distributing_reports (TimeSend, FilterReport, Email, Frequency, Active) VALUES (?, ?, ?, ?, ?)",
                timeSend, filterReportId, email, frequency, active);
        }

        /// <summary>
        /// The id parameter comes fourth but binds last, to the WHERE Id = ? after the five SET
        /// values.
        /// </summary>
        public void updateDistributingReports(string timeSend, int filterReportId, string email, int id, int frequency, bool active)
        {
            PbxExecute("UPDATE asterisk.distributing_reports SET TimeSend = ?, FilterReport = ?, Email = ?, Frequency = ?, Active = ? WHERE Id = ?",
                timeSend, filterReportId, email, frequency, active, id);
        }

        public void DeliteDistributingReports(int id)
        {
            PbxExecute("DELETE FROM asterisk.distributing_reports WHERE Id = ?", id);
        }

        /// <summary>
        /// Only the last send time changes, so a schedule's other fields stay as edited.
        /// </summary>
        public void updateDistributingReportsDateSend(DateTime dateSend, int id)
        {
            PbxExecute("UPDATE asterisk.distributing_reports SET Last_date_send = ? WHERE Id = ?", dateSend, id);
        }

        /// <summary>
        /// The LEFT JOIN keeps a rule whose queue is missing from queues_config, with descr null.
        /// The join compares the stored queue text with the queue's extension.
        /// </summary>
        public DataTable GetControlExtensions()
        {
            return PbxQuery("SELECT c.Id, c.Que, q.descr, c.TimeSend, c.Phon, c.Mail, c.FromTime, c.ToTime FROM asterisk.control_extensions c " +
                "LEFT JOIN asterisk.queues_config q ON q.extension = c.Que ORDER BY c.Id");
        }

        public void InsertControlExtensions(string timeSend, string phon, int que, string fromTime, string toTime, string mail)
        {
            // The queue number is stored as text, e.g. queue 600 as "600", which is what the join
            // in GetControlExtensions matches.
            PbxExecute("INSERT INTO asterisk.control_extensions (TimeSend, Phon, Que, FromTime, ToTime, Mail) VALUES (?, ?, ?, ?, ?, ?)",
                timeSend, phon, que.ToString(), fromTime, toTime, mail);
        }

        public void updateControlExtensions(string timeSend, string phon, int que, int id, string fromTime, string toTime, string mail)
        {
            // id binds last, to WHERE Id = ?, after the six SET values.
            PbxExecute("UPDATE asterisk.control_extensions SET TimeSend = ?, Phon = ?, Que = ?, FromTime = ?, ToTime = ?, Mail = ? WHERE Id = ?",
                timeSend, phon, que.ToString(), fromTime, toTime, mail, id);
        }

        public void DeliteControlExtensions(int id)
        {
            PbxExecute("DELETE FROM asterisk.control_extensions WHERE Id = ?", id);
        }

        public DataTable GetHistory()
        {
            // Sends with the same time are ordered by Id.
            return PbxQuery("SELECT Phone, Message, DateOfSend, Kind FROM asterisk.sms_history ORDER BY DateOfSend, Id");
        }

        public void InsertHistorys(history sent)
        {
            PbxExecute("INSERT INTO asterisk.sms_history (Phone, Message, DateOfSend, Kind) VALUES (?, ?, ?, ?)",
                sent.Phone, sent.Message, sent.DateOfSend, sent.Kind);
        }

        public DataTable GetTemplates()
        {
            return PbxQuery("SELECT Id, TextTemplate FROM asterisk.sms_templates ORDER BY Id");
        }

        /// <summary>Adds the template and gives it its new Id, so that a later edit of the same row updates it.</summary>
        public void InsertTemplate(Templatee template)
        {
            // Both statements share this connection because MySQL's LAST_INSERT_ID() answers per
            // connection; on another connection it would not give this row's Id.
            using (DbConnection connection = PbxConnection())
            {
                using (DbCommand insert = Command(connection, "INSERT INTO asterisk.sms_templates (TextTemplate) VALUES (?)", new object[] { template.TextTemplate }))
                    insert.ExecuteNonQuery();
                using (DbCommand id = Command(connection, "SELECT LAST_INSERT_ID()", new object[0]))
                    template.Id = Convert.ToInt32(id.ExecuteScalar());
            }
        }

        public void updateTemplate(Templatee template)
        {
            // Edits the row whose Id came from InsertTemplate or GetTemplates; an Id of a row
            // never stored matches nothing and changes nothing.
            PbxExecute("UPDATE asterisk.sms_templates SET TextTemplate = ? WHERE Id = ?", template.TextTemplate, template.Id);
        }

        public void DeliteTemplate(Templatee template)
        {
            PbxExecute("DELETE FROM asterisk.sms_templates WHERE Id = ?", template.Id);
        }
    }
}
