/*
 * Closes the filter dialog without applying changes. It marks the config result false and restores
 * the file path from its backup. CanExecute accepts only a Window parameter and requires a
 * DataGrid inside it. The result is mirrored to the FilterCancel menu item.
 */
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.Audio.Gui.Command
{
    public class FilterCancelCommand : AbstractFilterMenuItemCommand
    {
        #region Properties
        internal DataGrid DataGrid { get; private set; }
        internal Window Window { get; private set; }
        #endregion

        public FilterCancelCommand(AudioFilterSettingViewModel viewModel) : base(MenuItemType.FilterCancel, viewModel)
        {
        }

        public override void Execute(object parameter)
        {
            try
            {
                this.ViewModel.AllowDrop = false;
                if (this.CanExecute(parameter) == false)
                {
                    throw new Exception();
                }
                DependencyFactory.CancelUiEdit(this.Window);
                Mouse.OverrideCursor = Cursors.Wait;
                // Result false tells whoever reads Config after the window closes that the dialog
                // was cancelled. FilePath is put back to BackupFilePath before the close.
                this.ViewModel.Config.Result = false;
                this.ViewModel.Config.FilePath = this.ViewModel.Config.BackupFilePath;
                this.Window.Close();
            }
            catch
            {
            }
            finally
            {
                this.ViewModel.AllowDrop = true;
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Unlike the other menu commands, this one never takes a DataGrid as the parameter. The
        /// grid must be found inside the window.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            try
            {
                if (this.Window == null)
                {
                    this.Window = parameter as Window;
                }
                if (this.Window == null)
                {
                    return this.SetEnabled(false);
                }
                if (this.DataGrid == null)
                {
                    this.DataGrid = this.Window.GetFirstChildOfTypes<DataGrid>();
                }
                if (this.DataGrid == null)
                {
                    return this.SetEnabled(false);
                }
                return this.SetEnabled(true);
            }
            catch
            {
                return this.SetEnabled(false);
            }
        }
    }
}
