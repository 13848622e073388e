using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// Voltage level of port—push button or toggle button.
    /// </summary>
    public enum InputVoltageLevel
    {
        /// <summary>
        /// 0.5/0.2VDD
        /// </summary>
        [Description("0.5/0.2VDD")]
        TTL = 0,
        /// <summary>
        /// 0.7/0.3VDD
        /// </summary>
        [Description("0.7/0.3VDD")]
        CMOS = 1,
        /// <summary>
        /// Not set.
        /// </summary>
        [Description("Not set")]
        UNKNOWN = -1,
        [Description("Schmitt")]
        Schmitt = 2,

        // Names the tools use: one that respells or restates a member above shares its value.
        [Description("V5_0")]
        V5_0 = 3,
        [Description("VIH5_VIL2")]
        VIH5_VIL2 = 4,
        [Description("VIH7_VIL3")]
        VIH7_VIL3 = 5
    }
}
