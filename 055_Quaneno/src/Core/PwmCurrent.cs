/*
 * PWM current levels. NORMAL, LARGE and ULTRA take 0 to 2, and UNKNOWN is -1. SMALL and HIGH take
 * 3 and 4, and the tool names run from 5 to 25 or share an earlier value.
 */
using System.ComponentModel;

namespace Quaneno.Core
{
    public enum PwmCurrent
    {
        [Description("Normal")]
        NORMAL,
        [Description("Large")]
        LARGE,
        [Description("Ultra")]
        ULTRA,
        [Description("Not set")]
        UNKNOWN = -1,
        /// <summary>
        /// The explicit 3 is needed here: after UNKNOWN = -1, a member with no initializer would
        /// get 0 and collide with NORMAL.
        /// </summary>
        [Description("SMALL")]
        SMALL = 3,
        [Description("HIGH")]
        HIGH = 4,

        // Names the tools use: one that respells or restates a member above shares its value.
        [Description("Base")]
        Base = 5,
        [Description("C_9_8mA")]
        C_9_8mA = 6,
        [Description("Current0d75mA")]
        Current0d75mA = 7,
        [Description("Current1mA")]
        Current1mA = 8,
        [Description("Current2mA")]
        Current2mA = 9,
        [Description("HalfCurrent")]
        HalfCurrent = 10,
        High = HIGH,
        [Description("HighCurrent")]
        HighCurrent = 11,
        Large = LARGE,
        [Description("Low")]
        Low = 12,
        [Description("Ma")]
        Ma = 13,
        [Description("NONE")]
        NONE = 14,
        None = NONE,
        Normal = NORMAL,
        /// <summary>
        /// NormalCurrent (15), HighCurrent (11) and ULTRA_LARGE (19) are separate from NORMAL (0),
        /// HIGH (4) and ULTRA (2). Only same-word aliases such as Normal, High and Ultra share
        /// those values.
        /// </summary>
        [Description("NormalCurrent")]
        NormalCurrent = 15,
        [Description("PwmCurrent0")]
        PwmCurrent0 = 16,
        [Description("PwmCurrent1")]
        PwmCurrent1 = 17,
        [Description("QuarterTime")]
        QuarterTime = 18,
        Small = SMALL,
        [Description("ULTRA_LARGE")]
        ULTRA_LARGE = 19,
        [Description("Ua")]
        Ua = 20,
        Ultra = ULTRA,
        [Description("Undefined")]
        Undefined = 21,
        [Description("Unspecified")]
        Unspecified = 22,
        [Description("_15")]
        _15 = 23,
        [Description("_30")]
        _30 = 24,
        [Description("_45")]
        _45 = 25
    }
}
