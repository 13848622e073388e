/*
 * Holds the raw bytes, sample rate, decode factor and SPI-flash flag, all fixed at construction.
 */
using Quaneno.Audio.Core;
using Quaneno.Core;

namespace Quaneno.Audio.Decode
{
    /// <summary>
    /// Raw-data decode setup for VALRATRA. File sources are never treated as SPI flash.
    /// </summary>
    public class NY7RawDataDecodingConfigure : AbstractRawDataDecodingConfigure
    {
        /// <summary>
        /// The file's Factor becomes DecodeType and its file info supplies the rate.
        /// </summary>
        public NY7RawDataDecodingConfigure(V7xFile v7XFile) : this(v7XFile.GetData(), false, v7XFile.FileInfo.SamplesPerSecond, v7XFile.FileInfo.Factor)
        {
        }

        /// <summary>
        /// Callers passing raw bytes choose the SPI-flash flag themselves.
        /// </summary>
        public NY7RawDataDecodingConfigure(byte[] data, bool isSpiFlash, int samplesPerSecond, VoiceEncodingFactor decodeType) : base(data)
        {
            SamplesPerSecond = samplesPerSecond;
            DecodeType = decodeType;
            IsSpiFlash = isSpiFlash;
        }

        internal int SamplesPerSecond { get; }

        internal VoiceEncodingFactor DecodeType { get; }

        internal bool IsSpiFlash { get; }
    }
}
