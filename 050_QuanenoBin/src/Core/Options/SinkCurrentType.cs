/*
 * Lists sink current choices: Normal, Large and Constant (0 to 2) carry Descriptions, 3 to 41 are
 * bare values, and Off and _0 are aliases.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

public enum SinkCurrentType
{
    [Description("Normal")]
    Normal = 0,

    [Description("Large")]
    Large = 1,

    [Description("Constant")]
    Constant = 2,
    // Further values that the tools use.
    Current3mA = 3,
    Current5mA = 4,
    Current9mA = 5,
    Fixed_100_Sink = 6,
    High = 7,
    HighHigh = 8,
    LEVEL_4 = 9,
    LEVEL_6 = 10,
    LV0 = 11,
    LV2 = 12,
    Level_0 = 13,
    Low = 14,
    MA10 = 15,
    MA20 = 16,
    Medium_Sink = 17,
    Middle = 18,
    NoDropCode = 19,
    None = 20,
    OFF = 21,
    One = 22,
    QCode = 23,
    S10MA = 24,
    S2 = 25,
    S20MA = 26,
    S24 = 27,
    S8 = 28,
    SPEC_value = 29,
    Setting_2 = 30,
    Sink_20mA = 31,
    Sink_20mA2 = 32,
    Sink_5mA = 33,
    Strong = 34,
    Three = 35,
    UL_5mA = 36,
    _2mA = 37,
    mA1 = 38,
    mA_12 = 39,
    mA_6 = 40,
    mA_8 = 41,
    // Other names of the values above.
    Off = OFF,
    /// <summary>
    /// _0 aliases Normal (0), while Off aliases OFF (21) and None is its own value, 20, so neither
    /// of those reads as Normal.
    /// </summary>
    _0 = Normal,
}
