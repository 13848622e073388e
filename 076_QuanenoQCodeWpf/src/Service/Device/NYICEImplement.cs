/*
 * Wraps an in-circuit emulator device for the debugger. It stores the device, an IEmulator view of
 * the same object, and a Debugger_EmulatrorB built around itself, then maps download, run, pause,
 * reset and step requests onto the emulator. Longer operations raise the inherited IsBusy flag,
 * which Debugger_EmulatrorB reads back as IsClosed. Both download paths reset the target before
 * and after writing. A program download starts the target when AutoRun is set.
 */
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.Service.Debug;
using Quaneno.USBClassLibrary;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Quaneno.QCode.Wpf.Service.Device
{
    /// <summary>
    /// 核心板實作
    /// </summary>
    class NYICEImplement : AbsDebugDevice, IDebugDevice, ISolsaTiaice
    {
        public NYICEImplement(IDevice device , DeviceTypes type)
        {
            this.Device = device;

            // Null when the device is not an IEmulator; the run, pause, reset, step and SPI
            // methods all go through this, so they need an emulator-capable device.
            this.Emulator = device as IEmulator;

            this.DeviceType = type;

            // Must stay after Device is assigned: the debugger's constructor subscribes to
            // Device.StatusChanged through this object.
            this.Debugger = new Debugger_EmulatrorB(this);
        }

        public IDevice Device { get; }

        public DeviceTypes DeviceType { get; }

        private IEmulator Emulator { get; }

        public IDebugger Debugger { get; protected set;  }

        public IDeviceResult Download(DownloadOptions options)
        {
            try
            {
                base.IsBusy = true;

                this.Reset();

                // Device must implement IDownloadabledDevice; nothing here catches a failed cast
                // or a thrown exception, but the finally block still clears IsBusy.
                var excuseResult = (this.Device as IDownloadabledDevice).Download(options.BinPath, Application.Current.MainWindow);

                Reset();

                // A null result is returned as a failed one carrying message 41, which the caller
                // shows, so the caller never reads Success on null.
                if (excuseResult == null)
                {
                    return new Quaneno.USBClassLibrary.DeviceResult(Quaneno.USBClassLibrary.MessageCode.FAIL, DeviceType.ToString(), MessageService.GetMessage(41));
                }

                // Call Run
                if (excuseResult.Success == true && options.AutoRun == true)
                {
                    // Waits 100 ms after the second reset before starting. The Run result replaces
                    // the download result, so a target that fails to start is reported as a failed
                    // download.
                    System.Threading.Thread.Sleep(100);
                    excuseResult = this.Run();
                }

                return excuseResult;

            }
            finally
            {
                base.IsBusy = false;
            }

        }

        public bool DownloadSpiFlash(DownloadOptions options)
        {
            try
            {
                // 先做軟體Reset
                this.Emulator.Reset();

                var excuseResult = (this.Emulator as IDownloadabledDevice).Download(options.SPIPath, Application.Current.MainWindow);

                // 再做軟體Reset
                this.Emulator.Reset();

                if (excuseResult == null)
                {
                    MessageService.Show("M0041");
                    return false;
                }

                if (excuseResult.Success == false)
                {
                    MessageService.ShowDialog(excuseResult.Messages, MessageBoxButton.OK, MessageBoxImage.Error, Application.Current.MainWindow);
                    return false;
                }

                return true;

            }
            catch
            {
                MessageService.Show("M0047");
                return false;
                
            }
            
        }

        /// <summary>
        /// Leaves IsBusy set, as Run does on success, so the debugger's IsClosed reads false while
        /// the target is running or paused.
        /// </summary>
        public IDeviceResult Pause()
        {
            base.IsBusy = true;
            var result = this.Emulator.Pause();
            return result;
        }

        public IDeviceResult Reset()
        {
            base.IsBusy = true;
            var excuseResult = this.Emulator.Reset();
            base.IsBusy = false;
            return excuseResult;
        }

        public IDeviceResult Run()
        {
            base.IsBusy = true;

            var excuseResult = this.Emulator.Run();

            if (excuseResult.Success == false)
            {
                base.IsBusy = false;
            }

            return excuseResult;
        }
        
        public bool Step()
        {
            var result = this.Emulator.SingleStep();
            return result;
        }

        public bool StepOver()
        {
            return this.Emulator.StepOver();
        }

        public bool StepOut()
        {
            return this.Emulator.StepOut();
        }

        /// <summary>
        /// Stop and Reset make the same emulator call; Debugger_EmulatrorB uses this for both its
        /// Reset and Stop commands.
        /// </summary>
        public IDeviceResult Stop()
        {
            return this.Reset();
        }

        public bool SupportFamily(ChipFamily family)
        {
            return SupportList.Contains(family);
        }

        /// <summary>
        /// Shared by every instance. Compared with the Romter's list, it also includes NYOCEAN and
        /// NY9T.
        /// </summary>
        static IList<ChipFamily> SupportList { get; } = new List<ChipFamily>()
        {
             ChipFamily.NY4SE , ChipFamily.NY5 ,ChipFamily.NYOCEAN ,ChipFamily.NY6  ,ChipFamily.VALRATRA, ChipFamily.NY9T,
        };
    }
}
