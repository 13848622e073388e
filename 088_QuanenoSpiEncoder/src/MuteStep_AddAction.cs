/*
 * Adds a mute step to the project and gives it the last sentence's number, so the step joins that
 * sentence.
 */
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder
{
    internal class MuteStep_AddAction : Abstract_StepAction
    {
        public MuteStep_AddAction(ViewModel viewModel)
          : base(viewModel, true)
        {
        }

        /// <summary>
        /// An empty list gives number 0, and the step's content comes from GenerateMuteSection(4).
        /// </summary>
        public override void Execute() => ViewModel?.Project?.AddStep(ViewModel.Project.Sentences.Items.Count == 0 ? 0 : this.ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1].SentenceNO, ViewModel.Project.GenerateMuteSection(4));
    }
}
