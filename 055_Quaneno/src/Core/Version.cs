using System;

namespace Quaneno.Core
{
    /// <summary>
    /// A four-part version number (major.minor.build.revision) of a file format or a library.
    /// </summary>
    public class Version : IComparable<Version>
    {
        public Version(int major, int minor, int build, int revision)
        {
            Major = major;
            Minor = minor;
            Build = build;
            Revision = revision;
        }

        public Version(int major, int minor)
            : this(major, minor, 0, 0)
        {
        }

        public int Major { get; set; }

        public int Minor { get; set; }

        public int Build { get; set; }

        public int Revision { get; set; }

        /// <summary>
        /// "major.minor.build.revision", e.g. "4.5.10.1801".
        /// </summary>
        /// <summary>
        /// "major.minor", e.g. "4.5".
        /// </summary>
        public string MainVersion => ToString();

        public string FullVersion => string.Format("{0}.{1}.{2}.{3}", Major, Minor, Build, Revision);

        public int CompareTo(Version other)
        {
            if (other == null)
            {
                return 1;
            }
            int result = Major.CompareTo(other.Major);
            if (result == 0) result = Minor.CompareTo(other.Minor);
            if (result == 0) result = Build.CompareTo(other.Build);
            if (result == 0) result = Revision.CompareTo(other.Revision);
            return result;
        }

        public override bool Equals(object obj)
        {
            return obj is Version other && CompareTo(other) == 0;
        }

        public override int GetHashCode()
        {
            return ((Major * 397 ^ Minor) * 397 ^ Build) * 397 ^ Revision;
        }

        public override string ToString()
        {
            return string.Format("{0}.{1}", Major, Minor);
        }
    }
}
