/*
 * Declares the debugger contract: downloading a project, execution control, watches and the
 * register table. Most commands have a Boolean Can property beside them for callers to check
 * first, and Close pairs with IsClosed. State changes go outward through three settable callbacks,
 * for the DebugMode, an ExecuseResult and the RegisterColleciton.
 */
using Quaneno.QCode.Core.Project;
using Quaneno.QCode.Compiler;
using Quaneno.USBClassLibrary;
using System;
using System.Collections.Generic;

namespace Quaneno.QCode.Wpf.Service.Debug
{
    public interface IDebugger
    {
        DebugMode Mode { get; }
        IDevice Device { get; }
        void AddWatch(WatchItem item);
        IBuildingResult BuildingResult { get; set; }
        void RemoveWatch(WatchItem item);
        Boolean CanDownload { get; }
        Boolean CanDownloadSPI { get; }
        Boolean IsClosed { get; }
        void Close();
        Boolean Download(IProject project);
        Boolean DownloadSPI(IProject project);
        Boolean CanFreeRun { get; }
        Boolean FreeRun();
        Boolean CanRun { get; }
        Boolean Run();
        Boolean CanReset { get; }
        void Reset();
        Boolean CanPause { get; }
        void Pause();
        Boolean CanStop { get; }
        void Stop();
        Boolean CanStep { get; }
        void Step();
        Boolean CanStepOver { get; }
        void StepOver();
        Boolean CanStepOut { get; }
        void StepOut();
        void Initialize();
        Boolean CanToggleBreakpoint { get; }
        RegisterColleciton RegTable { get; }
        List<WatchItem> Watches { get; set; } 
        /// <summary>
        /// These callbacks are settable properties, not events, so assigning one replaces any
        /// handler set before it rather than adding to it.
        /// </summary>
        Action<DebugMode> RaiseModeChage { get; set; }
        Action<ExecuseResult> OnExecused { get; set; }
        Action<RegisterColleciton> OnRegisterTableChange { get; set; }
    }
}
