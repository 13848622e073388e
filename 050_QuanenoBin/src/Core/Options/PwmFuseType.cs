/*
 * Two PWM fuse settings: OnlyOption as 0 and FuseInverse as 1.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

public enum PwmFuseType
{
    [Description("Only option")]
    OnlyOption = 0,

    [Description("Fuse Inverse")]
    FuseInverse = 1
}
