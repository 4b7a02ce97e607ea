/*
 * Covers mailing a report and the database round trips for report schedules, alert rules, SMS
 * history and SMS templates. The mail test expects the message as a single file in PickupFolder.
 * It reads that raw text and decodes the subject's encoded word before comparing. Each database
 * test calls Prepare, empties its own table, then drives Global.df through insert, read, update
 * and delete, converting rows with the model's ConvertFrom helper after each step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Mail;
using System.Text;
using global;
using WpfApplication3.global;
using Xunit;

namespace DialQuadetro.Tests
{
    public class MessagesTests
    {
        /// <summary>
        /// Emptied at the start of the mail test so that Single() finds only the message this test
        /// sent.
        /// </summary>
        private const string PickupFolder = "/tmp/dialtest-mail";

        /// <summary>
        /// Pbx.Prepare already creates the asterisk tables; calling createTables again here also
        /// relies on it being repeatable over existing tables.
        /// </summary>
        private static void Prepare()
        {
            Pbx.Prepare();
            Global.createTables("asterisk");
        }

        [Fact]
        public void ReportGoesOutWithItsAttachmentAndTheFileIsFreedAtOnce()
        {
            Directory.CreateDirectory(PickupFolder);
            foreach (string old in Directory.GetFiles(PickupFolder))
                File.Delete(old);
            // A random name per run keeps the file from clashing with one left behind earlier.
            string file = Path.Combine(Path.GetTempPath(), "Calls " + Guid.NewGuid().ToString("N") + ".xlsx");
            File.WriteAllText(file, "report body");
            Attachment attachment = new Attachment(file);
            attachment.ContentType = new System.Net.Mime.ContentType("application/vnd.ms-excel");

            // The body is empty; the test checks only the recipients, the attachment and the
            // subject.
            Actions.sendEmail("דוח: Calls 2024-05-01", "", "boss@test.example", attachment);

            // FileShare.None throws if any handle to the file is still open, so this line proves
            // sendEmail released the attachment before returning.
            using (new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
            File.Delete(file);
            string mail = File.ReadAllText(Directory.GetFiles(PickupFolder).Single());
            Assert.Contains("boss@test.example", mail);
            Assert.Contains("dialer@test.example", mail);
            Assert.Contains("application/vnd.ms-excel", mail);
            // The attachment is expected base64-encoded; this is the base64 of the file's UTF-8
            // bytes.
            Assert.Contains(Convert.ToBase64String(Encoding.UTF8.GetBytes("report body")), mail);
            // The non-ASCII subject appears in the raw mail as an encoded word, so it is decoded
            // before the comparison.
            string subject = mail.Split('\n').First(l => l.StartsWith("Subject:")).Trim();
            Assert.Equal("דוח: Calls 2024-05-01", DecodeSubject(subject.Substring("Subject:".Length).Trim()));
        }

        /// <summary>The subject as a mail reader shows it (one RFC 2047 encoded word, B or Q).</summary>
        private static string DecodeSubject(string header)
        {
            // An encoded word "=?utf-8?B?SGk=?=" splits on '?' into "=", "utf-8", "B", "SGk=" and
            // "=", which is five parts; fewer parts mean plain text, returned as is. The charset
            // part is not read, and UTF-8 is always used.
            string[] parts = header.Split('?');
            if (parts.Length < 5)
                return header;
            if (parts[2].ToUpper() == "B")
                return Encoding.UTF8.GetString(Convert.FromBase64String(parts[3]));
            List<byte> bytes = new List<byte>();
            for (int i = 0; i < parts[3].Length; i++)
            {
                // Q encoding: "=3D" becomes byte 0x3D and the two hex digits are skipped, "_"
                // becomes a space and any other character is its own byte, so "a_b=3D" decodes to
                // "a b=".
                if (parts[3][i] == '=')
                {
                    bytes.Add(Convert.ToByte(parts[3].Substring(i + 1, 2), 16));
                    i += 2;
                }
                else
                    bytes.Add((byte)(parts[3][i] == '_' ? ' ' : parts[3][i]));
            }
            return Encoding.UTF8.GetString(bytes.ToArray());
        }

        [Fact]
        public void ScheduleIsAddedReadStampedChangedAndDeleted()
        {
            Prepare();
            Pbx.Sql("DELETE FROM asterisk.distributing_reports");
            Global.filterReports.Clear();
            Global.filterReports.Add(new FilterReport { Id = 7001, Name = "Calls", KindOfFilter = 1, Query = "" });
            Global.filterReports.Add(new FilterReport { Id = 7002, Name = "Queues", KindOfFilter = 0, Query = "" });
            // The seconds in this time check that the full time of day survives the round trip,
            // not just hours and minutes.
            DateTime at = new DateTime(1993, 9, 13, 8, 30, 15);

            Global.df.InsertDistributingReports(at.ToString(), 7001, "boss@test.example", 1, true);
            // The filter id 9999 is not in Global.filterReports, and only one schedule is expected
            // back, so a schedule whose filter is unknown is not returned.
            Global.df.InsertDistributingReports(at.ToString(), 9999, "gone@test.example", 0, true);
            DistributingReports report = DistributingReports.ConvertFromTblDistributingReports(Global.df.GetDistributingReports()).Single();
            Assert.Equal(at.TimeOfDay, report.TimeSend.TimeOfDay);
            Assert.Equal("Calls", report.FilterReport.Name);
            Assert.Equal(1, report.Frequency);
            Assert.True(report.Active);
            // A schedule that has never been sent has no last send date.
            Assert.Null(report.Last_date_send);

            DateTime sent = new DateTime(2024, 5, 1, 23, 59, 50);
            // The send stamp is written before the full update, so the update must leave
            // Last_date_send alone for the next asserts to pass.
            Global.df.updateDistributingReportsDateSend(sent, report.Id);
            Global.df.updateDistributingReports(at.AddHours(2).ToString(), 7002, "team@test.example", report.Id, 2, false);
            report = DistributingReports.ConvertFromTblDistributingReports(Global.df.GetDistributingReports()).Single();
            Assert.Equal(sent, report.Last_date_send);
            // at.AddHours(2) moves 08:30:15 to 10:30:15.
            Assert.Equal(new TimeSpan(10, 30, 15), report.TimeSend.TimeOfDay);
            Assert.Equal("Queues", report.FilterReport.Name);
            Assert.Equal("team@test.example", report.Email);
            Assert.Equal(2, report.Frequency);
            Assert.False(report.Active);

            Global.df.DeliteDistributingReports(report.Id);
            Assert.Empty(DistributingReports.ConvertFromTblDistributingReports(Global.df.GetDistributingReports()));
        }

        [Fact]
        public void AlertRuleIsReadBackWithItsIntervalAndQueue()
        {
            Prepare();
            Pbx.Sql("DELETE FROM asterisk.control_extensions");
            Pbx.Sql("INSERT INTO asterisk.queues_config VALUES ('400', 'מכירות')");
            DateTime from = new DateTime(1993, 9, 13, 8, 0, 0);

            // The interval is stored from TimeSpan's string "00:15:00" and read back as 900
            // seconds; queue 400 is paired with its queues_config name.
            Global.df.InsertControlExtensions(new TimeSpan(0, 15, 0).ToString(), "0501234567", 400, from.ToString(), from.AddHours(9).ToString(), "boss@test.example");
            ControlExtensions rule = ControlExtensions.ConvertFromTblControlExtensions(Global.df.GetControlExtensions()).Single();
            Assert.Equal(900, rule.TimeSend.TotalSeconds);
            Assert.Equal("400", rule.Que.Number);
            Assert.Equal("מכירות", rule.Que.Name);
            Assert.Equal(new TimeSpan(8, 0, 0), rule.FromTime.TimeOfDay);
            Assert.Equal(new TimeSpan(17, 0, 0), rule.ToTime.TimeOfDay);
            Assert.Equal("0501234567", rule.Phon);

            // Queue 401 has no queues_config row, so its name is expected back as "" rather than
            // null or a failure.
            Global.df.updateControlExtensions("01:00:00", "", 401, rule.Id, from.ToString(), from.AddHours(1).ToString(), "");
            rule = ControlExtensions.ConvertFromTblControlExtensions(Global.df.GetControlExtensions()).Single();
            Assert.Equal(TimeSpan.FromHours(1), rule.TimeSend);
            Assert.Equal("401", rule.Que.Number);
            Assert.Equal("", rule.Que.Name);
            Global.df.DeliteControlExtensions(rule.Id);
            // Checks the raw table rather than the converted list.
            Assert.Empty(Global.df.GetControlExtensions().Rows);
        }

        [Fact]
        public void SmsHistoryAndTemplatesAreWrittenAndReadBack()
        {
            Prepare();
            Pbx.Sql("DELETE FROM asterisk.sms_history");
            Pbx.Sql("DELETE FROM asterisk.sms_templates");
            DateTime when = new DateTime(2024, 5, 1, 9, 15, 0);
            // Several recipients are kept as one comma-separated string and come back unchanged.
            Global.df.InsertHistorys(new history("0501234567,0527654321", "שלום לכולם", when, "הודעה"));
            history sent = history.ConvertFromTblToHistory(Global.df.GetHistory()).Single();
            Assert.Equal("0501234567,0527654321", sent.Phone);
            Assert.Equal("שלום לכולם", sent.Message);
            Assert.Equal(when, sent.DateOfSend);
            Assert.Equal("הודעה", sent.Kind);

            Templatee template = new Templatee { TextTemplate = "נחזור אליך בהקדם" };
            Global.df.InsertTemplate(template);
            // The same object is changed and updated after its insert, so InsertTemplate must give
            // it the id that updateTemplate and DeliteTemplate use.
            template.TextTemplate = "נחזור אליך היום";
            Global.df.updateTemplate(template);
            Global.df.InsertTemplate(new Templatee { TextTemplate = "תודה" });
            // Templates are expected back in insertion order.
            Assert.Equal(new[] { "נחזור אליך היום", "תודה" },
                Templatee.ConvertFromTblToTamplate(Global.df.GetTemplates()).Select(t => t.TextTemplate));
            Global.df.DeliteTemplate(template);
            Assert.Equal("תודה", Templatee.ConvertFromTblToTamplate(Global.df.GetTemplates()).Single().TextTemplate);
        }
    }
}
