/*
 * Time-base choices with display text, each with an explicit integer so that inserting a member
 * moves no other. The integer is not the duration shown: (int)TimeBase.Ms288 is 0x28800, which is
 * 165888. UNKNOWN is -1, and the tool names start at 0x400001.
 */
using System.ComponentModel;

namespace Quaneno.Core
{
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
        /// The Us members take the small values 1, 2, 4 and 8, below every Ms member. Even Ms0_14
        /// is 0x14, which is 20.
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
        UNKNOWN = -1,

        // Names the tools use: one that respells or restates a member above shares its value.
        [Description("Base_100")]
        Base_100 = 0x400001,
        [Description("Base_1024")]
        Base_1024 = 0x400002,
        /// <summary>
        /// FourMillisecond shares Ms4's 0x400, and TimeBase_1ms shares Ms1's 0x100. Neither alias
        /// carries a Description of its own.
        /// </summary>
        FourMillisecond = Ms4,
        [Description("HalfClock_150us_ms")]
        HalfClock_150us_ms = 0x400003,
        [Description("MS1024")]
        MS1024 = 0x400004,
        [Description("MS2048")]
        MS2048 = 0x400005,
        [Description("MS4096")]
        MS4096 = 0x400006,
        [Description("Ms393d22")]
        Ms393d22 = 0x400007,
        [Description("Ms5d5")]
        Ms5d5 = 0x400008,
        [Description("Ms70d2")]
        Ms70d2 = 0x400009,
        [Description("OneHundredTwentyEightMillisecond")]
        OneHundredTwentyEightMillisecond = 0x40000A,
        [Description("SixteenMillisecond")]
        SixteenMillisecond = 0x40000B,
        [Description("ThreeMillisecond")]
        ThreeMillisecond = 0x40000C,
        [Description("TimeBase1")]
        TimeBase1 = 0x40000D,
        [Description("TimeBase2")]
        TimeBase2 = 0x40000E,
        [Description("TimeBase4")]
        TimeBase4 = 0x40000F,
        [Description("TimeBase8")]
        TimeBase8 = 0x400010,
        [Description("TimeBase_0_08s")]
        TimeBase_0_08s = 0x400011,
        [Description("TimeBase_0_25ms")]
        TimeBase_0_25ms = 0x400012,
        TimeBase_1ms = Ms1,
        [Description("TimeBase_1s")]
        TimeBase_1s = 0x400013,
        [Description("TwoClock_1_106ms")]
        TwoClock_1_106ms = 0x400014,
        [Description("Tick")]
        Tick = 0x400015
    }
}
