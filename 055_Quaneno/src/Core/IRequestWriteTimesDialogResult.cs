/*
 * Exposes the result of a write-times request: a success flag, an error message, remaining times,
 * and the file and license IDs. DownloadTimeId, ReportServerError, SetWriteTimes, LastReturnTime
 * and the three LastRecallWritingTime values can be set; the other properties are read-only.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.Core {
    public interface IRequestWriteTimesDialogResult
    {
        bool Success { get; }
        string DownloadTimeId { get; set; }
        bool ReportServerError { get; set; }
        string ErrorMessage { get; }
        int RemainingDownloadTimes { get; }
        string FileId { get; }
        List<string> LicenseIDs { get; }
        int SetWriteTimes { get; set; }
        DateTime LastReturnTime { get; set; }
        bool LicenseExpiredDate { get; }
        bool DownloadTimeIdIsReported { get; }
        int LastRecallWritingTimeStatus { get; set; }
        string LastRecallWritingTimeDownloadTimeId { get; set; }
        int LastRecallWritingTimeRemainTimes { get; set; }
    }
}
