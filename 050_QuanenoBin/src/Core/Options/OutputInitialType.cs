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
    Low = 1
}
