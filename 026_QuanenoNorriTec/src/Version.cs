namespace Quaneno.NorriTec
{
    /// <summary>
    /// FullVersion and the Quaneno strings repeat Major, Minor, Build and Revision as literals, so
    /// all of them must change together.
    /// </summary>
    public class Version
    {
        public const string Major = "1";
        public const string Minor = "71";
        public const string Build = "51201";
        public const string NyBuild = "181018";
        public const string Revision = "00";
        public const string MainVersion = "1.71";
        public const string FullVersion = "1.71.51201.00";

        public const string QuanenoMainVersion = "1.71";
        public const string QuanenoBuildVersion = "Build: 181018.00";
        public const string QuanenoFullVersion = "1.71 Build: 181018.00";
    }
}
