/*
 * Drives downloads to a USB-attached device and reports their progress. Every operation takes a
 * busy flag from a USBKernel and, once it holds that flag, releases it again. A public Download
 * entry runs the blocking transfer on a background thread while a modal dialog is shown, and the
 * worker closes the dialog when it finishes. The bin file is turned into a chip-specific buffer
 * and then written in fixed steps: erase, write, verify, reset. Progress from those steps is
 * folded into one overall percentage. The command object in com is shared state: GetCommand,
 * SPIDownloadData and Initialize all replace it, and later calls use whichever object was set
 * last.
 */
using System;
using System.Linq;
using Quaneno.Core;
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.USBClassLibrary.Dialog;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.Util;
using Quaneno.USBClassLibrary.USBClassBase;
using Quaneno.USBClassLibrary.NYDevices.FDB.Command;

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// FDB device base class.
    /// </summary>
    public abstract class FDBDeviceBase : absDeviceBase, IDownloadabledDevice, IFDBDevice
    {
        /// <summary>
        /// Current command object for the attached chip. Initialize creates it once, and it is
        /// replaced after chip detection or after a successful SPI ID read, so LED calls go through
        /// whichever variant was set last.
        /// </summary>
        private CSIFDBCommand com;
        /// <summary>
        /// Created on the first Initialize and reused afterwards, with only its Info updated; every
        /// method here dereferences it, so a device must have been added first.
        /// </summary>
        private USBKernel kernel;
        /// <summary>
        /// Set by CancelAction and checked between the erase, write and verify steps;
        /// CheckDeviceReady clears it at the start of each operation.
        /// </summary>
        private bool isCancel = false;
        /// <summary>
        /// Last result produced by SPIDownload, kept in a field as well as returned.
        /// </summary>
        private DeviceResult downloadResult;
        /// <summary>
        /// Update firmware.
        /// </summary>
        /// <returns>If true, the update has been succeeded, otherwise has been failed.</returns>
        public abstract bool UpdateFirmware();
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="deviceID">Device ID.</param>
        /// <param name="autoUpdateFirmware">Specifies if firmware must be updated after adding device.</param>
        internal FDBDeviceBase(Guid deviceID, bool autoUpdateFirmware)
            : base(deviceID, autoUpdateFirmware)
        {
        }
        /// <summary>
        /// Download Firmware.
        /// </summary>
        /// <param name="firmware">Firmware.</param>
        /// <returns>Return true if firmware has been downloaded successfully.</returns>
        public bool DownloadFirmware(byte[] firmware)
        {
            // Stays false for null or empty firmware, or when another operation already holds the
            // download flag.
            var result = false;
            if (firmware != null && firmware.Length != 0)
            {
                // Setup_Download_Flag acts as the busy lock, and the flag is released only after
                // the dialog has closed.
                if (kernel.Setup_Download_Flag())
                {
                    // ShowDialog blocks this thread until the worker closes the dialog, so result
                    // already holds the worker's value when it is returned.
                    var ddialog = new UpgradeDialog(this);
                    var handleReady = new System.Threading.ManualResetEvent(ddialog.IsHandleCreated);
                    ddialog.HandleCreated += (s, e) => handleReady.Set();
                    new System.Threading.Thread(() =>
                    {
                        try
                        {
                            // The firmware callback passes the raw value to both progress figures,
                            // with no step scaling.
                            result = com.DownloadFirmware(firmware, InvokeFirmwareProgerssValue);
                        }
                        catch (Exception)
                        {
                            result = false;
                        }
                        finally
                        {
                            handleReady.WaitOne();
                            ddialog.BeginInvoke(new Action(ddialog.Close));
                        }
                    })
                    { IsBackground = true, CurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture, CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture }.Start();
                    // The dialog has no owner here, unlike the two-argument Download.
                    ddialog.ShowDialog();

                    kernel.Cancel_Download_Flag();
                }
            }
            return result;
        }
        /// <summary>
        /// Change driver.
        /// </summary>
        /// <param name="inf">Inf type.</param>
        /// <returns>Return true if driver has been changed, otherwise false. </returns>
        public bool ChangeDriver(string inf)
        {
            return kernel.ChangeDriver(inf);
        }
        /// <summary>
        /// Send the bin file.
        /// </summary>
        /// <param name="path">Path.</param>
        /// <param name="obj">A parent window or null .</param>
        /// <returns>Return downloading result.</returns>
        public DeviceResult Download(String path, Object obj)
        {
            // result starts as DOWNLOAD_FAIL, and the worker overwrites it before it closes the
            // dialog.
            var ddialog = new DownloadingDialog(this, obj);
            var handleReady = new System.Threading.ManualResetEvent(ddialog.IsHandleCreated);
            ddialog.HandleCreated += (s, e) => handleReady.Set();
            DeviceResult result = new DeviceResult(MessageCode.DOWNLOAD_FAIL, DeviceName);
            new System.Threading.Thread(() =>
            {
                try
                {
                    // Runs the whole read, detect and write sequence off the UI thread; any
                    // exception becomes DOWNLOAD_FAIL.
                    result = Download(path);
                }
                catch (Exception)
                {
                    result = new DeviceResult(MessageCode.DOWNLOAD_FAIL, DeviceName);
                }
                finally
                {
                    // The worker can finish before ShowDialog has created the handle. BeginInvoke
                    // needs a handle, so the close waits until the handle exists.
                    handleReady.WaitOne();
                    ddialog.BeginInvoke(new Action(ddialog.Close));
                }
            })
            { IsBackground = true, CurrentCulture = System.Threading.Thread.CurrentThread.CurrentCulture, CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture }.Start();

            // A parent that is a Windows Forms control becomes the dialog owner; any other object,
            // or null, shows the dialog unowned.
            var win32window = obj as System.Windows.Forms.Control;
            if (win32window != null)
            {
                ddialog.ShowDialog(win32window);
            }
            else
            {
                ddialog.ShowDialog();
            }
            return result;
        }
        /// <summary>
        /// Send the bin file.
        /// </summary>
        /// <param name="path">Path.</param>
        /// <returns>Return downloading result.</returns>
        public DeviceResult Download(String path)
        {
            // Read errors are reported as BIN_FILE_ERROR without taking the download flag, so no
            // flag has to be released on that path.
            var result = BinFileManager.Read(path);
            if (result.BinFileErrorCode == BinFileErrorCode.Success)
            {
                // Uses a default ConfigData, so no caller options reach the buffer builder on this
                // path.
                var reuslt = this.Download(result.BinFile, new ConfigData());
                if (reuslt.ErrorCode == MessageCode.SUCCESS)
                {
                    // 300 is the top of the step scale and drives both progress figures to 100.
                    InvokeDownloadProgerssValue(300);
                }
                return reuslt;
            }
            else
            {
                com.LedFail();
                return new DeviceResult(MessageCode.BIN_FILE_ERROR, DeviceName);
            }
        }
        /// <summary>
        /// Send the spi bin file.
        /// </summary>
        /// <param name="path">Path.</param>
        /// <returns>Return downloading result.</returns>
        public DeviceResult SPIDownload(String path)
        {
            var result = BinFileManager.Read(path);
            if (result.BinFileErrorCode == BinFileErrorCode.Success)
            {
                // Like Download(path) but skips chip detection; the outcome is also stored in
                // downloadResult.
                downloadResult = this.SPIBinDownload(result.BinFile);
                if (downloadResult.ErrorCode == MessageCode.SUCCESS)
                {
                    InvokeDownloadProgerssValue(300);
                }
                return downloadResult;
            }
            else
            {
                com.LedFail();
                downloadResult = new DeviceResult(MessageCode.BIN_FILE_ERROR, DeviceName);
                return downloadResult;
            }
        }
        /// <summary>
        /// Builds the buffer for the no-chip identity with no revision, because SPI flash is not
        /// matched to a detected chip.
        /// </summary>
        private DeviceResult SPIBinDownload(IBinFile bin)
        {
            if (bin == null)
            {
                return new DeviceResult(MessageCode.BIN_FILE_ERROR, DeviceName);
            }
            // On SUCCESS the download flag is held, and every later return below releases it.
            var result = CheckDeviceReady();

            if (result.ErrorCode != MessageCode.SUCCESS)
            {
                // A busy result means another operation owns the device, so its LED is left alone.
                if (result.ErrorCode != MessageCode.DEVICE_IS_BUSY)
                {
                    this.com.LedFail();
                }
                return result;
            }
            IBuffer buffer;
            var errorCode = BinFileFactory.GetBuffer(EvId.EV_FDB_NONE_CHIP, ChipRevision.None, bin, new ConfigData(), out buffer);
            if (errorCode != MessageCode.SUCCESS)
            {
                kernel.Cancel_Download_Flag();
                return new DeviceResult(errorCode, DeviceName);
            }
            // The command id 0xff is passed through unchanged to the erase, write and verify
            // calls.
            errorCode = SPIDownloadData(buffer.ToArray(), 0xff);
            if (errorCode == MessageCode.SUCCESS)
            {
                com.LedSuccess();
                kernel.Cancel_Download_Flag();
                return new DeviceResult(errorCode, DeviceName, MessageCode.DOWNLOAD_SUCCESS);
            }
            else
            {
                kernel.Cancel_Download_Flag();
                return new DeviceResult(errorCode, DeviceName);
            }

        }

        /// <summary>
        /// Same erase, write, verify and reset sequence as DownloadData, but the size limit comes
        /// from the SPI ID rather than from flash information.
        /// </summary>
        private MessageCode SPIDownloadData(Byte[] buffer, int commandId)
        {
            if (buffer == null || buffer.Length < 1)
            {
                return MessageCode.BIN_FILE_ERROR;
            }
            // Copies into a private array so that each later step gets the same bytes.
            var w_buffer = new Byte[buffer.Length];
            for (int i = 0; i < buffer.Length; i++)
            {
                w_buffer[i] = buffer[i];
            }
            var paraTable = new byte[] { 1, 2, 4, 8, 16, 32, 64 };
            byte[] id = null;
            // If the ID read fails, no size check is made and the current command object is kept.
            if (com.GetSPIID(out id))
            {
                if (id[0] != 0xff)
                {
                    // The low nibble of the second ID byte indexes paraTable, e.g. 2 gives 4 *
                    // 1024 * 1024 / 8 = 524288, and a nibble above 6 gives FLASH_ERROR.
                    var value = id[1] & 0x0f;
                    if ((value + 1) > paraTable.Length)
                    {
                        return MessageCode.FLASH_ERROR;
                    }
                    var spiBufberSize = paraTable[value] * 1024 * 1024 / 8;
                    // The buffer must be strictly smaller than the limit; a buffer of exactly
                    // 524288 bytes is rejected in the example above.
                    if (buffer.Length >= spiBufberSize)
                    {
                        return MessageCode.BIN_FILE_OVER_SIZE;
                    }
                    // The SPI command object stays in com after this call, so later LED calls use
                    // it too.
                    this.com = new CSIFDBCommand_SPI(kernel);
                }
                else
                {
                    return MessageCode.COB_NOT_FOUND;
                }
            }
            // Cancellation is only seen between steps; a running step finishes first, and there is
            // no check after verify.
            if (isCancel)
            {
                return MessageCode.CANCEL;
            }

            if (!com.EraseFlash(commandId, (UInt32)w_buffer.Length, InvokeDownloadProgerssValue))
            {
                return MessageCode.ERASE_FAIL;
            }
            if (isCancel)
            {
                return MessageCode.CANCEL;
            }
            if (!com.DownloadData(commandId, w_buffer, InvokeDownloadProgerssValue))
            {
                return MessageCode.DOWNLOAD_FAIL;
            }
            if (isCancel)
            {
                return MessageCode.CANCEL;
            }
            if (!com.VerifyData(commandId, w_buffer, InvokeDownloadProgerssValue))
            {
                return MessageCode.VERIFY_ERROR;
            }
            if (!com.Reset())
            {
                return MessageCode.RESET_FAIL;
            }
            return MessageCode.SUCCESS;
        }


        /// <summary>
        /// Send the bin file.
        /// </summary>
        /// <param name="bin">Bin.</param>
        /// <param name="config">Configure options.</param>
        /// <returns>Return downloading result.</returns>
        public DeviceResult Download(IBinFile bin, ConfigData config)
        {
            // Mirrors SPIBinDownload, but the chip is detected first and the buffer and command
            // object are chosen to match it.
            if (bin == null)
            {
                return new DeviceResult(MessageCode.BIN_FILE_ERROR, DeviceName);
            }
            // On SUCCESS the download flag is held, and every later return below releases it.
            var result = CheckDeviceReady();
            
            if (result.ErrorCode != MessageCode.SUCCESS)
            {
                if (result.ErrorCode != MessageCode.DEVICE_IS_BUSY)
                {
                    this.com.LedFail();
                }
                return result;
            }
            var ev = GetEv();
            // A failed chip-ID read (null) and the no-chip identity are both reported as
            // COB_NOT_FOUND.
            if (ev == null || ev.Id == EvId.EV_FDB_NONE_CHIP)
            {
                kernel.Cancel_Download_Flag();
                return new DeviceResult(MessageCode.COB_NOT_FOUND, DeviceName);
            }
            // Must come before the buffer and data steps so they run with the command set for this
            // chip family.
            com = GetCommand(ev);
            IBuffer buffer;
            var errorCode = BinFileFactory.GetBuffer(ev, bin, config, out buffer);
            if (errorCode != MessageCode.SUCCESS)
            {
                kernel.Cancel_Download_Flag();
                return new DeviceResult(errorCode, DeviceName);
            }
            errorCode = DownloadData(buffer, ev);
            if (errorCode == MessageCode.SUCCESS)
            {
                com.LedSuccess();
                kernel.Cancel_Download_Flag();
                return new DeviceResult(errorCode, DeviceName, MessageCode.DOWNLOAD_SUCCESS);
            }
            else
            {
                kernel.Cancel_Download_Flag();
                return new DeviceResult(errorCode, DeviceName);
            }
        }

        /// <summary>
        /// Bin compare.
        /// </summary>
        /// <param name="bin">Bin.</param>
        /// <param name="config">Configure options.</param>
        /// <returns>Return comparision result.</returns>
        public DeviceResult BinCompare(IBinFile bin, ConfigData config)
        {
            // Compares the device contents with the bin file by verify only, without erasing or
            // writing.
            if (bin == null)
            {
                return new DeviceResult(MessageCode.BIN_FILE_ERROR, DeviceName);
            }
            var result = CheckDeviceReady();

            if (result.ErrorCode != MessageCode.SUCCESS)
            {
                // Unlike Download, the fail LED is lit here even when the device is busy.
                com.LedFail();
                return result;
            }
            var ev = GetEv();
            if (ev == null || ev.Id == EvId.EV_FDB_NONE_CHIP)
            {
                com.LedFail();
                kernel.Cancel_Download_Flag();
                return new DeviceResult(MessageCode.COB_NOT_FOUND, DeviceName);
            }
            com = GetCommand(ev);

            var flashInfo = com.GetFlashInformation(ev.CommandId);
            IBuffer buffer;
            var errorCode = BinFileFactory.GetBuffer(ev, bin, config, out buffer);
            if (errorCode != MessageCode.SUCCESS)
            {
                com.LedFail();
                kernel.Cancel_Download_Flag();
                return new DeviceResult(errorCode, DeviceName);
            }
            // Copies the buffer into a byte array for VerifyData, as DownloadData does.
            var value = new Byte[buffer.Length];
            for (int i = 0; i < buffer.Length; i++)
            {
                value[i] = buffer[i];
            }

            if (com.VerifyData(ev.CommandId, value, InvokeDownloadProgerssValue))
            {
                com.LedSuccess();
                kernel.Cancel_Download_Flag();
                InvokeDownloadProgerssValue(100);
                return new DeviceResult(MessageCode.SUCCESS, DeviceName);
            }
            else
            {
                com.LedFail();
                kernel.Cancel_Download_Flag();
                return new DeviceResult(MessageCode.VERIFY_ERROR, DeviceName);
            }
        }
        /// <summary>
        /// Get Ev type.
        /// </summary>
        /// <param name="ev">Ev.</param>
        /// <returns>DeviceResult.</returns>
        public DeviceResult GetEVType(out Ev ev)
        {
            // Holds the flag only while the chip ID is read; ev may still be null on SUCCESS if
            // that read fails.
            if (kernel.Setup_Download_Flag())
            {
                ev = GetEv();
                kernel.Cancel_Download_Flag();
                return new DeviceResult(MessageCode.SUCCESS, DeviceName);
            }
            else
            {
                ev = null;
                return new DeviceResult(MessageCode.DEVICE_IS_BUSY, DeviceName);
            }
        }
        /// <summary>
        /// Set the led off.
        /// </summary>
        /// <returns>DeviceResult.</returns>
        public DeviceResult LEDClear()
        {
            // Get_Download_Flag only checks the flag without taking it, so the LED is changed only
            // while no operation runs.
            if (!kernel.Get_Download_Flag())
            {
                com.LedClean();
                return new DeviceResult(MessageCode.SUCCESS, DeviceName);
            }
            return new DeviceResult(MessageCode.DEVICE_IS_BUSY, DeviceName);

        }
        /// <summary>
        /// Set the led on the success mode.
        /// </summary>
        /// <returns>DeviceResult.</returns>
        public DeviceResult LEDSuccess()
        {
            if (!kernel.Get_Download_Flag())
            {
                com.LedSuccess();
                return new DeviceResult(MessageCode.SUCCESS, DeviceName);
            }
            return new DeviceResult(MessageCode.DEVICE_IS_BUSY, DeviceName);
        }
        /// <summary>
        /// Set the led on the failure mode.
        /// </summary>
        /// <returns>DeviceResult.</returns>
        public DeviceResult LEDFail()
        {
            if (!kernel.Get_Download_Flag())
            {
                com.LedFail();
                return new DeviceResult(MessageCode.SUCCESS, DeviceName);
            }
            return new DeviceResult(MessageCode.DEVICE_IS_BUSY, DeviceName);
        }
        /// <summary>
        /// Cancel the action.
        /// </summary>
        public void CancelAction()
        {
            // Has an effect only on an operation that is already running, because each new
            // operation clears the flag in CheckDeviceReady.
            this.isCancel = true;
        }

        /// <summary>
        /// The method that be called after the device is added.
        /// </summary>
        /// <param name="obj">The device information.</param>
        protected override void OnDeviceAdded(USBDeviceInfo obj)
        {
            // Initialize runs before the base handler, so the kernel, firmware version and command
            // object are set by the time it runs.
            Initialize(obj);
            base.OnDeviceAdded(obj);
        }
        /// <summary>
        /// The method that be called after the device is removed.
        /// </summary>
        /// <param name="obj">The device information.</param>
        protected override void OnDeviceRemoved(USBDeviceInfo obj)
        {
            // Re-initializes only if a device is still present after the removal.
            if (base.DeviceExist)
            {
                Initialize(obj);
            }
            base.OnDeviceRemoved(obj);
        }
        private void Initialize(USBDeviceInfo obj)
        {
            // Keeps one kernel for the life of this object and just points it at the new device
            // info.
            if (kernel == null)
            {
                kernel = new USBKernel(obj);
            }
            else
            {
                kernel.Info = obj;
            }
            FirmwareVersion = kernel.GetFirmwareVersion();
            // The default NY1234 command object is used until chip detection picks another one.
            if (com == null)
            {
                com = new CSIFDBCommand_NY1234(kernel);
            }
            if (AutoUpdateFirmware)
            {
                // The abstract UpdateFirmware runs inside device setup, each time Initialize runs.
                UpdateFirmware();
            }
        }
        /// <summary>
        /// Passes the first four bytes of the chip ID to EvManager; returns null when the ID cannot
        /// be read.
        /// </summary>
        private Ev GetEv()
        {
            byte[] bid = null;
            if (!com.GetChipID(out bid))
            {
                return null;
            }
            return EvManager.GetEv(bid[0], bid[1], bid[2], bid[3]);
        }
        /// <summary>
        /// Order matters: presence check, then flag acquire, then cancel reset, LED clear and
        /// device reset. On SUCCESS the caller owns the flag and must call Cancel_Download_Flag.
        /// </summary>
        private DeviceResult CheckDeviceReady()
        {
            if (!base.DeviceExist)
            {
                return new DeviceResult(MessageCode.DEVICE_DISCONNECT, DeviceName);
            }
            if (!kernel.Setup_Download_Flag())
            {
                return new DeviceResult(MessageCode.DEVICE_IS_BUSY, DeviceName);
            }
            isCancel = false;
            com.LedClean();
            if (!com.Reset())
            {
                // A reset failure releases the flag here, because the caller returns at once.
                kernel.Cancel_Download_Flag();
                return new DeviceResult(MessageCode.RESET_FAIL, DeviceName);
            }
            return new DeviceResult(MessageCode.SUCCESS, DeviceName);

        }
        /// <summary>
        /// Checks the buffer against the flash information for the chip's command id before
        /// anything is erased.
        /// </summary>
        private MessageCode DownloadData(IBuffer buffer, Ev ev)
        {
            if (buffer == null || buffer.Length < 1)
            {
                return MessageCode.BIN_FILE_ERROR;
            }
            var w_buffer = new Byte[buffer.Length];
            for (int i = 0; i < buffer.Length; i++)
            {
                w_buffer[i] = buffer[i];
            }
            var flashInfo = com.GetFlashInformation(ev.CommandId);
            // Null flash information means the device did not answer, which is reported as
            // DEVICE_NOT_READY.
            if (flashInfo == null)
            {
                return MessageCode.DEVICE_NOT_READY;
            }
            if (flashInfo.RomType == RomType.UNKNOWN)
            {
                return MessageCode.FLASH_ERROR;
            }
            // The image must be strictly smaller than ROMSize; for example, a ROMSize of 65536
            // rejects a 65536-byte buffer.
            if (buffer.Length >= flashInfo.ROMSize)
            {
                return MessageCode.BIN_FILE_OVER_SIZE;
            }
            if (this.isCancel)
            {
                return MessageCode.CANCEL;
            }

            if (!com.EraseFlash(ev.CommandId, (UInt32)w_buffer.Length, InvokeDownloadProgerssValue))
            {
                return MessageCode.ERASE_FAIL;
            }
            if (this.isCancel)
            {
                return MessageCode.CANCEL;
            }
            if (!com.DownloadData(ev.CommandId, w_buffer, InvokeDownloadProgerssValue))
            {
                return MessageCode.DOWNLOAD_FAIL;
            }
            if (this.isCancel)
            {
                return MessageCode.CANCEL;
            }
            if (!com.VerifyData(ev.CommandId, w_buffer, InvokeDownloadProgerssValue))
            {
                return MessageCode.VERIFY_ERROR;
            }
            if (!com.Reset())
            {
                return MessageCode.RESET_FAIL;
            }
            return MessageCode.SUCCESS;
        }
        /// <summary>
        /// Sets com as well as returning it, so the field and the return value always agree.
        /// </summary>
        private CSIFDBCommand GetCommand(Ev ev)
        {
            var chip = ev.Family;
            switch (chip)
            {
                case ChipFamily.NY5:
                    return (com = new CSIFDBCommand_NY5(kernel));
                case ChipFamily.VALRATRA:
                    return (com = new CSIFDBCommand_VALRATRA(kernel));
                default:
                    // NY1234 is the fallback for every other family, and it needs the Ev assigned
                    // to it.
                    com = new CSIFDBCommand_NY1234(kernel);
                    (com as CSIFDBCommand_NY1234).Ev = ev;
                    return com;
            }
        }
        /// <summary>
        /// Maps step values onto a 0 to 300 scale, where 0 to 100 is erase, 100 to 200 is write and
        /// 200 to 300 is verify. It reports the step percentage and the overall percentage. For
        /// example, 150 gives 50 and 50, and 250 gives 50 and 83.
        /// </summary>
        private void InvokeDownloadProgerssValue(int value)
        {
            if (value < 0)
            {
                // Any negative value is reported as -1 for both figures.
                OnProgressValueChanged(com.DeviceStatus, -1, -1);
                return;
            }
            if (value == 100)//#1 erase done
            {
                OnProgressValueChanged(com.DeviceStatus, 100, 30);
                return;
            }
            if (value == 200)//#2 download done
            {
                OnProgressValueChanged(com.DeviceStatus, 100, 67);
                return;
            }
            if (value >= 300)
            {
                OnProgressValueChanged(com.DeviceStatus, 100, 100);
                return;
            }
            // Integer maths; 299 gives a step value of 99 and an overall value of 99.
            OnProgressValueChanged(com.DeviceStatus, (value % 100), (value * 100) / 300);
        }
        private void InvokeFirmwareProgerssValue(int value)
        {
            OnProgressValueChanged(com.DeviceStatus, value, value);
        }
    }
}
