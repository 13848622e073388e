/*
 * Carries IFileInfo metadata: an internal version, a public format version built from it at
 * construction, and an extra byte payload.
 */
using Quaneno.Core;

namespace Quaneno.Audio.Core
{
    public class T5xFileInfo : IFileInfo
    {
        internal readonly Quaneno.Core.Version Version = new Quaneno.Core.Version(0, 0, 0, 0);

        public Quaneno.Core.Version FileFormatVersion { get; private set; } = new Quaneno.Core.Version(0, 0, 0, 0);

        internal byte[] ExtraData { get; set; } = new byte[0];

        public T5xFileInfo()
        {
            FileFormatVersion = new Quaneno.Core.Version(Version.Major, Version.Minor, 0, 0);
        }
    }
}
