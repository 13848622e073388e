using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// The millisecond values read the label's hundredths of a millisecond as hex digits. For
    /// example, 288 ms is 28800 hundredths, stored as 0x28800. The numeric value is therefore not a
    /// duration.
    /// </summary>
    public enum TimeBase
    {
        [Description("288 ms")]
        Ms288 = 0x28800,
        [Description("72 ms")]
        Ms72 = 0x7200,
        [Description("4.5 ms")]
        Ms4_5 = 0x450,
        [Description("18 ms")]
        Ms18 = 0x1800,
        [Description("0.14 ms")]
        Ms0_14 = 0x14,
        [Description("250 ms")]
        Ms250 = 0x25000,
        [Description("60 ms")]
        Ms60 = 0x6000,
        [Description("3.5 ms")]
        Ms3_5 = 0x350,
        [Description("15 ms")]
        Ms15 = 0x1500,
        [Description("1 ms")]
        Ms1 = 0x100,
        [Description("4 ms")]
        Ms4 = 0x400,
        [Description("500 ms")]
        Ms500 = 0x50000,
        /// <summary>
        /// 4 s is 4000 ms, which is 400000 hundredths, stored as 0x400000.
        /// </summary>
        [Description("4 s")]
        S4 = 0x400000,
        [Description("28 ms")]
        Ms28 = 0x2800,
        [Description("56 ms")]
        Ms56 = 0x5600,
        [Description("112 ms")]
        Ms112 = 0x11200,
        [Description("225 ms")]
        Ms225 = 0x22500,

        /// <summary>
        /// The microsecond entries are plain 1, 2, 4 and 8 and do not follow the hex-digit pattern
        /// above.
        /// </summary>
        [Description("0.001 ms")]
        Us1 = 1,
        [Description("0.002 ms")]
        Us2 = 2,
        [Description("0.004 ms")]
        Us4 = 4,
        [Description("0.008 ms")]
        Us8 = 8,

        [Description("Not set")]
        UNKNOWN = -1
    }
}
