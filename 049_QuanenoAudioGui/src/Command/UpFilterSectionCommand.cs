/*
 * Moves the selected filter sections up by one position as a menu command. CanExecute caches the
 * hosting window and its first DataGrid, then rebuilds a sorted list of selected section indexes
 * that can still move up. Execute re-runs that check, cancels any pending UI edit and walks that
 * list with drag-and-drop off and the wait cursor shown.
 */
namespace Quaneno.Audio.Gui.Command
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    using Quaneno.Audio.Gui.Core;
    using Quaneno.Audio.Gui.Factory;

    public class UpFilterSectionCommand : AbstractFilterMenuItemCommand
    {
        public UpFilterSectionCommand(FilterSettingViewModel viewModel): base(MenuItemType.UpFilterSection, viewModel)
        {
        }

        internal DataGrid DataGrid
        {
            get;
            private set;
        }

        internal Window Window
        {
            get;
            private set;
        }

        /// <summary>
        /// Indexes to move, rebuilt on every CanExecute call and read by Execute right after its
        /// own check.
        /// </summary>
        internal List<int> ActionIndex
        {
            get;
            private set;
        }

        public override void Execute(object parameter)
        {
            try
            {
                this.ViewModel.AllowDrop = false;
                // A refused check is thrown into the empty catch, so nothing moves while the
                // finally block still restores dropping and the cursor.
                if (this.CanExecute(parameter) == false) throw new Exception();
                DependencyFactory.CancelUiEdit(this.Window);
                Mouse.OverrideCursor = Cursors.Wait;
                foreach (int actionIndex in this.ActionIndex)
                {
                    // Pairs each selected index with the position just above it, taking the
                    // indexes in ascending order.
                    this.ViewModel.Sections.Move(actionIndex - 1, actionIndex);
                }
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
                    this.DataGrid = DependencyFactory.GetFirstChildOfTypes<DataGrid>(this.Window);
                }

                if (this.DataGrid == null)
                {
                    return this.SetEnabled(false);
                }

                // Sections whose index is -1 are left out, and a null selection gives an empty
                // list.
                this.ActionIndex = this.ViewModel.SelectedItems.Value != null ? this.ViewModel.SelectedItems.Value.Cast<FilterSection>().Where(item => item.Index != -1).Select(item => item.Index).ToList() : new List<int>();
                this.ActionIndex.Sort();

                if(this.ActionIndex.Count == 0)
                {
                    return this.SetEnabled(false);
                }

                // A selected run starting at the top cannot move further up, so it is dropped; for
                // selected indexes 0, 1, 3 the entries 0 and 1 are removed and only 3 remains.
                if (this.ActionIndex[0] == 0)
                {
                    for (int index = 0; index < this.ViewModel.Sections.Items.Count; index++)
                    {
                        if (this.ActionIndex.Count == 0 || this.ActionIndex[0] != index) break;
                        this.ActionIndex.RemoveAt(0);
                    }
                }

                // Enabled only when sections exist, something is selected and at least one index
                // is left to move.
                return this.SetEnabled(this.ViewModel.Sections.Items.Count > 0 && this.ViewModel?.SelectedItems.Value?.Count > 0 &&  this.ActionIndex.Count > 0);
            }
            catch
            {
                return this.SetEnabled(false);
            }
        }
    }
}
