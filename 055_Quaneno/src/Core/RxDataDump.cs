/*
 * Normal is 0 and DumpFromPD0 is 1. DumpFromRX needs its explicit 2, because after UNKNOWN = -1 it
 * would otherwise be 0.
 */
using System.ComponentModel;

namespace Quaneno.Core
{
    public enum RxDataDump
    {
        [Description("Normal")]
        Normal,
        [Description("Dump from PD0")]
        DumpFromPD0,
        [Description("Not set")]
        UNKNOWN = -1,
        [Description("DumpFromRX")]
        DumpFromRX = 2
    }
}
