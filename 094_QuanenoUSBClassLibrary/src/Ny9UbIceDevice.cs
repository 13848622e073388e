/*
 * Drives an NY9U in-circuit emulator over USB. It keeps a USBKernel and an IICECommand built when
 * the device arrives, and on top of them offers debugging control (reset, run, pause, stepping,
 * breakpoints, registers), program download with read-back verification, and firmware and FPGA
 * updates. Device commands take the kernel's download flag through SetFlag, send one command, then
 * release the flag with Cancel_Download_Flag; several also close the periodic status poll first so
 * that it does not compete for the flag. The FPGA version read from the device falls into one of
 * four ranges bounded by the MinFpgaVer constants, and both program download and firmware update
 * pick an FPGA image from that range. Long operations run on a worker thread while a modal dialog
 * shows progress, and the worker closes the dialog when it finishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Quaneno.Core;
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.Dialog;
using Quaneno.USBClassLibrary.NYDevices.ICE.Command;
using Quaneno.USBClassLibrary.Progress;
using Quaneno.USBClassLibrary.USBClassBase;
using Quaneno.USBClassLibrary.Util;
using Quaneno.USBClassLibrary.Properties;

using Quaneno.Util;

namespace Quaneno.USBClassLibrary
{
    /// <summary>
    /// Emulator device for the NY9U_ICE type, registered with the base class under DeviceId; it
    /// implements the emulator, downloadable, firmware-update, FPGA and EV interfaces.
    /// </summary>
    public class Ny9UbIceDevice : absDeviceBase, IEmulator, IUpdateFirmware, IDownloadabledDevice, IFpgaDevice,IEVDevice
    {
        /// <summary>
        /// The four lower bounds split FPGA versions into ranges: [0x100,0x120) is 9UP64,
        /// [0x120,0x130) is 9UP08, [0x130,0x200) is 9UP02 and 0x200 or more is 9UP01. Download and
        /// the update methods test these exact boundaries, so changing one value moves a range edge
        /// in all of them.
        /// </summary>
        const int MinFpgaVer9UP08 = 0x120;
        const int MinFpgaVer9UP64 = 0x100;
        const int MinFpgaVer9UP01 = 0x200;
        const int MinFpgaVer9UP02 = 0x130;
        /// <summary>
        /// Last FPGA version read from the device; ReadFpgaVersion, Download and the update methods
        /// overwrite it through their out arguments.
        /// </summary>
        private int _fpgaVersion = 0;

        public override string DeviceName { get; } = EnumEx.GetDescription(DeviceType.NY9U_ICE);
        /// <summary>
        /// Addresses for which the device confirmed a breakpoint; AddBreakPoint and
        /// RemoveBreakPoint change it only after the device reports success.
        /// </summary>
        public List<int> BreakPointList { get; } = new List<int>();

        /// <summary>
        /// The flag is handed to the base class; when AutoUpdateFirmware is true, Initialize runs
        /// UpdateFirmware on each device arrival.
        /// </summary>
        public Ny9UbIceDevice(bool autoUpdatFirmware) : base(DeviceId, autoUpdatFirmware)
        {            
        }

        public Ny9UbIceDevice() : this(true)
        {
        }

        /// <summary>
        /// Initialize runs before the base handler so that the kernel and command object exist
        /// before anything reacting to the added event uses them.
        /// </summary>
        protected override void OnDeviceAdded(USBDeviceInfo obj)
        {
            Initialize(obj);
            base.OnDeviceAdded(obj);
        }

        protected override void OnDeviceRemoved(USBDeviceInfo obj)
        {
            // After a removal the device is re-initialised only while DeviceExist still reports a
            // device, which points the kernel at the USBDeviceInfo it was given.
            if (DeviceExist)
                Initialize(obj);
            base.OnDeviceRemoved(obj);
        }


        /// <summary>
        /// Sets up the USB channel for a newly seen device. An existing kernel is reused with its
        /// Info replaced, while the command object is created only once and keeps the same kernel
        /// instance. The firmware version is read first because UpdateFirmware compares against it.
        /// The status poll is restarted only if one was already running, and auto-update then runs
        /// under the device lock.
        /// </summary>
        private void Initialize(USBDeviceInfo obj)
        {
            if (_kernel == null)
                _kernel = new USBKernel(obj);
            else
                _kernel.Info = obj;

            FirmwareVersion = _kernel.GetFirmwareVersion();

            if (_com == null)
                _com = new SiliconICECommandNY9UB(_kernel);

            if (ConditionMonitor != null) OpenConditionMonitor();
            
            if (AutoUpdateFirmware) UpdateFirmware();
        }

        /// <summary>
        /// USB transport shared by every command object of this device; its download flag
        /// serialises access between user commands and the status-poll timer.
        /// </summary>
        private USBKernel _kernel { get; set; }
        /// <summary>
        /// Current command set; Download replaces it with the result of GetCommand before writing.
        /// </summary>
        private IICECommand _com { get; set; } = null;
        /// <summary>
        /// Static, so register reads from all instances and threads are serialised before they even
        /// compete for the download flag.
        /// </summary>
        private static object GetRegisterLock { get; } = new object();
        /// <summary>
        /// Static lock that keeps ChangeFpga and TransmitFirmware from loading FPGA or firmware
        /// images at the same time.
        /// </summary>
        private static object FirmwareCheckLock { get; } = new object();
        /// <summary>
        /// Target versions used by UpdateFirmware: a firmware below CurrentFirmware, or an FPGA
        /// below the target for its range, triggers a download of the embedded resource image.
        /// </summary>
        public static int CurrentFirmware => 0x103;
        public static int CurrentFpga9UP08 => 0x121;
        public static int CurrentFpga9UP64 => 0x113;
        public static int CurrentFpga9UP01 => 0x200;
        public static int CurrentFpga9UP02 => 0x132;
        public override DeviceType Type => DeviceType.NY9U_ICE;
        public static Guid DeviceId { get; } = new Guid("573ff47b-d9fc-4651-8d7e-28bc0a2799ee");

        public int FpgaVersion => _fpgaVersion;
        //IEmulator
        public DeviceStatus CurrentStatus => Status;
        /// <summary>
        /// Reads the FPGA version. If the flag cannot be taken, version stays at 0xffff and
        /// DEVICE_IS_BUSY is returned. Otherwise whatever the device reported is stored in
        /// _fpgaVersion, even when the command itself failed.
        /// </summary>
        public IDeviceResult ReadFpgaVersion(out int version)
        {
            version = 0xffff;
            if (!SetFlag())
            {
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            }
            var success = _com.GetFpgaVersion(out version);
            _kernel.Cancel_Download_Flag();
            _fpgaVersion = version;
            return success ? CreateDeviceResult(MessageCode.SUCCESS, true) : CreateDeviceResult(MessageCode.FIRMWARE_ERROR, false);
        }

        /// <summary>
        /// The poll is closed first so its timer does not take the flag while the reset is sent.
        /// After a fixed 150 ms pause, Status becomes Reset whether or not the command succeeded.
        /// The poll is reopened only on success, so a failed reset leaves status polling off.
        /// </summary>
        public IDeviceResult Reset()
        {
            this.CloseConditionMonitor();
            if (!SetFlag())
            {
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            }
            var success = _com.Reset();
            _kernel.Cancel_Download_Flag();
            System.Threading.Thread.Sleep(150);
            Status = DeviceStatus.Reset;
            if (success == true)
            {
                this.OpenConditionMonitor();
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            else
            {
                return CreateDeviceResult(MessageCode.RESET_FAIL, false);
            }
        }

        /// <summary>
        /// USB-level reset with the same 150 ms settle time as Reset, but Status is set to Ready
        /// and the status poll is not reopened in either outcome.
        /// </summary>
        public IDeviceResult UsbReset()
        {
            this.CloseConditionMonitor();
            if (!SetFlag())
            {
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            }
            var success = _com.UsbReset();
            _kernel.Cancel_Download_Flag();
            System.Threading.Thread.Sleep(150);
            Status = DeviceStatus.Ready;
            return success ? CreateDeviceResult(MessageCode.SUCCESS, true) : CreateDeviceResult(MessageCode.RESET_FAIL, false);
        }

        /// <summary>
        /// On success Status becomes Run and the poll restarts so that a halt, for example at a
        /// breakpoint, is picked up by GetICStatus every 300 ms. On failure Status falls back to
        /// Ready and the poll stays closed.
        /// </summary>
        public IDeviceResult Run()
        {
            this.CloseConditionMonitor();
            if (!SetFlag())
            {
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            }
            var success = _com.Run();
            _kernel.Cancel_Download_Flag();
            if (success == true)
            {
                Status = DeviceStatus.Run;
                this.OpenConditionMonitor();
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            else
            {
                Status = DeviceStatus.Ready;
                return CreateDeviceResult(MessageCode.RUN_FAIL, false);
            }
        }

        /// <summary>
        /// When already paused, the method returns success without sending a command, but the
        /// status poll has still been closed. A successful pause never reopens the poll, so Status
        /// stays Pause until another command changes it.
        /// </summary>
        public IDeviceResult Pause()
        {
            this.CloseConditionMonitor();
            if (Status == DeviceStatus.Pause)
            {
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            if (!SetFlag())
            {
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            }
            var success = _com.Pause();
            _kernel.Cancel_Download_Flag();
            if (success == true)
            {
                Status = DeviceStatus.Pause;
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            else
            {
                Status = DeviceStatus.Ready;
                return CreateDeviceResult(MessageCode.PAUSE_FAIL, false);
            }

        }

        /// <summary>
        /// The device is asked first; the address enters BreakPointList only if the command
        /// succeeded and the address is not already listed, so the list holds no duplicates.
        /// </summary>
        public bool AddBreakPoint(int address)
        {
            if (!SetFlag()) return false;
            var success = _com.AddBreakPoint(address);
            if (success == true)
            {
                if (!BreakPointList.Contains(address))
                    BreakPointList.Add(address);
            }
            _kernel.Cancel_Download_Flag();
            return success;
        }

        /// <summary>
        /// Busy results give reg null and currentAddress -1 so that callers can tell them apart
        /// from a real read.
        /// </summary>
        public bool GetRegister(out int[] reg, out int currentAddress)
        {
            lock (GetRegisterLock)
            {
                if (!SetFlag())
                {
                    reg = null;
                    currentAddress = -1;
                    return false;
                }
                var success = _com.ReadRegister(out reg, out currentAddress);
                _kernel.Cancel_Download_Flag();
                return success;
            }
        }

        /// <summary>
        /// Reads back the whole program memory with no progress handler and no cancellation.
        /// </summary>
        public bool ReadRomData(out byte[] data)
        {
            if (!SetFlag())
            {
                data = null;
                return false;
            }
            var success = _com.Read(out data, null, CancellationToken.None);
            _kernel.Cancel_Download_Flag();
            return success;
        }

        /// <summary>
        /// The local list loses the address only after the device confirms removal; a failed
        /// removal leaves the list unchanged.
        /// </summary>
        public bool RemoveBreakPoint(int address)
        {
            if (!SetFlag()) return false;
            var success = _com.RemoveBreakPoint(address);
            if (success == true)
            {
                if (BreakPointList.Contains(address))
                    BreakPointList.Remove(address);
            }
            _kernel.Cancel_Download_Flag();
            return success;
        }

        /// <summary>
        /// Returns -1 when the flag cannot be taken; otherwise the value comes straight from the
        /// command layer.
        /// </summary>
        public long ReturnOPCode(int forwardPcValue)
        {
            if (!SetFlag()) return -1;
            var result = _com.ReturnOPCode(forwardPcValue);
            _kernel.Cancel_Download_Flag();
            return result;
        }

        public bool SingleStep()
        {
            if (!SetFlag()) return false;
            var success = _com.StepInto();
            _kernel.Cancel_Download_Flag();
            return success;
        }

        public bool StepOver()
        {
            if (!SetFlag()) return false;
            // The constant 120 is passed unchanged to the command layer's StepOver.
            var success = _com.StepOver(120);
            _kernel.Cancel_Download_Flag();
            return success;
        }

        /// <summary>
        /// Returns true without contacting the device or taking the flag.
        /// </summary>
        public bool StepOut()
        {
            return true;
        }

        /// <summary>
        /// Only the low 8 bits of data are sent: for example, 0x1FF becomes 0xFF before
        /// WriteRegister is called.
        /// </summary>
        public bool WriteBus(int address, int data)
        {
            if (!SetFlag()) return false;
            var success = _com.WriteRegister(address, (byte)data);
            _kernel.Cancel_Download_Flag();
            return success;
        }


        //IDownloadable
        public IDeviceResult Download(string path, object obj)
        {
            // Attempt counter for the retry loop: at most three calls of the path-based Download.
            int couter = 0;
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
            DownloadWindow dialog = new DownloadWindow(this, obj, true, cancellationTokenSource);
            var result = CreateDeviceResult(MessageCode.DOWNLOAD_FAIL, false);
            // Captured on the calling thread and applied inside the task, so that messages
            // produced on the worker use the caller's culture.
            var culture = Thread.CurrentThread.CurrentCulture;
            Task task = new Task((() =>
            {
                try
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                    Thread.CurrentThread.CurrentUICulture = culture;

                    // Progress events raised on the worker are forwarded through the dialog's
                    // Dispatcher, because the dialog can only be updated on its own thread.
                    ProgressValueChanged += (e =>
                    {
                        dialog.Dispatcher.Invoke(new Action<ProgressEventArgs>(dialog.ChangedValue), e);
                    });

                    // The loop retries until success or three attempts. A CANCEL result stops at
                    // once, so a cancelled download is not retried.
                    while (!result.Success && couter < 3)
                    {
                        couter++;
                        result = Download(path, cancellationTokenSource.Token);
                        if (result.ErrorCode == MessageCode.CANCEL)
                        {
                            break;
                        }
                    }
                }
                catch
                {
                    // Any exception during the attempts is reported as DOWNLOAD_FAIL rather than
                    // escaping the task.
                    result = CreateDeviceResult(MessageCode.DOWNLOAD_FAIL, false);
                }
                finally
                {
                    // Closes the dialog in every outcome; without this, ShowDialog would never
                    // return.
                    dialog.Dispatcher.Invoke(new System.Action(dialog.EnforceClose));
                }

            }), cancellationTokenSource.Token);
            // The same token source is passed to the dialog and the task, so cancelling from the
            // dialog both stops a task that has not started and reaches the write and read loops
            // through WriterConfigData.
            dialog.SourceInitialized += ((sender, args) => { task.Start(); }
            );
            
            dialog.ShowDialog();
            return result;
        }

        /// <summary>
        /// Loads a bin file from disk. A read failure is converted into a device result by
        /// BinFileFactory, and a file for any chip family other than NY9_U_ICE is refused before
        /// the device is touched. The token travels inside WriterConfigData to the binary-file
        /// overload.
        /// </summary>
        public IDeviceResult Download(string path, CancellationToken cancellationToken = new CancellationToken())
        {
            this.CloseConditionMonitor();
            var read = BinFileManager.Read(path);
            if (read.IsReadOk == false) return BinFileFactory.CreateDeviceResult(read, DeviceName);
            if (read.BinFile.Chip.ChipFamily != ChipFamily.NY9_U_ICE) return CreateDeviceResult(MessageCode.BIN_FILE_NOT_MATCH_COB_ICE, false);
            return Download(read.BinFile, new WriterConfigData(read.BinFile, cancellationToken));
        }

        /// <summary>
        /// Each read of this property sends a GetEv command to the device; it is not cached.
        /// </summary>
        public bool HasEvChip
        {
            get
            {                
                return GetEvType(out _).Success;
            }
        }
        /// <summary>
        /// A null EV, or one whose Id is EvId.None, counts as no chip attached and gives
        /// COB_NOT_FOUND.
        /// </summary>
        public IDeviceResult GetEvType(out Ev ev)
        {
            if (!SetFlag())
            {
                ev = null;
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            }
            ev = _com.GetEv();
            _kernel.Cancel_Download_Flag();
            return ev != null && ev.Id != EvId.None ? CreateDeviceResult(MessageCode.SUCCESS, true) : CreateDeviceResult(MessageCode.COB_NOT_FOUND, false);
        }

        /// <summary>
        /// Full download sequence. It checks the device, cancellation and the file, loads the FPGA
        /// image the chip needs, resets the target, builds the buffer for the attached EV, then
        /// writes, reads back and compares. Progress runs 1-30 for preparation, 31-70 for writing,
        /// 71-98 for verification, and ends at 100. The finally block releases the flag and sets
        /// Status back to Ready on every path inside try.
        /// </summary>
        public IDeviceResult Download(IBinFile binFile, Quaneno.Bin.Core.ConfigData config)
        {
            this.CloseConditionMonitor();
            this.Status = DeviceStatus.Download;
            new USBProgressHandle(Handle, DownloadStatus.Download).ProgressChange(0);
            // These three early checks sit before the try block, so each resets Status to Ready
            // itself.
            if (!DeviceExist)
            {
                this.Status = DeviceStatus.Ready;
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
            }
            if (config is ICancelConfigData configData && configData.Token.IsCancellationRequested)
            {
                this.Status = DeviceStatus.Ready;
                return CreateDeviceResult(MessageCode.CANCEL, false);
            }
            // Configs that do not carry a token fall back to CancellationToken.None, which cannot
            // be cancelled.
            var cancellationToken = (config as ICancelConfigData)?.Token ?? CancellationToken.None;
            if (binFile == null)
            {
                this.Status = DeviceStatus.Ready;
                return CreateDeviceResult(MessageCode.BIN_FILE_ERROR, false);
            }

            try
            {
                var handle = new USBProgressHandle(new RangeProgressHandler(Handle, 1, 30), DownloadStatus.Prepare);               
                //現在的Fpga版本
                this._com.GetFpgaVersion(out this._fpgaVersion);
                // MaskPN 0x9100 or 0x9101 requires the 9UP64 range [0x100,0x120). For example,
                // version 0x125 fails the range test, so NY9UP64A is loaded; version 0x110 passes
                // and no reload happens.
                if ((int)binFile.Chip.MaskPN == 0x9100 || (int)binFile.Chip.MaskPN == 0x9101)
                {
                    if (
                            (
                                _fpgaVersion < MinFpgaVer9UP64 ||
                                _fpgaVersion >= MinFpgaVer9UP08
                            ) &&
                            !ChangeFpga(Quaneno.USBClassLibrary.FpgaVersion.NY9UP64A, handle)
                       )
                    {
                        return CreateDeviceResult(MessageCode.FIRMWARE_ERROR, false);
                    }
                }
                else if ((int)binFile.Chip.OtpPN == 0x9100)
                {
                    // OtpPN 0x9100 requires at least 0x200; for example, 0x130 is below it, so
                    // NY9UP01A is loaded.
                    if (_fpgaVersion < MinFpgaVer9UP01 && !ChangeFpga(Quaneno.USBClassLibrary.FpgaVersion.NY9UP01A, handle))
                    {
                        return CreateDeviceResult(MessageCode.FIRMWARE_ERROR, false);
                    }
                }
                else if ((int)binFile.Chip.OtpPN == 0x9500)
                {

                    // OtpPN 0x9500 requires the 9UP02 range [0x130,0x200); a version of 0x200 or
                    // more, or below 0x130, causes NY9UP02A to load.
                    if (
                            (
                                _fpgaVersion < MinFpgaVer9UP02 ||
                                _fpgaVersion >= MinFpgaVer9UP01
                            ) && !ChangeFpga(Quaneno.USBClassLibrary.FpgaVersion.NY9UP02A, handle)

                        )
                    {
                       
                        return CreateDeviceResult(MessageCode.FIRMWARE_ERROR, false);
                    }
                }
                else if ((int)binFile.Chip.OtpPN == 0x9300)
                {
                    
                    // OtpPN 0x9300 requires the 9UP08 range [0x120,0x130); for example, 0x132 is
                    // outside it, so NY9UP08A is loaded. Chips that match none of these part
                    // numbers skip the FPGA check.
                    if (
                            (
                                _fpgaVersion < MinFpgaVer9UP08 ||
                                _fpgaVersion >= MinFpgaVer9UP02
                            ) 
                       )
                    { 
                        if (!ChangeFpga(Quaneno.USBClassLibrary.FpgaVersion.NY9UP08A, handle))
                        {
                            return CreateDeviceResult(MessageCode.FIRMWARE_ERROR, false);
                        }
                    }
                }
               
                // ChangeFpga releases the flag when it finishes, so it is taken again here before
                // the reset and write steps.
                if (!SetFlag())
                {
                    this.Status = DeviceStatus.Ready;
                    return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
                }
          
                // The target is reset before asking for the EV so that the chip is read in a known
                // state.
                if (!_com.Reset()) return CreateDeviceResult(MessageCode.RESET_FAIL, false);
                var ev = _com.GetEv();
                if (ev == null || ev.Id == EvId.None) return CreateDeviceResult(MessageCode.COB_NOT_FOUND_ICE, false);
                BinBufferResult bufferResult;
                IBuffer bufferData;
                // Builds the memory image for this EV from the bin file and config; a failure is
                // reported with the EV's hardware name.
                bufferResult = BinFileFactory.GetBuffer(ev, binFile, config, out bufferData);
             
                if (!bufferResult.Ok)
                    return BinFileFactory.CreateDeviceResult(bufferResult, DeviceName, ChipInformationService.EV_ICE_HardwareName(ev.Family, false));
                // GetCommand ignores ev and always returns a fresh SiliconICECommandNY9UB on the
                // same kernel.
                _com=GetCommand(ev);
                // Images larger than 0x3FFFFF bytes (4,194,303) are refused, and empty ones give
                // BIN_FILE_ERROR.
                if (bufferData == null || bufferData.Length < 1L) return CreateDeviceResult(MessageCode.BIN_FILE_ERROR, false);
                if (bufferData.Length > 0x3FFFFF) return CreateDeviceResult(MessageCode.BIN_FILE_OVER_SIZE, false);

                // The buffer is copied byte by byte into a plain array, which is used both for
                // writing and for the later comparison.
                var data = new byte[bufferData.Length];
                for (var i = 0; i < bufferData.Length; i++)
                    data[i] = bufferData[i];

                //write
                handle = new USBProgressHandle(new RangeProgressHandler(Handle, 31, 70), DownloadStatus.Download);
                // The write is sent only when _com is a SiliconICECommand, after ConvertToICData
                // transforms the array; otherwise the flow moves straight to read-back.
                var siliconCom = _com as SiliconICECommand;
                // After a failed write, the token decides whether the result is reported as CANCEL
                // or DOWNLOAD_FAIL.
                if (siliconCom != null && !_com.Write(siliconCom.ConvertToICData(data), handle, cancellationToken))
                    return cancellationToken.IsCancellationRequested ? CreateDeviceResult(MessageCode.CANCEL, false) : CreateDeviceResult(MessageCode.DOWNLOAD_FAIL, false);

                //read
                handle = new USBProgressHandle(new RangeProgressHandler(Handle, 71, 98), DownloadStatus.Verify) { Max = 99 };
                
                
                // The read-back is compared with the unconverted data array, not with the
                // converted bytes that were sent.
                byte[] readBack;                
                if (!_com.Read(out readBack, handle, cancellationToken))
                    return cancellationToken.IsCancellationRequested ? CreateDeviceResult(MessageCode.CANCEL, false) : CreateDeviceResult(MessageCode.VERIFY_ERROR, false);

                //verify
                if (!_com.Verify(data, readBack)) return CreateDeviceResult(MessageCode.VERIFY_ERROR, false);

                // Raises progress to 100 after verification passes.
                new USBProgressHandle(Handle, DownloadStatus.Verify).ProgressChange(100);
                return CreateDeviceResult(MessageCode.DOWNLOAD_SUCCESS, true);
            }
            finally
            {
                _kernel.Cancel_Download_Flag();
                Status = DeviceStatus.Ready;
            }
        }

        /// <summary>
        /// Ignores ev; every EV gets the same NY9UB command set on the shared kernel.
        /// </summary>
        private IICECommand GetCommand(Ev ev)
        {
            return new SiliconICECommandNY9UB(_kernel);
        }


        public bool ChangeDriver(string inf)
        {
            return _kernel.ChangeDriver(inf);
        }

        /// <summary>
        /// Takes the flag with a single try, unlike SetFlag's retries; when busy it returns false
        /// with fpga left null.
        /// </summary>
        public bool UploadFpga(int readSize,out byte[] fpga)
        {
            fpga = null;
            bool result = false;
            if (_kernel.Setup_Download_Flag())
            {
                result = _com.UploadFpga(readSize, out fpga);
                _kernel.Cancel_Download_Flag();
            }
            return result;
        }
        /// <summary>
        /// Runs the byte-array DownloadFirmware on a background thread that inherits the caller's
        /// culture. The thread starts only after the upgrade window is initialised, and ShowDialog
        /// blocks until the thread's finally block posts Close. dialog.Success and the returned
        /// value both come from the captured result.
        /// </summary>
        public bool DownloadFirmware(byte[] firmware, byte[] fpga, bool isShowUI = true)
        {
            bool result = false;
            var dialog = new UpgradeWindow(this, isShowUI);

            var thread = new Thread(() =>
            {
                try
                {
                    // Progress is marshalled through this object's Dispatcher rather than the
                    // dialog's own.
                    ProgressValueChanged += (e => { Dispatcher.Invoke(new Action<ProgressEventArgs>(dialog.ChangedValue), e); });
                    result = DownloadFirmware(firmware, fpga);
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

            dialog.SourceInitialized += ((sender, args) => { thread.Start(); }
            );
            dialog.ShowDialog();
            return result;
        }
        /// <summary>
        /// At least one of firmware or fpga must be non-empty; with both null or empty the method
        /// returns false before taking the flag.
        /// </summary>
        public bool DownloadFirmware(byte[] firmware, byte[] fpga)
        {
            if (firmware == null || firmware.Length < 1)
            {    
                if (fpga == null || fpga.Length < 1)
                {
                    return false;
                }
            }
            // The flag is held for the whole transfer, so the status poll and other commands skip
            // or fail until the finally block releases it.
            if (!_kernel.Setup_Download_Flag()) return false;
            var handle = new USBProgressHandle(Handle, DownloadStatus.Download_Firmware);
            int progress = 0;
            // Gives estimated progress: every 500 ms the counter goes up by one and is shown while
            // it is below 100, so the bar stops at 99 after about 50 seconds unless the transfer
            // finishes first and sets 100.
            Timer timer = new Timer((sender) =>
            {
                if (++progress < 100)
                {
                    handle.ProgressChange(progress);
                }
            }, null, 0, 500);
            try
            {
                if (TransmitFirmware(firmware, fpga))
                {
                    handle.ProgressChange(progress = 100);
                    return true;
                }
            }
            catch (Exception)
            {
                // Exceptions from the transfer are turned into false; the finally block still
                // stops the timer and releases the flag.
                return false;
            }
            finally
            {
                // A due time of -1 stops further ticks; FirmwareVersion is then re-read so that
                // later checks see the newly loaded firmware.
                timer.Change(-1, 0);
                _kernel.Cancel_Download_Flag();
                FirmwareVersion = _kernel.GetFirmwareVersion();
            }
            return false;
        }

        /// <summary>
        /// Automatic update under an NYDevice_Lock. It reads the FPGA version, finds its range,
        /// then downloads the firmware image, the range's FPGA image, or both, only when behind. A
        /// firmware version of 0x1006 is treated like an outdated one. The result is true when
        /// nothing was needed or when the chosen download succeeded.
        /// </summary>
        public bool UpdateFirmware(bool isShowUI = true)
        {

            var lockDevice = new NYDevice_Lock(DeviceType.NY9U_ICE, DeviceName);
            if (!lockDevice.TryLock(OCCUPIED.OCCUPIED_BY_UPDATE_FW).Success) return false;
            bool done = true;
            // Fixed 200 ms wait before querying the FPGA version.
            System.Threading.Thread.Sleep(200);
            this._com.GetFpgaVersion(out this._fpgaVersion);
            // The four ranges do not overlap. A version below 0x100 matches none of them, so
            // nothing is downloaded and the method returns true.
            bool is9UP64 = _fpgaVersion >= MinFpgaVer9UP64 && _fpgaVersion < MinFpgaVer9UP08;
            bool is9UP08 = _fpgaVersion >= MinFpgaVer9UP08 && _fpgaVersion < MinFpgaVer9UP02;
            bool is9UP02 = _fpgaVersion >= MinFpgaVer9UP02 && _fpgaVersion < MinFpgaVer9UP01;
            bool is9UP01 = _fpgaVersion >= MinFpgaVer9UP01;

            if (is9UP64)
            {
                // For example, firmware 0x103 with FPGA 0x110 in the 9UP64 range needs no
                // firmware, and 0x110 is below 0x113, so only the FPGA image is sent through the
                // else branch.
                if (FirmwareVersion < CurrentFirmware || FirmwareVersion == 0x1006)
                {
                    if (_fpgaVersion < CurrentFpga9UP64)
                    {
                        done = DownloadFirmware(Properties.Resources.ICEFirmwareNY9UB, Properties.Resources.ICE_FPGA_NY9UP64A, isShowUI);
                    }
                    else
                    {
                        done = DownloadFirmware(Properties.Resources.ICEFirmwareNY9UB, null, isShowUI);
                    }
                }
                else if (_fpgaVersion < CurrentFpga9UP64)
                {
                    done = DownloadFirmware(null, Properties.Resources.ICE_FPGA_NY9UP64A, isShowUI);
                }
            }
            else if (is9UP08)
            {
                // For example, FPGA 0x125 in the 9UP08 range with firmware 0x103 matches neither
                // branch, since 0x125 is not below 0x121, so nothing is downloaded.
                if (FirmwareVersion < CurrentFirmware || FirmwareVersion == 0x1006)
                {
                    if (_fpgaVersion < CurrentFpga9UP08)
                    {
                        done = DownloadFirmware(Properties.Resources.ICEFirmwareNY9UB, Properties.Resources.ICE_FPGA_NY9UP08A, isShowUI);
                    }
                    else
                    {
                        done = DownloadFirmware(Properties.Resources.ICEFirmwareNY9UB, null, isShowUI);
                    }
                }
                else if (_fpgaVersion < CurrentFpga9UP08)
                {
                    done = DownloadFirmware(null, Properties.Resources.ICE_FPGA_NY9UP08A, isShowUI);
                }
            }
            else if (is9UP02)
            {
                // 9UP02 range [0x130,0x200): the FPGA target is 0x132, so version 0x130 or 0x131
                // receives NY9UP02A.
                if (FirmwareVersion < CurrentFirmware || FirmwareVersion == 0x1006)
                {
                    if (_fpgaVersion < CurrentFpga9UP02)
                    {
                        done = DownloadFirmware(Properties.Resources.ICEFirmwareNY9UB, Properties.Resources.ICE_FPGA_NY9UP02A, isShowUI);
                    }
                    else
                    {
                        done = DownloadFirmware(Properties.Resources.ICEFirmwareNY9UB, null, isShowUI);
                    }
                }
                else if (_fpgaVersion < CurrentFpga9UP02)
                {
                    done = DownloadFirmware(null, Properties.Resources.ICE_FPGA_NY9UP02A, isShowUI);
                }

            }
            else if (is9UP01)
            {
                // 9UP01 range, 0x200 and above: the target equals the range's lower bound, so the
                // FPGA part is sent only for versions below 0x200, which this branch never holds.
                if (FirmwareVersion < CurrentFirmware || FirmwareVersion == 0x1006)
                {
                    if (_fpgaVersion < CurrentFpga9UP01)
                    {
                        done = DownloadFirmware(Properties.Resources.ICEFirmwareNY9UB, Properties.Resources.ICE_FPGA_NY9UP01A, isShowUI);
                    }
                    else
                    {
                        done = DownloadFirmware(Properties.Resources.ICEFirmwareNY9UB, null, isShowUI);
                    }
                }
                else if (_fpgaVersion < CurrentFpga9UP01)
                {
                    done = DownloadFirmware(null, Properties.Resources.ICE_FPGA_NY9UP01A, isShowUI);
                }

            }

            // The device lock is released only on this path after the download has returned.
            lockDevice.Release();
            return done;
        }

        /// <summary>
        /// Forced update that always sends both the firmware and an FPGA image, chosen by the
        /// version's range. Any version outside the first three ranges, including one below 0x100,
        /// gets the NY9UP01A image.
        /// </summary>
        public bool ManualUpdateFirmware(bool isShowUI=true)
        {
            var lockDevice = new NYDevice_Lock(DeviceType.NY9U_ICE, DeviceName);
            if (!lockDevice.TryLock(OCCUPIED.OCCUPIED_BY_UPDATE_FW).Success) return false;
            this._com.GetFpgaVersion(out this._fpgaVersion);
            bool is9UP64 = _fpgaVersion >= MinFpgaVer9UP64 && _fpgaVersion < MinFpgaVer9UP08;
            bool is9UP08 = _fpgaVersion >= MinFpgaVer9UP08 && _fpgaVersion < MinFpgaVer9UP02;
            bool is9UP02 = _fpgaVersion >= MinFpgaVer9UP02 && _fpgaVersion < MinFpgaVer9UP01;
            
            var result = false;
            if (is9UP64)
            {
                result = DownloadFirmware(Properties.Resources.ICEFirmwareNY9UB, Properties.Resources.ICE_FPGA_NY9UP64A, isShowUI);
            }
            else if (is9UP08)
            {
                result = DownloadFirmware(Properties.Resources.ICEFirmwareNY9UB, Properties.Resources.ICE_FPGA_NY9UP08A, isShowUI);
            }
            else if (is9UP02)
            {
                result = DownloadFirmware(Properties.Resources.ICEFirmwareNY9UB, Properties.Resources.ICE_FPGA_NY9UP02A, isShowUI);
            }
            else
            { 
                result = DownloadFirmware(Properties.Resources.ICEFirmwareNY9UB, Properties.Resources.ICE_FPGA_NY9UP01A, isShowUI);
            }

            lockDevice.Release();
            return result;
        }
        /// <summary>
        /// Loads one of the embedded FPGA images. Unlike SetFlag, it waits without limit for the
        /// flag, polling every 30 ms. The loading sequence is: wait, download (progress mapped to
        /// 9-56), wait, spin until the FPGA reports not busy, USB reset, then more waits. The fixed
        /// sleeps add up to 12 seconds. The return value reflects only DownloadFpga; a null or
        /// empty image returns true without sending anything.
        /// </summary>
        private bool ChangeFpga(FpgaVersion version,IProgressHandler handle)
        {
            bool result = true;
            byte[] firmware = GetDataFromFpgaVersion(version);
         
            lock (FirmwareCheckLock)
            {
                while (!SetFlag()) Thread.Sleep(30);
                if (firmware!=null&&firmware.Length != 0)
                {
                    if (handle != null) handle.ProgressChange(0);
                    System.Threading.Thread.Sleep(1000);
                    if (handle != null) handle.ProgressChange(4);
                    System.Threading.Thread.Sleep(1000);
                    if (handle != null) handle.ProgressChange(8);
                    // The caller's handler is wrapped in the 9-56 sub-range, so this download's
                    // own 0-100 appears as 9-56 within the caller's range.
                    result = _com.DownloadFpga(firmware, new USBProgressHandle(new RangeProgressHandler(handle,9,56), DownloadStatus.Prepare));
                    System.Threading.Thread.Sleep(1000);
                    if (handle != null) handle.ProgressChange(60);
                    System.Threading.Thread.Sleep(1000);
                    if (handle != null) handle.ProgressChange(64);
                    System.Threading.Thread.Sleep(1000);
                    if (handle != null) handle.ProgressChange(68);
                    System.Threading.Thread.Sleep(1000);
                    if (handle != null) handle.ProgressChange(72);
                    var siliconCom = _com as SiliconICECommandNY9UB;
                    if (siliconCom != null)
                    { 
                        // Busy-waits with no sleep or timeout until CheckFpgaBusy returns false;
                        // it is skipped when _com is not a SiliconICECommandNY9UB.
                        while (siliconCom.CheckFpgaBusy()) { }
                    }
                    if (handle != null) handle.ProgressChange(76);
                    // The USB reset is sent directly under the flag this method already holds,
                    // which is released by this method's own final Cancel_Download_Flag.
                    _com.UsbReset();
                    System.Threading.Thread.Sleep(1000);
                    if (handle != null) handle.ProgressChange(80);
                    System.Threading.Thread.Sleep(1000);
                    if (handle != null) handle.ProgressChange(84);
                    System.Threading.Thread.Sleep(1000);
                    if (handle != null) handle.ProgressChange(88);
                    System.Threading.Thread.Sleep(1000);
                    if (handle != null) handle.ProgressChange(92);
                    System.Threading.Thread.Sleep(1000);
                    if (handle != null) handle.ProgressChange(96);
                    System.Threading.Thread.Sleep(1000);
                    if (handle != null) handle.ProgressChange(100);
                }
              
            }
            // Runs on every path, including the empty-image path, to release the flag taken by the
            // loop above.
            _kernel.Cancel_Download_Flag();
            return result;
        }
        /// <summary>
        /// Maps an FpgaVersion to its embedded image; any other value gives null, which ChangeFpga
        /// treats as nothing to load.
        /// </summary>
        private byte[] GetDataFromFpgaVersion(FpgaVersion version)
        {
            switch (version)
            {
                case Quaneno.USBClassLibrary.FpgaVersion.NY9UP01A:
                    return Properties.Resources.ICE_FPGA_NY9UP01A;
                case Quaneno.USBClassLibrary.FpgaVersion.NY9UP02A:
                    return Properties.Resources.ICE_FPGA_NY9UP02A;
                case Quaneno.USBClassLibrary.FpgaVersion.NY9UP08A:
                    return Properties.Resources.ICE_FPGA_NY9UP08A;
                case Quaneno.USBClassLibrary.FpgaVersion.NY9UP64A:
                    return Properties.Resources.ICE_FPGA_NY9UP64A;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The FPGA image goes first, followed by a busy wait and a USB reset. The firmware is sent
        /// only if the FPGA step succeeded or was skipped. Both steps assume the caller already
        /// holds the download flag; DownloadFirmware takes it before calling. The fixed sleeps are
        /// 12 s for the FPGA step and 7 s for the firmware step.
        /// </summary>
        private bool TransmitFirmware(byte[] firmware, byte[] fpga)
        {
            bool result = true;
            lock (FirmwareCheckLock)
            {
                if (fpga != null && fpga.Length != 0)
                {
                    System.Threading.Thread.Sleep(2000);
                    result = _com.DownloadFpga(fpga, null);
                    System.Threading.Thread.Sleep(4000);
                    var siliconCom = _com as SiliconICECommandNY9UB;
                    if (siliconCom != null)
                    {
                        // Spins without a pause until the FPGA stops reporting busy.
                        while (siliconCom.CheckFpgaBusy()) { }
                    }
                    _com.UsbReset();
                    // A 6 s wait after the USB reset before any firmware is sent.
                    System.Threading.Thread.Sleep(6000);
                }
                if (result && firmware != null && firmware.Length != 0)
                {
                    System.Threading.Thread.Sleep(500);
                    result = _com.DownloadFirmware(firmware, null);
                    System.Threading.Thread.Sleep(6500);
                }
            }
            return result;
        }

        /// <summary>
        /// The timer is static, so only one status poll exists at a time. Opening a new poll
        /// disposes the old timer first.
        /// </summary>
        private static Timer ConditionMonitor { get; set; } = null;
        /// <summary>
        /// Replaces any existing poll with a timer that fires at once and then every 300 ms. A tick
        /// that cannot take the flag is skipped rather than waiting, and Status changes only when
        /// GetICStatus succeeds. Because the timer is static, opening it from one instance stops a
        /// poll started by another.
        /// </summary>
        private void OpenConditionMonitor()
        {
            this.CloseConditionMonitor();
            ConditionMonitor = new Timer((sender) =>
            {
                if (_kernel.Setup_Download_Flag())
                {
                    bool result = _com.GetICStatus(out DeviceStatus status);
                    _kernel.Cancel_Download_Flag();
                    if (result) Status = status;
                }

            }, null, 0, 300);
        }

        /// <summary>
        /// Disposing the timer stops future ticks, and clearing the reference lets Initialize tell
        /// that no poll is running.
        /// </summary>
        private void CloseConditionMonitor()
        {
            if (ConditionMonitor != null)
            {
                ConditionMonitor.Dispose();
                ConditionMonitor = null;
            }
        }
        /// <summary>
        /// Tries to take the kernel's download flag up to ten times, 9 ms apart, giving up after
        /// about 90 ms. Callers turn false into a busy result and must call Cancel_Download_Flag
        /// after each true.
        /// </summary>
        private bool SetFlag()
        {
            int count = 0;
            while (count < 10)
            {
                if (_kernel.Setup_Download_Flag()) return true;
                count++;
                Thread.Sleep(9);
            }
            return false;
        }
    }
}
