using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// IRC frequency.
    /// </summary>
    public enum IrcFreq
    {
        /// <summary>
        /// 32 MHz.
        /// </summary>
        [Description("32MHz")]
        FREQ_32 = 204800,
        /// <summary>
        /// 24 MHz.
        /// </summary>
        [Description("24MHz")]
        FREQ_24 = 147456,
        /// <summary>
        /// 20.8 MHz
        /// </summary>
        [Description("20.8MHz")]
        FREQ_20_8 = 133120,
        /// <summary>
        /// 20 MHz.
        /// </summary>
        [Description("20MHz")]
        FREQ_20 = 131072,
        /// <summary>
        /// 19.2 MHz.
        /// </summary>
        [Description("19.2MHz")]
        FREQ_19_2 = 102912,
        /// <summary>
        /// 16 MHz.
        /// </summary>
        [Description("16MHz")]
        FREQ_16 = 90112,
        /// <summary>
        /// 14.4 MHz.
        /// </summary>
        [Description("14.4MHz")]
        FREQ_14_4 = 82944,
        /// <summary>
        /// 13.6 MHz.
        /// </summary>
        [Description("13.6MHz")]
        FREQ_13_6 = 79360,
        /// <summary>
        /// 12 MHz.
        /// </summary>
        [Description("12MHz")]
        FREQ_12 = 73728,
        /// <summary>
        /// 10 MHz.
        /// </summary>
        [Description("10MHz")]
        FREQ_10 = 65536,
        /// <summary>
        /// 8 MHz.
        /// </summary>
        [Description("8MHz")]
        FREQ_8 = 32768,
        /// <summary>
        /// 6 MHz.
        /// </summary>
        [Description("6MHz")]
        FREQ_6 = 24576,
        /// <summary>
        /// 4 MHz.
        /// </summary>
        [Description("4MHz")]
        FREQ_4 = 16384,
        /// <summary>
        /// 2 MHz.
        /// </summary>
        [Description("2MHz")]
        FREQ_2 = 8192,
        /// <summary>
        /// 1 MHz.
        /// </summary>
        [Description("1MHz")]
        FREQ_1 = 4096,
        /// <summary>
        /// 455 KHz.
        /// </summary>
        [Description("455KHz")]
        FREQ_0_455 = 1109,
        /// <summary>
        /// Not set.
        /// </summary>
        [Description("Not set")]
        UNKNOWN = -1
    }
}
