/*
 * Debounce settings: Short, Long and VeryShort take 0 to 2, and the undescribed members fill 3 to
 * 49 with explicit values, so each number from 0 to 49 has exactly one primary member.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum DebounceType
    {
        [Description("Short")]
        Short,
        [Description("Long")]
        Long,
        [Description("Very Short")]
        VeryShort,
        // Further values that the tools use.
        AddDebounce = 3,
        D60_ms = 5,
        DEBOUNCE_1N = 6,
        DEBOUNCE_8ms = 7,
        DEBOUNCE_ENABLED = 9,
        DeBounce = 10,
        Debounce10 = 11,
        Debounce10ms = 12,
        Debounce40ms = 13,
        DebounceEnable = 14,
        Disable = 16,
        Enable = 17,
        Enable_5ms = 18,
        False = 19,
        Focus = 20,
        High = 21,
        Low_8MS = 22,
        MANUAL = 23,
        MediumHigh = 24,
        Mode2 = 25,
        No = 26,
        NoDebounce = 27,
        NoDebounceFunction = 28,
        NoDidi = 29,
        Non_Debounce = 30,
        None = 31,
        OFF = 32,
        ON = 33,
        Open = 34,
        S30ms = 35,
        S_DEBOUNCE = 36,
        Scan_Once = 37,
        T16 = 38,
        Type1 = 39,
        YES = 40,
        /// <summary>
        /// _4, _8 and _15 fill the gaps at 4, 8 and 15 with values equal to their digits; _4ms,
        /// _8ms and _15ms are separate members at 42, 44 and 41.
        /// </summary>
        _15 = 15,
        _15ms = 41,
        _4 = 4,
        _4ms = 42,
        _5ms = 43,
        _8 = 8,
        _8ms = 44,
        ms_16 = 45,
        ms_62 = 46,
        ms_8 = 47,
        ms_None = 48,
        一般精準模式 = 49,
        // Other names of the values above.
        Debounce = DeBounce,
        Off = OFF,
        On = ON,
        SHORT = Short,
        Type_1 = Type1,
        Yes = YES,
        /// <summary>
        /// _1 names Long because Long is 1. Like the other aliases here, such as SHORT for Short or
        /// Yes for YES, it compares equal to its target.
        /// </summary>
        _1 = Long,
    }
}
