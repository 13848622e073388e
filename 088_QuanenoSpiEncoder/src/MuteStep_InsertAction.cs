/*
 * Inserts a mute section, made by GenerateMuteSection(4), before each given step and collects the
 * inserted steps. The constructor runs the insertion between CopyUndoSteps and CopyRedoSteps, so
 * the snapshots frame the change.
 */
using System.Collections.Generic;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder
{
    internal class MuteStep_InsertAction : Abstract_StepAction
    {
        public MuteStep_InsertAction(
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
                ViewModel?.Project?.InsertStep(step.StepIndex, ViewModel.Project.GenerateMuteSection(4), step.SentenceNO,
                    step.SentenceIndex, false);
                if (ViewModel?.Project != null) insertSteps.Add(ViewModel.Project.Sentences.Items[step.StepIndex - 1]);
            }
        }

        /// <summary>
        /// The parameterless override does nothing; all the work happens in the constructor.
        /// </summary>
        public override void Execute()
        {
        }
    }
}
