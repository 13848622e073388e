using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

/// <summary>
/// Zero is VDD, so an unset source reads as VDD.
/// </summary>
public enum VDDSourceType
{
    [Description("VDD")]
    VDD = 0,

    [Description("LDO")]
    LDO = 1,
    // Further values that the tools use.
    _10mA = 2,
}
