using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// LVR setting. 
    /// </summary>
    public enum LvrSetting
    {
        /// <summary>
        /// Always on LVR setting.
        /// </summary>
        [Description("Always On")]
        AlwaysOn = 0,
        /// <summary>
        /// Control LVR setting by register.
        /// </summary>
        [Description("Register Control")]
        RegisterControl = 1,
        /// <summary>
        /// Not set.
        /// </summary>
        [Description("Not set")]
        UNKNOWN = -1,

        // Names the tools use: one that respells or restates a member above shares its value.
        /// <summary>Disable</summary>
        [Description("Disable")]
        Disable = 2
    }
}
