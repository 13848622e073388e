using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// LVD voltage. 
    /// </summary>
    public enum LvdVoltage
    {
        /// <summary>
        /// 2.3V.
        /// </summary>
        [Description("2.3V")]
        V23 = 0,
        /// <summary>
        /// 2.4V.
        /// </summary>
        [Description("2.4V")]
        V24 = 1,
        /// <summary>
        /// Not set.
        /// </summary>
        [Description("Not set")]
        UNKNOWN = -1
    }
}
