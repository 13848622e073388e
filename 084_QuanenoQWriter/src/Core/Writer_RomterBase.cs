/*
 * Common base for ROM writers: EV board support, board-hardware naming and the recommended-IC text
 * shown for a bin.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.USBClassLibrary;
using Quaneno.USBClassLibrary.Core;
using Quaneno.Util;

namespace Quaneno.QWriter.Core
{
    abstract class Writer_RomterBase : AbstractWriter_Device
    {
        internal Writer_RomterBase(IDevice device) : base(device)
        {
        }
        public override bool SupportEvWriter => true;
        public override string GetEvName(Ev ev)
        {
            return ChipInformationService.EV_Board_HardwareName(ev.Family, false);
        }
        /// <summary>
        /// The isEv flag is ignored. Non-SPI-flash bins always show the recommended EV board title
        /// and SPI flash bins show the SPI flash text. A missing bin or unknown chip family gives
        /// an empty string.
        /// </summary>
        public override string GetRecommandIc(absBinFile binFile, bool isEv)
        {
            if (binFile == null || binFile.Chip.ChipFamily == ChipFamily.Unknown)
            {
                return string.Empty;
            }
            if (binFile.Chip.ChipFamily != ChipFamily.SPI_FLASH)
            {
                return binFile.RecommendedEvBoard.ChangeDisplayBodyTitleName();
            }
            return binFile.RecommendedSpiFlashText.ChangeDisplayBodyName();
        }
    }
}
