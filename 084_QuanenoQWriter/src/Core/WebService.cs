/*
 * Static client for the writing-times web service. Each method builds a URI from the primary or
 * backup base address and issues a GET, or a PUT or POST with a JSON body, through JsonWebRequest.
 * A null reply is replaced by an empty result whose ErrorCode is LINKERROR, so callers always get
 * an object. Failed download-time reports are also recorded in a shared static list, and
 * free-sample signing is gated by checks on the bin file before any request is sent.
 */
using Quaneno.Bin.Core;
using Quaneno.Common.Web.Json;
using Quaneno.Web.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.QWriter.Core
{
    public static class WebService
    {
        /// <summary>
        /// The backupService flag on the methods below selects BackupServiceUrl over ServiceUrl.
        /// Both are mutable statics, read at call time.
        /// </summary>
        internal static string ServiceUrl = "http://writingtimes.example/OtpWritingTime/OTPWriteService.svc/writingtimes/";
        internal static string BackupServiceUrl = "http://writingtimes.example/OtpWritingTime/OTPWriteService.svc/writingtimes/";
        /// <summary>
        /// Grows for the life of the process, since nothing in this class clears it. Each entry is
        /// a text line of time, download-time id, remaining times, and either the error code or
        /// NULL.
        /// </summary>
        public static List<string> WritingTimesRecallFailId = new List<string>();

        public static bool IsValidLibraryVersion(bool backupService = false)
        {
            var accessToken = string.Empty;

            return JsonWebRequest.Get<bool>(new Uri((backupService ? WebService.BackupServiceUrl : WebService.ServiceUrl) + "Check/Version/" + accessToken + JsonWebRequest.Major));
        }

        /// <summary>
        /// A null reply becomes a new result carrying LINKERROR, so callers test ErrorCode rather
        /// than null; the other GET methods follow the same pattern.
        /// </summary>
        public static DownloadTimeResult GetDownloadTimeResultByFileID(string fileID, bool backupService = false)
        {
            var result = JsonWebRequest.Get<DownloadTimeResult>(new Uri((backupService ? WebService.BackupServiceUrl : WebService.ServiceUrl) + "InfoEx/File/" + fileID));

            if (result == null)
            {
                result = new DownloadTimeResult();
                result.ErrorCode = MessageTable.LINKERROR;
            }
            return result;
        }

        public static DownloadTimeResult GetDownloadTimeResultByDownloadTimeID(string downloadTimeID,
                                                                               bool backupService = false)
        {
            var result =
                JsonWebRequest.Get<DownloadTimeResult>(new Uri((backupService ? WebService.BackupServiceUrl : WebService.ServiceUrl) + "InfoEx/DownloadTime/" + downloadTimeID));

            if (result == null)
            {
                result = new DownloadTimeResult();
                result.ErrorCode = MessageTable.LINKERROR;
            }

            return result;
        }

        public static DownloadTimesDetailResult GetDownloadTimeDetailsResult(string fileID, bool backupService = false)
        {
            var result = JsonWebRequest.Get<DownloadTimesDetailResult>(new Uri((backupService ? WebService.BackupServiceUrl : WebService.ServiceUrl) + "/DetailEx/DownloadTime/" + fileID));

            if (result == null)
            {
                result = new DownloadTimesDetailResult();
                result.ErrorCode = MessageTable.LINKERROR;
            }

            return result;
        }

        /// <summary>
        /// Asks the server for downloadTimes writes on fileID with a PUT; a null reply becomes
        /// LINKERROR.
        /// </summary>
        public static RequestDownloadTimesResult SignDownloadTime(string fileID, int downloadTimes, bool backupService = false)
        {
            var result =
                JsonWebRequest.ExecuteRequest<RequestDownloadTimesResult>(
                    new Uri((backupService ? WebService.BackupServiceUrl : WebService.ServiceUrl) + "Download/SignDownload"),
                    new RequestDownloadTimes()
                    {
                        FileId = fileID,
                        DownloadTimes = downloadTimes
                    }, "PUT");

            if (result == null)
            {
                result = new RequestDownloadTimesResult();
                result.ErrorCode = MessageTable.LINKERROR;
            }

            return result;
        }

        /// <summary>
        /// Reports how many writes remain for a download-time id; unlike the other calls, it also
        /// logs failures.
        /// </summary>
        public static RequestDownloadTimesResult ReportDownloadTime(string downloadTimeId,
                                                                    int remainTimes, bool backupService = false)
        {
            var result =
                JsonWebRequest.ExecuteRequest<RequestDownloadTimesResult>(
                    new Uri((backupService ? WebService.BackupServiceUrl : WebService.ServiceUrl) + "Download/SignReport"),
                    new RequestReportTimes()
                    {
                        DownloadTimeId = downloadTimeId,
                        RemainTimes = remainTimes
                    }, "PUT");

            // Logging happens before the null substitution, so an unreachable server is recorded
            // as NULL rather than as LINKERROR. For example, id X with 3 remaining writes records
            // the time, X, 3 and NULL.
            if (result == null)
            {
                WritingTimesRecallFailId.Add(string.Format("{0} {1} {2} NULL", DateTime.Now, downloadTimeId, remainTimes));
            }
            else if (!result.Success)
            {
                WritingTimesRecallFailId.Add(string.Format("{0} {1} {2} {3}", DateTime.Now, downloadTimeId, remainTimes, result.ErrorCode));
            }

            if (result == null)
            {
                result = new RequestDownloadTimesResult();
                result.ErrorCode = MessageTable.LINKERROR;
            }

            return result;
        }

        /// <summary>
        /// Sends the caller's ReportDownloadTimes unchanged as the PUT body.
        /// </summary>
        public static DownloadTimeResult IsDownloadToOtpInfo(ReportDownloadTimes isDownloadToOtpInfo, bool backupService = false)
        {
            var result =
                JsonWebRequest.ExecuteRequest<DownloadTimeResult>(
                    new Uri((backupService ? WebService.BackupServiceUrl : WebService.ServiceUrl) + "/Download/ReturnEx"),
                    isDownloadToOtpInfo, "PUT");

            if (result == null)
            {
                result = new DownloadTimeResult();
                result.ErrorCode = MessageTable.LINKERROR;
            }

            return result;
        }

        public static SignDownloadTimesResult SignFreeDownloadTime(IBinFile file, bool backupService = false)
        {
            // All of these must hold: an NY4Plus_E812L chip that is not a mask chip, a licensed
            // bin without a write-time limit, all three checksum and user options present, and a
            // readable OTP buffer. The out variables are used only inside this branch, where they
            // are assigned.
            if (file.Chip.ChipFamily == ChipFamily.NY4Plus_E812L &&
                    file.IsLicense && !file.IsLimitWriteTime && !file.Chip.IsMaskChip &&
                    file.TryGetOption<string>(OptionItem.FileChecksum, out var fileChecksum) &&
                    file.TryGetOption<string>(OptionItem.CyberonVoiceRecognitionFileChecksum, out var vrFileChecksum) &&
                    file.TryGetOption<string>(OptionItem.CyberonVoiceRecognitionFileUser, out var vrFileUser) &&
                    file.GetOtpBuffer(file.Chip.OtpPN, new ConfigData(file)).Ok)
            {
                // A free sample always asks for 10 downloads under the FreeSample agent. It sends
                // the bin's checksums, VR file user and license IDs, stamped with the local
                // generation time.
                var signDownloadTime = new SignDownloadTimes()
                {
                    AgentName = "FreeSample",
                    DownloadTimes = 10,
                    IsFreeSample = true,
                    ClientName = file.Client,
                    Body = EnumEx.GetDescription(file.Chip.OtpPN),
                    Filename = file.FileName,
                    ProductApplication = string.Empty,
                    FileChecksum = fileChecksum.Value,
                    CodeChecksum = file.Checksum,
                    CyberonVoiceRecognitionFileChecksum = vrFileChecksum.Value,
                    CyberonVoiceRecognitionFileUser = vrFileUser.Value,
                    LicenseIDs = file.LicenseInformation.Select(licenseInformation => licenseInformation.ID).ToList(),
                    GenerateTime = DateTime.Now
            };

                var result =
                    JsonWebRequest.ExecuteRequest<SignDownloadTimesResult>(
                        new Uri((backupService ? WebService.BackupServiceUrl : WebService.ServiceUrl) + "/Records/AddEx2"),
                        signDownloadTime, "POST");

                if (result == null)
                {
                    result = new SignDownloadTimesResult();
                    result.ErrorCode = MessageTable.LINKERROR;
                }

                return result;
            }
            
            // Any failed precondition returns NotSupportLicenseBin without a network call.
            return new SignDownloadTimesResult()
            {
                Success = false,
                ErrorCode = MessageTable.NotSupportLicenseBin
            };
        }

        /// <summary>
        /// Fetches the summary for one download-time id with a GET; a null reply becomes LINKERROR
        /// like the others.
        /// </summary>
        public static DownloadTimesSimpleDetailResult GetLastRecallWritingTimes(string downloadTimeID, bool backupService = false)
        {
            var result =
                JsonWebRequest.Get<DownloadTimesSimpleDetailResult>(
                    new Uri(WebService.ServiceUrl + "ReportInfo/DownloadTime/" + downloadTimeID));

            if (result == null)
            {
                result = new DownloadTimesSimpleDetailResult();
                result.ErrorCode = MessageTable.LINKERROR;
            }

            return result;
        }
    }
}
