/*
 * Inserts a step before each step in the dictionary, passing a null section and a last argument of
 * true. After each insertion it collects the step found at StepIndex - 1, and the constructor
 * frames all of this with undo and redo snapshots.
 */
using System.Collections.Generic;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder
{
    internal class Sentence_InsertAction : Abstract_StepAction
    {
        public Sentence_InsertAction(
            ViewModel viewModel,
            Dictionary<int, Step> steps,
            List<Step> insertSteps) : base(viewModel,
            false)
        {
            CopyUndoSteps();
            Execute(steps, insertSteps);
            CopyRedoSteps();
        }

        private void Execute(Dictionary<int, Step> steps, ICollection<Step> insertSteps)
        {
            // Only the dictionary values are used; the int keys play no part.
            foreach (var step in steps)
            {
                ViewModel?.Project?.InsertStep(step.Value.StepIndex, null, step.Value.SentenceNO,
                    step.Value.SentenceIndex, true);
                if (ViewModel?.Project != null)
                    insertSteps.Add(ViewModel.Project.Sentences.Items[step.Value.StepIndex - 1]);
            }
        }

        public override void Execute()
        {
        }
    }
}
