/*
 * Holds the ADPCM 5-bit values for the twelve factors from SourceRate0_7200 to SourceRate0_16000,
 * rising from 5059 to 6000. Higher factors have no entry, so GetBitRateValue returns DefaultValue
 * for them.
 */
using Quaneno.Core;

namespace Quaneno.Audio.Encode.NXP
{
    internal class ADPCM5BitRateCollection : AbstractBitRateCollection
    {
        internal ADPCM5BitRateCollection()
        {
            base[VoiceEncodingFactor.SourceRate0_7200] = 5059;
            base[VoiceEncodingFactor.SourceRate0_8000] = 5071;
            base[VoiceEncodingFactor.SourceRate0_8800] = 5090;
            base[VoiceEncodingFactor.SourceRate0_9600] = 5110;
            base[VoiceEncodingFactor.SourceRate0_10400] = 5125;
            base[VoiceEncodingFactor.SourceRate0_11200] = 5140;
            base[VoiceEncodingFactor.SourceRate0_12000] = 5170;
            base[VoiceEncodingFactor.SourceRate0_12800] = 5200;
            base[VoiceEncodingFactor.SourceRate0_13600] = 5250;
            base[VoiceEncodingFactor.SourceRate0_14400] = 5330;
            base[VoiceEncodingFactor.SourceRate0_15200] = 5500;
            base[VoiceEncodingFactor.SourceRate0_16000] = 6000;
        }

        /// <summary>
        /// Falls back to the SourceRate0_8800 entry, 5090.
        /// </summary>
        protected internal override int DefaultValue
        {
            get
            {
                return base[VoiceEncodingFactor.SourceRate0_8800];
            }
        }
    }
}
