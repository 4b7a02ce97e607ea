using System;
using System.Configuration;
using System.Net.Configuration;
using System.Net.Mail;
using System.Text;

namespace @global
{
    public static class Actions
    {
        /// <summary>
        /// Duration text of the reports, their Excel files and the queue monitor: hours, minutes and seconds.
        /// </summary>
        public static string Convert(int seconds)
        {
            TimeSpan time = TimeSpan.FromSeconds(seconds);
            return string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
        }

        /// <summary>Mails the alerts and the "out of credit" notice.</summary>
        public static void sendEmail(string subject, string body, string to)
        {
            sendEmail(subject, body, to, null);
        }

        /// <summary>
        /// Mails a report through the server and from the sender of system.net/mailSettings in App.config.
        /// The message and its attachment are released before it returns, so the caller can delete the file.
        /// </summary>
        public static void sendEmail(string subject, string body, string to, Attachment attachment)
        {
            SmtpSection smtp = (SmtpSection)ConfigurationManager.GetSection("system.net/mailSettings/smtp");
            try
            {
                using (MailMessage message = new MailMessage())
                using (SmtpClient client = new SmtpClient())
                {
                    // Taken from the section here too: Mono's SmtpClient reads only the network settings from it.
                    client.DeliveryMethod = smtp.DeliveryMethod;
                    client.PickupDirectoryLocation = smtp.SpecifiedPickupDirectory.PickupDirectoryLocation;
                    message.From = new MailAddress(smtp.From);
                    message.To.Add(to);
                    message.Subject = subject;
                    message.SubjectEncoding = Encoding.UTF8;
                    message.Body = body;
                    message.BodyEncoding = Encoding.UTF8;
                    if (attachment != null)
                        message.Attachments.Add(attachment);
                    client.Send(message);
                }
            }
            finally
            {
                // The message does not release its attachments on every runtime; the file must be free here.
                if (attachment != null)
                    attachment.Dispose();
            }
        }
    }
}
