/*
 * Four flowing effects, 0 to 3, that cover each pairing of Static or Rotary before and after the
 * slash; StaticAppearingStatic is 0 and so is the default.
 */
using System.ComponentModel;

namespace Quaneno.QFan.Wpf.NYEnum
{
    public enum FlowingEffectType
    {
        [Description( "Static && Appearing / Static" )]
        StaticAppearingStatic = 0,
        [Description( "Rotary && Appearing / Static" )]
        RotaryAppearingStatic = 1,
        [Description( "Static && Appearing / Rotary" )]
        StaticAppearingRotary = 2,
        [Description( "Rotary && Appearing / Rotary" )]
        RotaryAppearingRotary = 3,
    }
}
