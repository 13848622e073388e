/*
 * Capacitance settings stored in tenths of a picofarad, so PF125 is 0x7D, which is 125 and is
 * shown as 12.5 pF; Disabled is 0 and is therefore also the default value.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum Capacitance
    {
        [Description("Disable")]
        Disabled = 0x00,
        [Description("6.0 pF")]
        PF60 = 0x3C,
        [Description("7.0 pF")]
        PF70 = 0x46,
        [Description("8.0 pF")]
        PF80 = 0x50,
        [Description("9.0 pF")]
        PF90 = 0x5A,
        [Description("10.0 pF")]
        PF100 = 0x64,
        [Description("11.0 pF")]
        PF110 = 0x6E,
        [Description("12.5 pF")]
        PF125 = 0x7D,
    }
}
