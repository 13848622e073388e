/*
 * Drives USB OTP writers that take a complete job and then run it themselves. A bin file becomes
 * an image buffer; the image, an option table and a program-info block are downloaded, and one
 * StartOperation command has the writer do the chip and external memory steps. Device arrival and
 * removal build or retarget the USBKernel and its command object and may push newer firmware.
 * Every operation first takes the kernel's download flag, returning DEVICE_IS_BUSY when it cannot,
 * and releases it in finally. Subclasses supply the firmware image, the option-table and
 * program-info layouts, trim conversion and the chip checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.Dialog;
using Quaneno.USBClassLibrary.NYDevices.OTP.Command;
using Quaneno.USBClassLibrary.Progress;
using Quaneno.USBClassLibrary.USBClassBase;
using Quaneno.USBClassLibrary.Util;

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// The writers that take a whole run at once: the image, the option table and the program info
    /// are downloaded to the writer, which then runs the chip and external memory steps itself.
    /// Each writer supplies its firmware, its config layouts and its checks.
    /// </summary>
    public abstract partial class SmartWriterBase : absDeviceBase, IOTPDevice, IGetChip, IUpdateFirmware, IReadOtpDevice,
        IEraseWriterConfig, IWritingTimeDevice, IUpdateFirmwareVersion
    {
        /// <summary>
        /// Where the software's own data starts in the program info.
        /// </summary>
        internal static int SwUseStartAddress => 0x00008000;

        /// <summary>
        /// The checksum written for an image that is not downloaded.
        /// </summary>
        internal static int InvalidChecksum => 0x5AA57887;

        /// <summary>
        /// Initialize reads AutoUpdateFirmware on every arrival to decide whether FirmwareData is
        /// pushed to the writer.
        /// </summary>
        protected SmartWriterBase(Guid classId, IWritingTimeAction writingTimeAction, bool autoUpdateFirmware = true)
            : base(classId, autoUpdateFirmware)
        {
            this.WritingTimeAction = writingTimeAction;
        }

        /// <summary>
        /// Raised by RecallWritingTimes; with several subscribers only the last handler's return
        /// value is used, as with any multicast delegate.
        /// </summary>
        public event RecallWritingTimesEventHandle RecallWritingTimesEvent;

        public IWritingTimeAction WritingTimeAction { get; }

        /// <summary>
        /// The name the writer is shown with.
        /// </summary>
        public string Name { get; protected set; }

        public bool SupportLicense { get; } = true;

        internal USBKernel Kernel { get; private set; }

        /// <summary>
        /// CreateCommand fills this only when it is null, so a command assigned earlier is kept
        /// across arrivals.
        /// </summary>
        internal SmartWriterVerACommand Command { get; set; }

        /// <summary>
        /// UpdateFirmware downloads FirmwareData only when the version read from the writer is
        /// lower than this value.
        /// </summary>
        internal abstract int CurrentFirmwareVersion { get; }

        internal abstract byte[] FirmwareData { get; }

        protected abstract ExternalMemoryType SupportExternalMemoryType { get; }

        internal virtual bool SupportVddCheck { get; } = true;

        /// <summary>
        /// When true, CheckChipStatus rejects a chip whose CP pass bit is clear before it checks
        /// whether a chip is present.
        /// </summary>
        internal virtual bool SupportCheckCpPassBit { get; } = false;

        internal virtual void CreateCommand()
        {
            if (this.Command == null)
            {
                this.Command = new SmartWriterVerACommand(this.Kernel);
            }
        }

        internal abstract bool CheckDownloadInformation(Otp otp);

        public abstract IDeviceResult ReadOtpChipInformation(out OtpChipInformation otpChipInfo);

        internal abstract int ConvertTrimVdd(Otp otp, VoltageType voltage);

        internal abstract byte[] GenerateOptionTableData(IBinFile binFile, Otp otp, OptionTableResult optionTableResult, WriterConfigData config, bool mixedBodyMode);

        internal abstract bool GenerateProgramConfig(CommonWriterDownloadConfig downloadConfig, out byte[] configDataBytes, bool mixedBodyMode, bool clearChecksum = false, bool ispMode = false);

        /// <summary>
        /// Initialize runs before the base handling, so the kernel, firmware version and command
        /// are ready when it runs.
        /// </summary>
        protected override void OnDeviceAdded(USBDeviceInfo obj)
        {
            this.Initialize(obj);
            base.OnDeviceAdded(obj);
        }

        /// <summary>
        /// Initialize reruns only when DeviceExist is still true after the removal, pointing the
        /// kernel at obj, rereading its version and possibly updating firmware again.
        /// </summary>
        protected override void OnDeviceRemoved(USBDeviceInfo obj)
        {
            if (this.DeviceExist)
            {
                this.Initialize(obj);
            }
            base.OnDeviceRemoved(obj);
        }

        /// <summary>
        /// The kernel is created once and afterwards only retargeted through Info, so a command
        /// built on it keeps the same kernel object; the version is read before CreateCommand and
        /// any update, because UpdateFirmware compares against it.
        /// </summary>
        private void Initialize(USBDeviceInfo obj)
        {
            if (this.Kernel == null)
            {
                this.Kernel = new USBKernel(obj);
            }
            else
            {
                this.Kernel.Info = obj;
            }
            this.FirmwareVersion = this.Kernel.GetFirmwareVersion();
            this.CreateCommand();
            if (this.AutoUpdateFirmware)
            {
                this.UpdateFirmware();
            }
        }

        #region firmware

        public void UpdateFirmwareVersion()
        {
            if (this.Kernel != null)
            {
                this.FirmwareVersion = this.Kernel.GetFirmwareVersion();
            }
        }

        public bool CheckFirmwareUpdate()
        {
            // Example: the writer reports 5 and CurrentFirmwareVersion is 7, so an update is
            // needed; without a device this is false whatever the versions.
            return this.DeviceExist && this.FirmwareVersion < this.CurrentFirmwareVersion;
        }

        public virtual bool UpdateFirmware(bool isShowUI = true)
        {
            // True without any transfer when no update is needed; otherwise the result of the
            // download.
            return !this.CheckFirmwareUpdate() || this.DownloadFirmware(this.FirmwareData, isShowUI);
        }

        public virtual bool ManualUpdateFirmware(bool isShowUI = true)
        {
            return this.DownloadFirmware(this.FirmwareData, isShowUI);
        }

        /// <summary>
        /// Asks the listeners whether the writing times may be given back before the firmware is
        /// changed; true when nobody listens.
        /// </summary>
        internal bool RecallWritingTimes()
        {
            // Listeners get true as the argument; with no subscriber the null-conditional gives
            // null and ?? turns it into true.
            return this.RecallWritingTimesEvent?.Invoke(true) ?? true;
        }

        /// <summary>
        /// Sends the firmware image and has the writer take it, while the upgrade window shows the
        /// progress. With waitRestart the writer is given restartDelay milliseconds to start on
        /// the new firmware before its version is read again.
        /// </summary>
        internal bool DownloadFirmware(byte[] firmware, bool isShowUI = true, bool waitRestart = false, int restartDelay = 0)
        {
            // If any check fails nothing is sent and no window opens; Kernel is reached only when
            // Command is set, and Initialize sets the kernel before the command.
            if (firmware == null || firmware.Length == 0 || this.Command == null || !this.Kernel.Setup_Download_Flag())
            {
                return false;
            }
            var result = false;
            try
            {
                var dialog = new UpgradeWindow(this, isShowUI);
                // The transfer runs on a worker thread while ShowDialog blocks this one; result is
                // written by the worker and read here only after the dialog has closed.
                var thread = new Thread(() =>
                {
                    try
                    {
                        // Progress events raised on the worker are marshalled to the dialog
                        // through the Dispatcher, because the window may only be touched on its
                        // own thread.
                        this.ProgressValueChanged += e => { this.Dispatcher.Invoke(new Action<ProgressEventArgs>(dialog.ChangedValue), e); };
                        var handle = new USBProgressHandle(this.Handle, DownloadStatus.Download_Firmware);
                        // The image transfer fills 0 to 99 of the bar, FirmwareUpdate runs only
                        // after a successful transfer, and 100 is reported only when both succeed.
                        result = this.Command.DownloadSysBackupFile(firmware, new RangeProgressHandler(handle, 0, 99))
                            && this.Command.FirmwareUpdate();
                        if (result)
                        {
                            handle.ProgressChange(100);
                        }
                    }
                    catch (Exception)
                    {
                        result = false;
                    }
                    finally
                    {
                        // Success is set before Close is queued, so the window knows the outcome
                        // when it closes; BeginInvoke lets the worker finish without waiting for
                        // the UI thread.
                        dialog.Success = result;
                        this.Dispatcher.BeginInvoke(new System.Action(dialog.Close));
                    }
                })
                {
                    // A background thread does not keep the process alive, and copying both
                    // cultures makes culture-dependent formatting on the worker match the
                    // caller's.
                    IsBackground = true,
                    CurrentCulture = Thread.CurrentThread.CurrentCulture,
                    CurrentUICulture = Thread.CurrentThread.CurrentUICulture
                };
                // The worker starts only after the window has its handle, so no progress reaches
                // the dialog before it exists.
                dialog.SourceInitialized += (sender, args) => thread.Start();
                dialog.ShowDialog();
            }
            finally
            {
                // The flag is released even when creating or showing the dialog throws.
                this.Kernel.Cancel_Download_Flag();
            }
            if (result && waitRestart)
            {
                // restartDelay is in milliseconds; after a failed download, or when waitRestart is
                // false, the version is reread at once.
                Thread.Sleep(restartDelay);
            }
            // The version is reread on every path, so CheckFirmwareUpdate reflects what the writer
            // runs now.
            this.UpdateFirmwareVersion();
            return result;
        }

        #endregion

        #region chip

        /// <summary>
        /// The chip in the socket for NA (or an unknown id), else the body of the given id.
        /// </summary>
        internal GetChipResult GetOtp(OtpId id)
        {
            // A concrete id gives its body without touching the writer and is reported as passing
            // every check; NA, Unknown and Auto read the chip in the socket instead.
            if (id != OtpId.NA && id != OtpId.Unknown && id != OtpId.Auto)
            {
                return new GetChipResult(true, true, OtpManager.GetBody(id), true);
            }
            var chipId = this.Command.ReadChipId();
            var otp = OtpUtils.CombineOtpId(chipId);
            // The first argument comes from the CP pass bit of the read id, and the last is true
            // only when the id combines to a known chip.
            return new GetChipResult(OtpUtils.CheckCpPassBitChip(chipId), true, otp, otp.Id != OtpId.Unknown);
        }

        internal IDeviceResult CheckChipStatus(GetChipResult result)
        {
            // The CP pass bit is tested before presence, so a chip that fails both reports
            // CP_FAIL_DIE.
            if (this.SupportCheckCpPassBit && !result.CpPass)
            {
                return this.CreateDeviceResult(MessageCode.CP_FAIL_DIE, false);
            }
            if (!result.ChipInserted)
            {
                return this.CreateDeviceResult(MessageCode.COB_NOT_FOUND_OTP, false);
            }
            return this.CreateDeviceResult(MessageCode.SUCCESS, true);
        }

        /// <summary>
        /// Always reads the socket whatever the caller expects, and otp is set even when the
        /// returned status is a failure.
        /// </summary>
        public IDeviceResult GetChip(out Otp otp)
        {
            otp = null;
            if (!this.DeviceExist || this.Command == null)
            {
                return this.CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
            }
            if (!this.Kernel.Setup_Download_Flag())
            {
                return this.CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            }
            try
            {
                var result = this.GetOtp(OtpId.NA);
                otp = result.Otp;
                return this.CheckChipStatus(result);
            }
            finally
            {
                this.Kernel.Cancel_Download_Flag();
            }
        }

        public byte[] GetChipID()
        {
            // Without a device or command an empty array is returned and the writer is not read.
            return this.DeviceExist && this.Command != null ? this.Command.ReadChipId() : new byte[0];
        }

        /// <summary>
        /// The id of the writer, -1 when it cannot be read.
        /// </summary>
        internal int GetDeviceID()
        {
            // Item1 is taken as the read's success and Item2 as the id; a null command or a failed
            // read gives -1.
            var id = this.Command?.ReadWriterDeviceId();
            return id != null && id.Item1 ? id.Item2 : -1;
        }

        #endregion

        #region execute

        /// <summary>
        /// A bin file that cannot be read is reported through BinFileFactory before the writer is
        /// touched; the config is built from the same file with the action and the cancellation
        /// token.
        /// </summary>
        IDeviceResult IOTPDevice.Execute(ActionType action, OtpId otpId, string path, CancellationToken cancellationToken)
        {
            var binFileResult = BinFileManager.Read(path);
            if (!binFileResult.IsReadOk)
            {
                return BinFileFactory.CreateDeviceResult(binFileResult, this.DeviceName);
            }
            return this.Execute(action, otpId, binFileResult.BinFile,
                new WriterConfigData(binFileResult.BinFile, cancellationToken) { DeviceAction = new DeviceAction(action) });
        }

        public IDeviceResult Execute(ActionType action, OtpId otpId, IBinFile binFile, WriterConfigData config, ChipRevision chipRevision = ChipRevision.Auto)
        {
            // The public path never checks the socket chip and reports progress to the device's
            // own Handle.
            return this.WriterExecute(action, otpId, binFile, config, false, this.Handle, chipRevision);
        }

        /// <summary>
        /// Checks the writer and the chip, makes the buffers from the bin file, then runs download,
        /// turn on and the operation the writer does itself, each in its part of the progress
        /// reported to progress. With checkSocketChip the chip in the socket must be the chip of
        /// otpId.
        /// </summary>
        internal IDeviceResult WriterExecute(ActionType action, OtpId otpId, IBinFile binFile, WriterConfigData config,
            bool checkSocketChip, IProgressHandler progress, ChipRevision chipRevision)
        {
            if (!this.DeviceExist || this.Command == null)
            {
                return this.CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
            }
            if (!this.Kernel.Setup_Download_Flag())
            {
                return this.CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            }
            try
            {
                // A null config means no cancellation; the token is checked only once, after
                // TurnOn, so it cannot interrupt a download that is already running.
                var token = config?.Token ?? CancellationToken.None;
                var progressHandle = new USBProgressHandle(progress, DownloadStatus.Prepare);
                var totalProgress = this.GetProgressCount(action);
                var index = 0;

                // For a concrete otpId GetOtp does not read the socket, so checkSocketChip is the
                // only check that the inserted chip matches it.
                var chipResult = this.GetOtp(otpId);
                var status = this.CheckChipStatus(chipResult);
                if (!status.Success)
                {
                    return status;
                }
                var otp = chipResult.Otp;
                if (checkSocketChip)
                {
                    var socket = this.GetOtp(OtpId.NA);
                    if (socket.Otp.Id != otp.Id)
                    {
                        return this.CreateDeviceResult(MessageCode.SELECT_IC_NOT_MATCH, false);
                    }
                }
                // A chosen revision swaps in the body of that revision for the same id; Auto and
                // Unknown keep the body from GetOtp.
                if (chipRevision != ChipRevision.Auto && chipRevision != ChipRevision.Unknown)
                {
                    otp = OtpManager.GetBody(otp.Id, chipRevision);
                }

                var support = ChipInformationService.SupportOTPDevice(this, otp);
                if (!support.Support)
                {
                    return support.NotSupportErrorMsg(otp.Id);
                }
                if (!this.CheckDownloadInformation(otp))
                {
                    return this.CreateDeviceResult(MessageCode.OTP_CONFIG_CHIP_NOT_MATCH, false);
                }

                // Without a bin file the buffer and optionTableResult stay null, so Download fails
                // with BIN_FILE_ERROR and TurnOn with DOWNLOAD_FAIL when their flags are set.
                OptionTableResult optionTableResult = null;
                IBuffer buffer = null;
                IDeviceResult result = this.CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
                if (binFile != null)
                {
                    optionTableResult = ChipOptionTableManager.GetChipOptionTable(otp, binFile, config, false);
                    result = this.GetOtpBuffer(otp, binFile, config, optionTableResult, out buffer);
                    if (!result.Success)
                    {
                        return result;
                    }
                }

                if (action.HasFlag(ActionType.Download))
                {
                    progressHandle.Status = DownloadStatus.Download;
                    // Example: Download|Program|Verify counts 3 parts; the download gets index 0
                    // and the writer's operation index 1.
                    progressHandle.Handle = new USBRangeProgressHandler(progress, index++, totalProgress);
                    result = this.Download(otp, buffer, progressHandle);
                    if (!result.Success)
                    {
                        return result;
                    }
                }

                if (action.HasFlag(ActionType.TurnON))
                {
                    // TurnOn reports no progress of its own and is always called here without
                    // mixed body mode, checksum clearing or ISP mode.
                    result = this.TurnOn(otp, binFile, buffer, config, optionTableResult, false, false, false);
                    if (!result.Success)
                    {
                        return result;
                    }
                }

                if (token.IsCancellationRequested)
                {
                    return this.CreateOtpDeviceResult(MessageCode.CANCEL, otp, false);
                }

                if (OtpUtils.SupportOtpAction(action) || OtpUtils.SupportExternalMemoryAction(action))
                {
                    progressHandle.Status = DownloadStatus.Write;
                    progressHandle.Handle = new USBRangeProgressHandler(progress, index++, totalProgress);
                    // Runs when any chip or external memory step is requested; on success the
                    // result from the earlier steps is returned, not this one.
                    var operation = this.StartOperation(binFile, config, otp, action, progressHandle);
                    if (!operation.Success)
                    {
                        return operation;
                    }
                }
                return result;
            }
            finally
            {
                // The flag is released on every return and on exceptions, so a failed run does not
                // leave the writer busy.
                this.Kernel.Cancel_Download_Flag();
            }
        }

        /// <summary>
        /// One progress part for each step of the action.
        /// </summary>
        internal int GetProgressCount(ActionType action)
        {
            var steps = new[]
            {
                ActionType.Download, ActionType.BlankCheck, ActionType.Program, ActionType.Protect, ActionType.Verify,
                ActionType.External_Download, ActionType.External_BlankCheck, ActionType.External_Erase,
                ActionType.External_Program, ActionType.External_Verify,
            };
            // Each flagged step counts once and Max keeps at least one part. Example:
            // Download|Program|Verify gives 3, and TurnON alone, which is not in the list, gives
            // 1.
            return Math.Max(1, steps.Count(step => action.HasFlag(step)));
        }

        internal IOTPDeviceResult GetOtpBuffer(Otp otp, IBinFile binFile, WriterConfigData config, OptionTableResult optionTableResult, out IBuffer buffer)
        {
            // The mask options are applied only when the buffer was built and the option table
            // succeeded; the returned result still reflects the buffer read.
            var result = BinFileFactory.GetBuffer(otp, binFile, config, out buffer);
            if (result.Ok && optionTableResult != null && optionTableResult.Success)
            {
                buffer = optionTableResult.ChangeOtpBufferMaskOption(buffer);
            }
            return BinFileFactory.CreateOtpDeviceResult(result, this.DeviceName, otp);
        }

        internal IOTPDeviceResult Download(Otp otp, IBuffer buffer, IProgressHandler handle)
        {
            if (buffer == null)
            {
                return this.CreateOtpDeviceResult(MessageCode.BIN_FILE_ERROR, otp, false);
            }
            // The transfer fills 0 to 90 of this step's part, and 100 is reported only after it
            // succeeds.
            if (!this.Command.DownloadOtpBinFile(buffer.ToArray(), new RangeProgressHandler(handle, 0, 90)))
            {
                return this.CreateOtpDeviceResult(MessageCode.DOWNLOAD_FAIL, otp, false);
            }
            handle.ProgressChange(100);
            return this.CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
        }

        /// <summary>
        /// Sends the option table and the program info, waits for the writer to take them and sets
        /// what the run does.
        /// </summary>
        internal IOTPDeviceResult TurnOn(Otp otp, IBinFile binFile, IBuffer buffer, WriterConfigData config, OptionTableResult optionTableResult,
            bool mixedBodyMode, bool clearChecksum, bool ispMode)
        {
            // All three come from a bin file, so TurnON without a bin file always fails here.
            if (buffer == null || config == null || optionTableResult == null)
            {
                return this.CreateOtpDeviceResult(MessageCode.DOWNLOAD_FAIL, otp, false);
            }
            var downloadConfig = new CommonWriterDownloadConfig(otp, binFile, config) { Buffer = buffer };
            var optionFileBytes = this.GenerateOptionTableData(binFile, otp, optionTableResult, config, mixedBodyMode);
            // The order is needed: option table, then program info, then CheckAllFinish to wait
            // until the writer has taken both, and only then the operation mode; the first failure
            // stops the chain with DOWNLOAD_FAIL.
            if (!this.Command.DownloadOptionFile(optionFileBytes)
                || !(this.GenerateProgramConfig(downloadConfig, out var programInfoBytes, mixedBodyMode, clearChecksum, ispMode)
                     && this.Command.DownloadProgramInfo(programInfoBytes))
                || !this.Command.CheckAllFinish()
                || !this.Command.SetOperationMode(config.DeviceAction, BinFileUtility.HasSPIFlashPackBinFile(binFile), false))
            {
                return this.CreateOtpDeviceResult(MessageCode.DOWNLOAD_FAIL, otp, false);
            }
            return this.CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
        }

        /// <summary>
        /// Has the writer run the chip and external memory steps; the progress moves on every
        /// 100 ms and reaches 100 only when the writer reports success.
        /// </summary>
        internal IOTPDeviceResult StartOperation(IBinFile binFile, WriterConfigData config, Otp otp, ActionType action, IProgressHandler handle)
        {
            // An already protected chip is refused before the writer starts, but only when a chip
            // step is requested.
            if (OtpUtils.SupportOtpAction(action) && OtpUtils.OtpIsProtect(action, otp, config))
            {
                return this.CreateOtpDeviceResult(MessageCode.COB_HAVE_BE_PROTECTED_OTP, otp, false);
            }
            var progress = 0;
            // The timer fires at once and then every 100 ms, adding one each time and reporting 1
            // to 99, so the bar reaches 99 after about ten seconds and then waits; disposing it at
            // the end of the using stops the ticks.
            using (new Timer(state =>
            {
                if (++progress < 100)
                {
                    handle.ProgressChange(progress);
                }
            }, null, 0, 100))
            {
                // Blocks until the writer answers; any code other than SUCCESS is returned
                // unchanged.
                var messageCode = this.Command.StartOperation(action, this.SupportExternalMemoryType, false);
                if (messageCode != MessageCode.SUCCESS)
                {
                    return this.CreateOtpDeviceResult(messageCode, otp, false);
                }
            }
            handle.ProgressChange(100);
            return this.CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
        }

        #endregion

        #region writer config

        public IDeviceResult ReadOtpWriterConfig(out OtpWriterConfigData otpWriterConfigData)
        {
            // The out value is never null, even on failure, so ReadOtpWritingTimes can read
            // WritingTimesInfo from it.
            otpWriterConfigData = new OtpWriterConfigData();
            if (!this.DeviceExist || this.Command == null)
            {
                return this.CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
            }
            if (!this.Command.UploadProgramInfo(0x00010000, out var programInfoBytes) || programInfoBytes.Length == 0)
            {
                return this.CreateDeviceResult(MessageCode.DEVICE_ERROR, false);
            }
            // The int at offset 16 equal to InvalidChecksum marks the chip action disabled; its
            // low 24 bits are passed on, so 0x5AA57887 would give 0xA57887, as is the int at
            // offset 24, all in the machine's byte order.
            var chipActionEnable = BitConverter.ToInt32(programInfoBytes, 16) != InvalidChecksum;
            otpWriterConfigData = new OtpWriterConfigData(chipActionEnable, this.Command.GetChipIdFromWriter(),
                BitConverter.ToInt32(programInfoBytes, 24), BitConverter.ToInt32(programInfoBytes, 16) & 0xFFFFFF,
                false, new ConfigRollingCode(), new WritingTimesInfo(), 0, 0);
            return this.CreateDeviceResult(MessageCode.SUCCESS, true);
        }

        public IDeviceResult ReadOtpWritingTimes(out IWritingTimes writingTimes)
        {
            var result = this.ReadOtpWriterConfig(out var config);
            // After a successful read this is the new, empty WritingTimesInfo built in
            // ReadOtpWriterConfig.
            writingTimes = config.WritingTimesInfo;
            return result;
        }

        /// <summary>
        /// Clears the program info the writer keeps, so it no longer runs on its own.
        /// </summary>
        public bool EraseWriterConfig()
        {
            // An empty program info block is what clears it; without a device or command the
            // result is false and nothing is sent.
            return this.DeviceExist && this.Command != null && this.Command.DownloadProgramInfo(new byte[0]);
        }

        #endregion

        #region config helpers

        /// <summary>
        /// The chip name written to the writer's display; "SPI Flash" when only the external
        /// memory is written.
        /// </summary>
        internal string ConvertChipName(Otp chip, DeviceAction action)
        {
            // Example: chip action disabled and external memory enabled gives "SPIFlash", which is
            // already eight characters; other names are truncated and then padded with spaces to
            // at least eight.
            var name = action != null && !action.ChipAction.Enable && action.ExternalMemoryAction.Enable
                ? "SPIFlash"
                : OtpUtils.ConvertChipName(chip);
            return OtpUtils.TruncateChipName(name).PadRight(8);
        }

        /// <summary>
        /// The byte sum of the program info, the 8-byte fields at the skipped offsets left out.
        /// </summary>
        internal int ProgramInfoChecksum(byte[] data, List<int> skipOffsets)
        {
            // Each skip offset leaves out 8 bytes from that offset; overlapping ranges are skipped
            // only once. Example: 16 bytes each 1 with skipOffsets {4} leaves out bytes 4 to 11
            // and gives 8.
            var sum = 0;
            for (int i = 0; i < data.Length; i++)
            {
                if (!skipOffsets.Any(offset => i >= offset && i < offset + 8))
                {
                    sum += data[i];
                }
            }
            return sum;
        }

        /// <summary>
        /// The bounds in whole hertz, as the writer takes them.
        /// </summary>
        internal static int GetTrimUpperBond(double frequency, double tolerance)
        {
            // The cast truncates toward zero, so a bound of 1234.9 becomes 1234; the lower bound
            // below is cast the same way.
            return (int)OtpUtils.GetTrimUpperBond(frequency, tolerance);
        }

        internal static int GetTrimLowerBond(double frequency, double tolerance)
        {
            return (int)OtpUtils.GetTrimLowerBond(frequency, tolerance);
        }

        /// <summary>
        /// The trim command bits of the chip's download information as the writer takes them:
        /// in the high nibble, beside the trim type in the low one.
        /// </summary>
        internal static byte ConvertTrimCommandBit(byte trimCommandBit)
        {
            // Example: 0x23 keeps its low nibble 3 and becomes 0x30; the input's high nibble is
            // dropped.
            return (byte)((trimCommandBit & 0x0F) << 4);
        }

        #endregion
    }

    /// <summary>
    /// A flag value of the program info; Enable is 1.
    /// </summary>
    internal enum Bit31Constant
    {
        Disable = 0,
        Enable = 1,
    }

    /// <summary>
    /// Whether a repeated rolling code goes on with the next value.
    /// </summary>
    internal enum Bit24Constant
    {
        NotGoOnNext = 0,
        GoOnNext = 1,
    }
}
