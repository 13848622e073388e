/*
 * Moves each selected filter section one row down, as a context-menu command. CanExecute turns the
 * selection into row indices ordered highest first and drops rows already at the bottom. Execute
 * calls CanExecute again so it acts on a fresh list, then swaps each listed row with the row below
 * it.
 */
using Quaneno.Audio.Gui.Core;
using Quaneno.Audio.Gui.Factory;
using Quaneno.Audio.Gui.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Quaneno.Audio.Gui.Command
{
    public class DownFilterSectionCommand : AbstractFilterMenuItemCommand
    {
        public DownFilterSectionCommand(FilterSettingViewModel viewModel) : base(MenuItemType.DownFilterSection, viewModel)
        {
        }

        internal DataGrid DataGrid { get; private set; } = null;
        internal Window Window { get; private set; } = null;
        /// <summary>
        /// Indices of the rows to move, highest first; rebuilt on each CanExecute call.
        /// </summary>
        internal List<int> ActionIndex { get; private set; } = null;

        public override void Execute(object parameter)
        {
            try
            {
                ViewModel.AllowDrop = false;
                // When nothing can move, the throw lands in the empty catch, so the method just
                // returns and finally restores drop and cursor.
                if (!this.CanExecute(parameter))
                {
                    throw new Exception();
                }
                DependencyFactory.CancelUiEdit(Window);
                Mouse.OverrideCursor = Cursors.Wait;
                foreach (var index in ActionIndex)
                {
                    // This lifts the row below into the selected row's place. Going from the
                    // highest index down keeps a selected block together: with rows 3 and 2
                    // selected out of 5, the old rows end in the order 0,1,4,2,3.
                    ViewModel.Sections.Move(index + 1, index);
                }
                return;
            }
            catch
            {
                return;
            }
            finally
            {
                ViewModel.AllowDrop = true;
                Mouse.OverrideCursor = null;
            }
        }
        public override bool CanExecute(object parameter)
        {
            try
            {
                if (Window == null)
                {
                    Window = parameter as Window;
                }
                if (Window == null)
                    return this.SetEnabled(false);
                if (DataGrid == null)
                {
                    DataGrid = DependencyFactory.GetFirstChildOfTypes<DataGrid>(Window);
                }
                if (DataGrid == null)
                    return this.SetEnabled(false);
                // Index is -1 for a section no longer in the collection, so such entries are
                // skipped.
                ActionIndex = ViewModel.SelectedItems.Value != null ? ViewModel.SelectedItems.Value.OfType<FilterSection>().Where((FilterSection item) => item.Index != -1).Select((FilterSection item) => item.Index).ToList() : new List<int>();

                ActionIndex.Sort();
                ActionIndex.Reverse();
                if (ActionIndex.Count == 0)
                    return this.SetEnabled(false);
                // Rows at the bottom cannot go lower: with 5 rows and a selection of 4, 3 and 1,
                // the list loses 4 and 3 and keeps only 1.
                if (ActionIndex[0] == ViewModel.Sections.Items.Count - 1)
                {
                    for (int i = ViewModel.Sections.Items.Count - 1; i >= 0; i--)
                    {
                        if (ActionIndex.Count == 0 || ActionIndex[0] != i)
                            break;
                        ActionIndex.RemoveAt(0);
                    }
                }
                return this.SetEnabled((ViewModel.Sections.Items.Count > 0 && ViewModel?.SelectedItems.Value?.Count > 0) && ActionIndex.Count > 0);
            }
            catch
            {
                return this.SetEnabled(false);
            }
        }
    }
}
