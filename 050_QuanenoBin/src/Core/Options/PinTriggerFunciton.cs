using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

/// <summary>
/// Zero is Random, so an unset value reads as Random.
/// </summary>
public enum PinTriggerFunciton
{
    [Description("Random")]
    Random = 0,

    [Description("Sequential")]
    Sequential = 1,
}
