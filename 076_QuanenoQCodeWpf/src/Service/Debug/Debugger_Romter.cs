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
    /// Debugger view of the programmer. Only download and SPI download can ever be enabled. Every
    /// run, pause, reset, step and stop flag is always false, and those methods throw.
    /// </summary>
    class Debugger_Romter : IDebugger
    {
        #region Ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="Debugger_Romter"/> class.
        /// </summary>
        /// <param name="device">The device.</param>
        public Debugger_Romter(NYRomterImplement device)
        {
            this.Romter = device;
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
                // Download requires the global IceState to allow it, this programmer to be the
                // selected target, and the USB device to be present.
                return global::Quaneno.QCode.DeviceService.IceState.CanDownload && global::Quaneno.QCode.DeviceService.Target == this.Romter.DeviceType && this.Romter.Device.DeviceExist;
            }
        }

        public bool CanDownloadSPI
        {
            get
            {
                return global::Quaneno.QCode.DeviceService.IceState.CanDownload && global::Quaneno.QCode.DeviceService.Target == this.Romter.DeviceType && this.Romter.Device.DeviceExist;
            }
        }
         /// <summary>
        /// Gets a value indicating whether this instance can free run.
        /// </summary>
        public bool CanFreeRun
        {
            get
            {
                // The programmer never executes code, so no execution control is offered.
                return false;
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
                return false;
            }
        }
        /// <summary>
        /// Gets a value indicating whether this instance can Reset.
        /// </summary>
        public bool CanReset
        {
            get
            {
                return false;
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
                return false;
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
                // Mode is always None, matching the disabled run and stop controls.
                return DebugMode.None;
            }
        }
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
                return this.Romter.Device;
            }
        }
        /// <summary>
        /// Gets or sets the reg table.
        /// </summary>
        /// <value>
        /// The reg table.
        /// </value>
        public RegisterColleciton RegTable
        {
            // Plain property: setting it never raises OnRegisterTableChange, and Download never
            // assigns it.
            get;
            set;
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
        }
        /// <summary>
        /// Downloads the specified project.
        /// </summary>
        /// <param name="project">The project.</param>
        /// <returns></returns>
        public bool Download(IProject project)
        {
            var options = new Service.DownloadOptions() { FilePath = project.FileName };

            // A successful download only shows the message naming the device. No register table is
            // loaded.
            if(global::Quaneno.QCode.DeviceService.Download(project , this.Romter, options))
            {
                MessageService.Show("M0042", this.Device.DeviceName);
                return true;
            }
            return false;

        }
        public bool DownloadSPI(IProject project)
        {
            var options = new Service.DownloadOptions() { FilePath = project.FileName };

            // Unlike the emulator, this leaves DeviceService.HashCode untouched before the SPI
            // download.
            if (this.Romter.DownloadSpiFlash(options))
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
            throw new System.NotImplementedException();
        }
        /// <summary>
        /// Pauses this instance.
        /// </summary>
        public void Pause()
        {
            throw new System.NotImplementedException();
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
            throw new System.NotImplementedException();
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
            throw new System.NotImplementedException();
        }
        #endregion
        #region Event
        /// <summary>
        /// 當指令執行時
        /// </summary>
        public System.Action<ExecuseResult> OnExecused { get; set; }

        public System.Action<DebugMode> RaiseModeChage { get; set; }
        #endregion
        #region Initialize
        public void Initialize()
        {
            this.Romter.Initialize();
        }

        internal NYRomterImplement Romter { get; }

        public bool IsClosed
        {
            get
            {
                // Closed whenever the programmer is not busy. Its download paths shown here never
                // set the busy flag.
                return !this.Romter.IsBusy;
            }
        }

        public System.Action<RegisterColleciton> OnRegisterTableChange { get; set; }

        #endregion
    }
}
