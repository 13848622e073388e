/*
 * Removes each given step index, in the order given, between the constructor's undo and redo
 * snapshots.
 */
using System.Collections.Generic;
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder
{
    internal class Step_RemoveAction : Abstract_StepAction
    {
        public Step_RemoveAction(
            ViewModel viewModel,
            IEnumerable<int> steps) : base(viewModel, false)
        {
            CopyUndoSteps();
            Execute(steps);
            CopyRedoSteps();
        }

        private void Execute(IEnumerable<int> steps)
        {
            // With a null ViewModel or Project each call does nothing.
            foreach (var step in steps) ViewModel?.Project?.RemoveStep(step);
        }

        public override void Execute()
        {
        }
    }
}
