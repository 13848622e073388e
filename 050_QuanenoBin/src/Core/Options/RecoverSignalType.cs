/*
 * Lists recover signal choices: 0 to 6 carry Descriptions, 7 to 49 are bare values, and High and
 * None alias HIGH and NONE.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

public enum RecoverSignalType
{
    [Description("DC")]
    DC = 0,
    /// <summary>
    /// The value is an index, and a name's digits are ten times the frequency: H60 is 1 for 6 Hz,
    /// H320 is 6 for 32 Hz.
    /// </summary>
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
    H320 = 6,
    // Further values that the tools use.
    AllEvent = 7,
    /// <summary>
    /// H (16) and HIGH (17) are separate values; only HIGH has the alias High.
    /// </summary>
    Alt = 8,
    Custom = 9,
    DEBOUNCE_100_MS = 10,
    Default = 11,
    Delay = 12,
    External = 13,
    F16 = 14,
    F32 = 15,
    H = 16,
    HIGH = 17,
    High2Low = 18,
    HighFollower = 19,
    IReverse = 20,
    Internal = 21,
    Level = 22,
    Low = 23,
    LowFollower = 24,
    LowLevelMaintain = 25,
    MilliSeconds = 26,
    NONE = 27,
    NReverse = 28,
    NormalOpenLowLevelTrigger = 29,
    Output0 = 30,
    Output1 = 31,
    Output1HL = 32,
    P01 = 33,
    P11 = 34,
    ParallelPulse = 35,
    Pulse100ms = 36,
    Pulse50ms = 37,
    RM_P = 38,
    Rising = 39,
    RisingEdge = 40,
    RisingEdgeTrigger = 41,
    SW1 = 42,
    Signal_S1 = 43,
    Signal_S2 = 44,
    Signal_S3 = 45,
    Stop = 46,
    UntilRelease = 47,
    Wait_low = 48,
    Zero = 49,
    // Other names of the values above.
    High = HIGH,
    None = NONE,
}
