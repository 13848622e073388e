using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    /// <summary>
    ///     音量
    /// </summary>
    public enum VolumeType
    {
        /// <summary>
        /// Volume is a four-bit level: Mute is 0 and the highest level is 15 (0xf). Each
        /// Description is the decimal level number, so 0xa shows as "10".
        /// </summary>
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
        Fifteen = 0xf
    }
}
