/*
 * Inserts an empty step (null section, last argument false) before each given step. It collects
 * each result read from StepIndex - 1, and the constructor frames this with undo and redo
 * snapshots.
 */
using System.Collections.Generic;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder
{
    internal class Step_InsertAction : Abstract_StepAction
    {
        public Step_InsertAction(
            ViewModel viewModel,
            IEnumerable<Step> steps,
            ICollection<Step> insertSteps) : base(viewModel, false)
        {
            CopyUndoSteps();
            Execute(steps, insertSteps);
            CopyRedoSteps();
        }

        private void Execute(IEnumerable<Step> steps, ICollection<Step> insertSteps)
        {
            foreach (var step in steps)
            {
                ViewModel?.Project?.InsertStep(step.StepIndex, null, step.SentenceNO, step.SentenceIndex, false);
                // This is skipped when there is no project, and insertSteps is then left
                // unchanged.
                if (ViewModel?.Project != null) insertSteps.Add(ViewModel.Project.Sentences.Items[step.StepIndex - 1]);
            }
        }

        public override void Execute()
        {
        }
    }
}
