/*
 * Shared result object that the GDB MI visitors fill in. It holds lists for breakpoints,
 * watchpoints, watches and disassembly, a register table, and single values such as memory,
 * location and raw data, with events for location changes and breakpoint hits.
 */
using System;
using System.Collections.Generic;

namespace Quaneno.USBClassLibrary.Devices.Andes
{
    public class ParseResult
    {
        private LocationInfo _location;

        public event Action<LocationInfo> OnLocationChanged;

        public MemoryInfo Memory { get; set; }

        public LocationInfo Location
        {
            get { return _location; }
            // Raises OnLocationChanged only when the new value differs from the stored one by !=,
            // so assigning the same value again raises nothing.
            set
            {
                if (_location != value)
                {
                    _location = value;
                    OnLocationChanged?.Invoke(_location);
                }
            }
        }

        public event System.Action OnBreakpointHit;

        public void BreakpointHit()
        {
            OnBreakpointHit?.Invoke();
        }


        public List<BreakPointInfo> BreakpointList { get; } = new List<BreakPointInfo>();

        public List<WatchPointInfo> WatchPointList { get; } = new List<WatchPointInfo>();

        /// <summary>
        /// Keyed by register name; the register visitors overwrite an entry when the same name is
        /// parsed again.
        /// </summary>
        public Dictionary<string, int> Registers { get; } = new Dictionary<string, int>();
        public string RegistersIndex { get; set; }

        public List<DisassemblyInfo> DisassemblyList { get; } = new List<DisassemblyInfo>();


        public string Data { get; set; }


        public List<WatchInfo> WatchList { get; } = new List<WatchInfo>();

        public List<WatchChildInfo> WatchChildList { get; set; }

        public List<WatchInfo> WatchUpdateList { get; set; }

        public VariableInfo VariableInfo { get; set; }

        public int CurrentWatchIndex { get; set; }

        public string PathExpression { get; set; }
    }
}
