/*
 * Two menu commands turn the selected MIDI sections into steps of the project's sentences: one
 * appends them as steps of the last sentence, and the other gives each one a sentence of its own.
 * Both find the MidiDataGrid in the window once, rebuild the sorted list of selected row indexes
 * on every CanExecute, and check the sentence limits. Execute passes that list to the matching
 * action on the undo manager, so it depends on the CanExecute just before it.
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
    /// Adds the selected music sections as steps of the last sentence, as one undoable action.
    /// </summary>
    internal class MidiSection_AddSteptoSentencesbyStepCommand : Abstract_Window_MenuItemCommand
    {
        protected internal DataGrid DataGrid { get; private set; }

        /// <summary>
        /// Ascending row indexes of the selected sections, replaced on each CanExecute.
        /// </summary>
        protected List<int> ActionIndex { get; private set; }

        public MidiSection_AddSteptoSentencesbyStepCommand(ViewModel viewModel) : base(viewModel, MenuItemType.MidiSection_AddSteptoSentencesbyStep, true)
        {
        }

        protected override void Execute()
        {
            ViewModel.UndoManager.Push(new MidiSection_AddSteptoSentencesbyStepAction(ViewModel, ActionIndex));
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
                // Steps follow list order rather than selection order.
                this.ActionIndex = ViewModel?.Project == null
                                   ? new List<int>()
                                   : this.DataGrid.SelectedItems.OfType<Midi_Section>().Select(item => ViewModel.Project.MidiSection.Items.IndexOf(item)).Where(index => index != -1).ToList();
                ActionIndex.Sort();
                // When the last step has no section, the first section goes there without adding a
                // step.
                var lastStep = ViewModel?.Project?.Sentences.Items.Count > 0 && ViewModel.Project.Sentences.Items.Last().Section.Value == null ? ViewModel.Project.Sentences.Items.Last() : null;
                // With no free last step, one more step must fit: for example, StepCount 9 with
                // MaxStepCount 10 is allowed, but StepCount 10 is not. With no project both sides
                // are null, the lifted comparison is false, and the command is off.
                return ActionIndex.Count != 0 && (lastStep != null || ViewModel?.Project?.Sentences.StepCount + 1 <= ViewModel?.Project?.Sentences.Items.MaxStepCount);
            }
            catch
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Adds each selected music section as a sentence of its own, as one undoable action.
    /// </summary>
    internal class MidiSection_AddSteptoSentencesbySentenceCommand : Abstract_Window_MenuItemCommand
    {
        protected internal DataGrid DataGrid { get; private set; }

        protected List<int> ActionIndex { get; private set; }

        public MidiSection_AddSteptoSentencesbySentenceCommand(ViewModel viewModel) : base(viewModel, MenuItemType.MidiSection_AddSteptoSentencesbySentence, true)
        {
        }

        protected override void Execute()
        {
            ViewModel.UndoManager.Push(new MidiSection_AddSteptoSentencesbySentenceAction(ViewModel, ActionIndex));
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
                // Built the same way as in the step variant: sections missing from the project's
                // list are dropped, then the list is sorted.
                this.ActionIndex = ViewModel?.Project == null
                                   ? new List<int>()
                                   : this.DataGrid.SelectedItems.OfType<Midi_Section>().Select(item => ViewModel.Project.MidiSection.Items.IndexOf(item)).Where(index => index != -1).ToList();
                ActionIndex.Sort();
                // Found exactly as in the step variant; when it is set, the limits below are not
                // checked, because && binds tighter than ||.
                var lastStep = ViewModel?.Project?.Sentences.Items.Count > 0 && ViewModel.Project.Sentences.Items.Last().Section.Value == null ? ViewModel.Project.Sentences.Items.Last() : null;
                // Appending needs room for one more step and one more sentence, unless the last
                // step is still free.
                return ActionIndex.Count != 0
                    && (lastStep != null
                        || ViewModel?.Project?.Sentences.StepCount + 1 <= ViewModel?.Project?.Sentences.Items.MaxStepCount
                        && ViewModel?.Project?.Sentences.SentenceCount + 1 <= ViewModel?.Project?.Sentences.Items.MaxSentenceCount);
            }
            catch
            {
                // Any exception disables the command instead of reaching the caller.
                return false;
            }
        }
    }
}
