/*
 * Moves each selected filter sentence one position up in the view model's Sentences, then restores
 * the DataGrid selection. CanExecute does the preparation: it resolves the Window and DataGrid
 * from whichever one is passed, rebuilds the sorted list of sentence numbers to move and the items
 * to reselect, and drops indices already packed at the top. Execute calls CanExecute first, so the
 * swaps use freshly computed indices.
 */
using Quaneno.Audio.Gui.Core;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Quaneno.Audio.Gui.Command
{
    public class UpFilterSentenceCommand(AudioFilterSettingViewModel viewModel) : AbstractFilterMenuItemCommand(Core.MenuItemType.UpFilterSentence, viewModel)
    {
        /// <summary>
        /// Distinct SentenceNO values to move, sorted ascending, and rebuilt on every CanExecute
        /// call.
        /// </summary>
        internal List<int> ActionIndex { get; } = [];
        internal DataGrid DataGrid { get; private set; } = default!;
        internal List<AudioFilterSection> SelectedItems { get; } = [];
        internal Window Window { get; private set; } = default!;
        internal object SelectedItem { get; private set; } = default!;

        public override void Execute(object parameter)
        {
            try
            {
                this.ViewModel.AllowDrop = false;

                if (!this.CanExecute(parameter))
                {
                    throw new System.Exception();
                }

                Factory.DependencyFactory.CancelUiEdit(this.Window);

                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                // The ascending order moves a block together. Indices 2 and 3 swap (1,2) and then
                // (2,3), giving sentence 2, sentence 3 and then the former sentence 1.
                foreach (int index in this.ActionIndex)
                {
                    this.ViewModel.Sentences.SwapSentence(index - 1, index);
                }

                {
                    // Reapplies the selection captured in CanExecute, with the stored SelectedItem
                    // set last.
                    this.DataGrid.SelectedItems.Clear();
                    foreach (AudioFilterSection item in this.SelectedItems)
                    {
                        this.DataGrid.SelectedItems.Add(item);
                    }
                    this.DataGrid.SelectedItem = this.SelectedItem;
                }
            }
            catch
            {
            }
            finally
            {
                this.ViewModel.AllowDrop = true;
                // Clears the override cursor outright, rather than restoring a saved one as the
                // save commands do.
                System.Windows.Input.Mouse.OverrideCursor = null!;
            }
        }

        public override bool CanExecute(object parameter)
        {
            try
            {
                // The parameter may be a Window or a DataGrid. The missing one is derived from the
                // other, and both are cached.
                if (this.Window is null)
                {
                    this.Window = parameter as Window;
                }

                if (this.DataGrid is null)
                {
                    this.DataGrid = parameter as DataGrid;
                }

                if (this.Window is not null && this.DataGrid is null)
                {
                    this.DataGrid = Factory.DependencyFactory.GetFirstChildOfTypes<DataGrid>(this.Window);
                }

                if (this.DataGrid is not null && this.Window is null)
                {
                    this.Window = Window.GetWindow(DataGrid);
                }

                if (this.Window is null || this.DataGrid is null)
                {
                    return this.SetEnabled(false);
                }

                this.ActionIndex.Clear();
                this.SelectedItems.Clear();
                if (this.ViewModel.SelectedItems?.Value is not null)
                {
                    this.SelectedItem = this.DataGrid.SelectedItem;

                    // Items whose StepIndex is -1 are neither reselected nor moved.
                    foreach (AudioFilterSection item in from item in this.ViewModel.SelectedItems.Value.OfType<AudioFilterSection>() where item.StepIndex != -1 select item)
                    {
                        this.SelectedItems.Add(item);
                        if (!this.ActionIndex.Contains(item.SentenceNO))
                        {
                            this.ActionIndex.Add(item.SentenceNO);
                        }
                    }
                }

                this.ActionIndex.Sort();
                if (this.ActionIndex.Count == 0)
                {
                    return this.SetEnabled(false);
                }

                // A run of indices starting at 0 is already at the top and cannot move. For
                // example, 0, 1, 3 loses 0 and 1, leaving 3, which then swaps with 2.
                if (this.ActionIndex[0] == 0)
                {
                    for (int index = 0; index < this.ViewModel.Sentences.Count; index++)
                    {
                        if (this.ActionIndex.Count == 0 || this.ActionIndex[0] != index)
                        {
                            break;
                        }
                        this.ActionIndex.RemoveAt(0);
                    }
                }

                // Enabled only when something remains to move, the view model has sentences and
                // its selection is not empty.
                return this.SetEnabled(this.ViewModel?.Sentences?.Count > 0 && this.ViewModel?.SelectedItems?.Value?.Count > 0 && this.ActionIndex.Count > 0);
            }
            catch
            {
                return this.SetEnabled(false);
            }
        }
    }
}
