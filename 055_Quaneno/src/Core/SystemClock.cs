using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// Each member's value is its frequency in hertz, so casting to int gives Hz directly; for
    /// example, CLOCK_200KHZ gives 200000.
    /// </summary>
    public enum SystemClock : int
    {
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
        /// -1 marks "not set" and is no frequency, so check for it before using the cast value as
        /// Hz.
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
        CLOCK_32KHZ = 32000
    }
}
