/*
 * Pushes an undoable insert built from the selected MIDI sections and the step table rows selected
 * in the window. CanExecute caches both grids and collects the selected MIDI row indexes in
 * ascending order. It then checks that the sentence table can take one more step.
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

    internal class MidiSection_InsertSteptoSentencesbyStepCommand : Abstract_Window_MenuItemCommand
    {
        protected internal DataGrid MidiDataGrid { get; private set; }

        protected internal DataGrid StepTableDataGrid { get; private set; }

        protected List<int> ActionIndex { get; private set; }

        public MidiSection_InsertSteptoSentencesbyStepCommand(ViewModel viewModel) : base(viewModel, MenuItemType.MidiSection_InsertSteptoSentencesbyStep, true)
        {
        }

        protected override void Execute()
        {
            ViewModel.UndoManager.Push(new MidiSection_InsertSteptoSentencesbyStepAction(ViewModel, StepTableDataGrid.SelectedItems, ActionIndex));
        }

        protected override bool CanExecute()
        {
            try
            {
                if (Window == null)
                    return false;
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
                // lastStep is the last sentence item only when its Section value is null. An empty
                // list or a filled last item gives null.
                var lastStep = ViewModel?.Project?.Sentences.Items.Count > 0 && ViewModel?.Project?.Sentences.Items.Last().Section.Value == null ? ViewModel?.Project?.Sentences.Items.Last() : null;
                // When lastStep is null, the only limit is StepCount + 1 ≤ MaxStepCount, e.g. 9 of
                // 10 passes and 10 of 10 fails; the sentence count is not checked. When lastStep
                // exists, the command is enabled with no capacity check at all.
                return (ActionIndex.Count != 0 && StepTableDataGrid?.SelectedItems.Count > 0 && (lastStep == null && (ViewModel?.Project?.Sentences.StepCount + 1) <= ViewModel?.Project?.Sentences.Items.MaxStepCount || lastStep != null));
            }
            catch
            {
                return false;
            }
        }
    }
}
