using System;
using System.Globalization;

namespace Quaneno.Core
{
    /// <summary>
    /// A product version kept as its four text parts (major, minor, build, revision), e.g. "4",
    /// "70", "241122", "00", with numeric views of each part.
    /// </summary>
    public class ProductVersion : IComparable<ProductVersion>
    {
        public ProductVersion()
            : this("0", "00", "0", "00")
        {
        }

        public ProductVersion(string major, string minor, string build, string revision)
        {
            Major = major;
            Minor = minor;
            Build = build;
            Revision = revision;
            ReleaseType = ProductReleaseType.Release;
        }

        public string Major { get; set; }

        public string Minor { get; set; }

        public string Build { get; set; }

        public string Revision { get; set; }

        public ProductReleaseType ReleaseType { get; set; }

        public int MajorNumber => ToNumber(Major);

        public int MinorNumber => ToNumber(Minor);

        public int BuildNumber => ToNumber(Build);

        public int RevisionNumber => ToNumber(Revision);

        /// <summary>
        /// "major.minor", e.g. "4.70".
        /// </summary>
        public string MainVersion => string.Format("{0}.{1}", Major, Minor);

        /// <summary>
        /// "major.minor.build", e.g. "4.70.241122".
        /// </summary>
        public string BuildVersion => string.Format("{0}.{1}.{2}", Major, Minor, Build);

        /// <summary>
        /// "major.minor.build.revision", e.g. "4.70.241122.00".
        /// </summary>
        public string FullVersion => string.Format("{0}.{1}.{2}.{3}", Major, Minor, Build, Revision);

        /// <summary>
        /// Compares major and minor with the given numbers: below zero when this version is older.
        /// </summary>
        public int CompareTo(int major, int minor)
        {
            int result = MajorNumber.CompareTo(major);
            return result != 0 ? result : MinorNumber.CompareTo(minor);
        }

        /// <summary>
        /// Compares major and minor, and with <paramref name="fullCompare"/> also build and
        /// revision. A null version counts as older than any.
        /// </summary>
        public int CompareTo(ProductVersion other, bool fullCompare)
        {
            if (other == null)
            {
                return 1;
            }
            int result = CompareTo(other.MajorNumber, other.MinorNumber);
            if (result != 0 || !fullCompare)
            {
                return result;
            }
            result = BuildNumber.CompareTo(other.BuildNumber);
            return result != 0 ? result : RevisionNumber.CompareTo(other.RevisionNumber);
        }

        public int CompareTo(ProductVersion other)
        {
            return CompareTo(other, true);
        }

        public override string ToString()
        {
            return FullVersion;
        }

        private static int ToNumber(string text)
        {
            int value;
            return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
        }
    }
}
