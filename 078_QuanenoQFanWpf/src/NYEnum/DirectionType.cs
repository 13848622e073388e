/*
 * Two directions; Clockwise is 0 and so is the default value.
 */
using System.ComponentModel;

namespace Quaneno.QFan.Wpf.NYEnum
{
    public enum DirectionType
    {
        [Description( "Clockwise" )]
        Clockwise = 0,
        [Description( "Counterclockwise" )]
        Counterclockwise = 1,
    }
}
