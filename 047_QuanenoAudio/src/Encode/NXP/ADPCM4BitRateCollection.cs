/*
 * Holds the ADPCM 4-bit values for the twelve factors from SourceRate0_7200 to SourceRate0_16000,
 * rising from 4063 to 5000. Higher factors have no entry, so GetBitRateValue returns DefaultValue
 * for them.
 */
using Quaneno.Core;

namespace Quaneno.Audio.Encode.NXP
{
    internal class ADPCM4BitRateCollection : AbstractBitRateCollection
    {
        internal ADPCM4BitRateCollection()
        {
            base[VoiceEncodingFactor.SourceRate0_7200] = 4063;
            base[VoiceEncodingFactor.SourceRate0_8000] = 4071;
            base[VoiceEncodingFactor.SourceRate0_8800] = 4083;
            base[VoiceEncodingFactor.SourceRate0_9600] = 4100;
            base[VoiceEncodingFactor.SourceRate0_10400] = 4125;
            base[VoiceEncodingFactor.SourceRate0_11200] = 4170;
            base[VoiceEncodingFactor.SourceRate0_12000] = 4250;
            base[VoiceEncodingFactor.SourceRate0_12800] = 4330;
            base[VoiceEncodingFactor.SourceRate0_13600] = 4500;
            base[VoiceEncodingFactor.SourceRate0_14400] = 4670;
            base[VoiceEncodingFactor.SourceRate0_15200] = 4800;
            base[VoiceEncodingFactor.SourceRate0_16000] = 5000;
        }

        /// <summary>
        /// Falls back to the SourceRate0_10400 entry, 4125.
        /// </summary>
        protected internal override int DefaultValue
        {
            get
            {
                return base[VoiceEncodingFactor.SourceRate0_10400];
            }
        }
    }
}
