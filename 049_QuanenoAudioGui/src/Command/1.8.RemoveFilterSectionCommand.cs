/*
 * Removes the selected filter sections. Execute takes the step indices of the selected sections
 * and removes them from the highest down. CanExecute accepts either the window or the grid,
 * derives the other, caches both and requires at least one step and one selected item.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Properties;

namespace Quaneno.Audio.Gui.Command
{

    public class RemoveFilterSectionCommand : AbstractFilterMenuItemCommand
    {

        public RemoveFilterSectionCommand(AudioFilterSettingViewModel viewModel) : base(MenuItemType.RemoveFilterSection, viewModel)
        {
        }


        internal DataGrid DataGrid { get; private set; }

        internal Window Window { get; private set; }

        public override void Execute(object parameter)
        {
            try
            {
                this.ViewModel.AllowDrop = false;

                if (!this.CanExecute(parameter))
                    throw new Exception();

                DependencyFactory.CancelUiEdit(this.Window);
                Mouse.OverrideCursor = Cursors.Wait;

                // A missing selection gives an empty list, so nothing is removed. Working in
                // descending order keeps each pending index valid after the higher removals.
                List<int> actionIndex = this.ViewModel.SelectedItems?.Value == null ? new List<int>() : this.ViewModel.SelectedItems.Value.OfType<AudioFilterSection>().Select(item => item.StepIndex).ToList();
                actionIndex.Sort();
                actionIndex.Reverse();

                foreach (int index in actionIndex)
                    this.ViewModel.Sentences.RemoveStep(index);
            }
            catch { }
            finally
            {
                this.ViewModel.AllowDrop = true;
                Mouse.OverrideCursor = default(Cursor);
            }
        }

        public override bool CanExecute(object parameter)
        {
            try
            {
                if (this.Window == null) this.Window = parameter as Window;
                if (this.DataGrid == null) this.DataGrid = parameter as DataGrid;
                if (this.Window != null && this.DataGrid == null)
                    this.DataGrid = DependencyFactory.GetFirstChildOfTypes<DataGrid>(this.Window);
                if (this.DataGrid != null && this.Window == null)
                    this.Window = Window.GetWindow(this.DataGrid);

                if (this.Window == null || this.DataGrid == null)
                    return SetEnabled(false);

                // Null Sentences, SelectedItems or selection value all make the comparison false,
                // which disables the command.
                return this.SetEnabled(this.ViewModel.Sentences?.Count > 0 && this.ViewModel.SelectedItems?.Value?.Count > 0);
            }
            catch
            {
                return this.SetEnabled(false);
            }
        }
    }
}
