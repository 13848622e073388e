/*
 * Sends a fixed-subject notice about failed server connections through the shared SMTP helper,
 * using either text saved earlier by SetMailContent or text passed in directly.
 */
using Quaneno.Notification;
using Quaneno.Util;

namespace Quaneno.OTP_Writing_Times.Core.Service
{
    internal static class MailService
    {
        private static string mailMsg;
        private static bool sentMail;

        internal static void SetMailContent(string str)
        {
            mailMsg = str;
            sentMail = true;
        }

        /// <summary>
        /// The body is whatever SetMailContent last stored; if it was never called, the body is the
        /// field's default of null. The ask flag goes to the mail helper unchanged.
        /// </summary>
        public static void SendMail(bool ask = true)
        {
            Mail.SendSMTPMail("support@vendor.example", "it@vendor.example", "contact@vendor.example", string.Empty,
                "OTP_Writing_Times failed to connect to server", mailMsg, ask);
            sentMail = false;
        }

        public static void SendMail(string msg, bool ask = true)
        {
            Mail.SendSMTPMail("support@vendor.example", "it@vendor.example", "contact@vendor.example", string.Empty,
                "OTP_Writing_Times failed to connect to server", msg, ask);
            sentMail = false;
        }
    }
}
