/*
 * Defines plain data classes for files, their download and programming counts, license IDs and
 * users, plus the Success and ErrorCode results that go with them. None of them contains logic,
 * and each stores only what is assigned to it. They share fields through inheritance.
 * AbstractBinFile leads to FileInfoEx, then DownloadTimeResult, then RequestDownloadTimesResult,
 * and it also leads to SignDownloadTimes. NormalResult sits under several result classes, and
 * WriteTimeResult sits under RequestWriteTimesResult. Classes with initializers start strings and
 * lists empty and times at construction-time DateTime.Now; the others leave strings and lists
 * null.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.Web.Core
{
    /// <summary>
    /// Base for file records: subclasses inherit the name, body, checksums and license list, and on
    /// a constructed instance every string here starts empty rather than null.
    /// </summary>
    public abstract class AbstractBinFile
    {
        /// <summary>
        /// 用戶端名稱
        /// </summary>
        public string ClientName { get; set; } = string.Empty;

        public string Body { get; set; } = string.Empty;

        /// <summary>
        /// 檔案名稱
        /// </summary>
        public string Filename { get; set; } = string.Empty;

        /// <summary>
        /// 產生時間
        /// </summary>
        public DateTime GenerateTime { get; set; } = DateTime.Now;

        public string ProductApplication { get; set; } = string.Empty;

        /// <summary>
        /// 檢查碼
        /// </summary>
        public string FileChecksum { get; set; } = string.Empty;

        /// <summary>
        /// 韌體檢查碼
        /// </summary>
        public string CodeChecksum { get; set; } = string.Empty;

        /// <summary>
        /// Cyberon語音辨識檔檢查碼
        /// </summary>
        public string CyberonVoiceRecognitionFileChecksum { get; set; } = string.Empty;

        /// <summary>
        /// Cyberon語音辨識檔歸屬客戶
        /// </summary>
        public string CyberonVoiceRecognitionFileUser { get; set; } = string.Empty;

        /// <summary>
        /// A public field rather than a property, unlike its neighbours, so code that reflects only
        /// over properties will not see it. It starts as an empty list.
        /// </summary>
        public List<string> LicenseIDs = new List<string>();
    }

    /// <summary>
    /// Derives from FileInfoEx, so a result also carries every file and count field; Success and
    /// ErrorCode are declared here because the class cannot also derive from NormalResult.
    /// </summary>
    public class DownloadTimeResult : FileInfoEx
    {
        public bool Success { get; set; }

        public string ErrorCode { get; set; } = string.Empty;
    }

    /// <summary>
    /// Each count is only stored: TotalRemainingTimes is not computed from the other values.
    /// </summary>
    public class DownloadTimesDetail
    {
        /// <summary>
        /// 可下載次數
        /// </summary>
        public int AvailableDownloadTimes { get; set; }

        /// <summary>
        /// 本次下載次數
        /// </summary>
        public int CurrentDownloadTimes { get; set; }

        /// <summary>
        /// 已下載次數
        /// </summary>
        public int AlreadyDownloadTimes { get; set; }

        /// <summary>
        /// 本次燒錄次數
        /// </summary>
        public int CurrentProgrammedTimes { get; set; }

        /// <summary>
        /// 已燒錄次數
        /// </summary>
        public int AlreadyProgrammedTimes { get; set; }

        /// <summary>
        /// 剩餘總次數
        /// </summary>
        public int TotalRemainingTimes { get; set; }

        /// <summary>
        /// Download ID
        /// </summary>
        public string DownloadTimeId { get; set; } = string.Empty;

        /// <summary>
        /// 產生時間
        /// </summary>
        public DateTime GenerateTime { get; set; } = DateTime.Now;
    }

    /// <summary>
    /// Holds the same Success and ErrorCode pair as NormalResult, declared directly; Details starts
    /// as an empty list when constructed.
    /// </summary>
    public class DownloadTimesDetailResult
    {
        public bool Success { get; set; }

        public string ErrorCode { get; set; } = string.Empty;

        public List<DownloadTimesDetail> Details { get; set; } = new List<DownloadTimesDetail>();
    }

    /// <summary>
    /// The counts are independent settable values. For example, setting AvailableDownloadTimes to
    /// 10 and AlreadyDownloadTimes to 3 leaves RemainingDownloadTimes at 0 until 7 is assigned.
    /// </summary>
    public class FileInfoEx : AbstractBinFile
    {
        /// <summary>
        /// 可下載次數
        /// </summary>
        public int AvailableDownloadTimes { get; set; }

        /// <summary>
        /// 已下載次數
        /// </summary>
        public int AlreadyDownloadTimes { get; set; }

        /// <summary>
        /// 剩餘下載次數
        /// </summary>
        public int RemainingDownloadTimes { get; set; }

        /// <summary>
        /// 已燒錄次數
        /// </summary>
        public int AlreadyProgrammedTimes { get; set; }

        /// <summary>
        /// 剩餘燒錄次數
        /// </summary>
        public int RemainingProgrammedTimes { get; set; }

        /// <summary>
        /// 剩餘總次數
        /// </summary>
        public int TotalRemainingTimes { get; set; }

        /// <summary>
        /// 檔案ID
        /// </summary>
        public string FileId { get; set; } = string.Empty;
    }

    /// <summary>
    /// DownloadTimeId has no initializer, so it is null on a new instance, unlike the empty-string
    /// default in DownloadTimesDetail.
    /// </summary>
    public class DownloadTimesSimpleDetailResult : NormalResult
    {
        /// <summary>
        /// 狀態
        /// </summary>
        public int Status { get; set; }

        /// <summary>
        /// Download ID
        /// </summary>
        public string DownloadTimeId { get; set; }

        public int RemainTimes { get; set; }
    }

    /// <summary>
    /// Shares its name with System.IO.FileInfo, so a file that imports both namespaces has to
    /// qualify it. No member is initialized, so the strings and LicenseIDs start null.
    /// </summary>
    public class FileInfo
    {
        public string FileId { get; set; }

        public string Filename { get; set; }

        public List<string> LicenseIDs;

        public DateTime UploadTime { get; set; }

        public int SetTimes { get; set; }

        public int UsedTimes { get; set; }

        public int RemainingTimes { get; set; }
    }

    public class IsWriteToOTPInfo
    {
        /// <summary>
        /// FileID
        /// </summary>
        public string FileId { get; set; }

        /// <summary>
        /// 燒錄ID
        /// </summary>
        public string WriteTimeId { get; set; }

        /// <summary>
        /// 燒錄是否完成
        /// </summary>
        public bool WriteOK { get; set; }
    }

    public class RequestWriteTimesInfo
    {
        /// <summary>
        /// FileID
        /// </summary>
        public string FileId { get; set; }

        /// <summary>
        /// 燒錄次數
        /// </summary>
        public int WriteTimes { get; set; }
    }

    /// <summary>
    /// Inherits Success, the three counts and LicenseIDs from WriteTimeResult and adds the ID.
    /// </summary>
    public class RequestWriteTimesResult : WriteTimeResult
    {
        /// <summary>
        /// 燒錄ID
        /// </summary>
        public string WriteTimeId { get; set; }
    }

    /// <summary>
    /// Every member starts null or zero; LicenseIDs is a field, as in AbstractBinFile, but without
    /// a starting list.
    /// </summary>
    public class SetWriteTimesInfo
    {
        public string ClientId { get; set; }

        public string Body { get; set; }

        public string Filename { get; set; }

        public int WriteTimes { get; set; }

        public string Checksum { get; set; }

        public List<string> LicenseIDs;
    }

    /// <summary>
    /// LicenseIDs has no initializer here, so a new result holds null rather than an empty list.
    /// </summary>
    public class WriteTimeResult
    {
        public bool Success { get; set; }

        public int SetTimes { get; set; }

        public int Usedtimes { get; set; }

        public int RemainingTimes { get; set; }

        public List<string> LicenseIDs;
    }

    /// <summary>
    /// Records starts as an empty list, so an unfilled constructed result enumerates nothing.
    /// </summary>
    public class RecordResult : NormalResult
    {
        public List<FileInfoEx> Records { get; set; } = new List<FileInfoEx>();
    }

    /// <summary>
    /// 回報下載次數
    /// </summary>
    public class ReportDownloadTimes
    {
        /// <summary>
        /// 下載ID
        /// </summary>
        public string DownloadTimeId { get; set; } = string.Empty;

        /// <summary>
        /// 是否下載成功
        /// </summary>
        public bool DownloadResult { get; set; }
    }

    /// <summary>
    /// 請求下載次數
    /// </summary>
    public class RequestDownloadTimes
    {
        /// <summary>
        /// 檔案ID
        /// </summary>
        public string FileId { get; set; } = string.Empty;

        /// <summary>
        /// 下載次數
        /// </summary>
        public int DownloadTimes { get; set; }
    }

    /// <summary>
    /// 請求下載次數結果
    /// </summary>
    public class RequestDownloadTimesResult : DownloadTimeResult
    {
        /// <summary>
        /// 下載ID
        /// </summary>
        public string DownloadTimeId { get; set; } = string.Empty;

        /// <summary>
        /// 最後歸還時間
        /// </summary>
        public DateTime LastReturnTime { get; set; } = DateTime.Now;
    }

    /// <summary>
    /// Carries the same DownloadTimeId and RemainTimes pair as DownloadTimesSimpleDetailResult, but
    /// here the ID starts empty.
    /// </summary>
    public class RequestReportTimes
    {
        public string DownloadTimeId { get; set; } = string.Empty;

        public int RemainTimes { get; set; }
    }

    /// <summary>
    /// A file record extended with an agent name, a count and a flag; it inherits the GenerateTime
    /// that is taken at construction.
    /// </summary>
    public class SignDownloadTimes : AbstractBinFile
    {
        public string AgentName { get; set; } = string.Empty;

        public int DownloadTimes { get; set; }

        public bool IsFreeSample { get; set; }
    }

    /// <summary>
    /// Holds the same Success and ErrorCode pair as NormalResult, declared directly, and FileId
    /// starts empty.
    /// </summary>
    public class SignDownloadTimesResult
    {
        public bool Success { get; set; }

        /// <summary>
        /// FileID
        /// </summary>
        public string FileId { get; set; } = string.Empty;

        public string ErrorCode { get; set; } = string.Empty;
    }

    /// <summary>
    /// Every string starts empty and both dates take the construction time, so CreateDate and
    /// UpdatePasswordDate show the moment of creation until they are assigned.
    /// </summary>
    public class User
    {
        public string UserName { get; set; } = string.Empty;

        public string Password { get; set; } = string.Empty;

        public string NewPassword { get; set; } = string.Empty;

        public bool IsEnable { get; set; }

        public int Permissions { get; set; }

        public bool IsResetPassword { get; set; }

        public string Remark { get; set; } = string.Empty;

        public string MasterUserName { get; set; } = string.Empty;

        public DateTime CreateDate { get; set; } = DateTime.Now;

        public DateTime UpdatePasswordDate { get; set; } = DateTime.Now;
    }

    /// <summary>
    /// Base for results that report only a success flag and an error code; ErrorCode starts empty
    /// rather than null.
    /// </summary>
    public class NormalResult
    {
        public bool Success { get; set; }

        public string ErrorCode { get; set; } = string.Empty;
    }

    public class UserResult : NormalResult
    {
        /// <summary>
        /// On a newly constructed UserResult, User already holds a default User rather than null.
        /// </summary>
        public User User { get; set; } = new User();
    }

    public class UsersResult : NormalResult
    {
        /// <summary>
        /// Users starts as an empty list when constructed.
        /// </summary>
        public List<User> Users { get; set; } = new List<User>();
    }
}
