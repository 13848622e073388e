using System.ComponentModel;

namespace Quaneno.Core.Files
{
    /// <summary>
    /// Error code when file format is invalid.
    /// </summary>
    public enum FileFormatErrorCode
    {
        /// <summary>
        /// The file is old format.
        /// </summary>
        [Description("Incompatible file format error: The file is saved in the old format that is no longer supported. " +
            "Please convert to the new format.")]
        FILE_FORMAT_OLD,
        /// <summary>
        /// The file is new format.
        /// </summary>
        [Description("Incompatible file format error: The file is saved in the new format and is not supported by this version of software. " +
            "Please download and install the newer version.")]
        FILE_FORMAT_NEW,

        // Names the tools use: one that respells or restates a member above shares its value.
        /// <summary>FEW_VERSION</summary>
        [Description("FEW_VERSION")]
        FEW_VERSION = 2,
        /// <summary>FileFormatNewer</summary>
        [Description("FileFormatNewer")]
        FileFormatNewer = 3,
        /// <summary>FileFormatOlder</summary>
        [Description("FileFormatOlder")]
        FileFormatOlder = 4,
        /// <summary>FileVersionNewer</summary>
        [Description("FileVersionNewer")]
        FileVersionNewer = 5,
        /// <summary>FileVersionOld</summary>
        [Description("FileVersionOld")]
        FileVersionOld = 6,
        /// <summary>FmtFaultBigVersion</summary>
        [Description("FmtFaultBigVersion")]
        FmtFaultBigVersion = 7,
        /// <summary>FmtFaultSmallVersion</summary>
        [Description("FmtFaultSmallVersion")]
        FmtFaultSmallVersion = 8,
        /// <summary>NEW</summary>
        [Description("NEW")]
        NEW = 9,
        /// <summary>NeewVersion</summary>
        [Description("NeewVersion")]
        NeewVersion = 10,
        /// <summary>NewAppNeeded</summary>
        [Description("NewAppNeeded")]
        NewAppNeeded = 11,
        /// <summary>NewFileNeeded</summary>
        [Description("NewFileNeeded")]
        NewFileNeeded = 12,
        /// <summary>NewVersionRequired</summary>
        [Description("NewVersionRequired")]
        NewVersionRequired = 13,
        /// <summary>NewerVersion</summary>
        [Description("NewerVersion")]
        NewerVersion = 14,
        /// <summary>OLD</summary>
        [Description("OLD")]
        OLD = 15,
        /// <summary>OldVersion</summary>
        [Description("OldVersion")]
        OldVersion = 16,
        /// <summary>START_NOT_FOUND</summary>
        [Description("START_NOT_FOUND")]
        START_NOT_FOUND = 17,
        /// <summary>SourceTooNew</summary>
        [Description("SourceTooNew")]
        SourceTooNew = 18,
        /// <summary>SourceTooOld</summary>
        [Description("SourceTooOld")]
        SourceTooOld = 19,
        /// <summary>TOO_MANY_VERSION</summary>
        [Description("TOO_MANY_VERSION")]
        TOO_MANY_VERSION = 20,
        /// <summary>TooNew</summary>
        [Description("TooNew")]
        TooNew = 21,
        /// <summary>TooNewFileFormat</summary>
        [Description("TooNewFileFormat")]
        TooNewFileFormat = 22,
        /// <summary>TooOld</summary>
        [Description("TooOld")]
        TooOld = 23,
        /// <summary>TooOldFileFormat</summary>
        [Description("TooOldFileFormat")]
        TooOldFileFormat = 24,
        /// <summary>UpdateRequired</summary>
        [Description("UpdateRequired")]
        UpdateRequired = 25,
        /// <summary>VERSION_CONTEMPORARY_ERROR</summary>
        [Description("VERSION_CONTEMPORARY_ERROR")]
        VERSION_CONTEMPORARY_ERROR = 26,
        /// <summary>VERSION_OLD_ERROR</summary>
        [Description("VERSION_OLD_ERROR")]
        VERSION_OLD_ERROR = 27,
        /// <summary>VersionNewer</summary>
        [Description("VersionNewer")]
        VersionNewer = 28,
        /// <summary>VersionOlder</summary>
        [Description("VersionOlder")]
        VersionOlder = 29,
        /// <summary>VersionTooHigh</summary>
        [Description("VersionTooHigh")]
        VersionTooHigh = 30,
        /// <summary>VersionTooLow</summary>
        [Description("VersionTooLow")]
        VersionTooLow = 31
    }
}
