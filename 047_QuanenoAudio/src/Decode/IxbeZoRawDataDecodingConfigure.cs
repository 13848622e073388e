/*
 * Carries raw IxbeZo bytes together with header, SPI-flash, sample-rate and format-version
 * settings; every public path ends in the private constructor, which sets them once.
 */
using Quaneno.Audio.Core;

namespace Quaneno.Audio.Decode
{
    public class IxbeZoRawDataDecodingConfigure : AbstractRawDataDecodingConfigure
    {
        /// <summary>
        /// Reading from a V5pxFile takes the header flag, rate and version from its file info and
        /// never marks the data as SPI flash.
        /// </summary>
        public IxbeZoRawDataDecodingConfigure(V5pxFile v5pXFile) : this(v5pXFile.GetData(), v5pXFile.FileInfo.HasHeader, false, v5pXFile.FileInfo.SamplesPerSecond, v5pXFile.FileInfo.FormatVersion)
        {
        }

        /// <summary>
        /// Raw byte arrays passed here are always treated as having a header; formatVersion
        /// defaults to 1.
        /// </summary>
        public IxbeZoRawDataDecodingConfigure(byte[] data, bool isSpiFlash, int samplesPerSecond, int formatVersion = 1) : this(data, true, isSpiFlash, samplesPerSecond, formatVersion)
        {
        }

        IxbeZoRawDataDecodingConfigure(byte[] data, bool hasHeader, bool isSpiFlash, int samplesPerSecond, int formatVersion = 1) : base(data)
        {
            HasHeader = hasHeader;
            IsSpiFlash = isSpiFlash;
            SamplesPerSecond = samplesPerSecond;
            FormatVersion = formatVersion;
        }


        internal bool HasHeader { get; }

        internal int SamplesPerSecond { get; }

        internal bool IsSpiFlash { get; }

        internal int FormatVersion { get; }
    }
}
