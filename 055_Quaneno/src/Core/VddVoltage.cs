using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// The values 21, 48, 69 and 80 are explicit and are not the voltages. Keep them exactly as
    /// declared.
    /// </summary>
    public enum VddVoltage
    {
        [Description("1.5V")]
        V1_5 = 21,
        [Description("3.0V")]
        V3_0 = 48,
        [Description("4.5V")]
        V4_5 = 69,
        [Description("5.0V")]
        V5_0 = 80,
        [Description("Not set")]
        UNKNOWN = -1,
        [Description("2.1V")]
        V2_1 = 81,
        [Description("3.3V")]
        V3_3 = 82,
        [Description("4.8V")]
        V4_8 = 83,
        [Description("6.9V")]
        V6_9 = 84
    }
}
