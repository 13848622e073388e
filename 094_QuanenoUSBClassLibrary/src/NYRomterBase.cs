/*
 * Drives a Romter programmer over USB. It identifies the evaluation chip on the board, then
 * writes, erases, verifies and runs program data or SPI flash images, and it updates the
 * programmer's own firmware. Every device operation first takes the kernel's download flag, which
 * it reports as DEVICE_IS_BUSY when the flag can't be taken. It then builds a fresh command
 * object, works through GetEV and the command calls, and releases the flag in a finally block or
 * on each return path. The command object is shared mutable state: SPI steps swap it for the SPI
 * variant, so later operations rebuild it before use. The dialog-based overloads run this same
 * work on a worker thread and marshal progress to the UI.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using Quaneno.Core;
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Bin.Utils;
using Quaneno.USBClassLibrary.Progress;
using Quaneno.USBClassLibrary.Dialog;
using Quaneno.USBClassLibrary.USBClassBase;
using Quaneno.USBClassLibrary.Util;
using Quaneno.USBClassLibrary.NYDevices.Romter.Command;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.Properties;


namespace Quaneno.USBClassLibrary
{
    public abstract class absNYRomter : absDeviceBase, IRomterDevice, IBinCompareableDevice, IDownloadabledDevice, IUpdateFirmware, ISPIFlashDevice, IEVDevice
    {
        /// <summary>
        /// Current command channel. Download, BinCompare, GetEvType and HasSpiFlashChip replace it
        /// with a plain CSIRomterCommand. DownloadSPI and BinCompare may switch it to
        /// CSIRomterCommand_SPI partway through.
        /// </summary>
        CSIRomterCommand com;
        /// <summary>
        /// Created on the first device-added event by Initialize and reused afterwards, with only
        /// its Info refreshed.
        /// </summary>
        USBKernel kernel;

        public static int CURRENT_DRIVER
        {
            get
            {
                return 4099;
            }
        }

        #region Protected Methods

        protected absNYRomter(Guid classId, bool autoUpdateFirmware = true)
            : base(classId, autoUpdateFirmware)
        {
        }

        /// <summary>
        /// Initialize runs before the base handler, so the kernel, command object and
        /// FirmwareVersion are already set when the base handler is reached.
        /// </summary>
        protected override void OnDeviceAdded(USBDeviceInfo obj)
        {
            Initialize(obj);
            base.OnDeviceAdded(obj);
        }

        /// <summary>
        /// When another matching device is still present, the kernel is re-pointed at the event's
        /// device info and the firmware version is re-read.
        /// </summary>
        protected override void OnDeviceRemoved(USBDeviceInfo obj)
        {
            if (DeviceExist)
                Initialize(obj);
            base.OnDeviceRemoved(obj);
        }

        #endregion

        /// <summary>
        /// The kernel must exist before the firmware version is read and before the command object
        /// wraps it. An automatic update here can show the upgrade dialog during device arrival.
        /// </summary>
        private void Initialize(USBDeviceInfo obj)
        {
            if (kernel == null)
                kernel = new USBKernel(obj);
            else
                kernel.Info = obj;
            //Get Firmware Version   

            FirmwareVersion = kernel.GetFirmwareVersion();
            //Initialize Command
            if (com == null)
                com = new CSIRomterCommand(kernel);
            //Auto Update Firmware if Need It
            if (AutoUpdateFirmware)
                UpdateFirmware(true);
        }

        #region IUpdateObj Members

        /// <summary>
        /// Byte limit enforced by DownloadData and DownloadSPI and passed to every WriteData and
        /// VerifyData call.
        /// </summary>
        public abstract int SupportMaxSize { get; }

        public abstract bool UpdateFirmware(bool isShowUi = true);

        public abstract bool ManualUpdateFirmware(bool isShowUi = true);

        #endregion

        /// <summary>
        /// False covers a busy device, an unidentified chip and an unsupported VALRATRA chip alike,
        /// since only result.Success is kept.
        /// </summary>
        public bool HasEvChip
        {
            get
            {
                // The command object is rebuilt in GetEvType, once the busy flag is held, because an
                // SPI operation may have left it as the SPI variant.
                Ev ev;
                var result = GetEvType(out ev);
                return result.Success;
            }
        }

        #region Download

        /// <summary>
        /// Runs the path-based download on a Task while a modal DownloadWindow is shown. The
        /// dialog's token source lets it cancel the work. The return value defaults to
        /// DOWNLOAD_FAIL if the task never runs.
        /// </summary>
        public IDeviceResult Download(string path, object obj)
        {
            var cts = new CancellationTokenSource();
            var dialog = new DownloadWindow(this, obj, true, cts);
            IDeviceResult result = CreateDeviceResult(MessageCode.DOWNLOAD_FAIL, false);
            var culture = Thread.CurrentThread.CurrentCulture;
            // The worker thread gets the caller's culture so localized messages match the UI
            // thread.
            var t = new Task(() => {
                try
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                    Thread.CurrentThread.CurrentUICulture = culture;
                    // Each progress event is pushed to the dialog synchronously through its
                    // dispatcher. The handler is added on every call and is not removed here.
                    ProgressValueChanged += new ProgressValueEventHandle(e => dialog.Dispatcher.Invoke(new Action<ProgressEventArgs>(dialog.ChangedValue), e));
                    result = Download(path, cts.Token);
                }
                catch
                {
                    result = CreateDeviceResult(MessageCode.DOWNLOAD_FAIL, false);
                }
                finally
                {
                    // Closing the dialog from the finally block ends ShowDialog even when the
                    // download throws.
                    dialog.Dispatcher.Invoke(new System.Action(dialog.EnforceClose), null);
                }
            }, cts.Token);
            // Starting the task only after the window's source is initialized ensures the
            // dispatcher calls above have a live window to target.
            dialog.SourceInitialized += delegate {
                t.Start();
            };
            dialog.ShowDialog();
            return result;
        }

        /// <summary>
        /// A readable bin file is wrapped in WriterConfigData together with the token, so
        /// DownloadPackBin can read the chip and external-memory enable flags from it.
        /// </summary>
        public IDeviceResult Download(string path, CancellationToken cancellationToken = default(CancellationToken))
        {
            var result = BinFileManager.Read(path);
            if (!result.IsReadOk)
                return CreateDeviceResult(MessageCode.BIN_FILE_ERROR, false);
            return Download(result.BinFile, new WriterConfigData(result.BinFile, cancellationToken));
        }

        /// <summary>
        /// Used by the Execute overloads; the given config is passed through unchanged, so
        /// cancellation exists only if it implements ICancelConfigData.
        /// </summary>
        IDeviceResult Download(string path, ConfigData configData)
        {
            var result = BinFileManager.Read(path);
            if (!result.IsReadOk)
                return CreateDeviceResult(MessageCode.BIN_FILE_ERROR, false);
            return Download(result.BinFile, configData);
        }

        /// <summary>
        /// Checks in order: bin file present, device connected, not already cancelled, busy flag
        /// taken. The flag is released in the finally block whichever branch returns. NY6 files
        /// with an SPI pack go to DownloadPackBin. NYH files need a HANA board and go to
        /// DownloadSPI. All others are written and run through DownloadData.
        /// </summary>
        public IDeviceResult Download(IBinFile binFile, ConfigData config)
        {
            if (binFile == null)
            {
                return CreateDeviceResult(MessageCode.BIN_FILE_ERROR, false);
            }
            // check connection
            if (!DeviceExist)
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);

            // A config without a cancel token gets CancellationToken.None, which can never be
            // cancelled.
            var cancelToken = (config as ICancelConfigData)?.Token ?? CancellationToken.None;
            if (cancelToken.IsCancellationRequested)
                return CreateDeviceResult(MessageCode.CANCEL, false);

            if (!kernel.Setup_Download_Flag())
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            // A fresh plain command object is needed because an earlier SPI operation may have
            // left the SPI variant in place.
            com = new CSIRomterCommand(kernel);
            try
            {
                if (!com.Reset())
                    return CreateDeviceResult(MessageCode.RESET_FAIL, false);
                if (binFile.Chip.ChipFamily == ChipFamily.NY6 && Bin.Utils.BinFileUtility.HasSPIFlashPackBinFile(binFile))
                    return DownloadPackBin(binFile, config);
                if (binFile.Chip.ChipFamily == ChipFamily.NYH)
                {
                    var evPair = GetEV();
                    var ev = evPair.Key;
                    if (ev == null || ev.Id == EvId.UNKNOW)
                        return CreateDeviceResult(MessageCode.COB_NOT_FOUND, false);

                    IBuffer buffer;
                    var result = BinFileFactory.GetBuffer(ev, binFile, config, out buffer);
                    if (!result.Ok)
                        return BinFileFactory.CreateDeviceResult(result, DeviceName, ChipInformationService.EV_Board_HardwareName(ev.Family));
                    // The buffer is built before this check, so a bad buffer reports its own error
                    // even on a non-HANA board.
                    if (ev.Id != EvId.HANA || binFile.Chip.ChipSeries != ChipSeries.ROMTER)
                        return new DeviceResult(MessageCode.BIN_NOT_MATCH_DEVICE, ChipInformationService.EV_Board_HardwareName(ev.Family), false);
                    return DownloadSPI(buffer, Handle, cancelToken);
                }


                // The chip ID is read again here; the NYH branch above returns in every case, so
                // this read is only reached for other families.
                var evPair2 = GetEV();
                // A false flag means an VALRATRA chip was found but its second ID read did not resolve
                // to a known chip.
                if (!evPair2.Value)
                {
                    return CreateDeviceResult(MessageCode.ROMTER_VERA_NOT_SUPPORT_VALRATRA, false);
                }
                
                var ev2 = evPair2.Key;
                if (ev2 == null || ev2.Id == EvId.UNKNOW)
                    return CreateDeviceResult(MessageCode.COB_NOT_FOUND, false);
                IBuffer buffer2;
                var result2 = BinFileFactory.GetBuffer(ev2, binFile, config, out buffer2);
                if (!result2.Ok)
                    return BinFileFactory.CreateDeviceResult(result2, DeviceName, ChipInformationService.EV_Board_HardwareName(ev2.Family));
                // executeRun is true, so the chip is started after verification.
                return DownloadData(buffer2, Handle, true, cancelToken);
            }
            finally
            {
                // Runs even when a branch above returns early, so the device is never left marked
                // busy by this method.
                kernel.Cancel_Download_Flag();
            }
            
        }

        /// <summary>
        /// Writes a NY6 file that carries both main program data and an SPI flash image. The main
        /// part is written first into progress 0–50 and the SPI part into 51–100. The
        /// WriterConfigData enable flags choose which parts are written. With neither part enabled,
        /// nothing is written and success is returned.
        /// </summary>
        IDeviceResult DownloadPackBin(IBinFile bin, IConfigData config)
        {
            var ev = GetEV().Key;
            if (ev == null || ev.Id == EvId.UNKNOW)
                return CreateDeviceResult(MessageCode.COB_NOT_FOUND, false);
            IBuffer buffer;
            IBinFile spiFlashBin;
            var result = BinFileFactory.GetSPIBuffer(bin, out buffer, out spiFlashBin);
            if (result.Ok && buffer != null)
            {
                bool hasMainPart = true;
                bool hasSpiPart = true;
                var parts = config as WriterConfigData;
                if (parts != null)
                {
                    hasMainPart = parts.DeviceAction.ChipAction.Enable;
                    hasSpiPart = parts.DeviceAction.ExternalMemoryAction.Enable;
                }
                var cancelToken = (config as ICancelConfigData)?.Token ?? CancellationToken.None;
                if (hasMainPart)
                {
                    IBuffer mainPartBuffer;
                    var r = BinFileFactory.GetBuffer(ev, bin, config, out mainPartBuffer);
                    if (r.Ok)
                    {

                        // The chip is run after writing only when no SPI part follows; otherwise
                        // DownloadSPI performs the final reset and run.
                        var write = DownloadData(mainPartBuffer, new RangeProgressHandler(Handle, 0, 50), !hasSpiPart, cancelToken);
                        if (!write.Success)
                            return write;
                    }
                    else return BinFileFactory.CreateDeviceResult(r, DeviceName, ChipInformationService.EV_Board_HardwareName(ev.Family));
                }
                if (hasSpiPart)
                    return DownloadSPI(buffer, new RangeProgressHandler(Handle, 51, 100), cancelToken);
            }
            else return BinFileFactory.CreateDeviceResult(result, DeviceName, ChipInformationService.EV_Board_HardwareName(ev.Family));
            return CreateDeviceResult(MessageCode.DOWNLOAD_SUCCESS, true);
        }

        /// <summary>
        /// The image must be smaller than the flash size found by ID lookup. For example, a flash
        /// with ROM 0x100000 accepts at most 0xFFFFF bytes. Progress runs erase 0–30, write 31–60
        /// and verify 61–98 capped at 99, then reports 100 only after the chip has been reset and
        /// run.
        /// </summary>
        IDeviceResult DownloadSPI(IBuffer buffer, IProgressHandler handle, CancellationToken cancellationToken)
        {
            if (buffer == null || buffer.Length < 1)
            {
                return CreateDeviceResult(MessageCode.BIN_FILE_ERROR, false);
            }
            if (buffer.Length > SupportMaxSize)
                return CreateDeviceResult(MessageCode.BIN_FILE_OVER_SIZE, false);
            // Copies exactly buffer.Length bytes from the buffer's array into a new array that is
            // used for every later step.
            byte[] byteArray = new byte[(int)buffer.Length];
            Buffer.BlockCopy(buffer.ToArray(), 0, byteArray, 0, byteArray.Length);

            byte[] value;
            if(com.GetSPIID(out value))
            {
                var manufacturerId = value[0];
                // The device ID is bytes 1 and 2 taken big-endian. For example, a reply of 0x12
                // 0x34 0x56 gives manufacturer 0x12 and device 0x3456.
                var deviceId = ((value[1] << 8) & 0xff00) |
                    (value[2] & 0xff);
                ISPIFlash flash = SPIFlashManager.GetSpiFlash(manufacturerId, deviceId);
                if (flash != null && flash.ROM != 0)
                {
                    if (buffer.Length >= flash.ROM)
                        return CreateDeviceResult(MessageCode.BIN_FILE_OVER_SIZE, false);
                    // The switch to the SPI command variant happens only after a known flash is
                    // found, so every following erase, write and verify goes to the SPI flash.
                    com = new CSIRomterCommand_SPI(kernel);
                }
                else return CreateDeviceResult(MessageCode.SPIFLASH_ERROR, false);
            }else
                return CreateDeviceResult(MessageCode.SPIFLASH_ERROR, false);

            if (cancellationToken.IsCancellationRequested) return CreateDeviceResult(MessageCode.CANCEL, false);
            var progress = new USBProgressHandle(new RangeProgressHandler(handle, 0, 30), DownloadStatus.Erase);
            // Only the length of the image is erased, not the whole flash.
            if (!com.EraseFlash((uint)byteArray.Length, progress))
                return CreateDeviceResult(MessageCode.ERASE_FAIL, false);

            if (cancellationToken.IsCancellationRequested) return CreateDeviceResult(MessageCode.CANCEL, false);
            progress = new USBProgressHandle(new RangeProgressHandler(handle, 31, 60), DownloadStatus.Download);
            // When WriteData fails, a requested cancellation is reported as CANCEL rather than as
            // a write failure.
            if (!com.WriteData(byteArray, progress, SupportMaxSize, cancellationToken))
                return CreateDeviceResult(
                    cancellationToken.IsCancellationRequested ? MessageCode.CANCEL : MessageCode.WRITE_FAIL, false);

            if (cancellationToken.IsCancellationRequested) return CreateDeviceResult(MessageCode.CANCEL, false);
            progress = new USBProgressHandle(new RangeProgressHandler(handle, 61, 98), DownloadStatus.Verify)
            {
                Max = 99
            };
            if (!com.VerifyData(byteArray, progress, SupportMaxSize, cancellationToken))
                return CreateDeviceResult(
                    cancellationToken.IsCancellationRequested ? MessageCode.CANCEL : MessageCode.VERIFY_ERROR, false);
            if (!com.Reset())
                return CreateDeviceResult(MessageCode.RESET_FAIL, false);
            if (!com.Run())
                return CreateDeviceResult(MessageCode.RUN_FAIL, false);
            // A new handle at the full range reports 100 once everything has succeeded.
            new USBProgressHandle(handle, DownloadStatus.Verify).ProgressChange(100);
            return CreateDeviceResult(MessageCode.DOWNLOAD_SUCCESS, true);
        }

        /// <summary>
        /// Writes into progress 0–50, resets the chip, then verifies into 51–98 capped at 99.
        /// Cancellation is checked between steps. Passing executeRun as false leaves the chip
        /// stopped so a later SPI step can finish the job.
        /// </summary>
        IDeviceResult DownloadData(IBuffer buffer, IProgressHandler handle, bool executeRun = true,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            if (buffer == null || buffer.Length < 1)
            {
                return CreateDeviceResult(MessageCode.BIN_FILE_ERROR, false);
            }

            if (buffer.Length > SupportMaxSize)
                return CreateDeviceResult(MessageCode.BIN_FILE_OVER_SIZE, false);

            // The buffer is copied element by element through its indexer.
            var byteArray = new byte[buffer.Length];
            for (int i = 0; i < buffer.Length; i++)
                byteArray[i] = buffer[i];

            var progress = new USBProgressHandle(new RangeProgressHandler(handle, 0, 50), DownloadStatus.Download);
            if (!com.WriteData(byteArray, progress, SupportMaxSize, cancellationToken))
                return CreateDeviceResult(
                    cancellationToken.IsCancellationRequested ? MessageCode.CANCEL : MessageCode.WRITE_FAIL, false);

            if (cancellationToken.IsCancellationRequested) return CreateDeviceResult(MessageCode.CANCEL, false);
            // The reset sits between writing and verifying, so verification reads the data after a
            // reset.
            if (!com.Reset())
                return CreateDeviceResult(MessageCode.RESET_FAIL, false);

            if (cancellationToken.IsCancellationRequested) return CreateDeviceResult(MessageCode.CANCEL, false);
            progress = new USBProgressHandle(new RangeProgressHandler(handle, 51, 98), DownloadStatus.Verify)
            {
                Max = 99
            };

            if (!com.VerifyData(byteArray, progress, SupportMaxSize, cancellationToken))
                return CreateDeviceResult(
                    cancellationToken.IsCancellationRequested ? MessageCode.CANCEL : MessageCode.VERIFY_ERROR, false);

            if (cancellationToken.IsCancellationRequested) return CreateDeviceResult(MessageCode.CANCEL, false);
            if (executeRun)
            {
                if (!com.Run())
                    return CreateDeviceResult(MessageCode.RUN_FAIL, false);
            }
            new USBProgressHandle(handle, DownloadStatus.Verify).ProgressChange(100);
            return CreateDeviceResult(MessageCode.DOWNLOAD_SUCCESS, true);
        }

        #endregion

        #region IDownLoadObj Members

        #region Compare

        /// <summary>
        /// Reads back and compares device contents with the bin file without writing. Main data is
        /// checked for every family except NYH, into progress 0–50. On a HANA board, NYH files and
        /// files carrying an SPI pack also have their SPI image checked, into 51–99.
        /// </summary>
        public IDeviceResult BinCompare(IBinFile binFile, IConfigData config)
        {
            if (binFile == null)
            {
                return CreateDeviceResult(MessageCode.BIN_FILE_ERROR, false);
            }

            // HasSpiFlashChip takes and releases the download flag itself, so it is read before
            // this method takes the flag.
            var isHaveSpiFlashChip = HasSpiFlashChip;

            // check connection
            if (!DeviceExist)
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);

            if (!kernel.Setup_Download_Flag())
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            com = new CSIRomterCommand(kernel);
            var progress = new USBProgressHandle(Handle, DownloadStatus.Verify);
            try
            {
                if (!com.Reset())
                    return CreateDeviceResult(MessageCode.RESET_FAIL, false);
                var evPair = GetEV();
                var ev = evPair.Key;
                // Reports the unsupported-VALRATRA message only for a VALRATRA file when the
                // second chip ID did not resolve; other files fall through to the COB_NOT_FOUND
                // check.
                if (!evPair.Value &&
                    binFile.Chip.ChipFamily == ChipFamily.VALRATRA && (ev == null || ev.Family == binFile.Chip.ChipFamily))
                {
                    return CreateDeviceResult(MessageCode.ROMTER_VERA_NOT_SUPPORT_VALRATRA, false);
                }

                if (ev == null || ev.Id == EvId.UNKNOW)
                    return CreateDeviceResult(MessageCode.COB_NOT_FOUND, false);
                IBuffer buffer;
                var result = BinFileFactory.GetBuffer(ev, binFile, config, out buffer);
                if (!result.Ok)
                    return BinFileFactory.CreateDeviceResult(result, DeviceName, ChipInformationService.EV_Board_HardwareName(ev.Family));
                if (binFile.Chip.ChipFamily != ChipFamily.NYH)
                {
                    var datas = new byte[buffer.Length];
                    for (int i = 0; i < buffer.Length; i++)
                        datas[i] = buffer[i];
                    if (!com.VerifyData(datas, new RangeProgressHandler(progress, 0, 50), SupportMaxSize, CancellationToken.None))
                    {
                        return CreateDeviceResult(MessageCode.VERIFY_ERROR, false);
                    }
                }

                if (ev.Id == EvId.HANA)
                {
                    if (Bin.Utils.BinFileUtility.HasSPIFlashPackBinFile(binFile) || binFile.Chip.ChipFamily == ChipFamily.NYH)
                    {
                        IBuffer spiFlashBuffer;
                        IBinFile spiFlashBin;
                        var r = BinFileFactory.GetSPIBuffer(binFile, out spiFlashBuffer, out spiFlashBin);
                        if (spiFlashBuffer == null || !r.Ok)
                        {
                            return BinFileFactory.CreateDeviceResult(r, DeviceName, ChipInformationService.EV_Board_HardwareName(ev.Family));
                        }
                        // The SPI command variant is used only if the earlier probe found a known
                        // flash; otherwise the compare fails with SPIFLASH_ERROR.
                        if (isHaveSpiFlashChip)
                        {
                            com = new CSIRomterCommand_SPI(kernel);
                        }
                        else return CreateDeviceResult(MessageCode.SPIFLASH_ERROR, false);
                        if (
                            !com.VerifyData(spiFlashBuffer.ToArray(), new RangeProgressHandler(progress, 51, 99),
                                SupportMaxSize,
                                CancellationToken.None))
                        {
                            return CreateDeviceResult(MessageCode.VERIFY_ERROR, false);
                        }
                    }
                }
                // The run result is ignored; a successful compare returns SUCCESS either way.
                com.Run();
                progress.ProgressChange(100);
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            finally
            {
                kernel.Cancel_Download_Flag();
            }
        }

        #endregion

        #region UpdateFirmware

        /// <summary>
        /// Shows a modal UpgradeWindow while a background thread writes the firmware. The window
        /// records whether the write worked, and is closed asynchronously from the thread's finally
        /// block.
        /// </summary>
        public bool DownloadFirmware(byte[] firmware, bool isShowUI = true)
        {
            bool result = false;
            var dialog = new UpgradeWindow(this, isShowUI);
            var thread = new Thread(() =>
            {
                try
                {
                    // Progress is marshalled through the device's own Dispatcher, not the
                    // dialog's.
                    ProgressValueChanged += new ProgressValueEventHandle(e =>
                    {
                        Dispatcher.Invoke(new Action<ProgressEventArgs>(dialog.ChangedValue), e);
                    });
                    result = DownloadFirmware(firmware);
                }
                finally
                {
                    dialog.Success = result;
                    Dispatcher.BeginInvoke(new System.Action(() => { dialog.Close(); }), null);
                }
            })
            {
                // As a background thread it does not keep the process alive. Culture is copied
                // because a new thread does not take the creating thread's culture.
                IsBackground = true,
                CurrentCulture = Thread.CurrentThread.CurrentCulture,
                CurrentUICulture = Thread.CurrentThread.CurrentUICulture
            };
            dialog.SourceInitialized += delegate {
                thread.Start();
            };
            dialog.ShowDialog();
            return result;
        }

        /// <summary>
        /// Returns false for a null or empty image, a busy device, an exception or a failed
        /// transfer. FirmwareVersion is re-read afterwards in every case where the flag was taken.
        /// </summary>
        public bool DownloadFirmware(byte[] firmware)
        {
            if (firmware == null || firmware.Length == 0)
                return false;
            if (kernel.Setup_Download_Flag())
            {
                var handle = new USBProgressHandle(Handle, DownloadStatus.Download_Firmware);
                int progress = 0;
                // The device gives no transfer progress here, so a timer raises the bar by one
                // step every 300 ms. It stops at 99, about 30 seconds in, unless success sets
                // progress to 100 first.
                var timer = new System.Threading.Timer((sender) =>
                {
                    if (++progress < 100)
                        handle.ProgressChange(progress);
                }, null, 0, 300);
                try
                {
                    if (com.DownloadFirmware(firmware, Handle))
                    {
                        handle.ProgressChange(progress = 100);
                        return true;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
                finally
                {
                    // Stops the timer before the flag is released and the version is read, so no
                    // further simulated steps are reported.
                    timer.Change(-1, 0);
                    kernel.Cancel_Download_Flag();
                    FirmwareVersion = kernel.GetFirmwareVersion();
                }
            }
            return false;
        }

        public bool ChangeDriver(string inf)
        {
            return kernel.ChangeDriver(inf);
        }

        #endregion


        #region Ev operation
        /// <summary>
        /// Takes the busy flag, identifies the chip with a fresh plain command object and releases
        /// the flag on each return path. When the flag can't be taken, ev is null and
        /// DEVICE_IS_BUSY is returned.
        /// </summary>
        public IDeviceResult GetEvType(out Ev ev)
        {
            if (kernel.Setup_Download_Flag())
            {
                com = new CSIRomterCommand(kernel);
                var evPair = GetEV();
                ev = evPair.Key;
                if (!evPair.Value)
                {
                    kernel.Cancel_Download_Flag();
                    return CreateDeviceResult(MessageCode.ROMTER_VERA_NOT_SUPPORT_VALRATRA, false);
                }
                if(ev == null)
                {
                    kernel.Cancel_Download_Flag();
                    return CreateDeviceResult(MessageCode.COB_NOT_FOUND, false);
                }
                // A chip object whose family is UNKNOW counts as not found, just like null.
                if (ev.Family == ChipFamily.UNKNOW)
                {
                    kernel.Cancel_Download_Flag();
                    return CreateDeviceResult(MessageCode.COB_NOT_FOUND, false);
                }
                kernel.Cancel_Download_Flag();
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            ev = null;
            return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
        }

        /// <summary>
        /// The value is the chip (null when not identified). The flag is false only when an VALRATRA
        /// second ID read succeeds but does not resolve to a known chip. Failed ID reads give
        /// (null, true).
        /// </summary>
        KeyValuePair<Ev, bool> GetEV()
        {
            byte[] value;
            if (com.GetChipID(out value))
            {
                // The first four bytes of the reply are the lookup key.
                Ev ev = EvManager.GetEv(value[0], value[1], value[2], value[3]);
                // VALRATRA chips report a generic ID first, and a second command yields the exact chip.
                if (ev != null && ev.Family == ChipFamily.VALRATRA)
                {
                    if (com.GetNY7ChipID(out value))
                    {
                        ev = EvManager.GetEv(value[0], value[1], value[2], value[3]);
                        if (ev != null && ev.Family != ChipFamily.UNKNOW)
                            return new KeyValuePair<Ev, bool>(ev, true);
                        return new KeyValuePair<Ev, bool>(null, false);
                    }
                    else
                    {
                        return new KeyValuePair<Ev, bool>(null, true);
                    }
                }
                return new KeyValuePair<Ev, bool>(ev, true);
            }
            return new KeyValuePair<Ev, bool>(null, true);

        }
        #endregion



        /// <summary>
        /// Goes through the dialog-based Download, so the owner object is handed to the
        /// DownloadWindow.
        /// </summary>
        public IDeviceResult Execute(SPIFlashActionType action, string path, object owner)
        {
            return Download(path, owner);
        }

        public IDeviceResult Execute(SPIFlashActionType action, string path)
        {
            // A new ConfigData picks the ConfigData overload below, not the object overload, so no
            // dialog is shown.
            return Execute(action, path, new ConfigData());
        }

        public IDeviceResult Execute(SPIFlashActionType action, string path, ConfigData configData)
        {
            return Download(path, configData);
        }
        #endregion

        /// <summary>
        /// Returns success without any device communication.
        /// </summary>
        public IDeviceResult SetBootMode(BootMode mode)
        {
            return CreateDeviceResult(MessageCode.SUCCESS, true);
        }

        /// <summary>
        /// True only when a HANA board is identified and its SPI ID matches a known flash with a
        /// nonzero ROM size. Reading this property takes and releases the busy flag, and it returns
        /// false if the flag is held elsewhere.
        /// </summary>
        public bool HasSpiFlashChip
        {
            get
            {
                // check connection
                if (!DeviceExist)
                    return false;

                if (!kernel.Setup_Download_Flag())
                    return false;
                com = new CSIRomterCommand(kernel);
                try
                {
                    if (!com.Reset())
                        return false;

                    var evPair = GetEV();
                    if (evPair.Key == null || evPair.Key.Id != EvId.HANA)
                    {
                        return false;
                    }

                    byte[] value;
                    if (com.GetSPIID(out value))
                    {
                        var manufacturerId = value[0];
                        var deviceId = ((value[1] << 8) & 0xff00) |
                            (value[2] & 0xff);
                        ISPIFlash flash = SPIFlashManager.GetSpiFlash(manufacturerId, deviceId);
                        return (flash != null && flash.ROM != 0);
                    }
                    return false;
                }
                finally
                {
                    kernel.Cancel_Download_Flag();
                }
            }
        }
    }

    public class ProgressEventArgs : System.ComponentModel.ProgressChangedEventArgs
    {
        /// <summary>
        /// The base ProgressPercentage receives statusValue and UserState receives the status, so
        /// consumers of the standard event args see the same values as the typed properties.
        /// </summary>
        public ProgressEventArgs(DownloadStatus status, int statusValue, int totalValue)
            : base(statusValue, status)
        {
            this.Status = status;
            this.StatusValue = statusValue;
            this.TotalValue = totalValue;
        }

        public DownloadStatus Status { get; private set; }

        public int StatusValue { get; private set; }

        public int TotalValue { get; private set; }
    }

}
