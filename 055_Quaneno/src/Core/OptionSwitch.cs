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
        Undefined = UNKNOWN
    }
}
