/*
 * Lets the user pick several files and turns each one into a new section of the project, either
 * appended or inserted in front of the selection. Execute shows the file dialog and a progress
 * dialog, then runs AddFiles on a background task. Each subclass's AddFiles snapshots its section
 * list, hands three callbacks (insert, fill, remove) to AddEach, and pushes one undo step if the
 * list changed. Errors from single files are gathered in a shared message list that is shown only
 * after the progress dialog has closed.
 */
using Quaneno.Core;
using Quaneno.Gui.Wpf;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using OptionFactory = Quaneno.SpiEncoder.Factory.OptionFactory;
using ProjectFactory = Quaneno.SpiEncoder.Factory.ProjectFactory;

namespace Quaneno.SpiEncoder.Command
{
    /// <summary>
    /// Adds the files chosen in the section's file dialog as new sections, on a background task
    /// with a cancellable progress dialog; problems are collected and shown afterwards.
    /// </summary>
    internal abstract class Abstract_FileSection_AddCommand : Abstract_Window_MenuItemCommand
    {
        protected Abstract_FileSection_AddCommand(ViewModel viewModel, MenuItemType menuItemType) : base(viewModel, menuItemType, true)
        {
        }

        /// <summary>
        /// Subclasses return a shared dialog from Settings; Execute changes its title and
        /// multiselect flag each time, so these settings are not kept between commands.
        /// </summary>
        protected abstract InvokerOpenFileDialog FileDialog { get; }

        /// <summary>
        /// Where the first new section goes; -1 appends.
        /// </summary>
        protected virtual int InsertIndex => -1;

        /// <summary>
        /// Adds one section a file from offset on (appending for a negative offset), as one undo
        /// step; a file that cannot be set leaves no section and adds a message.
        /// </summary>
        internal abstract void AddFiles(string[] files, int offset, IProgressHandler handler, CancellationTokenSource cancellationTokenSource, Window mainWindow, List<SpiEncoderMessage> messages);

        /// <summary>
        /// Runs on the UI thread and blocks in ShowDialog until the worker closes the progress
        /// dialog, so the message window below only ever sees the finished list.
        /// </summary>
        protected override void Execute()
        {
            var dialog = FileDialog;
            dialog.Title = ViewModel.Commands[MenuItemType].Title;
            dialog.Multiselect = true;

            ViewModel.ProjectStatus.InitializationDirectory(dialog);

            // Anything but OK ends the command before any task, dialog or undo state is created.
            if (dialog.Invoke(Settings.GetWpf32Window) != System.Windows.Forms.DialogResult.OK) return;

            var cts = new CancellationTokenSource();

            var progressBarDialog = new ProgressBarDialog(cts)
            {
                Title = ViewModel.Commands[MenuItemType].Title,
                Owner = Window,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
                ProgressingText = ViewModel.Commands[MenuItemType].ToolBarToolTip,
                CanClose = true
            };

            // Progress arrives from the worker thread, so every update is marshalled to the
            // progress dialog's dispatcher at Send priority before it reaches the bar.
            var topHandler = new OnceProgressHandler(new RelayProgressHandler(
                (progress, state) => progressBarDialog.Dispatcher?.Invoke(
                    () => progressBarDialog.ProgressValueChanged(this, new ProgressChangedEventArgs(progress, state)), System.Windows.Threading.DispatcherPriority.Send)));

            var messages = new List<SpiEncoderMessage>();
            // Read once on the UI thread before the task starts; for the insert commands this
            // reads the current selection, which may change while the task runs.
            var offset = InsertIndex;

            // The worker thread does not inherit the UI culture, so it is applied inside the task
            // to keep messages localized.
            var culture = Thread.CurrentThread.CurrentCulture;

            // The task is given the token, so a cancel before ContentRendered fires keeps its body
            // from ever running.
            var task = new Task(() =>
            {
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = culture;

                try
                {
                    try
                    {
                        // AddFiles reports into 0 to 99 of the bar; the last step to 100 is sent
                        // in the finally block, so the bar completes even when AddFiles throws.
                        AddFiles(dialog.InvokeDialog.FileNames, offset, new RangeProgressHandler(topHandler, 0, 99), cts, Window, messages);
                    }
                    finally
                    {
                        topHandler.ProgressChange(100);
                    }

                    // A cancel leaves the sections added so far and their undo step in place, but
                    // still takes the error path, so the dialog closes and the interruption
                    // message is shown.
                    if (cts.Token.IsCancellationRequested) throw new Exception(MessageFactory.GetMaessage(ErrorCode.UserInterruption));

                    // Closes the dialog synchronously on success, which releases the ShowDialog
                    // call below.
                    progressBarDialog.Dispatcher?.Invoke(() => progressBarDialog?.EnforceClose(), System.Windows.Threading.DispatcherPriority.Send);
                }
                catch (Exception e)
                {
                    // BeginInvoke queues the close and the message box on the UI thread without
                    // making the worker wait for the user to dismiss the error.
                    progressBarDialog?.Dispatcher?.BeginInvoke(new System.Action(() =>
                    {
                        progressBarDialog?.EnforceClose();
                        if (Window is { } window) MessageBoxFactory.ErrorMessageBoxShow(window, e.Message);
                        Window?.UpdateLayout();
                    }), System.Windows.Threading.DispatcherPriority.Send);
                    // Also cancels the token, which stops AddEach from taking any further file.
                    cts?.Cancel();
                }
            }, cts.Token);

            // The task starts once the dialog is rendered, so progress always has a visible
            // target.
            progressBarDialog.ContentRendered += (sender, args) => { task.Start(); };

            // Blocks until EnforceClose is called from the task, either on success or through the
            // catch block.
            progressBarDialog?.ShowDialog();

            // Holds the per-file errors that AddEach collected; the files that did succeed stay
            // added.
            if (messages.Count != 0)
                new NormalMessageWindow
                {
                    Title = "SPI_Encoder",
                    Icon = Window.Icon,
                    ItemsSource = messages,
                    Owner = Window,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                }.ShowDialog();
        }

        /// <summary>
        /// The quick-choice alignment and padding, each only when the section allows that much.
        /// </summary>
        protected static void SetOption(BaseQuickChoice quickChoice, BaseOption<int> alignment, BaseOption<int> maxAlignment, BaseOption<int> padding, BaseOption<int> maxPadding)
        {
            // Each quick-choice value is mapped by OptionFactory and written only if it does not
            // exceed the section's maximum; for example, if the mapped alignment is larger than
            // MaxAlignment, the section keeps its own alignment while padding may still be set.
            var alignmentValue = OptionFactory.GetAlignment(quickChoice.Alignment.Value);
            if (maxAlignment.Value >= alignmentValue) alignment.Value = alignmentValue;

            var paddingValue = OptionFactory.GetPadding(quickChoice.Padding.Value);
            if (maxPadding.Value >= paddingValue) padding.Value = paddingValue;
        }

        /// <summary>
        /// One file after another: places a new section with add, gives it the file with set, and
        /// removes it again with remove when that fails. Sections past max are skipped.
        /// </summary>
        protected static void AddEach(string[] files, int offset, Func<int> count, int max, Action<int> add, Action<int, string> set, Action<int> remove,
            IProgressHandler handler, CancellationTokenSource cancellationTokenSource, Window mainWindow, List<SpiEncoderMessage> messages)
        {
            // Splits the handler's range into one share per file; each share is set to 100 in the
            // finally block, so skipped and failed files still move the bar forward.
            var wrapper = new MultiTaskProgressProvider(files.Length, handler);

            foreach (var file in files)
            {
                // Cancellation is checked only between files, so a file whose set has already
                // started always finishes first.
                if (cancellationTokenSource.Token.IsCancellationRequested) return;

                var proxy = wrapper.CreateWrapperHandlerForTask();
                try
                {
                    // A full section list skips the file without a message, but the loop goes on,
                    // so the remaining files are skipped the same way and only advance the
                    // progress.
                    if (count() + 1 > max) continue;

                    // The collections are bound to the grids, so they change on the UI thread.
                    var index = offset < 0 ? count() : offset;
                    // Index example: with offset 2 and files A and B, A goes to 2 and B to 3,
                    // keeping the dialog's order; with offset -1 the index is recomputed from
                    // count() each time, so every file is appended.
                    mainWindow.Dispatcher?.Invoke(() => add(index), System.Windows.Threading.DispatcherPriority.Background);

                    // set runs on the worker thread; only inserting and removing are sent to the
                    // dispatcher.
                    try
                    {
                        set(index, file);
                        // Advanced only on success; a failed file is removed again, so the next
                        // file reuses the same index and leaves no gap.
                        if (offset >= 0) offset++;
                    }
                    catch (Exception e)
                    {
                        // Takes out the empty section that was just inserted, so a failed file
                        // leaves the list as it was.
                        mainWindow.Dispatcher?.Invoke(() => remove(index), System.Windows.Threading.DispatcherPriority.Background);
                        MessageBoxFactory.SetErrorMessage(messages, e.Message);
                    }
                }
                finally
                {
                    proxy.ProgressChange(100);
                }
            }
        }
    }

    /// <summary>
    /// Appends user-defined sections.
    /// </summary>
    internal class UserDefinedSection_AddCommand : Abstract_FileSection_AddCommand
    {
        internal UserDefinedSection_AddCommand(ViewModel viewModel) : base(viewModel, MenuItemType.UserDefinedSection_Add)
        {
        }

        /// <summary>
        /// Returns the dialog from Settings that is kept for this section type.
        /// </summary>
        protected override InvokerOpenFileDialog FileDialog => Settings.UserDefinedFileDialog;

        internal override void AddFiles(string[] files, int offset, IProgressHandler handler, CancellationTokenSource cancellationTokenSource, Window mainWindow, List<SpiEncoderMessage> messages)
        {
            AddUserDefined(files, offset, handler, cancellationTokenSource, mainWindow, messages);
        }

        /// <summary>
        /// The before and after snapshots wrap the whole batch, so undo removes every file added in
        /// this run in one step, and a run that changed nothing adds no undo entry.
        /// </summary>
        internal void AddUserDefined(string[] files, int offset, IProgressHandler handler, CancellationTokenSource cancellationTokenSource, Window mainWindow, List<SpiEncoderMessage> messages)
        {
            var project = ViewModel.Project;
            var before = project.UserDefinedSection.Items.Select(item => new UndoUserDefinedSection(item)).ToList();

            AddEach(files, offset, () => project.UserDefinedSection.Items.Count, project.UserDefinedSection.Max,
                index => project.InsertUserDefinedSection(index, null),
                (index, file) =>
                {
                    var section = project.UserDefinedSection.Items[index];
                    section.Path.Value = file;
                    // Applied after the path is set, so the limits it checks against belong to the
                    // new file.
                    SetOption(ViewModel.UserDefinedSectionQuickChoice, section.Alignment, section.MaxAlignment, section.Padding, section.MaxPadding);
                },
                index => project.RemoveUserDefinedSection(index),
                handler, cancellationTokenSource, mainWindow, messages);

            var after = project.UserDefinedSection.Items.Select(item => new UndoUserDefinedSection(item)).ToList();
            if (!ProjectFactory.CompareSections(before, after))
                ViewModel.UndoManager.Push(new Normal_UserDefinedSection_Action(ViewModel, before, after));
        }

        protected override bool CanExecute()
        {
            try
            {
                // With a null ViewModel or Project, the lifted comparison of two null ints is
                // false; any exception also disables the command.
                return Window is not null && ViewModel?.Project?.UserDefinedSection.Items.Count < ViewModel?.Project?.UserDefinedSection.Max;
            }
            catch
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Appends LED strip sections with the window's format and colour order.
    /// </summary>
    internal class LEDStripSection_AddCommand : Abstract_FileSection_AddCommand
    {
        internal LEDStripSection_AddCommand(ViewModel viewModel) : this(viewModel, MenuItemType.LEDStripSection_Add)
        {
        }

        protected LEDStripSection_AddCommand(ViewModel viewModel, MenuItemType menuItemType) : base(viewModel, menuItemType)
        {
        }

        protected override InvokerOpenFileDialog FileDialog => Settings.LEDStripFileDialog;

        internal override void AddFiles(string[] files, int offset, IProgressHandler handler, CancellationTokenSource cancellationTokenSource, Window mainWindow, List<SpiEncoderMessage> messages)
        {
            AddLEDStrip(files, offset, handler, cancellationTokenSource, mainWindow, messages);
        }

        /// <summary>
        /// Does the same as AddUserDefined, but also copies the window's current format and file
        /// colour order into each new section.
        /// </summary>
        internal void AddLEDStrip(string[] files, int offset, IProgressHandler handler, CancellationTokenSource cancellationTokenSource, Window mainWindow, List<SpiEncoderMessage> messages)
        {
            var project = ViewModel.Project;
            var before = project.LEDStripSection.Items.Select(item => new UndoLEDStripSection(item)).ToList();

            AddEach(files, offset, () => project.LEDStripSection.Items.Count, project.LEDStripSection.Max,
                index => project.InsertLEDStripSection(index, null),
                (index, file) =>
                {
                    var section = project.LEDStripSection.Items[index];
                    section.Path.Value = file;
                    // Set before SetOption, so the alignment and padding limits it reads may
                    // already depend on this format.
                    section.Format.Value = ViewModel.Format.Value;
                    section.FileColorOrder.Value = ViewModel.FileColorOrder.Value;
                    SetOption(ViewModel.LEDStripSectionQuickChoice, section.Alignment, section.MaxAlignment, section.Padding, section.MaxPadding);
                },
                index => project.RemoveLEDStripSection(index),
                handler, cancellationTokenSource, mainWindow, messages);

            var after = project.LEDStripSection.Items.Select(item => new UndoLEDStripSection(item)).ToList();
            if (!ProjectFactory.CompareSections(before, after))
                ViewModel.UndoManager.Push(new Normal_LEDStripSection_Action(ViewModel, before, after));
        }

        protected override bool CanExecute()
        {
            try
            {
                // Enabled only while at least one more section fits under Max, so AddEach can add
                // at least the first file.
                return Window is not null && ViewModel?.Project?.LEDStripSection.Items.Count < ViewModel?.Project?.LEDStripSection.Max;
            }
            catch
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Inserts LED strip sections in front of the topmost selected one.
    /// </summary>
    internal class LEDStripSection_InsertCommand : LEDStripSection_AddCommand
    {
        internal LEDStripSection_InsertCommand(ViewModel viewModel) : base(viewModel, MenuItemType.LEDStripSection_Insert)
        {
        }

        /// <summary>
        /// The lowest index among the selected sections that are still in the list; for example, a
        /// selection at indices 3 and 1 gives 1, and no selection, or a null selection, gives -1.
        /// </summary>
        protected override int InsertIndex => ViewModel.LEDStripSectionSelectedItems?.OfType<LEDStrip_Section>().Select(section => ViewModel.Project.LEDStripSection.Items.IndexOf(section)).Where(index => index != -1).DefaultIfEmpty(-1).Min() ?? -1;

        protected override bool CanExecute()
        {
            // Without a selected section InsertIndex is -1, which would make this command append,
            // so it is disabled instead.
            return base.CanExecute() && InsertIndex >= 0;
        }
    }

    /// <summary>
    /// Appends voice-recognition sections.
    /// </summary>
    internal class CyberonVoiceRecognitionSection_AddCommand : Abstract_FileSection_AddCommand
    {
        internal CyberonVoiceRecognitionSection_AddCommand(ViewModel viewModel) : this(viewModel, MenuItemType.CyberonVoiceRecognitionSection_Add)
        {
        }

        protected CyberonVoiceRecognitionSection_AddCommand(ViewModel viewModel, MenuItemType menuItemType) : base(viewModel, menuItemType)
        {
        }

        protected override InvokerOpenFileDialog FileDialog => Settings.CyberonVoiceRecognitionFileDialog;

        /// <summary>
        /// Unlike the other subclasses, it does the work directly in AddFiles, but follows the same
        /// snapshot, AddEach and undo pattern.
        /// </summary>
        internal override void AddFiles(string[] files, int offset, IProgressHandler handler, CancellationTokenSource cancellationTokenSource, Window mainWindow, List<SpiEncoderMessage> messages)
        {
            var project = ViewModel.Project;
            var before = project.CyberonVoiceRecognitionSection.Items.Select(item => new UndoCyberonVoiceRecognitionSection(item)).ToList();

            AddEach(files, offset, () => project.CyberonVoiceRecognitionSection.Items.Count, project.CyberonVoiceRecognitionSection.Max,
                index => project.InsertCyberonVoiceRecognitionSection(index, null),
                (index, file) =>
                {
                    var section = project.CyberonVoiceRecognitionSection.Items[index];
                    section.Path.Value = file;
                    SetOption(ViewModel.CyberonVoiceRecognitionSectionQuickChoice, section.Alignment, section.MaxAlignment, section.Padding, section.MaxPadding);
                },
                index => project.RemoveCyberonVoiceRecognitionSection(index),
                handler, cancellationTokenSource, mainWindow, messages);

            var after = project.CyberonVoiceRecognitionSection.Items.Select(item => new UndoCyberonVoiceRecognitionSection(item)).ToList();
            if (!ProjectFactory.CompareSections(before, after))
                ViewModel.UndoManager.Push(new Normal_CyberonVoiceRecognitionSection_Action(ViewModel, before, after));
        }

        protected override bool CanExecute()
        {
            try
            {
                // The same null-lifted limit check as the other add commands; a full list or a
                // missing project disables the command.
                return Window is not null && ViewModel?.Project?.CyberonVoiceRecognitionSection.Items.Count < ViewModel?.Project?.CyberonVoiceRecognitionSection.Max;
            }
            catch
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Inserts voice-recognition sections in front of the topmost selected one.
    /// </summary>
    internal class CyberonVoiceRecognitionSection_InsertCommand : CyberonVoiceRecognitionSection_AddCommand
    {
        internal CyberonVoiceRecognitionSection_InsertCommand(ViewModel viewModel) : base(viewModel, MenuItemType.CyberonVoiceRecognitionSection_Insert)
        {
        }

        /// <summary>
        /// Picks the same minimum selected index as the LED strip insert command, using the
        /// voice-recognition selection.
        /// </summary>
        protected override int InsertIndex => ViewModel.CyberonVoiceRecognitionSectionSelectedItems?.OfType<CyberonVoiceRecognition_Section>().Select(section => ViewModel.Project.CyberonVoiceRecognitionSection.Items.IndexOf(section)).Where(index => index != -1).DefaultIfEmpty(-1).Min() ?? -1;

        protected override bool CanExecute()
        {
            return base.CanExecute() && InsertIndex >= 0;
        }
    }
}
