/*
 * Sends an HTML email through a fixed SMTP host with a five-second timeout. On any failure it can
 * ask the user, and if the user agrees it opens a mailto: link carrying the same recipient, cc,
 * subject and body.
 */
using System;
using System.Diagnostics;
using System.Net.Mail;
using System.Windows.Forms;

namespace Quaneno.Notification
{
    public class Mail
    {
        /// <summary>
        /// Static and shared by every call; it holds the last mailto: link built.
        /// </summary>
        private static string msg;

        /// <summary>
        /// to must be a valid address, while bcc and cc are optional single addresses. Every
        /// exception is swallowed here; with askMail false a failure passes silently.
        /// </summary>
        public static void SendSMTPMail(string from, string to, string bcc, string cc, string subject, string body, bool askMail = true)
        {
            try
            {
                var message = new MailMessage
                {
                    From = new MailAddress(from)
                };
                message.To.Add(new MailAddress(to));
                if (!string.IsNullOrEmpty(bcc))
                {
                    message.Bcc.Add(new MailAddress(bcc));
                }
                if (!string.IsNullOrEmpty(cc))
                {
                    message.CC.Add(new MailAddress(cc));
                }
                message.Subject = subject;
                message.Body = body;
                message.IsBodyHtml = true;
                message.Priority = MailPriority.Normal;

                var mailClient = new SmtpClient("mail.vendor.example")
                {
                    Timeout = 5000
                };
                mailClient.Send(message);
            }
            catch
            {
                if (askMail &&
                    System.Windows.Forms.MessageBox.Show("Something has gone wrong. Please notify us to fix. Proceed?",
                        "Failure Notification",
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Asterisk) == DialogResult.Yes)
                {
                    AskToMail(to, cc, subject, body);
                }
            }
        }

        /// <summary>
        /// Subject and body must be non-null, since their Length is read; a null one lands in
        /// the catch and shows the error box.
        /// </summary>
        public static void AskToMail(string to, string cc, string subject, string body)
        {
            try
            {
                // For example, subject "Hi there" with an empty body gives "?subject=Hi%20there",
                // and an empty subject is replaced by a fixed default.
                msg = "mailto:";
                msg += to;
                msg += "?subject=";
                if (subject.Length != 0)
                {
                    msg += Uri.EscapeDataString(subject);
                }
                else
                {
                    msg += "Failure Notification";
                }
                if (body.Length != 0)
                {
                    msg += "&body=";
                    msg += Uri.EscapeDataString(body);
                }
                if (!string.IsNullOrEmpty(cc))
                {
                    msg += "&cc=";
                    // Unlike subject and body, cc is appended without escaping.
                    msg += cc;
                }
                // Hands the mailto: string to Process.Start to be opened by whatever handles that
                // scheme; any failure is shown in the box below.
                Process.Start(msg);
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("Fail to send email: " + ex.Message,
                    "Program Exception",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
            }
        }
    }
}
