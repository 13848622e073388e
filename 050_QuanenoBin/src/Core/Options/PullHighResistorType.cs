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
    Strong = 1
}
