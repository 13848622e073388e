/*
 * Inserts one or more files picked in a file dialog as new user-defined sections, starting at the
 * index of the lowest-indexed selected section. CanExecute picks that section, and Execute relies
 * on it. Execute runs InsertUserDefineds on a background task while a modal progress dialog stays
 * open, then lists any per-file error messages. Each insertion into the project list is marshalled
 * to the main window's dispatcher, while paths and options are set on the worker thread. All
 * insertions in one run form a single undo step.
 */
using Quaneno.SpiEncoder.Gui;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Collection;

using Quaneno.Gui.Wpf;
using Quaneno.Core;

using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Factory;

using System;
using System.IO;
using System.Linq;

using System.Windows;
using System.ComponentModel;

using System.Collections.Generic;

using System.Threading;
using System.Threading.Tasks;
using OptionFactory = Quaneno.SpiEncoder.Factory.OptionFactory;
using ProjectFactory = Quaneno.SpiEncoder.Factory.ProjectFactory;

namespace Quaneno.SpiEncoder.Command
{
    internal class UserDefinedSection_InsertCommand : Abstract_Window_MenuItemCommand
    {
        internal UserDefinedSection_InsertCommand(ViewModel viewModel) :
            base(viewModel, MenuItemType.UserDefinedSection_Insert, true)
        { }

        /// <summary>
        /// Applies the quick-choice alignment and padding to the section at index, each only when
        /// the section's maximum allows it; otherwise the existing value stays. For a null section
        /// the comparison is false and nothing is set.
        /// </summary>
        protected internal void SetOption(int index)
        {
            var section = ViewModel.Project.UserDefinedSection.Items[index];

            var alignment = OptionFactory.GetAlignment(ViewModel.UserDefinedSectionQuickChoice.Alignment.Value);
            if (section?.MaxAlignment.Value >= alignment) section.Alignment.Value = alignment;

            var padding = OptionFactory.GetPadding(ViewModel.UserDefinedSectionQuickChoice.Padding.Value);
            if (section?.MaxPadding.Value >= padding) section.Padding.Value = padding;
        }

        protected UserDefined_Section UserDefinedSection { get; private set; }

        protected override void Execute()
        {
            var dialog = Settings.UserDefinedFileDialog;
            dialog.Title = ViewModel.Commands[MenuItemType].Title;
            dialog.Multiselect = true;

            ViewModel.ProjectStatus.InitializationDirectory(dialog);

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

            // Progress arrives on the worker thread and is forwarded synchronously to the progress
            // dialog's dispatcher at Send priority.
            var handler = new RelayProgressHandler(
                (progress, state) => progressBarDialog.Dispatcher?.Invoke(
                    () => progressBarDialog.ProgressValueChanged(this, new ProgressChangedEventArgs(progress, state)), System.Windows.Threading.DispatcherPriority.Send));

            var topHandler = new OnceProgressHandler(handler);

            var messages = new List<SpiEncoderMessage>();

            // The caller's culture is captured and applied to the worker thread, so text produced
            // there, such as error messages, matches the UI culture.
            var culture = Thread.CurrentThread.CurrentCulture;

            var task = new Task(() =>
            {
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = culture;

                try
                {
                    try
                    {
                        // The insert loop reports into 0–99 of the bar, and the finally step sets
                        // 100 whether the loop succeeded or threw.
                        InsertUserDefineds(dialog.InvokeDialog.FileNames, new RangeProgressHandler(topHandler, 0, 99), cts, Window, messages);
                    }
                    finally
                    {
                        topHandler.ProgressChange(100);
                    }

                    // A cancelled run becomes a user-interruption error, so it takes the failure
                    // path: the dialog closes and the message is shown.
                    if (cts.Token.IsCancellationRequested) throw new Exception(MessageFactory.GetMaessage(ErrorCode.UserInterruption));

                    progressBarDialog.Dispatcher?.Invoke(() => progressBarDialog?.EnforceClose(), System.Windows.Threading.DispatcherPriority.Send);
                }
                catch (Exception e)
                {
                    // The catch runs on the worker thread, so closing the dialog and showing the
                    // error are queued on the dialog's dispatcher.
                    progressBarDialog?.Dispatcher?.BeginInvoke(new System.Action(() =>
                    {
                        progressBarDialog?.EnforceClose();
                        if (Window is { } window) MessageBoxFactory.ErrorMessageBoxShow(window, e.Message);
                        Window?.UpdateLayout();
                    }), System.Windows.Threading.DispatcherPriority.Send);
                    cts?.Cancel();
                }
            }, cts.Token);

            // The task starts only after the progress dialog has rendered. ShowDialog below blocks
            // until the dialog is closed by the task or by the user.
            progressBarDialog.ContentRendered +=
                (sender, args) => { task.Start(); };

            progressBarDialog?.ShowDialog();

            // Display the results as an alert window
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
        /// Insert the specified file as user-defined section.
        /// </summary>
        /// <param name="files">File path</param>
        /// <param name="handler">Progress notification</param>
        /// <param name="cancellationTokenSource">Cancellation request</param>
        /// <param name="mainWindow">main window</param>
        /// <param name="messages">Record changes</param>
        internal void InsertUserDefineds(string[] files, IProgressHandler handler, CancellationTokenSource cancellationTokenSource, Window mainWindow, List<SpiEncoderMessage> messages)
        {
            var before = ViewModel.Project.UserDefinedSection.Items.Select(item => new UndoUserDefinedSection(item)).ToList();

            // Splits the range evenly across the files. With 4 files, each finished file advances
            // the bar by a quarter of the range.
            var wrapper = new MultiTaskProgressProvider(files.Length, handler);

            // The starting position comes from the section chosen by CanExecute, so new sections
            // begin at its index.
            var index = UserDefinedSection.Index;

            for (var fileIndex = 0; fileIndex < files.Length; fileIndex++)
            {
                if (cancellationTokenSource.Token.IsCancellationRequested) return;

                var file = files[fileIndex];

                var proxy = wrapper.CreateWrapperHandlerForTask();
                try
                {
                    // A file is skipped when the list is already at its maximum, and the finally
                    // step still completes that file's share of progress.
                    if (ViewModel.Project.UserDefinedSection.Items.Count + 1 > ViewModel.Project.UserDefinedSection.Max) continue;

                    // Invoke is synchronous, so the new empty section exists before its path is
                    // set below.
                    mainWindow.Dispatcher?.Invoke(() => ViewModel.Project.InsertUserDefinedSection(index, null),
                        System.Windows.Threading.DispatcherPriority.Background);

                    try
                    {
                        ViewModel.Project.UserDefinedSection.Items[index].Path.Value = file;

                        SetOption(index);

                        // The index advances only after success, which keeps the files in dialog
                        // order one after another.
                        index += 1;
                    }
                    catch (Exception e)
                    {
                        // index was not advanced for the failed file, so it still points at the
                        // section just inserted. That section is removed before the error text is
                        // collected.
                        mainWindow.Dispatcher?.Invoke(() => ViewModel.Project.RemoveUserDefinedSection(index),
                            System.Windows.Threading.DispatcherPriority.Background);
                        MessageBoxFactory.SetErrorMessage(messages, e.Message);
                    }
                }
                finally
                {
                    proxy.ProgressChange(100);
                }

                // Cancellation exits at once, so the snapshot comparison below is reached only
                // when the loop has gone through every file.
                if (cancellationTokenSource.Token.IsCancellationRequested) return;
            }

            var after = ViewModel.Project.UserDefinedSection.Items.Select(item => new UndoUserDefinedSection(item)).ToList();

            if (!ProjectFactory.CompareSections(before, after))
            {
                ViewModel.UndoManager.Push(new Normal_UserDefinedSection_Action(ViewModel, before, after));
            }
        }

        protected override bool CanExecute()
        {
            try
            {
                UserDefinedSection = null;

                if (ViewModel?.UserDefinedSectionSelectedItems is not null)
                {
                    var list = ViewModel.UserDefinedSectionSelectedItems.OfType<UserDefined_Section>().ToList();

                    // Orders the selection by ascending Index, so list[0] is the lowest-indexed
                    // selected section.
                    list.Sort((a, b) => a.Index <= b.Index ? a.Index >= b.Index ? 0 : -1 : 1);

                    if (0 < list.Count)
                        UserDefinedSection = list[0];
                }

                // Requires a window, room below the section maximum, and at least one selected
                // section. A missing project makes the lifted comparison false.
                return Window is not null
                       && ViewModel?.Project?.UserDefinedSection.Items.Count < ViewModel?.Project?.UserDefinedSection.Max
                       && UserDefinedSection is not null
                       && ViewModel?.UserDefinedSectionSelectedItems is not null
                       && 0 < ViewModel.UserDefinedSectionSelectedItems.Count;
            }
            catch
            {
                return false;
            }
        }
    }
}
