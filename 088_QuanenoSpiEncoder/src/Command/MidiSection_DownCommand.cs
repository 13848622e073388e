/*
 * Moves the selected MIDI sections down one place through the undo manager. CanExecute collects
 * the indexes of the rows selected in the window's MidiDataGrid and sorts them in descending
 * order. It then drops the rows already packed against the bottom, since they cannot move down.
 * Execute hands the indexes that remain to the action.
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

    internal class MidiSection_DownCommand : Abstract_Window_MenuItemCommand
    {
        protected internal List<int> ActionIndex { get; private set; }

        protected internal DataGrid DataGrid { get; private set; }

        public MidiSection_DownCommand(ViewModel viewModel) : base(viewModel, MenuItemType.MidiSection_Down, true)
        {
            // Starts as an empty list, so the property is not null before the first check.
            this.ActionIndex = new List<int>();
        }

        protected override void Execute()
        {
            ViewModel.UndoManager.Push(new MidiSection_DownAction(ViewModel, ActionIndex));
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
                this.ActionIndex = ViewModel?.Project == null
                                   ? new List<int>()
                                   : this.DataGrid?.SelectedItems.OfType<Midi_Section>().Select(item => { return ViewModel.Project.MidiSection.Items.IndexOf(item); }).Where(index => index != -1).ToList();
                ActionIndex.Sort();
                ActionIndex.Reverse();
                if (ActionIndex.Count == 0)
                    return false;
                // Strips the trailing run at the end of the list. With 5 items and a selection of
                // [4, 3, 1], 4 and 3 are removed, and the loop stops because 1 is not 2, leaving
                // [1]. The counter is int? because the count comes through null-conditional
                // access.
                if (ActionIndex[0] == ViewModel?.Project?.MidiSection.Items.Count - 1)
                    for (int? i = ViewModel?.Project?.MidiSection.Items.Count - 1; i >= 0; i--)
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
