/*
 * Describes the NY3L ROM writer, an EV board writer that adds trim support and checks a bin only
 * against the board type it reports.
 */
using Quaneno.USBClassLibrary;

namespace Quaneno.QWriter.Core
{
    class Writer_NY3LRomter : Writer_RomterBase
    {
        public override int CurrentFirmwareVersion { get; } = NY3LRomter.CURRENT_FIRMWARE;

        internal Writer_NY3LRomter(IDevice device) : base(device)
        {
        }
        public override bool SupportTrim => true;

        /// <summary>
        /// Needs a bin and an EV-capable device. Unlike the NX programmer, it does no chip-series
        /// or recommended-IC checks, so any bin passes once the EV type query succeeds.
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

            return new FdbPreviewResult(PreviewResultType.Ok, MessageTable.OK, ev);
        }

    }
}
