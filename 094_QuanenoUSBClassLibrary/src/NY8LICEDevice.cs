/*
 * Drives an in-circuit emulator over USB: when the device is attached it builds a USB kernel and a
 * command object, then offers run control, breakpoints, register and ROM reads, program download
 * with read-back verification, FPGA access, firmware updates and LCD probing. Most hardware
 * operations follow one pattern: claim the kernel's download flag through SetFlag, call one method
 * on the command object, then release the flag with Cancel_Download_Flag, usually while holding
 * _getIcStatusLock. A shared timer polls the IC status every 300 ms into Status. Run-control and
 * download methods stop that timer before they send commands, and several of them restart it on
 * success. When the detected EV is I_Ev, breakpoint edits and downloads switch VDD to Vdd2P2V and
 * then restore the voltage taken from the bin file.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Threading;
using System.Threading;
using System.Windows;
using System.Resources;
using Quaneno.USBClassLibrary.NYDevices.ICE.Command;
using Quaneno.USBClassLibrary.USBClassBase;
using Quaneno.Bin;
using Quaneno.Bin.Core;
using QuanenoFile = Quaneno.Bin.Core.IBinFile;
using Quaneno.USBClassLibrary.Dialog;
using Quaneno.Core;
using Quaneno.Tools;
using Quaneno.USBClassLibrary.Progress;
using Quaneno.Util;
using Quaneno.Bin.Core.Options;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.Util;

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// Subclasses override GetCommand and the firmware-update methods to choose the command class
    /// and firmware image for their hardware version.
    /// </summary>
    public class NY8LICEDevice : absDeviceBase, IEmulator, IUpdateFirmware, IDownloadabledDevice, IFpgaDevice, IEVDevice
    {
        /// <summary>
        /// The EV found by the last download that got past GetEv. It stays null until then, and
        /// while it is null the breakpoint methods skip the VDD switch.
        /// </summary>
        private Ev _currentEv;
        /// <summary>
        /// Holds the voltage from the bin file's Vdd option. It is set during a download and
        /// restored after each I_Ev breakpoint edit, and it keeps its default value until a
        /// download reads the option.
        /// </summary>
        private VoltageType _currentVddType;
        public override string DeviceName { get; } = EnumEx.GetDescription(DeviceType.TELTENIX_ICE);
        /// <summary>
        /// Holds the addresses the device accepted. AddBreakPoint adds an address only when the
        /// command succeeds and the address is not already present; RemoveBreakPoint removes it
        /// only on success.
        /// </summary>
        public List<int> BreakPointList { get; } = new List<int>();

        /// <summary>
        /// Guards only GetRegister, so register reads do not wait on _getIcStatusLock. The download
        /// flag still keeps them from overlapping other commands.
        /// </summary>
        private readonly object _getRegisterLock = new object();

        /// <summary>
        /// Serializes run control, the monitor timer's status polling and most other device
        /// commands on this instance.
        /// </summary>
        private readonly object _getIcStatusLock = new object();

        public NY8LICEDevice(Guid classId, bool updatFirmware) : base(classId, updatFirmware)
        {
        }

        protected override void OnDeviceAdded(USBDeviceInfo obj)
        {
            Initialize(obj);
            base.OnDeviceAdded(obj);
        }

        /// <summary>
        /// On removal the kernel is pointed at the given device info only while DeviceExist is
        /// still true. Otherwise only the base handler runs.
        /// </summary>
        protected override void OnDeviceRemoved(USBDeviceInfo obj)
        {
            if (DeviceExist)
            {
                Initialize(obj);
            }
            base.OnDeviceRemoved(obj);
        }

        /// <summary>
        /// Reuses the kernel across reconnects and only replaces its Info. com is created only when
        /// it is null, so a command object set by Download survives a reconnect. The monitor is
        /// restarted only if it was already running.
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
            // UpdateFirmwareInner compares this value with the version a subclass requires.
            FirmwareVersion = kernel.GetFirmwareVersion();
            if (com == null)
            {
                com = new ARMBaseICECommand_TELTENIX(kernel);
            }
            if (ConditionMonitor != null)
            {
                OpenConditionMonitor();
            }
            if (AutoUpdateFirmware)
            {
                // The base UpdateFirmware returns false. Subclasses compare versions and may
                // reflash here, during device addition.
                UpdateFirmware();
            }
        }

        public override DeviceType Type { get { return DeviceType.TELTENIX_ICE; } }

        /// <summary>
        /// Subclasses pass this kernel to the command objects they create in GetCommand.
        /// </summary>
        internal USBKernel kernel { get; set; }
        /// <summary>
        /// Initialize creates this once, and every Download replaces it with GetCommand(null).
        /// </summary>
        private IICECommand com { get; set; }

        public DeviceStatus CurrentStatus
        {
            get
            {
                return Status;
            }
        }

        /// <summary>
        /// Always releases the flag and sets Status to Reset once the reset is sent, even if the
        /// command failed. The monitor is reopened only on success. If the flag cannot be claimed
        /// within SetFlag's retries, the method returns DEVICE_IS_BUSY and polling stays stopped.
        /// </summary>
        public IDeviceResult Reset()
        {
            lock (_getIcStatusLock)
            {
                CloseConditionMonitor();
                if (!SetFlag())
                {
                    return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
                }

                var response = com.Reset();
                kernel.Cancel_Download_Flag();
                // Waits 150 ms after releasing the flag, before the status changes and polling
                // resumes.
                Thread.Sleep(150);
                Status = DeviceStatus.Reset;
                if (response)
                {
                    OpenConditionMonitor();
                    return CreateDeviceResult(MessageCode.SUCCESS, true);
                }
            }
            return CreateDeviceResult(MessageCode.RESET_FAIL, false);
        }

        /// <summary>
        /// Needs the ARMBaseICECommand API; any other command type returns RESET_FAIL after the
        /// flag is released. Status becomes Run whatever the reply. A failed reply returns FAIL and
        /// leaves the monitor closed.
        /// </summary>
        public IDeviceResult ResetAndRun()
        {
            lock (_getIcStatusLock)
            {
                CloseConditionMonitor();
                if (!SetFlag())
                {
                    return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
                }

                var d = com as ARMBaseICECommand;
                if (d == null)
                {
                    kernel.Cancel_Download_Flag();
                    return CreateDeviceResult(MessageCode.RESET_FAIL, false);
                }

                var response = d.ResetAndRun();
                kernel.Cancel_Download_Flag();
                Thread.Sleep(150);
                Status = DeviceStatus.Run;
                if (response)
                {
                    OpenConditionMonitor();
                    return CreateDeviceResult(MessageCode.SUCCESS, true);
                }
            }
            return CreateDeviceResult(MessageCode.FAIL, false);
        }

        /// <summary>
        /// Each read makes a full GetEvType round trip, so this returns false when the device is
        /// busy as well as when no EV is present.
        /// </summary>
        public bool HasEvChip
        {
            get
            {
                Ev currentEv;
                return GetEvType(out currentEv).Success;
            }
        }

        /// <summary>
        /// Holds the flag only for GetEv and judges the result outside the lock. A null EV or
        /// EvId.None gives COB_NOT_FOUND. A busy device gives DEVICE_IS_BUSY with ev set to null.
        /// </summary>
        public IDeviceResult GetEvType(out Ev ev)
        {
            lock (_getIcStatusLock)
            {
                if (!SetFlag())
                {
                    ev = null;
                    return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
                }
                ev = com.GetEv();
                kernel.Cancel_Download_Flag();
            }
            if (ev != null && ev.Id != EvId.None)
            {
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }

            return CreateDeviceResult(MessageCode.COB_NOT_FOUND, false);

        }

        /// <summary>
        /// On success, Status becomes Run and polling restarts. A failed command falls through,
        /// sets Status to Ready and returns RUN_FAIL. A busy flag returns DEVICE_IS_BUSY and leaves
        /// Status unchanged.
        /// </summary>
        public IDeviceResult Run()
        {
            lock (_getIcStatusLock)
            {
                CloseConditionMonitor();
                if (!SetFlag())
                {
                    return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
                }
                var response = com.Run();
                kernel.Cancel_Download_Flag();
                if (response)
                {
                    Status = DeviceStatus.Run;
                    OpenConditionMonitor();
                    return CreateDeviceResult(MessageCode.SUCCESS, true);
                }

            }
            Status = DeviceStatus.Ready;
            return CreateDeviceResult(MessageCode.RUN_FAIL, false);

        }
        /// <summary>
        /// The monitor is closed before the early return, so a device already in Pause returns
        /// SUCCESS with polling stopped. Polling is not reopened here on any path.
        /// </summary>
        public IDeviceResult Pause()
        {
            CloseConditionMonitor();
            if (Status == DeviceStatus.Pause)
            {
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            lock (_getIcStatusLock)
            {
                if (!SetFlag())
                {
                    return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
                }

                // Sends Pause once and then retries while count runs from 0 to 10, 100 ms apart.
                // That is up to 12 calls and about 1.1 s before the method gives PAUSE_FAIL and
                // sets Status to Ready.
                var response = com.Pause();
                var count = 0;
                while (!response)
                {
                    if (count > 10)
                    {
                        break;
                    }

                    Thread.Sleep(100);
                    response = com.Pause();
                    count++;
                }
                kernel.Cancel_Download_Flag();
                if (response)
                {
                    Status = DeviceStatus.Pause;
                    return CreateDeviceResult(MessageCode.SUCCESS, true);
                }
            }
            Status = DeviceStatus.Ready;
            return CreateDeviceResult(MessageCode.PAUSE_FAIL, false);

        }

        /// <summary>
        /// When the EV is I_Ev and the command object is an ARMBaseICECommand, VDD is raised to
        /// Vdd2P2V for the command. Afterward it is restored to the bin file's voltage, unless that
        /// voltage is already Vdd2P2V. Returns false when the flag cannot be claimed.
        /// </summary>
        public bool AddBreakPoint(int address)
        {
            lock (_getIcStatusLock)
            {
                if (SetFlag())
                {
                    var armComm = com as ARMBaseICECommand;
                    if (_currentEv != null && _currentEv.Id == EvId.I_Ev && armComm != null)
                    {
                        armComm.SetVDD(VoltageType.Vdd2P2V, true);
                    }

                    var result = com.AddBreakPoint(address);
                    if (_currentEv != null && _currentEv.Id == EvId.I_Ev && armComm != null && _currentVddType != VoltageType.Vdd2P2V)
                    {
                        armComm.SetVDD(_currentVddType, true);
                    }
                    if (result && !BreakPointList.Contains(address))
                    {
                        BreakPointList.Add(address);
                    }
                    kernel.Cancel_Download_Flag();
                    return result;
                }
            }
            return false;
        }

        /// <summary>
        /// Uses _getRegisterLock rather than _getIcStatusLock. If the flag cannot be claimed, it
        /// returns false with reg set to null and currentAddress set to -1.
        /// </summary>
        public bool GetRegister(out int[] reg, out int currentAddress)
        {
            lock (_getRegisterLock)
            {
                if (SetFlag())
                {
                    var re = com.ReadRegister(out reg, out currentAddress);
                    kernel.Cancel_Download_Flag();
                    return re;
                }
            }
            reg = null;
            currentAddress = -1;
            return false;
        }

        /// <summary>
        /// Reads back the ROM with no progress handle and a token that cannot be cancelled.
        /// </summary>
        public bool ReadRomData(out byte[] data)
        {
            lock (_getIcStatusLock)
            {
                if (SetFlag())
                {
                    var re = com.Read(out data, null, CancellationToken.None);
                    kernel.Cancel_Download_Flag();
                    return re;
                }

            }
            data = null;
            return false;
        }

        /// <summary>
        /// Uses the same VDD switch as AddBreakPoint. The address leaves BreakPointList only when
        /// the device confirms the removal.
        /// </summary>
        public bool RemoveBreakPoint(int address)
        {
            lock (_getIcStatusLock)
            {
                if (SetFlag())
                {
                    var armComm = com as ARMBaseICECommand;
                    if (_currentEv != null && _currentEv.Id == EvId.I_Ev && armComm != null)
                    {
                        armComm.SetVDD(VoltageType.Vdd2P2V, true);
                    }

                    var result = com.RemoveBreakPoint(address);
                    if (_currentEv != null && _currentEv.Id == EvId.I_Ev && armComm != null && _currentVddType != VoltageType.Vdd2P2V)
                    {
                        armComm.SetVDD(_currentVddType, true);
                    }
                    if (result && BreakPointList.Contains(address))
                    {
                        BreakPointList.Remove(address);
                    }
                    kernel.Cancel_Download_Flag();
                    return result;
                }
            }
            return false;
        }

        /// <summary>
        /// Status becomes Pause after the step command, whatever its result.
        /// </summary>
        public bool SingleStep()
        {
            lock (_getIcStatusLock)
            {
                if (SetFlag())
                {
                    var re = com.StepInto();
                    kernel.Cancel_Download_Flag();
                    Status = DeviceStatus.Pause;
                    return re;
                }
            }
            return false;
        }

        public bool StepOver()
        {
            return true;
        }

        public bool StepOut()
        {
            return true;
        }

        /// <summary>
        /// Only the low byte of data is sent: a value of 0x1FF writes 0xFF to the address.
        /// </summary>
        public bool WriteBus(int address, int data)
        {
            lock (_getIcStatusLock)
            {
                if (SetFlag())
                {
                    var re = com.WriteRegister(address, (byte)data);
                    kernel.Cancel_Download_Flag();
                    return re;
                }

            }
            return false;
        }

        public Ev GetCOB()
        {
            return null;
        }

        /// <summary>
        /// Runs the download on a task that starts once the dialog's window source is initialized,
        /// while ShowDialog blocks the caller until the task closes the dialog. The caller's
        /// culture is copied to the worker thread.
        /// </summary>
        public IDeviceResult Download(string path, object obj)
        {
            var counter = 0;
            var cancelSource = new CancellationTokenSource();
            var dialog = new DownloadWindow(this, obj, true, cancelSource);
            IDeviceResult response = CreateDeviceResult(MessageCode.DOWNLOAD_FAIL, false);
            var culture = Thread.CurrentThread.CurrentCulture;
            var correctTask = new Task(() =>
            {
                try
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                    Thread.CurrentThread.CurrentUICulture = culture;

                    // Progress is raised on the worker thread, so each event is passed to the
                    // dialog through the dialog's Dispatcher.
                    ProgressValueChanged += (e) =>
                    {
                        dialog.Dispatcher.Invoke(new Action<ProgressEventArgs>(dialog.ChangedValue), e);
                    };

                    // Makes up to three attempts, stopping early on success or CANCEL. For
                    // example, two DOWNLOAD_FAIL results followed by a success ends on the third
                    // attempt with success. Three failures return the last failure.
                    while (response.Success == false && counter < 3)
                    {
                        counter++;
                        response = Download(path, cancelSource.Token);
                        if (response.ErrorCode == MessageCode.CANCEL)
                        {
                            break;
                        }
                    }
                }
                catch
                {
                    // Any exception from the attempts becomes DOWNLOAD_FAIL, replacing the last
                    // result.
                    response = CreateDeviceResult(MessageCode.DOWNLOAD_FAIL, false);
                }
                finally
                {
                    // Closes the dialog on every outcome, which ends ShowDialog and lets the outer
                    // method return response.
                    dialog.Dispatcher.Invoke(new System.Action(dialog.EnforceClose));
                }

            }, cancelSource.Token);

            // Starting the task here means the dialog already exists when progress and close calls
            // are dispatched to it.
            dialog.SourceInitialized += (object sender, EventArgs args) =>
            {
                correctTask.Start();
            };
            dialog.ShowDialog();
            return response;
        }

        /// <summary>
        /// Accepts only bin files whose chip family is ARM_Cortex_M0_V2. A failed read is turned
        /// into a result by BinFileFactory. The token travels inside WriterConfigData so the core
        /// Download can recover it through ICancelConfigData.
        /// </summary>
        public IDeviceResult Download(string path, CancellationToken cancellationToken = default)
        {
            CloseConditionMonitor();
            var binFileResult = BinFileManager.Read(path);
            if (binFileResult.IsReadOk)
            {
                if (binFileResult.BinFile.Chip.ChipFamily != ChipFamily.ARM_Cortex_M0_V2 )
                {
                    return CreateDeviceResult(MessageCode.BIN_FILE_NOT_MATCH_COB_ICE, false);
                }
                return Download(binFileResult.BinFile, new WriterConfigData(binFileResult.BinFile, cancellationToken));
            }
            return BinFileFactory.CreateDeviceResult(binFileResult, DeviceName);
        }

        /// <summary>
        /// Runs in this order: precondition checks, flag claim, command rebuild and reset, EV
        /// detection, buffer preparation, write, read-back, compare, VDD restore, then final
        /// progress. The finally block releases the flag on every exit once SetFlag has succeeded.
        /// The early checks reset Status to Ready before the flag is claimed.
        /// </summary>
        public IDeviceResult Download(QuanenoFile binFile,ConfigData config)
        {
            // The token is used only when config implements ICancelConfigData. Otherwise it is
            // None, and the write and read-back cannot be cancelled.
            CancellationToken cancellationToken = (config as ICancelConfigData)?.Token ?? CancellationToken.None;
            CloseConditionMonitor();
            Status = DeviceStatus.Download;
            var progressHandle = new USBProgressHandle(Handle, DownloadStatus.Download);
            progressHandle.ProgressChange(0);
            if (!DeviceExist)
            {
                Status = DeviceStatus.Ready;
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
            }

            if ((config as ICancelConfigData)?.Token.IsCancellationRequested == true)
            {
                Status = DeviceStatus.Ready;
                return CreateDeviceResult(MessageCode.CANCEL, false);
            }

            if (binFile == null)
            {
                Status = DeviceStatus.Ready;
                return CreateDeviceResult(MessageCode.BIN_FILE_ERROR, false);
            }

            Thread.Sleep(500);

            if (!SetFlag())
            {
                Status = DeviceStatus.Ready;
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            }
            try
            {
                // The command object is rebuilt for every download and always passes a null EV.
                // The base class therefore always gets ARMBaseICECommand_TELTENIX, while subclasses
                // choose their own.
                com = GetCommand(null);
                if (!com.Reset())
                {
                    return CreateDeviceResult(MessageCode.RESET_FAIL, false);
                }
                // The EV is read after the reset. A missing EV or EvId.None stops the download
                // with COB_NOT_FOUND_ICE before anything is written.
                var tempEv = com.GetEv();
                if (tempEv == null || tempEv.Id == EvId.None)
                {
                    Status = DeviceStatus.Ready;
                    return CreateDeviceResult(MessageCode.COB_NOT_FOUND_ICE, false);
                }
                // Saved for the breakpoint methods, which use it to decide whether to switch VDD.
                _currentEv = tempEv;
                var armComm = com as ARMBaseICECommand;
                // An I_Ev target runs at Vdd2P2V during the write and verify. The file's voltage
                // is restored only after a successful verify.
                if (tempEv.Id == EvId.I_Ev && armComm != null)
                {
                    armComm.SetVDD(VoltageType.Vdd2P2V, true);
                }

                Option<VoltageType> vdd;
                // The bin file must carry a Vdd option; without one the download fails with
                // BIN_FILE_ERROR.
                if (!binFile.TryGetOption(OptionItem.Vdd, out vdd))
                {
                    return CreateDeviceResult(MessageCode.BIN_FILE_ERROR, false);
                }
                _currentVddType = vdd.Value;

                IBuffer buffer;
                var result = BinFileFactory.GetBuffer(tempEv, binFile, config, out buffer);
                if (!result.Ok)
                {
                    Status = DeviceStatus.Ready;
                    return BinFileFactory.CreateDeviceResult(result, DeviceName, ChipInformationService.EV_ICE_HardwareName(tempEv.Family, false));
                }
                if (buffer == null || buffer.Length < 1)
                {
                    Status = DeviceStatus.Ready;
                    return CreateDeviceResult(MessageCode.BIN_FILE_ERROR, false);
                }
                // An empty buffer gives BIN_FILE_ERROR. A buffer longer than 0x3FFFFF bytes, for
                // example one of 0x400000 bytes, gives BIN_FILE_OVER_SIZE.
                if (buffer.Length > 0x3FFFFF)
                {
                    Status = DeviceStatus.Ready;
                    return CreateDeviceResult(MessageCode.BIN_FILE_OVER_SIZE, false);
                }
                // Copies the buffer one element at a time into the byte array that Write and
                // Verify take.
                var data = new byte[buffer.Length];
                for (int i = 0; i < buffer.Length; i++)
                {
                    data[i] = buffer[i];
                }
                // Write progress goes through a RangeProgressHandler bounded by 1 and 45. Verify
                // progress goes through one bounded by 46 and 98, and the last call reports 100.
                var writeProgressHandle = new USBProgressHandle(new RangeProgressHandler(Handle, 1, 45), DownloadStatus.Download);
                // A failed write reports CANCEL if the token was cancelled, otherwise
                // DOWNLOAD_FAIL. The read-back below follows the same rule with VERIFY_ERROR.
                if (!com.Write(data, writeProgressHandle, cancellationToken))
                {
                    Status = DeviceStatus.Ready;
                    return CreateDeviceResult(cancellationToken.IsCancellationRequested? MessageCode.CANCEL : MessageCode.DOWNLOAD_FAIL, false);
                }
                var verifyProgressHandle = new USBProgressHandle(new RangeProgressHandler(Handle, 46, 98), DownloadStatus.Verify);
                byte[] romdata;
                verifyProgressHandle.Max = 99;
                if (!com.Read(out romdata, verifyProgressHandle, cancellationToken))
                {
                    Status = DeviceStatus.Ready;
                    return CreateDeviceResult(cancellationToken.IsCancellationRequested ? MessageCode.CANCEL : MessageCode.VERIFY_ERROR, false);
                }
                // Compares the written bytes with the bytes read back from the device; a mismatch
                // gives VERIFY_ERROR.
                if (!com.Verify(data, romdata))
                {
                    Status = DeviceStatus.Ready;
                    return CreateDeviceResult(MessageCode.VERIFY_ERROR, false);
                }
                if (tempEv.Id == EvId.I_Ev && armComm != null && _currentVddType != VoltageType.Vdd2P2V)
                {
                    armComm.SetVDD(_currentVddType, true);
                }
                Status = DeviceStatus.Ready;
                new USBProgressHandle(Handle, DownloadStatus.Verify).ProgressChange(100);
                return CreateDeviceResult(MessageCode.DOWNLOAD_SUCCESS, true);
            }
            finally
            {
                kernel.Cancel_Download_Flag();
            }
        }

        /// <summary>
        /// If the flag cannot be claimed, it returns false with DeviceStatus.Unknow.
        /// </summary>
        public bool GetIcStatus(out DeviceStatus iceStatus)
        {
            lock (_getIcStatusLock)
            {
                if (SetFlag())
                {
                    var re = com.GetICStatus(out iceStatus);
                    kernel.Cancel_Download_Flag();
                    return re;
                }
            }

            iceStatus = DeviceStatus.Unknow;
            return false;
        }

        /// <summary>
        /// An I_Ev EV gets the EV command class. Any other EV, including null, gets the plain
        /// TELTENIX class. Subclasses override this choice.
        /// </summary>
        internal virtual IICECommand GetCommand(Ev ev)
        {

            if (ev != null && ev.Id == EvId.I_Ev)
            {
                return new ARMBaseICECommand_TELTENIX_EV(kernel);
            }
            return new ARMBaseICECommand_TELTENIX(kernel);
        }

        /// <summary>
        /// Passes straight to the kernel without claiming the flag.
        /// </summary>
        public bool ChangeDriver(string inf)
        {
            return kernel.ChangeDriver(inf);
        }

        /// <summary>
        /// version starts at 0xFFFF and keeps that value when the flag cannot be claimed. A failed
        /// read reports FIRMWARE_ERROR. This method and UploadFpga claim the flag but take no lock.
        /// </summary>
        public IDeviceResult ReadFpgaVersion(out int version)
        {
            version = 0xFFFF;
            if (!SetFlag())
            {
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            }
            var success = com.GetFpgaVersion(out version);
            kernel.Cancel_Download_Flag();
            return success ? CreateDeviceResult(MessageCode.SUCCESS, true) : CreateDeviceResult(MessageCode.FIRMWARE_ERROR, false);
        }

        public bool UploadFpga(int readSize, out byte[] fpga)
        {
            var re = false;
            fpga = null;
            if (SetFlag())
            {
                re = com.UploadFpga(readSize, out fpga);
                kernel.Cancel_Download_Flag();
            }
            return re;
        }

        /// <summary>
        /// The transfer runs on a background thread that starts once the dialog source is
        /// initialized and carries the caller's cultures. In its finally block the thread sets
        /// dialog.Success and queues the dialog's close. ShowDialog therefore returns only after
        /// success has been assigned.
        /// </summary>
        public bool DownloadFirmware(byte[] firmware, bool isShowUI = true)
        {
            bool success = false;
            var dialog = new UpgradeWindow(this, isShowUI);
            var thread = new Thread(() =>
            {
                try
                {
                    ProgressValueChanged += (e) =>
                    {
                        Dispatcher.Invoke(new Action<ProgressEventArgs>(dialog.ChangedValue), e);
                    };
                    success = DownloadFirmware(firmware);
                }
                finally
                {
                    dialog.Success = success;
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

            return success;
        }

        /// <summary>
        /// Null or empty firmware returns false without touching the device. The transfer receives
        /// a null progress handle, so a timer advances progress by one every 300 ms and stops short
        /// of 100: it reaches 99 after about 30 s and stays there until the transfer ends. An
        /// exception returns false.
        /// </summary>
        public bool DownloadFirmware(byte[] firmware)
        {
            if (firmware == null || firmware.Length < 1)
            {
                return false;
            }
            if (SetFlag())
            {
                var progressHandle = new USBProgressHandle(Handle, DownloadStatus.Download_Firmware);
                int progress = 0;
                Timer timer = new Timer((e) =>
                {
                    if (++progress < 100)
                    {
                        progressHandle.ProgressChange(progress);
                    }
                }, null, 0, 300);
                try
                {
                    if (TransmitFirmware(firmware))
                    {
                        progress = 100;
                        progressHandle.ProgressChange(progress);
                        return true;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
                finally
                {
                    // Stops the progress timer, then releases the flag. This runs on every exit
                    // once SetFlag has succeeded.
                    timer.Change(Timeout.Infinite, 0);
                    kernel.Cancel_Download_Flag();
                }
            }
            return false;
        }

        public virtual bool UpdateFirmware(bool isShowUI = true)
        {
            return false;
        }

        /// <summary>
        /// Reflashes only when the connected firmware is older than currentFirmwareVer and no
        /// transfer is running. Otherwise it returns true, so an up-to-date device counts as
        /// success. For example, FirmwareVersion 0x0106 against 0x0107 flashes, while 0x0107
        /// against 0x0107 does not.
        /// </summary>
        protected bool UpdateFirmwareInner(int currentFirmwareVer, byte[] firmwareData, bool isShowUI)
        {
            bool success = true;
            if (FirmwareVersion < currentFirmwareVer && !_isUpdating)
            {
                success = DownloadFirmware(firmwareData, isShowUI);
            }
            return success;
        }



        public virtual bool ManualUpdateFirmware(bool isShowUI = true)
        {
            return DownloadFirmware(Properties.Resources.TELTENIX_ICE_Firmware, isShowUI);
        }

        private bool _isUpdating { get; set; }

        /// <summary>
        /// The lock is static, so firmware transfers from every instance run one at a time.
        /// _isUpdating is true only while the transfer holds the lock.
        /// </summary>
        private static readonly object _firmwareCheckLock = new object();
        private bool TransmitFirmware(byte[] firmware)
        {
            bool success = true;
            lock (_firmwareCheckLock)
            {
                _isUpdating = true;
                if (success && firmware != null && firmware.Length != 0)
                {
                    // Waits 500 ms before the transfer and 1000 ms after it, both while holding
                    // the lock, so another transfer cannot start during those waits.
                    Thread.Sleep(500);
                    success = com.DownloadFirmware(firmware, null);
                    Thread.Sleep(1000);
                }
                _isUpdating = false;
            }
            return success;
        }

        public void ConditionMonitorControl(bool openMonitor)
        {
            if (openMonitor)
            {
                OpenConditionMonitor();
            }
            else
            {
                CloseConditionMonitor();
            }
        }

        /// <summary>
        /// The monitor is static, so opening it on one instance replaces the timer of another. The
        /// replaced timer is disposed first.
        /// </summary>
        static Timer ConditionMonitor { get; set; }

        /// <summary>
        /// The first tick fires immediately, then every 300 ms. Each tick claims the flag under
        /// _getIcStatusLock and copies the status only on success, so a busy flag or a failed read
        /// leaves Status as it was.
        /// </summary>
        void OpenConditionMonitor()
        {
            CloseConditionMonitor();
            ConditionMonitor = new Timer((sender) =>
            {
                lock (_getIcStatusLock)
                {
                    if (SetFlag())
                    {
                        DeviceStatus tempStatus;
                        var success = com.GetICStatus(out tempStatus);
                        kernel.Cancel_Download_Flag();
                        if (success)
                        {
                            Status = tempStatus;
                        }
                    }
                }
            }, null, 0, 300);
        }

        void CloseConditionMonitor()
        {
            if (ConditionMonitor != null)
            {

                ConditionMonitor.Change(Timeout.Infinite, Timeout.Infinite);
                ConditionMonitor.Dispose();
                // Setting the property to null lets Initialize tell that no monitor is running, so
                // a reconnect does not restart polling.
                ConditionMonitor = null;
            }
        }

        /// <summary>
        /// lcdData stays null when the flag cannot be claimed or the command object has the wrong
        /// type.
        /// </summary>
        public bool ReadLcdRam(out byte[] lcdData)
        {
            lock (_getIcStatusLock)
            {
                lcdData = null;
                if (SetFlag())
                {
                    // LCD RAM reads require the TELTENIX command class specifically. The flag is still
                    // released when the cast fails.
                    var comm = com as ARMBaseICECommand_TELTENIX;
                    if (comm == null)
                    {
                        kernel.Cancel_Download_Flag();
                        return false;
                    }

                    var r = comm.ReadLcdRam(out lcdData);
                    kernel.Cancel_Download_Flag();
                    return r;
                }
            }
            return false;
        }

        /// <summary>
        /// Needs an ARMBaseICECommand, and the flag is released even when the cast fails. The
        /// memory size defaults to Bytes96.
        /// </summary>
        public bool EnableLcdProbe(LcdMemorySize lcdSize = LcdMemorySize.Bytes96)
        {
            lock (_getIcStatusLock)
            {
                if (SetFlag())
                {
                    var comm = com as ARMBaseICECommand;
                    if (comm == null)
                    {
                        kernel.Cancel_Download_Flag();
                        return false;
                    }

                    var r = comm.EnableLcdProbe(lcdSize);
                    kernel.Cancel_Download_Flag();
                    return r;
                }
            }
            return false;
        }

        public bool DisableLcdProbe()
        {
            lock (_getIcStatusLock)
            {
                if (SetFlag())
                {
                    var comm = com as ARMBaseICECommand;
                    if (comm == null)
                    {
                        kernel.Cancel_Download_Flag();
                        return false;
                    }

                    var r = comm.DisableLcdProbe();
                    kernel.Cancel_Download_Flag();
                    return r;
                }
            }
            OpenConditionMonitor();
            return false;
        }

        /// <summary>
        /// data stays null when the flag cannot be claimed or the command object is not an
        /// ARMBaseICECommand.
        /// </summary>
        public bool ReadLcdProbeData(out byte[] data)
        {
            data = null;
            lock (_getIcStatusLock)
            {
                if (SetFlag())
                {
                    var comm = com as ARMBaseICECommand;
                    if (comm == null)
                    {
                        kernel.Cancel_Download_Flag();
                        return false;
                    }

                    var r = comm.ReadLcdProbeData(out data);
                    kernel.Cancel_Download_Flag();
                    return r;
                }
            }
            return false;
        }


        /// <summary>
        /// Calls Setup_Download_Flag up to 10 times, 9 ms apart, so it gives up after about 90 ms.
        /// It also returns false when kernel stays null. Every caller that gets true must call
        /// Cancel_Download_Flag afterward, or later commands will report busy.
        /// </summary>
        private bool SetFlag()
        {

            var count = 0;
            while (count < 10)
            {
                if (kernel != null)
                {
                    if (kernel.Setup_Download_Flag())
                    {
                        return true;
                    }
                }
                count++;
                Thread.Sleep(9);
            }
            return false;
        }

        private bool SetCommandFlag()
        {
            return false;
        }
    }
}
