using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

/// <summary>
/// High is 0, so an unset value reads as High rather than Low.
/// </summary>
public enum OutputInitialType
{
    [Description("High")]
    High = 0,

    [Description("Low")]
    Low = 1,
    // Further values that the tools use.
    H = 2,
    High_Z = 3,
    L = 4,
    Negative = 5,
    Positive = 6,
    // Other names of the values above.
    _0 = High,
}
