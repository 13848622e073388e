/*
 * IR carrier frequencies stored in hundredths of a kilohertz, that is in tens of hertz, so K3846
 * holds 3846 and is shown as 38.46 KHz. Every member has an explicit, distinct value; they are
 * declared from highest to lowest; and no member is 0, so an unset value names none of them.
 */
using System.ComponentModel;

namespace Quaneno.Bin.Core.Options
{
    public enum IrFrequencyType
    {
        /// <summary>
        /// The first sixteen entries are 1000 KHz divided by 1 through 16 in turn; for example,
        /// 1000 / 7 ≈ 142.86 KHz gives K14286, and 1000 / 16 = 62.5 KHz gives K6250.
        /// </summary>
        [Description("1000.00 KHz")]
        K100000 = 100000,
        [Description("500.00 KHz")]
        K50000 = 50000,
        [Description("333.33 KHz")]
        K33333 = 33333,
        [Description("250.00 KHz")]
        K25000 = 25000,
        [Description("200.00 KHz")]
        K20000 = 20000,
        [Description("166.67 KHz")]
        K16667 = 16667,
        [Description("142.86 KHz")]
        K14286 = 14286,
        [Description("125.00 KHz")]
        K12500 = 12500,
        [Description("111.11 KHz")]
        K11111 = 11111,
        [Description("100.00 KHz")]
        K10000 = 10000,
        [Description("90.91 KHz")]
        K9091 = 9091,
        [Description("83.33 KHz")]
        K8333 = 8333,
        [Description("76.92 KHz")]
        K7692 = 7692,
        [Description("71.43 KHz")]
        K7143 = 7143,
        [Description("66.67 KHz")]
        K6667 = 6667,
        [Description("62.50 KHz")]
        K6250 = 6250,
        /// <summary>
        /// From 60 down to 30 KHz, every whole kilohertz has a member stored as kilohertz times
        /// 100, so 59 KHz is K5900; 50 and 40 KHz each appear once, as K5000 and K4000.
        /// </summary>
        [Description("60 KHz")]
        K6000 = 6000,
        [Description("59 KHz")]
        K5900 = 5900,
        /// <summary>
        /// Between the whole values sit the divided entries for divisors 17 to 32, such as 58.82
        /// for 1000 / 17 and 31.25 for 1000 / 32, each placed by size among its neighbours.
        /// </summary>
        [Description("58.82 KHz")]
        K5882 = 5882,
        [Description("58 KHz")]
        K5800 = 5800,
        [Description("57 KHz")]
        K5700 = 5700,
        [Description("56 KHz")]
        K5600 = 5600,
        [Description("55.56 KHz")]
        K5556 = 5556,
        [Description("55 KHz")]
        K5500 = 5500,
        [Description("54 KHz")]
        K5400 = 5400,
        [Description("53 KHz")]
        K5300 = 5300,
        [Description("52.63 KHz")]
        K5263 = 5263,
        [Description("52 KHz")]
        K5200 = 5200,
        [Description("51 KHz")]
        K5100 = 5100,
        [Description("50.00 KHz")]
        K5000 = 5000,
        [Description("49 KHz")]
        K4900 = 4900,
        [Description("48 KHz")]
        K4800 = 4800,
        [Description("47.62 KHz")]
        K4762 = 4762,
        [Description("47 KHz")]
        K4700 = 4700,
        [Description("46 KHz")]
        K4600 = 4600,
        [Description("45.46 KHz")]
        K4546 = 4546,
        [Description("45 KHz")]
        K4500 = 4500,
        [Description("44 KHz")]
        K4400 = 4400,
        [Description("43.48 KHz")]
        K4348 = 4348,
        [Description("43 KHz")]
        K4300 = 4300,
        [Description("42 KHz")]
        K4200 = 4200,
        [Description("41.67 KHz")]
        K4167 = 4167,
        [Description("41 KHz")]
        K4100 = 4100,
        [Description("40.00 KHz")]
        K4000 = 4000,
        [Description("39 KHz")]
        K3900 = 3900,
        [Description("38.46 KHz")]
        K3846 = 3846,
        [Description("38 KHz")]
        K3800 = 3800,
        [Description("37.04 KHz")]
        K3704 = 3704,
        [Description("37 KHz")]
        K3700 = 3700,
        [Description("36 KHz")]
        K3600 = 3600,
        [Description("35.71 KHz")]
        K3571 = 3571,
        [Description("35 KHz")]
        K3500 = 3500,
        [Description("34.48 KHz")]
        K3448 = 3448,
        [Description("34 KHz")]
        K3400 = 3400,
        /// <summary>
        /// K3333 (33.33 KHz) and K33333 (333.33 KHz) differ by one digit, because a name copies the
        /// stored value, not the kilohertz; K1667 and K16667 are a similar pair.
        /// </summary>
        [Description("33.33 KHz")]
        K3333 = 3333,
        [Description("33 KHz")]
        K3300 = 3300,
        [Description("32.26 KHz")]
        K3226 = 3226,
        [Description("32 KHz")]
        K3200 = 3200,
        [Description("31.25 KHz")]
        K3125 = 3125,
        [Description("31 KHz")]
        K3100 = 3100,
        [Description("30 KHz")]
        K3000 = 3000,
        /// <summary>
        /// Below 30 KHz only divided entries remain, and the divisor rises in steps of 4 from 36 to
        /// 128, so 27.78 is 1000 / 36 and 25.00 is 1000 / 40.
        /// </summary>
        [Description("27.78 KHz")]
        K2778 = 2778,
        [Description("25.00 KHz")]
        K2500 = 2500,
        [Description("22.73 KHz")]
        K2273 = 2273,
        [Description("20.83 KHz")]
        K2083 = 2083,
        [Description("19.23 KHz")]
        K1923 = 1923,
        [Description("17.86 KHz")]
        K1786 = 1786,
        [Description("16.67 KHz")]
        K1667 = 1667,
        [Description("15.63 KHz")]
        K1563 = 1563,
        [Description("14.71 KHz")]
        K1471 = 1471,
        [Description("13.89 KHz")]
        K1389 = 1389,
        [Description("13.16 KHz")]
        K1316 = 1316,
        [Description("12.50 KHz")]
        K1250 = 1250,
        [Description("11.90 KHz")]
        K1190 = 1190,
        [Description("11.36 KHz")]
        K1136 = 1136,
        [Description("10.87 KHz")]
        K1087 = 1087,
        [Description("10.42 KHz")]
        K1042 = 1042,
        [Description("10.00 KHz")]
        K1000 = 1000,
        [Description("9.62 KHz")]
        K962 = 962,
        [Description("9.26 KHz")]
        K926 = 926,
        [Description("8.93 KHz")]
        K893 = 893,
        [Description("8.62 KHz")]
        K862 = 862,
        [Description("8.33 KHz")]
        K833 = 833,
        [Description("8.06 KHz")]
        K806 = 806,
        /// <summary>
        /// K781 holds the lowest value, 1000 / 128 = 7.8125 KHz, shown as 7.81 KHz.
        /// </summary>
        [Description("7.81 KHz")]
        K781 = 781,
    }
}
