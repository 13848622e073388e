/*
 * Chooses a download path by device type. A device implementing IDownloadabledDevice receives the
 * bin file and configuration through Download, an NxProgrammer runs an SPI flash operation, and
 * any other device gets a not-supported result. For the NxProgrammer, a flash pack file selects
 * the SPI mode from the configured program type, while a plain bin selects it from the chip
 * series. Exceptions on that path become an Exception-coded device result that names the
 * programmer.
 */
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.QWriter.Core;
using Quaneno.USBClassLibrary;

namespace Quaneno.QWriter.Actions
{
    public class FdbDownloadAction : DeviceExecuteBase
    {
        public FdbDownloadAction(IDevice device)
            : base(device)
        {
        }

        protected override ActionResult ActionBody(absBinFile binfile, WriterConfigData configData)
        {
            // IDownloadabledDevice is tested first, so a device that also is an NxProgrammer would
            // take the FDB writer path.
            if (this.Device is IDownloadabledDevice)//FDB Writer
                return this.FdbWriterAction(binfile, configData);
            else if (this.Device is NxProgrammer)
                return this.NxProgrammerAction(binfile, configData);
            else
                return new ActionResult(MessageTable.DEVICE_NOT_SUPPORT);
        }

        private ActionResult FdbWriterAction(absBinFile binfile, WriterConfigData configData)
        {
            IDownloadabledDevice downloader = this.Device as IDownloadabledDevice;
            if (downloader == null)
                return new ActionResult(MessageTable.DEVICE_NOT_SUPPORT);
            else
            {
                var deviceResult = downloader.Download(binfile, configData);
                return new ActionResult(deviceResult);
            }
        }

        private ActionResult NxProgrammerAction(absBinFile binfile, WriterConfigData configData)
        {
            // Both casts are needed: SetBootMode comes from ISPIFlashDevice and Execute from
            // NxProgrammer, and the action reports not supported if either is missing.
            ISPIFlashDevice flashDevice = this.Device as ISPIFlashDevice;
            NxProgrammer nxProgrammer = this.Device as NxProgrammer;
            if (flashDevice == null || nxProgrammer == null) return new ActionResult(MessageTable.DEVICE_NOT_SUPPORT);

            // The chip family is checked against the programmer before anything is sent to the
            // device.
            if (!DeviceHelp.IsDeviceEnumSupports(nxProgrammer, binfile.Chip.ChipFamily))
                return new ActionResult(MessageTable.DeviceNotSupportIC);

            IDeviceResult deviceResult;
            try
            {
                // 如果是Flash Pack 檔(亦檢查Bin檔內容是否為SPI Mode)
                if (binfile.IsSpiFlashPackFile)
                {
                    // Both NY8A054A program types use the 2-wire mode and the NY8A056A type uses
                    // ISP08; any other program type returns an Exception-coded result without
                    // calling the device.
                    switch (configData.DeviceAction.DeviceProgramType)
                    {
                        case DeviceProgramType.NY8A056ASpiISP08:
                            deviceResult = nxProgrammer.Execute(SPIFlashActionType.SPI_ISP08_Mode, binfile.FilePath, configData);
                            break;
                        case DeviceProgramType.NY8A054ASpiISP20OTP08:
                            deviceResult = nxProgrammer.Execute(SPIFlashActionType.SPI_2W_Mode, binfile.FilePath, configData);
                            break;
                        case DeviceProgramType.NY8A054ASpiISP20:
                            deviceResult = nxProgrammer.Execute(SPIFlashActionType.SPI_2W_Mode, binfile.FilePath, configData);
                            break;
                        default:
                            return new ActionResult(new DeviceResult(MessageCode.Exception, nxProgrammer.DeviceName));
                    }
                }
                else
                {
                    // Here the chip series, not the program type, picks the mode; an unlisted
                    // series returns SeriesNotSupported without calling the device.
                    switch (binfile.Chip.ChipSeries)
                    {
                        case ChipSeries.NY8A05AAndNY8A05DAndF:
                            deviceResult = nxProgrammer.Execute(SPIFlashActionType.SPI_ISP08_Mode, binfile.FilePath, configData);
                            // This branch returns straight away and so skips the SetBootMode call
                            // that the other successful branches make after Execute.
                            return new ActionResult(deviceResult);
                        case ChipSeries.NY8A05B:
                            deviceResult = nxProgrammer.Execute(SPIFlashActionType.SPI_ISP08_Mode, binfile.FilePath, configData);
                            break;
                        case ChipSeries.NY8A05EToG:
                            deviceResult = nxProgrammer.Execute(SPIFlashActionType.SPI_2W_Mode, binfile.FilePath, configData);
                            break;
                        default:
                            return new ActionResult(new DeviceResult(MessageCode.SeriesNotSupported, nxProgrammer.DeviceName));
                    }
                }

                // Runs after Execute on every branch except the one that returns early, whether or
                // not Execute succeeded. An exception from Execute or from this call replaces the
                // result with an Exception-coded one.
                flashDevice.SetBootMode(BootMode.InternalEnterpromRun);
            }
            catch (System.Exception) { return new ActionResult(new DeviceResult(MessageCode.Exception, nxProgrammer.DeviceName)); }

            return new ActionResult(deviceResult);
        }
    }
}
