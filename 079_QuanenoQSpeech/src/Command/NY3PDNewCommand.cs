/*
 * Builds a new NY3PD project on top of the base NY3 setup. It adds a Forever step and a mute
 * section that uses the chip's default play speed, then sets every pin's range and the page 1 POP
 * sentence to -1.
 */
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Gui;

namespace Quaneno.QSpeech.Command
{
    internal class NY3PDNewCommand : NY3NewCommand
    {
        public NY3PDNewCommand(ViewModel viewModel) : base(viewModel) { }
        public NY3PDNewCommand(ViewModel viewModel, bool newProject) : base(viewModel, newProject) { }
        protected override void Initialize()
        {
            // call base
            base.Initialize();


            // pages 1
            ViewModel.QSpeechProject.AddStep(Bin.Core.Options.StepTableType.Forever, 0, null);
            // The mute section is added after the step, while the NY3MA setup adds it first.
            ViewModel.QSpeechProject.AddMuteSection(0, ChipFactory.GetDefaultPlaySpeed(ViewModel.QSpeechProject));
            foreach (var pin in ViewModel.QSpeechProject.Pins)
                pin.Value.Range.Value = -1;
            ViewModel.QSpeechProject.Sentences.POPSentence.Value = -1;
        }
    }
}
