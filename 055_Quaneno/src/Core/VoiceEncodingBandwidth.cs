using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// Each value is the bandwidth in Hz, and the label shows it in kHz. For example, K4400 is 4400
    /// and is labelled "4.4". UNKNOWN is -1.
    /// </summary>
    public enum VoiceEncodingBandwidth
    {
        [Description("Unknown")]
        UNKNOWN = -1,
        [Description("4.0")]
        K4000 = 4000,
        [Description("4.4")]
        K4400 = 4400,
        [Description("4.8")]
        K4800 = 4800,
        [Description("5.2")]
        K5200 = 5200,
        [Description("5.6")]
        K5600 = 5600,
        [Description("6.0")]
        K6000 = 6000,
        [Description("6.4")]
        K6400 = 6400,
        [Description("6.8")]
        K6800 = 6800,
        [Description("7.2")]
        K7200 = 7200,
        [Description("7.6")]
        K7600 = 7600,
        [Description("8.0")]
        K8000 = 8000,
        /// <summary>
        /// Above 8.0, the steps widen from 400 Hz to 2000 Hz.
        /// </summary>
        [Description("10.0")]
        K10000 = 10000,
        [Description("12.0")]
        K12000 = 12000,
        [Description("14.0")]
        K14000 = 14000,
        [Description("16.0")]
        K16000 = 16000,
    }
}
