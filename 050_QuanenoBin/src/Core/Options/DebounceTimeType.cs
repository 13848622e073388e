/*
 * Each value is the frame count, so S6 is 6 for 6 frames; no member holds 0, 3 or 5.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum DebounceTimeType
    {
        [Description("1 frame")]
        S1 = 1,
        [Description("2 frames")]
        S2 = 2,
        [Description("4 frames")]
        S4 = 4,
        [Description("6 frames")]
        S6 = 6,
    }
}
