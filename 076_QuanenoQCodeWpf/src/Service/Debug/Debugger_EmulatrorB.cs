using System.Collections.Generic;
using System.Windows;
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Service.Device;
using Quaneno.USBClassLibrary;

namespace Quaneno.QCode.Wpf.Service.Debug
{
    /// <summary>
    /// Debugger for the emulator. Each Can* flag requires the global IceState to allow the action,
    /// the USB device to be present, and this device's type to be the selected target.
    /// </summary>
    class Debugger_EmulatrorB : IDebugger
    {
        #region Ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="Debugger_EmulatrorB"/> class.
        /// </summary>
        /// <param name="device">The device.</param>
        public Debugger_EmulatrorB(NYICEImplement device)
        {
            this.ICE = device;

            // This handler keeps FreeRun alive across breaks and drops the mode when the device
            // goes offline.
            this.ICE.Device.StatusChanged += new USBClassLibrary.StatusEventHandle(Device_StatusChanged);
        }
        #endregion
        #region Property
        /// <summary>
        /// Gets the building result.
        /// </summary>
        public IBuildingResult BuildingResult
        {
            get;
            set;
        }
        /// <summary>
        /// Gets a value indicating whether this instance can download.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can download; otherwise, <c>false</c>.
        /// </value>
        public bool CanDownload
        {
            get
            {
                return global::Quaneno.QCode.DeviceService.IceState.CanDownload && this.ICE.Device.DeviceExist && global::Quaneno.QCode.DeviceService.Target == this.ICE.DeviceType;
            }
        }

        public bool CanDownloadSPI
        {
            get
            {
                return global::Quaneno.QCode.DeviceService.IceState.CanDownload && this.ICE.Device.DeviceExist && global::Quaneno.QCode.DeviceService.Target == this.ICE.DeviceType;
            }
        }
         /// <summary>
        /// Gets a value indicating whether this instance can free run.
        /// </summary>
        public bool CanFreeRun
        {
            get
            {
                return global::Quaneno.QCode.DeviceService.IceState.CanRun && this.ICE.Device.DeviceExist && global::Quaneno.QCode.DeviceService.Target == this.ICE.DeviceType;
            }
        }
        /// <summary>
        /// Gets a value indicating whether this instance can pause.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance can pause; otherwise, <c>false</c>.
        /// </value>
        public bool CanPause
        {
            get
            {
                return global::Quaneno.QCode.DeviceService.IceState.CanPause && this.ICE.Device.DeviceExist && global::Quaneno.QCode.DeviceService.Target == this.ICE.DeviceType;
            }
        }

        public bool CanReset
        {
            get
            {
                // Reset and Stop also require an active mode, so they are disabled after Stop or
                // after the device goes offline.
                return global::Quaneno.QCode.DeviceService.IceState.CanReset && this.ICE.Device.DeviceExist && global::Quaneno.QCode.DeviceService.Target == this.ICE.DeviceType && this.Mode != DebugMode.None;
            }
        }
        /// <summary>
        /// Gets a value indicating whether this instance can run.
        /// </summary>
        public bool CanRun
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Gets a value indicating whether this instance can step.
        /// </summary>
        public bool CanStep
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Gets a value indicating whether this instance can step out.
        /// </summary>
        public bool CanStepOut
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can step over.
        /// </summary>
        public bool CanStepOver
        {
            get
            {
                return false;
            }
        }
        /// <summary>
        /// Gets a value indicating whether this instance can stop.
        /// </summary>
        public bool CanStop
        {
            get
            {
                return global::Quaneno.QCode.DeviceService.IceState.CanStop && this.ICE.Device.DeviceExist && global::Quaneno.QCode.DeviceService.Target == this.ICE.DeviceType && this.Mode != DebugMode.None;
            }
        }
        /// <summary>
        /// Gets a value indicating whether this instance can toggle breakpoint.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can toggle breakpoint; otherwise, <c>false</c>.
        /// </value>
        public bool CanToggleBreakpoint
        {
            get
            {
                return true;
            }
        }
        /// <summary>
        /// Gets the mode.
        /// </summary>
        /// <value>
        /// The mode.
        /// </value>
        public DebugMode Mode
        {
            get
            {
                return _Mode;
            }
            private set
            {
                // Assigning the same mode twice is a no-op. No mode change is raised from here.
                if (_Mode != value)
                {
                    this._Mode = value;
                }
            }
        }
        DebugMode _Mode;
        /// <summary>
        /// Gets the device.
        /// </summary>
        /// <value>
        /// The device.
        /// </value>
        public IDevice Device
        {
            get
            {
                return this.ICE.Device;
            }
        }
        RegisterColleciton _RegTable;
        /// <summary>
        /// Gets or sets the reg table.
        /// </summary>
        /// <value>
        /// The reg table.
        /// </value>
        public RegisterColleciton RegTable
        {
            get
            {
                return _RegTable;
            }
            set
            {
                // OnRegisterTableChange fires only when the table reference actually changes.
                // Downloading twice for the same family does not raise it again.
                if (_RegTable != value)
                {
                    _RegTable = value;

                    if (OnRegisterTableChange != null)
                        OnRegisterTableChange(value);
                }
            }
        }
        /// <summary>
        /// Gets or sets the watches.
        /// </summary>
        /// <value>
        /// The watches.
        /// </value>
        public List<WatchItem> Watches { get; set; }

        #endregion
        #region Public Method
        /// <summary>
        /// Adds the watch.
        /// </summary>
        /// <param name="item">The item.</param>
        public void AddWatch(WatchItem item)
        {
            throw new System.NotImplementedException();
        }
        /// <summary>
        /// Closes this instance.
        /// </summary>
        public void Close()
        {
            this.Stop();
        }
        /// <summary>
        /// Downloads the specified project.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns></returns>
        public bool Download(IProject project)
        {
            var options = new Service.DownloadOptions() { FilePath = project.FileName };

            // The register table is chosen only after a successful download. It throws if the
            // chip's family has no entry in RegTableColleciton.
            if (global::Quaneno.QCode.DeviceService.Download(project, this.ICE, options))
            {
                this.RegTable = RegTableColleciton[project.CurrentChip.Family];

                MessageService.Show("M0042", this.Device.DeviceName);

                return true;
            }

            return false;

        }

        public bool DownloadSPI(IProject project)
        {
            var options = new Service.DownloadOptions() { FilePath = project.FileName };

            // Clears DeviceService.HashCode before writing the SPI image, whatever the result.
            global::Quaneno.QCode.DeviceService.HashCode = 0;
            if (this.ICE.DownloadSpiFlash(options))
            {
                MessageService.Show("M0049");
                return true;
            }

            return false;
        }
        /// <summary>
        /// Frees the run.
        /// </summary>
        public bool FreeRun()
        {
            // FreeRun only enters FreeRun mode when Run succeeds. On failure the mode is unchanged
            // and an error dialog is shown.
            this.ExcuteMode = ConductMode.Run;

            this.ExcuteResult = this.ICE.Run();

            if (this.ExcuteResult.Success)
            {
                Mode = DebugMode.FreeRun;
                return true;
            }

            MessageService.ShowDialog(this.ExcuteResult.Messages, MessageBoxButton.OK, MessageBoxImage.Error, Application.Current.MainWindow);

            return false;
        }

        private ConductMode ExcuteMode { get; set; }

        private IDeviceResult ExcuteResult { get; set; }

        private void RaiseOnExecused()
        {
            if (this.OnExecused != null)
                this.OnExecused(new ExecuseResult(this.ExcuteResult, this.ExcuteMode));
        }
        /// <summary>
        /// Pauses this instance.
        /// </summary>
        public void Pause()
        {
            this.ExcuteMode = ConductMode.Pause;
            
            this.ExcuteResult = this.ICE.Pause();

            this.RaiseOnExecused();
        }
        /// <summary>
        /// Removes the watch.
        /// </summary>
        /// <param name="item">The item.</param>
        public void RemoveWatch(WatchItem item)
        {
            throw new System.NotImplementedException();
        }
        /// <summary>
        /// Resets this instance.
        /// </summary>
        public void Reset()
        {
            // Reset uses Stop on the device, but unlike Stop it keeps the current mode. It shows
            // an error dialog when it fails.
            this.ExcuteMode = ConductMode.Reset;

            this.ExcuteResult = this.ICE.Stop();

            this.RaiseOnExecused();
            if (this.ExcuteResult.Success == false)
            {
                MessageService.ShowDialog(this.ExcuteResult.Messages, MessageBoxButton.OK, MessageBoxImage.Error, Application.Current.MainWindow);

            }
        }
        /// <summary>
        /// Runs this instance.
        /// </summary>
        public bool Run()
        {
            throw new System.NotImplementedException();
        }
        /// <summary>
        /// Steps this instance.
        /// </summary>
        public void Step()
        {
            throw new System.NotImplementedException();
        }
        /// <summary>
        /// Steps the out.
        /// </summary>
        public void StepOut()
        {
            throw new System.NotImplementedException();
        }
        /// <summary>
        /// Steps the over.
        /// </summary>
        public void StepOver()
        {
            throw new System.NotImplementedException();
        }
        /// <summary>
        /// Stops this instance.
        /// </summary>
        public void Stop()
        {
            // Mode is cleared before the device call, so Stop leaves the mode at None even if the
            // device call fails.
            this.Mode = DebugMode.None;

            this.ExcuteMode = ConductMode.Stop;

            this.ExcuteResult = this.ICE.Stop();

            this.RaiseOnExecused();
        }
        #endregion
        #region Event
        /// <summary>
        /// 當指令執行時
        /// </summary>
        public System.Action<ExecuseResult> OnExecused { get; set; }

        public System.Action<DebugMode> RaiseModeChage { get; set; }

        void Device_StatusChanged(IDevice sender, USBClassLibrary.DeviceStatus condition)
        {
            // Offline is checked first, so an offline event can never trigger the re-run below.
            if (condition == USBClassLibrary.DeviceStatus.Disconnect)
            {
                this.Mode = DebugMode.None;
            }

            // In FreeRun, a break on the target is answered by running again at once, so breaks do
            // not stop a free run. Only Pause or Stop, which changes the mode, ends it.
            if (this.Mode == DebugMode.FreeRun && condition == USBClassLibrary.DeviceStatus.Pause)
            {
                var excuseResult = this.ICE.Run();

                if (excuseResult.Success == false)
                {
                    MessageService.ShowDialog(excuseResult.Messages, MessageBoxButton.OK, MessageBoxImage.Error, Application.Current.MainWindow);
                }
            }
        }
        #endregion
        #region Initialize
        public void Initialize()
        {
            this.ICE.Initialize();
        }

        NYICEImplement ICE { get; }

        public bool IsClosed
        {
            get
            {
                // Reports closed whenever the emulator is not busy. While a program is running,
                // this is false.
                return !this.ICE.IsBusy;
            }
        }

        public System.Action<RegisterColleciton> OnRegisterTableChange { get; set; }

        /// <summary>
        /// Keyed by chip family. NYOCEAN shares the NY5 register layout.
        /// </summary>
        static Dictionary<ChipFamily, RegisterColleciton> RegTableColleciton { get; } = new Dictionary<ChipFamily, RegisterColleciton>()
        {
            { ChipFamily.NY4SE       , new NY4_RegisterColleciton() },  
            { ChipFamily.NYOCEAN     , new NY5_RegisterColleciton() },  
            { ChipFamily.NY5         , new NY5_RegisterColleciton() },  
            { ChipFamily.NY6         , new NY6_RegisterColleciton() },  
            { ChipFamily.VALRATRA   , new VALRATRA_RegisterColleciton() },
            { ChipFamily.NY9T, new NY9T_RegisterColleciton() },
        };

        #endregion
    }
}
