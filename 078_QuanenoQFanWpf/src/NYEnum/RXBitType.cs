/*
 * Values equal their bit counts; None is -1 and has no Description.
 */
using System.ComponentModel;

namespace Quaneno.QFan.Wpf.NYEnum
{
    public enum RXBitType
    {
        None = -1,
        [Description( "4" )]
        BIT4 = 4,
        [Description( "8" )]
        BIT8 = 8,
        [Description( "12" )]
        BIT12 = 12,
    }
}
