/*
 * Moves the chosen MIDI sections one place down and undoes this by moving them back up. The
 * constructor keeps its own copy of the indexes and wraps the moves in the base class's undo and
 * redo step copies. Undo reverses the moves before base.Undo, and Redo repeats them before
 * base.Redo.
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
    class MidiSection_DownAction : Abstract_StepAction
    {
        protected List<int> Steps = new List<int>();

        public MidiSection_DownAction(ViewModel viewModel, List<int> steps)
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
            // The last item cannot move down. With five sections, index 4 fails 4 + 1 < 5 and is
            // skipped.
            IEnumerable<int> actionSteps = steps.Where(index => index + 1 < ViewModel.Project.MidiSection.Items.Count
                && index < ViewModel.Project.MidiSection.Items.Count);
            foreach (int step in actionSteps)
            {
                ViewModel.Project.ModifyMidiSection(step + 1, ViewModel.Project.MidiSection.Items[step]);
            }
        }

        public override void Undo()
        {
            // The moved items sit one place lower, so Undo starts at step + 1 and handles the
            // indexes in reverse, moving each back up.
            List<int> steps = Steps.Select(step => step + 1).ToList();
            steps.Reverse();

            IEnumerable<int> actionSteps = steps.Where(index => 0 <= index - 1 && index < ViewModel.Project.MidiSection.Items.Count);
            foreach (int step in actionSteps)
            {
                ViewModel.Project.ModifyMidiSection(step - 1, ViewModel.Project.MidiSection.Items[step]);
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
