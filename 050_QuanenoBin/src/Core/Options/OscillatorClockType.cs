/*
 * Lists oscillator clock frequencies as enum values whose number is the frequency in kHz, each
 * with a Description text for display, followed by many alias names for those same numbers. An
 * alias compares equal to its target but carries no Description attribute, and .NET does not fix
 * which name ToString returns for a number that several names share.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

public enum OscillatorClockType
{
    /// <summary>
    /// The value is the frequency in kHz: K200 is 200 for 200 KHz, M1 is 1000 for 1 MHz and M13_6
    /// is 13600 for 13.6 MHz, so an underscore in a name stands for a decimal point.
    /// </summary>
    [Description("200 KHz")]
    K200 = 200,

    [Description("400 KHz")]
    K400 = 400,

    [Description("455 KHz")]
    K455 = 455,

    [Description("500 KHz")]
    K500 = 500,

    [Description("1 MHz")]
    M1 = 1000,

    [Description("2 MHz")]
    M2 = 2000,

    [Description("3 MHz")]
    M3 = 3000,

    [Description("4 MHz")]
    M4 = 4000,

    [Description("5 MHz")]
    M5 = 5000,

    [Description("6 MHz")]
    M6 = 6000,

    [Description("8 MHz")]
    M8 = 8000,

    [Description("10 MHz")]
    M10 = 10000,

    [Description("12 MHz")]
    M12 = 12000,

    [Description("13.6 MHz")]
    M13_6 = 13600,

    [Description("14.4 MHz")]
    M14_4 = 14400,

    [Description("16 MHz")]
    M16 = 16000,

    [Description("19.2 MHz")]
    M19_2 = 19200,

    [Description("20 MHz")]
    M20 = 20000,

    [Description("20.8 MHz")]
    M20_8 = 20800,

    [Description("24 MHz")]
    M24 = 24000,

    [Description("32 MHz")]
    M32 = 32000,

    [Description("40 MHz")]
    M40 = 40000,

    [Description("48 MHz")]
    M48 = 48000,
    // Other names of the values above.
    C_32000 = M32,
    /// <summary>
    /// Every name from here on maps onto a member above, so none adds a new frequency;
    /// Enum.GetValues returns a shared number once for each of its names.
    /// </summary>
    Clock_12M = M12,
    Clock_16M = M16,
    Clock_24M = M24,
    Clock_32M = M32,
    Clock_40M = M40,
    Clock_48M = M48,
    F32000 = M32,
    High12MHz = M12,
    High16MHz = M16,
    High24MHz = M24,
    High32MHz = M32,
    High40M = M40,
    High48M = M48,
    High48MHz = M48,
    Hz12M = M12,
    Hz16M = M16,
    Hz20M = M20,
    Hz24M = M24,
    Hz32M = M32,
    Hz40M = M40,
    Hz48M = M48,
    K12000 = M12,
    K16000 = M16,
    K24000 = M24,
    K32000 = M32,
    K40000 = M40,
    K48000 = M48,
    M10000 = M10,
    M12000 = M12,
    M16000 = M16,
    M20000 = M20,
    M6000 = M6,
    M8000 = M8,
    MHz_10 = M10,
    MHz_12 = M12,
    MHz_16 = M16,
    MHz_20 = M20,
    MHz_6 = M6,
    MHz_8 = M8,
    O10M = M10,
    O12M = M12,
    O16M = M16,
    O20M = M20,
    O6M = M6,
    /// <summary>
    /// OC_External_0_455M names the 455 kHz value, the same number as _IRC455KHz further down.
    /// </summary>
    OC_External_0_455M = K455,
    OC_External_10M = M10,
    OC_External_12M = M12,
    OC_External_16M = M16,
    OC_External_20M = M20,
    OC_External_24M = M24,
    OC_External_32M = M32,
    OC_External_40M = M40,
    OC_External_48M = M48,
    OC_External_6M = M6,
    OC_External_8M = M8,
    OSCILLATOR_CLOCK_TYPE_012M = M12,
    OSCILLATOR_CLOCK_TYPE_016M = M16,
    OSCILLATOR_CLOCK_TYPE_020M = M20,
    OSCILLATOR_CLOCK_TYPE_024M = M24,
    OSCILLATOR_CLOCK_TYPE_032M = M32,
    OSCILLATOR_CLOCK_TYPE_040M = M40,
    OSCILLATOR_CLOCK_TYPE_048M = M48,
    OSC_12000K = M12,
    OSC_16000K = M16,
    OSC_24000K = M24,
    OSC_32000K = M32,
    OSC_40000K = M40,
    OSC_48000K = M48,
    _10MHz = M10,
    _12MHz = M12,
    _16MHz = M16,
    _1MHz = M1,
    _20MHz = M20,
    _2MHz = M2,
    _4MHz = M4,
    _6MHz = M6,
    _8MHz = M8,
    _IRC455KHz = K455,
    x06000H = M6,
    x08000H = M8,
    x10000H = M10,
    x12000H = M12,
    x16000H = M16,
    x20000H = M20,
}
