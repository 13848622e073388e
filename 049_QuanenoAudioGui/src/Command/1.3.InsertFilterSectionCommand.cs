/*
 * Inserts a new step next to each selected filter section. CanExecute resolves the window and
 * grid, builds ActionIndex from the selected sections' step indices in descending order, and
 * checks the step limit. Execute then inserts at each of those indices. Window and DataGrid are
 * cached after the first successful lookup.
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
    public class InsertFilterSectionCommand : AbstractFilterMenuItemCommand
    {
        public InsertFilterSectionCommand(AudioFilterSettingViewModel viewModel) : base(MenuItemType.InsertFilterSection, viewModel)
        { }

        internal List<int> ActionIndex { get; } = new List<int>();

        internal DataGrid DataGrid { get; private set; }

        internal Window Window { get; private set; }


        public override void Execute(object parameter)
        {
            try
            {
                Mouse.OverrideCursor = Cursors.Wait;

                if (!this.CanExecute(parameter))
                    throw new Exception();

                DependencyFactory.CancelUiEdit(this.Window);
                Mouse.OverrideCursor = Cursors.Wait;

                // Each index is used both as a position in Sentences and as the source of
                // StepIndex, SentenceNO and SentenceIndex. Working from the highest index down
                // means every pending index lies below the insertions already made.
                foreach (int index in this.ActionIndex)
                    this.ViewModel.Sentences.InsertStep(this.ViewModel.Sentences[index].StepIndex, this.ViewModel.Sentences[index].SentenceNO, this.ViewModel.Sentences[index].SentenceIndex, false);

            }
            catch { }
            finally
            {
                Mouse.OverrideCursor = default(Cursor);
                this.ViewModel.AllowDrop = true;
            }
        }

        public override bool CanExecute(object parameter)
        {
            try
            {
                // The parameter may be either the window or the grid. Whichever arrives, the other
                // is derived from it: the first DataGrid inside the window, or the window that
                // hosts the grid.
                if (this.Window == null) this.Window = parameter as Window;
                if (this.DataGrid == null) this.DataGrid = parameter as DataGrid;
                if (this.Window != null && DataGrid == null)
                    this.DataGrid = DependencyFactory.GetFirstChildOfTypes<DataGrid>(this.Window);
                if (this.DataGrid != null && this.Window == null)
                    this.Window = Window.GetWindow(this.DataGrid);


                if (this.Window == null || this.DataGrid == null)
                    return SetEnabled(false);

                this.ActionIndex.Clear();
                this.ActionIndex.AddRange(this.ViewModel.SelectedItems?.Value == null ? new List<int>() : this.ViewModel.SelectedItems.Value.OfType<AudioFilterSection>().Select(item => item.StepIndex).ToList());
                this.ActionIndex.Sort();
                this.ActionIndex.Reverse();

                if (this.ActionIndex.Count == 0)
                    return this.SetEnabled(false);

                // Example: with 10 steps, 3 selected and a MaxStepCount of 12, 13 exceeds 12, so
                // the command is disabled.
                return this.SetEnabled(this.ViewModel.Sentences.Count > 0 && this.ViewModel.Sentences?.Count + this.ActionIndex.Count <= this.ViewModel.Sentences?.MaxStepCount && this.ActionIndex.Count > 0);
            }
            catch
            {
                return this.SetEnabled(false);
            }
        }

    }
}
