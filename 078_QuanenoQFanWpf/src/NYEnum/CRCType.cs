/*
 * Each value equals the bit count in its Description; None is 0 and shows "No".
 */
using System.ComponentModel;

namespace Quaneno.QFan.Wpf.NYEnum
{
    public enum CRCType
    {
        [Description( "No" )]
        None = 0,
        [Description( "2" )]
        BIT2 = 2,
        [Description( "4" )]
        BIT4 = 4,
        [Description( "8" )]
        BIT8 = 8,
    }
}
