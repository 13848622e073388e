/*
 * Wraps a server DownloadTimeResult together with client-side flags for the writing-times dialog.
 * Both constructors store an error code and parse it at once. As a result ErrorMessage,
 * LicenseExpiredDate and DownloadTimeIdIsReported are fixed at construction, since only their
 * private setters change them.
 */
#region

using System;
using System.Text.RegularExpressions;
using Quaneno.Web.Core;

#endregion

namespace Quaneno.QWriter.Core
{
    public class RequestWriteTimesDialogResult
    {
        private const string PassErrorCode = "E0910";
        private const string DownloadTimeIdIsReportedCode = "E0902";
        private const string FileIdNotExist = "E0402";

        public bool LinkServerOk { get; set; } = true;

        public bool IsValidLibraryVersion { get; set; } = true;

        /// <summary>
        /// The message is parsed as an error code, so it must not be null, because Regex.IsMatch
        /// throws on null input; the other constructor guards with ?? string.Empty.
        /// </summary>
        public RequestWriteTimesDialogResult(string errorMessage)
        {
            DownloadTimeResult = new DownloadTimeResult();
            ErrorCode = errorMessage;
            ParseErrorCode();
        }

        public RequestWriteTimesDialogResult(DownloadTimeResult downloadTimeResult)
        {
            DownloadTimeResult = downloadTimeResult;
            ErrorCode = downloadTimeResult.ErrorCode ?? string.Empty;
            ParseErrorCode();
        }

        public DownloadTimeResult DownloadTimeResult { get; }

        public string DownloadTimeId { get; set; }

        public DateTime LastReturnTime { get; set; }

        public bool IsFreeSample { get; set; }

        public int SetWriteTimes { get; set; }

        internal string ErrorCode { get; }
        public string ErrorMessage { get; private set; }

        public bool LicenseExpiredDate { get; private set; }

        public bool DownloadTimeIdIsReported { get; private set; }
        public bool WriterUnlock { get; set; }
        public bool ReportServerError { get; set; }

        private void ParseErrorCode()
        {
            // The ^ anchor without Multiline allows only one match, at the start of the string, so
            // the loop below runs once. For example, "E0402, text" yields E0402 and ErrorMessage
            // becomes MessageTable.FileIdNotExist.
            Regex regex = new Regex("(^E\\d+), ");
            if (regex.IsMatch(ErrorCode))
            {
                var matchs = regex.Matches(ErrorCode);
                string errorCode = string.Empty;

                foreach (var aMatch in matchs)
                {
                    errorCode = ((Match)aMatch).Groups[1].ToString();
                }

                // A code other than the three named ones keeps the ServerError format with the
                // code filled in. PassErrorCode instead maps to MessageTable.OK and sets
                // LicenseExpiredDate, and a string with no leading code is shown as is.
                ErrorMessage = string.Format(MessageTable.ServerError, errorCode);

                if (errorCode == PassErrorCode)
                {
                    ErrorMessage = MessageTable.OK;
                    LicenseExpiredDate = true;
                }

                if (errorCode == DownloadTimeIdIsReportedCode)
                {
                    DownloadTimeIdIsReported = true;
                }
                if (errorCode == FileIdNotExist)
                {
                    ErrorMessage = MessageTable.FileIdNotExist;
                }
            }
            else
                ErrorMessage = ErrorCode;
        }
    }
}
