using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// LVR control in HALT mode.
    /// </summary>
    public enum LvrControlInHaltMode
    {
        /// <summary>
        /// LVR setting.
        /// </summary>
        [Description("LVR Setting")]
        LvrSetting = 0,
        /// <summary>
        /// Auto off.
        /// </summary>
        [Description("Auto Off")]
        AutoOff = 1,
        /// <summary>
        /// Not set.
        /// </summary>
        [Description("Not set")]
        UNKNOWN = -1
    }
}
