/*
 * Chip family selector; Unknow is -1, so NY3Series is 0 and NY4Series 1.
 */
using System.ComponentModel;

namespace Quaneno.QSpeech.Core
{
    public enum ChipType
    {
        Unknow = -1,
        [Description("NY3 Series")]
        NY3Series,
        [Description("NY4 Series")]
        NY4Series
    }
}
