/*
 * Four ramp speeds numbered 0 to 3 from Slowest to Fastest, so a higher value means a faster ramp.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

public enum PushPullRampUpDownSpeedType
{
    [Description("Slowest")]
    Slowest = 0,

    [Description("Slower")]
    Slower = 1,

    [Description("Faster")]
    Faster = 2,

    [Description("Fastest")]
    Fastest = 3
}
