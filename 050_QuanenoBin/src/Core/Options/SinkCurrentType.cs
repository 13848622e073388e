using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

/// <summary>
/// Zero is Normal, so an unset value reads as Normal.
/// </summary>
public enum SinkCurrentType
{
    [Description("Normal")]
    Normal = 0,

    [Description("Large")]
    Large = 1,

    [Description("Constant")]
    Constant = 2
}
