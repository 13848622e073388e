using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// The hex digits spell the volts. For example, 0x25 is 2.5V and 0x33 is 3.3V. The decimal
    /// value, 37 for 2.5V, is not the voltage.
    /// </summary>
    public enum Voltage
    {
        [Description("2.5V")]
        V2_5 = 0x25,
        [Description("2.7V")]
        V2_7 = 0x27,
        [Description("2.8V")]
        V2_8 = 0x28,
        [Description("3.0V")]
        V3_0 = 0x30,
        [Description("3.3V")]
        V3_3 = 0x33,
        [Description("Not set")]
        UNKNOWN = -1
    }
}
