/*
 * Action kinds set on each ActionItem, numbered 0 to 5; CircleStepping's Description is "Circle
 * Stepping", with a space.
 */
using System.ComponentModel;

namespace Quaneno.QFan.Wpf.NYEnum
{
    public enum ActionType
    {
        [Description( "Static" )]
        Static = 0,
        [Description( "Twinkle" )]
        Twinkle = 1,
        [Description( "Rotational" )]
        Rotational = 2,
        [Description( "Flowing" )]
        Flowing = 3,
        [Description( "Circle Stepping" )]
        CircleStepping = 4,
        [Description("Delay")]
        Delay = 5,
    }
}
