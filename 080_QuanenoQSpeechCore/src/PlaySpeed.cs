/*
 * Enumerates play rates, each member's int value equal to the rate its caption shows in thousands,
 * so F17100 = 17100 is captioned 17.1K. The 65 members run strictly downward from 24.0K to 3.8K,
 * so ascending numeric order is the reverse of declaration order. Steps are uneven: mostly 0.5K
 * apart, with extra points such as 17.1K, 14.7K and 13.3K between them. Casting an int that
 * matches no member, such as 17200, still yields a PlaySpeed, just an unnamed one.
 */
using System.ComponentModel;

namespace Quaneno.QSpeech.Core
{
    /// <summary>
    /// Only 27 members, from F20000 down to F3800, have entries in the NY3 play-speed tables.
    /// F24000, F19500 and others have none there, so lookups for them need a presence check.
    /// </summary>
    public enum PlaySpeed
    {
        /// <summary>
        /// Highest rate; captions keep one decimal place, and every value is a multiple of 100.
        /// </summary>
        [Description("24.0K")]
        F24000 = 24000,
        [Description("23.5K")]
        F23500 = 23500,
        [Description("23.0K")]
        F23000 = 23000,
        [Description("22.5K")]
        F22500 = 22500,
        [Description("22.0K")]
        F22000 = 22000,
        [Description("21.5K")]
        F21500 = 21500,
        [Description("21.0K")]
        F21000 = 21000,
        [Description("20.5K")]
        F20500 = 20500,
        [Description("20.0K")]
        F20000 = 20000,
        [Description("19.5K")]
        F19500 = 19500,
        [Description("19.0K")]
        F19000 = 19000,
        [Description("18.5K")]
        F18500 = 18500,
        [Description("18.0K")]
        F18000 = 18000,
        [Description("17.5K")]
        F17500 = 17500,
        /// <summary>
        /// 17.1K and 17.0K differ by only 100, and the one-decimal captions keep them apart;
        /// without the decimal both would read 17K.
        /// </summary>
        [Description("17.1K")]
        F17100 = 17100,
        [Description("17.0K")]
        F17000 = 17000,
        [Description("16.5K")]
        F16500 = 16500,
        [Description("16.0K")]
        F16000 = 16000,
        [Description("15.5K")]
        F15500 = 15500,
        [Description("15.0K")]
        F15000 = 15000,
        [Description("14.7K")]
        F14700 = 14700,
        [Description("14.5K")]
        F14500 = 14500,
        [Description("14.0K")]
        F14000 = 14000,
        [Description("13.5K")]
        F13500 = 13500,
        [Description("13.3K")]
        F13300 = 13300,
        [Description("13.0K")]
        F13000 = 13000,
        [Description("12.7K")]
        F12700 = 12700,
        [Description("12.5K")]
        F12500 = 12500,
        [Description("12.0K")]
        F12000 = 12000,
        [Description("11.5K")]
        F11500 = 11500,
        [Description("11.2K")]
        F11200 = 11200,
        [Description("11.0K")]
        F11000 = 11000,
        [Description("10.9K")]
        F10900 = 10900,
        [Description("10.5K")]
        F10500 = 10500,
        [Description("10.0K")]
        F10000 = 10000,
        [Description("9.5K")]
        F9500 = 9500,
        [Description("9.2K")]
        F9200 = 9200,
        [Description("9.0K")]
        F9000 = 9000,
        [Description("8.6K")]
        F8600 = 8600,
        [Description("8.5K")]
        F8500 = 8500,
        [Description("8.2K")]
        F8200 = 8200,
        [Description("8.0K")]
        F8000 = 8000,
        [Description("7.5K")]
        F7500 = 7500,
        [Description("7.1K")]
        F7100 = 7100,
        [Description("7.0K")]
        F7000 = 7000,
        [Description("6.7K")]
        F6700 = 6700,
        [Description("6.5K")]
        F6500 = 6500,
        [Description("6.3K")]
        F6300 = 6300,
        [Description("6.0K")]
        F6000 = 6000,
        [Description("5.7K")]
        F5700 = 5700,
        [Description("5.6K")]
        F5600 = 5600,
        [Description("5.5K")]
        F5500 = 5500,
        [Description("5.3K")]
        F5300 = 5300,
        [Description("5.2K")]
        F5200 = 5200,
        [Description("5.0K")]
        F5000 = 5000,
        [Description("4.8K")]
        F4800 = 4800,
        [Description("4.7K")]
        F4700 = 4700,
        [Description("4.6K")]
        F4600 = 4600,
        [Description("4.5K")]
        F4500 = 4500,
        [Description("4.4K")]
        F4400 = 4400,
        [Description("4.3K")]
        F4300 = 4300,
        [Description("4.1K")]
        F4100 = 4100,
        [Description("4.0K")]
        F4000 = 4000,
        [Description("3.9K")]
        F3900 = 3900,
        /// <summary>
        /// Lowest rate, 3800; nothing below it is defined.
        /// </summary>
        [Description("3.8K")]
        F3800 = 3800
    }
}
