/*
 * Cloneable record of writing counts and ids: bin file and download time ids, each paired with a
 * Has flag, license and sample flags, server license ids, and a CP download log whose text alone
 * is settable.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.USBClassLibrary
{
    public interface IWritingTimes : ICloneable
    {
        bool HasBinFileId { get; }
        string BinFileId { get; }

        bool HasDownloadTimeId { get; }
        string DownloadTimeId { get; }

        int WritingTimes { get; }

        bool IsLicense { get; }

        List<string> ServerLicenseId { get; }

        bool IsCpDownloadId { get; }

        bool IsFreeSample { get; }

        bool WriteTimesInvalid { get; }

        int CpDownloadLogSize { get; }

        string CpDownloadLogText { get; set; }
    }
}
