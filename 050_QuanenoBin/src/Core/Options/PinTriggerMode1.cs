/*
 * Lists pin trigger modes: Edge (0) and Level (1) carry the short Descriptions E and L, 2 to 45
 * are bare values, and the last group are aliases.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

public enum PinTriggerMode1
{
    [Description("E")]
    Edge = 0,

    [Description("L")]
    Level = 1,
    // Further values that the tools use.
    BOTH = 2,
    BothEdges = 3,
    DISABLE = 4,
    Direct = 5,
    EH = 6,
    EL = 7,
    ELHigh = 8,
    ELLow = 9,
    EL_POSITIVE = 10,
    EdgeDisable_LevelToPlay = 11,
    En_trigger = 12,
    FALLING = 13,
    H = 14,
    High = 15,
    HighLevel = 16,
    IO1_IO2 = 17,
    Immediate = 18,
    Improved = 19,
    Input = 20,
    Invalid = 21,
    LL = 22,
    LOW_ENABLE_SEQ_PLAYING = 23,
    L_Positive = 24,
    LeadingEdge = 25,
    Logic = 26,
    Low = 27,
    LowLevel = 28,
    NONE = 29,
    NegativePulse = 30,
    Negative_Edge = 31,
    No = 32,
    Normal_HighToLow = 33,
    OUT3 = 34,
    Off = 35,
    Open = 36,
    POS_EDGE = 37,
    Pulse = 38,
    Rise = 39,
    RisingEdge = 40,
    Sense = 41,
    Single = 42,
    TG = 43,
    Type_1 = 44,
    UH = 45,
    // Other names of the values above.
    Disable = DISABLE,
    /// <summary>
    /// EDGE, LEVEL and _1 point at the two described members, _1 matching Level's number, while
    /// Disable, EL_HIGH and None point at bare values.
    /// </summary>
    EDGE = Edge,
    EL_HIGH = ELHigh,
    LEVEL = Level,
    None = NONE,
    _1 = Level,
}
