/*
 * Removes every step, taking the last index each time until the project's sentence list is empty.
 */
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder
{
    internal class Step_RemoveAllAction : Abstract_StepAction
    {
        public Step_RemoveAllAction(ViewModel viewModel)
          : base(viewModel, true)
        {
        }

        public override void Execute()
        {
            // Removing from the end keeps the index valid as the count shrinks.
            while (ViewModel.Project.Sentences.Items.Count != 0)
                ViewModel?.Project?.RemoveStep(ViewModel.Project.Sentences.Items.Count - 1);
        }
    }
}
