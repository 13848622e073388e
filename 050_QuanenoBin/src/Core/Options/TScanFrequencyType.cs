/*
 * Scan frequencies stored in thousandths of a hertz: 125000 is 125 Hz and 15625 is 15.625 Hz; 0
 * has no name.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

public enum TScanFrequencyType
{
    [Description("125 Hz")]
    Hz125000 = 125000,

    [Description("62.5 Hz")]
    Hz62500 = 62500,

    [Description("31.25 Hz")]
    Hz31250 = 31250,

    [Description("15.625 Hz")]
    Hz15625 = 15625
}
