/*
 * Confirms the filter settings dialog. It cancels pending grid edits, verifies the view model and
 * saves it if needed, then closes the window with a positive result. CanExecute finds the window
 * and its first DataGrid once and caches them. Any failure, including a failed CanExecute, ends in
 * the empty catch, and finally always restores dropping and the cursor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Quaneno.Audio.Gui.Collection;
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Properties;

namespace Quaneno.Audio.Gui.Command
{
    public class FilterOKCommand : AbstractFileFilterSectionCommand
    {

        public FilterOKCommand(AudioFilterSettingViewModel viewModel) : base (MenuItemType.FilterOK, viewModel)
        {
        }


        internal DataGrid DataGrid { get; private set; }

        internal Window Window { get; private set; }

        public override void Execute(object parameter)
        {
            Cursor currentCursor = Mouse.OverrideCursor;

            try
            {
                this.ViewModel.AllowDrop = false;

                // The thrown exception is caught immediately below, so a disabled command simply
                // does nothing.
                if (!this.CanExecute(parameter))
                    throw new Exception();

                DependencyFactory.CancelUiEdit(this.Window);

                Tuple<bool, ErrorCode, object[]> isError = this.ViewModel.Verify();
                // When verification fails, the error code and its arguments from the tuple go to
                // the message box and the window stays open.
                if (isError.Item1 == false)
                {
                    Mouse.OverrideCursor = currentCursor;
                    MessageFactory.MessageBoxShow(this.Window, isError.Item2, isError.Item3);

                    return;
                }

                if (this.ViewModel.NeedSave() == true)
                {
                    if (this.Save(this.Window, currentCursor, this.ViewModel.FilePath.Value) == false)
                    {
                        return;
                    }
                }

                // The window closes only when the config has a file path and nothing is left
                // unsaved. Otherwise Execute returns and leaves the window open.
                if (string.IsNullOrEmpty(this.ViewModel.Config.FilePath) == false && this.ViewModel.NeedSave() == false)
                {
                    Mouse.OverrideCursor = Cursors.Wait;

                    this.ViewModel.Config.Result = true;
                    this.Window.Close();

                    return;
                }
            }
            catch { }
            finally
            {
                this.ViewModel.AllowDrop = true;
                Mouse.OverrideCursor = currentCursor;
            }
        }

        public override bool CanExecute(object parameter)
        {
            try
            {
                // Window and DataGrid are looked up only while still null, so the first window
                // passed in stays bound to this command.
                if (this.Window == null) this.Window = parameter as Window;
                if (this.Window == null) return this.SetEnabled(false);

                if (this.DataGrid == null) this.DataGrid = DependencyFactory.GetFirstChildOfTypes<DataGrid>(this.Window);
                if (this.DataGrid == null) return this.SetEnabled(false);

                // A null Sentences makes the comparison false, which disables the command.
                return SetEnabled(this.ViewModel.Sentences?.Count > 0);
            }
            catch { return SetEnabled(false); }
        }
    }
}
