/*
 * Timing choices shown in nanoseconds: values 0 to 3 set the T0 high and low times and 4 to 7 the
 * T1 times, and each pair sums to 1200 ns, e.g. 300 + 900.
 */
using System.ComponentModel;

namespace Quaneno.QFan.Wpf.NYEnum
{
    public enum LEDDataType
    {
        [Description( "T0H:300ns   T0L:900ns" )]
        T0H300L900 = 0,
        [Description( "T0H:400ns   T0L:800ns" )]
        T0H400L800 = 1,
        [Description( "T0H:500ns   T0L:700ns" )]
        T0H500L700 = 2,
        [Description( "T0H:600ns   T0L:600ns" )]
        T0H600L600 = 3,
        [Description( "T1H:600ns   T1L:600ns" )]
        T1H600L600 = 4,
        [Description( "T1H:700ns   T1L:500ns" )]
        T1H700L500 = 5,
        [Description( "T1H:800ns   T1L:400ns" )]
        T1H800L400 = 6,
        [Description( "T1H:900ns   T1L:300ns" )]
        T1H900L300 = 7,
    }
}
