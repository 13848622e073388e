/*
 * Gives each of Subband_NXP, ADPCM_NXP4Bit, ADPCM_NXP5Bit and Celp_NXP its own factor table. The
 * indexer throws KeyNotFoundException for any other algorithm.
 */
using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.Audio.Encode.NXP
{
    internal class BitRateCollection : Dictionary<VoiceEncodingAlgorithm, AbstractBitRateCollection>
    {
        internal BitRateCollection()
        {
            base[VoiceEncodingAlgorithm.Subband_NXP] = (AbstractBitRateCollection)new SubbandBitRateCollection();
            base[VoiceEncodingAlgorithm.ADPCM_NXP4Bit] = (AbstractBitRateCollection)new ADPCM4BitRateCollection();
            base[VoiceEncodingAlgorithm.ADPCM_NXP5Bit] = (AbstractBitRateCollection)new ADPCM5BitRateCollection();
            base[VoiceEncodingAlgorithm.Celp_NXP] = (AbstractBitRateCollection)new CELPBitRateCollection();
        }
    }
}
