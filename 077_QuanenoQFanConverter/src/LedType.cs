/*
 * Eight LED timing choices. Each Description gives the high and low pulse times in ns for data bit
 * 0 or bit 1, and every pair adds up to 1200 ns.
 */
using System;
using System.ComponentModel;

namespace Quaneno.QFan.Converter {
    public enum LedType {
        [Description("T0H:300ns   T0L:900ns")]
        T0H300L900,

        [Description("T0H:400ns   T0L:800ns")]
        T0H400L800,

        [Description("T0H:500ns   T0L:700ns")]
        T0H500L700,

        [Description("T0H:600ns   T0L:600ns")]
        T0H600L600,

        [Description("T1H:600ns   T1L:600ns")]
        T1H600L600,

        [Description("T1H:700ns   T1L:500ns")]
        T1H700L500,

        [Description("T1H:800ns   T1L:400ns")]
        T1H800L400,

        [Description("T1H:900ns   T1L:300ns")]
        T1H900L300
    }
}
