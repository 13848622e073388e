/*
 * Adds a mark step to the open project, keyed to the project's last sentence number.
 */
namespace Quaneno.SpiEncoder
{
    using Quaneno.SpiEncoder.Core;
    using Quaneno.SpiEncoder.Gui;

    class MarkStep_AddAction : Abstract_StepAction
    {
        public MarkStep_AddAction(ViewModel viewModel) : base(viewModel, true)
        {
        }

        public override void Execute()
        {
            // With no sentences the step gets 0; otherwise it gets the last item's SentenceNO, so
            // items numbered 3 then 7 give 7.
            ViewModel?.Project?.AddStep(ViewModel!.Project!.Sentences.Items.Count == 0 ? 0 : ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1].SentenceNO, ViewModel!.Project!.GenerateMarkSection(1));
        }
    }
}
