/*
 * Replaces the source file of the voice section under the grid's current cell with a file picked
 * in a single-select dialog. CanExecute finds the window from the parameter and the section grid
 * in it, and allows the command only when the current cell is in the file name column of a section
 * row. Execute calls it first and relies on the Section it stores. The window's load timer is
 * stopped for the whole run and restarted in the finally block, and the wait cursor and drag and
 * drop are reset on both success and failure.
 */
using Quaneno.Audio.Gui;
using Quaneno.VoiceEncoder.Core.Collection;
using Quaneno.VoiceEncoder.Factory;
using Quaneno.VoiceEncoder.Gui;
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using DialogResult = System.Windows.Forms.DialogResult;
using Mouse = System.Windows.Input.Mouse;

namespace Quaneno.VoiceEncoder.Command
{
    /// <summary>
    /// Section_ModifyCommand.
    /// </summary>
    internal class Section_ModifyCommand : absGuiCommand
    {
        /// <summary>
        /// Set by CanExecute from the window of the parameter; it stays unset until the first call
        /// that is given a dependency object.
        /// </summary>
        internal DefaultForm Window
        {
            get; private set;
        } = null!;

        internal Quaneno.Audio.Gui.VoiceSectionDataGrid? DataGrid
        {
            get; private set;
        }

        /// <summary>
        /// The section row under the current cell, stored by CanExecute for Execute to update.
        /// </summary>
        internal Quaneno.Audio.Gui.Core.Section? Section
        {
            get; private set;
        }

        public Section_ModifyCommand(ViewModel viewModel) : base(viewModel)
        {
        }

        /// <summary>
        /// 実行。
        /// </summary>
        public override void Execute(object? parameter)
        {
            try
            {
                this.ViewModel.VoiceSectionViewModel.AllowDrop = false;
                if (!this.CanExecute(parameter))
                {
                    throw new Exception();
                }
                GuiFactory.CancelUiEdit(this.Window);
                // Paired with LoadTimerStart in the finally block, so the timer restarts even when
                // the dialog is cancelled or the check fails.
                this.Window.LoadTimerStop();
                InvokeOpenFileDialog dialog = Settings.VoiceFileDialog;
                DialogResult? result = null;
                // Both section commands take the dialog from Settings.VoiceFileDialog and each
                // sets Multiselect itself, so only one file can be picked here.
                dialog.Multiselect = false;
                _ = this.Window.Dispatcher?.Invoke(DispatcherPriority.SystemIdle, new System.Action(() =>
                {
                    result = dialog.Invoke(new Wpf32Window(this.Window));
                }));
                if (result != DialogResult.OK)
                {
                    throw new Exception();
                }
                string file = dialog.InvokeDialog.FileName;
                Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                // A file that no longer exists only shows E0001, and the section keeps its old
                // path.
                if (!File.Exists(file))
                {
                    _ = MessageBoxFactory.MessageBoxShow(ErrorCode.E0001);
                }
                else
                {
                    try
                    {
                        // Assigning the path is what changes the section; any exception thrown by
                        // the assignment is shown as an error, and the method goes on to reset the
                        // cursor.
                        this.Section!.Path.Value = file;
                    }
                    catch (Exception ex)
                    {
                        _ = MessageBoxFactory.ErrorMessageBoxShow(ex.Message);
                    }
                }
                Mouse.OverrideCursor = null;
                this.ViewModel.VoiceSectionViewModel.AllowDrop = true;
            }
            catch
            {
                // A failed check or a cancelled dialog ends here, and this block only restores the
                // cursor and drag and drop.
                Mouse.OverrideCursor = null;
                this.ViewModel.VoiceSectionViewModel.AllowDrop = true;
            }
            finally
            {
                this.Window?.LoadTimerStart();
            }
        }

        /// <summary>
        /// 実行可能かどうかを判定。
        /// </summary>
        public override bool CanExecute(object? parameter)
        {
            try
            {
                // When the parameter is not a dependency object, a window stored by an earlier
                // call is still enough to go on.
                if (parameter is not DependencyObject && this.Window is null)
                {
                    return false;
                }
                if (parameter is DependencyObject dependencyObject)
                {
                    this.Window = System.Windows.Window.GetWindow(dependencyObject) as DefaultForm;
                }
                if (this.Window is not null)
                {
                    this.ClearOldEvent();
                }
                this.DataGrid = this.Window?.GetFirstChildOfTypes<Quaneno.Audio.Gui.VoiceSectionDataGrid>();
                // No grid, or no valid current cell, disables the command.
                if (this.DataGrid is null || this.DataGrid.CurrentCell.IsValid == false)
                {
                    return false;
                }
                Quaneno.Audio.Gui.Core.BaseOption<Quaneno.Audio.Gui.Core.ColumnType>? columnType = this.DataGrid.CurrentCell.Column.Header as Quaneno.Audio.Gui.Core.BaseOption<Quaneno.Audio.Gui.Core.ColumnType>;
                this.Section = this.DataGrid.CurrentCell.Item as Quaneno.Audio.Gui.Core.Section;
                // Requires the column header to be a column-type option set to FileName and the
                // row item to be a section.
                return columnType is not null && Section is not null && columnType.Value == Quaneno.Audio.Gui.Core.ColumnType.FileName;
            }
            catch
            {
                return false;
            }
        }
    }
}
