/*
 * Constant version strings; FullVersion is joined at compile time into "1.42.41216.0".
 */
namespace Quaneno.Action
{
    public class Version
    {
        public const string Major = "1";
        public const string Minor = "42";
        public const string Build = "41216";
        public const string Revision = "0";

        public const string MainVersion = "1.42";
        public const string FullVersion = MainVersion + "." + Build + "." + Revision;
    }
}
