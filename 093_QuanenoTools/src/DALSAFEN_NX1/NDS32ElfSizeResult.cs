using System.Collections.Generic;

namespace Quaneno.Tools.DALSAFEN_NX1
{
    /// <summary>
    /// NDS32 ELF file size usage
    /// </summary>
    public sealed class NDS32ElfSizeResult
    {
        /// <summary>
        /// Program Size in xData Area.
        /// </summary>
        public int ProgramSize = 0;

        /// <summary>
        /// RAM Size in xData Area.
        /// </summary>
        public int RamSize = 0;

        /// <summary>
        /// RO Data Size in xData Area.
        /// </summary>
        public int RoDataSize = 0;

        /// <summary>
        /// Flash-RW Size in xData Area.
        /// </summary>
        public int FlashRwDataSize = 0;

        /// <summary>
        /// XIP image size.
        /// </summary>
        public int XIPSize = 0;

        /// <summary>
        /// Total OTP data size.
        /// </summary>
        public int TotalSize = 0;

        /// <summary>
        /// Size of other sections
        /// </summary>
        public Dictionary<string, int> OtherSectionSizes = new Dictionary<string, int>();
    }
}
