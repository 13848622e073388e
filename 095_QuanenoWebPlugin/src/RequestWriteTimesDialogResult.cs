/*
 * Turns a download-times result, a simple-detail result or a bare error string into one
 * IRequestWriteTimesDialogResult. The first two constructors copy success, remaining count, file
 * id and license ids from a DownloadTimeResult, then derive ErrorMessage and the flags from the
 * error code. The simple-detail constructor copies only success, the code and the last-recall
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Quaneno.Core;
using Quaneno.Web.Core;

namespace Quaneno.Web.Plugin
{
    internal class RequestWriteTimesDialogResult : IRequestWriteTimesDialogResult
    {
        private const string PassErrorCode = "E0910";
        private const string DownloadTimeIdIsReportedCode = "E0902";
        private const string FileIdNotExist = "E0402";

        internal bool IsValidLibraryVersion { get; set; } = true;
        
        /// <summary>
        /// errorMessage must not be null, because ParseErrorCode passes it to Regex.IsMatch, which
        /// throws on null; the DownloadTimeResult constructor substitutes an empty string instead.
        /// </summary>
        internal RequestWriteTimesDialogResult(string errorMessage)
        {
            DownloadTimeResult = new DownloadTimeResult();
            SetDownloadTimeResult(DownloadTimeResult);

            ErrorCode = errorMessage;
            ParseErrorCode();
        }

        internal RequestWriteTimesDialogResult(DownloadTimeResult downloadTimeResult)
        {
            DownloadTimeResult = downloadTimeResult;
            SetDownloadTimeResult(downloadTimeResult);

            ErrorCode = downloadTimeResult.ErrorCode ?? string.Empty;
            ParseErrorCode();
        }

        /// <summary>
        /// ParseErrorCode is not called here, so ErrorMessage stays null and the derived flags stay
        /// false.
        /// </summary>
        internal RequestWriteTimesDialogResult(DownloadTimesSimpleDetailResult downloadTimesSimpleDetailResult)
        {
            Success = downloadTimesSimpleDetailResult.Success;
            ErrorCode = downloadTimesSimpleDetailResult.ErrorCode;

            LastRecallWritingTimeStatus = downloadTimesSimpleDetailResult.Status;
            LastRecallWritingTimeDownloadTimeId = downloadTimesSimpleDetailResult.DownloadTimeId;
            LastRecallWritingTimeRemainTimes = downloadTimesSimpleDetailResult.RemainTimes;
        }

        private void SetDownloadTimeResult(DownloadTimeResult downloadTimeResult)
        {
            Success = downloadTimeResult.Success;
            RemainingDownloadTimes = downloadTimeResult.RemainingDownloadTimes;
            FileId = downloadTimeResult.FileId;
            LicenseIDs = downloadTimeResult.LicenseIDs;
        }

        public bool Success { get; internal set; }
        public int RemainingDownloadTimes { get; private set; }
        
        public string FileId { get; internal set; }
        public List<string> LicenseIDs { get; private set; }
      
        public int SetWriteTimes { get; set; }
        public DateTime LastReturnTime { get; set; }

        internal DownloadTimeResult DownloadTimeResult { get; }
        
        public string DownloadTimeId { get; set; }

        internal bool IsFreeSample { get; set; }
        internal string ErrorCode { get; }
        public string ErrorMessage { get; internal set; }
        public bool LicenseExpiredDate { get; private set; }
        public bool DownloadTimeIdIsReported { get; private set; }
        public bool WriterUnlock { get; set; }
        public bool ReportServerError { get; set; }

        public int LastRecallWritingTimeStatus { get; set; }
        public string LastRecallWritingTimeDownloadTimeId { get; set; }
        public int LastRecallWritingTimeRemainTimes { get; set; }

        /// <summary>
        /// Only a code at the very start, followed by a comma and a space, is recognised; the
        /// anchor allows at most one match. Example: "E0902, ..." yields E0902, builds the message
        /// from the E0004 template and sets DownloadTimeIdIsReported. PassErrorCode instead yields
        /// "OK" and sets LicenseExpiredDate, and FileIdNotExist swaps in the E0005 message.
        /// Unmatched text, including an empty string, becomes the message as is.
        /// </summary>
        private void ParseErrorCode()
        {
            Regex regex = new Regex(@"(^E\d+), ");

            if (regex.IsMatch(ErrorCode))
            {
                var matches = regex.Matches(ErrorCode);
                string errorCode = string.Empty;
                
                foreach (Match match in matches)
                {
                    errorCode = match.Groups[1].ToString();
                }

                ErrorMessage = MessageFactory.GetMessage("E0004", errorCode);

                if (errorCode == PassErrorCode)
                {
                    ErrorMessage = "OK";
                    LicenseExpiredDate = true;
                }

                if (errorCode == DownloadTimeIdIsReportedCode)
                {
                    DownloadTimeIdIsReported = true;
                }

                if (errorCode == FileIdNotExist)
                {
                    ErrorMessage = MessageFactory.GetMessage("E0005");
                }
            }
            else
            {
                ErrorMessage = ErrorCode;
            }
        }
    }
}
