namespace Quaneno.QSpeech.Domain
{
    /// <summary>
    /// FullVersion is Major.Minor.Build.Revision, here "4" + "31" + "00" + "2923". Change the parts
    /// and FullVersion together, and keep them in step with the matching strings in
    /// QuanenoAssemblyInfo.
    /// </summary>
    internal class QuanenoVersion
    {
        /// <summary>
        /// Build
        /// </summary>
        public const string Build = "00";

        /// <summary>
        /// Full version
        /// </summary>
        public const string FullVersion = "4.31.00.2923";

        /// <summary>
        /// Main version
        /// </summary>
        public const string MainVersion = "4.31";

        /// <summary>
        /// Major
        /// </summary>
        public const string Major = "4";

        /// <summary>
        /// Minor version
        /// </summary>
        public const string Minor = "31";

        /// <summary>
        /// Full version
        /// </summary>
        public const string QuanenoFullVersion = "4.31.00.2923";

        /// <summary>
        /// Main version
        /// </summary>
        public const string QuanenoMainVersion = "4.31";

        /// <summary>
        /// Revision
        /// </summary>
        public const string Revision = "2923";
    }
}
