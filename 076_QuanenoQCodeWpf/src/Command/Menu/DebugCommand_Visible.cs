/*
 * Menu commands that download, run, pause, step and otherwise drive the debugger, most of them
 * recomputing a Visible flag inside CanExecute. The download and run commands share one path. When
 * GetNeedBuild returns false they act on the existing build result at once. Otherwise
 * IsReadyToBuild prepares the project, a handler is attached to Builder.BuildCompleted and a build
 * starts; the handler acts only on a successful result and then detaches itself. Debugger mode,
 * download ability and the builder's busy flag gate each CanExecute.
 */
using System;
using Quaneno.QCode.Wpf.Service;

namespace Quaneno.QCode.Wpf.Command.Menu
{
    /// <summary>
    /// Adds a bindable Visible flag to DebugCommand; subclasses assign it inside CanExecute, so
    /// visibility is recomputed each time executability is queried.
    /// </summary>
    public class DebugCommand_Visible : DebugCommand
    {
        /// <summary>
        /// Starts true, so a command is shown until a subclass's CanExecute sets it otherwise.
        /// </summary>
        private bool _Visible = true;
        public DebugCommand_Visible(Model.DataService service, Service.DebugService debug, Service.FileService file, Service.BuildService build) : base(service, debug, file,build)
        {

        }
        public bool Visible
        {
            get { return _Visible; }
            set
            {
                // Raising PropertyChanged only on a real change keeps bindings quiet when
                // CanExecute assigns the same value again on every requery.
                if (_Visible != value)
                {
                    _Visible = value;
                    RaisePropertyChanged(nameof(Visible));
                }
            }
        }
    }
    /// <summary>
    /// Downloads the build result to a Romter target, building first when GetNeedBuild returns
    /// true.
    /// </summary>
    public class DebugCommand_Download : DebugCommand_Visible
    {
        public DebugCommand_Download(Model.DataService service, Service.DebugService debug, Service.FileService file,Service.BuildService build, Core.Service.ChipService chips) : base(service, debug, file,build)
        {
            this.Chips = chips;
        }
        Core.Service.ChipService Chips { get; }
        public override bool CanExecute(object parameter)
        {
            // Visible doubles as a gate. It is the last term of the result, so a busy debugger or
            // a non-Romter target leaves the command both hidden and disabled.
            Visible = Debugger.Mode == DebugMode.None
                && DeviceService.Target == DeviceTypes.Romter;
            return !Service.IsNull && Service.CanBuild  && DeviceService.IceState.CanDownload && !Builder.IsBuilding && Debugger.CanDownload && Visible;
        }

        public override void Run(Core.Project.IProject current)
        {
            // No build needed, so the existing Builder.BuildResult is downloaded at once and
            // preparation is skipped.
            if (!GetNeedBuild(current))
            {
                this.Debugger.Download(current,Builder.BuildResult);
                return;
            }
            else
            {
                if (IsReadyToBuild(current))
                {
                    // The handler is attached before Build is called, so a completion raised
                    // during that call is still seen. If IsReadyToBuild fails, nothing is attached
                    // and no build starts.
                    Builder.BuildCompleted += Builder_BuildCompleted;
                    Builder.Build(current, Chips);
                }
            }
        }

        /// <summary>
        /// One-shot completion handler. It resets DeviceService.HashCode to 0 and downloads only on
        /// Success. The finally block detaches it even when Download throws, so it cannot fire
        /// again on a later build.
        /// </summary>
        private void Builder_BuildCompleted(Compiler.IBuildingResult e)
        {
            try
            {
                DeviceService.HashCode = 0;
                if (e.Result == Compiler.CompileResultCode.Success)
                {

                    // Uses Builder.CurrentProject because the handler receives only the build
                    // result, not the project.
                    Debugger.Download(Builder.CurrentProject, Builder.BuildResult);
                }
            }
            finally
            {
                Builder.BuildCompleted -= Builder_BuildCompleted;
            }
        }
    }
    /// <summary>
    /// Downloads SPI flash data for F1026 or F1008C chips on an NXProgrammer target, building first
    /// when needed.
    /// </summary>
    public class DebugCommand_FullDownload : DebugCommand_Visible
    {
        public DebugCommand_FullDownload(Model.DataService service, Service.DebugService debug, Service.FileService file, Service.BuildService build, Core.Service.ChipService chips) : base(service, debug, file, build)
        {
            this.Chips = chips;
        }
        Core.Service.ChipService Chips { get; }
        public override bool CanExecute(object parameter)
        {
            // ready starts false and only the GetData callback can set it, so the command stays
            // disabled if the callback does not run.
            bool ready = false;
            Service.GetData((project, e) =>
            {
                ready = IsVisible(project);
            });
            return ready && Service.CanBuild && DeviceService.IceState.CanDownload && !Builder.IsBuilding && Debugger.CanDownload;
        }

        /// <summary>
        /// True only when the debugger is idle, the target is NXProgrammer and the chip family is
        /// F1026 or F1008C. A null project or chip gives a null family, which matches neither, so
        /// the result is false.
        /// </summary>
        public bool IsVisible(Core.Project.IProject current)
        {
            if (Debugger.Mode == DebugMode.None && DeviceService.Target == DeviceTypes.NXProgrammer)
            {
                if (current?.CurrentChip?.Family != Quaneno.Core.ChipFamily.F1026
                && current?.CurrentChip?.Family != Quaneno.Core.ChipFamily.F1008C)
                {
                    return false;
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        public override void Run(Core.Project.IProject current)
        {
            // When SPI1 data access mode is not System, the message is shown unless it was
            // suppressed for today. The download goes on whatever the dialog returns.
            if (current.Options.SPIFlash.SPI1.DataAccessMode != Core.SPIModeOption.System && !ApplicationSetting.DisableTody_SPI1)
            {
                var vm = new ViewModel.Message.LimitedMessageWindowViewModel() { Text = MessageService.GetMessage(128) };
                // The suppression choice is stored only when the dialog returns true; false or
                // null leaves the setting unchanged.
                if (ShowDialogService.ShowDialog<View.Message.LimitedMessageWindow>(vm, true) == true)
                {
                    ApplicationSetting.DisableTody_SPI1 = vm.DisabledToday;
                }
            }

            if (!GetNeedBuild(current))
            {
                this.Debugger.DownloadSPI(current);
                return;
            }
            else
            {
                if (IsReadyToBuild(current))
                {
                    Builder.BuildCompleted += Builder_BuildCompleted;
                    Builder.Build(current, Chips);
                }
            }
        }

        /// <summary>
        /// Same one-shot pattern as the download command, but on success it calls DownloadSPI for
        /// the project the builder just built.
        /// </summary>
        private void Builder_BuildCompleted(Compiler.IBuildingResult e)
        {
            try
            {
                DeviceService.HashCode = 0;
                if (e.Result == Compiler.CompileResultCode.Success)
                {
                    Debugger.DownloadSPI(Builder.CurrentProject);
                }
            }
            finally
            {
                Builder.BuildCompleted -= Builder_BuildCompleted;
            }
        }
    }

    /// <summary>
    /// SPI flash download for F0614 chips on any target other than NXProgrammer.
    /// </summary>
    public class DebugCommand_DownloadSpiFlash : DebugCommand_Visible
    {
        public DebugCommand_DownloadSpiFlash(Model.DataService service, Service.DebugService debug, Service.FileService file, Service.BuildService build, Core.Service.ChipService chips) : base(service, debug, file,build)
        {
            this.Chips = chips;
        }
        Core.Service.ChipService Chips { get; }
        public override bool CanExecute(object parameter)
        {
            bool ready = false;
            Service.GetData((project, e) =>
            {
                ready = IsVisible(project);
            });
            return ready && Service.CanBuild && DeviceService.IceState.CanDownload && !Builder.IsBuilding && Debugger.CanDownloadSPI;
        }
        public bool IsVisible(Core.Project.IProject obj)
        {
            // Requires an idle debugger and a project. If Debugger is null, Debugger?.Mode yields
            // null, which does not equal None, so the result is false.
            if (Debugger?.Mode == DebugMode.None && obj != null)
            {
                if (obj.CurrentChip?.Family == Quaneno.Core.ChipFamily.F0614)
                {
                    return DeviceService.Target != DeviceTypes.NXProgrammer;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }
        public override void Run(Core.Project.IProject current)
        {
            // An empty project memory stops the command with message M0036 before any build or
            // download.
            if (current.Memory.IsNull)
            {
                MessageService.Show("M0036");
                return;
            }
            if (!GetNeedBuild(current))
            {
                this.Debugger.DownloadSPI(current);
                return;
            }
            else
            {
                if (IsReadyToBuild(current))
                {
                    Builder.BuildCompleted += Builder_BuildCompleted;
                    Builder.Build(current, Chips);
                }
            }
        }

        /// <summary>
        /// HashCode is cleared even when the build fails; the SPI download runs only on Success.
        /// </summary>
        private void Builder_BuildCompleted(Compiler.IBuildingResult e)
        {
            try
            {
                DeviceService.HashCode = 0;
                if (e.Result == Compiler.CompileResultCode.Success)
                {
                    Debugger.DownloadSPI(Builder.CurrentProject);
                }
            }
            finally
            {
                Builder.BuildCompleted -= Builder_BuildCompleted;
            }
        }
    }
    /// <summary>
    /// Starts debugging on chips that support RPTT, building first when needed.
    /// </summary>
    public class DebugCommand_Run : DebugCommand_Visible
    {
        public DebugCommand_Run(Model.DataService service, Service.DebugService debug, Service.FileService file, Service.BuildService build, Core.Service.ChipService chips) : base(service, debug, file, build)
        {
            this.Chips = chips;
        }
        Core.Service.ChipService Chips { get; }
        public override bool CanExecute(object parameter)
        {
            // Hidden only while free-running; visibility does not enter the enabled result.
            Visible = Debugger.Mode != DebugMode.FreeRun;
            bool canDebug = false;
            Service.GetData((current, e) =>
            {
                // A null project or chip collapses to false through ??, so the command is disabled
                // instead of throwing.
                canDebug = current?.CurrentChip?.Supports(Core.Service.Chip.QCodeFunction.RPTT) ?? false;
            });
            return canDebug && Service.CanBuild && !Builder.IsBuilding && Debugger.CanRun;
        }

        public override void Run(Core.Project.IProject current)
        {
            // A dirty editor during a debug session only shows message 67; execution carries on to
            // the checks below.
            if (Debugger.Mode == DebugMode.Debug && Editor.LayoutManager.Content.IsDirty)
            {
                MessageService.Show(67);
            }

            if (current.CurrentChip?.Supports(Core.Service.Chip.QCodeFunction.RPTT) ?? false)
            {
                // On an RPTT chip with EnablePD0PD1 set, the run is refused with message 110
                // before any dialog or build.
                if (current.IoPinManager?.EnablePD0PD1??false)
                {
                    MessageService.Show(110);
                    return;
                }
            }

            if (current.Options.SPIFlash.SPI1.DataAccessMode != Core.SPIModeOption.System && !ApplicationSetting.DisableTody_SPI1)
            {
                var vm = new ViewModel.Message.LimitedMessageWindowViewModel() { Text = MessageService.GetMessage(128) };
                if (ShowDialogService.ShowDialog<View.Message.LimitedMessageWindow>(vm, true) == true)
                {
                    ApplicationSetting.DisableTody_SPI1 = vm.DisabledToday;
                }
            }

            // Same build-or-act split as the download commands, here calling Debugger.Run with the
            // build result.
            if (!GetNeedBuild(current))
            {
                this.Debugger.Run(current,Builder.BuildResult);
                return;
            }
            else
            {
                if (IsReadyToBuild(current))
                {
                    Builder.BuildCompleted += Builder_BuildCompleted;
                    Builder.Build(current, Chips);
                }
            }

        }

        private void Builder_BuildCompleted(Compiler.IBuildingResult e)
        {
            try
            {
                DeviceService.HashCode = 0;
                if (e.Result == Compiler.CompileResultCode.Success)
                {
                    Debugger.Run(Builder.CurrentProject,Builder.BuildResult);
                }
            }
            finally
            {
                Builder.BuildCompleted -= Builder_BuildCompleted;
            }
        }
    }
    /// <summary>
    /// Free-run counterpart of DebugCommand_Run, with no RPTT requirement.
    /// </summary>
    public class DebugCommand_FreeRun : DebugCommand_Visible
    {
        public DebugCommand_FreeRun(Model.DataService service, Service.DebugService debug, Service.FileService file, Service.BuildService build, Core.Service.ChipService chips) : base(service, debug, file, build)
        {
            this.Chips = chips;
        }
        Core.Service.ChipService Chips { get; }
        public override bool CanExecute(object parameter)
        {
            // Hidden during a Debug session. Visible is not part of the enabled result, so the
            // command can be enabled while hidden.
            Visible = Debugger.Mode != DebugMode.Debug;
            return Service.CanBuild  && !Builder.IsBuilding && Debugger.CanFreeRun;
        }

        public override void Run(Core.Project.IProject current)
        {
            // EnablePD0PD1 refuses free run with message 117 on every chip, whereas
            // DebugCommand_Run checks it only for RPTT chips.
            if (current.IoPinManager?.EnablePD0PD1??false)
            {
                MessageService.Show(117);
                return;
            }
            if (current.Options.SPIFlash.SPI1.DataAccessMode != Core.SPIModeOption.System && !ApplicationSetting.DisableTody_SPI1)
            {
                var vm = new ViewModel.Message.LimitedMessageWindowViewModel() { Text = MessageService.GetMessage(128) };
                if (ShowDialogService.ShowDialog<View.Message.LimitedMessageWindow>(vm, true) == true)
                {
                    ApplicationSetting.DisableTody_SPI1 = vm.DisabledToday;
                }
            }

            if (!GetNeedBuild(current))
            {
                this.Debugger.FreeRun(current,Builder.BuildResult);
                return;
            }
            else
            {
                if (IsReadyToBuild(current))
                {
                    Builder.BuildCompleted += Builder_BuildCompleted;
                    Builder.Build(current, Chips);
                }
            }
        }

        private void Builder_BuildCompleted(Compiler.IBuildingResult e)
        {
            try
            {
                DeviceService.HashCode = 0;
                if (e.Result == Compiler.CompileResultCode.Success)
                {
                    Debugger.FreeRun(Builder.CurrentProject,Builder.BuildResult);
                }
            }
            finally
            {
                Builder.BuildCompleted -= Builder_BuildCompleted;
            }
        }
    }
    /// <summary>
    /// This command and the ones below pass null for the file service and override Execute to call
    /// the debugger directly, with no build step.
    /// </summary>
    public class DebugCommand_Pause : DebugCommand
    {
        public DebugCommand_Pause(Model.DataService service, Service.DebugService debug, Service.BuildService builder) : base(service, debug,null,builder)
        {
        }

        public override bool CanExecute(object parameter)
        {
            return !Service.IsNull  && Debugger.CanPause && !Builder.IsBuilding;
        }
        public override void Execute(object parameter)
        {
            this.Debugger.Pause();
        }
    }
    public class DebugCommand_Reset : DebugCommand
    {
        public DebugCommand_Reset(Model.DataService service, Service.DebugService debug, Service.BuildService builder) : base(service, debug,null,builder)
        {
        }

        public override bool CanExecute(object parameter)
        {
            return !Service.IsNull && Debugger.CanReset && !Builder.IsBuilding;
        }
        public override void Execute(object parameter)
        {
            this.Debugger.Reset();
        }
    }
    public class DebugCommand_Stop : DebugCommand
    {
        public DebugCommand_Stop(Model.DataService service, Service.DebugService debug, Service.BuildService builder) : base(service, debug,null,builder)
        {
        }

        public override bool CanExecute(object parameter)
        {
            return !Service.IsNull  && Debugger.CanStop && !Builder.IsBuilding;
        }
        public override void Execute(object parameter)
        {
            this.Debugger.Stop();
        }
    }
    public class DebugCommand_Step : DebugCommand_Visible
    {
        public DebugCommand_Step(Model.DataService service, Service.DebugService debug, Service.BuildService builder) : base(service, debug, null, builder)
        {
        }

        public override bool CanExecute(object parameter)
        {
            Visible = Debugger.Mode == DebugMode.Debug;
            // Stepping also requires that GetNeedBuild report no rebuild for the current project.
            return !Service.IsNull && Debugger.CanStep && !Builder.IsBuilding && !GetNeedBuild(Service.CurrentProject);
        }
        public override void Execute(object parameter)
        {
            this.Debugger.Step();
        }
    }
    public class DebugCommand_ToggleBreakpoint : DebugCommand
    {
        public DebugCommand_ToggleBreakpoint(Model.DataService service, Service.DebugService debug, Service.BuildService builder) : base(service, debug,null,builder)
        {
        }

        public override bool CanExecute(object parameter)
        {
            return !Service.IsNull && !Builder.IsBuilding && Debugger.CanToggleBreakpoint;
        }
        public override void Execute(object parameter)
        {
            DebugService.ToggleBreakpoint();
        }
    }
    public class DebugCommand_ClearBreakpoint : DebugCommand
    {
        public DebugCommand_ClearBreakpoint(Model.DataService service, Service.DebugService debug, Service.BuildService builder) : base(service, debug,null,builder)
        {
        }

        public override bool CanExecute(object parameter)
        {
            // Enabled only when the editor content has at least one breakpoint. A null content or
            // list makes the lifted comparison false.
            return !Service.IsNull && !Builder.IsBuilding && Editor.LayoutManager.Content?.Breakpoints?.Count > 0;
        }
        public override void Execute(object parameter)
        {
            DebugService.ClearBreakpoint();
        }
    }
    public class DebugCommand_AddToWatch : DebugCommand_Visible
    {
        public DebugCommand_AddToWatch(Model.DataService service, Service.DebugService debug, Service.BuildService builder) : base(service, debug,null,builder)
        {
        }

        public override bool CanExecute(object parameter)
        {
            // Visible follows Debug mode but is not part of the enabled result, which depends on
            // CanAddWatch and a non-empty selection.
            Visible = Debugger.Mode == DebugMode.Debug;
            return !Service.IsNull  && Debugger.CanAddWatch && !Editor.LayoutManager.NullSelection;
        }
        public override void Execute(object parameter)
        {
            // The caret text is trimmed of surrounding whitespace; if GetCaretText returns null,
            // null is passed to WatchItem.
            var selection = Editor.LayoutManager.GetCaretText()?.Trim();
            Debugger.AddWatch(new WatchItem(selection));
        }
    }

}
