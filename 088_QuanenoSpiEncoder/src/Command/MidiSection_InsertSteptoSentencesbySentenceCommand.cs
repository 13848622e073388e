/*
 * Pushes an undoable insert built from the selected MIDI sections and the selected rows of the
 * step table. CanExecute needs both grids in the window and collects the selected MIDI row indexes
 * in ascending order. It also checks that the sentence table has room. Execute passes the step
 * grid's SelectedItems and those indexes to the action.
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

    internal class MidiSection_InsertSteptoSentencesbySentenceCommand : Abstract_Window_MenuItemCommand
    {
        protected internal DataGrid MidiDataGrid { get; private set; }

        protected internal DataGrid StepTableDataGrid { get; private set; }

        protected List<int> ActionIndex { get; private set; }

        public MidiSection_InsertSteptoSentencesbySentenceCommand(ViewModel viewModel) : base(viewModel, MenuItemType.MidiSection_InsertSteptoSentencesbySentence, true)
        {
        }

        protected override void Execute()
        {
            ViewModel.UndoManager.Push(new MidiSection_InsertSteptoSentencesbySentenceAction(ViewModel, this.StepTableDataGrid.SelectedItems, ActionIndex));
        }

        protected override bool CanExecute()
        {
            try
            {
                if (Window == null)
                    return false;
                // Both grids are looked up once and cached, and the command is disabled if either
                // one is missing.
                this.MidiDataGrid = this.MidiDataGrid ?? this.Window.GetFirstChildOfTypes<MidiDataGrid>();
                if (MidiDataGrid == null)
                    return false;
                this.StepTableDataGrid = this.StepTableDataGrid ?? this.Window.GetFirstChildOfTypes<StepTableDataGrid>();
                if (StepTableDataGrid == null)
                    return false;
                this.ActionIndex = ViewModel?.Project == null
                                   ? new List<int>()
                                   : this.MidiDataGrid?.SelectedItems.Cast<Midi_Section>().Select(item => { return ViewModel.Project.MidiSection.Items.IndexOf(item); }).Where(index => index != -1).ToList();
                ActionIndex.Sort();
                // lastStep is the last sentence item when its Section value is null. Otherwise it
                // is null, and an empty list also gives null.
                var lastStep = ViewModel?.Project?.Sentences.Items.Count > 0 && ViewModel?.Project?.Sentences.Items.Last().Section.Value == null ? ViewModel?.Project?.Sentences.Items.Last() : null;
                // Because && binds tighter than ||, the capacity test applies only when lastStep
                // is null. In that case StepCount + 1 must not exceed MaxStepCount and
                // SentenceCount + 1 must not exceed MaxSentenceCount; e.g. with MaxStepCount 10,
                // StepCount 9 passes and 10 fails. A null anywhere in these lifted comparisons
                // makes that comparison false.
                return (ActionIndex.Count != 0 && StepTableDataGrid?.SelectedItems.Count > 0 && (lastStep == null && (ViewModel?.Project?.Sentences.StepCount + 1) <= ViewModel?.Project?.Sentences.Items.MaxStepCount && (ViewModel?.Project?.Sentences.SentenceCount + 1) <= ViewModel?.Project?.Sentences.Items.MaxSentenceCount || lastStep != null));
            }
            catch
            {
                return false;
            }
        }
    }
}
