using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// IR carry.
    /// </summary>
    public enum IrCarry
    {
        /// <summary>
        /// IR carry signal LOW.
        /// </summary>
        [Description("Low")]
        LOW,
        /// <summary>
        /// IR carry signal HIGH.
        /// </summary>
        [Description("High")]
        HIGH,
        /// <summary>
        /// Not set.
        /// </summary>
        [Description("Not set")]
        UNKNOWN,
        [Description("NONE")]
        NONE = 3,
        [Description("POS")]
        POS = 4,
        [Description("NEG")]
        NEG = 5
    }
}
