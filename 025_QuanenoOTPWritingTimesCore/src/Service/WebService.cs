/*
 * Client for the remote writing-times service: each method builds a sub-path, appends it to
 * serviceUrl, and sends or fetches JSON through JsonWebRequest. Failures are caught, written into
 * mail content through MailService, and returned as a false result with ErrorCode.E0000 or as
 * null; UpdatePassword alone lets exceptions reach the caller. serviceUrl is shared static state:
 * when IsValidUser or IsValidLibraryVersion fail on it, they overwrite it with backupServiceUrl,
 * and every later call from any method then goes to the backup for the rest of the process. Only
 * IsValidUser and GetUser send the mail right after the first failure.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Quaneno.Common.Web.Json;
using Quaneno.OTP_Writing_Times.Core.Collection;
using Quaneno.Web.Core;

namespace Quaneno.OTP_Writing_Times.Core.Service
{
    internal static class WebService
    {
        // The server's address is the application setting "OTPWritingTimesServiceUrl"; without one, this machine.
        private static string serviceUrl = System.Configuration.ConfigurationManager.AppSettings["OTPWritingTimesServiceUrl"] ?? "http://localhost:9998/OtpWritingTime/OTPWriteService.svc/writingtimes/";
        /// <summary>
        /// Target of the one-way switch in IsValidUser and IsValidLibraryVersion; nothing in this
        /// class switches serviceUrl back.
        /// </summary>
        private static string backupServiceUrl = "http://backup-service.example/OtpWritingTime/OTPWriteService.svc/writingtimes/";

        /// <summary>
        /// Returns (true, I0000) for accepted credentials, (false, E0001) for refused ones, and
        /// (false, E0000) when neither server answers.
        /// </summary>
        internal static Tuple<bool, ErrorCode> IsValidUser(string client, string password)
        {
            // Client and password are escaped so that characters such as / or ? stay inside their
            // own path segment; logSubUrl shows *** in place of the password in the mail text.
            var serviceSubUrl = $"CheckEx/{Uri.EscapeDataString(client)}/{Uri.EscapeDataString(password)}";
            var logSubUrl = $"CheckEx/{client}/***";
            try
            {
                // Only a Success of true counts as valid; any other reply gives E0001. A thrown
                // request starts the backup attempt, but a refusal does not.
                return JsonWebRequest.Get<NormalResult>(new Uri(serviceUrl + serviceSubUrl)).Success == true ? new Tuple<bool, ErrorCode>(true, ErrorCode.I0000) : new Tuple<bool, ErrorCode>(false, ErrorCode.E0001);
            }
            catch (Exception ex)
            {
                // The mail body is HTML with <br /> breaks and holds the function name, the masked
                // URL and the exception message.
                MailService.SetMailContent("Application: OTP_Writing_Times<br />" +
                                                         "Function: IsValidUser()<br />" +
                                                         $"URL request: {serviceUrl + logSubUrl}<br />" +
                                                         $"Exception: {ex.Message}");
                MailService.SendMail(false);

                try
                {
                    // The shared URL changes before the retry, so later calls use the backup even
                    // if this retry also fails.
                    serviceUrl = backupServiceUrl;
                    return JsonWebRequest.Get<NormalResult>(new Uri(serviceUrl + serviceSubUrl)).Success == true ? new Tuple<bool, ErrorCode>(true, ErrorCode.I0000) : new Tuple<bool, ErrorCode>(false, ErrorCode.E0001);
                }
                catch (Exception exBackup)
                {
                    MailService.SetMailContent("Application: OTP_Writing_Times<br />" +
                                                             "Function: IsValidUser()<br />" +
                                                             $"URL request: {backupServiceUrl + logSubUrl}<br />" +
                                                             $"Exception: {exBackup.Message}");
                    // Both attempts failed; this second mail content is set but not sent here.
                    return new Tuple<bool, ErrorCode>(false, ErrorCode.E0000);
                }
            }
        }

        /// <summary>
        /// Returns (true, I0001) on success and (false, E0000) otherwise, with no backup retry.
        /// </summary>
        internal static Tuple<bool, ErrorCode> DeleteRecord(string fileID)
        {
            // fileID is sent both in the path and as the body of the DELETE request.
            var serviceSubUrl = $"Records/DeleteEx/{fileID}";
            try
            {
                // A reply of false and a thrown request both give E0000, so callers cannot tell
                // them apart.
                return JsonWebRequest.ExecuteRequest<NormalResult>(new Uri(serviceUrl + serviceSubUrl), fileID, "DELETE").Success == true ? new Tuple<bool, ErrorCode>(true, ErrorCode.I0001) : new Tuple<bool, ErrorCode>(false, ErrorCode.E0000);
            }
            catch(Exception ex)
            {
                MailService.SetMailContent("Application: OTP_Writing_Times<br />" +
                                                         "Function: DeleteRecord()<br />" +
                                                         $"URL request: {serviceUrl + serviceSubUrl}<br />" +
                                                         $"Exception: {ex.Message}");
                return new Tuple<bool, ErrorCode>(false, ErrorCode.E0000);
            }
        }

        internal static Tuple<bool, ErrorCode> IsValidLibraryVersion()
        {
            // Asks whether the service accepts JsonWebRequest.Major. The reply is a plain bool,
            // and false gives E000A.
            var serviceSubUrl = $"Check/Version/{JsonWebRequest.Major}";
            try
            {
                return JsonWebRequest.Get<bool>(new Uri(serviceUrl + serviceSubUrl)) ? new Tuple<bool, ErrorCode>(true, ErrorCode.I0000) : new Tuple<bool, ErrorCode>(false, ErrorCode.E000A);
            }
            catch (Exception ex)
            {
                MailService.SetMailContent("Application: OTP_Writing_Times<br />" +
                                                         "Function: IsValidLibraryVersion()<br />" +
                                                         $"URL request: {backupServiceUrl + serviceSubUrl}<br />" +
                                                         $"Exception: {ex.Message}");

                try
                {
                    // Same one-way switch to backupServiceUrl as in IsValidUser, followed by a
                    // single retry.
                    serviceUrl = backupServiceUrl;
                    return JsonWebRequest.Get<bool>(new Uri(serviceUrl + serviceSubUrl)) ? new Tuple<bool, ErrorCode>(true, ErrorCode.I0000) : new Tuple<bool, ErrorCode>(false, ErrorCode.E000A);
                }
                catch (Exception exBackup)
                {
                    MailService.SetMailContent("Application: OTP_Writing_Times<br />" +
                                                             "Function: IsValidUser()<br />" +
                                                             $"URL request: {backupServiceUrl + serviceSubUrl}<br />" +
                                                             $"Exception: {exBackup.Message}");
                    return new Tuple<bool, ErrorCode>(false, ErrorCode.E0000);
                }
            }
        }

        /// <summary>
        /// The defaults apply when no voice-recognition file is involved: a checksum of "000000"
        /// and an empty user.
        /// </summary>
        internal static string SetWriteTimes(string agentName, string clientName, string body, string filename, int writeTimes, string codeChecksum, string fileChecksum, List<string> licenseIDs, string productApplication, string cyberonVoiceRecognitionFileChecksum = "000000", string cyberonVoiceRecognitionFileUser = "")
        {
            // Filename keeps only the file-name part of the given path, GenerateTime is the local
            // clock at the time of the call, and IsFreeSample is always false here.
            var downloadTimeSign = new SignDownloadTimes
            {
                AgentName = agentName,
                ClientName = clientName,
                Body = body,

                Filename = Path.GetFileName(filename),
                DownloadTimes = writeTimes,
                CodeChecksum = codeChecksum,
                FileChecksum = fileChecksum,
                LicenseIDs = licenseIDs,
                ProductApplication = productApplication,
                CyberonVoiceRecognitionFileChecksum = cyberonVoiceRecognitionFileChecksum,
                CyberonVoiceRecognitionFileUser = cyberonVoiceRecognitionFileUser,

                GenerateTime = DateTime.Now,
                IsFreeSample = false,
            };

            try
            {
                var serviceSubUrl = "Records/AddEx";
                // Returns the FileId the service assigns to the new record, or null when the
                // request throws.
                return JsonWebRequest.ExecuteRequest<SignDownloadTimesResult>(new Uri(serviceUrl + serviceSubUrl), downloadTimeSign, "POST").FileId;
            }
            catch(Exception ex)
            {
                // The logged URL is rebuilt from serviceUrl when the catch runs, so it reflects
                // any earlier switch to the backup.
                MailService.SetMailContent("Application: OTP_Writing_Times<br />" +
                                                         "Function: SetWriteTimes()<br />" +
                                                         $"URL request: {serviceUrl + @"Records/AddEx"}<br />" +
                                                         $"Exception: {ex.Message}");
                return null;
            }
        }

        /// <summary>
        /// Returns null on failure rather than an empty list, so callers have to check for null.
        /// </summary>
        internal static List<FileInfoViewModel> GetRecords(string localClientName, DateTime fromDate, DateTime toDate)
        {
            // Dates are formatted as yyyyMMdd with invariant info, so the digits do not depend on
            // the current culture.
            var serviceSubUrl = $"DetailEx/File/{localClientName}/{fromDate.ToString("yyyyMMdd", DateTimeFormatInfo.InvariantInfo)}/{toDate.ToString("yyyyMMdd", DateTimeFormatInfo.InvariantInfo)}";
            try
            {
                // A reply without Records gives null, the same as a failed request; an empty
                // Records list gives an empty list.
                return JsonWebRequest.Get<RecordResult>(new Uri(serviceUrl + serviceSubUrl)).Records?.Select(file => new FileInfoViewModel(file)).ToList();
            }
            catch (Exception ex)
            {
                MailService.SetMailContent("Application: OTP_Writing_Times<br />" +
                                                         "Function: GetRecords()<br />" +
                                                         $"URL request: {serviceUrl + serviceSubUrl}<br />" +
                                                         $"Exception: {ex.Message}");
                return null;
            }
        }

        internal static List<DownloadTimesDetail> GetDownloadTimeDetailsResult(string fileId)
        {
            var serviceSubUrl = $"DetailEx/DownloadTime/{fileId}";

            try
            {
                // Details is returned as received and may be null; a thrown request also gives
                // null.
                return JsonWebRequest.Get<DownloadTimesDetailResult>(new Uri(serviceUrl + serviceSubUrl)).Details;
            }
            catch (Exception ex)
            {
                MailService.SetMailContent("Application: OTP_Writing_Times<br />" +
                                                         "Function: GetDownloadTimeDetailsResult()<br />" +
                                                         $"URL request: {serviceUrl + serviceSubUrl}<br />" +
                                                         $"Exception: {ex.Message}");
                return null;
            }
        }

        internal static Tuple<bool, ErrorCode, UserResult> GetUser(string userName, string password)
        {
            var serviceSubUrl = $"Account/Info/{userName}/{password}";
            // The request uses the unmasked path; logSubUrl with *** is the version that goes into
            // the mail.
            var logSubUrl = $"Account/Info/{userName}/***";
            try
            {
                var userResult = JsonWebRequest.Get<UserResult>(new Uri(serviceUrl + serviceSubUrl));
                // On refusal the UserResult is still returned, with E0001, so callers can read it;
                // only a thrown request gives a null UserResult with E0000.
                return userResult.Success == true ? new Tuple<bool, ErrorCode, UserResult>(true, ErrorCode.I0000, userResult) : new Tuple<bool, ErrorCode, UserResult>(false, ErrorCode.E0001, userResult);
            }
            catch (Exception ex)
            {
                MailService.SetMailContent("Application: OTP_Writing_Times<br />" +
                                                         "Function: GetUser()<br />" +
                                                         $"URL request: {serviceUrl + logSubUrl}<br />" +
                                                         $"Exception: {ex.Message}");
                MailService.SendMail(false);

                return new Tuple<bool, ErrorCode, UserResult>(false, ErrorCode.E0000, null);
            }
        }

        /// <summary>
        /// Returns (true, I0004) with a view model of the created user, or (false, E0008 or E0000,
        /// null) on failure.
        /// </summary>
        internal static Tuple<bool, ErrorCode, UserViewModel> CreateUser(string masterUserName, string userName, string password, string remark, int permissions, bool isResetPassword)
        {
            try
            {
                var serviceSubUrl = "Account/AddEx";
                var userResult = JsonWebRequest.ExecuteRequest<UserResult>(new Uri(serviceUrl + serviceSubUrl),
                    new User
                    {
                        MasterUserName = masterUserName,
                        UserName = userName,
                        Password = password,
                        Remark = remark,
                        Permissions = permissions,
                        IsResetPassword = isResetPassword,
                    },
                    "POST");
                
                var errorCodeString = string.Empty;
                if (userResult.Success == false)
                {
                    // Takes the digits after a leading E in ErrorCode: "E1403, text" yields
                    // "1403". A string not of the form E<digits>, <text> leaves errorCodeString
                    // empty, and a null ErrorCode makes Match throw, which the catch turns into
                    // E0000.
                    var errorExrex = new Regex(@"^E(\d*), (.*)$");
                    var errorMatch = errorExrex.Match(userResult.ErrorCode);
                    if (errorMatch.Success)
                    {
                        errorCodeString = errorMatch.Groups[1].ToString();
                    }
                }

                // Only code 1403 maps to E0008; every other failure is E0000.
                return userResult.Success == true ? new Tuple<bool, ErrorCode, UserViewModel>(true, ErrorCode.I0004, new UserViewModel(userResult.User)) : new Tuple<bool, ErrorCode, UserViewModel>(false, errorCodeString == "1403" ? ErrorCode.E0008 : ErrorCode.E0000, null);
            }
            catch (Exception ex)
            {
                MailService.SetMailContent("Application: OTP_Writing_Times<br />" +
                                                         "Function: CreateUser()<br />" +
                                                         $"URL request: {serviceUrl + @"Account/AddEx"}<br />" +
                                                         $"Exception: {ex.Message}");
                return new Tuple<bool, ErrorCode, UserViewModel>(false, ErrorCode.E0000, null);
            }
        }

        /// <summary>
        /// The user is identified by name and CreateDate together, and both are sent in the DELETE
        /// body.
        /// </summary>
        internal static Tuple<bool, ErrorCode> DeleteUser(string userName, DateTime createDate)
        {
            var serviceSubUrl = "Account/DeleteEx";
            try
            {
                // Only a Success of false counts as failure here; any other reply gives I0003.
                return JsonWebRequest.ExecuteRequest<NormalResult>(new Uri(serviceUrl + serviceSubUrl), new User { UserName = userName, CreateDate = createDate }, "DELETE").Success == false ? new Tuple<bool, ErrorCode>(false, ErrorCode.E0000) : new Tuple<bool, ErrorCode>(true, ErrorCode.I0003);
            }
            catch (Exception ex)
            {
                MailService.SetMailContent("Application: OTP_Writing_Times<br />" +
                                                         "Function: DeleteUser()<br />" +
                                                         $"URL request: {serviceUrl + serviceSubUrl}<br />" +
                                                         $"Exception: {ex.Message}");
                return new Tuple<bool, ErrorCode>(false, ErrorCode.E0000);
            }
        }

        internal static List<UserViewModel> GetUsers(string masterUserName)
        {
            var serviceSubUrl = $"Account/Infos/{masterUserName}";

            try
            {
                // A reply without Users gives null, the same as a failed request.
                return JsonWebRequest.Get<UsersResult>(new Uri(serviceUrl + serviceSubUrl)).Users?.Select(user => new UserViewModel(user)).ToList();
            }
            catch (Exception ex)
            {
                MailService.SetMailContent("Application: OTP_Writing_Times<br />" +
                                                         "Function: GetUsers()<br />" +
                                                         $"URL request: {serviceUrl + serviceSubUrl}<br />" +
                                                         $"Exception: {ex.Message}");
                return null;
            }
        }

        internal static UserResult UpdatePassword(string userName, DateTime createDate, string oldPassword, string newPassword, bool isResetPassword)
        {
            var serviceSubUrl = "Account/UpdatePW";
            // There is no try/catch, so a failed request throws to the caller, and the raw
            // UserResult is returned for the caller to inspect.
            return JsonWebRequest.ExecuteRequest<UserResult>(new Uri(serviceUrl + serviceSubUrl), new User { UserName = userName, CreateDate = createDate, Password = oldPassword, NewPassword = newPassword, IsResetPassword = isResetPassword }, "PUT");
        }


        /// <summary>
        /// Identifies the user by name and CreateDate and sends the new enable flag, remark and
        /// permissions; no password is part of this update.
        /// </summary>
        internal static Tuple<bool, ErrorCode, User> UpdateUser(string userName, DateTime createDate, bool isEnable, string remark, int permissions)
        {
            try
            {
                var serviceSubUrl = "Account/Update";
                var userResult = JsonWebRequest.ExecuteRequest<UserResult>(new Uri(serviceUrl + serviceSubUrl), new User { UserName = userName, CreateDate = createDate, Remark = remark, IsEnable = isEnable , Permissions = permissions }, "PUT");
                // The returned User is passed back on refusal too. E0000 covers both refusal and a
                // thrown request, and only the thrown request yields a null User.
                return userResult.Success == true ? new Tuple<bool, ErrorCode, User>(true, ErrorCode.I0005, userResult.User) : new Tuple<bool, ErrorCode, User>(false, ErrorCode.E0000, userResult.User);
            }
            catch (Exception ex)
            {
                MailService.SetMailContent("Application: OTP_Writing_Times<br />" +
                                                         "Function: UpdateUser()<br />" +
                                                         $"URL request: {serviceUrl + @"Account/Update"}<br />" +
                                                         $"Exception: {ex.Message}");
                return new Tuple<bool, ErrorCode, User>(false, ErrorCode.E0000, null);
            }
        }
    }
}
