using System;
using System.Collections.Generic;
using System.IO;
using Debugger.DebugInfomation;
using Miviria.ValneBex.Debugging;
using Miviria.ValneBex.Device;
using Miviria.ValneBex.Project;
using Quaneno.USBClassLibrary;
using DeviceService = Miviria.ValneBex.Device.DeviceService;

namespace Debugger.AddIn
{
    /// <summary>
    /// The debugger of the ICE emulators. A breakpoint on a source line is set at the program
    /// addresses of the line, which the debug information of the startup project gives: the
    /// listing and debug info files that the assembler wrote beside the project's entry file (an
    /// ELF file for the ELF families). Conditional breakpoints go to the device as they are.
    /// </summary>
    public class QuanenoDebugger : IDebugger
    {
        private readonly List<Breakpoint> _breakpoints = new List<Breakpoint>();
        private IDebugInformationProvider _debugInformationProvider;
        private string _debugInformationBody;

        public event EventHandler DebugStarting;

        public event EventHandler DebugStarted;

        public event EventHandler DebuggerStep;

        public event EventHandler DebugStopped;

        public bool IsProcessRunning
        {
            get { return DeviceService.IceState.Status == DeviceStatus.Running; }
        }

        public bool AddBreakpoint(BreakpointBookmark bookmark)
        {
            IDebugInformationProvider provider = GetDebugInformationProvider();
            if (provider == null)
            {
                return false;
            }
            // The bookmark's line is 0-based, the debug information's 1-based.
            var breakpoint = new Breakpoint(bookmark.FileName, bookmark.LineNumber + 1, bookmark.ColumnNumber, bookmark.IsEnabled, bookmark.Condition);
            if (!breakpoint.SetBreakPoint(provider, true))
            {
                return false;
            }
            _breakpoints.Add(breakpoint);
            return true;
        }

        public bool RemoveBreakpoint(string fileName, int line, int column)
        {
            IDebugInformationProvider provider = GetDebugInformationProvider();
            if (provider == null)
            {
                return false;
            }
            var breakpoint = _breakpoints.Find(b => b.Parameter == null && b.Line == line
                && string.Equals(b.FileName, fileName, StringComparison.OrdinalIgnoreCase))
                ?? new Breakpoint(fileName, line, column, false);
            if (!breakpoint.SetBreakPoint(provider, false))
            {
                return false;
            }
            _breakpoints.Remove(breakpoint);
            return true;
        }

        public bool AddConditionalBreakpoint(BreakpointBookmark bookmark)
        {
            var breakpoint = new Breakpoint(bookmark.FileName, bookmark.LineNumber, bookmark.ColumnNumber, bookmark.IsEnabled, bookmark.Condition, bookmark.Parameter);
            if (!breakpoint.SetBreakPoint(_debugInformationProvider, true))
            {
                return false;
            }
            _breakpoints.Add(breakpoint);
            return true;
        }

        public bool RemoveConditionalBreakpoint(BreakpointBookmark bookmark)
        {
            var breakpoint = _breakpoints.Find(b => b.Parameter == bookmark.Parameter)
                ?? new Breakpoint(bookmark.FileName, bookmark.LineNumber, bookmark.ColumnNumber, false, bookmark.Condition, bookmark.Parameter);
            if (!breakpoint.SetBreakPoint(_debugInformationProvider, false))
            {
                return false;
            }
            _breakpoints.Remove(breakpoint);
            return true;
        }

        public bool GetMemoryInformation(string bodyName, MemoryTypes type, out MemoryPadInfo memoryPadInfo)
        {
            return DeviceService.GetMemoryInformation(bodyName, type, out memoryPadInfo);
        }

        /// <summary>
        /// The debug information of the startup project, parsed on first use and again when the
        /// project's body changed; null without a project, a provider for its body or the files.
        /// </summary>
        private IDebugInformationProvider GetDebugInformationProvider()
        {
            var project = ProjectService.OpenSolution == null ? null : ProjectService.OpenSolution.StartupProject as NyBuildBasedProject;
            if (project == null)
            {
                return null;
            }
            string bodyName = ProjectService.GetBodyName(project);
            if (string.IsNullOrEmpty(bodyName))
            {
                return null;
            }
            if (_debugInformationProvider != null && _debugInformationProvider.AlreadyParsed && bodyName == _debugInformationBody)
            {
                return _debugInformationProvider;
            }

            IDebugInformationProvider provider = DebugInfomationFactory.CreateDebugInformationProvider(bodyName);
            string entryPath = project.GetEvaluatedProperty("EntryPath");
            if (provider == null || string.IsNullOrEmpty(entryPath))
            {
                return null;
            }
            if (!Path.IsPathRooted(entryPath) && !string.IsNullOrEmpty(project.FileName))
            {
                // A relative entry file is in the project's folder.
                entryPath = Path.Combine(Path.GetDirectoryName(project.FileName), entryPath);
            }
            bool parsed = provider is QuanenoElfDebugInformationProvider
                ? provider.ParseDebugInformation(Path.ChangeExtension(entryPath, ".elf"))
                : provider.ParseDebugInformation(Path.ChangeExtension(entryPath, ".lst"), Path.ChangeExtension(entryPath, ".dbg"));
            if (!parsed)
            {
                return null;
            }
            _debugInformationProvider = provider;
            _debugInformationBody = bodyName;
            return provider;
        }
    }
}
