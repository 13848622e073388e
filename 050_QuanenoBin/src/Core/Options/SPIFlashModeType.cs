using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

/// <summary>
/// SingleMode = 2 is listed after QuadMode. UNKNOWN is int.MaxValue, kept apart from real modes.
/// </summary>
public enum SPIFlashModeType
{
    [Description("Single/Dual Mode")]
    SingleDualMode = 0,

    [Description("Quad Mode")]
    QuadMode = 1,

    [Description("Single Mode")]
    SingleMode = 2,

    [Description("UNKNOWN")]
    UNKNOWN = int.MaxValue
}
