using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

/// <summary>
/// The values are fixed IDs, not positions. Member order does not follow them, and 6 is never used.
/// </summary>
public enum PinType
{
    /// <summary>
    /// VDD and GND take 45 and 46, between PF3 = 44 and PA8 = 47.
    /// </summary>
    [Description("VDD")]
    VDD = 45,

    [Description("GND")]
    GND = 46,

    /// <summary>
    /// Zero is OKY1 with the label "OKY", so an unset PinType reads as OKY1.
    /// </summary>
    [Description("OKY")]
    OKY1 = 0,

    [Description("IO1")]
    IO1 = 1,

    [Description("IO2")]
    IO2 = 2,

    [Description("IO3")]
    IO3 = 3,

    [Description("IO4")]
    IO4 = 4,

    [Description("OKY2")]
    OKY2 = 5,

    /// <summary>
    /// IO5 is 7 because 6 is skipped after OKY2 = 5.
    /// </summary>
    [Description("IO5")]
    IO5 = 7,

    [Description("IO6")]
    IO6 = 8,

    [Description("PA0")]
    PA0 = 9,

    [Description("PA1")]
    PA1 = 10,

    [Description("PA2")]
    PA2 = 11,

    [Description("PA3")]
    PA3 = 12,

    [Description("PA4")]
    PA4 = 13,

    [Description("PA5")]
    PA5 = 14,

    [Description("PA6")]
    PA6 = 15,

    [Description("PA7")]
    PA7 = 16,

    /// <summary>
    /// PA8 to PA15 are numbered 47 to 54, well above PA0 to PA7 at 9 to 16. Pin number and value do
    /// not rise together.
    /// </summary>
    [Description("PA8")]
    PA8 = 47,

    [Description("PA9")]
    PA9 = 48,

    [Description("PA10")]
    PA10 = 49,

    [Description("PA11")]
    PA11 = 50,

    [Description("PA12")]
    PA12 = 51,

    [Description("PA13")]
    PA13 = 52,

    [Description("PA14")]
    PA14 = 53,

    [Description("PA15")]
    PA15 = 54,

    [Description("PB0")]
    PB0 = 17,

    [Description("PB1")]
    PB1 = 18,

    [Description("PB2")]
    PB2 = 19,

    [Description("PB3")]
    PB3 = 20,

    [Description("PB4")]
    PB4 = 21,

    [Description("PB5")]
    PB5 = 22,

    [Description("PB6")]
    PB6 = 23,

    [Description("PB7")]
    PB7 = 24,

    /// <summary>
    /// PB8 to PB15 are 55 to 62, apart from PB0 to PB7 at 17 to 24.
    /// </summary>
    [Description("PB8")]
    PB8 = 55,

    [Description("PB9")]
    PB9 = 56,

    [Description("PB10")]
    PB10 = 57,

    [Description("PB11")]
    PB11 = 58,

    [Description("PB12")]
    PB12 = 59,

    [Description("PB13")]
    PB13 = 60,

    [Description("PB14")]
    PB14 = 61,

    [Description("PB15")]
    PB15 = 62,

    [Description("PC0")]
    PC0 = 25,

    [Description("PC1")]
    PC1 = 26,

    [Description("PC2")]
    PC2 = 27,

    [Description("PC3")]
    PC3 = 28,

    [Description("PC4")]
    PC4 = 29,

    [Description("PC5")]
    PC5 = 30,

    [Description("PC6")]
    PC6 = 31,

    [Description("PC7")]
    PC7 = 32,

    [Description("PD0")]
    PD0 = 33,

    [Description("PD1")]
    PD1 = 34,

    [Description("PD2")]
    PD2 = 35,

    [Description("PD3")]
    PD3 = 36,

    /// <summary>
    /// PD4 to PD7 are 63 to 66, while PD0 to PD3 are 33 to 36.
    /// </summary>
    [Description("PD4")]
    PD4 = 63,

    [Description("PD5")]
    PD5 = 64,

    [Description("PD6")]
    PD6 = 65,

    [Description("PD7")]
    PD7 = 66,

    [Description("PE0")]
    PE0 = 37,

    [Description("PE1")]
    PE1 = 38,

    [Description("PE2")]
    PE2 = 39,

    [Description("PE3")]
    PE3 = 40,

    [Description("PF0")]
    PF0 = 41,

    [Description("PF1")]
    PF1 = 42,

    [Description("PF2")]
    PF2 = 43,

    [Description("PF3")]
    PF3 = 44,

    /// <summary>
    /// PG and PH take 69 to 76, after TP1 and TP2 at 67 and 68.
    /// </summary>
    [Description("PG0")]
    PG0 = 69,

    [Description("PG1")]
    PG1 = 70,

    [Description("PG2")]
    PG2 = 71,

    [Description("PG3")]
    PG3 = 72,

    [Description("PH0")]
    PH0 = 73,

    [Description("PH1")]
    PH1 = 74,

    [Description("PH2")]
    PH2 = 75,

    [Description("PH3")]
    PH3 = 76,

    /// <summary>
    /// TP1 and TP2 are listed last but hold 67 and 68, which fall before PG0 = 69.
    /// </summary>
    [Description("TP1")]
    TP1 = 67,

    [Description("TP2")]
    TP2 = 68
}
