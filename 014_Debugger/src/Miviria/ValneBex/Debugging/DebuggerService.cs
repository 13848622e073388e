using System;
using System.Collections.Generic;
using Debugger.AddIn;
using Miviria.ValneBex.Bookmarks;
using Miviria.ValneBex.Device;
using Miviria.ValneBex.Project;

namespace Miviria.ValneBex.Debugging
{
    /// <summary>
    /// Hands the debugger to the pads and commands, lists the breakpoints among the bookmarks and
    /// gives out the numbers of conditional breakpoints.
    /// </summary>
    public static class DebuggerService
    {
        private static readonly List<int> usedConditionalBreakpointNumbers = new List<int>();
        private static IDebugger currentDebugger;

        /// <summary>
        /// Raised when the current debugger was created.
        /// </summary>
        public static event EventHandler DebuggerChanged;

        /// <summary>
        /// The ICE debugger, created on first use.
        /// </summary>
        public static IDebugger CurrentDebugger
        {
            get
            {
                if (currentDebugger == null)
                {
                    currentDebugger = new QuanenoDebugger();
                    EventHandler handler = DebuggerChanged;
                    if (handler != null)
                    {
                        handler(null, EventArgs.Empty);
                    }
                }
                return currentDebugger;
            }
        }

        /// <summary>
        /// Whether a debug session is on; the device service keeps the flag.
        /// </summary>
        public static bool IsDebuggerWorking
        {
            get { return DeviceService.IsDebuggerWorking; }
            set { DeviceService.IsDebuggerWorking = value; }
        }

        public static IList<BreakpointBookmark> Breakpoints
        {
            get
            {
                var breakpoints = new List<BreakpointBookmark>();
                foreach (SDBookmark bookmark in BookmarkManager.Bookmarks)
                {
                    var breakpoint = bookmark as BreakpointBookmark;
                    if (breakpoint != null)
                    {
                        breakpoints.Add(breakpoint);
                    }
                }
                return breakpoints;
            }
        }

        /// <summary>
        /// The distance of two RAM pages on the bus: a page holds its special function registers and
        /// then its data bytes. 0 when the startup project's body has no RAM layout.
        /// </summary>
        public static int GetMemoryPageOffset()
        {
            if (ProjectService.OpenSolution == null || ProjectService.OpenSolution.StartupProject == null)
            {
                return 0;
            }
            MemoryPadInfo info;
            if (!DeviceService.GetMemoryInformation(ProjectService.GetBodyName(ProjectService.OpenSolution.StartupProject), MemoryTypes.Ram, out info))
            {
                return 0;
            }
            return info.BytesPerPage + info.SfrNumber;
        }

        /// <summary>
        /// Gives out the lowest free number of a conditional breakpoint, from 1 on.
        /// </summary>
        public static int GetConditionalBreakpointNumber()
        {
            lock (usedConditionalBreakpointNumbers)
            {
                int number = 1;
                while (usedConditionalBreakpointNumbers.Contains(number))
                {
                    number++;
                }
                usedConditionalBreakpointNumbers.Add(number);
                return number;
            }
        }

        /// <summary>
        /// Frees the number of a removed conditional breakpoint.
        /// </summary>
        public static void RemoveConditionalBreakpointNumber(int number)
        {
            lock (usedConditionalBreakpointNumbers)
            {
                usedConditionalBreakpointNumbers.Remove(number);
            }
        }
    }
}
