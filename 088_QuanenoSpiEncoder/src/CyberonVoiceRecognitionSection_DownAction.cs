/*
 * Moves chosen voice-recognition sections one place down and back without taking any snapshot, so
 * Undo only replays the opposite moves. Steps holds a copy of the caller's indexes for later use
 * by Undo and Redo.
 */
using Quaneno.SpiEncoder.Gui;
using Quaneno.Undo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.SpiEncoder
{
    class CyberonVoiceRecognitionSection_DownAction : IUndoable
    {
        protected ViewModel ViewModel;

        protected List<int> Steps = new List<int>();

        public CyberonVoiceRecognitionSection_DownAction(ViewModel viewModel, List<int> steps)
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
            // An index whose item is last is skipped. With three sections, only indexes 0 and 1
            // can move.
            IEnumerable<int> actionSteps = steps.Where(index => index + 1 < ViewModel.Project.CyberonVoiceRecognitionSection.Items.Count
                    && index < ViewModel.Project.CyberonVoiceRecognitionSection.Items.Count);
            foreach (int step in actionSteps)
            {
                ViewModel.Project.ModifyCyberonVoiceRecognitionSection(step + 1, ViewModel.Project.CyberonVoiceRecognitionSection.Items[step]);
            }
        }

        public void Undo()
        {
            // Example: Steps [0] moves the item back from index 1 to 0. With several indexes, they
            // are handled in the reverse of the order Execute used.
            List<int> steps = Steps.Select(step => step + 1).ToList();
            steps.Reverse();

            IEnumerable<int> actionSteps = steps.Where(index => 0 <= index - 1 && index < ViewModel.Project.CyberonVoiceRecognitionSection.Items.Count);
            foreach (int step in actionSteps)
            {
                ViewModel.Project.ModifyCyberonVoiceRecognitionSection(step - 1, ViewModel.Project.CyberonVoiceRecognitionSection.Items[step]);
            }
        }

        /// <summary>
        /// Redo repeats the moves against the list as it stands, so it depends on Undo having
        /// restored the earlier order.
        /// </summary>
        public void Redo()
        {
            Execute(Steps);
        }
    }
}
