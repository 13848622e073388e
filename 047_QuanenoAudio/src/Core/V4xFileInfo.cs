using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Descriptor of the v4x (NY4) encoded voice file. FileFormatVersion keeps only Major and Minor of Version; Minor is the newest layout
    /// the info chunk reader knows.
    /// </summary>
    public class V4xFileInfo : IQioEncodedAudioSourceInfo
    {
        internal readonly Quaneno.Core.Version Version = new Quaneno.Core.Version(0, 4, 0, 0);

        public Quaneno.Core.Version FileFormatVersion { get; private set; } = new Quaneno.Core.Version(0, 0, 0, 0);

        /// <summary>
        /// Bytes after the known fields, kept so they are written back unchanged.
        /// </summary>
        internal byte[] ExtraData { get; set; } = new byte[0];

        public VoiceEncodingFactor Factor { get; set; }

        public int SamplesPerSecond { get; set; }

        public NY4VoiceFrameSize FrameSize { get; set; }

        public bool NoiseFilter { get; set; }

        public bool IsDifferentialMode { get; set; }

        public bool NoiseFilterEq { get; set; }

        public NoiseFilterEqOptimizerType NoiseFilterEqValue { get; set; }

        public bool HasMarkOnly { get; set; }

        public List<int> QioMaskChannel { get; set; } = new List<int>();

        public bool HasQio { get; set; }

        public List<int> SoftwareQioUsedChannel { get; set; } = new List<int>();

        /// <summary>
        /// Number of software QIO channels in use.
        /// </summary>
        public int SoftwareQioChannelCount => SoftwareQioUsedChannel?.Count ?? 0;

        public List<int> MarkIndex { get; } = new List<int>();

        public V4xFileInfo()
        {
            FileFormatVersion = new Quaneno.Core.Version(Version.Major, Version.Minor, 0, 0);
        }
    }
}
