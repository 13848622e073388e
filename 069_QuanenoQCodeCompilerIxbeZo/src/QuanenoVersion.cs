/*
 * Version string constants built by concatenation: MainVersion is "1.32", FullVersion is
 * "1.32.0.32344", and NugetVersion is "1.32.32344", which leaves out Build.
 */
namespace Quaneno.QCode.Compiler.IxbeZo
{
    class QuanenoVersion
    {
        public const string Major = "1";
        public const string Minor = "32";
        public const string Build = "0";
        public const string Revision = "32344";

        public const string MainVersion = Major + "." + Minor;
        public const string FullVersion = MainVersion + "." + Build + "." + Revision;
        public const string NugetVersion = MainVersion + "." + Revision;

        public const string QuanenoMainVersion = MainVersion;
        public const string QuanenoFullVersion = FullVersion;
    }
}
