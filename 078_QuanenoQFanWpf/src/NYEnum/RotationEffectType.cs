/*
 * Five effects, 0 to 4: the first four pair Rotary or Static with disappearing or appearing, and
 * Rotary alone is 4.
 */
using System.ComponentModel;

namespace Quaneno.QFan.Wpf.NYEnum
{
    public enum RotationEffectType
    {
        [Description( "Rotary && Disappearing" )]
        RotaryDisppearing = 0,
        [Description( "Rotary && Appearing" )]
        RotaryAppearing = 1,
        [Description( "Static && Disappearing" )]
        StaticDisppearing = 2,
        [Description( "Static && Appearing" )]
        StaticAppearing = 3,
        [Description( "Rotary" )]
        Rotary = 4,
    }
}
