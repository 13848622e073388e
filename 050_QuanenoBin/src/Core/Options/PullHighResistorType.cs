using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

/// <summary>
/// Zero is Weak, so an unset value reads as Weak.
/// </summary>
public enum PullHighResistorType
{
    [Description("Weak")]
    Weak = 0,

    [Description("Strong")]
    Strong = 1,
    // Further values that the tools use.
    Pull100KOhm = 2,
    Pull1200KOhm = 3,
}
