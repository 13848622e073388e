/*
 * Lists the chip families used as option keys. Unknow is -1 and has no Description, and the other
 * members count up from NY2 = 0 to NX1 = 7.
 */
using System.ComponentModel;

namespace Quaneno.VoiceEncoder.Core
{
    public enum ChipSeries
    {
        Unknow = -1,

        [Description("NY2 Series")]
        NY2,
        [Description("NY3 Series")]
        NY3,

        [Description("NY4 Series")]
        NY4,

        [Description("NY5 Series")]
        NY5,

        [Description("NY5+ Series")]
        IxbeZo,

        [Description("NY6 Series")]
        NY6,

        [Description("VALRATRA Series")]
        VALRATRA,

        [Description("NX1 Series")]
        NX1,
    }
}
