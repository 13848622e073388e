/*
 * Raw input carrying data, sample rate and an OptionType fixed at construction, reporting
 * ChipSeries.NY31_LA to the decoder.
 */
using Quaneno.Audio.Encode.NY3;
using Quaneno.Core;

namespace Quaneno.Audio.Decode
{
    public class NY3LARawDataDecodingConfigure : AbstractAsicsRawDataDecodingConfigure
    {
        public NY3LARawDataDecodingConfigure(byte[] data, OptionType optionType, int samplesPerSecond) : base(data, samplesPerSecond)
        {
            OptionType = optionType;
        }

        internal OptionType OptionType { get; }

        internal override ChipSeries ChipSeries => ChipSeries.NY31_LA;
    }
}
