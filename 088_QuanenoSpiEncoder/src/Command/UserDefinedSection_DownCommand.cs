/*
 * Moves the selected user-defined sections one step down by pushing an undo action. CanExecute
 * works out which indices can move and stores them in ActionIndex. Execute hands that list on, so
 * it relies on CanExecute having run against the current selection. Any exception during the check
 * disables the command.
 */
using Quaneno.SpiEncoder.Gui;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Factory;

using System;
using System.Linq;
using System.Windows.Controls;
using System.Collections.Generic;

namespace Quaneno.SpiEncoder.Command
{
    internal class UserDefinedSection_DownCommand : Abstract_Window_MenuItemCommand
    {
        protected internal DataGrid DataGrid { get; private set; }
        protected internal List<int> ActionIndex { get; private set; }

        public UserDefinedSection_DownCommand(ViewModel viewModel) :
            base(viewModel, MenuItemType.UserDefinedSection_Down, true)
        { }

        protected override void Execute()
        {
            ViewModel.UndoManager.Push(new UserDefinedSection_DownAction(ViewModel, ActionIndex));
        }

        protected override bool CanExecute()
        {
            try
            {
                if (Window == null) return false;

                // The grid is looked up in the window once and then cached for later checks.
                if (DataGrid == null) DataGrid = DependencyFactory.GetFirstChildOfTypes<UserDefinedDataGrid>(Window);

                if (DataGrid == null) return false;

                // Selected items not found in the project's list, where IndexOf returns -1, are
                // dropped; with no project the list is empty.
                ActionIndex = ViewModel?.Project == null
                    ? new List<int>()
                    : DataGrid?.SelectedItems.Cast<UserDefined_Section>().Select(item => ViewModel.Project.UserDefinedSection.Items.IndexOf(item)).Where(index => index != -1).ToList();

                // Sorting and then reversing puts the highest index first, so any block already at
                // the end of the list comes first.
                ActionIndex.Sort();
                ActionIndex.Reverse();

                if (ActionIndex.Count == 0) return false;

                var max = ViewModel?.Project?.UserDefinedSection.Items.Count - 1;

                // Sections already at the bottom cannot move down, so the run of indices counting
                // down from the last position is removed. For example, with 5 items and selection
                // {4, 3, 1}, the list [4, 3, 1] loses 4 and 3 and keeps [1].
                if (ActionIndex[0] == max)
                    for (var i = ViewModel?.Project?.UserDefinedSection.Items.Count - 1; ActionIndex.Count != 0 && ActionIndex[0] == i; i -= 1)
                        ActionIndex.RemoveAt(0);

                return ActionIndex.Count != 0;
            }
            catch
            {
                return false;
            }
        }
    }
}
