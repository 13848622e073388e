using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// Key scan frequency.
    /// </summary>
    public enum KeyScanFreq
    {
        /// <summary>
        /// 125 Hz.
        /// </summary>
        [Description("125 Hz")]
        FREQ_125 = 0,
        /// <summary>
        /// 62.5 Hz.
        /// </summary>
        [Description("62.5 Hz")]
        FREQ_62_5 = 1,
        /// <summary>
        /// 31.25 Hz.
        /// </summary>
        [Description("31.25 Hz")]
        FREQ_31_25 = 2,
        /// <summary>
        /// 15.625 Hz.
        /// </summary>
        [Description("15.625 Hz")]
        FREQ_15_625 = 3,
        /// <summary>
        /// Not set.
        /// </summary>
        [Description("Not set")]
        UNKNOWN = -1
    }
}
