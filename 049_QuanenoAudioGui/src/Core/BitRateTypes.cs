/*
 * Bit-rate choices whose numeric value is the rate in bits per second and whose Description is
 * that rate in kbps, e.g. K15200 = 15200 shown as "15.2".
 */
using System.ComponentModel;

namespace Quaneno.Audio.Gui.Core
{
    public enum BitRateTypes
    {
        /// <summary>
        /// UNKNOWN is -1, outside every real rate, and appears neither in OptionTree's BitRate list
        /// nor in SubbandBitRateCollection.
        /// </summary>
        [Description("Unknown")]
        UNKNOWN = -1,
        [Description("4.5")]
        K4500 = 4500,
        [Description("5.5")]
        K5500 = 5500,
        [Description("6.5")]
        K6500 = 6500,
        [Description("7.2")]
        K7200 = 7200,
        [Description("8.0")]
        K8000 = 8000,
        [Description("8.8")]
        K8800 = 8800,
        [Description("9.6")]
        K9600 = 9600,
        [Description("10.4")]
        K10400 = 10400,
        [Description("11.2")]
        K11200 = 11200,
        [Description("12.0")]
        K12000 = 12000,
        [Description("12.8")]
        K12800 = 12800,
        [Description("13.6")]
        K13600 = 13600,
        [Description("14.4")]
        K14400 = 14400,
        [Description("15.2")]
        K15200 = 15200,
        [Description("16.0")]
        K16000 = 16000,
        /// <summary>
        /// Above 16000 the steps widen to 4000.
        /// </summary>
        [Description("20.0")]
        K20000 = 20000,
        [Description("24.0")]
        K24000 = 24000,
        [Description("28.0")]
        K28000 = 28000,
        [Description("32.0")]
        K32000 = 32000,
    }
}
