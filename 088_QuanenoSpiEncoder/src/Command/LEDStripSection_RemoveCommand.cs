/*
 * Removes the LED strip sections selected in the window's LEDStripDataGrid as one undoable action.
 * It uses the row indexes collected by the most recent CanExecute call.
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

    internal class LEDStripSection_RemoveCommand : Abstract_Window_MenuItemCommand
    {
        protected internal DataGrid DataGrid { get; private set; }

        protected List<int> ActionIndex { get; private set; }

        public LEDStripSection_RemoveCommand(ViewModel viewModel) : base(viewModel, MenuItemType.LEDStripSection_Remove, true)
        {
        }

        protected override void Execute()
        {
            this.DataGrid.SelectedItems.Clear();
            ViewModel.UndoManager.Push(new LEDStripSection_RemoveAction(ViewModel, ActionIndex));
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
                // Each selected row is cast to LEDStrip_Section and mapped to its position in the
                // project list. Rows not in the list give -1 and are dropped, and a row of another
                // type makes Cast throw, which the catch turns into false.
                this.ActionIndex = ViewModel?.Project == null ? new List<int>() : this.DataGrid?.SelectedItems.Cast<LEDStrip_Section>().Select(item => { return ViewModel.Project.LEDStripSection.Items.IndexOf(item); }).Where(index => index != -1).ToList();
                ActionIndex.Sort();
                // The indexes end up in descending order, e.g. a selection at rows 1, 4, 2 becomes
                // [4, 2, 1]. Removing in that order keeps each remaining index pointing at the
                // same item.
                ActionIndex.Reverse();
                return ActionIndex.Count != 0;
            }
            catch
            {
                return false;
            }
        }
    }
}
