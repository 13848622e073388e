/*
 * Version strings are built from constant parts at compile time. MainVersion is "1.32",
 * FullVersion is "1.32.0.32323", and NugetVersion "1.32.32323" drops Build.
 */
namespace Quaneno.QCode.Compiler.NY45
{
    class QuanenoVersion
    {
        public const string Major = "1";
        public const string Minor = "32";
        public const string Build = "0";
        public const string Revision = "32323";
        public const string MainVersion = Major + "." + Minor;
        public const string FullVersion = MainVersion + "." + Build + "." + Revision;
        public const string NugetVersion = MainVersion + "." + Revision;

        /// <summary>
        /// The leading "1." is written out here rather than taken from Major.
        /// </summary>
        public const string QuanenoMainVersion = "1." + Minor;
        public const string QuanenoFullVersion = QuanenoMainVersion + "." + Build + "." + Revision;
    }
}
