/*
 * Adds one step per chosen MIDI section to the sentence list, passing AddStep the current
 * SentenceCount each time, and keeps a trailing empty step at the end. The empty step is taken out
 * before the additions and put back afterwards. The base class's undo and redo step copies are
 * taken around the whole change.
 */
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Undo;
using Quaneno.Action;
using System.Collections.Generic;

namespace Quaneno.SpiEncoder
{
    class MidiSection_AddSteptoSentencesbySentenceAction : Abstract_StepAction
    {
        public MidiSection_AddSteptoSentencesbySentenceAction(ViewModel viewModel, IEnumerable<int> steps)
            : base(viewModel, false)
        {
            CopyUndoSteps();
            Execute(steps);
            CopyRedoSteps();
        }

        void Execute(IEnumerable<int> steps)
        {
            // A last item whose Section is null is treated as the trailing empty step.
            Step emptyStep = ViewModel.Project.Sentences.Items.Count > 0
                && ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1].Section.Value == null
                ? ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1] : null;

            bool isHaveLoop = false;
            if (emptyStep != null)
            {
                // When the empty step shares its SentenceNO with the step before it, it is later
                // restored into the last sentence instead of a new one.
                if (ViewModel.Project.Sentences.StepCount >= 2
                    && ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1].SentenceNO
                    == ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 2].SentenceNO)
                {
                    isHaveLoop = true;
                }

                ViewModel.Project.RemoveStep(ViewModel.Project.Sentences.Items.Count - 1);
            }

            foreach (int itemIndex in steps)
            {
                // Items that would exceed the step or sentence limit are skipped. Because the
                // counts then stop growing, every later item is skipped as well.
                if (ViewModel.Project.Sentences.StepCount + 1 <= ViewModel.Project.Sentences.Items.MaxStepCount
                    && ViewModel.Project.Sentences.SentenceCount + 1 <= ViewModel.Project.Sentences.Items.MaxSentenceCount)
                {
                    ViewModel.Project.AddStep(ViewModel.Project.Sentences.SentenceCount, ViewModel.Project.MidiSection.Items[itemIndex]);
                }
            }

            if (emptyStep != null)
            {
                // The empty step goes back as a new sentence if both a step and a sentence still
                // fit. Otherwise it joins the last sentence if a step fits, and it is dropped if
                // neither fits. Example: with a limit of 10 steps and 9 held including the empty
                // one, removing it leaves 8, one addition makes 9, and restoring the empty step
                // brings it back to 10.
                if (!isHaveLoop && ViewModel.Project.Sentences.StepCount + 1 <= ViewModel.Project.Sentences.Items.MaxStepCount
                    && ViewModel.Project.Sentences.SentenceCount + 1 <= ViewModel.Project.Sentences.Items.MaxSentenceCount)
                {
                    ViewModel.Project.AddStep(ViewModel.Project.Sentences.SentenceCount, null);
                }
                else if (ViewModel.Project.Sentences.StepCount + 1 <= ViewModel.Project.Sentences.Items.MaxStepCount)
                {
                    ViewModel.Project.AddStep(ViewModel.Project.Sentences.SentenceCount - 1, null);
                }
            }
        }

        public override void Execute()
        {
        }
    }
}
