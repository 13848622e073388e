/*
 * Keeps one shared controller for five in-circuit emulator device objects, each stored in its own
 * DeviceTypes slot, and routes commands to whichever slot is the current target. The target is
 * chosen at startup from the first attached device and chosen again from the lowercased body name.
 * Every device status event flows through OnIceStatusChanged, which refreshes the connected list
 * and maps the status onto one of six singleton EmulationState objects. Download, Run, Pause,
 * Reset, stepping and breakpoint commands go to the current state, which either forwards them to
 * the target device through protected helpers or answers without touching it. Register and memory
 * queries use a lazily built memory data processor that is rebuilt when the body name changes, and
 * all of this sits in static fields shared by every caller.
 */
namespace Miviria.ValneBex.Device
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Windows.Forms;
    using Miviria.Core;
    using Quaneno.USBClassLibrary;
    using DownloadOptions = Quaneno.QCode.Wpf.Service.DownloadOptions;

    #endregion
    /// <summary>
    /// DeviceService Class. Contains required methods to interface with the ICE devices.
    /// This is a state pattern abstraction for communicating between the IDE and our devices
    /// via the Quaneno.USBClassLibrary.
    /// </summary>
    public static class DeviceService
    {
        /// <summary>
        /// Index of the current target slot in Devices. It holds the enum's default value until the
        /// static constructor assigns TargetDevice, and every forwarding helper reads
        /// Devices[(int)_target].
        /// </summary>
        private static DeviceTypes _target;
        /// <summary>
        /// Five slots indexed by casting a DeviceTypes member to int. The five members used in the
        /// static constructor must therefore map onto indexes 0 to 4.
        /// </summary>
        private static readonly IEmulator[] Devices = new IEmulator[5];
        /// <summary>
        /// The device objects below are created once in the static constructor, and each has
        /// OnIceStatusChanged attached. Status events from all five reach the same handler, which
        /// drops those not from the target after refreshing the connection data.
        /// </summary>
        private static readonly ICEDevice Ice;
        private static readonly ICEDevice2 Ice2;
        private static readonly NY8ICEDevice Ice3;
        private static readonly Ny9UbIceDevice Ny9UbIce;
        private static readonly ICEMan IceMan;

        /// <summary>
        /// Current emulation state. It starts as InitialState and is replaced only in ChangeState,
        /// which also raises DeviceStatusChanged.
        /// </summary>
        private static EmulationState _currentIceState = InitialState.Instance();

        /// <summary>
        /// Last IC operating mode reported through IcStatusChanged. IcStatusChange compares against
        /// it, so a repeated identical mode raises no event.
        /// </summary>
        private static IcStatus _currentIcStatus = IcStatus.Unknown;

        /// <summary>
        /// Body name the memory data processor was last built for. InitializeIceMemoryDataProcessor
        /// compares it case-insensitively with BodyName to decide whether to build a new processor.
        /// </summary>
        private static string _previousBodyName = string.Empty;
        /// <summary>
        /// Lowercased body name. Every Contains check in this class tests lowercase fragments
        /// against it.
        /// </summary>
        private static string _bodyName = string.Empty;
        /// <summary>
        /// Created by InitializeIceMemoryDataProcessor for the current target and body name. It
        /// stays null until the factory first succeeds, and becomes null again whenever a later
        /// factory call returns null.
        /// </summary>
        private static IIceMemoryDataProcessor _iceMemoryDataProcessor;
        /// <summary>
        /// When true, DownloadToIce returns success without touching the device. It is set after a
        /// download without auto-run, and cleared when the target reports a status with no matching
        /// state or through SetDownloadStatus(false).
        /// </summary>
        private static bool _alreadyDownload;
        /// <summary>
        /// Lets CheckCpldVersion query the ICE II CPLD only once per connection. It starts true, is
        /// cleared after a check, and is set again when the target falls back to the initial state.
        /// </summary>
        private static bool _needCheckCpld;
        /// <summary>
        /// Serializes Pause, Run, Reset and the three step commands. Status events use the separate
        /// _lockObject, and Reset holds both because it calls OnIceStatusChanged while holding this
        /// one.
        /// </summary>
        private static readonly object LockObject = new object();
        /// <summary>
        /// Single dialog instance shared by the target setter, DeviceConnectionChanged and
        /// ShowDeviceInfoDialog. Its Ice property is pointed at the requested slot on every
        /// TargetDevice assignment.
        /// </summary>
        private static readonly DeviceInfoDialog
            DeviceInfoDialog = new DeviceInfoDialog();
        /// <summary>
        /// Occurs when device status is changed.
        /// </summary>
        public static event EventHandler<DeviceStatusEventArgs> DeviceStatusChanged;

        /// <summary>
        /// Occurs when ic status is changed.
        /// </summary>
        public static event EventHandler<IcStatusEventArgs> IcStatusChanged;

        /// <summary>
        /// Raised by the BodyName setter on every assignment, with whether the name contains "ny8",
        /// and with a null sender.
        /// </summary>
        public static event EventHandler<IcStatusVisibleEventArgs>
            IcStatusVisibleChanged;

        /// <summary>
        /// Raised at the end of OnDeviceConnectChanged after ConnectedDeviceList is rebuilt, with a
        /// null sender and a fresh EventArgs. Subscribers read ConnectedDevices for the new list.
        /// </summary>
        public static event EventHandler DeviceConnectChanged;

        /// <summary>
        /// Set/Get debugger work status
        /// </summary>
        public static bool IsDebuggerWorking { get; set; }

        /// <summary>
        /// Assigning a name lowercases it and picks the target device from fragments of the name.
        /// It then runs the ICE II CPLD check for ny6 names, tells listeners whether IC status
        /// applies, and rebuilds the memory data processor when the name changed. A null value
        /// throws NullReferenceException at ToLower.
        /// </summary>
        public static string BodyName
        {
            get
            {
                return _bodyName;
            }

            set
            {
                _bodyName = value;
                // Lowercasing here lets the tests below use lowercase fragments only. For example
                // "NY9UB" becomes "ny9ub", which fails the first two rules and is matched by the
                // ny9u-and-b rule.
                _bodyName = _bodyName.ToLower();
                LoggingService.InfoFormatted("###Device Service set body name to {0}###", _bodyName);
                // The order of these checks matters. "valratra", "ny9t" and "ny6" are tested before the
                // "ny9u" rule, and the final branch catches every other body name, including an
                // empty one, and selects Ice3.
                if (_bodyName.Contains("valratra") || _bodyName.Contains("ny9t") || _bodyName.Contains("ny6"))
                {
                    TargetDevice = DeviceTypes.Ice2;
                }
                else if (_bodyName.Contains("ny5") || _bodyName.Contains("ny4"))
                {
                    // For ny5 and ny4 names the older ICE is preferred when attached, and ICE II
                    // otherwise. When this assignment actually changes the target, the resulting
                    // OnIceStatusChanged call reaches DeviceConnectionChanged, which checks the
                    // same names again and prefers ICE II when it is attached.
                    TargetDevice = Ice.DeviceExist ? DeviceTypes.Ice : DeviceTypes.Ice2;
                }
                else if (_bodyName.Contains("ny9u") && _bodyName.Contains("b"))
                {
                    // Both fragments may appear anywhere in the name. A name with "ny9u" but no
                    // "b" and no "nxp" falls through to the Ice3 branch.
                    TargetDevice = DeviceTypes.Ny9UbIce;
                }
                else if (_bodyName.Contains("nxp"))
                {
                    TargetDevice = DeviceTypes.IceMan;
                }
                else
                {
                    TargetDevice = DeviceTypes.Ice3;
                }

                // This direct call covers the case where the target assignment above returns early
                // because the target is unchanged, which skips the DeviceConnectionChanged path
                // that also calls CheckCpldVersion. The check itself still runs at most once per
                // connection because of _needCheckCpld.
                if (_bodyName.Contains("ny6"))
                {
                    CheckCpldVersion();
                }

                IcStatusVisibleChange(_bodyName.Contains("ny8"));

                // The target assignment above may already have rebuilt the processor through
                // OnDeviceConnectChanged and updated _previousBodyName. In that case this test
                // finds the names equal and builds nothing.
                if (string.Compare(_bodyName, _previousBodyName, StringComparison.OrdinalIgnoreCase) != 0)
                {
                    InitializeIceMemoryDataProcessor();
                }
            }
        }

        public static bool IsDeviceIce1
        {
            // Compares only the target; it does not say whether that device is attached.
            get { return _target == DeviceTypes.Ice; }
        }

        /// <summary>
        /// Set by CheckCpldVersion after an ICE II CPLD query, and kept at its last value while no
        /// check runs.
        /// </summary>
        public static bool IsIce2CpldOutOfDate { get; private set; }

        /// <summary>
        /// Owner window for the message boxes in Stop and CheckCpldVersion, and passed to the
        /// device's Download call. This class never assigns it, so callers must set it.
        /// </summary>
        public static Form MainForm { get; set; }

        /// <summary>
        /// Lets callers mark the loaded program as current or stale. False forces the next
        /// DownloadToIce to reach the device, and true makes it return success at once.
        /// </summary>
        public static void SetDownloadStatus(bool status)
        {
            _alreadyDownload = status;
        }

        public static bool IsAnyDeviceConnected
        {
            get
            {
                // Asks every device object directly instead of reading ConnectedDeviceList, so it
                // can differ from that list until the next status event rebuilds it.
                return Ice.DeviceExist || Ice2.DeviceExist || Ice3.DeviceExist || Ny9UbIce.DeviceExist || IceMan.DeviceExist;
            }
        }

        /// <summary>
        /// Initializes static members of the DeviceService class.
        /// Register an event handler to when ICE status are updated.
        /// </summary>
        static DeviceService()
        {
            LoggingService.Info("Initialize DeviceService");
            // Start with no download recorded and the CPLD check armed.
            _alreadyDownload = false;
            _needCheckCpld = true;

            // Each device is created, stored in its slot and wired to OnIceStatusChanged before
            // any target is chosen. ConnectedDeviceList and the other initialized static fields
            // already exist here, because C# runs static field initializers before the static
            // constructor body.
            Ice = new ICEDevice(true);
            Devices[(int)DeviceTypes.Ice] = Ice;
            Ice.StatusChanged += OnIceStatusChanged;
            Ice2 = new ICEDevice2(true);
            Devices[(int)DeviceTypes.Ice2] = Ice2;
            Ice2.StatusChanged += OnIceStatusChanged;
            Ice3 = new NY8ICEDevice_VerA();
            Devices[(int)DeviceTypes.Ice3] = Ice3;
            Ice3.StatusChanged += OnIceStatusChanged;
            Ny9UbIce = new Ny9UbIceDevice();
            Devices[(int)DeviceTypes.Ny9UbIce] = Ny9UbIce;
            Ny9UbIce.StatusChanged += OnIceStatusChanged;
            IceMan = new ICEMan();
            Devices[(int)DeviceTypes.IceMan] = IceMan;
            IceMan.StatusChanged += OnIceStatusChanged;

            // Probes the devices in a fixed order (Ice, Ice2, Ice3, Ny9UbIce, IceMan) and targets
            // the first one found. DeviceConnectionChanged runs before the assignment, so
            // ConnectedDeviceList is filled when the target setter reads it to choose between the
            // live status and Unavailable.
            if (Ice.DeviceExist)
            {
                DeviceConnectionChanged();
                TargetDevice = DeviceTypes.Ice;
            }
            else if (Ice2.DeviceExist)
            {
                DeviceConnectionChanged();
                TargetDevice = DeviceTypes.Ice2;
            }
            else if (Ice3.DeviceExist)
            {
                DeviceConnectionChanged();
                TargetDevice = DeviceTypes.Ice3;
            }
            else if (Ny9UbIce.DeviceExist)
            {
                DeviceConnectionChanged();
                TargetDevice = DeviceTypes.Ny9UbIce;
            }
            else if (IceMan.DeviceExist)
            {
                DeviceConnectionChanged();
                TargetDevice = DeviceTypes.IceMan;
            }
            else
            {
                // With nothing attached the target defaults to Ice3, the same device the BodyName
                // setter picks for names that match no rule.
                TargetDevice = DeviceTypes.Ice3;
                LoggingService.Info("Initialize DeviceService Finished");
            }
        }

        /// <summary>
        /// Guards OnIceStatusChanged. A C# lock is reentrant for the thread that holds it, so the
        /// nested handler call caused by a target change inside the handler does not block.
        /// </summary>
        private static readonly Object _lockObject =new object();

        /// <summary>
        /// Ice status changed event handler
        /// This is the observer, which changes the states of the Ic
        /// between Initial, Downloading, Paused, Connected, Running and Sleeping.
        /// </summary>
        /// <param name="device">
        /// Ice device which is controlled by this Ide application.
        /// </param>
        /// <param name="condition">
        /// The status of ICE after updated.
        /// </param>
        private static void OnIceStatusChanged(IDevice device, DeviceStatus condition)
        {
            lock (_lockObject)
            {
                LoggingService.Info("OnIceStatusChanged");
                // Runs before the target filter, so an event from any of the five devices
                // refreshes the connected list, the info dialog, the IC mode and the CPLD check.
                DeviceConnectionChanged();
                // Events from non-target devices stop here. If neither side converts to
                // absDeviceBase, both are null and compare equal, so the event is still handled.
                if (!ReferenceEquals(device as absDeviceBase, Devices[(int)_target] as absDeviceBase))
                {
                    return;
                }

                // Maps the device status onto a state. ChangeState may turn Paused into Connected
                // when IsDebuggerWorking is false.
                switch (condition)
                {
                    case DeviceStatus.Busy:
                        ChangeState(DownloadingState.Instance());
                        break;
                    case DeviceStatus.Paused:
                        ChangeState(PausedState.Instance());
                        break;
                    case DeviceStatus.Connected:
                        ChangeState(DeviceConnectedState.Instance());
                        break;
                    case DeviceStatus.Running:
                        ChangeState(RuningState.Instance());
                        break;
                    case DeviceStatus.Sleeping:
                        ChangeState(SleepingState.Instance());
                        break;
                    // Any other status, such as the Unavailable that the target setter passes for
                    // a missing device, resets the session. The next download reaches the device
                    // again, the CPLD check is rearmed, the IC mode becomes Unknown, and
                    // InitialState.Instance clears the shared busy flag.
                    default:
                        _alreadyDownload = false;
                        _needCheckCpld = true;
                        IcStatusChange(IcStatus.Unknown);
                        ChangeState(InitialState.Instance());
                        break;
                }
            }
        }

        /// <summary>
        /// Rebuilt from scratch by OnDeviceConnectChanged in the fixed order Ice, Ice2, Ice3,
        /// Ny9UbIce, IceMan. The target setter checks it to decide whether to replay a device's
        /// live status.
        /// </summary>
        private static readonly List<DeviceTypes> ConnectedDeviceList=new List<DeviceTypes>(5);

        public static DeviceTypes[] ConnectedDevices
        {
            get
            {
                // Returns a new array each time, so callers cannot change the internal list and
                // their copy is not altered by the next rebuild.
                return ConnectedDeviceList.ToArray();
            }
        }

        public static bool DeviceExist()
        {
            // Unlike IsAnyDeviceConnected, this asks only the target device. A target outside the
            // five handled types reports false.
            switch (_target)
            {
                case DeviceTypes.Ice:
                    return Ice.DeviceExist;
                case DeviceTypes.Ice2:
                    return Ice2.DeviceExist;
                case DeviceTypes.Ice3:
                    return Ice3.DeviceExist;
                case DeviceTypes.Ny9UbIce:
                    return Ny9UbIce.DeviceExist;
                case DeviceTypes.IceMan:
                    return IceMan.DeviceExist;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Notify connected device list
        /// </summary>
        private static void OnDeviceConnectChanged()
        {
            LoggingService.Info("OnDeivceConnectChanged");
            // Clearing first means a device that is no longer attached is simply not added again.
            ConnectedDeviceList.Clear();
            if (Ice.DeviceExist)
            {
                LoggingService.Info("ICE device connected");
                ConnectedDeviceList.Add(DeviceTypes.Ice);
                // Called for each attached device, but InitializeIceMemoryDataProcessor builds
                // only when no processor exists or the body name changed, so after one success the
                // later calls here build nothing. It always builds for the target slot, not for
                // the device found on this branch.
                InitializeIceMemoryDataProcessor();
            }

            if (Ice2.DeviceExist)
            {
                LoggingService.Info("ICE II device connected");
                ConnectedDeviceList.Add(DeviceTypes.Ice2);
                InitializeIceMemoryDataProcessor();
            }

            if (Ice3.DeviceExist)
            {
                LoggingService.Info("NY8_ICE device connected");
                ConnectedDeviceList.Add(DeviceTypes.Ice3);
                InitializeIceMemoryDataProcessor();
            }

            if (Ny9UbIce.DeviceExist)
            {
                LoggingService.Info("NY9U_ICE device connected");
                ConnectedDeviceList.Add(DeviceTypes.Ny9UbIce);
                InitializeIceMemoryDataProcessor();
            }

            if (IceMan.DeviceExist)
            {
                LoggingService.Info("ICEMan device connected");
                ConnectedDeviceList.Add(DeviceTypes.IceMan);
                InitializeIceMemoryDataProcessor();
            }

            if (ConnectedDeviceList.Count == 0)
            {
                LoggingService.Info("No device connected");
            }

            // Raised after every rebuild, even when the list did not change, so subscribers hear
            // about every device status event.
            if (DeviceConnectChanged != null)
            {
                DeviceConnectChanged(null, new EventArgs());
            }
        }

        /// <summary>
        /// Changes the type of target which will be controlled by this Ide application.
        /// </summary>
        public static DeviceTypes TargetDevice
        {
            get
            {
                return _target;
            }

            set
            {
                // Runs before the equality test, so the dialog follows the requested slot even
                // when the target is unchanged. The as cast leaves the dialog's device null if the
                // slot does not hold an absDeviceBase.
                DeviceInfoDialog.Ice = Devices[(int)value] as absDeviceBase;

                // This early return ends the nested assignments that DeviceConnectionChanged makes
                // from inside the status replay below. The second assignment of the same value
                // does nothing, instead of replaying the status again.
                if (_target == value)
                {
                    return;
                }

                // Assigned before the status replay, so OnIceStatusChanged sees the new target and
                // does not filter the replayed event out.
                _target = value;

                // Replays the new target's status through the handler: its live CurrentStatus when
                // it is in ConnectedDeviceList, otherwise Unavailable. For example, switching to
                // IceMan while it is unplugged passes Unavailable, which the handler's default
                // branch turns into InitialState.
                if (_target == DeviceTypes.Ice)
                {
                    OnIceStatusChanged(Ice, ConnectedDeviceList.Contains(DeviceTypes.Ice) ? Ice.CurrentStatus : DeviceStatus.Unavailable);
                }
                else if (_target == DeviceTypes.Ice2)
                {
                    OnIceStatusChanged(Ice2, ConnectedDeviceList.Contains(DeviceTypes.Ice2) ? Ice2.CurrentStatus : DeviceStatus.Unavailable);
                }
                else if (_target == DeviceTypes.Ice3)
                {
                    OnIceStatusChanged(Ice3, ConnectedDeviceList.Contains(DeviceTypes.Ice3) ? Ice3.CurrentStatus : DeviceStatus.Unavailable);
                }
                else if (_target == DeviceTypes.Ny9UbIce)
                {
                    OnIceStatusChanged(Ny9UbIce, ConnectedDeviceList.Contains(DeviceTypes.Ny9UbIce) ? Ny9UbIce.CurrentStatus : DeviceStatus.Unavailable);
                }
                else if (_target == DeviceTypes.IceMan)
                {
                    OnIceStatusChanged(IceMan, ConnectedDeviceList.Contains(DeviceTypes.IceMan) ? IceMan.CurrentStatus : DeviceStatus.Unavailable);
                }
            }
        }

        /// <summary>
        /// Gets the current Ic State
        ///
        /// </summary>
        public static IEmulationState IceState
        {
            // Exposes the singleton state object. Its Can flags tell callers which commands the
            // state will forward.
            get { return _currentIceState; }
        }

        /// <summary>
        /// Sends a download request to Ice.
        /// An error message shows up when the download fails.
        /// </summary>
        /// <param name="fileName">
        /// to be downloaded
        /// </param>
        /// <param name="options">
        /// The download options.
        /// </param>
        /// <returns>
        /// True when the download succeeded, false otherwise.
        /// </returns>
        public static bool Download(string fileName, DownloadOptions options)
        {
            // select download method by device condition.

            DeviceResult result = _currentIceState.CanDownload
                               ? _currentIceState.Download(fileName, options)
                               : new DeviceResult(MessageCode.Ignored, "ICE");
            // A download the state refuses becomes an Ignored result and goes through this same
            // check, as does a failed device download. On error the messages are shown without an
            // owner window and false is returned.
            if (result.ErrorCode != MessageCode.None)
            {
                MessageBox.Show(result.Messages,
                        MessageService.GetMessageString(
                            "M0058"),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the connected list, re-targets ny4 and ny5 names to ICE II when attached (or
        /// else to the older ICE), then refreshes the info dialog, the IC mode and the CPLD check
        /// for the target. OnIceStatusChanged calls it on every device event.
        /// </summary>
        public static void DeviceConnectionChanged()
        {
            OnDeviceConnectChanged();

            // If neither ICE nor ICE II is attached, the target is left as it is.
            if (BodyName.Contains("ny4") || BodyName.Contains("ny5"))
            {
                if (Ice2.DeviceExist)
                {
                    TargetDevice = DeviceTypes.Ice2;
                }
                else if (Ice.DeviceExist)
                {
                    TargetDevice = DeviceTypes.Ice;
                }
            }
            // The remaining refreshes need an absDeviceBase in the target slot; any other slot
            // content skips the dialog, IC mode and CPLD steps.
            var device = Devices[(int)_target] as absDeviceBase;
            if (device == null)
            {
                return;
            }

            DeviceInfoDialog.GetDeviceInfo();

            // The IC mode is read only from a device that reports a status. GetIcStatus returns at
            // once while no memory data processor exists.
            if (device.Status != DeviceStatus.Unavailable)
            {
                GetIcStatus(device.Status);
            }

            CheckCpldVersion();
        }

        private static void CheckCpldVersion()
        {
            // All four conditions must hold: target ICE II, a ny6 body name, ICE II attached and
            // the check still armed. The flag is cleared right after the query, so the check is
            // not repeated until a default device status rearms it.
            if (TargetDevice == DeviceTypes.Ice2 && BodyName.Contains("ny6") && Ice2.DeviceExist && _needCheckCpld)
            {
                DeviceResult result = (DeviceResult)Ice2.CheckCpldVersion();
                _needCheckCpld = false;
                // Only the DeviceOutOfDate code shows the warning and sets the flag. Every other
                // code, including failures, records the CPLD as current.
                if (result.ErrorCode == MessageCode.DeviceOutOfDate)
                {
                    MessageBox.Show(
                        MainForm,
                        MessageService.GetMessageString(
                            "E0102"),
                        MessageService.GetMessageString("M0058"),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Warning);
                    IsIce2CpldOutOfDate = true;
                }
                else
                {
                    IsIce2CpldOutOfDate = false;
                }
            }
        }

        public static DeviceStatus GetIceCondition()
        {
            // Reads the target's raw device status rather than the state object, and reports
            // Unknown when the slot is not an absDeviceBase.
            var device = Devices[(int)_target] as absDeviceBase;
            return (device == null) ? DeviceStatus.Unknown : device.Status;
        }

        public static bool GetNy8IceCondition(out DeviceStatus condition)
        {
            // Asks the NY8 device in the Ice3 slot, whatever the current target is.
            return Ice3.GetIcStatus(out condition);
        }

        /// <summary>
        /// Sends a pause request To Ice.
        /// </summary>
        public static DeviceResult Pause()
        {
            lock (LockObject)
            {
                // When the state forbids pausing, a None result is returned, so callers see no
                // error and no device call is made.
                if (_currentIceState.CanPause)
                {
                    return _currentIceState.Pause();
                }

                return new DeviceResult(MessageCode.None, "");
            }
        }

        /// <summary>
        /// Sends a run request by device target.
        /// </summary>
        public static DeviceResult Run()
        {
            lock (LockObject)
            {
                // There is no CanRun check here; each state's Run decides. The states that refuse
                // answer with a None result rather than an error.
                return _currentIceState.Run();
            }
        }

        /// <summary>
        /// Sends a reset request To Ice.
        /// </summary>
        /// <returns>The result of the resetting action.</returns>
        public static DeviceResult Reset()
        {
            lock (LockObject)
            {
                LoggingService.Debug("***DeviceService Reset: Start Reset");
                // The state resets the device or does nothing; in either case a Paused status is
                // then pushed through the handler for the target. After a reset the service shows
                // Paused, or Connected when IsDebuggerWorking is false, even from InitialState
                // where no reset was sent.
                DeviceResult result = _currentIceState.Reset();
                OnIceStatusChanged(Devices[(int)_target] as absDeviceBase, DeviceStatus.Paused);
                LoggingService.Debug("***DeviceService Reset: Reset Finished");
                return result;
            }
        }

        /// <summary>
        /// Sends the stop request To Ice.
        /// The Ic is reset when possible and the current ice status changes into connected.
        /// If the device is busy, a confirm dialog will come out first.
        /// </summary>
        /// <returns>True if the stopping action is done, false otherwise.</returns>
        public static bool Stop()
        {
            // The busy flag is shared by all states, and DeviceRun leaves it set. A program
            // started through DeviceRun therefore takes the confirmation path below.
            if (!_currentIceState.IsBusy)
            {
                // CanReset is false in InitialState, DeviceConnectedState and DownloadingState, so
                // no reset is sent from those.
                if (_currentIceState.CanReset)
                {
                    Reset();
                }
                // Forces Connected only while the target is attached, overriding the Paused or
                // Connected state that Reset pushes. With no device, the state stays where Reset
                // left it.
                if (DeviceExist())
                {
                    ChangeState(DeviceConnectedState.Instance());
                }

                return true;
            }

            // Yes proceeds exactly like the idle path; No and Cancel both return false and leave
            // the device and state untouched.
            if (
                MessageBox.Show(
                    MainForm,
                    MessageService.GetMessageString(
                        "M0057"),
                    MessageService.GetMessageString("M0058"),
                    MessageBoxButtons.YesNoCancel,
                    MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                if (_currentIceState.CanReset)
                {
                    Reset();
                }
                if (DeviceExist())
                {
                    ChangeState(DeviceConnectedState.Instance());
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Sends the single step request To Ice.
        /// </summary>
        public static bool StepInto()
        {
            lock (LockObject)
            {
                // StepInto and StepOver reach the device only in DeviceConnectedState and
                // PausedState. StepOut is answered with a None result by every state and never
                // reaches a device.
                return _currentIceState.StepInto();
            }
        }

        /// <summary>
        /// Sends the step over request To Ice.
        /// </summary>
        public static bool StepOver()
        {
            lock (LockObject)
            {
                return _currentIceState.StepOver();
            }
        }

        /// <summary>
        /// Sends the step out request To Ice.
        /// </summary>
        public static bool StepOut()
        {
            lock (LockObject)
            {
                return _currentIceState.StepOut();
            }
        }

        /// <summary>
        /// Request sets breakpoint To Ice.
        /// </summary>
        /// <param name="bpPosition">
        /// break point position will be set.
        /// </param>
        /// <returns>
        /// Returns true if it is succeed
        /// </returns>
        public static bool AddBreakPoint(int bpPosition)
        {
            // Unlike the step commands, this takes no lock. Only DeviceConnectedState and
            // PausedState forward it, and RuningState returns false because its CanDebug is false.
            return _currentIceState.AddBreakPoint(bpPosition);
        }

        /// <summary>
        /// Request sets breakpoint To Ice.
        /// </summary>
        /// <param name="fileName">break point file name.</param>
        /// <param name="lineNumber">break point line number.</param>
        /// <returns>Returns true if it is succeed.</returns>
        public static bool AddBreakPoint(string fileName, int lineNumber)
        {
            // The file-and-line form reaches a device only when the target slot holds an ICEMan;
            // other targets give false.
            return _currentIceState.AddBreakPoint(fileName, lineNumber);
        }

        /// <summary>
        /// Request removes breakpoint from Ice.
        /// </summary>
        /// <param name="bpPosition">
        /// break point position will be removed.
        /// </param>
        /// <returns/>
        /// Returns true if it is succeed.
        public static bool RemoveBreakPoint(int bpPosition)
        {
            return _currentIceState.RemoveBreakPoint(bpPosition);
        }

        /// <summary>
        /// Request removes breakpoint from Ice.
        /// </summary>
        /// <param name="fileName">break point file name.</param>
        /// <param name="lineNumber">break point line number.</param>
        /// <returns/>
        /// True when a break point is removed, false otherwise.
        public static bool RemoveBreakPoint(string fileName, int lineNumber)
        {
            // Looks the breakpoint up by file and line in the ICEMan's breakpoint list and removes
            // it by its number.
            return _currentIceState.RemoveBreakPoint(fileName, lineNumber);
        }

        public static bool ClearConditionalBreakPointStopFlag(ConditionalBreakPointParameter parameter)
        {
            // Forwarded only in DeviceConnectedState and PausedState, and there only for ny6 body
            // names.
            return _currentIceState.ClearConditionalBreakpointStopFlag(parameter);
        }

        public static bool UpdateDeviceRegisterData(out int pcValue)
        {
            // pcValue -1 marks failure both when no processor can be built and when the processor
            // reports no value, so success is simply pcValue != -1.
            if (!InitializeIceMemoryDataProcessor())
            {
                pcValue = -1;
                return false;
            }

            _iceMemoryDataProcessor.UpdateRegisterData(out pcValue);
            return -1 != pcValue;
        }

        public static bool GetDeviceAllRegisterData(out int[] regData)
        {
            // regData is null when no processor can be built; otherwise the processor's own result
            // is returned.
            if (!InitializeIceMemoryDataProcessor())
            {
                regData = null;
                return false;
            }

            return _iceMemoryDataProcessor.GetAllRegisterData(out regData);
        }

        public static bool GetDeviceRegisterData(string registerName, out IceRegister iceRegister)
        {
            if (!InitializeIceMemoryDataProcessor())
            {
                iceRegister = null;
                return false;
            }

            // Success is judged by whether a register came back; any return value of
            // GetRegisterData is not used.
            _iceMemoryDataProcessor.GetRegisterData(registerName, out iceRegister);
            return iceRegister != null;
        }

        public static bool GetParentRegister(IceRegister subRegister, out IceRegister parentRegister)
        {
            if (!InitializeIceMemoryDataProcessor())
            {
                parentRegister = null;
                return false;
            }

            // A null parent from the processor gives false.
            parentRegister = _iceMemoryDataProcessor.GetParentRegister(subRegister);
            return parentRegister != null;
        }

        public static bool GetDeviceRegisterGroup(IceRegisterType type, out IceRegister[] registerGroup)
        {
            // registerGroup is null when no processor can be built.
            if (!InitializeIceMemoryDataProcessor())
            {
                registerGroup = null;
                return false;
            }

            return _iceMemoryDataProcessor.GetRegisterGroup(type, out registerGroup);
        }

        public static void GetDeviceRegisterBitInformation(IceRegister register, out int power, out int shift)
        {
            // Without a processor, the fallback values are power 8 and shift 0; otherwise the
            // processor supplies both.
            if (!InitializeIceMemoryDataProcessor())
            {
                power = 8;
                shift = 0;
                return;
            }

            _iceMemoryDataProcessor.GetRegisterBitInformation(register, out power, out shift);
        }

        public static bool GetDeviceMemoryData(MemoryTypes memoryType, out int[] memoryData)
        {
            // Starting from null means every early return below leaves memoryData null.
            memoryData = null;
            if (!InitializeIceMemoryDataProcessor())
            {
                return false;
            }

            switch (memoryType)
            {
                case MemoryTypes.Ram:
                    // RAM success is judged at the end, by memoryData not being null.
                    _iceMemoryDataProcessor.GetRamData(out memoryData);
                    break;
                case MemoryTypes.Rom:
                    byte[] data;

                    // ROM comes back as bytes and is widened to ints one by one. Bytes are
                    // unsigned, so {0x12, 0xFF} becomes {18, 255} with no sign extension.
                    if (!_iceMemoryDataProcessor.GetRomData(out data))
                    {
                        return false;
                    }

                    memoryData = new int[data.Length];
                    for (int i = 0; i < data.Length; ++i)
                    {
                        memoryData[i] = data[i];
                    }

                    break;
                // The register pads ask for the register dump, the last one read from the device.
                case MemoryTypes.Register:
                case MemoryTypes.SYSTEM:
                    return _iceMemoryDataProcessor.GetAllRegisterData(out memoryData);
                // Any other memory type gives false with memoryData still null.
                default:
                    return false;
            }

            return memoryData != null;
        }

        public static bool SetDeviceMemoryData(int address, int value)
        {
            if (!InitializeIceMemoryDataProcessor())
            {
                return false;
            }

            // Writes one RAM cell through the processor. This is not gated by the current
            // emulation state.
            return _iceMemoryDataProcessor.SetRamData(address, value);
        }

        public static string[] GetRegisterGroupNameArray()
        {
            if (!InitializeIceMemoryDataProcessor())
            {
                // Returns null rather than an empty array when no processor can be built.
                return null;
            }

            return _iceMemoryDataProcessor.GetRegisterGroupNameArray();
        }

        public static bool WriteRegister(int address, int value)
        {
            // Goes through the state: forwarded in the Connected, Running and Paused states, and
            // answered without a device call elsewhere.
            return _currentIceState.WriteRegister(address, value);
        }

        public static bool AddConditionalBreakpoint(ConditionalBreakPointParameter parameter)
        {
            // Adding and removing conditional breakpoints are forwarded in the Connected, Running
            // and Paused states only.
            return _currentIceState.AddConditionalBreakpoint(parameter);
        }

        public static bool RemoveConditionalBreakpoint(ConditionalBreakPointParameter parameter)
        {
            return _currentIceState.RemoveConditionalBreakpoint(parameter);
        }

        public static bool GetMemoryInformation(string bodyName, MemoryTypes type, out MemoryPadInfo memoryPadInfo)
        {
            // On failure memoryPadInfo holds -1 in all four fields. The bodyName argument is
            // passed on as given, not the BodyName property.
            if (!InitializeIceMemoryDataProcessor())
            {
                memoryPadInfo = new MemoryPadInfo(-1, -1, -1, -1);
                return false;
            }

            return _iceMemoryDataProcessor.GetMemoryInformation(bodyName, type, out memoryPadInfo);
        }

        public static void SetNeedUpdateRegisterData(bool isNeedUpdate)
        {
            // Silently ignored when no processor can be built.
            if (!InitializeIceMemoryDataProcessor())
            {
                return;
            }

            _iceMemoryDataProcessor.IsNeedUpdateRegisterData = isNeedUpdate;
        }

        public static void ShowDeviceInfoDialog(IWin32Window owner)
        {
            // Refreshes the dialog's data before each modal display.
            DeviceInfoDialog.GetDeviceInfo();
            DeviceInfoDialog.ShowDialog(owner);
        }

        public static bool GetStopInfoFromIce(out StopLocationInfo info)
        {
            info = null;
            // Only an ICEMan target supplies a stop location; any other target gives false with
            // info null.
            var device = Devices[(int)_target] as ICEMan;
            if (device == null)
            {
                return false;
            }

            info = device.CurrentLocation;
            return true;
        }

        /// <summary>
        /// Builds a processor for the target device and the current body name when none exists or
        /// the name changed; a target change alone keeps the old processor. For example, with
        /// previous "ny6" and BodyName "ny8", a new processor is built, and a second call with
        /// "ny8" returns true without building.
        /// </summary>
        private static bool InitializeIceMemoryDataProcessor()
        {
            IEmulator foundIcDevice = Devices[(int)_target];
            if (_iceMemoryDataProcessor == null || string.Compare(BodyName, _previousBodyName, StringComparison.OrdinalIgnoreCase) != 0)
            {
                _iceMemoryDataProcessor = IceMemoryDataProcessorFactory.CreateIceMemoryDataProcessor(foundIcDevice, BodyName);
                // On a null factory result the field stays null and _previousBodyName is not
                // updated, so the next call tries again.
                if (_iceMemoryDataProcessor == null)
                {
                    return false;
                }

                _previousBodyName = BodyName;
            }

            return true;
        }

        private static void GetIcStatus(DeviceStatus condition)
        {
            // Sleeping maps straight to HaltMode; otherwise the mode is decoded from the OSCCR
            // register. Without a processor or that register, the IC mode is left unchanged.
            if (_iceMemoryDataProcessor == null)
            {
                return;
            }

            if (condition == DeviceStatus.Sleeping)
            {
                IcStatusChange(IcStatus.HaltMode);
                return;
            }

            IceRegister register;
            if (!_iceMemoryDataProcessor.GetRegisterData("OSCCR", out register))
            {
                return;
            }

            // Bits 2 and 3 select the case, and bit 0 splits case 0 into two speeds. For example,
            // 0x01 gives 0 and 1, so LowSpeedMode; 0x08 gives 2, so StandbyMode; 0x0C gives 3,
            // which matches no case and reports Unknown.
            int xWitoutX2 = (register.Value & 0x0C) >> 2;
            int x2 = register.Value & 0x01;
            IcStatus newStatus = IcStatus.Unknown;

            switch (xWitoutX2)
            {
                case 0:
                    newStatus = x2 == 0 ? IcStatus.HighSpeedMode : IcStatus.LowSpeedMode;
                    break;
                case 1:
                    newStatus = IcStatus.HaltMode;
                    break;
                case 2:
                    newStatus = IcStatus.StandbyMode;
                    break;
            }

            IcStatusChange(newStatus);
        }

        private static void ChangeState(EmulationState state)
        {
            // This is the only place DeviceStatusChanged is raised. Same-state requests are
            // ignored, so listeners see real transitions only.
            if (_currentIceState == state)
            {
                return;
            }

            // Without an active debug session, a Paused request becomes Connected. The equality
            // test is repeated for the substituted state, so a Connected-to-Connected move raises
            // no event.
            if (!IsDebuggerWorking && state == PausedState.Instance())
            {
                state = DeviceConnectedState.Instance();
                if (_currentIceState == state)
                {
                    return;
                }
            }

            // The previous status is captured before the swap so the event carries both ends, for
            // example Running to Paused.
            DeviceStatus previousStatus = _currentIceState.Status;
            _currentIceState = state;

            if (DeviceStatusChanged != null)
            {
                DeviceStatusChanged(null, new DeviceStatusEventArgs(previousStatus, _currentIceState.Status));
            }
        }

        private static void IcStatusChange(IcStatus status)
        {
            if (_currentIcStatus == status)
            {
                return;
            }

            // The event is raised before the field is updated, with both the old and the new mode
            // in its args.
            if (IcStatusChanged != null)
            {
                IcStatusChanged(null, new IcStatusEventArgs(_currentIcStatus, status));
            }

            _currentIcStatus = status;
        }

        private static void IcStatusVisibleChange(bool isVisible)
        {
            // Raised on every BodyName assignment, even when visibility does not change.
            if (IcStatusVisibleChanged != null)
            {
                IcStatusVisibleChanged(null, new IcStatusVisibleEventArgs(isVisible));
            }
        }

        /// <summary>
        /// Base of the six singleton states. Each subclass decides per command whether to call the
        /// protected helpers below, which all act on Devices[(int)_target], or to answer without
        /// touching a device.
        /// </summary>
        private abstract class EmulationState : IEmulationState
        {
            /// <summary>
            /// Static, so one busy flag serves every state, and a state change does not reset it
            /// except through InitialState.Instance.
            /// </summary>
            private static bool _isBusy;

            #region IEmulatorState Members

            public abstract DeviceStatus Status { get; }

            public bool IsBusy
            {
                // The instance property exposes the static flag, so it reads the same whichever
                // state is current.
                get { return _isBusy; }
            }

            public abstract bool CanDownload { get; }

            public abstract bool CanRun { get; }

            public abstract bool CanReset { get; }

            public abstract bool CanPause { get; }

            public abstract bool CanDebug { get; }

            public abstract DeviceResult Download(string fileName, DownloadOptions options);

            public abstract DeviceResult Run();

            public abstract DeviceResult Pause();

            public abstract DeviceResult Reset();

            public abstract bool StepInto();

            public abstract bool StepOver();

            public abstract bool StepOut();

            public abstract bool AddBreakPoint(int bpPosition);

            public abstract bool AddBreakPoint(string fileName, int lineNumber);

            public abstract bool RemoveBreakPoint(int bpPosition);

            public abstract bool RemoveBreakPoint(string fileName, int lineNumber);

            public abstract bool WriteRegister(int address, int value);

            public abstract bool AddConditionalBreakpoint(ConditionalBreakPointParameter parameter);

            public abstract bool RemoveConditionalBreakpoint(ConditionalBreakPointParameter parameter);

            public abstract bool ClearConditionalBreakpointStopFlag(ConditionalBreakPointParameter parameter);

            #endregion

            protected static void SetBusy(bool busy)
            {
                // Changed only by the device helpers below and by InitialState.Instance.
                _isBusy = busy;
            }

            protected static DeviceResult DownloadToIce(string fileName, DownloadOptions options)
            {
                // Returns success without any device call once a download without auto-run has
                // been recorded. The flag is cleared only by SetDownloadStatus(false) or when the
                // target drops to InitialState.
                if (_alreadyDownload)
                {
                    return new DeviceResult(MessageCode.None, "NY_ICE");
                }

                SetBusy(true);
                // The device is reset before and after the program is written. DeviceReset sets
                // the busy flag back to false when it returns, so the flag is false while the
                // device's Download runs and is set again only by the next reset.
                DeviceReset();

                LoggingService.Debug("Device Service: Start Download");
                // The target slot is used through IDownloadabledDevice, with MainForm handed over
                // as the owner window.
                DeviceResult result = (DeviceResult)(Devices[(int)_target] as IDownloadabledDevice).Download(fileName, MainForm);

                // Only for an ICE II target, and only after a successful download, is the device's
                // ReadbackData copied into the processor's ROM image. The processor is built first
                // if needed.
                if (_target == DeviceTypes.Ice2)
                {
                    var ice2 = Devices[(int)_target] as ICEDevice2;
                    if (ice2 != null && result.ErrorCode == MessageCode.None && InitializeIceMemoryDataProcessor())
                    {
                        _iceMemoryDataProcessor.UpdateRomData(ice2.ReadbackData);
                    }
                }

                LoggingService.Debug("Device Service: Download Finish");
                DeviceReset();
                SetBusy(false);

                if (result.ErrorCode == MessageCode.None)
                {
                    // With auto-run, the program starts 100 ms after the final reset, and
                    // DeviceRun's result replaces the download result. _alreadyDownload stays
                    // unchanged on this path, so the next download still reaches the device.
                    if (options.AutoRun)
                    {
                        Thread.Sleep(100);
                        result = DeviceRun();
                    }
                    else
                    {
                        _alreadyDownload = true;
                    }
                }

                return result;
            }

            protected static DeviceResult DeviceReset()
            {
                // Holds the busy flag only for the duration of the device reset call.
                SetBusy(true);
                LoggingService.Debug("Device Service: Start Reset");
                DeviceResult result = (DeviceResult)Devices[(int)_target].Reset();
                LoggingService.Debug("Device Service: Reset Finish");
                SetBusy(false);
                return result;
            }

            protected static DeviceResult DeviceRun()
            {
                // Leaves the busy flag set after starting the program; DevicePause or
                // InitialState.Instance clears it.
                SetBusy(true);
                return (DeviceResult)Devices[(int)_target].Run();
            }

            protected static DeviceResult DevicePause()
            {
                // Clears the busy flag after the pause, whatever the pause result.
                DeviceResult result = (DeviceResult)Devices[(int)_target].Pause();
                SetBusy(false);
                return result;
            }

            protected static bool DeviceStepInto()
            {
                // Step into maps to the device's SingleStep.
                return Devices[(int)_target].SingleStep();
            }

            protected static bool DeviceStepOver()
            {
                return Devices[(int)_target].StepOver();
            }

            protected static bool DeviceAddBreakPoint(int bpPosition)
            {
                return Devices[(int)_target].AddBreakPoint(bpPosition);
            }

            protected static bool DeviceAddBreakPoint(string fileName, int lineNumber)
            {
                // Only an ICEMan target supports file-and-line breakpoints; any other slot gives
                // false.
                var device = Devices[(int)_target] as ICEMan;
                return device != null && device.AddBreakPoint(fileName, lineNumber);
            }

            protected static bool DeviceRemoveBreakPoint(int bpPosition)
            {
                return Devices[(int)_target].RemoveBreakPoint(bpPosition);
            }

            protected static bool DeviceRemoveBreakPoint(string fileName, int lineNumber)
            {
                var device = Devices[(int)_target] as ICEMan;
                if (device == null)
                {
                    return false;
                }

                // Takes the first entry whose File equals fileName exactly (string == is ordinal
                // and case-sensitive) and whose Line converts to lineNumber. -1 marks no match and
                // skips the removal call.
                int bpNumber = -1;
                foreach (BreakPointInfo info in device.BreakPoints)
                {
                    if (fileName == info.File && lineNumber == Convert.ToInt32(info.Line))
                    {
                        bpNumber = info.Num;
                        break;
                    }
                }

                return bpNumber != -1 && device.RemoveBreakPointAt(bpNumber);
            }

            protected static bool DeviceWriteRegister(int address, int value)
            {
                // Register writes go through the device's WriteBus with the given address and
                // value unchanged.
                return Devices[(int)_target].WriteBus(address, value);
            }

            protected static bool DeviceAddConditionalBreakpoint(ConditionalBreakPointParameter parameter)
            {
                // An Ice3 target uses the NY8 device's conditional breakpoints. Any other target
                // is handled only for ny6 names, through a direct cast to ICEDevice2 that throws
                // InvalidCastException if the slot holds another type; all other names give false
                // without touching a device.
                if (_target == DeviceTypes.Ice3)
                {
                    return ((NY8ICEDevice)Devices[(int)_target]).AddCondiionalBreakPoint(parameter);
                }

                return _bodyName.Contains("ny6") && ((ICEDevice2)Devices[(int)_target]).AddConditionalBreakPoint(parameter);
            }

            protected static bool DeviceRemoveConditionalBreakpoint(ConditionalBreakPointParameter parameter)
            {
                if (_target == DeviceTypes.Ice3)
                {
                    // For the NY8 device, non-instruction types are removed with type 1 and an
                    // address offset of Page * 0x40, and instruction breakpoints use type 0 with
                    // the plain address. For example, Address 0x10 on Page 2 gives 0x10 + 2 * 0x40
                    // = 0x90, while an Inst breakpoint at 0x10 stays 0x10.
                    int type = 1;
                    int mask = 0x40;

                    if (parameter.Type == ConditionalBreakPointType.Inst)
                    {
                        type = 0;
                        mask = 0;
                    }

                    return ((NY8ICEDevice)Devices[(int)_target]).RemoveConditionalBreakPoint(parameter.Address + (parameter.Page * mask), type);
                }

                return _bodyName.Contains("ny6") &&
                        ((ICEDevice2)Devices[(int)_target]).RemoveConditionalBreakPoint(parameter);
            }

            protected static bool DeviceClearConditionalBreakpointStopFlag(ConditionalBreakPointParameter parameter)
            {
                // Only ny6 names reach the ICE II call, with the same direct cast as above.
                return _bodyName.Contains("ny6") &&
                        ((ICEDevice2)Devices[(int)_target]).ClearConditionalBreakPointStopFlag(parameter);
            }
        }

        /// <summary>
        /// State for no usable device: status Unavailable, every Can flag false, and every command
        /// answered with a None result without touching a device.
        /// </summary>
        private class InitialState : EmulationState
        {
            private static EmulationState _instance;

            private InitialState()
            {
            }

            /// <summary>
            /// Clears the shared busy flag on every call, both from the field initializer and each
            /// time the handler falls back to this state.
            /// </summary>
            public static EmulationState Instance()
            {
                if (_instance == null)
                {
                    _instance = new InitialState();
                }

                SetBusy(false);
                return _instance;
            }

            public override DeviceStatus Status
            {
                get { return DeviceStatus.Unavailable; }
            }

            public override bool CanDownload
            {
                get { return false; }
            }

            public override bool CanRun
            {
                get { return false; }
            }

            public override bool CanReset
            {
                get { return false; }
            }

            public override bool CanPause
            {
                get { return false; }
            }

            public override bool CanDebug
            {
                get { return false; }
            }

            public override DeviceResult Download(string fileName, DownloadOptions options)
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override DeviceResult Run()
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override DeviceResult Pause()
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override DeviceResult Reset()
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool StepInto()
            {
                // The bool-returning commands return a DeviceResult, which is turned into bool
                // through DeviceResult's own conversion.
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool StepOver()
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool StepOut()
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool AddBreakPoint(int bpPosition)
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool AddBreakPoint(string fileName, int lineNumber)
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool RemoveBreakPoint(int bpPosition)
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool RemoveBreakPoint(string fileName, int lineNumber)
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool WriteRegister(int address, int value)
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool AddConditionalBreakpoint(ConditionalBreakPointParameter parameter)
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool RemoveConditionalBreakpoint(ConditionalBreakPointParameter parameter)
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool ClearConditionalBreakpointStopFlag(ConditionalBreakPointParameter parameter)
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }
        }

        /// <summary>
        /// Device attached and idle. Download and run reach the device, and so do stepping,
        /// breakpoints, register writes and conditional breakpoints, even though CanReset, CanPause
        /// and CanDebug are false.
        /// </summary>
        private class DeviceConnectedState : EmulationState
        {
            private static EmulationState _instance;

            private DeviceConnectedState()
            {
            }

            public static EmulationState Instance()
            {
                // Created on first call and reused afterwards, so ChangeState can compare states
                // by reference.
                return _instance ?? (_instance = new DeviceConnectedState());
            }

            public override DeviceStatus Status
            {
                get { return DeviceStatus.Connected; }
            }

            public override bool CanDownload
            {
                get { return true; }
            }

            public override bool CanRun
            {
                get { return true; }
            }

            public override bool CanReset
            {
                get { return false; }
            }

            public override bool CanPause
            {
                get { return false; }
            }

            public override bool CanDebug
            {
                get { return false; }
            }

            public override DeviceResult Download(string fileName, DownloadOptions options)
            {
                return DownloadToIce(fileName, options);
            }

            public override DeviceResult Run()
            {
                return DeviceRun();
            }

            public override DeviceResult Pause()
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override DeviceResult Reset()
            {
                // CanReset is false here, so Stop sends no reset, but a direct DeviceService.Reset
                // call still forwards to the device.
                return DeviceReset();
            }

            public override bool StepInto()
            {
                return DeviceStepInto();
            }

            public override bool StepOver()
            {
                return DeviceStepOver();
            }

            public override bool StepOut()
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool AddBreakPoint(int bpPosition)
            {
                return DeviceAddBreakPoint(bpPosition);
            }

            public override bool AddBreakPoint(string fileName, int lineNumber)
            {
                return DeviceAddBreakPoint(fileName, lineNumber);
            }

            public override bool RemoveBreakPoint(int bpPosition)
            {
                return DeviceRemoveBreakPoint(bpPosition);
            }

            public override bool RemoveBreakPoint(string fileName, int lineNumber)
            {
                return DeviceRemoveBreakPoint(fileName, lineNumber);
            }

            public override bool WriteRegister(int address, int value)
            {
                return DeviceWriteRegister(address, value);
            }

            public override bool AddConditionalBreakpoint(ConditionalBreakPointParameter parameter)
            {
                return DeviceAddConditionalBreakpoint(parameter);
            }

            public override bool RemoveConditionalBreakpoint(ConditionalBreakPointParameter parameter)
            {
                return DeviceRemoveConditionalBreakpoint(parameter);
            }

            public override bool ClearConditionalBreakpointStopFlag(ConditionalBreakPointParameter parameter)
            {
                return DeviceClearConditionalBreakpointStopFlag(parameter);
            }
        }

        /// <summary>
        /// Entered when the target reports Busy. Status is Busy, every flag is false, and every
        /// command returns a None result, so no command reaches the device while this state is
        /// current.
        /// </summary>
        private class DownloadingState : EmulationState
        {
            private static DownloadingState _instance;

            private DownloadingState()
            {
            }

            public static EmulationState Instance()
            {
                return _instance ?? (_instance = new DownloadingState());
            }

            public override DeviceStatus Status
            {
                get { return DeviceStatus.Busy; }
            }

            public override bool CanDownload
            {
                get { return false; }
            }

            public override bool CanRun
            {
                get { return false; }
            }

            public override bool CanReset
            {
                get { return false; }
            }

            public override bool CanPause
            {
                get { return false; }
            }

            public override bool CanDebug
            {
                get { return false; }
            }

            public override DeviceResult Download(string fileName, DownloadOptions options)
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override DeviceResult Run()
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override DeviceResult Pause()
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override DeviceResult Reset()
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool StepInto()
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool StepOver()
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool StepOut()
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool AddBreakPoint(int bpPosition)
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool AddBreakPoint(string fileName, int lineNumber)
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool RemoveBreakPoint(int bpPosition)
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool RemoveBreakPoint(string fileName, int lineNumber)
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool WriteRegister(int address, int value)
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool AddConditionalBreakpoint(ConditionalBreakPointParameter parameter)
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool RemoveConditionalBreakpoint(ConditionalBreakPointParameter parameter)
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool ClearConditionalBreakpointStopFlag(ConditionalBreakPointParameter parameter)
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }
        }

        /// <summary>
        /// Program running. Download, reset and pause reach the device, line breakpoints are
        /// refused, and register writes plus conditional breakpoint add and remove still forward.
        /// </summary>
        private class RuningState : EmulationState
        {
            private static RuningState _instance;

            private RuningState()
            {
            }

            public static EmulationState Instance()
            {
                return _instance ?? (_instance = new RuningState());
            }

            public override DeviceStatus Status
            {
                get { return DeviceStatus.Running; }
            }

            public override bool CanDownload
            {
                get { return true; }
            }

            public override bool CanRun
            {
                get { return false; }
            }

            public override bool CanReset
            {
                get { return true; }
            }

            public override bool CanPause
            {
                get { return true; }
            }

            public override bool CanDebug
            {
                get { return false; }
            }

            public override DeviceResult Download(string fileName, DownloadOptions options)
            {
                return DownloadToIce(fileName, options);
            }

            public override DeviceResult Run()
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override DeviceResult Pause()
            {
                return DevicePause();
            }

            public override DeviceResult Reset()
            {
                DeviceResult result = DeviceReset();

                // After a reset, the state moves to Paused unless the device reported Unknown.
                // ChangeState may still turn that into Connected.
                if (result.ErrorCode != MessageCode.Unknown)
                {
                    ChangeState(PausedState.Instance());
                }

                return result;
            }

            public override bool StepInto()
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool StepOver()
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool StepOut()
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool AddBreakPoint(int bpPosition)
            {
                // CanDebug is false here, so all four breakpoint overrides return false without a
                // device call.
                return CanDebug && DeviceAddBreakPoint(bpPosition);
            }

            public override bool AddBreakPoint(string fileName, int lineNumber)
            {
                return CanDebug && DeviceAddBreakPoint(fileName, lineNumber);
            }

            public override bool RemoveBreakPoint(int bpPosition)
            {
                return CanDebug && RemoveBreakPoint(bpPosition);
            }

            public override bool RemoveBreakPoint(string fileName, int lineNumber)
            {
                return CanDebug && DeviceRemoveBreakPoint(fileName, lineNumber);
            }

            public override bool WriteRegister(int address, int value)
            {
                return DeviceWriteRegister(address, value);
            }

            public override bool AddConditionalBreakpoint(ConditionalBreakPointParameter parameter)
            {
                return DeviceAddConditionalBreakpoint(parameter);
            }

            public override bool RemoveConditionalBreakpoint(ConditionalBreakPointParameter parameter)
            {
                return DeviceRemoveConditionalBreakpoint(parameter);
            }

            public override bool ClearConditionalBreakpointStopFlag(ConditionalBreakPointParameter parameter)
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }
        }

        /// <summary>
        /// Target asleep. Download and reset reach the device, and Pause forwards too, but
        /// DeviceService.Pause checks CanPause, which is false here, so that path does not reach
        /// it; all other commands return a None result.
        /// </summary>
        private class SleepingState : EmulationState
        {
            private static SleepingState _instance;

            private SleepingState()
            {
            }

            public static EmulationState Instance()
            {
                return _instance ?? (_instance = new SleepingState());
            }

            public override DeviceStatus Status
            {
                get { return DeviceStatus.Sleeping; }
            }

            public override bool CanDownload
            {
                get { return true; }
            }

            public override bool CanRun
            {
                get { return false; }
            }

            public override bool CanReset
            {
                get { return true; }
            }

            public override bool CanPause
            {
                get { return false; }
            }

            public override bool CanDebug
            {
                get { return false; }
            }

            public override DeviceResult Download(string fileName, DownloadOptions options)
            {
                return DownloadToIce(fileName, options);
            }

            public override DeviceResult Run()
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override DeviceResult Pause()
            {
                return DevicePause();
            }

            public override DeviceResult Reset()
            {
                return DeviceReset();
            }

            public override bool StepInto()
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool StepOver()
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool StepOut()
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool AddBreakPoint(int bpPosition)
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool AddBreakPoint(string fileName, int lineNumber)
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool RemoveBreakPoint(int bpPosition)
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool RemoveBreakPoint(string fileName, int lineNumber)
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool WriteRegister(int address, int value)
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool AddConditionalBreakpoint(ConditionalBreakPointParameter parameter)
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool RemoveConditionalBreakpoint(ConditionalBreakPointParameter parameter)
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool ClearConditionalBreakpointStopFlag(ConditionalBreakPointParameter parameter)
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }
        }

        /// <summary>
        /// The only state with every Can flag true. All commands except StepOut are forwarded to
        /// the target device.
        /// </summary>
        private class PausedState : EmulationState
        {
            private static PausedState _instance;

            private PausedState()
            {
            }

            public static EmulationState Instance()
            {
                return _instance ?? (_instance = new PausedState());
            }

            public override DeviceStatus Status
            {
                get { return DeviceStatus.Paused; }
            }

            public override bool CanDownload
            {
                get { return true; }
            }

            public override bool CanRun
            {
                get { return true; }
            }

            public override bool CanReset
            {
                get { return true; }
            }

            public override bool CanPause
            {
                get { return true; }
            }

            public override bool CanDebug
            {
                get { return true; }
            }

            public override DeviceResult Download(string fileName, DownloadOptions options)
            {
                return DownloadToIce(fileName, options);
            }

            public override DeviceResult Run()
            {
                return DeviceRun();
            }

            public override DeviceResult Pause()
            {
                return DevicePause();
            }

            public override DeviceResult Reset()
            {
                return DeviceReset();
            }

            public override bool StepInto()
            {
                return DeviceStepInto();
            }

            public override bool StepOver()
            {
                return DeviceStepOver();
            }

            public override bool StepOut()
            {
                return new DeviceResult(MessageCode.None, "NY_ICE");
            }

            public override bool AddBreakPoint(int bpPosition)
            {
                return DeviceAddBreakPoint(bpPosition);
            }

            public override bool AddBreakPoint(string fileName, int lineNumber)
            {
                return DeviceAddBreakPoint(fileName, lineNumber);
            }

            public override bool RemoveBreakPoint(int bpPosition)
            {
                return DeviceRemoveBreakPoint(bpPosition);
            }

            public override bool RemoveBreakPoint(string fileName, int lineNumber)
            {
                return DeviceRemoveBreakPoint(fileName, lineNumber);
            }

            public override bool WriteRegister(int address, int value)
            {
                return DeviceWriteRegister(address, value);
            }

            public override bool AddConditionalBreakpoint(ConditionalBreakPointParameter parameter)
            {
                return DeviceAddConditionalBreakpoint(parameter);
            }

            public override bool RemoveConditionalBreakpoint(ConditionalBreakPointParameter parameter)
            {
                return DeviceRemoveConditionalBreakpoint(parameter);
            }

            public override bool ClearConditionalBreakpointStopFlag(ConditionalBreakPointParameter parameter)
            {
                return DeviceClearConditionalBreakpointStopFlag(parameter);
            }
        }
    }
}
