/*
 * Stored values 0 to 2 map to the displayed 3.0, 4.5 and 5.0.
 */
using System.ComponentModel;

namespace Quaneno.QFan.Wpf.NYEnum
{
    public enum VDDType
    {
        [Description( "3.0" )]
        V30 = 0,
        [Description( "4.5" )]
        V45 = 1,
        [Description( "5.0" )]
        V50 = 2,
    }
}
