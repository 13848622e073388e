/*
 * Lists PWM output choices: Normal, Large and Ultra carry Description texts, Disabled is an alias
 * of Normal, and 3 to 47 are bare values.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

public enum PWMTypes
{
    /// <summary>
    /// Normal is 0, so an unset PWMTypes value and Disabled both read as Normal.
    /// </summary>
    [Description("Normal")]
    Normal = 0,
    [Description("Large")]
    Large = 1,
    [Description("Ultra")]
    Ultra = 2,

    // The name a check uses for the plain (not enlarged) PWM.
    Disabled = Normal,
    // Further values that the tools use.
    AM_DUAL_F15kHz = 3,
    /// <summary>
    /// Each bare name takes the next number by hand, up to 47, with no gaps and no shared numbers.
    /// </summary>
    CH12_38_08 = 4,
    Combined = 5,
    Const = 6,
    DAC = 7,
    DCPWM = 8,
    DirOutput = 9,
    Direction_Control = 10,
    Double = 11,
    DuologAuto = 12,
    DuologManual = 13,
    EN = 14,
    Edge = 15,
    Five = 16,
    Frame8 = 17,
    High = 18,
    LP = 19,
    Low = 20,
    Negative = 21,
    NoCareBit5Set1KHz = 22,
    OUT_OD_L = 23,
    OUT_PMOS_H = 24,
    One = 25,
    PWM = 26,
    PWM10K = 27,
    PWM2 = 28,
    PWM20K = 29,
    PWM44k1Hz = 30,
    PWM_75Hz = 31,
    PWM_All = 32,
    PWM_BTL = 33,
    Pin10 = 34,
    Positive = 35,
    QIO_Phase = 36,
    Quality = 37,
    Reversed = 38,
    Secondary = 39,
    Single = 40,
    Two = 41,
    Type_0 = 42,
    Type_1 = 43,
    USE_CMOS = 44,
    _4Bit = 45,
    _5Bit = 46,
    _62_5KHz = 47,
}
