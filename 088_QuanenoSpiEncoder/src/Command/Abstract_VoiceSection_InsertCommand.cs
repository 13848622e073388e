/*
 * Lets the user pick several voice files and inserts one voice section per file, starting at the
 * lowest-indexed selected section, on a background task behind a modal progress dialog. CanExecute
 * must run first because it records that section in VoiceSection, and InsertVoices reads its Index
 * as the starting position. Derived classes supply the section creation, the option copying and
 * the undo action. The base snapshots the sections before and after the inserts and pushes the
 * action only when they differ. Per-file errors are collected and shown after the dialog closes,
 * while cancellation or a fatal error closes the dialog and shows an error box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Quaneno.Core;
using Quaneno.Gui.Wpf;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Factory;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Undo;
using Path = System.IO.Path;
using Wpf = Quaneno.Gui.Wpf;

namespace Quaneno.SpiEncoder.Command;

internal abstract class Abstract_VoiceSection_InsertCommand : Abstract_Window_MenuItemCommand
{
    protected Abstract_VoiceSection_InsertCommand(ViewModel viewModel) : base(viewModel, MenuItemType.VoiceSection_Insert, true) { }

    /// <summary>
    /// Creates an empty section at index in the project; it is always called through the UI
    /// dispatcher.
    /// </summary>
    protected abstract void InsertVoiceSection(int index);

    /// <summary>
    /// Copies the user's current view-model settings onto the section at index after its file has
    /// loaded.
    /// </summary>
    protected abstract void SetOption(int index);

    /// <summary>
    /// Lowest-index selected section, set by CanExecute; null when nothing is selected.
    /// </summary>
    protected Voice_Section VoiceSection { get; private set; }

    protected override void Execute()
    {
        var voiceFileDialog = Settings.VoiceFileDialog;
        voiceFileDialog.Title = ViewModel.Commands[MenuItemType].Title;
        // The dialog object is shared through Settings, and the double-click command sets
        // Multiselect false, so it must be set true on every run.
        voiceFileDialog.Multiselect = true;

        ViewModel.ProjectStatus.InitializationDirectory(voiceFileDialog);

        if (voiceFileDialog.Invoke(Settings.GetWpf32Window) != System.Windows.Forms.DialogResult.OK)
        {
            return;
        }

        // The same token source is handed to the progress dialog and the task, and the task's
        // catch also cancels it.
        var source = new CancellationTokenSource();

        var progressBarDialog = new ProgressBarDialog(source)
        {
            Title                = ViewModel.Commands[MenuItemType].Title,
            Owner                = Window,
            WindowStartupLocation = WindowStartupLocation.CenterOwner,
            ProgressingText      = ViewModel.Commands[MenuItemType].ToolBarToolTip,
            CanClose             = true,
        };

        var handler = new OnceProgressHandler(new RelayProgressHandler((progress, state) =>
        {
            // Progress arrives on the worker thread, so it is marshalled to the dialog with a
            // blocking Invoke at Send priority.
            progressBarDialog.Dispatcher?.Invoke(() => progressBarDialog.ProgressValueChanged(this, new ProgressChangedEventArgs(progress, state)), DispatcherPriority.Send);
        }));

        var messages = new List<SpiEncoderMessage>();

        // The task runs on a pool thread whose culture may differ, so the caller's culture is
        // captured here and applied inside the task, keeping messages in the user's language.
        var cultureInfo = Thread.CurrentThread.CurrentCulture;

        var task = new Task(() =>
        {
            Thread.CurrentThread.CurrentCulture   = cultureInfo;
            Thread.CurrentThread.CurrentUICulture = cultureInfo;
            try
            {
                try
                {
                    // The undo snapshot is taken before any insert so the action can restore the
                    // earlier list.
                    var action = GenerateAction();
                    action.BackupUndoSections();

                    // Inserts fill 0 to 99 of the bar, and the finally block reports 100, so the
                    // bar completes even when inserting throws.
                    InsertVoices(voiceFileDialog.InvokeDialog.FileNames, new RangeProgressHandler(handler, 0, 99), source, Window, messages);

                    action.BackupRedoSections();
                    // Nothing is pushed when the list did not change, for example when every file
                    // was skipped because the list was already full.
                    if (!action.CompareSections())
                    {
                        ViewModel.UndoManager.Push(action);
                    }
                }
                finally
                {
                    handler.ProgressChange(100);
                }

                // A cancel becomes an exception so the catch path closes the dialog and reports
                // the canceled message.
                if (source.Token.IsCancellationRequested)
                {
                    throw new Exception(MessageFactory.GetMaessage(Core.Collection.ErrorCode.TaskCanceled));
                }

                progressBarDialog.Dispatcher?.Invoke(() => progressBarDialog?.EnforceClose(), DispatcherPriority.Send);
            }
            catch (Exception exception)
            {
                // BeginInvoke lets the worker finish without waiting for the user to dismiss the
                // error box.
                progressBarDialog?.Dispatcher?.BeginInvoke(DispatcherPriority.Send, new System.Action(() =>
                {
                    progressBarDialog?.EnforceClose();
                    Window?.ErrorMessageBoxShow(exception.Message);
                    Window?.UpdateLayout();
                }));
                source?.Cancel();
            }
        }, source.Token);

        // The task starts only after the dialog has rendered, so progress updates always have a
        // window to reach; ShowDialog blocks until the dialog is closed.
        progressBarDialog.ContentRendered += (sender, args) => { task.Start(); };
        progressBarDialog?.ShowDialog();

        // messages holds the per-file errors added by InsertVoices and is read after ShowDialog
        // returns.
        if (messages.Count != 0)
        {
            new NormalMessageWindow
            {
                Title                 = "SPI_Encoder",
                Icon                  = Window.Icon,
                ItemsSource           = messages,
                Owner                 = Window,
                WindowStartupLocation = WindowStartupLocation.CenterOwner,
            }.ShowDialog();
        }
    }

    /// <summary>
    /// Each file goes after the previous one: with the selected section at index 2 and files A, B,
    /// C, they land at 2, 3 and 4, and the old item 2 moves to 5. Progress is split evenly across
    /// files. A file that fails is removed again and reported in messages without advancing index,
    /// so the next file reuses that slot.
    /// </summary>
    internal void InsertVoices(string[] files, IProgressHandler handler, CancellationTokenSource cancellationTokenSource, Window mainWindow, List<SpiEncoderMessage> messages)
    {
        var percentProgressHandler = new MultiTaskProgressProvider(files.Length, handler);

        var index = VoiceSection.Index;
        foreach (var file in files)
        {
            if (cancellationTokenSource.Token.IsCancellationRequested)
            {
                return;
            }

            var wrapperHandler = percentProgressHandler.CreateWrapperHandlerForTask();
            try
            {
                // Once the list is at Max, the remaining files are skipped with no message, but
                // the finally block still completes their share of the bar.
                if (ViewModel.Project.VoiceSection.Items.Count + 1 > ViewModel.Project.VoiceSection.Max)
                {
                    continue;
                }

                // Insertion changes the bound collection, so it runs on the UI thread, while the
                // file load below stays on the worker thread.
                mainWindow.Dispatcher?.Invoke(() => InsertVoiceSection(index), DispatcherPriority.Background);
                try
                {
                    var voiceSection = ViewModel.Project.VoiceSection.Items[index];

                    // Forwards the section's own load progress to this file's slice of the bar; it
                    // is unsubscribed in finally so the section keeps no handler after loading.
                    void OnProgressChange(object? sender, ProgressChangedEventArgs e) => wrapperHandler.ProgressChange(e.ProgressPercentage);
                    try
                    {
                        voiceSection.ProgressChange += OnProgressChange;
                        // Assigning Path is what raises ProgressChange during loading; any failure
                        // here goes to the catch below.
                        voiceSection.Path           =  file;
                    }
                    finally
                    {
                        voiceSection.ProgressChange -= OnProgressChange;
                    }

                    SetOption(index);
                    index++;
                }
                catch (Exception exception)
                {
                    // index was not advanced, so this removes the section just inserted for the
                    // failed file.
                    mainWindow.Dispatcher?.Invoke(() => ViewModel.Project.RemoveVoiceSection(index), DispatcherPriority.Background);
                    MessageBoxFactory.SetErrorMessage(messages, exception.Message);
                }
            }
            finally
            {
                wrapperHandler.ProgressChange(100);
            }

            if (cancellationTokenSource.Token.IsCancellationRequested)
            {
                return;
            }
        }

        // Steps are added automatically only after the whole loop; an early return on cancellation
        // skips this.
        mainWindow.Dispatcher?.Invoke(() => GuiFactory.AutoAddStep(ViewModel.Project), DispatcherPriority.Send);
    }

    /// <summary>
    /// Besides the enabled test, this sets VoiceSection, which Execute depends on.
    /// </summary>
    protected override bool CanExecute()
    {
        try
        {
            VoiceSection = null;
            if (ViewModel?.VoiceSectionSelectedItems != null)
            {
                var list = ViewModel.VoiceSectionSelectedItems.OfType<Voice_Section>().ToList();
                // Ascending by Index, so list[0] is the topmost selected row.
                list.Sort((a, b) => a.Index > b.Index ? 1 : a.Index < b.Index ? -1 : 0);
                if (list.Count > 0)
                {
                    VoiceSection = list[0];
                }
            }

            // Requires room for at least one more section and a non-empty selection; any
            // exception, such as from a null reference, yields false.
            return Window != null && ViewModel?.Project?.VoiceSection.Items.Count < ViewModel?.Project?.VoiceSection.Max && VoiceSection != null
                && ViewModel?.VoiceSectionSelectedItems != null && ViewModel.VoiceSectionSelectedItems.Count > 0;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Created before the inserts, so one undo reverts the whole batch of files.
    /// </summary>
    protected abstract INormal_Section_Action GenerateAction();
}
