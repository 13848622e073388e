/*
 * Keeps one debugger per device type, tracks which devices are attached and which one is the
 * target, and turns the target's USB status reports into one shared emulation-state singleton.
 * Initialize must run first: it fills Devices, subscribes to each device's StatusChanged and
 * computes the attached list and target. A status report from any device refreshes the attached
 * list on connect or disconnect, but only the target's reports, or internal null-sender calls,
 * move CurrentIceState, which raises DeviceStatusChanged. HashCode remembers the last successfully
 * downloaded project, and Lock and Release wrap one process-wide programmer lock.
 */
using Quaneno.Bin.Core;
using Quaneno.USBClassLibrary;
using Quaneno.Web.Plugin;
using System;
using System.Collections.Generic;
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Wpf;
using Quaneno.QCode.Wpf.Service;
using Quaneno.QCode.Wpf.Service.Debug;
using Quaneno.QCode.Wpf.Service.Device;

namespace Quaneno.QCode
{
    internal static class DeviceService
    {
        /// <summary>
        /// One named lock shared by Lock and Release; IsLock records whether this process currently
        /// holds it.
        /// </summary>
        private static NX_ProgrammerLock Locker { get; } = new NX_ProgrammerLock("Q-Code");
        /// <summary>
        /// Stays -1 until the first status that clears it; only a successful Download sets it to a
        /// project's hash, while disconnect, hardware reset or any unlisted status set it to 0.
        /// </summary>
        public static int HashCode { get; set; } = -1;

        public static bool IsLock { get; private set; } = false;

        /// <summary>
        /// Filled by Initialize with three entries; other members index it directly and throw
        /// KeyNotFoundException for a type never added.
        /// </summary>
        private static Dictionary<DeviceTypes, IDebugger> Devices { get; } = new Dictionary<DeviceTypes, IDebugger>();
        /// <summary>
        /// Rebuilt from scratch on each connect or disconnect, in Devices enumeration order; its
        /// first entry is the fallback target.
        /// </summary>
        private static List<DeviceTypes> ConnectedDevices { get; } = new List<DeviceTypes>();
        private static DeviceTypes _Target = DeviceTypes.None;
        /// <summary>
        /// This initializer runs after Devices is created but while it is still empty, so the
        /// InitialState.Instance getter finds no current debugger and initializes none.
        /// </summary>
        private static EmulationState _currentIceState = InitialState.Instance;
        
        /// <summary>
        /// Raised with (previous, new) status only when the state object changes, so two states
        /// reporting the same status still raise it.
        /// </summary>
        public static event System.Action<DeviceStatus, DeviceStatus> DeviceStatusChanged;
        public static event System.Action<object> DeviceConnectChanged;
        /// <summary>
        /// Reports from a device that is not the target only refresh the attached list; for
        /// example, with Ice as target, a Run report from Ice2 leaves the state unchanged.
        /// </summary>
        private static void OnDeviceStatusChanged(IDevice sender, USBClassLibrary.DeviceStatus condition)
        {
            if (condition == USBClassLibrary.DeviceStatus.Connected || condition == USBClassLibrary.DeviceStatus.Disconnect)
            {
                OnDeviceConnectChanged();
            }
            // A null sender marks an internal call, which always passes through.
            if (sender != null && sender != CurrentDebugger?.Device)
            {
                return;
            }
            switch (condition)
            {
                case USBClassLibrary.DeviceStatus.Download:
                    CurrentIceState = DownloadingState.Instance;
                    break;
                case USBClassLibrary.DeviceStatus.Pause:
                    CurrentIceState = PausedState.Instance;
                    break;
                case USBClassLibrary.DeviceStatus.Reset:
                    CurrentIceState = DeviceResetState.Instance;
                    break;
                case USBClassLibrary.DeviceStatus.Connected:
                    CurrentIceState = DeviceConnectedState.Instance;
                    break;
                // Behaves like Connected but also clears the download hash, since the device's
                // program memory may no longer match.
                case USBClassLibrary.DeviceStatus.HardwareReset:
                    CurrentIceState = DeviceConnectedState.Instance;
                    HashCode = 0;
                    break;
                case USBClassLibrary.DeviceStatus.Disconnect:
                    CurrentIceState = InitialState.Instance;

                    HashCode = 0;
                    break;
                case USBClassLibrary.DeviceStatus.Run:
                    CurrentIceState = RuningState.Instance;
                    break;
                case USBClassLibrary.DeviceStatus.Sleep:
                    CurrentIceState = SleepingState.Instance;
                    break;
                // Any status not listed, including Unknow, falls back to the initial state and
                // clears the download hash.
                default:
                    CurrentIceState = InitialState.Instance;
                    HashCode = 0;
                    break;
            }
        }
        /// <summary>
        /// Pairs with ConnectStatusChange; each += adds a separate subscription, so subscribing
        /// twice runs the handler twice per report.
        /// </summary>
        public static void DisconnectStatusChange(DeviceTypes device)
        {
            Devices[device].Device.StatusChanged -= OnDeviceStatusChanged;
        }

        /// <summary>
        /// Initialize already subscribes every device, so this is only balanced after a matching
        /// DisconnectStatusChange.
        /// </summary>
        public static void ConnectStatusChange(DeviceTypes device)
        {
            Devices[device].Device.StatusChanged += OnDeviceStatusChanged;
        }

        /// <summary>
        /// Answers from the list built at the last refresh, not from a live query of the hardware.
        /// </summary>
        public static bool Connected(DeviceTypes device)
        {
            return ConnectedDevices.Contains(device);
        }

        private static void OnDeviceConnectChanged()
        {
            ConnectedDevices.Clear();
            foreach (KeyValuePair<DeviceTypes, IDebugger> item in Devices)
            {
                if (item.Value.Device.DeviceExist)
                {
                    ConnectedDevices.Add(item.Key);
                }
            }
            // Keeps the target if it is still attached, otherwise switches to the first attached
            // device; for example, with Ice targeted but only NXProgrammer attached, Target
            // becomes NXProgrammer.
            if (ConnectedDevices.Count > 0)
            {
                if (!ConnectedDevices.Contains(Target))
                {
                    Target = ConnectedDevices[0];
                }
            }
            else
            {
                // With nothing connected, a synthetic Disconnect drops the state back to initial.
                OnDeviceStatusChanged(null, USBClassLibrary.DeviceStatus.Disconnect);
            }
            // Subscribers receive the ConnectedDevices list object itself, which is cleared and
            // refilled on the next refresh.
            DeviceConnectChanged?.Invoke(ConnectedDevices);
        }

        public static event Action<DeviceTypes> OnTargetChange;

        public static DeviceTypes Target
        {
            get => _Target;
			set
			{
				// Assigning an unattached type stores it without raising events or replaying
				// status.
				if (_Target != value)
				{
					_Target = value;
					if (ConnectedDevices.Contains(value))
					{
                        // Replays the new target's current status so the shared state reflects
                        // that device instead of the previous one.
                        OnDeviceStatusChanged(Devices[value].Device, Devices[value].Device.Status);
                        OnTargetChange?.Invoke(value);
						// Makes WPF re-evaluate command CanExecute so buttons follow the new
						// state.
						System.Windows.Input.CommandManager.InvalidateRequerySuggested();
					}
				}
			}
		}

		public static IDebugger CurrentDebugger
		{
			get
			{
				// Null before Initialize or while Target is None.
				if (!Devices.ContainsKey(Target))
				{
					return null;
				}
				return Devices[Target];
			}
		}

		public static IEmulationState IceState => CurrentIceState;

		private static EmulationState CurrentIceState
		{
			get
			{
				return _currentIceState;
			}
			set
			{
				// States are singletons, so a reference comparison suffices; note that reading
				// InitialState.Instance on the right-hand side already initializes the debugger
				// even when nothing changes.
				if (_currentIceState != value)
				{
					DeviceStatus preStatus = _currentIceState.Status;
					_currentIceState = value;
					DeviceStatusChanged?.Invoke(preStatus, value.Status);
				}
			}
		}

		public static bool Download(IProject project, ISolsaTiaice device,DownloadOptions options)
        {
            try
            {
                // The device is refused before any transfer if it does not support the project's
                // chip family.
                if (!device.SupportFamily(project.CurrentChip.Family))
                {
                    MessageService.Show(106);
                    return false;

                }
                var result = device.Download(options);
                if (!result.Success)
                {
                    MessageService.ShowDialog(result.Messages, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Error, System.Windows.Application.Current.MainWindow);
                    return false;
                }
                // The hash is stored only after a successful transfer; every failure path returns
                // false and leaves the previous hash unchanged.
                HashCode = project.HashCode;
                return true;
            }
            catch (Exception)
            {
                MessageService.Show(47);
				return false;
            }
        }

        /// <summary>
        /// Creates all three debuggers, subscribes their status events, then computes the attached
        /// list so a target is chosen before any command runs.
        /// </summary>
        public static void Initialize()
        {
            Devices[DeviceTypes.Ice] = new Debugger_EmulatrorB(new NYICEImplement(new ICEDevice(true) ,DeviceTypes.Ice));
            Devices[DeviceTypes.Ice].Device.StatusChanged += OnDeviceStatusChanged;

            Devices[DeviceTypes.Ice2] = new Debugger_EmulatrorB(new NYICEImplement(new ICEDevice2(true), DeviceTypes.Ice2));
            Devices[DeviceTypes.Ice2].Device.StatusChanged += OnDeviceStatusChanged;
            
            Devices[DeviceTypes.NXProgrammer] = new Debugger_NXProgrammer(new ICEManImplement(new NxProgrammer(new WritingTimeAction(),true) ,DeviceTypes.NXProgrammer));
            Devices[DeviceTypes.NXProgrammer].Device.StatusChanged += OnDeviceStatusChanged;

            OnDeviceConnectChanged();
        }

        public static IDeviceResult Lock()
		{
            // Idempotent: when already held, reports success without calling TryLock again.
            if (IsLock)
            {
                return new DeviceResult(Quaneno.USBClassLibrary.MessageCode.SUCCESS, ICEMan.DEVICE_NAME, true);
            }
            var r = Locker.TryLock();
            IsLock = r.Success;
            if (!r.Success)
            {
                // The lock's own failure message is passed back to the caller.
                return new DeviceResult(Quaneno.USBClassLibrary.MessageCode.DeviceOccupied, ICEMan.DEVICE_NAME, r.Message);
            }
            return new DeviceResult(Quaneno.USBClassLibrary.MessageCode.SUCCESS, ICEMan.DEVICE_NAME, true);
        }

        public static void Release()
        {
            if (IsLock)
            {
				Locker.Release();
                IsLock = false;
            }
        }



        /// <summary>
        /// Closes only the NXProgrammer debugger, and throws if Initialize has not run.
        /// </summary>
        public static void Dispose()
        {
            Devices[DeviceTypes.NXProgrammer].Close();
        }
    }
}
