/*
 * Drives a USB multi-OTP writer through its kernel and command objects. When the device arrives,
 * it sets up the kernel and command object, reads the firmware version and may upgrade it. Execute
 * reads a bin file, rejects chips and actions it cannot handle, and works on a clone of the config
 * with rolling code turned off. It then holds the kernel's download flag and connection while it
 * runs stages in a fixed order, and a failing stage ends the call. Kernel and com are shared by
 * all operations, and a static flag stops two firmware downloads from overlapping, which run on a
 * worker thread behind a modal dialog.
 */
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.Dialog;
using Quaneno.USBClassLibrary.NYDevices.OTP;
using Quaneno.USBClassLibrary.NYDevices.OTP.Command;
using Quaneno.USBClassLibrary.Progress;
using Quaneno.USBClassLibrary.Properties;
using Quaneno.USBClassLibrary.USBClassBase;
using Quaneno.USBClassLibrary.Util;
using Quaneno.Util;
using System;
using System.Threading;
using System.Windows.Threading;

namespace Quaneno.USBClassLibrary
{
    public class MultiOTPWriter_HallMark : absDeviceBase, IFpgaDevice, IOTPDevice
    {
        /// <summary>
        /// Identifier passed to the base constructor along with the update choice.
        /// </summary>
        public static Guid CLASS_ID { get; } = new Guid(
            0x315A5E99,
            0xC895,
            0x4ff5,
            0xB3, 0xCE, 0x20, 0x05, 0x56, 0x61, 0x0A, 0x4F);

        public override string DeviceName { get; } = DeviceType.MULTI_OTP_WRITER_HALLMARK.GetDescription();

        public MultiOTPWriter_HallMark(bool updateFirmware = true)
          : base(CLASS_ID, updateFirmware)
        {
        }

        /// <summary>
        /// Initialize runs before the base handler, so Kernel and com already exist when
        /// base.OnDeviceAdded runs.
        /// </summary>
        protected override void OnDeviceAdded(USBDeviceInfo obj)
        {
            this.Initialize(obj);
            base.OnDeviceAdded(obj);
        }

        protected override void OnDeviceRemoved(USBDeviceInfo obj)
        {
            // Initialize runs again on removal only while DeviceExist still reports a device.
            if (this.DeviceExist)
                this.Initialize(obj);
            base.OnDeviceRemoved(obj);
        }

        private void Initialize(USBDeviceInfo obj)
        {
            // The kernel is created once and then reused, with only its Info replaced. com is
            // bound to that kernel when it is first created.
            if (this.Kernel == null)
                this.Kernel = new USBKernel(obj);
            else
                this.Kernel.Info = obj;
            // The version is read on every initialization and compared with CURRENT_FIRMWARE in
            // UpdateFirmware.
            this.FirmwareVersion = this.Kernel.GetFirmwareVersion();
            if (this.com == null)
                this.com = new CSIOTPCommand_VerC(this.Kernel);
            // With AutoUpdateFirmware off, the device keeps whatever firmware it reports.
            if (!this.AutoUpdateFirmware)
                return;
            this.UpdateFirmware();
        }

        /// <summary>
        /// UpdateFirmware downloads only below this value. A device reporting 11 is upgraded, while
        /// one reporting 12 or more is left alone.
        /// </summary>
        public static int CURRENT_FIRMWARE => 12;

        public override DeviceType Type => DeviceType.MULTI_OTP_WRITER_HALLMARK;

        /// <summary>
        /// Verify may replace this object with one from ChipInformationService, and every later
        /// call then uses the replacement.
        /// </summary>
        private CSIOTPCommand_VerC com { get; set; }

        private USBKernel Kernel { get; set; }

        public bool SupportLicense { get; }

        public bool ChangeDriver(string inf) => this.Kernel.ChangeDriver(inf);

        public IDeviceResult Execute(
          ActionType action,
          OtpId otpId,
          string path,
          CancellationToken cancellationToken = default(CancellationToken))
        {
            // A read failure returns BIN_FILE_ERROR before the device is touched. On success, the
            // token is wrapped in a new WriterConfigData built from the same bin file.
            BinFileResult binFileResult = BinFileManager.Read(path);
            return !binFileResult.IsReadOk ? (IDeviceResult)this.CreateDeviceResult(MessageCode.BIN_FILE_ERROR, false) : this.Execute(action, otpId, binFileResult.BinFile, new WriterConfigData(binFileResult.BinFile, cancellationToken));
        }

        public IDeviceResult Execute(
          ActionType action,
          OtpId otpId,
          IBinFile binFile,
          WriterConfigData config_orig,
          ChipRevision chipRevision = ChipRevision.C)
        {
            // A null config means the call cannot be cancelled.
            var cancellationToken = config_orig == null ? CancellationToken.None : ((ICancelConfigData) config_orig).Token;
            // Any of these flags throws before the device is touched. Only actions without them,
            // such as Download, get past this check.
            if (action.HasFlag(ActionType.BlankCheck) || action.HasFlag(ActionType.Program) || (action.HasFlag(ActionType.Program_RollingCode) || action.HasFlag(ActionType.Protect)) || (action.HasFlag(ActionType.RollingCode) || action.HasFlag(ActionType.TurnON) || action.HasFlag(ActionType.Verify)))
                throw new NotSupportedException(this.DeviceName + "does not support selected operation");
            // NY8 chips are refused only when a bin file is given. With a null bin file, the check
            // is skipped.
            if (binFile != null && binFile.Chip.ChipFamily == ChipFamily.NY8)
                return this.CreateDeviceResult(MessageCode.BIN_FILE_NY8_NOT_SUPPORTED_ON_MULTI_OTP_WRITER, false);
            // Rolling code is switched off on the result of Clone rather than on config_orig.
            // Buffer building, TurnON and WriteRollingCode all receive this object.
            WriterConfigData writerConfig = (WriterConfigData)config_orig?.Clone();
            if (writerConfig != null)
                writerConfig.RollingCode.Enable = false;
            // TurnON is added after the check above, so a caller cannot ask for it, yet every
            // accepted call runs it.
            action |= ActionType.TurnON;
            // One handle is shared by all stages. Each stage sets its Status and swaps in a range
            // handler for its own progress slot.
            USBProgressHandle handle = new USBProgressHandle(this.Handle, DownloadStatus.Prepare);
            // Only download, blank check, program, protect and verify take a progress slot. Each
            // stage below takes slot stageIndex++, so with download and verify that is slot 0 of 2, then
            // slot 1 of 2.
            int progressCount = this.GetProgressCount(action);
            int stageIndex = 0;
            if (!this.DeviceExist)
                return this.CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
            // The flag is taken before the try, so the finally block only releases a flag this
            // call actually holds. A false result is reported as busy.
            if (!this.Kernel.Setup_Download_Flag())
                return this.CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            try
            {
                // A failed Connect still passes through finally, so Disconnect and the flag
                // release happen anyway.
                if (!this.com.Connect())
                    return this.CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
                this.com.LED_Clean();
                Otp otp = this.GetOTP(otpId);
                // An Id of -1 from GetOTP is treated as no chip on the socket.
                if (otp.Id == (OtpId)(-1))
                    return this.CreateDeviceResult(MessageCode.COB_NOT_FOUND_OTP, false);
                if (otp.IsProtected)
                    return this.CreateDeviceResult(MessageCode.COB_HAVE_BE_PROTECTED_OTP, false);
                // The token is checked only between stages. No stage method receives it, so a
                // running stage finishes before cancellation takes effect.
                if (cancellationToken.IsCancellationRequested)
                    return (IDeviceResult)this.CreateOtpDeviceResult(MessageCode.CANCEL, otp, false);
                // Without a bin file the buffer stays null, and every stage that needs it returns
                // BIN_FILE_ERROR.
                IBuffer buffer = null;
                if (binFile != null)
                {
                    IOTPDeviceResult buf = this.GetBuffer(otp, binFile, writerConfig, out buffer);
                    if (!buf.Success)
                        return (IDeviceResult)buf;
                }
                if (cancellationToken.IsCancellationRequested)
                    return (IDeviceResult)this.CreateOtpDeviceResult(MessageCode.CANCEL, otp, false);
                if ((action & ActionType.Download) == ActionType.Download)
                {
                    handle.Status = DownloadStatus.Download;
                    handle.Handle = new USBRangeProgressHandler(this.Handle, stageIndex++, progressCount);
                    IOTPDeviceResult stageResult = this.Download(otp, buffer, handle);
                    if (!stageResult.Success)
                        return (IDeviceResult)stageResult;
                }
                if (cancellationToken.IsCancellationRequested)
                    return (IDeviceResult)this.CreateOtpDeviceResult(MessageCode.CANCEL, otp, false);
                // TurnON writes the chip configuration from the cloned config and buffer. It takes
                // no progress slot.
                if ((action & ActionType.TurnON) == ActionType.TurnON)
                {
                    IOTPDeviceResult stageResult = this.TurnON(otp, buffer, writerConfig);
                    if (!stageResult.Success)
                        return (IDeviceResult)stageResult;
                }
                if ((action & ActionType.BlankCheck) == ActionType.BlankCheck)
                {
                    handle.Status = DownloadStatus.Blanking;
                    handle.Handle = new USBRangeProgressHandler(this.Handle, stageIndex++, progressCount);
                    IOTPDeviceResult stageResult = this.Blanking(otp, handle);
                    if (!stageResult.Success)
                        return (IDeviceResult)stageResult;
                }
                if (cancellationToken.IsCancellationRequested)
                    return (IDeviceResult)this.CreateOtpDeviceResult(MessageCode.CANCEL, otp, false);
                if ((action & ActionType.Program) == ActionType.Program)
                {
                    handle.Status = DownloadStatus.Program;
                    handle.Handle = new USBRangeProgressHandler(this.Handle, stageIndex++, progressCount);
                    IOTPDeviceResult stageResult = this.Program(otp, buffer, writerConfig, (IProgressHandler)handle);
                    if (!stageResult.Success)
                        return (IDeviceResult)stageResult;
                }
                if (cancellationToken.IsCancellationRequested)
                    return (IDeviceResult)this.CreateOtpDeviceResult(MessageCode.CANCEL, otp, false);
                if ((action & ActionType.Verify) == ActionType.Verify)
                {
                    handle.Status = DownloadStatus.Verify;
                    handle.Handle = new USBRangeProgressHandler(this.Handle, stageIndex++, progressCount);
                    IOTPDeviceResult stageResult = this.Verify(otp, buffer, (IProgressHandler)handle);
                    if (!stageResult.Success)
                        return (IDeviceResult)stageResult;
                }
                if (cancellationToken.IsCancellationRequested)
                    return (IDeviceResult)this.CreateOtpDeviceResult(MessageCode.CANCEL, otp, false);
                if ((action & ActionType.Protect) == ActionType.Protect)
                {
                    handle.Status = DownloadStatus.Protected;
                    handle.Handle = new USBRangeProgressHandler(this.Handle, stageIndex++, progressCount);
                    IOTPDeviceResult stageResult = this.Protected(otp, (IProgressHandler)handle);
                    if (!stageResult.Success)
                        return (IDeviceResult)stageResult;
                }
                // The two rolling-code stages take no progress slot and are not preceded by a
                // cancellation check.
                if ((action & ActionType.RollingCode) == ActionType.RollingCode)
                {
                    IOTPDeviceResult stageResult = this.WriteRollingCode(otp, writerConfig);
                    if (!stageResult.Success)
                        return (IDeviceResult)stageResult;
                }
                if ((action & ActionType.Program_RollingCode) == ActionType.Program_RollingCode)
                {
                    IOTPDeviceResult stageResult = this.ProgramRollingCode(otp);
                    if (!stageResult.Success)
                        return (IDeviceResult)stageResult;
                }
                // Success is reported only after every requested stage has passed.
                return (IDeviceResult)this.CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            finally
            {
                // Runs on every exit, including exceptions, so the device is disconnected and the
                // download flag cleared before the result reaches the caller.
                this.com.Disconnect();
                this.Kernel.Cancel_Download_Flag();
            }
        }

        /// <summary>
        /// Counts the stages that take a progress slot. For Download alone the count is 1, so the
        /// download stage fills slot 0 of 1.
        /// </summary>
        private int GetProgressCount(ActionType action)
        {
            int progressCount = 0;
            if ((action & ActionType.Download) == ActionType.Download)
                ++progressCount;
            if ((action & ActionType.BlankCheck) == ActionType.BlankCheck)
                ++progressCount;
            if ((action & ActionType.Program) == ActionType.Program)
                ++progressCount;
            if ((action & ActionType.Protect) == ActionType.Protect)
                ++progressCount;
            if ((action & ActionType.Verify) == ActionType.Verify)
                ++progressCount;
            return progressCount;
        }

        /// <summary>
        /// Follows the same flag, connect and release pattern as Execute. It returns
        /// COB_NOT_FOUND_OTP when no chip is identified, and otp may then be null or a chip with Id
        /// -1.
        /// </summary>
        public IDeviceResult GetChip(out Otp otp)
        {
            otp = (Otp)null;
            if (!this.DeviceExist)
                return this.CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
            if (!this.Kernel.Setup_Download_Flag())
                return this.CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            try
            {
                if (!this.com.Connect())
                    return this.CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
                // Whether AUTO is looked up by id or built from the chip ID depends on whether
                // AUTO equals -1 in GetOTP.
                otp = this.GetOTP(OtpId.AUTO);
                return otp == null || otp.Id == (OtpId)(-1) ? (IDeviceResult)this.CreateDeviceResult(MessageCode.COB_NOT_FOUND_OTP, false) : (IDeviceResult)this.CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            finally
            {
                this.com.Disconnect();
                this.Kernel.Cancel_Download_Flag();
            }
        }

        /// <summary>
        /// Returns an empty array without contacting the device.
        /// </summary>
        public byte[] GetChipID() => new byte[0];

        /// <summary>
        /// Checks the chip's current configuration against the buffer before burning. Any mismatch
        /// returns its own message code and leaves the chip unprogrammed.
        /// </summary>
        private IOTPDeviceResult Program(
          Otp otp,
          IBuffer buffer,
          WriterConfigData writerConfig,
          IProgressHandler handle)
        {
            if (buffer == null)
                return (IOTPDeviceResult)this.CreateOtpDeviceResult(MessageCode.BIN_FILE_ERROR, otp, false);
            int progress = 0;
            // The timer fires at 0 ms and then every 150 ms, adding 1 each time. It reports values
            // below 100 only, so the bar reaches 99 after about 14.7 s and stays there until the
            // final report.
            Timer timer = new Timer(sender =>
            {
                int previousProgress = progress;
                progress = previousProgress + 1;
                if (progress >= 100)
                    return;
                handle.ProgressChange(progress);
            }, null, 0, 150);
            try
            {
                OtpDeviceUploadConfigData config;
                // Reads the configuration that TurnON wrote, so the chip id, revision, checksum
                // and trim counter can be compared.
                if (!this.com.ReadConfigure(out config))
                    return (IOTPDeviceResult)this.CreateOtpDeviceResult(MessageCode.OTP_READ_CONFIG_FAIL, otp, false);
                if (otp.Id != config.Chip.Id || otp.Revision != config.Chip.Revision)
                    return (IOTPDeviceResult)this.CreateOtpDeviceResult(MessageCode.OTP_CONFIG_CHIP_NOT_MATCH, otp, false);
                // Rolling-code buffers are compared by their checksum without rolling code,
                // because the rolling code is not in the configuration being checked.
                if (buffer is IRollingCodeBuffer rollingCodeBuffer && config.HardwareChecksum != rollingCodeBuffer.HardwareChecksumWithoutRollingCode)
                    return (IOTPDeviceResult)this.CreateOtpDeviceResult(MessageCode.OTP_CONFIG_CHECK_SUM_NOT_MATCH, otp, false);
                // A buffer with no Trim_1_AUTO entry is compared as frequency 0.0.
                if (buffer is IOtpBuffer otpBuffer && config.TrimFreqCounter != OtpUtils.CalcTrimCounter(otpBuffer.GetTrimFrequency(TrimType.Trim_1_AUTO)?.Frequency ?? 0.0))
                    return (IOTPDeviceResult)this.CreateOtpDeviceResult(MessageCode.OTP_CONFIG_TRIM_COUNT_NOT_MATCH, otp, false);
                MessageCode message;
                // On failure, the message code comes from com.Program itself, not from this
                // method.
                bool programmed = this.com.Program(otp, buffer, out message);
                if (programmed)
                    handle.ProgressChange(progress = 100);
                return (IOTPDeviceResult)this.CreateOtpDeviceResult(message, otp, programmed);
            }
            finally
            {
                timer.Dispose();
            }
        }

        /// <summary>
        /// Proves the buffer was burned. Chips with Profiling are checked by hardware and all
        /// others by firmware.
        /// </summary>
        private IOTPDeviceResult Verify(Otp otp, IBuffer buffer, IProgressHandler handle)
        {
            if (buffer == null)
                return (IOTPDeviceResult)this.CreateOtpDeviceResult(MessageCode.BIN_FILE_ERROR, otp, false);
            int progress = 0;
            // With a 100 ms period the fake progress reaches 99 after about 9.8 s.
            Timer timer = new Timer(sender =>
            {
                int previousProgress = progress;
                progress = previousProgress + 1;
                if (progress >= 100)
                    return;
                handle.ProgressChange(progress);
            }, null, 0, 100);
            try
            {
                if (otp.Supports(OtpFunction.Profiling))
                {
                    // The replacement command object is kept in this.com, so Execute's finally
                    // block and later calls go through it.
                    this.com = ChipInformationService.GetCommandVerC(otp, this.Kernel);
                    if (!this.com.Verify_Hardware(otp, buffer))
                        return (IOTPDeviceResult)this.CreateOtpDeviceResult(MessageCode.VERIFY_ERROR, otp, false);
                }
                else if (!this.com.Verify_Firmware(otp, buffer))
                    return (IOTPDeviceResult)this.CreateOtpDeviceResult(MessageCode.VERIFY_ERROR, otp, false);
                handle.ProgressChange(progress = 100);
                return (IOTPDeviceResult)this.CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
            }
            finally
            {
                timer.Dispose();
            }
        }

        /// <summary>
        /// Protection is confirmed by reading the chip again with AUTO and checking IsProtected. A
        /// command that succeeds without changing the chip still ends in OTP_PROTECTED_FAIL.
        /// </summary>
        private IOTPDeviceResult Protected(Otp otp, IProgressHandler handle)
        {
            if (this.com.Protected(otp))
            {
                // Reports 10 before the check. The success path returns without reporting 100.
                handle.ProgressChange(10);
                if (this.GetOTP(OtpId.AUTO).IsProtected)
                    return (IOTPDeviceResult)this.CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
            }
            handle.ProgressChange(100);
            return (IOTPDeviceResult)this.CreateOtpDeviceResult(MessageCode.OTP_PROTECTED_FAIL, otp, false);
        }

        /// <summary>
        /// The -1 check repeats the one in Execute, for callers that reach this method another way.
        /// </summary>
        private IOTPDeviceResult Blanking(Otp otp, IProgressHandler handle)
        {
            if (otp.Id == (OtpId)(-1))
                return (IOTPDeviceResult)this.CreateOtpDeviceResult(MessageCode.COB_NOT_FOUND_OTP, otp, false);
            int progress = 0;
            // With a 300 ms period, progress reaches 99 after about 29.4 s.
            Timer timer = new Timer(sender =>
            {
                int previousProgress = progress;
                progress = previousProgress + 1;
                if (progress >= 100)
                    return;
                handle.ProgressChange(progress);
            }, null, 0, 300);
            try
            {
                // Chips supporting BlankCheckHardware are checked by the device, and the others by
                // the firmware routine.
                if (otp.Supports(OtpFunction.BlankCheckHardware))
                {
                    if (!this.com.BlankCheck_Hardware(otp))
                        return (IOTPDeviceResult)this.CreateOtpDeviceResult(MessageCode.OTP_BLANKING_FAIL, otp, false);
                }
                else if (!this.com.BlankCheck_Firmware(otp, true))
                    return (IOTPDeviceResult)this.CreateOtpDeviceResult(MessageCode.OTP_BLANKING_FAIL, otp, false);
                handle.ProgressChange(progress = 100);
                return (IOTPDeviceResult)this.CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
            }
            finally
            {
                timer.Dispose();
            }
        }

        /// <summary>
        /// Loads the buffer into the writer: erase, write, then read back. The stage's progress is
        /// split into the ranges 0–33, 34–66 and 67–100.
        /// </summary>
        private IOTPDeviceResult Download(Otp otp, IBuffer buffer, IProgressHandler handle)
        {
            if (buffer == null)
                return (IOTPDeviceResult)this.CreateOtpDeviceResult(MessageCode.BIN_FILE_ERROR, otp, false);
            // Copies byte by byte through the indexer. The length is cast to int, so the array
            // holds exactly buffer.Length bytes while that fits in an int.
            byte[] numArray = new byte[(int)buffer.Length];
            for (int index = 0; (long)index < buffer.Length; ++index)
                numArray[index] = buffer[(long)index];
            if (!this.com.Erase((IProgressHandler)new RangeProgressHandler(handle, 0, 33)))
                return (IOTPDeviceResult)this.CreateOtpDeviceResult(MessageCode.ERASE_FAIL, otp, false);
            if (!this.com.Write(otp.CommandId, numArray, (IProgressHandler)new RangeProgressHandler(handle, 34, 66)))
                return (IOTPDeviceResult)this.CreateOtpDeviceResult(MessageCode.DOWNLOAD_FAIL, otp, false);
            // A read-back mismatch returns VERIFY_ERROR rather than DOWNLOAD_FAIL.
            return !this.com.Verify(otp.CommandId, numArray, (IProgressHandler)new RangeProgressHandler(handle, 67, 100)) ? (IOTPDeviceResult)this.CreateOtpDeviceResult(MessageCode.VERIFY_ERROR, otp, false) : (IOTPDeviceResult)this.CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
        }

        /// <summary>
        /// A null config or a rejected WriteConfigure both return OTP_CONFIG_FAIL.
        /// </summary>
        private IOTPDeviceResult TurnON(Otp otp, IBuffer buffer, WriterConfigData config)
        {
            if (buffer == null)
                return (IOTPDeviceResult)this.CreateOtpDeviceResult(MessageCode.BIN_FILE_ERROR, otp, false);
            if (config != null)
            {
                OtpDownloadConfigData downloadConfig = new OtpDownloadConfigData(otp, config)
                {
                    Buffer = buffer
                };
                if (this.com.WriteConfigure(downloadConfig))
                    return (IOTPDeviceResult)this.CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
            }
            return (IOTPDeviceResult)this.CreateOtpDeviceResult(MessageCode.OTP_CONFIG_FAIL, otp, false);
        }

        /// <summary>
        /// Writing needs rolling code enabled in the config built from config. Otherwise the method
        /// returns OTP_CONFIG_FAIL without touching the device.
        /// </summary>
        private IOTPDeviceResult WriteRollingCode(Otp otp, WriterConfigData config)
        {
            if (config != null)
            {
                OtpDownloadConfigData downloadConfig = new OtpDownloadConfigData(otp, config);
                if (!downloadConfig.RollingCodeConfig.Enable)
                    return (IOTPDeviceResult)this.CreateOtpDeviceResult(MessageCode.OTP_CONFIG_FAIL, otp, false);
                // The erase runs without progress. Because of &&, no rolling code is written when
                // the erase fails.
                if (this.com.Erase(null) && this.com.WriteRollingCode(downloadConfig))
                    return (IOTPDeviceResult)this.CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
            }
            return (IOTPDeviceResult)this.CreateOtpDeviceResult(MessageCode.OTP_CONFIG_FAIL, otp, false);
        }

        /// <summary>
        /// Burns the rolling code into the chip and maps a false result to OTP_PROGRAM_FAIL.
        /// </summary>
        private IOTPDeviceResult ProgramRollingCode(Otp otp) => !this.com.Program_RollingCode(otp) ? (IOTPDeviceResult)this.CreateOtpDeviceResult(MessageCode.OTP_PROGRAM_FAIL, otp, false) : (IOTPDeviceResult)this.CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);

        /// <summary>
        /// Static, so it is shared by every instance and one instance's firmware download blocks
        /// downloads from all others.
        /// </summary>
        private static bool upgrading { get; set; }

        private bool DownloadFirmware(byte[] fpga, byte[] firmware)
        {
            // Returns false when both images are null or empty, so an upgrade with nothing to send
            // counts as a failure.
            if ((fpga == null || fpga.Length == 0) && (firmware == null || firmware.Length == 0))
                return false;
            if (MultiOTPWriter_HallMark.upgrading)
                return false;
            MultiOTPWriter_HallMark.upgrading = true;
            if (!this.Kernel.Setup_Download_Flag())
            {
                // The upgrading flag is reset here because the try/finally that normally clears it
                // has not been entered.
                MultiOTPWriter_HallMark.upgrading = false;
                return false;
            }
            try
            {
                this.com.Connect();
                // Pauses 200 ms after connecting before the first transfer.
                Thread.Sleep(200);
                USBProgressHandle usbProgressHandle = new USBProgressHandle((IProgressHandler)new RangeProgressHandler(this.Handle, 0, 50), DownloadStatus.Download_Firmware);
                // Starts as true, so with an empty FPGA image the result depends only on the
                // firmware download.
                bool downloaded = true;
                if (fpga != null && fpga.Length != 0)
                    downloaded = this.com.DownloadFPGA(fpga, usbProgressHandle, false);
                if (downloaded && firmware != null && firmware.Length != 0)
                {
                    // The 500 ms pause happens only when an FPGA image was just sent.
                    if (fpga != null && fpga.Length != 0)
                        Thread.Sleep(500);
                    CSIOTPCommand_VerC com = this.com;
                    byte[] bytes = firmware;
                    USBProgressHandle progressHandle = usbProgressHandle;
                    // The firmware takes progress range 51–100, after the FPGA's 0–50. The range
                    // is also stored in the shared handle's Handle.
                    RangeProgressHandler rangeProgressHandler = new RangeProgressHandler(this.Handle, 51, 100);
                    IProgressHandler progressHandler = (IProgressHandler)rangeProgressHandler;
                    progressHandle.Handle = (IProgressHandler)rangeProgressHandler;
                    downloaded = com.DownloadFirmware(bytes, progressHandler);
                }
                return downloaded;
            }
            catch (Exception)
            {
                // Any exception reports failure, and finally still disconnects and clears both
                // flags.
                return false;
            }
            finally
            {
                this.com.Disconnect();
                MultiOTPWriter_HallMark.upgrading = false;
                this.Kernel.Cancel_Download_Flag();
            }
        }

        /// <summary>
        /// Shows an UpgradeWindow and runs the download on a worker thread. ShowDialog blocks until
        /// the thread closes the window, and success is then read from the captured local.
        /// </summary>
        public bool DownloadFirmware(byte[] fpga, byte[] firmware, bool isShowUI = true)
        {
            bool success = false;
            UpgradeWindow dialog = new UpgradeWindow((IDevice)this, isShowUI);
            Thread thread = new Thread(() =>
            {
                try
                {
                    success = this.DownloadFirmware(fpga, firmware);
                }
                finally
                {
                    dialog.Success = success;
                    // Success is stored on the dialog before its Close is queued through
                    // Dispatcher, including when the download threw.
                    Dispatcher.BeginInvoke((Delegate)new System.Action(((System.Windows.Window)dialog).Close));
                }
            })
            {
                // A background thread does not keep the process alive, and copying the cultures
                // keeps messages in the caller's language.
                IsBackground = true,
                CurrentCulture = Thread.CurrentThread.CurrentCulture,
                CurrentUICulture = Thread.CurrentThread.CurrentUICulture
            };
            // The thread starts only once the window's source is initialized, so Close cannot be
            // queued before the window exists.
            dialog.SourceInitialized += (sender, args) => thread.Start();
            ((System.Windows.Window)dialog).ShowDialog();
            return success;
        }

        /// <summary>
        /// The short circuit returns true without a download when the version is 12 or more. A
        /// device at 10 gets both built-in images.
        /// </summary>
        public bool UpdateFirmware(bool isShowUI = true) => this.FirmwareVersion >= MultiOTPWriter_HallMark.CURRENT_FIRMWARE || this.DownloadFirmware(Properties.Resources.multi_otp_writer_fpga, Properties.Resources.multi_otp_writer_firmware, isShowUI);

        /// <summary>
        /// Always downloads both built-in images, whatever version the device reports.
        /// </summary>
        public bool ManualUpdateFirmware(bool isShowUI = true) => this.DownloadFirmware(Properties.Resources.multi_otp_writer_fpga, Properties.Resources.multi_otp_writer_firmware, isShowUI);

        /// <summary>
        /// Reads the chip ID on every call, but uses it only when id is -1. Any other id is looked
        /// up in OtpManager instead.
        /// </summary>
        private Otp GetOTP(OtpId id)
        {
            byte[] chipId = this.com.GetChipID();
            return id != (OtpId)(-1) ? OtpManager.GetBody(id) : OtpUtils.CombineOtpId(chipId, null);
        }

        private IOTPDeviceResult GetBuffer(
          Otp otp,
          IBinFile binFile,
          WriterConfigData config,
          out IBuffer buffer)
        {
            // Builds the buffer from the bin file for this chip and config, then wraps the outcome
            // as a device result carrying this device's name.
            return BinFileFactory.CreateOtpDeviceResult(BinFileFactory.GetBuffer(otp, binFile, config, out buffer), this.DeviceName, otp);
        }

        /// <summary>
        /// Always gives version 0 and FAIL without contacting the device.
        /// </summary>
        public IDeviceResult ReadFpgaVersion(out int version)
        {
            version = 0;
            return (IDeviceResult)this.CreateDeviceResult(MessageCode.FAIL, false);
        }
    }
}
