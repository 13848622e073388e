namespace Quaneno.QCode
{
    abstract class EmulationState : IEmulationState
    {
        public abstract Quaneno.USBClassLibrary.DeviceStatus Status { get; }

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
    /// Singleton state for no usable device, in which every debugger command is disabled.
    /// </summary>
    class InitialState : EmulationState
    {
        private InitialState() { }

        private static EmulationState _instance;

        public static EmulationState Instance
        {
            get
            {
                // The lazy creation is not guarded by a lock, so this getter is meant to be used
                // from one thread.
                if (_instance == null)
                {
                    _instance = new InitialState();
                }
				// Each time the instance is fetched it re-initializes the current debugger, not
				// only the first time, and it does nothing when there is no target.
				var debugger = DeviceService.CurrentDebugger;
				debugger?.Initialize();
                return _instance;
            }
        }

        /// <summary>
        /// This state reports Disconnected, so entering it raises DeviceStatusChanged with
        /// Disconnected as the new status.
        /// </summary>
        public override Quaneno.USBClassLibrary.DeviceStatus Status => Quaneno.USBClassLibrary.DeviceStatus.Disconnected;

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
}
