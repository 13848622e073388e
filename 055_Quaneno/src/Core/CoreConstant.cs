namespace Quaneno.Core
{
    /// <summary>
    /// Constants shared by the tools.
    /// </summary>
    public static class CoreConstant
    {
        /// <summary>
        /// The chip series whose encoding options apply to VNX files (NX1).
        /// </summary>
        public const ChipSeries VNX_SERIES = ChipSeries.NX1;
    }
}
