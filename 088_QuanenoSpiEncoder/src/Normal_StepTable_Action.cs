/*
 * Wraps a pair of already captured step snapshots as an undoable action. Recording is off and
 * Execute does nothing, so the given sequences alone drive Undo and Redo.
 */
using System.Collections.Generic;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Undo;

namespace Quaneno.SpiEncoder
{
    class Normal_StepTable_Action : Abstract_StepAction
    {
        internal Normal_StepTable_Action(ViewModel viewModel, IEnumerable<UndoStep> undoSteps, IEnumerable<UndoStep> redoSteps)
            : base(viewModel, false)
        {
            UndoSteps.Clear();
            foreach (UndoStep step in undoSteps) { UndoSteps.Add(step); }
            RedoSteps.Clear();
            foreach (UndoStep step in redoSteps) { RedoSteps.Add(step); }
        }

        public override void Execute()
        {
        }
    }
}
