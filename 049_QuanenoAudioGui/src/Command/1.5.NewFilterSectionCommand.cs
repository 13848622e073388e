/*
 * Clears the filter settings and starts new ones. If there are unsaved changes, it first asks
 * whether to save them. Answering No discards the changes and goes on, while a failed save
 * cancels. CanExecute only needs the window and its first DataGrid, which it caches, and finally
 * restores dropping and the cursor captured on entry.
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
    public class NewFilterSectionCommand : AbstractFileFilterSectionCommand
    {
        public NewFilterSectionCommand(AudioFilterSettingViewModel viewModel) : base(MenuItemType.NewFilterSection, viewModel)
        {
        }


        internal DataGrid DataGrid { get; private set; }

        internal Window Window { get; private set; }

        public override void Execute(object parameter)
        {
            this.ViewModel.AllowDrop = false;
            Cursor currentCursor = Mouse.OverrideCursor;

            try
            {
                if (!this.CanExecute(parameter))
                    throw new Exception();

                DependencyFactory.CancelUiEdit(this.Window);

                // The message code depends on whether a file path exists. Yes leads to Save, and
                // only a failed Save stops Initialize from running.
                if (this.ViewModel.NeedSave() == true)
                    if (MessageFactory.MessageBoxShow(this.Window, string.IsNullOrEmpty(this.ViewModel.FilePath.Value) ? ErrorCode.VQ000007 : ErrorCode.VQ000006, MessageBoxButton.YesNo, this.ViewModel.FilePath.Value) == MessageBoxResult.Yes)
                        if (this.Save(this.Window, currentCursor, this.ViewModel.FilePath.Value) == false)
                            return;

                Mouse.OverrideCursor = Cursors.Wait;
                // Runs under the wait cursor. Any exception here is swallowed by the catch, and
                // the cursor is restored in finally.
                this.ViewModel.Initialize();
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
                if (this.Window == null) this.Window = parameter as Window;
                if (this.Window == null) return this.SetEnabled(false);

                if (this.DataGrid == null) this.DataGrid = DependencyFactory.GetFirstChildOfTypes<DataGrid>(this.Window);
                if (this.DataGrid == null) return this.SetEnabled(false);

                return this.SetEnabled(true);
            }
            catch
            {
                return this.SetEnabled(false);
            }
        }
    }
}
