/*
 * Static client for the writing-times web service. Each method builds a URL on ServiceUrl, or on
 * BackupServiceUrl when backupService is true, and makes one GET, PUT or POST through
 * JsonWebRequest. If that call throws, or returns null, the method repeats it once against
 * ServiceUrl2 or BackupServiceUrl2. The second call is not guarded, so its exceptions reach the
 * caller. A result that is still null is replaced by an error object carrying the E0000 message.
 * Failed report calls are also logged in the shared WritingTimesRecallFailId list.
 */
using Quaneno.Bin.Core;
using Quaneno.Bin.Utils;
using Quaneno.Common.Web.Json;
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.Web.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using static Quaneno.Web.Plugin.MessageFactory;

namespace Quaneno.Web.Plugin
{
    public static class WebService
    {
        #region Fields

        /// <summary>
        /// The second-tier base URL, used only after the primary call fails or returns null. Every
        /// path is appended straight after it, so it must end with '/'.
        /// </summary>
        internal static string ServiceUrl2 = "http://writingtimes.service.example/OtpWritingTime/OTPWriteService.svc/writingtimes/";

        /// <summary>
        /// The writing-times server is a setting (appSettings key "WritingTimesServiceUrl", also the
        /// backup); without it, the server on this machine.
        /// </summary>
        internal static string ServiceUrl = System.Configuration.ConfigurationManager.AppSettings["WritingTimesServiceUrl"] ?? "http://127.0.0.1:9998/OtpWritingTime/OTPWriteService.svc/writingtimes/";

        internal static string BackupServiceUrl2 = "http://writingtimes.service.example/OtpWritingTime/OTPWriteService.svc/writingtimes/";

        /// <summary>
        /// Static field initializers run in textual order, so this copies the value ServiceUrl
        /// already holds. Moving this line above ServiceUrl would leave it null.
        /// </summary>
        internal static string BackupServiceUrl = ServiceUrl;

        #endregion Fields

        /// <summary>
        /// One line is added for each report that fails after both attempts, in the form "local
        /// time, download time ID, remaining times, error code or NULL". The list is public and
        /// static, so it lasts for the whole process.
        /// </summary>
        public static List<string> WritingTimesRecallFailId = new List<string>();

        #region Methods

        /// <summary>
        /// Asks the service whether the JsonWebRequest.Major version is accepted. The fallback runs
        /// only when the first call throws: a plain false answer is returned as it is, because a
        /// bool cannot be null.
        /// </summary>
        internal static bool IsValidLibraryVersion(bool backupService = false)
        {
            // Stays empty, so the URL ends with "Check/Version/" followed directly by the major
            // version.
            string name = string.Empty;
            bool isWcfServiceFailed = false;
            bool result = false;

            try
            {
                // The Uri is built inside the try, so a malformed URL also leads to the fallback
                // attempt.
                var url = (backupService ? BackupServiceUrl : ServiceUrl) + "Check/Version/" + name + JsonWebRequest.Major;
                result = JsonWebRequest.Get<bool>(new Uri(url));
            }
            catch (Exception)
            {
                isWcfServiceFailed = true;
            }

            if (isWcfServiceFailed)
            {
                var url = (backupService ? BackupServiceUrl2 : ServiceUrl2) + "Check/Version/" + name + JsonWebRequest.Major;
                result = JsonWebRequest.Get<bool>(new Uri(url));
            }

            return result;
        }

        internal static DownloadTimeResult GetDownloadTimeResultByFileID(string fileID, bool backupService = false)
        {
            DownloadTimeResult downloadTimeResult = null;
            bool isWcfServiceFailed = false;

            try
            {
                var url = (backupService ? BackupServiceUrl : ServiceUrl) + "InfoEx/File/" + fileID;
                downloadTimeResult = JsonWebRequest.Get<DownloadTimeResult>(new Uri(url));
            }
            catch (Exception)
            {
                isWcfServiceFailed = true;
            }

            // A null reply counts as a failure here, unlike in IsValidLibraryVersion, so the
            // second server is also tried when the first one answers with nothing.
            if (isWcfServiceFailed || downloadTimeResult == null)
            {
                var url = (backupService ? BackupServiceUrl2 : ServiceUrl2) + "InfoEx/File/" + fileID;
                downloadTimeResult = JsonWebRequest.Get<DownloadTimeResult>(new Uri(url));
            }

            // Callers always get an object back, never null; when both servers fail to answer,
            // ErrorCode holds the E0000 message.
            return downloadTimeResult ?? new DownloadTimeResult() { ErrorCode = GetMessage("E0000") };
        }

        /// <summary>
        /// Same lookup as GetDownloadTimeResultByFileID, but keyed by a download time ID on the
        /// "InfoEx/DownloadTime/" path.
        /// </summary>
        internal static DownloadTimeResult GetDownloadTimeResultByDownloadTimeID(string downloadTimeID, bool backupService = false)
        {
            DownloadTimeResult downloadTimeResult = null;
            bool isWcfServiceFailed = false;

            try
            {
                var url = (backupService ? BackupServiceUrl : ServiceUrl) + "InfoEx/DownloadTime/" + downloadTimeID;
                downloadTimeResult = JsonWebRequest.Get<DownloadTimeResult>(new Uri(url));
            }
            catch (Exception)
            {
                isWcfServiceFailed = true;
            }

            if (isWcfServiceFailed || downloadTimeResult == null)
            {
                var url = (backupService ? BackupServiceUrl2 : ServiceUrl2) + "InfoEx/DownloadTime/" + downloadTimeID;
                downloadTimeResult = JsonWebRequest.Get<DownloadTimeResult>(new Uri(url));
            }

            return downloadTimeResult ?? new DownloadTimeResult() { ErrorCode = GetMessage("E0000") };
        }

        /// <summary>
        /// Fetches the detail records under the "DetailEx/DownloadTime" path. Despite the route
        /// name, the ID passed in is a file ID.
        /// </summary>
        internal static DownloadTimesDetailResult GetDownloadTimeDetailsResult(string fileID, bool backupService = false)
        {
            DownloadTimesDetailResult downloadTimesDetailResult = null;
            bool isWcfServiceFailed = false;

            try
            {
                var url = (backupService ? BackupServiceUrl : ServiceUrl) + "/DetailEx/DownloadTime/" + fileID;
                downloadTimesDetailResult = JsonWebRequest.Get<DownloadTimesDetailResult>(new Uri(url));
            }
            catch (Exception)
            {
                isWcfServiceFailed = true;
            }

            if (isWcfServiceFailed || downloadTimesDetailResult == null)
            {
                var url = (backupService ? BackupServiceUrl2 : ServiceUrl2) + "/DetailEx/DownloadTime/" + fileID;
                downloadTimesDetailResult = JsonWebRequest.Get<DownloadTimesDetailResult>(new Uri(url));
            }

            return downloadTimesDetailResult ?? new DownloadTimesDetailResult() { ErrorCode = GetMessage("E0000") };
        }

        /// <summary>
        /// Sends a PUT asking to sign downloadTimes writes for the file. The same request body is
        /// sent again to the second server when the first one throws or replies with null.
        /// </summary>
        internal static RequestDownloadTimesResult SignDownloadTime(string fileID, int downloadTimes, bool backupService = false)
        {
            RequestDownloadTimesResult requestDownloadTimesResult = null;
            bool isWcfServiceFailed = false;

            try
            {
                var url = (backupService ? BackupServiceUrl : ServiceUrl) + "Download/SignDownload";
                var method = "PUT";
                requestDownloadTimesResult = JsonWebRequest.ExecuteRequest<RequestDownloadTimesResult>(new Uri(url), new RequestDownloadTimes() { FileId = fileID, DownloadTimes = downloadTimes }, method);
            }
            catch (Exception)
            {
                isWcfServiceFailed = true;
            }

            if (isWcfServiceFailed || requestDownloadTimesResult == null)
            {
                var url = (backupService ? BackupServiceUrl2 : ServiceUrl2) + "Download/SignDownload";
                var method = "PUT";
                requestDownloadTimesResult = JsonWebRequest.ExecuteRequest<RequestDownloadTimesResult>(new Uri(url), new RequestDownloadTimes() { FileId = fileID, DownloadTimes = downloadTimes }, method);
            }

            return requestDownloadTimesResult ?? new RequestDownloadTimesResult { ErrorCode = GetMessage("E0000") };
        }

        /// <summary>
        /// Sends a PUT reporting the number of writes left for a download time ID. After both
        /// attempts, a null reply or an unsuccessful one is logged in WritingTimesRecallFailId
        /// before the result is returned.
        /// </summary>
        internal static RequestDownloadTimesResult ReportDownloadTime(string downloadTimeId, int remainTimes, bool backupService = false)
        {
            RequestDownloadTimesResult requestDownloadTimesResult = null;
            bool isWcfServiceFailed = false;

            try
            {
                var url = (backupService ? BackupServiceUrl : ServiceUrl) + "Download/SignReport";
                var method = "PUT";
                requestDownloadTimesResult = JsonWebRequest.ExecuteRequest<RequestDownloadTimesResult>(new Uri(url), new RequestReportTimes() { DownloadTimeId = downloadTimeId, RemainTimes = remainTimes }, method);
            }
            catch (Exception)
            {
                isWcfServiceFailed = true;
            }

            if (isWcfServiceFailed || requestDownloadTimesResult == null)
            {
                var url = (backupService ? BackupServiceUrl2 : ServiceUrl2) + "Download/SignReport";
                var method = "PUT";
                requestDownloadTimesResult = JsonWebRequest.ExecuteRequest<RequestDownloadTimesResult>(new Uri(url), new RequestReportTimes() { DownloadTimeId = downloadTimeId, RemainTimes = remainTimes }, method);
            }

            // This logging runs before the E0000 substitute is made, so a missing reply is logged
            // as "NULL" and not as the E0000 message.
            if (requestDownloadTimesResult == null)
            {
                WritingTimesRecallFailId.Add($"{DateTime.Now} {downloadTimeId} {remainTimes} NULL");
            }
            else if (!requestDownloadTimesResult.Success)
            {
                WritingTimesRecallFailId.Add($"{DateTime.Now} {downloadTimeId} {remainTimes} {requestDownloadTimesResult.ErrorCode}");
            }

            return requestDownloadTimesResult ?? new RequestDownloadTimesResult { ErrorCode = GetMessage("E0000") };
        }

        /// <summary>
        /// Sends the given ReportDownloadTimes unchanged as a PUT to "Download/ReturnEx", with the
        /// usual fallback, and returns the DownloadTimeResult from the server.
        /// </summary>
        internal static DownloadTimeResult IsDownloadToOtpInfo(ReportDownloadTimes isDownloadToOtpInfo, bool backupService = false)
        {
            DownloadTimeResult result = null;
            bool isWcfServiceFailed = false;

            try
            {
                var url = (backupService ? BackupServiceUrl : ServiceUrl) + "/Download/ReturnEx";
                var method = "PUT";
                result = JsonWebRequest.ExecuteRequest<DownloadTimeResult>(new Uri(url), isDownloadToOtpInfo, method);
            }
            catch (Exception)
            {
                isWcfServiceFailed = true;
            }

            if (isWcfServiceFailed || result == null)
            {
                var url = (backupService ? BackupServiceUrl2 : ServiceUrl2) + "/Download/ReturnEx";
                var method = "PUT";
                result = JsonWebRequest.ExecuteRequest<DownloadTimeResult>(new Uri(url), isDownloadToOtpInfo, method);
            }

            return result ?? new DownloadTimeResult() { ErrorCode = GetMessage("E0000") };
        }

        /// <summary>
        /// Registers a free-sample record for a bin file and returns the server's signing result.
        /// It fails with the E0003 message before any network call when the chip does not support
        /// free samples, when required options are missing, when the file is not a free sample,
        /// when it has no file checksum, or when its OTP buffer cannot be built.
        /// </summary>
        internal static SignDownloadTimesResult SignFreeDownloadTime(IBinFile file, bool backupService = false)
        {
            if (!BinFileUtility.SupportFreeSampleChip(file))
            {
                return new SignDownloadTimesResult { Success = false, ErrorCode = GetMessage("E0003") };
            }

            // The default count. Only the part-number check below changes it.
            int downloadTimes = 10;
            string key = string.Empty;

            Option<string> option = new Option<string>();
            Option<string> option2 = new Option<string>();

            // 如果是 CYBERON_SDS_14xx 要把校碼跟簽名擋下來
            if (file.Chip.ChipFamily == ChipFamily.CYBERON_SDS_145x || file.Chip.ChipFamily == ChipFamily.CYBERON_SDS_14xxxx)
            {
                // For the two chip families checked here, both the checksum option and the
                // signature option must be present. The signature is only checked, never sent; the
                // checksum value is sent as the recognition-file checksum.
                if (!file.TryGetOption(Constants.CYBERON_VOICE_RECOGNITION_KEY_CHECKSUM, out option)
                    || !file.TryGetOption(Constants.CYBERON_VOICE_RECOGNITION_KEY_SIGNATURE, out option2))
                {
                    return new SignDownloadTimesResult { Success = false, ErrorCode = GetMessage("E0003") };
                }
                key = option.Value;
            }

            // 如果 CHIP NAME 為 LDC45R，次數用 Maximum signed 16-bit value
            if (file.Chip.OtpPN == Constants.LDC45R)
            {
                // Int16.MaxValue is 32767.
                downloadTimes = Int16.MaxValue;
            }

            // The && short-circuits, so the OTP buffer is built only for free-sample files that
            // have a file checksum. Building it is used only as a check, and its output is not
            // sent.
            if (BinFileUtility.IsFreeSample(file)
                && file.TryGetOption<string>(OptionItem.FileChecksum, out var fileChecksum)
                && file.GetOtpBuffer(file.Chip.OtpPN, new Bin.Core.ConfigData(file)).Ok)
            {
                // GenerateTime is local time, and ProductApplication is always empty for free
                // samples. The license IDs come from every entry in file.LicenseInformation.
                SignDownloadTimes parameter = new SignDownloadTimes()
                {
                    AgentName = "FreeSample",
                    DownloadTimes = downloadTimes,
                    IsFreeSample = true,
                    ClientName = file.Client,
                    Body = file.Chip.OtpPN.GetDescription(),
                    Filename = file.FileName,
                    ProductApplication = string.Empty,
                    FileChecksum = fileChecksum.Value,
                    CodeChecksum = file.Checksum,
                    CyberonVoiceRecognitionFileChecksum = key,
                    CyberonVoiceRecognitionFileUser = file.Client,
                    LicenseIDs = file.LicenseInformation.Select(licenseInformation => licenseInformation.ID).ToList(),
                    GenerateTime = DateTime.Now,
                };
                SignDownloadTimesResult result = null;
                bool isWcfServiceFailed = false;

                try
                {
                    var url = (backupService ? BackupServiceUrl : ServiceUrl) + "/Records/AddEx2";
                    var method = "POST";
                    result = JsonWebRequest.ExecuteRequest<SignDownloadTimesResult>(new Uri(url), parameter, method);
                }
                catch (Exception)
                {
                    isWcfServiceFailed = true;
                }

                if (isWcfServiceFailed || result == null)
                {
                    var url = (backupService ? BackupServiceUrl2 : ServiceUrl2) + "/Records/AddEx2";
                    var method = "POST";
                    result = JsonWebRequest.ExecuteRequest<SignDownloadTimesResult>(new Uri(url), parameter, method);
                }

                return result ?? new SignDownloadTimesResult() { ErrorCode = GetMessage("E0000") };
            }

            // Reached when the free-sample, checksum or OTP-buffer check fails.
            return new SignDownloadTimesResult { Success = false, ErrorCode = GetMessage("E0003") };
        }

        // 取回送寫次數
        internal static DownloadTimesSimpleDetailResult GetLastRecallWritingTimes(string downloadTimeID, bool backupService = false)
        {
            Uri uri = null;
            DownloadTimesSimpleDetailResult result = null;
            bool isWcfServiceFailed = false;

            try
            {
                // The Uri is built inside the try, so a malformed ID also triggers the second
                // attempt. On that attempt, the same error escapes to the caller.
                uri = new Uri((backupService ? BackupServiceUrl : ServiceUrl) + "ReportInfo/DownloadTime/" + downloadTimeID);
                result = JsonWebRequest.Get<DownloadTimesSimpleDetailResult>(uri);
            }
            catch (Exception)
            {
                isWcfServiceFailed = true;
            }

            if (isWcfServiceFailed || result == null)
            {
                uri = new Uri((backupService ? BackupServiceUrl2 : ServiceUrl2) + "ReportInfo/DownloadTime/" + downloadTimeID);
                result = JsonWebRequest.Get<DownloadTimesSimpleDetailResult>(uri);
            }

            return result ?? new DownloadTimesSimpleDetailResult { ErrorCode = GetMessage("E0000") };
        }
        #endregion Methods
    }
}
