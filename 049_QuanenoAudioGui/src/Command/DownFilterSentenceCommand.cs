/*
 * Moves each selected sentence one place down the filter grid and then restores the grid
 * selection. CanExecute does the planning. It collects the sentence numbers of the selected
 * sections, orders them from bottom to top, and drops those already packed against the end. It
 * also snapshots the selection. Execute calls CanExecute first, so the plan is rebuilt from the
 * current selection, and then swaps the sentences and reselects the snapshot.
 */
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.Audio.Gui.Command
{
    public class DownFilterSentenceCommand : AbstractFilterMenuItemCommand
    {
        #region Properties
        internal DataGrid DataGrid { get; private set; }
        internal Window Window { get; private set; }
        /// <summary>
        /// Distinct sentence numbers to move, sorted in descending order by CanExecute.
        /// </summary>
        internal List<Int32> ActionIndex { get; private set; } = new List<Int32>();
        /// <summary>
        /// Selected sections copied before swapping, so they can be selected again afterwards.
        /// </summary>
        internal List<AudioFilterSection> SelectedItems { get; } = new List<AudioFilterSection>();
        internal Object SelectedItem { get; private set; }
        #endregion

        public DownFilterSentenceCommand(AudioFilterSettingViewModel viewModel) : base(MenuItemType.DownFilterSentence, viewModel)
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
                // Swaps run from the bottom up, so adjacent sentences move as a block. Example:
                // with [2, 1], swapping 3 and 2 and then 2 and 1 moves sentences 1 and 2 down to 2
                // and 3.
                foreach (Int32 index in this.ActionIndex)
                {
                    this.ViewModel.Sentences.SwapSentence(index + 1, index);
                }
                // Rebuilds the selection from the snapshot, because swapping rows can change what
                // the grid has selected.
                this.DataGrid.SelectedItems.Clear();
                foreach (AudioFilterSection item in this.SelectedItems)
                {
                    this.DataGrid.SelectedItems.Add(item);
                }
                this.DataGrid.SelectedItem = this.SelectedItem;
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
        /// Also refreshes ActionIndex and the selection snapshot that Execute depends on, so the
        /// two must run in this order.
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

                // Cleared on every call, so an empty selection leaves nothing to move and the
                // command disabled.
                this.ActionIndex.Clear();
                this.SelectedItems.Clear();

                if (this.ViewModel.SelectedItems?.Value != null)
                {
                    this.SelectedItem = this.DataGrid.SelectedItem;
                    // Sections with StepIndex -1 are skipped. Several steps in one sentence add
                    // that sentence number only once.
                    foreach (AudioFilterSection item in this.ViewModel.SelectedItems.Value.OfType<AudioFilterSection>().Where(item => (item.StepIndex != -1)))
                    {
                        this.SelectedItems.Add(item);
                        if (this.ActionIndex.Contains(item.SentenceNO) == false)
                        {
                            this.ActionIndex.Add(item.SentenceNO);
                        }
                    }
                }
                this.ActionIndex.Sort();
                this.ActionIndex.Reverse();

                if (this.ActionIndex.Count == 0)
                {
                    return this.SetEnabled(false);
                }
                // A run of sentences ending at the last one cannot move down, so that run is
                // dropped. Example: with 5 sentences and ActionIndex [4, 3, 1], 4 and 3 are
                // removed and the loop stops at 1, leaving [1].
                Int32 lastSentence = this.ViewModel.Sentences.SentenceCount - 1;
                if (this.ActionIndex[0] == lastSentence)
                {
                    for (int c = lastSentence; c >= 0; c--)
                    {
                        if (this.ActionIndex.Count == 0 || this.ActionIndex[0] != c)
                        {
                            break;
                        }
                        this.ActionIndex.RemoveAt(0);
                    }
                }

                // Enabled only with sentences present, a non-empty selection and at least one
                // sentence left that can move.
                return this.SetEnabled((this.ViewModel.Sentences.Count) > 0 && (this.ViewModel?.SelectedItems.Value?.Count > 0) && this.ActionIndex.Count > 0);
            }
            catch
            {
                return this.SetEnabled(false);
            }
        }
    }
}
