using System.Collections.Generic;
using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Descriptor of the t2x tone file. FileFormatVersion keeps only Major and Minor of Version; Minor is the newest layout
    /// the info chunk reader knows.
    /// </summary>
    public class T2xFileInfo : IFileInfo
    {
        internal readonly Quaneno.Core.Version Version = new Quaneno.Core.Version(0, 0, 0, 0);

        public Quaneno.Core.Version FileFormatVersion { get; private set; } = new Quaneno.Core.Version(0, 0, 0, 0);

        /// <summary>
        /// Bytes after the known fields, kept so they are written back unchanged.
        /// </summary>
        internal byte[] ExtraData { get; set; } = new byte[0];

        public byte ChannelCount { get; set; }

        public int EncodeFormat { get; set; }

        public Dictionary<int, PatchSettingType> EncodeNodePatch { get; } = new Dictionary<int, PatchSettingType>();

        public uint PlayTime { get; set; }

        public ushort Tempo { get; set; }

        public T2xFileInfo()
        {
            FileFormatVersion = new Quaneno.Core.Version(Version.Major, Version.Minor, 0, 0);
        }
    }
}
