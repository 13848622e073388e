/*
 * Lists the table columns, each tagged with display text through DescriptionAttribute. The text is
 * not unique, so it can't be used to look a column up.
 */
using System.ComponentModel;

namespace Quaneno.OTP_Writing_Times.Core;

public enum ColumnType
{
    [Description("Part No")]
    PartNo,

    /// <summary>
    /// nameof makes the text "Filename", the member's own name.
    /// </summary>
    [Description(nameof(Filename))]
    Filename,

    [Description("Code Checksum")]
    CodeChecksum,

    /// <summary>
    /// QueryCreateDate and AccountCreateDate share the text "Create Date", so only the enum value
    /// tells them apart.
    /// </summary>
    [Description("Create Date")]
    QueryCreateDate,

    [Description("Application")]
    ProductApplication,

    [Description("Available Download Times")]
    AvailableDownloadTimes,

    [Description("Already Download Times")]
    AlreadyDownloadTimes,

    [Description("Remaining Download Times")]
    RemainingDownloadTimes,

    [Description("Already Programmed Times")]
    AlreadyProgrammedTimes,

    [Description("Remaining Programmed Times")]
    RemainingProgrammedTimes,

    [Description("Total Remaining Times")]
    TotalRemainingTimes,

    [Description("Cyberon VR")]
    CyberonVR,

    /// <summary>
    /// The text is just "ID" while the member is DownloadID.
    /// </summary>
    [Description("ID")]
    DownloadID,

    /// <summary>
    /// One column covers both the download time and the remove time.
    /// </summary>
    [Description("Download Time / Remove Time")]
    DownloadTime,

    [Description("Current Download Times")]
    CurrentDownloadTimes,

    [Description("Current Programmed Times")]
    CurrentProgrammedTimes,

    [Description("Client")]
    Client,

    [Description("Remark")]
    Remark,

    [Description("Create Date")]
    AccountCreateDate,

    [Description("Reset Password")]
    ResetPassword,

    [Description("Create Client")]
    CreateClient,

    [Description("Enable")]
    AccountEnable,
}
