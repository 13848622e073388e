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
        UNKNOWN = -1,
        [Description("AlwaysOn")]
        AlwaysOn = 2,
        [Description("AutoOn")]
        AutoOn = 3,
        [Description("NoAffect")]
        NoAffect = 4,

        // Names the tools use: one that respells or restates a member above shares its value.
        [Description("NotControl")]
        NotControl = 5,
        [Description("RegisterControl")]
        RegisterControl = 6
    }
}
