namespace Quaneno.Bin.UpdateableResource.Enum
{
    using System.ComponentModel;

    public enum AlgorithmType
    {
        /// <summary>
        /// Numeric values are codec IDs and are not contiguous (5, 7 and 9 are unused), so do not
        /// renumber or treat them as indices.
        /// </summary>
        [Description("Unknown")]
        UNKNOWN = -1,
        /// <summary>
        /// ADPCM blocksize 4*4, delay 5, need 169 byte
        /// </summary>
        [Description("ADPCM4")]
        ADPCM4 = 1,
        /// <summary>
        /// ADPCM blocksize 5*4, delay 7, need 209 byte
        /// </summary>
        [Description("ADPCM5")]
        ADPCM5 = 2,
        /// <summary>
        /// Subband coding blocksize 1 delay  8 (0.5ms) 
        /// </summary>
        [Description("SBC-1")]
        Subband1 = 3,
        /// <summary>
        /// Code exited Linear Prediction
        /// </summary>
        [Description("CELP")]
        CELP = 4,
        /// <summary>
        /// Pulse Code Modulation
        /// </summary>
        [Description("PCM")]
        PCM = 6,
        /// <summary>
        /// Subband coding blocksize 2 delay 15 (0.9ms)
        /// </summary>
        [Description("SBC-2")]
        Subband2 = 8,
        /// <summary>
        /// Adaptive Delta Modulate 4
        /// </summary>
        [Description("ADM4")]
        ADM4 = 10,
        /// <summary>
        ///  Adaptive Delta Modulate 5
        /// </summary>
        [Description("ADM5")]
        ADM5 = 11
    }
}
