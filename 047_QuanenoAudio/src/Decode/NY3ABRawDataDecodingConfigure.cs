/*
 * Raw NY3_AB input with a sample rate and an alignment address count, which the NY3_AB decoder
 * uses to trim trailing bytes.
 */
using Quaneno.Core;

namespace Quaneno.Audio.Decode
{
    public class NY3ABRawDataDecodingConfigure : AbstractAsicsRawDataDecodingConfigure
    {
        public NY3ABRawDataDecodingConfigure(byte[] data, int alignmentAddressCount, int samplesPerSecond) : base(data, samplesPerSecond)
        {
            AlignmentAddressCount = alignmentAddressCount;
        }

        internal int AlignmentAddressCount { get; }

        internal override ChipSeries ChipSeries => ChipSeries.NY3_AB;
    }
}
