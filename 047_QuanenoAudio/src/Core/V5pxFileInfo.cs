using System.Collections.Generic;
using Quaneno.Audio.Encode;
using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Descriptor of the v5px encoded voice file, with software and hardware QIO channels. FileFormatVersion keeps only Major and Minor of Version; Minor is the newest layout
    /// the info chunk reader knows.
    /// </summary>
    public class V5pxFileInfo : IQioEncodedAudioSourceInfo
    {
        internal readonly Quaneno.Core.Version Version = new Quaneno.Core.Version(0, 9, 0, 0);

        public Quaneno.Core.Version FileFormatVersion { get; private set; } = new Quaneno.Core.Version(0, 0, 0, 0);

        /// <summary>
        /// Bytes after the known fields, kept so they are written back unchanged.
        /// </summary>
        internal byte[] ExtraData { get; set; } = new byte[0];

        public VoiceEncodingFactor Factor { get; set; }

        public int SamplesPerSecond { get; set; }

        public int FormatVersion { get; set; }

        public bool HasHeader { get; set; }

        public bool HasMarkOnly { get; set; }

        public bool IsSpeech { get; set; }

        public bool NoiseFilterEq { get; set; }

        public NoiseFilterEqOptimizerType NoiseFilterEqValue { get; set; }

        public QIOEncodeFormatType QIOEncodeFormat { get; set; }

        public List<int> SoftwareQioMaskChannel { get; set; } = new List<int>();

        public List<int> HardwareQioUsedChannel { get; set; } = new List<int>();

        public List<int> HardwareQioMaskChannel { get; set; } = new List<int>();

        /// <summary>
        /// Number of hardware QIO channels in use.
        /// </summary>
        public int HardwareQioChannelCount => HardwareQioUsedChannel?.Count ?? 0;

        public bool HasQio { get; set; }

        public List<int> SoftwareQioUsedChannel { get; set; } = new List<int>();

        /// <summary>
        /// Number of software QIO channels in use.
        /// </summary>
        public int SoftwareQioChannelCount => SoftwareQioUsedChannel?.Count ?? 0;

        public List<int> MarkIndex { get; } = new List<int>();

        public V5pxFileInfo()
        {
            FileFormatVersion = new Quaneno.Core.Version(Version.Major, Version.Minor, 0, 0);
        }
    }
}
