/*
 * The four described settings take 0 to 3, and the rest follow implicitly from NONE at 4 through
 * ThreeQuarterStatic at 14, so reordering any member changes the values after it.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum FlashDynamicType
    {
        [Description("1/2 Sink")]
        Sink_1_2,
        [Description("1/2 Drive")]
        Drive_1_2,
        [Description("3/4 Sink")]
        Sink_3_4,
        [Description("3/4 Drive")]
        Drive_3_4,
        // Further values that the tools use.
        NONE,
        Normal,
        OneHalfDynamic,
        OneHalfStatic,
        Static,
        T16,
        T32,
        T64,
        T8,
        ThreeQuarterDynamic,
        ThreeQuarterStatic,
    }
}
