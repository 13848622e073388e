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
        UNKNOWN = -1
    }
}
