/*
 * Raw NY3_DB input that adds a QIoType to the data and sample rate; it reports ChipSeries.NY3_DB
 * unless a subclass overrides it.
 */
using Quaneno.Audio.Encode.NY3;
using Quaneno.Core;

namespace Quaneno.Audio.Decode
{
    public class NY3DBRawDataDecodingConfigure : AbstractAsicsRawDataDecodingConfigure
    {
        public NY3DBRawDataDecodingConfigure(byte[] data, QIoType qIoType, int samplesPerSecond) : base(data, samplesPerSecond)
        {
            QIoType = qIoType;
        }

        internal QIoType QIoType { get; private set; }

        internal override ChipSeries ChipSeries => ChipSeries.NY3_DB;
    }
}
