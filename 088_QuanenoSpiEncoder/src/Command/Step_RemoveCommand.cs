/*
 * Removes the selected rows of the step table through the undo manager. CanExecute finds the
 * StepTableDataGrid under the window and caches it. It maps each selected row to its index in the
 * project's sentence list, drops rows not found, and orders the indices from highest to lowest.
 * Execute passes that list to a Step_RemoveAction, so it relies on CanExecute having run first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Quaneno.Action;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Core.Collection;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command
{
   internal class Step_RemoveCommand : Abstract_Window_MenuItemCommand
   {
      public Step_RemoveCommand(ViewModel viewModel)
         : base(viewModel, MenuItemType.Step_Remove, true)
      {
      }

      protected internal List<int> ActionIndex { get; private set; }
      protected internal DataGrid DataGrid { get; private set; }

      protected override void Execute()
      {
         ViewModel?.UndoManager.Push(new Step_RemoveAction(ViewModel, ActionIndex));
      }

      protected override bool CanExecute()
      {
         try
         {
            if (Window == null) return false;
            if (DataGrid == null) DataGrid = DependencyFactory.GetFirstChildOfTypes<StepTableDataGrid>(Window);
            if (DataGrid == null) return false;
            // With no project the list is empty, so the command is disabled.
            ActionIndex = ViewModel?.Project == null
               ? new List<int>()
               : DataGrid?.SelectedItems.Cast<Step>().Select(item => ViewModel.Project.Sentences.Items.IndexOf(item))
                  .Where(index => index != -1).ToList();
            // Sort then Reverse gives descending order; for example, selected indices 1, 4, 2
            // become 4, 2, 1.
            ActionIndex.Sort();
            ActionIndex.Reverse();
            return ActionIndex.Count != 0;
         }
         catch
         {
            // Any exception disables the command, for example a selected row that is not a Step
            // making Cast throw.
            return false;
         }
      }
   }
}
