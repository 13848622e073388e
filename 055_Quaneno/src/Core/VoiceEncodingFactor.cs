using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// The values do not follow label order. For example, "13" is 18, "-2 L" is 24 and "0" is 26.
    /// Keep each number as declared.
    /// </summary>
    public enum VoiceEncodingFactor
    {
        [Description("Unknown")]
        UNKNOWN = -1,
        [Description("-2 L")]
        F2_Negative = 24,
        [Description("-1")]
        F1_Negative = 25,
        [Description("0")]
        F0 = 26,
        [Description("1 L")]
        F1 = 1,
        [Description("2")]
        F2 = 2,
        [Description("3")]
        F3 = 3,
        [Description("4")]
        F4 = 4,
        [Description("5")]
        F5 = 5,
        [Description("6 M")]
        F6 = 6,
        [Description("7")]
        F7 = 7,
        [Description("8")]
        F8 = 8,
        [Description("9")]
        F9 = 9,
        [Description("10")]
        F10 = 10,
        [Description("11")]
        F11 = 11,
        [Description("12 H")]
        F12 = 12,
        /// <summary>
        /// Factors 13 to 16 are at 18 to 21, after the PCM and ADPCM entries at 13 to 17.
        /// </summary>
        [Description("13")]
        F13 = 18,
        [Description("14")]
        F14 = 19,
        [Description("15")]
        F15 = 20,
        [Description("16 H")]
        F16 = 21,
        [Description("PCM")]
        PCM = 13,
        [Description("ADPCM")]
        DPCM = 14,
        [Description("PCM8")]
        PCM8 = 15,
        [Description("PCM12")]
        PCM12 = 16,
        [Description("ADPCM6")]
        ADPCM6 = 17,
        /// <summary>
        /// ADPCM4 and ADPCM5 are 22 and 23, sitting between F16 at 21 and the negative factors at
        /// 24.
        /// </summary>
        [Description("ADPCM4")]
        ADPCM4 = 22,
        [Description("ADPCM5")]
        ADPCM5 = 23,
    }
}
