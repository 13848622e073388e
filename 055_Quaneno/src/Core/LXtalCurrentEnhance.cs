using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// LXTAL_IREF.
    /// </summary>
    public enum LXtalCurrentEnhance
    {
        /// <summary>
        /// Normal.
        /// </summary>
        [Description("Normal")]
        Normal = 0,
        /// <summary>
        /// Enhance.
        /// </summary>        
        [Description("Enhance")]
        Enhance = 1,
        /// <summary>
        /// Not set.
        /// </summary>
        [Description("Not set")]
        UNKNOWN = -1,
        NORMAL = Normal,
        [Description("LARGE")]
        LARGE = 2,
        [Description("STRONG")]
        STRONG = 3,
        [Description("WEAK")]
        WEAK = 4,
        [Description("DISABLE")]
        DISABLE = 5,
        [Description("ENABLE")]
        ENABLE = 6,
        [Description("Disable")]
        Disable = 7,

        // Names the tools use: one that respells or restates a member above shares its value.
        Default = 8,
        LowEnhance = 9,
        N2T = 10
    }
}
