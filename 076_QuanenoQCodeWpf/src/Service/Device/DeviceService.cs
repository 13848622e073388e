/*
 * Wraps a programmer/emulator device behind the debugger interfaces. Each debug operation forwards
 * to the NxProgrammer view of the device, sets IsBusy for the length of the call and clears it in
 * a finally block. Download and DownloadSPI first take the shared lock from DeviceService.Lock.
 * Download keeps the lock after a successful call, so the session holds the device until Stop, a
 * failed download, an exception, or a device status change to its default value releases it.
 * DownloadSPI releases the lock when its write ends. Device messages are shown on the UI thread in
 * a dialog that the user can silence for the day.
 */
using Quaneno.Core;
using Quaneno.QCode.Core;
using Quaneno.QCode.Wpf.Editor;
using Quaneno.QCode.Wpf.Model;
using Quaneno.QCode.Wpf.Utils;
using Quaneno.QCode.Wpf.ViewModel.Message;
using Quaneno.USBClassLibrary;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;


namespace Quaneno.QCode.Wpf.Service.Device
{
    /// <summary>
    /// Debug device for the chip families in SupportList. It adds the busy flag and lock handling
    /// around every NxProgrammer call.
    /// </summary>
    class ICEManImplement : AbsDebugDevice, IDebugDevice, IGDBMathod, ISolsaTiaice
    {
        public ICEManImplement(IDevice device, DeviceTypes type)
        {
            Device = device;
            // The device must be an NxProgrammer. Otherwise Emulator is null and every forwarded
            // call throws a NullReferenceException.
            Emulator = device as NxProgrammer;
            Device.StatusChanged += (sender, e) =>
            {
                // When the status becomes the default (zero) DeviceStatus value, the shared device
                // lock is released so that later operations can take it again.
                if (e == default(USBClassLibrary.DeviceStatus))
                    DeviceService.Release();
            };
            DeviceType = type;
            // The handler always returns true. The dialog is shown only while
            // ApplicationSetting.DisableTody is false.
            Device.DeviceMessageEvent += (messageCode, message) =>
            {
                if (!ApplicationSetting.DisableTody)
                {
                    // Invoke runs synchronously, so the device callback waits until the user
                    // closes the dialog on the UI thread.
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        LimitedMessageWindowViewModel vm = new LimitedMessageWindowViewModel() { Text = message };
                        // The "disabled today" choice is stored only when the dialog returns true.
                        // Cancelling leaves the setting unchanged.
                        if (ShowDialogService.ShowDialog<View.Message.LimitedMessageWindow>(vm, true) == true)
                        {
                            ApplicationSetting.DisableTody = vm.DisabledToday;
                        }
                    });
                }
                return true;
            };

        }

        public IDevice Device { get; }

        private static IList<ChipFamily> SupportList { get; } = new List<ChipFamily>
        {
            ChipFamily.NX1,
            ChipFamily.NX1S,
        };

        private NxProgrammer Emulator { get; }

        /// <summary>
        /// Read live from the emulator on each access and not cached here.
        /// </summary>
        public LocationInfo CurrentLocation => Emulator.CurrentLocation;

        public DeviceTypes DeviceType { get; }

        /// <summary>
        /// On success the lock is kept for the debug session that follows, and Stop later releases
        /// it. It is released here only when the download fails or throws.
        /// </summary>
        public IDeviceResult Download(DownloadOptions options)
        {
            IDeviceResult _result = DeviceService.Lock();
            if (_result.Success)
            {
                try
                {
                    IsBusy = true;
                    // A packed binary is used when PackBinPath exists on disk. Otherwise the plain
                    // BinPath is used.
                    string _file = File.Exists(options.PackBinPath) ? options.PackBinPath : options.BinPath;
                    _result = Emulator.Download(options.dbgPath, _file, Application.Current.MainWindow);
                    if (!_result.Success) DeviceService.Release();
                    return _result;
                }
                catch
                {
                    DeviceService.Release();
                    // After an exception the lock is released and the exception is passed on to
                    // the caller.
                    throw;
                }
                finally
                {
                    IsBusy = false;
                }

            }
            // When the lock is refused, the lock result is returned unchanged and nothing is
            // downloaded.
            return _result;
        }

        /// <summary>
        /// Reports the outcome as a bool and shows its own error dialogs. The lock is held only for
        /// the duration of this write.
        /// </summary>
        public bool DownloadSPI(string bin, SPIFlashActionType action)
        {
            IDeviceResult _result = DeviceService.Lock();
            if (_result.Success)
            {
                try
                {
                    IsBusy = true;
                    _result = Emulator.Execute(action, bin, Application.Current.MainWindow);
                    if (!_result.Success)
                    {
                        // Only AccessDenied offers Abort/Retry/Ignore. Ignore returns true even
                        // though the write failed. Retry calls this method again with the same
                        // arguments. Any other dialog result falls through to the plain error
                        // message below.
                        if (_result.ErrorCode == USBClassLibrary.MessageCode.AccessDenied)
                        {
                            var msg = MessageService.ShowExDialog(_result.Messages, System.Windows.Forms.MessageBoxButtons.AbortRetryIgnore, System.Windows.Forms.MessageBoxIcon.Error);
                            if (msg == System.Windows.Forms.DialogResult.Abort) return false;
                            else if (msg == System.Windows.Forms.DialogResult.Ignore) return true;
                            else if (msg == System.Windows.Forms.DialogResult.Retry) return DownloadSPI(bin, action);
                        }
                        MessageService.ShowDialog(_result.Messages, MessageBoxButton.OK, MessageBoxImage.Hand, Application.Current.MainWindow);
                        return false;
                    }
                    return true;
                }
                finally
                {
                    // Runs on every exit after the lock was taken, including the early returns
                    // from the access-denied dialog.
                    DeviceService.Release();
                    IsBusy = false;
                }
            }
            else
            {
                // The lock could not be taken, so the lock result's messages are shown and false
                // is returned.
                MessageService.ShowDialog(_result.Messages, MessageBoxButton.OK, MessageBoxImage.Hand, Application.Current.MainWindow);
                return false;
            }
        }

        public IDeviceResult Pause()
        {
            try
            {
                IsBusy = true;
                return Emulator.Pause();
            }
            finally
            {
                IsBusy = false;
            }
        }

        public IDeviceResult Reset()
        {
            try
            {
                IsBusy = true;
                // Status-change handling for the NXProgrammer type is switched off around the
                // reset. The finally block switches it back on, even when Reset throws.
                DeviceService.DisconnectStatusChange(DeviceTypes.NXProgrammer);
                return Emulator.Reset();
            }
            finally
            {
                IsBusy = false;
                DeviceService.ConnectStatusChange(DeviceTypes.NXProgrammer);
            }
        }

        public IDeviceResult Run()
        {
            try
            {
                IsBusy = true;
                return Emulator.Run();
            }
            finally
            {
                IsBusy = false;
            }
           
        }

        public bool Step()
        {
            try
            {
                IsBusy = true;
                // The sleep-time reset runs only after a successful Next. A failed step returns
                // false without it.
                if (Emulator.Next().Success)
                {
                    Emulator.Reset_sleep_time_init();
                    return true;
                }
                return false;
            }
            finally
            {
                IsBusy = false;
            }
        }

        public bool StepOver()
        {
            try
            {
                IsBusy = true;
                return Emulator.StepOver();
            }
            finally
            {
                IsBusy = false;
            }           
        }

        public bool StepOut()
        {
            try
            {
                IsBusy = true;
                return Emulator.StepOut();
            }
            finally
            {
                IsBusy = false;
            }
        }

        public IDeviceResult Stop()
        {
            try
            {
                IsBusy = true;
                IDeviceResult _result = Emulator.Stop();
                // Releases the lock held since Download, whatever Stop's result reports.
                DeviceService.Release();
                return _result;
            }
            finally
            {
                IsBusy = false;
            }
        }

        public BreakPointInfo AddBreakpoint(string symbol)
        {
            try
            {
                IsBusy = true;
                return Emulator.AddBreakPoint(symbol);
            }
            finally
            {
                IsBusy = false;
            }
        }

        public BreakPointInfo AddBreakpoint(string file, int line)
        {
            try
            {
                IsBusy = true;
                return Emulator.AddBreakPoint(file, line);
            }
            finally
            {
                IsBusy = false;
            }
        }

        public BreakPointInfo InsertTempBreakpoint(string symbol)
        {
            try
            {
                IsBusy = true;
                return Emulator.InsertTempBreakpoint(symbol);
            }
            finally
            {
                IsBusy = false;
            }
        }

        public bool RemoveBreakpointAt(int num)
        {
            try
            {
                IsBusy = true;
                return Emulator.RemoveBreakPointAt(num);
            }
            finally
            {
                IsBusy = false;
            }
        }

        public bool EnabledBreakpoint(BreakPointInfo breakpoint, bool enabled)
        {
            try
            {
                IsBusy = true;
                // A null breakpoint returns false. The emulator is called only when the requested
                // state differs from the current one, and true is returned without checking that
                // call's outcome.
                if (breakpoint == null) return false;
                if (breakpoint.Enabled != enabled) Emulator.BreakPointIsEnabled(breakpoint, enabled);
                return true;
            }
            finally
            {
                IsBusy = false;
            }
        }

        public WatchInfo AddToWatch(string symbol)
        {
            try
            {
                WatchInfo _info = Emulator.AddWatch(symbol);
                if (_info != null)
                {
                    // Children are fetched only when the watch reports children and GetChildList
                    // succeeds. In that case ChildList is replaced with a fresh copy of them.
                    if (_info.ChildNum > 0 && Emulator.GetChildList(_info.Name, out List<WatchChildInfo> _child_info))
                    {
                        _info.ChildList = new List<WatchChildInfo>();
                        foreach (var item in _child_info)
                            _info.ChildList.Add(item);
                    }
                    return _info;
                }
                return _info;
            }
            finally
            {
                IsBusy = false;
            }
        }

        public IList<WatchInfo> UpdateWatchList()
        {
            try
            {
                IsBusy = true;
                // Returns null both when the emulator reports failure and when the call throws.
                return Emulator.UpdateWatchList(out IList<WatchInfo> result) ? result : null;
            }
            catch
            {
                return null;
            }
            finally
            {
                IsBusy = false;
            }

        }

        /// <summary>
        /// Fills the register children in place. Memory block i feeds registers[i], and the loop
        /// stops at the shorter of the two lists.
        /// </summary>
        public void GetRegisterOnly(List<RegisterItem> registers, params string[] socs)
        {
            try
            {
                IsBusy = true;
                if (Emulator.GetRegisterOnly(out Dictionary<string, int> _address, out List<MemoryInfo> _result, socs))
                {
                    for (int i = 0; i < _result.Count && i < registers.Count; i++)
                    {
                        MemoryInfo _memoryInfo = _result[i];
                        // Each child's Address is a byte offset into the block, and four bytes are
                        // read from it as an Int32. With a 16-byte block, Address 12 reads bytes
                        // 12–15 because 12+4 = 16 ≤ 16. Address 13 gives 17 > 16, so that child
                        // gets 0.
                        foreach (var item in registers[i].Children)
                            item.Value = (item.Address + 4) <= _memoryInfo.Contents.Length
                                ? BitConverter.ToInt32(_memoryInfo.Contents, item.Address) : 0;
                    }
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        public bool SupportFamily(ChipFamily family) => SupportList.Contains(family);
    }

    /// <summary>
    /// Base class holding the busy flag that the device wrappers set around each call. Initialize
    /// clears the flag.
    /// </summary>
    abstract class AbsDebugDevice
    {
        public bool IsBusy { get; protected set; }
        public void Initialize() => IsBusy = false;
    }
}
