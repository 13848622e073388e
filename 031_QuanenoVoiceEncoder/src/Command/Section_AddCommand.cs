/*
 * Adds one or more voice files, picked in a multi-select file dialog, to the project's voice
 * section list while a progress dialog is shown. CanExecute stores the window and the section
 * grid, and it enables the command only while the list still has room; Execute calls it first.
 * Once the progress dialog has rendered, a background task walks the chosen files and hands each
 * one to the window's dispatcher. There the chip decides the encoding settings, and per-chip
 * options are copied from the view model to the new section. Per-file problems are gathered in a
 * message list instead of stopping the run, and after the dialog closes the last row is selected
 * and the gathered messages are shown together.
 */
using Quaneno.Audio.Gui;
using Quaneno.Core;
using Quaneno.VoiceEncoder.Collection;
using Quaneno.VoiceEncoder.Core;
using Quaneno.VoiceEncoder.Core.Collection;
using Quaneno.VoiceEncoder.Core.Factory;
using Quaneno.VoiceEncoder.Factory;
using Quaneno.VoiceEncoder.Gui;
using Quaneno.Gui.Wpf;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Threading;
using DataGrid = System.Windows.Controls.DataGrid;
using DragEventArgs = System.Windows.DragEventArgs;
using Mouse = System.Windows.Input.Mouse;
using ChipSeries = Quaneno.VoiceEncoder.Core.ChipSeries;

namespace Quaneno.VoiceEncoder.Command
{
    /// <summary>
    /// Section_AddCommand.
    /// </summary>
    public class Section_AddCommand : absMenuItemCommand
    {
        /// <summary>
        /// Grid of voice sections found in the window by CanExecute; Execute uses it after the
        /// progress dialog to select the last row and to read the current column.
        /// </summary>
        internal DataGrid? DataGrid
        {
            get; private set;
        }

        /// <summary>
        /// Taken from the first command parameter that is a Window and kept from then on; it owns
        /// the dialogs and supplies the dispatcher that every list change runs on.
        /// </summary>
        internal Window? Window
        {
            get; private set;
        } 

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        internal Section_AddCommand(ViewModel viewModel) : base(viewModel, MenuItemType.Add)
        {

        }

        /// <summary>
        /// 実行。
        /// </summary>
        public override void Execute(object? parameter)
        {
            // Collects errors and warnings from every file so they can be shown in one window at
            // the end, after the try block has finished.
            List<VoiceEncoderMessage> message = new();
            try
            {
                // Drag and drop stays off for the whole run; the finally block turns it back on
                // whichever path is taken, including the silent catch.
                this.ViewModel.VoiceSectionViewModel.AllowDrop = false;
                // This call also fills Window and DataGrid, which the rest of the method
                // dereferences; the empty exception only jumps to the silent catch.
                if (!this.CanExecute(parameter))
                {
                    throw new Exception();
                }
                GuiFactory.CancelUiEdit(this.Window);
                // Both section commands take the dialog from Settings.VoiceFileDialog and each
                // sets Multiselect itself, so it is set to true here on every run.
                InvokeOpenFileDialog dialog = Settings.VoiceFileDialog;
                DialogResult? result = null;
                dialog.Multiselect = true;
                // The dialog runs through the window's dispatcher at SystemIdle priority, and
                // Invoke blocks until it returns, so result is set before the check below.
                _ = this.Window!.Dispatcher?.Invoke(DispatcherPriority.SystemIdle, new System.Action(() =>
                {
                    result = dialog.Invoke(new Wpf32Window(this.Window));
                }));
                // A cancelled dialog, or a null result when there is no dispatcher, ends the
                // command quietly through the empty catch.
                if (result != DialogResult.OK)
                {
                    throw new Exception();
                }
                string[] files = dialog.InvokeDialog.FileNames;
                // Remembers the current column so the same column can be focused on the new row;
                // when there is no current column, index 1 is used.
                int? columnDisplayIndex = this.DataGrid!.CurrentCell.Column?.DisplayIndex ?? 1;
                // The progress dialog and the worker task are given the same source, and the loop
                // checks it after each file.
                CancellationTokenSource cancellationTokenSource = new();
                ProgressBarDialog progressBarDialog = new(cancellationTokenSource)
                {
                    Title = this.ViewModel.Commands[MenuItemType.Add].ToolBarToolTip,
                    Owner = this.Window,
                    Maximum = 100,
                    Minimum = 0,
                    WindowStartupLocation = WindowStartupLocation.CenterOwner,
                    ProgressingText = this.ViewModel.Commands[MenuItemType.Add].ToolBarToolTip,
                    CanClose = true,
                };
                // Progress reports from the provider are passed on to the dialog's
                // ProgressValueChanged handler.
                RelayProgressHandler relay = new((progress, state) =>
                {
                    progressBarDialog.ProgressValueChanged(this, new System.ComponentModel.ProgressChangedEventArgs(progress, state));
                });
                // Sized by the file count: each file gets its own wrapper handler, and that file
                // reports 100 once it is done.
                MultiTaskProgressProvider provider = new(files.Length, new OnceProgressHandler(relay));
                // The work starts only after the dialog is on screen, so ShowDialog below blocks
                // while the task runs and returns once the task closes the dialog.
                progressBarDialog.ContentRendered += (sender, args) =>
                {
                    // The UI thread's culture is captured here and applied inside the task, so
                    // messages built on the task thread use the same culture.
                    CultureInfo currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
                    new Task(() =>
                    {
                        try
                        {
                            Thread.CurrentThread.CurrentCulture = currentCulture;
                            Thread.CurrentThread.CurrentUICulture = currentCulture;
                            foreach (string file in files)
                            {
                                IProgressHandler handler = provider.CreateWrapperHandlerForTask();
                                // Each file is added on the UI thread at Background priority;
                                // Invoke blocks the task until that file is done, so files are
                                // added one at a time in the order they were selected.
                                this.Window?.Dispatcher?.Invoke(new System.Action(() =>
                                {
                                    if (!File.Exists(file))
                                    {
                                        // A file that no longer exists only adds E0001 to the
                                        // list, and the loop moves on to the next file.
                                        MessageBoxFactory.SetMessage(message, ErrorCode.E0001);
                                        return;
                                    }
                                    // The count before the addition lets the catch tell whether a
                                    // section was added before the failure.
                                    int countBefore = this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items.Count;
                                    try
                                    {
                                        // Files beyond the list's capacity are skipped without a
                                        // message; with Max 10, a file is added when there are 9
                                        // items (10 >= 10) and skipped when there are 10 (10 >= 11
                                        // fails).
                                        if (this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Max >= this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items.Count + 1)
                                        {
                                            switch (this.ViewModel.VoiceSectionViewModel.Project.Info.Chip.Value)
                                            {
                                                // The encoding factor depends on the chip: NY6 and
                                                // VALRATRA use their own settings, NX1 is fixed to LQ_40,
                                                // and every other chip uses the general factor.
                                                case ChipFamily.NY6:
                                                    this.ViewModel.VoiceSectionViewModel.Project.AddVoiceSection(file, this.ViewModel.NY6Factor.Value, this.ViewModel.NoiseFilter.Value, this.ViewModel.Optimizer.Value);
                                                    break;
                                                case ChipFamily.VALRATRA:
                                                    this.ViewModel.VoiceSectionViewModel.Project.AddVoiceSection(file, this.ViewModel.NY7Factor.Value, this.ViewModel.NoiseFilter.Value, this.ViewModel.Optimizer.Value);
                                                    break;
                                                case ChipFamily.NX1:
                                                    this.ViewModel.VoiceSectionViewModel.Project.AddVoiceSection(file, VoiceEncodingFactor.LQ_40, this.ViewModel.NoiseFilter.Value, this.ViewModel.Optimizer.Value);
                                                    break;
                                                default:
                                                    this.ViewModel.VoiceSectionViewModel.Project.AddVoiceSection(file, this.ViewModel.Factor.Value, this.ViewModel.NoiseFilter.Value, this.ViewModel.Optimizer.Value);
                                                    break;
                                            }
                                            // The newly added section is taken to be the last item
                                            // in the list.
                                            Quaneno.Audio.Gui.Core.Section? section = this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items[this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items.Count - 1];
                                            if (section is not null)
                                            {
                                                // Options are copied only when that last item really
                                                // came from this file.
                                                if (section.Path?.Value == file)
                                                {
                                                    // For NY4, the frame size chosen in the view model
                                                    // is applied to the new section when the section has
                                                    // NY4 options.
                                                    if (this.ViewModel.VoiceSectionViewModel.Project.Info.Chip.Value == ChipFamily.NY4 && section.Options.ContainsKey(this.ViewModel.VoiceSectionViewModel.Project.Info.Chip.Value))
                                                    {
                                                        section.InternalGuiVoiceSection.FrameSize.Value = this.ViewModel.FrameSize.Value;
                                                    }
                                                    // For NX1, the chosen algorithm is always copied,
                                                    // but the NX1 factor is copied only when the
                                                    // algorithm is not one of NX1_SUBBAND_ALGORITHM.
                                                    if (this.ViewModel.VoiceSectionViewModel.Project.Info.Chip.Value == ChipFamily.NX1 && section.Options.ContainsKey(this.ViewModel.VoiceSectionViewModel.Project.Info.Chip.Value) && section.Options[ChipFamily.NX1] is Quaneno.Audio.Gui.Core.NX1Option nx1)
                                                    {
                                                        nx1.Algorithm.Value = this.ViewModel.Algorithm.Value;
                                                        if (EncodeFactory.NX1_SUBBAND_ALGORITHM.All(algorithm => algorithm != this.ViewModel.Algorithm.Value))
                                                        {
                                                            section.NX1Factor.Value = this.ViewModel.NX1Factor.Value;
                                                        }
                                                    }
                                                    // Maps the chosen QIO mode to the entry form that
                                                    // the section's own list is keyed by.
                                                    ChModeTypesCollection chModeTypes = new();

                                                    // ChMode0 in the view model leaves the section's QIO
                                                    // setting as it was.
                                                    if (this.ViewModel.QioSignal.Value != ChModeTypes.ChMode0)
                                                    {
                                                        if (section.QioSignal.Enabled == true)
                                                        {
                                                            // A QIO value the collection does not know falls
                                                            // back to ChMode0, and the section keeps its own
                                                            // value unless its list holds the chosen entry.
                                                            if (section.QioSignal.List.ContainsKey(chModeTypes[chModeTypes.ContainsKey(this.ViewModel.QioSignal.Value) ? this.ViewModel.QioSignal.Value : ChModeTypes.ChMode0]))
                                                            {
                                                                section.QioSignal.Value = chModeTypes[chModeTypes.ContainsKey(this.ViewModel.QioSignal.Value) ? this.ViewModel.QioSignal.Value : ChModeTypes.ChMode0];
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            // For NY5+ (IxbeZo), which encodes without QIO and
                                            // marks, a section using QIO or a mark only adds a
                                            // warning (W0007); the section is still kept.
                                            if (this.ViewModel.VoiceEncoderProject.Info.Chip.Value == ChipSeries.IxbeZo)
                                            {
                                                if (section.QioSignal.Enabled == true && section.QioSignal.Value != Quaneno.Audio.Gui.Core.ChModeTypes.ChMode0 || section.Mark.Enabled == true && section.Mark.Value == true)
                                                {
                                                    MessageBoxFactory.SetMessage(message, ErrorCode.W0007, section.Label);
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // A failure removes the last section only when one was
                                        // just added, and the error joins the list instead of
                                        // stopping the loop.
                                        if (this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items.Count > countBefore)
                                        {
                                            this.ViewModel.VoiceSectionViewModel.Project.RemoveVoiceSection(this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items.Count - 1);
                                        }
                                        MessageBoxFactory.SetErrorMessage(message, ex.Message);
                                    }
                                }), DispatcherPriority.Background);
                                // Reports this file as finished to the provider, which passes the
                                // overall progress on to the dialog.
                                handler.ProgressChange(100);
                                // Cancellation is checked only between files, so the file in
                                // progress is finished first; cancelling then raises E0016, which
                                // leaves the loop.
                                if (cancellationTokenSource.IsCancellationRequested)
                                {
                                    throw new Exception(MessageFactory.GetMaessage(ErrorCode.E0016));
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // Any failure, cancellation included, closes the progress dialog and
                            // shows the message, owned by the window's owner when there is one.
                            _ = progressBarDialog?.Dispatcher?.BeginInvoke(new System.Action(() =>
                            {
                                progressBarDialog?.EnforceClose();
                                this.Window?.UpdateLayout();
                            }), DispatcherPriority.Send);

                            this.Window?.Dispatcher?.Invoke(new System.Action(() =>
                            {
                                if (this.Window?.Owner is Window window)
                                {
                                    MessageBoxFactory.ErrorMessageBoxShow(window, e.Message);
                                    return;
                                }
                                MessageBoxFactory.ErrorMessageBoxShow(e.Message);
                            }), DispatcherPriority.Send);
                            cancellationTokenSource?.Cancel();
                        }
                        finally
                        {
                            // Runs on every exit from the task; on success this close is what lets
                            // ShowDialog return.
                            progressBarDialog.Dispatcher?.Invoke(() =>
                            {
                                progressBarDialog?.EnforceClose();
                            }, DispatcherPriority.Send);
                        }
                    }, cancellationTokenSource.Token).Start();
                };
                _ = progressBarDialog.ShowDialog();
                // After the dialog returns, the last row is selected so the most recently added
                // section is current; with an empty list row is -1 and the selection is left
                // alone.
                int row = this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items.Count - 1;
                if (row >= this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items.Count)
                {
                    row = this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items.Count - 1;
                }
                if (row >= 0)
                {
                    this.DataGrid.SelectedItems.Clear();
                    this.DataGrid.CurrentCell = new DataGridCellInfo(this.DataGrid.Items[row], this.DataGrid.Columns[columnDisplayIndex.Value]);
                    this.DataGrid.SelectedItems.Add(this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items[row]);
                }
            }
            catch
            {
            }
            finally
            {
                this.ViewModel.VoiceSectionViewModel.AllowDrop = true;
            }
            // Runs after drag and drop is restored, and shows the gathered messages even when the
            // run was cancelled or failed part way.
            if (message.Count != 0)
            {
                new Gui.MessageWindow
                {
                    Title = "Voice_Encoder",
                    ItemsSource = message,
                    Owner = this.Window,
                }.ShowDialog();
            }
        }

        /// <summary>
        /// 実行可能かどうかを判定。
        /// </summary>
        public override bool CanExecute(object? parameter)
        {
            try
            {
                // The window is taken from the parameter only once; later calls reuse it and
                // ignore the parameter.
                if (this.Window is null)
                {
                    this.Window = parameter as Window;
                }
                if (this.Window is null)
                {
                    return this.SetEnabled(false);
                }
                if (this.DataGrid is null)
                {
                    this.DataGrid = this.Window.GetFirstChildOfTypes<DataGrid>();
                }
                if (this.DataGrid is null)
                {
                    return SetEnabled(false);
                }
                // The grid is looked up again from the window on each call, so the check above
                // only decides whether a grid exists at all.
                this.DataGrid = this.Window.GetFirstChildOfTypes<DataGrid>();
                // Enabled only while one more item fits: with Max 10, the command stays enabled up
                // to 9 items (9 + 1 <= 10).
                return SetEnabled(this.DataGrid is not null && this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Items.Count + 1 <= this.ViewModel.VoiceSectionViewModel.Project.VoiceSection.Max);
            }
            catch
            {
                // Any exception while checking disables the command instead of reaching the
                // caller.
                return this.SetEnabled(false);
            }
        }
    }
}
