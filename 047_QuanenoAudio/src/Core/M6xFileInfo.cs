using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Descriptor of the m6x (NY6) melody file. FileFormatVersion keeps only Major and Minor of Version; Minor is the newest layout
    /// the info chunk reader knows.
    /// </summary>
    public class M6xFileInfo : IFileInfo
    {
        internal readonly Quaneno.Core.Version Version = new Quaneno.Core.Version(0, 2, 0, 0);

        public Quaneno.Core.Version FileFormatVersion { get; private set; } = new Quaneno.Core.Version(0, 0, 0, 0);

        /// <summary>
        /// Bytes after the known fields, kept so they are written back unchanged.
        /// </summary>
        internal byte[] ExtraData { get; set; } = new byte[0];

        public bool IsSPIFlash { get; set; }

        public bool CodeSizeOptimization { get; set; }

        public M6xFileInfo()
        {
            FileFormatVersion = new Quaneno.Core.Version(Version.Major, Version.Minor, 0, 0);
        }
    }
}
