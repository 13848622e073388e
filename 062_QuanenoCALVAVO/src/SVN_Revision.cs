namespace Quaneno.CALVAVO
{
    /// <summary>
    /// Provides version identification.
    /// </summary>
    internal class SVN_Revision
    {
        /// <summary>
        /// The trailing IgnoreSVN marker is kept on this line; the value matches
        /// AssemblyInfo.Revision.
        /// </summary>
        public const string Revision = "143"; // IgnoreSVN
    }
}
