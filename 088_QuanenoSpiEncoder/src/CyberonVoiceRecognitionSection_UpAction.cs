/*
 * Moves chosen voice-recognition sections one place up and back without any snapshot. Undo only
 * replays the opposite moves on the indexes kept in Steps.
 */
using Quaneno.SpiEncoder.Gui;
using Quaneno.Undo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.SpiEncoder
{
    class CyberonVoiceRecognitionSection_UpAction : IUndoable
    {
        protected ViewModel ViewModel;

        protected List<int> Steps = new List<int>();

        public CyberonVoiceRecognitionSection_UpAction(ViewModel viewModel, List<int> steps)
        {
            ViewModel = viewModel;

            Steps.Clear();
            foreach (int step in steps)
            {
                Steps.Add(step);
            }

            Execute(steps);
        }

        void Execute(IEnumerable<int> steps)
        {
            // Index 0 is skipped because nothing lies above it. With indexes [0, 2], only the item
            // at 2 moves, to position 1.
            IEnumerable<int> actionSteps = steps.Where(index => 0 <= index - 1 && index < ViewModel.Project.CyberonVoiceRecognitionSection.Items.Count);
            foreach (int step in actionSteps)
            {
                ViewModel.Project.ModifyCyberonVoiceRecognitionSection(step - 1, ViewModel.Project.CyberonVoiceRecognitionSection.Items[step]);
            }
        }

        public void Undo()
        {
            // Each moved item now sits at step - 1, so Undo starts there and walks the indexes in
            // reverse. It moves each item back down unless that item is already last.
            List<int> steps = Steps.Select(step => step - 1).ToList();
            steps.Reverse();

            IEnumerable<int> actionSteps = steps.Where(index => index + 1 < ViewModel.Project.CyberonVoiceRecognitionSection.Items.Count
                && index < ViewModel.Project.CyberonVoiceRecognitionSection.Items.Count);
            foreach (int step in actionSteps)
            {
                ViewModel.Project.ModifyCyberonVoiceRecognitionSection(step + 1, ViewModel.Project.CyberonVoiceRecognitionSection.Items[step]);
            }
        }

        /// <summary>
        /// Redo reapplies the moves to the list as it stands, which matches the first run only
        /// after Undo has restored the order.
        /// </summary>
        public void Redo()
        {
            Execute(Steps);
        }
    }
}
