/*
 * Drives a USB programmer that writes, verifies and identifies chips and SPI flash parts over a
 * USBKernel link, using a swappable CSIFDBCommand object. Device add and remove events set up the
 * kernel and the default command. The download and compare paths then probe the attached chip into
 * an Ev value and pick a command class for its family. They route the image to a plain code
 * download, an SPI data download, or a packed program-plus-SPI download. Command is shared state
 * that many steps replace partway through an operation, so the order of swaps decides which
 * command set talks to the hardware, and UI wrappers run the work on a background thread or task
 * behind a modal progress window.
 */
#nullable enable

using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.Dialog;
using Quaneno.USBClassLibrary.NYDevices.FDB.Command;
using Quaneno.USBClassLibrary.Progress;
using Quaneno.USBClassLibrary.USBClassBase;
using Quaneno.USBClassLibrary.Util;
using Quaneno.Util;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Quaneno.USBClassLibrary;

/// <summary>
/// Subclasses supply UpdateFirmware and ManualUpdateFirmware; Initialize calls UpdateFirmware on
/// every add when AutoUpdateFirmware is set.
/// </summary>
public abstract class FdbBase : absDeviceBase, IFDBDevice, IBinCompareableDevice, IDownloadabledDevice, IChangeFirmware, ISPIFlashDevice, IEVDevice, IUpdateFirmware, IUpdateSPIFlash
{
    internal FdbBase(Guid deviceID, bool autoUpdateFirmware) : base(deviceID, autoUpdateFirmware)
    {
    }

    /// <summary>
    /// Initialize runs before the base handler, so Kernel, FirmwareVersion and Command are already
    /// set when the base handler runs.
    /// </summary>
    protected override void OnDeviceAdded(USBDeviceInfo obj)
    {
        Initialize(obj);

        base.OnDeviceAdded(obj);
    }

    protected override void OnDeviceRemoved(USBDeviceInfo obj)
    {
        // Re-initializes against the passed info only while DeviceExist still reports a device;
        // otherwise kernel and command are left as they were and only the base handler runs.
        if (DeviceExist)
        {
            Initialize(obj);
        }

        base.OnDeviceRemoved(obj);
    }

    /// <summary>
    /// Creates the kernel on first use and afterwards only retargets it to the new device info, so
    /// one USBKernel instance is reused across add and remove events. Command starts as the NY1234
    /// set only when none exists, so a command chosen by an earlier operation survives a re-add.
    /// FirmwareVersion is read on every call.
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

        if (Command == null)
        {
            Command = new CSIFDBCommand_NY1234(Kernel);
        }

        if (AutoUpdateFirmware)
        {
            UpdateFirmware();
        }
    }

    /// <summary>
    /// Explicit interface view of the same Command, so SPI-flash helpers use whichever command set
    /// is current at the moment they read it.
    /// </summary>
    IDownloadCommand IUpdateSPIFlash.Command => Command;

    /// <summary>
    /// Replaced by GetCommand and by the SPI and TELTENIX swaps below. A step that needs a specific
    /// command set must have it assigned just before that step, because an earlier step may have
    /// swapped it.
    /// </summary>
    internal CSIFDBCommand Command { get; private set; }

    /// <summary>
    /// Set only by Initialize; every method that uses it assumes a device was added first.
    /// </summary>
    private USBKernel Kernel { get; set; }

    /// <summary>
    /// Returns false without showing UI for a null or empty image, or when the kernel's download
    /// flag cannot be taken. Otherwise the write runs on a background thread, ShowDialog blocks
    /// until that thread closes the window, and then the flag is released and the firmware version
    /// re-read.
    /// </summary>
    public bool DownloadFirmware(byte[] firmware, bool isShowUI = true)
    {
        bool result = false;

        if (firmware == null || firmware.Length == 0 || !Kernel.Setup_Download_Flag())
        {
            return result;
        }

        UpgradeWindow dialog = new(this, isShowUI);

        // result is written by this thread and read only after ShowDialog returns, which happens
        // after the finally block below has queued the window's close.
        Thread thread = new(() =>
        {
            try
            {
                // The progress window may only be touched on its own thread, so each progress
                // event is marshalled through the dispatcher.
                ProgressValueChanged += e => { Dispatcher.Invoke(dialog.ChangedValue, e); };

                USBProgressHandle handle = new(Handle, DownloadStatus.Download_Firmware);

                result = Command.DownloadFirmware(firmware, handle);
            }
            catch (Exception)
            {
                // Any exception from the command becomes a false result, and the finally block
                // still records it and closes the window.
                result = false;
            }
            finally
            {
                dialog.Success = result;
                // Without this queued Close the modal dialog would never return and the caller
                // would block forever.
                Dispatcher.BeginInvoke(dialog.Close);
            }
        })
        { IsBackground = true, CurrentCulture = Thread.CurrentThread.CurrentCulture, CurrentUICulture = Thread.CurrentThread.CurrentUICulture };

        // Starting the worker from SourceInitialized ensures the window exists before the first
        // progress Invoke targets it.
        dialog.SourceInitialized += (sender, args) => { thread.Start(); };
        dialog.ShowDialog();

        // Releases the flag taken at the top; the version is re-read because a successful write
        // can change it.
        Kernel.Cancel_Download_Flag();
        FirmwareVersion = Kernel.GetFirmwareVersion();

        return result;
    }

    public bool ChangeDriver(string inf) => Kernel.ChangeDriver(inf);

    /// <summary>
    /// Modal-window wrapper around Download(path, token). The cancellation source is given to the
    /// DownloadWindow and its token to both the task and the download. The task starts only once
    /// the window is initialized.
    /// </summary>
    public IDeviceResult Download(string path, object obj)
    {
        CancellationTokenSource cancellationTokenSource = new();

        DownloadWindow dialog = new(this, obj, true, cancellationTokenSource);

        // Stays the failure result if the task never assigns one, for example when it never
        // starts.
        IDeviceResult result = CreateDeviceResult(MessageCode.DOWNLOAD_FAIL, false);

        var culture = Thread.CurrentThread.CurrentCulture;

        Task task = new(() =>
        {
            try
            {
                // Task bodies run on pool threads, so the captured culture is applied inside the
                // task rather than when the task is created.
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = culture;

                ProgressValueChanged += e => { dialog.Dispatcher.Invoke(dialog.ChangedValue, e); };
                result = Download(path, cancellationTokenSource.Token);
            }
            catch
            {
                result = CreateDeviceResult(MessageCode.DOWNLOAD_FAIL, false);
            }
            finally
            {
                // Invoke rather than BeginInvoke, so EnforceClose has run on the UI thread before
                // the task ends; ShowDialog then returns with result already set.
                dialog.Dispatcher.Invoke(dialog.EnforceClose);
            }
        }, cancellationTokenSource.Token);

        dialog.SourceInitialized += (sender, args) => { task.Start(); };
        dialog.ShowDialog();

        return result;
    }

    /// <summary>
    /// Reads the bin file and, on success, hands it to Download(IBinFile, ConfigData) with a
    /// WriterConfigData that carries the token.
    /// </summary>
    public IDeviceResult Download(string path, CancellationToken cancellationToken = default)
    {
        BinFileResult result = BinFileManager.Read(path);

        if (result.IsReadOk)
        {
            return Download(result.BinFile!, new WriterConfigData(result.BinFile!, cancellationToken));
        }

        // A read failure lights the fail LED on whatever command is current. The result is then
        // built from the read outcome rather than from a device call.
        Command.LedFail();

        return BinFileFactory.CreateDeviceResult(result, DeviceName);
    }

    /// <summary>
    /// Chooses the SPI writer from the image's family and series and the Ev id, testing cases in
    /// order: NX1 program, NX1 data, TELTENIX data, NY1 data on a VDD Ev, then the normal data
    /// writer. Each path passes commandId and voltage through and discards the detected flash.
    /// </summary>
    private IDeviceResult SPIDownloadData(IBuffer buffer, Ev ev, IBinFile bin, SPIFlashActionType action, int commandId, VoltageType voltageType, IProgressHandler handle, CancellationToken cancellationToken)
    {
        if (bin.Chip.ChipFamily == ChipFamily.FAMILY_NX1 && ev.Id == EvId.EV_NX1_PROGRAM)
        {
            return new NX1_Program_SPIFlash(this).Download(bin.Chip.ChipFamily, buffer, ev, bin, action, commandId, null, voltageType, out _, handle, cancellationToken);
        }
        else if (bin.Chip.ChipFamily == ChipFamily.FAMILY_DATA && bin.Chip.ChipSeries == ChipSeries.NX1_DATA && ev.Id == EvId.EV_NX1_PROGRAM)
        {
            return new NX1_Data_SPIFlash(this).Download(bin.Chip.ChipFamily, buffer, ev, bin, action, commandId, null, voltageType, out _, handle, cancellationToken);
        }
        else if (bin.Chip.ChipFamily == ChipFamily.FAMILY_DATA && bin.Chip.ChipSeries == ChipSeries.TELTENIX_DATA && ev.Id == EvId.EV_TELTENIX)
        {
            // TELTENIX gets its own command object for flash info, read-back, erase and
            // write-back. The normal data writer below still works through Command.
            CSIFDBCommand_TELTENIX command = new(Kernel);
            FlashInfomation flash = command.GetFlashInformation(ev.CommandId);

            // The read-back buffer is sized to the whole ROM reported for this Ev's command id.
            var buffers = new DataBuffer[] { new(flash.ROMSize, 0) };
            var info = new DataInfomation[] { new(buffers[0]) };

            // The TELTENIX path first reads back the whole on-chip flash into buffers, because the
            // erase below also wipes it and it has to be written again afterwards. Progress for
            // this read-back covers 0 to 10 of the caller's range.
            USBProgressHandle uploadHandle = new(new RangeProgressHandler(handle, 0, 10), DownloadStatus.Erase) { Max = 30 };

            // A failed read-back stops before anything is erased.
            if (!command.UploadData(ev.CommandId, info, out buffers, uploadHandle, default))
            {
                return CreateDeviceResult(MessageCode.DOWNLOAD_FAIL, false);
            }

            // Erase progress covers 11 to 50 of the caller's range, with Min and Max set to 31 and
            // 70 on the handle.
            USBProgressHandle eraseHandle = new(new RangeProgressHandler(handle, 11, 50), DownloadStatus.Erase) { Min = 31, Max = 70 };

            if (!command.EraseFlash(ev.CommandId, info, eraseHandle))
            {
                return CreateDeviceResult(MessageCode.DOWNLOAD_FAIL, false);
            }

            // The data image is written with no progress reporting, so the caller's bar goes from
            // the erase range straight to the finish step below.
            Nnormal_Data_SPIFlash normalDataDownload = new(this);
            IDeviceResult result = normalDataDownload.Download(bin.Chip.ChipFamily, buffer, ev, bin, action, commandId, null, voltageType, out _, new NullProgressHandler(), cancellationToken);

            //先結束 Erase 進度列
            new USBProgressHandle(new RangeProgressHandler(handle, 51, 60), DownloadStatus.Erase).ProgressChange(100);

            USBProgressHandle writeHandle = new(new RangeProgressHandler(handle, 61, 100), DownloadStatus.Download);
            // Writes back the bytes read from flash at the start, reporting into 61 to 100; the
            // returned value is the data download's result.
            command.DownloadData(ev.CommandId, buffers[0].Data, writeHandle, cancellationToken);

            return result;
        }
        else if (bin.Chip.ChipFamily == ChipFamily.FAMILY_DATA && bin.Chip.ChipSeries == ChipSeries.NY1_DATA && ev.Id == EvId.EV_NY1_VDD)
        {
            // GetCommand assigns Command as a side effect, so the command current on entry,
            // normally the SPI set chosen by the caller, is saved and put back. The family command
            // stays in a local, used only for the VDD query and the write back.
            CSIFDBCommand spiCommand = Command;
            CSIFDBCommand command = GetCommand(ev);
            var datas = Array.Empty<DataBuffer>();
            // SupportSpiVdd can hand back buffers through datas. When it reports false, those
            // buffers are written with the family command after the SPI download.
            bool hasSupport = command.SupportSpiVdd(ev, ref datas);
            Command = spiCommand;

            IDeviceResult result = new Nnormal_Data_SPIFlash(this).Download(bin.Chip.ChipFamily, buffer, ev, bin, action, commandId, null, voltageType, out _, handle, cancellationToken);

            if (!hasSupport)
            {
                if (!command.DownloadData(ev.CommandId, datas, new NullProgressHandler(), default))
                {
                    return CreateDeviceResult(MessageCode.DOWNLOAD_FAIL, false);
                }
            }

            return result;
        }
        else
        {
            return new Nnormal_Data_SPIFlash(this).Download(bin.Chip.ChipFamily, buffer, ev, bin, action, commandId, null, voltageType, out _, handle, cancellationToken);
        }
    }

    /// <summary>
    /// With a flash supplied by the caller, only the size is checked. Otherwise the SPI ID is read
    /// from the device, looked up, checked against SupportMaxSpiFlashSize and the image size, and
    /// Command is switched to the SPI set for most images.
    /// </summary>
    IDeviceResult IUpdateSPIFlash.GetSPIFlash(ChipFamily chipFamily, IBuffer buffer, IBinFile bin, ISPIFlash? downloadSpiFlash, out ISPIFlash? uploadSpiFlash)
    {
        uploadSpiFlash = null;

        if (downloadSpiFlash != null)
        {
            uploadSpiFlash = downloadSpiFlash;
        }

        // The image must be strictly smaller than the flash: with ROM 0x100000, a buffer of
        // exactly 0x100000 bytes already fails.
        if (uploadSpiFlash != null)
        {
            if (buffer.Length >= uploadSpiFlash.ROM)
            {
                return CreateDeviceResult(MessageCode.BIN_FILE_OVER_SIZE, false);
            }
        }
        else
        {
            // TELTENIX data parts answer the SPI ID request only through the TELTENIX command set, so the
            // current command is reset and swapped before the ID query.
            if (bin.Chip.ChipSeries == ChipSeries.TELTENIX_DATA)
            {
                // Reset runs on the outgoing command before the TELTENIX set replaces it.
                Command.Reset();
                Command = new CSIFDBCommand_TELTENIX(Kernel);
            }

            if (Command.GetSPIID(out byte[] data))
            {
                int family = data[0];
                // Byte 0 is the family. Bytes 1 and 2 form a 16-bit series, high byte first; for
                // data {0x01, 0x02, 0x03} this gives family 1 and series 0x0203 = 515.
                int series = data[1] << 8 & 0xFF00 | data[2] & 0xFF;

                uploadSpiFlash = SPIFlashManager.GetSpiFlash(family, series);

                if (uploadSpiFlash != null && uploadSpiFlash.ROM > SupportMaxSpiFlashSize)
                {
                    return CreateDeviceResult(MessageCode.SPIFLASH_OVER_SUPPORT_SIZE, false);
                }

                // A flash not found in the manager, or one with ROM 0, is reported as an SPI flash
                // error.
                if (uploadSpiFlash != null && uploadSpiFlash.ROM != 0)
                {
                    if (buffer.Length >= uploadSpiFlash.ROM)
                    {
                        return CreateDeviceResult(MessageCode.BIN_FILE_OVER_SIZE, false);
                    }

                    // NX1 program and NX1 data images keep the current command; every other image
                    // switches to the generic SPI set for the write that follows.
                    if (!(chipFamily == ChipFamily.FAMILY_DATA && bin.Chip.ChipSeries == ChipSeries.NX1_DATA) && chipFamily != ChipFamily.FAMILY_NX1)
                    {
                        Command = new CSIFDBCommand_SPI(Kernel);
                    }
                }
                else
                {
                    return CreateDeviceResult(MessageCode.SPIFLASH_ERROR, false);
                }
            }
            else
            {
                return CreateDeviceResult(MessageCode.SPIFLASH_ERROR, false);
            }
        }

        return CreateDeviceResult(MessageCode.SUCCESS, true);
    }

    /// <summary>
    /// Requests all actions plus code download and passes false for isSPIFlashDevice, so plain code
    /// images are accepted here, unlike the path-based Execute overloads.
    /// </summary>
    public IDeviceResult Download(IBinFile bin, ConfigData config) =>
        Execute(bin, SPIFlashActionType.All | SPIFlashActionType.Download_Code, config, false);

    /// <summary>
    /// Handles a packed image in two halves: program code into the chip, then the packed SPI image
    /// into external flash. Progress is split 0 to 50 and 51 to 100, and either half's failure
    /// result is returned at once without running the rest.
    /// </summary>
    private IDeviceResult PackBinExecute(Ev ev, IBinFile bin, SPIFlashActionType action, IBuffer buffer, ConfigData config)
    {
        BinBufferResult binBuffer = BinFileFactory.GetSPIBuffer(bin, out IBuffer? spiBuffer, out IBinFile? spiBinFile);

        if (!binBuffer.Ok || spiBuffer == null)
        {
            return BinFileFactory.CreateDeviceResult(binBuffer, DeviceName, ChipInformationService.EV_FDB_HardwareName(ev.Family, false));
        }

        bool isChipAction = true;
        bool isExternalAction = true;

        // Only a WriterConfigData can turn a half off; any other ConfigData runs both halves.
        if (config is WriterConfigData writer)
        {
            isChipAction = writer.DeviceAction.ChipAction.Enable;
            isExternalAction = writer.DeviceAction.ExternalMemoryAction.Enable;
        }

        CancellationToken cancellationToken = (config as ICancelConfigData)?.Token ?? CancellationToken.None;

        ISPIFlash? spiFlash = null;

        // Chip half: NY6 writes through the erase, write and verify sequence in DownloadData, and
        // other families through the NX1 program writer.
        if (isChipAction && (action & (SPIFlashActionType.All | SPIFlashActionType.Auto | SPIFlashActionType.Download_Code)) != 0)
        {
            if (ev.Family == ChipFamily.FAMILY_NY6)
            {
                IDeviceResult programResult = DownloadData(buffer, ev, new RangeProgressHandler(Handle, 0, 50), cancellationToken);

                if (!programResult.Success)
                {
                    return programResult;
                }
            }
            else
            {
                NX1_Program_SPIFlash nx1ProgramDownload = new(this);
                // The NX1 program writer returns the flash it detected in spiFlash, and the
                // external step passes it on to the NX1 data writer.
                IDeviceResult result = nx1ProgramDownload.Download(ChipFamily.FAMILY_NX1, buffer, ev, bin, action, 0xFF, null, VoltageType.VDD_30V, out spiFlash, new RangeProgressHandler(Handle, 0, 50), cancellationToken);

                if (!result.Success)
                {
                    return result;
                }
            }
        }

        // External half, entered for All, Auto or SPI_Data; the chip half for NX1 program Evs
        // keeps the NX1 command, and other Evs switch to the SPI set.
        if (isExternalAction && (action & (SPIFlashActionType.All | SPIFlashActionType.Auto | SPIFlashActionType.SPI_Data)) != 0)
        {
            if (ev == null || ev.Id != EvId.EV_NX1_PROGRAM)
            {
                Command = new CSIFDBCommand_SPI(Kernel);
            }

            // NY6 goes through SPIDownloadData and its series and Ev routing; everything else uses
            // the NX1 data writer.
            if (ev!.Family == ChipFamily.FAMILY_NY6)
            {
                IDeviceResult programResult = SPIDownloadData(spiBuffer, ev, spiBinFile!, action, 0xFF, VoltageType.VDD_30V, new RangeProgressHandler(Handle, 51, 100), cancellationToken);

                if (!programResult.Success)
                {
                    return programResult;
                }
            }
            else
            {
                NX1_Data_SPIFlash nx1DataDownload = new(this);
                IDeviceResult result = nx1DataDownload.Download(ChipFamily.FAMILY_DATA, spiBuffer, ev, spiBinFile!, action, 0xFF, spiFlash, VoltageType.VDD_30V, out _, new RangeProgressHandler(Handle, 51, 100), cancellationToken);

                if (!result.Success)
                {
                    return result;
                }
            }
        }

        // Success is reported once each enabled half has finished; a half that was skipped counts
        // as done.
        Command.LedSuccess();

        return CreateDeviceResult(MessageCode.DOWNLOAD_SUCCESS, true);
    }

    /// <summary>
    /// Checks, in order, for a missing image, a disconnected device and a busy flag before touching
    /// the hardware, then compares device contents with the image. The download flag is released in
    /// the finally block on every path after it was taken.
    /// </summary>
    public IDeviceResult BinCompare(IBinFile? bin, IConfigData config)
    {
        if (bin == null)
        {
            return CreateDeviceResult(MessageCode.BIN_FILE_ERROR, false);
        }
        else if (!DeviceExist)
        {
            return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
        }
        else if (!Kernel.Setup_Download_Flag())
        {
            return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
        }

        try
        {
            Command.LedClean();

            Ev? ev = GetEv();

            // No Ev, or an unknown one, is accepted only for data images.
            if (ev == null || (ev.Id == EvId.EV_OTHER && bin.Chip.ChipFamily != ChipFamily.FAMILY_DATA))
            {
                Command.LedFail();

                return CreateDeviceResult(MessageCode.COB_NOT_FOUND, false);
            }

            // Family command for the program compare and flash query; later branches replace
            // Command again.
            Command = GetCommand(ev!);

            FlashInfomation flash = Command.GetFlashInformation(ev!.CommandId);

            BinBufferResult result = BinFileFactory.GetBuffer(ev!, bin, config, out var buffer);

            if (!result.Ok)
            {
                Command.LedFail();

                return BinFileFactory.CreateDeviceResult(result, DeviceName, ChipInformationService.EV_FDB_HardwareName(ev!.Family, false));
            }

            DataBuffer[] datas = { new(buffer!, 0) };

            // NX1 images, and NY6 images that carry a packed SPI image, are compared in two parts:
            // program first, then SPI data.
            if (bin.Chip.ChipFamily == ChipFamily.FAMILY_NX1 || (bin.Chip.ChipFamily == ChipFamily.FAMILY_NY6 && Bin.Utils.BinFileUtility.HasSPIFlashPackBinFile(bin)))
            {
                BinBufferResult spiResult = BinFileFactory.GetSPIBuffer(bin, out IBuffer? spiBuffer, out IBinFile? spiBinFile);

                // If the SPI part cannot be extracted, execution falls through to the single-image
                // branches below.
                if (spiResult.Ok && spiBuffer != null)
                {
                    // For NY6 a null flash makes the compare go through Command.VerifyData; NX1
                    // uses the NX1 program writer's own compare.
                    IDeviceResult programResult = BinCompare(
                        bin.Chip.ChipFamily == ChipFamily.FAMILY_NY6 ? null : new NX1_Program_SPIFlash(this),
                        ev!, bin, buffer!, datas);

                    if (!programResult.Success)
                    {
                        return programResult;
                    }

                    DataBuffer[] spiDatas = { new(spiBuffer, 0) };
                    IDeviceResult spiCompareResult;

                    if (bin.Chip.ChipFamily == ChipFamily.FAMILY_NY6)
                    {
                        // spiCommand keeps the family command for the VDD query and the later
                        // write back, while Command becomes the SPI set for the compare itself.
                        CSIFDBCommand spiCommand = GetCommand(ev!);
                        var dataBuffer = Array.Empty<DataBuffer>();
                        bool hasSupport = spiCommand.SupportSpiVdd(ev!, ref dataBuffer);

                        Command = new CSIFDBCommand_SPI(Kernel);
                        spiCompareResult = BinCompare(new Nnormal_Data_SPIFlash(this), ev!, spiBinFile!, spiBuffer, spiDatas);

                        if (!hasSupport)
                        {
                            if (!spiCommand.DownloadData(ev!.CommandId, dataBuffer, new NullProgressHandler(), default))
                            {
                                return CreateDeviceResult(MessageCode.DOWNLOAD_FAIL, false);
                            }
                        }
                    }
                    else
                    {
                        spiCompareResult = BinCompare(new NX1_Data_SPIFlash(this), ev!, spiBinFile!, spiBuffer, spiDatas);
                    }

                    if (!spiCompareResult.Success)
                    {
                        return spiCompareResult;
                    }

                    Command.LedSuccess();

                    return CreateDeviceResult(MessageCode.DOWNLOAD_SUCCESS, true);
                }
            }

            // NX1 program Evs compare NX1 data and NX1 program images with their dedicated
            // writers. Other data images use the SPI set, wrapped in the same VDD query and write
            // back as the download path.
            if (ev!.Id == EvId.EV_NX1_PROGRAM && bin.Chip.ChipFamily == ChipFamily.FAMILY_DATA && bin.Chip.ChipSeries == ChipSeries.NX1_DATA)
            {
                return BinCompare(new NX1_Data_SPIFlash(this), ev!, bin, buffer!, datas);
            }
            else if (ev!.Id == EvId.EV_NX1_PROGRAM && bin.Chip.ChipFamily == ChipFamily.FAMILY_NX1)
            {
                return BinCompare(new NX1_Program_SPIFlash(this), ev!, bin, buffer!, datas);
            }
            else if (bin.Chip.ChipFamily == ChipFamily.FAMILY_DATA)
            {
                CSIFDBCommand command = GetCommand(ev!);
                var dataBuffer = Array.Empty<DataBuffer>();
                bool hasSupport = command.SupportSpiVdd(ev!, ref dataBuffer);

                Command = new CSIFDBCommand_SPI(Kernel);

                IDeviceResult compareResult = BinCompare(new Nnormal_Data_SPIFlash(this), ev!, bin, buffer!, datas);

                if (!hasSupport)
                {
                    if (!command.DownloadData(ev!.CommandId, dataBuffer, new NullProgressHandler(), default))
                    {
                        return CreateDeviceResult(MessageCode.DOWNLOAD_FAIL, false);
                    }
                }

                return compareResult;
            }
            else
            {
                // Code images for other families compare through the family command's VerifyData.
                return BinCompare(null, ev!, bin, buffer!, datas);
            }
        }
        finally
        {
            // Releases the download flag on every path past the busy check.
            Kernel.Cancel_Download_Flag();
        }
    }

    /// <summary>
    /// With a flash object, its own compare decides the code. Without one, VerifyData on the
    /// current Command does, reporting into 0 to 95, and any code other than SUCCESS lights the
    /// fail LED.
    /// </summary>
    private IDeviceResult BinCompare(IDownload_SPIFlash? flash, Ev ev, IBinFile bin, IBuffer buffer, DataBuffer[] datas)
    {
        MessageCode code = MessageCode.VERIFY_ERROR;
        USBProgressHandle handle = new(new RangeProgressHandler(Handle, 0, 95), DownloadStatus.Verify);

        if (flash != null)
        {
            code = flash.BinCompare(bin.Chip.ChipFamily, buffer, ev, bin, ev.CommandId);
        }
        else if (Command.VerifyData(ev.CommandId, datas, handle, default))
        {
            code = MessageCode.SUCCESS;
        }

        if (code == MessageCode.SUCCESS)
        {
            Command.LedSuccess();
        }
        else
        {
            Command.LedFail();
        }

        // The bar is finished at 100 whether the compare passed or failed.
        handle.ProgressChange(100);

        return CreateDeviceResult(code, code == MessageCode.SUCCESS);
    }

    /// <summary>
    /// True only when GetEvType succeeds with a known Ev. Each read probes the hardware and takes
    /// and releases the download flag.
    /// </summary>
    public bool HasEvChip
    {
        get
        {
            IDeviceResult result = GetEvType(out Ev? ev);

            return result.Success && ev != null && ev.Id != EvId.EV_OTHER;
        }
    }

    /// <summary>
    /// Reports COB_NOT_FOUND, not DEVICE_IS_BUSY, when the flag cannot be taken. The flag is
    /// released right after the probe, before the Ev is checked.
    /// </summary>
    public IDeviceResult GetEvType(out Ev? ev)
    {
        if (!Kernel.Setup_Download_Flag())
        {
            ev = null;

            return CreateDeviceResult(MessageCode.COB_NOT_FOUND, false);
        }

        ev = GetEv();

        Kernel.Cancel_Download_Flag();

        if (ev == null || ev.Id == EvId.EV_OTHER)
        {
            return CreateDeviceResult(MessageCode.COB_NOT_FOUND, false);
        }

        return CreateDeviceResult(MessageCode.SUCCESS, true);
    }

    /// <summary>
    /// Tries the NX chip ID probe after an Ev-chip reset first. If that fails or yields an unknown
    /// Ev, it resets and reads the standard chip ID. The first four ID bytes go to the Ev lookup.
    /// </summary>
    private Ev GetEv()
    {
        if (Command.ResetEvChip() && Command.GetNXChipID(out byte[] data))
        {
            Ev result = EvManager.GetEv(data[0], data[1], data[2], data[3], null);

            if (result.Id != EvId.EV_OTHER)
            {
                return result;
            }
        }

        if (Command.Reset() && Command.GetChipID(out data))
        {
            return EvManager.GetEv(data[0], data[1], data[2], data[3], null);
        }

        return EvManager.GetEv(0, 0, 0, 0, null);
    }

    /// <summary>
    /// Erase, write, verify and reset for a code image through the current Command. Cancellation is
    /// checked between every hardware step, and the progress range is split into thirds.
    /// </summary>
    private IDeviceResult DownloadData(IBuffer buffer, Ev ev, IProgressHandler? handle, CancellationToken cancellationToken)
    {
        if (buffer == null || buffer.Length < 1)
        {
            return CreateDeviceResult(MessageCode.BIN_FILE_ERROR, false);
        }
        else if (cancellationToken.IsCancellationRequested)
        {
            return CreateDeviceResult(MessageCode.CANCEL, false);
        }

        // The image is copied byte by byte into a DataBuffer of the same length, starting at
        // offset 0, which erase, write and verify all use.
        var dataBuffer = new DataBuffer[] { new(buffer.Length, 0) };
        var dataInfo = new DataInfomation[] { new(dataBuffer[0]) };

        for (int i = 0; i < buffer.Length; i++)
        {
            dataBuffer[0].Data[i] = buffer[i];
        }

        if (cancellationToken.IsCancellationRequested)
        {
            return CreateDeviceResult(MessageCode.CANCEL, false);
        }

        FlashInfomation flash = Command.GetFlashInformation(ev.CommandId);

        if (cancellationToken.IsCancellationRequested)
        {
            return CreateDeviceResult(MessageCode.CANCEL, false);
        }

        // A null flash info means the device did not answer; an Unknow ROM type means it answered
        // with an unrecognized part.
        if (flash == null)
        {
            return CreateDeviceResult(MessageCode.DEVICE_NOT_READY, false);
        }

        if (flash.RomType == FlashROMType.Unknow)
        {
            return CreateDeviceResult(MessageCode.FLASH_ERROR, false);
        }

        // The image must be strictly smaller than the ROM; a 4096-byte image on a 4096-byte ROM is
        // refused.
        if (buffer.Length >= flash.ROMSize)
        {
            return CreateDeviceResult(MessageCode.BIN_FILE_OVER_SIZE, false);
        }

        if (cancellationToken.IsCancellationRequested)
        {
            return CreateDeviceResult(MessageCode.CANCEL, false);
        }

        // Progress ranges are 0 to 33 erase, 34 to 66 write and 67 to 99 verify, and the final
        // step sets 100.
        USBProgressHandle eraseHandle = new(new RangeProgressHandler(handle, 0, 33), DownloadStatus.Erase);

        if (!Command.EraseFlash(ev.CommandId, dataInfo, eraseHandle))
        {
            return CreateDeviceResult(MessageCode.ERASE_FAIL, false);
        }

        if (cancellationToken.IsCancellationRequested)
        {
            return CreateDeviceResult(MessageCode.CANCEL, false);
        }

        USBProgressHandle downloadHandle = new(new RangeProgressHandler(handle, 34, 66), DownloadStatus.Download);

        // After a failed write or verify, the token decides whether the result is CANCEL or a real
        // failure.
        if (!Command.DownloadData(ev.CommandId, dataBuffer, downloadHandle, cancellationToken))
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return CreateDeviceResult(MessageCode.CANCEL, false);
            }
            else
            {
                return CreateDeviceResult(MessageCode.DOWNLOAD_FAIL, false);
            }
        }

        if (cancellationToken.IsCancellationRequested)
        {
            return CreateDeviceResult(MessageCode.CANCEL, false);
        }

        USBProgressHandle verifyHandle = new(new RangeProgressHandler(handle, 67, 99), DownloadStatus.Verify) { Max = 99 };

        if (!Command.VerifyData(ev.CommandId, dataBuffer, verifyHandle, cancellationToken))
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return CreateDeviceResult(MessageCode.CANCEL, false);
            }
            else
            {
                return CreateDeviceResult(MessageCode.VERIFY_FAIL, false);
            }
        }

        // A successful verify still fails overall if the chip cannot be reset afterwards.
        if (!Command.Reset())
        {
            return CreateDeviceResult(MessageCode.RESET_FAIL, false);
        }

        new USBProgressHandle(handle, DownloadStatus.Verify).ProgressChange(100);

        return CreateDeviceResult(MessageCode.DOWNLOAD_SUCCESS, true);
    }

    /// <summary>
    /// Maps the Ev family to its command class and also assigns it to Command, so callers that need
    /// to keep the current command must save it first. NY6 shares the NY5 set, NY8 uses the
    /// TELTENIX set, and any other family gets the NY1234 set.
    /// </summary>
    private CSIFDBCommand GetCommand(Ev ev)
    {
        return ev.Family switch
        {
            ChipFamily.FAMILY_NY5 or ChipFamily.FAMILY_NY6 => Command = new CSIFDBCommand_NY5(Kernel),
            ChipFamily.FAMILY_NY5_PLUS => Command = new CSIFDBCommand_IxbeZo(Kernel),
            ChipFamily.FAMILY_VALRATRA => Command = new CSIFDBCommand_VALRATRA(Kernel),
            ChipFamily.FAMILY_NY8 => Command = new CSIFDBCommand_TELTENIX(Kernel),
            ChipFamily.FAMILY_NX1 => Command = new CSIFDBCommand_NX1(Kernel),
            _ => (Command = new CSIFDBCommand_NY1234(Kernel)),
        };
    }

    /// <summary>
    /// Same mapping by family alone, with no NY8 case, so NY8 falls to the NY1234 set here.
    /// </summary>
    private CSIFDBCommand GetCommand(ChipFamily family)
    {
        return family switch
        {
            ChipFamily.FAMILY_NY5 or ChipFamily.FAMILY_NY6 => Command = new CSIFDBCommand_NY5(Kernel),
            ChipFamily.FAMILY_NY5_PLUS => Command = new CSIFDBCommand_IxbeZo(Kernel),
            ChipFamily.FAMILY_VALRATRA => Command = new CSIFDBCommand_VALRATRA(Kernel),
            ChipFamily.FAMILY_NX1 => Command = new CSIFDBCommand_NX1(Kernel),
            _ => (Command = new CSIFDBCommand_NY1234(Kernel)),
        };
    }

    /// <summary>
    /// Modal-window wrapper like Download(path, obj). An unreadable file becomes BIN_FILE_ERROR. A
    /// readable one goes to the path-based Execute overload, which reads the path itself.
    /// </summary>
    public IDeviceResult Execute(SPIFlashActionType action, string path, object obj)
    {
        CancellationTokenSource cancellationTokenSource = new();

        DownloadWindow dialog = new(this, obj, true, cancellationTokenSource);

        IDeviceResult result = CreateDeviceResult(MessageCode.DOWNLOAD_FAIL, false);

        var culture = Thread.CurrentThread.CurrentCulture;

        Task task = new(() =>
        {
            try
            {
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = culture;

                ProgressValueChanged += e => { dialog.Dispatcher.Invoke(dialog.ChangedValue, e); };

                var fileResult = BinFileManager.Read(path);

                result = fileResult.IsReadOk
                    ? Execute(action, path, new WriterConfigData(fileResult.BinFile!, cancellationTokenSource.Token))
                    : CreateDeviceResult(MessageCode.BIN_FILE_ERROR, false);
            }
            catch
            {
                result = CreateDeviceResult(MessageCode.DOWNLOAD_FAIL, false);
            }
            finally
            {
                dialog.Dispatcher.Invoke(dialog.EnforceClose);
            }
        }, cancellationTokenSource.Token);

        dialog.SourceInitialized += (sender, args) => { task.Start(); };
        dialog.ShowDialog();

        return result;
    }

    /// <summary>
    /// Uses a plain ConfigData, so PackBinExecute runs both halves and no cancellation token is
    /// supplied unless ConfigData itself provides one.
    /// </summary>
    public IDeviceResult Execute(SPIFlashActionType action, string path)
    {
        return Execute(action, path, new ConfigData());
    }

    /// <summary>
    /// Passes true for isSPIFlashDevice, so a plain code image is refused with
    /// BIN_FILE_NOT_MATCH_COB on this path.
    /// </summary>
    public IDeviceResult Execute(SPIFlashActionType action, string path, ConfigData configData)
    {
        var result = BinFileManager.Read(path);

        if (!result.IsReadOk)
        {
            Command.LedFail();

            return BinFileFactory.CreateDeviceResult(result, DeviceName);
        }

        return Execute(result.BinFile!, action, configData, true);
    }

    /// <summary>
    /// Probes for an attached SPI flash without taking the download flag. Command is replaced as a
    /// side effect and stays replaced after the property returns.
    /// </summary>
    public bool HasSpiFlashChip
    {
        get
        {
            Ev? ev = GetEv();

            if (ev == null)
            {
                return false;
            }

            Command = GetCommand(ev);

            // Only NX1 program and TELTENIX EVs read the SPI ID through their own command set, after
            // an EV reset; the others use the generic SPI command set.
            if (ev.Id != EvId.EV_NX1_PROGRAM && ev.Id != EvId.EV_TELTENIX)
            {
                Command = new CSIFDBCommand_SPI(Kernel);
            }
            else if (!Command.ResetEvChip())
            {
                return false;
            }

            // A flash counts as present only when its ID is found in the manager and reports a
            // non-zero ROM.
            if (Command.GetSPIID(out byte[] data))
            {
                byte family = data[0];
                int series = data[1] << 8 & 0xFF00 | data[2] & 0xFF;

                ISPIFlash? spiFlash = SPIFlashManager.GetSpiFlash(family, series);

                return spiFlash != null && spiFlash.ROM != 0;
            }

            return false;
        }
    }

    /// <summary>
    /// Runs the guard checks in order: missing image, disconnected device, ICE family,
    /// cancellation, then the busy flag. It then probes the Ev and routes the image to the packed,
    /// SPI-data or code path, and the finally block releases the flag once it was taken.
    /// </summary>
    private IDeviceResult Execute(IBinFile bin, SPIFlashActionType action, ConfigData config, bool isSPIFlashDevice)
    {
        if (bin == null)
        {
            return CreateDeviceResult(MessageCode.BIN_FILE_ERROR, false);
        }
        else if (!DeviceExist)
        {
            return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
        }
        else if (bin.Chip.ChipFamily == ChipFamily.FAMILY_ICE)
        {
            return new DeviceResult(MessageCode.DEVICE_NOT_SUPPORT_IC, DeviceName, false,
                EnumEx.GetDescription(ChipFamily.FAMILY_ICE),
                EnumEx.GetDescription(DeviceType.ICE_Man));
        }

        // Only configs implementing ICancelConfigData carry a token; all others run uncancellable.
        CancellationToken cancellationToken = (config as ICancelConfigData)?.Token ?? CancellationToken.None;

        if (cancellationToken.IsCancellationRequested)
        {
            return CreateDeviceResult(MessageCode.CANCEL, false);
        }

        if (!Kernel.Setup_Download_Flag())
        {
            return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
        }

        try
        {
            Command.LedClean();

            Ev? ev = GetEv();

            // A missing or unknown Ev stops the operation only for non-data images. Data images
            // continue, and GetCommand picks the NY1234 set for them.
            if (ev == null || ev.Id == EvId.EV_OTHER)
            {
                if (bin.Chip.ChipFamily != ChipFamily.FAMILY_DATA)
                {
                    Command.LedFail();

                    return CreateDeviceResult(MessageCode.COB_NOT_FOUND, false);
                }
            }

            Command = GetCommand(ev!);

            BinBufferResult result = BinFileFactory.GetBuffer(ev!, bin, config, out var buffer);

            if (!result.Ok)
            {
                // Without an Ev the hardware name is built from the data family.
                return BinFileFactory.CreateDeviceResult(result, DeviceName, ChipInformationService.EV_FDB_HardwareName(ev?.Family ?? ChipFamily.FAMILY_DATA, false));
            }

            // Packed images are recognized only for NX1 and NY6, and only when a packed SPI image
            // is present; other NX1 images go to the data path below.
            if ((bin.Chip.ChipFamily == ChipFamily.FAMILY_NX1 || bin.Chip.ChipFamily == ChipFamily.FAMILY_NY6) && Bin.Utils.BinFileUtility.HasSPIFlashPackBinFile(bin))
            {
                return PackBinExecute(ev!, bin, action, buffer!, config);
            }
            else if (bin.Chip.ChipFamily == ChipFamily.FAMILY_DATA || bin.Chip.ChipFamily == ChipFamily.FAMILY_NX1)
            {
                // Data images must match the attached EV's series: NY1 VDD needs NY1 data, an NX1
                // program EV needs NX1 data, and TELTENIX needs TELTENIX data.
                if (ev != null && ev.Id == EvId.EV_NY1_VDD && bin.Chip.ChipSeries != ChipSeries.NY1_DATA)
                {
                    return CreateDeviceResult(MessageCode.BIN_FILE_NOT_MATCH_COB, false);
                }
                else if (ev != null && ev.Id == EvId.EV_NX1_PROGRAM && bin.Chip.ChipFamily == ChipFamily.FAMILY_DATA && bin.Chip.ChipSeries != ChipSeries.NX1_DATA)
                {
                    return CreateDeviceResult(MessageCode.BIN_FILE_NOT_MATCH_COB, false);
                }
                else if (ev != null && ev.Id == EvId.EV_TELTENIX && bin.Chip.ChipSeries != ChipSeries.TELTENIX_DATA)
                {
                    return CreateDeviceResult(MessageCode.BIN_FILE_NOT_MATCH_COB, false);
                }

                // NX1 program Evs keep their family command for the write; all others use the
                // generic SPI set.
                if (ev == null || ev.Id != EvId.EV_NX1_PROGRAM)
                {
                    Command = new CSIFDBCommand_SPI(Kernel);
                }

                // SPI writes report into 5 to 98, and the bar is set to 100 only on success.
                IDeviceResult spiResult = SPIDownloadData(buffer!, ev!, bin, action, 0xFF, VoltageType.VDD_30V, new RangeProgressHandler(Handle, 5, 98), cancellationToken);

                if (spiResult.Success)
                {
                    Command.LedSuccess();
                    new USBProgressHandle(Handle, DownloadStatus.Verify).ProgressChange(100);
                }

                return spiResult;
            }
            else
            {
                // Plain code images reach the device only when isSPIFlashDevice is false, as in
                // Download(IBinFile, ConfigData).
                if (isSPIFlashDevice)
                {
                    return CreateDeviceResult(MessageCode.BIN_FILE_NOT_MATCH_COB, false);
                }

                IDeviceResult codeResult = DownloadData(buffer!, ev!, Handle, cancellationToken);

                if (codeResult.Success)
                {
                    Command.LedSuccess();
                }

                return codeResult;
            }
        }
        finally
        {
            Kernel.Cancel_Download_Flag();
        }
    }

    /// <summary>
    /// Returns a failure result for every mode without contacting the device.
    /// </summary>
    public IDeviceResult SetBootMode(BootMode mode)
    {
        return CreateDeviceResult(MessageCode.SET_BOOT_MODE_FAIL, false);
    }

    /// <summary>
    /// Forwards to whichever command set is current when the call is made.
    /// </summary>
    bool IUpdateSPIFlash.Reset()
    {
        return Command.Reset();
    }

    bool IUpdateSPIFlash.GetSPIID(out byte[] buf)
    {
        return Command.GetSPIID(out buf);
    }

    /// <summary>
    /// Exposes the base progress handler that the range handlers in this class also wrap.
    /// </summary>
    IProgressHandler IUpdateSPIFlash.Handle => base.Handle;

    public abstract bool UpdateFirmware(bool isShowUI = true);

    public abstract bool ManualUpdateFirmware(bool isShowUI = true);

    /// <summary>
    /// Upper bound checked in GetSPIFlash against the ROM size of a detected flash.
    /// </summary>
    public int SupportMaxSpiFlashSize { get; } = StringUtils.ParseInteger("16m", 1024);
}
