namespace Quaneno.Chips.Gui
{
    /// <summary>
    /// Holds the same value as AssemblyInfo.Revision; keep both equal.
    /// </summary>
    internal class SVN_Revision
    {
        // Revision of the svn machine which gets build
        public const string Revision = "32953";
        public const string BuildDate = "250905";
    }
}
