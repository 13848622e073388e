using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    /// <summary>
    ///     V電源來源類型
    /// </summary>
    public enum VlcdSourceType
    {
        /// <summary>
        /// Values start at 0x2; no member has 0x0 or 0x1, so a default-initialized field holds no
        /// named source.
        /// </summary>
        [Description("Charge Pump")]
        ChargePump = 0x2,

        [Description("R-Bias")]
        RBias = 0x3,
        // Further values that the tools use.
        VddEnabled = 4,
    }
}
