/*
 * Abstract SPI bin file info that passes empty strings plus the chip series to BinFileInfo, keeps
 * the chip family, and defaults Version to 2, 00, 0, 00.
 */
using Quaneno.Core;

namespace Quaneno.Bin.Core
{
    public abstract class SpiBinFileInfo : BinFileInfo
    {
        public ChipFamily ChipFamily { get; internal set; }
        public ProductVersion Version { get; internal set; } = new ProductVersion("2", "00", "0", "00");

        protected SpiBinFileInfo(ChipFamily chipFamily, ChipSeries chipSeries)
            : base(string.Empty, string.Empty, chipSeries, string.Empty)
        {
            this.ChipFamily = chipFamily;
        }
    }
}
