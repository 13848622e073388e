/*
 * Carries the outcome of a pre-write check: a result type, a message, an optional reminder text
 * and the detected EV. GetOtp starts as the invalid-IC body until a caller sets it.
 */
using Quaneno.Core;

namespace Quaneno.QWriter.Core
{
    public class FdbPreviewResult
    {
        internal FdbPreviewResult(PreviewResultType resultType, string message,Ev ev = null,string remindMessage="")
        {
            ResultType = resultType;
            Message = message;
            RemindMessage = remindMessage;
            GetEv = ev;
        }
        public PreviewResultType ResultType { get; }
        public string Message { get; }
        public string RemindMessage { get; }
        public Ev GetEv { get; }
        public Otp GetOtp { get; set; } = OtpManager.GetBody(OtpId.IC_INVALID);
    }
}
