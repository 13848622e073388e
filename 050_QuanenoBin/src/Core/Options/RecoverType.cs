using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

/// <summary>
/// Zero is Normal, so an unset value reads as Normal.
/// </summary>
public enum RecoverType
{
    [Description("Normal")]
    Normal = 0,

    [Description("Recover")]
    Recover = 1,
    // Further values that the tools use.
    Hight = 2,
    IN = 3,
    LowToHiggh = 4,
    OUT = 5,
    On = 6,
}
