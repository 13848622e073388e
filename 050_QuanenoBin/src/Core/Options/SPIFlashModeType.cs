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
    UNKNOWN = int.MaxValue,
    // Further values that the tools use.
    Copy = 3,
    DUAL = 4,
    Disable = 5,
    HighSpeed = 6,
    Mode_0 = 7,
    NX1 = 8,
    Normal = 9,
    Quad = 10,
    SINGLE = 11,
    SPI_MODE_QUAD = 12,
    SinglePhase = 13,
    T_10M = 14,
    // Other names of the values above.
    Dual = DUAL,
    Single = SINGLE,
}
