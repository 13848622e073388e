/*
 * Drives an in-circuit emulator board over USB: resetting, running, pausing and stepping the
 * target, setting plain, conditional and stack breakpoints, downloading a bin file image, and
 * loading FPGA images and firmware. Most device calls follow one pattern: take the kernel's
 * download flag (SetFlag retries it, a few callers try once), issue calls on the com command
 * object, then release the flag with Cancel_Download_Flag. The kernel and com are built in
 * Initialize when a device is added, and Download replaces com with one chosen from the Ev it
 * reads from the board. Status is written by these operations and, while a static 300 ms condition
 * monitor timer runs, by that timer. The cached FPGA version from ReadFpgaVersion gates stack
 * breakpoints, FPGA image checks during download and the automatic firmware update.
 */
using Quaneno.Bin;
using Quaneno.Bin.Core;
using Quaneno.Bin.Utils;
using Quaneno.Core;
using Quaneno.USBClassLibrary.Core;
using Quaneno.USBClassLibrary.Dialog;
using Quaneno.USBClassLibrary.NYDevices.ICE.Command;
using Quaneno.USBClassLibrary.Progress;
using Quaneno.USBClassLibrary.Properties;
using Quaneno.USBClassLibrary.Util;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Quaneno.USBClassLibrary
{
    public abstract partial class NY8ICEDevice : absDeviceBase, IEmulator, IUpdateFirmware, IDownloadabledDevice, IFpgaDevice, IEVDevice
    {
        /// <summary>
        /// Passes the class id and the update flag to the base; the kernel and command object are
        /// built later, in Initialize, when a device is added.
        /// </summary>
        public NY8ICEDevice(Guid classId, bool updatFirmware = true) : base(classId, updatFirmware)
        {

        }

        /// <summary>
        /// Turns the raw image bytes into the form written to the board; Download writes the result
        /// but verifies the read-back against the unconverted bytes, and a null result skips the
        /// write while read-back and verify still run.
        /// </summary>
        protected abstract byte[] GetConvertedData(byte[] data);
        /// <summary>
        /// Called from Initialize whenever AutoUpdateFirmware is set, so it can run on each device
        /// add and on each removal while DeviceExist holds.
        /// </summary>
        public abstract bool UpdateFirmware(bool isShowUI = true);
        public abstract bool ManualUpdateFirmware(bool isShowUI = true);

        /// <summary>
        /// Mirrors the plain breakpoints the board accepted: AddBreakPoint and RemoveBreakPoint
        /// change it only after the device call succeeds, with no duplicates; conditional and stack
        /// breakpoints are not recorded here.
        /// </summary>
        public List<int> BreakPointList { get; } = new List<int>();
        /// <summary>
        /// Chip name of the last bin file that passed verify in Download; empty until then.
        /// </summary>
        private string _currentBodyName = string.Empty;

        public override DeviceType Type => DeviceType.NY8_ICE;
        public DeviceStatus CurrentStatus => Status;

        /// <summary>
        /// Asks the board on every read: it goes through GetEvType, so it takes the download flag,
        /// reports false when the device is merely busy, and discards the Ev.
        /// </summary>
        public bool HasEvChip
        {
            get
            {
                Ev ev;
                return GetEvType(out ev).Success;
            }
        }

        /// <summary>
        /// The out value is null when the flag could not be taken; otherwise it is whatever
        /// com.GetEv returned, even when the result is COB_NOT_FOUND because that value is null or
        /// has the _8Label id.
        /// </summary>
        public IDeviceResult GetEvType(out Ev ev)
        {
            if (!SetFlag())
            {
                ev = null;
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            }
            ev = com.GetEv();
            // The flag is released before ev is examined, so the check below no longer holds the
            // device.
            kernel.Cancel_Download_Flag();
            if (ev != null && ev.Id != EvId._8Label)
            {
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            else
            {
                return CreateDeviceResult(MessageCode.COB_NOT_FOUND, false);
            }
        }

        /// <summary>
        /// Initialize runs before the base handler, so kernel, com and FirmwareVersion are in place
        /// before anything the base notifies can use them.
        /// </summary>
        protected override void OnDeviceAdded(USBDeviceInfo obj)
        {
            Initialize(obj);
            base.OnDeviceAdded(obj);
        }

        protected override void OnDeviceRemoved(USBDeviceInfo obj)
        {
            // The kernel is pointed at the info passed in only while DeviceExist still reports
            // true; otherwise kernel and com keep their last state.
            if (DeviceExist)
            {
                Initialize(obj);
            }
            base.OnDeviceRemoved(obj);
        }

        #region '  Kernel  '

        /// <summary>
        /// Created once by Initialize and reused afterwards; its download flag is what each device
        /// call here takes before using com and releases afterwards.
        /// </summary>
        internal USBClassBase.USBKernel kernel { get; set; }

        /// <summary>
        /// Order matters: the kernel must exist before the firmware version is read, and both
        /// FirmwareVersion and com must be set before the auto update, which reads the one and
        /// talks through the other.
        /// </summary>
        private void Initialize(USBDeviceInfo obj)
        {
            if (kernel == null)
            {
                kernel = new USBClassBase.USBKernel(obj);
            }
            else
            {
                // An existing kernel only gets its Info swapped, so the same kernel object, which
                // com was built on, stays in use.
                kernel.Info = obj;
            }
            //  Read Fw Version
            this.FirmwareVersion = kernel.GetFirmwareVersion();

            //  ver.1.0.2.66 以前のICEはコマンドで FpgaVersion を読み込むため,先に Init しておく
            if (com == null)
            {
                // GetCommand(null) gives the default command; a later Download replaces it with
                // the one chosen for the board's Ev.
                com = GetCommand(null);
            }

            // Auto 制御
            if (AutoUpdateFirmware)
            {
                // The result is ignored; when AutoUpdateFirmware is set this runs every time
                // Initialize does.
                UpdateFirmware(true);
            }
        }
        #endregion

        #region '  Skeleton  '
        /// <summary>
        /// Command object that carries every board operation; GetCommand sets it in Initialize and
        /// again in Download once the Ev is known, and callers take the kernel flag before using
        /// it.
        /// </summary>
        internal IICECommand com { get; set; }
        #endregion

        #region '  NY8  '
        /// <summary>
        /// These versions are compared with the masked value ReadFpgaVersion caches; the per-body
        /// ones feed _bodyFpgaMapping, and CheckFpgaVersion loads a body's own image when the board
        /// reports a different value.
        /// </summary>
        public static int CURRENT_FPGA
        {
            get
            {
                //  2021/2/1 P12 Support 7A051D
                return 534;
            }
        }
        /// <summary>
        /// UpdateFirmwareInner treats this value specially: a board reporting it only gets
        /// firmware, a lower one also gets the stable FPGA image, and one less than this (485) is
        /// the fallback set there when no version can be read.
        /// </summary>
        public static int CURRENT_FPGA_OLD
        {
            get
            {
                //  NY8A053D
                return 486;
            }
        }
        /// <summary>
        /// One of the three versions UpdateFirmwareInner leaves in place, updating only firmware.
        /// </summary>
        public static int CURRENT_FPGA_NY8A054E
        {
            get
            {
                return 520;
            }
        }

        public static int CURRENT_FPGA_NY8A054E1
        {
            get
            {
                // ver.1.3.4.64 以降用 2021/01/08 Program.xamlに追記
                return 547;
            }
        }
        /// <summary>
        /// Also one of the three versions UpdateFirmwareInner leaves in place, updating only
        /// firmware.
        /// </summary>
        public static int CURRENT_FPGA_NY8AE51F
        {
            get
            {
                return 523;
            }
        }
        public static int CURRENT_FPGA_NY8A053E
        {
            get
            {
                return 550;
            }
        }
        public static int CURRENT_FPGA_NY8B062E
        {
            get
            {
                //  NY8A062E
                return 528;
            }
        }
        public static int CURRENT_FPGA_NY8A051H
        {
            get
            {
                //  NY8A051H
                return 529;
            }
        }
        public static int CURRENT_FPGA_NY8A050D
        {
            get
            {
                //  NY8A050D
                return 530;
            }
        }
        public static int CURRENT_FPGA_NY8A053A
        {
            get
            {
                //  NY8A053A
                return 531;
            }
        }
        public static int CURRENT_FPGA_NY8A050E
        {
            get
            {
                //  NY8A050E
                return 537;
            }
        }
        public static int CURRENT_FPGA_NY8A060D
        {
            get
            {
                //  NY8A060D
                return 533;
            }
        }
        public static int CURRENT_FPGA_NY8A052E
        {
            get
            {
                //  NY8A052E
                return 542;
            }
        }
        public static int CURRENT_FPGA_NY8A051H1
        {
            get
            {
                //  NY8A051H1
                return 539;
            }
        }

        public static int CURRENT_FPGA_NY8B062F
        {
            get
            {
                //  NY8B062F #56148
                return 541;
            }
        }

        public static int CURRENT_FPGA_NY8B062F1
        {
            get
            {
                //  NY8B062F #56148
                return 543;
            }
        }
        public static int CURRENT_FPGA_NY8A051J
        {
            get
            {
                // NY8A051J
                return 544;
            }
        }
        public static int CURRENT_FPGA_NY8A051K
        {
            get
            {
                // NY8A051K # 56268
                return 545;
            }
        }
        public static int CURRENT_FPGA_NY8A051L
        {
            get
            {
                // NY8A051L 2023/03/17
                return 546;
            }
        }

        public static int CURRENT_SUB_ID_NY8A052E
        {
            get
            {
                // NY8A052E sub_id: 0x0C
                return 12;
            }
        }
        public static int CURRENT_SUB_ID_NY8A051K
        {
            get
            {
                // NY8A051K sub_id: 0x04
                return 4;
            }
        }

        /// <summary>
        /// Firmware versions below this (265, the same value as the 0x109 threshold in
        /// UpdateFirmwareInner) make ReadFpgaVersion return success without asking the board.
        /// </summary>
        public static int MIN_READ_FPGA_FW_VERSION
        {
            get
            {
                return 265;
            }
        }

        /// <summary>
        /// Register that SetIDByBody writes the body code into after a download.
        /// </summary>
        internal const int Ny8BodyNameAddress = 0x24F;
        /// <summary>
        /// Register for the stack break level: AddStackBreakpoint writes 0 to 8,
        /// RemoveStackBreakpoint writes 0x10, and Download writes 0x09 at the end of each
        /// successful download.
        /// </summary>
        private const int StackBreakAddress = 0x1230;
        public override string DeviceName
        {
            get
            {
                // Localized name from the NY8_ICE enum description via MessageFactory.Replace; it
                // also labels error results and the firmware update lock.
                return MessageFactory.Replace(EnumEx.GetDescription(DeviceType.NY8_ICE));
            }
        }

        /// <summary>
        /// Masked FPGA version from the last ReadFpgaVersion, or 0 before any read;
        /// UpdateFirmwareInner also writes it.
        /// </summary>
        protected int _fpgaVersion;
        public int FpgaVersion
        {
            get
            {
                // A reading of 325 is replaced by 328 and written back into the field, so later
                // comparisons see 328.
                if (_fpgaVersion == 325)
                {
                    _fpgaVersion = 328;
                }
                return _fpgaVersion;
            }
        }

        /// <summary>
        /// Reads the FPGA version into version and caches its low ten bits in _fpgaVersion; the
        /// caller's value is the raw one.
        /// </summary>
        public virtual IDeviceResult ReadFpgaVersion(out int version)
        {
            // 0xFFFF marks no reading; with firmware older than MIN_READ_FPGA_FW_VERSION the
            // method returns success with this value and leaves the cache as it was.
            version = 0xFFFF;

            if (FirmwareVersion < MIN_READ_FPGA_FW_VERSION)
            {
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }

            if (SetFlag() == false)
            {
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            }

            bool r = com.GetFpgaVersion(out version);
            kernel.Cancel_Download_Flag();
            // The cache is updated from whatever com wrote, even when the read failed. Example: a
            // raw 0x616 masks to 0x216, which is 534; a raw 0xFFFF becomes 1023, a value
            // UpdateFirmwareInner checks for.
            _fpgaVersion = version & 0x3FF;
            if (!r)
                return CreateDeviceResult(MessageCode.FIRMWARE_ERROR, false);
            return CreateDeviceResult(MessageCode.SUCCESS, true);
        }

        /// <summary>
        /// The monitor is closed first so its timer does not compete for the flag while the target
        /// is reset, and the 150 ms wait follows before Status is touched.
        /// </summary>
        public IDeviceResult Reset()
        {
            CloseConditionMonitor();
            if (SetFlag() == false)
            {
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            }

            bool r = com.Reset();
            kernel.Cancel_Download_Flag();
            Thread.Sleep(150);
            // Status goes to Reset first; only a successful reset moves it to Ready and reopens
            // the monitor, so after a failure it stays Reset with no monitor running.
            Status = DeviceStatus.Reset;
            if (r)
            {
                OpenConditionMonitor();
                Status = DeviceStatus.Ready;
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            else
            {
                return CreateDeviceResult(MessageCode.RESET_FAIL, false);
            }
        }

        /// <summary>
        /// Unlike Reset, Status becomes Ready whether or not the USB reset worked, and the monitor
        /// is not reopened.
        /// </summary>
        public IDeviceResult UsbReset(IProgressHandler handle = null)
        {
            CloseConditionMonitor();
            if (SetFlag() == false)
            {
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            }
            bool r = com.UsbReset();
            kernel.Cancel_Download_Flag();
            Thread.Sleep(150);
            Status = DeviceStatus.Ready;
            // Reports 82 to the optional caller handler; a null handler skips this.
            handle?.ProgressChange(82);
            if (!r)
            {
                return CreateDeviceResult(MessageCode.RESET_FAIL, false);
            }
            else
            {
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
        }

        /// <summary>
        /// On success the monitor is started, so from then on its timer polls the board every 300
        /// ms and overwrites Status with what the board reports.
        /// </summary>
        public IDeviceResult Run()
        {
            CloseConditionMonitor();
            if (SetFlag() == false)
            {
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            }

            bool r = com.Run();
            kernel.Cancel_Download_Flag();
            if (r)
            {
                Status = DeviceStatus.Run;
                OpenConditionMonitor();
                return CreateDeviceResult(MessageCode.SUCCESS, true);
            }
            else
            {
                Status = DeviceStatus.Ready;
                return CreateDeviceResult(MessageCode.RUN_FAIL, false);
            }
        }

        /// <summary>
        /// Returns success at once when Status already says Pause, without asking the board; the
        /// monitor stays closed either way, so Status then changes only through later calls.
        /// </summary>
        public IDeviceResult Pause()
        {
            CloseConditionMonitor();
            if (Status == DeviceStatus.Pause)
                return CreateDeviceResult(MessageCode.SUCCESS, true);

            if (SetFlag() == false)
            {
                return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
            }

            bool r = com.Pause();
            kernel.Cancel_Download_Flag();
            if (r)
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
        /// False means either the flag stayed busy through SetFlag's retries or the board refused
        /// the address.
        /// </summary>
        public bool AddBreakPoint(int address)
        {
            if (SetFlag())
            {
                bool r = com.AddBreakPoint(address);
                if (r)
                {
                    // The address is added only once, however often the board accepts it.
                    if (!BreakPointList.Contains(address))
                        BreakPointList.Add(address);
                }
                kernel.Cancel_Download_Flag();
                return r;
            }
            return false;
        }

        /// <summary>
        /// Reads the register snapshot first because the helpers keep bits from it: the mode
        /// entries at 0xF00 + number and the enable word at 0xF60 come from this array, not from
        /// fresh reads.
        /// </summary>
        public bool AddCondiionalBreakPoint(ConditionalBreakPointParameter parameter)
        {
            if (SetFlag())
            {
                // Get memory
                int[] data;
                int current;
                bool r = com.ReadRegister(out data, out current);
                if (r)
                {
                    switch (parameter.Type)
                    {
                        case ConditionalBreakPointType.ProgramMemoryBreak:
                            byte[] rom;
                            // A program-memory break also needs the ROM image, since the
                            // breakpoint number is merged into the byte already stored at that
                            // address.
                            r = com.Read(out rom, null, CancellationToken.None);
                            if (!r)
                                break;
                            r = this.AddProgramBreakBp(data, rom, parameter);
                            break;
                        case ConditionalBreakPointType.DataMemoryRwBreak:
                            r = this.AddMemoryRwBreakBp(data, parameter);
                            break;
                        case ConditionalBreakPointType.DataMemoryCmpBreak:
                            r = this.AddMemoryCmpBreakBp(data, parameter);
                            break;
                        // An unknown type fails without writing anything.
                        default:
                            r = false;
                            break;
                    }
                }
                // Released on every path once the flag was taken, including when the register read
                // failed.
                kernel.Cancel_Download_Flag();

                return r;
            }
            return false;
        }

        /// <summary>
        /// Accepts levels 0 through 8 and needs a cached FPGA version of at least 479; the cache is
        /// not refreshed here, so with nothing read yet (0) this returns false. WriteBus takes the
        /// flag itself.
        /// </summary>
        public bool AddStackBreakpoint(int stackLevel)
        {
            if (stackLevel < 0 || stackLevel > 8) return false;
            if (this.FpgaVersion < 479) return false;
            return this.WriteBus(StackBreakAddress, stackLevel);
        }

        /// <summary>
        /// Writes 0x10 to the stack break register, under the same cached-version check as
        /// AddStackBreakpoint.
        /// </summary>
        public bool RemoveStackBreakpoint()
        {
            if (this.FpgaVersion < 479) return false;
            return this.WriteBus(StackBreakAddress, 0x10);
        }

        /// <summary>
        /// Static, so register reads from all instances are serialized, on top of the kernel flag
        /// each read takes.
        /// </summary>
        private static readonly object _getRegisterLock = new object();
        /// <summary>
        /// When the flag cannot be taken, reg is null and currentAddress is -1.
        /// </summary>
        public bool GetRegister(out int[] reg, out int currentAddress)
        {
            lock (_getRegisterLock)
            {
                if (SetFlag())
                {
                    bool r = com.ReadRegister(out reg, out currentAddress);
                    kernel.Cancel_Download_Flag();
                    return r;
                }
            }
            reg = null;
            currentAddress = -1;
            return false;
        }

        /// <summary>
        /// Reads the program image with no progress handler and no cancellation; data is null when
        /// the flag is busy.
        /// </summary>
        public bool ReadRomData(out byte[] data)
        {
            if (SetFlag())
            {
                bool r = com.Read(out data, null, CancellationToken.None);
                kernel.Cancel_Download_Flag();
                return r;
            }
            data = null;
            return false;
        }

        /// <summary>
        /// The list entry is removed only after the board accepts the removal.
        /// </summary>
        public bool RemoveBreakPoint(int address)
        {
            if (SetFlag())
            {
                bool r = com.RemoveBreakPoint(address);
                if (r)
                {
                    if (BreakPointList.Contains(address))
                        BreakPointList.Remove(address);
                }
                kernel.Cancel_Download_Flag();
                return r;
            }
            return false;
        }

        /// <summary>
        /// Clears a conditional breakpoint slot by writing 0: with prevValue 0 and number 0,
        /// SetBpNumber writes 0. Memory type 0 means program memory (+0x2000), any other value data
        /// memory (+0x1000); e.g. program address 0x15 becomes register 0x2015.
        /// </summary>
        public bool RemoveConditionalBreakPoint(int address, int memoryType)
        {
            if (SetFlag())
            {
                if (memoryType == 0)
                {
                    address += ProgramMemoryStartOffset;
                }
                else
                {
                    address += DataMemoryStartOffset;
                }
                // Compare No: 0
                bool r = SetBpNumber(address, 0, 0);
                kernel.Cancel_Download_Flag();
                return r;
            }
            return false;
        }

        /// <summary>
        /// Status becomes Pause after the step even if com.StepInto failed.
        /// </summary>
        public bool SingleStep()
        {
            if (SetFlag())
            {
                bool r = com.StepInto();
                kernel.Cancel_Download_Flag();
                Status = DeviceStatus.Pause;
                return r;
            }
            return false;
        }

        public bool StepOver()
        {
            if (SetFlag())
            {
                // 0x78 is passed to the command as it stands; the result is returned unchanged and
                // Status is not touched.
                bool r = com.StepOver(0x78);

                kernel.Cancel_Download_Flag();
                return r;
            }
            return false;
        }

        /// <summary>
        /// Does not talk to the board and always reports success.
        /// </summary>
        public bool StepOut()
        {
            return true;
        }

        /// <summary>
        /// The cast keeps only the low eight bits of data, e.g. 0x1FF reaches the board as 0xFF.
        /// </summary>
        public bool WriteBus(int address, int data)
        {
            if (SetFlag())
            {
                bool r = com.WriteRegister(address, (byte)data);
                kernel.Cancel_Download_Flag();
                return r;
            }
            return false;
        }

        /// <summary>
        /// Returns null without asking the board; GetEvType is what reads the Ev.
        /// </summary>
        public Ev GetCOB()
        {
            return null;
        }

        /// <summary>
        /// Runs the path download behind a modal DownloadWindow: the work starts on a task once the
        /// window is initialized, is tried up to three times until it succeeds, stops early on
        /// CANCEL, and closes the window; the method returns only after the window closes.
        /// </summary>
        public IDeviceResult Download(string path, object obj)
        {
            // Attempt counter, read and written only on the task.
            int couter = 0;
            CancellationTokenSource source = new CancellationTokenSource();
            DownloadWindow dialog = new DownloadWindow(this, obj, true, source);
            IDeviceResult result = CreateDeviceResult(MessageCode.DOWNLOAD_FAIL, false);
            // The caller's culture is copied onto the task thread so messages built there match
            // the UI language.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;

            var task = new Task(() =>
            {
                try
                {
                    Thread.CurrentThread.CurrentCulture = culture;
                    Thread.CurrentThread.CurrentUICulture = culture;
                    // Progress events are raised on the task thread, so each is marshalled to the
                    // window's dispatcher before it touches the window.
                    ProgressValueChanged += (ProgressEventArgs e) => dialog.Dispatcher.Invoke(new Action<ProgressEventArgs>(dialog.ChangedValue), e);
                    while (result.Success == false && couter < 3)
                    {
                        couter++;
                        result = Download(path, source.Token);
                        if (result.ErrorCode == MessageCode.CANCEL)
                            break;
                    }
                }
                catch
                {
                    // Any exception becomes DOWNLOAD_FAIL instead of leaving the task, and the
                    // finally still closes the window.
                    result = CreateDeviceResult(MessageCode.DOWNLOAD_FAIL, false);
                }
                finally
                {
                    // EnforceClose runs on the UI thread and ends ShowDialog, which lets the
                    // method return result.
                    dialog.Dispatcher.Invoke(dialog.EnforceClose);
                }
            }, source.Token);

            // Starting on SourceInitialized means the window already exists when the first
            // progress event is marshalled to it.
            dialog.SourceInitialized += (object sender, EventArgs args) => { task.Start(); };
            dialog.ShowDialog();
            return result;
        }

        /// <summary>
        /// A read failure is turned into a device result by BinFileFactory without touching the
        /// board; otherwise the file and a WriterConfigData carrying the token go to the main
        /// download.
        /// </summary>
        public IDeviceResult Download(string path, CancellationToken cancellationToken = default)
        {
            BinFileResult file = BinFileManager.Read(path);
            if (file.IsReadOk)
            {
                return Download(file.BinFile, new WriterConfigData(file.BinFile, cancellationToken));
            }
            return BinFileFactory.CreateDeviceResult(file, DeviceName);
        }

        /// <summary>
        /// Sequence: FPGA image check, reset, Ev read, buffer, write of the converted image,
        /// read-back and verify, then body id, EEPROM and data register setup. Progress runs 1 to
        /// 85 for the FPGA check, 1 to 20 for the write, 21 to 98 for the read, then 100.
        /// </summary>
        public IDeviceResult Download(IBinFile binFile, ConfigData config)
        {
            // A config without a cancel token runs with a token that never cancels.
            CancellationToken token = ((config as ICancelConfigData)?.Token) ?? CancellationToken.None;

            //  2021/03/08 Download中にConditionMonitorを起動しない様に変更
            CloseConditionMonitor();

            // Status shows Download from here; paths that stop the download set it back to Ready
            // where they do so explicitly.
            Status = DeviceStatus.Download;
            if (DeviceExist == false)
            {
                Status = DeviceStatus.Ready;
                return CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
            }

            if (config as ICancelConfigData is ICancelConfigData && (config as ICancelConfigData).Token.IsCancellationRequested)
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

            try
            {
                #region '   Check FPGA Version   '
                // The check runs before SetFlag because ReadFpgaVersion and ChangeFpga take and
                // release the kernel flag themselves.
                IProgressHandler check = new USBProgressHandle(new RangeProgressHandler(Handle, 1, 85), DownloadStatus.Prepare);
                IDeviceResult result = CheckFpgaVersion(binFile, check);
                if (!result.Success)
                {
                    return result;
                }
                #endregion

                // From here the flag is held until the finally block releases it.
                if (SetFlag() == false)
                {
                    Status = DeviceStatus.Ready;
                    return CreateDeviceResult(MessageCode.DEVICE_IS_BUSY, false);
                }
                // The target is reset before the Ev is read and the image written.
                if (com.Reset() == false)
                {
                    return CreateDeviceResult(MessageCode.RESET_FAIL, false);
                }

                Ev ev = com.GetEv();
                if (ev == null || ev.Id == EvId._8Label)
                    return GetEvNotFountResult();

                IBuffer buffer;
                // GetBuffer picks the data for this Ev and config; a failure is reported with the
                // Ev family's hardware name.
                BinBufferResult bufferResult = GetBuffer(ev, binFile, config, out buffer);
                if (!bufferResult.Ok)
                {
                    Status = DeviceStatus.Ready;
                    return BinFileFactory.CreateDeviceResult(bufferResult, DeviceName, ChipInformationService.EV_ICE_HardwareName(ev.Family, false));
                }

                // com is replaced by the command chosen for this Ev before any write, so the
                // write, read, verify and register writes below all go through it.
                com = GetCommand(ev);
                if (buffer == null || buffer.Length < 1)
                {
                    Status = DeviceStatus.Ready;
                    return CreateDeviceResult(MessageCode.BIN_FILE_ERROR, false);
                }

                // Images longer than 4194303 bytes are refused before anything is written.
                if (buffer.Length > 4194303)
                {
                    Status = DeviceStatus.Ready;
                    return CreateDeviceResult(MessageCode.BIN_FILE_OVER_SIZE, false);
                }

                // The buffer is copied into a plain array, which is converted for the write and
                // kept unconverted for verify.
                byte[] originalData = new byte[buffer.Length];
                for (int i = 0; i < buffer.Length; i++)
                {
                    originalData[i] = buffer[i];
                }

                IProgressHandler handle = new USBProgressHandle(new RangeProgressHandler(Handle, 1, 20), DownloadStatus.Download);
                byte[] converted = GetConvertedData(originalData);
                if (converted != null)
                {
                    // A failed write reports CANCEL when the token was cancelled, otherwise
                    // DOWNLOAD_FAIL; the read below follows the same pattern with READ_ERROR.
                    if (com.Write(converted, handle, token) == false)
                    {
                        Status = DeviceStatus.Ready;
                        return CreateDeviceResult(token.IsCancellationRequested ? MessageCode.CANCEL : MessageCode.DOWNLOAD_FAIL, false);
                    }
                }

                handle = new USBProgressHandle(new RangeProgressHandler(Handle, 21, 98), DownloadStatus.Read);
                byte[] downloaded;
                if (com.Read(out downloaded, handle, token) == false)
                {
                    Status = DeviceStatus.Ready;
                    return CreateDeviceResult(token.IsCancellationRequested ? MessageCode.CANCEL : MessageCode.READ_ERROR, false);
                }

                // Verify compares the original bytes, not the converted ones, with what was read
                // back.
                if (com.Verify(originalData, downloaded) == false)
                {
                    Status = DeviceStatus.Ready;
                    return CreateDeviceResult(MessageCode.VERIFY_ERROR, false);
                }

                Thread.Sleep(200);

                // The results of the body id write and the register writes after it are not
                // checked, so none of them can fail the download.
                this.SetIDByBody(binFile, com);

                // Recorded only after verify passed.
                this._currentBodyName = binFile.Chip.ChipName;
                // PN set
                if (Bin.Utils.BinFileUtility.HasEEPROMPackBinFile(binFile) &&
                    new string[] { "NY8AE51D", "NY8AE51F" }.Any(body => body == binFile.Chip.ChipName))
                {
                    // For the two EEPROM bodies with an EEPROM pack, the PN bytes go one per
                    // register from 0x300 upward, but only when the PN data has exactly the mask
                    // ROM's EEPROM size; a size mismatch or failed read writes nothing. Example: a
                    // 16-byte EEPROM fills 0x300 through 0x30F.
                    NY8MaskRom mask = MaskRomManager.GetBody(binFile.Chip.ChipName) as NY8MaskRom;
                    if (mask != null)
                    {
                        int pnSize = mask?.EEPROMSizeInByte ?? 0;
                        byte[] pn = new byte[pnSize];
                        BinBufferResult pnResult = binFile.GetRawData(RawDataType.EEPROM_PN);
                        if (pnResult.Ok && pnSize == pnResult.Buffer.Length)
                        {
                            Buffer.BlockCopy(pnResult.Buffer.ToArray(), 0, pn, 0, pnSize);
                            for (int i = 0; i < pnSize; i++)
                            {
                                com.WriteRegister(0x300 + i, pn[i]);
                            }
                        }
                    }
                }
                else if (new string[] { "NY8AE51D", "NY8AE51F" }.Any(body => body == binFile.Chip.ChipName))
                {
                    // Without an EEPROM pack, the same registers are filled with 0xFF across the
                    // mask's full EEPROM size.
                    NY8MaskRom mask = MaskRomManager.GetBody(binFile.Chip.ChipName) as NY8MaskRom;
                    if (mask != null)
                    {
                        int pnSize = mask?.EEPROMSizeInByte ?? 0;
                        for (int i = 0; i < pnSize; i++)
                        {
                            com.WriteRegister(0x300 + i, 0xff);
                        }
                    }
                }

                #region '   OTP NY8A051x   '
                // Bodies in this list keep registers 0x19 and 0x1C as they are; every other body
                // gets 0xFF in both.
                if (new string[] { "NY8A051A", "NY8A051B", "NY8A051C", "NY8A051D",
                        "NY8A051E", "NY8A051F", "NY8A051G", "NY8A052E",
                        "NY8A053A", "NY8A053B", "NY8A053D", "NY8A053E", "NY8A056A" }
                        .All(body => body != binFile.Chip.ChipName))
                {
                    com.WriteRegister(0x19, 0xff);
                    com.WriteRegister(0x1C, 0xff);
                }
                #endregion

                if (new string[] { "NY8AE51D", "NY8AE51F" }.Any(body => body == binFile.Chip.ChipName))
                {
                    // The two EEPROM bodies also get 0 in register 0x15.
                    com.WriteRegister(0x15, 0x00);
                }

                // Registers 0x20 through 0x1FF, 480 of them, each get a value from
                // Random.Next(0xff), so 0 to 254, from a new Random seeded with the current time
                // on each pass.
                for (int i = 0x20; i < 0x200; i++)
                {
                    Random rand = new Random((int)DateTime.Now.ToBinary());
                    int value = rand.Next(0xff);
                    com.WriteRegister(i, value);
                }

                com.WriteRegister(StackBreakAddress, 0x09);

                Status = DeviceStatus.Ready;
                // Progress is pushed to 100 with the Verify status before success is returned.
                new USBProgressHandle(this.Handle, DownloadStatus.Verify).ProgressChange(100);
                return CreateDeviceResult(MessageCode.DOWNLOAD_SUCCESS, true);
            }
            finally
            {
                // Runs on every exit from the try block, so each return above releases the flag.
                kernel.Cancel_Download_Flag();
            }
        }

        /// <summary>
        /// Writes a code for the bin file's chip name into Ny8BodyNameAddress. The first matching
        /// group wins, several names share a code, and a name in no group writes nothing, leaving
        /// the register as it was; e.g. the second group writes 0x53, the later single-name groups
        /// 0x00 to 0x0F.
        /// </summary>
        internal virtual void SetIDByBody(IBinFile binFile, IICECommand com)
        {
            if (binFile.Chip.ChipName == "NY8A051A" ||
                binFile.Chip.ChipName == "NY8A051B" ||
                binFile.Chip.ChipName == "NY8A051C" ||
                binFile.Chip.ChipName == "NY8A051D")
            {
                com.WriteRegister(Ny8BodyNameAddress, 0x51);
            }
            else if (binFile.Chip.ChipName == "NY8A053A" ||
                binFile.Chip.ChipName == "NY8A053B" ||
                binFile.Chip.ChipName == "NY8A053C" ||
                binFile.Chip.ChipName == "NY8A053D")
            {
                com.WriteRegister(Ny8BodyNameAddress, 0x53);
            }
            else if (binFile.Chip.ChipName == "NY8A054A" ||
                binFile.Chip.ChipName == "NY8A054D")
            {
                com.WriteRegister(Ny8BodyNameAddress, 0x54);
            }
            else if (binFile.Chip.ChipName == "NY8A056A")
            {
                com.WriteRegister(Ny8BodyNameAddress, 0x56);
            }
            else if (binFile.Chip.ChipName == "NY8A057A")
            {
                com.WriteRegister(Ny8BodyNameAddress, 0x57);
            }
            else if (binFile.Chip.ChipName == "NY8B070A")
            {
                com.WriteRegister(Ny8BodyNameAddress, 0x70);
            }
            else if (binFile.Chip.ChipName == "NY8B071A")
            {
                com.WriteRegister(Ny8BodyNameAddress, 0x71);
            }
            else if (binFile.Chip.ChipName == "NY8B072A")
            {
                com.WriteRegister(Ny8BodyNameAddress, 0x72);
            }
            else if (binFile.Chip.ChipName == "NY8B073A")
            {
                com.WriteRegister(Ny8BodyNameAddress, 0x73);
            }
            else if (binFile.Chip.ChipName == "NY8A051E")
            {
                com.WriteRegister(Ny8BodyNameAddress, 0x00);
            }
            else if (binFile.Chip.ChipName == "NY8B061D" || binFile.Chip.ChipName == "NY8B062D")
            {
                com.WriteRegister(Ny8BodyNameAddress, 0x01);
            }
            else if (binFile.Chip.ChipName == "NY8B062A" || binFile.Chip.ChipName == "NY8B062B")
            {
                com.WriteRegister(Ny8BodyNameAddress, 0x02);
            }
            else if (new string[] { "NY8A050D" }.Any(body => body == binFile.Chip.ChipName))
            {
                com.WriteRegister(Ny8BodyNameAddress, 0x03);
            }
            else if (binFile.Chip.ChipName == "NY8A051F" || binFile.Chip.ChipName == "NY8A051G")
            {
                com.WriteRegister(Ny8BodyNameAddress, 0x04);
            }
            else if (new string[] { "NY8AE51D" }.Any(body => body == binFile.Chip.ChipName))
            {
                com.WriteRegister(Ny8BodyNameAddress, 0x05);
            }
            else if (binFile.Chip.ChipName == "NY8A054E" || binFile.Chip.ChipName == "NY8A054E1")
            {
                com.WriteRegister(Ny8BodyNameAddress, 0x06);
            }
            else if (new string[] { "NY8A053E" }.Any(body => body == binFile.Chip.ChipName))
            {
                com.WriteRegister(Ny8BodyNameAddress, 0x07);
            }
            else if (new string[] { "NY8AE51F" }.Any(body => body == binFile.Chip.ChipName))
            {
                com.WriteRegister(Ny8BodyNameAddress, 0x08);
            }
            else if (new string[] { "NY8B061E", "NY8B062E", "NY8B062F", "NY8B062F1" }.Any(body => body == binFile.Chip.ChipName))
            {
                com.WriteRegister(Ny8BodyNameAddress, 0x09);
            }
            else if (binFile.Chip.ChipName == "NY8A051H")
            {
                com.WriteRegister(Ny8BodyNameAddress, 0x0A);
            }
            else if (new string[] { "NY8A050E", "NY8A050E1" }.Any(body => body == binFile.Chip.ChipName))
            {
                com.WriteRegister(Ny8BodyNameAddress, 0x0B);
            }
            else if (binFile.Chip.ChipName == "NY8B060D")
            {
                com.WriteRegister(Ny8BodyNameAddress, 0x0C);
            }
            else if (binFile.Chip.ChipName == "NY8B060E")
            {
                com.WriteRegister(Ny8BodyNameAddress, 0x0D);
            }
            else if (binFile.Chip.ChipName == "NY8A052E")
            {
                com.WriteRegister(Ny8BodyNameAddress, 0x0E);
            }
            else if (binFile.Chip.ChipName == "NY8A051H1")
            {
                com.WriteRegister(Ny8BodyNameAddress, 0x0F);
            }

            return;
        }

        /// <summary>
        /// Virtual; this version sets Status to Ready and returns COB_NOT_FOUND_ICE, while the flag
        /// is released by Download's finally.
        /// </summary>
        internal virtual IDeviceResult GetEvNotFountResult()
        {
            Status = DeviceStatus.Ready;
            return CreateDeviceResult(MessageCode.COB_NOT_FOUND_ICE, false);
        }

        /// <summary>
        /// Delegates to BinFileFactory; subclasses may override it per device.
        /// </summary>
        public virtual BinBufferResult GetBuffer(Ev ev, IBinFile binFile, IConfigData configData, out IBuffer buffer)
        {
            return BinFileFactory.GetBuffer(ev, binFile, configData, out buffer);
        }

        /// <summary>
        /// Tries the kernel flag once, with no retry unlike SetFlag; when busy, iceStatus is Unknow
        /// and the result false.
        /// </summary>
        public bool GetIcStatus(out DeviceStatus iceStatus)
        {
            if (kernel.Setup_Download_Flag())
            {
                bool r = com.GetICStatus(out iceStatus);
                kernel.Cancel_Download_Flag();
                return r;
            }
            iceStatus = DeviceStatus.Unknow;
            return false;
        }

        /// <summary>
        /// This version ignores ev and returns the default command on the current kernel;
        /// Initialize calls it with null and Download with the Ev read from the board.
        /// </summary>
        internal virtual IICECommand GetCommand(Ev ev)
        {
            return new SiliconICECommand_NY8(kernel);
        }
        #endregion

        #region '  Driver  '
        /// <summary>
        /// Passes the driver file straight to the kernel without taking the flag.
        /// </summary>
        public bool ChangeDriver(string inf)
        {
            return kernel.ChangeDriver(inf);
        }
        #endregion

        #region '  FpgaDevice  '
        /// <summary>
        /// Reads readSize bytes of FPGA data after a single flag attempt; when busy, fpga stays
        /// null and the result is false.
        /// </summary>
        public bool UploadFpga(int readSize, out byte[] fpga)
        {
            fpga = null;
            bool r = false;
            if (kernel.Setup_Download_Flag())
            {
                r = com.UploadFpga(readSize, out fpga);
                kernel.Cancel_Download_Flag();
            }
            return r;
        }
        #endregion

        #region '  UpdateFirmware  '

        /// <summary>
        /// Shows an UpgradeWindow and runs the plain DownloadFirmware on a background thread
        /// started once the window is initialized; the thread stores the outcome in dialog.Success
        /// and closes the window, and only then does ShowDialog return and result come back.
        /// </summary>
        public bool DownloadFirmware(byte[] fpga, byte[] firmware, bool isShowUI = true)
        {
            bool result = false; ;
            UpgradeWindow dialog = new UpgradeWindow(this, isShowUI);

            Thread backgorundThread = new Thread(() =>
            {
                try
                {
                    // Progress comes from the worker thread, so each event is marshalled through
                    // Dispatcher to the window.
                    ProgressValueChanged += (ProgressEventArgs e) => Dispatcher.Invoke(new Action<ProgressEventArgs>(dialog.ChangedValue), e);
                    result = DownloadFirmware(fpga, firmware);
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
            {
                // A background thread with the caller's cultures, so it does not keep the process
                // alive and builds messages in the caller's language.
                IsBackground = true,
                CurrentCulture = Thread.CurrentThread.CurrentCulture,
                CurrentUICulture = Thread.CurrentThread.CurrentUICulture,
            };
            dialog.SourceInitialized += (object sender, EventArgs args) => { backgorundThread.Start(); };
            dialog.ShowDialog();

            return result;
        }

        /// <summary>
        /// Refused only when both images are empty; otherwise the flag is tried once and both
        /// images go to TransmitFirmware while a timer advances the progress.
        /// </summary>
        public bool DownloadFirmware(byte[] fpga, byte[] firmware)
        {
            if (fpga == null || fpga.Length < 1)
            {
                if (firmware == null || firmware.Length < 1)
                {
                    return false;
                }
            }

            if (kernel.Setup_Download_Flag())
            {
                USBProgressHandle progress = new USBProgressHandle(Handle, DownloadStatus.Download_Firmware);
                int count = 0;
                // Ticks every 300 ms from the start, raising progress by one up to 99; after 99
                // ticks, about 30 seconds, it stays at 99 until success sets 100.
                Timer timer = new Timer((sender) =>
                {
                    count++;
                    if (count < 100)
                        progress.ProgressChange(count);
                }, null, 0, 300);
                try
                {
                    // A false result falls out of the try and returns false below, after the
                    // finally has run.
                    if (TransmitFirmware(fpga, firmware, progress))
                    {
                        progress.ProgressChange(count = 100);
                        return true;
                    }
                }
                catch (Exception)
                {
                    return false;
                }
                finally
                {
                    // On every outcome the timer is stopped, the flag released and the firmware
                    // version read again, so FirmwareVersion shows what the board now runs.
                    timer.Change(-1, 0);
                    kernel.Cancel_Download_Flag();
                    FirmwareVersion = kernel.GetFirmwareVersion();
                }
            }
            return false;
        }

        /// <summary>
        /// Set while TransmitFirmware or ChangeFpga is loading; UpdateFirmwareInner skips its FPGA
        /// loads while it is true.
        /// </summary>
        internal bool IsUpdating { get; set; }
        /// <summary>
        /// Static, so FPGA and firmware loads are serialized across all instances.
        /// </summary>
        protected static object FirmwareCheckLock { get; } = new object();
        public bool IsFpgaUpdating()
        {
            return IsUpdating;
        }

        /// <summary>
        /// Under the update lock: with firmware at 0x109 or newer the FPGA version is read with
        /// retries; a board on 486, 520 or 523 only gets firmware if older, a lower version also
        /// gets the stable FPGA image, and any other version loads nothing and returns true.
        /// Firmware below 0x109 and older than currentFirmwareVersion gets both.
        /// </summary>
        protected virtual bool UpdateFirmwareInner(DeviceType type, int currentFirmwareVersion, byte[] firmwareData, bool isShowUI)
        {
            NYDevice_Lock device = new NYDevice_Lock(type, this.DeviceName);
            // If the lock is held elsewhere the update is skipped and false is returned.
            if (device.TryLock(OCCUPIED.OCCUPIED_BY_UPDATE_FW).Success == false)
            {
                return false;
            }

            bool success = true;
            if (FirmwareVersion >= 0x109)
            {
                // Read FPGA version
                int counter = 0;
                // Up to six reads, one second apart, stopping at the first reading other than
                // 0xFFFF and 0.
                while (true)
                {
                    int version;
                    ReadFpgaVersion(out version);
                    if (version != 0xFFFF && version != 0)
                        break;
                    if (counter == 5)
                    {
                        // After the last attempt a cached value other than 0xFFFF and 1023 (0xFFFF
                        // masked to ten bits) is kept; otherwise the cache becomes 485, which
                        // sends the code into the stable FPGA branch below.
                        if (_fpgaVersion != 0xFFFF && _fpgaVersion != (0xFFFF & 0x3FF))
                            break;
                        else
                            _fpgaVersion = CURRENT_FPGA_OLD - 1;
                        break;
                    }
                    counter++;
                    Thread.Sleep(1000);
                }
                //  fpgaver=325はfpgaver=328を参照し、比較が正しくなるように調整
                if (_fpgaVersion == 325)
                {
                    _fpgaVersion = 328;
                }
                if (_fpgaVersion == NY8ICEDevice.CURRENT_FPGA_OLD || _fpgaVersion == CURRENT_FPGA_NY8A054E || _fpgaVersion == CURRENT_FPGA_NY8AE51F)
                {
                    // Example: a board on 486 whose firmware is older than currentFirmwareVersion
                    // gets firmware only (no FPGA image); with firmware already current nothing is
                    // loaded and true is returned.
                    bool isDownload = (FirmwareVersion < currentFirmwareVersion);
                    if (isDownload)
                    {
                        success = DownloadFirmware(null, firmwareData, isShowUI);
                    }

                    device.Release();
                    if (isDownload == false)
                        return true;
                    else
                        return success;
                }
                else if (_fpgaVersion < NY8ICEDevice.CURRENT_FPGA_OLD && IsUpdating == false)
                {
                    // The stable FPGA image is always loaded here, firmware only when the board's
                    // is older; null firmware makes TransmitFirmware skip that part.
                    success = DownloadFirmware(Properties.Resources.ICE_FPGA_NY8_STABLE, (FirmwareVersion < currentFirmwareVersion ? firmwareData : null), isShowUI);
                    device.Release();

                    return success;
                }
            }
            else if (FirmwareVersion < currentFirmwareVersion)
            {
                if (IsUpdating == false)
                {
                    success = DownloadFirmware(Properties.Resources.ICE_FPGA_NY8_STABLE, firmwareData, isShowUI);
                }
            }

            // Reached by versions needing no action and by the old-firmware path; success stays
            // true when nothing was loaded.
            device.Release();
            return success;
        }

        /// <summary>
        /// Loads the new FPGA image and the given firmware with no version checks, under the same
        /// lock as the automatic path.
        /// </summary>
        protected bool ManualUpdateFirmwareInner(DeviceType type, byte[] firmwareData, bool isShowUI)
        {
            NYDevice_Lock device = new NYDevice_Lock(type, this.DeviceName);
            if (device.TryLock(OCCUPIED.OCCUPIED_BY_UPDATE_FW).Success == false)
            {
                return false;
            }

            bool success = DownloadFirmware(Properties.Resources.ICE_FPGA_NY8, firmwareData, isShowUI);

            device.Release();
            return success;
        }

        /// <summary>
        /// Firmware only, from the bundled ICEFirmwareIII image with no FPGA load; the lock is
        /// taken for DeviceType.NY8_ICE whatever the subclass.
        /// </summary>
        public bool ManualUpdateFirmwareOnly(bool isShowUI = true)
        {
            NYDevice_Lock device = new NYDevice_Lock(DeviceType.NY8_ICE, this.DeviceName);
            if (device.TryLock(OCCUPIED.OCCUPIED_BY_UPDATE_FW).Success == false)
            {
                return false;
            }

            bool success = DownloadFirmware(null, Properties.Resources.ICEFirmwareIII, isShowUI);

            device.Release();
            return success;
        }

        /// <summary>
        /// The bodies that have an FPGA image of their own, with the version that image reports.
        /// </summary>
        private static readonly Dictionary<string, Tuple<FPGAType, int>> _bodyFpgaMapping = new Dictionary<string, Tuple<FPGAType, int>>
        {
            { "NY8A054E", Tuple.Create(FPGAType.NY8A054E, CURRENT_FPGA_NY8A054E) },
            { "NY8A054E1", Tuple.Create(FPGAType.NY8A054E1, CURRENT_FPGA_NY8A054E1) },
            { "NY8AE51F", Tuple.Create(FPGAType.NY8AE51F, CURRENT_FPGA_NY8AE51F) },
            { "NY8A053E", Tuple.Create(FPGAType.NY8A053E, CURRENT_FPGA_NY8A053E) },
            { "NY8B062E", Tuple.Create(FPGAType.NY8B062E, CURRENT_FPGA_NY8B062E) },
            { "NY8A051H", Tuple.Create(FPGAType.NY8A051H, CURRENT_FPGA_NY8A051H) },
            { "NY8A050D", Tuple.Create(FPGAType.NY8A050D, CURRENT_FPGA_NY8A050D) },
            { "NY8A053A", Tuple.Create(FPGAType.NY8A053ABD, CURRENT_FPGA_NY8A053A) },
            { "NY8A050E", Tuple.Create(FPGAType.NY8A050E, CURRENT_FPGA_NY8A050E) },
            { "NY8A060D", Tuple.Create(FPGAType.NY8A060D, CURRENT_FPGA_NY8A060D) },
            { "NY8A052E", Tuple.Create(FPGAType.NY8A052E, CURRENT_FPGA_NY8A052E) },
            { "NY8A051H1", Tuple.Create(FPGAType.NY8A051H1, CURRENT_FPGA_NY8A051H1) },
            { "NY8B062F1", Tuple.Create(FPGAType.NY8B062F1, CURRENT_FPGA_NY8B062F1) },
            { "NY8A051K", Tuple.Create(FPGAType.NY8A051K, CURRENT_FPGA_NY8A051K) },
            { "NY8A051L", Tuple.Create(FPGAType.NY8A051L, CURRENT_FPGA_NY8A051L) },
        };

        /// <summary>
        /// A body with an FPGA image of its own gets that image loaded when the board reports
        /// another version; any other body keeps whatever image is loaded.
        /// </summary>
        protected virtual IDeviceResult CheckFpgaVersion(IBinFile binFile, IProgressHandler handle)
        {
            // Refreshes the cache first; with firmware too old to report, this succeeds without a
            // reading and the comparison below uses the earlier cached value.
            if (!ReadFpgaVersion(out _).Success)
            {
                return CreateDeviceResult(MessageCode.FIRMWARE_ERROR, false);
            }
            // Example: a mapped body whose entry holds 520 while the board reports 534 triggers
            // ChangeFpga with that entry's image type; a body missing from the map, or a matching
            // version, skips the load.
            if (_bodyFpgaMapping.TryGetValue(binFile.Chip.ChipName, out var image) && FpgaVersion != image.Item2
                && !ChangeFpga(image.Item1, handle))
            {
                return CreateDeviceResult(MessageCode.FIRMWARE_ERROR, false);
            }
            return CreateDeviceResult(MessageCode.SUCCESS, true);
        }

        /// <summary>
        /// A type without a case leaves body null: nothing is loaded, the flag is still taken and
        /// released, and true is returned.
        /// </summary>
        internal virtual bool ChangeFpga(FPGAType type, IProgressHandler handle)
        {
            bool success = true;
            byte[] body = null;
            switch (type)
            {
                case FPGAType.Stable:
                    body = Properties.Resources.ICE_FPGA_NY8_STABLE;
                    break;
                case FPGAType.New:
                    body = Properties.Resources.ICE_FPGA_NY8;
                    break;
                case FPGAType.NY8A054E:
                    body = Properties.Resources.ICE_FPGA_NY8A054E;
                    break;
                case FPGAType.NY8A054E1:
                    body = Properties.Resources.ICE_FPGA_NY8A054E1;
                    break;
                case FPGAType.NY8AE51F:
                    body = Properties.Resources.ICE_FPGA_NY8AE51F;
                    break;
                case FPGAType.NY8A053ABD:
                    body = Properties.Resources.ICE_FPGA_NY8A053ABD;
                    break;
                case FPGAType.NY8A053E:
                    body = Properties.Resources.ICE_FPGA_NY8A053E;
                    break;
                case FPGAType.NY8B062E:
                    body = Properties.Resources.ICE_FPGA_NY8B062E;
                    break;
                case FPGAType.NY8B062F1:
                    body = Properties.Resources.ICE_FPGA_NY8B062F1;
                    break;
                case FPGAType.NY8A051H:
                    body = Properties.Resources.ICE_FPGA_NY8A051H;
                    break;
                case FPGAType.NY8A051H1:
                    body = Properties.Resources.ICE_FPGA_NY8A051H1;
                    break;
                case FPGAType.NY8A050E:
                    body = Properties.Resources.ICE_FPGA_NY8A050E;
                    break;
                case FPGAType.NY8A060D:
                    body = Properties.Resources.ICE_FPGA_NY8B060D;
                    break;
                case FPGAType.NY8A050D:
                    body = Properties.Resources.ICE_FPGA_NY8A050D;
                    break;
                case FPGAType.NY8A052E:
                    body = Properties.Resources.ICE_FPGA_NY8A052E;
                    break;
                case FPGAType.NY8A051K:
                    body = Properties.Resources.ICE_FPGA_NY8A051K;
                    break;
                case FPGAType.NY8A051L:
                    body = Properties.Resources.ICE_FPGA_NY8A051L;
                    break;
            }

            // FirmwareCheckLock is held throughout while the flag is polled every 30 ms with no
            // limit, so other code waiting on the lock blocks until the flag frees and the load
            // ends.
            lock (FirmwareCheckLock)
            {
                while (kernel.Setup_Download_Flag() == false)
                {
                    Thread.Sleep(30);
                }

                if (body != null && body.Length != 0)
                {
                    // Progress goes 0, 4, 8, then 9 to 56 during the load, then 60 to 80 and 84 to
                    // 100 in steps of 4 one second apart; thirteen one-second sleeps add about 13
                    // seconds beyond the load itself.
                    IsUpdating = true;
                    handle?.ProgressChange(0);

                    Thread.Sleep(1000);
                    handle?.ProgressChange(4);
                    Thread.Sleep(1000);
                    handle?.ProgressChange(8);
                    USBProgressHandle progress = new USBProgressHandle(new RangeProgressHandler(handle, 9, 56), DownloadStatus.Prepare);
                    // success reflects only the FPGA load; the USB reset result below is not
                    // checked.
                    success = com.DownloadFpga(body, progress);

                    Thread.Sleep(1000);
                    handle?.ProgressChange(60);

                    Thread.Sleep(1000);
                    handle?.ProgressChange(64);

                    Thread.Sleep(1000);
                    handle?.ProgressChange(68);

                    Thread.Sleep(1000);
                    handle?.ProgressChange(72);

                    Thread.Sleep(1000);
                    handle?.ProgressChange(76);

                    Thread.Sleep(1000);
                    handle?.ProgressChange(80);

                    // A USB reset is issued after the FPGA load, whether or not it succeeded. It is
                    // sent directly under the flag this method already holds.
                    com.UsbReset();

                    Thread.Sleep(1000);
                    handle?.ProgressChange(84);

                    Thread.Sleep(1000);
                    handle?.ProgressChange(88);

                    Thread.Sleep(1000);
                    handle?.ProgressChange(92);

                    Thread.Sleep(1000);
                    handle?.ProgressChange(96);

                    Thread.Sleep(1000);
                    handle?.ProgressChange(100);

                    // IsUpdating is cleared after the whole sequence, on the path that set it.
                    IsUpdating = false;
                }

                kernel.Cancel_Download_Flag();
            }
            return success;
        }

        /// <summary>
        /// Sends an FPGA image and then firmware, each optional, with fixed waits around each step;
        /// DownloadFirmware calls it while holding the kernel flag. Firmware is sent only if the
        /// FPGA part succeeded or was skipped; with both present the waits add up to 2 + 5 + 4 +
        /// 0.5 + 6.5 = 18 seconds.
        /// </summary>
        protected virtual bool TransmitFirmware(byte[] fpga, byte[] firmware, IProgressHandler handle = null)
        {
            bool success = true;

            lock (FirmwareCheckLock)
            {
                IsUpdating = true;
                if (fpga != null && fpga.Length != 0)
                {
                    Thread.Sleep(2000);
                    success = com.DownloadFpga(fpga, handle);
                    Thread.Sleep(5000);
                    // The board gets a USB reset after an FPGA load whatever its result, and
                    // success is not changed by it.
                    com.UsbReset();
                    Thread.Sleep(4000);
                }
                if (success && firmware != null && firmware.Length != 0)
                {
                    Thread.Sleep(500);
                    success = com.DownloadFirmware(firmware, handle);
                    Thread.Sleep(6500);
                }
                IsUpdating = false;
            }
            return success;
        }
        #endregion

        #region '  HandleMonitor  '

        /// <summary>
        /// Static: one monitor timer for the process, shared by all instances.
        /// </summary>
        static Timer ConditionMonitor { get; set; }

        /// <summary>
        /// Polls the board every 300 ms starting at once; a tick that cannot get the flag on its
        /// single try is skipped, and Status changes only when the status read succeeds.
        /// </summary>
        private void OpenConditionMonitor()
        {
            ConditionMonitor = new System.Threading.Timer((sender) =>
            {
                if (kernel.Setup_Download_Flag())
                {
                    bool r = com.GetICStatus(out var ice);
                    kernel.Cancel_Download_Flag();
                    if (r)
                    {
                        Status = ice;
                    }
                }
            }, null, 0, 300);
        }

        /// <summary>
        /// Disposes and clears the timer; does nothing when none is running.
        /// </summary>
        private void CloseConditionMonitor()
        {
            if (ConditionMonitor != null)
            {
                ConditionMonitor.Dispose();
                ConditionMonitor = null;
            }
        }
        #endregion

        #region '  ICommand  '

        /// <summary>
        /// A 9 ms sleep follows each failed attempt, so a busy device gives up after about 90 ms.
        /// </summary>
        protected bool SetFlag()
        {
            //  10回リトライ
            int counter = 0;
            while (counter < 10)
            {
                if (kernel.Setup_Download_Flag())
                    return true;

                counter++;
                Thread.Sleep(9);
            }
            return false;
        }

        #region    'SetFlag'
        private bool SetCommandFlag()
        {
            return false;
        }
        #endregion

        #endregion
        /// <summary>
        /// The slot register at 0x2000 + address gets the ROM byte with its low five bits cleared
        /// and the breakpoint number ORed in, then the pass count is set and breakpoints are
        /// enabled, each step only if the previous one worked. Example: ROM byte 0xA7 at 0x40 with
        /// number 3 writes 0xA3 to 0x2040.
        /// </summary>
        private bool AddProgramBreakBp(int[] regData, byte[] data, ConditionalBreakPointParameter parameter)
        {
            int address = parameter.Address;
            // An address past the end of the ROM image fails before any write.
            if (address >= data.Length)
            {
                return false;
            }
            int x = data[address];
            address += ProgramMemoryStartOffset;
            bool r = SetBpNumber(address, x, parameter.BreakPointNumber);
            if (r)
            {
                r = SetBpPassCount(parameter.BreakPointNumber, parameter.PassCount);
            }
            if (r)
            {
                r = SetBpEnable(regData);
            }
            return r;
        }

        /// <summary>
        /// Register map for the breakpoint helpers: slot registers at 0x2000 + address for program
        /// memory and 0x1000 + address for data memory, per-breakpoint tables at 0xF00 (access and
        /// compare mode), 0xF20 (compare data) and 0xF40 (pass count), and 128 addresses per data
        /// page.
        /// </summary>
        private static int ProgramMemoryStartOffset { get { return 0x2000; } }
        private static int DataMemoryStartOffset { get { return 0x1000; } }
        private static int PassCountAdress { get { return 0xF40; } }
        private static int AccessCompareModeAddress { get { return (0xF0 * 0x10); } }
        private static int CompareDataAddress { get { return (0xF2 * 0x10); } }
        private static int PageOffset { get { return 128; } }
        /// <summary>
        /// The slot register gets the bare breakpoint number, then pass count, access mode and
        /// enable follow. Example: address 0x10 on page 2 with no DisplayString becomes 0x10 + 2 *
        /// 128 = 0x110, and register 0x1110 is written.
        /// </summary>
        private bool AddMemoryRwBreakBp(int[] regData, ConditionalBreakPointParameter parameter)
        {
            int address = parameter.Address;
            // The page offset applies only when DisplayString is empty; otherwise Address is used
            // as given.
            if (string.IsNullOrEmpty(parameter.DisplayString))
            {
                address += (parameter.Page * PageOffset);
            }
            if (address > regData.Length)
            {
                return false;
            }
            address += DataMemoryStartOffset;
            // Compare No: 0
            bool r = SetBpNumber(address, 0, parameter.BreakPointNumber);
            if (r)
            {
                r = SetBpPassCount(parameter.BreakPointNumber, parameter.PassCount);
                if (r)
                {
                    // The current mode byte comes from the snapshot at 0xF00 + number so its upper
                    // four bits survive; compare type 0 means only the mode register is written.
                    int value = regData[parameter.BreakPointNumber + AccessCompareModeAddress];
                    r = SetBpAccessCompareMode(parameter.BreakPointNumber, value, parameter.AccessType, 0, 0);
                    if (r)
                    {
                        r = SetBpEnable(regData);
                    }
                }
            }
            return r;
        }

        /// <summary>
        /// Same steps as AddMemoryRwBreakBp, but the access type is fixed to Write and compare type
        /// and data come from the parameter, so a nonzero compare type also writes the compare data
        /// register.
        /// </summary>
        private bool AddMemoryCmpBreakBp(int[] regData, ConditionalBreakPointParameter parameter)
        {
            int address = parameter.Address;
            if (string.IsNullOrEmpty(parameter.DisplayString))
            {
                address += (parameter.Page * PageOffset);
            }
            if (address > regData.Length)
            {
                return false;
            }
            address += DataMemoryStartOffset;
            bool r = SetBpNumber(address, 0, parameter.BreakPointNumber);
            if (r)
            {
                r = SetBpPassCount(parameter.BreakPointNumber, parameter.PassCount);
                if (r)
                {
                    int value = regData[parameter.BreakPointNumber + AccessCompareModeAddress];
                    r = SetBpAccessCompareMode(parameter.BreakPointNumber, value, ConditionalBreakPointAccessType.Write, (int)parameter.CompareType, parameter.CompareData);
                    if (r)
                    {
                        r = SetBpEnable(regData);
                    }
                }
            }
            return r;
        }

        /// <summary>
        /// Address value memory type
        /// </summary>
        private bool SetBpNumber(int address, int prevValue, int number)
        {
            // Numbers above 15 are refused. Example: prevValue 0xF3 and number 5 give (0xF3 &
            // 0xE0) | 5 = 0xE5.
            if (number > 15)
            {
                return false;
            }
            int data = prevValue & 0xE0;
            data |= number;
            return com.WriteRegister(address, data);
        }

        /// <summary>
        /// The pass count must fit in a byte; it goes to 0xF40 + number, e.g. number 2 writes
        /// register 0xF42.
        /// </summary>
        private bool SetBpPassCount(int number, int passCount)
        {
            if (passCount > 255 || number > 15)
            {
                return false;
            }
            int address = PassCountAdress + number;
            return com.WriteRegister(address, passCount);
        }

        /// <summary>
        /// Keeps the upper four bits of prevValue and fills the low four: Read sets 0x08 and leaves
        /// cmpType out, any other access type ORs in cmpType (0 to 7). Example: prevValue 0x3A with
        /// Write and cmpType 3 writes 0x33 to 0xF00 + number; with Read it writes 0x38.
        /// </summary>
        private bool SetBpAccessCompareMode(int number, int prevValue, ConditionalBreakPointAccessType accessMode, int cmpType, int cmpData)
        {
            if (accessMode == ConditionalBreakPointAccessType.Unknown || cmpType > 7 || number > 15)
            {
                return false;
            }
            int data = prevValue & 0xF0;
            int address = AccessCompareModeAddress + number;
            if (accessMode == ConditionalBreakPointAccessType.Read)
            {
                data |= 0x08;
            }
            else
            {
                data |= cmpType;
            }

            bool r = com.WriteRegister(address, data);
            // Compare data goes to 0xF20 + number whenever cmpType is nonzero and the mode write
            // worked, Read access included.
            if ((cmpType != 0) && r)
            {
                address = CompareDataAddress + number;
                r = com.WriteRegister(address, cmpData);
            }
            return r;
        }

        /// <summary>
        /// Sets bit 7 of snapshot entry 0xF60 and writes it back with its other bits kept, e.g.
        /// 0x12 becomes 0x92; the value is the one read before this breakpoint's writes, not a
        /// fresh read.
        /// </summary>
        private bool SetBpEnable(int[] regData)
        {
            if (regData.Length < 0xf60)
            {
                return false;
            }
            int value = regData[0xf60];
            value |= 0x80;
            return com.WriteRegister(0xf60, value);
        }

    }
}
