/*
 * Adds a step with null content that starts a new sentence, numbered one past the last sentence.
 */
using Quaneno.SpiEncoder.Gui;

namespace Quaneno.SpiEncoder
{
    internal class Sentence_AddAction : Abstract_StepAction
    {
        public Sentence_AddAction(ViewModel viewModel)
          : base(viewModel, true)
        {
        }

        /// <summary>
        /// When there are no sentences yet the number is 0, not 1.
        /// </summary>
        public override void Execute() => ViewModel?.Project?.AddStep(ViewModel.Project.Sentences.Items.Count == 0 ? 0 : this.ViewModel.Project.Sentences.Items[ViewModel.Project.Sentences.Items.Count - 1].SentenceNO + 1, null);
    }
}
