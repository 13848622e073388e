/*
 * Supply voltage choices with display text, each given an explicit integer. The first four take
 * the spread values 21, 48, 69 and 80, and later members continue from 81 to 103. The integer
 * therefore does not equal the volts shown: (int)VddVoltage.V5_0 is 80. UNKNOWN is -1.
 */
using System.ComponentModel;

namespace Quaneno.Core
{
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
        /// <summary>
        /// V3_3 is 82 here, but Voltage.V3_3 is 0x33 (51), while V3_0 is 48 in both types. An
        /// integer cast between the two types keeps V3_0 but turns V3_3 into a value with no name.
        /// </summary>
        [Description("3.3V")]
        V3_3 = 82,
        [Description("4.8V")]
        V4_8 = 83,
        [Description("6.9V")]
        V6_9 = 84,

        // Names the tools use: one that respells or restates a member above shares its value.
        [Description("Default")]
        Default = 85,
        /// <summary>
        /// FiveVolts, Vdd5_0v and _5V all share 80 with V5_0, and ThreePointThreeVolts shares 82
        /// with V3_3. None of these aliases has a Description of its own.
        /// </summary>
        FiveVolts = V5_0,
        [Description("HighVdd")]
        HighVdd = 86,
        [Description("LowVdd")]
        LowVdd = 87,
        [Description("None")]
        None = 88,
        [Description("OneHalfLine")]
        OneHalfLine = 89,
        [Description("OneLine")]
        OneLine = 90,
        ThreePointThreeVolts = V3_3,
        [Description("TwoV5to4V0")]
        TwoV5to4V0 = 91,
        [Description("Undefined")]
        Undefined = 92,
        Unknown = UNKNOWN,
        [Description("Unspecified")]
        Unspecified = 93,
        [Description("V25")]
        V25 = 94,
        [Description("V2_4")]
        V2_4 = 95,
        [Description("V3_5")]
        V3_5 = 96,
        [Description("V4_2")]
        V4_2 = 97,
        V4p8 = V4_8,
        [Description("VDD30ON15_200")]
        VDD30ON15_200 = 98,
        [Description("VDD45ON18_200")]
        VDD45ON18_200 = 99,
        Vdd25 = V25,
        [Description("Vdd36")]
        Vdd36 = 100,
        Vdd3_0v = V3_0,
        Vdd45 = V4_5,
        Vdd48 = V4_8,
        Vdd5_0v = V5_0,
        [Description("VddUndef")]
        VddUndef = 101,
        _3V = V3_0,
        [Description("_3_0VCon")]
        _3_0VCon = 102,
        [Description("_4_5VCon")]
        _4_5VCon = 103,
        _5V = V5_0,
        v30 = V3_0
    }
}
