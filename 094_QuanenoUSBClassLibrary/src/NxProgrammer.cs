/*
 * Drives a USB programmer for OTP chips, embedded-flash chips and attached SPI flash. The
 * ActionType Execute runs a writer sequence: detect the chip with GetOtp, build the OTP and SPI
 * buffers, write the option file and program info in TurnOn, then start the on-device operation.
 * The SPIFlashActionType Execute checks the EV board and then either programs a Quaneno1EF-family
 * chip directly through NXEFCommand erase, write and verify stages, or hands the work to the SPI
 * flash download classes. GenerateProgramConfig and the Read* decoders share one program-info byte
 * layout. Most paths call SetWriterMode first and many power the target off before reading or
 * writing.
 */
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.Devices.Andes.OTP;
using Quaneno.USBClassLibrary.Dialog;
using Quaneno.USBClassLibrary.NYDevices.FDB.Command;
using Quaneno.USBClassLibrary.Progress;
using Quaneno.USBClassLibrary.Util;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Quaneno.USBClassLibrary
{
    public partial class NxProgrammer : ICEMan, IOTPDevice, IDevice, IGetChip, Core.IReadOtpDevice, IEraseWriterConfig, ISPIFlashDevice, IReadDeviceConfig, IGetSPIFlash, IUpdateSPIFlash, Core.IWritingTimeDevice
    {
        /// <summary>
        /// Upper limit used by GetSpiRawData when checkSize is true. SPI data whose length equals
        /// or exceeds this value is rejected with SPIFLASH_OVER_SUPPORT_SIZE.
        /// </summary>
        public int SupportMaxSpiFlashSize { get; } = StringUtils.ParseInteger("16m", 1024);

        public bool SupportLicense { get; } = true;

        /// <summary>
        /// Keeps the writing-time service used by the free-sample and writing-times download
        /// routes. It may be null, and those routes then return DEVICE_NOT_SUPPORT_OPERATION. The
        /// firmware auto-update flag is passed to the base class.
        /// </summary>
        public NxProgrammer(IWritingTimeAction writingTimeAction,bool autoUpdatFirmware = true) : base(autoUpdatFirmware)
        {
            this.WritingTimeAction = writingTimeAction;
        }

        public event RecallWritingTimesEventHandle RecallWritingTimesEvent;

        public IWritingTimeAction WritingTimeAction { get;}
        /// <summary>
        /// Offset in the program info block where the 4 KB user area starts. GenerateProgramConfig
        /// writes the writing-times info here, and ReadWritingTimesInfo copies 0x1000 bytes back
        /// from it.
        /// </summary>
        private static int SwUseStartAddress => 0x00008000;
        /// <summary>
        /// Offset from SwUseStartAddress of the 8-byte chip action mode slot, which puts the slot
        /// at 0x8080.
        /// </summary>
        private static int OtpActionOffset => 0x80;
        /// <summary>
        /// Offset of the SPI flash action mode slot, 0x8088. GenerateProgramConfig reaches it by
        /// writing straight after the 8-byte chip slot rather than by seeking, so the two offsets
        /// must stay 8 apart.
        /// </summary>
        private static int SpiActionOffset => 0x88;
        /// <summary>
        /// Marker written into a checksum slot when that section is disabled. ReadOtpWriterConfig
        /// treats a slot that still holds this value as action off.
        /// </summary>
        private static int InvalidChecksum => 0x5AA57887;

        /// <summary>
        /// Lets the SPI flash update code report progress through this device's own handler.
        /// </summary>
        IProgressHandler IUpdateSPIFlash.Handle => this.Handle;

        /// <summary>
        /// Returns the CP check flag together with the detected or requested chip body. Only
        /// OtpId.Auto touches the device. Any other id is looked up in the catalogue directly, and
        /// Item1 is then always true.
        /// </summary>
        private Tuple<bool,Otp> GetOtp(OtpId id)
        {
            // Stays true unless the embedded-flash pass-bit check below runs and fails. The SPI
            // Execute only raises a warning when it is false.
            bool cpVersionCheck = true;
            if (id == OtpId.Auto)
            {
                // NYE111157
                this.SetWriterMode();
                // Waits 500 ms after entering writer mode before the first ID read.
                Thread.Sleep(500);
                byte[] buf = OtpCommand.ReadNxFlashId(this.SupportNX1EFChip);
                Otp otp = OtpUtils.CombineOtpId(buf, null);

                // The pass-bit check runs only with embedded-flash support and firmware 373 or
                // newer. Older firmware leaves the flag true.
                if (this.SupportNX1EFChip && this.FirmwareVersion >= 373)
                {
                    cpVersionCheck = OtpCommand.CheckEFPassBit();
                }

                // The flash ID gave no match, so a second attempt uses the plain chip ID.
                if (otp.Id == OtpId.Auto)
                {
                    buf = OtpCommand.ReadChipId(false);
                    otp = OtpUtils.CombineOtpId(buf, null);
                }

                // A multi-chip package also needs its SPI flash identified. The Quaneno1EF family
                // reads the ID through the NX command, and other families use the plain SPI ID
                // read.
                if (otp.IsMCP)
                {
                    byte[] buff = (otp.Family == ChipFamily.Quaneno1EF ? OtpCommand.ReadNxSpiFlashId() : OtpCommand.ReadSpiFlashId(false));

                    // Without at least two ID bytes the SPI flash cannot be looked up. The result
                    // is then the Auto body, which callers treat as chip not found.
                    if (buff.Length < 2)
                    {
                        return new Tuple<bool,Otp>(cpVersionCheck, OtpManager.GetBody(OtpId.Auto));
                    }

                    var spiFlash = SPIFlashManager.GetSpiFlash(buff[0], buff[1]);
                    // Combines the chip ID bytes with the SPI flash that was found, so the body
                    // describes the exact package.
                    otp = OtpUtils.CombineOtpId(buf, spiFlash);
                }

                // An id that is still unresolved becomes the catalogue Auto body rather than the
                // partly built one.
                return new Tuple<bool, Otp>(cpVersionCheck, otp.Id != OtpId.Auto ? otp : OtpManager.GetBody(id));
            }
            else
            {
                // TELREVAN117336
                return new Tuple<bool, Otp>(cpVersionCheck, OtpManager.GetBody(id));
            }
        }

        /// <summary>
        /// Gives the SPI flash update code the same command object used for OTP work.
        /// </summary>
        IDownloadCommand IUpdateSPIFlash.Command => this.OtpCommand;

        /// <summary>
        /// Chooses the SPI flash to update: the one passed in if there is one, otherwise one
        /// identified from the device through GetSPIID. It then checks that the data fits.
        /// </summary>
        IDeviceResult IUpdateSPIFlash.GetSPIFlash(ChipFamily chipFamily,IBuffer buffer, IBinFile bin, ISPIFlash downloadSpiFlash, out ISPIFlash uploadSpiFlash)
        {
            uploadSpiFlash = null;
            if (downloadSpiFlash != null)
            {
                uploadSpiFlash = downloadSpiFlash;
            }

            if (uploadSpiFlash == null)
            {
                // GetSPIID returns false only when both ID reads map to a known part of zero size.
                // No flash is chosen in that case, which gives SPIFLASH_ERROR.
                uploadSpiFlash = this.GetSPIID(out var buf) ?
               SPIFlashManager.GetSpiFlash(buf[0], buf[1]) : null;
            }

            if (uploadSpiFlash == null)
            {
                return CreateDeviceResult(MessageCode.SPIFLASH_ERROR, false);
            }

            // The buffer must be strictly smaller than the part. For a ROM of 0x100000 bytes, a
            // buffer of 0x100000 bytes already counts as oversize.
            if (buffer.Length >= uploadSpiFlash.ROM)
            {
                return CreateDeviceResult(MessageCode.BIN_FILE_OVER_SIZE, false);
            }

            return CreateDeviceResult(MessageCode.SUCCESS, true);
        }

        /// <summary>
        /// Reads two SPI flash ID bytes and reports presence only when neither byte is 0xFF or
        /// 0x00. The raw bytes are returned too, so callers can look the part up without a second
        /// read.
        /// </summary>
        private Tuple<bool, byte[]> HasSpiFlash(ChipFamily chipFamily)
        {
            byte[] buf = (chipFamily == ChipFamily.Quaneno1EF ? OtpCommand.ReadNxSpiFlashId() : OtpCommand.ReadSpiFlashId(false));
            return Tuple.Create(buf[0] != 0xFF && buf[1] != 0xFF && buf[0] != 0x00 && buf[1] != 0x00,buf);
        }

        /// <summary>
        /// Detects the connected chip. It fails on disconnect, on a writer-mode device error, or
        /// when detection leaves the id at Auto.
        /// </summary>
        public IDeviceResult GetChip(out Otp otp)
        {
            otp = null;
            if (!DeviceExist)
            {
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
            }

            // Writer mode is entered before detection. Only DEVICE_ERROR is treated as fatal, and
            // other error codes let the method continue.
            if (this.SetWriterMode().ErrorCode == MessageCode.DEVICE_ERROR)
            {
                return CreateDeviceResult(MessageCode.DEVICE_ERROR, false);
            }

            // Only the chip body is used here; the CP check flag is ignored.
            otp = this.GetOtp(OtpId.Auto).Item2;
            if (otp == null || otp.Id == OtpId.Auto)
            {
                return CreateDeviceResult(MessageCode.COB_NOT_FOUND_OTP, false);
            }

            return CreateDeviceResult(MessageCode.SUCCESS, true);
        }

        /// <summary>
        /// Returns the raw ID bytes, preferring the flash ID and falling back to the chip ID. Every
        /// failure, including an exception from either read, gives an empty array.
        /// </summary>
        public byte[] GetChipID()
        {
            if (!DeviceExist)
            {
                return new byte[0];
            }

            if (this.SetWriterMode().ErrorCode == MessageCode.DEVICE_ERROR)
            {
                return new byte[0];
            }

            try
            {
                byte[] buf = OtpCommand.ReadNxFlashId(this.SupportNX1EFChip);
                // An all-0xFF flash ID means nothing answered. An empty array also satisfies All,
                // so it falls back to the chip ID as well.
                if (!buf.All((x) => { return x == 0xFF; }))
                {
                    return buf;
                }

                buf = OtpCommand.ReadChipId(false);
                return buf;
            }
            catch (Exception)
            {
                return new byte[0];
            }
        }

        #region IOtpDevice

        /// <summary>
        /// Interface entry point. It reads the bin file from disk, wraps it in a config whose
        /// device action is built from the requested ActionType, and runs the main Execute with
        /// automatic revision.
        /// </summary>
        IDeviceResult IOTPDevice.Execute(ActionType action, OtpId otpId, string path, CancellationToken cancellationToken)
        {
            var binFileResult = BinFileManager.Read(path);
            if (!binFileResult.IsReadOk)
            {
                // A read failure becomes a device result that carries the bin reader's own error.
                return BinFileFactory.CreateDeviceResult(binFileResult, ICEMan.DEVICE_NAME);
            }

            return this.Execute(action, otpId, binFileResult.BinFile, new WriterConfigData(binFileResult.BinFile,cancellationToken) { DeviceAction = new DeviceAction(action)}, ChipRevision.Auto);
        }

        /// <summary>
        /// Runs the writer sequence for an OTP target. Stages run in a fixed order, each gated by
        /// its ActionType flag: erase stored config, download the OTP buffer, download SPI data,
        /// TurnOn, then the on-device operation. The first failing stage's result is returned.
        /// Otherwise the result is the last stage's result, or SUCCESS.
        /// </summary>
        public IDeviceResult Execute(ActionType action, OtpId otpId, IBinFile binFile, WriterConfigData config, ChipRevision chipRevision = ChipRevision.Auto)
        {
            if (this.SetWriterMode().ErrorCode == MessageCode.DEVICE_ERROR)
            {
                return CreateDeviceResult(MessageCode.DEVICE_ERROR, false);
            }

            // A null config means cancellation is not possible.
            CancellationToken ct = config != null ? ((ICancelConfigData)config).Token : CancellationToken.None;

            // power off before download/erase the OTP since 2023.01.23
            OtpCommand.PowerOff();
            // One progress wrapper is reused. Each stage swaps in a USBRangeProgressHandler for
            // its own slot out of progressCount.
            USBProgressHandle progressHandle = new USBProgressHandle(this.Handle, DownloadStatus.Prepare);

            // Counts the flagged stages. For example, Download, Program and Verify give 3 slots,
            // and index advances 0, 1, 2 as those stages start.
            var progressCount = GetProgressCount(action);
            var index = 0;

            IDeviceResult result = CreateDeviceResult(MessageCode.SUCCESS, true);
            // For a specific otpId, GetOtp returns the catalogue body without reading the device.
            // An Auto result here means nothing was detected.
            Otp otp = GetOtp(otpId).Item2;
            if (otp.Id == OtpId.Auto)
            {
                return CreateDeviceResult(MessageCode.COB_NOT_FOUND_OTP, false);
            }

            // An explicit revision replaces the body with the catalogue entry for that id and
            // revision.
            if (chipRevision != ChipRevision.Auto)
            {
                otp = OtpManager.GetBody(otpId, chipRevision);
            }

            // The device must support the chip, and the support result builds its own error
            // message.
            SupportDeviceResult supportDeviceResult = ChipInformationService.SupportOTPDevice(this, otp);
            if (!supportDeviceResult.Support)
            {
                return supportDeviceResult.NotSupportErrorMsg(otp.Id);
            }

            // Download information is required except for the NYIAP family.
            if (otp.OtpDownloadInformation == null && otp.Family != ChipFamily.NYIAP)
            {
               return CreateDeviceResult(MessageCode.OTP_CONFIG_CHIP_NOT_MATCH, false);
            }

            OptionTableResult optionTableResult = null;

            IBuffer buffer = null;
            if (binFile != null)
            {
                IBinFile bin;
                // When the target is an NYIAP chip but the bin is not, the packed SPI bin inside
                // it is extracted. It is then used as the source for the option table and the
                // buffer.
                if (otp.Family == ChipFamily.NYIAP && binFile.Chip.ChipFamily != ChipFamily.NYIAP)
                {
                    result = GetSpiBuffer(otp, binFile, out var spiBuffer, out bin);
                    if (!result.Success)
                    {
                        return result;
                    }
                }
                else
                {
                    bin = binFile;
                }

                // The option table must exist before the buffer, because GetOtpBuffer applies its
                // mask options to the buffer. It is also kept for TurnOn.
                optionTableResult = ChipOptionTableManager.GetChipOptionTable(otp, bin, config, false);
                result = GetOtpBuffer(otp, bin, config, optionTableResult, out buffer);
                if (!result.Success)
                {
                    return result;
                }
            }

            // Config erase runs before any download, so old program info and option data are
            // cleared first. On success it only sets the result, and the sequence goes on.
            if ((action & ActionType.Clear_ProgramConfig) == ActionType.Clear_ProgramConfig)
            {
                if (EraseConfig())
                {
                    result = CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
                }
                else
                {
                    return CreateOtpDeviceResult(MessageCode.OTP_CONFIG_ERASE_FAIL, otp, false);
                }
            }

            // Each stage takes the next progress slot. index advances only for stages that
            // actually run.
            if ((action & ActionType.Download) == ActionType.Download)
            {
                progressHandle.Status = DownloadStatus.Download;
                progressHandle.Handle = new USBRangeProgressHandler(this.Handle, index++, progressCount);
                result = Download(otp, buffer, progressHandle);
                if (!result.Success)
                {
                    return result;
                }
            }

            // SPI data is downloaded from the full bin passed in, not from the extracted packed
            // bin, and the size limit is always checked.
            if ((action & ActionType.External_Download) == ActionType.External_Download)
            {
                progressHandle.Status = DownloadStatus.Download_SPI_Flash;
                progressHandle.Handle = new USBRangeProgressHandler(this.Handle, index++, progressCount);
                IOTPDeviceResult downloadSPIBinResult = this.DownloadSPIBin(otp, binFile, config, progressHandle, false);
                if (!downloadSPIBinResult.Success)
                {
                    return downloadSPIBinResult;
                }
            }

            // TurnOn needs the buffer and option table built above. With no bin file they stay
            // null, and TurnOn returns DOWNLOAD_FAIL.
            if ((action & ActionType.TurnON) == ActionType.TurnON)
            {
                result = TurnOn(otp, binFile, buffer, config, optionTableResult);
                if (!result.Success)
                {
                    return result;
                }
            }

            // Cancellation is checked once, just before the long on-device operation.
            if (ct.IsCancellationRequested)
            {
                return Cancel(otp);
            }

            // The operation step runs when the action includes any OTP or external memory
            // operation flag.
            if (OtpUtils.SupportOtpAction(action) || OtpUtils.SupportExternalMemoryAction(action))
            {
                progressHandle.Status = DownloadStatus.Write;
                progressHandle.Handle = new USBRangeProgressHandler(this.Handle, index++, progressCount);
                // StartOperation gets the bin file passed in and reads its chip family for the
                // external memory checks.
                IOTPDeviceResult operationResult = this.StartOperation(binFile, config, otp, action, progressHandle);
                if (!operationResult.Success)
                {
                    return operationResult;
                }
            }

            return result;
        }

        /// <summary>
        /// Validates the requested operation, then asks the device to run it while a timer advances
        /// progress.
        /// </summary>
        private IOTPDeviceResult StartOperation(IBinFile binFile, WriterConfigData config, Otp otp,
            ActionType actionType, IProgressHandler handle)
        {
            // OTP operations are refused on a protected chip or on one that was not detected.
            if (OtpUtils.SupportOtpAction(actionType))
            {
                if (OtpUtils.OtpIsProtect(actionType, otp, config))
                {
                    return CreateOtpDeviceResult(MessageCode.COB_HAVE_BE_PROTECTED_OTP, otp, false);
                }

                if (otp.Id == OtpId.Auto)
                {
                    return CreateOtpDeviceResult(MessageCode.COB_NOT_FOUND_OTP, otp, false);
                }
            }

            // External memory operations need an SPI-capable bin family and an SPI flash that
            // returns a usable ID.
            if (OtpUtils.SupportExternalMemoryAction(actionType))
            {
                if (binFile != null && !ChipInformationService.SupportSPIFlash(binFile.Chip.ChipFamily))
                {
                    return CreateOtpDeviceResult(MessageCode.NOT_SUPPORT_SPIFLASH, otp, false);
                }

                if (!this.HasSpiFlash(binFile.Chip.ChipFamily).Item1)
                {
                    return CreateOtpDeviceResult(MessageCode.SPIFLASH_ERROR, otp, false);
                }
            }

            // The timer starts at once and raises progress by one every 100 ms, up to 99, while
            // the blocking call runs. Only success jumps to 100. The finally block disposes the
            // timer on every exit.
            int progress = 0;

            var timer = new Timer((object sender) =>
            {
                if ((++progress) < 100)
                {
                    handle.ProgressChange(progress);
                }
            }, null, 0, 100);

            try
            {
                // The memory type is fixed to SPI flash here. The steps the device performs come
                // from the action flags.
                MessageCode messageCode = this.OtpCommand.StartOperation(actionType, ExternalMemoryType.SPIFlash, false);

                // NYE033385 RO ID should be can erase
                // NYE033333 Decide to power on OTP IP to trim clock, choose a clock set by user or factory trimmed
                // NYE033367 OR-20220211-09 - OR-20220211-43: trim IRC clock

                if (messageCode == MessageCode.SUCCESS)
                {
                    // Setting progress to 100 also keeps a late timer tick from sending a lower
                    // value, because a tick only reports values below 100.
                    handle.ProgressChange(progress = 100);
                    return CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
                }
                else
                {
                    return CreateOtpDeviceResult(messageCode, otp, false);
                }
            }
            finally
            {
                timer.Dispose();
            }
        }

        /// <summary>
        /// Sends the prepared OTP buffer to the writer. Transfer progress is mapped to 0-90 of this
        /// stage, and 100 is set after success.
        /// </summary>
        private IOTPDeviceResult Download(Otp otp, IBuffer buffer, IProgressHandler handle)
        {
            if (buffer == null)
            {
                return CreateOtpDeviceResult(MessageCode.BIN_FILE_ERROR, otp, false);
            }

            // Copies exactly buffer.Length bytes into a new array for the command.
            byte[] fileData = new byte[buffer.Length];

            Buffer.BlockCopy(buffer.ToArray(), 0, fileData, 0, fileData.Length);

            if (!this.OtpCommand.DownloadOtpBinFile(fileData, new RangeProgressHandler(handle,0,90)))
            {
                return CreateOtpDeviceResult(MessageCode.DOWNLOAD_FAIL, otp, false);
            }

            handle.ProgressChange(100);
            return this.CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
        }

        /// <summary>
        /// Writes what the writer needs to run on its own: the option file, then the program info
        /// block, then a completion check and the operation mode. A missing input or any failed
        /// step returns DOWNLOAD_FAIL.
        /// </summary>
        private IOTPDeviceResult TurnOn(Otp otp, IBinFile binFile, IBuffer buffer, WriterConfigData config, OptionTableResult optionTableResult)
        {
            if (buffer == null || config == null || optionTableResult == null)
            {
                return CreateOtpDeviceResult(MessageCode.DOWNLOAD_FAIL, otp, false);
            }

            // The download config carries the masked OTP buffer, so GenerateProgramConfig can take
            // its checksum, length and trim data from it.
            CommonWriterDownloadConfig downloadConfig = new CommonWriterDownloadConfig(otp, binFile, config)
            {
                Buffer = buffer
            };

            // The option file is empty when the option table has no entries, and it is still sent.
            var optionFileBytes = GenerateOptionTableData(binFile, otp, optionTableResult, config);
            // The option file goes first, and program info is sent only if the option file was
            // accepted.
            if (!OtpCommand.DownloadOptionFile(optionFileBytes))
            {
                return CreateOtpDeviceResult(MessageCode.DOWNLOAD_FAIL, otp, false);
            }

            // download program enable
            if (!(GenerateProgramConfig(downloadConfig, out var programInfoBytes) &&
                this.OtpCommand.DownloadProgramInfo(programInfoBytes)))
            {
                return CreateOtpDeviceResult(MessageCode.DOWNLOAD_FAIL, otp, false);
            }

            // Check All Finish
            if (!this.OtpCommand.CheckAllFinish())
            {
                return CreateOtpDeviceResult(MessageCode.DOWNLOAD_FAIL, otp, false);
            }

            // Tells the operation mode whether the bin contains a packed SPI flash bin.
            bool isMCP = Bin.Utils.BinFileUtility.HasSPIFlashPackBinFile(binFile);
            if (!this.OtpCommand.SetOperationMode(config.DeviceAction, isMCP, false))
            {
                return CreateOtpDeviceResult(MessageCode.DOWNLOAD_FAIL, otp, false);
            }

            return this.CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
        }


        /// <summary>
        /// Extracts the SPI flash payload from the bin and checks its size. checkSize compares it
        /// with SupportMaxSpiFlashSize. isMtp also reads the attached part's ID and compares the
        /// payload with that part's ROM.
        /// </summary>
        private IOTPDeviceResult GetSpiRawData(Otp otp, IBinFile binFile, WriterConfigData config, bool isMtp, out byte[] spiBinData, bool checkSize)
        {
            spiBinData = new byte[0];

            // If the attached chip has its own SPI flash, the bin's OTP buffer for that chip is
            // built as a check before the SPI data is used.
            Otp autoOtp = this.GetOtp(OtpId.Auto).Item2;
            if (autoOtp.Id != OtpId.Auto)
            {
                if (autoOtp.SPIFlash != null)
                {
                    // check suggest file
                    BinBufferResult bufferResult = binFile.GetOtpBuffer(autoOtp.Id,config);
                    if (!bufferResult.Ok)
                    {
                        return BinFileFactory.CreateOtpDeviceResult(bufferResult, this.DeviceName, autoOtp);
                    }
                }
            }

            IOTPDeviceResult result = GetSpiBuffer(otp, binFile, out var spiBuffer, out var spiBinFile);
            if (!result.Success)
            {
                return result;
            }

            // Only an SPIProgramConfig buffer provides the data length and byte form used below.
            if (!(spiBuffer is SPIProgramConfig programConfig))
            {
                return CreateOtpDeviceResult(MessageCode.GET_BIN_FILE_ERROR, otp, false);
            }

            if (checkSize && programConfig.SpiDataLength >= this.SupportMaxSpiFlashSize)
            {
                return CreateOtpDeviceResult(MessageCode.SPIFLASH_OVER_SUPPORT_SIZE, otp, false);
            }

            if (isMtp)
            {
                var buf= this.OtpCommand.ReadNxSpiFlashId();
                var spi = SPIFlashManager.GetSpiFlash(buf[0], buf[1]);

                // A ROM of 0 means the part was not recognised, and the size check is skipped.
                if (spi.ROM != 0 && programConfig.SpiDataLength >= spi.ROM)
                {
                    return CreateOtpDeviceResult(MessageCode.SPIBIN_OVER_SIZE, otp, false);
                }
            }

            // On any failure spiBinData stays an empty array.
            spiBinData = programConfig.ToArray();
            return CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
        }

        /// <summary>
        /// Downloads the SPI payload through the writer. The size limit check is always on here,
        /// and progress maps to 1-90 before jumping to 100.
        /// </summary>
        private IOTPDeviceResult DownloadSPIBin(Otp otp, IBinFile binFile, WriterConfigData config, IProgressHandler handle,
    bool isMtp)
        {
            IOTPDeviceResult result = this.GetSpiRawData(otp, binFile, config, isMtp, out var spiBinData, true);
            if (!result.Success)
            {
                return result;
            }

            if (!(this.OtpCommand.DownloadSpiBinFile(spiBinData, new RangeProgressHandler(handle,1,90))))
            {
                return CreateOtpDeviceResult(MessageCode.DOWNLOAD_FAIL, otp, false);
            }

            handle.ProgressChange(100);
            return this.CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
        }

        /// <summary>
        /// Builds the OTP buffer for the chip and, only if that succeeded, rewrites it with the
        /// option table's mask options. The returned result reflects only the buffer build.
        /// </summary>
        private static IOTPDeviceResult GetOtpBuffer(Otp otp, IBinFile binFile, WriterConfigData config, OptionTableResult optionTableResult, out IBuffer buffer)
        {
            BinBufferResult binResult = BinFileFactory.GetBuffer(otp, binFile, config, out buffer);
            if (binResult.Ok)
            {
                buffer = optionTableResult.ChangeOtpBufferMaskOption(buffer);
            }

            return BinFileFactory.CreateOtpDeviceResult(binResult, ICEMan.DEVICE_NAME, otp);
        }

        /// <summary>
        /// Extracts the SPI buffer and the packed SPI bin file from a bin, and turns the outcome
        /// into an OTP device result.
        /// </summary>
        private static IOTPDeviceResult GetSpiBuffer(Otp otp, IBinFile binFile, out IBuffer buffer, out IBinFile spiBinFile)
        {
            BinBufferResult bufferResult = BinFileFactory.GetSPIBuffer(binFile, out buffer, out spiBinFile);
            return BinFileFactory.CreateOtpDeviceResult(bufferResult, ICEMan.DEVICE_NAME, otp);
        }

        /// <summary>
        /// Builds the option file image. It holds a 16-byte header, one 16-byte entry per option
        /// combination from 0x10, the writer enter-mode byte at 0x0C10, the SPI flash table at
        /// 0x0D00, and the option bytes from 0x1000. With no options the result is an empty array.
        /// </summary>
        internal static byte[] GenerateOptionTableData(IBinFile binFile, Otp otp, OptionTableResult optionTableResult, WriterConfigData config)
        {
            // DTOPT-1523, Check has option
            if (optionTableResult.OptionInfos.Count == 0)
            {
                return new byte[0];
            }

            // option file content(< 0x10000 bytes)
            // filePath = Header + body
            int optionCount = optionTableResult.OptionInfos.Count;
            int optionAddress = optionTableResult.OptionStartAddress;
            int optionSize = optionTableResult.OptionSize;

            // 0x00-0x04
            byte[] num_of_combination = BitConverter.GetBytes(optionCount);
            // 0x04-0x08
            byte[] option_start_address = BitConverter.GetBytes(optionAddress);
            // 0x08-0x0c
            byte[] option_size = BitConverter.GetBytes(optionSize);
            // 0x0c-0x0f
            byte[] reservedBytes = new byte[4];

            // header list
            var headerList = new List<byte[]>()
            {
                num_of_combination,
                option_start_address,
                option_size,
                reservedBytes,
            };

            // body
            // struct otp12_info_table
            // {
            //     WORD chip0_id;
            //     WORD chip1_id;
            //     DWORD opt_addr;
            //     DWORD program;
            //     DWORD opt_chksum;
            //     DWORD reserved;
            // };

            // combination
            int optionAddr = 0x1000;
            // isMcp keeps the flag of the last entry only, and it later feeds the trim-clock bit.
            // Each entry's option address starts at 0x1000 and advances by optionSize, matching
            // the order of the writes from 0x1000 below. With optionSize 0x200 and three entries,
            // the addresses are 0x1000, 0x1200 and 0x1400.
            bool isMcp = false;
            foreach (var item in optionTableResult.OptionInfos)
            {
                isMcp = item.Key.IsMCP;
                //  0x10-0x12
                byte[] otp_chipId0 = BitConverter.GetBytes((short)item.Key.ChipId0);
                // 0x12-0x14
                byte[] otp_chipId1 = BitConverter.GetBytes((short)item.Key.ChipId1);
                // 0x14-0x18
                byte[] otp_optValue = BitConverter.GetBytes(optionAddr);
                optionAddr += optionSize;
                // 0x18-0x1C
                byte[] otp_checkSun = BitConverter.GetBytes(item.Value.OtpWithOptionChecksum);
                // 0x1c-0x20
                byte[] otp_testCode = BitConverter.GetBytes(item.Value.OldTestCodeChecksum);

                var tableData = new List<byte[]>()
                {
                    otp_chipId0,
                    otp_chipId1,
                    otp_optValue,
                    otp_checkSun,
                    otp_testCode,
                };
                // Entries are appended after the four header fields, so the whole list writes out
                // as one contiguous block. The span from 0x10 to 0x0C10 holds 192 such entries.
                headerList.AddRange(tableData);
            }

            // MemoryStream zero-fills any gap left when Position jumps past the current end, so
            // areas between sections read as 0x00.
            using (var ptr = new MemoryStream())
            {
                // 0x0000-0x0c10
                foreach (var item in headerList)
                {
                    ptr.Write(item, 0, item.Length);
                }

                // writer enter mode
                ptr.Position = 0x0C10;
                if (otp.OtpDownloadInformation != null)
                {
                    // A missing WRITER_Enter_Mode option writes 0, and only the low byte of the
                    // value is kept.
                    ptr.WriteByte((byte)(otp.OtpDownloadInformation.TryGetOption<ulong>("WRITER_Enter_Mode", out ulong enterMode) ? enterMode : 0UL));
                }

                // spiflash info
                var spiFlash = OtpUtils.GetQuanenoSpiFlash(binFile, otp);
                ptr.Position = 0x0D00;

                // 0x00 only when the SPI flash action is enabled and the packed SPI bin is in NX1
                // flash mode; in every other case 0x01.
                int normalReadEnableValue = (config.DeviceAction.ExternalMemoryAction.Enable
                                            && config.DeviceAction.ExternalMemoryAction.Type == ExternalMemoryType.SPIFlash
                                            && BinFileFactory.GetSPIBuffer(binFile, out _, out var bin).Ok
                                            && bin.TryGetOption(OptionItem.SPIFlashMode, out Option<SPIFlashModeType> sPIFlashMode)
                                            && sPIFlashMode.Value == SPIFlashModeType.NX1)
                                            ? 0x00 : 0x01;
                // default is not enable check/use clock tirm
                var enableTrimClockValue = OtpUtils.CheckCpVersion() | isMcp ? 0x01 : 0x00;
                // Header of the SPI flash table: the number of candidate parts as a 16-bit value.
                byte[] sPan_ID = BitConverter.GetBytes((short)spiFlash.Count);
                // Packs two flags into one 16-bit word: bit 1 is trim-clock enable and bit 0 is
                // normal-read enable. Trim 1 with normal read 0 gives 0x0002. In the line above, |
                // binds before ?:, so either condition sets trim to 1.
                byte[] other = BitConverter.GetBytes((short)(enableTrimClockValue << 1 | normalReadEnableValue & 0x01));

                var spiFlashInfo = new List<byte[]>()
                {
                    sPan_ID,
                    other,
                };

                // spiFlash
                foreach (var flash in spiFlash)
                {
                    // Packs the two ID bytes high byte first into 16 bits. For example, 0x12 and
                    // 0x34 give 0x1234, stored little-endian as 0x34 0x12. A quad-mode flag word
                    // follows each ID.
                    int encode = (flash.ID0 << 8) & 0xFF00 | flash.ID1 & 0xFF;
                    spiFlashInfo.Add(BitConverter.GetBytes((short)encode));
                    int dualMode = flash.SupportQuadMode ? 0x01 : 0x00;
                    spiFlashInfo.Add(BitConverter.GetBytes((short)dualMode));
                }

                foreach (var item in spiFlashInfo)
                {
                    ptr.Write(item, 0, item.Length);
                }

                // 0x1000-
                ptr.Position = 0x1000;
                foreach (var otp1Item in optionTableResult.OptionInfos)
                {
                    // Writes exactly optionSize bytes per entry, in the same order as the header
                    // entries, so each entry's address points to its own block.
                    ptr.Write(otp1Item.Value.OptionBytes, 0, optionSize);
                }

                return ptr.ToArray();
            }
        }

        /// <summary>
        /// Builds the program info block that the writer keeps. It holds 22 eight-byte fields from
        /// offset 0 (checksums, lengths, trim values, write limit, rolling code, write mode), the
        /// writing-times info at SwUseStartAddress, and the two action mode words. Returns false if
        /// writing the stream throws.
        /// </summary>
        internal static bool GenerateProgramConfig(CommonWriterDownloadConfig downloadConfig, out byte[] configDataBytes)
        {
            // Callers see this array only if an exception occurs. Success replaces it with the
            // stream's bytes, which run to at least 0x8090.
            configDataBytes = new byte[176];

            var deviceAction = downloadConfig.DeviceAction;

            // spi config
            byte[] spiBufferChecksumValue = BitConverter.GetBytes(InvalidChecksum);
            byte[] spiBufferLengthValue = BitConverter.GetBytes(0);
            // A real SPI checksum and length are written only when the download has an
            // SPIProgramConfig and the SPI action is enabled. Otherwise the slot holds
            // InvalidChecksum with length 0, which ReadOtpWriterConfig reads as SPI action off.
            if (downloadConfig.SpiBuffer is SPIProgramConfig && deviceAction.ExternalMemoryAction.Enable)
            {
                spiBufferChecksumValue = BitConverter.GetBytes(downloadConfig.SpiBufferChecksum);
                spiBufferLengthValue = BitConverter.GetBytes(downloadConfig.SpiBufferLength);
            }

            // Each 4-byte value is widened into an 8-byte slot, and the upper four bytes stay
            // zero.
            byte[] spiBufferChecksum = new byte[8];
            Buffer.BlockCopy(spiBufferChecksumValue, 0, spiBufferChecksum, 0, spiBufferChecksumValue.Length);
            byte[] spiBufferLength = new byte[8];
            Buffer.BlockCopy(spiBufferLengthValue, 0, spiBufferLength, 0, spiBufferLengthValue.Length);


            // Otp 1 config
            byte[] otp1BufferChecksumValue = BitConverter.GetBytes(InvalidChecksum);
            byte[] otp1BufferLengthValue = BitConverter.GetBytes(0);
            // The OTP slot follows the same rule, and a zero OTP checksum also counts as no OTP
            // data.
            if (downloadConfig.Buffer != null && downloadConfig.OtpBufferChecksum != 0 && deviceAction.ChipAction.Enable)
            {
                otp1BufferChecksumValue = BitConverter.GetBytes(downloadConfig.OtpBufferChecksum);
                otp1BufferLengthValue = BitConverter.GetBytes(downloadConfig.OtpBufferLength);
            }

            byte[] otp1BufferChecksum = new byte[8];
            Buffer.BlockCopy(otp1BufferChecksumValue, 0, otp1BufferChecksum, 0, otp1BufferChecksumValue.Length);
            byte[] otp1BufferLength = new byte[8];
            Buffer.BlockCopy(otp1BufferLengthValue, 0, otp1BufferLength, 0, otp1BufferLengthValue.Length);


            // //1 config
            byte[] binBufferChecksumValue = BitConverter.GetBytes(0);
            // The bin checksum is stored as a hex string, and Convert.ToInt32 with base 16 turns
            // "1A2B" into 0x1A2B. NYIAP bins leave the slot at 0.
            if (downloadConfig.BinFile != null && downloadConfig.BinFile.Chip.ChipFamily != ChipFamily.NYIAP)
            {
                binBufferChecksumValue = BitConverter.GetBytes(Convert.ToInt32(downloadConfig.BinFile.Checksum, 16));
            }

            byte[] binBufferChecksum = new byte[8];
            Buffer.BlockCopy(binBufferChecksumValue, 0, binBufferChecksum, 0, binBufferChecksumValue.Length);


            // //2 config

            byte[] spibinBufferChecksumValue = BitConverter.GetBytes(0);
            // The SPI bin checksum is set only when the packed SPI bin belongs to the NYIAP
            // family.
            if (downloadConfig.SpiBinFile != null && downloadConfig.SpiBinFile.Chip.ChipFamily == ChipFamily.NYIAP)
            {
                spibinBufferChecksumValue = BitConverter.GetBytes(Convert.ToInt32(downloadConfig.SpiBinFile.Checksum, 16));
            }
            byte[] spibinBufferChecksum = new byte[8];
            Buffer.BlockCopy(spibinBufferChecksumValue, 0, spibinBufferChecksum, 0, spibinBufferChecksumValue.Length);


            //trim information config
            IOtpBuffer otp = downloadConfig.OtpBuffer;
            int highFrequency = 0;
            int highFrequencyUpperBond = 0;
            int highFrequencyLowerBond = 0;
            int lowFrequency = 0;
            int lowFrequencyUpperBond = 0;
            int lowFrequencyLowerBond = 0;
            // Without an OTP buffer all six trim values stay 0. Each bound is computed from the
            // base frequency and the chip's tolerance, then converted the same way as the base
            // value.
            if (otp != null)
            {
                // DTOPT-1742
                highFrequency = ConvertFrequency(otp.GetTrimFrequency(TrimType.High_Frequency)?.Frequency ?? 0d);
                highFrequencyUpperBond = ConvertFrequency(OtpUtils.GetTrimUpperBond(otp.GetTrimFrequency(TrimType.High_Frequency)?.Frequency ?? 0d, OtpUtils.GetTrimToleranceHighFrequency(otp, downloadConfig.Chip)));
                highFrequencyLowerBond = ConvertFrequency(OtpUtils.GetTrimLowerBond(otp.GetTrimFrequency(TrimType.High_Frequency)?.Frequency ?? 0d, OtpUtils.GetTrimToleranceHighFrequency(otp, downloadConfig.Chip)));
                lowFrequency = ConvertFrequency(otp.GetTrimFrequency(TrimType.Low_Frequency)?.Frequency ?? 0d);
                lowFrequencyUpperBond = ConvertFrequency(OtpUtils.GetTrimUpperBond(otp.GetTrimFrequency(TrimType.Low_Frequency)?.Frequency ?? 0d, OtpUtils.GetTrimToleranceLowFrequency(otp, downloadConfig.Chip)));
                lowFrequencyLowerBond = ConvertFrequency(OtpUtils.GetTrimLowerBond(otp.GetTrimFrequency(TrimType.Low_Frequency)?.Frequency ?? 0d, OtpUtils.GetTrimToleranceLowFrequency(otp, downloadConfig.Chip)));
            }


            byte[] highFrequencyBytes = BitConverter.GetBytes(highFrequency);
            byte[] highFrequencyBytes8 = new byte[8];
            Buffer.BlockCopy(highFrequencyBytes, 0, highFrequencyBytes8, 0, highFrequencyBytes.Length);
            byte[] highFrequencyUpperBondBytes = BitConverter.GetBytes(highFrequencyUpperBond);
            byte[] highFrequencyUpperBondBytes8 = new byte[8];
            Buffer.BlockCopy(highFrequencyUpperBondBytes, 0, highFrequencyUpperBondBytes8, 0, highFrequencyUpperBondBytes.Length);
            byte[] highFrequencyLowerBondBytes = BitConverter.GetBytes(highFrequencyLowerBond);
            byte[] highFrequencyLowerBondBytes8 = new byte[8];
            Buffer.BlockCopy(highFrequencyLowerBondBytes, 0, highFrequencyLowerBondBytes8, 0, highFrequencyLowerBondBytes.Length);
            byte[] lowFrequencyBytes = BitConverter.GetBytes(lowFrequency);
            byte[] lowFrequencyBytes8 = new byte[8];
            Buffer.BlockCopy(lowFrequencyBytes, 0, lowFrequencyBytes8, 0, lowFrequencyBytes.Length);
            byte[] lowFrequencyUpperBondBytes = BitConverter.GetBytes(lowFrequencyUpperBond);
            byte[] lowFrequencyUpperBondBytes8 = new byte[8];
            Buffer.BlockCopy(lowFrequencyUpperBondBytes, 0, lowFrequencyUpperBondBytes8, 0, lowFrequencyUpperBondBytes.Length);
            byte[] lowFrequencyLowerBondBytes = BitConverter.GetBytes(lowFrequencyLowerBond);
            byte[] lowFrequencyLowerBondBytes8 = new byte[8];
            Buffer.BlockCopy(lowFrequencyLowerBondBytes, 0, lowFrequencyLowerBondBytes8, 0, lowFrequencyLowerBondBytes.Length);
            // 1 (trim max), 0 (trim min)
            byte[] toHigh = BitConverter.GetBytes(otp != null ? (short)otp.GetTrimOption(TrimOptionItem.toHigh) : 0);
            byte[] toHigh8 = new byte[8];
            Buffer.BlockCopy(toHigh, 0, toHigh8, 0, toHigh.Length);
            // 1 (trim min), 0 (trim max)
            byte[] toLow = BitConverter.GetBytes(otp != null ? (short)otp.GetTrimOption(TrimOptionItem.toLow) : 0);
            byte[] toLow8 = new byte[8];
            Buffer.BlockCopy(toLow, 0, toLow8, 0, toLow.Length);
            byte[] trimTimes = BitConverter.GetBytes(6);
            byte[] trimTimes8 = new byte[8];
            Buffer.BlockCopy(trimTimes, 0, trimTimes8, 0, trimTimes.Length);
            byte[] trimVdd = BitConverter.GetBytes(downloadConfig.TrimVdd);
            byte[] trimVdd8 = new byte[8];
            Buffer.BlockCopy(trimVdd, 0, trimVdd8, 0, trimVdd.Length);

            // OTP limit times
            byte[] limitedTimeConfig = new byte[8];
            // The write limit sets bit 31 as an enable flag over the count, so 1000 writes becomes
            // 0x800003E8. ReadWritingTimesInfo clears that bit again.
            if (downloadConfig.EnabledWriteLimited)
            {
                byte[] limitedTimesConfig = BitConverter.GetBytes(downloadConfig.WritingTimes | 1 << 31);
                Buffer.BlockCopy(limitedTimesConfig, 0, limitedTimeConfig, 0, limitedTimesConfig.Length);
            }
            else
            {
                limitedTimeConfig = Enumerable.Repeat((byte)0, 8).ToArray();
            }

            // Rolling code config
            byte[] enableValueBytes = new byte[8];
            byte[] currentValueBytes = new byte[8];
            byte[] startValueBytes = new byte[8];
            byte[] endValueBytes = new byte[8];
            // Rolling code word layout: bit 31 enables, bits 0-7 hold the step, and bit 24 is set
            // when the code must not repeat. Step 5 without repeat gives 0x81000005. The cast to
            // ulong sign-extends the negative int, so the 0xFFFFFFFF mask keeps only the 32-bit
            // pattern. ReadConfigRollingCode decodes the same bits.
            if (downloadConfig.RollingCodeConfig.Enable)
            {
                int enable = int.MinValue | (int)(downloadConfig.RollingCodeConfig.InsertValue.StepValue & 0xFF);
                int repeat = downloadConfig.RollingCodeConfig.RepeatRollingCode ? 0x00 : 0x01 << 24;
                enableValueBytes = BitConverter.GetBytes((ulong)(enable | repeat) & 0xFFFFFFFF);
                // Current, start and end values each take a full 8-byte slot.
                currentValueBytes = BitConverter.GetBytes(downloadConfig.RollingCodeConfig.InsertValue.CurrentValue);
                startValueBytes = BitConverter.GetBytes(downloadConfig.RollingCodeConfig.InsertValue.StartValue);
                endValueBytes = BitConverter.GetBytes(downloadConfig.RollingCodeConfig.InsertValue.EndValue);
            }

            // write mode
            byte[] writeModeBytes = BitConverter.GetBytes((ulong)ChipFamily.Quaneno1EF);

            // writing times info
            WritingTimesInfo.GenerateWritingTimesInfo(downloadConfig.WritingTimesInfo, out byte[] writingTimesInfo);

            // struct
            /*
            struct
            {
                uint OtpActionEnable[MAX_DEVICES]; 
                uint SpiFlashActionEnable[MAX_DEVICES]; 
            };

            #define OTP_DEFAULT_DO_NOTHING              0b00000111
            #define EXTERNAL_MEMORY_DEFAULT_DO_NOTHING  0b00001101
            */
            byte[] stopConfig = new byte[8];
            // With the chip action disabled the slot stays all zero. With it enabled, mode None is
            // replaced by the do-nothing default named above.
            var stopValue_otp = downloadConfig.DeviceAction.ChipAction.Mode;
            
            if (downloadConfig.DeviceAction.ChipAction.Enable)
            {
                int configValue_otp = stopValue_otp == ChipActionMode.None ? 0x07 : (byte)stopValue_otp;
                var byteConfig = BitConverter.GetBytes((short)configValue_otp);
                Buffer.BlockCopy(byteConfig, 0, stopConfig, 0, byteConfig.Length);
            }

            byte[] stopSpiConfig = new byte[8];
            var stopValue_Spi = downloadConfig.DeviceAction.ExternalMemoryAction.Mode;
            // The SPI action works the same way, with its own do-nothing default.
            if (downloadConfig.DeviceAction.ExternalMemoryAction.Enable)
            {
                int configValue_Spi = stopValue_Spi == ExternalMemoryActionMode.None ? 0x0D : (byte)stopValue_Spi;
                var byteConfig = BitConverter.GetBytes((short)configValue_Spi);
                Buffer.BlockCopy(byteConfig, 0, stopSpiConfig, 0, byteConfig.Length);
            }

            try
            {
                using (var ptr = new MemoryStream())
                {
                    ptr.Write(spiBufferChecksum, 0, 8);
                    ptr.Write(spiBufferLength, 0, 8);
                    ptr.Write(otp1BufferChecksum, 0, 8);
                    ptr.Write(otp1BufferLength, 0, 8);
                    ptr.Write(binBufferChecksum, 0, 8);
                    ptr.Write(spibinBufferChecksum, 0, 8);
                    ptr.Write(highFrequencyBytes8, 0, 8);
                    ptr.Write(highFrequencyUpperBondBytes8, 0, 8);
                    ptr.Write(highFrequencyLowerBondBytes8, 0, 8);
                    ptr.Write(lowFrequencyBytes8, 0, 8);
                    ptr.Write(lowFrequencyUpperBondBytes8, 0, 8);
                    ptr.Write(lowFrequencyLowerBondBytes8, 0, 8);
                    ptr.Write(toHigh8, 0, 8);
                    ptr.Write(toLow8, 0, 8);
                    ptr.Write(trimTimes8, 0, 8);
                    ptr.Write(trimVdd8, 0, 8);
                    ptr.Write(limitedTimeConfig, 0, 8);
                    ptr.Write(enableValueBytes, 0, 8);
                    ptr.Write(currentValueBytes, 0, 8);
                    ptr.Write(startValueBytes, 0, 8);
                    ptr.Write(endValueBytes, 0, 8);
                    ptr.Write(writeModeBytes, 0, 8);

                    // Writing here grows the stream, and the gap after the 176 header bytes is
                    // zero-filled.
                    ptr.Position = SwUseStartAddress;
                    ptr.Write(writingTimesInfo, 0, writingTimesInfo.Length);

                    // Seeks explicitly, so the chip action slot lands at 0x8080 even when the
                    // writing-times info is shorter. The SPI slot follows at 0x8088.
                    ptr.Position = SwUseStartAddress + OtpActionOffset;
                    ptr.Write(stopConfig, 0, stopConfig.Length);

                    ptr.Write(stopSpiConfig, 0, stopSpiConfig.Length);
                    configDataBytes = ptr.ToArray();
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Reads back the configuration stored in the writer and rebuilds an OtpWriterConfigData
        /// from it. It decodes the layout that GenerateProgramConfig writes.
        /// </summary>
        public IDeviceResult ReadOtpWriterConfig(out OtpWriterConfigData otpWriterConfigData)
        {
            otpWriterConfigData = new OtpWriterConfigData();
            if (this.SetWriterMode().ErrorCode == MessageCode.DEVICE_ERROR)
            {
                return CreateDeviceResult(MessageCode.DEVICE_ERROR, false);
            }

            // Target power is turned off before the upload, as in the other read paths.
            this.OtpCommand.PowerOff();
            // Uploads 0x10000 bytes, which covers the header fields and the user area at
            // 0x8000-0x8FFF.
            if (!(this.OtpCommand.UploadProgramInfo(0x00010000, out var programInfoBytes))
             || programInfoBytes.Length == 0)
            {
                return CreateDeviceResult(MessageCode.DEVICE_ERROR, false);
            }

            // Fields are 8 bytes apart. These reads take the low 32 bits of the slots at 24 and
            // 32, and in SPI flash mode the slot at 40 replaces the second.
            int spiFlashSectorSizeInByte = BitConverter.ToInt32(programInfoBytes, 24);
            int spiFlashProgramSizeInByte = BitConverter.ToInt32(programInfoBytes, 32);

            ConfigRollingCode configRollingCode = ReadConfigRollingCode(programInfoBytes);

            IWritingTimes writingTimes = ReadWritingTimesInfo(programInfoBytes);


            // An action counts as enabled when its checksum slot no longer holds InvalidChecksum:
            // the OTP checksum slot at 16 and the SPI checksum slot at 0.
            bool chipActionEnable = !(BitConverter.ToInt32(programInfoBytes, 16) == InvalidChecksum);
            bool spiFlashActionEnable = !(BitConverter.ToInt32(programInfoBytes, 0) == InvalidChecksum);

            // Action mode words at 0x8080 and 0x8088, as written by GenerateProgramConfig.
            int chipAction = BitConverter.ToInt32(programInfoBytes, SwUseStartAddress + OtpActionOffset);
            int spiFlashAction = BitConverter.ToInt32(programInfoBytes, SwUseStartAddress + SpiActionOffset);
            var deviceAction = new DeviceAction(ChipType.OTP, ExternalMemoryType.SPIFlash);

            deviceAction.ChipAction.SetActionMode(chipActionEnable, chipAction);
            deviceAction.ExternalMemoryAction.SetActionMode(spiFlashActionEnable, spiFlashAction);
            // The chip id comes from the writer's stored state, not from a fresh detection.
            Otp otp = OtpCommand.GetChipIdFromWriter();

            var isSpiFlashMode = deviceAction.DeviceProgramType == DeviceProgramType.ExternalMemory;

            // In SPI flash mode a missing chip id is accepted. Otherwise an Auto id means the
            // writer holds no program.
            if (isSpiFlashMode)
            {
                spiFlashProgramSizeInByte = BitConverter.ToInt32(programInfoBytes, 40);
            }
            else if (otp.Id == OtpId.Auto)
            {
                return CreateDeviceResult(MessageCode.NO_BIN_DATA_IN_DEVICE, false);
            }

            otpWriterConfigData = new OtpWriterConfigData(true, otp, spiFlashSectorSizeInByte
                , spiFlashProgramSizeInByte, false, configRollingCode, writingTimes, 0, 0) { DeviceAction = deviceAction, IsSpiFlashMode = isSpiFlashMode };

            return CreateDeviceResult(MessageCode.SUCCESS, true);
        }

        /// <summary>
        /// Decodes the rolling code word at 136 and, when bit 31 is set, the current, start and end
        /// values at 144, 152 and 160. For 0x81000005 the step is 5, and the set bit 24 means no
        /// repeat. A disabled code leaves all values at 0 and repeat true.
        /// </summary>
        private static ConfigRollingCode ReadConfigRollingCode(byte[] programInfoBytes)
        {
            // ToInt32 sign-extends into long, so the test against 0x80000000 still sees bit 31.
            long enableValue = BitConverter.ToInt32(programInfoBytes, 136);
            bool enable = (enableValue & 0x80000000) == 0x80000000;
            ulong stepValue = 0;
            ulong currentValue = 0;
            ulong startValue = 0;
            ulong endValue = 0;

            bool repeatRollingCode = true;
            if (enable)
            {
                // Clearing bits 31 and 24 leaves the step value.
                stepValue = (ulong)enableValue & ~0x81000000;
                repeatRollingCode = ((enableValue & 0x01000000) >> 24) == 0x00;

                currentValue = BitConverter.ToUInt32(programInfoBytes, 144);
                startValue = BitConverter.ToUInt32(programInfoBytes, 152);
                endValue = BitConverter.ToUInt32(programInfoBytes, 160);
            }

            return new ConfigRollingCode()
            {
                Enable = enable,
                RepeatRollingCode = repeatRollingCode,
                RollingCodeMode = RollingCodeMode.ProgramCountCounter,
                InsertValue = { StartValue = startValue, EndValue = endValue, CurrentValue = currentValue, StepValue = stepValue }
            };
        }

        /// <summary>
        /// Power-on also resets the EV chip, but only if power-on succeeded. The writer-mode result
        /// is not examined here.
        /// </summary>
        public bool PowerSwitch(bool setPowerOn)
        {
            this.SetWriterMode();

            if (setPowerOn)
            {
                return this.OtpCommand.PowerOn() && this.OtpCommand.SpecialResetEvChip();
            }
            else
            {
                return this.OtpCommand.PowerOff();
            }
        }

        /// <summary>
        /// Reports the attached chip. When no OTP is detected, a recognisable SPI flash (one with a
        /// non-empty description) still gives success, with only the flash filled in.
        /// </summary>
        IDeviceResult Core.IReadOtpDevice.ReadOtpChipInformation(out OtpChipInformation otpChipInfo)
        {
            otpChipInfo = null;
            if (this.SetWriterMode().ErrorCode == MessageCode.DEVICE_ERROR)
            {
                return CreateDeviceResult(MessageCode.DEVICE_ERROR, false);
            }

            this.OtpCommand.PowerOff();

            Otp otp = this.GetOtp(OtpId.Auto).Item2;
            if (otp.Id == OtpId.Auto)
            {
                var buf = this.OtpCommand.ReadSpiFlashId(false);
                ISPIFlash spiFlash = SPIFlashManager.GetSpiFlash(buf[0], buf[1]);
                if (!string.IsNullOrEmpty(spiFlash.Description))
                {
                    otpChipInfo = new OtpChipInformation(otp, spiFlash, 0, 0, false, false, false, true);
                    return CreateDeviceResult(MessageCode.SUCCESS, true);
                }

                return CreateDeviceResult(MessageCode.COB_NOT_FOUND_OTP, false);
            }

            bool isSupportCodeChecksum = ChipInformationService.SupportCodeChecksum(otp);
            bool hasCorrectCodeChecksum = false;
            int codeChecksum = 0;
            // The code checksum is computed only for the Quaneno1EF family and only where
            // supported. It is computed from the NVR area read through the embedded-flash command,
            // using the chip's NVR size.
            if (otp.Family == ChipFamily.Quaneno1EF && isSupportCodeChecksum)
            {
                NXEFCommand efCommand = new NXEFCommand(this.Command);
                efCommand.EFNvrRead(otp.NvrSizeInByte, out var nvdData);
                var result = ChipInformationService.CalculateCodeChecksum(otp, nvdData);
                hasCorrectCodeChecksum = result.HasCodeChecksum;
                codeChecksum = result.CodeChecksum;
            }

            otpChipInfo = new OtpChipInformation(otp, null, codeChecksum, 0, false, hasCorrectCodeChecksum, false, true);

            return CreateDeviceResult(MessageCode.SUCCESS, true);
        }

        /// <summary>
        /// Uploads program info and decodes only the writing-times record from it.
        /// </summary>
        public IDeviceResult ReadOtpWritingTimes(out IWritingTimes writingTimes)
        {
            writingTimes = null;
            if (this.SetWriterMode().ErrorCode == MessageCode.DEVICE_ERROR)
            {
                return CreateDeviceResult(MessageCode.DEVICE_ERROR, false);
            }

            this.OtpCommand.PowerOff();
            if (!(this.OtpCommand.UploadProgramInfo(0x00010000, out var programInfoBytes))
             || programInfoBytes.Length == 0)
            {
                return CreateDeviceResult(MessageCode.DEVICE_ERROR, false);
            }

            writingTimes = ReadWritingTimesInfo(programInfoBytes);
            return CreateDeviceResult(MessageCode.SUCCESS, true);
        }

        /// <summary>
        /// Bit 31 of the write-limit slot at 128 is the enable flag set by GenerateProgramConfig,
        /// so it is masked off. The result is passed on as the id. The 4 KB user area at 0x8000 is
        /// copied out, so the input must be at least 0x9000 bytes long; callers upload 0x10000.
        /// </summary>
        private static IWritingTimes ReadWritingTimesInfo(byte[] programInfoBytes)
        {
            int writingTimesId = BitConverter.ToInt32(programInfoBytes, 128) & int.MaxValue;
            byte[] userSectorBytes = new byte[0x1000];
            Buffer.BlockCopy(programInfoBytes, SwUseStartAddress, userSectorBytes, 0, 0x1000);
            return WritingTimesInfo.ReadWritingTimesIdInfo(writingTimesId, userSectorBytes);
        }

        public bool EraseWriterConfig()
        {
            return this.EraseConfig();
        }

        /// <summary>
        /// Clears the stored config by writing 64 KB of 0xFF as program info and 128 KB of 0xFF as
        /// option data, then reading program info back. Success needs both writes to succeed and no
        /// byte other than 0xFF in the readback. A failed or empty readback leaves hasUploadData
        /// false, so the outcome then depends on the writes alone.
        /// </summary>
        private bool EraseConfig()
        {
            //数据清零
            this.SetWriterMode();
            this.OtpCommand.PowerOff();

            byte[] empty = Enumerable.Repeat<byte>(0xFF, 65536).ToArray();
            byte[] eptyOpt = Enumerable.Repeat<byte>(0xFF, 131072).ToArray();
            bool downloadPI = this.OtpCommand.DownloadProgramInfo(empty) &&
                this.OtpCommand.DownloadOptionFile(eptyOpt);
            bool hasUploadData = false;
            if (this.OtpCommand.UploadProgramInfo(0x00010000, out var upload) && upload.Length != 0)
            {
                hasUploadData = upload.Any(optUpload => optUpload != 0xFF);
            }

            return downloadPI && !hasUploadData;
        }

        /// <summary>
        /// Read WriterConfigData from OTP IP
        /// </summary>
        /// <returns></returns>
        public IDeviceResult ReadDeviceConfig(out IDeviceConfigData deviceConfigData)
        {
            // The default holds empty arrays, so callers get a non-null object even on failure.
            deviceConfigData = new NXProgrammerConfigData(new byte[0],new byte[0]);
            if (!DeviceExist)
            {
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
            }
            
            if (this.SetWriterMode().ErrorCode == MessageCode.DEVICE_ERROR)
            {
                return CreateDeviceResult(MessageCode.DEVICE_ERROR, false);
            }

            this.OtpCommand.PowerOff();

            if (!(this.OtpCommand.UploadProgramInfo(0x00010000, out byte[] programInfoBytes))
                    || programInfoBytes.Length == 0)
            {
                return CreateDeviceResult(MessageCode.DEVICE_ERROR, false);
            }

            // The option file upload asks for 0xFFFF bytes, while program info uses 0x10000. No
            // length check follows it.
            if (!(this.OtpCommand.UploadOptionFile(0x0000FFFF, out byte[] optionBytes)))
            {
                return CreateDeviceResult(MessageCode.DEVICE_ERROR, false);
            }

            deviceConfigData=new NXProgrammerConfigData(programInfoBytes, optionBytes);

            return CreateDeviceResult(MessageCode.SUCCESS, true);
        }

        #endregion

        #region Common Function

        /// <summary>
        /// Counts one progress slot per flagged step. Clear_ProgramConfig and TurnOn are not
        /// counted.
        /// </summary>
        private static int GetProgressCount(ActionType action)
        {
            int progressCount = 0;
            if ((action & ActionType.Download) == ActionType.Download)
            {
                progressCount++;
            }

            if ((action & ActionType.BlankCheck) == ActionType.BlankCheck)
            {
                progressCount++;
            }

            if ((action & ActionType.Program) == ActionType.Program)
            {
                progressCount++;
            }

            if ((action & ActionType.Protect) == ActionType.Protect)
            {
                progressCount++;
            }

            if ((action & ActionType.Verify) == ActionType.Verify)
            {
                progressCount++;
            }

            if ((action & ActionType.External_Download) == ActionType.External_Download)
            {
                progressCount++;
            }

            if ((action & ActionType.External_BlankCheck) == ActionType.External_BlankCheck)
            {
                progressCount++;
            }

            if ((action & ActionType.External_Erase) == ActionType.External_Erase)
            {
                progressCount++;
            }

            if ((action & ActionType.External_Program) == ActionType.External_Program)
            {
                progressCount++;
            }

            if ((action & ActionType.External_Verify) == ActionType.External_Verify)
            {
                progressCount++;
            }

            return progressCount;
        }

        /// <summary>
        /// Operation Of Cancel Action
        /// </summary>
        /// <param name="otp"></param>
        /// <returns></returns>
        private IOTPDeviceResult Cancel(Otp otp)
        {
            // Every cancel path reports CANCEL as a failed result.
            return CreateOtpDeviceResult(MessageCode.CANCEL, otp, false);
        }

        /// <summary>
        /// 095c 頻率轉換 1.8e07/95c
        /// </summary>
        /// <param name="frequency"></param>
        /// <returns></returns>
        private static int ConvertFrequency(double frequency)
        {
            // Divides 18,000,000 by the frequency and rounds, so 36,000 gives 500. Math.Round by
            // default sends halves to the even integer, so 12,000,000 (a quotient of 1.5) gives 2.
            var value = (int)(Math.Round(18000000 / frequency, 0));

            return value;
        }
        #endregion

        #region CommandReader

        /// <summary>
        /// Read SPI Flash Data from SPI interface
        /// </summary>
        /// <returns></returns>
        public IDeviceResult GetSPIFlash(out Tuple<ISPIFlash, byte[]> spiFlashInfo)
        {
            // The default is the lookup for ID bytes 0xFF, 0xFF with no raw bytes, and it is what
            // every failure path returns.
            spiFlashInfo = Tuple.Create(SPIFlashManager.GetSpiFlash(0xFF, 0xFF), new byte[0]);
            if (!DeviceExist)
            {
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
            }

            if (this.SetWriterMode().ErrorCode == MessageCode.DEVICE_ERROR)
            {
                return CreateDeviceResult(MessageCode.DEVICE_ERROR, false);
            }

            this.OtpCommand.PowerOff();
            try
            {
                // Any exception here, including one from an ID array that is too short, becomes
                // READ_FAIL.
                var buf = this.OtpCommand.ReadSpiFlashId(false);
                var spiFlash = SPIFlashManager.GetSpiFlash(buf[0], buf[1]);
                spiFlashInfo = Tuple.Create(spiFlash, buf);
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            catch (Exception)
            {
                return CreateDeviceResult(MessageCode.READ_FAIL, false);
            }
        }

        /// <summary>
        /// Upload SPI Flash Data from SPI interface
        /// </summary>
        /// <returns></returns>
        public IDeviceResult UploadSpiFlashData(out byte[] readSpiData)
        {
            // Reads the whole SPI flash. The part is identified first, and its ROM size gives the
            // read length.
            readSpiData = new byte[0];
            if (!DeviceExist)
            {
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
            }

            Otp otp = this.GetOtp(OtpId.Auto).Item2;
            if (otp.Id == OtpId.Auto)
            {
                return CreateDeviceResult(MessageCode.COB_NOT_FOUND_OTP, false);
            }

            var buf = (otp.Family == ChipFamily.Quaneno1EF ? this.OtpCommand.ReadNxSpiFlashId() : this.OtpCommand.ReadSpiFlashId(false));

            ISPIFlash spiFlash = SPIFlashManager.GetSpiFlash(buf[0], buf[1]);

            // A null lookup or a ROM of 0 means the part is unknown, so there is no length to
            // read.
            if (spiFlash == null || spiFlash.ROM == 0)
            {
                return CreateDeviceResult(MessageCode.SPIFLASH_ERROR, false);
            }

            // The Quaneno1EF family reads through the embedded-flash command. Other families power
            // the target on and upload through the OTP command, and a failed power-on is reported
            // as an SPI flash error.
            if (otp.Family == ChipFamily.Quaneno1EF)
            {
                NXEFCommand efCommand = new NXEFCommand(this.Command);
                if (!efCommand.EFSpiFlashRead(spiFlash.ROM, out readSpiData))
                {
                    return CreateDeviceResult(MessageCode.SPIFLASH_ERROR, false);
                }
            }
            else
            {
                if (!this.OtpCommand.PowerOn())
                {
                    return CreateDeviceResult(MessageCode.SPIFLASH_ERROR, false);
                }

                if (!(this.OtpCommand.UploadSpiFlashData(spiFlash.ROM, out readSpiData)))
                {
                    return CreateDeviceResult(MessageCode.SPIFLASH_ERROR, false);
                }
            }

            return CreateDeviceResult(MessageCode.SUCCESS, true);
        }

        /// <summary>
        /// 連波控制開關機
        /// </summary>
        /// <param name="mode">PowerON/PowerOff</param>
        /// <returns></returns>
        public IDeviceResult SetBootMode(BootMode mode)
        {
            // Switches boot mode and then runs two different EV resets. Each step runs only if the
            // one before it succeeded.
            if (this.OtpCommand.SetBootMode(mode) && this.OtpCommand.ResetEvChip() && this.OtpCommand.SpecialResetEvChip())
            {
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }

            return CreateDeviceResult(MessageCode.DEVICE_NOT_READY, false);
        }

        /// <summary>
        /// Set Otp And SPI Flash Data By Spi and Otp IP
        /// </summary>
        public IDeviceResult Execute(SPIFlashActionType action, string path, object owner)
        {
            // Runs the download on a worker task while a modal DownloadWindow shows progress. The
            // task starts only after the window's SourceInitialized fires, so the dialog exists
            // before the first progress update. ShowDialog blocks until the task's finally closes
            // the window, and the captured result is then returned.
            var cancellationTokenSource = new CancellationTokenSource();
            DownloadWindow dialog = new DownloadWindow(this, owner, true, cancellationTokenSource);

            IDeviceResult result = CreateDeviceResult(MessageCode.DOWNLOAD_FAIL, false);
            // The caller's culture is copied to the worker so its messages use the same language
            // as the UI.
            var culture = Thread.CurrentThread.CurrentCulture;

            Task task = new Task(() =>
            {
                try
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                    Thread.CurrentThread.CurrentUICulture = culture;

                    // Progress events from the device are marshalled onto the dialog's thread
                    // through its Dispatcher.
                    this.ProgressValueChanged += (ProgressEventArgs e) =>
                    {
                        dialog.Dispatcher.Invoke(new Action<ProgressEventArgs>(dialog.ChangedValue), e);
                    };

                    var binFileResult = BinFileManager.Read(path);
                    WriterConfigData config = new WriterConfigData(binFileResult.BinFile, cancellationTokenSource.Token)
                    {
                        DebugMode = true,
                    };

                    // For the Quaneno1EF family the action picks exactly one target: code goes to
                    // the chip only, and SPI data to the SPI flash only. Other actions keep the
                    // config's defaults.
                    if (binFileResult.BinFile.Chip.ChipFamily == ChipFamily.Quaneno1EF)
                    {
                        switch (action)
                        {
                            case SPIFlashActionType.Download_Code:
                                config.DeviceAction.ChipAction.Enable = true;
                                config.DeviceAction.ExternalMemoryAction.Enable = false;
                                break;
                            case SPIFlashActionType.SPI_Data:
                                config.DeviceAction.ChipAction.Enable = false;
                                config.DeviceAction.ExternalMemoryAction.Enable = true;
                                break;
                            default:
                                break;
                        }
                    }

                    result = !binFileResult.IsReadOk ? CreateDeviceResult(MessageCode.BIN_FILE_ERROR, false)
                        : this.Execute(action, binFileResult.BinFile, config);
                }
                catch
                {
                    // Any exception becomes DOWNLOAD_FAIL, and the dialog is closed in every case.
                    result = CreateDeviceResult(MessageCode.DOWNLOAD_FAIL, false);
                }
                finally
                {
                    dialog.Dispatcher.Invoke(new System.Action(dialog.EnforceClose));
                }

            }, cancellationTokenSource.Token);

            dialog.SourceInitialized += (sender, args) =>
            {
                task.Start();
            };

            dialog.ShowDialog();
            return result;

        }

        public IDeviceResult Execute(SPIFlashActionType action, string path)
        {
            // Uses a default ConfigData, so no cancellation token or writer settings apply.
            return this.Execute(action, path, new ConfigData());
        }

        public IDeviceResult Execute(SPIFlashActionType action, string path, ConfigData configData)
        {
            var binFileResult = BinFileManager.Read(path);

            if (!binFileResult.IsReadOk)
            {
                return CreateDeviceResult(MessageCode.BIN_FILE_ERROR, false);
            }

            return this.Execute(action, binFileResult.BinFile, configData);
        }

        /// <summary>
        /// Checks the bin against the attached EV board and routes the work. Quaneno1EF bins or
        /// boards take the embedded-flash path, possibly through free-sample or writing-times
        /// registration. Other cases build the buffer from the EV and use the SPI flash download
        /// classes.
        /// </summary>
        private IDeviceResult Execute(SPIFlashActionType action, IBinFile binFile, ConfigData configData)
        {
            if (this.SetWriterMode().ErrorCode == MessageCode.DEVICE_ERROR)
            {
                return CreateDeviceResult(MessageCode.DEVICE_ERROR, false);
            }

            // A request that is already cancelled resets the status to Ready before returning.
            if (configData is ICancelConfigData cancelConfigData && cancelConfigData.Token.IsCancellationRequested)
            {
                this.Status = DeviceStatus.Ready;
                return CreateDeviceResult(MessageCode.CANCEL, false);
            }

            // 2020/10/26 ADD: bin file have cob type family 224, ==> NYIAP platform
            if (binFile.Chip.ChipFamily == ChipFamily.NYIAP && binFile.Chip.ChipSeries != ChipSeries.NX1A)
            {
                // NYIAP bins are accepted only for the NX1A series.
                return CreateDeviceResult(MessageCode.BIN_FILE_NOT_MATCH_COB, false);
            }

            // The EV board must be present and belong to the Quaneno1 or Quaneno1EF family.
            Ev ev = this.GetEv(false);

            // announce if EV not found
            if (ev == null
               || new[] { ChipFamily.Quaneno1, ChipFamily.Quaneno1EF }.All(id => id != ev.Family))
            {
                return CreateDeviceResult(MessageCode.COB_NOT_FOUND, false);
            }

            // NYIAP bins may go to either board. Any other bin family must match the board, and
            // each bin family gets its own mismatch message.
            if (binFile.Chip.ChipFamily != ChipFamily.NYIAP && ev.Family != binFile.Chip.ChipFamily)
            {
                // DTOPT-1980
                if (binFile.Chip.ChipFamily == ChipFamily.Quaneno1)
                {
                    return CreateDeviceResult(MessageCode.COB_NOT_SUPPORT_NX1_FDB, false);
                }
                else if (binFile.Chip.ChipFamily == ChipFamily.Quaneno1EF)
                {
                    return CreateDeviceResult(MessageCode.COB_NOT_SUPPORT_NX1_EVB, false);
                }
                else
                {
                    return CreateDeviceResult(MessageCode.COB_NOT_SUPPORT, false);
                }
            }

            if (binFile.Chip.ChipFamily == ChipFamily.Quaneno1EF || ev.Family == ChipFamily.Quaneno1EF)
            {
                bool enabledCp = true;
                // A config that is not a WriterConfigData is replaced by a new one. DebugMode is
                // still read from the config passed in.
                WriterConfigData writerConfig = configData as WriterConfigData;
                if (writerConfig != null)
                {
                    enabledCp = writerConfig.DeviceAction.ChipAction.Enable;
                }
                else
                {
                    writerConfig = new WriterConfigData(binFile, default(CancellationToken));
                }
                // In debug mode the programmer voltage follows the bin's CpPsVoltage option,
                // defaulting to VoltageType.Three_0V.
                if (configData.DebugMode)
                {
                    VoltageType voltage = VoltageType.Three_0V;
                    if(binFile.TryGetOption(OptionItem.CpPsVoltage,out Option<VoltageType> optVoltage))
                    {
                        voltage = optVoltage.Value;
                    }
                    writerConfig.NX_ProgrammerVoltage = voltage;
                }

                if (binFile.Chip.ChipFamily == ChipFamily.NYIAP)
                {
                    enabledCp = false;
                }

                // Starts as the Auto body and stays that way when CP is disabled, for example for
                // NYIAP bins.
                Otp otp = OtpManager.GetBody(OtpId.Auto);
                if (enabledCp)
                {
                    var tupleResult = this.GetOtp(OtpId.Auto);
                    // A failed pass-bit check only raises a warning, and the download continues.
                    if(!tupleResult.Item1)
                    {
                        this.ShowDeviceMessageEvent(MessageCode.CP_FAIL_WARNING, MessageFactory.GetMessage(MessageCode.CP_FAIL_WARNING));
                    }

                    otp = tupleResult.Item2;
                    
                    if (otp.Id == OtpId.Auto)
                    {
                        return CreateDeviceResult(MessageCode.COB_NOT_FOUND_OTP, false);
                    }

                    // DTOPT-1523, (option file base on otp info)
                    if (otp.OtpDownloadInformation == null)
                    {
                        return CreateDeviceResult(MessageCode.OTP_CONFIG_CHIP_NOT_MATCH, false);
                    }
                    // 防止bin file使用cp file, 此處會讀取出0xFFFF
                    if (otp.Id == OtpId._40991)
                    {
                        // For chip _40991 and these bin parts, a warning is raised when the bin
                        // does not enable IR wakeup. The download still goes ahead.
                        List<OtpId> ichose = new List<OtpId>() { OtpId._41006, OtpId._40996, OtpId._40989, OtpId._40999 };

                        if (ichose.Contains(binFile.Chip.OtpPN))
                        {
                            if (!(binFile.TryGetOption(OptionItem.EN_IR_WAKEUP, out Option<SwitchType> irWakeup) && irWakeup.Value == SwitchType.Enable))
                            {
                                this.ShowDeviceMessageEvent(MessageCode.IC_NOT_SUPPORT_IR_WAKEUP, MessageFactory.GetMessage(MessageCode.IC_NOT_SUPPORT_IR_WAKEUP, otp.Id));
                            }
                        }
                    }
                }

                if (enabledCp)
                {
                    // DTOPT-1523, otp buffer check
                    writerConfig.DebugMode = true;
                    // Builds the OTP buffer with DebugMode forced on, only as a check.
                    // NXEFDownloadData builds the buffer again later.
                    var otpBufferResult = binFile.GetOtpBuffer(otp.Id, otp.Revision, writerConfig);
                    if (!otpBufferResult.Ok)
                    {
                        return BinFileFactory.CreateOtpDeviceResult(otpBufferResult, DEVICE_NAME, otp);
                    }
                }

                // Free sample is checked before writing-times registration. Both routes call
                // NXEFDownloadData between their registration and report calls.
                if (enabledCp && Bin.Utils.BinFileUtility.IsFreeSample(binFile) && Bin.Utils.BinFileUtility.IsFreeSampleDownload(binFile, otp))
                {
                    return FreeSampleDownload(binFile, writerConfig);
                }

                if(enabledCp && Bin.Utils.BinFileUtility.IsWritingTime(binFile))
                {
                    if(this.WritingTimeAction == null)
                    {
                        return CreateDeviceResult(MessageCode.DEVICE_NOT_SUPPORT_OPERATION, false);
                    }
                    return WritingTimesWriteAction(binFile, writerConfig);
                }

                var nxEFDownloadData = this.NXEFDownloadData(binFile, writerConfig);

                // A successful embedded-flash download is reported as DOWNLOAD_SUCCESS.
                return nxEFDownloadData.Success ? CreateDeviceResult(MessageCode.DOWNLOAD_SUCCESS, true) : nxEFDownloadData;
            }

            // This path builds the EV buffer from a plain config derived from the bin, not from
            // configData.
            ConfigData originConfig = new ConfigData(binFile);

            var binFileResult = BinFileFactory.GetBuffer(ev, binFile, originConfig, out var buffer);
            if (!binFileResult.Ok)
            {
                return BinFileFactory.CreateDeviceResult(binFileResult, this.DeviceName,
                    ChipInformationService.EV_FDB_HardwareName(ev.Family, false));
            }

            // A bin with a packed SPI flash bin goes through PackBinExecute, which downloads its
            // program and data parts separately. Other bins go through SPIDownloadData.
            if (new List<ChipFamily>() { ChipFamily.Quaneno1, ChipFamily.Quaneno1EF }.Any(id => id != binFile.Chip.ChipFamily)
                && Bin.Utils.BinFileUtility.HasSPIFlashPackBinFile(binFile))
            {
                return this.PackBinExecute(ev, binFile, action, buffer, configData);
            }

            var result = this.SPIDownloadData(buffer, ev, binFile, action, configData);
            return result.Success ? CreateDeviceResult(MessageCode.DOWNLOAD_SUCCESS, true) : result;
        }

        #region NX1EF

        /// <summary>
        /// Programs a Quaneno1EF-family chip. It switches device IO off, detects the chip, builds
        /// the masked buffer, then runs EFExecute. The finally block always powers off, restores
        /// device IO, waits 100 ms, restores the output voltage and resets the EV chip, so the
        /// board returns to normal use even after an early return or an exception.
        /// </summary>
        private IDeviceResult NXEFDownloadData(IBinFile binFile, WriterConfigData writerConfig)
        {
            NXEFCommand command = new NXEFCommand(this.Command);

            bool enableOtp = writerConfig.DeviceAction.ChipAction.Enable;
            bool enableSpi = writerConfig.DeviceAction.ExternalMemoryAction.Enable;
            VoltageType voltageType = writerConfig.NX_ProgrammerVoltage;
            CancellationToken ct = (writerConfig as ICancelConfigData)?.Token ?? CancellationToken.None;
            
            // 2020/11/17 ADD: nx1 ef only support spiflash
            if (binFile.Chip.ChipFamily == ChipFamily.NYIAP)
            {
                // NYIAP bins force SPI-only mode, and that setting is written back into the
                // caller's config.
                enableOtp = writerConfig.DeviceAction.ChipAction.Enable = false;
                enableSpi = writerConfig.DeviceAction.ExternalMemoryAction.Enable = true;
            }

            try
            {
                if (this.SetWriterMode().ErrorCode == MessageCode.DEVICE_ERROR)
                {
                    return CreateDeviceResult(MessageCode.DEVICE_ERROR, false);
                }

                USBProgressHandle downloadHandle = new USBProgressHandle(new RangeProgressHandler(this.Handle, 1, 33), DownloadStatus.Download);
                command.EFDeviceIO(false);
                Otp otp = this.GetOtp(OtpId.Auto).Item2;
                if (otp.Id == OtpId.Auto)
                {
                    return CreateDeviceResult(MessageCode.COB_NOT_FOUND_OTP, false);
                }

                SupportDeviceResult supportDeviceResult = ChipInformationService.SupportOTPDevice(this, otp);
                if (!supportDeviceResult.Support)
                {
                    return supportDeviceResult.NotSupportErrorMsg(otp.Id);
                }

                IDeviceResult getBufferResult;
                IBuffer buffer;
                IBinFile bin;
                OptionTableResult optionTableResult;
                // In SPI-only mode the chip body comes from a fixed id, and the packed SPI bin is
                // used as the source for the option table and the buffer.
                if (enableSpi && ! enableOtp)
                {
                    // spiflash type chip use fix otp id which is (0xF000)
                    otp = this.GetOtp((OtpId)0xF000).Item2;
                    getBufferResult = GetSpiBuffer(otp, binFile, out _, out bin);
                    if (!getBufferResult.Success)
                    {
                        return getBufferResult;
                    }
                }
                else
                {
                    bin = binFile;
                }

                optionTableResult = ChipOptionTableManager.GetChipOptionTable(otp, bin, writerConfig, false);
                getBufferResult = GetOtpBuffer(otp, bin, writerConfig, optionTableResult, out buffer);
                if (!getBufferResult.Success)
                {
                    return getBufferResult;
                }

                // NYE033303 Download
                downloadHandle = new USBProgressHandle(new RangeProgressHandler(this.Handle, 34, 98), DownloadStatus.Verify) { Max = 99 };
                // EFExecute's sub-ranges 0-33, 34-66 and 67-98 are scaled into this handle's range
                // of 34-98 with Max 99. 100 is reported only after success.
                getBufferResult = this.EFExecute(command, otp, binFile, buffer, writerConfig, enableOtp, enableSpi, downloadHandle, ct);
                if (!getBufferResult.Success)
                {
                    return getBufferResult;
                }
                new USBProgressHandle(downloadHandle, DownloadStatus.Verify).ProgressChange(100);

                return getBufferResult;
            }
            finally
            {
                command.PowerOff();
                command.EFDeviceIO(true);
                Thread.Sleep(100);

                command.OutputVoltageControl(voltageType);
                command.SpecialResetEvChip();
            }
        }

        /// <summary>
        /// Erases the NVR area and then the rest of the buffer length as main flash. The flash
        /// erase runs only if the NVR erase succeeded. A timer ticking every 300 ms advances
        /// progress up to 99.
        /// </summary>
        private IOTPDeviceResult EFErase(NXEFCommand command, Otp otp, IBuffer buffer, IProgressHandler handle)
        {
            int progress = 0;

            var timer = new Timer((object sender) =>
            {
                if ((++progress) < 100)
                {
                    handle.ProgressChange(progress);
                }
            }, null, 0, 300);

            try
            {
                // Main flash size is the buffer length minus the NVR size. A 0x10400-byte buffer
                // with 0x400 NVR bytes erases 0x10000 bytes.
                long eFlashSize = buffer.Length - otp.NvrSizeInByte;
                if (command.EFNvrErase(otp.NvrSizeInByte) && command.EFFlashErase((int)eFlashSize))
                {
                    handle.ProgressChange(progress = 100);
                    return CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
                }
                else
                {
                    return CreateOtpDeviceResult(MessageCode.ERASE_FAIL, otp, false);
                }
            }
            finally
            {
                timer.Dispose();
            }
        }

        /// <summary>
        /// Splits the buffer: the first NvrSizeInByte bytes are NVR and the rest is main flash. The
        /// buffer must be at least as long as the NVR area.
        /// </summary>
        private Tuple<byte[], byte[]> GetEFBufferData(Otp otp, IBuffer buffer)
        {
            // NVR
            var nvrLenth = otp.NvrSizeInByte;
            // EFLASH
            var eFlashSize = buffer.Length - otp.NvrSizeInByte;

            byte[] buf = buffer.ToArray();
            byte[] nvrData = new byte[nvrLenth];
            byte[] eFlashData = new byte[eFlashSize];
            Buffer.BlockCopy(buf, 0, nvrData, 0, nvrLenth);
            Buffer.BlockCopy(buf, nvrLenth, eFlashData, 0, (int)eFlashSize);
            return Tuple.Create(nvrData, eFlashData);
        }

        /// <summary>
        /// Writes NVR first, then main flash. Progress comes only from the flash write.
        /// </summary>
        private IOTPDeviceResult EFWrite(NXEFCommand command, Otp otp, IBuffer buffer, IProgressHandler handle)
        {
            if (buffer == null)
            {
                return CreateOtpDeviceResult(MessageCode.BIN_FILE_ERROR, otp, false);
            }

            Tuple<byte[], byte[]> dataResult = GetEFBufferData(otp, buffer);
            var nvrData = dataResult.Item1;
            var eFlashData = dataResult.Item2;

            bool result = command.EFNvrWrite(nvrData) && command.EFFlashWrite(eFlashData, handle);

            if (!result)
            {
                return CreateOtpDeviceResult(MessageCode.DOWNLOAD_FAIL, otp, false);
            }

            return CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
        }

        /// <summary>
        /// Reads both areas back and compares them byte by byte. NVR offsets listed by
        /// OtpTrimOffset are skipped, so those bytes may differ from the file.
        /// </summary>
        private IOTPDeviceResult EFVerify(NXEFCommand command, Otp otp, IBuffer buffer, IProgressHandler handle)
        {
            if (buffer == null)
            {
                return CreateOtpDeviceResult(MessageCode.BIN_FILE_ERROR, otp, false);
            }

            int progress = 0;

            var timer = new Timer((object sender) =>
            {
                if ((++progress) < 100)
                {
                    handle.ProgressChange(progress);
                }
            }, null, 0, 100);

            try
            {
                Tuple<byte[], byte[]> dataResult = GetEFBufferData(otp, buffer);
                byte[] nvrData = dataResult.Item1;
                byte[] eFlashData = dataResult.Item2;
                byte[] eFlashResult = new byte[0];
                // Both reads must succeed. eFlashResult is assigned beforehand so it has a value
                // even when the NVR read fails and the second read is skipped.
                bool result = command.EFNvrRead(nvrData.Length, out byte[] nvrResult) &&
                    command.EFFlashRead(eFlashData.Length, out eFlashResult);
                if (!result)
                {
                    return CreateOtpDeviceResult(MessageCode.VERIFY_ERROR, otp, false);
                }

                // A readback of a different length fails before any bytes are compared.
                if (nvrData.Length != nvrResult.Length || eFlashData.Length != eFlashResult.Length)
                {
                    return CreateOtpDeviceResult(MessageCode.VERIFY_ERROR, otp, false);
                }

                for (int i = 0; i < nvrData.Length; i++)
                {
                    if (!ChipInformationService.OtpTrimOffset(otp).Contains(i) && nvrData[i] != nvrResult[i])
                    {
                        return CreateOtpDeviceResult(MessageCode.VERIFY_ERROR, otp, false);
                    }
                }

                for (int i = 0; i < eFlashData.Length; i++)
                {
                    if (eFlashData[i] != eFlashResult[i])
                    {
                        return CreateOtpDeviceResult(MessageCode.VERIFY_ERROR, otp, false);
                    }
                }

                return CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
            }
            finally
            {
                timer.Dispose();
            }
        }

        /// <summary>
        /// Erases as much SPI flash as the payload length, with a timer advancing progress every
        /// 300 ms.
        /// </summary>
        private IOTPDeviceResult EFSpiFlashErase(NXEFCommand command, Otp otp, byte[] buffer, IProgressHandler handle)
        {
            int progress = 0;

            var timer = new Timer((object sender) =>
            {
                if ((++progress) < 100)
                {
                    handle.ProgressChange(progress);
                }
            }, null, 0, 300);

            try
            {
                if (command.EFSpiFlashErase(buffer.Length))
                {
                    handle.ProgressChange(progress = 100);
                    return CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
                }
                else
                {
                    return CreateOtpDeviceResult(MessageCode.SPIFLASH_ERASE_FAIL, otp, false);
                }
            }
            finally
            {
                timer.Dispose();
            }
        }

        private IOTPDeviceResult EFSpiFlashWrite(NXEFCommand command, Otp otp, byte[] buffer, IProgressHandler handle)
        {
            if (buffer == null)
            {
                return CreateOtpDeviceResult(MessageCode.BIN_FILE_ERROR, otp, false);
            }

            // Progress here comes from the write command itself.
            if (!command.EFSpiFlashWrite(buffer, handle))
            {
                return CreateOtpDeviceResult(MessageCode.SPIFLASH_PROGRAM_FAIL, otp, false);
            }

            return CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
        }

        /// <summary>
        /// Reads back exactly buffer.Length bytes and compares each one. The first difference fails
        /// the verify.
        /// </summary>
        private IOTPDeviceResult EFSpiFlashVerify(NXEFCommand command, Otp otp, byte[] buffer, IProgressHandler handle)
        {
            if (buffer == null)
            {
                return CreateOtpDeviceResult(MessageCode.BIN_FILE_ERROR, otp, false);
            }

            int progress = 0;

            var timer = new Timer((object sender) =>
            {
                if ((++progress) < 100)
                {
                    handle.ProgressChange(progress);
                }
            }, null, 0, 100);

            try
            {
                if (!command.EFSpiFlashRead(buffer.Length, out byte[] result))
                {
                    return CreateOtpDeviceResult(MessageCode.SPIFLASH_VERIFY_FAIL, otp, false);
                }

                for (int i = 0; i < buffer.Length; i++)
                {
                    if (buffer[i] != result[i])
                    {
                        return CreateOtpDeviceResult(MessageCode.SPIFLASH_VERIFY_FAIL, otp, false);
                    }
                }

                return CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
            }
            finally
            {
                timer.Dispose();
            }
        }

        /// <summary>
        /// Sends the trim parameters as nine consecutive 4-byte little-endian values, 36 bytes in
        /// all: high frequency and its upper and lower bounds, low frequency and its bounds,
        /// toHigh, toLow and VDD. Unlike the program info block, the values are not padded to 8
        /// bytes and there is no trim-count field. The target is forced off with a 500 ms wait
        /// before trimming.
        /// </summary>
        private bool EFTrimClock(NXEFCommand command, CommonWriterDownloadConfig downloadConfig)
        {
            List<byte> trimList = new List<byte>();

            int highFrequency = 0;
            int highFrequencyUpperBond = 0;
            int highFrequencyLowerBond = 0;
            int lowFrequency = 0;
            int lowFrequencyUpperBond = 0;
            int lowFrequencyLowerBond = 0;

            IOtpBuffer otp = downloadConfig.OtpBuffer;
            if (otp != null)
            {
                // DTOPT-1742
                highFrequency = ConvertFrequency(otp.GetTrimFrequency(TrimType.High_Frequency)?.Frequency ?? 0d);
                highFrequencyUpperBond = ConvertFrequency(OtpUtils.GetTrimUpperBond(otp.GetTrimFrequency(TrimType.High_Frequency)?.Frequency ?? 0d, OtpUtils.GetTrimToleranceHighFrequency(otp, downloadConfig.Chip)));
                highFrequencyLowerBond = ConvertFrequency(OtpUtils.GetTrimLowerBond(otp.GetTrimFrequency(TrimType.High_Frequency)?.Frequency ?? 0d, OtpUtils.GetTrimToleranceHighFrequency(otp, downloadConfig.Chip)));
                lowFrequency = ConvertFrequency(otp.GetTrimFrequency(TrimType.Low_Frequency)?.Frequency ?? 0d);
                lowFrequencyUpperBond = ConvertFrequency(OtpUtils.GetTrimUpperBond(otp.GetTrimFrequency(TrimType.Low_Frequency)?.Frequency ?? 0d, OtpUtils.GetTrimToleranceLowFrequency(otp, downloadConfig.Chip)));
                lowFrequencyLowerBond = ConvertFrequency(OtpUtils.GetTrimLowerBond(otp.GetTrimFrequency(TrimType.Low_Frequency)?.Frequency ?? 0d, OtpUtils.GetTrimToleranceLowFrequency(otp, downloadConfig.Chip)));
            }

            byte[] highFrequencyBytes = BitConverter.GetBytes(highFrequency);
            byte[] highFrequencyUpperBondBytes = BitConverter.GetBytes(highFrequencyUpperBond);
            byte[] highFrequencyLowerBondBytes = BitConverter.GetBytes(highFrequencyLowerBond);
            byte[] lowFrequencyBytes = BitConverter.GetBytes(lowFrequency);
            byte[] lowFrequencyUpperBondBytes = BitConverter.GetBytes(lowFrequencyUpperBond);
            byte[] lowFrequencyLowerBondBytes = BitConverter.GetBytes(lowFrequencyLowerBond);
            // 1 (trim max), 0 (trim min)
            byte[] toHigh = BitConverter.GetBytes(otp != null ? (int)otp.GetTrimOption(TrimOptionItem.toHigh) : 0);
            // 1 (trim min), 0 (trim max)
            byte[] toLow = BitConverter.GetBytes(otp != null ? (int)otp.GetTrimOption(TrimOptionItem.toLow) : 0);
            byte[] vdd = BitConverter.GetBytes(downloadConfig.TrimVdd);

            trimList.AddRange(highFrequencyBytes);
            trimList.AddRange(highFrequencyUpperBondBytes);
            trimList.AddRange(highFrequencyLowerBondBytes);
            trimList.AddRange(lowFrequencyBytes);
            trimList.AddRange(lowFrequencyUpperBondBytes);
            trimList.AddRange(lowFrequencyLowerBondBytes);
            trimList.AddRange(toHigh);
            trimList.AddRange(toLow);
            trimList.AddRange(vdd);

            command.EnforcePowerOff();
            System.Threading.Thread.Sleep(500);

            return command.EFTrimClock(trimList);
        }

        #region Private Method

        /// <summary>
        /// Runs the embedded-flash stages directly over USB. For the chip it trims the clock, then
        /// erases, writes and verifies; for the SPI flash it erases, writes and verifies.
        /// Cancellation is checked before and after each stage, and the first failure or cancel is
        /// returned.
        /// </summary>
        private IDeviceResult EFExecute(
            NXEFCommand command,
            Otp otp,
            IBinFile binFile,
            IBuffer buffer,
            WriterConfigData config,
            bool enableOtp,
            bool enableSpi,
            IProgressHandler handle,
            CancellationToken cancellationToken)
        {

            IDeviceResult result = CreateDeviceResult(MessageCode.SUCCESS, true);

            // Target power stays on for all stages, and NXEFDownloadData's finally turns it off.
            command.PowerOn();
            if (enableOtp)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return this.Cancel(otp);
                }

                // Erase, write and verify use this freshly built buffer, while the trim config
                // below carries the buffer passed in.
                var downloadResult = BinFileFactory.GetBuffer(otp, binFile, config, out var downloadbuffer);
                if (!downloadResult.Ok)
                {
                    return BinFileFactory.CreateOtpDeviceResult(downloadResult, DEVICE_NAME, otp);
                }

                CommonWriterDownloadConfig downloadConfig = new CommonWriterDownloadConfig(otp, binFile, config)
                {
                    Buffer = buffer
                };

                // Clock trimming happens before the erase.
                if (!this.EFTrimClock(command, downloadConfig))
                {
                    return CreateDeviceResult(MessageCode.OTP_TRIM_FAIL, false);
                }

                // Each stage's handler maps its progress into one third of this handle's range.
                USBProgressHandle downloadHandle = new USBProgressHandle(new RangeProgressHandler(handle, 0, 33), DownloadStatus.Erase);
                result = this.EFErase(command, otp, downloadbuffer, downloadHandle);
                if (!result.Success)
                {
                    return result;
                }

                if (cancellationToken.IsCancellationRequested)
                {
                    return this.Cancel(otp);
                }

                downloadHandle = new USBProgressHandle(new RangeProgressHandler(handle, 34, 66), DownloadStatus.Download);
                result = this.EFWrite(command, otp, downloadbuffer, downloadHandle);
                if (!result.Success)
                {
                    return result;
                }

                if (cancellationToken.IsCancellationRequested)
                {
                    return this.Cancel(otp);
                }

                downloadHandle = new USBProgressHandle(new RangeProgressHandler(handle, 67, 98), DownloadStatus.Verify) { Max = 99 };
                result = this.EFVerify(command, otp, downloadbuffer, downloadHandle);
                if (!result.Success)
                {
                    return result;
                }

                if (cancellationToken.IsCancellationRequested)
                {
                    return this.Cancel(otp);
                }

                // 100 is reported on the outer handle once all chip stages have finished.
                new USBProgressHandle(handle, DownloadStatus.Verify).ProgressChange(100);
            }

            if (enableSpi)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return this.Cancel(otp);
                }

                // SPI data is fetched with the attached part's ROM as the only size limit (isMtp
                // true, checkSize false).
                IOTPDeviceResult spiDataResult = GetSpiRawData(otp, binFile, config, true, out var spiBinData, false);
                if (!spiDataResult.Success)
                {
                    return spiDataResult;
                }

                var hasSpi = this.HasSpiFlash(ChipFamily.Quaneno1EF);
                if (!hasSpi.Item1)
                {
                    return CreateOtpDeviceResult(MessageCode.SPIFLASH_ERROR, otp, false);
                }

                ISPIFlash spiFlash = SPIFlashManager.GetSpiFlash(hasSpi.Item2[0], hasSpi.Item2[1]);
                // Quad mode is set from the detected part before any SPI flash traffic.
                command.QuadModeControl(spiFlash.SupportQuadMode);

                USBProgressHandle downloadHandle = new USBProgressHandle(new RangeProgressHandler(handle, 0, 33), DownloadStatus.Erase);
                result = this.EFSpiFlashErase(command, otp, spiBinData, downloadHandle);
                if (!result.Success)
                {
                    return result;
                }

                if (cancellationToken.IsCancellationRequested)
                {
                    return this.Cancel(otp);
                }

                downloadHandle = new USBProgressHandle(new RangeProgressHandler(handle, 34, 66), DownloadStatus.Download);
                result = this.EFSpiFlashWrite(command, otp, spiBinData, downloadHandle);
                if (!result.Success)
                {
                    return result;
                }

                if (cancellationToken.IsCancellationRequested)
                {
                    return this.Cancel(otp);
                }

                downloadHandle = new USBProgressHandle(new RangeProgressHandler(handle, 67, 98), DownloadStatus.Verify) { Max = 99 };
                result = this.EFSpiFlashVerify(command, otp, spiBinData, downloadHandle);
                if (!result.Success)
                {
                    return result;
                }

                if (cancellationToken.IsCancellationRequested)
                {
                    return this.Cancel(otp);
                }
            }

            return result;
        }

        /// <summary>
        /// Downloads a bin with a packed SPI flash bin in two parts: the program part to the chip,
        /// then the data part to the SPI flash. Each part runs only when enabled in a
        /// WriterConfigData (both are on for other configs) and requested by the action flags.
        /// </summary>
        private IDeviceResult PackBinExecute(Ev ev, IBinFile bin, SPIFlashActionType action, IBuffer buffer, ConfigData config)
        {
            var spiBinFileResult = BinFileFactory.GetSPIBuffer(bin, out var spiBuffer, out var spiBinFile);
            var ct = config is ICancelConfigData cancelConfig ? cancelConfig.Token : CancellationToken.None;
            if (spiBinFileResult.Ok && spiBuffer != null)
            {
                bool enableChip = true;
                bool enableSpi = true;
                VoltageType voltage = VoltageType.Three_0V;
                if (config is WriterConfigData writerConfig)
                {
                    enableChip = writerConfig.DeviceAction.ChipAction.Enable;
                    enableSpi = writerConfig.DeviceAction.ExternalMemoryAction.Enable;
                    voltage = writerConfig.NX_ProgrammerVoltage;
                }

                bool otpDownload = false;
                bool spiFlashDownload = false;

                int index = 0;
                int progressCount = 0;
                ISPIFlash spiFlash = null;

                // All and Auto select both parts, Download_Code selects only the program, and
                // SPI_Data only the data. progressCount is 1 or 2, and the second part takes the
                // next slot.
                if (enableChip && (action & (SPIFlashActionType.All | SPIFlashActionType.Auto | SPIFlashActionType.Download_Code)) != 0)
                {
                    otpDownload = true;
                    progressCount++;
                }

                if (enableSpi && (action & (SPIFlashActionType.All | SPIFlashActionType.Auto | SPIFlashActionType.SPI_Data)) != 0)
                {
                    spiFlashDownload = true;
                    progressCount++;
                }

                if (otpDownload)
                {
                    // The default id 0xFF is passed, and the SPI flash that was found comes back
                    // through spiFlash.
                    IDeviceResult opiReuslt = new NX1_Program_SPIFlash(this)
                        .Download(bin.Chip.ChipFamily, buffer, ev, bin, action, 0xFF, null, voltage, out spiFlash, new USBRangeProgressHandler(this.Handle, index, progressCount), ct);
                    if (!opiReuslt.Success)
                    {
                        return opiReuslt;
                    }
                    index++;
                }

                if (spiFlashDownload)
                {
                    // Receives the SPI flash found by the program part. It is null when the
                    // program part did not run.
                    IDeviceResult spiResult = new NX1_Data_SPIFlash(this)
                        .Download(spiBinFile.Chip.ChipFamily, spiBuffer, ev, spiBinFile, action, 0xFF, spiFlash, voltage, out spiFlash, new USBRangeProgressHandler(this.Handle, index, progressCount), ct);
                    if (!spiResult.Success)
                    {
                        return spiResult;
                    }
                }

                return CreateDeviceResult(MessageCode.DOWNLOAD_SUCCESS, true);
            }
            else
            {
                // A bin without a usable packed SPI buffer is reported with the EV board's
                // hardware name.
                return BinFileFactory.CreateDeviceResult(spiBinFileResult, this.DeviceName,
                    ChipInformationService.EV_FDB_HardwareName(ev.Family, false));
            }
        }

        /// <summary>
        /// Quaneno1 bins download program and SPI data together through the program class, and
        /// every other family uses the data class alone. Both use the default id 0xFF and
        /// VoltageType.Three_0V unless a WriterConfigData gives another voltage.
        /// </summary>
        private IDeviceResult SPIDownloadData(IBuffer buffer, Ev ev, IBinFile bin, SPIFlashActionType action, ConfigData configData)
        {
            const byte otpDefaultId = 0xFF;
            VoltageType voltage = VoltageType.Three_0V;
            CancellationToken ct = CancellationToken.None;
            if (configData is WriterConfigData wirterConfig)
            {
                voltage = wirterConfig.NX_ProgrammerVoltage;
            }

            if (configData is ICancelConfigData cancelConfigData)
            {
                ct = cancelConfigData.Token;
            }

            ISPIFlash spiFlash;

            // Separate spiflash download for NX1 && NX1EF platform, ProgrammerCommon will trigger abnormal behavior
            if (bin.Chip.ChipFamily != ChipFamily.Quaneno1)
            {
                return new NX1_Data_SPIFlash(this).Download(bin.Chip.ChipFamily, buffer, ev, bin, action, otpDefaultId, null, voltage, out spiFlash, this.Handle, ct);
            }
            else
            {
                // NX1 SPIFlash action: download otp + SPIFlash
                return new NX1_Program_SPIFlash(this).Download(bin.Chip.ChipFamily, buffer, ev, bin, action, otpDefaultId, null, voltage, out spiFlash, this.Handle, ct);
            }
        }

        /// <summary>
        /// Check ISP is connectedag present
        /// </summary>
        public bool HasSpiFlashChip
        {
            // Tries the plain SPI ID read first, followed by an EV reset, and a known part with
            // non-zero ROM is enough. Firmware older than NX1EFFSeriesFirmwareUpdateVersion stops
            // there. Otherwise the EV board is read, and for the Quaneno1EF family only, the NX
            // SPI ID decides.
            get
            {
                if (!this.HasEvChip)
                {
                    return false;
                }

                // If the EV reset after this read fails, the property returns false before the ID
                // is looked up.
                byte[] buf = this.OtpCommand.ReadSpiFlashId(true);

                if (!this.OtpCommand.SpecialResetEvChip())
                {
                    return false;
                }

                ISPIFlash flash = SPIFlashManager.GetSpiFlash((int)buf[0], (int)buf[1]);
                if ((flash?.ROM ?? 0) != 0)
                {
                    return true;
                }

                if (this.FirmwareVersion < NX1EFFSeriesFirmwareUpdateVersion)
                {
                    return false;
                }

                Ev ev = this.GetEv(resetThrough: true);

                if (!this.OtpCommand.SpecialResetEvChip())
                {
                    return true;
                }

                if (ev.Family != ChipFamily.Quaneno1EF)
                {
                    return false;
                }

                buf = this.OtpCommand.ReadNxSpiFlashId();
                flash = SPIFlashManager.GetSpiFlash((int)buf[0], (int)buf[1]);
                return (flash?.ROM ?? 0) != 0;
            }
        }

        bool IUpdateSPIFlash.Reset()
        {
            // Turns the base Reset result into a bool for the SPI flash update interface.
            return this.Reset().Success;
        }

        /// <summary>
        /// Tries the NX SPI ID read first, and only if it maps to a known part with ROM 0, the
        /// plain read. buf holds the bytes of whichever read ran last. Returns false only when both
        /// reads map to a known part of size zero.
        /// </summary>
        private bool GetSPIID(out byte[] buf)
        {
            buf = this.OtpCommand.ReadNxSpiFlashId();
            var spiflash = SPIFlashManager.GetSpiFlash(buf[0], buf[1]);
            if (spiflash != null && spiflash.ROM == 0)
            {
                buf = this.OtpCommand.ReadSpiFlashId(true);
                spiflash = SPIFlashManager.GetSpiFlash(buf[0], buf[1]);
                if (spiflash != null && spiflash.ROM == 0)
                {
                    return false;
                }
            }

            return true;
        }

        bool IUpdateSPIFlash.GetSPIID(out byte[] buf)
        {
            return this.GetSPIID(out buf);
        }

        #endregion

        #endregion

        #endregion

        /// <summary>
        /// -1 means no device. Otherwise the writer-mode error code is read from the device.
        /// </summary>
        public int GetDetailMessageCode()
        {
            if (!DeviceExist)
            {
                return -1;
            }

            return OtpCommand.GetWriterModeErrorMessage();
        }

        /// <summary>
        /// Registers the free sample, downloads, then reports 0 for success or -1 for failure. A
        /// failed registration stops before the download, and a failed report replaces the download
        /// result.
        /// </summary>
        private IDeviceResult FreeSampleDownload(IBinFile binfile, WriterConfigData configData)
        {
            if(this.WritingTimeAction == null)
            {
                return CreateDeviceResult(MessageCode.DEVICE_NOT_SUPPORT_OPERATION, false);
            }

            var result = this.WritingTimeAction.FreeSampleSignUp(binfile);
            if (!result.Success)
            {
                return WritingTimeDeviceActionService.CreateDeviceResult(result,DeviceName);
            }

            var downloadResult = this.NXEFDownloadData(binfile, configData);
            int errorCode = downloadResult.Success ? 0 : -1;
            result = this.WritingTimeAction.FreeSampleReport(result.DownloadTimeId, errorCode);
            if (!result.Success)
            {
                return WritingTimeDeviceActionService.CreateDeviceResult(result, DeviceName);
            }

            return downloadResult;
        }

        /// <summary>
        /// Registers with the writing-times service to get a download id and the allowed count,
        /// downloads, then reports the success flag with the bin's file id. A failed report
        /// replaces the download result even if the download succeeded.
        /// </summary>
        private IDeviceResult WritingTimesWriteAction(IBinFile binFile, WriterConfigData configData)
        {
            if (this.WritingTimeAction == null)
            {
                return CreateDeviceResult(MessageCode.DEVICE_NOT_SUPPORT_OPERATION, false);
            }

            IRequestWriteTimesDialogResult requestResult = this.WritingTimeAction.FDBWritingTimeSignUp(binFile);
            if (!requestResult.Success)
            {
                return WritingTimeDeviceActionService.CreateDeviceResult(requestResult, DeviceName);
            }

            string downlaodTimeId = requestResult.DownloadTimeId;
            int setWritingTimes = requestResult.SetWriteTimes;
            var downloadResult = this.NXEFDownloadData(binFile, configData);

            requestResult = this.WritingTimeAction.ReportDownloadResultToServer(downloadResult.Success, binFile.FileId ,downlaodTimeId,setWritingTimes);
            if (!requestResult.Success)
            {
                return WritingTimeDeviceActionService.CreateDeviceResult(requestResult, DeviceName);
            }

            return downloadResult;
        }
    }
}
