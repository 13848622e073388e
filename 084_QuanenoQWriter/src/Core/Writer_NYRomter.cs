/*
 * Describes the NY ROM writer, an EV board writer that supports FDB bin comparison and gives
 * preview warnings for old NY7x boards and bins without a recommended IC.
 */
using Quaneno.Core;
using Quaneno.USBClassLibrary;

namespace Quaneno.QWriter.Core
{
    class Writer_NYRomter : Writer_RomterBase
    {
        public override int CurrentFirmwareVersion { get; } = NYRomter.CURRENT_FIRMWARE;
        public override bool SupportFdbBinCompare { get; } = true;
        internal Writer_NYRomter(IDevice device) : base(device)
        {
        }

        /// <summary>
        /// Each check returns at once, so the deprecated-board warning hides the missing-IC
        /// warning. For example, an NY7x board at revision 3 gets the deprecation warning even when
        /// the bin lacks a recommended IC.
        /// </summary>
        public override FdbPreviewResult WritePreview(absBinFile binfile, System.DateTime remindDate)
        {
            if (binfile == null)
            {
                return new FdbPreviewResult(PreviewResultType.Error, MessageTable.NO_BIN_FILE);
            }

            if (Device is not IEVDevice iEvDevice)
            {
                return new FdbPreviewResult(PreviewResultType.Error, MessageTable.FDB_WRITER_NOT_CONNECTED);
            }
            var result = iEvDevice.GetEvType(out var ev);

            if (!result.Success)
            {
                return new FdbPreviewResult(PreviewResultType.Error, result.Messages, ev);
            }

            if (ev.Family == ChipFamily.NY7x && (int)ev.Revision <= 4)
            {
                // The board name comes from the board-hardware naming in
                // Writer_RomterBase.GetEvName.
                var boardType = this.GetEvName(ev);
                return new FdbPreviewResult(PreviewResultType.Warning, string.Format(MessageTable.DEPRECATED_VALRATRA_EV, boardType), ev);
            }

            if (!binfile.HasRecommendedIC)
            {
                // The warning names the bin's recommended EV board, not an FDB.
                return new FdbPreviewResult(PreviewResultType.Warning, string.Format(MessageTable.NO_RECOMMENDED_IC_FDB, binfile.RecommendedEvBoard), ev);
            }

            return new FdbPreviewResult(PreviewResultType.Ok, MessageTable.OK, ev);
        }

    }
}
