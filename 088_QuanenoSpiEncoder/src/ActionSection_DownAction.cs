/*
 * Moves the chosen action-section items one place down and undoes this by moving them back up. The
 * constructor keeps its own copy of the indexes, takes the base class's undo step copy, makes the
 * moves and then takes the redo copy. Undo reverses the moves before calling base.Undo, and Redo
 * calls base.Redo before repeating them.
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
    class ActionSection_DownAction : Abstract_StepAction
    {
        protected List<int> Steps = new List<int>();

        public ActionSection_DownAction(ViewModel viewModel, List<int> steps)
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
            // An index whose item is already last is skipped. With four items, index 3 fails 3 + 1
            // < 4.
            IEnumerable<int> actionSteps = steps.Where(index => index + 1 < ViewModel.Project.ActionSection.Items.Count
                    && index < ViewModel.Project.ActionSection.Items.Count);
            foreach (int step in actionSteps)
            {
                ViewModel.Project.ModifyActionSection(step + 1, ViewModel.Project.ActionSection.Items[step]);
            }
        }

        public override void Undo()
        {
            // After a move down the item sits one place lower, so Undo starts from step + 1 and
            // walks the indexes in reverse order.
            List<int> steps = Steps.Select(step => step + 1).ToList();
            steps.Reverse();

            IEnumerable<int> actionSteps = steps.Where(index => 0 <= index - 1 && index < ViewModel.Project.ActionSection.Items.Count);
            foreach (int step in actionSteps)
            {
                ViewModel.Project.ModifyActionSection(step - 1, ViewModel.Project.ActionSection.Items[step]);
            }

            base.Undo();
        }

        public override void Redo()
        {
            base.Redo();

            Execute(Steps);
        }

        /// <summary>
        /// The parameterless override does nothing; the private overload does the work.
        /// </summary>
        public override void Execute()
        {
        }
    }
}
