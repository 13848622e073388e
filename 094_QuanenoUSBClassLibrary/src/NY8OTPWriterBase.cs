/*
 * Drives a USB writer for NY8-family OTP and MTP chips. It manages the writer's firmware, programs
 * chips from bin files, reads back chip checksums, rolling codes and EEPROM, and reads or erases
 * the configuration stored in the writer. Kernel and com are built when a device arrives and are
 * shared by every operation. Most public operations check DeviceExist, then take the kernel's
 * download flag as a busy lock. They talk to the writer only through com and then disconnect and
 * release the flag in a finally block. Firmware downloads run on a background thread behind a
 * modal progress window. Subclasses supply the firmware size, type detection, switching and
 * update.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Core;
using Quaneno.Util;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.Dialog;
using Quaneno.USBClassLibrary.Extension;
using Quaneno.USBClassLibrary.NYDevices.OTP.Command;
using Quaneno.USBClassLibrary.Progress;
using Quaneno.USBClassLibrary.USBClassBase;
using Quaneno.USBClassLibrary.Properties;
using Quaneno.USBClassLibrary.Util;

namespace Quaneno.USBClassLibrary
{
    public abstract partial class NY8OTPWriterBase : absDeviceBase, IOTPDevice, IDevice, IGetChip, IUpdateFirmware,
        IEraseWriterConfig, Quaneno.USBClassLibrary.Core.IReadOtpDevice, ILockSelectKey, IChecksumCompare, IBuzzerSetting,
        IWriterLcdDisplaySetting, IReadDeviceConfig, IGetOtpData, IBinCompareableDevice, IRollingCodeDevice, IEEPROMDevice,
        Quaneno.USBClassLibrary.Core.IMultiDownload
    {
        /// <summary>
        /// Holds a boxed int 0 until it is set. Execute casts it to string when
        /// config.MultiDeviceDownload is set, so it must hold a string by then or the cast throws
        /// InvalidCastException.
        /// </summary>
        public object DevicePath { get; set; } = 0;

        /// <summary>
        /// Size in bytes of a firmware image and of the writer flash write. DownloadFirmware and
        /// DownloadFirmwareWithUpdateCode copy exactly this many bytes out of the image they are
        /// given. Download and ExecuteEEPROMAction pass it to com.Write.
        /// </summary>
        protected abstract int FirmwareMaxSize { get; set; }

        /// <summary>
        /// Passes the class GUID and the auto-update choice to the base. Kernel and com stay null
        /// until a device arrives and Initialize runs.
        /// </summary>
        protected NY8OTPWriterBase(Guid classId, bool autoUpdateFirmware = true) : base(classId, autoUpdateFirmware)
        {
        }

        /// <summary>
        /// Initialize runs before the base handler. Kernel, com and FirmwareVersion are therefore
        /// set, and any automatic firmware update has finished, by the time the base reacts to the
        /// arrival.
        /// </summary>
        protected override void OnDeviceAdded(USBDeviceInfo obj)
        {
            Initialize(obj);
            base.OnDeviceAdded(obj);
        }

        /// <summary>
        /// Re-initializes only while DeviceExist still reports a device. It then lets the base
        /// handle the removal and disposes this object.
        /// </summary>
        protected override void OnDeviceRemoved(USBDeviceInfo obj)
        {
            if (DeviceExist)
            {
                Initialize(obj);
            }
            base.OnDeviceRemoved(obj);
            Dispose();
        }

        /// <summary>
        /// Reuses an existing Kernel and only swaps in the new device info, so the com built on it
        /// keeps working. com is created once over that Kernel. FirmwareVersion is read before
        /// UpdateFirmware runs, which happens only when AutoUpdateFirmware is set.
        /// </summary>
        private void Initialize(USBDeviceInfo obj)
        {
            if (Kernel == null)
            {
                Kernel = new USBKernel(obj);
            }
            else
            {
                Kernel.Info = obj;
            }
            FirmwareVersion = Kernel.GetFirmwareVersion();
            if (com == null)
            {
                com = new CSIOTPCommand_NY8(Kernel);
            }

            if (AutoUpdateFirmware)
            {
                UpdateFirmware();
            }
        }

        /// <summary>
        /// The single command channel used by every chip and writer operation below. It is created
        /// in Initialize, so these operations need a device to have arrived first.
        /// </summary>
        private CSIOTPCommand_NY8 com { get; set; }
        /// <summary>
        /// USB connection shared with com. Its download flag is the busy lock taken by the sessions
        /// below, and its Info selects the device being addressed.
        /// </summary>
        internal USBKernel Kernel { get; set; }

        /// <summary>
        /// SwitchFirmwareByBinFile compares this value with the type a chip needs.
        /// RecoveryFirmwareScreen uses it to pick a minimum firmware version.
        /// </summary>
        public abstract NY8WriterFirmwareType GetFirmwareType();

        /// <summary>
        /// In SwitchFirmwareByBinFile it is called only when GetFirmwareType reports a type other
        /// than the one requested.
        /// </summary>
        internal abstract bool SwitchFirmware(NY8WriterFirmwareType firmwareType);

        /// <summary>
        /// Initialize calls it with the default isShowUI when AutoUpdateFirmware is set.
        /// </summary>
        public abstract bool UpdateFirmware(bool isShowUI = true);

        public bool SupportLicense { get; }

        public abstract bool ManualUpdateFirmware(bool isShowUI = true);

        /// <summary>
        /// Firmware images the writer can run. GetFirmwareType reports one, SwitchFirmware loads
        /// one, and RecoveryFirmwareScreen keys its version minimums on them.
        /// </summary>
        public enum NY8WriterFirmwareType
        {
            Unknown,
            OTP,
            MTP,
            NY9UP,
            NY8BM72A,
            NY8A054E,
            NY8B16Bit,
            NY8V2,

            // Names the tools use: each restates a member above and shares its value.
            NORMAL = OTP,
            NY9U = NY9UP,
            NY8B16bit = NY8B16Bit
        }
        /// <summary>
        /// Loads the firmware the bin file's chip needs when another one runs, choosing it as the
        /// writer model's ChangeFirmware does: NY8V2, the 16-bit generation, NY8A054F/FC, NY8B081H
        /// and NY9U024 have their own, any other chip takes the MTP or the OTP firmware.
        /// </summary>
        internal bool SwitchFirmwareByBinFile(IBinFile binFile)
        {
            // The body is looked up first because Generation and IsMTP come from it. The checks
            // run in order, so the NY8V2 id wins over the 16-bit generation, and the generation
            // wins over the per-chip cases below it.
            var body = OtpManager.GetBody(binFile.Chip.OtpPN);
            NY8WriterFirmwareType firmwareType;
            if (binFile.Chip.OtpPN == OtpId.NY8V2)
                firmwareType = NY8WriterFirmwareType.NY8V2;
            else if (body.Generation == ChipGeneration.NY16)
                firmwareType = NY8WriterFirmwareType.NY8B16Bit;
            else if (binFile.Chip.OtpPN == OtpId.NY8A054F || binFile.Chip.OtpPN == OtpId.NY8A054FC)
                firmwareType = NY8WriterFirmwareType.NY8A054E;
            else if (binFile.Chip.OtpPN == OtpId.NY8B081H)
                firmwareType = NY8WriterFirmwareType.NY8BM72A;
            else if (binFile.Chip.OtpPN == OtpId.NY9U024)
                firmwareType = NY8WriterFirmwareType.NY9UP;
            else
                firmwareType = body.IsMTP ? NY8WriterFirmwareType.MTP : NY8WriterFirmwareType.OTP;

            // Short-circuits. When the writer already runs the needed type, nothing is loaded and
            // true is returned. Otherwise SwitchFirmware's result is the result.
            return GetFirmwareType() == firmwareType || SwitchFirmware(firmwareType);
        }

        #region firmware update and recovery
        /// <summary>
        /// Runs DownloadFirmware on a worker thread while an UpgradeWindow is shown modally.
        /// ShowDialog blocks until the worker closes the window, so result holds the worker's
        /// outcome when it is returned.
        /// </summary>
        internal bool DownloadFirmwareScreen(byte[] firmware, bool isShowUI = true)
        {
            var result = false;
            // isShowUI is handed to the window, which receives progress and the final Success
            // flag.
            var dialog = new UpgradeWindow(this, isShowUI);
            // A background thread does not keep the process alive. The UI thread's cultures are
            // copied so any text produced on the worker matches the UI language.
            var thread = new Thread(() =>
            {
                try
                {
                    // Progress events arrive on the worker thread. Dispatcher.Invoke marshals them
                    // to the dialog and waits until each value has been applied.
                    ProgressValueChanged += e =>
                    {
                        Dispatcher.Invoke(new Action<ProgressEventArgs>(dialog.ChangedValue), e);
                    };
                    result = DownloadFirmware(firmware);
                }
                catch (Exception)
                {
                    result = false;
                }
                finally
                {
                    // Success is set before the close is queued. BeginInvoke posts the close to
                    // the UI thread without making the worker wait for it.
                    dialog.Success = result;
                    Dispatcher.BeginInvoke((new System.Action(dialog.Close)));
                }
            })
            { IsBackground = true, CurrentCulture = Thread.CurrentThread.CurrentCulture, CurrentUICulture = Thread.CurrentThread.CurrentUICulture };
            // The worker starts on SourceInitialized, so it runs only once the window exists to
            // receive progress and the close request.
            dialog.SourceInitialized += ((sender, args) =>
            {
                thread.Start();
            });
            dialog.ShowDialog();
            return result;
        }

        /// <summary>
        /// Writes the embedded MTP firmware in recovery mode behind an UpgradeWindow. It first
        /// refuses, returning false without any window, when the running firmware is older than the
        /// minimum set for its type.
        /// </summary>
        public bool RecoveryFirmwareScreen()
        {
            var firmwareType = GetFirmwareType();
            // Minimums exist only for OTP, MTP, NY8BM72A and NY8A054E. For example, OTP firmware
            // at version 371 returns false, while at 372 it goes on. Other types, including
            // Unknown, have no minimum.
            if (firmwareType == NY8WriterFirmwareType.OTP && FirmwareVersion < 372)
            {
                return false;
            }
            if (firmwareType == NY8WriterFirmwareType.MTP && FirmwareVersion < 836)
            {
                return false;
            }
            if (firmwareType == NY8WriterFirmwareType.NY8BM72A && FirmwareVersion < 2314)
            {
                return false;
            }
            if (firmwareType == NY8WriterFirmwareType.NY8A054E && FirmwareVersion < 2566)
            {
                return false;
            }
            var result = false;
            // Unlike DownloadFirmwareScreen, the window always gets the default isShowUI.
            var dialog = new UpgradeWindow(this);
            var thread = new Thread(() =>
            {
                try
                {
                    ProgressValueChanged += e =>
                    {
                        Dispatcher.Invoke(new Action<ProgressEventArgs>(dialog.ChangedValue), e);
                    };

                    // Always writes the same MTP image with recoveryFirmware set to true, whatever
                    // type was running, so DownloadFirmware uses com.RecoveryFirmware instead of
                    // com.DownloadFirmware.
                    result = DownloadFirmware(Properties.Resources.ny8_otp_writer_b_mtp_firmware, true);
                }
                catch (Exception)
                {
                    result = false;
                }
                finally
                {
                    dialog.Success = result;
                    Dispatcher.BeginInvoke((new System.Action(dialog.Close)));
                }
            })
            { IsBackground = true, CurrentCulture = Thread.CurrentThread.CurrentCulture, CurrentUICulture = Thread.CurrentThread.CurrentUICulture };
            dialog.SourceInitialized += ((sender, args) =>
            {
                thread.Start();
            });
            dialog.ShowDialog();
            return result;
        }
        #endregion

        #region switch firmware
        /// <summary>
        /// Uses the same worker and modal dialog pattern as DownloadFirmwareScreen, but with a
        /// SwitchFpgaDigalog titled by typeText and centred on the screen. The chip check runs on
        /// the calling thread before the dialog opens.
        /// </summary>
        internal bool SwitchFirmware(byte[] firmware, string typeText)
        {
            OtpUtils.CheckChipExistBeforeFirmwareUpdate(this);
            var result = false;
            var dialog = new SwitchFpgaDigalog(typeText, this)
            { WindowStartupLocation = WindowStartupLocation.CenterScreen };
            var thread = new Thread(() =>
            {
                try
                {
                    ProgressValueChanged += e =>
                    {
                        Dispatcher.Invoke(new Action<ProgressEventArgs>(dialog.ChangedValue), e);
                    };

                    result = DownloadFirmware(firmware);
                }
                catch (Exception)
                {
                    result = false;
                }
                finally
                {
                    // Keeps the dialog open five seconds after the download ends, on success or
                    // failure, before closing it. dialog.Success is not set here; the return value
                    // alone carries the outcome.
                    Thread.Sleep(5000);
                    Dispatcher.BeginInvoke((new System.Action(dialog.Close)));
                }
            })
            { IsBackground = true, CurrentCulture = Thread.CurrentThread.CurrentCulture, CurrentUICulture = Thread.CurrentThread.CurrentUICulture };
            dialog.SourceInitialized += ((sender, args) =>
            {
                thread.Start();
            });
            dialog.ShowDialog();
            return result;
        }
        #endregion

        /// <summary>
        /// Takes the download flag itself, so its callers must not hold it. The dialog wrappers
        /// call it on their worker threads.
        /// </summary>
        internal bool DownloadFirmware(byte[] firmware, bool recoveryFirmware = false)
        {
            Thread.Sleep(700);
            // Only the first FirmwareMaxSize bytes are sent, so firmware must be at least that
            // long. The copy runs before the try, so a shorter array throws
            // IndexOutOfRangeException to the caller.
            var dataBytes = new byte[FirmwareMaxSize];
            for (var i = 0; i < dataBytes.Length; i++)
            {
                dataBytes[i] = firmware[i];
            }

            // If the flag cannot be taken, false is returned before the try, so the finally block
            // that releases the flag does not run.
            if (!Kernel.Setup_Download_Flag())
            {
                return false;
            }
            try
            {
                var handle = new USBProgressHandle(Handle, DownloadStatus.Download_Firmware);
                // Makes up to three attempts and returns true on the first success. Three failed
                // attempts give false. An exception gives false at once, with no further attempts.
                for (var i = 0; i < 3; i++)
                {
                    if (recoveryFirmware ? com.RecoveryFirmware(dataBytes, FirmwareMaxSize, handle) : com.DownloadFirmware(dataBytes, FirmwareMaxSize, handle))
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // Releases the flag and waits 500 ms, then reads the version again.
                // FirmwareVersion thus shows what the writer runs now, including after a failed or
                // thrown download.
                Kernel.Cancel_Download_Flag();
                Thread.Sleep(500);
                FirmwareVersion = Kernel.GetFirmwareVersion();
            }
        }

        /// <summary>
        /// Unlike DownloadFirmware, the flag is taken on the calling thread and held for as long as
        /// the dialog is open. The worker only talks to com, passing both update codes together
        /// with the firmware.
        /// </summary>
        protected bool DownloadFirmwareWithUpdateCode(byte[] updateCode1, byte[] updateCode2, byte[] firmware, bool isShowUI = true)
        {
            var result = false;
            Thread.Sleep(700);
            // Copies exactly FirmwareMaxSize bytes before the flag is taken, so firmware must be
            // at least that long.
            var firmwareData = new byte[FirmwareMaxSize];
            for (var i = 0; i < firmwareData.Length; i++)
            {
                firmwareData[i] = firmware[i];
            }

            // If the flag is refused, the method returns false without showing any window.
            if (Kernel.Setup_Download_Flag())
            {
                var dialog = new UpgradeWindow(this, isShowUI);
                var thread = new Thread(() =>
                {
                    try
                    {
                        ProgressValueChanged += e =>
                        {
                            Dispatcher.Invoke(new Action<ProgressEventArgs>(dialog.ChangedValue), e);
                        };
                        var handle = new USBProgressHandle(Handle, DownloadStatus.Download_Firmware);
                        // Up to three tries, stopping at the first success. result keeps the
                        // outcome of the last try, and an exception sets it to false.
                        for (var i = 0; i < 3; i++)
                        {
                            result = com.DownloadFirmwareWithUpdateCode(updateCode1, updateCode2, firmwareData, handle, FirmwareMaxSize);
                            if (result)
                            {
                                break;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        result = false;
                    }
                    finally
                    {
                        dialog.Success = result;
                        Dispatcher.BeginInvoke(new System.Action(dialog.Close));
                    }
                })
                { IsBackground = true, CurrentCulture = Thread.CurrentThread.CurrentCulture, CurrentUICulture = Thread.CurrentThread.CurrentUICulture };
                dialog.SourceInitialized += ((sender, args) =>
                {
                    thread.Start();
                });
                dialog.ShowDialog();
                // The flag is released only after ShowDialog returns, meaning after the worker has
                // finished and queued the close. The method then waits 500 ms and rereads the
                // version.
                Kernel.Cancel_Download_Flag();
                Thread.Sleep(500);
                FirmwareVersion = Kernel.GetFirmwareVersion();
            }
            return result;
        }

        #region write bin file


        /// <summary>
        /// A bin-file read error becomes this device's result without touching the writer.
        /// Otherwise a WriterConfigData built from the file and the token drives the overload
        /// below.
        /// </summary>
        public IDeviceResult Execute(ActionType action, OtpId otpId, string path, CancellationToken cancellationToken = default(CancellationToken))
        {
            var binFileResult = BinFileManager.Read(path);
            if (!binFileResult.IsReadOk)
            {
                return binFileResult.CreateDeviceResult(DeviceName);
            }
            return Execute(action, otpId, binFileResult.BinFile, new WriterConfigData(binFileResult.BinFile, cancellationToken));
        }

        /// <summary>
        /// One programming pass. It identifies and checks the chip and builds the image from the
        /// bin file. Then, as action requests, it downloads the image into the writer, writes the
        /// writer configuration and starts the on-writer operation. Steps run in that order, and
        /// the first failed result is returned.
        /// </summary>
        public IDeviceResult Execute(ActionType action, OtpId otpId, IBinFile binFile,
            WriterConfigData config, ChipRevision chipRevision = ChipRevision.Unknown)
        {
            // Multi-device mode first points the kernel at this writer's DevicePath and loads the
            // firmware the bin file's chip needs. The result of the switch is not checked.
            if (config != null && config.MultiDeviceDownload)
            {
                Kernel.Info.DevicePath = (string)DevicePath;
                SwitchFirmwareByBinFile(binFile);
                // The path is set again after the switch, so the calls that follow address the
                // same device whatever the switch left in Kernel.Info.
                Kernel.Info.DevicePath = (string)DevicePath;
                // Releases the flag and waits one second after the switch, before the flag is
                // taken again below.
                Kernel.Cancel_Download_Flag();
                Thread.Sleep(1000);
            }

            // A null config means no cancellation applies. A non-null config must implement
            // ICancelConfigData, because this is a hard cast that throws otherwise.
            var cancellationToken = ((ICancelConfigData)config)?.Token ?? CancellationToken.None;
            var handle = new USBProgressHandle(Handle, DownloadStatus.Prepare);
            // One progress slot per requested step flag. Download takes the first slot and the
            // on-writer operation the next. For example, Download|Program|Verify gives 3 slots:
            // download in slot 0 and the operation in slot 1.
            var progressCount = GetProgressCount(action);
            var progressAddCountIndex = 0;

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
                // With a known otpId the body comes from OtpManager and the chip is not read. With
                // OtpId.Unknown the chip ID is read from the device. powerOff disconnects
                // afterwards.
                var getChipResult = GetOTP(otpId, false, true);
                var otp = getChipResult.Otp;
                if (!getChipResult.CpPass)
                {
                    return CreateDeviceResult(MessageCode.CP_FAIL_DIE, false);
                }

                if (otp.Id == OtpId.Unknown)
                {
                    return CreateDeviceResult(MessageCode.COB_NOT_FOUND_OTP, false);
                }

                // Chip checks run in this order: CP pass, identified chip, phase-out, device
                // support, then download information.
                if (ChipInformationService.IsPhaseOutChip(otp))
                {
                    return new DeviceResult(MessageCode.CHIP_PHASEOUT, DeviceName, false, otp.Id);
                }

                var supportResult = ChipInformationService.SupportOTPDevice(this, otp);
                if (!supportResult.Support)
                {
                    return supportResult.NotSupportErrorMsg(otp.Id);
                }
                // NY8B073JB is let through even without download information.
                if (otp.OtpDownloadInformation == null && otp.Id != OtpId.NY8B073JB)
                {
                    return CreateDeviceResult(MessageCode.OTP_CONFIG_CHIP_NOT_MATCH, false);
                }
                IBuffer buffer = null;
                // Without a bin file, buffer stays null. A requested Download or TurnON then fails
                // with BIN_FILE_ERROR, while operations that need no image still run.
                if (binFile != null)
                {
                    // onlyLinkBody set to true makes GetOTP return the Unknown body for any known
                    // otpId. Only an Unknown otpId leads to a chip read here.
                    var linkOtpResult = GetOTP(otpId, true, true);
                    var linkOtp = linkOtpResult.Otp;
                    if (linkOtp.Id != OtpId.Unknown)
                    {
                        // Only for NY8B3Series and NY8A2Series link bodies is the bin file first
                        // checked through GetBuffer with onlyOne set to true. A failure there is
                        // returned. The buffer this call produces is replaced by the next call.
                        if (new[] { ChipFamily.NY8B3Series, ChipFamily.NY8A2Series }.Any(family => family == linkOtp.Family))
                        {
                            var globalBufferResult = GetBuffer(linkOtp, binFile, config, out buffer);
                            if (!globalBufferResult.Success)
                            {
                                return globalBufferResult;
                            }
                        }
                    }

                    // onlyOne set to false routes through BinFileFactory.GetGlobalBuffer for the
                    // chip's own body. This sets the buffer used by Download and TurnOn below.
                    var bufferResult = GetBuffer(otp, binFile, config, out buffer, false);
                    if (!bufferResult.Success)
                    {
                        return bufferResult;
                    }
                }

                // Bit test, so Download runs whenever its bits are all present among the combined
                // action flags.
                if ((action & ActionType.Download) == ActionType.Download)
                {
                    handle.Status = DownloadStatus.Download;
                    // The progress slot index advances only when a step actually runs.
                    handle.Handle = new USBRangeProgressHandler(Handle, progressAddCountIndex++, progressCount);
                    var result = Download(otp, buffer, handle);
                    if (!result.Success)
                    {
                        return result;
                    }
                }

                if ((action & ActionType.TurnON) == ActionType.TurnON)
                {
                    // Writes the configuration, download time ID and key lock. It needs config to
                    // be a WriterConfigData.
                    var result = TurnOn(otp, buffer, config, binFile);
                    if (!result.Success)
                    {
                        return result;
                    }
                }

                // Cancellation is checked only here, after download and turn-on and before the
                // on-chip operation. A cancel is reported as CANCEL with success set to true.
                if (cancellationToken.IsCancellationRequested)
                {
                    return CreateOtpDeviceResult(MessageCode.CANCEL, otp, true);
                }
                // Runs when the action holds any operation that OtpUtils treats as an OTP or
                // external-memory action.
                if (OtpUtils.SupportOtpAction(action) || OtpUtils.SupportExternalMemoryAction(action))
                {
                    handle.Status = DownloadStatus.Write;
                    handle.Handle = new USBRangeProgressHandler(Handle, progressAddCountIndex++, progressCount);
                    var result = StartOperation(otp, action, handle);
                    if (!result.Success)
                    {
                        return result;
                    }
                }
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            finally
            {
                // Every path after the flag was taken disconnects and releases it, including early
                // returns and exceptions.
                com.Disconnect();
                Kernel.Cancel_Download_Flag();
            }
        }


        /// <summary>
        /// Two modes. An Unknown id reads the chip ID from the writer and builds the body from it.
        /// A known id only looks up the body, and CpPass then comes from that body. Either way the
        /// second result value is true.
        /// </summary>
        private GetChipResult GetOTP(OtpId id, bool onlyLinkBody = false, bool powerOff = false)
        {
            try
            {
                if (id == OtpId.Unknown)
                {
                    var msg = com.GetChipID();

                    // When the raw ID message fails the CP pass check, an Unknown body is returned
                    // with CpPass set to false. Callers report that as CP_FAIL_DIE before they
                    // look at the body.
                    if (!OtpUtils.CheckCpPassBitChip(msg))
                    {
                        return new GetChipResult(false, true, OtpManager.GetBody(OtpId.Unknown), false);
                    }

                    var otp = OtpUtils.CombineOtpId(msg, null);
                    // The last argument reports whether a chip was identified, that is, whether
                    // the combined ID is not Unknown.
                    return new GetChipResult(OtpUtils.CheckCpPassBitChip(otp), true, otp, otp.Id != OtpId.Unknown);
                }

                // onlyLinkBody replaces a known id with the Unknown body. Execute and
                // ExecuteEEPROMAction use it for their link checks.
                var body = onlyLinkBody ? OtpManager.GetBody(OtpId.Unknown) : OtpManager.GetBody(id);

                return new GetChipResult(OtpUtils.CheckCpPassBitChip(body), true, body, false);
            }
            finally
            {
                // Disconnects even when the lookup throws, but only when powerOff was requested.
                if (powerOff)
                {
                    com.Disconnect();
                }
            }
        }

        /// <summary>
        /// Sends the image into the writer's flash and reads it back. The first half of the
        /// progress range covers the write and the second half the read-back comparison.
        /// </summary>
        private IOTPDeviceResult Download(Otp otp, IBuffer buffer, IProgressHandler handle)
        {
            if (buffer == null)
            {
                return CreateOtpDeviceResult(MessageCode.BIN_FILE_ERROR, otp, false);
            }
            // Copies exactly buffer.Length bytes out of the buffer's array before writing.
            var bufferByte = new byte[buffer.Length];
            Buffer.BlockCopy(buffer.ToArray(), 0, bufferByte, 0, bufferByte.Length);
            // com.Write receives FirmwareMaxSize along with the image; either a refused write or a
            // failed read-back gives DOWNLOAD_FAIL.
            if (!com.Write(1, bufferByte, 0x60, FirmwareMaxSize, new RangeProgressHandler(handle, 0, 50)))
            {
                return CreateOtpDeviceResult(MessageCode.DOWNLOAD_FAIL, otp, false);
            }
            if (!ContentVerify(buffer.ToArray(), new RangeProgressHandler(handle, 51, 100)))
            {
                return CreateOtpDeviceResult(MessageCode.DOWNLOAD_FAIL, otp, false);
            }
            return CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
        }

        /// <summary>
        /// Turn-on sequence. It writes the writer configuration, then the download time ID, then
        /// checks the flash content again and finally locks the writer keys. Any failed step gives
        /// DOWNLOAD_FAIL.
        /// </summary>
        private IOTPDeviceResult TurnOn(Otp otp, IBuffer buffer, IConfigData config, IBinFile binFile)
        {
            if (buffer == null)
            {
                return CreateOtpDeviceResult(MessageCode.BIN_FILE_ERROR, otp, false);
            }
            // config must be a WriterConfigData. Any other type, or null, ends with DOWNLOAD_FAIL
            // before anything is written.
            if (!(config is WriterConfigData deviceConfig))
            {
                return CreateOtpDeviceResult(MessageCode.DOWNLOAD_FAIL, otp, false);
            }
            var otpConfigData = new OtpDownloadConfigData(otp, deviceConfig)
            {
                Buffer = buffer,
                BinFile = binFile
            };
            if (!com.WriteConfigure(otpConfigData))
            {
                return CreateOtpDeviceResult(MessageCode.DOWNLOAD_FAIL, otp, false);
            }
            // A null WritingTimesInfo makes WriteDownloadTimeId return false, so this step then
            // fails.
            if (!WriteDownloadTimeId(deviceConfig.WritingTimesInfo))
            {
                return CreateOtpDeviceResult(MessageCode.DOWNLOAD_FAIL, otp, false);
            }
            // Reads the flash content back again after the configuration writes, this time without
            // progress reports.
            if (!ContentVerify(buffer.ToArray(), new NullProgressHandler()))
            {
                return CreateOtpDeviceResult(MessageCode.DOWNLOAD_FAIL, otp, false);
            }
            // Locks the writer keys as the last step; the KeyLock return value does not change the
            // result.
            com.KeyLock(true);
            return CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
        }

        private bool ContentVerify(byte[] buffer, IProgressHandler handle)
        {
            var verifyBuffer = new byte[buffer.Length];
            Buffer.BlockCopy(buffer, 0, verifyBuffer, 0, verifyBuffer.Length);
            // DumpFlashContent reads buffer.Length bytes. SequenceEqual runs only if that read
            // succeeded, and it is false when the lengths differ.
            return com.DumpFlashContent(buffer.Length, out var readFlashBytes, handle) && verifyBuffer.SequenceEqual(readFlashBytes);
        }

        private IOTPDeviceResult StartOperation(Otp otp, ActionType actionType, IProgressHandler handle)
        {
            var progress = 0;
            // Simulated progress. The timer fires at once and then every 100 ms, reporting 1 to
            // 99. After about 9.9 s the reports stop at 99 until the command returns.
            var timer = new Timer(sender =>
            {
                if (++progress < 100)
                {
                    handle.ProgressChange(progress);
                }
            }, null, 0, 100);
            try
            {
                // Blocking command. On failure, its message code becomes the result code.
                var messageCode = com.StartOperation(actionType);
                if (messageCode == MessageCode.SUCCESS)
                {
                    progress = 100;
                    handle.ProgressChange(progress);
                    return CreateOtpDeviceResult(MessageCode.SUCCESS, otp, true);
                }
                return CreateOtpDeviceResult(messageCode, otp, false);
            }
            finally
            {
                // The timer is disposed on every path, including exceptions, so no progress ticks
                // follow the result.
                timer.Dispose();
            }
        }

        /// <summary>
        /// onlyOne set to true (the default) uses BinFileFactory.GetBuffer, and false uses
        /// GetGlobalBuffer. Either result is wrapped with DeviceName and otp.
        /// </summary>
        private IOTPDeviceResult GetBuffer(Otp otp, IBinFile binFile, WriterConfigData config, out IBuffer buffer, bool onlyOne = true)
        {
            return BinFileFactory.CreateOtpDeviceResult(
                onlyOne
                    ? BinFileFactory.GetBuffer(otp, binFile, config, out buffer)
                    : BinFileFactory.GetGlobalBuffer(otp, binFile, config, out buffer), DeviceName, otp);
        }

        /// <summary>
        /// Counts the requested step flags that get progress slots. TurnON is not counted. For
        /// example, Download|External_Program|External_Verify gives 3, and an empty action gives 0.
        /// </summary>
        private static int GetProgressCount(ActionType action)
        {
            var count = 0;
            if ((action & ActionType.Download) == ActionType.Download)
            {
                ++count;
            }
            if ((action & ActionType.MTP_Erase) == ActionType.MTP_Erase)
            {
                ++count;
            }
            if ((action & ActionType.BlankCheck) == ActionType.BlankCheck)
            {
                ++count;
            }
            if ((action & ActionType.Program) == ActionType.Program)
            {
                ++count;
            }
            if ((action & ActionType.Protect) == ActionType.Protect)
            {
                ++count;
            }
            if ((action & ActionType.Verify) == ActionType.Verify)
            {
                ++count;
            }
            if ((action & ActionType.External_Erase) == ActionType.External_Erase)
            {
                ++count;
            }
            if ((action & ActionType.External_BlankCheck) == ActionType.External_BlankCheck)
            {
                ++count;
            }
            if ((action & ActionType.External_Program) == ActionType.External_Program)
            {
                ++count;
            }
            if ((action & ActionType.External_Verify) == ActionType.External_Verify)
            {
                ++count;
            }
            return count;
        }

        /// <summary>
        /// Builds a 16-byte field of 0xFF and, when an ID is set, overwrites it from the start with
        /// the ID's ASCII bytes. For example, "T01" gives 54 30 31 followed by thirteen 0xFF. The
        /// ID must fit in 16 bytes, or the copy throws.
        /// </summary>
        private bool WriteDownloadTimeId(IWritingTimes writingTimes)
        {
            if (writingTimes == null)
            {
                // With no writing-times data nothing is written, and TurnOn treats this as a
                // failure.
                return false;
            }
            var timeIdBytes = Enumerable.Repeat((byte)0xFF, 16).ToArray();
            if (writingTimes.HasDownloadTimeId)
            {
                var asciiBytes = Encoding.ASCII.GetBytes(writingTimes.DownloadTimeId);
                for (var i = 0; i < asciiBytes.Length; i++)
                {
                    timeIdBytes[i] = asciiBytes[i];
                }
            }
            return com.WriteDownloadTimeId(timeIdBytes);
        }

        private string ReadDownloadTimeId()
        {
            // A field of all 0xFF counts as no ID, which is what WriteDownloadTimeId stores when
            // none is set. That case and a failed read both give an empty string.
            if (com.ReadDownloadTimeId(out var timeIdBytes) && timeIdBytes.Any(data => data != 0xFF))
            {
                return Encoding.ASCII.GetString(timeIdBytes);
            }
            return string.Empty;
        }
        #endregion write bin file

        #region get Writer info
        /// <summary>
        /// otp is set even on failure, so callers also receive the Unknown or CP-failed body.
        /// </summary>
        public IDeviceResult GetChip(out Otp otp)
        {
            otp = null;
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
                // Reads the chip ID. powerOff is false here, but the finally block disconnects
                // anyway.
                var getChipResult = GetOTP(OtpId.Unknown);
                otp = getChipResult.Otp;
                if (!getChipResult.CpPass)
                {
                    return CreateDeviceResult(MessageCode.CP_FAIL_DIE, false);
                }

                if (otp == null || otp.Id == OtpId.Unknown)
                {
                    return CreateDeviceResult(MessageCode.COB_NOT_FOUND_OTP, false);
                }
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            finally
            {
                com.Disconnect();
                Kernel.Cancel_Download_Flag();
            }
        }
        /// <summary>
        /// Returns the raw chip ID bytes as com reports them together with the virtual ID. An empty
        /// array stands for no device, a busy writer or an exception.
        /// </summary>
        public byte[] GetChipID()
        {
            if (!DeviceExist)
            {
                return new byte[0];
            }

            if (!Kernel.Setup_Download_Flag())
            {
                return new byte[0];
            }
            try
            {
                return com.GetChipIDWithVirtualID();
            }
            catch (Exception)
            {
                return new byte[0];
            }
            finally
            {
                com.Disconnect();
                Kernel.Cancel_Download_Flag();
            }
        }
        /// <summary>
        /// The chip's code checksum, rolling code and enforce-program state, each read field by
        /// field as the OTP writer version C does for NY8 chips.
        /// </summary>
        public IDeviceResult ReadOtpChipInformation(out OtpChipInformation otpChipInfo)
        {
            otpChipInfo = null;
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
                // Only checks that a chip was identified; CpPass is not examined here, unlike
                // GetChip.
                var otp = GetOTP(OtpId.Unknown).Otp;
                if (otp == null || otp.Id == OtpId.Unknown)
                {
                    return CreateDeviceResult(MessageCode.COB_NOT_FOUND_OTP, false);
                }
                // Each helper reads chip configuration bytes over com. A failed read yields 0 or
                // false in that field instead of failing the whole call.
                otpChipInfo = new OtpChipInformation(otp, null, ReadCodeChecksum(otp), ReadRollingCode(otp), OtpIsEnforceProgram(otp),
                    IsSupportCodeChecksum(otp), OtpHasRollingCode(otp), true, -1);
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            finally
            {
                com.Disconnect();
                Kernel.Cancel_Download_Flag();
            }
        }

        /// <summary>
        /// Decodes the configuration block stored in the writer: chip header, VDD, writing limits
        /// and counts, the NCR word, and rolling-code settings. Multi-byte fields are
        /// little-endian.
        /// </summary>
        public IDeviceResult ReadOtpWriterConfig(out OtpWriterConfigData otpWriterConfigData)
        {
            otpWriterConfigData = null;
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
                if (com.ReadConfigBufferData(out var configBuffer) && configBuffer != null)
                {
                    var bodyheader = new byte[4];
                    // Takes bytes 2 to 5 as two ushorts and copies them back into four bytes.
                    // BitConverter and BlockCopy both use the platform byte order, so the header
                    // keeps those four bytes as they were.
                    Buffer.BlockCopy(new ushort[] { BitConverter.ToUInt16(configBuffer, 2), BitConverter.ToUInt16(configBuffer, 4) }, 0, bodyheader, 0, bodyheader.Length);
                    var otp = OtpUtils.CombineOtpId(bodyheader, null);
                    // A header that names no known chip means nothing is stored. An empty
                    // OtpWriterConfigData is still handed out, with NO_BIN_DATA_IN_DEVICE.
                    if (otp.Id == OtpId.Unknown)
                    {
                        otpWriterConfigData = new OtpWriterConfigData();
                        return CreateDeviceResult(MessageCode.NO_BIN_DATA_IN_DEVICE, false);
                    }
                    // 16-bit value from bytes 0x06 and 0x07. For example, 0x88 and 0x13 give
                    // 0x1388, which is 5000.
                    var vdd = configBuffer[0x06] & 0xFF | (configBuffer[0x07] & 0xFF) << 8;
                    var deviceSetWritingTimes = ((configBuffer[0x23] & 0x01) != 0);
                    // 24-bit limit whose low two bytes sit at 0x26 and 0x27 and whose high byte
                    // sits at 0x56. For example, 0x10 0x27 with 0x00 gives 10000.
                    var writingLimitTimes = (configBuffer[0x26] & 0xFF) | (configBuffer[0x27] & 0xFF) << 8 |
                                       (configBuffer[0x56] & 0xFF) << 16;
                    // 24-bit count held in the three consecutive bytes 0x53, 0x54 and 0x55, low
                    // byte first.
                    var writingTimes = (configBuffer[0x53] & 0xFF) | (configBuffer[0x54] & 0xFF) << 8 | (configBuffer[0x55] & 0xFF) << 16;
                    var ncr = (configBuffer[0x0A] & 0xFF) | (configBuffer[0x0B] & 0xFF) << 8;
                    // Flag bits of byte 0x16. Bit 0 means enabled, and bit 2 means custom mode.
                    // Repeat is true when bit 3 is clear. For example, 0x05 gives enabled, custom,
                    // repeat.
                    var enable = (configBuffer[0x16] & 0x01) == 0x01;
                    var repeat = ((configBuffer[0x16] & 0x08) >> 3) == 0;
                    var custom = (configBuffer[0x16] & 0x04) == 0x04;
                    // The instruction type is Cmp when bit 0 of byte 0x29 is clear, and Add
                    // otherwise.
                    var instructionMode = ((configBuffer[0x29] & 0x01) == 0);
                    var customCount = configBuffer[0x2A] & 0xFF;
                    var addressData = new List<int>();
                    if (custom)
                    {
                        // Custom addresses are 16-bit words starting at 0x2B. For example, a count
                        // of 3 reads bytes 0x2B to 0x30. They are read only in custom mode.
                        for (int i = 0, address = 0x2B; i < customCount; i++, address += 2)
                        {
                            var data = configBuffer[address] & 0xFF | (configBuffer[address + 1] & 0xFF) << 8;
                            addressData.Add(data);
                        }
                    }
                    // Rolling step taken from byte 0x17.
                    var rollingCount = configBuffer[0x17] & 0xFF;
                    ulong startValue = 0x00;
                    // Start, current and end are each eight bytes, little-endian: 0x3B to 0x42,
                    // 0x43 to 0x4A and 0x4B to 0x52.
                    for (int i = 0x3B, j = 0; i <= 0x42; i++, j++)
                    {
                        var temp = ((ulong)(configBuffer[i] & 0xFF)) << (j * 8);
                        startValue |= temp;
                    }
                    ulong currentValue = 0x00;
                    for (int i = 0x43, j = 0; i <= 0x4A; i++, j++)
                    {
                        var temp = ((ulong)(configBuffer[i] & 0xFF)) << (j * 8);
                        currentValue |= temp;
                    }
                    ulong endValue = 0x00;
                    for (int i = 0x4B, j = 0; i <= 0x52; i++, j++)
                    {
                        var temp = ((ulong)(configBuffer[i] & 0xFF)) << (j * 8);
                        endValue |= temp;
                    }
                    var rollingDataConfig = new ConfigRollingCode()
                    {
                        Enable = enable,
                        RepeatRollingCode = repeat,
                        RollingCodeMode = custom ? RollingCodeMode.Custom : RollingCodeMode.Auto,
                        CustomRollingCodeSetting =
                        {
                            InstructionType = instructionMode ? InstructionType.Cmp : InstructionType.Add,
                            AddressData = addressData
                        },
                        InsertValue =
                        {
                            StartValue = startValue,
                            EndValue = endValue,
                            CurrentValue = currentValue,
                            StepValue = (ulong)rollingCount
                        }
                    };
                    // The writer serial number is left empty here.
                    var writerSN = String.Empty;
                    // The time ID is read in the same session, so the flag taken above covers it.
                    var asciiWritingTimeId = ReadDownloadTimeId();
                    var writingTimesInfo = new WritingTimesInfo(writerSN, asciiWritingTimeId, writingTimes, false, new List<string>(), false);
                    otpWriterConfigData = new OtpWriterConfigData(true, otp, vdd, writingLimitTimes, deviceSetWritingTimes, rollingDataConfig, writingTimesInfo, 0, ncr);
                    return CreateDeviceResult(MessageCode.SUCCESS, true);
                }
                // A failed read or a null block from com gives DEVICE_ERROR.
                return CreateDeviceResult(MessageCode.DEVICE_ERROR, false);
            }
            catch (Exception)
            {
                return CreateDeviceResult(MessageCode.DEVICE_ERROR, false);
            }
            finally
            {
                com.Disconnect();
                Kernel.Cancel_Download_Flag();
            }
        }

        IDeviceResult Quaneno.USBClassLibrary.Core.IReadOtpDevice.ReadOtpWritingTimes(out IWritingTimes writingTimesInfo)
        {
            writingTimesInfo = null;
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
                // A null result, meaning the configuration block could not be read, becomes
                // DEVICE_ERROR.
                writingTimesInfo = ReadWritingTimes();
                if (writingTimesInfo != null)
                {
                    return CreateDeviceResult(MessageCode.SUCCESS, true);
                }
                return CreateDeviceResult(MessageCode.DEVICE_ERROR, false);
            }
            catch (Exception)
            {
                return CreateDeviceResult(MessageCode.DEVICE_ERROR, false);
            }
            finally
            {
                com.Disconnect();
                Kernel.Cancel_Download_Flag();
            }
        }

        /// <summary>
        /// Takes no flag and does not disconnect, so it relies on the caller for the session.
        /// Returns null when the configuration block cannot be read. The count uses the same three
        /// bytes as ReadOtpWriterConfig.
        /// </summary>
        private IWritingTimes ReadWritingTimes()
        {
            if (com.ReadConfigBufferData(out var configBuffer) && configBuffer != null)
            {
                var asciiWritingTimeId = ReadDownloadTimeId();
                var writingTimes = (configBuffer[0x53] & 0xFF) | (configBuffer[0x54] & 0xFF) << 8 |
                                   (configBuffer[0x55] & 0xFF) << 16;
                return new WritingTimesInfo(string.Empty, asciiWritingTimeId, writingTimes, false, new List<string>(), false);
            }
            return null;
        }

        public bool EraseWriterConfig()
        {
            if (!DeviceExist)
            {
                return false;
            }

            if (!Kernel.Setup_Download_Flag())
            {
                return false;
            }
            try
            {
                // The time ID is cleared only if the erase succeeded, because && short-circuits.
                return com.EraseConfigure() && WriteDownloadTimeId(new WritingTimesInfo());
            }
            finally
            {
                // Uses Disconnect2 and waits two seconds before the flag is released.
                com.Disconnect2();
                Thread.Sleep(2000);
                Kernel.Cancel_Download_Flag();
            }
        }
        #endregion get Writer info

        #region verify
        /// <summary>
        /// Refuses when the writer already stores a download time ID. Otherwise it downloads the
        /// image, writes a verify-only configuration and runs Verify. It neither checks DeviceExist
        /// nor takes the download flag.
        /// </summary>
        public IDeviceResult DownloadVerifyCompare(IBinFile binFile, IBuffer buffer, Otp otp)
        {
            if (ReadWritingTimes().HasDownloadTimeId)
            {
                return CreateDeviceResult(MessageCode.WRITER_HAS_WRITING_TIME, false);
            }
            // A fresh configuration with every chip action cleared except Verify, and the
            // writing-times count set to 0.
            var config = new WriterConfigData(binFile, default(CancellationToken));
            config.DeviceAction.ChipAction.ClearSetting();
            config.DeviceAction.ChipAction.Enable = true;
            config.DeviceAction.ChipAction.Verify = true;
            config.WritingTimes.WritingTimes = 0;

            if (!Download(otp, buffer, new NullProgressHandler()).Success)
            {
                return CreateDeviceResult(MessageCode.DOWNLOAD_FAIL, false);
            }
            if (!TurnOn(otp, buffer, config, binFile).Success)
            {
                return CreateDeviceResult(MessageCode.DOWNLOAD_FAIL, false);
            }
            if (!StartOperation(otp, ActionType.Verify, new NullProgressHandler()).Success)
            {
                return CreateDeviceResult(MessageCode.VERIFY_ERROR, false);
            }
            return CreateDeviceResult(MessageCode.SUCCESS, true);

        }

        /// <summary>
        /// Compares the chip's program and option checksums, read from the writer, with checksums
        /// computed from the bin file's image. Rolling-code bytes and option bytes marked to be
        /// ignored are read from the chip and fed into the bin-side calculation. The outcome goes
        /// into binVsOtpCompareResult.
        /// </summary>
        public IDeviceResult OtpDataChecksumCompare(IBinFile binFile, WriterConfigData config, out BinVsOtpCompareResult binVsOtpCompareResult, bool skipCodeChecksum)
        {
            // A default result holding the Unknown body, so callers get a non-null value on early
            // returns.
            binVsOtpCompareResult = new BinVsOtpCompareResult(OtpManager.GetBody(OtpId.Unknown));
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
                var getChipResult = GetOTP(OtpId.Unknown);
                var otp = getChipResult.Otp;
                binVsOtpCompareResult = new BinVsOtpCompareResult(otp);
                if (!getChipResult.CpPass)
                {
                    return CreateDeviceResult(MessageCode.CP_FAIL_DIE, false);
                }

                if (otp.Id == OtpId.Unknown)
                {
                    return CreateDeviceResult(MessageCode.COB_NOT_FOUND_OTP, false);
                }
                // Only NY8B3Series and NY8A2Series chips are compared; any other family gives
                // BIN_FILE_NOT_MATCH_COB.
                if (new[] { ChipFamily.NY8B3Series, ChipFamily.NY8A2Series }.All(family => family != otp.Family))
                {
                    return CreateDeviceResult(MessageCode.BIN_FILE_NOT_MATCH_COB, false);
                }
                if (otp.IsProtected)
                {
                    return CreateDeviceResult(MessageCode.COB_HAVE_BE_PROTECTED_OTP, false);
                }
                if (OtpIsEnforceProgram(otp))
                {
                    return CreateDeviceResult(MessageCode.NOT_SUPPORT_ENFORCE_OTP, false);
                }
                //checksum compare
                var result = BinFileFactory.GetBuffer(otp, binFile, config, out var buffer);
                if (!result.Ok)
                {
                    return result.CreateOtpDeviceResult(DeviceName, otp);
                }
                var romSize = otp.RomWithOcdSize;
                var data = buffer.ToArray();
                // For NY8B34AE and NY8A58ED with the compensation-page option, the compared
                // program size is the option value times two. For example, a value of 0x800
                // compares 4096 bytes, read from the chip and from the start of the image.
                if (new []{ OtpId.NY8B34AE, OtpId.NY8A58ED }.Any(body => body == otp.Id) && binFile.TryGetOption(OptionItem.PageofCompensationSectiononFlashForNY8B34AE, out Option<long> option))
                {
                    var programSize = (int)(option.Value * 2);
                    romSize = programSize;
                    data = new byte[programSize];
                    Buffer.BlockCopy(buffer.ToArray(), 0, data, 0, programSize);
                }
                var checksum = ReadFwProgramChecksum(romSize);
                // Rolling-code bytes are skipped only when rolling code is enabled and the
                // configuration asks to skip its verification.
                var skipRollingDataVerify = config.RollingCode.Enable && config.RollingCode.SkipRollingCodeVerify;
                var rollingTempDic = ReadRollingCodeDataByte(otp, config.RollingCode);
                var fwProgramChecksumMatch = OtpUtils.BinProgramDataChecksum(data, skipRollingDataVerify,
                    rollingTempDic, romSize, new ChecksumXorMethod()) ==
                                             checksum;

                // The option block starts right after the full ROM with OCD, independent of the
                // shortened program size above.
                var programSizeInByte = otp.RomWithOcdSize;
                var optionSizeInByte = ChipInformationService.OtpConfigSize(otp);
                var optionChecksum = ReadFwOptionChecksum(programSizeInByte, optionSizeInByte);
                var optionSkipDataTempDic = ReadNY8OptionSkipDataByte(programSizeInByte, otp);
                var fwOptionChecksumMatch = OtpUtils.NY8BinOptionDataChecksum(otp, buffer.ToArray(), programSizeInByte,
                    optionSizeInByte, optionSkipDataTempDic, new ChecksumXorMethod()) == optionChecksum;

                var fwOcdDataChecksumMatch = false;
                // The OCD region is checked only when the program checksum failed and the chip has
                // OCD data that starts inside the ROM. The device checksum of that region is then
                // compared with the stored on-chip debug data.
                if (!fwProgramChecksumMatch && otp.OcdSizeInByte != 0 && otp.OcdStartAddressInByte < otp.RomSizeInByte)
                {
                    var bin = BinFileManager.GetOnChipDebugData(otp.Id);
                    if (bin.Item1)
                    {
                        var fwOcdDataChecksum = ReadFwOcdDataChecksum(otp.OcdStartAddressInByte, otp.OcdSizeInByte);
                        fwOcdDataChecksumMatch = new ChecksumXorMethod().DataChecksumCalculation(bin.Item2, otp.OcdStartAddressInByte) == fwOcdDataChecksum;
                    }
                }
                // The OCD match travels separately, so callers can tell whether a program mismatch
                // is matched by the OCD data.
                binVsOtpCompareResult = new BinVsOtpCompareResult(otp,
                    new CompareResult(fwOptionChecksumMatch, fwProgramChecksumMatch), skipRollingDataVerify,
                    fwOcdDataChecksumMatch);
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            finally
            {
                com.Disconnect();
                Kernel.Cancel_Download_Flag();
            }
        }
        /// <summary>
        /// Reads the combined checksum plus the bytes that a bin-side checksum must take from the
        /// chip: rolling-code bytes keyed by address, and ignored option bytes keyed by offset in
        /// the option block.
        /// </summary>
        public IDeviceResult GetOtpDataChecksum(out Otp otp, out int checksum, out Dictionary<int, byte> programExtraDataList, out Dictionary<int, byte> optionExtraDataList)
        {
            otp = null;
            checksum = 0;
            programExtraDataList = new Dictionary<int, byte>();
            optionExtraDataList = new Dictionary<int, byte>();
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
                var getChipResult = GetOTP(OtpId.Unknown);
                otp = getChipResult.Otp;
                if (!getChipResult.CpPass)
                {
                    return CreateDeviceResult(MessageCode.CP_FAIL_DIE, false);
                }

                if (otp.Id == OtpId.Unknown)
                {
                    return CreateDeviceResult(MessageCode.COB_NOT_FOUND_OTP, false);
                }
                var body = otp;
                if (new[] { ChipFamily.NY8B3Series, ChipFamily.NY8A2Series }.All(family => family != body.Family))
                {
                    return CreateDeviceResult(MessageCode.READ_FAIL, false);
                }
                if (otp.IsProtected)
                {
                    return CreateDeviceResult(MessageCode.COB_HAVE_BE_PROTECTED_OTP, false);
                }
                if (OtpIsEnforceProgram(otp))
                {
                    return CreateDeviceResult(MessageCode.NOT_SUPPORT_ENFORCE_OTP, false);
                }
                var programSizeInByte = otp.RomWithOcdSize;
                var programChecksum = ReadFwProgramChecksum(programSizeInByte);
                var optionSizeInByte = ChipInformationService.OtpConfigSize(otp);
                var optionChecksum = ReadFwOptionChecksum(programSizeInByte, optionSizeInByte);
                // Plain sum of the two device checksums. For example, 0x1234 and 0x0056 give
                // 0x128A. A failed read adds 0.
                checksum = programChecksum + optionChecksum;

                // A default ConfigRollingCode is used here, so the addresses come from
                // GetNY8RollingCodeAddress with default settings.
                programExtraDataList = ReadRollingCodeDataByte(otp, new ConfigRollingCode());
                optionExtraDataList = ReadNY8OptionSkipDataByte(programSizeInByte, otp);

                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            finally
            {
                com.Disconnect();
                Kernel.Cancel_Download_Flag();
            }
        }
        private int ReadFwProgramChecksum(int programSize)
        {
            // The end address is inclusive, so a size of 4096 asks for bytes 0 to 4095. A failed
            // read gives 0.
            if (!com.OtpDataChecksum(0, programSize - 1, out var checksum))
            {
                return 0;
            }
            return (int)checksum;
        }

        private int ReadFwOptionChecksum(int programSize, int optionSize)
        {
            // The option block follows the program. For example, sizes 4096 and 16 cover bytes
            // 4096 to 4111.
            if (!com.OtpDataChecksum(programSize, programSize + optionSize - 1, out var checksum))
            {
                return 0;
            }
            return (int)checksum;
        }

        private int ReadFwOcdDataChecksum(int ocdStartAddress, int ocdSize)
        {
            // Covers ocdSize bytes from ocdStartAddress, end inclusive; a failed read gives 0.
            if (!com.OtpDataChecksum(ocdStartAddress, ocdStartAddress + ocdSize - 1, out var checksum))
            {
                return 0;
            }
            return (int)checksum;
        }

        /// <summary>
        /// All or nothing: one failed byte read returns an empty map, never a partial one.
        /// Addresses must be distinct, since Dictionary.Add throws on a repeated key.
        /// </summary>
        private Dictionary<int, byte> ReadRollingCodeDataByte(Otp otp, ConfigRollingCode configRollingCode)
        {
            var address = OtpUtils.GetNY8RollingCodeAddress(otp, configRollingCode);
            var map = new Dictionary<int, byte>();
            foreach (var i in address)
            {
                if (!com.UploadOtpData(i, otp, FirmwareVersion, out byte dataBytes))
                {
                    return new Dictionary<int, byte>();
                }
                map.Add(i, dataBytes);
            }
            return map;
        }

        /// <summary>
        /// Reads the byte at programSize plus each offset, but stores it under the offset itself.
        /// Keys therefore stay relative to the option block. One failed read returns an empty map.
        /// </summary>
        private Dictionary<int, byte> ReadNY8OptionSkipDataByte(int programSize, Otp otp)
        {
            var address = ChipInformationService.OptionIgnoreAddress(otp);
            var map = new Dictionary<int, byte>();
            foreach (var key in address.Keys)
            {
                if (!com.UploadOtpData(programSize + key, otp, FirmwareVersion, out byte dataBytes))
                {
                    return new Dictionary<int, byte>();
                }
                map.Add(key, dataBytes);
            }
            return map;
        }

        /// <summary>
        /// Only NY8B34AE and NY8A58ED can report this. It tests bit 3 of the byte 31 positions into
        /// the configuration block. Any other chip, or a failed read, gives false.
        /// </summary>
        private bool OtpHasTestCode(Otp otp)
        {
            if (new[] { OtpId.NY8B34AE, OtpId.NY8A58ED }.All(body => body != otp.Id))
            {
                return false;
            }
            var codeChecksumBitAddress = otp.RomWithOcdSize + 31;
            if (!com.UploadOtpData(codeChecksumBitAddress, otp, FirmwareVersion, out byte dataBytes))
            {
                return false;
            }
            return ((dataBytes & 0x08) >> 3 == 1);
        }

        /// <summary>
        /// False when the family defines no enforce-program bit or when the byte cannot be read.
        /// Otherwise OtpUtils decides from that configuration byte.
        /// </summary>
        private bool OtpIsEnforceProgram(Otp otp)
        {
            var enforce = false;
            if (otp.FamilyInfo.EnforceProgramBit != null)
            {
                var enforceSettingAddress = otp.RomWithOcdSize + otp.FamilyInfo.EnforceProgramBit.AddressOffsetFromConfigBlockInByte;
                if (!com.UploadOtpData(enforceSettingAddress, otp, FirmwareVersion, out byte dataBytes))
                {
                    return false;
                }
                enforce = OtpUtils.OtpIsEnforceProgram(dataBytes, otp);
            }
            return enforce;
        }

        /// <summary>
        /// Whether EnforceProgramBit is defined decides whether a read happens, but the byte is
        /// read at the ReleaseModeBit offset. No enforce bit, or a failed read, gives true.
        /// </summary>
        private bool ChipIsReleaseMode(Otp otp)
        {
            if (otp.FamilyInfo.EnforceProgramBit == null)
            {
                return true;
            }
            var enforceProgramAddress = otp.RomWithOcdSize + otp.FamilyInfo.ReleaseModeBit.AddressOffsetFromConfigBlockInByte;
            if (!com.UploadOtpData(enforceProgramAddress, otp, FirmwareVersion, out byte dataBytes))
            {
                return true;
            }
            return OtpUtils.ChipIsReleaseMode(dataBytes, otp);
        }

        /// <summary>
        /// False when the family has no code-checksum bit or the read fails; otherwise OtpUtils
        /// judges the byte.
        /// </summary>
        private bool OtpHasCodeChecksum(Otp otp)
        {
            var codeChecksum = false;
            if (otp.FamilyInfo.CodeChecksumBit != null)
            {
                var codeChecksumBitAddress = otp.RomWithOcdSize + otp.FamilyInfo.CodeChecksumBit.AddressOffsetFromConfigBlockInByte;
                if (!com.UploadOtpData(codeChecksumBitAddress, otp, FirmwareVersion, out byte dataBytes))
                {
                    return false;
                }
                codeChecksum = OtpUtils.OtpHasCodeChecksum(dataBytes, otp);
            }
            return codeChecksum;
        }

        /// <summary>
        /// Reads every byte from address 0 up to 16 past the highest code-checksum address, one
        /// call per byte. For example, a highest address of 0x3FF means 1039 reads. Any failed read
        /// gives a failed result with 0.
        /// </summary>
        private CodeChecksumResult ReadNY9UCodeChecksum(Otp otp)
        {
            var readSize = ChipInformationService.GetCodeChecksumAddress(otp).Max() + 16;
            var buffer = new byte[readSize];
            for (var i = 0; i < readSize; i++)
            {
                if (!com.UploadOtpData(i, otp, FirmwareVersion, out byte dataByte))
                {
                    return new CodeChecksumResult(false, 0);
                }
                buffer[i] = dataByte;
            }
            return ChipInformationService.CalculateCodeChecksum(otp, buffer);
        }

        /// <summary>
        /// Returns 0 when the family has no checksum bit or a read fails. It returns 0xFFFFFF when
        /// the checksum is not enabled. The first two checksum addresses form the low part and the
        /// last two the high part, so at most four addresses fit.
        /// </summary>
        private int ReadCodeChecksum(Otp otp)
        {
            if (otp.FamilyInfo.CodeChecksumBit == null)
            {
                return 0;
            }
            if (IsSupportCodeChecksum(otp))
            {
                var address = ChipInformationService.GetCodeChecksumAddress(otp);
                var msg = new byte[4];
                for (var i = 0; i < address.Count; i++)
                {
                    if (!com.UploadOtpData(address[i], otp, FirmwareVersion, out byte dataByte))
                    {
                        return 0;
                    }
                    msg[i] = dataByte;
                }
                var msb = new[] { msg[2], msg[3] };
                var lsb = new[] { msg[0], msg[1] };
                return OtpUtils.GetOtpCodeChecksum(msb, lsb, otp);
            }
            return 0xFFFFFF;
        }

        /// <summary>
        /// The NY9B_3 generation supports it without a read. Otherwise the enable bit is compared
        /// with EnableValue. For example, with BitOffset 2 and EnableValue 1, the byte 0x04 gives
        /// true and 0x00 gives false.
        /// </summary>
        private bool IsSupportCodeChecksum(Otp otp)
        {
            if (otp.Generation == ChipGeneration.NY9B_3)
            {
                return true;
            }
            if (otp.FamilyInfo.CodeChecksumBit == null)
            {
                return false;
            }
            var codeChecksumBitAddress = otp.RomWithOcdSize + otp.FamilyInfo.CodeChecksumBit.AddressOffsetFromConfigBlockInByte;
            if (!com.UploadOtpData(codeChecksumBitAddress, otp, FirmwareVersion, out byte dataBytes))
            {
                return false;
            }
            return ((dataBytes >> otp.FamilyInfo.CodeChecksumBit.BitOffset) & 0x01) == otp.FamilyInfo.CodeChecksumBit.EnableValue;
        }

        /// <summary>
        /// Same bit test as IsSupportCodeChecksum, using the family's RollingCode bit; no bit
        /// defined, or a failed read, gives false.
        /// </summary>
        private bool OtpHasRollingCode(Otp otp)
        {
            if (otp.FamilyInfo.RollingCode == null)
            {
                return false;
            }
            var enableRollingCodeAddress = otp.RomWithOcdSize + otp.FamilyInfo.RollingCode.AddressOffsetFromConfigBlockInByte;
            if (!com.UploadOtpData(enableRollingCodeAddress, otp, FirmwareVersion, out byte dataBytes))
            {
                return false;
            }
            return ((dataBytes >> otp.FamilyInfo.RollingCode.BitOffset) & 0x01) == otp.FamilyInfo.RollingCode.EnableValue;
        }

        /// <summary>
        /// Reads the family's preset rolling-code addresses in order and lets OtpUtils convert
        /// them. One failed read gives 0.
        /// </summary>
        private int ReadRollingCode(Otp otp)
        {
            var rollingAddress = ChipInformationService.PresetRollingCodeAddress(otp.Family);
            var bytes = new byte[rollingAddress.Count];
            for (var i = 0; i < rollingAddress.Count; i++)
            {
                if (!com.UploadOtpData(rollingAddress[i], otp, FirmwareVersion, out var dataBytes))
                {
                    return 0;
                }
                bytes[i] = dataBytes;
            }
            return OtpUtils.ConvertRollingCodeValue(bytes, otp);
        }
        #endregion verify

        #region get Writer OTP Data
        /// <summary>
        /// Reads one chip byte in its own session. The chip is identified first, and a failed read
        /// gives READ_FAIL with dataBytes left as 0.
        /// </summary>
        private IDeviceResult UploadDataBytes(int startAddress, out byte dataBytes)
        {
            dataBytes = 0;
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
                var otp = GetOTP(OtpId.Unknown).Otp;
                if (otp.Id == OtpId.Unknown)
                {
                    return CreateDeviceResult(MessageCode.COB_NOT_FOUND_OTP, false);
                }

                if (!com.UploadOtpData(startAddress, otp, FirmwareVersion, out dataBytes))
                {
                    return CreateDeviceResult(MessageCode.READ_FAIL, false);
                }
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            finally
            {
                com.Disconnect();
                Kernel.Cancel_Download_Flag();
            }
        }
        #endregion get Writer OTP Data

        #region bin compare
        /// <summary>
        /// Only NY8B073JB is supported, and only when it is not protected. It compares the device
        /// checksum over the image length with the image's own checksum. Rolling-code, trim-offset
        /// and ignored-option bytes are read from the chip and fed into the image-side calculation.
        /// </summary>
        public IDeviceResult BinCompare(IBinFile binFile, IConfigData config)
        {
            if (!DeviceExist)
            {
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
            }
            if (!Kernel.Setup_Download_Flag())
            {
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            }
            var handle = new USBProgressHandle(Handle, DownloadStatus.Verify);
            var progress = 0;
            // The timer is created after the flag checks, so the early returns above need no
            // disposal. It runs the same simulated 1 to 99 progress as StartOperation.
            var timer = new Timer(sender =>
            {
                if (++progress < 100)
                {
                    handle.ProgressChange(progress);
                }
            }, null, 0, 100);
            try
            {
                var getChipResult = GetOTP(OtpId.Unknown);
                var otp = getChipResult.Otp;
                if (!getChipResult.CpPass)
                {
                    return CreateDeviceResult(MessageCode.CP_FAIL_DIE, false);
                }

                if (otp.Id == OtpId.Unknown)
                {
                    return CreateDeviceResult(MessageCode.COB_NOT_FOUND_OTP, false);
                }

                if (otp.Id != OtpId.NY8B073JB)
                {
                    return CreateDeviceResult(MessageCode.DEVICE_NOT_SUPPORT_OPERATION, false);
                }
                if (otp.IsProtected)
                {
                    return CreateDeviceResult(MessageCode.COB_HAVE_BE_PROTECTED_OTP, false);
                }
                var result = BinFileFactory.GetBuffer(otp, binFile, new WriterConfigData(binFile, default(CancellationToken)), out var buffer);
                if (!result.Ok)
                {
                    return result.CreateOtpDeviceResult(DeviceName, otp);
                }

                var addressList = new List<int>();
                if (binFile.IsSupportRollingCode)
                {
                    addressList.AddRange(ChipInformationService.PresetRollingCodeAddress(otp.Family));
                }
                addressList.AddRange(ChipInformationService.OtpTrimOffset(otp));
                addressList.AddRange(ChipInformationService.OptionIgnoreAddress(otp).Keys);

                var bufferSize = (int)buffer.Length;
                var programSize = otp.RomWithOcdSize;
                // Uses the image length, not the chip's ROM size, so both sides cover the same
                // bytes.
                var checksum = ReadFwProgramChecksum(bufferSize);
                var dic = new Dictionary<int, byte>();
                // Bytes that cannot be read are simply left out of the map. An address listed
                // twice makes Dictionary.Add throw.
                foreach (var i in addressList)
                {
                    if (com.UploadOtpData(i, otp, FirmwareVersion, out byte dataBytes))
                    {
                        dic.Add(i, dataBytes);
                    }
                }


                var bufferChecksum = OtpUtils.BinProgramDataChecksum(buffer.ToArray(), true, dic, bufferSize, new ChecksumXorMethod());

                // Jumps the progress to 100 once both checksums are known, whatever the outcome.
                handle.ProgressChange(progress = 100);
                return checksum == bufferChecksum ? CreateDeviceResult(MessageCode.SUCCESS, true) : CreateDeviceResult(MessageCode.FAIL, false);
            }
            finally
            {
                com.Disconnect();
                Kernel.Cancel_Download_Flag();
                timer.Dispose();
            }
        }
        #endregion bin compare


        /// <summary>
        /// One-command session, with the same busy and disconnect handling as the other writer
        /// settings.
        /// </summary>
        public IDeviceResult BuzzerSwitch(bool enable)
        {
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
                if (!com.BuzzerSwitch(enable))
                {
                    return CreateDeviceResult(MessageCode.FAIL, false);
                }
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            finally
            {
                com.Disconnect();
                Kernel.Cancel_Download_Flag();
            }
        }

        /// <summary>
        /// Sends the writer display switch in its own session; a refused command gives FAIL.
        /// </summary>
        public IDeviceResult DisplaySwtich(bool enable)
        {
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
                if (!com.DisplaySwitch(enable))
                {
                    return CreateDeviceResult(MessageCode.FAIL, false);
                }
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            finally
            {
                com.Disconnect();
                Kernel.Cancel_Download_Flag();
            }
        }
        /// <summary>
        /// Locks or unlocks the writer's keys in its own session; a refused command gives FAIL.
        /// </summary>
        public IDeviceResult LockSelectKey(bool isLock)
        {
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
                if (!com.KeyLock(isLock))
                {
                    return CreateDeviceResult(MessageCode.FAIL, false);
                }

                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            finally
            {
                com.Disconnect();
                Kernel.Cancel_Download_Flag();
            }
        }

        /// <summary>
        /// Reads the chip's current rolling code without taking the download flag. Disabled or null
        /// settings, a protected chip, or a chip without rolling code give 0. Auto mode uses the
        /// preset addresses, and custom mode reads the configured word addresses as shown below.
        /// </summary>
        public ulong ReadChipRollingCode(ConfigRollingCode rolingCodeSetting)
        {
            if (rolingCodeSetting?.Enable != true)
            {
                return 0;
            }
            var otp = GetOTP(OtpId.Unknown).Otp;
            if (otp.IsProtected)
            {
                return 0;
            }
            if (!OtpHasRollingCode(otp))
            {
                return 0;
            }
            ulong dataBytes = 0;
            if (rolingCodeSetting.RollingCodeMode == RollingCodeMode.Auto)
            {
                dataBytes = (ulong)ReadRollingCode(otp);
            }
            else
            {
                var bytes = new List<byte>();
                var counter = new List<int>();
                counter.AddRange(rolingCodeSetting.CustomRollingCodeSetting.AddressData);
                // Cmp mode reads the low byte of each word at byte address times two, inverts it,
                // and skips failed reads. For example, addresses 10 and 11 read bytes at 22 and
                // 20. After padding and the reverse below, address 10 gives bits 0 to 7 and
                // address 11 gives bits 8 to 15.
                if (rolingCodeSetting.CustomRollingCodeSetting.InstructionType == InstructionType.Cmp)
                {
                    counter.Reverse();
                    foreach (var i in counter)
                    {
                        if (com.UploadOtpData(i * 2, otp, FirmwareVersion, out byte dataByte))
                        {
                            dataByte = (byte)~dataByte;
                            bytes.Add(dataByte);
                        }
                    }
                    // Pads at the front with zeros to eight bytes. With more than eight bytes the
                    // count is not 8, and the result stays 0.
                    for (var i = bytes.Count; i < 8; i++)
                    {
                        bytes.Insert(0, 0x00);
                    }
                }
                else
                {
                    // Add mode inverts both bytes of each word and keeps 14 bits: the low byte
                    // plus the low six bits of the high byte. Word i is placed at bit i times 14,
                    // so a second address lands at bits 14 to 27.
                    var converTemp = new byte[counter.Count * 2];
                    for (int i = 0, j = 0; i < counter.Count; i++, j += 2)
                    {
                        var dataByte = (byte)0;
                        com.UploadOtpData(counter[i] * 2, otp, FirmwareVersion, out dataByte);
                        converTemp[j] = (byte)~dataByte;
                        com.UploadOtpData(counter[i] * 2 + 1, otp, FirmwareVersion, out dataByte);
                        converTemp[j + 1] = (byte)~dataByte;

                        var tempData = ((converTemp[j + 1] & 0x3F) << 8) | (converTemp[j] & 0xFF);
                        dataBytes |= ((ulong)tempData) << (i * 14);
                    }
                }
                // In Add mode the byte list stays empty, so the packed 14-bit value is kept.
                bytes.Reverse();
                if (bytes.Count == 8)
                {
                    dataBytes = BitConverter.ToUInt64(bytes.ToArray(), 0);
                }
            }
            return dataBytes;
        }

        /// <summary>
        /// Programs an EEPROM image. It takes the chip's template bin, writes eepromData into that
        /// image's EEPROM area, then, as action requests, downloads the image, writes the
        /// EEPROM-mode configuration and runs the external-memory operation. Any exception gives
        /// FAIL.
        /// </summary>
        public IDeviceResult ExecuteEEPROMAction(byte[] eepromData, DeviceAction deviceAction, OtpId otpId, ActionType action, IBinFile sourceBinFile)
        {
            var handle = new USBProgressHandle(Handle, DownloadStatus.Prepare);
            var progressCount = GetProgressCount(action);
            var progressAddCountIndex = 0;
            try
            {
                if (!DeviceExist)
                {
                    return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
                }

                if (!Kernel.Setup_Download_Flag())
                {
                    return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
                }

                // For external-memory actions the chip is read from the writer first and must
                // match otpId, or SELECT_IC_NOT_MATCH is returned.
                if (action.HasFlag(ActionType.External_Erase) || action.HasFlag(ActionType.External_BlankCheck) || action.HasFlag(ActionType.External_Program) || action.HasFlag(ActionType.External_Verify))
                {
                    var tempChipResult = GetOTP(OtpId.Unknown, false, true);
                    var temp = tempChipResult.Otp;
                    if (!tempChipResult.CpPass)
                    {
                        return CreateDeviceResult(MessageCode.CP_FAIL_DIE, false);
                    }

                    if (temp.Id == OtpId.Unknown)
                    {
                        return CreateDeviceResult(MessageCode.COB_NOT_FOUND_OTP, false);
                    }

                    if (temp.Id != otpId)
                    {
                        return CreateDeviceResult(MessageCode.SELECT_IC_NOT_MATCH, false);
                    }
                }

                var getChipResult = GetOTP(otpId, false, true);
                var otp = getChipResult.Otp;
                if (!getChipResult.CpPass)
                {
                    return CreateDeviceResult(MessageCode.CP_FAIL_DIE, false);
                }

                if (otp.Id == OtpId.Unknown)
                {
                    return CreateDeviceResult(MessageCode.COB_NOT_FOUND_OTP, false);
                }

                var supportResult = ChipInformationService.SupportOTPDevice(this, otp);
                if (!supportResult.Support)
                {
                    return supportResult.NotSupportErrorMsg(otp.Id);
                }

                if (otp.OtpDownloadInformation == null)
                {
                    return CreateDeviceResult(MessageCode.OTP_CONFIG_CHIP_NOT_MATCH, false);
                }


                // Item1 is the result, Item2 the template bin, and Item3 tells whether the default
                // file was used. Item3 is passed on to EEPROMModeWriteConfigure.
                var getChipTemplateBinResult = OtpUtils.GetChipTemplateBin(sourceBinFile, otpId, otp, this);
                if (!getChipTemplateBinResult.Item1.Success)
                {
                    return CreateDeviceResult(getChipTemplateBinResult.Item1.ErrorCode, false);
                }
                var tempBinFile = getChipTemplateBinResult.Item2;
                var eepromUsedDefaultFile = getChipTemplateBinResult.Item3;


                var config = new WriterConfigData(tempBinFile, default(CancellationToken));
                config.DeviceAction = deviceAction;
                IBuffer buffer = null;
                if (tempBinFile != null)
                {
                    var linkOtpResult = GetOTP(otpId, true, true);
                    var linkOtp = linkOtpResult.Otp;
                    if (linkOtp.Id != OtpId.Unknown)
                    {
                        if (new[] { ChipFamily.NY8B3Series, ChipFamily.NY8A2Series }.Any(family => family == linkOtp.Family))
                        {
                            var globalBufferResult = GetBuffer(linkOtp, tempBinFile, config, out buffer);
                            if (!globalBufferResult.Success)
                            {
                                return globalBufferResult;
                            }
                        }
                    }

                    var bufferResult = GetBuffer(otp, tempBinFile, config, out buffer, false);
                    if (!bufferResult.Success)
                    {
                        return bufferResult;
                    }

                    // EEPROM size in bytes taken from the mask-ROM body. A body that is missing or
                    // not NY8MaskRom gives 0, and an empty area then changes nothing.
                    var eepromAddress = (MaskRomManager.GetBody(otp.Id.GetDescription()) as NY8MaskRom)?.EEPROMSizeInByte ?? 0;

                    var bufferByte = Enumerable.Repeat((byte)255, eepromAddress).ToArray();
                    // Pads the data with 0xFF and cuts it to the EEPROM size. For example, a size
                    // of 256 with 100 data bytes fills offsets 15872 to 15971 with data and 15972
                    // to 16127 with 0xFF.
                    Buffer.BlockCopy(eepromData, 0, bufferByte, 0, (eepromData.Length > eepromAddress ? eepromAddress : eepromData.Length));

                    var bufferArr = buffer.ToArray();
                    Buffer.BlockCopy(bufferByte, 0, bufferArr, 15872, bufferByte.Length);

                    var stream = new MemoryStream();
                    stream.Write(bufferArr, 0, bufferArr.Length);
                    stream.Close();

                    // MemoryStream.ToArray still works after Close. The new buffer wraps the
                    // patched bytes and keeps the original buffer's OTP information.
                    buffer = new USBOtpBuffer(stream.ToArray(), buffer as IOtpBuffer);
                }

                if (action.HasFlag(ActionType.Download))
                {
                    handle.Status = DownloadStatus.Download;
                    handle.Handle = new USBRangeProgressHandler(Handle, progressAddCountIndex++, progressCount);

                    if (buffer == null)
                    {
                        return CreateOtpDeviceResult(MessageCode.BIN_FILE_ERROR, otp, false);
                    }


                    // Unlike Download, the image is written straight from buffer.ToArray without
                    // an extra copy, then read back for comparison.
                    if (!com.Write(1, buffer.ToArray(), 0x60, FirmwareMaxSize, new RangeProgressHandler(handle, 0, 50)))
                    {
                        return CreateOtpDeviceResult(MessageCode.DOWNLOAD_FAIL, otp, false);
                    }
                    if (!ContentVerify(buffer.ToArray(), new RangeProgressHandler(handle, 51, 100)))
                    {
                        return CreateOtpDeviceResult(MessageCode.DOWNLOAD_FAIL, otp, false);
                    }
                }

                if (action.HasFlag(ActionType.TurnON))
                {
                    if (buffer == null)
                    {
                        return CreateOtpDeviceResult(MessageCode.BIN_FILE_ERROR, otp, false);
                    }
                    if (!(config is WriterConfigData deviceConfig))
                    {
                        return CreateOtpDeviceResult(MessageCode.DOWNLOAD_FAIL, otp, false);
                    }
                    var otpConfigData = new OtpDownloadConfigData(otp, deviceConfig)
                    {
                        Buffer = buffer,
                        BinFile = tempBinFile
                    };
                    if (!com.EEPROMModeWriteConfigure(otpConfigData, eepromUsedDefaultFile))
                    {
                        return CreateOtpDeviceResult(MessageCode.DOWNLOAD_FAIL, otp, false);
                    }
                }

                // Reads the chip again before the operation. Only external-memory actions run
                // here, so OTP actions in the flags are ignored.
                otp = GetOTP(OtpId.Unknown, false, true).Otp;
                if (OtpUtils.SupportExternalMemoryAction(action))
                {
                    handle.Status = DownloadStatus.Write;
                    handle.Handle = new USBRangeProgressHandler(Handle, progressAddCountIndex++, progressCount);
                    var result = StartOperation(otp, action, handle);
                    if (!result.Success)
                    {
                        return result;
                    }
                }
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            catch (Exception)
            {
                return CreateDeviceResult(MessageCode.FAIL, false);
            }
            finally
            {
                com.Disconnect();
                Kernel.Cancel_Download_Flag();
            }

        }

        /// <summary>
        /// Reads 16384 bytes of writer flash and returns the EEPROM-sized slice that starts at
        /// offset 15872. This is the same area ExecuteEEPROMAction fills. An unknown size gives an
        /// empty array.
        /// </summary>
        internal IDeviceResult UploadWriterEEPROMData(OtpId otpId, out byte[] dumpEepromData)
        {
            dumpEepromData = new byte[0];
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
                if (!com.DumpFlashContent(16384, out var bytes, new NullProgressHandler()) || bytes.Length == 0)
                {
                    return CreateDeviceResult(MessageCode.READ_FAIL, false);
                }

                var eepromAddress = (MaskRomManager.GetBody(otpId.GetDescription()) as NY8MaskRom)?.EEPROMSizeInByte ?? 0;
                dumpEepromData = new byte[eepromAddress];
                Buffer.BlockCopy(bytes, 15872, dumpEepromData, 0, eepromAddress);

                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            catch (Exception)
            {
                return CreateDeviceResult(MessageCode.DEVICE_ERROR, false);
            }
            finally
            {
                com.Disconnect();
                Kernel.Cancel_Download_Flag();
            }
        }

        /// <summary>
        /// Reads the EEPROM straight from the chip, sized by its mask-ROM body. A chip without
        /// EEPROM size gives NOT_SUPPORT_EEPROM.
        /// </summary>
        public IDeviceResult ReadEEPROMData(out byte[] dumpEepromData)
        {
            dumpEepromData = new byte[0];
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
                var getChipResult = GetOTP(OtpId.Unknown);
                var otp = getChipResult.Otp;
                if (!getChipResult.CpPass)
                {
                    return CreateDeviceResult(MessageCode.CP_FAIL_DIE, false);
                }

                if (otp.Id == OtpId.Unknown)
                {
                    return CreateDeviceResult(MessageCode.COB_NOT_FOUND_OTP, false);
                }
                if (otp.IsProtected)
                {
                    return CreateDeviceResult(MessageCode.COB_HAVE_BE_PROTECTED_OTP, false);
                }

                var eepromAddress = (MaskRomManager.GetBody(otp.Id.GetDescription()) as NY8MaskRom)?.EEPROMSizeInByte ?? 0;
                if (eepromAddress == 0)
                {
                    return CreateDeviceResult(MessageCode.NOT_SUPPORT_EEPROM, false);
                }

                dumpEepromData = com.UploadEEPROMData(eepromAddress);
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            catch (Exception)
            {
                return CreateDeviceResult(MessageCode.READ_FAIL, false);
            }
            finally
            {
                com.Disconnect();
                Kernel.Cancel_Download_Flag();
            }
        }

        /// <summary>
        /// Returns the writer's setting bytes together with the 4096 bytes found at offset 16384 of
        /// a 20480-byte flash dump. The out value starts as two empty arrays, so it is never null.
        /// </summary>
        public IDeviceResult ReadDeviceConfig(out IDeviceConfigData deviceConfigData)
        {
            deviceConfigData = new NY8OtpWriterConfigData(new byte[0], new byte[0]);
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
                if (!com.ReadConfigBufferData(out var settingBytes) || settingBytes.Length == 0)
                {
                    return CreateDeviceResult(MessageCode.DEVICE_ERROR, false);
                }

                if (!com.DumpFlashContent(20480, out var bytes, new NullProgressHandler()))
                {
                    return CreateDeviceResult(MessageCode.DEVICE_ERROR, false);
                }

                var eep = new byte[4096];
                Buffer.BlockCopy(bytes, 16384, eep, 0, eep.Length);

                deviceConfigData = new NY8OtpWriterConfigData(settingBytes, eep);
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            finally
            {
                Kernel.Cancel_Download_Flag();
            }
        }

        /// <summary>
        /// A dumpDataSize of 0 reads the full ROM with OCD plus the configuration block, and any
        /// other value reads that many bytes. A null or empty dump gives READ_FAIL.
        /// </summary>
        IDeviceResult IGetOtpData.GetOtpData(int dumpDataSize, out byte[] dumpDataBytes, bool engineerMode, byte vddIndex)
        {
            dumpDataBytes = null;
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
                var getChipResult = GetOTP(OtpId.Unknown);
                var otp = getChipResult.Otp;
                if (!getChipResult.CpPass)
                {
                    return CreateDeviceResult(MessageCode.CP_FAIL_DIE, false);
                }

                if (otp.Id == OtpId.Unknown)
                {
                    return CreateDeviceResult(MessageCode.COB_NOT_FOUND_OTP, false);
                }
                if (otp.IsProtected)
                {
                    return CreateDeviceResult(MessageCode.COB_HAVE_BE_PROTECTED_OTP, false);
                }
                var length = dumpDataSize == 0 ? (otp.RomWithOcdSize + ChipInformationService.OtpConfigSize(otp)) : dumpDataSize;
                dumpDataBytes = com.DumpOtpContent(length, VddVoltage.Unknown, new NullProgressHandler());
                if (dumpDataBytes == null || dumpDataBytes.Length == 0)
                {
                    return CreateOtpDeviceResult(MessageCode.READ_FAIL, otp, false);
                }
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            finally
            {
                Kernel.Cancel_Download_Flag();
            }
        }

        /// <summary>
        /// This base version reports an update as available at the current version, whatever device
        /// path is given; subclasses may override it.
        /// </summary>
        public virtual (bool FirmwareUpdate, int LatestVersion) CheckFirmwareUpdate(object devicePath)
        {
            return (true, FirmwareVersion);
        }

        /// <summary>
        /// Delegates to the base class's GetDevicePath.
        /// </summary>
        public List<object> GetDevicePathList() => GetDevicePath();
    }
}
