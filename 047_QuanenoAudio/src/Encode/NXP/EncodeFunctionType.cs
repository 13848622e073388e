#region


#endregion

namespace Quaneno.Audio.Encode.NXP
{
    /// <summary>
    ///   Available functions.
    /// </summary>
    internal enum EncodeFunctionType
    {
        /// <summary>
        ///   midi decoding
        /// </summary>
        Midi_Decode = 0,

        /// <summary>
        ///   Encode PCM to ADPCM.
        /// </summary>
        ADPCM_Encode = 1,

        /// <summary>
        ///   Crossfader（中断）
        /// </summary>
        Crossfader = 2,

        /// <summary>
        ///   Encode PCM to G7221.
        /// </summary>
        G7221_Encode = 3,

        /// <summary>
        ///   Encode PCM to CELP .
        /// </summary>
        Celp_Encode = 4,

        /// <summary>
        ///   Encode PCM to PCM (internal use) .
        /// </summary>
        PCM_Encode = 5
    }
}
