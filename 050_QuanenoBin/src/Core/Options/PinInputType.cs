/*
 * Lists pin input options: 0 to 22 carry Description texts for display, 23 to 124 are bare values,
 * and the last group gives alias names that share a number with an earlier member. An alias
 * compares equal to its target but carries no Description, so looking up display text through an
 * alias name finds none.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

public enum PinInputType
{
    /// <summary>
    /// CDS is 0, so an unset PinInputType reads as CDS, not as Floating or Disabled.
    /// </summary>
    [Description("CDS")]
    CDS = 0,

    /// <summary>
    /// Each CDS_ member pairs CDS with a resistor and has a bare twin without CDS: CDS_K300 (1)
    /// with K300 (7), CDS_M1 (2) with M1 (5), CDS_M15 (3) with M15 (6).
    /// </summary>
    [Description("CDS + 300K")]
    CDS_K300 = 1,

    [Description("CDS + 1M")]
    CDS_M1 = 2,

    [Description("CDS + 1.5M")]
    CDS_M15 = 3,

    [Description("Floating")]
    Floating = 4,

    [Description("1M")]
    M1 = 5,

    [Description("1.5M")]
    M15 = 6,

    [Description("300K")]
    K300 = 7,

    [Description("IR")]
    IR = 8,

    [Description("Weak Pull-High")]
    WeakPullHigh = 9,

    [Description("Strong Pull-High")]
    StrongPullHigh = 10,

    [Description("Pull-High")]
    PullHigh = 11,

    [Description("Open-Drain")]
    OpenDrain = 12,

    [Description("Weak Pull-Low")]
    WeakPullLow = 13,

    [Description("Strong Pull-Low")]
    StrongPullLow = 14,

    [Description("Pull-Low")]
    PullLow = 15,

    [Description("Disable")]
    Disabled = 16,

    /// <summary>
    /// Values 17 to 22 are numbered after Disabled and still carry Descriptions; 17 to 20 keep the
    /// pairing of a CDS_ member with a bare resistor member.
    /// </summary>
    [Description("CDS + 380K")]
    CDS_K380 = 17,

    [Description("380K")]
    K380 = 18,

    [Description("CDS + 330K")]
    CDS_K330 = 19,

    [Description("330K")]
    K330 = 20,

    [Description("High-Level Hold + 1M")]
    HighLevelHold_M1 = 21,

    [Description("Register Control")]
    RegisterControl = 22,
    // Further values that the tools use.
    Analog = 23,
    Audio = 24,
    BarringUp = 25,
    Busy = 26,
    CMOS = 27,
    CMOSIP = 28,
    CMOS_SCHMITT = 29,
    CapTouch = 30,
    ClampToDc = 31,
    CurrentSenseFromPad = 32,
    CurrentSenseFromVDD = 33,
    DarlUp = 34,
    Deactive = 35,
    Debounce_NoPullUp = 36,
    Desensitize_T3_ms = 37,
    Diode = 38,
    DoNotUse = 39,
    DoubleClickMode = 40,
    ELRI = 41,
    ELUH = 42,
    Edge = 43,
    External = 44,
    Float_1M = 45,
    Float_1M_CDS = 46,
    Floating_CDS = 47,
    GPIO_With_Pull_Down = 48,
    GPIO_With_Pull_Up = 49,
    Gated = 50,
    H = 51,
    HighImpedance = 52,
    IN = 53,
    INTERNAL_PULL_HIGH_FILL = 54,
    IOC_in_P = 55,
    Init = 56,
    Input = 57,
    Input2 = 58,
    InputWithPullDown = 59,
    InputWithPullUp = 60,
    InputWithoutFloating = 61,
    Input_Floating = 62,
    Input_Pull_Low = 63,
    Input_ST_Pull_Low = 64,
    Intr = 65,
    Ipt_WakeUp = 66,
    KPSA42 = 67,
    KPSL40 = 68,
    Kyes_Scan1 = 69,
    Kyes_Scan2 = 70,
    L = 71,
    LEVEL_ACTIVE = 72,
    LatchHigh = 73,
    Level = 74,
    Logic_Input = 75,
    Loop = 76,
    Low_To_One_way = 77,
    NC_Toggle = 78,
    NF = 79,
    NH = 80,
    NMOS = 81,
    NONE = 82,
    NORMAL = 83,
    NO_Toggle = 84,
    NPN = 85,
    NegativeLogic = 86,
    NoDebounce_NoPullUp = 87,
    NoDebounce_WithPullUp = 88,
    No_Pull = 89,
    NomarlOpen = 90,
    NotInput = 91,
    OK_CONDITION = 92,
    PP = 93,
    PULL_DOWN = 94,
    PULL_NONE = 95,
    PULL_UP = 96,
    PWM = 97,
    P_UP = 98,
    Pa = 99,
    PositiveLogic = 100,
    PullHighLow = 101,
    PullHigh_1M = 102,
    PullLowInput = 103,
    PullUp_IO = 104,
    Pull_Up_20K = 105,
    Resistance = 106,
    Resistor = 107,
    SPL = 108,
    Scan_1 = 109,
    Schmitt = 110,
    Sensor = 111,
    Slider = 112,
    SpeakBegin = 113,
    Switch = 114,
    T4_us = 115,
    TOR = 116,
    Trigger = 117,
    Trigger_UH_16_CH2_16 = 118,
    Type_3 = 119,
    UH0_EL0_OD = 120,
    UHRI = 121,
    UnUsed = 122,
    Y_clamped_to_VDD = 123,
    /// <summary>
    /// This name uses non-Latin characters, so any text matched against it must use exactly the
    /// same characters.
    /// </summary>
    音軌1及2 = 124,
    // Other names of the values above.
    FLOATING = Floating,
    /// <summary>
    /// Several aliases differ from their targets only in case or underscores, such as None for NONE
    /// and Pull_Up for PULL_UP, so a case-insensitive parse can meet more than one name for a
    /// single value.
    /// </summary>
    None = NONE,
    Normal = NORMAL,
    PULL_HIGH = PullHigh,
    PULL_LOW = PullLow,
    PullDown = PULL_DOWN,
    PullUp = PULL_UP,
    Pull_Down = PULL_DOWN,
    Pull_Low = PullLow,
    Pull_Up = PULL_UP,
    Pull_down = PULL_DOWN,
    Pull_up = PULL_UP,
    _2 = CDS_M1,
}
