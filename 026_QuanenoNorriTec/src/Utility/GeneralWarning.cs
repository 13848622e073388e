namespace Quaneno.NorriTec.Utility
{
    /// <summary>
    /// MessageBook numbers of the warnings asked before an edit.
    /// </summary>
    public static class GeneralWarning
    {
        /// <summary>
        /// "Some nodes will be lost. Continue?", asked before a section is shortened.
        /// </summary>
        public const int ConfirmChannelTimeReduce = 2;
    }
}
