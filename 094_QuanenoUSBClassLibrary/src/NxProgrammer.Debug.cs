// Stand-in: the NX programmer's source-level debug session (GDB/MI through the ICEman server,
// with watches and symbol breakpoints). How that session is started on the adapter is not in
// these sources, so every call answers "no device".
using System.Collections.Generic;

namespace Quaneno.USBClassLibrary
{
    public partial class NxProgrammer
    {
        private readonly LocationInfo noStopLocation = new LocationInfo();

        /// <summary>
        /// Where the program stopped last.
        /// </summary>
        public new LocationInfo CurrentLocation => this.noStopLocation;

        /// <summary>
        /// Loads the program with its debug information into the evaluation chip.
        /// </summary>
        public IDeviceResult Download(string dbg, string bin, object owner)
        {
            return this.CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
        }

        /// <summary>
        /// Runs to the next source line, stepping over calls.
        /// </summary>
        public IDeviceResult Next()
        {
            return this.CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
        }

        /// <summary>
        /// Ends the debug session.
        /// </summary>
        public IDeviceResult Stop()
        {
            return this.CreateDeviceResult(MessageCode.DEVICE_DISCONNECT, false);
        }

        /// <summary>
        /// Restarts the sleep timer of the chip after a step.
        /// </summary>
        public bool Reset_sleep_time_init() => false;

        /// <summary>
        /// The breakpoint set, or null when none could be set.
        /// </summary>
        public BreakPointInfo AddBreakPoint(string symbol) => null;

        public new BreakPointInfo AddBreakPoint(string fileName, int lineNumber) => null;

        public BreakPointInfo InsertTempBreakpoint(string symbol) => null;

        public bool BreakPointIsEnabled(BreakPointInfo breakpoint, bool enabled) => false;

        /// <summary>
        /// The watch added, or null when it could not be added.
        /// </summary>
        public WatchInfo AddWatch(string symbol) => null;

        public bool GetChildList(string varName, out List<WatchChildInfo> childInfos)
        {
            childInfos = new List<WatchChildInfo>();
            return false;
        }

        public bool UpdateWatchList(out IList<WatchInfo> list)
        {
            list = new List<WatchInfo>();
            return false;
        }

        /// <summary>
        /// Reads the registers and the memory blocks of the given peripherals.
        /// </summary>
        public bool GetRegisterOnly(out Dictionary<string, int> registers, out List<MemoryInfo> memories, params string[] socs)
        {
            registers = new Dictionary<string, int>();
            memories = new List<MemoryInfo>();
            return false;
        }
    }
}
