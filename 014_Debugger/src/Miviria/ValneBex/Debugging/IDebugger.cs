using System;
using Miviria.ValneBex.Device;

namespace Miviria.ValneBex.Debugging
{
    /// <summary>
    /// The debugger of the workbench: sets the breakpoints of the bookmarks on the target and tells
    /// the pads when a session starts, steps and stops.
    /// </summary>
    public interface IDebugger
    {
        event EventHandler DebugStarting;

        event EventHandler DebugStarted;

        event EventHandler DebuggerStep;

        event EventHandler DebugStopped;

        /// <summary>
        /// Whether the target runs its program.
        /// </summary>
        bool IsProcessRunning { get; }

        bool AddBreakpoint(BreakpointBookmark bookmark);

        /// <summary>
        /// Removes the breakpoint of a source line (1-based).
        /// </summary>
        bool RemoveBreakpoint(string fileName, int line, int column);

        bool AddConditionalBreakpoint(BreakpointBookmark bookmark);

        bool RemoveConditionalBreakpoint(BreakpointBookmark bookmark);

        /// <summary>
        /// The page layout of a memory of the body, for the memory pad.
        /// </summary>
        bool GetMemoryInformation(string bodyName, MemoryTypes type, out MemoryPadInfo memoryPadInfo);
    }
}
