/*
 * Lists IR carry settings, most of which have a Description label for display. LOW, HIGH and
 * UNKNOWN take the implicit values 0, 1 and 2, so UNKNOWN here is 2 rather than the -1 used in
 * IrFreq. The members after them are numbered explicitly from 3 to 32.
 */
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
        /// <summary>
        /// A member inserted directly after UNKNOWN without a number would take the value 3 and
        /// silently become an alias of NONE.
        /// </summary>
        [Description("NONE")]
        NONE = 3,
        [Description("POS")]
        POS = 4,
        [Description("NEG")]
        NEG = 5,

        // Names the tools use: one that respells or restates a member above shares its value.
        [Description("ACTIVE_HI")]
        ACTIVE_HI = 6,
        [Description("ACTIVE_LO")]
        ACTIVE_LO = 7,
        [Description("Carrier38K")]
        Carrier38K = 8,
        [Description("Carrier40K")]
        Carrier40K = 9,
        [Description("Close")]
        Close = 10,
        [Description("Default")]
        Default = 11,
        [Description("Disable")]
        Disable = 12,
        [Description("Enable")]
        Enable = 13,
        [Description("FULLWAVE")]
        FULLWAVE = 14,
        [Description("Fixed")]
        Fixed = 15,
        [Description("Frac3")]
        Frac3 = 16,
        [Description("HalfDuty")]
        HalfDuty = 17,
        /// <summary>
        /// High, Low and Unknown repeat HIGH, LOW and UNKNOWN (1, 0 and 2) and have no Description,
        /// so a label read through these names' own fields is absent.
        /// </summary>
        High = HIGH,
        [Description("Ir")]
        Ir = 18,
        [Description("IrCarryUndef")]
        IrCarryUndef = 19,
        Low = LOW,
        [Description("Negative")]
        Negative = 20,
        [Description("Normal")]
        Normal = 21,
        [Description("Open")]
        Open = 22,
        [Description("Positive")]
        Positive = 23,
        [Description("QMHz")]
        QMHz = 24,
        Unknown = UNKNOWN,
        [Description("Value1")]
        Value1 = 25,
        [Description("With40KHzCarry")]
        With40KHzCarry = 26,
        [Description("X1_4")]
        X1_4 = 27,
        [Description("_38_0KHz")]
        _38_0KHz = 28,
        [Description("_7_00_KHz")]
        _7_00_KHz = 29,
        [Description("disable_38khz")]
        disable_38khz = 30,
        [Description("enable_38khz")]
        enable_38khz = 31,
        [Description("t25")]
        t25 = 32
    }
}
