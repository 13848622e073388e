/*
 * Drives an OTP writer over USB: it binds a USBKernel and a CSIOTPCommand channel when the device
 * appears, then runs requested actions against a chip. Execute takes the kernel's download flag as
 * a busy lock, connects, resolves the chip, builds a buffer from the bin file, and runs Download,
 * BlankCheck, Program, Verify and Protect in that order, stopping at the first failure or
 * cancellation. Each stage gets a slice of the overall progress, and the run ends by lighting the
 * fail or OK LED. Firmware and FPGA images are pushed on a background thread behind a modal dialog
 * when the stored firmware version is below CURRENT_FIRMWARE.
 */
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.Util;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.Dialog;
using Quaneno.USBClassLibrary.Extension;
using Quaneno.USBClassLibrary.NYDevices.OTP.Command;
using Quaneno.USBClassLibrary.Progress;
using Quaneno.USBClassLibrary.Properties;
using Quaneno.USBClassLibrary.USBClassBase;
using Quaneno.USBClassLibrary.Util;
using System;
using System.Threading;
using System.Windows.Threading;

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// All device work goes through the com channel, which is only set in Initialize, run from the
    /// device-added and device-removed handlers.
    /// </summary>
    public class OTPWriter : absDeviceBase, IFpgaDevice, IOTPDevice, IDevice, IGetChip, IUpdateFirmware
    {
        /// <summary>
        /// autoUpdateFirmware is passed to the base and read back as AutoUpdateFirmware in
        /// Initialize, where it triggers a firmware check on each device arrival.
        /// </summary>
        public OTPWriter(bool autoUpdateFirmware = true) : base(OTPWriter.CLASS_ID, autoUpdateFirmware)
        {
        }

        protected override void OnDeviceAdded(USBDeviceInfo obj)
        {
            this.Initialize(obj);
            base.OnDeviceAdded(obj);
        }

        protected override void OnDeviceRemoved(USBDeviceInfo obj)
        {
            // Rebinds to the event's device info only while DeviceExist still reports true after
            // the removal.
            if (this.DeviceExist)
            {
                this.Initialize(obj);
            }
            base.OnDeviceRemoved(obj);
        }

        private void Initialize(USBDeviceInfo obj)
        {
            // The kernel is created once and afterwards only has its Info replaced, so the com
            // channel built on it stays bound to the same kernel object.
            if (kernel == null)
            {
                kernel = new USBKernel(obj);
            }
            else
            {
                kernel.Info = obj;
            }
            // The firmware version is read before any update so UpdateFirmware can decide whether
            // a download is needed.
            FirmwareVersion = kernel.GetFirmwareVersion();
            if (this.com == null)
            {
                this.com = new CSIOTPCommand(kernel);
            }
            // With auto-update on, an outdated device opens the upgrade dialog from inside the
            // device event handling.
            if (base.AutoUpdateFirmware)
                this.UpdateFirmware(true);
        }

        public static Guid CLASS_ID { get; } = new Guid(1086525582, 17359, 18414, 142, 218, 78, 185, 247, 9, 229, 156);

        /// <summary>
        /// Minimum firmware version; UpdateFirmware downloads new images only when FirmwareVersion
        /// is below this.
        /// </summary>
        public static int CURRENT_FIRMWARE => 0x238;

        public static ulong CURRENT_DRIVER => 281474976710659;

        public override string DeviceName { get; } = EnumEx.GetDescription(DeviceType.OTP_WRITER);

        public override DeviceType Type => DeviceType.OTP_WRITER;

        private CSIOTPCommand com { get; set; }

        private USBKernel kernel { get; set; }

        public bool SupportLicense { get; }

        /// <summary>
        /// 強制切換驅動
        /// </summary>
        public bool ChangeDriver(string inf)
        {
            return kernel.ChangeDriver(inf);
        }

        IDeviceResult IOTPDevice.Execute(ActionType action, OtpId otpId, string path, CancellationToken cancellationToken)
        {
            // A failed read is returned as the read's own result; otherwise the bin file feeds the
            // main Execute with a config that carries the token and no chip revision.
            var binFileData = BinFileManager.Read(path);
            if (binFileData.IsReadOk == false)
            {
                return binFileData.CreateDeviceResult(DeviceName);
            }
            return Execute(action, otpId, binFileData.BinFile, new WriterConfigData(binFileData.BinFile, cancellationToken), ChipRevision.NONE);
        }

        public IDeviceResult Execute(ActionType action, OtpId otpId, IBinFile binFile, WriterConfigData? config, ChipRevision chipRevision = ChipRevision.NONE)
        {
            // Without a config the token is CancellationToken.None, so none of the cancellation
            // checks can fire.
            CancellationToken token = ((ICancelConfigData)config)?.Token ?? CancellationToken.None;
            var progHandle = new USBProgressHandle(Handle, DownloadStatus.Prepare);
            // progCount is the number of selected stages; each stage takes the next slot index, so
            // for Download|Program|Verify the stages get slots 0, 1 and 2 out of 3.
            int progCount = GetProgressCount(action);
            int currentProgress = 0;
            // A null bin file is rejected here only when the action holds all of Download, Program
            // and Verify.
            if (binFile == null
                && (action & ActionType.Download) == ActionType.Download
                && (action & ActionType.Program) == ActionType.Program
                && (action & ActionType.Verify) == ActionType.Verify)
            {
                return CreateDeviceResult(MessageCode.BIN_FILE_ERROR, false);
            }
            if (this.DeviceExist == false)
            {
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
            }
            // The download flag acts as a busy lock shared with GetChip and firmware download;
            // while another operation holds it, nothing is sent to the device.
            if (this.kernel.Setup_Download_Flag() == false)
            {
                return this.CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            }
            // Everything after taking the flag runs inside try so the finally disconnects and
            // releases the flag, including on early returns.
            try
            {
                if (this.com.Connect() == false)
                {
                    return this.CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
                }
                com.LED_Clean();
                // An unidentified chip fails the whole action before any support or protection
                // check.
                Otp otp = GetOTP(otpId);
                if (otp.Id == OtpId.NONE)
                {
                    com.LED_Fail();
                    return CreateDeviceResult(MessageCode.COB_NOT_FOUND_OTP, false);
                }
                var checkResult = ChipInformationService.SupportOTPDevice(this, otp);
                if (checkResult.Support == false)
                {
                    com.LED_Fail();
                    return checkResult.NotSupportErrorMsg(otp.Id);
                }
                // A chip that reports IsProtected is refused before any buffer is built.
                if (otp.IsProtected)
                {
                    com.LED_Fail();
                    return CreateDeviceResult(MessageCode.COB_HAVE_BE_PROTECTED_OTP, false);
                }
                // Cancellation is checked between every stage; Cancel lights the fail LED and
                // returns CANCEL.
                if (token.IsCancellationRequested)
                {
                    return Cancel(otp);
                }
                IBuffer buffer = null;
                // A buffer is built only when a stage that needs data is selected; BlankCheck and
                // Protect alone leave it null.
                if ((action & ActionType.Download) == ActionType.Download
                    || (action & ActionType.Verify) == ActionType.Verify
                    || (action & ActionType.Program) == ActionType.Program)
                {
                    var res = GetBuffer(otp, binFile, config, out buffer);
                    if (!res.Success)
                    {
                        com.LED_Fail();
                        return res;
                    }
                }
                if (token.IsCancellationRequested)
                {
                    return Cancel(otp);
                }
                // Stages run in this fixed order whatever the flag combination: Download,
                // BlankCheck, Program, Verify, Protect.
                if ((action & ActionType.Download) == ActionType.Download)
                {
                    progHandle.Status = DownloadStatus.Download;
                    progHandle.Handle = new USBRangeProgressHandler(Handle, currentProgress++, progCount);
                    var res = this.Download(otp, buffer, config, progHandle);
                    if (!res.Success)
                    {
                        com.LED_Fail();
                        return res;
                    }
                }
                if (token.IsCancellationRequested)
                {
                    return Cancel(otp);
                }
                if ((action & ActionType.BlankCheck) == ActionType.BlankCheck)
                {
                    progHandle.Status = DownloadStatus.Blanking;
                    progHandle.Handle = new USBRangeProgressHandler(Handle, currentProgress++, progCount);
                    var res = this.Blanking(otp, progHandle);
                    if (!res.Success)
                    {
                        com.LED_Fail();
                        return res;
                    }
                }
                if (token.IsCancellationRequested)
                {
                    return Cancel(otp);
                }
                if ((action & ActionType.Program) == ActionType.Program)
                {
                    progHandle.Status = DownloadStatus.Program;
                    progHandle.Handle = new USBRangeProgressHandler(Handle, currentProgress++, progCount);
                    var res = this.Program(otp, buffer, progHandle);
                    if (!res.Success)
                    {
                        com.LED_Fail();
                        return res;
                    }
                }
                if (token.IsCancellationRequested)
                {
                    return Cancel(otp);
                }
                if ((action & ActionType.Verify) == ActionType.Verify)
                {
                    progHandle.Status = DownloadStatus.Verify;
                    progHandle.Handle = new USBRangeProgressHandler(Handle, currentProgress++, progCount);
                    var res = this.Verify(otp, buffer, progHandle);
                    if (!res.Success)
                    {
                        com.LED_Fail();
                        return res;
                    }
                }
                if (token.IsCancellationRequested)
                {
                    return Cancel(otp);
                }
                if ((action & ActionType.Protect) == ActionType.Protect)
                {
                    progHandle.Status = DownloadStatus.Protected;
                    progHandle.Handle = new USBRangeProgressHandler(Handle, currentProgress++, progCount);
                    var res = this.Protected(otp, progHandle);
                    if (!res.Success)
                    {
                        com.LED_Fail();
                        return res;
                    }
                }
                // The OK LED is lit only after every selected stage succeeded.
                com.LED_OK();
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            finally
            {
                com.Disconnect();
                kernel.Cancel_Download_Flag();
            }
        }

        public IDeviceResult ReadFpgaVersion(out int version)
        {
            version = 0;
            return CreateDeviceResult(MessageCode.FAIL, false);
        }

        /// <summary>
        /// Identifies the chip in the socket under the same busy-flag and connect handling as
        /// Execute; otp is null on early failures, and when no chip is found it may still hold the
        /// unidentified result.
        /// </summary>
        public IDeviceResult GetChip(out Otp otp)
        {
            otp = null;
            if (this.DeviceExist == false)
            {
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
            }
            if (this.kernel.Setup_Download_Flag() == false)
            {
                return this.CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            }
            try
            {
                if (this.com.Connect() == false)
                {
                    return this.CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
                }
                otp = GetOTP(OtpId.NONE);
                if (otp == null || otp.Id == OtpId.NONE)
                {
                    return CreateDeviceResult(MessageCode.COB_NOT_FOUND_OTP, false);
                }
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            finally
            {
                com.Disconnect();
                kernel.Cancel_Download_Flag();
            }
        }

        public byte[] GetChipID()
        {
            return new byte[0];
        }

        /// <summary>
        /// Reports CANCEL with the success flag set to true, after lighting the fail LED.
        /// </summary>
        private IOTPDeviceResult Cancel(Otp otp)
        {
            com.LED_Fail();
            return CreateOtpDeviceResult(MessageCode.CANCEL, otp, true);
        }

        private IOTPDeviceResult Program(Otp otp, IBuffer buffer, IProgressHandler handle)
        {
            int progress = 0;
            // A timer ticking every 150 ms simulates progress while the blocking device calls run,
            // adding 1 per tick up to 99, so it reaches 99 after roughly 15 s and stays there.
            Timer timer = new Timer(o =>
            {
                if (++progress < 100)
                    handle.ProgressChange(progress);
            }, null, 0, 150);

            try
            {
                // The device's stored config must match the chip id and revision before trimming
                // and programming.
                if (com.ReadConfig(otp, out OtpDeviceUploadConfigData uploadConfig) == false)
                {
                    return CreateOtpDeviceResult(MessageCode.OTP_READ_CONFIG_FAIL, otp, false);
                }
                if (otp.Id != uploadConfig.Chip.Id || otp.Revision != uploadConfig.Chip.Revision)
                {
                    return CreateOtpDeviceResult(MessageCode.OTP_CONFIG_CHIP_NOT_MATCH, otp, false);
                }
                // For OTP buffers the stored hardware checksum and trim counter must equal those
                // derived from the buffer; a missing OSCINT trim entry is compared as frequency
                // 0.0.
                if (buffer is IOtpBuffer otpBuffer)
                {
                    if (uploadConfig.HardwareChecksum != otpBuffer.HardwareChecksum)
                        return CreateOtpDeviceResult(MessageCode.OTP_CONFIG_CHECK_SUM_NOT_MATCH, otp, false);
                    if (uploadConfig.TrimFreqCounter != (otpBuffer.GetTrimFrequency(TrimType.OSCINT)?.Frequency ?? 0.0).CalcTrimCounter())
                        return CreateOtpDeviceResult(MessageCode.OTP_CONFIG_TRIM_COUNT_NOT_MATCH, otp, false);
                }
                int trimTarget;
                int regAES;
                // NY3, NY3P, NY37 and NY2 use Trim_NY3; every other family uses Trim_NY45. Both
                // produce the trim target and AES register value that Program needs.
                if (otp.Family == ChipFamily.NY3 || otp.Family == ChipFamily.NY3P || otp.Family == ChipFamily.NY37 || otp.Family == ChipFamily.NY2)
                {
                    if (!com.Trim_NY3(otp, buffer, false, out trimTarget, out regAES))
                    {
                        return CreateOtpDeviceResult(MessageCode.OTP_TRIM_FAIL, otp, false);
                    }
                }
                else
                {
                    if (!com.Trim_NY45(otp, buffer, false, out trimTarget, out regAES))
                    {
                        return CreateOtpDeviceResult(MessageCode.OTP_TRIM_FAIL, otp, false);
                    }
                }
                // On failure the message code chosen by the command layer is returned as is.
                if (!com.Program(otp, buffer, regAES, trimTarget, out MessageCode msg))
                {
                    return CreateOtpDeviceResult(msg, otp, false);
                }
                // Setting progress to 100 also stops the timer callback from reporting, since
                // ++progress can no longer stay below 100.
                handle.ProgressChange(progress = 100);
                return CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
            }
            finally
            {
                timer.Dispose();
            }
        }

        private IOTPDeviceResult Verify(Otp otp, IBuffer buffer, IProgressHandler handle)
        {
            int progress = 0;
            // Same simulated progress as Program, ticking every 100 ms.
            Timer timer = new Timer(o =>
            {
                if (++progress < 100)
                    handle.ProgressChange(progress);
            }, null, 0, 100);

            try
            {
                // Chips supporting VerifyHardware are checked by the device; the rest fall back to
                // Verify_Firmware.
                if (otp.Supports(OtpFunction.VerifyHardware))
                {
                    if (!com.Verify_Hardware(otp, buffer))
                    {
                        return CreateOtpDeviceResult(MessageCode.VERIFY_ERROR, otp, false);
                    }
                }
                else
                {
                    if (!com.Verify_Firmware(otp, buffer))
                    {
                        return CreateOtpDeviceResult(MessageCode.VERIFY_ERROR, otp, false);
                    }
                }

                handle.ProgressChange(progress = 100);
                return CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
            }
            finally
            {
                timer.Dispose();
            }
        }

        private IOTPDeviceResult Protected(Otp otp, IProgressHandler handle)
        {
            // Progress jumps 0, 10, 100: success needs both the protect command and a fresh chip
            // read that reports IsProtected.
            handle.ProgressChange(0);
            if (com.Protected(otp))
            {
                handle.ProgressChange(10);
                // Re-reads the chip from the device so the result reflects the state the chip
                // reports after the command.
                if (this.GetOTP(OtpId.NONE).IsProtected)
                {
                    handle.ProgressChange(100);
                    return this.CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
                }
            }
            return CreateOtpDeviceResult(MessageCode.OTP_PROTECTED_FAIL, otp, false);
        }

        private IOTPDeviceResult Blanking(Otp otp, IProgressHandler handle)
        {
            int progress = 0;
            Timer timer = new Timer(o =>
            {
                if (++progress < 100)
                    handle.ProgressChange(progress);
            }, null, 0, 100);

            try
            {
                // Returned inside try so the timer is still disposed on this early exit.
                if (otp.Id == OtpId.NONE)
                {
                    return CreateOtpDeviceResult(MessageCode.COB_NOT_FOUND_OTP, otp, false);
                }
                // Chips supporting BlankCheck are blank-checked by the device; others go through
                // Blanking_Firmware.
                if (otp.Supports(OtpFunction.BlankCheck))
                {
                    if (!com.Blanking_Hardware(otp))
                    {
                        return CreateOtpDeviceResult(MessageCode.OTP_BLANKING_FAIL, otp, false);
                    }
                }
                else
                {
                    if (!com.Blanking_Firmware(otp))
                    {
                        return CreateOtpDeviceResult(MessageCode.OTP_BLANKING_FAIL, otp, false);
                    }
                }

                handle.ProgressChange(progress = 100);
                return CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
            }
            finally
            {
                timer.Dispose();
            }
        }

        private IOTPDeviceResult Download(Otp otp, IBuffer buffer, WriterConfigData configData, IProgressHandler handle)
        {
            // A null or empty buffer fails before any erase, so the chip is left untouched.
            if (buffer == null || buffer.Length <= 0)
            {
                return CreateOtpDeviceResult(MessageCode.BIN_FILE_ERROR, otp, false);
            }
            // Copies the buffer into a plain array byte by byte for the erase, write and verify
            // commands.
            byte[] bytes = new byte[buffer.Length];
            for (int index = 0; index < buffer.Length; index++)
            {
                bytes[index] = buffer[index];
            }
            // Progress is split 0–33 erase, 34–66 write, 67–98 verify; ProgramConfig runs after
            // verify and then 100 is reported.
            IProgressHandler eraseProgress = new RangeProgressHandler(handle, 0, 33);
            if (!com.Erase(otp, bytes.Length, eraseProgress))
            {
                return CreateOtpDeviceResult(MessageCode.ERASE_FAIL, otp, false);
            }
            IProgressHandler writeProgress = new RangeProgressHandler(handle, 34, 66);
            if (!com.Write(otp, bytes, writeProgress))
            {
                return CreateOtpDeviceResult(MessageCode.DOWNLOAD_FAIL, otp, false);
            }
            IProgressHandler verifyProgress = new RangeProgressHandler(handle, 67, 98);
            if (!com.Verify(otp, bytes, verifyProgress))
            {
                return CreateOtpDeviceResult(MessageCode.VERIFY_ERROR, otp, false);
            }
            // ProgramConfig receives the original buffer and the writer config, not the copied
            // bytes.
            if (!com.ProgramConfig(otp, buffer, configData))
            {
                return CreateOtpDeviceResult(MessageCode.DOWNLOAD_FAIL, otp, false);
            }
            handle.ProgressChange(100);
            return CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
        }

        /// <summary>
        /// 下載燒錄器韌體
        /// </summary>
        public bool DownloadFirmware(byte[] fpga, byte[] firmware, bool isShowUI = true)
        {
            // Runs the private overload on a background thread while a modal UpgradeWindow shows
            // progress; the thread starts on SourceInitialized, once the window exists, and its
            // finally closes the dialog through the Dispatcher, which ends ShowDialog so result
            // can be returned.
            bool result = false;
            UpgradeWindow dialog = new UpgradeWindow(this, isShowUI);
            Thread thread = new Thread(() =>
            {
                try
                {
                    // Progress events arrive on the worker thread and are marshalled onto the
                    // dispatcher before updating the dialog.
                    ProgressValueChanged += (e) => Dispatcher.Invoke(new Action<ProgressEventArgs>(dialog.ChangedValue), e);
                    result = DownloadFirmware(fpga, firmware);
                }
                finally
                {
                    dialog.Success = result;
                    Dispatcher.BeginInvoke(new System.Action(dialog.Close));
                }
            })
            {
                // The worker is a background thread and copies the caller's cultures so localized
                // messages match the UI.
                IsBackground = true,
                CurrentCulture = Thread.CurrentThread.CurrentCulture,
                CurrentUICulture = Thread.CurrentThread.CurrentUICulture
            };
            dialog.SourceInitialized += (sender, args) => thread.Start();
            dialog.ShowDialog();
            return result;
        }

        private bool DownloadFirmware(byte[] fpga, byte[] firmware)
        {
            // Returns false only when both images are null or empty; either one alone is enough to
            // proceed.
            if (fpga == null || fpga.Length == 0)
                if (firmware == null || firmware.Length == 0)
                    return false;

            // If another operation holds the busy flag the download is skipped and false is
            // returned.
            if (!kernel.Setup_Download_Flag()) return false;
            try
            {
                USBProgressHandle progressHandle = new USBProgressHandle(Handle, DownloadStatus.Download_Firmware);
                progressHandle.ProgressChange(100);
                this.com.Connect();
                Thread.Sleep(200);

                bool fpGAResult = true;
                IProgressHandler handler;
                if (fpga != null && fpga.Length > 0)
                {
                    // The && chain stops at the first failing FPGA step; progress spans 0–3 erase,
                    // 4–30 program, 31–48 verify, 49–50 config.
                    fpGAResult = (com.FPGAErase(handler = progressHandle.Handle = new RangeProgressHandler(Handle, 0, 3))
                        && com.FPGAProgram(fpga, handler = progressHandle.Handle = new RangeProgressHandler(Handle, 4, 30))
                        && com.FPGAVerify(fpga, handler = progressHandle.Handle = new RangeProgressHandler(Handle, 31, 48))
                        && com.FPGAConfig(handler = progressHandle.Handle = new RangeProgressHandler(Handle, 49, 50)));
                }

                bool fwResult = fpGAResult;
                // Firmware is sent only if the FPGA part succeeded or was skipped, using 51–100 of
                // the progress, with a 500 ms pause first when an FPGA image was just written.
                if (fwResult && firmware != null && firmware.Length > 0)
                {
                    if (fpga != null && fpga.Length > 0)
                    {
                        Thread.Sleep(500);
                    }
                    fwResult = (com.DownloadFirmware(firmware, handler = progressHandle.Handle = new RangeProgressHandler(Handle, 51, 100)));
                }
                return fwResult;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                com.Disconnect();
                kernel.Cancel_Download_Flag();
                // The firmware version is re-read after releasing the device so UpdateFirmware
                // compares against the new value.
                FirmwareVersion = kernel.GetFirmwareVersion();
            }
        }

        public bool UpdateFirmware(bool isShowUI = true)
        {
            // Example: version 0x237 triggers a download, while 0x238 or higher returns true
            // without touching the device.
            if (FirmwareVersion >= CURRENT_FIRMWARE)
                return true;

            return DownloadFirmware(Properties.Resources.otp_writer_fpga, Properties.Resources.otp_writer_firmware, isShowUI);
        }

        public bool ManualUpdateFirmware(bool isShowUI = true)
        {
            // Downloads the bundled images without the version check.
            return DownloadFirmware(Properties.Resources.otp_writer_fpga, Properties.Resources.otp_writer_firmware, isShowUI);
        }

        /// <summary>
        /// OtpId.NONE means identify the chip by reading its ID over com; any other id is taken
        /// from OtpManager without a device query.
        /// </summary>
        private Otp GetOTP(OtpId id)
        {
            if (id == OtpId.NONE)
                return OtpUtils.CombineOtpId(this.com.GetChipID());
            return OtpManager.GetBody(id);
        }

        private IOTPDeviceResult GetBuffer(Otp otp, IBinFile binFile, WriterConfigData? config, out IBuffer buffer)
        {
            // Converts the factory's result into a device result tagged with this device name and
            // chip.
            return BinFileFactory.GetBuffer(otp, binFile, config, out buffer).CreateOtpDeviceResult(DeviceName, otp);
        }

        /// <summary>
        /// Counts one per selected stage, giving the denominator for each stage's progress slot in
        /// Execute.
        /// </summary>
        private int GetProgressCount(ActionType action)
        {
            int ret = 0;
            if ((action & ActionType.Download) == ActionType.Download)
                ret += 1;
            if ((action & ActionType.BlankCheck) == ActionType.BlankCheck)
                ret += 1;
            if ((action & ActionType.Program) == ActionType.Program)
                ret += 1;
            if ((action & ActionType.Protect) == ActionType.Protect)
                ret += 1;
            if ((action & ActionType.Verify) == ActionType.Verify)
                ret += 1;
            return ret;
        }

    }
}
