/*
 * Brokers writing-time checks between the writer and whoever subscribes to its events. Each query
 * method raises a Func event to get a RequestWriteTimesDialogResult, and treats a missing
 * subscriber or a null reply as a link error. When a bin file is at hand, the result then passes
 * through CheckLicense. Every failure is also pushed through WritingTimesMessageEvent, so
 * listeners see the error before the caller gets the same object back.
 * ReportDownloadResultToServer forwards a report only when one of the two write-time setters is
 * subscribed.
 */
#region

using System;
using System.Linq;
using System.Collections.Generic;
using Quaneno.Bin.Core;
using Quaneno.QWriter.Core;
using Quaneno.Web.Core;

#endregion

namespace Quaneno.QWriter.Actions
{
    public class OtpWritingTimeDownloadAction
    {
        public event Func<string, RequestWriteTimesDialogResult> GetWritingTimesInfoEvent;
        public event Func<absBinFile, RequestWriteTimesDialogResult> SetOtpWriteTimes;
        public event Func<ReportDownloadTimes, DownloadTimeResult> ReportDownloadResult;
        public event Func<absBinFile, RequestWriteTimesDialogResult> SetFdbWritingTime;

        public event Action<RequestWriteTimesDialogResult> WritingTimesMessageEvent;

        internal RequestWriteTimesDialogResult GetWritingTimesInfo(string binfileId)
        {
            var result = default(RequestWriteTimesDialogResult);

            if (GetWritingTimesInfoEvent != null)
            {
                result = GetWritingTimesInfoEvent(binfileId);
            }

            // An absent handler leaves result null, so both the no-subscriber case and the
            // null-reply case end here. Unlike the other overload, this one returns a fresh
            // LINKERROR result instead of null, so its callers need no null check.
            if (result == null)
            {

                WritingTimesMessage(new RequestWriteTimesDialogResult(MessageTable.LINKERROR));

                return new RequestWriteTimesDialogResult(MessageTable.LINKERROR);
            }
            
            // An invalid library version is announced before being returned; every other outcome
            // goes back without a message.
            if (!result.IsValidLibraryVersion)
            {
                WritingTimesMessage(result);
                return result;
            }

            return result;
        }

        internal RequestWriteTimesDialogResult GetWritingTimesInfo(absBinFile binfile, string binfileId)
        {
            RequestWriteTimesDialogResult result = null;

            if (GetWritingTimesInfoEvent != null)
            {
                result = GetWritingTimesInfoEvent(binfileId);
            }

            if (result == null)
            {
                WritingTimesMessage(new RequestWriteTimesDialogResult(MessageTable.LINKERROR));
                return null;
            }

            // IsFreeSample is set before CheckLicense, so the object that is messaged and returned
            // already carries it.
            result.IsFreeSample = Quaneno.Bin.Utils.BinFileUtility.IsFreeSample(binfile);

            return CheckLicense(binfile, result);
        }

        internal RequestWriteTimesDialogResult GetAndSetWritingTimeInfo(absBinFile binfile)
        {
            var result = LimitWrites(binfile);

            return result;
        }

        internal RequestWriteTimesDialogResult FdbWritingTime(absBinFile binfile)
        {
            var result = default(RequestWriteTimesDialogResult);

            if (SetFdbWritingTime != null)
            {
                result = SetFdbWritingTime(binfile);
            }

            if (result == null)
            {
                WritingTimesMessage(new RequestWriteTimesDialogResult(MessageTable.LINKERROR));
                return null;
            }
            return result;
        }

        protected RequestWriteTimesDialogResult LimitWrites(absBinFile binfile)
        {
            var result = default(RequestWriteTimesDialogResult);

            if (SetOtpWriteTimes != null)
            {
                result = SetOtpWriteTimes(binfile);
            }

            if (result == null)
            {
                WritingTimesMessage(new RequestWriteTimesDialogResult(MessageTable.LINKERROR));
                return null;
            }

            return CheckLicense(binfile, result);
        }

        private RequestWriteTimesDialogResult CheckLicense(IBinFile binfile,
            RequestWriteTimesDialogResult requestWriteTimesResult)
        {
            // The checks run in this order, and each early return has already messaged, so this
            // method messages a result at most once.
            if (!requestWriteTimesResult.IsValidLibraryVersion)
            {
                WritingTimesMessage(requestWriteTimesResult);
                return requestWriteTimesResult;
            }

            if (!requestWriteTimesResult.DownloadTimeResult.Success ||
                string.IsNullOrEmpty(requestWriteTimesResult.DownloadTimeId))
            {
                WritingTimesMessage(requestWriteTimesResult);
                return requestWriteTimesResult;
            }

            var serverLicenseIDs = requestWriteTimesResult.DownloadTimeResult.LicenseIDs;

            // With no server license IDs there is nothing to compare, and the result passes
            // without a message.
            if (serverLicenseIDs == null || serverLicenseIDs.Count == 0)
            {
                return requestWriteTimesResult;
            }

            // A bin without licenses compares as an empty list, which never matches the non-empty
            // server list at this point, so it fails below.
            var evLicenseIDs = binfile.IsLicense ? binfile.LicenseInformation.Select(information => information.ID).ToList() : new List<string>();

            // Passing needs equal counts, every bin ID found in the server list, and
            // LicenseValidate accepting the server list. For example, bin [A,B] against server
            // [B,A] passes the first two tests, while bin [A] against server [A,B] fails on count.
            if (evLicenseIDs.Count == serverLicenseIDs.Count &&
                    evLicenseIDs.All(licenseId => serverLicenseIDs.IndexOf(licenseId) != -1) &&
                    Quaneno.Bin.Utils.BinFileUtility.LicenseValidate(serverLicenseIDs))
            {
                return requestWriteTimesResult;
            }

            // A mismatch turns the server's success into a failure with CyberonVrError and sets
            // ReportServerError, mutating the object the handler returned.
            requestWriteTimesResult.DownloadTimeResult.Success = false;
            requestWriteTimesResult.DownloadTimeResult.ErrorCode = MessageTable.CyberonVrError;

            requestWriteTimesResult.ReportServerError = true;

            WritingTimesMessage(requestWriteTimesResult);

            return requestWriteTimesResult;
        }

        internal DownloadTimeResult ReportDownloadResultToServer(bool success, string fileId, string downloadTimeId)
        {
            var downloadTimeResult = default(DownloadTimeResult);

            // Returns null when neither write-time setter is subscribed or when
            // ReportDownloadResult has no handler.
            if (SetOtpWriteTimes != null || SetFdbWritingTime != null)
            {
                if (ReportDownloadResult != null)
                {
                    downloadTimeResult = ReportDownloadResult(new ReportDownloadTimes
                    {
                        DownloadResult = success,
                        DownloadTimeId = downloadTimeId
                    });
                }
            }

            return downloadTimeResult;
        }

        internal void WritingTimesMessage(RequestWriteTimesDialogResult requestWriteTimesDialogResult)
        {
            // The null-conditional invoke makes messaging a no-op when nobody listens.
            WritingTimesMessageEvent?.Invoke(requestWriteTimesDialogResult);
        }
    }
}
