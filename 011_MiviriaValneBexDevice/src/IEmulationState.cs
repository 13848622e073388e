/*
 * Sets the contract each emulation state fulfils: the Can flags say which requests the state
 * accepts, download, run, pause and reset answer with a DeviceResult, and stepping, breakpoints
 * and register writes answer with a bool.
 */
using Quaneno.USBClassLibrary;
using DownloadOptions = Quaneno.QCode.Wpf.Service.DownloadOptions;

namespace Miviria.ValneBex.Device
{
    /// <summary>
    /// A state of the emulation (initial, connected, downloading, running, sleeping, paused): what
    /// it allows and how it answers each request to the device.
    /// </summary>
    public interface IEmulationState
    {
        DeviceStatus Status { get; }

        bool IsBusy { get; }

        bool CanDownload { get; }

        bool CanRun { get; }

        bool CanReset { get; }

        bool CanPause { get; }

        bool CanDebug { get; }

        /// <summary>
        /// DownloadOptions is the alias declared above, from the QCode WPF service.
        /// </summary>
        DeviceResult Download(string fileName, DownloadOptions options);

        DeviceResult Run();

        DeviceResult Pause();

        DeviceResult Reset();

        bool StepInto();

        bool StepOver();

        bool StepOut();

        /// <summary>
        /// A breakpoint is set by position or by source file and line; each overload has a matching
        /// removal below.
        /// </summary>
        bool AddBreakPoint(int bpPosition);

        bool AddBreakPoint(string fileName, int lineNumber);

        bool RemoveBreakPoint(int bpPosition);

        bool RemoveBreakPoint(string fileName, int lineNumber);

        bool WriteRegister(int address, int value);

        /// <summary>
        /// A ConditionalBreakPointParameter names the breakpoint to add, remove or clear the stop
        /// flag of.
        /// </summary>
        bool AddConditionalBreakpoint(ConditionalBreakPointParameter parameter);

        bool RemoveConditionalBreakpoint(ConditionalBreakPointParameter parameter);

        bool ClearConditionalBreakpointStopFlag(ConditionalBreakPointParameter parameter);
    }
}
