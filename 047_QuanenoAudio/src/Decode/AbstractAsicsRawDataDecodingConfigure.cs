/*
 * Adds a sample rate fixed at construction and an abstract ChipSeries, which each concrete
 * subclass reports as a constant.
 */
using Quaneno.Core;

namespace Quaneno.Audio.Decode
{
    public abstract class AbstractAsicsRawDataDecodingConfigure : AbstractRawDataDecodingConfigure
    {
        protected AbstractAsicsRawDataDecodingConfigure(byte[] data, int samplesPerSecond) : base(data)
        {
            SamplesPerSecond = samplesPerSecond;
        }

        internal int SamplesPerSecond { get; }

        internal abstract ChipSeries ChipSeries { get; }
    }
}
