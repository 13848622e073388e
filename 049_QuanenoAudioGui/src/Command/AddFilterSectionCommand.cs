using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;
using System.Linq;
using System.Windows;
using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.Audio.Gui.Command
{
    /// <summary>
    /// Adds one filter step to the last sentence. The target Window and DataGrid come from
    /// whichever of the two arrives first as the command parameter, and are then cached.
    /// </summary>
    public class AddFilterSectionCommand : AbstractFilterMenuItemCommand
    {
        #region Properties
        internal DataGrid DataGrid { get; private set; }
        internal Window Window { get; private set; }
        #endregion

        public AddFilterSectionCommand(AudioFilterSettingViewModel viewModel) : base(MenuItemType.AddFilterSection, viewModel)
        {
        }

        /// <summary>
        /// When CanExecute says no, the thrown exception skips the work and is swallowed. The
        /// finally block still restores the cursor and AllowDrop, which stays false for the
        /// duration of the edit.
        /// </summary>
        public override void Execute(object parameter)
        {
            try
            {
                this.ViewModel.AllowDrop = false;
                if (this.CanExecute(parameter) == false)
                {
                    throw new Exception();
                }
                // Ends any cell edit in progress on the window before the sentences change.
                DependencyFactory.CancelUiEdit(this. Window);
                Mouse.OverrideCursor = Cursors.Wait;
                // Index of the last sentence, or 0 when there are none. With 3 sentences, the step
                // is added at index 2. With 0 sentences, it goes to index 0.
                this.ViewModel.Sentences.AddStep(this.ViewModel.Sentences.SentenceCount - (this.ViewModel.Sentences.SentenceCount == 0 ? 0 : 1));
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
        /// Runs on each WPF requery as well as from Execute. Once the Window and DataGrid are found
        /// they stay cached, so later parameters are ignored.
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
                // Fills in the missing half. The grid is found as the window's first DataGrid
                // child, and the window is found as the grid's host window.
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
                // Allows a step only while one more still fits. The limit is MaxStepCount, or the
                // grid's column count when Sentences is null. Example: Count 4 with MaxStepCount 5
                // gives 5 ≤ 5, so the command is enabled. At Count 5 it is disabled.
                if (((this.ViewModel.Sentences?.Count ?? 0) + 1) <= (this.ViewModel.Sentences?.MaxStepCount ?? this.DataGrid.Columns.Count))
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
