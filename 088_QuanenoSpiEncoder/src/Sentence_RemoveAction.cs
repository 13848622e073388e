/*
 * Removes, by SentenceNO, the sentence of each step in the dictionary, between the undo and redo
 * snapshots taken in the constructor.
 */
using System.Collections.Generic;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder
{
    internal class Sentence_RemoveAction : Abstract_StepAction
    {
        public Sentence_RemoveAction(
            ViewModel viewModel,
            Dictionary<int, Step> steps) : base(viewModel, false)
        {
            CopyUndoSteps();
            Execute(steps);
            CopyRedoSteps();
        }

        private void Execute(Dictionary<int, Step> steps)
        {
            // The keys are unused; two steps with the same SentenceNO lead to two RemoveSentence
            // calls for that number.
            foreach (var step in steps) ViewModel?.Project?.RemoveSentence(step.Value.SentenceNO);
        }

        public override void Execute()
        {
        }
    }
}
