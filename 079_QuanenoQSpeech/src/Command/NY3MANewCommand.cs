/*
 * Builds a new NY3MA project on top of the base NY3 setup. Page 1 gets a mute section at index 0
 * with the chip's default play speed, and page 2 gets a Non0Loop step. Every pin's range and the
 * POP sentence are then set to -1 on both pages.
 */
using Quaneno.QSpeech.Core;
using Quaneno.QSpeech.Core.Factory;
using Quaneno.QSpeech.Gui;

namespace Quaneno.QSpeech.Command
{
    internal class NY3MANewCommand : NY3NewCommand
    {
        public NY3MANewCommand(ViewModel viewModel) : base(viewModel) { }
        public NY3MANewCommand(ViewModel viewModel, bool newProject) : base(viewModel, newProject) { }
        protected override void Initialize()
        {
            // call base
            base.Initialize();


            // pages 1
            ViewModel.QSpeechProject.AddMuteSection(0, ChipFactory.GetDefaultPlaySpeed(ViewModel.QSpeechProject));
            ViewModel.QSpeechProject.AddStep_Page2(Bin.Core.Options.StepTableType.Non0Loop, 0, null);
            foreach (var pin in ViewModel.QSpeechProject.Pins)
                pin.Value.Range.Value = -1;
            ViewModel.QSpeechProject.Sentences.POPSentence.Value = -1;


            // page 2
            foreach (var pin in ViewModel.QSpeechProject.Pins)
                pin.Value.Range_2nd.Value = -1;
            ViewModel.QSpeechProject.Sentences_Page2.POPSentence.Value = -1;
        }
    }
}
