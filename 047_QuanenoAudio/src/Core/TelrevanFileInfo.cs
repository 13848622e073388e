using Quaneno.Core;
using Quaneno.Util;

namespace Quaneno.Audio.Core
{
    /// <summary>
    /// Information chunk of a telrevan file: the format version and the number of syncs.
    /// </summary>
    public class TelrevanFileInfo : IFileInfo, ICloneable<TelrevanFileInfo>, System.ICloneable
    {
        internal readonly Quaneno.Core.Version Version = new Quaneno.Core.Version(0, 0, 0, 0);

        public Quaneno.Core.Version FileFormatVersion { get; private set; } = new Quaneno.Core.Version(0, 0, 0, 0);

        /// <summary>
        /// Number of syncs (output channels) of the file.
        /// </summary>
        public byte SyncCount { get; set; } = 1;

        public TelrevanFileInfo()
        {
            FileFormatVersion = new Quaneno.Core.Version(Version.Major, Version.Minor, 0, 0);
        }

        public TelrevanFileInfo Clone()
        {
            return new TelrevanFileInfo
            {
                FileFormatVersion = new Quaneno.Core.Version(FileFormatVersion.Major, FileFormatVersion.Minor, 0, 0),
                SyncCount = SyncCount,
            };
        }

        object System.ICloneable.Clone()
        {
            return Clone();
        }
    }
}
