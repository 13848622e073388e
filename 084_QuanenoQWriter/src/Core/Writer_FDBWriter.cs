/*
 * Defines the FDB writer wrappers. An abstract base turns on EV writing, FDB bin compare, output
 * voltage and erase status, and implements EV naming, recommended-IC text and the pre-write check.
 * A concrete class adds only the current firmware version. WritePreview runs its checks in a fixed
 * order and returns at the first one that applies, so an earlier error hides any later warning.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.USBClassLibrary;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.Util;
using Quaneno.Util;
using System;

namespace Quaneno.QWriter.Core
{
    internal class Writer_FDBWriter : Writer_FDBWriterBase
    {
        public override int CurrentFirmwareVersion { get; } = FDBWriter.CURRENT_FIRMWARE;
        internal Writer_FDBWriter(IDevice device) : base(device)
        {
        }
    }
    internal abstract class Writer_FDBWriterBase : AbstractWriter_Device
    {
        public override bool SupportEvWriter => true;
        public override bool SupportFdbBinCompare { get; } = true;
        public override bool SupportOutputVoltage { get; } = true;
        public override bool SupportFdbEraseStatus { get; } = true;
        internal Writer_FDBWriterBase(IDevice device) : base(device)
        {
        }
        public override string GetEvName(Ev ev)
        {
            // ev must not be null here; ConvertFdbName in the base checks for null before calling
            // this.
            return ChipInformationService.EV_FDB_HardwareName(ev.Family, false);
        }

        public override string GetRecommandIc(absBinFile binFile, bool isEv)
        {
            // Same guard as the base; after it, NY5B files show their recommended SPI flash text
            // and all other families show their recommended FDB, each passed through a
            // display-name helper.
            if (binFile == null || (int)binFile.Chip.ChipFamily == 255)
            {
                return string.Empty;
            }

            if (binFile.Chip.ChipFamily == ChipFamily.NY5B)
            {
                return Helper.ChangeDisplayBodyName(binFile.RecommendedSpiFlashText);
            }

            return Helper.ChangeDisplayBodyTitleName(binFile.RecommendedFDB);
        }
        public override FdbPreviewResult WritePreview(absBinFile binfile, DateTime remindDate)
        {
            if (binfile == null)
            {
                return new FdbPreviewResult(PreviewResultType.Error, MessageTable.NO_BIN_FILE, null);
            }

            // 此系列不支援，需改用其他燒錄器
            if (binfile.Chip.ChipFamily == ChipFamily.NX1)
            {
                // NX1 files are rejected with a message built from this writer's type, the NX1
                // family and the NX_Programmer device name.
                var msg = OtpUtils.GetSourceMessage(MessageCode._10047,
                    this.Type.GetDescription(),
                    ChipFamily.NX1.GetDescription(),
                    DeviceType.NX_Programmer.GetDescription());
                return new FdbPreviewResult(PreviewResultType.Error, msg, null);
            }

            var device = Device as IEVDevice;

            #region Device連線無效
            if (device == null)
            {
                return new FdbPreviewResult(PreviewResultType.Error, MessageTable.FDB_WRITER_NOT_CONNECTED, null);
            }

            Ev ev = null;
            var result = device.GetEvType(out ev);

            // Both the EV and the SPI flash interfaces are required, and lacking either one is
            // reported as not connected.
            var spiFlashDevice = Device as ISPIFlashDevice;
            if (spiFlashDevice == null)
            {
                return new FdbPreviewResult(PreviewResultType.Error, MessageTable.FDB_WRITER_NOT_CONNECTED, null);
            }
            #endregion

            // 其他連線問題
            if (!result.Success && !spiFlashDevice.HasSpiFlashChip)
            {
                // This is an error only when the EV query failed and no SPI flash chip is present;
                // with a flash chip the checks go on.
                return new FdbPreviewResult(PreviewResultType.Error, result.Messages, ev);
            }

            #region 基本檢查
            // FdbWarningMessage decides from the EV and the remind date whether to stop; when
            // Item1 is true, its ready-made result is returned as it is.
            var result1 = binfile.FdbWarningMessage(ev, remindDate);
            if (result1.Item1)
            {
                return result1.Item2;
            }
            #endregion

            // NY7第四版本低於最後一版的問題說明
            if (ev.Family == ChipFamily.VALRATRA && (int)ev.Revision <= 4)
            {
                // For example, a VALRATRA EV at revision 3 or 4 gets this warning, while revision
                // 5 goes on to the next checks.
                var name = GetEvName(ev);
                return new FdbPreviewResult(PreviewResultType.Warning, string.Format(MessageTable.DEPRECATED_VALRATRA_EV, name),ev);
            }

            // TELTENIX 新品說明
            if (ev.Family == ChipFamily.TELTENIX)
            {
                return new FdbPreviewResult(PreviewResultType.Warning, MessageTable.TELTENIX_FDB_Hint, ev);
            }

            if (!binfile.HasRecommendedIC)
            {
                // Warns when the file has no recommended IC, naming its base recommended FDB in
                // the message.
                return new FdbPreviewResult(PreviewResultType.Warning, string.Format(MessageTable.NO_RECOMMENDED_IC_FDB, binfile.BaseRecommendedFDB), ev);
            }

            return new FdbPreviewResult(PreviewResultType.Ok, MessageTable.OK, ev);
        }
    }
}
