/*
 * Moves the selected LED strip sections up one place through the undo manager. CanExecute collects
 * the selected rows' indexes in ascending order. It then drops the rows already packed against the
 * top, because they cannot move up. The list that is left is what Execute passes to the action.
 */
namespace Quaneno.SpiEncoder.Command
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Controls;

    using Quaneno.SpiEncoder.Core;
    using Quaneno.SpiEncoder.Factory;
    using Quaneno.SpiEncoder.Gui;

    internal class LEDStripSection_UpCommand : Abstract_Window_MenuItemCommand
    {
        protected internal DataGrid DataGrid { get; private set; }

        protected internal List<int> ActionIndex { get; private set; }

        public LEDStripSection_UpCommand(ViewModel viewModel) : base(viewModel, MenuItemType.LEDStripSection_Up, true)
        {
        }

        protected override void Execute()
        {
            ViewModel.UndoManager.Push(new LEDStripSection_UpAction(ViewModel, ActionIndex));
        }

        protected override bool CanExecute()
        {
            try
            {
                if (Window == null)
                    return false;
                this.DataGrid = this.DataGrid ?? this.Window.GetFirstChildOfTypes<LEDStripDataGrid>();
                if (DataGrid == null)
                    return false;
                // ViewModel is used directly here without a null check, so a null ViewModel throws
                // and the catch returns false.
                this.ActionIndex = ViewModel.Project == null 
                                   ? new List<int>() 
                                   : this.DataGrid?.SelectedItems.Cast<LEDStrip_Section>().Select(item => { return ViewModel.Project.LEDStripSection.Items.IndexOf(item); }).Where(index => index != -1).ToList();
                this.ActionIndex.Sort();
                if (ActionIndex.Count == 0)
                    return false;
                // Strips the leading run 0, 1, 2 and so on. A selection of [0, 1, 3] loses 0 and
                // 1, stops because 3 is not 2, and leaves [3], so the command is enabled; [0, 1]
                // becomes empty and disables it. With a null project the loop bound compares false
                // and the loop is skipped.
                if (ActionIndex[0] == 0)
                    for (int i = 0; i < ViewModel?.Project?.LEDStripSection.Items.Count; i++)
                    {
                        if (ActionIndex.Count == 0 || ActionIndex[0] != i)
                            break;
                        else
                            ActionIndex.RemoveAt(0);
                    }
                return ActionIndex.Count != 0;
            }
            catch
            {
                return false;
            }
        }
    }
}
