/*
 * Adds voice sections to the project from files the user picks, and plays the selected voice
 * section as a demo. Execute opens a file dialog, then runs AddVoices on a background task while a
 * modal progress dialog is open. AddVoices marshals each new section onto the UI thread and loads
 * its file. The per-format subclasses supply the default section, the option copy and the undo
 * action. Undo works in two steps: sections are backed up before the change and after it, and the
 * action is pushed only when the two snapshots differ.
 */
using Quaneno.Core;
using Quaneno.Gui.Wpf;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Undo;
using Quaneno.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using OptionFactory = Quaneno.SpiEncoder.Factory.OptionFactory;

namespace Quaneno.SpiEncoder.Command
{
    /// <summary>
    /// Base for the per-format add commands; subclasses decide what a new section looks like and
    /// which undo action records it.
    /// </summary>
    internal abstract class Abstract_VoiceSection_AddCommand : Abstract_Window_MenuItemCommand, IVoiceSection_AddCommand
    {
        /// <summary>
        /// Undo action set by BackupSections and read by PushAction; it stays null until
        /// BackupSections has run.
        /// </summary>
        private INormal_Section_Action _action;

        /// <summary>
        /// Appends one new section with the format's default encoding settings; AddVoices calls it
        /// through the UI dispatcher.
        /// </summary>
        public abstract void AddVoiceSection();
        /// <summary>
        /// Copies the current view model choices into the last section in the list, so it must run
        /// right after that section was appended and its path set.
        /// </summary>
        protected abstract void SetOption();
        protected abstract INormal_Section_Action GenerateAction();

        protected Abstract_VoiceSection_AddCommand(ViewModel viewModel) : base(viewModel, MenuItemType.VoiceSection_Add, true){ }


        /// <summary>
        /// Must precede PushAction; calling it again replaces the earlier snapshot, so any undo
        /// state not yet pushed is discarded.
        /// </summary>
        public void BackupSections() { _action = GenerateAction(); _action.BackupUndoSections(); }

        /// <summary>
        /// With isPush false the redo snapshot is still taken and the action returned, leaving the
        /// push to the caller; if BackupSections never ran, this returns null and pushes nothing.
        /// </summary>
        public IUndoable PushAction(bool isPush = true)
        {
            _action?.BackupRedoSections();
            // The non-short-circuit & evaluates both sides; a null _action makes the left side
            // false, so nothing is pushed.
            if (_action?.CompareSections() == false & isPush)
                ViewModel.UndoManager.Push(_action);
            return _action;
        }


        protected override void Execute()
        {
            var dialog = Settings.VoiceFileDialog;
            dialog.Title = ViewModel.Commands[MenuItemType].Title;
            dialog.Multiselect = true;
            // Lets the project status choose the dialog's starting directory before it is shown.
            ViewModel.ProjectStatus.InitializationDirectory(dialog);

            // Any result other than OK leaves the project untouched.
            if (dialog.Invoke(Settings.GetWpf32Window) != System.Windows.Forms.DialogResult.OK) return;

            var tokenSource = new CancellationTokenSource();
            var progressBarDialog = new ProgressBarDialog(tokenSource)
            {
                Title = ViewModel.Commands[MenuItemType].Title,
                Owner = Window,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                ProgressingText = ViewModel.Commands[MenuItemType].ToolBarToolTip,
                CanClose = true
            };

            // Progress reports arrive from the worker task, so each one is forwarded to the
            // dialog's dispatcher synchronously at Send priority.
            var progressHandler = new OnceProgressHandler(new RelayProgressHandler(
                (int progress, object state) =>
                    progressBarDialog.Dispatcher?.Invoke(() => progressBarDialog.ProgressValueChanged(this, new System.ComponentModel.ProgressChangedEventArgs(progress, state)),
                    System.Windows.Threading.DispatcherPriority.Send)));//Task.Run可能でクロスしているので無適切。

            var messages = new List<SpiEncoderMessage>();
            // Captured on the UI thread and reapplied inside the task, so messages built on the
            // worker use the same culture as the UI.
            var culture = Thread.CurrentThread.CurrentCulture;
            var task = new Task(() =>
            {
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = culture;
                try
                {
                    try
                    {

                        // Snapshot taken before any file is added, so one undo step covers the
                        // whole batch.
                        var normalVoiceSectionAction = GenerateAction();
                        normalVoiceSectionAction.BackupUndoSections();
                        // Offset -1 appends each section at the end; the progress handler is given
                        // the range 0 to 99, and the finally block reports 100 at the end.
                        AddVoices(dialog.InvokeDialog.FileNames, -1,
                            new RangeProgressHandler(progressHandler, 0, 99), tokenSource, Window, messages);
                        normalVoiceSectionAction.BackupRedoSections();
                        // An empty batch, or one where every file failed and was removed, leaves
                        // the snapshots equal, so no undo entry is pushed.
                        if (!normalVoiceSectionAction.CompareSections()) ViewModel.UndoManager.Push(normalVoiceSectionAction);
                    }
                    finally { progressHandler.ProgressChange(100); }

                    // Cancellation is turned into an exception so it goes through the same catch
                    // path that closes the dialog and shows the message.
                    if (tokenSource.Token.IsCancellationRequested)
                        throw new Exception(MessageFactory.GetMaessage(ErrorCode.Cancel));

                    progressBarDialog.Dispatcher?.Invoke(() => progressBarDialog?.EnforceClose(), System.Windows.Threading.DispatcherPriority.Send);
                }
                catch (Exception e)
                {
                    // BeginInvoke queues the close and error box without blocking the worker,
                    // which then goes on to cancel the token.
                    progressBarDialog?.Dispatcher?.BeginInvoke(new System.Action(() =>
                    {
                        progressBarDialog?.EnforceClose();
                        var window = Window;
                        if (window != null)
                            MessageBoxFactory.ErrorMessageBoxShow(window, e.Message);
                        Window?.UpdateLayout();
                    }), System.Windows.Threading.DispatcherPriority.Send);
                    tokenSource?.Cancel();
                }
            },
                tokenSource.Token);

            // Starting the task only after the dialog has rendered ensures the progress window is
            // visible before work begins; ShowDialog blocks until EnforceClose runs.
            progressBarDialog.ContentRendered += (object sender, EventArgs args) => { task.Start(); };
            progressBarDialog?.ShowDialog();

            // Per-file errors collected by AddVoices are shown together once the progress dialog
            // has closed.
            if (messages.Count != 0)
                new NormalMessageWindow()
                {
                    Title = "SPI_Encoder",
                    Icon = Window.Icon,
                    ItemsSource = messages,
                    Owner= Window,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner
                }.ShowDialog();
        }


        /// <summary>
        /// When offset is at least 0, each added section is passed to ModifyVoiceSection at that
        /// index, and the index increases by one per file; for example, offset 2 with three files
        /// uses 2, 3 and 4. Files that fail or are skipped do not advance it.
        /// </summary>
        public void AddVoices(string[] files, int offset, IProgressHandler handler, CancellationTokenSource cancellationTokenSource , Window mainWindow, List<SpiEncoderMessage> messages)
        {
            var point = offset;
            // Splits the incoming handler across the files so each one gets its own wrapper
            // handler.
            var provider = new MultiTaskProgressProvider(files.Length, handler);
            foreach (var path in files)
            {
                if (cancellationTokenSource.Token.IsCancellationRequested) return;

                var wrapperHandler = provider.CreateWrapperHandlerForTask();
                try
                {
                    // Once the section list is full, the remaining files are skipped but still
                    // counted as finished for progress.
                    if (ViewModel.Project.VoiceSection.Items.Count + 1 > ViewModel.Project.VoiceSection.Max)
                        continue;

                    mainWindow.Dispatcher?.Invoke(() => AddVoiceSection(), System.Windows.Threading.DispatcherPriority.Background);
                    try
                    {
                        // The section just appended on the UI thread is taken as the last item.
                        var section = ViewModel.Project.VoiceSection.Items[ViewModel.Project.VoiceSection.Items.Count - 1];

                        var action = new EventHandler<System.ComponentModel.ProgressChangedEventArgs>((sender, e) => wrapperHandler.ProgressChange(e.ProgressPercentage));
                        try
                        {
                            // The handler is attached only while Path is assigned, so the
                            // section's progress during loading feeds this file's share of the
                            // bar; the finally block detaches it even if loading throws.
                            section.ProgressChange += action;
                            section.Path = path;
                        }
                        finally { section.ProgressChange -= action; }

                        SetOption();

                        // A negative offset leaves sections where AddVoiceSection put them.
                        if (point >= 0)
                        {
                            ViewModel.Project.ModifyVoiceSection(point, section);
                            point++;
                        }
                    }
                    catch (Exception e)
                    {
                        // A file that fails to load or configure has its section removed again on
                        // the UI thread, and its error is stored instead of stopping the loop.
                        mainWindow.Dispatcher?.Invoke(() => ViewModel.Project.RemoveVoiceSection(ViewModel.Project.VoiceSection.Items.Count - 1), System.Windows.Threading.DispatcherPriority.Background);
                        MessageBoxFactory.SetErrorMessage(messages, e.Message);
                    }
                }
                finally { wrapperHandler.ProgressChange(100); }

                // A cancelled run returns here, so AutoAddStep below runs only when the loop
                // completes.
                if (cancellationTokenSource.Token.IsCancellationRequested) return;
            }

            mainWindow.Dispatcher?
                .Invoke(() => GuiFactory.AutoAddStep(ViewModel.Project), 
                System.Windows.Threading.DispatcherPriority.Send);
        }


        /// <summary>
        /// Null view model or project makes the lifted comparison false; any exception also
        /// disables the command.
        /// </summary>
        protected override bool CanExecute()
        {
            try
            {
                return
                Window != null &&
                ViewModel?.Project?.VoiceSection.Items.Count < ViewModel?.Project?.VoiceSection.Max;
            }
            catch { return false; }
        }
    }

    internal class NX1_VoiceSection_AddCommand : Abstract_VoiceSection_AddCommand
    {
        internal NX1_VoiceSection_AddCommand(ViewModel viewModel) : base(viewModel) { }

        public override void AddVoiceSection()
            => ViewModel.Project.AddVoiceSection(null,
                VoiceEncodingAlgorithm.NX_BEST,
                VoiceEncodingBandwidth.BW4000,
                VoiceEncodingFactor.Factor_6);


        /// <summary>
        /// Loop and Mark are copied only when the section enables them, and a disabled QIO number
        /// passes the enum's default value.
        /// </summary>
        protected override void SetOption()
        {
            var section = ViewModel.Project.VoiceSection.Items[ViewModel.Project.VoiceSection.Items.Count - 1];

            var option = section.Options.GetOption<NX1Option>();
            if (option != null)
            {
                option.Algorithm.Value = ViewModel.Algorithm.Value;
                // The factor is copied only when the chosen algorithm is not one of the listed
                // subband algorithms.
                if (EncodeFactory.NX1_SUBBAND_ALGORITHM
                    .All(algorithm => algorithm != ViewModel.Algorithm.Value))
                    option.Factor.Value = ViewModel.FactorNX1.Value;
            }

            if (section.Loop.Enabled)
                section.Loop.Value = ViewModel.Loop.Value;

            section.ReloadQioNumberOption(ViewModel.QIONumber.Enabled ? ViewModel.QIONumber.Value : default(ChModeTypes));

            section.NoiseFilter.Value = ViewModel.NoiseFilter.Value;
            section.Optimizer.Value = ViewModel.Optimizer.Value;

            if (section.Mark.Enabled)
                section.Mark.Value = ViewModel.Mark.Value;

            // Alignment and padding from the quick choice are applied only if they do not exceed
            // the section's maximum; with a maximum of 2 and a choice mapping to 4, the section
            // keeps its own value.
            var alignment = OptionFactory.GetAlignment(ViewModel.VoiceSectionQuickChoice.Alignment.Value);
            if(section.MaxAlignment.Value >= alignment)
            section.Alignment.Value = alignment;

            var padding = OptionFactory.GetPadding(ViewModel.VoiceSectionQuickChoice.Padding.Value);
            if(section.MaxPadding.Value >= padding)
            section.Padding.Value = padding;
        }

        protected override INormal_Section_Action GenerateAction() => new NX1_Normal_VoiceSection_Action(ViewModel, this);
    }

    internal class VALRATRA_VoiceSection_AddCommand : Abstract_VoiceSection_AddCommand
    {
        internal VALRATRA_VoiceSection_AddCommand(ViewModel viewModel) : base(viewModel) { }

        public override void AddVoiceSection()
            => ViewModel.Project.AddVoiceSection(null,
                VoiceEncodingFactor.Factor17,
                PlaySpeed.Hz7812);


        /// <summary>
        /// Sets only the factor, alignment and padding; every lookup reads the last section again.
        /// </summary>
        protected override void SetOption()
        {
            var option = ViewModel.Project.VoiceSection.Items[ViewModel.Project.VoiceSection.Items.Count - 1].Options.GetOption<NY7Option>();
            if (option != null)  option.Factor.Value = ViewModel.FactorVALRATRA.Value;

            var alignment = OptionFactory.GetAlignment(ViewModel.VoiceSectionQuickChoice.Alignment.Value);
            if (ViewModel.Project.VoiceSection.Items[ViewModel.Project.VoiceSection.Items.Count - 1].MaxAlignment.Value >= alignment)
                ViewModel.Project.VoiceSection.Items[ViewModel.Project.VoiceSection.Items.Count - 1].Alignment.Value = alignment;

            var padding = OptionFactory.GetPadding(ViewModel.VoiceSectionQuickChoice.Padding.Value);
            if (ViewModel.Project.VoiceSection.Items[ViewModel.Project.VoiceSection.Items.Count - 1].MaxPadding.Value >= padding)
                ViewModel.Project.VoiceSection.Items[ViewModel.Project.VoiceSection.Items.Count - 1].Padding.Value = padding;
        }

        protected override INormal_Section_Action GenerateAction() => new VALRATRA_Normal_VoiceSection_Action(ViewModel, this);
    }

    internal class NY6_VoiceSection_AddCommand : Abstract_VoiceSection_AddCommand
    {
        internal NY6_VoiceSection_AddCommand(ViewModel viewModel) : base(viewModel) { }

        public override void AddVoiceSection()
            => ViewModel.Project.AddVoiceSection(null,
                VoiceEncodingFactor.比率23_23kbps,
                PlaySpeed.Hz7812);


        /// <summary>
        /// Same pattern as the NX1 command, but with the NY6 factor and without loop, QIO or mark
        /// settings.
        /// </summary>
        protected override void SetOption()
        {
            var section = ViewModel.Project.VoiceSection.Items[ViewModel.Project.VoiceSection.Items.Count - 1];
            var option = section.Options.GetOption<NY6Option>();
            if (option != null) option.Factor.Value = ViewModel.FactorNY6.Value;

            section.NoiseFilter.Value = ViewModel.NoiseFilter.Value;
            section.Optimizer.Value = ViewModel.Optimizer.Value;

            var alignment = OptionFactory.GetAlignment(ViewModel.VoiceSectionQuickChoice.Alignment.Value);
            if (section.MaxAlignment.Value >= alignment)
                section.Alignment.Value = alignment;

            var padding = OptionFactory.GetPadding(ViewModel.VoiceSectionQuickChoice.Padding.Value);
            if (section.MaxPadding.Value >= padding)
                section.Padding.Value = padding;
        }

        protected override INormal_Section_Action GenerateAction() => new NY6_Normal_VoiceSection_Action(ViewModel, this);
    }

    internal class VoiceSection_DemoPlayCommand : Abstract_Window_MenuItemCommand
    {
        /// <summary>
        /// Found and cached by CanExecute, which must have run before Execute uses it.
        /// </summary>
        protected internal System.Windows.Controls.DataGrid DataGrid { get; private set; }
        public VoiceSection_DemoPlayCommand(ViewModel viewModel) : base(viewModel, MenuItemType.DemoPlay, true) { }

        protected override void Execute()
        {
            // Stops any current playback before demo files are built and queued.
            ViewModel.Player?.Stop();

            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            // Each selected section writes a WAV demo to a temp path; a section is skipped when no
            // path is given, the export fails or the file does not exist.
            foreach (var section in DataGrid.SelectedItems.Cast<Voice_Section>())
            {
                var path = TempFileManager.RequestTempFilePath(EnumEx.GetFileTypeExtension(FileType.WAV));

                if (string.IsNullOrEmpty(path)) continue;
                if (!section.OutputDemoFile(path)) continue;
                if (!System.IO.File.Exists(path)) continue;
                ViewModel.Player?.AddPlayFilePath(path, true);
            }

            System.Windows.Input.Mouse.OverrideCursor = null;
            ViewModel.Player?.Play(false);
        }

        protected override bool CanExecute()
        {
            try
            {
                if (Window == null) return false;
                // The grid is searched under the window once and kept for later calls.
                if (DataGrid == null) DataGrid = DependencyFactory.GetFirstChildOfTypes<VoiceDataGrid>(Window);
                // Requires exactly one selected section with a real path, a player and an empty
                // playlist.
                return DataGrid == null ? false :
                ViewModel?.Player != null &&
                DataGrid?.SelectedItem != null &&
                ViewModel?.Project?.VoiceSection.Items.Count > 0 &&
                ViewModel?.Player.PlaylistCount == 0 &&
                DataGrid.SelectedItems.Count == 1 &&
                DataGrid.SelectedItems.Cast<Voice_Section>().All(section => !section.IsVirtualPath);
            }
            catch { return false; }
        }
    }
}
