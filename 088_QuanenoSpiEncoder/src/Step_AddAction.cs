/*
 * Adds a step with null content to the last sentence by reusing its number, or uses number 0 when
 * the list is empty.
 */
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder
{
    internal class Step_AddAction : Abstract_StepAction
    {
        public Step_AddAction(ViewModel viewModel)
          : base(viewModel, true)
        {
        }

        public override void Execute() => ViewModel?.Project?.AddStep(ViewModel.Project.Sentences.Items.Count == 0 ? 0 : this.ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1].SentenceNO, null);
    }
}
