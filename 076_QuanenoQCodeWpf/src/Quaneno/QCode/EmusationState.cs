/*
 * Defines the emulation states as singletons, each a fixed table of which debugger commands are
 * allowed, plus the status it reports. DeviceService switches among them on device status reports,
 * compares them by reference and exposes the current one as IEmulationState. Each class has a
 * private constructor, so Instance is its only object. InitialState differs from the rest: it is
 * created lazily, and every read of its Instance also initializes the current debugger, so each
 * return to the initial state re-initializes the target device.
 */
namespace Quaneno.QCode
{
    /// <summary>
    /// Holds no logic: each subclass answers every Can flag with a constant for its state.
    /// </summary>
    abstract class EmulationState : IEmulationState
    {
        public abstract DeviceStatus Status { get; }

        public abstract bool CanDownload { get; }

        public abstract bool CanRun { get; }

        public abstract bool CanReset { get; }

        public abstract bool CanPause { get; }

        public abstract bool CanStop { get; }

        public abstract bool CanStep { get; }

        public abstract bool CanStepOver { get; }

        public abstract bool CanStepOut { get; }

        public abstract bool CanToggleBreakpoint { get; }
    }


    /// <summary>
    /// State used while no device can be used; every command is refused.
    /// </summary>
    class InitialState : EmulationState
    {
        private InitialState() { }

        /// <summary>
        /// Stays null until the first read of Instance.
        /// </summary>
        private static EmulationState _instance;

        public static EmulationState Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new InitialState();
                }
				// Runs on every read, not only the first, so each Disconnect, unlisted status or
				// synthetic disconnect in DeviceService re-initializes the current debugger, if
				// there is one.
				var debugger = DeviceService.CurrentDebugger;
				debugger?.Initialize();
                return _instance;
            }
        }

        /// <summary>
        /// Reports Disconnected, the only state that does.
        /// </summary>
        public override DeviceStatus Status => DeviceStatus.Disconnected;

        public override bool CanDownload => false;

        public override bool CanRun => false;

        public override bool CanReset => false;

        public override bool CanPause => false;

        public override bool CanStop => false;

        public override bool CanStep => false;

        public override bool CanStepOver => false;

        public override bool CanStepOut => false;

        public override bool CanToggleBreakpoint => false;

    }

    /// <summary>
    /// Singleton state while a program is written to the device; every debugger command waits.
    /// </summary>
    class DownloadingState : EmulationState
    {
        private DownloadingState() { }

        /// <summary>
        /// Created eagerly, and unlike InitialState its getter has no side effects.
        /// </summary>
        public static EmulationState Instance { get; } = new DownloadingState();

        public override DeviceStatus Status => DeviceStatus.Downloading;

        public override bool CanDownload => false;

        public override bool CanRun => false;

        public override bool CanReset => false;

        public override bool CanPause => false;

        public override bool CanStop => false;

        public override bool CanStep => false;

        public override bool CanStepOver => false;

        public override bool CanStepOut => false;

        public override bool CanToggleBreakpoint => false;
    }

    /// <summary>
    /// Singleton state of a connected device that is not running a program.
    /// </summary>
    class DeviceConnectedState : EmulationState
    {
        private DeviceConnectedState() { }

        public static EmulationState Instance { get; } = new DeviceConnectedState();

        /// <summary>
        /// Shares Ready with DeviceResetState, so switching between these two raises
        /// DeviceStatusChanged with Ready as both the old and the new status.
        /// </summary>
        public override DeviceStatus Status => DeviceStatus.Ready;

        public override bool CanDownload => true;

        public override bool CanRun => true;

        /// <summary>
        /// Unlike DeviceResetState, this state refuses Reset, Stop and StepOver but still allows
        /// Step.
        /// </summary>
        public override bool CanReset => false;

        public override bool CanPause => false;

        public override bool CanStop => false;

        public override bool CanStep => true;

        public override bool CanStepOver => false;

        public override bool CanStepOut => false;

        public override bool CanToggleBreakpoint => true;
    }

    /// <summary>
    /// Singleton state of a program stopped at a breakpoint or by Pause: it can go on, step or
    /// stop.
    /// </summary>
    class PausedState : EmulationState
    {
        private PausedState() { }

        public static EmulationState Instance { get; } = new PausedState();

        public override DeviceStatus Status => DeviceStatus.Paused;

        /// <summary>
        /// Download is allowed while paused, which replaces the program in its stopped state.
        /// </summary>
        public override bool CanDownload => true;

        public override bool CanRun => true;

        public override bool CanReset => true;

        /// <summary>
        /// Pause is refused because the program is already stopped.
        /// </summary>
        public override bool CanPause => false;

        public override bool CanStop => true;

        public override bool CanStep => true;

        public override bool CanStepOver => true;

        public override bool CanStepOut => true;

        public override bool CanToggleBreakpoint => true;
    }

    /// <summary>
    /// Singleton state after the device was reset: the program waits at its start.
    /// </summary>
    class DeviceResetState : EmulationState
    {
        private DeviceResetState() { }

        public static EmulationState Instance { get; } = new DeviceResetState();

        public override DeviceStatus Status => DeviceStatus.Ready;

        public override bool CanDownload => true;

        public override bool CanRun => true;

        public override bool CanReset => true;

        public override bool CanPause => false;

        public override bool CanStop => true;

        public override bool CanStep => true;

        public override bool CanStepOver => true;

        /// <summary>
        /// Apart from Status, this differs from PausedState only in refusing StepOut and Pause.
        /// </summary>
        public override bool CanStepOut => false;

        public override bool CanToggleBreakpoint => true;
    }

    /// <summary>
    /// Singleton state of a running program: it can be paused, reset or stopped.
    /// </summary>
    class RuningState : EmulationState
    {
        private RuningState() { }

        public static EmulationState Instance { get; } = new RuningState();

        public override DeviceStatus Status => DeviceStatus.Running;

        /// <summary>
        /// Download and Run are refused until the program is paused, reset or stopped.
        /// </summary>
        public override bool CanDownload => false;

        public override bool CanRun => false;

        public override bool CanReset => true;

        public override bool CanPause => true;

        public override bool CanStop => true;

        public override bool CanStep => false;

        public override bool CanStepOver => false;

        public override bool CanStepOut => false;

        /// <summary>
        /// Breakpoints can be toggled without stopping the program.
        /// </summary>
        public override bool CanToggleBreakpoint => true;
    }

    /// <summary>
    /// Singleton state of a program whose chip sleeps: it can be woken by Pause, reset or
    /// stopped.
    /// </summary>
    class SleepingState : EmulationState
    {
        private SleepingState() { }

        public static EmulationState Instance { get; } = new SleepingState();

        /// <summary>
        /// Every flag matches RuningState; only the reported status differs.
        /// </summary>
        public override DeviceStatus Status => DeviceStatus.Sleeping;

        public override bool CanDownload => false;

        public override bool CanRun => false;

        public override bool CanReset => true;

        public override bool CanPause => true;

        public override bool CanStop => true;

        public override bool CanStep => false;

        public override bool CanStepOver => false;

        public override bool CanStepOut => false;

        public override bool CanToggleBreakpoint => true;
    }
}
