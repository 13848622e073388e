using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

/// <summary>
/// Zero is Normal, so an unset value reads as Normal.
/// </summary>
public enum PlaySpeedFastType
{
    [Description("Normal")]
    Normal = 0,

    [Description("Fast")]
    Fast = 1,
    // Further values that the tools use.
    OFF = 2,
}
