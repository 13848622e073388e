/*
 * Moves the selected LED strip rows down by pushing a LEDStripSection_DownAction onto the undo
 * manager. CanExecute finds the LEDStripDataGrid in the window once, then turns the current
 * selection into a list of row indexes that can still move. Execute hands that list to the action,
 * so it must follow a CanExecute call.
 */
namespace Quaneno.SpiEncoder.Command
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Controls;

    using Quaneno.SpiEncoder.Core;
    using Quaneno.SpiEncoder.Factory;
    using Quaneno.SpiEncoder.Gui;

    /// <summary>
    /// Moves the selected LED strip rows down one place as one undoable action.
    /// </summary>
    internal class LEDStripSection_DownCommand : Abstract_Window_MenuItemCommand
    {
        protected internal DataGrid DataGrid { get; private set; }

        /// <summary>
        /// Starts empty, and every CanExecute replaces it with a new list rather than editing it.
        /// </summary>
        protected internal List<int> ActionIndex { get; private set; } = new List<int>();

        public LEDStripSection_DownCommand(ViewModel viewModel) : base(viewModel, MenuItemType.LEDStripSection_Down, true)
        {
        }

        protected override void Execute()
        {
            ViewModel.UndoManager.Push(new LEDStripSection_DownAction(ViewModel, ActionIndex));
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
                this.ActionIndex = ViewModel?.Project == null
                                   ? new List<int>()
                                   : this.DataGrid.SelectedItems.OfType<LEDStrip_Section>().Select(item => ViewModel.Project.LEDStripSection.Items.IndexOf(item)).Where(index => index != -1).ToList();
                ActionIndex.Sort();
                // Highest first; a run of selected rows already at the bottom cannot move and is
                // stripped; for example, with 6 rows, selection {5,4,2} becomes {2}.
                ActionIndex.Reverse();
                // i counts down from the last index while the front of the list equals it, so only
                // an unbroken run that ends at the last row is removed; the first gap stops the
                // loop.
                for (int i = ViewModel.Project.LEDStripSection.Items.Count - 1; ActionIndex.Count != 0 && ActionIndex[0] == i; i--)
                    ActionIndex.RemoveAt(0);
                return ActionIndex.Count != 0;
            }
            catch
            {
                // Any exception during the lookup disables the command instead of reaching the
                // caller.
                return false;
            }
        }
    }
}
