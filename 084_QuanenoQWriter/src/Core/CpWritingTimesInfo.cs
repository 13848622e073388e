/*
 * Immutable record of one download's id, its writing-times count and log text; the internal
 * parameterless constructor leaves all three at null or zero.
 */
using System;

namespace Quaneno.QWriter.Core;

public class CpWritingTimesInfo
{
    internal CpWritingTimesInfo ( )
    {
    }

    public CpWritingTimesInfo ( String downloadId , Int32 downloadTimes , String downloadLogText )
    {
        DownloadId = downloadId;
        DownloadTimes = downloadTimes;
        DownloadLogText = downloadLogText;
    }

    public String DownloadId { get; }

    public Int32 DownloadTimes { get; }

    public String DownloadLogText { get; }
}
