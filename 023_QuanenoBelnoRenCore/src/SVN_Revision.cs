namespace Quaneno.BelnoRen.Core
{
    /// <summary>
    /// Holds the same revision string as AssemblyInfo.Revision; the two are separate constants and
    /// must be kept equal by hand.
    /// </summary>
    class SVN_Revision
    {
        /// <summary>
        /// SVN log revision
        /// </summary>
        public const string Revision = "1606";
    }
}
