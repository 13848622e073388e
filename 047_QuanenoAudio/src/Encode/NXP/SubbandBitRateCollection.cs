/*
 * Stores sub-band values for all sixteen factors, each equal to the number in the factor's name
 * and to the matching Constants.SubbandBitRate entry. Every factor in that table has an entry
 * here, so GetBitRateValue reaches DefaultValue only for a factor outside it.
 */
using Quaneno.Core;

namespace Quaneno.Audio.Encode.NXP
{
    internal class SubbandBitRateCollection : AbstractBitRateCollection
    {
        internal SubbandBitRateCollection()
        {
            base[VoiceEncodingFactor.SourceRate0_7200] = 7200;
            base[VoiceEncodingFactor.SourceRate0_8000] = 8000;
            base[VoiceEncodingFactor.SourceRate0_8800] = 8800;
            base[VoiceEncodingFactor.SourceRate0_9600] = 9600;
            base[VoiceEncodingFactor.SourceRate0_10400] = 10400;
            base[VoiceEncodingFactor.SourceRate0_11200] = 11200;
            base[VoiceEncodingFactor.SourceRate0_12000] = 12000;
            base[VoiceEncodingFactor.SourceRate0_12800] = 12800;
            base[VoiceEncodingFactor.SourceRate0_13600] = 13600;
            base[VoiceEncodingFactor.SourceRate0_14400] = 14400;
            base[VoiceEncodingFactor.SourceRate0_15200] = 15200;
            base[VoiceEncodingFactor.SourceRate0_16000] = 16000;
            base[VoiceEncodingFactor.SourceRate0_20000] = 20000;
            base[VoiceEncodingFactor.SourceRate0_24000] = 24000;
            base[VoiceEncodingFactor.SourceRate0_28000] = 28000;
            base[VoiceEncodingFactor.SourceRate0_32000] = 32000;
        }

        /// <summary>
        /// Falls back to the SourceRate0_14400 entry, 14400.
        /// </summary>
        protected internal override int DefaultValue
        {
            get
            {
                return base[VoiceEncodingFactor.SourceRate0_14400];
            }
        }
    }
}
