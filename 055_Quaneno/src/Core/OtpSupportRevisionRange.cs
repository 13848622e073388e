namespace Quaneno.Core
{
    /// <summary>
    /// Defines a chip series revisions range.
    /// </summary>
    public struct OtpSupportRevisionRange
    {
        /// <summary>
        /// Both bounds are plain ints and no order between them is enforced here.
        /// </summary>
        public int StartChipId0;
        public int LastChipId0;
    }
}
