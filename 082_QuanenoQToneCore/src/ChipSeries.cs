namespace Quaneno.QTone.Core
{
    /// <summary>
    /// The values key the per-family tables, so a new family needs entries in each of them.
    /// </summary>
    public enum ChipSeries
    {
        NY2A = 0,
        NY2B = 1,
        NY2C = 2,
        NY2D = 3,
        /// <summary>
        /// Projects of the MP3-Like tool. The core has no tables for it, so no project is read or
        /// built as this series; the domain API tells such projects apart by it.
        /// </summary>
        MP3Like = 4,

    }
}
