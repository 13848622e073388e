/*
 * Appends a new filter sentence to the end of the view model's sentence list. It uses the same
 * cached Window and DataGrid resolution as the other menu commands, and it syncs its enabled state
 * to its menu item.
 */
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;
using System.Linq;
using System.Windows.Controls;
using System.Windows;
using System;
using System.Windows.Input;

namespace Quaneno.Audio.Gui.Command
{
    public class AddFilterSentenceCommand : AbstractFilterMenuItemCommand
    {
        #region Properties
        internal DataGrid DataGrid { get; private set; }
        internal Window Window { get; private set; }
        #endregion

        public AddFilterSentenceCommand(AudioFilterSettingViewModel viewModel) : base(MenuItemType.AddFilterSentence, viewModel)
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
                // Passing SentenceCount, one past the last index, puts the step in a new sentence.
                // This differs from the add-section command, which passes the last existing index.
                this.ViewModel.Sentences.AddStep(this.ViewModel.Sentences.SentenceCount);
            }
            catch
            {
            }
            finally
            {
                Mouse.OverrideCursor = null;
                this.ViewModel.AllowDrop = true;
            }
        }

        /// <summary>
        /// Window and DataGrid come from the parameter and are cached on the first success. A
        /// failure at any point disables the menu item.
        /// </summary>
        public override bool CanExecute(object parameter)
        {
            try
            {
                if (this.Window == null)
                {
                    this.Window = parameter as Window;
                }
                if (this.DataGrid == null)
                {
                    this.DataGrid = parameter as DataGrid;
                }
                if (this.Window != null && this.DataGrid == null)
                {
                    this.DataGrid = this.Window.GetFirstChildOfTypes<DataGrid>();
                }
                if (this.DataGrid != null && this.Window == null)
                {
                    this.Window = Window.GetWindow(this.DataGrid);
                }
                if (this.Window == null || this.DataGrid == null)
                {
                    return this.SetEnabled(false);
                }
                // Both limits must hold, since a new sentence also adds a step. Example: 3
                // sentences with MaxSentenceCount 3 makes 4 ≤ 3 false, so the command is disabled
                // even when step room remains. Either maximum falls back to the grid's column
                // count when Sentences is null.
                if (((this.ViewModel.Sentences?.Count ?? 0) + 1) <= (this.ViewModel.Sentences?.MaxStepCount ?? this.DataGrid.Columns.Count) &&
                    ((this.ViewModel.Sentences?.SentenceCount ?? 0) + 1) <= (this.ViewModel.Sentences?.MaxSentenceCount ?? this.DataGrid.Columns.Count))
                {
                    return this.SetEnabled(true);
                }
                return this.SetEnabled(false);
            }
            catch
            {
                return this.SetEnabled(false);
            }
        }
    }
}
