/*
 * Raw NY6 input with header, SPI-flash, sample-rate, decode-factor, version and QIO settings, all
 * set by the private constructor; only DecodeVersion can change afterwards.
 */
using Quaneno.Audio.Core;
using Quaneno.Core;

namespace Quaneno.Audio.Decode
{
    public class NY6RawDataDecodingConfigure : AbstractRawDataDecodingConfigure
    {
        /// <summary>
        /// File sources take the header flag, rate, PlayMode and QIO flag from file info, use
        /// version 2 and are never marked as SPI flash.
        /// </summary>
        public NY6RawDataDecodingConfigure(V6xFile v6XFile) : this(v6XFile.GetData(), v6XFile.FileInfo.HasHeader, false, v6XFile.FileInfo.SamplesPerSecond, v6XFile.FileInfo.PlayMode, 2, v6XFile.FileInfo.HasQio)
        {
        }

        /// <summary>
        /// Byte arrays are treated as SPI flash with no header; the version defaults to 2 and QIO
        /// to off.
        /// </summary>
        public NY6RawDataDecodingConfigure(byte[] data, int samplesPerSecond, VoiceEncodingFactor decodeType, int version = 2, bool hasQio = false) : this(data, false, true, samplesPerSecond, decodeType, version, hasQio)
        {
        }

        NY6RawDataDecodingConfigure(byte[] data, bool hasHeader, bool isSpiFlash, int samplesPerSecond, VoiceEncodingFactor decodeType, int version = 2, bool hasQio = false) : base(data)
        {
            HasHeader = hasHeader;
            IsSpiFlash = isSpiFlash;
            SamplesPerSecond = samplesPerSecond;
            DecodeType = decodeType;
            DecodeVersion = version;
            HasQio = hasQio;
        }

        internal int SamplesPerSecond { get; }

        internal VoiceEncodingFactor DecodeType { get; }

        internal bool HasHeader { get; }

        internal bool IsSpiFlash { get; }

        internal int DecodeVersion { get; set; }

        internal bool HasQio { get; }
    }
}
