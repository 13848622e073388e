/*
 * Adds one step per chosen MIDI section to the sentences, filling the last sentence instead of
 * starting new ones. If a trailing empty step exists, new steps are inserted at its position with
 * its sentence number and index. If not, they are appended to the last sentence. The base class's
 * step copies are taken around the change.
 */
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Undo;
using Quaneno.Action;
using System.Collections.Generic;

namespace Quaneno.SpiEncoder
{
    class MidiSection_AddSteptoSentencesbyStepAction : Abstract_StepAction
    {
        public MidiSection_AddSteptoSentencesbyStepAction(ViewModel viewModel, IEnumerable<int> steps)
            : base(viewModel, false)
        {
            CopyUndoSteps();
            Execute(steps);
            CopyRedoSteps();
        }

        void Execute(IEnumerable<int> steps)
        {
            Step emptyStep = ViewModel.Project.Sentences.Items.Count > 0
                && ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1].Section.Value == null
                ? ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1] : null;

            // Example: with a limit of 4 and three steps, the last one empty, the first item is
            // inserted, making 4. The second item finds the limit reached, is written into the
            // empty step itself, and the loop stops.
            if (emptyStep != null)
            {
                foreach (int itemIndex in steps)
                {
                    if (ViewModel.Project.Sentences.StepCount == ViewModel.Project.Sentences.Items.MaxStepCount)
                    {
                        emptyStep.Section.Value = ViewModel.Project.MidiSection.Items[itemIndex];
                        break;
                    }
                    else if (ViewModel.Project.Sentences.StepCount + 1 > ViewModel.Project.Sentences.Items.MaxStepCount)
                    {
                        break;
                    }

                    ViewModel.Project.InsertStep(emptyStep.StepIndex,
                        ViewModel.Project.MidiSection.Items[itemIndex],
                        emptyStep.SentenceNO,
                        emptyStep.SentenceIndex,
                        false);
                }
            }
            else
            {
                // With no sentences, SentenceCount - 1 is -1, so it is raised to 0.
                int insertStep = ViewModel.Project.Sentences.SentenceCount - 1;
                if (insertStep < 0)
                {
                    insertStep = 0;
                }

                foreach (int itemIndex in steps)
                {
                    // Items past the step limit are dropped. Unlike the branch above, there is no
                    // empty step to take the last one.
                    if (ViewModel.Project.Sentences.StepCount + 1 > ViewModel.Project.Sentences.Items.MaxStepCount)
                    {
                        break;
                    }

                    ViewModel.Project.AddStep(insertStep, ViewModel.Project.MidiSection.Items[itemIndex]);
                }
            }
        }

        public override void Execute()
        {
        }
    }
}
