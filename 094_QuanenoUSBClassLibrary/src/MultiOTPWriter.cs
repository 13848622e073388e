/*
 * Drives a USB multi-OTP writer for two jobs: downloading a bin file to a chip and turning it on,
 * and upgrading the writer's own FPGA image and firmware. The path-based Execute reads the bin
 * file and hands it to the main Execute. That overload refuses every other operation flag, then
 * claims the Kernel download flag and connects. It resolves the target OTP, builds the buffer and
 * runs the steps, checking for cancellation between them. On UpdateFirmware or
 * ManualUpdateFirmware, RecallWritingTimesEvent may be asked first. The firmware image is then
 * sent on a background thread while a modal UpgradeWindow shows progress. Every device session
 * releases the connection and the download flag in a finally block.
 */
using LibUsbDotNet;
using LibUsbDotNet.Main;
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.Dialog;
using Quaneno.USBClassLibrary.Progress;
using Quaneno.USBClassLibrary.Properties;
using Quaneno.USBClassLibrary.Util;
using Quaneno.Util;
using System;
using System.Threading;
using System.Windows;

namespace Quaneno.USBClassLibrary
{
    public class MultiOTPWriter : absOTPWriterC
    {
        #region Define Field

        /// <summary>
        /// Identifier handed to the base constructor for every instance.
        /// </summary>
        public static Guid CLASS_ID { get; } = new Guid("A6B8BD1D-7878-438F-949F-CCCEBF35C9E4");
        public override string DeviceName { get; } = EnumEx.GetDescription(DeviceType.MULTI_OTP_WRITER);
        /// <summary>
        /// UpdateFirmware downloads only when the reported FirmwareVersion is below this value, so
        /// version 60 triggers an upgrade and 61 does not.
        /// </summary>
        public static int CURRENT_FIRMWARE { get { return 61; } }
        private static int FIRMWARE_VERSION_WITH_FPGA_CONFIG { get { return 4; } }
        /// <summary>
        /// RecallWritingTimesEvent is consulted only when the device's FirmwareVersion is at least
        /// this value (48).
        /// </summary>
        private static int StartSupportSerialFlashVersion { get { return 48; } }
        public override DeviceType Type { get { return DeviceType.MULTI_OTP_WRITER; } }
        #endregion

        #region Event Field

        /// <summary>
        /// The handler's boolean answer decides whether a firmware download goes ahead; false makes
        /// the update methods return true without touching the device.
        /// </summary>
        public event RecallWritingTimesEventHandle RecallWritingTimesEvent = null;

        #endregion

        #region Constructor

        /// <summary>
        /// Passes CLASS_ID and the update flag straight to the base class.
        /// </summary>
        public MultiOTPWriter(bool updateFirmware = true)
            :base(CLASS_ID, updateFirmware)
        {
            
        }

        #endregion

        #region Core Method


        /// <summary>
        /// A failed read is turned into a device result carrying the read error and DeviceName. A
        /// good read is wrapped in a WriterConfigData built from the bin file and the token, and
        /// passed to the main overload.
        /// </summary>
        public override IDeviceResult Execute(ActionType action, OtpId otpId, string path, CancellationToken cancellationToken = default)
        {
            var binFileResult = BinFileManager.Read(path);
            if (!binFileResult.IsReadOk)
            {
                return BinFileFactory.CreateDeviceResult(binFileResult, DeviceName);
            }
            return Execute(action, otpId, binFileResult.BinFile, new WriterConfigData(binFileResult.BinFile, cancellationToken));
        }

        public override IDeviceResult Execute(ActionType action, OtpId otpId, IBinFile binFile, WriterConfigData config, ChipRevision chipRevision = ChipRevision.Unknown)
        {
            // The token comes from config when one is given; with CancellationToken.None the
            // cancellation checks below never fire.
            var cancellationToken = config?.Token ?? CancellationToken.None;
            // A request holding any of these flags is refused with DEVICE_NOT_SUPPORT_OPERATION
            // before the device is touched, even when Download or TurnOn is set as well.
            if (action.HasFlag(ActionType.BlankCheck) ||
                action.HasFlag(ActionType.Program) ||
                action.HasFlag(ActionType.Verify) ||
                action.HasFlag(ActionType.Protect) ||
                action.HasFlag(ActionType.Program_RollingCode) ||
                action.HasFlag(ActionType.RollingCode))
            {
                return CreateDeviceResult(MessageCode.DEVICE_NOT_SUPPORT_OPERATION, false);
            }
            // Rolling code is switched off on the config before the config reaches GetBuffer and
            // TurnOn.
            config.RollingCode.Enable = false;
            var handle = new USBProgressHandle(this.Handle, DownloadStatus.Prepare);
            // Each step that reports progress takes the next slot out of totalProgress, counted by
            // progress.
            var totalProgress = GetProgressCount(action);
            var progress = 0;
            if (!DeviceExist)
            {
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
            }
            // The flag is acquired before the try, so a busy device returns without the finally
            // releasing a flag this call never owned.
            if (!Kernel.Setup_Download_Flag())
            {
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            }
            // From here on, every return, early or not, passes through the finally that
            // disconnects and clears the download flag.
            try
            {
                if (!Command.Connect())
                {
                    return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
                }
                Command.LED_Clean();
                var otp = GetOTP(otpId);
                // OtpId.None means no chip body could be resolved, either from the requested id or
                // from the chip id read back.
                if (otp.Id == OtpId.None)
                {
                    return CreateDeviceResult(MessageCode.COB_NOT_FOUND_OTP, false);
                }
                var support = ChipInformationService.SupportOTPDevice(this, otp);
                if (!support.Support)
                {
                    return support.NotSupportErrorMsg(otp.Id);
                }
                // A cancellation result is built with success set to true, so callers can tell it
                // apart from a device failure only by its message code.
                if (cancellationToken.IsCancellationRequested)
                {
                    return CreateOtpDeviceResult(MessageCode.CANCEL, otp, true);
                }

                IBuffer buffer = null;
                // With no bin file the buffer stays null, and Download receives null.
                if (binFile != null)
                {
                    var checkBinResult = GetBuffer(otp, binFile, config, out buffer);
                    if (!checkBinResult.Success)
                    {
                        return checkBinResult;
                    }
                }
                if (cancellationToken.IsCancellationRequested)
                {
                    return CreateOtpDeviceResult(MessageCode.CANCEL, otp, true);
                }
                // Bitwise test of the requested flags; Download runs before TurnOn whenever both
                // are set.
                if ((action & ActionType.Download) == ActionType.Download)
                {
                    handle.Status = DownloadStatus.Download;

                    // Post-increment hands this step the current slot (0 when Download runs first)
                    // and advances the counter for any later step.
                    handle.Handle = new USBRangeProgressHandler(this.Handle, progress++, totalProgress);
                    var result = Download(otp, buffer, handle);
                    if (!result.Success)
                    {
                        return result;
                    }
                }
                if (cancellationToken.IsCancellationRequested)
                {
                    return CreateOtpDeviceResult(MessageCode.CANCEL, otp, true);
                }
                if ((action & ActionType.TurnON) == ActionType.TurnON)
                {
                    // TurnOn gets no progress slot and is not preceded by a cancellation check of
                    // its own beyond the one above.
                    var result = TurnOn(otp, buffer, config, binFile);
                    if (!result.Success)
                    {
                        return result;
                    }
                }
                if ((action & ActionType.BlankCheck) == ActionType.BlankCheck)
                {
                    handle.Status = DownloadStatus.Blanking;

                    handle.Handle = new USBRangeProgressHandler(this.Handle, progress++, totalProgress);
                    var result = Blanking(otp, handle);
                    if (!result.Success)
                    {
                        return result;
                    }
                }
                if (cancellationToken.IsCancellationRequested)
                {
                    return CreateOtpDeviceResult(MessageCode.CANCEL, otp, true);
                }
                if ((action & ActionType.Program) == ActionType.Program)
                {
                    handle.Status = DownloadStatus.Program;

                    handle.Handle = new USBRangeProgressHandler(this.Handle, progress++, totalProgress);
                    var result = Program(otp, buffer, handle);
                    if (!result.Success)
                    {
                        return result;
                    }
                }
                if (cancellationToken.IsCancellationRequested)
                {
                    return CreateOtpDeviceResult(MessageCode.CANCEL, otp, true);
                }
                if ((action & ActionType.Verify) == ActionType.Verify)
                {
                    handle.Status = DownloadStatus.Verify;

                    handle.Handle = new USBRangeProgressHandler(this.Handle, progress++, totalProgress);
                    var result = Verify(otp, buffer, handle, action.HasFlag(ActionType.Program));
                    if (!result.Success)
                    {
                        return result;
                    }
                }
                if (cancellationToken.IsCancellationRequested)
                {
                    return CreateOtpDeviceResult(MessageCode.CANCEL, otp, true);
                }
                if ((action & ActionType.Protect) == ActionType.Protect)
                {
                    handle.Status = DownloadStatus.Protected;

                    handle.Handle = new USBRangeProgressHandler(this.Handle, progress++, totalProgress);
                    var result = Protected(otp, handle);
                    if (!result.Success)
                    {
                        return result;
                    }
                }
                if ((action & ActionType.RollingCode) == ActionType.RollingCode)
                {
                    var result = WriteRollingCode(otp, config);
                    if (!result.Success)
                    {
                        return result;
                    }
                }
                if ((action & ActionType.Program_RollingCode) == ActionType.Program_RollingCode)
                {
                    var result = ProgramRollingCode(otp);
                    if (!result.Success)
                    {
                        return result;
                    }
                }
                // Reached only when every requested step succeeded and no cancellation was seen.
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            finally
            {
                // The device is disconnected before the download flag is cleared.
                Command.Disconnect();
                Kernel.Cancel_Download_Flag();
            }
        }

        /// <summary>
        /// Uses the same busy and connect gating as Execute. version stays -1 on every failure
        /// path.
        /// </summary>
        public override IDeviceResult ReadFpgaVersion(out int version)
        {
            version = -1;

            if (!DeviceExist)
            {
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
            }
            if (!Kernel.Setup_Download_Flag())
            {
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            }
            try
            {
                if (!Command.Connect())
                {
                    return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
                }

                var result = Command.GetFpgaVersion();
                // An empty reply counts as failure; otherwise the first byte is taken as the
                // version.
                if (result.Length == 0)
                {
                    return CreateDeviceResult(MessageCode.FAIL, false);
                }

                version = result[0];

                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            finally
            {
                Command.Disconnect();
                Kernel.Cancel_Download_Flag();
            }
        }

        /// <summary>
        /// Always fails on this writer, with a null chip information.
        /// </summary>
        public override IDeviceResult ReadOtpChipInformation(out OtpChipInformation otpChipInfo)
        {
            otpChipInfo = null;
            return CreateDeviceResult(MessageCode.FAIL, false);
        }

        /// <summary>
        /// Needs a buffer. Before programming, it checks the configuration stored on the device
        /// against the chip and the buffer; any mismatch returns a specific message code.
        /// </summary>
        private IOTPDeviceResult Program(Otp otp, IBuffer buffer, IProgressHandler handle)
        {
            if(buffer == null)
            {
                return CreateOtpDeviceResult(MessageCode.BIN_FILE_ERROR, otp, false);
            }
            var progress = 0;
            // Ticks at once and then every 150 ms, moving progress up by one. Updates stop at 99,
            // so about 3 s of waiting shows roughly 20, and only a successful program reports 100.
            var timer = new Timer((object sender) =>
            {
                progress = (progress + 1);
                if (progress < 100)
                {
                    handle.ProgressChange(progress);
                }
            }, null, 0, 150);
            try
            {
                if (!Command.ReadConfigure(out var config))
                {
                    return CreateOtpDeviceResult(MessageCode.OTP_READ_CONFIG_FAIL, otp, false);
                }
                // Both the chip id and the revision on the device must match the resolved OTP.
                if (otp.Id != config.Chip.Id || otp.Revision != config.Chip.Revision)
                {
                    return CreateOtpDeviceResult(MessageCode.OTP_CONFIG_CHIP_NOT_MATCH, otp, false);
                }
                // The checksum check applies only to buffers that carry rolling code, and compares
                // against the checksum computed without the rolling code.
                if (buffer is IRollingCodeBuffer rollingCodeBuff &&
                    config.HardwareChecksum != rollingCodeBuff.HardwareChecksumWithoutRollingCode)
                {
                    return CreateOtpDeviceResult(MessageCode.OTP_CONFIG_CHECK_SUM_NOT_MATCH, otp, false);
                }
                if (buffer is IOtpBuffer otpBuffer)
                {
                    // A buffer with no main trim frequency uses 0 before the counter is computed
                    // and compared.
                    var mainFreq = otpBuffer.GetTrimFrequency(TrimType.Main )?.Frequency ?? 0;
                    var counter = OtpUtils.CalcTrimCounter(mainFreq);
                    if (config.TrimFreqCounter != counter)
                    {
                        return CreateOtpDeviceResult(MessageCode.OTP_CONFIG_TRIM_COUNT_NOT_MATCH, otp, false);
                    }
                }
                var result = Command.Program(otp, buffer, out var msgCode);
                if (result)
                {
                    handle.ProgressChange(progress = 100);
                }
                // The message code set by Command.Program is reported whether programming
                // succeeded or not.
                return CreateOtpDeviceResult(msgCode, otp, result);
            }
            finally
            {
                // Stops the progress timer on every exit, including the early mismatch returns.
                timer.Dispose();
            }
        }

        /// <summary>
        /// Sends the FPGA image and/or firmware in one connected session. It returns false when
        /// both are empty, when the device is busy, when the connection fails or when anything
        /// throws.
        /// </summary>
        private bool DownloadFirmware(byte[] fpga, byte[] firmware)
        {
            if ((fpga == null || fpga.Length == 0) &&
                (firmware == null || firmware.Length == 0))
            {
                return false;
            }
            if (!Kernel.Setup_Download_Flag())
            {
                return false;
            }
            try
            {
                var result = Command.Connect();
                // A 200 ms pause follows every connect attempt, successful or not.
                Thread.Sleep(200);
                if (!result)
                {
                    return result;
                }

                var handle = new USBProgressHandle(this.Handle, DownloadStatus.Download_Firmware);
                if (fpga != null && fpga.Length != 0)
                {
                    // The FPGA image fills progress 0–50, and the firmware fills 51–100.
                    result = Command.DownloadFPGA(fpga, new RangeProgressHandler(handle, 0, 50), false);
                }
                // Firmware is sent only if the FPGA step (when present) succeeded.
                if (result && firmware != null && firmware.Length != 0)
                {
                    if (fpga != null && fpga.Length != 0)
                    {
                        // An extra 500 ms pause separates the two images, but only when an FPGA
                        // image was actually sent.
                        Thread.Sleep(500);
                    }
                    result = Command.DownloadFirmware(firmware, new RangeProgressHandler(handle, 51, 100));
                }
                return result;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                Command.Disconnect();
                Kernel.Cancel_Download_Flag();
                // FirmwareVersion is re-read from the kernel after every attempt, so later
                // UpdateFirmware calls see the new version, or the old one after a failure.
                FirmwareVersion = Kernel.GetFirmwareVersion();
            }
        }
        /// <summary>
        /// Runs the private overload on a worker thread while UpgradeWindow is shown modally.
        /// ShowDialog blocks until the worker posts dialog.Close, so result is final when it is
        /// returned.
        /// </summary>
        public bool DownloadFirmware(byte[] fpga, byte[] firmware, bool isShowUI = true)
        {
            bool result = false;
            UpgradeWindow dialog = new UpgradeWindow(this, isShowUI);
            Thread thread = new Thread(() =>
            {
                try
                {
                    this.ProgressValueChanged += delegate (ProgressEventArgs e)
                    {
                        // Progress events arrive on the worker thread and are marshalled to the UI
                        // thread through the Dispatcher before updating the dialog.
                        this.Dispatcher.Invoke(new Action<ProgressEventArgs>(dialog.ChangedValue), e);
                    };
                    result = DownloadFirmware(fpga, firmware);
                }
                finally
                {
                    // Success is set and the close is posted in finally, so the dialog closes even
                    // if the download throws.
                    dialog.Success = result;
                    this.Dispatcher.BeginInvoke(new System.Action(dialog.Close));
                }
            }) { IsBackground = true, CurrentCulture = Thread.CurrentThread.CurrentCulture, CurrentUICulture = Thread.CurrentThread.CurrentUICulture };
            // The worker starts only once the window has been created, so the close it posts
            // cannot arrive before the window exists.
            dialog.SourceInitialized += delegate (object sender, EventArgs args)
            {
                thread.Start();
            };
            dialog.ShowDialog();
            return result;
        }

        /// <summary>
        /// Example: at version 55 the event is asked with true, and if it agrees the download runs
        /// because 55 &lt; 61. At version 40 the event is skipped and the download runs. At version
        /// 61 the event is asked with false, and any answer returns true without downloading.
        /// </summary>
        public override bool UpdateFirmware(bool isShowUI = true)
        {
            var updateSFirmware = FirmwareVersion < CURRENT_FIRMWARE;
            var writingTimes = true;
            if (RecallWritingTimesEvent != null &&
                FirmwareVersion >= StartSupportSerialFlashVersion)
            {
                writingTimes = RecallWritingTimesEvent.Invoke(updateSFirmware);
            }
            if (!writingTimes)
            {
                return true;
            }
            if (FirmwareVersion >= CURRENT_FIRMWARE)
            {
                return true;
            }
            return DownloadFirmware(Properties.Resources.multi_otp_writer_fpga, Properties.Resources.multi_otp_writer_firmware, isShowUI);
        }
        /// <summary>
        /// Like UpdateFirmware, but with no version comparison: the event is always told an update
        /// is wanted, and unless it declines, the bundled images are downloaded.
        /// </summary>
        public override bool ManualUpdateFirmware(bool isShowUI = true)
        {
            var writingTimes = true;
            if (RecallWritingTimesEvent != null &&
                FirmwareVersion >= StartSupportSerialFlashVersion)
            {
                writingTimes = RecallWritingTimesEvent.Invoke(true);
            }
            if (!writingTimes)
            {
                return true;
            }
            return DownloadFirmware(Properties.Resources.multi_otp_writer_fpga, Properties.Resources.multi_otp_writer_firmware, isShowUI);
        }
        #endregion

        #region Utility Method

        /// <summary>
        /// Reads the chip id from the device on every call. An explicit id returns that body from
        /// OtpManager, ignoring what was read. OtpId.None resolves the OTP from the bytes read.
        /// </summary>
        internal override Otp GetOTP(OtpId id, bool onlyLinkBody = false)
        {
            var data = Command.GetChipID();
            if (id != OtpId.None)
            {
                return OtpManager.GetBody(id);
            }
            return OtpUtils.CombineOtpId(data, null);
        }

        /// <summary>
        /// Builds the buffer through BinFileFactory and converts its outcome into an OTP device
        /// result tagged with DeviceName and the OTP.
        /// </summary>
        internal override IOTPDeviceResult GetBuffer(Otp otp, IBinFile binFile, WriterConfigData config, out IBuffer buffer, bool onlyOne = true)
        {
            var result = BinFileFactory.CreateOtpDeviceResult(BinFileFactory.GetBuffer(otp, binFile, config, out buffer), DeviceName, otp);
            return result;
        }
        #endregion
    }
}
