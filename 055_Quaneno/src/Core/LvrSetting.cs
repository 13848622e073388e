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
        UNKNOWN = -1
    }
}
