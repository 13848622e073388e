/*
 * Maps each named clock speed to its frequency in hertz, so casting an int frequency to this type
 * gives a member and casting back gives the rate. Description attributes hold display text for the
 * main members. Many extra names reuse a main member's value, so several names can stand for one
 * number. A few non-frequency markers also sit in the enum.
 */
using System.ComponentModel;

namespace Quaneno.Core
{
    public enum SystemClock : int
    {
        /// <summary>
        /// The value is the count in hertz: "1 MHz" is 1000000, "200 KHz" is 200000.
        /// </summary>
        [Description("1 MHz")]
        CLOCK_1MHZ = 1000000,

        [Description("2 MHz")]
        CLOCK_2MHZ = 2000000,

        [Description("4 MHz")]
        CLOCK_4MHZ = 4000000,

        [Description("200 KHz")]
        CLOCK_200KHZ = 200000,

        [Description("400 KHz")]
        CLOCK_400KHZ = 400000,

        /// <summary>
        /// -1 is the only negative value, so no cast of a real frequency yields UNKNOWN.
        /// </summary>
        [Description("Not set")]
        UNKNOWN = -1,

        [Description("6 MHz")]
        CLOCK_6MHZ = 6000000,

        [Description("8 MHz")]
        CLOCK_8MHZ = 8000000,

        [Description("12 MHz")]
        CLOCK_12MHZ = 12000000,

        [Description("16 MHz")]
        CLOCK_16MHZ = 16000000,

        [Description("24 MHz")]
        CLOCK_24MHZ = 24000000,

        [Description("32 MHz")]
        CLOCK_32MHZ = 32000000,

        [Description("40 MHz")]
        CLOCK_40MHZ = 40000000,

        [Description("48 MHz")]
        CLOCK_48MHZ = 48000000,

        [Description("500 kHz")]
        CLOCK_500KHZ = 500000,

        [Description("32 KHz")]
        CLOCK_32KHZ = 32000,

        // Names the tools use: one that respells or restates a member above shares its value.
        C1M = CLOCK_1MHZ,
        /// <summary>
        /// Because these share values, Enum.ToString or GetName on 2000000 may return any of its
        /// names, such as C2M or MHz2; aliases carry no Description, so text looked up by that name
        /// can be absent.
        /// </summary>
        C2M = CLOCK_2MHZ,
        C4M = CLOCK_4MHZ,
        Clock01M = CLOCK_1MHZ,
        Clock02M = CLOCK_2MHZ,
        Clock04M = CLOCK_4MHZ,
        Clock_200Khz = CLOCK_200KHZ,
        Clock_400Khz = CLOCK_400KHZ,
        F12000000 = CLOCK_12MHZ,
        F16000000 = CLOCK_16MHZ,
        F24000000 = CLOCK_24MHZ,
        F32000000 = CLOCK_32MHZ,
        F40000000 = CLOCK_40MHZ,
        F48000000 = CLOCK_48MHZ,
        /// <summary>
        /// HighClock, LowClock and None take 48000001 to 48000003, just above the top 48000000
        /// rate, so they never equal a real frequency.
        /// </summary>
        [Description("HighClock")]
        HighClock = 48000001,
        HighIcr40MHz = CLOCK_40MHZ,
        HighIrc12MHz = CLOCK_12MHZ,
        HighIrc16MHz = CLOCK_16MHZ,
        HighIrc24MHz = CLOCK_24MHZ,
        HighIrc32MHz = CLOCK_32MHZ,
        HighIrc48MHz = CLOCK_48MHZ,
        Hz16000k = CLOCK_16MHZ,
        Hz8000k = CLOCK_8MHZ,
        [Description("LowClock")]
        LowClock = 48000002,
        MHz1 = CLOCK_1MHZ,
        MHz2 = CLOCK_2MHZ,
        MHz_1 = CLOCK_1MHZ,
        MHz_12 = CLOCK_12MHZ,
        MHz_16 = CLOCK_16MHZ,
        MHz_2 = CLOCK_2MHZ,
        MHz_24 = CLOCK_24MHZ,
        MHz_32 = CLOCK_32MHZ,
        MHz_4 = CLOCK_4MHZ,
        MHz_40 = CLOCK_40MHZ,
        MHz_48 = CLOCK_48MHZ,
        MHz_6 = CLOCK_6MHZ,
        MHz_8 = CLOCK_8MHZ,
        [Description("None")]
        None = 48000003,
        OneMegahertz = CLOCK_1MHZ,
        RC2M0 = CLOCK_2MHZ,
        SystemClock1M = CLOCK_1MHZ,
        SystemClock2M = CLOCK_2MHZ,
        TC1 = CLOCK_1MHZ,
        TC2 = CLOCK_2MHZ,
        TC4 = CLOCK_4MHZ,
        TwoMegahertz = CLOCK_2MHZ,
        /// <summary>
        /// The leading underscore lets a name begin with a digit, which a C# identifier cannot.
        /// </summary>
        _12Mhz = CLOCK_12MHZ,
        _12mhz = CLOCK_12MHZ,
        _16Mhz = CLOCK_16MHZ,
        _16mhz = CLOCK_16MHZ,
        _1_000MHz = CLOCK_1MHZ,
        _1mhz = CLOCK_1MHZ,
        _24Mhz = CLOCK_24MHZ,
        _24mhz = CLOCK_24MHZ,
        _2_000MHz = CLOCK_2MHZ,
        _2mhz = CLOCK_2MHZ,
        _32Mhz = CLOCK_32MHZ,
        _32mhz = CLOCK_32MHZ,
        _40Mhz = CLOCK_40MHZ,
        _40mhz = CLOCK_40MHZ,
        _48Mhz = CLOCK_48MHZ,
        _48mhz = CLOCK_48MHZ,
        _4mhz = CLOCK_4MHZ,
        _6mhz = CLOCK_6MHZ,
        _8mhz = CLOCK_8MHZ
    }
}
