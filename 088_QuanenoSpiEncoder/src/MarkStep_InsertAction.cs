/*
 * Inserts a mark section, made by GenerateMarkSection(1), before each given step and collects the
 * inserted steps; the constructor runs this between CopyUndoSteps and CopyRedoSteps, so the before
 * and after snapshots frame the change.
 */
using System.Collections.Generic;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder
{
    internal class MarkStep_InsertAction : Abstract_StepAction
    {
        public MarkStep_InsertAction(ViewModel viewModel, List<Step> steps, List<Step> insertSteps) : base(viewModel,
            false)
        {
            CopyUndoSteps();
            Execute(steps, insertSteps);
            CopyRedoSteps();
        }

        private void Execute(IEnumerable<Step> steps, ICollection<Step> insertSteps)
        {
            foreach (var step in steps)
            {
                ViewModel?.Project?.InsertStep(step.StepIndex, ViewModel.Project.GenerateMarkSection(1), step.SentenceNO,
                    step.SentenceIndex, false);
                // Reads the list at StepIndex - 1, so a step with StepIndex 3 yields Items[2];
                // nothing is added when there is no project.
                if (ViewModel?.Project != null) insertSteps.Add(ViewModel.Project.Sentences.Items[step.StepIndex - 1]);
            }
        }


        public override void Execute()
        {
        }
    }
}
