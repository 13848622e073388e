/*
 * Lists volume settings. Levels 0 through 15 take codes equal to their level and carry Description
 * text, so Eight is 0x8. Values from 16 onward count up one by one, and L0 to L15 are extra names
 * for the sixteen levels.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    /// <summary>
    ///     音量
    /// </summary>
    public enum VolumeType
    {
        [Description("Mute")]
        Mute = 0x0,

        [Description("1")]
        One = 0x1,

        [Description("2")]
        Two = 0x2,

        [Description("3")]
        Three = 0x3,

        [Description("4")]
        Four = 0x4,

        [Description("5")]
        Five = 0x5,

        [Description("6")]
        Six = 0x6,

        [Description("7")]
        Seven = 0x7,

        [Description("8")]
        Eight = 0x8,

        [Description("9")]
        Nine = 0x9,

        [Description("10")]
        Ten = 0xa,

        [Description("11")]
        Eleven = 0xb,

        [Description("12")]
        Twelve = 0xc,

        [Description("13")]
        Thirteen = 0xd,

        [Description("14")]
        Fourteen = 0xe,

        [Description("15")]
        Fifteen = 0xf,
        // Further values that the tools use.
        Default5 = 16,
        /// <summary>
        /// High10 onward continue the count that Default5 starts at 16, running to 51. Their codes
        /// do not match the level or decibels in their names: High10 is 17 and _20Db is 40.
        /// </summary>
        High10 = 17,
        High11 = 18,
        High12 = 19,
        High13 = 20,
        High14 = 21,
        High15 = 22,
        High6 = 23,
        High7 = 24,
        High8 = 25,
        High9 = 26,
        Keep = 27,
        Low = 28,
        Low1 = 29,
        Low2 = 30,
        Low3 = 31,
        Low4 = 32,
        Select = 33,
        V1p45dB = 34,
        V7p28dB = 35,
        _0Db = 36,
        _100Db = 37,
        _120Db = 38,
        _15Db = 39,
        _20Db = 40,
        _25Db = 41,
        _30Db = 42,
        _35Db = 43,
        _40Db = 44,
        _45Db = 45,
        _50Db = 46,
        _55Db = 47,
        _60Db = 48,
        _70Db = 49,
        _80Db = 50,
        _Neg15Db = 51,
        // Other names of the values above.
        L0 = Mute,
        /// <summary>
        /// L1 to L15 resolve to the same codes as One to Fifteen, so L10 equals Ten, 0xa.
        /// </summary>
        L1 = One,
        L10 = Ten,
        L11 = Eleven,
        L12 = Twelve,
        L13 = Thirteen,
        L14 = Fourteen,
        L15 = Fifteen,
        L2 = Two,
        L3 = Three,
        L4 = Four,
        L5 = Five,
        L6 = Six,
        L7 = Seven,
        L8 = Eight,
        L9 = Nine,
    }
}
