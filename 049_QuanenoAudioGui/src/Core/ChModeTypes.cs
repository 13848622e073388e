/*
 * Channel-mode choices whose Description is the number shown to the user. The numeric values are
 * declaration positions, not that number: ChMode0 to ChMode16 equal 0 to 16, but ChMode20 is 17,
 * ChMode24 is 18, ChMode28 is 19 and ChMode32 is 20. Casting to int therefore does not give the
 * mode number.
 */
using System.ComponentModel;

namespace Quaneno.Audio.Gui.Core
{
    public enum ChModeTypes
    {
        [Description("0")]
        ChMode0,
        [Description("1")]
        ChMode1,
        [Description("2")]
        ChMode2,
        [Description("3")]
        ChMode3,
        [Description("4")]
        ChMode4,
        [Description("5")]
        ChMode5,
        [Description("6")]
        ChMode6,
        [Description("7")]
        ChMode7,
        [Description("8")]
        ChMode8,
        [Description("9")]
        ChMode9,
        [Description("10")]
        ChMode10,
        [Description("11")]
        ChMode11,
        [Description("12")]
        ChMode12,
        [Description("13")]
        ChMode13,
        [Description("14")]
        ChMode14,
        [Description("15")]
        ChMode15,
        [Description("16")]
        ChMode16,
        [Description("20")]
        ChMode20,
        [Description("24")]
        ChMode24,
        [Description("28")]
        ChMode28,
        [Description("32")]
        ChMode32,
    }
}
