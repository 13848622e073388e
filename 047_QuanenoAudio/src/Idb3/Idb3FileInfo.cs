namespace Quaneno.Audio.Idb3
{
    /// <summary>
    /// Info chunk of an IDB3 package. Version 0 packages hold their zip entries behind the zip
    /// password (Idb3File removes it when reading them); this class writes version 1.0.
    /// </summary>
    public class Idb3FileInfo
    {
        internal readonly Quaneno.Core.Version Version = new Quaneno.Core.Version(1, 0, 0, 0);

        public Quaneno.Core.Version FileFormatVersion { get; private set; }

        /// <summary>
        /// Bytes after the known fields, kept so they are written back unchanged.
        /// </summary>
        internal byte[] ExtraData { get; set; } = new byte[0];

        public Idb3FileInfo()
        {
            FileFormatVersion = new Quaneno.Core.Version(Version.Major, Version.Minor, 0, 0);
        }
    }
}
