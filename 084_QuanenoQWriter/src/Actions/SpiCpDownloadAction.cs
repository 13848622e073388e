/*
 * Downloads a bin to SPI flash in CP mode. The body rejects a missing writer, an NYLink bin that
 * uses writing times, and a device without CP support. It then sets the CP mode, clears
 * writing-times settings, and runs one verify-download.
 */
using Quaneno.Bin.Utils;
using Quaneno.Core;
using Quaneno.QWriter.Core;
using Quaneno.QWriter.Core.Factory;
using Quaneno.USBClassLibrary;

namespace Quaneno.QWriter.Actions
{
    /// <summary>
    /// Spi Cp下载
    /// </summary>
    public class SpiCpDownloadAction : OtpDeviceActionBase
    {
        /// <summary>
        /// The caller picks the SPI target and chip revision, and both go straight to Execute in
        /// place of the bin file's recommended flash.
        /// </summary>
        public SpiCpDownloadAction(IDevice device, OtpId targetSpi, ChipRevision chipRevision) : base(device)
        {
            this.TargetSpi = targetSpi;
            this.ChipRevision = chipRevision;
        }
        public OtpId TargetSpi { get; }
        public ChipRevision ChipRevision { get; }
        protected override ActionResult ActionBody(Core.absBinFile binfile, WriterConfigData configData)
        {
            if (!CheckOtpDeviceExist())
            {
                return new ActionResult(Core.MessageTable.OTP_WRITER_NOT_CONNECTED);
            }

            if (binfile.Chip.ChipFamily == ChipFamily.NYLink && BinFileUtility.IsWritingTime(binfile))
            {
                return new ActionResult(Core.MessageTable.NOT_SUPPORT_WRITING_TIMES);
            }

            {
                var deviceFactory = DeviceFactory.GetDevice(this.OtpDevice);
                // A device without CP support returns here, before any mode or configData change.
                if (!deviceFactory.SupportCpVersion)
                {
                    return new ActionResult(Core.MessageTable.DEVICE_NOT_SUPPORT_OPERATION);
                }
                deviceFactory.CpDownloadMode(this.SZDeviceCPMode());   //设置烧录模式

                // This changes the caller's configData object: writing times become 0 and its info
                // is replaced by an empty record, and later users of the same object see these
                // values.
                configData.WritingTimes.WritingTimes = 0;  //cp mode 但烧录次数为0
                configData.WritingTimesInfo = new WritingTimesInfo(string.Empty, string.Empty, 0, false, new System.Collections.Generic.List<string>(), false);

                // This is the only action in these files that passes ChipRevision to Execute.
                var deviceResult = this.OtpDevice.Execute(ActionType.SpiCpVerifyDownload, this.TargetSpi, binfile, configData, this.ChipRevision);
                return new ActionResult(deviceResult) { OtpDeviceDownloadOk = deviceResult.Success };
            }
        }
    }
}
