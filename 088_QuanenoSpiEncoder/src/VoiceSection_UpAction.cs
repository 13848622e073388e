/*
 * Hands each selected voice section to ModifyVoiceSection at the previous index, as an undoable
 * action that can replay itself. Steps keeps a copy of the given indices, so Redo repeats the same
 * calls and Undo hands each section back to the index it came from.
 */
using Quaneno.SpiEncoder.Core;
using Quaneno.SpiEncoder.Gui;
using System.Collections.Generic;
using System.Linq;
using System.Windows;


namespace Quaneno.SpiEncoder
{
    internal class VoiceSection_UpAction : Abstract_StepAction
    {
        #region Fields
        protected List<int> Steps = new List<int>();
        #endregion // Fields

        #region CTor
        public VoiceSection_UpAction(ViewModel viewModel, List<int> steps)
            : base(viewModel, false)
        {
            Steps.Clear();
            foreach (var step in steps)
                Steps.Add(step);

            CopyUndoSteps();
            Execute(steps);
            CopyRedoSteps();
        }
        #endregion // CTor

        private void Execute(IEnumerable<int> steps)
        {
            // Index 0 and indices past the end are skipped, so the first section is never passed
            // on.
            foreach (var index in steps.Where(index => index - 1 >= 0 && index < ViewModel.Project.VoiceSection.Items.Count))
                ViewModel.Project.ModifyVoiceSection(index - 1, ViewModel.Project.VoiceSection.Items[index]);
        }

        public override void Undo()
        {
            // Undo starts from each section's new position, index - 1, and works in reverse order.
            // For Steps [1, 2] it handles 1 and then 0, passing each item to ModifyVoiceSection at
            // index + 1.
            var undoSteps = Steps.Select(step => step - 1).ToList();
            undoSteps.Reverse();
            foreach (var index in undoSteps.Where(index => index + 1 < ViewModel.Project.VoiceSection.Items.Count && index < ViewModel.Project.VoiceSection.Items.Count))
                ViewModel.Project.ModifyVoiceSection(index + 1, ViewModel.Project.VoiceSection.Items[index]);
            base.Undo();
        }

        public override void Redo()
        {
            Execute(Steps);
            base.Redo();
        }

        public override void Execute()
        {

        }
    }
}
