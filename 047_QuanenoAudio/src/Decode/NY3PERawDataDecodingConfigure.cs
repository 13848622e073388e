/*
 * NY3_DB-shaped configure for NY3_PE data: the QIoType is always QIoType.First and ChipSeries
 * reports NY3_PE.
 */
using Quaneno.Audio.Encode.NY3;
using Quaneno.Core;

namespace Quaneno.Audio.Decode
{
    public class NY3PERawDataDecodingConfigure : NY3DBRawDataDecodingConfigure
    {
        public NY3PERawDataDecodingConfigure(byte[] data, int samplesPerSecond) : base(data, QIoType.First, samplesPerSecond)
        {
        }

        internal override ChipSeries ChipSeries => ChipSeries.NY3_PE;
    }
}
