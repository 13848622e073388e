/*
 * Moves the selected music rows up by pushing a MidiSection_UpAction with their row indexes onto
 * the undo manager. CanExecute finds the MidiDataGrid once and rebuilds the index list from the
 * selection each time it is asked. Execute sends the list from the latest call.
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
    /// Moves the selected music rows up one place as one undoable action.
    /// </summary>
    internal class MidiSection_UpCommand : Abstract_Window_MenuItemCommand
    {
        protected internal List<int> ActionIndex { get; private set; } = new List<int>();

        protected internal DataGrid DataGrid { get; private set; }

        public MidiSection_UpCommand(ViewModel viewModel) : base(viewModel, MenuItemType.MidiSection_Up, true)
        {
        }

        protected override void Execute()
        {
            ViewModel.UndoManager.Push(new MidiSection_UpAction(ViewModel, ActionIndex));
        }

        protected override bool CanExecute()
        {
            try
            {
                if (Window == null)
                    return false;
                this.DataGrid = this.DataGrid ?? this.Window.GetFirstChildOfTypes<MidiDataGrid>();
                if (DataGrid == null)
                    return false;
                // Sections not found in the project's list give -1 and are dropped; with no
                // project the list is empty and the command is off.
                this.ActionIndex = ViewModel?.Project == null
                                   ? new List<int>()
                                   : this.DataGrid.SelectedItems.OfType<Midi_Section>().Select(item => ViewModel.Project.MidiSection.Items.IndexOf(item)).Where(index => index != -1).ToList();
                // Ascending order puts the lowest index first, and the stripping loop below
                // depends on that.
                ActionIndex.Sort();
                // A run of selected rows already at the top cannot move and is stripped; for
                // example, selection {0,1,3} becomes {3}.
                for (int i = 0; ActionIndex.Count != 0 && ActionIndex[0] == i; i++)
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
