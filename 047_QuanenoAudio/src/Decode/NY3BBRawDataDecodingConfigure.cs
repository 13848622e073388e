/*
 * Raw NY3_BB input with data, sample rate and an alignment address count, shaped like the NY3_AB
 * configure, reporting ChipSeries.NY3_BB.
 */
using Quaneno.Core;

namespace Quaneno.Audio.Decode
{
    public class NY3BBRawDataDecodingConfigure : AbstractAsicsRawDataDecodingConfigure
    {
        public NY3BBRawDataDecodingConfigure(byte[] data, int alignmentAddressCount, int samplesPerSecond) : base(data, samplesPerSecond)
        {
            AlignmentAddressCount = alignmentAddressCount;
        }

        internal int AlignmentAddressCount { get; }

        internal override ChipSeries ChipSeries => ChipSeries.NY3_BB;
    }
}
