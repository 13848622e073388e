/*
 * Drives the NX programmer through ICEManImplement for the IDebugger interface. Run, FreeRun,
 * Pause, Reset and Stop each record a ConductMode, call the device, keep its result and report
 * both through OnExecused; the step commands only record the mode. Mode tracks the session (None,
 * FreeRun or Debug) and gates the Can* flags. StatusChanged drops Mode to None on disconnect and
 * refreshes watches and registers when a Debug session pauses.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Quaneno.Core;
using Quaneno.QCode.Compiler;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf.Service.Device;
using Quaneno.USBClassLibrary;

namespace Quaneno.QCode.Wpf.Service.Debug
{
    /// <summary>
    /// Debugger for the NX programmer, which runs the program under debug control: run, pause,
    /// single steps and watches. As for the emulator, each Can* flag requires the global IceState
    /// to allow the action, the device to be present and this device to be the selected target.
    /// </summary>
    class Debugger_NXProgrammer : IDebugger
    {
        public Debugger_NXProgrammer(ICEManImplement device)
        {
            this.ICE = device;
            // A program that stops (breakpoint, step or pause) gets its watches refreshed.
            this.ICE.Device.StatusChanged += Device_StatusChanged;
        }

        ICEManImplement ICE { get; }

        /// <summary>
        /// Compares the global target with this device's type, so when several debuggers have a
        /// device attached, only the selected one reports ready.
        /// </summary>
        bool Ready => this.ICE.Device.DeviceExist && global::Quaneno.QCode.DeviceService.Target == this.ICE.DeviceType;

        static IEmulationState State => global::Quaneno.QCode.DeviceService.IceState;

        public IBuildingResult BuildingResult { get; set; }

        public bool CanDownload => State.CanDownload && Ready;

        public bool CanDownloadSPI => State.CanDownload && Ready;

        public bool CanFreeRun => State.CanRun && Ready;

        public bool CanRun => State.CanRun && Ready;

        /// <summary>
        /// Reset and Stop need a session already started (Mode not None), whereas Run, FreeRun and
        /// Pause do not.
        /// </summary>
        public bool CanReset => State.CanReset && Ready && this.Mode != DebugMode.None;

        public bool CanPause => State.CanPause && Ready;

        public bool CanStop => State.CanStop && Ready && this.Mode != DebugMode.None;

        /// <summary>
        /// Stepping is offered only in Debug mode, so after FreeRun the step commands stay
        /// disabled.
        /// </summary>
        public bool CanStep => State.CanStep && Ready && this.Mode == DebugMode.Debug;

        public bool CanStepOver => State.CanStepOver && Ready && this.Mode == DebugMode.Debug;

        public bool CanStepOut => State.CanStepOut && Ready && this.Mode == DebugMode.Debug;

        public bool CanToggleBreakpoint => true;

        DebugMode _Mode;
        public DebugMode Mode
        {
            get { return _Mode; }
            private set
            {
                // Raises RaiseModeChage only on an actual change, so setting the same mode again
                // is silent.
                if (_Mode != value)
                {
                    _Mode = value;
                    RaiseModeChage?.Invoke(value);
                }
            }
        }

        public IDevice Device => this.ICE.Device;

        RegisterColleciton _RegTable;
        public RegisterColleciton RegTable
        {
            get { return _RegTable; }
            set
            {
                // OnRegisterTableChange fires here only for a different table.
                // Device_StatusChanged invokes it directly, because reinitialising the same table
                // is not a change.
                if (_RegTable != value)
                {
                    _RegTable = value;
                    OnRegisterTableChange?.Invoke(value);
                }
            }
        }

        public List<WatchItem> Watches { get; set; }

        public bool IsClosed => this.Mode == DebugMode.None && !this.ICE.IsBusy;

        public System.Action<ExecuseResult> OnExecused { get; set; }

        public System.Action<DebugMode> RaiseModeChage { get; set; }

        public System.Action<RegisterColleciton> OnRegisterTableChange { get; set; }

        private ConductMode ExcuteMode { get; set; }

        private IDeviceResult ExcuteResult { get; set; }

        /// <summary>
        /// Reads ExcuteMode and ExcuteResult, so each caller must store both before calling it.
        /// </summary>
        private void RaiseOnExecused()
        {
            this.OnExecused?.Invoke(new ExecuseResult(this.ExcuteResult, this.ExcuteMode));
        }

        /// <summary>
        /// Asks the programmer for the value of a watch; the item keeps what it answers.
        /// </summary>
        public void AddWatch(WatchItem item)
        {
            // The expression is preferred, and the name is used only when it is null;
            // Device_StatusChanged matches refreshed values by the same key.
            item.Info = this.ICE.AddToWatch(item.Expression ?? item.Name);
        }

        /// <summary>
        /// The programmer keeps no list of its own, so a removed watch is simply no longer asked
        /// for.
        /// </summary>
        public void RemoveWatch(WatchItem item)
        {
        }

        public void Close()
        {
            this.Stop();
        }

        public bool Download(IProject project)
        {
            var options = new Service.DownloadOptions() { FilePath = project.FileName };
            if (global::Quaneno.QCode.DeviceService.Download(project, this.ICE, options))
            {
                // The register table is chosen only after a successful download: the NX1 family
                // gets the NX1 table and every other family the NX1EF one. Mode is left unchanged.
                this.RegTable = project.CurrentChip.Family == ChipFamily.NX1 ? (RegisterColleciton)new NX1_RegisterColleciton() : new NX1EF_RegisterColleciton();
                MessageService.Show("M0042", this.Device.DeviceName);
                return true;
            }
            return false;
        }

        public bool DownloadSPI(IProject project)
        {
            var options = new Service.DownloadOptions() { FilePath = project.FileName };
            // The global hash is zeroed before the attempt, so it stays 0 even when the SPI
            // download fails.
            global::Quaneno.QCode.DeviceService.HashCode = 0;
            if (this.ICE.DownloadSPI(options.SPIPath, SPIFlashActionType.SPI_Data))
            {
                MessageService.Show("M0049");
                return true;
            }
            return false;
        }

        /// <summary>
        /// Runs the program without debug control; breaks are not reported.
        /// </summary>
        public bool FreeRun()
        {
            return Execute(ConductMode.Run, DebugMode.FreeRun);
        }

        /// <summary>
        /// Runs the program under debug control, so it stops at breakpoints.
        /// </summary>
        public bool Run()
        {
            return Execute(ConductMode.Run, DebugMode.Debug);
        }

        /// <summary>
        /// Run and FreeRun send the same ICE.Run; only the DebugMode stored on success differs, and
        /// that decides whether later pauses refresh watches. OnExecused fires before Mode changes,
        /// so its handlers still see the old mode.
        /// </summary>
        bool Execute(ConductMode conduct, DebugMode mode)
        {
            this.ExcuteMode = conduct;
            this.ExcuteResult = this.ICE.Run();
            this.RaiseOnExecused();
            if (this.ExcuteResult.Success)
            {
                this.Mode = mode;
                return true;
            }
            // On failure, Mode stays as it was and the device messages are shown.
            MessageService.ShowDialog(this.ExcuteResult.Messages, MessageBoxButton.OK, MessageBoxImage.Error, Application.Current?.MainWindow);
            return false;
        }

        public void Pause()
        {
            // Pause leaves Mode unchanged and shows no error; its outcome reaches callers only
            // through OnExecused.
            this.ExcuteMode = ConductMode.Pause;
            this.ExcuteResult = this.ICE.Pause();
            this.RaiseOnExecused();
        }

        public void Reset()
        {
            this.ExcuteMode = ConductMode.Reset;
            this.ExcuteResult = this.ICE.Reset();
            this.RaiseOnExecused();
            if (!this.ExcuteResult.Success)
            {
                MessageService.ShowDialog(this.ExcuteResult.Messages, MessageBoxButton.OK, MessageBoxImage.Error, Application.Current?.MainWindow);
            }
        }

        public void Stop()
        {
            // Mode is cleared before the device is told to stop, so RaiseModeChage fires first,
            // and the session ends even if ICE.Stop fails.
            this.Mode = DebugMode.None;
            this.ExcuteMode = ConductMode.Stop;
            this.ExcuteResult = this.ICE.Stop();
            this.RaiseOnExecused();
        }

        public void Step()
        {
            // No result is stored or reported for a step, so ExcuteResult still holds the previous
            // command's result.
            this.ExcuteMode = ConductMode.Step;
            this.ICE.Step();
        }

        public void StepOver()
        {
            this.ExcuteMode = ConductMode.Step;
            this.ICE.StepOver();
        }

        public void StepOut()
        {
            this.ExcuteMode = ConductMode.Step;
            this.ICE.StepOut();
        }

        public void Initialize()
        {
            this.ICE.Initialize();
        }

        /// <summary>
        /// When the program stops in a debug session, the watches and registers show its state.
        /// </summary>
        void Device_StatusChanged(IDevice sender, USBClassLibrary.DeviceStatus condition)
        {
            if (condition == USBClassLibrary.DeviceStatus.Disconnect)
            {
                // Clears the session without calling Stop, so a disconnect raises no OnExecused.
                this.Mode = DebugMode.None;
                return;
            }
            // A pause during FreeRun, or any other status, changes nothing here.
            if (condition != USBClassLibrary.DeviceStatus.Pause || this.Mode != DebugMode.Debug)
            {
                return;
            }
            var infos = this.ICE.UpdateWatchList();
            if (infos != null && this.Watches != null)
            {
                foreach (var item in this.Watches)
                {
                    // The first refreshed value with the same key wins. A watch with no match
                    // keeps its previous Info instead of being cleared.
                    item.Info = infos.FirstOrDefault(o => o.Name == (item.Expression ?? item.Name)) ?? item.Info;
                }
            }
            this.RegTable?.Initialize(this.ICE);
            // Fires even when RegTable is still null, as it is before any successful download.
            OnRegisterTableChange?.Invoke(this.RegTable);
        }
    }
}
