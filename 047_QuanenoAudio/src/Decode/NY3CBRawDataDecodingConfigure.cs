/*
 * Raw NY3_CB input with only data and sample rate, reporting ChipSeries.NY3_CB.
 */
using Quaneno.Core;

namespace Quaneno.Audio.Decode
{
    public class NY3CBRawDataDecodingConfigure : AbstractAsicsRawDataDecodingConfigure
    {
        public NY3CBRawDataDecodingConfigure(byte[] data, int samplesPerSecond) : base(data, samplesPerSecond)
        {
        }

        internal override ChipSeries ChipSeries => ChipSeries.NY3_CB;
    }
}
