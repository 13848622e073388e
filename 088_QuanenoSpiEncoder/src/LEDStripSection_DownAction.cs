/*
 * Moves each listed LED strip section one position down, and undo moves them back up. The indexes
 * are copied at construction so Redo can replay them.
 */
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Undo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.SpiEncoder
{
    class LEDStripSection_DownAction : IUndoable
    {
        protected ViewModel ViewModel;
        protected List<int> Steps = new List<int>();

        public LEDStripSection_DownAction(ViewModel viewModel, List<int> steps)
        {
            ViewModel = viewModel;

            Steps.Clear();

            foreach (int step in steps)
                Steps.Add(step);

            Execute(steps);
        }

        private void Execute(IEnumerable<int> steps)
        {
            // Indexes run in the given order, and the last index or any index past the end is
            // skipped; with 3 items, step 2 is skipped and step 1 moves item 1 to index 2.
            foreach (var actionIndex in steps.Where(index => index + 1 < ViewModel.Project.LEDStripSection.Items.Count && index < ViewModel.Project.LEDStripSection.Items.Count))
                ViewModel.Project.ModifyLEDStripSection(actionIndex + 1, ViewModel.Project.LEDStripSection.Items[actionIndex]);
        }

        public void Undo()
        {
            // Undo takes the moved positions (step + 1) in reverse order and shifts each item back
            // up by one, so later moves are undone first.
            var ls = Steps.Select(step => step + 1).ToList();

            ls.Reverse();

            foreach (var actionIndex in ls.Where(index => index - 1 >= 0 && index < ViewModel.Project.LEDStripSection.Items.Count))
                ViewModel.Project.ModifyLEDStripSection(actionIndex - 1, ViewModel.Project.LEDStripSection.Items[actionIndex]);
        }

        public void Redo()
        {
            Execute(Steps);
        }
    }
}
