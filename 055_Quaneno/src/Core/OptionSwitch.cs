using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// Defines the OptionSwitch type.
    /// </summary>
    public enum OptionSwitch
    {
        /// <summary>
        /// The enable
        /// </summary>
        [Description("Enable")]
        ENABLE = 1,
        /// <summary>
        /// The disable
        /// </summary>
        [Description("Disable")]
        DISABLE = 0,
        /// <summary>
        /// The unknown
        /// </summary>
        [Description("Not set")]
        UNKNOWN = -1,
        On = ENABLE,
        Off = DISABLE,
        Undefined = UNKNOWN,

        // Names the tools use: one that respells or restates a member above shares its value.
        DDisable = 2,
        DEnable = 3,
        Disable = DISABLE,
        Disabled = DISABLE,
        Enable = ENABLE,
        Enabled = ENABLE,
        Normal = 4,
        OFF = Off,
        ON = On,
        Switch = 5,
        SwitchOn = 6,
        YES = ENABLE,
        Yes = YES,
        active = 8,
        b10 = 9
    }
}
