/*
 * Drives an in-circuit emulator over USB. Connection events build or refresh a USBKernel and a
 * command object. Debug operations (breakpoints, stepping, register and bus access, run, pause,
 * reset), program download and firmware update all go through that command object. Each device
 * call is bracketed by taking the kernel's download flag and releasing it with
 * Cancel_Download_Flag, and the polling timer uses the same flag, so a busy flag makes calls fail
 * or ticks skip. Download reads the EV chip from the hardware and switches between the NY4 and NY5
 * command sets. Dialog variants run the work on a worker started once the window is initialized
 * and return after the modal dialog closes.
 */
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Bin.Core.Options;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.Dialog;
using Quaneno.USBClassLibrary.NYDevices.ICE.Command;
using Quaneno.USBClassLibrary.Progress;
using Quaneno.USBClassLibrary.Properties;
using Quaneno.USBClassLibrary.USBClassBase;
using Quaneno.USBClassLibrary.Util;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Quaneno.USBClassLibrary
{
    public class ICEDevice : absDeviceBase, IEmulator, IUpdateFirmware, IDownloadabledDevice, IEVDevice
    {
        /// <summary>
        /// Holds only addresses whose add command succeeded, without duplicates; an address leaves
        /// it only when the remove command succeeds.
        /// </summary>
        public List<int> BreakPointList { get; } = new List<int>();


        private USBKernel kernel { get; set; }
        private CSIICECommand com { get; set; }
        /// <summary>
        /// Static, so one timer is shared by every ICEDevice instance; opening it from any instance
        /// disposes whatever timer was running before.
        /// </summary>
        private static Timer ConditionMonitor { get; set; }

        public static int CURRENT_FIRMWARE => 1;   //上目標板子出貨版本
        public static ulong CURRENT_DRIVER => 281474976710659;//驅動程式版本

        public static Guid CLASS_ID { get; } = new Guid(0xAD250DE4, 0x99A8, 0x45E8, 0xB9, 0xD6, 0xA1, 0x42, 0x18, 0xAA, 0x2D, 0xDB);

        public override string DeviceName { get; } = EnumEx.GetDescription(DeviceType.NY_ICE);

        public override DeviceType Type => DeviceType.NY_ICE;

        public ICEDevice(bool autoUpdatFirmware = true) : base(CLASS_ID, autoUpdatFirmware)
        {

        }

        /// <summary>
        /// Initialize runs before the base handler, so kernel, com and FirmwareVersion are already
        /// set when base.OnDeviceAdded runs.
        /// </summary>
        protected override void OnDeviceAdded(USBDeviceInfo obj)
        {
            Initialize(obj);
            base.OnDeviceAdded(obj);
        }

        protected override void OnDeviceRemoved(USBDeviceInfo obj)
        {
            // Re-initializes with the event's info only while DeviceExist is still true; otherwise
            // kernel and com keep their previous objects.
            if (DeviceExist)
            {
                Initialize(obj);
            }
            base.OnDeviceRemoved(obj);
        }

        /// <summary>
        /// Reuses an existing kernel by swapping its Info, then reads the firmware version from the
        /// device. A command object is created only the first time, as the NY4 set; GetCommand may
        /// later replace it during download.
        /// </summary>
        private void Initialize(USBDeviceInfo obj)
        {
            if (kernel == null)
            {
                kernel = new USBKernel(obj);
            }
            else
            {
                kernel.Info = obj;
            }
            FirmwareVersion = kernel.GetFirmwareVersion();

            if (com == null)
            {
                com = new CSIICECommand_NY4(kernel);
            }

            // A non-null timer means polling was active, so it is restarted against the refreshed
            // connection rather than left polling the old one.
            if (ConditionMonitor != null)
            {
                OpenConditionMonitor();
            }

            if (AutoUpdateFirmware)
            {
                UpdateFirmware();
            }
        }


        #region ICE 專用功能
        /// <summary>
        /// Static, so register reads are serialized across all instances; no other method takes
        /// this lock.
        /// </summary>
        private static readonly object _getRegisterLock = new object();

        public DeviceStatus CurrentStatus => Status;

        public bool AddBreakPoint(int address)
        {
            // SetFlag gives up after about ten tries, and the breakpoint is not sent at all.
            if (!SetFlag())
            {
                return false;
            }

            var result = com.AddBreakPoint(address);
            if (result && !BreakPointList.Contains(address))
            {
                BreakPointList.Add(address);
            }

            kernel.Cancel_Download_Flag();

            return result;
        }

        public bool GetRegister(out int[] reg, out int currentAddress)
        {
            // The lock is released before the fallback assignments below, which run only when
            // SetFlag failed.
            lock (_getRegisterLock)
            {
                if (SetFlag())
                {
                    var result = com.ReadRegister(out reg, out currentAddress);

                    kernel.Cancel_Download_Flag();

                    return result;
                }
            }

            // Busy result: reg is null and currentAddress is -1.
            reg = default;
            currentAddress = -1;

            return false;
        }

        public bool RemoveBreakPoint(int address)
        {
            if (!SetFlag())
            {
                return false;
            }

            var result = com.RemoveBreakPoint(address);

            if (result && BreakPointList.Contains(address))
            {
                BreakPointList.Remove(address);
            }

            kernel.Cancel_Download_Flag();

            return result;
        }

        public bool SingleStep()
        {
            if (!SetFlag())
            {
                return false;
            }

            var result = com.StepInto();

            kernel.Cancel_Download_Flag();

            return result;
        }

        public bool StepOver()
        {
            if (!SetFlag())
            {
                return false;
            }

            // Passes the command object's current program-counter address as the step-over
            // starting point.
            var result = com.StepOver(com.PCAdr);

            kernel.Cancel_Download_Flag();

            return result;
        }

        public bool StepOut()
        {
            // Returns true without sending any command to the device.
            return true;
        }

        public bool WriteBus(int address, int data)
        {
            if (!SetFlag())
            {
                return false;
            }

            // Only the low byte of data is written, e.g. 0x1FF writes 0xFF.
            var result = com.WriteRegister(address, (byte)data);

            kernel.Cancel_Download_Flag();

            return result;
        }

        public IDeviceResult Reset()
        {
            // Polling is stopped before the reset so a tick cannot take the flag or overwrite
            // Status meanwhile.
            CloseConditionMonitor();

            if (!SetFlag())
            {
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            }

            var result = com.Reset();
            kernel.Cancel_Download_Flag();

            // The 150 ms wait happens after the flag is released; Status becomes Reset even when
            // the reset command failed.
            System.Threading.Thread.Sleep(150);

            Status = DeviceStatus.Reset;

            if (result)
            {
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            return CreateDeviceResult(MessageCode.RESET_FAIL, false);
        }

        public IDeviceResult Run()
        {

            CloseConditionMonitor();

            if (!SetFlag())
            {
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            }

            var result = com.Run();
            kernel.Cancel_Download_Flag();

            if (result)
            {
                Status = DeviceStatus.Run;
                // Polling restarts only after a successful run; on failure the monitor stays
                // closed and Status is Ready.
                OpenConditionMonitor();
                return CreateDeviceResult(MessageCode.SUCCESS, result);
            }
            Status = DeviceStatus.Ready;
            return CreateDeviceResult(MessageCode.RUN_FAIL, result);
        }

        public IDeviceResult Pause()
        {
            CloseConditionMonitor();

            // An already paused target returns success without a device command, but polling has
            // still been closed above.
            if (Status == DeviceStatus.Pause)
            {
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }

            if (!SetFlag())
            {
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            }

            var result = com.Pause();
            kernel.Cancel_Download_Flag();

            if (result)
            {
                Status = DeviceStatus.Pause;
                return CreateDeviceResult(MessageCode.SUCCESS, result);
            }
            Status = DeviceStatus.Ready;
            return CreateDeviceResult(MessageCode.PAUSE_FAIL, false);
        }

        public IDeviceResult Download(string path, object obj)
        {
            // The token passed to the dialog is the same one handed to the worker download, so
            // cancelling from the window reaches the transfer.
            var cancel = new CancellationTokenSource();

            var dialog = new DownloadWindow(this, obj, true, cancel);

            // Keeps DOWNLOAD_FAIL if the dialog closes before the task assigns a result.
            IDeviceResult result = CreateDeviceResult(MessageCode.DOWNLOAD_FAIL, false);
            // The culture is captured on the calling thread and applied inside the task, which
            // runs on a pool thread.
            var cultureInfo = Thread.CurrentThread.CurrentCulture;
            var task = new Task(() =>
            {

                try
                {
                    Thread.CurrentThread.CurrentCulture = cultureInfo;
                    Thread.CurrentThread.CurrentUICulture = cultureInfo;
                    // Progress events are raised off the UI thread and marshalled to the dialog
                    // through its dispatcher.
                    ProgressValueChanged += (ProgressEventArgs e) =>
                    {
                        dialog.Dispatcher.Invoke(new Action<ProgressEventArgs>(dialog.ChangedValue), e);
                    };

                    result = Download(path, cancel.Token);
                }
                catch
                {
                    result = CreateDeviceResult(MessageCode.DOWNLOAD_FAIL, false);
                }
                finally
                {
                    // The dialog is closed from finally, so ShowDialog returns even when the
                    // download throws.
                    dialog.Dispatcher.Invoke(new System.Action(dialog.EnforceClose));
                }
            }, cancel.Token);

            // The task starts only once the window is initialized, so progress updates have a
            // window to reach.
            dialog.SourceInitialized += (object sender, EventArgs args) =>
            {
                task.Start();
            };

            dialog.ShowDialog();

            return result;
        }

        public IDeviceResult Download(string path, CancellationToken cancellationToken = default)
        {
            // Only N76E and NY5 bin files are accepted; other families return
            // BIN_FILE_NOT_MATCH_COB_ICE, and read failures are converted by BinFileFactory.
            var binResult = BinFileManager.Read(path);
            if (binResult.IsReadOk)
            {
                if (new ChipFamily[] { ChipFamily.N76E, ChipFamily.NY5 }.Any(chipFamily =>
                    chipFamily == binResult.BinFile.Chip.ChipFamily))
                {
                    return Download(binResult.BinFile,
                        new WriterConfigData(binResult.BinFile, cancellationToken));
                }
                return CreateDeviceResult(MessageCode.BIN_FILE_NOT_MATCH_COB_ICE);
            }

            return BinFileFactory.CreateDeviceResult(binResult, DeviceName);
        }

        /// <summary>
        /// 此支函數不可作為 CISP 燒錄單元使用。
        /// * 此函數不會保留 Handle
        /// </summary>
        public IDeviceResult Download(IBinFile binFile, ConfigData config)
        {
            // Status switches to Download at once. The method then resets the target, reads the
            // EV, builds the buffer, selects the command set, may show a warning and transmits,
            // checking cancellation between steps. Each Cancel hit sets Status back to Ready.
            Status = DeviceStatus.Download;

            if (config is ICancelConfigData cconfig && cconfig.Token.IsCancellationRequested)
            {
                Status = DeviceStatus.Ready;
                return CreateDeviceResult(MessageCode.CANCEL);
            }

            // Without ICancelConfigData the download cannot be cancelled, because
            // CancellationToken.None is never signalled.
            var token = (config as ICancelConfigData)?.Token ?? CancellationToken.None;

            if (binFile == null)
            {
                Status = DeviceStatus.Ready;
                return CreateDeviceResult(MessageCode.BIN_FILE_ERROR);
            }

            IDeviceResult cancelResult = null;

            cancelResult = Cancel(token);
            if (cancelResult != null)
            {
                return cancelResult;
            }

            CloseConditionMonitor();

            var writeHandle = new USBProgressHandle(Handle, DownloadStatus.Download);

            if (!DeviceExist)
            {
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT);
            }

            cancelResult = Cancel(token);
            if (cancelResult != null)
            {
                return cancelResult;
            }

            // Progress 2, 3 and 4 mark the stages before transmission; the transfer itself is
            // mapped to 5–99.
            writeHandle.ProgressChange(2);

            if (!SetFlag())
            {
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY);
            }
            // From here on, finally releases the download flag on every return path, including
            // early failures and cancellation.
            try
            {
                writeHandle.ProgressChange(3);

                if (!com.Reset())
                {
                    return CreateDeviceResult(MessageCode.RESET_FAIL);
                }

                writeHandle.ProgressChange(4);

                //取得EV資訊
                var ev = com.GetEv();
                // A missing EV or one reported as UNKNOWN means no EV chip is attached, giving
                // COB_NOT_FOUND_ICE.
                if (ev == null || ev.Id == EvId.UNKNOWN)
                {
                    Status = DeviceStatus.Ready;
                    return CreateDeviceResult(MessageCode.COB_NOT_FOUND_ICE);
                }
                // The buffer depends on both the EV and the bin file; on failure the EV's hardware
                // name is added to the message.
                var getBufferResult = BinFileFactory.GetBuffer(ev, binFile, config, out var buffer);
                if (getBufferResult.Ok == false)
                {
                    Status = DeviceStatus.Ready;
                    return BinFileFactory.CreateDeviceResult(getBufferResult, DeviceName, ChipInformationService.EV_ICE_HardwareName(ev.Family, false));
                }

                cancelResult = Cancel(token);
                if (cancelResult != null)
                {
                    return cancelResult;
                }

                //初始化各類對接指令集
                GetCommand(ev);

                cancelResult = Cancel(token);
                if (cancelResult != null)
                {
                    return cancelResult;
                }

                #region [ 警示！檢查 EV 及 BIN 檔不匹配 ]

                // For N76E files only, a modal warning lists the mismatched options and the
                // download continues after OK.
                if (binFile.Chip.ChipFamily == ChipFamily.N76E)
                {
                    var evWarning = Bin.Utils.BinFileUtility.DownloadNY4EVWarning(binFile);
                    if (evWarning.Item1)
                    {
                        string msg = string.Empty;
                        foreach (var item in evWarning.Item2.Keys)
                        {
                            // Joins the keys with " / ", e.g. keys A and B give "A / B".
                            msg += string.IsNullOrEmpty(msg) ? $"{item}" : $" / {item}";
                        }

                        MessageBox.Show(MessageFactory.GetMessage(MessageCode.EV_NOT_SUPPORT_NY4_NEW_OPTION, msg, DeviceName),
                            DeviceName,
                            MessageBoxButton.OK,
                            MessageBoxImage.Exclamation);
                    }
                }

                #endregion

                var transmitResult = TransmitData(buffer,
                    new RangeProgressHandler(writeHandle, 5, 99),
                    token);

                // Ready is set whatever the transmit outcome; progress 100 is reported only on
                // success.
                Status = DeviceStatus.Ready;

                if (transmitResult.Success)
                {
                    writeHandle.ProgressChange(100);
                    return CreateDeviceResult(MessageCode.DOWNLOAD_SUCCESS, true);
                }
                else
                {
                    return transmitResult;
                }
            }
            finally
            {
                kernel.Cancel_Download_Flag();
            }

        }

        /// <summary>
        /// Returns null when no cancellation was requested so callers continue; otherwise it sets
        /// Ready and returns CANCEL.
        /// </summary>
        IDeviceResult Cancel(CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                Status = DeviceStatus.Ready;
                return CreateDeviceResult(MessageCode.CANCEL);
            }
            return null;
        }

        #region 硬體燒錄流程

        /// <summary>
        /// Copies the buffer into a byte array, sends the mini code, then writes the data with
        /// progress. A non-SUCCESS mini-code result is returned as is. A failed write is reported
        /// as CANCEL if the token was cancelled, otherwise TRANSMIT_DATA_FAIL.
        /// </summary>
        private IDeviceResult TransmitData(IBuffer buffer, IProgressHandler handle, CancellationToken cancellationToken)
        {
            //Step 1: Send Data
            byte[] data = new byte[buffer.Length];
            for (int i = 0; i < buffer.Length; i++)
            {
                data[i] = buffer[i];
            }

            var result = com.MiniCode(cancellationToken);

            if (result != MessageCode.SUCCESS)
            {
                return CreateDeviceResult(result);
            }

            if (com.Write(data, handle, cancellationToken))
            {
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            return CreateDeviceResult(
                cancellationToken.IsCancellationRequested ? MessageCode.CANCEL : MessageCode.TRANSMIT_DATA_FAIL,
                false);
        }

        #endregion

        /// <summary>
        /// 變更Driver(需重開發)
        /// </summary>
        public bool ChangeDriver(string inf)
        {
            // Delegates directly to the kernel without taking the download flag.
            return kernel.ChangeDriver(inf);
        }

        /// <summary>
        /// Queries the device on every read and also yields false when the flag is busy.
        /// </summary>
        public bool HasEvChip 
            => GetEvType(out _).Success;

        /// <summary>
        /// The flag is released right after reading the EV, before the result is judged; a busy
        /// device leaves ev null.
        /// </summary>
        public IDeviceResult GetEvType(out Ev ev)
        {
            if (!SetFlag())
            {
                ev = null;
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            }
            ev = com.GetEv();
            kernel.Cancel_Download_Flag();
            if (ev != null && ev.Id != EvId.UNKNOWN)
            {
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            return CreateDeviceResult(MessageCode.COB_NOT_FOUND);
        }

        /// <summary>
        /// N76E selects the NY4 set and every other family NY5. The current object is kept when it
        /// is already the right type, so it is replaced only when the family changes.
        /// </summary>
        private void GetCommand(Ev ev)
        {
            if (ev.Family == ChipFamily.N76E)
            {
                if (!(com is CSIICECommand_NY4))
                {
                    com = new CSIICECommand_NY4(kernel);
                }
            }
            else
            {
                if (!(com is CSIICECommand_NY5))
                {
                    com = new CSIICECommand_NY5(kernel);
                }
            }
        }

        #endregion

        #region ICE 更新流程
        /// <summary>
        /// Static, so firmware checks and manual updates from all instances run one at a time.
        /// </summary>
        private static object _firmwareCheckLock { get; } = new object();

        public bool UpdateFirmware(bool isShowUI = true)
        {
            lock (_firmwareCheckLock)
            {
                // CURRENT_FIRMWARE is 1, so only a reported version of 0 or below triggers the
                // download.
                if (FirmwareVersion < CURRENT_FIRMWARE)
                {
                    return DownloadFirmware(Properties.Resources.ICEFirmware_V3, isShowUI);
                }
                return true;
            }
        }

        public bool ManualUpdateFirmware(bool isShowUI = true)
        {
            lock (_firmwareCheckLock)
            {
                return DownloadFirmware(Properties.Resources.ICEFirmware_V3, isShowUI);
            }
        }

        /// <summary>
        /// Runs the flashing on a background thread started after the window is initialized, then
        /// blocks in ShowDialog. The result and dialog.Success are set in finally before the close
        /// is posted through the class's Dispatcher.
        /// </summary>
        public bool DownloadFirmware(byte[] firmware, bool isShowUI = true)
        {
            bool result = false;

            var dialog = new UpgradeWindow(this, isShowUI);

            var thread = new Thread(() =>
            {
                try
                {
                    ProgressValueChanged += (ProgressEventArgs e) =>
                    {
                        Dispatcher.Invoke(new Action<ProgressEventArgs>(dialog.ChangedValue), e);
                    };

                    result = DownloadFirmware(firmware);
                }
                finally
                {
                    dialog.Success = result;
                    Dispatcher.BeginInvoke(new System.Action(dialog.Close));
                }

            })
            {
                IsBackground = true,
                CurrentCulture = Thread.CurrentThread.CurrentCulture,
                CurrentUICulture = Thread.CurrentThread.CurrentUICulture
            };

            dialog.SourceInitialized += (object sender, EventArgs args) =>
            {
                thread.Start();
            };

            dialog.ShowDialog();

            return result;
        }

        /// <summary>
        /// Null or empty firmware returns false before touching the device. The flag is tried once,
        /// without SetFlag's retries. Exceptions become false, and finally releases the flag and
        /// re-reads FirmwareVersion so later UpdateFirmware checks see the new version.
        /// </summary>
        public bool DownloadFirmware(byte[] firmware)
        {
            if (firmware == null || firmware.Length == 0)
            {
                return false;
            }

            if (!kernel.Setup_Download_Flag())
            {
                return false;
            }

            try
            {
                var handle = new USBProgressHandle(Handle, DownloadStatus.Download_Firmware);

                return com.DownloadFirmware(firmware, handle);
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                kernel.Cancel_Download_Flag();
                FirmwareVersion = kernel.GetFirmwareVersion();
            }
        }
        #endregion

        #region ICE 自動偵測
        private void OpenConditionMonitor()
        {
            CloseConditionMonitor();
            // The first tick fires immediately, then every 300 ms.
            ConditionMonitor = new Timer(timer_Tick, null, 0, 300);
        }

        private void CloseConditionMonitor()
        {
            if (ConditionMonitor != null)
            {
                // Change(-1, -1) stops further ticks before the timer is disposed and cleared.
                ConditionMonitor.Change(-1, -1);
                ConditionMonitor.Dispose();
                ConditionMonitor = null;
            }
        }

        /// <summary>
        /// A tick is skipped when the flag is busy. Idle is checked before halt, so idle maps to
        /// Pause, halt to Sleep and anything else to Run. The flag is released before Status is
        /// written.
        /// </summary>
        private void timer_Tick(object sender)
        {
            if (kernel.Setup_Download_Flag())
            {
                if (com.IsIdel())
                {
                    kernel.Cancel_Download_Flag();
                    Status = DeviceStatus.Pause;
                }
                else if (com.IsHALT())
                {
                    kernel.Cancel_Download_Flag();
                    Status = DeviceStatus.Sleep;
                }
                else
                {
                    kernel.Cancel_Download_Flag();
                    Status = DeviceStatus.Run;
                }
            }
        }
        #endregion

        /// <summary>
        /// Tries the flag up to 10 times, 9 ms apart, so a busy device fails after roughly 90 ms of
        /// sleeping.
        /// </summary>
        private bool SetFlag()
        {
            var count = 0;
            while (count < 10)
            {
                if (kernel.Setup_Download_Flag())
                {
                    return true;
                }
                else
                {
                    count = count + 1;
                    Thread.Sleep(9);
                }
            }
            return false;
        }
    }
}
