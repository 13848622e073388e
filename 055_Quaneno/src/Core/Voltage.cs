/*
 * Voltage choices with explicit hex values and display text. V2_5 to V3_3 take 0x25 to 0x33 and
 * UNKNOWN is -1, and tool names continue from 0x34 to 0x3C. Voltage30 and Voltage33 share the
 * values of V3_0 and V3_3.
 */
using System.ComponentModel;

namespace Quaneno.Core
{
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
        UNKNOWN = -1,

        // Names the tools use: one that respells or restates a member above shares its value.
        [Description("V37")]
        V37 = 0x34,
        [Description("V39")]
        V39 = 0x35,
        [Description("V40")]
        V40 = 0x36,
        [Description("V48")]
        V48 = 0x37,
        /// <summary>
        /// V4_5 here is 0x38 (56), while VddVoltage.V4_5 is 69, so the same name gives a different
        /// integer in each type.
        /// </summary>
        [Description("V4_5")]
        V4_5 = 0x38,
        [Description("V51")]
        V51 = 0x39,
        [Description("Voltage20")]
        Voltage20 = 0x3A,
        [Description("Voltage22")]
        Voltage22 = 0x3B,
        [Description("Voltage23")]
        Voltage23 = 0x3C,
        Voltage30 = V3_0,
        Voltage33 = V3_3
    }
}
