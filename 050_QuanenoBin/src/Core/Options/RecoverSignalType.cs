using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

/// <summary>
/// The values are indices. In these names the digits are ten times the Hz, so H60 shows as "6 Hz".
/// </summary>
public enum RecoverSignalType
{
    [Description("DC")]
    DC = 0,
    [Description("6 Hz")]
    H60 = 1,
    [Description("12 Hz")]
    H120 = 2,
    [Description("15 Hz")]
    H150 = 3,
    [Description("16 Hz")]
    H160 = 4,
    [Description("30 Hz")]
    H300 = 5,
    [Description("32 Hz")]
    H320 = 6
}
