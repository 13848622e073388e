/*
 * Drives a USB OTP writer. It identifies the chip in the socket, builds a programming buffer from
 * a bin file, and runs the requested mix of download, blank-check, program, verify, protect,
 * rolling-code and SPI-flash stages. It also serves read-back, checksum comparison, trim and dump
 * queries, plus firmware and FPGA updates. Most device operations share one session shape: check
 * DeviceExist, claim the kernel download flag, Connect, do the work, then in finally Disconnect
 * and release the flag, so an overlapping call gets DEVICE_IS_BUSY. The steps share the shared
 * Command object, the chip body from GetOTP and the FPGA state from ReadFpgaInfo. Long blocking
 * commands run beside a timer that advances progress to 99 and jumps to 100 on success.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.Dialog;
using Quaneno.USBClassLibrary.Progress;
using Quaneno.USBClassLibrary.Util;
using Quaneno.Util;
using Quaneno.Bin;
using Quaneno.USBClassLibrary.Properties;
#region # definition OTP Writer VerC interface #

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// OTP writer Ver.C (PM156)
    /// </summary>
    public partial class OTPWriterC : absOTPWriterC, IBinCompareableDevice, ILockSelectKey, IChecksumCompare, IGetOtpData
    {
        #region # Definition #

        /// <summary>
        /// 
        /// </summary>
        public override string DeviceName { get; } =
            MessageFactory.Replace(DeviceType.OTP_WRITER_VERC.GetDescription());

        /// <summary>
        /// The constructor Class OTPWriterC includes initial the important part.
        /// </summary>
        public OTPWriterC(bool autoUpdateFirmware = true) : base(CLASS_ID, autoUpdateFirmware)
        {
        }

        /// <summary>
        /// 
        /// </summary>
        public override DeviceType Type { get { return DeviceType.OTP_WRITER_VERC; } }

        /// <summary>
        /// 
        /// </summary>
        public static int CURRENT_FIRMWARE => 260;

        /// <summary>
        /// 
        /// </summary>
        static int StartSupportSerialFlashVersion => 200;

        /// <summary>
        /// 
        /// </summary>
        public event RecallWritingTimesEventHandle RecallWritingTimesEvent = null;

        #endregion

        #region # Implementation #

        /// <summary>
        /// 
        /// </summary>
        /// <param name="action"></param>
        /// <param name="otpId"></param>
        /// <param name="path"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        public override IDeviceResult Execute(ActionType action, OtpId otpId, string path,
            CancellationToken cancellationToken = new CancellationToken())
        {
            // Path overload: the bin is read from disk before the device is touched. A read
            // failure is turned straight into a device result, so a bad path never claims the busy
            // flag.
            var binFileResult = Bin.BinFileManager.Read(path);
            if(!binFileResult.IsReadOk)
                return BinFileFactory.CreateDeviceResult(binFileResult, DeviceName);

            // Wraps the loaded bin and the caller's token in a WriterConfigData whose DeviceAction
            // mirrors the requested action. It then runs the main overload with the default
            // ChipRevision.AUTO.
            return Execute(action, otpId, binFileResult.BinFile, new WriterConfigData(binFileResult.BinFile, cancellationToken)
            {
                DeviceAction = new DeviceAction(action),
            });
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="action"></param>
        /// <param name="otpId"></param>
        /// <param name="binFile"></param>
        /// <param name="config"></param>
        /// <param name="chipRevision"></param>
        /// <returns></returns>
        public override IDeviceResult Execute(ActionType action, OtpId otpId, IBinFile binFile, WriterConfigData config, ChipRevision chipRevision = ChipRevision.AUTO)
        {
            // A null config yields CancellationToken.None, so such a run cannot be cancelled. The
            // single handle object is reused by every stage: each stage swaps in a
            // USBRangeProgressHandler numbered progressStep out of progressCount, so each enabled
            // stage fills its own slice of the overall bar.
            var cancellationToken = config?.Token ?? CancellationToken.None;
            var handle = new USBProgressHandle(Handle, DownloadStatus.Prepare);
            var progressCount = GetProgressCount(action);
            var progressStep = 0;
            // The disconnect check comes before the busy claim, so a missing device returns
            // without ever touching the kernel flag.
            if (!DeviceExist)
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);

            // Setup_Download_Flag is the busy claim. Every return after this point goes through
            // the finally below, which releases it; returns before this line must not release a
            // flag they never took.
            if (!Kernel.Setup_Download_Flag())
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);

            try
            {
                // A failed Connect is reported as DEVICE_IS_BUSY, not as a disconnect. The finally
                // still runs Disconnect and releases the flag.
                if (false == Command.Connect())
                    return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);

                //OTP writer v2.8 and later support this command.
                Command.LED_Clean();

                // For OtpId.AUTO, GetOTP reads the chip ID from the socket. For any other id it
                // sends GetChipID and returns the catalogue body for that id, so UNKNOWN here
                // means no usable chip body.
                var otp = GetOTP(otpId);
                if (otp.Id == OtpId.UNKNOWN)
                    return CreateDeviceResult(MessageCode.COB_NOT_FOUND_OTP, false);

                //Check support OTP device or not
                var supportDeviceResult = ChipInformationService.SupportOTPDevice(this, otp);
                // The support check runs on the detected body before any revision override, so a
                // forced revision is never checked separately.
                if (!supportDeviceResult.Support)
                    return supportDeviceResult.NotSupportErrorMsg(otp.Id);

                // A forced revision replaces the detected body with the catalogue body for otpId
                // at that revision. Everything after this, including buffer building, uses the
                // replaced body.
                if (chipRevision != ChipRevision.AUTO)
                    otp = OtpManager.GetBody(otpId, chipRevision);

                // The buffer stays null when no bin is given. The later stages receive that null
                // as is, and Program rejects it with BIN_FILE_ERROR.
                IBuffer buffer = null;
                if (binFile != null)
                {
                    // With onlyLinkBody set, GetOTP returns the AUTO body unless otpId is itself
                    // AUTO, in which case the socket chip is read. For NY8N bodies a single-chip
                    // buffer is built only as a gate: failure returns its result, and a successful
                    // buffer is overwritten by the global buffer built below.
                    var otpBin = GetOTP(otpId, true);
                    if (otpBin.Id != OtpId.UNKNOWN && otpBin.Family == ChipFamily.NY8N)
                    {
                        var info = GetBuffer(otpBin, binFile, config, out buffer);
                        if (!info.Success)
                            return info;
                    }

                    var targetBin = binFile;
                    // When the target belongs to the NY8P304_NY8P305 family but the bin's chip
                    // does not, the SPI part of the bin is extracted. That part, not the original
                    // bin, becomes the source for the global buffer.
                    if (otp.Family == ChipFamily.NY8P304_NY8P305 &&
                        binFile.Chip.ChipFamily != ChipFamily.NY8P304_NY8P305)
                    {
                        var spiBinResult = BinFileFactory.GetSPIBuffer(binFile, out var _, out var binForSpi);
                        if (!spiBinResult.Ok)
                            return BinFileFactory.CreateOtpDeviceResult(spiBinResult, DeviceName, otp);

                        targetBin = binForSpi;
                    }
                  
                    // onlyOne=false makes GetBuffer use BinFileFactory.GetGlobalBuffer. This is
                    // the buffer every later stage uses.
                    var info1 = GetBuffer(otp, targetBin, config, out buffer, false);
                    if (!info1.Success)
                        return info1;
                }
                else
                {
                    // Without a bin, only FPGA compatibility with the detected chip is checked. A
                    // read whose ConfirmOk is false lets the run continue rather than fail.
                    if(otp.Id == OtpId.UNKNOWN)
                        return CreateDeviceResult(MessageCode.COB_NOT_FOUND_OTP, false);

                    var fpgaInfo = ReadFpgaInfo();
                    if(fpgaInfo.ConfirmOk&&!FpgaInfo.IsSupports(fpgaInfo.Type,otp.Family))
                        return CreateDeviceResult(MessageCode.FPGA_TYPE_NOT_MATCH_IC, false);
                }
                
                //动态修改FPGA
                if (NeedChangeFpga(binFile, out var binFpgaType) && false == SwitchFpga(binFpgaType))
                    return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);

                // Each action bit is tested as (action & X) == X, so a flag made of several bits
                // runs only when all of them are set. Erasing the config happens before any
                // download stage.
                if ((action & ActionType.Clear_ProgramConfig) == ActionType.Clear_ProgramConfig &&
                    false == EraseConfig())
                    return CreateOtpDeviceResult(MessageCode.OTP_CONFIG_ERASE_FAIL, otp, false);

                // The download stage takes the next progress slice; progressStep increments only
                // when a stage actually runs, so skipped stages use no slice.
                if ((action & ActionType.Download) == ActionType.Download)
                {
                    handle.Status = DownloadStatus.Download;
                    handle.Handle = new USBRangeProgressHandler(Handle, progressStep++, progressCount);
                    var result = Download(otp, buffer, handle);
                    if (false == result.Success) return result;
                }

                // Cancellation is polled only between stages, never inside one. A cancel returns
                // MessageCode.CANCEL with success=true, so callers cannot tell it from success by
                // the flag alone.
                if (cancellationToken.IsCancellationRequested)
                    return CreateOtpDeviceResult(MessageCode.CANCEL, otp, true);

                // The external download receives the raw binFile and config rather than the
                // prepared buffer.
                if ((action & ActionType.External_Download) == ActionType.External_Download)
                {
                    handle.Status = DownloadStatus.Download_SPI_Flash;
                    handle.Handle = new USBRangeProgressHandler(Handle, progressStep++, progressCount);
                    var result = SpiFlashDownloadAction(binFile, otp,config, handle);
                    if (false == result.Success) return result;
                }

                // TurnOn gets no progress slice of its own; it runs with whatever handler the
                // previous stage left on handle.
                if ((action & ActionType.TurnON) == ActionType.TurnON)
                {
                    var result = TurnOn(otp, buffer, config, binFile);
                    if (false == result.Success) return result;
                }

                // OtpUtils.SupportOtpAction decides whether any on-chip stage is requested; if
                // not, the whole chip pipeline is skipped.
                if (OtpUtils.SupportOtpAction(action))
                {
                    var result = OtpExecute(action, binFile, buffer, config, otp, handle, progressStep, progressCount);
                    // A null result is returned unchanged rather than treated as success.
                    if (null == result || false == result.Success) return result;
                }

                if (OtpUtils.SupportExternalMemoryAction(action))
                {
                    var result = SpiFlashExecute(action, binFile, otp, config, handle, progressStep, progressCount);
                    if (result == null || false == result.Success) return result;
                }

                // Reached only when every requested stage succeeded and no cancellation was seen.
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            finally
            {
                // Disconnect runs before the flag is released, on every return after the claim and
                // also when an exception escapes.
                Command.Disconnect();
                Kernel.Cancel_Download_Flag();
            }
        }

        /// <summary>
        /// Runs the on-chip stages in a fixed order: protection check, blank check, program,
        /// verify, protect, rolling code, program rolling code. The first failing stage's result is
        /// returned, and later stages do not run.
        /// </summary>
        IOTPDeviceResult OtpExecute(ActionType action, IBinFile binFile, IBuffer buffer,WriterConfigData config, 
            Otp otp, 
            USBProgressHandle handle, int num, int count)
        {
            var cancellationToken = config?.Token ?? CancellationToken.None;
            // The protection gate comes before every stage, so a protected chip fails even when
            // only a blank check was asked for.
            if (OtpUtils.OtpIsProtect(action, otp,config))
                return CreateOtpDeviceResult(MessageCode.COB_HAVE_BE_PROTECTED_OTP, otp, false);

            if (cancellationToken.IsCancellationRequested)
                return CreateOtpDeviceResult(MessageCode.CANCEL, otp, true);
            // The blank check reports into its own progress slice; num is this method's copy,
            // advanced once per stage that runs.
            if ((action & ActionType.BlankCheck) == ActionType.BlankCheck)
            {
                handle.Status = DownloadStatus.Blanking;
                handle.Handle = new USBRangeProgressHandler(Handle, num++, count);
                var result = Blanking(otp, handle);
                if (false == result.Success) return result;
            }

            if (cancellationToken.IsCancellationRequested)
                return CreateOtpDeviceResult(MessageCode.CANCEL, otp, true);
            // Program receives both the buffer and the bin file. The bin is used there to check
            // revision compatibility against the writer's stored config.
            if ((action & ActionType.Program) == ActionType.Program)
            {
                handle.Status = DownloadStatus.Program;
                handle.Handle = new USBRangeProgressHandler(Handle, num++, count);
                var result = Program(otp, buffer, binFile, config, handle);
                if (false == result.Success) return result;
            }

            if (cancellationToken.IsCancellationRequested)
                return CreateOtpDeviceResult(MessageCode.CANCEL, otp, true);
            // Verify is told whether Program was part of the same action, so it can tell a verify
            // straight after programming from a standalone verify.
            if ((action & ActionType.Verify) == ActionType.Verify)
            {
                handle.Status = DownloadStatus.Verify;
                handle.Handle = new USBRangeProgressHandler(Handle, num++, count);
                var result = Verify(otp, buffer, handle, action.HasFlag(ActionType.Program));
                if (false == result.Success) return result;
            }

            if (cancellationToken.IsCancellationRequested)
                return CreateOtpDeviceResult(MessageCode.CANCEL, otp, true);
            // Protect runs only after verify passed, so a verify failure leaves the chip
            // unprotected.
            if ((action & ActionType.Protect) == ActionType.Protect)
            {
                handle.Status = DownloadStatus.Protected;
                handle.Handle = new USBRangeProgressHandler(Handle, num++, count);
                var result = Protected(otp, handle);
                if (false == result.Success) return result;
            }

            // The rolling-code stages get no progress slice and no cancellation check before them;
            // once reached, they always run.
            if ((action & ActionType.RollingCode) == ActionType.RollingCode)
            {
                var result = WriteRollingCode(otp, config);
                if (false == result.Success) return result;
            }

            if ((action & ActionType.Program_RollingCode) == ActionType.Program_RollingCode)
            {
                var result = ProgramRollingCode(otp);
                if (false == result.Success) return result;
            }

            return CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
        }

        /// <summary>
        /// Runs the external SPI-flash stages in the order erase, blank check, program, verify. The
        /// SPI buffer is built from the bin first, so a bin problem is reported before the flash
        /// presence check. Each stage is a boolean device command mapped to its own SPIFLASH_*
        /// failure code.
        /// </summary>
        IOTPDeviceResult SpiFlashExecute(ActionType action, IBinFile binFile, Otp otp, WriterConfigData config,
            USBProgressHandle handle, int num, int count)
        {
            var spiBinResult = GetSPIBuffer(binFile, out var buffer);
            if (!spiBinResult.Ok)
                return BinFileFactory.CreateOtpDeviceResult(spiBinResult, DeviceName, otp);

            if (false == HasSpiFlash())
                return CreateOtpDeviceResult(MessageCode.SPIFLASH_ERROR, otp, false);

            if ((action & ActionType.External_Erase) == ActionType.External_Erase)
            {
                handle.Status = DownloadStatus.SPI_Flash_Erase;
                handle.Handle = new USBRangeProgressHandler(Handle, num++, count);
                // The erase length passed to the device is the length of the SPI buffer derived
                // from the bin.
                if (false == SPIBulkErase(buffer.Length,handle))
                    return CreateOtpDeviceResult(MessageCode.SPIFLASH_ERASE_FAIL, otp, false);
            }

            if ((action & ActionType.External_BlankCheck) == ActionType.External_BlankCheck)
            {
                handle.Status = DownloadStatus.SPI_Flash_BlankCheck;
                handle.Handle = new USBRangeProgressHandler(Handle, num++, count);
                if (false == SPIBlankCheck(handle))
                    return CreateOtpDeviceResult(MessageCode.SPIFLASH_BLANK_FAIL, otp, false);
            }

            if ((action & ActionType.External_Program) == ActionType.External_Program)
            {
                handle.Status = DownloadStatus.SPI_Flash_Program;
                handle.Handle = new USBRangeProgressHandler(Handle, num++, count);
                // SPIProgram and SPIVerify take no data from this method; only the progress
                // handler is passed.
                if (false == SPIProgram(handle))
                    return CreateOtpDeviceResult(MessageCode.SPIFLASH_PROGRAM_FAIL, otp, false);
            }

            if ((action & ActionType.External_Verify) == ActionType.External_Verify)
            {
                handle.Status = DownloadStatus.SPI_Flash_Verify;
                handle.Handle = new USBRangeProgressHandler(Handle, num++, count);
                if (false == SPIVerify(handle))
                    return CreateOtpDeviceResult(MessageCode.SPIFLASH_VERIFY_FAIL, otp, false);
            }

            return CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
        }

        /// <summary>
        /// A System.Threading.Timer fires immediately, then every 300 ms, and bumps progress by one
        /// while the blocking erase runs; it never reports 100 itself. Worked case: after 99 ticks
        /// (about 29.7 s) the bar stays at 99 until the command returns. Success forces 100,
        /// failure leaves the last value, and disposing the timer in finally stops the ticks on
        /// every path.
        /// </summary>
        bool SPIBulkErase(long length ,IProgressHandler handle)
        {
            var progress = 0;
            var timer = new Timer(sender =>
            {
                if ((++progress) < 100)
                    handle.ProgressChange(progress);
            }, null, 0, 300);
            try
            {
                if (Command.SPIBulkErase(length))
                {
                    handle.ProgressChange(progress = 100);
                    return true;
                }

                return false;
            }
            finally
            {
                timer.Dispose();
            }
        }

        /// <summary>
        /// Same simulated-progress pattern as the erase, with a 100 ms tick, so the bar reaches 99
        /// after about 9.9 s.
        /// </summary>
        bool SPIBlankCheck(IProgressHandler handle)
        {
            var progress = 0;
            var timer = new Timer(sender =>
            {
                if ((++progress) < 100)
                    handle.ProgressChange(progress);
            }, null, 0, 100);
            try
            {
                if (Command.SPIBlankCheck())
                {
                    handle.ProgressChange(progress = 100);
                    return true;
                }

                return false;
            }
            finally
            {
                timer.Dispose();
            }
        }


        /// <summary>
        /// Same simulated-progress pattern with a 150 ms tick; the bar reaches 99 after about 14.85
        /// s.
        /// </summary>
        bool SPIProgram(IProgressHandler handle)
        {
            var progress = 0;
            var timer = new Timer(sender =>
            {
                if ((++progress) < 100)
                    handle.ProgressChange(progress);
            }, null, 0, 150);
            try
            {
                if (Command.SPIProgram())
                {
                    handle.ProgressChange(progress = 100);
                    return true;
                }

                return false;
            }
            finally
            {
                timer.Dispose();
            }
        }

        /// <summary>
        /// Same simulated-progress pattern with a 100 ms tick.
        /// </summary>
        bool SPIVerify(IProgressHandler handle)
        {
            var progress = 0;
            var timer = new Timer(sender =>
            {
                if ((++progress) < 100)
                    handle.ProgressChange(progress);
            }, null, 0, 100);
            try
            {
                if (Command.SPIVerify())
                {
                    handle.ProgressChange(progress = 100);
                    return true;
                }

                return false;
            }
            finally
            {
                timer.Dispose();
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="bin"></param>
        /// <param name="configData"></param>
        /// <returns></returns>
        public IDeviceResult BinCompare(IBinFile bin, IConfigData configData)
        {
            // Compares a bin with the socket chip without writing anything. The comparison method
            // depends on the chip family and whether the chip supports a code checksum.
            if (!DeviceExist)
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);

            if (!Kernel.Setup_Download_Flag())
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);

            try
            {
                if (false == Command.Connect())
                    return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);


                Command.LED_Clean();
                // With no id, GetOTP sends GetChipID and asks OtpManager for the body of
                // OtpId.UNKNOWN. The returned body's Id and IsProtected decide whether the compare
                // proceeds.
                var otp = GetOTP();
                if (otp.Id == OtpId.UNKNOWN)
                    return CreateOtpDeviceResult(MessageCode.COB_NOT_FOUND_OTP, otp, false);
                if (otp.IsProtected)
                    return CreateOtpDeviceResult(MessageCode.COB_HAVE_BE_PROTECTED_OTP, otp, false);

                var fpgaInfo = ReadFpgaInfo();
                if (fpgaInfo.ConfirmOk && !FpgaInfo.IsSupports(fpgaInfo.Type, otp.Family))
                    return CreateOtpDeviceResult(MessageCode.FPGA_TYPE_NOT_MATCH_IC, otp, false);

                // This config carries only the bin, so no cancellation token applies to the
                // compare.
                var config = new WriterConfigData(bin);
                var bufferResult = BinFileFactory.GetBuffer(otp, bin, config, out var buffer);
                if(!bufferResult.Ok)
                    return BinFileFactory.CreateOtpDeviceResult(bufferResult, DeviceName, otp);

                var handle = new USBProgressHandle(Handle, DownloadStatus.Verify);
                // NY1 chips are compared by checksum (NX1BinCompare), not by reading the contents
                // back.
                if (otp.Family == ChipFamily.NY1)
                {
                    if (NX1BinCompare(otp, bin, buffer))
                    {
                        handle.ProgressChange(100);
                        return CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
                    }
                    return CreateOtpDeviceResult(MessageCode.VERIFY_ERROR, otp, false);
                }
                else
                {
                    // For chips with a code checksum, the hardware compares the buffer itself.
                    // Command is replaced with the chip-specific command from
                    // ChipInformationService, and it stays replaced for every later call on this
                    // object, including the Disconnect in finally.
                    if (otp.Supports(OtpFunction.CodeChecksum))
                    {
                        var progress = 0;
                        var timer = new Timer(sender =>
                        {
                            if ((++progress) < 100)
                                handle.ProgressChange(progress);
                        }, null, 0, 100);
                        try
                        {
                            Command = ChipInformationService.GetCommandVerC(otp, Kernel);
                            var result = Command.Verify_Hardware(otp, buffer);
                            if (!result)
                                return CreateOtpDeviceResult(MessageCode.VERIFY_ERROR, otp, false);

                            handle.ProgressChange(progress = 100);
                            return CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
                        }
                        finally
                        {
                            timer.Dispose();
                        }
                    }
                    // Other chips are dumped back for exactly buffer.Length bytes, with the dump
                    // filling 0–99 of the verify bar.
                    if (Command.DumpContent(otp, (int)buffer.Length, out var writerBuffer, new RangeProgressHandler(handle, 0, 99)))
                    {
                        // Offsets returned by OtpTrimAndRollingCodeOffset are excluded from the
                        // byte-by-byte compare below. A length mismatch fails before any byte is
                        // compared, so the indexed lookup into buffer stays in range.
                        var ignoreOffset = OtpUtils.OtpTrimAndRollingCodeOffset(otp);
                        if (buffer.Length != writerBuffer.Length)
                            return CreateOtpDeviceResult(MessageCode.VERIFY_ERROR, otp, false);

                        //为了过滤NY8P 304 Trim Code - 0x007E(0x7E????)
                        var error = writerBuffer.Where((t, idx) => ignoreOffset.Contains(idx) == false && buffer[idx] != t).Any();
                        if (error) return CreateOtpDeviceResult(MessageCode.VERIFY_ERROR, otp, false);

                        handle.ProgressChange(100);
                        return CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
                    }
                    else
                        return CreateOtpDeviceResult(MessageCode.READ_FAIL, otp, false);
                }
            }
            finally
            {
                Command.Disconnect();
                Kernel.Cancel_Download_Flag();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public override IDeviceResult ReadFpgaVersion(out int version)
        {
            // version is -1 on every failure path and is set only when the device returned at
            // least one byte; the first byte is taken as the version.
            version = -1;
            if (!DeviceExist)
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);

            if (!Kernel.Setup_Download_Flag())
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);

            try
            {
                if (false == Command.Connect())
                    return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);

                var data = Command.GetFpgaVersion();
                if (data.Length == 0)
                    return CreateDeviceResult(MessageCode.FAIL, false);

                version = data[0];
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            finally
            {
                Command.Disconnect();
                Kernel.Cancel_Download_Flag();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="otpChipInfo"></param>
        /// <returns></returns>
        public override IDeviceResult ReadOtpChipInformation(out OtpChipInformation otpChipInfo)
        {
            // otpChipInfo stays null on the early failure paths; the dump-failure path fills it
            // with zeros instead.
            otpChipInfo = null;
            if (!DeviceExist)
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);

            if (!Kernel.Setup_Download_Flag())
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);

            try
            {
                if (false == Command.Connect())
                    return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);

                Command.LED_Clean();
                var otp = GetOTP();
                if (otp.Id == OtpId.UNKNOWN)
                    return CreateDeviceResult(MessageCode.COB_NOT_FOUND_OTP, false);

                var fpgaInfo = ReadFpgaInfo();
                if (fpgaInfo.ConfirmOk && false == FpgaInfo.IsSupports(fpgaInfo.Type, otp.Family))
                    return CreateDeviceResult(MessageCode.FPGA_TYPE_NOT_MATCH_IC, false);

                var supportCodeChecksum = false;
                int codeChecksum;
                int rollingCode;
                bool enforceProgram;
                // NY8N chips are read byte by byte through UploadOtpData helpers rather than
                // dumped. Those helpers fall back to 0 or false on a read failure, so this branch
                // always reports SUCCESS.
                if (otp.Family == ChipFamily.NY8N)
                {
                    supportCodeChecksum = IsSupportCodeChecksum(otp);
                    codeChecksum = ReadCodeChecksum(otp);
                    rollingCode = ReadRollingCode(otp);
                    var hasRollingCode = HasRollingCode(otp);
                    enforceProgram = OtpIsEnforceProgram(otp);
                    otpChipInfo = new OtpChipInformation(otp, null, codeChecksum, rollingCode, enforceProgram, supportCodeChecksum, hasRollingCode, true, -1);
                    return CreateDeviceResult(MessageCode.SUCCESS, true);
                }

                var handle = new USBProgressHandle(Handle, DownloadStatus.Read);
                // Other families are dumped for 255 bytes. The checksum and enforce-program
                // addresses computed below (RomWithOcdSize plus a config-block offset) must fall
                // inside that range.
                if (false == Command.DumpContent(otp, 255, out var dumpData, handle))
                {
                    otpChipInfo = new OtpChipInformation(otp, null, 0, 0, false, false, false, true, -1);
                    return CreateDeviceResult(MessageCode.FAIL, false);
                }

                // 0xFFFFFF is the same value ReadCodeChecksum returns when the checksum bit is
                // off; it stays when no checksum bit is defined or the bit is not at EnableValue.
                codeChecksum = 0xFFFFFF;
                if (otp.FamilyInfo.CodeChecksumBit != null)
                {
                    var checksumAddress = otp.RomWithOcdSize + otp.FamilyInfo.CodeChecksumBit.AddressOffsetFromConfigBlockInByte;
                    // Bit test example: a config byte 0x24 with BitOffset 2 gives (0x24 >> 2) & 1
                    // = 1, which counts as enabled when EnableValue is 1.
                    if (((dumpData[checksumAddress] >> otp.FamilyInfo.CodeChecksumBit.BitOffset) & 1) == otp.FamilyInfo.CodeChecksumBit.EnableValue)
                    {
                        supportCodeChecksum = true;
                        codeChecksum = OtpUtils.GetOtpCodeChecksum(dumpData, otp);
                    }
                }

                enforceProgram = false;
                if (otp.FamilyInfo.EnforceProgramBit != null)
                {
                    var enforceAddress = otp.RomWithOcdSize + otp.FamilyInfo.EnforceProgramBit.AddressOffsetFromConfigBlockInByte;
                    if (((dumpData[enforceAddress] >> otp.FamilyInfo.EnforceProgramBit.BitOffset) & 1) == otp.FamilyInfo.EnforceProgramBit.EnableValue)
                        enforceProgram = true;
                }

                // Assembles a 20-bit value: bits 0–7 from byte 28, bits 8–9 from the low two bits
                // of byte 29, bits 10–17 from byte 30 and bits 18–19 from the low two bits of byte
                // 31. Example: bytes 0x34, 0x02, 0x01, 0x01 give 52 + 512 + 1024 + 262144 =
                // 263732.
                rollingCode = dumpData[28] + ((dumpData[29] & 3) << 8) + (dumpData[30] << 10) + ((dumpData[31] & 3) << 18);
                otpChipInfo = new OtpChipInformation(otp, null, codeChecksum, rollingCode, enforceProgram, supportCodeChecksum, false, true, -1);
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            finally
            {
                Command.Disconnect();
                Kernel.Cancel_Download_Flag();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="lockSelectKey"></param>
        /// <returns></returns>
        public IDeviceResult LockSelectKey(bool lockSelectKey)
        {
            // Same session shape as the other commands; Lock_Unlock_Selectkey takes the flag
            // directly, true to lock and false to unlock, and any false reply maps to FAIL.
            if (!DeviceExist)
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);

            if (!Kernel.Setup_Download_Flag())
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);

            try
            {
                if (false == Command.Connect())
                    return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);


                Command.LED_Clean();
                var success = Command.Lock_Unlock_Selectkey(lockSelectKey);
                if (false == success)
                    return CreateDeviceResult(MessageCode.FAIL, false);

                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            finally
            {
                Command.Disconnect();
                Kernel.Cancel_Download_Flag();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="enable"></param>
        /// <returns></returns>
        public IDeviceResult BuzzerSuccessTone(bool enable)
        {
            // Same session shape; the buzzer setting is sent as is, and a false reply maps to
            // FAIL.
            if (!DeviceExist)
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);

            if (!Kernel.Setup_Download_Flag())
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);

            try
            {
                if (false == Command.Connect())
                    return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);

                Command.LED_Clean();
                var success = Command.BuzzerSuccessTone(enable);
                if (false == success)
                    return CreateDeviceResult(MessageCode.FAIL, false);

                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            finally
            {
                Command.Disconnect();
                Kernel.Cancel_Download_Flag();
            }
        }
        #endregion
        #region # Command Implementation #
        /// <summary>
        /// 
        /// </summary>
        /// <param name="otp"></param>
        /// <param name="buffer"></param>
        /// <param name="binFile"></param>
        /// <param name="configData"></param>
        /// <param name="handle"></param>
        /// <returns></returns>
        IOTPDeviceResult Program(Otp otp, IBuffer buffer, IBinFile binFile, WriterConfigData configData, IProgressHandler handle)
        {
            // A null buffer (no bin was given to Execute) is rejected before the timer starts.
            if (buffer == null)
                return CreateOtpDeviceResult(MessageCode.BIN_FILE_ERROR, otp, false);

            var progress = 0;
            var timer = new Timer(sender =>
            {
                if ((++progress) < 100)
                    handle.ProgressChange(progress);
            }, null, 0, 150);
            try
            {
                // Before programming, the config stored in the writer is checked against the
                // socket chip in this order: the config reads back, names a known chip, has the
                // same Id as the socket chip, and matches a compatible revision. Each mismatch has
                // its own message code.
                if (false == Command.ReadConfigure(out var configbuffer))
                    return CreateOtpDeviceResult(MessageCode.OTP_READ_CONFIG_FAIL, otp, false);
                if (configbuffer.Chip.Id == OtpId.UNKNOWN)
                    return CreateOtpDeviceResult(MessageCode.NO_BIN_DATA_IN_DEVICE, otp, false);
                // On an Id mismatch the result also carries the writer's stored chip Id, so the
                // caller can report both chips.
                if (false == OTPMatchVerify(otp, configbuffer.Chip))
                {
                    var dr = CreateOtpDeviceResult(MessageCode.OTP_CONFIG_CHIP_NOT_MATCH, otp, false);
                    dr.WriterOtp = configbuffer.Chip.Id;
                    return dr;
                }
                // OtpUtils.SupportOtpCompatible must succeed and produce at least one body. The
                // detected chip must then equal one of those bodies on both ChipId0 and ChipId1.
                if (false == OtpUtils.SupportOtpCompatible(configbuffer.Chip, binFile, configData, out var otps).Ok || otps.Count == 0)
                    return CreateOtpDeviceResult(MessageCode.OTP_CONFIG_REVISION_NOT_MATCH, otp, false);

                var match = false;
                foreach (var testOtp in otps)
                {
                    if (otp.ChipId0 == testOtp.ChipId0 && otp.ChipId1 == testOtp.ChipId1)
                        match = true;
                }

                if (!match)
                    return CreateOtpDeviceResult(MessageCode.OTP_CONFIG_REVISION_NOT_MATCH, otp, false);

                // The checksum check applies only to buffers implementing IRollingCodeBuffer.
                // Their checksum without the rolling code must equal the HardwareChecksum stored
                // in the writer config.
                if (buffer is IRollingCodeBuffer rollingBuf && (configbuffer.HardwareChecksum != rollingBuf.HardwareChecksumWithoutRollingCode))
                {
                    return CreateOtpDeviceResult(MessageCode.OTP_CONFIG_CHECK_SUM_NOT_MATCH, otp, false);
                }

                if (buffer is IOtpBuffer otpBuf)
                {
                    // With no MCU trim entry the frequency is 0, which still goes through
                    // CalcTrimCounter before the comparison, so the stored counter must match that
                    // value.
                    var trim_freq_counter = otpBuf.GetTrimFrequency(TrimType.MCU)?.Frequency ?? 0;
                    if (configbuffer.TrimFreqCounter != OtpUtils.CalcTrimCounter(trim_freq_counter))
                        return CreateOtpDeviceResult(MessageCode.OTP_CONFIG_TRIM_COUNT_NOT_MATCH, otp, false);
                }

                // Command is replaced with the chip-specific command before programming, and it
                // stays replaced after this method returns.
                Command = ChipInformationService.GetCommandVerC(otp, Kernel);
                var result = Command.Program(otp, buffer, out var msg);
                if(result)
                    handle.ProgressChange(progress=100);

                // The result's message is the one the command produced, so success and failure
                // text both come from the device layer.
                return CreateOtpDeviceResult(msg, otp, result);
            }
            finally
            {
                timer.Dispose();
            }
        }

        /// <summary>
        /// 下载FPGA和固件
        /// </summary>
        /// <param name="fpga"></param>
        /// <param name="firmware"></param>
        /// <returns></returns>
        bool DownloadFirmware(byte[] fpga, byte[] firmware)
        {
            // At least one of the two images must be non-empty; when both are null or empty, false
            // is returned before the busy flag is claimed.
            if (null == fpga || fpga.Length == 0)
            {
                if (null == firmware || firmware.Length == 0)
                    return false;
            }

            if (!Kernel.Setup_Download_Flag())
                return false;

            try
            {
                // The 200 ms pause follows Connect whatever its outcome; a failed connect returns
                // false and the finally still cleans up.
                var status = Command.Connect();
                Thread.Sleep(200);
                if (!status)
                    return status;
                var handle = new USBProgressHandle(Handle, DownloadStatus.Download_Firmware);
                // The FPGA image fills 0–50 of the bar and the firmware 51–100. The firmware is
                // sent only when the FPGA step succeeded or was skipped.
                if (null != fpga && fpga.Length != 0)
                    status = Command.DownloadFPGA(fpga, new RangeProgressHandler(handle, 0, 50), false);

                if (status && null != firmware && firmware.Length != 0)
                {
                    if (null != fpga && fpga.Length != 0) //sleep first if need to re-connect device again.
                        Thread.Sleep(500);

                    status = Command.DownloadFirmware(firmware, new RangeProgressHandler(handle, 51, 100));
                }

                return status;
            }
            catch (Exception)
            {
                // Any exception during the download is reported as false; the finally still runs.
                return false;
            }
            finally
            {
                // After releasing the device, the 500 ms pause runs before FirmwareVersion is
                // refreshed from the kernel, so the cached version reflects what the writer now
                // reports.
                Command.Disconnect();
                Kernel.Cancel_Download_Flag();
                Thread.Sleep(500);
                FirmwareVersion = Kernel.GetFirmwareVersion();
            }
        }

        /// <summary>
        /// 下载FPGA和固件
        /// </summary>
        /// <param name="fpga"></param>
        /// <param name="firmware"></param>
        /// <param name="isShowUI"></param>
        /// <returns></returns>
        public bool DownloadFirmware(byte[] fpga, byte[] firmware, bool isShowUI = true)
        {
            // Writers reporting a firmware version above 256 go through
            // OtpUtils.CheckChipExistBeforeFirmwareUpdate before the update.
            if (FirmwareVersion > 256)
                OtpUtils.CheckChipExistBeforeFirmwareUpdate(this);
            bool result = false;
            // The UpgradeWindow shows the progress; isShowUI is passed to it unchanged.
            var dialog = new UpgradeWindow(this, isShowUI);
            var thread = new Thread(() =>
            {
                try
                {
                    // Progress events raised on the worker thread are marshalled onto the
                    // Dispatcher so the dialog is updated on its own thread.
                    ProgressValueChanged += e => Dispatcher.Invoke(new Action<ProgressEventArgs>(dialog.ChangedValue), e);
                    // Up to three attempts, 200 ms apart; the first success ends the loop, and
                    // result keeps the last attempt's outcome.
                    for (var i = 0; i < 3; i++)
                    {
                        result = DownloadFirmware(fpga, firmware);
                        Thread.Sleep(200);
                        if (result)
                            return;
                    }
                }
                finally
                {
                    // The finally records the outcome on the dialog and closes it asynchronously.
                    // ShowDialog then returns, and the caller reads result.
                    dialog.Success = result;
                    Dispatcher.BeginInvoke(new System.Action(dialog.Close));
                }
            })
            { IsBackground = true, CurrentCulture = Thread.CurrentThread.CurrentCulture, CurrentUICulture = Thread.CurrentThread.CurrentUICulture };
            // The worker starts only once the window's SourceInitialized fires, so the dialog
            // exists before any progress arrives. ShowDialog blocks the caller until the worker
            // closes it.
            dialog.SourceInitialized += (sender, args) => thread.Start();
            dialog.ShowDialog();

            return result;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="isShowUI"></param>
        /// <returns></returns>
        public override bool UpdateFirmware(bool isShowUI = true)
        {
            // An upgrade is needed only below CURRENT_FIRMWARE (260). The handler is consulted
            // only when one is attached and the writer reports at least 200; its answer can veto
            // the download. Example: version 250 gives upgrade=true, and a handler returning false
            // makes this return true without downloading. Version 260 never downloads.
            var upgrade = FirmwareVersion < CURRENT_FIRMWARE;
            var isRecall = true;
            if (RecallWritingTimesEvent != null && FirmwareVersion >= StartSupportSerialFlashVersion)
                isRecall = RecallWritingTimesEvent.Invoke(upgrade);

            if (isRecall && upgrade)
            {
                // The FPGA image is chosen from the chip ID in the writer's stored config; the
                // firmware image is always the embedded resource.
                var fpgaData = SelectFpgaData();
                return DownloadFirmware(fpgaData, Properties.Resources.otp_writer_c_firmware, isShowUI);
            }
            return true;
        }
        
        /// <summary>
        /// 
        /// </summary>
        /// <param name="isShowUI"></param>
        /// <returns></returns>
        public override bool ManualUpdateFirmware(bool isShowUI = true)
        {
            // Unlike UpdateFirmware, this downloads whatever the current version is; only the
            // handler, asked with true, can stop it.
            var isRecall = true;
            if (RecallWritingTimesEvent != null && FirmwareVersion >= StartSupportSerialFlashVersion)
                isRecall = RecallWritingTimesEvent.Invoke(true);
            
            if (isRecall)
            {
                var fpgaData = SelectFpgaData();
                return DownloadFirmware(fpgaData, Properties.Resources.otp_writer_c_firmware, isShowUI);
            }
            return true;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="id"></param>
        /// <param name="onlyLinkBody"></param>
        /// <returns></returns>
        internal override Otp GetOTP(OtpId id = OtpId.UNKNOWN, bool onlyLinkBody = false)
        {
            // AUTO reads the chip ID from the socket and combines it into a body. For MCP parts
            // the SPI flash ID is read as well and folded in. A flash ID shorter than two bytes
            // yields the AUTO body instead.
            if (id == OtpId.AUTO)
            {
                //获取八字节ID号码
                var chipId = Command.GetChipID();
                var otp = OtpUtils.CombineOtpId(chipId);
                if (otp.IsMCP)
                {
                    var flashChipId = Command.GetSPIFlashId();
                    Command.GetChipID(); // OTP writer v2.8 and this version later must send this command after Command.GetSPIFlashId();
                    if (flashChipId.Length < 2)
                        return OtpManager.GetBody(OtpId.AUTO);
                    var flash = SPIFlashManager.GetSpiFlash(flashChipId[0], flashChipId[1]);

                    otp = OtpUtils.CombineOtpId(chipId, flash);
                }
                return otp;
            }

            //这个顺序决定不可以改变
            //如果对OTP Writer获取ID号,之前必须发送这个命令
            Command.GetChipID(); // OTP writer v2.8 and this version later must send this command first.
            // onlyLinkBody returns the generic AUTO body after the required GetChipID; otherwise
            // the catalogue body for id is returned without reading the chip.
            if(onlyLinkBody)
                return OtpManager.GetBody(OtpId.AUTO);
            return OtpManager.GetBody(id);
        }

        /// <summary>
        /// onlyOne selects the per-chip BinFileFactory.GetBuffer; false selects GetGlobalBuffer.
        /// Either outcome is wrapped into a device result that names this device and the chip.
        /// </summary>
        internal override IOTPDeviceResult GetBuffer(Otp otp,IBinFile binFile,WriterConfigData config, out IBuffer buffer, bool onlyOne = true)
        {
            return BinFileFactory.CreateOtpDeviceResult(onlyOne ?
                BinFileFactory.GetBuffer(otp, binFile, config, out buffer) :
                BinFileFactory.GetGlobalBuffer(otp, binFile,config, out buffer), DeviceName, otp);
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="binFile">要对比的源文件</param>
        /// <param name="config">配置</param>
        /// <param name="binVsOtpCompareResult">对比结果</param>
        /// <param name="skipCodeChecksum">是否跳过代码和校验</param>
        /// <returns></returns>
        public IDeviceResult OtpDataChecksumCompare(IBinFile binFile, WriterConfigData config, out BinVsOtpCompareResult binVsOtpCompareResult, bool skipCodeChecksum)
        {
            // The out result starts with the AUTO body so it is non-null on every return. Each
            // later failure replaces it with the detected body but no CompareResult.
            binVsOtpCompareResult = new BinVsOtpCompareResult(OtpManager.GetBody(OtpId.AUTO));
            if (!DeviceExist)
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);

            if (!Kernel.Setup_Download_Flag())
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);

            try
            {
                if (false == Command.Connect())
                    return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);


                Command.LED_Clean();
                
                var targetOtp = GetOTP();
                if (targetOtp.Id == OtpId.UNKNOWN)
                {
                    binVsOtpCompareResult = new BinVsOtpCompareResult(targetOtp);
                    return CreateDeviceResult(MessageCode.COB_NOT_FOUND_OTP, false);
                }
                // Only NY8N chips that are unprotected, FPGA-compatible and not in enforce-program
                // mode reach the checksum comparison.
                if (targetOtp.Family != ChipFamily.NY8N)
                {
                    binVsOtpCompareResult = new BinVsOtpCompareResult(targetOtp);
                    return CreateDeviceResult(MessageCode.BIN_FILE_NOT_MATCH_COB, false);
                }
                if (targetOtp.IsProtected)
                {
                    binVsOtpCompareResult = new BinVsOtpCompareResult(targetOtp);
                    return CreateDeviceResult(MessageCode.COB_HAVE_BE_PROTECTED_OTP, false);
                }

                var fpgaInfo = ReadFpgaInfo();
                if (fpgaInfo.ConfirmOk && false == FpgaInfo.IsSupports(fpgaInfo.Type, targetOtp.Family))
                {
                    binVsOtpCompareResult = new BinVsOtpCompareResult(targetOtp);
                    return CreateDeviceResult(MessageCode.FPGA_TYPE_NOT_MATCH_IC, false);
                }

                if (OtpIsEnforceProgram(targetOtp))
                {
                    binVsOtpCompareResult = new BinVsOtpCompareResult(targetOtp);
                    return CreateDeviceResult(MessageCode.NOT_SUPPORT_ENFORCE_OTP, false);
                }

                var binBufferResult = BinFileFactory.GetBuffer(targetOtp, binFile, config, out var buffer);
                if (false == binBufferResult.Ok)
                {
                    binVsOtpCompareResult = new BinVsOtpCompareResult(targetOtp);
                    return BinFileFactory.CreateOtpDeviceResult(binBufferResult, DeviceName, targetOtp);
                }

                // The program region is addresses 0 to RomWithOcdSize-1. The device's checksum
                // over it is matched against an XOR checksum of the bin, computed with the chip's
                // own rolling-code bytes when the bin supports rolling code.
                var programSize = (int)targetOtp.RomWithOcdSize;
                var fwProgramChecksum = ReadFwProgramChecksum(programSize);
                var isSupportRollingCode = binFile.IsSupportRollingCode;

                //Rolling Code in chip, it after options
                var fwRollingCodeData = ReadRollingCodeDataByte(targetOtp);

                var compareProgramSuccess = OtpUtils.BinProgramDataChecksum(buffer.ToArray(), isSupportRollingCode, fwRollingCodeData, targetOtp.RomWithOcdSize, new ChecksumXorMethod()) ==
                    fwProgramChecksum;

                // The option region starts right after the program region and spans OtpConfigSize
                // addresses. Bytes listed by OptionIgnoreAddress are read from the chip and handed
                // to the bin-side checksum.
                var transOptionSize = ChipInformationService.OtpConfigSize(targetOtp);
                var fwOptionChecksum = ReadFwOptionChecksum(programSize, transOptionSize);
                var fwOptionSkipData = ReadNY8OptionSkipDataByte(programSize, targetOtp);
                var compareOptionSuccess = OtpUtils.NY8BinOptionDataChecksum(targetOtp, buffer.ToArray(), programSize, transOptionSize, fwOptionSkipData, new ChecksumXorMethod()) == fwOptionChecksum;

                // SUCCESS is returned whether or not the checksums matched; the two match flags
                // travel in the CompareResult.
                binVsOtpCompareResult = new BinVsOtpCompareResult(targetOtp, new CompareResult(compareOptionSuccess, compareProgramSuccess), false,false);

                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            finally
            {
                Command.Disconnect();
                Kernel.Cancel_Download_Flag();
            }
        }

        public IDeviceResult GetOtpDataChecksum(out Otp otp, out int checksum, out Dictionary<int, byte> rollindCodeInfo, out Dictionary<int, byte> optionExtraDataList)
        {
            // Every out value gets a safe default first, so callers see null, 0 or empty
            // dictionaries on any failure path.
            otp = null;
            checksum = 0;
            rollindCodeInfo = new Dictionary<int, byte>();
            optionExtraDataList = new Dictionary<int, byte>();
            if (!DeviceExist)
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);

            if (!Kernel.Setup_Download_Flag())
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);

            try
            {
                if (false == Command.Connect())
                    return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);

              
                Command.LED_Clean();
                otp = GetOTP();
                if (otp.Id == OtpId.UNKNOWN)
                    return CreateDeviceResult(MessageCode.COB_NOT_FOUND_OTP, false);
                if (otp.Family != ChipFamily.NY8N)
                    return CreateDeviceResult(MessageCode.FAIL, false);
                if (otp.IsProtected)
                    return CreateDeviceResult(MessageCode.COB_HAVE_BE_PROTECTED_OTP, false);

                var fpgaInfo = ReadFpgaInfo();
                if (fpgaInfo.ConfirmOk && false == FpgaInfo.IsSupports(fpgaInfo.Type, otp.Family))
                    return CreateDeviceResult(MessageCode.FPGA_TYPE_NOT_MATCH_IC, false);

                if (OtpIsEnforceProgram(otp))
                    return CreateDeviceResult(MessageCode.NOT_SUPPORT_ENFORCE_OTP, false);
                
                var programSize = otp.RomWithOcdSize;
                var fwProgramChecksum = ReadFwProgramChecksum(programSize);

                var transOptionSize = ChipInformationService.OtpConfigSize(otp);
                var fwOptionChecksum = ReadFwOptionChecksum(programSize, transOptionSize);

                // The reported checksum is program plus option, for example 0x1200 + 0x34 =
                // 0x1234. A failed read contributes 0 instead of failing the call.
                checksum = fwProgramChecksum + fwOptionChecksum;

                rollindCodeInfo = ReadRollingCodeDataByte(otp);
                optionExtraDataList = ReadNY8OptionSkipDataByte(programSize, otp);
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            finally
            {
                Command.Disconnect();
                Kernel.Cancel_Download_Flag();
            }

        }

        /// <summary>
        /// The range is inclusive. For programSize 1024 the device sums addresses 0–1023. A failed
        /// command returns 0, which cannot be told apart from a real checksum of 0.
        /// </summary>
        int ReadFwProgramChecksum(int programSize)
        {
            if (false == Command.OtpDataChecksum(0, programSize - 1, out var _checksum)) return 0;
            return (int)_checksum;
        }

        /// <summary>
        /// Inclusive range right after the program region. Example: programSize 1024 and optionSize
        /// 8 cover addresses 1024–1031; a failed command returns 0.
        /// </summary>
        int ReadFwOptionChecksum(int programSize, int optionSize)
        {
            if (false == Command.OtpDataChecksum(programSize, programSize + optionSize - 1, out var _checksum))
                return 0;
            return (int)_checksum;
        }

        /// <summary>
        /// Keys are the absolute preset rolling-code addresses for the chip family. One failed read
        /// discards every byte already read and returns an empty dictionary, and a repeated address
        /// would make Add throw.
        /// </summary>
        Dictionary<int, byte> ReadRollingCodeDataByte(Otp otp)
        {
            //Rolling Code in chip, it after options
            var rollingCodeAddresses =
                ChipInformationService.PresetRollingCodeAddress(otp.Family);
            var dic = new Dictionary<int, byte>();
            foreach (var info in rollingCodeAddresses)
            {
                if (false == Command.UploadOtpData(info, otp, FirmwareVersion, out var _data)) return new Dictionary<int, byte>();

                dic.Add(info, _data);
            }

            return dic;
        }

        /// <summary>
        /// Keys are offsets within the option block, while reads use programSize + offset. Example:
        /// programSize 1024 and offset 3 read address 1027 and store it under key 3. Any failed
        /// read returns an empty dictionary.
        /// </summary>
        Dictionary<int, byte> ReadNY8OptionSkipDataByte(int programSize, Otp otp)
        {
            var dic = new Dictionary<int, byte>();
            foreach (var address in ChipInformationService.OptionIgnoreAddress(otp).Keys)
            {
                if (false == Command.UploadOtpData(programSize + address, otp, FirmwareVersion, out var _data)) return new Dictionary<int, byte>();

                dic.Add(address, _data);
            }

            return dic;
        }

        /// <summary>
        /// Reads the config byte holding the enforce-program bit and lets OtpUtils interpret it. No
        /// bit defined, or a failed read, both give false.
        /// </summary>
        bool OtpIsEnforceProgram(Otp otp)
        {
            var enforce = false;
            if (otp.FamilyInfo.EnforceProgramBit != null)
            {
                var address = otp.RomWithOcdSize + otp.FamilyInfo.EnforceProgramBit.AddressOffsetFromConfigBlockInByte;
                if (!Command.UploadOtpData(address, otp, FirmwareVersion, out var b)) return false;
                enforce = OtpUtils.OtpIsEnforceProgram(b, otp);
            }
            return enforce;
        }

        /// <summary>
        /// Same pattern as the enforce check, for the code-checksum bit; a failed read gives false.
        /// </summary>
        bool OtpHasCodeChecksum(Otp otp)
        {
            var hasChecksum = false;
            if (otp.FamilyInfo.CodeChecksumBit != null)
            {
                var address = otp.RomWithOcdSize + otp.FamilyInfo.CodeChecksumBit.AddressOffsetFromConfigBlockInByte;
                if (!Command.UploadOtpData(address, otp, FirmwareVersion, out var b)) return false;
                hasChecksum = OtpUtils.OtpHasCodeChecksum(b, otp);
            }
            return hasChecksum;
        }

        /// <summary>
        /// Three outcomes: 0 when the family has no checksum bit or a byte read fails, 0xFFFFFF
        /// when the bit exists but is disabled, otherwise the decoded checksum. Bytes 2 and 3 of
        /// the read are passed as the low pair and bytes 0 and 1 as the high pair, so the address
        /// list must hold at most four entries.
        /// </summary>
        int ReadCodeChecksum(Otp otp)
        {
            if (otp.FamilyInfo.CodeChecksumBit != null)
            {
                if (IsSupportCodeChecksum(otp))
                {
                    var addresses = ChipInformationService.GetCodeChecksumAddress(otp);
                    var bs = new byte[4];
                    for (var i = 0; i < addresses.Count; i++)
                    {
                        if (!Command.UploadOtpData(addresses[i], otp, FirmwareVersion, out var b)) return 0;
                        bs[i] = b;
                    }
                    var lowByte = new[] { bs[2], bs[3] };
                    var heiByte = new[] { bs[0], bs[1] };
                    return OtpUtils.GetOtpCodeChecksum(lowByte, heiByte, otp);
                }
                else
                    return 0xFFFFFF;//DO NOT SHOW.
            }
            return 0;
        }

        /// <summary>
        /// True only when the config byte reads back and the checksum bit at BitOffset equals
        /// EnableValue; no bit defined or a failed read give false.
        /// </summary>
        bool IsSupportCodeChecksum(Otp otp)
        {
            if (otp.FamilyInfo.CodeChecksumBit != null)
            {
                var address = otp.RomWithOcdSize + otp.FamilyInfo.CodeChecksumBit.AddressOffsetFromConfigBlockInByte;
                if (!Command.UploadOtpData(address, otp, FirmwareVersion, out var b)) return false;
                return ((b >> otp.FamilyInfo.CodeChecksumBit.BitOffset) & 1) == otp.FamilyInfo.CodeChecksumBit.EnableValue;
            }
            return false;
        }

        /// <summary>
        /// Same bit test for the rolling-code enable bit; a missing definition or a failed read
        /// give false.
        /// </summary>
        bool HasRollingCode(Otp otp)
        {
            if (otp.FamilyInfo.RollingCode == null) return false;
            var address = otp.RomWithOcdSize + otp.FamilyInfo.RollingCode.AddressOffsetFromConfigBlockInByte;
            if (!Command.UploadOtpData(address, otp, FirmwareVersion, out var b)) return false;
            return ((b >> otp.FamilyInfo.RollingCode.BitOffset) & 1) == otp.FamilyInfo.RollingCode.EnableValue;
        }

        /// <summary>
        /// Reads one byte per preset rolling-code address, in list order, and lets
        /// OtpUtils.ConvertRollingCodeValue combine them; any failed read returns 0.
        /// </summary>
        int ReadRollingCode(Otp otp)
        {
            var addresses = ChipInformationService.PresetRollingCodeAddress(otp.Family);
            var bs = new byte[addresses.Count];
            for (var i = 0; i < addresses.Count; i++)
            {
                if (!Command.UploadOtpData(addresses[i], otp, FirmwareVersion, out var b)) return 0;
                bs[i] = b;
            }
            return OtpUtils.ConvertRollingCodeValue(bs, otp);
        }

        /// <summary>
        /// A full session for a single byte: the chip must be identified first because
        /// UploadOtpData needs the body. dataBytes is 0 on every failure.
        /// </summary>
        IDeviceResult UploadDataBytes(int startAddress,out byte dataBytes)
        {
            dataBytes = 0;
            if (!DeviceExist)
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);

            if (!Kernel.Setup_Download_Flag())
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);

            try
            {
                if (false == Command.Connect())
                    return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);


                Command.LED_Clean();
                var otp = GetOTP();
                if (otp.Id == OtpId.UNKNOWN)
                    return CreateDeviceResult(MessageCode.COB_NOT_FOUND_OTP, false);
                if (!Command.UploadOtpData(startAddress, otp, FirmwareVersion, out dataBytes))
                    return CreateDeviceResult(MessageCode.READ_FAIL, false);

                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            finally
            {
                Command.Disconnect();
                Kernel.Cancel_Download_Flag();
            }
        }

        /// <summary>
        /// For NY1 chips the length of the bin buffer sets the checksum range, so the device sums 0
        /// to Length-1. The chip's rolling-code and skip bytes are folded into the bin-side
        /// checksum before the two are compared.
        /// </summary>
        bool NX1BinCompare(Otp otp, IBinFile bin, IBuffer buffer)
        {
            var programSize = buffer.Length;

            var fwProgramChecksum = ReadNX1FwProgramChecksum((int)programSize);
            var isSupportRollingCode = bin.IsSupportRollingCode;
            var fwRollingCodeData = ReadNX1RollingCodeDataByte(otp);
            var fwSkipData = NX1SkipDataByte(otp);

            var programBinary = buffer.ToArray();

            var binChecksum = NX1BinDataChecksum(otp, programSize, programBinary, isSupportRollingCode, fwRollingCodeData, fwSkipData);
            return binChecksum == fwProgramChecksum;
        }

        /// <summary>
        /// Same inclusive-range rule as ReadFwProgramChecksum, using the NX1 checksum command; a
        /// failure returns 0.
        /// </summary>
        int ReadNX1FwProgramChecksum(int programSize)
        {
            if (false == Command.NX1OtpDataChecksum(0, programSize - 1, out var _checksum)) return 0;
            return (int)_checksum;
        }

        /// <summary>
        /// One read at the first preset rolling-code address supplies four bytes, kept in read
        /// order. A failed read returns an empty list, which then adds nothing to the checksum.
        /// </summary>
        IEnumerable<int> ReadNX1RollingCodeDataByte(Otp otp)
        {
            var rollingCodeAddresses = ChipInformationService.PresetRollingCodeAddress(otp.Family); 
            var dic = new List<int>();
            if (false == Command.NX1UploadOtpData(rollingCodeAddresses[0], otp, FirmwareVersion, out var _data)) return new List<int>();

            dic.Add(_data[0]);
            dic.Add(_data[1]);
            dic.Add(_data[2]);
            dic.Add(_data[3]);
            return dic;
        }

        /// <summary>
        /// Collects four bytes from the first trim offset and two from the first option-ignore
        /// address, six values in total. Either read failing discards everything and returns an
        /// empty list.
        /// </summary>
        IEnumerable<int> NX1SkipDataByte(Otp otp)
        {
            var dic = new List<int>();
            var otpTrimOffset = ChipInformationService.OtpTrimOffset(otp);
            if (false == Command.NX1UploadOtpData(otpTrimOffset.First(), otp, FirmwareVersion, out var _data)) return new List<int>();

            dic.Add(_data[0]);
            dic.Add(_data[1]);
            dic.Add(_data[2]);
            dic.Add(_data[3]);
            var otpIgnoreAddress = ChipInformationService.OptionIgnoreAddress(otp).Keys;
            if (false == Command.NX1UploadOtpData(otpIgnoreAddress.First(), otp, FirmwareVersion, out _data)) return new List<int>();

            dic.Add(_data[0]);
            dic.Add(_data[1]);
            return dic;
        }

        /// <summary>
        /// The excluded set joins the NY1 rolling-code addresses, the trim offsets and the
        /// option-ignore addresses. When the bin supports rolling code, those positions are left as
        /// zero before the additive checksum, and the chip's rolling-code bytes are added back.
        /// Example: rolling-code bytes 0x10, 0x20, 0, 0 add 48. The skip bytes are added in both
        /// cases.
        /// </summary>
        int NX1BinDataChecksum(Otp otp, long programSize, IList<byte> buffer, bool isSupportRollingCode, IEnumerable<int> rollingCodeData, IEnumerable<int> reAddDataBytes)
        {
            var rollingCodeAddresses = ChipInformationService.PresetRollingCodeAddress(ChipFamily.NY1);
            rollingCodeAddresses.AddRange(ChipInformationService.OtpTrimOffset(otp));
            rollingCodeAddresses.AddRange(ChipInformationService.OptionIgnoreAddress(otp).Keys);

            var _codeChecksumData = new byte[programSize];
            for (var i = 0; i < programSize; i++)
            {
                if (isSupportRollingCode && rollingCodeAddresses.Contains(i))
                    continue;

                _codeChecksumData[i] = buffer[i];
            }
            var checksum = new ChecksumAddMethod().DataChecksumCalculation(_codeChecksumData,0);

            if (isSupportRollingCode)
                checksum += rollingCodeData.Sum();

            checksum += reAddDataBytes.Sum();
            return checksum;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="trimData"></param>
        /// <returns></returns>
        public IDeviceResult GetTrimData(out Dictionary<int, int> trimData)
        {
            // trimData is empty, not null, on every failure, and holds one entry per trim offset
            // on success.
            trimData = new Dictionary<int, int>();
            if (!DeviceExist)
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);

            if (!Kernel.Setup_Download_Flag())
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);

            try
            {
                if (false == Command.Connect())
                    return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);

                Command.LED_Clean();
                var otp = GetOTP();
                if (otp.Id == OtpId.UNKNOWN)
                    return CreateDeviceResult(MessageCode.COB_NOT_FOUND_OTP, false);

                var fpgaInfo = ReadFpgaInfo();
                if (fpgaInfo.ConfirmOk && false == FpgaInfo.IsSupports(fpgaInfo.Type, otp.Family))
                    return CreateDeviceResult(MessageCode.FPGA_TYPE_NOT_MATCH_IC, false);

                // NY8N chips are dumped for ROM plus config bytes; other families use a fixed
                // 767-byte dump. Every trim offset must fall inside the dumped length.
                int length = 0;
                if (otp.Family == ChipFamily.NY8N)
                {
                    length = (int)otp.RomWithOcdSize + ChipInformationService.OtpConfigSizeInByte(otp);
                }
                else
                {
                    length = 767;
                }
                var handle = new USBProgressHandle(Handle, DownloadStatus.Read);
                if (false == Command.DumpContent(otp, length, out var writerBuffer, handle))
                    return CreateDeviceResult(MessageCode.FAIL, false);
                foreach (var address in ChipInformationService.OtpTrimOffset(otp))
                    trimData.Add(address, writerBuffer[address]);

                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            finally
            {
                Command.Disconnect();
                Kernel.Cancel_Download_Flag();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dumpDataSize"></param>
        /// <param name="dumpDataBytes"></param>
        /// <param name="engineerMode"></param>
        /// <param name="vddIndex"></param>
        /// <returns></returns>
        public IDeviceResult GetOtpData(int dumpDataSize, out byte[] dumpDataBytes,bool engineerMode,byte vddIndex)
        {
            // dumpDataBytes stays null on failure. On success it holds whatever DumpContent
            // returned for dumpDataSize bytes.
            dumpDataBytes = null;
            if (!DeviceExist)
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);

            if (!Kernel.Setup_Download_Flag())
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);

            try
            {
                if (false == Command.Connect())
                    return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);

                Command.LED_Clean();
                var targetOtp = GetOTP();
                if (targetOtp.Id == OtpId.UNKNOWN)
                    return CreateDeviceResult(MessageCode.COB_NOT_FOUND_OTP, false);
                if (targetOtp.IsProtected)
                    return CreateDeviceResult(MessageCode.COB_HAVE_BE_PROTECTED_OTP, false);

                var fpgaInfo = ReadFpgaInfo();
                if (fpgaInfo.ConfirmOk && false == FpgaInfo.IsSupports(fpgaInfo.Type, targetOtp.Family))
                {
                    OtpWriterCfpgaType fpga;
                    // On an FPGA/chip mismatch the other image is loaded: MCU switches to speech
                    // and speech to MCU. Any other confirmed type cannot be switched and fails as
                    // READ_FAIL.
                    switch (fpgaInfo.Type)
                    {
                        case OtpWriterCfpgaType.Mcu:
                            fpga = OtpWriterCfpgaType.Speech;
                            break;
                        case OtpWriterCfpgaType.Speech:
                            fpga = OtpWriterCfpgaType.Mcu;
                            break;
                        default:
                            return CreateDeviceResult(MessageCode.READ_FAIL, false);
                    }

                    if (false == SwitchFpga(fpga))
                        return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
                }

                var handle = new USBProgressHandle(Handle, DownloadStatus.Read);
                if (false == Command.DumpContent(targetOtp, dumpDataSize, out dumpDataBytes, handle))
                    return CreateDeviceResult(MessageCode.READ_FAIL, false);

                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            finally
            {
                Command.Disconnect();
                Kernel.Cancel_Download_Flag();
            }
        }

        /// <summary>
        /// Defaults to the speech FPGA image. If the writer's stored config names a chip whose
        /// family the MCU image supports, the MCU image is chosen instead.
        /// </summary>
        byte[] SelectFpgaData()
        {
            var data = Properties.Resources.otp_writer_c_fpga_speech;
            if (true == Command.Connect())
            {
                if (Command.ReadConfigBufferData(out var config) && config != null)
                {
                    var _chipIdSrc = new byte[4];
                    // The 4-byte chip ID is formed from the 16-bit words at config offsets 0 and
                    // 6, copied in their in-memory order into CombineOtpId's input.
                    Buffer.BlockCopy(new ushort[2] { BitConverter.ToUInt16(config, 0), BitConverter.ToUInt16(config, 6) }, 0, _chipIdSrc, 0, _chipIdSrc.Length);
                    var otp = OtpUtils.CombineOtpId(_chipIdSrc);
                    if (FpgaInfo.IsSupports(OtpWriterCfpgaType.Mcu, otp.Family))
                        data = Properties.Resources.otp_writer_c_fpga_mcu;
                }
            }
            return data;
        }

        /// <summary>
        /// Reads the FPGA header without the session's busy claim; a failed connect gives an
        /// all-zero FpgaInfo.
        /// </summary>
        public FpgaInfo GetFpgaInfo()
        {
            if (false == Command.Connect())
            {
                Kernel.Cancel_Download_Flag();
                return new FpgaInfo(0, 0, 0, 0);
            }

            return ReadFpgaInfo();
        }

        /// <summary>
        /// Reads 16 bytes from the writer's serial flash at a fixed address. A failed, null or
        /// empty read gives an all-zero FpgaInfo, and callers act on a mismatch only when ConfirmOk
        /// is true.
        /// </summary>
        FpgaInfo ReadFpgaInfo()
        {
            if (false == Command.ReadSerialFlash(out var fpgaInfo, 169216, 16) || fpgaInfo == null || fpgaInfo.Length == 0)
                return  new FpgaInfo(0, 0, 0, 0);

            var type = BitConverter.ToUInt16(fpgaInfo, 0);
            var customer = BitConverter.ToUInt16(fpgaInfo, 2);
            var revision = BitConverter.ToUInt16(fpgaInfo, 4);
            var revision2 = BitConverter.ToUInt16(fpgaInfo, 6);
            // The 32-bit date takes its high half from bytes 8–9 and its low half from the same
            // word as revision2 (bytes 6–7). Example: 0x1234 and 0x5678 give 0x12345678.
            var date = ((BitConverter.ToUInt16(fpgaInfo, 8) & ushort.MaxValue) << 16) | (revision2 & ushort.MaxValue);

            return new FpgaInfo(type, customer, revision, date);
        }

        /// <summary>
        /// The chip in the socket is the body the writer's stored config was made for; revisions
        /// are checked after this.
        /// </summary>
        bool OTPMatchVerify(Otp otp, Otp writerOtp)
        {
            return otp.Id == writerOtp.Id;
        }

        /// <summary>
        /// Returns false for a null bin. The target image defaults to speech and becomes MCU when
        /// the MCU image supports the bin's chip family. A switch is needed only when the loaded
        /// FPGA is confirmed and does not support that family.
        /// </summary>
        bool NeedChangeFpga(IBinFile binFile, out OtpWriterCfpgaType binFpgaType)
        {
            binFpgaType = OtpWriterCfpgaType.Speech;
            if(binFile == null)
                return false;

            if (FpgaInfo.IsSupports(OtpWriterCfpgaType.Mcu,binFile.Chip.ChipFamily))
                binFpgaType = OtpWriterCfpgaType.Mcu;

            var fpgaInfo = ReadFpgaInfo();
            return fpgaInfo.ConfirmOk && false == FpgaInfo.IsSupports(fpgaInfo.Type,binFile.Chip.ChipFamily);
        }

        /// <summary>
        /// Shows a progress dialog, loads the chosen FPGA image with up to three attempts, and
        /// reports whether the writer confirms the new image.
        /// </summary>
        bool SwitchFpga(OtpWriterCfpgaType binFpgaType)
        {
            SwitchFpgaDigalog fpgaDigalog = null;
            // A separate thread synchronously hands the dialog to the Dispatcher, so the modal
            // ShowDialog blocks that thread while this method carries on loading.
            new Thread(() =>
                    Dispatcher.Invoke(new System.Action(() =>
                    {
                        fpgaDigalog = new SwitchFpgaDigalog(binFpgaType.GetDescription(),this);
                        fpgaDigalog.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                        fpgaDigalog.ShowDialog();
                    })))
                .Start();

            byte[] fpgaData;
            // Only the MCU and speech images exist; any other type throws
            // ArgumentOutOfRangeException before the try block.
            switch (binFpgaType)
            {
                case OtpWriterCfpgaType.Mcu:
                    fpgaData = Properties.Resources.otp_writer_c_fpga_mcu;
                    break;
                case OtpWriterCfpgaType.Speech:
                    fpgaData = Properties.Resources.otp_writer_c_fpga_speech;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            var result = false;
            try
            {
                Kernel.Setup_Download_Flag();
                if (null != fpgaData && fpgaData.Length > 0)
                {

                    ProgressValueChanged += e => Dispatcher.Invoke(new Action<ProgressEventArgs>(fpgaDigalog.ChangedValue), e);
                    USBProgressHandle handle = new USBProgressHandle(new RangeProgressHandler(Handle, 0, 100), DownloadStatus.Download_Firmware);
                    // Each attempt loads the image, waits 500 ms, then rereads the FPGA header.
                    // Success needs both the load and a confirmed header; otherwise it retries, up
                    // to three times.
                    for (var i = 0; i < 3; i++)
                    {
                        var operation = Command.DownloadFPGA(fpgaData, handle, true);

                        Thread.Sleep(500);

                        var confirmInfo = ReadFpgaInfo().ConfirmOk;
                        if (operation && confirmInfo)
                        {
                            result = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception)
            {
                result = false;
            }
            finally
            {
                // The finally releases the busy flag, closes the dialog through the Dispatcher on
                // another thread, and re-sends GetChipID after the FPGA load.
                Kernel.Cancel_Download_Flag();
                new Thread(() => Dispatcher.Invoke(new System.Action(() => fpgaDigalog.Close()))).Start();
                Command.GetChipID();//must send this command again.
            }
            return result;
        }
        #endregion

        /// <summary>
        /// The fixed class GUID passed to the base constructor.
        /// </summary>
        public static Guid CLASS_ID { get; } = new Guid(0x05cbe47d,0xa90a,0x4703,0xbd,0xe0,0x7f,0xf0,0x1d,0x2b,0xc7,0xee);
    }
}
#endregion
