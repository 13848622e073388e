/*
 * Lists time choices with Descriptions for display; most values are the time in hundredths of a
 * millisecond, a few low ones are plain numbers, UNKNOWN is int.MaxValue, and bare values and
 * aliases follow. Members are not in value order, and three take their number implicitly from the
 * member before.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options;

public enum TimeType
{
    /// <summary>
    /// SU0 is 3 and SN62500 is 2, numbers that do not follow the hundredths scale.
    /// </summary>
    [Description("0us")]
    SU0 = 3,

    [Description("50us")]
    SU50 = 5,

    /// <summary>
    /// SU60 has no value written, so it takes the one after SU50, which is 6 and matches 0.06 ms;
    /// moving it or inserting a member above it would change that number.
    /// </summary>
    [Description("60us")]
    SU60,

    [Description("0.0625ms")]
    SN62500 = 2,


    [Description("100us")]
    SU100 = 10,

    [Description("120us")]
    SU120 = 12,

    [Description("140us")]
    SU140 = 14,

    [Description("240us")]
    SU240 = 24,

    /// <summary>
    /// SU250 and SU256 take 25 and 26, the numbers after SU240 (24).
    /// </summary>
    [Description("0.25ms")]
    SU250,

    [Description("256us")]
    SU256,

    [Description("300us")]
    SU300 = 30,

    [Description("480us")]
    SU480 = 48,

    [Description("500us")]
    SU500 = 50,

    [Description("512us")]
    SU512 = 51,

    [Description("600us")]
    SU600 = 60,

    [Description("768us")]
    SU768 = 77,

    /// <summary>
    /// SM1 is 100 for 1 ms; SM10 is 1000 and S1 is 100000 for 1 s.
    /// </summary>
    [Description("1ms")]
    SM1 = 100,

    [Description("1024us")]
    SU1024 = 101,

    [Description("2ms")]
    SM2 = 200,

    [Description("3.5ms")]
    SM3_5 = 350,

    [Description("3.8ms")]
    SM3_8 = 380,

    [Description("4ms")]
    SM4 = 400,

    [Description("4.5ms")]
    SM4_5 = 450,

    [Description("5ms")]
    SM5 = 500,

    [Description("8ms")]
    SM8 = 800,

    [Description("10ms")]
    SM10 = 1000,

    [Description("12ms")]
    SM12 = 1200,

    [Description("15ms")]
    SM15 = 1500,

    [Description("16ms")]
    SM16 = 1600,

    [Description("18ms")]
    SM18 = 1800,

    [Description("20ms")]
    SM20 = 2000,

    [Description("24ms")]
    SM24 = 2400,

    [Description("28ms")]
    SM28 = 2800,

    [Description("30ms")]
    SM30 = 3000,

    [Description("32ms")]
    SM32 = 3200,

    [Description("36ms")]
    SM36 = 3600,

    [Description("40ms")]
    SM40 = 4000,

    [Description("44ms")]
    SM44 = 4400,

    [Description("48ms")]
    SM48 = 4800,

    [Description("52ms")]
    SM52 = 5200,

    [Description("56ms")]
    SM56 = 5600,

    [Description("60ms")]
    SM60 = 6000,

    [Description("64ms")]
    SM64 = 6400,

    [Description("72ms")]
    SM72 = 7200,

    [Description("250ms")]
    SM250 = 25000,

    [Description("288ms")]
    SM288 = 28800,

    [Description("320ms")]
    SM320 = 32000,

    [Description("500ms")]
    SM500 = 50000,

    [Description("1s")]
    S1 = 100000,

    [Description("1200ms")]
    SM1200 = 120000,

    [Description("4s")]
    S4 = 400000,

    [Description("5s")]
    S5 = 500000,

    [Description("6s")]
    S6 = 600000,

    [Description("7s")]
    S7 = 700000,


    /// <summary>
    /// The 1.1 to 7.7 second values keep the same scale, SM1100 being 110000.
    /// </summary>
    [Description("1.1 sec")]
    SM1100 = 110000,

    [Description("2.2 sec")]
    SM2200 = 220000,

    [Description("3.3 sec")]
    SM3300 = 330000,

    [Description("4.4 sec")]
    SM4400 = 440000,

    [Description("5.5 sec")]
    SM5500 = 550000,

    [Description("6.6 sec")]
    SM6600 = 660000,

    [Description("7.7 sec")]
    SM7700 = 770000,

    /// <summary>
    /// SM500_S2_S1 (0) and S4_S40_S12 (1) each name three times at once; being 0, SM500_S2_S1 is
    /// the default value.
    /// </summary>
    [Description("0.5s / 2s / 1s")]
    SM500_S2_S1 = 0,

    [Description("4s / 40s / 12s")]
    S4_S40_S12 = 1,

    [Description("UNKNOWN")]
    UNKNOWN = int.MaxValue,
    // Further values that the tools use.
    A = 770001,
    /// <summary>
    /// A to t700 take 770001 to 770020, just above SM7700, while MS600 and the T names use the
    /// hundredths scale, T_600000ms being 60000000.
    /// </summary>
    B = 770002,
    C = 770003,
    D = 770004,
    F40 = 770005,
    F50 = 770006,
    F60 = 770007,
    F70 = 770008,
    Hundred400 = 770009,
    Hundred500 = 770010,
    Hundred600 = 770011,
    Hundred700 = 770012,
    MS600 = 60000,
    T100MS = 10000,
    T25MS = 2500,
    T400MS = 40000,
    T700MS = 70000,
    T_600000ms = 60000000,
    _0400sec = 770013,
    _0500sec = 770014,
    _0600sec = 770015,
    _0700sec = 770016,
    t400 = 770017,
    t500 = 770018,
    t600 = 770019,
    t700 = 770020,
    // Other names of the values above.
    T1ms = SM1,
    /// <summary>
    /// _100 and _200 name SM1 and SM2 by their numbers, and _10_Minutes and Time10Minute both name
    /// T_600000ms.
    /// </summary>
    T2ms = SM2,
    T500MS = SM500,
    T500ms = SM500,
    T600MS = MS600,
    T600ms = MS600,
    Time10Minute = T_600000ms,
    _100 = SM1,
    _10_Minutes = T_600000ms,
    _200 = SM2,
    _400ms = T400MS,
    _50000 = SM500,
    _500ms = SM500,
    _600ms = MS600,
    _700ms = T700MS,
    ms400 = T400MS,
    ms500 = SM500,
    ms600 = MS600,
    ms700 = T700MS,
}
