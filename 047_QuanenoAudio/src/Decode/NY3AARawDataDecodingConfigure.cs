/*
 * Raw NY3_AA input of data bytes and sample rate, reporting ChipSeries.NY3_AA to the decoder.
 */
using Quaneno.Core;

namespace Quaneno.Audio.Decode
{
    public class NY3AARawDataDecodingConfigure : AbstractAsicsRawDataDecodingConfigure
    {
        public NY3AARawDataDecodingConfigure(byte[] data, int samplesPerSecond) : base(data, samplesPerSecond)
        {
        }

        internal override ChipSeries ChipSeries => ChipSeries.NY3_AA;
    }
}
