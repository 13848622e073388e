/*
 * Pushes an undoable action for moving the selected voice-recognition rows down, after dropping
 * the rows that cannot move. CanExecute caches the grid and turns the selection into indexes in
 * descending order. It then removes the unbroken run of selected rows packed against the end of
 * the list. Execute hands the remaining indexes to the action, so it depends on the list left by
 * the latest CanExecute.
 */
using System.Collections.Generic;
using System.Linq;
using Quaneno.SpiEncoder.Factory;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder.Command
{
    internal class CyberonVoiceRecognitionSection_DownCommand : Abstract_Window_MenuItemCommand
    {
        protected internal System.Windows.Controls.DataGrid DataGrid { get; private set; } = null;
        protected internal List<int> ActionIndex { get; private set; }

        public CyberonVoiceRecognitionSection_DownCommand(ViewModel viewModel) : base(viewModel, Core.MenuItemType.CyberonVoiceRecognitionSection_Down, true)
        {
        }

        protected override void Execute()
        {
            ViewModel.UndoManager.Push(new CyberonVoiceRecognitionSection_DownAction(ViewModel, ActionIndex));
        }

        protected override bool CanExecute()
        {
            try
            {
                if (Window == null)
                {
                    return false;
                }

                if (DataGrid == null)
                {
                    DataGrid = DependencyFactory.GetFirstChildOfTypes<CyberonVoiceRecognitionDataGrid>(Window);
                }

                if (DataGrid == null)
                {
                    return false;
                }

                // Selected rows become indexes in the project's voice-recognition list, and rows
                // not found there (-1) are dropped. With no project the list is empty.
                ActionIndex = (ViewModel?.Project == null
                    ? new List<int>()
                    : DataGrid?.SelectedItems.Cast<Core.CyberonVoiceRecognition_Section>()
                        .Select(item => ViewModel.Project.CyberonVoiceRecognitionSection.Items.IndexOf(item))
                        .Where(index => index != -1).ToList());
                // Sorting then reversing gives descending order, so the row nearest the end comes
                // first.
                ActionIndex.Sort();
                ActionIndex.Reverse();

                if (ActionIndex.Count == 0)
                {
                    return false;
                }

                // When the last row of the list is selected, it and every selected row directly
                // above it in an unbroken run are removed, since none of them has room below.
                // Example with 10 items and selection [9, 8, 6]: largest starts at 9, so 9 and 8
                // are removed, leaving [6].
                int index = ActionIndex[0];
                if (index == (ViewModel?.Project?.CyberonVoiceRecognitionSection.Items.Count - 1))
                {
                    // The ?? -1 applies only when the project is missing at this point.
                    int largest = (ViewModel?.Project?.CyberonVoiceRecognitionSection.Items.Count - 1) ?? -1;

                    while (ActionIndex.Count != 0 && ActionIndex[0] == largest)
                    {
                        ActionIndex.RemoveAt(0);
                        largest--;
                    }
                }

                // Disabled when nothing is left to move, for example when only the last two rows
                // are selected.
                return ActionIndex.Count != 0;
            }
            catch
            {
                return false;
            }
        }
    }
}
