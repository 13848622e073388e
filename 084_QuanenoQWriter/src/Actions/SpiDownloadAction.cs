/*
 * Downloads a bin to the recommended SPI flash with CP mode off, and reports download success. In
 * engineer mode, a successful download also leaves a backup of the padded data next to the bin
 * file.
 */
using Quaneno.Bin.Utils;
using Quaneno.QWriter.Core;
using Quaneno.QWriter.Core.Factory;
using Quaneno.USBClassLibrary;
using System.IO;
using System.Linq;

namespace Quaneno.QWriter.Actions
{
    public class SpiDownloadAction : OtpDeviceActionBase
    {
        public SpiDownloadAction(IDevice device) : base(device)
        {

        }


        protected override ActionResult ActionBody(Core.absBinFile binfile, WriterConfigData configData)
        {
            if (!CheckOtpDeviceExist())
            {
                return new ActionResult(Core.MessageTable.OTP_WRITER_NOT_CONNECTED);
            }

            if (binfile.Chip.ChipFamily == Quaneno.Core.ChipFamily.NYLink && BinFileUtility.IsWritingTime(binfile))
            {
                return new ActionResult(Core.MessageTable.NOT_SUPPORT_WRITING_TIMES);
            }

            {
                // Unlike the CP action, this always clears CP mode and never checks
                // SupportCpVersion.
                DeviceFactory.GetDevice(this.OtpDevice).CpDownloadMode(false);   //设置烧录模式
                configData.WritingTimes.WritingTimes = 0;  //但烧录次数为0
                configData.WritingTimesInfo = new WritingTimesInfo(string.Empty, string.Empty, 0, false, new System.Collections.Generic.List<string>(), false);

                var targetSpi = binfile.RecommendedSpiFlash;
                var deviceResult = this.OtpDevice.Execute(ActionType.SpiVerifyDownload, targetSpi, binfile, configData);
                if (this.EngineerMode && deviceResult.Success)
                {
                    /* 机种里的FW或扇区表Bin一般不会完整, 烧录时会补齐
                     * 这里用补齐后的数据备份, 避免烧录的SPI与已备份的SPI扇区表信息不一致
                     */
                    var rawData = binfile.GetRawData(Bin.Core.RawDataType.CRC);
                    if (rawData.Ok)
                    {
                        // The backup path swaps only the extension, so model.bin gives model.spi,
                        // and any earlier backup there is replaced. File errors are not caught
                        // here.
                        var backupPath = Path.ChangeExtension(binfile.FilePath, ".spi");
                        if (File.Exists(backupPath))
                        {
                            File.Delete(backupPath);
                        }
                        File.WriteAllBytes(backupPath, rawData.Buffer.ToArray());
                    }
                }

                // OtpDeviceDownloadOk mirrors the device result alone, whether or not a backup was
                // written.
                return new ActionResult(deviceResult) { OtpDeviceDownloadOk = deviceResult.Success };
            }
        }
    }
}
