/*
 * Moves the chosen action-section items one place up and undoes this by moving them back down. The
 * constructor keeps its own copy of the indexes and wraps the moves in the base class's undo and
 * redo step copies. Redo repeats the moves before calling base.Redo, and Undo reverses them before
 * calling base.Undo.
 */
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Undo;
using Quaneno.Action;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.SpiEncoder
{
    class ActionSection_UpAction : Abstract_StepAction
    {
        protected List<int> Steps = new List<int>();

        public ActionSection_UpAction(ViewModel viewModel, List<int> steps)
            : base(viewModel, false)
        {
            Steps.Clear();
            foreach (int step in steps)
            {
                Steps.Add(step);
            }

            CopyUndoSteps();
            Execute(steps);
            CopyRedoSteps();
        }

        void Execute(IEnumerable<int> steps)
        {
            // Index 0 is skipped because nothing lies above it. Indexes at or past the item count
            // are skipped too.
            IEnumerable<int> actionSteps = steps.Where(index => 0 <= index - 1 && index < ViewModel.Project.ActionSection.Items.Count);
            foreach (int step in actionSteps)
            {
                ViewModel.Project.ModifyActionSection(step - 1, ViewModel.Project.ActionSection.Items[step]);
            }
        }

        public override void Undo()
        {
            // Each moved item now sits one place higher, so Undo starts from step - 1 and handles
            // the indexes in reverse. It skips any index whose next position would fall outside
            // the list.
            List<int> steps = Steps.Select(step => step - 1).ToList();
            steps.Reverse();

            IEnumerable<int> actionSteps = steps.Where(index => index + 1 < ViewModel.Project.ActionSection.Items.Count
                && index < ViewModel.Project.ActionSection.Items.Count);
            foreach (int step in actionSteps)
            {
                ViewModel.Project.ModifyActionSection(step + 1, ViewModel.Project.ActionSection.Items[step]);
            }

            base.Undo();
        }

        public override void Redo()
        {
            Execute(Steps);

            base.Redo();
        }

        /// <summary>
        /// Left empty; the moves go through the private overload.
        /// </summary>
        public override void Execute()
        {
        }
    }
}
