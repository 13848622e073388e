/*
 * Moves each listed LED strip section one position up, and undo moves them back down. The indexes
 * are copied so Redo can replay them.
 */
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;
using Quaneno.Undo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Quaneno.SpiEncoder
{
    class LEDStripSection_UpAction : IUndoable
    {
        protected ViewModel ViewModel;
        protected List<int> Steps = new List<int>();

        public LEDStripSection_UpAction(ViewModel viewModel, List<int> steps)
        {
            ViewModel = viewModel;

            Steps.Clear();

            foreach (int step in steps)
                Steps.Add(step);

            Execute(steps);
        }

        private void Execute(IEnumerable<int> steps)
        {
            // Index 0 and indexes past the end are skipped; for example, step 2 puts item 2 at
            // index 1.
            foreach (var actionIndex in steps.Where(index => index - 1 >= 0 && index < ViewModel.Project.LEDStripSection.Items.Count))
                ViewModel.Project.ModifyLEDStripSection(actionIndex - 1, ViewModel.Project.LEDStripSection.Items[actionIndex]);
        }

        public void Undo()
        {
            // Undo takes the moved positions (step - 1) in reverse order and shifts each item back
            // down by one, so later moves are undone first.
            var ls = Steps.Select(step => step - 1).ToList();

            ls.Reverse();

            foreach (var actionIndex in ls.Where(index => index + 1 < ViewModel.Project.LEDStripSection.Items.Count && index < ViewModel.Project.LEDStripSection.Items.Count))
                ViewModel.Project.ModifyLEDStripSection(actionIndex + 1, ViewModel.Project.LEDStripSection.Items[actionIndex]);
        }

        public void Redo()
        {
            Execute(Steps);
        }
    }
}
