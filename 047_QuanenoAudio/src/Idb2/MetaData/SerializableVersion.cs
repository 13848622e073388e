namespace Quaneno.Audio.Idb2.MetaData
{
    /// <summary>
    /// Major and minor version of an instrument database, kept as settable properties so the
    /// metadata can be written to and read from XML.
    /// </summary>
    public class SerializableVersion
    {
        public SerializableVersion()
        {
        }

        public SerializableVersion(int major, int minor)
        {
            Major = major;
            Minor = minor;
        }

        public int Major { get; set; }

        public int Minor { get; set; }

        public override string ToString()
        {
            return string.Format("{0}.{1}", Major, Minor);
        }
    }
}
