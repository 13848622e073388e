using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    /// <inheritdoc />
    public class M5xFileInfo: IFileInfo
    {
        internal readonly Version Version = new Version(0, 0, 0, 0);

        /// <summary>
        /// Decoded File format version
        /// </summary>
        public Version FileFormatVersion { get; private set; } = new Version(0, 0, 0, 0);

        /// <summary>
        /// used to keep original formatting when compilink .m5x
        /// </summary>
        internal byte[] ExtraData { get; set; } = new byte[0];

        public M5xFileInfo()
        {
            FileFormatVersion = new Version(Version.Major, Version.Minor, 0, 0);
        }
    }
}
