using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

/// <summary>
/// Each value is the frequency in kHz, so the label is the value divided by 1000 with an MHz unit.
/// For example, M13_6 = 13600 shows as "13.6 MHz". No member is 0, so default(OscillatorClockType)
/// has no label.
/// </summary>
public enum OscillatorClockType
{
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
    M48 = 48000
}
