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
        FILE_FORMAT_NEW
    }
}
