using System.ComponentModel;

namespace Quaneno.Core
{
    /// <summary>
    /// ADPCM4 is 1, and every member after it counts up implicitly. ADM5 ends at 11, so inserting a
    /// member shifts all later values.
    /// </summary>
    public enum VoiceEncodingAlgorithm
    {
        [Description("Unknown")]
        UNKNOWN = -1,
        [Description("ADPCM4")]
        ADPCM4 = 1,
        [Description("ADPCM5")]
        ADPCM5,
        [Description("SBC-1")]
        Subband,
        [Description("CELP")]
        CELP,
        [Description("μ-LAW")]
        M_LAW,
        [Description("PCM")]
        PCM,
        /// <summary>
        /// DPCM is labelled "ADPCM".
        /// </summary>
        [Description("ADPCM")]
        DPCM,
        [Description("SBC-2")]
        Subband2,
        [Description("PCM8")]
        PCM8,
        [Description("ADM4")]
        ADM4,
        [Description("ADM5")]
        ADM5
    }
}
