using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

public enum QualityType
{
    [Description("Normal Quality")]
    Normal = 0,

    [Description("High Quality")]
    High = 1,

    /// <summary>
    /// UNKNOWN is int.MaxValue so it can never clash with a real index.
    /// </summary>
    [Description("UNKNOWN")]
    UNKNOWN = int.MaxValue,
    // Further values that the tools use.
    FormerPart = 2,
    Low = 3,
    // Other names of the values above.
    HighQuality = High,
    _1 = High,
}
